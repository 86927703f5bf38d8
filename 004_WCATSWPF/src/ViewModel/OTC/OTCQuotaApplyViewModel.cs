/*
 * A dialog for applying for a trade quota on one selected white-list item. It takes a quantity and
 * a remark and sends them through CATSAwaitAdapter.OTCPutTradeQuotaInstruct. The constructor
 * copies the display text from the item. ApplyCommand checks the quantity and then starts
 * DoApplySecurity. DoApplySecurity sets IsQuerying while the call is pending. On success it shows
 * the returned instruct ID, closes the dialog and raises SubmitSuccessed. On failure it shows and
 * logs the return code.
 */
using WCATSWPF.CATSAdapter;
using System.Windows.Input;
using CATSBizManager_CSharp;
using WCATSWPF.Common;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.OTC;

public class OTCQuotaApplyViewModel : CloseableViewModel
{
    /// <summary>
    /// This is a plain auto-property that raises no change notification, so its value is only
    /// meaningful once the constructor has set it. For example, a symbol "A", short name "B" and
    /// exchange text "C" give "A B|C".
    /// </summary>
    public string SymbolText { get; set; } = string.Empty;
    public string AccoutText { get; set; } = string.Empty;
    private OTCGetWhiteListSwapOrdItemViewModel? _Req;
    /// <summary>
    /// 申请对象
    /// </summary>
    public OTCGetWhiteListSwapOrdItemViewModel? Req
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
    private double _InstructCount = double.NaN;
    /// <summary>
    /// NaN means nothing has been entered yet. It starts as NaN, so ApplyCommand stays disabled
    /// until a number is typed.
    /// </summary>
    public double InstructCount
    {
        get { return _InstructCount; }
        set
        {
            UpdateProperty(ref _InstructCount, value, nameof(InstructCount));
        }
    }

    private string _Remark = string.Empty;
    public string Remark
    {
        get { return _Remark; }
        set { UpdateProperty(ref _Remark, value, nameof(Remark)); }
    }

    /// <summary>
    /// When selectItem is null, Req stays null and both display texts stay empty.
    /// </summary>
    public OTCQuotaApplyViewModel(OTCGetWhiteListSwapOrdItemViewModel? selectItem)
    {
        if(selectItem is not null)
        {
            Req = selectItem;
            SymbolText = $"{selectItem.Symbol} {selectItem.SymbolShortName}|{selectItem.ExchangeText}";
            AccoutText = selectItem.Acct;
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
                    // CanExecute lets zero through, so zero is rejected here with a message. NaN
                    // is also checked again here.
                    if(double.IsNaN(InstructCount) || InstructCount==0)
                    {
                        MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_ApplyQuantityCannotBeEmpty"), isRequestFocus: true);
                        return;
                    }

                    DoApplySecurity();
                }, o =>
                {
                    // The command stays disabled until a quantity exists and while a submission is
                    // pending, so a second click cannot send a duplicate request.
                    return !double.IsNaN(InstructCount) && IsQuerying == false;
                });
            }

            return _ApplyCommand;
        }
    }

    private async void DoApplySecurity()
    {
        IsQuerying = true;

        OTCPutTradeQuotaInstructReqItemViewModel ReqInfo = new OTCPutTradeQuotaInstructReqItemViewModel();
        ReqInfo.Symbol = Req.Symbol;
        ReqInfo.Exchange = Req.Exchange;
        ReqInfo.RequestDate = DateTime.Now.ToString("yyyy-MM-dd");
        ReqInfo.RequestId = OTCServiceUtils.GuidTo16String();
        ReqInfo.TradeType = "50";
        ReqInfo.SystemId = "C";
        ReqInfo.Remark = Remark;
        // The quantity is formatted with no decimals and parsed back, which rounds it to a whole
        // number. For example, 1234.6 becomes "1235" and then 1235.
        ReqInfo.InstructCount = InstructCount.ToString("0").ToDouble(-1);

        CRetVal<OTCPutTradeQuotaInstructItem> Ret = await CATSAwaitAdapter.OTCPutTradeQuotaInstruct(Req.AcctType, Req.Acct, ReqInfo);

        // IsQuerying is cleared before the result is checked, so the command is enabled again on
        // both the success path and the failure path.
        IsQuerying = false;
        // A null result is handled as a failure. The failure branch reads the code and message
        // with null-conditional access.
        if(Ret is not null && Ret.nRetCode==0)
        {
            MessageBoxUtils.WPFMessageBox.Show(string.Format(ResourcesHelper.GetResource("Res_QuotaSubmitTips"), Ret.retVal.INSTRUCT_ID), ResourcesHelper.GetResource("Res_Remind"), true);
            //关闭弹框
            CloseCommand.Execute(null);
            // The event is raised after the dialog closes, so subscribers react only to a request
            // that was accepted.
            this.SubmitSuccessed?.Invoke(this,new EventArgs());
        }
        else
        {
            MessageBoxUtils.WPFMessageBox.Show(string.Format(ResourcesHelper.GetResource("Res_QuotaSubmitFailTips"), Ret?.nRetCode, Ret?.sErrorMsg), ResourcesHelper.GetResource("Res_Remind"), true);
            WHelper.AppendEventLog(Const.LogLevel.Debug, $"Biz {nameof(OTCQuotaApplyViewModel)} OTCPutTradeQuotaInstruct failed:{Ret?.nRetCode}_{Ret?.sErrorMsg}");
        }
    }

    /// <summary>
    /// 发送申请成功后的事件
    /// </summary>
    public EventHandler? SubmitSuccessed;
}
