/*
 * Loads scenes additively on a coroutine and then calls the caller's callback with the scene name.
 * After a 0.1 second wait, a scene that is already loaded skips loading; otherwise the load is
 * awaited and its duration is logged. Destroying the component raises OnDestroyed.
 */
using System;
using System.Collections;
using PitchInvaders.Shared;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace SollaVik.Loading
{
    public class SceneLoader : MonoBehaviour
    {
        public Action OnDestroyed;

        public void LoadAdditiveAsync(string sceneName, Action<string> onSceneLoaded = null)
        {
            StartCoroutine(AdditiveAsync(sceneName, onSceneLoaded));
        }

        private IEnumerator AdditiveAsync(string sceneName, Action<string> onSceneLoaded = null)
        {
            yield return new WaitForSeconds(0.1f);
            var scene = SceneManager.GetSceneByName(sceneName);
            // When the scene is already loaded, the callback fires at once and no second additive
            // copy is created.
            if (scene.isLoaded)
            {
                onSceneLoaded?.Invoke(sceneName);
                yield break;
            }

            var start = DateTime.Now.Ticks;
            var asyncOperation = SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Additive);
            yield return asyncOperation;
            // A tick is 100 ns, so dividing by 10000 gives milliseconds: 2,500,000 ticks logs
            // 250ms.
            DebugLogger.Log("loaded scene: " + sceneName + " used: " + (DateTime.Now.Ticks - start) / 10000f + "ms");

            if (onSceneLoaded != null && asyncOperation != null)
                onSceneLoaded.Invoke(sceneName);
        }

        private void OnDestroy()
        {
            OnDestroyed?.Invoke();
        }
    }
}
