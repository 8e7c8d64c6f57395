/*
 * Shows a battle button that offers a reward for a limited number of seconds. SetRewardNormal
 * links a click to a caller's action. SetReward shows a currency or item reward; a click pays it
 * through a rewarded ad when one is ready, or directly when not. Both start the same countdown: a
 * one-second looping tween lowers a timer, starts a scale pulse below a third of the time and
 * hides the button at zero. Every exit ends in SetActive(false), so OnDisable does the teardown
 * for all of them: it sends the gold-chest analytics event after a completed ad, clears listeners
 * and tweens, calls the caller's disable action and removes the ad handlers.
 */
using UnityEngine;
using DG.Tweening;
using JALLEVIO.StickmanArcher.Manager;
using UnityEngine.UI;
using System;
using TMPro;
using JALLEVIO.StickmanArcher.Helper;
using JALLEVIO.StickmanArcher.Data.Shop;
using JALLEVIO.StickmanArcher.Info;
using EasyMobile;
using JALLEVIO.StickmanArcher.Data;
using JALLEVIO.StickmanArcher.Battle;
using static JALLEVIO.StickmanArcher.Data.Constant;
using Utilities;
using JALLEVIO.StickmanArcher.Firebase;
using JALLEVIO.StickmanArcher.Sound;

namespace JALLEVIO.StickmanArcher.UI.MainBattle
{
    public class ButtonShowRewardDialog : MonoBehaviour
    {
        [SerializeField] private Image                  iconButton;
        [SerializeField] private Button                 button;
        [SerializeField] private TextMeshProUGUI        labelTimeCounter;
        [SerializeField] private TextMeshProUGUI        labelQuantity;
        /// <summary>
        /// Countdown length in seconds; each loop of the countdown tween removes one, and the pulse
        /// begins once the remaining count drops below a third of it.
        /// </summary>
        [SerializeField] private float                  timeCounter = 0;
        private Tweener                                 tweener;
        private Action                                  onDisableReward;
        /// <summary>
        /// Set only when a rewarded ad completes, so OnDisable reports the gold-chest claim for
        /// ad-paid rewards and not for rewards paid directly.
        /// </summary>
        private bool                                    receiveFirebaseClaimGoldChest;
        /// <summary>
        /// The currency and item are kept because the ad-completed handler gets no reward arguments
        /// and must pay what SetReward was given.
        /// </summary>
        private Currency                                cachedCurrency;
        private ItemInfo                                cachedItemInfo;
        private void OnDisable() 
        {
            // The flag is read before Dispose and reset straight after, so one completed ad
            // produces one event.
            if(receiveFirebaseClaimGoldChest)
            {
                FireBaseManager.PlayerClaim_GoldChest();
            }
            receiveFirebaseClaimGoldChest = false;
            Dispose();
            if (tweener != null && tweener.IsPlaying())
            {
                tweener.Kill();
            }
            if (transform.IsTweening())
            {
                transform.DOKill();
            }
            // Nulled after the call so a later disable without a new setup does not run the same
            // action again.
            if (onDisableReward != null)
            {
                onDisableReward();
            }
            onDisableReward = null;
            Advertising.RewardedAdCompleted -= Advertising_RewardedAdCompleted;
            Advertising.RewardedAdSkipped -= Advertising_RewardedAdSkipped;
        }

        /// <summary>
        /// Listeners from a setup are removed only here, so each setup expects the button to have
        /// been disabled since the previous one.
        /// </summary>
        private void Dispose()
        {
            button.onClick.RemoveAllListeners();
            labelTimeCounter.text = string.Empty;
            cachedCurrency = null;
            cachedItemInfo = null;

        }

