/*
 * Loads the OTC securities-pool quota summary for the current account and one market, and shows it
 * in a filtered, live-sorted collection view. Account changes, tab changes and the refresh command
 * each call LoadSecurPoolInquiry. That method fetches on a worker thread, builds item view models,
 * then swaps them into the shared source on the dispatcher under the static lock. A version
 * counter lets only the most recently started load apply its rows, trade date and end of the busy
 * flag. Edits to ConditionFilterText arm a dispatcher timer that refreshes the view once typing
 * pauses, and a double-click opens a modal apply window for the selected row.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Google.FlatBuffers;
using CATSBizManager_CSharp;
using DordeRo;
using DordeRo.Controls;
using PaaSLib;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using WCATSWPF.View;

namespace WCATSWPF.ViewModel.OTC
{
    /// <summary>
    /// 场外券池查询
    /// </summary>
    public class OTCSecurPoolInquiryViewModel : OTCServiceBaseViewModel
    {
        /// <summary>
        /// View over _SecurPoolInquirySource, created with _SyncSecurPoolInquiryLock, so the source
        /// is changed only while that lock is held.
        /// </summary>
        public SyncNeedListCollecitonView SecurPoolInquiryView { get; set; }

        #region Property member
        private readonly ObservableCollectionPlus<OTCGetQuotaSummaryListItemViewModel> _SecurPoolInquirySource = new ObservableCollectionPlus<OTCGetQuotaSummaryListItemViewModel>();
        /// <summary>
        /// Static, so one lock object is shared by every instance of this view model.
        /// </summary>
        private static readonly object _SyncSecurPoolInquiryLock = new object();

        /// <summary>
        /// 筛选条件
        /// </summary>
        private string _ConditionFilterText = string.Empty;

        /// <summary>
        /// 当前选中证券项
        /// </summary>
        private OTCGetQuotaSummaryListItemViewModel _SelectSecurItem;
        /// <summary>
        /// Backing field that the DateNow getter overwrites on each read.
        /// </summary>
        private DateTime _DateNow;

        /// <summary>
        /// Tab indexes that the TabSelectedIndex setter maps to the market codes below: 0 to "0", 1
        /// to "1", 2 to "2".
        /// </summary>
        private const int AStockIndex = 0;
        private const int HStockIndex = 1;
        private const int NStockIndex = 2;
        private const string AStock = "0";
        private const string HStock = "1";
        private const string NStock = "2";
        /// <summary>
        /// Market code passed to every load; it starts as the first tab's code.
        /// </summary>
        private string _Market = AStock;
        /// <summary>
        /// Shown as "--" until a load's items supply a trade date.
        /// </summary>
        private string _TraDate = "--";
        private ICommand _RefreshCommand;
        private bool _IsQuerying;
        // 查询序号，只接受最近一次查询的结果
        private int _LoadVersion;
        private int _TabSelectedIndex;

        // 条件查询
        private DateTime _LatestConditionFilterTime = DateTime.MinValue;
        private object _TimerSearchLock = new object();
        /// <summary>
        /// Created on the first filter edit; after that it is only enabled or disabled.
        /// </summary>
        private System.Windows.Threading.DispatcherTimer _SearchConditionFilterTimer;
        private ICommand _DoubleClickCommand;
        #endregion

        /// <summary>
        /// Raised with the sender and args forwarded from the apply dialog's own SubmitSuccessed.
        /// </summary>
        public EventHandler SubmitSuccessed;

        /// <summary>
        /// 构造函数
        /// </summary>
        public OTCSecurPoolInquiryViewModel()
        {
            this.SecurPoolInquiryView = SyncNeedListCollecitonView.SafeCreateView(_SecurPoolInquirySource, _SyncSecurPoolInquiryLock);
            if(this.SecurPoolInquiryView != null)
            {
                lock (this.SecurPoolInquiryView.SyncObject)
                {
                    using (this.SecurPoolInquiryView.DeferRefresh())
                    {
                        // ConfigInstanceView locks SyncObject again and opens a second
                        // DeferRefresh; C# lock is re-entrant on the same thread, so the nested
                        // lock does not block.
                        this.ConfigInstanceView();
                    }
                }
            }
        }

        /// <summary>
        /// 当前账号切换时，须重置数据
        /// </summary>
        protected override void OnCurrentAccountChanged()
        {
            // The previous account's rows are removed at once; with no account the list stays
            // empty and nothing is loaded.
            lock (_SyncSecurPoolInquiryLock)
                _SecurPoolInquirySource.Clear();
            if (CurrentAccount != null)
            {
                this.LoadSecurPoolInquiry(_Market);
            }
        }
        public DateTime DateNow
        {
            get
            {
                // Formats today as yyyy-MM-dd and parses it back, which gives today at midnight;
                // DateTime.MinValue is returned if the parse fails.
                if (DateTime.TryParse(DateTime.Now.ToString("yyyy-MM-dd"), out _DateNow))
                {
                    return _DateNow;
                }
                return DateTime.MinValue;
            }
        }

        /// <summary>
        /// 刷新命令
        /// </summary>
        public ICommand RefreshCommand
        {
            get
            {
                // Built on first access; CanExecute is false while a load runs, and Execute does
                // nothing without an account.
                if (_RefreshCommand == null)
                    _RefreshCommand = new RelayCommand(
                        o =>
                        {
                            if (CurrentAccount != null)
                            {
                                this.LoadSecurPoolInquiry(_Market);
                            }
                        }, o => !IsQuerying);
                return _RefreshCommand;
            }
        }

        public bool IsQuerying
        {
            get => _IsQuerying;
            set => UpdateProperty(ref _IsQuerying, value, nameof(this.IsQuerying));
        }

        public int TabSelectedIndex
        {
            get => _TabSelectedIndex;
            set
            {
                // Setting the same index again does nothing, so reselecting a tab does not reload.
                if (_TabSelectedIndex != value)
                {
                    _TabSelectedIndex = value;
                    // An index other than 0, 1 or 2 leaves _Market unchanged but still clears the
                    // list and reloads that market.
                    if (value == AStockIndex)
                    {
                        _Market = AStock;
                    }
                    else if (value == HStockIndex)
                    {
                        _Market = HStock;
                    }
                    else if (value == NStockIndex)
                    {
                        _Market = NStock;
                    }
                    this.TabSelectChanged(value);
                    OnPropertyChanged(nameof(this.TabSelectedIndex));
                }
            }
        }

        /// <summary>
        /// Clears the list and reloads with _Market, which the TabSelectedIndex setter assigns
        /// before calling this.
        /// </summary>
        private void TabSelectChanged(int index)
        {
            lock (_SyncSecurPoolInquiryLock)
                _SecurPoolInquirySource.Clear();
            this.LoadSecurPoolInquiry(_Market);
        }

        public string TraDate
        {
            get => _TraDate;
            set => UpdateProperty(ref _TraDate, value, nameof(this.TraDate));
        }

        /// <summary>
        /// 获取证券池查询列表数据
        /// </summary>
        /// <param name="market"></param>
        private async void LoadSecurPoolInquiry(string market)
        {
            // IsQuerying disables refresh and double-click until the latest load finishes.
            IsQuerying = true;
            TraDate = "--";
            CRetVal<List<OTCGetQuotaSummaryListItem>> ret = new CRetVal<List<OTCGetQuotaSummaryListItem>>();
            List<OTCGetQuotaSummaryListItemViewModel> SecurPool = new List<OTCGetQuotaSummaryListItemViewModel>();
            // Each call takes a new number. Example: switching tabs twice quickly starts loads 1
            // and 2; if load 1 finishes last, its rows, trade date and IsQuerying reset are all
            // dropped.
            int version = ++_LoadVersion;

            await Task.Run(async () =>
            {
                // CurrentAccount is read on the worker thread when the request is made.
                ret = await CATSAwaitAdapter.OTCGetQuotaSummaryList(CurrentAccount.AcctType, CurrentAccount.Account, market);

                if (ret?.nRetCode == 0)
                {
                    if (ret?.retVal != null)
                    {
                        foreach (var it in ret.retVal)
                        {
                            if (it != null)
                            {
                                OTCGetQuotaSummaryListItemViewModel view = new OTCGetQuotaSummaryListItemViewModel();
                                OTCServiceUtils.CopyOTCGetQuotaSummaryList(view, it);
                                // TraDate takes each item's trade date in turn, so it ends with
                                // the last item's date; skipped once a newer load has started.
                                if (version == _LoadVersion)
                                    TraDate = view.TradeDate;
                                SecurPool.Add(view);
                            }
                        }
                    }
                }
            })
            .ContinueWith(x =>
            {
                // Invoke is synchronous, so the source is updated before the continuation task
                // completes and the final BeginInvoke below runs.
                App.Current.Dispatcher.Invoke(() =>
                {
                    // A newer load has started and owns the list, so this result is discarded.
                    if (version != _LoadVersion)
                    {
                        return;
                    }
                    if (ret?.nRetCode == 0)
                    {
                        if (ret?.retVal != null)
                        {
                            lock (_SyncSecurPoolInquiryLock)
                            {
                                // Old rows are removed and new rows inserted within one hold of
                                // the lock.
                                _SecurPoolInquirySource.Clear();
                                _SecurPoolInquirySource.InsertRange(SecurPool);
                            }
                        }
                    }
                    else
                    {
                        // A non-zero return code empties the list and logs the code and message.
                        lock (_SyncSecurPoolInquiryLock)
                            _SecurPoolInquirySource.Clear();
                        WHelper.AppendEventLog(LogLevel.Debug, $"Biz OTCSecurPoolInquiryViewModel OTCGetQuotaSummaryList failed:{ret.nRetCode}_{ret.sErrorMsg}");
                    }
                });
            });
            // Runs after the fetch and the UI update have finished. Only the latest load clears
            // IsQuerying, and InvalidateRequerySuggested makes WPF re-check RefreshCommand's
            // CanExecute.
            await App.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (version == _LoadVersion)
                    IsQuerying = false;
                CommandManager.InvalidateRequerySuggested();
            }));
        }

        private void ConfigInstanceView()
        {
            lock (this.SecurPoolInquiryView.SyncObject)
            {
                using (this.SecurPoolInquiryView.DeferRefresh())
                {
                    // Live filtering on Symbol re-evaluates an item when its Symbol changes,
                    // without a full Refresh.
                    this.SecurPoolInquiryView.IsLiveSorting = true;
                    this.SecurPoolInquiryView.IsLiveFiltering = true;
                    this.SecurPoolInquiryView.LiveFilteringProperties.Add("Symbol");
                    // Items of any other type are hidden; matching items go through
                    // InstanceFilter.
                    this.SecurPoolInquiryView.Filter = item =>
                    {
                        var instance = item as OTCGetQuotaSummaryListItemViewModel;
                        return instance != null && InstanceFilter(instance);
                    };
                }
            }
        }

        /// <summary>
        /// true creates and starts the timer on first use, or re-enables it; false disables it. The
        /// tick passes false once it has refreshed.
        /// </summary>
        private void OperateConditionFilterTimer(bool bEnable)
        {
            lock (_TimerSearchLock)
            {
                if (_SearchConditionFilterTimer == null)
                {
                    if (bEnable)
                    {
                        _SearchConditionFilterTimer = new System.Windows.Threading.DispatcherTimer();
                        // Ticks every 20 ms, and each tick checks whether typing has paused.
                        _SearchConditionFilterTimer.Interval = TimeSpan.FromMilliseconds(20);
                        _SearchConditionFilterTimer.Tick += (sender, arg) =>
                        {
                            // Fires once the Milliseconds part of the time since the last edit
                            // reaches 500, or at once when the text is empty, so clearing the box
                            // refreshes on the next tick.
                            if ((DateTime.Now - _LatestConditionFilterTime).Milliseconds >= 500 || string.IsNullOrEmpty(this.ConditionFilterText))
                            {
                                App.Current.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    this.UpdateFilter();
                                }));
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
        /// <summary>
        /// Empty or whitespace text shows every row. Otherwise a case-insensitive substring match
        /// on Symbol, SymbolShortName or ShortNameSpell applies; for example, "ab" matches the
        /// symbol "XAB1".
        /// </summary>
        private bool InstanceFilter(OTCGetQuotaSummaryListItemViewModel instance)
        {
            if (string.IsNullOrWhiteSpace(this.ConditionFilterText))
                return true;
            return instance.Symbol.ToUpper().Contains(ConditionFilterText.ToUpper()) || instance.SymbolShortName.ToUpper().Contains(ConditionFilterText.ToUpper()) || instance.ShortNameSpell.ToUpper().Contains(ConditionFilterText.ToUpper());
        }

        /// <summary>
        /// 当前选中证券项
        /// </summary>
        public OTCGetQuotaSummaryListItemViewModel SelectSecurItem
        {
            get => _SelectSecurItem;
            set => UpdateProperty(ref _SelectSecurItem, value, nameof(this.SelectSecurItem));
        }

        public ICommand DoubleClickCommand
        {
            get
            {
                if (_DoubleClickCommand == null)
                    _DoubleClickCommand = new RelayCommand(
                    param =>
                    {
                        // Ignored while a load is in progress.
                        if (IsQuerying)
                        {
                            return;
                        }

                        if (this.SelectSecurItem != null)
                        {
                            this.DoApplySecurity(SelectSecurItem);
                        }
                    });
                return _DoubleClickCommand;
            }
        }

        /// <summary>
        /// 申请增券
        /// </summary>
        public void DoApplySecurity(OTCGetQuotaSummaryListItemViewModel selectItem)
        {
            // The dialog's view model is built from the selected row and becomes the window's
            // Content.
            OTCSecurityApplyViewModel securityApplyViewModel = new OTCSecurityApplyViewModel(selectItem);
            var window = new DefaultWindow()
            {
                Title = ResourcesHelper.GetResource("Res_ApplyForSecurities"),
                ShowInTaskbar = false,
                ResizeMode = ResizeMode.NoResize,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                Owner = App.Current?.MainWindow,
                Width = System.LocalizationHelper.Singleton.IsEn ? 465 : 450,
                Height = 450,
                Content = securityApplyViewModel
            };
            securityApplyViewModel.SubmitSuccessed += (o, e) =>
            {
                SubmitSuccessed?.Invoke(o, e);
            };
            // Focuses the amount box 50 ms after the window loads; BeginInvoke moves the work back
            // to the UI thread from the delay continuation.
            window.Loaded += (o, e) =>
            {
                Task.Delay(50).ContinueWith(t =>
                {
                    App.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        DoubleUpDown inputAmount = WPFHelper.FindElement<DoubleUpDown>(window, "_inputamountapply");
                        if (inputAmount != null)
                            inputAmount.Focus();
                    }));
                });
            };
            // The dialog view model closes the window by raising RequestClosing.
            securityApplyViewModel.RequestClosing += (o, e) => window.Close();
            // ShowDialog blocks until the window is closed.
            window.ShowDialog();
        }
        /// <summary>
        /// Re-runs the filter over all items; reached through the debounce timer.
        /// </summary>
        private void UpdateFilter()
        {
            if (this.SecurPoolInquiryView != null)
            {
                lock (this.SecurPoolInquiryView.SyncObject)
                {
                    this.SecurPoolInquiryView.Refresh();
                }
            }
        }

        public string ConditionFilterText
        {
            get => _ConditionFilterText;
            set
            {
                if (_ConditionFilterText != value)
                {
                    _ConditionFilterText = value;
                    OnPropertyChanged("ConditionFilterText");
                    // The edit time is stamped before the timer is armed, so the tick measures the
                    // pause from this edit.
                    _LatestConditionFilterTime = DateTime.Now;
                    // 筛选，用户输入有延时性
                    this.OperateConditionFilterTimer(true);
                }
            }
        }
    }
}
