/*
 * Shows one player or coach card with a localised title, a description and a buy button. Store
 * ownership decides whether the button buys the character or upgrades it. The panel opens through
 * persistent CTriggerPlayerBuyUpgradePanel or CTriggerCoachBuyUpgradePanel messages, which record
 * the panel to return to, fill the data and call Show. A buy click sends a store purchase or an
 * upgrade message and listens once for the matching completion message, alerting only on failure.
 * While the panel is shown, each user document update rebuilds the view for whichever character is
 * set. Setup may wait for a SuperPrefabLoader to swap in prefab instances before wiring the
 * buttons.
 */
using System.Collections.Generic;
using SollaVik;
using SollaVik.Localisation;
using SollaVik.UI.Buttons;
using PitchInvaders.Game.Managers;
using PitchInvaders.Networking.Data;
using PitchInvaders.Networking.REST;
using PitchInvaders.Shared;
using PitchInvaders.Shared.Data;
using PitchInvaders.UI.Panels.BuyUpgrade;
using PitchInvaders.UI.Panels.Card;
using TMPro;
using UnityEngine;

namespace PitchInvaders.UI.Panels
{
    public class BuyUpgradeCharacterPanel : BasePanel
    {
        [SerializeField]
        private PlayerFullInfoCard  _playerCard  = null;

        [SerializeField]
        private CoachFullInfoCard  _coachCard  = null;

        [SerializeField]
        private BasicButton _btnClose  = null;

        [SerializeField]
        private BuyButton  _btnBuy  = null;

        [SerializeField]
        private TextMeshProUGUI  _lblTitle = null;

        [SerializeField]
        private TextMeshProUGUI  _lblBody = null;

        #region Properties

        /// <summary>
        /// The trigger messages set this to their source panel, and the close button shows it again
        /// when it is not null.
        /// </summary>
        public BasePanel prevPanel { get; set; }

        #endregion

        #region MonoBehaviour Calls

        private void Awake()
        {
            Initialise();
        }

        #endregion

        #region Initialise

        /// <summary>
        /// Only one of these two IDs is set at a time, because each Set*Data call resets the other
        /// to NONE; the click and refresh handlers test the player ID first.
        /// </summary>
        private TeamPlayerCharacterEnum _playerID = TeamPlayerCharacterEnum.NONE;
        private CoachCharacterEnum _coachID = CoachCharacterEnum.NONE;
        /// <summary>
        /// Static and reused for every dispatch by all instances of the panel; the ID field is
        /// overwritten just before each Dispatch.
        /// </summary>
        private static readonly CNetworkUpgradePlayer _upgradePlayerMsg = new CNetworkUpgradePlayer();
        private static readonly CNetworkUpgradeCoach _upgradeCoachMsg = new CNetworkUpgradeCoach();
        /// <summary>
        /// True when the shown character is not owned, so a buy click purchases it; false means a
        /// click requests an upgrade instead.
        /// </summary>
        private bool _isPurchasing = false;

        /// <summary>
        /// When an enabled SuperPrefabLoader is present but not yet complete, the setup that
        /// depends on references waits for its completion message; otherwise it runs at once.
        /// </summary>
        override public void Initialise()
        {
            if (_hasInitialised) return;

            base.Initialise();
            
            SuperPrefabLoader prefabLoader = GetComponent<SuperPrefabLoader>();
            if ((prefabLoader != null) && (prefabLoader.enabled))
            {
                if (prefabLoader.isComplete)
                {
                    InternalInitialise();
                }
                else
                {
                    // The listeners are added before DoUpdateSceneObjects so that the replacement
                    // and completion messages it causes are not missed.
                    Messenger.AddListener<NSuperPrefabItemReplaced>(OnPrefabItemReplaced, gameObject.transform);
                    Messenger.AddListener<NSuperPrefabComplete>(OnPrefabLoaderComplete, gameObject.transform);

                    prefabLoader.DoUpdateSceneObjects();
                }
            }
            else
            {
                InternalInitialise();
            }
        }

