/*
 * Moves along a DOTween curve to a chosen character instead of flying by velocity, and carries a
 * reduced share of the shooter's damage. InitProjectile scales base_damage by
 * percent_actual_damage and puts the collider on the shooter's side layer. MoveProjectile then
 * builds a curved path through a midpoint to one unit above the target and plays the particle. The
 * tween disposes the projectile when it arrives or when the shooter dies, and OnDisable returns
 * the tween, collider, particle and rigidbody to their idle state.
 */
using Sirenix.OdinInspector;
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Plugins.Options;

namespace JALLEVIO.StickmanArcher.Battle.Projectile.NPCCharacter
{
    public class HadesSkillNormal : Projectile
    {
        [SerializeField, Required] private ParticleSystem particle;
        /// <summary>
        /// Share of attackValue kept as base_damage; the inspector limits it to 0–1.
        /// </summary>
        [SerializeField, MinValue(0), MaxValue(1)]
        private float percent_actual_damage = 1f;

        private Tweener tweener;

        public override void OnDisable()
        {
            base.OnDisable();
            
            // Kills the tracked tween too; base.OnDisable has already killed every tween whose
            // target is the transform.
            if (tweener != null && tweener.IsPlaying())
            {
                tweener.Kill();
            }

            colliderObject.isTrigger = true;
            particle.gameObject.SetActive(false);
            rigidbody2D.isKinematic = true;
        }

        /// <summary>
        /// Random-height variant. It turns on solid, non-kinematic physics itself, then arcs to one
        /// unit above the target through a midpoint halfway in x at a random y from -8 to 8.
        /// Example: start x -6 and target x 4 give midpoint x -1.
        /// </summary>
        public void MoveProjectile(Model.Character.Character moveToCharacter)
        {
            colliderObject.isTrigger = false;
            rigidbody2D.isKinematic = false;

            var enemyPos = new Vector3(moveToCharacter.transform.position.x,
                moveToCharacter.transform.position.y + 1f, 0f);
            var midlePosX = (transform.position.x + enemyPos.x) / 2f;
            var midlePosY = Random.Range(-8f, 8f);

            var speed = 5.5f;

            var path = new Vector3[]
            {
                new Vector3(midlePosX, midlePosY, 0f), enemyPos
            };

            // A running tween is killed first so the new path is not fought by the old one.
            if (tweener != null && tweener.IsPlaying())
            {
                tweener.Kill();
            }
            
            // SetSpeedBased makes 5.5 a speed in units per second, so longer paths take longer,
            // and the linear ease keeps that speed constant. The shooter's death also ends the
            // flight through the OnUpdate check.
            tweener = transform.DOPath(path, speed, PathType.CatmullRom)
                .SetSpeedBased()
                .SetEase(Ease.Linear)
                .SetOptions(AxisConstraint.None, AxisConstraint.Z)
                .OnComplete(() => { Dispose(); })
                .OnUpdate(() =>
                {
                    if (ActorCharacter.IsDead)
                    {
                        Dispose();
                    }
                });
            particle.gameObject.SetActive(true);
            particle.Play();
        }

        /// <summary>
        /// Fixed-height variant: the midpoint y is the given height, and collider and rigidbody
        /// stay as InitProjectile left them.
        /// </summary>
        public void MoveProjectile(Model.Character.Character moveToCharacter, float height)
        {
            var enemyPos = new Vector3(moveToCharacter.transform.position.x,
                moveToCharacter.transform.position.y + 1f, 0f);
            var midlePosX = (transform.position.x + enemyPos.x) / 2f;
            var midlePosY = height;

            var speed = 5.5f;

            var path = new Vector3[]
            {
                new Vector3(midlePosX, midlePosY, 0f), enemyPos
            };

            if (tweener != null && tweener.IsPlaying())
            {
                tweener.Kill();
            }

            tweener = transform.DOPath(path, speed, PathType.CatmullRom).SetSpeedBased().SetEase(Ease.Linear)
                .SetOptions(AxisConstraint.None, AxisConstraint.Z)
                .OnComplete(() => { Dispose(); })
                .OnUpdate(() =>
                {
                    if (actorCharacter.IsDead)
                    {
                        Dispose();
                    }
                });
            particle.gameObject.SetActive(true);
            particle.Play();
        }

        /// <summary>
        /// Ground and obstacle contacts do nothing here, not even Dispose, so the projectile keeps
        /// following its path through them.
        /// </summary>
        public override void ImpactWithGround(Collider2D collider2D)
        {
        }

        public override void ImpactWithObstace(Collider2D collider2D)
        {
        }

        public override Projectile InitProjectile(Vector3 position, Model.Character.Character character, float attackValue)
        {
            var result = base.InitProjectile(position, character, attackValue);
            rigidbody2D.isKinematic = false;
            colliderObject.isTrigger = false;

            // Also puts the collider's own GameObject on the side layer, besides the base class
            // setting it on this GameObject.
            var layer_name = character.LeftSide ? "left_side" : "right_side";
            colliderObject.gameObject.layer = LayerMask.NameToLayer(layer_name);

            // Example: attackValue 200 with a share of 0.5 gives 100. base.InitProjectile resets
            // base_damage to attackValue on every spawn, so the cut never compounds across reuses.
            base_damage = base_damage * percent_actual_damage;

            return result;
        }
    }
}
