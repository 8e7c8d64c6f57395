/*
 * Fires pooled projectiles at the plain attack value; the skill shot becomes a downward fan of 2
 * to 5 projectiles, and both their count and starting angle rise with star. Both SetHeroInfo
 * overloads run the base first, then add a mana regen bonus scaled by star for each active
 * Increase_Mana_Regen passive. The NpcInfo overload can also call ChangeAttackValue in early
 * waves. The skin tracks the mana bar through isActiveSkill: it is set on idle and swapped only
 * when mana crosses MaxMana.
 */
using JALLEVIO.StickmanArcher.Battle.Projectile;
using static JALLEVIO.StickmanArcher.Data.Constant;
using JALLEVIO.StickmanArcher.Info;
using JALLEVIO.StickmanArcher.Manager;
using JALLEVIO.StickmanArcher.Pool;
using Spine.Unity;
using Utilities;
using UnityEngine;
using JALLEVIO.StickmanArcher.Battle.Projectile.Hero;
using Projectile = JALLEVIO.StickmanArcher.Battle.Projectile;

namespace JALLEVIO.StickmanArcher.Model.Character.HeroGame
{
    public class GreenArrow : Hero
    {
        [SerializeField, SpineSkin]
        private string skinShootNormal;
        [SerializeField, SpineSkin]
        private string skinShootSkill;

        [SerializeField]
        private Projectile.Projectile projectile_normal;
        [SerializeField]
        private Projectile.Projectile projectile_skill;

        /// <summary>
        /// Remembers which skin is on, so OnValueChangeMana calls SetSkin only when mana crosses
        /// MaxMana.
        /// </summary>
        private bool isActiveSkill;

        #region override_method

        public override void SetHeroInfo(HeroInfo heroInfo)
        {
            base.SetHeroInfo(heroInfo);

            if (!listPassive.IsNullOrEmpty())
            {
                // Each active matching entry adds its bonus, so two such entries add it twice.
                for (int i = 0; i < listPassive.Count; ++i)
                {
                    if (listPassive[i].PassiveType == PassiveEnum.Increase_Mana_Regen && listPassive[i].Active)
                    {
                        // Stars 1 to 5 add 0, 1, 2, 3 and 3 to ManaRegen, and any other star
                        // throws; for example, at 3 stars a ManaRegen of 5 becomes 7.
                        switch (cachedHeroInfo.CurrentStar)
                        {
                            case 1:
                                cachedHeroInfo.ManaRegen += 0;
                                break;
                            case 2:
                                cachedHeroInfo.ManaRegen += 1;
                                break;
                            case 3:
                                cachedHeroInfo.ManaRegen += 2;
                                break;
                            case 4:
                            case 5:
                                cachedHeroInfo.ManaRegen += 3;
                                break;
                            default: throw new System.NotSupportedException("not supported passive icrease mana regen for star " + cachedHeroInfo.CurrentStar);
                        }
                    }
                }
            }

        }
        public override void SetHeroInfo(NpcInfo npcInfo)
        {
            base.SetHeroInfo(npcInfo);

            if (!listPassive.IsNullOrEmpty())
            {
                for (int i = 0; i < listPassive.Count; ++i)
                {
                    if (listPassive[i].PassiveType == PassiveEnum.Increase_Mana_Regen && listPassive[i].Active)
                    {
                        // The star is read from cachedHeroInfo, but the bonus goes onto the
                        // npcInfo argument; for example, 2 stars adds 1.
                        switch (cachedHeroInfo.CurrentStar)
                        {
                            case 1:
                                npcInfo.ManaRegen += 0;
                                break;
                            case 2:
                                npcInfo.ManaRegen += 1;
                                break;
                            case 3:
                                npcInfo.ManaRegen += 2;
                                break;
                            case 4:
                            case 5:
                                npcInfo.ManaRegen += 3;
                                break;
                            default: throw new System.NotSupportedException("not supported passive icrease mana regen for star " + cachedHeroInfo.CurrentStar);
                        }
                    }
                }
                //tang damage 25 %
                if (BattleManager.Instance != null && BattleManager.Instance.CurrentWave <= 10 && cachedHeroInfo.MaxStar == 3)
                {
                    // This is reached only when listPassive has entries, a BattleManager exists,
                    // the wave is 10 or lower and MaxStar is 3, whichever passives are active.
                    // ChangeAttackValue gets a quarter of the attack, so 80 passes 20.
                    cachedHeroInfo.ChangeAttackValue(cachedHeroInfo.AttackValue / 4);
                }
            }

        }


