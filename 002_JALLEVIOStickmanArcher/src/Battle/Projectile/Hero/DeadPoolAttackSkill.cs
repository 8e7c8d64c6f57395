/*
 * Projectile subclass with no overrides; it declares a Character.SkillType skillType and a private
 * attackToBoss flag that starts false.
 */
using JALLEVIO.StickmanArcher.Helper;
using JALLEVIO.StickmanArcher.Manager;
using JALLEVIO.StickmanArcher.Model.Character;
using JALLEVIO.StickmanArcher.Model.Character.HeroGame;
using JALLEVIO.StickmanArcher.Model.Character.NpcGame;
using JALLEVIO.StickmanArcher.Pool;
using DG.Tweening;
using UnityEngine;

namespace JALLEVIO.StickmanArcher.Battle.Projectile.Hero
{
    public class DeadPoolAttackSkill : Projectile
    {
        Character.SkillType skillType;
        private bool attackToBoss = false;
    }
}
