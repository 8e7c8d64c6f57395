/*
 * Hero subclass whose only members are two required weapon skill sprite fields set in the
 * Inspector.
 */
using Sirenix.OdinInspector;
using UnityEngine;

namespace JALLEVIO.StickmanArcher.Model.Character.HeroGame
{
    public class Thor : Hero
    {
        [SerializeField, Required]
        private Sprite spriteWeaponSkill_1;
        [SerializeField, Required]
        private Sprite sprireWeaponSkilL_2;
    }
}
