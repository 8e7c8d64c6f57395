/*
 * Plays a particle effect attached to a character and returns the effect to its pool once the
 * particles stop. Play parents the effect to the character at local zero, starts the particles,
 * then starts a coroutine that checks isPlaying at each frame end. When isPlaying turns false, the
 * coroutine calls DeSpwan on the PoolItems component. Disabling the component clears the stored
 * character.
 */
using Archon.SwissArmyLib.Coroutines;
using Archon.SwissArmyLib.Utils;
using JALLEVIO.StickmanArcher.Model.Character;
using JALLEVIO.StickmanArcher.Pool;
using Sirenix.OdinInspector;
using System.Collections;
using UnityEngine;

namespace JALLEVIO.StickmanArcher.Effect
{
    public class EffectUseItemBuff : MonoBehaviour
    {
        [SerializeField, Required]
        ParticleSystem particleSystem;
        Character cachedCharacter;

        void OnDisable()
        {
            Dispose();
        }

        public void Play(Character character)
        {
            cachedCharacter = character;
            transform.SetParent(character.transform);
            transform.localPosition = Vector3.zero;
            particleSystem.Play();
            this.StartBetterCoroutineLinked(WaitForComplete(), UpdateLoop.Update);
        }

        IEnumerator WaitForComplete()
        {
            while (particleSystem.isPlaying)
            {
                yield return BetterCoroutines.WaitForEndOfFrame;
            }
            GetComponent<PoolItems>().DeSpwan();
        }


        void Dispose()
        {
            cachedCharacter = null;
        }
    }
}
