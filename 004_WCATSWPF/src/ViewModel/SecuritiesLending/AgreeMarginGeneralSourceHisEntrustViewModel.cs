/*
 * Shows a credit account's historical margin-lending applications. The logged-in accounts are
 * filtered down to credit accounts that have fund account info. Choosing an account or running
 * RefreshHisEntrustCommand sends one asynchronous apply-order query, built from the application
 * date range, SelectAppType and an optional security code, from which a market flag is also
 * derived. On success, every returned row gets a formatted time string. The rows of
 * His_EntrustRspDataSource are then replaced with those of trade type "0" to "3", while
 * His_EntrustViewLock is held; His_EntrustCollctionView was created with that same lock.
 */
using CATSBizManager_CSharp;
using CATSUpdateDll;
using MessageBoxUtils;
using System.Collections.ObjectModel;
using System.Speech.Synthesis;
using WCATSWPF.DataModel;
using WCATSWPF.ViewModel.Trade;
using WCATSWPF.Helper;
using static WCATSWPF.Helper.WHelper;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Const;
using System.Windows.Media.Media3D;

namespace WCATSWPF.ViewModel.SecuritiesLending;

public class AgreeMarginGeneralSourceHisEntrustViewModel : BaseViewModel
{
    /// <summary>
    /// This lock is set by its initializer before the constructor runs, so it already exists when
    /// the collection view is created. The query takes the same lock while it replaces rows.
    /// </summary>
    public object His_EntrustViewLock { get; private set; } = new object();
    public AgreeMarginGeneralSourceHisEntrustViewModel()
    {
        //init subItem
        His_EntrustCollctionView = SyncNeedListCollecitonView.SafeCreateView(_His_EntrustRspDataSource, His_EntrustViewLock);

        His_EntrustAccountComprehensiveInfo = new CreditAccountComprehensiveInfoViewModel();
        His_EntrustQueryOrder = new OrderViewModel();
        // When the account view is a SyncNeedListCollecitonView, its own sync object is used, so
        // the filter setup here and the refresh in AccountLoginChanged lock the same object as
        // that view. Otherwise a new private object replaces the field's initial value.
        _SyncLoginAcctObject = (His_EntrustAccountComprehensiveInfo.LoginedAccountsView as SyncNeedListCollecitonView)?.SyncObject ?? new object();
        lock (_SyncLoginAcctObject)
        {
            // DeferRefresh holds back re-filtering until the using block ends, so the newly
            // attached filter is applied in a single refresh.
            using (His_EntrustAccountComprehensiveInfo.LoginedAccountsView.DeferRefresh())
            {
                var accounts = His_EntrustAccountComprehensiveInfo.LoginedAccountsView;
                accounts.Filter += (item) => {
                    if (item is not ModelAccount account)
                    {
                        return false;
                    }
                    // An account stays visible only if it is a credit account and the lending
                    // helper returns fund account info for it. Non-ModelAccount items are dropped.
                    return CATSBizBase.IsCreditAcct(account.AcctType) && SecuritiesLendingHelper.GetFundAcctInfo(account.AcctType, account.Account) != null;
                };
            }
            // Makes the first account that passed the filter current.
            His_EntrustAccountComprehensiveInfo.LoginedAccountsView.MoveCurrentToPosition(0);
        }
        // When the helper reports credit accounts as available, the filter runs again, so accounts
        // rejected earlier are checked once more.
        SecuritiesLendingHelper.CreditAcctAvaliabled += AccountLoginChanged;
        // Subscribed after the initial selection, so that selection cannot start a query through
        // this handler.
        His_EntrustAccountComprehensiveInfo.AccountChanged += His_EntrustAccountComprehensiveInfo_AccountChanged;
    }


    /// <summary>
    /// The constructor overwrites this with the account view's sync object whenever one is
    /// available.
    /// </summary>
    private readonly object _SyncLoginAcctObject = new object();
    private void AccountLoginChanged(object sender, EventArgs e)
    {
        lock (_SyncLoginAcctObject)
        {
            His_EntrustAccountComprehensiveInfo.LoginedAccountsView.Refresh();
        }
    }

    private AccountComprehensiveInfoViewModel? _His_EntrustAccountComprehensiveInfo;
    public AccountComprehensiveInfoViewModel? His_EntrustAccountComprehensiveInfo
    {
        get { return _His_EntrustAccountComprehensiveInfo; }
        set
        {
            if (_His_EntrustAccountComprehensiveInfo != value)
            {
                _His_EntrustAccountComprehensiveInfo = value;
                OnPropertyChanged("His_EntrustAccountComprehensiveInfo");
            }
        }
    }

