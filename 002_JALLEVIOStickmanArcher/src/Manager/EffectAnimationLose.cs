/*
 * Shows the lose overlay: the panel and label fade in over 0.5 seconds while the label grows from
 * zero. After 2 seconds both fade out over 0.5 seconds, the callback runs and the object
 * deactivates. Deactivation triggers OnDisable, which kills the remaining tweens and restores the
 * starting colours and label scale for the next run.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using DG.Tweening;
using Archon.SwissArmyLib.Coroutines;
using Archon.SwissArmyLib.Utils;
using JALLEVIO.StickmanArcher.Helper;

namespace JALLEVIO.StickmanArcher.Manager
{
    public class EffectAnimationLose : MonoBehaviour
    {
        #region Propertoes
        [SerializeField]
        private Image imagesPanel;

        [SerializeField]
        private Image imagesLabel;
        #endregion

        #region unity-methods
        private void OnDisable()
        {
            // Tweens are killed before the reset below so a running fade or scale cannot overwrite
            // the reset values.
            if(DOTween.IsTweening(imagesPanel))
            {
                DOTween.Kill(imagesPanel);
            }

            if(DOTween.IsTweening(imagesLabel))
            {
                DOTween.Kill(imagesLabel);
            }

            if(DOTween.IsTweening(imagesLabel.transform))
            {
                DOTween.Kill(imagesLabel.transform);
            }
            

            imagesPanel.color = GameHelper.StringToColor("#FFFFFF00");
            imagesLabel.color = GameHelper.StringToColor("#FFFFFF00");
            imagesLabel.transform.localScale = Vector3.zero;


        }
        #endregion

        #region open-methods
        public void SetUpAnimation( System.Action onComplete)
        {
            this.gameObject.SetActive(true);
            // As the last sibling it draws over the other UI under the same parent.
            this.transform.SetAsLastSibling();

            imagesLabel.transform.localScale = Vector3.zero;
            imagesPanel.transform.localScale = Vector3.one;

            imagesPanel.color = GameHelper.StringToColor("#FFFFFF00");
            imagesLabel.color = GameHelper.StringToColor("#FFFFFF00");

            imagesPanel.DOFade(1, 0.5f).SetEase(Ease.Linear);

            imagesLabel.DOFade(1, 0.5f).SetEase(Ease.Linear).OnStart(() =>
            {
                imagesLabel.transform.DOScale(1, 0.5f).SetEase(Ease.Linear);
            });

            // The 2 seconds count from the start of the fade-in, so the label stays fully shown
            // for 1.5 seconds and onComplete runs 2.5 seconds after this call.
            this.StartBetterCoroutineLinked(WaitDelay(2f, onComplete), UpdateLoop.Update);

        }
        #endregion

        #region open-methods
        private IEnumerator WaitDelay(float time, System.Action onComplete)
        {
            yield return BetterCoroutines.WaitForSeconds(time);

            imagesPanel.DOFade(0, 0.5f).SetEase(Ease.Linear);

            imagesLabel.DOFade(0, 0.5f).SetEase(Ease.Linear);

            yield return BetterCoroutines.WaitForSeconds(0.5f);

            onComplete?.Invoke();

            this.gameObject.SetActive(false);
        }
        #endregion
    }

   
}
