using UnityEngine;

namespace PitchInvaders.UI.Panels
{
    /// <summary>
    /// A screen of the UI. Initialise runs from Awake (subclasses may also call it), registers the
    /// panel with UIController and is guarded by _hasInitialised in overrides. Showing and hiding
    /// switch the panel's object on and off; subclasses hook ShowStart and HideStart.
    /// </summary>
    public class BasePanel : MonoBehaviour
    {
        protected bool _hasInitialised = false;

        #region MonoBehaviour Calls

        private void Awake()
        {
            Initialise();
        }

        #endregion

        #region Initialise

        public virtual void Initialise()
        {
            _hasInitialised = true;

            UIController.RegisterPanel(this);
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// The object is switched on before ShowStart, so ShowStart may start coroutines. Showing a
        /// panel that is already shown runs ShowStart again.
        /// </summary>
        public void Show()
        {
            gameObject.SetActive(true);

            ShowStart();
        }

        public void Hide()
        {
            HideStart();

            gameObject.SetActive(false);
        }

        #endregion

        #region Protected Methods

        protected virtual void ShowStart()
        {
        }

        protected virtual void HideStart()
        {
        }

        #endregion
    }
}
