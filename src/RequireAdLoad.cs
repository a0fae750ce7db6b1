/*
 * Base for an ad button: Awake calls the overridable Init, OnEnable hides the content, and Load
 * shows it only when CLoadAd reports success. A click requests the GDPR consent form when needed,
 * otherwise runs StartTriggerReward and hides the content.
 */
using SollaVik;
using SollaVik.UI.Buttons;
using PitchInvaders.Ads;
using UnityEngine;

public class RequireAdLoad : MonoBehaviour
{
	public string adName;

	public GameObject content;

	public BasicButton adButton;

	public virtual void StartTriggerReward()
	{
	}

	private void Awake()
	{
		Init();
	}

	public virtual void Init()
	{
	}

	public virtual void AdFinishedPlaying()
	{
	}

	private void OnEnable()
	{
		HideContent();
	}

	private void Start()
	{
		adButton.Initialise();
		adButton.OnClickDelayed += delegate
		{
			// While consent is still needed the click only asks for the form; the reward path
			// waits for a later click.
			if (MoPubAndroid.IsGdprApplicable == true && MoPubAndroid.ShouldShowConsentDialog)
			{
				Messenger.Dispatch(new CShowAdsConsentForm());
			}
			else
			{
				StartTriggerReward();
				HideContent();
			}
		};
	}

	public virtual void DoPlayAd()
	{
		Messenger.Dispatch(new CPlayAd
		{
			name = adName,
			callback = delegate(bool success)
			{
				Debug.Log("Show reward! success:" + success);
				AdFinishedPlaying();
			}
		});
	}

	public virtual void Load()
	{
		HideContent();
		Messenger.Dispatch(new CLoadAd
		{
			name = adName,
			callback = delegate(bool success)
			{
				if (success)
				{
					ShowContent();
					Debug.Log("SUCCESS! show ad button content");
				}
				else
				{
					HideContent();
					Debug.Log("FAIL! hide ad button content");
				}
			}
		});
	}

	protected void ShowContent()
	{
		content.SetActive(true);
	}

	protected void HideContent()
	{
		content.SetActive(false);
	}
}
