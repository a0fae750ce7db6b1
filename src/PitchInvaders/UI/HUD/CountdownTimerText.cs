/*
 * Pulses the countdown label while a timer warning is active, driven by NToggleTimerWarning
 * messages. When the warning turns on, the label is shown and faded to its authored alpha. Two
 * completion callbacks then chain fades down and up with no end, each sized from
 * CountdownTimer.currentTime. When it turns off, running tweens are killed and the label fades out
 * and is hidden.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;

namespace PitchInvaders.UI.HUD
{
    /// <summary>
    /// Adds the glow fade in and out to the countdown text counter
    /// </summary>
    public class CountdownTimerText : MonoBehaviour
    {
        [SerializeField]
        private TextMeshProUGUI _lbl;
        
        /// <summary>
        /// Alpha set in the scene, captured in Awake before the label is made transparent; every
        /// fade up returns to it.
        /// </summary>
        private float _orgAlpha;

        private void Awake()
        {
            var color = _lbl.color;
            _orgAlpha = color.a;
            color.a = 0.0f;
            _lbl.color = color;

            _lbl.gameObject.SetActive(false);

            SollaVik.Messenger.AddPersistentListener<NToggleTimerWarning>(OnToggleWarning);
        }

        private void ToggleWarning(bool isWarning)
        {
            if (_lbl == null)
            {
                return;
            }

            // Killing first breaks the pulse chain, because a killed tween does not fire its
            // OnComplete, and it stops two fades running on the label at once.
            _lbl.DOKill();

            float durationToOpaque = 0.3f;

            // fade up first
            if (isWarning)
            {
                _lbl.gameObject.SetActive(true);

                _lbl.DOFade(_orgAlpha, durationToOpaque).SetEase( Ease.OutQuad ).OnComplete(OnGlowFadeInComplete);
                
            }
            else
            {
                _lbl.DOFade(0.0f, durationToOpaque).SetEase(Ease.OutQuad).OnComplete(() => 
                {
                    if (_lbl != null)
                    {
                        _lbl.gameObject.SetActive(false);
                    }
                });
            }
        }

        private void OnGlowFadeInComplete()
        {
            if (_lbl == null)
            {
                return;
            }

            // The pulse scales with currentTime / 10: at 10 the fade down takes 1 s after a 0.5 s
            // delay, and at 5 it takes 0.5 s after 0.25 s.
            float alpha = CountdownTimer.currentTime / 10.0f;

            float duration = alpha * 1.0f;
            float delay = duration / 2.0f;

            _lbl.DOFade(_orgAlpha * 0.1f, duration).SetEase(Ease.OutQuad).SetDelay(delay).OnComplete(OnGlowFadeOutComplete);
        }

        private void OnGlowFadeOutComplete()
        {
            if (_lbl == null)
            {
                return;
            }

            float alpha = CountdownTimer.currentTime / 10.0f;

            // The 0.2 s floor keeps the fade up visible near zero: at currentTime 0 it lasts 0.2 s
            // after a 0.1 s delay, and at 10 it lasts 1 s after 0.5 s.
            float duration = 0.2f + ( alpha * 0.8f );
            float delay = duration / 2.0f;

            _lbl.DOFade(_orgAlpha, duration).SetEase(Ease.OutQuad).SetDelay(delay).OnComplete(OnGlowFadeInComplete);
        }

        private void OnToggleWarning(NToggleTimerWarning msg)
        {
            ToggleWarning(msg.isWarning);
        }
    }
}
