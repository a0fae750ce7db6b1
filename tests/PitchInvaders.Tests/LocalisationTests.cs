using System.Collections.Generic;
using PitchInvaders.Shared;
using PitchInvaders.UI.Panels.TeamSetup;
using SollaVik.Localisation;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace PitchInvaders.Tests
{
    public class LocalisationTests
    {
        private static string Text(params string[] nodeIds)
        {
            return LocalisationManager.GetTextDataFromUI(new List<string>(nodeIds));
        }

        [Fact]
        public void LanguageChangeRenamesOccupiedSlotAndFallsBackToDefault()
        {
            TestWorld.Reset();
            LocalisationManager.SetLanguage(SystemLanguage.English);

            var label = new GameObject("Name").AddComponent<TextMeshProUGUI>();
            var slot = TestGame.Make<TeamPlayerTargetSlot>("_lblCharacterName", label,
                "_background", new GameObject("Background").AddComponent<Image>(),
                "_bannerStamina", (RectTransform)new GameObject("Stamina").transform);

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

            // An inactive default is still the fallback.
            var settings = ScriptableObject.CreateInstance<LocalisationSettings>();
            settings.defaultLanguage = SystemLanguage.German;
            var german = new LanguageData(SystemLanguage.German);
            TestGame.SetField(settings, "_languageData", new List<LanguageData> { german });
            Assert.Same(german, settings.GetLanguageData(SystemLanguage.Japanese));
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
}
