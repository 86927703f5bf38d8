/*
 * Holds one symbol row with its exchange, asset type, currency, tick and lot sizes, time zone and
 * UIPrice multiplier and denominator. Only Exchange is translated: its setter stores the mapped or
 * raw text in ExchangeText before raising OnPropertyChanged. SymbolWithNameAndExchange and
 * ToString build the same display line from Symbol, SymbolShortName and ExchangeText.
 */
using System;
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.OTC
{
    public class OTCGetWhiteListSwapOrdItemViewModel : BindableBase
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

        private string _Exchange = string.Empty;
        public string Exchange
        {
            get => _Exchange;
            set
            {
                if (_Exchange != value)
                {
                    _Exchange = value;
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

        public string ExchangeText { get; set; } = String.Empty;

        /// <summary>
        /// Unlike the asset-type properties on sibling rows, this one goes through UpdateProperty
        /// with no text translation, so only the raw code is stored.
        /// </summary>
        private string _AssetType = String.Empty;

        public string AssetType
        {
            get => _AssetType;
            set => UpdateProperty(ref _AssetType, value);
        }

        /// <summary>
        /// Denominator and Multiplier start from OTCServiceUtils.DefRnfValue like the other UIPrice
        /// fields.
        /// </summary>
        private UIPrice _Denominator = OTCServiceUtils.DefRnfValue;

        public UIPrice Denominator
        {
            get => _Denominator;
            set => UpdateProperty(ref _Denominator, value);
        }

        private string _CcyCode = String.Empty;

        public string CcyCode
        {
            get => _CcyCode;
            set => UpdateProperty(ref _CcyCode, value);
        }

        private string _Spell = String.Empty;

        public string Spell
        {
            get => _Spell;
            set => UpdateProperty(ref _Spell, value);
        }

        private double _TickSize;

        public double TickSize
        {
            get => _TickSize;
            set => UpdateProperty(ref _TickSize, value);
        }

        private double _RoundLotSize;

        public double RoundLotSize
        {
            get => _RoundLotSize;
            set => UpdateProperty(ref _RoundLotSize, value);
        }

        private string _BJTimeZone;

        public string BJTimeZone
        {
            get => _BJTimeZone;
            set => UpdateProperty(ref _BJTimeZone, value);
        }

        private UIPrice _Multiplier = OTCServiceUtils.DefRnfValue;

        public UIPrice Multiplier
        {
            get => _Multiplier;
            set => UpdateProperty(ref _Multiplier, value);
        }

        /// <summary>
        /// Computed on each read from the current values, joined by four spaces. Example: Symbol
        /// "A1", SymbolShortName "Alpha" and ExchangeText "X" give "A1    Alpha    X"; a null
        /// SymbolShortName interpolates as empty, leaving eight spaces in a row.
        /// </summary>
        public string SymbolWithNameAndExchange => $"{Symbol}    {SymbolShortName}    {ExchangeText}";

        /// <summary>
        /// Returns the same text as SymbolWithNameAndExchange, so anything that displays the item
        /// through ToString shows the same line.
        /// </summary>
        public override string ToString()
        {
            return $"{Symbol}    {SymbolShortName}    {ExchangeText}";
        }
    }
}
