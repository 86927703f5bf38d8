/*
 * A stock limit-price trade widget for T0 trading that keeps two bound quantities, T0EnableBuyQty
 * and T0EnableSellQty, computed from a copy of the current account's position in the order's
 * symbol. The quantities are recomputed when the order's symbol changes, when the account changes,
 * and on each tick of a one-second DispatcherTimer that runs while the view is loaded. On first
 * load, keyboard and mouse handlers are attached to the root element. The focus handlers paint the
 * root Grid yellow when it holds focus itself and black otherwise. The order is a T0OrderViewModel
 * that is created lazily.
 */
using System;
using System.Windows;
using System.Windows.Input;
using CATSBizManager_CSharp;
using MessageBoxUtils;
using WCATSWPF.CATSAdapter;
using WCATSWPF.DataModel;
using WCATSWPF.ViewModel.Trade.ClientTrade;
using WCATSWPF.Helper;
using WCATSWPF.Common;
using Brush = System.Windows.Media.Brush;
using Brushes = System.Windows.Media.Brushes;
using MouseEventHandler = System.Windows.Input.MouseEventHandler;
using BrushConverter = System.Windows.Media.BrushConverter;
using KeyEventHandler = System.Windows.Input.KeyEventHandler;

namespace WCATSWPF.ViewModel.Trade.T0
{
    public class T0TradeWidget : StockLimitPriceTradeWidgetViewModel
    {
        private ICommand _TestCommand;
        /// <summary>
        /// Built on first read, and the same RelayCommand is returned afterwards; executing it only
        /// shows a "test" message box.
        /// </summary>
        public ICommand TestCommand
        {
            get
            {
                if (_TestCommand == null)
                {
                    _TestCommand = new RelayCommand(param =>
                    {
                        MessageBoxUtils.WPFMessageBox.Show("test", true);
                    });
                }
                return _TestCommand;
            }
        }

        private ICommand _MouseClickCommand;

        public ICommand MouseClickCommand
        {
            get
            {
                if (_MouseClickCommand == null)
                {
                    // The command parameter is expected to be the clicked element. Only an
                    // IInputElement is given keyboard focus, so any other parameter is ignored.
                    _MouseClickCommand = new RelayCommand(t =>
                    {
                        //点击Widget框中部分，让Widget获得焦点
                        if (t != null && t is IInputElement)
                        {
                            Keyboard.Focus((IInputElement)t);
                        }
                    });
                }
                return _MouseClickCommand;
            }
        }

        private UIElement Root { get; set; }

        /// <summary>
        /// The parameter is expected to be the root UIElement. If it is not one, Root is null and
        /// no handlers are attached.
        /// </summary>
        protected override void OnFirstLoad(object param)
        {
            var root = param as UIElement;
            Root = root;
            if (root != null)
            {
                Mouse.AddPreviewMouseDownHandler(root, MouseButtonEventHandler);
                Keyboard.AddKeyDownHandler(root, KeyEventHandler);
                // Got and lost focus share one handler, which decides the colour from the new
                // focus target.
                Keyboard.AddGotKeyboardFocusHandler(root, KeyboardFocusChangedEventHandler);
                Keyboard.AddLostKeyboardFocusHandler(root, KeyboardFocusChangedEventHandler);
            }
        }

        /// <summary>
        /// Every load (a view made again from its template too) restarts the timer and stops it
        /// when that view is unloaded.
        /// </summary>
        protected override void OnLoad(object param)
        {
            base.OnLoad(param);
            var element = param as FrameworkElement;
            if (element != null)
            {
                // Removing the handler before adding it keeps a single Unloaded subscription when
                // the same element is loaded more than once.
                element.Unloaded -= Root_Unloaded;
                element.Unloaded += Root_Unloaded;
            }
            _timer.Start();
        }

        private void Root_Unloaded(object sender, RoutedEventArgs e)
        {
            _timer.Stop();
        }

        private void KeyEventHandler(object sender, KeyEventArgs e)
        {
        }

        private void MouseButtonEventHandler(object sender, MouseButtonEventArgs e)
        {
        }

