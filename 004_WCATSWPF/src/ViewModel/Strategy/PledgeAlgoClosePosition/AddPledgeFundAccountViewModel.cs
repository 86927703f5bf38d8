/*
 * Logs a fund account in through CATSAccountInfoAdapter.TradeAcctLogin, using the type held by the
 * selected account type entry, and reports success through LoginResult and
 * PledgeFundAccountLoginResultChanged. LoginCommand and EnterCommand both call DoLogin once
 * ValidateAccount accepts a non-blank fund account. LoginInprogress is raised for the length of
 * the request, and neither command starts a login while it is set. A failed login shows a
 * localized error box and leaves LoginResult unchanged.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using CATSBizManager_CSharp;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Strategy.CreditAlgoClosePosition;

namespace WCATSWPF.ViewModel.Strategy.PledgeAlgoClosePosition
{
    public class AddPledgeFundAccountViewModel: CloseableViewModel
    {
        string _AccountType = string.Empty;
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

        string _FundAccount = string.Empty;

        public string FundAccount
        {
            get
            {
                return _FundAccount;
            }
            set
            {
                if (_FundAccount != value)
                {
                    _FundAccount = value;
                    OnPropertyChanged(nameof(FundAccount));
                }
            }
        }

        AccountTypeViewModel _SelectedAccountType;
        /// <summary>
        /// Assigning a new entry copies its AccountType into AccountType before notifying. DoLogin
        /// reads the type from this entry, not from AccountType.
        /// </summary>
        public AccountTypeViewModel SelectedAccountType
        {
            get
            {
                return _SelectedAccountType;
            }
            set
            {
                if (_SelectedAccountType != value)
                {
                    _SelectedAccountType = value;
                    AccountType = SelectedAccountType.AccountType;
                    OnPropertyChanged("SelectedAccountType");
                }
            }
        }

        List<AccountTypeViewModel> _AccountTypeList;
        public List<AccountTypeViewModel> AccountTypeList
        {
            get
            {
                return _AccountTypeList;
            }
            set
            {
                if (_AccountTypeList != value)
                {
                    _AccountTypeList = value;
                    OnPropertyChanged("AccountTypeList");
                }
            }
        }

        /// <summary>
        /// Set by DoLogin around the server call.
        /// </summary>
        bool _LoginInprogress = false;
        public bool LoginInprogress
        {
            get
            {
                return _LoginInprogress;
            }
            set
            {
                if (_LoginInprogress != value)
                {
                    _LoginInprogress = value;
                    OnPropertyChanged(nameof(LoginInprogress));
                }
            }
        }
        ICommand _LoginCommand;
        public ICommand LoginCommand
        {
            get
            {
                // Cached on first use. It can execute only when no login is running and the
                // account is non-blank, because the first test rules out CanOperate's
                // LoginInprogress branch.
                if (_LoginCommand == null)
                    _LoginCommand = new RelayCommand(
                        param => DoLogin(FundAccount.Trim()),
                        param => !LoginInprogress && CanOperate()
                        );

                return _LoginCommand;
            }
        }
        ICommand _EnterCommand;
        public ICommand EnterCommand
        {
            get
            {
                // Has no can-execute test. During a login, Enter is ignored. With a non-blank
                // account it logs in, and with a blank one it moves keyboard focus to the next
                // element.
                if (_EnterCommand == null)
                    _EnterCommand = new RelayCommand(param =>
                    {
                        if (LoginInprogress) return;
                        if (CanOperate())
                        {
                            DoLogin(FundAccount.Trim());
                        }
                        else
                        {
                            UIElement el = Keyboard.FocusedElement as UIElement;
                            if (el != null)
                            {
                                el.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                            }
                        }
                    });

                return _EnterCommand;
            }
        }

        public bool CanOperate()
        {
            return LoginInprogress || ValidateAccount() == null;
        }
        /// <summary>
        /// Starts at -1 and becomes 0 on a successful login. The event fires only on a change, so
        /// the first success raises it (-1 to 0) and later successes do not.
        /// </summary>
        int _LoginResult = -1;
        public int LoginResult
        {
            get { return _LoginResult; }
            set
            {
                if (_LoginResult != value)
                {
                    _LoginResult = value;
                    OnPropertyChanged(nameof(LoginResult));
                    PledgeFundAccountLoginResultChanged?.Invoke(this, new EventArgs());
                }
            }
        }

        public event EventHandler PledgeFundAccountLoginResultChanged = null;

        /// <summary>
        /// Preselects a new entry set to the stock close type, rather than one of the list's own
        /// items.
        /// </summary>
        public AddPledgeFundAccountViewModel()
        {
            AccountTypeList = new List<AccountTypeViewModel>()
            {
                new AccountTypeViewModel{ AccountType = CATSBizBase.ACCT_TYPE_HS_STOCK_CLOSE},
                new AccountTypeViewModel{ AccountType = CATSBizBase.ACCT_TYPE_HS_HKSTOCK_CLOSE}
            };
            SelectedAccountType = new AccountTypeViewModel();
            SelectedAccountType.AccountType = CATSBizBase.ACCT_TYPE_HS_STOCK_CLOSE;
        }

        /// <summary>
        /// Lowers LoginInprogress once the awaited call returns, whether it succeeded or not. A
        /// zero nRetCode counts as success. Any other code shows the localized login-error prefix
        /// followed by sErrorMsg, posted to the application dispatcher.
        /// </summary>
        private async void DoLogin(string operatorNo)
        {
            LoginInprogress = true;
            var response = await CATSAccountInfoAdapter.TradeAcctLogin(SelectedAccountType.AccountType, FundAccount, "", "");

            if (response.nRetCode == 0)
            {
                LoginResult = 0;
            }
            else
            {
                await System.Windows.Application.Current.Dispatcher.BeginInvoke(() => {
                    MessageBoxUtils.WPFMessageBox.Show(System.ResourcesHelper.GetResource("Res_LoginError", WordsType.Sentence) + response.sErrorMsg, System.ResourcesHelper.GetResource("Res_Remind"), true);
                });
            }

            LoginInprogress = false;
        }

        /// <summary>
        /// Returns null when valid, otherwise the localized prompt to enter an account number.
        /// Empty and whitespace-only input both fail.
        /// </summary>
        private string ValidateAccount()
        {
            if (string.IsNullOrWhiteSpace(FundAccount))
            {
                return System.ResourcesHelper.GetResource("Res_PleaseEnterTheAccountNumber");
            }

            return null;
        }
    }
}
