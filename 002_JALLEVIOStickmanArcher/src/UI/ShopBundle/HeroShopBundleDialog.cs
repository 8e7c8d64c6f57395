/*
 * Runs the combo bundle shop dialog: a horizontal scroller lists the bundles from
 * DataManager.ListShopBundle, the selected bundle's price and banner appear above it, and a buy
 * button starts an in-app purchase for that bundle. Show subscribes to the purchase events and
 * wires the button; when the show animation ends it loads the scroller once, and the first cell
 * built selects its own bundle when none is selected yet. A completed purchase is accepted only if
 * its product name matches both the product requested and the selected bundle, and then the
 * bundle's gold, gems, items and heroes are added to the player. OnDisable undoes every
 * subscription and clears the selection.
 */
using System;
using System.Collections;
using EasyMobile;
using EnhancedUI;
using EnhancedUI.EnhancedScroller;
using JALLEVIO.StickmanArcher.Firebase;
using JALLEVIO.StickmanArcher.Helper;
using JALLEVIO.StickmanArcher.Manager;
using JALLEVIO.StickmanArcher.Sound;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Utilities;
using Archon.SwissArmyLib.Coroutines;
using Archon.SwissArmyLib.Utils;
using JALLEVIO.StickmanArcher.Data;
using JALLEVIO.StickmanArcher.Data.Shop;
using JALLEVIO.StickmanArcher.Info;

namespace JALLEVIO.StickmanArcher.UI.ShopBundle
{
    public class HeroShopBundleDialog : UISystemScreen, IEnhancedScrollerDelegate
    {
        [SerializeField] private EnhancedScroller enhancedScroller;
        [SerializeField] private EnhancedScrollerCellView cellPrefabs;
        [SerializeField] private ToggleGroup group;
        [SerializeField] private Button buttonBuyBundle;
        [SerializeField] private Text labelValueBundle;
        [SerializeField] private Image bannerBundle;

        //FIELD
        private Action completePurchase;
        /// <summary>
        /// The bundle currently shown in the price label and banner; null until the first cell is
        /// built or after Dispose.
        /// </summary>
        private ShopItems itemSelected;
        /// <summary>
        /// The product passed to the last Purchase call; cleared once its completion has been
        /// handled, so a repeated completion event grants nothing.
        /// </summary>
        private IAPProduct selectedProduct;
        //PUBLIC & PRIVATE METHOD ========================================================================================

        public override void OnDisable()
        {
            base.OnDisable();
            Dispose();
        }

        public override void Show()
        {
            InAppPurchasing.PurchaseCompleted += OnPurchaseCompleted;
            InAppPurchasing.PurchaseFailed += OnPurchaseFailed;
            InAppPurchasing.RestoreCompleted += OnRestoreCompleted;
            buttonBuyBundle.onClick.AddListener(() =>
            {
                SoundManager.ButtonClick();
                // Nothing is bought before a bundle is selected.
                if (this.itemSelected == null) return;
                // Built fresh on each click, so the reward always comes from the bundle selected
                // at click time.
                this.completePurchase = () =>
                {
                    SoundManager.BuyItemShop_Success();
                    ReceiveBundleSuccess();
                };
                this.selectedProduct = InAppPurchasing.GetIAPProductByName(this.itemSelected.Name);
                if (this.selectedProduct == null)
                {
                    // A bundle whose name has no matching in-app product stops here with an
                    // exception, and no purchase is started.
                    throw new NotSupportedException("not supported products name: " + this.itemSelected.Name);
                }
                InAppPurchasing.Purchase(this.selectedProduct.Name);
            });
            OnFinishAnimationShow.AddListener(() =>
            {
                FireBaseManager.Press_ComboBundle();
                LoadData();
                // Removed right after running so LoadData and the analytics event happen once per
                // opening of the dialog.
                OnFinishAnimationShow.RemoveAllListeners();
            });
            base.Show();
        }

        //HANDLE METHOD ==================================================================================================
        private void Dispose()
        {
            this.itemSelected = null;
            InAppPurchasing.PurchaseCompleted -= OnPurchaseCompleted;
            InAppPurchasing.PurchaseFailed -= OnPurchaseFailed;
            InAppPurchasing.RestoreCompleted -= OnRestoreCompleted;
            // Clearing the cells disables the recycled cell views, whose own OnDisable removes
            // their toggle listeners.
            this.enhancedScroller.ClearAllCell();
            this.enhancedScroller.Delegate = null;
            this.completePurchase = null;
            buttonBuyBundle.onClick.RemoveAllListeners();
        }

        private void SelectedItem(ShopItems shopItems)
        {
            // Clicking the bundle that is already selected does nothing, which also absorbs the
            // toggle event fired when a cell is rebuilt for it.
            if (this.itemSelected != null && this.itemSelected.Name == shopItems.Name) return;
            SoundManager.ButtonClick();
            this.itemSelected = shopItems;
            // For example a price of 4.99 shows as "4.99$".
            this.labelValueBundle.text = String.Format("{0}$", itemSelected.Price);
            // The banner sprite is loaded by bundle name from the Resources folder "Shop_Bundle".
            Sprite sprite = Resources.Load("Shop_Bundle/" + itemSelected.Name, typeof(Sprite)) as Sprite;
            bannerBundle.overrideSprite = sprite;
        }

