namespace PitchInvaders.UI.Panels
{
    /// <summary>
    /// Main menu; shown on return from a match or when a replay's team setup is not valid.
    /// </summary>
    public class MainMenuPanel : BasePanel
    {
    }
}
