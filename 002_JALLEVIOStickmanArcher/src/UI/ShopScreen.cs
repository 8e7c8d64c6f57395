/*
 * Drives the shop dialog with two tabs in a horizontally scrolling recycled list: gold packs
 * bought with gems, and gem packs bought by in-app purchase. Show(type) resets state, subscribes
 * to purchase events and toggle changes, then switches on the requested tab. The toggle callback
 * records shopType and reloads the list, and the scroller then calls GetNumberOfCells and
 * GetCellView, which read the matching product list. A buy click in a card goes to BuyShopItem,
 * which stores a completePurchase action that grants the reward at once for gems, or when the
 * matching purchase-complete event arrives. Dispose drops subscriptions and listeners and runs
 * both on open and on disable.
 */
using Archon.SwissArmyLib.Coroutines;
using Archon.SwissArmyLib.Utils;
using JALLEVIO.StickmanArcher.Data;
using JALLEVIO.StickmanArcher.Data.Shop;
using JALLEVIO.StickmanArcher.Firebase;
using JALLEVIO.StickmanArcher.Helper;
using JALLEVIO.StickmanArcher.Info;
using JALLEVIO.StickmanArcher.Manager;
using JALLEVIO.StickmanArcher.Sound;
using JALLEVIO.StickmanArcher.UI.Shop;
using EasyMobile;
using EnhancedUI.EnhancedScroller;
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Utilities;
using static EnhancedUI.EnhancedScroller.EnhancedScroller;

namespace JALLEVIO.StickmanArcher.UI
{
    public class ShopScreen : UISystemScreen, IEnhancedScrollerDelegate
    {
        #region Enum

        /// <summary>
        /// None marks the closed state; the scroller callbacks throw on it, so the scroller
        /// delegate is set only while a tab is chosen.
        /// </summary>
        public enum ShopType
        {
            Coin, Gem, None
        }

        #endregion Enum

        #region  Properties

        public ShopType TypeShop => shopType;

        #endregion Properties

        #region Serialized Fields

        [SerializeField] private GameObject object_harleyquinn;
        [SerializeField, Required] private AudioClip audioBuySucess;

        [SerializeField, Required] private Toggle toggleShopCoin;
        [SerializeField, Required] private Toggle toggleShopGem;

        [SerializeField, Required] private Text labelTitleDialogs;

        [SerializeField, Required] private EnhancedScroller enhancedScroller;
        [SerializeField] private EnhancedScrollerCellView cellPrefabs;

        [SerializeField] private Color colorLabelOn;
        [SerializeField] private Color colorLabelOff;

        [SerializeField, Required] private Text labelToggleShopCoin;
        [SerializeField, Required] private Text labelToggleShopGem;

        [SerializeField, Required] private AudioClip soundButtonClick;

        #endregion

        #region  Private fields

        /// <summary>
        /// Active tab; the toggle callbacks set it before LoadData so the scroller callbacks read
        /// the right list.
        /// </summary>
        private ShopType shopType = ShopType.None;
        /// <summary>
        /// Reward-granting action for the latest buy click; it is cleared on disable, so a purchase
        /// event after closing grants nothing through this screen.
        /// </summary>
        private System.Action completePurchase;

        /// <summary>
        /// Product handed to the store for the pending in-app purchase; it is null for gem
        /// purchases, so no completion event matches.
        /// </summary>
        private IAPProduct selectedProduct;

        #endregion Private fields

        #region UnityCallback
        public override void OnDisable()
        {
            base.OnDisable();
            // Unsubscribing here as well as at the start of Show stops the static purchase events
            // from calling into a closed screen.
            Dispose();

            completePurchase = null;
            object_harleyquinn.SetActive(false);
        }

        #endregion

        #region Public methods
        public void Show(ShopType type)
        {
            // Dispose turns both toggles off after their listeners are removed, so switching one
            // on below reaches the listener added here.
            Dispose();

            InAppPurchasing.PurchaseCompleted += OnPurchaseCompleted;
            InAppPurchasing.PurchaseFailed += OnPurchaseFailed;
            InAppPurchasing.RestoreCompleted += OnRestoreCompleted;

            toggleShopCoin.onValueChanged.AddListener(OnValueChangeShopCoin);
            toggleShopGem.onValueChanged.AddListener(OnValueChangeShopGem);

            switch (type)
            {
                case ShopType.Coin:
                    // Fires OnValueChangeShopCoin, which sets shopType and loads the list; the gem
                    // case works the same way.
                    toggleShopCoin.isOn = true;
                    break;
                case ShopType.Gem:
                    toggleShopGem.isOn = true;
                    break;

                default: throw new System.NotSupportedException("not supported type " + type);
            }

            // These listeners are added on every Show and removed in Dispose, so repeated opens
            // keep one of each.
            OnFinishAnimationShow.AddListener(() =>
            {
                object_harleyquinn.SetActive(true);
            });

            OnStartAnimationClose.AddListener(() =>
            {
                object_harleyquinn.SetActive(false);
            });

            FireBaseManager.ShowShop();
            Show();
        }
        #endregion Public methods

