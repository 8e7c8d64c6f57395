/*
 * Adds NPC data to the base character. Init stores the NPC info and its gold, and looks up the
 * static NPC entry by name. BossXuaHien is an empty hook that subclasses override.
 */
using JALLEVIO.StickmanArcher.Battle;
using JALLEVIO.StickmanArcher.Data.Base;
using JALLEVIO.StickmanArcher.Info;
using JALLEVIO.StickmanArcher.Manager;
using JALLEVIO.StickmanArcher.Passive;
using Sirenix.OdinInspector;
using UnityEngine;

namespace JALLEVIO.StickmanArcher.Model.Character
{
    public class NPC : Character
    {
        private BaseNpc baseNPC;
        [SerializeField, ReadOnly] protected NpcInfo npcInfo;
        private int gold;

        public BaseNpc BaseNPC { get => baseNPC; }
        public NpcInfo NpcInfo { get => npcInfo;}
        public int Gold { get => this.gold; }

        public override void Init(NpcInfo npcInfo, Party party)
        {
            base.Init(npcInfo, party);
            this.gold = (int) npcInfo.Gold;
            this.npcInfo = npcInfo;
            // The entry is found by the NPC's name, so both must use the same key.
            this.baseNPC = DataManager.BaseNPC[npcInfo.Name];
        }

        public virtual void BossXuaHien()
        {
           
        }
    }
}
