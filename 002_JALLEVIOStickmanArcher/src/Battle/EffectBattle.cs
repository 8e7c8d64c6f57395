/*
 * Hands out pooled battle effects. Each static getter takes a GameObject from PoolManager by a
 * string key, then places or parents it. It finds the effect component on it and, for most
 * effects, starts it before returning the component, so the caller keeps a handle. Several getters
 * first create the pool with PoolManager.InitPool when PoolManager.Pools lacks the key, naming a
 * group such as "Effect" or "Battle"; the rest call Get directly. The effect classes here return
 * themselves to the pool through PoolItems.DeSpwan when done, and none of the getters read the
 * instance field.
 */
using JALLEVIO.StickmanArcher.Effect;
using JALLEVIO.StickmanArcher.Manager;
using JALLEVIO.StickmanArcher.Model.Character;
using JALLEVIO.StickmanArcher.Pool;
using UnityEngine;

namespace JALLEVIO.StickmanArcher.Battle
{
    /// <summary>
    /// Class handle battle effects.
    /// </summary>
    public class EffectBattle : MonoBehaviour
    {
        /// <summary>
        /// Last EffectBattle that ran Awake; null again once it is disabled.
        /// </summary>
        private static EffectBattle instance;

        // Get Instance
        public static EffectBattle Instance
        {
            get
            {
                return instance;
            }
        }

        // Awake is called when the script instance is being loaded.
        private void Awake()
        {
            // A later Awake on another object overwrites this, so only the newest instance is
            // reachable through Instance.
            instance = this;
        }

        // OnDisable is called when the behaviour becomes disabled or inactive.
        private void OnDisable()
        {
            Dispose();
        }

        // Dispose all EffectBattle.
        private void Dispose()
        {
            // Cleared without checking which object set it, so disabling any EffectBattle empties
            // Instance.
            instance = null;
        }

        /// <summary>
        /// Get effect show npc.
        /// </summary>
        public static EffectShowNpc GetEffectShowNpc()
        {
            // Unlike most getters below, this one does not check PoolManager.Pools or call
            // InitPool first.
            GameObject gameObject = PoolManager.Get("Effect_Show_Npc");
            // Returned without playing; EffectShowNpc.Play later sets parent, local position and
            // the completion callback.
            return gameObject.GetComponent<EffectShowNpc>();
        }

        /// <summary>
        /// Get effect explosion projectile.
        /// </summary>
        /// <param name="position">Position.</param>
        public static Effect.Effect GetEffectProjectileExplosion(Vector3 position)
        {
            GameObject gameObject = PoolManager.Get("effect_projectile_exposion");
            gameObject.transform.position = position;
            Effect.Effect effect = gameObject.GetComponent<Effect.Effect>();
            // Starts the effect here, so callers get back an effect that is already running at the
            // given spot.
            effect.Play();
            return effect;
        }

        /// <summary>
        /// Get effect head shot.
        /// </summary>
        /// <param name="position">Position.</param>
        /// <param name="scale">Scale.</param>
        public static JALLEVIO.StickmanArcher.Effect.EffectHeadShot GetEffectHeadShot(Vector3 position, float scale)
        {
            GameObject gameObject = PoolManager.Get("effect_head_shot");
            JALLEVIO.StickmanArcher.Effect.EffectHeadShot effectHeadShot = gameObject.GetComponent<JALLEVIO.StickmanArcher.Effect.EffectHeadShot>();
            // ExcuteEffect sets position and uniform scale itself and despawns the object when its
            // Spine animation completes.
            effectHeadShot.ExcuteEffect(position, scale);
            return effectHeadShot;
        }

        /// <summary>
        /// Excute effect Death.
        /// </summary>
        /// <param name="position">Position.</param>
        /// <param name="onStart">Called when the effect starts.</param>
        /// <param name="callBack">Called when the effect completes.</param>
        public static JALLEVIO.StickmanArcher.Effect.EffectDeath ExcuteEffectDead(Vector3 position, System.Action onStart, System.Action callBack)
        {
            GameObject gameObject = PoolManager.Get("effect_character_dead");
            JALLEVIO.StickmanArcher.Effect.EffectDeath effectDeath = gameObject.GetComponent<JALLEVIO.StickmanArcher.Effect.EffectDeath>();
            // Spawn lifts the point by 0.3 on Y, runs onStart before the particles and callBack
            // after they stop, then despawns.
            effectDeath.Spawn(position, onStart, callBack);
            return effectDeath;
        }

        /// <summary>
        /// Excute effect explosion ground map.
        /// </summary>
        public static EffectExplosionGroundMap GetEffectExplosionGroundMap(bool isGround, Vector3 position)
        {
            string key = "effect_explosion_ground";
            GameObject gameObject = PoolManager.Get(key);
            gameObject.transform.position = position;
            EffectExplosionGroundMap effect = gameObject.GetComponent<EffectExplosionGroundMap>();
            // isGround true picks the half-scale ground burst; false picks the full-scale obstacle
            // burst.
            if (isGround)
            {
                effect.PlayGround();
            }
            else
            {
                effect.PlayObstacle();
            }

            return effect;
        }

