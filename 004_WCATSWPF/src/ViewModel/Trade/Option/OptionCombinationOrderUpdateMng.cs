/*
 * Loads option combination orders for one account in two ways. OptionCombinationOrderUpdateMng
 * keeps a growing, deduplicated collection: each Refresh queries every combination order, updates
 * rows it already has by order number, and appends new ones under a lock shared with the UI view.
 * OptionCombinationOrderUpdateMngForPage shows one page at a time. It treats the position strings
 * the server returns as cursors on a small stack that the refresh, previous and next commands push
 * and pop. Its commands are disabled while a query is running.
 * OptionCombinationOrderUpdateViewModel is the row type, holding both legs' codes, names, hold
 * types and amounts.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.Trade.Option
{
    public class OptionCombinationOrderUpdateMng
    {
        public string AcctType { get; set; }
        public string Acct { get; set; }

        public OptionCombinationOrderUpdateMng(string acctType, string acct)
        {
            AcctType = acctType;
            Acct = acct;
        }

        #region private property&variant

        /// <summary>
        /// Order number to row. This is the lookup that prevents duplicates. Nothing is ever
        /// removed, so orders missing from later query results stay listed.
        /// </summary>
        private ConcurrentDictionary<string, OrderUpdateViewModel> _mapOrders = new ConcurrentDictionary<string, OrderUpdateViewModel>();
        private ObservableCollectionEx<OrderUpdateViewModel> _Orders = new ObservableCollectionEx<OrderUpdateViewModel>();
        /// <summary>
        /// Handed out by GetCollectionSynchronizationLock. It must be held whenever _Orders changes
        /// so a synchronized view can read the collection alongside the writes.
        /// </summary>
        private object _CollectionSynchronizationLock = new object();
        #endregion

        public object GetCollectionSynchronizationLock()
        {
            return _CollectionSynchronizationLock;
        }

        /// <summary>
        /// Declared async void, so callers cannot await completion. Blank account type or account
        /// skips the query entirely.
        /// </summary>
        public async void Refresh()
        {
            if (string.IsNullOrEmpty(AcctType) || string.IsNullOrEmpty(Acct))
            {
                return;
            }
            var UpdateList = await CATSAdapter.CATSAwaitAdapter.QueryOptionCombinationOrderUpdates(AcctType, Acct);
            UpdateList.ForEach(x =>
            {
                OrderUpdateViewModel order = null;
                // Known orders are updated in place without the lock, since only their properties
                // change, not the collection's membership.
                if (_mapOrders.TryGetValue(x.orderNo, out order))
                {
                    CATSAdapter.CATSAwaitAdapter.CopyOptionCombinationOrderUpdate(order as OptionCombinationOrderUpdateViewModel, x);
                }
                else
                {
                    var subViewModel = new OptionCombinationOrderUpdateViewModel();
                    CATSAdapter.CATSAwaitAdapter.CopyOptionCombinationOrderUpdate(subViewModel, x);
                    // Set after the copy, so new rows always carry this manager's account,
                    // whatever the copy wrote.
                    subViewModel.AcctType = AcctType;
                    subViewModel.Acct = Acct;
                    lock (_CollectionSynchronizationLock)
                    {
                        // The map and the collection change together under one lock so they stay
                        // in step.
                        _mapOrders[x.orderNo] = subViewModel;
                        _Orders.Add(subViewModel);
                    }
                }
            });
        }

        /// <summary>
        /// Returns the live collection itself. Readers should use GetCollectionSynchronizationLock.
        /// </summary>
        public ObservableCollection<OrderUpdateViewModel> SubOrders()
        {
            return _Orders;
        }
    }

    /// <summary>
    /// Pager over combination orders for one account. Refresh must run once before next or previous
    /// can do anything, because the flags start false and the cursor stack starts with one entry.
    /// </summary>
    public class OptionCombinationOrderUpdateMngForPage : BaseViewModel
    {
        public string AcctType { get; set; }
        public string Acct { get; set; }
        /// <summary>
        /// Page size sent with every query.
        /// </summary>
        public int RequestNum { get; set; } = 20;
        public SyncNeedListCollecitonView OrderUpdateView { get; set; }

        private ICommand _RefreshCurrentPageCommand;
        private ICommand _FetchPrevPageCommand;
        private ICommand _FetchNextPageCommand;

        /// <summary>
        /// Cursor stack. The second-to-last entry begins the shown page and the last entry begins
        /// the next page; an empty last entry means there is no next page. Trace: [""] → refresh →
        /// ["", c1] → next → ["", c1, c2] → previous → ["", c1'].
        /// </summary>
        private List<string> PositionStrList { get; set; } = new List<string>();
        private ObservableCollection<OptionCombinationOrderUpdateViewModel> OrderUpdates { get; set; } = new ObservableCollection<OptionCombinationOrderUpdateViewModel>();
        private object OrderUpdateSyncObject { get; set; } = new object();
        public OptionCombinationOrderUpdateMngForPage(string acctType, string acct)
        {
            AcctType = acctType;
            Acct = acct;
            // Created once. The view and every page change share OrderUpdateSyncObject.
            OrderUpdateView = SyncNeedListCollecitonView.SafeCreateView(OrderUpdates, OrderUpdateSyncObject);
            // The empty string is the cursor of the first page, so the first refresh loads from
            // the start.
            PositionStrList.Add(string.Empty);
        }
        /// <summary>
        /// Blocks overlapping queries, both in the command CanExecute checks and inside each fetch
        /// method.
        /// </summary>
        private bool IsQuerying { get; set; } = false;
        public ICommand RefreshCurrentPageCommand
        {
            get
            {
                _RefreshCurrentPageCommand ??= new RelayCommand(
                    (param) => RefreshCurrentPage(),
                    (param) => !IsQuerying);
                return _RefreshCurrentPageCommand;
            }
        }
        public ICommand FetchPrevPageCommand
        {
            get
            {
                _FetchPrevPageCommand ??= new RelayCommand(
                    (param) => FetchPrevPage(),
                    (param) => !IsQuerying && IsPrevEnable);
                return _FetchPrevPageCommand;
            }
        }
        public ICommand FetchNextPageCommand
        {
            get
            {
                _FetchNextPageCommand ??= new RelayCommand(
                    (param) => FetchNextPage(),
                    (param) => !IsQuerying && IsNextEnable);
                return _FetchNextPageCommand;
            }
        }
        /// <summary>
        /// Reloads the shown page from its begin cursor and replaces only the next-page cursor.
        /// Trace: ["", c1, c2] queries from c1 and ends as ["", c1, c2'].
        /// </summary>
        private async void RefreshCurrentPage()
        {
            if (PositionStrList.Count < 1)
            {
                return;
            }
            if (IsQuerying)
            {
                return;
            }
            IsQuerying = true;
            // With only the seed entry, the seed itself is the begin cursor.
            var begin = PositionStrList.Count > 1 ? PositionStrList[PositionStrList.Count - 2] : PositionStrList.Last();
            var result = await CATSAdapter.CATSAwaitAdapter.QueryOptionCombinationOrderUpdatesVM(AcctType, Acct, begin, RequestNum);
            lock (OrderUpdateSyncObject)
            {
                // The list is cleared even when nRetCode is non-zero. A failed query then shows an
                // empty page while the cursors stay unchanged.
                OrderUpdates.Clear();
                if (result.nRetCode == 0)
                {
                    if (PositionStrList.Count > 1)
                    {
                        PositionStrList.RemoveAt(PositionStrList.Count - 1);
                    }
                    PositionStrList.Add(result.retVal.Item1);
                    OrderUpdates.AddRange(result.retVal.Item2);
                }
            }
            IsQuerying = false;
            UpdateEnableFlag();
            // Posted to the UI thread so WPF re-evaluates CanExecute and the buttons reflect the
            // new flags and IsQuerying.
            await Application.Current.Dispatcher.BeginInvoke(new Action(CommandManager.InvalidateRequerySuggested));
        }
        /// <summary>
        /// Needs at least three cursors, so that a page exists before the shown one.
        /// </summary>
        private async void FetchPrevPage()
        {
            if (PositionStrList.Count < 3)
            {
                return;
            }
            if (IsQuerying)
            {
                return;
            }
            IsQuerying = true;
            // Trace: ["", c1, c2] gives begin "". On success both top cursors are popped and the
            // new next cursor is pushed, giving ["", c1'].
            var begin = PositionStrList[PositionStrList.Count - 3];
            var result = await CATSAdapter.CATSAwaitAdapter.QueryOptionCombinationOrderUpdatesVM(AcctType, Acct, begin, RequestNum);
            lock (OrderUpdateSyncObject)
            {
                OrderUpdates.Clear();
                if (result.nRetCode == 0)
                {
                    PositionStrList.RemoveAt(PositionStrList.Count - 1);
                    PositionStrList.RemoveAt(PositionStrList.Count - 1);
                    PositionStrList.Add(result.retVal.Item1);
                    OrderUpdates.AddRange(result.retVal.Item2);
                }
            }
            IsQuerying = false;
            UpdateEnableFlag();
            await Application.Current.Dispatcher.BeginInvoke(new Action(CommandManager.InvalidateRequerySuggested));
        }
        /// <summary>
        /// Needs at least two cursors, meaning a page has been loaded.
        /// </summary>
        private async void FetchNextPage()
        {
            if (PositionStrList.Count < 2)
            {
                return;
            }
            if (IsQuerying)
            {
                return;
            }
            IsQuerying = true;
            var begin = PositionStrList.Last();
            // An empty next cursor means the server reported no further page. The flag is cleared
            // before returning so the commands do not stay blocked.
            if (string.IsNullOrEmpty(begin))
            {
                IsQuerying = false;
                return;
            }
            var result = await CATSAdapter.CATSAwaitAdapter.QueryOptionCombinationOrderUpdatesVM(AcctType, Acct, begin, RequestNum);
            lock (OrderUpdateSyncObject)
            {
                OrderUpdates.Clear();
                if (result.nRetCode == 0)
                {
                    // Pushing the new next cursor makes the old one the begin cursor of the shown
                    // page.
                    PositionStrList.Add(result.retVal.Item1);
                    OrderUpdates.AddRange(result.retVal.Item2);
                }
            }
            IsQuerying = false;
            UpdateEnableFlag();
            await Application.Current.Dispatcher.BeginInvoke(new Action(CommandManager.InvalidateRequerySuggested));
        }
        private bool IsPrevEnable { get; set; }
        private bool IsNextEnable { get; set; }
        /// <summary>
        /// Previous is enabled from three cursors up. Next needs two or more cursors and a
        /// non-empty top cursor. Trace: ["", c1] enables next only; ["", c1, ""] enables previous
        /// only.
        /// </summary>
        private void UpdateEnableFlag()
        {
            IsPrevEnable = PositionStrList.Count >= 3;
            IsNextEnable = PositionStrList.Count >= 2 && !string.IsNullOrEmpty(PositionStrList.Last());
        }
    }

    //期权组合合约的委托
    public class OptionCombinationOrderUpdateViewModel : OrderUpdateViewModel
    {
        #region 相关属性
        /// <summary>
        /// Rows are filled through CATSAwaitAdapter.CopyOptionCombinationOrderUpdate by
        /// OptionCombinationOrderUpdateMng.Refresh. First* and Second* describe the two legs.
        /// </summary>
        public string OptionCombinationCode
        {
            get => optionCombinationCode;
            set
            {
                UpdateProperty(ref optionCombinationCode, value);
            }
        }
        public string OptionCombinationName
        {
            get => optionCombinationName;
            set
            {
                UpdateProperty(ref optionCombinationName, value);
            }
        }
        public string OptionCombinationID
        {
            get => optionCombinationID;
            set
            {
                UpdateProperty(ref optionCombinationID, value);
            }
        }
        public string FirstOptionCode
        {
            get => firstOptionCode;
            set
            {
                UpdateProperty(ref firstOptionCode, value);
            }
        }
        public string FirstOptionName
        {
            get => firstOptionName;
            set
            {
                UpdateProperty(ref firstOptionName, value);
            }
        }
        public string FirstOptionHoldType
        {
            get => firstOptionHoldType;
            set
            {
                UpdateProperty(ref firstOptionHoldType, value);
            }
        }
        public int FirstOptionAmount
        {
            get => firstOptionAmount;
            set
            {
                UpdateProperty(ref firstOptionAmount, value);
            }
        }
        public string SecondOptionCode
        {
            get => secondOptionCode;
            set
            {
                UpdateProperty(ref secondOptionCode, value);
            }
        }
        public string SecondOptionName
        {
            get => secondOptionName;
            set
            {
                UpdateProperty(ref secondOptionName, value);
            }
        }
        public string SecondOptionHoldType
        {
            get => secondOptionHoldType;
            set
            {
                UpdateProperty(ref secondOptionHoldType, value);
            }
        }
        public int SecondOptionAmount
        {
            get => secondOptionAmount;
            set
            {
                UpdateProperty(ref secondOptionAmount, value);
            }
        }
        public string OptionCombinationBS
        {
            get => optionCombinationBS;
            set
            {
                UpdateProperty(ref optionCombinationBS, value);
            }
        }
        /// <summary>
        /// Matched together with OptionCombinationCode against the known combination types by
        /// OCOrderUpdateCollectionViewModel's filter.
        /// </summary>
        public string Exchange
        {
            get => exchange;
            set
            {
                UpdateProperty(ref exchange, value);
            }
        }
        #endregion
        #region private Variable
        private string optionCombinationCode;
        private string optionCombinationName;
        private string optionCombinationID;
        private string firstOptionCode;
        private string firstOptionName;
        private string firstOptionHoldType;
        private int firstOptionAmount;
        private string secondOptionCode;
        private string secondOptionName;
        private string secondOptionHoldType;
        private int secondOptionAmount;
        private string optionCombinationBS;
        private string exchange;
        #endregion
    }
}
