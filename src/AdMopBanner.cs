using UnityEngine;
using GoogleMobileAds.Api;

/// <summary>
/// Banner ad at the bottom of the screen, on ManagerAd. Manager.BannerSet decides when it shows.
/// </summary>
public class AdMopBanner : MonoBehaviour
{
	const string adUnitId = "banner";
	BannerView bannerView;

	/// <summary>
	/// Loads the banner and keeps it hidden until BannerShow, since a loaded banner shows itself.
	/// </summary>
	public void BannerInit()
	{
		bannerView = new BannerView(adUnitId, AdSize.Banner, AdPosition.Bottom);
		bannerView.LoadAd(new AdRequest.Builder().Build());
		bannerView.Hide();
	}

	public void BannerShow()
	{
		bannerView.Show();
	}

	public void BannerHide()
	{
		bannerView.Hide();
	}
}
