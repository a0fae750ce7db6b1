using System;

namespace PitchInvaders.Shared.Data
{
    /// <summary>
    /// Who plays a match: the server sends it to both clients when the match is set up.
    /// </summary>
    [Serializable]
    public class ServerMatchSetupData
    {
        public ServerMatchTeamData homeTeam;
        public ServerMatchTeamData awayTeam;
    }

    /// <summary>
    /// One side of a match setup.
    /// </summary>
    [Serializable]
    public class ServerMatchTeamData
    {
        public string userId;
        /// <summary>
        /// Empty when the user has no picture; the HUD then shows its fallback.
        /// </summary>
        public string profileImageUrl;
        public ServerTeamPlayerData[] players;
        public ServerCoachData coach;
    }
}
