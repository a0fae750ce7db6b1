using UnityEngine;

namespace PitchInvaders.Helpers
{
    /// <summary>
    /// Runs coroutines for static code, which has no behaviour of its own to run them on. Made on
    /// first use and kept across scene loads.
    /// </summary>
    public class CoroutineHelper : MonoBehaviour
    {
        private static CoroutineHelper _instance;

        public static CoroutineHelper Instance
        {
            get
            {
                if (_instance == null)
                {
                    GameObject go = new GameObject("CoroutineHelper");
                    DontDestroyOnLoad(go);
                    _instance = go.AddComponent<CoroutineHelper>();
                }

                return _instance;
            }
        }
    }
}
