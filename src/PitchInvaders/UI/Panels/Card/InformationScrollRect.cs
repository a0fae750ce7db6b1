/*
 * Turns a ScrollRect into a horizontally paged view whose content is sized to a whole number of
 * pages, each scrollPageSize wide. A drag ends by snapping with DOTween to the page nearest the
 * release position, pushed along by swipe velocity; GotoPageIndex tweens straight to a page.
 * Whenever scrolling or a tween moves the content onto a new nearest page, an NPageIndexUpdate is
 * dispatched. Drag start and end are announced with NToggleScrollIsDragActive. SetNumberOfPages
 * must be called before paging, since it sets the page count and the step between pages.
 */
using DG.Tweening;
using SollaVik;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace PitchInvaders.UI.Panels.Card
{
    public class NPageIndexUpdate : Message
    {
        public int pageIndex;
    }

    public class NToggleScrollIsDragActive : Message
    {
        public bool isActive;
    }

    public class InformationScrollRect : ScrollRect
    {
        #region Variables

        /// <summary>
        /// Width of one page in content units; the scroll range is the content width minus one
        /// page.
        /// </summary>
        public float scrollPageSize = 1114.0f;
        /// <summary>
        /// Swipe speed that moves across the full normalised scroll range; slower swipes move
        /// proportionally less.
        /// </summary>
        public float stepSensitivity = 5000.0f;
        public float minTweenToPageDuration = 0.3f;
        /// <summary>
        /// Multiplied by the page count to give the longest tween, so three pages allow 0.9
        /// seconds.
        /// </summary>
        public float maxTweenToPageDurationPerPage = 0.3f;

        private bool _isTweening = false;
        private bool _isDragging = false;

        private float _maxTweenDuration = 1.0f;

        private int _numPages = 0;
        /// <summary>
        /// Normalised scroll step between adjacent pages, 1/(pages-1); for example, 0.5 for three
        /// pages.
        /// </summary>
        private float _pageNormalisedPosPerc = 0;
        private int _currentPageIndex = 0;
        
        private static readonly NPageIndexUpdate _pageMsg = new NPageIndexUpdate();
        private static readonly NToggleScrollIsDragActive _dragMsg = new NToggleScrollIsDragActive();

        #endregion

        #region Properties

        private RectTransform _rt;
        public RectTransform rectTransform
        {
            get 
            { 
                if (_rt == null)
                {
                    _rt = GetComponent<RectTransform>();
                }

                return _rt; 
            }
        }

        #endregion 

        #region MonoBehaviour Calls

        protected override void Awake()
        {
            base.Awake();

             onValueChanged.AddListener(OnScrolling);
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// With 3 pages, the content becomes 3342 wide and the view jumps to page 0 without
        /// animating.
        /// </summary>
        public void SetNumberOfPages(int numPages)
        {
            _maxTweenDuration = maxTweenToPageDurationPerPage * numPages;
            _numPages = numPages;
            _pageNormalisedPosPerc = 1.0f / (_numPages - 1);

            content.sizeDelta = new Vector2(scrollPageSize * numPages, content.sizeDelta.y);

            TweenToPage(0, false);
        }

        /// <summary>
        /// With three pages, page 2 maps to 2 * 0.5 = 1.0, the right end of the range.
        /// </summary>
        public void GotoPageIndex(int pageIndex)
        {
            float pagePerc = pageIndex * _pageNormalisedPosPerc;
            TweenToPage(pagePerc);
        }

        #endregion 

        #region Private Methods

        private void CalculateCurrentPageNumber()
        {
            // Finds the nearest page from the content offset: x = -1700 gives 1700/1114 ≈ 1.53,
            // which rounds to page 2. Only a change of page dispatches a message.
            int pageIndex = Mathf.RoundToInt(Mathf.Abs(content.anchoredPosition.x / scrollPageSize));
            pageIndex = Mathf.Clamp(pageIndex, 0, _numPages - 1); //Clamp in case of float rounding issues.

            if (pageIndex == _currentPageIndex) return;

            _currentPageIndex = pageIndex;

            _pageMsg.pageIndex = _currentPageIndex;
            Messenger.Dispatch(_pageMsg);
        }

        private void TweenToPage(float pagePerc, bool isAnimating = true)
        {
            // The content moves left as pagePerc grows; with 3 pages, 1.0 gives -(3342 - 1114) =
            // -2228.
            float pos = -(content.sizeDelta.x - scrollPageSize) * pagePerc;

            float diff = Mathf.Abs(pos - content.anchoredPosition.x);
            // Duration scales with the share of the full range crossed. With three pages, one page
            // is 1114/2228 = 0.5 of 0.9s, which gives 0.45s. The result is clamped between the
            // minimum and the maximum.
            float tweenDuration = Mathf.Clamp(Mathf.Abs(diff / (content.sizeDelta.x - scrollPageSize)) * _maxTweenDuration, 
                                              minTweenToPageDuration, 
                                              _maxTweenDuration);
           
            // Stops any tween already running on the content so that two snaps never compete.
            DOTween.Kill(content);

            // OutBack overshoots slightly before settling, and OnUpdate keeps the page index
            // current while the content moves.
            content.DOAnchorPosX(pos, isAnimating ? tweenDuration : 0).SetEase(Ease.OutBack).OnUpdate(CalculateCurrentPageNumber);
        }

        private void OnScrolling(Vector2 position)
        {
            CalculateCurrentPageNumber();
        }

        #endregion

        #region Custom Interface Calls

        public override void OnBeginDrag(PointerEventData eventData)
        {
            base.OnBeginDrag(eventData);

            DOTween.Kill(content); //Just in case.
            
            // Tells ability elements that a drag is active, so their pointer-up does not select a
            // page.
            _dragMsg.isActive = true;
            Messenger.Dispatch(_dragMsg);
        }

        public override void OnEndDrag(PointerEventData eventData)
        {
            base.OnEndDrag(eventData);

            //Sensitivity
            float sensitivity = -Mathf.Clamp01(Mathf.Abs(velocity.x / stepSensitivity)) * Mathf.Sign(velocity.x); //Swiping

            //Dragging
            float nextPosNorm = Mathf.Clamp01(horizontalNormalizedPosition + sensitivity);
            // A leftward swipe has negative velocity and so pushes the normalised position
            // forward. For example, velocity.x = -2500 gives +0.5; from 0.1 the target is 0.6,
            // which with three pages rounds to step 1, position 0.5.
            float pagePerc = Mathf.Clamp01((Mathf.RoundToInt(nextPosNorm / _pageNormalisedPosPerc) * _pageNormalisedPosPerc));

            TweenToPage(pagePerc);

            // Clearing the velocity stops the ScrollRect's inertia from moving the content while
            // the snap tween runs.
            velocity = Vector2.zero;
            
            _dragMsg.isActive = false;
            Messenger.Dispatch(_dragMsg);
        }

        #endregion
    }
}
