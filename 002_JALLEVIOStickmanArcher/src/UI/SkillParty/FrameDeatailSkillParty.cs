/*
 * Shows the detail panel of one skill party: its name, its icon, a star page with its description,
 * and the hero requirements for that page through FrameHeroRequriment. Pages run from 0 to 2. The
 * next and previous buttons step indexPageSkill, refresh the description, and pass the page plus
 * one as the star level to the requirement frame. Set clears old listeners and labels before
 * adding new ones, so calling it again for another skill does not stack handlers.
 */
using System.Collections.Generic;
using JALLEVIO.StickmanArcher.Helper;
using JALLEVIO.StickmanArcher.Manager;
using JALLEVIO.StickmanArcher.Sound;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

    namespace JALLEVIO.StickmanArcher.UI.SkillParty
{
    public class FrameDeatailSkillParty : MonoBehaviour
    {
        [SerializeField]
        private FrameHeroRequriment frameHero;
        [SerializeField]
        private Text labelSkillName;
        [SerializeField]
        private Button buttonNextSkillStar;
        [SerializeField]
        private Button buttonPreviousSkillStar;
        [SerializeField]
        private Text labelDescSkill;
        [SerializeField]
        private Image iconSkill;
        [SerializeField]
        private Image iconButtonNextSkill;
        [SerializeField]
        private Image iconButtonPreviousSkill;
        [SerializeField]
        private List<GameObject> listStarSkill;
        /// <summary>
        /// Current star page, kept between 0 and 2 because CheckButtonSkill disables the buttons at
        /// either end; page 0 maps to star 1.
        /// </summary>
        private int indexPageSkill;

        void OnDisable()
        {
            this.Dispose();
            iconSkill.gameObject.SetActive(false);
        }

        public void Set(Data.Constant.SkillParty skillParty)
        {
            // Dispose removes the previous skill's button listeners. Without it each Set would add
            // another handler, and one click would step several pages.
            this.Dispose();
            iconSkill.gameObject.SetActive(true);
            this.labelSkillName.text = LocalizeKey.SkillParty.GetTitleSkillParty(skillParty).ToUpper();
            iconSkill.overrideSprite = GameHelper.GetSpriteSkillParty(skillParty);
            indexPageSkill = 0;
            // CheckButtonSkill runs before the description is read, so the star marker and button
            // states already match page 0.
            CheckButtonSkill();
            this.labelDescSkill.text = LocalizeKey.SkillParty.GetDescSkillParty(skillParty, indexPageSkill);
            this.buttonNextSkillStar.onClick.AddListener(() => {
                SoundManager.ButtonClick();
                NextSkill();
                this.labelDescSkill.text = LocalizeKey.SkillParty.GetDescSkillParty(skillParty, indexPageSkill);
                // The requirement frame gets star = page + 1; for example, page 2 asks for star-3
                // entries.
                this.frameHero.Set(skillParty, indexPageSkill + 1);
            });
            this.buttonPreviousSkillStar.onClick.AddListener(() => {
                SoundManager.ButtonClick();
                PreviousSkill();
                this.labelDescSkill.text = LocalizeKey.SkillParty.GetDescSkillParty(skillParty, indexPageSkill);
                this.frameHero.Set(skillParty, indexPageSkill + 1);
            });
            this.frameHero.Set(skillParty, indexPageSkill + 1);
        }

        private void Dispose()
        {
            this.labelDescSkill.text = string.Empty;
            this.labelSkillName.text = string.Empty;
            this.buttonNextSkillStar.onClick.RemoveAllListeners();
            this.buttonPreviousSkillStar.onClick.RemoveAllListeners();
            for(int i = 0; i < listStarSkill.Count; i++)
            {
                listStarSkill[i].SetActive(false);
            }
        }

        void PreviousSkill()
        {
            indexPageSkill--;
            CheckButtonSkill();
        }
        void NextSkill()
        {
            indexPageSkill++;
            CheckButtonSkill();    
        }
        /// <summary>
        /// Hides all star markers, then sets the buttons for the current page. Previous is disabled
        /// and grayed at page 0, next at page 2 or above, and both are active on page 1. The marker
        /// at indexPageSkill is then shown, so listStarSkill needs at least three entries.
        /// </summary>
        void CheckButtonSkill()
        {
            for (int i = 0; i < listStarSkill.Count; i++)
            {
                listStarSkill[i].SetActive(false);
            }
            if (indexPageSkill <= 0)
            {
                buttonNextSkillStar.interactable = true;
                iconButtonNextSkill.material = null;
                buttonPreviousSkillStar.interactable = false;
                iconButtonPreviousSkill.material = GameManager.Instance.GrayScale;
            }
            else if (indexPageSkill >= 2)
            {
                buttonNextSkillStar.interactable = false;
                iconButtonNextSkill.material = GameManager.Instance.GrayScale;
                buttonPreviousSkillStar.interactable = true;
                iconButtonPreviousSkill.material = null;
            }
            else
            {
                buttonNextSkillStar.interactable = true;
                iconButtonNextSkill.material = null;
                buttonPreviousSkillStar.interactable = true;
                iconButtonPreviousSkill.material = null;
            }
            listStarSkill[indexPageSkill].SetActive(true);
        }
    }
}
