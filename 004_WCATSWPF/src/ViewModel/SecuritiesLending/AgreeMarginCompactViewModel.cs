/*
 * Holds one row of the margin-financing and securities-lending contract grid, with filter fields
 * such as date ranges next to contract, fee and rate fields. Plain fields are auto-properties that
 * raise no notification. Coded fields such as CompactType or ExchangeType have setters that act
 * only on a real change: they store the value, fill a matching *Text label from an E*.GetText
 * lookup, then raise a notification under the property's own name. Price, IntFee and the three
 * rate setters reformat numeric text to two decimals by assigning through their own setter, and
 * the rate setters also build a percent label. ExchangeType can also switch on IsBasket.
 */
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.SecuritiesLending
{
    /* 该文件声明了融资融券合约查询、展期、了结、调息、修改的页面实体。
     * 利率数据的实体类型为 string, 数据保留两位小数（如 1.12）。
     */
    /// <summary>
    /// 融资融券合约页面
    /// </summary>
    public class AgreeMarginCompactViewModel : BaseViewModel, ISelectableItem
    {
        /// <summary>
        /// Backing field for IsSelected; a new row starts unselected.
        /// </summary>
        bool isSelected;

        /// <summary>
        /// Starts true, so every new row is treated as the row being edited until IsCurrentEditable
        /// is set to false.
        /// </summary>
        bool isCurrentEditable = true;

        public bool IsSelected
        {
            set
            {
                // Every hand-written setter in this class uses this equality guard, so assigning
                // an equal value raises no notification and refreshes no label.
                if (isSelected != value)
                {
                    isSelected = value;
                    // The property name is passed as a literal string, so renaming the property
                    // without updating this text leaves bindings on the new name without change
                    // events.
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
        /// 了结日期
        /// </summary>
        public string EndDate { get; set; }

        /// <summary>
        /// 了结日期(起始日期)
        /// </summary>
        public string EndDate_Begin { get; set; }

        /// <summary>
        /// 了结日期(截至日期)
        /// </summary>
        public string EndDate_End { get; set; }
        /// <summary>
        /// 查询类型
        /// </summary>
        public string QueryMode { get; set; }

        /// <summary>
        /// 交易商代码
        /// </summary>
        public string CorpCode { get; set; }

        /// <summary>
        /// 机构代码
        /// </summary>
        public string BranchNo { get; set; }

        /// <summary>
        /// 客户代码
        /// </summary>
        public string ClientID { get; set; }

        /// <summary>
        /// 账户类别
        /// </summary>
        public string AcctType { get; set; }

        /// <summary>
        /// 资金账号
        /// </summary>
        public string FundAccount { get; set; }

        /// <summary>
        /// Only the setter below writes this field, which keeps BasketPropText in step with it.
        /// </summary>
        string _BasketProp;

        /// <summary>
        /// 篮子属性 0:普通篮子 1:红票转换篮子 2:备兑转换篮子 3:ETF 5:两融申报篮子
        /// </summary>
        public string BasketProp
        {
            set
            {
                if (_BasketProp != value)
                {
                    _BasketProp = value;
                    // The label is set before the notification, so a handler reacting to
                    // BasketProp already finds the matching BasketPropText.
                    BasketPropText = EBasketProp.GetText(BasketProp);
                    OnPropertyChanged("BasketProp");
                }
            }
            get
            {
                return _BasketProp;
            }
        }

        /// <summary>
        /// Plain label with no notification of its own; the BasketProp setter overwrites it on each
        /// change, so a value written here directly lasts only until BasketProp next changes.
        /// </summary>
        public string BasketPropText { get; set; }

        /// <summary>
        /// 指新生成的本(两融)合约编号
        /// </summary>
        public string CompactNo { get; set; }

        string _CompactType;

        /// <summary>
        /// 合约类型 1.融资买入 2.融券买入
        /// </summary>
        public string CompactType
        {
            set
            {
                if (_CompactType != value)
                {
                    _CompactType = value;
                    // CompactType is read back through its getter, which already returns the value
                    // just stored.
                    CompactTypeText = ECompactType.GetText(CompactType);
                    OnPropertyChanged("CompactType");
                }
            }
            get
            {
                return _CompactType;
            }
        }

        /// <summary>
        /// Label for CompactType from ECompactType, refreshed only when CompactType changes.
        /// </summary>
        public string CompactTypeText { get; set; }

        string _CompactStatus;

        /// <summary>
        /// 合约状态 1.待确认 2.成功 3.失败 4.已了结(指资金偿还)
        /// </summary>
        public string CompactStatus
        {
            set
            {
                if (_CompactStatus != value)
                {
                    _CompactStatus = value;
                    // The status label is looked up in ERspContractStatusType with the incoming
                    // value, so its texts follow that lookup's codes.
                    CompactStatusText = ERspContractStatusType.GetText(value);
                    OnPropertyChanged("CompactStatus");
                }
            }
            get
            {
                return _CompactStatus;
            }
        }

        public string CompactStatusText { get; set; }

        /// <summary>
        /// Backing field for ExchangeType; its setter sets both IsBasket and ExchangeTypeText.
        /// </summary>
        string _ExchangeType;

        /// <summary>
        /// 市场类别<br/>
        /// </summary>
        public string ExchangeType
        {
            set
            {
                if (_ExchangeType != value)
                {
                    _ExchangeType = value;
                    // Only the codes B, B1, B2 and B3 touch IsBasket, and only to set it true;
                    // nothing here sets it back to false, so a row moved from B to another market
                    // keeps IsBasket true.
                    if (ExchangeType == "B" || ExchangeType == "B3" || ExchangeType == "B1" || ExchangeType == "B2")
                    {
                        // This goes through the IsBasket setter, so the IsBasket notification is
                        // raised before the ExchangeType notification below.
                        IsBasket = true;
                    }
                    ExchangeTypeText = EMarketType.GetText(ExchangeType);
                    OnPropertyChanged("ExchangeType");
                }
            }
            get
            {
                return _ExchangeType;
            }
        }

        public string ExchangeTypeText { get; set; }

        /// <summary>
        /// 证券代码
        /// </summary>
        public string StockCode { get; set; }

        /// <summary>
        /// 篮子合约编号
        /// </summary>
        public string BasketNo { get; set; }

        /// <summary>
        /// 篮子申报标志为1,自动生成篮子合约时该值为真实篮子内合约数量
        /// </summary>
        public string Count { get; set; }

        string _SendStatus;

        /// <summary>
        /// 初始化合约设置申报标识
        /// </summary>
        public string SendStatus
        {
            set
            {
                if (_SendStatus != value)
                {
                    _SendStatus = value;
                    SendStatusText = ESendStatus.GetText(value);
                    OnPropertyChanged("SendStatus");
                }
            }
            get
            {
                return _SendStatus;
            }
        }

        public string SendStatusText { get; set; }

        string _CrdtType;

        /// <summary>
        /// 初始化合约设置融资融券标识
        /// </summary>
        public string CrdtType
        {
            set
            {
                if (_CrdtType != value)
                {
                    _CrdtType = value;
                    // The margin-type label comes from ECrdtType, looked up with the incoming
                    // value.
                    CrdtTypeText = ECrdtType.GetText(value);
                    OnPropertyChanged("CrdtType");
                }
            }
            get
            {
                return _CrdtType;
            }
        }

        public string CrdtTypeText { get; set; }

        /// <summary>
        /// 是否直接回单标志 0-非直接  1-直接
        /// </summary>
        public string DirectFlag { get; set; }

        /// <summary>
        /// 篮子合约中原始篮子合约编码，非篮子部分为空
        /// </summary>
        public string BasketCompactNo { get; set; }

        /// <summary>
        /// 证券名称
        /// </summary>
        public string StockName { get; set; }

        /// <summary>
        /// 数量
        /// </summary>
        public string Qty { get; set; }

        /// <summary>
        /// 剩余期限
        /// </summary>
        public string Term { get; set; }

        /// <summary>
        /// Price is kept as text; after a numeric assignment it holds the 0.00 form.
        /// </summary>
        string _Price;

        /// <summary>
        /// 价格
        /// </summary>
        public string Price
        {
            set
            {
                if (_Price != value)
                {
                    _Price = value;
                    // Text that ExtensionMethods.IsDoubleNotNaN rejects is stored exactly as
                    // given, with no formatting, and still raises Price.
                    if (ExtensionMethods.IsDoubleNotNaN(Price))
                    {
                        // This reassigns through the setter itself, and double.Parse and ToString
                        // use the current culture. For input 1.1 the inner call stores 1.10,
                        // reformats it to the same 1.10, stops at the equality guard and raises
                        // Price; the outer call then raises Price a second time. Input already in
                        // 0.00 form, such as 1.10, produces no inner change and only one
                        // notification.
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
        /// 交易金额
        /// </summary>
        public string Amount { get; set; }

        /// <summary>
        /// Public backing field: code that writes _FeeRate directly skips the formatting, the
        /// FeeRateText update and the notification that FeeRate performs.
        /// </summary>
        public string _FeeRate;

        /// <summary>
        /// 融资融券费率
        /// </summary>
        public string FeeRate
        {
            set
            {
                if (_FeeRate != value)
                {
                    _FeeRate = value;
                    // For input 2.5 the recursive pass stores 2.50 and sets FeeRateText to 2.50%,
                    // and the outer pass sets the same label again; as with Price, a reformatted
                    // value raises FeeRate twice.
                    if (ExtensionMethods.IsDoubleNotNaN(FeeRate))
                    {
                        FeeRate = double.Parse(FeeRate).ToString("0.00");
                        FeeRateText = FeeRate + "%";
                    }
                    else
                    {
                        // Non-numeric input keeps its raw text in FeeRate but empties the percent
                        // label, so no half-formed percentage appears next to it.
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
        /// Percent label for FeeRate. It is empty whenever the last FeeRate was not accepted as a
        /// number, and it is never notified on its own.
        /// </summary>
        public string FeeRateText { get; set; }

        /// <summary>
        /// Backing field for PreRate, whose setter follows the FeeRate handling: numeric input
        /// becomes 0.00 text and PreRateText gets a trailing %.
        /// </summary>
        string _PreRate;

        /// <summary>
        /// 事前利率
        /// </summary>
        public string PreRate
        {
            set
            {
                if (_PreRate != value)
                {
                    _PreRate = value;
                    if (ExtensionMethods.IsDoubleNotNaN(PreRate))
                    {
                        // Reassigning through the setter is what stores the formatted text; 0.8
                        // ends up as 0.80, with PreRateText 0.80%.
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

        public string PreRateText { get; set; }

        /// <summary>
        /// Backing field for PostRate; the setter applies the same two-decimal and percent rules as
        /// PreRate.
        /// </summary>
        string _PostRate;

        /// <summary>
        /// 事后利率
        /// </summary>
        public string PostRate
        {
            set
            {
                if (_PostRate != value)
                {
                    _PostRate = value;
                    if (ExtensionMethods.IsDoubleNotNaN(PostRate))
                    {
                        // The formatted text goes through the setter again, so input 4 raises
                        // PostRate twice, and both notifications see 4.00.
                        PostRate = double.Parse(PostRate).ToString("0.00");
                        PostRateText = PostRate + "%";
                    }
                    else
                    {
                        // Clearing the label stops a percentage from an earlier numeric PostRate
                        // from staying beside non-numeric text.
                        PostRateText = string.Empty;
                    }
                    OnPropertyChanged("PostRate");
                }
            }
            get
            {
                return _PostRate;
            }
        }

        public string PostRateText { get; set; }

        /// <summary>
        /// 申报费用
        /// </summary>
        public string AppFee { get; set; }

        /// <summary>
        /// 回单费用
        /// </summary>
        public string ReturnFee { get; set; }

        /// <summary>
        /// 展期费用1
        /// </summary>
        public string PostFee1 { get; set; }

        /// <summary>
        /// 展期费用2
        /// </summary>
        public string PostFee2 { get; set; }

        /// <summary>
        /// 合约剩余未了结数量
        /// </summary>
        public string LeftQty { get; set; }

        /// <summary>
        /// 结转数量
        /// </summary>
        public string ForwardQty { get; set; }

        /// <summary>
        /// 退票数量
        /// </summary>
        public string ReturnQty { get; set; }
        /// <summary>
        /// 融资估算金额
        /// </summary>
        public string LeftAmount { set; get; }
        /// <summary>
        /// 违约金额
        /// </summary>
        public string LeftPenalty { set; get; }
        /// <summary>
        /// 融资本金
        /// </summary>
        public string LeftPrincipal { set; get; }
        /// <summary>
        /// 融资利息
        /// </summary>
        public string LeftInterest { set; get; }
        /// <summary>
        /// 其他费用
        /// </summary>
        public string LeftOtherFee { set; get; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }

        /// <summary>
        /// 序号
        /// </summary>
        public string SerialNo { get; set; }

        /// <summary>
        /// 委托日期
        /// </summary>
        public string CurrDate { get; set; }

        /// <summary>
        /// 委托时间
        /// </summary>
        public string CurrTime { get; set; }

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
                    // The label comes from EBusiCodeType and is refreshed before the BusiCode
                    // notification, as with the other coded properties.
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
        /// 申报编号
        /// </summary>
        public string AppNo { get; set; }
        /// <summary>
        /// Backing field for AppType. Its property lists the getter before the setter, which has no
        /// effect on behaviour.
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
                    // The application-type label comes from EAppType.
                    AppTypeText = EAppType.GetText(AppType);
                    OnPropertyChanged("AppType");
                }
            }
        }

        public string AppTypeText { get; set; }

        /// <summary>
        /// 资金类型
        /// </summary>
        public string MoneyType { get; set; }

        /// <summary>
        /// 证券账户
        /// </summary>
        public string StockAccount { get; set; }

        /// <summary>
        /// 开始日期
        /// </summary>
        public string StartDate { get; set; }

        /// <summary>
        /// 到期日期
        /// </summary>
        public string ReturnDate { get; set; }

        /// <summary>
        /// 申报状态 : XTWZ_HYZT  申报状态
        /// </summary>
        public string AppStatus { get; set; }

        /// <summary>
        /// 委托数量
        /// </summary>
        public string OrderQty { get; set; }

        /// <summary>
        /// 操作员
        /// </summary>
        public string OpCode { get; set; }

        /// <summary>
        /// 原始合约号
        /// </summary>
        public string OrigCompactNo { get; set; }

        /// <summary>
        /// 外围合同唯一索引
        /// </summary>
        public string ExIndex { get; set; }

        string _ExFlag;

        /// <summary>
        /// 展期标识
        /// </summary>
        public string ExFlag
        {
            set
            {
                if (_ExFlag != value)
                {
                    _ExFlag = value;
                    // The extension-flag label comes from EAgreeDelaySignType, looked up with the
                    // incoming value.
                    ExFlagText = EAgreeDelaySignType.GetText(value);
                    OnPropertyChanged("ExFlag");
                }
            }
            get
            {
                return _ExFlag;
            }
        }

        public string ExFlagText { get; set; }

        /// <summary>
        /// 展期数量
        /// </summary>
        public string ExQty { get; set; }

        string _ProcFlag;

        /// <summary>
        /// 处理标志  // XTWZ_CLBZ
        /// </summary>
        public string ProcFlag
        {
            set
            {
                if (_ProcFlag != value)
                {
                    _ProcFlag = value;
                    ProcFlagText = EProcFlagType.GetText(value);
                    OnPropertyChanged("ProcFlag");
                }
            }
            get
            {
                return _ProcFlag;
            }
        }

        public string ProcFlagText { get; set; }

        /// <summary>
        /// 委托时间
        /// </summary>
        public string UpdTime { get; set; }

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
                    AutoPostponeFlagText = EAutoPostponeFlag.GetText(value);
                    OnPropertyChanged("AutoPostponeFlag");
                }
            }
            get
            {
                return _AutoPostponeFlag;
            }
        }

        public string AutoPostponeFlagText { get; set; }

        string _intFee;

        /// <summary>
        /// 合约了结时产生的费用
        /// </summary>
        public string IntFee
        {
            set
            {
                if (_intFee != value)
                {
                    _intFee = value;
                    // Same 0.00 reformatting as Price, but with no label: 12 is stored as 12.00
                    // after a second, recursive pass.
                    if (ExtensionMethods.IsDoubleNotNaN(IntFee))
                    {
                        IntFee = double.Parse(IntFee).ToString("0.00");
                    }
                    OnPropertyChanged("IntFee");
                }
            }
            get
            {
                return _intFee;
            }
        }

        string _CmpType;

        /// <summary>
        /// 合约类型
        /// </summary>
        public string CmpType
        {
            set
            {
                if (_CmpType != value)
                {
                    _CmpType = value;
                    // CmpType has its own label lookup, ECmpType, separate from CompactType and
                    // its ECompactType.
                    CmpTypeText = ECmpType.GetText(value);
                    OnPropertyChanged("CmpType");
                }
            }
            get
            {
                return _CmpType;
            }
        }

        public string CmpTypeText { get; set; }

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
                    // The trade-type label comes from ETradeType.
                    TradeTypeText = ETradeType.GetText(value);
                    OnPropertyChanged("TradeType");
                }
            }
            get
            {
                return _TradeType;
            }
        }
        public string TradeTypeText { get; set; }
        /// <summary>
        /// 母合约号
        /// </summary>
        public string LastCompactNo { get; set; }

        string _PostponeDays;

        /// <summary>
        /// 展期天数
        /// </summary>
        public string PostponeDays
        {
            set
            {
                if (_PostponeDays != value)
                {
                    // PostponeDays is neither parsed nor reformatted; any assigned text is kept
                    // and notified as is, and SuggestedPostponeDays is not touched.
                    _PostponeDays = value;

                    OnPropertyChanged("PostponeDays");
                }
            }
            get
            {
                return _PostponeDays;
            }
        }

        /// <summary>
        /// 建议的展期天数
        /// </summary>
        public string SuggestedPostponeDays { get; set; }

        string _HandleMsg;

        /// <summary>
        /// 操作错误信息
        /// </summary>
        public string HandleMsg
        {
            set
            {
                if (_HandleMsg != value)
                {
                    // This setter only notifies; no label or formatting is derived from the
                    // handling message.
                    _HandleMsg = value;

                    OnPropertyChanged("HandleMsg");
                }
            }
            get
            {
                return _HandleMsg;
            }
        }

        string _ReturnMsg;

        /// <summary>
        /// 平台返回信息
        /// </summary>
        public string ReturnMsg
        {
            set
            {
                if (_ReturnMsg != value)
                {
                    // Same notify-only handling as HandleMsg.
                    _ReturnMsg = value;

                    OnPropertyChanged("ReturnMsg");
                }
            }
            get
            {
                return _ReturnMsg;
            }
        }
        /// <summary>
        /// 是否一览申报
        /// </summary>
        bool _IsBasket;

        /// <summary>
        /// Both this public setter and the ExchangeType setter can change IsBasket; either way, a
        /// notification is raised only when the value actually changes.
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

    }
}
