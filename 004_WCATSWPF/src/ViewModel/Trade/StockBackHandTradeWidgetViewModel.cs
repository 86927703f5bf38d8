/*
 * Places single orders and, after an order succeeds, may attach a BackHandTradeMonitor that
 * watches it. Monitors live in two static collections shared by every instance: a new monitor goes
 * to the running list if TryStartMonitor succeeds, otherwise to the waiting list, which each order
 * refresh from CATSOrderUpdateExAdapter retries. Done and cancel events, and parameter edits whose
 * UpdateMonitor returns false, take monitors off the running list. Each change of the running
 * count goes through a static wrapper to every instance's bindable RuningMonitorCount, while a
 * second wrapper makes instances reload their two check flags. The class also opens the parameter
 * dialog, the monitor window and the back-hand order list, and narrows price types per market.
 */
namespace WCATSWPF.ViewModel.Trade
{
    using MessageBoxUtils;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Windows;
    using System.Windows.Input;
    using WCATSWPF.CATSAdapter;
    using WCATSWPF.Common;
    using WCATSWPF.Helper;

    /// <summary>
    /// 自动反手撤单vm
    /// </summary>
    public class StockBackHandTradeWidgetViewModel : StockTradeWidgetViewModel
    {
        //类的构造函数执行时，静态变量的赋值在构造函数之前

        // 监控中的单子（订阅了成交回报，成交或者撤单的回报事件）
        private static ObservableCollection<BackHandTradeMonitor> _RuningMonitorList = new ObservableCollection<BackHandTradeMonitor>();
        // 等待监控中的单子（还没有订阅成交回报，成交或者撤单的回报事件）
        private static ObservableCollection<BackHandTradeMonitor> _WaitingMonitorList = new ObservableCollection<BackHandTradeMonitor>();

        private bool _IsBackHandSellCheck = false;

        private bool _IsBackHandBuyCheck = false;

        private SingleOrderViewModel _SingleOrder = new SingleOrderViewModel();

        private ICommand _SetParamCommand;

        private Window _MonitorWindow;

        private ICommand _ShowMonitorCommand;

        private ICommand _ShowBackHandOrdersCommand;

        private EventHandler _OrderUpdateHandler;

        /// <summary>
        /// Kept in a field so the delegate handed to the static wrapper stays reachable as long as
        /// this view model, whatever reference the wrapper keeps; the count handler and
        /// _OrderUpdateHandler are held the same way.
        /// </summary>
        private EventHandler _StaticMonitorParamChangeHandler;
        private static WeakReferenceEventWrapper _MonitorParamChangeEventWrapper = new WeakReferenceEventWrapper();

        private EventHandler _StaticMonitorCountHandler;
        private static WeakReferenceEventWrapper _MonitorCountEventWrapper = new WeakReferenceEventWrapper();
        /// <summary>
        /// Running-monitor count shared by all instances; assign it through
        /// StaticRuningMonitorCount, because writing this field directly notifies no widget.
        /// </summary>
        public static int _StaticRuningMonitorCount = 0;

        /// <summary>
        /// Per-instance copy of the shared count, so the view can bind to it and get
        /// PropertyChanged.
        /// </summary>
        public int _RuningMonitorCount = 0;

        /// <summary>
        /// Always returns the same SingleOrderViewModel, whose CorrType and OrderSuccessEvent are
        /// set up in the constructor.
        /// </summary>
        public override OrderViewModel Order
        {
            get
            {
                return _SingleOrder;
            }
        }

        /// <summary>
        /// When true, a successful order whose side WHelper.IsBuyTradeSide treats as buy gets a
        /// back-hand monitor.
        /// </summary>
        public bool IsBackHandSellCheck
        {
            get => _IsBackHandSellCheck;
            set
            {
                if (_IsBackHandSellCheck != value)
                {
                    _IsBackHandSellCheck = value;
                    this.OnPropertyChanged(nameof(IsBackHandSellCheck));
                }
            }
        }

        /// <summary>
        /// When true, a successful order that WHelper.IsBuyTradeSide does not treat as buy gets a
        /// back-hand monitor.
        /// </summary>
        public bool IsBackHandBuyCheck
        {
            get => _IsBackHandBuyCheck;
            set
            {
                if (_IsBackHandBuyCheck != value)
                {
                    _IsBackHandBuyCheck = value;
                    this.OnPropertyChanged(nameof(IsBackHandBuyCheck));
                }
            }
        }

