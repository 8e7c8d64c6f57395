/*
 * Lists the hero combinations that unlock one skill party at a given star level, one combination
 * per page. Set filters DataManager.ListAllSkillParties by skill type and star, throws when
 * nothing matches, and shows the page buttons only when several entries match. LoadDataHero lays
 * out one page. Two heroes go into icon slots 0 and 3 with add-marker 2 between them, and three
 * heroes go into slots 0 to 2 with add-markers 0 and 1. The icon list therefore needs at least
 * four entries and the add-marker list at least three.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using JALLEVIO.StickmanArcher.UI.SinglePlayScreen_V2;
using JALLEVIO.StickmanArcher.Data;
using JALLEVIO.StickmanArcher.Sound;
using JALLEVIO.StickmanArcher.Manager;
using Utilities;

namespace JALLEVIO.StickmanArcher.UI.SkillParty
{
    public class FrameHeroRequriment : MonoBehaviour
    {
        [SerializeField]
        private Button buttonNextHero;
        [SerializeField]
        private Button buttonPreviousHero;
        [SerializeField]
        private List<HeroIconElement> listHeroIcon;
        [SerializeField]
        private List<GameObject> listObjectAdds;

        /// <summary>
        /// Matching entries for the current skill and star; null after Dispose.
        /// </summary>
        private List<Data.ElementSkillParty> listSkill;
        private int indexPage;

        void OnDisable()
        {
            this.Dispose();
        }

        private void Dispose()
        {
            listSkill = null;
            this.buttonNextHero.onClick.RemoveAllListeners();
            this.buttonPreviousHero.onClick.RemoveAllListeners();

            this.buttonNextHero.gameObject.SetActive(false);
            this.buttonPreviousHero.gameObject.SetActive(false);

            for (int i = 0; i < listHeroIcon.Count; i++)
            {
                listHeroIcon[i].gameObject.SetActive(false);
            }
            for (int i = 0; i < listObjectAdds.Count; i++)
            {
                listObjectAdds[i].SetActive(false);
            }
        }
        public void Set(Data.Constant.SkillParty skillParty, int maxStar)
        {
            Dispose();
            listSkill = new List<Data.ElementSkillParty>();
            // Only entries whose SkillType and SkillStar both match are kept; for maxStar 2, only
            // the star-2 rows of this skill remain.
            listSkill = DataManager.ListAllSkillParties.FindAll((i) => { return i.SkillType == skillParty && i.SkillStar == maxStar; });
            if(listSkill.IsNullOrEmpty<Data.ElementSkillParty>())
            {
                throw new System.Exception("why hasn't skill party");
            }

            // With a single match the page buttons stay hidden, so indexPage stays at 0.
            buttonNextHero.gameObject.SetActive(listSkill.Count > 1);
            buttonPreviousHero.gameObject.SetActive(listSkill.Count > 1);
            indexPage = 0;

            CheckButton();
            this.LoadDataHero(indexPage);

            // Listeners are added after Dispose cleared the old ones, so repeated Set calls keep
            // one handler per button. Each click moves one page and redraws it, and CheckButton
            // disables the button at either end so indexPage stays inside the list.
            buttonNextHero.onClick.AddListener(() => {
                SoundManager.ButtonClick();
                indexPage++;
                CheckButton();
                this.LoadDataHero(indexPage);
            });
            buttonPreviousHero.onClick.AddListener(() => {
                SoundManager.ButtonClick();
                indexPage--;
                CheckButton();
                this.LoadDataHero(indexPage);
            });
        }
        void LoadDataHero(int index)
        {
            // All icons and add-markers are hidden first, so a two-hero page does not keep the
            // third icon from an earlier three-hero page.
            for (int i = 0; i < listHeroIcon.Count; i++)
            {
                listHeroIcon[i].gameObject.SetActive(false);
            }
            for(int i = 0; i < listObjectAdds.Count; i++)
            {
                listObjectAdds[i].SetActive(false);
            }
            // Only combinations of exactly two or three heroes are laid out; any other count
            // throws.
            if(listSkill[index].ListHeroRequriment.Count == 2)
            {
                Set_2_HeroRequriment(this.listSkill[index]);
            }
            else if(listSkill[index].ListHeroRequriment.Count == 3)
            {
                Set_3_HeroRequriment(this.listSkill[index]);
            }
            else
            {
                throw new System.Exception("why hasn't skill party");
            }
        }
        /// <summary>
        /// Previous is disabled on the first page and next on the last. The first check wins, so
        /// with one match next stays interactable, but its button is hidden.
        /// </summary>
        void CheckButton()
        {
            if (indexPage <= 0)
            {
                buttonNextHero.interactable = true;
                buttonPreviousHero.interactable = false;
            }
            else if (indexPage >= this.listSkill.Count - 1)
            {
                buttonNextHero.interactable = false;
                buttonPreviousHero.interactable = true;
            }
            else
            {
                buttonPreviousHero.interactable = true;
                buttonNextHero.interactable = true;
            }
        }

        void Set_2_HeroRequriment(Data.ElementSkillParty skillParty)
        {
            listHeroIcon[0].gameObject.SetActive(true);
            // The sprite name is the hero's BaseName, an underscore and its CurrentStar; for
            // example, star 3 gives BaseName_3.
            string heroName = skillParty.ListHeroRequriment[0].BaseName + "_" + skillParty.ListHeroRequriment[0].CurrentStar;
            listHeroIcon[0].SetSpriteFollowStar(heroName, skillParty.ListHeroRequriment[0].CurrentStar);     

            listHeroIcon[3].gameObject.SetActive(true);
            string heroName1 = skillParty.ListHeroRequriment[1].BaseName + "_" + skillParty.ListHeroRequriment[1].CurrentStar;
            listHeroIcon[3].SetSpriteFollowStar(heroName1, skillParty.ListHeroRequriment[1].CurrentStar);

            listObjectAdds[2].SetActive(true);
        }       
        void Set_3_HeroRequriment(Data.ElementSkillParty skillParty)
        {
            for(int i = 0; i < skillParty.ListHeroRequriment.Count; i++)
            {
                listHeroIcon[i].gameObject.SetActive(true);
                string heroName = skillParty.ListHeroRequriment[i].BaseName + "_" + skillParty.ListHeroRequriment[i].CurrentStar;
                listHeroIcon[i].SetSpriteFollowStar(heroName, skillParty.ListHeroRequriment[i].CurrentStar);
            }

            listObjectAdds[0].SetActive(true);
            listObjectAdds[1].SetActive(true);
        }   
    }
}
