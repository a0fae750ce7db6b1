using System;

namespace PitchInvaders.Shared.Data.Coach.LevelUpgrades
{
    /// <summary>
    /// The strength a coach level gives one ability: mana added for Food, the effect's amount for
    /// the others.
    /// </summary>
    [Serializable]
    public class CoachAbilityLevelUpgradeData
    {
        public int amount;
    }
}
