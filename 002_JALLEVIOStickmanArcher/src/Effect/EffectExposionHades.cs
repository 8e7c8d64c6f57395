/*
 * Plays an explosion at a world position and destroys the object when the particles finish,
 * instead of returning it to a pool. The wait runs through BetterCoroutines.Start with this
 * gameObject passed in.
 */
using Archon.SwissArmyLib.Coroutines;
using Archon.SwissArmyLib.Utils;
using System.Collections;
using UnityEngine;

namespace JALLEVIO.StickmanArcher.Effect
{
    public class EffectExposionHades : MonoBehaviour
    {
        [SerializeField, Sirenix.OdinInspector.Required]
        private ParticleSystem particle;

        // Play effect explosion by position
        public void Play(Vector3 position)
        {
            transform.position = position;
            particle.Play();

            BetterCoroutines.Start(WaitForComplete(), gameObject, UpdateLoop.Update);
        }

        private IEnumerator WaitForComplete()
        {
            // Wait for complete effect
            while (particle.isPlaying)
            {
                yield return BetterCoroutines.WaitForEndOfFrame;
            }

            // Destroy rather than DeSpwan: each object is used up by one Play.
            Destroy(gameObject);
        }
    }
}
