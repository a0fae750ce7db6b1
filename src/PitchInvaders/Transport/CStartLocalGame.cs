using SollaVik;

namespace PitchInvaders.Transport
{
    /// <summary>
    /// Asks the local match server to start a match against the stand-in opponent on this device.
    /// </summary>
    public class CStartLocalGame : Message
    {
    }
}
