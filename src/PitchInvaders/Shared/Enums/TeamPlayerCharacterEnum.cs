namespace PitchInvaders.Shared
{
    /// <summary>
    /// Team player characters. Localisation keys are the lower-case member names, so renaming a
    /// member breaks its text lookups. Names holding "Generic" mark stock characters that never
    /// show an upgrade banner.
    /// </summary>
    public enum TeamPlayerCharacterEnum
    {
        none = 0,
        /// <summary>
        /// Callers spell "no character" both ways; both are the same value.
        /// </summary>
        NONE = none,
        GenericRookie,
        Rocket,
        Anchor,
        Spark
    }
}
