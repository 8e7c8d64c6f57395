/*
 * Plays a one-shot death burst at a character's spot and reports start and end through callbacks
 * before returning to the pool. Spawn places and activates the object, runs onStart, starts the
 * particles and launches a coroutine linked to this object that waits for them to stop.
 */
using Archon.SwissArmyLib.Coroutines;
using Archon.SwissArmyLib.Utils;
using JALLEVIO.StickmanArcher.Pool;
using System.Collections;
using UnityEngine;

namespace JALLEVIO.StickmanArcher.Effect
{
    public class EffectDeath : MonoBehaviour
    {
        [SerializeField, Sirenix.OdinInspector.Required]
        private ParticleSystem particle;

        // Spawn Effect
        public void Spawn(Vector3 position, System.Action onStart, System.Action callBack)
        {
            // Lifts the effect 0.3 on Y; a death at (2, 1, 0) shows at (2, 1.3, 0).
            position = new Vector3(position.x, position.y + 0.3f, position.z);
            transform.position = position;
            gameObject.SetActive(true);
            // onStart runs after the object is placed and active but before the particles start;
            // null skips it.
            if (onStart != null)
            {
                onStart();
            }
            particle.Play();

            this.StartBetterCoroutineLinked(WaitForComplete(callBack), UpdateLoop.Update);
        }

        private IEnumerator WaitForComplete(System.Action callBack)
        {
            // Wait for complete effect
            while (particle.isPlaying)
            {
                yield return BetterCoroutines.WaitForEndOfFrame;
            }

            // callBack runs before DeSpwan, while the object is still active; null skips it.
            if (callBack != null)
            {
                callBack();
            }

            this.GetComponent<PoolItems>().DeSpwan();
        }
    }
}
