/*
 * Swaps one sprite renderer between a normal sprite and an error sprite, chosen by a single flag
 * from the caller.
 */
using Sirenix.OdinInspector;
using UnityEngine;

namespace JALLEVIO.StickmanArcher.Battle
{
    public class CircleHandBattle : MonoBehaviour
    {
        #region VARIABLES & PROPERTIES

        [SerializeField, Required]
        private SpriteRenderer spriteRenderer;
        [SerializeField, Required]
        private Sprite spriteNormal;
        [SerializeField, Required]
        private Sprite spriteError;

        #endregion

        #region CONSTRUCTORS


        #endregion

        #region METHODS

        #region METHODS PUBLIC

        /// <summary>
        /// Nothing is enabled or disabled here; true shows the normal sprite and false shows the
        /// error sprite.
        /// </summary>
        public void SetActive(bool isNormal)
        {
            spriteRenderer.sprite = isNormal ? spriteNormal : spriteError;
        }

        #endregion

        #region METHODS PRIVATE

        #endregion

        #endregion
    }
}
