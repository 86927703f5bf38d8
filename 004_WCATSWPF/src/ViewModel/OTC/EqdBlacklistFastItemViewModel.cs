/*
 * Describes one row of a fast blacklist view: account type, product type, account, symbol and
 * name, market, control level and trade direction, all strings that start empty. Most setters go
 * through UpdateProperty. AssetType and Exchange instead compare the value, store it, fill a
 * display text from a lookup map in OTCServiceUtils and then raise the change for the code
 * property only.
 */
using System;

namespace WCATSWPF.ViewModel.OTC
{
    public class EqdBlacklistFastItemViewModel : BaseViewModel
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
        /// 产品类型
        /// </summary>
        private String _AssetType = string.Empty;
        /// <summary>
        /// AssetTypeText is a plain auto-property: it changes only inside the AssetType setter, and
        /// no change notification names it.
        /// </summary>
        public string AssetTypeText { get; set; } = string.Empty;
        public String AssetType
        {
            get { return _AssetType; }
            set
            {
                // Equal values skip the whole body, so assigning the same code again neither
                // refreshes AssetTypeText nor raises a notification.
                if (_AssetType != value)
                {
                    _AssetType = value;

                    // There is no else branch here: a code missing from AssetTypeToNameUIKeyMap
                    // leaves AssetTypeText at its previous text, which is empty on a new instance.
                    if (OTCServiceUtils.AssetTypeToNameUIKeyMap.ContainsKey(value))
                    {
                        this.AssetTypeText = OTCServiceUtils.AssetTypeToNameUIKeyMap[value];
                    }
                    OnPropertyChanged("AssetType");
                }


            }
        }

        /// <summary>
        /// 交易账户
        /// </summary>
        private String _Account = string.Empty;
        public String Account
        {
            get { return _Account; }
            set { this.UpdateProperty(ref _Account, value, "Account"); }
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
        /// 证券简称
        /// </summary>
        private String _SymbolName = string.Empty;
        public String SymbolName
        {
            get { return _SymbolName; }
            set { this.UpdateProperty(ref _SymbolName, value, "SymbolName"); }
        }

        /// <summary>
        /// 市场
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
                if (_Exchange != value)
                {
                    _Exchange = value;
                    // Unlike AssetType, an unmapped market code is shown as itself; for example,
                    // setting "XYZ" when it is not a key gives ExchangeText "XYZ".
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
        /// 监控级别
        /// </summary>
        private String _ControlLevel = string.Empty;
        public String ControlLevel
        {
            get { return _ControlLevel; }
            set { this.UpdateProperty(ref _ControlLevel, value, "ControlLevel"); }
        }

        /// <summary>
        /// 交易方向
        /// </summary>
        private String _TradeType = string.Empty;
        public String TradeType
        {
            get { return _TradeType; }
            set { this.UpdateProperty(ref _TradeType, value, "TradeType"); }
        }
    }
}
