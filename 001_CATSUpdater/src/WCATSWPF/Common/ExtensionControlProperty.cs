/*
 * Defines attached properties that styles and templates can set on any element. Most are only
 * stored here for templates to read: brushes for mouse-over, pressed, selected and disabled looks,
 * a corner radius and a mouse-over opacity flag. Three act in code through change callbacks.
 * IsForeverRotate starts an endless rotation, FocusElement moves keyboard focus to the element it
 * is given, and AutoFocusByMouseOver makes a TextBox take focus and select its text when the mouse
 * enters it. Every brush property defaults to a transparent brush parsed from the colour name.
 */
using System;
using System.Windows;
using System.Windows.Media.Animation;
using System.Windows.Media;
using System.Windows.Input;
using System.Windows.Controls;

namespace WCATSWPF.Common
{
    public static class ExtensionControlProperty
    {
        #region Button
        /// <summary>
        /// The default brush is created once, when the field is initialised, and is shared as the
        /// default value by every element that does not set its own.
        /// </summary>
        public static readonly DependencyProperty MouseOverBackgroundProperty =
            DependencyProperty.RegisterAttached("MouseOverBackground", typeof(Brush), typeof(ExtensionControlProperty),
                new PropertyMetadata(new BrushConverter().ConvertFromString(@"Transparent") as Brush));

        /// <summary>
        /// Like the other getter and setter pairs here, this pair is what XAML uses to read and
        /// write the attached property on an element.
        /// </summary>
        public static Brush GetMouseOverBackground(DependencyObject d)
        {
            return (Brush)d.GetValue(MouseOverBackgroundProperty);
        }
        public static void SetMouseOverBackground(DependencyObject d, Brush brush)
        {
            d.SetValue(MouseOverBackgroundProperty, brush);
        }
        public static readonly DependencyProperty MouseOverForegroundProperty =
            DependencyProperty.RegisterAttached("MouseOverForeground", typeof(Brush), typeof(ExtensionControlProperty),
                new PropertyMetadata(new BrushConverter().ConvertFromString(@"Transparent") as Brush));

        public static Brush GetMouseOverForeground(DependencyObject d)
        {
            return (Brush)d.GetValue(MouseOverForegroundProperty);
        }
        public static void SetMouseOverForeground(DependencyObject d, Brush brush)
        {
            d.SetValue(MouseOverForegroundProperty, brush);
        }
        public static readonly DependencyProperty MouseOverBorderBrushProperty =
            DependencyProperty.RegisterAttached("MouseOverBorderBrush", typeof(Brush), typeof(ExtensionControlProperty),
                new PropertyMetadata(new BrushConverter().ConvertFromString(@"Transparent") as Brush));

        public static Brush GetMouseOverBorderBrush(DependencyObject d)
        {
            return (Brush)d.GetValue(MouseOverBorderBrushProperty);
        }
        public static void SetMouseOverBorderBrush(DependencyObject d, Brush brush)
        {
            d.SetValue(MouseOverBorderBrushProperty, brush);
        }
        /// <summary>
        /// Defaults to zero on all four corners, which gives square corners.
        /// </summary>
        public static readonly DependencyProperty CornerRadiusProperty =
            DependencyProperty.RegisterAttached("CornerRadius", typeof(CornerRadius), typeof(ExtensionControlProperty),
                new PropertyMetadata(new CornerRadius(0.0, 0.0, 0.0, 0.0)));

        public static CornerRadius GetCornerRadius(DependencyObject d)
        {
            return (CornerRadius)d.GetValue(CornerRadiusProperty);
        }
        public static void SetCornerRadius(DependencyObject d, CornerRadius radius)
        {
            d.SetValue(CornerRadiusProperty, radius);
        }
        public static readonly DependencyProperty PressedBackgroundProperty =
            DependencyProperty.RegisterAttached("PressedBackground", typeof(Brush), typeof(ExtensionControlProperty),
                new PropertyMetadata(new BrushConverter().ConvertFromString(@"Transparent") as Brush));

        public static Brush GetPressedBackground(DependencyObject d)
        {
            return (Brush)d.GetValue(PressedBackgroundProperty);
        }
        public static void SetPressedBackground(DependencyObject d, Brush brush)
        {
            d.SetValue(PressedBackgroundProperty, brush);
        }
        public static readonly DependencyProperty PressedForegroundProperty =
            DependencyProperty.RegisterAttached("PressedForeground", typeof(Brush), typeof(ExtensionControlProperty),
                new PropertyMetadata(new BrushConverter().ConvertFromString(@"Transparent") as Brush));

