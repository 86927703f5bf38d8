/*
 * Lets a ListBox copy its selected account to the clipboard with Ctrl+C. Turning the attached flag
 * on or off subscribes or unsubscribes one shared static key handler. That handler builds the text
 * from the selected ModelAccount and marks the key handled. Targets that are not a ListBox are
 * ignored, and every member swallows its own exceptions.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using WCATSWPF.DataModel;

namespace WCATSWPF.Common.Behaviors {
    public static class ListBoxExtensions {
        public static readonly DependencyProperty EnableCopyProperty =
        DependencyProperty.RegisterAttached(
            "EnableCopy",
            typeof(bool),
            typeof(ListBoxExtensions),
            new PropertyMetadata(false, OnEnableCopyChanged));

        public static bool GetEnableCopy(DependencyObject obj) {
            try {
                return (bool)obj.GetValue(EnableCopyProperty);

            } catch (Exception) {
                return false;
            }
        }

        public static void SetEnableCopy(DependencyObject obj, bool value) {
            try {
                obj.SetValue(EnableCopyProperty, value);
            } catch (Exception) {
            }
        }

        private static void OnEnableCopyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            try {
                if (d is ListBox listBox) {
                    // The callback fires only on an actual value change, so setting true
                    // repeatedly does not add the handler twice.
                    if ((bool)e.NewValue) {
                        listBox.PreviewKeyDown += ListBox_PreviewKeyDown;
                    } else {
                        listBox.PreviewKeyDown -= ListBox_PreviewKeyDown;
                    }
                }
            } catch (Exception) {
            }
        }

        private static void ListBox_PreviewKeyDown(object sender, KeyEventArgs e) {
            try {
                // Only checks that the Control bit is set, so Ctrl+Shift+C also copies.
                if (e.Key == Key.C && (e.KeyboardDevice.Modifiers & ModifierKeys.Control) == ModifierKeys.Control) {
                    if (sender is ListBox listBox) {
                        if (listBox.SelectedItem is ModelAccount selectedAccount) {
                            StringBuilder text = new();
                            // AcctType "Savings" and Account "123" give the text "Savings\n123".
                            text.Append($"{selectedAccount.AcctType}\n");
                            text.Append($"{selectedAccount.Account}");

                            Clipboard.SetText(text.ToString());

                            // Set only when an account was copied; otherwise the keystroke
                            // continues on to the ListBox.
                            e.Handled = true;
                        }
                    }
                }
            } catch (Exception) {
            }
        }
    }
}
