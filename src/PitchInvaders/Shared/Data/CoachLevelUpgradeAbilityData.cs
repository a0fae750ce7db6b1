using System;
using PitchInvaders.Shared.Data.Coach.LevelUpgrades;

namespace PitchInvaders.Shared.Data
{
    /// <summary>
    /// What one coach level grants, and its price. Every level may add mana; a level whose
    /// abilityID is not None or Food also grants that ability.
    /// </summary>
    [Serializable]
    public class CoachLevelUpgradeAbilityData
    {
        public CoachAbilitiesEnum abilityID;
        /// <summary>
        /// The Food part of the level: the mana it adds.
        /// </summary>
        public CoachAbilityLevelUpgradeData manaGain;
        /// <summary>
        /// The data of the ability this level grants, when abilityID is neither None nor Food.
        /// </summary>
        public CoachAbilityLevelUpgradeData ability;
        public float softCurrencyCost;

        /// <summary>
        /// The level's data for <paramref name="id"/>: its mana gain for Food, its ability data when
        /// it grants that ability, else null.
        /// </summary>
        public CoachAbilityLevelUpgradeData GetAbilityData(CoachAbilitiesEnum id)
        {
            if (id == CoachAbilitiesEnum.Food)
            {
                return manaGain;
            }

            return id == abilityID ? ability : null;
        }
    }
}
