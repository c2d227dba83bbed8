// The stand-in's own host-facing class (not a Unity name): runs frames, sets the finger, presses objects and clicks buttons.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace StandIn
{
    public static class Host
    {
        // One frame of the player loop.
        public static void Frame(float deltaTime)
        {
            Engine.Frame(deltaTime);
        }

        // Finger down or up: the next frames see Began once then Stationary, or Ended once then no touch.
        public static void Touch(bool down)
        {
            Input.Request(down);
        }

        // The first active object named by the last part of path ("NAME" or "ANCESTOR/NAME", the ancestor at any depth above).
        public static GameObject Find(string path)
        {
            return Find(path, null);
        }

        private static GameObject Find(string path, Func<GameObject, bool> accept)
        {
            int slash = path.LastIndexOf('/');
            string name = slash < 0 ? path : path.Substring(slash + 1);
            string ancestor = slash < 0 ? null : path.Substring(0, slash);
            foreach (GameObject go in Engine.LiveObjects())
            {
                if (go.name != name || !go.activeInHierarchy || (accept != null && !accept(go)))
                {
                    continue;
                }
                if (ancestor == null || HasAncestor(go.transform, ancestor))
                {
                    return go;
                }
            }
            return null;
        }

        private static bool HasAncestor(Transform t, string ancestor)
        {
            for (Transform p = t.parent; p != null; p = p.parent)
            {
                if (p.name == ancestor)
                {
                    return true;
                }
            }
            return false;
        }

        // Invokes onClick of the active Button found by path; false if there is none.
        public static bool Click(string path)
        {
            GameObject go = Find(path, g => g.GetComponent<Button>() != null);
            if (go == null)
            {
                return false;
            }
            Button b = go.GetComponent<Button>();
            Engine.Guard(() => b.onClick.Invoke());
            return true;
        }

        // OnPointerDown then OnPointerUp on the object's pointer handlers; false if it has none.
        public static bool Press(GameObject go)
        {
            if (go == null)
            {
                return false;
            }
            PointerEventData data = new PointerEventData();
            IPointerDownHandler[] downs = go.GetComponents<IPointerDownHandler>();
            IPointerUpHandler[] ups = go.GetComponents<IPointerUpHandler>();
            foreach (IPointerDownHandler h in downs)
            {
                Engine.Guard(() => h.OnPointerDown(data));
            }
            foreach (IPointerUpHandler h in ups)
            {
                Engine.Guard(() => h.OnPointerUp(data));
            }
            return downs.Length + ups.Length > 0;
        }

        // Set by Application.Quit.
        public static bool QuitRequested { get { return Engine.sm_quitRequested; } }

        // Every live scene object.
        public static IEnumerable<GameObject> Objects { get { return Engine.LiveObjects(); } }

        // Destroys everything and clears the loop, input, scene state and the Resources cache; prefs are read again.
        public static void Reset()
        {
            Engine.Reset();
        }

        // Runs the action at the start of the next frame.
        internal static void Later(Action a)
        {
            Engine.sm_later.Add(a);
        }
    }
}
