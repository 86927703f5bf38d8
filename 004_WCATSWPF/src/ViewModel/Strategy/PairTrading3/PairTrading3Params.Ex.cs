/*
 * Holds the editable settings for one leg of a pair-trading order as a bindable view model built
 * on PairTrading3Params. Setting SymbolFull looks up the commodity, derives lot size, tick size,
 * price format and a numeric symbol category, and rebuilds the open/close choices. It may also
 * switch to an account whose type fits that category. Setting AccountType rebuilds the allowed
 * trade sides and both visibility flags. An inner account view model and this object keep their
 * accounts in step through paired AccountChanged handlers. GetTradeSide folds the open/close
 * choice into a futures code, CopyTo uses it when filling another instance, and Check validates
 * the settings.
 */
using WCATSCS.Utils.CSVFile;
using CATSBizManager_CSharp;
using System.Globalization;
using System.Windows.Input;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.DataModel;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Trade;
using static WCATSWPF.Helper.WHelper;
using Localization = System;

namespace WCATSWPF.ViewModel.Strategy.PairTrading3;

[CsvEntry("配对交易")]
public partial class PairTrading3ParamsEx : PairTrading3Params
{
    /// <summary>
    /// Text for the exception Check throws when TradeSide is not one of the entries in
    /// TradeSideList.
    /// </summary>
    internal const string TradeDesc = "买入:1,融资买入:A,买券还券:C";
    #region 交易账户
    /// <summary>
    /// Backing field of Acct; CopyTo reads it directly rather than through the property.
    /// </summary>
    internal string _Acct;
    #endregion 交易账户
    /// <summary>
    /// Backing field of TradeSide; it stays empty until the constructor picks the first entry of
    /// TradeSideList.
    /// </summary>
    internal string _TradeSide = string.Empty;
    private AccountComprehensiveInfoViewModel _AccountComprehensiveInfo;
    /// <summary>
    /// Created once in the constructor as an AlgoAccountComprehensiveInfoViewModel; the private
    /// setter keeps callers from replacing it and losing the AccountChanged subscription.
    /// </summary>
    public AccountComprehensiveInfoViewModel AccountComprehensiveInfo
    {
        get => _AccountComprehensiveInfo;
        private set => UpdateProperty(ref _AccountComprehensiveInfo, value);
    }

    private List<string> _TradeSideList;

    /// <summary>
    /// Trade side codes offered for selection; rebuilt by the AccountType setter and used by Check
    /// to reject a side outside the list.
    /// </summary>
    public List<string> TradeSideList
    {
        get => _TradeSideList;
        set => UpdateProperty(ref _TradeSideList, value);
    }

    /// <summary>
    /// These backing fields are public, so assigning them directly skips the change notification
    /// that the HedgeFlags and OpenCloseNames setters raise.
    /// </summary>
    public IEnumerable<string> _HedgeFlags;
    public IEnumerable<string> _OpenCloseNames;

    public IEnumerable<string> HedgeFlags
    {
        get => _HedgeFlags;
        set
        {
            if (_HedgeFlags != value)
            {
                _HedgeFlags = value;
                OnPropertyChanged(nameof(HedgeFlags));
            }
        }
    }

    /// <summary>
    /// Selected open/close resource key; GetTradeSide turns it into a futures code only when
    /// NeedOpenClose holds.
    /// </summary>
    public string CheckedOpenCloseName
    {
        get => _CheckedOpenCloseName;
        set
        {
            if (_CheckedOpenCloseName != value)
            {
                _CheckedOpenCloseName = value;
                OnPropertyChanged(nameof(CheckedOpenCloseName));
            }
        }
    }

    /// <summary>
    /// 投机套保方向
    /// </summary>
    public string CheckedHedgeFlag
    {
        get => _CheckedHedgeFlag;
        set
        {
            if (_CheckedHedgeFlag != value)
            {
                _CheckedHedgeFlag = value;
                OnPropertyChanged(nameof(CheckedHedgeFlag));
            }
        }
    }

    /// <summary>
    /// The open/close choices are resource keys, and GetFutureTradeSideWidthOpenClose compares them
    /// by string value.
    /// </summary>
    public static string _OpenCloseName_Auto => "Res_Automate";

