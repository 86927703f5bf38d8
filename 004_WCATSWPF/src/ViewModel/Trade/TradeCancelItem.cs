/*
 * A bindable record naming one order to cancel: the account, its account type and the order
 * number, exposed through ITradeCancelItem. Every setter raises PropertyChanged only on a real
 * value change.
 */
using WCATSCS;
using WCATSWPF.Common;
using WCATSWPF.ViewModel.Trade.T0TS;

namespace WCATSWPF.ViewModel.Trade
{
    public class TradeCancelItem : BaseViewModel, ITradeCancelItem
    {
        private string _Acct;
        public string Acct
        {
            get { return _Acct; }
            set
            {
                if (_Acct != value)
                {
                    _Acct = value;
                    OnPropertyChanged("Acct");
                }
            }
        }

        private string _AcctType;
        public string AcctType
        {
            get { return _AcctType; }
            set
            {
                if (_AcctType != value)
                {
                    _AcctType = value;
                    OnPropertyChanged("AcctType");
                }
            }
        }

        /// <summary>
        /// The order number is kept as text, with no parsing or format check. The name literal in
        /// OnPropertyChanged must stay in step with this property's name for bindings to refresh.
        /// </summary>
        private string _OrderNoToCancel;
        public string OrderNoToCancel
        {
            get { return _OrderNoToCancel; }
            set
            {
                if (_OrderNoToCancel != value)
                {
                    _OrderNoToCancel = value;
                    OnPropertyChanged("OrderNoToCancel");
                }
            }
        }
    }
}
