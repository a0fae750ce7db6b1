/*
 * Changes flow through messages: a 2xx answer to a document POST or a purchase dispatches
 * CNetworkRefreshUserData. Once the new document is stored, NNetworkUserDocumentUpdate reaches
 * OnUserDocumentUpdate, which raises both events from NetworkUserData's copy. Initialise must run
 * first, or that update is never heard and the events never fire.
 */
using System;
using System.Collections.Generic;
using PitchInvaders.Networking;
using PitchInvaders.Networking.Data;
using PitchInvaders.Networking.REST;
using PitchInvaders.Shared;
using PitchInvaders.Shared.Data;
using PitchInvaders.Shared.Networking;
using SollaVik;

namespace PitchInvaders.ServerREST
{
    /// <summary>
    /// The user's account on the server as the debug panels see it: getters answer from the last
    /// user document the client holds, setters send over REST and fetch the document again once
    /// the server accepts, which raises the change events.
    /// </summary>
    public class LoginServer : NetworkBaseManager
    {
        public static LoginServer instance;

        /// <summary>
        /// One instance of each message is reused for every dispatch; _purchaseMsg.isOk is
        /// overwritten on each answer, so a listener that keeps the message sees only the latest
        /// result.
        /// </summary>
        private static CNetworkRefreshUserData _refreshMsg = new CNetworkRefreshUserData();
        private static NNetworkPurchaseComplete _purchaseMsg = new NNetworkPurchaseComplete();

        public event Action<TeamSetup> TeamSetupChangedOnServer;
        public event Action<UserDocument> UserDocumentChangedOnServer;

        /// <summary>
        /// instance points at the object whose Awake ran last.
        /// </summary>
        private void Awake()
        {
            instance = this;
        }

        public override void Initialise(NetworkTransportLayer transportLayer)
        {
            base.Initialise(transportLayer);

            Messenger.AddPersistentListener<NNetworkUserDocumentUpdate>(OnUserDocumentUpdate);
        }

        /// <summary>
        /// Null before the user document has arrived.
        /// </summary>
        public List<string> GetOwnedItems()
        {
            UserDocument doc = NetworkUserData.GetUserDocument();
            if (doc == null)
            {
                return null;
            }

            // A fresh list, so callers can change it without touching the held document.
            return new List<string>(doc.Items);
        }

        public float GetSoftCurrencyBalance()
        {
            return NetworkUserData.GetCurrentSoftCurrency();
        }

        public TeamSetup GetTeamSetup()
        {
            return ToTeamSetup(NetworkUserData.GetUserDocument());
        }

        /// <summary>
        /// Sends the user document with this team setup.
        /// </summary>
        public void SetTeamSetup(TeamSetup teamSetup)
        {
            // The copy constructor deep-copies the held document, so only the copy changes here;
            // every other field is sent back as last known.
            var doc = new UserDocument(NetworkUserData.GetUserDocument())
            {
                FormationId = teamSetup.FormationId,
                PlayerSlot0 = teamSetup.PlayerSlot0,
                PlayerSlot1 = teamSetup.PlayerSlot1,
                PlayerSlot2 = teamSetup.PlayerSlot2,
                CoachId = teamSetup.CoachId,
                OutfitId = teamSetup.OutfitId
            };

            NotifyServerUserDocumentUpdate(doc);
        }

        public void NotifyServerUserDocumentUpdate(UserDocument userDocument)
        {
            SendRESTServerMessage(WebRequestType.POST, ServerCommandsEnum._updateUserDocumentCommand, userDocument,
                OnAccepted);
        }

        /// <summary>
        /// The answer comes as NNetworkPurchaseComplete.
        /// </summary>
        public void NotifyServerSoftPurchaseRequest(string itemId)
        {
            SendRESTServerMessage(WebRequestType.POST, ServerCommandsEnum._softPurchaseCommand, itemId,
                OnPurchaseResponse);
        }

        public void NotifyServerHardPurchase(PurchaseReceipt receipt)
        {
            SendRESTServerMessage(WebRequestType.POST, ServerCommandsEnum._hardPurchaseCommand, receipt,
                OnPurchaseResponse);
        }

        private void OnAccepted(bool isOk, int responseCode, byte[] data)
        {
            if (isOk)
            {
                // The response body is not read; the new document arrives through the refresh
                // instead.
                Messenger.Dispatch(_refreshMsg);
            }
            else
            {
                UnityEngine.Debug.LogError("LoginServer: the server refused the user document (" + responseCode + ")");
            }
        }

        private void OnPurchaseResponse(bool isOk, int responseCode, byte[] data)
        {
            // The result is dispatched before any refresh is requested, and also when the purchase
            // failed.
            _purchaseMsg.isOk = isOk;
            Messenger.Dispatch(_purchaseMsg);

            if (isOk)
            {
                Messenger.Dispatch(_refreshMsg);
            }
        }

        private void OnUserDocumentUpdate(NNetworkUserDocumentUpdate msg)
        {
            UserDocument doc = NetworkUserData.GetUserDocument();

            // Team setup listeners run before document listeners; both read the same held
            // document.
            TeamSetupChangedOnServer?.Invoke(ToTeamSetup(doc));
            UserDocumentChangedOnServer?.Invoke(doc);
        }

        private static TeamSetup ToTeamSetup(UserDocument doc)
        {
            // Copies the six team fields one to one, the reverse of the field block in
            // SetTeamSetup.
            return new TeamSetup()
            {
                FormationId = doc.FormationId,
                PlayerSlot0 = doc.PlayerSlot0,
                PlayerSlot1 = doc.PlayerSlot1,
                PlayerSlot2 = doc.PlayerSlot2,
                CoachId = doc.CoachId,
                OutfitId = doc.OutfitId
            };
        }
    }
}
