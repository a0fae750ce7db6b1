using SollaVik;

namespace PitchInvaders.Game.Data
{
    /// <summary>
    /// Both teams and coaches are set up; the HUD can take its colours and the first turn follows.
    /// </summary>
    public class NNewGameReady : Message
    {
    }
}
