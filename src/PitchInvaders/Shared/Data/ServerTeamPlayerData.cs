/*
 * Serializable team player record: a character plus a level that defaults to 999.
 */
using System;

namespace PitchInvaders.Shared.Data
{
    [Serializable]
    public class ServerTeamPlayerData
    {
        public TeamPlayerCharacterEnum character;
        public int level = 999;
    }
}