    public static string _OpenCloseName_New => "Res_OpenPosition";

    public static string _OpenCloseName_Close => "Res_ClosePosition";

    public static string _OpenCloseName_CloseToday => "Res_Today";

    public static string _OpenCloseName_CloseYesterday => "Res_PingYesterday";

    public static string _OpenCloseName_CoveredNew => "Res_SellCoverCallToOpenPosition";

    public static string _OpenCloseName_CoveredClose => "Res_BuyCoverCallToClosePosition";

    public IEnumerable<string> OpenCloseNames
    {
        get => _OpenCloseNames;
        set
        {
            if (_OpenCloseNames != value)
            {
                _OpenCloseNames = value;
                OnPropertyChanged(nameof(OpenCloseNames));
            }
        }
    }

    private string _UnitText = string.Empty;

    public string UnitText
    {
        get => _UnitText;
        set
        {
            if (_UnitText != value)
            {
                _UnitText = value;
                OnPropertyChanged(nameof(UnitText));
            }
        }
    }

    private bool _IsLongTrade;

    /// <summary>
    /// Fixed by the constructor; it decides the default single-side list and, for credit accounts,
    /// whether buy or sell codes are kept.
    /// </summary>
    public bool IsLongTrade
    {
        get => _IsLongTrade;
        set => UpdateProperty(ref _IsLongTrade, value);
    }

    private string mAccountType = string.Empty;

    private string mSymbolFull = string.Empty;

    private string _CheckedOpenCloseName = string.Empty;

    private string _CheckedHedgeFlag = string.Empty;

    /// <summary>
    /// The account view model is created and both handlers are wired before SetAccount runs. This
    /// way the first account change already flows back into AccountComprehensiveInfo. Hedge flag
    /// defaults to "1" and open/close to the New key.
    /// </summary>
    public PairTrading3ParamsEx(bool isLongTrade)
    {
        IsLongTrade = isLongTrade;
        if (IsLongTrade)
        {
            TradeSideList = new List<string> { "1" };
        }
        else
        {
            TradeSideList = new List<string> { "2" };
        }
        // Picks the only entry, so TradeSide starts as "1" for a long leg and "2" for a short one.
        TradeSide = TradeSideList.ToList()[0];

        HedgeFlags = new List<string> { "1", "2", "3" };
        CheckedHedgeFlag = HedgeFlags.ToList()[0];
        CheckedOpenCloseName = _OpenCloseName_New;

        AccountComprehensiveInfo = new AlgoAccountComprehensiveInfoViewModel();
        // Each handler copies one side's account to the other. SetAccount raises AccountChanged
        // only when a value differs, so the exchange stops once both agree.
        AccountComprehensiveInfo.AccountChanged += AccountComprehensiveInfo_AccountChanged;
        AccountChanged += PairTrading3ParamsEx_AccountChanged;
        // Falls back to empty strings when the view model has no current account, which leaves
        // AccountType empty and skips the trade-side rebuild.
        SetAccount(AccountComprehensiveInfo.CurrentAccount?.AcctType ?? string.Empty, AccountComprehensiveInfo.CurrentAccount?.Account ?? string.Empty);
    }

    /// <summary>
    /// Runs after SetAccount raises AccountChanged and pushes this object's account into the
    /// account view model.
    /// </summary>
    private void PairTrading3ParamsEx_AccountChanged(object? sender, EventArgs e)
    {
        if (AccountComprehensiveInfo != null)
        {
            AccountComprehensiveInfo.SetAccount(Acct, AccountType);
        }
    }

    /// <summary>
    /// Restricts the account list to valid accounts of the stock, credit, future, option, EQD or
    /// YLGESS types.
    /// </summary>
    private class AlgoAccountComprehensiveInfoViewModel : AccountComprehensiveInfoViewModel
    {
        protected override bool AccountFilter(ModelAccount account)
        {
            var acctType = account.AcctType;
            return account.IsAccountValide && (acctType.IsStockAcct()
                || acctType.IsCreditAcct()
                || acctType.IsFutureAcct()
                || acctType.IsOptionAcct()
                || acctType.IsEQDAcct()
                || acctType.IsYLGESSAcct());
        }
    }

