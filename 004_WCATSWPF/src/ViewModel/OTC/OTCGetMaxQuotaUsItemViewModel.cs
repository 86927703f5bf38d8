/*
 * Holds one account row with an available count, a loan rate, a trade date and a valid flag as a
 * bindable object. Only the four backed properties go through UpdateProperty; the doubles start at
 * 0 and the strings at null.
 */
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.OTC
{
    public class OTCGetMaxQuotaUsItemViewModel : BindableBase
    {
        public string AcctType { get; set; } = string.Empty;

        public string Acct { get; set; } = string.Empty;

        private double _AvaCount;

        public double AvaCount
        {
            get => _AvaCount;
            set => UpdateProperty(ref _AvaCount, value);
        }

        private double _LoanRate;

        public double LoanRate
        {
            get => _LoanRate;
            set => UpdateProperty(ref _LoanRate, value);
        }

        private string _TradeDate;

        public string TradeDate
        {
            get => _TradeDate;
            set => UpdateProperty(ref _TradeDate, value);
        }

        private string _ValidFlag;

        public string ValidFlag
        {
            get => _ValidFlag;
            set => UpdateProperty(ref _ValidFlag, value);
        }
    }
}
