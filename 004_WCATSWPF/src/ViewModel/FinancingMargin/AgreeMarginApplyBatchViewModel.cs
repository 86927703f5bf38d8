/*
 * Drives a batch securities-borrowing window. It loads the borrowable shares for the chosen credit
 * account into an upper list, and lets the user copy checked rows into a lower pending list. Each
 * pending row fetches its fee, sub-fee and fine ratios, and the pending list can be imported from
 * or exported to CSV. Checked pending rows are validated, then submitted one at a time. A change
 * of account reloads the share list and re-queries every pending row's ratios. Both lists are
 * wrapped in views with their own sync objects and selection managers. An IsApplying flag keeps a
 * second batch from starting while one is still being submitted.
 */
using CATSBizManager_CSharp;
using MessageBoxUtils;
using System;
using WCATSWPF.Common;
using System.Windows;
using System.Reactive.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using Application = System.Windows.Application;
using Button = System.Windows.Controls.Button;
using MenuItem = System.Windows.Controls.MenuItem;
using DataGrid = System.Windows.Controls.DataGrid;
using MessageBox = MessageBoxUtils.WPFMessageBox;
using DordeRo;
using ZeroMQ;
using WCATSWPF.Helper;
using Colors = System.Windows.Media.Colors;
using System.Windows.Media;
using WCATSWPF.ViewModel.Trade;
using System.Speech.Synthesis;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Forms;
using Newtonsoft.Json;


namespace WCATSWPF.ViewModel.FinancingMargin
{
    /// <summary>
    /// Holds two lists, each with its own view and selection manager, and a set of lazily created
    /// commands that move rows between them or send them to FinancingSecuritiesRequestManage.
    /// </summary>
    public class AgreeMarginApplyBatchViewModel : BaseViewModel
    {
        private string title;
        /// <summary>
        /// Filled once in the constructor from the localized resource for the window caption.
        /// </summary>
        public string Title
        {
            get => title;
            set
            {
                if (title != value)
                {
                    title = value;
                    OnPropertyChanged("Title");
                }
            }
        }

        #region 账户信息
        /// <summary>
        /// Assigned only in the constructor, to a CreditAccountComprehensiveInfoViewModel whose
        /// AccountChanged event drives reloading and ratio refresh.
        /// </summary>
        private AccountComprehensiveInfoViewModel _AccountComprehensiveInfo;
        public AccountComprehensiveInfoViewModel AccountComprehensiveInfo
        {
            get => _AccountComprehensiveInfo;
            private set
            {
                if (_AccountComprehensiveInfo != value)
                {
                    _AccountComprehensiveInfo = value;
                    OnPropertyChanged("AccountComprehensiveInfo");
                }
            }
        }

        #endregion

        #region 底部标的和费率注区
        /// <summary>
        /// The constructor builds LoanSharesCollectionView and SelectionManager over the instance
        /// held at that moment. QueryLoanFundsAndShares therefore changes this list in place with
        /// Clear and Add rather than assigning a new collection.
        /// </summary>
        private ObservableCollection<LoanSharesQueryNewViewModel> _LoanSharesCollection = new ObservableCollection<LoanSharesQueryNewViewModel>();
        public ObservableCollection<LoanSharesQueryNewViewModel> LoanSharesCollection
        {
            get => _LoanSharesCollection;
            set
            {
                if (_LoanSharesCollection != value)
                {
                    _LoanSharesCollection = value;
                    OnPropertyChanged("LoanSharesCollection");
                }
            }
        }

        /// <summary>
        /// Created by SafeCreateView with its own sync object, which SelectionManager also
        /// receives.
        /// </summary>
        private SyncNeedListCollecitonView _LoanSharesCollectionView;
        public SyncNeedListCollecitonView LoanSharesCollectionView
        {
            get { return _LoanSharesCollectionView; }
            set
            {
                if (_LoanSharesCollectionView != value)
                {
                    _LoanSharesCollectionView = value;
                    OnPropertyChanged("LoanSharesCollectionView");
                }
            }
        }

        /// <summary>
        /// SelectionManager tracks checked rows of the borrowable-shares list and is read by
        /// ExportToWillApplyCommand. SelectionManagerWillApply does the same for the pending list
        /// and is read by RemoveCommand and BatchApplyAgreeCommand.
        /// </summary>
        public ItemsSelectionManager SelectionManager { get; set; }
        public ItemsSelectionManager SelectionManagerWillApply { get; set; }

        #endregion

