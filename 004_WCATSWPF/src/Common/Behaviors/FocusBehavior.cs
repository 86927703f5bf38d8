/*
 * Moves keyboard focus to the attached element when a bound flag turns true. Setting it to false
 * does nothing, and the callback only runs on a change, so focusing again needs a false-then-true
 * cycle.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Microsoft.Xaml.Behaviors;

namespace WCATSWPF.Common.Behaviors {
    public class FocusBehavior : Behavior<UIElement> {
        public static readonly DependencyProperty IsFocusedProperty = DependencyProperty.Register("IsFocused", typeof(bool), typeof(FocusBehavior), new PropertyMetadata(false, new PropertyChangedCallback(OnIsFocusedChanged)));

        public bool IsFocused {
            get => (bool)GetValue(IsFocusedProperty);
            set => SetValue(IsFocusedProperty, value);
        }

        private static void OnIsFocusedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            if (d is FocusBehavior behavior && (bool)e.NewValue) {
                // Queued at Input priority, so it runs after pending render and loaded work rather
                // than inside the property change.
                behavior.Dispatcher.BeginInvoke(DispatcherPriority.Input, new Action(() => {
                    behavior.AssociatedObject.Focus();
                    Keyboard.Focus(behavior.AssociatedObject);
                }));
            }
        }
    }
}
