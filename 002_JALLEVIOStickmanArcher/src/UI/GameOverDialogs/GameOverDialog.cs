/*
 * Runs the end-of-battle screen. On Show it computes the gem and gold rewards, fills in the
 * labels, credits the gems and any new highest wave, pauses the battle and wires every button.
 * Home and Replay may first play an interstitial ad, and only then leave through OpenHome or
 * ReplayGame. Each of those shows a loading screen, loads a scene and hides this dialog. A
 * rewarded ad grants one extra copy of the rewards. OnDisable removes ad subscriptions and button
 * listeners and clears the labels, so Show must add all handlers again on every showing.
 */
using DG.Tweening;
using EasyMobile;
using CodeStage.AntiCheat.ObscuredTypes;
using JALLEVIO.StickmanArcher.Data;
using UnityEngine;
using UnityEngine.UI;
using JALLEVIO.StickmanArcher.Manager;
using Sirenix.OdinInspector;
using JALLEVIO.StickmanArcher.Helper;
using JALLEVIO.StickmanArcher.Firebase;
using JALLEVIO.StickmanArcher.UI.HomePage;
using JALLEVIO.StickmanArcher.Sound;
using JALLEVIO.StickmanArcher.Tutorials;

namespace JALLEVIO.StickmanArcher.UI.GameOverDialogs
{
    public class GameOverDialog : UISystemScreen
    {
        [SerializeField] private GameObject tutorial_hand;
        [SerializeField, Required]
        private Text textValueHighestWave;
        [SerializeField, Required]
        private Text textValuelGemReceive;
        [SerializeField, Required]
        private Text textValueGoldReceive;
        [SerializeField, Required]
        private Text textValueMonsterKill;
        [SerializeField, Required]
        private Button buttonDoubleClaim;
        [SerializeField, Required]
        private Button buttonHome;
        [SerializeField, Required]
        private Button buttonReplay;
        [SerializeField, Required]
        private Button buttonRate;
        [SerializeField] private Button buttonUpgradeHero;
        [SerializeField] private ButtonHeroHall buttonBuyHero;
        [SerializeField] private Text textValueWaveLose;

        /// <summary>
        /// Set when the double-claim button is pressed, and read in OnDisable to log that press
        /// once.
        /// </summary>
        private bool playerClickDoubleClaim;

        /// <summary>
        /// Holds what to do after an interstitial closes. A button sets it before showing the ad,
        /// and the ad-completed handler runs it.
        /// </summary>
        private System.Action onClosedAdsInterstitial;

        private int gem_receive;

