/*
 * Shared stats for heroes and NPCs, laid out for the Odin inspector. Each entry folds under a
 * header titled with its own name value. The numeric stats sit in a "Config Type" box, which
 * BaseHero and BaseNpc extend by using the same group path.
 */
using Sirenix.OdinInspector;
using UnityEngine;

namespace JALLEVIO.StickmanArcher.Data.Base
{
    [System.Serializable]
    public class BaseCharacter 
    {
        /// <summary>
        /// "$name" makes Odin read the name field for the foldout title, so renaming this field
        /// breaks every group path that refers to it.
        /// </summary>
        [FoldoutGroup("$name", false)]
        [PropertyOrder(0)]
        [SerializeField]
        protected string name;

        [FoldoutGroup("$name", false)]
        [BoxGroup("$name/Config Type", showLabel: true)]
        [SerializeField]
        protected string base_name;

        /// <summary>
        /// MinValue only clamps edits made in the inspector; the public setters below still accept
        /// negative values.
        /// </summary>
        [FoldoutGroup("$name", false)]
        [BoxGroup("$name/Config Type", showLabel: true)]
        [MinValue(0)]
        [SerializeField]
        protected float base_delay_attack;

        [FoldoutGroup("$name", false)]
        [BoxGroup("$name/Config Type", showLabel: true)]
        [MinValue(0)]
        [SerializeField]
        protected float base_attack_value;

        [FoldoutGroup("$name", false)]
        [BoxGroup("$name/Config Type", showLabel: true)]
        [MinValue(0)]
        [SerializeField]
        protected float base_heath_value;

        [FoldoutGroup("$name", false)]
        [BoxGroup("$name/Config Type", showLabel: true)]
        [MinValue(0)]
        [SerializeField]
        protected float base_mana_regen;

        [FoldoutGroup("$name", false)]
        [BoxGroup("$name/Config Type", showLabel: true)]
        [MinValue(0)]
        [SerializeField]
        protected float base_max_mana;

        [FoldoutGroup("$name", false)]
        [BoxGroup("$name/Config Type", showLabel: true)]
        [MinValue(0)]
        [SerializeField]
        protected float base_growth_value;



        /// <summary>
        /// Property names differ from field names, e.g. DelayAttack wraps base_delay_attack and
        /// BaseAttack wraps base_attack_value.
        /// </summary>
        public string Name { get => name; set => name = value; }
        public float DelayAttack { get => base_delay_attack; set => base_delay_attack = value; }
        public float BaseAttack { get => base_attack_value; set => base_attack_value = value; }
        public float BaseHeath { get => base_heath_value; set => base_heath_value = value; }
        public float ManaRegen { get => base_mana_regen; set => base_mana_regen = value; }
        public float BaseGrowthValue { get => base_growth_value; set => base_growth_value = value; }
        public float BaseMaxMana { get => base_max_mana; set => base_max_mana = value; }
        public string BaseName { get => base_name; set => base_name = value; }
    }
}
