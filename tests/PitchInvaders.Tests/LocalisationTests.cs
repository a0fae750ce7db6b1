using System.Collections.Generic;
using System.Reflection;
using PitchInvaders.Shared;
using PitchInvaders.Tests;
using PitchInvaders.UI.Panels.TeamSetup;
using SollaVik.Localisation;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LocalisationTests
{
    private static string Text(params string[] nodeIds)
    {
        return LocalisationManager.GetTextDataFromUI(new List<string>(nodeIds));
    }

    /// <summary>Fills a serialized field as the scene would, before Awake.</summary>
    private static void Set(object target, string field, object value)
    {
        for (System.Type t = target.GetType(); t != null; t = t.BaseType)
        {
            FieldInfo f = t.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
            if (f != null)
            {
                f.SetValue(target, value);
                return;
            }
        }
        throw new System.MissingFieldException(field);
    }

    [Fact]
    public void LanguageChangeRenamesOccupiedSlotAndFallsBackToDefault()
    {
        TestWorld.Reset();
        LocalisationManager.SetLanguage(SystemLanguage.English);

        var go = new GameObject("Slot");
        go.SetActive(false);
        var slot = go.AddComponent<TeamPlayerTargetSlot>();
        var label = new GameObject("Name").AddComponent<TextMeshProUGUI>();
        Set(slot, "_lblCharacterName", label);
        Set(slot, "_background", new GameObject("Background").AddComponent<Image>());
        Set(slot, "_bannerStamina", (RectTransform)new GameObject("Stamina").transform);
        go.SetActive(true);

        slot.SetPlayerID(TeamPlayerCharacterEnum.Rocket);
        Assert.Equal("ROCKET", label.text);

        LocalisationManager.SetLanguage(SystemLanguage.Danish);
        Assert.Equal("RAKET", label.text);
        slot.SetPlayerID(TeamPlayerCharacterEnum.none);
        Assert.Equal("TOM", label.text);

        // German is listed but inactive, Japanese is not listed: both use English.
        LocalisationManager.SetLanguage(SystemLanguage.German);
        Assert.Equal("EMPTY", label.text);
        LocalisationManager.SetLanguage(SystemLanguage.Danish);
        LocalisationManager.SetLanguage(SystemLanguage.Japanese);
        Assert.Equal("Upgrade", Text("panels", "buyUpgradeCharacterPanel", "titleUpgrade"));
    }

    [Fact]
    public void MissingNodeReturnsPathAndArraysGiveFirstOrRandomEntry()
    {
        TestWorld.Reset();
        LocalisationManager.SetLanguage(SystemLanguage.English);

        Assert.Equal("teamPlayers/nobody/name", Text("teamPlayers", "nobody", "name"));
        Assert.Equal("card/slotUnassigned/more", Text("card", "slotUnassigned", "more"));

        var ids = new List<string> { "panels", "resultPanel", "bodyWin" };
        var seen = new HashSet<string>();
        for (int i = 0; i < 40; i++)
        {
            Assert.Equal("Well played.", LocalisationManager.GetTextDataFromUI(ids));
            seen.Add(LocalisationManager.GetTextDataFromUI(ids, true));
        }
        Assert.Equal(new HashSet<string> { "Well played.", "A fine match." }, seen);
    }
}
