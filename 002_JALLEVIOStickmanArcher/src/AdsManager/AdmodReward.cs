/*
 * Wraps the Google Mobile Ads RewardBasedVideoAd singleton behind a lazily created instance. Init
 * must run first: it stores the ready callback, subscribes the event handlers once and starts the
 * first load, and Request, IsReady and Show rely on the reference it sets. Show stores the
 * caller's callbacks and displays a loaded video. The close handler then reports Finished or
 * Skipped, depending on whether the reward event fired, and starts the next load. Release
 * unsubscribes everything and drops the instance, so the next Instance access builds a fresh one.
 */
using GoogleMobileAds.Api;
using System;



namespace AdsManager
{
    public class AdmodReward
    {
        private bool rewardBasedEventHandlersSet = false;
        private RewardBasedVideoAd rewardBasedVideo;
        /// <summary>
        /// Reset by each Show and set by the reward event, so the close handler can tell a
        /// completed view from a skipped one.
        /// </summary>
        private bool isRewarded = false;

        private static AdmodReward _instance;

        public static AdmodReward Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new AdmodReward();
                }
                return _instance;
            }
        }

        public enum ShowResult
        {
            Failed,
            Skipped,
            Finished
        }

        private string APP_ID = "YOUR_REWARDED_AD_UNIT_ID";

        /// <summary>
        /// Handlers are removed only when Init has set the video reference; the instance is cleared
        /// either way.
        /// </summary>
        public static void Release()
        {
            if (_instance != null)
            {
                if (_instance.rewardBasedVideo != null)
                {
                    _instance.OnAdsReady = null;
                    _instance.rewardBasedVideo.OnAdLoaded -= _instance.HandleRewardBasedVideoLoaded;
                    _instance.rewardBasedVideo.OnAdFailedToLoad -= _instance.HandleRewardBasedVideoFailedToLoad;
                    _instance.rewardBasedVideo.OnAdOpening -= _instance.HandleRewardBasedVideoOpened;
                    _instance.rewardBasedVideo.OnAdStarted -= _instance.HandleRewardBasedVideoStarted;
                    _instance.rewardBasedVideo.OnAdRewarded -= _instance.HandleRewardBasedVideoRewarded;
                    _instance.rewardBasedVideo.OnAdClosed -= _instance.HandleRewardBasedVideoClosed;
                    _instance.rewardBasedVideo.OnAdLeavingApplication -= _instance.HandleRewardBasedVideoLeftApplication;
                    _instance.rewardBasedEventHandlersSet = false;

                    _instance.rewardBasedVideo = null;
                }
                _instance = null;
            }
        }
        /// <summary>
        /// Blocks repeat load requests until a load fails, a reward is granted or the video closes.
        /// </summary>
        private bool isVideoLoading = false;

        /// <summary>
        /// Returns early while a load is pending. APP_ID is passed to LoadAd as the ad unit ID.
        /// </summary>
        public void Request()
        {
            if (isVideoLoading == true)
                return;
            // Create an empty ad request.
            AdRequest request = new AdRequest.Builder().Build();
            // Load the rewarded video ad with the request.
            rewardBasedVideo.LoadAd(request, APP_ID);
            isVideoLoading = true;
        }

        private Action OnAdsReady;
        private Action OnAdsOpen;
        private Action<ShowResult> OnRewarded;
        /// <summary>
        /// A second call returns before storing its callback, so the first callback stays in
        /// effect.
        /// </summary>
        public void Init(Action OnAdsReady)
        {
            if (rewardBasedEventHandlersSet)
                return;
            this.OnAdsReady = OnAdsReady;
            // Get singleton reward based video ad reference.
            this.rewardBasedVideo = RewardBasedVideoAd.Instance;
            // RewardBasedVideoAd is a singleton, so handlers should only be registered once.
            rewardBasedVideo.OnAdLoaded += HandleRewardBasedVideoLoaded;
            rewardBasedVideo.OnAdFailedToLoad += HandleRewardBasedVideoFailedToLoad;
            rewardBasedVideo.OnAdOpening += HandleRewardBasedVideoOpened;
            rewardBasedVideo.OnAdStarted += HandleRewardBasedVideoStarted;
            rewardBasedVideo.OnAdRewarded += HandleRewardBasedVideoRewarded;
            rewardBasedVideo.OnAdClosed += HandleRewardBasedVideoClosed;
            rewardBasedVideo.OnAdLeavingApplication += HandleRewardBasedVideoLeftApplication;
            rewardBasedEventHandlersSet = true;
            Request();
        }

        /// <summary>
        /// When nothing is loaded, it starts a load and checks again. A load started here finishes
        /// later and is reported through the ready callback.
        /// </summary>
        public bool IsReady()
        {
            bool result = rewardBasedVideo.IsLoaded();
            if (!result)
            {
                Request();
                result = rewardBasedVideo.IsLoaded();
            }

            return result;
        }

        /// <summary>
        /// Without a loaded video, the result callback gets Failed at once, so OnRewarded must not
        /// be null in that case.
        /// </summary>
        public void Show(Action OnAdsOpen, Action<ShowResult> OnRewarded)
        {
            if (rewardBasedVideo != null && rewardBasedVideo.IsLoaded())
            {
                this.OnAdsOpen = OnAdsOpen;
                this.OnRewarded = OnRewarded;
                isRewarded = false;
                rewardBasedVideo.Show();
            }
            else
            {
                OnRewarded(ShowResult.Failed);
            }
        }

        private void HandleRewardBasedVideoLeftApplication(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Reports Finished only if the reward handler ran since the last Show, otherwise Skipped.
        /// It then clears the loading flag so that Request starts the next load instead of
        /// returning early.
        /// </summary>
        void HandleRewardBasedVideoClosed(object sender, EventArgs e)
        {
            if (!isRewarded)
            {
                if (OnRewarded != null)
                    OnRewarded(ShowResult.Skipped);
            }
            else
            {
                if (OnRewarded != null)
                    OnRewarded(ShowResult.Finished);
            }
            isVideoLoading = false;
            Request();
        }

        private void HandleRewardBasedVideoStarted(object sender, EventArgs e)
        {
        }

        private void HandleRewardBasedVideoOpened(object sender, EventArgs e)
        {
        }

        private void HandleRewardBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs e)
        {
            isVideoLoading = false;
        }

        private void HandleRewardBasedVideoLoaded(object sender, EventArgs e)
        {
            if (OnAdsReady != null)
                OnAdsReady.Invoke();
        }



        /// <summary>
        /// Marks the view as rewarded for the close handler and clears the loading flag.
        /// </summary>
        void HandleRewardBasedVideoRewarded(object sender, Reward args)
        {
            string type = args.Type;

            isRewarded = true;
            isVideoLoading = false;
        }

        public void ApplicationPause(bool isPaused)
        {
        }
    }
}
