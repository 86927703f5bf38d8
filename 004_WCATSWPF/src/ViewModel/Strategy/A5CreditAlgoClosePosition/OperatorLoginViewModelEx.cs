/*
 * Supports an operator login form with branch, operator number and password fields. LoginCommand
 * and EnterCommand both funnel into DoLogin, which awaits CATSAccountInfoAdapter.OperatorLogin.
 * LoginInprogress is true for the duration of that call and blocks both commands. On success
 * LoginResult becomes 0, which raises LoginResultChanged for the owner. On failure an error
 * message is shown instead. CanOperate requires non-blank operator number and password. When that
 * check fails, Enter moves focus to the next field rather than logging in.
 */
using System;
using System.Windows;
using System.Windows.Input;
using CATSBizManager_CSharp;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.Strategy.A5CreditAlgoClosePosition
{
    public class OperatorLoginViewModelEx : CloseableViewModel
    {
        private string _BranchNo = string.Empty;
        private string _OperatorNo = string.Empty;
        private string _OpPassword = string.Empty;

        private bool _LoginInprogress = false;
        /// <summary>
        /// Only DoLogin sets this value, and it only ever sets 0. Once the value is 0, later
        /// successful logins raise no further change notification, because the setter skips equal
        /// values.
        /// </summary>
        private int _LoginResult = -1; //  -1未知 0成功

        public string BranchNo
        {
            get
            {
                return _BranchNo;
            }
            set
            {
                if (_BranchNo != value)
                {
                    _BranchNo = value;
                    OnPropertyChanged(nameof(BranchNo));
                }
            }
        }

        public string OperatorNo
        {
            get
            {
                return _OperatorNo;
            }
            set
            {
                if (_OperatorNo != value)
                {
                    _OperatorNo = value;
                    OnPropertyChanged(nameof(OperatorNo));
                }
            }
        }

        public string OpPassword
        {
            get
            {
                return _OpPassword;
            }
            set
            {
                if (_OpPassword != value)
                {
                    _OpPassword = value;
                    OnPropertyChanged(nameof(OpPassword));
                }
            }
        }

        /// <summary>
        /// DoLogin raises this flag before the awaited call and clears it afterwards. Both commands
        /// check the flag to prevent a second overlapping login.
        /// </summary>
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

        private ICommand _LoginCommand;
        public ICommand LoginCommand
        {
            get
            {
                if (_LoginCommand is null)
                {
                    _LoginCommand = new RelayCommand((param) =>
                    {
                        // The operator number and password are trimmed at both ends, but the
                        // branch number only at its end.
                        DoLogin(OperatorNo.Trim(), OpPassword.Trim(), BranchNo.TrimEnd());
                    },
                    (param) =>
                    {
                        // The command can execute only when no login is running and both required
                        // fields are non-blank.
                        return !LoginInprogress && CanOperate();
                    });
                }
                return _LoginCommand;
            }
        }

        private ICommand _EnterCommand;

        public ICommand EnterCommand
        {
            get
            {
                if (_EnterCommand is null)
                {
                    _EnterCommand = new RelayCommand((param) =>
                    {
                        // A second Enter press during a running login is ignored.
                        if (LoginInprogress)
                        {
                            return;
                        }
                        if (CanOperate())
                        {
                            // On this path all three values are trimmed only at their ends.
                            DoLogin(OperatorNo.TrimEnd(), OpPassword.TrimEnd(), BranchNo.TrimEnd());
                        }
                        else
                        {
                            // With incomplete input, Enter acts like Tab and moves keyboard focus
                            // to the next element.
                            if (Keyboard.FocusedElement is UIElement focusedElement)
                            {
                                focusedElement.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                            }
                        }
                    });
                }

                return _EnterCommand;
            }
        }

        public bool CanOperate()
        {
            // Because && binds tighter than ||, this returns true whenever a login is running,
            // regardless of the fields. Otherwise both validators must return null. For example,
            // OperatorNo "  " gives a message from ValidateAccount, so the result is false.
            return LoginInprogress || ValidateAccount() == null && ValidatePassword() == null;
        }

        public int LoginResult
        {
            get
            {
                return _LoginResult;
            }
            set
            {
                if (_LoginResult != value)
                {
                    _LoginResult = value;
                    OnPropertyChanged(nameof(LoginResult));
                    // LoginResultChanged fires synchronously after the property notification, and
                    // only when the value really changes.
                    if (LoginResultChanged is not null)
                    {
                        LoginResultChanged(this, new EventArgs());
                    }
                }
            }
        }

        public event EventHandler LoginResultChanged;

        public OperatorLoginViewModelEx()
        {

        }

        /// <summary>
        /// Clears LoginInprogress on both the success path and the failure path, so the commands
        /// become usable again after each attempt.
        /// </summary>
        private async void DoLogin(string operatorNo, string opPassword, string branchNo)
        {
            LoginInprogress = true;
            CRetVal<int> ret = await CATSAccountInfoAdapter.OperatorLogin(operatorNo, opPassword, branchNo);
            // A return code of 0 counts as success. Any other code shows the login-error text
            // followed by the returned sErrorMsg.
            if (ret.nRetCode == 0)
            {
                LoginResult = 0;
            }
            else
            {
                // Awaiting the dispatcher operation means LoginInprogress is cleared only after
                // the queued message-box call has finished.
                await Application.Current.Dispatcher.BeginInvoke(() =>
                {
                    MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_LoginError") + ret.sErrorMsg, ResourcesHelper.GetResource("Res_Remind"));
                });
            }
            LoginInprogress = false;
        }
        /// <summary>
        /// Returns a prompt when the branch number is blank and null otherwise.
        /// </summary>
        private string ValidateBranch()
        {
            if (string.IsNullOrWhiteSpace(BranchNo))
            {
                return "请输入营业部代码";
            }
            return null;
        }

        /// <summary>
        /// Returns null for a valid operator number and a prompt resource otherwise. CanOperate
        /// tests this result for null.
        /// </summary>
        private string ValidateAccount()
        {
            if (string.IsNullOrWhiteSpace(OperatorNo))
            {
                return ResourcesHelper.GetResource("Res_PleaseEnterTheAccountNumber");
            }
            return null;
        }

        /// <summary>
        /// Returns null when a password is present and a prompt resource when it is blank or
        /// whitespace.
        /// </summary>
        private string ValidatePassword()
        {
            if (string.IsNullOrWhiteSpace(OpPassword))
            {
                return ResourcesHelper.GetResource("Res_PleaseEnterPassword");
            }
            return null;
        }
    }
}
