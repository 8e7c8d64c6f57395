/*
 * Represents one reward slot in the boss reward dialog, showing gold, gems, a consumable item or a
 * hero. Each Show method activates the slot, turns on one icon and writes the label. Disabling the
 * slot hides every icon and clears the label, so a reused slot starts blank.
 */
using static JALLEVIO.StickmanArcher.Data.Constant;
using JALLEVIO.StickmanArcher.Info;
using JALLEVIO.StickmanArcher.Manager;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;

namespace JALLEVIO.StickmanArcher.UI.RewardBossDialog
{
    public class ItemRewardBoss : MonoBehaviour
    {
        [SerializeField, Required] private Text labelQuantityReward;

        [SerializeField, Required] private Image iconGold;
        [SerializeField, Required] private Image iconGem;
        [SerializeField, Required] private Image iconItem;
        [SerializeField, Required] private Image iconHero;

        private void OnDisable()
        {
            Dispose();
        }

        /// <summary>
        /// Show methods only turn icons on, so this reset, run when the slot is disabled, is what
        /// hides the previous reward's icon before a new one is shown.
        /// </summary>
        private void Dispose()
        {
            iconGem.gameObject.SetActive(false);
            iconGold.gameObject.SetActive(false);
            iconHero.gameObject.SetActive(false);
            iconItem.gameObject.SetActive(false);
            labelQuantityReward.text = string.Empty;
        }

        public void ShowGem(int gem)
        {
            gameObject.SetActive(true);
            iconGem.gameObject.SetActive(true);
            labelQuantityReward.text = gem.ToString();
        }

        public void ShowGold(int gold)
        {
            gameObject.SetActive(true);
            iconGold.gameObject.SetActive(true);
            labelQuantityReward.text = gold.ToString();
        }

        public void ShowItemInfo(ItemInfo itemInfo)
        {
            gameObject.SetActive(true);
            string key = string.Empty;

            labelQuantityReward.text = itemInfo.Quantity.ToString();
            iconItem.gameObject.SetActive(true);
            // Only the four consumable types map to a sprite key; any other type throws
            // NotSupportedException before a sprite is looked up.
            switch (itemInfo.ItemType)
            {
                case ItemType.Buff_Hp_Party:
                    key = "item_buff_heath";
                    break;
                case ItemType.Defense_Party:
                    key = "item_defense";
                    break;
                case ItemType.Ice_Cold_Party:
                    key = "item_ice_cold";
                    break;
                case ItemType.PowerUp_Character:
                    key = "item_power_up";
                    break;
                default:
                    throw new System.NotSupportedException($"not supported type: {itemInfo.ItemType}");
            }

            Sprite sprite = null;
            // Any exception from the UI atlas lookup sends the lookup to the battle atlas instead;
            // an exception from the battle atlas is not caught here.
            try
            {
                sprite = GameManager.Instance.AtlasUI.DictAtlas[key];
            }
            catch
            {
                sprite = GameManager.Instance.BattleAtlas.DictAtlas[key];
            }
            iconItem.overrideSprite = sprite;
            // Resizes the image to the sprite's own pixel size, because item sprites differ in
            // size.
            iconItem.SetNativeSize();
        }

        public void ShowHeroInfo(Data.Shop.HeroInfo heroInfo)
        {
            gameObject.SetActive(true);
            // Heroes show their upgrade level instead of a count; for example, LevelUpgrade 3
            // gives "LV 3".
            labelQuantityReward.text = $"LV {heroInfo.LevelUpgrade}";
            iconHero.gameObject.SetActive(true);
            iconHero.overrideSprite = GameManager.Instance.AtlasUI.GetSprite(heroInfo.Name);
            iconHero.SetNativeSize();
        }
    }
}
