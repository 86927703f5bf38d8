/*
 * One row of a stock white list: a symbol, its long limit quantity and a reason text for a failed
 * row. Each setter raises a change notification only when the value actually differs, so assigning
 * the same value again leaves bound views untouched.
 */
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.Strategy.GYT0
{
    public class GYT0ImportWhiteListItem : BindableBase
    {
        private string _Symbol;
        public string Symbol
        {
            get => _Symbol;
            set
            {
                if (_Symbol != value)
                {
                    _Symbol = value;
                    OnPropertyChanged("Symbol");
                }
            }
        }

        /// <summary>
        /// GYT0InstancesWhiteListViewModel treats zero as missing and fills it from the matching
        /// custom row.
        /// </summary>
        private int _LongLimitQty;
        public int LongLimitQty
        {
            get => _LongLimitQty;
            set
            {
                if (_LongLimitQty != value)
                {
                    _LongLimitQty = value;
                    OnPropertyChanged("LongLimitQty");
                }
            }
        }

        private string _FailReason;
        public string FailReason
        {
            get => _FailReason;
            set
            {
                if (_FailReason != value)
                {
                    _FailReason = value;
                    OnPropertyChanged("FailReason");
                }
            }
        }
    }
}
