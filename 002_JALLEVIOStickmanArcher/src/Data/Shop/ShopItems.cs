/*
 * Describes one shop entry: the items, heroes and currency it grants, plus its price, discount and
 * best-value flag. Odin's FoldoutGroup("$name") groups every field in the inspector under a
 * foldout titled with the entry's name. The three-argument constructor sets only the contents, so
 * name, price, discount and the flag keep their defaults until set. ShopData looks entries up by
 * Name.
 */
using System;
using System.Collections.Generic;
using JALLEVIO.StickmanArcher.Info;
using CodeStage.AntiCheat.ObscuredTypes;
using Sirenix.OdinInspector;
using UnityEngine;

namespace JALLEVIO.StickmanArcher.Data.Shop
{
    [Serializable]
    public class ShopItems
    {
        [SerializeField]
        [FoldoutGroup("$name")]
        private string name;

        [SerializeField]
        [FoldoutGroup("$name")]
        private List<ItemInfo> listItemInfo;

        [SerializeField]
        [FoldoutGroup("$name")]
        private List<HeroInfo> listHeroInfo;

        [SerializeField]
        [FoldoutGroup("$name")]
        private Currency currency;

        /// <summary>
        /// An ObscuredFloat so the price is obscured in memory; the Price property converts to and
        /// from a plain float.
        /// </summary>
        [SerializeField]
        [FoldoutGroup("$name")]
        private ObscuredFloat price;

        [SerializeField]
        [FoldoutGroup("$name")]
        private float discount;

        [SerializeField]
        [FoldoutGroup("$name")]
        private bool isBestValue;

        public ShopItems(List<ItemInfo> _listItemInfo, List<HeroInfo> _listHeroInfo,
            Currency _currency)
        {
            listItemInfo = _listItemInfo;
            listHeroInfo = _listHeroInfo;
            currency = _currency;
        }

        public ShopItems()
        {
        }

        public List<ItemInfo> ListItemInfo
        {
            get { return listItemInfo; }
            set { listItemInfo = value; }
        }

        public List<HeroInfo> ListHeroInfo
        {
            get { return listHeroInfo; }
            set { listHeroInfo = value; }
        }

        public Currency Currency
        {
            get { return currency; }
            set { currency = value; }
        }

        public float Price
        {
            get { return price; }
            set { price = value; }
        }

        public float Discount
        {
            get { return discount; }
            set { discount = value; }
        }

        public bool IsBestValue
        {
            get { return isBestValue; }
            set { isBestValue = value; }
        }

        public string Name
        {
            get { return name; }
            set { name = value; }
        }
    }
}
