/*
 * Popup that plays a one-shot Spine animation, then runs the callback given to Show and hides
 * itself. Show activates it and moves it to the last sibling so it draws over the others under its
 * parent. When the animation completes, the callback runs before the object is deactivated.
 */
using System;
using JALLEVIO.StickmanArcher.Manager;
using Spine.Unity;
using UnityEngine;

namespace JALLEVIO.StickmanArcher.Manager
{
    public class PopupDangerBoss : MonoBehaviour
    {
        [SerializeField] private SkeletonGraphic actorSpine;

        private Action completeAnimation;
        /// <summary>
        /// Clearing the callback on disable means a popup hidden some other way carries no stale
        /// callback into its next completion.
        /// </summary>
        private void OnDisable()
        {
            this.completeAnimation = null;
        }

        public void Show(Action onCompleteAnimation)
        {
            gameObject.SetActive(true);
            transform.SetAsLastSibling();
            // Removed before it is added, so repeated Show calls keep a single handler.
            actorSpine.AnimationState.Complete -= AnimationState_Complete;
            actorSpine.AnimationState.Complete += AnimationState_Complete;
            this.completeAnimation = onCompleteAnimation;
            this.actorSpine.AnimationState.SetAnimation(0,"animation", false);
        }

        private void AnimationState_Complete(Spine.TrackEntry trackEntry)
        {
            completeAnimation?.Invoke();
            gameObject.SetActive(false);
        }
    }
}
