/*
 * Describes a hero in a shop entry by name, upgrade level and star count as a plain serializable
 * record. The two-argument constructor leaves currentStar at 0, and the empty constructor is there
 * for serializers.
 */
using System;
using Sirenix.OdinInspector;
using UnityEngine;

namespace JALLEVIO.StickmanArcher.Data.Shop
{
    [Serializable]
    public class HeroInfo { 
        [SerializeField] private string name;
        [SerializeField] private int levelUpgrade;
        [SerializeField] private int currentStar;

        public HeroInfo()
        {
                    
        }
        public HeroInfo(string _name, int _levelUpgrade)
        {
            name = _name;
            levelUpgrade = _levelUpgrade;
        }

        public HeroInfo(string _name, int _levelUpgrade, int current_star)
        {
            name = _name;
            levelUpgrade = _levelUpgrade;
            currentStar = current_star;
        }

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public int LevelUpgrade
        {
            get { return levelUpgrade; }
            set { levelUpgrade = value; }
        }

        public int CurrentStar
        {
            get { return currentStar; }
            set { currentStar = value; }
        }
    }
}