        #region 底部融入列表
        /// <summary>
        /// Pending apply rows. Each row's Request gets a PropertyChanged hook when the row is added
        /// by copying or by CSV import.
        /// </summary>
        private ObservableCollection<AgreeMarginApplyViewModel> agreeMarginWillApplyVMCollection = new ObservableCollection<AgreeMarginApplyViewModel>();
        public ObservableCollection<AgreeMarginApplyViewModel> AgreeMarginWillApplyVMCollection
        {
            get { return agreeMarginWillApplyVMCollection; }
            set
            {
                if (agreeMarginWillApplyVMCollection != value)
                {
                    agreeMarginWillApplyVMCollection = value;
                    OnPropertyChanged("AgreeMarginWillApplyVMCollection");
                }
            }
        }

        private SyncNeedListCollecitonView agreeMarginWillApplyView;

        public SyncNeedListCollecitonView AgreeMarginWillApplyView
        {
            get { return agreeMarginWillApplyView; }
            set
            {
                if (agreeMarginWillApplyView != value)
                {
                    agreeMarginWillApplyView = value;
                    OnPropertyChanged("AgreeMarginWillApplyView");
                }
            }
        }

        #endregion

        /// <summary>
        /// Set by SwitchToLoanShareItem, which also sets it to null when the searched code has no
        /// row.
        /// </summary>
        private LoanSharesQueryNewViewModel _CurrentSelectedLoanShare;
        public LoanSharesQueryNewViewModel CurrentSelectedLoanShare
        {
            get => _CurrentSelectedLoanShare;
            set
            {
                if (_CurrentSelectedLoanShare != value)
                {
                    _CurrentSelectedLoanShare = value;
                    OnPropertyChanged("CurrentSelectedLoanShare");
                }
            }
        }

        #region Search

        /// <summary>
        /// Each new value is looked up through the market-data manager, with null mapped to an
        /// empty string. The list jumps only when a commodity is found, so partial input leaves the
        /// current selection alone.
        /// </summary>
        private string _SymbolSearch;
        public string SymbolSearch
        {
            get => _SymbolSearch;
            set
            {
                if (_SymbolSearch != value)
                {
                    _SymbolSearch = value;
                    OnPropertyChanged("SymbolSearch");
                    if (CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(_SymbolSearch == null ? string.Empty : _SymbolSearch) != null)
                    {
                        SwitchToLoanShareItem(_SymbolSearch);
                    }
                }
            }
        }

        /// <summary>
        /// Takes the first row whose StockCode equals the symbol exactly, and assigns it even when
        /// it is null, which clears the selection. Scrolling happens only when a row was found and
        /// OnLoad has already located the grid.
        /// </summary>
        private void SwitchToLoanShareItem(string symbol)
        {
            if (!string.IsNullOrEmpty(symbol))
            {
                LoanSharesQueryNewViewModel selectedItem = LoanSharesCollection.FirstOrDefault(x => x.StockCode == symbol);
                CurrentSelectedLoanShare = selectedItem;
                if (selectedItem == null)
                {
                    return;
                }
                if (_LoanDataGrid != null)
                {
                    _LoanDataGrid.ScrollIntoView(selectedItem);
                }
            }
        }


        #endregion

        /// <summary>
        /// Remains null until OnLoad finds the grid, so searches made before then select but do not
        /// scroll.
        /// </summary>
        private DataGrid _LoanDataGrid;

        /// <summary>
        /// Expects the Grid that contains a DataGrid named "_loanDataGrid" as its parameter.
        /// </summary>
        protected override void OnLoad(object param)
        {
            Grid container = param as Grid;
            _LoanDataGrid = container.FindElement<DataGrid>("_loanDataGrid");
            base.OnLoad(param);
        }



        #region Refresh
        private ICommand _RefreshCommand;

        /// <summary>
        /// Created on first access and reused afterwards. It runs the same query as an account
        /// change.
        /// </summary>
        public ICommand RefreshCommand
        {
            get
            {
                if (_RefreshCommand == null)
                {
                    _RefreshCommand = new RelayCommand(param => { Refresh(); });
                }

                return _RefreshCommand;
            }
        }

        /// <summary>
        /// QueryLoanFundsAndShares is async void, so this returns before the rows arrive.
        /// </summary>
        private void Refresh()
        {
            QueryLoanFundsAndShares();
        }
        #endregion

        /// <summary>
        /// 是否可以执行指令
        /// </summary>
        private bool _IsCanExecute = true;
        /// <summary>
        /// 是否可以执行指令
        /// </summary>
        public bool IsCanExecute
        {
            // Cleared by ExportToWillApplyCommand and set back to true about 2000 ms later on the
            // dispatcher.
            get { return _IsCanExecute; }
            set
            {
                if (_IsCanExecute != value)
                {
                    _IsCanExecute = value;
                    OnPropertyChanged(nameof(IsCanExecute));
                }
            }
        }

