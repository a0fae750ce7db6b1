/*
 * Logs the client in to the game's REST server with the Firebase ID token and keeps the local user
 * document in step with the server. Initialise subscribes to token updates, requests game rules
 * and registers persistent message listeners. Each token runs Login, and a successful reply marks
 * the client logged in, fetches the user document and announces store loading and login. Save,
 * refresh, game-ready, game-complete and upgrade messages become REST calls. Their callbacks
 * either apply a fresh document through NetworkUserData or dispatch one of the shared static
 * result messages. Replies arrive as UTF-8 JSON wrapping a RestMessage, whose data field is
 * deserialized again into the payload type.
 */
using System;
using System.Diagnostics;
using System.Text;
using PitchInvaders.Shared;
using PitchInvaders.Shared.Networking;
using PitchInvaders.Shared.Data;
using PitchInvaders.Shared.Serialization;
using PitchInvaders.Transport;
using PitchInvaders.Game.Managers;
using PitchInvaders.Game.Data;
using PitchInvaders.Networking.Data;
using SollaVik;
using Sirenix.OdinInspector;
using UnityEngine;
using Firebase.Auth;
using Facebook.Unity;

namespace PitchInvaders.Networking.REST
{
    public class NetworkLoginManager : NetworkBaseManager
    {
        /// <summary>
        /// Each outgoing message is a single instance shared by every manager and reused on each
        /// dispatch. Fields such as isValid and isOk are overwritten just before
        /// Messenger.Dispatch, so listeners should read them during the dispatch rather than keep
        /// the object.
        /// </summary>
        private static NNetworkUserLoggedIn _loggedInMsg = new NNetworkUserLoggedIn();
        private static CNetworkLoadStoreItems _loadStoreMsg = new CNetworkLoadStoreItems();
        private static NNetworkTeamSetupValidated _teamSetupValidMsg = new NNetworkTeamSetupValidated();
        private static NNetworkUpgradedPlayerComplete _playerUpgradeMsg = new NNetworkUpgradedPlayerComplete();
        private static NNetworkUpgradedCoachComplete _coachUpgradeMsg = new NNetworkUpgradedCoachComplete();

        /// <summary>
        /// Together with _loggedInWithToken, this lets Login skip a repeat request for a token that
        /// already succeeded. A login reply sets the flag from its ok field and records the token
        /// only when ok is true, so a different token always sends a new request.
        /// </summary>
        [BoxGroup("Login")]
        [SerializeField]
        private bool _isLoggedIn;
        [BoxGroup("Login")]
        [SerializeField]
        private string _loggedInWithToken = string.Empty;

        /// <summary>
        /// Turns response bytes into JSON text; the user document handler calls Encoding.UTF8
        /// directly, which is the same encoding.
        /// </summary>
        private Encoding _defaultEncoding = Encoding.UTF8;

        // User Document
        private UserDocument _tempUserDocument;

        public override void Initialise(NetworkTransportLayer transportLayer)
        {
            base.Initialise(transportLayer);

            // Subscribe to the token delegate
            FirebaseAuth.OnIdTokenReceived += OnReceiveFirebaseToken;
            
            // If the token isn't empty, then we missed the event, invoke it a second time
            if (!string.IsNullOrEmpty(FirebaseAuth.IdToken))
            {
                // Passing nulls works because the handler ignores both arguments and just calls
                // Login.
                OnReceiveFirebaseToken(null, null);
            }

            // Request data
            LoadGameRules();

            // Listen to user stuff
            Messenger.AddPersistentListener<CNetworkSaveUserData>(OnSaveUserData);
            // Refresh, game-ready and game-complete messages all end in GetUserDocument, so each
            // one re-reads the document from the server.
            Messenger.AddPersistentListener<CNetworkRefreshUserData>(OnRefreshUserData);
            Messenger.AddPersistentListener<CNetworkCheckForValidTeamSetup>(OnValidateTeamSetup);

            // Game stuff
            Messenger.AddPersistentListener<NNewGameReady>(OnGameReady);
            Messenger.AddPersistentListener<CNetworkGameComplete>(OnGameComplete);

            // Upgrade stuff
            Messenger.AddPersistentListener<CNetworkUpgradePlayer>(OnUpgradePlayer);
            Messenger.AddPersistentListener<CNetworkUpgradeCoach>(OnUpgradeCoach);
        }

