using SollaVik;

namespace PitchInvaders.Transport
{
    /// <summary>
    /// Closes the connection to the match server, dropping any match still running.
    /// </summary>
    public class CEndSocketConnections : Message
    {
    }
}
