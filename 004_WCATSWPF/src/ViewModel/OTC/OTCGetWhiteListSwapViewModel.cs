/*
 * Shows the swap white list of the current account in a filterable grid and works out whether that
 * account is a SwapALL super account. An account change, selecting the view and the refresh
 * command each clear the grid and call LoadWhiteList. LoadWhiteList fetches through a per-account
 * IntervalLimitFunc kept in a static dictionary shared by all instances. It then swaps the rows in
 * on the UI thread, under the same static lock the collection view uses. Typing into
 * ConditionFilterText arms a dispatcher timer that refreshes the view later, so the filter is not
 * re-run on every keystroke.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.DataModel;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.OTC
{
    public class OTCGetWhiteListSwapViewModel : OTCServiceBaseViewModel
    {
        /// <summary>
        /// Static, so the view of every instance shares one lock; LoadWhiteList takes it when it
        /// replaces the rows.
        /// </summary>
        private static readonly object _SyncWhiteListSwapLock = new object();
        private ICommand _RefreshCommand;
        private bool _IsQuerying = false;
        private bool _IsSelected = false;
        /// <summary>
        /// Set by ConditionFilterText on each change; the filter timer tick measures elapsed time
        /// from this value.
        /// </summary>
        private DateTime _LatestConditionFilterTime = DateTime.MinValue;
        public SyncNeedListCollecitonView WhiteListSwapView { get; set; }
        private ObservableCollectionPlus<OTCGetWhiteListSwapItemViewModel> _WhiteListSwapSource = new ObservableCollectionPlus<OTCGetWhiteListSwapItemViewModel>();
        #region 定时筛选工具
        private DispatcherTimer _SearchConditionFilterTimer = null;
        /// <summary>
        /// 1800000 ms, that is 30 minutes, passed as the interval to every IntervalLimitFunc
        /// created in GetLimitWhiteListFunc.
        /// </summary>
        private const int IntervalTime = 1800000;
        /// <summary>
        /// Guards the creation and enabling of the filter timer.
        /// </summary>
        private object _TimerSearchLock = new object();
        #endregion
        /// <summary>
        /// Static cache of one fetch function per account, keyed by account type and account joined
        /// with no separator; this code adds entries and never removes them.
        /// </summary>
        private static Dictionary<string, IntervalLimitFunc<List<OTCGetWhiteListSwapItemViewModel>>> _LimitWhiteListFuncDic = new Dictionary<string, IntervalLimitFunc<List<OTCGetWhiteListSwapItemViewModel>>>();

        public OTCGetWhiteListSwapViewModel() : base()
        {
            // The view wraps the source collection together with the static lock, so the rows can
            // be updated from other threads.
            WhiteListSwapView = SyncNeedListCollecitonView.SafeCreateView(_WhiteListSwapSource, _SyncWhiteListSwapLock);
            if (WhiteListSwapView != null)
            {
                // Configuration runs under the view's lock with refresh deferred, so the filter
                // and live-shaping settings take effect in one refresh. ConfigInstanceView takes
                // the same lock again, which Monitor allows on the same thread.
                lock (WhiteListSwapView.SyncObject)
                using (WhiteListSwapView.DeferRefresh())
                {
                    ConfigInstanceView();
                }
            }
        }

        private void ConfigInstanceView()
        {
            lock (WhiteListSwapView.SyncObject)
            using (WhiteListSwapView.DeferRefresh())
            {
                // Live filtering on Symbol re-runs the filter for a row when its Symbol changes,
                // without a full Refresh.
                WhiteListSwapView.IsLiveSorting = true;
                WhiteListSwapView.IsLiveFiltering = true;
                WhiteListSwapView.LiveFilteringProperties.Add("Symbol");
                    // Any item that is not an OTCGetWhiteListSwapItemViewModel is hidden.
                    WhiteListSwapView.Filter = x =>
                    {
                        OTCGetWhiteListSwapItemViewModel b = x as OTCGetWhiteListSwapItemViewModel;
                        return b == null ? false : InstanceFilter(b);
                    };
            }
        }
        /// <summary>
        /// Case-insensitive substring match on Symbol or SymbolName; blank or whitespace filter
        /// text shows every row. For example, the filter "ab" matches the Symbol "XAB1" because
        /// both sides are upper-cased first.
        /// </summary>
        private bool InstanceFilter(OTCGetWhiteListSwapItemViewModel instance)
        {
            if (string.IsNullOrWhiteSpace(ConditionFilterText))
            {
                return true;
            }

            return (instance.Symbol.ToUpper().Contains(ConditionFilterText.ToUpper()) || instance.SymbolName.ToUpper().Contains(ConditionFilterText.ToUpper()));
        }
        /// <summary>
        /// Clears the rows at once so the previous account's list never shows under the new
        /// account. It then starts the white-list load and the super-account check, and awaits
        /// neither. With no current account the grid just stays empty.
        /// </summary>
        protected override void OnCurrentAccountChanged()
        {
            _WhiteListSwapSource.Clear();
            if (CurrentAccount != null)
            {
                string account = CurrentAccount.Account;
                string acctType = CurrentAccount.AcctType;
                LoadWhiteList(acctType, account);
                GetSuperAcct(acctType, account);
            }
        }

        /// <summary>
        /// Maps the account to a user ID through EQDAcctToUserIdMaps, then looks for cached party
        /// info for that user and account; a trimmed PdSubClass of SwapALL means super account. On
        /// a cache miss it fetches party info, caches each returned entry under its user ID and
        /// contract ID, and checks the cache again. Returns false when no user ID is mapped, when a
        /// TimeoutException or CATSBizException is caught and logged, or when nothing matches.
        /// </summary>
        private async Task<bool> IsSuperAcct(string acctType, string acct)
        {
            bool issuperacct = false;
            string acctkey = acctType + "_" + acct;
            string userID;
            WHelper.EQDAcctToUserIdMaps.TryGetValue(acctkey, out userID);
            if (!userID.IsNullOrEmptyOrWhiteSpace())
            {
                var cachedAcctPartInfo = OTCServiceUtils.GetCachePartInfo(userID, acct);
                if (cachedAcctPartInfo != null)
                {
                    if (cachedAcctPartInfo.PdSubClass.Trim() == "SwapALL")
                        issuperacct = true;
                }
                else
                {
                    try
                    {

                        // The request is bounded at 5 seconds through Helpers.WithTimeout.
                        var partyInfo = await Helpers.WithTimeout(CATSAwaitAdapter.OTCGetPartyInfo(acctType, acct), TimeSpan.FromSeconds(5), ResourcesHelper.GetResource("Res_GetMovingAverageTimeout", null));
                        if (partyInfo != null && partyInfo.nRetCode == 0 && partyInfo?.retVal != null)
                        {
                            foreach (var item in partyInfo.retVal)
                            {
                                if (item != null)
                                {
                                    OTCGetPartyInfoItemViewModel otcItem = new OTCGetPartyInfoItemViewModel();
                                    OTCServiceUtils.CopyOTCGetPartyInfo(otcItem, item);
                                    foreach (var data in otcItem.Data)
                                    {
                                        // Caching every contract lets the cache lookup just below,
                                        // and later calls, find this account without another
                                        // request.
                                        OTCServiceUtils.AddCachePartInfo(otcItem.UserId, data.ContractId, data);
                                    }
                                }
                            }
                            var swapResult = OTCServiceUtils.GetCachePartInfo(userID, acct);
                            if (swapResult != null && swapResult.PdSubClass.Trim() == "SwapALL")
                            {
                                issuperacct = true;
                            }
                        }
                        else
                        {
                            WHelper.AppendEventLog(Const.LogLevel.Debug, $"Biz OTCTradeQuotaInstructViewModel OTCGetPartyInfo failed:{partyInfo.nRetCode}_{partyInfo.sErrorMsg}");
                        }
                    }
                    catch (TimeoutException)
                    {
                        CRetVal<List<OTCGetPartyInfoItem>> retVal = new CRetVal<List<OTCGetPartyInfoItem>>()
                        {
                            nRetCode = -1,
                            sErrorMsg = "time out",
                            retVal = new List<OTCGetPartyInfoItem>()
                        };
                        WHelper.AppendEventLog(Const.LogLevel.Error, "Biz OTCGetPartyInfo " + retVal.sErrorMsg);
                    }
                    catch (CATSBizException exp)
                    {
                        CRetVal<List<RccRiskCheck13Params>> retVal = new CRetVal<List<RccRiskCheck13Params>>()
                        {
                            nRetCode = -1,
                            sErrorMsg = exp.ToString(),
                            retVal = new List<RccRiskCheck13Params>()
                        };
                        WHelper.AppendEventLog(Const.LogLevel.Error, "Biz OTCGetPartyInfo " + retVal.sErrorMsg);
                    }
                }
            }
            return issuperacct;
        }

        /// <summary>
        /// Runs the check on a thread-pool thread and writes the outcome to IsEqdSuperAcct; callers
        /// do not wait for it.
        /// </summary>
        private async void GetSuperAcct(string acctType, string acct)
        {
            await Task.Run(() =>
            {
                IsEqdSuperAcct = IsSuperAcct(acctType, acct).Result;
            });
        }


        public ICommand RefreshCommand
        {
            get
            {
                // Built once. It can run only while IsQuerying is false, and LoadWhiteList calls
                // InvalidateRequerySuggested so the button re-enables after a load.
                if (_RefreshCommand == null)
                    _RefreshCommand = new RelayCommand(o =>
                    {
                        _WhiteListSwapSource.Clear();
                        if (CurrentAccount != null)
                        {
                            LoadWhiteList(CurrentAccount.AcctType, CurrentAccount.Account);
                        }
                    }, o => !IsQuerying);
                return _RefreshCommand;
            }
        }
        public bool IsQuerying
        {
            get
            {
                return _IsQuerying;
            }
            set
            {
                UpdateProperty(ref _IsQuerying, value);
            }
        }

        public bool IsSelected
        {
            get
            {
                return _IsSelected;
            }
            set
            {
                // Selecting the view reloads the current account's list; deselecting does nothing
                // more.
                if (_IsSelected != value)
                {
                    _IsSelected = value;
                    OnPropertyChanged("IsSelected");
                    if (_IsSelected == true)
                        OnCurrentAccountChanged();
                }
            }
        }
        /// <summary>
        /// Creates and starts a 20 ms polling timer on the first enable; after that it only toggles
        /// IsEnabled. The tick refreshes the view and then calls this method with false, so each
        /// burst of filter edits leads to one refresh.
        /// </summary>
        void OperateConditionFilterTimer(bool bEnable)
        {
            lock (_TimerSearchLock)
            {
                if (_SearchConditionFilterTimer == null)
                {
                    if (bEnable)
                    {
                        _SearchConditionFilterTimer = new DispatcherTimer();
                        _SearchConditionFilterTimer.Interval = TimeSpan.FromMilliseconds(20);
                        _SearchConditionFilterTimer.Tick += (s, arg) =>
                        {
                            // Refreshes once the Milliseconds part of the time since the last edit
                            // reaches 500, or at once when the text has been cleared.
                            if ((DateTime.Now - _LatestConditionFilterTime).Milliseconds >= 500 || string.IsNullOrEmpty(ConditionFilterText))
                            {
                                Application.Current.Dispatcher.BeginInvoke(() =>
                                {
                                    UpdateFilter();
                                });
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
            if (WhiteListSwapView != null)
            {
                // Refresh re-runs InstanceFilter on every row; holding the view's lock keeps it
                // from overlapping updates made on other threads.
                lock (WhiteListSwapView.SyncObject)
                {
                    WhiteListSwapView.Refresh();
                }
            }
        }
        private string _ConditionFilterText = string.Empty;
        public string ConditionFilterText
        {
            get
            {
                return _ConditionFilterText;
            }
            set
            {
                if (_ConditionFilterText != value)
                {
                    _ConditionFilterText = value;
                    OnPropertyChanged("ConditionFilterText");
                    // Timestamp read by the timer tick so typing can settle before the refresh.
                    _LatestConditionFilterTime = DateTime.Now;

                    OperateConditionFilterTimer(true);
                }
            }
        }
        /// <summary>
        /// 加载客户白名单
        /// </summary>
        private async void LoadWhiteList(string AcctType, string Account)
        {
            // IsQuerying is true only while the fetch runs. The results are applied on the UI
            // thread, and only if AcctType plus Account still equals the current account, so a
            // late reply for an account the user has already left is dropped.
            List<OTCGetWhiteListSwapItemViewModel> ret = new List<OTCGetWhiteListSwapItemViewModel>();
            // Task.Run with an async lambda completes only when the awaited fetch has finished, so
            // the continuation sees the filled ret.
            await Task.Run(async () =>
            {
                IsQuerying = true;

                ret = await GetLimitWhiteListFunc(AcctType, Account).DoFunc();

                IsQuerying = false;
            }).ContinueWith((x) =>
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    lock (_SyncWhiteListSwapLock)
                    {
                        if (string.Equals(AcctType + Account, this.CurrentAccount?.AcctType + this.CurrentAccount?.Account))
                        {
                            _WhiteListSwapSource.Clear();
                            _WhiteListSwapSource.InsertRange(ret);
                        }
                    }
                });
            });
            // Makes WPF re-query CanExecute, so RefreshCommand picks up the change in IsQuerying.
            await Application.Current.Dispatcher.BeginInvoke(() =>
            {
                CommandManager.InvalidateRequerySuggested();
            });
        }

        /// <summary>
        /// Returns the cached function for this account, or creates and stores one. That function
        /// calls OTCGetWhiteListSwap and logs and returns null when nRetCode is non-zero. Otherwise
        /// it converts each non-null item into a row view model, and an empty reply gives an empty
        /// list.
        /// </summary>
        private static IntervalLimitFunc<List<OTCGetWhiteListSwapItemViewModel>> GetLimitWhiteListFunc(string acctType, string acct)
        {
            string account = acctType + acct;
            IntervalLimitFunc<List<OTCGetWhiteListSwapItemViewModel>> limitFunc;
            if (!_LimitWhiteListFuncDic.TryGetValue(account, out limitFunc))
            {
                limitFunc = new IntervalLimitFunc<List<OTCGetWhiteListSwapItemViewModel>>(IntervalTime, async () =>
                {
                    List<OTCGetWhiteListSwapItemViewModel> retList = new List<OTCGetWhiteListSwapItemViewModel>();
                    CRetVal<List<OTCGetWhiteListSwapItem>> list = await CATSAwaitAdapter.OTCGetWhiteListSwap(acctType, acct);
                    if (list.nRetCode != 0)
                    {
                        WHelper.AppendEventLog(Const.LogLevel.Debug, $"Biz OTCGetWhiteListSwapViewModel OTCGetWhiteListSwap failed:{list.nRetCode}_{list.sErrorMsg}");
                        return null;
                    }
                    if(list?.retVal != null && list?.retVal.Count > 0)
                    {
                        foreach (OTCGetWhiteListSwapItem item in list?.retVal)
                        {
                            if (item != null)
                            {
                                OTCGetWhiteListSwapItemViewModel otcItem = new OTCGetWhiteListSwapItemViewModel();
                                OTCServiceUtils.CopyOTCGetWhiteListSwap(otcItem, item);
                                retList.Add(otcItem);
                            }
                        }
                    }

                    return retList;
                }, true);
                _LimitWhiteListFuncDic[account] = limitFunc;
            }
            return limitFunc;
        }

    }
}
