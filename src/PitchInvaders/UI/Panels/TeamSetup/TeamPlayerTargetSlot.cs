/*
 * A squad slot that shows either an assigned team player or an "unassigned" placeholder, with a
 * background colour and short name that follow the occupant. Pressing an occupied slot dispatches
 * a drag-start message naming this slot as the source and then empties the slot, so the player is
 * lifted out of it. Stamina exhaustion disables the slot and shows a stamina banner. The slot
 * re-renders itself when the language changes by clearing its cached placeholder text and
 * reapplying the current player ID.
 */
using SollaVik;
using SollaVik.Localisation;
using PitchInvaders.Shared;
using PitchInvaders.UI.Panels.Card;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace PitchInvaders.UI.Panels.TeamSetup
{
    public class TeamPlayerTargetSlot : BaseCard, IPointerDownHandler
    {
        [Sirenix.OdinInspector.BoxGroup("Card Elements")]
        [SerializeField]
        private Image _background;

        [Sirenix.OdinInspector.BoxGroup("Card Elements")]
        [SerializeField]
        private Color _bgColourEmpty = Color.black;

        [Sirenix.OdinInspector.BoxGroup("Card Elements")]
        [SerializeField]
        private Color _bgColourOccupied = Color.white;

        [Sirenix.OdinInspector.BoxGroup("Stamina Elements")]
        [SerializeField]
        private RectTransform _bannerStamina;

        /// <summary>
        /// One static message instance is shared by every slot and overwritten before each
        /// dispatch, so listeners should read its fields during dispatch and not keep the object.
        /// </summary>
        private static CStartDraggingPlayerCard _dragMsg = new CStartDraggingPlayerCard();

        /// <summary>
        /// Filled lazily on the first SetPlayerID, and reset to null on a language change so it is
        /// fetched again in the new language.
        /// </summary>
        private string _unassiged = null;
        private Color _nameOrgColour;
        public bool isGettingOccupied { get; set; }
        public TeamSetupPlayerCard currentPlayerCard { get; set; }

        protected override void InternalInitialise()
        {
            base.InternalInitialise();

            // Captured before any name change, so both branches of SetPlayerID can restore the
            // label's original colour.
            _nameOrgColour = _lblCharacterName.color;

            SetEnabled(true);

            Messenger.AddPersistentListener<NLocalisationChange>(OnLocalisationChange);
        }

        public override void SetPlayerID(TeamPlayerCharacterEnum id)
        {
            base.SetPlayerID(id);
            AddLocalisationListener();

            if (_unassiged == null)
            {
                _unassiged = LocalisationManager.GetTextDataFromUI(new System.Collections.Generic.List<string>() { "card", "slotUnassigned" }).ToUpper();
            }

            if (id == TeamPlayerCharacterEnum.none)
            {
                _background.color = _bgColourEmpty;
                SetCharacterName(_unassiged);
                SetCharacterNameColour(_nameOrgColour);

                // Only the empty case hides the stamina banner. Assigning a player leaves the
                // banner as SetStaminaExhaustion last set it.
                _bannerStamina.gameObject.SetActive(false);
            }
            else
            {
                _background.color = _bgColourOccupied;
                string playerID = id.ToString().ToLower();
                SetCharacterName(LocalisationManager.GetTextDataFromUI(new System.Collections.Generic.List<string>() { "teamPlayers", playerID, "shortname" }).ToUpper());
                SetCharacterNameColour(_nameOrgColour);
            }
        }

        /// <summary>
        /// Exhaustion both disables the slot and shows the banner, and clearing it reverses both.
        /// </summary>
        public void SetStaminaExhaustion(bool isExhausted)
        {
            SetEnabled(!isExhausted);

            _bannerStamina.gameObject.SetActive(isExhausted);
        }

        protected override void OnLocalisationChange(NLocalisationChange msg)
        {
            base.OnLocalisationChange(msg);

            // Clearing the cache before reapplying the ID makes SetPlayerID fetch both the
            // placeholder and the player's short name in the new language.
            _unassiged = null;
            SetPlayerID(currentPlayerID);
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            if (currentPlayerID == TeamPlayerCharacterEnum.none)
            {
                return;
            }

            // The fields are filled while the slot still holds the player. The slot is cleared
            // only after dispatch, because currentPlayerID becomes none once it is cleared.
            _dragMsg.playerID = currentPlayerID;
            _dragMsg.playerCard = currentPlayerCard;
            _dragMsg.sourceSlot = this;
            _dragMsg.position = eventData.position;

            Messenger.Dispatch(_dragMsg);

            // The slot empties as soon as a drag starts from it.
            SetPlayerID(TeamPlayerCharacterEnum.none);
        }
    }
}
