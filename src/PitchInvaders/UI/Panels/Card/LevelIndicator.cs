/*
 * Level badge that shows either a level number with a fill in the team colour, or a lock icon with
 * a full fill in the lock colour.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace PitchInvaders.UI.Panels.Card
{
	public class LevelIndicator : MonoBehaviour
	{
		[SerializeField] Image _background;
		[SerializeField] RectTransform _fillMask;
		[SerializeField] Image _fill;
		[SerializeField] TextMeshProUGUI _label;
		[SerializeField] Image _lockIcon;
		[SerializeField] Color _lockColour;

		void Start()
		{

		}

		public void SetLocked()
		{
			_label.gameObject.SetActive(false);
			_lockIcon.gameObject.SetActive(true);
			_fill.color = _lockColour;
			// A full fill makes the locked badge solid in the lock colour.
			SetFillMask(1.0f);

		}

		public void SetLevel(Color teamColour, int level, float experiencePerc)
		{
			_label.gameObject.SetActive(true);
			_lockIcon.gameObject.SetActive(false);

			_label.text = level.ToString();
			_fill.color = teamColour;
			SetFillMask(experiencePerc);
		}

		void SetFillMask(float percent)
		{
			float size = _fillMask.sizeDelta.x;
			// Keeps the width and sets the height to width × percent, so percent is a fraction: a
			// width of 80 and 0.25 give a height of 20.
			_fillMask.sizeDelta = new Vector2(size, size * percent);
		}
	}
}
