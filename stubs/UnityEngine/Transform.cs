/*
 * Stand-in for Unity's Transform and RectTransform: the object hierarchy with local and world
 * position, rotation and scale.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> m_children = new List<Transform>();
        private Transform m_parent;

        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        public Transform parent
        {
            get { return m_parent; }
            set { SetParent(value, true); }
        }

        public Transform root
        {
            get { return m_parent == null ? this : m_parent.root; }
        }

        public int childCount
        {
            get { return m_children.Count; }
        }

        public Transform GetChild(int p_index)
        {
            return m_children[p_index];
        }

        public void SetParent(Transform p_parent)
        {
            SetParent(p_parent, true);
        }

        public void SetParent(Transform p_parent, bool p_worldPositionStays)
        {
            if (p_parent == m_parent)
            {
                return;
            }
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            Vector3 worldScale = lossyScale;
            bool wasActive = gameObject.activeInHierarchy;
            if (m_parent != null)
            {
                m_parent.m_children.Remove(this);
            }
            m_parent = p_parent;
            if (m_parent != null)
            {
                m_parent.m_children.Add(this);
            }
            if (p_worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
                Vector3 parentScale = m_parent == null ? Vector3.one : m_parent.lossyScale;
                localScale = new Vector3(Div(worldScale.x, parentScale.x), Div(worldScale.y, parentScale.y), Div(worldScale.z, parentScale.z));
            }
            if (wasActive != gameObject.activeInHierarchy)
            {
                Runtime.RefreshActivation(gameObject);
            }
        }

        internal RectTransform BecomeRect()
        {
            RectTransform rect = new RectTransform();
            rect.m_gameObject = m_gameObject;
            rect.m_parent = m_parent;
            rect.localPosition = localPosition;
            rect.localRotation = localRotation;
            rect.localScale = localScale;
            rect.m_children.AddRange(m_children);
            foreach (Transform child in m_children)
            {
                child.m_parent = rect;
            }
            if (m_parent != null)
            {
                m_parent.m_children[m_parent.m_children.IndexOf(this)] = rect;
            }
            return rect;
        }

        private static float Div(float p_a, float p_b)
        {
            return p_b == 0f ? 0f : p_a / p_b;
        }

        public Vector3 lossyScale
        {
            get
            {
                Vector3 s = localScale;
                return m_parent == null ? s : Vector3.Scale(m_parent.lossyScale, s);
            }
        }

        public Vector3 position
        {
            get { return m_parent == null ? localPosition : m_parent.TransformPoint(localPosition); }
            set { localPosition = m_parent == null ? value : m_parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return m_parent == null ? localRotation : m_parent.rotation * localRotation; }
            set { localRotation = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 forward
        {
            get { return rotation * Vector3.forward; }
            set { rotation = Quaternion.LookRotation(value); }
        }

        public Vector3 TransformPoint(Vector3 p_point)
        {
            // Scale is multiplied per axis down the chain and applied along this object's own
            // axes. Under a non-uniformly scaled parent with a rotated child, the result can
            // differ from Unity, which composes full matrices.
            return position + rotation * Vector3.Scale(lossyScale, p_point);
        }

        public Vector3 InverseTransformPoint(Vector3 p_point)
        {
            Vector3 local = Quaternion.Inverse(rotation) * (p_point - position);
            Vector3 s = lossyScale;
            return new Vector3(Div(local.x, s.x), Div(local.y, s.y), Div(local.z, s.z));
        }

        /// <summary>A child by name, or a '/' separated path of names; inactive children are found too.</summary>
        public Transform Find(string p_path)
        {
            Transform current = this;
            foreach (string part in p_path.Split('/'))
            {
                current = current.m_children.FirstOrDefault(c => c.name == part);
                if (current == null)
                {
                    return null;
                }
            }
            return current;
        }

        public Transform FindChild(string p_path)
        {
            return Find(p_path);
        }

        public IEnumerator GetEnumerator()
        {
            return m_children.ToList().GetEnumerator();
        }
    }

    public class RectTransform : Transform
    {
        /// <summary>
        /// Each of these layout values is stored on its own. Unlike Unity, setting one does not
        /// change the others, and there are no anchors.
        /// </summary>
        public Vector2 anchoredPosition { get; set; }
        public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);
        public Vector2 offsetMin { get; set; }
        public Vector2 offsetMax { get; set; }
    }
}
