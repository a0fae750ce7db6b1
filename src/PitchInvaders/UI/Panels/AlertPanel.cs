using System.Collections.Generic;
using SollaVik.UI.Buttons;
using PitchInvaders.Shared;
using TMPro;
using UnityEngine;

namespace PitchInvaders.UI.Panels
{
    /// <summary>
    /// Shows alerts one at a time with a close button. Alerts are queued statically, so they can
    /// be raised from anywhere, even before the panel exists; closing one shows the next.
    /// </summary>
    public class AlertPanel : BasePanel
    {
        [SerializeField]
        private TextMeshProUGUI _lblTitle = null;

        [SerializeField]
        private TextMeshProUGUI _lblBody = null;

        [SerializeField]
        private TextMeshProUGUI _lblButton = null;

        [SerializeField]
        private BasicButton _btnClose = null;

        private class AlertData
        {
            public string title;
            public string body;
            public string buttonText;
        }

        /// <summary>
        /// Alerts not shown yet; the one on screen has already been taken off.
        /// </summary>
        private static readonly Queue<AlertData> _alerts = new Queue<AlertData>();

        #region Initialise

        public override void Initialise()
        {
            if (_hasInitialised) return;

            base.Initialise();

            _btnClose.OnClickDelayed += OnClickCloseHandler;

            // Alerts raised before the panel existed are shown now.
            if (_alerts.Count > 0)
            {
                ShowNextAlert();
            }
        }

        #endregion

        #region Public Methods

        public static void AddAlert(string title, string body, ErrorCode errorCode, string buttonText)
        {
            Debug.LogWarning("Alert (" + errorCode + "): " + title + " " + body);

            _alerts.Enqueue(new AlertData() { title = title, body = body, buttonText = buttonText });

            // An alert already on screen keeps it; the new one waits for the close button.
            AlertPanel panel = UIController.GetPanel<AlertPanel>();
            if (panel != null && !panel.gameObject.activeSelf)
            {
                panel.ShowNextAlert();
            }
        }

        #endregion

        #region Private Methods

        private void ShowNextAlert()
        {
            AlertData alert = _alerts.Dequeue();

            _lblTitle.text = alert.title;
            _lblBody.text = alert.body;
            _lblButton.text = alert.buttonText;

            Show();
        }

        private void OnClickCloseHandler(BasicButton btn)
        {
            if (_alerts.Count > 0)
            {
                ShowNextAlert();
                return;
            }

            Hide();
        }

        #endregion
    }
}
