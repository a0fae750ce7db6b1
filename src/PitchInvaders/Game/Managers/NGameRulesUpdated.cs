using SollaVik;

namespace PitchInvaders.Game.Managers
{
    /// <summary>
    /// Sent when new game rules have been set.
    /// </summary>
    public class NGameRulesUpdated : Message
    {
    }
}
