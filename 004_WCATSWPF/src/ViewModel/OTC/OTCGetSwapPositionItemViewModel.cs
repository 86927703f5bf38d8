using WCATSWPF.Common;
using WCATSWPF.Utils;

namespace WCATSWPF.ViewModel.OTC
{
    /// <summary>
    /// 转融券持仓信息实例
    /// </summary>
    public class OTCGetSwapPositionItemViewModel : BaseViewModel
    {
        /// <summary>
        /// 证券类型
        /// </summary>
        private string _AssetType = string.Empty;
        /// <summary>
        /// 证券类型
        /// </summary>
        public string AssetType
        {
            // This row stores raw codes only and derives no localized text fields.
            get { return _AssetType; }
            set { UpdateProperty(ref _AssetType, value); }
        }

        /// <summary>
        /// 净价价格
        /// </summary>
        private UIPrice _CleanPrice = OTCServiceUtils.DefRnfValue;
        /// <summary>
        /// 净价价格
        /// </summary>
        public UIPrice CleanPrice
        {
            get { return _CleanPrice; }
            // Price fields start from the shared default value in OTCServiceUtils.
            set { UpdateProperty(ref _CleanPrice, value); }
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
            get { return _CurrencyCode; }
            set { UpdateProperty(ref _CurrencyCode, value); }
        }

        /// <summary>
        /// 合约
        /// </summary>
        private string _ContractId = string.Empty;
        /// <summary>
        /// 合约
        /// </summary>
        public string ContractId
        {
            get { return _ContractId; }
            set { UpdateProperty(ref _ContractId, value); }
        }

        /// <summary>
        /// 行数
        /// </summary>
        private int _DataRows;
        /// <summary>
        /// 行数
        /// </summary>
        public int DataRows
        {
            get { return _DataRows; }
            set { UpdateProperty(ref _DataRows, value); }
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
            get { return _Symbol; }
            set { UpdateProperty(ref _Symbol, value); }
        }

        /// <summary>
        /// 是否已处于交收过程
        /// </summary>
        private string _IsPth;
        /// <summary>
        /// 是否已处于交收过程
        /// </summary>
        public string IsPth
        {
            get { return _IsPth; }
            // Kept as the raw string flag, with no Yes/No text, unlike IsPTH on the whitelist row.
            set { UpdateProperty(ref _IsPth, value); }
        }

        /// <summary>
        /// 截止交收日期
        /// </summary>
        private string _LastCloseDate;
        /// <summary>
        /// 截止交收日期
        /// </summary>
        public string LastCloseDate
        {
            get { return _LastCloseDate; }
            // The backing field starts as null, not as an empty string.
            set { UpdateProperty(ref _LastCloseDate, value); }
        }

        /// <summary>
        /// 借出/借入标识
        /// </summary>
        private string _LongShort = string.Empty;
        /// <summary>
        /// 借出/借入标识
        /// </summary>
        public string LongShort
        {
            get { return _LongShort; }
            set { UpdateProperty(ref _LongShort, value); }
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
            get { return _Exchange; }
            // Raw market code only. No ExchangeText is derived for this row.
            set { UpdateProperty(ref _Exchange, value); }
        }

        /// <summary>
        /// 实现盈亏
        /// </summary>
        private UIPrice _RealizedPnl = OTCServiceUtils.DefRnfValue;
        /// <summary>
        /// 实现盈亏
        /// </summary>
        public UIPrice RealizedPnl
        {
            get { return _RealizedPnl; }
            // Starts from the shared default value until the service sets it.
            set { UpdateProperty(ref _RealizedPnl, value); }
        }

        /// <summary>
        /// 有效数量
        /// </summary>
        private double _RtAvaCount;
        /// <summary>
        /// 有效数量
        /// </summary>
        public double RtAvaCount
        {
            get { return _RtAvaCount; }
            set { UpdateProperty(ref _RtAvaCount, value); }
        }

        /// <summary>
        /// 借入成交数量
        /// </summary>
        private double _RtBuyDealCount;
        /// <summary>
        /// 借入成交数量
        /// </summary>
        public double RtBuyDealCount
        {
            get { return _RtBuyDealCount; }
            set { UpdateProperty(ref _RtBuyDealCount, value); }
        }

        /// <summary>
        /// 未交收盈亏
        /// </summary>
        private UIPrice _RtCost = OTCServiceUtils.DefRnfValue;
        /// <summary>
        /// 未交收盈亏
        /// </summary>
        public UIPrice RtCost
        {
            get { return _RtCost; }
            // Holds unsettled profit or loss, whatever the name suggests; starts from the shared
            // default value.
            set { UpdateProperty(ref _RtCost, value); }
        }

        /// <summary>
        /// 总持仓数量
        /// </summary>
        private double _RtCount;
        /// <summary>
        /// 总持仓数量
        /// </summary>
        public double RtCount
        {
            get { return _RtCount; }
            // Quantities are doubles, so fractional values are kept as they are.
            set { UpdateProperty(ref _RtCount, value); }
        }

        /// <summary>
        /// 已委托未成交数量
        /// </summary>
        private double _RtOrderFrozenCount;
        /// <summary>
        /// 已委托未成交数量
        /// </summary>
        public double RtOrderFrozenCount
        {
            get { return _RtOrderFrozenCount; }
            set { UpdateProperty(ref _RtOrderFrozenCount, value); }
        }

        /// <summary>
        /// 借出成交数量
        /// </summary>
        private double _RtSellDealCount;
        /// <summary>
        /// 借出成交数量
        /// </summary>
        public double RtSellDealCount
        {
            get { return _RtSellDealCount; }
            set { UpdateProperty(ref _RtSellDealCount, value); }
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
            get { return _SymbolShortName; }
            set { UpdateProperty(ref _SymbolShortName, value); }
        }
    }
}
