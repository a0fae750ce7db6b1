using System;
using System.Linq;
using System.Reflection;
using PitchInvaders.GameInput;
using PitchInvaders.GameServer;
using PitchInvaders.Shared;
using PitchInvaders.UI.Panels;
using PitchInvaders.UI.Panels.TeamSetup;
using SollaVik;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace PitchInvaders.Tests
{
    public class TeamSetupTests
    {
        private TeamSetupPanel _panel;
        private TeamSetupPlayerCard[] _cards;
        private TeamSetupCoachCard[] _coachCards;
        private TeamPlayerTargetSlot[] _slots;
        private CoachTargetSlot _coachSlot;
        private DeckScrollRect _scroll;

        /// <summary>Logs a guest in (squad GenericRookie, Rocket, Anchor; coach Mentor) and shows the panel.</summary>
        private void ShowPanel()
        {
            TestGame.LogIn();
            new GameObject("Input").AddComponent<TouchInput>();
            _cards = Enumerable.Range(0, 4).Select(i => Make<TeamSetupPlayerCard>(new Vector2(100 + 200 * i, 1500))).ToArray();
            _coachCards = Enumerable.Range(0, 3).Select(i => Make<TeamSetupCoachCard>(new Vector2(100 + 200 * i, 1200))).ToArray();
            _slots = Enumerable.Range(0, 3).Select(i => Make<TeamPlayerTargetSlot>(new Vector2(200 + 340 * i, 300))).ToArray();
            _coachSlot = Make<CoachTargetSlot>(new Vector2(540, 600));
            _scroll = Make<DeckScrollRect>(Vector2.zero);
            var panelObject = new GameObject("TeamSetupPanel");
            panelObject.SetActive(false);
            _panel = panelObject.AddComponent<TeamSetupPanel>();
            Set(_panel, "_playerCards", _cards.ToList());
            Set(_panel, "_coachCards", _coachCards.ToList());
            Set(_panel, "_playerSlots", _slots);
            Set(_panel, "_coachSlot", _coachSlot);
            Set(_panel, "_draggableCard", Make<DraggableCard>(Vector2.zero));
            Set(_panel, "_deckScrollRect", _scroll);
            panelObject.SetActive(true);
            _panel.Show();
        }

        /// <summary>Press on the handler, three frames of pointer movement, release; true when the deck was frozen meanwhile.</summary>
        private bool Drag(IPointerDownHandler source, Vector2 from, params Vector2[] path)
        {
            Input.mousePosition = from;
            Input.SetMouseButton(true);
            source.OnPointerDown(new PointerEventData() { position = from });
            bool frozen = true;
            foreach (Vector2 point in path)
            {
                Input.mousePosition = point;
                TestWorld.Frames(1);
                frozen &= !_scroll.isScrollActive;
            }
            Input.SetMouseButton(false);
            TestWorld.Frames(1);
            return frozen && _scroll.isScrollActive;
        }

        private bool Drag(IPointerDownHandler source, Component target)
        {
            Vector2 from = source is Component c ? (Vector2)c.transform.position : Vector2.zero;
            Vector2 to = target == null ? new Vector2(540, 900) : (Vector2)target.transform.position;
            return Drag(source, from, (from + to) * 0.5f, to);
        }

        private TeamSetupPlayerCard Card(TeamPlayerCharacterEnum id) => _cards.First(c => c.currentPlayerID == id);

        private static bool ServerHas(params int[] setup) => TestWorld.RunUntil(() =>
        {
            var user = UserStore.CurrentUser;
            return new[] { user.PlayerSlot0, user.PlayerSlot1, user.PlayerSlot2, user.CoachId }.SequenceEqual(setup);
        });

        [Fact]
        public void DragsPlaceSwapAndRemoveCharacters_AndTheServerFollows()
        {
            ShowPanel();
            const TeamPlayerCharacterEnum rookie = TeamPlayerCharacterEnum.GenericRookie, rocket = TeamPlayerCharacterEnum.Rocket, anchor = TeamPlayerCharacterEnum.Anchor;
            int info = 0;
            Messenger.AddListener<CTriggerPlayerInfoPanel>(m => info++);

            // Lifted from a slot and dropped off all slots: leaves the squad.
            Assert.True(Drag(_slots[2], null));
            Assert.Equal(TeamPlayerCharacterEnum.none, _slots[2].currentPlayerID);
            Assert.True(Card(anchor).isEnabled);
            Assert.True(ServerHas((int)rookie, (int)rocket, 0, (int)CoachCharacterEnum.Mentor));

            // From the deck onto an occupied slot: the occupant goes back to the deck.
            Assert.True(Drag(Card(anchor), _slots[0]));
            Assert.Equal(anchor, _slots[0].currentPlayerID);
            Assert.False(Card(anchor).isEnabled);
            Assert.True(Card(rookie).isEnabled);
            Assert.True(ServerHas((int)anchor, (int)rocket, 0, (int)CoachCharacterEnum.Mentor));

            // From the deck onto an empty slot, then slot onto slot: the two swap.
            Drag(Card(rookie), _slots[2]);
            Assert.True(Drag(_slots[0], _slots[1]));
            Assert.Equal(new[] { rocket, anchor, rookie }, _slots.Select(s => s.currentPlayerID));
            Assert.Same(Card(rocket), _slots[0].currentPlayerCard);
            Assert.False(Card(rookie).isEnabled);
            Assert.True(ServerHas((int)rocket, (int)anchor, (int)rookie, (int)CoachCharacterEnum.Mentor));

            // The coach: lifted off, then dragged back in from the deck.
            TeamSetupCoachCard mentor = _coachCards.First(c => c.currentCoachID == CoachCharacterEnum.Mentor);
            string saved = "none"; Messenger.AddListener<PitchInvaders.Networking.Data.CNetworkSaveUserData>(m => saved = "" + m.userDocument.CoachId);
            Drag(_coachSlot, null);
            Assert.Equal(CoachCharacterEnum.None, _coachSlot.currentCoachID);
            Assert.True(mentor.isEnabled);
            var u = UserStore.CurrentUser; TestWorld.Frames(30); u = UserStore.CurrentUser; Assert.Equal("", $"DBG {saved} {u.PlayerSlot0} {u.PlayerSlot1} {u.PlayerSlot2} {u.CoachId}");
            Assert.True(ServerHas((int)rocket, (int)anchor, (int)rookie, 0));
            Assert.True(Drag(mentor, _coachSlot));
            Assert.Equal(CoachCharacterEnum.Mentor, _coachSlot.currentCoachID);
            Assert.False(mentor.isEnabled);
            Assert.True(ServerHas((int)rocket, (int)anchor, (int)rookie, (int)CoachCharacterEnum.Mentor));
            Assert.Equal(0, info);
        }

        [Fact]
        public void ShortPressOpensAPanel_ButADragBackToItsStartDoesNot()
        {
            ShowPanel();
            int info = 0, buy = 0;
            BasePanel source = null;
            Messenger.AddListener<CTriggerPlayerInfoPanel>(m => info++);
            Messenger.AddListener<CTriggerPlayerBuyUpgradePanel>(m => { buy++; source = m.sourcePanel; });
            Drag(_slots[2], null);
            TeamSetupPlayerCard anchor = Card(TeamPlayerCharacterEnum.Anchor);
            Vector2 start = anchor.transform.position;

            // An enabled card starts a drag on press, yet a release in place is a tap.
            Drag(anchor, start, start + new Vector2(10, 10));
            Assert.Equal(1, info);
            Assert.True(_scroll.isScrollActive);

            // Out past the tolerance and back: a drag, so no panel.
            Drag(anchor, start, start + new Vector2(300, 0), start);
            Assert.Equal(1, info);

            // An unbought card cannot be dragged but its tap opens the buy panel.
            Drag(Card(TeamPlayerCharacterEnum.Spark), start, start);
            Assert.Equal(1, buy);
            Assert.Same(_panel, source);
        }

        /// <summary>A component on its own object, inactive until every reference field holds a fresh object, as a prefab would.</summary>
        private static T Make<T>(Vector2 position) where T : Component
        {
            var go = new GameObject(typeof(T).Name);
            go.SetActive(false);
            ((RectTransform)go.transform).anchoredPosition = position;
            ((RectTransform)go.transform).sizeDelta = new Vector2(200, 200);
            var component = go.AddComponent<T>();
            Fill(component);
            go.SetActive(true);
            return component;
        }

        private static void Fill(object target)
        {
            for (Type t = target.GetType(); t.Assembly == typeof(TeamSetupPanel).Assembly; t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly))
                {
                    if (f.GetValue(target) != null || !(f.IsPublic || f.IsDefined(typeof(SerializeField)))) continue;
                    if (f.FieldType == typeof(GameObject)) f.SetValue(target, new GameObject(f.Name));
                    else if (typeof(ScriptableObject).IsAssignableFrom(f.FieldType)) f.SetValue(target, ScriptableObject.CreateInstance(f.FieldType));
                    else if (typeof(Component).IsAssignableFrom(f.FieldType))
                    {
                        Component part = new GameObject(f.Name).AddComponent(f.FieldType);
                        Fill(part);
                        f.SetValue(target, part);
                    }
                }
            }
        }

        private static void Set(object target, string name, object value) => TestGame.SetField(target, name, value);
    }
}
