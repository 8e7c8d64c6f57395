/*
 * Holds a gold and gem reward pair as ObscuredInt so the values are obscured in memory, and
 * exposes them as plain ints. Player.ReceiveCurrency adds these amounts, and ShopItems carries one
 * per shop entry.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;

namespace JALLEVIO.StickmanArcher.Data.Shop
{
    [Serializable]
    public class Currency
    {
        [UnityEngine.SerializeField] private ObscuredInt gold;

        [UnityEngine.SerializeField] private ObscuredInt gem;

        public Currency()
        {
        }

        public Currency(ObscuredInt gold,
            ObscuredInt gem)
        {
            this.gold = gold;
            this.gem = gem;
        }

        public int Gold
        {
            get { return (int) gold; }
            set { gold = value; }
        }

        public int Gem
        {
            get { return (int) gem; }
            set { gem = value; }
        }

        /// <summary>
        /// True when either amount is above zero, so gold 0 and gem 5 counts as currency.
        /// </summary>
        public bool HasCurrency
        {
            get { return gold > 0 || gem > 0; }
        }
    }
}
