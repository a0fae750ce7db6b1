/*
 * Maps each team player ability to the sprite the UI shows for it, kept as a list edited in the
 * asset's inspector and searched on every lookup.
 */
using System.Collections.Generic;
using PitchInvaders.Shared;
using UnityEngine;

namespace PitchInvaders.ScriptableObjects.Client
{
    [System.Serializable]
    public class TeamPlayerAbilityIconData
    {
        public TeamPlayerAbilitiesEnum abilityID;
        public Sprite icon;
    }

    /// <summary>
    /// Icon of each team player ability.
    /// </summary>
    [CreateAssetMenu(menuName = "Game Data/Client/Team Player Ability Settings", fileName = "TeamPlayerAbilitySettings.asset")]
    public class TeamPlayerAbilitySettings : ScriptableObject
    {
        [SerializeField]
        private List<TeamPlayerAbilityIconData> _icons = new List<TeamPlayerAbilityIconData>();

        /// <summary>
        /// Null for an ability with no icon listed.
        /// </summary>
        public Sprite GetIcon(TeamPlayerAbilitiesEnum abilityID)
        {
            // Linear search: with duplicate entries for one ability the first listed wins, and an
            // entry whose icon is unset also yields null.
            TeamPlayerAbilityIconData data = _icons.Find(entry => entry.abilityID == abilityID);
            return data != null ? data.icon : null;
        }
    }
}
