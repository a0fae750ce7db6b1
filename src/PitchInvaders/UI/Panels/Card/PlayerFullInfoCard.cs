using PitchInvaders.Game.Managers;
using PitchInvaders.Shared;
using UnityEngine;

namespace PitchInvaders.UI.Panels.Card
{
    /// <summary>
    /// Large player card of the buy/upgrade and info panels: the player card plus pages of the
    /// abilities its level upgrades bring, from the game rules.
    /// </summary>
    public class PlayerFullInfoCard : TeamPlayerCard
    {
        [SerializeField]
        private InformationSubPanel _informationSubPanel;

        /// <summary>
        /// Set by the panel before SetData; the stamina bar stays hidden while false.
        /// </summary>
        public bool isShowingStamina { get; set; }

        protected override void InternalInitialise()
        {
            base.InternalInitialise();

            _informationSubPanel.Initialise();
        }

        public override void SetData(
            TeamsEnum teamID, TeamPlayerCharacterEnum playerID
            , int level, bool isBought = false
            , float experiencePercent = 1
            , StaminaLevel stamina = null
            , bool isTraining = false, bool isInSquad = false)
        {
            base.SetData(teamID, playerID, level, isBought, experiencePercent, stamina, isTraining, isInSquad);

            _informationSubPanel.SetData(GetTeamColour(), GameRulesManager.GetTeamPlayerRulesData(playerID).levelUpgrades);
        }

        protected override void SetStamina(StaminaLevel stamina)
        {
            base.SetStamina(isShowingStamina ? stamina : null);
        }
    }
}
