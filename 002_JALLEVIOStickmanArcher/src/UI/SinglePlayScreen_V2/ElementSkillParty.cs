/*
 * Renders one skill-party row in a scrolling list: the skill icon, its star tier, and portraits of
 * the heroes it requires, each grayed out unless the current party has a hero with the same base
 * name and star. Set clears the recycled cell, picks a two-hero or three-hero layout, then
 * ActiveSkillParty enables or grays the whole row. Only active rows get a click handler and a
 * refresh callback, so RefreshCellView only moves the check mark on rows the player can select.
 * Selecting a row also updates the shared Player.Instance.IdCurrentSkillParty, which every row
 * reads to draw its check mark.
 */
using System;
using System.Collections.Generic;
using JALLEVIO.StickmanArcher.Data;
using JALLEVIO.StickmanArcher.Helper;
using JALLEVIO.StickmanArcher.Info;
using JALLEVIO.StickmanArcher.Manager;
using EnhancedUI.EnhancedScroller;
using UnityEngine;
using UnityEngine.UI;

namespace JALLEVIO.StickmanArcher.UI.SinglePlayScreen_V2
{
    /// <summary>
    /// Element skillParty
    /// </summary>
    public class ElementSkillParty : EnhancedScrollerCellView
    {
        [SerializeField] private Image               spriteSkill            = null;
        [SerializeField] private Button              buttonSelectSkill      = null;
        [SerializeField] private GameObject          iconCheckMark          = null;
        /// <summary>
        /// Portrait slots. The two-hero layout fills slots 0 and 3 and leaves 1 and 2 hidden. The
        /// three-hero layout fills slots 0, 1, 2 in requirement order.
        /// </summary>
        [SerializeField] private List<HeroIconElement> listHeroIcon           = null;
        [SerializeField] private List<GameObject>      listObjectAdds         = null; /*[0]: add, [1]: greater, [2]: forward_slash*/
        /// <summary>
        /// One object per star tier. A skill with SkillStar n shows element n-1, so SkillStar 2
        /// shows listStar[1].
        /// </summary>
        [SerializeField] private List<GameObject>      listStar               = null;

        /// <summary>
        /// Set only for active rows; it redraws the check mark from Player.Instance, so a selection
        /// change elsewhere shows up on RefreshCellView.
        /// </summary>
        private Action onRefreshElement = null;

        private void OnDisable() 
        {
            // Hides every slot and drops listeners so a disabled cell holds no click handler into
            // the frame.
            Dispose();
        }

        public void Set(
            Data.ElementSkillParty skillParty, List<HeroInfo> listHeroParty, Action<Data.ElementSkillParty, ElementSkillParty> selectSkillParty)
        {
            // The scroller reuses cells, so every slot, star, listener and refresh callback from a
            // previous binding is cleared before new data is drawn.
            Dispose();
            // A skill needs at least two required heroes; zero or one throws before anything is
            // drawn.
            if (skillParty.ListHeroRequriment.Count <= 1)
            {
                throw new Exception("sai cmnr, hero requriment must count >= 2");
            }
            
            // Exactly two requirements use the split layout; three or more go to the per-index
            // layout.
            if (skillParty.ListHeroRequriment.Count == 2)
            {
                Set_2_HeroRequriment(skillParty, listHeroParty, selectSkillParty);
            }
            else
            {
                Set_3_HeroRequriment(skillParty, listHeroParty, selectSkillParty);
            }
        }

        private void Set_2_HeroRequriment(
            Data.ElementSkillParty skillParty, List<HeroInfo> listHeroParty, Action<Data.ElementSkillParty, ElementSkillParty> selectSkillParty)
        {
            listStar[skillParty.SkillStar - 1].SetActive(true);
            
            listHeroIcon[0].gameObject.SetActive(true);
            // The atlas key is the base name plus "_" plus the star, so a required hero at star 3
            // looks up "<BaseName>_3".
            string base_name_0 = skillParty.ListHeroRequriment[0].BaseName + "_" + skillParty.ListHeroRequriment[0].CurrentStar;
            listHeroIcon[0].SetSpriteFollowStar(base_name_0, skillParty.ListHeroRequriment[0].CurrentStar);
            
            listHeroIcon[3].gameObject.SetActive(true);
            string base_name_1 = skillParty.ListHeroRequriment[1].BaseName + "_" + skillParty.ListHeroRequriment[1].CurrentStar;
            listHeroIcon[3].SetSpriteFollowStar(base_name_1, skillParty.ListHeroRequriment[1].CurrentStar);
            
            listObjectAdds[2].SetActive(true);
            
            bool isActive = true;
            for (int i = 0; i < skillParty.ListHeroRequriment.Count; i++)
            {
                // A party hero satisfies a requirement only if both BaseName and CurrentStar
                // match; the same hero at a different star does not count.
                bool hasExists = listHeroParty.Exists(skill =>
                    skill.BaseName == skillParty.ListHeroRequriment[i].BaseName && skill.CurrentStar == skillParty.ListHeroRequriment[i].CurrentStar);

                if (!hasExists)
                {
                    // One missing hero disables the whole skill, but the loop keeps going so every
                    // portrait still gets its own gray state.
                    isActive = false;
                }
                
                if (i == 0)
                {
                    listHeroIcon[0].LoadGrayImage(!hasExists);
                }
                else
                {
                    listHeroIcon[3].LoadGrayImage(!hasExists);
                }
            }
            
            ActiveSkillParty(skillParty, isActive, selectSkillParty);
        }