        #region Private methods
        /// <summary>
        /// Dispose
        /// </summary>
        private void Dispose()
        {
            // Listeners are removed before the toggles are switched off, so no tab callback runs
            // during the reset. The delegate is cleared so that the next LoadData assigns it
            // afresh.
            shopType = ShopType.None;
            InAppPurchasing.PurchaseCompleted -= OnPurchaseCompleted;
            InAppPurchasing.PurchaseFailed -= OnPurchaseFailed;
            InAppPurchasing.RestoreCompleted -= OnRestoreCompleted;
            toggleShopCoin.onValueChanged.RemoveAllListeners();
            toggleShopGem.onValueChanged.RemoveAllListeners();
            OnFinishAnimationShow.RemoveAllListeners();
            OnStartAnimationClose.RemoveAllListeners();

            toggleShopCoin.isOn = false;
            toggleShopGem.isOn = false;

            enhancedScroller.ClearAllCell();
            enhancedScroller.Delegate = null;
        }

        /// <summary>
        /// [In-App Pruchasing: Complete  callback]
        /// </summary>
        private void OnPurchaseCompleted(IAPProduct product)
        {
            // Ignores completions for other products and any that arrive when no in-app purchase
            // was started from this screen.
            if (product == null || selectedProduct == null || product.Name != selectedProduct.Name) return;
            completePurchase?.Invoke();
        }

        /// <summary>
        /// [In-App Pruchasing: Fail callback]
        /// </summary>
        private void OnPurchaseFailed(IAPProduct product)
        {
        }

        /// <summary>
        /// [In-App Pruchasing : Restored callback]
        /// </summary>
        private void OnRestoreCompleted()
        {
        }

        #region Toggle CallBack

        /// <summary>
        /// load data shop when value change
        /// </summary>
        private void OnValueChangeShopCoin(bool isOn)
        {
            // Only the toggle being turned on does anything; the off event from the other toggle
            // is ignored.
            if (isOn)
            {
                SoundManager.ButtonClick();
                labelTitleDialogs.text = LocalizeKey.ShopScreen.TitleShopCoin;
                labelToggleShopCoin.color = colorLabelOn;
                labelToggleShopGem.color = colorLabelOff;
                shopType = ShopType.Coin;
                LoadData();
            }
        }

        /// <summary>
        /// load data shop when value change
        /// </summary>
        private void OnValueChangeShopGem(bool isOn)
        {
            if (isOn)
            {
                SoundManager.ButtonClick();
                labelTitleDialogs.text = LocalizeKey.ShopScreen.TitleShopGem;
                labelToggleShopCoin.color = colorLabelOff;
                labelToggleShopGem.color = colorLabelOn;

                shopType = ShopType.Gem;
                LoadData();
            }
        }

        /// <summary>
        /// load data shop
        /// </summary>
        private void LoadData()
        {
            // The first load assigns this screen as delegate; later tab switches keep the delegate
            // and ask for a reload, so the cell count and data come from the new shopType.
            enhancedScroller.ClearAllCell();
            if (enhancedScroller.Delegate == null)
            {
                enhancedScroller.Delegate = this;
            }
            else
            {
                enhancedScroller.ReloadData();
            }

            var rect = enhancedScroller.GetComponent<ScrollRect>();
            // Scrolling is forced on with no elasticity while cells are built; the final values
            // are set after loading finishes.
            rect.horizontal = true;
            rect.elasticity = 0;
            enhancedScroller.scrollerLoadCellViewFinished = LoadEnhancedScrollerFinish;
        }

        /// <summary>
        /// load finish
        /// </summary>
        private void LoadEnhancedScrollerFinish(EnhancedScroller scroller)
        {
            // Snaps the content back to y = 0 and the scroll position to the start, then waits 0.1
            // seconds before restoring the scroll settings.
            scroller._container.localPosition = new Vector3(scroller._container.localPosition.x,0, scroller._container.localPosition.z);
            scroller.ScrollPosition = 0;
            this.StartBetterCoroutineLinked(LoadScrollRectSucess(0.1f), UpdateLoop.Update);
        }

