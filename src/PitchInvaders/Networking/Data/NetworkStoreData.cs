using PitchInvaders.ServerREST;
using PitchInvaders.Shared;
using PitchInvaders.Shared.Data;

namespace PitchInvaders.Networking.Data
{
    /// <summary>
    /// Store answers about characters: a character's store item id is its enum name.
    /// </summary>
    public static class NetworkStoreData
    {
        public static bool CheckIsItemOwned(TeamPlayerCharacterEnum character)
        {
            return NetworkUserData.GetPlayerDocument(character) != null;
        }

        public static bool CheckIsItemOwned(CoachCharacterEnum character)
        {
            return NetworkUserData.GetCoachDocument(character) != null;
        }

        public static float GetSoftCurrencyPrice(TeamPlayerCharacterEnum character)
        {
            return GetSoftCurrencyPrice(character.ToString());
        }

        public static float GetSoftCurrencyPrice(CoachCharacterEnum character)
        {
            return GetSoftCurrencyPrice(character.ToString());
        }

        /// <summary>
        /// The answer comes as NNetworkPurchaseComplete. A hard currency purchase goes through the
        /// device's store, so its receipt holds the item id only.
        /// </summary>
        public static void PurchaseItem(TeamPlayerCharacterEnum character, bool isSoftCurrency)
        {
            PurchaseItem(character.ToString(), isSoftCurrency);
        }

        public static void PurchaseItem(CoachCharacterEnum character, bool isSoftCurrency)
        {
            PurchaseItem(character.ToString(), isSoftCurrency);
        }

        /// <summary>
        /// 0 for an item missing from the loaded store list.
        /// </summary>
        private static float GetSoftCurrencyPrice(string itemId)
        {
            StoreItemDocument item = ItemStoreServer.instance.GetStoreItems().Find(i => i.ItemId == itemId);
            return item == null ? 0 : item.SoftPrice;
        }

        private static void PurchaseItem(string itemId, bool isSoftCurrency)
        {
            if (isSoftCurrency)
            {
                LoginServer.instance.NotifyServerSoftPurchaseRequest(itemId);
            }
            else
            {
                LoginServer.instance.NotifyServerHardPurchase(new PurchaseReceipt() { ItemId = itemId });
            }
        }
    }
}