        public static Brush GetPressedForeground(DependencyObject d)
        {
            return (Brush)d.GetValue(PressedForegroundProperty);
        }
        public static void SetPressedForeground(DependencyObject d, Brush brush)
        {
            d.SetValue(PressedForegroundProperty, brush);
        }
        public static readonly DependencyProperty SelectedForegroundProperty =
            DependencyProperty.RegisterAttached("SelectedForeground", typeof(Brush), typeof(ExtensionControlProperty),
                new PropertyMetadata(new BrushConverter().ConvertFromString(@"Transparent") as Brush));

        public static Brush GetSelectedForeground(DependencyObject d)
        {
            return (Brush)d.GetValue(SelectedForegroundProperty);
        }
        public static void SetSelectedForeground(DependencyObject d, Brush brush)
        {
            d.SetValue(SelectedForegroundProperty, brush);
        }
        public static readonly DependencyProperty SelectedBackgroundProperty =
            DependencyProperty.RegisterAttached("SelectedBackground", typeof(Brush), typeof(ExtensionControlProperty),
                new PropertyMetadata(new BrushConverter().ConvertFromString(@"Transparent") as Brush));

        public static Brush GetSelectedBackground(DependencyObject d)
        {
            return (Brush)d.GetValue(SelectedBackgroundProperty);
        }
        public static void SetSelectedBackground(DependencyObject d, Brush brush)
        {
            d.SetValue(SelectedBackgroundProperty, brush);
        }
        public static readonly DependencyProperty SelectedBorderBrushProperty =
            DependencyProperty.RegisterAttached("SelectedBorderBrush", typeof(Brush), typeof(ExtensionControlProperty),
                new PropertyMetadata(new BrushConverter().ConvertFromString(@"Transparent") as Brush));

        public static Brush GetSelectedBorderBrush(DependencyObject d)
        {
            return (Brush)d.GetValue(SelectedBorderBrushProperty);
        }
        public static void SetSelectedBorderBrush(DependencyObject d, Brush brush)
        {
            d.SetValue(SelectedBorderBrushProperty, brush);
        }
        public static readonly DependencyProperty DisabledMaskBackgroundProperty =
            DependencyProperty.RegisterAttached("DisabledMaskBackground", typeof(Brush), typeof(ExtensionControlProperty),
                new PropertyMetadata(new BrushConverter().ConvertFromString(@"Transparent") as Brush));

        public static Brush GetDisabledMaskBackground(DependencyObject d)
        {
            return (Brush)d.GetValue(DisabledMaskBackgroundProperty);
        }
        public static void SetDisabledMaskBackground(DependencyObject d, Brush brush)
        {
            d.SetValue(DisabledMaskBackgroundProperty, brush);
        }
        /// <summary>
        /// Only stored; no callback reacts to it here, so its effect depends on templates that read
        /// it.
        /// </summary>
        public static readonly DependencyProperty IsMouseOverOpacityProperty =
            DependencyProperty.RegisterAttached("IsMouseOverOpacity", typeof(bool), typeof(ExtensionControlProperty),
                new PropertyMetadata(false));

        public static bool GetIsMouseOverOpacity(DependencyObject d)
        {
            return (bool)d.GetValue(IsMouseOverOpacityProperty);
        }
        public static void SetIsMouseOverOpacity(DependencyObject d, bool opacity)
        {
            d.SetValue(IsMouseOverOpacityProperty, opacity);
        }
        /// <summary>
        /// Only a change of value triggers IsForeverRotateCallback, so setting true on an element
        /// that already holds true does nothing.
        /// </summary>
        public static readonly DependencyProperty IsForeverRotateProperty =
            DependencyProperty.RegisterAttached("IsForeverRotate", typeof(bool), typeof(ExtensionControlProperty),
                new PropertyMetadata(false, IsForeverRotateCallback));

        public static bool GetIsForeverRotate(DependencyObject d)
        {
            return (bool)d.GetValue(IsForeverRotateProperty);
        }