        private void Login()
        {
            // Same login state and same token means no new request; only the Facebook name and
            // profile image are refreshed, and only when the Facebook SDK reports a login.
            if (_isLoggedIn && _loggedInWithToken == FirebaseAuth.IdToken)
            {
                UnityEngine.Debug.LogWarning("Login: Already logged in with the same user");

                // update the profile image
                if (FB.IsLoggedIn)
                {
                    FacebookAuth.UpdateProfileInfo(NetworkUserData.SetNameAndProfileImage);
                }

                // already logged in
                return;
            }

            LoginRequest request = new LoginRequest()
            {
                token = FirebaseAuth.IdToken
            };


            // Send out a REST message to get token required for sockets
            SendRESTServerMessage(WebRequestType.POST, ServerCommandsEnum._loginGuestCommand, request, OnLoginResponse);
        }

        /// <summary>
        /// Sends a HTTP request to grab initial game rules
        /// </summary>
        private void LoadGameRules()
        {
            // The GET is issued from inside the callback handed to RequireInternet, so the rules
            // request goes out only when that helper invokes it.
            InternetConnectionCheck.RequireInternet(()=>{
                SendRESTServerMessage(WebRequestType.GET, ServerCommandsEnum._gameRules, null, OnReceiveGameRules);
            });
        }

        /// <summary>
        /// The Odin inspector button lets the document be fetched again by hand in the editor. At
        /// runtime this is also the refresh path used after login, game start, game end and
        /// upgrades.
        /// </summary>
        [BoxGroup("User Document")]
        [Button("Refresh User Document")]
        private void GetUserDocument()
        {
            SendRESTServerMessage(WebRequestType.POST, ServerCommandsEnum._getUserDocumentCommand, null, OnGetUserDocumentResponse );
        }

        /// <summary>
        /// No body is sent; the callback, null by default, receives the reply.
        /// </summary>
        private void ValidateTeamSetup(RestRequestCallback callback = null)
        {
            SendRESTServerMessage(WebRequestType.POST, ServerCommandsEnum._validateTeamSetup, null, callback );
        }

        #region Logging

        /// <summary>
        /// Conditional removes every call, including its argument evaluation, unless
        /// ENABLE_NET_LOGIN_LOG is defined. The runtime type name is prepended before formatting,
        /// so Log("got {0}", 5) prints "NetworkLoginManager: got 5".
        /// </summary>
        [Conditional("ENABLE_NET_LOGIN_LOG")]
        private void Log(string message, params object[] args)
        {
            var className = GetType().Name;
            string logMessage = string.Format(className + ": " + message, args);
            UnityEngine.Debug.Log(logMessage);
        }

        /// <summary>
        /// Same format as Log, but written as an error.
        /// </summary>
        [Conditional("ENABLE_NET_LOGIN_LOG")]
        private void LogError(string message, params object[] args)
        {
            var className = GetType().Name;
            string logMessage = string.Format(className + ": " + message, args);
            UnityEngine.Debug.LogError(logMessage);
        }

        #endregion

        #region Callbacks (receive)

        /// <summary>
        /// Every token notification, including the manual one from Initialise, goes through Login's
        /// same-token check.
        /// </summary>
        private void OnReceiveFirebaseToken(object sender, System.EventArgs args)
        {
            Login();
        }

        

        private void OnLoginResponse(bool isOk, int responseCode, byte[] data)
        {
            // Null check
            if (data == null)
            {
                // Without data, or when the request failed, _isLoggedIn and the recorded token are
                // left as they were.
                return;
            }

            // If there was some form of error 
            if (isOk == false)
            {
                return;
            }

            // extract the message
            string jsonStr = _defaultEncoding.GetString(data, 0, data.Length);

            // Deserialize the message
            RestMessage restMessage = RestMessage.DeserializeRestDebug(jsonStr);

            // Deserialize the raw data of the REST Message
            LoginResponse loginResponse = SerializationManager.Deserialize<LoginResponse>(restMessage.data);
            
            // A reply with ok false clears the flag, so the next token triggers a fresh login even
            // if it matches an earlier one.
            _isLoggedIn = loginResponse.ok;

            if (_isLoggedIn)
            {
                // The token is read from FirebaseAuth when the reply arrives, and Login compares
                // against it.
                _loggedInWithToken = FirebaseAuth.IdToken;

                NetworkUserData.isLoggedIn = true;

                // The document request is sent first, then store loading and the logged-in notice
                // are dispatched in that order.
                GetUserDocument();

                Messenger.Dispatch(_loadStoreMsg);
                Messenger.Dispatch(_loggedInMsg);

                // update the profile image
                if( FB.IsLoggedIn )
                {
                    FacebookAuth.UpdateProfileInfo(NetworkUserData.SetNameAndProfileImage);
                }
            }

            
        }

