/*
 * Maps each coach ability to the sprite the UI shows for it, kept as a list edited in the asset's
 * inspector and searched on every lookup.
 */
using System.Collections.Generic;
using PitchInvaders.Shared;
using UnityEngine;

namespace PitchInvaders.ScriptableObjects.Client
{
    [System.Serializable]
    public class CoachAbilityIconData
    {
        public CoachAbilitiesEnum abilityID;
        public Sprite icon;
    }

    /// <summary>
    /// Icon of each coach ability.
    /// </summary>
    [CreateAssetMenu(menuName = "Game Data/Client/Coach Ability Settings", fileName = "CoachAbilitySettings.asset")]
    public class CoachAbilitySettings : ScriptableObject
    {
        [SerializeField]
        private List<CoachAbilityIconData> _icons = new List<CoachAbilityIconData>();

        /// <summary>
        /// Null for an ability with no icon listed.
        /// </summary>
        public Sprite GetIcon(CoachAbilitiesEnum abilityID)
        {
            // Linear search: with duplicate entries for one ability the first listed wins, and an
            // entry whose icon is unset also yields null.
            CoachAbilityIconData data = _icons.Find(entry => entry.abilityID == abilityID);
            return data != null ? data.icon : null;
        }
    }
}
