/*
 * Deals damage over time to one character and puts this pooled effect back when it is done.
 * ReceiveBurnDamage starts a looping DOTween timer that hits the character at the end of each loop
 * and plays the particle. It despawns through PoolItems when the loops finish or the character
 * dies. OnDisable then kills the tween and stops the particle, so a reused instance starts clean.
 */
using DG.Tweening;
using UnityEngine;
using JALLEVIO.StickmanArcher.Pool;

namespace JALLEVIO.StickmanArcher.Model.Character
{
    public class CharacterBurnDamage : MonoBehaviour
    {
        [SerializeField]
        private ParticleSystem particle;

        private Tweener tweener;
        private void OnDisable()
        {
            if (tweener != null && tweener.IsPlaying())
            {
                tweener.Kill();
            }
            particle.Stop();
            tweener = null;
        }

        public void ReceiveBurnDamage(Character character, float timeWaitReceive, int counterCalculate, float damageBurn)
        {
            bool isCharacterDie = false;

            float _time = 0;
            float maxtime = 1;
            // The tween only counts from 0 to 1 in each loop: timeWaitReceive 0.5 with
            // counterCalculate 4 gives four hits half a second apart.
            tweener = DOTween.To(() => _time, x => _time = x, maxtime, timeWaitReceive)
            .SetLoops(counterCalculate).OnStepComplete(() =>
            {
                if (character != null && !character.IsDead && character.IsInitialized)
                {
                    character.ReceiveDamage(damageBurn, null);
                }
            }).OnUpdate(() =>
             {
                 if (character.IsDead && !isCharacterDie)
                 {
                     isCharacterDie = true;
                     this.GetComponent<PoolItems>().DeSpwan();
                 }
             }).OnComplete(() =>
             {
                 this.GetComponent<PoolItems>().DeSpwan();
             });
            particle.Play();
        }
    }
}
