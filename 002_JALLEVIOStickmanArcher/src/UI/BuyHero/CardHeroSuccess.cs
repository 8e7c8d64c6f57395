/*
 * Fills a hero card with the hero's level, its attack and health at that level, a row of star
 * icons, and background and avatar sprites taken from two resource atlases. Show runs Dispose
 * first, so each call starts from blank labels and hidden stars. OnDisable resets the card again
 * and also clears every text in listText and every image tint in listImages.
 */
using System.Collections.Generic;
using JALLEVIO.StickmanArcher.Data.Atlas;
using JALLEVIO.StickmanArcher.Helper;
using JALLEVIO.StickmanArcher.Info;
using JALLEVIO.StickmanArcher.Manager;
using JALLEVIO.StickmanArcher.Sound;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace JALLEVIO.StickmanArcher.UI.BuyHero
{
    public class CardHeroSuccess : MonoBehaviour
    {
        [SerializeField] private Sprite sprite_star_active;
        [SerializeField] private Sprite sprite_star_inactive;
        [SerializeField] private Vector3 originScale;
        [SerializeField] private Text labelPropertyHeath;
        [SerializeField] private Text labelPropertyAttack;
        [SerializeField] private Text labelCurrentLevel;
        [SerializeField] private Image backgroundIcon;
        [SerializeField] private Image avatarHero;
        [SerializeField] private List<Image> listStarHero;

        [SerializeField]
        private List<Image> listImages;

        [SerializeField] private List<Text> listText;
        /// <summary>
        /// Does the same reset as the start of Show and then clears the extra text and color lists,
        /// so a re-enabled card shows nothing from before until Show is called.
        /// </summary>
        private void OnDisable()
        {
            Dispose();
            //Clear text 
            ClearAlltext();

            ClearAllImageColor();
        }

        public void Show(HeroInfo heroInfo)
        {
            Dispose();
            transform.localScale = originScale;
            labelCurrentLevel.text = (heroInfo.CurrentLevelUpgrade).ToString();
            // The calculated values are cast to int, which drops the fraction instead of rounding,
            // so 12.9 shows as 12.
            labelPropertyAttack.text =
                ((int)heroInfo.CalculateAttackUpgradeHero(heroInfo.CurrentLevelUpgrade)).ToString();
            labelPropertyHeath.text =
                ((int)heroInfo.CalculateHeathValueUpgradeHero(heroInfo.CurrentLevelUpgrade)).ToString();
            //display star 
            for (int i = 0; i < heroInfo.MaxStar; i++)
            {
                listStarHero[i].gameObject.SetActive(true);
                if (i >= heroInfo.CurrentStar)
                {
                    listStarHero[i].overrideSprite = sprite_star_inactive;
                }
                else
                {
                    listStarHero[i].overrideSprite = sprite_star_active;
                }
            }

            DataAtlas dataBackround = Resources.Load("Card_Hero/Background", typeof(DataAtlas)) as DataAtlas;

            DataAtlas dataAvatar = Resources.Load("Card_Hero/Avatar", typeof(DataAtlas)) as DataAtlas;

            Sprite backgroundSprite = dataBackround.GetSpriteFromList("background_card_" + heroInfo.BaseName);

            // The avatar key includes the star count, so the portrait changes as the hero gains
            // stars; at three stars it is BaseName followed by "_3".
            string avatarName = heroInfo.BaseName + "_" + heroInfo.CurrentStar;

            Sprite avatarSprite = dataAvatar.GetSpriteFromList(avatarName);

            backgroundIcon.overrideSprite = backgroundSprite;
            avatarHero.overrideSprite = avatarSprite;
            // Resizes the avatar rect to the pixel size of the new sprite.
            avatarHero.SetNativeSize();
        }

        private void Dispose()
        {
            labelCurrentLevel.text = string.Empty;
            labelPropertyAttack.text = string.Empty;
            labelPropertyHeath.text = string.Empty;
            for (int i = 0; i < listStarHero.Count; i++)
            {
                listStarHero[i].gameObject.SetActive(false);
            }
        }

        private void ClearAlltext()
        {
            for (int i = 0; i < listText.Count; i++)
            {
                listText[i].text = string.Empty;
            }
        }

        private void ClearAllImageColor()
        {
            // Sets every listed image to the color parsed from #FFFFFFFF, which removes any tint
            // applied while the card was shown.
            Color color = GameHelper.StringToColor("#FFFFFFFF");
            for (int i = 0; i < listImages.Count; i++)
            {
                listImages[i].color = color;
            }
        }
    }
}
