using System;
using System.Collections;
using PitchInvaders.Helpers;
using UnityEngine;

namespace PitchInvaders.Networking
{
    /// <summary>
    /// Runs network work only once the device can reach the internet.
    /// </summary>
    public static class InternetConnectionCheck
    {
        /// <summary>
        /// Runs the action now when online, else on the first frame the device is online.
        /// </summary>
        public static void RequireInternet(Action action)
        {
            if (Application.internetReachability != NetworkReachability.NotReachable)
            {
                action();
                return;
            }

            CoroutineHelper.Instance.StartCoroutine(WaitForInternet(action));
        }

        private static IEnumerator WaitForInternet(Action action)
        {
            while (Application.internetReachability == NetworkReachability.NotReachable)
            {
                yield return null;
            }

            action();
        }
    }
}
