/*
 * Holds one hero's saved progress (level, star count, id, new flag) and derives its combat stats
 * from the base hero table in DataManager, looked up by name. Constructors copy the base name and
 * reset level and star to 1 before any level is applied, then assign a fresh id. The NpcInfo
 * constructor instead copies an enemy's stats directly. Stats are stored only when SetProperty
 * runs, and it reads the current level and star, so call it after UpgradeHero or UpgradeStar. Gold
 * cost and sell price are computed on demand from the level.
 */
using JALLEVIO.StickmanArcher.Data;
using JALLEVIO.StickmanArcher.Data.Base;
using static JALLEVIO.StickmanArcher.Data.Constant;
using JALLEVIO.StickmanArcher.Helper;
using JALLEVIO.StickmanArcher.Manager;
using JALLEVIO.StickmanArcher.Passive;
using Sirenix.OdinInspector;
using System;
using System.Collections.Generic;
using UnityEngine;
using Utilities;

namespace JALLEVIO.StickmanArcher.Info
{
    [Serializable]
    public class HeroInfo : ICloneable
    {
        /// <summary>
        /// Starts at 1 and is reset to 1 by readInfoBaseHero; IsMaxLevel compares it exactly with
        /// MaxLevel.
        /// </summary>
        [SerializeField]
        [FoldoutGroup("$name"), MinValue(1)]
        private int currentLevelUpgrade = 1;
        [SerializeField]
        [FoldoutGroup("$name")]
        private string id;
        [SerializeField]
        [FoldoutGroup("$name")]
        private string name;
        [SerializeField]
        [FoldoutGroup("$name")]
        private bool isNewHero;
        /// <summary>
        /// May be 0 after deserialization. CurrentStar raises it to 1 on read, but ListPassive and
        /// the growth lookups read the field directly.
        /// </summary>
        [SerializeField]
        [FoldoutGroup("$name"), MinValue(1)]
        private int current_star;
        /// <summary>
        /// attack and heath are filled by SetProperty or copied from an NpcInfo, and are never
        /// computed on read.
        /// </summary>
        [SerializeField]
        [ReadOnly]
        private float attack;
        [SerializeField]
        [ReadOnly]
        private float heath;
        [SerializeField]
        [ReadOnly]
        private float manaRegen;
        /// <summary>
        /// Assigned only by the NpcInfo constructor; the MaxMana property reads the base table
        /// instead of this field.
        /// </summary>
        private float maxMana;
        private List<ElementSkillParty> listSkillInParty;

        #region Properties

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        /// <summary>
        /// BaseName forms the prefix of the growth key used by the attack and health formulas.
        /// </summary>
        public string BaseName => DataManager.BaseHeroes[name].BaseName;

        public float AttackValue => attack;

        public float HeathValue => heath;

        public float ManaRegen
        {
            get { return manaRegen; }
            set { manaRegen = value; }
        }

        public int CurrentLevelUpgrade
        {
            get { return currentLevelUpgrade; }
            set { currentLevelUpgrade = value; }
        }

        public bool IsNewHero
        {
            get
            {
                return isNewHero;
            }
            set
            {
                isNewHero = value;
            }
        }

        public float MaxMana => DataManager.BaseHeroes[name].BaseMaxMana;

        public int Rarity => DataManager.BaseHeroes[name].RarityHero;

        public int MaxStar => DataManager.BaseHeroes[name].MaxStar;

        public int CurrentStar
        {
            get
            {
                // Repairs a zero or negative star to 1 and stores it, so later direct reads of the
                // field also see 1.
                if (current_star <= 0)
                {
                    current_star = 1;
                }
                return current_star;
            }
            set
            {
                current_star = value;
            }
        }

        public List<ElementSkillParty> ListSkillInParty => listSkillInParty;

        /// <summary>
        /// Ten levels per star: MaxStar 5 gives a cap of 50. The NpcInfo constructor sets the level
        /// to star * 10 on the same scale.
        /// </summary>
        public int MaxLevel => DataManager.BaseHeroes[name].MaxStar * 10;

        public bool IsMaxLevel => currentLevelUpgrade == MaxLevel;

