/*
 * Holds the view-model data for basket buying. Param carries the price type, the total and
 * per-stock amount caps and the allowed increase band; Check validates these values and ToString
 * renders them as localized text. Result holds an allocation count and a total amount. Each
 * Instance pairs a bid/ask book with its position model, its current BuySession order, its latest
 * order update and a notice message. Every property setter stores the value and raises a change
 * notification only when the new value differs, so bindings are not refreshed needlessly.
 */
using System;
using System.Resources;
using System.Text;
using WCATSWPF.Common;
using WCATSWPF.ViewModel.Strategy.StareMarket;
using WHelper = WCATSWPF.Helper.WHelper;
namespace WCATSWPF.ViewModel.Strategy.ComprehensiveStrategy.BasketBuyingNS;

/// <summary>
/// 一篮子买入的结果
/// </summary>
public class Result : ViewModelBase
{
    /// <summary>
    /// 分配份数
    /// </summary>
    protected int _Allocated;
    public int Allocated
    {
        get => _Allocated;
        set
        {
            if (_Allocated != value)
            {
                _Allocated = value;
                OnPropertyChanged();
            }
        }
    }
    /// <summary>
    /// 总金额
    /// </summary>
    protected double _TotalAmt;
    public double TotalAmt
    {
        get => _TotalAmt;
        set
        {
            if (_TotalAmt != value)
            {
                _TotalAmt = value;
                OnPropertyChanged();
            }
        }
    }
}
/// <summary>
/// 一篮子买入的参数
/// </summary>
[Serializable]
public class Param : ViewModelBase
{
    /// <summary>
    /// 价格类型
    /// </summary>
    protected BasketBuyingPriceType _PriceType = BasketBuyingPriceType.SellPrice1;
    /// <summary>
    /// The backing field starts as SellPrice1; field initializers run before the constructor body,
    /// where TestHelper.InitParam is called.
    /// </summary>
    public BasketBuyingPriceType PriceType
    {
        get => _PriceType;
        set
        {
            if (_PriceType != value)
            {
                _PriceType = value;
                OnPropertyChanged();
            }
        }
    }
    /// <summary>
    /// 买入总金额(万元)
    /// </summary>
    protected double _BuyTotal;
    /// <summary>
    /// Per the field's label this amount is in units of ten thousand yuan; Check hands it to
    /// Checks.CheckAmtTenThousand with its display name.
    /// </summary>
    public double BuyTotal
    {
        get => _BuyTotal;
        set
        {
            if (_BuyTotal != value)
            {
                _BuyTotal = value;
                OnPropertyChanged();
            }
        }
    }
    /// <summary>
    /// 个股上限(万元)
    /// </summary>
    protected double _BuyUpperLimit;
    public double BuyUpperLimit
    {
        get => _BuyUpperLimit;
        set
        {
            if (_BuyUpperLimit != value)
            {
                _BuyUpperLimit = value;
                OnPropertyChanged();
            }
        }
    }
    /// <summary>
    /// 涨幅上限%
    /// </summary>
    protected double _IncreaseUpperLimit;
    public double IncreaseUpperLimit
    {
        get => _IncreaseUpperLimit;
        set
        {
            if (_IncreaseUpperLimit != value)
            {
                _IncreaseUpperLimit = value;
                OnPropertyChanged();
            }
        }
    }
    /// <summary>
    /// 涨幅下限%
    /// </summary>
    protected double _IncreaseLowerLimit;
    /// <summary>
    /// The lower limit may equal the upper one, because Check rejects only an upper limit below the
    /// lower.
    /// </summary>
    public double IncreaseLowerLimit
    {
        get => _IncreaseLowerLimit;
        set
        {
            if (_IncreaseLowerLimit != value)
            {
                _IncreaseLowerLimit = value;
                OnPropertyChanged();
            }
        }
    }
    /// <summary>
    /// The fully field-initialized instance is passed to TestHelper.InitParam before any caller can
    /// use it.
    /// </summary>
    public Param()
    {
        TestHelper.InitParam(this);
    }

