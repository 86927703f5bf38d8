/*
 * When the ScrollViewer that WPFHelper.GetDescendantByType finds under the attached element shows
 * no vertical bar, this keeps that viewer from taking the wheel. It then raises the wheel again as
 * a plain MouseWheel event from the element itself, so ancestors such as an outer scrolling
 * container get it. The handler is hooked on attach and removed on detach.
 */
using System.Windows;
using System.Windows.Input;
using Microsoft.Xaml.Behaviors;

namespace WCATSWPF.Common {

public sealed class IgnoreMouseWheelBehavior : Behavior<UIElement> {
    protected override void OnAttached() {
        base.OnAttached();
        AssociatedObject.PreviewMouseWheel += AssociatedObject_PreviewMouseWheel;
    }

    protected override void OnDetaching() {
        AssociatedObject.PreviewMouseWheel -= AssociatedObject_PreviewMouseWheel;
        base.OnDetaching();
    }

    private void AssociatedObject_PreviewMouseWheel(object sender, MouseWheelEventArgs e) {
        var scrollViewer = WPFHelper.GetDescendantByType(AssociatedObject, typeof(System.Windows.Controls.ScrollViewer)) as System.Windows.Controls.ScrollViewer;
        if (scrollViewer != null && scrollViewer.ComputedVerticalScrollBarVisibility != Visibility.Visible) {
            // Handling the preview stops the original MouseWheel from reaching the inner viewer.
            e.Handled = true;
            var e2 = new MouseWheelEventArgs(
                e.MouseDevice, e.Timestamp, e.Delta) {
                RoutedEvent = UIElement.MouseWheelEvent
            };
            // The new event starts unhandled and bubbles upward from AssociatedObject, so the
            // inner ScrollViewer below it never sees it.
            AssociatedObject.RaiseEvent(e2);
        }
    }
}
}
