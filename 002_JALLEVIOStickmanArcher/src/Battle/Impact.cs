/*
 * Plays one pooled hit particle at a given point and returns the object to the pool once the
 * particle stops playing.
 */
using Archon.SwissArmyLib.Coroutines;
using Archon.SwissArmyLib.Utils;

using System.Collections;

using UnityEngine;

namespace JALLEVIO.StickmanArcher.Battle
{
    public class Impact : MonoBehaviour
    {
        #region VARIABLES & PROPERTIES

        [SerializeField]
        private ParticleSystem particle;
        #endregion

        #region METHODS

        #region METHODS PUBLIC

        public void SpawnImpact(Vector3 position)
        {
            transform.position = position;
            particle.Play();
            this.StartBetterCoroutineLinked(CompleteImpact(), UpdateLoop.Update);
        }

        #endregion

        #region METHODS PRIVATE

        /// <summary>
        /// Checks at the end of each frame, so the despawn follows within a frame of the particle
        /// finishing.
        /// </summary>
        private IEnumerator CompleteImpact()
        {
            while (particle.isPlaying)
                yield return BetterCoroutines.WaitForEndOfFrame;

            this.GetComponent<Pool.PoolItems>().DeSpwan();
        }

        #endregion

        #endregion
    }
}
