/*
 * Fires pooled projectiles whose damage doubles at low health, sends out a staggered burst of
 * randomly placed bullets through ActiveBullet, and can heal once a second from a passive that
 * scales with star. StartPlayGame starts the endless heal tween kept in tweener, and OnDisable
 * kills it. GetProjectile and GetProjectileBullet share the same lazy pool setup and the same
 * damage sum with IncreaseAttack. The skin follows the mana bar: OnStartAnimation_Idle sets it
 * outright, and OnValueChangeMana swaps it only when isActiveSkill flips.
 */
using Archon.SwissArmyLib.Coroutines;
using JALLEVIO.StickmanArcher.Battle.Projectile;
using JALLEVIO.StickmanArcher.Battle.Projectile.Hero;
using static JALLEVIO.StickmanArcher.Data.Constant;
using JALLEVIO.StickmanArcher.Info;
using JALLEVIO.StickmanArcher.Pool;
using DG.Tweening;
using QuickEngine.Extensions;
using Spine.Unity;
using System.Collections;
using UnityEngine;
using Projectile = JALLEVIO.StickmanArcher.Battle.Projectile;

namespace JALLEVIO.StickmanArcher.Model.Character.HeroGame
{
    public class Batman : Hero
    {
        [SerializeField, SpineSkin]
        private string skinShootNormal;
        [SerializeField, SpineSkin]
        private string skinShootSkill;

        [SerializeField]
        private Projectile.Projectile projectile_normal;
        [SerializeField]
        private Projectile.Projectile projectile_skill;
        [SerializeField]
        private Projectile.Projectile projectile_bullet;

        /// <summary>
        /// Remembers which skin is shown, so OnValueChangeMana calls SetSkin only when mana crosses
        /// MaxMana.
        /// </summary>
        private bool isActiveSkill;

        private float current_attack_character;

        /// <summary>
        /// Holds the heal loop from StartPlayGame; it stays null when the Buff_HP_Second passive is
        /// missing or inactive.
        /// </summary>
        private Tweener tweener;

        public override void OnDisable()
        {
            base.OnDisable();
            // Killing the endless heal loop stops it from healing after the hero is disabled.
            if (tweener != null && tweener.IsPlaying())
            {
                tweener.Kill();
            }
            tweener = null;
        }
        public override void StartPlayGame(bool isInit)
        {
            base.StartPlayGame(isInit);
            if (!listPassive.IsNullOrEmpty())
            {
                var active = listPassive.Find(i => i.PassiveType == PassiveEnum.Buff_HP_Second && i.Active == true);
                if (active != null)
                {
                    //increase heath 5% per sec cho 5star thi 7% ,4 star 6%, 3 star 5%
                    float heath_added = 0;

                    // Only 3 to 5 stars map to a heal step, so a hero at any other star with this
                    // passive active throws here.
                    switch (cachedHeroInfo.CurrentStar)
                    {
                        case 3: heath_added = 5; break;
                        case 4: heath_added = 6; break;
                        case 5: heath_added = 7; break;
                        default: throw new System.NotSupportedException("nbot supported star: " + cachedHeroInfo.CurrentStar);
                    }

                    float timer = 0;
                    // A one-second tween looped forever (-1), so OnStepComplete fires once per
                    // second and calls IncreaseHeath with the star value, for example 6 at 4
                    // stars.
                    tweener = DOTween.To(() => timer, x => timer = x, 1f, 1.0f).OnStepComplete(() =>
                     {
                         IncreaseHeath(heath_added, false);
                     }).SetEase(Ease.Linear).SetLoops(-1);
                }

            }

        }

        public override void ShootNormal()
        {
            base.ShootNormal();
            // The angle from GetAngleForceShoot becomes a force vector, which is applied with the
            // touch and aim values kept by the base class.
            var projectile = GetProjectile(false);
            float force_angle_shoot = GetAngleForceShoot();
            Vector2 _force = GetForceShoot(force_angle_shoot);

            projectile.AddVelocity(_force, touchForce, angle_shoot_position, force_velocity);
        }

        public override void ShootSkill()
        {
            base.ShootSkill();
            // Works like ShootNormal but draws from the projectile_skill pool.
            var projectile = GetProjectile(true);

            float force_angle_shoot = GetAngleForceShoot();
            Vector2 _force = GetForceShoot(force_angle_shoot);

            projectile.AddVelocity(_force, touchForce, angle_shoot_position, force_velocity);
        }

        public override void ChangeCosmeticSkil()
        {
            // Sets the skill skin without updating isActiveSkill, so the flag and the shown skin
            // can differ until the next idle start.
            ActorAnimation.ActorSpine.Skeleton.SetSkin(skinShootSkill);
        }

        public Projectile.Projectile GetProjectile(bool shootSkill)
        {
            var _projectile = shootSkill ? projectile_skill : projectile_normal;
            // Pools are keyed by the prefab's name and built on first use from "Projectile/" plus
            // the hero's BaseName.
            var poolName = _projectile.name;

            if (!PoolManager.Pools.ContainsKey(poolName))
            {
                PoolManager.InitPool(poolName, "Projectile/" + cachedHeroInfo.BaseName);
            }

            var obj = PoolManager.Get(poolName);

            var projectile = obj.GetComponent<Projectile.Projectile>();
            // ResetProperty runs before InitProjectile on every reuse from the pool.
            projectile.ResetProperty();

            // IncreaseAttack returns either 0 or the base attack again, so a shot deals 1x or 2x
            // attack.
            float damage = cachedHeroInfo.AttackValue + IncreaseAttack();
            projectile.InitProjectile(shootPosition.position, this, damage);

            return projectile;

        }

