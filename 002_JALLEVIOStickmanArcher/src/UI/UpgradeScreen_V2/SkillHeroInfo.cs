/*
 * Drives one skill slot on the hero upgrade screen: a hero skill or a passive, with icon, lock
 * overlay, unlock label and unlock animation. Each Set method first calls Dispose, then sets the
 * icon and stores a pair of callbacks. OnPointerDown runs the open callback to show the
 * description popup, and OnPointerUp runs the close callback to hide it, so the description is
 * visible only while the slot is held. Disabling the object clears the callbacks, so presses do
 * nothing until a Set method runs again.
 */
using System;
using JALLEVIO.StickmanArcher.Helper;
using JALLEVIO.StickmanArcher.Info;
using JALLEVIO.StickmanArcher.Manager;
using JALLEVIO.StickmanArcher.UI;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace JALLEVIO.StickmanArcher.UI.UpgradeScreen_V2 {

    public class SkillHeroInfo : MonoBehaviour, IPointerUpHandler, IPointerDownHandler {
        [SerializeField]
        private Image iconSkill;

        [SerializeField]
        private GameObject iconLock;

        [SerializeField]
        private Text labelTitle;

        [SerializeField]
        private ParticleSystem particleSystem;

        /// <summary>
        /// Filled in by SetSkill, SetSkillFollowLevel or SetPassive and reset to null by Dispose;
        /// OnPointerDown skips it when null.
        /// </summary>
        private Action openPopupDesSkill;

        private Action closePopupDesSkill;

        private void OnDisable() {
            this.Dispose();
        }

        /// <summary>
        /// Hides the lock, empties the label and drops both callbacks. The icon sprite and material
        /// are left as they are, so each Set method sets the sprite itself.
        /// </summary>
        private void Dispose() {
            this.iconLock.SetActive(false);
            this.labelTitle.text = string.Empty;
            this.openPopupDesSkill = null;
            this.closePopupDesSkill = null;
        }

        /// <summary>
        /// The lambdas capture heroInfo, so the popup shows that hero object as it is when the slot
        /// is pressed.
        /// </summary>
        public void SetSkill(HeroInfo heroInfo) {
            Dispose();
            this.iconSkill.overrideSprite = GameManager.Instance.AtlasUI.GetSpriteIconSkillHero(heroInfo);
            this.openPopupDesSkill = () => {
               
                UIMainViewManager.Instance.PopupDescSkill.ShowSkill(heroInfo);
            };
            this.closePopupDesSkill = () => {
                UIMainViewManager.Instance.PopupDescSkill.Hide();
            };
        }

        /// <summary>
        /// Mo UI skill hero (hiển thị skill hero theo level hiện tại)
        /// </summary>
        public void SetSkillFollowLevel(HeroInfo heroInfo) {
            Dispose();
            int lvStarNameForId = heroInfo.CurrentStar;
            // The skill id is "<BaseName>_<CurrentStar>", so BaseName "Archer" at star 2 gives
            // "Archer_2", and the icon follows the hero's current star.
            string heroIdForName = heroInfo.BaseName + "_" + lvStarNameForId;
            this.iconSkill.overrideSprite = GameManager.Instance.AtlasUI.GetSpriteIconSkillHero(heroIdForName);

            // The star-specific name is set on the object returned by Clone(), and that object,
            // not heroInfo, is what the popup receives.
            HeroInfo tempHeroInfo =  heroInfo.Clone() as HeroInfo;
            tempHeroInfo.Name = heroIdForName;
            this.openPopupDesSkill = () => {
                UIMainViewManager.Instance.PopupDescSkill.ShowSkill(tempHeroInfo);
            };
            this.closePopupDesSkill = () => {
                UIMainViewManager.Instance.PopupDescSkill.Hide();
            };
        }

        public void SetPassive(Passive.Passive passive, HeroInfo heroInfo)
        {
            Dispose();
            // An inactive passive shows the lock and a grayscale icon; an active one shows
            // neither.
            this.iconLock.SetActive(!passive.Active);
            this.iconSkill.material = passive.Active ? null: GameManager.Instance.GrayScale;
            this.iconSkill.overrideSprite = GameManager.Instance.AtlasUI.GetSpritePassive(passive.PassiveType);
            if(!passive.Active){
                // The label gives the unlock level as StarUnLok * 10, e.g. StarUnLok 3 shows "Lv
                // 30".
                this.labelTitle.text = "Lv " + passive.StarUnLok * 10;
            }
            this.openPopupDesSkill = () => {
                UIMainViewManager.Instance.PopupDescSkill.ShowSkillPassive(passive.PassiveType, heroInfo);
            };
            this.closePopupDesSkill = () => {
                UIMainViewManager.Instance.PopupDescSkill.Hide();
            };
        }

        /// <summary>
        /// Clears the label at once, shakes the lock for 0.5 seconds, then plays the particles if
        /// any are assigned, hides the lock and removes the gray material.
        /// </summary>
        public void UnLockSkill() {
            this.labelTitle.text = string.Empty;
            float time = 0.5f;
            this.iconLock.transform.DOShakeScale(time, 1f, 30, 45, true).SetEase(Ease.InOutQuad).OnComplete(()=>{
                if(particleSystem != null) {
                    particleSystem.Play();
                }       
                this.iconLock.SetActive(false);
                this.iconSkill.material = null;
            });
        }

        /// <summary>
        /// Reaches the same unlocked look as UnLockSkill at once, with no animation or particles.
        /// </summary>
        public void ActiveSkill() {
            this.labelTitle.text = string.Empty;
            this.iconLock.SetActive(false);
            this.iconSkill.material = null;
        }


        public void OnPointerUp(PointerEventData eventData) {
            if(closePopupDesSkill != null) {
                closePopupDesSkill();
            }
        }

        public void OnPointerDown(PointerEventData eventData) {
           if(openPopupDesSkill != null) {
               openPopupDesSkill();
           }
        }
    }
}
