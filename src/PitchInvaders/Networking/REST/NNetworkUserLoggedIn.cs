using SollaVik;

namespace PitchInvaders.Networking.REST
{
    /// <summary>
    /// Sent when the server has accepted a login.
    /// </summary>
    public class NNetworkUserLoggedIn : Message
    {
    }
}