        #endregion

        public Projectile.Projectile GetProjectile(bool shootSkill)
        {
            int startIndex = cachedHeroInfo.CurrentStar - 1;
            // The pool key is the chosen prefab's name, and the pool is built on first use from
            // "Projectile/" plus BaseName.
            var poolName = shootSkill ? projectile_skill.name : projectile_normal.name;

            if (!PoolManager.Pools.ContainsKey(poolName))
            {
                PoolManager.InitPool(poolName, "Projectile/" + cachedHeroInfo.BaseName);
            }
            var obj = PoolManager.Get(poolName);
            var projectile = obj.GetComponent<Projectile.Projectile>();
            projectile.ResetProperty();
            // Damage is the plain AttackValue, with no passive bonus added here.
            projectile.InitProjectile(shootPosition.position, this, cachedHeroInfo.AttackValue);
            return projectile;
        }

        public override void ShootNormal()
        {
            base.ShootNormal();
            var projectile = GetProjectile(false);
            // The angle from GetAngleForceShoot becomes a force vector, which is applied with the
            // touch and aim values kept by the base class.
            float force_angle_shoot = GetAngleForceShoot();
            Vector2 _force = GetForceShoot(force_angle_shoot);

            projectile.AddVelocity(_force, touchForce, angle_shoot_position, force_velocity);
        }

        public override void ShootSkill()
        {
            base.ShootSkill();
            float force_angle_shoot = GetAngleForceShoot();

            //so luong dan
            int counterProjectile = 1;

            // The star sets both the extra angle and the count: stars 1 and 2 add 5 degrees, and
            // stars 3 to 5 add 10. Example: at 3 stars a base angle of 30 becomes 40 with four
            // projectiles, so the fan ends at 25.
            switch (cachedHeroInfo.CurrentStar)
            {
                case 1:
                    force_angle_shoot += 5;
                    counterProjectile = 2;
                    break;
                case 2:
                    force_angle_shoot += 5;
                    counterProjectile = 3;
                    break;
                case 3:
                    force_angle_shoot += 10;
                    counterProjectile = 4;
                    break;
                case 4:
                case 5:
                    force_angle_shoot += 10;
                    counterProjectile = 5;
                    break;
                default: throw new System.NotSupportedException("not supported star: " + cachedHeroInfo.CurrentStar);
            }

            for (int i = 0; i < counterProjectile; ++i)
            {
                // Each projectile in the fan is its own pooled instance, and each one deals the
                // full AttackValue.
                var projectile = GetProjectile(true);

                // Each projectile is 5 degrees below the one before. Example: starting at 40 gives
                // 40, 35, 30, 25 and 20.
                float newForceShoot = force_angle_shoot - (i * 5);
                Vector2 _force = GetForceShoot(newForceShoot);

                projectile.AddVelocity(_force, touchForce, angle_shoot_position, force_velocity);
            }
        }

        public override void OnValueChangeMana()
        {
            // Here mana at or above MaxMana counts as full, and the flag keeps SetSkin from
            // running on every mana change.
            if (CurrentManaRegen < MaxMana)
            {
                if (isActiveSkill)
                {
                    isActiveSkill = false;
                    ActorAnimation.ActorSpine.Skeleton.SetSkin(skinShootNormal);
                }
            }
            else
            {
                if (!isActiveSkill)
                {
                    isActiveSkill = true;
                    ActorAnimation.ActorSpine.Skeleton.SetSkin(skinShootSkill);

                }
            }
        }

        public override void OnStartAnimation_Idle()
        {
            base.OnStartAnimation_Idle();
            // On idle the skill skin shows only when mana exactly equals MaxMana.
            isActiveSkill = CurrentManaRegen == MaxMana;
            if (!isActiveSkill)
            {
                ActorAnimation.ActorSpine.Skeleton.SetSkin(skinShootNormal);
            }
            else
            {
                ActorAnimation.ActorSpine.Skeleton.SetSkin(skinShootSkill);
            }
        }

        /// <summary>
        /// Sets the skill skin without updating isActiveSkill, so the flag and the shown skin can
        /// differ until the next idle start.
        /// </summary>
        public override void ChangeCosmeticSkil()
        {
            ActorAnimation.ActorSpine.Skeleton.SetSkin(skinShootSkill);
        }
    }
}