    /// <summary>
    /// Recomputed from NeedHedgeFlag whenever AccountType or SymbolType changes; it is not set
    /// anywhere else in this code.
    /// </summary>
    private bool _IsNeedHedgeFlag;

    public bool IsNeedHedgeFlag
    {
        get => _IsNeedHedgeFlag;
        set
        {
            if (_IsNeedHedgeFlag != value)
            {
                _IsNeedHedgeFlag = value;
                OnPropertyChanged(nameof(IsNeedHedgeFlag));
            }
        }
    }

    private bool _IsNeedOpenClose;

    public bool IsNeedOpenClose
    {
        get => _IsNeedOpenClose;
        set
        {
            if (_IsNeedOpenClose != value)
            {
                _IsNeedOpenClose = value;
                OnPropertyChanged(nameof(IsNeedOpenClose));
            }
        }
    }

    #region 交易账户

    /// <summary>
    /// 最小交易标准
    /// </summary>
    private double lotSize = 100;

    /// <summary>
    /// Default 100, reset to 100 by OnSymbolChanged when no commodity is found for the symbol.
    /// </summary>
    public double LotSize
    {
        get => lotSize;
        set => UpdateProperty(ref lotSize, value);
    }

    /// <summary>
    /// 价格单位
    /// </summary>
    private double _TickSize = 0.01;

    public double TickSize
    {
        get => _TickSize;
        set => UpdateProperty(ref _TickSize, value);
    }

    /// <summary>
    /// 价格精度
    /// </summary>
    private string _priceFormat = "f2";

    /// <summary>
    /// Format string for prices, built as "f" plus the commodity's precision, for example "f3" for
    /// three decimals.
    /// </summary>
    public string PriceFormat
    {
        get => _priceFormat;
        set => UpdateProperty(ref _priceFormat, value);
    }

    /// <summary>
    /// 1:大A；2:国内期货；3:港股；4:期权;5:海外期货
    /// </summary>
    private int _SymbolType;

    /// <summary>
    /// Acts only on a real change. A credit account gets A, C, 1 for a long leg, filtered to the
    /// codes IsBuyTradeSide accepts, or 2, B, D for a short leg, filtered to the rest. EQD gets 1,
    /// 2, E30, E40. Future gets 1 and 2. Any other type gets the single side for the leg's
    /// direction.
    /// </summary>
    [CsvEntry(exchangeName: "账户类型")]
    public string AccountType
    {
        get => mAccountType;
        set
        {
            if (mAccountType != value)
            {
                mAccountType = value;
                OnPropertyChanged(nameof(AccountType));

                #region 处理交易方向
                if (!string.IsNullOrEmpty(mAccountType))
                {
                    // Captured before TradeSideList is replaced so the earlier choice can be
                    // reselected in the new list.
                    var tradeSide = TradeSide;
                    if (mAccountType.IsCreditAcct())
                    {
                        if (IsLongTrade)
                        {
                            TradeSideList = new List<string> { "A", "C", "1" };
                            TradeSideList.RemoveAll(x => !WHelper.IsBuyTradeSide(x));
                        }
                        else
                        {
                            TradeSideList = new List<string> { "2", "B", "D" };
                            TradeSideList.RemoveAll(x => WHelper.IsBuyTradeSide(x));
                        }
                    }
                    else if (mAccountType.IsEQDAcct())
                        TradeSideList = new List<string>() { "1", "2", "E30", "E40" }; //港股通
                    else if (mAccountType.IsFutureAcct())
                        TradeSideList = new List<string>() { "1", "2" };
                    else if (IsLongTrade)
                        TradeSideList = new List<string> { "1" };
                    else TradeSideList = new List<string> { "2" };
                    // Only moves the current item of the list's default collection view; TradeSide
                    // itself is not assigned here.
                    if (!string.IsNullOrEmpty(tradeSide) && TradeSideList.Contains(tradeSide))
                        System.Windows.Data.CollectionViewSource.GetDefaultView(TradeSideList).MoveCurrentTo(tradeSide);
                }
                #endregion

                //是否需要显示投保开平
                IsNeedHedgeFlag = NeedHedgeFlag();
                // Both flags depend on AccountType and SymbolType together, so the setters of both
                // recompute them.
                IsNeedOpenClose = NeedOpenClose();
            }
        }
    }