        /// <summary>
        /// Order matters here. AccountComprehensiveInfo must exist before its event is hooked, and
        /// each view must exist before its selection manager, which takes the view's SyncObject.
        /// The account-based load runs last and queries at once only if an account is already
        /// current.
        /// </summary>
        public AgreeMarginApplyBatchViewModel()
        {
            Title = ResourcesHelper.GetResource("Res_BatchOfStockBorrowing");
            AccountComprehensiveInfo = new CreditAccountComprehensiveInfoViewModel();
            AccountComprehensiveInfo.AccountChanged += AccountComprehensiveInfo_AccountChanged;
            LoanSharesCollectionView = SyncNeedListCollecitonView.SafeCreateView(LoanSharesCollection, new object());
            SelectionManager = new ItemsSelectionManager(LoanSharesCollectionView, LoanSharesCollectionView.SyncObject);
            AgreeMarginWillApplyView = SyncNeedListCollecitonView.SafeCreateView(AgreeMarginWillApplyVMCollection, new object());
            SelectionManagerWillApply = new ItemsSelectionManager(AgreeMarginWillApplyView, AgreeMarginWillApplyView.SyncObject);
            SetParamViewModeAccountInfo();
            // Queued with BeginInvoke, so both EditCommand calls run on the UI thread after the
            // constructor has returned. Both receive the argument "0".
            _ = Application.Current.Dispatcher.BeginInvoke(() =>
            {
                SelectionManager.EditCommand.Execute("0");
                SelectionManagerWillApply.EditCommand.Execute("0");
            });
        }

        /// <summary>
        /// Reloads the borrowable shares for the new account, then re-queries or blanks the ratios
        /// of every pending row.
        /// </summary>
        private void AccountComprehensiveInfo_AccountChanged(object sender, EventArgs e)
        {
            SetParamViewModeAccountInfo();
            RefreshApplyRequestRatiosInfo();
        }

        /// <summary>
        /// Callers cannot await this method, so Refresh and account changes return immediately. The
        /// list is updated later on the dispatcher.
        /// </summary>
        private async void QueryLoanFundsAndShares()
        {
            // Refresh reaches this check directly and shows the prompt. Account-change calls are
            // already filtered by SetParamViewModeAccountInfo, so they never prompt.
            if (AccountComprehensiveInfo == null || AccountComprehensiveInfo.CurrentAccount == null)
            {
                MessageBox.Show(ResourcesHelper.GetResource("Res_PleaseSelectAccountFirst"), true);
                return;
            }
            // The object only carries the account and account type into the query call.
            AgreeMarginConfirmViewModel param = new AgreeMarginConfirmViewModel()
            {
                Acct = AccountComprehensiveInfo.CurrentAccount.Account,
                AcctType = AccountComprehensiveInfo.CurrentAccount.AcctType,
            };
            // The three remaining arguments are passed as empty strings.
            var ret = await FinancingSecuritiesRequestManage.QueryLoanFundsAndSharesNew(param.Acct, param.AcctType, "", "", "");
            // The collection is bound to the UI, so clearing and refilling happen on the
            // dispatcher thread.
            await Application.Current.Dispatcher.BeginInvoke(() =>
            {
                // A code of 0 counts as success. The list is cleared and refilled, and it ends up
                // empty if retVal is null or has no items. On any other code the old rows stay and
                // the message shows the code in brackets followed by the error text.
                if (ret.nRetCode == 0)
                {
                    if (LoanSharesCollection != null && LoanSharesCollection.Count > 0)
                    {
                        LoanSharesCollection.Clear();
                    }

                    if (ret.retVal != null && ret.retVal.Count > 0)
                    {
                        foreach (var item in ret.retVal)
                        {
                            LoanSharesCollection.Add(item);
                        }
                    }
                }
                else
                {
                    MessageBox.Show($"{ResourcesHelper.GetResource("Res_FailedToQueryTheInformationOfTradableShares", WordsType.VALIDATION_UPDATE_WARNING)}[{ret.nRetCode}]{ret.sErrorMsg}", ResourcesHelper.GetResource("Res_Remind"), true);
                }
            });
        }

        /// <summary>
        /// Returns without a prompt when no account is current, so a window opened with no account
        /// stays empty and silent.
        /// </summary>
        private void SetParamViewModeAccountInfo()
        {
            if (AccountComprehensiveInfo.CurrentAccount == null)
            {
                return;
            }
            //账户变化之后，自动根据账户的属性更新可借标的和融券的项目
            QueryLoanFundsAndShares();
        }

        #region 添加合约

