/*
 * Mirrors the server's user document into public, inspector-editable fields so the account can be
 * viewed and changed in the editor. Awake subscribes to LoginServer's UserDocumentChangedOnServer
 * event. Each change is stored as a new UserDocument and spread over the fields by
 * UpdateLocalValues. Two inspector buttons run the reverse flow. "Reset to Server Data" re-copies
 * the stored document over any edits. "Save Values to server" rebuilds the stored document from
 * the fields and passes it to NotifyServerUserDocumentUpdate. Every field has PropertyOrder 100,
 * so the buttons, at order 0, are drawn above them.
 */
using System;
using UnityEngine;
using Sirenix.OdinInspector;
using PitchInvaders;
using PitchInvaders.Networking;
using PitchInvaders.ServerREST;
using PitchInvaders.Shared.Data;


public class DebugUserPanel : MonoBehaviour 
{
    //-- Main

    [PropertyOrder(100)] public string UserId;
    [PropertyOrder(100)] public string FirebaseId;
    [PropertyOrder(100)] public bool FirebaseIdIsValidated;
    [PropertyOrder(100)] public string ValidToken;
    [PropertyOrder(100)] public DateTime TokenExpiration;
    [PropertyOrder(100)] public DateTime Created;
    [PropertyOrder(100)] public DateTime LastLogin;

    //-- Profile Details

    [PropertyOrder(100)] public string UserName;
    [PropertyOrder(100)] public string ProfileImageUrl;
    [PropertyOrder(100)] public string FormationId;
    [PropertyOrder(100)] public int PlayerSlot0;
    [PropertyOrder(100)] public int PlayerSlot1;
    [PropertyOrder(100)] public int PlayerSlot2;
    [PropertyOrder(100)] public int CoachId;
    [PropertyOrder(100)] public string OutfitId;

    //-- Game Details

    [PropertyOrder(100)] public float EloScore;
    [PropertyOrder(100)] public float PublicScore;
    [PropertyOrder(100)] public string League;

    //-- Economy

    [PropertyOrder(100)] public float SoftCurrency;
    [PropertyOrder(100)] public float HardCurrency;

    //-- Items

    [PropertyOrder(100)] public CoachDocument[] Coaches;
    [PropertyOrder(100)] public PlayerDocument[] Players;
    [PropertyOrder(100)] public string[] Items;

    //-- Quests

    [PropertyOrder(100)] public int NumAssignedQuestIds;
    [PropertyOrder(100)] public string[] AssignedQuestIds;

    //-- Training

    [PropertyOrder(100)] public int NumTrainingGPlayerSlots;
    [PropertyOrder(100)] public string[] TrainingGPlayerId;

    //-- Therapy
    [PropertyOrder(100)] public int NumAdPlayTimes;
    [PropertyOrder(100)] public AdPlayTimesDocument[] AdPlayTimes;
    


    /// <summary>
    /// Null until the first server change arrives. After a save it holds the document built from
    /// the fields, so a reset then restores those saved values until the next server change
    /// replaces it.
    /// </summary>
    UserDocument userDocument;

    void Awake()
    {
        // The handler is attached in Awake, not OnEnable, so server changes keep updating the
        // fields while the component is disabled.
        LoginServer.instance.UserDocumentChangedOnServer += OnUserDocumentChanged;        
    }

    void OnUserDocumentChanged(UserDocument userDocument)
    {
        // Stores a new UserDocument made from the received one rather than keeping the received
        // reference itself.
        this.userDocument = new UserDocument(userDocument);

        UpdateLocalValues();
    }

