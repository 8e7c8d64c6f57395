/*
 * Hosts one reward preview slot that shows exactly one of four child views: a hero icon, a gem
 * amount, a gold amount or an item. Each public Set call first hides all four through Dispose,
 * then shows and fills the one it needs, and finally activates the slot itself; disabling the slot
 * hides them again.
 */
using static JALLEVIO.StickmanArcher.Data.Constant;
using JALLEVIO.StickmanArcher.Data.Shop;
using JALLEVIO.StickmanArcher.UI.SinglePlayScreen_V2;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;

namespace JALLEVIO.StickmanArcher.UI.Shop
{
    public class IconItemShop : MonoBehaviour
    {
        [SerializeField, Required] private HeroIconElement heroIconElement;
        [SerializeField, Required] private CurrencyElementShop currentcyGold;
        [SerializeField, Required] private CurrencyElementShop currentcyGem;
        [SerializeField, Required] private ItemElementShop itemElement;

        private void OnDisable()
        {
            Dispose();
        }

        public void SetCurrency(Currency currency)
        {
            Dispose();
            // Gems take precedence, so a currency with both shows only the gem amount; with
            // neither above zero, no child is shown but the slot still becomes active.
            if (currency.Gem > 0)
            {
                currentcyGem.gameObject.SetActive(true);
                currentcyGem.SetGem(currency.Gem);
            }
            else if(currency.Gold > 0)
            {
                currentcyGold.gameObject.SetActive(true);
                currentcyGold.SetGold(currency.Gold);
            }
            this.gameObject.SetActive(true);
        }

        public void SetHeroInfo(string name, int level)
        {
            Dispose();
            heroIconElement.gameObject.SetActive(true);
            heroIconElement.SetSprite(name, level);
            this.gameObject.SetActive(true);
        }

        public void SetItem(ItemType type, int quantity)
        {
            Dispose();
            itemElement.SetItem(type, quantity);
            itemElement.gameObject.SetActive(true);
            this.gameObject.SetActive(true);
        }

        /// <summary>
        /// Hides every child view; it runs on disable and before each Set, so the view from a
        /// previous use never stays visible.
        /// </summary>
        private void Dispose()
        {
            heroIconElement.gameObject.SetActive(false);
            currentcyGem.gameObject.SetActive(false);
            currentcyGold.gameObject.SetActive(false);
            itemElement.gameObject.SetActive(false);
        }
    }
}
