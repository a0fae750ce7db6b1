namespace PitchInvaders.Shared
{
    /// <summary>
    /// Coach abilities. None marks a level that grants no ability; Food grants mana.
    /// </summary>
    public enum CoachAbilitiesEnum
    {
        None = 0,
        Food,
        Rally
    }
}
