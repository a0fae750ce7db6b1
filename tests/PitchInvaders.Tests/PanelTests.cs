/*
 * Drives UI panels and cards outside any scene: Make builds a component by reflection, filling its
 * serialized references with new objects, and F reads private fields by name so tests can check
 * labels, buttons and child objects. Panels are opened by Messenger trigger messages or static
 * calls, clicked with Click, and TestWorld is stepped where a server round trip or an animation
 * must finish. Tests that need a user begin with TestGame.LogIn; the rest reset the world and set
 * only the data they use.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using PitchInvaders.Game.Managers;
using PitchInvaders.GameServer;
using PitchInvaders.Networking.Data;
using PitchInvaders.Networking.REST;
using PitchInvaders.ScriptableObjects.Client;
using PitchInvaders.Shared;
using PitchInvaders.UI.Panels;
using PitchInvaders.UI.Panels.BuyUpgrade;
using PitchInvaders.UI.Panels.Card;
using PitchInvaders.UI.Panels.Shared;
using PitchInvaders.UI.Panels.TeamSetup;
using SollaVik;
using SollaVik.UI.Buttons;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static PitchInvaders.Tests.TestGame;

namespace PitchInvaders.Tests
{
    public class PanelTests
    {
        [Fact]
        public void BuyUpgradePanel_DeniedPurchaseAlerts_BuyAndUpgradeGoThrough_CloseReturnsToSource()
        {
            TestGame.LogIn();
            // Each panel starts hidden so the test sees which ones a trigger or a close brings up.
            var source = Hidden<MainMenuPanel>();
            var alert = Hidden<AlertPanel>();
            var panel = Hidden<BuyUpgradeCharacterPanel>();
            var buy = F<BuyButton>(panel, "_btnBuy");
            const TeamPlayerCharacterEnum spark = TeamPlayerCharacterEnum.Spark, rookie = TeamPlayerCharacterEnum.GenericRookie;
            // Opens the buy-or-upgrade panel for a home player, naming the main menu as the panel
            // to return to on close.
            Action<TeamPlayerCharacterEnum> open = id => Messenger.Dispatch(new CTriggerPlayerBuyUpgradePanel() { teamID = TeamsEnum.home, playerID = id, sourcePanel = source });

            open(spark);
            Assert.True(panel.gameObject.activeSelf);
            Assert.Equal(new[] { "Buy", "Makes chances out of nothing.", "300" }, Texts(panel, "_lblTitle", "_lblBody") .Append(F<TextMeshProUGUI>(buy, "_lblPrice").text));
            Assert.True(buy.isEnabled);

            // The server holds less than the client shows: the purchase is refused with an alert.
            UserStore.CreditCurrentUser(-400);
            Click(buy);
            Assert.True(TestWorld.RunUntil(() => alert.gameObject.activeSelf));
            Assert.Equal("Purchase denied!", F<TextMeshProUGUI>(alert, "_lblTitle").text);
            Click(F<BasicButton>(alert, "_btnClose"));
            Assert.False(alert.gameObject.activeSelf);

            UserStore.CreditCurrentUser(400);
            // The refresh brings the client back to 500; waiting on the button as well covers the
            // panel redrawing after the update.
            Messenger.Dispatch(new CNetworkRefreshUserData());
            Assert.True(TestWorld.RunUntil(() => NetworkUserData.GetCurrentSoftCurrency() == 500 && buy.isEnabled));
            Click(buy);
            Assert.True(TestWorld.RunUntil(() => NetworkStoreData.CheckIsItemOwned(spark)));
            // Once owned, the same panel switches to Upgrade with the button disabled.
            Assert.Equal("Upgrade", F<TextMeshProUGUI>(panel, "_lblTitle").text);
            Assert.False(buy.isEnabled);

            open(rookie);
            // Paying rookie's 100 leaves 200 - 100 = 100 and raises no alert.
            Assert.Equal("100", F<TextMeshProUGUI>(buy, "_lblPrice").text);
            Click(buy);
            Assert.True(TestWorld.RunUntil(() => NetworkUserData.GetPlayerLevel(rookie) == 2));
            Assert.Equal(100, UserStore.CurrentUser.SoftCurrency);
            Assert.False(alert.gameObject.activeSelf);

            // A maxed-out player hides the button; a coach opened next shows it again.
            Array.Find(NetworkUserData.GetUserDocument().Players, p => p.Character == rookie).Level = 3;
            open(rookie);
            Assert.False(buy.gameObject.activeSelf);
            Messenger.Dispatch(new CTriggerCoachBuyUpgradePanel() { teamID = TeamsEnum.home, coachID = CoachCharacterEnum.Mentor, sourcePanel = source });
            Assert.True(buy.gameObject.activeSelf);

            Click(F<BasicButton>(panel, "_btnClose"));
            Assert.False(panel.gameObject.activeSelf);
            // Closing shows again the source panel named in the trigger.
            Assert.True(source.gameObject.activeSelf);
        }

        [Fact]
        public void AbilityPages_OverviewDetailsCentredButtons_TapScrolls_SwipeSnaps()
        {
            TestWorld.Reset();
            // The card is filled from the server's rules without a login.
            GameRulesManager.SetGameRules(ServerRules.Data);
            var card = Make<PlayerFullInfoCard>();
            var sub = F<InformationSubPanel>(card, "_informationSubPanel");
            var scroll = F<InformationScrollRect>(sub, "_scrollView");
            // Pages are as wide as this viewport: page 2 sits at -2 × 1114 = -2228.
            scroll.GetComponent<RectTransform>().sizeDelta = new Vector2(1114, 500);
            var elements = F<List<AbilityOverviewElement>>(F<AbilityOverview>(sub, "_abilityOverview"), "_overviewElements");
            var details = F<List<AbilityDetails>>(sub, "_abilityDetailsElements");
            var buttons = F<List<InformationSubPanelPageButton>>(sub, "_pageButtons");
            // Indices of page buttons whose highlight is more than half opaque.
            Func<int[]> lit = () => buttons.Where(b => F<Image>(b, "_highlight").color.a > 0.5f).Select(b => buttons.IndexOf(b)).ToArray();

            // Anchor's second new ability is the one left out.
            card.SetData(TeamsEnum.home, TeamPlayerCharacterEnum.Anchor, 1, true, 0.5f);
            Assert.Equal(1, elements.Count(e => e.gameObject.activeSelf));
            card.SetData(TeamsEnum.home, TeamPlayerCharacterEnum.Spark, 1, true, 0.5f);
            Assert.Equal(new[] { "Lob", "Dash", "Tackle" }, details.Where(d => d.gameObject.activeSelf).Select(d => F<TextMeshProUGUI>(d, "_lblName").text));
            Assert.Equal(3, elements.Count(e => e.gameObject.activeSelf));
            // Four page buttons centred 50 apart: (i - 1.5) × 50 gives -75 for the first and 75
            // for the last.
            Assert.Equal(new float[] { -75, -25, 25, 75 }, buttons.Select(b => b.rectTransform.anchoredPosition.x));
            TestWorld.Frames(30);
            Assert.Equal(new[] { 0 }, lit());

            // Overview entry 1 opens page 1 + 1 = 2, page 0 being the overview; 90 frames let the
            // scroll settle.
            elements[1].OnPointerUp(new PointerEventData());
            TestWorld.Frames(90);
            // The third argument compares to 0 decimal places.
            Assert.Equal(-2228, scroll.content.anchoredPosition.x, 0);
            Assert.Equal(new[] { 2 }, lit());

            // A release that ends a swipe is no tap; the swipe snaps to the nearest page.
            scroll.OnBeginDrag(new PointerEventData());
            // This release comes between the drag's begin and end, so it opens no page.
            elements[0].OnPointerUp(new PointerEventData());
            // From -2228 the drag moves to -2928, about 2.63 pages, so it snaps to page 3 at -3 ×
            // 1114 = -3342.
            scroll.OnDrag(new PointerEventData() { delta = new Vector2(-700, 0) });
            scroll.OnEndDrag(new PointerEventData());
            TestWorld.Frames(90);
            Assert.Equal(-3342, scroll.content.anchoredPosition.x, 0);
            Assert.Equal(new[] { 3 }, lit());
        }

        [Fact]
        public void CharacterInfoPanel_OpensOnCardTapMessagesWithThatCharacter()
        {
            TestGame.LogIn();
            var panel = Hidden<CharacterInfoPanel>();
            var player = F<PlayerFullInfoCard>(panel, "_playerCard");
            var coach = F<CoachFullInfoCard>(panel, "_coachCard");

            Messenger.Dispatch(new CTriggerPlayerInfoPanel() { teamID = TeamsEnum.away, playerID = TeamPlayerCharacterEnum.Anchor });
            // Player and coach share one panel: each trigger shows its own card and hides the
            // other.
            Assert.True(panel.gameObject.activeSelf && player.gameObject.activeSelf && !coach.gameObject.activeSelf);
            Assert.Equal(new[] { "Anchor", "4/4" }, Texts(player, "_lblCharacterName", "_lblStamina"));
            Assert.Equal(TeamsEnum.away, player.teamID);

            Messenger.Dispatch(new CTriggerCoachInfoPanel() { teamID = TeamsEnum.home, coachID = CoachCharacterEnum.Mentor });
            Assert.True(coach.gameObject.activeSelf && !player.gameObject.activeSelf);
            Assert.Equal("Mentor", F<TextMeshProUGUI>(coach, "_lblCharacterName").text);
            Assert.Equal("Rally", F<TextMeshProUGUI>(F<AbilityDetails>(coach, "_abilityDetails"), "_lblName").text);

            Click(F<BasicButton>(panel, "_btnClose"));
            Assert.False(panel.gameObject.activeSelf);
        }

        [Fact]
        public void CardStates_BannersBlockersEnabledLevelAndStamina()
        {
            TestWorld.Reset();
            var card = Make<TeamSetupPlayerCard>();
            var level = F<LevelIndicator>(card, "_levelIndicator");
            // Summarises a card as banner, blocker, enabled flag and five digits, one per listed
            // banner or blocker object, 1 where active.
            Func<string> state = () => card.currentBannerType + "," + card.currentBlockerType + "," + card.isEnabled + ","
                + string.Join("", new[] { "_bannerBuy", "_bannerUpgrade", "_blockerInSquad", "_blockerTraining", "_blockerStaminaExhaustion" }.Select(n => F<GameObject>(card, n).activeSelf ? 1 : 0));

            // Not bought: Buy wins over full experience, no blocker, locked and disabled.
            card.SetData(TeamsEnum.home, TeamPlayerCharacterEnum.Spark, 1, false, 1f, new StaminaLevel(0, 2), true, true);
            Assert.Equal("Buy,None,False,10000", state());
            Assert.True(F<Image>(level, "_lockIcon").gameObject.activeSelf);
            Assert.False(F<GameObject>(card, "_staminaHolder").activeSelf);

            // Read together: with 0 stamina the blocker is Training when the seventh argument is
            // true and StaminaExhaustion when false; with 1 of 4 it is InSquad, and each leaves
            // the card disabled.
            card.SetData(TeamsEnum.home, TeamPlayerCharacterEnum.Rocket, 2, true, 1f, new StaminaLevel(0, 4), true, true);
            Assert.Equal("Upgrade,Training,False,01010", state());
            card.SetData(TeamsEnum.home, TeamPlayerCharacterEnum.GenericRookie, 2, true, 1f, new StaminaLevel(0, 4), false, true);
            Assert.Equal("None,StaminaExhaustion,False,00001", state());
            card.SetData(TeamsEnum.away, TeamPlayerCharacterEnum.Anchor, 3, true, 0.5f, new StaminaLevel(1, 4), false, true);
            Assert.Equal("None,InSquad,False,00100", state());
            // Leaving the squad removes the InSquad blocker and enables the card.
            card.ToggleInSquad(false);
            Assert.Equal("None,None,True,00000", state());

            Assert.Equal("3", F<TextMeshProUGUI>(level, "_label").text);
            // Progress 0.5 fills the mask to 50, half the 100 of the full coach badge below; 1 of
            // 4 stamina scales its fill to 0.25.
            Assert.Equal(50, F<RectTransform>(level, "_fillMask").sizeDelta.y);
            Assert.Equal(Resources.Load<TeamSettings>("Settings/TeamSettings").GetColourUI(TeamsEnum.away), F<Image>(level, "_fill").color);
            Assert.Equal(0.25f, F<RectTransform>(card, "_staminaFill").localScale.x);

            // Coaches: Training over InSquad; the top level (-1) shows a full badge and no banner.
            var coach = Make<TeamSetupCoachCard>();
            coach.SetData(TeamsEnum.home, CoachCharacterEnum.Mentor, 3, true, -1f, true, true);
            Assert.Equal(CardBannerTypes.None, coach.currentBannerType);
            Assert.Equal(CardBlockerTypes.Training, coach.currentBlockerType);
            Assert.Equal(100, F<RectTransform>(F<LevelIndicator>(coach, "_levelIndicator"), "_fillMask").sizeDelta.y);
            coach.ToggleInSquad(false);
            Assert.True(coach.isEnabled);

            // The team setup gives Training to a player its document lists in training.
            var setup = new TeamSetupTests();
            setup.ShowPanel("Rocket");
            Assert.Equal(CardBlockerTypes.Training, setup.Card(TeamPlayerCharacterEnum.Rocket).currentBlockerType);
        }

        [Fact]
        public void Alerts_QueueUntilAPanelShowsThem_OneAtATime()
        {
            TestWorld.Reset();
            // Alerts added before any panel exists wait in order; the first shows once the panel
            // is made.
            AlertPanel.AddAlert("A", "first", ErrorCode.Unknown, "Ok");
            AlertPanel.AddAlert("B", "second", ErrorCode.NotEnoughCurrency, "Fine");
            var alert = Make<AlertPanel>();
            Assert.Equal(new[] { "A", "first", "Ok" }, Texts(alert, "_lblTitle", "_lblBody", "_lblButton"));
            // One added while another shows joins the end; each close shows the next, and closing
            // the last hides the panel.
            AlertPanel.AddAlert("C", "third", ErrorCode.Unknown, "Ok");

            Click(F<BasicButton>(alert, "_btnClose"));
            Assert.Equal(new[] { "B", "second", "Fine" }, Texts(alert, "_lblTitle", "_lblBody", "_lblButton"));
            Click(F<BasicButton>(alert, "_btnClose"));
            Assert.Equal("C", F<TextMeshProUGUI>(alert, "_lblTitle").text);
            Click(F<BasicButton>(alert, "_btnClose"));
            Assert.False(alert.gameObject.activeSelf);
        }

        /// <summary>
        /// Texts of the named label fields, in the order given.
        /// </summary>
        private static IEnumerable<string> Texts(object target, params string[] labels) => labels.Select(n => F<TextMeshProUGUI>(target, n).text);

        private static T Hidden<T>() where T : BasePanel
        {
            T panel = Make<T>();
            // Hide comes after Make has activated the panel, so its wake-up code has run by then.
            panel.Hide();
            return panel;
        }

        internal static T Make<T>() where T : Component => (T)Make(typeof(T));

        /// <summary>
        /// A component on an inactive object whose empty reference fields get fresh parts (lists
        /// four, settings from Resources), activated once filled, as a prefab would wake.
        /// </summary>
        private static Component Make(Type type)
        {
            // The object starts inactive so Awake and OnEnable wait until SetActive(true) at the
            // end, when every reference is filled.
            var go = new GameObject(type.Name);
            go.SetActive(false);
            Component component = go.AddComponent(type);
            // Fields are read one class level at a time up to MonoBehaviour, so private serialized
            // fields of base classes are filled too.
            for (Type t = type; t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly))
                {
                    Type ft = f.FieldType;
                    // Only fields Unity would serialize count: public ones or those marked
                    // SerializeField.
                    if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    // Set references are kept; an empty list counts as unset and is replaced.
                    if (f.GetValue(component) != null && !(f.GetValue(component) is IList list && list.Count == 0)) continue;
                    if (ft == typeof(GameObject)) f.SetValue(component, new GameObject(f.Name));
                    else if (typeof(Transform).IsAssignableFrom(ft)) f.SetValue(component, new GameObject(f.Name).transform);
                    else if (typeof(ScriptableObject).IsAssignableFrom(ft)) f.SetValue(component, Resources.Load("Settings/" + ft.Name, ft) ?? ScriptableObject.CreateInstance(ft));
                    else if (typeof(Component).IsAssignableFrom(ft)) f.SetValue(component, Make(ft));
                    else if (ft.IsGenericType && typeof(Component).IsAssignableFrom(ft.GetGenericArguments()[0]))
                    {
                        var items = (IList)Activator.CreateInstance(ft);
                        for (int i = 0; i < 4; i++) items.Add(Make(ft.GetGenericArguments()[0]));
                        f.SetValue(component, items);
                    }
                }
            }
            go.SetActive(true);
            return component;
        }

        private static T F<T>(object target, string name)
        {
            // A private field is found only on the class declaring it, so each base type is
            // searched in turn.
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
                if (f != null) return (T)f.GetValue(target);
            }
            // An unknown name fails with that name as the message.
            throw new ArgumentException(name);
        }
    }
}
