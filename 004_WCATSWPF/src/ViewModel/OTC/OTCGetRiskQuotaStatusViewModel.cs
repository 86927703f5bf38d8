/*
 * Shows the risk-quota status rows for the current account in a filtered, live-updating collection
 * view. A change of account, or the refresh command, starts an asynchronous backend query. The
 * rows are built on a worker thread, and the list is replaced on the UI thread only if no newer
 * query has started since. Typing in the filter text or choosing an apply status restarts a short
 * dispatcher timer. When the timer fires it refreshes the view, so the filter predicate runs again
 * over the rows without fetching data again.
 */
using CATSBizManager_CSharp;
using WCATSWPF.Common;
using WCATSWPF.ViewModel;
using WCATSWPF.ViewModel.Trade.EQD;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using WCATSWPF.Helper;
using WCATSWPF.CATSAdapter;
using System.Windows.Threading;
using WCATSWPF.Const;
using System.Windows;
using System.Windows.Input;

namespace WCATSWPF.ViewModel.OTC
{
    /// <summary>
    /// 忽略 额度查询状态ViewModel
    /// </summary>
    public class OTCGetRiskQuotaStatusViewModel : OTCServiceBaseViewModel
    {
        /// <summary>
        /// Static, so every instance shares this lock, which guards the source collection both for
        /// the view and for the load continuation.
        /// </summary>
        private static readonly object _SyncRiskQuotaStatusInquiryLock = new object();

        /// <summary>
        /// 额度状态列表
        /// </summary>
        public SyncNeedListCollecitonView RiskQuotaStatusInquiryView { get; set; }
        /// <summary>
        /// The source list that the view wraps; it is changed only under the shared lock.
        /// </summary>
        private ObservableCollection<OTCGetRiskQuotaStatusItemViewModel> _RiskQuotaStatusInquirySource = new ObservableCollection<OTCGetRiskQuotaStatusItemViewModel>();

        /// <summary>
        /// 刷新
        /// </summary>
        private ICommand _RefreshCommand;

        /// <summary>
        /// 是否正在查询
        /// </summary>
        private bool _IsQuerying;

        /// <summary>
        /// 查询序号，只接受最近一次查询的结果
        /// </summary>
        private int _LoadVersion;

        #region 过滤条件
        /// <summary>
        /// 委托状态
        /// </summary>
        public Dictionary<string, string> _OrderStatusList = OTCServiceUtils.EIsvalid.Filter(true, "0", "1", "-1");

        private DispatcherTimer _SearchConditionFilterTimer;
        private string _ConditionFilterText = string.Empty;
        private string _ApplyStatus;
        private DateTime _LatestConditionFilterTime = DateTime.MinValue;
        private object _TimerSearchLock = new object();
        #endregion
        public OTCGetRiskQuotaStatusViewModel()
        {
            // Monitor locks are re-entrant, so ConfigInstanceView can take SyncObject again inside
            // this lock, and its nested DeferRefresh simply joins this one.
            RiskQuotaStatusInquiryView = SyncNeedListCollecitonView.SafeCreateView(_RiskQuotaStatusInquirySource, _SyncRiskQuotaStatusInquiryLock);
            if (RiskQuotaStatusInquiryView != null)
            {
                lock (RiskQuotaStatusInquiryView.SyncObject)
                {
                    using (RiskQuotaStatusInquiryView.DeferRefresh())
                    {
                        ConfigInstanceView();
                    }
                }
            }
        }

        protected override void OnCurrentAccountChanged()
        {
            // The old account's rows are dropped first, so a null account leaves the list empty
            // with no query.
            _RiskQuotaStatusInquirySource.Clear();
            if (CurrentAccount != null)
            {
                LoadRiskQuotaStatusInquiry();
            }
        }

        public ICommand RefreshCommand
        {
            get
            {
                if (_RefreshCommand == null)
                {
                    // Refresh cannot execute while IsQuerying is true; the load ends by re-raising
                    // CanExecute so the button comes back.
                    _RefreshCommand = new RelayCommand(o =>
                    {
                        if (CurrentAccount != null)
                        {
                            LoadRiskQuotaStatusInquiry();
                        }
                    }, o =>
                    {
                        return !IsQuerying;
                    });
                }
                return _RefreshCommand;
            }
        }
     
        public bool IsQuerying
        {
            get { return _IsQuerying; }
            set { UpdateProperty(ref _IsQuerying, value); }
        }

