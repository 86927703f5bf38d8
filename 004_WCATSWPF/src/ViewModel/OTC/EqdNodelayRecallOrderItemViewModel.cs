/*
 * Carries one order row for a no-delay recall view: identifiers, order date and time, price type,
 * quantities, prices, amounts, status, trader and two flags. Exchange, AssetType and TradeType
 * each keep a raw code plus a display text taken from a map in OTCServiceUtils, falling back to
 * the raw code when the map lacks it; the text is set before the code's change is announced.
 * Counts are ints and prices or amounts are doubles, all starting at 0, while every string starts
 * empty. The remaining setters either call UpdateProperty or compare, store and call
 * OnPropertyChanged by hand.
 */
using System;

namespace WCATSWPF.ViewModel.OTC
{
    public class EqdNodelayRecallOrderItemViewModel : BaseViewModel
    {
        /// <summary>
        /// 账户类型
        /// </summary>
        private String _AcctType = string.Empty;
        public String AcctType
        {
            get
            {
                return _AcctType;
            }
            set
            {
                // Simple fields such as AcctType pass the backing field by reference and a literal
                // property name to UpdateProperty; that string has to be kept in step with the
                // property if the property is renamed.
                this.UpdateProperty(ref _AcctType, value, "AcctType");
            }
        }

        /// <summary>
        /// 合约ID
        /// </summary>
        private String _ContractId = string.Empty;
        public String ContractId
        {
            get { return _ContractId; }
            set { this.UpdateProperty(ref _ContractId, value, "ContractId"); }
        }

        /// <summary>
        /// 市场
        /// </summary>
        private String _Exchange = string.Empty;
        /// <summary>
        /// ExchangeText is written only by the Exchange setter and raises no notification under its
        /// own name.
        /// </summary>
        public string ExchangeText { get; set; } = string.Empty;
        public String Exchange
        {
            get
            {
                return _Exchange;
            }
            set
            {
                // The inequality check makes repeated assignment a no-op. On a change the backing
                // field is stored first, then the text is looked up, then "Exchange" is announced,
                // so a listener reading both properties sees the new values.
                if (_Exchange != value)
                {
                    _Exchange = value;
                    if (OTCServiceUtils.MarketTypeToNameUIKeyMap.ContainsKey(value))
                    {
                        this.ExchangeText = OTCServiceUtils.MarketTypeToNameUIKeyMap[value];
                    }
                    else
                    {
                        // Fallback: an unknown market code such as "XYZ" is shown as "XYZ" rather
                        // than left blank or stale.
                        this.ExchangeText = value;
                    }
                    OnPropertyChanged("Exchange");
                }

            }
        }

