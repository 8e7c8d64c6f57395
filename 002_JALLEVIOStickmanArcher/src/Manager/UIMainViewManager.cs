/*
 * Central hub for the main-menu scene. It holds the screens, dialogs and tutorial steps assigned
 * in the inspector and exposes them through a static Instance, which is set in Awake and cleared
 * on disable or destroy. Start hooks the home page's show animation and then shows the home page.
 * When the home page appears, the hook either runs the normal entry flow or jumps to the view
 * named in GameManager.OpenView. It then clears that request so later home page shows take the
 * normal path.
 */
using System;
using JALLEVIO.StickmanArcher.Data;
using JALLEVIO.StickmanArcher.Pool;
using JALLEVIO.StickmanArcher.UI;
using JALLEVIO.StickmanArcher.UI.AlertCommon;
using JALLEVIO.StickmanArcher.UI.BuyHero;
using JALLEVIO.StickmanArcher.UI.DailyGift;
using JALLEVIO.StickmanArcher.UI.DialogHeroController;
using JALLEVIO.StickmanArcher.UI.Exit_Dialog;
using JALLEVIO.StickmanArcher.UI.HeroList;
using JALLEVIO.StickmanArcher.UI.HomePage;
using JALLEVIO.StickmanArcher.UI.LanguageDialog;
using JALLEVIO.StickmanArcher.UI.MainSetings;
using JALLEVIO.StickmanArcher.UI.Shop;
using JALLEVIO.StickmanArcher.UI.ShopBundle;
using JALLEVIO.StickmanArcher.UI.SinglePlayScreen_V2;
using JALLEVIO.StickmanArcher.UI.SkillParty;
using JALLEVIO.StickmanArcher.UI.UpgradeScreen_V2;
using JALLEVIO.StickmanArcher.Tutorials;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.Events;

namespace JALLEVIO.StickmanArcher.Manager
{
    public class UIMainViewManager : MonoBehaviour
    {
        [SerializeField] Transform windowCanvas, dialogsCanvas;
        [SerializeField] TutorialPanel tutorialPanel;
        [SerializeField] TutorialStep tutorialStep_1;
        [SerializeField] TutorialStep tutorialStep_2;
        [SerializeField] GameObject panelBlur;
        [SerializeField] BackgroundScaler backgroundScaler;
        [SerializeField] Transform transformPopupProperty;
        [SerializeField, Required] Camera cam;
        [Header("Screen")]
        [SerializeField, Required] HomePageScreen homePageScreen;
        [SerializeField, Required] SinglePlayeScreen singlePlayScreen;
        [SerializeField, Required] ShopScreen shopScreen;
        [SerializeField, Required] BuyHeroScreen buyHeroScreen;
        [SerializeField, Required] UpgradeHeroScreen upgradeHeroScreen;
        [Header("Dialogs")]
        [SerializeField, Required] AlertDialogCommon alertDialog;
        [SerializeField, Required] MainSettingsDialog settingDialog;
        [SerializeField, Required] ExitDialog exitDialogs;
        [SerializeField, Required] HeroListDialogs heroListDialogs;
        [SerializeField, Required] SettingLanguageDialog languageDialog;
        [SerializeField, Required] DailyGiftDialog daiyGiftDialog;
        [SerializeField, Required] HeroControllerDialog dialogHeroController;
        [SerializeField] PopupDescriptionSkill popupDescSkill;
        [SerializeField] HeroShopBundleDialog shopBundle;
        [SerializeField] SkillPartyDialog skillPartyDialog;

        static UIMainViewManager instance;

        public Camera Camera => cam;
        public HomePageScreen HomePageScreen => homePageScreen;
        public SinglePlayeScreen SinglePlayScreen => singlePlayScreen;
        public UpgradeHeroScreen UpgradeHeroScreen => upgradeHeroScreen;
        public AlertDialogCommon AlertDialog => alertDialog;
        public MainSettingsDialog SettingsDialog => settingDialog;
        public ShopScreen ShopScreen => shopScreen;
        public ExitDialog ExitsDialog => exitDialogs;
        public BuyHeroScreen BuyHeroScreen => buyHeroScreen;
        public HeroListDialogs HeroListDialogs => heroListDialogs;
        public SettingLanguageDialog LanguageDialog => languageDialog;
        public DailyGiftDialog DialogDailyGift => daiyGiftDialog;
        public static UIMainViewManager Instance => instance;
        public HeroControllerDialog DialogSelectHero => dialogHeroController;
        public Transform TransformPopupProperty => transformPopupProperty;
        public PopupDescriptionSkill PopupDescSkill => popupDescSkill;
        public HeroShopBundleDialog ShopBundle => shopBundle;
        public SkillPartyDialog SkillPartyDialog => skillPartyDialog;
        
        public TutorialPanel PanelTutorials => tutorialPanel;
        public TutorialStep TutorialStep_1 => tutorialStep_1;
        public TutorialStep TutorialStep_2 => tutorialStep_2;
        
