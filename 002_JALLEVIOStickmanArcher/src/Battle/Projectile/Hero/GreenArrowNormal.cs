/*
 * Arrow projectile that points along its velocity and applies two star-gated passives of its Hero
 * shooter after the base hit handling. A head shot from a living hero of five stars or more with
 * Increase_Mana_Regen_Follow_HeadShot active raises its mana regen. A hit on a living target from
 * a hero of at least four stars with Ice_Cold_Target_Follow_Percent active may freeze that target
 * for 5 seconds.
 */
using System;
using static JALLEVIO.StickmanArcher.Data.Constant;
using JALLEVIO.StickmanArcher.Effect;
using JALLEVIO.StickmanArcher.Helper;
using JALLEVIO.StickmanArcher.Manager;
using JALLEVIO.StickmanArcher.Model.Character;
using JALLEVIO.StickmanArcher.Model.Character.HeroGame;
using JALLEVIO.StickmanArcher.Model.Character.NpcGame;
using JALLEVIO.StickmanArcher.Passive;
using DG.Tweening;
using Utilities;
using UnityEngine;

namespace JALLEVIO.StickmanArcher.Battle.Projectile.Hero
{
    public class GreenArrowNormal : Projectile
    {
        /// <summary>
        /// The z rotation is the velocity's angle minus 90: a velocity straight to the right gives
        /// -90, one straight up gives 0.
        /// </summary>
        public override void RotateAngle()
        {
            base.RotateAngle();
            var angle = Mathf.Atan2(rigidbody2D.velocity.y, rigidbody2D.velocity.x) * Mathf.Rad2Deg;
            transform.eulerAngles = new Vector3(0, 0, angle - 90);
        }

        public override void TargetToCharactger(Character targetCharacter,AttackBodyCollider attackBody)
        {
            base.TargetToCharactger(targetCharacter,attackBody);
            if (actorCharacter != null && !actorCharacter.IsDead)
            {
                PassiveIncreaseManaRegenHeadShot(attackBody);
            }

            if (targetCharacter != null && !targetCharacter.IsDead)
            {
                PassiveIceColdTarget(targetCharacter);
            }
        }

        private void PassiveIceColdTarget(Character targetCharacter)
        {
            var hero = actorCharacter as JALLEVIO.StickmanArcher.Model.Character.Hero;
            if (hero != null && !hero.IsDead)
            {
                if(hero.CachedHeroInfo.CurrentStar < 4) return;
                if(hero.ListPassive.IsNullOrEmpty()) return;
                var passive = hero.ListPassive.Find(i => i.PassiveType == PassiveEnum.Ice_Cold_Target_Follow_Percent && i.Active == true);
                if(passive == null) return;
                // ChooseRandom gets weights 80 and 20 at four stars and 90 and 10 at five. Index
                // 1, which triggers the freeze, holds the second weight. Above five stars the pair
                // becomes 90 and 20.
                var chanceToSeePassive = hero.CachedHeroInfo.CurrentStar == 4 ? 80 : 90;
                var chanceNotSeePassive = hero.CachedHeroInfo.CurrentStar == 5 ? 10 : 20;
                var percent = new float[]{chanceToSeePassive, chanceNotSeePassive};
                var index = GameHelper.ChooseRandom(percent);
                if (index == 1 && targetCharacter != null && ! targetCharacter.IsDead)
                {
                    // The pause and the ice effect share the same 5 second duration.
                    var timeActive = 5f;
                    if (targetCharacter != null && !targetCharacter.IsDead)
                    {
                        targetCharacter.PauseCharacter(timeActive);
                    }
                    var effectIceCold = EffectBattle.GetEffectIceCold();
                    if (targetCharacter != null && !targetCharacter.IsDead)
                    {
                        effectIceCold.Init(targetCharacter,timeActive);
                    }
                }
            }
        }

        private void PassiveIncreaseManaRegenHeadShot(AttackBodyCollider attackBody)
        {
            if (attackBody == null || attackBody.Type != AttackBodyCollider.TypeBody.Head) return;
            var hero = actorCharacter as JALLEVIO.StickmanArcher.Model.Character.Hero;
            if (hero == null || actorCharacter == null || actorCharacter.IsDead) return;
            // Requires five stars or more. The regen increase is a fixed 30, passed with true.
            if(hero.CachedHeroInfo.CurrentStar < 5) return;
            if(hero.ListPassive.IsNullOrEmpty()) return;
            var passive = hero.ListPassive.Find(i => i.PassiveType == PassiveEnum.Increase_Mana_Regen_Follow_HeadShot && i.Active == true);
            if(passive == null) return;
            if (actorCharacter != null && !actorCharacter.IsDead)
            {
                actorCharacter.IncreaseManaRegenCharacter(30, true);
            }
        }
    }
}
