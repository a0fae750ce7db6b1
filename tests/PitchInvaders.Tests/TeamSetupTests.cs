using System.Linq;
using PitchInvaders.GameInput;
using PitchInvaders.GameServer;
using PitchInvaders.Networking;
using PitchInvaders.Networking.Data;
using PitchInvaders.Shared;
using PitchInvaders.Shared.Data;
using static PitchInvaders.Shared.CoachCharacterEnum;
using static PitchInvaders.Shared.TeamPlayerCharacterEnum;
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
        private NetworkTransportLayer _transport;

        /// <summary>A new guest (squad GenericRookie, Rocket, Anchor; coach Mentor), these players in training, sees the panel.</summary>
        internal void ShowPanel(params string[] training)
        {
            _transport = TestGame.LogIn();
            NetworkUserData.SetUserDocument(new UserDocument(NetworkUserData.GetUserDocument()) { TrainingGPlayerId = training });
            new GameObject("Input").AddComponent<TouchInput>();
            _cards = Row<TeamSetupPlayerCard>(4, 1500);
            _coachCards = Row<TeamSetupCoachCard>(3, 1200);
            _slots = Row<TeamPlayerTargetSlot>(3, 300);
            _coachSlot = Make<CoachTargetSlot>(new Vector2(540, 600));
            _scroll = Make<DeckScrollRect>(Vector2.zero);
            var panelObject = new GameObject("TeamSetupPanel");
            panelObject.SetActive(false);
            _panel = panelObject.AddComponent<TeamSetupPanel>();
            foreach (var (name, value) in new (string, object)[] { ("_playerCards", _cards.ToList()), ("_coachCards", _coachCards.ToList()),
                ("_playerSlots", _slots), ("_coachSlot", _coachSlot), ("_draggableCard", Make<DraggableCard>(Vector2.zero)), ("_deckScrollRect", _scroll) })
            {
                TestGame.SetField(_panel, name, value);
            }
            panelObject.SetActive(true);
            _panel.Show();
        }

        /// <summary>Press, a frame per point, release; true when the deck froze meanwhile, then thawed.</summary>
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
            Vector2 from = ((Component)source).transform.position;
            Vector2 to = target == null ? new Vector2(540, 900) : target.transform.position;
            return Drag(source, from, (from + to) * 0.5f, to);
        }

        internal TeamSetupPlayerCard Card(TeamPlayerCharacterEnum id) => _cards.First(c => c.currentPlayerID == id);

        /// <summary>Server and client documents hold this setup.</summary>
        private static bool ServerHas(TeamPlayerCharacterEnum a, TeamPlayerCharacterEnum b, TeamPlayerCharacterEnum c, CoachCharacterEnum coach) => TestWorld.RunUntil(() =>
            new[] { UserStore.CurrentUser, NetworkUserData.GetUserDocument() }.All(user =>
                new[] { user.PlayerSlot0, user.PlayerSlot1, user.PlayerSlot2, user.CoachId }.SequenceEqual(new[] { (int)a, (int)b, (int)c, (int)coach })));

        [Fact]
        public void DragsPlaceSwapAndRemoveCharacters_AndTheServerFollows()
        {
            ShowPanel();
            int info = 0;
            Messenger.AddListener<CTriggerPlayerInfoPanel>(m => info++);

            // Lifted from a slot and dropped off all slots: leaves the squad.
            Assert.True(Drag(_slots[2], null));
            Assert.True(Card(Anchor).isEnabled);
            Assert.True(ServerHas(GenericRookie, Rocket, none, Mentor));

            // Deck onto an occupied slot: the occupant goes back to the deck.
            Assert.True(Drag(Card(Anchor), _slots[0]));
            Assert.False(Card(Anchor).isEnabled);
            Assert.True(Card(GenericRookie).isEnabled);
            Assert.True(ServerHas(Anchor, Rocket, none, Mentor));

            // Deck onto an empty slot, then slot onto slot: a swap.
            Drag(Card(GenericRookie), _slots[2]);
            Assert.True(ServerHas(Anchor, Rocket, GenericRookie, Mentor));
            Assert.True(Drag(_slots[0], _slots[1]));
            Assert.Same(Card(Rocket), _slots[0].currentPlayerCard);
            Assert.False(Card(GenericRookie).isEnabled);
            Assert.True(ServerHas(Rocket, Anchor, GenericRookie, Mentor));

            // The coach: lifted off, then dragged back in from the deck.
            TeamSetupCoachCard mentor = _coachCards.First(c => c.currentCoachID == Mentor);
            Drag(_coachSlot, null);
            Assert.True(mentor.isEnabled);
            Assert.True(ServerHas(Rocket, Anchor, GenericRookie, None));
            Assert.True(Drag(mentor, _coachSlot));
            Assert.False(mentor.isEnabled);
            Assert.True(ServerHas(Rocket, Anchor, GenericRookie, Mentor));
            Assert.Equal(0, info);

            // Two drops before the first answer: both sides end with the second; a third is saved.
            _transport.enabled = false;
            Drag(_slots[2], null);
            Drag(Card(GenericRookie), _slots[0]);
            _transport.enabled = true;
            Assert.True(ServerHas(GenericRookie, Anchor, none, Mentor));
            Drag(Card(Rocket), _slots[2]);
            Assert.True(ServerHas(GenericRookie, Anchor, Rocket, Mentor));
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
            Vector2 start = Card(Anchor).transform.position;

            // An enabled card starts a drag on press, yet a release in place is a tap.
            Drag(Card(Anchor), start, start + new Vector2(10, 10));
            Assert.Equal(1, info);

            // Out past the tolerance and back: a drag, so no panel.
            Drag(Card(Anchor), start, start + new Vector2(300, 0), start);
            Assert.Equal(1, info);

            // An unbought card is not dragged; its tap opens the buy panel.
            Drag(Card(Spark), start, start);
            Assert.Equal(1, buy);
            Assert.Same(_panel, source);
        }

        private static T[] Row<T>(int count, float y) where T : Component =>
            Enumerable.Range(0, count).Select(i => Make<T>(new Vector2(200 + 300 * i, y))).ToArray();

        /// <summary>A component filled as a prefab would be, a 200 x 200 rect at the position.</summary>
        private static T Make<T>(Vector2 position) where T : Component
        {
            T component = PanelTests.Make<T>();
            var rect = (RectTransform)component.transform;
            rect.anchoredPosition = position;
            rect.sizeDelta = new Vector2(200, 200);
            return component;
        }
    }
}
