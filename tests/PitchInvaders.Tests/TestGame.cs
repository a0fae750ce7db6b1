using System;
using System.Reflection;
using Facebook.Unity;
using Firebase.Auth;
using PitchInvaders.Game.Managers;
using PitchInvaders.GameServer;
using PitchInvaders.Networking;
using PitchInvaders.Networking.Data;
using PitchInvaders.Networking.REST;
using PitchInvaders.ServerREST;
using PitchInvaders.Shared.Data;
using UnityEngine;

namespace PitchInvaders.Tests
{
    /// <summary>
    /// Logs a new guest user in through the game's own networking, as the start scene does.
    /// </summary>
    public static class TestGame
    {
        /// <summary>
        /// Starts the server stand-in (once per run), resets the world, creates the transport and the
        /// network managers, signs in with a fresh token and runs frames until the user document, the
        /// game rules and the store list are in.
        /// </summary>
        public static NetworkTransportLayer LogIn()
        {
            string url = RestGameServer.Start();
            TestWorld.Reset();
            FirebaseAuth.Reset();
            FB.LogIn(null, null);
            NetworkUserData.SetNameAndProfileImage(null, null);

            NetworkTransportLayer transport = CreateNetwork(url);

            UserDocument oldDocument = NetworkUserData.GetUserDocument();
            GameRulesData oldRules = GameRulesManager.rules;
            FirebaseAuth.SignIn(Guid.NewGuid().ToString());

            bool isIn = TestWorld.RunUntil(() => NetworkUserData.GetUserDocument() != oldDocument
                                                 && GameRulesManager.rules != oldRules
                                                 && ItemStoreServer.instance.GetStoreItems().Count > 0);
            if (!isIn)
            {
                throw new InvalidOperationException("TestGame.LogIn: the login did not complete");
            }

            return transport;
        }

        /// <summary>
        /// The objects of the start scene: a transport with serverUrl set, listing the login manager
        /// and the two REST servers it initialises on Start.
        /// </summary>
        public static NetworkTransportLayer CreateNetwork(string url)
        {
            var go = new GameObject("Network");
            NetworkBaseManager[] managers = { go.AddComponent<NetworkLoginManager>(), go.AddComponent<LoginServer>(), go.AddComponent<ItemStoreServer>() };
            var transport = go.AddComponent<NetworkTransportLayer>();
            SetField(transport, "serverUrl", url);
            SetField(transport, "_networkManagers", managers);
            return transport;
        }

        public static void SetField(object target, string name, object value)
        {
            target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .SetValue(target, value);
        }
    }
}
