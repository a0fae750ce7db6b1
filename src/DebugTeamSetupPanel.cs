/*
 * Debug inspector panel that mirrors one team setup (formation, three player slots, coach, outfit)
 * as editable fields. Loading from LoginServer and the server's TeamSetupChangedOnServer event
 * both copy values in through SetTeamSetup. Saving builds a new TeamSetup from the current field
 * values and sends it back.
 */
using Sirenix.OdinInspector;
using UnityEngine;
using PitchInvaders.ServerREST;
using PitchInvaders.Shared;

public class DebugTeamSetupPanel : MonoBehaviour
{
    public string FormationId;
    public int PlayerSlot0;
    public int PlayerSlot1;
    public int PlayerSlot2;
    public int CoachId;
    public string OutfitId;

    private void Awake()
    {
        // Keeps the fields in sync whenever the server pushes a changed setup, without needing the
        // load button.
        LoginServer.instance.TeamSetupChangedOnServer += OnTeamSetupChanged;
    }

    [Button("Load From Server")]
    public void LoadTeamSetup()
    {
        TeamSetup teamSetup = LoginServer.instance.GetTeamSetup();
        SetTeamSetup(teamSetup);
    }

    [Button("Save To Server")]
    public void SaveTeamSetup()
    {
        // Every field is sent as it stands, including defaults that were never loaded from the
        // server.
        var teamSetup = new TeamSetup()
        {
            FormationId = this.FormationId,
            PlayerSlot0 = this.PlayerSlot0,
            PlayerSlot1 = this.PlayerSlot1,
            PlayerSlot2 = this.PlayerSlot2,
            CoachId = this.CoachId,
            OutfitId = this.OutfitId
        };

        LoginServer.instance.SetTeamSetup(teamSetup);
    }

    /// <summary>
    /// Overwrites all six fields, discarding any unsaved inspector edits.
    /// </summary>
    private void SetTeamSetup(TeamSetup teamSetup)
    {
        this.FormationId = teamSetup.FormationId;
        this.PlayerSlot0 = teamSetup.PlayerSlot0;
        this.PlayerSlot1 = teamSetup.PlayerSlot1;
        this.PlayerSlot2 = teamSetup.PlayerSlot2;
        this.CoachId = teamSetup.CoachId;
        this.OutfitId = teamSetup.OutfitId;
    }

    private void OnTeamSetupChanged(TeamSetup teamSetup)
    {
        Log("OnTeamSetupChanged: Update local values");
        SetTeamSetup(teamSetup);
    }

    private void Log(string message, params object[] args)
    {
        string name = this.GetType().Name;
        var str = string.Format(name + ": " + message, args);
        Debug.Log(str);
    }

    private void LogErr(string message, params object[] args)
    {
        string name = this.GetType().Name;
        var str = string.Format(name + ": " + message, args);
        Debug.LogError(str);
    }
}
