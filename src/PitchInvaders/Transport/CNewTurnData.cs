using SollaVik;

namespace PitchInvaders.Transport
{
    /// <summary>
    /// The match server's state for the turn that starts, sent before NNewTurnTriggered.
    /// </summary>
    public class CNewTurnData : Message
    {
        public ClientGameTurnData turnData;
    }
}
