using SollaVik;

namespace PitchInvaders.Networking.Data
{
    /// <summary>
    /// A match has ended, so the user document (coins, experience) is fetched again.
    /// </summary>
    public class CNetworkGameComplete : Message
    {
    }
}
