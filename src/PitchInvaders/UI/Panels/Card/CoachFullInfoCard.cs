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

            CoachAbilitiesEnum abilityID = GetActiveAbility(GameRulesManager.GetCoachRulesData(coachID).levelUpgrades);

            _abilityDetails.gameObject.SetActive(abilityID != CoachAbilitiesEnum.None);
            if (abilityID != CoachAbilitiesEnum.None)
            {
                _abilityDetails.SetData(GetTeamColour(), abilityID);
            }
        }

        /// <summary>
        /// The first ability a level grants other than Food; Food (mana) only when the coach has
        /// nothing else, None when no level grants one.
        /// </summary>
        private static CoachAbilitiesEnum GetActiveAbility(List<CoachLevelUpgradeAbilityData> levelUpgrades)
        {
            CoachAbilitiesEnum activeAbility = CoachAbilitiesEnum.None;
            foreach (CoachLevelUpgradeAbilityData level in levelUpgrades)
            {
                if (level.abilityID == CoachAbilitiesEnum.Food)
                {
                    activeAbility = CoachAbilitiesEnum.Food;
                }
                else if (level.abilityID != CoachAbilitiesEnum.None)
                {
                    return level.abilityID;
                }
            }

            return activeAbility;
        }
    }
}
