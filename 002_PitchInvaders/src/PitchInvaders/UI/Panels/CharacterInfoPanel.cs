using SollaVik;
using SollaVik.UI.Buttons;
using PitchInvaders.Networking.Data;
using PitchInvaders.Shared;
using PitchInvaders.UI.Panels.Card;
using UnityEngine;

namespace PitchInvaders.UI.Panels
{
    /// <summary>
    /// Shows the full card of one player or coach, opened by a tap on a card that has no buy or
    /// upgrade banner. Only one of the two cards is visible at a time.
    /// </summary>
    public class CharacterInfoPanel : BasePanel
    {
        [SerializeField]
        private PlayerFullInfoCard _playerCard = null;

        [SerializeField]
        private CoachFullInfoCard _coachCard = null;

        [SerializeField]
        private BasicButton _btnClose = null;

        #region Initialise

        public override void Initialise()
        {
            if (_hasInitialised) return;

            base.Initialise();

            _playerCard.Initialise();
            _coachCard.Initialise();

            _btnClose.OnClickDelayed += OnClickCloseHandler;

            // Persistent listeners keep working while the panel is hidden, so a card tap can open
            // it from anywhere.
            Messenger.AddPersistentListener<CTriggerPlayerInfoPanel>(OnTriggerPlayerPanel);
            Messenger.AddPersistentListener<CTriggerCoachInfoPanel>(OnTriggerCoachPanel);
        }

        #endregion

        #region Public Methods

        public void SetPlayerData(TeamsEnum teamID, TeamPlayerCharacterEnum playerID)
        {
            _playerCard.gameObject.SetActive(true);
            _coachCard.gameObject.SetActive(false);

            bool ownsItem = NetworkStoreData.CheckIsItemOwned(playerID);

            // Stamina belongs to owned players only.
            _playerCard.isShowingStamina = ownsItem;
            _playerCard.SetData(teamID,
                                playerID,
                                NetworkUserData.GetPlayerLevel(playerID),
                                ownsItem,
                                NetworkUserData.GetPlayerExperience(playerID),
                                ownsItem ? NetworkUserData.GetPlayerStamina(playerID) : null);
        }

        public void SetCoachData(TeamsEnum teamID, CoachCharacterEnum coachID)
        {
            _playerCard.gameObject.SetActive(false);
            _coachCard.gameObject.SetActive(true);

            _coachCard.SetData(teamID,
                               coachID,
                               NetworkUserData.GetCoachLevel(coachID),
                               NetworkStoreData.CheckIsItemOwned(coachID),
                               NetworkUserData.GetCoachExperience(coachID));
        }

        #endregion

        #region Event Handlers

        private void OnTriggerPlayerPanel(CTriggerPlayerInfoPanel msg)
        {
            SetPlayerData(msg.teamID, msg.playerID);

            Show();
        }

        private void OnTriggerCoachPanel(CTriggerCoachInfoPanel msg)
        {
            SetCoachData(msg.teamID, msg.coachID);

            Show();
        }

        private void OnClickCloseHandler(BasicButton btn)
        {
            Hide();
        }

        #endregion
    }
}