        /// <summary>
        /// Created on first read and reused; each run builds a fresh BackHandTradeParamViewModel
        /// and shows it in a modal dialog owned by the main window.
        /// </summary>
        public ICommand SetParamCommand
        {
            get
            {
                if (_SetParamCommand == null)
                {
                    _SetParamCommand = new RelayCommand((param) =>
                    {
                        // 弹出窗口
                        BackHandTradeParamViewModel vm = new BackHandTradeParamViewModel();
                        vm.ParamChangedEvent += (sender, arg) =>
                        {
                            // The dialog's choices are copied into this instance first; other open
                            // widgets pick them up through the param-change wrapper raised below.
                            this.IsBackHandSellCheck = vm.IsBackHandSellCheck;
                            this.IsBackHandBuyCheck = vm.IsBackHandBuyCheck;

                            // 是否有监控更改受影响的单子
                            bool anyChanged = _RuningMonitorList.Count > 0;

                            // 要停止监控的单子（已经满足最小存活时长和没有成交量变化情况下的有效状态的的单子）
                            List<BackHandTradeMonitor> removeList = new List<BackHandTradeMonitor>();

                            // 参数更改，刷新在监控的单子
                            foreach (BackHandTradeMonitor item in _RuningMonitorList)
                            {
                                // UpdateMonitor returning false marks the monitor for removal; the
                                // removal waits until after the loop because changing an
                                // ObservableCollection while enumerating it throws
                                // InvalidOperationException.
                                if (!item.UpdateMonitor())
                                {
                                    // 如果不需要监控，将单子移除
                                    removeList.Add(item);
                                }
                            }

                            foreach (BackHandTradeMonitor item in removeList)
                            {
                                _RuningMonitorList.Remove(item);
                            }

                            // anyChanged was taken before the removals: with 3 running monitors of
                            // which one returns false, the count drops to 2 and the reminder still
                            // shows; with 0 running, no reminder appears.
                            Application.Current.Dispatcher.BeginInvoke(() =>
                            {
                                // Each instance registers StaticMonitoParamChangeHandler on this
                                // wrapper in its constructor, so other open widgets reload their
                                // check flags as well.
                                _MonitorParamChangeEventWrapper.DoHandler(null, new EventArgs());

                                StaticRuningMonitorCount = _RuningMonitorList.Count;

                                if (anyChanged)
                                {
                                    //您已成功修改反手交易参数, 请注意查看受修改参数影响的监控中委托.
                                    WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseCheckTheOrderMonitoringAffectedByParameterModificationIn"), ResourcesHelper.GetResource("Res_Remind"), true);
                                }
                            });
                        };

                        // Width depends on LocalizationHelper.Singleton.IsEn: 690 when true, 520
                        // otherwise.
                        Window window = new DefaultWindow
                        {
                            Title = ResourcesHelper.GetResource("Res_SettingBackhandTransactionParameters"),
                            ShowInTaskbar = false,
                            ResizeMode = ResizeMode.NoResize,
                            WindowStartupLocation = WindowStartupLocation.CenterOwner,
                            Owner = Application.Current.MainWindow,
                            Width = LocalizationHelper.Singleton.IsEn ? 690 : 520,
                            Height = 420,
                            Content = vm,
                        };

                        // The view model's RequestClose closes the window, which is what ends
                        // ShowDialog.
                        vm.RequestClose += (o, e) =>
                        {
                            window.Close();
                        };

                        window.ShowDialog();
                    });
                }
                return _SetParamCommand;
            }
        }

        public ICommand ShowMonitorCommand
        {
            get
            {
                if (_ShowMonitorCommand == null)
                {
                    _ShowMonitorCommand = new RelayCommand((param) =>
                    {
                        // At most one monitor window per instance: a new one is built only while
                        // the field is null, and Closed resets it so the next run builds again.
                        if (_MonitorWindow == null)
                        {
                            // The static running list itself is passed, so the window sees the
                            // same collection that monitors are added to and removed from.
                            BackHandTradeMonitorShowViewModel vm = new BackHandTradeMonitorShowViewModel(_RuningMonitorList, AccountComprehensiveInfo.CurrentAccount);
                            // With no owner, shown in the taskbar and opened with Show, this
                            // window is non-modal and can stay open beside the main window.
                            Window window = new DefaultWindow
                            {
                                Title = ResourcesHelper.GetResource("Res_MonitorOrderList"),
                                ShowInTaskbar = true,
                                Padding = new Thickness(0, 0, 0, 16),
                                ResizeMode = ResizeMode.CanResizeWithGrip,
                                WindowStartupLocation = WindowStartupLocation.CenterScreen,
                                Owner = null,
                                Width = 840,
                                Height = 600,
                                Content = vm,
                            };

                            window.Closed += (sender, e) =>
                            {
                                _MonitorWindow = null;
                            };

                            vm.RequestClose += (sender, e) =>
                            {
                                window.Close();
                            };

                            window.Show();
                            _MonitorWindow = window;
                        }
                        else
                        {
                            // An open window is restored from minimized and brought forward; any
                            // exception here is ignored and no new window is made.
                            try
                            {
                                if (_MonitorWindow.WindowState == WindowState.Minimized)
                                {
                                    _MonitorWindow.WindowState = WindowState.Normal;
                                }
                                _MonitorWindow.Activate();
                            }
                            catch (System.Exception)
                            {
                            }
                        }
                    });
                }
                return _ShowMonitorCommand;
            }
        }

