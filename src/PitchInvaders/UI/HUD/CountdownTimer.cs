using SollaVik;
using PitchInvaders.Game.Data;
using TMPro;
using UnityEngine;

namespace PitchInvaders.UI.HUD
{
    /// <summary>
    /// Counts down the time the active side has for its move, restarting on each new turn, and
    /// turns the low-time warning on when the time left reaches the warning time.
    /// </summary>
    public class CountdownTimer : MonoBehaviour
    {
        [SerializeField]
        private TextMeshProUGUI _lbl;
        [SerializeField]
        private float _warningTime = 10.0f;

        /// <summary>
        /// Seconds left in the current turn; the warning glow paces its pulse by it.
        /// </summary>
        public static float currentTime;

        private static NToggleTimerWarning _warningMsg = new NToggleTimerWarning();

        private bool _isRunning;
        private bool _isWarning;

        /// <summary>
        /// The HUD wakes before a match starts, so the match state is registered here.
        /// </summary>
        private void Awake()
        {
            ClientGameState.Initialise();

            Messenger.AddPersistentListener<NNewTurnTriggered>(OnNewTurnTriggered);
        }

        private void Update()
        {
            if (!_isRunning)
            {
                return;
            }

            // The final turn data ends the match; the clock and the glow stop with it.
            if (ClientGameState.isGameComplete)
            {
                _isRunning = false;
                SetWarning(false);
                return;
            }

            currentTime = Mathf.Max(0.0f, currentTime - Time.deltaTime);
            _lbl.text = Mathf.CeilToInt(currentTime).ToString();

            if (currentTime <= _warningTime)
            {
                SetWarning(true);
            }
        }

        /// <summary>
        /// Dispatches only on a change, so listeners hear each switch once.
        /// </summary>
        private void SetWarning(bool isWarning)
        {
            if (_isWarning == isWarning)
            {
                return;
            }

            _isWarning = isWarning;
            _warningMsg.isWarning = isWarning;
            Messenger.Dispatch(_warningMsg);
        }

        #region Messages

        private void OnNewTurnTriggered(NNewTurnTriggered msg)
        {
            currentTime = ClientGameState.currentTurnData.turnTime;
            _lbl.text = Mathf.CeilToInt(currentTime).ToString();
            _isRunning = true;

            SetWarning(false);
        }

        #endregion
    }
}
