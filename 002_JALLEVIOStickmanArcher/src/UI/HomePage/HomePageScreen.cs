/*
 * Implements the home screen: each Show attaches click handlers that play the click sound and open
 * the matching screen or dialog through UIMainViewManager, then runs the base screen's show.
 * Listeners on the base show and close animation events show the current hero model and remove the
 * background blur once the screen is fully shown, and hide the hero as closing starts. OnDisable
 * removes the plain button listeners and turns the blur back on. The hero-hall and daily-gift
 * buttons are separate components that manage their own state; the hero-hall click action is
 * handed over here through SetEvent.
 */
using Archon.SwissArmyLib.Coroutines;
using Archon.SwissArmyLib.Utils;
using JALLEVIO.StickmanArcher.Firebase;
using JALLEVIO.StickmanArcher.Helper;
using JALLEVIO.StickmanArcher.Manager;
using JALLEVIO.StickmanArcher.Sound;
using JALLEVIO.StickmanArcher.Tutorials;
using JALLEVIO.StickmanArcher.UI.Shop;
using DG.Tweening;
using Sirenix.OdinInspector;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace JALLEVIO.StickmanArcher.UI.HomePage
{
    public class HomePageScreen : UISystemScreen
    {
        [SerializeField, Required] private Button buttonSinglePlay;
        [SerializeField, Required] private Button buttonUpgrade;
        [SerializeField, Required] private ButtonHeroHall buttonHeroShop;
        [SerializeField, Required] private Button buttonCoinShop;
        [SerializeField, Required] private Button buttonLeaderBoard;
        [SerializeField, Required] private ButtonDailyGift buttonDailyGift;
        [SerializeField, Required] private Button buttonCombo;
        [SerializeField, Required] private Button buttonSettings;
        [SerializeField, Required] private Button buttonHeroList;
        [SerializeField, Required] private Transform parentTransformHeroSelected;

        [SerializeField] private GameObject currentHero;
        //FIELD
        //PUBLIC & PRIVATE METHOD ========================================================================================
        public override void OnDisable()
        {
            // The base screen's disable logic runs first; Dispose then clears the listeners Show
            // added, so a later Show doesn't stack duplicate handlers.
            base.OnDisable();
            Dispose();
            // Checked for null because the manager may already be gone when this screen is
            // disabled, for example during teardown.
            if (UIMainViewManager.Instance != null)
            {
                UIMainViewManager.Instance.SetBlurBackground(true);
            }
        }

        public override void Show()
        {
            buttonSinglePlay.onClick.AddListener(() =>
            {
                SoundManager.ButtonClick();
                OpenSinglePlay();
            });

            buttonUpgrade.onClick.AddListener(() =>
            {
                SoundManager.ButtonClick();
                UIMainViewManager.Instance.UpgradeHeroScreen.Show();
            });

            // The hero-hall button removes its own click listener in its OnDisable, so it is not
            // part of Dispose below.
            buttonHeroShop.SetEvent(() =>
            {
                FireBaseManager.PressHeroHall_FromMain();
                SoundManager.ButtonClick();
                OpenHeroShop();
            });

            buttonCoinShop.onClick.AddListener(() =>
            {
                SoundManager.ButtonClick();
                OpenCoinShop();
            });

            buttonLeaderBoard.onClick.AddListener(() =>
            {
                SoundManager.ButtonClick();
                OpenLeaderBoard();
            });

            buttonCombo.onClick.AddListener(() =>
            {
                SoundManager.ButtonClick();
                OpenCombo();
            });

            buttonSettings.onClick.AddListener(() =>
            {
                SoundManager.ButtonClick();
                OpenSettingDialog();
            });

            buttonHeroList.onClick.AddListener(() =>
            {
                SoundManager.ButtonClick();
                UIMainViewManager.Instance.HeroListDialogs.ShowType(HeroList.HeroListDialogs.ToggleType.Heroes);
            });
            // The hero model is shown only after the show animation ends, and the shared
            // background blur is turned off at the same moment.
            OnFinishAnimationShow.AddListener(() =>
            {
                currentHero.SetActive(true);
                UIMainViewManager.Instance.SetBlurBackground(false);
            });

            OnStartAnimationClose.AddListener(() =>
            {
                // The hero is hidden as closing starts, before the close animation plays.
                currentHero.SetActive(false);
            });
            // All listeners must be attached before the base show, because that show raises the
            // animation events they listen for.
            base.Show();
        }
        //HANDLE METHOD ==================================================================================================
        private void Dispose()
        {
            buttonSinglePlay.onClick.RemoveAllListeners();
            buttonUpgrade.onClick.RemoveAllListeners();
            buttonCoinShop.onClick.RemoveAllListeners();
            buttonLeaderBoard.onClick.RemoveAllListeners();
            buttonCombo.onClick.RemoveAllListeners();
            buttonSettings.onClick.RemoveAllListeners();
            buttonHeroList.onClick.RemoveAllListeners();
        }

        private void OpenSinglePlay()
        {
            // When the hand-move tutorial step is not yet marked, pressing play moves the tutorial
            // to step 2 before the single-play screen opens.
            if (!TutorialManager.Instance.IsHandMoveCharacter)
            {
                UIMainViewManager.Instance.Next_TutorialStep_2();
            }
            UIMainViewManager.Instance.SinglePlayScreen.Show();
        }

        private void OpenHeroShop()
        {
            UIMainViewManager.Instance.BuyHeroScreen.Show();
        }

        private void OpenCoinShop()
        {
            UIMainViewManager.Instance.ShopScreen.Show(ShopScreen.ShopType.Coin);
        }

        private void OpenLeaderBoard()
        {
            // Disabled until the alert's callback turns it back on, so fast repeated taps can't
            // stack alerts.
            buttonLeaderBoard.interactable = false;
            string message = LocalizeKey.Common.MessageFeatureImproving;
            UIMainViewManager.Instance.AlertDialog.Show(message, true, () => buttonLeaderBoard.interactable = true);
        }

        private void OpenCombo()
        {
            UIMainViewManager.Instance.ShopBundle.Show();
        }

        private void OpenSettingDialog()
        {
            UIMainViewManager.Instance.SettingsDialog.Show();
        }

    }
}
