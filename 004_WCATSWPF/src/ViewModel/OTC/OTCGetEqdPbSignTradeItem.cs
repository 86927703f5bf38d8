/*
 * Holds one OTC sign-trade row as string properties, most of which pass their new value through
 * UpdateProperty from BindableBase. Only TRADE_DATE and TRADE_ID lack [JsonIgnore], so
 * Newtonsoft.Json reads and writes just those two. Every other field, including the display texts,
 * is filled and read in code only. Setting IS_PTH, PAYOFF_CCY or SETTLE_CCY to a new value also
 * recomputes a matching display string, so those texts change only when their source property
 * does.
 */
using WCATSWPF.Common;
using Newtonsoft.Json;

namespace WCATSWPF.ViewModel.OTC
{
    public class OTCGetEqdPbSignTradeItem : BindableBase
    {
        private string? _PARTY_ID;
        /// <summary>
        /// Newtonsoft.Json skips this when both reading and writing, so a party id in incoming JSON
        /// is never loaded into it.
        /// </summary>
        [JsonIgnore]
        public string? PARTY_ID 
        {
            get { return _PARTY_ID; }
            set { UpdateProperty(ref _PARTY_ID, value); }
        }

        private string? _TRADE_DATE;
        /// <summary>
        /// One of the two properties Newtonsoft.Json serializes, along with TRADE_ID.
        /// </summary>
        public string? TRADE_DATE
        {
            get { return _TRADE_DATE; }
            set { UpdateProperty(ref _TRADE_DATE, value); }
        }

        private string? _IS_PTH;
        [JsonIgnore]
        public string? IS_PTH
        {
            get { return _IS_PTH; }
            set
            {
                // Assigning the current value returns early, so neither IsPthText nor the
                // notification is touched.
                if (_IS_PTH != value)
                {
                    _IS_PTH = value;
                    // Only the exact string "0" maps to the Res_No resource. Any other value, such
                    // as "1", an empty string or null, maps to Res_Yes.
                    IsPthText = value == "0" ? ResourcesHelper.GetResource("Res_No") : ResourcesHelper.GetResource("Res_Yes");
                    OnPropertyChanged(nameof(IS_PTH));
                }
            }
        }
        /// <summary>
        /// Written only by the IS_PTH setter and raises no notification of its own. It stays empty
        /// until IS_PTH changes: _IS_PTH starts as null, so assigning null is a no-op.
        /// </summary>
        [JsonIgnore]
        public string IsPthText { get; set; } = string.Empty;

        private string? _TRADE_TYPE;
        [JsonIgnore]
        public string? TRADE_TYPE
        {
            get { return _TRADE_TYPE; }
            set { UpdateProperty(ref _TRADE_TYPE, value); }
        }

        private string? _TRADE_DIR;

        [JsonIgnore]
        public string? TRADE_DIR
        {
            get { return _TRADE_DIR; }
            set { UpdateProperty(ref _TRADE_DIR, value); }
        }

        /// <summary>
        /// Starts as an empty string, while the other backing fields start as null.
        /// </summary>
        private string? _NOTIONAL = string.Empty;

        [JsonIgnore]
        public string? NOTIONAL
        {
            get { return _NOTIONAL; }
            set { UpdateProperty(ref _NOTIONAL, value); }
        }

        private string? _UNWIND_CASH;
        [JsonIgnore]
        public string? UNWIND_CASH { 
            get { return _UNWIND_CASH; }
            set { UpdateProperty(ref _UNWIND_CASH, value); }
        }

        private string? _TRADE_ID;

        public string? TRADE_ID
        {
            get { return _TRADE_ID; }
            set { UpdateProperty(ref _TRADE_ID, value); }
        }

        private string? _STRIKE_DATE;
        [JsonIgnore]
        public string? STRIKE_DATE
        {
            get { return _STRIKE_DATE; }
            set { UpdateProperty(ref _STRIKE_DATE, value); }
        }

        private string? _MATURITY_DATE;
        [JsonIgnore]
        public string? MATURITY_DATE
        {
            get { return _MATURITY_DATE; }
            set { UpdateProperty(ref _MATURITY_DATE, value); }
        }

        private string? _UNDERLYING;
        [JsonIgnore]
        public string? UNDERLYING
        {
            get { return _UNDERLYING; }
            set { UpdateProperty(ref _UNDERLYING, value); }
        }

        private string? _TRADE_PRICE;
        [JsonIgnore]
        public string? TRADE_PRICE { 
            get { return _TRADE_PRICE; }
            set { UpdateProperty(ref _TRADE_PRICE, value); }
        }

        private string? _PAYOFF_CCY;
        [JsonIgnore]
        public string? PAYOFF_CCY 
        {
            get { return _PAYOFF_CCY; }
            set
            {
                if (_PAYOFF_CCY != value)
                {
                    _PAYOFF_CCY = value;
                    // A code found in the map is shown as the map's value. A code absent from the
                    // map is shown unchanged, so an unknown code displays as itself.
                    PayoffCcyText = OTCServiceUtils.CurrencyCodeToNameUIKeyMap.ContainsKey(value) ? OTCServiceUtils.CurrencyCodeToNameUIKeyMap[value] : value;
                    OnPropertyChanged(nameof(PAYOFF_CCY));
                }
            }
        }

        private string? _SETTLE_CCY;
        [JsonIgnore]
        public string? SETTLE_CCY { 
            get { return _SETTLE_CCY; } 
            set
            {
                if (_SETTLE_CCY != value)
                {
                    _SETTLE_CCY = value;
                    // Same lookup as PAYOFF_CCY, but the result is written to SettltCcyText.
                    SettltCcyText = OTCServiceUtils.CurrencyCodeToNameUIKeyMap.ContainsKey(value) ? OTCServiceUtils.CurrencyCodeToNameUIKeyMap[value] : value;
                    OnPropertyChanged(nameof(SETTLE_CCY));
                }
            }
        }
        /// <summary>
        /// Unlike PayoffCcyText, it has no initializer, so it stays null until SETTLE_CCY first
        /// changes.
        /// </summary>
        [JsonIgnore]
        public string SettltCcyText { get; set; }
        [JsonIgnore]
        public string PayoffCcyText { get; set; } = string.Empty;

        private string? _RECEIVABLE_RATE;
        [JsonIgnore]
        public string? RECEIVABLE_RATE { 
            get { return _RECEIVABLE_RATE; }
            set { UpdateProperty(ref _RECEIVABLE_RATE, value); }
        }
        /// <summary>
        /// PRODUCT_TYPE and REMARK are plain auto-properties, so assigning them raises no change
        /// notification.
        /// </summary>
        [JsonIgnore]
        public string? PRODUCT_TYPE { 
            get; 
            set; 
        }

        [JsonIgnore]
        public string? REMARK { 
            get; 
            set; 
        }
    }
}
