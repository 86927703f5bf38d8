/*
 * Holds the parameters of the paired margin-trading strategy. CsvEntry attributes map each
 * property to a CSV column, and most also carry a range or code hint. Accounts are set in
 * type-and-number pairs through SetAccountLong and SetAccountShort, which raise events that
 * rebuild the account description strings. CopyTo transfers every parameter through those setters,
 * so a target instance raises its own notifications. Check validates in a fixed order and either
 * throws the first failure's message or returns false. IsValide exposes the non-throwing form.
 */
using System;
using System.Linq;
using System.Reactive.Linq;
using System.Windows.Threading;
using WCATSCS.Utils.CSVFile;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.DataModel;
using WCATSWPF.ViewModel.Trade;

namespace WCATSWPF.ViewModel.Strategy.GXPair3;

/// <summary>
/// 两融配对
/// </summary>
[CsvEntry("两融配对策略")]
public class GXPair3Param : BindableBase
{
    /// <summary>
    /// These code lists serve both as the CSV column hints and as the allowed-range text in Check's
    /// error messages for the trade-side fields.
    /// </summary>
    private const string BuyDesc = "买入:1,融资买入:A,买券还券:C";
    private const string SellSideDesc = "卖出:2,融券卖出:B,卖券还款:D";


    #region 表格属性

    #region 交易账户

    /// <summary>
    /// Setting AcctLong or AcctTypeLong directly does not raise AccountLongChanged; only
    /// SetAccountLong does. As a result, AcctLongDesc is refreshed only through that method.
    /// </summary>
    internal string _AcctTypeLong;

    [CsvEntry("买入交易账户类型")]
    public string AcctTypeLong
    {
        get => _AcctTypeLong;
        set => UpdateProperty(ref _AcctTypeLong, value);
    }

    internal string _AcctLong;

    [CsvEntry("买入交易账户")]
    public string AcctLong
    {
        get => _AcctLong;
        set => UpdateProperty(ref _AcctLong, value);
    }

    internal string _AcctTypeShort;

    [CsvEntry("卖出交易账户类型")]
    public string AcctTypeShort
    {
        get => _AcctTypeShort;
        set => UpdateProperty(ref _AcctTypeShort, value);
    }
    internal string _AcctShort;

    [CsvEntry("卖出交易账户")]
    public string AcctShort
    {
        get => _AcctShort;
        set => UpdateProperty(ref _AcctShort, value);
    }


    #endregion

    private string _TradeSideLong;
    [CsvEntry("买入方向", GXPair3Param.BuyDesc)]
    public string TradeSideLong
    {
        get => _TradeSideLong;
        set => UpdateProperty(ref _TradeSideLong, value);
    }

    private string _TradeSideShort;
    [CsvEntry("卖出方向", GXPair3Param.SellSideDesc)]
    public string TradeSideShort
    {
        get => _TradeSideShort;
        set => UpdateProperty(ref _TradeSideShort, value);
    }


    private string _SymbolFull;
    [CsvEntry("证券代码")]
    public string SymbolFull
    {
        get => _SymbolFull;
        set => UpdateProperty(ref _SymbolFull, value);
    }

    private double _TargetRate;
    /// <summary>
    /// Check accepts values from 0 up to but not including 1.0, and rejects NaN and infinity.
    /// </summary>
    [CsvEntry("跟量比例", "[0,1.0)（0代表不限制最大量比）注：量比同市场参与率，指算法成交量占市场成交量的比例")]
    public double TargetRate
    {
        get => _TargetRate;
        set => UpdateProperty(ref _TargetRate, value);
    }

    private int _TargetQty;
    /// <summary>
    /// Check requires this to pass the symbol's minimum lot-size check. The instance view model
    /// treats it as each leg's target when computing fill percent.
    /// </summary>
    [CsvEntry("目标量", "≥LotSize")]
    public int TargetQty
    {
        get => _TargetQty;
        set => UpdateProperty(ref _TargetQty, value);
    }

    protected TradingMode _TradingMode;
    [CsvEntry("交易模式", "TWAP,VWAP,VolumeInline")]
    public TradingMode TradingMode
    {
        get => _TradingMode;
        set
        {
            if (_TradingMode != value)
            {
                _TradingMode = value;
                OnPropertyChanged(nameof(TradingMode));
            }
        }
    }

    /// <summary>
    /// Defaults to Normal, so a new parameter set passes the TradingStyle enum check without being
    /// set explicitly.
    /// </summary>
    protected TradingStyle _TradingStyle = TradingStyle.Normal;
    [CsvEntry("交易风格", "紧:0,正常:1,宽:2,更宽:3,无限制:4")]
    public TradingStyle TradingStyle
    {
        get => _TradingStyle;
        set
        {
            if (_TradingStyle != value)
            {
                _TradingStyle = value;
                OnPropertyChanged(nameof(TradingStyle));
            }
        }
    }

