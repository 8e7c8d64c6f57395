/*
 * Serializable item entry made of a name and a consumable flag, set only in the inspector or
 * through the two-argument constructor.
 */
using UnityEngine;

namespace JALLEVIO.StickmanArcher.Data.Base
{
    [System.Serializable]
    public class BaseItems
    {
        [SerializeField] string name;

        [SerializeField] ItemType type;

        public BaseItems() { }
        public BaseItems(string name, ItemType type)
        {
            this.type = type;
            this.name = name;
        }

        public ItemType Type => type;
        public string Name => name;

        public enum ItemType
        {
            /// <summary>
            /// The values are explicit, so stored numbers keep their meaning if members are
            /// reordered.
            /// </summary>
            Non_Consumable = 0,

            Consumable = 1
        }
    }
}
