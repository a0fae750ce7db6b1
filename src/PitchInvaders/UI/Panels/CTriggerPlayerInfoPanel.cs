using SollaVik;
using PitchInvaders.Shared;

namespace PitchInvaders.UI.Panels
{
    /// <summary>
    /// Asks for the character info panel for one player.
    /// </summary>
    public class CTriggerPlayerInfoPanel : Message
    {
        public TeamsEnum teamID;
        public TeamPlayerCharacterEnum playerID;
    }
}