    /// <summary>
    /// 检查参数
    /// </summary>
    /// <exception cref="Exception"></exception>
    public void Check()
    {
        // The checks run in a fixed order and stop at the first failure by throwing: total amount
        // first, then the per-stock cap, then the increase band.
        Checks.CheckAmtTenThousand(BuyTotal, "买入总金额");
        // A per-stock cap of zero or less is rejected, e.g. 0 throws while 0.5 passes; the message
        // shows the localized label and the entered value.
        if (BuyUpperLimit <= 0)
        {
            throw new Exception($"[{ResourcesHelper.GetResource("Res_UpperLimitOfIndividualShares10000Yuan")}={BuyUpperLimit}] <= 0");
        }
        // Equal limits pass; e.g. an upper limit of 3 with a lower limit of 5 throws, and the
        // message names both values with their labels.
        if (IncreaseUpperLimit < IncreaseLowerLimit)
        {
            throw new Exception($"[{ResourcesHelper.GetResource("Res_UpperLimitOfIncrease")}%={IncreaseUpperLimit}] < [{ResourcesHelper.GetResource("Res_LowerLimitOfIncrease_ZhangFuXiaXian")}%={IncreaseLowerLimit}]");
        }
    }
    public override string ToString()
    {
        // Builds one labelled line per parameter; 155 is only the starting buffer capacity and the
        // builder grows if the text is longer.
        StringBuilder sb = new StringBuilder(155);
        // The price type is shown as the text returned by Helpers.GetCustomAttributeDescriptionEx,
        // not as the raw enum value.
        sb.AppendLine($"{ResourcesHelper.GetResource("Res_PurchasePrice_MaiRuJiaGe", WordsType.BasketBuying)}       {Helpers.GetCustomAttributeDescriptionEx(PriceType)}");

        sb.AppendLine($"{ResourcesHelper.GetResource("Res_TotalPurchaseAmount10000Yuan", WordsType.BasketBuying)} {BuyTotal}");
        sb.AppendLine($"{ResourcesHelper.GetResource("Res_UpperLimitOfIndividualShares10000Yuan", WordsType.BasketBuying)} {BuyUpperLimit}");
        sb.AppendLine($"{ResourcesHelper.GetResource("Res_UpperLimitOfIncrease")}%:      {IncreaseUpperLimit}");
        sb.AppendLine($"{ResourcesHelper.GetResource("Res_LowerLimitOfIncrease_ZhangFuXiaXian")}%:      {IncreaseLowerLimit}");
        sb.TrimEnd();
        return sb.ToString();
    }
}
/// <summary>
/// 一篮子买入的交易会话
/// </summary>
public class BuySession : ViewModelBase
{
    /// <summary>
    /// 委托数量
    /// </summary>
    protected long _Qty;
    public long Qty
    {
        get => _Qty;
        set
        {
            if (_Qty != value)
            {
                _Qty = value;
                OnPropertyChanged();
            }
        }
    }
    /// <summary>
    /// 委托号
    /// </summary>
    protected string _OrderNo;
    public string OrderNo
    {
        get => _OrderNo;
        set
        {
            if (_OrderNo != value)
            {
                _OrderNo = value;
                OnPropertyChanged();
            }
        }
    }
    /// <summary>
    /// 委托价格
    /// </summary>
    protected double _Price;
    public double Price
    {
        get => _Price;
        set
        {
            if (_Price != value)
            {
                _Price = value;
                OnPropertyChanged();
            }
        }
    }
    /// <summary>
    /// 委托金额
    /// </summary>
    public double Amt => Qty * Price;

    /// <summary>
    /// Amt is computed from Qty and Price and has no setter, and neither the Qty nor the Price
    /// setter announces it, so code that changes either one must call this for bindings on Amt to
    /// refresh; e.g. Qty 1000 at Price 12.5 then shows Amt 12500.
    /// </summary>
    public void RaiseAmtChanged()
    {
        OnPropertyChanged("Amt");
    }
}
/// <summary>
/// 一篮子买入的证券交易数据
/// </summary>
public class Instance : BidAskBookMd, Contracts.IInstancePosition
{
    public Instance()
    {
        // The position model is created here with this instance as its owner, so InstancePosition
        // is non-null from construction until a caller replaces it.
        _InstancePosition = new Model.InstancePosition(this);
    }
    /// <summary>
    /// 接口仓位模型,用于审核时可以获得仓位
    /// </summary>
    protected Model.InstancePosition _InstancePosition;
    public Model.InstancePosition InstancePosition
    {
        get => _InstancePosition;
        set
        {
            if (_InstancePosition != value)
            {
                _InstancePosition = value;
                OnPropertyChanged();
            }
        }
    }

    /// <summary>
    /// 买入的委托
    /// </summary>
    protected BuySession _BuySession;
    /// <summary>
    /// Replacing the whole object raises a change here, while edits to the existing object notify
    /// only through BuySession's own properties.
    /// </summary>
    public BuySession BuySession
    {
        get => _BuySession;
        set
        {
            if (_BuySession != value)
            {
                _BuySession = value;
                OnPropertyChanged();
            }
        }
    }
    /// <summary>
    /// 委托更新
    /// </summary>
    protected Trade.OrderUpdateViewModel _OrderUpdate;
    public Trade.OrderUpdateViewModel OrderUpdate
    {
        get => _OrderUpdate;
        set
        {
            if (_OrderUpdate != value)
            {
                _OrderUpdate = value;
                OnPropertyChanged();
            }
        }
    }
    /// <summary>
    /// 通知消息，关于买卖的通知消息
    /// </summary>
    protected string _Message;
    public string Message
    {
        get => _Message;
        set
        {
            if (_Message != value)
            {
                _Message = value;
                OnPropertyChanged();
            }
        }
    }
}
