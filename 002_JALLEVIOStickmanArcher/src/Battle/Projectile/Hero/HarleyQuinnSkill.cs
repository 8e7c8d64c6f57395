/*
 * Heals one ally of the shooter twice per shot, once on launch and once on a character hit, and
 * spins the projectile while it flies. AddVelocity heals the living, active party member with the
 * least current health straight away. TargetToCharactger lets the base class deal the damage
 * first, then heals the member with the lowest health fraction from the hit damage. Both heals
 * scale with the shooting hero's star level and go through AddBuffForTarget, which reads the
 * chosen ally from targetBuff; Dispose clears targetBuff.
 */
using UnityEngine;

namespace JALLEVIO.StickmanArcher.Battle.Projectile.Hero
{
    public class HarleyQuinnSkill : Projectile
    {
        /// <summary>
        /// Degrees added to the z rotation on every RotateAngle call, which Update makes once per
        /// in-flight frame.
        /// </summary>
        [SerializeField] private float speed_angle;

        private Model.Character.Character targetBuff;

        public override void Dispose()
        {
            base.Dispose();
        
            targetBuff = null;
        }

        /// <summary>
        /// Spin direction follows the shooter's side: left-side shooters turn by -speed_angle and
        /// others by +speed_angle, so a value of 10 turns a left-side shot -10° each frame.
        /// </summary>
        public override void RotateAngle()
        {
            base.RotateAngle();
            float angle = speed_angle;
            if (ActorCharacter.LeftSide)
            {
                angle = -speed_angle;
            }
            else
                angle = speed_angle;
            float newAngle = transform.localEulerAngles.z + angle;
            transform.localEulerAngles = new Vector3(0, 0, newAngle);
        }

        public override void TargetToCharactger(Model.Character.Character targetCharacter, Model.Character.AttackBodyCollider attackBody)
        {
            base.TargetToCharactger(targetCharacter, attackBody);

            var actual_damage = base_damage;
            if (attackBody != null)
            {
                actual_damage = Data.Formula.CalculateDamageAttackToCharacter(actual_damage, attackBody.Type);
            }

            // base.TargetToCharactger ends in Dispose, and the override here sets targetBuff to
            // null, so this selection runs on every hit.
            if (targetBuff == null)
            {
                var target = actorCharacter;
                var characters = actorCharacter.CurrentParty.Characters;
                // Starts from the shooter and keeps whoever has the lowest health fraction; strict
                // > keeps the earlier one on ties. Example: shooter at 80/100, ally at 30/60 and
                // ally at 20/100 gives the last one (0.2).
                for (var i = 0; i < characters.Count; i++)
                {
                    if (characters[i] != null && characters[i].gameObject.activeSelf &&
                        characters[i].IsDead == false)
                    {
                        float percentTarget = target.CurrentHeath / target.MaxHeath;
                        float percentNew = characters[i].CurrentHeath / characters[i].MaxHeath;

                        if (percentTarget > percentNew)
                        {
                            target = characters[i];
                        }
                    }
                }

                targetBuff = target;
            }

            float percent = 0;
            // Hit heal share by star runs from 1→0.5 up to 5→0.9, and any other star throws. A
            // non-hero shooter heals nobody on hit. Example: damage 100 at star 3 heals 5 + 70 =
            // 75.
            if (actorCharacter is Model.Character.Hero hero && hero.CachedHeroInfo != null)
            {
                switch (hero.CachedHeroInfo.CurrentStar)
                {
                    case 1:
                        percent = 0.5f;
                        break;
                    case 2:
                        percent = 0.6f;
                        break;
                    case 3:
                        percent = 0.7f;
                        break;
                    case 4:
                        percent = 0.8f;
                        break;
                    case 5:
                        percent = 0.9f;
                        break;
                    default:
                        throw new System.NotSupportedException("not supported star " + hero.CachedHeroInfo.CurrentStar);
                }

                AddBuffForTarget(percent, actual_damage);
            }
        }

        public override void AddVelocity(Vector2 force, float touch_force, float angle, float forceVelocityon)
        {
            base.AddVelocity(force, touch_force, angle, forceVelocityon);

            // The launch target is chosen by absolute current health, not by fraction, among
            // living active members, starting from the shooter.
            var target = actorCharacter;
            var characters = actorCharacter.CurrentParty.Characters;
            for (var i = 0; i < characters.Count; i++)
            {
                if (characters[i] != null && characters[i].gameObject.activeSelf &&
                    characters[i].IsDead == false)
                {
                    if (target.CurrentHeath > characters[i].CurrentHeath)
                    {
                        target = characters[i];
                    }
                }
            }

            targetBuff = target;

            // Launch shares are smaller, from 1→0.3 up to 5→0.5; for a non-hero shooter percent
            // stays 0, so the heal below is a flat 5.
            float percent = 0;
            if (actorCharacter is Model.Character.Hero hero && hero.CachedHeroInfo != null)
            {
                switch (hero.CachedHeroInfo.CurrentStar)
                {
                    case 1:
                        percent = 0.3f;
                        break;
                    case 2:
                        percent = 0.35f;
                        break;
                    case 3:
                        percent = 0.4f;
                        break;
                    case 4:
                        percent = 0.45f;
                        break;
                    case 5:
                        percent = 0.5f;
                        break;
                    default:
                        throw new System.NotSupportedException("not supported star " + hero.CachedHeroInfo.CurrentStar);
                }
            }

            // With no body part hit yet, the launch heal uses raw base_damage.
            AddBuffForTarget(percent, base_damage);
        }

        /// <summary>
        /// Skips a missing or dead ally. The heal is 5 + damage × percent, passed to IncreaseHeath
        /// with true.
        /// </summary>
        private void AddBuffForTarget(float percent, float actual_damage)
        {
            if (targetBuff != null && !targetBuff.IsDead)
            {
                var heath_increase = 5f + actual_damage * percent;
                targetBuff.IncreaseHeath(heath_increase, true);
            }
        }
    }
}
