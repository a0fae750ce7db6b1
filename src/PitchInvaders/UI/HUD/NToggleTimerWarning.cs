using SollaVik;

namespace PitchInvaders.UI.HUD
{
    /// <summary>
    /// Turns the low-time glow on the countdown on or off.
    /// </summary>
    public class NToggleTimerWarning : Message
    {
        public bool isWarning;
    }
}
