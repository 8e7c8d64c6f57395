/*
 * Wraps Google Mobile Ads interstitial and banner ads behind a lazily created singleton whose
 * constructor initializes the SDK. Interstitials are built and loaded by RequestInterstitial and
 * shown by InterShow. After a close or a failed load, the ad object is destroyed and nulled so the
 * next request builds a fresh one, and a close also preloads the next ad. ShowEndGame gates shows
 * on a count stored in ObscuredPrefs, and the close handler runs the caller's callback once. Each
 * RequestBanner call rebuilds the banner, and its load callbacks set _isbannerLoaded and act on
 * _autoShow.
 */
using GoogleMobileAds.Api;
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using JALLEVIO.StickmanArcher.Manager;

namespace AdsManager
{
public class AdmobAds
{
    private static AdmobAds _instance;

    private readonly string _admobId = "ca-app-pub-3940256099942544/8691691433";
    private readonly string _bannerId = "ca-app-pub-3940256099942544/6300978111";
    private InterstitialAd _interstitial;
    private BannerView _bannerView;

    /// <summary>
    /// Set by RequestBanner and read when the banner finishes loading, to decide whether to show it
    /// at once.
    /// </summary>
    private bool _autoShow = false;
    private bool _isbannerLoaded = false;
    private int _adsCounter = 0;
    private Action onClosedAdsIntersitial;

