/*
 * Drives a computer-controlled team through the Messenger bus. Each new-turn message stores the
 * latest turn data. Each physics-simulation-complete message then checks whether that stored data
 * marks this side as active; if so, the AI manager thinks and its chosen action is dispatched as a
 * player trigger, coach trigger or skip-turn message. OnNextTurn must have run before
 * OnReadyForTurn, since the latter reads turnData.
 */
using System;
using UnityEngine;

using SollaVik;

using PitchInvaders.Game;
using PitchInvaders.Game.Physics;
using PitchInvaders.Transport;

using PitchInvaders.Shared;
using PitchInvaders.Shared.Data;
using PitchInvaders.GameServer;
using PitchInvaders.GameServer.AI;

using PitchInvaders.UI.HUD;
using PitchInvaders.ScriptableObjects.GameRules;

public class AIPlayerMonoBehaviour : MonoBehaviour
{
	public LocalGameServer server;
	/// <summary>
	/// Created lazily the first time this side is active, then reused for later turns.
	/// </summary>
	private AIPlayerServerManager ai;
	private ClientGameTurnData turnData;
	public bool isHomeTeam = true;

	public GameRulesSettings settings {
		get { 
			return server.gameRulesSettings;
		}
	}
	void OnEnable()
	{
		Messenger.AddListener<CNewTurnData>(OnNextTurn);
		Messenger.AddListener<NPhysicsSimulationComplete>(OnReadyForTurn);
	}

	void OnDisable()
	{
		Messenger.RemoveListener<CNewTurnData>(OnNextTurn);
		Messenger.RemoveListener<NPhysicsSimulationComplete>(OnReadyForTurn);
	}

	private void OnReadyForTurn(NPhysicsSimulationComplete msg)
	{
		// Only the team whose side matches the active side acts after a simulation ends.
		if (turnData.isHomeTeamActive == isHomeTeam) {
			
			if (ai == null) {
				ai = new AIPlayerServerManager(isHomeTeam, server.currentGameMatch.MatchSetupData, settings.data, server.environment);
			}
			DateTime now = DateTime.Now;

			// think here!
			ai.Think(turnData);

			ClientBaseTriggerAction triggerAction = ai.GetTriggerAction();

			DebugLogger.Log("AI spent " + (DateTime.Now - now).TotalSeconds.ToString("0.00") + " seconds thinking\n" + ((triggerAction is ClientPlayerTriggerAction) ? (triggerAction as ClientPlayerTriggerAction).abilityID + " => " + (triggerAction as ClientPlayerTriggerAction).physicsID : "none"));

			if (triggerAction is ClientPlayerTriggerAction) {
				CPlayerTriggerAction ptaMessage = new CPlayerTriggerAction();
				ptaMessage.data = triggerAction as ClientPlayerTriggerAction;

				// dispatch the ability to be triggered
				Messenger.Dispatch(ptaMessage);
			} else if (triggerAction is ClientCoachTriggerAction) {
				CCoachTriggerAction ctaMessage = new CCoachTriggerAction();
				ctaMessage.data = triggerAction as ClientCoachTriggerAction;

				// dispatch the ability to be triggered
				Messenger.Dispatch(ctaMessage);
			} else if (triggerAction is ClientSkipTurnAction) {
				// dispatch skip turn
				Messenger.Dispatch(new CClientSkipTurn());
			} else {
				DebugLogger.LogError("Missing trigger handler for " + triggerAction.GetType());
			}
		}
	}

	private void OnNextTurn (CNewTurnData msg)
	{
		turnData = msg.turnData;
		if (turnData.isError) {
			DebugLogger.LogError("Error: " + turnData.errorMessage);
		}

		// Unsubscribing the physics listener stops further actions; new-turn messages are still
		// received.
		if (turnData.isGameComplete) {
			Messenger.RemoveListener<NPhysicsSimulationComplete>(OnReadyForTurn);
		}
	}

	
}
