using System;

namespace PitchInvaders.Transport
{
    /// <summary>
    /// The match server's view of one turn as the client receives it. A new copy arrives after
    /// every move, so movesRemaining counts down within the active side's turn.
    /// </summary>
    [Serializable]
    public class ClientGameTurnData
    {
        /// <summary>
        /// How the match stands. The two forfeit endings tell the result panel to use its forfeit
        /// wording.
        /// </summary>
        public enum GameState
        {
            IN_PROGRESS,
            COMPLETE,
            COMPLETE_OPPONENT_DISCONNECT,
            COMPLETE_OPPONENT_DROPOUT
        }

        public GameState gameState;
        public bool isHomeTeamActive;
        public int movesTotal;
        public int movesRemaining;
        public float homeTeamMana;
        public float awayTeamMana;

        /// <summary>
        /// Seconds the active side has for this move.
        /// </summary>
        public float turnTime;

        public bool isError;
        public string errorMessage;

        public bool isGameComplete
        {
            get { return gameState != GameState.IN_PROGRESS; }
        }
    }
}
