using Sirenix.OdinInspector;
using PitchInvaders.Shared;
using TMPro;
using UnityEngine;

namespace PitchInvaders.UI.Panels.Card
{
    /// <summary>
    /// Card of one team player: name, level badge (or a lock when not bought) and stamina bar.
    /// Banners and blockers are left to the subclasses, which know where the card is shown.
    /// </summary>
    public class TeamPlayerCard : BaseCard
    {
        [BoxGroup("Level Elements")]
        [SerializeField]
        private LevelIndicator _levelIndicator;

        [BoxGroup("Stamina Elements")]
        [SerializeField]
        private GameObject _staminaHolder;

        /// <summary>
        /// Scaled on x by the stamina fraction, so it is full width at full stamina.
        /// </summary>
        [BoxGroup("Stamina Elements")]
        [SerializeField]
        private RectTransform _staminaFill;

        [BoxGroup("Stamina Elements")]
        [SerializeField]
        private TextMeshProUGUI _lblStamina;

        public StaminaLevel currentStaminaLevel { get; set; }

        /// <summary>
        /// experiencePercent is a 0 to 1 fraction, or -1 at the top level, which shows a full
        /// badge. Stamina is shown only for a bought player that has one.
        /// </summary>
        public virtual void SetData(
            TeamsEnum teamID, TeamPlayerCharacterEnum playerID
            , int level, bool isBought = false
            , float experiencePercent = 1
            , StaminaLevel stamina = null
            , bool isTraining = false, bool isInSquad = false)
        {
            this.teamID = teamID;
            SetPlayerID(playerID);

            if (isBought)
            {
                _levelIndicator.SetLevel(GetTeamColour(), level, experiencePercent < 0 ? 1.0f : experiencePercent);
            }
            else
            {
                _levelIndicator.SetLocked();
            }

            SetStamina(isBought ? stamina : null);
        }

        protected virtual void SetStamina(StaminaLevel stamina)
        {
            _staminaHolder.SetActive(stamina != null);
            if (stamina == null) return;

            _staminaFill.localScale = new Vector3(stamina.ToPercent(), 1.0f, 1.0f);
            _lblStamina.text = stamina.ToString();
        }
    }
}
