/*
 * Describes one option entry in a whitelist query result. The code, names, currency, marker, spell
 * and Book fields store through UpdateProperty. Exchange and AssetType have hand-written setters
 * that derive ExchangeText and AssetTypeText from maps in OTCServiceUtils before raising their own
 * change notification. The two derivations differ: an unmapped exchange code is copied into
 * ExchangeText, but an unmapped asset type leaves AssetTypeText as it was.
 */
using WCATSWPF.Utils;

namespace WCATSWPF.ViewModel.OTC
{
    /// <summary>
    /// 查询可开通/开通权限 期权白名单实例
    /// </summary>
    public class OTCGetWhiteListOptionItemViewModel : BaseViewModel
    {
        /// <summary>
        /// 证券代码
        /// </summary>
        private string _Symbol = string.Empty;
        /// <summary>
        /// 证券代码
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
        /// 证券名称
        /// </summary>
        private string _SymbolName = string.Empty;
        /// <summary>
        /// 证券名称
        /// </summary>
        public string SymbolName
        {
            get
            {
                return _SymbolName;
            }
            set
            {
                UpdateProperty(ref _SymbolName, value);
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
        /// 证券物理属性标记
        /// </summary>
        private string _WindSymbol = string.Empty;
        /// <summary>
        /// 证券物理属性标记
        /// </summary>
        public string WindSymbol
        {
            get
            {
                return _WindSymbol;
            }
            set
            {
                UpdateProperty(ref _WindSymbol, value);
            }
        }

        /// <summary>
        /// 短名称简拼
        /// </summary>
        private string _ShortNameSpell = string.Empty;
        /// <summary>
        /// 短名称简拼
        /// </summary>
        public string ShortNameSpell
        {
            get
            {
                return _ShortNameSpell;
            }
            set
            {
                UpdateProperty(ref _ShortNameSpell, value);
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
                // Re-assigning the current code skips both the lookup and the notification. Since
                // _Exchange starts as "", assigning "" to a new entry changes nothing.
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
                        // As a fallback, a code the map does not know is displayed as the code
                        // itself.
                        ExchangeText = value;
                    }
                    // ExchangeText is already updated when this fires, so listeners to Exchange
                    // see the matching text; ExchangeText raises nothing of its own.
                    OnPropertyChanged(nameof(Exchange));
                }
            }
        }
        public string ExchangeText { get; set; } = string.Empty;
        /// <summary>
        /// 权限
        /// </summary>
        private string _Book = string.Empty;
        /// <summary>
        /// 权限
        /// </summary>
        public string Book
        {
            get
            {
                return _Book;
            }
            set
            {
                UpdateProperty(ref _Book, value);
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
                    // There is no else branch, so an unmapped type keeps the earlier text. Setting
                    // a mapped type and then an unmapped one leaves AssetTypeText showing the
                    // first type's entry, and a new entry that only ever receives unmapped types
                    // keeps it empty.
                    OnPropertyChanged(nameof(AssetType));
                }
            }
        }

        /// <summary>
        /// Written only by the AssetType setter in this class. It starts empty and, being an
        /// auto-property, announces no change itself.
        /// </summary>
        public string AssetTypeText { get; set; } = string.Empty;
    }
}
