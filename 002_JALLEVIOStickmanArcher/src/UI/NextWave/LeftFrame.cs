/*
 * Offers one bonus reward on the next-wave dialog, which the player earns by watching a rewarded
 * ad. Set picks the reward: a fixed one on three checkpoint waves, or a weighted random roll on
 * other waves. It stores the reward in currency or itemInfo, shows the matching icon and amount,
 * and wires the claim button. Clicking the button subscribes the ad handlers and plays the ad, and
 * the completed handler grants whatever Set stored. The static DialogNextWave.IsShowVideosAds flag
 * is shared with RightFrame, so WaitShowVideosAds locks the dialog's buttons once either frame
 * starts an ad.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using static JALLEVIO.StickmanArcher.Data.Constant;
using JALLEVIO.StickmanArcher.Data;
using JALLEVIO.StickmanArcher.Data.Shop;
using JALLEVIO.StickmanArcher.Firebase;
using JALLEVIO.StickmanArcher.Helper;
using JALLEVIO.StickmanArcher.Info;
using JALLEVIO.StickmanArcher.Manager;
using CodeStage.AntiCheat.ObscuredTypes;
using EasyMobile;
using Archon.SwissArmyLib.Utils;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Archon.SwissArmyLib.Coroutines;
namespace JALLEVIO.StickmanArcher.UI.NextWave
{
    public class LeftFrame : MonoBehaviour
    {
        [SerializeField] private Button buttonClaim;
        [SerializeField] private Image iconGold;
        [SerializeField] private Image iconGem;
        [SerializeField] private Image iconItem;
        [SerializeField] private TMPro.TextMeshProUGUI labelQuantity;

        private int countQuantity = 0;

        /// <summary>
        /// Holds the reward picked by Set. currency is checked before itemInfo both when displaying
        /// and when granting, and Dispose nulls both.
        /// </summary>
        private ItemInfo itemInfo;
        private Currency currency;

        private void OnDisable()
        {
            Dispose();
        }

        /// <summary>
        /// Returns the frame to a blank state: the button is visible again with no listeners, all
        /// three icons are hidden and the label is empty. Unsubscribing the ad events here stops
        /// this frame from reacting to ads that finish after it is disabled.
        /// </summary>
        private void Dispose()
        {
            buttonClaim.gameObject.SetActive(true);
            buttonClaim.onClick.RemoveAllListeners();
            iconGold.gameObject.SetActive(false);
            iconGem.gameObject.SetActive(false);
            iconItem.gameObject.SetActive(false);
            labelQuantity.text = string.Empty;

            itemInfo = null;
            currency = null;

            Advertising.RewardedAdCompleted -= Advertising_RewardedAdCompleted;
            Advertising.RewardedAdSkipped -= Advertising_RewardedAdSkipped;
        }

        public void DisableButton()
        {
            buttonClaim.gameObject.SetActive(false);
        }

        public void Set()
        {
            buttonClaim.interactable = true;

            // Checkpoints 0, 2 and 3 get fixed rewards: 100 gems, 5 party HP buffs and 5 party
            // defense items. Checkpoint index 1 is not in this test, so that wave falls through to
            // the random roll below.
            if (BattleManager.Instance.CurrentWave == Data.Constant.LIST_CHECK_POINT[0] || BattleManager.Instance.CurrentWave == Data.Constant.LIST_CHECK_POINT[2] || BattleManager.Instance.CurrentWave == Data.Constant.LIST_CHECK_POINT[3])
            {
                if (BattleManager.Instance.CurrentWave == Data.Constant.LIST_CHECK_POINT[0])
                {
                    this.currency = new Currency(0, 100);
                    this.itemInfo = null;
                }
                else if (BattleManager.Instance.CurrentWave == Data.Constant.LIST_CHECK_POINT[2])
                {
                    this.currency = null;
                    this.itemInfo = new ItemInfo(ItemType.Buff_Hp_Party, 5);
                }
                else if (BattleManager.Instance.CurrentWave == Data.Constant.LIST_CHECK_POINT[3])
                {
                    this.currency = null;
                    this.itemInfo = new ItemInfo(ItemType.Defense_Party, 5);
                }
            }
            else
            {
                // This persisted counter only feeds the gold amount. It is incremented after every
                // random roll, whatever type was picked.
                int count_get = ObscuredPrefs.GetInt("count_check_point", 0);

                // Repeated entries weight the roll. With 11 entries, each gem tier has a 2/11
                // chance, while gold and each item type have 1/11.
                List<string> listTypes = new List<string>() { "gold", "gem_1", "gem_1", "gem_2", "gem_2", "gem_3", "gem_3", "item_buff", "item_powerup", "item_ice_cold", "item_shield" };
                var indexRandom = UnityEngine.Random.Range(0, listTypes.Count);
                var typeReward = listTypes[indexRandom];
                switch (typeReward)
                {
                    case "gold":
                        // Gold grows by 500 per earlier roll: a stored count of 0 gives 1000, and
                        // a count of 3 gives 2500.
                        int gold = 1000 + 500 * count_get;
                        this.currency = new Currency(gold, 0);
                        break;
                    case "gem_1":
                        this.currency = new Currency(0, 100);
                        break;
                    case "gem_2":
                        this.currency = new Currency(0, 150);
                        break;
                    case "gem_3":
                        this.currency = new Currency(0, 200);
                        break;
                    case "item_buff":
                        this.itemInfo = new ItemInfo(Data.Constant.ItemType.Buff_Hp_Party, 5);
                        break;
                    case "item_powerup":
                        this.itemInfo = new ItemInfo(Data.Constant.ItemType.PowerUp_Character, 10);
                        break;
                    case "item_ice_cold":
                        this.itemInfo = new ItemInfo(Data.Constant.ItemType.Ice_Cold_Party, 5);
                        break;
                    case "item_shield":
                        this.itemInfo = new ItemInfo(Data.Constant.ItemType.Defense_Party, 5);
                        break;
                    default:
                        throw new NotSupportedException("not supported type: " + listTypes[indexRandom]);
                }
                count_get++;
                ObscuredPrefs.SetInt("count_check_point", count_get);
            }

            if (currency != null)
            {
                // Gem is checked first, so a currency with both fields set shows only gems. If
                // both are 0, no icon is turned on.
                if (currency.Gem != 0)
                {
                    iconGem.gameObject.SetActive(true);
                    this.labelQuantity.text = currency.Gem.ToString();
                }
                else if (currency.Gold != 0)
                {
                    iconGold.gameObject.SetActive(true);
                    this.labelQuantity.text = currency.Gold.ToString();
                }
            }
            else if (itemInfo != null)
            {
                var icon = GameManager.Instance.AtlasUI.GetSripteItem(itemInfo.ItemType);

                iconItem.gameObject.SetActive(true);
                iconItem.overrideSprite = icon;
                this.labelQuantity.text = itemInfo.Quantity.ToString();
            }

            // The handlers are removed before any possible add, so repeated Set calls cannot stack
            // duplicates. They are added back only when this button is clicked, so an ad started
            // from the other frame does not grant this reward.
            Advertising.RewardedAdCompleted -= Advertising_RewardedAdCompleted;
            Advertising.RewardedAdSkipped -= Advertising_RewardedAdSkipped;

            // With no ad ready, the button is hidden and the bonus cannot be claimed.
            if(Advertising.IsRewardedAdReady())
            {
                buttonClaim.gameObject.SetActive(true);
                buttonClaim.onClick.AddListener(() =>
                {
                    if (! DialogNextWave.IsShowVideosAds)
                        DialogNextWave.IsShowVideosAds = true;

                    FireBaseManager.PressSpecialReward_NextStageDialog();
                    Player.Instance.IsShowingAds = true;

                    Advertising.RewardedAdCompleted += Advertising_RewardedAdCompleted;
                    Advertising.RewardedAdSkipped += Advertising_RewardedAdSkipped;
                    // Hiding the button before the ad plays stops a second click from adding the
                    // handlers again, which would grant the reward twice.
                    buttonClaim.gameObject.SetActive(false);
                    Advertising.ShowRewardedAd();
                });
            }
            else
            {
                buttonClaim.gameObject.SetActive(false);
            }
            this.StartBetterCoroutineLinked(WaitShowVideosAds(), UpdateLoop.Update);
        }

        /// <summary>
        /// Polls the shared static flag once per frame. When either frame's ad button sets it, this
        /// button becomes non-interactable and the dialog turns off all of its buttons.
        /// </summary>
        private IEnumerator WaitShowVideosAds()
        {
            while (!DialogNextWave.IsShowVideosAds)
            {
                yield return null;
            }

            this.buttonClaim.interactable = false;
            UIBattleManager.Instance.NextWaveDialog.DisableAllButton();
        }

        /// <summary>
        /// Skipping grants nothing. The claim button is already hidden, so the bonus cannot be
        /// retried from this dialog.
        /// </summary>
        private void Advertising_RewardedAdSkipped(RewardedAdNetwork arg1, AdPlacement arg2)
        {
            Player.Instance.IsShowingAds = false;
        }

        /// <summary>
        /// Grants the reward chosen by Set, currency before item, then clears the ad-showing flag
        /// that the click set. The handlers stay subscribed until the next Set or Dispose.
        /// </summary>
        private void Advertising_RewardedAdCompleted(RewardedAdNetwork arg1, AdPlacement arg2)
        {
            if (currency != null)
            {
                Player.Instance.ReceiveCurrency(currency);
            }
            else if (itemInfo != null)
            {
                Player.Instance.ReceiveItemInfo(itemInfo);
            }

            Player.Instance.IsShowingAds = false;
        }
    }
}
