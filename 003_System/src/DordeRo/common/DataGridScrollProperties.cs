/*
 * Adds an opt-in attached property that turns Shift plus mouse wheel into horizontal scrolling on
 * a DataGrid. Setting the property to true subscribes a PreviewMouseWheel handler and setting it
 * to false removes it. The handler finds the grid's first ScrollViewer descendant and moves its
 * horizontal offset by a fixed step. It then marks the wheel event handled so the grid does not
 * also scroll vertically.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace DordeRo.common;

public static class DataGridScrollProperties
{
    /// <summary>
    /// Defaults to false, so grids keep ordinary wheel behaviour unless the property is set; the
    /// change callback does the event wiring.
    /// </summary>
    public static readonly DependencyProperty ShiftWheelHorizontalScrollProperty =
        DependencyProperty.RegisterAttached(
            "ShiftWheelHorizontalScroll",
            typeof(bool),
            typeof(DataGridScrollProperties),
            new FrameworkPropertyMetadata(false, OnShiftWheelHorizontalScrollChanged));

    public static bool GetShiftWheelHorizontalScroll(DependencyObject obj)
    {
        return (bool)obj.GetValue(ShiftWheelHorizontalScrollProperty);
    }

    public static void SetShiftWheelHorizontalScroll(DependencyObject obj, bool value)
    {
        obj.SetValue(ShiftWheelHorizontalScrollProperty, value);
    }

    /// <summary>
    /// WPF calls this only when the value actually changes, so repeated true assignments do not
    /// stack handlers; on any element other than a DataGrid the property is stored but has no
    /// effect.
    /// </summary>
    private static void OnShiftWheelHorizontalScrollChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is DataGrid dataGrid)
        {
            if ((bool)e.NewValue)
            {
                dataGrid.PreviewMouseWheel += DataGrid_PreviewMouseWheel;
            }
            else
            {
                dataGrid.PreviewMouseWheel -= DataGrid_PreviewMouseWheel;
            }
        }
    }

    /// <summary>
    /// The comparison is exact equality, so Shift combined with Ctrl or Alt falls through to the
    /// default vertical scroll.
    /// </summary>
    private static void DataGrid_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
    {
        // Shift 키가 눌려있지 않으면 기본 동작(세로 스크롤) 수행
        if (Keyboard.Modifiers != ModifierKeys.Shift) return;

        if (sender is DataGrid dataGrid)
        {
            ScrollViewer scrollViewer = FindVisualChild<ScrollViewer>(dataGrid);
            // A null result, for example before the grid's template has built its visual tree,
            // leaves the event unhandled so normal scrolling still happens.
            if (scrollViewer == null) return;

            // 마우스 휠 방향에 따른 스크롤량 (약 50픽셀 단위로 이동)
            double offset = e.Delta > 0 ? -50 : 50;

            // 현재 가로 스크롤 위치에서 이동
            scrollViewer.ScrollToHorizontalOffset(scrollViewer.HorizontalOffset + offset);
            
            // 이벤트 처리 완료를 표시하여 세로 스크롤 방지
            e.Handled = true;
        }
    }

    // DataGrid 내부의 ScrollViewer를 찾는 함수
    private static T FindVisualChild<T>(DependencyObject obj) where T : DependencyObject
    {
        // Depth-first pre-order search that returns the first match, so the outermost ScrollViewer
        // in the grid's template is the one scrolled.
        for (int i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
        {
            DependencyObject child = VisualTreeHelper.GetChild(obj, i);
            if (child is T result)
                return result;

            T childOfChild = FindVisualChild<T>(child);
            if (childOfChild != null)
                return childOfChild;
        }
        return null;
    }
}
