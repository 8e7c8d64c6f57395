/*
 * Runs the hero upgrade screen: a horizontal scroller of the player's heroes, a detail panel for
 * the selected hero, skill slots, a 3D preview, and upgrade and sell buttons. Show wires the
 * buttons and loads the list once the show animation ends. Tapping a cell goes through
 * SelectedHero, which fills the panels and loads the preview once the screen is open. Upgrading
 * spends gold and can raise the star, which unlocks a skill slot and swaps the model. Selling
 * removes the hero and rebuilds the list. listHeroInfo, heroSelected and iconSelected are shared
 * by all of these paths, and OnDisable clears them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Archon.SwissArmyLib.Coroutines;
using Archon.SwissArmyLib.Utils;
using JALLEVIO.StickmanArcher.Data;
using JALLEVIO.StickmanArcher.Effect;
using JALLEVIO.StickmanArcher.Firebase;
using JALLEVIO.StickmanArcher.Helper;
using JALLEVIO.StickmanArcher.Info;
using JALLEVIO.StickmanArcher.Manager;
using JALLEVIO.StickmanArcher.Model.Character;
using JALLEVIO.StickmanArcher.Sound;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using EnhancedUI.EnhancedScroller;
using Sirenix.OdinInspector;
using Utilities;
using JALLEVIO.StickmanArcher.UI.SinglePlayScreen_V2;
using JALLEVIO.StickmanArcher.Passive;
using JALLEVIO.StickmanArcher.UI.Misc;

namespace JALLEVIO.StickmanArcher.UI.UpgradeScreen_V2
{
    public class UpgradeHeroScreen : UISystemScreen, IEnhancedScrollerDelegate
    {
        /// <summary>
        /// Shown in place of buttonUpgradeHero once the hero is at MaxLevel.
        /// </summary>
        [SerializeField]
        private GameObject buttonUpgradeMax;

        [SerializeField]
        private TopFrame titleFrame;

        [SerializeField]
        private PropertyHeroInfo heroProperty;

        [SerializeField, Required]
        private ParticleSystem effectSellHero;

        [SerializeField, Required]
        private Button buttonUpgradeHero;

        [SerializeField, Required]
        private Button buttonSellHero;

        [SerializeField, Required]
        private EnhancedScroller enhancedScroller;

        [SerializeField, Required]
        private EnhancedScrollerCellView ceellViewPrefabs;

        [SerializeField, Required]
        private GameObject leftArrow;

        [SerializeField, Required]
        private GameObject rightArrow;

        [SerializeField, Required]
        private ButtonBuySlotHero buttonBuySlot;

        [SerializeField, Required]
        private TextMeshProUGUI labelValueGoldUpgrade;

        [SerializeField, Required]
        private Text labelHeroName;

        [SerializeField, Required]
        private Transform parentTransformHero;

        /// <summary>
        /// Slot 0 holds the hero skill and slots 1 and up hold the passives in ListPassive order,
        /// so the list needs one more entry than the hero's passives.
        /// </summary>
        [SerializeField]
        private List<SkillHeroInfo> listSkillHero;

        /// <summary>
        /// Object trả về khi updat star cho Hero
        /// </summary>
        private GameObject currrentHeroObject;
        /// <summary>
        /// Source of the scroller's cell count and cell data; set to null on disable and filled
        /// again in Show.
        /// </summary>
        private List<HeroInfo> listHeroInfo = new List<HeroInfo>();
        private HeroInfo heroSelected;
        private HeroIconElement iconSelected;

        #region Override Method
        /// <summary>
        /// Dispose runs before listHeroInfo is set to null, so the scroller is cleared while its
        /// data is dropped.
        /// </summary>
        public override void OnDisable() {
            Dispose();
            listHeroInfo = null;
            base.OnDisable();
        }

        /// <summary>
        /// Button listeners are added on each Show and removed by Dispose when the screen is
        /// disabled.
        /// </summary>
        public override void Show()
        {          
            this.buttonUpgradeHero.gameObject.SetActive(true);
            this.buttonUpgradeMax.SetActive(false);
            listHeroInfo = GameHelper.FilterHeroesPlayerDefault();
            this.buttonUpgradeHero.onClick.AddListener(UpgradeHeroInfo);
            this.buttonSellHero.onClick.AddListener(() => {
                SoundManager.ButtonClick();
                SellHero(heroSelected);
            });
            // The list loads only after the show animation finishes.
            OnFinishAnimationShow.AddListener(() => {
                LoadData();
            });
            base.Show();
        }
        #endregion

        /// <summary>
        /// Unity's Destroy takes effect at the end of the frame, so childCount stays the same while
        /// the loop walks the children.
        /// </summary>
        private void Dispose()
        {
            enhancedScroller.ClearAllCell();
            enhancedScroller.Delegate = null;
            buttonUpgradeHero.onClick.RemoveAllListeners();
            buttonSellHero.onClick.RemoveAllListeners();
            buttonUpgradeHero.gameObject.SetActive(true);
            heroSelected = null;
            iconSelected = null;
            for(int i = 0; i < listSkillHero.Count; i++) {
                listSkillHero[i].gameObject.SetActive(false);
            }
            for(int i = 0; i < parentTransformHero.childCount; i++) {
                Destroy(parentTransformHero.GetChild(i).gameObject);
            }
            this.buttonSellHero.interactable = true;
            this.buttonUpgradeHero.interactable = true;       
        }

        /// <summary>
        /// When no delegate is set, assigning this screen lets the scroller pull its data;
        /// otherwise the data is reloaded explicitly. The finish callback is set each time and
        /// clears itself after one run.
        /// </summary>
        private void LoadData()
        {
            leftArrow.SetActive(false);
            rightArrow.SetActive(false);
            if (enhancedScroller.Delegate == null)
            {
                enhancedScroller.Delegate = this;
            }
            else
            {
                enhancedScroller.ReloadData();
            }
            this.enhancedScroller.scrollerLoadCellViewFinished = LoadEnhancedScrollerFinish;
        }

        /// <summary>
        /// Snaps the list to its start with elasticity 0 so it does not bounce. After 0.1 seconds
        /// LoadScrollRectFinish restores elasticity 0.1 and allows horizontal scrolling only when
        /// there are more than 7 cells.
        /// </summary>
        private void LoadEnhancedScrollerFinish(EnhancedScroller scroller) {
            scroller.ScrollPosition = 0;
            scroller._container.localPosition = new Vector3(0, scroller._container.localPosition.y, scroller._container.localPosition.z);
            ScrollRect _rect = enhancedScroller.GetComponent<ScrollRect>();
            _rect.elasticity = 0;
            _rect.horizontal = true;
            rightArrow.SetActive(scroller.NumberOfCells > 7);
            scroller.scrollerScrolled = displayShadow;
            this.enhancedScroller.scrollerLoadCellViewFinished = null;
            this.StartBetterCoroutineLinked(LoadScrollRectFinish(0.1f), UpdateLoop.Update);
        }

        /// <summary>
        /// With 7 or fewer cells both arrows are hidden. When the content x position is positive,
        /// only the right arrow shows. Otherwise the left arrow shows, and the right one shows only
        /// when x is at least the content width.
        /// </summary>
        private void displayShadow(EnhancedScroller scroller, Vector2 val, float scrollPosition){
            if (scroller.NumberOfCells <= 7) {
                leftArrow.SetActive(false);
                rightArrow.SetActive(false);
            } else {
                if (scroller.ScrollRect.content.anchoredPosition.x > 0) {
                    leftArrow.SetActive(false);
                    rightArrow.SetActive(scroller.NumberOfCells > 7);                  
                } else {
                    leftArrow.SetActive(true);                   
                    if(scroller.ScrollRect.content.anchoredPosition.x < scroller.ScrollRect.content.rect.width) {
                        rightArrow.SetActive(false);
                    } else {
                        rightArrow.SetActive(true);
                    }
                }
            }
        }

        /// <summary>
        /// Selecting the hero that is already selected, by ID, does nothing. Otherwise the hero's
        /// new flag is cleared and every panel is refilled.
        /// </summary>
        private void SelectedHero(HeroInfo heroInfo, HeroIconElement heroIcon) {
            if (heroSelected != null && heroSelected.ID == heroInfo.ID) {
                return;
            } else {
                SoundManager.ButtonClick();
                if (heroInfo.IsNewHero)
                {
                    heroInfo.IsNewHero = false;
                    heroIcon.ObjectHeroNew.SetActive(false);
                }
                heroSelected = heroInfo;
                //Title frame
                titleFrame.SetInfo(heroSelected);

                heroProperty.SetInfo(heroSelected);

                LoadInfoHero(heroInfo);
                // The old model is removed at once, so it does not stay on screen while
                // WaitInitHeroWhenShow waits for the screen to open.
                DestroyHero();
                if (iconSelected != null) {
                    iconSelected.IsOn = false;
                }
                LoadSkillHeroInfo(heroInfo);
                this.StartBetterCoroutine(WaitInitHeroWhenShow(heroInfo), UpdateLoop.Update);
                iconSelected = heroIcon;
                if (heroIcon != null) {
                    heroIcon.IsOn = true;
                }
            }
        }
        private void LoadInfoHero(HeroInfo heroInfo) {
            SetButtonUpgradeHero(heroInfo);
            this.labelHeroName.text = LocalizeKey.GetTranslation(heroInfo.BaseName).ToUpper();
        }

        /// <summary>
        /// The cost label always shows the price of the next level, even when the max button
        /// replaces the upgrade button.
        /// </summary>
        private void SetButtonUpgradeHero(HeroInfo heroInfo) {
            if (heroInfo.CurrentLevelUpgrade < heroInfo.MaxLevel) {
                this.buttonUpgradeHero.gameObject.SetActive(true);
                this.buttonUpgradeMax.SetActive(false);
            } else {
                this.buttonUpgradeHero.gameObject.SetActive(false);
                this.buttonUpgradeMax.SetActive(true);
            }
            this.labelValueGoldUpgrade.text = heroInfo.CalculateGoldUpgradeHero(heroInfo.CurrentLevelUpgrade + 1).ToString();
        }

        /// <summary>
        /// Polls each frame until CurrentState is Opened, then replaces whatever model is under
        /// parentTransformHero with the selected hero.
        /// </summary>
        private IEnumerator WaitInitHeroWhenShow(HeroInfo heroInfo) {
            while (CurrentState != States.Opened) {
                yield return BetterCoroutines.WaitForEndOfFrame;
            }
            DestroyHero();
            LoadHeroCurrent(heroInfo);
        }

        /// <summary>
        /// Removes every child of the preview parent, upgrade effects included, plus the tracked
        /// model.
        /// </summary>
        private void DestroyHero() {
            for (int i = 0; i < parentTransformHero.childCount; i++) {
                Destroy(parentTransformHero.GetChild(i).gameObject);
            }
            if(currrentHeroObject != null) {
                Destroy(currrentHeroObject);
                currrentHeroObject = null;
            }
        }

        /// <summary>
        /// The effect is placed under parentTransformHero, so the next DestroyHero also removes it.
        /// </summary>
        public void LoadEffectUpgradeHero() {         
            var prefab = Resources.Load("Effect/Upgrade Hero/effect_upgrade_hero", typeof(EffectUpgradeHero)) as EffectUpgradeHero;
            var obj = Instantiate(prefab, parentTransformHero);
            obj.transform.localScale = Vector3.one * 100;
            obj.transform.localPosition = new Vector3(16, 163, 0);
            obj.SetEffect();
        }

        public void LoadHeroCurrent(HeroInfo heroInfo) {          
            // The prefab path is "Hero/<BaseName>/<BaseName>_<CurrentStar>", e.g.
            // "Hero/Archer/Archer_2", so each star has its own model.
            string nameIdHeroStar = heroInfo.BaseName + "_" + heroInfo.CurrentStar;
            string pathHero = "Hero/" + heroInfo.BaseName + "/" + nameIdHeroStar;

            GameObject prefab = Resources.Load(pathHero) as GameObject;
            currrentHeroObject = Instantiate(prefab, parentTransformHero);
            currrentHeroObject.name = nameIdHeroStar;
            float locolPosX = 3;
            float locolPosY = 15;

            currrentHeroObject.transform.localPosition = new Vector3(locolPosX, locolPosY, 0);
            currrentHeroObject.transform.localScale = Vector3.one * 70;
            currrentHeroObject.SetActive(true);
            Hero _hero = currrentHeroObject.GetComponent<Hero>();
            _hero.ActorAnimation.PlayAnimation("Idle", true);
            _hero.ChangeCosmeticSkil();          
            _hero.ActorAnimation.OrderLayer = 3;
        }

        private IEnumerator LoadScrollRectFinish(float time)
        {
            yield return BetterCoroutines.WaitForSeconds(time);
            enhancedScroller.ScrollPosition = 0;
            ScrollRect _rect = enhancedScroller.GetComponent<ScrollRect>();
            _rect.elasticity = 0.1f;
            _rect.horizontal = enhancedScroller.NumberOfCells > 7;
        }

        /// <summary>
        /// The next level's cost is compared with the player's gold. When the player can pay, the
        /// cost is subtracted after an int cast, which drops any fraction (150.7 costs 150), and
        /// the upgrade runs before the save. When the player cannot, the button stays off until the
        /// callback passed to the alert turns it back on.
        /// </summary>
        private void UpgradeHeroInfo(){
            if(heroSelected == null) {
                return;
            }
            SoundManager.ButtonClick();
            float goldUpgrade = heroSelected.CalculateGoldUpgradeHero(heroSelected.CurrentLevelUpgrade + 1);
            if (Player.Instance.Gold >= goldUpgrade) {
                Player.Instance.Gold -= (int)goldUpgrade;
                HeroUpgrade();
                DataManager.Instance.SavePlayerSetting();
            } else {
                this.buttonUpgradeHero.interactable = false;
                UIMainViewManager.Instance.AlertDialog.Show(LocalizeKey.Common.MessageNotEnoughGold, true, () => {
                    this.buttonUpgradeHero.interactable = true;
                });
            }
        }

        /// <summary>
        /// Both buttons are turned off while the panels update and turned back on by
        /// WaitForButtonUpgrade after 0.2 seconds.
        /// </summary>
        private void HeroUpgrade(){   
            SoundManager.UpgradeHeroSuccess();
            this.buttonUpgradeHero.interactable = false;
            this.buttonSellHero.interactable = false;
            heroSelected.UpgradeHero(heroSelected.CurrentLevelUpgrade + 1);
            // A star is gained when CurrentLevelUpgrade / 10 (integer division) is greater than
            // CurrentStar - 1. Level 10 at star 1 gives 1 > 0, so star 2; level 19 at star 2 gives
            // 1 > 1, so nothing; level 20 gives star 3. Heroes with MaxStar 1 or at MaxStar never
            // gain one.
            if (heroSelected.MaxStar > 1 && heroSelected.CurrentLevelUpgrade/10 > heroSelected.CurrentStar -1 && heroSelected.CurrentStar < heroSelected.MaxStar) {
                heroSelected.UpgradeStar(heroSelected.CurrentStar + 1);

                //Load Skill Hero Info
                if(heroSelected.CurrentStar < 5) {
                    // After the star rises, slot CurrentStar - 1 is unlocked, so star 2 opens slot
                    // 1, the first passive. Only stars below 5 do this, which covers slots 1 to 3.
                    listSkillHero[heroSelected.CurrentStar - 1].UnLockSkill();
                }
                //Title frame
                titleFrame.ActiveStar(heroSelected.CurrentStar);
                // Slot 0 and the model are rebuilt for the new star's skill id and prefab.
                listSkillHero[0].SetSkillFollowLevel(heroSelected);
                DestroyHero();
                LoadHeroCurrent(heroSelected);
            }
            FireBaseManager.UserUpgadeHeroInfo(heroSelected);
            enhancedScroller.RefreshActiveCellViews();
            LoadInfoHero(heroSelected);
            //Title frame
            titleFrame.SetInfo(heroSelected);
            heroProperty.SetInfo(heroSelected);
            LoadEffectUpgradeHero();
            this.StartBetterCoroutineLinked(WaitForButtonUpgrade(0.2f), UpdateLoop.Update);
        }

        private IEnumerator WaitForButtonUpgrade(float time) {
            yield return BetterCoroutines.WaitForSeconds(time);
            this.buttonUpgradeHero.interactable = true;
            this.buttonSellHero.interactable = true;
        }

        /// <summary>
        /// A null hero does nothing. The last remaining hero cannot be sold: an alert is shown and
        /// the button stays off until the alert's callback runs. Otherwise a confirmation dialog
        /// runs the sale only when it is confirmed.
        /// </summary>
        private void SellHero(HeroInfo heroInfo) {
            if(heroInfo == null) {
                return;
            }
            if (listHeroInfo.Count == 1){
                this.buttonSellHero.interactable = false;
                UIMainViewManager.Instance.AlertDialog.Show(LocalizeKey.Common.GameNeedOneHero, true, ()=> {
                    this.buttonSellHero.interactable = true;
                });
                return;
            }
            if(heroInfo != null) {
                UIMainViewManager.Instance.ExitsDialog.ShowDialogSellHero(() => {
                    this.buttonSellHero.interactable = false;
                    this.buttonUpgradeHero.interactable = false;
                    UIMainViewManager.Instance.AlertDialog.Show(LocalizeKey.BuyHero.MessageSellHeroSuccess);
                    this.StartBetterCoroutineLinked(SellHeroSuccess(heroInfo), UpdateLoop.Update);
                },heroInfo);
            }
        }

        public void LoadSkillHeroInfo(HeroInfo heroInfo) {
            for(int i = 0; i < this.listSkillHero.Count; i++) {
                listSkillHero[i].gameObject.SetActive(false);
            }
            //Setup status hero
            listSkillHero[0].gameObject.SetActive(true);
            listSkillHero[0].SetSkillFollowLevel(heroInfo);
            
            List<Passive.Passive> _passiveArray = heroInfo.ListPassive;
            if(!_passiveArray.IsNullOrEmpty()) {
                for(int i =0; i< _passiveArray.Count; i ++) {
                    listSkillHero[i + 1].gameObject.SetActive(true);
                    listSkillHero[i + 1].SetPassive(_passiveArray[i], heroInfo);
                }
            }            
        }

        /// <summary>
        /// The hero is removed halfway through the sell effect's duration. Its party slot is set to
        /// string.Empty instead of being removed, so the other slots keep their positions. The sale
        /// price is added as an int.
        /// </summary>
        private IEnumerator SellHeroSuccess(HeroInfo heroInfo) {
            FireBaseManager.PressSellHero_Upgrade();
            effectSellHero.gameObject.SetActive(true);
            SoundManager.BuyItemShop_Success();
            yield return BetterCoroutines.WaitForSeconds(effectSellHero.main.duration / 2f);
            Player.Instance.RemoveHero(heroInfo);
            listHeroInfo.Remove(heroInfo);
            if (Player.Instance.PartyHeroes.Exists(i => i == heroInfo.ID)) {
                Player.Instance.PartyHeroes[Player.Instance.PartyHeroes.IndexOf(heroInfo.ID)] = string.Empty;
            }
            float goldReceived = heroInfo.CalculateSellHero();
            Player.Instance.Gold += (int)goldReceived;
            heroSelected = null;
            iconSelected = null;
            // If the sold hero was the controlled one, control passes to the first remaining
            // entry. The list cannot be empty here, because selling the last hero is refused in
            // SellHero.
            if (Player.Instance.HeroController == heroInfo.ID) {
                Player.Instance.HeroController = listHeroInfo[0].ID;
            }
            listHeroInfo = GameHelper.FilterHeroesPlayerDefault();
            LoadData();
            buttonBuySlot.Refresh();
            this.buttonSellHero.interactable = true;
            this.buttonUpgradeHero.interactable = true;
            // Saving waits until the effect stops playing, so the sale is written only after the
            // effect ends.
            while (effectSellHero.isPlaying){
                yield return BetterCoroutines.WaitForEndOfFrame;
            }      
            effectSellHero.gameObject.SetActive(false);
            DataManager.Instance.SavePlayerSetting();
        }
        #region Implement IEnhancedScrollerDelegate
        public int GetNumberOfCells(EnhancedScroller scroller) {
            return listHeroInfo.Count;
        }

        /// <summary>
        /// Every cell has the same size, 232.
        /// </summary>
        public float GetCellViewSize(EnhancedScroller scroller, int dataIndex) {
            return 200 + 32;
        }

        /// <summary>
        /// The cell comes from the scroller's pool, so its transform is reset first. The last data
        /// index is flagged as the end cell. SelectedHero is handed to the cell so that a tap on
        /// the cell selects that hero.
        /// </summary>
        public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex) {
            HeroIconElement cellView = scroller.GetCellView(ceellViewPrefabs) as HeroIconElement;
            cellView.transform.localScale = Vector3.one;
            cellView.transform.localPosition = Vector3.zero;
            bool isEndCell = false;
            if(dataIndex == listHeroInfo.Count -1) {
                isEndCell = true;
            }
            cellView.SetHeroIconUpgradeHero(listHeroInfo[dataIndex], isEndCell, heroSelected, SelectedHero);
            return cellView;
        }
        #endregion
    }
}
