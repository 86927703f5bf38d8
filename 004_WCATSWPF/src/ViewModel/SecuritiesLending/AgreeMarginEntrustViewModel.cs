/*
 * Represents one agreed margin-financing or securities-lending order in the order grid, carrying
 * query inputs such as date ranges and paging text next to order, confirmation and rate fields.
 * Plain fields are auto-properties with no notification. Coded fields have setters that act only
 * on a real change: they store the value, refresh a *Text label from an E*.GetText lookup, then
 * raise a notification under the property's name. Quantity setters round numeric text to whole
 * numbers and price and rate setters to two decimals, and the rate setters also build a percent
 * label. ExchangeType marks the row as a basket for the basket market codes.
 */
using WCATSWPF.Common;
namespace WCATSWPF.ViewModel.SecuritiesLending
{
    /// <summary>
    /// 约定融资融券委托页面实体
    /// </summary>
    public class AgreeMarginEntrustViewModel : BaseViewModel, ISelectableItem
    {
        /// <summary>
        /// Backing field for IsSelected; false for a new row.
        /// </summary>
        bool isSelected;

        /// <summary>
        /// True by default, so every new order row counts as editable until IsCurrentEditable is
        /// set to false.
        /// </summary>
        bool isCurrentEditable = true;

        public bool IsSelected
        {
            set
            {
                // Equality guard: selecting a row that is already selected raises nothing.
                if (isSelected != value)
                {
                    isSelected = value;
                    OnPropertyChanged("IsSelected");
                }
            }
            get
            {
                return isSelected;
            }
        }

        /// <summary>
        /// 当前表格行是否为正在编辑行
        /// </summary>
        public bool IsCurrentEditable
        {
            set
            {
                // Same guard, so assigning the current value raises no IsCurrentEditable
                // notification.
                if (isCurrentEditable != value)
                {
                    isCurrentEditable = value;
                    OnPropertyChanged("IsCurrentEditable");
                }
            }
            get
            {
                return isCurrentEditable;
            }
        }

        /// <summary>
        /// 交易日期
        /// </summary>
        public string TrdDate { get; set; }

        /// <summary>
        /// 交易日期开始
        /// </summary>
        public string TrdDate_Begin { get; set; }

        /// <summary>
        /// 交易日期结束  
        /// </summary>
        public string TrdDate_End { get; set; }

        /// <summary>
        /// 查询类型
        /// </summary>
        public string QueryMode { get; set; }

        /// <summary>
        /// 机构代码
        /// </summary>
        public string BranchNo { get; set; }
        /// <summary>
        /// 客户代码
        /// </summary>
        public string ClientID { get; set; }
        /// <summary>
        /// 证券账户
        /// </summary>
        public string FundAccount { get; set; }
        /// <summary>
        /// 账户类别
        /// </summary>
        public string AcctType { get; set; }
        /// <summary>
        /// 篮子属性 0:普通篮子 1:红票转换篮子 2:备兑转换篮子 3:ETF 5:两融
        /// </summary>
        public string BasketProp { get; set; }
        /// <summary>
        /// Only the setter writes this field, which keeps AppTypeText in step with it.
        /// </summary>
        string _AppType;
        /// <summary>
        /// 申报类型 1.正常申报 2.撤销申报
        /// </summary>
        public string AppType
        {
            get
            {
                return _AppType;
            }
            set
            {
                if (_AppType != value)
                {
                    _AppType = value;
                    // The EAppType label is set before the AppType notification, so listeners see
                    // both values already updated.
                    AppTypeText = EAppType.GetText(AppType);
                    OnPropertyChanged("AppType");
                }
            }
        }

        /// <summary>
        /// Display text for AppType. It has no notification of its own and is overwritten on the
        /// next AppType change.
        /// </summary>
        public string AppTypeText { get; set; }

        /// <summary>
        /// 申报状态 : XTWZ_HYZT  申报状态
        /// </summary>
        public string AppStatus { get; set; }

        /// <summary>
        /// 处理标志 : XTWZ_HYZT  申报状态
        /// </summary>
        public string ProcFlag { get; set; }

