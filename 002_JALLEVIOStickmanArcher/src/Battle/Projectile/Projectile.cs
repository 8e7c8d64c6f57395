/*
 * A pooled 2D projectile that carries a shooter's damage, flies under physics and settles each
 * contact by the other collider's tag. InitProjectile binds it to a shooter, a damage value, a
 * position and a side layer and registers it with BattleManager. AddVelocity then launches it and
 * starts the per-frame rotation and off-screen checks in Update. Collisions go through
 * CheckTriggerEnter2D to an ImpactWith method per tag, which applies damage or effects and ends in
 * Dispose, handing the object back to its PoolItems. OnDisable unregisters it and resets it for
 * reuse, and subclasses extend it through RotateAngle and the ImpactWith and TargetTo hooks.
 */
using System;
using JALLEVIO.StickmanArcher.Data;
using JALLEVIO.StickmanArcher.Effect;
using JALLEVIO.StickmanArcher.Manager;
using JALLEVIO.StickmanArcher.Model.Character;
using JALLEVIO.StickmanArcher.Pool;
using DG.Tweening;
using Sirenix.OdinInspector;
using UnityEngine;

namespace JALLEVIO.StickmanArcher.Battle.Projectile
{
    public class Projectile : MonoBehaviour
    {
        /// <summary>
        /// The hit collider. InitProjectile enables it, and most impact paths disable it before
        /// anything else so one projectile cannot register a second contact.
        /// </summary>
        [SerializeField] protected Collider2D colliderObject;
        [SerializeField, Required] protected Rigidbody2D rigidbody2D;

        /// <summary>
        /// Damage taken from attackValue in InitProjectile and set to 0 by ResetProperty. Ground,
        /// obstacles and items receive it raw, while character hits adjust it by body part through
        /// Formula.
        /// </summary>
        protected float base_damage;
        /// <summary>
        /// Party of the shooter, captured at InitProjectile and cleared by ResetProperty.
        /// </summary>
        private Party party;
        protected Model.Character.Character actorCharacter;
        public Model.Character.Character ActorCharacter => actorCharacter;

        /// <summary>
        /// True while the projectile is not in flight, which keeps Update idle. AddVelocity sets it
        /// false; leaving the screen margins or OnDisable sets it true again.
        /// </summary>
        protected bool overCamera;

        private DG.Tweening.Tweener tweenerMove;

        /// <summary>
        /// The character most recently hit, set in ImpactWithCharacter and cleared in OnDisable;
        /// TargetToCharactger's parameter of the same name hides it.
        /// </summary>
        protected Model.Character.Character targetCharacter;
        private float current_angle;

        public float BaseDamage => base_damage;

        #region ==> Override

        /// <summary>
        /// Runs when the pool deactivates the object. It removes the projectile from BattleManager
        /// when an instance exists, resets damage and physics, sets overCamera so Update stays idle
        /// until the next launch, and kills transform tweens so a reused instance does not keep
        /// moving.
        /// </summary>
        public virtual void OnDisable()
        {
            if (BattleManager.Instance != null)
                BattleManager.Instance.RemoveProjectile(this);
            ResetProperty();
            overCamera = true;
            targetCharacter = null;
            colliderObject.isTrigger = true;
            colliderObject.enabled = false;

            if (DOTween.IsTweening(transform))
            {
                DOTween.Kill(transform);
            }
        }

        /// <summary>
        /// Per-frame hook called by Update only while in flight; the base version leaves the
        /// rotation unchanged.
        /// </summary>
        public virtual void RotateAngle()
        {
        }

        /// <summary>
        /// The end of every impact path. Overrides clear their own state and call this; it switches
        /// off the collider and returns the object to the pool.
        /// </summary>
        public virtual void Dispose()
        {
            colliderObject.enabled = false;
            Despawn();
        }

        /// <summary>
        /// Leaves the rigidbody kinematic so a pooled instance does not move under physics before
        /// AddVelocity.
        /// </summary>
        public void ResetProperty()
        {
            base_damage = 0;
            party = null;
            rigidbody2D.isKinematic = true;
            colliderObject.enabled = false;
        }

        /// <summary>
        /// Must run before AddVelocity. It needs a non-null character and a BattleManager instance,
        /// and it returns this for chaining. The layer is "left_side" or "right_side" by the
        /// shooter's side.
        /// </summary>
        public virtual Projectile InitProjectile(Vector3 position, Model.Character.Character character,
            float attackValue)
        {
            actorCharacter = null;
            actorCharacter = character;
            party = character.CurrentParty;
            base_damage = attackValue;
            colliderObject.enabled = true;
            transform.position = position;
            BattleManager.Instance.AddProjectile(this);

            var layer_name = character.LeftSide ? "left_side" : "right_side";
            gameObject.layer = LayerMask.NameToLayer(layer_name);
            return this;
        }



