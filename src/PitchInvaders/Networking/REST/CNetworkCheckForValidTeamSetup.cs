using SollaVik;

namespace PitchInvaders.Networking.REST
{
    /// <summary>
    /// Asks the server whether the user's saved team setup can play.
    /// </summary>
    public class CNetworkCheckForValidTeamSetup : Message
    {
    }
}
