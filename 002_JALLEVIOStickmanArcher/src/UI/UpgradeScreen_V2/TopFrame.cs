/*
 * Shows the selected hero's level text and a row of star images on the upgrade screen. SetInfo
 * rebuilds the row from the hero's star counts, and ActiveStar lights a single star with a punch
 * animation when the hero gains one.
 */
using System;
using System.Collections.Generic;
using JALLEVIO.StickmanArcher.Effect;
using JALLEVIO.StickmanArcher.Helper;
using JALLEVIO.StickmanArcher.Info;
using JALLEVIO.StickmanArcher.Manager;
using DG.Tweening;
using Sirenix.OdinInspector;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace JALLEVIO.StickmanArcher.UI.UpgradeScreen_V2
{
    public class TopFrame : MonoBehaviour {
        [SerializeField]
        private Text labelTitleLevel;

        [SerializeField]
        private Sprite iconStarActive;
        [SerializeField]
        private Sprite iconStarInActive;
        [SerializeField]
        private List<Image> listStar;

        /// <summary>
        /// Empties the label and hides every star, so stars beyond the new hero's MaxStar stay
        /// hidden.
        /// </summary>
        private void Dispose() {
            this.labelTitleLevel.text = string.Empty;

            for(int i = 0; i < listStar.Count; i++) {
                listStar[i].gameObject.SetActive(false);
            }
        }

        public void SetInfo(HeroInfo heroInfo) {
            Dispose();
            this.labelTitleLevel.text= LocalizeKey.Hero.GetValueCurrentUpgradeHero(heroInfo.CurrentLevelUpgrade, heroInfo.MaxLevel).ToUpper();
            // The loop runs from 1 and uses i - 1 as the list index, so listStar needs at least
            // MaxStar entries. With MaxStar 5 and CurrentStar 2, stars 0 and 1 are active and 2 to
            // 4 are inactive.
            for(int i = 1; i <= heroInfo.MaxStar; i++) {
                int index = i - 1;
                this.listStar[index].gameObject.SetActive(true);
                if(i <= heroInfo.CurrentStar) {                   
                    this.listStar[index].overrideSprite = this.iconStarActive;
                } else {
                    this.listStar[index].overrideSprite = this.iconStarInActive;
                }
            }
        }

        /// <summary>
        /// index is 1-based like CurrentStar, so ActiveStar(3) changes listStar[2].
        /// </summary>
        public void ActiveStar(int index){
            this.listStar[index -1].overrideSprite = this.iconStarActive;
            this.listStar[index -1].transform.DOPunchScale(Vector3.one, 1f, 10, 0).SetEase(Ease.InOutQuad);
        }
    }
}
