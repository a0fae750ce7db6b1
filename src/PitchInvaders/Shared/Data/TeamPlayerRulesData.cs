using System;
using System.Collections.Generic;

namespace PitchInvaders.Shared.Data
{
    /// <summary>
    /// Rules of one team player character.
    /// </summary>
    [Serializable]
    public class TeamPlayerRulesData
    {
        public TeamPlayerCharacterEnum character;
        public int maxStamina;
        /// <summary>
        /// Entry i is what level i + 1 grants and costs to reach; level 1 is where every
        /// character starts, so the highest level is the count.
        /// </summary>
        public List<TeamPlayerLevelUpgradeAbilityData> levelUpgrades;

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
