namespace PitchInvaders.Shared
{
    /// <summary>
    /// Why a request was refused; shown with alerts.
    /// </summary>
    public enum ErrorCode
    {
        Unknown = 0,
        NotEnoughCurrency
    }
}
