/*
 * Plays a pooled explosion at two sizes, half for ground hits and full for obstacles, and despawns
 * when the particles stop. Both entry points set scale on the root and its direct children, start
 * the particle system, and start the same wait coroutine linked to this object.
 */
using Archon.SwissArmyLib.Coroutines;
using Archon.SwissArmyLib.Utils;
using JALLEVIO.StickmanArcher.Pool;
using System.Collections;
using UnityEngine;

namespace JALLEVIO.StickmanArcher.Effect
{
    public class EffectExplosionGroundMap : MonoBehaviour
    {
        [SerializeField]
        private ParticleSystem particleSystem;

        public void PlayGround()
        {
            // Scales are assigned, not multiplied, so a previous use is overwritten. A child ends
            // at 0.5 × 0.5 = 0.25 relative to the root's parent.
            transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
            for (int i = 0; i < transform.childCount; i++)
            {
                transform.GetChild(i).localScale = new Vector3(0.5f, 0.5f, 0.5f);
            }
            particleSystem.Play();
            this.StartBetterCoroutineLinked(WaitForComplete(), UpdateLoop.Update);
        }

        public void PlayObstacle()
        {
            // Resets root and children to 1, undoing a ground play on the same pooled object.
            transform.localScale = new Vector3(1f, 1f, 1f);
            for (int i = 0; i < transform.childCount; i++)
            {
                transform.GetChild(i).localScale = new Vector3(1f, 1f, 1f);
            }
            particleSystem.Play();
            this.StartBetterCoroutineLinked(WaitForComplete(), UpdateLoop.Update);
        }

        private IEnumerator WaitForComplete()
        {
            while (particleSystem.isPlaying)
            {
                yield return BetterCoroutines.WaitForEndOfFrame;
            }
            // Returns to the pool once the particle system reports it has stopped.
            this.GetComponent<PoolItems>().DeSpwan();
        }
    }
}
