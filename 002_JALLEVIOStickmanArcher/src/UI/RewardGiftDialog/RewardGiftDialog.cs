/*
 * Shows the chest reward dialog during battle in two modes. ShowRewardNormal offers gold plus one
 * item through the normal claim button. ShowRewardSpecial stores lists of currencies and items
 * behind the special button, which plays a rewarded ad when one is ready and grants the reward on
 * completion, or grants it directly otherwise. Both modes pause the battle when the show animation
 * starts, then resume it and check for a dead character when the close animation starts. OnDisable
 * unsubscribes the ad events, resets buttons and slots, and logs a special claim.
 */
using System.Collections.Generic;
using JALLEVIO.StickmanArcher.Battle;
using JALLEVIO.StickmanArcher.Data;
using JALLEVIO.StickmanArcher.Data.Shop;
using JALLEVIO.StickmanArcher.Firebase;
using JALLEVIO.StickmanArcher.Helper;
using JALLEVIO.StickmanArcher.Info;
using JALLEVIO.StickmanArcher.Manager;
using JALLEVIO.StickmanArcher.Sound;
using EasyMobile;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;
using Utilities;

namespace JALLEVIO.StickmanArcher.UI.RewardGiftDialog
{
    public class RewardGiftDialog : UISystemScreen
    {
        [SerializeField] private Button buttonClaimSpecial;
        [SerializeField] private Button buttonClaimNormal;

        [SerializeField] private List<ItemReward> listItemReward;

        /// <summary>
        /// Holds the pending special reward between ShowRewardSpecial and the ad callback;
        /// OnDisable sets both lists to null.
        /// </summary>
        private List<Currency> listCurrency = new List<Currency>();
        private List<ItemInfo> listItemInfo = new List<ItemInfo>();

        /// <summary>
        /// Set only by the two special-claim paths; the normal claim logs its own event instead.
        /// </summary>
        private bool receiveFirebaseClaimGoldChest;

        public override void OnDisable()
        {
            listCurrency = null;
            listItemInfo = null;

            // Matches the subscriptions made in ShowRewardSpecial when an ad was ready; removing a
            // handler that was never added does nothing.
            Advertising.RewardedAdCompleted -= Advertising_RewardedAdCompleted;
            Advertising.RewardedAdSkipped -= Advertising_RewardedAdSkipped;
            Dispose();
            base.OnDisable();
            // Clears the flag that the special mode's show listener sets.
            Player.Instance.IsShowingAds = false;
            // The flag is only set by a claim, so a claimed chest is logged once it has closed.
            if (receiveFirebaseClaimGoldChest)
            {
                FireBaseManager.PlayerClaim_GoldChest();
            }
            receiveFirebaseClaimGoldChest = false;
        }

        public void ShowRewardSpecial(List<Currency> _listCurrency, List<ItemInfo> _listItemInfo)
        {
            listCurrency = _listCurrency;
            listItemInfo = _listItemInfo;

            // Each one-shot listener removes all listeners on its event after running, so it fires
            // once per show.
            OnStartAnimationClose.AddListener(() =>
            {
                BattleManager.Instance.PauseBattle(false);
                BattleManager.Instance.CheckCharacterDie();
                OnStartAnimationClose.RemoveAllListeners();
            });
            OnStartAnimationShow.AddListener(() =>
            {
                Player.Instance.IsShowingAds = true;
                BattleManager.Instance.PauseBattle(true);
                OnStartAnimationShow.RemoveAllListeners();
            });
            buttonClaimSpecial.gameObject.SetActive(true);

            // Ad readiness is checked once when the dialog opens, not when the button is pressed.
            if (Advertising.IsRewardedAdReady())
            {
                Advertising.RewardedAdCompleted += Advertising_RewardedAdCompleted;
                Advertising.RewardedAdSkipped += Advertising_RewardedAdSkipped;
                buttonClaimSpecial.onClick.AddListener(() =>
                {
                    // The reward is granted later by Advertising_RewardedAdCompleted, not by this
                    // click.
                    Advertising.ShowRewardedAd();
                });
            }
            else
            {
                buttonClaimSpecial.onClick.AddListener(() =>
                {
                    receiveFirebaseClaimGoldChest = true;
                    ReceiveReward(listCurrency, listItemInfo);
                    EffectBattle.GetEffectCoinMonsterDie(Vector3.zero);
                    Close();
                });
            }
            UISystemManager.Open(this);

            // The close handler is replaced rather than added, so repeated shows keep a single
            // runtime handler that only resumes the battle without granting anything.
            ButtonClose.onClick.RemoveAllListeners();
            ButtonClose.onClick.AddListener(() =>
            {
                BattleManager.Instance.PauseBattle(false);
                Close();
            });
        }

