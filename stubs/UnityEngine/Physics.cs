// Stand-in for UnityEngine's 3D physics queries and trigger messages (colliders as world-space axis-aligned boxes;
// no rigid bodies, no forces) and for the 2D physics surface the code names (no 2D colliders are ever made).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }

        // Local center and half extents (in the transform's scaled, rotated frame).
        internal virtual Vector3 LocalCenter => Vector3.zero;
        internal virtual Vector3 HalfExtents(Vector3 scale) => Vector3.zero;

        internal bool Live => this != null && enabled && gameObject.activeInHierarchy;

        // The world-space axis-aligned box around the collider.
        internal void WorldBox(out Vector3 min, out Vector3 max)
        {
            Transform t = transform;
            Vector3 scale = t.lossyScale;
            Quaternion q = t.rotation;
            Vector3 center = t.position + q * Vector3.Scale(LocalCenter, scale);
            Vector3 e = HalfExtents(scale);
            Vector3 ax = q * new Vector3(e.x, 0f, 0f);
            Vector3 ay = q * new Vector3(0f, e.y, 0f);
            Vector3 az = q * new Vector3(0f, 0f, e.z);
            // Each world axis of the box sums the spans of the three rotated half extents, so a
            // turned collider is tested by a larger box than Unity's exact shape. A unit cube
            // turned 45° about y spans about ±0.707 in x and z, not ±0.5.
            Vector3 w = new Vector3(
                Math.Abs(ax.x) + Math.Abs(ay.x) + Math.Abs(az.x),
                Math.Abs(ax.y) + Math.Abs(ay.y) + Math.Abs(az.y),
                Math.Abs(ax.z) + Math.Abs(ay.z) + Math.Abs(az.z));
            min = center - w;
            max = center + w;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;
        public Vector3 size { get; set; } = Vector3.one;

        internal override Vector3 LocalCenter => center;

        internal override Vector3 HalfExtents(Vector3 scale)
        {
            Vector3 s = Vector3.Scale(size, scale);
            return new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)) * 0.5f;
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;
        public float radius { get; set; } = 0.5f;

        internal override Vector3 LocalCenter => center;

        internal override Vector3 HalfExtents(Vector3 scale)
        {
            // Unity tests the sphere itself; here its box is tested. With radius 0.5 at scale 2 (r
            // = 1), a point at (0.9, 0.9, 0.9) from the center is about 1.56 away, yet it still
            // overlaps.
            float r = Math.Abs(radius) * Math.Max(Math.Abs(scale.x), Math.Max(Math.Abs(scale.y), Math.Abs(scale.z)));
            return new Vector3(r, r, r);
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        // 0 = x, 1 = y, 2 = z: the axis the capsule runs along.
        public int direction { get; set; } = 1;

        internal override Vector3 LocalCenter => center;

        internal override Vector3 HalfExtents(Vector3 scale)
        {
            float radial = 0f;
            for (int i = 0; i < 3; i++)
            {
                if (i != direction)
                {
                    radial = Math.Max(radial, Math.Abs(scale[i]));
                }
            }
            float r = Math.Abs(radius) * radial;
            Vector3 e = new Vector3(r, r, r);
            e[direction] = Math.Max(Math.Abs(height * scale[direction]) * 0.5f, r);
            return e;
        }
    }

    public class Collider2D : Behaviour
    {
    }

    public struct LayerMask
    {
        private int m_Mask;

        public int value
        {
            get { return m_Mask; }
            set { m_Mask = value; }
        }

        public static implicit operator int(LayerMask mask) => mask.m_Mask;

        public static implicit operator LayerMask(int intVal)
        {
            LayerMask mask;
            mask.m_Mask = intVal;
            return mask;
        }
    }

    public struct RaycastHit
    {
        internal Collider m_Collider;

        public Collider collider => m_Collider;
        public Transform transform => m_Collider != null ? m_Collider.transform : null;
        public Vector3 point { get; set; }
        public float distance { get; set; }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = -5;
        private const int AllLayers = -1;

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            return Raycast(origin, direction, out hitInfo, maxDistance, DefaultRaycastLayers);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            List<RaycastHit> hits = Cast(origin, Vector3.zero, direction, maxDistance, layerMask);
            hitInfo = hits.Count > 0 ? hits[0] : default(RaycastHit);
            return hits.Count > 0;
        }

        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance)
        {
            // Unity returns RaycastAll hits in no set order; here they come nearest first, because
            // Cast sorts them.
            return Cast(origin, Vector3.zero, direction, maxDistance, DefaultRaycastLayers).ToArray();
        }

        // Sweeps a box of the given half extents (turned by orientation) along direction.
        public static bool BoxCast(Vector3 center, Vector3 halfExtents, Vector3 direction, out RaycastHit hitInfo, Quaternion orientation, float maxDistance, int layerMask)
        {
            Vector3 ax = orientation * new Vector3(halfExtents.x, 0f, 0f);
            Vector3 ay = orientation * new Vector3(0f, halfExtents.y, 0f);
            Vector3 az = orientation * new Vector3(0f, 0f, halfExtents.z);
            Vector3 grow = new Vector3(
                Math.Abs(ax.x) + Math.Abs(ay.x) + Math.Abs(az.x),
                Math.Abs(ax.y) + Math.Abs(ay.y) + Math.Abs(az.y),
                Math.Abs(ax.z) + Math.Abs(ay.z) + Math.Abs(az.z));
            // Unity sweeps the exact box. Here each collider's box is widened by the cast box's
            // world spans and a ray is cast from the center, so this can report hits near corners
            // that Unity's sweep would miss.
            List<RaycastHit> hits = Cast(center, grow, direction, maxDistance, layerMask);
            hitInfo = hits.Count > 0 ? hits[0] : default(RaycastHit);
            return hits.Count > 0;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius)
        {
            return OverlapSphere(position, radius, AllLayers);
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
        {
            List<Collider> found = new List<Collider>();
            foreach (Collider c in LiveColliders(layerMask))
            {
                c.WorldBox(out Vector3 min, out Vector3 max);
                float d2 = 0f;
                for (int i = 0; i < 3; i++)
                {
                    float p = position[i];
                    float q = p < min[i] ? min[i] : (p > max[i] ? max[i] : p);
                    d2 += (p - q) * (p - q);
                }
                // d2 is the squared distance from position to the nearest point of the collider's
                // box, not of its real shape as in Unity. A position 1 beyond a box face with
                // radius 1 gives d2 = 1 and counts.
                if (d2 <= radius * radius)
                {
                    found.Add(c);
                }
            }
            return found.ToArray();
        }

        private static List<Collider> LiveColliders(int layerMask)
        {
            List<Collider> live = new List<Collider>();
            foreach (Object o in Object.FindObjectsOfType(typeof(Collider)))
            {
                Collider c = (Collider)o;
                if (c.Live && (layerMask & (1 << c.gameObject.layer)) != 0)
                {
                    live.Add(c);
                }
            }
            return live;
        }

        // A ray (grow = 0) or a box sweep against each collider's box grown by grow, nearest first.
        // Like Unity, a collider the cast starts inside is not reported.
        private static List<RaycastHit> Cast(Vector3 origin, Vector3 grow, Vector3 direction, float maxDistance, int layerMask)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            Vector3 d = direction.normalized;
            if (d == Vector3.zero)
            {
                return hits;
            }
            foreach (Collider c in LiveColliders(layerMask))
            {
                c.WorldBox(out Vector3 min, out Vector3 max);
                min -= grow;
                max += grow;
                float tEnter = float.NegativeInfinity, tExit = float.PositiveInfinity;
                bool miss = false;
                for (int i = 0; i < 3 && !miss; i++)
                {
                    if (Math.Abs(d[i]) < 1E-12f)
                    {
                        miss = origin[i] < min[i] || origin[i] > max[i];
                        continue;
                    }
                    float t1 = (min[i] - origin[i]) / d[i];
                    float t2 = (max[i] - origin[i]) / d[i];
                    if (t1 > t2)
                    {
                        float s = t1;
                        t1 = t2;
                        t2 = s;
                    }
                    tEnter = Math.Max(tEnter, t1);
                    tExit = Math.Min(tExit, t2);
                    miss = tEnter > tExit;
                }
                if (miss || tEnter < 0f || tEnter > maxDistance)
                {
                    continue;
                }
                Vector3 point = origin + d * tEnter;
                for (int i = 0; i < 3; i++)
                {
                    point[i] = Math.Max(min[i] + grow[i], Math.Min(max[i] - grow[i], point[i]));
                }
                hits.Add(new RaycastHit { m_Collider = c, distance = tEnter, point = point });
            }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits;
        }

        // Trigger pairs that overlapped in the last step.
        private static List<Pair> touching = new List<Pair>();

        private static readonly Dictionary<(Type, string), MethodInfo> handlers = new Dictionary<(Type, string), MethodInfo>();

        private readonly struct Pair : IEquatable<Pair>
        {
            public readonly Collider a;
            public readonly Collider b;

            public Pair(Collider a, Collider b)
            {
                this.a = a;
                this.b = b;
            }

            public bool Equals(Pair o)
            {
                return (ReferenceEquals(a, o.a) && ReferenceEquals(b, o.b)) || (ReferenceEquals(a, o.b) && ReferenceEquals(b, o.a));
            }

            public override bool Equals(object o) => o is Pair p && Equals(p);

            public override int GetHashCode() => RuntimeHelpers.GetHashCode(a) ^ RuntimeHelpers.GetHashCode(b);
        }

        // Once a frame: OnTriggerEnter/Stay/Exit(Collider) for overlapping pairs of which one is a trigger.
        // As in Unity, a pair that ends because a collider was disabled, deactivated or destroyed gets no Exit.
        internal static void StepTriggers()
        {
            List<Collider> live = LiveColliders(AllLayers);
            int n = live.Count;
            Vector3[] mins = new Vector3[n];
            Vector3[] maxs = new Vector3[n];
            for (int i = 0; i < n; i++)
            {
                live[i].WorldBox(out mins[i], out maxs[i]);
            }
            List<Pair> now = new List<Pair>();
            for (int i = 0; i < n; i++)
            {
                for (int j = i + 1; j < n; j++)
                {
                    // Unity sends trigger messages only when at least one collider of the pair has
                    // a Rigidbody or CharacterController; here any pair with a trigger counts.
                    // Unity also sends them on each fixed physics step, which can be none or
                    // several per frame, not once a frame.
                    if (!live[i].isTrigger && !live[j].isTrigger)
                    {
                        continue;
                    }
                    if (ReferenceEquals(live[i].gameObject, live[j].gameObject))
                    {
                        continue;
                    }
                    if (mins[i].x < maxs[j].x && maxs[i].x > mins[j].x
                        && mins[i].y < maxs[j].y && maxs[i].y > mins[j].y
                        && mins[i].z < maxs[j].z && maxs[i].z > mins[j].z)
                    {
                        now.Add(new Pair(live[i], live[j]));
                    }
                }
            }
            HashSet<Pair> before = new HashSet<Pair>(touching);
            HashSet<Pair> after = new HashSet<Pair>(now);
            List<Pair> gone = touching.FindAll(p => !after.Contains(p));
            touching = now;
            foreach (Pair p in gone)
            {
                if (p.a.Live && p.b.Live)
                {
                    Send(p, "OnTriggerExit");
                }
            }
            foreach (Pair p in now)
            {
                Send(p, before.Contains(p) ? "OnTriggerStay" : "OnTriggerEnter");
            }
        }

        internal static void Reset()
        {
            touching = new List<Pair>();
        }

        private static void Send(Pair p, string message)
        {
            Send(p.a, message, p.b);
            Send(p.b, message, p.a);
        }

        // Sent to every MonoBehaviour of the object, enabled or not, as Unity does.
        private static void Send(Collider self, string message, Collider other)
        {
            if (self == null)
            {
                return;
            }
            foreach (MonoBehaviour mb in self.gameObject.GetComponents<MonoBehaviour>())
            {
                MethodInfo m = Handler(mb.GetType(), message);
                if (m == null)
                {
                    continue;
                }
                // As with the other messages: an exception is logged and the frame goes on; an IEnumerator runs as a coroutine.
                try
                {
                    object result = m.Invoke(mb, m.GetParameters().Length == 1 ? new object[] { other } : null);
                    if (result is IEnumerator routine)
                    {
                        EngineLoop.StartCoroutine(mb, routine, null);
                    }
                }
                catch (TargetInvocationException e)
                {
                    Debug.LogException(e.InnerException ?? e);
                }
            }
        }

        private static MethodInfo Handler(Type type, string message)
        {
            if (handlers.TryGetValue((type, message), out MethodInfo found))
            {
                return found;
            }
            for (Type t = type; t != null && found == null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != message)
                    {
                        continue;
                    }
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length == 0 || (ps.Length == 1 && ps[0].ParameterType.IsAssignableFrom(typeof(Collider))))
                    {
                        found = m;
                        break;
                    }
                }
            }
            handlers[(type, message)] = found;
            return found;
        }
    }

    public static class Physics2D
    {
        // No 2D colliders are ever made, so no point overlaps one.
        public static Collider2D OverlapPoint(Vector2 point, int layerMask)
        {
            return null;
        }
    }
}
