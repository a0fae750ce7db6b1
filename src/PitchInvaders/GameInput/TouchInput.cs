using SollaVik;
using UnityEngine;

namespace PitchInvaders.GameInput
{
    /// <summary>
    /// Turns the release of the pointer into NInputTouchUp, so UI code that started a press (card
    /// taps, team setup drags) learns where it ended without each piece polling the input.
    /// </summary>
    public class TouchInput : MonoBehaviour
    {
        /// <summary>
        /// Shared and reused on every release; listeners read it during dispatch.
        /// </summary>
        private static NInputTouchUp _touchUpMsg = new NInputTouchUp();

        private void Update()
        {
            if (Input.GetMouseButtonUp(0))
            {
                _touchUpMsg.position = Input.mousePosition;
                Messenger.Dispatch(_touchUpMsg);
            }
        }
    }
}
