/*
 * Backs a screen that lists a credit account's financing contracts and lets the user apply to
 * extend the selected ones. On construction and on each account change it loads contracts through
 * the adapter, translating SELREVEX-type accounts first. Separately it caches a translated account
 * and, for A5 accounts, an appropriateness evaluation that gates applying. Search only filters the
 * loaded list by symbol and end value, while Refresh re-queries and then locks itself for a
 * 45-second cooldown driven by a 200 ms timer. The Extension command runs a risk prompt and a
 * confirmation, then submits the selected contract ids in batches of 50 through DoAgreeExtension.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.CATSAdapter;
using WCATSWPF.DataModel;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Trade;
using WCATSWPF.ViewModel.Mine;
namespace WCATSWPF.ViewModel.FinancingMargin
{
    /// <summary>
    /// The flags IsQuerying, IsCanQuerying and IsDoAgreeExtension feed the commands' CanExecute
    /// checks, and the static caches near the end are shared by every instance.
    /// </summary>
    internal class RZRQAgreeExtensionViewModel : BaseViewModel
    {
        private AccountComprehensiveInfoViewModel _AccountComprehensiveInfo;
        private SyncNeedListCollecitonView _AgreeQueryView;
        public bool _IsQuerying;
        private int _DealAgreeExtensionCount;
        private AccountCreditCompactView _CreditCompactView;
        private bool _IsCanApply;

        #region Properties
        /// <summary>
        /// Set once in the constructor to a credit-account info model. Its CurrentAccount is the
        /// account every load, search and extension uses, and its AccountChanged event drives
        /// reloading.
        /// </summary>
        public AccountComprehensiveInfoViewModel AccountComprehensiveInfo
        {
            get => _AccountComprehensiveInfo;
            private set
            {
                if (_AccountComprehensiveInfo != value)
                {
                    _AccountComprehensiveInfo = value;
                    OnPropertyChanged(nameof(AccountComprehensiveInfo));
                }
            }
        }

        public SyncNeedListCollecitonView AgreeQueryView
        {
            get => _AgreeQueryView;
            set
            {
                if (_AgreeQueryView != value)
                {
                    _AgreeQueryView = value;
                    OnPropertyChanged(nameof(AgreeQueryView));
                }
            }
        }

        public string Title { get; set; } = string.Empty;

        /// <summary>
        /// The filter predicate reads this each time it runs, so a new value applies on the next
        /// evaluation, such as the one Search triggers. An empty value means no symbol filter.
        /// </summary>
        public string SymbolFilter
        {
            get => _SymbolFilter;
            set
            {
                if (_SymbolFilter != value)
                {
                    _SymbolFilter = value;
                    OnPropertyChanged(nameof(SymbolFilter));
                }
            }
        }

        /// <summary>
        /// Parsed as an integer and compared with Ret_end_date. Empty or unparsable text turns the
        /// end filter off.
        /// </summary>
        public string EndDate
        {
            get => _EndDate;
            set
            {
                if (_EndDate != value)
                {
                    _EndDate = value;
                    OnPropertyChanged(nameof(EndDate));
                }
            }
        }

        /// <summary>
        /// True while a load or a search is running. It makes a new search return at once and
        /// disables Refresh.
        /// </summary>
        public bool IsQuerying
        {
            get => _IsQuerying;
            set
            {
                if (_IsQuerying != value)
                {
                    _IsQuerying = value;
                    OnPropertyChanged(nameof(IsQuerying));
                    // WPF caches CanExecute results until a requery. Posting
                    // InvalidateRequerySuggested through the application dispatcher makes the
                    // buttons re-check, whichever thread calls this setter.
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() => { CommandManager.InvalidateRequerySuggested(); }));
                }
            }
        }
        /// <summary>
        /// Gate for Refresh. It is cleared when a manual refresh starts and set again when the
        /// cooldown ends or an account translation fails. Reads and writes go through _lockObject.
        /// </summary>
        public bool IsCanQuerying
        {
            get
            {
                lock (_lockObject)
                {
                    return _IsCanQuerying;
                }
            }
            set
            {
                lock (_lockObject)
                {
                    if (_IsCanQuerying != value)
                    {
                        _IsCanQuerying = value;
                        OnPropertyChanged(nameof(IsCanQuerying));
                        System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() => { CommandManager.InvalidateRequerySuggested(); }));
                    }
                }
            }
        }

        /// <summary>
        /// Running total of compact ids sent in the current extension run. The Extension command
        /// resets it to zero before each run.
        /// </summary>
        public int DealAgreeExtensionCount
        {
            get => _DealAgreeExtensionCount;
            set
            {
                if (_DealAgreeExtensionCount != value)
                {
                    _DealAgreeExtensionCount = value;
                    OnPropertyChanged(nameof(DealAgreeExtensionCount));
                }
            }
        }

        /// <summary>
        /// Holds the result string of the most recent successful CompactApplyReg call that returned
        /// one. Nothing here resets it between runs.
        /// </summary>
        public string? frozenTotalInterest { get; set; } = null;

        public AccountCreditCompactView CreditCompactView
        {
            get => _CreditCompactView;
            set
            {
                if (_CreditCompactView != value)
                {
                    _CreditCompactView = value;
                    OnPropertyChanged(nameof(CreditCompactView));
                }
            }
        }

        /// <summary>
        /// For A5 accounts this mirrors the appropriateness evaluation. For other accounts it
        /// becomes true once translation succeeds. The Extension command refuses A5 accounts while
        /// it is false.
        /// </summary>
        public bool IsCanApply
        {
            get => _IsCanApply;
            set => UpdateProperty(ref _IsCanApply, value);
        }
        #endregion

        #region ForInterface
        /// <summary>
        /// Passed with CreditCompacts to CreateCompactView as the lock object for that view.
        /// </summary>
        public object ViewLock { get; private set; } = new object();
        #endregion
        /// <summary>
        /// Backing list of CreditCompactView. Only updateCreditCompacts clears and refills it.
        /// </summary>
        private ObservableCollectionPlus<AccountCreditCompactViewModel> CreditCompacts { get; set; } = new ObservableCollectionPlus<AccountCreditCompactViewModel>();

        public string _SymbolFilter = string.Empty;

        public string _EndDate = string.Empty;

        /// <summary>
        /// Signature of the optional callback that updateCreditCompacts runs as soon as the adapter
        /// query returns.
        /// </summary>
        private delegate void QueryCallback();

        public RZRQAgreeExtensionViewModel()
        {
            AccountComprehensiveInfo = new CreditAccountComprehensiveInfoViewModel();
            AccountComprehensiveInfo.AccountChanged += AccountComprehensiveInfo_AccountChanged;
            CreditCompactView = AccountCreditCompactView.CreateCompactView(CreditCompacts, ViewLock);
            if (CreditCompactView != null)
            {
                CreditCompactView.InitSelectionManager();
                CreditCompactView.SelectionManager.IsEditingIteration = true;
                // Position -1 leaves no current row, so nothing starts out preselected.
                CreditCompactView.MoveCurrentToPosition(-1);
                CreditCompactView.TargetDesc = "Extend";
            }
            //init table content
            updateCreditCompacts(false);

            // While a Refresh cooldown runs, this ticks every 200 ms so the countdown text stays
            // current. StartCooldown starts it and OnCooldownTimerTick stops it.
            QueryingCooldownTimer = new DispatcherTimer
            {
                Interval = new TimeSpan(0, 0, 0, 0, 200)
            };
            QueryingCooldownTimer.Tick += OnCooldownTimerTick;

            // Initialize translated account cache if account info is already available
            if (AccountComprehensiveInfo?.CurrentAccount != null)
            {
                // The task is discarded. Until it finishes, GetTranslatedAccount returns null, so
                // both extension paths ask the user to retry.
                _ = EnsureAccountTranslated(AccountComprehensiveInfo.CurrentAccount.AcctType, AccountComprehensiveInfo.CurrentAccount.Account);
            }
        }

        /// <summary>
        /// Filters the contracts already loaded, without issuing a query. It returns at once while
        /// a load is running, and it does nothing when no account is selected.
        /// </summary>
        private async void searchCreditCompacts()
        {
            if (IsQuerying)
            {
                return;
            }
            IsQuerying = true;
            if (AccountComprehensiveInfo.CurrentAccount != null)
            {
                // Holding the view's SyncObject and deferring refresh installs the new predicate
                // in one step. The view then refreshes once, when the using block ends.
                lock (CreditCompactView.SyncObject)
                {
                    using (CreditCompactView.DeferRefresh())
                    {
                        CreditCompactView.IsLiveFiltering = true;
                        CreditCompactView.Filter = (item) =>
                        {
                            bool isSymbolMatch = true;
                            bool isEndDateMatch = true;

                            // 对 item 中的各个属性进行筛选
                            var creditCompactViewModel = item as AccountCreditCompactViewModel;
                            // A filter containing a dot must equal FullSymbol exactly, while a
                            // bare code is compared with the part before the first dot. For
                            // FullSymbol 600000.SH, both 600000.SH and 600000 match, but 600000.SZ
                            // does not.
                            if (SymbolFilter != null && SymbolFilter != string.Empty)
                            {
                                if (SymbolFilter.Contains("."))
                                {
                                    isSymbolMatch = SymbolFilter == creditCompactViewModel.FullSymbol;
                                }
                                else
                                {
                                    var symbolArray = creditCompactViewModel.FullSymbol.Split('.');
                                    if (symbolArray.Length > 0)
                                    {
                                        isSymbolMatch = SymbolFilter == symbolArray[0];
                                    }                                    
                                }                                
                            }
                            // Records whose Ret_end_date is at or below the parsed integer pass.
                            // With a target of 100, a record holding 100 is shown and one holding
                            // 101 is hidden.
                            if (EndDate != null && EndDate != string.Empty && int.TryParse(EndDate, out var targetEndDate))
                            {
                                isEndDateMatch = creditCompactViewModel.Ret_end_date <= targetEndDate;
                            }                         
                            return isSymbolMatch && isEndDateMatch;
                        };
                        
                    }
                }
                // Clearing the position keeps a filtered-out row from staying current.
                CreditCompactView.MoveCurrentToPosition(-1);
            }
            IsQuerying = false;
        }
        /// <summary>
        /// Loads the contracts for the current account and replaces the table contents. isManual
        /// selects QueryAndUpdateCache over Query. The callback, which Refresh uses to start its
        /// cooldown, runs only when the query itself was attempted.
        /// </summary>
        private async void updateCreditCompacts(bool isManual, QueryCallback? callback = null)
        {
            IsQuerying = true;
            
            if (AccountComprehensiveInfo.CurrentAccount != null)
            {
                var AcctType = AccountComprehensiveInfo.CurrentAccount.AcctType;
                var Acct = AccountComprehensiveInfo.CurrentAccount.Account;
                // The untranslated values are kept so the stale-result check below can compare
                // them with CurrentAccount, which stays untranslated.
                var origAcctType = AcctType;
                var origAcct = Acct;
                bool canDoQuerying = true;
                // SELREVEX credit accounts must be translated before querying. If translation
                // fails, the query is skipped and the table keeps its old rows. IsCanQuerying is
                // restored because no callback will start a cooldown.
                if (CATSBizBase.IsSELREVEXCreditAcct(AcctType))
                {
                    //查询转换后的AcctType与Acct（此处是在 AgreeMarginAutoHSCreditAcctTradeLoginMng.AutoTranslateFastAcctToHSAndLogin 方法里面查询接口）
                    CRetVal<Tuple<string, string>>? retVal = await AgreeMarginAutoHSCreditAcctTradeLoginMng.AutoTranslateFastAcctToHSAndLogin(AcctType, Acct);
                    if (retVal != null)
                    {
                        if (retVal.nRetCode == 0 && retVal.retVal != null)
                        {
                            AcctType = retVal.retVal.Item1;
                            Acct = retVal.retVal.Item2;

                        }
                        else
                        {
                            canDoQuerying = false;
                            IsCanQuerying = true;
                            // A zero return code with no payload also aborts the load, but shows
                            // no message box.
                            if (retVal.nRetCode != 0)
                            {
                                WHelper.AppendEventLog(LogLevel.Error, $"updateCreditCompacts ==> AutoTranslateFastAcctToHSAndLogin ret error code [{retVal.nRetCode}] : {retVal.sErrorMsg}");
                                MessageBoxUtils.WPFMessageBox.Show($"{ResourcesHelper.GetResource("Res_AccountTranslateFailed")} [{retVal.nRetCode}] : {retVal.sErrorMsg}", isTopMostWindow: true);
                            }
                        }

                    }
                    else
                    {
                        canDoQuerying = false;
                        IsCanQuerying = true;
                        WHelper.AppendEventLog(LogLevel.Error, $"updateCreditCompacts ==> AutoTranslateFastAcctToHSAndLogin error, ret is null");
                        MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_AccountTranslateFailed") + " : " + "ret is null", isTopMostWindow: true);
                    }

                }
                if (canDoQuerying)
                {
                    // The server query always asks for compactPostponeStatus 0.
                    var queryInfo = new Dictionary<string, string>
                    {
                        { "compactPostponeStatus", "0" }
                    };

                    var retDatas = new List<AccountCreditCompactViewModel>();
                    if (isManual)
                    {
                        retDatas = await CATSCreditCompactAdapter.QueryAndUpdateCache(AcctType, Acct, queryInfo);
                    }
                    else
                    {
                        retDatas = await CATSCreditCompactAdapter.Query(AcctType, Acct, queryInfo);
                    }

                    // The callback runs before the stale check, so a Refresh cooldown starts even
                    // when these results are then dropped.
                    callback?.Invoke();
                    var nowAccount = AccountComprehensiveInfo.CurrentAccount;
                    // If the user switched accounts while waiting, the results belong to the old
                    // account and are dropped. The AccountChanged handler has already started a
                    // load for the new account.
                    if (nowAccount == null || !Equals(nowAccount.AcctType, origAcctType) || !Equals(nowAccount.Account, origAcct))
                    {
                        IsQuerying = false;
                        return;
                    }
                    // Clearing first means a null or empty result leaves an empty table.
                    CreditCompacts.Clear();
                    if (retDatas != null && retDatas.Count > 0)
                    {
                        // Uses the translated type when translation ran. A5 accounts are filtered
                        // again here to Compact_Postpone_Status 0, while other accounts show
                        // everything returned.
                        if (WHelper.IsA5CreditAcct(AcctType))
                        {
                            //A5账户，只展示可展期的数据
                            CreditCompacts.InsertRange(retDatas.Where(x => string.Equals(x.Compact_Postpone_Status, "0")).ToList());
                        }
                        else
                        {
                            CreditCompacts.InsertRange(retDatas);
                        }
                    }
                }
            }
            IsQuerying = false;
        }

        /// <summary>
        /// Order matters here. Clearing the cache first makes GetTranslatedAccount return null, so
        /// an extension cannot use the previous account's translation while the new one is pending.
        /// </summary>
        private void AccountComprehensiveInfo_AccountChanged(object? sender, EventArgs e)
        {
            // Clear previous translated account cache and re-initialize
            ClearTranslatedAccountCache();
            updateCreditCompacts(false);

            if (AccountComprehensiveInfo?.CurrentAccount != null)
            {
                _ = EnsureAccountTranslated(AccountComprehensiveInfo.CurrentAccount.AcctType, AccountComprehensiveInfo.CurrentAccount.Account);
            }
        }

        /// <summary>
        /// Submits the selected compact ids through CompactApplyReg as comma-joined batches of up
        /// to 50, using the cached translated account. Each failed batch adds one line to a single
        /// error message shown at the end. Otherwise one success message appears.
        /// </summary>
        public async void DoAgreeExtension()
        {
            IsDoAgreeExtension = true;

            var translatedAccount = GetTranslatedAccount();
            if (!translatedAccount.HasValue)
            {
                IsDoAgreeExtension = false;
                MessageBoxUtils.WPFMessageBox.Show("账户信息未准备好，请稍后重试", isTopMostWindow: true);
                return;
            }

            string translatedAcctType = translatedAccount.Value.Item1;
            string translatedAcct = translatedAccount.Value.Item2;

            string applyRegErrmsg = string.Empty;
            string compactIdStr = "";
            bool lastTime = false;
            // The selection comes from the selection manager, not from the list the command built.
            // A null result skips all submission and all messages.
            var selectedItems = CreditCompactView.SelectionManager.GetSelectedItems<AccountCreditCompactViewModel>();
            if (selectedItems != null)
            {
                for (int i = 0; i < selectedItems.Count; i++)
                {
                    var compact = selectedItems[i];
                    compactIdStr += compact.Compact_id;
                    // With 120 items, indices 49 and 99 close batches of 50 and index 119 closes a
                    // final batch of 20. No comma follows a boundary, so each string holds only
                    // its own batch's ids.
                    bool isLastInGroup = (i + 1) % 50 == 0 || i == selectedItems.Count - 1;
                    if (i < selectedItems.Count - 1 && !isLastInGroup)
                    {
                        compactIdStr += ",";
                    }
                    if (i == selectedItems.Count - 1)
                    {
                        lastTime = true;
                    }
                    // A batch is sent only when the joined string is non-blank and longer than one
                    // character.
                    if (isLastInGroup && (!compactIdStr.IsNullOrEmptyOrWhiteSpace() && compactIdStr.Length > 1))
                    {
                        // Ids are counted by splitting on commas before the call, so batches that
                        // fail are counted too.
                        DealAgreeExtensionCount += compactIdStr.Split(',').Length;
                        CRetVal<string> ret = await CATSAwaitAdapter.CompactApplyReg(translatedAcctType, translatedAcct, compactIdStr, "1");
                        // Reset right after sending, so the next batch starts empty whatever the
                        // outcome.
                        compactIdStr = "";
                        if (ret.nRetCode == 0)
                        {
                            if (ret.retVal != null)
                            {
                                frozenTotalInterest = ret.retVal;
                            }
                            // Only success of the final batch reloads the table. If that batch
                            // fails, there is no reload even when earlier batches succeeded.
                            if (lastTime)
                            {
                                updateCreditCompacts(false);
                            }
                        }
                        else
                        {
                            WHelper.AppendEventLog(LogLevel.Error, $"CompactApplyReg ret error code [{ret.nRetCode}] : {ret.sErrorMsg}");
                            applyRegErrmsg += $"[{ret.nRetCode}] {ret.sErrorMsg}" + "\n";
                        }
                    }
                    // This pause runs after every item, not every batch, so 120 items add about
                    // 2.4 seconds of waiting.
                    await Task.Delay(20);
                }
                // Any failure text turns the whole run into the failure dialog, even if other
                // batches succeeded.
                if (applyRegErrmsg.Length > 0)
                {
                    IsDoAgreeExtension = false;
                    MessageBoxUtils.WPFMessageBox.Show("展期申请提交失败:\n" + applyRegErrmsg, isTopMostWindow: true);
                }
                else
                {
                    IsDoAgreeExtension = false;
                    MessageBoxUtils.WPFMessageBox.Show("展期申请提交成功", isTopMostWindow: true);
                }
            }
            // Also covers the null-selection path, which shows no message.
            IsDoAgreeExtension = false;
        }
        #region Command
        /// <summary>
        /// Has no CanExecute. searchCreditCompacts itself ignores calls while IsQuerying is set.
        /// </summary>
        public ICommand SearchCommand
        {
            get
            {
                if (_SearchCommand == null)
                {
                    _SearchCommand = new RelayCommand(param => searchCreditCompacts());
                }
                return _SearchCommand;
            }
        }
        public ICommand RefreshCommand
        {
            get
            {
                if (_RefreshCommand == null)
                {
                    // Enabled only when no cooldown is running and no load is in progress.
                    _RefreshCommand = new RelayCommand(param => ExecuteRefresh(), param => IsCanQuerying && !IsQuerying);
                }
                return _RefreshCommand;
            }
        }
        /// <summary>
        /// Closes the refresh gate before the load starts. StartCooldown runs from the load's
        /// callback, and the gate reopens once the timer sees that 45 seconds have passed. The
        /// catch reopens it if starting the load throws.
        /// </summary>
        private void ExecuteRefresh()
        {
            try
            {
                if (!IsCanQuerying)
                {
                    return;
                }
                IsCanQuerying = false;
                updateCreditCompacts(true, () =>
                {
                    StartCooldown();
                });
            }
            catch (Exception ex)
            {
                IsCanQuerying = true;
                WHelper.AppendEventLog(LogLevel.Error, $"Failed to ExecuteRefresh. Error: {ex.Message}");
            }
        }

        /// <summary>
        /// Time the last cooldown began. MinValue means any tick before the first cooldown sees the
        /// whole period as already over.
        /// </summary>
        private DateTime lastSELREVEXCreditQueryExecutionTime = DateTime.MinValue;
        private readonly TimeSpan coolDownTime = TimeSpan.FromSeconds(45);
        /// <summary>
        /// Guards _IsCanQuerying through the IsCanQuerying property.
        /// </summary>
        private readonly object _lockObject = new();
        private volatile bool _IsCanQuerying = true;

        /// <summary>
        /// Whole seconds left in the cooldown, shown beside the Refresh text.
        /// </summary>
        public int CooldownSeconds
        {
            get => cooldownSeconds;
            set
            {
                if (cooldownSeconds != value)
                {
                    cooldownSeconds = value;
                    OnPropertyChanged(nameof(CooldownSeconds));
                }
            }
        }

        public bool IsShowCountingDown
        {
            get => isShowCountingDown;
            set
            {
                if (isShowCountingDown != value)
                {
                    isShowCountingDown = value;
                    OnPropertyChanged(nameof(IsShowCountingDown));
                }
            }
        }
        private string refreshButtonText = ResourcesHelper.GetResource("Res_Refresh");
        public string RefreshButtonText
        {
            get => refreshButtonText;
            set
            {
                if (refreshButtonText != value)
                {
                    refreshButtonText = value;
                    OnPropertyChanged(nameof(RefreshButtonText));
                }
            }
        }

        /// <summary>
        /// Remaining time comes from the recorded start rather than a tick count, so late ticks do
        /// not skew it. TimeSpan.Seconds keeps only the whole-second part: with 10.3 s elapsed,
        /// 34.7 s remain and 34 is shown.
        /// </summary>
        private void OnCooldownTimerTick(object? sender, EventArgs e)
        {
            TimeSpan timeSinceLastExecution = DateTime.Now - lastSELREVEXCreditQueryExecutionTime;

            // Once 45 seconds have passed, Refresh is enabled again, the countdown is hidden and
            // the timer stops.
            if (timeSinceLastExecution >= coolDownTime)
            {
                IsCanQuerying = true;
                IsShowCountingDown = false;
                QueryingCooldownTimer.Stop();
            }
            else
            {
                TimeSpan leftCooldownTime = coolDownTime - timeSinceLastExecution;
                CooldownSeconds = leftCooldownTime.Seconds;
                // With zero whole seconds left, the label shows the plain resource text with no
                // count.
                RefreshButtonText = CooldownSeconds <= 0 ? ResourcesHelper.GetResource("Res_Refresh") ?? "" : ResourcesHelper.GetResource("Res_Refresh") + "(" + CooldownSeconds.ToString() + ")";
            }
        }

        /// <summary>
        /// The label first shows 45, because coolDownTime.Seconds is 45. The start time is recorded
        /// next, and the first tick follows 200 ms later.
        /// </summary>
        private void StartCooldown()
        {
            CooldownSeconds = coolDownTime.Seconds;
            IsShowCountingDown = true;
            RefreshButtonText = CooldownSeconds <= 0 ? ResourcesHelper.GetResource("Res_Refresh") ?? "" : ResourcesHelper.GetResource("Res_Refresh") + "(" + CooldownSeconds.ToString() + ")";
            lastSELREVEXCreditQueryExecutionTime = DateTime.Now;
            QueryingCooldownTimer.Start();
        }


        /// <summary>
        /// True while an extension run is in progress. It disables the Extension command.
        /// </summary>
        public bool IsDoAgreeExtension
        {
            get => _IsDoAgreeExtension;
            set
            {
                if (_IsDoAgreeExtension != value)
                {
                    _IsDoAgreeExtension = value;
                    OnPropertyChanged(nameof(IsDoAgreeExtension));
                }
            }
        }
        /// <summary>
        /// Checks run in this order: a selection, a current account and a cached translated
        /// account. A5 accounts then face the appropriateness gate and a risk warning shown until
        /// accepted. A Yes/No confirmation comes last, before DoAgreeExtension starts.
        /// </summary>
        public ICommand ExtensionCommand
        {
            get
            {
                if (_ExtensionCommand == null)
                {
                    _ExtensionCommand = new RelayCommand(
                        async p =>
                        {
                            //选择的该账户下所有要展期的列表，每50个一条委托提交
                            var selectedCompacts = CreditCompactView.SelectionManager.ItemsViewToSelectableItems()
                            .Where(x => x.IsSelected)
                            .Select(x => x as AccountCreditCompactViewModel)
                            .Where(x => x != null).ToList();
                            if (selectedCompacts == null || selectedCompacts.Count <= 0)
                            {
                                MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseSelectRolloverRecord"), isTopMostWindow: true);
                                return;
                            }

                            // A missing account returns without a message, unlike the other
                            // checks.
                            var currentAccount = AccountComprehensiveInfo.CurrentAccount;
                            if (currentAccount == null)
                            {
                                return;
                            }
                            var translatedAccount = GetTranslatedAccount();
                            if (!translatedAccount.HasValue)
                            {
                                MessageBoxUtils.WPFMessageBox.Show("账户信息未准备好，请稍后重试", isTopMostWindow: true);
                                return;
                            }

                            string translatedAcctType = translatedAccount.Value.Item1;
                            string translatedAcct = translatedAccount.Value.Item2;
                            if (WHelper.IsA5CreditAcct(translatedAcctType))
                            {
                                // Uses the same key format as the evaluation cache, so the lookup
                                // below finds the evaluation stored for this translated account.
                                var accountKey = translatedAcctType + "_" + translatedAcct;

                                if (!IsCanApply)
                                {
                                    MessageBoxUtils.WPFMessageBox.Show($"账户[{accountKey}]风险等级查询失败", isTopMostWindow: true);
                                    return;
                                }

                                // The warning is considered only for accounts not yet in the
                                // shared prompted set. Once the user has accepted it, the account
                                // is not asked again while the process runs.
                                bool needWarn = false;
                                lock (_promptLock)
                                {
                                    if (!_promptedAccounts.Contains(accountKey))
                                        needWarn = true;
                                }

                                if (needWarn)
                                {
                                    // Without a cached evaluation the grade stays 99, which is not
                                    // below the threshold, so no warning appears.
                                    int riskGrade = 99;
                                    string riskGradeStr = string.Empty;
                                    lock (_evalCacheLock)
                                    {
                                        if (_evalCache.TryGetValue(accountKey, out var evalInfo))
                                        {
                                            riskGrade = evalInfo.RiskGrade;
                                            // A grade missing from RiskGradeMap leaves the
                                            // description empty.
                                            riskGradeStr = WConst.RiskGradeMap.ContainsKey(evalInfo.RiskGrade) ? WConst.RiskGradeMap[evalInfo.RiskGrade] : string.Empty;
                                        }
                                    }

                                    // Only grades below 15 trigger the warning. Cancel aborts the
                                    // whole extension and leaves the account unmarked, so it is
                                    // warned again next time.
                                    if (riskGrade < 15)
                                    {
                                        if (MessageBoxUtils.WPFMessageBox.Show(string.Format(ResourcesHelper.GetResource("Res_RiskGradeTips"), riskGradeStr), ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.OKCancel, true, false) != MessageBoxResult.OK)
                                        {
                                            return;
                                        }
                                        // The account is marked only after OK. The click is logged
                                        // with the untranslated account.
                                        lock (_promptLock)
                                        {
                                            _promptedAccounts.Add(accountKey);
                                        }
                                        //客户重要操作日志跟踪
                                        var actionName = "AgreeExtension";
                                        ClientUsageLogDetail.GetInstance().AppendLog(ClientUsageLogKey.Credit_Risk_Grade, currentAccount.AcctType, currentAccount.Account, $",,{actionName},,,"); //记录客户点击行为日志
                                        ClientUsageLogDetail.GetInstance().UploadLog(); //客户重要操作日志跟踪Log
                                    }

                                }
                            }

                            //确认展期吗？
                            if (MessageBoxUtils.WPFMessageBox.Show(string.Format(ResourcesHelper.GetResource("Res_AreYouSureYouWantToExtendTheSelectedOne", WordsType.HaveStartSpace) + "{0}" + ResourcesHelper.GetResource("Res_Term", WordsType.HaveStartEndSpace), CreditCompactView.SelectionManager.SelectedCount), ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.YesNo, MessageBoxImage.Question, true, false) == MessageBoxResult.Yes)
                            {
                                // Reset here so the count covers only this run.
                                DealAgreeExtensionCount = 0;
                                // Not awaited, so the command returns while batches are still
                                // being submitted. IsDoAgreeExtension keeps the command disabled
                                // meanwhile.
                                DoAgreeExtension();
                            }
                        },
                        param => !IsDoAgreeExtension && CreditCompactView.SelectionManager.SelectedCount > 0
                        );
                }
                return _ExtensionCommand;
            }
        }

        private int cooldownSeconds;
        private bool isShowCountingDown;
        /// <summary>
        /// Created in the constructor and started and stopped by the cooldown methods.
        /// </summary>
        private readonly DispatcherTimer QueryingCooldownTimer;
        private bool _IsDoAgreeExtension = false;
        private ICommand? _SearchCommand;
        private ICommand? _RefreshCommand;
        private ICommand? _ExtensionCommand;
        #endregion

        #region IDisposable
        /// <summary>
        /// A DispatcherTimer belongs to the dispatcher it was created on, so it is stopped through
        /// the application dispatcher. The disposed flag makes repeated calls return before
        /// touching the timer or the base class.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposed)
            {
                return;
            }

            if (QueryingCooldownTimer != null)
            {
                System.Windows.Application.Current.Dispatcher.Invoke(() =>
                {
                    QueryingCooldownTimer.Stop();
                });
            }

            disposed = true;
            base.Dispose(disposing);
        }
        private bool disposed = false;
        #endregion

        /// <summary>
        /// Static, so evaluations persist across view model instances for the whole process. Keys
        /// join the translated type and account with an underscore, and all access goes through
        /// _evalCacheLock.
        /// </summary>
        private static readonly Dictionary<string, EvalCacheInfo> _evalCache = new Dictionary<string, EvalCacheInfo>();
        private static readonly object _evalCacheLock = new object();

        // store accounts we've already validated/warned (shared across viewmodel instances)
        private static readonly HashSet<string> _promptedAccounts = new HashSet<string>();
        private static readonly object _promptLock = new object();

        /// <summary>
        /// When an evaluation is cached, IsCanApply is set from it. Otherwise the adapter is
        /// queried and the outcome cached. A pass needs return code 0, and a missing result records
        /// grade 99. Failed evaluations are cached too, so this code does not evaluate that account
        /// again.
        /// </summary>
        private async void GetCustomerAppropriatenessEval(string acctType, string acct)
        {
            var accountKey = $"{acctType}_{acct}";

            lock (_evalCacheLock)
            {
                if (_evalCache.TryGetValue(accountKey, out var evalInfo))
                {
                    IsCanApply = evalInfo.IsPass;
                    return;
                }
            }

            var ret = await CATSAwaitAdapter.GetCustomerAppropriatenessEval(acctType, acct);
            bool isPass = ret != null && ret.nRetCode == 0;
            int riskGradeInt = ret != null && ret.retVal != null ? ret.retVal.riskGrade : 99;
            lock (_evalCacheLock)
            {
                _evalCache[accountKey] = new EvalCacheInfo
                {
                    IsPass = isPass,
                    RiskGrade = riskGradeInt
                };
            }

            IsCanApply = isPass;
        }

        #region Translated Account Cache Management

        /// <summary>
        /// _isTranslatedAccountReady is true only while the two cached values hold the translation
        /// of the current account. ClearTranslatedAccountCache resets all three.
        /// </summary>
        private string? _cachedTranslatedAcctType;
        private string? _cachedTranslatedAcct;
        private bool _isTranslatedAccountReady;

        /// <summary>
        /// 确保翻译账户已完成，结果会被缓存
        /// </summary>
        private async Task EnsureAccountTranslated(string acctType, string acct)
        {
            // Skips the work when already translated. This holds only for the current account,
            // because every account change clears the cache.
            if (_isTranslatedAccountReady)
                return;

            try
            {
                CRetVal<Tuple<string, string>>? retVal =
                    await AgreeMarginAutoHSCreditAcctTradeLoginMng.AutoTranslateFastAcctToHSAndLogin(acctType, acct);

                // A result that arrives after an account switch is dropped, so it cannot fill the
                // cache for the new account.
                var nowAccount = AccountComprehensiveInfo?.CurrentAccount;
                if (nowAccount == null || !Equals(nowAccount.AcctType, acctType) || !Equals(nowAccount.Account, acct))
                    return;

                if (retVal != null && retVal.nRetCode == 0 && retVal.retVal != null)
                {
                    _cachedTranslatedAcctType = retVal.retVal.Item1;
                    _cachedTranslatedAcct = retVal.retVal.Item2;
                    _isTranslatedAccountReady = true;

                    // 翻译成功后，立即触发风险等级查询
                    if (WHelper.IsA5CreditAcct(_cachedTranslatedAcctType))
                    {
                        GetCustomerAppropriatenessEval(_cachedTranslatedAcctType, _cachedTranslatedAcct);
                    }
                    else
                    {
                        // Non-A5 accounts need no evaluation, so applying is allowed right away.
                        IsCanApply = true;
                    }
                }
                else
                {
                    string errMsg = retVal == null ? "ret is null" : $"[{retVal.nRetCode}] {retVal.sErrorMsg}";
                    WHelper.AppendEventLog(LogLevel.Error, $"EnsureAccountTranslated failed: {errMsg}");
                    // Failure leaves the cache not ready. Both extension paths then show the retry
                    // message until the next account change starts another translation.
                    _isTranslatedAccountReady = false;
                }
            }
            catch (Exception ex)
            {
                WHelper.AppendEventLog(LogLevel.Error, $"EnsureAccountTranslated exception: {ex.Message}");
                _isTranslatedAccountReady = false;
            }
        }

        /// <summary>
        /// 获取已翻译的账户信息，如果未完成翻译则返回null
        /// </summary>
        private (string, string)? GetTranslatedAccount()
        {
            // A ready flag with an empty type still counts as not translated.
            if (_isTranslatedAccountReady && !string.IsNullOrEmpty(_cachedTranslatedAcctType))
            {
                return (_cachedTranslatedAcctType, _cachedTranslatedAcct!);
            }
            return null;
        }

        /// <summary>
        /// 清空翻译账户缓存（当账户变化时调用）
        /// </summary>
        private void ClearTranslatedAccountCache()
        {
            _isTranslatedAccountReady = false;
            _cachedTranslatedAcctType = null;
            _cachedTranslatedAcct = null;
        }

        #endregion
    }
}
