using SollaVik;

namespace PitchInvaders.Transport
{
    /// <summary>
    /// The match server's answer to CSendBonusRewardAction once the bonus is credited.
    /// </summary>
    public class NBonusConfirmed : Message
    {
    }
}
