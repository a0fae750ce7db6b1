namespace PitchInvaders.Shared
{
    /// <summary>
    /// Coach characters. Localisation keys are the lower-case member names.
    /// </summary>
    public enum CoachCharacterEnum
    {
        None = 0,
        /// <summary>
        /// Callers spell "no coach" both ways; both are the same value.
        /// </summary>
        NONE = None,
        Mentor,
        Drillmaster,
        Strategist
    }
}
