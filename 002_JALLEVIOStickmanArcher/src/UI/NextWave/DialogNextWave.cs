/*
 * Shown between waves, this dialog pauses the battle, fills its left and right frames, records a
 * new highest wave and offers four ways on: next wave, home, hero upgrade and hero purchase. Each
 * route unpauses the battle, shows the loading screen and opens a scene in its callback, then
 * hides the dialog; upgrade and purchase first store a view key on GameManager and then go home.
 * OnDisable clears the ads flag on Player and the listeners of the three plain buttons.
 */
using JALLEVIO.StickmanArcher.Battle;
using JALLEVIO.StickmanArcher.Data;
using JALLEVIO.StickmanArcher.Helper;
using JALLEVIO.StickmanArcher.Manager;
using JALLEVIO.StickmanArcher.Sound;
using JALLEVIO.StickmanArcher.UI.HomePage;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace JALLEVIO.StickmanArcher.UI.NextWave
{
    public class DialogNextWave : UISystemScreen
    {
        [SerializeField]
        private Button buttonUpgrade;
        [SerializeField]
        private Button buttonNextWave;
        [SerializeField]
        private Button buttonHome;
        [SerializeField]
        private ButtonHeroHall buttonBuyHero;
        [SerializeField]
        private LeftFrame leftFrame;
        [SerializeField]
        private RightFrame rightFrame;

        public static bool IsShowVideosAds = false;

        public override void OnDisable()
        {
            Player.Instance.IsShowingAds = false;
            base.OnDisable();
            this.Dispose();
        }

        private void Dispose()
        {
            this.buttonUpgrade.onClick.RemoveAllListeners();
            this.buttonNextWave.onClick.RemoveAllListeners();
            this.buttonHome.onClick.RemoveAllListeners();
        }

        public override void Show()
        {
            IsShowVideosAds = false;
            // The battle is put into Pause state here and PauseBattle(true) is called near the end
            // of Show; every exit path calls PauseBattle(false) before loading a scene.
            BattleManager.Instance.State = BattleManager.BattleState.Pause;
            this.leftFrame.Set();
            this.rightFrame.Set();
            this.buttonBuyHero.SetEvent(() => { SoundManager.ButtonClick(); OpenBuyHero(); });
            this.buttonUpgrade.onClick.AddListener(() => { SoundManager.ButtonClick(); OpenUpgradeHero(); });
            this.buttonHome.onClick.AddListener(() => { SoundManager.ButtonClick(); OpenHome(); });
            this.buttonNextWave.onClick.AddListener(() => { SoundManager.ButtonClick(); ReplayGame(); });
            // Only a wave above the stored record replaces it; for example finishing wave 5 with a
            // record of 7 leaves 7.
            if (BattleManager.Instance.CurrentWave > Player.Instance.HightestWave) Player.Instance.HightestWave = BattleManager.Instance.CurrentWave;
            BattleManager.Instance.PauseBattle(true);
            base.Show();
        }

        private void OpenUpgradeHero()
        {
            GameManager.Instance.OpenView = "upgrade_view";
            this.OpenHome();
        }
        private void OpenBuyHero()
        {
            GameManager.Instance.OpenView = "buy_view";
            this.OpenHome();
        }
        private void ReplayGame()
        {
            BattleManager.Instance.PauseBattle(false);
            GameManager.Instance.UILoadingScene.Show(() => {
                // Next wave reloads the Battle scene in Single mode, replacing the current scene
                // rather than continuing within it.
                GameHelper.OpenScene("Battle", LoadSceneMode.Single, null);
            });
            this.Hide();
        }

        public void DisableAllButton()
        {
            this.leftFrame.DisableButton();
            this.rightFrame.DisableButton();
        }

        private void OpenHome()
        {
            BattleManager.Instance.PauseBattle(false);
            GameManager.Instance.UILoadingScene.Show(() => {
                // Music switches from battle to UI only inside the loading callback, just before
                // the UI scene opens.
                SoundManager.ChangeMusicBattleToUI();
                GameHelper.OpenScene("UI", LoadSceneMode.Single, null);
            });
            
            this.Hide();
        }
    }
}
