using System;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;

namespace SollaVik.UI.Buttons
{
    /// <summary>
    /// A tappable button that reports its click a moment later, so the press can be seen before
    /// the screen changes. Disabled buttons ignore clicks.
    /// </summary>
    public class BasicButton : MonoBehaviour, IPointerClickHandler
    {
        private const float ClickDelay = 0.1f;

        public event Action<BasicButton> OnClickDelayed;

        public bool isEnabled { get; private set; } = true;

        /// <summary>
        /// Makes the button clickable again, for owners that set it up before use.
        /// </summary>
        public void Initialise()
        {
            SetEnabled(true);
        }

        /// <summary>
        /// Subclasses override this to show the state as well.
        /// </summary>
        public virtual void SetEnabled(bool isEnabled)
        {
            this.isEnabled = isEnabled;
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (!isEnabled)
            {
                return;
            }

            StartCoroutine(RaiseClickDelayed());
        }

        private IEnumerator RaiseClickDelayed()
        {
            yield return new WaitForSeconds(ClickDelay);

            OnClickDelayed?.Invoke(this);
        }
    }
}