        public override void Show()
        {
            gem_receive = Formula.CalculateGemEndBattle();
            if (Player.Instance.IsFirstRate)
            {
                buttonRate.gameObject.SetActive(false);
            }

            // Unsubscribing before the conditional subscribe keeps one handler at most, even if
            // Show runs twice without a disable.
            Advertising.InterstitialAdCompleted -= Advertising_InterstitialAdCompleted;
            Advertising.RewardedAdCompleted -= Advertising_RewardedAdCompleted;
            Advertising.RewardedAdSkipped -= Advertising_RewardedAdSkipped;
            int countShow = ObscuredPrefs.GetInt("count_show_ads_full_gameover", 0);

            // The counter goes up on every Home or Replay press, whatever happens with ads. So
            // after wave 7, interstitials are offered when the counter is 0, 3, 6 and so on, which
            // is every third exit from this screen.
            bool canAds = BattleManager.Instance.CurrentWave > 7 && countShow % 3 == 0;
            if (canAds)
            {
                Advertising.InterstitialAdCompleted += Advertising_InterstitialAdCompleted;
            }
            // Gold is only displayed here. Show credits only the gems, and gold is added to the
            // player in Advertising_RewardedAdCompleted.
            textValueGoldReceive.text = CalculateGoldReceive().ToString();
            textValuelGemReceive.text = gem_receive.ToString();
            textValueMonsterKill.text = string.Format("<color=#7a7a7aff>:</color> <color=#c91111ff>{0}</color>", BattleManager.Instance.CountMonsterDie);
            textValueWaveLose.text = string.Format("<color=#7a7a7aff>:</color> <color=#1b6bc9ff>{0}</color>", BattleManager.Instance.CurrentWave);

            Player.Instance.Gem += gem_receive;
            if (BattleManager.Instance.CurrentWave > Player.Instance.HightestWave)
            {
                Player.Instance.HightestWave = BattleManager.Instance.CurrentWave;
            }
            BattleManager.Instance.PauseBattle(true);
            // The battle unpauses as soon as the close animation starts, not when it ends.
            OnStartAnimationClose.AddListener(() =>
            {
                BattleManager.Instance.PauseBattle(false);
            });
            buttonHome.onClick.AddListener(() =>
            {
                FireBaseManager.PressHome_GameOver();
                if (canAds)
                {
                    // If no interstitial is loaded, the player leaves at once, so a missing ad
                    // never blocks the exit.
                    if (Advertising.IsInterstitialAdReady())　//quang cao
                    {
                        Player.Instance.IsShowingAds = true;
                        // OpenHome is deferred until the interstitial reports completion through
                        // Advertising_InterstitialAdCompleted.
                        onClosedAdsInterstitial = () =>
                        {
                            Player.Instance.IsShowingAds = false;
                            OpenHome();
                        };
                        Advertising.ShowInterstitialAd();
                    }
                    else
                    {
                        SoundManager.ButtonClick();
                        OpenHome();
                    }
                }
                else
                {
                    SoundManager.ButtonClick();
                    OpenHome();
                }
                // countShow is the local captured by both button lambdas, so each press stores the
                // running count for the next game-over screen.
                countShow += 1;
                ObscuredPrefs.SetInt("count_show_ads_full_gameover", countShow);
                ObscuredPrefs.Save();
            });

            buttonReplay.onClick.AddListener(() =>
            {
                FireBaseManager.PressReplay_GameOver();
                if (canAds)
                {
                    if (Advertising.IsInterstitialAdReady())　//quang cao
                    {
                        onClosedAdsInterstitial = () =>
                        {
                            Player.Instance.IsShowingAds = false;
                            // The battle state is set back to Playing before the Battle scene
                            // reloads after the ad.
                            BattleManager.Instance.State = BattleManager.BattleState.Playing;
                            ReplayGame();
                        };
                        Advertising.ShowInterstitialAd();
                    }
                    else
                    {
                        SoundManager.ButtonClick();
                        ReplayGame();
                    }

                }
                else
                {
                    SoundManager.ButtonClick();
                    ReplayGame();
                }
                countShow += 1;
                ObscuredPrefs.SetInt("count_show_ads_full_gameover", countShow);
                ObscuredPrefs.Save();
            });

            buttonUpgradeHero.onClick.AddListener(() =>
            {
                FireBaseManager.PressUpgrade_GameOver();
                SoundManager.ButtonClick();
                OpenUpgradeHero();
            });
            
            buttonBuyHero.SetEvent(() =>
            {
                // Marking the buy-hero tutorial as seen stops the tutorial block near the end of
                // Show from appearing on later game-over screens.
                if (!TutorialManager.Instance.IsShowBuyHeroGameOver)
                {
                    TutorialManager.Instance.IsShowBuyHeroGameOver = true;
                }
				SoundManager.ButtonClick();
                OpenBuyHero();
            });

            // Whether an ad is ready is checked only once, at Show. If no ad is ready then, the
            // button stays hidden for this showing.
            if (Advertising.IsRewardedAdReady())
            {
                buttonDoubleClaim.gameObject.SetActive(true);
                buttonDoubleClaim.onClick.AddListener(() =>
                {
                    playerClickDoubleClaim = true;
                    Player.Instance.IsShowingAds = true;
                    // Reward events are subscribed only on click, so a rewarded ad started
                    // elsewhere does not pay out here. Hiding the button allows one claim per
                    // showing.
                    Advertising.RewardedAdCompleted += Advertising_RewardedAdCompleted;
                    Advertising.RewardedAdSkipped += Advertising_RewardedAdSkipped;
                    buttonDoubleClaim.gameObject.SetActive(false);
                    Advertising.ShowRewardedAd();
                });
            }
            else
            {
                buttonDoubleClaim.gameObject.SetActive(false);
            }

            buttonRate.onClick.AddListener(() =>
            {
                FireBaseManager.PressRate_GameOver();
                RateGame();
            });

            // The first game over shows the tutorial panel. The hand is re-parented under this
            // dialog as its last child so it draws above the buttons.
            if (!TutorialManager.Instance.IsShowBuyHeroGameOver)
            {
                UIBattleManager.Instance.PanelTutorial.DisplayPanel(true);
                UIBattleManager.Instance.StepBuyHero_GameOver.SetupTutorialStep_BuyHero_GameOver();
                tutorial_hand.SetActive(true);
                tutorial_hand.transform.SetParent(transform);
                tutorial_hand.transform.SetAsLastSibling();
            }
            base.Show();
        }

        private void Advertising_RewardedAdSkipped(RewardedAdNetwork arg1, AdPlacement arg2)
        {
            Player.Instance.IsShowingAds = false;
        }

        /// <summary>
        /// Adds one more copy of each reward and shows the doubled figures. For example, with
        /// gem_receive 10, Show already added 10, this adds 10 more and the label reads 20.
        /// </summary>
        private void Advertising_RewardedAdCompleted(RewardedAdNetwork arg1, AdPlacement arg2)
        {
            int gold_receive = CalculateGoldReceive();
            int gem_receive = this.gem_receive;

            Player.Instance.Gold += gold_receive;
            Player.Instance.Gem += gem_receive;

            textValueGoldReceive.text = (gold_receive * 2).ToString();
            textValuelGemReceive.text = (gem_receive * 2).ToString();

            Player.Instance.IsShowingAds = false;
        }