        public ICommand ShowBackHandOrdersCommand
        {
            get
            {
                if (_ShowBackHandOrdersCommand == null)
                {
                    _ShowBackHandOrdersCommand = new RelayCommand((param) =>
                    {
                        // 弹出窗口
                        BackHandSpecificAccountTradeOrderListViewModel orderListVM = new BackHandSpecificAccountTradeOrderListViewModel(null);
                        // SetAccount is called only when both AccountComprehensiveInfo and its
                        // CurrentAccount exist; otherwise the list keeps what its constructor was
                        // given.
                        if (AccountComprehensiveInfo != null && AccountComprehensiveInfo.CurrentAccount != null)
                        {
                            orderListVM.SetAccount(AccountComprehensiveInfo.CurrentAccount.Account, AccountComprehensiveInfo.CurrentAccount.AcctType);
                        }
                        orderListVM.CheckedOrderText = EnhanceOrderUpdateCollectionViewModel._OrderAllText;

                        ContentViewModel vm = new ContentViewModel(orderListVM);
                        vm.IsEnabled = true;
                        // The template comes from the _ContentViewModelDataTemplate2 application
                        // resource; if it is missing or not a DataTemplate, the as cast yields
                        // null.
                        Window window = new DefaultWindow
                        {
                            Title = ResourcesHelper.GetResource("Res_AutomaticBackhandOrderList"),
                            ShowInTaskbar = false,
                            Padding = new Thickness(0, 0, 0, 16),
                            ResizeMode = ResizeMode.NoResize,
                            WindowStartupLocation = WindowStartupLocation.CenterOwner,
                            Owner = Application.Current.MainWindow,
                            Width = 890,
                            Height = 600,
                            Content = vm,
                            ContentTemplate = Application.Current.Resources["_ContentViewModelDataTemplate2"] as DataTemplate,
                        };

                        vm.RequestClose += (sender, e) =>
                        {
                            window.Close();
                        };

                        window.ShowDialog();
                    });
                }
                return _ShowBackHandOrdersCommand;
            }
        }

        /// <summary>
        /// The wrapper is raised only when the value differs, so assigning the same count again
        /// notifies no instance.
        /// </summary>
        public static int StaticRuningMonitorCount
        {
            get => _StaticRuningMonitorCount;
            set
            {
                if (_StaticRuningMonitorCount != value)
                {
                    _StaticRuningMonitorCount = value;
                    _MonitorCountEventWrapper.DoHandler(null, new EventArgs());
                }
            }
        }
        public int RuningMonitorCount
        {
            get => _RuningMonitorCount;
            set
            {
                if (_RuningMonitorCount != value)
                {
                    _RuningMonitorCount = value;
                    OnPropertyChanged(nameof(RuningMonitorCount));
                }
            }
        }

        /// <summary>
        /// The count is copied last because the static setter fires only on change, so a widget
        /// opened while monitors already run would otherwise show zero.
        /// </summary>
        public StockBackHandTradeWidgetViewModel()
        {
            DisplayName = "Res_AutomaticBackhand";

            _SingleOrder.CorrType = "CLIENT_BACKHAND_ORDER";

            PropertyChanged += StockBackHandTradeWidgetViewModel_PropertyChanged;

            Order.SymbolChanged += Order_SymbolChanged;

            // 下单成功后启动交易监控
            _SingleOrder.OrderSuccessEvent += SingleOrder_OrderSuccessEvent;

            // The field keeps this delegate reachable for the life of the instance, whatever kind
            // of reference RegisterWeakRefreshEvent holds.
            _OrderUpdateHandler = new EventHandler(OrderUpdateHandler);
            CATSOrderUpdateExAdapter.RegisterWeakRefreshEvent(_OrderUpdateHandler);

            // 设置反手交易参数窗口中可能被修改，重新加载
            BackHandTradeParamViewModel param = new BackHandTradeParamViewModel();
            // Saved flags are read by creating a fresh BackHandTradeParamViewModel, the same way
            // the handlers below reload them.
            this.IsBackHandSellCheck = param.IsBackHandSellCheck;
            this.IsBackHandBuyCheck = param.IsBackHandBuyCheck;

            _StaticMonitorCountHandler = new EventHandler(StaticMonitorCountHandler);
            _MonitorCountEventWrapper.RegisterHandler(_StaticMonitorCountHandler);

            _StaticMonitorParamChangeHandler = new EventHandler(StaticMonitoParamChangeHandler);
            _MonitorParamChangeEventWrapper.RegisterHandler(_StaticMonitorParamChangeHandler);

            RuningMonitorCount = StaticRuningMonitorCount;
        }

