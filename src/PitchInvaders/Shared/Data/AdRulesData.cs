using System;

namespace PitchInvaders.Shared.Data
{
    /// <summary>
    /// The ad formats the game may play, each looked up by name.
    /// </summary>
    [Serializable]
    public class AdRulesData
    {
        /// <summary>
        /// One rewarded ad format with its ad units; tablets use their own unit.
        /// </summary>
        [Serializable]
        public class AdFormat
        {
            public string name;
            public string phoneUnitAndroid;
            public string tabletUnitAndroid;
        }

        public AdFormat[] adFormats;
    }
}
