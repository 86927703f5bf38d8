/*
 * Holds a credit account's fund figures as bindable double properties for display, with one
 * backing field per figure. The first group of setters compares the new value with the field and
 * calls OnPropertyChanged with the property's name only when the two differ. From RZCompactBalance
 * on, the setters instead pass the field by reference to UpdateProperty. Nothing in the class
 * computes one figure from another, so derived amounts such as the guarantee asset or the
 * withdrawable cash are stored exactly as they are set. Reset zeroes the amounts and sets three
 * ratios to NaN, and the constructor runs it, so a new instance starts from the values Reset
 * produces.
 */
namespace WCATSWPF.ViewModel.Mine;

/// <summary>
/// 信用账户资金详情
/// </summary>
public class AccountCreditFundViewModel : FundBaseViewModel
{
    /// <summary>
    /// 现金资产 (现金的数值)
    /// </summary>
    private double _CashAsset;
    /// <summary>
    /// The comparison is exact double equality. Setting 0 and then 0 again raises nothing, while
    /// going from 0 to 100.5 stores 100.5 and notifies "CashAsset". Since -0.0 equals 0.0,
    /// switching between those two is not reported either.
    /// </summary>
    public double CashAsset
    {
        get => _CashAsset;
        set
        {
            if (_CashAsset != value)
            {
                _CashAsset = value;
                OnPropertyChanged("CashAsset");
            }
        }
    }
    /// <summary>
    /// 证券市值 (持有仓位股票的市值)
    /// </summary>
    private double _MarketValue;
    public double MarketValue
    {
        get => _MarketValue;
        set
        {
            if (_MarketValue != value)
            {
                _MarketValue = value;
                OnPropertyChanged("MarketValue");
            }
        }
    }
    /// <summary>
    /// 担保资产 (等于证券市值与现金资产之和)
    /// </summary>
    private double _GaranteeAsset;
    /// <summary>
    /// By the summary's rule, cash 1000 and market value 4000 make 5000, but the setter neither
    /// computes nor checks that sum. Later changes to CashAsset or MarketValue leave this value as
    /// it was.
    /// </summary>
    public double GaranteeAsset
    {
        get => _GaranteeAsset;
        set
        {
            if (_GaranteeAsset != value)
            {
                _GaranteeAsset = value;
                OnPropertyChanged("GaranteeAsset");
            }
        }
    }
    /// <summary>
    /// 总负债 (融资，融券，以及各种费用)
    /// </summary>
    private double _Debt;
    /// <summary>
    /// A single stored total. The RZ, RQ and other balance, fee and interest properties below are
    /// not summed into it anywhere in this class.
    /// </summary>
    public double Debt
    {
        get => _Debt;
        set
        {
            if (_Debt != value)
            {
                _Debt = value;
                OnPropertyChanged("Debt");
            }
        }
    }
    /// <summary>
    /// 维持担保比例
    /// </summary>
    private double _GarenteeRatio;
    /// <summary>
    /// The string passed to OnPropertyChanged is the property name as declared, GarenteeRatio.
    /// Renaming the property without also changing the string would send a name that no longer
    /// matches it. The value is stored as received, with no range check.
    /// </summary>
    public double GarenteeRatio
    {
        get => _GarenteeRatio;
        set
        {
            if (_GarenteeRatio != value)
            {
                _GarenteeRatio = value;
                OnPropertyChanged("GarenteeRatio");
            }
        }
    }
    /// <summary>
    /// 可提取 (现金可用 - 充值划拨总金额)<br/>
    /// 当现金可用计算过后大于0 且 小于 充值划拨总金额 时，可提取为 0 ；
    /// 当现金可用计算过后小于0 时 可提取为 0 ； <br/>
    /// 当现金可用计算过后大于0 且 大于等于 充值划拨总金额 时，可提取为 现金可用 - 充值划拨总金额；
    /// </summary>
    private double _Fetchable;
    /// <summary>
    /// Traced through the rule above: available cash 500 with 200 transferred in gives 500 - 200 =
    /// 300; available cash 150 with the same 200 gives 0; available cash -50 gives 0. The setter
    /// applies none of this and keeps whatever value it is handed.
    /// </summary>
    public double Fetchable
    {
        get => _Fetchable;
        set
        {
            if (_Fetchable != value)
            {
                _Fetchable = value;
                OnPropertyChanged("Fetchable");
            }
        }
    }
    /// <summary>
    /// 可用保证金
    /// </summary>
    private double _EnabledMargin;
    public double EnabledMargin
    {
        get => _EnabledMargin;
        set
        {
            if (_EnabledMargin != value)
            {
                _EnabledMargin = value;
                OnPropertyChanged("EnabledMargin");
            }
        }
    }
    /// <summary>
    /// 已用保证金
    /// </summary>
    private double _UsedMargin;
    public double UsedMargin
    {
        get => _UsedMargin;
        set
        {
            if (_UsedMargin != value)
            {
                _UsedMargin = value;
                OnPropertyChanged("UsedMargin");
            }
        }
    }

