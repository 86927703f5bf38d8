/*
 * A dialog for submitting a quota set order for one selected quota summary item. The constructor
 * checks whether the item's symbol and exchange appear in the cached white list for the account's
 * mapped user ID. ApplyCommand is enabled only when they do and a quantity has been entered.
 * DoApplySecurity builds an OTCPutQuotaSetOrderReqItemViewModel from the item and the user's input
 * and sends it through CATSAwaitAdapter.OTCPutQuotaSetOrder. On success it shows the first
 * returned order ID, closes the dialog and raises SubmitSuccessed. On failure it shows and logs
 * the return code.
 */
using WCATSWPF.CATSAdapter;
using System.Windows.Input;
using CATSBizManager_CSharp;
using WCATSWPF.Common;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.OTC;

public class OTCSecurityApplyViewModel : CloseableViewModel
{
    public string SymbolText { get; set; } = string.Empty;
    public string AccoutText { get; set; } = string.Empty;
    private OTCGetQuotaSummaryListItemViewModel? _Req;
    /// <summary>
    /// 申请对象
    /// </summary>
    public OTCGetQuotaSummaryListItemViewModel? Req
    {
        get
        {
            return _Req;
        }
        set
        {
            if (_Req != value)
            {
                _Req = value;
                OnPropertyChanged("Req");
            }
        }
    }


    /// <summary>
    /// 申请数量
    /// </summary>
    private double _Amount = double.NaN;
    /// <summary>
    /// NaN means nothing has been entered yet, and it keeps ApplyCommand disabled.
    /// </summary>
    public double Amount
    {
        get { return _Amount; }
        set
        {
            UpdateProperty(ref _Amount, value, nameof(Amount));
        }
    }

    private string _Remark = string.Empty;
    public string Remark
    {
        get { return _Remark; }
        set { UpdateProperty(ref _Remark, value, nameof(Remark)); }
    }
    public OTCSecurityApplyViewModel(OTCGetQuotaSummaryListItemViewModel selectItem)
    {
        if (selectItem is not null)
        {
            string AcctType = selectItem.AcctType;
            string Acct = selectItem.Acct;
            // This uses the same "AcctType_Acct" key (for example "1_123") to find the user ID
            // that the white-list cache is keyed by.
            string Key = AcctType + "_" + Acct;
            if (WHelper.EQDAcctToUserIdMaps.TryGetValue(Key, out string? userid))
            {
                if (!string.IsNullOrWhiteSpace(userid))
                {
                    // If the cache holds no list for this user and account, IsWhiteListSymbol
                    // keeps its default value of false.
                    List<OTCGetWhiteListSwapOrdItemViewModel>? _WhiteList = OTCServiceUtils.GetCacheWhiteList(userid, Acct);
                    if (_WhiteList is not null)
                    {
                        // An entry matches only when both Symbol and Exchange are equal. The same
                        // symbol on another exchange does not count.
                        if (_WhiteList.Find(a => (a.Symbol == selectItem.Symbol && a.Exchange == selectItem.Exchange)) is not null)
                        {
                            IsWhiteListSymbol = true;
                        }
                        else
                        {
                            IsWhiteListSymbol = false;
                        }
                    }
                }
                else
                {
                    IsWhiteListSymbol = false;
                }
            }
            else
            {
                IsWhiteListSymbol = false;
            }


            // Req and the display texts are set whatever the white-list result is. Only the
            // command is gated by IsWhiteListSymbol.
            Req = selectItem;
            SymbolText = $"{selectItem.Symbol} {selectItem.SymbolShortName}|{selectItem.ExchangeText}";
            AccoutText = selectItem.Acct;
        }



    }

    private bool _IsWhiteListSymbol = false;
    public bool IsWhiteListSymbol
    {
        get
        {
            return _IsWhiteListSymbol;
        }
        set
        {
            UpdateProperty(ref _IsWhiteListSymbol, value, nameof(IsWhiteListSymbol));
        }
    }

