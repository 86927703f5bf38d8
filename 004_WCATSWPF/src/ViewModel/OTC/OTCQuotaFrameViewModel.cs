/*
 * A frame that hosts an account selector and three child views: a white-list query, a risk quota
 * status query and a trade quota instruct query. It decides IsHasPermission by loading party info
 * for the current account into the shared OTCServiceUtils._DicPartyInfo cache. It then looks up
 * the user ID mapped from "AcctType_Account" in that cache. The child view models are created only
 * when permission is granted. A successful submit in the white-list view or the instruct view
 * triggers a refresh of the risk quota status view. This check runs on the first load and again on
 * every account change.
 */
using WCATSWPF.Helper;
using WCATSWPF.CATSAdapter;
using CATSBizManager_CSharp;
using WCATSWPF.ViewModel.Trade.EQD;

namespace WCATSWPF.ViewModel.OTC;

public class OTCQuotaFrameViewModel : OTCServiceBaseViewModel
{
    /// <summary>
    /// These are the PdSubClass values that, together with IsTrade, grant permission.
    /// </summary>
    public const string SwapH = "SwapH";
    public const string SwapALL = "SwapALL";

    /// <inheritdoc/>
    public override int LayoutRegionCount => 3;

    private EQDAccountComprehensiveInfoViewModel? _AccountComprehensiveInfo;
    public EQDAccountComprehensiveInfoViewModel? AccountComprehensiveInfo
    {
        get { return _AccountComprehensiveInfo; }
        set
        {
            UpdateProperty(ref _AccountComprehensiveInfo, value, nameof(AccountComprehensiveInfo));
        }
    }

    private OTCWhiteListSwapOrdViewModel? _WhiteListInquiryVm;
    /// <summary>
    /// 白名单股票查询
    /// </summary>
    public OTCWhiteListSwapOrdViewModel? WhiteListInquiryVm
    {
        get { return _WhiteListInquiryVm; }
        set
        {
            UpdateProperty(ref _WhiteListInquiryVm, value, nameof(WhiteListInquiryVm));
        }
    }


    /// <summary>
    /// This stays null until permission is first granted, which is why every handler reaches it
    /// through "?.".
    /// </summary>
    private OTCGetRiskQuotaStatusViewModel _RiskQuotaStatusInquiryVm;
    /// <summary>
    /// 客户转股风险额度查询
    /// </summary>
    public OTCGetRiskQuotaStatusViewModel RiskQuotaStatusInquiryVm
    {
        get { return _RiskQuotaStatusInquiryVm; }
        set
        {
            UpdateProperty(ref _RiskQuotaStatusInquiryVm, value, nameof(RiskQuotaStatusInquiryVm));
        }
    }


    private OTCTradeQuotaInstructViewModel _TradeQuotaInstructVm;
    /// <summary>
    /// 登记查询
    /// </summary>
    public OTCTradeQuotaInstructViewModel TradeQuotaInstructVm
    {
        get { return _TradeQuotaInstructVm; }
        set
        {
            UpdateProperty(ref _TradeQuotaInstructVm, value, nameof(TradeQuotaInstructVm));
        }
    }

    private bool _IsHasPermission;
    /// <summary>
    /// 是否有权限交易
    /// </summary>
    public bool IsHasPermission
    {
        get { return _IsHasPermission; }
        set
        {
            UpdateProperty(ref _IsHasPermission, value, nameof(IsHasPermission));
        }
    }

    /// <summary>
    /// Subscribing here means account changes are handled even before OnFirstLoad has run.
    /// </summary>
    public OTCQuotaFrameViewModel()
    {
        AccountComprehensiveInfo = new();
        AccountComprehensiveInfo.AccountChanged += AccountComprehensiveInfo_AccountChanged;
    }

