// Stand-in for Unity's legacy Animation: plays named clips in time and fires their events (SendMessage).
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AnimationEvent
    {
        public float time;
        public string functionName;
        public string stringParameter;
    }

    public sealed class AnimationClip : Object
    {
        public float length;
        public List<AnimationEvent> events = new List<AnimationEvent>();
    }

    public sealed class Animation : Behaviour
    {
        public List<AnimationClip> clips = new List<AnimationClip>();
        private AnimationClip m_current;
        private float m_time;
        private bool m_fresh;

        private AnimationClip GetClip(string name)
        {
            foreach (AnimationClip c in clips)
            {
                if (c.name == name)
                {
                    return c;
                }
            }
            return null;
        }

        public bool Play(string animation)
        {
            AnimationClip c = GetClip(animation);
            if (c == null)
            {
                return false;
            }
            m_current = c;
            m_time = 0;
            m_fresh = true;
            return true;
        }

        private void Tick(float dt)
        {
            AnimationClip c = m_current;
            float prev = m_time;
            bool fresh = m_fresh;
            m_fresh = false;
            m_time += dt;
            // Every clip plays once and stops at its length, while Unity's legacy Animation also
            // follows the clip's wrapMode, such as Loop.
            bool end = m_time >= c.length;
            foreach (AnimationEvent e in c.events.ToArray())
            {
                bool after = e.time > prev || (fresh && e.time <= 0);
                if (after && (end || e.time <= m_time))
                {
                    // Unity passes the event's float, int, object or string parameter to match the
                    // receiving method, while this stub always sends the string parameter, or "".
                    gameObject.SendMessage(e.functionName, e.stringParameter ?? "");
                    if (m_current != c || m_time == 0)
                    {
                        return;
                    }
                }
            }
            if (end && m_current == c)
            {
                m_current = null;
            }
        }

        // Once a frame for every playing, enabled Animation of an active scene object.
        internal static void TickAll(float dt)
        {
            foreach (GameObject go in Engine.LiveObjects())
            {
                foreach (Component comp in go.m_components.ToArray())
                {
                    Animation a = comp as Animation;
                    if (a != null && a.m_enabled && a.m_current != null && go.activeInHierarchy)
                    {
                        a.Tick(dt);
                    }
                }
            }
        }
    }
}
