/*
 * Shows a one-shot Spine head-shot animation at a position and scale, then returns itself to the
 * pool when the animation completes. ExcuteEffect subscribes to the Complete event, and the
 * handler unsubscribes and despawns.
 */
using JALLEVIO.StickmanArcher.Pool;
using Spine;
using Spine.Unity;
using UnityEngine;

namespace JALLEVIO.StickmanArcher.Effect
{
    public class EffectHeadShot : MonoBehaviour
    {
        [SerializeField]
        private SkeletonAnimation actorSpine;

        public void OnDisable()
        {
            this.transform.localScale = Vector3.one;
        }

        public void ExcuteEffect(Vector3 position, float scale)
        {
            transform.position = position;
            // Uniform scale, so scale 1.5 gives (1.5, 1.5, 1.5); OnDisable resets it to one for
            // the next use.
            transform.localScale = Vector3.one * scale;
            actorSpine.AnimationState.SetAnimation(0, "animation", false);
            actorSpine.AnimationState.Complete += AnimationStateSpine_Complete;
        }

        private void AnimationStateSpine_Complete(Spine.TrackEntry trackEntry)
        {
            // Unsubscribing first keeps handlers from piling up on reuse, since each ExcuteEffect
            // adds one.
            actorSpine.AnimationState.Complete -= AnimationStateSpine_Complete;
            this.GetComponent<PoolItems>().DeSpwan();
        }
    }
}
