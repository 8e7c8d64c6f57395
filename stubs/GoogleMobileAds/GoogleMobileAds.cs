// Stand-in for the Google Mobile Ads SDK (GoogleMobileAds.Api): ads are not rebuilt. A requested ad loads on the next
// frame; a shown interstitial opens and closes; a shown rewarded video opens, starts, rewards and closes, as if watched.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        public static void Initialize(string appId) => Debug.Log("MobileAds initialized for " + appId);
    }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() => new AdRequest();
        }
    }

    public class AdFailedToLoadEventArgs : EventArgs { }

    public class Reward : EventArgs
    {
        public string Type { get; set; }
        public double Amount { get; set; }
    }

    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize(320, 50);
        public AdSize(int width, int height) { Width = width; Height = height; }
        public int Width { get; }
        public int Height { get; }
    }

    public enum AdPosition { Bottom }

    public class InterstitialAd
    {
        bool loaded;
        public InterstitialAd(string adUnitId) { AdUnitId = adUnitId; }
        public string AdUnitId { get; }
        public event EventHandler<EventArgs> OnAdLoaded, OnAdOpening, OnAdClosed, OnAdLeavingApplication;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        /// <summary>
        /// The request is ignored and the load always succeeds on the next frame; OnAdFailedToLoad
        /// and OnAdLeavingApplication are never raised here, unlike the SDK, where a load can fail.
        /// </summary>
        public void LoadAd(AdRequest request) => Host.NextFrame(() => { loaded = true; OnAdLoaded?.Invoke(this, EventArgs.Empty); });
        public bool IsLoaded() => loaded;

        public void Show()
        {
            if (!loaded) return;
            loaded = false;
            OnAdOpening?.Invoke(this, EventArgs.Empty);
            Host.NextFrame(() => OnAdClosed?.Invoke(this, EventArgs.Empty));
        }

        public void Destroy() => loaded = false;
    }

    public class BannerView
    {
        bool loaded;
        /// <summary>
        /// The size argument is not kept here.
        /// </summary>
        public BannerView(string adUnitId, AdSize size, AdPosition position) { AdUnitId = adUnitId; Position = position; }
        public string AdUnitId { get; }
        public AdPosition Position { get; }
        public bool Visible { get; private set; }
        public event EventHandler<EventArgs> OnAdLoaded, OnAdOpening, OnAdClosed, OnAdLeavingApplication;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public void LoadAd(AdRequest request) => Host.NextFrame(() => { loaded = true; Visible = true; OnAdLoaded?.Invoke(this, EventArgs.Empty); });
        public void Show() => Visible = loaded;
        public void Hide() => Visible = false;
        public void Destroy() { loaded = false; Visible = false; }
    }

    public class RewardBasedVideoAd
    {
        bool loaded;
        public static RewardBasedVideoAd Instance { get; } = new RewardBasedVideoAd();
        public event EventHandler<EventArgs> OnAdLoaded, OnAdOpening, OnAdStarted, OnAdClosed, OnAdLeavingApplication, OnAdCompleted;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<Reward> OnAdRewarded;
        public void LoadAd(AdRequest request, string adUnitId) => Host.NextFrame(() => { loaded = true; OnAdLoaded?.Invoke(this, EventArgs.Empty); });
        public bool IsLoaded() => loaded;

        public void Show()
        {
            if (!loaded) return;
            loaded = false;
            OnAdOpening?.Invoke(this, EventArgs.Empty);
            OnAdStarted?.Invoke(this, EventArgs.Empty);
            Host.NextFrame(() =>
            {
                OnAdCompleted?.Invoke(this, EventArgs.Empty);
                // The reward is fixed here; in the SDK its type and amount come from the ad unit's
                // settings.
                OnAdRewarded?.Invoke(this, new Reward { Type = "coins", Amount = 1 });
                OnAdClosed?.Invoke(this, EventArgs.Empty);
            });
        }
    }
}
