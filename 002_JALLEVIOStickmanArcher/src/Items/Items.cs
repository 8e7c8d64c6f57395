/*
 * Base class for droppable battle items. Move makes an item fall until it passes the bottom of the
 * screen and then returns it to its pool. Collisions are routed by tag to overridable hooks.
 * Shooting an item lowers its heath, and at zero or below it disables its collider, calls Dead and
 * then ReceiveItem with the cached character; the subclasses use that character to decide who gets
 * the effect. The base Dead, CollisionWithCharcter and ReceiveItem do nothing.
 */
using UnityEngine;
using JALLEVIO.StickmanArcher.Manager;
using Sirenix.OdinInspector;
using System.Collections;
using Archon.SwissArmyLib.Coroutines;
using Archon.SwissArmyLib.Utils;
using static JALLEVIO.StickmanArcher.Data.Constant;
using JALLEVIO.StickmanArcher.Model.Character;
using JALLEVIO.StickmanArcher.Pool;
using JALLEVIO.StickmanArcher.Battle;

namespace JALLEVIO.StickmanArcher.Items
{
    public class Items : MonoBehaviour
    {
        [SerializeField, Required]
        protected SpriteRenderer spriteRenderer;
        [SerializeField, Required]
        protected Collider2D collider2D;
        [SerializeField, ReadOnly]
        protected float heath;
        [SerializeField]
        private ItemType itemType;
        /// <summary>
        /// The character credited when the item is destroyed; it is set by other code and cleared
        /// on disable.
        /// </summary>
        private Character cachedCharacter;

        public float Heath
        {
            get
            {
                return heath;
            }

            set
            {
                heath = value;
            }
        }

        public ItemType ItemType => itemType;

        public bool IsDeath => heath <= 0;

        public Character CachedCharacter
        {
            get { return cachedCharacter; }
            set { cachedCharacter = value; }
        }

        /// <summary>
        /// Disabling the collider here means a pooled item stays inert until InitItem re-enables
        /// it.
        /// </summary>
        public virtual void OnDisable()
        {
            cachedCharacter = null;
            collider2D.enabled = false;
        }

        public void InitHeath(float heath)
        {
            this.heath = heath;
        }

        public virtual void ReceiveDamage(float damage)
        {
            // A hit that takes heath to exactly 0 also counts as death.
            Heath -= damage;
            if (IsDeath)
            {
                // Order matters. The collider is disabled first so no further collisions arrive,
                // and Dead runs before ReceiveItem. cachedCharacter must still be set here,
                // because ReceiveItem receives it.
                collider2D.enabled = false;
                this.Dead();
                ReceiveItem(this.cachedCharacter);
            }
        }
        
        public virtual void InitItem()
        {
            collider2D.enabled = true;
            // Uses a solid collider, not a trigger, so contacts arrive through OnCollisionEnter2D.
            collider2D.isTrigger = false;
            gameObject.layer = LayerMask.NameToLayer("items");
        }

        public virtual void Use()
        {

        }

        public virtual void Dead()
        {

        }

        #region Collision Events

        private void OnCollisionEnter2D(Collision2D collision)
        {
            CheckTriggerEnter2D(collision.collider);
        }

        public void CheckTriggerEnter2D(Collider2D collision)
        {
            string collisionTag = collision.tag;
            // All three character tags share one handler; any tag not listed is ignored.
            if (collisionTag.Equals("Character_body") ||
               collisionTag.Equals("Character_different") ||
               collisionTag.Equals("Character_head"))
            {
                CollisionWithCharcter(collision);
            }
            else if (collisionTag.Equals("Ground"))
            {
                CollisionWithGround(collision);
            }
            else if (collisionTag.Equals("Defense"))
            {
                // Hitting a Defense object ends the item through Dead without calling ReceiveItem.
                Dead();
            }
        }
        #endregion

        #region Method

        public void Move()
        {
            this.StartBetterCoroutineLinked(MoveItem(), UpdateLoop.Update);
        }

        private IEnumerator MoveItem()
        {
            // InitItem runs at the start of each fall, re-enabling the collider that a pooled item
            // lost in OnDisable.
            InitItem();
            bool isMoving = true;

            while (isMoving)
            {
                if (gameObject != null)
                {
                    // Falls one world unit per second, independent of frame rate.
                    transform.position = new Vector3(transform.position.x, transform.position.y - Time.deltaTime,
                                                      transform.position.z);
                    // Stops only when the item is below the screen bottom and IsVisibleFrom
                    // reports true for the battle camera.
                    if (transform.position.y < BattleManager.Instance.Resolution.ScreenBottomLeft.y && Helper.GameHelper.IsVisibleFrom(spriteRenderer, BattleManager.Instance.Camera))
                    {
                        isMoving = false;
                    }
                }

                yield return BetterCoroutines.WaitForEndOfFrame;
            }
            // Despawns and deactivates the item once the fall ends.
            GetComponent<PoolItems>().DeSpwan();
            gameObject.SetActive(false);
        }

        #endregion

        public virtual void CollisionWithCharcter(Collider2D collider2D)
        {

        }

        public virtual void CollisionWithGround(Collider2D collider2D)
        {

        }

        public virtual void ReceiveItem(Character character)
        {

        }
    }
}
