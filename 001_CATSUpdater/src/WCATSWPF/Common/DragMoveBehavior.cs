/*
 * Lets the user drag a window by pressing the left mouse button anywhere on the attached element,
 * finding the enclosing Window through TreeHelper on each press.
 */
using System.Windows.Controls;
using System.Windows.Interactivity;
using System.Windows.Media.Animation;
using System.Windows.Input;
using System.Windows;

namespace WCATSWPF.Common
{
    public class DragMoveBehavior : Behavior<UIElement>
    {
        protected override void OnAttached()
        {
            base.OnAttached();
            this.AssociatedObject.MouseLeftButtonDown += this.AssociatedObject_MouseLeftButtonDown;
        }

        protected override void OnDetaching()
        {
            // Unsubscribing here stops a detached element from still moving the window.
            this.AssociatedObject.MouseLeftButtonDown -= this.AssociatedObject_MouseLeftButtonDown;
            base.OnDetaching();
        }

        private void AssociatedObject_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var window = TreeHelper.FindParent<Window>(this.AssociatedObject);
            // DragMove is called inside the left-button handler because it needs the left button
            // to be held down; if no Window is found, nothing happens.
            if (window != null)
                window.DragMove();
        }
    }
}
