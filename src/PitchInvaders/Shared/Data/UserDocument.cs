using System;
using System.Linq;

namespace PitchInvaders.Shared.Data
{
    /// <summary>
    /// The account record the server keeps for one user and hands to the client whole. Fields are
    /// public for the serializer.
    /// </summary>
    [Serializable]
    public class UserDocument
    {
        //-- Main

        public string UserId;
        public string FirebaseId;
        public bool FirebaseIdIsValidated;
        public string ValidToken;
        public DateTime TokenExpiration;
        public DateTime Created;
        public DateTime LastLogin;

        //-- Profile Details

        public string UserName;
        public string ProfileImageUrl;
        public string FormationId;
        /// <summary>
        /// Slots and CoachId hold character enum values as ints, as TeamSetup does.
        /// </summary>
        public int PlayerSlot0;
        public int PlayerSlot1;
        public int PlayerSlot2;
        public int CoachId;
        public string OutfitId;

        //-- Game Details

        public float EloScore;
        public float PublicScore;
        public string League;

        //-- Economy

        public float SoftCurrency;
        public float HardCurrency;

        //-- Items

        public CoachDocument[] Coaches;
        public PlayerDocument[] Players;
        /// <summary>
        /// Ids of the store items the user owns.
        /// </summary>
        public string[] Items;

        //-- Quests

        public int NumAssignedQuestIds;
        public string[] AssignedQuestIds;

        //-- Training

        public int NumTrainingGPlayerSlots;
        public string[] TrainingGPlayerId;

        //-- Therapy

        public int NumAdPlayTimes;
        public AdPlayTimesDocument[] AdPlayTimes;

        public UserDocument()
        {
        }

        /// <summary>
        /// Copies the arrays and the documents in them too, so edits to the copy never reach the
        /// original.
        /// </summary>
        public UserDocument(UserDocument other)
        {
            UserId = other.UserId;
            FirebaseId = other.FirebaseId;
            FirebaseIdIsValidated = other.FirebaseIdIsValidated;
            ValidToken = other.ValidToken;
            TokenExpiration = other.TokenExpiration;
            Created = other.Created;
            LastLogin = other.LastLogin;
            UserName = other.UserName;
            ProfileImageUrl = other.ProfileImageUrl;
            FormationId = other.FormationId;
            PlayerSlot0 = other.PlayerSlot0;
            PlayerSlot1 = other.PlayerSlot1;
            PlayerSlot2 = other.PlayerSlot2;
            CoachId = other.CoachId;
            OutfitId = other.OutfitId;
            EloScore = other.EloScore;
            PublicScore = other.PublicScore;
            League = other.League;
            SoftCurrency = other.SoftCurrency;
            HardCurrency = other.HardCurrency;
            Coaches = other.Coaches?.Select(coach => new CoachDocument(coach)).ToArray();
            Players = other.Players?.Select(player => new PlayerDocument(player)).ToArray();
            Items = (string[])other.Items?.Clone();
            NumAssignedQuestIds = other.NumAssignedQuestIds;
            AssignedQuestIds = (string[])other.AssignedQuestIds?.Clone();
            NumTrainingGPlayerSlots = other.NumTrainingGPlayerSlots;
            TrainingGPlayerId = (string[])other.TrainingGPlayerId?.Clone();
            NumAdPlayTimes = other.NumAdPlayTimes;
            AdPlayTimes = (AdPlayTimesDocument[])other.AdPlayTimes?.Clone();
        }
    }
}