    /// <summary>
    /// The party info load is awaited before IsHasPermission is read, because that flag is set only
    /// inside the load's continuation. The awaited task completes only after that continuation has
    /// finished on the UI thread.
    /// </summary>
    protected override async void OnFirstLoad(object param)
    {
        if (AccountComprehensiveInfo.CurrentAccount != null)
        {
            await LoadPartyInfoInquiry();
        }
        if (IsHasPermission)
        {

            // Each child is created only once. When a child already exists it keeps its current
            // account here; only the account-change handler reassigns it.
            if (this.WhiteListInquiryVm is null)
            {
                this.WhiteListInquiryVm = new OTCWhiteListSwapOrdViewModel();
                this.WhiteListInquiryVm.CurrentAccount = AccountComprehensiveInfo.CurrentAccount;
                WhiteListInquiryVm.SubmitSuccessed += (o, e) =>
                {
                    // The risk quota view may be created after this handler is attached. The field
                    // is read when the event fires, so the handler uses the view that exists at
                    // that moment.
                    RiskQuotaStatusInquiryVm?.RefreshCommand.Execute(null);
                };
            }
            if (this.RiskQuotaStatusInquiryVm is null)
            {
                this.RiskQuotaStatusInquiryVm = new OTCGetRiskQuotaStatusViewModel();
                this.RiskQuotaStatusInquiryVm.CurrentAccount = AccountComprehensiveInfo.CurrentAccount;
            }
            if (this.TradeQuotaInstructVm is null)
            {
                this.TradeQuotaInstructVm = new OTCTradeQuotaInstructViewModel();
                this.TradeQuotaInstructVm.CurrentAccount = AccountComprehensiveInfo.CurrentAccount;
                TradeQuotaInstructVm.SubmitSuccessed += (o, e) =>
                {
                    RiskQuotaStatusInquiryVm?.RefreshCommand.Execute(null);
                };
            }
        }


    }
    /// <summary>
    /// 正在查询数据
    /// </summary>
    private bool _IsQuering = false;
    public bool IsQuering
    {
        get
        {
            return _IsQuering;
        }
        set
        {
            UpdateProperty(ref _IsQuering, value, nameof(IsQuering));
        }
    }

    /// <summary>
    /// The party info is fetched and converted on a thread-pool thread. The continuation then fills
    /// the cache and computes permission on the UI thread. CurrentAccount must be non-null; both
    /// callers check this first. IsQuering is set to true at the start and is cleared on every
    /// branch of the continuation.
    /// </summary>
    public async Task LoadPartyInfoInquiry()
    {
        CRetVal<List<OTCGetPartyInfoItem>?>? Ret = new CRetVal<List<OTCGetPartyInfoItem>?>();
        List<OTCGetPartyInfoItemViewModel> PartyInfo = new List<OTCGetPartyInfoItemViewModel>();
        IsQuering = true;
        await Task.Run(async () =>
        {
            Ret = await CATSAwaitAdapter.OTCGetPartyInfo(AccountComprehensiveInfo.CurrentAccount.AcctType, AccountComprehensiveInfo.CurrentAccount.Account);

            // When the return code is non-zero, PartyInfo stays empty, and the continuation takes
            // the failure branch.
            if (Ret?.nRetCode == 0)
            {
                if (Ret?.retVal is not null)
                {
                    foreach (OTCGetPartyInfoItem _OTCGetPartyInfo in Ret.retVal)
                    {
                        if (_OTCGetPartyInfo is not null)
                        {
                            OTCGetPartyInfoItemViewModel _OTCGetPartyInfoItemViewModel = new OTCGetPartyInfoItemViewModel();
                            OTCServiceUtils.CopyOTCGetPartyInfo(_OTCGetPartyInfoItemViewModel, _OTCGetPartyInfo);
                            PartyInfo.Add(_OTCGetPartyInfoItemViewModel);
                        }
                    }
                }
            }

        }).ContinueWith(x =>
        {
            // Dispatcher.Invoke runs this block synchronously on the UI thread. Cache writes and
            // property changes therefore happen there, and the awaited task ends only after the
            // block has run.
            System.Windows.Application.Current.Dispatcher.Invoke(() =>
            {
                if (Ret?.nRetCode == 0 && Ret?.retVal is not null)
                {
                    foreach (OTCGetPartyInfoItemViewModel _OTCGetPartyInfo in PartyInfo)
                    {
                        foreach(OTCGetPartyInfoDataItemViewModel _OTCGetPartyInfoData in _OTCGetPartyInfo.Data)
                        {
                            // The key is the user ID and the contract ID joined with no separator,
                            // for example "U1" + "A9" gives "U1A9". A repeated key overwrites the
                            // earlier entry, so the last one wins.
                            OTCServiceUtils._DicPartyInfo[_OTCGetPartyInfo.UserId + _OTCGetPartyInfoData.ContractId] = _OTCGetPartyInfoData;
                        }
                    }

                    //判断是否有权限
                    string AcctType = AccountComprehensiveInfo.CurrentAccount.AcctType;
                    string Account = AccountComprehensiveInfo.CurrentAccount.Account;
                    // This maps "AcctType_Account" (for example "1_123") to a user ID. Permission
                    // is then read from the cache entry keyed by that user ID plus the account
                    // number, so it needs a contract whose ContractId equals the account.
                    string Key = AcctType + "_" + Account;
                    if (WHelper.EQDAcctToUserIdMaps.TryGetValue(Key, out string? value))
                    {
                        if (!string.IsNullOrWhiteSpace(value))
                        {
                            if(OTCServiceUtils._DicPartyInfo.ContainsKey(value + Account))
                            {
                                // Permission requires IsTrade to be true and PdSubClass to be
                                // SwapALL or SwapH. Any other sub-class denies it.
                                IsHasPermission = OTCServiceUtils._DicPartyInfo[value + Account].IsTrade && (OTCServiceUtils._DicPartyInfo[value + Account].PdSubClass == SwapALL || OTCServiceUtils._DicPartyInfo[value + Account].PdSubClass == SwapH);
                                IsQuering = false;
                            }
                            else
                            {
                                IsHasPermission = false;
                                IsQuering = false;
                            }
                        }
                        else
                        {
                            IsHasPermission = false;
                            IsQuering = false;
                        }
                    }
                    else
                    {
                        IsHasPermission = false;
                        IsQuering = false;
                    }
                }
                else
                {
                    IsHasPermission = false;
                    IsQuering = false;
                    // This branch is the failure path, taken when the call returned a non-zero
                    // code or no data. It denies permission and logs the code and message.
                    WHelper.AppendEventLog(Const.LogLevel.Debug, $"Biz {nameof(OTCQuotaFrameViewModel)} OTCGetPartyInfo failed:{Ret.nRetCode}_{Ret.sErrorMsg}");
                }
            });
        });
    }

