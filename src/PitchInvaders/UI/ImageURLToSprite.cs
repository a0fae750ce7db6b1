using System.Collections;
using PitchInvaders.Helpers;
using UnityEngine;
using UnityEngine.Networking;
using System;

namespace PitchInvaders.UI
{
    /// <summary>
    /// Helper static class to load texturess from a url and into a sprite
    /// </summary>
    public static class ImageURLToSprite
    {
        /// <summary>
        /// Starts the download on the shared coroutine runner and invokes the callback once, after
        /// the request finishes; with null when the download failed.
        /// </summary>
        public static void GetSprite(string url, Action<Sprite> callback)
        {
            CoroutineHelper.Instance.StartCoroutine(GetSpriteRoutine(url, callback));
        }

        private static IEnumerator GetSpriteRoutine(string url, Action<Sprite> callback)
        {
            using WWW www = new WWW(url);
            yield return www;

            // A failed download is logged and gives no sprite, so the caller shows its fallback.
            if (!string.IsNullOrEmpty(www.error))
            {
                Debug.LogError("Failed to download image: " + url + ", " + www.error);
                callback.Invoke(null);
                yield break;
            }
            
            // Load texture
            Texture2D tex = www.texture;

            // Covers the whole texture, pivots at the bottom-left corner, and uses 100 pixels per
            // unit.
            Sprite finalSprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0, 0), 100);

            callback.Invoke(finalSprite);
        }
    }
}
