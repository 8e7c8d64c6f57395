/*
 * Projectile subclass with no overrides; its only own member is a private attackToBoss flag that
 * starts false.
 */
using JALLEVIO.StickmanArcher.Effect;
using JALLEVIO.StickmanArcher.Helper;
using JALLEVIO.StickmanArcher.Manager;
using JALLEVIO.StickmanArcher.Model.Character;
using JALLEVIO.StickmanArcher.Model.Character.HeroGame;
using JALLEVIO.StickmanArcher.Passive;
using DG.Tweening;
using UnityEngine;

namespace JALLEVIO.StickmanArcher.Battle.Projectile.Hero
{
    public class DarthVaderAttackNormal : Projectile
    {
        private bool attackToBoss = false;
    }
}
