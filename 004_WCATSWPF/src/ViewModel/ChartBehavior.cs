/*
 * Connects chart objects and cursor view models to the WPF elements that host them through two
 * attached properties. Attaching an IChart hooks the element's SizeChanged event and copies its
 * laid-out size into the chart's ChartSize at once and on every resize; an FSTradeOrderChart also
 * receives the element itself. Attaching an FSViewModel hands it the element as its
 * CursorUIElement. The chart is read back from the attached property on each resize, so the static
 * handler keeps no per-element state.
 */
using System.Windows;
using WCATSWPF.ViewModel.Analysis;

namespace WCATSWPF.ViewModel
{
    /// <summary>
    /// 图表联动行为
    /// </summary>
    public static class ChartBehavior
    {
        /// <summary>
        /// 图表属性
        /// </summary>
        public static readonly DependencyProperty AttachChartProperty =
            DependencyProperty.RegisterAttached("AttachChart", typeof(IChart), typeof(ChartBehavior), new PropertyMetadata(null, OnAttachChartPropertyChanged));

        /// <summary>
        /// 光标显示内容属性
        /// </summary>
        public static readonly DependencyProperty CursorUIProperty =
            DependencyProperty.RegisterAttached("CursorUI", typeof(FSViewModel), typeof(ChartBehavior), new PropertyMetadata(null, OnCursorUIPropertyChanged));

        /// <summary>
        /// 获取Attach参数
        /// </summary>
        public static IChart GetAttachChart(DependencyObject d)
        {
            return (IChart)d.GetValue(AttachChartProperty);
        }

        /// <summary>
        /// 设置Attach参数
        /// </summary>
        public static void SetAttachChart(DependencyObject d, IChart value)
        {
            d.SetValue(AttachChartProperty, value);
        }

        /// <summary>
        /// 属性发生变化（图表属性）
        /// </summary>
        private static void OnAttachChartPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is not FrameworkElement fe) return;
            // A value that is not an IChart, null included, returns here before any handler is
            // added or removed.
            if (e.NewValue is not IChart attachChart) return;

            if (e.NewValue != null)
            {
                fe.SizeChanged += Fe_SizeChanged;

                // 任意时刻均更新一次
                UpdateAttachChartSize(fe);

                // Only an FSTradeOrderChart gets a reference to its host element; other charts
                // receive only the size.
                if (e.NewValue is FSTradeOrderChart fsTradeOrderChart)
                {
                    fsTradeOrderChart.FrameworkElement = fe;
                }
            }
            else
            {
                fe.SizeChanged -= Fe_SizeChanged;
            }
        }

        /// <summary>
        /// 获取光标显示内容属性
        /// </summary>
        public static FSViewModel GetCursorUI(DependencyObject d)
        {
            return (FSViewModel)d.GetValue(CursorUIProperty);
        }

        /// <summary>
        /// 设置光标显示内容属性
        /// </summary>
        public static void SetCursorUI(DependencyObject d, FSViewModel value)
        {
            d.SetValue(CursorUIProperty, value);
        }

        /// <summary>
        /// 属性发生变化（光标显示内容属性）
        /// </summary>
        private static void OnCursorUIPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is not FrameworkElement fe) return;
            // A null or non-FSViewModel value returns here without changes, so a previously
            // attached view model keeps its CursorUIElement.
            if (e.NewValue is not FSViewModel fsVM) return;

            fsVM.CursorUIElement = fe;
        }

        /// <summary>
        /// 控件尺寸发生变化
        /// </summary>
        private static void Fe_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            UpdateAttachChartSize(sender as FrameworkElement);
        }

        /// <summary>
        /// 更新图表大小
        /// </summary>
        private static void UpdateAttachChartSize(FrameworkElement fe)
        {
            // Guards against the null that the caller's as-cast produces when the sender is not a
            // FrameworkElement.
            if (fe == null) return;
            var attachChart = GetAttachChart(fe);
            if (attachChart != null)
            {
                // ActualWidth and ActualHeight are the laid-out size, so before the first layout
                // pass the chart gets 0 by 0, and the SizeChanged raised by that layout pass then
                // supplies the real size.
                attachChart.ChartSize = new Size(fe.ActualWidth, fe.ActualHeight);
            }
        }
    }
}
