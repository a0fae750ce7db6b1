/*
 * A coach card in the team setup list whose banner and blocker are set from its purchase,
 * experience, training and squad state. A press records where it began, starts a drag if the card
 * is enabled, and subscribes once to the next touch-up. On touch-up the handler unsubscribes
 * itself. If isDragging was set during the press, it clears that flag and does nothing else.
 * Otherwise it treats a short movement as a tap and opens the buy/upgrade panel when a Buy or
 * Upgrade banner shows, or the coach info panel when none does. The drag message type for coaches
 * is declared at the end.
 */
using SollaVik;
using PitchInvaders.GameInput;
using PitchInvaders.Shared;
using PitchInvaders.UI.Panels.Card;
using PitchInvaders.UI.Panels.TeamSetup;
using UnityEngine;
using UnityEngine.EventSystems;

namespace PitchInvaders.UI.Panels.TeamSetup
{
    public class TeamSetupCoachCard : CoachCard, IPointerDownHandler
    {
        public bool isDragging { get; set; }

        /// <summary>
        /// These static message objects are shared by all coach cards and refilled before each
        /// dispatch.
        /// </summary>
        private static CStartDraggingCoachCard _dragMsg = new CStartDraggingCoachCard();
        private static CTriggerCoachInfoPanel _infoPanelMsg = new CTriggerCoachInfoPanel();
        private static CTriggerCoachBuyUpgradePanel _buyUpgradePanelMsg = new CTriggerCoachBuyUpgradePanel();

        /// <summary>
        /// Kept between OnPointerDown and OnTouchUpHandler to measure how far the pointer moved.
        /// </summary>
        private Vector2 _pointerDownPosition;

        public override void SetData(
            TeamsEnum teamID, CoachCharacterEnum coachID
            , int level, bool isBought = false, float experiencePercent = 1f, bool isTraining = false, bool isInSquad = false)
        {
            base.SetData(teamID, coachID, level, isBought, experiencePercent, isTraining, isInSquad);

            // Buy takes priority over Upgrade. Upgrade shows only for a bought coach at full
            // experience, and with the default experiencePercent of 1, any bought coach gets it.
            CardBannerTypes bannerType = CardBannerTypes.None;
            if (!isBought)
            {
                bannerType = CardBannerTypes.Buy;
            }
            else if (experiencePercent >= 1)
            {
                bannerType = CardBannerTypes.Upgrade;
            }

            SetBannerType(bannerType);

            // Training takes precedence over being in the squad. Unlike the player card, these
            // blockers apply whether or not the coach is bought.
            CardBlockerTypes blockerType = CardBlockerTypes.None;
            if (isTraining)
            {
                blockerType = CardBlockerTypes.Training;
            }
            else if (isInSquad)
            {
                blockerType = CardBlockerTypes.InSquad;
            }

            SetBlockerType(blockerType);
            DecideEnabledState();
        }

        /// <summary>
        /// Sets the blocker from squad membership alone, so a Training blocker set earlier is
        /// replaced by InSquad or None.
        /// </summary>
        public void ToggleInSquad(bool isInSquad)
        {
            CardBlockerTypes blockerType = isInSquad ? CardBlockerTypes.InSquad : CardBlockerTypes.None;

            SetBlockerType(blockerType);
            DecideEnabledState();
        }

        private PitchInvaders.Shared.Data.Coach.LevelUpgrades.CoachAbilityLevelUpgradeData GetActiveAbility(System.Collections.Generic.List<PitchInvaders.Shared.Data.CoachLevelUpgradeAbilityData> levelUpgrades)
        {
            PitchInvaders.Shared.Data.Coach.LevelUpgrades.CoachAbilityLevelUpgradeData abilityData = null;
            for (int i = 0; i < levelUpgrades.Count; i++)
            {
                var level = levelUpgrades[i];
                if (level.abilityID == CoachAbilitiesEnum.None)
                {
                    continue;
                }

                if (level.abilityID == CoachAbilitiesEnum.Food && abilityData == null)
                {
                    abilityData = level.manaGain;
                }
                else
                {
                    abilityData = level.GetAbilityData(level.abilityID);
                    break;
                }
            }

            return abilityData;
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            // Only an enabled card starts a drag, but the touch-up listener below is added either
            // way, so a tap on a disabled card still opens a panel.
            if (isEnabled)
            {
                _dragMsg.coachID = currentCoachID;
                _dragMsg.coachCard = this;
                _dragMsg.sourceSlot = null;
                _dragMsg.position = eventData.position;

                Messenger.Dispatch(_dragMsg);
            }

            _pointerDownPosition = eventData.position;

            // This subscription lasts for one press. It is removed at the start of
            // OnTouchUpHandler, so each press triggers the handler at most once.
            Messenger.AddListener<NInputTouchUp>(OnTouchUpHandler);
        }

        public void OnTouchUpHandler(NInputTouchUp msg)
        {
            // Unsubscribing first keeps the handler from firing again on later touches, even when
            // it returns early.
            Messenger.RemoveListener<NInputTouchUp>(OnTouchUpHandler);

            // A press that turned into a drag opens no panel, and the flag is reset for the next
            // press.
            if (isDragging)
            {
                isDragging = false;
                return;
            }

            // Both axes are divided by screen width, so on a 1080-pixel-wide screen a tap must
            // move less than 54 pixels horizontally and vertically (0.05 × 1080).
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
                // The banner set in SetData decides which panel a tap opens. The buy/upgrade
                // message also carries the team setup panel as its source.
                if (currentBannerType == CardBannerTypes.Buy || currentBannerType == CardBannerTypes.Upgrade)
                {
                    _buyUpgradePanelMsg.teamID = teamID;
                    _buyUpgradePanelMsg.coachID = currentCoachID;
                    _buyUpgradePanelMsg.sourcePanel = PitchInvaders.UIController.GetPanel<TeamSetupPanel>();

                    Messenger.Dispatch(_buyUpgradePanelMsg);
                }
                else
                {
                    _infoPanelMsg.teamID = teamID;
                    _infoPanelMsg.coachID = currentCoachID;

                    Messenger.Dispatch(_infoPanelMsg);
                }
            }
        }
    }

    /// <summary>
    /// Carries the coach, its card, the slot it came from (null when dragged from the list) and the
    /// pointer position at drag start.
    /// </summary>
    public class CStartDraggingCoachCard : SollaVik.Message
    {
        public CoachCharacterEnum coachID;
        public TeamSetupCoachCard coachCard;
        public CoachTargetSlot sourceSlot;
        public Vector2 position;
    }
}
