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
        private static CNetworkGameComplete _gameCompleteMsg = new CNetworkGameComplete();

        /// <summary>
        /// True for a match against the local match server, so a replay starts another local
        /// match.
        /// </summary>
        public static bool isRunningLocalSimulator;
        public static bool isConnectingSpecificMatch;
        public static string reconnectMatchId;

        public static bool isHomeTeam;

        /// <summary>
        /// Null from the start of a match until its first turn data.
        /// </summary>
        public static ClientGameTurnData currentTurnData;

        public static TeamsEnum currentClientTeam => isHomeTeam ? TeamsEnum.home : TeamsEnum.away;
        public static TeamsEnum oppositeClientTeam => isHomeTeam ? TeamsEnum.away : TeamsEnum.home;
        public static TeamsEnum currentTurnActiveTeam => currentTurnData.isHomeTeamActive ? TeamsEnum.home : TeamsEnum.away;
        public static float currentTeamMana => currentTurnData == null ? 0 : isHomeTeam ? currentTurnData.homeTeamMana : currentTurnData.awayTeamMana;
        public static float oppositionTeamMana => currentTurnData == null ? 0 : isHomeTeam ? currentTurnData.awayTeamMana : currentTurnData.homeTeamMana;
        public static bool isGameComplete => currentTurnData != null && currentTurnData.isGameComplete;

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
        }

        /// <summary>
        /// Sends CNetworkGameComplete on the first turn data that ends the game, so the profile is
        /// fetched once.
        /// </summary>
        private static void OnNewTurnData(CNewTurnData msg)
        {
            bool wasGameComplete = isGameComplete;
            currentTurnData = msg.turnData;

            if (isGameComplete && !wasGameComplete)
            {
                Messenger.Dispatch(_gameCompleteMsg);
            }
        }

        #endregion
    }
}
