// Stand-in for the MoPub ads SDK's event hub: the static events the SDK raises as its work ends,
// with the names and arguments the game's AdController subscribes. MoPubAndroid raises them.
using System;

/// <summary>
/// Static SDK events. Each is raised at once by the <see cref="MoPubAndroid"/> call that finishes
/// the work; the events no stand-in call produces (expiry, clicks, play failures, leaving the app,
/// a failed consent dialog) are never raised.
/// </summary>
public static class MoPubManager
{
    public static event Action<string> OnSdkInitalizedEvent;

    public static event Action<MoPubBase.Consent.Status, MoPubBase.Consent.Status, bool> OnConsentStatusChangedEvent;

    public static event Action OnConsentDialogLoadedEvent;

    public static event Action<string> OnConsentDialogFailedEvent;

    public static event Action OnConsentDialogShownEvent;

    public static event Action<string> OnRewardedVideoLoadedEvent;

    public static event Action<string, string> OnRewardedVideoFailedEvent;

    public static event Action<string> OnRewardedVideoExpiredEvent;

    public static event Action<string> OnRewardedVideoShownEvent;

    public static event Action<string> OnRewardedVideoClickedEvent;

    public static event Action<string, string> OnRewardedVideoFailedToPlayEvent;

    public static event Action<string, string, float> OnRewardedVideoReceivedRewardEvent;

    public static event Action<string> OnRewardedVideoClosedEvent;

    public static event Action<string> OnRewardedVideoLeavingApplicationEvent;

    internal static void EmitSdkInitalized(string adUnitId)
    {
        OnSdkInitalizedEvent?.Invoke(adUnitId);
    }

    internal static void EmitConsentStatusChanged(MoPubBase.Consent.Status oldStatus, MoPubBase.Consent.Status newStatus, bool canCollectPersonalInfo)
    {
        OnConsentStatusChangedEvent?.Invoke(oldStatus, newStatus, canCollectPersonalInfo);
    }

    internal static void EmitConsentDialogLoaded()
    {
        OnConsentDialogLoadedEvent?.Invoke();
    }

    internal static void EmitConsentDialogShown()
    {
        OnConsentDialogShownEvent?.Invoke();
    }

    internal static void EmitRewardedVideoLoaded(string adUnitId)
    {
        OnRewardedVideoLoadedEvent?.Invoke(adUnitId);
    }

    internal static void EmitRewardedVideoFailed(string adUnitId, string error)
    {
        OnRewardedVideoFailedEvent?.Invoke(adUnitId, error);
    }

    internal static void EmitRewardedVideoShown(string adUnitId)
    {
        OnRewardedVideoShownEvent?.Invoke(adUnitId);
    }

    internal static void EmitRewardedVideoReceivedReward(string adUnitId, string label, float amount)
    {
        OnRewardedVideoReceivedRewardEvent?.Invoke(adUnitId, label, amount);
    }

    internal static void EmitRewardedVideoClosed(string adUnitId)
    {
        OnRewardedVideoClosedEvent?.Invoke(adUnitId);
    }
}
