// Stand-in for the device app store's receipt check: there is no store account to charge, so no
// receipt is paid.
using PitchInvaders.Shared;

namespace PitchInvaders.GameServer
{
    public static class AppStore
    {
        public static bool IsPaid(PurchaseReceipt receipt)
        {
            return false;
        }
    }
}
