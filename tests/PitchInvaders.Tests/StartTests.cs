using Firebase.Auth;
using PitchInvaders.Game.Managers;
using PitchInvaders.Networking.Data;
using Xunit;

namespace PitchInvaders.Tests
{
    public class StartTests
    {
        /// <summary>The start logs in, loads the rules and plays a local match to the result panel.</summary>
        [Fact]
        public void Start_PlaysALocalMatchToTheResultPanel()
        {
            TestWorld.Reset();
            FirebaseAuth.Reset();
            // Earlier tests leave a user and rules behind; the start must fetch its own.
            NetworkUserData.isLoggedIn = false;
            GameRulesManager.rules = null;
            Assert.Equal(0, PitchInvaders.Example.Program.Main());
        }
    }
}
