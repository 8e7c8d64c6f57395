/*
 * Sets up a battle character's stats and passives either from hero info or from NPC info scaled to
 * the current wave. Both paths fill the cached hero info and point the passive list at that info's
 * list. Each path also picks the base Spine colour, and disabling clears both again.
 */
using JALLEVIO.StickmanArcher.Info;
using JALLEVIO.StickmanArcher.Manager;
using JALLEVIO.StickmanArcher.Passive;
using System.Collections.Generic;
using UnityEngine;
using JALLEVIO.StickmanArcher.Data;
using static JALLEVIO.StickmanArcher.Data.Constant;
using BaseNpc = JALLEVIO.StickmanArcher.Data.Base.BaseNpc;

namespace JALLEVIO.StickmanArcher.Model.Character
{
    public class Hero : StickmanArcher.Model.Character.Character
    {
        [SerializeField] private Color colorHero;
        [SerializeField] private Color colorMonster;
        protected HeroInfo cachedHeroInfo;
        private int goldNpcDead;
        protected List<StickmanArcher.Passive.Passive> listPassive = new List<StickmanArcher.Passive.Passive>();

        public HeroInfo CachedHeroInfo { get => cachedHeroInfo; }
        public int GoldNpcDead => goldNpcDead;
        public List<StickmanArcher.Passive.Passive> ListPassive => listPassive;

        public override void OnDisable()
        {
            base.OnDisable();
            cachedHeroInfo = null;
            listPassive = null;
        }

        public virtual void SetHeroInfo(HeroInfo heroInfo)
        {
            // Stores the object returned by Clone rather than the passed info itself.
            cachedHeroInfo = heroInfo.Clone() as HeroInfo;
            // Shares the list held by the cached info, so changes made through either reference
            // are seen by both.
            listPassive = cachedHeroInfo.ListPassive;
            originColorSpine = colorHero;
        }

        public virtual void SetHeroInfo(NpcInfo npcInfo)
        {
            // Builds fresh NPC info for the current wave, keeping only the name of the passed
            // info.
            NpcInfo _npcInfo = new NpcInfo(npcInfo.Name, BattleManager.Instance.CurrentWave);
            int _level = 1;
            // Maps NPC types A to E onto levels 1 to 5; any other type, such as Boss, throws.
            switch (DataManager.BaseNPC[_npcInfo.Name].Type)
            {
                case NpcType.A: _level = 1; break;
                case NpcType.B: _level = 2; break;
                case NpcType.C: _level = 3; break;
                case NpcType.D: _level = 4; break;
                case NpcType.E: _level = 5; break;
                default:
                    throw new System.NotSupportedException("not suported type: " + DataManager.BaseNPC[_npcInfo.Name].Type);
            }
            // Gold is cast to int, so a fractional value such as 12.9 becomes 12.
            this.goldNpcDead = (int)_npcInfo.Gold;
            cachedHeroInfo = new HeroInfo(_npcInfo, _level);
            listPassive = cachedHeroInfo.ListPassive;
            originColorSpine = colorMonster;
        }
    }
}
