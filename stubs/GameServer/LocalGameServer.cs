// Stands in for the match server and the socket to it: the match runs on this device against a
// stand-in team, answering the client's match messages as the server would, one frame later.

using System.Collections.Generic;
using UnityEngine;
using SollaVik;
using PitchInvaders.Cutscene;
using PitchInvaders.Game;
using PitchInvaders.Game.Data;
using PitchInvaders.Game.FrameEvents;
using PitchInvaders.Game.Physics;
using PitchInvaders.ScriptableObjects.GameRules;
using PitchInvaders.Shared;
using PitchInvaders.Shared.Data;
using PitchInvaders.Transport;

namespace PitchInvaders.GameServer
{
    /// <summary>
    /// Plays the logged-in user's squad (home) against a stand-in team (away). Messages from the
    /// client are queued when dispatched and handled in the next Update, as a server's answer
    /// never arrives inside the send.
    /// </summary>
    public class LocalGameServer : MonoBehaviour
    {
        /// <summary>
        /// The rules the AI players of this match think with; set by the scene.
        /// </summary>
        public GameRulesSettings gameRulesSettings;

        public GameMatch currentGameMatch { get; private set; }
        public MatchEnvironment environment { get; private set; } = new MatchEnvironment();

        private readonly Queue<Message> _pending = new Queue<Message>();
        private int _lastReward;

        private void OnEnable()
        {
            Messenger.AddPersistentListener<CStartLocalGame>(Enqueue);
            Messenger.AddPersistentListener<CStartNetworkGame>(Enqueue);
            Messenger.AddPersistentListener<CEndSocketConnections>(Enqueue);
            Messenger.AddPersistentListener<CPlayerTriggerAction>(Enqueue);
            Messenger.AddPersistentListener<CCoachTriggerAction>(Enqueue);
            Messenger.AddPersistentListener<CClientSkipTurn>(Enqueue);
            Messenger.AddPersistentListener<CSendBonusRewardAction>(Enqueue);
        }

        private void OnDisable()
        {
            Messenger.RemoveListener<CStartLocalGame>(Enqueue);
            Messenger.RemoveListener<CStartNetworkGame>(Enqueue);
            Messenger.RemoveListener<CEndSocketConnections>(Enqueue);
            Messenger.RemoveListener<CPlayerTriggerAction>(Enqueue);
            Messenger.RemoveListener<CCoachTriggerAction>(Enqueue);
            Messenger.RemoveListener<CClientSkipTurn>(Enqueue);
            Messenger.RemoveListener<CSendBonusRewardAction>(Enqueue);
        }

        private void Enqueue(Message msg)
        {
            _pending.Enqueue(msg);
        }

        /// <summary>
        /// Handles only what was queued before this frame; answers to the messages it sends wait
        /// for the next one.
        /// </summary>
        private void Update()
        {
            int count = _pending.Count;
            for (int i = 0; i < count; i++)
            {
                Handle(_pending.Dequeue());
            }
        }

        private void Handle(Message msg)
        {
            if (msg is CStartLocalGame || msg is CStartNetworkGame)
            {
                StartMatch();
            }
            else if (msg is CEndSocketConnections)
            {
                currentGameMatch = null;
            }
            else if (msg is CPlayerTriggerAction || msg is CCoachTriggerAction || msg is CClientSkipTurn)
            {
                Play(msg is CClientSkipTurn);
            }
            else if (msg is CSendBonusRewardAction)
            {
                UserStore.CreditCurrentUser(_lastReward);
                Messenger.Dispatch(new NBonusConfirmed());
            }
        }

        #region Match

        private void StartMatch()
        {
            ServerMatchSetupData setup = new ServerMatchSetupData()
            {
                homeTeam = GetUserTeam(UserStore.CurrentUser),
                awayTeam = GetStandInTeam()
            };

            currentGameMatch = new GameMatch(setup, ServerRules.Data, environment);

            Messenger.Dispatch(new NClientTeamSetup() { data = setup });
            Messenger.Dispatch(new CSetHomeCoach() { characterID = setup.homeTeam.coach.characterID });
            Messenger.Dispatch(new CSetAwayCoach() { characterID = setup.awayTeam.coach.characterID });
            Messenger.Dispatch(new NNewGameReady());

            SendTurn();
        }

