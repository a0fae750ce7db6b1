using System;
using System.Collections.Generic;

namespace PitchInvaders.Shared.Data
{
    /// <summary>
    /// Every rule the server sets for the game; the client receives it at start.
    /// </summary>
    [Serializable]
    public class GameRulesData
    {
        public AdRulesData adRulesData;
        public MatchRulesData matchRulesData;
        /// <summary>
        /// One entry per team player character.
        /// </summary>
        public List<TeamPlayerRulesData> teamPlayerRules;
        /// <summary>
        /// One entry per coach character.
        /// </summary>
        public List<CoachRulesData> coachRules;
    }
}