        IEnumerator InitBulletProjectile(float time, Vector3 position)
        {
            // Each bullet waits its own delay, and a hero that died in the meantime fires nothing.
            yield return BetterCoroutines.WaitForSeconds(time, false);

            if (!IsDead)
            {
                var projectile = GetProjectileBullet();

                // The bullet prefab must carry a BatmanBulletProjectile, because ActiveTweenBullet
                // is called on the result of the cast.
                var projectileBatman = projectile as BatmanBulletProjectile;
                projectileBatman.ActiveTweenBullet(position, LeftSide);
            }
        }

        public void ActiveBullet(Vector3 position)
        {
            //so luong vien dan
            int counterProjectile = 1;
            float timeDelay = 0;
            // The bullet count rises with star, from 2 at 1 star to 6 at 5 stars; any other star
            // throws.
            switch (cachedHeroInfo.CurrentStar)
            {
                case 1: counterProjectile = 2; break;
                case 2: counterProjectile = 3; break;
                case 3: counterProjectile = 4; break;
                case 4: counterProjectile = 5; break;
                case 5: counterProjectile = 6; break;
                default: throw new System.NotSupportedException("not supported star " + cachedHeroInfo.CurrentStar);
            }


            // Starts are staggered 0.15 s apart, so 4 bullets fire at 0, 0.15, 0.30 and 0.45 s,
            // each passed the same position.
            for (int i = 0; i < counterProjectile; ++i)
            {
                this.StartBetterCoroutineLinked(InitBulletProjectile(timeDelay, position));
                timeDelay += 0.15f;
            }
        }

        public Projectile.Projectile GetProjectileBullet()
        {
            var poolName = projectile_bullet.name;

            if (!PoolManager.Pools.ContainsKey(poolName))
            {
                PoolManager.InitPool(poolName, "Projectile/" + cachedHeroInfo.BaseName);
            }

            var obj = PoolManager.Get(poolName);

            //update lai huong cua vien dan
            float localScaleX = LeftSide ? -1 * obj.transform.localScale.x : obj.transform.localScale.x;
            // Negating the X scale mirrors the bullet when the hero is on the left side, so a
            // scale of 1 becomes -1.
            obj.transform.localScale = new Vector3(localScaleX, obj.transform.localScale.y, obj.transform.localScale.z);

            //random radius position
            float randomX = Random.Range(this.transform.position.x - 1.5f, this.transform.position.x + 1.5f);
            float randomY = Random.Range(this.transform.position.y - 0.5f, this.transform.position.y + 0.5f);

            var projectile = obj.GetComponent<Projectile.Projectile>();
            projectile.ResetProperty();
            float damage = cachedHeroInfo.AttackValue + IncreaseAttack();
            projectile.InitProjectile(shootPosition.position, this, damage);

            // This init places the bullet at the random point with half the shot damage, so 60
            // damage gives 30 per bullet.
            projectile.InitProjectile(new Vector3(randomX, randomY, 0), this, damage / 2.0f);

            return projectile;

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
        public override void OnValueChangeMana()
        {
            // Here any mana at or above MaxMana counts as full, and the flag check keeps SetSkin
            // from running on every mana tick.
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


        /// <summary>
        /// Returns the full base attack as a bonus when the
        /// Increase_Attack_When_Heath_Below_Percent passive is active and the health ratio is under
        /// the threshold for the hero's star; otherwise it returns 0.
        /// </summary>
        private float IncreaseAttack()
        {
            float damageAllAdd = 0;

            if (!listPassive.IsNullOrEmpty())
            {
                var active = listPassive.Find(i => i.PassiveType == PassiveEnum.Increase_Attack_When_Heath_Below_Percent && i.Active == true);
                if (active != null)
                {
                    if (cachedHeroInfo != null)
                    {
                        // The thresholds are 30%, 35%, 40% and 50% for stars 2 to 5; any other
                        // star with the passive active throws. Example: at 4 stars with 35 of 100
                        // health the ratio is 0.35, which is under 0.4, so an attack of 50 adds
                        // 50.
                        switch (cachedHeroInfo.CurrentStar)
                        {
                            case 2:
                                if ((CurrentHeath / MaxHeath) < 0.3f)
                                {
                                    damageAllAdd = cachedHeroInfo.AttackValue;
                                }
                                break;
                            case 3:
                                if ((CurrentHeath / MaxHeath) < 0.35f)
                                {
                                    damageAllAdd = cachedHeroInfo.AttackValue;
                                }
                                break;
                            case 4:
                                if ((CurrentHeath / MaxHeath) < 0.4f)
                                {
                                    damageAllAdd = cachedHeroInfo.AttackValue;
                                }
                                break;
                            case 5:
                                if ((CurrentHeath / MaxHeath) < 0.5f)
                                {
                                    damageAllAdd = cachedHeroInfo.AttackValue;
                                }
                                break;
                            default: throw new System.NotSupportedException("not supported star " + cachedHeroInfo.CurrentStar);
                        }

                    }

                }

            }
            return damageAllAdd;
        }
    }
}
