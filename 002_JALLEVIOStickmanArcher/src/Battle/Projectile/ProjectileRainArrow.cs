/*
 * Drives a pooled falling-arrow projectile: an external caller steps it each frame through
 * OnUpdate, which moves it along its up direction and returns it to the pool once it drifts 3
 * units past any screen edge. Physics contacts route through CheckTriggerEnter2D, which dispatches
 * on the other collider's tag to one impact handler. That handler may deal damage, spawns an
 * explosion at the nearest point of the arrow's collider and despawns the arrow. SetDamage must
 * run on each reuse because Dispose disables the collider. Movement and impacts only happen while
 * the battle is initialized and in the Playing state.
 */
using System;
using JALLEVIO.StickmanArcher.Battle.Projectile;
using JALLEVIO.StickmanArcher.Manager;
using JALLEVIO.StickmanArcher.Model.Character;
using JALLEVIO.StickmanArcher.Pool;
using Sirenix.OdinInspector;
using UnityEngine;


namespace JALLEVIO.StickmanArcher.Battle.Projectile
{
    public class ProjectileRainArrow : MonoBehaviour
    {
        /// <summary>
        /// Solid collider used both for contacts and as the bounds that explosion points are taken
        /// from; Dispose turns it off and SetDamage turns it back on.
        /// </summary>
        [SerializeField] private Collider2D colliderObject;
        [SerializeField, Required] protected Rigidbody2D rigidbody2D;
        /// <summary>
        /// Travel speed in units per second, set in the inspector and scaled by the frame time in
        /// OnUpdate.
        /// </summary>
        [SerializeField] private float speed;
        /// <summary>
        /// Latches once the arrow leaves the screen so Dispose is called only once per flight;
        /// cleared in OnDisable so a pooled arrow starts fresh.
        /// </summary>
        private bool overCamera;
        /// <summary>
        /// Damage dealt to a ground item or character; set only through SetDamage.
        /// </summary>
        private float damage;


        /// <summary>
        /// Runs when the pool deactivates the arrow; unregistering is skipped when no battle
        /// manager instance exists.
        /// </summary>
        private void OnDisable()
        {
            overCamera = false;
            if (BattleManager.Instance != null)
            {
                BattleManager.Instance.RemoveProjectileRainArrow(this);
            }
        }

