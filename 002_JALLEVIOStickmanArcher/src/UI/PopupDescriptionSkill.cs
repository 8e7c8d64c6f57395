/*
 * Fills one popup panel with an icon, title and description for a hero skill, a passive, a
 * currency amount, an item stack or a hero, then shows it. Each public method fills its fields
 * from the localization helpers and the UI atlas, then ends in the shared Show. Show resets the
 * transform and can start a rise-and-shrink tween that hides the panel when it finishes. Hide
 * returns the panel to scale one at the local origin, and OnDisable clears the content and kills
 * running tweens.
 */
using JALLEVIO.StickmanArcher.Data;
using JALLEVIO.StickmanArcher.Data.Shop;
using JALLEVIO.StickmanArcher.Helper;
using JALLEVIO.StickmanArcher.Info;
using JALLEVIO.StickmanArcher.Manager;
using JALLEVIO.StickmanArcher.UI.SinglePlayScreen_V2;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using HeroInfo = JALLEVIO.StickmanArcher.Info.HeroInfo;
namespace JALLEVIO.StickmanArcher.UI
{
    /// <summary>
    /// Floating detail popup for a hero skill, passive, currency, item or hero; each Show call
    /// first clears the earlier one with Dispose, then turns on only its own icon.
    /// </summary>
    public class PopupDescriptionSkill : MonoBehaviour
    {
        [SerializeField] private Image iconNormal;
        [SerializeField] private Image iconItem;
        [SerializeField] private Image iconGold;
        [SerializeField] private Image iconDiamond;
        [SerializeField] private HeroIconElement heroIcon; 
        [SerializeField] private Text labelTitle;
        [SerializeField] private Text labelDescription;

        private void OnDisable()
        {
            Dispose();

            if (DOTween.IsTweening(transform))
                DOTween.Kill(transform);
        }

        /// <summary>
        /// hasTween defaults to false here and in ShowSkillPassive, so skill popups stay until Hide
        /// is called. The currency, item and hero variants default to true, so those popups float
        /// away on their own.
        /// </summary>
        public void ShowSkill(HeroInfo heroInfo, bool hasTween = false)
        {
            Dispose();
            iconNormal.gameObject.SetActive(true);
            iconNormal.overrideSprite = GameManager.Instance.AtlasUI.GetSpriteIconSkillHero(heroInfo); ;
            this.labelTitle.text = LocalizeKey.Hero.GetTitleSkillHero(heroInfo);
            this.labelDescription.text = LocalizeKey.Hero.GetDescSkilHero(heroInfo);
            Show(hasTween);
        }

        public void ShowSkillPassive(JALLEVIO.StickmanArcher.Data.Constant.PassiveEnum passiveEnum, HeroInfo heroInfo,  bool hasTween = false)
        {
            Dispose();
            iconNormal.gameObject.SetActive(true);
            iconNormal.overrideSprite = GameManager.Instance.AtlasUI.GetSpritePassive(passiveEnum);
            this.labelTitle.text = LocalizeKey.PassiveHero.GetTiltePassiveHero(passiveEnum);
            this.labelDescription.text = LocalizeKey.PassiveHero.GetDescriptionPasiveHero(passiveEnum, heroInfo);
            Show(hasTween);
        }

        /// <summary>
        /// Kills any running tween and resets scale and position first, so reopening the popup
        /// mid-animation starts at full size at the origin rather than in a shrunken, raised state.
        /// SetAsLastSibling draws it above its sibling UI.
        /// </summary>
        private void Show(bool hasTween)
        {
            if (DOTween.IsTweening(transform))
                DOTween.Kill(transform);

            transform.localScale = Vector3.one;
            transform.localPosition = Vector3.zero;

            gameObject.SetActive(true);
            transform.SetAsLastSibling();

            if (hasTween)
            {
                ActiveTween();
            }
        }

        /// <summary>
        /// Also serves as the tween's completion callback. Deactivating the object triggers
        /// OnDisable, which clears the icons and labels.
        /// </summary>
        public void Hide()
        {
            gameObject.SetActive(false);
            transform.localScale = Vector3.one;
            transform.localPosition = Vector3.zero;
        }

        private void Dispose()
        {
            this.iconNormal.gameObject.SetActive(false);
            this.iconDiamond.gameObject.SetActive(false);
            this.iconGold.gameObject.SetActive(false);
            this.iconItem.gameObject.SetActive(false);
            this.heroIcon.gameObject.SetActive(false);
            this.labelDescription.text = string.Empty;
            this.labelTitle.text = string.Empty;
        }

        /// <summary>
        /// Gem is checked first, so only gems are shown when both amounts are positive. If neither
        /// is positive, no icon or text is set, but the popup still opens.
        /// </summary>
        public void ShowCurrency(Currency currency, bool hasTween = true)
        {
            Dispose();
            if (currency.Gem > 0)
            {
                this.labelTitle.text = LocalizeKey.Common.Diamond;
                this.labelDescription.text = LocalizeKey.Common.Quanlity + " " + currency.Gem;
                iconDiamond.gameObject.SetActive(true);
            }
            else if (currency.Gold > 0)
            {
                this.labelTitle.text = LocalizeKey.Common.Gold;
                this.labelDescription.text = LocalizeKey.Common.Quanlity + " " + currency.Gold;
                iconGold.gameObject.SetActive(true);
            }

            Show(hasTween);
        }

        public void ShowItem(JALLEVIO.StickmanArcher.Data.Constant.ItemType type, int quanlity, bool hasTween = true)
        {
            Dispose();
            var icon = GameManager.Instance.AtlasUI.GetSripteItem(type);
            this.labelDescription.text = LocalizeKey.Common.Quanlity + " " + quanlity.ToString();
            iconItem.gameObject.SetActive(true);
            iconItem.overrideSprite = icon;
            this.labelTitle.text = LocalizeKey.GetTranslation(GameHelper.GetNameItems(type));

            Show(hasTween);
        }

        public void ShowHero(string hero_name, int levelUpgrade, bool hasTween = true)
        {
            Dispose();
            heroIcon.gameObject.SetActive(true);
            this.heroIcon.SetSprite(hero_name, levelUpgrade);
            this.labelDescription.text = string.Empty;

            // The title comes from the base hero data looked up by hero_name, and the description
            // stays empty.
            this.labelTitle.text = LocalizeKey.GetTranslation(DataManager.BaseHeroes[hero_name].BaseName);

            Show(hasTween);
        }


        /// <summary>
        /// Over one second the panel rises 200 local units and shrinks to zero scale at the same
        /// time. When it finishes, Hide restores scale and position for the next use.
        /// </summary>
        private void ActiveTween()
        {
            float time = 1;

            transform.DOLocalMoveY(200, time).OnComplete(() => { Hide(); });
            transform.DOScale(0, time);
        }
    }
}
