// Stands in for the match server's AI player: instead of searching the physics for the best move,
// it takes its players in turn and uses the newest ability each one's level gives.

using System;
using PitchInvaders.Shared;
using PitchInvaders.Shared.Data;
using PitchInvaders.Transport;

namespace PitchInvaders.GameServer.AI
{
    /// <summary>
    /// Chooses one move at a time for one side of a match.
    /// </summary>
    public class AIPlayerServerManager
    {
        private readonly bool _isHomeTeam;
        private readonly ServerMatchSetupData _matchSetupData;
        private readonly GameRulesData _rulesData;
        private readonly MatchEnvironment _environment;
        private ClientBaseTriggerAction _triggerAction;

        public AIPlayerServerManager(bool isHomeTeam, ServerMatchSetupData matchSetupData, GameRulesData rulesData, MatchEnvironment environment)
        {
            _isHomeTeam = isHomeTeam;
            _matchSetupData = matchSetupData;
            _rulesData = rulesData;
            _environment = environment;
        }

        /// <summary>
        /// The n-th move of a turn goes to the n-th player with an ability; with no move left, or
        /// no player able to act, the side skips.
        /// </summary>
        public void Think(ClientGameTurnData turnData)
        {
            _triggerAction = new ClientSkipTurnAction();

            if (turnData.movesRemaining <= 0)
            {
                return;
            }

            ServerTeamPlayerData[] players = (_isHomeTeam ? _matchSetupData.homeTeam : _matchSetupData.awayTeam).players;
            int movesDone = turnData.movesTotal - turnData.movesRemaining;

            for (int i = 0; i < players.Length; i++)
            {
                int slot = (movesDone + i) % players.Length;
                TeamPlayerAbilitiesEnum? abilityID = GetNewestAbility(players[slot]);
                if (abilityID.HasValue)
                {
                    _triggerAction = new ClientPlayerTriggerAction()
                    {
                        abilityID = abilityID.Value,
                        physicsID = _environment.GetPhysicsID(_isHomeTeam, slot)
                    };
                    return;
                }
            }
        }

        public ClientBaseTriggerAction GetTriggerAction()
        {
            return _triggerAction;
        }

        /// <summary>
        /// The ability of the highest NEW_ABILITY level the player has reached, or null when it
        /// has none.
        /// </summary>
        private TeamPlayerAbilitiesEnum? GetNewestAbility(ServerTeamPlayerData player)
        {
            TeamPlayerRulesData rules = _rulesData.teamPlayerRules.Find(r => r.character == player.character);
            if (rules == null)
            {
                return null;
            }

            TeamPlayerAbilitiesEnum? abilityID = null;
            int levels = Math.Min(player.level, rules.levelUpgrades.Count);
            for (int i = 0; i < levels; i++)
            {
                if (rules.levelUpgrades[i].upgradeType == TeamPlayerLevelUpgradeEnum.NEW_ABILITY)
                {
                    abilityID = rules.levelUpgrades[i].abilityID;
                }
            }

            return abilityID;
        }
    }
}
