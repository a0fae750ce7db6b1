using SollaVik;

namespace PitchInvaders.Game.Physics
{
    /// <summary>
    /// The last move has finished moving the ball; the active side may make its next move.
    /// </summary>
    public class NPhysicsSimulationComplete : Message
    {
    }
}
