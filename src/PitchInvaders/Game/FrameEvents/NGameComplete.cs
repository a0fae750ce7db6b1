using SollaVik;
using PitchInvaders.Transport;

namespace PitchInvaders.Game.FrameEvents
{
    /// <summary>
    /// The match is over: the winning side, how it ended and the final score.
    /// </summary>
    public class NGameComplete : Message
    {
        public bool hasHomeTeamWon;
        public ClientGameTurnData.GameState gameState;
        public int scoreHome;
        public int scoreAway;
    }
}
