/*
 * A combo box whose drop-down list sets a numeric Value, with an up-down editor taken from its
 * template. OnApplyTemplate finds the editor part once. OnSelectionChanged turns the item the user
 * picks into Value by parsing the item's text, and it acts only while the list is open and the
 * editor part exists. OnDropDownOpened clears the selection each time the list opens, so picking
 * the same item again still raises a change. The flag _FreezeSelectHandle stops that clearing from
 * writing NaN into Value.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace DordeRo.Controls
{
    public class DoubleUpDownComboBox : ComboBox
    {
        /// <summary>
        /// Name the template must give its DoubleUpDown for OnApplyTemplate to find it.
        /// </summary>
        private const string partDoubleUpDown = "PART_DoubleUpDown";
        
        /// <summary>
        /// Stays null if the template has no element with that name or it is not a DoubleUpDown,
        /// and while it is null OnSelectionChanged leaves Value untouched.
        /// </summary>
        private DoubleUpDown _UpDown;
        /// <summary>
        /// True only while OnDropDownOpened clears the selection, so that selection change is
        /// ignored.
        /// </summary>
        private bool _FreezeSelectHandle;

        /// <summary>
        /// DefaultValue, Minimum, Maximum, Increment, FormatString and ShowButtonSpinner are only
        /// stored by this class and none of its methods read them; Maximum defaults to
        /// double.MaxValue, the rest to zero, empty or false.
        /// </summary>
        public static readonly DependencyProperty DefaultValueProperty = 
            DependencyProperty.Register("DefaultValue"
                                       ,typeof(double)
                                       ,typeof(DoubleUpDownComboBox)
                                       ,new UIPropertyMetadata(0.0));
        /// <summary>
        /// Written by OnSelectionChanged from the picked item, or set to NaN when the selection is
        /// cleared while the list is open.
        /// </summary>
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register("Value"
                                       ,typeof(double)
                                       ,typeof(DoubleUpDownComboBox)
                                       ,new UIPropertyMetadata(0.0));

        public static readonly DependencyProperty MinimumProperty =
            DependencyProperty.Register("Minimum"
                                       ,typeof(double)
                                       ,typeof(DoubleUpDownComboBox)
                                       ,new UIPropertyMetadata(0.0));

        public static readonly DependencyProperty MaximumProperty =
            DependencyProperty.Register("Maximum"
                                       ,typeof(double)
                                       ,typeof(DoubleUpDownComboBox)
                                       ,new UIPropertyMetadata(double.MaxValue));

        public static readonly DependencyProperty IncrementProperty =
            DependencyProperty.Register("Increment"
                                       ,typeof(double)
                                       ,typeof(DoubleUpDownComboBox)
                                       ,new UIPropertyMetadata(0.0));

        public static readonly DependencyProperty FormatStringProperty =
            DependencyProperty.Register("FormatString"
                                       ,typeof(string)
                                       ,typeof(DoubleUpDownComboBox)
                                       ,new UIPropertyMetadata(string.Empty));

        public static readonly DependencyProperty ShowButtonSpinnerProperty =
            DependencyProperty.Register("ShowButtonSpinner",
                                        typeof(bool),
                                        typeof(DoubleUpDownComboBox),
                                        new UIPropertyMetadata(false));

        static DoubleUpDownComboBox()
        {
            // Makes WPF look up the default style keyed to this type, not the ComboBox style, so
            // the template holding the up-down part is used.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(DoubleUpDownComboBox), new FrameworkPropertyMetadata(typeof(DoubleUpDownComboBox)));
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // The lookup runs only while the field is still null, and the "as" cast leaves it null
            // for an element of another type.
            if( _UpDown == null )
            {
                _UpDown = this.Template.FindName(partDoubleUpDown, this) as DoubleUpDown;
            }
        }

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
            
            if (_UpDown == null)
            {
                return;
            }

            // Without this guard, clearing the selection in OnDropDownOpened would reach the
            // null-item branch below and set Value to NaN.
            if (_FreezeSelectHandle)
            {
                return;
            }

            // Only process when the drop it is up
            // To avoid programming selecting
            if(IsDropDownOpen == false)
            {
                return;
            }

            // A selection cleared while the list is open makes Value NaN instead of keeping the
            // old number.
            if (SelectedItem == null)
            {
                Value = double.NaN;
                return;
            }

            // Parses the item's ToString text with the current culture, e.g. an item "2.5" gives
            // 2.5 in a culture using a dot; text that does not parse leaves Value unchanged.
            if( double.TryParse(SelectedItem.ToString(), out double _double ) == true )
            {
                Value = _double;
            }
        }

        protected override void OnDropDownOpened(EventArgs e)
        {
            base.OnDropDownOpened(e);
            // IsDropDownOpen is already true here, so the flag must be set before SelectedIndex is
            // changed and cleared after it.
            _FreezeSelectHandle = true;
            SelectedIndex = -1;
            _FreezeSelectHandle = false;
        }

        protected override void OnDropDownClosed(EventArgs e)
        {
            base.OnDropDownClosed(e);
        }

        public double DefaultValue
        {
            get { return (double)GetValue(DefaultValueProperty); }
            set { SetValue(DefaultValueProperty, value); }
        }

        public double Value
        {
            get { return (double)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        public double Minimum
        {
            get { return (double)GetValue(MinimumProperty); }
            set { SetValue(MinimumProperty, value); }
        }

        public double Maximum
        {
            get { return (double)GetValue(MaximumProperty); }
            set { SetValue(MaximumProperty, value); }
        }

        public double Increment
        {
            get { return (double)GetValue(IncrementProperty); }
            set { SetValue(IncrementProperty, value); }
        }

        public string FormatString
        {
            get { return (string)GetValue(FormatStringProperty); }
            set { SetValue(FormatStringProperty, value); }
        }

        public bool ShowButtonSpinner
        {
            get { return (bool)GetValue(ShowButtonSpinnerProperty); }
            set { SetValue(ShowButtonSpinnerProperty, value); }
        }
    }
}
