using SollaVik;
using PitchInvaders.Shared;

namespace PitchInvaders.UI.Panels
{
    /// <summary>
    /// Asks for the character info panel for one coach.
    /// </summary>
    public class CTriggerCoachInfoPanel : Message
    {
        public TeamsEnum teamID;
        public CoachCharacterEnum coachID;
    }
}
