/*
 * Lays out items in a vertical list where every item has the fixed height ItemHeight, and handles
 * vertical scrolling itself through IScrollInfo. Measure derives the extent from the item count
 * and the visible index range from _verticalOffset. It then asks a VirtualizedCollection<object>
 * source to load around that range, discards all containers and generates only the visible ones.
 * Arrange places each child at index times height minus offset. Scroll calls only move
 * _verticalOffset and invalidate measure, so each scroll step triggers a full measure and arrange.
 * The horizontal members do nothing.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace WCATSWPF.Common
{
    public class VirtualizingPanelEx : VirtualizingPanel, IScrollInfo
    {
        private double _extentHeight;
        private double _viewportHeight;
        private double _verticalOffset;
        private ScrollViewer _scrollOwner;
        private double _itemHeight = 25;
        private int _firstVisibleIndex;
        private int _lastVisibleIndex;
        private ItemsControl _itemsControl;

        public bool CanVerticallyScroll { get; set; } = true;

        /// <summary>
        /// Cached after the first lookup and also set in OnInitialized.
        /// </summary>
        protected ItemsControl ItemsControl => _itemsControl ??= ItemsControl.GetItemsOwner(this);

        public double ItemHeight
        {
            get => _itemHeight;
            set
            {
                // All positions and the extent depend on the height, so the panel measures again.
                if (_itemHeight != value)
                {
                    _itemHeight = value;
                    InvalidateMeasure();
                }
            }
        }

        #region 生命周期方法

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            _itemsControl = ItemsControl.GetItemsOwner(this);
        }

        protected override Size MeasureOverride(Size availableSize)
        {
            // Without an owning ItemsControl the panel takes no space.
            if (ItemsControl == null || ItemsControl.Items == null)
                return new Size(0, 0);

            _viewportHeight = availableSize.Height;

            // 计算可见范围
            int itemCount = ItemsControl.Items.Count;
            _extentHeight = itemCount * ItemHeight;

            // 计算第一个可见项索引
            _firstVisibleIndex = Math.Max(0, (int)(_verticalOffset / ItemHeight));

            // 计算最后一个可见项索引
            _lastVisibleIndex = Math.Min(itemCount - 1,
                _firstVisibleIndex + (int)(_viewportHeight / ItemHeight) + 1);

            // 加载数据块（如果是虚拟化集合）
            if (ItemsControl.ItemsSource is VirtualizedCollection<object> vColl)
            {
                // 计算中心索引（可见范围的中点）
                int centerIndex = (_firstVisibleIndex + _lastVisibleIndex) / 2;
                vColl.LoadChunk(centerIndex);
            }

            // 生成可见项
            var generator = ItemContainerGenerator;
            // Every measure throws away all containers and children, so the visible containers are
            // regenerated from scratch each time.
            generator?.RemoveAll();
            RemoveInternalChildRange(0, InternalChildren.Count);

            // GeneratorPosition(-1, n) counts from before the first item, so an offset of
            // _firstVisibleIndex + 1 starts generation at item _firstVisibleIndex.
            using (generator?.StartAt(new GeneratorPosition(-1, _firstVisibleIndex + 1),
                       GeneratorDirection.Forward, true))
            {
                for (int i = _firstVisibleIndex; i <= _lastVisibleIndex; i++)
                {
                    bool newlyRealized = false;
                    var child = generator?.GenerateNext(out newlyRealized) as UIElement;

                    // Only newly realized containers are added and prepared here.
                    if (child != null && newlyRealized)
                    {
                        AddInternalChild(child);
                        generator.PrepareItemContainer(child);
                    }

                    child?.Measure(new Size(availableSize.Width, ItemHeight));
                }
            }

            // The desired height is the full extent, not the viewport.
            return new Size(availableSize.Width, _extentHeight);
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            // Children are assumed to be in order from the first visible index. Index 10 with
            // height 25 and offset 260 lands at y = -10, partly above the top.
            for (int i = 0; i < Children.Count; i++)
            {
                var child = Children[i];
                int index = _firstVisibleIndex + i;

                child.Arrange(new Rect(
                    0,
                    index * ItemHeight - _verticalOffset,
                    finalSize.Width,
                    ItemHeight));
            }

            return finalSize;
        }

        #endregion
        #region IScrollInfo 实现

        public ScrollViewer ScrollOwner { get => _scrollOwner; set => _scrollOwner = value; }
        public bool CanHorizontallyScroll { get; set; }

        public double ExtentHeight => _extentHeight;
        /// <summary>
        /// Extent and viewport width are both the desired width, so there is no horizontal scroll
        /// range.
        /// </summary>
        public double ExtentWidth => DesiredSize.Width;

        public double ViewportHeight => _viewportHeight;
        public double ViewportWidth => DesiredSize.Width;

        public double HorizontalOffset { get; private set; }
        public double VerticalOffset => _verticalOffset;

        /// <summary>
        /// Fixed steps of 16 for a line, 48 for the wheel and one viewport for a page, independent
        /// of ItemHeight.
        /// </summary>
        public void LineUp() => SetVerticalOffset(_verticalOffset - 16);
        public void LineDown() => SetVerticalOffset(_verticalOffset + 16);
        public void PageUp() => SetVerticalOffset(_verticalOffset - _viewportHeight);
        public void PageDown() => SetVerticalOffset(_verticalOffset + _viewportHeight);
        public void MouseWheelUp() => SetVerticalOffset(_verticalOffset - 48);
        public void MouseWheelDown() => SetVerticalOffset(_verticalOffset + 48);

        public void SetVerticalOffset(double offset)
        {
            // The offset is clamped to [0, extent − viewport]; when the content is shorter than
            // the viewport the upper bound is negative and the result is 0. Changes smaller than 1
            // are ignored.
            offset = Math.Max(0, Math.Min(offset, _extentHeight - _viewportHeight));
            if (Math.Abs(_verticalOffset - offset) < 1) return;

            _verticalOffset = offset;
            InvalidateMeasure();
            _scrollOwner?.InvalidateScrollInfo();
        }
        /// <summary>
        /// Returns Rect.Empty without scrolling, so requests to bring an element into view do not
        /// move the panel.
        /// </summary>
        public Rect MakeVisible(Visual visual, Rect rectangle) => Rect.Empty;
        public void LineLeft() { }
        public void LineRight() { }
        public void PageLeft() { }
        public void PageRight() { }
        public void MouseWheelLeft() { }
        public void MouseWheelRight() { }
        public void SetHorizontalOffset(double offset) { }

        #endregion
    }
}
