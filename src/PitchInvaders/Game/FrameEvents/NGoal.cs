using SollaVik;

namespace PitchInvaders.Game.FrameEvents
{
    /// <summary>
    /// A goal was scored; the flag names the scoring side.
    /// </summary>
    public class NGoal : Message
    {
        public bool isGoalForHomeTeam;
    }
}