        /// <summary>
        /// 是否直接回单标志 0-非直接  1-直接
        /// </summary>
        public string DirectFlag { get; set; }

        /// <summary>
        /// Backing field for ExchangeType; its setter sets both IsBasket and ExchangeTypeText.
        /// </summary>
        string _ExchangeType;

        /// <summary>
        /// 市场类别
        /// </summary>
        public string ExchangeType
        {
            set
            {
                if (_ExchangeType != value)
                {
                    _ExchangeType = value;
                    // Only B, B1, B2 and B3 set IsBasket, and only to true; a later non-basket
                    // code leaves the flag as it was.
                    if (ExchangeType == "B" || ExchangeType == "B3" || ExchangeType == "B1" || ExchangeType == "B2")
                    {
                        // IsBasket is raised through its setter before ExchangeType is notified.
                        IsBasket = true;
                    }
                    // The EMarketType label is set after the basket check and before the
                    // ExchangeType notification.
                    ExchangeTypeText = EMarketType.GetText(ExchangeType);
                    OnPropertyChanged("ExchangeType");
                }
            }
            get
            {
                return _ExchangeType;
            }
        }

        /// <summary>
        /// 是否一览申报
        /// </summary>
        bool _IsBasket;

        /// <summary>
        /// Settable directly as well as from ExchangeType; it notifies only when the value changes.
        /// </summary>
        public bool IsBasket
        {
            set
            {
                if (_IsBasket != value)
                {
                    _IsBasket = value;
                    OnPropertyChanged("IsBasket");
                }
            }
            get
            {
                return _IsBasket;
            }
        }

        /// <summary>
        /// Market label derived from ExchangeType; it raises nothing itself and changes only with
        /// ExchangeType.
        /// </summary>
        public string ExchangeTypeText { get; set; }

        /// <summary>
        /// 证券代码
        /// </summary>
        public string StockCode { get; set; }

        public string Version { get; set; }

        /// <summary>
        /// 篮子编号
        /// </summary>
        public string BasketNo { get; set; }

        /// <summary>
        /// 申报编号
        /// </summary>
        public string AppNo { get; set; }

        public string Posstr { get; set; }

        public string Count { get; set; }

        /// <summary>
        /// Backing field for TradeType, whose setter fills TradeTypeText from ETradeType.
        /// </summary>
        string _TradeType;

        /// <summary>
        /// 交易方式
        /// </summary>
        public string TradeType
        {
            set
            {
                if (_TradeType != value)
                {
                    _TradeType = value;
                    TradeTypeText = ETradeType.GetText(TradeType);
                    OnPropertyChanged("TradeType");
                }
            }
            get
            {
                return _TradeType;
            }
        }

        /// <summary>
        /// Trade-type label, refreshed only by the TradeType setter.
        /// </summary>
        public string TradeTypeText { get; set; }

        public string BasketAppNo { get; set; }

        public string HisFlag { get; set; }

        /// <summary>
        /// 申报日期
        /// </summary>
        public string AppDate { get; set; }

        /// <summary>
        /// Backing field for AppDateType, whose setter also fills AppDateTypeText.
        /// </summary>
        string _AppDateType;

        public string AppDateType
        {
            set
            {
                if (_AppDateType != value)
                {
                    _AppDateType = value;
                    // The date-type label comes from EDateType.
                    AppDateTypeText = EDateType.GetText(AppDateType);
                    OnPropertyChanged("AppDateType");
                }
            }
            get
            {
                return _AppDateType;
            }
        }

        /// <summary>
        /// Label for AppDateType; it stays null until AppDateType is first changed.
        /// </summary>
        public string AppDateTypeText { get; set; }

        /// <summary>
        /// Held as text with no notification; this class does no parsing or range checks on it.
        /// </summary>
        public string page { get; set; }

        public string pageSize { get; set; }

        /// <summary>
        /// 委托日期
        /// </summary>
        public string CurrDate { get; set; }

        /// <summary>
        /// 委托时间
        /// </summary>
        public string CurrTime { get; set; }

