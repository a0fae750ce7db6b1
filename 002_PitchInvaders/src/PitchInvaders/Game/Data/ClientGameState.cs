using SollaVik;
using PitchInvaders.Networking.Data;
using PitchInvaders.Shared;
using PitchInvaders.Transport;

namespace PitchInvaders.Game.Data
{
    /// <summary>
    /// The client's view of the match in progress. Messenger mutators keep it current, so every
    /// listener of the same messages already reads the new state.
    /// </summary>
    public static class ClientGameState
    {
        private static bool _hasInitialised;
        private static bool _hasSentGameComplete;
        private static CNetworkGameComplete _gameCompleteMsg = new CNetworkGameComplete();

        /// <summary>
        /// True for a match against the local match server, so a replay starts another local
        /// match.
        /// </summary>
        public static bool isRunningLocalSimulator;
        public static bool isConnectingSpecificMatch;
        public static string reconnectMatchId = string.Empty;

        public static bool isHomeTeam;
        public static TeamsEnum currentClientTeam;
        public static TeamsEnum oppositeClientTeam;

        public static ClientGameTurnData currentTurnData;
        public static TeamsEnum currentTurnActiveTeam;
        public static float currentTeamMana;
        public static float oppositionTeamMana;
        public static bool isGameComplete;

        /// <summary>
        /// Registers the mutators; later calls do nothing, as a mutator cannot be added twice.
        /// The match HUD calls it when it wakes, before any match message arrives.
        /// </summary>
        public static void Initialise()
        {
            if (_hasInitialised)
            {
                return;
            }

            _hasInitialised = true;

            Messenger.AddMutator<CStartLocalGame>(OnStartLocalGame);
            Messenger.AddMutator<CStartNetworkGame>(OnStartNetworkGame);
            Messenger.AddMutator<NClientTeamSetup>(OnClientTeamSetup);
            Messenger.AddMutator<CNewTurnData>(OnNewTurnData);
        }

        private static void StartGame(bool isLocal)
        {
            isRunningLocalSimulator = isLocal;
            currentTurnData = null;
            currentTeamMana = 0;
            oppositionTeamMana = 0;
            isGameComplete = false;
            _hasSentGameComplete = false;
        }

        #region Mutators

        private static void OnStartLocalGame(CStartLocalGame msg)
        {
            StartGame(true);
        }

        private static void OnStartNetworkGame(CStartNetworkGame msg)
        {
            StartGame(false);
        }

        /// <summary>
        /// The client is the home team when the home side is its own user.
        /// </summary>
        private static void OnClientTeamSetup(NClientTeamSetup msg)
        {
            isHomeTeam = msg.data.homeTeam.userId == NetworkUserData.GetUserDocument().UserId;
            currentClientTeam = isHomeTeam ? TeamsEnum.home : TeamsEnum.away;
            oppositeClientTeam = isHomeTeam ? TeamsEnum.away : TeamsEnum.home;
        }

        private static void OnNewTurnData(CNewTurnData msg)
        {
            ClientGameTurnData turnData = msg.turnData;

            currentTurnData = turnData;
            currentTurnActiveTeam = turnData.isHomeTeamActive ? TeamsEnum.home : TeamsEnum.away;
            currentTeamMana = isHomeTeam ? turnData.homeTeamMana : turnData.awayTeamMana;
            oppositionTeamMana = isHomeTeam ? turnData.awayTeamMana : turnData.homeTeamMana;
            isGameComplete = turnData.isGameComplete;

            // Sent on the first turn data that ends the game, so the profile is fetched once.
            if (isGameComplete && !_hasSentGameComplete)
            {
                _hasSentGameComplete = true;
                Messenger.Dispatch(_gameCompleteMsg);
            }
        }

        #endregion
    }
}
