/*
 * Projectile for a Batman skill attack that hands the contact point to its shooter's ActiveBullet,
 * whatever it strikes. Each Target handler takes the point on the projectile's collider bounds
 * closest to the struck object, runs the base handler, then calls ActiveBullet if the shooter is
 * alive. A head hit on a character also applies the five-star healing passive of the normal
 * attack. The projectile spins in flight the same way.
 */
using static JALLEVIO.StickmanArcher.Data.Constant;
using JALLEVIO.StickmanArcher.Effect;
using JALLEVIO.StickmanArcher.Manager;
using JALLEVIO.StickmanArcher.Model.Character;
using JALLEVIO.StickmanArcher.Model.Character.HeroGame;
using JALLEVIO.StickmanArcher.Passive;
using UnityEngine;
using Utilities;

namespace JALLEVIO.StickmanArcher.Battle.Projectile.Hero
{
    public class BatmanAttackSkill : Projectile
    {
        [SerializeField] private float speed_angle = 3;
        /// <summary>
        /// The contact point is read from the collider bounds before the base handler runs, and
        /// every other Target override keeps this order.
        /// </summary>
        public override void TargetToGround(GroundItem groundItem)
        {
            // Bounds.ClosestPoint returns the ground's position itself when it lies inside the
            // bounds, otherwise the nearest point on them.
            var position = colliderObject.bounds.ClosestPoint(groundItem.transform.position);
            base.TargetToGround(groundItem);
            if (actorCharacter != null && !ActorCharacter.IsDead)
            {
                var batman = ActorCharacter as Batman;
                batman.ActiveBullet(position);
            }
        }

        public override void TargetToItems(Items.Items items)
        {
            var position = colliderObject.bounds.ClosestPoint(items.transform.position);
            base.TargetToItems(items);
            if (actorCharacter != null && !ActorCharacter.IsDead)
            {
                var batman = ActorCharacter as Batman;
                batman.ActiveBullet(position);
            }
        }

        public override void TargetToObjectDefense(EffectDefense effectDefense)
        {
            var position = colliderObject.bounds.ClosestPoint(effectDefense.transform.position);
            base.TargetToObjectDefense(effectDefense);
            if (actorCharacter != null && !ActorCharacter.IsDead)
            {
                var batman = ActorCharacter as Batman;
                batman.ActiveBullet(position);
            }
        }

        /// <summary>
        /// A head hit both triggers ActiveBullet and, for a living Batman with
        /// Increase_Heath_After_Head_Shot active, heals it.
        /// </summary>
        public override void TargetToCharactger(Character targetCharacter,AttackBodyCollider attackBody)
        {
            var position = colliderObject.bounds.ClosestPoint(attackBody.transform.position);
            base.TargetToCharactger(targetCharacter,attackBody);
            if (actorCharacter != null && !ActorCharacter.IsDead)
            {
                var batman = ActorCharacter as Batman;
                batman.ActiveBullet(position);
            }
            
            if (attackBody.Type == AttackBodyCollider.TypeBody.Head)
            {
                if (!actorCharacter.IsDead)
                {
                    var batman = actorCharacter as Batman;
                    if (batman != null && !batman.ListPassive.IsNullOrEmpty())
                    {
                        if (!batman.IsDead && batman.CachedHeroInfo != null)
                        {
                            var passive = batman.ListPassive.Find(i => i.PassiveType == PassiveEnum.Increase_Heath_After_Head_Shot && i.Active);
                            if (passive != null)
                            {
                                var value = 0f;
                                // Only five stars has a value: BaseDamage 150 heals 15. Other star
                                // counts throw NotSupportedException.
                                switch (batman.CachedHeroInfo.CurrentStar)
                                {
                                    case 5: value = BaseDamage * 0.1f;break;
                                    default:throw new System.NotSupportedException("not supported star " + batman.CachedHeroInfo.CurrentStar);
                                }
                                batman.IncreaseHeath(value, true);
                            }  
                        }
                    }
                }
            }
        }

        public override void TargetToProjectile(Projectile projectile)
        {
            var position = colliderObject.bounds.ClosestPoint(projectile.transform.position);
            base.TargetToProjectile(projectile);
            if (actorCharacter != null && !ActorCharacter.IsDead)
            {
                var batman = ActorCharacter as Batman;
                batman.ActiveBullet(position);
            }
        }

        public override void TargetToObstace(MidleMapObstacle mapObstacle)
        {
            var position = colliderObject.bounds.ClosestPoint(mapObstacle.transform.position);
            base.TargetToObstace(mapObstacle);
            if (actorCharacter != null && !ActorCharacter.IsDead)
            {
                var batman = ActorCharacter as Batman;
                batman.ActiveBullet(position);
            }
        }

        /// <summary>
        /// Adds speed_angle degrees per call on top of the base rotation, negated for a left-side
        /// shooter, so the two sides spin in opposite directions.
        /// </summary>
        public override void RotateAngle()
        {
            base.RotateAngle();
            var speed_angle_actual = speed_angle;
            if(actorCharacter.LeftSide)
            {
                speed_angle_actual = -speed_angle;
            }
            else
            {
                speed_angle_actual = speed_angle;
            }
            var angle = transform.localEulerAngles.z + speed_angle_actual;
            transform.localEulerAngles = new Vector3(0,0,angle);
        }
    }
}
