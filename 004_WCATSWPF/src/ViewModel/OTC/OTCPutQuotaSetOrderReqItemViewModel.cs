/*
 * Describes one editable line of a quote submission grid. Besides the usual string and number
 * fields stored through UpdateProperty, it carries selection and editing state. IsSelected sits
 * alongside the ISelectableItem interface the class implements, and IsCurrentEditable has its own
 * notifying setter. IsHasPermission is a plain auto-property that starts true and raises no
 * notification. The Exchange, AssetType and TradeType setters fill ExchangeText, AssetTypeText and
 * TradeTypeText from OTCServiceUtils maps before announcing their own change.
 */
using System.Windows;
using WCATSWPF.Utils;


namespace WCATSWPF.ViewModel.OTC
{
    /// <summary>
    /// 报价请求行号实例
    /// </summary>
    public class OTCPutQuotaSetOrderReqItemViewModel : BaseViewModel, ISelectableItem
    {
        /// <summary>
        /// 是否选中
        /// </summary>
        private bool _IsSelected;
        /// <summary>
        /// 是否选中
        /// </summary>
        public bool IsSelected
        {
            get
            {
                return _IsSelected;
            }
            set
            {
                // IsSelected starts false and is independent of IsCurrentEditable and
                // IsHasPermission, so selecting a line neither makes it editable nor changes its
                // permission flag.
                UpdateProperty(ref _IsSelected, value);
            }
        }

        /// <summary>
        /// 当前是否可以编辑
        /// </summary>
        private bool isCurrentEditable = true;
        public bool IsCurrentEditable
        {
            get
            {
                return isCurrentEditable;
            }
            set
            {
                // This setter is hand-written instead of using UpdateProperty. A change raises
                // IsCurrentEditable's notification, while assigning the current value does
                // nothing. Lines start editable because the field is initialised to true.
                if (isCurrentEditable != value)
                {
                    isCurrentEditable = value;
                    OnPropertyChanged(nameof(IsCurrentEditable));
                }
            }
        }

        /// <summary>
        /// 账户类型(G-上交所/E-深交所)
        /// </summary>
        private string _AcctType = string.Empty;
        /// <summary>
        /// 账户类型(G-上交所/E-深交所)
        /// </summary>
        public string AcctType
        {
            get
            {
                return _AcctType;
            }
            set
            {
                // AcctType is a free string; nothing here restricts it to particular account
                // codes.
                UpdateProperty(ref _AcctType, value);
            }
        }

        /// <summary>
        /// 证券类型
        /// </summary>
        private string _AssetType = string.Empty;
        /// <summary>
        /// 证券类型
        /// </summary>
        public string AssetType
        {
            get
            {
                return _AssetType;
            }
            set
            {
                if (_AssetType != value)
                {
                    _AssetType = value;
                    //证券类型 多语言。
                    if (OTCServiceUtils.AssetTypeToNameUIKeyMap.ContainsKey(value))
                    {
                        AssetTypeText = OTCServiceUtils.AssetTypeToNameUIKeyMap[value];
                    }
                    // Without an else branch, an unmapped asset type keeps the previous
                    // AssetTypeText. A mapped type followed by an unmapped one still shows the
                    // first entry, and a fresh line stays empty.
                    OnPropertyChanged(nameof(AssetType));
                }
            }
        }

        /// <summary>
        /// An auto-property written by the AssetType setter; it starts empty.
        /// </summary>
        public string AssetTypeText { get; set; } = string.Empty;

        /// <summary>
        /// 证券账户
        /// </summary>
        private string _FundAccount = string.Empty;
        /// <summary>
        /// 证券账户
        /// </summary>
        public string FundAccount
        {
            get
            {
                return _FundAccount;
            }
            set
            {
                UpdateProperty(ref _FundAccount, value);
            }
        }

        /// <summary>
        /// 币种代码
        /// </summary>
        private string _CurrencyCode = string.Empty;
        /// <summary>
        /// 币种代码
        /// </summary>
        public string CurrencyCode
        {
            get
            {
                return _CurrencyCode;
            }
            set
            {
                UpdateProperty(ref _CurrencyCode, value);
            }
        }

        /// <summary>
        /// 合约ID
        /// </summary>
        private string _ContractId = string.Empty;
        /// <summary>
        /// 合约ID
        /// </summary>
        public string ContractId
        {
            get
            {
                return _ContractId;
            }
            set
            {
                // ContractId, RequestId and SystemId are independent strings that start empty;
                // nothing here keeps them consistent with one another.
                UpdateProperty(ref _ContractId, value);
            }
        }

        /// <summary>
        /// 事件类型
        /// </summary>
        private string _EventType = string.Empty;
        /// <summary>
        /// 事件类型
        /// </summary>
        public string EventType
        {
            get
            {
                return _EventType;
            }
            set
            {
                UpdateProperty(ref _EventType, value);
            }
        }

        /// <summary>
        /// 扩展信息
        /// </summary>
        private string _ExtendInfo = string.Empty;
        /// <summary>
        /// 扩展信息
        /// </summary>
        public string ExtendInfo
        {
            get
            {
                return _ExtendInfo;
            }
            set
            {
                // A free-form string that starts empty; this class neither parses nor validates
                // its contents.
                UpdateProperty(ref _ExtendInfo, value);
            }
        }

        /// <summary>
        /// 合约
        /// </summary>
        private string _Symbol = string.Empty;
        /// <summary>
        /// 合约
        /// </summary>
        public string Symbol
        {
            get
            {
                return _Symbol;
            }
            set
            {
                UpdateProperty(ref _Symbol, value);
            }
        }

