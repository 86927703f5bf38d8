/*
 * Pairs a text-only record of a stock position, CashinfoQueryItem, with a bindable row,
 * CashinfoQueryViewModel, that holds the same fields with the quantities as doubles.
 * ContractVoucherUtils.CopyCashinfo moves data from the record into the row, parsing each
 * quantity. Every string in the record starts as an empty string rather than null. The row's
 * setters pass the backing field and property name to UpdateProperty, except ExchangeType, which
 * is written out so it can also refresh ExchangeTypeText.
 */
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.SecuritiesLending
{
    /* 本文件为现金偿还弹出窗口涉及的资源实体。
     */

    /// <summary>
    /// 现金查询结果
    /// </summary>
    public class CashinfoQueryItem
    {
        /// <summary>
        /// 账户类别
        /// </summary>
        public string AcctType { get; set; } = string.Empty;

        /// <summary>
        /// 资金账户
        /// </summary>
        public string FundAccount { get; set; } = string.Empty;

        /// <summary>
        /// 交易商代码
        /// </summary>
        public string CorpCode { get; set; } = string.Empty;


        /// <summary>
        /// 市场类别
        /// </summary>
        public string ExchangeType { get; set; } = string.Empty;

        /// <summary>
        /// 证券代码
        /// </summary>
        public string StockCode { get; set; } = string.Empty;

        /// <summary>
        /// 证券名称
        /// </summary>
        public string StockName { get; set; } = string.Empty;

        /// <summary>
        /// 合约剩余未了结数量
        /// </summary>
        public string LeftQty { get; set; } = string.Empty;

        /// <summary>
        /// 冻结数量
        /// </summary>
        public string FrozenQty { get; set; } = string.Empty;

        /// <summary>
        /// 日初可卖数量
        /// </summary>
        public string BeginSellQty { get; set; } = string.Empty;

        /// <summary>
        /// 日初可用数量
        /// </summary>
        public string BeginAvailableQty { get; set; } = string.Empty;

        /// <summary>
        /// 当日可用数量
        /// </summary>
        public string AvailableQty { get; set; } = string.Empty;

        /// <summary>
        /// 变更买入数
        /// </summary>
        public string RealBuyQty { get; set; } = string.Empty;

        /// <summary>
        /// 变更卖出数
        /// </summary>
        public string RealSellQty { get; set; } = string.Empty;
    }

    /// <summary>
    /// 现金偿还弹出窗口表格的视图模型
    /// </summary>
    public class CashinfoQueryViewModel : BaseViewModel
    {
        /// <summary>
        /// Initialised to an empty string, like most string fields here, so AcctType does not read
        /// as null before the first copy.
        /// </summary>
        string _AcctType = string.Empty;

        /// <summary>
        /// 账户类别
        /// </summary>
        public string AcctType
        {
            // UpdateProperty receives the backing field by reference, the new value and the name
            // to report.
            set { this.UpdateProperty(ref _AcctType, value, "AcctType"); }
            get { return _AcctType; }
        }

        /// <summary>
        /// Backs the Account property. The field keeps the source name FundAccount, but the change
        /// name passed out is Account, so bindings must use Account.
        /// </summary>
        string _FundAccount = string.Empty;

        /// <summary>
        /// 资金账户
        /// </summary>
        public string Account
        {
            set { this.UpdateProperty(ref _FundAccount, value, "Account"); }
            get { return _FundAccount; }
        }

        string _CorpCode = string.Empty;

        /// <summary>
        /// 交易商代码
        /// </summary>
        public string CorpCode
        {
            set { this.UpdateProperty(ref _CorpCode, value, "CorpCode"); }
            get { return _CorpCode; }
        }

        /// <summary>
        /// Left unset, unlike the other string fields here, so ExchangeType is null until first
        /// assigned; a first assignment of null counts as no change and leaves ExchangeTypeText
        /// empty.
        /// </summary>
        string _ExchangeType;

        /// <summary>
        /// 市场类别
        /// </summary>
        public string ExchangeType
        {
            // Written out by hand instead of through UpdateProperty, so that ExchangeTypeText is
            // refreshed from EMarketType before the notification.
            set
            {
                if (_ExchangeType != value)
                {
                    _ExchangeType = value;
                    // EMarketType is given the incoming value, so the label matches the code just
                    // stored.
                    ExchangeTypeText = EMarketType.GetText(value);
                    OnPropertyChanged("ExchangeType");
                }
            }
            get { return _ExchangeType; }
        }

        /// <summary>
        /// 市场类别 (文本)
        /// </summary>
        public string ExchangeTypeText { get; set; } = string.Empty;

        string _StockCode = string.Empty;

        /// <summary>
        /// 证券代码
        /// </summary>
        public string StockCode
        {
            set { this.UpdateProperty(ref _StockCode, value, "StockCode"); }
            get { return _StockCode; }
        }

        string _StockName = string.Empty;

        /// <summary>
        /// 证券名称
        /// </summary>
        public string StockName
        {
            set { this.UpdateProperty(ref _StockName, value, "StockName"); }
            get { return _StockName; }
        }

        /// <summary>
        /// The quantities are doubles starting at 0. CopyCashinfo overwrites one only when the
        /// matching string parses, so a row that was never filled shows 0.
        /// </summary>
        double _LeftQty;

        /// <summary>
        /// 合约剩余未了结数量
        /// </summary>
        public double LeftQty
        {
            // Passes the name LeftQty to UpdateProperty; every quantity below follows the same
            // pattern.
            set { this.UpdateProperty(ref _LeftQty, value, "LeftQty"); }
            get { return _LeftQty; }
        }

        double _FrozenQty;

        /// <summary>
        /// 冻结数量
        /// </summary>
        public double FrozenQty
        {
            set { this.UpdateProperty(ref _FrozenQty, value, "FrozenQty"); }
            get { return _FrozenQty; }
        }

        double _BeginSellQty;

        /// <summary>
        /// 日初可卖数量
        /// </summary>
        public double BeginSellQty
        {
            set { this.UpdateProperty(ref _BeginSellQty, value, "BeginSellQty"); }
            get { return _BeginSellQty; }
        }

        double _BeginAvailableQty;

        /// <summary>
        /// 日初可用数量
        /// </summary>
        public double BeginAvailableQty
        {
            set { this.UpdateProperty(ref _BeginAvailableQty, value, "BeginAvailableQty"); }
            get { return _BeginAvailableQty; }
        }

        double _AvailableQty;

        /// <summary>
        /// 当日可用数量
        /// </summary>
        public double AvailableQty
        {
            set { this.UpdateProperty(ref _AvailableQty, value, "AvailableQty"); }
            get { return _AvailableQty; }
        }

        double _RealBuyQty;

        /// <summary>
        /// 变更买入数
        /// </summary>
        public double RealBuyQty
        {
            set { this.UpdateProperty(ref _RealBuyQty, value, "RealBuyQty"); }
            get { return _RealBuyQty; }
        }

        double _RealSellQty;

        /// <summary>
        /// 变更卖出数
        /// </summary>
        public double RealSellQty
        {
            set { this.UpdateProperty(ref _RealSellQty, value, "RealSellQty"); }
            get { return _RealSellQty; }
        }
    }
}
