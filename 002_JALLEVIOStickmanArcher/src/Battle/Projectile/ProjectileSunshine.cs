/*
 * Drives a pooled projectile fired at a set angle and speed: InitProjectileSunshine prepares it,
 * an external caller steps it each frame via OnUpdate, and it returns to the pool on impact or
 * once 3 units past any screen edge. Unlike the rain arrow, it detects hits through trigger
 * messages, compares tags with CompareTag and takes its damage from a formula rather than the
 * caller. Impacts dispatch by tag to handlers that damage a ground item or living character,
 * cancel another projectile, or stop at a defense, each spawning an explosion before despawning.
 * Nothing moves or reacts unless the battle is initialized and Playing.
 */
using JALLEVIO.StickmanArcher.Battle.Projectile;
using JALLEVIO.StickmanArcher.Manager;
using JALLEVIO.StickmanArcher.Model.Character;
using JALLEVIO.StickmanArcher.Pool;
using Sirenix.OdinInspector;
using UnityEngine;


namespace JALLEVIO.StickmanArcher.Battle.Projectile
{
    public class ProjectileSunshine : MonoBehaviour
    {
        /// <summary>
        /// Trigger collider used for hit detection and as the bounds for explosion points; disabled
        /// by Dispose, re-enabled by InitProjectileSunshine.
        /// </summary>
        [SerializeField] private Collider2D colliderObject;
        [SerializeField, Required] protected Rigidbody2D rigidbody2D;
        private bool overCamera;
        /// <summary>
        /// Set per shot by InitProjectileSunshine; zero until then, so an instance that was never
        /// initialized does not move.
        /// </summary>
        private float speed;
        private float damage;
        /// <summary>
        /// Resets the off-screen latch for pool reuse and unregisters from the battle manager when
        /// one exists.
        /// </summary>
        private void OnDisable()
        {
            overCamera = false;
            if (BattleManager.Instance != null){
                BattleManager.Instance.RemoveProjectileSunshine(this);
            }
        }
        /// <summary>
        /// Must be driven by the owner each frame; pauses whenever the battle is not Playing.
        /// </summary>
        public void OnUpdate(){
            if (BattleManager.Instance.IsInitialized && BattleManager.Instance.State == BattleManager.BattleState.Playing)
            {
                transform.localPosition += transform.up.normalized * speed * Time.deltaTime;
                if (!overCamera)
                {
                    // 3-unit margin past each edge; with the left edge at x -9 the projectile is
                    // removed once x drops below -12.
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
        /// Unrecognized tags leave the projectile flying.
        /// </summary>
        public virtual void OnTriggerEnter2D(Collider2D collider){
            if (BattleManager.Instance.IsInitialized && BattleManager.Instance.State == BattleManager.BattleState.Playing)
            { 
                if (collider.CompareTag("Ground"))
                {
                    this.ImpactWithGround(collider);
                }
                else if (collider.CompareTag("Character_head")|| collider.CompareTag("Character_body") || collider.CompareTag("Character_different"))
                {
                    this.ImpactWithCharacter(collider);
                }
                else if (collider.CompareTag("Projectile"))
                {
                    this.ImpactWithProjectile(collider);
                }
                else if (collider.CompareTag("Defense"))
                {
                    this.ImpactWithObjectDefense(collider);
                }
            }
        }
        /// <summary>
        /// Ground items with a cached character stop the projectile without damage; otherwise the
        /// item is damaged before the explosion.
        /// </summary>
        public void ImpactWithGround(Collider2D collider2D)
        {
            var groundItem = collider2D.GetComponent<GroundItem>();

            if (groundItem != null)
            {
                if (groundItem.CachedCharacter != null)
                {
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
        /// Destroys the other projectile as well as this one.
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

            // Dead characters don't consume the projectile.
            if (characterView != null && characterView.Character != null && !characterView.Character.IsDead)
            {
                characterView.Character.ReceiveDamage(damage, null);
                Vector3 point = colliderObject.bounds.ClosestPoint(collider2D.transform.position);
                EffectBattle.GetEffectProjectileExplosion(point);
                Dispose();
            }
        }
        /// <summary>
        /// The collider is turned off before despawning so no more triggers reach it.
        /// </summary>
        public void Dispose()
        {
            colliderObject.enabled = false;
            Despawn();
        }
        public void Despawn(){
            this.GetComponent<PoolItems>().DeSpwan();
        }

        /// <summary>
        /// Must run after each spawn from the pool. The angle sets the z rotation, and since
        /// OnUpdate moves along transform.up it fixes the flight direction: angle 0 flies straight
        /// up, angle 90 flies toward negative x.
        /// </summary>
        public void InitProjectileSunshine(float speed_move,float angle,Items.ItemSunshine.AxisShot axisShot){
            colliderObject.enabled = true;
            // Damage is computed here from the formula, not passed in by the caller.
            damage = JALLEVIO.StickmanArcher.Data.Formula.CalculateDamageItemSunshine();
            speed = speed_move;
            transform.localEulerAngles = new Vector3(0,0,angle);
            // Puts the whole object on the items layer, which governs what it can hit.
            gameObject.layer = LayerMask.NameToLayer("items");
        }
    }
}