    /// <summary>
    /// 1:大A；2:国内期货；3:港股；4:期权;5:海外期货
    /// </summary>
    public int SymbolType
    {
        get => _SymbolType;
        // Acts only on a real change; the same flags as in AccountType are then recomputed with
        // the new category.
        set
        {
            if (_SymbolType != value)
            {
                _SymbolType = value;
                OnPropertyChanged(nameof(SymbolType));

                //是否需要显示投保开平
                IsNeedHedgeFlag = NeedHedgeFlag();
                IsNeedOpenClose = NeedOpenClose();
            }
        }
    }

    /// <summary>
    /// 期货期权
    /// </summary>
    /// <returns></returns>
    private bool NeedOpenClose()
    {
        // True only for category 2 or 4 on a non-EQD account. For example, a domestic future gives
        // true, while an HK stock with category 3 gives false.
        return !AccountType.IsEQDAcct() && (SymbolType == 2 || SymbolType == 4);
    }

    /// <summary>
    /// 国内期货
    /// </summary>
    /// <returns></returns>
    public bool NeedHedgeFlag()
    {
        // True only for category 2 when the account is neither EQD nor YLGESS, so options never
        // show the hedge flag.
        return !AccountType.IsEQDAcct() && SymbolType == 2 && (!AccountType.IsYLGESSAcct());
    }

    private bool _IsManipulationEnable = true;

    /// <summary>
    ///  用户操作是否可用
    /// </summary>
    public bool IsManipulationEnable
    {
        get => _IsManipulationEnable;
        set
        {
            if (_IsManipulationEnable != value)
            {
                _IsManipulationEnable = value;
                OnPropertyChanged(nameof(IsManipulationEnable));
            }
        }
    }

    [CsvEntry(exchangeName: "交易账户")]
    public string Acct
    {
        get => _Acct;
        set => UpdateProperty(ref _Acct, value);
    }

    /// <summary>
    /// There is no equality check, so assigning the same symbol again still raises notifications
    /// and reruns OnSymbolChanged. InvalidateRequerySuggested comes last so WPF re-evaluates
    /// command CanExecute with the updated state.
    /// </summary>
    [CsvEntry(exchangeName: "证券代码")]
    public string SymbolFull
    {
        get => mSymbolFull;
        set
        {
            var oldSymbol = mSymbolFull;
            mSymbolFull = value;
            OnPropertyChanged(nameof(SymbolFull));

            SymbolChanged?.Invoke(this, new EventArgs());

            #region 证券代码变动导致的变动
            OnSymbolChanged(oldSymbol);
            #endregion
            CommandManager.InvalidateRequerySuggested();
        }
    }

    /// <summary>
    /// 证券状态：
    /// 1-买入
    /// 2-卖出
    /// A-融资买入
    /// B-融资卖出
    /// C-买券还券
    /// D-卖券还款
    /// E-互联互通
    /// </summary>
    public string TradeSide
    {
        get => _TradeSide;
        set => UpdateProperty(ref _TradeSide, value);
    }
    /// <summary>
    /// A public delegate field rather than an event. It is raised before OnSymbolChanged, so
    /// handlers still see the old SymbolType, LotSize and TickSize.
    /// </summary>
    public EventHandler SymbolChanged;

    #region 帐号信息
    public event EventHandler? AccountChanged;

    /// <summary>
    /// AccountType is assigned before Acct, so trade sides and flags are rebuilt before the account
    /// number changes. AccountChanged fires only when either value differs.
    /// </summary>
    public void SetAccount(string acctType, string acct)
    {
        if (AccountType != acctType || Acct != acct)
        {
            AccountType = acctType;
            Acct = acct;
            AccountChanged?.Invoke(this, new EventArgs());
        }
    }

    #endregion


    /// <summary>
    /// 期货交易需要传入开平信息
    /// </summary>
    /// <returns></returns>
    public string GetTradeSide()
    {
        // For category 2 or 4 the side becomes a futures code. For example, a buy side with the
        // New key gives "FA", and a sell side with Close gives "FD". Otherwise TradeSide is
        // returned unchanged.
        if (NeedOpenClose())
        {
            return GetFutureTradeSideWidthOpenClose(WHelper.IsBuyTradeSide(TradeSide), CheckedOpenCloseName);
        }
        return TradeSide;

    }

