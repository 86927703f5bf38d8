/*
 * Holds one account's branch, client and fund-account strings for display, plus per-row flags for
 * selection, editability and deletion. Every string starts empty rather than null. Each setter
 * stores the value and raises a change notification only when the new value differs from the
 * stored one, so repeated assignments of equal data stay silent.
 */
namespace WCATSWPF.ViewModel.Strategy.A5CreditAlgoClosePosition
{
    public class AccountInfoViewModel:BaseViewModel, ISelectableItem
    {
        private string _branchNo = string.Empty;
        private string _branchName = string.Empty;
        private string _clientName = string.Empty;
        private string _clientStatus = string.Empty;
        private string _fullName = string.Empty;
        private string _clientId = string.Empty;
        private string _accountType = string.Empty;
        private string _accountName = string.Empty;
        private string _fundAccount = string.Empty;
        private string _fundDesc = string.Empty;

        public string BranchNo
        {
            get { return _branchNo; }
            set
            {
                // String != compares content, not reference, so assigning an equal string from
                // another source raises no notification.
                if (_branchNo != value)
                {
                    _branchNo = value;
                    OnPropertyChanged("BranchNo");
                }
            }
        }
        public string BranchName
        {
            get { return _branchName; }
            set
            {
                if (_branchName != value)
                {
                    _branchName = value;
                    OnPropertyChanged("BranchName");
                }
            }
        }
        public string ClientName
        {
            get { return _clientName; }
            set
            {
                if (_clientName != value)
                {
                    _clientName = value;
                    OnPropertyChanged("ClientName");
                }
            }
        }
        public string ClientStatus
        {
            get { return _clientStatus; }
            set
            {
                if (_clientStatus != value)
                {
                    _clientStatus = value;
                    OnPropertyChanged("ClientStatus");
                }
            }
        }
        public string FullName
        {
            get { return _fullName; }
            set
            {
                if (_fullName != value)
                {
                    _fullName = value;
                    OnPropertyChanged("FullName");
                }
            }
        }
        public string ClientId
        {
            get { return _clientId; }
            set
            {
                if (_clientId != value)
                {
                    _clientId = value;
                    OnPropertyChanged("ClientId");
                }
            }
        }
        public string AccountType
        {
            get { return _accountType; }
            set
            {
                if (_accountType != value)
                {
                    _accountType = value;
                    OnPropertyChanged("AccountType");
                }
            }
        }
        public string AccountName
        {
            get { return _accountName; }
            set
            {
                if (_accountName != value)
                {
                    _accountName = value;
                    OnPropertyChanged("AccountName");
                }
            }
        }
        public string FundAccount
        {
            get { return _fundAccount; }
            set
            {
                if (_fundAccount != value)
                {
                    _fundAccount = value;
                    OnPropertyChanged("FundAccount");
                }
            }
        }

        /// <summary>
        /// Has no setter and no notification of its own; it is rebuilt from FundAccount and
        /// FullName on every read, e.g. "100" and "A" give "100(A)", and two empty fields give
        /// "()".
        /// </summary>
        public string FundDesc
        {
            get { return FundAccount + "(" + FullName + ")"; }
        }

        /// <summary>
        /// Protected so a subclass can change selection directly without raising a notification;
        /// starts unselected.
        /// </summary>
        protected bool _IsSelected = false;
        public bool IsSelected
        {
            get { return _IsSelected; }
            set
            {
                if (_IsSelected != value)
                {
                    _IsSelected = value;
                    this.OnPropertyChanged("IsSelected");
                }
            }
        }

        /// <summary>
        /// Starts true, so a new row is editable until something clears it.
        /// </summary>
        protected bool _IsCurrentEditable = true;
        public bool IsCurrentEditable
        {
            get { return _IsCurrentEditable; }
            set
            {
                if (_IsCurrentEditable != value)
                {
                    _IsCurrentEditable = value;
                    this.OnPropertyChanged("IsCurrentEditable");
                }
            }
        }


        /// <summary>
        /// Starts false; the setter only flags the row and removes nothing itself.
        /// </summary>
        private bool _isDelete = false;
        public bool IsDelete
        {
            get { return _isDelete; }

            set
            {
                if (_isDelete != value)
                {
                    _isDelete = value;
                    OnPropertyChanged("IsDelete");
                }
            }
        }
    }
}
