using PitchInvaders.Shared;
using UnityEngine;

namespace PitchInvaders.ScriptableObjects.Client
{
    /// <summary>
    /// UI colours of the two teams; the alternative colour is for large backgrounds such as the
    /// result panel.
    /// </summary>
    [CreateAssetMenu(menuName = "Game Data/Client/Team Settings", fileName = "TeamSettings.asset")]
    public class TeamSettings : ScriptableObject
    {
        [SerializeField]
        private Color _homeColourUI = Color.white;

        [SerializeField]
        private Color _homeColourUIAlternative = Color.white;

        [SerializeField]
        private Color _awayColourUI = Color.white;

        [SerializeField]
        private Color _awayColourUIAlternative = Color.white;

        public Color GetColourUI(TeamsEnum teamID, bool alternative = false)
        {
            if (teamID == TeamsEnum.home)
            {
                return alternative ? _homeColourUIAlternative : _homeColourUI;
            }

            return alternative ? _awayColourUIAlternative : _awayColourUI;
        }
    }
}
