// Stand-in for Unity's player loop and object bookkeeping (the engine is not here); driven by StandIn.Host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Engine
    {
        internal static List<GameObject> sm_objects = new List<GameObject>();
        internal static List<GameObject> sm_toDestroy = new List<GameObject>();
        internal static List<Coroutine> sm_coroutines = new List<Coroutine>();
        internal static List<Action> sm_later = new List<Action>();
        internal static string sm_pendingScene;
        internal static AsyncOperation sm_pendingSceneOp;
        internal static bool sm_quitRequested;
        private static bool sm_focusSent;
        private static Dictionary<string, MethodInfo> sm_methods = new Dictionary<string, MethodInfo>();

        // A copy, so that objects may come and go while it is walked.
        internal static List<GameObject> LiveObjects()
        {
            return new List<GameObject>(sm_objects);
        }

        internal static bool IsUi(Type t)
        {
            return typeof(EventSystems.UIBehaviour).IsAssignableFrom(t) || typeof(Canvas).IsAssignableFrom(t);
        }

        // Awake for the not yet awake MonoBehaviours of an active scene object and its children.
        internal static void Awaken(GameObject go)
        {
            if (!go.m_scene || go.m_destroyed || !go.activeInHierarchy)
            {
                return;
            }
            foreach (Component c in go.m_components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null && !mb.m_awoken)
                {
                    mb.m_awoken = true;
                    // Only Awake is sent here; Unity calls OnEnable right after Awake for each
                    // enabled behaviour on an active object.
                    Send(mb, "Awake", new object[0]);
                }
            }
            foreach (Transform child in go.transform.m_children.ToArray())
            {
                Awaken(child.gameObject);
            }
        }

        private static MethodInfo FindMethod(Type type, string name, int argc)
        {
            string key = type.AssemblyQualifiedName + ":" + name + ":" + argc;
            MethodInfo found;
            if (sm_methods.TryGetValue(key, out found))
            {
                return found;
            }
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && m.GetParameters().Length == argc)
                    {
                        found = m;
                        break;
                    }
                }
            }
            sm_methods[key] = found;
            return found;
        }

        // Calls a message by name (public or not, anywhere in the class chain); exceptions are logged.
        internal static void Send(MonoBehaviour mb, string name, object[] args)
        {
            MethodInfo m = FindMethod(mb.GetType(), name, args.Length);
            if (m == null)
            {
                return;
            }
            try
            {
                m.Invoke(mb, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
            }
        }

        internal static void Guard(Action a)
        {
            try
            {
                a();
            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }
        }

        internal static void Step(Coroutine co)
        {
            bool more;
            try
            {
                more = co.m_routine.MoveNext();
            }
            catch (Exception ex)
            {
                Debug.LogError(ex);
                more = false;
            }
            if (!more)
            {
                co.m_done = true;
                return;
            }
            object y = co.m_routine.Current;
            co.m_wait = y;
            co.m_yieldFrame = Time.frameCount;
            if (y is WaitForSeconds)
            {
                co.m_resumeAt = Time.time + ((WaitForSeconds)y).m_seconds;
            }
        }

        private static bool Ready(Coroutine co, bool endOfFrame)
        {
            if (co.m_wait is WaitForEndOfFrame)
            {
                return endOfFrame;
            }
            if (endOfFrame || Time.frameCount <= co.m_yieldFrame)
            {
                return false;
            }
            if (co.m_wait is WaitForSeconds)
            {
                return Time.time >= co.m_resumeAt - 1e-4f;
            }
            if (co.m_wait is AsyncOperation)
            {
                return ((AsyncOperation)co.m_wait).isDone;
            }
            // Any other yielded value, null included, resumes on the next frame; Unity instead
            // waits for the next fixed step on WaitForFixedUpdate and for a yielded Coroutine to
            // finish.
            return true;
        }

        private static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in sm_coroutines.ToArray())
            {
                if (co.m_done)
                {
                    continue;
                }
                if (co.m_owner.m_destroyed || !co.m_owner.gameObject.activeInHierarchy)
                {
                    co.m_done = true;
                    continue;
                }
                if (Ready(co, endOfFrame))
                {
                    Step(co);
                }
            }
            sm_coroutines.RemoveAll(c => c.m_done);
        }

        internal static GameObject Clone(GameObject src)
        {
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            List<Component> pairs = new List<Component>();
            GameObject root = CopyTree(src, map, pairs);
            for (int i = 0; i < pairs.Count; i += 2)
            {
                Cloner.CopyComponent(pairs[i], pairs[i + 1], map);
            }
            root.name = src.name + "(Clone)";
            Awaken(root);
            return root;
        }

        private static GameObject CopyTree(GameObject src, Dictionary<object, object> map, List<Component> pairs)
        {
            GameObject dst = new GameObject(src.name, true);
            dst.m_activeSelf = src.m_activeSelf;
            dst.layer = src.layer;
            dst.tag = src.tag;
            Transform st = src.transform;
            if (st is RectTransform)
            {
                dst.EnsureRect();
                ((RectTransform)dst.transform).m_sizeDelta = ((RectTransform)st).m_sizeDelta;
            }
            Transform dt = dst.transform;
            dt.m_localPosition = st.m_localPosition;
            dt.m_localRotation = st.m_localRotation;
            dt.m_localScale = st.m_localScale;
            map[src] = dst;
            map[st] = dt;
            foreach (Component c in src.m_components)
            {
                if (c is Transform)
                {
                    continue;
                }
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.m_gameObject = dst;
                dst.m_components.Add(copy);
                map[c] = copy;
                pairs.Add(c);
                pairs.Add(copy);
            }
            foreach (Transform child in st.m_children)
            {
                GameObject cc = CopyTree(child.gameObject, map, pairs);
                cc.transform.m_parent = dt;
                dt.m_children.Add(cc.transform);
            }
            return dst;
        }

        internal static void DestroyNow(GameObject go)
        {
            if (go == null)
            {
                return;
            }
            Transform p = go.transform.m_parent;
            if (p != null)
            {
                p.m_children.Remove(go.transform);
                go.transform.m_parent = null;
            }
            MarkDestroyed(go);
            sm_objects.RemoveAll(g => g.m_destroyed);
        }

        // OnDestroy for each awoken MonoBehaviour, as it goes.
        private static void MarkDestroyed(GameObject go)
        {
            go.m_destroyed = true;
            foreach (Component c in go.m_components)
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null && mb.m_awoken && !mb.m_destroyed)
                {
                    // Only OnDestroy is sent here; Unity calls OnDisable first on a behaviour that
                    // is enabled on an active object.
                    Send(mb, "OnDestroy", new object[0]);
                }
                c.m_destroyed = true;
            }
            foreach (Transform child in go.transform.m_children)
            {
                MarkDestroyed(child.gameObject);
            }
        }

        private static List<MonoBehaviour> ActiveBehaviours()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (GameObject go in LiveObjects())
            {
                if (go.activeInHierarchy)
                {
                    foreach (Component c in go.m_components)
                    {
                        if (c is MonoBehaviour)
                        {
                            list.Add((MonoBehaviour)c);
                        }
                    }
                }
            }
            return list;
        }

        private static bool Alive(MonoBehaviour mb)
        {
            return mb.m_enabled && mb.gameObject.activeInHierarchy;
        }

        internal static void Frame(float deltaTime)
        {
            Time.Advance(deltaTime);
            Input.Advance();

            Action[] later = sm_later.ToArray();
            sm_later.Clear();
            foreach (Action a in later)
            {
                Guard(a);
            }

            foreach (GameObject go in LiveObjects())
            {
                if (go.transform.m_parent == null)
                {
                    Awaken(go);
                }
            }
            foreach (MonoBehaviour mb in ActiveBehaviours())
            {
                if (mb.m_awoken && !mb.m_started && Alive(mb))
                {
                    mb.m_started = true;
                    Send(mb, "Start", new object[0]);
                }
            }
            if (!sm_focusSent)
            {
                sm_focusSent = true;
                foreach (MonoBehaviour mb in ActiveBehaviours())
                {
                    if (mb.m_started && Alive(mb))
                    {
                        Send(mb, "OnApplicationFocus", new object[] { true });
                    }
                }
            }
            // Update is the only per-frame message sent; Unity also sends FixedUpdate on each
            // fixed step and LateUpdate after Update.
            foreach (MonoBehaviour mb in ActiveBehaviours())
            {
                if (mb.m_started && Alive(mb))
                {
                    Send(mb, "Update", new object[0]);
                }
            }

            RunCoroutines(false);
            Animation.TickAll(deltaTime);
            // Triggers are stepped after Update and the first coroutine pass; in Unity the physics
            // step and its trigger messages come before Update.
            Physics.StepTriggers();
            RunCoroutines(true);

            foreach (GameObject go in sm_toDestroy)
            {
                DestroyNow(go);
            }
            sm_toDestroy.Clear();

            if (sm_pendingSceneOp != null)
            {
                AsyncOperation op = sm_pendingSceneOp;
                string sceneName = sm_pendingScene;
                sm_pendingSceneOp = null;
                foreach (GameObject go in LiveObjects())
                {
                    if (go.transform.m_parent == null && !go.m_dontDestroy)
                    {
                        DestroyNow(go);
                    }
                }
                SceneManagement.SceneManager.Loaded(sceneName);
                op.isDone = true;
            }
        }

        internal static void Reset()
        {
            foreach (GameObject go in sm_objects)
            {
                MarkDestroyed(go);
            }
            sm_objects.Clear();
            sm_toDestroy.Clear();
            sm_coroutines.Clear();
            sm_later.Clear();
            sm_pendingScene = null;
            sm_pendingSceneOp = null;
            sm_quitRequested = false;
            sm_focusSent = false;
            Time.Reset();
            Input.Reset();
            Physics.Reset();
            Resources.Reset();
            PlayerPrefs.Reload();
            SceneManagement.SceneManager.Reset();
        }
    }
}
