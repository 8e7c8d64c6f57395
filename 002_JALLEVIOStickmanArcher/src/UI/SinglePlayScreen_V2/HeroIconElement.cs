/*
 * Draws one hero portrait cell: sprite by base name and star, upgrade level, "new" badge,
 * main-controller badge, rarity stars, and a selection state that grays the portrait and shows a
 * check mark. It is set up in different ways for single-play party selection, hero upgrade, hero
 * purchase, and the required-hero slots of skill-party rows, which call SetSpriteFollowStar and
 * LoadGrayImage directly. Dispose resets the badges, rarity groups and refresh callback before
 * each binding because cells are reused. The selection-based setters store a closure that
 * RefreshCellView runs again, so refreshing the scroller redraws from current player state.
 */
using System;
using System.Collections.Generic;
using JALLEVIO.StickmanArcher.Data;
using JALLEVIO.StickmanArcher.Data.Base;
using JALLEVIO.StickmanArcher.Helper;
using JALLEVIO.StickmanArcher.Info;
using JALLEVIO.StickmanArcher.Manager;
using EnhancedUI.EnhancedScroller;
using Sirenix.OdinInspector;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace JALLEVIO.StickmanArcher.UI.SinglePlayScreen_V2
{
    /// <summary>
    /// Hero icon element
    /// </summary>
    public class HeroIconElement : EnhancedScrollerCellView
    {
        [SerializeField] [Required] private Image          avatarHero            = null;
        [SerializeField] [Required] private TextMeshProUGUI labelLevelUpgrade     = null;
        [SerializeField] [Required] private GameObject     objectHeroNew         = null;
        [SerializeField] [Required] private GameObject     lineObject            = null;
        [SerializeField] [Required] private Button         button                = null;
        [SerializeField] [Required] private GameObject     objectCheckMark       = null;
        [SerializeField] private GameObject              iconMainController    = null;
        /// <summary>
        /// One star group per maximum star count; a hero with max star m uses element m-1, and
        /// Dispose hides them all.
        /// </summary>
        [SerializeField] private List<IconRarityHero>    listRarity            = null;

        /// <summary>
        /// Stored by the setters and run by RefreshCellView to redraw this cell with its last-bound
        /// data.
        /// </summary>
        private Action onRefresh = null;
        private bool   isOn      = false;

        public GameObject ObjectHeroNew => objectHeroNew;

        /// <summary>
        /// The setter changes the visuals too: selected means grayscale avatar, visible check mark
        /// and hidden "new" badge. Setting false clears the gray and the check mark but does not
        /// bring back the badge.
        /// </summary>
        public bool IsOn
        {
            set
            {
                isOn = value;
                avatarHero.material = isOn ? GameManager.Instance.GrayScale : null;
                objectCheckMark.SetActive(isOn);
                if(isOn && objectHeroNew.activeSelf) objectHeroNew.SetActive(false);
            }
            get { return isOn; }
        }

        public Button Button => button;
        
        private void OnDisable() 
        {
            Dispose();
            // Listeners are removed only on disable, not in Dispose, so Dispose can run during a
            // rebind without touching the button.
            button.onClick.RemoveAllListeners();
        }

        #region ==================================== Public Method ====================================

        /// <summary>
        /// Dispose hero icon element
        /// </summary>
        public void Dispose()
        {
            labelLevelUpgrade.text = string.Empty;
            objectHeroNew.SetActive(false);
            onRefresh = null;
            isOn = false;
            objectHeroNew.SetActive(false);
            objectCheckMark.SetActive(false);
            iconMainController.SetActive(false);
            for (int i = 0; i < listRarity.Count; i++)
            {
                listRarity[i].gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Ẩn sao độ hiếm
        /// </summary>
        public void HiddenStarRairity()
        {
            for (int i = 0; i < listRarity.Count; i++)
            {
                listRarity[i].gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Set hero info
        /// </summary>
        public void SetHeroIconSinglePlay(HeroInfo info, bool isLastIndex, List<string> partyHeroes, Action<HeroInfo, HeroIconElement> actionSelectHero)
        {
            // Dispose, then remove listeners, so a reused cell starts with no badge, rarity or old
            // handler.
            Dispose();
            RemoveEventButton();
            LoadInfoHero(info);
            // Selection means this hero's ID appears in the given party list; it comes after
            // LoadInfoHero so a selected hero's "new" badge stays hidden.
            IsOn = partyHeroes.Exists(i => i == info.ID);
            // The separator line is hidden on the last item.
            lineObject.SetActive(!isLastIndex);
            button.onClick.AddListener(() =>
            {
                if(actionSelectHero != null) actionSelectHero(info, this);
            }); 
            onRefresh = () =>
            {
                // Refresh rebinds against the live Player.Instance.PartyHeroes instead of the list
                // passed in, so check marks follow party changes.
                SetHeroIconSinglePlay(info, isLastIndex, Player.Instance.PartyHeroes, actionSelectHero);
            };
        }
        
        /// <summary>
        /// Set hero info
        /// </summary>
        public void SetHeroIconUpgradeHero(HeroInfo info, bool isLastIndex, HeroInfo heroSelected, Action<HeroInfo, HeroIconElement> actionSelectedHero)
        {
            Dispose();
            // With no selected hero, this cell reports itself through the callback as it is bound;
            // otherwise it is marked on only when its ID matches.
            if (heroSelected == null)
            {
                actionSelectedHero?.Invoke(info, this);
            }
            else
            {
                IsOn = info.ID == heroSelected.ID;
            }
            
            
            
            // Runs after IsOn, so the "new" badge follows info.IsNewHero even on the selected
            // hero.
            LoadInfoHero(info);
            lineObject.SetActive(!isLastIndex);
            button.onClick.AddListener(() =>
            {
                if(actionSelectedHero != null) actionSelectedHero(info, this);
            }); 
            onRefresh = () =>
            {
                // Refresh reloads only the hero info; the selection state from the last bind
                // stays.
                LoadInfoHero(info);
            };
        }
        
        /// <summary>
        /// Set hero info
        /// </summary>
        public void SetHeroIconBuyHero(HeroInfo info, bool isLastIndex)
        {
            // No Dispose, button binding or refresh callback here; only portrait, level, badges,
            // rarity and separator are updated.
            LoadInfoHero(info);
            lineObject.SetActive(!isLastIndex);
        }

        /// <summary>
        /// Load image gray 
        /// </summary>
        public void LoadGrayImage(bool isOn)
        {
            // Same gray material as IsOn, but without changing isOn or the check mark; skill-party
            // rows use it to mark required heroes missing from the party.
            avatarHero.material = isOn ? GameManager.Instance.GrayScale : null;
        }
        
        /// <summary>
        /// set sprite
        /// </summary>
        public void SetSprite(string name, int level)
        {
            avatarHero.overrideSprite = GameManager.Instance.AtlasUI.GetSprite(name);
            labelLevelUpgrade.text = level.ToString();
            objectHeroNew.SetActive(false); 
        }

        /// <summary>
        /// Load info hero 
        /// </summary>
        public void LoadInfoHero(HeroInfo info)
        {
            // The badge shows only for the hero whose ID equals Player.Instance.HeroController.
            iconMainController.SetActive(Player.Instance.HeroController == info.ID);
            if (iconMainController.activeSelf)
            {
                // The badge image is the first child; native size then 0.7 scale keeps it in
                // proportion to its sprite.
                Image iconMain = iconMainController.transform.GetChild(0).GetComponent<Image>();
                iconMain.SetNativeSize();
                iconMain.transform.localScale = 0.7f * Vector3.one; 
            }
            // The same "<BaseName>_<CurrentStar>" atlas key used by the skill-party rows, so a
            // star-2 hero loads "<BaseName>_2".
            string base_name = info.BaseName + "_" + info.CurrentStar;
            avatarHero.overrideSprite = GameManager.Instance.AtlasUI.GetSprite(base_name);
            labelLevelUpgrade.text = info.CurrentLevelUpgrade.ToString();
            objectHeroNew.SetActive(info.IsNewHero);
            // The max star comes from static hero data looked up by info.Name, not from HeroInfo.
            BaseHero baseHero = DataManager.BaseHeroes[info.Name];
            SetRarityHero(info.CurrentStar, baseHero.MaxStar);
        }
        
        public void SetSpriteFollowStar(string base_name, int maxRarity)
        {
            avatarHero.overrideSprite = GameManager.Instance.AtlasUI.GetSprite(base_name);
            // The star value picks the group and every star in it is lit; a required hero at star
            // 3 uses group 2 and shows three lit stars. The level label is hidden because these
            // portraits show no level.
            listRarity[maxRarity - 1].gameObject.SetActive(true);
            listRarity[maxRarity -1].SetStarActive();
            DisplayIconLevel(false);
        }
        
        /// <summary>
        /// Set begin star hero
        /// </summary>
        public void SetRarityHero(int currentRarity, int maxRarity)
        {
            // maxRarity picks the group and SetRarity lights stars within it; current 2 of max 4
            // uses group 3 with two lit stars.
            listRarity[maxRarity - 1].gameObject.SetActive(true);
            listRarity[maxRarity - 1].SetRarity(currentRarity, maxRarity);
        }

        /// <summary>
        /// Refresh icon
        /// </summary>
        public override void RefreshCellView()
        {
            if(onRefresh != null) onRefresh();
        }

        /// <summary>
        /// Set event button
        /// </summary>
        public void SetEventButton(Action actionButtonClick)
        {
            // Clearing first means one call replaces any earlier handler instead of adding to it.
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(() =>
            {
                actionButtonClick?.Invoke();
            });
        }
        
        
        /// <summary>
        /// Remove event button
        /// </summary>
        public void RemoveEventButton()
        {
            button.onClick.RemoveAllListeners();
        }
        
        /// <summary>
        /// disable icon
        /// </summary>
        public void DisableIcon()
        {
            iconMainController.SetActive(false);
            objectCheckMark.SetActive(false);
            objectHeroNew.SetActive(false);
        }
        
        /// <summary>
        /// Load info hero list
        /// </summary>
        public void LoadInfoHeroList(string baseName)
        {
            avatarHero.overrideSprite = GameManager.Instance.AtlasUI.GetSprite(baseName);
        }
        
        /// <summary>
        /// Display iconMainController
        /// </summary>
        public void DisplayIconMainController(bool show)
        {
            iconMainController.SetActive(show);
            if (iconMainController.activeSelf)
            {
                Image iconMain = iconMainController.transform.GetChild(0).GetComponent<Image>();
                iconMain.SetNativeSize();
                iconMain.transform.localScale = 0.7f * Vector3.one; 
            }
        }

        /// <summary>
        /// Display icon level
        /// </summary>
        public void DisplayIconLevel(bool isShown)
        {
            // The label's parent is toggled, so any background grouped with the level text hides
            // with it.
            labelLevelUpgrade.transform.parent.gameObject.SetActive(isShown);
        }

        #endregion
    }
}
