using SollaVik;
using PitchInvaders.Shared;

namespace PitchInvaders.Networking.REST
{
    /// <summary>
    /// Asks the server to level up one of the user's coaches.
    /// </summary>
    public class CNetworkUpgradeCoach : Message
    {
        public CoachCharacterEnum coachID;
    }
}
