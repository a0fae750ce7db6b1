using SollaVik;

namespace PitchInvaders.Transport
{
    /// <summary>
    /// Asks the match server for a match against another player.
    /// </summary>
    public class CStartNetworkGame : Message
    {
    }
}
