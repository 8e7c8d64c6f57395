/*
 * Renders one product card in the shop's scrolling list and wires its buy button back to the shop
 * screen. ShopScreen's scroller delegate calls Set for each row, passing the row index, the
 * product data, the active tab and the purchase callback. Set resets the card, fills the title and
 * price for the tab and adds discount and best-value decorations. It then fills the preview slot
 * through SetOneElement. Because the scroller reuses cards, every Set begins with Dispose, so
 * listeners and decorations left from a previous product are removed.
 */
using JALLEVIO.StickmanArcher.Data.Shop;
using JALLEVIO.StickmanArcher.Helper;
using JALLEVIO.StickmanArcher.Sound;
using JALLEVIO.StickmanArcher.UI.Shop;
using EnhancedUI.EnhancedScroller;
using Sirenix.OdinInspector;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Utilities;

namespace JALLEVIO.StickmanArcher.UI
{
    public class ShopElement : EnhancedScrollerCellView
    {
        [SerializeField, Required] private TextMeshProUGUI labelShopName;
        [SerializeField, Required] private Image backgroundElement;

        [SerializeField, Required] private GameObject iconDiscount;
        [SerializeField, Required] private Text labelTextDiscountNormal;

        [SerializeField, Required] private GameObject backgroundBestValue;
        [SerializeField, Required] private Text labelTextBestValue;

        [SerializeField, Required] private Button buttonBuyByGem;
        [SerializeField, Required] private Text labeButtonBuyByGem;

        [SerializeField, Required] private Button buttonBuyByIAP;
        [SerializeField, Required] private Text labelButtonBuyByIAP;

        /// <summary>
        /// Preview slot that shows a single reward from the product.
        /// </summary>
        [SerializeField, Required] private IconItemShop oneElement;

        private void OnDisable()
        {
            Dispose();
        }

        /// <summary>
        /// set element shop
        /// </summary>
        public void Set(int index, ShopItems shopItems, ShopScreen.ShopType shopType, Action<ShopItems, Button, bool, int> actionBuyItem)
        {
            // Removes old click listeners before new ones are added; without this, a recycled card
            // would also fire the previous product's purchase.
            Dispose();

            switch (shopType)
            {
                // The coin tab sells gold for gems: the title is the gold amount, the gem button
                // shows the price, and clicks pass useGem = true.
                case ShopScreen.ShopType.Coin:
                    labelShopName.text = shopItems.Currency.Gold.ToString();
                    buttonBuyByGem.gameObject.SetActive(true);
                    labeButtonBuyByGem.text = shopItems.Price.ToString();

                    buttonBuyByGem.onClick.AddListener(() =>
                    {
                        actionBuyItem?.Invoke(shopItems, buttonBuyByGem, true, index);
                    });
                    break;

                // The gem tab sells gems by in-app purchase: the price is shown with a dollar
                // sign, and clicks pass useGem = false.
                case ShopScreen.ShopType.Gem:
                    labelShopName.text = shopItems.Currency.Gem.ToString();
                    buttonBuyByIAP.gameObject.SetActive(true);
                    labelButtonBuyByIAP.text = shopItems.Price.ToString() + "$";

                    buttonBuyByIAP.onClick.AddListener(() =>
                    {
                        actionBuyItem?.Invoke(shopItems, buttonBuyByIAP, false, index);
                    });
                    break;
                default: throw new System.NotSupportedException("not supported type: " + shopType);
            }
            // Discount is a percentage shown as, e.g., "-20%" for 20; zero or below shows no
            // badge.
            if (shopItems.Discount > 0)
            {
                // Best-value products also swap the plain card background for the best-value one
                // and repeat the amount of the tab's currency on it.
                if (shopItems.IsBestValue)
                {
                    iconDiscount.SetActive(true);
                    labelTextDiscountNormal.text = "-" + shopItems.Discount + "%";

                    backgroundBestValue.SetActive(true);
                    backgroundElement.enabled = false;

                    switch (shopType)
                    {
                        case ShopScreen.ShopType.Coin:
                            labelTextBestValue.text = shopItems.Currency.Gold.ToString();
                            break;
                        case ShopScreen.ShopType.Gem:
                            labelTextBestValue.text = shopItems.Currency.Gem.ToString();
                            break;
                    }
                }
                else
                {
                    iconDiscount.SetActive(true);
                    labelTextDiscountNormal.text = "-" + shopItems.Discount + "%";
                }
            }

            SetOneElement(shopItems);
        }

        /// <summary>
        /// dispose element
        /// </summary>
        private void Dispose()
        {
            oneElement.gameObject.SetActive(false);
            backgroundElement.enabled = true;
            iconDiscount.SetActive(false);
            backgroundBestValue.SetActive(false);
            buttonBuyByGem.onClick.RemoveAllListeners();
            buttonBuyByIAP.onClick.RemoveAllListeners();
            buttonBuyByGem.gameObject.SetActive(false);
            buttonBuyByIAP.gameObject.SetActive(false);
        }

        /// <summary>
        /// Picks one reward to preview, in order: the first hero entry, else the first item entry,
        /// else the currency; later list entries are never shown. If none applies, the slot is
        /// turned on without any Set call.
        /// </summary>
        private void SetOneElement(ShopItems shopItems)
        {
            oneElement.gameObject.SetActive(true);

            if (!shopItems.ListHeroInfo.IsNullOrEmpty())
            {
                oneElement.SetHeroInfo(shopItems.ListHeroInfo[0].Name, shopItems.ListHeroInfo[0].LevelUpgrade);
            }
            else if (!shopItems.ListItemInfo.IsNullOrEmpty())
            {
                oneElement.SetItem(shopItems.ListItemInfo[0].ItemType, shopItems.ListItemInfo[0].Quantity);
            }
            else if (shopItems.Currency != null)
            {
                oneElement.SetCurrency(shopItems.Currency);
            }
        }
    }
}
