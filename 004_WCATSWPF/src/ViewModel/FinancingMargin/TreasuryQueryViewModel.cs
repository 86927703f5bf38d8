/*
 * Runs the entrust query for the credit account selected on the page. The initial setup and each
 * AccountChanged event copy the current account's type and number into EntrustVm and call
 * QueryApply. RefreshCommand repeats the query for whichever account was copied last.
 */
using System;
using System.Windows.Input;
using WCATSWPF.Common;
using WCATSWPF.ViewModel.Trade;

namespace WCATSWPF.ViewModel.FinancingMargin
{
    public class TreasuryQueryViewModel:BaseViewModel
    {
        /// <summary>
        /// EntrustVm must exist before SetParamViewModeAccountInfo runs, because that method writes
        /// to it. The null check is always true here since the field starts null.
        /// </summary>
        public TreasuryQueryViewModel()
        {

            AccountComprehensiveInfo = new CreditAccountComprehensiveInfoViewModel();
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
            // With no current account, nothing is copied or queried, and EntrustVm keeps the
            // previous account.
            if (AccountComprehensiveInfo.CurrentAccount != null)
            {
                EntrustVm.AccountType = AccountComprehensiveInfo.CurrentAccount.AcctType;
                EntrustVm.Account = AccountComprehensiveInfo.CurrentAccount.Account;
                EntrustVm.QueryApply();
            }
        }

        private AccountComprehensiveInfoViewModel _AccountComprehensiveInfo;
        public AccountComprehensiveInfoViewModel AccountComprehensiveInfo
        {
            get => _AccountComprehensiveInfo;
            private set
            {
                if (_AccountComprehensiveInfo != value)
                {
                    _AccountComprehensiveInfo = value;


                    OnPropertyChanged("AccountComprehensiveInfo");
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
                    entrustVm = value;
                    OnPropertyChanged("EntrustVm");
                }
            }
        }

        private System.Windows.Input.ICommand _RefreshCommand;
        public ICommand RefreshCommand
        {
            get
            {
                if (_RefreshCommand == null)
                {
                    _RefreshCommand = new RelayCommand(
                           param =>
                           {
                               Refresh();
                           }


                   );
                }
                return _RefreshCommand;
            }
        }



        /// <summary>
        /// Does not re-read the selector, so if the account has become null since the last query,
        /// the old account is queried again.
        /// </summary>
        private void Refresh()
        {
            EntrustVm.QueryApply();
        }
    }
}
