/*
 * Covers a character with a timed ice sprite and watches the character each frame to end early.
 * Init parents and sizes the sprite by boss type, fades it in, and stores a DOTween timer tween in
 * tweener. The tween's OnUpdate ends early if the character is gone or dead, calling
 * ResumeCharacter on a dead one. Both that branch and normal completion call HiddenEffect, which
 * clears state, plays a closing punch and fade, then despawns. OnDisable clears state and kills
 * the timer if it is still running.
 */
using static JALLEVIO.StickmanArcher.Data.Constant;
using JALLEVIO.StickmanArcher.Manager;
using JALLEVIO.StickmanArcher.Model.Character;
using JALLEVIO.StickmanArcher.Pool;
using DG.Tweening;
using UnityEngine;

namespace JALLEVIO.StickmanArcher.Effect
{
    public class EffectIceCold : MonoBehaviour
    {
        [SerializeField, Sirenix.OdinInspector.Required]
        private SpriteRenderer spriteRenderer;

        [SerializeField]
        private Color colorActive;
        [SerializeField]
        private Color colorInActive;
        [SerializeField]
        private Vector3 originScale = Vector3.zero;

        /// <summary>
        /// Character under the ice; null before Init and after Dispose.
        /// </summary>
        private Character cachedCharacter;
        public Character CachedCharacter
        {
            get
            {
                return cachedCharacter;
            }
        }
        /// <summary>
        /// The timer tween from Init, kept so OnUpdate can kill it and OnDisable can stop it.
        /// </summary>
        private Tweener tweener;

        // OnDisable is called when the behaviour becomes disabled or inactive.
        private void OnDisable()
        {
            Dispose();
            // Kills the tween only while it runs; tweener is cleared either way, so a later Init
            // starts clean.
            if (tweener != null && DOTween.IsTweening(tweener))
            {
                DOTween.Kill(tweener);
            }
            tweener = null;
        }

        public void Init(Character character, float time)
        {
            // Null or dead characters get no ice, and the object goes back to the pool at once.
            if (character == null || character.IsDead)
            {
                Despawn();
                return;
            }

            cachedCharacter = character;

            Vector3 vecSale = Vector3.one;
            this.transform.SetParent(character.transform);
            if (DataManager.BaseNPC.ContainsKey(character.Base_Character.Name))
            {
                Data.Base.BaseNpc baseNpc = DataManager.BaseNPC[character.Base_Character.Name];
                if (baseNpc.Type == NpcType.Boss)
                {
                    // The boss named "hades" gets 3× scale at height 4.8; other bosses get 2.5× at
                    // 3; everyone else gets originScale at 1.8.
                    if (character.Base_Character.Name == "hades")
                    {
                        this.transform.localPosition = new Vector3(0f, 4.8f, 0f);
                        vecSale = new Vector3(3f, 3f, 3f);
                    }
                    else
                    {
                        this.transform.localPosition = new Vector3(0f, 3f, 0);
                        vecSale = new Vector3(2.5f, 2.5f, 2.5f);
                    }
                }
                else
                {
                    this.transform.localPosition = new Vector3(0f, 1.8f, 0);
                    vecSale = originScale;
                }
            }
            else
            {
                this.transform.localPosition = new Vector3(0f, 1.8f, 0);
                vecSale = originScale;
            }

            spriteRenderer.color = colorInActive;
            this.transform.localScale = vecSale;

            float timeAnimation = .5f;
            this.transform.DOPunchScale(vecSale, timeAnimation).SetEase(Ease.Linear).OnStart(() =>
            {
                spriteRenderer.DOFade(1, timeAnimation);
            });

            var checkTemp = 0f;
            // Local to this Init, so the early-end branch runs at most once for this tween.
            bool character_die = false;
            tweener = DOTween.To(() => checkTemp, x => checkTemp = x, 1, time).OnComplete(() =>
            {
                HiddenEffect(timeAnimation);
            }).OnUpdate(() =>
            {
                // Ends early when the stored character was cleared or has just died;
                // ResumeCharacter is called only while a character is still held.
                if(cachedCharacter == null || (cachedCharacter.IsDead && !character_die))
                {
                    if(cachedCharacter != null)
                    {
                        cachedCharacter.ResumeCharacter();
                    }
                    character_die = true;
                    // Killing the timer keeps its OnComplete from firing, so HiddenEffect runs
                    // only once, from this branch.
                    tweener.Kill();
                    HiddenEffect(timeAnimation);
                }
            });
        }

        private void HiddenEffect(float timeAnimation)
        {
            Dispose();
            // The punch vector is originScale for every character; the punch settles back on the
            // current scale, so a boss-sized sprite keeps its size while it fades.
            this.transform.DOPunchScale(originScale, timeAnimation).SetEase(Ease.Linear).OnStart(() =>
            {
                spriteRenderer.DOFade(0, timeAnimation);
            }).OnComplete(() =>
            {
                Despawn();
            });
        }

        private void Dispose()
        {
            cachedCharacter = null;
            // Resets to colorActive whenever the effect ends or the object is disabled.
            spriteRenderer.color = colorActive;
        }

        // Despawn this object pool.
        public void Despawn()
        {
            this.GetComponent<PoolItems>().DeSpwan();
        }
    }
}