    /// <summary>
    /// This handler uses the cached party info when it is present and calls the service only on a
    /// cache miss. On a miss, the awaited load sets IsHasPermission before the checks below read
    /// it.
    /// </summary>
    private async void AccountComprehensiveInfo_AccountChanged(object? sender, EventArgs e)
    {
        if (AccountComprehensiveInfo.CurrentAccount != null)
        {


            //判断权限
            string AcctType = AccountComprehensiveInfo.CurrentAccount.AcctType;
            string Account = AccountComprehensiveInfo.CurrentAccount.Account;
            string Key = AcctType + "_" + Account;
            if (WHelper.EQDAcctToUserIdMaps.TryGetValue(Key, out string? value))
            {
                if (!string.IsNullOrWhiteSpace(value))
                {
                    if(!OTCServiceUtils._DicPartyInfo.ContainsKey(value + Account))
                    {
                        await LoadPartyInfoInquiry();
                    }
                    else
                    {
                        // On a cache hit, permission is computed with the same rule as in the load
                        // path, without any network call.
                        IsHasPermission = IsHasPermission = OTCServiceUtils._DicPartyInfo[value + Account].IsTrade && (OTCServiceUtils._DicPartyInfo[value + Account].PdSubClass == SwapALL || OTCServiceUtils._DicPartyInfo[value + Account].PdSubClass == SwapH);
                    }
                }
                else
                {
                    IsHasPermission = false;
                }
            }
            else
            {
                IsHasPermission = false;
            }

            // This runs after any awaited load, so IsHasPermission already reflects the selected
            // account.
            if (IsHasPermission)
            {
                if (this.WhiteListInquiryVm is null)
                {
                    this.WhiteListInquiryVm = new OTCWhiteListSwapOrdViewModel();
                    WhiteListInquiryVm.SubmitSuccessed += (o, _) =>
                    {
                        RiskQuotaStatusInquiryVm?.RefreshCommand.Execute(null);
                    };
                }
                // Unlike OnFirstLoad, this reassigns the account on an existing child, so views
                // that were already created follow the newly selected account.
                this.WhiteListInquiryVm.CurrentAccount = AccountComprehensiveInfo.CurrentAccount;

                if (this.RiskQuotaStatusInquiryVm is null)
                {
                    this.RiskQuotaStatusInquiryVm = new OTCGetRiskQuotaStatusViewModel();
                }
                this.RiskQuotaStatusInquiryVm.CurrentAccount = AccountComprehensiveInfo.CurrentAccount;

                if (this.TradeQuotaInstructVm is null)
                {
                    this.TradeQuotaInstructVm = new OTCTradeQuotaInstructViewModel();
                    TradeQuotaInstructVm.SubmitSuccessed += (o, _) =>
                    {
                        RiskQuotaStatusInquiryVm?.RefreshCommand.Execute(null);
                    };
                }
                this.TradeQuotaInstructVm.CurrentAccount = AccountComprehensiveInfo.CurrentAccount;
            }
        }
        else
        {
            // When no account is selected, permission is cleared. Existing children are left as
            // they are, still holding their previous account.
            IsHasPermission = false;
        }
    }
}
