using SollaVik;

namespace PitchInvaders.Networking.REST
{
    /// <summary>
    /// Sent when a new user document has been stored locally.
    /// </summary>
    public class NNetworkUserDocumentUpdate : Message
    {
    }
}
