using System;
using UnityEngine;
using GoogleMobileAds.Api;

/// <summary>
/// Full-screen ad on ManagerAd. One is loaded ahead, and the next is loaded when it closes.
/// </summary>
public class AdMopInterstitial : MonoBehaviour
{
	const string adUnitId = "interstitial";
	InterstitialAd interstitial;

	void Start()
	{
		RequestInterstitial();
	}

	void RequestInterstitial()
	{
		interstitial = new InterstitialAd(adUnitId);
		interstitial.OnAdClosed += HandleOnAdClosed;
		interstitial.OnAdFailedToLoad += HandleOnAdFailedToLoad;
		interstitial.LoadAd(new AdRequest.Builder().Build());
	}

	public void ShowInterstitialAd()
	{
		if (interstitial.IsLoaded())
		{
			interstitial.Show();
		}
	}

	void HandleOnAdClosed(object sender, EventArgs args)
	{
		RequestInterstitial();
	}

	void HandleOnAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
	{
		Debug.Log("Interstitial failed to load: " + args.Message);
	}
}
