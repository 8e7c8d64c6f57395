/*
 * Adds hero-only settings to BaseCharacter: a star cap, a list of passives, an AI type and a
 * rarity. They appear in the same inspector box as the base stats.
 */
using Sirenix.OdinInspector;
using System.Collections.Generic;
using UnityEngine;

namespace JALLEVIO.StickmanArcher.Data.Base
{
    [System.Serializable]
    public class BaseHero : BaseCharacter
    {
        [FoldoutGroup("$name", false)]
        [BoxGroup("$name/Config Type", showLabel: true)]
        [SerializeField]
        private int max_star;

        [FoldoutGroup("$name", false)]
        [BoxGroup("$name/Config Type", showLabel: true)]
        [SerializeField]
        private List<Constant.PassiveEnum> listPassive;

        [FoldoutGroup("$name", false)]
        [BoxGroup("$name/Config Type", showLabel: true)]
        [SerializeField]
        private Constant.AiType aiType;

        [FoldoutGroup("$name", false)]
        [BoxGroup("$name/Config Type", showLabel: true)]
        [SerializeField]
        [MinValue(1)]
        private int rarity_hero = 1;


        public int MaxStar { get => max_star; set => max_star = value; }
        public List<Constant.PassiveEnum> ListPassive { get => listPassive; set => listPassive = value; }
        public Constant.AiType AIType { get => aiType; set => aiType = value; }
        public int RarityHero { get => rarity_hero; set => rarity_hero = value; }
    }
}
