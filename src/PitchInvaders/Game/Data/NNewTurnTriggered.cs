using SollaVik;

namespace PitchInvaders.Game.Data
{
    /// <summary>
    /// Sent after CNewTurnData has updated ClientGameState, so readers see the new turn.
    /// </summary>
    public class NNewTurnTriggered : Message
    {
    }
}