        public static void SetIsForeverRotate(DependencyObject d, bool rotate)
        {
            d.SetValue(IsForeverRotateProperty, rotate);
        }
        /// <summary>
        /// Acts only on UIElements and only when the new value is true; switching back to false
        /// leaves the transform and any running animation in place.
        /// </summary>
        public static void IsForeverRotateCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var element = d as UIElement;
            if (element == null)
                return;

            if ((bool)e.NewValue == true)
            {
                // Replaces whatever RenderTransform the element had, so the animation's property
                // path below finds a RotateTransform. The rotation pivots on the element's
                // RenderTransformOrigin.
                element.RenderTransform = new RotateTransform();
                var story = new Storyboard();
                // With no From, the angle runs from the new transform's 0 to 360 degrees every 6
                // seconds, which is 60 degrees per second, then restarts at 0 forever.
                var anime = new DoubleAnimation()
                {
                    To = 360,
                    Duration = new Duration(TimeSpan.FromSeconds(6)),
                    RepeatBehavior = RepeatBehavior.Forever,
                };
                Storyboard.SetTarget(anime, element);
                // The path goes through RenderTransform to the Angle of the RotateTransform set
                // above; with a transform of another type the path would not resolve.
                Storyboard.SetTargetProperty(anime, new PropertyPath("(UIElement.RenderTransform).(RotateTransform.Angle)"));
                story.Children.Add(anime);
                // Started without a containing element, the storyboard runs against the target set
                // on the animation.
                story.Begin();
            }
        }

        /// <summary>
        /// Defaults to null, so the first non-null element set fires the callback.
        /// </summary>
        public static readonly DependencyProperty FocusElementProperty =
            DependencyProperty.RegisterAttached("FocusElement", typeof(UIElement), typeof(ExtensionControlProperty),
                new PropertyMetadata(null, FocusElementChangedCallback));

        public static UIElement GetFocusElement(DependencyObject d)
        {
            return (UIElement)d.GetValue(FocusElementProperty);
        }
        public static void SetFocusElement(DependencyObject d, UIElement brush)
        {
            d.SetValue(FocusElementProperty, brush);
        }
        /// <summary>
        /// Uses only the new value, so the element the property is attached to does not matter.
        /// Because the callback fires only on change, setting the same element again does not
        /// refocus it, and a null value does nothing.
        /// </summary>
        public static void FocusElementChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var element = e.NewValue as UIElement;
            if (element != null)
            {
                Keyboard.Focus(element);
                // A TextBox also gets all its text selected, so typing replaces it at once.
                if (element is TextBox)
                {
                    (element as TextBox).SelectAll();
                }
            }
        }

        #endregion


        /// <summary>
        /// Only TextBox elements react; on any other element the value is stored but ignored.
        /// </summary>
        public static readonly DependencyProperty AutoFocusByMouseOverProperty =
            DependencyProperty.RegisterAttached("AutoFocusByMouseOver", typeof(bool), typeof(ExtensionControlProperty),
                new PropertyMetadata(false, AutoFocusByMouseOverChangedCallback));

        public static bool GetAutoFocusByMouseOver(DependencyObject d)
        {
            return (bool)d.GetValue(AutoFocusByMouseOverProperty);
        }

        public static void SetAutoFocusByMouseOver(DependencyObject d, bool auto)
        {
            d.SetValue(AutoFocusByMouseOverProperty, auto);
        }

        /// <summary>
        /// Subscribes on true and unsubscribes on false. The callback runs only when the value
        /// actually changes, so setting true twice cannot add the handler twice.
        /// </summary>
        public static void AutoFocusByMouseOverChangedCallback(DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            var element = d as TextBox;
            if (element == null)
                return;

            if ((bool)e.NewValue == true)
            {
                element.MouseEnter += new MouseEventHandler(box_MouseEnter);
            }
            else
            {
                // A new delegate to the same static method compares equal to the one added, so
                // this removes the earlier subscription.
                element.MouseEnter -= new MouseEventHandler(box_MouseEnter);
            }
        }

        /// <summary>
        /// One handler is shared by every subscribed TextBox, and sender tells which one the mouse
        /// entered. That box gets keyboard focus with all its text selected.
        /// </summary>
        static void box_MouseEnter(object sender, MouseEventArgs e)
        {
            var element = sender as TextBox;
            if (element == null)
                return;
            Keyboard.Focus(element);
            element.SelectAll();
        }
    }
}
