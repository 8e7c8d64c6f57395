/*
 * Extends Hero with a read-only ForceVector property backed by a private field, plus a required
 * second weapon icon renderer and two required weapon skill sprites set in the Inspector.
 */
using Sirenix.OdinInspector;
using UnityEngine;

namespace JALLEVIO.StickmanArcher.Model.Character.HeroGame
{
    public class DeadPool : Hero
    {
        #region cache

        private Vector3 forceVector;
        public Vector3 ForceVector
        {
            get
            {
                return forceVector;
            }
        }
        #endregion

        [SerializeField, Required]
        private SpriteRenderer iconWeapon_2;
        [SerializeField, Required]
        private Sprite spriteWeaponSkill_1;
        [SerializeField, Required]
        private Sprite spriteWeaponSkill_2;
    }
}
