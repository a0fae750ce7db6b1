namespace PitchInvaders.UI.Panels
{
    /// <summary>
    /// Match heads-up display; hidden when the player returns to the main menu.
    /// </summary>
    public class HUDPanel : BasePanel
    {
    }
}
