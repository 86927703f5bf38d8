/*
 * Lets the user drag the hosting window by pressing the left mouse button on the element this
 * behaviour is attached to. On attach it subscribes MouseLeftButtonDown, and on detach it
 * unsubscribes before the base cleanup runs.
 */
using Microsoft.Xaml.Behaviors;
using System;
using System.Windows;
using System.Windows.Input;
using WCATSWPF.Helper;

namespace DordeRo.common;

public class DrawMoveBehavior : Behavior<UIElement>
{
    protected override void OnAttached()
    {
        base.OnAttached();

        this.AssociatedObject.MouseLeftButtonDown += AssociatedObject_MouseLeftButtonDown;
    }

    protected override void OnDetaching()
    {
        this.AssociatedObject.MouseLeftButtonDown -= AssociatedObject_MouseLeftButtonDown;
        base.OnDetaching();
    }

    private void AssociatedObject_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
        // No window is found when the element is not hosted in a Window, and in that case nothing
        // happens.
        Window window = TreeHelper.FindParent<Window>(this.AssociatedObject);
        if (null != window)
        {
            try
            {
                // DragMove requires the left button to be held down; the press check and the empty
                // catch keep a released button or other failure from surfacing.
                if (Mouse.LeftButton == MouseButtonState.Pressed)
                    window.DragMove();

            }
            catch (Exception)
            {

            }

        }
    }
}
