using SollaVik;

namespace PitchInvaders.Transport
{
    /// <summary>
    /// Tells the match server the active side gives up the rest of its turn.
    /// </summary>
    public class CClientSkipTurn : Message
    {
    }
}
