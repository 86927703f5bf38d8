/*
 * Holds one risk-quota status row as a bindable object. Exchange and IsValid have hand-written
 * setters that, on a real change, fill a companion text property and then raise OnPropertyChanged
 * for the code; the other backed properties go through UpdateProperty.
 */
using System;
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.OTC
{
    public class OTCGetRiskQuotaStatusItemViewModel : BindableBase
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
        /// Exchange text comes from MarketTypeToNameUIKeyMap when it has the code; otherwise the
        /// code itself is shown.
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

        private double _AddQuantityLimit;

        public double AddQuantityLimit
        {
            get => _AddQuantityLimit;
            set => UpdateProperty(ref _AddQuantityLimit, value);
        }

        private string _AppNo;

        public string AppNo
        {
            get => _AppNo;
            set => UpdateProperty(ref _AppNo, value);
        }

        /// <summary>
        /// Starts null, so the first assignment of any string, even "", differs and triggers a text
        /// lookup.
        /// </summary>
        private string _IsValid;

        public string IsValid
        {
            get => _IsValid;
            set
            {
                if (_IsValid != value)
                {
                    _IsValid = value;
                    // Unlike the map lookups elsewhere, the text comes from
                    // OTCServiceUtils.EIsvalid.GetText with no fallback in this setter, so
                    // whatever that call returns for an unknown code is what IsValidText holds.
                    IsValidText = OTCServiceUtils.EIsvalid.GetText(value);
                    OnPropertyChanged(nameof(IsValid));
                }
            }
        }

        public string IsValidText { get; set; } = string.Empty;
    }
}
