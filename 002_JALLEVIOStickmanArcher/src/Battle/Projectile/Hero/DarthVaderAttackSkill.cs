/*
 * Projectile subclass with no overrides; it declares a Character.SkillType skillType, an
 * attackToBoss flag that starts false and a cachedAttackBody that starts null.
 */
using JALLEVIO.StickmanArcher.Effect;
using JALLEVIO.StickmanArcher.Helper;
using JALLEVIO.StickmanArcher.Manager;
using JALLEVIO.StickmanArcher.Model.Character;
using JALLEVIO.StickmanArcher.Model.Character.HeroGame;
using JALLEVIO.StickmanArcher.Pool;
using DG.Tweening;
using UnityEngine;

namespace JALLEVIO.StickmanArcher.Battle.Projectile.Hero
{
    public class DarthVaderAttackSkill : Projectile
    {
        Character.SkillType skillType;
        private bool attackToBoss = false;
        AttackBodyCollider cachedAttackBody = null;
    }
}
