/*
 * Shows one day of the daily gift calendar: the day number, one reward icon, and a look that marks
 * the day as claimed, claimable now, or waiting. SetItem reads LastReward and CanClaim from
 * TimedRewards to pick that state, and it stores a closure so Refresh can rebuild the same day
 * after the state changes. The claimable day pulses with a looping scale tween, and the next day
 * shows a countdown while claiming is locked. Dispose stops both and resets every part; it runs on
 * disable and at the start of each SetItem.
 */
using System;
using System.Collections;
using Archon.SwissArmyLib.Coroutines;
using Archon.SwissArmyLib.Utils;
using JALLEVIO.StickmanArcher.Helper;
using JALLEVIO.StickmanArcher.Manager;
using JALLEVIO.StickmanArcher.UI.Shop;
using JALLEVIO.StickmanArcher.UI.SinglePlayScreen_V2;
using DailyReward;
using DG.Tweening;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;

namespace JALLEVIO.StickmanArcher.UI.DailyGift
{
    public class DailyGiftElement : MonoBehaviour
    {
        [SerializeField] private Color colorActive;
        [SerializeField] private Color colorInactive;
        [SerializeField] private Image backroundElement;
        [SerializeField] private Sprite spriteActive;
        [SerializeField] private Sprite spriteInActive;
        [SerializeField, Required] private Text labelDay;
        [SerializeField, Required] private HeroIconElement heroIconElement;
        [SerializeField, Required] private CurrencyElementShop currentcyGold;
        [SerializeField, Required] private CurrencyElementShop currentcyGem;
        [SerializeField, Required] private ItemElementShop itemElement;
        [SerializeField, Required] private GameObject iconCheck;
        [SerializeField] private GameObject object_timer_counter;
        [SerializeField] private UnityEngine.UI.Text labelTimeCounter;
        private Action onRefresh = null;
        /// <summary>
        /// Handle of the countdown coroutine, -1 until one has been started. Dispose stops it only
        /// while it is still running.
        /// </summary>
        private int idRotiune = -1;

        private void OnDisable()
        {
            Dispose();
        }

        private void Dispose()
        {
            // The claimable-day tween loops forever, so it has to be killed here or it would keep
            // scaling the element after reuse.
            if (DOTween.IsTweening(transform))
            {
                DOTween.Kill(transform);
            }

            if (BetterCoroutines.IsRunning(idRotiune))
            {
                BetterCoroutines.Stop(idRotiune);
            }

            // Removes the grayscale material and restores the default sprite and color, because an
            // earlier SetItem may have changed them.
            backroundElement.material = null;
            labelDay.text = string.Empty;
            heroIconElement.gameObject.SetActive(false);
            currentcyGem.gameObject.SetActive(false);
            currentcyGold.gameObject.SetActive(false);
            itemElement.gameObject.SetActive(false);
            iconCheck.gameObject.SetActive(false);
            object_timer_counter.SetActive(false);
            backroundElement.overrideSprite = spriteInActive;
            backroundElement.color = colorActive;
            onRefresh = null;
        }

