namespace PitchInvaders.Shared
{
    /// <summary>
    /// The two sides of a match; the client and the server agree on these as the side ids.
    /// </summary>
    public enum TeamsEnum
    {
        home,
        away
    }
}