    /// <summary>
    /// Validated against the symbol's minimum lot size in the same way as TargetQty.
    /// </summary>
    protected int _MaxExposureQty;
    [CsvEntry("最大敞口数量", "≥LotSize")]
    public int MaxExposureQty
    {
        get => _MaxExposureQty;
        set
        {
            if (_MaxExposureQty != value)
            {
                _MaxExposureQty = value;
                OnPropertyChanged(nameof(MaxExposureQty));
            }
        }
    }

    private int _MaxNetQty;

    private double _MaxLoss;
    /// <summary>
    /// Check rejects negative values, NaN and infinity; 0 is accepted.
    /// </summary>
    [CsvEntry("最大亏损金额", ">=0,0代表不控制")]
    public double MaxLoss
    {
        get => _MaxLoss;
        set => UpdateProperty(ref _MaxLoss, value);
    }

    private DateTime _StartTime;
    [CsvEntry("开始时间", "HHmmss")]
    public DateTime StartTime
    {
        get => _StartTime;
        set => UpdateProperty(ref _StartTime, value);
    }

    private DateTime _EndTime;
    [CsvEntry("结束时间", "HHmmss")]
    public DateTime EndTime
    {
        get => _EndTime;
        set => UpdateProperty(ref _EndTime, value);
    }

    #endregion



    /// <summary>构造函数。</summary>
    public GXPair3Param()
    {
        // These handlers are attached in the base constructor, so they run before any handlers a
        // derived class adds to the same events.
        AccountLongChanged += GXPair3Param_AccountLongChanged;
        AccountShortChanged += GXPair3Param_AccountShortChanged;

        // By default the window runs from now until 14:55:00 today. An instance created after
        // 14:55 therefore starts with StartTime later than EndTime and fails Check until the times
        // are edited.
        StartTime = DateTime.Now;
        EndTime = DateTime.Today + new TimeSpan(14, 55, 00);
    }

    public void GetCsvMembers()
    {

    }

    private void GXPair3Param_AccountShortChanged(object? sender, EventArgs e)
    {
        AcctShortDesc = GetAccountDesc(AcctTypeShort, AcctShort);
    }

    private void GXPair3Param_AccountLongChanged(object? sender, EventArgs e)
    {
        AcctLongDesc = GetAccountDesc(AcctTypeLong, AcctLong);
    }

    /// <summary>
    /// Builds "account  [type]  remark" using the remark from the account lookup. If the lookup
    /// returns null, the remark is left off but the trailing spaces remain.
    /// </summary>
    public string GetAccountDesc(string acctType, string acct)
    {
        var accountModel = CATSAccountInfoAdapter.GetModelAccount(acct, acctType);

        if (accountModel != null)
        {
            return $"{acct}  [{acctType}]  {accountModel.Remark}";
        }
        else
        {
            return $"{acct}  [{acctType}]  ";
        }
    }

    #region 绑定相关

    private string _AcctLongDesc;
    public string AcctLongDesc
    {
        get => _AcctLongDesc;
        set => UpdateProperty(ref _AcctLongDesc, value);
    }

    private string _AcctShortDesc;
    public string AcctShortDesc
    {
        get => _AcctShortDesc;
        set => UpdateProperty(ref _AcctShortDesc, value);
    }

    /// <summary>包括委托连接等账户信息变更事件</summary>
    public event EventHandler AccountLongChanged;

    /// <summary>包括委托连接等账户信息变更事件</summary>
    public event EventHandler AccountShortChanged;
    #endregion

    #region 账户相关

    /// <summary>
    /// Nothing happens when both values already match. Otherwise both are assigned before
    /// AccountLongChanged fires once, so handlers always see a consistent type and number pair.
    /// </summary>
    public void SetAccountLong(string acctType, string acct)
    {
        if (AcctTypeLong != acctType || AcctLong != acct)
        {
            AcctTypeLong = acctType;
            AcctLong = acct;
            AccountLongChanged?.Invoke(this, new EventArgs());
        }
    }

    public void SetAccountShort(string acctType, string acct)
    {
        if (AcctTypeShort != acctType || AcctShort != acct)
        {
            AcctTypeShort = acctType;
            AcctShort = acct;
            AccountShortChanged?.Invoke(this, new EventArgs());
        }
    }

    #endregion

    /// <summary>
    /// A null target is ignored. Accounts go first through the Set methods so the target's
    /// description strings, and any account pickers a derived class links to those events, update
    /// too. All other values are plain property assignments.
    /// </summary>
    public void CopyTo(GXPair3Param param)
    {
        if (param == null)
        {
            return;
        }

        param.SetAccountLong(AcctTypeLong, AcctLong);     // 显示参数用
        param.SetAccountShort(AcctTypeShort, AcctShort);     // 显示参数用

        param.TradeSideLong = TradeSideLong;
        param.TradeSideShort = TradeSideShort;
        param.SymbolFull = SymbolFull;

        param.TargetQty = TargetQty;
        param.TargetRate = TargetRate;
        param.MaxLoss = MaxLoss;

        param.TradingMode = TradingMode;
        param.TradingStyle = TradingStyle;
        param.MaxExposureQty = MaxExposureQty;

        param.StartTime = StartTime;
        param.EndTime = EndTime;
    }

