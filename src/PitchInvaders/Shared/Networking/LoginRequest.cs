namespace PitchInvaders.Shared.Networking
{
    /// <summary>
    /// Logs a guest in with the sign-in service's id token.
    /// </summary>
    public class LoginRequest
    {
        public string token;
    }
}