    private System.Windows.Input.ICommand? _RefreshHisEntrustCommand;
    public System.Windows.Input.ICommand RefreshHisEntrustCommand
    {
        get
        {
            // The command is created on first read and then reused. With no current account it
            // returns without querying. Otherwise it starts the async void query, so Execute
            // returns before the reply arrives.
            _RefreshHisEntrustCommand ??= new WCATSWPF.Common.RelayCommand(o =>
                 {
                     if (His_EntrustAccountComprehensiveInfo is null || His_EntrustAccountComprehensiveInfo.CurrentAccount == null)
                     {
                         return;
                     }
                     His_EntrustRequestNC0009Data();

                 });
            return _RefreshHisEntrustCommand;
        }
    }
    #region 历史委托公共查询条件
    /// <summary>
    /// 历史委托 开始申请日期
    /// </summary>
    private DateTime _His_EntrustTrdDate_Begin = DateTime.Now.AddDays(-1);
    /// <summary>
    /// The start defaults to one day before the view model was built and the end to that moment, so
    /// the initial range covers yesterday and today.
    /// </summary>
    public DateTime His_EntrustTrdDate_Begin
    {
        get { return _His_EntrustTrdDate_Begin; }
        set
        {
            // The value is stored before the check, so a start later than the end is kept and only
            // a warning is shown. Fixed-width yyyyMMdd strings compare in date order and ignore
            // time of day, so equal days pass without a warning.
            UpdateProperty(ref _His_EntrustTrdDate_Begin, value);
            if (string.Compare(His_EntrustTrdDate_Begin.ToString("yyyyMMdd"), His_EntrustTrdDate_End.ToString("yyyyMMdd")) > 0)
            {
                WPFMessageBox.Show("开始日期必须小于结束日期", ResourcesHelper.GetResource("Res_Remind", null), true);
            }
        }
    }
    /// <summary>
    /// 历史委托 结束申请日期
    /// </summary>
    private DateTime _His_EntrustTrdDate_End = DateTime.Now;
    public DateTime His_EntrustTrdDate_End
    {
        get { return _His_EntrustTrdDate_End; }
        set
        {
            // Same check as the start setter, run after the new end value is stored.
            UpdateProperty(ref _His_EntrustTrdDate_End, value);
            if (string.Compare(His_EntrustTrdDate_Begin.ToString("yyyyMMdd"), His_EntrustTrdDate_End.ToString("yyyyMMdd")) > 0)
            {
                WPFMessageBox.Show("开始日期必须小于结束日期", ResourcesHelper.GetResource("Res_Remind", null), true);
            }
        }
    }
    /// <summary>
    /// 历史委托 查询条件 股票代码
    /// </summary>
    private OrderViewModel? _His_EntrustQueryOrder;
    public OrderViewModel? His_EntrustQueryOrder
    {
        get { return _His_EntrustQueryOrder; }
        private set
        {
            if (_His_EntrustQueryOrder != value)
            {
                _His_EntrustQueryOrder = value;
                OnPropertyChanged("His_EntrustQueryOrder");
            }
        }
    }
    #endregion

    #region 历史委托响应返回数据(消息查询返回)
    private ObservableCollection<AgreeMarginEntrustViewModel>? _His_EntrustRspDataSource = new ObservableCollection<AgreeMarginEntrustViewModel>();
    /// <summary>
    /// 历史委托 消息返回数据集合
    /// </summary>
    public ObservableCollection<AgreeMarginEntrustViewModel>? His_EntrustRspDataSource
    {
        get { return _His_EntrustRspDataSource; }
        set
        {
            if (_His_EntrustRspDataSource != value)
            {
                _His_EntrustRspDataSource = value;
                OnPropertyChanged("His_EntrustRspDataSource");
            }
        }
    }
    #endregion

    //trigger event
    private void His_EntrustAccountComprehensiveInfo_AccountChanged(object? sender, EventArgs e)
    {
        // Selecting another account sends a fresh query through the command, which does nothing
        // when no account is current.
        RefreshHisEntrustCommand.Execute(null);
    }
    #region 历史委托补充查询条件
    private SyncNeedListCollecitonView? his_entrustcollectionView;
    public SyncNeedListCollecitonView? His_EntrustCollctionView { get => his_entrustcollectionView; set { if (his_entrustcollectionView != value) { his_entrustcollectionView = value; OnPropertyChanged("His_EntrustCollctionView"); }; } }
    private string selectapptype;
    /// <summary>
    /// The value here is sent unchanged as appType; it starts null.
    /// </summary>
    public string SelectAppType
    {
        get { return selectapptype; }
        set { if (selectapptype != value) { selectapptype = value; OnPropertyChanged("SelectAppType"); } }
    }
    /// <summary>
    /// Built once at construction by EAppType.FilteEAppTypeDic, with a true flag and the codes "0",
    /// "2", "3" and "4". Which entries are kept is decided by that helper.
    /// </summary>
    public Dictionary<string, string> _EAppTypeList = EAppType.FilteEAppTypeDic(true, new string[] { "0", "2", "3", "4" });
    public Dictionary<string, string> EAppTypeList
    {
        get { return _EAppTypeList; }
        set
        {
            if (_EAppTypeList != value)
            {
                _EAppTypeList = value;
                OnPropertyChanged("EAppTypeList");
            }
        }
    }
    #endregion
    private bool _IsHisEntrustNc0009Querying;
    /// <summary>
    /// True only while the adapter call is awaited; it is reset before the reply is examined,
    /// including on failure.
    /// </summary>
    public bool IsHisEntrustNc0009Querying
    {
        get { return _IsHisEntrustNc0009Querying; }
        set
        {
            if (_IsHisEntrustNc0009Querying != value)
            {
                _IsHisEntrustNc0009Querying = value;
                OnPropertyChanged("IsHisEntrustNc0009Querying");
            }
        }
    }

