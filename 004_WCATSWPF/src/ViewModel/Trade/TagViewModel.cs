/*
 * A bindable record for a tag, holding an account, the account type, a tag id and a tag name. Each
 * setter stores the value and raises PropertyChanged only when the new string differs by value.
 * Assigning an equal string, or null over null, triggers no binding refresh.
 */
using WCATSCS;
using WCATSWPF.Common;
using WCATSWPF.ViewModel.Trade.T0TS;

namespace WCATSWPF.ViewModel.Trade
{
    public class TagViewModel : BindableBase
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
                    // The string passed to OnPropertyChanged must match the property name exactly,
                    // or views bound to Acct will not update.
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
        /// Neither TagId nor TagName is validated. Null and empty strings are stored and compared
        /// like any other value.
        /// </summary>
        private string _TagId;
        public string TagId
        {
            get { return _TagId; }
            set
            {
                if (_TagId != value)
                {
                    _TagId = value;
                    OnPropertyChanged("TagId");
                }
            }
        }

        private string _TagName;
        public string TagName
        {
            get { return _TagName; }
            set
            {
                if (_TagName != value)
                {
                    _TagName = value;
                    OnPropertyChanged("TagName");
                }
            }
        }
    }
}
