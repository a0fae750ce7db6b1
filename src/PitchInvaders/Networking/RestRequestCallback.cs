namespace PitchInvaders.Networking
{
    /// <summary>
    /// Answer to a REST request: isOk for a 2xx status, the status code (0 when no answer came)
    /// and the response body.
    /// </summary>
    public delegate void RestRequestCallback(bool isOk, int responseCode, byte[] data);
}
