/*
 * Connects a credit-account selector to an entrust form. Whenever the selected account changes,
 * its type and number are copied into EntrustVm, so the form works on that account.
 */
using WCATSWPF.ViewModel.Trade;

namespace WCATSWPF.ViewModel.FinancingMargin
{
    public class AgreeMarginCancelViewModel : BaseViewModel
    {
        private AccountComprehensiveInfoViewModel _AccountComprehensiveInfo;
        public AccountComprehensiveInfoViewModel AccountComprehensiveInfo
        {
            get => _AccountComprehensiveInfo;
            private set
            {
                if (_AccountComprehensiveInfo != value)
                {
                    _AccountComprehensiveInfo = value;
                    OnPropertyChanged(nameof(AccountComprehensiveInfo));
                }
            }
        }

        private EntrustViewModel entrustVm;
        public EntrustViewModel EntrustVm
        {
            get { return entrustVm; }
            set
            {
                if (entrustVm != value)
                {
                    entrustVm = new EntrustViewModel();
                    OnPropertyChanged(nameof(EntrustVm));
                }
            }
        }

        /// <summary>
        /// The order matters: the selector is created and subscribed before the first copy, and
        /// EntrustVm must exist before SetParamViewModeAccountInfo dereferences it.
        /// </summary>
        public AgreeMarginCancelViewModel()
        {
            AccountComprehensiveInfo = new CreditAccountComprehensiveInfoViewModel();
            // The handler only repeats the copy, so the form follows every later change of
            // account.
            AccountComprehensiveInfo.AccountChanged += AccountComprehensiveInfo_AccountChanged;
            if (EntrustVm == null)
            {
                EntrustVm = new EntrustViewModel();
            }
            SetParamViewModeAccountInfo();
        }

        private void AccountComprehensiveInfo_AccountChanged(object sender, System.EventArgs e)
        {
            SetParamViewModeAccountInfo();
        }

        private void SetParamViewModeAccountInfo()
        {
            // With no current account, EntrustVm keeps whatever type and account it already had.
            if (AccountComprehensiveInfo.CurrentAccount != null)
            {
                EntrustVm.AccountType = AccountComprehensiveInfo.CurrentAccount.AcctType;
                EntrustVm.Account = AccountComprehensiveInfo.CurrentAccount.Account;
            }
        }
    }
}