        /// <summary>
        /// Sets the velocity straight to force, so mass plays no part. It makes the body dynamic
        /// and the collider solid so OnCollisionEnter2D fires, and clears overCamera to start the
        /// Update checks.
        /// </summary>
        public virtual void AddVelocity(Vector2 force, float touch_force, float _angle, float forceVelocity)
        {
            rigidbody2D.isKinematic = false;
            colliderObject.isTrigger = false;
            rigidbody2D.velocity = force;
            overCamera = false;
        }

        /// <summary>
        /// While in flight, this rotates the projectile and disposes it once it passes the screen
        /// by 7 units above or 3 units below, right or left. Example: a ScreenTopLeft.y of 5
        /// disposes it above y 12. Setting overCamera first makes Dispose run only once.
        /// </summary>
        public virtual void Update()
        {
            if (!overCamera)
            {
                RotateAngle();
                if (transform.position.y > BattleManager.Instance.Resolution.ScreenTopLeft.y + 7)
                {
                    overCamera = true;
                }

                if (transform.position.y < BattleManager.Instance.Resolution.ScreenBottomLeft.y - 3)
                {
                    overCamera = true;
                }

                if (transform.position.x > BattleManager.Instance.Resolution.ScreenBottomRight.x + 3)
                {
                    overCamera = true;
                }

                if (transform.position.x < BattleManager.Instance.Resolution.ScreenBottomLeft.x - 3)
                {
                    overCamera = true;
                }

                if (overCamera)
                {
                    Dispose();
                }
            }
        }

        #endregion

        #region Collision Events

        /// <summary>
        /// The collider is solid in flight, so contacts arrive here rather than as triggers. Any
        /// exception disposes the projectile instead of leaving it flying.
        /// </summary>
        private void OnCollisionEnter2D(Collision2D collision)
        {
            try
            {
                CheckTriggerEnter2D(collision.collider);
            }
            catch (Exception e)
            {
                Dispose();
            }
        }

        /// <summary>
        /// Public, so contacts found elsewhere can be passed in. Tags are tested in order, and an
        /// unmatched tag does nothing, so the projectile flies on. An exception from any handler
        /// disposes it.
        /// </summary>
        public void CheckTriggerEnter2D(Collider2D collider)
        {
            try
            {
                if (collider.CompareTag("Ground"))
                {
                    ImpactWithGround(collider);
                }
                else if (collider.CompareTag("Character_head") || collider.CompareTag("Character_body") ||
                         collider.CompareTag("Character_different"))
                {
                    ImpactWithCharacter(collider);
                }
                else if (collider.CompareTag("Projectile"))
                {
                    ImpactWithProjectile(collider);
                }
                else if (collider.CompareTag("Items"))
                {
                    ImpactWithItems(collider);
                }
                else if (collider.CompareTag("Defense"))
                {
                    ImpactWithObjectDefense(collider);
                }
                else if (collider.CompareTag("Obstace"))
                {
                    ImpactWithObstace(collider);
                }
            }
            catch (Exception e)
            {
                Dispose();
            }
        }

        /// <summary>
        /// The object must carry a PoolItems component, which takes it back and deactivates it,
        /// leading to OnDisable.
        /// </summary>
        public void Despawn()
        {
            colliderObject.enabled = false;
            gameObject.GetComponent<PoolItems>().DeSpwan();
        }

        #endregion

        #region Impact

        /// <summary>
        /// Disables the collider first so a second contact in the same step cannot hit again. A
        /// collider without AttackBodyCollider is disposed with no damage, and damage is dealt only
        /// to a target that is initialized and alive. The sound plays before that check, so it also
        /// plays for a dead target.
        /// </summary>
        public virtual void ImpactWithCharacter(Collider2D collider2D)
        {
            colliderObject.enabled = false;
            var attackBody = collider2D.GetComponent<AttackBodyCollider>();

            if (attackBody == null)
            {
                Dispose();
                return;
            }

            Manager.SoundBattleManager.SoundReceiveDamage(attackBody.Type);

            targetCharacter = attackBody.Character;
            if (targetCharacter != null && targetCharacter.IsInitialized && !targetCharacter.IsDead)
            {
                TargetToCharactger(targetCharacter, attackBody);
            }

            Dispose();
        }