        private ICommand _ExportToWillApplyCommand;
        /// <summary>
        /// Copies the checked borrowable shares into the pending list as new apply rows.
        /// </summary>
        public ICommand ExportToWillApplyCommand
        {
            get
            {
                if (_ExportToWillApplyCommand == null)
                {
                    _ExportToWillApplyCommand = new RelayCommand(p =>
                    {
                        // Does nothing when no share row is checked.
                        if (SelectionManager.SelectedCount > 0)
                        {
                            // Disables the command's bound state for 2 seconds. The continuation
                            // runs on a pool thread and uses Invoke to reset the flag on the UI
                            // thread.
                            IsCanExecute = false;
                            Task.Delay(2000).ContinueWith(t =>
                            {
                                Application.Current.Dispatcher.Invoke(() => { IsCanExecute = true; });
                            });
                            // The nested initializer sets properties on the Request object that
                            // AgreeMarginApplyViewModel already holds. Term becomes a string, and
                            // EntrustAmount starts at 0. Rows already pending are not checked, so
                            // copying the same stock twice yields two rows.
                            var vms = SelectionManager.GetSelectedItems<LoanSharesQueryNewViewModel>().Select(x => new AgreeMarginApplyViewModel
                            {
                                Request = { Symbol = x.StockCode, TType = x.Type, CompactTerm = x.Term.ToString(), EntrustAmount = 0 }
                            }).ToList();
                            foreach (var vm in vms)
                            {
                                // Re-queries the ratios whenever the user changes the contract
                                // type or term of this row. The result tuple is discarded, so
                                // failures show only as NaN ratios.
                                vm.Request.PropertyChanged += (sender, arg) =>
                                {
                                    if (arg.PropertyName == nameof(AgreeMarginApplyRequest.TType)
                                     || arg.PropertyName == nameof(AgreeMarginApplyRequest.CompactTerm))
                                    {
                                        AgreeMarginApplyRequest request = sender as AgreeMarginApplyRequest;
                                        if (request != null)
                                        {
                                            _ = UpdateRatiosWithCurrentAccount(request);
                                        }
                                    }
                                };
                                AgreeMarginWillApplyVMCollection.Add(vm);
                            }
                            // Fetches the initial ratios off the UI thread, one awaited query at a
                            // time, in list order. Without an account the rows wait until an
                            // account change triggers RefreshApplyRequestRatiosInfo.
                            if (AccountComprehensiveInfo != null && AccountComprehensiveInfo.CurrentAccount != null)
                            {
                                Task.Run(async () =>
                                {
                                    foreach (var vm in vms)
                                    {
                                        await UpdateRatiosWithCurrentAccount(vm.Request);
                                    }
                                });
                            }
                        }
                    });
                }

                return _ExportToWillApplyCommand;
            }
        }
        #endregion

        #region 删除

        private ICommand removeCommand;

        /// <summary>
        /// Removes checked pending rows after a Yes/No confirmation that states how many are
        /// checked.
        /// </summary>
        public ICommand RemoveCommand
        {
            get
            {
                if (removeCommand == null)
                {
                    removeCommand = new RelayCommand(p =>
                    {
                        // Does nothing when no pending row is checked.
                        if (SelectionManagerWillApply.SelectedCount > 0)
                        {
                            string deleteMessage = string.Format(ResourcesHelper.GetResource("Res_AreYouSureYouWantToDeleteTheSelected", WordsType.DEFAULT_ELEMENT) + "{0}" + ResourcesHelper.GetResource("Res_Term", WordsType.MESSAGE_TIP), SelectionManagerWillApply.SelectedCount);
                            MessageBoxResult msgRet = MessageBox.Show(deleteMessage, ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.YesNo, MessageBoxImage.Question, true);
                            if (msgRet == MessageBoxResult.Yes)
                            {
                                // Only the rows checked at confirmation time are removed.
                                // Answering No leaves the list unchanged.
                                foreach (var item in SelectionManagerWillApply.GetSelectedItems<AgreeMarginApplyViewModel>())
                                {
                                    AgreeMarginWillApplyVMCollection.Remove(item);
                                }
                            }
                        }
                    });
                }

                return removeCommand;
            }
        }
        #endregion

        #region 等待窗口

        /// <summary>
        /// Builds a 256×96 modal window with no close button, centered on the main window and using
        /// the "_requestdialog" template. ShowDialog is queued with BeginInvoke, so the method
        /// returns the window at once instead of blocking. The dialog opens once the caller yields,
        /// and the caller must close it.
        /// </summary>
        private System.Windows.Window ShowWaitWindow()
        {
            var waitwindow = new DefaultWindow
            {
                ContentTemplate = (DataTemplate)System.Windows.Application.Current.Resources["_requestdialog"],
                ShowInTaskbar = false,
                Icon = null,
                ResizeMode = ResizeMode.NoResize,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                Owner = System.Windows.Application.Current.MainWindow,
                Width = 256,
                Height = 96,
                Padding = new Thickness(),
            };
            waitwindow.SetHasCloseBtn(false);
            _ = System.Windows.Application.Current.Dispatcher.BeginInvoke(() =>
            {
                waitwindow.ShowDialog();
            });
            return waitwindow;
        }
        #endregion

