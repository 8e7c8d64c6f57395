/*
 * Pairs an item type with a count and raises OnQuantityItemChange with the new count whenever
 * Quantity changes through its setter.
 */
using JALLEVIO.StickmanArcher.Data;
using JALLEVIO.StickmanArcher.Data.Base;
using static JALLEVIO.StickmanArcher.Data.Constant;
using JALLEVIO.StickmanArcher.Manager;
using JALLEVIO.StickmanArcher.Pool;
using System;
using UnityEngine;

namespace JALLEVIO.StickmanArcher.Info
{
    [Serializable]
    public class ItemInfo
    {
        [SerializeField]
        private ItemType itemType;
        [SerializeField]
        private int quantity;

        public event Action<int> OnQuantityItemChange;

        public ItemType ItemType
        {
            get
            {
                return itemType;
            }

            set
            {
                itemType = value;
            }
        }

        public int Quantity
        {
            get
            {
                return quantity;
            }

            set
            {
                // Setting the same value raises nothing, so listeners see only real changes.
                if (quantity != value)
                {
                    quantity = value;
                    if (OnQuantityItemChange != null)
                    {
                        OnQuantityItemChange(value);
                    }
                }
            }
        }

        public ItemInfo()
        {

        }

        /// <summary>
        /// Assigns the field directly, so building an item raises no event.
        /// </summary>
        public ItemInfo(ItemType itemType, int quantity)
        {
            this.itemType = itemType;
            this.quantity = quantity;
        }
    }
}
