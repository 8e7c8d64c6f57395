/*
 * Wires a back button that, for either dialog type, hands control to the battle manager's Back
 * call.
 */
using UnityEngine;
using UnityEngine.UI;

namespace JALLEVIO.StickmanArcher.UI.Battle
{
    public class GameOverDialog : MonoBehaviour
    {
        [SerializeField] private Button buttonBack;
        [SerializeField] private DialogType type;

        #region Mono
        void OnEnable()
        {
            // The listener is added on enable and cleared on disable, so re-enabling the dialog
            // never stacks a second listener.
            buttonBack.onClick.AddListener(() =>
            {
                switch (type)
                {
                    case DialogType.GameOver:
                        break;
                    case DialogType.Winner:
                        break;
                }
                Manager.BattleManager.Instance.Back();
            });
        }

        void OnDisable()
        {
            buttonBack.onClick.RemoveAllListeners();
        }
        #endregion

        public void Show()
        {

        }

        public enum DialogType
        {
            GameOver,
            /// <summary>
            /// GameOver is 0 and Winner is 2, and a serialized type field stores that number, so
            /// changing the values changes what saved dialogs mean.
            /// </summary>
            Winner = 2
        }
    }
}