    /// <summary>
    /// 买入垫款可用金额
    /// </summary>
    private double _MDBPKYZJ;
    public double MDBPKYZJ
    {
        get => _MDBPKYZJ;
        set
        {
            if (_MDBPKYZJ != value)
            {
                _MDBPKYZJ = value;
                OnPropertyChanged("MDBPKYZJ");
            }

        }
    }

    /// <summary>
    /// 卖出本日可用金额
    /// </summary>
    private double _MRZBDKYZJ;
    public double MRZBDKYZJ
    {
        get => _MRZBDKYZJ;
        set
        {
            if (_MRZBDKYZJ != value)
            {
                _MRZBDKYZJ = value;
                OnPropertyChanged("MRZBDKYZJ");
            }

        }
    }

    /// <summary>
    ///  待收收益
    /// </summary>
    private double _IncomeBalance;
    public double IncomeBalance
    {
        get => _IncomeBalance;
        set
        {
            if (_IncomeBalance != value)
            {
                _IncomeBalance = value;
                OnPropertyChanged("IncomeBalance");
            }
        }
    }

    /// <summary>
    /// 融资欠款
    /// </summary>
    private double _RZCompactBalance;

    /// <summary>
    /// From here on, the setters pass the backing field by reference, together with the new value,
    /// to UpdateProperty. No property name is written out at these call sites, unlike the
    /// hand-written setters above.
    /// </summary>
    public double RZCompactBalance
    {
        get => _RZCompactBalance;
        set => UpdateProperty(ref _RZCompactBalance, value);

    }

    /// <summary>
    /// 融资费用
    /// </summary>
    private double _RZCompactFare;
    public double RZCompactFare
    {
        get => _RZCompactFare;
        set => UpdateProperty(ref _RZCompactFare, value);
    }

    /// <summary>
    /// 融资应还利息
    /// </summary>
    private double _RZCompactInterest;

    public double RZCompactInterest
    {
        get => _RZCompactInterest;
        set => UpdateProperty(ref _RZCompactInterest, value);
    }

    /// <summary>
    /// 融券负债
    /// </summary>
    private double _RQCompactBalance;

    public double RQCompactBalance
    {
        get => _RQCompactBalance;
        set => UpdateProperty(ref _RQCompactBalance, value);
    }

    /// <summary>
    /// 融券费用
    /// </summary>
    private double _RQCompactFare;

    public double RQCompactFare
    {
        get => _RQCompactFare;
        set => UpdateProperty(ref _RQCompactFare, value);
    }

    /// <summary>
    /// 融券应还利息
    /// </summary>
    private double _RQCompactInterest;

    public double RQCompactInterest
    {
        get => _RQCompactInterest;
        set => UpdateProperty(ref _RQCompactInterest, value);
    }

    /// <summary>
    /// 总资产
    /// </summary>
    private double _TotalAsset;

    /// <summary>
    /// TotalAsset and NetAsset are separate stored values. Nothing in this class derives NetAsset
    /// from TotalAsset and Debt, so each one is set on its own.
    /// </summary>
    public double TotalAsset
    {
        get => _TotalAsset;
        set => UpdateProperty(ref _TotalAsset, value);
    }

    /// <summary>
    /// 净资产
    /// </summary>
    private double _NetAsset;

    public double NetAsset
    {
        get => _NetAsset;
        set => UpdateProperty(ref _NetAsset, value);
    }

    /// <summary>
    /// 待偿还余额
    /// </summary>
    private double _Slo_Surplus_Balance;

