// Stand-in for the Unity engine's Transform (UnityEngine): position and rotation, local to a
// parent; children follow their parent's position and rotation (no scale).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        Vector3 m_localPosition;
        Quaternion m_localRotation = Quaternion.identity;
        Transform m_parent;
        readonly List<Transform> m_children = new List<Transform>();

        internal Transform()
        {
        }

        public Vector3 localPosition { get => m_localPosition; set => m_localPosition = value; }

        public Quaternion localRotation { get => m_localRotation; set => m_localRotation = value; }

        public Vector3 position
        {
            get { return m_parent == null ? m_localPosition : m_parent.position + m_parent.rotation * m_localPosition; }
            set
            {
                m_localPosition = m_parent == null
                    ? value
                    : Quaternion.Inverse(m_parent.rotation) * (value - m_parent.position);
            }
        }

        public Quaternion rotation
        {
            get => m_parent == null ? m_localRotation : m_parent.rotation * m_localRotation;
            set => m_localRotation = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value;
        }

        // Setting the parent keeps the world position and rotation, as Unity does.
        public Transform parent { get => m_parent; set => SetParent(value, true); }

        internal Transform root
        {
            get
            {
                Transform t = this;
                while (t.m_parent != null)
                {
                    t = t.m_parent;
                }
                return t;
            }
        }

        public int childCount => m_children.Count;

        /// <summary>
        /// An index out of range throws ArgumentOutOfRangeException from the list here, where Unity
        /// throws UnityException.
        /// </summary>
        public Transform GetChild(int index) => m_children[index];

        public void SetParent(Transform newParent) => SetParent(newParent, true);

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            if (ReferenceEquals(newParent, m_parent))
            {
                return;
            }
            for (Transform t = newParent; t != null; t = t.m_parent)
            {
                if (ReferenceEquals(t, this))
                {
                    Debug.LogError("Transform.SetParent: " + name + " cannot go under itself or its own child.");
                    return;
                }
            }
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            if (m_parent != null)
            {
                m_parent.m_children.Remove(this);
            }
            m_parent = newParent;
            if (newParent != null)
            {
                newParent.m_children.Add(this);
            }
            if (worldPositionStays)
            {
                SetWorld(worldPosition, worldRotation);
            }
        }

        internal void SetWorld(Vector3 worldPosition, Quaternion worldRotation)
        {
            rotation = worldRotation;
            position = worldPosition;
        }

        // Moves in self space: the offset is turned by the world rotation.
        public void Translate(Vector3 translation) => position = position + rotation * translation;

        // Called when this transform's object is destroyed.
        internal void DetachFromParent()
        {
            if (m_parent != null)
            {
                m_parent.m_children.Remove(this);
                m_parent = null;
            }
        }

        internal List<Transform> Children => m_children;
    }
}
