using System.Collections;
using JALLEVIO.StickmanArcher.Data;
using JALLEVIO.StickmanArcher.Helper;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace JALLEVIO.StickmanArcher.Manager
{
    /// <summary>
    /// The first screen. GameManager shows it once the data is ready: its bar fills over
    /// timeLoading seconds, then the loading screen covers it and the "UI" scene opens.
    /// </summary>
    public class GameStartScreen : MonoBehaviour
    {
        [SerializeField, Required] private Image progressBar;
        [SerializeField] private float timeLoading = 1f;

        private static GameStartScreen instance;

        public static GameStartScreen Instance => instance;

        void Awake()
        {
            instance = this;
        }

        private void OnDestroy()
        {
            if (instance == this)
            {
                instance = null;
            }
        }

        /// <summary>
        /// Ends when the "UI" scene has been built.
        /// </summary>
        public IEnumerator Show()
        {
            float time = 0;
            while (time < timeLoading)
            {
                progressBar.fillAmount = time / timeLoading;
                time += Time.unscaledDeltaTime;
                yield return null;
            }
            progressBar.fillAmount = 1;

            bool isLoaded = false;
            GameManager.Instance.UILoadingScene.Show(() =>
            {
                GameHelper.OpenScene(Constant.UI_SCENE, LoadSceneMode.Single, () => isLoaded = true);
            });
            while (!isLoaded)
            {
                yield return null;
            }
        }
    }
}
