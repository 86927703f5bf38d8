/*
 * Shared logic for the Fjy order-entry widgets. The order is kept in step with the assigned
 * account info: the account and account type are copied into the order, and symbol changes are
 * passed back as CurrentSymbol. Before each submission the subclass's GetOrderParam result is
 * written into Order.OrderParam. Two frequently-used lists, one of quantities and one of amounts,
 * are rebuilt in place and each ends with a sentinel entry whose selection opens a modal settings
 * dialog; updates registered through FrequentCountSettingViewModel.RegisterUpdate rebuild the
 * matching list. Prompts shown through ShowPropmtMsg clear after 30 seconds.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Data;
using System.Windows.Threading;
using WCATSWPF.Common;
using WCATSWPF.Helper;
using PaaSLib;

namespace WCATSWPF.ViewModel.Trade.Fjy
{
    /// <summary>
    /// FjyTradeWidgetViewModel
    /// </summary>
    public class FjyTradeWidgetViewModel : FjyTradeWidgetBaseViewModel
    {
        /// <summary>
        /// _Market
        /// </summary>
        private string _Market;

        /// <summary>
        /// _IsNotSupportMarket
        /// </summary>
        private bool _IsNotSupportMarket = false;

        /// <summary>
        /// _MarketData
        /// </summary>
        private CommonMDViewModel _MarketData;

        /// <summary>
        /// _AmountValue
        /// </summary>
        private double _AmountValue = double.NaN;

        /// <summary>
        /// _FrequentlyUsedCountList
        /// </summary>
        private ObservableCollection<FrequentlyUsedCountItem> _FrequentlyUsedCountList = new ObservableCollection<FrequentlyUsedCountItem>();

        /// <summary>
        /// _FrequentlyUsedAmountList
        /// </summary>
        private ObservableCollection<FrequentlyUsedCountItem> _FrequentlyUsedAmountList = new ObservableCollection<FrequentlyUsedCountItem>();

        /// <summary>
        /// Market
        /// </summary>
        public string Market
        {
            get => _Market; set
            {
                if (_Market != value)
                {
                    _Market = value;
                    OnPropertyChanged("Market");
                }
            }
        }

        /// <summary>
        /// IsNotSupportMarket
        /// </summary>
        public bool IsNotSupportMarket
        {
            get => _IsNotSupportMarket; set
            {
                if (_IsNotSupportMarket != value)
                {
                    _IsNotSupportMarket = value;
                    OnPropertyChanged("IsNotSupportMarket");
                }
            }
        }

        /// <summary>
        /// MarketData
        /// </summary>
        public CommonMDViewModel MarketData
        {
            get => _MarketData; private set
            {
                if (_MarketData != value)
                {
                    _MarketData = value;
                    OnPropertyChanged("MarketData");
                }
            }
        }

        /// <summary>
        /// AmountValue
        /// </summary>
        /// <value></value>
        public double AmountValue
        {
            get => _AmountValue; set
            {
                // The field starts at NaN. Because NaN never equals itself, assigning NaN when the
                // value is already NaN still passes this check, raises a notification and copies
                // NaN to the order again.
                if (_AmountValue != value)
                {
                    _AmountValue = value;
                    OnPropertyChanged("AmountValue");

                    // The value, NaN included, ends up in Order.AmountValue in both money-amount
                    // and quantity mode, so the order mirrors this property after every change.
                    if (Order.IsMoneyAmount)
                    {
                        if (!double.IsNaN(_AmountValue))
                        {
                            Order.AmountValue = _AmountValue;
                        }
                        else
                        {
                            Order.AmountValue = _AmountValue;
                        }
                    }
                    else
                    {
                        Order.AmountValue = _AmountValue;
                    }
                }
            }
        }

        /// <summary>
        /// FrequentlyUsedCountList
        /// </summary>
        public ObservableCollection<FrequentlyUsedCountItem> FrequentlyUsedCountList
        {
            get => _FrequentlyUsedCountList;
        }

        /// <summary>
        /// FrequentlyUsedAmountList
        /// </summary>
        public ObservableCollection<FrequentlyUsedCountItem> FrequentlyUsedAmountList
        {
            get => _FrequentlyUsedAmountList;
        }

        /// <summary>
        /// _SettingCountText
        /// </summary>
        private static string _SettingCountText
        {
            // This resource key is both the sentinel's Item1 in FrequentlyUsedCountList and the
            // settings dialog Title; the CurrentChanged handler recognises the sentinel by
            // comparing Item1 with this string.
            get { return "Res_SetCommonQuantity"; }
        }

        /// <summary>
        /// _SettingAmountText
        /// </summary>
        private static string _SettingAmountText
        {
            // Plays the same sentinel and Title role for the amount list.
            get { return "Res_SetCommonAmount"; }
        }

        /// <summary>
        /// _Order
        /// </summary>
        private FjySingleOrderViewModel _Order;

        /// <summary>
        /// Order
        /// </summary>
        public override FjyOrderViewModel Order
        {
            get
            {
                // Creates a FjySingleOrderViewModel on first access; subclasses that override
                // Order never use this field.
                if (_Order == null)
                {
                    _Order = new FjySingleOrderViewModel();
                }

                return _Order;
            }
        }

        /// <summary>
        /// _AccountComprehensiveInfo
        /// </summary>
        private AccountComprehensiveInfoViewModel _AccountComprehensiveInfo;

        /// <summary>
        /// AccountComprehensiveInfo
        /// </summary>
        /// <value></value>
        public AccountComprehensiveInfoViewModel AccountComprehensiveInfo
        {
            get => _AccountComprehensiveInfo;
            set
            {
                if (_AccountComprehensiveInfo != value)
                {
                    // Handlers are detached from the old object before the swap and attached to
                    // the new one, so the widget listens to at most one account info and a
                    // replaced one no longer updates this order.
                    if (_AccountComprehensiveInfo != null)
                    {
                        _AccountComprehensiveInfo.AccountChanged -= _AccountComprehensiveInfo_AccountChanged;
                        _AccountComprehensiveInfo.PropertyChanged -= _AccountComprehensiveInfo_PropertyChanged;
                    }

                    _AccountComprehensiveInfo = value;
                    OnPropertyChanged("AccountComprehensiveInfo");

                    if (_AccountComprehensiveInfo != null)
                    {
                        _AccountComprehensiveInfo.AccountChanged += _AccountComprehensiveInfo_AccountChanged;
                        _AccountComprehensiveInfo.PropertyChanged += _AccountComprehensiveInfo_PropertyChanged;
                    }

                    // The order's account fields are refreshed right away instead of waiting for
                    // the next AccountChanged.
                    UpdateOrderAccountInfo();
                }
            }
        }

        /// <summary>
        /// 当账户可用余额发生变化后，可以完成对当前可卖数量的设置
        /// </summary>
        protected virtual void OnCurrentAccountEnabledBalanceChanged()
        {

        }

        /// <summary>
        /// 账户属性变化处理
        /// </summary>
        private void _AccountComprehensiveInfo_PropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            // A change to any of the three enabled-balance properties (default, HK or USD)
            // triggers the same virtual hook; other property changes are ignored.
            if (e.PropertyName == nameof(AccountComprehensiveInfo.CurrentAccountEnabledBalance) ||
                e.PropertyName == nameof(AccountComprehensiveInfo.CurrentAccountHKEnabledBalance) ||
                e.PropertyName == nameof(AccountComprehensiveInfo.CurrentAccountUSDEnabledBalance))
            {
                OnCurrentAccountEnabledBalanceChanged();
            }
        }

        /// <summary>
        /// 更新委托账户信息
        /// </summary>
        private void UpdateOrderAccountInfo()
        {
            // With no current account, the order's Account and AcctType become empty strings
            // instead of keeping the previous account's values.
            if (AccountComprehensiveInfo.CurrentAccount != null)
            {
                Order.Account = AccountComprehensiveInfo.CurrentAccount.Account;
                Order.AcctType = AccountComprehensiveInfo.CurrentAccount.AcctType;
            }
            else
            {
                Order.Account = String.Empty;
                Order.AcctType = String.Empty;
            }
        }

        /// <summary>
        /// 账户情况发生变化事件
        /// </summary>
        public event EventHandler AccountChangedEvent;
        /// <summary>
        /// 账户变化处理
        /// </summary>
        private void _AccountComprehensiveInfo_AccountChanged(object? sender, EventArgs e)
        {
            // The order's account fields are updated before AccountChangedEvent fires, so
            // subscribers already see the new account on the order.
            UpdateOrderAccountInfo();

            AccountChangedEvent?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// 交易按键上的过滤数字
        /// </summary>
        private string _TradeButtonShowFilterText = "0";

        /// <summary>
        /// 交易按键上的过滤数字, 0表示不过滤
        /// </summary>
        public string TradeButtonShowFilterText
        {
            get => _TradeButtonShowFilterText; set
            {
                if (_TradeButtonShowFilterText != value)
                {
                    _TradeButtonShowFilterText = value;
                    OnPropertyChanged("TradeButtonShowFilterText");
                }
            }
        }

        /// <summary>
        /// 提示消息，几秒后会消失
        /// </summary>
        private string _PromptText = string.Empty;

        /// <summary>
        /// 提示消息，几秒后会消失
        /// </summary>
        public string PromptText
        {
            get => _PromptText; set
            {
                if (_PromptText != value)
                {
                    _PromptText = value;
                    OnPropertyChanged("PromptText");
                }
            }
        }

        /// <summary>
        /// _PromptTimer
        /// </summary>
        private DispatcherTimer _PromptTimer = null;

        /// <summary>
        /// 显示一条提示消息，指定秒数后消失
        /// </summary>
        /// <param name="promptText"></param>
        private void PropmtForSeconds(string promptText)
        {
            // The text is assigned even when it is null or empty, which clears any prompt at once
            // and leaves the timer untouched.
            PromptText = promptText;
            if (!string.IsNullOrEmpty(promptText))
            {
                if (_PromptTimer == null)
                {
                    // The timer is created and started on the first non-empty prompt. Each Tick
                    // clears the text and disables the timer, so it fires once per enable; a
                    // prompt shown now is cleared about 30 seconds later.
                    _PromptTimer = new DispatcherTimer();
                    _PromptTimer.Interval = TimeSpan.FromSeconds(30.0);
                    _PromptTimer.Tick += (object sender, EventArgs arg) =>
                    {
                        PromptText = string.Empty;
                        _PromptTimer.IsEnabled = false;
                    };
                    _PromptTimer.Start();
                }
                else
                {
                    // Later prompts reuse the existing timer by enabling it again.
                    _PromptTimer.IsEnabled = true;
                }
            }
        }

        /// <summary>
        /// Protected entry point through which subclasses show a prompt that clears itself.
        /// </summary>
        protected void ShowPropmtMsg(string msg)
        {
            PropmtForSeconds(msg);
        }

         /// <summary>
        /// _FrequentCountUpdateHandler
        /// </summary>
        private EventHandler _FrequentCountUpdateHandler;
        
        /// <summary>
        /// 创建FjyTradeWidgetViewModel类的实例
        /// </summary>
        public FjyTradeWidgetViewModel()
        {

            // Both lists are filled before their default views are configured below.
            UpdateFrequentlyUsedCountList();
            UpdateFrequentlyUsedAmountList();

            // 在构造阶段将当前选中项目设置为空
            CollectionViewSource.GetDefaultView(FrequentlyUsedCountList).MoveCurrentToPosition(-1);
            CollectionViewSource.GetDefaultView(FrequentlyUsedAmountList).MoveCurrentToPosition(-1);

            // The handlers are attached to the default views of the same collection instances that
            // the update methods refill in place, so they stay valid after every rebuild. Starting
            // with no current item lets the first selection, including the sentinel, raise
            // CurrentChanged.
            CollectionViewSource.GetDefaultView(FrequentlyUsedCountList).CurrentChanged += (o, e) =>
            {
                var item = (o as ICollectionView).CurrentItem as FrequentlyUsedCountItem;
                if (item != null && item.Item1 == _SettingCountText)
                {
                    // Uses the virtual factory, so a subclass that overrides CreateFrequentCountVM
                    // gets its own view model here and also as the source of the count list.
                    FrequentCountViewModel vm = CreateFrequentCountVM();

                    // The modal dialog is owned by the main window and centred on it. Its width is
                    // 220 when LocalizationHelper reports IsZh and 280 otherwise, and its height
                    // is 250.
                    DefaultWindow window = new DefaultWindow() { Title = _SettingCountText, ShowInTaskbar = false, ResizeMode = ResizeMode.NoResize, WindowStartupLocation = WindowStartupLocation.CenterOwner, Owner = App.Current.MainWindow, Content = vm, Width = LocalizationHelper.Singleton.IsZh ? 220 : 280, Height = 250 };
                    vm.RequestClose += (object a, EventArgs b) =>
                        {
                            window.Close();
                            return;
                        };
                    // ShowDialog blocks until the view model raises RequestClose, whose handler
                    // closes the window.
                    window.ShowDialog();
                }
            };

            CollectionViewSource.GetDefaultView(FrequentlyUsedAmountList).CurrentChanged += (o, e) =>
            {
                var item = (o as ICollectionView).CurrentItem as FrequentlyUsedCountItem;
                if (item != null && item.Item1 == _SettingAmountText)
                {
                    // The amount dialog always uses a plain FrequentAmountViewModel; unlike the
                    // count list, it has no overridable factory.
                    FrequentAmountViewModel vm = new FrequentAmountViewModel();

                    DefaultWindow window = new DefaultWindow() { Title = _SettingAmountText, ShowInTaskbar = false, ResizeMode = ResizeMode.NoResize, WindowStartupLocation = WindowStartupLocation.CenterOwner, Owner = App.Current.MainWindow, Content = vm, Width = LocalizationHelper.Singleton.IsZh ? 220 : 280, Height = 250 };
                    vm.RequestClose += (object a, EventArgs b) =>
                    {
                        window.Close();
                        return;
                    };
                    window.ShowDialog();
                }
            };

            // Stored in a field, which gives the registration a stable delegate instance.
            _FrequentCountUpdateHandler = new EventHandler(FrequentCountUpdateHandler);
            FrequentCountSettingViewModel.RegisterUpdate(_FrequentCountUpdateHandler);

            // Order resolves to the subclass override here. The shown subclasses create their
            // order in a field initializer, which C# runs before this base constructor, so these
            // subscriptions attach to the order the subclass actually uses.
            Order.SymbolChanged += Order_SymbolChanged;
            Order.PrevSubmitOrderEvent += Order_PrevSubmitOrderEvent;
        }

        /// <summary>
        /// 获取委托参数
        /// </summary>
        /// <param name="order"></param>
        /// <returns></returns>
        protected virtual string GetOrderParam(OrderViewModel order)
        {
            // The base widget adds no parameter; subclasses return their own fixed tag.
            return string.Empty;
        }

        /// <summary>
        /// 提交委托之前的事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Order_PrevSubmitOrderEvent(object? sender, EventArgs e)
        {
            // OrderParam is recomputed right before every submission, so it always carries the
            // current override's value.
            Order.OrderParam = GetOrderParam(Order);
        }

        /// <summary>
        /// 委托代码变化处理
        /// </summary>
        private void Order_SymbolChanged(object? sender, EventArgs e)
        {
            if (AccountComprehensiveInfo != null)
            {
                // Keeps the account info's CurrentSymbol equal to the order symbol; this is
                // skipped while no account info is assigned.
                AccountComprehensiveInfo.CurrentSymbol = Order.Symbol;
            }
        }

         /// <summary>
        /// 常用数量或金额更新处理
        /// </summary>
        private void FrequentCountUpdateHandler(object sender, EventArgs arg)
        {
            // The sender type picks the list: count view models, including subclasses from
            // CreateFrequentCountVM, refresh the count list, amount view models refresh the amount
            // list, and any other sender is ignored.
            if (sender is FrequentCountViewModel)
            {
                UpdateFrequentlyUsedCountList();
            }
            else if (sender is FrequentAmountViewModel)
            {
                UpdateFrequentlyUsedAmountList();
            }
        }
        
        /// <summary>
        /// 创建频繁使用量视图模型
        /// </summary>
        /// <returns></returns>
        protected virtual FrequentCountViewModel CreateFrequentCountVM()
        {
            return new FrequentCountViewModel();
        }

        /// <summary>
        /// 更新常用金额列表中的数据
        /// </summary>
        private void UpdateFrequentlyUsedAmountList()
        {
            // Clearing and refilling keeps the collection instance that the view and the
            // CurrentChanged handler use. A fresh FrequentAmountViewModel supplies the current
            // items and the sentinel goes last, so stored amounts A and B give [A, B, sentinel].
            _FrequentlyUsedAmountList.Clear();

            var vm = new FrequentAmountViewModel();
            foreach (var item in vm.Items)
            {
                _FrequentlyUsedAmountList.Add(item);
            }

            _FrequentlyUsedAmountList.Add(new FrequentlyUsedCountItem(_SettingAmountText, ""));
        }
        
        /// <summary>
        /// 更新频繁使用的计数列表中的数据
        /// </summary>
        private void UpdateFrequentlyUsedCountList()
        {
            _FrequentlyUsedCountList.Clear();

            var vm = this.CreateFrequentCountVM();
            foreach (var item in vm.Items)
            {
                _FrequentlyUsedCountList.Add(item);
            }

            // The settings sentinel, with an empty Item2, is appended after the stored quantities,
            // so it is always the last entry.
            this._FrequentlyUsedCountList.Add(new FrequentlyUsedCountItem(_SettingCountText, ""));
        }

    }
}
