/*
 * Exercises the client networking layer against a test game server: each test logs in, sends
 * request messages through Messenger or a debug panel, and steps TestWorld until the reply or the
 * changed state shows up. Two copies of the user are compared throughout: the client document read
 * through NetworkUserData and the server record in UserStore. A test can change one side directly
 * and check that the other follows only after a save or refresh. Wait, Listen and Save wrap the
 * dispatch-then-step pattern the tests repeat.
 */
using System;
using System.IO;
using Facebook.Unity;
using Firebase.Auth;
using PitchInvaders.Game.Managers;
using PitchInvaders.GameServer;
using PitchInvaders.Networking.Data;
using PitchInvaders.Networking.REST;
using PitchInvaders.Shared;
using PitchInvaders.Shared.Data;
using SollaVik;
using UnityEngine;
using Xunit;

namespace PitchInvaders.Tests
{
    public class NetworkingTests
    {
        /// <summary>
        /// Read again on each use, so after a save or refresh it yields the document the client
        /// holds now, not one seen earlier.
        /// </summary>
        private static UserDocument Doc => NetworkUserData.GetUserDocument();

        /// <summary>
        /// Fails the test if RunUntil gives up first; latest is called again afterwards because the
        /// value is only set during the stepped updates.
        /// </summary>
        private static T Wait<T>(Func<T> latest) where T : Message
        {
            Assert.True(TestWorld.RunUntil(() => latest() != null));
            return latest();
        }

        /// <summary>
        /// The listener is registered before send runs, so a reply dispatched inside send is caught
        /// as well as one arriving in a later step; got keeps the newest message of type T.
        /// </summary>
        private static T Listen<T>(Action send) where T : Message
        {
            T got = null;
            Messenger.AddListener<T>(m => got = m);
            send();
            return Wait(() => got);
        }

        /// <summary>
        /// A copy is edited, so the held document stays as it was until the server accepts; the
        /// wait ends once the held document is that saved copy.
        /// </summary>
        private static void Save(Action<UserDocument> change)
        {
            var doc = new UserDocument(Doc);
            change(doc);
            Messenger.Dispatch(new CNetworkSaveUserData() { userDocument = doc });
            Assert.True(TestWorld.RunUntil(() => Doc == doc));
        }

        [Fact]
        public void Login_StoresUserAndStore_SameTokenOnce_NewTokenAgain_ProfileSaved()
        {
            TestGame.LogIn();
            Assert.True(NetworkUserData.isLoggedIn);
            // A fresh login has three players, owns the one in slot 0 and not Spark, which costs
            // 300 soft coins.
            Assert.Equal(3, Doc.Players.Length);
            Assert.True(NetworkStoreData.CheckIsItemOwned((TeamPlayerCharacterEnum)Doc.PlayerSlot0));
            Assert.False(NetworkStoreData.CheckIsItemOwned(TeamPlayerCharacterEnum.Spark));
            Assert.Equal(300, NetworkStoreData.GetSoftCurrencyPrice(TeamPlayerCharacterEnum.Spark));

            int logins = 0;
            Messenger.AddListener<NNetworkUserLoggedIn>(m => logins++);
            // Signing in again with the same token only refreshes the profile: the Facebook name
            // and picture reach both documents, yet no login message is sent.
            FB.LogIn("Ann", "http://127.0.0.1/ann.png");
            FirebaseAuth.SignIn(FirebaseAuth.IdToken);
            Assert.True(TestWorld.RunUntil(() => Doc.UserName == "Ann"));
            Assert.Equal("http://127.0.0.1/ann.png", UserStore.CurrentUser.ProfileImageUrl);
            Assert.Equal(0, logins);

            string oldUser = Doc.UserId;
            // A new token is a different account, so exactly one login message follows and the
            // user id changes.
            FirebaseAuth.SignIn(Guid.NewGuid().ToString());
            Assert.True(TestWorld.RunUntil(() => logins == 1 && Doc.UserId != oldUser));
        }

        [Fact]
        public void GameRules_WaitForInternet_ThenSetAndAnnounced()
        {
            TestGame.LogIn();
            // With no rules and no reachability when the network is created, the rules fetch waits
            // and the bounded run of 60 ends with no update.
            GameRulesManager.rules = null;
            Application.internetReachability = NetworkReachability.NotReachable;
            NGameRulesUpdated got = null;
            Messenger.AddListener<NGameRulesUpdated>(m => got = m);
            TestGame.CreateNetwork(RestGameServer.Start());
            Assert.False(TestWorld.RunUntil(() => got != null, 60));

            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            Wait(() => got);
            Assert.Equal("matchBonus", GameRulesManager.rules.adRulesData.adFormats[0].name);
            Assert.Equal(ServerRules.Data.matchRulesData.goalBonus, GameRulesManager.rules.matchRulesData.goalBonus);
        }