        /// <summary>
        /// Turns off both colliders before TargetToProjectile so neither projectile reacts to the
        /// other again; the base hook destroys both.
        /// </summary>
        public virtual void ImpactWithProjectile(Collider2D collider2D)
        {
            SoundBattleManager.SoundPorjectileImpactProjectile();
            Projectile pro = collider2D.GetComponent<Projectile>();
            if (pro != null)
            {
                colliderObject.enabled = false;
                pro.colliderObject.enabled = false;
                TargetToProjectile(pro);
            }
            else
            {
                colliderObject.enabled = false;
                Dispose();
            }
        }

        /// <summary>
        /// On a GroundItem with no owning character: damage, an explosion and the hook. On one
        /// owned by another party: an explosion and the hook, but no ReceiveDamage. On one owned by
        /// the shooter's own party: nothing. Any other collider shows the miss text. Dispose runs
        /// in every case.
        /// </summary>
        public virtual void ImpactWithGround(Collider2D collider2D)
        {
            SoundBattleManager.SoundPorjectileImpactVatCan();

            GroundItem ground = collider2D.GetComponent<GroundItem>();
            if (ground != null)
            {
                colliderObject.enabled = false;
                if (ground.CachedCharacter != null)
                {
                    if (actorCharacter.CurrentParty != ground.CachedCharacter.CurrentParty)
                    {
                        Vector3 posClosetPoint = colliderObject.bounds.ClosestPoint(ground.transform.position);
                        EffectBattle.GetEffectProjectileExplosion(posClosetPoint);
                        TargetToGround(ground);
                    }
                }
                else
                {
                    ground.ReceiveDamage(base_damage);
                    Vector3 posClosetPoint = colliderObject.bounds.ClosestPoint(ground.transform.position);
                    EffectBattle.GetEffectProjectileExplosion(posClosetPoint);
                    TargetToGround(ground);
                }
            }
            else
            {
                ShowTextMiss(collider2D);
            }

            Dispose();
        }

        /// <summary>
        /// Spawns a damage-text effect at the point of this collider's bounds nearest the other
        /// collider's transform and switches it to TextDefense.
        /// </summary>
        public void ShowTextMiss(Collider2D collider2D)
        {
            var textDamageEffect = TextEffectHeathBattle.InitTextDamageEffect();
            Vector3 posClosetPoint = colliderObject.bounds.ClosestPoint(collider2D.transform.position);
            textDamageEffect.transform.position = posClosetPoint;
            textDamageEffect.TextDefense();
        }

        public virtual void TargetToGround(GroundItem groundItem)
        {
        }

        /// <summary>
        /// attackBody must be non-null because its transform and Type are read. The character
        /// receives the projectile itself, and the shooter gains mana by body part. The number
        /// shown is computed here again from base_damage through Formula.
        /// </summary>
        public virtual void TargetToCharactger(Model.Character.Character targetCharacter, AttackBodyCollider attackBody)
        {
            colliderObject.enabled = false;
            if (targetCharacter != null && !targetCharacter.IsDead)
            {
                targetCharacter.ReceiveDamage(this, attackBody);
                Vector3 posClosetPoint = colliderObject.bounds.ClosestPoint(attackBody.transform.position);
                if (actorCharacter != null && !actorCharacter.IsDead)
                {
                    var manaIncrease = Data.Formula.CalculateManaRegen(attackBody.Type);
                    actorCharacter.IncreaseManaFromProjectile(manaIncrease);
                }

                // Effects are skipped if the object was already deactivated during ReceiveDamage.
                if (gameObject.activeSelf)
                {
                    // Bosses show a number (flag false) and an impact effect only for head hits;
                    // other boss body parts get only an explosion.
                    if (targetCharacter is Model.Character.NPC npc && npc.BaseNPC.Type == Constant.NpcType.Boss)
                    {
                        if (attackBody.Type == AttackBodyCollider.TypeBody.Head)
                        {
                            var actual_damage =
                                Data.Formula.CalculateDamageAttackToCharacter(base_damage, attackBody.Type);
                            var textDamageEffect = TextEffectHeathBattle.InitTextDamageEffect();
                            textDamageEffect.MinusHeath(targetCharacter, actual_damage, false);
                            textDamageEffect.transform.position = posClosetPoint;
                            textDamageEffect.AcitveTween();
                            targetCharacter.GetEffectImpactCharacter(attackBody, posClosetPoint);
                        }
                        else
                        {
                            EffectBattle.GetEffectProjectileExplosion(posClosetPoint);
                        }
                    }
                    else if (targetCharacter != null && !targetCharacter.IsDead)
                    {
                        var actual_damage = Data.Formula.CalculateDamageAttackToCharacter(base_damage, attackBody.Type);
                        var textDamageEffect = TextEffectHeathBattle.InitTextDamageEffect();
                        textDamageEffect.MinusHeath(targetCharacter, actual_damage, true);
                        textDamageEffect.transform.position = posClosetPoint;
                        textDamageEffect.AcitveTween();
                        targetCharacter.GetEffectImpactCharacter(attackBody, posClosetPoint);
                    }
                }
            }

            Dispose();
        }

