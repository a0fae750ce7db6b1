// Stand-in for UnityEngine.Transform, RectTransform and RectTransformUtility: the parent/child
// tree and positions. World position is the sum of the local positions up the tree (no rotation
// or scale is applied to children); a RectTransform's anchoredPosition is its local x and y.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Position, scale and the parent/child tree of a GameObject.</summary>
    public class Transform : Component
    {
        internal Transform _parent;
        internal readonly List<Transform> _children = new List<Transform>();

        [SerializeField]
        internal Vector3 m_LocalPosition;
        [SerializeField]
        private Vector3 m_LocalScale = new Vector3(1f, 1f, 1f);

        internal Transform()
        {
        }

        public Transform parent
        {
            get { return _parent; }
        }

        /// <summary>Moves this transform under p (null: to the root), keeping its world position.</summary>
        public void SetParent(Transform p)
        {
            if (ReferenceEquals(p, _parent)) return;
            Vector3 world = position;
            SetParentInternal(p);
            position = world;
            EngineHost.RefreshTree(_gameObject);
        }

        internal void SetParentInternal(Transform p)
        {
            if (!ReferenceEquals(_parent, null)) _parent._children.Remove(this);
            _parent = p;
            if (!ReferenceEquals(p, null)) p._children.Add(this);
        }

        public Vector3 position
        {
            get { return ReferenceEquals(_parent, null) ? m_LocalPosition : _parent.position + m_LocalPosition; }
            set { m_LocalPosition = ReferenceEquals(_parent, null) ? value : value - _parent.position; }
        }

        public Vector3 localScale
        {
            get { return m_LocalScale; }
            set { m_LocalScale = value; }
        }
    }

    /// <summary>A Transform with a size, as UI elements have.</summary>
    public sealed class RectTransform : Transform
    {
        [SerializeField]
        private Vector2 m_SizeDelta = new Vector2(100, 100);

        internal RectTransform()
        {
        }

        public Vector2 anchoredPosition
        {
            get { return m_LocalPosition; }
            set { m_LocalPosition = new Vector3(value.x, value.y, m_LocalPosition.z); }
        }

        public Vector2 sizeDelta
        {
            get { return m_SizeDelta; }
            set { m_SizeDelta = value; }
        }
    }

    /// <summary>Screen-space hit tests on rect transforms.</summary>
    public static class RectTransformUtility
    {
        /// <summary>True when the point lies within the rect's world position ± half its size (screen pixels).</summary>
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint)
        {
            Vector3 centre = rect.position;
            Vector2 half = rect.sizeDelta * 0.5f;
            return screenPoint.x >= centre.x - half.x && screenPoint.x <= centre.x + half.x
                && screenPoint.y >= centre.y - half.y && screenPoint.y <= centre.y + half.y;
        }
    }
}
