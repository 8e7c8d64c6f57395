/*
 * Runs the daily gift dialog. It lays out one page of gift elements around the day the player has
 * reached, and its claim button claims the next reward through TimedRewards. Show keeps the button
 * disabled and waits to subscribe to the TimedRewards events until the opening animation finishes.
 * OnDisable unsubscribes and hides the elements. When a prize is claimed, OnClaimPrize gives its
 * contents to the Player and redraws the page.
 */
using System.Collections.Generic;
using JALLEVIO.StickmanArcher.Data;
using JALLEVIO.StickmanArcher.Firebase;
using JALLEVIO.StickmanArcher.Helper;
using JALLEVIO.StickmanArcher.Manager;
using JALLEVIO.StickmanArcher.Sound;
using DailyReward;
using UnityEngine;
using UnityEngine.UI;

namespace JALLEVIO.StickmanArcher.UI.DailyGift
{
    public class DailyGiftDialog : UISystemScreen
    {
        [SerializeField] private Button buttonClaim;
        [SerializeField] private List<DailyGiftElement> listElement;

        public override void OnDisable()
        {
            buttonClaim.interactable = true;
            base.OnDisable();
            TimedRewards.Instance.onCanClaim -= Instance_onCanClaim;
            TimedRewards.Instance.onClaimPrize -= OnClaimPrize;
            for (int i = 0; i < listElement.Count; i++)
            {
                listElement[i].gameObject.SetActive(false);
            }
        }

        public override void Show()
        {
            buttonClaim.interactable = false;
            buttonClaim.onClick.RemoveAllListeners();
            buttonClaim.onClick.AddListener(() =>
            {
                SoundManager.ButtonClick();
                if (TimedRewards.Instance.CanClaim)
                {
                    FireBaseManager.Press_Claim_DailyGift();
                    // The claimed reward is always the one after the last claimed index.
                    // OnCanClaim then refreshes every element and enables the button again.
                    TimedRewards.Instance.ClaimReward(TimedRewards.Instance.LastReward + 1);
                    OnCanClaim();
                }
                else
                {
                    buttonClaim.interactable = false;
                    // The button stays disabled while the alert is up and is enabled again only
                    // from the callback passed to the alert.
                    UIMainViewManager.Instance.AlertDialog.Show(LocalizeKey.AlertDialog.NotEnoughTimeGetReward,true,
                        () =>
                        {
                            buttonClaim.interactable = true;
                        });
                }
            });
            OnFinishAnimationShow.AddListener(() =>
            {
                TimedRewards.Instance.onCanClaim += Instance_onCanClaim;
                TimedRewards.Instance.onClaimPrize += OnClaimPrize;
                ShowItem();
                if (TimedRewards.Instance.CanClaim)
                {
                    buttonClaim.interactable = true;
                }

                // The listener removes itself, so this setup runs once for each Show.
                OnFinishAnimationShow.RemoveAllListeners();
            });
            base.Show();
        }

        private void Instance_onCanClaim(bool obj)
        {
            for (int i = 0; i < listElement.Count; i++)
            {
                listElement[i].Refresh();
            }
            buttonClaim.interactable = true;
        }

        void ShowItem()
        {
            List<Data.DailyGift.DailyGiftItem> listElements = new List<Data.DailyGift.DailyGiftItem>();
            var dayCount = TimedRewards.Instance.LastReward;
            // A LastReward below zero, for example when nothing has been claimed yet, is treated
            // as day 0.
            if (dayCount < 0)
            {
                dayCount = 0;
            }

            if (dayCount + 1 >= 36)
            {
                dayCount = 0;
            }

            // Days are shown in pages of 18, picked by the next day to claim. LastReward 16 gives
            // 17/18 = 0, which shows days 0 to 17. LastReward 17 gives 18/18 = 1, which shows days
            // 18 to 35. LastReward 35 wraps to 0 through the check above. DailyGift must hold at
            // least 36 entries for GetRange, and listElement at most 18.
            int numberSection = (dayCount + 1) / 18;

            listElements = DataManager.DailyGift.GetRange(numberSection * 18, 18);
            for (int i = 0; i < listElement.Count; i++)
            {
                listElement[i].gameObject.SetActive(true);
                listElement[i].SetItem(listElements[i]);
            }
        }

        private void OnClaimPrize(int rewardIndex)
        {
            buttonClaim.interactable = false;
            Data.DailyGift.DailyGiftItem dailyGiftItem = DataManager.DailyGift[rewardIndex];
            // A gift can carry currency, a hero and an item at the same time, and each part that
            // is present is given.
            if (dailyGiftItem.GiftCurrency.HasCurrency)
            {
                Player.Instance.ReceiveCurrency(dailyGiftItem.GiftCurrency);
            }

            if (!string.IsNullOrEmpty(dailyGiftItem.GiftHero.Name))
            {
                Info.HeroInfo heroInfo =
                    new Info.HeroInfo(dailyGiftItem.GiftHero.Name, dailyGiftItem.GiftHero.LevelUpgrade);
                Player.Instance.ReceiveHero(heroInfo);
            }

            if (dailyGiftItem.GiftItem.Quantity > 0)
            {
                Player.Instance.ReceiveItemInfo(dailyGiftItem.GiftItem);
            }

            ShowItem();
        }

        void OnCanClaim()
        {
            for (int i = 0; i < listElement.Count; i++)
            {
                listElement[i].Refresh();
            }
            buttonClaim.interactable = true;
        }
    }
}
