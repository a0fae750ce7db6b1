/*
 * Carries a team, a player and the panel it was raised from.
 */
using SollaVik;
using PitchInvaders.Shared;

namespace PitchInvaders.UI.Panels
{
    public class CTriggerPlayerBuyUpgradePanel : Message 
    {
        public TeamsEnum teamID;
        public TeamPlayerCharacterEnum playerID;
        public BasePanel sourcePanel;
    }
}
