/*
 * Lists skill parties in an EnhancedScroller, three per row, and shows the selected one in
 * FrameDeatailSkillParty. Show fills the skill list, then loads the scroller once the show
 * animation has finished. If nothing is selected yet, building a row selects that row's first
 * skill. The detail frame is filled only while the dialog is Opened, so an earlier selection waits
 * in a coroutine. Closing clears the selection, detaches the scroller delegate and removes its
 * cells, so the next Show starts fresh.
 */
using System.Collections;
using System.Collections.Generic;
using JALLEVIO.StickmanArcher.Info;
using EnhancedUI.EnhancedScroller;
using UnityEngine;
using UnityEngine.UI;
using JALLEVIO.StickmanArcher.Data;
using Archon.SwissArmyLib.Coroutines;
using UnityEngine.Events;

namespace JALLEVIO.StickmanArcher.UI.SkillParty
{
    public class SkillPartyDialog : UISystemScreen, IEnhancedScrollerDelegate
    {
        [SerializeField]
        private EnhancedScroller enhancedScroller;
        [SerializeField]
        private EnhancedScrollerCellView cellPrefabs;
        [SerializeField]
        private ToggleGroup toggleGroup;
        [SerializeField]
        private FrameDeatailSkillParty frameDeatail;

        private List<Data.Constant.SkillParty> listSkillParty;
        /// <summary>
        /// None means nothing is selected yet, which GetCellView uses to pick the first skill.
        /// </summary>
        private Data.Constant.SkillParty skillSelected;

        public override void OnDisable()
        {
            base.OnDisable();
            this.Dispose();
        }

        private void Dispose()
        {
            this.skillSelected = Data.Constant.SkillParty.None;
            this.enhancedScroller.Delegate = null;
            this.enhancedScroller.ClearAllCell();
            this.listSkillParty = null;
        }
        public override void Show()
        {
            this.LoadskillParty();
            OnFinishAnimationShow.AddListener(() => {
                this.LoadData();
            });
            base.Show();
        }

        void LoadskillParty()
        {
            listSkillParty = new List<Data.Constant.SkillParty>()
            {
                Data.Constant.SkillParty.Rain_Arrows
            };
        }

        void LoadData()
        {
            // After Dispose the delegate is null, so each reopen assigns it again; otherwise the
            // existing data is reloaded.
            if (enhancedScroller.Delegate == null)
            {
                enhancedScroller.Delegate = this;
            }
            else
            {
                enhancedScroller.ReloadData();
            }

            // LoadEnhancedScrollerFinish unregisters itself, so its reset runs once per load.
            enhancedScroller.scrollerLoadCellViewFinished = LoadEnhancedScrollerFinish;
        }

        void SelectSkillParty(Data.Constant.SkillParty skillParty)
        {
            // Repeat selections are ignored, which also absorbs the toggle callback fired when a
            // row turns the current skill on.
            if(this.skillSelected == skillParty)
            {
                return;
            }
            this.skillSelected = skillParty;
            if(CurrentState == States.Opened)
            {
                this.frameDeatail.Set(skillSelected);
            }
            else
            {
                this.StartBetterCoroutineLinked(WaitSetFrame());
            }           
        }
        /// <summary>
        /// Polls at each end of frame until the dialog is Opened, then fills the detail frame with
        /// whatever is selected by then.
        /// </summary>
        IEnumerator WaitSetFrame()
        {
            while (CurrentState != States.Opened)
            {
                yield return BetterCoroutines.WaitForEndOfFrame;
            }
            this.frameDeatail.Set(skillSelected);
        }

        private void LoadEnhancedScrollerFinish(EnhancedScroller scroller)
        {
            // While loading, the scroll is pinned to the top with no elastic bounce. After 0.2
            // seconds, elasticity returns to 0.1 and vertical scrolling stays on only with more
            // than three rows.
            scroller.ScrollPosition = 0.0f;
            scroller._container.localPosition = new Vector3(0.0f, scroller._container.localPosition.y, scroller._container.localPosition.z);
            var scrollRect = enhancedScroller.GetComponent<ScrollRect>();
            scrollRect.elasticity = 0.0f;
            scrollRect.vertical = true;
            enhancedScroller.scrollerLoadCellViewFinished = null;
            this.StartBetterCoroutineLinked(LoadScrollRectFinish(0.2f));
        }

        IEnumerator LoadScrollRectFinish(float time)
        {
            yield return BetterCoroutines.WaitForSeconds(time);

            enhancedScroller.ScrollPosition = 0.0f;
            ScrollRect _rect = this.enhancedScroller.GetComponent<ScrollRect>();
            _rect.elasticity = 0.1f;
            _rect.vertical = enhancedScroller.NumberOfCells > 3;          
        }

        #region IEnhancedScrollerDelegate
        public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
        {
            var cellView = scroller.GetCellView(cellPrefabs) as SkillPartyRow;
            var listSkill = new List<Data.Constant.SkillParty>();

            // The row whose index equals Count/3 is the partial last row; for example, 7 skills
            // give rows of 3, 3 and 7-6 = 1. With a multiple of three that index never occurs, so
            // every row takes 3.
            int rowCount = dataIndex == listSkillParty.Count / 3 ? listSkillParty.Count - dataIndex * 3 : 3;

            listSkill = listSkillParty.GetRange(dataIndex * 3, rowCount);

            cellView.transform.localPosition = Vector3.zero;
            cellView.transform.localScale = Vector3.one;
            // Selecting before Set lets the row turn on the first skill's toggle.
            if(skillSelected == Data.Constant.SkillParty.None)
            {
                SelectSkillParty(listSkill[0]);
            }           
            cellView.Set(listSkill, toggleGroup, skillSelected, SelectSkillParty);
            return cellView;
        }

        public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
        {
            return 210.0f;
        }

        public int GetNumberOfCells(EnhancedScroller scroller)
        {
            // The row count is Count/3 rounded up: 7 skills give 3 rows, 6 give 2, and the single
            // listed skill gives 1.
            return listSkillParty.Count % 3 == 0 ? listSkillParty.Count / 3 : (listSkillParty.Count / 3) + 1;
        }
        #endregion
    }
}
