/*
 * Checks the shop: coin packs paid with gems, diamond packs and the bundle paid through in-app
 * purchase, and the alerts shown when the player cannot pay. An in-app purchase only completes
 * after InAppPurchasing.ApproveNextPurchaseForTest, so a first tap without approval checks that
 * nothing is granted for an unpaid purchase.
 */
using System.Linq;
using EasyMobile;
using JALLEVIO.StickmanArcher.Data;
using JALLEVIO.StickmanArcher.Manager;
using UnityEngine;
using Xunit;

namespace StickmanArcher.Tests
{
    public class ShopTests
    {
        [Fact]
        public void ACoinPackCostsItsGemsOrShowsTheAlert()
        {
            Game.Boot();
            Game.Do("tap buttonCoinShop");
            Game.Run(1);

            // Pack 1: 1000 gold for 10 gems.
            Game.Do("tap ShopElement 0/buttonBuyByGem");
            Game.Run(0.5f);
            Assert.Equal(2000, Player.Instance.Gold);
            // 1000 + 1000 = 2000 gold, paid with 100 - 10 = 90 gems.
            Assert.Equal(90, Player.Instance.Gem);

            // Pack 4 costs 500 gems.
            Game.Do("tap ShopElement 3/buttonBuyByGem");
            Game.Run(0.5f);
            // 90 gems cannot pay 500, so the alert shows and the gold stays at 2000.
            Assert.Contains("alertDialog/labelMessage \"Not enough diamonds.\"", HostConsole.Show());
            Assert.Equal(2000, Player.Instance.Gold);
        }

        [Fact]
        public void ADiamondPackIsGrantedOnlyWhenThePurchaseIsPaid()
        {
            Game.Boot();
            Game.Do("tap buttonCoinShop");
            Game.Run(1);
            Game.Do("tap toggleShopGem");
            Game.Run(1);

            Game.Do("tap ShopElement 0/buttonBuyByIAP");
            Game.Run(0.5f);
            // Without approval the purchase is not paid, and the gems stay at the starting 100.
            Assert.Equal(100, Player.Instance.Gem);

            InAppPurchasing.ApproveNextPurchaseForTest();
            Game.Do("tap ShopElement 0/buttonBuyByIAP");
            Game.Run(0.5f);
            // The approved purchase adds that pack's 100 gems.
            Assert.Equal(200, Player.Instance.Gem);
        }

        [Fact]
        public void ABundleGivesItsCurrencyItemsAndHeroesWhenPaid()
        {
            Game.Boot();
            Game.Do("tap buttonCombo");
            Game.Run(1);
            // The item quantities before the purchase, summed so the grant can be measured as a
            // difference.
            int items = Player.Instance.ListItemInfo.Sum(i => i.Quantity);

            Game.Do("tap buttonBuyBundle");
            Game.Run(0.5f);
            // Without approval no bundle hero is granted, and only the starting hero remains.
            Assert.Single(Player.Instance.ListHeroInfo);

            InAppPurchasing.ApproveNextPurchaseForTest();
            Game.Do("tap buttonBuyBundle");
            Game.Run(0.5f);
            // The starter bundle: 5000 gold, 200 gems, 5 of each item and Harley Quinn at level 10, star 2.
            Assert.Equal(6000, Player.Instance.Gold);
            Assert.Equal(300, Player.Instance.Gem);
            // Five of each item adding up to 20 means four kinds of item.
            Assert.Equal(items + 20, Player.Instance.ListItemInfo.Sum(i => i.Quantity));
            var harley = Player.Instance.ListHeroInfo.Single(h => h.Name == "harley_quinn_3");
            Assert.Equal(10, harley.CurrentLevelUpgrade);
            Assert.Equal(2, harley.CurrentStar);
        }
    }
}
