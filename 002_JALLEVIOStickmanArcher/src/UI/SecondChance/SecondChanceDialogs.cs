/*
 * Shows the revive offer after the hero dies. The battle pauses and a 10-second countdown runs,
 * during which the player may revive by watching a rewarded ad or by paying gold, with a cost
 * based on the wave. When no ad is ready, only the gold option's fallback button is wired. The
 * outcome is kept in isSecondLive and applied when the close animation starts: a revive brings the
 * hero back, and anything else opens the game over dialog. OnDisable unsubscribes the ad events,
 * clears the button listeners and kills the tweens.
 */
using System.Collections.Generic;
using JALLEVIO.StickmanArcher.Data;
using JALLEVIO.StickmanArcher.Firebase;
using JALLEVIO.StickmanArcher.Manager;
using DG.Tweening;
using EasyMobile;
using MoreMountains.NiceVibrations;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;
using JALLEVIO.StickmanArcher.Sound;

namespace JALLEVIO.StickmanArcher.UI.SecondChance
{
    public class SecondChanceDialogs : UISystemScreen
    {
        /// <summary>
        /// Decides the close outcome; only a completed ad or a paid gold revive sets it to true.
        /// </summary>
        private bool isSecondLive;
        /// <summary>
        /// Set when the ad button is pressed, and reported to analytics once the close animation
        /// finishes.
        /// </summary>
        private bool playerClickRebornAds;

        [SerializeField, Required] private Image imageAmount;
        [SerializeField, Required] private Transform circleLoading;
        [SerializeField, Required] private Transform iconCircle;
        [SerializeField, Required] private Text labelGoldSecondChance;

        [SerializeField, Required] private Image iconLoading;

        [SerializeField, Required] private Button buttonLoading;
        [SerializeField, Required] private Button buttonUseGold;

        [SerializeField, Required] private Text labelTitleValueGold;
        [SerializeField, Required] private GameObject objectTitleGold;

        [SerializeField] private List<GameObject> activeObjectNotNetwork;

        [SerializeField] private Button buttonNotNetWork;


        /// <summary>
        /// Set when the countdown runs out on its own, which suppresses the "closed reborn screen"
        /// event; OnDisable resets it.
        /// </summary>
        private bool playerWaitFinishTime;


        public override void Show()
        {
            playerClickRebornAds = false;
            isSecondLive = false;
            // The cost is computed here for the labels only; UseGoldSecondChance recomputes it
            // from the wave at the moment of the press.
            int goldValue = CalculateGoldRevival(BattleManager.Instance.CurrentWave);
            // A cost of 0, which applies through wave 5, is shown as "Free".
            if (goldValue == 0)
            {
                labelGoldSecondChance.text = "Free";
                labelTitleValueGold.text = "Free";
            }
            else
            {
                labelGoldSecondChance.text = goldValue.ToString();
                labelTitleValueGold.text = goldValue.ToString();
            }
            OnStartAnimationShow.AddListener(() =>
            {
                ButtonClose.onClick.RemoveAllListeners();
                ButtonClose.onClick.AddListener(() =>
                {
                    CompleteImageFilled();
                });
                // Spins the icon 180 degrees every 2 seconds with no end; SetUpdate(true) runs the
                // tween on unscaled time, so it keeps moving while the battle is paused.
                iconCircle.transform.DOLocalRotate(new Vector3(0, 0, 180), 2, RotateMode.Fast).SetLoops(-1, LoopType.Incremental).SetUpdate(true).SetEase(Ease.Linear).timeScale = 1;
                // Drains the fill to 0 over 10 unscaled seconds, turning the loading circle on
                // each update; when it finishes, the dialog closes as a decline.
                iconLoading.DOFillAmount(0, 10).SetEase(Ease.Linear).SetUpdate(true).OnUpdate(() =>
                {
                    RotateCirlce(iconLoading.fillAmount);
                }).OnComplete(() =>
                {
                    playerWaitFinishTime = true;
                    CompleteImageFilled();
                }).timeScale = 1;
                BattleManager.Instance.PauseBattle(true);
            });

            if (Advertising.IsRewardedAdReady())
            {
                Advertising.RewardedAdCompleted += Advertising_RewardedAdCompleted;
                Advertising.RewardedAdSkipped += Advertising_RewardedAdSkipped;
                objectTitleGold.SetActive(false);
                // An available ad turns these objects on and hides the gold-only title; the no-ad
                // branch does the reverse.
                for (int i = 0; i < activeObjectNotNetwork.Count; i++)
                {
                    activeObjectNotNetwork[i].SetActive(true);
                }
                buttonLoading.onClick.AddListener(() =>
                {
                    Player.Instance.IsShowingAds = true;
                    SoundManager.ButtonClick();
                    PlayVideoReward();
                    playerClickRebornAds = true;
                });
                buttonUseGold.onClick.AddListener(() =>
                {
                    SoundManager.ButtonClick();
                    UseGoldSecondChance();
                    FireBaseManager.PlayerClickReborn_ByGold();
                });
            }
            else
            {
                objectTitleGold.SetActive(true);
                for (int i = 0; i < activeObjectNotNetwork.Count; i++)
                {
                    activeObjectNotNetwork[i].SetActive(false);
                }
                buttonNotNetWork.onClick.AddListener(() =>
                {
                    SoundManager.ButtonClick();
                    UseGoldSecondChance();
                    FireBaseManager.PlayerClickReborn_ByGold();
                });
            }

            OnStartAnimationClose.AddListener(() =>
            {
                BattleManager.Instance.PauseBattle(false);
                // A revive reborns the hero and rechecks deaths; anything else leads to game over,
                // logging a manual close only if the countdown had not run out.
                if (isSecondLive)
                {
                    BattleManager.Instance.CharacterReborm = true;
                    BattleManager.Instance.CurrentCharacter.RebornHero();
                    BattleManager.Instance.CheckCharacterDie();
                }
                else
                {
                    UIBattleManager.Instance.GameOverDialog.Show();
                    if (playerWaitFinishTime == false)
                    {
                        FireBaseManager.PlayerClose_Reborn_Screen();
                    }
                }
                OnStartAnimationClose.RemoveAllListeners();
            });
            OnFinsihAnimationClose.AddListener(() =>
            {
                Player.Instance.IsShowingAds = false;
                if (playerClickRebornAds)
                {
                    FireBaseManager.PlayerClickReborn_ByAds();
                }
            });
            UISystemManager.Open(this);
        }