        public Dictionary<string, string> OrderStatusList
        {
            get { return _OrderStatusList; }
            set { UpdateProperty(ref _OrderStatusList, value); }
        }
        #region view
        private void ConfigInstanceView()
        {
            lock (RiskQuotaStatusInquiryView.SyncObject)
            {
                using (RiskQuotaStatusInquiryView.DeferRefresh())
                {
                    RiskQuotaStatusInquiryView.IsLiveSorting = true;
                    RiskQuotaStatusInquiryView.IsLiveFiltering = true;

                    //这个与onPropertyChanged，不过他也是每次设置一个字段就触发一次filter
                    RiskQuotaStatusInquiryView.LiveFilteringProperties.Add(nameof(OTCGetRiskQuotaStatusItemViewModel.Symbol));

                    RiskQuotaStatusInquiryView.Filter = item =>
                    {
                        var instance = item as OTCGetRiskQuotaStatusItemViewModel;
                        return instance != null && InstanceFilter(instance);
                    };
                }
            }
        }
        #endregion
        #region filter
        /// <summary>
        /// 更新查询条件
        /// </summary>
        public string ConditionFilterText
        {
            get { return _ConditionFilterText; }
            set
            {
                if (_ConditionFilterText != value)
                {
                    _ConditionFilterText = value;

                    this.OnPropertyChanged("ConditionFilterText");

                    // The edit time is recorded so the timer can wait until typing pauses before
                    // it refilters.
                    _LatestConditionFilterTime = DateTime.Now;
                    OperateConditionFilterTimer(true);
                }
            }
        }
        /// <summary>
        /// Creates the 20 ms timer on the first enable and afterwards only toggles IsEnabled; a
        /// disable call before any timer exists does nothing.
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
                            // Fires when the Milliseconds part of the time since the last edit
                            // reaches 500, or when the text is empty, so clearing the box
                            // refilters on the next tick; it then queues UpdateFilter and disables
                            // the timer until the next edit.
                            if ((DateTime.Now - _LatestConditionFilterTime).Milliseconds >= 500 || string.IsNullOrEmpty(ConditionFilterText))
                            {
                                System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    UpdateFilter();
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

        private void UpdateFilter()
        {
            if (RiskQuotaStatusInquiryView != null)
            {
                lock (RiskQuotaStatusInquiryView.SyncObject)
                {
                    RiskQuotaStatusInquiryView.Refresh();
                }
            }
        }

        /// <summary>
        /// With both criteria blank, every row passes. Otherwise the symbol or short name must
        /// contain the text, ignoring case. When ApplyStatus is empty, Contains("") is true for any
        /// string, so only the text test applies. Example: text "" and status "1" keeps just the
        /// rows whose upper-cased IsValid equals "1".
        /// </summary>
        private bool InstanceFilter(OTCGetRiskQuotaStatusItemViewModel instance)
        {
            if (string.IsNullOrWhiteSpace(ConditionFilterText) && string.IsNullOrWhiteSpace(ApplyStatus))
            {
                return true;
            }

            if ((instance.Symbol.ToUpper().Contains(ConditionFilterText.ToUpper()) || instance.SymbolShortName.ToUpper().Contains(ConditionFilterText.ToUpper())))
            {
                if (string.IsNullOrEmpty(ApplyStatus))
                {
                    return instance.IsValid.ToUpper().Contains("");
                }
                else
                {
                    // Only IsValid is upper-cased; ApplyStatus is compared as given, so it must
                    // already be in the same case.
                    return instance.IsValid.ToUpper().Equals(ApplyStatus);
                }
            }
            return false;
        }
        /// <summary>
        /// 状态
        /// </summary>
        public string ApplyStatus
        {
            get { return _ApplyStatus; }
            set
            {
                if (_ApplyStatus != value)
                {
                    _ApplyStatus = value;

                    OnPropertyChanged("ApplyStatus");

                    // A status change goes through the same delayed timer as text edits, so both
                    // criteria are applied together in one refresh.
                    _LatestConditionFilterTime = DateTime.Now;
                    OperateConditionFilterTimer(true);
                }
            }
        }
        #endregion
        #region 
        /// <summary>
        /// 加载额度申请查询
        /// </summary>
        private async void LoadRiskQuotaStatusInquiry()
        {
            IsQuerying = true;
            CRetVal<List<OTCGetRiskQuotaStatusItem>> ret = new CRetVal<List<OTCGetRiskQuotaStatusItem>>();
            List<OTCGetRiskQuotaStatusItemViewModel> RiskQuotaStatus = new List<OTCGetRiskQuotaStatusItemViewModel>();
            // The account and the query number are captured before awaiting, so the result is tied
            // to this request. Example: if loads 1 and 2 both run, load 1's continuation sees
            // _LoadVersion == 2 and discards its rows.
            var account = CurrentAccount;
            int version = ++_LoadVersion;
            await Task.Run(async () =>
            {
                // Rows are converted to item view models on the worker thread; null items are
                // skipped, and a non-zero return code yields no rows.
                ret = await CATSAwaitAdapter.OTCGetRiskQuotaStatus(account.AcctType, account.Account);
                IsQuerying = false;
                if (ret?.nRetCode == 0)
                {
                    // 额度申请列表
                    if (ret?.retVal != null)
                    {
                        foreach (var item in ret.retVal)
                        {
                            if (item != null)
                            {
                                var vm = new OTCGetRiskQuotaStatusItemViewModel();
                                OTCServiceUtils.CopyOTCGetRiskQuotaStatus(vm, item);
                                RiskQuotaStatus.Add(vm);
                            }
                        }
                    }
                }
            }).ContinueWith(x =>
            {
                // Invoke runs synchronously on the UI thread, so the awaited continuation task
                // finishes only after the list has been updated.
                System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    if (version != _LoadVersion)
                    {
                        return;
                    }
                    IsQuerying = false;
                    if (ret?.nRetCode == 0 && ret?.retVal != null)
                    {
                        // 额度申请列表
                        lock (_SyncRiskQuotaStatusInquiryLock)
                        {
                            // Clear then AddRange under the lock replaces the whole list in one
                            // step for this query; a failed query empties it and logs the code and
                            // message at Debug level.
                            _RiskQuotaStatusInquirySource.Clear();
                            _RiskQuotaStatusInquirySource.AddRange(RiskQuotaStatus);
                        }
                    }
                    else // 失败
                    {
                        lock (_SyncRiskQuotaStatusInquiryLock)
                        {
                            _RiskQuotaStatusInquirySource.Clear();
                        }
                        WHelper.AppendEventLog(LogLevel.Debug, $"Biz OTCGetRiskQuotaStatus failed:{ret.nRetCode}_{ret.sErrorMsg}");
                    }
                }));
            });
            // Runs after the list update and makes WPF re-check CanExecute, so the refresh command
            // becomes enabled again once IsQuerying is false.
            await System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                CommandManager.InvalidateRequerySuggested();
            }));
        }
        #endregion
    }
}