        /// <summary>
        /// The focus events bubble up to the root, so this also runs when a child control gets or
        /// loses focus. Because the colour depends on whether NewFocus is the root Grid itself,
        /// focus moving into a child TextBox paints the root black, and only focus on the Grid
        /// turns it yellow.
        /// </summary>
        private void KeyboardFocusChangedEventHandler(object sender, KeyboardFocusChangedEventArgs e)
        {
            var control = sender as System.Windows.Controls.Grid;
            if (e.NewFocus == control)
            {
                control.Background = new BrushConverter().ConvertFromString("Yellow") as Brush;
            }
            else
            {
                control.Background = new BrushConverter().ConvertFromString("Black") as Brush;
            }
        }

        private T0OrderViewModel _Order;
        /// <summary>
        /// The order is created on first access, and the constructor accesses it when it subscribes
        /// SymbolChanged.
        /// </summary>
        public override OrderViewModel Order
        {
            get
            {
                if (_Order == null)
                {
                    _Order = new T0OrderViewModel();
                }
                return _Order;
            }
        }

        private long _T0EnableBuyQty;
        public long T0EnableBuyQty
        {
            get { return _T0EnableBuyQty; }
            set
            {
                if (_T0EnableBuyQty != value)
                {
                    _T0EnableBuyQty = value;
                    OnPropertyChanged("T0EnableBuyQty");
                }
            }
        }
        private long _T0EnableSellQty;
        public long T0EnableSellQty
        {
            get { return _T0EnableSellQty; }
            set
            {
                if (_T0EnableSellQty != value)
                {
                    _T0EnableSellQty = value;
                    OnPropertyChanged("T0EnableSellQty");
                }
            }
        }

        /// <summary>
        /// A DispatcherTimer raises Tick on the dispatcher thread that created it, so
        /// UpdateT0EnableQty can set the bound properties directly.
        /// </summary>
        private System.Windows.Threading.DispatcherTimer _timer = new System.Windows.Threading.DispatcherTimer();
        public T0TradeWidget()
        {
            Order.SymbolChanged += Order_SymbolChanged;
            AccountChangedEvent += T0TradeWidget_AccountChangedEvent;
            _timer = new System.Windows.Threading.DispatcherTimer();
            // With a one-second interval, the position copy is fetched about once per second while
            // the timer runs.
            _timer.Interval = System.TimeSpan.FromSeconds(1);
            _timer.Tick += _timer_Tick;
            // The timer is stopped while the view is unloaded and restarted when it loads again.
            _timer.Start();
        }

        private void _timer_Tick(object sender, EventArgs e)
        {
            UpdateT0EnableQty();
        }

        private void Order_SymbolChanged(object sender, EventArgs e)
        {
            UpdateT0EnableQty();
        }

        private void T0TradeWidget_AccountChangedEvent(object sender, EventArgs e)
        {
            UpdateT0EnableQty();
        }



        /// <summary>
        /// Both quantities are set to 0 unless there is a current account, the order has a
        /// non-empty symbol and the position lookup succeeds. Each setter raises a change
        /// notification only when the value actually differs, so the one-second polling does not
        /// notify for unchanged numbers.
        /// </summary>
        private void UpdateT0EnableQty()
        {
            if (AccountComprehensiveInfo != null && AccountComprehensiveInfo.CurrentAccount != null && !string.IsNullOrEmpty(Order.Symbol))
            {
                CATSBizTradeAcctPosition catsPos;
                // This fetches a copy of the position for the account type, account and symbol.
                // The return value tells whether a position was found.
                bool bRet = CATSBizManager.GetInstance().GetCatsAcctManager().GetAcctPositonCopy(
                    AccountComprehensiveInfo.CurrentAccount.AcctType,
                    AccountComprehensiveInfo.CurrentAccount.Account,
                    Order.Symbol,
                    out catsPos);

                if (bRet)
                {
                    //长仓可卖品数量
                    T0EnableSellQty = catsPos.m_nBeginQty - catsPos.m_nRealSellQty;

                    //可开多数量
                    T0EnableBuyQty = catsPos.m_nBeginQty - catsPos.m_nRealSellQty - catsPos.m_nRealBuyQty;


                }
                else
                {
                    // The position lookup failed, so both quantities are zeroed instead of keeping
                    // the values from the previous symbol or account.
                    T0EnableBuyQty = 0;
                    T0EnableSellQty = 0;
                }
            }
            else
            {
                // There is no account info, no current account or an empty symbol.
                T0EnableBuyQty = 0;
                T0EnableSellQty = 0;
            }
        }



    }
}
