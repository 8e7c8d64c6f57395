/*
 * Boots the game once per run: the first GameManager keeps itself across scene loads, starts
 * DataManager loading, and finishes setup in a callback once data is ready. Start then waits until
 * the player, the start screen and that setup all exist before showing the start screen and
 * preparing ads. Pause and quit handlers flush player data, the timer and both prefs stores.
 */
using Archon.SwissArmyLib.Coroutines;
using JALLEVIO.StickmanArcher.Data;
using JALLEVIO.StickmanArcher.Data.Atlas;
using JALLEVIO.StickmanArcher.Helper;
using JALLEVIO.StickmanArcher.Sound;
using JALLEVIO.StickmanArcher.Tutorials;
using JALLEVIO.StickmanArcher.UI.LoadingScene;
using Sirenix.OdinInspector;
using UnityEngine;

namespace JALLEVIO.StickmanArcher.Manager
{
    public class GameManager : MonoBehaviour
    {
        [SerializeField] private bool isDebug;
        [SerializeField, Required] private SoundManager soundManager;
        [SerializeField, Required] private DataManager dataManager;
        [SerializeField, Required] private Material grayScale;
        [SerializeField, Required] private DataAtlas atlasUI;
        [SerializeField, Required] private DataAtlas battleAtlas;
        [SerializeField, Required] private UILoadingScene uiLoadingScene;

        private static GameManager instance;
        private bool isInitalize = false;

        public static GameManager Instance => instance;
        public string OpenView { get; set; }
        public Material GrayScale => grayScale;
        public DataAtlas AtlasUI => atlasUI;
        public DataAtlas BattleAtlas => battleAtlas;
        public UILoadingScene UILoadingScene => uiLoadingScene;
        public bool IsDebug => isDebug;

        /// <summary>
        /// Defaults to true when the key has never been written; the setter flushes prefs at once
        /// instead of waiting for pause or quit.
        /// </summary>
        public bool FirstPlayGame
        {
            get { return CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetBool("first_play_game", true); }
            set
            {
                CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetBool("first_play_game", value);
                CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.Save();
            }
        }

        private void Awake()
        {
            // Any later copy is destroyed at once; its OnDestroy leaves the instance alone because
            // that copy is not the current one.
            if (instance == null)
            {
                instance = this;
                // Runs after every DataManager reader: creates the player if needed, since the
                // language comes from Player.Instance, then reads both atlases, starts sound,
                // keeps the screen awake and sets the flag WaitForStartGame waits on.
                System.Action completeLoad = () =>
                    {
                        if (Player.Instance == null)
                        {
                            Player.Init();
                        }

                        atlasUI.ReadDictionaryAtlas();
                        battleAtlas.ReadDictionaryAtlas();
                        GameHelper.ChangeLanguage(Player.Instance.Language);
                        soundManager.InitSound();
                        Screen.sleepTimeout = SleepTimeout.NeverSleep;
                        isInitalize = true;
                    }
                ;

                DontDestroyOnLoad(this);
                this.StartBetterCoroutine(dataManager.InitData(completeLoad));
            }
            else
            {
                DestroyImmediate(gameObject);
            }
        }

        private void Start()
        {
            Application.targetFrameRate = 60;
            this.StartBetterCoroutine(WaitForStartGame());
        }

        System.Collections.IEnumerator WaitForStartGame()
        {
            // Checked once per frame until all three are ready, so the start screen is never shown
            // before data loading and setup finish.
            while (Player.Instance == null || GameStartScreen.Instance == null || isInitalize == false)
            {
                yield return null;
            }

            yield return GameStartScreen.Instance.Show();

            // The mobile runtime is initialized only when needed, after the start screen has
            // finished showing, and then one interstitial and one rewarded ad are requested ahead
            // of use.
            if (EasyMobile.RuntimeManager.IsInitialized() == false)
            {
                EasyMobile.RuntimeManager.Init();
            }

            EasyMobile.Advertising.LoadInterstitialAd();
            EasyMobile.Advertising.LoadRewardedAd();
        }

        private void OnDestroy()
        {
            if (instance == this)
            {
                instance = null;
                Dispose();
            }
        }

        void OnApplicationPause(bool pause)
        {
            // Only pausing saves; resuming does nothing here.
            if (pause)
            {
                DataManager.Instance.SavePlayerSetting();
                CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.Save();
            }
        }

        /// <summary>
        /// On quit the timer's time is also saved, and both the Anti-Cheat prefs and Unity's
        /// PlayerPrefs are flushed.
        /// </summary>
        private void OnApplicationQuit()
        {
            DataManager.Instance.SavePlayerSetting();
            ManagerTimer.Instance.SaveTime();
            CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.Save();
            PlayerPrefs.Save();
        }

        void Dispose()
        {
            instance = null;
        }
    }
}
