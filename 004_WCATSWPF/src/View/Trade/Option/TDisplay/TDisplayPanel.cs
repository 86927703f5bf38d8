/*
 * Lays out the cells of one DataGrid row as a strip with three fixed cells: column 0 pinned at the
 * left edge, the middle cell centred, and the cell after it placed directly to its right, with a
 * scrolled block of columns filling the gap on each side. Each measure pass realizes every cell
 * container and reads a column-scroll request from the grid's TDisplayViewModel by comparing
 * ScrollToken. It then moves the bounds in ScrollRange, fits as many whole columns as each gap
 * allows and stretches them to fill it exactly. The rectangles go into RealizedChildLayout, which
 * ArrangeOverride and MakeVisible read afterwards, and cells left out are collapsed. A
 * single-section WrapPanelAbstraction supplies item positions for keyboard focus moves and the
 * IScrollInfo offsets, and OnInitialized must run before any measure because it sets the grid,
 * generator and default ranges the layout uses.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using WCATSWPF.Common;
using WCATSWPF.ViewModel.Trade.Option.TDisplay;

namespace WCATSWPF.View.Trade.Option.TDisplay
{
    public class TDisplayPanel : DataGridCellsPanel, System.Windows.Controls.Primitives.IScrollInfo
    {
        #region UI

        /// <summary>
        /// Last ScrollToken taken from the view model; AvailableSize applies one column scroll step
        /// whenever the view model's token differs from this value, then copies the new token here
        /// so the same request is applied only once.
        /// </summary>
        public int ScrollToken;
        /// <summary>
        /// _children, _itemsControl and _generator are cached in OnInitialized; _children is the
        /// panel's InternalChildren list that generated containers are inserted into.
        /// </summary>
        private UIElementCollection _children;
        private ItemsControl _itemsControl;
        private IItemContainerGenerator _generator;
        /// <summary>
        /// Index of the first visible item, refreshed by both offset setters and saved and restored
        /// around Resizing.
        /// </summary>
        private int firstIndex = 0;
        private Size childSize = new Size();


        // Used to split scrolling into Sections,
        // without making splits have to be equal sizes    
        private WrapPanelAbstraction _abstractPanel;
        private static TDisplayPanel _VirtualizingWrapPanel;
        private bool _canHScroll, _canVScroll;
        /// <summary>
        /// ScrollViewer assigned through ScrollOwner; the offset setters call its
        /// InvalidateScrollInfo so it re-reads offsets after each change.
        /// </summary>
        private ScrollViewer _owner;
        /// <summary>
        /// Grid whose columns supply the cell widths and whose DataContext must be a
        /// TDisplayViewModel; set once in OnInitialized.
        /// </summary>
        private DataGrid _DataGrid;

        #endregion

        #region Function

        /// <summary>
        /// Converts an item index into offsets by dividing it by how many items fit across
        /// (vertical offset) and down (horizontal offset); with a 500-wide viewport and 100-wide
        /// items, index 12 gives a vertical offset of 12 / 5 = 2.4.
        /// </summary>
        private void SetFirstRowViewItemIndex(int index)
        {
            SetVerticalOffset(index / Math.Floor(_viewport.Width / childSize.Width));
            SetHorizontalOffset(index / Math.Floor(_viewport.Height / childSize.Height));
        }



        /// <summary>
        /// Rebuilds the layout after a size change while keeping the current first item: the
        /// abstraction is dropped so it is rebuilt, the panel is measured against the viewport, and
        /// the offsets are reset from the saved index. Nothing happens while the viewport has zero
        /// width.
        /// </summary>
        public void Resizing(object sender, EventArgs e)
        {
            if (_viewport.Width != 0)
            {
                // Saved because both offset setters overwrite firstIndex through
                // GetFirstVisibleIndex, so it is put back afterwards.
                int tmp = firstIndex;
                _abstractPanel = null;
                // Calls the DataGridCellsPanel measure directly, not this class's MeasureOverride.
                base.MeasureOverride(_viewport);
                SetFirstRowViewItemIndex(firstIndex);
                firstIndex = tmp;
            }
        }

        /// <summary>
        /// Returns the vertical offset truncated to an int and capped at the highest section
        /// number; with no abstraction built the cap is 0. Every item currently reports section 0,
        /// so any offset of 0 or more gives 0.
        /// </summary>
        public int GetFirstVisibleSection()
        {
            int num = 0;
            if (_abstractPanel != null)
            {
                num = _abstractPanel.Max(x => x.Section);
            }
            int num2 = (int)_offset.Y;
            if (num2 > num)
            {
                num2 = num;
            }
            return num2;
        }


        /// <summary>
        /// Gets the first visible index in the current section.
        /// </summary>
        /// <returns></returns>
        public int GetFirstVisibleIndex()
        {
            int section = GetFirstVisibleSection();
            if (this._abstractPanel != null)
            {
                // Entries are stored in item order, so this picks the lowest-indexed item of the
                // section; with no abstraction, or no item in that section (a negative offset
                // gives section -1), the result is 0.
                ItemAbstraction itemAbstraction = this._abstractPanel.FirstOrDefault<ItemAbstraction>(x => x.Section == section);
                if (itemAbstraction != null)
                {
                    return itemAbstraction._index;
                }
            }
            return 0;
        }
        /// <summary>
        /// Unrealizes containers whose item index lies outside
        /// minDesiredGenerated..maxDesiredGenerated inclusive; for a range of 2..5, containers for
        /// items 0, 1 and 6 are removed from both the generator and the panel.
        /// </summary>
        public void CleanUpItems(int minDesiredGenerated, int maxDesiredGenerated)
        {
            // Walks backward so removing child i does not shift the positions of children still to
            // be checked.
            for (int i = this._children.Count - 1; i >= 0; i--)
            {
                // Offset 0 addresses the realized container at child index i itself.
                GeneratorPosition position = new GeneratorPosition(i, 0);
                int num = this._generator.IndexFromGeneratorPosition(position);
                if (num < minDesiredGenerated || num > maxDesiredGenerated)
                {
                    this._generator.Remove(position, 1);
                    base.RemoveInternalChildRange(i, 1);
                }
            }
        }
        private void ComputeExtentAndViewport(Size pixelMeasuredViewportSize, int visibleSections)
        {
            _viewport.Height = visibleSections;
            _viewport.Width = pixelMeasuredViewportSize.Width;
            _extent.Height = _abstractPanel.SectionCount + ViewportHeight - 1;
            this._owner?.InvalidateScrollInfo();
        }

        /// <summary>
        /// Returns both offsets to the start; called when the items change so an old offset is not
        /// carried over to a new set.
        /// </summary>
        private void ResetScrollInfo()
        {
            _offset.X = 0;
            _offset.Y = 0;
        }
        #endregion

        #region 키보드

        /// <summary>
        /// Finds the item in the next section whose SectionIndex is nearest the given item's, or
        /// returns the index unchanged on the last section. Because every item sits in section 0,
        /// the result is currently always itemIndex.
        /// </summary>
        private int GetNextSectionClosestIndex(int itemIndex)
        {
            // Every item index has an abstraction entry.
            ItemAbstraction abstractItem = _abstractPanel[itemIndex];
            if (abstractItem.Section < _abstractPanel.Max(x => x.Section))
            {
                // OrderBy is a stable sort, so when two items are equally close the lower index
                // wins.
                return _abstractPanel.Where(x => x.Section == (abstractItem.Section + 1)).OrderBy(x => Math.Abs(x.SectionIndex - abstractItem.SectionIndex)).First()._index;
            }

            return itemIndex;
        }

        /// <summary>
        /// Mirror of GetNextSectionClosestIndex toward the previous section; an item in section 0
        /// gets its own index back.
        /// </summary>
        private int GetLastSectionClosestIndex(int itemIndex)
        {
            ItemAbstraction abstractItem = _abstractPanel[itemIndex];
            if (abstractItem.Section > 0)
            {
                return _abstractPanel.Where(x => x.Section == (abstractItem.Section - 1)).OrderBy(x => Math.Abs(x.SectionIndex - abstractItem.SectionIndex)).First()._index;
            }

            return itemIndex;
        }

        /// <summary>
        /// Moves keyboard focus to the closest item in the next section. The target container is
        /// realized by scrolling one step at a time, and focus goes to the element at the same
        /// depth inside it as the original focus.
        /// </summary>
        private void NavigateDown()
        {
            ItemContainerGenerator mainGen = this._generator.GetItemContainerGeneratorForPanel(this);
            UIElement focusedElement = (UIElement)Keyboard.FocusedElement;
            int focusedIndex = mainGen.IndexFromContainer(focusedElement);

            // Container is not DataGridRow
            int visualTreeCount = 0;
            // The focused element may be a control inside a cell, so the loop climbs until it
            // reaches an element the generator knows as a container, counting the levels climbed.
            while (focusedIndex == -1)
            {
                focusedElement = (UIElement)VisualTreeHelper.GetParent(focusedElement);
                focusedIndex = mainGen.IndexFromContainer(focusedElement);
                visualTreeCount++;
            }

            DependencyObject nextContainer = null;
            int nextIndex = GetNextSectionClosestIndex(focusedIndex);
            nextContainer = mainGen.ContainerFromIndex(nextIndex);

            // 화면에 안보일 경우 스크롤
            while (nextContainer == null)
            {
                // UpdateLayout forces the measure at once, so ContainerFromIndex can see a newly
                // generated container on the next check.
                SetVerticalOffset(VerticalOffset + 1);
                this.UpdateLayout();

                nextContainer = mainGen.ContainerFromIndex(nextIndex);
            }

            while (visualTreeCount != 0)
            {
                // Descends through the first visual child at each level, the same number of steps
                // climbed above.
                nextContainer = VisualTreeHelper.GetChild(nextContainer, 0);
                visualTreeCount--;
            }

            (nextContainer as UIElement).Focus();
        }

        /// <summary>
        /// Same climb, realize and descend sequence as NavigateDown, but targets the closest item
        /// in the previous section and steps the horizontal offset back until that container
        /// exists.
        /// </summary>
        private void NavigateLeft()
        {
            ItemContainerGenerator mainGen = this._generator.GetItemContainerGeneratorForPanel(this);
            UIElement focusedElement = (UIElement)Keyboard.FocusedElement;
            int focusedIndex = mainGen.IndexFromContainer(focusedElement);

            // Container is not DataGridRow
            int visualTreeCount = 0;
            while (focusedIndex == -1)
            {
                focusedElement = (UIElement)VisualTreeHelper.GetParent(focusedElement);
                focusedIndex = mainGen.IndexFromContainer(focusedElement);
                visualTreeCount++;
            }

            DependencyObject nextContainer = null;
            int nextIndex = GetLastSectionClosestIndex(focusedIndex);
            nextContainer = mainGen.ContainerFromIndex(nextIndex);

            // 화면에 안보일 경우 스크롤
            while (nextContainer == null)
            {
                SetHorizontalOffset(HorizontalOffset - 1);
                this.UpdateLayout();

                nextContainer = mainGen.ContainerFromIndex(nextIndex);
            }

            while (visualTreeCount != 0)
            {
                nextContainer = VisualTreeHelper.GetChild(nextContainer, 0);
                visualTreeCount--;
            }

            (nextContainer as UIElement).Focus();
        }

        /// <summary>
        /// Targets the next section like NavigateDown, but steps the horizontal offset forward
        /// while waiting for the container to be realized.
        /// </summary>
        private void NavigateRight()
        {
            ItemContainerGenerator mainGen = this._generator.GetItemContainerGeneratorForPanel(this);
            UIElement focusedElement = (UIElement)Keyboard.FocusedElement;
            int focusedIndex = mainGen.IndexFromContainer(focusedElement);

            // Container is not DataGridRow
            int visualTreeCount = 0;
            while (focusedIndex == -1)
            {
                focusedElement = (UIElement)VisualTreeHelper.GetParent(focusedElement);
                focusedIndex = mainGen.IndexFromContainer(focusedElement);
                visualTreeCount++;
            }

            DependencyObject nextContainer = null;
            int nextIndex = GetNextSectionClosestIndex(focusedIndex);
            nextContainer = mainGen.ContainerFromIndex(nextIndex);

            // 화면에 안보일 경우 스크롤
            while (nextContainer == null)
            {
                SetHorizontalOffset(HorizontalOffset + 1);
                this.UpdateLayout();

                nextContainer = mainGen.ContainerFromIndex(nextIndex);
            }

            while (visualTreeCount != 0)
            {
                nextContainer = VisualTreeHelper.GetChild(nextContainer, 0);
                visualTreeCount--;
            }

            (nextContainer as UIElement).Focus();
        }

        /// <summary>
        /// Targets the previous section and steps the vertical offset back while the container is
        /// not yet realized.
        /// </summary>
        private void NavigateUp()
        {
            ItemContainerGenerator mainGen = this._generator.GetItemContainerGeneratorForPanel(this);
            UIElement focusedElement = (UIElement)Keyboard.FocusedElement;
            int focusedIndex = mainGen.IndexFromContainer(focusedElement);

            // Container is not DataGridRow
            int visualTreeCount = 0;
            while (focusedIndex == -1)
            {
                focusedElement = (UIElement)VisualTreeHelper.GetParent(focusedElement);
                focusedIndex = mainGen.IndexFromContainer(focusedElement);
                visualTreeCount++;
            }

            DependencyObject nextContainer = null;
            int nextIndex = GetLastSectionClosestIndex(focusedIndex);
            nextContainer = mainGen.ContainerFromIndex(nextIndex);

            // 화면에 안보일 경우 스크롤
            while (nextContainer == null)
            {
                SetVerticalOffset(VerticalOffset - 1);
                this.UpdateLayout();

                nextContainer = mainGen.ContainerFromIndex(nextIndex);
            }

            while (visualTreeCount != 0)
            {
                nextContainer = VisualTreeHelper.GetChild(nextContainer, 0);
                visualTreeCount--;
            }

            (nextContainer as UIElement).Focus();
        }

        /// <summary>
        /// Arrow keys are handled here and marked Handled so the event stops bubbling to ancestors
        /// such as the DataGrid; every other key goes to the base handler.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Down:
                    this.NavigateDown();
                    e.Handled = true;
                    break;
                case Key.Left:
                    this.NavigateLeft();
                    e.Handled = true;
                    break;
                case Key.Right:
                    this.NavigateRight();
                    e.Handled = true;
                    break;
                case Key.Up:
                    this.NavigateUp();
                    e.Handled = true;
                    break;
                default:
                    base.OnKeyDown(e);
                    break;
            }
        }
        #endregion

        /// <summary>
        /// Discards the abstraction so the next measure rebuilds it for the new item count, and
        /// resets the offsets.
        /// </summary>
        protected override void OnItemsChanged(object sender, ItemsChangedEventArgs args)
        {
            base.OnItemsChanged(sender, args);

            _abstractPanel = null;
            ResetScrollInfo();
        }

        /// <summary>
        /// Caches the owning grid, items owner, child list and generator. _DataGrid is assigned
        /// before GetRange because GetRange reads its column count.
        /// </summary>
        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            _DataGrid = Helpers.FindParentEx<DataGrid>(this);
            _itemsControl = ItemsControl.GetItemsOwner(this);
            _children = InternalChildren;
            _generator = ItemContainerGenerator;
            // ScrollRange starts at the full default bounds and is narrowed by each measure pass.
            ScrollRange = GetRange();
        }

        /// <summary>
        /// Returns the default scroll bounds as [L first, L last, R first, R last] from the column
        /// count n. For n = 11 this gives {1, 4, 7, 10}, so with one cell per column, column 0 and
        /// the middle columns 5 and 6 fall outside both blocks.
        /// </summary>
        public int[] GetRange()
        {
            return new[] { 1, ((_DataGrid.Columns.Count - 1) / 2) - 1, ((_DataGrid.Columns.Count - 1) / 2 + 2), _DataGrid.Columns.Count - 1 };
        }

        /// <summary>
        /// true면 Panel 크기 측정, false면 DataGrid 크기 측정
        /// </summary>
        public bool IsMeasureBase { get; set; } = false;

        /// <summary>
        /// Current bounds of the two scrolled blocks, in the same order as GetRange; AvailableSize
        /// rewrites the entries each measure, and a last index one below its first means that block
        /// shows no column.
        /// </summary>
        public int[] ScrollRange { get; private set; }

        /// <summary>
        /// Scroll offsets; Y is read as a section number by GetFirstVisibleSection.
        /// </summary>
        Point _offset = new Point(0, 0);
        /// <summary>
        /// _extent and _viewport drive the clamping in both offset setters and the paging step
        /// size.
        /// </summary>
        Size _extent = new Size(0, 0);
        Size _viewport = new Size(0, 0);
        /// <summary>
        /// Last size passed to AvailableSize; MakeVisible compares cell bottoms against its height.
        /// </summary>
        Size _pixelMeasuredViewport = new Size(0, 0);
        /// <summary>
        /// Cell rectangles from the last measure keyed by container; cleared and rebuilt each pass
        /// and read by ArrangeOverride and MakeVisible.
        /// </summary>
        public Dictionary<UIElement, TCellData> RealizedChildLayout { get; } = new Dictionary<UIElement, TCellData>();
        /// <summary>
        /// Children are measured without constraint, and their widths are then replaced by the
        /// column widths.
        /// </summary>
        Size _maxAvailableSize = new Size(double.MaxValue, double.MaxValue);

        /// <summary>
        /// Runs the DataGridCellsPanel measure only when IsMeasureBase is set, discarding its
        /// result, and always returns the size from AvailableSize. Any exception is caught, for
        /// example a DataContext that is not a TDisplayViewModel or a row with fewer than three
        /// cells, and Size.Empty is returned instead.
        /// </summary>
        protected override Size MeasureOverride(Size availableSize)
        {
            try
            {
                // DataGrid 크기 측정
                if (IsMeasureBase)
                {
                    base.MeasureOverride(availableSize);
                }

                return this.AvailableSize(availableSize);
            }
            catch (Exception)
            {
                return System.Windows.Size.Empty;
            }
        }

        /// <summary>
        /// Realizes every cell, applies any pending column scroll request, computes rectangles for
        /// the fixed and scrolled cells, and collapses the rest. It returns the full available
        /// size, or Size.Empty when there is nothing to lay out or the fixed cells do not fit.
        /// </summary>
        private Size AvailableSize(Size availableSize)
        {
            if (this._itemsControl == null || this._itemsControl.Items.Count == 0 || IsSmall(availableSize))
            {
                return System.Windows.Size.Empty;
            }

            // Abstract panel data generation
            if (_abstractPanel == null)
            {
                // Built with one abstraction entry per item.
                this._abstractPanel = new WrapPanelAbstraction(this._itemsControl.Items.Count);
            }

            // The grid's DataContext supplies the ScrollToken and ScrollColumnType read in this
            // pass.
            var displayVm = (TDisplayViewModel)this._DataGrid.DataContext;


            _pixelMeasuredViewport = availableSize;
            // Cleared first so each pass starts with no cell rectangles; Dictionary.Add below
            // throws if one container were added twice.
            RealizedChildLayout.Clear();
            List<UIElement> mesuredChildren = new List<UIElement>();

            var count = this._itemsControl.Items.Count;

            // 현재 보이는 셀 시작점
            int startingSectionIndex = GetFirstVisibleIndex();

            // GetFirstVisibleIndex always returns 0 while every item is in section 0, so
            // generation starts at the first cell and mesuredChildren[i] is the container for item
            // i, which the column-indexed lookups below rely on.
            GeneratorPosition startPos = this._generator.GeneratorPositionFromIndex(startingSectionIndex);
            // An Offset of 0 means the start item already has a container at child Index, so new
            // containers are inserted there; otherwise they go after the realized child at Index.
            int firstRealizedInsertionChildIndex = startPos.Offset == 0 ? startPos.Index : startPos.Index + 1;
            // allowStartAtRealizedItem is true, so containers that already exist are returned as
            // they are instead of being regenerated.
            using (this._generator.StartAt(startPos, GeneratorDirection.Forward, true))
            {
                for (int i = startingSectionIndex; i < count; i++)
                {
                    bool recyclable;
                    // GenerateNext sets this flag when the container was newly realized. Only
                    // those containers are inserted into the children, prepared and measured,
                    // while existing ones are reused as they stand.
                    UIElement child = this._generator.GenerateNext(out recyclable) as UIElement;
                    if (recyclable)
                    {
                        if (firstRealizedInsertionChildIndex >= _children.Count)
                        {
                            AddInternalChild(child);
                        }
                        else
                        {
                            InsertInternalChild(firstRealizedInsertionChildIndex, child);
                        }
                        _generator.PrepareItemContainer(child);
                        child.Measure(_maxAvailableSize);
                    }
                    mesuredChildren.Add(child);
                    // The insertion point advances for every item, new or reused, so containers
                    // keep item order in the child list.
                    firstRealizedInsertionChildIndex++;
                }
            }


            // The old token is kept in a local, so the fitting steps below can still tell that a
            // request arrived in this pass after ScrollToken is updated.
            var lastScrollToken = ScrollToken;
            // localRange holds the default bounds that clamp each step.
            var localRange = GetRange();
            if (lastScrollToken != displayVm.ScrollToken)
            {
                ScrollToken = displayVm.ScrollToken;
                // One request moves a single bound by one column. LLeft and RLeft raise the last
                // index of the L or R block, and LRight and RRight lower its first index, each
                // kept within localRange.
                switch (displayVm.ScrollColumnType)
                {
                    case ScrollColumnType.LLeft:
                        ScrollRange[1] = Math.Min(ScrollRange[1] + 1, localRange[1]);
                        break;
                    case ScrollColumnType.LRight:
                        ScrollRange[0] = Math.Max(ScrollRange[0] - 1, localRange[0]);
                        break;
                    case ScrollColumnType.RLeft:
                        ScrollRange[3] = Math.Min(ScrollRange[3] + 1, localRange[3]);
                        break;
                    case ScrollColumnType.RRight:
                        ScrollRange[2] = Math.Max(ScrollRange[2] - 1, localRange[2]);
                        break;
                }
            }

            var columns = _DataGrid.Columns;
            // Index of the centred cell; the cell after it is the third fixed cell, so with 11
            // cells these are 5 and 6.
            var mid = count / 2;
            double fixedWidth = 0;

            // 가시성 있는 행 구하기
            double tmp;
            // Column 0 is pinned at x = 0 with its column width and the full height.
            var tempChild = mesuredChildren[0];
            var size = tempChild.DesiredSize;
            size.Width = columns[0].Width.Value;
            size.Height = availableSize.Height;
            fixedWidth += size.Width;
            Rect childRect = new Rect(new Point(0, 0), size);
            RealizedChildLayout.Add(tempChild, new TCellData(childRect) { IsShow = true, Index = 0 });
            tempChild = mesuredChildren[mid];
            size = tempChild.DesiredSize;
            size.Width = columns[mid].Width.Value;
            size.Height = availableSize.Height;
            fixedWidth += size.Width;
            // The middle cell is centred: in a 1000-wide panel a 100-wide column starts at (1000 -
            // 100) / 2 = 450.
            Rect childRect2 = new Rect(new Point((availableSize.Width - size.Width) / 2, 0), size);
            RealizedChildLayout.Add(tempChild, new TCellData(childRect2) { IsShow = true, Index = mid });
            tempChild = mesuredChildren[mid + 1];
            size = tempChild.DesiredSize;
            size.Width = columns[mid + 1].Width.Value;
            size.Height = availableSize.Height;
            fixedWidth += size.Width;
            // The cell after the middle one starts at the middle cell's right edge, 550 in the
            // same example.
            Rect childRect3 = new Rect(new Point(RealizedChildLayout[mesuredChildren[mid]].Rect.Right, 0), size);
            RealizedChildLayout.Add(tempChild, new TCellData(childRect3) { IsShow = true, Index = mid + 1 });

            // 고정컬럼 가시성 끄기
            if (availableSize.Width < fixedWidth)
            {
                // If the three fixed cells together are wider than the panel, nothing is laid out.
                // This return comes before the visibility pass, so children keep the Visibility
                // set by an earlier pass.
                return System.Windows.Size.Empty;
            }

            double fixWidth = RealizedChildLayout[mesuredChildren[0]].Rect.Right;
            // The L gap runs from column 0's right edge to the middle cell's left edge; with
            // column 0 at 80 wide and the middle cell at 450 it is 370.
            tmp = RealizedChildLayout[mesuredChildren[mid]].Rect.Left - fixWidth;

            // L영역 컬럼 가시성 구하기
            double s = tmp;
            // After an LLeft request the block is anchored at its last index. Columns are taken
            // from ScrollRange[1] downward while each fits, so the newly exposed column stays
            // visible and the first index follows.
            if (lastScrollToken != displayVm.ScrollToken && displayVm.ScrollColumnType == ScrollColumnType.LLeft)
            {
                ScrollRange[0] = localRange[0];
                int i = ScrollRange[1];
                // With 100-wide columns, a gap of 370 and ScrollRange[1] raised from 3 to 4,
                // columns 4, 3 and 2 fit, 70 is left and ScrollRange[0] becomes 2.
                for (; i >= localRange[0]; i--)
                {
                    double b = columns[i].Width.Value;
                    if (s < b)
                    {
                        break;
                    }
                    else
                    {
                        s -= b;
                        ScrollRange[0] = i;
                    }
                }
                // 끝에 도달했는데 여백이 남아 있을 경우 뒤쪽에서 구하기
                if (i < localRange[0])
                {
                    // Only reached when every column down to localRange[0] fitted; the leftover
                    // space then takes further columns after the last index.
                    for (int r = ScrollRange[1] + 1; r <= localRange[1]; r++)
                    {
                        double b = columns[r].Width.Value;
                        if (s < b)
                        {
                            break;
                        }
                        else
                        {
                            s -= b;
                            ScrollRange[1] = r;
                        }
                    }
                }
            }
            else
            {
                // Default and LRight case: the block is anchored at its first index, starts empty
                // (last = first - 1), and takes columns forward while each fits. With 100-wide
                // columns from 1 and a gap of 370, columns 1 to 3 fit, 70 is left and the block is
                // 1..3.
                ScrollRange[1] = ScrollRange[0] - 1;
                int r = ScrollRange[0];
                for (; r < mid; r++)
                {
                    double b = columns[r].Width.Value;
                    if (s < b)
                    {
                        break;
                    }
                    else
                    {
                        s -= b;
                        ScrollRange[1] = r;
                    }
                }
                // 끝에 도달했는데 여백이 남아 있을 경우 앞쪽에서 구하기
                if (r >= mid)
                {
                    // Only runs when the forward walk reached mid without running out of space;
                    // the leftover then pulls in columns before the first index.
                    for (int i = ScrollRange[0] - 1; i >= localRange[0]; i--)
                    {
                        double b = columns[i].Width.Value;
                        if (s < b)
                        {
                            break;
                        }
                        else
                        {
                            s -= b;
                            ScrollRange[0] = i;
                        }
                    }
                }
            }

            // Scale factor that stretches the chosen columns to fill the gap exactly, gap / (gap -
            // leftover): 370 / 300 ≈ 1.233 in the example above.
            double percent = tmp / (tmp - s);
            // L영역 컬럼 보이기
            for (int i = ScrollRange[0]; i <= ScrollRange[1]; i++)
            {
                var child = mesuredChildren[i];
                var childSize = child.DesiredSize;
                // L widths are truncated to whole pixels, so each 100-wide column is drawn 123
                // wide and the three end at 369, one pixel before the middle cell.
                childSize.Width = (int)(columns[i].Width.Value * percent);
                childSize.Height = availableSize.Height;
                var childPos = new Rect(new Point(fixWidth, 0), childSize);
                // Each L cell starts where the previous one ended, beginning at column 0's right
                // edge.
                fixWidth = childPos.Right;
                RealizedChildLayout.Add(child, new TCellData(childPos) { Index = i, IsShow = true });
            }

            fixWidth = RealizedChildLayout[mesuredChildren[mid + 1]].Rect.Right;
            // The R gap runs from the right edge of the cell after the middle one to the panel's
            // right edge.
            tmp = availableSize.Width - fixWidth;

            // 우측 컬럼 가시성 구하기
            s = tmp;
            // After an RLeft request the R block is anchored at its last index and filled
            // downward, then forward if everything down to localRange[2] fitted, as on the L side.
            if (lastScrollToken != displayVm.ScrollToken && displayVm.ScrollColumnType == ScrollColumnType.RLeft)
            {
                ScrollRange[2] = localRange[2];
                int i = ScrollRange[3];
                for (; i >= localRange[2]; i--)
                {
                    double b = columns[i].Width.Value;
                    if (s < b)
                    {
                        break;
                    }
                    else
                    {
                        s -= b;
                        ScrollRange[2] = i;
                    }
                }
                // 끝에 도달했는데 여백이 남아 있을 경우 뒤쪽에서 구하기
                if (i < localRange[2])
                {
                    for (int r = ScrollRange[3] + 1; r <= localRange[3]; r++)
                    {
                        double b = columns[r].Width.Value;
                        if (s < b)
                        {
                            break;
                        }
                        else
                        {
                            s -= b;
                            ScrollRange[3] = r;
                        }
                    }
                }
            }
            else
            {
                // Default and RRight case: anchored at ScrollRange[2], starting empty and taking
                // columns forward up to the last cell while they fit. Unlike the L side, the
                // backward fill after it always runs, so any space left is offered to columns
                // before ScrollRange[2].
                ScrollRange[3] = ScrollRange[2] - 1;
                for (int i = ScrollRange[2]; i < count; i++)
                {
                    double b = columns[i].Width.Value;
                    if (s < b)
                    {
                        break;
                    }
                    else
                    {
                        s -= b;
                        ScrollRange[3] = i;
                    }
                }
                // 여백이 남아 있을 경우 앞쪽에서 구하기
                for (int i = ScrollRange[2] - 1; i >= localRange[2]; i--)
                {
                    double b = columns[i].Width.Value;
                    if (s < b)
                    {
                        break;
                    }
                    else
                    {
                        s -= b;
                        ScrollRange[2] = i;
                    }
                }
            }

            // Same stretch factor for the R block; these widths keep their fractional part.
            percent = tmp / (tmp - s);
            // R영역 컬럼 보이기
            for (int i = ScrollRange[2]; i <= ScrollRange[3]; i++)
            {
                var child = mesuredChildren[i];
                var childSize = child.DesiredSize;
                childSize.Width = columns[i].Width.Value * percent;
                childSize.Height = availableSize.Height;
                var childPos = new Rect(new Point(fixWidth, 0), childSize);
                fixWidth = childPos.Right;
                RealizedChildLayout.Add(child, new TCellData(childPos) { IsShow = true, Index = i });
            }

            // 차일드 중 가시성이 없는 항목 끄기
            for (int i = _children.Count - 1; i >= 0; i--)
            {
                var childPos = new GeneratorPosition(i, 0);
                var child = _children[i];
                // Cells without a rectangle from this pass are collapsed so they take no space;
                // cells laid out above are made visible again.
                if (!RealizedChildLayout.TryGetValue(child, out var cellData) || !cellData.IsShow)
                {
                    child.Visibility = Visibility.Collapsed;
                }
                else
                {
                    child.Visibility = Visibility.Visible;
                }
            }

            // Returns the whole available size, not the sum of the cell widths.
            return availableSize;
        }

        /// <summary>
        /// Places each child at the rectangle stored during measure, and any child without one or
        /// not marked IsShow at Rect.Empty. After the pass it sets IsArrangeOverride on the view
        /// model when the grid has one; exceptions are caught and the given size is returned.
        /// </summary>
        protected override Size ArrangeOverride(Size finalSize)
        {
            try
            {
                // Position the children in their determined arranged size;
                if (_children != null)
                {
                    foreach (UIElement child in this._children)
                    {
                        if (RealizedChildLayout.TryGetValue(child, out var cellData))
                        {
                            // Only arrange if the cell is visible
                            if (cellData.IsShow)
                            {
                                child.Arrange(cellData.Rect);
                            }
                            else
                            {
                                child.Arrange(System.Windows.Rect.Empty);
                            }
                        }
                        else
                        {
                            child.Arrange(System.Windows.Rect.Empty);
                        }
                    }
                }

                var displayVm = (TDisplayViewModel)this._DataGrid.DataContext;
                if(displayVm!=null)
                    displayVm.IsArrangeOverride = true;

                return finalSize;
            }
            catch (Exception)
            {
                return finalSize;
            }
        }

        /// <summary>
        /// 그리드가 사이즈를 제공하지 못할경우 리턴이 true
        /// </summary>
        /// <param name="size"></param>
        /// <returns></returns>
        private static bool IsSmall(Size size) => size.Width.IsNaNOrInfinityDouble() || size.Height.IsNaNOrInfinityDouble() || size.Width <= 0 || size.Height <= 0;

        /// <summary>
        /// Position record for one item: its index plus its section and its position within that
        /// section. Section and SectionIndex are write-once, since a setter stores only while the
        /// field is still -1, and while unset they are derived from the index and the panel's
        /// _averageItemsPerSection.
        /// </summary>
        private class ItemAbstraction
        {
            private WrapPanelAbstraction _panel;
            public readonly int _index;
            private int _sectionIndex = -1;
            private int _section = -1;

            public ItemAbstraction(WrapPanelAbstraction panel, int index)
            {
                this._panel = panel;
                this._index = index;
            }

            public int SectionIndex
            {
                get
                {
                    if (this._sectionIndex == -1)
                    {
                        // With _averageItemsPerSection equal to the item count this is index - 1,
                        // for example 2 for item 3 of 11.
                        return this._index % this._panel._averageItemsPerSection - 1;
                    }
                    return this._sectionIndex;
                }
                set
                {
                    if (this._sectionIndex == -1)
                    {
                        this._sectionIndex = value;
                    }
                }
            }

            public int Section
            {
                get
                {
                    if (this._section == -1)
                    {
                        // Every index is below the item count, so this integer division puts each
                        // item in section 0.
                        return this._index / this._panel._averageItemsPerSection;
                    }
                    return this._section;
                }
                set
                {
                    if (this._section == -1)
                    {
                        this._section = value;
                    }
                }
            }
        }
        /// <summary>
        /// Read-only list with one ItemAbstraction per item in index order, so entry i describes
        /// item i. _averageItemsPerSection is set to the item count, which makes the whole row a
        /// single section, and AvailableSize only builds this with at least one item, so the
        /// divisions in ItemAbstraction never divide by zero.
        /// </summary>
        private class WrapPanelAbstraction : IEnumerable<ItemAbstraction>, System.Collections.IEnumerable
        {
            public WrapPanelAbstraction(int itemCount)
            {
                // Initialize items
                var items = new List<ItemAbstraction>(itemCount);
                for (int i = 0; i < itemCount; i++)
                {
                    var item = new ItemAbstraction(this, i);
                    items.Add(item);
                }
                this.Items = new ReadOnlyCollection<ItemAbstraction>(items);

                this._averageItemsPerSection = itemCount;

                _itemCount = itemCount;
            }

            public int SectionCount
            {
                get
                {
                    int num = this._currentSetSection + 1;
                    if (_currentSetItemIndex + 1 < this.Items.Count)
                    {
                        int currentSetItemIndex = this.Items.Count - _currentSetItemIndex;
                        num += (currentSetItemIndex / this._averageItemsPerSection) + 1;
                    }
                    return num;
                }
            }

            private ReadOnlyCollection<ItemAbstraction> Items { get; set; }

            public readonly int _itemCount;

            public int _averageItemsPerSection = 0;

            private int _itemsInCurrentSecction = 0;

            private int _currentSetSection = -1;

            private int _currentSetItemIndex = -1;
            private object _syncRoot = new object();

            public void SetItemSection(int index, int section)
            {

            }

            /// <summary>
            /// Indexed by item index; an index outside 0..count-1 throws from the underlying
            /// collection.
            /// </summary>
            public ItemAbstraction this[int index] => this.Items[index];

            public IEnumerator<ItemAbstraction> GetEnumerator()
            {
                return Items.GetEnumerator();
            }

            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }
        }

        #region Implements IScrollInfo

        /// <summary>
        /// Gets total number of sections, including items that are offsceren. Assume that its saver to overestimate. 
        /// </summary>
        public double ExtentHeight => this._extent.Height;

        public double ExtentWidth => this._extent.Width;

        public double HorizontalOffset => this._offset.X;

        public double VerticalOffset => this._offset.Y;

        /// <summary>
        /// Line steps move the offset by 20 units, and the setters clamp the result.
        /// </summary>
        public void LineDown() => SetVerticalOffset(VerticalOffset + 20);

        public void LineLeft() => SetHorizontalOffset(HorizontalOffset - 20);

        public void LineRight() => SetHorizontalOffset(HorizontalOffset + 20);

        public void LineUp() => SetVerticalOffset(VerticalOffset - 20);

        /// <summary>
        /// Searches for the next item and brings it into view
        /// </summary>
        /// <param name="visual"></param>
        /// <param name="rectangle"></param>
        /// <returns></returns>
        public Rect MakeVisible(Visual visual, Rect rectangle)
        {
            // We can only work on the Children of this VirtualizingWrapPanel
            // So we have to find the one that is the parent or an ancestor of the visual.
            ItemContainerGenerator gen = this._generator.GetItemContainerGeneratorForPanel(this);
            // Climbs from the visual to the nearest ancestor the generator knows as a container,
            // since only containers are keys in RealizedChildLayout.
            var uiElement = (UIElement)visual;
            int index = gen.IndexFromContainer(uiElement);
            while (index == -1)
            {
                uiElement = (UIElement)VisualTreeHelper.GetParent(uiElement);
                index = gen.IndexFromContainer(uiElement);
            }

            var section = _abstractPanel[index].Section;

            // Uses the rectangle from the last measure; the container must have been laid out in
            // that pass, or the dictionary lookup throws.
            var childRect = RealizedChildLayout[uiElement].Rect;
            var bottom = this._pixelMeasuredViewport.Height;

            // Moves the vertical offset one section toward the cell when it sticks out below the
            // measured height or above the top, then remeasures. The field is changed directly,
            // without the clamping in SetVerticalOffset.
            if (childRect.Bottom > bottom)
                this._offset.Y += 1;
            else if (childRect.Top < 0)
                this._offset.Y -= 1;

            this.InvalidateMeasure();

            return childRect;
        }

        /// <summary>
        /// Wheel scrolling is handled as paging.
        /// </summary>
        public void MouseWheelDown() => this.PageDown();

        public void MouseWheelLeft() => this.PageLeft();

        public void MouseWheelRight() => this.PageRight();

        public void MouseWheelUp() => this.PageUp();

        /// <summary>
        /// A page is 80% of the viewport, so a viewport 10 units high moves 8.
        /// </summary>
        public void PageDown() => this.SetVerticalOffset(this.VerticalOffset + (this._viewport.Height * 0.8));

        public void PageLeft() => this.SetHorizontalOffset(this.HorizontalOffset - (this._viewport.Width * 0.8));

        public void PageRight() => this.SetHorizontalOffset(this.HorizontalOffset + (this._viewport.Width * 0.8));

        public void PageUp() => this.SetVerticalOffset(this.VerticalOffset - (this._viewport.Height * 0.8));

        /// <summary>
        /// Set through IScrollInfo by the hosting ScrollViewer; the offset setters notify it
        /// through InvalidateScrollInfo.
        /// </summary>
        public ScrollViewer ScrollOwner
        {
            get
            {
                return this._owner;
            }
            set
            {
                this._owner = value;
            }
        }

        /// <summary>
        /// Sets the view to the location before the root item in the section. 
        /// This prevents any jumping as sections get rebuilt having different lengths.
        /// </summary>
        /// <param name="offset"></param>
        public void SetHorizontalOffset(double offset)
        {
            // Clamps to 0..extent - viewport, and to 0 when the viewport already covers the
            // extent; with an extent of 10 and a viewport of 3, a request of 9 becomes 7.
            if (offset < 0 || this._viewport.Width >= this._extent.Width)
            {
                offset = 0;
            }
            else if (offset + this._viewport.Width >= this._extent.Width)
            {
                offset = this._extent.Width - this._viewport.Width;
            }
            this._offset.X = offset;

            if (_owner != null)
            {
                _owner.InvalidateScrollInfo();
            }

            // Remeasure so AvailableSize runs again with the new offset.
            this.InvalidateMeasure();

            firstIndex = GetFirstVisibleIndex();
        }

        /// <summary>
        /// Sets the view to the location before the root item in the section. 
        /// This prevents any jumping as sections get rebuilt having different lengths.
        /// </summary>
        /// <param name="offset"></param>
        public void SetVerticalOffset(double offset)
        {
            // Same clamping as SetHorizontalOffset on the vertical axis; a request of -2 becomes
            // 0.
            if (offset < 0 || _viewport.Height >= _extent.Height)
            {
                offset = 0;
            }
            else if (offset + _viewport.Height >= _extent.Height)
            {
                offset = _extent.Height - _viewport.Height;
            }
            _offset.Y = offset;

            if (_owner != null)
            {
                _owner.InvalidateScrollInfo();
            }

            this.InvalidateMeasure();

            // firstIndex is refreshed after every vertical offset change as well.
            firstIndex = GetFirstVisibleIndex();
        }

        /// <summary>
        /// Gets the active number of sections that are visible in the current viewport. 
        /// When using pgup/down or mouse wheel, the sections shown will jump to the next available ones.
        /// </summary>
        public double ViewportHeight => this._viewport.Height;

        /// <summary>
        /// Gets the width available to be displayed on screen.
        /// </summary>
        public double ViewportWidth => this._viewport.Width;

        public bool CanHorizontallyScroll { get { return _canHScroll; } set { _canHScroll = value; } }

        public bool CanVerticallyScroll { get { return _canVScroll; } set { _canVScroll = value; } }

        #endregion
    }

    /// <summary>
    /// Layout result for one cell: the rectangle it is arranged in, whether it is shown, and its
    /// item index. Rect is fixed at construction, while IsShow and Index can be changed.
    /// </summary>
    public class TCellData
    {
        public Rect Rect { get; }
        public bool IsShow { get; set; }
        public int Index { get; set; }

        public TCellData(Rect rect)
        {
            this.Rect = rect;
        }
    }

}
