/*
 * Holds one stock account together with its main-account flag and exchange, and displays them for
 * a list as a single line through ToString. Each setter raises PropertyChanged only when its value
 * actually changes.
 */
using WCATSWPF.Common;
using WCATSWPF.Const;

namespace WCATSWPF.ViewModel.Strategy.CreditAlgoClosePosition
{
    public class StockAccountViewModel : BindableBase
    {
        private string _StockAccount = string.Empty;

        public string StockAccount
        {
            get
            {
                return _StockAccount;
            }

            set
            {
                if (_StockAccount != value)
                {
                    _StockAccount = value;
                    OnPropertyChanged(nameof(StockAccount));
                }
            }
        }

        private string _MainFlag = string.Empty;

        public string MainFlag
        {
            get
            {
                return _MainFlag;
            }

            set
            {
                if (_MainFlag != value)
                {
                    _MainFlag = value;
                    OnPropertyChanged(nameof(MainFlag));
                }
            }
        }

        private string _Exchange = string.Empty;

        public string Exchange
        {
            get
            {
                return _Exchange;
            }

            set
            {
                if (_Exchange != value)
                {
                    _Exchange = value;
                    OnPropertyChanged(nameof(Exchange));
                }
            }
        }

        /// <summary>
        /// Joins the account, the flag's description from the main-flag map and the exchange with
        /// single spaces. For example, account A1, flag description D and exchange X give "A1 D X".
        /// MainFlag must be a key of that map, and this text is not notified when its parts change.
        /// </summary>
        public string StockAccountWithMainFlag => $"{StockAccount} {WConst.CreditAlgoCloseMainFlagMap[MainFlag]} {Exchange}";

        public override string ToString()
        {
            return StockAccountWithMainFlag;
        }
    }
}
