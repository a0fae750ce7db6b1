using SollaVik;

namespace PitchInvaders.Networking.REST
{
    /// <summary>
    /// Answer to CNetworkCheckForValidTeamSetup.
    /// </summary>
    public class NNetworkTeamSetupValidated : Message
    {
        public bool isValid;
    }
}