        /// <summary>
        /// Not derived from CurrTime in this class; it holds only what is assigned to it.
        /// </summary>
        public string CurrTimeFormat { get; set; }

        /// <summary>
        /// 合约编号
        /// </summary>
        public string CompactNo { get; set; }

        /// <summary>
        /// 证券名称
        /// </summary>
        public string StockName { get; set; }

        /// <summary>
        /// 证券账户
        /// </summary>
        public string StockAccount { get; set; }

        /// <summary>
        /// 申报数量
        /// </summary>
        string _OrderQty;

        public string OrderQty
        {
            set
            {
                if (_OrderQty != value)
                {
                    _OrderQty = value;
                    // Text that IsDoubleNotNaN rejects is stored as given and still notified.
                    if (ExtensionMethods.IsDoubleNotNaN(OrderQty))
                    {
                        // Format 0 rounds to an integer, so 100.6 is stored as 101 and 200.0 as
                        // 200. The value goes back through the setter, so when the text changes
                        // OrderQty is notified twice; input already in integer form, such as 200,
                        // is notified once.
                        OrderQty = double.Parse(OrderQty).ToString("0");
                    }
                    OnPropertyChanged("OrderQty");
                }
            }
            get
            {
                return _OrderQty;
            }
        }

        /// <summary>
        /// 剩余期限
        /// </summary>
        public string Term { get; set; }

        /// <summary>
        /// 确认数量
        /// </summary>
        string _ConfirmQty;

        public string ConfirmQty
        {
            set
            {
                if (_ConfirmQty != value)
                {
                    _ConfirmQty = value;
                    if (ExtensionMethods.IsDoubleNotNaN(ConfirmQty))
                    {
                        // Same whole-number rounding as OrderQty, so 50.4 becomes 50.
                        ConfirmQty = double.Parse(ConfirmQty).ToString("0");
                    }
                    OnPropertyChanged("ConfirmQty");
                }
            }
            get
            {
                return _ConfirmQty;
            }
        }

        /// <summary>
        /// 开始日期
        /// </summary>
        public string StartDate { get; set; }

        /// <summary>
        /// 了结日期
        /// </summary>
        public string EndDate { get; set; }

        /// <summary>
        /// 客户费率
        /// </summary>
        public string CustRate { get; set; }

        /// <summary>
        /// 融资费率
        /// </summary>
        string _FeeRate;

        public string FeeRate
        {
            set
            {
                if (_FeeRate != value)
                {
                    _FeeRate = value;
                    if (ExtensionMethods.IsDoubleNotNaN(FeeRate))
                    {
                        // 2.5 becomes 2.50 with FeeRateText 2.50%. The inner, recursive pass sets
                        // the label, and the outer pass sets it again to the same text.
                        FeeRate = double.Parse(FeeRate).ToString("0.00");
                        FeeRateText = FeeRate + "%";
                    }
                    else
                    {
                        // Non-numeric text keeps its raw value but leaves no percent label.
                        FeeRateText = string.Empty;
                    }
                    OnPropertyChanged("FeeRate");
                }
            }
            get
            {
                return _FeeRate;
            }
        }

        /// <summary>
        /// Percent label for FeeRate, never notified on its own.
        /// </summary>
        public string FeeRateText { get; set; }

        /// <summary>
        /// 事前利率
        /// </summary>
        string _PreRate;

        public string PreRate
        {
            set
            {
                if (_PreRate != value)
                {
                    _PreRate = value;
                    if (ExtensionMethods.IsDoubleNotNaN(PreRate))
                    {
                        // PreRate follows the FeeRate path, including the recursive pass through
                        // its own setter.
                        PreRate = double.Parse(PreRate).ToString("0.00");
                        PreRateText = PreRate + "%";
                    }
                    else
                    {
                        PreRateText = string.Empty;
                    }
                    OnPropertyChanged("PreRate");
                }
            }
            get
            {
                return _PreRate;
            }
        }

        /// <summary>
        /// Percent label for PreRate; blank after non-numeric input.
        /// </summary>
        public string PreRateText { get; set; }

