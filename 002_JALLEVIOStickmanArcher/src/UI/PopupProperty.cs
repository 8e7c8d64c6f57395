/*
 * Floating text label taken from a pool. Set places it 100 units above its parent's origin at 1.5x
 * scale, tweens it upward while it shrinks to normal scale, then returns the object to its pool.
 */
using JALLEVIO.StickmanArcher.Pool;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace JALLEVIO.StickmanArcher.UI
{
    public class PopupProperty : MonoBehaviour
    {
        [SerializeField]
        private Text labelProperty;
        private void OnDisable()
        {
            Dispose();
        }

        private void Dispose()
        {
            if (DOTween.IsTweening(transform))
                DOTween.Kill(transform);

            labelProperty.text = string.Empty;
        }

        public void Set(string text)
        {
            this.labelProperty.text = text;
            this.transform.localPosition = new Vector3(0f, 100f, 0f);
            this.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);

            ActiveTween();
        }

        private void ActiveTween()
        {
            if (DOTween.IsTweening(transform))
                DOTween.Kill(transform);

            float time = 0.8f;
            // The target is computed from the position Set just assigned: y goes from 100 to 400
            // in 0.8 seconds while the scale drops from 1.5 to 1.
            var offSetMove = new Vector3(transform.localPosition.x, transform.localPosition.y + 300, 0);
            transform.DOLocalMove(offSetMove, time).OnStart(() =>
            {             
                this.transform.DOScale(1, time);
            }).OnComplete(() => {  GetComponent<PoolItems>().DeSpwan(); });
        }
    }
}
