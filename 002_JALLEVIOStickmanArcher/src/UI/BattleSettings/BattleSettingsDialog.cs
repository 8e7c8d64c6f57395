/*
 * Runs the in-battle pause dialog: the battle pauses once the open animation finishes and resumes
 * when closing starts. The Home button leaves through a loading screen to the UI scene, and the
 * Resume button reloads the Battle scene in PVE mode. On some presses an interstitial ad plays
 * first. In that case the scene change waits in onClosedAdsInterstitial until the ad-completed
 * event fires. OnDisable clears that callback, the event subscription and the button listeners.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;
using JALLEVIO.StickmanArcher.Data;
using EasyMobile;
using JALLEVIO.StickmanArcher.Helper;
using JALLEVIO.StickmanArcher.Manager;
using JALLEVIO.StickmanArcher.Sound;
using UnityEngine.Events;
using System;

namespace JALLEVIO.StickmanArcher.UI.BattleSettings
{
    public class BattleSettingsDialog : UISystemScreen
    {
        [SerializeField, Required] private Button buttonHome;
        [SerializeField, Required] private Button buttonResume;

        /// <summary>
        /// Set only when a button starts an interstitial; Advertising_InterstitialAdCompleted runs
        /// it to continue to the chosen scene.
        /// </summary>
        Action onClosedAdsInterstitial;

        public override void OnDisable()
        {
            base.OnDisable();
            Dispose();
            onClosedAdsInterstitial = null;
            Advertising.InterstitialAdCompleted -= Advertising_InterstitialAdCompleted;
        }

        public override void Show()
        {
            // Unsubscribing before the optional subscribe keeps the handler attached at most once,
            // even if Show runs again without OnDisable.
            Advertising.InterstitialAdCompleted -= Advertising_InterstitialAdCompleted;
            int countShow = ObscuredPrefs.GetInt("count_show_ads_full_battlesetting", 0);
            // An ad is eligible only past wave 7 and when the stored press counter is a multiple
            // of 5: counts 0, 5 and 10 qualify, so at most every fifth Home or Resume press shows
            // one.
            bool canAds = BattleManager.Instance.CurrentWave > 7 && countShow % 5 == 0;
            if (canAds)
            {
                Advertising.InterstitialAdCompleted += Advertising_InterstitialAdCompleted;
            }

            OnStartAnimationClose.AddListener(() =>
            {
                BattleManager.Instance.PauseBattle(false);
            });

            buttonHome.onClick.AddListener(() =>
            {
                if(canAds)
                {
                    if (Advertising.IsInterstitialAdReady())
                    {
                        // The flag is raised before the ad shows and lowered in the completion
                        // callback, which then opens Home.
                        Player.Instance.IsShowingAds = true;
                        onClosedAdsInterstitial = () =>
                        {
                            Player.Instance.IsShowingAds = false;
                            OpenHome();
                        };
                        Advertising.ShowInterstitialAd();

                    }
                    else
                    {
                        // With no ad loaded, the press leaves at once, as on the non-ad path.
                        SoundManager.ButtonClick();
                        OpenHome();
                    }
                }else
                {
                    SoundManager.ButtonClick();
                    OpenHome();
                }
                // The counter rises on every press, whether or not an ad played, so the next
                // eligible press comes five presses later.
                countShow++;
                ObscuredPrefs.SetInt("count_show_ads_full_battlesetting", countShow);
                ObscuredPrefs.Save();
            });

            buttonResume.onClick.AddListener(() =>
            {
                if(canAds)
                {
                    if (Advertising.IsInterstitialAdReady())
                    {
                        Player.Instance.IsShowingAds = true;
                        onClosedAdsInterstitial = () =>
                        {
                            Player.Instance.IsShowingAds = false;
                            ReplayGame();
                        };
                        Advertising.ShowInterstitialAd();

                    }
                    else
                    {
                        SoundManager.ButtonClick();
                        ReplayGame();
                    }
                }else
                {
                    SoundManager.ButtonClick();
                    ReplayGame();
                }
                countShow++;
                ObscuredPrefs.SetInt("count_show_ads_full_battlesetting", countShow);
                ObscuredPrefs.Save();
            });

            OnFinishAnimationShow.AddListener(() =>
            {
                BattleManager.Instance.PauseBattle(true);
            });

            base.Show();
        }

        private void Advertising_InterstitialAdCompleted(InterstitialAdNetwork arg1, AdPlacement arg2)
        {
            // Does nothing when no button has set a callback.
            if (onClosedAdsInterstitial != null)
            {
                onClosedAdsInterstitial.Invoke();
            }
        }

        void Dispose()
        {
            buttonHome.onClick.RemoveAllListeners();
            buttonResume.onClick.RemoveAllListeners();
        }

        #region Open Game
        void OpenHome()
        {
            BattleManager.Instance.PauseBattle(false);
            // The music change and scene switch run in the loading screen's callback, not right
            // away; Hide follows.
            GameManager.Instance.UILoadingScene.Show(() =>
            {
                SoundManager.ChangeMusicBattleToUI();
                GameHelper.OpenScene("UI");
            });
            Hide();
        }

        void ReplayGame()
        {
            BattleManager.Instance.PauseBattle(false);
            // Forces PVE mode before the Battle scene is reloaded.
            Player.Instance.Mode = Player.BattleMode.PVE;
            GameManager.Instance.UILoadingScene.Show(() =>
            {
                GameHelper.OpenScene("Battle");
            });
            Hide();
        }
        #endregion
    }
}