    /// <summary>
    /// 数据合法性检查，检查无异常返回true
    /// </summary>
    /// <returns>数据合法性检查结果</returns>
    public virtual bool Check()
    {
        return Check(true);
    }

    /// <summary>
    /// 数据合法性检查，检查无异常返回true
    /// </summary>
    /// <param name="isThrow">检查项不合格是否throw异常</param>
    /// <returns>数据合法性检查结果</returns>
    public bool Check(bool isThrow)
    {
        // 账户
        if (!CATSAccountInfoAdapter.IsAccountValide(AcctLong, AcctTypeLong))
        {
            if (isThrow)
            {
                throw new Exception(ResourcesHelper.GetResource("Res_PleaseSelectLongTradingAccount"));
            }

            return false;
        }

        if (!CATSAccountInfoAdapter.IsAccountValide(AcctShort, AcctTypeShort))
        {
            if (isThrow)
            {
                throw new Exception(ResourcesHelper.GetResource("Res_PleaseSelectShortTradingAccount"));
            }

            return false;
        }

        // 方向
        string vs = TradeSideLong;
        if (string.IsNullOrEmpty(vs))
        {
            if (isThrow)
            {
                throw new Exception(ResourcesHelper.GetResource("Res_PleaseSelectTheDirectionOfMultiEntrustment"));
            }

            return false;
        }
        else if (!GXPair3Helpers.GetBuySide().Contains(vs))
        {
            if (isThrow)
            {
                throw new Exception($"买入方向{vs}取值范围:{GXPair3Param.BuyDesc}");
            }

            return false;
        }

        string vs2 = TradeSideShort;
        if (string.IsNullOrEmpty(vs2))
        {
            if (isThrow)
            {
                throw new Exception(ResourcesHelper.GetResource("Res_PleaseSelectTheDirectionOfMultiEntrustment"));
            }

            return false;
        }
        else if (!GXPair3Helpers.GetSellSide().Contains(vs2))
        {
            if (isThrow)
            {
                throw new Exception($"卖出方向{vs2}取值范围:{GXPair3Param.SellSideDesc}");
            }

            return false;
        }

        // 时间
        if (StartTime == DateTime.MinValue)
        {
            if (isThrow)
            {
                throw new Exception(ResourcesHelper.GetResource("Res_PleaseEnterTheStartTime"));
            }

            return false;
        }

        if (EndTime == DateTime.MinValue)
        {
            if (isThrow)
            {
                throw new Exception(ResourcesHelper.GetResource("Res_PleaseEnterTheEndTime"));
            }
        }

        // The full DateTime values are compared, while the message shows only the times of day.
        // For example, 09:30 today against 14:55 today passes.
        if (StartTime > EndTime)
        {
            if (isThrow)
            {
                throw new Exception($"开始时间:{Helpers.Round(StartTime.TimeOfDay)} > 结束时间:{Helpers.Round(EndTime.TimeOfDay)}");
            }

            return false;
        }

        // 交易模式
        if (!EnumHelper.IsEnum<TradingMode>(TradingMode, isThrow))
        {
            return false;
        }

        // 交易风格
        if (!EnumHelper.IsEnum<TradingStyle>(TradingStyle, isThrow))
        {
            return false;
        }

        if (!Helpers.CheckMinLotSize(SymbolFull, MaxExposureQty, "最大敞口数量", isThrow))
        {
            return false;
        }


        if (!Helpers.CheckMinLotSize(SymbolFull, TargetQty, "目标量", isThrow))
        {
            return false;
        }

        // For example, 0.3 passes, while 1.0 and -0.1 fail.
        if (Helpers.IsNaNOrInfinityDouble(TargetRate) || TargetRate < 0 || TargetRate >= 1.0)
        {
            if (isThrow)
            {
                if (TargetRate < 0)
                {
                    throw new Exception($"跟量比例:{TargetRate} < 0.0");
                }
                else
                {
                    throw new Exception($"跟量比例:{TargetRate} >= 1.0");
                }
            }

            return false;
        }

        if (Helpers.IsNaNOrInfinityDouble(MaxLoss) || MaxLoss < 0)
        {
            if (isThrow)
            {
                throw new Exception($"最大亏损金额:{MaxLoss} < 0.0");
            }

            return false;
        }

        return true;
    }

    /// <summary>
    /// Evaluated on every read by running the non-throwing Check, which calls the account lookups
    /// each time.
    /// </summary>
    public bool IsValide => Check(false);

}
