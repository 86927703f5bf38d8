/*
 * Holds one quota adjustment row: account type, order and contract ids, date and time of
 * occurrence, an integer count, symbol, market and product type. Plain strings and the count go
 * through UpdateProperty. Exchange and AssetType store the code, set a display text from
 * OTCServiceUtils maps, falling back to the code itself, and then announce only the code property.
 */
using System;

namespace WCATSWPF.ViewModel.OTC
{
    public class EqdQuotaAdjustItemViewModel : BaseViewModel
    {
        /// <summary>
        /// 账户类型
        /// </summary>
        private String _AcctType = string.Empty;
        public String AcctType
        {
            get { return _AcctType; }
            set { this.UpdateProperty(ref _AcctType, value, "AcctType"); }
        }

        /// <summary>
        /// 成交单编号
        /// </summary>
        private String _OrderId = string.Empty;
        public String OrderId
        {
            get { return _OrderId; }
            set { this.UpdateProperty(ref _OrderId, value, "OrderId"); }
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
        /// 发生日期
        /// </summary>
        private String _OccurDate = string.Empty;
        /// <summary>
        /// OccurDate and OccurTime are separate strings kept as assigned; nothing here combines or
        /// validates them.
        /// </summary>
        public String OccurDate
        {
            get { return _OccurDate; }
            set { this.UpdateProperty(ref _OccurDate, value, "OccurDate"); }
        }

        /// <summary>
        /// 发生时间
        /// </summary>
        private String _OccurTime = string.Empty;
        public String OccurTime
        {
            get { return _OccurTime; }
            set { this.UpdateProperty(ref _OccurTime, value, "OccurTime"); }
        }
        /// <summary>
        /// 金额
        /// </summary>
        private int _DealCount = 0;
        /// <summary>
        /// Stored as an int starting at 0, so this value holds whole numbers only; a value such as
        /// 2.5 cannot be represented.
        /// </summary>
        public int DealCount
        {
            get { return _DealCount; }
            set { this.UpdateProperty(ref _DealCount, value, "DealCount"); }
        }

        /// <summary>
        /// 证券代码
        /// </summary>
        private String _Symbol = string.Empty;
        public String Symbol
        {
            get { return _Symbol; }
            set { this.UpdateProperty(ref _Symbol, value, "Symbol"); }
        }

        /// <summary>
        /// The market code follows the same rule as in the other OTC rows: the mapped name when
        /// MarketTypeToNameUIKeyMap has the code, otherwise the code itself.
        /// </summary>
        private String _Exchange = string.Empty;
        public string ExchangeText { get; set; } = string.Empty;
        public String Exchange
        {
            get
            {
                return _Exchange;
            }
            set
            {
                // The comparison comes before storing, so assigning the same code again neither
                // rewrites ExchangeText nor raises "Exchange".
                if (_Exchange != value)
                {
                    _Exchange = value;
                    if (OTCServiceUtils.MarketTypeToNameUIKeyMap.ContainsKey(value))
                    {
                        this.ExchangeText = OTCServiceUtils.MarketTypeToNameUIKeyMap[value];
                    }
                    else
                    {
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
        public String AssetType
        {
            get
            {
                return _AssetType;
            }
            set
            {
                // On a real change the text is always refreshed: for example, setting an unmapped
                // code "ABC" yields AssetTypeText "ABC", replacing any earlier mapped name.
                if (_AssetType != value)
                {
                    _AssetType = value;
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
    }
}
