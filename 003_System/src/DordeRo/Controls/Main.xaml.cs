/*
 * Defines a ComboBox that turns an item picked from its open dropdown into a double Value, but
 * only once its template supplies a LongUpDown part named PART_LongUpDown, plus an event-args type
 * carrying an exception and a settable ThrowException flag. Opening the dropdown clears the
 * selection under a freeze flag, so the next pick raises a selection change that
 * OnSelectionChanged parses as a long. The other dependency properties store range, step and
 * display settings and have no change callbacks.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace DordeRo.Controls
{
    /// <summary>
    /// Exception can only be set through the constructor, while ThrowException defaults to false
    /// and stays writable for whoever receives the args.
    /// </summary>
    public class InputValidationErrorEventArgs : EventArgs
    {
        private Exception exception;

        private bool _throwException;

        public InputValidationErrorEventArgs(Exception e)
        {
            Exception = e;
        }

        public Exception Exception
        {
            get { return exception; }
            private set { exception = value; }
        }

        public bool ThrowException
        {
            get { return _throwException; }
            set { _throwException = value; }
        }
    }

    public class LongUpDownComboBox : ComboBox
    {
        #region Class fields
        // Template Parts
        private const string partLongUpDown = "PART_LongUpDown";

        /// <summary>
        /// Stays null until OnApplyTemplate finds a LongUpDown named PART_LongUpDown; while it is
        /// null, OnSelectionChanged ignores every selection.
        /// </summary>
        private LongUpDown _UpDown;

        /// <summary>
        /// True only while OnDropDownOpened clears the selection, so that programmatic change is
        /// not treated as a pick.
        /// </summary>
        private bool _FreezeSelectHandle;
        #endregion Class fields

        #region Class Properties

        public static readonly DependencyProperty DefaultValueProperty =
            DependencyProperty.Register("DefaultValue", typeof(long), typeof(LongUpDownComboBox),
                                        new UIPropertyMetadata((long)0, null));

        /// <summary>
        /// Value is a double, unlike the long settings around it, which lets OnSelectionChanged
        /// store NaN when no item is selected.
        /// </summary>
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register("Value", typeof(double), typeof(LongUpDownComboBox),
                                        new UIPropertyMetadata((double)0, null));

        public static readonly DependencyProperty MinimumProperty =
            DependencyProperty.Register("Minimum", typeof(long), typeof(LongUpDownComboBox),
                                        new UIPropertyMetadata((long)0, null, null));

        /// <summary>
        /// Defaults to long.MaxValue while Minimum and Increment default to 0; none of these
        /// registrations has a validation or coercion callback, so a Minimum above Maximum is
        /// accepted.
        /// </summary>
        public static readonly DependencyProperty MaximumProperty =
            DependencyProperty.Register("Maximum", typeof(long), typeof(LongUpDownComboBox),
                                        new UIPropertyMetadata(long.MaxValue, null, null));

        public static readonly DependencyProperty IncrementProperty =
            DependencyProperty.Register("Increment", typeof(long), typeof(LongUpDownComboBox),
                                        new UIPropertyMetadata((long)0, null, null));

        public static readonly DependencyProperty FormatStringProperty =
            DependencyProperty.Register("FormatString", typeof(string), typeof(LongUpDownComboBox),
                                        new UIPropertyMetadata(string.Empty, null));

        public static readonly DependencyProperty ShowButtonSpinnerProperty =
            DependencyProperty.Register("ShowButtonSpinner", typeof(bool), typeof(LongUpDownComboBox),
                                        new UIPropertyMetadata(false, null));
        #endregion Class Properties

        #region methods
        static LongUpDownComboBox()
        {
            // Points the default style key at this type, so WPF looks up a theme style keyed by
            // LongUpDownComboBox instead of reusing the ComboBox style; that style must provide
            // the template holding PART_LongUpDown.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(LongUpDownComboBox),
                                        new FrameworkPropertyMetadata(typeof(LongUpDownComboBox)));
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // The lookup runs only while the field is null; FindName gives null for a missing part
            // and the as cast gives null for a part of another type, so a later template
            // application tries again.
            if (_UpDown == null)
            {
                _UpDown = Template.FindName(partLongUpDown, this) as LongUpDown;
            }
        }

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);

            if (_UpDown == null) return;
            // Skips the change made by OnDropDownOpened, which would otherwise reach the NaN
            // branch below with the dropdown open.
            if (_FreezeSelectHandle) return;
            if (!IsDropDownOpen) return;      // We'll only set the Value if we're choosing the item via the dropdown

            if (SelectedItem == null)
            {
                Value = double.NaN;
                return;
            }

            long value;
            // Parses the item's ToString as a long: an item "25" sets Value to 25.0, while "2.5"
            // or "abc" fail and leave Value as it was.
            if (long.TryParse(SelectedItem.ToString(), out value))
            {
                Value = value;
            }
        }

        /// <summary>
        /// When the dropdown is opened, we want to set the SelectedItem to null.  This lets the user type in a new value,
        /// if they so desire, without having to erase the old value.  Also, it makes it so the user can select the 
        /// previously selected item, so the selection changed event will actually fire.
        /// </summary>
        protected override void OnDropDownOpened(EventArgs e)
        {
            base.OnDropDownOpened(e);

            _FreezeSelectHandle = true;
            // Index -1 clears SelectedItem and raises OnSelectionChanged while IsDropDownOpen is
            // already true; the flag set just before keeps that call from writing NaN into Value.
            SelectedIndex = -1;
            _FreezeSelectHandle = false;
        }

        protected override void OnDropDownClosed(EventArgs e)
        {
            base.OnDropDownClosed(e);
        }
        #endregion methods

        #region Properties
        public long DefaultValue
        {
            get
            {
                return (long)GetValue(DefaultValueProperty);
            }
            set
            {
                SetValue(DefaultValueProperty, value);
            }
        }

        /// <summary>
        /// The setter goes straight to SetValue, so a Value set from code is not checked against
        /// Minimum or Maximum.
        /// </summary>
        public double Value
        {
            get
            {
                return (double)GetValue(ValueProperty);
            }
            set
            {
                SetValue(ValueProperty, value);
            }
        }

        public long Minimum
        {
            get
            {
                return (long)GetValue(MinimumProperty);
            }
            set
            {
                SetValue(MinimumProperty, value);
            }
        }

        public long Maximum
        {
            get
            {
                return (long)GetValue(MaximumProperty);
            }
            set
            {
                SetValue(MaximumProperty, value);
            }
        }

        public long Increment
        {
            get
            {
                return (long)GetValue(IncrementProperty);
            }
            set
            {
                SetValue(IncrementProperty, value);
            }
        }

        public string FormatString
        {
            get
            {
                return (string)GetValue(FormatStringProperty);
            }
            set
            {
                SetValue(FormatStringProperty, value);
            }
        }

        public bool ShowButtonSpinner
        {
            get
            {
                return (bool)GetValue(ShowButtonSpinnerProperty);
            }
            set
            {
                SetValue(ShowButtonSpinnerProperty, value);
            }
        }
        #endregion Properties
    }
}