        private void Set_3_HeroRequriment(
            Data.ElementSkillParty skillParty, List<HeroInfo> listHeroParty, Action<Data.ElementSkillParty, ElementSkillParty> selectSkillParty)
        {
            bool isActive = true;
            listStar[skillParty.SkillStar - 1].SetActive(true);
            for (int i = 0; i < skillParty.ListHeroRequriment.Count; i++)
            {
                listHeroIcon[i].gameObject.SetActive(true);
                string base_name = skillParty.ListHeroRequriment[i].BaseName + "_" + skillParty.ListHeroRequriment[i].CurrentStar;
                listHeroIcon[i].SetSpriteFollowStar(base_name, skillParty.ListHeroRequriment[i].CurrentStar);
                
                bool hasExists = listHeroParty.Exists(skill =>
                    skill.BaseName == skillParty.ListHeroRequriment[i].BaseName && skill.CurrentStar == skillParty.ListHeroRequriment[i].CurrentStar);
                if (!hasExists)
                {
                    isActive = false;
                }
            
                listHeroIcon[i].LoadGrayImage(!hasExists);
            }
            
            listObjectAdds[0].SetActive(true);
            listObjectAdds[1].SetActive(true);
            ActiveSkillParty(skillParty, isActive, selectSkillParty);
        }

        private void ActiveSkillParty(Data.ElementSkillParty skillParty, bool isActive, Action<Data.ElementSkillParty, ElementSkillParty> selectSkillParty)
        {
            // Inactive rows keep no click listener after Dispose, so the button is also made
            // non-interactable.
            buttonSelectSkill.interactable     = isActive;
            switch (skillParty.SkillType)
            {
                case Data.Constant.SkillParty.Rain_Arrows:
                    spriteSkill.overrideSprite = GameManager.Instance.AtlasUI.DictAtlas["skill_party_rain_arrow"];
                    break;
            }

            // A null material restores normal rendering; the shared grayscale material marks a
            // skill the party cannot use.
            spriteSkill.material = isActive ? null : GameManager.Instance.GrayScale;

            if (isActive)
            {
                // If nothing is selected yet, the first active row to be set claims the selection,
                // so a check mark appears without any click.
                if (string.IsNullOrEmpty(Player.Instance.IdCurrentSkillParty))
                {
                    Player.Instance.SetCurrentSkillParty(skillParty.Id);
                }

                iconCheckMark.SetActive(skillParty.Id == Player.Instance.IdCurrentSkillParty);
                // The handler passes both the data and this cell to the frame's callback; a null
                // callback makes the click do nothing.
                buttonSelectSkill.onClick.AddListener(() =>
                {
                    if (selectSkillParty != null) selectSkillParty(skillParty, this);
                });
                onRefreshElement = () =>
                {
                    iconCheckMark.SetActive(skillParty.Id == Player.Instance.IdCurrentSkillParty);
                };
            }
        }

        public override void RefreshCellView()
        {
            // Inactive rows have no callback, so a refresh leaves them unchanged.
            if(onRefreshElement != null) onRefreshElement();
        }

        private void Dispose()
        {
            // Removing all listeners first stops handlers from stacking each time a recycled cell
            // is set again.
            buttonSelectSkill.onClick.RemoveAllListeners();
            iconCheckMark.SetActive(false);
            for (int i = 0; i < listHeroIcon.Count; i++)
            {
                listHeroIcon[i].gameObject.SetActive(false);
                listHeroIcon[i].DisplayIconLevel(false);
            }
            
            for (int i = 0; i < listObjectAdds.Count; i++)
            {
                listObjectAdds[i].gameObject.SetActive(false);
            }

            for (int i = 0; i < listStar.Count; i++)
            {
                listStar[i].gameObject.SetActive(false);
            }
            onRefreshElement = null;
        }
    }
}
