/*
 * A numeric up-down control for doubles that keeps a fixed number of decimals, taken from the Mask
 * string, and edits the text in place by overwriting digits rather than inserting them. Mask
 * drives two formats. The base control displays with N plus the mask's decimal count, and the key
 * handling rewrites the text box with f plus the same count. PreviewTextInput filters typed
 * characters. PreviewKeyDown takes over Backspace, Delete, digits, letters, the decimal point and
 * the arrow keys, rewriting the inner TextBox directly and marking the key handled so the base
 * control does not process it too.
 */
using System;
using System.Numerics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using WCATSWPF.Const;
using static WCATSWPF.Helper.WHelper;

namespace WCATSWPF.View
{
    public class DoubleMaskUpDown : DordeRo.Controls.DoubleUpDown
    {
        static DoubleMaskUpDown()
        {
            UpdateMetadata(typeof(DoubleMaskUpDown), 1, double.NegativeInfinity, double.PositiveInfinity);
        }

        public string Mask
        {
            get => _Mask;
            // Only a changed value re-runs Update, so assigning the same mask leaves FormatString
            // alone.
            set
            {
                if (_Mask != value)
                {
                    _Mask = value;
                    Update();
                }
            }
        }
       
        /// <summary>
        /// The default mask gives three decimals: "0.000" parses as a double and has three
        /// characters after its dot.
        /// </summary>
        string _Mask = "0.000";
        public DoubleMaskUpDown() : base()
        {
            PreviewTextInput += AssociatedObject_PreviewTextInput;
            PreviewKeyDown += AssociatedObject_PreviewKeyDown;

            // Applies the default mask's format at construction, because the setter's Update only
            // runs on later changes.
            Update();
        }

        /// <summary>
        /// Example: mask "0.00" gives precision 2 and FormatString "N2", which also shows group
        /// separators.
        /// </summary>
        void Update()
        {
            var precision = GetPrecision();
            this.FormatString = $"N{precision}";
        }

