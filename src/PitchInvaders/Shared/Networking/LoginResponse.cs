namespace PitchInvaders.Shared.Networking
{
    /// <summary>
    /// Whether the server accepted the login.
    /// </summary>
    public class LoginResponse
    {
        public bool ok;
    }
}
