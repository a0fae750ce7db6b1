using System.Collections.Generic;
using SollaVik;
using PitchInvaders.Game.Managers;
using PitchInvaders.GameInput;
using PitchInvaders.Networking.Data;
using PitchInvaders.Shared;
using PitchInvaders.Shared.Data;
using UnityEngine;

namespace PitchInvaders.UI.Panels.TeamSetup
{
    /// <summary>
    /// Squad editor: a scrolling deck of player and coach cards above three player slots and a
    /// coach slot. A card or an occupied slot is dragged with a DraggableCard that follows the
    /// pointer; the release drops it on a slot or, when lifted from a slot, out of the squad. Each
    /// drop saves the new slots in the user document.
    /// </summary>
    public class TeamSetupPanel : BasePanel
    {
        [SerializeField]
        private List<TeamSetupPlayerCard> _playerCards = new List<TeamSetupPlayerCard>();

        [SerializeField]
        private List<TeamSetupCoachCard> _coachCards = new List<TeamSetupCoachCard>();

        [SerializeField]
        private TeamPlayerTargetSlot[] _playerSlots = new TeamPlayerTargetSlot[3];

        [SerializeField]
        private CoachTargetSlot _coachSlot = null;

        [SerializeField]
        private DraggableCard _draggableCard = null;

        [SerializeField]
        private DeckScrollRect _deckScrollRect = null;

        /// <summary>
        /// Same square tap area as the cards use: under 5% of the screen width on each axis.
        /// </summary>
        private const float TapTolerance = 0.05f;

        private static CNetworkSaveUserData _saveMsg = new CNetworkSaveUserData();

        /// <summary>
        /// Set once the pointer leaves the tap area, so the source card stops treating the release
        /// as a tap.
        /// </summary>
        private bool _hasMovedPastTap;
        private Vector2 _dragStartPosition;

        #region MonoBehaviour Calls

        private void Update()
        {
            // The draggable card is shown exactly while a drag is on.
            if (!_draggableCard.gameObject.activeSelf)
            {
                return;
            }

            Vector2 pointer = Input.mousePosition;
            _draggableCard.transform.position = pointer;

            if (!_hasMovedPastTap && !IsWithinTap(pointer - _dragStartPosition))
            {
                _hasMovedPastTap = true;

                // Only a press on a deck card listens for the release as a tap; a slot has no card
                // waiting, and a flag left set would swallow that card's next tap.
                if (_draggableCard.currentPlayerSlot == null && _draggableCard.currentPlayerCard != null)
                {
                    _draggableCard.currentPlayerCard.isDragging = true;
                }

                if (_draggableCard.currentCoachSlot == null && _draggableCard.currentCoachCard != null)
                {
                    _draggableCard.currentCoachCard.isDragging = true;
                }
            }
        }

        #endregion

        #region Initialise

        public override void Initialise()
        {
            if (_hasInitialised) return;

            base.Initialise();

            foreach (TeamSetupPlayerCard card in _playerCards)
            {
                card.Initialise();
            }

            foreach (TeamSetupCoachCard card in _coachCards)
            {
                card.Initialise();
            }

            foreach (TeamPlayerTargetSlot slot in _playerSlots)
            {
                slot.Initialise();
            }

            _coachSlot.Initialise();
            _draggableCard.Initialise();
            _draggableCard.gameObject.SetActive(false);
        }

        protected override void ShowStart()
        {
            base.ShowStart();

            FillFromUserDocument();

            Messenger.AddListener<CStartDraggingPlayerCard>(OnStartDraggingPlayer);
            Messenger.AddListener<CStartDraggingCoachCard>(OnStartDraggingCoach);
        }

        protected override void HideStart()
        {
            base.HideStart();

            Messenger.RemoveListener<CStartDraggingPlayerCard>(OnStartDraggingPlayer);
            Messenger.RemoveListener<CStartDraggingCoachCard>(OnStartDraggingCoach);
        }

        #endregion

        #region Filling

