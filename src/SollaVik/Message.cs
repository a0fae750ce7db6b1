namespace SollaVik
{
    /// <summary>
    /// Base of every message sent through the Messenger. Commands start with C, notifications
    /// with N.
    /// </summary>
    public class Message
    {
    }
}
