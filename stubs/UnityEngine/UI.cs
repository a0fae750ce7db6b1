// Stand-in for UnityEngine.UI: Graphic (colour), Image (sprite), Outline (effect colour) and
// ScrollRect (content moved by drags and by its normalized position, with onValueChanged).
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>Something drawn on the UI, with a tint colour.</summary>
    public class Graphic : MonoBehaviour
    {
        [SerializeField]
        private Color m_Color = Color.white;

        public virtual Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }
    }

    /// <summary>A UI picture.</summary>
    public class Image : Graphic
    {
        [SerializeField]
        private Sprite m_Sprite;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set { m_Sprite = value; }
        }
    }

    /// <summary>An outline drawn around a UI graphic.</summary>
    public class Outline : MonoBehaviour
    {
        [SerializeField]
        private Color m_EffectColor = new Color(0f, 0f, 0f, 0.5f);

        public Color effectColor
        {
            get { return m_EffectColor; }
            set { m_EffectColor = value; }
        }
    }

    /// <summary>
    /// A scroll view. Its own RectTransform is the view; `content` moves inside it. Content at
    /// anchoredPosition.x 0 is normalized position 0; moved left by (content width − view width)
    /// it is 1. Drags move the content by their delta; onValueChanged is raised whenever the
    /// content has moved (at once for drags and normalized-position sets, otherwise in LateUpdate).
    /// No inertia or elastic bounds are simulated; velocity follows the content while dragging.
    /// </summary>
    public class ScrollRect : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        /// <summary>The event type of onValueChanged: the normalized position.</summary>
        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2>
        {
        }

        [SerializeField]
        private RectTransform m_Content;

        private readonly ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();
        private Vector2 _velocity;
        private bool _dragging;
        private Vector2 _prevContentPosition;
        private Vector2 _dragPrevPosition;

        public RectTransform content
        {
            get { return m_Content; }
            set { m_Content = value; }
        }

        public ScrollRectEvent onValueChanged
        {
            get { return m_OnValueChanged; }
        }

        public Vector2 velocity
        {
            get { return _velocity; }
            set { _velocity = value; }
        }

        public float horizontalNormalizedPosition
        {
            get
            {
                float range = ScrollRange();
                if (range <= 0f) return 0f;
                return -m_Content.anchoredPosition.x / range;
            }
            set
            {
                float range = ScrollRange();
                Vector2 pos = m_Content.anchoredPosition;
                SetContentPosition(new Vector2(range > 0f ? -value * range : 0f, pos.y));
            }
        }

        protected virtual void Awake()
        {
            if (m_Content != null) _prevContentPosition = m_Content.anchoredPosition;
        }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            _dragging = true;
            if (m_Content != null) _dragPrevPosition = m_Content.anchoredPosition;
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!_dragging || m_Content == null) return;
            SetContentPosition(m_Content.anchoredPosition + eventData.delta);
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
            _dragging = false;
        }

        private void LateUpdate()
        {
            if (m_Content == null) return;
            Vector2 pos = m_Content.anchoredPosition;
            if (_dragging && Time.deltaTime > 0f)
            {
                Vector2 frameVelocity = (pos - _dragPrevPosition) / Time.deltaTime;
                _velocity = Vector2Lerp(_velocity, frameVelocity, Time.deltaTime * 10f);
                _dragPrevPosition = pos;
            }
            if (pos != _prevContentPosition) RaiseValueChanged();
        }

        private float ScrollRange()
        {
            RectTransform view = GetComponent<RectTransform>();
            return m_Content.sizeDelta.x - view.sizeDelta.x;
        }

        private void SetContentPosition(Vector2 position)
        {
            m_Content.anchoredPosition = position;
            if (position != _prevContentPosition) RaiseValueChanged();
        }

        private void RaiseValueChanged()
        {
            _prevContentPosition = m_Content.anchoredPosition;
            m_OnValueChanged.Invoke(new Vector2(horizontalNormalizedPosition, 0f));
        }

        private static Vector2 Vector2Lerp(Vector2 a, Vector2 b, float t)
        {
            t = Mathf.Clamp01(t);
            return a + (b - a) * t;
        }
    }
}
