using SollaVik;

namespace PitchInvaders.Networking.REST
{
    /// <summary>
    /// Result of a store purchase request.
    /// </summary>
    public class NNetworkPurchaseComplete : Message
    {
        public bool isOk;
    }
}
