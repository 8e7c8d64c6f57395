/*
 * Plays an upgrade animation once and destroys the object after the length of the Animator's
 * current state on layer 0. SetEffect starts that wait as a coroutine linked to this object.
 */
using Archon.SwissArmyLib.Coroutines;
using Archon.SwissArmyLib.Utils;
using System.Collections;
using UnityEngine;

namespace JALLEVIO.StickmanArcher.Effect
{
    public class EffectUpgradeHero : MonoBehaviour
    {
        [SerializeField]
        private Animator animator;

        public void SetEffect()
        {
            this.StartBetterCoroutineLinked(WaitToEndAnimation(), UpdateLoop.Update);
        }

        private IEnumerator WaitToEndAnimation()
        {
            // Length is read when the coroutine first runs, so the state active at that moment
            // sets the delay.
            yield return BetterCoroutines.WaitForSeconds(animator.GetCurrentAnimatorStateInfo(0).length);
            Destroy(gameObject);
        }
    }
}