        /// <summary>
        /// Not a Unity message, so the owner must call it each frame; outside the Playing state the
        /// arrow stays where it is.
        /// </summary>
        public void OnUpdate(){
            if (BattleManager.Instance.IsInitialized && BattleManager.Instance.State == BattleManager.BattleState.Playing)
            {
                // Moves along the arrow's up direction scaled by frame time: at speed 10 and 0.02
                // s per frame it advances 0.2 units.
                transform.localPosition += transform.up.normalized * speed * Time.deltaTime;
                if (!overCamera)
                {
                    // Each edge test allows a 3-unit margin so the arrow is fully off screen
                    // before removal: with the top edge at y 5 it is disposed once y exceeds 8.
                    if (transform.position.y > BattleManager.Instance.Resolution.ScreenTopLeft.y + 3f)
                    {
                        overCamera = true;
                    }

                    if (transform.position.y < BattleManager.Instance.Resolution.ScreenBottomLeft.y - 3f)
                    {
                        overCamera = true;
                    }

                    if (transform.position.x > BattleManager.Instance.Resolution.ScreenBottomRight.x + 3f)
                    {
                        overCamera = true;
                    }

                    if (transform.position.x < BattleManager.Instance.Resolution.ScreenBottomLeft.x - 3f)
                    {
                        overCamera = true;
                    }
                    
                    if (overCamera)
                    {
                        Dispose();
                    }
                }
            }
        }
        /// <summary>
        /// The arrow's collider is solid because SetDamage clears isTrigger, so contacts arrive
        /// here instead of through a trigger message.
        /// </summary>
        private void OnCollisionEnter2D(Collision2D collision)
        {
            CheckTriggerEnter2D(collision.collider);
        }
        /// <summary>
        /// Tags other than the four groups checked are ignored and the arrow keeps flying; each
        /// handler also does nothing if the expected component is missing.
        /// </summary>
        public virtual void CheckTriggerEnter2D(Collider2D collider){
            if (BattleManager.Instance.IsInitialized && BattleManager.Instance.State == BattleManager.BattleState.Playing)
            {
                if (!string.IsNullOrEmpty(collider.tag) && collider.tag.Equals("Ground"))
                {
                    this.ImpactWithGround(collider);
                }
                else if (!string.IsNullOrEmpty(collider.tag) && (collider.tag.Equals("Character_head")|| collider.tag.Equals("Character_body") || collider.tag.Equals("Character_different")))
                {
                    this.ImpactWithCharacter(collider);
                }
                else if (!string.IsNullOrEmpty(collider.tag) && collider.tag.Equals("Projectile"))
                {
                    this.ImpactWithProjectile(collider);
                }
                else if (!string.IsNullOrEmpty(collider.tag) && collider.tag.Equals("Defense"))
                {
                    this.ImpactWithObjectDefense(collider);
                }
            }
        }
        /// <summary>
        /// A ground item holding a cached character takes no damage but still stops the arrow; an
        /// empty ground item takes the arrow's damage first.
        /// </summary>
        public void ImpactWithGround(Collider2D collider2D)
        {
            var groundItem = collider2D.GetComponent<GroundItem>();

            if (groundItem != null)
            {
                if (groundItem.CachedCharacter != null)
                {
                    // The explosion is placed at the point on the arrow's collider bounds nearest
                    // the hit object's position.
                    var point = colliderObject.bounds.ClosestPoint(groundItem.transform.position);
                    EffectBattle.GetEffectProjectileExplosion(point);
                    Dispose();
                }
                else
                {
                    groundItem.ReceiveDamage(damage);
                    var point = colliderObject.bounds.ClosestPoint(groundItem.transform.position);
                    EffectBattle.GetEffectProjectileExplosion(point);
                    Dispose();
                }
            }
        }
        /// <summary>
        /// Defense objects absorb the arrow without taking damage.
        /// </summary>
        public void ImpactWithObjectDefense(Collider2D collider)
        {
            var effectDefense = collider.GetComponent<Effect.EffectDefense>();
            if (effectDefense != null)
            {
                Vector3 point = colliderObject.bounds.ClosestPoint(effectDefense.transform.position);
                EffectBattle.GetEffectProjectileExplosion(point);
                Dispose();
            }
        }
        /// <summary>
        /// Both projectiles are removed, so the arrow and the other projectile cancel each other.
        /// </summary>
        public void ImpactWithProjectile(Collider2D collider2D)
        {
            var projectile = collider2D.GetComponent<Projectile>();

            if (projectile != null)
            {
                Vector3 point = colliderObject.bounds.ClosestPoint(projectile.transform.position);
                EffectBattle.GetEffectProjectileExplosion(point);
                projectile.Dispose();
                Dispose();
            }
        }
        public void ImpactWithCharacter(Collider2D collider2D)
        {
            var characterView = collider2D.GetComponent<AttackBodyCollider>();

            // Dead characters are skipped, so the arrow passes through instead of being consumed.
            if (characterView != null && characterView.Character != null && !characterView.Character.IsDead)
            {
                characterView.Character.ReceiveDamage(damage, null);
                Vector3 point = colliderObject.bounds.ClosestPoint(collider2D.transform.position);
                EffectBattle.GetEffectProjectileExplosion(point);
                Dispose();
            }
        }
        /// <summary>
        /// Disabling the collider first stops further contacts from reaching this arrow before it
        /// goes back to the pool.
        /// </summary>
        public void Dispose()
        {
            colliderObject.enabled = false;
            Despawn();
        }
        public void Despawn(){
            // Requires a PoolItems component on the same object.
            this.GetComponent<PoolItems>().DeSpwan();
        }

        /// <summary>
        /// Must be called each time the arrow is taken from the pool: it re-enables the collider
        /// that Dispose turned off, makes it solid and moves the collider's object to the left_side
        /// layer, which decides what it can collide with.
        /// </summary>
        public void SetDamage(float damage)
        {
            colliderObject.enabled = true;
            colliderObject.isTrigger = false; 
            colliderObject.gameObject.layer = LayerMask.NameToLayer("left_side");
            this.damage = damage;
        }
    }
}