    /// <summary>
    /// Maps a buy flag and open/close key to a code. CoveredNew has only a sell code and
    /// CoveredClose only a buy code; the other direction, and any unknown key, give an empty
    /// string.
    /// </summary>
    public static string GetFutureTradeSideWidthOpenClose(bool isBuy, string openCloseName)
    {
        if (openCloseName == _OpenCloseName_Auto)
        {
            if (isBuy)
                return "FO";
            return "FP";
        }
        else if (openCloseName == _OpenCloseName_New)
        {
            if (isBuy)
                return "FA";
            return "FB";
        }
        else if (openCloseName == _OpenCloseName_Close)
        {
            if (isBuy)
                return "FC";
            return "FD";
        }
        else if (openCloseName == _OpenCloseName_CloseToday)
        {
            if (isBuy)
                return "FG";
            return "FH";
        }
        else if (openCloseName == _OpenCloseName_CloseYesterday)
        {
            if (isBuy)
                return "FI";
            return "FJ";
        }
        else if (openCloseName == _OpenCloseName_CoveredNew)
        {
            if (isBuy)
                return string.Empty;
            return "OA";
        }
        else if (openCloseName == _OpenCloseName_CoveredClose)
        {
            if (isBuy)
                return "OB";
            return string.Empty;
        }
        return string.Empty;
    }

    /// <summary>
    /// Derives symbol attributes from the commodity, refreshes the open/close lists when the
    /// category changes, and switches account if the current type cannot trade the new category. It
    /// then updates the unit text and tells the account view model the symbol.
    /// </summary>
    private void OnSymbolChanged(string oldSymbol)
    {
        #region 切换Symbol后处理
        var symbolTypeOld = SymbolType; ;
        // Skips the market data lookup for an empty symbol, which falls through to the
        // unknown-symbol defaults.
        var com = string.IsNullOrEmpty(SymbolFull) ? null : CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(SymbolFull);
        if (com != null)
        {
            LotSize = com.m_dblLotSize;
            TickSize = com.m_dblTickSize;
            PriceFormat = "f" + com.GetPricePrecision().ToString();

            if (WHelper.IsFutureSymbol(SymbolFull))
            {
                // Domestic futures are category 2; the open/close list is rebuilt only when the
                // category actually changes, keeping the earlier choice current if it is still
                // offered.
                if (!IsOverseaFutureSymbol(SymbolFull))//国内期货
                {
                    SymbolType = 2;

                    //期货开平刷新
                    if (symbolTypeOld != SymbolType)
                    {
                        var openCloseName = CheckedOpenCloseName;
                        SetOpenClose();
                        if (OpenCloseNames.Contains(openCloseName))
                        {
                            System.Windows.Data.CollectionViewSource.GetDefaultView(OpenCloseNames).MoveCurrentTo(openCloseName);
                        }
                    }
                }
                else
                {
                    // Overseas futures are category 5, except the SGE02 exchange, which is treated
                    // as category 2 with only New and Close offered.
                    SymbolType = 5;
                    // SGE02 特殊处理，只支持开仓和平仓
                    if (com.m_strExchange == "SGE02")
                    {
                        SymbolType = 2;

                        //开平刷新
                        if (symbolTypeOld != SymbolType)
                        {
                            var openCloseName = CheckedOpenCloseName;
                            OpenCloseNames = new List<string>() { _OpenCloseName_New, _OpenCloseName_Close };
                            if (OpenCloseNames.Contains(openCloseName))
                            {
                                System.Windows.Data.CollectionViewSource.GetDefaultView(OpenCloseNames).MoveCurrentTo(openCloseName);
                            }
                        }
                    }                   
                }
                
            }
            else if (WHelper.IsGGTSymbol(SymbolFull))
            {
                SymbolType = 3;
            }
            else if (IsOptionSymbol(SymbolFull))
            {
                // Options are category 4. The lists are rebuilt on a category change or a call/put
                // switch. A buy call offers New, Close and CoveredClose; a sell call offers New,
                // Close and CoveredNew; a put offers only New and Close.
                SymbolType = 4;

                //期权开平刷新
                if (symbolTypeOld != SymbolType || IsOptionPutCallSwitch(oldSymbol, SymbolFull))
                {
                    var openCloseName = CheckedOpenCloseName;
                    if (IsCallOptionSymbol(SymbolFull))
                    {
                        if (WHelper.IsBuyTradeSide(TradeSide))
                        {
                            OpenCloseNames = new List<string>() { _OpenCloseName_New, _OpenCloseName_Close, _OpenCloseName_CoveredClose };
                        }
                        else
                        {
                            OpenCloseNames = new List<string>() { _OpenCloseName_New, _OpenCloseName_Close, _OpenCloseName_CoveredNew };
                        }
                    }
                    else
                    {
                        OpenCloseNames = new List<string>() { _OpenCloseName_New, _OpenCloseName_Close };
                    }
                    if (OpenCloseNames.Contains(openCloseName))
                    {
                        System.Windows.Data.CollectionViewSource.GetDefaultView(OpenCloseNames).MoveCurrentTo(openCloseName);
                    }
                }
            }
            else
            {
                SymbolType = 1;
            }
        }
        else
        {
            // No commodity found: category 0 with default lot and tick sizes; PriceFormat keeps
            // its previous value.
            SymbolType = 0;
            LotSize = 100;
            TickSize = 0.01;
        }

        //如果当前账户类型跟证券类型不匹配，需要切换账户
        if (!AccountType.IsEQDAcct() && !AccountType.IsYLGESSAcct())
        {
            if (SymbolType is 1 or 2 or 3 or 4)
            {
                if (!MapAcctTypeToSymbolType(AccountType).Contains(SymbolType))
                {
                    var acctList = AccountComprehensiveInfo.GetAccountList();
                    if (acctList != null && acctList.Count > 0)
                    {
                        var acct = acctList.FirstOrDefault(x => MapAcctTypeToSymbolType(x.AcctType).Contains(_SymbolType));
                        if (acct != null)
                        {
                            AccountComprehensiveInfo.SetAccount(acct.Account, acct.AcctType);
                        }
                    }
                }
            }
        }
        #endregion

        //单位显示控制
        UnitTextChanged();

        //交易账户控件处理
        AccountComprehensiveInfo.CurrentSymbol = SymbolFull;
    }

