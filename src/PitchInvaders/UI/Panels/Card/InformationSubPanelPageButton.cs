/*
 * Page indicator button whose highlight image fades in and out. The highlight colour is applied
 * separately from its visibility, and the image object is switched off once a fade-out finishes.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace PitchInvaders.UI.Panels.Card
{
	public class InformationSubPanelPageButton : MonoBehaviour
	{
		[SerializeField] Image _highlight = null;

		bool _isHighlighted;
		RectTransform _rt;

		public RectTransform rectTransform
		{
			get
			{
				if (_rt == null) _rt = GetComponent<RectTransform>();
				return _rt;
			}
		}

		public void SetHighlightColour(Color colour)
		{
			// While not highlighted, alpha is forced to 0 so that recolouring does not reveal a
			// hidden highlight.
			if (_isHighlighted == false) colour.a = 0;
			_highlight.color = colour;
		}

		public void ToggleHighlight(bool isHighlighting, bool isAnimating = true)
		{
			// Asking for the current state does nothing, so no fade is restarted.
			if (_isHighlighted == isHighlighting) return;
			_isHighlighted = isHighlighting;


			float alpha = 0;
			if (_isHighlighted)
			{
				alpha = 1;
				// Activated before a fade-in; on a fade-out it stays active until the fade
				// completes.
				_highlight.gameObject.SetActive(true);
			}

			// Passing false gives a zero-length fade, which applies the change straight away.
			float duration = isAnimating ? 0.2f : 0.0f;

			// Stops any running fade so a half-finished one cannot end after this call and switch
			// the image to the wrong state.
			_highlight.DOKill();
			_highlight.DOFade(alpha, duration).SetEase(Ease.OutQuad).OnComplete(OnHighlightAnimComplete);
		}

		void OnHighlightAnimComplete()
		{
			_highlight.gameObject.SetActive(_isHighlighted);
		}
	}
}
