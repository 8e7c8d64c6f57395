using System;
using Archon.SwissArmyLib.Coroutines;
using Archon.SwissArmyLib.Utils;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;

namespace JALLEVIO.StickmanArcher.UI.AlertCommon
{
    /// <summary>
    /// A message with a close button. Shown with waitForClose it stays until closed; without, it
    /// also closes by itself after timeAutoClose seconds. onClose runs once it has closed.
    /// </summary>
    public class AlertDialogCommon : UISystemScreen
    {
        [SerializeField, Required] private Text labelMessage;
        [SerializeField] private float timeAutoClose = 1.5f;

        public void Show(string message, bool waitForClose = false, Action onClose = null)
        {
            labelMessage.text = message;
            OnFinsihAnimationClose.RemoveAllListeners();
            OnFinsihAnimationClose.AddListener(() =>
            {
                OnFinsihAnimationClose.RemoveAllListeners();
                onClose?.Invoke();
            });
            Show();
            if (!waitForClose)
            {
                this.StartBetterCoroutineLinked(WaitAutoClose(), UpdateLoop.Update);
            }
        }

        private System.Collections.IEnumerator WaitAutoClose()
        {
            yield return BetterCoroutines.WaitForSeconds(timeAutoClose, false);
            Hide();
        }
    }
}
