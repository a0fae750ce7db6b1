using SollaVik;

namespace PitchInvaders.Networking.REST
{
    /// <summary>
    /// Result of a CNetworkUpgradePlayer request.
    /// </summary>
    public class NNetworkUpgradedPlayerComplete : Message
    {
        public bool isOk;
    }
}
