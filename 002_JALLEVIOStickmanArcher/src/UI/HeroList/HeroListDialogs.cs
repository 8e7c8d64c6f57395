/*
 * Runs a roster dialog with a Heroes tab and a Monsters tab. Each tab lists unique names three per
 * row in an EnhancedScroller and passes the chosen name to the HeroListDetail panel. ShowType
 * builds both name lists, hooks the tab toggles and turns one on. The toggle callback clears the
 * selection, recolours the labels and reloads the scroller. When a row is built and nothing is
 * selected yet, that row's first name is selected, so the detail panel fills by itself. Each
 * selection refreshes the visible rows so every icon can update its gray state, and disabling the
 * dialog clears lists, selections and listeners.
 */
using Archon.SwissArmyLib.Coroutines;
using Archon.SwissArmyLib.Utils;
using JALLEVIO.StickmanArcher.Data.Base;
using JALLEVIO.StickmanArcher.Helper;
using JALLEVIO.StickmanArcher.Manager;
using EnhancedUI.EnhancedScroller;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace JALLEVIO.StickmanArcher.UI.HeroList
{
    public class HeroListDialogs : UISystemScreen, IEnhancedScrollerDelegate 
    {
	    [SerializeField]
        [Sirenix.OdinInspector.Required]
        private AudioClip audioButton;
        [SerializeField]
        [Sirenix.OdinInspector.Required]
        private Toggle toggleHeroes;
        [SerializeField]
        [Sirenix.OdinInspector.Required]
        private Toggle toggleMonsters;
        [SerializeField]
        [Sirenix.OdinInspector.Required]
        private Text labelToggleHeroes;
        [SerializeField]
        [Sirenix.OdinInspector.Required]
        private Text labelToggleMonsters;
        [SerializeField]
        private Color colorToggleOn;
        [SerializeField]
        private Color colorToggleOff;
        [SerializeField]
        [Sirenix.OdinInspector.Required]
        private EnhancedScroller enhancedScroller;
        [SerializeField]
        private EnhancedScrollerCellView cellPrefabs;
        [SerializeField]
        [Sirenix.OdinInspector.Required]
        private ToggleGroup toggleGroupElement;
        [SerializeField]
        private HeroListDetail detail;

        public enum ToggleType
        {
            Heroes,
            Monster
        }
        /// <summary>
        /// Distinct hero base names in DataManager order, one slot per base name.
        /// </summary>
        private List<string> listBaseHero;

        /// <summary>
        /// Distinct NPC names, leaving out any name that is also a BaseHeroes key.
        /// </summary>
        private List<string> listBaseNpc;

        private ToggleType type;

        /// <summary>
        /// Empty means nothing is chosen yet, which GetCellView reads as the cue to select
        /// automatically.
        /// </summary>
        private string heroSelected = string.Empty;
        private string npcSelected = string.Empty;

        public override void OnDisable()
        {
	        base.OnDisable();
            Dispose();
        }

        public void ShowType(ToggleType toggleType)
        {
            // The lists must exist before a toggle is turned on, because its listener reloads the
            // scroller, which reads them.
            LoadCharacter();
            toggleHeroes.onValueChanged.RemoveAllListeners();
            toggleMonsters.onValueChanged.RemoveAllListeners();
            // Listeners act only when a toggle turns on, so the toggle that the group switches off
            // does nothing.
            toggleMonsters.onValueChanged.AddListener((bool isOn) => 
            { 
                if (isOn) 
                {
                    type = ToggleType.Monster;
                    ShowMonster();
                }
            });

            toggleHeroes.onValueChanged.AddListener((bool isOn) =>
            {
                if (isOn)
                {
                    type = ToggleType.Heroes;
                    ShowHero();
                }
            });
            // Unity raises onValueChanged only when isOn changes. Dispose turns both toggles off
            // on disable, so setting one true here runs ShowHero or ShowMonster.
            type = toggleType;
            switch (type)
            {
                case ToggleType.Heroes:
                    toggleHeroes.isOn = true;
                    break;
                case ToggleType.Monster:
                    toggleMonsters.isOn = true;
                    break;
                default:
                    throw new NotSupportedException("not supported type:" + type);
            }
            Show();
        }

        public void Dispose()
        {
            toggleHeroes.onValueChanged.RemoveAllListeners();
            toggleMonsters.onValueChanged.RemoveAllListeners();
            // Listeners are removed first so these resets do not trigger a reload.
            toggleHeroes.isOn = false;
            toggleMonsters.isOn = false;
            listBaseHero = null;
            listBaseNpc = null;
            heroSelected = string.Empty;
            npcSelected = string.Empty;
        }

        private void ShowHero()
        {
            heroSelected = string.Empty;
            npcSelected = string.Empty;
            labelToggleHeroes.color = colorToggleOn;
            labelToggleMonsters.color = colorToggleOff;
            LoadData();
        }

        private void LoadData()
        {
            // The finish callback is attached before loading so this load reports to it;
            // LoadScrollRectFinish clears it afterwards.
            enhancedScroller.ClearAllCell();
            enhancedScroller.scrollerLoadCellViewFinished = LoadEnhancedScrollerFinish;
            // The first load assigns this dialog as the delegate; later loads call ReloadData on
            // the delegate already in place.
            if (enhancedScroller.Delegate == null)
            {
                enhancedScroller.Delegate = this;
            }
            else
            {
                enhancedScroller.ReloadData();
            }
        }

        private void LoadEnhancedScrollerFinish(EnhancedScroller scroller)
        {
            // Snaps the list to the top and turns elasticity off so the reload does not bounce,
            // then waits 0.2 seconds before restoring normal scrolling.
            scroller.ScrollPosition = 0f;
            scroller._container.localPosition = new Vector3(scroller._container.localPosition.x, 0, scroller._container.localPosition.z);

            ScrollRect _rect = enhancedScroller.GetComponent<ScrollRect>();
            _rect.elasticity = 0f;
            _rect.vertical = true;
            this.StartBetterCoroutineLinked(LoadScrollRectFinish(0.2f), UpdateLoop.Update);
        }

        private IEnumerator LoadScrollRectFinish(float time)
        {
            yield return BetterCoroutines.WaitForSeconds(time, false);
            enhancedScroller.ScrollPosition = 0f;
            ScrollRect _rect = enhancedScroller.GetComponent<ScrollRect>();
            _rect.elasticity = 0.1f;
            // Clearing the callback makes this reset run once per LoadData call rather than on
            // every later load.
            enhancedScroller.scrollerLoadCellViewFinished = null;
            // Vertical scrolling stays on only with more than two rows; with two or fewer the
            // content stays fixed.
            _rect.vertical = enhancedScroller.NumberOfCells > 2;
        }

        private void ShowMonster()
        {
            heroSelected = string.Empty;
            npcSelected = string.Empty;
            labelToggleHeroes.color = colorToggleOff;
            labelToggleMonsters.color = colorToggleOn;
            LoadData();
        }

        private void LoadCharacter()
        {
            listBaseHero = new List<string>();
            listBaseNpc = new List<string>();
            for (int i = 0; i < DataManager.ListBaseHeroes.Count; i++)
            {
                // Contains keeps the list free of duplicates, so hero variants sharing a BaseName
                // collapse into one slot.
                if (!listBaseHero.Contains(DataManager.ListBaseHeroes[i].BaseName))
                {
                    listBaseHero.Add(DataManager.ListBaseHeroes[i].BaseName);
                }
            }

            for (int i = 0; i < DataManager.ListBaseNpc.Count; i++)
            {
                var baseNpc = DataManager.ListBaseNpc[i];
                // NPC entries whose Name matches a hero key are left out of the monster tab.
                if (!listBaseNpc.Contains(baseNpc.Name) && !DataManager.BaseHeroes.ContainsKey(baseNpc.Name))
                {
                    listBaseNpc.Add(baseNpc.Name);
                }
            }
        }

        public void SelectBaseHero(string base_name)
        {
            // Choosing the current name again returns early. This also absorbs the callback fired
            // when a cell turns its own toggle on during SetHero.
            if (heroSelected == base_name)
            {
                return;
            }
            heroSelected = base_name;
            detail.SetHeroInfo(base_name);
            // After the detail panel is rebuilt, the refresh makes every visible icon recompute
            // its gray state from its toggle.
            enhancedScroller.RefreshActiveCellViews();
        }

        public void SelectBaseNPC(string name)
        {
            if (npcSelected == name)
            {
                return;
            }
            npcSelected = name;
            detail.SetNPCInfo(DataManager.BaseNPC[name]);
            enhancedScroller.RefreshActiveCellViews();
        }


        #region IEnhancedScrollerDelegate

        public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
        {
            var cellView = scroller.GetCellView(cellPrefabs) as ItemRow;
            cellView.transform.localPosition = Vector3.zero;
            cellView.transform.localScale = Vector3.one;
            int numberOfItem = 0;
            switch (type)
            {
                case ToggleType.Heroes:
                    List<string> listHeroName = new List<string>();
                    // Rows hold three names and only the row at index Count / 3 takes the
                    // remainder. With seven heroes, rows 0 and 1 take three each and row 2 takes 7
                    // - 6 = 1. With six, GetNumberOfCells gives two rows, so index 2 is never
                    // requested.
                    numberOfItem = dataIndex == listBaseHero.Count / 3 ? listBaseHero.Count - (dataIndex) * 3: 3;
                    listHeroName = listBaseHero.GetRange(dataIndex * 3, numberOfItem);
                    // When nothing is selected, the first name of whichever row the scroller
                    // builds first becomes the selection before the row is filled, so that slot's
                    // toggle comes up on.
                    if (string.IsNullOrEmpty(heroSelected))
                    {
                        SelectBaseHero(listHeroName[0]);
                    }
                    cellView.LoadHero(listHeroName, ref heroSelected, toggleGroupElement, SelectBaseHero);
                    break;
                case ToggleType.Monster:
                    List<string> listNpcName = new List<string>();
                    numberOfItem = dataIndex == listBaseNpc.Count / 3 ? listBaseNpc.Count - (dataIndex) * 3 : 3;
                    listNpcName = listBaseNpc.GetRange(dataIndex * 3, numberOfItem);
                    if (string.IsNullOrEmpty(npcSelected))
                    {
                        SelectBaseNPC(listNpcName[0]);
                    }
                    cellView.LoadNPC(listNpcName, ref npcSelected, toggleGroupElement, SelectBaseNPC);
                    break;
                default:
                    throw new NotSupportedException("not supported type: " + type);
            }
            return cellView;
        }

        public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
        {
            // Every row has a fixed height of 210.
            return 210;
        }

        public int GetNumberOfCells(EnhancedScroller scroller)
        {
            int numberOfCells = 0;
            switch (type)
            {
                case ToggleType.Heroes:
                    // Rounds the division up: seven names give 7 / 3 + 1 = 3 rows, and six give
                    // exactly 2.
                    numberOfCells = listBaseHero.Count % 3 == 0 ? listBaseHero.Count / 3 : listBaseHero.Count / 3 + 1;
                    break;
                case ToggleType.Monster:
                    numberOfCells = listBaseNpc.Count % 3 == 0 ? listBaseNpc.Count / 3 : listBaseNpc.Count / 3 + 1;
                    break;
                default:
                    throw new NotSupportedException("not supported type: " + type);
            }
            return numberOfCells;
        } 
        #endregion
    }
}
