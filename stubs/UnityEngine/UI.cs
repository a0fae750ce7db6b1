// Stand-in for UnityEngine.UI: Graphic (colour), Image (sprite), Outline (effect colour) and
// ScrollRect (content moved by drags, its normalized position read back, with onValueChanged).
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
    /// content has moved (at once for drags, otherwise in LateUpdate).
    /// No inertia or elastic bounds are simulated; velocity follows the content while dragging.
    /// </summary>
    public class ScrollRect : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        /// <summary>The event type of onValueChanged: the normalized position.</summary>
        public class ScrollRectEvent : UnityEvent<Vector2>
        {
        }

        [SerializeField]
        private RectTransform m_Content;

        private readonly ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();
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

        public Vector2 velocity { get; set; }

        public float horizontalNormalizedPosition
        {
            get
            {
                RectTransform view = GetComponent<RectTransform>();
                float range = m_Content.sizeDelta.x - view.sizeDelta.x;
                return range > 0f ? -m_Content.anchoredPosition.x / range : 0f;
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
            m_Content.anchoredPosition += eventData.delta;
            RaiseIfMoved();
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
            _dragging = false;
        }

        private void LateUpdate()
        {
            if (m_Content == null) return;
            if (_dragging && Time.deltaTime > 0f)
            {
                Vector2 frameVelocity = (m_Content.anchoredPosition - _dragPrevPosition) * (1f / Time.deltaTime);
                velocity += (frameVelocity - velocity) * Mathf.Clamp01(Time.deltaTime * 10f);
                _dragPrevPosition = m_Content.anchoredPosition;
            }
            RaiseIfMoved();
        }

        private void RaiseIfMoved()
        {
            if (m_Content.anchoredPosition.Equals(_prevContentPosition)) return;
            _prevContentPosition = m_Content.anchoredPosition;
            m_OnValueChanged.Invoke(new Vector2(horizontalNormalizedPosition, 0f));
        }
    }
}
