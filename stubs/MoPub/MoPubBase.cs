// Stand-in for the MoPub ads SDK's shared types: the consent status, a rewarded video's reward and
// the SDK configuration. Only the members the game's AdController uses.

/// <summary>
/// Holds the SDK types that the platform class <see cref="MoPubAndroid"/> builds on.
/// </summary>
public class MoPubBase
{
    public static class Consent
    {
        /// <summary>
        /// The user's answer to the consent dialog; unknown until the dialog has been shown.
        /// </summary>
        public enum Status
        {
            Unknown,
            Consented
        }
    }

    /// <summary>
    /// What watching a rewarded video pays; the game credits its coins through its own server,
    /// so it only keeps the list.
    /// </summary>
    public class Reward
    {
    }

    public class SdkConfiguration
    {
        /// <summary>
        /// Any ad unit of the app; the SDK initialises against it.
        /// </summary>
        public string AdUnitId;
    }
}
