/*
 * Lays out a row of hero cells from a prefab with a fixed set of slots. Each slot is bound to one
 * hero in the list it is given. The dialog passes at most four heroes per row, and any slot
 * without a hero stays hidden.
 */
using JALLEVIO.StickmanArcher.Data;
using JALLEVIO.StickmanArcher.Info;
using EnhancedUI.EnhancedScroller;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using JALLEVIO.StickmanArcher;

namespace JALLEVIO.StickmanArcher.UI.DialogHeroController
{
    public class ElementHeroControllerRow : EnhancedScrollerCellView
    {
        [SerializeField] private List<ElementHeroController> listElements;

        private void OnDisable()
        {
            Dispose();
        }

        /// <summary>
        /// Hiding every slot first means a short last row shows only its filled slots, with no
        /// leftovers from the cell's earlier use.
        /// </summary>
        private void Dispose()
        {
            for (int i = 0; i < listElements.Count; i++)
            {
                listElements[i].gameObject.SetActive(false);
            }
        }

        public void SetRow(List<HeroInfo> listHeroInfo, ToggleGroup group, Action<HeroInfo> actionToggleSelect)
        {
            Dispose();
            // The loop follows the hero list, so the list must not hold more heroes than
            // listElements has slots, or indexing past the end throws.
            for (int i = 0; i < listHeroInfo.Count; i++)
            {
                listElements[i].gameObject.SetActive(true);
                listElements[i].SetHeroController(listHeroInfo[i],group,actionToggleSelect);
            }
        }
    }
}
