/*
 * Lets the player choose which hero they control, from a vertical scroller of rows holding four
 * heroes each. Data loads only after the show animation finishes. The dialog then acts as the
 * scroller's data source, reading Player.Instance.ListHeroInfo to count rows and to slice each
 * row. A toggle pick writes the hero ID to Player.Instance.HeroController. On disable the cells
 * and delegate are cleared, so the next show binds the scroller again from scratch.
 */
using JALLEVIO.StickmanArcher.Data;
using JALLEVIO.StickmanArcher.Info;
using Archon.SwissArmyLib.Coroutines;
using DG.Tweening;
using EnhancedUI.EnhancedScroller;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using EasyMobile;
using JALLEVIO.StickmanArcher.Firebase;
using JALLEVIO.StickmanArcher.Helper;

namespace JALLEVIO.StickmanArcher.UI.DialogHeroController
{
    public class HeroControllerDialog : UISystemScreen, IEnhancedScrollerDelegate
    {
        [SerializeField] private ToggleGroup toggleGroup;
        [SerializeField] private EnhancedScroller enhancedScroller;
        [SerializeField] private EnhancedScrollerCellView cellPrefabs;

        public override void OnDisable()
        {
            base.OnDisable();
            Dispose();
        }

        public override void Show()
        {
            OnFinishAnimationShow.AddListener(() =>
            {
                LoadData();
            });
            base.Show();
        }

        private void SelectHeroInfo(HeroInfo heroInfo)
        {
            // Ignores a null pick, or a pick of the hero already in control, so the stored value
            // is only written when it actually changes.
            if (heroInfo == null || heroInfo.ID == Player.Instance.HeroController)
            {
                return;
            }

            Player.Instance.HeroController = heroInfo.ID;
        }
        private void Dispose()
        {
            enhancedScroller.ClearAllCell();
            enhancedScroller.Delegate = null;
        }

        #region Scroller
        /// <summary>
        /// Vertical scrolling is on with zero elasticity while the rows build. LoadScrollerSuccess
        /// later sets the final scrolling values.
        /// </summary>
        private void LoadData()
        {
            enhancedScroller.ClearAllCell();     
            var _rect = enhancedScroller.GetComponent<ScrollRect>();
            _rect.vertical = true;
            _rect.elasticity = 0f;
            // Dispose sets the delegate to null, so the first load after each show assigns it. If
            // the delegate is already set, the same data is reloaded instead.
            if (enhancedScroller.Delegate == null)
            {
                enhancedScroller.Delegate = this;
            }
            else
                enhancedScroller.ReloadData();
            enhancedScroller.scrollerLoadCellViewFinished = LoadEnhacedScrollerFinished;
        }

        /// <summary>
        /// Snaps the list and its container to the top, then waits 0.15 seconds before snapping
        /// again and restoring elasticity.
        /// </summary>
        private void LoadEnhacedScrollerFinished(EnhancedScroller scroller)
        {
            scroller.ScrollPosition = 0;
            
            scroller._container.localPosition = new Vector3(scroller._container.localPosition.x, 0, scroller._container.localPosition.z);
            this.StartBetterCoroutineLinked(LoadScrollerSuccess(0.15f), Archon.SwissArmyLib.Utils.UpdateLoop.Update);
        }

        IEnumerator LoadScrollerSuccess(float time)
        {
            yield return BetterCoroutines.WaitForSeconds(time, false);
            enhancedScroller.ScrollPosition = 0;
            var _rect = enhancedScroller.GetComponent<ScrollRect>();
            _rect.elasticity = 0.1f;
            // Scrolling is allowed only when there are more than two rows. Two rows or fewer are
            // shown as they are.
            _rect.vertical = enhancedScroller.NumberOfCells > 2;
        }

        
        public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
        {
            var cell = scroller.GetCellView(cellPrefabs) as ElementHeroControllerRow;
            cell.transform.localScale = Vector3.one;
            cell.transform.localPosition = Vector3.zero;
            List<HeroInfo> _listHeroInfo = new List<HeroInfo>();
            // Slices four heroes per row. Only the row at index Count/4 gets the remainder. With
            // 10 heroes, rows 0 and 1 take 4 each and row 2 takes 10-8=2. With 8 heroes,
            // GetNumberOfCells returns 2, so row 2 is never asked for.
            int rangeCount = dataIndex != Player.Instance.ListHeroInfo.Count / 4 ? 4 : (Player.Instance.ListHeroInfo.Count - (dataIndex * 4));
            _listHeroInfo = Player.Instance.ListHeroInfo.GetRange(dataIndex * 4, rangeCount);
            cell.SetRow(_listHeroInfo, toggleGroup, SelectHeroInfo);
            return cell;
        }

        public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
        {
            // Every row has the same fixed height.
            return 220f;
        }

        public int GetNumberOfCells(EnhancedScroller scroller)
        {
            // Rounds the row count up: 10 heroes give 3 rows, 8 give 2, and 0 give 0.
            return Player.Instance.ListHeroInfo.Count % 4 == 0 ? Player.Instance.ListHeroInfo.Count / 4 : Player.Instance.ListHeroInfo.Count / 4 + 1;
        }
        #endregion
    }
}
