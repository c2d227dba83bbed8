// Stand-in for Unity's physics: Collider, BoxCollider, RaycastHit, Physics (raycasts and trigger events).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool isTrigger;
    }

    // Centred on its object.
    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;

        internal Vector3[] WorldCorners()
        {
            Vector3[] c = new Vector3[8];
            Vector3 h = size * 0.5f;
            for (int i = 0; i < 8; ++i)
            {
                Vector3 local = new Vector3((i & 1) == 0 ? -h.x : h.x, (i & 2) == 0 ? -h.y : h.y, (i & 4) == 0 ? -h.z : h.z);
                c[i] = transform.TransformPoint(local);
            }
            return c;
        }
    }

    public struct RaycastHit
    {
        public float distance { get; set; }
        public Vector2 textureCoord { get; set; }
        public Collider collider { get; set; }
        /// <summary>
        /// Unity gives the transform of the rigidbody attached to the hit collider when there is
        /// one; this stub always gives the collider's own transform.
        /// </summary>
        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);

        private static HashSet<(BoxCollider, BoxCollider)> sm_overlaps = new HashSet<(BoxCollider, BoxCollider)>();

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            RaycastHit[] hits = RaycastAll(origin, direction, maxDistance, layerMask);
            hitInfo = hits.Length > 0 ? hits[0] : new RaycastHit();
            return hits.Length > 0;
        }

        // Hits on the active box colliders of the mask, nearest first; a ray starting inside a box hits it at distance 0
        // (the game's pieces lie in the XY plane, where the role stands on them).
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            Vector3 dir = direction.normalized;
            // Only box colliders take part here, while Unity casts against every collider type. A
            // box that holds the origin is reported here, but Unity's raycasts skip colliders they
            // start inside. Unity also gives RaycastAll results in no set order.
            foreach (BoxCollider box in ActiveColliders())
            {
                if (((1 << box.gameObject.layer) & layerMask) == 0)
                {
                    continue;
                }
                Transform t = box.transform;
                Vector3 o = t.InverseTransformPoint(origin);
                Vector3 d = t.InverseTransformPoint(origin + dir) - o;
                Vector3 lo = box.size * -0.5f;
                Vector3 hi = box.size * 0.5f;
                float enter = float.NegativeInfinity;
                float exit = float.PositiveInfinity;
                bool miss = false;
                for (int i = 0; i < 3 && !miss; ++i)
                {
                    if (Math.Abs(d[i]) < 1e-9f)
                    {
                        miss = o[i] < lo[i] || o[i] > hi[i];
                        continue;
                    }
                    float t1 = (lo[i] - o[i]) / d[i];
                    float t2 = (hi[i] - o[i]) / d[i];
                    enter = Math.Max(enter, Math.Min(t1, t2));
                    exit = Math.Min(exit, Math.Max(t1, t2));
                }
                if (miss || enter > exit || exit < 0 || enter > maxDistance)
                {
                    continue;
                }
                enter = Math.Max(enter, 0f);
                Vector3 local = o + d * enter;
                RaycastHit hit = new RaycastHit();
                hit.collider = box;
                hit.distance = enter;
                // Unity fills textureCoord only for mesh colliders and gives zero for all others.
                // Here a box hit gets where the hit point lies across the box's local X and Y
                // extents, each clamped from 0 to 1.
                hit.textureCoord = new Vector2(Frac(local.x, lo.x, box.size.x), Frac(local.y, lo.y, box.size.y));
                hits.Add(hit);
            }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits.ToArray();
        }

        private static float Frac(float v, float lo, float size)
        {
            return size == 0 ? 0 : Mathf.Clamp01((v - lo) / size);
        }

        private static List<BoxCollider> ActiveColliders()
        {
            List<BoxCollider> list = new List<BoxCollider>();
            foreach (GameObject go in Engine.LiveObjects())
            {
                if (go.activeInHierarchy)
                {
                    foreach (Component c in go.m_components)
                    {
                        if (c is BoxCollider)
                        {
                            list.Add((BoxCollider)c);
                        }
                    }
                }
            }
            return list;
        }

        // Overlap of the two boxes seen on the XY plane (separating axes of the projected boxes).
        private static bool Overlap(Vector3[] ca, Vector3[] cb)
        {
            Vector3[] axes = new Vector3[]
            {
                ca[1] - ca[0], ca[2] - ca[0], cb[1] - cb[0], cb[2] - cb[0], Vector3.right, Vector3.up
            };
            foreach (Vector3 e in axes)
            {
                Vector2 n = new Vector2(-e.y, e.x);
                if (n.sqrMagnitude < 1e-12f)
                {
                    continue;
                }
                float minA = float.MaxValue, maxA = float.MinValue, minB = float.MaxValue, maxB = float.MinValue;
                foreach (Vector3 p in ca)
                {
                    float v = p.x * n.x + p.y * n.y;
                    minA = Math.Min(minA, v);
                    maxA = Math.Max(maxA, v);
                }
                foreach (Vector3 p in cb)
                {
                    float v = p.x * n.x + p.y * n.y;
                    minB = Math.Min(minB, v);
                    maxB = Math.Max(maxB, v);
                }
                if (maxA < minB || maxB < minA)
                {
                    return false;
                }
            }
            return true;
        }

        // Once a frame: OnTriggerEnter/OnTriggerExit(Collider) to both objects of a pair (one a trigger) that begin or stop overlapping.
        internal static void StepTriggers()
        {
            List<BoxCollider> cols = ActiveColliders();
            Vector3[][] corners = new Vector3[cols.Count][];
            for (int i = 0; i < cols.Count; ++i)
            {
                corners[i] = cols[i].WorldCorners();
            }
            HashSet<(BoxCollider, BoxCollider)> now = new HashSet<(BoxCollider, BoxCollider)>();
            for (int i = 0; i < cols.Count; ++i)
            {
                for (int j = i + 1; j < cols.Count; ++j)
                {
                    BoxCollider a = cols[i];
                    BoxCollider b = cols[j];
                    // Unity sends trigger messages only when one of the two objects carries a
                    // rigidbody; this stub needs no rigidbody, just one trigger in the pair.
                    if ((a.isTrigger || b.isTrigger) && a.gameObject != b.gameObject && Overlap(corners[i], corners[j]))
                    {
                        now.Add(Key(a, b));
                    }
                }
            }
            List<(BoxCollider, BoxCollider)> entered = new List<(BoxCollider, BoxCollider)>();
            List<(BoxCollider, BoxCollider)> exited = new List<(BoxCollider, BoxCollider)>();
            foreach ((BoxCollider, BoxCollider) p in now)
            {
                if (!sm_overlaps.Contains(p))
                {
                    entered.Add(p);
                }
            }
            foreach ((BoxCollider, BoxCollider) p in sm_overlaps)
            {
                // A pair that went away because an object was turned off or destroyed gets no exit, as in Unity.
                if (!now.Contains(p) && cols.Contains(p.Item1) && cols.Contains(p.Item2))
                {
                    exited.Add(p);
                }
            }
            sm_overlaps = now;
            foreach ((BoxCollider, BoxCollider) p in entered)
            {
                Notify(p.Item1, p.Item2, "OnTriggerEnter");
            }
            foreach ((BoxCollider, BoxCollider) p in exited)
            {
                Notify(p.Item1, p.Item2, "OnTriggerExit");
            }
        }

        private static (BoxCollider, BoxCollider) Key(BoxCollider a, BoxCollider b)
        {
            return a.GetHashCode() <= b.GetHashCode() ? (a, b) : (b, a);
        }

        private static void Notify(Collider a, Collider b, string message)
        {
            a.gameObject.SendMessage(message, b);
            b.gameObject.SendMessage(message, a);
        }

        // A collider turned off leaves the physics scene: its pairs go without an exit, and turned on again it enters anew.
        internal static void Forget(GameObject go)
        {
            sm_overlaps.RemoveWhere(p => Under(p.Item1, go) || Under(p.Item2, go));
        }

        private static bool Under(Collider c, GameObject go)
        {
            for (Transform t = c.transform; t != null; t = t.parent)
            {
                if (t == go.transform)
                {
                    return true;
                }
            }
            return false;
        }

        internal static void Reset()
        {
            sm_overlaps.Clear();
        }
    }
}
