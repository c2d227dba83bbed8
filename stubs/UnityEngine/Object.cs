// Stand-in for Unity's UnityEngine.Object (the engine is not here): names, Destroy, Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private string m_name = "";
        internal bool m_destroyed;

        public string name
        {
            get { return NameOf(); }
            set { m_name = value; }
        }

        internal virtual string NameOf()
        {
            return m_name;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.m_destroyed;
            bool bNull = ReferenceEquals(b, null) || b.m_destroyed;
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            Object o = other as Object;
            return (other == null || o != null) && this == o;
        }

        public override int GetHashCode()
        {
            return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        // A GameObject, destroyed at the end of the frame.
        public static void Destroy(Object obj)
        {
            if (!ReferenceEquals(obj, null))
            {
                // Anything but a GameObject fails this cast, whereas Unity also destroys
                // components and assets passed to Destroy.
                Engine.sm_toDestroy.Add((GameObject)obj);
            }
        }

        public static void DontDestroyOnLoad(Object target)
        {
            ((GameObject)target).transform.root.gameObject.m_dontDestroy = true;
        }

        // A copy of a GameObject.
        public static T Instantiate<T>(T original) where T : Object
        {
            // A component passed here fails the cast, whereas Unity copies its whole GameObject
            // and returns the matching component of the copy.
            return (T)(Object)Engine.Clone((GameObject)(Object)original);
        }
    }

    // Deep copy of objects for Instantiate: references into the copied hierarchy are remapped.
    internal static class Cloner
    {
        internal static bool IsEngineType(Type t)
        {
            return t.Assembly == typeof(Object).Assembly;
        }

        // Copies a component's state from src to dst.
        internal static void CopyComponent(Component src, Component dst, Dictionary<object, object> map)
        {
            for (Type t = src.GetType(); t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
            {
                bool engine = IsEngineType(t);
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || (!engine && !f.IsPublic))
                    {
                        continue;
                    }
                    if (!engine && !Serializable(f.FieldType))
                    {
                        continue;
                    }
                    f.SetValue(dst, CopyValue(f.GetValue(src), map));
                }
            }
            if (src is Behaviour)
            {
                ((Behaviour)dst).m_enabled = ((Behaviour)src).m_enabled;
            }
        }

        private static bool Serializable(Type t)
        {
            if (t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || IsEngineType(t))
            {
                return true;
            }
            if (t.IsArray)
            {
                return Serializable(t.GetElementType());
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                return Serializable(t.GetGenericArguments()[0]);
            }
            return false;
        }

        internal static object CopyValue(object v, Dictionary<object, object> map)
        {
            if (v == null || v is string || v.GetType().IsValueType)
            {
                return v;
            }
            object mapped;
            if (map.TryGetValue(v, out mapped))
            {
                return mapped;
            }
            if (v is Object)
            {
                return v;
            }
            if (v is Delegate)
            {
                return null;
            }
            if (v is Events.UnityEventBase)
            {
                return Activator.CreateInstance(v.GetType(), true);
            }
            Type t = v.GetType();
            if (t.IsArray)
            {
                Array a = (Array)v;
                Array copy = Array.CreateInstance(t.GetElementType(), a.Length);
                map[v] = copy;
                for (int i = 0; i < a.Length; ++i)
                {
                    copy.SetValue(CopyValue(a.GetValue(i), map), i);
                }
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(t);
                map[v] = list;
                foreach (object item in (IList)v)
                {
                    list.Add(CopyValue(item, map));
                }
                return list;
            }
            return v;
        }
    }
}