    void UpdateLocalValues()
    {
        // Before any server change has been received, a reset leaves the inspector fields as they
        // are.
        if (userDocument == null) 
        { 
            return; 
        }
        
        UserId = userDocument.UserId;
        FirebaseId = userDocument.FirebaseId;
        FirebaseIdIsValidated = userDocument.FirebaseIdIsValidated;
        ValidToken = userDocument.ValidToken;
        TokenExpiration = userDocument.TokenExpiration;
        Created = userDocument.Created;
        LastLogin = userDocument.LastLogin;
        UserName = userDocument.UserName;
        ProfileImageUrl = userDocument.ProfileImageUrl;
        FormationId = userDocument.FormationId;
        PlayerSlot0 = userDocument.PlayerSlot0;
        PlayerSlot1 = userDocument.PlayerSlot1;
        PlayerSlot2 = userDocument.PlayerSlot2;
        CoachId = userDocument.CoachId;
        OutfitId = userDocument.OutfitId;
        EloScore = userDocument.EloScore;
        PublicScore = userDocument.PublicScore;
        League = userDocument.League;
        SoftCurrency = userDocument.SoftCurrency;
        HardCurrency = userDocument.HardCurrency;
        Coaches = userDocument.Coaches;
        Players = userDocument.Players;
        Items = userDocument.Items;
        NumAssignedQuestIds = userDocument.NumAssignedQuestIds;
        AssignedQuestIds = userDocument.AssignedQuestIds;
        NumTrainingGPlayerSlots = userDocument.NumTrainingGPlayerSlots;
        TrainingGPlayerId = userDocument.TrainingGPlayerId;
        NumAdPlayTimes = userDocument.NumAdPlayTimes;
        AdPlayTimes = userDocument.AdPlayTimes;
    }

    void ApplyLocalValues()
    {
        // Replaces the stored document with a new object built only from the fields. Any
        // UserDocument member not listed here keeps whatever its parameterless constructor gives
        // it.
        userDocument = new UserDocument
        {
            UserId = this.UserId,
            FirebaseId = this.FirebaseId,
            FirebaseIdIsValidated = this.FirebaseIdIsValidated,
            ValidToken = this.ValidToken,
            TokenExpiration = this.TokenExpiration,
            Created = this.Created,
            LastLogin = this.LastLogin,
            UserName = this.UserName,
            ProfileImageUrl = this.ProfileImageUrl,
            FormationId = this.FormationId,
            PlayerSlot0 = this.PlayerSlot0,
            PlayerSlot1 = this.PlayerSlot1,
            PlayerSlot2 = this.PlayerSlot2,
            CoachId = this.CoachId,
            OutfitId = this.OutfitId,
            EloScore = this.EloScore,
            PublicScore = this.PublicScore,
            League = this.League,
            SoftCurrency = this.SoftCurrency,
            HardCurrency = this.HardCurrency,
            Coaches = this.Coaches,
            Players = this.Players,
            Items = this.Items,
            NumAssignedQuestIds = this.NumAssignedQuestIds,
            AssignedQuestIds = this.AssignedQuestIds,
            NumTrainingGPlayerSlots = this.NumTrainingGPlayerSlots,
            TrainingGPlayerId = this.TrainingGPlayerId,
            NumAdPlayTimes=this.NumAdPlayTimes,
            AdPlayTimes = this.AdPlayTimes,
        };
    }

    /// <summary>
    /// Order 0 places both buttons above the data fields, which are all at order 100.
    /// </summary>
    [PropertyOrder(0)]
    [Button("Reset to Server Data")]
    public void ResetFieldValues()
    {   
        UpdateLocalValues();
    }

    [PropertyOrder(0)]
    [Button("Save Values to server")]
    public void UpdateValuesToServer()
    {
        ApplyLocalValues();

        // Sends the document just rebuilt by ApplyLocalValues, which also becomes the stored copy.
        LoginServer.instance.NotifyServerUserDocumentUpdate(userDocument);
    }

    void Log(string message, params object[] args)
    {
        string name = GetType().Name;

        // The class name is prefixed before formatting, so braces in the message act as
        // placeholders. For example, Log("x {0}", 5) prints "DebugUserPanel: x 5".
        string s = string.Format(name + ": " + message, args);
        Debug.Log(s);
    }

    void LogErr(string message, params object[] args)
    {
        string name = GetType().Name;

        // Same formatting as Log, but reported through Debug.LogError.
        string s = string.Format(name + ": " + message, args);
        Debug.LogError(s);
    }
}
