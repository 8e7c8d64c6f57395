/*
 * Fires one pooled projectile per shot, normal or skill, and reacts to damage through passives
 * gated by star. Both SetHeroInfo overloads add a share of health, scaled by star, to the info
 * object for each active Increase_Heath passive. ReceiveDamage may grant mana at 4 and 5 stars; at
 * 5 stars and half health or less it sets isIncreaseAttack, which the next GetProjectile spends on
 * one shot at 1.5x damage. OnDisable clears both flags, so a reused instance starts with no
 * pending boost.
 */
using JALLEVIO.StickmanArcher.Battle.Projectile;
using static JALLEVIO.StickmanArcher.Data.Constant;
using JALLEVIO.StickmanArcher.Helper;
using JALLEVIO.StickmanArcher.Manager;
using JALLEVIO.StickmanArcher.Pool;
using Spine.Unity;
using UnityEngine;
using Utilities;
using Projectile = JALLEVIO.StickmanArcher.Battle.Projectile;

namespace JALLEVIO.StickmanArcher.Model.Character.HeroGame
{
    public class HarleyQuinn : Hero
    {
        [SerializeField]
        private Projectile.Projectile projectile_normal;
        [SerializeField]
        private Projectile.Projectile projectile_skill;

        [SerializeField, SpineSkin]
        private string skinShootNormal;
        [SerializeField, SpineSkin]
        private string skinShootSkill;

        /// <summary>
        /// Remembers which skin is shown, so OnValueChangeMana calls SetSkin only when mana crosses
        /// MaxMana.
        /// </summary>
        private bool isActiveSkill;
        /// <summary>
        /// A pending one-shot damage boost: ReceiveDamage sets it, and the next GetProjectile or
        /// OnDisable clears it.
        /// </summary>
        private bool isIncreaseAttack;

        public override void OnDisable()
        {
            base.OnDisable();
            isIncreaseAttack = false;
            isActiveSkill = false;
        }

        public override void SetHeroInfo(Info.HeroInfo heroInfo)
        {
            base.SetHeroInfo(heroInfo);

            if (!listPassive.IsNullOrEmpty())
            {
                for (int i = 0; i < listPassive.Count; ++i)
                {
                    if (listPassive[i].PassiveType == PassiveEnum.Increase_Heath && listPassive[i].Active)
                    {
                        float healthValueAdded = 0;

                        // Stars 1 to 5 add 0%, 10%, 15%, 20% and 25% of heroInfo.HeathValue, and
                        // any other star throws; for example, 3 stars with 200 health adds 30.
                        // Each further active matching entry adds the bonus again.
                        switch (cachedHeroInfo.CurrentStar)
                        {
                            case 1:
                                healthValueAdded = 0;
                                break;
                            case 2:
                                healthValueAdded = heroInfo.HeathValue * 0.1f;
                                break;
                            case 3:
                                healthValueAdded = heroInfo.HeathValue * 0.15f;
                                break;
                            case 4:
                                healthValueAdded = heroInfo.HeathValue * 0.2f;
                                break;
                            case 5:
                                healthValueAdded = heroInfo.HeathValue * 0.25f;
                                break;
                            default: throw new System.NotSupportedException("not supported passive icrease mana regen for star " + cachedHeroInfo.CurrentStar);
                        }

                        heroInfo.InCreaseHeath(healthValueAdded);
                    }
                }
            }
        }

        public override void SetHeroInfo(Info.NpcInfo npcInfo)
        {
            base.SetHeroInfo(npcInfo);

            if (!listPassive.IsNullOrEmpty())
            {
                for (int i = 0; i < listPassive.Count; ++i)
                {
                    if (listPassive[i].PassiveType == PassiveEnum.Increase_Heath && listPassive[i].Active)
                    {
                        float healthValueAdded = 0;

                        // Uses the same percentages as the HeroInfo overload but takes them from
                        // npcInfo.Heath, while the star is read from cachedHeroInfo.
                        switch (cachedHeroInfo.CurrentStar)
                        {
                            case 1: healthValueAdded = 0;
                                break;
                            case 2: healthValueAdded = npcInfo.Heath * 0.1f;
                                break;
                            case 3: healthValueAdded = npcInfo.Heath * 0.15f;
                                break;
                            case 4: healthValueAdded = npcInfo.Heath * 0.2f;
                                break;
                            case 5: healthValueAdded = npcInfo.Heath * 0.25f;
                                break;
                            default: throw new System.NotSupportedException("not supported passive icrease mana regen for star " + cachedHeroInfo.CurrentStar);
                        }

                        npcInfo.IncreaseHeath(healthValueAdded);
                    }
                }
            }
        }

