/*
 * Shakes the gold icon and spawns a floating gold amount at the battle's coin position.
 * PlayAnimation runs two 0.5 second shake tweens tagged with idTween. A matching 0.5 second
 * coroutine clears isPlaying, so calls made during a shake are dropped.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using DG.Tweening;
using Archon.SwissArmyLib.Coroutines;
using Archon.SwissArmyLib.Utils;
using JALLEVIO.StickmanArcher.Manager;
using JALLEVIO.StickmanArcher.Effect;

namespace JALLEVIO.StickmanArcher.Battle
{
    public class IconGoldAnimation : MonoBehaviour
    {
        #region Propertoes
        [SerializeField]
        private string idTween;

        private bool isPlaying;

        #endregion

        #region unity-methods
        private void OnDisable()
        {
            // Kill with false stops tweens tagged idTween without jumping them to their end
            // values.
            DOTween.Kill(idTween, false);
        }
        #endregion

        #region open-methods
        public void PlayAnimation()
        {
            if(isPlaying)
            {
                return;
            }

            // Pausing by id affects every tween with this id, including those of other objects
            // that share the same idTween.
            if(DOTween.IsTweening(idTween))
            {
                DOTween.Pause(idTween);
            }

            // Resets scale and rotation so each shake starts from the rest pose.
            this.transform.localScale = Vector3.one;

            this.transform.localRotation = Quaternion.Euler(Vector3.zero);

            isPlaying = true;

            SetTween(0.5f);

            this.StartBetterCoroutineLinked(WaitTween(0.5f), UpdateLoop.Update);
        }


        private IEnumerator WaitTween(float time)
        {
            yield return BetterCoroutines.WaitForSeconds(time);
            isPlaying = false;
        }
        #endregion

        #region behviour-methods
        private void SetTween(  float time)
        {
            transform.DOShakeRotation(time, 90f, 10, 90f, true).SetEase(Ease.OutQuad).SetId(idTween);


            transform.DOShakeScale(time, 1f, 10, 90f, true).SetEase(Ease.OutQuad).SetId(idTween);

        }

        public void ShowText(int _value)
        {
            // Zero and negative amounts show no text.
            if(_value < 1)
            {
                return;
            }

            TextEffectHeathBattle _tet = TextEffectHeathBattle.InitTextGodlReceiveEffect();

            _tet.SetPosition(BattleManager.Instance.PositionCoin.position);

            _tet.ShowTextGold(_value);

        }


        #endregion
    }
}
