/*
 * A toggle button opens a popup soft keyboard whose digit, letter and symbol keys are reshuffled
 * with a cryptographic random generator on every opening and laid out as buttons in uniform grid
 * rows. Each key press forwards its character through InputCommand, and the backspace and clear
 * buttons call their own bound commands, so the control never edits text itself. Shift flips the
 * case and refills only the two letter rows, keeping their current order. A short time guard stops
 * the click that closed the popup from reopening it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace WCATSWPF.View
{
    public partial class SoftKeyboardView : UserControl
    {
        // 按从左到右、从上到下原始顺序
        static readonly char[] _Digits = "0123456789".ToCharArray();
        static readonly char[] _Letters = "abcdefghijklmnopqrstuvwxyz".ToCharArray();
        static readonly char[] _Symbols = "!@#$%^&*()-_=+[]{}<>?,.;:/".ToCharArray();

        // 当前弹出层的键序（弹出后生成并缓存，直到关闭）
        private char[] _letterOrder;
        /// <summary>
        /// Hold the shuffled order from the last opening; null until the popup first opens, and
        /// each opening shuffles again from the previous order.
        /// </summary>
        private char[] _symbolOrder;

        /// <summary>
        /// Case state shared by the Shift button and FillLetters; it survives closing the popup.
        /// </summary>
        private bool _isUpper;

        public SoftKeyboardView()
        {
            InitializeComponent();
            this._clearBtn.Content = ResourcesHelper.GetResource("Res_Clear");
            this.Loaded += (s, e) =>
            {
                // Looked up on Loaded; RebuildKeys retries the lookup in case it is still missing.
                _keyButtonStyle = TryFindResource("_SoftKeyStyle") as Style;
            };
        }

        private Style _keyButtonStyle;

        /* ---- 依赖属性 ---- */
        public static readonly DependencyProperty InputCommandProperty =
            DependencyProperty.Register(nameof(InputCommand), typeof(ICommand),
                                        typeof(SoftKeyboardView));
        public ICommand InputCommand
        {
            get { return (ICommand)GetValue(InputCommandProperty); }
            set { SetValue(InputCommandProperty, value); }
        }

        public static readonly DependencyProperty BackspaceCommandProperty =
        DependencyProperty.Register(nameof(BackspaceCommand), typeof(ICommand),
                                    typeof(SoftKeyboardView));
        public ICommand BackspaceCommand
        {
            get { return (ICommand)GetValue(BackspaceCommandProperty); }
            set { SetValue(BackspaceCommandProperty, value); }
        }

        public static readonly DependencyProperty ClearCommandProperty =
        DependencyProperty.Register(nameof(ClearCommand), typeof(ICommand),
                                    typeof(SoftKeyboardView));
        public ICommand ClearCommand
        {
            get { return (ICommand)GetValue(ClearCommandProperty); }
            set { SetValue(ClearCommandProperty, value); }
        }

        /* ---- Popup 生命周期 ---- */
        private int _lastPopupClosedTick;
        private void _toggle_Click(object sender, RoutedEventArgs e)
        {
            // The elapsed time is an unchecked unsigned difference, so it stays correct when
            // Environment.TickCount wraps from its maximum to negative.
            if (unchecked((uint)(Environment.TickCount - _lastPopupClosedTick)) < 200)
            {
                // 200 ms 内刚被关闭的，说明这次 Click 是「外部点击关闭」触发的，
                // 再把 Popup 打开会违背直觉，因此直接忽略。
                _toggle.IsChecked = false;
                return;
            }
            _toggle.IsChecked = true;
            _popup.IsOpen = true;
        }

        private void _popup_Opened(object sender, EventArgs e)
        {
            RebuildKeys();
            // Moves the popup left by the amount its border is wider than the toggle, lining up
            // their right edges.
            _popup.HorizontalOffset = -(_popupBorder.Width - _toggle.ActualWidth); ;
        }

        private void _popup_Closed(object sender, EventArgs e)
        {
            // Stamp read by _toggle_Click for the 200 ms guard.
            _lastPopupClosedTick = Environment.TickCount;
            _toggle.IsChecked = false;
        }

        private void RebuildKeys()
        {
            if (_keyButtonStyle == null)
            {
                _keyButtonStyle = TryFindResource("_SoftKeyStyle") as Style;
            }
            if (_keyButtonStyle == null)
            {
                // Falls back to a plain button style so the keys still get a style when the named
                // one is not found.
                _keyButtonStyle = new Style(typeof(Button));
            }
            // Letters and symbols reshuffle their cached order, while digits are shuffled from the
            // fixed source each time and are not kept.
            _letterOrder = Shuffle(_letterOrder ?? _Letters);
            _symbolOrder = Shuffle(_symbolOrder ?? _Symbols);

            // 数字行
            FillRow(_rowDigits, Shuffle(_Digits));

            // 字母行（26 个键，先打乱再按 13/13 切分）
            FillLetters();

            // 符号行（26 个键，前 11 个一行，其余一行）
            FillRow(_rowSymbols1, _symbolOrder.Take(11));
            // The 26 symbols split into 11 in the first row and 15 in the second.
            FillRow(_rowSymbols2, _symbolOrder.Skip(11));
        }

        /// <summary>按当前大小写状态填充两行字母键</summary>
        private void FillLetters()
        {
            // Upper case is built from the same cached order, so toggling Shift changes labels
            // without moving any key.
            char[] letters = _isUpper ? _letterOrder.Select(c => char.ToUpper(c)).ToArray() : _letterOrder;

            // 按固定大小切分（0-12 行1，13-25 行2）
            FillRow(_rowLetters1, letters.Take(13));
            FillRow(_rowLetters2, letters.Skip(13));
        }
        /// <summary>把给定的 key 填入指定行</summary>
        void FillRow(UniformGrid row, IEnumerable<char> keys)
        {
            // Clearing first drops the old buttons so a refill never stacks keys.
            row.Children.Clear();
            foreach (char k in keys)
            {
                // Tag holds the string sent on click and matches the shown content, so upper-case
                // letters are sent as upper case.
                Button b = new()
                {
                    Style = _keyButtonStyle,
                    Content = k.ToString(),
                    Tag = k.ToString()
                };
                b.Click += _keyButton_Click;
                row.Children.Add(b);
            }
        }

        /* ---- 打乱 & 工具函数 ---- */
        /// <summary>Fisher–Yates 洗牌，返回一个新数组以免干扰 source</summary>
        char[] Shuffle(char[] source)
        {
            var a = (char[])source.Clone();
            for (int n = a.Length - 1; n > 0; n--)
            {
                // GetInt32(n + 1) yields 0 to n inclusive, the range Fisher–Yates needs for an
                // unbiased permutation; the clone keeps the static source arrays unchanged.
                int k = RandomNumberGenerator.GetInt32(n + 1);
                (a[n], a[k]) = (a[k], a[n]);
            }
            return a;
        }

        /* ---- 4. 按键点击，转发字符给父层 ---- */
        private void _keyButton_Click(object sender, RoutedEventArgs e)
        {
            if (!(sender is Button btn))
                return;

            if (!(btn.Tag is string s) || string.IsNullOrEmpty(s))
                return;

            // Nothing is sent when no command is bound or CanExecute refuses the character.
            if (InputCommand != null && InputCommand.CanExecute(s))
                InputCommand.Execute(s);
        }

        /* ---- Shift 按键处理 ---- */
        private void _shiftBtn_Click(object sender, RoutedEventArgs e)
        {
            _isUpper = !_isUpper;               // 取反
            _shiftBtn.Content = _isUpper ? "a/A" : "A/a";

            // 只有字母行存在时才刷新
            if (_letterOrder != null)           // 弹层可能从未打开过
                FillLetters();
        }

        /* ---- 退格按键处理 ---- */
        private void _backspaceBtn_Click(object sender, RoutedEventArgs e)
        {
            // Backspace and Clear both pass a null parameter to CanExecute and Execute.
            if (BackspaceCommand != null && BackspaceCommand.CanExecute(null))
                BackspaceCommand.Execute(null);
        }

        /* ---- CLEAR 按键处理 ---- */
        private void _clearBtn_Click(object sender, RoutedEventArgs e)
        {
            if (ClearCommand != null && ClearCommand.CanExecute(null))
                ClearCommand.Execute(null);
        }
    }
}