        private void OnReceiveGameRules(bool isOk, int responseCode, byte[] data)
        {
            // Null check
            if (data == null)
            {
                return;
            }

            // extract the message
            string jsonStr = _defaultEncoding.GetString(data, 0, data.Length);

            // Deserialize the message
            RestMessage restMessage = RestMessage.DeserializeRestDebug(jsonStr);

            // Deserialize the raw data of the REST Message
            string dataStr = SerializationManager.Deserialize<string>(restMessage.data);
            // The rules are double-encoded: restMessage.data is first read as a JSON string, and
            // that string is deserialized again into GameRulesData.
            GameRulesData gameRules = SerializationManager.Deserialize<GameRulesData>(dataStr);

            if (gameRules != null)
            {
                GameRulesManager.SetGameRules(gameRules);
            }
        }

        private void OnGetUserDocumentResponse(bool isOk, int responseCode, byte[] data)
        {
            // Null check
            if (data == null)
            {
                return;
            }

            // extract the message
            string jsonStr = Encoding.UTF8.GetString(data, 0, data.Length);

            // Deserialize the message
            RestMessage restMessage = RestMessage.DeserializeRestDebug(jsonStr);

            // Deserialize the raw data of the REST Message
            UserDocument userDocument = SerializationManager.Deserialize<UserDocument>(restMessage.data);

            // A null document is ignored, so the local copy stays as it was.
            if (userDocument == null)
            {
                return;
            }

            NetworkUserData.SetUserDocument(userDocument);
        }

        /// <summary>
        /// The document applied locally is the newest one sent. It is only applied after the server
        /// accepts it; a later confirmation finds it already applied and keeps it.
        /// </summary>
        private void OnUserDocumentUpdated(bool isOk, int responseCode, byte[] data)
        {
            if (isOk && _tempUserDocument != null)
            {
                NetworkUserData.SetUserDocument(_tempUserDocument);
                _tempUserDocument = null;
            }
        }

        #endregion

        #region Messages receievers

        private void OnSaveUserData(CNetworkSaveUserData msg)
        {
            // A null document is rejected before anything is stored or sent, so any pending save
            // is left untouched.
            if (msg.userDocument == null)
            {
                UnityEngine.Debug.LogError("Trying to update user document, but it seems to be null!!!!");
                return;
            }

            _tempUserDocument = msg.userDocument;
            SendRESTServerMessage(WebRequestType.POST, ServerCommandsEnum._updateUserDocumentCommand, msg.userDocument, OnUserDocumentUpdated);
        }

        private void OnRefreshUserData(CNetworkRefreshUserData msg)
        {
            GetUserDocument();
        }

        private void OnValidateTeamSetup(CNetworkCheckForValidTeamSetup msg)
        {
            ValidateTeamSetup((bool isOk, int responseCode, byte[] data) =>
            {
                // Validity comes only from whether the request succeeded; the response body is not
                // read.
                _teamSetupValidMsg.isValid = isOk;
                Messenger.Dispatch(_teamSetupValidMsg);
            });
        }

        private void OnGameReady(NNewGameReady msg)
        {
            GetUserDocument();
        }

        private void OnGameComplete(CNetworkGameComplete msg)
        {
            GetUserDocument();
        }

        /// <summary>
        /// Handles a request to upgrade a player on a team
        /// </summary>
        /// <param name="msg">CNetworkUpgradePlayer message</param>
        private void OnUpgradePlayer(CNetworkUpgradePlayer msg)
        {
            // The player ID enum is sent as its int value. Listeners get the result before the
            // document refresh is requested, and a failed upgrade requests no refresh.
            SendRESTServerMessage(WebRequestType.POST, ServerCommandsEnum._upgradePlayerCommand, (int)msg.playerID, ( bool isOk, int responseCode, byte[] data ) => 
            {
                _playerUpgradeMsg.isOk = isOk;
                Messenger.Dispatch( _playerUpgradeMsg );

                if( isOk )
                {
                    GetUserDocument();
                }
            });
        }

        /// <summary>
        /// Handles a request to upgrade a coach on a team
        /// </summary>
        /// <param name="msg">CNetworkUpgradeCoach message</param>
        private void OnUpgradeCoach(CNetworkUpgradeCoach msg)
        {
            // Same flow as the player upgrade, but with the coach ID as an int and the coach
            // result message.
            SendRESTServerMessage(WebRequestType.POST, ServerCommandsEnum._upgradeCoachCommand, (int)msg.coachID, (bool isOk, int responseCode, byte[] data) =>
            {
                _coachUpgradeMsg.isOk = isOk;
                Messenger.Dispatch(_coachUpgradeMsg);

                if (isOk)
                {
                    GetUserDocument();
                }
            });
        }

        #endregion
    }
}
