// Stand-in for the Firebase Authentication SDK: holds the sign-in token the game's login reads and
// raises the token event. The host signs in with SignIn(token); nothing is checked remotely.
using System;

namespace Firebase.Auth
{
    /// <summary>
    /// Static sign-in state. The game subscribes to the token event and reads the current token.
    /// </summary>
    public static class FirebaseAuth
    {
        /// <summary>
        /// Raised each time a token is set by a sign-in.
        /// </summary>
        public static event EventHandler OnIdTokenReceived;

        /// <summary>
        /// The token of the latest sign-in, or null before any.
        /// </summary>
        public static string IdToken { get; private set; }

        /// <summary>
        /// Host: signs in with the given token and raises the token event.
        /// </summary>
        public static void SignIn(string token)
        {
            IdToken = token;
            OnIdTokenReceived?.Invoke(null, EventArgs.Empty);
        }

        /// <summary>
        /// Host: forgets the token and every subscriber, as a fresh start of the app would, so
        /// objects left from an earlier run no longer hear sign-ins.
        /// </summary>
        public static void Reset()
        {
            IdToken = null;
            OnIdTokenReceived = null;
        }
    }
}
