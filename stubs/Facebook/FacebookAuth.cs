// Stand-in for the Facebook profile look-up the game calls after login: answers with the name and
// picture of the profile logged in through FB.LogIn.
using System;

namespace Facebook.Unity
{
    public static class FacebookAuth
    {
        /// <summary>
        /// Calls back with the logged in profile's name and picture URL; does nothing when no one
        /// is logged in.
        /// </summary>
        public static void UpdateProfileInfo(Action<string, string> callback)
        {
            if (!FB.IsLoggedIn)
            {
                return;
            }

            callback(FB.ProfileName, FB.ProfilePictureUrl);
        }
    }
}
