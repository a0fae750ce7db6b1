using SollaVik;

namespace PitchInvaders.Networking.REST
{
    /// <summary>
    /// Result of a CNetworkUpgradeCoach request.
    /// </summary>
    public class NNetworkUpgradedCoachComplete : Message
    {
        public bool isOk;
    }
}