    /// <summary>
    /// Only domestic futures get open/close choices. GW accounts are offered New, Close and
    /// CloseToday, and other accounts also get Auto. The current item is not moved here.
    /// </summary>
    private void SetOpenClose()
    {
        //非期货代码, 或者海外期货，不设置开平
        if (!WHelper.IsFutureSymbol(SymbolFull))
        {
            return;
        }
        if (IsOverseaFutureSymbol(SymbolFull))
        {
            return;
        }
        if (AccountType.IsGWAcct())
        {
            OpenCloseNames = new List<string>() { _OpenCloseName_New, _OpenCloseName_Close, _OpenCloseName_CloseToday };
        }
        else
        {
            OpenCloseNames = new List<string>() { _OpenCloseName_New, _OpenCloseName_Close, _OpenCloseName_CloseToday, _OpenCloseName_Auto };
        }
    }

    /// <summary>
    /// Updates UnitText only for a non-English UI with both symbol and account type set; otherwise
    /// the previous text stays.
    /// </summary>
    private void UnitTextChanged()
    {
        if (!LocalizationHelper.Singleton.IsEn && !SymbolFull.IsNullOrEmptyOrWhiteSpace() && !AccountType.IsNullOrEmptyOrWhiteSpace())
        {
            UnitText = "(" + WHelper.GetQtyUnitText(SymbolFull, AccountType) + ")";
        }
    }

