using System;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;

namespace JALLEVIO.StickmanArcher.Tutorials
{
    /// <summary>
    /// A tutorial message with one button. onShow gets the button when the dialog shows, so the
    /// caller can add its own listeners; pressing it hides the dialog and runs onComplete.
    /// </summary>
    public class TutorialDialog : MonoBehaviour
    {
        [SerializeField, Required] private Button buttonOk;

        public void Show(Action<Button> onShow, Action onComplete)
        {
            buttonOk.onClick.RemoveAllListeners();
            buttonOk.onClick.AddListener(() =>
            {
                buttonOk.onClick.RemoveAllListeners();
                gameObject.SetActive(false);
                onComplete?.Invoke();
            });
            gameObject.SetActive(true);
            onShow?.Invoke(buttonOk);
        }
    }
}
