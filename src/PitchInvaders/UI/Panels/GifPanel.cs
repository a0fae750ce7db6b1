namespace PitchInvaders.UI.Panels
{
    /// <summary>
    /// Shows the match gif; opened from the result panel.
    /// </summary>
    public class GifPanel : BasePanel
    {
    }
}
