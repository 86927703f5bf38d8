/*
 * Code-behind for a T0TS order-entry window, which turns keyboard hotkeys into changes to the
 * order's price, quantity, trade side and focus, or into submit and cancel actions. Every open
 * window sits in a static list and gets a 1-based WindowIndex; when a Ctrl group-select ends, the
 * window whose index matches the selected number activates itself. A class-wide keyboard focus
 * hook feeds one static event that each loaded window subscribes to, so every window can recolour
 * its own title bar by trade side. Window_Loaded wires all event handlers, PreviewKeyDown
 * dispatches keys to the hotkey handler, and Closed unsubscribes the static events, removes the
 * window from the list and renumbers the rest.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using CATSBizManager_CSharp;
using MessageBoxUtils;
using DordeRo;
using WCATSWPF.Common;
using static WCATSWPF.Common.Helpers;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Trade.T0TS
{
    /// <summary>
    /// T0TSTradeWindow.xaml 的交互逻辑
    /// </summary>
    public partial class T0TSTradeWindow : T0TSBaseWindow
    {
        #region Dependency

        /// <summary>
        /// The 1-based position of this window in TradeWindows; the Ctrl-select end handler
        /// compares it with the selected number to pick which window to activate.
        /// </summary>
        public static readonly DependencyProperty WindowIndexProperty = DependencyProperty.Register(nameof(WindowIndex), typeof(int), typeof(T0TSTradeWindow), new PropertyMetadata(default(int)));

        /// <summary>
        /// True between the Ctrl group-select start and end events.
        /// </summary>
        public static readonly DependencyProperty IsCtrlSelectingProperty = DependencyProperty.Register(nameof(IsCtrlSelecting), typeof(bool), typeof(T0TSTradeWindow), new PropertyMetadata(default(bool)));

        #endregion

        #region Properties

        /// <summary>
        /// 存活的交易窗口
        /// </summary>
        private static List<T0TSTradeWindow> TradeWindows { get; set; } = [];

        /// <summary>
        /// Each window has its own view model; its events are hooked in Window_Loaded and it is
        /// disposed when the window closes.
        /// </summary>
        public T0TSTradeWidget VM { get; set; } = new T0TSTradeWidget();

        /// <summary>
        /// 快捷键功能管理
        /// </summary>
        private T0TSHotKeyFunctionMng FuncMng { get; set; }

        /// <summary>
        /// 延长热键处理
        /// </summary>
        private T0TSHotKeyFunctionHandler Handler { get; set; } = new T0TSHotKeyFunctionHandler();

        /// <summary>
        /// 是否回车下单
        /// </summary>
        private bool IsEnterSubmit { get; set; } = true;

        /// <summary>
        /// 交易窗口序号
        /// </summary>
        public int WindowIndex
        {
            get => (int)GetValue(WindowIndexProperty);
            set => SetValue(WindowIndexProperty, value);
        }

        /// <summary>
        /// 是否正在ctrl群选交易窗口中
        /// </summary>
        public bool IsCtrlSelecting
        {
            get => (bool)GetValue(IsCtrlSelectingProperty);
            set => SetValue(IsCtrlSelectingProperty, value);
        }

        #endregion

        /// <summary>
        /// The handlers are registered once per type on UIElement with handledEventsToo set to
        /// true, so focus changes anywhere in the application, even ones already marked handled,
        /// reach the static forwarder.
        /// </summary>
        static T0TSTradeWindow()
        {
            EventManager.RegisterClassHandler(typeof(UIElement), Keyboard.GotKeyboardFocusEvent, new KeyboardFocusChangedEventHandler(KeyboardFocusChangedEventHandler), true);
            EventManager.RegisterClassHandler(typeof(UIElement), Keyboard.LostKeyboardFocusEvent, new KeyboardFocusChangedEventHandler(KeyboardFocusChangedEventHandler), true);
        }

        /// <summary>
        /// The window joins the registry as soon as it is built, and its index is the new count, so
        /// the first window gets 1 and the third gets 3.
        /// </summary>
        public T0TSTradeWindow()
        {
            InitializeComponent();
            TradeWindows.Add(this);
            WindowIndex = TradeWindows.Count;
        }



        #region Method

        /// <summary>
        /// This static event holds a reference to every loaded window that subscribes, which is why
        /// Closed must remove its handler before the window is let go.
        /// </summary>
        private static event KeyboardFocusChangedEventHandler FocusEvent;

        private static void KeyboardFocusChangedEventHandler(object sender, KeyboardFocusChangedEventArgs e)
        {
            FocusEvent?.Invoke(sender, e);
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            Activated += T0TSTradeWindow_Activated;
            Closed += T0TSTradeWindow_Closed;
            FocusEvent += T0TSTradeWindow_FocusEvent;


            CtrlSelectStartEvent += T0TSTradeWindow_CtrlSelectStartEvent;
            CtrlSelectEndEvent += T0TSTradeWindow_CtrlSelectEndEvent;


            VM.SymbolChanged += VM_SymbolChanged;
            VM.TradeSideChanged += VM_TradeSideChanged;

            // The next statement clones the global items in TradeWindow scope and keeps only those
            // not found in the global ConfigItems. PreviewKeyDown searches this local set first
            // and only then falls back to the enabled global items.
            FuncMng = new T0TSHotKeyFunctionMng();
            //deep copy and then add
            T0TSHotKeyFunctionMng.GetGlobal().Clone(T0TSHotKeyFunctionScope.TradeWindow).Where(p => !T0TSHotKeyFunctionMng.GetGlobal().ConfigItems.Contains(p)).ToList().ForEach(x => FuncMng.Add(x));

            Handler.BuyEvent += Handler_BuyEvent;
            Handler.SellEvent += Handler_SellEvent;
            Handler.RzmrEvent += Handler_RzmrEvent;
            Handler.RqmcEvent += Handler_RqmcEvent;
            Handler.MqhqEvent += Handler_MqhqEvent;
            Handler.MqhkEvent += Handler_MqhkEvent;
            Handler.AmountDownEvent += Handler_AmountDownEvent;
            Handler.AmountUpEvent += Handler_AmountUpEvent;
            Handler.PriceDownEvent += Handler_PriceDownEvent;
            Handler.PriceUpEvent += Handler_PriceUpEvent;
            Handler.CancelLastInCurrentWindow += Handler_CancelLastInCurrentWindow;
            Handler.PriceLimitEvent += Handler_PriceLimitEvent;
            Handler.FullPositionEvent += Handler_FullPositionEvent;
            Handler.HalfPositionEvent += Handler_HalfPositionEvent;
            Handler.ProportionalPositionsEvent += Handler_ProportionalPositionsEvent;
            Handler.BuyingEvent += Handler_BuyingEvent;
            Handler.SellingEvent += Handler_SellingEvent;
            Handler.InputSymbolEvent += Handler_InputSymbolEvent;
            Handler.InputPriceEvent += Handler_InputPriceEvent;
            Handler.InputQuantityEvent += Handler_InputQuantityEvent;

            // PreviewKeyDown is a tunnelling event, so the window sees keys such as Enter before
            // the child input controls do.
            PreviewKeyDown += T0TSTradeWindow_PreviewKeyDown;

            // At load, the title is only replaced when a name is found; VM_SymbolChanged later
            // sets it without that check.
            var name = WHelper.GetCommodityName(VM.Order.Symbol);
            if (!string.IsNullOrEmpty(name))
                Title = name;

            CommonAttachProperty.SetHeightByMarketQuotations(this, Helpers.SystemConfig.T0TSHotKeyParam.IsShowMarketQuotations);
        }

        private void Handler_SellingEvent(T0TSHotKeyFunction obj)
        {
            try
            {
                // Info slot 0 holds a 1-based book level, while book items use a 0-based Index, so
                // level 1 selects the item with Index 0 on the ask side. If the level is missing
                // from the book, nothing happens.
                var sellingLevel = obj.Info.GetInt(0);

                var item = VM.BBViewModel?.AskBookItems?.FirstOrDefault(p => p.Index == sellingLevel - 1);
                if (item != null)
                {
                    VM.BBItemClickCommand.Execute(item);
                }
            }
            catch (Exception ex)
            {
                WHelper.Log(Const.LogLevel.Error, "{0}", ex.Message);
            }
        }

        private void Handler_BuyingEvent(T0TSHotKeyFunction obj)
        {
            try
            {
                var buyingLevel = obj.Info.GetInt(0);

                // Same level mapping as the selling handler, but applied to the bid side of the
                // book.
                var item = VM.BBViewModel?.BidBookItems?.FirstOrDefault(p => p.Index == buyingLevel - 1);
                if (item != null)
                {
                    VM.BBItemClickCommand.Execute(item);
                }
            }
            catch (Exception ex)
            {
                WHelper.Log(Const.LogLevel.Error, "{0}", ex.Message);
            }
        }

        private void Handler_ProportionalPositionsEvent(T0TSHotKeyFunction obj)
        {
            try
            {
                // Math.Abs makes a short net position give a positive quantity. For example, a
                // position of -1000 with a ratio of 0.3 and a lot of 100 gives 300, and 1050 × 0.3
                // = 315 rounds down to 300.
                var volume = VM.Position?.NetFilledQty;

                if (volume != null && !double.IsNaN((double)volume))
                {
                    VM.AmountValue = RoundLotSize(Math.Abs((double)volume) * Helpers.SystemConfig.T0TSHotKeyParam.PositionRatio);
                }
            }
            catch (Exception ex)
            {
                WHelper.Log(Const.LogLevel.Error, "{0}", ex.Message);
            }
        }

        private void Handler_HalfPositionEvent(T0TSHotKeyFunction obj)
        {
            try
            {
                var volume = VM.Position?.NetFilledQty;

                if (volume != null && !double.IsNaN((double)volume))
                {
                    // Half the absolute net position, rounded down to the lot: 1500 / 2 = 750
                    // becomes 700 with a lot of 100.
                    VM.AmountValue = RoundLotSize(Math.Abs((double)volume) / 2);
                }
            }
            catch (Exception ex)
            {
                WHelper.Log(Const.LogLevel.Error, "{0}", ex.Message);
            }
        }

        private void Handler_FullPositionEvent(T0TSHotKeyFunction obj)
        {
            try
            {
                var volume = VM.Position?.NetFilledQty;

                if (volume != null && !double.IsNaN((double)volume))
                {
                    VM.AmountValue = RoundLotSize(Math.Abs((double)volume));
                }

            }
            catch (Exception ex)
            {
                WHelper.Log(Const.LogLevel.Error, "{0}", ex.Message);
            }
        }

        /// <summary>
        /// Truncates toward zero to a whole number of lots, using the lot size for the current
        /// symbol and account type. For example, 750 with a lot of 100 gives (int)7.5 = 7, so 700.
        /// </summary>
        private double RoundLotSize(double v)
        {
            var lotSize = CATSBizBase.GetCommodityLotSize(VM.Order.Symbol, VM.Order.AcctType);
            return (int)(v / lotSize) * lotSize;
        }

        private void Handler_PriceLimitEvent(T0TSHotKeyFunction obj)
        {
            try
            {
                // The price is only copied when the market-data value exists and is not NaN, so a
                // missing quote leaves the order price unchanged.
                var price = VM.MarketData?.ZTJ?.Value;

                if (price != null && !double.IsNaN((double)price))
                {
                    VM.Order.PriceValue = (double)price;
                }
            }
            catch (Exception ex)
            {
                WHelper.Log(Const.LogLevel.Error, "{0}", ex.Message);
            }
        }

        private void Handler_InputSymbolEvent(T0TSHotKeyFunction obj)
        {
            _symbol?.Focus();
        }

        private void Handler_InputPriceEvent(T0TSHotKeyFunction obj)
        {
            _price?.SetFocus();
        }

        private void Handler_InputQuantityEvent(T0TSHotKeyFunction obj)
        {
            _amount?.SetFocus();
        }

        /// <summary>
        /// When the window is activated (for example by Ctrl-select), focus goes to the symbol box
        /// unless it already sits somewhere inside it.
        /// </summary>
        private void T0TSTradeWindow_Activated(object sender, EventArgs e)
        {
            if (!_symbol.IsKeyboardFocusWithin)
                _symbol.Focus();
        }

        /// <summary>
        /// The start event may come in on a thread other than the window's own. Because the
        /// dependency property must be set on its owning thread, the set is posted through the
        /// Dispatcher when CheckAccess fails.
        /// </summary>
        private void T0TSTradeWindow_CtrlSelectStartEvent(object sender, EventArgs e)
        {
            if (!CheckAccess())
                Dispatcher.BeginInvoke(() =>
                {
                    IsCtrlSelecting = true;
                });
            else
                IsCtrlSelecting = true;
        }

        /// <summary>
        /// Every open window receives this event and clears its flag, but only the window whose
        /// WindowIndex equals SelectedNum calls Activate.
        /// </summary>
        private void T0TSTradeWindow_CtrlSelectEndEvent(object sender, CtrlSelectEndEventArgs e)
        {
            if (!CheckAccess())
                Dispatcher.BeginInvoke(() =>
                {
                    IsCtrlSelecting = false;
                    if (WindowIndex == e.SelectedNum)
                    {
                        Activate();
                    }
                });
            else
            {
                IsCtrlSelecting = false;
                if (WindowIndex == e.SelectedNum)
                {
                    Activate();
                }
            }
        }

        /// <summary>
        /// The static events are detached first so the closed window is no longer called. The
        /// remaining windows are then renumbered from 1 in list order: closing window 2 of 3 turns
        /// the old window 3 into 2.
        /// </summary>
        private void T0TSTradeWindow_Closed(object sender, EventArgs e)
        {
            FocusEvent -= T0TSTradeWindow_FocusEvent;
            CtrlSelectStartEvent -= T0TSTradeWindow_CtrlSelectStartEvent;
            CtrlSelectEndEvent -= T0TSTradeWindow_CtrlSelectEndEvent;
            TradeWindows.Remove(this);
            TradeWindows.ToList().ForEach(x => x.WindowIndex = TradeWindows.IndexOf(x) + 1);

            VM.Dispose();
        }

        /// <summary>
        /// This runs in every window for every focus change anywhere, and each window only
        /// recomputes its own title bar.
        /// </summary>
        private void T0TSTradeWindow_FocusEvent(object sender, KeyboardFocusChangedEventArgs e)
        {
            if (!CheckAccess())
            {
                Dispatcher.BeginInvoke(() =>
                {
                    UpdateWindowTitleBarBackground();
                });
            }
            else
            {
                UpdateWindowTitleBarBackground();
            }
        }

        private void VM_TradeSideChanged(object sender, EventArgs e)
        {
            UpdateWindowTitleBarBackground();
        }

        /// <summary>
        /// The default title-bar brush is used when no side is set or when focus is outside this
        /// window. Otherwise the buy or sell brush is chosen, so only the focused window shows its
        /// side colour.
        /// </summary>
        private void UpdateWindowTitleBarBackground()
        {
            if (string.IsNullOrEmpty(VM.ShowingTradeSide) || !IsKeyboardFocusWithin)
            {
                ExtensionWindowProperty.SetTitleBarBackground(this, (Application.Current.Resources["_titlebarbgbrush"] as Brush)!);
            }
            else
            {
                ExtensionWindowProperty.SetTitleBarBackground(this, (WHelper.IsBuyTradeSide(VM.ShowingTradeSide) ? Application.Current.Resources["_buybtnbgbrush"] : Application.Current.Resources["_sellbtnbgbrush"]) as Brush);
            }
        }

        private void VM_SymbolChanged(object sender, EventArgs e)
        {
            Title = WHelper.GetCommodityName(VM.Order.Symbol);
        }

        private void Handler_PriceUpEvent(T0TSHotKeyFunction func)
        {
            if (func == null) return;

            // Info slot 0 is only the starting price used when the order price is still NaN; later
            // presses step by the symbol tick. For example, 10.00 is set first, and the next press
            // with a tick of 0.01 gives 10.01. If the configured value is NaN, the press does
            // nothing at all.
            var price = func.Info.GetDouble(0);


            if (!double.IsNaN(price))
            {
                if (double.IsNaN(VM.Order.PriceValue))
                {
                    VM.Order.PriceValue = price;
                }
                else
                {
                    VM.Order.PriceValue += VM.Order.CurrentSymbolTickSize;
                }
            }
        }

        private void Handler_PriceDownEvent(T0TSHotKeyFunction func)
        {
            if (func == null) return;

            var price = func.Info.GetDouble(0);

            if (!double.IsNaN(price))
            {
                if (double.IsNaN(VM.Order.PriceValue))
                {
                    // The first Down press on an empty price sets the configured price.
                    VM.Order.PriceValue = price;
                }
                else
                {
                    VM.Order.PriceValue -= VM.Order.CurrentSymbolTickSize;
                }
            }
        }

        private void Handler_AmountUpEvent(T0TSHotKeyFunction func)
        {
            if (func == null) return;

            // The step is the lot size from the hotkey settings, not the per-symbol lot used by
            // RoundLotSize.
            var lotSize = Helpers.SystemConfig.T0TSHotKeyParam.LotSize;

            if (double.IsNaN(VM.AmountValue))
            {
                VM.AmountValue = lotSize;
            }
            else
            {
                VM.AmountValue += lotSize;
            }
        }

        private void Handler_AmountDownEvent(T0TSHotKeyFunction func)
        {
            if (func == null) return;

            var lotSize = Helpers.SystemConfig.T0TSHotKeyParam.LotSize;

            if (double.IsNaN(VM.AmountValue))
            {
                // As with price, the first Down press on an empty quantity sets the lot size
                // rather than leaving NaN.
                VM.AmountValue = lotSize;
            }
            else
            {
                VM.AmountValue -= lotSize;
            }
        }

        private void Handler_BuyEvent(T0TSHotKeyFunction func)
        {
            // ShowingTradeSide is the value passed to SubmitOrderCommand on Enter and the one that
            // picks the title-bar colour.
            VM.ShowingTradeSide = "1";
        }

        private void Handler_SellEvent(T0TSHotKeyFunction func)
        {
            VM.ShowingTradeSide = "2";
        }

        /// <summary>
        /// Sides A to D are only set for credit accounts; for any other account a localized
        /// reminder is shown and the side is left as it was.
        /// </summary>
        private void Handler_RzmrEvent(T0TSHotKeyFunction obj)
        {
            if (CATSBizBase.IsCreditAcct(VM.Order.AcctType))
                VM.ShowingTradeSide = "A";
            else
                WPFMessageBox.Show(ResourcesHelper.GetResource("Res_ItIsNotCreditAccountAndCannotConductFinancingPurchaseTransaction", null), ResourcesHelper.GetResource("Res_Remind", null), true);
        }

        private void Handler_RqmcEvent(T0TSHotKeyFunction obj)
        {
            if (CATSBizBase.IsCreditAcct(VM.Order.AcctType))
                VM.ShowingTradeSide = "B";
            else
                WPFMessageBox.Show(ResourcesHelper.GetResource("Res_ItIsNotCreditAccountAndCannotSellSecurities", null), ResourcesHelper.GetResource("Res_Remind", null), true);

        }

        private void Handler_MqhqEvent(T0TSHotKeyFunction obj)
        {
            if (CATSBizBase.IsCreditAcct(VM.Order.AcctType))
                VM.ShowingTradeSide = "C";
            else
                WPFMessageBox.Show(ResourcesHelper.GetResource("Res_ItIsNotCreditAccountAndCanNotBuyOrReturnSecurities", null), ResourcesHelper.GetResource("Res_Remind", null), true);

        }

        private void Handler_MqhkEvent(T0TSHotKeyFunction obj)
        {
            if (CATSBizBase.IsCreditAcct(VM.Order.AcctType))
                VM.ShowingTradeSide = "D";
            else
                WPFMessageBox.Show(ResourcesHelper.GetResource("Res_NonCreditAccountCannotCarryOutTheRepaymentTransactionOfSelling", null), ResourcesHelper.GetResource("Res_Remind", null), true);
        }

        private void Handler_CancelLastInCurrentWindow(T0TSHotKeyFunction obj)
        {
            // The order view model is cast with as, so CancelLast receives null if the order is
            // not a T0TSOrderViewModel.
            T0TSOrderUpdateMng.GetInstance().CancelLast(VM.Order.AcctType, VM.Order.Account, VM.Order.Symbol, VM.Order as T0TSOrderViewModel);
        }

        /// <summary>
        /// Keys are ignored while the symbol dropdown is open, so that Enter and the arrow keys act
        /// on the dropdown. Enter submits with the current trade side and stops there; any other
        /// key is matched as key plus modifiers, first against the local hotkeys and then against
        /// the enabled global ones, and a match is marked handled.
        /// </summary>
        private void T0TSTradeWindow_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (_symbol.IsPopupOpen)
                return;

            if (IsEnterSubmit && e.Key == Key.Enter)
            {
                VM.Order.SubmitOrderCommand.Execute(VM.ShowingTradeSide);
                e.Handled = true;
                return;
            }

            var hotkey = new HotKey(e.Key, Keyboard.Modifiers);

            var func = FuncMng.Find(hotkey) ?? T0TSHotKeyFunctionMng.GetGlobal().ConfigItems.Where(p => p.HotKey.Enabled).FirstOrDefault(p => hotkey.Equals(p.HotKey));
            if (func != null)
            {
                Handler.HandleFunc(func);
                e.Handled = true;
            }

        }
        #endregion

    }

    /// <summary>
    /// A serializable record of a trade window's symbol, account type, account and trade side,
    /// built on the base window record.
    /// </summary>
    [Serializable]
    class T0TSTradeWindowSerialize : T0TSWindowSerialize
    {
        /// <summary>
        /// Every field starts as an empty string rather than null.
        /// </summary>
        public string Symbol = string.Empty;
        public string AcctType = string.Empty;
        public string Acct = string.Empty;
        public string TradeSide = string.Empty;
    }
}
