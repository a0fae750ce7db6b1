using System;
using System.Collections.Concurrent;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Firebase.Auth;
using PitchInvaders.Shared.Networking;
using PitchInvaders.Shared.Serialization;
using UnityEngine;

namespace PitchInvaders.Networking
{
    /// <summary>
    /// Sends REST requests to the game server over HTTP with the sign-in token, and hands each
    /// answer back on the main thread in Update, since the game's handlers touch engine objects.
    /// </summary>
    public class NetworkTransportLayer : MonoBehaviour
    {
        private static readonly HttpClient _httpClient = new HttpClient();

        /// <summary>
        /// Base address of the server, ending in '/'; each command is a path below it.
        /// </summary>
        [SerializeField]
        private string serverUrl;

        /// <summary>
        /// The managers that send through this transport; each is initialised on Start.
        /// </summary>
        [SerializeField]
        private NetworkBaseManager[] _networkManagers = new NetworkBaseManager[0];

        private readonly ConcurrentQueue<Action> _answers = new ConcurrentQueue<Action>();

        /// <summary>
        /// Each request waits for the one before it, so the server receives them in the order they
        /// were sent and a later save is never overwritten by an earlier one.
        /// </summary>
        private Task _lastRequest = Task.CompletedTask;

        private void Start()
        {
            foreach (NetworkBaseManager manager in _networkManagers)
            {
                manager.Initialise(this);
            }
        }

        private void Update()
        {
            while (_answers.TryDequeue(out Action answer))
            {
                answer();
            }
        }

        /// <summary>
        /// A GET sends no body; a POST sends the request as JSON.
        /// </summary>
        public void SendRESTRequest(WebRequestType type, ServerCommandsEnum command, object request,
            RestRequestCallback callback)
        {
            var message = new HttpRequestMessage(type == WebRequestType.GET ? HttpMethod.Get : HttpMethod.Post,
                serverUrl + command.ToString().TrimStart('_'));

            if (type == WebRequestType.POST)
            {
                message.Content = new StringContent(SerializationManager.Serialize(request), Encoding.UTF8,
                    "application/json");
            }

            if (!string.IsNullOrEmpty(FirebaseAuth.IdToken))
            {
                message.Headers.Authorization = new AuthenticationHeaderValue("Bearer", FirebaseAuth.IdToken);
            }

            _lastRequest = _lastRequest.ContinueWith(async previous =>
            {
                bool isOk = false;
                int code = 0;
                byte[] data = null;
                try
                {
                    using (HttpResponseMessage response = await _httpClient.SendAsync(message))
                    {
                        isOk = response.IsSuccessStatusCode;
                        code = (int)response.StatusCode;
                        data = await response.Content.ReadAsByteArrayAsync();
                    }
                }
                catch (Exception e)
                {
                    Debug.LogError("NetworkTransportLayer: " + command + " failed: " + e.Message);
                }

                _answers.Enqueue(() => callback(isOk, code, data));
            }).Unwrap();
        }
    }
}
