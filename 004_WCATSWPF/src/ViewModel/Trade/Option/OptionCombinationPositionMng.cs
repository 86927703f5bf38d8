/*
 * Keeps the option combination positions of one account ready for display, in two forms.
 * OptionCombinationPositionMng queries every position at once and merges the result into a
 * dictionary keyed by combination ID and an observable collection, both guarded by one lock. It
 * updates existing rows in place and appends new ones. OptionCombinationPositionMngForPage shows
 * one page at a time: it keeps a list of position cursors returned by the server and uses them to
 * fetch the current, previous or next page. Its three commands are enabled according to that list
 * and a busy flag.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel;

namespace WCATSWPF.ViewModel.Trade.Option
{
    // 期权组合持仓管理
    public class OptionCombinationPositionMng
    {
        // 资金账号类型
        public string AcctType { get; set; }

        // 资金账号
        public string Acct { get; set; }

        /// <summary>
        /// Maps a combination ID to the row already in _Postions, so a later refresh updates that
        /// row instead of adding a second one.
        /// </summary>
        ConcurrentDictionary<string, OptionCombinationPositionViewModel> _mapPositions = new ConcurrentDictionary<string, OptionCombinationPositionViewModel>();
        
        /// <summary>
        /// The collection handed out to views. Refresh only adds to it and never removes, so IDs
        /// absent from a later query result remain listed.
        /// </summary>
        ObservableCollectionEx<OptionCombinationPositionViewModel> _Postions = new ObservableCollectionEx<OptionCombinationPositionViewModel>();

        /// <summary>
        /// Taken around every add to the map and the collection. GetCollectionSynchronizationLock
        /// hands it out so code reading the collection can lock the same object.
        /// </summary>
        object _CollectionSynchronizationLock = new object();

        public OptionCombinationPositionMng(string acctType, string acct)
        {
            this.AcctType = acctType;

            this.Acct = acct;
        }

        public object GetCollectionSynchronizationLock()
        {
            return _CollectionSynchronizationLock;
        }

        /// <summary>
        /// For each returned position, a known combination ID has its row overwritten from the
        /// record, while a new ID gets a fresh view model stamped with this manager's account
        /// before being registered.
        /// </summary>
        public async void Refresh()
        {
            // Without both account values no query is sent and the collection keeps whatever it
            // already holds.
            if (string.IsNullOrEmpty(this.AcctType) || string.IsNullOrEmpty(this.Acct))
            {
                return;
            }

            List<OptionCombinationPosition> optionCombinationPositions = await CATSAwaitAdapter.QueryOptionCombinationPositions(this.AcctType, this.Acct);
            optionCombinationPositions.ForEach(x =>
            {
                OptionCombinationPositionViewModel optionPositionViewModel = null;
                if (_mapPositions.TryGetValue(x.optionCombinationID, out optionPositionViewModel))
                {
                    CATSAwaitAdapter.CopyOptionCombinationPosition(optionPositionViewModel, x);
                }
                else
                {
                    OptionCombinationPositionViewModel optionCombinationPositionViewModel = new OptionCombinationPositionViewModel();
                    CATSAwaitAdapter.CopyOptionCombinationPosition(optionCombinationPositionViewModel, x);
                    optionCombinationPositionViewModel.AcctType = this.AcctType;
                    optionCombinationPositionViewModel.Acct = this.Acct;
                    // The map and the collection change together under the lock, so a reader
                    // holding it never sees an ID in one but not yet in the other.
                    lock (_CollectionSynchronizationLock)
                    {
                        _mapPositions[x.optionCombinationID] = optionCombinationPositionViewModel;
                        _Postions.Add(optionCombinationPositionViewModel);
                    }
                }
            });
        }

        /// <summary>
        /// Returns the live collection rather than a copy, so later calls to Refresh change what
        /// the caller holds.
        /// </summary>
        public ObservableCollection<OptionCombinationPositionViewModel> SubPositions()
        {
            return _Postions;
        }
    }

    // 用于分页展示的期权组合持仓管理
    public class OptionCombinationPositionMngForPage : BaseViewModel
    {
        // 资金账号类型
        public string AcctType { get; set; }

        // 资金账号
        public string Acct { get; set; }

        // 请求条数
        public int RequestNum { get; set; } = 20;

        // 持仓视图
        public SyncNeedListCollecitonView PositionView { get; set; }

        // 持仓记录位置字符串
        private List<string> PositionStrList { get; set; } = new List<string>();

        // 持仓列表
        private ObservableCollection<OptionCombinationPositionViewModel> Positions { get; set; } = new ObservableCollection<OptionCombinationPositionViewModel>();

        // 持仓列表锁
        private object PositionSyncObject { get; set; } = new object();

        public OptionCombinationPositionMngForPage(string acctType, string acct)
        {
            this.AcctType = acctType;

            this.Acct = acct;

            // The view wraps Positions together with PositionSyncObject, the same object locked
            // below whenever Positions is cleared or refilled.
            this.PositionView = SyncNeedListCollecitonView.SafeCreateView(this.Positions, this.PositionSyncObject);

            // Seeds the list with the empty cursor of the first page. From then on the list holds
            // the start cursor of each page from the first to the current one, followed by the
            // cursor the server returned for the next page. Before the first load it is just [""],
            // so both paging flags stay false until RefreshCurrentPageCommand runs.
            this.PositionStrList.Add(string.Empty);
        }

        // 是否正在执行查询操作
        bool IsQuerying { get; set; } = false;

        // 刷新当前页
        private async void RefreshCurrentPage()
        {
            if (this.PositionStrList.Count < 1)
            {
                return;
            }
            if (this.IsQuerying)
            {
                return;
            }
            // Set before the await, so any paging call made while a query is running returns at
            // once. It also turns all three commands off through their CanExecute.
            this.IsQuerying = true;

            // Before any load (Count 1) the page starts at the only cursor. After that it starts
            // at the second-to-last entry, because the last one points at the next page: with ["",
            // c1] the query reruns from "".
            string positionStr = this.PositionStrList.Count > 1 ? this.PositionStrList[this.PositionStrList.Count - 2] : this.PositionStrList[this.PositionStrList.Count - 1];

            CRetVal<Tuple<string, List<OptionCombinationPositionViewModel>>> cRetVal = await CATSAwaitAdapter.QueryOptionCombinationPositionsVM(this.AcctType, this.Acct, positionStr, this.RequestNum);
            lock (this.PositionSyncObject)
            {
                // The page is cleared before the return code is checked, so on a non-zero code the
                // view stays empty and the cursor list is left unchanged.
                this.Positions.Clear();

                if (cRetVal.nRetCode == 0)
                {
                    if (this.PositionStrList.Count > 1)
                    {
                        // The stale next-page cursor is swapped for the one just returned, so ["",
                        // c1] becomes ["", c1'] and the length stays the same.
                        this.PositionStrList.RemoveAt(this.PositionStrList.Count - 1);
                    }

                    this.PositionStrList.Add(cRetVal.retVal.Item1);

                    this.Positions.AddRange(cRetVal.retVal.Item2);
                }
            }

            this.IsQuerying = false;

            // UpdateEnableFlag sets plain properties that raise no change notification, so
            // InvalidateRequerySuggested on the UI dispatcher is what makes WPF ask each command's
            // CanExecute again.
            this.UpdateEnableFlag();
            await Application.Current.Dispatcher.BeginInvoke(new Action(() => 
            {
                CommandManager.InvalidateRequerySuggested();
            }), null);
        }

        // 拉取上一页
        private async void FetchPrevPage()
        {
            // Going back needs three entries: a cursor for the previous page, the current page's
            // cursor and the next-page cursor.
            if (this.PositionStrList.Count < 3)
            {
                return;
            }
            if (this.IsQuerying)
            {
                return;
            }
            this.IsQuerying = true;

            // With ["", c1, c2] the current page starts at c1, so the previous page starts at "",
            // three from the end.
            string positionStr = this.PositionStrList[this.PositionStrList.Count - 3];

            CRetVal<Tuple<string, List<OptionCombinationPositionViewModel>>> cRetVal = await CATSAwaitAdapter.QueryOptionCombinationPositionsVM(this.AcctType, this.Acct, positionStr, this.RequestNum);
            lock (this.PositionSyncObject)
            {
                this.Positions.Clear();

                if (cRetVal.nRetCode == 0)
                {
                    // Removing the next-page cursor and the current page's cursor, then appending
                    // the new next cursor, turns ["", c1, c2] into ["", c1'].
                    this.PositionStrList.RemoveAt(this.PositionStrList.Count - 1);
                    this.PositionStrList.RemoveAt(this.PositionStrList.Count - 1);

                    this.PositionStrList.Add(cRetVal.retVal.Item1);

                    this.Positions.AddRange(cRetVal.retVal.Item2);
                }
            }

            this.IsQuerying = false;

            this.UpdateEnableFlag();
            await Application.Current.Dispatcher.BeginInvoke(new Action(() => 
            {
                CommandManager.InvalidateRequerySuggested();
            }), null);
        }

        // 拉取下一页
        private async void FetchNextPage()
        {
            if (this.PositionStrList.Count < 2)
            {
                return;
            }
            if (this.IsQuerying)
            {
                return;
            }
            this.IsQuerying = true;

            string positionStr = this.PositionStrList[this.PositionStrList.Count - 1];
            // An empty last cursor marks that no page follows. The busy flag must be cleared here
            // because this return comes after it was set.
            if (string.IsNullOrEmpty(positionStr))
            {
                this.IsQuerying = false;
                return;
            }

            CRetVal<Tuple<string, List<OptionCombinationPositionViewModel>>> cRetVal = await CATSAwaitAdapter.QueryOptionCombinationPositionsVM(this.AcctType, this.Acct, positionStr, this.RequestNum);
            lock (this.PositionSyncObject)
            {
                this.Positions.Clear();

                if (cRetVal.nRetCode == 0)
                {
                    // The old next cursor becomes the current page's start and the new one is
                    // appended: ["", c1] becomes ["", c1, c2].
                    this.PositionStrList.Add(cRetVal.retVal.Item1);

                    this.Positions.AddRange(cRetVal.retVal.Item2);
                }
            }

            this.IsQuerying = false;

            this.UpdateEnableFlag();
            await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                CommandManager.InvalidateRequerySuggested();
            }), null); 
        }

        // 上下页面使能
        private void UpdateEnableFlag()
        {
            // Mirrors the guards in FetchPrevPage and FetchNextPage, so a button is enabled only
            // when its method would pass its own checks.
            this.IsPrevEnable = this.PositionStrList.Count >= 3;

            this.IsNextEnable = this.PositionStrList.Count >= 2 && !string.IsNullOrEmpty(this.PositionStrList[this.PositionStrList.Count - 1]);
        }

        // 刷新当前页命令
        private ICommand _RefreshCurrentPageCommand;

        // 刷新当前页命令
        public ICommand RefreshCurrentPageCommand
        {
            get
            {
                if (_RefreshCurrentPageCommand == null)
                {
                    // Built once, on first read. Refresh stays blocked only while a query runs,
                    // because it has no page condition.
                    _RefreshCurrentPageCommand = new RelayCommand(
                        param => this.RefreshCurrentPage(),
                        param => !IsQuerying);
                }
                return _RefreshCurrentPageCommand;
            }
        }

        // 是否展示上一页
        private bool IsPrevEnable { get; set; }

        // 拉取上一页命令
        private ICommand _FetchPrevPageCommand;

        // 拉取上一页命令
        public ICommand FetchPrevPageCommand
        {
            get
            {
                if (_FetchPrevPageCommand == null)
                {
                    // Its CanExecute combines the busy flag with IsPrevEnable, which
                    // UpdateEnableFlag sets after each completed query.
                    _FetchPrevPageCommand = new RelayCommand(
                        param => this.FetchPrevPage(),
                        param => !IsQuerying && IsPrevEnable);
                }
                return _FetchPrevPageCommand;
            }
        }

        // 是否展示下一页
        private bool IsNextEnable { get; set; }

        // 拉取下一页命令
        private ICommand _FetchNextPageCommand;

        // 拉取下一页命令
        public ICommand FetchNextPageCommand
        {
            get
            {
                if (_FetchNextPageCommand == null)
                {
                    // Needs both an idle state and IsNextEnable, so it is disabled on the last
                    // page, whose next cursor came back empty.
                    _FetchNextPageCommand = new RelayCommand(
                        param => this.FetchNextPage(),
                        param => !IsQuerying && IsNextEnable);
                }
                return _FetchNextPageCommand;
            }
        }
    }
}
