using System.Windows;
using System.Windows.Controls;

namespace WCATSWPF.View
{
    /// <summary>
    /// Lets a view bind a PasswordBox to a view model's string Password both ways (PasswordBox.Password
    /// is no dependency property): the login view's box and the soft keyboard edit the same text.
    /// </summary>
    public static class PasswordBoxAssist
    {
        public static readonly DependencyProperty PasswordProperty =
            DependencyProperty.RegisterAttached("Password", typeof(string), typeof(PasswordBoxAssist),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnPasswordChanged, HookBox));

        // Coercion runs on every binding update, also when the view model's first value equals the
        // default (null) and OnPasswordChanged is not called: the box's typing is hooked either way.
        private static object HookBox(DependencyObject d, object value)
        {
            if (d is PasswordBox box)
            {
                box.PasswordChanged -= Box_PasswordChanged;
                box.PasswordChanged += Box_PasswordChanged;
            }
            return value;
        }

        private static readonly DependencyProperty IsUpdatingProperty =
            DependencyProperty.RegisterAttached("IsUpdating", typeof(bool), typeof(PasswordBoxAssist));

        public static string GetPassword(DependencyObject d) => (string)d.GetValue(PasswordProperty);

        public static void SetPassword(DependencyObject d, string value) => d.SetValue(PasswordProperty, value);

        private static void OnPasswordChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is not PasswordBox box)
            {
                return;
            }
            box.PasswordChanged -= Box_PasswordChanged;
            if (!(bool)box.GetValue(IsUpdatingProperty))
            {
                box.Password = (string)e.NewValue ?? string.Empty;
            }
            box.PasswordChanged += Box_PasswordChanged;
        }

        private static void Box_PasswordChanged(object sender, RoutedEventArgs e)
        {
            var box = (PasswordBox)sender;
            box.SetValue(IsUpdatingProperty, true);
            SetPassword(box, box.Password);
            box.SetValue(IsUpdatingProperty, false);
        }
    }
}
