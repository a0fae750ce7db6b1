using System.Collections.Generic;
using PitchInvaders.Game.Managers;
using PitchInvaders.Shared;
using PitchInvaders.Shared.Data;
using PitchInvaders.UI.Panels.Shared;
using UnityEngine;

namespace PitchInvaders.UI.Panels.Card
{
    /// <summary>
    /// Large coach card of the buy/upgrade and info panels: the coach card plus the details of
    /// the coach's active ability, from the game rules.
    /// </summary>
    public class CoachFullInfoCard : CoachCard
    {
        [SerializeField]
        private AbilityDetails _abilityDetails;

        /// <summary>
        /// The details are hidden for a coach whose levels grant no ability.
        /// </summary>
        public override void SetData(
            TeamsEnum teamID, CoachCharacterEnum coachID
            , int level, bool isBought = false, float experiencePercent = 1f, bool isTraining = false, bool isInSquad = false)
        {
            base.SetData(teamID, coachID, level, isBought, experiencePercent, isTraining, isInSquad);

            CoachLevelUpgradeAbilityData activeLevel = GetActiveAbilityLevel(GameRulesManager.GetCoachRulesData(coachID).levelUpgrades);

            _abilityDetails.gameObject.SetActive(activeLevel != null);
            if (activeLevel != null)
            {
                _abilityDetails.SetData(GetTeamColour(), activeLevel.abilityID);
            }
        }

        /// <summary>
        /// The first level granting an ability other than Food; Food (mana) only when the coach
        /// has nothing else. Null when every level grants None.
        /// </summary>
        private static CoachLevelUpgradeAbilityData GetActiveAbilityLevel(List<CoachLevelUpgradeAbilityData> levelUpgrades)
        {
            CoachLevelUpgradeAbilityData foodLevel = null;
            int count = levelUpgrades.Count;
            for (int i = 0; i < count; i++)
            {
                CoachLevelUpgradeAbilityData level = levelUpgrades[i];
                if (level.abilityID == CoachAbilitiesEnum.None)
                {
                    continue;
                }

                if (level.abilityID != CoachAbilitiesEnum.Food)
                {
                    return level;
                }

                if (foodLevel == null)
                {
                    foodLevel = level;
                }
            }

            return foodLevel;
        }
    }
}
