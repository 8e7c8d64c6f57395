namespace Utilities
{
    using DG.Tweening;
    using UnityEngine;

    /// <summary>
    /// Transform extension class
    /// </summary>
    public static class TransformExtension {

        /// <summary>
        /// Checks to see if a tween runs on the transform
        /// </summary>
        public static bool IsTweening(this Transform origin) {
            return DOTween.IsTweening(origin);
        }
    }
}
