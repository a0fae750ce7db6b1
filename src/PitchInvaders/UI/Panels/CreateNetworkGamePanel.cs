using TMPro;

namespace PitchInvaders.UI.Panels
{
    /// <summary>
    /// Waiting screen of a network game; the result panel writes its status into textField when a
    /// replay starts.
    /// </summary>
    public class CreateNetworkGamePanel : BasePanel
    {
        public TextMeshProUGUI textField;
    }
}
