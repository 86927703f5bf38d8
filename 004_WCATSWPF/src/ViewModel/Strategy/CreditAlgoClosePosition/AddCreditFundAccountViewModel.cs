/*
 * Drives a dialog that logs in a credit fund account typed by the user. LoginCommand and the Enter
 * key both pass the trimmed FundAccount to DoLogin, which calls
 * CATSAccountInfoAdapter.TradeAcctLogin with the ACCT_TYPE_HS_CREDIT_CLOSE type. On success
 * LoginResult is set to 0, and its setter raises CreditFundAccountLoginResultChanged for the
 * caller; on failure an error box is shown. LoginInprogress is set for the whole call and,
 * together with ValidateAccount, decides whether a new login may start.
 */
using CATSBizManager_CSharp;
using System;
using System.Windows;
using System.Windows.Input;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.Strategy.CreditAlgoClosePosition
{

    public class AddCreditFundAccountViewModel : CloseableViewModel
    {
        private string _FundAccount = string.Empty;
        /// <summary>
        /// Starts at -1, so the first successful login, which sets 0, counts as a change and fires
        /// CreditFundAccountLoginResultChanged.
        /// </summary>
        private int _LoginResult = -1;
        private bool _LoginInprogress;


        public string FundAccount
        {
            get => _FundAccount;
            set
            {
                if (_FundAccount != value)
                {
                    _FundAccount = value;
                    OnPropertyChanged("FundAccount");
                }
            }
        }

        public bool LoginInprogress
        {
            get => _LoginInprogress;
            set
            {
                if (_LoginInprogress != value)
                {
                    _LoginInprogress = value;
                    OnPropertyChanged("LoginInprogress");
                }
            }
        }
        #region 资金账户处理

        private ICommand _LoginCommand;   //每个viewModel都需要定义一个 ICommand， 之所以这们做是为 近 命令和 viewmodel的耦合性
        /// <summary>
        /// 登录指令
        /// </summary>
        public ICommand LoginCommand
        {
            get
            {
                if (_LoginCommand == null)
                {
                    _LoginCommand = new RelayCommand(param =>
                    {
                        // ValidateAccount rejects whitespace-only text, so when the can-execute
                        // check passes, the trimmed value is not empty.
                        DoLogin(this.FundAccount.Trim());
                    }, param => !LoginInprogress && CanOperate());
                }
                return _LoginCommand;
            }
        }

        private ICommand _EnterCommand;   //这里也实现了一个enter键的绑定
        /// <summary>
        /// 回车点击回调
        /// </summary>
        public ICommand EnterCommand
        {
            get
            {
                if (_EnterCommand == null)
                {
                    _EnterCommand = new RelayCommand(param =>
                    {
                        // Enter logs in only when CanOperate holds. Otherwise, for example with an
                        // empty box or a login already running, it moves keyboard focus to the
                        // next element instead.
                        if (CanOperate())
                        {
                            DoLogin(this.FundAccount.Trim());
                        }
                        else
                        {
                            if (Keyboard.FocusedElement is UIElement element)
                            {
                                element.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                            }
                        }
                    });
                }
                return _EnterCommand;
            }
        }
        #endregion
        /// <summary>
        /// False while a login is running, so neither LoginCommand nor EnterCommand starts
        /// another one.
        /// </summary>
        public bool CanOperate()
        {
            return !LoginInprogress && ValidateAccount() == null;
        }

        public int LoginResult
        {
            get => _LoginResult;
            set
            {
                // The event fires only when the value changes, so a later successful login while
                // LoginResult is already 0 raises nothing.
                if (_LoginResult != value)
                {
                    _LoginResult = value;
                    OnPropertyChanged("LoginResult");
                    CreditFundAccountLoginResultChanged?.Invoke(this, new EventArgs());
                }
            }
        }

        public event EventHandler CreditFundAccountLoginResultChanged;

        public AddCreditFundAccountViewModel()
        {

        }

        /// <summary>
        /// 登录事件
        /// </summary>
        /// <param name="operatorNo"></param>
        private async void DoLogin(string operatorNo)
        {
            this.LoginInprogress = true;
            CRetVal<CATSSubAcct> ret = await CATSAccountInfoAdapter.TradeAcctLogin(CATSBizManager_CSharp.CATSBizBase.ACCT_TYPE_HS_CREDIT_CLOSE, operatorNo,"", "");
            if (ret.nRetCode == 0)
            {
                LoginResult = 0;
            }
            else
            {
                // Awaiting the dispatcher operation holds the method here until the message call
                // on the UI thread has finished, so LoginInprogress is cleared only after that.
                await Application.Current.Dispatcher.BeginInvoke(() =>
                {
                    MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_LoginError", WordsType.UserManagement) + ret.sErrorMsg, ResourcesHelper.GetResource("Res_Remind"), true);
                });
            }
            // Cleared on both the success path and the failure path, which lets CanOperate pass
            // again.
            this.LoginInprogress = false;
        }

        private string ValidateAccount()
        {
            // Returns the prompt text when the account is missing and null otherwise; CanOperate
            // only checks for null.
            if (string.IsNullOrWhiteSpace(FundAccount))
            {
                return ResourcesHelper.GetResource("Res_PleaseEnterTheAccountNumber");
            }
            return null;
        }
    }

}
