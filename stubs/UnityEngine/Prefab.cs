// Stand-in for Unity's prefab assets: reads the stand-in's own JSON prefab format into a GameObject that is not in the scene.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.Loader;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    internal static class Prefab
    {
        private static Dictionary<string, Type> sm_types = new Dictionary<string, Type>();

        internal static GameObject Load(string json, string fileName)
        {
            JObject j = JObject.Parse(json);
            List<KeyValuePair<Component, JObject>> pending = new List<KeyValuePair<Component, JObject>>();
            GameObject root = Node(j, fileName, pending);
            // Component fields are set only after the whole tree is built, so a path to a later
            // node still resolves. Unity's prefab files refer to objects by file identifiers,
            // while this loader looks them up by transform path from the root.
            foreach (KeyValuePair<Component, JObject> p in pending)
            {
                foreach (JProperty prop in p.Value.Properties())
                {
                    if (prop.Name != "type")
                    {
                        SetMember(p.Key, prop.Name, prop.Value, root);
                    }
                }
            }
            return root;
        }

        private static GameObject Node(JObject j, string defaultName, List<KeyValuePair<Component, JObject>> pending)
        {
            GameObject go = new GameObject((string)j["name"] ?? defaultName, false);
            go.m_activeSelf = j["active"] == null || (bool)j["active"];
            JToken layer = j["layer"];
            if (layer != null)
            {
                go.layer = layer.Type == JTokenType.Integer ? (int)layer : LayerMask.NameToLayer((string)layer);
            }
            if (j["tag"] != null)
            {
                go.tag = (string)j["tag"];
            }
            Transform t = go.transform;
            if (j["position"] != null)
            {
                t.m_localPosition = (Vector3)Convert(j["position"], typeof(Vector3), null);
            }
            if (j["rotation"] != null)
            {
                t.m_localRotation = Quaternion.Euler((Vector3)Convert(j["rotation"], typeof(Vector3), null));
            }
            if (j["scale"] != null)
            {
                t.m_localScale = (Vector3)Convert(j["scale"], typeof(Vector3), null);
            }
            JObject rect = j["rect"] as JObject;
            if (rect != null)
            {
                go.EnsureRect();
                RectTransform rt = (RectTransform)go.transform;
                if (rect["anchoredPosition"] != null)
                {
                    rt.anchoredPosition = (Vector2)Convert(rect["anchoredPosition"], typeof(Vector2), null);
                }
                if (rect["sizeDelta"] != null)
                {
                    rt.sizeDelta = (Vector2)Convert(rect["sizeDelta"], typeof(Vector2), null);
                }
            }
            JArray comps = j["components"] as JArray;
            if (comps != null)
            {
                foreach (JObject c in comps)
                {
                    Type type = FindType((string)c["type"]);
                    if (type == null)
                    {
                        Debug.LogError("Prefab " + defaultName + ": no component type " + c["type"]);
                        continue;
                    }
                    // Not in the scene, so nothing awakes.
                    pending.Add(new KeyValuePair<Component, JObject>(go.AddComponent(type), c));
                }
            }
            JArray children = j["children"] as JArray;
            if (children != null)
            {
                foreach (JObject c in children)
                {
                    GameObject child = Node(c, "GameObject", pending);
                    child.transform.m_parent = go.transform;
                    go.transform.m_children.Add(child.transform);
                }
            }
            return go;
        }

        // A component type by full or short name, over all loaded assemblies (and those beside the program).
        internal static Type FindType(string name)
        {
            Type found;
            if (sm_types.TryGetValue(name, out found))
            {
                return found;
            }
            found = Search(name);
            if (found == null)
            {
                foreach (string dll in Directory.GetFiles(AppContext.BaseDirectory, "*.dll"))
                {
                    try
                    {
                        AssemblyLoadContext.Default.LoadFromAssemblyName(AssemblyName.GetAssemblyName(dll));
                    }
                    catch (Exception)
                    {
                    }
                }
                found = Search(name);
            }
            sm_types[name] = found;
            return found;
        }

        private static Type Search(string name)
        {
            Type shortMatch = null;
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try
                {
                    types = a.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    types = e.Types;
                }
                foreach (Type t in types)
                {
                    if (t == null || !typeof(Component).IsAssignableFrom(t))
                    {
                        continue;
                    }
                    if (t.FullName == name)
                    {
                        return t;
                    }
                    if (t.Name == name && shortMatch == null)
                    {
                        shortMatch = t;
                    }
                }
            }
            return shortMatch;
        }

        private static void SetMember(object target, string name, JToken value, GameObject root)
        {
            // Only public instance fields are filled here. Unity's serializer also fills
            // non-public fields marked with [SerializeField]; this loader reports those as missing
            // members and skips them.
            FieldInfo f = target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public);
            if (f == null)
            {
                Debug.LogWarning("Prefab " + root.name + ": " + target.GetType().Name + " has no member " + name);
                return;
            }
            f.SetValue(target, Convert(value, f.FieldType, root));
        }

        private static float F(JToken v)
        {
            return (float)v;
        }

        // A JSON value as the member's type: numbers, strings, bools, enum names, vectors as arrays,
        // assets by Resources path, objects of the same prefab by path from its root, arrays and lists of these.
        private static object Convert(JToken v, Type t, GameObject root)
        {
            if (t == typeof(string))
            {
                return v.ToString();
            }
            if (t == typeof(bool))
            {
                return (bool)v;
            }
            if (t.IsEnum)
            {
                return Enum.Parse(t, v.ToString());
            }
            if (t.IsPrimitive)
            {
                return System.Convert.ChangeType((double)v, t, CultureInfo.InvariantCulture);
            }
            JArray a = v as JArray;
            if (t == typeof(Vector2))
            {
                return new Vector2(F(a[0]), F(a[1]));
            }
            if (t == typeof(Vector3))
            {
                return new Vector3(F(a[0]), F(a[1]), a.Count > 2 ? F(a[2]) : 0f);
            }
            if (t.IsArray)
            {
                Type e = t.GetElementType();
                Array arr = Array.CreateInstance(e, a.Count);
                for (int i = 0; i < a.Count; ++i)
                {
                    arr.SetValue(Convert(a[i], e, root), i);
                }
                return arr;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(t);
                foreach (JToken item in a)
                {
                    list.Add(Convert(item, t.GetGenericArguments()[0], root));
                }
                return list;
            }
            if (t == typeof(AnimationClip) && v is JObject)
            {
                AnimationClip clip = new AnimationClip();
                clip.name = (string)v["name"];
                clip.length = v["length"] != null ? F(v["length"]) : 0f;
                if (v["events"] is JArray)
                {
                    foreach (JToken e in (JArray)v["events"])
                    {
                        AnimationEvent ev = new AnimationEvent();
                        ev.time = e["time"] != null ? F(e["time"]) : 0f;
                        ev.functionName = (string)e["function"];
                        ev.stringParameter = (string)e["string"] ?? "";
                        clip.events.Add(ev);
                    }
                }
                return clip;
            }
            return Reference(v.ToString(), t, root);
        }

        // An object of the same prefab by its path from the root, or an asset by Resources path.
        private static Object Reference(string path, Type t, GameObject root)
        {
            bool sceneType = t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t);
            if (sceneType)
            {
                Transform node = root.transform.Find(path);
                if (node != null)
                {
                    if (t == typeof(GameObject))
                    {
                        return node.gameObject;
                    }
                    return node.gameObject.GetComponent(t);
                }
            }
            else
            {
                Object asset = Resources.Load(path, t);
                if (asset != null)
                {
                    return asset;
                }
            }
            Debug.LogWarning("Prefab " + root.name + ": nothing at " + path + " for " + t.Name);
            return null;
        }
    }
}
