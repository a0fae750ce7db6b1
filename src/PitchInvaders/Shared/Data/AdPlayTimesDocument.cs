using System;

namespace PitchInvaders.Shared.Data
{
    /// <summary>
    /// When the user last played one ad format, so the server can space out rewarded ads. The
    /// client only carries these along with the user document.
    /// </summary>
    [Serializable]
    public class AdPlayTimesDocument
    {
    }
}
