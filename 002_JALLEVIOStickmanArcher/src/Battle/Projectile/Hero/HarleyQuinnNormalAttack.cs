/*
 * Projectile that spins in flight: each RotateAngle call adds speed_angle degrees to its z
 * rotation after the base rotation, negated for a left-side shooter.
 */
using JALLEVIO.StickmanArcher.Effect;
using JALLEVIO.StickmanArcher.Manager;
using JALLEVIO.StickmanArcher.Model.Character;
using JALLEVIO.StickmanArcher.Model.Character.HeroGame;
using JALLEVIO.StickmanArcher.Model.Character.NpcGame;
using JALLEVIO.StickmanArcher.Passive;
using UnityEngine;

namespace JALLEVIO.StickmanArcher.Battle.Projectile.Hero
{
    public class HarleyQuinnNormalAttack : Projectile
    {
        /// <summary>
        /// Has no default, so it is 0 and the projectile does not spin unless the serialized field
        /// is set.
        /// </summary>
        [SerializeField] private float speed_angle;
        public override void RotateAngle()
        {
            base.RotateAngle();
            var speed_angle_actual = speed_angle;
            if(ActorCharacter.LeftSide)
            {
                speed_angle_actual = -speed_angle;
            }
            else
            {
                speed_angle_actual = speed_angle;
            }
            var angle = transform.localEulerAngles.z + speed_angle_actual;
            transform.localEulerAngles = new Vector3(0, 0, angle);
        }
    }
}