        public void SetItem(Data.DailyGift.DailyGiftItem item)
        {
            Dispose();
            transform.localScale = Vector3.one;
            // Day is zero-based in the data, so the item with Day 0 is labelled Day 1.
            labelDay.text = "Day " + (item.Day + 1);
            bool rewarded = false;
            bool current = false;
            // Every day up to and including LastReward counts as claimed, so with LastReward 4,
            // days 0 to 4 are grayed and checked.
            if (item.Day <= TimedRewards.Instance.LastReward)
            {
                rewarded = true;
            }

            // Only the day right after LastReward can be current. While claiming is locked, that
            // same day starts the countdown instead.
            if (TimedRewards.Instance.CanClaim)
            {
                if (item.Day == TimedRewards.Instance.LastReward + 1)
                {
                    current = true;
                }
            }
            else
            {
                if (item.Day == TimedRewards.Instance.LastReward + 1)
                {
                    object_timer_counter.SetActive(true);
                    idRotiune = this.StartBetterCoroutineLinked(DisplayTimeReceiveReward(), UpdateLoop.Update);
                }
            }



            // Only the first matching reward kind is shown, checked in the order gem, gold, hero,
            // item, even when the gift holds several.
            if (item.GiftCurrency.Gem > 0)
            {
                currentcyGem.SetGem(item.GiftCurrency.Gem);
                currentcyGem.gameObject.SetActive(true);
                currentcyGem.LoadGrayImage(rewarded);
            }
            else if (item.GiftCurrency.Gold > 0)
            {
                currentcyGold.SetGold(item.GiftCurrency.Gold);
                currentcyGold.gameObject.SetActive(true);
                currentcyGold.LoadGrayImage(rewarded);
            }
            else if (!string.IsNullOrEmpty(item.GiftHero.Name))
            {
                heroIconElement.gameObject.SetActive(true);
                heroIconElement.SetSprite(item.GiftHero.Name, item.GiftHero.LevelUpgrade);
                // Rarity goes up one tier per 10 upgrade levels: LevelUpgrade 0 to 9 gives 1, and
                // 25 gives 3.
                int rarity = ((item.GiftHero.LevelUpgrade) / 10) + 1;
                int maxStar = DataManager.BaseHeroes[item.GiftHero.Name].MaxStar;
                heroIconElement.SetRarityHero(rarity, maxStar);
                gameObject.SetActive(true);
                heroIconElement.LoadGrayImage(rewarded);
            }
            else if (item.GiftItem.Quantity > 0)
            {
                itemElement.SetItem(item.GiftItem.ItemType, item.GiftItem.Quantity);
                itemElement.gameObject.SetActive(true);
                itemElement.LoadGrayScale(rewarded);
            }
            else
            {
                // A gift with no gem, gold, hero or item throws NotSupportedException.
                throw new NotSupportedException("lỗi cmnr");
            }


            if (current)
            {
                backroundElement.overrideSprite = spriteActive;
                backroundElement.color = colorActive;
                // Scales between 1, set above, and 1.15 every half second, back and forth, with no
                // end.
                transform.DOScale(1.15f, 0.5f).SetEase(Ease.OutSine).SetLoops(-1, LoopType.Yoyo);
            }
            else
            {
                backroundElement.overrideSprite = spriteInActive;
                if (!rewarded)
                {
                    backroundElement.color = colorInactive;
                }
                else
                {
                    backroundElement.material = GameManager.Instance.GrayScale;
                }
            }

            iconCheck.SetActive(rewarded);
            // Refresh runs SetItem again with the same item, so the day's state is worked out from
            // the current TimedRewards values.
            onRefresh = () =>
            {
                object_timer_counter.gameObject.SetActive(false);
                SetItem(item);
            };
        }

        public void Refresh()
        {
            if (onRefresh != null)
            {
                onRefresh.Invoke();
            }
        }

        IEnumerator DisplayTimeReceiveReward()
        {
            bool canClaim = TimedRewards.Instance.CanClaim;
            // Checks once per frame until claiming opens, writing the remaining Timer as hours,
            // minutes and seconds with two digits each, such as 05:03:09. The label changes only
            // while Timer is positive.
            while (!canClaim)
            {
                yield return BetterCoroutines.WaitForEndOfFrame;
                var time = TimedRewards.Instance.Timer;
                if (time.TotalSeconds > 0)
                {
                    object_timer_counter.SetActive(true);
                    labelTimeCounter.text = string.Format("{0:D2}:{1:D2}:{2:D2}", time.Hours, time.Minutes, time.Seconds);
                }

                canClaim = TimedRewards.Instance.CanClaim;
            }

            object_timer_counter.SetActive(false);
        }
    }
}
