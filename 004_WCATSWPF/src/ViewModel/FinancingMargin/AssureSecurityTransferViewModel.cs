/*
 * Builds and submits collateral transfer requests between a normal stock account and a credit
 * account, one at a time from the screen or in batches from a CSV file. Two account-info view
 * models supply the selected accounts and their position views. Picking a row in either position
 * grid sets Symbol, and a PropertyChanged handler on this object then recomputes the transferable
 * quantity and the symbol's tick and lot size. The direction flags map onto TransferType, which
 * joins the accounts, symbol and quantity in the request that TransferCommand validates, confirms
 * and sends. Initial loading waits for a timer tick and an idle-priority dispatcher call, and
 * IsSubmitting disables the transfer command while a request is being prepared.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using WCATSCS.Utils.CSVFile;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.DataModel;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Mine;
using WCATSWPF.ViewModel.Trade;
using Reses = WCATSWPF.Res.Reses;

namespace WCATSWPF.ViewModel.FinancingMargin;

public class AssureSecurityTransferViewModel : BaseViewModel
{
    /// <summary>
    /// Lot and tick size start at 100 and 0.01, the same values the Symbol handler falls back to
    /// when no commodity is found, so they agree before and after a lookup.
    /// </summary>
    private double _CurrentSymbolLotSize = 100.0;
    private double currentSymbolTickSize = 0.01;
    /// <summary>
    /// Refreshed from the market-data commodity each time Symbol changes; notification is raised
    /// only when the value really differs.
    /// </summary>
    public double CurrentSymbolLotSize
    {
        get => _CurrentSymbolLotSize; set
        {
            if  (_CurrentSymbolLotSize != value)
            {
                _CurrentSymbolLotSize = value;
                OnPropertyChanged("CurrentSymbolLotSize");
            }
        }
    }
    public double CurrentSymbolTickSize
    {
        get => currentSymbolTickSize; set
        {
            if (currentSymbolTickSize != value)
            {
                currentSymbolTickSize = value;
                OnPropertyChanged("CurrentSymbolTickSize");
            }
        }
    }

    /// <summary>
    /// The two direction flags are read independently. IsCreditToNormal wins when both are true,
    /// and when both are false EnableAmount becomes NaN. Changing either one makes the
    /// PropertyChanged handler rewrite TransferType.
    /// </summary>
    private bool isNormalToCredit = true;
    public bool IsNormalToCredit
    {
        get => isNormalToCredit; set
        {
            if (isNormalToCredit != value)
            {
                isNormalToCredit = value;
                OnPropertyChanged("IsNormalToCredit");
            }
        }
    }
    private bool isCreditToNormal = false;
    public bool IsCreditToNormal
    {
        get => isCreditToNormal; set
        {
            if (isCreditToNormal != value)
            {
                isCreditToNormal = value;
                OnPropertyChanged("IsCreditToNormal");
            }
        }
    }
    public string Title { get; set; }

    /// <summary>
    /// Direction code sent as EntrustBs. It starts at "1" to match IsNormalToCredit being true by
    /// default, and the handler sets it to "2" only while IsCreditToNormal is true.
    /// </summary>
    private string transferType = "1";
    public string TransferType
    {
        get => transferType; set
        {
            if (transferType != value)
            {
                transferType = value;
                OnPropertyChanged(nameof(TransferType));
            }
        }
    }
    private string symbol;
    public string Symbol
    {
        get => symbol; set
        {
            if (symbol != value)
            {
                symbol = value;
                OnPropertyChanged(nameof(Symbol));
            }
        }
    }
    /// <summary>
    /// NaN marks that no transferable quantity is known, for example after a reset, or when the
    /// account type lets the normal account be absent and none is selected.
    /// </summary>
    private double enableAmount = double.NaN;
    public double EnableAmount
    {
        get => enableAmount; set
        {
            if (enableAmount != value)
            {
                enableAmount = value;
                OnPropertyChanged(nameof(EnableAmount));
            }
        }
    }
    /// <summary>
    /// The entered quantity. TransferCommand rejects NaN and any value of zero or below, and
    /// ResetCommand sets it to NaN rather than zero.
    /// </summary>
    private double transferAmount;
    public double TransferAmount
    {
        get => transferAmount; set
        {
            if (transferAmount != value)
            {
                transferAmount = value;
                OnPropertyChanged(nameof(TransferAmount));
            }
        }
    }
    /// <summary>
    /// The credit and normal account panels are created once in the constructor and are replaced
    /// only through these private setters; their AccountChanged events rebuild the position views.
    /// </summary>
    private AccountComprehensiveInfoViewModel _CreditAccountComprehensiveInfo;
    public AccountComprehensiveInfoViewModel CreditAccountComprehensiveInfo
    {
        get => _CreditAccountComprehensiveInfo;
        private set
        {
            if (_CreditAccountComprehensiveInfo != value)
            {
                _CreditAccountComprehensiveInfo = value;
                OnPropertyChanged(nameof(CreditAccountComprehensiveInfo));
            }
        }
    }
    private AccountComprehensiveInfoViewModel _AccountComprehensiveInfo;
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
    /// <summary>
    /// Position lists for the selected normal and credit accounts. When no account is selected,
    /// UpdatePositionsInfo assigns views built over an empty list instead.
    /// </summary>
    private SyncNeedListCollecitonView _StockPositionView;
    public SyncNeedListCollecitonView StockPositionView
    {
        get => _StockPositionView;
        set
        {
            if (_StockPositionView != value)
            {
                _StockPositionView = value;
                OnPropertyChanged(nameof(StockPositionView));
            }
        }
    }
    private SyncNeedListCollecitonView _CreditPositionView;
    public SyncNeedListCollecitonView CreditPositionView
    {
        get => _CreditPositionView;
        set
        {
            if (_CreditPositionView != value)
            {
                _CreditPositionView = value;
                OnPropertyChanged(nameof(CreditPositionView));
            }
        }
    }

    /// <summary>
    /// The handler is subscribed before the account panels are assigned, so it already runs for
    /// those assignments but ignores their property names. OrderList keeps only orders that pass
    /// OrderUpdateFilter.
    /// </summary>
    public AssureSecurityTransferViewModel()
    {
        Title = "Res_CollateralTransfer";
        PropertyChanged += AssureSecurityTransferViewModel_PropertyChanged;
        AccountComprehensiveInfo = new NormalStockAccountComprehensiveInfoViewModel();
        CreditAccountComprehensiveInfo = new CreditAccountComprehensiveInfoViewModel();
        AccountComprehensiveInfo.AccountChanged += AccountComprehensiveInfo_AccountChanged;
        CreditAccountComprehensiveInfo.AccountChanged += CreditAccountComprehensiveInfo_AccountChanged;
        OrderList = new EnhanceOrderUpdateCollectionViewModel(OrderUpdateFilter);
    }

    /// <summary>
    /// Accepts a non-null order only when its TradeSide equals one of the two literal codes; any
    /// other side, including null, is kept out of OrderList.
    /// </summary>
    public bool OrderUpdateFilter(OrderUpdateViewModel order)
    {
        return order != null && (order.TradeSide == "ASC" || order.TradeSide == "ASR");
    }

    /// <summary>
    /// Acts only when the selected credit account's type passes IsSELREVEXCreditAcct. It then
    /// selects the normal account with the same account number whose type passes
    /// IsSELREVEXStockAcct, or clears the normal selection with empty strings if there is none. A
    /// missing credit account yields an empty type string for the check, and other types leave the
    /// normal selection untouched.
    /// </summary>
    private void HandleStockAccountAutoSelection()
    {
        var CurrentCreditAccountComprehensiveInfoAcctType = CreditAccountComprehensiveInfo?.CurrentAccount?.AcctType ?? string.Empty;
        var CurrentCreditAccountComprehensiveInfoAccount = CreditAccountComprehensiveInfo?.CurrentAccount?.Account ?? string.Empty;
        if (WHelper.IsSELREVEXCreditAcct(CurrentCreditAccountComprehensiveInfoAcctType))
        {
            var tmp = AccountComprehensiveInfo.GetAccountList().FirstOrDefault(x => x.Account == CurrentCreditAccountComprehensiveInfoAccount && WHelper.IsSELREVEXStockAcct(x.AcctType));
            if (tmp != null) AccountComprehensiveInfo.SetAccount(tmp.Account, tmp.AcctType);
            else AccountComprehensiveInfo.SetAccount("", "");
        }
    }

    /// <summary>
    /// Positions are rebuilt before the paired normal account is chosen, so the credit view follows
    /// the new credit account first.
    /// </summary>
    private void CreditAccountComprehensiveInfo_AccountChanged(object sender, System.EventArgs e)
    {
        UpdatePositionsInfo();
        HandleStockAccountAutoSelection();
    }

    private void AccountComprehensiveInfo_AccountChanged(object sender, System.EventArgs e)
    {
        UpdatePositionsInfo();
    }

    /// <summary>
    /// Recomputes derived state after this object's own properties change. The direction branch and
    /// the Symbol branch apply the same EnableAmount rule. Setting TransferType or EnableAmount
    /// re-enters this handler but matches neither branch, so it cannot loop.
    /// </summary>
    private void AssureSecurityTransferViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        if (e.PropertyName == nameof(IsCreditToNormal) || e.PropertyName == nameof(IsNormalToCredit))
        {
            TransferType = IsCreditToNormal ? "2" : "1";
            // Pushes the symbol into the source account panel and reads back that panel's
            // available quantity; for credit-to-normal the credit panel is the source.
            if (isCreditToNormal)
            {
                CreditAccountComprehensiveInfo.CurrentSymbol = Symbol;
                EnableAmount = CreditAccountComprehensiveInfo.EnablePositionQty;
            }
            else if (IsNormalToCredit)
            {
                var CurrentCreditAccountComprehensiveInfoAcctType = CreditAccountComprehensiveInfo?.CurrentAccount?.AcctType ?? string.Empty;
                // For an account type that lets the normal account be absent, a missing account
                // leaves no quantity to read, so EnableAmount becomes NaN and the handler returns
                // at once.
                if (WHelper.IsSELREVEXCreditAcct(CurrentCreditAccountComprehensiveInfoAcctType) && AccountComprehensiveInfo.CurrentAccount == null){ EnableAmount = double.NaN; return; }
                AccountComprehensiveInfo.CurrentSymbol = Symbol;
                EnableAmount = AccountComprehensiveInfo.EnablePositionQty;
            }
            else
            { EnableAmount = double.NaN; }
        }
        if (e.PropertyName == nameof(Symbol))
        {
            if (isCreditToNormal)
            {
                CreditAccountComprehensiveInfo.CurrentSymbol = Symbol;
                EnableAmount = CreditAccountComprehensiveInfo.EnablePositionQty;
            }
            else if (IsNormalToCredit)
            {
                var CurrentCreditAccountComprehensiveInfoAcctType = CreditAccountComprehensiveInfo?.CurrentAccount?.AcctType ?? string.Empty;
                if (WHelper.IsSELREVEXCreditAcct(CurrentCreditAccountComprehensiveInfoAcctType) && AccountComprehensiveInfo.CurrentAccount == null) { EnableAmount = double.NaN; }
                else
                {
                    AccountComprehensiveInfo.CurrentSymbol = Symbol;
                    EnableAmount = AccountComprehensiveInfo.EnablePositionQty;
                }
            }
            else
            { EnableAmount = double.NaN; }

            // A null or empty Symbol skips the lookup. Example: a symbol the market-data manager
            // does not know falls back to tick 0.01 and lot 100.
            var tradeable_commodity = !string.IsNullOrEmpty(Symbol) ? CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(Symbol) : null;
            if (tradeable_commodity != null)
            {
                CurrentSymbolTickSize = tradeable_commodity.m_dblTickSize;
                CurrentSymbolLotSize = tradeable_commodity.m_dblLotSize;
            }
            else
            {
                CurrentSymbolTickSize = 0.01;
                CurrentSymbolLotSize = 100;
            }
        }
    }

    private IEnumerable<object> _AssetTabs;
    public IEnumerable<object> AssetTabs { get => _AssetTabs; private set { if (_AssetTabs != value) { _AssetTabs = value; OnPropertyChanged(nameof(AssetTabs)); } } }
    public EnhanceOrderUpdateCollectionViewModel OrderList { get; set; }

    /// <summary>
    /// Setting Symbol to null first triggers the handler, which recomputes EnableAmount; the next
    /// line then overwrites that value with NaN.
    /// </summary>
    private ICommand _ResetCommand;
    public ICommand ResetCommand
    {
        get
        {
            if (_ResetCommand == null)
            {
                _ResetCommand = new RelayCommand(p =>
                {
                    Symbol = null;
                    EnableAmount = double.NaN;
                    TransferAmount = double.NaN;
                });
            }
            return _ResetCommand;
        }
    }

    /// <summary>
    /// True while a transfer is being prepared or sent. TransferCommand's CanExecute returns the
    /// negation, so the command is disabled for that time.
    /// </summary>
    public bool IsSubmitting
    {
        get => _IsSubmitting;
        set
        {
            if (_IsSubmitting != value)
            {
                _IsSubmitting = value;
                OnPropertyChanged("IsSubmitting");
                // Required to notify command to re-evaluate its condition
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // Posted through the application dispatcher, so the requery runs on the UI
                    // thread whichever thread set the property.
                    CommandManager.InvalidateRequerySuggested();
                }));
            }
        }
    }

    private ICommand _TransferCommand;
    private bool _IsSubmitting = false;
    public ICommand TransferCommand
    {
        get
        {
            if (_TransferCommand == null) 
            {
                // Checks run in a fixed order: credit account, normal account, quantity, symbol.
                // Each failure shows one message and stops. The normal account may be missing only
                // when the credit account type passes IsSELREVEXCreditAcct.
                _TransferCommand = new RelayCommand(async param => 
                {
                    if (CreditAccountComprehensiveInfo.CurrentAccount == null)
                    {
                        MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource(nameof(Reses.Res_PleaseSelectCreditAccount)),informational: true);
                        return;
                    }
                    if (AccountComprehensiveInfo.CurrentAccount == null)
                    {
                        var CurrentCreditAccountComprehensiveInfoAcctType = CreditAccountComprehensiveInfo?.CurrentAccount?.AcctType ?? string.Empty;
                        if (!WHelper.IsSELREVEXCreditAcct(CurrentCreditAccountComprehensiveInfoAcctType))
                        {
                            MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource(nameof(Reses.Res_PleaseSelectNormalAccount)), informational: true);
                            return;
                        }
                    }
                    if (double.IsNaN(TransferAmount) || TransferAmount <= 0)
                    {
                        MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource(nameof(Reses.Res_TransferQuantityShouldBeGreaterThanZero)), informational: true); return;
                    }
                    if (string.IsNullOrWhiteSpace(Symbol))
                    {
                        MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource(nameof(Reses.Res_PleaseInputUndelyingCode)), informational: true); return;
                    }
                    // With no normal account selected, account and type are empty strings.
                    // orgStockAccount keeps the selected account for the confirmation text, while
                    // the seat query below may replace StockAccount.
                    string SeatNo = string.Empty;
                    string orgStockAccount = string.Empty;
                    string StockAccount = string.Empty;
                    string account = AccountComprehensiveInfo.CurrentAccount?.Account ?? string.Empty;
                    orgStockAccount = account;
                    StockAccount = account;
                    string StockAccountType = AccountComprehensiveInfo.CurrentAccount?.AcctType ?? string.Empty;
                    // Set before the await so a second click cannot start another transfer; every
                    // exit after this point has to reset it.
                    IsSubmitting = true;
                    // For credit account types that pass IsA5CreditAcct, the seat number and stock
                    // account come from a server query; a non-zero nRetCode aborts with a message.
                    if (WHelper.IsA5CreditAcct(CreditAccountComprehensiveInfo.CurrentAccount.AcctType))
                    {
                        var seatResult = await CATSAwaitAdapter.GetStockSeatInfo(StockAccountType, StockAccount, Symbol);
                        if (seatResult.nRetCode == 0)
                        {
                            StockAccount = seatResult.retVal.stockAcct;
                            SeatNo = seatResult.retVal.seatNo;
                        }
                        else
                        {
                            MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource(nameof(Reses.Res_FailedToQuerySeatInformation)), informational: true);
                            IsSubmitting = false;
                            return;
                        }
                    }
                    // EntrustBs takes TransferType, so the request carries the direction selected
                    // at the moment of submission.
                    AssureSecurityTransferRequestViewModel model = new AssureSecurityTransferRequestViewModel()
                    {
                        Symbol = Symbol,
                        Account = CreditAccountComprehensiveInfo.CurrentAccount.Account,
                        AccountType = CreditAccountComprehensiveInfo.CurrentAccount.AcctType,
                        StockAccount = StockAccount,
                        StockAccountType = StockAccountType,
                        EntrustAmount = TransferAmount,
                        EntrustBs = TransferType,
                        SeatNo = SeatNo,
                    };


                    // The confirmation shows the account the user selected (orgStockAccount), not
                    // any stock account returned by the seat query.
                    string messageBoxText = $"\n{ResourcesHelper.GetResource(nameof(Res.Reses.Res_StockCode_ZhengQuanDaiMa))}{Symbol}\n" +
                                          $"{ResourcesHelper.GetResource(nameof(Res.Reses.Res_StockName_ZhengQuanMingChen))}{WHelper.GetCommodityName(Symbol)}\n" +
                                          $"{ResourcesHelper.GetResource(nameof(Res.Reses.Res_TurningDirection))}{model.EntrustBSText}\n" +
                                          $"{ResourcesHelper.GetResource(nameof(Res.Reses.Res_CreditAccount))}{model.Account}\n" +
                                          $"{ResourcesHelper.GetResource(nameof(Res.Reses.Res_NormalAccount))}{orgStockAccount}\n" +
                                          $"{ResourcesHelper.GetResource(nameof(Res.Reses.Res_TransferQuantity))}{model.EntrustAmount}\n\n\r" +
                                          $"{ResourcesHelper.GetResource(nameof(Res.Reses.Res_AreYouSureTheAboveCollateralTransferTransaction))}\n";

                    // 显示确认对话框
                    if (MessageBoxUtils.WPFMessageBox.Show(
                                       messageBoxText,
                                       ResourcesHelper.GetResource(nameof(Reses.Res_Remind)),
                                       MessageBoxButton.YesNo,
                                       MessageBoxImage.Question,
                                       true,
                                       false
                        ) == MessageBoxResult.Yes)
                    {
                        // IsSubmitting is released after a fixed one-second delay, not after any
                        // result of the call. The continuation may run off the UI thread, so the
                        // reset goes through the dispatcher.
                        FinancingSecuritiesRequestManage.AssureSecurityTransfer(model);
                        Task.Delay(1000).ContinueWith(x => 
                        { 
                            Application.Current.Dispatcher.BeginInvoke(new Action(() => 
                            { 
                                IsSubmitting = false; 
                            })); 
                        });
                    }
                    else
                    {
                        // Declining the confirmation re-enables the command at once.
                        IsSubmitting = false;
                    }
                }, param => !IsSubmitting);
            }
            return _TransferCommand;
        }
    }

    /// <summary>
    /// Defers LoadData by one 10 ms tick. The timer stops itself on that first tick, so the load
    /// runs only once.
    /// </summary>
    protected override void OnFirstLoad(object param)
    {
        var timer = new DispatcherTimer();
        timer.Interval = TimeSpan.FromMilliseconds(10);
        timer.Tick += (o, e) => { timer.Stop(); LoadData(); };
        timer.Start();
        base.OnFirstLoad(param);
    }

    /// <summary>
    /// Queued at SystemIdle priority on the calling thread's dispatcher, so it runs after pending
    /// higher-priority work. The steps run in the same order as in the credit AccountChanged
    /// handler.
    /// </summary>
    public void LoadData()
    {
        Dispatcher.CurrentDispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.SystemIdle, new Action(() =>
        {
            UpdatePositionsInfo();
            HandleStockAccountAutoSelection();
        }));
    }

    /// <summary>
    /// Rebuilds both position views from the selected accounts. Each handler is removed before it
    /// is added, so repeated calls on the same view leave a single subscription. WeakEventManager
    /// keeps the views from holding this view model alive.
    /// </summary>
    private void UpdatePositionsInfo()
    {
        if (AccountComprehensiveInfo.CurrentAccount != null)
        {
            StockPositionView = AccountComprehensiveInfo.CurrentAccountPositionView;
        }
        else
        {
            StockPositionView = AccountStockPositionView.CreatePositionView(new ArrayList(0) { }, new object());
        }

        if (CreditAccountComprehensiveInfo.CurrentAccount != null)
        {
            CreditPositionView = CreditAccountComprehensiveInfo.CurrentAccountPositionView;
        }
        else
        {
            CreditPositionView = AccountCreditPositionView.CreatePositionView(new ArrayList(0) { }, new object(), string.Empty, string.Empty);
        }
        if (StockPositionView != null)
        {
            WeakEventManager<SyncNeedListCollecitonView, EventArgs>.RemoveHandler(StockPositionView, "CurrentChanged", OnStockAccountCurrentChanged);
            WeakEventManager<SyncNeedListCollecitonView, EventArgs>.AddHandler(StockPositionView, "CurrentChanged", OnStockAccountCurrentChanged);
        }
        if (CreditPositionView != null)
        {
            WeakEventManager<SyncNeedListCollecitonView, EventArgs>.RemoveHandler(CreditPositionView, "CurrentChanged", OnCreditAccountCurrentChanged);
            WeakEventManager<SyncNeedListCollecitonView, EventArgs>.AddHandler(CreditPositionView, "CurrentChanged", OnCreditAccountCurrentChanged);
            // A credit view of type AccountCreditPositionView also has a compact view; selecting
            // in it sets Symbol from Stock_code instead of SymbolFull.
            if (CreditPositionView is AccountCreditPositionView view)
            {
                var compactView = view.CompactView;
                if (compactView != null)
                {
                    WeakEventManager<SyncNeedListCollecitonView, EventArgs>.RemoveHandler(compactView, "CurrentChanged", OnCreditCompactCurrentChanged);
                    WeakEventManager<SyncNeedListCollecitonView, EventArgs>.AddHandler(compactView, "CurrentChanged", OnCreditCompactCurrentChanged);
                }
            }
        }
    }

    /// <summary>
    /// Selecting a position row sets Symbol to that row's full symbol, which recomputes
    /// EnableAmount and the tick and lot size. Items that are not position view models are ignored.
    /// </summary>
    private void OnStockAccountCurrentChanged(object sender, System.EventArgs e)
    {
        if (StockPositionView != null && StockPositionView.CurrentItem != null && StockPositionView.CurrentItem is BasePositionViewModel)
        {
            var item = StockPositionView.CurrentItem as BasePositionViewModel;
            Symbol = item.SymbolFull;
        }
    }

    private void OnCreditAccountCurrentChanged(object sender, System.EventArgs e)
    {
        if (CreditPositionView != null && CreditPositionView.CurrentItem != null && CreditPositionView.CurrentItem is BasePositionViewModel)
        {
            var item = CreditPositionView.CurrentItem as BasePositionViewModel;
            Symbol = item.SymbolFull;
        }
    }

    /// <summary>
    /// Works like the credit handler but reads from the compact list, and only when the credit view
    /// is an AccountCreditPositionView.
    /// </summary>
    private void OnCreditCompactCurrentChanged(object sender, System.EventArgs e)
    {
        if (CreditPositionView != null && CreditPositionView is AccountCreditPositionView view)
        {
            if (view.CompactView != null && view.CompactView.CurrentItem != null && view.CompactView.CurrentItem is AccountCreditCompactViewModel)
            {
                var item = view.CompactView.CurrentItem as AccountCreditCompactViewModel;
                Symbol = item.Stock_code;
            }
        }
    }
    /// <summary>
    /// Cancelling the file dialog does nothing. Any exception from parsing, including the combined
    /// error list that ImportCSV builds, is shown as a message and no batch window opens.
    /// CanExecute is always true, so IsSubmitting does not gate it.
    /// </summary>
    private ICommand _CsvReqCommand;
    public ICommand CsvReqCommand
    {
        get
        {
            if (_CsvReqCommand == null)
            {
                _CsvReqCommand = new RelayCommand(
                    param =>
                    {
                        try
                        {
                            if (!DlgHelper.OpenCsvFileDialog(out string FileName))
                            {
                                return;
                            }
                            var items = ImportCSV(FileName);
                            ShowView(items);
                        }
                        catch (Exception ex)
                        {
                            MessageBoxUtils.WPFMessageBox.Show(ex.Message,true);
                        }
                    },
                    param => true
                    );
            }
            return _CsvReqCommand;
        }
    }

    /// <summary>
    /// Opens the batch window modally over the main window and hands this instance to the batch
    /// view model. ShowDialog blocks until RequestClose closes the window or the user closes it.
    /// </summary>
    public void ShowView(List<AssureSecurityTransferRequestCsvBatchEntry> items)
    {
        AssureSecurityTransferRequestBatchViewModel viewmodel = new AssureSecurityTransferRequestBatchViewModel(this);
        viewmodel.Items = items;
        DefaultWindow window = new DefaultWindow()
        {
            Title = ResourcesHelper.GetResource(nameof(Res.Reses.Res_TransferOfCollateralInBatches)),
            Content = viewmodel,
            Width = 800,
            Height = 560,
            WindowStartupLocation = WindowStartupLocation.CenterScreen,
            ResizeMode = ResizeMode.NoResize,
            Owner = Application.Current.MainWindow
        };
        viewmodel.RequestClose += (o, e) =>
        {
            window.Close();
        };
        window.ShowDialog();
    }

    /// <summary>
    /// Parses the file in two passes. The first stops at the first line whose cell count differs
    /// from the number of CSV entry attributes on the batch entry type, and throws with the
    /// expected column names. The second converts every line and records one error per bad line, so
    /// all problems are reported together. Any error, or an empty result, throws instead of
    /// returning partial data.
    /// </summary>
    private List<AssureSecurityTransferRequestCsvBatchEntry> ImportCSV(string fileName)
    {
        CsvEntryAttribute[] csvEntries = Common.Helpers.GetCsvEntries<AssureSecurityTransferRequestCsvBatchEntry>();
        using (var file = new CSVReader(fileName, ',', '"', true))
        {
            var entries = new List<AssureSecurityTransferRequestCsvBatchEntry>();
            // Drops lines with no cells and lines made of a single blank cell, so trailing empty
            // rows do not fail the column check.
            var lines = file.Lines().Where(x => x.Length != 0 && (x.Length != 1 || !string.IsNullOrEmpty(x[0].Trim()))).ToList();
            var err = new List<string>();
            for (int i = 0; i < lines.Count; i++)
            {
                var line = lines[i];
                if (line.Length != csvEntries.Length)
                {
                    err.Add($"{ResourcesHelper.GetResource(nameof(Res.Reses.Res_TheNumberOfColumnsInTheFileContentDoesNotMeetTheRequirementsThe))}{csvEntries.Length}{ResourcesHelper.GetResource(nameof(Res.Reses.Res_ColumnDataTheFirstRowIsHeader))}");
                    break;
                }
            }
            if (err.Count > 0)
            {
                throw new Exception($"{ResourcesHelper.GetResource(nameof(Res.Reses.Res_WrongDataFormatTheDetailsAreAsFollows))}\r\n{string.Join("\r\n", err)}" +
                    $"\r\n\r\n{string.Join("  ", csvEntries.Select(p => "[" + (p.Description ?? p.Name) + "]"))}");
            }
            Dictionary<string, AssureSecurityTransferRequestCsvBatchEntry> dict = new Dictionary<string, AssureSecurityTransferRequestCsvBatchEntry>();

            var ccList = CreditAccountComprehensiveInfo.LoginedAccountsView.Cast<ModelAccount>().ToList();
            var nList = AccountComprehensiveInfo.LoginedAccountsView.Cast<ModelAccount>().ToList();

            for (int i = 0; i < lines.Count; i++)
            {
                var line = lines[i];
                // The reported row is the index plus two, so the first kept line appears as row 2,
                // after the header row named in the error text. Rows are counted after blank lines
                // are dropped and can differ from the file's physical line numbers.
                var row = i + 2;
                try
                {
                    var entry = new AssureSecurityTransferRequestCsvBatchEntry();
                    var sIndex = 0;

                    entry.Row = row;
                    // Columns are read by position: direction, credit account type, credit
                    // account, stock account type, stock account, symbol, quantity. Direction and
                    // quantity go through Convert.ToInt32, so a value such as 100.5 throws and
                    // that line is recorded as an error.
                    entry.TransferType = (TransferType)Convert.ToInt32(line[sIndex++].Trim());
                    entry.AcctType = line[sIndex++].Trim();
                    entry.Account = line[sIndex++].Trim();
                    entry.StockAccountType = line[sIndex++].Trim();
                    entry.StockAccount = line[sIndex++].Trim();
                    entry.Symbol = line[sIndex++].Trim();
                    entry.EntrustAmount = Convert.ToInt32(line[sIndex++].Trim());
                    entry.Check();
                    // The credit account and its type must both match one logged-in credit
                    // account.
                    if (ccList.FirstOrDefault(p => p.Account == entry.Account && p.AcctType == entry.AcctType) == null)
                    {
                        throw new Exception(ResourcesHelper.GetResource(nameof(Res.Reses.Res_Account)) + entry.Account + ResourcesHelper.GetResource(nameof(Res.Reses.Res_NotLoggedIn)));
                    }
                    // The normal account is optional. It is checked only when its account or type
                    // cell is filled, and then both must match one logged-in normal account.
                    if (!string.IsNullOrEmpty(entry.StockAccount) || !string.IsNullOrEmpty(entry.StockAccountType))
                    {
                        if (nList.FirstOrDefault(p => p.Account == entry.StockAccount && p.AcctType == entry.StockAccountType) == null)
                        {
                            throw new Exception(ResourcesHelper.GetResource(nameof(Res.Reses.Res_Account)) + entry.StockAccount + ResourcesHelper.GetResource(nameof(Res.Reses.Res_NotLoggedIn)));
                        }
                    }
                    // A symbol may appear only once in the whole file, whatever the account. For
                    // example, the same symbol on rows 3 and 5 fails row 5 with a message that
                    // names both rows.
                    if (dict.TryGetValue(entry.Symbol, out var item))
                    {
                        throw new Exception($"{ResourcesHelper.GetResource(nameof(Res.Reses.Res_TheFirst))}{row}{ResourcesHelper.GetResource(nameof(Res.Reses.Res_LineAnd))}{item.Row}{ResourcesHelper.GetResource(nameof(Res.Reses.Res_LinesHaveTheSameSubject))}");
                    }
                    dict.Add(entry.Symbol, entry);
                    entries.Add(entry);
                }
                catch (Exception ex)
                {
                    err.Add($"line[{row}] {ResourcesHelper.GetResource(nameof(Res.Reses.Res_Error_ChuCuo))}{ex.Message}");
                }
            }
            // Errors from the second pass are thrown together. A file that yields no entries, such
            // as one with only blank lines, throws the no-data message instead.
            if (err.Count > 0)
            {
                throw new Exception(ResourcesHelper.GetResource(nameof(Res.Reses.Res_WrongDataFormatTheDetailsAreAsFollows)) + "\r\n" + string.Join("\r\n", err));
            }
            if (entries.Count == 0)
            {
                throw new Exception(ResourcesHelper.GetResource(nameof(Res.Reses.Res_CSVHasNoData)));
            }
            return entries;
        }
    }
}
