/*
 * Works as a temporary item that fires sunshine projectiles taken from the "projectile_sunshine"
 * pool and registers each one with BattleManager. On init it moves to a random height and fires a
 * full ring, because the axis starts as None. It then starts a looping sprite swing and schedules
 * its own deactivation after 20 seconds, which also clears BattleManager's UseItemSunShine flag.
 * Each projectile impact reported through ImpactWithProjecitle fires a fan aimed away from the
 * hitting character's side. Disabling resets the axis and rotation, so a reused instance starts
 * with a ring again.
 */
using Archon.SwissArmyLib.Coroutines;
using Archon.SwissArmyLib.Utils;
using JALLEVIO.StickmanArcher.Helper;
using JALLEVIO.StickmanArcher.Manager;
using JALLEVIO.StickmanArcher.Pool;
using JALLEVIO.StickmanArcher.Sound;
using DG.Tweening;
using System.Collections;
using UnityEngine;

namespace JALLEVIO.StickmanArcher.Items
{
    public class ItemSunshine : Items
    {
        [SerializeField] private AudioClip sound_sunshine;

        [SerializeField] private AxisShot axis;

        [SerializeField] private int countBulletCircle = 20;

        [SerializeField] private float speedProjectile = 4;

        [SerializeField] private int waveNum = 8;

        [SerializeField] private float betweenAngle = 15f;

        public override void OnDisable()
        {
            base.OnDisable();
            // Resetting to None makes the next InitItem fire the full ring rather than a fan.
            axis = AxisShot.None;
            if (DOTween.IsTweening(spriteRenderer.transform))
                DOTween.Kill(spriteRenderer.transform);
            spriteRenderer.transform.localEulerAngles = Vector3.zero;
        }

        public override void InitItem()
        {
            base.InitItem();
            // X is fixed at 0 and only the height varies, chosen between -5 and 5.
            var ranY = Random.Range(-5f, 5f);
            transform.localPosition = new Vector3(0, ranY, 0);
            Shoot();
            RotateSprite();
            // The 20-second lifetime runs on the Update loop; when it ends the object is
            // deactivated and the battle's sunshine flag is reset.
            this.StartBetterCoroutineLinked(WaitForEnd(20), UpdateLoop.Update);
        }

        private IEnumerator WaitForEnd(float time)
        {
            yield return BetterCoroutines.WaitForSeconds(time, false);
            gameObject.SetActive(false);
            if (BattleManager.Instance != null)
            {
                BattleManager.Instance.UseItemSunShine = false;
            }
        }

        /// <summary>
        /// Left empty, so damage has no effect on this item.
        /// </summary>
        public override void ReceiveDamage(float damage)
        {
        }

        private void Shoot()
        {
            SoundManager.PlaySound(sound_sunshine, false);
            InitProjectile();
        }

        public void ImpactWithProjecitle(Model.Character.Character character)
        {
            // A hit from a left-side character sends the fan to the right, and any other character
            // sends it to the left.
            if (character.LeftSide)
            {
                axis = AxisShot.Right;
            }
            else
            {
                axis = AxisShot.Left;
            }
            Shoot();
        }

        private void InitProjectile()
        {
            string name = "projectile_sunshine";
            // The pool is created lazily on the first shot and reused after that.
            if (!PoolManager.Pools.ContainsKey(name))
                PoolManager.InitPool(name, "Projectile");

            if (axis == AxisShot.None)
            {
                // Ring mode spaces the projectiles evenly around the circle. With 20 projectiles,
                // 360 / 20 = 18, so they fly at 0, 18, 36, ... up to 342 degrees.
                var angleShot = 360f / countBulletCircle;
                for (int i = 0; i < countBulletCircle; i++)
                {
                    var go = PoolManager.Pools[name].Get;
                    var projectile = go.GetComponent<Battle.Projectile.ProjectileSunshine>();
                    projectile.transform.localPosition = transform.position;
                    var clampAngle = (angleShot) * i;
                    projectile.InitProjectileSunshine(speedProjectile, clampAngle, axis);
                    BattleManager.Instance.AddProjectileSunshine(projectile);
                }
            }
            else
            {
                // Fan mode starts at 90 degrees for Left and 260 degrees for Right.
                var startAngle = axis == AxisShot.Left ? 90 : 260;
                for (int i = 0; i < waveNum; i++)
                {
                    var go = PoolManager.Pools[name].Get;
                    var projectile = go.GetComponent<Battle.Projectile.ProjectileSunshine>();
                    projectile.transform.localPosition = transform.position;
                    // With an even count, the base is moved back by half the spacing. For example,
                    // with 8 projectiles 15 degrees apart, a Left fan uses 90 - 7.5 = 82.5 as its
                    // base.
                    var baseAngle = waveNum % 2 == 0 ? startAngle - (betweenAngle / 2) : startAngle;
                    var angle = GameHelper.GetShiftedAngle(i, baseAngle, betweenAngle);
                    projectile.InitProjectileSunshine(speedProjectile, angle, axis);
                    BattleManager.Instance.AddProjectileSunshine(projectile);
                }
            }
        }

        public void RotateSprite()
        {
            // Any running tween is killed and the rotation reset first, so repeated calls do not
            // stack loops.
            if (DOTween.IsTweening(spriteRenderer.transform))
                DOTween.Kill(spriteRenderer.transform);
            spriteRenderer.transform.localEulerAngles = Vector3.zero;
            // Swings the sprite from 0 to 180 degrees and back every 0.3 seconds, without end,
            // until it is killed.
            spriteRenderer.transform.DOLocalRotate(new Vector3(0, 0, 180), 0.3f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
        }

        public enum AxisShot
        {
            None,
            Left,
            Right
        }
    }
}
