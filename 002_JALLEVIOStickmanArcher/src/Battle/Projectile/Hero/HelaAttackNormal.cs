/*
 * A Projectile subclass that inherits all behaviour and adds a private attackToBoss flag.
 */
using UnityEngine;

namespace JALLEVIO.StickmanArcher.Battle.Projectile.Hero
{
    public class HelaAttackNormal : Projectile
    {
        private bool attackToBoss;
    }
}
