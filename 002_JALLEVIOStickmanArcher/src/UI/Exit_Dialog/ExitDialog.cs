/*
 * Uses one confirm dialog for four purposes: leaving the game or a battle, buying inventory slots
 * with gems, selling a hero for gold, and retrying a lost connection. Each Show method sets the
 * title, the message and the OK action. It also shows either the plain OK label or a currency icon
 * with a price, and then opens the dialog through the base Show. OnDisable calls Dispose, which
 * hides the price parts, clears the message and removes all button listeners, so the next call
 * starts without earlier OK actions.
 */
using JALLEVIO.StickmanArcher.Helper;
using JALLEVIO.StickmanArcher.Manager;
using JALLEVIO.StickmanArcher.Sound;
using JALLEVIO.StickmanArcher.UI.AlertCommon;
using DG.Tweening;
using Sirenix.OdinInspector;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace JALLEVIO.StickmanArcher.UI.Exit_Dialog
{
    public class ExitDialog : UISystemScreen
    {
        [SerializeField, Required] private Button buttonOK;
        [SerializeField, Required] private Button buttonCancel;
        [SerializeField, Required] private Text labelContent;

        [SerializeField, Required] private Text labelTitleDialog;
        [SerializeField, Required] private GameObject labelTitleOk;
        [SerializeField, Required] private TextMeshProUGUI labelValueCurrency;
        [SerializeField, Required] private Image iconCurrecy;

        public override void OnDisable()
        {
            base.OnDisable();
            Dispose();
        }

        public void ShowExit()
        {
            iconCurrecy.gameObject.SetActive(false);
            labelValueCurrency.gameObject.SetActive(false);
            labelTitleOk.SetActive(true);
            var currentScene = SceneManager.GetActiveScene();
            // The OK action depends on the active scene name. In UI, OK quits the application. In
            // Battle, OK returns to the UI scene. In any other scene no OK action is added and the
            // title is left as it was.
            if (currentScene.name == "UI")
            {
                labelTitleDialog.text = LocalizeKey.ExitDialog.TitleExitGame;
                labelContent.text = LocalizeKey.ExitDialog.MessageExitGame;
                buttonOK.onClick.AddListener(() =>
                {
                    SoundManager.ButtonClick();
                    Application.Quit();
                });
            }
            else if (currentScene.name == "Battle")
            {
                labelTitleDialog.text = LocalizeKey.ExitDialog.TitleExitBattle;
                labelContent.text = LocalizeKey.ExitDialog.MessageExitBattle;

                buttonOK.onClick.AddListener(() =>
                {
                    // The loading screen is shown first. Once its callback runs, the music is
                    // switched and UI is loaded in Single mode, which replaces the battle scene,
                    // and the loading screen is hidden after the load completes.
                    GameManager.Instance.UILoadingScene.Show(() =>
                    {
                        JALLEVIO.StickmanArcher.Sound.SoundManager.ChangeMusicBattleToUI();
                        GameHelper.OpenScene("UI", LoadSceneMode.Single, () =>
                        {
                            GameManager.Instance.UILoadingScene.Hide(null);
                        });
                    });
                });
            }

            Show();
        }

        void Dispose()
        {
            labelTitleOk.SetActive(false);
            labelValueCurrency.gameObject.SetActive(false);
            iconCurrecy.gameObject.SetActive(false);
            labelContent.text = string.Empty;
            buttonCancel.onClick.RemoveAllListeners();
            buttonOK.onClick.RemoveAllListeners();
        }

        public void ShowDialogIncreaseInventory(System.Action actionOk)
        {
            // Clears any OK listeners left from an earlier call before adding this one.
            buttonOK.onClick.RemoveAllListeners();
            buttonOK.onClick.AddListener(() =>
            {
                SoundManager.ButtonClick();
                actionOk?.Invoke();
            });


            // When a price is shown, the plain OK label is hidden and the button shows the gem
            // icon with the cost constant instead.
            labelTitleOk.SetActive(false);
            labelValueCurrency.gameObject.SetActive(true);
            iconCurrecy.gameObject.SetActive(true);
            iconCurrecy.overrideSprite = GameManager.Instance.AtlasUI.Gem;
            labelValueCurrency.text = Data.Constant.GEM_BUY_SLOT_IN_INVENTORY.ToString();
            labelTitleDialog.text = LocalizeKey.ExitDialog.TitleIncreaseSlotInventory;
            labelContent.text = LocalizeKey.ExitDialog.MessageIncreaseSlotInventory(Data.Constant.COUNT_SLOT_INVENTORY_ADDED_WHEN_BUY);
            Show();
        }

        public void ShowDialogSellHero(System.Action actionOK, Info.HeroInfo heroInfo)
        {
            iconCurrecy.gameObject.SetActive(true);
            iconCurrecy.overrideSprite = GameManager.Instance.AtlasUI.Gold;
            labelValueCurrency.gameObject.SetActive(true);
            // The sale value is cast to int, which drops any fraction.
            labelValueCurrency.text = ((int)heroInfo.CalculateSellHero()).ToString();
            labelTitleOk.SetActive(false);
            labelContent.text = LocalizeKey.BuyHero.ContentSellHero;
            labelTitleDialog.text = LocalizeKey.BuyHero.TitleSellHero;
            buttonOK.onClick.AddListener(() =>
            {
                SoundManager.ButtonClick();
                // The caller's action runs before the dialog hides.
                actionOK?.Invoke();
                base.Hide();
            });
            Show();
        }

        public void ShowDialogRetryInternet(System.Action retryInternet)
        {
            buttonOK.onClick.AddListener(() =>
            {
                SoundManager.ButtonClick();
                // The retry callback runs first and the dialog hides after it, matching the sell
                // dialog.
                retryInternet?.Invoke();
                base.Hide();
            });
            iconCurrecy.gameObject.SetActive(false);
            labelValueCurrency.gameObject.SetActive(false);
            labelTitleOk.SetActive(true);
            labelTitleDialog.text = LocalizeKey.AlertDialog.TitleError;
            labelContent.text = LocalizeKey.AlertDialog.ConnectInternetAgain;
            Show();
        }
    }
}
