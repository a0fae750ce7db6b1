using SollaVik;

namespace PitchInvaders.Networking.REST
{
    /// <summary>
    /// Asks the login manager to fetch the user document from the server again.
    /// </summary>
    public class CNetworkRefreshUserData : Message
    {
    }
}
