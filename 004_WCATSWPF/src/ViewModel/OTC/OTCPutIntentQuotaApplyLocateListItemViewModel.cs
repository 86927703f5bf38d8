/*
 * Describes one line of the locate list in a borrow-intent form: a symbol, a quantity, an exchange
 * code, an asset type and a remark. The Exchange and AssetType setters fill display texts from
 * OTCServiceUtils maps before raising their own notification; the other properties store through
 * UpdateProperty.
 */
using WCATSWPF.Utils;

namespace WCATSWPF.ViewModel.OTC
{
    /// <summary>
    /// 填单我要借券-资券列表实例
    /// </summary>
    public class OTCPutIntentQuotaApplyLocateListItemViewModel : BaseViewModel
    {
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
                // OrderCount is a double, so fractional quantities are stored as given. Nothing
                // here rounds them or rejects zero or negative values.
                UpdateProperty(ref _OrderCount, value);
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
                        // Unknown exchange codes fall back to the raw code. Repeating the current
                        // code, including "" on a fresh line, does nothing at all.
                        ExchangeText = value;
                    }
                    // ExchangeText is written before this call, so listeners to Exchange read the
                    // new text.
                    OnPropertyChanged(nameof(Exchange));
                }
            }
        }
        public string ExchangeText { get; set; } = string.Empty;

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
                    // An unmapped asset type leaves AssetTypeText unchanged, so it shows the
                    // previous type's entry, or stays empty if no mapped type was ever set.
                    OnPropertyChanged(nameof(AssetType));
                }
            }
        }
        public string AssetTypeText { get; set; } = string.Empty;

        /// <summary>
        /// 备注
        /// </summary>
        private string _Remark = string.Empty;
        /// <summary>
        /// 备注
        /// </summary>
        public string Remark
        {
            get
            {
                return _Remark;
            }
            set
            {
                // Remark starts empty rather than null and is stored unchanged.
                UpdateProperty(ref _Remark, value);
            }
        }

    }
}