        [Fact]
        public void SaveAndRefresh_AppliedAfterServerAccepts_NullRefused()
        {
            TestGame.LogIn();
            var doc = new UserDocument(Doc) { UserName = "Saved" };
            // Straight after the dispatch the client still has the old name; it switches only once
            // the server has stored the save.
            Messenger.Dispatch(new CNetworkSaveUserData() { userDocument = doc });
            Assert.NotEqual("Saved", Doc.UserName);
            Assert.True(TestWorld.RunUntil(() => Doc.UserName == "Saved"));
            Assert.Equal("Saved", UserStore.CurrentUser.UserName);

            // Crediting the server record leaves the client at 500; the refresh pulls the server
            // value, so 500 + 50 = 550.
            UserStore.CreditCurrentUser(50);
            Listen<NNetworkUserDocumentUpdate>(() => Messenger.Dispatch(new CNetworkRefreshUserData()));
            Assert.Equal(550, Doc.SoftCurrency);

            // A save with no document is refused and only logged; the console is restored before
            // the assertion, so a failing check leaves output going to the usual writer.
            var log = new StringWriter();
            TextWriter console = Console.Out;
            Console.SetOut(log);
            Messenger.Dispatch(new CNetworkSaveUserData());
            Console.SetOut(console);
            Assert.Contains("null", log.ToString());
        }

        [Fact]
        public void TeamSetupValidation_FullOwnedSquadOnly()
        {
            TestGame.LogIn();
            Assert.True(Listen<NNetworkTeamSetupValidated>(() => Messenger.Dispatch(new CNetworkCheckForValidTeamSetup())).isValid);

            // Putting unowned Spark in slot 2 makes the same check fail.
            Save(d => d.PlayerSlot2 = (int)TeamPlayerCharacterEnum.Spark);
            Assert.False(Listen<NNetworkTeamSetupValidated>(() => Messenger.Dispatch(new CNetworkCheckForValidTeamSetup())).isValid);
        }

        [Fact]
        public void Upgrade_NeedsOwnershipFullExperienceAndCoins()
        {
            TestGame.LogIn();
            var rookie = new CNetworkUpgradePlayer() { playerID = TeamPlayerCharacterEnum.GenericRookie };
            // The first rookie upgrade costs 100, taking 500 to 400, raises the level to 2 and
            // resets experience to 0.
            Assert.True(Listen<NNetworkUpgradedPlayerComplete>(() => Messenger.Dispatch(rookie)).isOk);
            Assert.True(TestWorld.RunUntil(() => NetworkUserData.GetPlayerLevel(rookie.playerID) == 2));
            Assert.Equal(400, Doc.SoftCurrency);
            Assert.Equal(0, NetworkUserData.GetPlayerExperience(rookie.playerID));

            // Experience no longer full, a character not owned, the last level, too few coins: all refused.
            Assert.False(Listen<NNetworkUpgradedPlayerComplete>(() => Messenger.Dispatch(rookie)).isOk);
            // Experience 1 is enough for the next upgrade, which reaches level 3, where experience
            // reads -1.
            Save(d => d.Players[0].Experience = 1);
            Assert.True(Listen<NNetworkUpgradedPlayerComplete>(() => Messenger.Dispatch(rookie)).isOk);
            Assert.True(TestWorld.RunUntil(() => NetworkUserData.GetPlayerLevel(rookie.playerID) == 3));
            Assert.Equal(-1, NetworkUserData.GetPlayerExperience(rookie.playerID));
            Save(d => d.Players[0].Experience = 1);
            Assert.False(Listen<NNetworkUpgradedPlayerComplete>(() => Messenger.Dispatch(rookie)).isOk);
            var spark = new CNetworkUpgradePlayer() { playerID = TeamPlayerCharacterEnum.Spark };
            Assert.False(Listen<NNetworkUpgradedPlayerComplete>(() => Messenger.Dispatch(spark)).isOk);
            var coach = new CNetworkUpgradeCoach() { coachID = (CoachCharacterEnum)Doc.CoachId };
            // The coach upgrade costs 150: refused with 100 coins, accepted with 150, leaving 0.
            Save(d => { d.Coaches[0].Experience = 1; d.SoftCurrency = 100; });
            Assert.False(Listen<NNetworkUpgradedCoachComplete>(() => Messenger.Dispatch(coach)).isOk);

            Save(d => d.SoftCurrency = 150);
            Assert.True(Listen<NNetworkUpgradedCoachComplete>(() => Messenger.Dispatch(coach)).isOk);
            Assert.True(TestWorld.RunUntil(() => NetworkUserData.GetCoachLevel(coach.coachID) == 2));
            Assert.Equal(0, Doc.SoftCurrency);
        }

