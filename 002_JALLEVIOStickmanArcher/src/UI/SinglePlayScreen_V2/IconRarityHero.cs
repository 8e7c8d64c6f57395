/*
 * Shows one row of rarity stars by swapping each star image between a lit and an unlit sprite.
 * SetRarity lights as many stars as the current rarity; SetStarActive lights them all.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace JALLEVIO.StickmanArcher.UI.SinglePlayScreen_V2
{
    /// <summary>
    /// Icon Rarity Hero
    /// </summary>
    public class IconRarityHero : MonoBehaviour
    {
        [SerializeField] private Sprite       spriteIconActive   = null;
        [SerializeField] private Sprite       spriteIconInActive = null;
        [SerializeField] private List<Image> listStar           = null;

        /// <summary>
        /// Set rarity star
        /// </summary>
        public void SetRarity(int currentRartiy, int maxRarity)
        {
            // At full rarity every star in the row is lit, including any beyond maxRarity.
            if (currentRartiy == maxRarity)
            {
                for (int i = 0; i < listStar.Count; i++)
                {
                    listStar[i].overrideSprite = spriteIconActive;
                }
            }
            else
            {
                for (int i = 0; i < listStar.Count; i++)
                {
                    // The first currentRartiy stars are lit: current 2 in a four-star row lights
                    // stars 0 and 1 and leaves 2 and 3 unlit. Zero or a negative value leaves all
                    // stars unlit.
                    if (i < currentRartiy)
                    {
                        listStar[i].overrideSprite = spriteIconActive;
                    }
                    else
                    {
                        listStar[i].overrideSprite = spriteIconInActive;
                    }
                }
            }
        }
        
        public void SetStarActive()
        {
            // Lights every star whatever the rarity; skill-party requirement portraits use this to
            // show the required star count as a full row.
            for (int i = 0; i < listStar.Count; i++)
            {
                listStar[i].overrideSprite = spriteIconActive;
            }
        }
    }
}