        /// <summary>
        /// Uses the account stored on the request itself, which BatchApplyAgreeCommand sets through
        /// SetAccount. If account type, account or symbol is empty, it returns false with an empty
        /// message and leaves the ratios untouched. Unlike the current-account variant, it does not
        /// reject a term that converts to 0 or less.
        /// </summary>
        private async Task<Tuple<bool, string>> UpdateRatios(AgreeMarginApplyRequest request)
        {
            //先算比例
            if (string.IsNullOrEmpty(request.AcctType) || string.IsNullOrEmpty(request.Acct) || string.IsNullOrEmpty(request.Symbol))
            {
                return new Tuple<bool, string>(false, string.Empty);
            }
            // The term string is converted with ToInt(0) before the query.
            var retRatios = await FinancingSecuritiesRequestManage.LoanSharesRatioQueryNew(request.AcctType, request.Acct, request.Symbol, request.CreditType, request.TType, request.CompactTerm.ToInt(0));
            if (retRatios.nRetCode == 0)
            {
                request.SubFareRatio = retRatios.retVal.subFareRatio;
                request.FareRatio = retRatios.retVal.fareRatio;
                request.FineRatio = retRatios.retVal.fineRatio;
                return new Tuple<bool, string>(true, string.Empty);
            }
            else
            {
                // On a failed query all three ratios become NaN, so the row reads as having no
                // ratios, and the server's error text is returned.
                request.SubFareRatio = double.NaN;
                request.FareRatio = double.NaN;
                request.FineRatio = double.NaN;
                return new Tuple<bool, string>(false, retRatios.sErrorMsg);
            }
        }

        /// <summary>
        /// Takes the account from the current selection rather than from the request, so pending
        /// rows follow account changes. It also skips the query when the term converts to 0 or
        /// less. For example, a term of "0" returns false with an empty message and keeps the old
        /// ratios.
        /// </summary>
        private async Task<Tuple<bool, string>> UpdateRatiosWithCurrentAccount(AgreeMarginApplyRequest request)
        {
            string strAcctType = string.Empty;
            string strAcct = string.Empty;
            if (AccountComprehensiveInfo != null && AccountComprehensiveInfo.CurrentAccount != null)
            {
                strAcctType = AccountComprehensiveInfo.CurrentAccount.AcctType;
                strAcct = AccountComprehensiveInfo.CurrentAccount.Account;
            }
            //先算比例
            if (string.IsNullOrEmpty(strAcctType) || string.IsNullOrEmpty(strAcct) || string.IsNullOrEmpty(request.Symbol) || request.CompactTerm.ToInt(0) <= 0)
            {
                return new Tuple<bool, string>(false, string.Empty);
            }
            var retRatios = await FinancingSecuritiesRequestManage.LoanSharesRatioQueryNew(strAcctType, strAcct, request.Symbol, request.CreditType, request.TType, request.CompactTerm.ToInt(0));
            if (retRatios.nRetCode == 0)
            {
                request.SubFareRatio = retRatios.retVal.subFareRatio;
                request.FareRatio = retRatios.retVal.fareRatio;
                request.FineRatio = retRatios.retVal.fineRatio;
                return new Tuple<bool, string>(true, string.Empty);
            }
            else
            {
                request.SubFareRatio = double.NaN;
                request.FareRatio = double.NaN;
                request.FineRatio = double.NaN;
                return new Tuple<bool, string>(false, retRatios.sErrorMsg);
            }
        }

        /// <summary>
        /// Works on a ToList snapshot, so rows added or removed while the queries are awaited do
        /// not disturb the loop. With an account, each row is re-queried in order on a pool thread.
        /// Without one, every row's three ratios are set to NaN.
        /// </summary>
        private void RefreshApplyRequestRatiosInfo()
        {
            if (AccountComprehensiveInfo != null && AccountComprehensiveInfo.CurrentAccount != null)
            {
                Task.Run(async () =>
                {
                    foreach (var applyVm in AgreeMarginWillApplyVMCollection.ToList())
                    {
                        _ = await UpdateRatiosWithCurrentAccount(applyVm.Request);
                    }
                });
            }
            else
            {
                foreach (var applyVm in AgreeMarginWillApplyVMCollection.ToList())
                {
                    applyVm.Request.FareRatio = double.NaN;
                    applyVm.Request.FineRatio = double.NaN;
                    applyVm.Request.SubFareRatio = double.NaN;
                }
            }
        }

        /// <summary>
        /// Set just before the submission loop and cleared in the final dispatcher callback. A
        /// second click in between gets the "still processing" message.
        /// </summary>
        private bool IsApplying { get; set; }

        #region 批量申请

        private ICommand _BatchApplyAgreeCommand;

