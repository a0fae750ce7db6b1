/*
 * Bobs a UI arrow up and down around its starting anchored position using DOTween. Awake records
 * that position. OnEnable snaps the arrow back to it and starts the loop, in which TweenDown and
 * TweenUp start each other through their OnComplete callbacks. OnDisable kills the RectTransform's
 * tweens, which ends the chain.
 */
using UnityEngine;
using DG.Tweening;

namespace PitchInvaders.UI.Panels.MainMenu
{
    public class WarningArrow : MonoBehaviour
    {
        public float maxMoveY = 15;
        public float tweenDuration = 0.6f;
        public float tweenDelay = 0.3f;
        public DG.Tweening.Ease tweenEase = DG.Tweening.Ease.InOutQuad;


        /// <summary>
        /// Starting position captured once in Awake; every tween is measured from it.
        /// </summary>
        float _orgX;
        float _orgY; 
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

        void Awake()
        {
            _orgX = rectTransform.anchoredPosition.x;
            _orgY = rectTransform.anchoredPosition.y;
        }

        void OnEnable()
        {   
            rectTransform.anchoredPosition = new Vector2(_orgX, _orgY);
            TweenDown(true);
        }
        
        
        void TweenDown(bool isFirstRun = false)
        {
            // The first run starts at the centre and moves only maxMoveY, so it uses half the
            // duration and no delay. Later runs start from the top and move 2·maxMoveY. With the
            // defaults: first down is 0.3s to y−15; then each leg covers 30 units in 0.6s after a
            // 0.3s pause.
            rectTransform.DOAnchorPosY(_orgY - maxMoveY, ((isFirstRun) ? 0.5f : 1f) * tweenDuration).SetDelay((isFirstRun) ? 0 : tweenDelay).SetEase(tweenEase).OnComplete(TweenUp);
        }
        
        void TweenUp()
        {
            rectTransform.DOAnchorPosY(_orgY + maxMoveY, tweenDuration).SetDelay(tweenDelay).SetEase(tweenEase).OnComplete(() => {
                TweenDown();
            });
        }

        void OnDisable()
        {
            rectTransform.DOKill();
        }
    }
}