        /// <summary>
        /// Runs whichever exit the last Home or Replay press stored. If it is null, nothing
        /// happens.
        /// </summary>
        private void Advertising_InterstitialAdCompleted(InterstitialAdNetwork arg1, AdPlacement arg2)
        {
            onClosedAdsInterstitial?.Invoke();
        }

        public override void OnDisable()
        {
            // The analytics event for double claim fires once, when the dialog closes, and the
            // flag is then reset for the next showing.
            if (playerClickDoubleClaim)
            {
                FireBaseManager.PressDoubleClaim_GameOver();
            }
            playerClickDoubleClaim = false;
            // Removing the subscriptions and the pending callback keeps an ad that finishes later
            // from opening a scene for a dialog that is already closed.
            Advertising.InterstitialAdCompleted -= Advertising_InterstitialAdCompleted;
            Advertising.RewardedAdCompleted -= Advertising_RewardedAdCompleted;
            Advertising.RewardedAdSkipped -= Advertising_RewardedAdSkipped;
            onClosedAdsInterstitial = null;

            base.OnDisable();
            Dispose();
            // Stops any tween still running on the upgrade button, so its transform is left alone
            // while hidden.
            if (DOTween.IsTweening(buttonUpgradeHero.transform))
            {
                DOTween.Kill(buttonUpgradeHero.transform);
            }
            tutorial_hand.SetActive(false);
            textValueWaveLose.text = string.Empty;
        }

        /// <summary>
        /// Records on GameManager which view to open, then returns to the UI scene.
        /// </summary>
        private void OpenUpgradeHero()
        {
            GameManager.Instance.OpenView = "upgrade_view";
            OpenHome();
        }

        private void OpenBuyHero()
        {
            FireBaseManager.PressBuyHero_Gameover();
            GameManager.Instance.OpenView = "buy_view";
            OpenHome();
        }

        private void Dispose()
        {
            textValueGoldReceive.text = string.Empty;
            textValueHighestWave.text = string.Empty;
            textValuelGemReceive.text = string.Empty;
            textValueMonsterKill.text = string.Empty;

            buttonDoubleClaim.onClick.RemoveAllListeners();
            buttonHome.onClick.RemoveAllListeners();
            buttonReplay.onClick.RemoveAllListeners();
            buttonRate.onClick.RemoveAllListeners();
            buttonDoubleClaim.gameObject.SetActive(false);
            buttonUpgradeHero.onClick.RemoveAllListeners();
            buttonUpgradeHero.onClick.RemoveAllListeners();
            buttonHome.gameObject.SetActive(true);
        }

        /// <summary>
        /// Unpauses, hides this dialog right away, and loads the UI scene with battle music
        /// switched to UI music once the loading screen is up.
        /// </summary>
        private void OpenHome()
        {
            BattleManager.Instance.PauseBattle(false);
            GameManager.Instance.UILoadingScene.Show(() =>
            {
                SoundManager.ChangeMusicBattleToUI();
                GameHelper.OpenScene("UI");
            });
            Hide();
        }

        /// <summary>
        /// Same sequence as OpenHome, but it reloads the Battle scene and keeps the current music.
        /// </summary>
        private void ReplayGame()
        {
            BattleManager.Instance.PauseBattle(false);
            GameManager.Instance.UILoadingScene.Show(() =>
            {
                GameHelper.OpenScene("Battle");
            });
            Hide();
        }

        private void RateGame()
        {
            // The 100-gem bonus is given only on the first rate press. The store page opens on
            // every press.
            if (!Player.Instance.IsFirstRate)
            {
                Player.Instance.IsFirstRate = true;
                buttonRate.gameObject.SetActive(false);
                Player.Instance.Gem += 100;
            }
            Application.OpenURL("market://details?id=com.stickman.superhero.bp");
        }

        /// <summary>
        /// Sums each monster type's kill count times its per-kill gold constant. For example, 3
        /// type A kills add 3 × GOLD_KILL_MONSTER_A. The total is 0 if nothing was killed.
        /// </summary>
        private int CalculateGoldReceive()
        {
            int result = 0;
            result += Constant.GOLD_KILL_MONSTER_A * BattleManager.Instance.CountMonster_A_Die;
            result += Constant.GOLD_KILL_MONSTER_B * BattleManager.Instance.CountMonster_B_Die;
            result += Constant.GOLD_KILL_MONSTER_C * BattleManager.Instance.CountMonster_C_Die;
            result += Constant.GOLD_KILL_MONSTER_D * BattleManager.Instance.CountMonster_D_Die;
            result += Constant.GOLD_KILL_MONSTER_E * BattleManager.Instance.CountMonster_E_Die;
            return result;
        }
    }
}
