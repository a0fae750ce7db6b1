using System;
using SollaVik;

namespace PitchInvaders.Ads
{
    /// <summary>
    /// Asks the AdController to load the ad whose format in the game rules has this name; the
    /// callback tells whether an ad is ready to play.
    /// </summary>
    public class CLoadAd : Message
    {
        public string name;

        public Action<bool> callback;
    }
}