    /// <summary>
    /// Lists the symbol categories an account type can trade, checked in this order. GGT gives {3},
    /// A5 gives {1, 3}, stock or credit gives {1}, domestic future gives {2}, overseas future gives
    /// {5}, and option gives {4}. Empty or unmatched types give {0}, which no real category
    /// matches.
    /// </summary>
    private List<int> MapAcctTypeToSymbolType(string acctType)
    {
        if (string.IsNullOrEmpty(acctType))
        {
            return new List<int> { 0 };
        }
        else if (acctType.IsGGTAcct())
        {
            return new List<int> { 3 };
        }
        else if (acctType.IsA5Acct())
        {
            return new List<int> { 1, 3 };
        }
        else if (acctType.IsStockAcct() || acctType.IsCreditAcct())
        {
            return new List<int> { 1 };
        }
        else if (acctType.IsFutureAcct())
        {
            if (!WHelper.IsOverseaFutureAcct(acctType))
                return new List<int> { 2 };
            else
                return new List<int> { 5 };
        }
        else if (acctType.IsOptionAcct())
        {
            return new List<int> { 4 };
        }
        return new List<int> { 0 };
    }

    /// <summary>
    /// True only when both symbols are options and one is a call while the other is a put.
    /// </summary>
    private bool IsOptionPutCallSwitch(string symbol1, string symbol2)
    {
        if (IsOptionSymbol(symbol1) && IsOptionSymbol(symbol2))
        {
            if (IsCallOptionSymbol(symbol1) != IsCallOptionSymbol(symbol2))
                return true;
        }
        return false;
    }

    /// <summary>
    /// Copies the view model's current account here, then rebuilds the futures open/close list for
    /// the new account type.
    /// </summary>
    private void AccountComprehensiveInfo_AccountChanged(object? sender, EventArgs e)
    {
        SetAccount(AccountComprehensiveInfo.CurrentAccount?.AcctType ?? string.Empty, AccountComprehensiveInfo.CurrentAccount?.Account ?? string.Empty);
        SetOpenClose();
    }

    #endregion

    private int _TargetQty;

    /// <summary>
    /// A non-zero quantity switches the order to quantity mode; assigning zero leaves the mode
    /// unchanged.
    /// </summary>
    public int TargetQty
    {
        get => _TargetQty;
        set
        {
            if (_TargetQty != value)
            {
                _TargetQty = value;
                if (value != 0)
                {
                    IsCurrentTargetAmt = false;
                }
                OnPropertyChanged(nameof(TargetQty));
            }
        }
    }

    private double _TargetAmt;

    /// <summary>
    /// A non-zero amount switches the order to amount mode; assigning zero leaves the mode
    /// unchanged.
    /// </summary>
    public double TargetAmt
    {
        get => _TargetAmt;
        set
        {
            if (_TargetAmt != value)
            {
                _TargetAmt = value;
                if (value != 0)
                {
                    IsCurrentTargetAmt = true;
                }
                OnPropertyChanged(nameof(TargetAmt));
            }
        }
    }

    private bool IsHKSymbol(string symbol)
    {
        return WHelper.IsGGSymbol(symbol) || WHelper.IsGGTSymbol(symbol);
    }

    /// <summary>
    /// The account is set before the symbol, so the target's OnSymbolChanged checks the symbol
    /// against the copied account type. TradeSide receives GetTradeSide's result, which may be a
    /// futures code such as "FA". Only the active target, amount or quantity, is copied.
    /// </summary>
    public void CopyTo(PairTrading3ParamsEx param)
    {
        if (param == null) return;

        param.PairId = PairId;
        param.SetAccount(AccountType, _Acct);
        param.SymbolFull = SymbolFull;
        param.TradeSide = GetTradeSide();
        param.CheckedHedgeFlag = CheckedHedgeFlag;
        param.CheckedOpenCloseName = CheckedOpenCloseName;

        param.IsCurrentTargetAmt = IsCurrentTargetAmt;
        if (IsCurrentTargetAmt)
        {
            param.TargetAmt = TargetAmt;
        }
        else
        {
            param.TargetQty = TargetQty;
        }

        param.LimitPrice = LimitPrice;
        param.ParticipateRate = ParticipateRate;
        param.SellFirst = SellFirst;

        param.Relative = Relative;
        param.Ratio = Ratio;
        param.Offset = Offset;
        param.RefPrice = RefPrice;
        param.Mode = Mode;
        param.AlgoType = AlgoType;
        param.Exposure = Exposure;
        param.StartTime = StartTime;
        param.EndTime = EndTime;
        // Start and end times are reduced to HHmmss and reformatted. For example, 09:30:00 becomes
        // "093000" and then "09:30:00".
        param.AlgoStartTime = FormatIntegerTime(StartTime.ToString("HHmmss"));
        param.AlgoEndTime = FormatIntegerTime(EndTime.ToString("HHmmss"));
    }

