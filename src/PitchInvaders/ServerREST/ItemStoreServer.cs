/*
 * Holds the store catalogue fetched from the server. After Initialise subscribes it, a
 * CNetworkLoadStoreItems message starts a GET. The answer's envelope is unwrapped, its data string
 * is parsed into the list, and StoreItemsLoaded fires so listeners can read GetStoreItems.
 */
using System;
using System.Collections.Generic;
using System.Text;
using PitchInvaders.Networking;
using PitchInvaders.Networking.REST;
using PitchInvaders.Shared.Data;
using PitchInvaders.Shared.Networking;
using PitchInvaders.Shared.Serialization;
using SollaVik;

namespace PitchInvaders.ServerREST
{
    /// <summary>
    /// The store list from the server, loaded on CNetworkLoadStoreItems.
    /// </summary>
    public class ItemStoreServer : NetworkBaseManager
    {
        public static ItemStoreServer instance;

        public event Action StoreItemsLoaded;

        private List<StoreItemDocument> _storeItems = new List<StoreItemDocument>();

        private void Awake()
        {
            instance = this;
        }

        public override void Initialise(NetworkTransportLayer transportLayer)
        {
            base.Initialise(transportLayer);

            Messenger.AddPersistentListener<CNetworkLoadStoreItems>(OnLoadStoreItems);
        }

        /// <summary>
        /// Empty until the list has loaded.
        /// </summary>
        public List<StoreItemDocument> GetStoreItems()
        {
            return _storeItems;
        }

        private void OnLoadStoreItems(CNetworkLoadStoreItems msg)
        {
            SendRESTServerMessage(WebRequestType.GET, ServerCommandsEnum._storeItemsCommand, null, OnStoreItemsResponse);
        }

        private void OnStoreItemsResponse(bool isOk, int responseCode, byte[] data)
        {
            // On a failed request the earlier list stays and StoreItemsLoaded is not raised.
            if (!isOk)
            {
                return;
            }

            // The body is a UTF-8 RestMessage whose data field is itself a serialized list, hence
            // two deserialization steps.
            RestMessage restMessage = RestMessage.DeserializeRestDebug(Encoding.UTF8.GetString(data));
            // The field is replaced, not filled, so a list a caller took earlier from
            // GetStoreItems keeps the old items.
            _storeItems = SerializationManager.Deserialize<List<StoreItemDocument>>(restMessage.data);

            StoreItemsLoaded?.Invoke();
        }
    }
}
