/*
 * Serializable gift entry for one day, holding a hero, an item and a currency reward. The
 * inspector groups these under a foldout titled with the day value.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using Sirenix.OdinInspector;
using System;
using UnityEngine;
using JALLEVIO.StickmanArcher.Data.Shop;

namespace JALLEVIO.StickmanArcher.Data.DailyGift
{
    [Serializable]
    public class DailyGiftItem
    {
        [SerializeField]
        [FoldoutGroup("$day")]
        private ObscuredInt day;

        [SerializeField]
        [FoldoutGroup("$day")]
        private HeroInfo heroInfo;

        [SerializeField]
        [FoldoutGroup("$day")]
        private Info.ItemInfo itemInfo;

        [SerializeField]
        [FoldoutGroup("$day")]
        private Currency currency;

        public DailyGiftItem()
        {

        }
        public DailyGiftItem(int day)
        {
            this.day = day;
        }

        public int Day { get => day; set => day = value; }
        public HeroInfo GiftHero { get => heroInfo; set => heroInfo = value; }
        public Info.ItemInfo GiftItem { get => itemInfo; set => itemInfo = value; }
        public Currency GiftCurrency { get => currency; set => currency = value; }
    }
}
