/*
 * A ScrollRect whose scrolling can be switched off through isScrollActive. When it is false, drag
 * movement is not passed to the base OnDrag, and Update zeroes velocity every frame so inertia
 * stops immediately. Beginning a drag kills any DOTween tween on the content so the user's drag is
 * not overridden by a running tween.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;
using PitchInvaders.Game;

namespace PitchInvaders.UI.Panels.TeamSetup
{
    public class DeckScrollRect : ScrollRect
    {
        public float scrollPageSize = 1114;
        public float stepSensitivity = 5000;
        public float minTweenToPageDuration = 0.3f;
        public float maxTweenToPageDurationPerPage = 0.3f;   
        
        bool _isTweening;
        bool _isDragging;
        int _numPages;
        float _pageNormalisedPosPerc;
        int _currentPageIndex;
        float _maxTweenDuration = 1;

        RectTransform _rt;
        public RectTransform rectTransform
        {
            get
            {
                if (_rt == null){
                    _rt = GetComponent<RectTransform>();
                }                
                return _rt;
            }
        }

        /// <summary>
        /// Set true in Awake. Other code can toggle it to freeze scrolling without disabling the
        /// component.
        /// </summary>
        public bool isScrollActive { get; set; }

        protected override void Awake()
        {
            base.Awake();
            
            isScrollActive = true;

            onValueChanged.AddListener(OnScrolling);
        }

        void Update()
        {
            if (!isScrollActive) {
                // Done every frame rather than once, because the base ScrollRect can keep applying
                // inertia while velocity is non-zero.
                velocity = Vector2.zero;
            }
        }

        void OnScrolling(Vector2 position)
        {
        }

        public override void OnBeginDrag(PointerEventData eventData)
        {
            base.OnBeginDrag(eventData);            
			// Killed after base.OnBeginDrag so the drag starts from wherever the tween left the
			// content.
			content.DOKill();
        }

        public override void OnDrag(PointerEventData eventData)
        {
            if (isScrollActive) {
                // Only movement is blocked here; OnBeginDrag and OnEndDrag still run their base
                // behaviour while scrolling is inactive.
                base.OnDrag(eventData);
            }
        }
        
        public override void OnEndDrag(PointerEventData eventData)
        {
            base.OnEndDrag(eventData);
        }
    }
}
