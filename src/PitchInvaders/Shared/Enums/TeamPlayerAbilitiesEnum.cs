namespace PitchInvaders.Shared
{
    /// <summary>
    /// Team player abilities. Localisation keys are the lower-case member names and share the
    /// "abilities" group with coach abilities, so no name may match a coach ability's.
    /// </summary>
    public enum TeamPlayerAbilitiesEnum
    {
        Dash = 0,
        Tackle,
        Lob,
        /// <summary>
        /// The ability the overview and detail pages both leave out; callers name it both ways.
        /// </summary>
        CACHE_OF_ELERIUM,
        Mercy = CACHE_OF_ELERIUM
    }
}
