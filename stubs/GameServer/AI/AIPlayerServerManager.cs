// Stands in for the match server's AI player: instead of searching the physics for the best move,
// it takes its players in turn and uses the newest ability each one's level gives.

using System.Linq;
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
        /// The n-th move of a turn goes to the n-th player; with no move left the side skips.
        /// </summary>
        public void Think(ClientGameTurnData turnData)
        {
            if (turnData.movesRemaining <= 0)
            {
                _triggerAction = new ClientSkipTurnAction();
                return;
            }

            ServerTeamPlayerData[] players = (_isHomeTeam ? _matchSetupData.homeTeam : _matchSetupData.awayTeam).players;
            int slot = (turnData.movesTotal - turnData.movesRemaining) % players.Length;
            _triggerAction = new ClientPlayerTriggerAction()
            {
                abilityID = GetNewestAbility(players[slot]),
                physicsID = _environment.GetPhysicsID(_isHomeTeam, slot)
            };
        }

        public ClientBaseTriggerAction GetTriggerAction()
        {
            return _triggerAction;
        }

        /// <summary>
        /// The ability of the highest NEW_ABILITY level the player has reached; every character
        /// gains one at level 1.
        /// </summary>
        private TeamPlayerAbilitiesEnum GetNewestAbility(ServerTeamPlayerData player)
        {
            TeamPlayerRulesData rules = _rulesData.teamPlayerRules.Find(r => r.character == player.character);
            return rules.levelUpgrades.Take(player.level)
                .Last(upgrade => upgrade.upgradeType == TeamPlayerLevelUpgradeEnum.NEW_ABILITY).abilityID;
        }
    }
}
