// Stands in for one match on the match server: whose turn it is, the moves left, mana and score.
// The ball itself lives in the MatchEnvironment (the physics stand-in).

using System.Linq;
using PitchInvaders.Shared.Data;
using PitchInvaders.Transport;

namespace PitchInvaders.GameServer
{
    /// <summary>
    /// Turns alternate, the home team first: home, away, home. Each turn has a fixed number of
    /// moves; at the start of its turn a side gains the mana its coach's levels give.
    /// </summary>
    public class GameMatch
    {
        public const int TurnCount = 3;
        public const int MovesPerTurn = 3;
        public const float TurnTime = 20.0f;

        public ServerMatchSetupData MatchSetupData { get; private set; }

        public int scoreHome;
        public int scoreAway;

        private readonly MatchEnvironment _environment;
        private readonly GameRulesData _rules;
        private int _turn;
        private int _movesRemaining;
        private float _homeTeamMana;
        private float _awayTeamMana;

        public GameMatch(ServerMatchSetupData matchSetupData, GameRulesData rules, MatchEnvironment environment)
        {
            MatchSetupData = matchSetupData;
            _rules = rules;
            _environment = environment;
            _environment.ballPosition = 0.0f;

            StartTurn();
        }

        public bool IsHomeTeamActive
        {
            get { return _turn % 2 == 0; }
        }

        public bool IsComplete
        {
            get { return _turn >= TurnCount; }
        }

        /// <summary>
        /// A draw goes to the away side.
        /// </summary>
        public bool HasHomeTeamWon
        {
            get { return scoreHome > scoreAway; }
        }

        private void StartTurn()
        {
            _movesRemaining = MovesPerTurn;

            if (IsHomeTeamActive)
            {
                _homeTeamMana += GetManaGain(MatchSetupData.homeTeam.coach);
            }
            else
            {
                _awayTeamMana += GetManaGain(MatchSetupData.awayTeam.coach);
            }
        }

        /// <summary>
        /// Uses one move of the active side to push the ball, and ends the turn on its last move.
        /// Returns true when it scores.
        /// </summary>
        public bool Move()
        {
            bool isGoal = _environment.PushBall(IsHomeTeamActive);
            if (isGoal)
            {
                if (IsHomeTeamActive)
                {
                    scoreHome++;
                }
                else
                {
                    scoreAway++;
                }
            }

            _movesRemaining--;
            if (_movesRemaining == 0)
            {
                EndTurn();
            }

            return isGoal;
        }

        /// <summary>
        /// Passes the turn to the other side, or ends the match after the last turn.
        /// </summary>
        public void EndTurn()
        {
            _turn++;

            if (!IsComplete)
            {
                StartTurn();
            }
        }

        /// <summary>
        /// Coins for the home team by the match rules: the base for a win or a loss plus a bonus
        /// per goal it scored.
        /// </summary>
        public int GetHomeTeamReward(MatchRulesData matchRules)
        {
            return (HasHomeTeamWon ? matchRules.rewardWin : matchRules.rewardLoss) + scoreHome * matchRules.goalBonus;
        }

        public ClientGameTurnData GetTurnData()
        {
            return new ClientGameTurnData()
            {
                gameState = IsComplete ? ClientGameTurnData.GameState.COMPLETE : ClientGameTurnData.GameState.IN_PROGRESS,
                isHomeTeamActive = IsHomeTeamActive,
                movesTotal = MovesPerTurn,
                movesRemaining = _movesRemaining,
                homeTeamMana = _homeTeamMana,
                awayTeamMana = _awayTeamMana,
                turnTime = TurnTime
            };
        }

        /// <summary>
        /// The mana every level the coach has reached adds (the Food part of each level).
        /// </summary>
        private float GetManaGain(ServerCoachData coach)
        {
            CoachRulesData coachRules = _rules.coachRules.Find(rules => rules.character == coach.characterID);
            return coachRules.levelUpgrades.Take(coach.level).Sum(level => level.manaGain.amount);
        }
    }
}
