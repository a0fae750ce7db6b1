using SollaVik;

namespace PitchInvaders.Ads
{
    /// <summary>
    /// Asks the AdController to show the ads consent form when GDPR applies and consent is due.
    /// </summary>
    public class CShowAdsConsentForm : Message
    {
    }
}
