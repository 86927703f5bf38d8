/*
 * Adds the display fields shared by position rows on top of AssetBaseInfo: symbol, full symbol,
 * name, commodity type and subtype, exchange, shell account and shareholder account. Each property
 * raises PropertyChanged only when its value actually changes.
 */
namespace WCATSWPF.ViewModel.Mine
{
    public class BasePositionViewModel : AssetBaseInfo
    {
        /// <summary>
        /// _SymbolFull starts as null, while every other field here starts as an empty string.
        /// Bindings and callers therefore see null for it until it is assigned.
        /// </summary>
        private string _SymbolFull;
        public string SymbolFull
        {
            get { return _SymbolFull; }

            set
            {
                if (_SymbolFull != value)
                {
                    _SymbolFull = value;
                    // nameof keeps the notified name tied to the property, so a rename cannot
                    // leave bindings listening for a stale name.
                    OnPropertyChanged(nameof(SymbolFull));
                }
            }
        }
        
        private string _SymbolName = string.Empty;
        public string SymbolName
        {
            get { return _SymbolName; }
            set
            {
                // This uses the UpdateProperty helper rather than the inline compare-and-notify
                // pattern the other properties use.
                this.UpdateProperty(ref _SymbolName, value);
            }
        }

        private string _CommodityType = string.Empty;
        public string CommodityType
        {
            get { return _CommodityType; }
            set
            {
                if (_CommodityType != value)
                {
                    _CommodityType = value;
                    OnPropertyChanged(nameof(CommodityType));
                }
            }
        }

        private string _CommditySubType = string.Empty;
        /// <summary>
        /// The property is spelled CommditySubType, and bindings must use that exact name.
        /// </summary>
        public string CommditySubType
        {
            get { return _CommditySubType; }
            set
            {
                if (_CommditySubType != value)
                {
                    _CommditySubType = value;
                    OnPropertyChanged(nameof(CommditySubType));
                }
            }
        }
        
        private string _Exchange = string.Empty;
        public string Exchange
        {
            get { return _Exchange; }

            set
            {
                if (_Exchange != value)
                {
                    _Exchange = value;
                    OnPropertyChanged(nameof(Exchange));
                }
            }
        }

        private string _ExtAcct = string.Empty;
        /// <summary>
        /// 壳账号
        /// </summary>
        public string ExtAcct
        {
            get { return _ExtAcct; }

            set
            {
                if (_ExtAcct != value)
                {
                    _ExtAcct = value;
                    OnPropertyChanged(nameof(ExtAcct));
                }
            }
        }

        private string _StockAcct = string.Empty;
        /// <summary>
        /// 股东账号
        /// </summary>
        public string StockAcct
        {
            get { return _StockAcct; }

            set
            {
                if (_StockAcct != value)
                {
                    // As with the other properties here, an assignment equal to the current value
                    // raises no PropertyChanged.
                    _StockAcct = value;
                    OnPropertyChanged(nameof(StockAcct));
                }
            }
        }
    }

}
