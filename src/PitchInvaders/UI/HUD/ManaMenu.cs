/*
 * Keeps the match HUD's mana counters and opposing-team visuals in step with messages. Initialise
 * registers listeners once. A new game colours both mana icons and the opposing coach background
 * from TeamSettings and fills the counters. Each new turn refreshes the counters from
 * ClientGameState, and the team setup message loads the opponent's profile picture.
 * ClientGameState.isHomeTeam decides which side counts as the opponent.
 */
using PitchInvaders.ScriptableObjects.Client;
using PitchInvaders.Transport;
using UnityEngine;
using TMPro;
using PitchInvaders.Game;
using PitchInvaders.Game.Data;
using UnityEngine.UI;
using PitchInvaders.Shared;

namespace PitchInvaders.UI.HUD
{
	public class ManaMenu : MonoBehaviour
	{
        [SerializeField]
        private Image _currentTeamManaIcon;
        [SerializeField]
        private TextMeshProUGUI _currentTeamManaLabel;
        [SerializeField]
        private Image _oppositeTeamManaIcon;
        [SerializeField]
        private TextMeshProUGUI _oppositeTeamManaLabel;

        [SerializeField]
        private Image _oppositeTeamCoachBackground;
        [SerializeField]
        private Image _oppositeTeamProfileImage;
        [SerializeField]
        private Sprite _fallbackProfileImage;

        [SerializeField]
        private TeamSettings _teamSettings;
        [SerializeField]
        private CoachSettings _coachSettings;

        private bool _hasInitialised;

        private void Awake()
        {
            Initialise();
        }

        /// <summary>
        /// Public so it can run before Awake, for example while the object is inactive; the flag
        /// makes later calls, including Awake's, return at once.
        /// </summary>
        public void Initialise()
        {
            if (_hasInitialised)
            {
                return;
            }

            // Set before SetActive(true) because activating an object whose Awake has not run
            // calls Awake. That call re-enters Initialise and must return rather than add every
            // listener twice.
            _hasInitialised = true;

            gameObject.SetActive(true);

            SollaVik.Messenger.AddPersistentListener<NNewGameReady>(OnNewGameReady);
            SollaVik.Messenger.AddPersistentListener<CSetHomeCoach>(OnSetHomeCoach);
            SollaVik.Messenger.AddPersistentListener<CSetAwayCoach>(OnSetAwayCoach);
            SollaVik.Messenger.AddPersistentListener<NNewTurnTriggered>(OnNewTurnTriggered);
            SollaVik.Messenger.AddPersistentListener<NClientTeamSetup>(OnTeamSetup);
        }

        private void SetManaCounter()
        {
            // Mana is a float and is floored for display, so 3.9 shows as 3.
            _currentTeamManaLabel.text = Mathf.FloorToInt(ClientGameState.currentTeamMana).ToString();
            _oppositeTeamManaLabel.text = Mathf.FloorToInt(ClientGameState.oppositionTeamMana).ToString();
        }

        private void SetOppositeCoach(CoachCharacterEnum coachID)
        {
        }

        #region Messages

        private void OnNewGameReady(NNewGameReady msg)
        {
            _currentTeamManaIcon.color = _teamSettings.GetColourUI(ClientGameState.currentClientTeam);

            Color oppCol = _teamSettings.GetColourUI(ClientGameState.oppositeClientTeam);

            // The chained assignment gives the coach background and the mana icon the same colour.
            _oppositeTeamCoachBackground.color =
            _oppositeTeamManaIcon.color = oppCol;


            SetManaCounter();
        }

        private void OnSetHomeCoach(CSetHomeCoach msg)
        {
            // When this client is the away team, the home coach is the opponent; OnSetAwayCoach
            // mirrors this.
            if (ClientGameState.isHomeTeam == false)
            {
                SetOppositeCoach(msg.characterID);
            }
        }

        private void OnSetAwayCoach(CSetAwayCoach msg)
        {
            if (ClientGameState.isHomeTeam)
            {
                SetOppositeCoach(msg.characterID);
            }
        }

        private void OnNewTurnTriggered(NNewTurnTriggered msg)
        {
            SetManaCounter();
        }

        private void OnTeamSetup(NClientTeamSetup msg)
        {
            // Get opposition
            string oppProfileImageUrl = ClientGameState.isHomeTeam ? msg.data.awayTeam.profileImageUrl : msg.data.homeTeam.profileImageUrl;
            Debug.Log($"Hometeam? {ClientGameState.isHomeTeam} : {oppProfileImageUrl}");

            if (!string.IsNullOrEmpty(oppProfileImageUrl))
            {
                // The sprite is applied when the download callback runs. A failed download yields
                // null, and the fallback image is shown instead.
                ImageURLToSprite.GetSprite(oppProfileImageUrl, (Sprite sprite) =>
                {
                    if (sprite != null)
                    {
                        _oppositeTeamProfileImage.sprite = sprite;
                    }
                    else
                    {
                        _oppositeTeamProfileImage.sprite = _fallbackProfileImage;
                    }
                });
            }
            else
            {
                // An empty or missing URL skips the download and shows the fallback at once.
                _oppositeTeamProfileImage.sprite = _fallbackProfileImage;
            }
        }

        #endregion
    }
}