        private void AssociatedObject_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            AppendEventLog(LogLevel.Error, "DoubleMaskUpDown.AssociatedObject_PreviewTextInput.Start");
            // Text that is not a number is cancelled, but a lone minus sign or dot is let through
            // so that signs and decimal points can still be typed.
            if (!e.Text.IsDouble() && e.Text != "-" && e.Text != ".")
            {
                e.Handled = true;
            }
            AppendEventLog(LogLevel.Error, "DoubleMaskUpDown.AssociatedObject_PreviewTextInput.End");
        }
        private void AssociatedObject_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            AppendEventLog(LogLevel.Error, "Mask.PreviewKeyDown.Start");
            try
            {

                AppendEventLog(LogLevel.Warning, $"Mask.PreviewKeyDown.0. {e.Key}, {e.OriginalSource?.GetType()?.ToString()}");
                var textBox = e.OriginalSource as TextBox;
                // Events whose source is not a TextBox are left unhandled for the base control.
                if (textBox == null)
                {
                    return;
                }
                var precision = GetPrecision();
                string format = $"f{precision}";
                var orgText = textBox.Text;
                var start= textBox.SelectionStart;
                // Holds the position of the last dot, or -1 when the text has none. The Backspace,
                // Delete, digit and period branches all compare the caret with it.
                var dot = orgText.LastIndexOf('.');

                //Remove word
                if (e.Key == Key.Back)
                {
                    AppendEventLog(LogLevel.Error, "Mask.PreviewKeyDown.1");
                    // Backspace right after the dot does not delete it. The caret just moves in
                    // front of the dot, keeping the decimal part intact.
                    if (start == dot + 1 && textBox.SelectionLength == 0)
                    {
                        AppendEventLog(LogLevel.Error, "Mask.PreviewKeyDown.2");
                        textBox.Select(dot, 0);
                    }
                    else if (start == dot && textBox.SelectionLength > 0 && (textBox.SelectionStart + textBox.SelectionLength) < orgText.Length)
                    {
                        // Such a selection is dropped: the key is marked handled below and the
                        // text stays as it was.
                        AppendEventLog(LogLevel.Error, "Mask.PreviewKeyDown.3");
                        //如果刪除的字元跨越小數點
                    }
                    else
                    {
                        AppendEventLog(LogLevel.Error, "Mask.PreviewKeyDown.4");
                        string txt = String.Empty;
                        if (textBox.SelectionLength == 0)
                        {
                            AppendEventLog(LogLevel.Warning, $"Mask.PreviewKeyDown.5. {start}");
                            // With the caret at 0 there is nothing to the left to remove, so the
                            // text is kept.
                            if (start < 1)
                            {
                                txt = orgText;
                            }
                            else
                            {
                                // Removes the character just left of the caret.
                                txt = orgText.Substring(0, start - 1) + orgText.Substring(start, orgText.Length - start);
                            }
                        }
                        else
                        {
                            AppendEventLog(LogLevel.Error, "Mask.PreviewKeyDown.6");
                            txt = orgText.Substring(0, start)
                                    + orgText.Substring(start + textBox.SelectionLength, orgText.Length - start - textBox.SelectionLength);
                        }
                        // Emptying the field puts the mask text back instead of leaving the box
                        // blank.
                        if (txt.Length == 0)
                        {
                            AppendEventLog(LogLevel.Error, "Mask.PreviewKeyDown.7");
                            textBox.Text = this.Mask;
                            textBox.Select(0, 0);
                        }
                        else
                        {
                            AppendEventLog(LogLevel.Error, "Mask.PreviewKeyDown.8");
                            // Example with mask "0.000": "12.345" with the caret at 2 gives
                            // "1.345", reformatted as "1.345" with the caret at 1. A result that
                            // does not parse leaves the text untouched, but the key is still
                            // handled.
                            if (txt.IsDouble())
                            {
                                AppendEventLog(LogLevel.Error, "Mask.PreviewKeyDown.9");
                                // The caret steps back one only for a single-character delete.
                                // After a selection is removed, it stays at the selection start.
                                int newPos = textBox.SelectionLength == 0 ? Math.Max(0, start - 1) : start;
                                textBox.Text = txt.ToDouble().ToString(format);
                                textBox.Select(newPos, 0);
                            }
                        }
                    }
                    // The key is handled in every Backspace branch, so the TextBox never applies
                    // its own deletion.
                    e.Handled = true;
                }
                //Remove next word
                else if (e.Key == Key.Delete)
                {
                    AppendEventLog(LogLevel.Error, "Mask.PreviewKeyDown.10");
                    // Delete at the dot skips the caret over it instead of removing it.
                    if (start == dot && textBox.SelectionLength == 0)
                    {
                        AppendEventLog(LogLevel.Error, "Mask.PreviewKeyDown.11");
                        textBox.Select(dot + 1, 0);
                    }
                    else if (start == dot && textBox.SelectionLength > 0 && (textBox.SelectionStart + textBox.SelectionLength) < orgText.Length)
                    {
                        AppendEventLog(LogLevel.Error, "Mask.PreviewKeyDown.12");
                        //如果刪除的字元跨越小數點
                    }
                    else
                    {
                        AppendEventLog(LogLevel.Error, "Mask.PreviewKeyDown.13");
                        string txt = String.Empty;
                        if (textBox.SelectionLength == 0)
                        {
                            AppendEventLog(LogLevel.Warning, $"Mask.PreviewKeyDown.14. {start}=={orgText.Length}");
                            // At the end of the text there is nothing to the right to remove.
                            if (start == orgText.Length)
                            {
                                txt = orgText;
                            }
                            else
                            {
                                txt = orgText.Substring(0, start) + orgText.Substring(start + 1, orgText.Length - start - 1);
                            }
                        }
                        else
                        {
                            AppendEventLog(LogLevel.Error, "Mask.PreviewKeyDown.15");
                            txt = orgText.Substring(0, start)
                                + orgText.Substring(start + textBox.SelectionLength, orgText.Length - start - textBox.SelectionLength);
                        }
                        if (txt.Length == 0)
                        {
                            AppendEventLog(LogLevel.Error, "Mask.PreviewKeyDown.16");
                            textBox.Text = this.Mask;
                            textBox.Select(0, 0);
                        }
                        else
                        {
                            AppendEventLog(LogLevel.Error, "Mask.PreviewKeyDown.17");
                            // Example: "12.345" with the caret at 3 gives "12.45", which the f3
                            // format pads back to "12.450". The caret stays at 3, so the decimals
                            // shift left and a zero fills the end.
                            if (txt.IsDouble())
                            {
                                AppendEventLog(LogLevel.Error, "Mask.PreviewKeyDown.18");
                                int newPos = start;
                                textBox.Text = txt.ToDouble().ToString(format);
                                textBox.Select(newPos, 0);
                            }
                        }
                    }
                    e.Handled = true;
                }
                else if (e.Key.IsDigitalKey())
                {
                    // Digits overwrite rather than insert. With the caret at the end the last
                    // character is replaced, so "1.230" with the caret at 5 and key 7 becomes
                    // "1.237", and the caret stays at 5.
                    AppendEventLog(LogLevel.Error, "Mask.PreviewKeyDown.19");
                    // An empty text is not handled here, so the digit goes on to normal text input
                    // and PreviewTextInput.
                    if (orgText.Length > 0)
                    {
                        AppendEventLog(LogLevel.Error, "Mask.PreviewKeyDown.20");
                        if (start == orgText.Length)
                        {
                            AppendEventLog(LogLevel.Error, "Mask.PreviewKeyDown.21");
                            textBox.Text = orgText.Substring(0, start - 1) + e.Key.KeyToChar();
                            textBox.Select(start, 0);
                        }
                        else if (start != dot)
                        {
                            AppendEventLog(LogLevel.Error, "Mask.PreviewKeyDown.22");
                            // Otherwise the character under the caret is replaced and the caret
                            // advances. For example, "1.230" with the caret at 2 and key 5 gives
                            // "1.530".
                            textBox.Text = orgText.Substring(0, start) + e.Key.KeyToChar() + orgText.Substring(start + 1);
                            textBox.Select(start + 1, 0);
                        }
                        else
                        {
                            // At the dot the digit is inserted instead, which grows the integer
                            // part: "1.230" with the caret at 1 and key 5 gives "15.230".
                            textBox.Text = orgText.Substring(0, start) + e.Key.KeyToChar() + orgText.Substring(start);
                            textBox.Select(start + 1, 0);
                        }
                        e.Handled = true;
                    }
                }
                else if (e.Key.IsLetterKey())
                {
                    AppendEventLog(LogLevel.Error, "Mask.PreviewKeyDown.23");
                    // Letter keys are swallowed outright.
                    e.Handled = true;
                }
                else if (e.Key == Key.OemPeriod || e.Key == Key.Decimal)
                {
                    AppendEventLog(LogLevel.Error, "Mask.PreviewKeyDown.24");
                    // When a dot is already present, a decimal key only moves the caret past it.
                    // Without a dot the key is not handled, so the dot can be typed.
                    if (dot >= 0)
                    {
                        AppendEventLog(LogLevel.Error, "Mask.PreviewKeyDown.25");
                        textBox.Select(Math.Min(dot + 1, orgText.Length), 0);
                        e.Handled = true;
                    }
                }
                else if (e.Key == Key.Down)
                {
                    AppendEventLog(LogLevel.Error, "Mask.PreviewKeyDown.26");
                    if (orgText.IsDouble())
                    {
                        AppendEventLog(LogLevel.Error, "Mask.PreviewKeyDown.27");
                        // Steps by the base control's Increment and rewrites the text with the
                        // mask's decimals. If reading Increment.Value throws, the catch below logs
                        // it and the key stays unhandled.
                        textBox.Text = (orgText.ToDouble() - Increment.Value).ToString(format);
                        // The caret is clamped to the old text length because the new text may be
                        // shorter.
                        textBox.Select(Math.Min(start, orgText.Length), 0);
                        e.Handled = true;
                    }
                }
                else if (e.Key == Key.Up)
                {
                    AppendEventLog(LogLevel.Error, "Mask.PreviewKeyDown.28");
                    if (orgText.IsDouble())
                    {
                        AppendEventLog(LogLevel.Error, "Mask.PreviewKeyDown.29");
                        textBox.Text = (orgText.ToDouble() + Increment.Value).ToString(format);
                        textBox.Select(Math.Min(start, orgText.Length), 0);
                        e.Handled = true;
                    }
                }

                AppendEventLog(LogLevel.Error, "Mask.PreviewKeyDown.30");

            }
            catch (Exception ex)
            {
                // Any exception is logged and swallowed, so a failed edit leaves the key to
                // whatever default handling follows.
                AppendEventLog(LogLevel.Error, "Mask.PreviewKeyDown.Error: "+ex.Message);
            }
            AppendEventLog(LogLevel.Error, "Mask.PreviewKeyDown.End");
        }

        /// <summary>
        /// Counts the characters after the first dot of the mask, so "0.00" gives 2 and "10" gives
        /// 0. A null, empty or non-numeric mask also gives 0.
        /// </summary>
        int GetPrecision()
        {
            double dVal;
            if (string.IsNullOrEmpty(this.Mask) || !(double.TryParse(this.Mask, out dVal)))
            {
                return 0;
            }
            var dot = Mask.IndexOf(".");
            if (dot != -1)
            {
                return Mask.Length - dot - 1;
            }
            else
            {
                return 0;
            }
        }
    }
}
