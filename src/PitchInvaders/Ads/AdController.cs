/*
 * Wraps the MoPub Android rewarded-video SDK behind messenger commands. Start waits for
 * NGameRulesUpdated and the rules, turns each ad format into a phone or tablet unit id,
 * initialises the SDK with the first id and, once it is initialised, registers every id in the
 * loaded and shown maps. CLoadAd and CPlayAd are handled by coroutines that wait for those maps,
 * resolve the format name to an id and call back with a bool. SDK events only flip entries in the
 * two maps or the single _adFailed flag, and the load and play routines poll these each frame, so
 * a failure on any unit ends whichever wait is running.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SollaVik;
using PitchInvaders.Game.Managers;
using PitchInvaders.Shared.Data;
using UnityEngine;

namespace PitchInvaders.Ads
{
	public class AdController : MonoBehaviour
	{
		/// <summary>
		/// Cache for isTablet: the screen is measured on the first GetId call and the answer kept
		/// for the object's life.
		/// </summary>
		private bool _didCheckTablet;

		private bool _isTablet;

		/// <summary>
		/// Set by the NGameRulesUpdated listener in Start; the message coroutines accept it in
		/// place of SDK init as their first gate.
		/// </summary>
		private bool didLoadGameRules;

		/// <summary>
		/// Never reassigned, so Start always builds the unit list from the game rules rather than
		/// using the empty _rewardedVideoAdUnits default.
		/// </summary>
		private bool waitForGameRules = true;

		private bool _consentDialogLoaded;

		private bool _consentDialogShown;

		private bool _consentDialogChanged;

		private bool _consentDialogFailed;

		/// <summary>
		/// One failure flag shared by every ad unit; load and play routines clear it before their
		/// request and stop waiting when any SDK failure or expiry event sets it.
		/// </summary>
		private bool _adFailed;

		private bool _canCollectPersonalInfo;

		private MoPubBase.Consent.Status _currentConsentStatus;

		private bool _shouldShowConsentDialog;

		/// <summary>
		/// Unit id to whether an ad is ready. Stays empty until Start finishes SDK init, which the
		/// message coroutines use as their readiness signal; IdFromName rejects ids missing here.
		/// </summary>
		private Dictionary<string, bool> _adUnitToLoadedMapping = new Dictionary<string, bool>();

		/// <summary>
		/// Unit id to whether the last show request has reached the shown or reward event;
		/// playAdRoutine waits on it.
		/// </summary>
		private Dictionary<string, bool> _adUnitToShownMapping = new Dictionary<string, bool>();

		/// <summary>
		/// Reward list per unit from the latest loaded event; a null list removes the entry.
		/// </summary>
		private Dictionary<string, List<MoPubBase.Reward>> _adUnitToRewardsMapping = new Dictionary<string, List<MoPubBase.Reward>>();

		private string[] _rewardedVideoAdUnits = new string[0];

		private string[] _rewardedRichMediaAdUnits = new string[0];

		private string _rvCustomData = _customDataDefaultText;

		private string _rrmCustomData = _customDataDefaultText;

		private bool? _isGdprApplicable = false;

		private string _status = string.Empty;

		private static string _customDataDefaultText = "Optional custom data";

		/// <summary>
		/// Keeps the controller and its running coroutines alive across scene loads.
		/// </summary>
		private void Awake()
		{
			UnityEngine.Object.DontDestroyOnLoad(this);
		}

		private void OnLoadAd(CLoadAd msg)
		{
			StartCoroutine(doLoadAdMsg(msg.name, msg.callback));
		}

		/// <summary>
		/// The first loop ends as soon as either the SDK reports init or game rules have arrived,
		/// the second once Start has registered the unit ids. A unit that is already loaded calls
		/// back true at once without a new request; otherwise loadAdRoutine runs and an empty
		/// result id counts as failure.
		/// </summary>
		private IEnumerator doLoadAdMsg(string name, Action<bool> callback)
		{
			while (!MoPubAndroid.IsSdkInitialized && !didLoadGameRules)
			{
				yield return null;
			}
			while (_adUnitToLoadedMapping == null || _adUnitToLoadedMapping.Count == 0)
			{
				yield return null;
			}
			string id = IdFromName(name);
			if (string.IsNullOrEmpty(id))
			{
				Debug.LogError("Found no id for ad name " + name);
				callback(false);
				yield break;
			}
			// The indexer cannot miss here because IdFromName only returns ids present in the map.
			if (_adUnitToLoadedMapping[id])
			{
				callback(true);
				yield break;
			}
			LoadAd(id, delegate(string s)
			{
				if (string.IsNullOrEmpty(s))
				{
					Debug.Log("Failed loading ad");
					callback(false);
				}
				else
				{
					Debug.Log("Did load ad, will call back");
					callback(true);
				}
			});
		}

		private void OnPlayAd(CPlayAd msg)
		{
			StartCoroutine(doPlayAdMsg(msg.name, msg.callback));
		}

		private IEnumerator doPlayAdMsg(string name, Action<bool> callback)
		{
			while (!MoPubAndroid.IsSdkInitialized && !didLoadGameRules)
			{
				yield return null;
			}
			// As for loading, ids can only be found once Start has filled the state maps.
			while (_adUnitToLoadedMapping == null || _adUnitToLoadedMapping.Count == 0)
			{
				yield return null;
			}
			string id = IdFromName(name);
			if (string.IsNullOrEmpty(id))
			{
				Debug.LogError("Found no id for ad name " + name);
				callback(false);
				yield break;
			}
			// Playing never starts a load from this path: an unloaded unit fails at once even
			// though PlayAd could load it.
			if (!_adUnitToLoadedMapping[id])
			{
				Debug.LogError("Ad tried playing but was not loaded.");
				callback(false);
				yield break;
			}
			PlayAd(id, callback);
		}

		private static bool IsAdUnitArrayNullOrEmpty(ICollection<string> adUnitArray)
		{
			return adUnitArray == null || adUnitArray.Count == 0;
		}

		/// <summary>
		/// Linear search of the rules' ad formats; the first format whose name matches wins.
		/// Returns empty when no format has that name or its phone or tablet id is not in the state
		/// maps.
		/// </summary>
		private string IdFromName(string name)
		{
			int formatCount = GameRulesManager.rules.adRulesData.adFormats.Length;
			for (int i = 0; i < formatCount; i++)
			{
				if (GameRulesManager.rules.adRulesData.adFormats[i].name == name)
				{
					string id = GetId(GameRulesManager.rules.adRulesData.adFormats[i]);
					if (!_adUnitToLoadedMapping.ContainsKey(id))
					{
						Debug.LogError("Incorrect id " + id);
						return string.Empty;
					}
					return id;
				}
			}
			return string.Empty;
		}

		/// <summary>
		/// Dictionary.Add throws ArgumentException on a repeated key, so two formats resolving to
		/// the same unit id would stop Start here.
		/// </summary>
		private void AddAdUnitsToStateMaps(IEnumerable<string> adUnits)
		{
			foreach (string adUnit in adUnits)
			{
				_adUnitToLoadedMapping.Add(adUnit, false);
				_adUnitToShownMapping.Add(adUnit, false);
			}
		}

		public void ConsentStatusChanged(MoPubBase.Consent.Status newStatus, bool canCollectPersonalInfo)
		{
			_canCollectPersonalInfo = canCollectPersonalInfo;
			_currentConsentStatus = newStatus;
			_shouldShowConsentDialog = MoPubAndroid.ShouldShowConsentDialog;
			_status = "Consent status changed";
		}

		/// <summary>
		/// Removing first means a null list leaves no old entry behind for the unit.
		/// </summary>
		public void LoadAvailableRewards(string adUnitId, List<MoPubBase.Reward> availableRewards)
		{
			_adUnitToRewardsMapping.Remove(adUnitId);
			if (availableRewards != null)
			{
				_adUnitToRewardsMapping[adUnitId] = availableRewards;
			}
		}

		/// <summary>
		/// Setting the flag true ends the wait in loadAdRoutine.
		/// </summary>
		public void AdLoaded(string adUnit)
		{
			_adUnitToLoadedMapping[adUnit] = true;
			_status = "Loaded " + adUnit;
		}

		/// <summary>
		/// The unit is not recorded, so any load or play routine currently waiting treats this as
		/// its own failure.
		/// </summary>
		public void AdFailed(string error)
		{
			_status = "Error: " + error;
			_adFailed = true;
		}

		/// <summary>
		/// Called on close; clearing the loaded flag makes the next CLoadAd or PlayAd send a fresh
		/// request.
		/// </summary>
		public void AdDismissed(string adUnit)
		{
			_adUnitToLoadedMapping[adUnit] = false;
			_status = string.Empty;
		}

		/// <summary>
		/// The getter is private and the setter writes the status text only when set true;
		/// OnConsentDialogShownEvent sets it false so a later form request waits for a new load.
		/// </summary>
		public bool ConsentDialogLoaded
		{
			private get
			{
				return _consentDialogLoaded;
			}
			set
			{
				_consentDialogLoaded = value;
				if (_consentDialogLoaded)
				{
					_status = "Consent dialog loaded";
				}
			}
		}

		/// <summary>
		/// The listeners are added before any waiting, so load and play messages sent early start
		/// coroutines that wait for the state maps.
		/// </summary>
		private IEnumerator Start()
		{
			Debug.Log("Will start");
			ConsentDialogLoaded = false;
			Messenger.AddPersistentListener<CLoadAd>(OnLoadAd);
			Messenger.AddPersistentListener<CPlayAd>(OnPlayAd);
			Messenger.AddPersistentListener<CShowAdsConsentForm>(OnShowConsentForm);
			Messenger.AddListener<NGameRulesUpdated>(delegate
			{
				didLoadGameRules = true;
			});
			if (waitForGameRules)
			{
				Debug.Log("Will wait for game rules");
				while (!didLoadGameRules)
				{
					yield return null;
				}
				while (GameRulesManager.rules == null)
				{
					yield return null;
				}
				Debug.Log("did get game rules");
				List<string> formats = new List<string>();
				// Each format contributes one unit id in array order, the phone or tablet one
				// chosen by GetId.
				int l = GameRulesManager.rules.adRulesData.adFormats.Length;
				for (int i = 0; i < l; i++)
				{
					AdRulesData.AdFormat format = GameRulesManager.rules.adRulesData.adFormats[i];
					formats.Add(GetId(format));
				}
				_rewardedVideoAdUnits = formats.ToArray();
			}
			// Needs at least one ad format: an empty unit array throws IndexOutOfRangeException
			// here and the SDK is never initialised. The first id serves only to configure the
			// SDK.
			string anyAdUnitId = _rewardedVideoAdUnits[0];
			MoPubBase.SdkConfiguration sdkConfig = new MoPubBase.SdkConfiguration
			{
				AdUnitId = anyAdUnitId
			};
			Debug.Log("Will init");
			MoPubAndroid.InitializeSdk(sdkConfig);
			Debug.Log("Will wait for mopub init");
			while (!MoPubAndroid.IsSdkInitialized)
			{
				yield return null;
			}
			// Registered only after init, so doLoadAdMsg and doPlayAdMsg keep waiting until this point.
			AddAdUnitsToStateMaps(_rewardedVideoAdUnits);
			MoPubAndroid.LoadRewardedVideoPluginsForAdUnits(_rewardedVideoAdUnits);
		}

		private string GetId(AdRulesData.AdFormat format)
		{
			return isTablet() ? format.tabletUnitAndroid : format.phoneUnitAndroid;
		}

		/// <summary>
		/// Above 6.5 inches the tablet units are used. Example: 1080 by 1920 px at 420 dpi is 2.57
		/// by 4.57 inches, a 5.25-inch diagonal, so phone units are chosen.
		/// </summary>
		private bool isTablet()
		{
			if (_didCheckTablet)
			{
				return _isTablet;
			}
			_didCheckTablet = true;
			_isTablet = DeviceDiagonalSizeInInches() > 6.5f;
			return _isTablet;
		}

		private static float DeviceDiagonalSizeInInches()
		{
			// If Screen.dpi is 0 the float divisions give infinity, so the device counts as a
			// tablet.
			float screenWidthInInches = (float)Screen.width / Screen.dpi;
			float screenHeightInInches = (float)Screen.height / Screen.dpi;
			float diagonalInches = Mathf.Sqrt(Mathf.Pow(screenWidthInInches, 2f) + Mathf.Pow(screenHeightInInches, 2f));
			return diagonalInches;
		}

		public void LoadAd(string id, Action<string> callback)
		{
			Debug.Log("Will load ad");
			StartCoroutine(loadAdRoutine(id, callback));
		}

		/// <summary>
		/// Repeats the rules and init waits so direct callers of LoadAd wait as well. Clears the
		/// shared failure flag, requests the unit, then polls each frame until it is loaded or any
		/// failure arrives; the callback receives the id on success and an empty string on failure.
		/// </summary>
		private IEnumerator loadAdRoutine(string id, Action<string> callback)
		{
			Debug.Log("starting routine");
			if (waitForGameRules)
			{
				Debug.Log("waiting for game rules");
				while (!didLoadGameRules)
				{
					yield return null;
				}
				while (GameRulesManager.rules == null)
				{
					yield return null;
				}
			}
			Debug.Log("waiting for init");
			while (!MoPubAndroid.IsSdkInitialized)
			{
				yield return null;
			}
			_adFailed = false;
			Debug.Log("request ad " + id);
			MoPubAndroid.RequestRewardedVideo(id);
			Debug.Log("wait for ad load complete");
			// The id must be registered in the map, or the indexer throws KeyNotFoundException.
			while (!_adFailed && !_adUnitToLoadedMapping[id])
			{
				yield return null;
			}
			if (_adFailed)
			{
				Debug.Log("ad load failed");
				callback(string.Empty);
			}
			else
			{
				Debug.Log("ad load succeeded");
				callback(id);
			}
		}

		/// <summary>
		/// Requests are ignored unless GDPR applies and the SDK says the dialog should be shown;
		/// the coroutine checks the same conditions again.
		/// </summary>
		public void OnShowConsentForm(CShowAdsConsentForm msg)
		{
			if (MoPubAndroid.IsGdprApplicable == true && MoPubAndroid.ShouldShowConsentDialog)
			{
				StartCoroutine(doShowConsentForm());
			}
		}

		/// <summary>
		/// Resets the dialog flags, asks the SDK to load the dialog and polls until the loaded or
		/// failed event; the dialog is shown only when loading did not fail.
		/// </summary>
		private IEnumerator doShowConsentForm()
		{
			_consentDialogFailed = false;
			_consentDialogShown = false;
			_consentDialogChanged = false;
			if (MoPubAndroid.IsGdprApplicable == true && MoPubAndroid.ShouldShowConsentDialog)
			{
				Debug.Log("Will load consent form");
				MoPubAndroid.LoadConsentDialog();
				Debug.Log("Wait for consent form load");
				while (!ConsentDialogLoaded && !_consentDialogFailed)
				{
					yield return null;
				}
				Debug.Log("Will show consent form");
				if (!_consentDialogFailed)
				{
					MoPubAndroid.ShowConsentDialog();
				}
			}
		}

		/// <summary>
		/// An unloaded unit is loaded first and played only when the load reports this same id; any
		/// other load result gives the callback false.
		/// </summary>
		public void PlayAd(string id, Action<bool> callback)
		{
			Debug.Log("Will play ad");
			if (!_adUnitToLoadedMapping.ContainsKey(id) || !_adUnitToLoadedMapping[id])
			{
				Debug.Log("must load ad first");
				LoadAd(id, delegate(string s)
				{
					if (string.IsNullOrEmpty(s) || s != id)
					{
						Debug.Log("failed");
						callback(false);
					}
					else
					{
						Debug.Log("did load, now play");
						StartCoroutine(playAdRoutine(id, callback));
					}
				});
			}
			else
			{
				StartCoroutine(playAdRoutine(id, callback));
			}
		}

		/// <summary>
		/// Checks readiness again, since an expiry event can clear the loaded flag between PlayAd's
		/// check and this coroutine.
		/// </summary>
		private IEnumerator playAdRoutine(string id, Action<bool> callback)
		{
			Debug.Log("starting play routine");
			if (!_adUnitToLoadedMapping.ContainsKey(id) || !_adUnitToLoadedMapping[id])
			{
				callback(false);
				Debug.Log("no such ad");
				yield break;
			}
			Debug.Log("will show");
			_adFailed = false;
			// Cleared before showing so a shown flag left from an earlier play cannot end the wait
			// early.
			_adUnitToShownMapping[id] = false;
			MoPubAndroid.ShowRewardedVideo(id);
			Debug.Log("wait for show complete");
			// Ends on whichever of the shown or reward-received events comes first, so
			// callback(true) reports that display started, not that the ad closed.
			while (!_adFailed && !_adUnitToShownMapping[id])
			{
				yield return null;
			}
			if (_adFailed)
			{
				Debug.Log("ad failed");
				callback(false);
			}
			else
			{
				Debug.Log("ad success");
				callback(true);
			}
		}

		/// <summary>
		/// Returns null while the field still holds the placeholder text, otherwise the field
		/// unchanged.
		/// </summary>
		private static string GetCustomData(string customDataFieldValue)
		{
			return (customDataFieldValue != _customDataDefaultText) ? customDataFieldValue : null;
		}

		/// <summary>
		/// Ids longer than 10 characters become "Request " plus their first 10 characters and
		/// "..."; shorter ids come back without the prefix.
		/// </summary>
		private static string CreateRequestButtonLabel(string adUnit)
		{
			if (adUnit.Length > 10)
			{
				return "Request " + adUnit.Substring(0, 10) + "...";
			}
			return adUnit;
		}

		/// <summary>
		/// MoPubManager events are static, so each handler added here is removed in OnDisable in a
		/// matching pair; a handler left out there would keep firing on a disabled controller.
		/// </summary>
		private void OnEnable()
		{
			MoPubManager.OnSdkInitalizedEvent += OnSdkInitalizedEvent;
			MoPubManager.OnConsentStatusChangedEvent += OnConsentStatusChangedEvent;
			MoPubManager.OnConsentDialogLoadedEvent += OnConsentDialogLoadedEvent;
			MoPubManager.OnConsentDialogFailedEvent += OnConsentDialogFailedEvent;
			MoPubManager.OnConsentDialogShownEvent += OnConsentDialogShownEvent;
			MoPubManager.OnRewardedVideoLoadedEvent += OnRewardedVideoLoadedEvent;
			MoPubManager.OnRewardedVideoFailedEvent += OnRewardedVideoFailedEvent;
			MoPubManager.OnRewardedVideoExpiredEvent += OnRewardedVideoExpiredEvent;
			MoPubManager.OnRewardedVideoShownEvent += OnRewardedVideoShownEvent;
			MoPubManager.OnRewardedVideoClickedEvent += OnRewardedVideoClickedEvent;
			MoPubManager.OnRewardedVideoFailedToPlayEvent += OnRewardedVideoFailedToPlayEvent;
			MoPubManager.OnRewardedVideoReceivedRewardEvent += OnRewardedVideoReceivedRewardEvent;
			MoPubManager.OnRewardedVideoClosedEvent += OnRewardedVideoClosedEvent;
			MoPubManager.OnRewardedVideoLeavingApplicationEvent += OnRewardedVideoLeavingApplicationEvent;
		}

		private void OnDisable()
		{
			MoPubManager.OnSdkInitalizedEvent -= OnSdkInitalizedEvent;
			MoPubManager.OnConsentStatusChangedEvent -= OnConsentStatusChangedEvent;
			MoPubManager.OnConsentDialogLoadedEvent -= OnConsentDialogLoadedEvent;
			MoPubManager.OnConsentDialogFailedEvent -= OnConsentDialogFailedEvent;
			MoPubManager.OnConsentDialogShownEvent -= OnConsentDialogShownEvent;
			MoPubManager.OnRewardedVideoLoadedEvent -= OnRewardedVideoLoadedEvent;
			MoPubManager.OnRewardedVideoFailedEvent -= OnRewardedVideoFailedEvent;
			MoPubManager.OnRewardedVideoExpiredEvent -= OnRewardedVideoExpiredEvent;
			MoPubManager.OnRewardedVideoShownEvent -= OnRewardedVideoShownEvent;
			MoPubManager.OnRewardedVideoClickedEvent -= OnRewardedVideoClickedEvent;
			MoPubManager.OnRewardedVideoFailedToPlayEvent -= OnRewardedVideoFailedToPlayEvent;
			MoPubManager.OnRewardedVideoReceivedRewardEvent -= OnRewardedVideoReceivedRewardEvent;
			MoPubManager.OnRewardedVideoClosedEvent -= OnRewardedVideoClosedEvent;
			MoPubManager.OnRewardedVideoLeavingApplicationEvent -= OnRewardedVideoLeavingApplicationEvent;
		}

		private void OnSdkInitalizedEvent(string e)
		{
			Debug.Log("SDK init event: " + e);
		}

		/// <summary>
		/// Builds for example "Failed to load rewarded video ad unit X: &lt;error&gt;", the colon
		/// part only when error is non-empty, and sets the shared failure flag through the
		/// one-argument overload.
		/// </summary>
		private void AdFailed(string adUnitId, string action, string error)
		{
			string msg = "Failed to " + action + " ad unit " + adUnitId;
			if (!string.IsNullOrEmpty(error))
			{
				msg = msg + ": " + error;
			}
			Debug.LogError(msg);
			AdFailed(msg);
		}

		private void OnConsentStatusChangedEvent(MoPubBase.Consent.Status oldStatus, MoPubBase.Consent.Status newStatus, bool canCollectPersonalInfo)
		{
			Debug.Log("OnConsetStatusChangedEvent: old=" + oldStatus + " new=" + newStatus + " personalInfoOk=" + canCollectPersonalInfo);
			ConsentStatusChanged(newStatus, canCollectPersonalInfo);
			_consentDialogChanged = true;
		}

		private void OnConsentDialogLoadedEvent()
		{
			Debug.Log("OnConsentDialogLoadedEvent: dialog loaded");
			ConsentDialogLoaded = true;
		}

		private void OnConsentDialogFailedEvent(string err)
		{
			Debug.Log("OnConsentDialogFailedEvent: error = " + err);
			_consentDialogFailed = true;
		}

		private void OnConsentDialogShownEvent()
		{
			Debug.Log("OnConsentDialogShownEvent: dialog shown");
			_consentDialogShown = true;
			ConsentDialogLoaded = false;
		}

		private void OnRewardedVideoLoadedEvent(string adUnitId)
		{
			Debug.Log("OnRewardedVideoLoadedEvent: " + adUnitId);
			List<MoPubBase.Reward> availableRewards = MoPubAndroid.GetAvailableRewards(adUnitId);
			AdLoaded(adUnitId);
			LoadAvailableRewards(adUnitId, availableRewards);
		}

		private void OnRewardedVideoFailedEvent(string adUnitId, string error)
		{
			AdFailed(adUnitId, "load rewarded video", error);
		}

		/// <summary>
		/// An expired ad is no longer ready and also counts as a failure for any running wait.
		/// </summary>
		private void OnRewardedVideoExpiredEvent(string adUnitId)
		{
			Debug.Log("OnRewardedVideoExpiredEvent: " + adUnitId);
			_adUnitToLoadedMapping[adUnitId] = false;
			AdFailed(adUnitId, "video expired", string.Empty);
		}

		/// <summary>
		/// Showing uses up the ad, so it is marked not loaded; the shown flag ends playAdRoutine's
		/// wait.
		/// </summary>
		private void OnRewardedVideoShownEvent(string adUnitId)
		{
			Debug.Log("OnRewardedVideoShownEvent: " + adUnitId);
			_adUnitToLoadedMapping[adUnitId] = false;
			_adUnitToShownMapping[adUnitId] = true;
		}

		private void OnRewardedVideoClickedEvent(string adUnitId)
		{
			Debug.Log("OnRewardedVideoClickedEvent: " + adUnitId);
		}

		private void OnRewardedVideoFailedToPlayEvent(string adUnitId, string error)
		{
			AdFailed(adUnitId, "play rewarded video", error);
		}

		/// <summary>
		/// Also sets the shown flag, so a reward arriving without a shown event still ends
		/// playAdRoutine's wait.
		/// </summary>
		private void OnRewardedVideoReceivedRewardEvent(string adUnitId, string label, float amount)
		{
			Debug.Log("OnRewardedVideoReceivedRewardEvent for ad unit id " + adUnitId + " currency:" + label + " amount:" + amount);
			_adUnitToShownMapping[adUnitId] = true;
		}

		private void OnRewardedVideoClosedEvent(string adUnitId)
		{
			Debug.Log("OnRewardedVideoClosedEvent: " + adUnitId);
			AdDismissed(adUnitId);
		}

		private void OnRewardedVideoLeavingApplicationEvent(string adUnitId)
		{
			Debug.Log("OnRewardedVideoLeavingApplicationEvent: " + adUnitId);
		}
	}
}