        private void OnPrefabItemReplaced(NSuperPrefabItemReplaced msg)
        {
            SuperPrefabManualReferenceUpdate(msg.sceneInstance, msg.prefabInstance);
        }

        /// <summary>
        /// Points a serialised reference at the prefab instance that replaced its scene object, so
        /// later calls act on the live object. Only the player card, coach card and buy button are
        /// matched, and the first match returns.
        /// </summary>
        private void SuperPrefabManualReferenceUpdate(GameObject sceneInstance, GameObject prefabInstance)
        {
            if (sceneInstance == _playerCard.gameObject)
            {
                _playerCard = prefabInstance.GetComponent<PlayerFullInfoCard>();
                return;
            }

            if (sceneInstance == _coachCard.gameObject)
            {
                _coachCard = prefabInstance.GetComponent<CoachFullInfoCard>();
                return;
            }

            if (sceneInstance == _btnBuy.gameObject)
            {
                _btnBuy = prefabInstance.GetComponent<BuyButton>();
                return;
            }
        }

        private void OnPrefabLoaderComplete(NSuperPrefabComplete msg)
        {
            // Unregisters both loader listeners, so setup runs once for this loader completion.
            Messenger.RemoveListener<NSuperPrefabItemReplaced>(OnPrefabItemReplaced);
            Messenger.RemoveListener<NSuperPrefabComplete>(OnPrefabLoaderComplete);

            InternalInitialise();
        }

        /// <summary>
        /// Must run only once the references are final, since it initialises the cards and hooks
        /// handlers onto the current button instances. The trigger listeners are persistent so the
        /// panel can be opened while it is hidden.
        /// </summary>
        private void InternalInitialise()
        {
            _playerCard.Initialise();
            _coachCard.Initialise();

            _btnClose.OnClickDelayed += OnClickCloseHandler;

            _btnBuy.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
            _btnBuy.OnClickDelayed += OnClickBuyHandler;

            Messenger.AddPersistentListener<CTriggerPlayerBuyUpgradePanel>(OnTriggerPlayerPanel);
            Messenger.AddPersistentListener<CTriggerCoachBuyUpgradePanel>(OnTriggerCoachPanel);
        }

        protected override void ShowStart()
        {
            base.ShowStart();

            // Data refreshes are listened for only while the panel is visible.
            Messenger.AddListener<NNetworkUserDocumentUpdate>(OnUserDataUpdated);
        }

