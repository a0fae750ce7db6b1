using System;

namespace PitchInvaders.Shared.Data
{
    /// <summary>
    /// What one team player level grants, and its price.
    /// </summary>
    [Serializable]
    public class TeamPlayerLevelUpgradeAbilityData
    {
        public TeamPlayerLevelUpgradeEnum upgradeType;
        /// <summary>
        /// The ability granted; read only when upgradeType is NEW_ABILITY.
        /// </summary>
        public TeamPlayerAbilitiesEnum abilityID;
        public float softCurrencyCost;
    }
}
