using PitchInvaders.Shared.Networking;
using UnityEngine;

namespace PitchInvaders.Networking
{
    /// <summary>
    /// Base of the managers that talk to the server over the transport layer. The transport layer
    /// initialises the managers it lists once it starts.
    /// </summary>
    public class NetworkBaseManager : MonoBehaviour
    {
        protected NetworkTransportLayer _transportLayer;

        public virtual void Initialise(NetworkTransportLayer transportLayer)
        {
            _transportLayer = transportLayer;
        }

        protected void SendRESTServerMessage(WebRequestType type, ServerCommandsEnum command, object request,
            RestRequestCallback callback)
        {
            _transportLayer.SendRESTRequest(type, command, request, callback);
        }
    }
}
