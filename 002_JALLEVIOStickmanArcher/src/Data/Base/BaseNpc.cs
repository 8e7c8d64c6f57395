/*
 * Adds NPC settings to BaseCharacter: a gold amount and an NpcType. Both are placed in the base
 * class's "Config Type" box through the shared group path and shown with custom labels.
 */
using System;
using UnityEngine;
using Sirenix.OdinInspector;

namespace JALLEVIO.StickmanArcher.Data.Base
{
    [Serializable]
    public class BaseNpc : BaseCharacter
    {
        [SerializeField]
        [BoxGroup("$name/Config Type", showLabel: true)]
        [LabelText("Gold")]
        private float base_gold;

        [SerializeField]
        [BoxGroup("$name/Config Type", showLabel: true)]
        [LabelText("Type Npc")]
        private Constant.NpcType type;

        public float BaseGold { get => base_gold; set => base_gold = value; }


        public Constant.NpcType Type { get => type; set => type = value; }


    }
}
