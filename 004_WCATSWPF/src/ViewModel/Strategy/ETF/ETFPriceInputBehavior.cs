/*
 * Makes a text box act as a fixed three-decimal price field. The tunnelling PreviewKeyDown handler
 * rebuilds the text itself for Backspace, Delete, digits, the dot key and Up/Down, then moves the
 * caret. Letter keys are swallowed. Typed characters that IsDouble rejects are blocked by the
 * PreviewTextInput handler. Digits overwrite the character at the caret instead of inserting. Each
 * rebuilt value is written back through ToString("f3"). Both handlers are attached in OnAttached
 * and removed in OnDetaching. Each step is logged through WHelper.AppendEventLog, and any
 * exception in the key handler is logged and dropped.
 */
using CATSBizManager_CSharp;
using Microsoft.Xaml.Behaviors;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using WCATSWPF.Const;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Strategy.ETF
{
    public sealed class ETFPriceInputBehavior : Behavior<UIElement>
    {
        public ETFPriceInputBehavior() 
        {
            WHelper.AppendEventLog(LogLevel.Error, "Behavior.Start");

        }
        protected override void OnAttached()
        {
            WHelper.AppendEventLog(LogLevel.Error, "Behavior.OnAttached.Start");

            base.OnAttached();


            // Preview events tunnel, so these run before the TextBox applies the key or text.
            // Setting e.Handled in them stops the built-in edit. In WPF a key handled in
            // PreviewKeyDown raises no PreviewTextInput.
            this.AssociatedObject.PreviewTextInput += AssociatedObject_PreviewTextInput;
            this.AssociatedObject.PreviewKeyDown += AssociatedObject_PreviewKeyDown;

            WHelper.AppendEventLog(LogLevel.Error, "Behavior.OnAttached.End");

        }

        protected override void OnDetaching()
        {
            WHelper.AppendEventLog(LogLevel.Error, "Behavior.OnDetaching.Start");

            // Unhooked before base.OnDetaching, while AssociatedObject still refers to the
            // element.
            this.AssociatedObject.PreviewTextInput -= AssociatedObject_PreviewTextInput;
            this.AssociatedObject.PreviewKeyDown -= AssociatedObject_PreviewKeyDown;
            base.OnDetaching();

            WHelper.AppendEventLog(LogLevel.Error, "Behavior.OnDetaching.End");

        }
        private void AssociatedObject_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            WHelper.AppendEventLog(LogLevel.Error, "Behavior.AssociatedObject_PreviewTextInput.Start");

            // Only input that reaches text composition arrives here. This means keys
            // PreviewKeyDown left unhandled, such as the first digit typed into an empty box or a
            // dot when the text has none.
            if (!e.Text.IsDouble())
            {
                e.Handled = true;
            }

            WHelper.AppendEventLog(LogLevel.Error, "Behavior.AssociatedObject_PreviewTextInput.End");

        }

        private void AssociatedObject_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            WHelper.AppendEventLog(LogLevel.Error, "Behavior.PreviewKeyDown.Start");

            try
            {
                WHelper.AppendEventLog(LogLevel.None, $"Behavior.PreviewKeyDown.0. {e.Key}, {e.OriginalSource?.GetType()?.ToString()}");

                // OriginalSource is used rather than AssociatedObject, so the handler edits
                // whichever TextBox raised the key. Keys from any other source leave the method
                // with e.Handled untouched.
                TextBox senderView = e.OriginalSource as TextBox;
                if (senderView == null)
                    return;

                var currPriceVal = senderView.Text;

                var currCurorPos = senderView.SelectionStart;
                // LastIndexOf gives -1 when the text has no dot. Example: in "12.345", dotPos is
                // 2.
                var dotPos = currPriceVal.LastIndexOf('.');

                if (e.Key == Key.Back)
                {
                    WHelper.AppendEventLog(LogLevel.Error, "Behavior.PreviewKeyDown.1");

                    // Backspace just after the dot only moves the caret left over it, so the dot
                    // itself is never erased this way. Example: in "12.345" with the caret at 3,
                    // the caret moves to 2.
                    if (currCurorPos == (dotPos + 1) && senderView.SelectionLength == 0)
                    {
                        WHelper.AppendEventLog(LogLevel.Error, "Behavior.PreviewKeyDown.2");
                        //如果目前的游标位置是小数点的后一位，而且没有选取，则将游标移至整数点的后面
                        senderView.Select(dotPos, 0);
                    }
                    else if (currCurorPos == dotPos && senderView.SelectionLength > 0 && senderView.SelectionStart + senderView.SelectionLength < currPriceVal.Length)
                    {
                        // A selection that starts on the dot and ends before the end of the text
                        // changes nothing. The key is still marked handled below, so nothing is
                        // deleted.
                        WHelper.AppendEventLog(LogLevel.Error, "Behavior.PreviewKeyDown.3");
                        //如果目前的游标位置是小数点， 而且有选取，而且现在的选取范围没有跨越小数点，则什么都不做

                    }
                    else
                    {
                        WHelper.AppendEventLog(LogLevel.Error, "Behavior.PreviewKeyDown.4");

                        var resultVal = string.Empty;

                        if (senderView.SelectionLength == 0)
                        {
                            WHelper.AppendEventLog(LogLevel.None, $"Behavior.PreviewKeyDown.5. {currCurorPos}");

                            //没有选取范围
                            //如果游标如果在最左边，则不做任何事情， 否则就删除掉游标前面一位
                            if (currCurorPos < 1)
                            {
                                resultVal = currPriceVal;
                            }
                            else
                            {
                                // Drops the one character left of the caret. Example: "12.345"
                                // with the caret at 5 gives "12.3" + "5" = "12.35", which is then
                                // written as "12.350".
                                resultVal = currPriceVal.Substring(0, currCurorPos - 1) + currPriceVal.Substring(currCurorPos, currPriceVal.Length - currCurorPos);
                            }
                        }
                        else
                        {
                            // Removes the selected span, from SelectionStart for SelectionLength
                            // characters.
                            WHelper.AppendEventLog(LogLevel.Error, $"Behavior.PreviewKeyDown.6");

                            //有选取范围， 将选取范围的数字删除
                            resultVal = currPriceVal.Substring(0, currCurorPos) + currPriceVal.Substring(currCurorPos + senderView.SelectionLength, currPriceVal.Length - currCurorPos - senderView.SelectionLength);
                        }

                        // An empty result, for instance after selecting the whole text, resets the
                        // box to "0.000" with the caret at the start.
                        if (resultVal.Length == 0)
                        {
                            WHelper.AppendEventLog(LogLevel.Error, $"Behavior.PreviewKeyDown.7");

                            //如果删除不动作后，就将值初始化为 0.000, 把游标移到最左边
                            senderView.Text = "0.000";
                            senderView.Select(0, 0);
                        }
                        else
                        {
                            WHelper.AppendEventLog(LogLevel.Error, $"Behavior.PreviewKeyDown.8");

                            // A result that does not parse is not written back. Because e.Handled
                            // is still set, the Backspace is simply lost.
                            if (resultVal.IsDouble())
                            {
                                WHelper.AppendEventLog(LogLevel.Error, $"Behavior.PreviewKeyDown.9");

                                // After a single-character delete the caret steps one left, to no
                                // less than 0. After a selection delete it stays at the selection
                                // start. The index is applied to the reformatted text, whose
                                // length may differ from resultVal.
                                int tempCurPos = senderView.SelectionLength == 0 ? Math.Max(0, currCurorPos - 1) : currCurorPos;
                                senderView.Text = resultVal.ToDouble().ToString("f3");
                                senderView.Select(tempCurPos, 0);
                            }
                        }
                    }

                    // Set on every Backspace path, so the TextBox's own Backspace never runs.
                    e.Handled = true;
                }
                else if (e.Key == Key.Delete)
                {
                    WHelper.AppendEventLog(LogLevel.Error, $"Behavior.PreviewKeyDown.10");

                    // Delete with the caret directly before the dot jumps the caret past the dot
                    // instead of removing it. Example: in "12.345", the caret moves from 2 to 3.
                    if (currCurorPos == dotPos && senderView.SelectionLength == 0)
                    {
                        WHelper.AppendEventLog(LogLevel.Error, $"Behavior.PreviewKeyDown.11");

                        //如果目前的游标位置是小数点的前一位，而且沒有选取， 则将游标移至小数点的後面
                        senderView.Select(dotPos + 1, 0);
                    }
                    else if (currCurorPos == dotPos && senderView.SelectionLength > 0 && senderView.SelectionStart + senderView.SelectionLength < currPriceVal.Length)
                    {
                        // Mirrors the Backspace rule: a selection starting on the dot and ending
                        // before the end of the text leaves the value unchanged, and the key is
                        // swallowed.
                        WHelper.AppendEventLog(LogLevel.Error, $"Behavior.PreviewKeyDown.12");

                        //如果目前的游标位置是小数点前一位， 而且有选取，而且现在的选取范围没有跨越小数点， 则什么都不做

                    }
                    else
                    {
                        WHelper.AppendEventLog(LogLevel.Error, $"Behavior.PreviewKeyDown.13");

                        var resultVal = string.Empty;

                        if (senderView.SelectionLength == 0)
                        {
                            WHelper.AppendEventLog(LogLevel.None, $"Behavior.PreviewKeyDown.14. {currCurorPos}=={currPriceVal.Length}");

                            //没有选取范围
                            //如果游标如果在最右边，则不做任何事情， 否则就删除掉游标後面一位
                            if (currCurorPos == currPriceVal.Length)
                            {
                                resultVal = currPriceVal;
                            }
                            else
                            {
                                // Drops the character right of the caret. Example: "12.345" with
                                // the caret at 3 gives "12." + "45" = "12.45", written as "12.450"
                                // with the caret kept at 3.
                                resultVal = currPriceVal.Substring(0, currCurorPos) + currPriceVal.Substring(currCurorPos + 1, currPriceVal.Length - currCurorPos - 1);
                            }
                        }
                        else
                        {
                            WHelper.AppendEventLog(LogLevel.Error, $"Behavior.PreviewKeyDown.15");

                            //有选取范围， 将选取范围的数字删除
                            resultVal = currPriceVal.Substring(0, currCurorPos) + currPriceVal.Substring(currCurorPos + senderView.SelectionLength, currPriceVal.Length - currCurorPos - senderView.SelectionLength);
                        }

                        if (resultVal.Length == 0)
                        {
                            WHelper.AppendEventLog(LogLevel.Error, $"Behavior.PreviewKeyDown.16");

                            // Same reset as for Backspace when nothing is left.
                            senderView.Text = "0.000";
                            senderView.Select(0, 0);
                        }
                        else
                        {
                            WHelper.AppendEventLog(LogLevel.Error, $"Behavior.PreviewKeyDown.17");

                            if (resultVal.IsDouble())
                            {
                                WHelper.AppendEventLog(LogLevel.Error, $"Behavior.PreviewKeyDown.18");

                                // Unlike Backspace, Delete keeps the caret where it was, since the
                                // removed character was to its right.
                                int tempCurPos = currCurorPos;
                                senderView.Text = resultVal.ToDouble().ToString("f3");
                                senderView.Select(tempCurPos, 0);
                            }
                        }
                    }

                    e.Handled = true;
                }
                else if (WHelper.IsDigitalKey(e.Key))
                {
                    // Digit keys overwrite rather than insert, so the number of digits stays fixed
                    // while typing. On an empty box the key is left unhandled and the digit goes
                    // through the text-input filter.
                    WHelper.AppendEventLog(LogLevel.Error, $"Behavior.PreviewKeyDown.19");

                    //按下的是数字键
                    if (currPriceVal.Length > 0)
                    {
                        WHelper.AppendEventLog(LogLevel.Error, $"Behavior.PreviewKeyDown.20");

                        if (currCurorPos == currPriceVal.Length)
                        {
                            WHelper.AppendEventLog(LogLevel.Error, $"Behavior.PreviewKeyDown.21");
                            //如果游标为最右边， 则直接修改最后一位
                            senderView.Text = currPriceVal.Substring(0, currCurorPos - 1) + WHelper.KeyToChar(e.Key);
                            senderView.Select(currCurorPos, 0);
                        }
                        else if (currCurorPos != dotPos)
                        {
                            //如果不是小数点，则修改游标右侧的第一个数字
                            WHelper.AppendEventLog(LogLevel.Error, $"Behavior.PreviewKeyDown.22");

                            // Otherwise the character right of the caret is replaced and the caret
                            // moves past it. Example: "12.345" with the caret at 0 and key 9
                            // becomes "92.345", caret at 1. With the caret on the dot nothing is
                            // written, but the key is still swallowed.
                            senderView.Text = currPriceVal.Substring(0, currCurorPos) + WHelper.KeyToChar(e.Key) + currPriceVal.Substring(currCurorPos + 1);
                            senderView.Select(currCurorPos + 1, 0);
                        }

                        e.Handled = true;
                    }
                }
                else if (WHelper.IsLetterKey(e.Key))
                {
                    WHelper.AppendEventLog(LogLevel.Error, $"Behavior.PreviewKeyDown.23");
                    // Letters are dropped outright so they never reach the text.
                    e.Handled = true;
                }
                else if (e.Key == Key.OemPeriod || e.Key == Key.Decimal)
                {
                    WHelper.AppendEventLog(LogLevel.Error, $"Behavior.PreviewKeyDown.24");
                    //按下的是小数点键
                    //功能需求是将光标移动到小数点后一位
                    if (dotPos >= 0)
                    {
                        WHelper.AppendEventLog(LogLevel.Error, $"Behavior.PreviewKeyDown.25");

                        // The dot key never types a second dot. When one exists, the caret jumps
                        // just after it, capped at the text length. When none exists, the key
                        // passes on to the text-input filter.
                        senderView.Select(Math.Min(dotPos + 1, currPriceVal.Length), 0);
                        e.Handled = true;
                    }
                }
                else if (e.Key == Key.Down)
                {
                    WHelper.AppendEventLog(LogLevel.Error, $"Behavior.PreviewKeyDown.26");
                    //按下的是Down Key
                    if (currPriceVal.IsDouble())
                    {
                        WHelper.AppendEventLog(LogLevel.Error, $"Behavior.PreviewKeyDown.27");
                        // Down lowers the value by 0.001, and "f3" rounds away double error.
                        // Example: "12.345" becomes "12.344". The caret index is capped by the
                        // length of the text before the change.
                        senderView.Text = (currPriceVal.ToDouble() - 0.001).ToString("f3");
                        senderView.Select(Math.Min(currCurorPos, currPriceVal.Length), 0);
                        e.Handled = true;
                    }
                }
                else if (e.Key == Key.Up)
                {
                    WHelper.AppendEventLog(LogLevel.Error, $"Behavior.PreviewKeyDown.28");
                    if (currPriceVal.IsDouble())
                    {
                        WHelper.AppendEventLog(LogLevel.Error, $"Behavior.PreviewKeyDown.29");
                        // Up raises the value by 0.001 in the same way. Example: "12.345" becomes
                        // "12.346". Text that does not parse leaves the key unhandled.
                        senderView.Text = (currPriceVal.ToDouble() + 0.001).ToString("f3");
                        senderView.Select(Math.Min(currCurorPos, currPriceVal.Length), 0);
                        e.Handled = true;
                    }
                }

                WHelper.AppendEventLog(LogLevel.Error, $"Behavior.PreviewKeyDown.30");
            }
            catch (Exception ex)
            {
                // Exceptions are only logged. e.Handled keeps whatever value it had when the throw
                // happened.
                WHelper.AppendEventLog(LogLevel.Error, "Behavior.PreviewKeyDown.Error: " + ex.Message);
            }

            WHelper.AppendEventLog(LogLevel.Error, "Behavior.PreviewKeyDown.End");

        }
    }
}
