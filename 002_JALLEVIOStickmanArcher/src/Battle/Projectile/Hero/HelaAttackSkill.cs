/*
 * A Projectile subclass adding private skillType and attackToBoss fields, plus midleTrajectory,
 * which starts as float.NaN.
 */
using JALLEVIO.StickmanArcher.Manager;
using Sirenix.OdinInspector;
using UnityEngine;


namespace JALLEVIO.StickmanArcher.Battle.Projectile.Hero
{
    public class HelaAttackSkill : Projectile
    {
        private Model.Character.Character.SkillType skillType;
        private bool attackToBoss;
        private float midleTrajectory = float.NaN;
    }
}