        /// <summary>
        /// Get effect effect use item buff hp.
        /// </summary>
        public static EffectUseItemBuff GetEffectUseItemBuffHP(Character character)
        {
            string key = "effect_use_item_buff";
            // Creates the pool on first use from the "Effect" group, so later calls only take from
            // it.
            if (!PoolManager.Pools.ContainsKey(key))
            {
                PoolManager.InitPool(key, "Effect");
            }

            GameObject gameObject = PoolManager.Get(key);
            EffectUseItemBuff effect = gameObject.GetComponent<EffectUseItemBuff>();
            // Play receives the character rather than a position, so no transform is set here.
            effect.Play(character);
            return effect;
        }

        /// <summary>
        /// Get Effect Item Reward Explosion
        /// </summary>
        public static Effect.Effect GetEffectItemRewardExplosion(Vector3 postion)
        {
            string key = "effect_item_reward_explosion";
            if (!PoolManager.Pools.ContainsKey(key))
            {
                PoolManager.InitPool(key, "Effect");
            }

            GameObject gameObject = PoolManager.Get(key);
            gameObject.transform.position = postion;
            Effect.Effect effect = gameObject.GetComponent<Effect.Effect>();
            effect.Play();
            return effect;
        }

        /// <summary>
        /// Gets the effect Gem explosion.
        /// </summary>
        /// <param name="position">Position.</param>
        /// <param name="gemReceive">Gem receive.</param>
        public static Effect.Effect GetEffectItemGemExplosion(Vector3 position, int gemReceive)
        {
            string key = "effect_item_gem_explosion";
            if (!PoolManager.Pools.ContainsKey(key))
            {
                PoolManager.InitPool(key, "Effect");
            }
            GameObject gameObject = PoolManager.Get(key);
            // The position must be set before Play so the burst starts at the gem spot.
            gameObject.transform.position = position;
            // Floating text appears only for a positive amount; 0 or less plays the burst with no
            // number.
            if (gemReceive > 0)
            {
                // The gem count is shown through the health text effect, added with AddHeath.
                TextEffectHeathBattle textEffect = TextEffectHeathBattle.InitTextDamageEffect();
                textEffect.SetPosition(position);
                textEffect.AddHeath(gemReceive);
            }
            Effect.Effect effect = gameObject.GetComponent<Effect.Effect>();
            effect.Play();
            return effect;
        }

        /// <summary>
        /// Gets the effect monster coin die.
        /// </summary>
        /// <param name="startPosition">Start position.</param>
        public static ExplosionParticleEffect GetEffectCoinMonsterDie(Vector3 startPosition)
        {
            string key = "effect_coin_monster_die";
            if (!PoolManager.Pools.ContainsKey(key))
            {
                PoolManager.InitPool(key, "Effect");
            }
            GameObject gameObject = PoolManager.Get(key);
            gameObject.transform.position = startPosition;
            ExplosionParticleEffect effect = gameObject.GetComponent<ExplosionParticleEffect>();
            // Particles go from the death spot toward BattleManager.Instance.PositionCoin, so
            // BattleManager.Instance must be set when this runs.
            effect.Play(startPosition, BattleManager.Instance.PositionCoin);
            return effect;
        }

        /// <summary>
        /// Gets the effect defense.
        /// </summary>
        /// <returns>The effect defense.</returns>
        public static EffectDefense GetEffectDefense()
        {
            string key = "object_defense";
            if (!PoolManager.Pools.ContainsKey(key))
            {
                // Shield and ice objects come from the "Battle" group rather than "Effect".
                PoolManager.InitPool(key, "Battle");
            }
            GameObject gameObject = PoolManager.Get(key);
            // Returned unplaced; EffectDefense.Init parents and positions it on a character.
            return gameObject.GetComponent<EffectDefense>();
        }

        public static EffectIceCold GetEffectIceCold()
        {
            string key = "object_ice_cold";
            if (!PoolManager.Pools.ContainsKey(key))
            {
                PoolManager.InitPool(key, "Battle");
            }
            GameObject gameObject = PoolManager.Get(key);
            // Returned unplaced; EffectIceCold.Init parents, sizes and times it.
            return gameObject.GetComponent<EffectIceCold>();
        }

        public static JALLEVIO.StickmanArcher.Model.Character.CharacterBurnDamage GetEffectCharacterBurnDamage(Character character)
        {
            string key = "Effect_Burn_Damage_Boom";
            if (!PoolManager.Pools.ContainsKey(key))
            {
                PoolManager.InitPool(key, "Effect");
            }
            GameObject gameObject = PoolManager.Get(key);
            // Parented to the character so it follows it; local position is not reset here.
            gameObject.transform.SetParent(character.transform);
            return gameObject.GetComponent<JALLEVIO.StickmanArcher.Model.Character.CharacterBurnDamage>();
        }

        /// <summary>
        /// Gets the effect blood character.
        /// </summary>
        public static EffectBloodCharacter GetEffectBloodCharacter(Vector3 position, bool leftParty)
        {
            string key = "effect_blood_character";
            // Returned without playing; EffectBloodCharacter.Setup mirrors and plays the blood.
            GameObject gameObject = PoolManager.Get(key);
            gameObject.transform.position = position;
            return gameObject.GetComponent<EffectBloodCharacter>();
        }
    }
}