        [Fact]
        public void DebugStorePanel_RefusesMissingAndUnknownIds_SoftBuys_HardRefused()
        {
            TestGame.LogIn();
            var panel = new GameObject("Store").AddComponent<DebugItemStorePanel>();
            panel.LoadAllStoreItems();
            int results = 0;
            Messenger.AddListener<NNetworkPurchaseComplete>(m => results++);
            // Empty and unknown ids send no purchase message, by soft or hard currency alike.
            foreach (string id in new[] { "", "Nope" })
            {
                panel.ItemIdToPurchase = id;
                panel.PurchaseItemSoft();
                panel.PurchaseItemHard();
            }
            Assert.False(TestWorld.RunUntil(() => results > 0, 60));

            panel.ItemIdToPurchase = "Spark";
            Assert.True(Listen<NNetworkPurchaseComplete>(panel.PurchaseItemSoft).isOk);
            Assert.True(TestWorld.RunUntil(() => NetworkStoreData.CheckIsItemOwned(TeamPlayerCharacterEnum.Spark)));
            // Spark's 300 is taken from 500, leaving 200.
            Assert.Equal(200, Doc.SoftCurrency);

            // An owned item is refused and costs nothing.
            panel.ItemIdToPurchase = "Rocket";
            Assert.False(Listen<NNetworkPurchaseComplete>(panel.PurchaseItemSoft).isOk);
            // The server record is checked too: coins stay at 200 and Rocket is not added twice.
            Assert.Equal(200, UserStore.CurrentUser.SoftCurrency);
            Assert.Single(UserStore.CurrentUser.Players, p => p.Character == TeamPlayerCharacterEnum.Rocket);

            panel.ItemIdToPurchase = "Drillmaster";
            Assert.False(Listen<NNetworkPurchaseComplete>(panel.PurchaseItemHard).isOk);
            Assert.DoesNotContain("Drillmaster", UserStore.CurrentUser.Items);
        }

        [Fact]
        public void DebugUserPanel_MirrorsServerDocument_SavesEdits()
        {
            TestGame.LogIn();
            var panel = new GameObject("User").AddComponent<DebugUserPanel>();
            Listen<NNetworkUserDocumentUpdate>(() => Messenger.Dispatch(new CNetworkRefreshUserData()));
            Assert.Equal(Doc.UserId, panel.UserId);

            // Edited panel fields go out as a save and reach both the client document and the
            // server record.
            panel.SoftCurrency = 999;
            panel.UpdateValuesToServer();
            Assert.True(TestWorld.RunUntil(() => Doc.SoftCurrency == 999));
            Assert.Equal(999, UserStore.CurrentUser.SoftCurrency);
        }

        [Fact]
        public void DebugTeamSetupPanel_LoadsSavesAndFollowsServer()
        {
            TestGame.LogIn();
            var panel = new GameObject("Team").AddComponent<DebugTeamSetupPanel>();
            panel.LoadTeamSetup();
            Assert.Equal(Doc.PlayerSlot0, panel.PlayerSlot0);

            // Slot value 0 saved through the panel must appear on server and client.
            panel.PlayerSlot1 = 0;
            panel.SaveTeamSetup();
            Assert.True(TestWorld.RunUntil(() => UserStore.CurrentUser.PlayerSlot1 == 0 && Doc.PlayerSlot1 == 0));

            // A server document replaces local panel edits: after the save the panel shows the new
            // coach id and the document's formation, not "edited".
            panel.FormationId = "edited";
            Save(d => d.CoachId = 0);
            Assert.Equal(0, panel.CoachId);
            Assert.Equal(Doc.FormationId, panel.FormationId);
        }
    }
}
