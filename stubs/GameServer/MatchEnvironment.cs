// Stands in for the match's physics world: instead of bodies moving on a pitch, one ball on a line
// between the two goals, pushed a fixed distance by each move.

namespace PitchInvaders.GameServer
{
    /// <summary>
    /// The pitch of the local match: the ball sits at 0 between the away goal (-goalLine) and the
    /// home team's target (+goalLine). The home team attacks the positive end.
    /// </summary>
    public class MatchEnvironment
    {
        /// <summary>
        /// Past this distance from the centre the ball is in a goal. With a push of 1, three moves
        /// in a row score.
        /// </summary>
        public const float GoalLine = 2.5f;
        public const float PushDistance = 1.0f;

        /// <summary>
        /// Bodies per team: home players take the physics IDs 0..2, away players 3..5.
        /// </summary>
        public const int TeamSize = 3;

        public float ballPosition;

        /// <summary>
        /// Moves the ball toward the goal the side attacks. Returns true when it crosses the goal
        /// line; the ball then goes back to the centre.
        /// </summary>
        public bool PushBall(bool isHomeTeam)
        {
            ballPosition += isHomeTeam ? PushDistance : -PushDistance;

            if (ballPosition > GoalLine || ballPosition < -GoalLine)
            {
                ballPosition = 0.0f;
                return true;
            }

            return false;
        }

        public int GetPhysicsID(bool isHomeTeam, int slot)
        {
            return (isHomeTeam ? 0 : TeamSize) + slot;
        }
    }
}
