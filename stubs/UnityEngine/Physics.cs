// Part of the headless Unity engine stand-in for this project: colliders, rigidbodies and the small physics step.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    // Bounds are world axis-aligned boxes.
    public class Collider : Component
    {
        [SerializeField] private bool m_Enabled = true;
        [SerializeField] private bool m_IsTrigger;

        public bool enabled
        {
            get => m_Enabled;
            set => m_Enabled = value;
        }

        public bool isTrigger
        {
            get => m_IsTrigger;
            set => m_IsTrigger = value;
        }

        /// <summary>
        /// A plain Collider gives a zero-size box at its position here, while Unity reports the box
        /// around the collider's real shape.
        /// </summary>
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);

        // On this object or its nearest ancestor that has one.
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();

        internal Vector3 WorldCenter(Vector3 center) => transform.position + Vector3.Scale(center, transform.lossyScale);

        internal Vector3 AbsScale()
        {
            Vector3 s = transform.lossyScale;
            return new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z));
        }
    }

    // Rotation is ignored for its bounds.
    public class BoxCollider : Collider
    {
        [SerializeField] private Vector3 m_Center;
        [SerializeField] private Vector3 m_Size = Vector3.one;

        /// <summary>
        /// This is write-only here, like size, whereas Unity lets both be read.
        /// </summary>
        public Vector3 center { set => m_Center = value; }

        public Vector3 size { set => m_Size = value; }

        public override Bounds bounds => new Bounds(WorldCenter(m_Center), Vector3.Scale(m_Size, AbsScale()));
    }

    // Its bounds are the cube around it.
    public class SphereCollider : Collider
    {
        [SerializeField] private float m_Radius = 0.5f;

        /// <summary>
        /// This is write-only here, unlike Unity's radius, which can also be read.
        /// </summary>
        public float radius { set => m_Radius = value; }

        public override Bounds bounds
        {
            get
            {
                Vector3 s = AbsScale();
                float d = 2f * m_Radius * Math.Max(s.x, Math.Max(s.y, s.z));
                return new Bounds(WorldCenter(Vector3.zero), new Vector3(d, d, d));
            }
        }
    }

    // Each frame its velocity moves the transform unless kinematic (no gravity, no collisions).
    public class Rigidbody : Component
    {
        [SerializeField] private bool m_IsKinematic;

        public Vector3 velocity { get; set; }

        // Radians per second about each axis.
        public Vector3 angularVelocity { get; set; }

        public bool isKinematic
        {
            get => m_IsKinematic;
            set => m_IsKinematic = value;
        }
    }

    public static class Physics
    {
        private static HashSet<long> overlapping = new HashSet<long>();

        /// <summary>
        /// Tests the sphere against each enabled collider's world box rather than its true shape as
        /// Unity does, so the corners of a sphere collider's cube also count as hit.
        /// </summary>
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask) => Array.FindAll(LiveColliders(), c => (layerMask & (1 << c.go.layer)) != 0 && (c.bounds.ClosestPoint(position) - position).sqrMagnitude <= radius * radius);

        private static Collider[] LiveColliders() => Array.FindAll(Object.FindObjectsOfType<Collider>(), c => c.enabled);

        // Moves bodies, then OnTriggerEnter once per start of an overlap.
        internal static void Step(float dt)
        {
            foreach (Rigidbody rb in Object.FindObjectsOfType<Rigidbody>())
            {
                if (rb.isKinematic)
                {
                    continue;
                }
                if (rb.velocity.sqrMagnitude > 0f)
                {
                    rb.transform.position += rb.velocity * dt;
                }
                Vector3 w = rb.angularVelocity;
                if (w.sqrMagnitude > 0f)
                {
                    rb.transform.rotation = Quaternion.AngleAxis(w.magnitude * dt * Mathf.Rad2Deg, w) * rb.transform.rotation;
                }
            }

            Collider[] cols = LiveColliders();
            Bounds[] boxes = Array.ConvertAll(cols, c => c.bounds);
            var now = new HashSet<long>();
            var enters = new List<(Collider, Collider)>();
            for (int i = 0; i < cols.Length; i++)
            {
                for (int j = i + 1; j < cols.Length; j++)
                {
                    Collider a = cols[i], b = cols[j];
                    // A pair needs only one trigger here, while Unity also needs a Rigidbody on at
                    // least one of the two before it sends trigger messages.
                    if ((!a.isTrigger && !b.isTrigger) || Related(a, b) || !boxes[i].Intersects(boxes[j]))
                    {
                        continue;
                    }
                    long key = Key(a, b);
                    now.Add(key);
                    if (!overlapping.Contains(key))
                    {
                        enters.Add((a, b));
                    }
                }
            }
            overlapping = now;
            foreach ((Collider a, Collider b) in enters)
            {
                a.go.Send("OnTriggerEnter", b);
                b.go.Send("OnTriggerEnter", a);
            }
        }

        // Same object, one inside the other's hierarchy, or parts of one Rigidbody: never trigger each other.
        private static bool Related(Collider a, Collider b)
        {
            return a.transform.IsChildOf(b.transform) || b.transform.IsChildOf(a.transform)
                || a.attachedRigidbody is Rigidbody ra && ReferenceEquals(ra, b.attachedRigidbody);
        }

        private static long Key(Collider a, Collider b)
        {
            int x = a.GetInstanceID(), y = b.GetInstanceID();
            return x < y ? ((long)x << 32) | (uint)y : ((long)y << 32) | (uint)x;
        }

        internal static void ResetState() => overlapping = new HashSet<long>();
    }
}