        /// <summary>
        /// 事后利率
        /// </summary>
        string postrate;

        public string PostRate
        {
            set
            {
                if (postrate != value)
                {
                    postrate = value;
                    if (ExtensionMethods.IsDoubleNotNaN(postrate))
                    {
                        // Unlike FeeRate, PreRate and CompactRate, the formatted text is written
                        // straight into the postrate field, not through the setter. There is no
                        // second pass, so PostRate is notified once; 1.5 is stored as 1.50 and
                        // labelled 1.50%.
                        postrate = double.Parse(postrate).ToString("0.00");
                        PostRateText = postrate + "%";
                    }
                    else
                    {
                        PostRateText = string.Empty;
                    }
                    OnPropertyChanged("PostRate");
                }
            }
            get
            {
                return postrate;
            }
        }

        /// <summary>
        /// Percent label for PostRate, set only by its setter.
        /// </summary>
        public string PostRateText { get; set; }
        /// <summary>
        /// 申报费用
        /// </summary>
        public string AppFee { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }

        string _busiCode;
        /// <summary>
        /// 业务类型 1-融资买入 2-融券卖出
        /// </summary>
        public string BusiCode
        {
            set
            {
                if (_busiCode != value)
                {
                    _busiCode = value;
                    // The business-type label comes from EBusiCodeType.
                    BusiCodeText = EBusiCodeType.GetText(BusiCode);
                    OnPropertyChanged("BusiCode");
                }
            }
            get
            {
                return _busiCode;
            }
        }

        public string BusiCodeText { get; set; }

        /// <summary>
        /// 交易金额
        /// </summary>
        public string Amount { get; set; }

        /// <summary>
        /// 价格
        /// </summary>
        string _Price;

        public string Price
        {
            set
            {
                if (_Price != value)
                {
                    _Price = value;
                    if (ExtensionMethods.IsDoubleNotNaN(Price))
                    {
                        // Price is rounded to two decimals, so 9.876 becomes 9.88, through the
                        // same recursive setter pass as OrderQty.
                        Price = double.Parse(Price).ToString("0.00");
                    }
                    OnPropertyChanged("Price");
                }
            }
            get
            {
                return _Price;
            }
        }

        /// <summary>
        /// 确认编号
        /// </summary>
        public string ConfirmNo { get; set; }

        /// <summary>
        /// 确认金额
        /// </summary>
        public string ConfirmAmount { get; set; }

        /// <summary>
        /// 操作员
        /// </summary>
        public string OpCode { get; set; }

        /// <summary>
        /// 操作站点
        /// </summary>
        public string OpStation { get; set; }

        /// <summary>
        /// 委托时间
        /// </summary>
        public string UpdTime { get; set; }

        /// <summary>
        /// 原申报单号
        /// </summary>
        public string OrigAppNo { get; set; }

        /// <summary>
        /// 错误码
        /// </summary>
        public string RetCode { get; set; }

        /// <summary>
        /// 错误信息
        /// </summary>
        public string RetMsg { get; set; }

        string _BidFlag;

        /// <summary>
        /// 竞价标识
        /// </summary>
        public string BidFlag
        {
            set
            {
                if (_BidFlag != value)
                {
                    _BidFlag = value;
                    // The bid-flag label comes from EFareWayAndBidType.
                    BidFlagText = EFareWayAndBidType.GetText(BidFlag);
                    OnPropertyChanged("BidFlag");
                }
            }
            get
            {
                return _BidFlag;
            }
        }

        /// <summary>
        /// Label for BidFlag; it is not notified separately.
        /// </summary>
        public string BidFlagText { get; set; }

        string _AutoPostponeFlag;

        /// <summary>
        /// 自动展期标志
        /// </summary>
        public string AutoPostponeFlag
        {
            set
            {
                if (_AutoPostponeFlag != value)
                {
                    _AutoPostponeFlag = value;
                    // The auto-postpone label comes from EAutoPostponeFlag.
                    AutoPostponeFlagText = EAutoPostponeFlag.GetText(AutoPostponeFlag);
                    OnPropertyChanged("AutoPostponeFlag");
                }
            }
            get
            {
                return _AutoPostponeFlag;
            }
        }