        /// <summary>
        /// 借券报价利率(利率的小数形式)
        /// </summary>
        private double _LoanRate;
        /// <summary>
        /// 借券报价利率(利率的小数形式)
        /// </summary>
        public double LoanRate
        {
            get
            {
                return _LoanRate;
            }
            set
            {
                // LoanRate here is a plain double starting at 0, unlike the UIPrice used for
                // LoanRate in the quote-order list row. With the rate in decimal form, 3 percent
                // is held as 0.03, and no conversion or range check happens here.
                UpdateProperty(ref _LoanRate, value);
            }
        }

        /// <summary>
        /// 交易市场代码
        /// </summary>
        private string _Exchange = string.Empty;
        /// <summary>
        /// 交易市场代码
        /// </summary>
        public string Exchange
        {
            get
            {
                return _Exchange;
            }
            set
            {
                if (_Exchange != value)
                {
                    _Exchange = value;
                    //交易市场代码 多语言。
                    if (OTCServiceUtils.MarketTypeToNameUIKeyMap.ContainsKey(value))
                    {
                        ExchangeText = OTCServiceUtils.MarketTypeToNameUIKeyMap[value];
                    }
                    else
                    {
                        // Unknown exchange codes fall back to the raw code, so ExchangeText never
                        // lags behind a real change of Exchange.
                        ExchangeText = value;
                    }
                    // ExchangeText is set before Exchange is announced, so listeners already see
                    // the matching text; ExchangeText raises nothing itself.
                    OnPropertyChanged(nameof(Exchange));
                }
            }
        }
        public string ExchangeText { get; set; } = string.Empty;

        /// <summary>
        /// 数量
        /// </summary>
        private double _OrderCount;
        /// <summary>
        /// 数量
        /// </summary>
        public double OrderCount
        {
            get
            {
                return _OrderCount;
            }
            set
            {
                // OrderCount is a double starting at 0. Nothing here rounds it to a lot size or
                // rejects zero or negative quantities.
                UpdateProperty(ref _OrderCount, value);
            }
        }

        /// <summary>
        /// 报价描述
        /// </summary>
        private string _Remark = string.Empty;
        /// <summary>
        /// 报价描述
        /// </summary>
        public string Remark
        {
            get
            {
                return _Remark;
            }
            set
            {
                UpdateProperty(ref _Remark, value);
            }
        }

        /// <summary>
        /// 请求日期（有校验）
        /// </summary>
        private string _RequestDate = string.Empty;
        /// <summary>
        /// 请求日期（有校验）
        /// </summary>
        public string RequestDate
        {
            get
            {
                return _RequestDate;
            }
            set
            {
                // The setter only stores the string. No date check runs in this class, so whatever
                // format is given is kept.
                UpdateProperty(ref _RequestDate, value);
            }
        }

        /// <summary>
        /// 请求编号
        /// </summary>
        private string _RequestId = string.Empty;
        /// <summary>
        /// 请求编号
        /// </summary>
        public string RequestId
        {
            get
            {
                return _RequestId;
            }
            set
            {
                UpdateProperty(ref _RequestId, value);
            }
        }

        /// <summary>
        /// 请求时间（有校验）
        /// </summary>
        private string _RequestTime = string.Empty;
        /// <summary>
        /// 请求时间（有校验）
        /// </summary>
        public string RequestTime
        {
            get
            {
                return _RequestTime;
            }
            set
            {
                // As with RequestDate, no check of the time text runs in this setter.
                UpdateProperty(ref _RequestTime, value);
            }
        }

        /// <summary>
        /// 系统编号
        /// </summary>
        private string _SystemId = string.Empty;
        /// <summary>
        /// 系统编号
        /// </summary>
        public string SystemId
        {
            get
            {
                return _SystemId;
            }
            set
            {
                UpdateProperty(ref _SystemId, value);
            }
        }

        /// <summary>
        /// 交易日期
        /// </summary>
        private string _TradeDate = string.Empty;
        /// <summary>
        /// 交易日期
        /// </summary>
        public string TradeDate
        {
            get
            {
                return _TradeDate;
            }
            set
            {
                UpdateProperty(ref _TradeDate, value);
            }
        }

        /// <summary>
        /// 交易类型
        /// </summary>
        private string _TradeType = string.Empty;
        /// <summary>
        /// 交易类型
        /// </summary>
        public string TradeType
        {
            get
            {
                return _TradeType;
            }
            set
            {
                // This follows the same pattern as Exchange: equal values are ignored, a code
                // found in TradeTypeToNameUIKeyMap takes its mapped entry, and an unknown code
                // becomes its own text. Because _TradeType starts as "", assigning "" to a new
                // line leaves TradeTypeText empty.
                if (_TradeType != value)
                {
                    _TradeType = value;
                    //交易类型 多语言。
                    if (OTCServiceUtils.TradeTypeToNameUIKeyMap.ContainsKey(value))
                    {
                        TradeTypeText = OTCServiceUtils.TradeTypeToNameUIKeyMap[value];
                    }
                    else
                    {
                        TradeTypeText = value;
                    }
                    // TradeTypeText is updated before TradeType's notification; it is an
                    // auto-property and is not announced separately.
                    OnPropertyChanged(nameof(TradeType));
                }
            }
        }
        public string TradeTypeText { get; set; } = string.Empty;


        /// <summary>
        /// 处理信息（返参有才返）
        /// </summary>
        private string _HandleMsg = string.Empty;
        /// <summary>
        /// 处理信息（返参有才返）
        /// </summary>
        public string HandleMsg
        {
            get
            {
                return _HandleMsg;
            }
            set
            {
                // HandleMsg starts empty, so a line that received no processing message reads ""
                // rather than null.
                UpdateProperty(ref _HandleMsg, value);
            }
        }
        /// <summary>
        /// 对选中的行的操作，是否对当前行生效。
        /// </summary>
        public bool IsHasPermission { get; set; } = true;

    }
}