        /// <summary>
        /// The deck shows every character the game rules offer, in rules order; the slots show the
        /// user's saved squad.
        /// </summary>
        private void FillFromUserDocument()
        {
            UserDocument doc = NetworkUserData.GetUserDocument();
            var squad = new List<TeamPlayerCharacterEnum>()
            {
                (TeamPlayerCharacterEnum)doc.PlayerSlot0,
                (TeamPlayerCharacterEnum)doc.PlayerSlot1,
                (TeamPlayerCharacterEnum)doc.PlayerSlot2
            };
            CoachCharacterEnum squadCoach = (CoachCharacterEnum)doc.CoachId;

            GameRulesData rules = GameRulesManager.rules;
            for (int i = 0; i < _playerCards.Count && i < rules.teamPlayerRules.Count; i++)
            {
                TeamPlayerCharacterEnum id = rules.teamPlayerRules[i].character;
                bool isBought = NetworkStoreData.CheckIsItemOwned(id);
                _playerCards[i].SetData(TeamsEnum.home, id, NetworkUserData.GetPlayerLevel(id), isBought,
                    NetworkUserData.GetPlayerExperience(id), NetworkUserData.GetPlayerStamina(id),
                    doc.TrainingGPlayerId != null && System.Array.IndexOf(doc.TrainingGPlayerId, id.ToString()) >= 0,
                    squad.Contains(id));
            }

            for (int i = 0; i < _coachCards.Count && i < rules.coachRules.Count; i++)
            {
                CoachCharacterEnum id = rules.coachRules[i].character;
                bool isBought = NetworkStoreData.CheckIsItemOwned(id);
                _coachCards[i].SetData(TeamsEnum.home, id, NetworkUserData.GetCoachLevel(id), isBought,
                    NetworkUserData.GetCoachExperience(id), false, id == squadCoach);
            }

            for (int i = 0; i < _playerSlots.Length; i++)
            {
                SetSlotPlayer(_playerSlots[i], squad[i], FindPlayerCard(squad[i]));
            }

            _coachSlot.SetCoachID(squadCoach);
            _coachSlot.currentCoachCard = FindCoachCard(squadCoach);
        }

        private TeamSetupPlayerCard FindPlayerCard(TeamPlayerCharacterEnum id)
        {
            return _playerCards.Find(card => card.currentPlayerID == id && id != TeamPlayerCharacterEnum.none);
        }

        private TeamSetupCoachCard FindCoachCard(CoachCharacterEnum id)
        {
            return _coachCards.Find(card => card.currentCoachID == id && id != CoachCharacterEnum.None);
        }

        /// <summary>
        /// The stamina banner is set after the id, as the slot asks.
        /// </summary>
        private void SetSlotPlayer(TeamPlayerTargetSlot slot, TeamPlayerCharacterEnum id, TeamSetupPlayerCard card)
        {
            slot.SetPlayerID(id);
            slot.currentPlayerCard = card;
            slot.SetStaminaExhaustion(id != TeamPlayerCharacterEnum.none && NetworkUserData.GetPlayerStamina(id).GetIsExhausted());
        }

        #endregion

        #region Dragging

        private void OnStartDraggingPlayer(CStartDraggingPlayerCard msg)
        {
            _draggableCard.currentPlayerCard = msg.playerCard;
            _draggableCard.currentPlayerSlot = msg.sourceSlot;
            _draggableCard.currentCoachCard = null;
            _draggableCard.currentCoachSlot = null;
            _draggableCard.SetCoachID(CoachCharacterEnum.None);
            _draggableCard.SetPlayerID(msg.playerID);

            StartDrag(msg.position);
        }

        private void OnStartDraggingCoach(CStartDraggingCoachCard msg)
        {
            _draggableCard.currentPlayerCard = null;
            _draggableCard.currentPlayerSlot = null;
            _draggableCard.currentCoachCard = msg.coachCard;
            _draggableCard.currentCoachSlot = msg.sourceSlot;
            _draggableCard.SetPlayerID(TeamPlayerCharacterEnum.none);
            _draggableCard.SetCoachID(msg.coachID);

            StartDrag(msg.position);
        }

        private void StartDrag(Vector2 position)
        {
            _hasMovedPastTap = false;
            _dragStartPosition = position;

            _draggableCard.gameObject.SetActive(true);
            _draggableCard.transform.position = position;

            _deckScrollRect.isScrollActive = false;

            Messenger.AddListener<NInputTouchUp>(OnTouchUp);
        }

