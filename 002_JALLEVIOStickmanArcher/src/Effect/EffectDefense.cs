/*
 * Puts a timed shield sprite with a collider on a character. Init parents it, picks a local offset
 * and scale by whether the character is a boss NPC, sets the layer for the character's side and
 * enables the collider. A DOTween float tween from 0 to 1 over time acts as the timer. On
 * completion Dispose clears the character and disables the collider, a closing punch and fade
 * play, and the object despawns. OnDisable also runs Dispose, so a pooled object comes back with
 * its collider off.
 */
using static JALLEVIO.StickmanArcher.Data.Constant;
using JALLEVIO.StickmanArcher.Manager;
using JALLEVIO.StickmanArcher.Model.Character;
using JALLEVIO.StickmanArcher.Pool;
using DG.Tweening;
using UnityEngine;

namespace JALLEVIO.StickmanArcher.Effect
{
    public class EffectDefense : MonoBehaviour
    {
        [SerializeField, Sirenix.OdinInspector.Required]
        private SpriteRenderer spriteRenderer;
        [SerializeField, Sirenix.OdinInspector.Required]
        private Collider2D collider2D;

        [SerializeField]
        private Color colorActive;
        [SerializeField]
        private Color colorInActive;
        /// <summary>
        /// Scale for non-boss characters and characters missing from DataManager.BaseNPC; zero by
        /// default, which gives such shields zero size.
        /// </summary>
        [SerializeField]
        private Vector3 originScale = Vector3.zero;

        /// <summary>
        /// Character carrying this shield; null before Init and after Dispose.
        /// </summary>
        private Character cachedCharacter;
        public Character CachedCharacter
        {
            get
            {
                return cachedCharacter;
            }
        }

        // OnDisable is called when the behaviour becomes disabled or inactive.
        private void OnDisable()
        {
            Dispose();
        }

        public void Init(Character character, float time)
        {
            // Null or dead characters get no shield, and the object goes back to the pool at once.
            if (character == null || character.IsDead)
            {
                Despawn();
                return;
            }

            cachedCharacter = character;
            this.transform.SetParent(character.transform);

            Vector3 vectorScale = Vector3.one;
            // Characters not found in DataManager.BaseNPC take the same offset and scale as
            // ordinary NPCs.
            if (DataManager.BaseNPC.ContainsKey(character.Base_Character.Name))
            {
                Data.Base.BaseNpc baseNpc = DataManager.BaseNPC[character.Base_Character.Name];
                if (baseNpc.Type == NpcType.Boss)
                {
                    // The boss named "hades" gets a higher offset than other bosses. Both use
                    // scale (-2, 2, 2), where the negative X mirrors the sprite.
                    if (character.Base_Character.Name == "hades")
                    {
                        this.transform.localPosition = new Vector3(-1.8f, 4.8f, 0f);
                        vectorScale = new Vector3(-2f, 2f, 2f);
                    }
                    else
                    {
                        this.transform.localPosition = new Vector3(-2f, 3, 0);
                        vectorScale = new Vector3(-2f, 2f, 2f);
                    }
                }
                else
                {
                    this.transform.localPosition = new Vector3(-1f, 1.5f, 0);
                    vectorScale = originScale;
                }
            }
            else
            {
                this.transform.localPosition = new Vector3(-1f, 1.5f, 0);
                vectorScale = originScale;
            }
            // Layer is chosen by the owner's side, so the collider sits on that side's physics
            // layer.
            var layer = character.LeftSide ? "left_side" : "right_side";
            this.gameObject.layer = LayerMask.NameToLayer(layer);

            collider2D.enabled = true;
            // Starts at colorInActive; the DOFade below then tweens its alpha to 1 over half a
            // second.
            spriteRenderer.color = colorInActive;
            this.transform.localScale = vectorScale;

            float timeAnimation = .5f;

            // DOPunchScale shakes scale around vectorScale and settles back on it; the fade starts
            // together with it.
            this.transform.DOPunchScale(vectorScale, timeAnimation).SetEase(Ease.Linear).OnStart(() =>
            {
                spriteRenderer.DOFade(1, timeAnimation);
            });

            var checkTemp = 0f;
            // Tweening a local float from 0 to 1 over time serves only as a timer; its OnComplete
            // ends the shield.
            DOTween.To(() => checkTemp, x => checkTemp = x, 1, time).OnComplete(() =>
            {
                // Dispose runs first, so the collider is off and CachedCharacter null during the
                // closing animation.
                Dispose();
                this.transform.DOPunchScale(vectorScale, timeAnimation).SetEase(Ease.Linear).OnStart(() =>
                {
                    spriteRenderer.DOFade(0, timeAnimation);
                }).OnComplete(() =>
                {
                    Despawn();
                });
            });
        }

        private void Dispose()
        {
            cachedCharacter = null;
            if (spriteRenderer != null)
            {
                // Color returns to colorActive both when the timer ends and on OnDisable.
                spriteRenderer.color = colorActive;
            }
            collider2D.enabled = false;
        }

        // Despawn this object pool.
        public void Despawn()
        {
            this.GetComponent<PoolItems>().DeSpwan();
        }
    }
}
