namespace PitchInvaders.UI.Panels
{
    /// <summary>
    /// Dialog for sharing a match link. The link is static so it can be cleared from anywhere
    /// when a new matchmaking game starts.
    /// </summary>
    public class SharelinkDialog : BasePanel
    {
        public static string link = string.Empty;
    }
}
