/*
 * Lists the current account's portfolio products in a filterable view, shows the selected
 * product's holdings, quota and history chart, and keeps a table of the account's task trades
 * current. Each load queries the adapter, builds row view models, then replaces a bound collection
 * under that collection's lock object. Loads that run on a background task switch back to the
 * dispatcher, and they drop replies whose account or product key no longer matches the current
 * one. Filter edits and product selection are debounced by 20 ms dispatcher timers that fire once
 * and then switch themselves off. A 5 second timer, started in the constructor, reloads the trade
 * table for whichever account is current.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using CATSBizManager_CSharp;
using LiveCharts;
using LiveCharts.Configurations;
using WCATSWPF.ViewModel.Strategy.PythonBackTest;
using WCATSWPF.Common;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Strategy.PortfolioService
{
	public class PortfolioInfoViewModel : PortfolioServiceBaseViewModel
    {
        /// <summary>
        /// Created lazily by OperateConditionFilterTimer and then reused, being only enabled or
        /// disabled after that, so edits never stack up extra timers.
        /// </summary>
        private DispatcherTimer _SearchConditionFilterTimer;
        /// <summary>
        /// Starts on the price series; _PortfolioHqText is static, so it is already set when this
        /// instance initializer runs.
        /// </summary>
        private string _HqSelectedText = _PortfolioHqText;
        /// <summary>
        /// Stamped on every filter edit; the debounce tick compares the current time against this
        /// value.
        /// </summary>
        private DateTime _LatestConditionFilterTime = DateTime.MinValue;
        private object _TimerSearchLock = new object();
        private bool _ShowChart = false;
        /// <summary>
        /// Starts in index mode, so IsSearchETF is false and LoadPortfolio uses the product-list
        /// query until the user picks the other mode.
        /// </summary>
        private string _ETFSelectedText = _InderSearchText;

        public override int LayoutRegionCount => 4;
        /// <summary>
        /// Selects which history series the chart shows. LoadHistoryPeriod maps _PortfolioHqText,
        /// _PEHqText and _PBHqText to the index values "close", "pe" and "pb".
        /// </summary>
        public string HqSelectedText
        {
            get => _HqSelectedText;
            set
            {
                if (_HqSelectedText != value)
                {
                    // Null or empty values are ignored, so a binding that clears the selection
                    // keeps the last series.
                    if (string.IsNullOrEmpty(value))
                        return;

                    _HqSelectedText = value;
                    OnPropertyChanged(nameof(HqSelectedText));

                    // Captured here because the continuation runs on a thread-pool thread and
                    // needs a way back to the thread that set the property.
                    var dispatcher = Dispatcher.CurrentDispatcher;
                    // Waits 100 ms and then, on the captured dispatcher, updates the axis title
                    // from the resource keyed by the new text and reloads the history chart.
                    Task.Delay(100).ContinueWith(x =>
                    {
                        dispatcher.BeginInvoke(()=> 
                        {
                            YTitle = ResourcesHelper.GetResource(HqSelectedText, null);

                            LoadHistoryPeriod();
                        });
                    });
                }
            }
        }
        /// <summary>
        /// Debounces the filter box. The first call with true builds a 20 ms timer; later calls
        /// only flip IsEnabled. The lock makes the create-or-toggle step atomic when two callers
        /// race.
        /// </summary>
        private void OperateConditionFilterTimer(bool bEnable)
        {
            lock (_TimerSearchLock)
            {
                if (_SearchConditionFilterTimer == null)
                {
                    if (bEnable)
                    {
                        _SearchConditionFilterTimer = new DispatcherTimer();
                        _SearchConditionFilterTimer.Interval = TimeSpan.FromMilliseconds(20);
                        _SearchConditionFilterTimer.Tick += (sender, arg) =>
                        {
                            // Compares the millisecond component of the time since the last edit
                            // with 500; an empty filter refreshes on the very next tick. After a
                            // refresh the timer disables itself until the next edit.
                            if ((DateTime.Now - _LatestConditionFilterTime).Milliseconds >= 500 ||
                                string.IsNullOrEmpty(ConditionFilterText))
                            {
                                Application.Current.Dispatcher.BeginInvoke(() =>
                                {
                                    UpdateFilter();
                                });
                                // Re-enters _TimerSearchLock from the tick; the timer already
                                // exists, so this only sets IsEnabled to false.
                                OperateConditionFilterTimer(false);
                            }
                        };
                        _SearchConditionFilterTimer.Start();
                    }
                }
                else
                {
                    _SearchConditionFilterTimer.IsEnabled = bEnable;
                }
            }
        }
        private string _ConditionFilterText = string.Empty;
        public string ConditionFilterText
        {
            get => _ConditionFilterText;
            set
            {
                if (_ConditionFilterText != value)
                {
                    _ConditionFilterText = value;
                    OnPropertyChanged(nameof(ConditionFilterText));
                    // The timestamp is set before the timer is enabled, so the tick measures the
                    // wait from this edit.
                    _LatestConditionFilterTime = DateTime.Now;
                    OperateConditionFilterTimer(true);
                }
            }
        }
        /// <summary>
        /// The holdings text sent to GetProdByDist in ETF mode; LoadPortfolio refuses to run in
        /// that mode while it is blank.
        /// </summary>
        private string _ProdDist = string.Empty;
        public string ProdDist
        {
            get => _ProdDist;
            set
            {
                UpdateProperty(ref _ProdDist, value);
            }
        }
        /// <summary>
        /// Re-runs the view's Filter, which is InstanceFilter, over every row under the view's own
        /// sync object, so the refresh does not interleave with changes to the source.
        /// </summary>
        private void UpdateFilter()
        {
            if (PortfolioInfoView != null)
            {
                lock (PortfolioInfoView.SyncObject)
                {
                    PortfolioInfoView.Refresh();
                }
            }
        }

        private string _YTitle = ResourcesHelper.GetResource(_PortfolioHqText, null);
        public string YTitle
        {
            get => _YTitle;
            set
            {
                UpdateProperty(ref _YTitle, value);
            }
        }
        /// <summary>
        /// Both formatters are replaced each time a chart loads: the history labels get two leading
        /// spaces, the main labels two trailing spaces and a backspace character.
        /// </summary>
        public Func<double, string> YHisFormatter { get; set; }
        public Func<double, string> YFormatter { get; set; }
        public bool ShowChart
        {
            get => _ShowChart;
            set
            {
                UpdateProperty(ref _ShowChart, value);
            }
        }
        public static string _PortfolioHqText = "杠杆指数行情";
        public static string _InderSearchText = "指数";
        public static string _ETFSearchText = "ETF";
        public static string _PEHqText
        {
            get { return "Res_PE"; }
        }
        public static string _PBHqText
        {
            get { return "Res_PB"; }
        }
        #region All DataView
        /// <summary>
        /// Each view wraps one of the private sources below, paired with that source's lock object.
        /// Writers take the same lock before they change the source.
        /// </summary>
        public SyncNeedListCollecitonView PortfolioInfoView { get; set; }
        public SyncNeedListCollecitonView ProductDistInfoView { get; set; }
        public SyncNeedListCollecitonView QuotaView { get; set; }

        public SyncNeedListCollecitonView ClientAllTaskTradeView { get; set; }
        #endregion

        #region Local Void & Methode
        private PortfolioServiceCategoryViewModel PortfolioServiceCategory { get; set; }

        // 组合管理信息
        private readonly object _SyncPortfolioObject = new object();
        /// <summary>
        /// Rows for PortfolioInfoView. Only LoadPortfolio fills it; account changes and the ETF
        /// mode switch clear it.
        /// </summary>
        private ObservableCollectionPlus<ProductViewModel> _PortfolioSource = new ObservableCollectionPlus<ProductViewModel>();

        private object _SyncProductDistObject = new object();
        private ObservableCollectionPlus<ProductDistViewModel> _ProductDistSource = new ObservableCollectionPlus<ProductDistViewModel>();

        private object _SyncQuotaObject = new object();
        private ObservableCollectionPlus<PeriodViewModel> _QuotaSource = new ObservableCollectionPlus<PeriodViewModel>();


        // 所有任务成交
        private readonly object _SyncAllTaskTradeObject = new object();
        private ObservableCollectionPlus<ClientAllTaskTradeViewModel> _AllTaskTradeSource = new ObservableCollectionPlus<ClientAllTaskTradeViewModel>();


        /// <summary>
        /// Market-data view models keyed by SymbolFull. SubMDs adds entries only for symbols not
        /// present yet, and UnSubMDs unsubscribes and removes all of them.
        /// </summary>
        private Dictionary<string, CommonMDViewModel> CommonMDs = new Dictionary<string, CommonMDViewModel>();
        #endregion

        /// <summary>
        /// Wires the inv-type selector so that every change reloads the portfolio list, builds the
        /// four views over their sources and lock objects, configures filtering, and starts the
        /// trade refresh timer.
        /// </summary>
        public PortfolioInfoViewModel(PortfolioServiceCategoryViewModel portfolioServiceCategory, MultiSelectInvTypeViewModel multiSelectInvType)
        {
            //初始化行情便于调用
            if (MDClientBizManager.BizInstance == null)
                MDClientBizManager.Init(null);

            MultiSelectInvType = multiSelectInvType;
            MultiSelectInvType.SelectedAccountStringChanged += SelectInvTypeChangedEvent;

            PortfolioInfoView = SyncNeedListCollecitonView.SafeCreateView(_PortfolioSource, _SyncPortfolioObject);
            ProductDistInfoView = SyncNeedListCollecitonView.SafeCreateView(_ProductDistSource, _SyncProductDistObject);
            QuotaView = SyncNeedListCollecitonView.SafeCreateView(_QuotaSource, _SyncQuotaObject);

            ClientAllTaskTradeView = SyncNeedListCollecitonView.SafeCreateView(_AllTaskTradeSource, _SyncAllTaskTradeObject);

            PortfolioServiceCategory = portfolioServiceCategory;

            if (PortfolioInfoView != null)
            {
                lock (PortfolioInfoView.SyncObject)
                {
                    // ConfigInstanceView takes the same lock again on this thread, which Monitor
                    // re-entry allows, and opens a nested deferral.
                    using (PortfolioInfoView.DeferRefresh())
                    {
                        ConfigInstanceView();
                    }
                }
            }

            StartStopAllTaskTradeTimer(true);
        }

        /// <summary>
        /// Turns on live sorting and filtering and filters on InvObj, so rows whose InvObj changes
        /// are re-tested without a full Refresh. Non-ProductViewModel items are always hidden.
        /// </summary>
        private void ConfigInstanceView()
        {
            lock (PortfolioInfoView.SyncObject)
            {
                using (PortfolioInfoView.DeferRefresh())
                {
                    PortfolioInfoView.IsLiveSorting = true;
                    PortfolioInfoView.IsLiveFiltering = true;
                    PortfolioInfoView.LiveFilteringProperties.Add(nameof(ProductViewModel.InvObj));
                    PortfolioInfoView.Filter = item =>
                    {
                        var vm = item as ProductViewModel;
                        return vm != null && InstanceFilter(vm);
                    };
                }
            }
        }

        /// <summary>
        /// A blank or whitespace filter keeps every row. Otherwise a row stays when InvObj or
        /// ProdBasis contains the text as an ordinal, case-sensitive substring; for example, "50"
        /// keeps a row whose ProdBasis is "ABC500".
        /// </summary>
        private bool InstanceFilter(ProductViewModel instance)
        {
            if (string.IsNullOrWhiteSpace(ConditionFilterText))
                return true;

            return (instance.InvObj.Contains(ConditionFilterText) ||
                instance.ProdBasis.Contains(ConditionFilterText));
        }
        
        private void SelectInvTypeChangedEvent(object sender, EventArgs e)
        {
            LoadPortfolio();
        }

        /// <summary>
        /// A null account clears the product list and issues no query; any other account triggers a
        /// full reload.
        /// </summary>
        protected override void OnCurrentAccountChanged()
        {
            if (CurrentAccount == null)
            {
                lock (_SyncPortfolioObject)
                {
                    _PortfolioSource.Clear();
                }
            }
            else
            {
                LoadPortfolio();
            }
        }

        /// <summary>
        /// Market-data subscriptions for the old holdings are dropped at once. A non-null selection
        /// only records the time and enables the debounce timer, whose tick loads quota, holdings
        /// and history.
        /// </summary>
        protected override void OnCurrentSelectedChanged()
        {
            _ProductDistSource.Clear();
            UnSubMDs();

            if (CurrentSelectedPortfolio != null)
            {
                _LatestSelectedProductTime = DateTime.Now;
                OperatePortfolioSelectTimer(true);
            }
            else
            {
                lock (_SyncProductDistObject)
                {
                    _ProductDistSource.Clear();
                    _QuotaSource.Clear();
                    // Hiding the chart here keeps an earlier product's history from staying on
                    // screen with no selection.
                    ShowChart = false;
                }
            }
        }

        private bool _IsQuerying = false;
        public bool IsQuerying
        {
            get => _IsQuerying;
            set
            {
                UpdateProperty(ref _IsQuerying, value);
            }
        }
        MultiSelectInvTypeViewModel MultiSelectInvType { get; set; }
        /// <summary>
        /// The ETF-mode guard runs before the account check, so a blank holdings text shows the
        /// reminder even when no account is set.
        /// </summary>
        public async void LoadPortfolio()
        {
            if (_ETFSearchText == ETFSelectedText &&
                string.IsNullOrWhiteSpace(ProdDist))
            {
                MessageBoxUtils.WPFMessageBox.Show("请输入产品组合成分", ResourcesHelper.GetResource("Res_Remind", null), true);
                return;
            }

            if (CurrentAccount == null)
                return;

            IsQuerying = true;

            // Both ret and products are filled inside Task.Run and read later in the dispatcher
            // continuation, which is why they live outside the lambda.
            CRetVal<List<ProductItem>> ret = new CRetVal<List<ProductItem>>();
            List<ProductViewModel> products = new List<ProductViewModel>();
            await Task.Run(async () =>
            {
                //请求组合信息列表
                if (!IsSearchETF)
                    ret =  await CATSDLIAwaitAdapter.QueryMarginProductList(CurrentAccount?.AcctType, CurrentAccount?.Account, string.Empty);
                else
                    ret =  await CATSDLIAwaitAdapter.GetProdByDist(CurrentAccount?.AcctType, CurrentAccount?.Account, ProdDist);

                IsQuerying = false;
                if (ret.nRetCode == 0)
                {
                    if (ret.retVal != null && ret.retVal.Count > 0)
                    {
                        // The first row's acctType plus finAcNo must equal the current account's
                        // AcctType plus Account. A reply that arrives after the user has switched
                        // accounts builds no rows.
                        if (string.Equals((ret.retVal[0].acctType + ret.retVal[0].finAcNo),
                            (CurrentAccount?.AcctType + CurrentAccount?.Account)))
                        {
                            if (ret.retVal != null && ret.retVal.Count > 0)
                            {
                                foreach (var item in ret.retVal)
                                {
                                    if (item != null)
                                    {
                                        ProductViewModel data = new ProductViewModel();

                                        //允许用户成分筛选，绑定选项
                                        // 增加前端筛选过滤
                                        PortfolioServiceUtils.CopyProduct(data, item);

                                        // When some inv types are selected, a product is added
                                        // once for each selected entry whose KValue equals its
                                        // InvSubType. With nothing selected, every product is
                                        // added.
                                        if (MultiSelectInvType != null &&
                                            MultiSelectInvType.GetSelectedAccount().Count > 0)
                                        {
                                            foreach (var selectedType in MultiSelectInvType.GetSelectedAccount())
                                            {
                                                if (selectedType.KValue == data.InvSubType)
                                                {
                                                    products.Add(data);
                                                }
                                            }
                                        }
                                        else
                                        {
                                            products.Add(data);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }).ContinueWith(x =>
            {
                // On a fault the continuation logs the base exception's message and leaves the
                // current rows as they are.
                if (x.IsFaulted)
                {
                    IsQuerying = false;
                    WHelper.AppendEventLog(Const.LogLevel.Debug, $"Biz LoadPortfolio failed:{x.Exception?.GetBaseException().Message}");
                    return;
                }
                // Invoke blocks the continuation until the UI thread has swapped the rows. A
                // successful reply with an empty list passes the Count check neither way, so the
                // existing rows stay.
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    if (ret?.nRetCode == 0)
                    {
                        if (ret?.retVal != null)
                        {
                            lock (_SyncPortfolioObject)
                            {
                                if (ret.retVal.Count > 0)
                                {
                                    // The account check is repeated on the UI thread, so rows are
                                    // replaced only if the account still matches when the swap
                                    // actually happens.
                                    if (string.Equals((ret.retVal[0].acctType + ret.retVal[0].finAcNo),
                                        (CurrentAccount?.AcctType + CurrentAccount?.Account)))
                                    {
                                        _PortfolioSource.Clear();
                                        _PortfolioSource.InsertRange(products);
                                    }
                                }
                            }
                        }
                        else // 如果返回数据为空,则清除数据.
                        {
                            lock (_SyncPortfolioObject)
                            {
                                _PortfolioSource.Clear();
                            }
                            WHelper.AppendEventLog(Const.LogLevel.Debug, $"Biz LoadPortfolio failed:{CurrentAccount.AcctType}_{CurrentAccount.Account}_{ret.nRetCode}_{ret.sErrorMsg}");
                        }
                    }
                    else
                    {
                        lock (_SyncPortfolioObject)
                        {
                            _PortfolioSource.Clear();
                        }
                        WHelper.AppendEventLog(Const.LogLevel.Debug, $"Biz LoadPortfolio failed:{CurrentAccount.AcctType}_{CurrentAccount.Account}_{ret.nRetCode}_{ret.sErrorMsg}");
                    }
                }));
            });

            // Runs after the load completes so that WPF re-queries CanExecute on bound commands,
            // such as ParticipateCommand, against the new list.
            await Application.Current.Dispatcher.BeginInvoke(() =>
            {
                CommandManager.InvalidateRequerySuggested();
            });
        }

        /// <summary>
        /// Success replaces the holdings rows even when the list is empty, then subscribes market
        /// data for them. A failure only logs and keeps the previous rows.
        /// </summary>
        async private void LoadProductDist(string acctType, string acct, string prodCode)
        {
            var ret = await CATSDLIAwaitAdapter.QueryMarginProductDist(acctType, acct, prodCode);
            if (ret.nRetCode == 0 && ret.retVal != null)
            {
                List<ProductDistViewModel> items = new List<ProductDistViewModel>();
                if (ret.retVal != null && ret.retVal.Count > 0)
                {
                    foreach (var item in ret.retVal)
                    {
                        if (item != null)
                        {
                            var data = new ProductDistViewModel();
                            PortfolioServiceUtils.CopyProductDist(data, item);
                            items.Add(data);
                        }
                    }
                }

                lock (_SyncPortfolioObject)
                {
                    _ProductDistSource.Clear();
                    _ProductDistSource.InsertRange(items);
                    // SubMDs runs inside the lock, so each row gets its MDViewModel before another
                    // writer can change the list.
                    SubMDs();
                }
            }
            else
            {
                WHelper.AppendEventLog(Const.LogLevel.Debug, $"Biz LoadProductDist failed:{acctType}_{acct}_{prodCode}_{ret.nRetCode}_{ret.sErrorMsg}");
            }
        }
        /// <summary>
        /// Iterates over a snapshot of the keys so that removing entries does not invalidate the
        /// enumeration. Each unsubscribe call gets the stored view model, not just its key.
        /// </summary>
        public void UnSubMDs()
        {
            if (CommonMDs.Keys.ToList().Count > 0)
            {
                foreach (var item in CommonMDs.Keys.ToList())
                {
                    CATSQueryMDAdapter.UnSubCommonMD(CommonMDs[item]);
                    CommonMDs.Remove(item);
                }
            }
        }
        /// <summary>
        /// Subscribes in one batch the symbols not already held, stores the returned view models by
        /// SymbolFull, then points every row at its entry. Each row's SymbolFull must be in
        /// CommonMDs after the batch, or the indexer throws.
        /// </summary>
        public void SubMDs()
        {
            if (_ProductDistSource.Count > 0)
            {
                CATSQueryMDAdapter.BatchSubCommonMD(_ProductDistSource.Where((x => !CommonMDs.ContainsKey(x.SymbolFull))).Select(x => x.SymbolFull).ToList())
                    .ForEach(x => { CommonMDs[x.SymbolFull] = x; });
                foreach (var item in _ProductDistSource)
                {
                    item.MDViewModel = CommonMDs[item.SymbolFull];
                }
            }
        }

        /// <summary>
        /// Keeps at most one period row, because the loop stops at the first non-null item. Success
        /// replaces the quota source, even with nothing; failure only logs.
        /// </summary>
        async private void LoadMarginPeriod(string acctType, string acct, string prodCode)
        {
            var ret = await CATSDLIAwaitAdapter.QueryMarginPeriod(acctType, acct, prodCode);
            if (ret.nRetCode == 0 && ret.retVal != null)
            {
                List<PeriodViewModel> items = new List<PeriodViewModel>();
                foreach (var item in ret.retVal)
                {
                    if (item != null)
                    {
                        var data = new PeriodViewModel();
                        PortfolioServiceUtils.CopyPeriodItem(data, item);
                        items.Add(data);
                        break;
                    }
                }

                lock (_SyncPortfolioObject)
                {
                    _QuotaSource.Clear();
                    _QuotaSource.InsertRange(items);
                }
            }
            else
            {
                WHelper.AppendEventLog(Const.LogLevel.Debug, $"Biz LoadMarginPeriod failed:{acctType}_{acct}_{prodCode}_{ret.nRetCode}_{ret.sErrorMsg}");
            }
        }

        private string[] _XTimeLabels = new string[] { };
        public string[] XTimeLabels
        {
            get => _XTimeLabels;
            set
            {
                UpdateProperty(ref _XTimeLabels, value);
            }
        }
        private ChartValues<decimal> _YValues = new ChartValues<decimal>();
        public ChartValues<decimal> YValues
        {
            get => _YValues;
            set
            {
                UpdateProperty(ref _YValues, value);
            }
        }
        private ChartValues<decimal> _YHisValues = new ChartValues<decimal>();
        public ChartValues<decimal> YHisValues
        {
            get => _YHisValues;
            set
            {
                UpdateProperty(ref _YHisValues, value);
            }
        }

        private int _SeparatorXStep = 1;
        public int SeparatorXStep
        {
            get => _SeparatorXStep;
            set
            {
                UpdateProperty(ref _SeparatorXStep, value);
            }
        }
        private double _MinValues;
        public double MinValues
        {
            get => _MinValues;
            set
            {
                UpdateProperty(ref _MinValues, value);
            }
        }
        private double _MaxValues;
        public double MaxValues
        {
            get => _MaxValues;
            set
            {
                UpdateProperty(ref _MaxValues, value);
            }
        }
        /// <summary>
        /// The chart is hidden first and shown again only after a matching reply fills every
        /// series, so a failed or stale load leaves it hidden.
        /// </summary>
        async private void LoadHistoryPeriod()
        {
            ShowChart = false;

            if (CurrentAccount == null || CurrentSelectedPortfolio == null)
                return;

            // These values are copied before the await. The reply is then checked against the
            // request that was sent, not against whatever is selected when it arrives.
            var acctType = CurrentAccount.AcctType;
            var acct = CurrentAccount.Account;
            var prodCode = CurrentSelectedPortfolio.ProdCode;
            var prodBasisCode = CurrentSelectedPortfolio.ProdBasisCode;
            string index = string.Empty;
            // Any text other than the three known values leaves index empty; the query is still
            // sent, with an empty index.
            if (HqSelectedText == _PortfolioHqText)
                index = "close";
            else if (HqSelectedText == _PEHqText)
                index = "pe";
            else if (HqSelectedText == _PBHqText)
                index = "pb";

            CRetVal<List<HistoryItem>> ret = new CRetVal<List<HistoryItem>>();
            HistoryViewModel historyVm = new HistoryViewModel();
            await Task.Run(async () =>
            {
                ret = await CATSDLIAwaitAdapter.QueryMarginHistory(acctType, acct, prodCode, index, "3Y");
                if (ret.nRetCode == 0 && ret.retVal != null && ret.retVal.FirstOrDefault() != null)
                {
                    var item = ret.retVal.First();
                    // Accepts the reply only when its prodCode plus index equals the requested
                    // pair. For example, a late "pe" reply for product A is ignored after the user
                    // has switched to "pb".
                    if (string.Equals((prodCode + index), (item.prodCode + item.index)))
                    {
                        PortfolioServiceUtils.CopyHistoryItme(historyVm, ret.retVal.First());
                    }
                }
            }).ContinueWith(x =>
            {
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    if (ret?.nRetCode == 0)
                    {
                        if (ret?.retVal != null && ret.retVal.FirstOrDefault() != null)
                        {
                            lock (_SyncHistoryPerioObject)
                            {
                                var item = ret.retVal.First();
                                if (string.Equals((prodCode + index), (item.prodCode + item.index)))
                                {
                                    if (historyVm.Perfs != null)
                                    {
                                        // Reverses all three series in place, and together, so
                                        // that each label still lines up with its two values.
                                        historyVm.Perfs.X.Reverse();
                                        historyVm.Perfs.Y1.Reverse();
                                        historyVm.Perfs.Y2.Reverse();

                                        // Aims for about five axis labels. 750 points give a step
                                        // of 150; fewer than 5 points give 750 / 5 = 0, so the
                                        // step falls back to 1.
                                        if ((historyVm.Perfs.X.Count / 5) == 0)
                                            SeparatorXStep = 1;
                                        else
                                            SeparatorXStep = historyVm.Perfs.X.Count / 5;


                                        XTimeLabels = historyVm.Perfs.X.ToArray();
                                        ChartValues<decimal> y1 = new ChartValues<decimal>();
                                        foreach (var y in (historyVm.Perfs.Y1))
                                        {
                                            // Each string is parsed and rounded to four decimal
                                            // places, for example "1.234567" becomes 1.2346. A
                                            // string that cannot be parsed throws here, on the UI
                                            // thread.
                                            y1.Add(decimal.Round(decimal.Parse(y), 4));
                                        }
                                        ChartValues<decimal> y2 = new ChartValues<decimal>();
                                        foreach (var y in (historyVm.Perfs.Y2))
                                        {
                                            y2.Add(decimal.Round(decimal.Parse(y), 4));
                                        }
                                        // The axis range comes from Y1 only: the minimum as parsed
                                        // and the maximum rounded up. A peak of 7.3 becomes 8 and
                                        // is then raised to the floor of 10, while 12.2 becomes
                                        // 13.
                                        MinValues = (historyVm.Perfs.Y1.Select(double.Parse).ToList().Min());
                                        MaxValues = Math.Ceiling(historyVm.Perfs.Y1.Select(double.Parse).ToList().Max());

                                        //如果最大值小于10，则默认为10
                                        if (MaxValues < 10)
                                            MaxValues = 10;

                                        YValues = y1;
                                        YHisValues = y2;
                                        YHisFormatter = YHisValues => ("  " + YHisValues.ToString());
                                        YFormatter = YValues => (YValues.ToString() + "  \b");

                                        ShowChart = true;
                                    }
                                }
                            }
                        }
                        else
                        {
                            WHelper.AppendEventLog(Const.LogLevel.Debug, $"Biz QueryMarginHistory failed:{acctType}_{acct}_{prodCode}_{ret.nRetCode}_{ret.sErrorMsg}");
                        }
                    }
                    else
                    {
                        WHelper.AppendEventLog(Const.LogLevel.Debug, $"Biz QueryMarginHistory failed:{acctType}_{acct}_{prodCode}_{ret.nRetCode}_{ret.sErrorMsg}");
                    }
                }));
            });

        }

        #region Search

        private DateTime _LatestSelectedProductTime = DateTime.MinValue;
        private object _TimerLock = new object();
        DispatcherTimer _PortfolioSelectTimer;
        private object _SyncHistoryPerioObject = new object();
        /// <summary>
        /// Debounces product selection the same way as the filter timer but with a 300 threshold.
        /// Its tick reads CurrentSelectedPortfolio at firing time, so rapid clicks load only the
        /// last product.
        /// </summary>
        private void OperatePortfolioSelectTimer(bool bEnable)
        {
            lock (_TimerLock)
            {
                if (_PortfolioSelectTimer == null)
                {
                    if (bEnable)
                    {
                        _PortfolioSelectTimer = new DispatcherTimer();
                        _PortfolioSelectTimer.Interval = TimeSpan.FromMilliseconds(20);
                        _PortfolioSelectTimer.Tick += (sender, arg) =>
                        {
                            // Compares the millisecond component of the time since the last
                            // selection with 300. After the loads are queued, the timer disables
                            // itself until the next selection.
                            if ((DateTime.Now - _LatestSelectedProductTime).Milliseconds >= 300)
                            {
                                Application.Current.Dispatcher.BeginInvoke(() =>
                                {
                                    LoadMarginPeriod(
                                        CurrentSelectedPortfolio?.AcctType,
                                        CurrentSelectedPortfolio?.Acct,
                                        CurrentSelectedPortfolio?.ProdCode);

                                    LoadProductDist(
                                        CurrentSelectedPortfolio?.AcctType,
                                        CurrentSelectedPortfolio?.Acct,
                                        CurrentSelectedPortfolio?.ProdCode);

                                    LoadHistoryPeriod();
                                });
                                OperatePortfolioSelectTimer(false);
                            }
                        };
                        _PortfolioSelectTimer.Start();
                    }
                }
                else
                {
                    _PortfolioSelectTimer.IsEnabled = bEnable;
                }
            }
        }

        #endregion
        // 买入
        private ICommand _ParticipateCommand;
        /// <summary>
        /// Opens a modal dialog built from the view's current item. Until the dialog closes,
        /// ShowDialog blocks inside this handler.
        /// </summary>
        public ICommand ParticipateCommand
        {
            get
            {
                _ParticipateCommand ??= new RelayCommand(param =>
                {
                    var V = PortfolioInfoView.CurrentItem as ProductViewModel;
                    var vm = new ParticipatePortfolioViewModel(V);
                    var window = new DefaultWindow()
                    {
                        Title = ResourcesHelper.GetResource("Res_BuyLeverageIndex", null),
                        ShowInTaskbar = false,
                        ResizeMode = ResizeMode.NoResize,
                        WindowStartupLocation = WindowStartupLocation.CenterOwner,
                        Owner = Application.Current.MainWindow,
                        Width = 720,
                        Padding = new Thickness(0,0,0,0),
                        Height = 680,
                    };
                    window.Content = vm;
                    window.Loaded += (o, e) => 
                    {
                    };
                    // Market data is unsubscribed on the close request, on completion and on
                    // Closed, so every way the dialog can end releases its subscriptions.
                    vm.RequestClose += (o, e) => 
                    {
                        window.Close();
                        vm.UnSubMDs(); //关闭窗口后，取消对应行情
                    };
                    // When the dialog reports completion, the category switches to tab index 1 and
                    // loads hold info for the VacId exposed through the dialog view model's vm
                    // member.
                    vm.ExcuteCompleted += (o,e) =>
                    {
                        vm.UnSubMDs(); //关闭窗口后，取消对应行情
                        var nowVm = o as ParticipatePortfolioViewModel;
                        if (PortfolioServiceCategory != null &&
                            nowVm != null)
                        {
                            PortfolioServiceCategory.TabSelectedIndex = 1;
                            PortfolioServiceCategory.MinePortfolio?.SwitchLoadClientHoldInfo(nowVm.vm.VacId);
                        }
                    };
                    window.Closed += (o, e) =>//关闭窗口后，取消对应行情
                    {
                        vm.UnSubMDs();
                    };
                    window.ShowDialog();

                });

                return _ParticipateCommand;
            }
        }

        /// <summary>
        /// Selecting _InderSearchText returns to product-list queries and reloads. Any other value
        /// clears the text filter, empties the list and deselects every inv type, then loads only
        /// if holdings text was already entered.
        /// </summary>
        public string ETFSelectedText
        {
            get => _ETFSelectedText;
            set
            {
                if (_ETFSelectedText != value)
                {
                    if (string.IsNullOrEmpty(value))
                        return;

                    _ETFSelectedText = value;
                    OnPropertyChanged(nameof(ETFSelectedText));

                    var dispatcher = Dispatcher.CurrentDispatcher;
                    Task.Delay(100).ContinueWith(x =>
                    {
                        dispatcher.BeginInvoke(() =>
                        {
                            if (ETFSelectedText == _InderSearchText)
                            {
                                IsSearchETF = false;
                                LoadPortfolio();
                            }
                            else
                            {
                                ConditionFilterText = "";
                                IsSearchETF = true;

                                _PortfolioSource.Clear();
                                MultiSelectInvType.SelectionManager.IsAllSelected = false;

                                if (!string.IsNullOrWhiteSpace(ProdDist))
                                {
                                    LoadPortfolio();
                                }
                            }
                        });
                    });
                }
            }
        }
        private bool IsSearchETF { get; set; }


        /// <summary>
        /// Skips the query while no account is set, so the table keeps its last contents until an
        /// account is chosen.
        /// </summary>
        private void _Timer_AllTaskTrade_Tick(object sender, EventArgs e)
        {
            if (CurrentAccount != null)
            {
                LoadClientAllTaskTrade(CurrentAccount.AcctType, CurrentAccount.Account);
            }
        }

        private DispatcherTimer _AllTaskTradeRefreshTimer;
        /// <summary>
        /// Builds the 5 second timer on the first start and only toggles IsEnabled after that.
        /// Stopping before any start does nothing.
        /// </summary>
        public void StartStopAllTaskTradeTimer(bool start)
        {
            if (start)
            {
                if (_AllTaskTradeRefreshTimer == null)
                {
                    _AllTaskTradeRefreshTimer = new DispatcherTimer();
                    _AllTaskTradeRefreshTimer.Tick += _Timer_AllTaskTrade_Tick;
                    _AllTaskTradeRefreshTimer.Interval = TimeSpan.FromSeconds(5);
                    _AllTaskTradeRefreshTimer.IsEnabled = true;
                    _AllTaskTradeRefreshTimer.Start();
                }
                else
                {
                    _AllTaskTradeRefreshTimer.IsEnabled = true;
                }
            }
            else
            {
                if (_AllTaskTradeRefreshTimer != null)
                {
                    _AllTaskTradeRefreshTimer.IsEnabled = false;
                }
            }
        }

        public async void LoadClientAllTaskTrade(string acctType, string acct)
        {
            // Ends up holding the acctType plus acct of the last non-null row. It stays empty when
            // nothing is returned.
            string AccountKey = "";
            CRetVal<List<ClientAllTaskTradeItem>> ret = new CRetVal<List<ClientAllTaskTradeItem>>();
            List<ClientAllTaskTradeViewModel> items = new List<ClientAllTaskTradeViewModel>();
            await Task.Run(async () =>
            {
                ret = await CATSDLIAwaitAdapter.QueryMarginClientAllTaskTrade(acctType, acct);
                if (ret?.nRetCode == 0)
                {
                    if (ret?.retVal != null)
                    {
                        if (ret.retVal != null && ret.retVal.Count > 0)
                        {
                            foreach (var item in ret.retVal)
                            {
                                if (item != null)
                                {
                                    AccountKey = (item.acctType + item.acct);
                                    var data = new ClientAllTaskTradeViewModel();
                                    PortfolioServiceUtils.CopyClientAllTaskTrade(data, item);
                                    items.Add(data);
                                }
                            }
                        }
                    }
                }
            })
            .ContinueWith(x =>
            {
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    if (ret?.nRetCode == 0)
                    {
                        if (ret?.retVal != null)
                        {
                            lock (_SyncAllTaskTradeObject)
                            {
                                _AllTaskTradeSource.Clear();
                                // Rows are added only if that key equals the current account. A
                                // successful empty reply leaves the key empty and clears the
                                // table, unless the current account's two fields are also empty.
                                if (AccountKey == (CurrentAccount?.AcctType + CurrentAccount?.Account))
                                {
                                    _AllTaskTradeSource.AddRange(items);
                                }
                                else
                                {
                                    _AllTaskTradeSource.Clear();
                                }
                            }
                        }
                        else // 如果返回数据为空,则清除数据.
                        {
                            lock (_SyncAllTaskTradeObject)
                            {
                                _AllTaskTradeSource.Clear();
                            }
                            WHelper.AppendEventLog(Const.LogLevel.Debug, $"Biz QueryMarginClientAllTaskTrade CB:{ret.nRetCode}_{ret.sErrorMsg}");
                        }
                    }
                    else
                    {
                        lock (_SyncAllTaskTradeObject)
                        {
                            _AllTaskTradeSource.Clear();
                        }
                        WHelper.AppendEventLog(Const.LogLevel.Debug, $"Biz QueryMarginClientAllTaskTrade CB:{ret.nRetCode}_{ret.sErrorMsg}");
                    }
                }));
            });
        }
    }
}
