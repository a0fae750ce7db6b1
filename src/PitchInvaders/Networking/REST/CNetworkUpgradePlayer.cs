using SollaVik;
using PitchInvaders.Shared;

namespace PitchInvaders.Networking.REST
{
    /// <summary>
    /// Asks the server to level up one of the user's team players.
    /// </summary>
    public class CNetworkUpgradePlayer : Message
    {
        public TeamPlayerCharacterEnum playerID;
    }
}
