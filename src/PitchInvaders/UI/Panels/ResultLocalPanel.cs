/*
 * End-of-match result panel. NGameComplete feeds SetData, which fills the title, body, score and
 * coin reward from the client's point of view. NCutsceneComplete then shows the panel if the game
 * is marked complete. Replay ends socket connections, disables its button and requests a team
 * setup check. The NNetworkTeamSetupValidated reply either starts a new local or network game or
 * falls back to the main menu. Return to main ends sockets, hides the HUD and shows the main menu.
 * HideStart drops any pending validation listener.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Sirenix.OdinInspector;
using SollaVik;
using SollaVik.Localisation;
using SollaVik.UI.Buttons;
using PitchInvaders.Cutscene;
using PitchInvaders.Game;
using PitchInvaders.Game.Data;
using PitchInvaders.Game.FrameEvents;
using PitchInvaders.Game.Managers;
using PitchInvaders.Networking.REST;
using PitchInvaders.ScriptableObjects.Client;
using PitchInvaders.Shared;
using PitchInvaders.Shared.Data;
using PitchInvaders.Transport;
using TMPro;

namespace PitchInvaders.UI.Panels
{
	public class ResultLocalPanel : BasePanel 
	{
		[SerializeField] TextMeshProUGUI _lblScore;
		[SerializeField] BasicButton _btnReplay;
		[SerializeField] BasicButton _btnReturnToMain;
		[SerializeField] BasicButton _gifBtn;


		[FoldoutGroup("Background")]
		[SerializeField] Image _imgBackground;

		[FoldoutGroup("Reward")]
		[SerializeField] RectTransform _rewardHolder;
		[FoldoutGroup("Reward")]
		[SerializeField] TextMeshProUGUI _rewardLabel;
		[FoldoutGroup("Reward")]
		[SerializeField] List<string> _rewardJsonNodeIds;

		[FoldoutGroup("Title")]
		[SerializeField] TextMeshProUGUI _lblTitle;
		[FoldoutGroup("Title")]
		[SerializeField] List<string> _titleClientWonJsonNodeIds;
		[FoldoutGroup("Title")]
		[SerializeField] List<string> _titleClientLostJsonNodeIds;

		[FoldoutGroup("Body")]
		[SerializeField] TextMeshProUGUI _lblBody;
		[FoldoutGroup("Body")]
		[SerializeField] List<string> _bodyWinJsonNodeIds;
		[FoldoutGroup("Body")]
		[SerializeField] List<string> _bodyLossJsonNodeIds;
		[FoldoutGroup("Body")]
		[SerializeField] List<string> _bodyWinByForfeitJsonNodeIds;
		[FoldoutGroup("Body")]
		[SerializeField] List<string> _bodyLossByForfeitJsonNodeIds;


		[BoxGroup("Data Elements")]
		[SerializeField] TeamSettings _teamSettings;
		[SerializeField] GameObject _bonusAdButton;


		/// <summary>
		/// Static message objects shared by all instances and reused on every dispatch instead of
		/// being allocated per click.
		/// </summary>
		static CStartLocalGame _localMsg = new CStartLocalGame();
		static CStartNetworkGame _networkMsg = new CStartNetworkGame();
		static CNetworkCheckForValidTeamSetup _validSetupMsg = new CNetworkCheckForValidTeamSetup();


		[HideInInspector] public int reward;
		/// <summary>
		/// Localised reward template containing the "#Coins#" token. It is read once in Initialise,
		/// which must run before SetData or UpdateReward use it.
		/// </summary>
		string _orgRewardLabel;
		/// <summary>
		/// Blocks repeat replay clicks while a validation reply is pending. It is cleared when the
		/// panel is shown and when the reply arrives.
		/// </summary>
		bool _isValidating;
		


		#region Initialisation

		public override void Initialise()
		{
			if (_hasInitialised) {
				return;
			}			

			base.Initialise();

			Messenger.AddPersistentListener<NGameComplete>(OnGameComplete);

			Messenger.AddPersistentListener<NCutsceneComplete>(OnCutSceneComplete);

			_orgRewardLabel = LocalisationManager.GetTextDataFromUI(_rewardJsonNodeIds);

			_btnReplay.OnClickDelayed += OnClickReplayHandler;
			_btnReturnToMain.OnClickDelayed += OnClickReturnToMainHandler;
			_gifBtn.OnClickDelayed += OnClickGifHandler;
		}

		#endregion


		#region Public Methods

		protected override void ShowStart()
		{
			base.ShowStart();

			_isValidating = false;
			_btnReplay.SetEnabled(true);		
		}

		protected override void HideStart()
		{
			base.HideStart();

			Messenger.RemoveListener<NNetworkTeamSetupValidated>(OnClickPlayValidatedHandler);
		}

		#endregion


		#region Local Methods

		void SetData(bool hasHomeTeamWon, ClientGameTurnData.GameState gameState, int scoreHome, int scoreAway)
		{
			// With SendMessage's default options, Unity reports an error if no component on that
			// object has a Load method.
			_bonusAdButton.SendMessage("Load");

			_imgBackground.color = _teamSettings.GetColourUI((hasHomeTeamWon) ? TeamsEnum.home : TeamsEnum.away, true);

			// The client won when its side matches the winning side. For example, a home-team
			// client with hasHomeTeamWon false has lost.
			bool hasClientWon = ClientGameState.isHomeTeam == hasHomeTeamWon;

			_lblTitle.text = LocalisationManager.GetTextDataFromUI((hasClientWon) ? _titleClientWonJsonNodeIds : _titleClientLostJsonNodeIds, false);

			List<string> jsonNodeIds = null;
			// A match ended by the opponent disconnecting or dropping out uses the forfeit texts
			// instead of the normal win/loss body.
			if (gameState == ClientGameTurnData.GameState.COMPLETE_OPPONENT_DISCONNECT || gameState == ClientGameTurnData.GameState.COMPLETE_OPPONENT_DROPOUT) {
				jsonNodeIds = (hasClientWon) ? _bodyWinByForfeitJsonNodeIds : _bodyLossByForfeitJsonNodeIds;
			} else {
				jsonNodeIds = (hasClientWon) ? _bodyWinJsonNodeIds : _bodyLossJsonNodeIds;
			}
			_lblBody.text = LocalisationManager.GetTextDataFromUI(jsonNodeIds, true);

			// The client's own score comes first. A 2–1 home win shows "2 - 1" to the home client
			// and "1 - 2" to the away client.
			_lblScore.text = (ClientGameState.isHomeTeam) ? scoreHome+" - "+scoreAway : scoreAway+" - "+scoreHome;


			MatchRulesData matchRulesData = GameRulesManager.rules.matchRulesData;
			// Reward is the base for the result plus the client's own goals times goalBonus. For
			// example, rewardWin 100, goalBonus 10 and 3 own goals give 130.
			reward = (hasClientWon)? matchRulesData.rewardWin : matchRulesData.rewardLoss;
			reward += ( (ClientGameState.isHomeTeam)? scoreHome :scoreAway) * matchRulesData.goalBonus;

			// A zero or negative reward hides the whole reward block instead of showing a
			// non-positive amount.
			if (reward <= 0) {
				_rewardHolder.gameObject.SetActive(false);
			} else {
				_rewardHolder.gameObject.SetActive(true);
				_rewardLabel.text = _orgRewardLabel.Replace("#Coins#", reward.ToString());
			}
		}

		#endregion


		#region Public Methods

		/// <summary>
		/// Overwrites the amount and label text but does not change the holder's visibility, so
		/// after SetData hid it the new text stays hidden.
		/// </summary>
		public void UpdateReward(int reward)
		{
			this.reward = reward;
			_rewardLabel.text = _orgRewardLabel.Replace("#Coins#", reward.ToString());
		}

		#endregion


		#region Event Handlers

		void OnGameComplete(NGameComplete msg)
		{
			SetData(msg.hasHomeTeamWon, 
					msg.gameState,
					msg.scoreHome, 
					msg.scoreAway);
		}

		void OnCutSceneComplete(NCutsceneComplete msg)
		{
			// Cutscenes also finish mid-game, so the panel appears only once the game state says
			// the match is over.
			if (ClientGameState.isGameComplete) {
				Show();
			}
		}


		void OnClickGifHandler(BasicButton btn)
		{
			Debug.Log("TRIGGER SHOW GIF");
				UIController.Show<GifPanel>();
		}

		void OnClickReplayHandler(BasicButton btn)
		{
			if (_isValidating) {
				return;
			}

			Messenger.Dispatch(new CEndSocketConnections());

			_isValidating = true;
			_btnReplay.SetEnabled(false);

			// The listener is added on each accepted click. The _isValidating guard keeps it to
			// one at a time, and it is removed in the reply handler or on hide.
			Messenger.AddPersistentListener<NNetworkTeamSetupValidated>(OnClickPlayValidatedHandler);
			Messenger.Dispatch(_validSetupMsg);
		}

		void OnClickPlayValidatedHandler(NNetworkTeamSetupValidated msg)
		{
			_isValidating = false;

			// Removed before acting so a later validation reply does not re-run this handler.
			Messenger.RemoveListener<NNetworkTeamSetupValidated>(OnClickPlayValidatedHandler);
			Messenger.Dispatch(new CEndSocketConnections());
			// Clears the share link and any reconnect target so the next game is a fresh match
			// search rather than a specific one.
			SharelinkDialog.link = string.Empty;

			ClientGameState.isConnectingSpecificMatch = false;
			ClientGameState.reconnectMatchId = string.Empty;

			if (msg.isValid) {

				Hide();

				TextMeshProUGUI textField = UIController.GetPanel<CreateNetworkGamePanel>().textField;
				if (textField != null) {
					textField.text = "Waiting for another player...";
				}

				// The same replay path starts either a local simulated game or a networked one,
				// depending on ClientGameState.
				if (ClientGameState.isRunningLocalSimulator){
				 	Messenger.Dispatch(_localMsg);
				} else {
				 	Messenger.Dispatch(_networkMsg);
				}
				
			} else {
				UIController.Show<MainMenuPanel>();
			}
		}

		void OnClickReturnToMainHandler(BasicButton btn)
		{
			Messenger.Dispatch(new CEndSocketConnections());
			
			UIController.Hide<HUDPanel>();
			UIController.Show<MainMenuPanel>();
		}
		
		#endregion
	}
}