        protected override void HideStart()
        {
            base.HideStart();

            Messenger.RemoveListener<NNetworkUserDocumentUpdate>(OnUserDataUpdated);
            // Pending completion listeners are also dropped on hide, so a reply that arrives
            // afterwards raises no alert.
            Messenger.RemoveListener<NNetworkPurchaseComplete>(OnPurchaseComplete);
            Messenger.RemoveListener<NNetworkUpgradedPlayerComplete>(OnUpgradePlayerComplete);
            Messenger.RemoveListener<NNetworkUpgradedCoachComplete>(OnUpgradeCoachComplete);
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// For an unowned player, the card shows level 1 and 1.0 XP and the button shows the store
        /// price. For an owned player, the card shows the real level, XP and stamina, and the
        /// button shows the next upgrade cost for the current level.
        /// </summary>
        public void SetPlayerData(TeamsEnum teamID, TeamPlayerCharacterEnum playerID)
        {
            _playerCard.gameObject.SetActive(true);
            _coachCard.gameObject.SetActive(false);

            _playerID = playerID;
            _coachID = CoachCharacterEnum.NONE;

            int playerLevel = NetworkUserData.GetPlayerLevel(playerID);
            bool ownsItem = NetworkStoreData.CheckIsItemOwned(playerID);
            float playerXP = NetworkUserData.GetPlayerExperience(playerID);

            _isPurchasing = !ownsItem;

            if (ownsItem)
            {
                _playerCard.isShowingStamina = true;
                StaminaLevel staminaLevel = NetworkUserData.GetPlayerStamina(playerID);
                _playerCard.SetData(teamID, playerID, playerLevel, ownsItem, playerXP, staminaLevel);
            }
            else
            {
                _playerCard.SetData(teamID, playerID, 1, ownsItem, 1.0f);
            }

            SetTitle(!ownsItem);

            // The localisation path is teamPlayers, then the lowercased enum name, then
            // description.
            string valueName = playerID.ToString().ToLower();
            _lblBody.text = LocalisationManager.GetTextDataFromUI(new List<string>(new string[] { "teamPlayers", 
                                                                                                  valueName, 
                                                                                                  "description" }));

            if (ownsItem)
            {
                TeamPlayerRulesData playerRulesData = GameRulesManager.GetTeamPlayerRulesData(playerID);

                // Visibility is set before SetData, so the cost is filled in even when the button
                // is hidden.
                _btnBuy.gameObject.SetActive(playerXP != -1);
                _btnBuy.SetData(playerRulesData.GetNextUpgradeSoftCurrencyCost(playerLevel), playerXP);
            }
            else
            {
                _btnBuy.gameObject.SetActive(true);
                _btnBuy.SetData(NetworkStoreData.GetSoftCurrencyPrice(playerID), 1.0f);
            }
        }

        /// <summary>
        /// Mirrors SetPlayerData for coaches, without stamina, and reads the description from the
        /// coaches keys.
        /// </summary>
        public void SetCoachData(TeamsEnum teamID, CoachCharacterEnum coachID)
        {
            _playerCard.gameObject.SetActive(false);
            _coachCard.gameObject.SetActive(true);

            _playerID = TeamPlayerCharacterEnum.NONE;
            _coachID = coachID;

            int coachLevel = NetworkUserData.GetCoachLevel(coachID);
            bool ownsItem = NetworkStoreData.CheckIsItemOwned(coachID);
            float coachXP = NetworkUserData.GetCoachExperience(coachID);

            _isPurchasing = !ownsItem;
            
            if (ownsItem)
            {
                _coachCard.SetData(teamID, coachID, coachLevel, ownsItem, coachXP);
            }
            else
            {
                _coachCard.SetData(teamID, coachID, 1, ownsItem, 1.0f);
            }

            SetTitle(!ownsItem);

            string valueName = coachID.ToString().ToLower();
            _lblBody.text = LocalisationManager.GetTextDataFromUI(new List<string>(new string[] { "coaches", 
                                                                                                  valueName, 
                                                                                                  "description" }));

            if (ownsItem)
            {
                CoachRulesData coachRulesData = GameRulesManager.GetCoachRulesData(coachID);
                // As for players, an XP of -1 hides the upgrade button.
                _btnBuy.gameObject.SetActive(coachXP != -1);
                _btnBuy.SetData(coachRulesData.GetNextUpgradeSoftCurrencyCost(coachLevel), coachXP);
            }
            else
            {
                _btnBuy.gameObject.SetActive(true);
                _btnBuy.SetData(NetworkStoreData.GetSoftCurrencyPrice(coachID), 1.0f);
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Picks titleBuy or titleUpgrade under the panels/buyUpgradeCharacterPanel keys.
        /// </summary>
        private void SetTitle(bool isBuying)
        {
            List<string> keys = new List<string>(new string[] { "panels", "buyUpgradeCharacterPanel" });
            if (isBuying) 
            {
                keys.Add("titleBuy");
            }
            else
            {
                keys.Add("titleUpgrade");
            }

            _lblTitle.text = LocalisationManager.GetTextDataFromUI(keys);
        }

        /// <summary>
        /// The data is set before Show, so the panel appears already filled.
        /// </summary>
        private void OnTriggerPlayerPanel(CTriggerPlayerBuyUpgradePanel msg)
        {
            prevPanel = msg.sourcePanel;

            SetPlayerData(msg.teamID, msg.playerID);

            Show();
        }

        private void OnTriggerCoachPanel(CTriggerCoachBuyUpgradePanel msg)
        {
            prevPanel = msg.sourcePanel;

            SetCoachData(msg.teamID, msg.coachID);

            Show();
        }

        /// <summary>
        /// Returns to the panel that opened this one, if there is one, then hides.
        /// </summary>
        private void OnClickCloseHandler(BasicButton baseBtn)
        {
            if (prevPanel != null)
            {
                prevPanel.Show();
            }

            Hide();
        }

        /// <summary>
        /// The button is disabled first so that repeated clicks cannot send a second request. Each
        /// branch registers its completion listener before sending, so the reply is handled even if
        /// it is dispatched at once.
        /// </summary>
        private void OnClickBuyHandler(BasicButton baseBtn)
        {
            _btnBuy.SetEnabled(false);

            if (_playerID != TeamPlayerCharacterEnum.NONE)
            {
                if (_isPurchasing)
                {
                    Messenger.AddListener<NNetworkPurchaseComplete>(OnPurchaseComplete);
                    NetworkStoreData.PurchaseItem(_playerID, true);
                }
                else
                {
                    Messenger.AddListener<NNetworkUpgradedPlayerComplete>(OnUpgradePlayerComplete);
                    _upgradePlayerMsg.playerID = _playerID;
                    Messenger.Dispatch(_upgradePlayerMsg);
                }

                return;
            }

            if (_coachID != CoachCharacterEnum.NONE)
            {
                if (_isPurchasing)
                {
                    Messenger.AddListener<NNetworkPurchaseComplete>(OnPurchaseComplete);
                    NetworkStoreData.PurchaseItem(_coachID, true);
                }
                else
                {
                    Messenger.AddListener<NNetworkUpgradedCoachComplete>(OnUpgradeCoachComplete);
                    _upgradeCoachMsg.coachID = _coachID;
                    Messenger.Dispatch(_upgradeCoachMsg);
                }

                return;
            }

            // Reached only when neither ID is set, for example before any Set*Data call.
            Debug.LogError("No character id is set for the panel, so no purchase is possible.");
        }

        /// <summary>
        /// Removes itself first so that it handles one reply per request; only a failure shows an
        /// alert.
        /// </summary>
        private void OnPurchaseComplete(NNetworkPurchaseComplete msg)
        {
            Messenger.RemoveListener<NNetworkPurchaseComplete>(OnPurchaseComplete);

            if (msg.isOk == false)
            {
                AlertPanel.AddAlert("Purchase denied!", 
                                    "Something went wrong when you tried to purchase.", 
                                    ErrorCode.Unknown, 
                                    "Doh!");
            }
        }

        /// <summary>
        /// Follows the same one-shot pattern as OnPurchaseComplete, for a player upgrade.
        /// </summary>
        private void OnUpgradePlayerComplete(NNetworkUpgradedPlayerComplete msg)
        {
            Messenger.RemoveListener<NNetworkUpgradedPlayerComplete>(OnUpgradePlayerComplete);

            if (msg.isOk == false)
            {
                AlertPanel.AddAlert("Upgrade denied!", 
                                    "Something went wrong when you tried to upgrade.", 
                                    ErrorCode.Unknown, 
                                    "Doh!");
            }
        }

        /// <summary>
        /// Follows the same one-shot pattern, for a coach upgrade.
        /// </summary>
        private void OnUpgradeCoachComplete(NNetworkUpgradedCoachComplete msg)
        {
            Messenger.RemoveListener<NNetworkUpgradedCoachComplete>(OnUpgradeCoachComplete);

            if (msg.isOk == false)
            {
                AlertPanel.AddAlert("Upgrade denied!", 
                                    "Something went wrong when you tried to upgrade.", 
                                    ErrorCode.Unknown, 
                                    "Doh!");
            }
        }

        /// <summary>
        /// Rebuilds the current view from fresh user data. It reuses the team ID held by the card
        /// because the panel does not store it itself.
        /// </summary>
        private void OnUserDataUpdated(NNetworkUserDocumentUpdate msg)
        {
            if (_playerID != TeamPlayerCharacterEnum.NONE)
            {
                SetPlayerData(_playerCard.teamID, _playerID);
                return;
            }

            if (_coachID != CoachCharacterEnum.NONE)
            {
                SetCoachData(_coachCard.teamID, _coachID);
                return;
            }
        }

        #endregion
    }
}
