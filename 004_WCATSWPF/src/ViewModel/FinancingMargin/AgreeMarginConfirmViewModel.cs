/*
 * Holds the inputs of one confirmation request as bindable properties: account type and number,
 * credit type, symbol, term and status. Each property raises PropertyChanged through BaseViewModel
 * only when the new value differs. No property validates or depends on another, so whatever is
 * assigned is kept as it is.
 */
using WCATSWPF.CATSAdapter;
using WCATSWPF.Helper;
using WCATSWPF.Const;
using CATSBizManager_CSharp;
using static WCATSWPF.Helper.WHelper;
using System.Windows;

namespace WCATSWPF.ViewModel.FinancingMargin
{
    public class AgreeMarginConfirmViewModel : BaseViewModel
    {
        /// <summary>
        /// Backing field for AcctType despite the different spelling. Assign through AcctType so
        /// that listeners are notified.
        /// </summary>
        private string accType;
        public string AcctType
        {
            get { return accType; }
            set
            {
                if (accType != value)
                {
                    accType = value;
                    OnPropertyChanged(nameof(AcctType));
                }
            }
        }

        /// <summary>
        /// String setters compare with ordinal inequality, so switching between null and empty
        /// counts as a change and notifies.
        /// </summary>
        private string acct;
        public string Acct
        {
            get { return acct; }
            set
            {
                if (acct != value)
                {
                    acct = value;
                    OnPropertyChanged(nameof(Acct));
                }
            }
        }

        private string creditType;
        public string CreditType
        {
            get { return creditType; }
            set
            {
                if (creditType != value)
                {
                    creditType = value;
                    OnPropertyChanged(nameof(CreditType));
                }
            }
        }

        private string symbol;
        public string Symbol
        {
            get { return symbol; }
            set
            {
                if (symbol != value)
                {
                    symbol = value;
                    OnPropertyChanged(nameof(Symbol));
                }
            }
        }

        /// <summary>
        /// An int that starts at 0 and is compared exactly, unlike the string CompactTerm of
        /// AgreeMarginConfirmRspViewModel.
        /// </summary>
        private int compactTerm;
        public int CompactTerm
        {
            get { return compactTerm; }
            set
            {
                if (compactTerm != value)
                {
                    compactTerm = value;
                    OnPropertyChanged(nameof(CompactTerm));
                }
            }
        }

        private string status;
        public string Status
        {
            get { return status; }
            set
            {
                if (status != value)
                {
                    status = value;
                    OnPropertyChanged(nameof(Status));
                }
            }
        }

    }
}
