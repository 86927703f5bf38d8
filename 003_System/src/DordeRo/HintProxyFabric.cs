/*
 * Wraps a text box, password box or combo box in an object that reports whether the control is
 * empty and whether keyboard focus is inside it, raising PropertyChanged for each property as the
 * control's own events fire. Get is the entry point and returns null for any other control, so
 * callers must check for null. The proxy stores only the control and reads it live on every get.
 */
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace DordeRo
{
    /// <summary>
    /// Gives the object a hint (watermark) of an input control binds to: whether the control is
    /// empty and whether it has the focus, raised again as they change.
    /// </summary>
    public static class HintProxyFabric
    {
        public static HintProxy Get(Control control)
        {
            if (control is TextBox || control is PasswordBox || control is ComboBox)
            {
                return new HintProxy(control);
            }
            return null;
        }
    }

    public class HintProxy : INotifyPropertyChanged
    {
        private readonly Control _control;

        public HintProxy(Control control)
        {
            _control = control;
            // The handlers are attached once, here, and this class never detaches them, so the
            // proxy keeps receiving the control's events for as long as the control raises them.
            if (control is TextBox textBox)
            {
                textBox.TextChanged += (s, e) => OnChanged(nameof(IsEmpty));
            }
            else if (control is PasswordBox passwordBox)
            {
                passwordBox.PasswordChanged += (s, e) => OnChanged(nameof(IsEmpty));
            }
            else if (control is ComboBox comboBox)
            {
                comboBox.SelectionChanged += (s, e) => OnChanged(nameof(IsEmpty));
                // For a combo box, both selection and typed text count. This routed handler on the
                // combo box also hears the TextChanged that a text box inside an editable combo
                // box's template raises and bubbles up.
                comboBox.AddHandler(TextBoxBase.TextChangedEvent, new TextChangedEventHandler((s, e) => OnChanged(nameof(IsEmpty))));
            }
            // This one focus event serves all three control types, because it fires when focus
            // enters or leaves the control or any of its parts.
            control.IsKeyboardFocusWithinChanged += (s, e) => OnChanged(nameof(IsFocused));
        }

        public bool IsEmpty
        {
            get
            {
                switch (_control)
                {
                    case TextBox textBox:
                        return string.IsNullOrEmpty(textBox.Text);
                    case PasswordBox passwordBox:
                        return string.IsNullOrEmpty(passwordBox.Password);
                    case ComboBox comboBox:
                        // Example: an editable combo box with no selection but typed text "ab" is
                        // not empty; with no selection and no text it is empty.
                        return comboBox.SelectedItem == null && string.IsNullOrEmpty(comboBox.Text);
                    default:
                        // A control of another type can reach this only through the public
                        // constructor, and it always counts as empty.
                        return true;
                }
            }
        }

        public bool IsFocused => _control.IsKeyboardFocusWithin;

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnChanged(string name)
        {
            // The name passed is one of IsEmpty or IsFocused, so a binding re-reads only the
            // property that changed.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}
