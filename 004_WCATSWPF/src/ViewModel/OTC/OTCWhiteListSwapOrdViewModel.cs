/*
 * Loads the OTC swap-order whitelist for the current account and shows it in a filtered list view.
 * The list comes either from a per-user cache in OTCServiceUtils or from an asynchronous CATS
 * adapter request, and is narrowed to a fixed set of exchange and asset-type codes. A search text
 * setter starts a DispatcherTimer that refreshes the view's filter once typing pauses. A
 * double-click opens a modal quota application dialog for the selected item and re-raises its
 * SubmitSuccessed event. IsQuerying is set for the length of a request and gates the refresh and
 * double-click commands.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using DordeRo.Controls;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Common.Commands;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using WCATSWPF.Model;


namespace WCATSWPF.ViewModel.OTC
{
    public class OTCWhiteListSwapOrdViewModel : OTCServiceBaseViewModel
    {

       private OTCGetWhiteListSwapOrdItemViewModel _SelectWhiteListItem;

        /// <summary>
        /// Filtered, live-sorted view over _WhiteListInquirySource, built in the constructor; the
        /// grid binds to this view, not to the collection.
        /// </summary>
        public SyncNeedListCollecitonView WhiteListInquiryView { get; set; }

        public OTCGetWhiteListSwapOrdItemViewModel SelectWhiteListItem
        {
            get => _SelectWhiteListItem;
            set
            {
                UpdateProperty(ref _SelectWhiteListItem, value, nameof(SelectWhiteListItem));
            }
        }

        /// <summary>
        /// Static, so one lock object is shared by every instance of this view model; it is passed
        /// to the view and taken when the collection is rebuilt after a query.
        /// </summary>
        private static readonly object _SyncWhiteListInquiryLock = new object();

        /// <summary>
        /// Backing collection for WhiteListInquiryView. Every path fills it from a list after
        /// clearing it first, so it never holds entries from two accounts or two loads.
        /// </summary>
        private ObservableCollectionPlus<OTCGetWhiteListSwapOrdItemViewModel> _WhiteListInquirySource = new ObservableCollectionPlus<OTCGetWhiteListSwapOrdItemViewModel>();

        /// <summary>
        /// SafeCreateView may return null, so view setup is skipped in that case and the view
        /// property stays null; UpdateFilter checks for that.
        /// </summary>
        public OTCWhiteListSwapOrdViewModel()
        {
            WhiteListInquiryView = SyncNeedListCollecitonView.SafeCreateView(_WhiteListInquirySource, _SyncWhiteListInquiryLock);
            if (WhiteListInquiryView != null)
            {
                lock (WhiteListInquiryView.SyncObject)
                {
                    using (var unused = WhiteListInquiryView.DeferRefresh())
                    {
                        ConfigInstanceView();
                    }
                }
            }
        }

        /// <summary>
        /// Runs when the selected account changes. Stops with an empty list when the account has no
        /// user-id mapping or the mapped id is blank. Uses the cached list when one exists and
        /// queries the server only when it does not.
        /// </summary>
        protected override void OnCurrentAccountChanged()
        {
            _WhiteListInquirySource.Clear();
            if (CurrentAccount != null)
            {
                var AcctType = CurrentAccount.AcctType;
                var AcctAcc = CurrentAccount.Account;
                // The map key joins account type and account number with an underscore, e.g. type
                // "C" and account "123" give "C_123".
                var AcctTypeAcc = AcctType + "_" + AcctAcc;
                string UserID;
                if (WHelper.EQDAcctToUserIdMaps.TryGetValue(AcctTypeAcc, out UserID) == false)
                {
                    _WhiteListInquirySource.Clear();
                    return;
                }
                if (string.IsNullOrWhiteSpace(UserID) == false)
                {
                    // A cached list is shown without a new request; the same exchange and
                    // asset-type filter as in LoadWhiteListInfo is applied here, so cached and
                    // freshly loaded lists show the same rows.
                    var CacheWhiteList = OTCServiceUtils.GetCacheWhiteList(UserID, AcctAcc);
                    if (CacheWhiteList != null)
                    {
                        _WhiteListInquirySource.Clear();
                        CacheWhiteList.ForEach(vm =>
                        {
                            // An item is kept only if its Exchange is one of these six codes and
                            // its AssetType is one of the nine below; both comparisons are ordinal
                            // and case-sensitive.
                            if (string.Equals("XHKG", vm.Exchange) ||
                                  string.Equals("XJPX", vm.Exchange) ||
                                  string.Equals("XSES", vm.Exchange) ||
                                  string.Equals("XASX", vm.Exchange) ||
                                  string.Equals("XKRX", vm.Exchange) ||
                                  string.Equals("XSTC", vm.Exchange))
                            {
                                if (string.Equals("IDX_F", vm.AssetType) ||
                                    string.Equals("IDX_S", vm.AssetType) ||
                                    string.Equals("IR", vm.AssetType) ||
                                    string.Equals("SPT_BD", vm.AssetType) ||
                                    string.Equals("SPT_CEF", vm.AssetType) ||
                                    string.Equals("SPT_ETF", vm.AssetType) ||
                                    string.Equals("SPT_HF", vm.AssetType) ||
                                    string.Equals("SPT_OEF", vm.AssetType) ||
                                    string.Equals("SPT_S", vm.AssetType))
                                {
                                    _WhiteListInquirySource.Add(vm);
                                }
                            }
                        });
                    }
                    else
                    {
                        // With no cached list, the load runs asynchronously and the list stays
                        // empty until its reply arrives.
                        LoadWhiteListInfo();
                    }
                }
                else
                {
                    _WhiteListInquirySource.Clear();
                }
            }
        }

        private ICommand _RefreshCommand;

        public ICommand RefreshCommand
        {
            get
            {
                // The command is created on first access and reused afterwards.
                return _RefreshCommand ??
                    (_RefreshCommand = new RelayCommand(
                    (o) =>
                    {
                        if (CurrentAccount != null)
                        {
                            LoadWhiteListInfo();
                        }
                    },
                    (o) =>
                    {
                        // Refresh is disabled while a query is running;
                        // CommandManager.InvalidateRequerySuggested at the end of
                        // LoadWhiteListInfo makes WPF re-check this.
                        return !IsQuerying;
                    }));
            }
        }

        private bool _IsQuerying;

        public bool IsQuerying
        {
            get => _IsQuerying;
            set
            {
                UpdateProperty(ref _IsQuerying, value, nameof(IsQuerying));
            }
        }

        /// <summary>
        /// async void, so callers cannot await it or catch its exceptions. It requires
        /// CurrentAccount to be non-null, which both callers check. The request runs on a worker
        /// thread, the collection is rebuilt on the dispatcher, and IsQuerying is reset last.
        /// </summary>
        private async void LoadWhiteListInfo()
        {
            IsQuerying = true;

            CRetVal<List<OTCGetWhiteListSwapOrdItem>> ret = new CRetVal<List<OTCGetWhiteListSwapOrdItem>>();
            List<OTCGetWhiteListSwapOrdItemViewModel> WhiteList = new List<OTCGetWhiteListSwapOrdItemViewModel>();

            // Account type and number are captured before the await, so the reply can later be
            // compared with whatever account is current when it arrives.
            var AcctType = CurrentAccount.AcctType;
            var AcctAcc = CurrentAccount.Account;
            var AcctTypeAcc = AcctType + "_" + AcctAcc;
            string UserID;
            // Without a user-id mapping no request is sent, and IsQuerying is cleared here because
            // the reset at the end is never reached.
            if (WHelper.EQDAcctToUserIdMaps.TryGetValue(AcctTypeAcc, out UserID) == false)
            {
                IsQuerying = false;
                return;
            }

            // The reply is converted into item view models on the worker thread; WhiteList is only
            // read on the UI thread after this task finishes.
            await Task.Run(async () =>
            {
                ret = await CATSAwaitAdapter.OTCGetWhiteListSwapOrd(AcctType, AcctAcc);

                if (ret?.nRetCode == 0)
                {
                    if (ret?.retVal != null)
                    {
                        foreach (var v in ret.retVal)
                        {
                            if (v != null)
                            {
                                var WhiteListItem = new OTCGetWhiteListSwapOrdItemViewModel();
                                // Each non-null reply entry is copied into a new item view model;
                                // null entries are skipped.
                                OTCServiceUtils.CopyOTCGetWhiteListSwapOrd(WhiteListItem, v);
                                WhiteList.Add(WhiteListItem);
                            }
                        }
                    }
                }
            })
            .ContinueWith(x =>
            {
                // Invoke is synchronous, so the collection is fully rebuilt before the awaited
                // continuation completes and IsQuerying is reset.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    // A late reply for an account that is no longer current is dropped.
                    if (!string.Equals(AcctType + AcctAcc, CurrentAccount?.AcctType + CurrentAccount?.Account))
                    {
                        return;
                    }
                    // Success needs both a zero return code and a non-null list; any other result
                    // clears the list and is logged at debug level.
                    if (ret?.nRetCode == 0 && ret?.retVal != null)
                    {
                        lock (_SyncWhiteListInquiryLock)
                        {
                            _WhiteListInquirySource.Clear();
                            if (string.IsNullOrWhiteSpace(UserID) == false)
                            {
                                // The full unfiltered list is stored under the user id followed by
                                // the account number, e.g. user "U1" and account "123" give
                                // "U1123"; a blank user id skips caching but still fills the list.
                                OTCServiceUtils._DicWhiteListSwapOrd[UserID + AcctAcc] = WhiteList;
                            }
                            WhiteList.ForEach(vm =>
                            {
                                if (string.Equals("XHKG", vm.Exchange) ||
                                    string.Equals("XJPX", vm.Exchange) ||
                                    string.Equals("XSES", vm.Exchange) ||
                                    string.Equals("XASX", vm.Exchange) ||
                                    string.Equals("XKRX", vm.Exchange) ||
                                    string.Equals("XSTC", vm.Exchange))
                                {
                                    if (string.Equals("IDX_F", vm.AssetType) ||
                                        string.Equals("IDX_S", vm.AssetType) ||
                                        string.Equals("IR", vm.AssetType) ||
                                        string.Equals("SPT_BD", vm.AssetType) ||
                                        string.Equals("SPT_CEF", vm.AssetType) ||
                                        string.Equals("SPT_ETF", vm.AssetType) ||
                                        string.Equals("SPT_HF", vm.AssetType) ||
                                        string.Equals("SPT_OEF", vm.AssetType) ||
                                        string.Equals("SPT_S", vm.AssetType))
                                    {
                                        _WhiteListInquirySource.Add(vm);
                                    }
                                }
                            });
                        }
                    }
                    else
                    {
                        lock (_SyncWhiteListInquiryLock)
                        {
                            _WhiteListInquirySource.Clear();
                        }
                        WHelper.AppendEventLog(LogLevel.Debug, $"Biz {nameof(OTCWhiteListSwapOrdViewModel)} {nameof(CATSAdapter.CATSAwaitAdapter.OTCGetWhiteListSwapOrd)} failed:{ret.nRetCode}_{ret.sErrorMsg}");
                    }
                });
            });

            // Queued after the rebuild, so the refresh and double-click commands stay blocked
            // until the new rows are in place.
            await Application.Current.Dispatcher.BeginInvoke((() =>
            {
                IsQuerying = false;
                // Makes WPF re-evaluate RefreshCommand's CanExecute now that IsQuerying is false.
                CommandManager.InvalidateRequerySuggested();
            }));
        }

        /// <summary>
        /// Sets up live sorting and filtering and the filter predicate inside one deferred refresh,
        /// so the view is rebuilt once when the deferral ends rather than after each setting.
        /// </summary>
        private void ConfigInstanceView()
        {
            lock (WhiteListInquiryView.SyncObject)
            {
                using (var unused = WhiteListInquiryView.DeferRefresh())
                {
                    WhiteListInquiryView.IsLiveSorting = true;
                    WhiteListInquiryView.IsLiveFiltering = true;

                    // Only Symbol is watched live, so an edit to an item's Symbol re-filters that
                    // item at once, while edits to Spell or SymbolShortName wait for the next
                    // Refresh.
                    WhiteListInquiryView.LiveFilteringProperties.Add(nameof(OTCGetWhiteListSwapOrdItemViewModel.Symbol));

                    // Anything that is not a whitelist item view model is hidden; items are passed
                    // to InstanceFilter.
                    WhiteListInquiryView.Filter = item =>
                    {
                        OTCGetWhiteListSwapOrdItemViewModel vm = item as OTCGetWhiteListSwapOrdItemViewModel;
                        if (vm != null)
                        {
                            return InstanceFilter(vm);
                        }
                        return false;
                    };
                }
            }
        }

        private string _ConditionFilterText = string.Empty;

        public string ConditionFilterText
        {
            get => _ConditionFilterText;
            set
            {
                // Setting the same text again does nothing and does not restart the timer.
                if (_ConditionFilterText != value)
                {
                    _ConditionFilterText = value;

                    this.OnPropertyChanged(nameof(ConditionFilterText));

                    // Each keystroke stamps the time and enables the timer; the timer's tick
                    // decides when enough time has passed since the last stamp to refresh the
                    // view.
                    _LatestConditionFilterTime = DateTime.Now;
                    OperateConditionFilterTimer(true);
                }
            }
        }

        private DispatcherTimer _SearchConditionFilterTimer;
        /// <summary>
        /// Time of the last ConditionFilterText change, read by the timer tick.
        /// </summary>
        private DateTime _LatestConditionFilterTime = DateTime.MinValue;
        private object _TimerSearchLock = new object();

        /// <summary>
        /// Creates and starts the timer on the first enable, and afterwards only switches it on or
        /// off, so one timer and one Tick handler exist per instance.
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
                        // The timer ticks every 20 ms while enabled, checking whether to apply the
                        // filter.
                        _SearchConditionFilterTimer.Interval = TimeSpan.FromMilliseconds(20);
                        _SearchConditionFilterTimer.Tick += (sender, arg) =>
                        {
                            // Compares the milliseconds part of the time since the last change
                            // with 500; an empty search text refreshes on the first tick so the
                            // full list comes back immediately.
                            if ((DateTime.Now - _LatestConditionFilterTime).Milliseconds >= 500 || string.IsNullOrEmpty(ConditionFilterText))
                            {
                                Application.Current.Dispatcher.BeginInvoke(() =>
                                {
                                    UpdateFilter();
                                });
                                // The timer turns itself off after queueing one refresh, and the
                                // next text change turns it back on.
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
        /// Blank search text shows every row. Otherwise the text is matched case-insensitively as a
        /// substring of Symbol, Spell or SymbolShortName, e.g. "ab" matches Symbol "XAB1" because
        /// "XAB1" contains "AB".
        /// </summary>
        private bool InstanceFilter(OTCGetWhiteListSwapOrdItemViewModel instance)
        {
            if (string.IsNullOrWhiteSpace(ConditionFilterText))
            {
                return true;
            }
            else
            {
                return instance.Symbol.ToUpper().Contains(ConditionFilterText.ToUpper()) ||
                    instance.Spell.ToUpper().Contains(ConditionFilterText.ToUpper()) ||
                    instance.SymbolShortName.ToUpper().Contains(ConditionFilterText.ToUpper());
            }
        }

        /// <summary>
        /// Raised again here whenever a quota dialog opened by DoApplyQuota reports a successful
        /// submit; the sender is the dialog's view model.
        /// </summary>
        public EventHandler SubmitSuccessed;

        private ICommand _DoubleClickCommand;

        public ICommand DoubleClickCommand
        {
            get
            {
                return _DoubleClickCommand ??
                    (_DoubleClickCommand = new RelayCommand(
                    (param) =>
                    {
                        // Double-clicks are ignored while a query is running, so a dialog is not
                        // opened for a list that is about to be replaced.
                        if (IsQuerying)
                        {
                            return;
                        }

                        if (SelectWhiteListItem != null)
                        {
                            DoApplyQuota(SelectWhiteListItem);
                        }
                    }));
            }
        }

        /// <summary>
        /// Opens a fixed-size quota application dialog for the given item, owned by the main
        /// window, and blocks until the dialog closes.
        /// </summary>
        public void DoApplyQuota(OTCGetWhiteListSwapOrdItemViewModel selectItem)
        {
            var viewModel = new OTCQuotaApplyViewModel(selectItem);

            DefaultWindow window = new DefaultWindow()
            {
                Title = ResourcesHelper.GetResource("Res_QuotaApplication", null),
                ShowInTaskbar = false,
                ResizeMode = System.Windows.ResizeMode.NoResize,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                Width = 420,
                Height = 360,
                Owner = System.Windows.Application.Current.MainWindow,
                Content = viewModel,
            };

            viewModel.SubmitSuccessed += (o, e) =>
            {
                SubmitSuccessed?.Invoke(o, e);
            };

            // Focus is set 50 ms after the window loads and is dispatched back to the UI thread;
            // the lookup is by element name, and if no DoubleUpDown with that name is found the
            // focus step is skipped.
            window.Loaded += (o, e) =>
            {
                Task.Delay(50).ContinueWith((t) =>
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        DoubleUpDown doubleUpDown = WPFHelper.FindElement<DoubleUpDown>(window, "_inputamountapply");
                        doubleUpDown?.Focus();
                    }));
                });
            };

            // The dialog's view model closes its own window by raising RequestClosing.
            viewModel.RequestClosing += (o, e) =>
            {
                window.Close();
            };

            window.ShowDialog();
        }

        /// <summary>
        /// Re-runs the filter predicate over all items under the view's own lock; it does nothing
        /// when the view was never created.
        /// </summary>
        private void UpdateFilter()
        {
            if (WhiteListInquiryView != null)
            {
                lock (WhiteListInquiryView.SyncObject)
                {
                    WhiteListInquiryView.Refresh();
                }
            }
        }
    }
}
