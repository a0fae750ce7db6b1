using System;
using PitchInvaders.Game.Managers;
using PitchInvaders.Networking.REST;
using PitchInvaders.Shared;
using PitchInvaders.Shared.Data;
using PitchInvaders.UI.Panels.Card;
using SollaVik;

namespace PitchInvaders.Networking.Data
{
    /// <summary>
    /// The logged in user's document as the server last sent it, and the values the client reads
    /// from it. A character the user does not own reads as a new one: level 1, no experience,
    /// full stamina.
    /// </summary>
    public static class NetworkUserData
    {
        private static NNetworkUserDocumentUpdate _documentUpdateMsg = new NNetworkUserDocumentUpdate();
        private static CNetworkSaveUserData _saveMsg = new CNetworkSaveUserData();

        private static UserDocument _userDocument;

        /// <summary>
        /// Name and picture of the social profile, kept until a document holds them.
        /// </summary>
        private static string _profileName;
        private static string _profileImageUrl;

        public static bool isLoggedIn;

        /// <summary>
        /// Null before the first document arrives.
        /// </summary>
        public static UserDocument GetUserDocument()
        {
            return _userDocument;
        }

        public static void SetUserDocument(UserDocument userDocument)
        {
            _userDocument = userDocument;
            Messenger.Dispatch(_documentUpdateMsg);

            SaveProfileIfChanged();
        }

        /// <summary>
        /// Called back with the social profile; the server document takes the name and picture
        /// once one is held.
        /// </summary>
        public static void SetNameAndProfileImage(string name, string url)
        {
            _profileName = name;
            _profileImageUrl = url;

            SaveProfileIfChanged();
        }

        public static float GetCurrentSoftCurrency()
        {
            return _userDocument == null ? 0 : _userDocument.SoftCurrency;
        }

        public static int GetPlayerLevel(TeamPlayerCharacterEnum character)
        {
            PlayerDocument player = GetPlayerDocument(character);
            return player == null ? 1 : player.Level;
        }

        /// <summary>
        /// -1 once the player has reached the last level of its rules.
        /// </summary>
        public static float GetPlayerExperience(TeamPlayerCharacterEnum character)
        {
            PlayerDocument player = GetPlayerDocument(character);
            if (player == null)
            {
                return 0;
            }

            TeamPlayerRulesData rules = GameRulesManager.GetTeamPlayerRulesData(character);
            return player.Level >= rules.levelUpgrades.Count ? -1 : player.Experience;
        }

        public static StaminaLevel GetPlayerStamina(TeamPlayerCharacterEnum character)
        {
            int max = GameRulesManager.GetTeamPlayerRulesData(character).maxStamina;
            PlayerDocument player = GetPlayerDocument(character);
            return new StaminaLevel(player == null ? max : player.Stamina, max);
        }

        public static int GetCoachLevel(CoachCharacterEnum character)
        {
            CoachDocument coach = GetCoachDocument(character);
            return coach == null ? 1 : coach.Level;
        }

        /// <summary>
        /// -1 once the coach has reached the last level of its rules.
        /// </summary>
        public static float GetCoachExperience(CoachCharacterEnum character)
        {
            CoachDocument coach = GetCoachDocument(character);
            if (coach == null)
            {
                return 0;
            }

            CoachRulesData rules = GameRulesManager.GetCoachRulesData(character);
            return coach.Level >= rules.levelUpgrades.Count ? -1 : coach.Experience;
        }

        /// <summary>
        /// Null when the user does not own the character.
        /// </summary>
        public static PlayerDocument GetPlayerDocument(TeamPlayerCharacterEnum character)
        {
            return _userDocument == null ? null : Array.Find(_userDocument.Players, p => p.Character == character);
        }

        public static CoachDocument GetCoachDocument(CoachCharacterEnum character)
        {
            return _userDocument == null ? null : Array.Find(_userDocument.Coaches, c => c.Character == character);
        }

        /// <summary>
        /// Sends a copy of the document with the social profile when the held one differs; the
        /// local document follows once the server accepts it.
        /// </summary>
        private static void SaveProfileIfChanged()
        {
            if (_userDocument == null || _profileName == null)
            {
                return;
            }

            if (_userDocument.UserName == _profileName && _userDocument.ProfileImageUrl == _profileImageUrl)
            {
                return;
            }

            var doc = new UserDocument(_userDocument)
            {
                UserName = _profileName,
                ProfileImageUrl = _profileImageUrl
            };

            _saveMsg.userDocument = doc;
            Messenger.Dispatch(_saveMsg);
        }
    }
}
