/*
 * Builds the skill-party list for the current hero party and feeds it to an EnhancedScroller as
 * its delegate. LoadDataSkillParty gathers skills from each hero in Player.Instance.PartyHeroes,
 * removes duplicates, and orders them: usable skills first, then skills whose heroes are present
 * but do not meet the condition, then the rest. Within each group, skills that need more heroes
 * come first. It clears the current selection so the first active row drawn becomes the default,
 * then reloads the scroller. A one-shot finish callback snaps the list to the top with elasticity
 * off, and a coroutine puts elasticity back after a short delay.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Archon.SwissArmyLib.Utils;
using JALLEVIO.StickmanArcher.Data;
using JALLEVIO.StickmanArcher.Helper;
using JALLEVIO.StickmanArcher.Info;
using EnhancedUI.EnhancedScroller;
using UnityEngine;
using UnityEngine.UI;
using Utilities;
using Archon.SwissArmyLib.Coroutines;

namespace JALLEVIO.StickmanArcher.UI.SinglePlayScreen_V2
{
    /// <summary>
    /// Frame skill party
    /// </summary>
    public class FrameSkillParty : MonoBehaviour, IEnhancedScrollerDelegate
    {
        [SerializeField] private EnhancedScroller       enhancedScroller   = null;
        [SerializeField] private Text                   labelNotice        = null;
        [SerializeField] private EnhancedScrollerCellView cellPerfabs        = null;

        /// <summary>
        /// Rows in display order; GetNumberOfCells and GetCellView index into it, so it must be
        /// built before the scroller asks for cells.
        /// </summary>
        private List<Data.ElementSkillParty> listSkillParty = null;
        /// <summary>
        /// HeroInfo for each non-empty party slot, handed to every row to decide which required
        /// heroes are present.
        /// </summary>
        private List<HeroInfo>         listHeroParty  = null;

        private void OnDisable() 
        {
            Dispose(); 
            // Dropping the delegate sends the next LoadData down the assignment branch instead of
            // ReloadData.
            enhancedScroller.ClearAllCell();
            enhancedScroller.Delegate = null;
            listHeroParty             = null;
        }

        public void LoadDataSkillParty()
        {
            Dispose();
            listSkillParty          = new List<Data.ElementSkillParty>();
            listHeroParty           = new List<HeroInfo>();
            List<Data.ElementSkillParty> skillParties = new List<Data.ElementSkillParty>();
            for (int i = 0; i < Player.Instance.PartyHeroes.Count; i++)
            {
                // Empty strings mark unused party slots and are skipped; a non-empty ID must exist
                // in DictHeroInfo or the lookup fails.
                if (!string.IsNullOrEmpty(Player.Instance.PartyHeroes[i]))
                {
                    HeroInfo info = Player.Instance.DictHeroInfo[Player.Instance.PartyHeroes[i]];
                    listHeroParty.Add(info);
                    skillParties.AddRange(info.ListSkillInParty);
                }
            }
            
            // No party hero has any skill: a notice is shown and the scroller is left empty, with
            // listSkillParty as an empty list.
            if (skillParties.IsNullOrEmpty())
            {
                labelNotice.text = LocalizeKey.SinglePlayScreen.NoticeNotSkillParty;
                enhancedScroller.ClearAllCell();
                return;
            }
            
            skillParties = skillParties.RemoveDuplicatesSet();
            List<Data.ElementSkillParty> listActive     = new List<Data.ElementSkillParty>();
            List<Data.ElementSkillParty> listInActive   = new List<Data.ElementSkillParty>();
            List<Data.ElementSkillParty> listHaveHero   = new List<Data.ElementSkillParty>();
            List<Data.ElementSkillParty> listDontHaveHero = new List<Data.ElementSkillParty>();
            for (int i = 0; i < skillParties.Count; i++)
            {
                Data.ElementSkillParty skill = skillParties[i];
                // ActiveSkill splits usable skills from the rest; HasHeroEnoughCondition then
                // splits the rest into two further groups.
                if (skill.ActiveSkill(listHeroParty))
                {
                    listActive.Add(skill);
                }
                else
                {
                    listInActive.Add(skill);
                }
            }

            for (int i = 0; i < listInActive.Count; i++)
            {
                Data.ElementSkillParty skill = listInActive[i];
                if (skill.HasHeroEnoughCondition(listHeroParty))
                {
                    listHaveHero.Add(skill);
                }
                else
                {
                    listDontHaveHero.Add(skill);
                }
            }
            
            // Sorting is descending by requirement count, so a three-hero skill comes before a
            // two-hero one. List.Sort is unstable, so skills with equal counts may change order.
            listActive.Sort((x, y) => { return y.ListHeroRequriment.Count.CompareTo(x.ListHeroRequriment.Count); });
            listHaveHero.Sort((x, y) => { return y.ListHeroRequriment.Count.CompareTo(x.ListHeroRequriment.Count); });
            listDontHaveHero.Sort((x, y) => { return y.ListHeroRequriment.Count.CompareTo(x.ListHeroRequriment.Count); });
            
            // Clearing the selection here lets ActiveSkillParty choose the first active row as the
            // default while the cells are being set.
            Player.Instance.SetCurrentSkillParty(string.Empty);
            listSkillParty.AddRange(listActive);
            listSkillParty.AddRange(listHaveHero);
            listSkillParty.AddRange(listDontHaveHero);
            
            LoadData();
        }

        private void SelectSkillParty(Data.ElementSkillParty skill, ElementSkillParty element)
        {
            // Clicking the already-selected skill does nothing, which avoids a needless refresh.
            if (Player.Instance.IdCurrentSkillParty == skill.Id) return;
            Player.Instance.SetCurrentSkillParty(skill.Id);
            // Only visible cells are refreshed; their onRefreshElement callbacks move the check
            // mark to the new selection.
            enhancedScroller.RefreshActiveCellViews();
        }

        private void Dispose()
        {
            listSkillParty = null;
            enhancedScroller.ClearAllCell();
            labelNotice.text = string.Empty;
        }

        private void LoadData()
        {
            // The first load registers this object as delegate; later loads, with the delegate
            // already set, call ReloadData.
            if (enhancedScroller.Delegate == null)
            {
                enhancedScroller.Delegate = this;
            }
            else
            {
                enhancedScroller.ReloadData();
            }
            // Hooked after the load call; LoadEnhancedScrollerFinish unhooks itself, so it runs
            // once per load.
            enhancedScroller.scrollerLoadCellViewFinished = LoadEnhancedScrollerFinish;
        }
        
        private void LoadEnhancedScrollerFinish(EnhancedScroller scroller)
        {
            scroller.ScrollPosition = 0f;
            // The container's y is forced to 0 along with ScrollPosition, so the list starts at
            // the top even if the view was scrolled before.
            scroller._container.localPosition = new Vector3(scroller._container.localPosition.x, 0, scroller._container.localPosition.z);
            ScrollRect _rect = enhancedScroller.GetComponent<ScrollRect>();
            // Elasticity 0 keeps the scroll rect from bouncing while the reset settles;
            // LoadScrollRectFinish restores it to 0.1 after 0.2 seconds.
            _rect.elasticity = 0f;
            this.StartBetterCoroutineLinked(LoadScrollRectFinish(0.2f), UpdateLoop.Update);
            enhancedScroller.scrollerLoadCellViewFinished = null;
        }
        
        private IEnumerator LoadScrollRectFinish(float time)
        {
            yield return BetterCoroutines.WaitForSeconds(time, false);
            // The position is reset again after the wait, in case the layout moved it while
            // elasticity was off.
            enhancedScroller.ScrollPosition = 0f;
            ScrollRect _rect = enhancedScroller.GetComponent<ScrollRect>();
            _rect.elasticity = 0.1f;
        }

        public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
        {
            // Cells come from the scroller's pool, so position and scale are reset, and Set clears
            // the cell's previous state.
            JALLEVIO.StickmanArcher.UI.SinglePlayScreen_V2.ElementSkillParty element = scroller.GetCellView(cellPerfabs) as ElementSkillParty;
            element.transform.localPosition = Vector3.zero;
            element.transform.localScale = Vector3.one;
            element.Set(listSkillParty[dataIndex], listHeroParty, SelectSkillParty);
            return element;
        }

        public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
        {
            // Every row is a fixed 160 units, whatever the skill's layout.
            return 160;
        }

        public int GetNumberOfCells(EnhancedScroller scroller)
        {
            return listSkillParty.Count;
        }
    }
}
