// Stand-in for the Facebook SDK's login state: no one is logged in unless the host or a test logs
// a profile in with LogIn(name, pictureUrl).
namespace Facebook.Unity
{
    /// <summary>
    /// Static login state of the Facebook account.
    /// </summary>
    public static class FB
    {
        public static bool IsLoggedIn { get; private set; }

        internal static string ProfileName { get; private set; }

        internal static string ProfilePictureUrl { get; private set; }

        /// <summary>
        /// Host: logs in the profile with this name and picture; null name logs out.
        /// </summary>
        public static void LogIn(string name, string pictureUrl)
        {
            IsLoggedIn = name != null;
            ProfileName = name;
            ProfilePictureUrl = pictureUrl;
        }
    }
}