    public static AdmobAds Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new AdmobAds("ca-app-pub-3940256099942544/8691691433");
            }
            return _instance;
        }
    }

    /// <summary>
    /// True only when the stored count is a multiple of 3 and the current wave is past 7. Count 6
    /// with wave 8 gives true, while count 6 with wave 7, or count 4 with wave 9, gives false. A
    /// missing key reads as 0, which counts as a multiple of 3.
    /// </summary>
    public static bool IsShowAdsInterstitial
    {
        get
        {
            int counterAds = ObscuredPrefs.GetInt("count_show_ads_full", 0);
            bool result = BattleManager.Instance.CurrentWave > 7;
            return (counterAds % 3 == 0 && result);
        }
    }

    public AdmobAds(string appId)
    {
        MobileAds.Initialize(appId);
    }

    /// <summary>
    /// Does nothing, not even a load request, when no interstitial is loaded. The callback is
    /// stored before the count check, so if the count skips the show, the callback stays pending
    /// and runs on the next interstitial close. The count read is written back unchanged, or as 0
    /// after a show: a stored 4 shows nothing and writes 4.
    /// </summary>
    public void ShowEndGame(Action onClosedAds)
    {
        if (_interstitial == null || !_interstitial.IsLoaded())
            return;
        onClosedAdsIntersitial = onClosedAds;
        _adsCounter = ObscuredPrefs.GetInt("count_show_ads_full", 0);
        if (_adsCounter % 3 == 0)
        {
            ShowInterstitial();
            _adsCounter = 0;
        }

        ObscuredPrefs.SetInt("count_show_ads_full", _adsCounter);
    }

    public void ForceShowInterstitial()
    {
        InterShow();
    }

    public bool ShowInterstitial()
    {       
        return InterShow();
    }

    /// <summary>
    /// Shows a loaded ad and returns true; otherwise it starts a load and returns false, so the
    /// caller must try again later.
    /// </summary>
    private bool InterShow()
    {
        if (_interstitial != null && _interstitial.IsLoaded())
        {
            _interstitial.Show();
            return true;
        }

        RequestInterstitial();
        return false;
    }

    /// <summary>
    /// Acts only when no ad object exists, so a call while a load is pending does not start a
    /// second one. The failure and close handlers null the field to allow the next request.
    /// </summary>
    public void RequestInterstitial()
    {
        if (_interstitial == null)
        {
            _interstitial = new InterstitialAd(_admobId);
            _interstitial.OnAdLoaded += HandleInterstitialLoaded;
            _interstitial.OnAdFailedToLoad += HandleInterstitialFailedToLoad;
            _interstitial.OnAdOpening += HandleInterstitialOpened;
            _interstitial.OnAdClosed += HandleInterstitialClosed;
            _interstitial.OnAdLeavingApplication += HandleInterstitialLeftApplication;
            _interstitial.LoadAd(createAdRequest());
        }
    }

    public bool IsLoaded()
    {
        if (_interstitial == null)
        {
            RequestInterstitial();
            return _interstitial.IsLoaded();
        }
        return _interstitial.IsLoaded();
    }

    private AdRequest createAdRequest()
    {
        return new AdRequest.Builder().Build();
    }

    /// <summary>
    /// Any previous banner is hidden and destroyed first, so only one view exists. _isbannerLoaded
    /// keeps its old value until this view's load or failure callback runs.
    /// </summary>
    public void RequestBanner(bool autoShow = false)
    {
        _autoShow = autoShow;
        if (_bannerView != null)
        {
            _bannerView.Hide();
            _bannerView.Destroy();
        }

        // Create a banner at the bottom of the screen.
        _bannerView = new BannerView(_bannerId, AdSize.Banner, AdPosition.Bottom);

        // Called when an ad request has successfully loaded.
        _bannerView.OnAdLoaded += HandleOnAdLoaded;
        // Called when an ad request failed to load.
        _bannerView.OnAdFailedToLoad += HandleOnAdFailedToLoad;
        // Called when an ad is clicked.
        _bannerView.OnAdOpening += HandleOnAdOpened;
        // Called when the user returned from the app after an ad click.
        _bannerView.OnAdClosed += HandleOnAdClosed;
        // Called when the ad click caused the user to leave the application.
        _bannerView.OnAdLeavingApplication += HandleOnAdLeavingApplication;


        // Create an empty ad request.
        AdRequest request = new AdRequest.Builder().Build();
        // Load the banner with the request.
        _bannerView.LoadAd(request);
    }

    public bool IsBannerLoaded()
    {
        if (_bannerView == null)
        {
            RequestBanner(false);
        }
        return _isbannerLoaded;
    }

    /// <summary>
    /// When no banner exists, it requests one with auto show and also calls Show at once on the
    /// view that is still loading.
    /// </summary>
    public void ShowBanner()
    {
        if (_bannerView == null)
        {
            RequestBanner(true);
        }
        _bannerView.Show();
    }

    public void HideBanner()
    {
        if (_bannerView != null)
        {
            _bannerView.Hide();
        }
    }
    #region Intersitual Event
    private void HandleInterstitialLoaded(object sender, EventArgs args)
    {
    }

    /// <summary>
    /// Destroying and nulling the ad lets the next RequestInterstitial build a new one instead of
    /// returning early.
    /// </summary>
    private void HandleInterstitialFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        _interstitial.Destroy();
        _interstitial = null;
    }

    private void HandleInterstitialOpened(object sender, EventArgs args)
    {
    }

    /// <summary>
    /// The callback is cleared after one run so it fires once per show, then the shown ad is
    /// dropped and the next one preloaded.
    /// </summary>
    private void HandleInterstitialClosed(object sender, EventArgs args)
    {
        if (onClosedAdsIntersitial != null)
        {
            onClosedAdsIntersitial();
            onClosedAdsIntersitial = null;
        }

        _interstitial.Destroy();
        _interstitial = null;
        RequestInterstitial();
    }

    private void HandleInterstitialLeftApplication(object sender, EventArgs args)
    {
    }
    #endregion

    #region Banner Callback handlers
    /// <summary>
    /// When auto show was requested, the banner is displayed as soon as it loads.
    /// </summary>
    public void HandleOnAdLoaded(object sender, EventArgs args)
    {
        _isbannerLoaded = true;
        if (_autoShow)
        {
            ShowBanner();
        }
    }

    public void HandleOnAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        _isbannerLoaded = false;
    }

    public void HandleOnAdOpened(object sender, EventArgs args)
    {
    }

    public void HandleOnAdClosed(object sender, EventArgs args)
    {
        _isbannerLoaded = false;
    }

    public void HandleOnAdLeftApplication(object sender, EventArgs args)
    {
    }

    public void HandleOnAdLeavingApplication(object sender, EventArgs args)
    {
    }
    #endregion
}
}