        /// <summary>
        /// UpdatePriceTypeList runs first, so the check below uses the SelectedPriceType left after
        /// that call; when WHelper.MarketPriceTradeNotNeedLimitPrice accepts the symbol and price
        /// type, PriceValue becomes NaN instead of keeping an old limit price.
        /// </summary>
        private void Order_SymbolChanged(object sender, EventArgs e)
        {
            UpdatePriceTypeList();
            if (WHelper.MarketPriceTradeNotNeedLimitPrice(this.Order.Symbol, this.SelectedPriceType))
            {
                this.Order.PriceValue = double.NaN;
            }
        }

        /// <summary>
        /// Runs when any instance's parameter dialog saves; reloads both flags from a fresh
        /// BackHandTradeParamViewModel.
        /// </summary>
        private void StaticMonitoParamChangeHandler(object sender, EventArgs args)
        {
            BackHandTradeParamViewModel param = new BackHandTradeParamViewModel();
            this.IsBackHandSellCheck = param.IsBackHandSellCheck;
            this.IsBackHandBuyCheck = param.IsBackHandBuyCheck;
        }

        /// <summary>
        /// Copies the shared count into the bindable per-instance property.
        /// </summary>
        private void StaticMonitorCountHandler(object sender, EventArgs args)
        {
            RuningMonitorCount = StaticRuningMonitorCount;
        }

        // 这个事件执行的线程(非ui线程)和新建BackHandTradeMonitor单子的线程(ui线程)不是主动的同一个线程，所以在这，移到ui线程，避免死锁
        private void OrderUpdateHandler(object sender, EventArgs args)
        {
            // Each waiting monitor whose TryStartMonitor now succeeds moves to the running list;
            // one that still fails stays waiting for the next refresh.
            Application.Current.Dispatcher.BeginInvoke(() =>
            {
                // 已经达到存活状态的单子（对应的单子能订阅成交回报了）
                List<BackHandTradeMonitor> arriveList = new List<BackHandTradeMonitor>();

                // 订阅交易回报
                foreach (BackHandTradeMonitor item in _WaitingMonitorList)
                {
                    // Started monitors are collected and removed after the loop, since removing
                    // from _WaitingMonitorList while enumerating it would throw.
                    if (item.TryStartMonitor())
                    {
                        arriveList.Add(item);

                        // 更改为运行监控中的单子
                        _RuningMonitorList.Add(item);
                    }
                }

                // 移除等待监控的单子
                foreach (BackHandTradeMonitor item in arriveList)
                {
                    _WaitingMonitorList.Remove(item);
                }

                // Assigned even when nothing moved; the setter notifies only if the count differs.
                StaticRuningMonitorCount = _RuningMonitorList.Count;
            });
        }