        private void LoadData()
        {
            this.enhancedScroller.ClearAllCell();
            // Setting the delegate the first time is enough to load the cells; later calls keep
            // the delegate and reload instead.
            if (this.enhancedScroller.Delegate == null)
            {
                this.enhancedScroller.Delegate = this;
            }
            else
            {
                this.enhancedScroller.ReloadData();
            }
            var _ScrollRect = enhancedScroller.GetComponent<ScrollRect>();
            _ScrollRect.horizontal = true;
            // Horizontal scrolling with no elasticity while the cells load; LoadScrollRectSucess
            // sets the final values.
            _ScrollRect.elasticity = 0f;
            this.enhancedScroller.scrollerLoadCellViewFinished = LoadEnhancedScrollerFinish;
        }

        private void LoadEnhancedScrollerFinish(EnhancedScroller scroller)
        {
            // Resets the container's vertical offset and scrolls back to the start once the cells
            // are built.
            scroller._container.localPosition = new Vector3(scroller._container.localPosition.x, 0f, scroller._container.localPosition.z);
            scroller.ScrollPosition = 0f;
            this.StartBetterCoroutineLinked(this.LoadScrollRectSucess(0.1f), UpdateLoop.Update);
        }

        private IEnumerator LoadScrollRectSucess(float time)
        {
            // A 0.1 s delay before the final scroll settings are applied after loading.
            yield return BetterCoroutines.WaitForSeconds(time, false);
            var _ScrollRect = this.enhancedScroller.GetComponent<ScrollRect>();
            // Scrolling is turned on only when there are more than two bundles; two or fewer stay
            // fixed.
            _ScrollRect.horizontal = this.enhancedScroller.NumberOfCells > 2;
            _ScrollRect.elasticity = 0.1f;
            this.enhancedScroller.ScrollPosition = 0f;
        }

        //CALL BACK COMPLETED
        private void OnPurchaseCompleted(IAPProduct product)
        {
            if (product == null || this.selectedProduct == null || this.itemSelected == null) return;
            // Events for other products, such as purchases started elsewhere, are ignored because
            // both names must match.
            if (product.Name != this.selectedProduct.Name || product.Name != this.itemSelected.Name) return;
            this.selectedProduct = null;
            if(completePurchase != null) completePurchase();
        }

        private void OnPurchaseFailed(IAPProduct product)
        {
        }

        private void OnRestoreCompleted()
        {
        }

        private void ReceiveBundleSuccess()
        {
            if (itemSelected.Currency != null)
            {
                // Currency is optional; a bundle without it grants only items and heroes.
                Player.Instance.Gold += itemSelected.Currency.Gold;
                Player.Instance.Gem += itemSelected.Currency.Gem;
            }

            //Reward for item
            if (!this.itemSelected.ListItemInfo.IsNullOrEmpty())
            {
                for (var i = 0; i < this.itemSelected.ListItemInfo.Count; i++)
                {
                    Player.Instance.ReceiveItemInfo(this.itemSelected.ListItemInfo[i]);
                }
            }

            // Reward for Hero
            if (!itemSelected.ListHeroInfo.IsNullOrEmpty())
            {
                for (var i = 0; i < this.itemSelected.ListHeroInfo.Count; i++)
                {
                    // A new hero is built from the bundle entry's name and upgrade level, then
                    // raised to the entry's star count before it is given to the player.
                    JALLEVIO.StickmanArcher.Info.HeroInfo heroTemp = new JALLEVIO.StickmanArcher.Info.HeroInfo(itemSelected.ListHeroInfo[i].Name, itemSelected.ListHeroInfo[i].LevelUpgrade);
                    heroTemp.UpgradeStar(itemSelected.ListHeroInfo[i].CurrentStar);
                    Player.Instance.ReceiveHero(heroTemp);
                }
            }
        }

        public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
        {
            var itemHoder =
    scroller.GetCellView(this.cellPrefabs) as ItemShopBundle;
            itemHoder.transform.localScale = Vector3.one;
            itemHoder.transform.localPosition = Vector3.zero;
            // With no selection, the first cell the scroller asks for selects its own bundle, so
            // the dialog opens with a bundle already chosen.
            if (this.itemSelected == null)
            {
                SelectedItem(DataManager.ListShopBundle[dataIndex]);
            }
            itemHoder.Set(DataManager.ListShopBundle[dataIndex], this.itemSelected, this.group, this.SelectedItem);
            return itemHoder;
        }

        public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
        {
            // All cells are a fixed 142 units wide.
            return 142f;
        }

        public int GetNumberOfCells(EnhancedScroller scroller)
        {
            return DataManager.ListShopBundle.Count;
        }

    }
}
