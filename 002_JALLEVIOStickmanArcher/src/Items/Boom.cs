/*
 * A bomb item that explodes on hitting a character. It deals its stored damage, then, if the
 * target survives, a hit scaled to the target's max health plus a burn effect. Every character
 * collision ends in Dead, which plays the sound and a pooled explosion effect, zeroes both damage
 * values and returns the bomb to its pool.
 */
using DG.Tweening;
using JALLEVIO.StickmanArcher.Sound;
using static JALLEVIO.StickmanArcher.Data.Constant;
using JALLEVIO.StickmanArcher.Pool;
using JALLEVIO.StickmanArcher.Effect;
using JALLEVIO.StickmanArcher.Manager;
using Sirenix.OdinInspector;
using UnityEngine;
using JALLEVIO.StickmanArcher.Data;
using JALLEVIO.StickmanArcher.Data.Base;
using JALLEVIO.StickmanArcher.Model.Character;
using JALLEVIO.StickmanArcher.Battle;
using JALLEVIO.StickmanArcher.Info;

namespace JALLEVIO.StickmanArcher.Items
{
    public class Boom : Items
    {
        [SerializeField]
        private AudioClip sound_boom;
        [SerializeField]
        private ItemTargetType targetType;
        [SerializeField, ReadOnly]
        private float damage;
        [SerializeField, ReadOnly]
        private float damageBurn;

        public float Damage => damage;

        public override void InitItem()
        {
            base.InitItem();
        }

        public override void Dead()
        {
            base.Dead();
            SoundManager.PlaySound(sound_boom);

            string itemName = "effect_boom_explosion";
            // Creates the effect pool on first use so Get has something to return.
            if(!PoolManager.Pools.ContainsKey(itemName))
            {
                PoolManager.InitPool(itemName, "Effect");
            }
            var boomEffect = PoolManager.Get(itemName);
            boomEffect.transform.position = transform.position;

            boomEffect.GetComponent<Effect.Effect>().Play();
            // Zeroed so a reused bomb starts without the previous target's damage.
            damage = 0;
            damageBurn = 0;
            GetComponent<PoolItems>().DeSpwan();
        }
        
        public override void CollisionWithCharcter(Collider2D collider2D)
        {
            var characterBody = collider2D.GetComponent<AttackBodyCollider>();
            if (characterBody != null && !characterBody.Character.IsDead)
            {
                // Uses whatever damage is stored before recalculating; after an earlier Dead this
                // is 0.
                characterBody.Character.ReceiveDamage(damage);
                if (!characterBody.Character.IsDead)
                {
                    // For a target with MaxHeath 500, direct damage is 10 + 200 = 210 and the burn
                    // value is 3 + 15 = 18.
                    this.damage = CalculateBaseDamage(characterBody.Character.MaxHeath);
                    this.damageBurn = CalcuateBurnDamage(characterBody.Character.MaxHeath);
                    characterBody.Character.ReceiveDamage(damage);
                    var effectBurn = EffectBattle.GetEffectCharacterBurnDamage(characterBody.Character);
                    effectBurn.transform.localPosition = new Vector3(0, 1, 0);
                    effectBurn.ReceiveBurnDamage(characterBody.Character, 1.0f, 5, damageBurn);
                }
            }
            // Runs even when the collider has no AttackBodyCollider or the character is already
            // dead, so any character-tagged contact spends the bomb.
            this.Dead();
        }

        private float CalculateBaseDamage(float heath)
        {
            return 10.0f + heath * 0.4f;
        }

        private float CalcuateBurnDamage(float heath)
        {
            return 3.0f + heath * 0.03f;
        }
    }
}