        public void SetRewardNormal( Action actionClick, Action onDisableReward)
        {
            // Tweens left from a previous setup are killed and the scale reset to 1 before the new
            // countdown starts.
            if (tweener != null && tweener.IsPlaying())
            {
                tweener.Kill();
            }
            if (transform.IsTweening())
            {
                transform.DOKill();
            }
            transform.localScale = new Vector3(1f, 1f, 1f);
            button.onClick.AddListener(() =>
            {
                if(actionClick!=null)
                {
                    actionClick();
                }
                // Hiding after the action makes OnDisable run the teardown and the disable action.
                this.gameObject.SetActive(false);
            });
            this.onDisableReward = onDisableReward;
            labelTimeCounter.text = string.Format("{0}s", timeCounter);
            iconButton.overrideSprite   = GameManager.Instance.BattleAtlas.GetSprite("reward_normal");
            iconButton.SetNativeSize();

            bool tweenEnd = false;
            float timer = timeCounter;
            float alpha = 0;
            Vector3 destination = new Vector3(transform.position.x +1.5f, transform.position.y +2.5f, 0);
            // The tween of alpha from 0 to 1 serves only as a one-second clock; alpha is read
            // nowhere else. With timeCounter 9 the label goes 9s, 8s and so on, the pulse starts
            // at 2 and the button hides at 0.
            tweener = DOTween.To(() => alpha, x => alpha = x, 1f, 1)
                   .SetEase(Ease.Linear)
                   .SetLoops(-1)
                   .OnStepComplete(() =>
                   {
                       timer--;
                       if (timer <= 0)
                       {
                           // Deactivation runs OnDisable, which kills this tweener; the label
                           // update below still runs for this step.
                           this.gameObject.SetActive(false);
                       }
                       if(timer< timeCounter/3 && !tweenEnd)
                       {
                           tweenEnd = true;
                           // The pulse yoyos between scale 1 and 1.2; tweenEnd keeps it from being
                           // started again on each later step.
                           transform.DOScale(1.2f, 0.5f)
                               .SetEase(Ease.InBounce)
                               .SetLoops(-1, LoopType.Yoyo);
                       }
                       labelTimeCounter.text = string.Format("{0}s", timer);
                   });
        }
        public void SetReward(Currency currency, ItemInfo itemInfo, Action onDisableButton )
        {
            this.onDisableReward = onDisableButton;
            receiveFirebaseClaimGoldChest = false;
            cachedItemInfo = itemInfo;
            cachedCurrency = currency;
            // The handlers are added whether or not an ad is ready at setup, since the click checks
            // readiness again and an ad that became ready since must still pay the reward.
            Advertising.RewardedAdCompleted += Advertising_RewardedAdCompleted;
            Advertising.RewardedAdSkipped += Advertising_RewardedAdSkipped;
            if (tweener != null && tweener.IsPlaying())
            {
                tweener.Kill();
            }
            if (transform.IsTweening())
            {
                transform.DOKill();
            }
            transform.localScale = new Vector3(1f, 1f, 1f);
            iconButton.overrideSprite = GetSrpiteReward(currency, itemInfo);
            iconButton.SetNativeSize();
            // Gold, then gem, then the item write the label in that order. With both gold and gem
            // set the gem amount shows, and an item's quantity wins over either. Example: Gold 50
            // and Gem 0 gives "50". With both arguments null the label keeps its old text.
            if (currency !=null)
            {
                if(currency.Gold!=0)
                {
                    labelQuantity.text = currency.Gold.ToString();
                }
                if(currency.Gem!=0)
                {
                    labelQuantity.text = currency.Gem.ToString();
                }
            }
            if(itemInfo!=null)
            {
                labelQuantity.text = itemInfo.Quantity.ToString();
            }
            button.onClick.AddListener(() =>
            {
                // The flag is set on every click, including the branch that pays without an ad.
                Player.Instance.IsShowingAds = true;
                if (Advertising.IsRewardedAdReady())
                {
                    Advertising.ShowRewardedAd();
                }
                else
                {
                    // With no ad ready the reward is paid at once; this hides the button without
                    // raising the gold-chest event.
                    ReceiveReward(currency, itemInfo);
                }
            });
            labelTimeCounter.text = string.Format("{0}s", timeCounter);
            iconButton.SetNativeSize();

            bool tweenEnd = false;
            float timer = timeCounter;
            float alpha = 0;
            Vector3 destination = new Vector3(transform.position.x + 1.5f, transform.position.y + 2.5f, 0);
            tweener = DOTween.To(() => alpha, x => alpha = x, 1f, 1)
                   .SetEase(Ease.Linear)
                   .SetLoops(-1)
                   .OnStepComplete(() =>
                   {
                       timer--;
                       if (timer <= 0)
                       {
                           this.gameObject.SetActive(false);
                       }
                       if (timer < timeCounter / 3 && !tweenEnd)
                       {
                           tweenEnd = true;
                           transform.DOScale(1.2f, 0.5f)
                               .SetEase(Ease.InBounce)
                               .SetLoops(-1, LoopType.Yoyo);
                       }
                       labelTimeCounter.text = string.Format("{0}s", timer);
                   });
        }

        private void Advertising_RewardedAdSkipped(RewardedAdNetwork arg1, AdPlacement arg2)
        {
            // A skipped ad only hides the button, so nothing is paid.
            this.gameObject.SetActive(false);
        }

        private void Advertising_RewardedAdCompleted(RewardedAdNetwork arg1, AdPlacement arg2)
        {
            // Set first because ReceiveReward disables the object, and OnDisable reads this flag
            // during that call. The coin effect below is spawned after the button is already
            // inactive.
            receiveFirebaseClaimGoldChest = true;
            ReceiveReward(cachedCurrency, cachedItemInfo);
            EffectBattle.GetEffectCoinMonsterDie(Vector3.zero);
        }
        /// <summary>
        /// Either argument may be null; the button is hidden in every case, ending the offer.
        /// </summary>
        private void ReceiveReward(Currency currencies, ItemInfo itemsInfo)
        {
            if (currencies != null)
            {
                Player.Instance.ReceiveCurrency(currencies);
            }
            if (itemsInfo != null)
            {
                Player.Instance.ReceiveItemInfo(itemsInfo);
            }
            this.gameObject.SetActive(false);
        }
        private Sprite GetSrpiteReward(Currency currency, ItemInfo itemInfo)
        {
            // Uses the same precedence as the label: gem over gold, and an item over currency.
            // Returns null when neither argument is set. Item types other than the four listed
            // throw NotSupportedException.
            Sprite sprite = null;
            if(currency !=null)
            {
                if (currency.Gold != 0)
                {
                    sprite = GameManager.Instance.BattleAtlas.GetSprite("reward_item_gold");
                }
                if(currency.Gem!=0)
                {
                    sprite = GameManager.Instance.BattleAtlas.GetSprite("reward_item_gem");
                }
            }
            if(itemInfo!=null)
            {
                switch (itemInfo.ItemType)
                {
                    case ItemType.PowerUp_Character:
                        sprite = GameManager.Instance.BattleAtlas.GetSprite("reward_item_powerup");
                        break;
                    case ItemType.Buff_Hp_Party:
                        sprite = GameManager.Instance.BattleAtlas.GetSprite("reward_item_buffhp");
                        break;
                    case ItemType.Defense_Party:
                        sprite = GameManager.Instance.BattleAtlas.GetSprite("reward_item_shield");
                        break;
                    case ItemType.Ice_Cold_Party:
                        sprite = GameManager.Instance.BattleAtlas.GetSprite("reward_item_icecold");
                        break;
                    default:
                        throw new NotSupportedException("not supported type: " + itemInfo.ItemType);
                }
            }
            return sprite;
        }
    }
}
