/*
 * Carries a team, a coach and the panel it was raised from.
 */
using SollaVik;
using PitchInvaders.Shared;

namespace PitchInvaders.UI.Panels
{
    public class CTriggerCoachBuyUpgradePanel : Message
    {
        public TeamsEnum teamID;
        public CoachCharacterEnum coachID;
        public BasePanel sourcePanel;
    }
}
