// Stand-in for the engine's WWW download: fetches an http(s) or file URL on a background task;
// a coroutine yielding it resumes once it is done.
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    /// <summary>
    /// A download started by the constructor. error is null on success; texture is sized from
    /// the PNG header (an 8x8 texture, as the engine gives, when the bytes are not a PNG).
    /// </summary>
    public class WWW : CustomYieldInstruction, IDisposable
    {
        private static readonly HttpClient _client = new HttpClient();

        private volatile bool _isDone;
        private byte[] _bytes;

        public WWW(string url)
        {
            Task.Run(() => Download(url));
        }

        public string error { get; private set; }

        public Texture2D texture
        {
            get { return Texture2D.FromPng(_bytes) ?? new Texture2D(8, 8); }
        }

        public override bool keepWaiting { get { return !_isDone; } }

        /// <summary>Releases the downloaded bytes.</summary>
        public void Dispose()
        {
            _bytes = null;
        }

        private async Task Download(string address)
        {
            try
            {
                var uri = new Uri(address);
                if (uri.IsFile)
                {
                    _bytes = await File.ReadAllBytesAsync(uri.LocalPath);
                }
                else
                {
                    using (HttpResponseMessage response = await _client.GetAsync(uri))
                    {
                        _bytes = await response.Content.ReadAsByteArrayAsync();
                        if (!response.IsSuccessStatusCode)
                        {
                            error = (int)response.StatusCode + " " + response.ReasonPhrase;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                error = e.Message;
            }
            _isDone = true;
        }
    }
}
