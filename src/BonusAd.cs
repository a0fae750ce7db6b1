/*
 * Doubles the result panel reward through an ad: a click sends CSendBonusRewardAction, an
 * NBonusConfirmed message plays the ad, and when it finishes the reward is doubled and user data
 * refreshed.
 */
using SollaVik;
using PitchInvaders.Networking.REST;
using PitchInvaders.Transport;
using PitchInvaders.UI.Panels;

public class BonusAd : RequireAdLoad
{
	public ResultLocalPanel resultPanel;

	public override void Init()
	{
		base.Init();
		Messenger.AddPersistentListener<NBonusConfirmed>(OnBonusConfirmed);
	}

	public void OnBonusConfirmed(NBonusConfirmed msg)
	{
		DoPlayAd();
	}

	public override void AdFinishedPlaying()
	{
		base.AdFinishedPlaying();
		resultPanel.UpdateReward(resultPanel.reward * 2);
		Messenger.Dispatch(new CNetworkRefreshUserData());
	}

	public override void StartTriggerReward()
	{
		base.StartTriggerReward();
		Messenger.Dispatch(new CSendBonusRewardAction());
	}
}
