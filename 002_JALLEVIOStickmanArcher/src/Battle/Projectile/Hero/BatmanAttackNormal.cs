/*
 * Projectile for a Batman normal attack that spins in flight and can heal its shooter on a head
 * hit. After the base hit handling, a living Batman with Increase_Heath_After_Head_Shot active
 * regains 10 percent of the projectile's BaseDamage.
 */
using static JALLEVIO.StickmanArcher.Data.Constant;
using JALLEVIO.StickmanArcher.Manager;
using JALLEVIO.StickmanArcher.Model.Character;
using JALLEVIO.StickmanArcher.Model.Character.HeroGame;
using JALLEVIO.StickmanArcher.Passive;
using UnityEngine;
using Utilities;

namespace JALLEVIO.StickmanArcher.Battle.Projectile.Hero
{
    public class BatmanAttackNormal : Projectile
    {
        [SerializeField] private float speed_angle = 3;
        public override void TargetToCharactger(Character targetCharacter,AttackBodyCollider attackBody)
        {
            
            base.TargetToCharactger(targetCharacter,attackBody);
            if(attackBody.Type == AttackBodyCollider.TypeBody.Head && !actorCharacter.IsDead)
            {
                var batman = actorCharacter as Batman;
                if (batman != null && !batman.ListPassive.IsNullOrEmpty())
                {
                    var passive = batman.ListPassive.Find(i => i.PassiveType == PassiveEnum.Increase_Heath_After_Head_Shot && i.Active);
                    if (passive != null)
                    {
                        var value = 0f;
                        if (batman.CachedHeroInfo != null && !batman.IsDead)
                        {
                            // Only five stars is handled: BaseDamage 200 heals 20. Any other star
                            // count with the passive active throws NotSupportedException.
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

        /// <summary>
        /// Each call adds speed_angle degrees to the z rotation after the base rotation, negated
        /// for a left-side shooter. With the default 3 and z at 10, a left-side projectile goes to
        /// 7 and a right-side one to 13.
        /// </summary>
        public override void RotateAngle()
        {
            base.RotateAngle();
            var speed_angle_actual = speed_angle;
            if (ActorCharacter.LeftSide)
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
