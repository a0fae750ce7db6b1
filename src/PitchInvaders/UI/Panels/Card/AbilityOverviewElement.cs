/*
 * Defines a page-selection message and an element that shows one ability's icon, tinted with the
 * team colour, along with its localised name and type. Releasing the pointer on an element
 * dispatches the element's pageIndex, unless a scroll drag is in progress. The element learns the
 * drag state from NToggleScrollIsDragActive messages.
 */
using System.Collections.Generic;
using SollaVik;
using SollaVik.Localisation;
using PitchInvaders.ScriptableObjects.Client;
using PitchInvaders.Shared;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace PitchInvaders.UI.Panels.Card
{
    public class CSetPageIndex : Message
    {
        public int pageIndex;
    }

	public class AbilityOverviewElement : MonoBehaviour, IPointerUpHandler
	{
        #region Variables

        [SerializeField]
        private Image _icon  = null;

        [SerializeField]
        private TextMeshProUGUI _lblName  = null;

        [SerializeField]
        private TextMeshProUGUI _lblType  = null;

        [SerializeField]
        private TeamPlayerAbilitySettings _abilitySettings  = null;


        /// <summary>
        /// One static message is reused by all elements; pageIndex is written just before each
        /// dispatch.
        /// </summary>
        private static CSetPageIndex _pageMsg = new CSetPageIndex();

        /// <summary>
        /// Mirrors the last drag state announced by the scroll rect, so a release that ends a swipe
        /// is not taken as a tap.
        /// </summary>
        private bool _isDragging = false;

        #endregion

        #region Properties

        public int pageIndex { get; set; }

        #endregion

        #region MonoBehaviour Calls

        private void Awake()
        {
            Initialise();
        }

        #endregion

        #region Initialise

        public void Initialise()
        {
            Messenger.AddPersistentListener<NToggleScrollIsDragActive>(OnToggleScrollDragActiveHandler);
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// The icon comes from the ability settings asset. The text keys are abilities, then the
        /// lowercased enum name, then name or type.
        /// </summary>
        public void SetData(Color teamColour, TeamPlayerAbilitiesEnum abilityID)
        {
            _icon.color = teamColour;
            _icon.sprite = _abilitySettings.GetIcon(abilityID);

            string abilityStr = abilityID.ToString().ToLower();
            _lblName.text = LocalisationManager.GetTextDataFromUI(new List<string>(new string[] { "abilities", 
                                                                                                  abilityStr, 
                                                                                                  "name" }));

            _lblType.text = LocalisationManager.GetTextDataFromUI(new List<string>(new string[] { "abilities", 
                                                                                                  abilityStr, 
                                                                                                  "type"}));
        }

        #endregion

        #region Event Handlers

        private void OnToggleScrollDragActiveHandler(NToggleScrollIsDragActive msg)
        {
            _isDragging = msg.isActive;
        }

        #endregion

        #region Custom Interface Calls

        public void OnPointerUp (PointerEventData eventData) 
        {
            if (_isDragging) return;

            _pageMsg.pageIndex = pageIndex;
            Messenger.Dispatch(_pageMsg);

            _isDragging = false;
        }

        #endregion
	}
}
