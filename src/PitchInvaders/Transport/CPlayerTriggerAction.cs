using SollaVik;

namespace PitchInvaders.Transport
{
    /// <summary>
    /// Sends a player's ability to the match server as the active side's next move.
    /// </summary>
    public class CPlayerTriggerAction : Message
    {
        public ClientPlayerTriggerAction data;
    }
}
