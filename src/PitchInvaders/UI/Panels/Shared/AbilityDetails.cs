/*
 * Fills an ability detail view for either a team-player ability or a coach ability. Each SetData
 * overload tints the icon with the team colour and takes the sprite from the matching settings
 * asset. It then looks up the name, type and description labels in the localisation data under the
 * key path "abilities" / lowercased enum name / field. The two overloads differ only in which enum
 * they accept and which settings asset supplies the icon. No state is kept between calls, so each
 * call fully replaces what the previous one showed.
 */
using PitchInvaders.Shared;
using PitchInvaders.ScriptableObjects.Client;
using SollaVik.Localisation;

using UnityEngine;
using TMPro;



namespace PitchInvaders.UI.Panels.Shared
{
    public class AbilityDetails : MonoBehaviour
    {
        [SerializeField]
        private UnityEngine.UI.Image _icon;

        [SerializeField]
        private TextMeshProUGUI _lblName;

        [SerializeField]
        private TextMeshProUGUI _lblType;

        [SerializeField]
        private TextMeshProUGUI _lblDescription;

        [SerializeField]
        private TeamPlayerAbilitySettings _playerAbilitySettings;

        [SerializeField]
        private CoachAbilitySettings _coachAbilitySettings;




        void Start()
        {

        }

        public void SetData(Color teamColour, TeamPlayerAbilitiesEnum abilityID)
        {
            _icon.color = teamColour;
            _icon.sprite = _playerAbilitySettings.GetIcon(abilityID);

            // The localisation key is the enum member's name in lower case, so a value named Food
            // is looked up as "food". Renaming an enum member therefore changes which text is
            // found.
            string playerAbilityID = abilityID.ToString().ToLower();
            _lblName.text = LocalisationManager.GetTextDataFromUI(new System.Collections.Generic.List<string>() { "abilities", playerAbilityID, "name" });
            _lblType.text = LocalisationManager.GetTextDataFromUI(new System.Collections.Generic.List<string>() { "abilities", playerAbilityID, "type" });
            _lblDescription.text = LocalisationManager.GetTextDataFromUI(new System.Collections.Generic.List<string>() { "abilities", playerAbilityID, "description" });
        }

        public void SetData(Color teamColour, CoachAbilitiesEnum abilityID)
        {
            _icon.color = teamColour;
            // Coach icons come from a separate settings asset from player icons. Each asset must
            // have an entry for every ability that can be shown.
            _icon.sprite = _coachAbilitySettings.GetIcon(abilityID);

            string coachAbilityID = abilityID.ToString().ToLower();
            _lblName.text = LocalisationManager.GetTextDataFromUI(new System.Collections.Generic.List<string>() { "abilities", coachAbilityID, "name" });
            _lblType.text = LocalisationManager.GetTextDataFromUI(new System.Collections.Generic.List<string>() { "abilities", coachAbilityID, "type" });
            _lblDescription.text = LocalisationManager.GetTextDataFromUI(new System.Collections.Generic.List<string>() { "abilities", coachAbilityID, "description" });
        }
    }
}
