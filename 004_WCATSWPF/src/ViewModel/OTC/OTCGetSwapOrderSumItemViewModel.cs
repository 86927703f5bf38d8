/*
 * Represents one summary row of swap orders: order, deal and cancel quantities and counts, several
 * UIPrice amounts and prices, and coded fields with display text. The Exchange, TradeType and
 * AssetType setters map their codes through OTCServiceUtils tables with a fallback to the raw
 * code, IsGroup maps "1" to a yes resource and anything else to a no resource, and each sets its
 * text before raising OnPropertyChanged for the code. Other backed properties go through
 * UpdateProperty.
 */
using System;
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.OTC
{
    public class OTCGetSwapOrderSumItemViewModel : BaseViewModel
    {
        public string AcctType { get; set; } = String.Empty;

        public string Acct { get; set; } = String.Empty;

        private string _Symbol = String.Empty;

        public string Symbol
        {
            get => _Symbol;
            set => UpdateProperty(ref _Symbol, value);
        }

        private string _SymbolShortName = String.Empty;

        public string SymbolShortName
        {
            get => _SymbolShortName;
            set => UpdateProperty(ref _SymbolShortName, value);
        }

        /// <summary>
        /// Starts string.Empty, so assigning "" on a fresh row skips the lookup and ExchangeText
        /// stays empty.
        /// </summary>
        private string _Exchange = string.Empty;
        public string Exchange
        {
            get => _Exchange;
            set
            {
                if (_Exchange != value)
                {
                    _Exchange = value;
                    // Example: a code present in MarketTypeToNameUIKeyMap makes ExchangeText the
                    // mapped entry; an unmapped code "Q" makes ExchangeText "Q".
                    if (OTCServiceUtils.MarketTypeToNameUIKeyMap.ContainsKey(value))
                    {
                        ExchangeText = OTCServiceUtils.MarketTypeToNameUIKeyMap[value];
                    }
                    else
                    {
                        ExchangeText = value;
                    }
                    OnPropertyChanged(nameof(Exchange));
                }
            }
        }

        public string ExchangeText { get; set; } = string.Empty;


        /// <summary>
        /// TradeTypeText follows the same rule against TradeTypeToNameUIKeyMap.
        /// </summary>
        private string _TradeType = string.Empty;

        public string TradeType
        {
            get => _TradeType;
            set
            {
                if (_TradeType != value)
                {
                    _TradeType = value;
                    if (OTCServiceUtils.TradeTypeToNameUIKeyMap.ContainsKey(value))
                    {
                        TradeTypeText = OTCServiceUtils.TradeTypeToNameUIKeyMap[value];
                    }
                    else
                    {
                        TradeTypeText = value;
                    }
                    OnPropertyChanged(nameof(TradeType));
                }
            }
        }

        public string TradeTypeText { get; set; } = string.Empty;

        private int _OrderQuantity;

        public int OrderQuantity 
        {
            get => _OrderQuantity;
            set => UpdateProperty(ref _OrderQuantity, value);
        }

        /// <summary>
        /// All UIPrice fields here (order and deal amounts, full, clean and average prices) start
        /// from OTCServiceUtils.DefRnfValue rather than the type's default.
        /// </summary>
        private UIPrice _OrderAmount = OTCServiceUtils.DefRnfValue;

        public UIPrice OrderAmount
        {
            get => _OrderAmount;
            set => UpdateProperty(ref _OrderAmount, value);
        }

        private int _OrderCount;

        public int OrderCount
        {
            get => _OrderCount;
            set => UpdateProperty(ref _OrderCount, value);
        }

        /// <summary>
        /// Quantities and counts are separate ints; nothing in this class derives one from another,
        /// such as deal quantity from order quantity.
        /// </summary>
        private int _DealQuantity;

        public int DealQuantity
        {
            get => _DealQuantity;
            set => UpdateProperty(ref _DealQuantity, value);
        }

        private UIPrice _DealAmount = OTCServiceUtils.DefRnfValue;

        public UIPrice DealAmount
        {
            get => _DealAmount;
            set => UpdateProperty(ref _DealAmount, value);
        }

        private UIPrice _FullPrice = OTCServiceUtils.DefRnfValue;

        public UIPrice FullPrice
        {
            get => _FullPrice;
            set => UpdateProperty(ref _FullPrice, value);
        }

        private UIPrice _CleanPrice = OTCServiceUtils.DefRnfValue;

        public UIPrice CleanPrice
        {
            get => _CleanPrice;
            set => UpdateProperty(ref _CleanPrice, value);
        }

        private int _CancelQuantity;

        public int CancelQuantity
        {
            get => _CancelQuantity;
            set => UpdateProperty(ref _CancelQuantity, value);
        }

        private int _CancelCount;

        public int CancelCount
        {
            get => _CancelCount;
            set => UpdateProperty(ref _CancelCount, value);
        }

        private int _UnsplitCount;

        public int UnsplitCount
        {
            get => _UnsplitCount;
            set => UpdateProperty(ref _UnsplitCount, value);
        }

        /// <summary>
        /// Starts null, as does _IsGroup below.
        /// </summary>
        private string _OrderDate;

        public string OrderDate
        {
            get => _OrderDate;
            set => UpdateProperty(ref _OrderDate, value);
        }

        /// <summary>
        /// Starts null, so assigning null to a fresh row is no change and IsGroupText stays
        /// string.Empty; assigning "0" is a change and sets the no text.
        /// </summary>
        private string _IsGroup;

        public string IsGroup
        {
            get => _IsGroup;
            set
            {
                if (_IsGroup != value)
                {
                    _IsGroup = value;
                    // Only the exact string "1" counts as yes: string.Equals is ordinal, so " 1",
                    // "01" or "true" all produce the Res_No resource text.
                    if (string.Equals("1", value))
                    {
                        IsGroupText = "Res_Yes".GetResource();
                    }
                    else
                    {
                        IsGroupText = "Res_No".GetResource();
                    }
                    OnPropertyChanged(nameof(IsGroup));
                }
            }
        }

        /// <summary>
        /// Holds the GetResource result for Res_Yes or Res_No, or string.Empty until IsGroup first
        /// changes.
        /// </summary>
        public string IsGroupText { get; set; } = string.Empty;

        private int _DataRows;

        public int DataRows
        {
            get => _DataRows;
            set => UpdateProperty(ref _DataRows, value);
        }

        /// <summary>
        /// Starts String.Empty, so, as with Exchange, a fresh row ignores an assignment of "".
        /// </summary>
        private string _AssetType = String.Empty;

        public string AssetType
        {
            get => _AssetType;
            set
            {
                if (_AssetType != value)
                {
                    _AssetType = value;
                    // AssetTypeText is taken from AssetTypeToNameUIKeyMap or falls back to the
                    // code.
                    if (OTCServiceUtils.AssetTypeToNameUIKeyMap.ContainsKey(value))
                    {
                        AssetTypeText = OTCServiceUtils.AssetTypeToNameUIKeyMap[value];
                    }
                    else
                    {
                        AssetTypeText = value;
                    }
                    OnPropertyChanged(nameof(AssetType));
                }
            }
        }

        public string AssetTypeText { get; set; } = String.Empty;

        /// <summary>
        /// Set directly; it is not computed here from DealAmount and DealQuantity.
        /// </summary>
        private UIPrice _DealAvgPrice = OTCServiceUtils.DefRnfValue;

        public UIPrice DealAvgPrice
        {
            get => _DealAvgPrice;
            set => UpdateProperty(ref _DealAvgPrice, value);
        }
    }
}