        #region method

        public Projectile.Projectile GetProjectile(bool shootSkill)
        {
            int startIndex = cachedHeroInfo.CurrentStar - 1;
            var poolName = shootSkill ? projectile_skill.name : projectile_normal.name;

            if (!PoolManager.Pools.ContainsKey(poolName))
            {
                // The pool is keyed by the chosen prefab's name and built on first use from
                // "Projectile/" plus BaseName.
                PoolManager.InitPool(poolName, "Projectile/" + cachedHeroInfo.BaseName);
            }
            var obj = PoolManager.Get(poolName);
            var projectile = obj.GetComponent<Projectile.Projectile>();
            projectile.ResetProperty();
            // With no pending boost the shot deals the plain AttackValue.
            if (!isIncreaseAttack)
            {
                projectile.InitProjectile(shootPosition.position, this, cachedHeroInfo.AttackValue);
            }
            else
            {
                //increase attack from passive star 5
                isIncreaseAttack = false;
                // Boosted damage is 1.5x attack, so 40 becomes 60.
                float damage = cachedHeroInfo.AttackValue + (cachedHeroInfo.AttackValue * 0.5f);
                projectile.InitProjectile(shootPosition.position, this, damage);
            }
            return projectile;
        }
        #endregion



        #region override

        public override void ShootNormal()
        {
            base.ShootNormal();
            var projectile = GetProjectile(false);
            float force_angle_shoot = GetAngleForceShoot();
            Vector2 _force = GetForceShoot(force_angle_shoot);

            projectile.AddVelocity(_force, touchForce, angle_shoot_position, force_velocity);
        }

        public override void ShootSkill()
        {
            base.ShootSkill();
            // A skill cast fires one projectile, aimed the same way as a normal shot.
            var projectile = GetProjectile(true);

            float force_angle_shoot = GetAngleForceShoot();
            Vector2 _force = GetForceShoot(force_angle_shoot);

            projectile.AddVelocity(_force, touchForce, angle_shoot_position, force_velocity);
        }

        public override void OnValueChangeMana()
        {
            // Here mana at or above MaxMana counts as full, and the flag check keeps SetSkin from
            // repeating.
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

        public override void ReceiveDamage(float damage, AttackBodyCollider attackPosition)
        {
            // The passives run only after the base has applied the damage, and only if the hero
            // survived it.
            base.ReceiveDamage(damage, attackPosition);
            if (!IsDead)
            {
                //4 and 5 star passive
                if (cachedHeroInfo.CurrentStar >= 4)
                {
                    var passiveRegenMana = listPassive.Find(i => i.PassiveType == PassiveEnum.Increase_Mana_After_Receive_Damage && i.Active == true);
                    if (passiveRegenMana != null)
                    {
                        //4 star: 70 : 30 percent
                        //5 star: 80: 20 percent
                        float normalPercent = cachedHeroInfo.CurrentStar == 4 ? 70 : 80;
                        float[] percentages = new float[2] { normalPercent, 100 - normalPercent };
                        //mana regen when receive damage
                        float manaAdded = cachedHeroInfo.CurrentStar == 4 ? 10 : 15;

                        // Mana is added only when index 1 is chosen, which is the 30 entry at 4
                        // stars or the 20 entry at 5 stars.
                        int closetIndex = GameHelper.ChooseRandom(percentages);

                        if (closetIndex == 1)
                        {
                            IncreaseManaRegenCharacter(manaAdded, true);
                        }
                    }
                }

                //5 star passive
                if (cachedHeroInfo.CurrentStar == 5)
                {
                    var passiveIncreaseDamage = listPassive.Find(i => i.PassiveType == PassiveEnum.Increase_Attack_When_Heath_Below_Percent && i.Active == true);
                    // A health ratio of 0.5 or less, for example 50 of 100, arms the boost; the
                    // flag stays set through later hits until a projectile uses it.
                    float heath_percent = CurrentHeath / MaxHeath;
                    if (passiveIncreaseDamage != null && heath_percent <= 0.5f)
                    {
                        //tang attack 
                        isIncreaseAttack = true;
                    }
                }

            }
        }
        #endregion
    }
}
