/*
 * Ranged enemy that fires a pooled projectile along an arc computed by the inherited aim helpers.
 * When its skill is enabled in the inspector, a skill turn spawns a defence effect on itself. With
 * the skill disabled, a skill turn fires a normal shot instead.
 */
using JALLEVIO.StickmanArcher.Battle;
using JALLEVIO.StickmanArcher.Battle.Projectile;
using JALLEVIO.StickmanArcher.Effect;
using JALLEVIO.StickmanArcher.Pool;
using UnityEngine;

namespace JALLEVIO.StickmanArcher.Model.Character.NpcGame
{
    public class ChitauriThuong : NPC
    {
        [SerializeField] private bool canActiveSkill;
        [SerializeField] private Projectile projectileNormal;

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
                // The effect spawns only if the NPC is still alive after the base skill call.
                if (IsDead == false)
                {
                    EffectDefense effect = EffectBattle.GetEffectDefense();
                    // The effect is bound to this NPC, with 3 passed as its second argument.
                    effect.Init(this, 3);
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
            // The pool is created on first use, keyed by the prefab name but loaded from the
            // base-name resource path.
            if (PoolManager.Pools.ContainsKey(prjName) == false)
            {
                //Init new projectile:
                PoolManager.InitPool(prjName, "Projectile/" + npcInfo.Base_Name);
            }
            GameObject prjGO = PoolManager.Get(prjName);
            Projectile _projectile = prjGO.GetComponent<Projectile>();
            _projectile.ResetProperty();
            _projectile.InitProjectile(shootPosition.position, this, npcInfo.Attack);

            return _projectile;
        }
    }
}
