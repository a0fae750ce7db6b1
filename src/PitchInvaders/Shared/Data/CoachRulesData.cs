using System;
using System.Collections.Generic;

namespace PitchInvaders.Shared.Data
{
    /// <summary>
    /// Rules of one coach character.
    /// </summary>
    [Serializable]
    public class CoachRulesData
    {
        public CoachCharacterEnum character;
        /// <summary>
        /// Entry i is what level i + 1 grants and costs to reach; level 1 is where every
        /// character starts, so the highest level is the count.
        /// </summary>
        public List<CoachLevelUpgradeAbilityData> levelUpgrades;

        /// <summary>
        /// Coins to go from <paramref name="level"/> to the next one; 0 at the highest level,
        /// which has no next one.
        /// </summary>
        public float GetNextUpgradeSoftCurrencyCost(int level)
        {
            return level < levelUpgrades.Count ? levelUpgrades[level].softCurrencyCost : 0;
        }
    }
}
