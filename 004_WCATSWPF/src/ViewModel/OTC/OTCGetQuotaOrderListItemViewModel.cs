/*
 * Describes one row of a quote-order listing for the OTC screens. Plain fields such as ContractId,
 * the counts, the dates, OrderId and LoanRate store through UpdateProperty. Exchange, OrderStatus
 * and QuotaType have hand-written setters that also fill a companion ExchangeText, OrderStatusText
 * or QuotaTypeText for display. Exchange and QuotaType take their text from maps in
 * OTCServiceUtils and fall back to the raw code, while OrderStatus asks
 * OTCServiceUtils.EApllyOrderStatus.GetText. The companion texts are auto-properties, so they
 * change only when those setters run or when someone assigns them directly.
 */
using System.Windows;
using WCATSWPF.Utils;


namespace WCATSWPF.ViewModel.OTC
{
    /// <summary>
    /// 查询主经纪商报价实例
    /// </summary>
    public class OTCGetQuotaOrderListItemViewModel : BaseViewModel
    {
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
                UpdateProperty(ref _ContractId, value);
            }
        }

        /// <summary>
        /// 成交数量
        /// </summary>
        private int _DealCount;
        /// <summary>
        /// 成交数量
        /// </summary>
        public int DealCount
        {
            get
            {
                return _DealCount;
            }
            set
            {
                // DealCount and OrderCount are ints in this row, whereas the locate and
                // quote-request rows hold OrderCount as a double.
                UpdateProperty(ref _DealCount, value);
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
                // Assigning the code already held returns at once, so ExchangeText is not
                // recomputed and no notification is raised. Because _Exchange starts as an empty
                // string, assigning "" to a fresh row does nothing and ExchangeText stays empty.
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
                        // A code missing from MarketTypeToNameUIKeyMap is shown as-is, so after
                        // each change of Exchange, ExchangeText matches the new code rather than
                        // an earlier one.
                        ExchangeText = value;
                    }
                    // The text is set before Exchange's change is announced, so a handler reacting
                    // to that notification already reads the matching ExchangeText; ExchangeText
                    // itself gets no separate notification.
                    OnPropertyChanged(nameof(Exchange));
                }
            }
        }
        public string ExchangeText { get; set; } = string.Empty;
        /// <summary>
        /// 报价数量
        /// </summary>
        private int _OrderCount;
        /// <summary>
        /// 报价数量
        /// </summary>
        public int OrderCount
        {
            get
            {
                return _OrderCount;
            }
            set
            {
                UpdateProperty(ref _OrderCount, value);
            }
        }

        /// <summary>
        /// 报价状态
        /// </summary>      
        private string _OrderStatus = string.Empty;
        /// <summary>
        /// 报价状态。多语言。
        /// </summary>
        public string OrderStatus
        {
            get
            {
                return _OrderStatus;
            }
            set
            {
                if (_OrderStatus != value)
                {
                    _OrderStatus = value;
                    // Unlike the map-based fields, there is no local fallback here: whatever
                    // GetText returns becomes OrderStatusText, including its result for an unknown
                    // status.
                    OrderStatusText = OTCServiceUtils.EApllyOrderStatus.GetText(value);
                    OnPropertyChanged(nameof(OrderStatus));
                }
            }
        }
        public string OrderStatusText { get; set; } = string.Empty;
        /// <summary>  
        /// 日期
        /// </summary>
        private string _RequestDate = string.Empty;
        /// <summary>  
        /// 日期
        /// </summary>
        public string RequestDate
        {
            get
            {
                return _RequestDate;
            }
            set
            {
                UpdateProperty(ref _RequestDate, value);
            }
        }

        /// <summary>
        /// 合约简称
        /// </summary>
        private string _SymbolShortName = string.Empty;
        /// <summary>
        /// 合约简称
        /// </summary>
        public string SymbolShortName
        {
            get
            {
                return _SymbolShortName;
            }
            set
            {
                UpdateProperty(ref _SymbolShortName, value);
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
        /// 报价类型
        /// </summary>
        private string _QuotaType;
        /// <summary>
        /// 报价类型
        /// </summary>
        public string QuotaType
        {
            get
            {
                return _QuotaType;
            }
            set
            {
                // _QuotaType starts as null, not empty, so the first assignment of any string,
                // even "", counts as a change and runs the lookup below.
                if (_QuotaType != value)
                {
                    _QuotaType = value;
                    //报价类型 多语言。
                    if (OTCServiceUtils.QuotaTypeToNameUIKeyMap.ContainsKey(value))
                    {
                        QuotaTypeText = OTCServiceUtils.QuotaTypeToNameUIKeyMap[value];
                    }
                    else
                    {
                        // This uses the same fallback as Exchange: an unmapped quota type appears
                        // in QuotaTypeText as its raw code.
                        QuotaTypeText = value;
                    }
                    OnPropertyChanged(nameof(QuotaType));
                }
            }
        }

        public string QuotaTypeText { get; set; } = string.Empty;
        /// <summary>  
        /// 报价订单ID
        /// </summary>
        private int _OrderId;
        /// <summary>  
        /// 报价订单ID
        /// </summary>
        public int OrderId
        {
            get
            {
                return _OrderId;
            }
            set
            {
                UpdateProperty(ref _OrderId, value);
            }
        }
        /// <summary>  
        /// 借券利率
        /// </summary>
        private Common.UIPrice _LoanRate = OTCServiceUtils.DefRnfValue;
        /// <summary>  
        /// 借券利率
        /// </summary>
        public Common.UIPrice LoanRate
        {
            get
            {
                return _LoanRate;
            }
            set
            {
                // The field starts from OTCServiceUtils.DefRnfValue instead of the type's default,
                // so a row whose rate never arrives exposes that shared default. Assigning another
                // UIPrice replaces it through UpdateProperty.
                UpdateProperty(ref _LoanRate, value);
            }
        }

        /// <summary>  
        /// 账户类型(G-上交所/E-深交所)
        /// </summary>
        public string AcctType { get; set; } = string.Empty;


    }
}
