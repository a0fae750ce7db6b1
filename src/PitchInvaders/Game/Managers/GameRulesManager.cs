using PitchInvaders.Shared;
using PitchInvaders.Shared.Data;
using SollaVik;

namespace PitchInvaders.Game.Managers
{
    /// <summary>
    /// Holds the game rules the server sent, for every part of the client to read.
    /// </summary>
    public static class GameRulesManager
    {
        private static NGameRulesUpdated _rulesUpdatedMsg = new NGameRulesUpdated();

        /// <summary>
        /// Null until the server's rules have arrived.
        /// </summary>
        public static GameRulesData rules;

        public static void SetGameRules(GameRulesData gameRules)
        {
            rules = gameRules;
            Messenger.Dispatch(_rulesUpdatedMsg);
        }

        /// <summary>
        /// Null when the rules hold no entry for the character.
        /// </summary>
        public static TeamPlayerRulesData GetTeamPlayerRulesData(TeamPlayerCharacterEnum character)
        {
            return rules.teamPlayerRules.Find(r => r.character == character);
        }

        public static CoachRulesData GetCoachRulesData(CoachCharacterEnum character)
        {
            return rules.coachRules.Find(r => r.character == character);
        }
    }
}
