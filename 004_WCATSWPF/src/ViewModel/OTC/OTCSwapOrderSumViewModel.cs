/*
 * Loads a paged T+1 OTC swap order summary for the current account, exposes it to the view, and
 * decides whether the split action is offered. An account change or the refresh command calls
 * LoadSwapOrderSum. That method queries on a worker thread, then publishes rows and paging numbers
 * on the UI thread under the shared lock, and a version counter drops results from superseded
 * queries. After the load started by an account change, UpdateIsShowSplit checks the account's
 * party contract type, using a shared cache filled on demand, together with the group flag taken
 * from the loaded rows. SplitCommand opens a modal window for the selected row and relays its
 * PreSplitSuccessed event.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.OTC
{
    public class OTCSwapOrderSumViewModel : OTCServiceBaseViewModel
    {
        /// <summary>
        /// Static, so one lock is shared by every instance; it is passed to SafeCreateView and
        /// taken around each batch of changes to _SwapOrderSumSource.
        /// </summary>
        private static readonly object _SyncSwapOrderSumLock = new object();

        /// <summary>
        /// Raised again here whenever the split window's view model raises its own
        /// PreSplitSuccessed.
        /// </summary>
        public EventHandler PreSplitSuccessed;
        public SyncNeedListCollecitonView SwapOrderSumView { get; set; }
        private OTCGetSwapOrderSumItemViewModel _SelectSecurItem;
        /// <summary>
        /// 当前选择行
        /// </summary>
        public OTCGetSwapOrderSumItemViewModel SelectSecurItem
        {
            get => _SelectSecurItem;
            set => UpdateProperty(ref _SelectSecurItem, value);
        }

        public string Symbol
        {
            get => _Symbol;
            set => UpdateProperty(ref _Symbol, value);
        }

        private ObservableCollectionPlus<OTCGetSwapOrderSumItemViewModel> _SwapOrderSumSource = new ObservableCollectionPlus<OTCGetSwapOrderSumItemViewModel>();

        private int _CurrentPage = 1;
        private int _PageCount;

        /// <summary>
        ///  最后的报价时间
        /// </summary>
        private DateTime _DateNow;

        private ICommand _RefreshCommand;
        /// <summary>
        /// 记录最后选择的页数
        /// </summary>
        int LastSelectPage;


        /// <summary>
        /// True from the start of LoadSwapOrderSum until its newest run finishes; RefreshCommand
        /// cannot execute meanwhile.
        /// </summary>
        private bool _IsQuerying;
        // 查询序号，只接受最近一次查询的结果
        private int _LoadVersion;


        /// <summary>
        /// Group flag value; it marks grouped rows and is also the RefreshCommand parameter that
        /// forces page 1.
        /// </summary>
        private const string Group = "1";

        private const string NotGroup = "0";

        /// <summary>
        /// Rows per page, sent to the query and used to derive PageCount.
        /// </summary>
        private const int pageSize = 20;

        private bool _IsShowPagination = false;
        private int _TotalCount;
        private string _Symbol = string.Empty;
        /// <summary>
        /// Group flag of the last loaded rows; UpdateIsShowSplit reads it for PB contracts.
        /// </summary>
        private string _IsGroup = NotGroup;

        public OTCSwapOrderSumViewModel()
        {
            SwapOrderSumView = SyncNeedListCollecitonView.SafeCreateView(_SwapOrderSumSource, _SyncSwapOrderSumLock);
        }


        public int PageCount
        {
            get => _PageCount;
            set => UpdateProperty(ref _PageCount, value);
        }



        /// <summary>
        /// Resets the search text, paging and rows under the lock, then reloads only when an
        /// account is selected; the clearing happens even when the new account is null.
        /// </summary>
        protected override void OnCurrentAccountChanged()
        {
            lock (_SyncSwapOrderSumLock)
            {
                Symbol = string.Empty;
                CurrentPage = 1;
                TotalCount = 0;
                LastSelectPage = CurrentPage;
                _SwapOrderSumSource.Clear();
            }

            if (CurrentAccount != null)
            {
                LoadSwapOrderSumAndUpdateIsShowSplit();
            }
        }

        /// <summary>
        /// async void so the account-change handler can start it without awaiting; the order
        /// matters because UpdateIsShowSplit reads _IsGroup, which LoadSwapOrderSum sets at its
        /// end.
        /// </summary>
        private async void LoadSwapOrderSumAndUpdateIsShowSplit()
        {
            await LoadSwapOrderSum();
            await UpdateIsShowSplit();
        }

        private async Task UpdateIsShowSplit()
        {
            // Starts hidden, so any failed lookup below leaves split unavailable.
            IsShowSplit = false;
            var enAcctType = CurrentAccount.AcctType;
            var acct = CurrentAccount.Account;
            // The key is the account type and the account joined by an underscore; if no non-blank
            // user id is mapped, split stays hidden.
            var key = enAcctType + "_" + acct;
            if (WHelper.EQDAcctToUserIdMaps.TryGetValue(key, out var userId) && !string.IsNullOrWhiteSpace(userId))
            {
                if (OTCServiceUtils._DicPartyInfo.ContainsKey(userId + acct))
                {
                    // Because && binds tighter than ||, a group contract shows split regardless of
                    // the flag, while a PB contract shows it only when the loaded rows are
                    // grouped.
                    if (OTCServiceUtils._DicPartyInfo[userId + acct].ContractType == OTCServiceUtils.GroupContract || OTCServiceUtils._DicPartyInfo[userId + acct].ContractType == OTCServiceUtils.PBContract && _IsGroup == Group)
                    {
                        IsShowSplit = true;
                    }
                }
                else
                {
                    // On a cache miss, fetches party info for the account and stores every
                    // returned contract under user id plus contract id, the same key shape as
                    // userId + acct.
                    var retPartyInfo = await CATSAwaitAdapter.OTCGetPartyInfo(enAcctType, acct);
                    if (retPartyInfo != null && retPartyInfo.nRetCode == 0 && retPartyInfo?.retVal != null)
                    {
                        foreach (var data in retPartyInfo.retVal)
                        {
                            if (data != null)
                            {
                                var model = new OTCGetPartyInfoItemViewModel();
                                OTCServiceUtils.CopyOTCGetPartyInfo(model, data);
                                foreach (var item in model.Data)
                                {
                                    var contractId = item.ContractId;
                                    OTCServiceUtils._DicPartyInfo[model.UserId + contractId] = item;
                                }
                            }
                        }
                    }
                    else
                    {
                        WHelper.AppendEventLog(LogLevel.Debug, $"Biz OTCSwapOrderSumViewModel OTCGetPartyInfo failed:{retPartyInfo.nRetCode}_{retPartyInfo.sErrorMsg}");
                    }

                    // Checks again after filling the cache; if the key is still absent, split
                    // stays hidden.
                    if (OTCServiceUtils._DicPartyInfo.ContainsKey(userId + acct))
                    {
                        if (OTCServiceUtils._DicPartyInfo[userId + acct].ContractType == OTCServiceUtils.GroupContract || OTCServiceUtils._DicPartyInfo[userId + acct].ContractType == OTCServiceUtils.PBContract && _IsGroup == Group)
                        {
                            IsShowSplit = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 最后的报价时间
        /// </summary>
        public DateTime DateNow
        {
            // Formats today as a date string and parses it back, which gives today at midnight;
            // the result is MinValue only if parsing fails.
            get => DateTime.TryParse(DateTime.Now.ToString("yyyy-MM-dd"), out _DateNow) ? _DateNow :
                                    DateTime.MinValue;

        }
        /// <summary>
        /// 全部刷新命令（刷新按钮、账户变换、交易员使用下拉选项）
        /// </summary>
        public ICommand RefreshCommand
        {
            get
            {
                // Created once on first access. A parameter equal to Group restarts at page 1, and
                // the page about to be loaded is recorded so IndexChanged can skip reloading the
                // same page.
                _RefreshCommand = _RefreshCommand == null ? new RelayCommand(async (o) =>
                {
                    if (CurrentAccount != null)
                    {
                        if (object.Equals(o, Group))
                        {
                            CurrentPage = 1;
                        }
                        LastSelectPage = CurrentPage;
                        await LoadSwapOrderSum();
                    }
                }, (o) => IsQuerying == false) : _RefreshCommand;
                return _RefreshCommand;
            }
        }


        /// <summary>
        /// 点击分页按钮的改变
        /// </summary>
        public void IndexChanged(object sender, RoutedEventArgs e)
        {
            Pagination pagination = sender as Pagination;
            if (pagination != null)
            {
                CurrentPage = pagination.CurrentPage;
                // Reloads only when the pager has moved to a page other than the last loaded one.
                if (LastSelectPage != CurrentPage)
                {
                    RefreshCommand.Execute(null);
                }
            }
        }

        /// <summary>
        /// 当前页
        /// </summary>
        public int CurrentPage
        {
            get => _CurrentPage;
            set => UpdateProperty(ref _CurrentPage, value);
        }

        /// <summary>
        /// 查询状态
        /// </summary>
        public bool IsQuerying
        {
            get => _IsQuerying;
            set => UpdateProperty(ref _IsQuerying, value);
        }

        /// <summary>
        /// 是否显示分页
        /// </summary>
        public bool IsShowPagination
        {
            get { return _IsShowPagination; }
            set { UpdateProperty(ref _IsShowPagination, value); }
        }
        /// <summary>
        /// 记录数
        /// </summary>
        public int TotalCount
        {
            get { return _TotalCount; }
            set { UpdateProperty(ref _TotalCount, value); }
        }

        /// <summary>
        /// 当前的T+1场外兑换清算汇总请求 symbol  isgroup pageSize pageNum
        /// </summary>
        /// <returns></returns>
        private async Task LoadSwapOrderSum()
        {
            // Resets _IsGroup so that, until this run finishes, the flag does not describe rows
            // from a previous query.
            IsQuerying = true;
            _IsGroup = NotGroup;
            CRetVal<List<OTCGetSwapOrderSumItem>> ret = new CRetVal<List<OTCGetSwapOrderSumItem>>();
            var SwapOrderSumList = new List<OTCGetSwapOrderSumItemViewModel>();
            // Each run takes a new version, and the UI steps below return early unless this is
            // still the newest run, so a slow older response cannot overwrite newer rows.
            int version = ++_LoadVersion;
            await Task.Run(async () =>
            {
                // Symbol filters the query, and CurrentPage with pageSize selects the page.
                ret = await CATSAwaitAdapter.OTCGetSwapOrderSum(CurrentAccount.AcctType, CurrentAccount.Account, "", Symbol, pageSize, CurrentPage);
                if (ret?.nRetCode == 0)
                {
                    if (ret?.retVal != null)
                    {
                        foreach (var res in ret.retVal)
                        {
                            if (res != null)
                            {
                                var model = new OTCGetSwapOrderSumItemViewModel();
                                OTCServiceUtils.CopyOTCGetSwapOrderSum(model, res);
                                SwapOrderSumList.Add(model);
                            }
                        }
                    }
                }

            }).ContinueWith((x) =>
            {
                // Rows and bound properties are replaced on the UI thread.
                System.Windows.Application.Current.Dispatcher.Invoke(() =>
                {
                    if (version != _LoadVersion)
                    {
                        return;
                    }
                    if (ret?.nRetCode == 0 && ret?.retVal != null)
                    {
                        lock (_SyncSwapOrderSumLock)
                        {
                            _SwapOrderSumSource.Clear();
                            _SwapOrderSumSource.InsertRange(SwapOrderSumList);
                            // Total and page count are updated only on page 1; later pages keep
                            // them. Example: arg 45 gives 45/20 = 2.25, rounded up to 3 pages; arg
                            // 20 gives exactly 1, stored as 0, so pagination is hidden.
                            if (CurrentPage == 1)
                            {
                                TotalCount = (int)ret.arg;
                                decimal count = (decimal)ret.arg / pageSize;
                                PageCount = count <= 1 ? 0 : Convert.ToInt32(Math.Ceiling(count));
                            }
                            IsShowPagination = PageCount > 1;
                        }
                    }
                    else
                    {
                        lock (_SyncSwapOrderSumLock)
                        {
                            PageCount = 0;
                            TotalCount = 0;
                            IsShowPagination = false;
                            _SwapOrderSumSource.Clear();
                        }
                        // The failure branch empties the list and resets paging before logging.
                        WHelper.AppendEventLog(LogLevel.Debug, $"Biz OTCGetSwapOrderSum failed:{ret.nRetCode}_{ret.sErrorMsg}");
                    }
                });
            });

            // Runs after the publish step; takes the group flag from the first row that has one,
            // defaulting to NotGroup, then ends the query state.
            await System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (version != _LoadVersion)
                {
                    return;
                }
                if (SwapOrderSumList.Count() > 0)
                {
                    _IsGroup = SwapOrderSumList.FirstOrDefault(x => !string.IsNullOrEmpty(x.IsGroup))?.IsGroup ?? NotGroup;
                }
                else
                {
                    _IsGroup = NotGroup;
                }
                IsQuerying = false;
                // Makes WPF re-evaluate CanExecute so RefreshCommand becomes available again.
                CommandManager.InvalidateRequerySuggested();
            }));
        }

        private bool _IsShowSplit;
        public bool IsShowSplit
        {
            get => _IsShowSplit;
            set => UpdateProperty(ref _IsShowSplit, value);
        }

        private ICommand _SplitCommand;
        public ICommand SplitCommand
        {
            get
            {
                // Guarded twice: CanExecute disables the command, and Execute returns early if
                // split has become hidden; nothing happens without a selected row.
                _SplitCommand = _SplitCommand == null ?
                                new RelayCommand((o) =>
                                {
                                    if (!IsShowSplit)
                                    {
                                        return;
                                    }
                                    if (SelectSecurItem != null)
                                    {
                                        OTCGetContractOrderList(SelectSecurItem);
                                    }
                                },
                                (o) => IsShowSplit == true)
                                : _SplitCommand;
                return _SplitCommand;
            }
        }

        /// <summary>
        /// Loads the contract order list before showing the window, then blocks in ShowDialog until
        /// the dialog's view model asks to close.
        /// </summary>
        private async void OTCGetContractOrderList(OTCGetSwapOrderSumItemViewModel selectItem)
        {
            var vm = new OTCContractOrderListViewModel(selectItem);
            await vm.OTCGetContractOrderList();

            var window = new DefaultWindow
            {
                Title = ResourcesHelper.GetResource("Res_SplittingOperation", null),
                ShowInTaskbar = false,
                ResizeMode = ResizeMode.NoResize,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                Owner = Application.Current.MainWindow,
                Padding = new Thickness(0, 0, 0, 0),
                Width = 1000,
                Height = 500,
                Content = vm,
            };
            // Forwards success so listeners of this view model learn of a split.
            vm.PreSplitSuccessed += (o, e) =>
            {
                this.PreSplitSuccessed?.Invoke(o, e);
            };
            window.Loaded += (o, e) =>
            {
            };
            vm.RequestClosing += (o, e) => { window.Close(); };
            window.ShowDialog();
        }
    }
}