    #region 请求历史委托消息
    /// <summary>
    /// Every field not taken from the account, the dates, SelectAppType or the security code is
    /// sent empty or with a fixed value.
    /// </summary>
    private async void His_EntrustRequestNC0009Data()
    {
        string acctType = His_EntrustAccountComprehensiveInfo?.CurrentAccount?.Account;
        string acct = His_EntrustAccountComprehensiveInfo?.CurrentAccount?.AcctType;
        string fundAccountCode = "";
        string beginDate = His_EntrustTrdDate_Begin.ToString("yyyyMMdd");
        string endDate = His_EntrustTrdDate_End.ToString("yyyyMMdd");
        string symbol = "A";
        string businessFlag = "";
        string busiFilter = "";
        string appType = SelectAppType;
        string appStatus = "A";
        string dueType = "0";
        string marketID = "";
        //模拟交易里不是字符串 可以直接将symbol传入
        string secuCode = His_EntrustQueryOrder?.Symbol;
        // symbol starts as "A" and marketID starts empty. A non-blank security code switches
        // symbol to "1" and sets marketID to "2" when ExtractExchange returns "SZ", and to "1" for
        // any other result.
        if (!string.IsNullOrWhiteSpace(secuCode))
        {
            symbol = "1";
            marketID = (WHelper.ExtractExchange(secuCode) == "SZ" ? "2" : "1");
        }
        string beginAppNo = "";
        string outSegAcct = "";
        string intSegAcct = "";
        string businFlagF = "";
        string secuType = "1";
        string queryFlag = "";
        string retCustum = "";
        IsHisEntrustNc0009Querying = true;
        var queryResult = await CATSAwaitAdapter.QueryCreditAgreeMarginApplyOrderNew(acct, acctType, fundAccountCode, beginDate, endDate, symbol, "", "", businessFlag, appType, appStatus, busiFilter, dueType, marketID, secuCode,
       beginAppNo, outSegAcct, intSegAcct, businFlagF, secuType, queryFlag, retCustum);
        IsHisEntrustNc0009Querying = false;
        // A null result or a nonzero nRetCode counts as failure, and the rows already shown are
        // left in place.
        if (queryResult is not null && queryResult.nRetCode == 0)
        {
            // The clear and refill run under the view's lock so concurrent replies cannot mix their
            // rows.
            lock (His_EntrustViewLock)
            {
                // The list is cleared even when the reply has no rows, so a successful empty
                // result empties it.
                His_EntrustRspDataSource.Clear();
                var data = queryResult.retVal;
                if (data != null && data.Count > 0)
                {
                    data.ForEach(a =>
                    {
                        // Reads CurrTime as an HHmmssfff number. For 93015000 the hour is 93015000
                        // / 10000000 = 9, the minute is 3015000 / 100000 = 30 and the second is
                        // 15000 / 1000 = 15, so the result is AppDate + " 09:30:15". int.Parse
                        // throws if the trimmed CurrTime is not an integer. Every row is
                        // formatted, including rows dropped by the next filter.
                        a.CurrTimeFormat = a.AppDate + " " + (int.Parse(a.CurrTime.TrimEnd()) / 10000000).ToString("00") + ":" + (int.Parse(a.CurrTime.TrimEnd()) % 10000000 / 100000).ToString("00") + ":" + (int.Parse(a.CurrTime.TrimEnd()) % 100000 / 1000).ToString("00");
                    });
                    foreach (var item in data)
                    {
                        // Only rows whose TradeType is "0", "1", "2" or "3" are added.
                        if (item.TradeType == "0" || item.TradeType == "1" || item.TradeType == "3" || item.TradeType == "2")
                        {
                            His_EntrustRspDataSource.Add(item);
                        }
                    }
                }
            }
        }
        else 
        {
            WHelper.AppendEventLog(LogLevel.Error, $"NewZZSvc_NC0009 message query error :{queryResult?.nRetCode}-{queryResult?.sErrorMsg}");
            WPFMessageBox.Show($"历史委托查询失败:" + $"[{queryResult?.nRetCode}]{queryResult?.sErrorMsg}", ResourcesHelper.GetResource("Res_Remind", null), true);

        }
        // Posted to the application dispatcher so that WPF asks every command's CanExecute again
        // after the query.
        await System.Windows.Application.Current.Dispatcher.BeginInvoke(() =>
        {
            System.Windows.Input.CommandManager.InvalidateRequerySuggested();
        });

    }
    #endregion
}
