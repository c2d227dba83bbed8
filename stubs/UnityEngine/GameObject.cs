// Stand-in for Unity's UnityEngine.GameObject (the engine is not here).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal List<Component> m_components = new List<Component>();
        internal bool m_activeSelf = true;
        internal bool m_scene;
        internal bool m_dontDestroy;

        public GameObject(string name) : this(name, true)
        {
        }

        // A scene object, or (scene false) an asset that is not in the scene.
        internal GameObject(string name, bool scene)
        {
            this.name = name;
            m_components.Add(new Transform());
            m_components[0].m_gameObject = this;
            m_scene = scene;
            if (scene)
            {
                Engine.sm_objects.Add(this);
            }
        }

        public Transform transform { get { return (Transform)m_components[0]; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return m_activeSelf; } }

        public bool activeInHierarchy
        {
            get
            {
                Transform p = transform.parent;
                return m_activeSelf && (p == null || p.gameObject.activeInHierarchy);
            }
        }

        /// <summary>
        /// Any int is stored as the layer here, whereas Unity accepts only layers 0 to 31 and logs
        /// an error for others.
        /// </summary>
        public int layer { get; set; }
        /// <summary>
        /// Any string is stored as the tag here, whereas Unity throws when the tag is not defined
        /// in the project.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        public void SetActive(bool value)
        {
            m_activeSelf = value;
            if (value)
            {
                Engine.Awaken(this);
            }
            else
            {
                Physics.Forget(this);
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            if (Engine.IsUi(type))
            {
                EnsureRect();
            }
            Component c = (Component)Activator.CreateInstance(type, true);
            c.m_gameObject = this;
            m_components.Add(c);
            Engine.Awaken(this);
            return c;
        }

        // A UI object's transform is a RectTransform.
        internal void EnsureRect()
        {
            Transform old = transform;
            if (old is RectTransform)
            {
                return;
            }
            RectTransform rt = new RectTransform();
            rt.m_gameObject = this;
            rt.m_localPosition = old.m_localPosition;
            rt.m_localRotation = old.m_localRotation;
            rt.m_localScale = old.m_localScale;
            rt.m_parent = old.m_parent;
            rt.m_children = old.m_children;
            foreach (Transform child in rt.m_children)
            {
                child.m_parent = rt;
            }
            if (old.m_parent != null)
            {
                old.m_parent.m_children[old.m_parent.m_children.IndexOf(old)] = rt;
            }
            m_components[0] = rt;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_components)
            {
                if (type.IsInstanceOfType(c) && !c.m_destroyed)
                {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            Collect(list, false, true);
            return list.ToArray();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> list = new List<T>();
            Collect(list, true, includeInactive);
            return list.ToArray();
        }

        private void Collect<T>(List<T> list, bool children, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy)
            {
                return;
            }
            foreach (Component c in m_components)
            {
                if (c is T && !c.m_destroyed)
                {
                    list.Add((T)(object)c);
                }
            }
            if (children)
            {
                foreach (Transform child in transform.m_children.ToArray())
                {
                    child.gameObject.Collect(list, true, includeInactive);
                }
            }
        }

        // Calls the named method (public or not) on every MonoBehaviour of this object that has one.
        public void SendMessage(string methodName, object value)
        {
            foreach (Component c in m_components.ToArray())
            {
                if (c is MonoBehaviour)
                {
                    Engine.Send((MonoBehaviour)c, methodName, new object[] { value });
                }
            }
        }

        public static GameObject FindWithTag(string tag)
        {
            GameObject[] all = FindGameObjectsWithTag(tag);
            return all.Length > 0 ? all[0] : null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            // A tag that is not defined gives an empty array here, unlike Unity, which throws.
            List<GameObject> list = new List<GameObject>();
            foreach (GameObject go in Engine.LiveObjects())
            {
                if (go.tag == tag && go.activeInHierarchy)
                {
                    list.Add(go);
                }
            }
            return list.ToArray();
        }
    }
}
