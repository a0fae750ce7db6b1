// Stand-in for the MoPub ads SDK on Android: SDK start, the GDPR consent dialog and rewarded
// videos. No ad network is reached: the ad units the app registers (at init and through the
// plugin list) always have an ad to fill, any other unit fails to load. Each call finishes its
// work at once and raises its MoPubManager events before it returns.
using System.Collections.Generic;

/// <summary>
/// The static SDK calls the game's AdController makes, plus one host call
/// (<see cref="SetGdprApplicable"/>) for a test or the start to put the user where GDPR applies.
/// </summary>
public class MoPubAndroid : MoPubBase
{
    /// <summary>
    /// Every unit given at init or in the plugin list: the units this app may request.
    /// </summary>
    private static readonly HashSet<string> _adUnits = new HashSet<string>();

    /// <summary>
    /// Units holding a loaded ad that has not been shown yet.
    /// </summary>
    private static readonly HashSet<string> _loadedAdUnits = new HashSet<string>();

    private static Consent.Status _consentStatus = Consent.Status.Unknown;

    public static bool IsSdkInitialized { get; private set; }

    /// <summary>
    /// Null (not known) until the host says whether GDPR applies to this user.
    /// </summary>
    public static bool? IsGdprApplicable { get; private set; }

    /// <summary>
    /// The dialog is due while GDPR applies and the user has not consented.
    /// </summary>
    public static bool ShouldShowConsentDialog
    {
        get { return IsGdprApplicable == true && _consentStatus != Consent.Status.Consented; }
    }

    /// <summary>
    /// Host: whether GDPR applies to the user (null for not known).
    /// </summary>
    public static void SetGdprApplicable(bool? isGdprApplicable)
    {
        IsGdprApplicable = isGdprApplicable;
    }

    public static void InitializeSdk(SdkConfiguration sdkConfiguration)
    {
        _adUnits.Add(sdkConfiguration.AdUnitId);
        IsSdkInitialized = true;
        MoPubManager.EmitSdkInitalized(sdkConfiguration.AdUnitId);
    }

    public static void LoadRewardedVideoPluginsForAdUnits(string[] adUnitIds)
    {
        _adUnits.UnionWith(adUnitIds);
    }

    public static void RequestRewardedVideo(string adUnitId)
    {
        if (!_adUnits.Contains(adUnitId))
        {
            MoPubManager.EmitRewardedVideoFailed(adUnitId, "Ad unit " + adUnitId + " was not registered with the SDK");
            return;
        }
        _loadedAdUnits.Add(adUnitId);
        MoPubManager.EmitRewardedVideoLoaded(adUnitId);
    }

    /// <summary>
    /// A loaded ad pays one reward; a unit with no loaded ad offers none.
    /// </summary>
    public static List<Reward> GetAvailableRewards(string adUnitId)
    {
        List<Reward> rewards = new List<Reward>();
        if (_loadedAdUnits.Contains(adUnitId))
        {
            rewards.Add(new Reward());
        }
        return rewards;
    }

    /// <summary>
    /// Plays the loaded ad to its end: shown, reward earned, closed. The ad is used up. The game
    /// shows only units it saw load.
    /// </summary>
    public static void ShowRewardedVideo(string adUnitId)
    {
        _loadedAdUnits.Remove(adUnitId);
        MoPubManager.EmitRewardedVideoShown(adUnitId);
        MoPubManager.EmitRewardedVideoReceivedReward(adUnitId, "reward", 1f);
        MoPubManager.EmitRewardedVideoClosed(adUnitId);
    }

    public static void LoadConsentDialog()
    {
        MoPubManager.EmitConsentDialogLoaded();
    }

    /// <summary>
    /// Shows the dialog and takes the user's answer: with no user to ask, the stand-in's user
    /// agrees, so personal info may be collected and the dialog is no longer due.
    /// </summary>
    public static void ShowConsentDialog()
    {
        MoPubManager.EmitConsentDialogShown();
        Consent.Status oldStatus = _consentStatus;
        _consentStatus = Consent.Status.Consented;
        MoPubManager.EmitConsentStatusChanged(oldStatus, _consentStatus, true);
    }
}
