/*
 * A team setup slot that holds one coach. SetCoachID colours the background for empty or occupied
 * and shows either a localised, uppercased "unassigned" text or the coach's short name. The
 * unassigned text is cached in _unassiged and discarded on a language change so it is looked up
 * again. Pressing an occupied slot dispatches a drag-start message carrying the coach, its card,
 * this slot and the pointer position, and then empties the slot.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Sirenix.OdinInspector;
using PitchInvaders.Shared;
using PitchInvaders.UI.Panels.Card;

namespace PitchInvaders.UI.Panels.TeamSetup
{
    public class CoachTargetSlot : BaseCard, IPointerDownHandler
    {
        [BoxGroup("Card Elements")]
        [SerializeField] Image _background;
        [BoxGroup("Card Elements")]
        [SerializeField] Color _bgColourEmpty = Color.black;
        [BoxGroup("Card Elements")]
        [SerializeField] Color _bgColourOccupied = Color.white;

        string _unassiged;
        /// <summary>
        /// Name colour captured at initialisation and reapplied on each SetCoachID, so both the
        /// empty and occupied states use it.
        /// </summary>
        Color _nameOrgColour;


        public bool isGettingOccupied { get; set; }
        public TeamSetupCoachCard currentCoachCard { get; set; }


        static CStartDraggingCoachCard _dragMsg = new CStartDraggingCoachCard();


        protected override void InternalInitialise()
        {
            base.InternalInitialise();

            _nameOrgColour = _lblCharacterName.color;

            SetEnabled(true, true);
        }

        public override void SetCoachID(CoachCharacterEnum id)
        {
            base.SetCoachID(id);

            AddLocalisationListener();

            // Looked up lazily on first use, then reused until OnLocalisationChange clears it.
            if (_unassiged == null) {
                _unassiged = SollaVik.Localisation.LocalisationManager.GetTextDataFromUI(new List<string>(){"card", "slotUnassigned"}).ToUpper();
            }

            if (id == CoachCharacterEnum.None) {
                _background.color = _bgColourEmpty;
                SetCharacterName(_unassiged);
                SetCharacterNameColour(_nameOrgColour);

            } else {
                _background.color = _bgColourOccupied;
                // The enum member's name, lowercased, is used as the localisation key under
                // "coaches" to fetch its "shortname" entry.
                string newName = id.ToString().ToLower();
                SetCharacterName(SollaVik.Localisation.LocalisationManager.GetTextDataFromUI(new List<string>(){"coaches", newName, "shortname"}).ToUpper());
                SetCharacterNameColour(_nameOrgColour);
            }
        }


        protected override void OnLocalisationChange(SollaVik.Localisation.NLocalisationChange msg)
        {
            base.OnLocalisationChange(msg);

            // Clearing the cache before re-running SetCoachID forces the unassigned text to be
            // read in the new language.
            _unassiged = null;
            SetCoachID(currentCoachID);
        }


        public void OnPointerDown(PointerEventData eventData)
        {
            // An empty slot has nothing to drag, so the press is ignored.
            if (currentCoachID == CoachCharacterEnum.None) {
                return;
            }

            // The static message is reused, so every field is overwritten on each press.
            _dragMsg.coachID = this.currentCoachID;
            _dragMsg.coachCard = this.currentCoachCard;
            _dragMsg.sourceSlot = this;
            _dragMsg.position = eventData.position;
            SollaVik.Messenger.Dispatch(_dragMsg);

            // The slot is cleared after dispatch, so handlers read the coach from the message
            // rather than from this slot.
            SetCoachID(CoachCharacterEnum.None);
        }
    }
}
