namespace PitchInvaders.Shared.Networking
{
    /// <summary>
    /// The HTTP method of a REST request.
    /// </summary>
    public enum WebRequestType
    {
        GET,
        POST
    }
}