        /// <summary>
        /// 产品类型
        /// </summary>
        private String _AssetType = string.Empty;
        public string AssetTypeText { get; set; } = string.Empty;
        /// <summary>
        /// AssetTypeText starts empty, matching the empty code, so a new row shows a blank product
        /// text until a different code is assigned.
        /// </summary>
        public String AssetType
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
                    // Same lookup-then-fallback rule as Exchange, using AssetTypeToNameUIKeyMap;
                    // the text is updated on every real change, whether or not the code is mapped.
                    if (OTCServiceUtils.AssetTypeToNameUIKeyMap.ContainsKey(value))
                    {
                        this.AssetTypeText = OTCServiceUtils.AssetTypeToNameUIKeyMap[value];
                    }
                    else
                    {
                        this.AssetTypeText = value;
                    }
                    OnPropertyChanged("AssetType");
                }


            }
        }

        /// <summary>
        /// 证券代码
        /// </summary>
        private String _SecurityCode = string.Empty;
        public String SecurityCode
        {
            get
            {
                return _SecurityCode;
            }
            set
            {
                this.UpdateProperty(ref _SecurityCode, value, "SecurityCode");
            }
        }

        /// <summary>
        /// 交易方向
        /// </summary>
        private String _TradeType = string.Empty;
        public string TradeTypeText { get; set; } = string.Empty;
        public String TradeType
        {
            get
            {
                return _TradeType;
            }
            set
            {
                if (_TradeType != value)
                {
                    _TradeType = value;
                    // TradeTypeToNameUIKeyMap turns a direction code into its display text; a code
                    // absent from the map is displayed unchanged.
                    if (OTCServiceUtils.TradeTypeToNameUIKeyMap.ContainsKey(value))
                    {
                        this.TradeTypeText = OTCServiceUtils.TradeTypeToNameUIKeyMap[value];
                    }
                    else
                    {
                        this.TradeTypeText = value;
                    }
                    OnPropertyChanged("TradeType");
                }


            }
        }

        /// <summary>
        /// 委托日期
        /// </summary>
        private String _OrderDate = string.Empty;
        /// <summary>
        /// OrderDate, OrderTime and the other text fields hold strings exactly as assigned; no date
        /// or time parsing or format check happens here.
        /// </summary>
        public String OrderDate
        {
            get
            {
                return _OrderDate;
            }
            set
            {
                this.UpdateProperty(ref _OrderDate, value, "OrderDate");
            }
        }

        /// <summary>
        /// 委托单号
        /// </summary>
        private String _OrderId = string.Empty;
        /// <summary>
        /// OrderId is kept as text, unlike the Int64 order numbers used in the split-deal rows.
        /// </summary>
        public String OrderId
        {
            get
            {
                return _OrderId;
            }
            set
            {
                this.UpdateProperty(ref _OrderId, value, "OrderId");
            }
        }

        /// <summary>
        /// 委托时间
        /// </summary>
        private String _OrderTime = string.Empty;
        public String OrderTime
        {
            get
            {
                return _OrderTime;
            }
            set
            {
                this.UpdateProperty(ref _OrderTime, value, "OrderTime");
            }
        }

        /// <summary>
        /// 委托类型
        /// </summary>
        private String _PriceType = string.Empty;
        public String PriceType
        {
            get
            {
                return _PriceType;
            }
            set
            {
                this.UpdateProperty(ref _PriceType, value, "PriceType");
            }
        }

        /// <summary>
        /// 委托数量
        /// </summary>
        private int _OrderCount = 0;
        /// <summary>
        /// OrderCount, DealCount, CancelCount and FailCount are plain ints stored as given; the
        /// setters enforce no relation among them, so any totals must be kept consistent by the
        /// code that fills the row.
        /// </summary>
        public int OrderCount
        {
            get
            {
                return _OrderCount;
            }
            set
            {
                this.UpdateProperty(ref _OrderCount, value, "OrderCount");
            }
        }

        /// <summary>
        /// 委托价格
        /// </summary>
        private double _OrderPrice = 0;
        /// <summary>
        /// OrderPrice is a double starting at 0, so from this property alone a price that was never
        /// filled cannot be told apart from a real zero price.
        /// </summary>
        public double OrderPrice
        {
            get
            {
                return _OrderPrice;
            }
            set
            {
                this.UpdateProperty(ref _OrderPrice, value, "OrderPrice");
            }
        }

        /// <summary>
        /// 成交数量
        /// </summary>
        private int _DealCount = 0;
        public int DealCount
        {
            get
            {
                return _DealCount;
            }
            set
            {
                this.UpdateProperty(ref _DealCount, value, "DealCount");
            }
        }

        /// <summary>
        /// 成交金额
        /// </summary>
        private double _DealAmount = 0;
        /// <summary>
        /// DealAmount, AvgPrice and ReckoningAmt are independent doubles; AvgPrice is not derived
        /// from DealAmount and DealCount here, so each must be assigned on its own.
        /// </summary>
        public double DealAmount
        {
            get
            {
                return _DealAmount;
            }
            set
            {
                this.UpdateProperty(ref _DealAmount, value, "DealAmount");
            }
        }

        /// <summary>
        /// 成交均价
        /// </summary>
        private double _AvgPrice = 0;
        public double AvgPrice
        {
            get
            {
                return _AvgPrice;
            }
            set
            {
                this.UpdateProperty(ref _AvgPrice, value, "AvgPrice");
            }
        }

        /// <summary>
        /// 清算金额
        /// </summary>
        private double _ReckoningAmt = 0;
        public double ReckoningAmt
        {
            get
            {
                return _ReckoningAmt;
            }
            set
            {
                this.UpdateProperty(ref _ReckoningAmt, value, "ReckoningAmt");
            }
        }

        /// <summary>
        /// 撤单数量
        /// </summary>
        private int _CancelCount = 0;
        public int CancelCount
        {
            get
            {
                return _CancelCount;
            }
            set
            {
                this.UpdateProperty(ref _CancelCount, value, "CancelCount");
            }
        }

        /// <summary>
        /// 作废数量
        /// </summary>
        private int _FailCount = 0;
        public int FailCount
        {
            get
            {
                return _FailCount;
            }
            set
            {
                this.UpdateProperty(ref _FailCount, value, "FailCount");
            }
        }

        /// <summary>
        /// 委托状态
        /// </summary>
        private String _OrderStatus = string.Empty;
        public String OrderStatus
        {
            get
            {
                return _OrderStatus;
            }
            set
            {
                this.UpdateProperty(ref _OrderStatus, value, "OrderStatus");
            }
        }

        /// <summary>
        /// 交易员
        /// </summary>
        private String _Trader = string.Empty;
        public String Trader
        {
            get
            {
                return _Trader;
            }
            set
            {
                this.UpdateProperty(ref _Trader, value, "Trader");
            }
        }

        /// <summary>
        /// 完成标志
        /// </summary>
        private String _FinishFlag = string.Empty;
        public String FinishFlag
        {
            get
            {
                return _FinishFlag;
            }
            set
            {
                // FinishFlag skips UpdateProperty and uses the same compare, store and notify
                // sequence by hand, so assigning the current value raises nothing.
                if (_FinishFlag != value)
                {
                    _FinishFlag = value;
                    OnPropertyChanged("FinishFlag");
                }
            }
        }

        /// <summary>
        /// 连接标志
        /// </summary>
        private String _ConnectFlag = string.Empty;
        public String ConnectFlag
        {
            get
            {
                return _ConnectFlag;
            }
            set
            {
                // ConnectFlag follows the same hand-written pattern as FinishFlag and, like it,
                // has no display text.
                if (_ConnectFlag != value)
                {
                    _ConnectFlag = value;
                    OnPropertyChanged("ConnectFlag");
                }
            }

        }
    }
}
