/*
 * Fades a Spine character in and out to show a hero purchase and scales its object to fill the
 * camera view. Init starts a one-second fade-in and a separate two-second timer that then calls
 * the caller's callback. HiddenAnimation stops both, fades the character out and deactivates the
 * object when the fade ends. Both tweens are kept in fields so that disabling the object can kill
 * them.
 */
using DG.Tweening;
using Spine.Unity;
using System;
using UnityEngine;
using JALLEVIO.StickmanArcher.Helper;

namespace JALLEVIO.StickmanArcher.UI.BuyHero
{
    public class AnimationBuyHeroSucess : MonoBehaviour
    {
        [SerializeField] private SkeletonAnimation actorSpine;
        [SerializeField] private MeshRenderer render;
        [SerializeField] private Camera camera;

        /// <summary>
        /// Holds whichever fade is running: the fade-in from Init or the fade-out from
        /// HiddenAnimation.
        /// </summary>
        private Tweener tweener;
        private Tweener tweenerTimer;

        /// <summary>
        /// Stops the fade and the timer so no callback touches this object after it is disabled.
        /// </summary>
        private void OnDisable()
        {
            if (tweener != null && DOTween.IsTweening(tweener))
            {
                DOTween.Kill(tweener);
            }
            if (tweenerTimer != null && DOTween.IsTweening(tweenerTimer))
            {
                DOTween.Kill(tweenerTimer);
            }
        }

        private void Start()
        {
            RezieBackgroundBattle(camera);
        }
        public void RezieBackgroundBattle(Camera camera)
        {
            // Orthographic size is half the visible height, and the width follows the screen
            // aspect.
            float cameraHeight = camera.orthographicSize * 2;
            float cameraWidth = cameraHeight / Screen.height * Screen.width;

            float width_sprite = render.bounds.size.x;
            float height_sprite = render.bounds.size.y;
            Vector2 ratio_background = new Vector2(width_sprite / height_sprite, height_sprite / width_sprite);
            Vector3 result_scale = new Vector3(1f, 1f, 1f);
            // The larger of the two ratios is used so the sprite covers the whole view, cropping
            // the other axis. Example: size 5 gives height 10, and a 1920x1080 screen gives width
            // about 17.78. A 10x10 sprite then gets ratios 1.778 and 1, so both axes scale by
            // 1.778.
            if (cameraWidth / width_sprite > cameraHeight / height_sprite)
            {
                result_scale.x = cameraWidth / width_sprite;
                result_scale.y = result_scale.x;
            }
            else
            {
                result_scale.y = cameraHeight / height_sprite;
                result_scale.x = result_scale.y;
            }
            transform.localScale = new Vector3(result_scale.x, result_scale.y);
        }

        public void Init(Action showCardSuccess)
        {
            Color startColor = GameHelper.StringToColor("#FFFFFF00");
            actorSpine.Skeleton.SetColor(startColor);
            float checkTemp = 0f;
            // Tweens a local alpha from 0 to 1 over one second and, on each update, reapplies it
            // with the start color's RGB.
            tweener = DOTween.To(() => checkTemp, (alpha) => { checkTemp = alpha; }, 1f, 1f).OnUpdate(() =>
            {
                Color result = new Color(startColor.r, startColor.g, startColor.b, checkTemp);
                actorSpine.Skeleton.SetColor(result);
            }).SetEase(Ease.InOutQuad);
            
            float start_timer_wait = 0f;
            // A two-second timer that calls showCardSuccess; it has its own reference, so
            // OnDisable kills both.
            tweenerTimer = DOTween.To(() => start_timer_wait, (time) => { start_timer_wait = time; }, 1f, 2f).OnComplete(() =>
              {
                  // When no callback was passed, the timer simply ends.
                  if(showCardSuccess != null)
                  {
                      showCardSuccess();
                  }
              });
            
        }
        /// <summary>
        /// time sets the fade-out length in seconds, 0.5 by default.
        /// </summary>
        public void HiddenAnimation(float time = 0.5f)
        {
            // The fade-in and the timer stop, so neither acts after the hiding starts.
            OnDisable();
            Color startColor = GameHelper.StringToColor("#FFFFFFFF");
            Spine.Unity.SkeletonExtensions.SetColor(actorSpine.Skeleton, startColor);
            float checkTemp = 1.0f;
            tweener = DOTween.To(() => checkTemp, (alpha) => { checkTemp = alpha; }, 0f, time).OnUpdate(() =>
            {
                Color result = new Color(startColor.r, startColor.g, startColor.b, checkTemp);
                actorSpine.Skeleton.SetColor(result);
            }).SetEase(Ease.Linear).OnComplete(() =>
            {
                // Deactivating the object also runs OnDisable on it.
                this.gameObject.SetActive(false);
            });
        }
    }
}