        /// <summary>
        /// Everything is posted to the UI dispatcher, where the running and waiting lists are
        /// changed; arg2 is passed unchanged to the BackHandTradeMonitor constructor.
        /// </summary>
        private void SingleOrder_OrderSuccessEvent(SingleOrderViewModel arg1, string arg2)
        {
            Application.Current.Dispatcher.BeginInvoke(() =>
            {
                // 交易通用页面重新编辑了反手交易参数，可能被修改，这里动态重新加载
                BackHandTradeParamViewModel param = new BackHandTradeParamViewModel();
                // Flags are reloaded first so the side check uses the latest saved values: a buy
                // order with sell-back checked gets a monitor, while a buy order with only
                // buy-back checked gets none.
                this.IsBackHandSellCheck = param.IsBackHandSellCheck;
                this.IsBackHandBuyCheck = param.IsBackHandBuyCheck;

                // 下单成功就判断是否下反手交易监控
                if ((WHelper.IsBuyTradeSide(arg1.TradeSide) && this.IsBackHandSellCheck) || (!WHelper.IsBuyTradeSide(arg1.TradeSide) && this.IsBackHandBuyCheck))
                {
                    // The handlers below are attached before TryStartMonitor, so they are in place
                    // by the time monitoring starts.
                    BackHandTradeMonitor monitor = new BackHandTradeMonitor(arg2);

                    // On done, the monitor is removed from the running list on the dispatcher and
                    // the shared count is refreshed; the cancel handler does the same.
                    monitor.BackTradeDoneEvent += (sender, arg) =>
                    {
                        Application.Current.Dispatcher.BeginInvoke(() =>
                        {
                            _RuningMonitorList.Remove(sender as BackHandTradeMonitor);
                            StaticRuningMonitorCount = _RuningMonitorList.Count;
                        });
                    };

                    monitor.CancelEvent += (sender, arg) =>
                    {
                        Application.Current.Dispatcher.BeginInvoke(() =>
                        {
                            _RuningMonitorList.Remove(sender as BackHandTradeMonitor);
                            StaticRuningMonitorCount = _RuningMonitorList.Count;
                        });
                    };

                    // The order passed with PrevBackTradeEvent gets its OrderParam from this
                    // widget's GetOrderParam; the lambda captures this widget, so the monitor
                    // holds a reference to it.
                    monitor.PrevBackTradeEvent += (order) =>
                    {
                        order.OrderParam = this.GetOrderParam(order);
                    };

                    // 开始监控
                    if (monitor.TryStartMonitor())
                    {
                        //当前委托已开始反手交易监控
                        _RuningMonitorList.Add(monitor);
                        // Reached only when the first TryStartMonitor succeeded; otherwise the
                        // monitor is queued for OrderUpdateHandler to retry.
                        WPFMessageBox.Show(ResourcesHelper.GetResource("Res_BackhandTransactionMonitoringHasBeenStartedForThisDelegation"), ResourcesHelper.GetResource("Res_Remind"), true);
                    }
                    else
                    {
                        // 当前委托成交回报没有推送过来，暂时放到排队监控列表，等待委托推送过来再进行反手交易监控
                        _WaitingMonitorList.Add(monitor);

                        // 当前委托推送过程中，在反手交易页面进行撤单操作，可能导致反手交易启动失败，因为完成委托推送可能比较慢（3s），这块对用户进行提示
                        //该委托将在成功委托推送7s后开始进行反手交易监控
                        WPFMessageBox.Show(ResourcesHelper.GetResource("Res_TheCommissionWillStartBackhandTransactionMonitoringAfterThe"), ResourcesHelper.GetResource("Res_Remind"), true);
                    }

                    // Runs for both branches; a queued monitor leaves the count unchanged until a
                    // refresh moves it.
                    StaticRuningMonitorCount = _RuningMonitorList.Count;
                }
            });
        }

        private void StockBackHandTradeWidgetViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Same rule as Order_SymbolChanged, applied whenever SelectedPriceType changes.
            if (e.PropertyName == nameof(SelectedPriceType) && WHelper.MarketPriceTradeNotNeedLimitPrice(this.Order.Symbol, this.SelectedPriceType))
            {
                this.Order.PriceValue = double.NaN;
            }
        }

        /// <summary>
        /// The result depends on the Market property and, for SH, the order symbol; the market
        /// argument is not read, and a new list is built on each call.
        /// </summary>
        protected override IEnumerable<string> GetPriceTypeList(string market)
        {
            IList<string> renewedPriceTypeList = null;

            if (Market == "SZ" || Market == "BJ")
            {
                renewedPriceTypeList = new List<string>
                {
                    "0",//限价
                    "Q",//对手方
                    "S",//本方
                    "T",//即时成交剩余撤销
                    "U",//五档即成剩撤
                    "V",//全额成交或撤销
                };
            }
            else if (Market == "SH")
            {
                // SH symbols accepted by WHelper.IsSHFullMarketPriceTypeSymbol get five price
                // types; other SH symbols get three.
                if (WHelper.IsSHFullMarketPriceTypeSymbol(Order.Symbol))
                {
                    renewedPriceTypeList = new List<string>
                    {
                        "0",//限价
                        "U",//五档即成剩撤
                        "R",//五档即成转限价
                        "Q",//对手方最优价格
                        "S",//本方最优价格
                    };
                }
                else
                {
                    renewedPriceTypeList = new List<string>
                    {
                        "0",//限价
                        "U",//五档即成剩撤
                        "R",//五档即成转限价
                    };
                }
            }
            else
            {
                // Any market other than SZ, BJ or SH gets null.
                renewedPriceTypeList = null;
            }
            return renewedPriceTypeList;
        }
    }
}