    private bool _IsQuerying = false;
    public bool IsQuerying
    {
        get
        {
            return _IsQuerying;
        }
        set
        {
            UpdateProperty(ref _IsQuerying, value, nameof(IsQuerying));
        }
    }

    private ICommand? _ApplyCommand;
    /// <summary>
    /// 提交申请
    /// </summary>
    public ICommand? ApplyCommand
    {
        get
        {
            if (_ApplyCommand == null)
            {
                _ApplyCommand = new RelayCommand(o =>
                {
                    // Zero gets past CanExecute, so it is rejected here with a message.
                    if (double.IsNaN(Amount) || Amount == 0)
                    {
                        MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_ApplyQuantityCannotBeEmpty"), isRequestFocus: true);
                        return;
                    }

                    DoApplySecurity();
                }, o =>
                {
                    // The command needs three things at once: an entered amount, no pending
                    // submission, and a white-listed symbol.
                    return !double.IsNaN(Amount) && IsQuerying == false && IsWhiteListSymbol;
                });
            }

            return _ApplyCommand;
        }
    }

    private async void DoApplySecurity()
    {
        IsQuerying = true;

        OTCPutQuotaSetOrderReqItemViewModel ReqInfo = new OTCPutQuotaSetOrderReqItemViewModel();
        ReqInfo.EventType = "50";
        // Req.LoanRate is nullable, and .Value throws when it has no value. A rate must therefore
        // be present before submitting.
        ReqInfo.LoanRate = Req.LoanRate.Value;
        ReqInfo.AssetType = Req.AssetType;
        ReqInfo.Symbol = Req.Symbol;
        // The amount is rounded to a whole number in the same way as in the quota apply dialog.
        // For example, 99.5 becomes "100" and then 100.
        ReqInfo.OrderCount = Amount.ToString("0").ToDouble(-1);
        ReqInfo.Exchange = Req.Exchange;
        ReqInfo.ExtendInfo = string.Empty;
        // The time and the date come from two separate reads of the local clock.
        ReqInfo.RequestTime = DateTime.Now.ToString("HH:mm:ss");
        ReqInfo.RequestDate = DateTime.Now.ToString("yyyy-MM-dd");
        // The request ID is a new GUID in its standard hyphenated string form.
        ReqInfo.RequestId = System.Guid.NewGuid().ToString();
        ReqInfo.TradeType = "50";
        ReqInfo.TradeDate = Req.TradeDate;
        ReqInfo.SystemId = "C";
        ReqInfo.Remark = Remark;

        CRetVal<List<OTCPutQuotaSetOrderItem>> Ret = await CATSAwaitAdapter.OTCPutQuotaSetOrder(Req.AcctType, Req.Acct, ReqInfo);

        // IsQuerying is cleared before the result is checked, so the command is enabled again
        // after both success and failure.
        IsQuerying = false;
        if (Ret is not null && Ret.nRetCode == 0)
        {
            // This reads the first element of the result list, so a successful response must
            // contain at least one order.
            MessageBoxUtils.WPFMessageBox.Show(string.Format(ResourcesHelper.GetResource("Res_SubmitSuccessfullyOTC"), Ret.retVal[0].ORDER_ID), ResourcesHelper.GetResource("Res_Remind"), true);
            //关闭弹框
            CloseCommand.Execute(null);
            this.SubmitSuccessed?.Invoke(this, new EventArgs());
        }
        else
        {
            MessageBoxUtils.WPFMessageBox.Show(string.Format(ResourcesHelper.GetResource("Res_SubmitFailedOTC"), Ret?.nRetCode, Ret?.sErrorMsg), ResourcesHelper.GetResource("Res_Remind"), true);
            WHelper.AppendEventLog(Const.LogLevel.Debug, $"Biz {nameof(OTCSecurityApplyViewModel)} OTCPutQuotaSetOrder failed:{Ret?.nRetCode}_{Ret?.sErrorMsg}");
        }
    }

    /// <summary>
    /// 发送申请成功后的事件
    /// </summary>
    public EventHandler? SubmitSuccessed;
}
