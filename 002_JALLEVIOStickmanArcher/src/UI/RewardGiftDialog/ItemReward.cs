/*
 * Represents one reward slot in the gift dialog, showing gold, gems or a consumable item with an
 * icon, a quantity badge and a name. Each Show method activates the slot, its icon and the badge.
 * Disabling the slot hides them again, so a reused slot starts clean. For items, one sprite key
 * selects both the icon and the translated name.
 */
using JALLEVIO.StickmanArcher.Data;
using static JALLEVIO.StickmanArcher.Data.Constant;
using JALLEVIO.StickmanArcher.Data.Shop;
using JALLEVIO.StickmanArcher.Firebase;
using JALLEVIO.StickmanArcher.Helper;
using JALLEVIO.StickmanArcher.Info;
using JALLEVIO.StickmanArcher.Manager;
using MoreMountains.NiceVibrations;
using Sirenix.OdinInspector;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Utilities;

namespace JALLEVIO.StickmanArcher.UI.RewardGiftDialog
{
    public class ItemReward : MonoBehaviour
    {
        [SerializeField, Required] private Image iconItem;
        [SerializeField, Required] private GameObject objectQuantityItem;
        [SerializeField, Required] private TextMeshProUGUI labelQuantityItem;
        [SerializeField, Required] private Text labelNameItem;

        [SerializeField, Required] private Image iconGem;
        [SerializeField, Required] private Image iconGold;

        private void OnDisable()
        {
            Dispose();
        }

        /// <summary>
        /// Labels are not cleared here; each Show method overwrites the quantity and name text
        /// before the slot is shown.
        /// </summary>
        private void Dispose()
        {
            iconItem.gameObject.SetActive(false);
            iconGem.gameObject.SetActive(false);
            iconGold.gameObject.SetActive(false);
            objectQuantityItem.SetActive(false);
        }

        public void ShowGold(int quantity)
        {
            gameObject.SetActive(true);
            iconGold.gameObject.SetActive(true);
            objectQuantityItem.SetActive(true);
            labelQuantityItem.text = quantity.ToString();
            labelNameItem.text = LocalizeKey.Common.Gold;
        }

        public void ShowGem(int quantity)
        {
            gameObject.SetActive(true);
            iconGem.gameObject.SetActive(true);
            objectQuantityItem.SetActive(true);
            labelQuantityItem.text = quantity.ToString();
            labelNameItem.text = LocalizeKey.Common.Diamond;
        }

        public void ShowItem(ItemInfo itemInfo)
        {
            // A null item returns before the slot is activated, so a slot hidden by the dialog's
            // reset stays hidden.
            if (itemInfo == null)
            {
                return;
            }

            gameObject.SetActive(true);
            iconItem.gameObject.SetActive(true);
            // The badge is shown only for a positive quantity, but the text is still written; for
            // example, Quantity 0 leaves "0" in a hidden badge.
            objectQuantityItem.SetActive(itemInfo.Quantity > 0);
            labelQuantityItem.text = itemInfo.Quantity.ToString();

            string key = string.Empty;
            // Only the four consumable types are mapped; any other type throws
            // NotSupportedException and the slot keeps its item icon without a new sprite or name.
            switch (itemInfo.ItemType)
            {
                case ItemType.PowerUp_Character:
                    key = "item_power_up";
                    break;
                case ItemType.Buff_Hp_Party:
                    key = "item_buff_heath";
                    break;
                case ItemType.Defense_Party:
                    key = "item_defense";
                    break;
                case ItemType.Ice_Cold_Party:
                    key = "item_ice_cold";
                    break;
                default:
                    throw new System.NotSupportedException($"not supported type: {itemInfo.ItemType}");
            }

            Sprite sprite = null;
            // Any exception from the UI atlas lookup falls back to the battle atlas; a failure
            // there propagates to the caller.
            try
            {
                sprite = GameManager.Instance.AtlasUI.DictAtlas[key];
            }
            catch
            {
                sprite = GameManager.Instance.BattleAtlas.DictAtlas[key];
            }
            iconItem.overrideSprite = sprite;
            iconItem.SetNativeSize();
            // The sprite key doubles as the translation key for the item's name.
            labelNameItem.text = LocalizeKey.GetTranslation(key);
        }
    }
}