        private static bool IsWithinTap(Vector2 delta)
        {
            float screenWidth = Screen.width;
            return Mathf.Abs(delta.x / screenWidth) < TapTolerance && Mathf.Abs(delta.y / screenWidth) < TapTolerance;
        }

        private void OnTouchUp(NInputTouchUp msg)
        {
            Messenger.RemoveListener<NInputTouchUp>(OnTouchUp);

            _draggableCard.gameObject.SetActive(false);

            if (_draggableCard.currentPlayerID != TeamPlayerCharacterEnum.none)
            {
                DropPlayer(msg.position);
            }
            else if (_draggableCard.currentCoachID != CoachCharacterEnum.None)
            {
                DropCoach(msg.position);
            }

            _deckScrollRect.isScrollActive = true;
        }

        /// <summary>
        /// A player already on the target goes to the dragged one's source slot, or back to the
        /// deck when the drag came from the deck.
        /// </summary>
        private void DropPlayer(Vector2 position)
        {
            TeamPlayerCharacterEnum id = _draggableCard.currentPlayerID;
            TeamSetupPlayerCard card = _draggableCard.currentPlayerCard;
            TeamPlayerTargetSlot sourceSlot = _draggableCard.currentPlayerSlot;
            TeamPlayerTargetSlot target = System.Array.Find(_playerSlots, slot => ContainsPoint(slot, position));

            if (target == null)
            {
                // From the deck nothing changed; from a slot the player leaves the squad, the slot
                // having emptied itself on press.
                if (sourceSlot != null)
                {
                    SetSlotPlayer(sourceSlot, TeamPlayerCharacterEnum.none, null);
                    card.ToggleInSquad(false);
                    SaveTeamSetup();
                }

                return;
            }

            TeamPlayerCharacterEnum previousID = target.currentPlayerID;
            TeamSetupPlayerCard previousCard = target.currentPlayerCard;

            if (sourceSlot != null && sourceSlot != target)
            {
                SetSlotPlayer(sourceSlot, previousID, previousCard);
            }
            else if (sourceSlot == null && previousCard != null)
            {
                previousCard.ToggleInSquad(false);
            }

            SetSlotPlayer(target, id, card);
            card.ToggleInSquad(true);

            SaveTeamSetup();
        }

        /// <summary>
        /// There is one coach slot, so a coach already there can only go back to the deck.
        /// </summary>
        private void DropCoach(Vector2 position)
        {
            CoachCharacterEnum id = _draggableCard.currentCoachID;
            TeamSetupCoachCard card = _draggableCard.currentCoachCard;

            if (!ContainsPoint(_coachSlot, position))
            {
                if (_draggableCard.currentCoachSlot != null)
                {
                    _coachSlot.currentCoachCard = null;
                    card.ToggleInSquad(false);
                    SaveTeamSetup();
                }

                return;
            }

            if (_coachSlot.currentCoachCard != null && _coachSlot.currentCoachCard != card)
            {
                _coachSlot.currentCoachCard.ToggleInSquad(false);
            }

            _coachSlot.SetCoachID(id);
            _coachSlot.currentCoachCard = card;
            card.ToggleInSquad(true);

            SaveTeamSetup();
        }

        private static bool ContainsPoint(Component slot, Vector2 position)
        {
            return RectTransformUtility.RectangleContainsScreenPoint(slot.GetComponent<RectTransform>(), position);
        }

        /// <summary>
        /// Sends a copy of the user document with the slots as shown; the local document follows
        /// once the server accepts it.
        /// </summary>
        private void SaveTeamSetup()
        {
            UserDocument doc = new UserDocument(NetworkUserData.GetUserDocument());
            doc.PlayerSlot0 = (int)_playerSlots[0].currentPlayerID;
            doc.PlayerSlot1 = (int)_playerSlots[1].currentPlayerID;
            doc.PlayerSlot2 = (int)_playerSlots[2].currentPlayerID;
            doc.CoachId = (int)_coachSlot.currentCoachID;

            _saveMsg.userDocument = doc;
            Messenger.Dispatch(_saveMsg);
        }

        #endregion
    }
}
