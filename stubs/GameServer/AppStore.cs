// Stand-in for the device app store's receipt check: no receipt is paid unless a test says so.
using PitchInvaders.Shared;

namespace PitchInvaders.GameServer
{
    public static class AppStore
    {
        /// <summary>
        /// Test: set to true to have every receipt count as paid.
        /// </summary>
        public static volatile bool paysReceipts;

        public static bool IsPaid(PurchaseReceipt receipt)
        {
            return paysReceipts;
        }
    }
}
