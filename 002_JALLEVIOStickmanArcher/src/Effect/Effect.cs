/*
 * Plays a particle effect and, once the particles stop, returns its object to the pool or destroys
 * it. Playback either starts itself on enable, when the system plays on awake, or is started by
 * Play. In both cases one coroutine polls the particle system once per frame until it is no longer
 * playing.
 */
using System.Collections;
using System.Collections.Generic;
using Archon.SwissArmyLib.Coroutines;
using Archon.SwissArmyLib.Utils;
using JALLEVIO.StickmanArcher.Pool;
using Sirenix.OdinInspector;
using Spine.Unity;
using TMPro;
using UnityEngine;

namespace JALLEVIO.StickmanArcher.Effect
{
    public class Effect : MonoBehaviour
    {
        [SerializeField]
        [Required]
        private ParticleSystem particle;

        private void OnEnable()
        {
            // Only effects that play on awake start their watcher here; the others start it in
            // Play.
            if (particle.main.playOnAwake)
                this.StartBetterCoroutineLinked(WaitForComplete(), UpdateLoop.Update);
        }

        public void Play()
        {
            particle.Play();
            this.StartBetterCoroutineLinked(WaitForComplete(), UpdateLoop.Update);
        }

        private IEnumerator WaitForComplete()
        {
            // Checked once per frame, so cleanup happens in the first frame after isPlaying turns
            // false.
            while (particle.isPlaying)
            {
                yield return BetterCoroutines.WaitForEndOfFrame;
            }

            // Pooled effects are despawned for reuse; effects without PoolItems are destroyed.
            PoolItems poolItem = GetComponent<PoolItems>();
            if (poolItem != null)
            {
                poolItem.DeSpwan();
            }
            else
            {
                Destroy(gameObject);
            }
        }
    }
}
