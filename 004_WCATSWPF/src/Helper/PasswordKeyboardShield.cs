/*
 * Defines an attached boolean property. Setting it to true on a FrameworkElement attaches that
 * element to KeyboardShieldController, and setting it to false detaches it. Other dependency
 * objects are ignored.
 */
using System.Windows;

namespace WCATSWPF.Helper
{    public static class PasswordKeyboardShield
    {
        public static readonly DependencyProperty EnableProperty =
            DependencyProperty.RegisterAttached(
                "Enable",
                typeof(bool),
                typeof(PasswordKeyboardShield),
                new PropertyMetadata(false, OnEnableChanged));

        public static bool GetEnable(DependencyObject obj)
            => (bool)obj.GetValue(EnableProperty);
        public static void SetEnable(DependencyObject obj, bool value)
            => obj.SetValue(EnableProperty, value);

        /// <summary>
        /// WPF calls this only when the value actually changes, so setting false on an element that
        /// was never enabled does not call Detach.
        /// </summary>
        private static void OnEnableChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is not FrameworkElement fe)
                return;

            if ((bool)e.NewValue)
                KeyboardShieldController.Attach(fe);
            else
                KeyboardShieldController.Detach(fe);
        }
    }
}
