/*
 * Ranged enemy that fires a pooled projectile along an arc computed by the inherited aim helpers.
 * When its skill is enabled in the inspector, a skill turn heals every living member of its own
 * party instead of shooting. With the skill disabled, a skill turn falls back to a normal shot.
 * Projectiles come from a pool keyed by the prefab's name, which is created on first use.
 */
using JALLEVIO.StickmanArcher.Battle;
using JALLEVIO.StickmanArcher.Battle.Projectile;
using JALLEVIO.StickmanArcher.Effect;
using JALLEVIO.StickmanArcher.Pool;
using UnityEngine;

namespace JALLEVIO.StickmanArcher.Model.Character.NpcGame
{
    public class ChitauriSung : NPC
    {
        [SerializeField] private bool canActiveSkill;
        [SerializeField] private Projectile projectileNormal;

        /// <summary>
        /// Flat part of the skill heal; half the attack stat is added on top.
        /// </summary>
        [SerializeField] private float base_heah_skill;

        public override void ShootNormal()
        {
            base.ShootNormal();
            Projectile projectile = GetProjectile();
            float angle = GetAngleForceShoot();
            Vector2 force = GetForceShoot(angle);
            projectile.AddVelocity(force, touchForce, angle_shoot_position, force_velocity);
        }

        public override void ShootSkill()
        {
            if (canActiveSkill == true)
            {
                base.ShootSkill();
                if (IsDead == false)
                {
                    for (int i = 0; i < CurrentParty.Characters.Count; i++)
                    {
                        Character character = CurrentParty.Characters[i];
                        if (character != null && character.IsDead == false)
                        {
                            // For example, base 20 and attack 30 heal 20 + 15 = 35 health for each
                            // living ally.
                            float hp_bonus = base_heah_skill + (npcInfo.Attack / 2f);
                            character.IncreaseHeath(hp_bonus, true);
                        }
                    }
                }
            }
            else
            {
                ShootNormal();
            }
        }

        public Projectile GetProjectile()
        {
            string prjName = projectileNormal.name;
            // The pool is keyed by the prefab name but loaded from a resource path built from the
            // NPC's base name.
            if (PoolManager.Pools.ContainsKey(prjName) == false)
            {
                //Init new projectile:
                PoolManager.InitPool(prjName, "Projectile/" + npcInfo.Base_Name);
            }
            GameObject prjGO = PoolManager.Get(prjName);
            Projectile _projectile = prjGO.GetComponent<Projectile>();
            // The projectile is reset first, then placed at the shoot point with this NPC as owner
            // and its attack as damage.
            _projectile.ResetProperty();
            _projectile.InitProjectile(shootPosition.position, this, npcInfo.Attack);

            return _projectile;
        }
    }
}