        public List<Passive.Passive> ListPassive
        {
            get
            {
                var listPassives = new List<Passive.Passive>();
                // Returns an empty list, not null, when the base hero has no passives.
                if (DataManager.BaseHeroes[name].ListPassive.IsNullOrEmpty())
                {
                    return listPassives;
                }
                for (int i = 0; i < DataManager.BaseHeroes[name].ListPassive.Count; i++)
                {
                    PassiveEnum passiveEnum = DataManager.BaseHeroes[name].ListPassive[i];
                    // The passive at index i needs a star count above i + 1. With current_star 3,
                    // indices 0 and 1 are active and index 2 is not. i + 1 is passed as the third
                    // constructor argument.
                    bool isActive = i + 1 < current_star;
                    Passive.Passive passive = new Passive.Passive(passiveEnum, isActive, i + 1);
                    listPassives.Add(passive);
                }
                return listPassives;
            }
        }

        public string ID
        {
            get
            {
                return id;
            }

            set
            {
                id = value;
            }
        }

        #endregion


        #region Constructors

        public HeroInfo()
        {
            // Sets only the id. Name stays unset until it is assigned, and every base-table lookup
            // depends on it.
            id = GameHelper.GenerateId();
        }

        public HeroInfo(BaseHero baseHero)
        {
            readInfoBaseHero(baseHero);
            id = GameHelper.GenerateId();
        }

        public HeroInfo(string baseHeroName)
        {
            readInfoBaseHero(DataManager.BaseHeroes[baseHeroName]);
            id = GameHelper.GenerateId();
        }

        public HeroInfo(string baseHeroName, int level)
        {
            readInfoBaseHero(DataManager.BaseHeroes[baseHeroName]);
            // Runs after readInfoBaseHero, which resets the level to 1, so the requested level is
            // kept. Stats are not recalculated here.
            UpgradeHero(level);
            id = GameHelper.GenerateId();
        }

        /// <summary>
        /// Builds a hero from an enemy's already wave-scaled stats. The level is set to star * 10,
        /// so star 2 gives level 20. No id is generated and the skill-party list is not read.
        /// </summary>
        public HeroInfo(NpcInfo npcInfo, int current_star)
        {
            name = npcInfo.Name;
            currentLevelUpgrade = current_star * 10;
            this.current_star = current_star;
            attack = npcInfo.Attack;
            heath = npcInfo.Heath;
            maxMana = npcInfo.MaxMana;
            manaRegen = npcInfo.ManaRegen;
        }
        #endregion

        /// <summary>
        /// Recomputes attack and heath from the stored level and mana regen from the stored star
        /// count. It must run after UpgradeHero or UpgradeStar for new values to show.
        /// </summary>
        public void SetProperty(int levelUpgrade)
        {
            attack = CalculateAttackUpgradeHero(currentLevelUpgrade);
            heath = CalculateHeathValueUpgradeHero(currentLevelUpgrade);
            manaRegen = CalculateManaRegen(current_star);
        }

        #region Methods

        public void UpgradeHero(int toLevel)
        {
            currentLevelUpgrade = toLevel;
        }

        public void UpgradeStar(int toStar)
        {
            current_star = toStar;
        }

        /// <summary>
        /// Assigns name before ReadListSkillParty runs, because the party check receives this hero.
        /// </summary>
        private void readInfoBaseHero(BaseHero baseHero)
        {
            name = baseHero.Name;
            currentLevelUpgrade = 1;
            current_star = 1;
            ReadListSkillParty();
        }

        /// <summary>
        /// Rebuilds the list from scratch on every call. It keeps each party in
        /// DataManager.ListAllSkillParties whose HasHero accepts this hero, then replaces the list
        /// with the result of RemoveDuplicatesSet.
        /// </summary>
        public void ReadListSkillParty()
        {
            listSkillInParty = new List<ElementSkillParty>();
            for (int i = 0; i < DataManager.ListAllSkillParties.Count; i++)
            {
                ElementSkillParty elementSkillParty = DataManager.ListAllSkillParties[i];
                if (elementSkillParty.HasHero(this))
                {
                    listSkillInParty.Add(elementSkillParty);
                }
            }
            listSkillInParty = listSkillInParty.RemoveDuplicatesSet();
        }

