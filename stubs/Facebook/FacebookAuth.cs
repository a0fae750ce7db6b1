// Stand-in for the Facebook profile look-up the game calls after login: answers with the name and
// picture of the profile logged in through FB.LogIn.
using System;

namespace Facebook.Unity
{
    public static class FacebookAuth
    {
        /// <summary>
        /// Calls back with the logged in profile's name and picture URL (the game asks only
        /// while FB.IsLoggedIn).
        /// </summary>
        public static void UpdateProfileInfo(Action<string, string> callback)
        {
            callback(FB.ProfileName, FB.ProfilePictureUrl);
        }
    }
}
