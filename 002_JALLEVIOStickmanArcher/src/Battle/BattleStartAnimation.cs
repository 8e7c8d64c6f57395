/*
 * Plays the battle intro banner: it slides in from the left, shows the current map name, waits one
 * second, fires the caller's callback and slides out to the right. ShowTextBattle starts the
 * chain, and its tween completion calls LoadTextStartBattle. That method's coroutine then calls
 * Hide. The banner's own RectTransform and Image are fetched on each call, while canvasParent
 * supplies the width used to place it off screen.
 */
using System;
using System.Collections;
using TMPro;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Archon.SwissArmyLib.Coroutines;
using Archon.SwissArmyLib.Utils;
using JALLEVIO.StickmanArcher.Data;
using JALLEVIO.StickmanArcher.Helper;

namespace JALLEVIO.StickmanArcher.Battle
{
    public class BattleStartAnimation : MonoBehaviour
    {
        #region Properties
        [SerializeField]
        private RectTransform canvasParent;
        [SerializeField]
        private TextMeshProUGUI labelText;
        #endregion

        #region unity-methods
        private void OnEnable()
        {
            labelText.text = string.Empty;
        }

        public void OnDisable()
        {
            this.labelText.text = string.Empty;
            this.StopAllCoroutines();
        }

        #endregion

        #region open-methods

        public void ShowTextBattle(System.Action onComplete)
        {
            var originRect = GetComponent<RectTransform>();

            // Half the canvas plus the part of the banner left of its pivot puts it just off
            // screen. For example, a 1080 canvas and a 600 wide banner with pivot 0.5 give 540 +
            // 300 = 840, so it starts at x = -840.
            var width = canvasParent.rect.width / 2f + originRect.rect.width * originRect.pivot.x;
            var height = canvasParent.rect.height / 2f + originRect.rect.height * originRect.pivot.y;

            var origin = new Vector3(-width, 0, 0);
            originRect.anchoredPosition3D = origin;

            var originImage = GetComponent<Image>();
            // Starts transparent and at double size; the OnStart tweens bring it to full alpha and
            // scale 1 while it slides to the centre.
            originImage.color = new Color(1, 1, 1, 0);
            originRect.localScale = new Vector3(2f, 2f, 1f);

            originRect.gameObject.SetActive(true);

            originRect.DOAnchorPos3D(Vector3.zero, 0.4f).SetEase(Ease.InOutBack).OnStart(() =>
            {
                originRect.DOScale(Vector3.one, 0.3f).SetDelay(0.1f).SetEase(Ease.OutBack);
                originImage.DOFade(1f, 0.2f).SetDelay(0.05f).SetEase(Ease.Linear);
            }).OnComplete(() =>
                {
                    LoadTextStartBattle(onComplete);
                });
        }

        public void Hide(System.Action onComplete)
        {
            var originRect = GetComponent<RectTransform>();

            var width = canvasParent.rect.width / 2f + originRect.rect.width * originRect.pivot.x;
            var height = canvasParent.rect.height / 2f + originRect.rect.height * originRect.pivot.y;

            var origin = new Vector3(0, 0, 0);
            originRect.anchoredPosition3D = origin;

            var originImage = GetComponent<Image>();

            originRect.gameObject.SetActive(true);

            // Mirrors ShowTextBattle: moves from the centre to the same offset on the right,
            // growing back to double size and fading out.
            originRect.DOAnchorPos3D(new Vector3(width, 0, 0), 0.4f).SetEase(Ease.InOutBack).OnStart(() =>
            {
                originRect.DOScale(new Vector3(2f,2f,1f), 0.3f).SetDelay(0.1f).SetEase(Ease.OutBack);
                originImage.DOFade(0f, 0.2f).SetDelay(0.05f).SetEase(Ease.Linear);
            }).OnComplete(() =>
            {
                // The callback runs before the banner is deactivated.
                onComplete?.Invoke();
                originRect.gameObject.SetActive(false);
            });
        }

        #endregion

        #region Behavior-method

        private void LoadTextStartBattle(System.Action onComplete)
        {
           this.labelText.text = string.Empty;
           this.labelText.transform.localScale = Vector3.one;

           // Requires Player.Instance, so the intro assumes a player exists.
           this.labelText.text = GameHelper.GetMapName(Player.Instance.IndexCurrentMap);
          
           this.StartBetterCoroutineLinked(WaitForAction(1f, onComplete), UpdateLoop.Update);

        }

        private IEnumerator WaitForAction(float time, Action onComplete)
        {
            // onComplete fires as the exit starts, so the caller proceeds while the banner is
            // still sliding out. Hide gets null, so onComplete runs once.
            yield return BetterCoroutines.WaitForSeconds(time);
            onComplete?.Invoke();
            this.Hide(null);
        }
        #endregion
    }
}
