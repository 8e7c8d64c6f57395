/*
 * Plays a spawn-in particle effect for a character at a local position under a given parent, then
 * runs a completion callback and returns to the pool. Play stores the character, reparents, starts
 * the particles and a coroutine linked to this object that waits for them to stop. OnDisable
 * clears the stored character, so a pooled object carries none.
 */
using Archon.SwissArmyLib.Coroutines;
using Archon.SwissArmyLib.Utils;
using JALLEVIO.StickmanArcher.Model.Character;
using JALLEVIO.StickmanArcher.Pool;
using System.Collections;
using UnityEngine;

namespace JALLEVIO.StickmanArcher.Effect
{
    public class EffectShowNpc : MonoBehaviour
    {
        // Effect
        [SerializeField, Sirenix.OdinInspector.Required]
        private ParticleSystem particle;

        /// <summary>
        /// Character passed to Play; readable through CachedCharacter until the object is disabled.
        /// </summary>
        private Character cachedCharacter;
        public Character CachedCharacter
        {
            get
            {
                return cachedCharacter;
            }
        }

        // ID routine of effect.
        private int idRoutine = -1;

        // OnDisable is called when the behaviour becomes disabled or inactive.
        private void OnDisable()
        {
            Dispose();
        }

        // Play effect at local position under parent
        public void Play(Character character, Transform parentTransform, Vector3 position, System.Action callBackComplete)
        {
            cachedCharacter = character;
            this.transform.SetParent(parentTransform);
            // Set as localPosition, so position is an offset from parentTransform, not a world
            // point.
            this.transform.localPosition = position;
            particle.Play();

            this.StartBetterCoroutineLinked(WaitForComplete(callBackComplete), UpdateLoop.Update);
        }

        private IEnumerator WaitForComplete(System.Action callBack)
        {
            // Wait for complete effect
            while (particle.isPlaying)
            {
                yield return BetterCoroutines.WaitForEndOfFrame;
            }

            // The callback runs before DeSpwan; null skips it.
            if (callBack != null)
            {
                callBack();
            }

            this.GetComponent<PoolItems>().DeSpwan();
        }

        private void Dispose()
        {
            cachedCharacter = null;
        }
    }
}
