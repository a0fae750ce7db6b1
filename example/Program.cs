/*
 * Runs the game's start scene outside the editor and exits 0 once a local match reaches its result
 * panel, or 1 if it never does. It starts a REST game server, then builds the network, HUD and
 * panel objects through Create and SetFields, which set serialized fields by reflection while each
 * object is still inactive. It then steps fixed frames. Once sign-in has produced a user document
 * and the server's rules have arrived, it dispatches CStartLocalGame a single time, and the local
 * match server with its two AI behaviours plays the match.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using Firebase.Auth;
using PitchInvaders.Ads;
using PitchInvaders.Game.Managers;
using PitchInvaders.GameServer;
using PitchInvaders.Networking;
using PitchInvaders.Networking.Data;
using PitchInvaders.Networking.REST;
using PitchInvaders.ScriptableObjects.Client;
using PitchInvaders.ScriptableObjects.GameRules;
using PitchInvaders.ServerREST;
using PitchInvaders.Transport;
using PitchInvaders.UI.HUD;
using PitchInvaders.UI.Panels;
using SollaVik;
using SollaVik.UI.Buttons;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace PitchInvaders.Example
{
    /// <summary>
    /// The start. Does the engine's part for the game's start scene: starts the game server
    /// stand-in, builds the scene's objects with their serialized fields, signs in through the
    /// sign-in stand-in and runs frames until a local match has reached its result panel.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Each RunFrame advances the game by one sixtieth of a second.
        /// </summary>
        private const float FrameTime = 1f / 60f;
        /// <summary>
        /// At FrameTime, 20000 frames are about 333 seconds of game time (20000 / 60 ≈ 333.3)
        /// before the run counts as failed.
        /// </summary>
        private const int MaxFrames = 20000;

        public static int Main()
        {
            // The transport layer appends each command name to this URL, so it needs the trailing
            // '/' the transport expects.
            string serverUrl = RestGameServer.Start();

            // Start scene
            TeamSettings teamSettings = Resources.Load<TeamSettings>("Settings/TeamSettings");
            BuildNetwork(serverUrl);
            new GameObject("AdController").AddComponent<AdController>();
            BuildHud(teamSettings);
            ResultLocalPanel resultPanel = BuildResultPanel(teamSettings);

            // The local match server and an AI on each side
            var rulesSettings = ScriptableObject.CreateInstance<GameRulesSettings>();
            // The match server reads its rules from a ScriptableObject built in code rather than
            // from a loaded asset.
            rulesSettings.data = ServerRules.Data;
            var server = Create<LocalGameServer>("LocalGameServer", null, "gameRulesSettings", rulesSettings);
            Create<AIPlayerMonoBehaviour>("AIHome", null, "server", server, "isHomeTeam", true);
            Create<AIPlayerMonoBehaviour>("AIAway", null, "server", server, "isHomeTeam", false);

            // One frame runs before sign-in so that behaviours' Start methods have had their turn
            // first; the transport layer's Start is where the network managers get initialised.
            EngineHost.RunFrame(FrameTime);
            // Signing in with a new Guid string gives every run a fresh user id.
            FirebaseAuth.SignIn(Guid.NewGuid().ToString());

            // This keeps CStartLocalGame to a single dispatch even though the start conditions
            // stay true on later frames.
            bool isGameStarted = false;
            for (int frame = 0; frame < MaxFrames; frame++)
            {
                EngineHost.RunFrame(FrameTime);
                // HTTP answers arrive on other threads and wait in the transport's queue until its
                // Update runs, so the loop sleeps rather than spinning.
                Thread.Sleep(1);

                // GameRulesManager.rules stays null until the server's rules arrive, and the user
                // document stays null until the first one is set, so both are checked as well as
                // the login flag.
                if (!isGameStarted && NetworkUserData.isLoggedIn && NetworkUserData.GetUserDocument() != null && GameRulesManager.rules != null)
                {
                    isGameStarted = true;
                    Debug.Log("Start: logged in as " + NetworkUserData.GetUserDocument().UserId + ", rules loaded, starting a local game");
                    // ClientGameState's mutator for this message marks the match as local and
                    // clears the turn data, provided the HUD has already woken and registered it.
                    Messenger.Dispatch(new CStartLocalGame());
                }

                // The logged frame number is the zero-based loop index.
                if (resultPanel.gameObject.activeSelf)
                {
                    Debug.Log("Start: result panel shown after " + frame + " frames, reward " + resultPanel.reward);
                    return 0;
                }
            }

            Debug.LogError("Start: the match did not reach its result panel");
            return 1;
        }

        private static void BuildNetwork(string serverUrl)
        {
            var go = new GameObject("Network");
            // The object stays inactive while fields are set, so the transport's serverUrl and
            // manager list are in place before it wakes; its Start then initialises the managers
            // in array order.
            go.SetActive(false);
            NetworkBaseManager[] managers =
            {
                go.AddComponent<NetworkLoginManager>(), go.AddComponent<LoginServer>(), go.AddComponent<ItemStoreServer>()
            };
            var transport = go.AddComponent<NetworkTransportLayer>();
            SetFields(transport, "serverUrl", serverUrl, "_networkManagers", managers);
            go.SetActive(true);
        }

        private static void BuildHud(TeamSettings teamSettings)
        {
            var hud = Create<HUDPanel>("HUD", null);
            Transform parent = hud.transform;
            // The fallback profile sprite is a 1x1 texture at 100 pixels per unit.
            var fallbackImage = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero, 100);
            Create<ManaMenu>("ManaMenu", parent,
                "_currentTeamManaIcon", Create<Image>("ManaIcon", parent),
                "_currentTeamManaLabel", Create<TextMeshProUGUI>("ManaLabel", parent),
                "_oppositeTeamManaIcon", Create<Image>("OppositeManaIcon", parent),
                "_oppositeTeamManaLabel", Create<TextMeshProUGUI>("OppositeManaLabel", parent),
                "_oppositeTeamCoachBackground", Create<Image>("OppositeCoachBackground", parent),
                "_oppositeTeamProfileImage", Create<Image>("OppositeProfileImage", parent),
                "_fallbackProfileImage", fallbackImage,
                "_teamSettings", teamSettings,
                "_coachSettings", Resources.Load<CoachSettings>("Settings/CoachSettings"));
            var dots = new List<Image>
            {
                Create<Image>("Dot0", parent), Create<Image>("Dot1", parent), Create<Image>("Dot2", parent)
            };
            // Color.black * 0.5f scales every channel, alpha included, so (0,0,0,1) becomes
            // (0,0,0,0.5): half-transparent black.
            Create<MovesDisplayer>("MovesDisplayer", parent, "_dots", dots, "_inactiveDotColour", Color.black * 0.5f,
                "_teamSettings", teamSettings);
            Create<CountdownTimer>("CountdownTimer", parent, "_lbl", Create<TextMeshProUGUI>("TimerLabel", parent));
            Create<CountdownTimerText>("CountdownTimerText", parent, "_lbl", Create<TextMeshProUGUI>("TimerGlow", parent));

            // The goal panel and its parts have no parent, so they sit at the scene root rather
            // than under the HUD.
            GoalPanel goalPanel = Create<GoalPanel>("GoalPanel", null,
                "_background", Create<Image>("GoalBackground", null),
                "_lblTitle", Create<TextMeshProUGUI>("GoalTitle", null),
                "homeTitlejsonNodeIds", NodeIds("goalPanel", "titleHome"),
                "awayTitlejsonNodeIds", NodeIds("goalPanel", "titleAway"),
                "homeColour", teamSettings.GetColourUI(Shared.TeamsEnum.home),
                "awayColour", teamSettings.GetColourUI(Shared.TeamsEnum.away));
            goalPanel.Hide();
        }

        private static ResultLocalPanel BuildResultPanel(TeamSettings teamSettings)
        {
            Create<MainMenuPanel>("MainMenuPanel", null).Hide();
            Create<CreateNetworkGamePanel>("CreateNetworkGamePanel", null,
                "textField", Create<TextMeshProUGUI>("WaitingText", null)).Hide();
            Create<GifPanel>("GifPanel", null).Hide();

            // The result panel takes this object as its bonus ad button before the BonusAd
            // component is added to it.
            var bonusAdObject = new GameObject("BonusAd");
            var rewardHolder = Create<RectTransform>("RewardHolder", null);
            ResultLocalPanel resultPanel = Create<ResultLocalPanel>("ResultLocalPanel", null,
                "_lblScore", Create<TextMeshProUGUI>("Score", null),
                "_btnReplay", Create<BasicButton>("Replay", null),
                "_btnReturnToMain", Create<BasicButton>("ReturnToMain", null),
                "_gifBtn", Create<BasicButton>("Gif", null),
                "_imgBackground", Create<Image>("Background", null),
                "_rewardHolder", rewardHolder,
                "_rewardLabel", Create<TextMeshProUGUI>("RewardLabel", rewardHolder.transform),
                "_rewardJsonNodeIds", NodeIds("resultPanel", "reward"),
                "_lblTitle", Create<TextMeshProUGUI>("Title", null),
                "_titleClientWonJsonNodeIds", NodeIds("resultPanel", "titleWon"),
                "_titleClientLostJsonNodeIds", NodeIds("resultPanel", "titleLost"),
                "_lblBody", Create<TextMeshProUGUI>("Body", null),
                "_bodyWinJsonNodeIds", NodeIds("resultPanel", "bodyWin"),
                "_bodyLossJsonNodeIds", NodeIds("resultPanel", "bodyLoss"),
                "_bodyWinByForfeitJsonNodeIds", NodeIds("resultPanel", "bodyWinByForfeit"),
                "_bodyLossByForfeitJsonNodeIds", NodeIds("resultPanel", "bodyLossByForfeit"),
                "_teamSettings", teamSettings,
                "_bonusAdButton", bonusAdObject);

            // Deactivating the object before AddComponent holds off BonusAd's wake until its
            // fields are set, in the same way Create does.
            bonusAdObject.SetActive(false);
            var bonusAd = bonusAdObject.AddComponent<BonusAd>();
            bonusAd.adName = "matchBonus";
            bonusAd.content = new GameObject("BonusAdContent");
            bonusAd.adButton = Create<BasicButton>("BonusAdButton", null);
            bonusAd.resultPanel = resultPanel;
            bonusAdObject.SetActive(true);

            // Main treats this panel's active state as the end of the match, so it starts hidden.
            resultPanel.Hide();
            return resultPanel;
        }

        /// <summary>
        /// Adds T to a new object whose serialized fields (name, value pairs) are set before it
        /// wakes, as the engine does when it loads a scene.
        /// </summary>
        private static T Create<T>(string name, Transform parent, params object[] fields) where T : Component
        {
            var go = new GameObject(name);
            go.SetActive(false);
            if (parent != null)
            {
                // The parent is set before the component is added, so the component already sits
                // under its parent when it wakes.
                go.transform.SetParent(parent);
            }

            T component = go.AddComponent<T>();
            SetFields(component, fields);
            // Activation runs the component's wake-up with every field from the pairs already
            // assigned.
            go.SetActive(true);
            return component;
        }

        private static void SetFields(object target, params object[] fields)
        {
            // Arguments alternate name and value, so an odd count makes fields[i + 1] throw for
            // the last name. GetField searches only the runtime type, so a private field declared
            // in a base class is not found and SetValue is called on null.
            for (int i = 0; i < fields.Length; i += 2)
            {
                target.GetType()
                    .GetField((string) fields[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .SetValue(target, fields[i + 1]);
            }
        }

        /// <summary>
        /// NodeIds("resultPanel", "reward") gives ["panels", "resultPanel", "reward"].
        /// </summary>
        private static List<string> NodeIds(string panel, string key)
        {
            return new List<string> {"panels", panel, key};
        }
    }
}
