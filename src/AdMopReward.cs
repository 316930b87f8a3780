using System;
using UnityEngine;
using GoogleMobileAds.Api;

/// <summary>
/// Rewarded video on ManagerAd for the shop's free gold. One is loaded ahead, and the next is
/// loaded when it closes. Only its reward pays the free gold, through Manager.FreeGoldReward.
/// </summary>
public class AdMopReward : MonoBehaviour
{
	const string adUnitId = "reward";
	RewardBasedVideoAd rewardBasedVideo;

	void Start()
	{
		rewardBasedVideo = RewardBasedVideoAd.Instance;
		rewardBasedVideo.OnAdRewarded += HandleRewardBasedVideoRewarded;
		rewardBasedVideo.OnAdClosed += HandleRewardBasedVideoClosed;
		rewardBasedVideo.OnAdFailedToLoad += HandleRewardBasedVideoFailedToLoad;
		RequestRewardBasedVideo();
	}

	void RequestRewardBasedVideo()
	{
		rewardBasedVideo.LoadAd(new AdRequest.Builder().Build(), adUnitId);
	}

	public void ShowRewardBasedVideo()
	{
		if (rewardBasedVideo.IsLoaded())
		{
			rewardBasedVideo.Show();
		}
	}

	void HandleRewardBasedVideoRewarded(object sender, Reward args)
	{
		Manager.Instance.FreeGoldReward();
	}

	void HandleRewardBasedVideoClosed(object sender, EventArgs args)
	{
		RequestRewardBasedVideo();
	}

	void HandleRewardBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs args)
	{
		Debug.Log("Rewarded video failed to load: " + args.Message);
	}
}
