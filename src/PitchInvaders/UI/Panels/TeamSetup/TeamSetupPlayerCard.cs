/*
 * A team player card in the team setup list that derives its banner and blocker from purchase,
 * experience, stamina, training and squad state. Press and touch-up handling matches the coach
 * card: a drag starts on press if enabled, and a single touch-up subscription either ends a drag
 * or, on a tap, opens the buy/upgrade or info panel. Stamina is kept on the card, so later squad
 * toggles can re-check exhaustion. The drag message type for players, which both list cards and
 * squad slots fill, is declared at the end.
 */
using System;
using SollaVik;
using PitchInvaders.GameInput;
using PitchInvaders.Shared;
using PitchInvaders.UI.Panels.Card;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace PitchInvaders.UI.Panels.TeamSetup
{
    public class TeamSetupPlayerCard : TeamPlayerCard, IPointerDownHandler
    {
        public bool isDragging { get; set; }

        private static CStartDraggingPlayerCard _dragMsg = new CStartDraggingPlayerCard();
        private static CTriggerPlayerInfoPanel _infoPanelMsg = new CTriggerPlayerInfoPanel();
        private static CTriggerPlayerBuyUpgradePanel _buyUpgradePanelMsg = new CTriggerPlayerBuyUpgradePanel();

        private Vector2 _pointerDownPosition;

        public override void SetData(
            TeamsEnum teamID, TeamPlayerCharacterEnum playerID
            , int level, bool isBought = false
            , float experiencePercent = 1
            , StaminaLevel stamina = null
            , bool isTraining = false, bool isInSquad = false)
        {
            base.SetData(teamID, playerID, level, isBought, experiencePercent, stamina, isTraining, isInSquad);

            // Stored so that ToggleInSquad can re-evaluate exhaustion later without new data.
            currentStaminaLevel = stamina;

            // Buy shows when unbought. Upgrade shows for a bought player at full experience whose
            // enum name does not contain "Generic", so generic players never show Upgrade.
            CardBannerTypes bannerType = CardBannerTypes.None;
            if (!isBought)
            {
                bannerType = CardBannerTypes.Buy;
            }
            else if (experiencePercent >= 1 && !playerID.ToString().Contains("Generic"))
            {
                bannerType = CardBannerTypes.Upgrade;
            }

            SetBannerType(bannerType);

            CardBlockerTypes blockerType = CardBlockerTypes.None;
            // An unbought player gets no blocker, whatever its training, stamina or squad state.
            if (isBought)
            {
                blockerType = GetBlockerStatus(isTraining, stamina, isInSquad);
            }

            SetBlockerType(blockerType);
            DecideEnabledState();
        }

        public void ToggleInSquad(bool isInSquad)
        {
            // Training is passed as false, so the result is StaminaExhaustion, InSquad or None.
            CardBlockerTypes blockerType = GetBlockerStatus(false, currentStaminaLevel, isInSquad);

            SetBlockerType(blockerType);
            DecideEnabledState();
        }

        /// <summary>
        /// Precedence is training, then stamina exhaustion, then squad membership. The stamina
        /// argument is dereferenced whenever training is false. It also sets the blocker itself, so
        /// callers that set it again apply the same value twice.
        /// </summary>
        private CardBlockerTypes GetBlockerStatus(bool isTraining, StaminaLevel stamina, bool isInSquad)
        {
            CardBlockerTypes blockerType = CardBlockerTypes.None;
            if (isTraining)
            {
                blockerType = CardBlockerTypes.Training;
            }
            else if (stamina.GetIsExhausted())
            {
                blockerType = CardBlockerTypes.StaminaExhaustion;
            }
            else if (isInSquad)
            {
                blockerType = CardBlockerTypes.InSquad;
            }

            SetBlockerType(blockerType);

            return blockerType;
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            // A disabled card, such as one that is exhausted or already in the squad, is not
            // dragged, but it still listens for touch-up so a tap opens its panel.
            if (isEnabled)
            {
                _dragMsg.playerID = currentPlayerID;
                _dragMsg.playerCard = this;
                _dragMsg.sourceSlot = null;
                _dragMsg.position = eventData.position;

                Messenger.Dispatch(_dragMsg);
            }

            _pointerDownPosition = eventData.position;

            Messenger.AddListener<NInputTouchUp>(OnTouchUpHandler);
        }

        /// <summary>
        /// Same tap test as the coach card: both axes are normalised by screen width against a 0.05
        /// tolerance, and any drag during the press suppresses the panel.
        /// </summary>
        public void OnTouchUpHandler(NInputTouchUp msg)
        {
            Messenger.RemoveListener<NInputTouchUp>(OnTouchUpHandler);

            if (isDragging)
            {
                isDragging = false;
                return;
            }

            Vector2 deltaPosition = msg.position - _pointerDownPosition;

            float screenWith = Screen.width;
            float xRatio = deltaPosition.x / screenWith;
            float yRatio = deltaPosition.y / screenWith;
            xRatio = Mathf.Abs(xRatio);
            yRatio = Mathf.Abs(yRatio);
            const float tolerance = 0.05f;
            bool isTap = xRatio < tolerance && yRatio < tolerance;
            if (isTap)
            {
                if (currentBannerType == CardBannerTypes.Buy || currentBannerType == CardBannerTypes.Upgrade)
                {
                    _buyUpgradePanelMsg.teamID = teamID;
                    _buyUpgradePanelMsg.playerID = currentPlayerID;
                    _buyUpgradePanelMsg.sourcePanel = PitchInvaders.UIController.GetPanel<TeamSetupPanel>();

                    Messenger.Dispatch(_buyUpgradePanelMsg);
                }
                else
                {
                    _infoPanelMsg.teamID = teamID;
                    _infoPanelMsg.playerID = currentPlayerID;

                    Messenger.Dispatch(_infoPanelMsg);
                }
            }
        }
    }

    /// <summary>
    /// Filled by list cards with sourceSlot set to null, and by squad slots with the slot set and
    /// the card taken from the slot's currentPlayerCard.
    /// </summary>
    public class CStartDraggingPlayerCard : SollaVik.Message
    {
        public TeamPlayerCharacterEnum playerID;
        public TeamSetupPlayerCard playerCard;
        public TeamPlayerTargetSlot sourceSlot;
        public Vector2 position;
    }
}
