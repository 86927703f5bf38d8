/*
 * Holds the shared logic of the typed number boxes. Value is a nullable dependency property that
 * coercion keeps between Minimum and Maximum, and every change of Value or FormatString rewrites
 * the text box through ShowValue. Text flows back only through CommitText, which runs on Enter, on
 * losing focus and before each step; steps go through the subclass's Add and Subtract. Subclasses
 * supply that arithmetic and the parsing, and set their default Increment and range through
 * UpdateMetadata in their static constructors.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace DordeRo.Controls
{
    /// <summary>
    /// A number box with up and down buttons: the text box PART_TextBox shows Value in
    /// FormatString; Enter or leaving the box reads the typed text back into Value (kept within
    /// Minimum and Maximum; text that is not a number restores the old value); the buttons
    /// PART_IncreaseButton/PART_DecreaseButton and the Up/Down keys step by Increment.
    /// </summary>
    public abstract class UpDownBase<T> : Control where T : struct, IComparable<T>, IFormattable
    {
        public const string PART_TextBox = "PART_TextBox";
        public const string PART_IncreaseButton = "PART_IncreaseButton";
        public const string PART_DecreaseButton = "PART_DecreaseButton";

        /// <summary>
        /// Two-way by default, so a binding gets back the values the user types or steps;
        /// OnCoerceValue clamps every value before it is stored.
        /// </summary>
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register("Value", typeof(T?), typeof(UpDownBase<T>),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnValueChanged, OnCoerceValue));

        public static readonly DependencyProperty MinimumProperty =
            DependencyProperty.Register("Minimum", typeof(T?), typeof(UpDownBase<T>), new UIPropertyMetadata(null, OnRangeChanged));

        public static readonly DependencyProperty MaximumProperty =
            DependencyProperty.Register("Maximum", typeof(T?), typeof(UpDownBase<T>), new UIPropertyMetadata(null, OnRangeChanged));

        /// <summary>
        /// Null by default here, which turns stepping off until a subclass or the user sets it.
        /// </summary>
        public static readonly DependencyProperty IncrementProperty =
            DependencyProperty.Register("Increment", typeof(T?), typeof(UpDownBase<T>), new UIPropertyMetadata(null));

        public static readonly DependencyProperty FormatStringProperty =
            DependencyProperty.Register("FormatString", typeof(string), typeof(UpDownBase<T>), new UIPropertyMetadata(string.Empty, OnFormatStringChanged));

        public static readonly DependencyProperty WatermarkProperty =
            DependencyProperty.Register("Watermark", typeof(object), typeof(UpDownBase<T>), new UIPropertyMetadata(null));

        public static readonly DependencyProperty ShowButtonSpinnerProperty =
            DependencyProperty.Register("ShowButtonSpinner", typeof(bool), typeof(UpDownBase<T>), new UIPropertyMetadata(true));

        public static readonly DependencyProperty IsReadOnlyProperty =
            DependencyProperty.Register("IsReadOnly", typeof(bool), typeof(UpDownBase<T>), new UIPropertyMetadata(false));

        private WatermarkTextBox _textBox;
        private ButtonBase _increaseButton;
        private ButtonBase _decreaseButton;

        /// <summary>
        /// Sets the default increment and range of a number box type (and of its subclasses).
        /// </summary>
        protected static void UpdateMetadata(Type type, T? increment, T? minValue, T? maxValue)
        {
            // Overriding metadata for the given type changes only the defaults of that type and
            // its subclasses; WPF allows one override per type, so each type calls this from its
            // static constructor.
            IncrementProperty.OverrideMetadata(type, new UIPropertyMetadata(increment));
            MinimumProperty.OverrideMetadata(type, new UIPropertyMetadata(minValue, OnRangeChanged));
            MaximumProperty.OverrideMetadata(type, new UIPropertyMetadata(maxValue, OnRangeChanged));
        }

        public T? Value
        {
            get { return (T?)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        public T? Minimum
        {
            get { return (T?)GetValue(MinimumProperty); }
            set { SetValue(MinimumProperty, value); }
        }

        public T? Maximum
        {
            get { return (T?)GetValue(MaximumProperty); }
            set { SetValue(MaximumProperty, value); }
        }

        public T? Increment
        {
            get { return (T?)GetValue(IncrementProperty); }
            set { SetValue(IncrementProperty, value); }
        }

        public string FormatString
        {
            get { return (string)GetValue(FormatStringProperty); }
            set { SetValue(FormatStringProperty, value); }
        }

        public object Watermark
        {
            get { return GetValue(WatermarkProperty); }
            set { SetValue(WatermarkProperty, value); }
        }

        public bool ShowButtonSpinner
        {
            get { return (bool)GetValue(ShowButtonSpinnerProperty); }
            set { SetValue(ShowButtonSpinnerProperty, value); }
        }

        public bool IsReadOnly
        {
            get { return (bool)GetValue(IsReadOnlyProperty); }
            set { SetValue(IsReadOnlyProperty, value); }
        }

        /// <summary>The text box of the template (null before the template is applied).</summary>
        public TextBox GetTextBox()
        {
            return _textBox;
        }

        /// <summary>Moves the keyboard focus into the text box and selects its text, so that typing replaces it.</summary>
        public void SetFocus()
        {
            // Without a template there is no text box, so only the control itself takes focus.
            if (_textBox == null)
            {
                Focus();
                return;
            }
            _textBox.Focus();
            _textBox.SelectAll();
        }

        protected abstract T Add(T value, T increment);

        protected abstract T Subtract(T value, T increment);

        protected abstract bool TryParse(string text, out T value);

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // A template can be applied more than once, so handlers come off the old parts first;
            // the old parts then stop calling in and no handler runs twice.
            if (_textBox != null)
            {
                _textBox.LostFocus -= TextBox_LostFocus;
                _textBox.PreviewKeyDown -= TextBox_PreviewKeyDown;
            }
            if (_increaseButton != null)
            {
                _increaseButton.Click -= IncreaseButton_Click;
            }
            if (_decreaseButton != null)
            {
                _decreaseButton.Click -= DecreaseButton_Click;
            }

            _textBox = GetTemplateChild(PART_TextBox) as WatermarkTextBox;
            _increaseButton = GetTemplateChild(PART_IncreaseButton) as ButtonBase;
            _decreaseButton = GetTemplateChild(PART_DecreaseButton) as ButtonBase;

            if (_textBox != null)
            {
                _textBox.LostFocus += TextBox_LostFocus;
                _textBox.PreviewKeyDown += TextBox_PreviewKeyDown;
                // Fills the new text box with the current Value, since Value may have been set
                // before the template arrived.
                ShowValue();
            }
            if (_increaseButton != null)
            {
                _increaseButton.Click += IncreaseButton_Click;
            }
            if (_decreaseButton != null)
            {
                _decreaseButton.Click += DecreaseButton_Click;
            }
        }

        protected override void OnGotKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnGotKeyboardFocus(e);
            // Focus given to the control goes on to its text box.
            if (e.NewFocus == this && _textBox != null)
            {
                _textBox.Focus();
            }
        }

        protected override void OnMouseWheel(MouseWheelEventArgs e)
        {
            base.OnMouseWheel(e);
            // Only a box holding focus reacts, so wheeling over other boxes leaves them alone. A
            // positive Delta (wheel rolled away from the user) steps up, and marking the event
            // handled keeps an enclosing scroll viewer from scrolling too.
            if (!e.Handled && IsKeyboardFocusWithin)
            {
                Step(e.Delta > 0);
                e.Handled = true;
            }
        }

        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            CommitText();
        }

        private void TextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Handled)
            {
                return;
            }
            switch (e.Key)
            {
                // Enter commits but is not marked handled, so it still reaches other handlers.
                case Key.Enter:
                    CommitText();
                    break;
                // Up and Down are marked handled so the text box does not also move its caret.
                case Key.Up:
                    Step(true);
                    e.Handled = true;
                    break;
                case Key.Down:
                    Step(false);
                    e.Handled = true;
                    break;
            }
        }

        private void IncreaseButton_Click(object sender, RoutedEventArgs e)
        {
            Step(true);
        }

        private void DecreaseButton_Click(object sender, RoutedEventArgs e)
        {
            Step(false);
        }

        private void Step(bool up)
        {
            if (IsReadOnly || !Increment.HasValue)
            {
                return;
            }
            // Typed but uncommitted text is taken first, so typing 7 and pressing Up with
            // Increment 1 gives 8 rather than stepping the old value.
            CommitText();
            // An empty box steps from zero: Up with Increment 1 gives 1, which coercion raises to
            // Minimum if that is higher, for example 5.
            var current = Value ?? default(T);
            Value = up ? Add(current, Increment.Value) : Subtract(current, Increment.Value);
        }

        /// <summary>Reads the typed text into Value.</summary>
        private void CommitText()
        {
            if (_textBox == null || IsReadOnly)
            {
                return;
            }
            var text = _textBox.Text;
            // Blank text clears Value to null; text that fails to parse leaves Value as it was,
            // and the ShowValue below puts its text back.
            if (string.IsNullOrWhiteSpace(text))
            {
                Value = null;
            }
            else if (TryParse(text, out T value))
            {
                Value = value;
            }
            // A coerced or unchanged value does not raise a change: show it again either way.
            ShowValue();
        }

        private void ShowValue()
        {
            if (_textBox == null)
            {
                return;
            }
            var value = Value;
            // With the default empty FormatString the value uses the general format. "N2" shows
            // 1234.5 as 1,234.50 in en-US, which the double box reads back because it allows group
            // separators.
            _textBox.Text = value.HasValue ? value.Value.ToString(FormatString, CultureInfo.CurrentCulture) : string.Empty;
        }

        /// <summary>
        /// Null passes through, and a missing limit means no limit: with Minimum 0 and Maximum 10,
        /// 15 becomes 10 and -3 becomes 0.
        /// </summary>
        private T? Clamp(T? value)
        {
            if (!value.HasValue)
            {
                return value;
            }
            var v = value.Value;
            if (Minimum.HasValue && v.CompareTo(Minimum.Value) < 0)
            {
                v = Minimum.Value;
            }
            if (Maximum.HasValue && v.CompareTo(Maximum.Value) > 0)
            {
                v = Maximum.Value;
            }
            return v;
        }

        /// <summary>
        /// Runs on every set of Value, including sets from bindings. WPF keeps the uncoerced value,
        /// so a Value of 15 shown as 10 under Maximum 10 becomes 15 again if Maximum is raised to
        /// 20 and OnRangeChanged coerces again.
        /// </summary>
        private static object OnCoerceValue(DependencyObject d, object baseValue)
        {
            return ((UpDownBase<T>)d).Clamp((T?)baseValue);
        }

        /// <summary>
        /// Keeps the text in step with Value after every real change, whether it comes from typing,
        /// stepping, coercion or a binding.
        /// </summary>
        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((UpDownBase<T>)d).ShowValue();
        }

        /// <summary>
        /// Runs coercion again so an existing Value is pulled inside the new limits at once, not
        /// only at the next edit.
        /// </summary>
        private static void OnRangeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            d.CoerceValue(ValueProperty);
        }

        /// <summary>
        /// Reformats the shown value at once, so the new format applies without waiting for a
        /// change of Value.
        /// </summary>
        private static void OnFormatStringChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((UpDownBase<T>)d).ShowValue();
        }
    }
}
