/*
 * Holds the shop catalogue as a ScriptableObject list of ShopItems and finds entries by name.
 */
using System.Collections.Generic;
using JALLEVIO.StickmanArcher.Data.Shop;
using Sirenix.OdinInspector;
using UnityEngine;

namespace JALLEVIO.StickmanArcher.Data
{
    public class ShopData : ScriptableObject
    {
        [SerializeField]
        private List<ShopItems> data;

        public List<ShopItems> Data
        {
            get { return data; }
            set { data = value; }
        }

        /// <summary>
        /// Returns the first entry whose Name matches exactly (case-sensitive), or null when no
        /// entry matches.
        /// </summary>
        public ShopItems GetShopItem(string name)
        {
            return data.Find(i => i.Name == name);
        }
    }
}
