// Part of the headless Unity engine stand-in for this project: colliders, rigidbodies and the small physics step.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>A volume that can overlap others; bounds are world axis-aligned boxes.</summary>
    public class Collider : Component
    {
        [SerializeField] private bool m_Enabled = true;
        [SerializeField] private bool m_IsTrigger;

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        public bool isTrigger
        {
            get { return m_IsTrigger; }
            set { m_IsTrigger = value; }
        }

        public virtual Bounds bounds
        {
            get { return new Bounds(transform.position, Vector3.zero); }
        }

        /// <summary>The Rigidbody on this object or its nearest ancestor that has one.</summary>
        public Rigidbody attachedRigidbody
        {
            get { return GetComponentInParent<Rigidbody>(); }
        }

        internal Vector3 WorldCenter(Vector3 center)
        {
            return transform.position + Vector3.Scale(center, transform.lossyScale);
        }

        internal Vector3 AbsScale()
        {
            Vector3 s = transform.lossyScale;
            return new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z));
        }
    }

    /// <summary>A box collider; rotation is ignored for its bounds.</summary>
    public class BoxCollider : Collider
    {
        [SerializeField] private Vector3 m_Center;
        [SerializeField] private Vector3 m_Size = Vector3.one;

        public Vector3 center
        {
            get { return m_Center; }
            set { m_Center = value; }
        }

        public Vector3 size
        {
            get { return m_Size; }
            set { m_Size = value; }
        }

        public override Bounds bounds
        {
            get { return new Bounds(WorldCenter(m_Center), Vector3.Scale(m_Size, AbsScale())); }
        }
    }

    /// <summary>A sphere collider; its bounds are the cube around it.</summary>
    public class SphereCollider : Collider
    {
        [SerializeField] private Vector3 m_Center;
        [SerializeField] private float m_Radius = 0.5f;

        public Vector3 center
        {
            get { return m_Center; }
            set { m_Center = value; }
        }

        public float radius
        {
            get { return m_Radius; }
            set { m_Radius = value; }
        }

        public override Bounds bounds
        {
            get
            {
                Vector3 s = AbsScale();
                float d = 2f * m_Radius * Math.Max(s.x, Math.Max(s.y, s.z));
                return new Bounds(WorldCenter(m_Center), new Vector3(d, d, d));
            }
        }
    }

    /// <summary>A moving body: each frame its velocity moves the transform unless kinematic (no gravity, no collisions).</summary>
    public class Rigidbody : Component
    {
        [SerializeField] private bool m_IsKinematic;
        [SerializeField] private bool m_UseGravity = true;

        public Vector3 velocity { get; set; }

        /// <summary>Radians per second about each axis.</summary>
        public Vector3 angularVelocity { get; set; }

        public bool isKinematic
        {
            get { return m_IsKinematic; }
            set { m_IsKinematic = value; }
        }

        /// <summary>Kept as a setting only: the stand-in applies no gravity.</summary>
        public bool useGravity
        {
            get { return m_UseGravity; }
            set { m_UseGravity = value; }
        }

        public Vector3 position
        {
            get { return transform.position; }
            set { transform.position = value; }
        }

        public Quaternion rotation
        {
            get { return transform.rotation; }
            set { transform.rotation = value; }
        }

        public void MovePosition(Vector3 position)
        {
            transform.position = position;
        }

        public void MoveRotation(Quaternion rot)
        {
            transform.rotation = rot;
        }
    }

    /// <summary>Trigger detection and overlap queries over the colliders' bounds.</summary>
    public static class Physics
    {
        public const int AllLayers = -1;
        private static HashSet<long> overlapping = new HashSet<long>();

        /// <summary>Enabled colliders on active scene objects whose bounds touch the sphere and whose layer is in layerMask.</summary>
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
        {
            var hits = new List<Collider>();
            foreach (Collider c in LiveColliders())
            {
                if ((layerMask & (1 << c.go.layer)) != 0 && (c.bounds.ClosestPoint(position) - position).sqrMagnitude <= radius * radius)
                {
                    hits.Add(c);
                }
            }
            return hits.ToArray();
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius)
        {
            return OverlapSphere(position, radius, AllLayers);
        }

        private static List<Collider> LiveColliders()
        {
            var list = new List<Collider>();
            foreach (GameObject go in Engine.ActiveSceneObjects())
            {
                foreach (Component c in go.components)
                {
                    var col = c as Collider;
                    if (col is object && col.enabled && !col.destroyed)
                    {
                        list.Add(col);
                    }
                }
            }
            return list;
        }

        /// <summary>Moves non-kinematic bodies by their velocity, then sends OnTriggerEnter for newly overlapping pairs.</summary>
        internal static void Step(float dt)
        {
            foreach (GameObject go in Engine.ActiveSceneObjects())
            {
                foreach (Component c in go.components)
                {
                    var rb = c as Rigidbody;
                    if (rb is null || rb.isKinematic || rb.destroyed)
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
            }

            List<Collider> cols = LiveColliders();
            var boxes = new Bounds[cols.Count];
            for (int i = 0; i < cols.Count; i++)
            {
                boxes[i] = cols[i].bounds;
            }
            var now = new HashSet<long>();
            var enters = new List<KeyValuePair<Collider, Collider>>();
            for (int i = 0; i < cols.Count; i++)
            {
                for (int j = i + 1; j < cols.Count; j++)
                {
                    Collider a = cols[i], b = cols[j];
                    if ((!a.isTrigger && !b.isTrigger) || Related(a, b) || !boxes[i].Intersects(boxes[j]))
                    {
                        continue;
                    }
                    long key = Key(a, b);
                    now.Add(key);
                    if (!overlapping.Contains(key))
                    {
                        enters.Add(new KeyValuePair<Collider, Collider>(a, b));
                    }
                }
            }
            overlapping = now;
            foreach (KeyValuePair<Collider, Collider> pair in enters)
            {
                Notify(pair.Key, pair.Value);
                Notify(pair.Value, pair.Key);
            }
        }

        /// <summary>Same object, one inside the other's hierarchy, or parts of one Rigidbody: never trigger each other.</summary>
        private static bool Related(Collider a, Collider b)
        {
            if (a.transform.IsChildOf(b.transform) || b.transform.IsChildOf(a.transform))
            {
                return true;
            }
            Rigidbody ra = a.attachedRigidbody;
            return ra is object && ReferenceEquals(ra, b.attachedRigidbody);
        }

        private static long Key(Collider a, Collider b)
        {
            int x = a.GetInstanceID(), y = b.GetInstanceID();
            return x < y ? ((long)x << 32) | (uint)y : ((long)y << 32) | (uint)x;
        }

        private static void Notify(Collider self, Collider other)
        {
            foreach (Component c in self.go.components.ToArray())
            {
                if (!c.destroyed && self.go.activeInHierarchy)
                {
                    Messages.Send(c, "OnTriggerEnter", other);
                }
            }
        }

        internal static void ResetState()
        {
            overlapping = new HashSet<long>();
        }
    }
}
