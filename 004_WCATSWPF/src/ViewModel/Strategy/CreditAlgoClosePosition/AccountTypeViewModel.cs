/*
 * Holds one account-type code for binding and displays it, through ToString, as the description
 * looked up in the account-type map, so a list of these can be shown directly as text.
 */
using WCATSWPF.Const;

namespace WCATSWPF.ViewModel.Strategy.CreditAlgoClosePosition
{
    public class AccountTypeViewModel : BaseViewModel
    {
        private string _AccountType = string.Empty;

        public string AccountType
        {
            get
            {
                return _AccountType;
            }

            set
            {
                if (_AccountType != value)
                {
                    _AccountType = value;
                    OnPropertyChanged(nameof(AccountType));
                }
            }
        }

        /// <summary>
        /// Looked up again on every read with the current code as key, so the code must be present
        /// in the map before the item is displayed.
        /// </summary>
        public string AccountTypeDesc => WConst.AlgoCloseAccountTypeMap[AccountType];

        public override string ToString()
        {
            return AccountTypeDesc;
        }
    }
}
