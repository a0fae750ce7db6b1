using SollaVik;
using UnityEngine;

namespace PitchInvaders.GameInput
{
    /// <summary>
    /// Sent when the pointer is released; position is the screen position of the release.
    /// </summary>
    public class NInputTouchUp : Message
    {
        public Vector2 position;
    }
}
