/*
 * Shows a credit account's historical margin-lending contracts. The logged-in accounts are
 * filtered down to credit accounts that have fund account info. Choosing an account or running
 * RefreshHisCommand sends one asynchronous contract query built from the close-date range and the
 * optional security code in His_QueryOrder. On success, the rows of His_ExistenceRspDataSource are
 * replaced with the returned rows that pass IsContainBusiCode, while His_ViewLock is held;
 * His_CollctionView was created with that same lock. Whenever the lending helper reports that
 * credit accounts are available, the account view is filtered again under its own sync object.
 */
using CATSBizManager_CSharp;
using CATSUpdateDll;
using MessageBoxUtils;
using Microsoft.Data.Sqlite;
using Microsoft.VisualBasic;
using System.Collections.ObjectModel;
using WCATSWPF.DataModel;
using WCATSWPF.ViewModel.Trade;
using WCATSWPF.Helper;
using static WCATSWPF.Helper.WHelper;
using WCATSWPF.Const;
using WCATSWPF.CATSAdapter;

namespace WCATSWPF.ViewModel.SecuritiesLending;

public class AgreeMarginGeneralSourceHisContractViewModel : BaseViewModel
{
    public override int LayoutRegionCount
    {
        get
        {
            return 1;
        }
    }

    public AgreeMarginGeneralSourceHisContractViewModel()
    {
        //init subItem
        His_AccountComprehensiveInfo = new CreditAccountComprehensiveInfoViewModel();
        His_QueryOrder = new OrderViewModel();

        // When the account view is a SyncNeedListCollecitonView, its own sync object is used, so
        // the filter setup here and the refresh in AccountLoginChanged lock the same object as
        // that view. Otherwise a new private object takes the place of the field initializer's
        // value.
        _SyncLoginAcctObject = (His_AccountComprehensiveInfo.LoginedAccountsView as SyncNeedListCollecitonView)?.SyncObject ?? new object();
        lock (_SyncLoginAcctObject)
        {
            // DeferRefresh holds back re-filtering until the using block ends, so the newly
            // attached filter is applied in a single refresh.
            using (His_AccountComprehensiveInfo.LoginedAccountsView.DeferRefresh())
            {
                var accounts = His_AccountComprehensiveInfo.LoginedAccountsView;
                accounts.Filter += (item) => {
                    if (item is not ModelAccount account)
                    {
                        return false;
                    }
                    // An account stays visible only if it is a credit account and the lending
                    // helper returns fund account info for it. Any item that is not a ModelAccount
                    // is dropped.
                    return CATSBizBase.IsCreditAcct(account.AcctType) && SecuritiesLendingHelper.GetFundAcctInfo(account.AcctType,account.Account)!=null;
                };
            }
            // Makes the first account that passed the filter current.
            His_AccountComprehensiveInfo.LoginedAccountsView.MoveCurrentToPosition(0);
        }
        // Whenever the helper reports credit accounts as available, AccountLoginChanged runs the
        // filter again, so accounts that were rejected earlier are checked once more.
        SecuritiesLendingHelper.CreditAcctAvaliabled += AccountLoginChanged;
        // This is subscribed only after the initial selection, so that selection cannot start a
        // query through this handler.
        His_AccountComprehensiveInfo.AccountChanged += His_AccountComprehensiveInfo_AccountChanged;

        // The view is created over the row collection with His_ViewLock, the lock
        // His_RequestNC0009Data holds while it clears and refills those rows.
        His_CollctionView = SyncNeedListCollecitonView.SafeCreateView(_His_ExistenceRspDataSource, His_ViewLock);
    }

    /// <summary>
    /// The constructor overwrites this with the account view's sync object whenever that object is
    /// available.
    /// </summary>
    private readonly object _SyncLoginAcctObject = new object();
    private void AccountLoginChanged(object sender, EventArgs e)
    {
        lock (_SyncLoginAcctObject)
        {
            // Refresh runs the credit-account filter again on every logged-in account.
            His_AccountComprehensiveInfo.LoginedAccountsView.Refresh();
        }
    }

    private AccountComprehensiveInfoViewModel? _His_AccountComprehensiveInfo;

