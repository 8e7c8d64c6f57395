/*
 * Fills the slots of one scroller row. It hides every ItemHeroList slot, then activates and fills
 * one slot per name passed in, so the name list must not be longer than listItemHero. Refreshes go
 * only to active slots, which skips hidden slots left over from a longer earlier row.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace JALLEVIO.StickmanArcher.UI.HeroList
{
    public class ItemRow : EnhancedUI.EnhancedScroller.EnhancedScrollerCellView
    {
        [SerializeField]
        private List<ItemHeroList> listItemHero;

        private void Dispose()
        {
            for (int i = 0; i < listItemHero.Count; i++)
            {
                listItemHero[i].gameObject.SetActive(false);
            }
        }

        public void LoadHero(List<string> listHero, ref string heroSelect, ToggleGroup toggleGroup, Action<string> actionSelectHero)
        {
            Dispose();
            for (int i = 0; i < listHero.Count; i++)
            {
                listItemHero[i].gameObject.SetActive(true);
                listItemHero[i].SetHero(listHero[i], ref heroSelect, toggleGroup, actionSelectHero);
            }
        }

        public void LoadNPC(List<string> listNPC, ref string npcSelect, ToggleGroup toggleGroup, Action<string> actionSelectNPC)
        {
            Dispose();
            for (int i = 0; i < listNPC.Count; i++)
            {
                listItemHero[i].gameObject.SetActive(true);
                listItemHero[i].SetNPC(listNPC[i], ref npcSelect, toggleGroup, actionSelectNPC);
            }
        }

        /// <summary>
        /// Reached through the scroller's RefreshActiveCellViews, so each visible slot redraws its
        /// gray icon after a selection change.
        /// </summary>
        public override void RefreshCellView()
        {
            for (int i = 0; i < listItemHero.Count; i++)
            {
                if (listItemHero[i].gameObject.activeSelf)
                {
                    listItemHero[i].RefreshCellView();
                }
            }
        }
    }
}
