using SollaVik;

namespace PitchInvaders.Networking.REST
{
    /// <summary>
    /// Asks the item store to load the store list from the server.
    /// </summary>
    public class CNetworkLoadStoreItems : Message
    {
    }
}
