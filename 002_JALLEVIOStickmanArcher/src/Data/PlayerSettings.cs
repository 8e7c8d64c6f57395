/*
 * Defines the ScriptableObject that holds the default player data Player.Init seeds from. Its
 * nested Settings class is also the shape LitJson reads from the "player_config" pref, so its
 * members have to match that JSON.
 */
using System;
using System.Collections.Generic;
using JALLEVIO.StickmanArcher.Helper;
using JALLEVIO.StickmanArcher.Info;
using Sirenix.OdinInspector;
using UnityEngine;

namespace JALLEVIO.StickmanArcher.Data
{
    public class PlayerSettings : ScriptableObject
    {
        /// <summary>
        /// Edited in the inspector and exposed read-only through SettingsPlayer.
        /// </summary>
        [SerializeField] private Settings settings;

        public Settings SettingsPlayer
        {
            get { return settings; }
        }

        /// <summary>
        /// Player.Init copies these values into the Player instance and its prefs on first launch,
        /// and in debug mode on every launch.
        /// </summary>
        [Serializable]
        public class Settings
        {
            [SerializeField] private string heroController;

            /// <summary>
            /// MinValue is an Odin inspector limit, so it constrains only values edited in the
            /// editor, not JSON or code.
            /// </summary>
            [SerializeField] [MinValue(1)] private int currentWave;

            /// <summary>
            /// Stored as a float; Player.Init truncates it to int.
            /// </summary>
            [SerializeField] [MinValue(0)] private float gold;

            [SerializeField] [MinValue(0)] private float gem;

            /// <summary>
            /// The inspector keeps this at 20 or more; it becomes Player.SlotInventory.
            /// </summary>
            [SerializeField] [MinValue(20)] private int slotInventory;

            [SerializeField] private List<HeroInfo> listHeroInfo;

            [SerializeField] private List<ItemInfo> listItemInfo;

            /// <summary>
            /// The 9 is only the initial capacity: the list starts empty unless entries are
            /// serialized, and Player.AddHeroToParty needs the slots to exist.
            /// </summary>
            [SerializeField]
            private List<string>
                partyHeroes = new List<string>(9); //danh sách ID của 9 heroes tạo thành 1 party ban đầu cho player

            public float Gold
            {
                get { return gold; }
                set { gold = value; }
            }

            public int CurrentWave
            {
                get { return currentWave; }
                set { currentWave = value; }
            }

            public int Gem
            {
                // The cast truncates, so a gem value of 2.9 reads as 2.
                get { return (int) gem; }
                set { gem = value; }
            }

            public List<HeroInfo> ListHeroInfo
            {
                get { return listHeroInfo; }
                set { listHeroInfo = value; }
            }

            public List<string> PartyHeroes
            {
                get { return partyHeroes; }
                set { partyHeroes = value; }
            }

            public List<ItemInfo> ListItemInfo
            {
                get { return listItemInfo; }
                set { listItemInfo = value; }
            }

            public int SlotInvetory
            {
                get { return slotInventory; }
                set { slotInventory = value; }
            }

            public string HeroController
            {
                get { return heroController; }
                set { heroController = value; }
            }
        }
    }
}
