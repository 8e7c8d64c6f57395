// Stand-in for EnhancedScroller (EnhancedUI.EnhancedScroller), with the members the game added to it (_container,
// ClearAllCell, scrollerLoadCellViewFinished). A reload asks the delegate for the count and a cell view for each index
// and keeps every cell, named by its data index, as a child of the container (no recycling), between the container's
// "First Padder" and "Last Padder" children as in the real one; scrollerLoadCellViewFinished is called on the frame
// after a reload, once the caller has had the chance to set it.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace EnhancedUI
{
}

namespace EnhancedUI.EnhancedScroller
{
    public interface IEnhancedScrollerDelegate
    {
        int GetNumberOfCells(EnhancedScroller scroller);
        float GetCellViewSize(EnhancedScroller scroller, int dataIndex);
        EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex);
    }

    public class EnhancedScrollerCellView : MonoBehaviour
    {
        [System.NonSerialized] public int cellIndex;
        [System.NonSerialized] public int dataIndex;
        [System.NonSerialized] public bool active;
        public virtual void RefreshCellView() { }
    }

    [RequireComponent(typeof(ScrollRect))]
    public class EnhancedScroller : MonoBehaviour
    {
        public delegate void CellViewVisibilityChangedDelegate(EnhancedScrollerCellView cellView);
        public delegate void ScrollerScrolledDelegate(EnhancedScroller scroller, Vector2 val, float scrollPosition);
        public delegate void ScrollerLoadCellViewFinishedDelegate(EnhancedScroller scroller);
        public RectTransform _container;
        public CellViewVisibilityChangedDelegate cellViewVisibilityChanged;
        public ScrollerScrolledDelegate scrollerScrolled;
        public ScrollerLoadCellViewFinishedDelegate scrollerLoadCellViewFinished;

        IEnhancedScrollerDelegate dataDelegate;
        readonly List<EnhancedScrollerCellView> cells = new List<EnhancedScrollerCellView>();
        bool reloadPending, finishPending;
        float scrollPosition;

        /// <summary>Setting the delegate schedules a reload for the next frame, as the real scroller does.</summary>
        public IEnhancedScrollerDelegate Delegate
        {
            get => dataDelegate;
            set { dataDelegate = value; reloadPending = value != null; }
        }

        public ScrollRect ScrollRect => GetComponent<ScrollRect>();
        public int NumberOfCells => dataDelegate?.GetNumberOfCells(this) ?? 0;
        public float ScrollPosition { get => scrollPosition; set { scrollPosition = value; scrollerScrolled?.Invoke(this, Vector2.zero, value); } }

        void Awake() => EnsureParts();

        void EnsureParts()
        {
            if (_container == null)
            {
                var go = new GameObject("Container");
                go.transform.SetParent(transform, false);
                _container = (RectTransform)go.transform;
            }
            if (ScrollRect.content == null) ScrollRect.content = _container;
        }

        void Update()
        {
            if (reloadPending) ReloadData();
            else if (finishPending)
            {
                finishPending = false;
                scrollerLoadCellViewFinished?.Invoke(this);
            }
        }

        public void ReloadData(float scrollPositionFactor = 0)
        {
            reloadPending = false;
            EnsureParts();
            ClearAllCell();
            if (dataDelegate == null) return;
            int count = dataDelegate.GetNumberOfCells(this);
            for (int i = 0; i < count; i++)
            {
                dataDelegate.GetCellViewSize(this, i);
                var cell = dataDelegate.GetCellView(this, i, i);
                if (cell == null) continue;
                cell.dataIndex = i;
                cell.cellIndex = i;
                // Cells are named by their data index ("HeroIconElement 2"), so a finger can tell them apart.
                cell.name = cell.name.Replace("(Clone)", "") + " " + i;
                cell.active = true;
                if (cell.transform.parent != _container) cell.transform.SetParent(_container, false);
                cell.gameObject.SetActive(true);
                cells.Add(cell);
                cellViewVisibilityChanged?.Invoke(cell);
            }
            Padder("First Padder").SetAsFirstSibling();
            Padder("Last Padder").SetAsLastSibling();
            finishPending = true;
        }

        /// <summary>The container's padder of that name, made if missing.</summary>
        Transform Padder(string name)
        {
            for (int i = 0; i < _container.childCount; i++) if (_container.GetChild(i).name == name) return _container.GetChild(i);
            var go = new GameObject(name);
            go.transform.SetParent(_container, false);
            return go.transform;
        }

        /// <summary>A new copy of the prefab under the container.</summary>
        public EnhancedScrollerCellView GetCellView(EnhancedScrollerCellView cellPrefab)
        {
            EnsureParts();
            var cell = Instantiate(cellPrefab, _container, false);
            cell.gameObject.SetActive(true);
            return cell;
        }

        /// <summary>Destroys every cell view in the container.</summary>
        public void ClearAllCell()
        {
            foreach (var c in cells) if (c) Destroy(c.gameObject);
            cells.Clear();
        }

        public void RefreshActiveCellViews()
        {
            foreach (var c in cells.ToArray()) if (c) c.RefreshCellView();
        }
    }
}
