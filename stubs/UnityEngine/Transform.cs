// Part of the headless Unity engine stand-in for this project: Transform, position/rotation/scale in a parent chain.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; }

        public Quaternion localRotation { get; set; } = Quaternion.identity;

        public Vector3 localScale { get; set; } = Vector3.one;

        public Vector3 position
        {
            get => parentT is null ? localPosition : parentT.TransformPoint(localPosition);
            set => localPosition = parentT is null ? value : parentT.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => parentT is null ? localRotation : parentT.rotation * localRotation;
            set => localRotation = parentT is null ? value : Quaternion.Inverse(parentT.rotation) * value;
        }

        // The product of the local scales (rotation skew ignored).
        public Vector3 lossyScale => parentT is null ? localScale : Vector3.Scale(parentT.lossyScale, localScale);

        public Vector3 forward => rotation * Vector3.forward;

        // Setting keeps the world position, as Unity's parent setter does.
        public Transform parent
        {
            get => parentT;
            set => SetParent(value, true);
        }

        public Transform root
        {
            get
            {
                Transform t = this;
                while (t.parentT is object)
                {
                    t = t.parentT;
                }
                return t;
            }
        }

        public int childCount => children.Count;

        /// <summary>
        /// An index out of range throws the list's ArgumentOutOfRangeException, where Unity throws
        /// a UnityException.
        /// </summary>
        public Transform GetChild(int index) => children[index];

        public bool IsChildOf(Transform parent)
        {
            for (Transform t = this; t is object; t = t.parentT)
            {
                if (ReferenceEquals(t, parent))
                {
                    return true;
                }
            }
            return false;
        }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (ReferenceEquals(parent, parentT))
            {
                return;
            }
            if (parent is object && parent.IsChildOf(this))
            {
                Debug.LogError("SetParent: " + name + " cannot become a child of its own descendant " + parent.name);
                return;
            }
            bool before = go.activeInHierarchy;
            Vector3 wp = position;
            Quaternion wr = rotation;
            Vector3 ws = lossyScale;
            Link(parent);
            if (worldPositionStays)
            {
                position = wp;
                rotation = wr;
                localScale = parent is null ? ws : DivideScale(ws, parent.lossyScale);
            }
            bool after = go.activeInHierarchy;
            if (before != after)
            {
                Engine.ActiveChanged(go, after);
            }
        }

        // No pose change, no messages.
        internal void Link(Transform parent)
        {
            if (parentT is object)
            {
                parentT.children.Remove(this);
            }
            parentT = parent;
            if (parent is object)
            {
                parent.children.Add(this);
            }
        }

        public Vector3 TransformPoint(Vector3 point)
        {
            Vector3 v = localRotation * Vector3.Scale(localScale, point) + localPosition;
            return parentT is null ? v : parentT.TransformPoint(v);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 v = parentT is null ? point : parentT.InverseTransformPoint(point);
            return DivideScale(Quaternion.Inverse(localRotation) * (v - localPosition), localScale);
        }

        public Vector3 TransformVector(Vector3 vector)
        {
            Vector3 v = localRotation * Vector3.Scale(localScale, vector);
            return parentT is null ? v : parentT.TransformVector(v);
        }

        // A snapshot of the children, so destroying or moving them meanwhile is safe.
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

        private static Vector3 DivideScale(Vector3 a, Vector3 b) => new Vector3(b.x == 0f ? 0f : a.x / b.x, b.y == 0f ? 0f : a.y / b.y, b.z == 0f ? 0f : a.z / b.z);
    }
}