        /// <summary>
        /// A MidleMapObstacle takes the raw base_damage, an explosion and the TargetToObstace hook;
        /// any other collider with this tag shows the miss text.
        /// </summary>
        public virtual void ImpactWithObstace(Collider2D collider2D)
        {
            SoundBattleManager.SoundPorjectileImpactVatCan();

            colliderObject.enabled = false;
            MidleMapObstacle mapObstace = collider2D.GetComponent<MidleMapObstacle>();
            if (mapObstace != null)
            {
                mapObstace.ReceiveDamage(base_damage);
                Vector3 posClosetPoint = colliderObject.bounds.ClosestPoint(collider2D.transform.position);

                EffectBattle.GetEffectProjectileExplosion(posClosetPoint);
                TargetToObstace(mapObstace);
            }
            else
            {
                ShowTextMiss(collider2D);
            }

            Dispose();
        }

        public virtual void TargetToObstace(MidleMapObstacle mapObstacle)
        {
        }

        /// <summary>
        /// Explodes at the contact point and disposes both projectiles; ImpactWithProjectile has
        /// already disabled both colliders.
        /// </summary>
        public virtual void TargetToProjectile(Projectile projectile)
        {
            Vector3 posClosetPoint = colliderObject.bounds.ClosestPoint(projectile.transform.position);
            EffectBattle.GetEffectProjectileExplosion(posClosetPoint);
            projectile.Dispose();
            Dispose();
        }

        /// <summary>
        /// Needs effect.CachedCharacter and actorCharacter to be non-null. The sound plays before
        /// the party check, so it is heard even for the shooter's own shield. An enemy shield gets
        /// an explosion and the hook but no damage from here.
        /// </summary>
        public virtual void ImpactWithObjectDefense(Collider2D collider)
        {
            SoundBattleManager.SoundPorjectileImpactVatCan();
            EffectDefense effect = collider.GetComponent<EffectDefense>();
            if (effect != null)
            {
                // A shield of the shooter's own party returns early, leaving the projectile
                // flying on with its collider on.
                if (effect.CachedCharacter.CurrentParty == actorCharacter.CurrentParty)
                {
                    return;
                }
                colliderObject.enabled = false;

                Vector3 posClosetPoint = colliderObject.bounds.ClosestPoint(effect.transform.position);
                EffectBattle.GetEffectProjectileExplosion(posClosetPoint);
                TargetToObjectDefense(effect);
            }
            else
            {
                ShowTextMiss(collider);
            }

            Dispose();
        }

        /// <summary>
        /// ItemSunshine gets ImpactWithProjecitle with the shooter instead of damage. Other items
        /// first record the shooter as CachedCharacter, then take the raw base_damage. With no
        /// shooter or no Items component, only the miss text is shown.
        /// </summary>
        public virtual void ImpactWithItems(Collider2D collider)
        {
            SoundBattleManager.PlaySoundImpactItems();
            Items.Items items = collider.GetComponent<Items.Items>();

            if (items != null && actorCharacter != null)
            {
                colliderObject.enabled = false;

                var ai_item = items as Items.ItemSunshine;
                if (ai_item != null)
                {
                    ai_item.ImpactWithProjecitle(actorCharacter);
                }
                else
                {
                    items.CachedCharacter = actorCharacter;
                    items.ReceiveDamage(base_damage);
                }

                Vector3 posClosetPoint = colliderObject.bounds.ClosestPoint(collider.transform.position);
                EffectBattle.GetEffectProjectileExplosion(posClosetPoint);
                TargetToItems(items);
            }
            else
            {
                ShowTextMiss(collider);
            }

            Dispose();
        }

        /// <summary>
        /// Hook run after an item hit, before Dispose; the base version does nothing.
        /// </summary>
        public virtual void TargetToItems(Items.Items items)
        {
        }

        /// <summary>
        /// Hook run after an enemy shield hit, before Dispose; the base version does nothing.
        /// </summary>
        public virtual void TargetToObjectDefense(EffectDefense effectDefense)
        {
        }

        #endregion
    }
}
