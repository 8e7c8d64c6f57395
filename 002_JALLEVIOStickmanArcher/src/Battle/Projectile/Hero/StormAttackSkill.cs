/*
 * A Projectile subclass holding a prefabsLightingBold prefab that the inspector requires, a
 * skillType, an attackToBoss flag and midleTrajectory, which starts as NaN.
 */
using JALLEVIO.StickmanArcher.Manager;
using Sirenix.OdinInspector;
using UnityEngine;

namespace JALLEVIO.StickmanArcher.Battle.Projectile.Hero
{
    public class StormAttackSkill : Projectile
    {
        [SerializeField, Required] private GameObject prefabsLightingBold;

        private Model.Character.Character.SkillType skillType;
        private bool attackToBoss;
        private float midleTrajectory = float.NaN;
    }
}
