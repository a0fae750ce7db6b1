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
using SollaVik.UI.Buttons;
using UnityEngine;
using UnityEngine.EventSystems;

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

        /// <summary>Adds T to a new object, its fields (name, value pairs) set before it wakes.</summary>
        public static T Make<T>(params object[] fields) where T : Component
        {
            var go = new GameObject(typeof(T).Name);
            go.SetActive(false);
            T c = go.AddComponent<T>();
            for (int i = 0; i < fields.Length; i += 2) SetField(c, (string)fields[i], fields[i + 1]);
            go.SetActive(true);
            return c;
        }

        /// <summary>Clicks the button as the event system would and runs frames past its delay.</summary>
        public static void Click(BasicButton button)
        {
            button.OnPointerClick(new PointerEventData());
            TestWorld.Frames(10);
        }

        public static void SetField(object target, string name, object value)
        {
            target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .SetValue(target, value);
        }
    }
}
