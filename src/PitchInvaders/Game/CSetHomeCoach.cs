using SollaVik;
using PitchInvaders.Shared;

namespace PitchInvaders.Game
{
    /// <summary>
    /// Places the home team's coach for the match.
    /// </summary>
    public class CSetHomeCoach : Message
    {
        public CoachCharacterEnum characterID;
    }
}