        /// <summary>
        /// load scroll rect when turn on
        /// </summary>
        private IEnumerator LoadScrollRectSucess(float time)
        {
            yield return BetterCoroutines.WaitForSeconds(time);

            var rect = enhancedScroller.GetComponent<ScrollRect>();

            // Horizontal scrolling stays on only for more than two cards: with 2 cards it is
            // switched off, with 3 it remains on.
            rect.horizontal = enhancedScroller.NumberOfCells > 2;
            rect.elasticity = 0.1f;

            enhancedScroller.ScrollPosition = 0;
        }

        #endregion ToggleCallBack

        #region Scroll View CallBack : buy Item

        /// <summary>
        /// [Buy item Shopping :GEM and Coin]
        /// </summary>
        private void BuyShopItem(ShopItems shopItems, Button button, bool useGem, int index)
        {
            SoundManager.ButtonClick();
            // The closure captures this click's product, button and mode; only the latest one is
            // kept, so a new click replaces one still pending.
            completePurchase = () =>
            {
                if (useGem)
                {
                    // The balance is checked when the closure runs, not at click time. With too
                    // few gems, the button is disabled until the alert closes and nothing is
                    // granted.
                    if (Player.Instance.Gem < shopItems.Price)
                    {
                        button.interactable = false;
                        UIMainViewManager.Instance.AlertDialog.Show(LocalizeKey.Common.MessageNotEnoughGem, true, () =>
                        {
                            button.interactable = true;
                        });
                        return;
                    }

                    Debug.Log("Purchase: excute event complete purchase use gem");
                }

                SoundManager.BuyItemShop_Success();

                if (useGem)
                {
                    Player.Instance.Gem -= (int)shopItems.Price;
                }

                // Grants the pack's currency, then every entry of its item list, not just the
                // first one shown on the card.
                if (shopItems.Currency != null)
                {
                    Player.Instance.ReceiveCurrency(shopItems.Currency);
                }

                if (!shopItems.ListItemInfo.IsNullOrEmpty())
                {
                    for (int i = 0; i < shopItems.ListItemInfo.Count; i++)
                    {
                        Player.Instance.ReceiveItemInfo(shopItems.ListItemInfo[i]);
                    }
                }
            };

            // In-app path: the reward waits for OnPurchaseCompleted, and an unknown product name
            // throws before any purchase starts.
            if (!useGem)
            {
                //using iap
                selectedProduct = InAppPurchasing.GetIAPProductByName(shopItems.Name);
                if (selectedProduct == null) throw new System.NotSupportedException("not supported products name: " + shopItems.Name);
                InAppPurchasing.Purchase(selectedProduct.Name);
            }
            else
            {
                // Gem path: the reward completes at once, with no store involved.
                selectedProduct = null;
                completePurchase?.Invoke();
            }
        }

        /// <summary>
        ///  load element ifnfo 
        /// </summary>
        public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
        {
            // The scroller hands back a view of the prefab, whose position and scale are reset to
            // zero and one before it is filled.
            ShopElement cellView = scroller.GetCellView(cellPrefabs) as ShopElement;
            cellView.transform.localPosition = Vector3.zero;
            cellView.transform.localScale = Vector3.one;
            switch (shopType)
            {
                case ShopType.Coin:
                    // dataIndex indexes the active tab's product list and is passed on as the
                    // card's index for the buy callback.
                    cellView.Set(dataIndex, DataManager.ListShopCoin[dataIndex], this.shopType, BuyShopItem);
                    break;
                case ShopType.Gem:
                    cellView.Set(dataIndex, DataManager.ListShopDiamond[dataIndex], this.shopType, BuyShopItem);
                    break;
                default: throw new System.NotSupportedException("not supported type " + shopType);
            }
            return cellView;
        }

        /// <summary>
        /// [Enhanced ScrollView: Total Cell-Size]
        /// </summary>
        public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
        {
            // Every card has the same fixed size of 360 units along the scroll axis.
            return 360;
        }

        /// <summary>
        /// [Total Cell in Scroll View ]
        /// </summary>
        public int GetNumberOfCells(EnhancedScroller scroller)
        {
            int count = 0;

            // Throws for None, which is why the delegate is assigned only after a tab has set
            // shopType.
            switch (shopType)
            {
                case ShopType.Coin:
                    count = DataManager.ListShopCoin.Count;
                    break;
                case ShopType.Gem:
                    count = DataManager.ListShopDiamond.Count;
                    break;
                default: throw new System.NotSupportedException("not supported type " + shopType);
            }

            return count;
        }

        #endregion Scroll View CallBack
        #endregion Private methods
    }
}