    public double Slo_Surplus_Balance
    {
        get => _Slo_Surplus_Balance;
        set => UpdateProperty(ref _Slo_Surplus_Balance, value);
    }
    /// <summary>
    /// 融资限额
    /// </summary>
    private double _RZMaxQuota;

    public double RZMaxQuota
    {
        get => _RZMaxQuota;
        set => UpdateProperty(ref _RZMaxQuota, value);
    }
    /// <summary>
    /// 融资可用限额
    /// </summary>
    private double _RZEnableQuota;

    public double RZEnableQuota
    {
        get => _RZEnableQuota;
        set => UpdateProperty(ref _RZEnableQuota, value);
    }

    /// <summary>
    /// 已用融资额度
    /// </summary>
    private double _RZUsedQuota;

    public double RZUsedQuota
    {
        get => _RZUsedQuota;
        set => UpdateProperty(ref _RZUsedQuota, value);
    }
    /// <summary>
    /// 已用融资保证金
    /// </summary>
    private double _RZUsedBail;

    public double RZUsedBail
    {
        get => _RZUsedBail;
        set => UpdateProperty(ref _RZUsedBail, value);
    }
    /// <summary>
    /// 融资市值
    /// </summary>
    private double _RZMarketValue;

    public double RZMarketValue
    {
        get => _RZMarketValue;
        set => UpdateProperty(ref _RZMarketValue, value);
    }
    /// <summary>
    /// 融资收益
    /// </summary>
    private double _RZIncome;

    public double RZIncome
    {
        get => _RZIncome;
        set => UpdateProperty(ref _RZIncome, value);
    }
    /// <summary>
    /// 融券限额
    /// </summary>
    private double _RQMaxQuota;

    public double RQMaxQuota
    {
        get => _RQMaxQuota;
        set => UpdateProperty(ref _RQMaxQuota, value);
    }
    /// <summary>
    /// 融券可用限额
    /// </summary>
    private double _RQEnableQuota;

    public double RQEnableQuota
    {
        get => _RQEnableQuota;
        set => UpdateProperty(ref _RQEnableQuota, value);
    }

    /// <summary>
    /// 已用融券额度
    /// </summary>
    private double _RQUsedQuota;

    public double RQUsedQuota
    {
        get => _RQUsedQuota;
        set => UpdateProperty(ref _RQUsedQuota, value);
    }
    /// <summary>
    /// 已用融券保证金
    /// </summary>
    private double _RQUsedBail;

    public double RQUsedBail
    {
        get => _RQUsedBail;
        set => UpdateProperty(ref _RQUsedBail, value);
    }
    /// <summary>
    /// 融券市值
    /// </summary>
    private double _RQMarketValue;

    public double RQMarketValue
    {
        get => _RQMarketValue;
        set => UpdateProperty(ref _RQMarketValue, value);
    }
    /// <summary>
    /// 融券收益
    /// </summary>
    private double _RQIncome;

    public double RQIncome
    {
        get => _RQIncome;
        set => UpdateProperty(ref _RQIncome, value);
    }
    /// <summary>
    /// 卖券还款余额
    /// </summary>
    private double _Slo_sell_balance;

    public double Slo_sell_balance
    {
        get => _Slo_sell_balance;
        set => UpdateProperty(ref _Slo_sell_balance, value);
    }
    /// <summary>
    /// 市值费用
    /// </summary>
    private double _Refcost_fare;

    public double Refcost_fare
    {
        get => _Refcost_fare;
        set => UpdateProperty(ref _Refcost_fare, value);
    }
    /// <summary>
    /// 其他欠款余额
    /// </summary>
    private double _Other_compact_balance;

    public double Other_compact_balance
    {
        get => _Other_compact_balance;
        set => UpdateProperty(ref _Other_compact_balance, value);
    }
    /// <summary>
    /// 其他应还利息
    /// </summary>
    private double _Other_compact_interest;

    public double Other_compact_interest
    {
        get => _Other_compact_interest;
        set => UpdateProperty(ref _Other_compact_interest, value);
    }
    /// <summary>
    /// 融资待还款余额
    /// </summary>
    private double _Fin_enrepaid_balance;

    public double Fin_enrepaid_balance
    {
        get => _Fin_enrepaid_balance;
        set => UpdateProperty(ref _Fin_enrepaid_balance, value);
    }
    /// <summary>
    /// 融券待还款余额
    /// </summary>
    private double _Slo_enrepaid_balance;