        /// <summary>
        /// A skipped ad closes the dialog with no reward and leaves the claim flag false, so no
        /// gold chest claim is logged.
        /// </summary>
        private void Advertising_RewardedAdSkipped(RewardedAdNetwork arg1, AdPlacement arg2)
        {
            Hide();
        }

        /// <summary>
        /// Grants the stored special reward and sets the flag that OnDisable reads to log the
        /// claim.
        /// </summary>
        private void Advertising_RewardedAdCompleted(RewardedAdNetwork arg1, AdPlacement arg2)
        {
            Hide();
            receiveFirebaseClaimGoldChest = true;
            ReceiveReward(listCurrency, listItemInfo);
            EffectBattle.GetEffectCoinMonsterDie(Vector3.zero);
        }

        public void ShowRewardNormal(int goldAdded, ItemInfo itemInfo)
        {
            OnStartAnimationClose.AddListener(() =>
            {
                BattleManager.Instance.PauseBattle(false);
                BattleManager.Instance.CheckCharacterDie();
                OnStartAnimationClose.RemoveAllListeners();
            });
            OnStartAnimationShow.AddListener(() =>
            {
                BattleManager.Instance.PauseBattle(true);
                OnStartAnimationShow.RemoveAllListeners();
            });
            // Slot 0 always shows the gold and slot 1 the item, so the list needs at least two
            // slots.
            listItemReward[0].ShowGold(goldAdded);
            listItemReward[1].ShowItem(itemInfo);
            buttonClaimNormal.gameObject.SetActive(true);
            buttonClaimNormal.onClick.AddListener(() =>
            {
                SoundManager.ButtonClick();
                BattleManager.Instance.PauseBattle(false);
                // Gold is added directly to the player, while the item goes through
                // ReceiveItemInfo.
                Player.Instance.Gold += goldAdded;
                Player.Instance.ReceiveItemInfo(itemInfo);
                EffectBattle.GetEffectCoinMonsterDie(Vector3.zero);
                FireBaseManager.PlayerClaim_NormalChest();
                Close();
            });
            UISystemManager.Open(this);

            ButtonClose.onClick.RemoveAllListeners();
            ButtonClose.onClick.AddListener(() =>
            {
                BattleManager.Instance.PauseBattle(false);
                Close();
            });
        }

        private void Dispose()
        {
            // The null checks let the reset run even when a claim button is not assigned in the
            // scene.
            if (buttonClaimNormal != null)
            {
                buttonClaimNormal.onClick.RemoveAllListeners();
                buttonClaimNormal.gameObject.SetActive(false);
            }

            if (buttonClaimSpecial != null)
            {
                buttonClaimSpecial.onClick.RemoveAllListeners();
                buttonClaimSpecial.gameObject.SetActive(false);
            }

            for (int i = 0; i < listItemReward.Count; i++)
            {
                listItemReward[i].gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Checks each list with IsNullOrEmpty before looping, then hands every currency and item
        /// to the player one at a time.
        /// </summary>
        private void ReceiveReward(List<Currency> currencies, List<ItemInfo> itemsInfo)
        {
            if (!currencies.IsNullOrEmpty())
            {
                for (int i = 0; i < currencies.Count; i++)
                {
                    Player.Instance.ReceiveCurrency(currencies[i]);
                }
            }
            if (!itemsInfo.IsNullOrEmpty())
            {
                for (int i = 0; i < itemsInfo.Count; i++)
                {
                    Player.Instance.ReceiveItemInfo(itemsInfo[i]);
                }
            }
        }

        private void Close()
        {
            this.Hide();
        }
    }
}