    private string _AlgoStartTime;

    public string AlgoStartTime
    {
        get => _AlgoStartTime;
        set => UpdateProperty(ref _AlgoStartTime, value);
    }

    private string _AlgoEndTime;

    public string AlgoEndTime
    {
        get => _AlgoEndTime;
        set => UpdateProperty(ref _AlgoEndTime, value);
    }

    /// <summary>
    /// Up to four digits are padded and read as HHmm, so "930" becomes "0930" and then "09:30". Up
    /// to six digits are read as HHmmss. Longer or unparsable input is returned as given, and empty
    /// input returns empty.
    /// </summary>
    private string FormatIntegerTime(string time)
    {
        if (string.IsNullOrEmpty(time))
            return string.Empty;
        try
        {
            if (time?.Length <= 4)
            {
                var formatTime = DateTime.ParseExact(time.PadLeft(4, '0'), "HHmm", CultureInfo.InvariantCulture);
                return formatTime.ToString("HH:mm");
            }
            else if (time?.Length <= 6)
            {
                var formatTime = DateTime.ParseExact(time.PadLeft(6, '0'), "HHmmss", CultureInfo.InvariantCulture);
                return formatTime.ToString("HH:mm:ss");
            }
        }
        catch (FormatException)
        {

        }
        return time!;
    }

    private bool _IsCurrentTargetAmt;
    public bool IsCurrentTargetAmt
    {
        get => _IsCurrentTargetAmt;
        set => UpdateProperty(ref _IsCurrentTargetAmt, value);
    }

    private ICommand _SwitchTargetTypeCommand;
    public ICommand SwitchTargetTypeCommand
    {
        get
        {
            // Created lazily on first access and reused; each execution flips between amount and
            // quantity mode.
            _SwitchTargetTypeCommand ??= new RelayCommand(param =>
            {
                IsCurrentTargetAmt = !IsCurrentTargetAmt;
            });
            return _SwitchTargetTypeCommand;
        }
    }

    /// <summary>
    /// Validates in this order: account, non-empty side, side in TradeSideList, start time, end
    /// time, AlgoType, and minimum lot for TargetQty. It stops at the first failure, throwing when
    /// isThrow is true and otherwise returning false.
    /// </summary>
    public bool Check(bool isThrow)
    {
        if (!CATSAccountInfoAdapter.IsAccountValide(Acct, AccountType))
        {
            if (isThrow)
            {
                throw new Exception(Localization.ResourcesHelper.GetResource("Res_PleaseSelectLongTradingAccount"));
            }
            return false;
        }
        var tradeSide = TradeSide;
        if (string.IsNullOrEmpty(tradeSide))
        {
            if (isThrow)
            {
                throw new Exception(Localization.ResourcesHelper.GetResource("Res_PleaseSelectTheDirectionOfMultiEntrustment"));
            }
            return false;
        }
        if (!TradeSideList.Contains(tradeSide))
        {
            if (isThrow)
                throw new Exception("买入方向" + tradeSide + "取值范围:" + TradeDesc);
            return false;
        }
        if (StartTime == DateTime.MinValue)
        {
            if (isThrow)
            {
                throw new Exception(Localization.ResourcesHelper.GetResource("Res_PleaseEnterTheStartTime"));
            }
            return false;
        }
        if (EndTime == DateTime.MinValue)
        {
            if (isThrow)
            {
                throw new Exception(Localization.ResourcesHelper.GetResource("Res_PleaseEnterTheEndTime"));
            }
            return false;
        }
        // AlgoType and lot checks receive isThrow themselves, so they throw or return false on
        // their own.
        if (!AlgoType.IsEnum<AlgoType>(isThrow))
        {
            return false;
        }
        if (!Helpers.CheckMinLotSize(SymbolFull, TargetQty, "目标量", isThrow))
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Runs Check without throwing, so binding to it reports validity as a plain boolean.
    /// </summary>
    public bool IsValide => Check(false);
}
