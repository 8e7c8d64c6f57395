/*
 * Holds one scene-wide access point to the battle screen's dialogs and tutorial objects, which are
 * all wired in the inspector and exposed through read-only properties. Awake publishes the
 * component as the static instance and Start shows the main battle screen. Disabling or destroying
 * the component clears that instance again, so other code can reach the battle UI only while this
 * object is enabled.
 */
using UnityEngine;
using JALLEVIO.StickmanArcher.Tutorials;
using Sirenix.OdinInspector;
using JALLEVIO.StickmanArcher.UI.RewardGiftDialog;
using JALLEVIO.StickmanArcher.UI.NextWave;

namespace JALLEVIO.StickmanArcher.Manager
{
    public class UIBattleManager : MonoBehaviour
    {
        /// <summary>
        /// Static reference shared by every caller of Instance; it is null before Awake runs and
        /// after OnDisable or OnDestroy.
        /// </summary>
        private static UIBattleManager instance;

        [SerializeField] TutorialStep step_buyhero_gameover;
        [SerializeField] TutorialPanel tutorialPanel;
        [SerializeField] TutorialDialog tutorial_wave_2;
        [SerializeField, Required] private UI.MainBattle.MainBattleScreen mainUI;
        [SerializeField, Required] private UI.BattleSettings.BattleSettingsDialog settingsDialog;
        [SerializeField, Required] private UI.SecondChance.SecondChanceDialogs secondChanceDialogs;
        [SerializeField, Required] private UI.AlertCommon.AlertDialogCommon alertDialog;
        [SerializeField, Required] private UI.GameOverDialogs.GameOverDialog gameOverDialog;
        [SerializeField, Required] private UI.RewardBossDialog.BosseRewardDialog bossRewardDialog;
        [SerializeField, Required] private UI.RewardGiftDialog.RewardGiftDialog rewardGiftDialogNormal;
        [SerializeField] private DialogNextWave nextWaveDialog;

        public TutorialDialog Tutorial_Wave_2 { get => tutorial_wave_2; }
        public UI.MainBattle.MainBattleScreen MainUI { get => mainUI; }
        public UI.BattleSettings.BattleSettingsDialog SettingsDialog { get => settingsDialog; }
        public UI.SecondChance.SecondChanceDialogs SecondChanceDialogs { get => secondChanceDialogs; }
        public UI.AlertCommon.AlertDialogCommon AlertDialog { get => alertDialog; }
        public UI.GameOverDialogs.GameOverDialog GameOverDialog { get => gameOverDialog; }
        public static UIBattleManager Instance { get => instance; }

        public UI.RewardBossDialog.BosseRewardDialog BossRewardDialog { get => bossRewardDialog; }
        public RewardGiftDialog RewardGiftDialogNormal { get => rewardGiftDialogNormal; }
        public TutorialPanel PanelTutorial { get => tutorialPanel; }
        public TutorialStep StepBuyHero_GameOver { get => step_buyhero_gameover; }

        public DialogNextWave NextWaveDialog { get => nextWaveDialog; }

        #region Mono
        void Awake()
        {
            // Assigned in Awake, so objects loaded with the same scene can already find it through
            // Instance in their own Start.
            instance = this;
        }

        void Start()
        {
            mainUI.Show();
        }

        void OnDisable()
        {
            // Clearing here, and not only in OnDestroy, means a disabled manager no longer answers
            // Instance.
            Dispose();
        }

        void OnDestroy()
        {
            Dispose();
        }
        #endregion

        #region Dispose
        void Dispose()
        {
            instance = null;
        }
        #endregion
    }
}