        private void Advertising_RewardedAdSkipped(RewardedAdNetwork arg1, AdPlacement arg2)
        {
            // A skipped ad closes the dialog as a decline, which leads to game over.
            isSecondLive = false;
            Hide();
        }

        private void Advertising_RewardedAdCompleted(RewardedAdNetwork arg1, AdPlacement arg2)
        {
            isSecondLive = true;
            Hide();
        }

        public override void OnDisable()
        {
            playerWaitFinishTime = false;
            Advertising.RewardedAdCompleted -= Advertising_RewardedAdCompleted;
            Advertising.RewardedAdSkipped -= Advertising_RewardedAdSkipped;
            base.OnDisable();
            Dispose();
        }

        private void Dispose()
        {
            labelGoldSecondChance.text = string.Empty;
            buttonLoading.onClick.RemoveAllListeners();
            buttonUseGold.onClick.RemoveAllListeners();
            buttonNotNetWork.onClick.RemoveAllListeners();
            labelTitleValueGold.text = string.Empty;
            imageAmount.fillAmount = 1;
            ReleaseAnimationTweening();
        }

        /// <summary>
        /// Kills the tweens by their targets, so the endless spin and the countdown stop together,
        /// and puts the icon back at zero rotation.
        /// </summary>
        private void ReleaseAnimationTweening()
        {
            if (DOTween.IsTweening(iconLoading))
            {
                DOTween.Kill(iconLoading);
            }
            if (DOTween.IsTweening(iconCircle.transform))
            {
                DOTween.Kill(iconCircle.transform);
            }
            iconCircle.transform.localEulerAngles = Vector3.zero;
        }

        private void UseGoldSecondChance()
        {
            int goldValue = CalculateGoldRevival(BattleManager.Instance.CurrentWave);
            // When gold is short, both gold buttons are disabled and the dialog stays open, so the
            // countdown can still run out.
            if (Player.Instance.Gold < goldValue)
            {
                buttonUseGold.interactable = false;
                buttonNotNetWork.interactable = false;
                return;
            }

            isSecondLive = true;
            Player.Instance.Gold -= goldValue;
            UIBattleManager.Instance.MainUI.UpdateLabelTextGold(Player.Instance.Gold);
            Hide();
        }

        private void PlayVideoReward()
        {
            // Stops the countdown first so its completion cannot close the dialog as a decline
            // while the ad is playing.
            ReleaseAnimationTweening();
            Player.Instance.IsShowingAds = true;
            Advertising.ShowRewardedAd();
        }

        private void RotateCirlce(float amount)
        {
            // Maps the fill to a clockwise angle; for example, a fill of 0.25 gives 90, so z
            // becomes -90.
            var angel = amount * (360);
            circleLoading.localEulerAngles = new Vector3(0, 0, -angel);
        }

        private void CompleteImageFilled()
        {
            Hide();
        }

        /// <summary>
        /// Revival is free through wave 5, then costs (10 + 4 × wave) × 10; for example, wave 6
        /// costs (10 + 24) × 10 = 340 and wave 10 costs 500.
        /// </summary>
        private int CalculateGoldRevival(int wave)
        {
            int goldValue = 0;
            if (wave > 5)
            {
                goldValue = (10 + wave * 4) * 10;
            }
            return goldValue;
        }
    }
}
