using System;

namespace PitchInvaders.Shared.Data
{
    /// <summary>
    /// Coins paid out after a match: the base for a win or a loss, plus a bonus per goal scored.
    /// </summary>
    [Serializable]
    public class MatchRulesData
    {
        public int rewardWin;
        public int rewardLoss;
        public int goalBonus;
    }
}
