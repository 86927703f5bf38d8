/*
 * Lists margin contracts for the current credit account and lets the user submit extension
 * requests for the checked rows. The constructor wraps ConfirmRspCollection in a filtered,
 * lock-synchronised view. Account changes, OnLoad and RefreshCommand all lead to QueryAgreeMargin,
 * which replaces the collection's contents on the dispatcher. Typing in SymbolFilter or EndDate
 * refreshes the view at once when the value reaches full length, and otherwise after a 600 ms
 * debounce. ExtensionCommand copies the selected rows, can recompute their terms against
 * ForwardToDate, fetches ratios for each row and opens a confirm dialog whose confirmation calls
 * AgreeMarginForward; CanExecute gates both stages.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using MessageBoxUtils;
using WCATSWPF.Common;
using WCATSWPF.ViewModel.Trade;

namespace WCATSWPF.ViewModel.FinancingMargin
{
    public class AgreeExtensionViewModel : BaseViewModel
    {
        /// <summary>
        /// Static, so every instance passes the same lock object to SafeCreateView for its
        /// collection view.
        /// </summary>
        private static readonly object objLock = new object();

        private AgreeMarginConfirmViewModel paramViewModel;
        public AgreeMarginConfirmViewModel ParamViewModel
        {
            get => paramViewModel;
            set
            {
                if(paramViewModel != value)
                {
                    paramViewModel = value;
                    OnPropertyChanged(nameof(ParamViewModel));
                }
            }
        }

        /// <summary>
        /// Built in the constructor over the filtered view and its SyncObject; ExtensionCommand
        /// reads checked rows through it, and AgreeMarginForward clears them through it.
        /// </summary>
        public ItemsSelectionManager SelectionManager { get; set; }

        private SyncNeedListCollecitonView confirmRspCollectionView;
        public SyncNeedListCollecitonView ConfirmRspCollctionView
        {
            get => confirmRspCollectionView;
            set
            {
                if(confirmRspCollectionView != value)
                {
                    confirmRspCollectionView = value;
                    OnPropertyChanged(nameof(ConfirmRspCollctionView));
                }
            }
        }

        private AccountComprehensiveInfoViewModel _AccountComprehensiveInfo;
        public AccountComprehensiveInfoViewModel AccountComprehensiveInfo
        {
            get => _AccountComprehensiveInfo;
            private set
            {
                if(_AccountComprehensiveInfo != value)
                {
                    _AccountComprehensiveInfo = value;
                    OnPropertyChanged(nameof(AccountComprehensiveInfo));
                }
            }
        }

        /// <summary>
        /// Created eagerly because the constructor wraps this instance in ConfirmRspCollctionView;
        /// assigning a new collection through the setter does not rebuild that view.
        /// </summary>
        private ObservableCollection<AgreeMarginConfirmRspViewModel> confirmRspCollection = new ObservableCollection<AgreeMarginConfirmRspViewModel>();
        public ObservableCollection<AgreeMarginConfirmRspViewModel> ConfirmRspCollection
        {
            get => confirmRspCollection;
            set
            {
                if(confirmRspCollection != value)
                {
                    confirmRspCollection = value;
                    OnPropertyChanged(nameof(ConfirmRspCollection));
                }
            }
        }

        public FocusManagerLogicBox FocusLogicBox { get; set; }

        public string Title { get; set; }

        private EntrustViewModel entrustVm;
        public EntrustViewModel EntrustVm
        {
            get => entrustVm;
            set
            {
                if(entrustVm != value)
                {
                    entrustVm = value;
                    OnPropertyChanged(nameof(EntrustVm));
                }
            }
        }

        /// <summary>
        /// Order matters here: ParamViewModel and EntrustVm must exist before
        /// SetParamViewModeAccountInfo writes account fields into them, and the view must exist
        /// before the selection manager is built over it.
        /// </summary>
        public AgreeExtensionViewModel(string title)
        {
            Title = title;            
            if(ParamViewModel == null)
            {
                ParamViewModel = new AgreeMarginConfirmViewModel();
            }
            if(EntrustVm == null)
            {
                EntrustVm = new EntrustViewModel();
            }
            FocusLogicBox = new FocusManagerLogicBox();
            AccountComprehensiveInfo = new CreditAccountComprehensiveInfoViewModel();
            // From here on, each account switch copies the new account into both view models and
            // starts a fresh query.
            AccountComprehensiveInfo.AccountChanged += AccountComprehensiveInfo_AccountChanged;
         
            ConfirmRspCollctionView = SyncNeedListCollecitonView.SafeCreateView(ConfirmRspCollection, objLock);
            // A row passes when each non-empty filter is a substring of its field; for example,
            // SymbolFilter "600" keeps StockCode "600519". Any exception, such as one thrown by a
            // null field, leaves bFound false and hides the row, and items of other types are
            // hidden too.
            this.ConfirmRspCollctionView.Filter = e =>
            {
                var data = e as AgreeMarginConfirmRspViewModel;
                var bFound = false;
                if(data is not null)
                {
                    try
                    {
                        bFound = (string.IsNullOrEmpty(this.SymbolFilter) || data.StockCode.Contains(this.SymbolFilter)) &&
                        (string.IsNullOrEmpty(this.EndDate) || data.EndDate.Contains(this.EndDate));
                    }
                    catch(Exception) { }
                }
                return bFound;
            };
            // This is a one-shot debounce: each edit restarts the timer through OnTimer, and Tick
            // stops it before refreshing, so a burst of typing causes one refresh.
            _SymbolFilterTimer = new DispatcherTimer();        
            _SymbolFilterTimer.Interval = TimeSpan.FromMilliseconds(600);
            _SymbolFilterTimer.Tick += (sender, arg) => {
                var timer = (DispatcherTimer)sender;
                timer.Stop();
                RefreshView();                
            };
            SelectionManager = new AgreeExtensionItemsSelectionManager(ConfirmRspCollctionView, ConfirmRspCollctionView.SyncObject);
            SetParamViewModeAccountInfo();
            // Queued on the application dispatcher instead of run inline, with "0" passed to
            // EditCommand unchanged.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                SelectionManager.EditCommand.Execute("0");
            }));
        }

        private string _SymbolFilter;
        public string SymbolFilter
        {
            get { return _SymbolFilter; }
            set
            {
                if (_SymbolFilter != value)
                {
                    _SymbolFilter = value;
                    OnPropertyChanged(nameof(SymbolFilter));
                    // A 6-character value refreshes immediately; shorter, longer or cleared input
                    // waits for the timer. For example, typing "6005" then "60051" gives one
                    // refresh after the pause, while completing "600519" refreshes at once.
                    if (!string.IsNullOrEmpty(value) && value.Length == 6)
                    {
                        RefreshView();
                    }
                    else
                    {
                        OnTimer(true);
                    }
                }
            }
        }

        protected string _EndDate;
        public string EndDate
        {
            get { return _EndDate; }
            set
            {
                if (_EndDate != value)
                {
                    _EndDate = value;
                    OnPropertyChanged(nameof(EndDate));
                    // Same rule with 8 characters, the length of a yyyyMMdd value.
                    if (!string.IsNullOrEmpty(value) && value.Length == 8)
                    {
                        RefreshView();
                    }
                    else
                    {
                        OnTimer(true);
                    }
                }
            }
        }

        private readonly DispatcherTimer _SymbolFilterTimer = null;

        /// <summary>
        /// Stopping first makes each call restart the full 600 ms interval; OnTimer(false) only
        /// cancels a pending refresh.
        /// </summary>
        private void OnTimer(bool bEnable)
        {
            _SymbolFilterTimer.Stop();
            if (bEnable)
            {
                _SymbolFilterTimer.Start();
            }
        }

        private void RefreshView()
        {
            ConfirmRspCollctionView.Refresh();            
        }

        private TabControl tabControl;
        private void AccountComprehensiveInfo_AccountChanged(object sender, EventArgs e)
        {
            SetParamViewModeAccountInfo();
        }

        /// <summary>
        /// Does nothing while no account is current; otherwise it writes the account type and
        /// number into both ParamViewModel and EntrustVm, and only then queries, so the request
        /// uses the new account.
        /// </summary>
        private void SetParamViewModeAccountInfo()
        {
            if (AccountComprehensiveInfo.CurrentAccount != null)
            {
                ParamViewModel.AcctType = EntrustVm.AccountType = AccountComprehensiveInfo.CurrentAccount.AcctType;
                ParamViewModel.Acct = EntrustVm.Account = AccountComprehensiveInfo.CurrentAccount.Account;
                QueryAgreeMargin();
            }
        }

        /// <summary>
        /// async void: exceptions from the query are not observed by callers. Both OnLoad and
        /// account changes can start overlapping queries; only the reply to the latest one is used.
        /// </summary>
        private int _queryVersion;
        private async void QueryAgreeMargin()
        {
            // The version is captured before the await and compared inside the dispatcher
            // callback, so a reply is applied only if no later call has taken a newer number.
            var version = Interlocked.Increment(ref _queryVersion);
            // With a blank account no request is sent, but the counter has still advanced, so any
            // older reply still in flight is discarded and the list keeps its current rows.
            if (!string.IsNullOrWhiteSpace(ParamViewModel.Acct))
            {
                var ret = await FinancingSecuritiesRequestManage.AgreeMarginConfirmQuery(ParamViewModel);
                await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (version != Volatile.Read(ref _queryVersion))
                    {
                        return;
                    }
                    // On success the list is replaced rather than merged, dropping rows whose
                    // Status is "4" and keeping only PromiseType "0". On failure the existing rows
                    // stay and the code and message are shown.
                    if (ret.nRetCode == 0)
                    {
                        ConfirmRspCollection.Clear();
                        foreach (var item in ret.retVal)
                        {
                            if (!item.Status.Equals("4") && item.PromiseType.Equals("0"))
                            {
                                ConfirmRspCollection.Add(item);
                            }
                        }
                    }
                    else
                    {
                        WPFMessageBox.Show($"{ResourcesHelper.GetResource("Res_FailedToQueryContract", WordsType.Source)}[{ret.nRetCode}]{ret.sErrorMsg}", ResourcesHelper.GetResource("Res_Remind"), true);
                    }
                }));
            }
        }

        protected override void OnLoad(object param)
        {
            // Looks up the TabControl named "_tab" inside the Grid passed as the load parameter.
            var frameworkElement = param as Grid;
            tabControl = WPFHelper.FindElement<TabControl>(frameworkElement, "_tab");
            QueryAgreeMargin();
            base.OnLoad(param);
        }

        private ICommand _RefreshCommand;
        public ICommand RefreshCommand
        {
            get
            {
                if (_RefreshCommand == null)
                {
                    _RefreshCommand = new RelayCommand(param => {
                        Refresh();
                    });
                }

                return _RefreshCommand;
            }
        }

        /// <summary>
        /// Re-queries the contracts and also has EntrustVm re-query its applications;
        /// AgreeMarginForward calls this after every submission batch.
        /// </summary>
        private void Refresh()
        {
            QueryAgreeMargin();
            EntrustVm.QueryApply();
        }


        /// <summary>
        /// Gates ExtensionCommand through the command's canExecute predicate and is used as a busy
        /// flag during ratio queries and submissions.
        /// </summary>
        private bool _CanExecute = true;
        public bool CanExecute
        {
            get => _CanExecute;
            set
            {
                if(_CanExecute != value)
                {
                    _CanExecute = value;
                    OnPropertyChanged(nameof(CanExecute));
                    // The date picker is enabled only while fixed-date mode is on and no extension
                    // work is in progress; IsExtensionToFixDate applies the same rule.
                    IsDatePickerEnable = IsExtensionToFixDate && CanExecute;
                }
            }
        }

        private bool _IsExtensionToFixDate;
        public bool IsExtensionToFixDate
        {
            get => _IsExtensionToFixDate;
            set
            {
                if (_IsExtensionToFixDate != value)
                {
                    _IsExtensionToFixDate = value;
                    OnPropertyChanged(nameof(IsExtensionToFixDate));
                    IsDatePickerEnable = IsExtensionToFixDate && CanExecute;
                }
            }
        }

        /// <summary>
        /// Defaults to seven days after construction and keeps the time of day, which the whole-day
        /// arithmetic in ExtensionCommand truncates.
        /// </summary>
        private DateTime _ForwardToDate = DateTime.Now.AddDays(7);
        public DateTime ForwardToDate
        {
            get => _ForwardToDate;
            set
            {
                if(_ForwardToDate != value)
                {
                    _ForwardToDate = value;
                    OnPropertyChanged(nameof(ForwardToDate));
                }
            }
        }

        private bool _IsDatePickerEnable;
        public bool IsDatePickerEnable
        {
            get => _IsDatePickerEnable;
            set
            {
                if(_IsDatePickerEnable != value)
                {
                    _IsDatePickerEnable = value;
                    OnPropertyChanged(nameof(IsDatePickerEnable));
                }
            }
        }

        private readonly Stopwatch _sw = Stopwatch.StartNew();
        private ICommand _ExtensionCommand;
        public ICommand ExtensionCommand
        {
            get
            {
                if (_ExtensionCommand == null)
                {
                    _ExtensionCommand = new RelayCommand(async p =>
                    {
                        // Collects the checked entries from the selection manager and keeps only
                        // those that are AgreeMarginConfirmRspViewModel instances.
                        var selecteds = SelectionManager.ItemsViewToSelectableItems().Where(x => x.IsSelected).Select(x => x as AgreeMarginConfirmRspViewModel).Where(x => x != null).ToList();
                        if(selecteds is null || selecteds.Count <= 0)
                        {
                            WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseSelectRolloverRecord"), true);
                            return;
                        }

                        // Checked after the empty-selection test, so a missing selection is
                        // reported before a busy state.
                        if (!CanExecute)
                        {
                            WPFMessageBox.Show(ResourcesHelper.GetResource("Res_RolloverApplicationIsStillProcessingPleaseTryAgainLater"), ResourcesHelper.GetResource("Res_Remind"), true);
                            return;
                        }
                        // Blocks re-entry while ratio queries run; it is set back to true before
                        // the dialog opens, not when the dialog closes.
                        CanExecute = false;
                        var extensionMargins = new List<AgreeMarginConfirmRspViewModel>();
                        foreach (var item in selecteds)
                        {
                            int iCompactTerm = item.CompactTerm.ToInt(0);
                            // Edits go to a copy, so the recomputed term and ratios never touch
                            // the displayed row.
                            AgreeMarginConfirmRspViewModel margin = item.Copy();
                            if(IsExtensionToFixDate)
                            {
                                // 指定展期截至更新展期天数
                                // 结束日期
                                // 约定日期
                                try
                                {
                                    // EndDate parses to midnight, so for a ForwardToDate 30 days
                                    // and 10 hours later t.Days is 30. A zero or negative result
                                    // skips the row entirely, so it is neither queried nor
                                    // submitted. A parse failure keeps the row's original term.
                                    var rr = DateTime.ParseExact(item.EndDate, "yyyyMMdd", CultureInfo.InvariantCulture);
                                    var t = this.ForwardToDate.Subtract(rr);
                                    iCompactTerm = t.Days;
                                    if(iCompactTerm <= 0)
                                    {
                                        continue;
                                    }
                                    margin.CompactTerm = iCompactTerm.ToString();
                                }
                                catch(Exception) { }
                            }                            
                            // Uses either the row's own term (0 if unparsable) or the recomputed
                            // one. Ratios are overwritten only when the query succeeds with
                            // postponeFlag "0"; otherwise the copy keeps its original ratios and
                            // is still added.
                            var result = await FinancingSecuritiesRequestManage.LoanSharesRatioQueryNew(AccountComprehensiveInfo.CurrentAccount.AcctType, AccountComprehensiveInfo.CurrentAccount.Account, item.StockCode, item.CreditType, item.Type, iCompactTerm);
                            if (result.nRetCode == 0 && result.retVal.postponeFlag == "0")
                            {
                                margin.SubFareRatio = result.retVal.subFareRatio;
                                margin.FareRatio = result.retVal.fareRatio;
                                margin.FineRatio = result.retVal.fineRatio;
                            }
                            extensionMargins.Add(margin);
                        }

                        // The confirm dialog lists only the rows that survived the loop and opens
                        // modally, owned by the main window.
                        var vm = new AgreeExtensionConfirmViewModel(extensionMargins);                        
                        var ss = new DefaultWindow()
                        {
                            Title = ResourcesHelper.GetResource("Res_AgreeMarginSubmitConfirm"),
                            ShowInTaskbar = false,
                            ResizeMode = ResizeMode.NoResize,
                            WindowStartupLocation = WindowStartupLocation.CenterOwner,
                            Owner = Application.Current.MainWindow,
                            Content = vm,
                            Width = 475,
                            Height = 500
                        };
                        // The target date is sent as yyyyMMdd only in fixed-date mode; otherwise
                        // an empty end date is passed and each row's CompactTerm carries the term.
                        vm.ExtensionConfirmed += (o, e) =>
                        {
                            var sEndData = "";
                            if (IsExtensionToFixDate)
                            {
                                sEndData = ForwardToDate.ToString("yyyyMMdd");
                            }
                            AgreeMarginForward(extensionMargins, sEndData);
                            ss.Close();
                        };
                        vm.RequestClose += (a, b) =>
                        {
                            ss.Close();
                        };
                        CanExecute = true;
                        ss.ShowDialog();
                    }, 
                    param => {
                        return CanExecute;
                    });
                }
                return _ExtensionCommand;
            }
        }

        /// <summary>
        /// Submits the rows one at a time, awaiting each request before the next. Failures are
        /// keyed by AllotNo, so a repeated AllotNo keeps only its last error message. An unparsable
        /// term is sent as -1.
        /// </summary>
        private async void AgreeMarginForward(List<AgreeMarginConfirmRspViewModel> vms, string endDate)
        {
            if (vms == null || vms.Count == 0)
            {
                return;
            }
            CanExecute = false;

            Dictionary<string, string> forwardCallbackErrorResult = new Dictionary<string, string>();

            foreach (var item  in vms)
            {
                var ret = await FinancingSecuritiesRequestManage.AgreeMarginForward2(ParamViewModel.Acct, ParamViewModel.AcctType, item.AllotNo, item.CompactTerm.ToInt(-1), item.FareRatio, item.SubFareRatio, item.FineRatio, endDate);

                if(ret.nRetCode != 0)
                {
                    forwardCallbackErrorResult[item.AllotNo] = ret.sErrorMsg;
                }
            }

            // Reporting runs on the dispatcher. A full success gives one notice; otherwise a
            // header with the failure count is followed by one line per failed contract. Either
            // way the lists are refreshed and CanExecute is restored.
            await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (forwardCallbackErrorResult.Count == 0)
                {
                    WPFMessageBox.Show(ResourcesHelper.GetResource("Res_RolloverSubmissionIsAlreadySubmittedPleaseCheckInOrderInquiry"), ResourcesHelper.GetResource("Res_Remind"), true);
                }
                else
                {
                    var ss = new List<string>();
                    ss.Add($"{ResourcesHelper.GetResource("Res_Following", WordsType.Source)}{forwardCallbackErrorResult.Count}{ResourcesHelper.GetResource("Res_ExtensionApplicationError", WordsType.Product)}\r\n");
                    foreach (var item in forwardCallbackErrorResult)
                    {
                        ss.Add(ResourcesHelper.GetResource("Res_ContractNo", WordsType.Source) + item.Key + ResourcesHelper.GetResource("Res_ExtensionError", WordsType.Client) + item.Value);
                    }
                    WPFMessageBox.Show(string.Join("\r\n",ss), ResourcesHelper.GetResource("Res_Remind"), true);
                }
                forwardCallbackErrorResult.Clear();
                Refresh();

                // Unchecks every row and updates the manager's editable and selection state, so
                // the next extension starts with nothing selected.
                SelectionManager.ItemsViewToSelectableItems().ToList().ForEach(x => x.IsSelected = false);
                SelectionManager.UpdateEditableAndSelectInfo(false);

                CanExecute = true;
            }));
        }
    }
}
