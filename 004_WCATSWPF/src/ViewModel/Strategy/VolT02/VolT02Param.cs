/*
 * Bindable parameters of one VolT02 instance, kept as a long side and a short side. Each side has
 * an account type, account, stock account, account description, trade side, target amount and
 * target quantity; MaxNetAmt and SubAlgoId are shared. Most setters notify through UpdateProperty.
 * TradeSideShort checks for a change itself, notifies, then calls the virtual SetAlgoParam hook.
 * That hook is empty here and can be overridden by a subclass.
 */
using WCATSWPF.Common;
using WCATSWPF.Const;

namespace WCATSWPF.ViewModel.Strategy.VolT02
{
    public class VolT02Param : BindableBase
    {
        private string _AcctTypeLong = string.Empty;
        public string AcctTypeLong
        {
            get => _AcctTypeLong;
            set => this.UpdateProperty(ref _AcctTypeLong, value);
        }

        private string _AcctLong = string.Empty;
        public string AcctLong
        {
            get => _AcctLong;
            set => this.UpdateProperty(ref _AcctLong, value);
        }

        private string _AcctTypeShort = string.Empty;
        public string AcctTypeShort
        {
            get => _AcctTypeShort;
            set => this.UpdateProperty(ref _AcctTypeShort, value);
        }

        private string _AcctShort = string.Empty;
        public string AcctShort
        {
            get => _AcctShort;
            set => this.UpdateProperty(ref _AcctShort, value);
        }

        private string _TradeSideLong = string.Empty;
        public string TradeSideLong
        {
            get => _TradeSideLong;
            set => this.UpdateProperty(ref _TradeSideLong, value);
        }

        private string _TradeSideShort = string.Empty;
        public string TradeSideShort
        {
            get => _TradeSideShort;
            set
            {
                // Both the notification and SetAlgoParam are skipped when the value is unchanged;
                // SetAlgoParam runs only after listeners have seen the new value.
                if (_TradeSideShort != value)
                {
                    _TradeSideShort = value;
                    OnPropertyChanged(nameof(TradeSideShort));
                    SetAlgoParam();
                }
            }
        }

        /// <summary>
        /// Zero means no amount target. The instance view model then uses TargetQtyLong for its
        /// progress, or shows 0 if that is also zero.
        /// </summary>
        private double _TargetAmtLong = 0;
        public double TargetAmtLong
        {
            get => _TargetAmtLong;
            set => this.UpdateProperty(ref _TargetAmtLong, value);
        }

        private double _TargetAmtShort = 0;
        public double TargetAmtShort 
        {
            get => _TargetAmtShort;
            set => this.UpdateProperty(ref _TargetAmtShort, value);
        }

        /// <summary>
        /// Matters only for progress when TargetAmtLong is not above zero.
        /// </summary>
        private long _TargetQtyLong = 0;
        public long TargetQtyLong
        {
            get => _TargetQtyLong;
            set => this.UpdateProperty(ref _TargetQtyLong, value);
        }

        private long _TargetQtyShort = 0;
        public long TargetQtyShort
        {
            get => _TargetQtyShort;
            set => this.UpdateProperty(ref _TargetQtyShort, value);
        }

        private double _MaxNetAmt = 0;
        public double MaxNetAmt
        {
            get => _MaxNetAmt;
            set => this.UpdateProperty(ref _MaxNetAmt, value);
        }

        private string _StockAcctLong = string.Empty;
        public string StockAcctLong
        {
            get => _StockAcctLong;
            set => this.UpdateProperty(ref _StockAcctLong, value);
        }

        private string _StockAcctShort = string.Empty;
        public string StockAcctShort
        {
            get => _StockAcctShort;
            set => this.UpdateProperty(ref _StockAcctShort, value);
        }

        private string _SubAlgoId = string.Empty;
        public string SubAlgoId
        {
            get => _SubAlgoId;
            set => this.UpdateProperty(ref _SubAlgoId, value);
        }

        /// <summary>
        /// When the category view's long grouping is on, it groups rows by the path
        /// Param.AcctLongDesc, so this text becomes the group header value.
        /// </summary>
        private string _AcctLongDesc = string.Empty;
        public string AcctLongDesc
        {
            get => _AcctLongDesc;
            set => this.UpdateProperty(ref _AcctLongDesc, value);
        }

        /// <summary>
        /// Used the same way as the short-side grouping key, Param.AcctShortDesc.
        /// </summary>
        private string _AcctShortDesc = string.Empty;
        public string AcctShortDesc
        {
            get => _AcctShortDesc;
            set => this.UpdateProperty(ref _AcctShortDesc, value);
        }
        /// <summary>
        /// Empty here; in the shown code it is called only from the TradeSideShort setter.
        /// </summary>
        protected virtual void SetAlgoParam()
        {
        }
    }
}
