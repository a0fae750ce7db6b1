using System;

namespace PitchInvaders.Shared.Data
{
    /// <summary>
    /// When the user last played one ad format, so the server can space out rewarded ads.
    /// </summary>
    [Serializable]
    public class AdPlayTimesDocument
    {
        public string AdFormatName;
        public DateTime LastPlayed;

        public AdPlayTimesDocument()
        {
        }

        public AdPlayTimesDocument(AdPlayTimesDocument other)
        {
            AdFormatName = other.AdFormatName;
            LastPlayed = other.LastPlayed;
        }
    }
}
