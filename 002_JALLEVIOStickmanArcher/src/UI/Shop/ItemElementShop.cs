/*
 * Displays an item reward as a quantity label and an icon sprite taken from the shared UI atlas,
 * with a fixed sprite key per item type and an optional grayscale look.
 */
using static JALLEVIO.StickmanArcher.Data.Constant;
using JALLEVIO.StickmanArcher.Manager;
using UnityEngine;
using UnityEngine.UI;

namespace JALLEVIO.StickmanArcher.UI.Shop
{
    public class ItemElementShop : MonoBehaviour
    {
        [SerializeField] private Text textQuanlity;
        [SerializeField] private Image imageItem;

        private void OnDisable()
        {
            // Clears the quantity so a reused element shows no stale number.
            textQuanlity.text = string.Empty;
        }

        public void SetItem(ItemType type, int quanlity)
        {
            // The text is written before the type check, so an unsupported type throws after the
            // label already shows the quantity.
            textQuanlity.text = quanlity.ToString();
            switch (type)
            {
                case ItemType.PowerUp_Character:
                    imageItem.overrideSprite = GameManager.Instance.AtlasUI.GetSprite("item_power_up");
                    break;   
                case ItemType.Buff_Hp_Party:
                    imageItem.overrideSprite = GameManager.Instance.AtlasUI.GetSprite("item_buff_heath");
                    break;
                case ItemType.Defense_Party:
                    imageItem.overrideSprite = GameManager.Instance.AtlasUI.GetSprite("item_defense");
                    break;
                case ItemType.Ice_Cold_Party:
                    imageItem.overrideSprite = GameManager.Instance.AtlasUI.GetSprite("item_ice_cold");
                    break;
                default: throw new System.NotSupportedException("not suported type: " + type);
            }
        }

        public void LoadGrayScale(bool isOn)
        {
            // True applies the game's shared grayscale material; false clears it back to the
            // image's default material.
            imageItem.material = isOn ? GameManager.Instance.GrayScale : null;
        }
    }
}