        public Transform WindowsCanvas => windowCanvas;
        public Transform DialogsCanvas => dialogsCanvas;
        

        /// <summary>
        /// Setting the instance in Awake lets other components reach it from their own Start.
        /// </summary>
        private void Awake()
        {
            instance = this;

            backgroundScaler.RezieBackgroundBattle();
        }

        private void Start()
        {
            // The listener is added before Show so that it catches this first show.
            homePageScreen.OnStartAnimationShow.AddListener(() =>
            {
                // An empty OpenView means a plain entry into the menu. The loading overlay is
                // hidden, the first tutorial step starts until the hand-move step is done, and the
                // language dialog opens on the first play.
                if (string.IsNullOrEmpty(GameManager.Instance.OpenView))
                {
                    if(GameManager.Instance.UILoadingScene.gameObject.activeSelf)
                        GameManager.Instance.UILoadingScene.Hide();
                    
                    if(!TutorialManager.Instance.IsHandMoveCharacter)
                    {
                        tutorialPanel.DisplayPanel(true);
                        tutorialStep_1.SetupTutorial_1();
                    }
                    if (GameManager.Instance.FirstPlayGame)
                    {
                        languageDialog.Show();
                    }
                }
                else
                {
                    switch (GameManager.Instance.OpenView)
                    {
                        // "upgrade_view" registers the single-play screen in
                        // UISystemManager.Windows without showing it, then shows the upgrade
                        // screen. "buy_view" shows the buy screen only. Any other name, such as
                        // "shop_view", throws.
                        case "upgrade_view":
                            // The home page is closed and loading hidden only once the target
                            // screen starts its show animation, not immediately, and only for this
                            // show: the listener removes itself.
                            upgradeHeroScreen.OnStartAnimationShow.AddListener(() =>
                            {
                                UISystemManager.Close(homePageScreen);
                                if(GameManager.Instance.UILoadingScene.gameObject.activeSelf)
                                    GameManager.Instance.UILoadingScene.Hide();
                                upgradeHeroScreen.OnStartAnimationShow.RemoveAllListeners();
                            });
                            UISystemManager.Windows.Add(singlePlayScreen);
                            upgradeHeroScreen.Show();
                            break;
                        case "buy_view":
                            buyHeroScreen.OnStartAnimationShow.AddListener(() =>
                            {
                                UISystemManager.Close(homePageScreen);
                                if(GameManager.Instance.UILoadingScene.gameObject.activeSelf)
                                    GameManager.Instance.UILoadingScene.Hide();
                                buyHeroScreen.OnStartAnimationShow.RemoveAllListeners();
                            });
                            buyHeroScreen.Show();
                            break;
                        default:
                            throw new NotSupportedException("not support open view " + GameManager.Instance.OpenView);
                    }
                            
                    // Clearing the request makes later home page shows take the empty-OpenView
                    // branch. The home page listener itself is never removed.
                    GameManager.Instance.OpenView = string.Empty;
                }
            });
            homePageScreen.Show();
        }

        /// <summary>
        /// Takes a popup from the "Popup_Property" pool. PoolManager.Get indexes the pool
        /// dictionary directly, so that pool must already exist. The popup container is moved to
        /// the last sibling so it draws above the other UI under the same parent.
        /// </summary>
        public void ShowPopupProperty(string text)
        {
            var go = PoolManager.Get("Popup_Property");
            if (go != null)
            {
                transformPopupProperty.SetAsLastSibling();
                go.GetComponent<PopupProperty>().Set(text);
            }
        }

        /// <summary>
        /// Hides the blur panel before the manager goes away. After Dispose, Instance returns null
        /// to every caller.
        /// </summary>
        private void OnDisable()
        {
            if (panelBlur != null)
            {
                panelBlur.SetActive(false);
            }

            Dispose();
        }

        private void OnDestroy()
        {
            Dispose();
        }

        void Dispose()
        {
            cam = null;

            instance = null;
        }

        /// <summary>
        /// Only changes the panel's active state when it differs from the requested one.
        /// </summary>
        public void SetBlurBackground(bool isShow)
        {
            if (isShow && !panelBlur.activeSelf)
            {
                panelBlur.SetActive(true);
            }
            else if(!isShow && panelBlur.activeSelf)
            {
                panelBlur.SetActive(false);
            }
        }

        /// <summary>
        /// The tutorial runs in this order: Next_TutorialStep_2 hides the panel and releases step
        /// 1, Tutorial_Step_2 shows the panel again for step 2, and Next_TutorialStep_3 hides it
        /// and releases step 2.
        /// </summary>
        public void Next_TutorialStep_2()
        {
            tutorialPanel.gameObject.SetActive(false);
            tutorialStep_1.Release();
        }

        public void Tutorial_Step_2()
        {
            tutorialPanel.gameObject.SetActive(true);
            tutorialStep_2.SetupTutorialStep_2();
        }
        
        public void Next_TutorialStep_3()
        {
            tutorialPanel.gameObject.SetActive(false);
            
            tutorialStep_2.Release();
        }
    }
}
