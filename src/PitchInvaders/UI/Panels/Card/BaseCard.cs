using System.Collections.Generic;
using Sirenix.OdinInspector;
using SollaVik;
using SollaVik.Localisation;
using PitchInvaders.ScriptableObjects.Client;
using PitchInvaders.Shared;
using TMPro;
using UnityEngine;

namespace PitchInvaders.UI.Panels.Card
{
    /// <summary>
    /// Common part of every character card and slot: the name label, the team, the player or
    /// coach shown, one banner and one blocker at a time, and the enabled state. Initialise runs
    /// from Awake and may also be called by the owning panel; it runs InternalInitialise once.
    /// </summary>
    public class BaseCard : MonoBehaviour
    {
        [BoxGroup("Card Elements")]
        [SerializeField]
        protected TextMeshProUGUI _lblCharacterName;

        [BoxGroup("Card Elements")]
        [SerializeField]
        protected TeamSettings _teamSettings;

        [BoxGroup("Banner Elements")]
        [SerializeField]
        private GameObject _bannerBuy;

        [BoxGroup("Banner Elements")]
        [SerializeField]
        private GameObject _bannerUpgrade;

        [BoxGroup("Blocker Elements")]
        [SerializeField]
        private GameObject _blockerInSquad;

        [BoxGroup("Blocker Elements")]
        [SerializeField]
        private GameObject _blockerTraining;

        [BoxGroup("Blocker Elements")]
        [SerializeField]
        private GameObject _blockerStaminaExhaustion;

        private bool _isInitialised;

        #region Properties

        public TeamsEnum teamID { get; protected set; }

        public TeamPlayerCharacterEnum currentPlayerID { get; private set; }

        public CoachCharacterEnum currentCoachID { get; private set; }

        public CardBannerTypes currentBannerType { get; private set; }

        public CardBlockerTypes currentBlockerType { get; private set; }

        /// <summary>
        /// An enabled card can be dragged; a disabled one still opens a panel on tap.
        /// </summary>
        public bool isEnabled { get; private set; }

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
            if (_isInitialised) return;
            _isInitialised = true;

            InternalInitialise();
        }

        /// <summary>
        /// Runs once, from Initialise; subclasses set up their own elements here.
        /// </summary>
        protected virtual void InternalInitialise()
        {
        }

        #endregion

        #region Public Methods

        public virtual void SetPlayerID(TeamPlayerCharacterEnum id)
        {
            currentPlayerID = id;

            AddLocalisationListener();
            SetCharacterName(GetPlayerName(id));
        }

        public virtual void SetCoachID(CoachCharacterEnum id)
        {
            currentCoachID = id;

            AddLocalisationListener();
            SetCharacterName(GetCoachName(id));
        }

        /// <summary>
        /// instant is what set-up code passes to skip a fade; no card here fades, so every call
        /// takes effect at once.
        /// </summary>
        public void SetEnabled(bool isEnabled, bool instant = false)
        {
            this.isEnabled = isEnabled;
        }

        #endregion

        #region Protected Methods

        protected void SetCharacterName(string characterName)
        {
            _lblCharacterName.text = characterName;
        }

        protected void SetCharacterNameColour(Color colour)
        {
            _lblCharacterName.color = colour;
        }

        protected Color GetTeamColour()
        {
            return _teamSettings.GetColourUI(teamID);
        }

        /// <summary>
        /// Shows only the banner object of the given type.
        /// </summary>
        protected void SetBannerType(CardBannerTypes bannerType)
        {
            currentBannerType = bannerType;

            _bannerBuy.SetActive(bannerType == CardBannerTypes.Buy);
            _bannerUpgrade.SetActive(bannerType == CardBannerTypes.Upgrade);
        }

        /// <summary>
        /// Shows only the blocker object of the given type.
        /// </summary>
        protected void SetBlockerType(CardBlockerTypes blockerType)
        {
            currentBlockerType = blockerType;

            _blockerInSquad.SetActive(blockerType == CardBlockerTypes.InSquad);
            _blockerTraining.SetActive(blockerType == CardBlockerTypes.Training);
            _blockerStaminaExhaustion.SetActive(blockerType == CardBlockerTypes.StaminaExhaustion);
        }

        /// <summary>
        /// A card can be used only when it is bought and nothing blocks it.
        /// </summary>
        protected void DecideEnabledState()
        {
            SetEnabled(currentBannerType != CardBannerTypes.Buy && currentBlockerType == CardBlockerTypes.None);
        }

        /// <summary>
        /// Persistent, so a hidden card is up to date when shown again; adding it twice is
        /// ignored by the Messenger.
        /// </summary>
        protected void AddLocalisationListener()
        {
            Messenger.AddPersistentListener<NLocalisationChange>(OnLocalisationChange);
        }

        /// <summary>
        /// Fetches the name again in the new language; subclasses that show another name redraw
        /// it after this.
        /// </summary>
        protected virtual void OnLocalisationChange(NLocalisationChange msg)
        {
            if (currentPlayerID != TeamPlayerCharacterEnum.none)
            {
                SetCharacterName(GetPlayerName(currentPlayerID));
            }
            else if (currentCoachID != CoachCharacterEnum.None)
            {
                SetCharacterName(GetCoachName(currentCoachID));
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Key teamPlayers/&lt;lower-case enum name&gt;/name; no character gives an empty name.
        /// </summary>
        private static string GetPlayerName(TeamPlayerCharacterEnum id)
        {
            if (id == TeamPlayerCharacterEnum.none) return string.Empty;

            return LocalisationManager.GetTextDataFromUI(new List<string>() { "teamPlayers", id.ToString().ToLower(), "name" });
        }

        private static string GetCoachName(CoachCharacterEnum id)
        {
            if (id == CoachCharacterEnum.None) return string.Empty;

            return LocalisationManager.GetTextDataFromUI(new List<string>() { "coaches", id.ToString().ToLower(), "name" });
        }

        #endregion
    }
}
