/*
 * Shows one bundle cell in the combo shop scroller: the localized bundle name, a discount or "HOT"
 * badge, and a toggle in the dialog's toggle group. Cell views are recycled, so Set first resets
 * the cell and then fills it for the new bundle. Turning the toggle on colors the name and reports
 * the bundle through the callback; turning it off restores the plain color.
 */
using System;
using EnhancedUI.EnhancedScroller;
using JALLEVIO.StickmanArcher.Data.Shop;
using JALLEVIO.StickmanArcher.Helper;
using UnityEngine;
using UnityEngine.UI;

namespace JALLEVIO.StickmanArcher.UI.ShopBundle
{
    public class ItemShopBundle : EnhancedScrollerCellView
    {
        [SerializeField] private Toggle toggle;
        [SerializeField] private GameObject object_discount;
        [SerializeField] private Text bundleName;
        [SerializeField] private Text labelDiscount;
        [SerializeField] private Color colorToggleOn;
        [SerializeField] private Color colorToggleOff;
        //PRIVATE & PUBLIC METHOD
        //HANDLE METHOD =================================================================================================
        private void OnDisable()
        {
            Dispose();
        }

        private void Dispose()
        {
            // Listeners are removed before isOn is set to false, so this reset doesn't trigger any
            // selection callback.
            toggle.onValueChanged.RemoveAllListeners();
            toggle.isOn = false;
            object_discount.SetActive(false);
            labelDiscount.text = string.Empty;
            bundleName.text = string.Empty;
            bundleName.color = this.colorToggleOff;
        }

        public void Set(ShopItems shopItems, ShopItems itemsSelected, ToggleGroup toggleGroup, Action<ShopItems> selectedShopItem)
        {
            // Cells are reused for other bundles, so the previous badge, listener and toggle state
            // must be cleared first.
            Dispose();
            this.toggle.group = toggleGroup;
            this.bundleName.text = LocalizeKey.GetTranslation(shopItems.Name);

            // The best-value flag takes precedence over the discount: a bundle with both shows
            // only "HOT".
            if (shopItems.IsBestValue || shopItems.Discount > 0f)
            {
                this.object_discount.SetActive(true);
                if (shopItems.IsBestValue)
                {
                    this.labelDiscount.text = "HOT";
                }
                else
                {
                    // For example a discount of 20 shows as "-20%".
                    this.labelDiscount.text = String.Format("-{0}%", shopItems.Discount);
                }
            }
            //Register on toggle change
            this.toggle.onValueChanged.AddListener(isOn =>
            {
                if (isOn)
                {
                    this.bundleName.color = this.colorToggleOn;
                    if (selectedShopItem != null) selectedShopItem(shopItems);
                }
                else
                {
                    this.bundleName.color = this.colorToggleOff;
                }
            });
            // Set after the listener is attached, so the cell for the selected bundle gets the
            // on-color and calls back; the dialog ignores that call because the name already
            // matches.
            this.toggle.isOn = shopItems.Name == itemsSelected.Name;
        }
    }
}
