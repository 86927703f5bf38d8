/*
 * Turns the mouse wheel into horizontal line scrolling for the ScrollViewer that
 * WPFHelper.GetDescendantByType finds under the attached element. This happens only when that
 * viewer shows a horizontal bar and no vertical one. The wheel handler is hooked when the behavior
 * attaches and unhooked when it detaches.
 */
using System.Windows;
using System.Windows.Input;
using Microsoft.Xaml.Behaviors;

namespace WCATSWPF.Common {

public class HorizontalScrollWithMousewheelBehavior : Behavior<UIElement> {
    protected override void OnAttached() {
        base.OnAttached();
        AssociatedObject.PreviewMouseWheel += AssociatedObject_PreviewMouseWheel;
    }

    protected override void OnDetaching() {
        AssociatedObject.PreviewMouseWheel -= AssociatedObject_PreviewMouseWheel;
        base.OnDetaching();
    }

    private void AssociatedObject_PreviewMouseWheel(object sender, MouseWheelEventArgs e) {
        // The viewer is looked up again on every wheel event rather than kept, so templates
        // applied after attaching are still found.
        var scrollViewer = WPFHelper.GetDescendantByType(AssociatedObject, typeof(System.Windows.Controls.ScrollViewer)) as System.Windows.Controls.ScrollViewer;
        if (scrollViewer != null) {
            //只有横向滚动条可见且纵向滚动条不可见,才用水平滚动
            if (scrollViewer.ComputedHorizontalScrollBarVisibility == Visibility.Visible
                && scrollViewer.ComputedVerticalScrollBarVisibility != Visibility.Visible) {
                // Positive Delta (wheel turned away from the user) scrolls one line left; negative
                // or zero Delta scrolls one line right.
                if (e.Delta > 0) {
                    scrollViewer.LineLeft();
                } else {
                    scrollViewer.LineRight();
                }
                // Handling the preview event stops the ScrollViewer from also applying its own
                // wheel handling to the same turn.
                e.Handled = true;
            }
        }
    }
}
}
