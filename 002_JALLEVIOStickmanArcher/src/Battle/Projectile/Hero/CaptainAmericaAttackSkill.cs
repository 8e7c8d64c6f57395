/*
 * Projectile subclass with no overrides; it declares a movingBack flag and an attackToBoss flag,
 * both starting false, and a percentBuffHp float.
 */
using JALLEVIO.StickmanArcher.Effect;
using JALLEVIO.StickmanArcher.Helper;
using JALLEVIO.StickmanArcher.Manager;
using JALLEVIO.StickmanArcher.Model.Character;
using JALLEVIO.StickmanArcher.Model.Character.HeroGame;
using JALLEVIO.StickmanArcher.Passive;
using JALLEVIO.StickmanArcher.Pool;
using JALLEVIO.StickmanArcher.UI;
using DG.Tweening;
using Spine;
using Spine.Unity;
using UnityEngine;

namespace JALLEVIO.StickmanArcher.Battle.Projectile.Hero
{
    public class CaptainAmericaAttackSkill : Projectile
    {
        private bool movingBack = false;
        private float percentBuffHp;
        private bool attackToBoss = false;
    }
}
