using System;
using SollaVik;

namespace PitchInvaders.Ads
{
    /// <summary>
    /// Asks the AdController to play the loaded ad whose format in the game rules has this name;
    /// the callback tells whether it played.
    /// </summary>
    public class CPlayAd : Message
    {
        public string name;

        public Action<bool> callback;
    }
}
