using SollaVik;
using PitchInvaders.Shared;

namespace PitchInvaders.Game
{
    /// <summary>
    /// Places the away team's coach for the match.
    /// </summary>
    public class CSetAwayCoach : Message
    {
        public CoachCharacterEnum characterID;
    }
}