    public AccountComprehensiveInfoViewModel? His_AccountComprehensiveInfo
    {
        get { return _His_AccountComprehensiveInfo; }
        set
        {
            if (_His_AccountComprehensiveInfo != value)
            {
                _His_AccountComprehensiveInfo = value;
                OnPropertyChanged("His_AccountComprehensiveInfo");
            }
        }
    }

    private System.Windows.Input.ICommand? _RefreshHisCommand;
    public System.Windows.Input.ICommand RefreshHisCommand
    {
        get
        {
            // The command is created on first read and then reused. With no current account it
            // returns without querying. Otherwise it starts His_RequestNC0009Data, which is async
            // void, so Execute returns before the reply arrives.
            _RefreshHisCommand ??= new WCATSWPF.Common.RelayCommand(o =>
                {
                    if (His_AccountComprehensiveInfo is null || His_AccountComprehensiveInfo.CurrentAccount==null)
                    {
                        return;
                    }
                    His_RequestNC0009Data();

                });
            return _RefreshHisCommand;
        }
    }

   /// <summary>
   /// This lock is shared by His_CollctionView and the clear-and-refill step of the query.
   /// </summary>
   public object His_ViewLock { get; private set; } = new object();
    #region 合约公共查询条件

    private DateTime _His_Bgn_Close_Date = DateTime.Now;
    /// <summary>
    /// 合约结束日期起
    /// </summary>
    public DateTime His_Bgn_Close_Date
    {
        get { return _His_Bgn_Close_Date; }
        set
        {
            // The value is stored before the check, so a start later than the end is kept and only
            // a warning is shown. The yyyyMMdd strings are fixed width, so string order matches
            // date order and time of day is ignored; equal days pass without a warning.
            UpdateProperty(ref _His_Bgn_Close_Date, value);
            if (string.Compare(His_Bgn_Close_Date.ToString("yyyyMMdd"), His_End_Close_Date.ToString("yyyyMMdd")) > 0)
            {
                WPFMessageBox.Show("合约到期日起必须小于合约到期日止", ResourcesHelper.GetResource("Res_Remind", null), true);
            }
        }
    }
    private DateTime _His_End_Close_Date = DateTime.Now;
    /// <summary>
    /// 合约结束日期止
    /// </summary>
    public DateTime His_End_Close_Date
    {
        get { return _His_End_Close_Date; }
        set
        {
            UpdateProperty(ref _His_End_Close_Date, value);
            // Same check as the start setter, run after the new end value is stored.
            if (string.Compare(His_Bgn_Close_Date.ToString("yyyyMMdd"), His_End_Close_Date.ToString("yyyyMMdd")) > 0)
            {
                WPFMessageBox.Show("合约到期日起必须小于合约到期日止", ResourcesHelper.GetResource("Res_Remind", null), true);
            }
        }
    }

    /// <summary>
    /// 历史合约 查询条件 股票代码
    /// </summary>
    private OrderViewModel? _His_QueryOrder;
    public OrderViewModel? His_QueryOrder
    {
        get { return _His_QueryOrder; }
        private set
        {
            if (_His_QueryOrder != value)
            {
                _His_QueryOrder = value;
                OnPropertyChanged("His_QueryOrder");
            }
        }
    }
    #endregion

    #region 历史合约响应返回数据(消息查询返回)

    private ObservableCollection<AgreeMarginCompactViewModel>? _His_ExistenceRspDataSource= new ObservableCollection<AgreeMarginCompactViewModel>();
    /// <summary>
    /// 历史合约 消息返回数据集合
    /// </summary>
    public ObservableCollection<AgreeMarginCompactViewModel>? His_ExistenceRspDataSource
    {
        get { return _His_ExistenceRspDataSource; }
        set
        {
            if (_His_ExistenceRspDataSource != value)
            {
                _His_ExistenceRspDataSource = value;
                OnPropertyChanged("His_ExistenceRspDataSource");
            }
        }
    }
    #endregion

