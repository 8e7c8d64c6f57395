/*
 * Builds an enemy's stats for a given wave from a BaseNpc entry. Health, attack and gold are
 * scaled linearly by wave at construction, and mana values are copied unchanged. Every constructor
 * goes through LoadPropertyNpc, so stats stay fixed until IncreaseHeath or ChangeAttack alters
 * them. HeroInfo can copy these stats into a hero. The boss gold and gem bonuses are separate
 * step-wise functions of the wave.
 */
using JALLEVIO.StickmanArcher.Data;
using JALLEVIO.StickmanArcher.Data.Base;
using static JALLEVIO.StickmanArcher.Data.Constant;

using System;
using JALLEVIO.StickmanArcher.Manager;
using UnityEngine;

namespace JALLEVIO.StickmanArcher.Info
{
    public class NpcInfo : ICloneable
    {
        private string name;
        private float attack;
        private float heath;
        private float gold;
        private string base_name;
        private float maxMana;
        private float mana_regen;
        private AiType aiType;

        public string Name
        {
            get
            {
                return name;
            }
        }

        public float Attack
        {
            get
            {
                return attack;
            }
        }

        public float Gold
        {
            get
            {
                return gold;
            }
        }

        public float Heath
        {
            get
            {
                return heath;
            }
        }

        public string Base_Name
        {
            get
            {
                return base_name;
            }
        }

        public float MaxMana
        {
            get
            {
                return maxMana;
            }
        }

        public float ManaRegen
        {
            get
            {
                return mana_regen;
            }
            set
            {
                mana_regen = value;
            }
        }

        public AiType AIType
        {
            get
            {
                return aiType;
            }
            set
            {
                aiType = value;
            }
        }

        public NpcInfo(string name, int wave)
        {
            BaseNpc baseNpc = DataManager.BaseNPC[name];
            LoadPropertyNpc(baseNpc, wave);
        }

        /// <summary>
        /// Equivalent to wave 1.
        /// </summary>
        public NpcInfo(string name)
        {
            BaseNpc baseNpc = DataManager.BaseNPC[name];
            LoadPropertyNpc(baseNpc, 1);
        }

        public NpcInfo(BaseNpc npc, int wave)
        {
            LoadPropertyNpc(npc, wave);
        }

        private void LoadPropertyNpc(BaseNpc npc, int wave)
        {
            name = npc.Name;
            heath = CalculateHeathNpc(npc, wave);
            attack = CalculateDamageNpc(npc, wave);
            gold = CalculateGoldNPC(npc, wave);
            base_name = npc.BaseName;
            maxMana = npc.BaseMaxMana;
            mana_regen = npc.ManaRegen;
        }

        public float CalculateDamageNpc(BaseNpc baseNPC, int wave)
        {
            // Attack gains 2% of base per wave: BaseAttack 20 at wave 10 gives 20 + 200/50 = 24.
            return baseNPC.BaseAttack + (baseNPC.BaseAttack * wave / 50.0f);
        }

        public float CalculateHeathNpc(BaseNpc baseNPC, int wave)
        {
            // Health gains only 1% per wave: BaseHeath 100 at wave 10 gives 100 + 1000/100 = 110.
            return baseNPC.BaseHeath + (baseNPC.BaseHeath * wave / 100.0f);
        }

        public float CalculateGoldNPC(BaseNpc baseNpc, int wave)
        {
            // Gold scales like attack, 2% of base per wave.
            return baseNpc.BaseGold + baseNpc.BaseGold * wave / 50.0f;
        }

        /// <summary>
        /// Shallow copy of all fields.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }

        /// <summary>
        /// Boss added
        /// </summary>
        public float CalculateGoldBossAdded(int wave)
        {
            // wave / 10 is integer division, so the bonus steps every ten waves. Waves 10 to 19
            // give 50, wave 25 gives 75, and waves below 10 give 25.
            return 50 + 25 * (wave / 10 - 1);
        }
        public float CalculateGemBossAdded(int wave)
        {
            // Same steps as the gold bonus: 10 at waves 10 to 19, 15 at waves 20 to 29, and 5
            // below wave 10.
            return 10 + 5 * (wave / 10 - 1);
        }

        /// <summary>
        /// Cong don mau cho Character khi dang nang cap
        /// </summary>
        public void IncreaseHeath(float heath_added)
        {
            heath += heath_added;
        }

        public void ChangeAttack(float damage)
        {
            // Replaces attack, while IncreaseHeath adds instead.
            attack = damage;
        }
    }
}
