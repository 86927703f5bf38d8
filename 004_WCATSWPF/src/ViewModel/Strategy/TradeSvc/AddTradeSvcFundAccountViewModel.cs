/*
 * Drives a dialog that logs in one fund account under the single account type offered. Both the
 * Login and Enter commands call CATSAccountInfoAdapter.TradeAcctLogin with the trimmed account
 * text. Success sets LoginResult to 0, which raises PledgeFundAccountLoginResultChanged for owners
 * of the dialog; failure shows the returned error text. LoginInprogress stays true for the whole
 * call and, together with the non-blank account check, gates both commands.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;

using CATSBizManager_CSharp;

using WCATSWPF.Common;
using WCATSWPF.CATSAdapter;
using WCATSWPF.ViewModel.Strategy.CreditAlgoClosePosition;

using EventHandler = System.EventHandler;

namespace WCATSWPF.ViewModel.Strategy.TradeSvc
{
    /// <summary>
    /// 手工操作质押资金账户
    /// </summary>
    public class AddTradeSvcFundAccountViewModel : CloseableViewModel
    {
        /// <summary>
        /// Raised from the LoginResult setter only when the value changes. After a first success
        /// LoginResult stays 0, so a later successful login raises nothing.
        /// </summary>
        public event EventHandler PledgeFundAccountLoginResultChanged;//登录结果改变触发事件

        private string _AccountType = string.Empty;//账户类型
        public string AccountType//账户类型
        {
            get { return _AccountType; }
            set
            {
                if (_AccountType != value)
                {
                    _AccountType = value;
                    OnPropertyChanged(nameof(AccountType));
                }
            }
        }

        private string _FundAccount = string.Empty;//账户名称
        public string FundAccount
        {
            get { return _FundAccount; }
            set
            {
                if (_FundAccount != value)
                {
                    _FundAccount = value;
                    OnPropertyChanged(nameof(FundAccount));
                }
            }
        }

        /// <summary>
        /// Starts at -1. DoLogin sets it to 0 on success and leaves it unchanged on failure.
        /// </summary>
        private int _LoginResult = -1;//与后台交互结果 0表示成功，非0失败 -1表示未交互
        public int LoginResult
        {
            get { return _LoginResult; }
            set
            {
                if (_LoginResult != value)
                {
                    _LoginResult = value;
                    OnPropertyChanged(nameof(LoginResult));
                    PledgeFundAccountLoginResultChanged?.Invoke(this, new System.EventArgs());
                }
            }
        }

        private AccountTypeViewModel _SelectedAccountType;//选中的账户类型
        public AccountTypeViewModel SelectedAccountType
        {
            get { return _SelectedAccountType; }
            set
            {
                if (_SelectedAccountType != value)
                {
                    _SelectedAccountType = value;
                    // The new value is dereferenced here, so this property must not be set to
                    // null.
                    AccountType = SelectedAccountType.AccountType;
                    OnPropertyChanged(nameof(SelectedAccountType));
                }
            }
        }

        private List<AccountTypeViewModel> _AccountTypeList;//账户类型列表
        public List<AccountTypeViewModel> AccountTypeList
        {
            get { return _AccountTypeList; }
            set
            {
                if (_AccountTypeList != value)
                {
                    _AccountTypeList = value;
                    OnPropertyChanged(nameof(AccountTypeList));
                }
            }
        }

        private bool _LoginInprogress;
        public bool LoginInprogress
        {
            get { return _LoginInprogress; }
            set
            {
                if (_LoginInprogress != value)
                {
                    _LoginInprogress = value;
                    OnPropertyChanged(nameof(LoginInprogress));
                }
            }
        }

        private ICommand _LoginCommand;
        public ICommand LoginCommand
        {
            get
            {
                // Created on first read and reused. Its can-execute check disables Login while a
                // call runs or the account is blank.
                if (_LoginCommand == null)
                    _LoginCommand = new RelayCommand(param =>
                    {
                        DoLogin(FundAccount.Trim());
                    }, param =>
                    {
                        return !LoginInprogress && CanOperate();
                    });

                return _LoginCommand;
            }
        }

        private ICommand _EnterCommand;
        public ICommand EnterCommand
        {
            get
            {
                // Has no can-execute check, so Enter always runs. When CanOperate is true it logs
                // in; when the account is blank or a login is running, it moves keyboard focus to
                // the next element instead.
                if (_EnterCommand == null)
                    _EnterCommand = new RelayCommand(param =>
                    {
                        if (CanOperate())
                        {
                            DoLogin(FundAccount.Trim());
                        }
                        else
                        {
                            if (Keyboard.FocusedElement is UIElement element)
                                element.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                        }
                    }, null);

                return _EnterCommand;
            }
        }

        public bool CanOperate()
        {
            // False while a login runs, so a second Enter during a login starts no other login.
            return !LoginInprogress && ValidateAccount() == null;
        }

        public AddTradeSvcFundAccountViewModel() : base()
        {
            AccountTypeList = new List<AccountTypeViewModel>
            {
                new AccountTypeViewModel(){AccountType = CATSBizBase.ACCT_TYPE_HS_STOCK_CLOSE}
            };
            // The selection is a new object, not the list entry. Its AccountType is set afterwards
            // without going through this class's setter, so the AccountType property keeps the new
            // object's initial value. DoLogin reads SelectedAccountType.AccountType, so logins use
            // the close type regardless.
            SelectedAccountType = new AccountTypeViewModel();
            //设置账户类型
            SelectedAccountType.AccountType = CATSBizBase.ACCT_TYPE_HS_STOCK_CLOSE;
        }

        private async void DoLogin(string operatorNo)
        {
            // Set before the await so both commands are blocked during the call; it is cleared at
            // the end on both the success and failure paths.
            LoginInprogress = true;
            // The account text is sent as the operator number, with empty strings for the last two
            // arguments.
            CRetVal<CATSSubAcct> ret = await CATSAccountInfoAdapter.TradeAcctLogin(SelectedAccountType.AccountType, operatorNo, "", "");
            if (ret.nRetCode == 0)
            {
                LoginResult = 0;
            }
            else
            {
                // Awaiting the dispatcher operation waits for the queued call to finish before
                // LoginInprogress is cleared.
                await Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
                {
                    MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_LoginError") + ret.sErrorMsg, ResourcesHelper.GetResource("Res_Remind"), true);
                }));
            }
            LoginInprogress = false;
        }

        //验证账户名称，如果为空返回错误消息
        private string ValidateAccount()
        {
            // Whitespace-only input counts as empty, e.g. "   " fails, which matches the Trim
            // applied before login.
            if (string.IsNullOrWhiteSpace(FundAccount))
            {
                return ResourcesHelper.GetResource("Res_PleaseEnterTheAccountNumber");
            }
            return null;
        }
    }
}