    public double Slo_enrepaid_balance
    {
        get => _Slo_enrepaid_balance;
        set => UpdateProperty(ref _Slo_enrepaid_balance, value);
    }
    /// <summary>
    /// 其他费用
    /// </summary>
    private double _Other_fare;

    public double Other_fare
    {
        get => _Other_fare;
        set => UpdateProperty(ref _Other_fare, value);
    }

    /// <summary>
    /// 科创净买额
    /// </summary>
    private double _PendFare;
    /// <summary>
    /// PendFare keeps the hand-written compare-and-notify setter. Reset does not assign it, so
    /// after Reset it still holds its last value.
    /// </summary>
    public double PendFare
    {
        get => _PendFare;
        set
        {
            if (_PendFare != value)
            {
                _PendFare = value;
                OnPropertyChanged("PendFare");
            }
        }
    }
    /// <summary>
    /// 科创净占比
    /// </summary>
    private double _Stib_client_net_conc_ratio;

    /// <summary>
    /// Reset sets the three ratio properties to NaN rather than 0. Every ordered comparison with
    /// NaN is false and NaN != NaN is true, so code reading these values needs double.IsNaN before
    /// comparing or formatting them.
    /// </summary>
    public double Stib_client_net_conc_ratio
    {
        get => _Stib_client_net_conc_ratio;
        set => UpdateProperty(ref _Stib_client_net_conc_ratio, value);
    }
    /// <summary>
    /// 创业板净买额
    /// </summary>
    private double _Stib_gem_net_conc_ratio;

    public double Stib_gem_net_conc_ratio
    {
        get => _Stib_gem_net_conc_ratio;
        set => UpdateProperty(ref _Stib_gem_net_conc_ratio, value);
    }
    /// <summary>
    /// 其他特殊权限净占比
    /// </summary>
    private double _Special_net_conc_ratio;

    public double Special_net_conc_ratio
    {
        get => _Special_net_conc_ratio;
        set => UpdateProperty(ref _Special_net_conc_ratio, value);
    }

    /// <summary>
    /// 清除账户信息
    /// </summary>
    public void Reset()
    {
        // Each assignment goes through the property setter, not the backing field. The
        // hand-written setters therefore notify only for figures that were non-zero: a CashAsset
        // of 250 becomes 0 and notifies "CashAsset", while a CashAsset already at 0 sends nothing.
        CashAsset = 0;
        MarketValue = 0;
        GaranteeAsset = 0;
        Debt = 0;
        GarenteeRatio = 0;
        Fetchable = 0;
        EnabledMargin = 0;
        UsedMargin = 0;
        MDBPKYZJ = 0;
        MRZBDKYZJ = 0;
        RZCompactBalance = 0;
        RZCompactFare = 0;
        RZCompactInterest = 0;
        RQCompactBalance = 0;
        RQCompactFare = 0;
        RQCompactInterest = 0;
        TotalAsset = 0;
        NetAsset = 0;

        IncomeBalance = 0;

        // The RZ and RQ quota, used-bail, market value and income figures are zeroed next, each
        // through its UpdateProperty setter.
        RZMaxQuota = 0;
        RZEnableQuota = 0;
        RZUsedQuota = 0;
        RZUsedBail = 0;
        RZMarketValue = 0;
        RZIncome = 0;
        RQMaxQuota = 0;
        RQEnableQuota = 0;
        RQUsedQuota = 0;
        RQUsedBail = 0;
        RQMarketValue = 0;
        RQIncome = 0;
        Slo_sell_balance = 0;
        Slo_Surplus_Balance = 0;
        Refcost_fare = 0;
        Other_compact_balance = 0;
        Other_compact_interest = 0;
        Fin_enrepaid_balance = 0;
        Slo_enrepaid_balance = 0;
        Other_fare = 0;
        // These three are set to NaN, not 0, so after a reset they differ from the zeroed amounts.
        // A check such as value == 0 used to detect a cleared account will not match them.
        Stib_client_net_conc_ratio=double.NaN;
        Stib_gem_net_conc_ratio=double.NaN;
        Special_net_conc_ratio=double.NaN;
    }

    public AccountCreditFundViewModel()
    {
        // Reset runs at construction so the three ratio properties begin as NaN. The other backing
        // fields already start at the double default of 0, so for them this call stores the same
        // value again.
        Reset();
    }
}
