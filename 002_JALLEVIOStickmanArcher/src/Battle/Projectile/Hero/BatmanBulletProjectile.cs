/*
 * Batman's bullet, which flies in a straight line toward a point once ActiveTweenBullet aims it.
 * Update moves it each frame before the base Update runs. Disabling the bullet stops the movement
 * and kills any playing tween.
 */
using JALLEVIO.StickmanArcher.Effect;
using JALLEVIO.StickmanArcher.Manager;
using JALLEVIO.StickmanArcher.Model.Character;
using JALLEVIO.StickmanArcher.Model.Character.HeroGame;
using DG.Tweening;
using UnityEngine;

namespace JALLEVIO.StickmanArcher.Battle.Projectile.Hero
{
    public class BatmanBulletProjectile : Projectile
    {
        [SerializeField] private float speed;
        private Tweener tweener;
        private bool canTween;

        public override void OnDisable()
        {
            base.OnDisable();
            this.canTween = false;
            if(this.tweener != null && this.tweener.IsPlaying()) tweener.Kill();
        }

        /// <summary>
        /// Atan2 gives the angle from the bullet to the target. Right-side bullets turn a further
        /// 180 degrees because Update moves them along -transform.right, so both sides head toward
        /// the point. A target straight to the right yields z 0, or 180 for a right-side bullet.
        /// </summary>
        public void ActiveTweenBullet(Vector3 position, bool left_side)
        {
            var angle = left_side ? 0f : 180f;
            colliderObject.isTrigger = false;
            var rot = Mathf.Atan2(position.y - transform.position.y, position.x - transform.position.x) * Mathf.Rad2Deg;
            transform.localEulerAngles = new Vector3(0, 0, rot + angle);
            canTween = true;
            overCamera = false;
        }

        public override void Update()
        {
            if (this.canTween)
            {
                transform.localPosition += ActorCharacter.LeftSide
                    ? transform.right.normalized * speed * Time.deltaTime
                    : -transform.right.normalized * speed * Time.deltaTime;
            }
            base.Update();
        }
    }
}
