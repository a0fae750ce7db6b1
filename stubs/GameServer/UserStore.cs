// Stand-in for the game server's user database: users kept in memory, keyed by sign-in token.
using System;
using System.Collections.Generic;
using System.Linq;
using PitchInvaders.Shared.Data;

namespace PitchInvaders.GameServer
{
    /// <summary>
    /// Every user the REST server and the match know. Callers that read and change a user hold
    /// Sync while they do.
    /// </summary>
    public static class UserStore
    {
        private const float StartingSoftCurrency = 500;
        private const int SquadSize = 3;

        internal static readonly object Sync = new object();

        private static readonly Dictionary<string, UserDocument> _usersByToken = new Dictionary<string, UserDocument>();
        private static string _currentToken;

        /// <summary>
        /// A copy of the document of the user of the latest login, or null before any.
        /// </summary>
        public static UserDocument CurrentUser
        {
            get
            {
                lock (Sync)
                {
                    UserDocument user = Find(_currentToken);
                    return user == null ? null : new UserDocument(user);
                }
            }
        }

        public static void CreditCurrentUser(float softCurrency)
        {
            lock (Sync)
            {
                Find(_currentToken).SoftCurrency += softCurrency;
            }
        }

        /// <summary>
        /// Call with Sync held. Creates the user on the first login with a token.
        /// </summary>
        internal static void LogIn(string token)
        {
            if (!_usersByToken.ContainsKey(token))
            {
                _usersByToken[token] = CreateGuest();
            }

            _currentToken = token;
        }

        /// <summary>
        /// Call with Sync held. Null for an unknown token.
        /// </summary>
        internal static UserDocument Find(string token)
        {
            return token != null && _usersByToken.TryGetValue(token, out UserDocument user) ? user : null;
        }

        internal static void Store(string token, UserDocument user)
        {
            _usersByToken[token] = user;
        }

        /// <summary>
        /// A guest owns the first three players and the first coach of the rules, all in the team
        /// setup, the first player ready to level up; the other characters are left to buy.
        /// </summary>
        private static UserDocument CreateGuest()
        {
            GameRulesData rules = ServerRules.Data;
            PlayerDocument[] players = rules.teamPlayerRules.Take(SquadSize).Select((r, i) => new PlayerDocument()
            {
                Character = r.character,
                Level = 1,
                Experience = i == 0 ? 1 : 0,
                Stamina = r.maxStamina
            }).ToArray();
            CoachDocument coach = new CoachDocument() { Character = rules.coachRules[0].character, Level = 1 };

            return new UserDocument()
            {
                UserId = Guid.NewGuid().ToString(),
                PlayerSlot0 = (int)players[0].Character,
                PlayerSlot1 = (int)players[1].Character,
                PlayerSlot2 = (int)players[2].Character,
                CoachId = (int)coach.Character,
                SoftCurrency = StartingSoftCurrency,
                Players = players,
                Coaches = new[] { coach },
                Items = players.Select(p => p.Character.ToString()).Append(coach.Character.ToString()).ToArray()
            };
        }
    }
}
