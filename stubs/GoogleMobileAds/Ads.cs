// Stand-in for the ad SDK (GoogleMobileAds.Api; AdFailedToLoadEventArgs stands in src/). Ads load
// at once; a banner shows and hides; an interstitial prints a line and closes; a rewarded video
// prints a line, pays its reward and closes. Nothing is fetched or drawn.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public sealed class AdRequest
    {
        public sealed class Builder
        {
            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }

    public sealed class AdSize
    {
        public static readonly AdSize Banner = new AdSize();
    }

    public enum AdPosition
    {
        Bottom,
    }

    public sealed class Reward : EventArgs
    {
    }

    public sealed class BannerView
    {
        readonly string adUnitId;

        public BannerView(string adUnitId, AdSize size, AdPosition position)
        {
            this.adUnitId = adUnitId;
        }

        /// <summary>As on a device, a loaded banner shows itself.</summary>
        public void LoadAd(AdRequest request)
        {
            Show();
        }

        public void Show()
        {
            Debug.Log("Banner shown (" + adUnitId + ")");
        }

        public void Hide()
        {
            Debug.Log("Banner hidden (" + adUnitId + ")");
        }
    }

    public sealed class InterstitialAd
    {
        readonly string adUnitId;
        bool loaded;

        public InterstitialAd(string adUnitId)
        {
            this.adUnitId = adUnitId;
        }

        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        public void LoadAd(AdRequest request)
        {
            // Loading always succeeds at once here and OnAdFailedToLoad is never raised, while the
            // real SDK loads over the network and can fail.
            loaded = true;
        }

        public bool IsLoaded()
        {
            return loaded;
        }

        public void Show()
        {
            loaded = false;
            Debug.Log("Interstitial shown (" + adUnitId + ")");
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }
    }

    public sealed class RewardBasedVideoAd
    {
        static readonly RewardBasedVideoAd instance = new RewardBasedVideoAd();
        string adUnitId;

        public static RewardBasedVideoAd Instance { get { return instance; } }

        public event EventHandler<Reward> OnAdRewarded;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        public void LoadAd(AdRequest request, string adUnitId)
        {
            this.adUnitId = adUnitId;
        }

        public bool IsLoaded()
        {
            return adUnitId != null;
        }

        public void Show()
        {
            string shown = adUnitId;
            adUnitId = null;
            Debug.Log("Rewarded video shown (" + shown + ")");
            // The reward and the close follow straight away, while in the real SDK they wait on
            // the user watching and dismissing the video.
            OnAdRewarded?.Invoke(this, new Reward());
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }
    }
}