        public string AutoPostponeFlagText { get; set; }

        /// <summary>
        /// 合约类型
        /// </summary>
        public string CmpType { get; set; }

        /// <summary>
        /// 冻结数量
        /// </summary>
        public string FrzQty { get; set; }

        /// <summary>
        /// 可展期次数
        /// </summary>
        public string PermitTimes { get; set; }

        /// <summary>
        /// 对方券商简称
        /// </summary>
        public string CompanyShortName { get; set; }
        /// <summary>
        /// Backing field for RfsOrderStatus; the setter fills RfsOrderStatusText from
        /// ERfsOrderStatusType.
        /// </summary>
        string rfsOrderStatus;
        /// <summary>
        /// 委托状态
        /// </summary>
        public string RfsOrderStatus
        {
            set
            {
                if (rfsOrderStatus != value)
                {
                    rfsOrderStatus = value;
                    RfsOrderStatusText = ERfsOrderStatusType.GetText(RfsOrderStatus);
                    OnPropertyChanged("RfsOrderStatus");
                }
            }
            get
            {
                return rfsOrderStatus;
            }
        }

        /// <summary>
        /// Label for RfsOrderStatus, refreshed before the RfsOrderStatus notification.
        /// </summary>
        public string RfsOrderStatusText { get; set; }

        /// <summary>
        /// 清算数量
        /// </summary>
        string _LinkedQty;

        /// <summary>
        /// LinkedQty only notifies; unlike OrderQty and ConfirmQty, it is not rounded.
        /// </summary>
        public string LinkedQty
        {
            set
            {
                if (_LinkedQty != value)
                {
                    _LinkedQty = value;
                    OnPropertyChanged("LinkedQty");
                }
            }
            get
            {
                return _LinkedQty;
            }
        }

        /// <summary>
        /// Backing field for ConfirmStatus. The lower-case s in its name does not affect the
        /// notification, which uses ConfirmStatus.
        /// </summary>
        string _Confirmstatus;

        /// <summary>
        /// 确认状态
        /// </summary>
        public string ConfirmStatus
        {
            set
            {
                if (_Confirmstatus != value)
                {
                    _Confirmstatus = value;
                    // The confirmation label comes from EConfirmStatus.
                    ConfirmStatusText = EConfirmStatus.GetText(ConfirmStatus);
                    OnPropertyChanged("ConfirmStatus");
                }
            }
            get
            {
                return _Confirmstatus;
            }
        }

        /// <summary>
        /// Label for ConfirmStatus; it raises no notification of its own.
        /// </summary>
        public string ConfirmStatusText { get; set; }

        /// <summary>
        /// 展期天数
        /// </summary>
        public string PostponeDays { get; set; }

        /// <summary>
        /// Backing field for CompactRate, which gets the same two-decimal text and percent label as
        /// FeeRate.
        /// </summary>
        string _CompactRate;
        /// <summary>
        /// 合约利率 特殊
        /// </summary>
        public string CompactRate
        {
            set
            {
                if (_CompactRate != value)
                {
                    _CompactRate = value;
                    if (ExtensionMethods.IsDoubleNotNaN(CompactRate))
                    {
                        // For input 3 the recursive pass stores 3.00, and CompactRateText becomes
                        // 3.00%.
                        CompactRate = double.Parse(CompactRate).ToString("0.00");
                        CompactRateText = CompactRate + "%";
                    }
                    else
                    {
                        // Non-numeric rate text empties CompactRateText.
                        CompactRateText = string.Empty;
                    }
                    OnPropertyChanged("CompactRate");
                }
            }
            get
            {
                return _CompactRate;
            }
        }

        public string CompactRateText { get; set; }

        /// <summary>
        /// 合约未了结数量 修改弹窗内的值 篮子的3类型的合约
        /// </summary>
        public string CompactLeftQty { get; set; }

        /// <summary>
        /// 合约了结日期 篮子的3类型的合约
        /// </summary>
        public string CompactEndDate { get; set; }
    }
}