        /// <summary>
        /// Picks a random base hero and a random starting level. Unity's integer Random.Range
        /// excludes the upper bound, so maxLeveUpgrade 10 gives levels 1 to 9. The hero is flagged
        /// as new, and stats are not computed here.
        /// </summary>
        public static HeroInfo BuyHeroInfo(int maxLeveUpgrade)
        {
            HeroInfo newHeroInfo = null;
            int id = UnityEngine.Random.Range(0, DataManager.ListBaseHeroes.Count);
            newHeroInfo = new HeroInfo(DataManager.ListBaseHeroes[id]);
            int level = UnityEngine.Random.Range(1, maxLeveUpgrade);
            if (level != 0)
            { newHeroInfo.UpgradeHero(level); }
            newHeroInfo.isNewHero = true;
            return newHeroInfo;
        }
        public float CalculateAttackUpgradeHero(int level)
        {
            var currentBaseHero = DataManager.BaseHeroes[name];
            // The growth factor comes from a separate base-table entry keyed by base name and
            // star: the BaseName followed by _3 for star 3.
            string keyBaseGrowth = BaseName + "_" + current_star;
            float growthParam = DataManager.BaseHeroes[keyBaseGrowth].BaseGrowthValue;

            // Each level adds 10% of BaseAttack times the growth factor. BaseAttack 100, growth 1
            // and level 10 give 100 + 10*2*1*100*0.05 = 200.
            return currentBaseHero.BaseAttack + level * 2 * growthParam * currentBaseHero.BaseAttack * .05f;
        }

        public float CalculateHeathValueUpgradeHero(int level)
        {
            var currentBaseHero = DataManager.BaseHeroes[name];
            string keyBaseGrowth = BaseName + "_" + current_star;
            float growthParam = DataManager.BaseHeroes[keyBaseGrowth].BaseGrowthValue;
            // Health grows quadratically with level. BaseHeath 200, growth 2 and level 10 give 200
            // + 10*(10 + 2 + 10) = 420.
            return currentBaseHero.BaseHeath + level * (level + growthParam + currentBaseHero.BaseHeath * .05f);
        }

        public float CalculateGoldUpgradeHero(int level)
        {
            // The base cost is level*(level+3)*10. It is halved up to level 9 and scaled by 0.8
            // from 10 to 19. Level 5 gives 400/2 = 200, level 15 gives 2700*0.8 = 2160, and level
            // 20 stays 4600.
            float goldUpgrade = (level) * (level + 3) * 10;
            if (level <= 9)
            {
                goldUpgrade /= 2.0f;
            }
            else if (level < 20)
            {
                goldUpgrade *= .8f;
            }
            return goldUpgrade;
        }

        public float CalculateSellHero()
        {
            int sum = 0;
            // Sums the upgrade cost of every level up to the current one, truncating each to int,
            // then returns half the sum plus 500. At level 1 this is 20*0.5 + 500 = 510.
            for (int i = 1; i <= currentLevelUpgrade; i++)
            {
                sum += (int)CalculateGoldUpgradeHero(i);
            }
            return sum * .5f + 500;
        }

        public float CalculateManaRegen(int star)
        {
            var currentBaseHero = DataManager.BaseHeroes[name];
            // Unlike the attack and health formulas, this uses the hero's own BaseGrowthValue.
            // ManaRegen 10, growth 2 and star 3 give 10 + 3*(2*10*0.05) = 13.
            return currentBaseHero.ManaRegen + star * (currentBaseHero.BaseGrowthValue * currentBaseHero.ManaRegen * .05f);
        }
        #endregion

        /// <summary>
        /// Shallow copy: the clone shares the listSkillInParty list and keeps the same id.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }

        /// <summary>
        /// Cong don mau cho hero khi dang nang cap
        /// </summary>
        public void InCreaseHeath(float heath_added)
        {
            // Adds to the stored value rather than replacing it; a later SetProperty overwrites it
            // again.
            heath += heath_added;
        }

        /// <summary>
        /// Change DMG
        /// </summary>
        public void ChangeAttackValue(float damge)
        {
            // Replaces attack outright, unlike InCreaseHeath, which adds.
            attack = damge;
        }
    }
}
