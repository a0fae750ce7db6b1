namespace PitchInvaders.Shared
{
    /// <summary>
    /// What a team player's level upgrade grants.
    /// </summary>
    public enum TeamPlayerLevelUpgradeEnum
    {
        /// <summary>
        /// Grants a new ability; callers name it both ways.
        /// </summary>
        NEW_ABILITY = 0,
        Ability = NEW_ABILITY,
        STAMINA_BOOST
    }
}