        /// <summary>
        /// A move or a skip of the active side; ignored once the match is dropped or over.
        /// </summary>
        private void Play(bool isSkip)
        {
            if (currentGameMatch == null || currentGameMatch.IsComplete)
            {
                return;
            }

            if (isSkip)
            {
                currentGameMatch.EndTurn();
            }
            else
            {
                bool isHomeTeamActive = currentGameMatch.IsHomeTeamActive;
                if (currentGameMatch.Move())
                {
                    Messenger.Dispatch(new NGoal() { isGoalForHomeTeam = isHomeTeamActive });
                }
            }

            if (currentGameMatch.IsComplete)
            {
                Finish();
            }
            else
            {
                SendTurn();
            }
        }

        private void SendTurn()
        {
            Messenger.Dispatch(new CNewTurnData() { turnData = currentGameMatch.GetTurnData() });
            Messenger.Dispatch(new NNewTurnTriggered());
            Messenger.Dispatch(new NPhysicsSimulationComplete());
        }

        /// <summary>
        /// Credits the user (the home team) before the final turn data, so the profile the client
        /// fetches on it already holds the reward.
        /// </summary>
        private void Finish()
        {
            _lastReward = currentGameMatch.GetHomeTeamReward(ServerRules.Data.matchRulesData);
            UserStore.CreditCurrentUser(_lastReward);

            Messenger.Dispatch(new CNewTurnData() { turnData = currentGameMatch.GetTurnData() });
            Messenger.Dispatch(new NPhysicsSimulationComplete());
            Messenger.Dispatch(new NGameComplete()
            {
                hasHomeTeamWon = currentGameMatch.HasHomeTeamWon,
                gameState = ClientGameTurnData.GameState.COMPLETE,
                scoreHome = currentGameMatch.scoreHome,
                scoreAway = currentGameMatch.scoreAway
            });
            Messenger.Dispatch(new NCutsceneComplete());
        }

        #endregion

        #region Teams

        /// <summary>
        /// The squad of the user's team setup, each character at the level the user has.
        /// </summary>
        private static ServerMatchTeamData GetUserTeam(UserDocument user)
        {
            int[] slots = { user.PlayerSlot0, user.PlayerSlot1, user.PlayerSlot2 };
            ServerTeamPlayerData[] players = System.Array.ConvertAll(slots, slot =>
            {
                PlayerDocument player = System.Array.Find(user.Players, p => p.Character == (TeamPlayerCharacterEnum)slot);
                return new ServerTeamPlayerData() { character = player.Character, level = player.Level };
            });
            CoachDocument coach = System.Array.Find(user.Coaches, c => c.Character == (CoachCharacterEnum)user.CoachId);

            return new ServerMatchTeamData()
            {
                userId = user.UserId,
                profileImageUrl = user.ProfileImageUrl,
                players = players,
                coach = new ServerCoachData() { characterID = coach.Character, level = coach.Level }
            };
        }

        /// <summary>
        /// The opponent of a local match: three rookies and a first-level coach, with no picture.
        /// </summary>
        private static ServerMatchTeamData GetStandInTeam()
        {
            ServerTeamPlayerData[] players = new ServerTeamPlayerData[MatchEnvironment.TeamSize];
            for (int i = 0; i < players.Length; i++)
            {
                players[i] = new ServerTeamPlayerData() { character = TeamPlayerCharacterEnum.GenericRookie, level = 1 };
            }

            return new ServerMatchTeamData()
            {
                userId = "local-opponent",
                profileImageUrl = string.Empty,
                players = players,
                coach = new ServerCoachData() { characterID = CoachCharacterEnum.Mentor, level = 1 }
            };
        }

        #endregion
    }
}