        /// <summary>
        /// Validates and submits the checked pending rows for the current account. Rows that
        /// succeed are removed from the list; rows that fail stay with the error in Desc.
        /// </summary>
        public ICommand BatchApplyAgreeCommand
        {
            get
            {
                if (_BatchApplyAgreeCommand == null)
                {
                    _BatchApplyAgreeCommand = new RelayCommand(async p =>
                    {
                        // Checked before anything else, so no selection or confirmation is shown
                        // without an account.
                        if (AccountComprehensiveInfo.CurrentAccount == null)
                        {
                            MessageBox.Show(ResourcesHelper.GetResource("Res_PleaseSelectCreditAccountFirst"), ResourcesHelper.GetResource("Res_Remind"), true);
                            return;
                        }
                        // Does nothing when no pending row is checked.
                        if (SelectionManagerWillApply.SelectedCount > 0)
                        {
                            if (IsApplying)
                            {
                                MessageBox.Show(ResourcesHelper.GetResource("Res_ApplicationIsStillProcessingPleaseTryAgainLater"), ResourcesHelper.GetResource("Res_Remind"), true);
                                return;
                            }
                            // The confirmation shows the number of checked rows.
                            string warningMessage = string.Format(ResourcesHelper.GetResource("Res_AreYouSureYouWantToSubmitTheSelected", WordsType.DEFAULT_ELEMENT) + "{0}" + ResourcesHelper.GetResource("Res_Stocks_ZhiGuPiao", WordsType.MESSAGE_TIP), SelectionManagerWillApply.SelectedCount);
                            MessageBoxResult msgRet = MessageBox.Show(warningMessage, ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.YesNo, MessageBoxImage.Question, true);

                            if (msgRet == MessageBoxResult.Yes)
                            {
                                // Holds the error for each request that failed at the ratio step
                                // or at submission. Its count decides between the success message
                                // and the error list.
                                Dictionary<AgreeMarginApplyRequest, string> applyCallbackErrorResult = new Dictionary<AgreeMarginApplyRequest, string>();

                                List<AgreeMarginApplyViewModel> AgreeMarginWillApplyVMCollectionDest = SelectionManagerWillApply.GetSelectedItems<AgreeMarginApplyViewModel>().ToList();
                                Dictionary<AgreeMarginApplyRequest, AgreeMarginApplyViewModel> requestToApplyDic = new Dictionary<AgreeMarginApplyRequest, AgreeMarginApplyViewModel>();
                                // Builds a fresh AgreeMarginApplyRQRequest per checked row,
                                // carrying the current account and the row's symbol, type, term
                                // and amount. Ratios are not copied, so the NaN check below looks
                                // at the new request's own FareRatio.
                                List<AgreeMarginApplyRequest> requestsDest = AgreeMarginWillApplyVMCollectionDest.Select(x =>
                                {
                                    AgreeMarginApplyRequest request = new AgreeMarginApplyRQRequest();
                                    request.SetAccount(AccountComprehensiveInfo.CurrentAccount.AcctType, AccountComprehensiveInfo.CurrentAccount.Account);
                                    request.Symbol = x.Request.Symbol;
                                    request.TType = x.Request.TType;
                                    request.CompactTerm = x.Request.CompactTerm;
                                    request.EntrustAmount = x.Request.EntrustAmount;
                                    // Maps each new request back to its row, so errors can be
                                    // written to Desc and successful rows removed later.
                                    requestToApplyDic[request] = x;
                                    return request;
                                }).ToList();
                                List<string> checkInfos = new List<string>();
                                // Every request is validated before anything is sent, and any
                                // failure aborts the whole batch. Positions are 1-based in
                                // selection order. For example, with three rows where the second
                                // and third are invalid, the header reads 2 and two lines follow,
                                // for items 2 and 3.
                                for (int i = 0; i < requestsDest.Count; i++)
                                {
                                    var checkRet = requestsDest[i].CheckValide();
                                    if (checkRet != 0)
                                    {
                                        checkInfos.Add($"{ResourcesHelper.GetResource("Res_TheFirst", WordsType.DEFAULT_ELEMENT)}{i + 1}{ResourcesHelper.GetResource("Res_Term", WordsType.NOTIFY_TITLE)}{requestsDest[i].GetInvalidMsg(checkRet)}");
                                    }
                                }
                                if (checkInfos.Count > 0)
                                {
                                    checkInfos.Insert(0, $"{ResourcesHelper.GetResource("Res_Following", WordsType.DEFAULT_ELEMENT)}{checkInfos.Count}{ResourcesHelper.GetResource("Res_ItemParameterError", WordsType.VALIDATION_MESSAGE)}\r\n\r\n");
                                    MessageBox.Show(string.Join("\r\n", checkInfos), ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.OK, MessageBoxImage.Error, true);
                                    return;
                                }
                                // The flag and the wait window are set only after validation
                                // passes, so an aborted batch leaves neither behind.
                                IsApplying = true;
                                var waitWindow = ShowWaitWindow();
                                List<AgreeMarginApplyViewModel> successApplyVms = new List<AgreeMarginApplyViewModel>();
                                // Requests are sent one at a time. A failure is recorded and the
                                // loop continues with the next request.
                                foreach (AgreeMarginApplyRequest request in requestsDest)
                                {
                                    // A missing fare ratio triggers a fetch first. If the fetch
                                    // fails, the request is not submitted, and its error goes to
                                    // the dictionary and to the row's Desc on the UI thread.
                                    if (double.IsNaN(request.FareRatio))
                                    {
                                        var ratiosRet = await UpdateRatios(request);
                                        if (!ratiosRet.Item1)
                                        {
                                            await Application.Current.Dispatcher.BeginInvoke(() =>
                                            {
                                                applyCallbackErrorResult[request] = ratiosRet.Item2;
                                                if (requestToApplyDic.ContainsKey(request))
                                                {
                                                    requestToApplyDic[request].Desc = ratiosRet.Item2;
                                                }
                                            });
                                            continue;
                                        }
                                    }

                                    // A code of 0 marks the row for removal. Any other code
                                    // records the server message as this request's error and shows
                                    // it in the row's Desc.
                                    var ret = await FinancingSecuritiesRequestManage.AgreeMarginApply2(request);
                                    if (ret.nRetCode == 0)
                                    {
                                        if (requestToApplyDic.ContainsKey(request))
                                        {
                                            successApplyVms.Add(requestToApplyDic[request]);
                                        }
                                    }
                                    else
                                    {
                                        applyCallbackErrorResult[request] = ret.sErrorMsg;
                                        if (requestToApplyDic.ContainsKey(request))
                                        {
                                            requestToApplyDic[request].Desc = ret.sErrorMsg;
                                        }
                                    }
                                }
                                // The final step runs on the UI thread. It shows one success
                                // message, or a list naming each failed symbol, its contract mode,
                                // its term in days and its error. It then removes the successful
                                // rows, unchecks everything, closes the wait window and clears
                                // IsApplying. For example, if 5 rows are sent and 2 fail, the
                                // header shows 2, three rows leave the list and two remain.
                                await Application.Current.Dispatcher.BeginInvoke(() =>
                                {
                                    if (applyCallbackErrorResult.Count == 0)
                                    {
                                        MessageBox.Show(ResourcesHelper.GetResource("Res_StockBorroringApplicationIsSubmittedPleaseCheckInOrderInquiry"), ResourcesHelper.GetResource("Res_Remind"), true);
                                    }
                                    else
                                    {
                                        List<string> messages = new List<string>();
                                        messages.Add($"{ResourcesHelper.GetResource("Res_Following", WordsType.DEFAULT_ELEMENT)}{applyCallbackErrorResult.Count}{ResourcesHelper.GetResource("Res_ApplicationError", WordsType.VALIDATION_MESSAGE)}\r\n");
                                        foreach (var it in applyCallbackErrorResult)
                                        {
                                            string strCompactTerm = it.Key.CompactTerm.ToString() + ResourcesHelper.GetResource("Res_Days_TianQi");
                                            messages.Add($"{ResourcesHelper.GetResource("Res_Underlying", WordsType.DEFAULT_ELEMENT)}{it.Key.Symbol}，{ResourcesHelper.GetResource("Res_ContractMode", WordsType.DEFAULT_ELEMENT)}{WCATSWPF.Helper.WHelper.AggreMarginTTypeToUIValue(it.Key.TType)},{ResourcesHelper.GetResource("Res_NoOfDaysBorrowing", WordsType.DEFAULT_ELEMENT)}{strCompactTerm}{ResourcesHelper.GetResource("Res_ApplicationErrorFor", WordsType.VALIDATION_INFO)}{it.Value}");
                                        }
                                        MessageBox.Show(string.Join("\r\n", messages), ResourcesHelper.GetResource("Res_Remind"), true);
                                    }
                                    applyCallbackErrorResult.Clear();
                                    AgreeMarginWillApplyVMCollection.RemoveAll(x => successApplyVms.Contains(x));
                                    successApplyVms.Clear();
                                    // Unchecks every pending row, then refreshes the manager's
                                    // state with false.
                                    SelectionManagerWillApply.ItemsViewToSelectableItems().ToList().ForEach(x => x.IsSelected = false);
                                    SelectionManagerWillApply.UpdateEditableAndSelectInfo(false);
                                    waitWindow.Close();
                                    IsApplying = false;
                                });
                            }
                        }
                    });
                }

                return _BatchApplyAgreeCommand;
            }
        }
        #endregion

