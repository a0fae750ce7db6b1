using SollaVik;
using SollaVik.UI.Buttons;
using PitchInvaders.Networking.Data;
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

            // The card still hides stamina for a player not bought.
            _playerCard.isShowingStamina = true;

            _btnClose.OnClickDelayed += OnClickCloseHandler;

            // Persistent listeners keep working while the panel is hidden, so a card tap can open
            // it from anywhere.
            Messenger.AddPersistentListener<CTriggerPlayerInfoPanel>(OnTriggerPlayerPanel);
            Messenger.AddPersistentListener<CTriggerCoachInfoPanel>(OnTriggerCoachPanel);
        }

        #endregion

        #region Event Handlers

        private void OnTriggerPlayerPanel(CTriggerPlayerInfoPanel msg)
        {
            _playerCard.gameObject.SetActive(true);
            _coachCard.gameObject.SetActive(false);

            _playerCard.SetData(msg.teamID,
                                msg.playerID,
                                NetworkUserData.GetPlayerLevel(msg.playerID),
                                NetworkStoreData.CheckIsItemOwned(msg.playerID),
                                NetworkUserData.GetPlayerExperience(msg.playerID),
                                NetworkUserData.GetPlayerStamina(msg.playerID));

            Show();
        }

        private void OnTriggerCoachPanel(CTriggerCoachInfoPanel msg)
        {
            _playerCard.gameObject.SetActive(false);
            _coachCard.gameObject.SetActive(true);

            _coachCard.SetData(msg.teamID,
                               msg.coachID,
                               NetworkUserData.GetCoachLevel(msg.coachID),
                               NetworkStoreData.CheckIsItemOwned(msg.coachID),
                               NetworkUserData.GetCoachExperience(msg.coachID));

            Show();
        }

        private void OnClickCloseHandler(BasicButton btn)
        {
            Hide();
        }

        #endregion
    }
}
