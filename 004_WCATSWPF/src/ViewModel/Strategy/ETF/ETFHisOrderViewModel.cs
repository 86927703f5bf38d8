/*
 * One bindable row of the ETF creation/redemption history grid. Each price starts as the shared
 * "--" placeholder and is replaced only when a parsed number or a computed cash balance is
 * assigned. Every property except Exchange raises change notification.
 */
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.Strategy.ETF
{
    public class ETFHisOrderViewModel : BaseViewModel
    {
        /// <summary>
        /// Plain auto-property without notification, set once when the row is filled.
        /// </summary>
        public string Exchange { get; set; } = string.Empty;

        private string _SymBol;

        /// <summary>
        /// 代码
        /// </summary>
        public string Symbol
        {
            get { return _SymBol; }
            set
            {
                // The equality check skips the notification when the same symbol is assigned
                // again.
                if (_SymBol != value)
                {
                    _SymBol = value;
                    OnPropertyChanged("Symbol");
                }
            }
        }
        
        private string _date = string.Empty;

        public string Date
        {
            get { return _date; }
            set { UpdateProperty(ref _date, value); }
        }

        
        /// <summary>
        /// 现金差额
        /// </summary>
        private UIPrice _esticash = ETFHisOrderUtils.DefRnfValue;
        public UIPrice Esticash
        {
            get { return _esticash; }
            set { UpdateProperty(ref _esticash, value); }
        }

        /// <summary>
        /// 申赎额
        /// </summary>
        private UIPrice _cashdif = ETFHisOrderUtils.DefRnfValue;
        public UIPrice Cashdif
        {
            get { return _cashdif; }
            set { UpdateProperty(ref _cashdif, value); }
        }

        /// <summary>
        /// Written by the history list after loading, from this row's Cashdif and the next row's
        /// Esticash, and left at "--" for the oldest row.
        /// </summary>
        private UIPrice _CashBalance = ETFHisOrderUtils.DefRnfValue;
        
        /// <summary>潜在现金差额</summary>
        public UIPrice CashBalance
        {
            get { return _CashBalance; }
            set { UpdateProperty(ref _CashBalance, value); }
        }
    }
}
