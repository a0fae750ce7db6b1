using SollaVik;

namespace PitchInvaders.Transport
{
    /// <summary>
    /// Sends the coach's ability to the match server as the active side's next move.
    /// </summary>
    public class CCoachTriggerAction : Message
    {
        public ClientCoachTriggerAction data;
    }
}