        #region 导入

        private ICommand _ImportCSVFileCommand;

        /// <summary>
        /// Appends the rows read from a chosen CSV file to the pending list.
        /// </summary>
        public ICommand ImportCSVFileCommand
        {
            get
            {
                if (_ImportCSVFileCommand == null)
                {
                    _ImportCSVFileCommand = new RelayCommand(p =>
                    {
                        try
                        {
                            // The WinForms dialog is used, so the result is compared with
                            // System.Windows.Forms.DialogResult.OK.
                            OpenFileDialog dlg = new OpenFileDialog();
                            dlg.DefaultExt = "*.csv";
                            dlg.AddExtension = true;
                            dlg.Filter = "csv files|*.csv";
                            dlg.CheckPathExists = true;
                            dlg.Title = ResourcesHelper.GetResource("Res_Import");
                            if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK && dlg.FileName != null)
                            {
                                // Parsing is done by CSVMarginApplyRequestRW. A null or empty
                                // result adds nothing.
                                IEnumerable<AgreeMarginApplyRequest> requests = CSVMarginApplyRequestRW.ReadCSVFile(dlg.FileName);
                                if (requests != null && requests.Count() > 0)
                                {
                                    // Only symbol, type, term and amount are copied from each
                                    // parsed request. Existing rows are not checked, so importing
                                    // the same file twice doubles the rows.
                                    List<AgreeMarginApplyViewModel> vms = requests.Select(x => new AgreeMarginApplyViewModel
                                    {
                                        Request = { Symbol = x.Symbol, TType = x.TType, CompactTerm = x.CompactTerm, EntrustAmount = x.EntrustAmount }
                                    }).ToList();
                                    foreach (var vm in vms)
                                    {
                                        // Uses the same hook as rows copied from the share list: a
                                        // change of type or term re-queries the ratios.
                                        vm.Request.PropertyChanged += (sender, arg) =>
                                        {
                                            if (arg.PropertyName == nameof(AgreeMarginApplyRequest.TType)
                                            || arg.PropertyName == nameof(AgreeMarginApplyRequest.CompactTerm))
                                            {
                                                AgreeMarginApplyRequest request = sender as AgreeMarginApplyRequest;
                                                if (request != null)
                                                {
                                                    _ = UpdateRatiosWithCurrentAccount(request);
                                                }
                                            }
                                        };
                                        AgreeMarginWillApplyVMCollection.Add(vm);
                                    }

                                    // Ratios are fetched only when an account is current.
                                    // Exceptions raised inside Task.Run are outside this try block
                                    // and are not shown by its catch.
                                    if (AccountComprehensiveInfo != null && AccountComprehensiveInfo.CurrentAccount != null)
                                    {
                                        Task.Run(async () =>
                                        {
                                            foreach (var vm in vms)
                                            {
                                                await UpdateRatiosWithCurrentAccount(vm.Request);
                                            }
                                        });
                                    }
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            MessageBox.Show(e.Message, ResourcesHelper.GetResource("Res_Remind"), true);
                        }
                    });
                }

                return _ImportCSVFileCommand;
            }
        }

        #endregion

        #region 导出
        private ICommand _ExportToSCVFileCommand;

        /// <summary>
        /// Writes the Request of every pending row, checked or not, to a chosen CSV file.
        /// </summary>
        public ICommand ExportToSCVFileCommand
        {
            get
            {
                if (_ExportToSCVFileCommand == null)
                {
                    _ExportToSCVFileCommand = new RelayCommand(p =>
                    {
                        try
                        {
                            SaveFileDialog dlg = new SaveFileDialog();
                            dlg.DefaultExt = "*.csv";
                            dlg.AddExtension = true;
                            dlg.Filter = "csv files|*.csv";
                            // An existing file gets an overwrite prompt before it is replaced.
                            dlg.OverwritePrompt = true;
                            dlg.CheckPathExists = true;
                            dlg.Title = ResourcesHelper.GetResource("Res_Export");
                            if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK && dlg.FileName != null)
                            {
                                // The success message is shown only if the write returns without
                                // throwing. A thrown exception shows its message instead.
                                CSVMarginApplyRequestRW.WriteToCSVFile(dlg.FileName, AgreeMarginWillApplyVMCollection.Select(x => x.Request));
                                MessageBox.Show(ResourcesHelper.GetResource("Res_SavedToFolder"), ResourcesHelper.GetResource("Res_Remind"), true);
                            }
                        }
                        catch (Exception e)
                        {
                            MessageBox.Show(e.Message, ResourcesHelper.GetResource("Res_Remind"), true);
                        }
                    });
                }

                return _ExportToSCVFileCommand;
            }
        }
        #endregion
    }
}
