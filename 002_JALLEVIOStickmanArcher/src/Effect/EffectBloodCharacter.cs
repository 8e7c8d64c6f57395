/*
 * Plays a pooled blood splash on a hit character, mirrored for its side, and returns the object to
 * the pool once the particles stop. Setup flips the children, starts the particle system and
 * starts a coroutine linked to this object that polls until playback ends.
 */
using Archon.SwissArmyLib.Coroutines;
using Archon.SwissArmyLib.Utils;
using JALLEVIO.StickmanArcher.Pool;
using System.Collections;
using UnityEngine;

namespace JALLEVIO.StickmanArcher.Effect
{
    public class EffectBloodCharacter : MonoBehaviour
    {
        [SerializeField]
        private Animator animator;
        [SerializeField]
        private ParticleSystem effect_blood;

        // Setup effect hit character
        public void Setup(bool isLeftSide, Vector3 position)
        {
            // Only direct children of the particle system are flipped: X scale -1 for the left
            // side and 1 otherwise. The reset matters because a pooled object keeps the scale from
            // its last side.
            for (int i = 0; i < effect_blood.transform.childCount; i++)
            {
                if (isLeftSide)
                {
                    effect_blood.transform.GetChild(i).transform.localScale = new Vector3(-1, 1, 1);
                }
                else
                {
                    effect_blood.transform.GetChild(i).transform.localScale = new Vector3(1, 1, 1);
                }
            }

            effect_blood.Play();
            this.StartBetterCoroutineLinked(WaitForCompleteEffect(), UpdateLoop.Update);
        }

        private IEnumerator WaitForCompleteAnimator()
        {
            yield return BetterCoroutines.WaitForSeconds(animator.GetCurrentAnimatorStateInfo(0).length);
            this.GetComponent<PoolItems>().DeSpwan();
        }

        private IEnumerator WaitForCompleteEffect()
        {
            // Polled once per frame. A looping system never stops by itself, so despawn only
            // happens for a non-looping one or after Stop.
            while (effect_blood.isPlaying)
            {
                yield return null;
            }
            this.GetComponent<PoolItems>().DeSpwan();
            yield break;
        }
    }
}