    //trigger event
    private void His_AccountComprehensiveInfo_AccountChanged(object? sender, EventArgs e)
    {
        // Selecting another account sends a fresh query through the command, which does nothing
        // when no account is current.
        RefreshHisCommand.Execute(null);
    }
    private SyncNeedListCollecitonView? his_collectionView;
    public SyncNeedListCollecitonView? His_CollctionView { get => his_collectionView; set { if (his_collectionView != value) { his_collectionView = value; OnPropertyChanged("His_CollctionView"); }; } }
    /// <summary>
    /// 历史合约 查询状态
    /// </summary>
    private bool isHisNc0009Querying;
    public bool IsHisNc0009Querying
    {
        get { return isHisNc0009Querying; }
        set
        {
            if (isHisNc0009Querying != value)
            {
                isHisNc0009Querying = value;
                OnPropertyChanged("IsHisNc0009Querying");
            }
        }
    }
    #region 请求历史合约的消息
    /// <summary>
    /// Most query fields are sent empty or fixed. Only the account, account type, close-date range
    /// and security code come from the view model.
    /// </summary>
    private async void His_RequestNC0009Data()
    {
        string acctType = His_AccountComprehensiveInfo?.CurrentAccount?.AcctType;
        string acct = His_AccountComprehensiveInfo?.CurrentAccount?.Account;
        string fundAccountCode = "";
        string acctCode = "";
        string afferType1 = "";
        string afferType2= "";
        string bgnCloseDate = His_Bgn_Close_Date.ToString("yyyyMMdd");
        string endCloseDate = His_End_Close_Date.ToString("yyyyMMdd");
        // Sends "A" when no security code was entered and "1" when one was; the code itself
        // travels in secuCode.
        string symbol = string.IsNullOrWhiteSpace(His_QueryOrder?.Symbol) ? "A" : "1";
        string appNo = "";
        string endAppNo = "";
        string compactNumber = "";
        string startCompactNumber = "";
        string endCompactNumber = "";
        string bailCount = "1";
        string marketID = "";
        string marketCode = "";
        //模拟交易里不是字符串 可以直接将symbol传入
        string secuCode = His_QueryOrder?.Symbol;
        string banlanceType = "";
        string remark = "";
        string retServiceName = "";
        string retCustum = "";
        string retCompactNumberOld = "";
        // The flag is true only while the adapter call is awaited. It is reset before the reply is
        // examined, including on failure.
        IsHisNc0009Querying = true;
        var queryResult = await CATSAwaitAdapter.QueryCreditAgreeMarginCompactNew(acctType, acct, fundAccountCode, acctCode, afferType1, afferType2, bgnCloseDate, endCloseDate, symbol, appNo, endAppNo, compactNumber, startCompactNumber, endCompactNumber,
          marketCode, bailCount, marketID, secuCode, banlanceType, remark, retServiceName, retCustum, retCompactNumberOld);
        IsHisNc0009Querying = false;
        // A null result or a nonzero nRetCode counts as failure, and the rows already shown are
        // left in place.
        if (queryResult is not null && queryResult.nRetCode == 0)
        {
            // The clear and refill run as one step under the view's lock, so two replies cannot
            // interleave their rows.
            lock (His_ViewLock)
            {
                // The list is cleared even when the reply has no rows, so a successful empty
                // result empties it.
                His_ExistenceRspDataSource.Clear();
                var data = queryResult.retVal;
                if (data != null && data.Count > 0)
                {
                    foreach (var item in data)
                    {
                        // Returned rows whose business code is not one of the accepted codes are
                        // skipped.
                        if (IsContainBusiCode(item))
                        {
                            His_ExistenceRspDataSource.Add(item);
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
        // once the query has finished.
        await System.Windows.Application.Current.Dispatcher.BeginInvoke(() =>
        {
        System.Windows.Input.CommandManager.InvalidateRequerySuggested();
        });
    }

    /// <summary>
    /// Returns true only for the five business codes listed. A null model or a null code falls
    /// through to default and returns false.
    /// </summary>
    private bool IsContainBusiCode(AgreeMarginCompactViewModel? model)
    {
        string agreeBuiness = model?.BusiCode;
        switch (agreeBuiness)
        {
            case ("110B"):
            case ("111B"):
            case ("11ZB"):
            case ("112B"):
            case ("11QB"):
                {
                    return true;
                }
            default:
                return false;
        }
    }
    #endregion

}
