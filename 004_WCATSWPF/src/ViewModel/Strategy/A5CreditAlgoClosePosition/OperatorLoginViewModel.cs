/*
 * Backs the operator login dialog: it holds the operator number and password and exposes a login
 * command and an Enter-key command. Both commands trim the input and call DoLogin, which holds
 * LoginInprogress during the adapter call. On success it sets LoginResult, raising
 * LoginResultChanged; on failure it shows the error message. When the fields are incomplete, Enter
 * moves keyboard focus to the next element.
 */
using CATSBizManager_CSharp;
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.Strategy.A5CreditAlgoClosePosition
{
    /// <summary>
    /// Operator login
    /// </summary>
    public class OperatorLoginViewModel : CloseableViewModel
    {
        #region property
        private string _OperatorNo = string.Empty;
        public string OperatorNo 
        {
            get => _OperatorNo; 
            set 
            {
                if (_OperatorNo != value)
                {
                    _OperatorNo = value; 
                    OnPropertyChanged(nameof(OperatorNo));
                }
            } 
        }

        private string _OpPassword = string.Empty;
        public string OpPassword {
            get => _OpPassword; 
            set 
            {
                if (_OpPassword != value)
                {
                    _OpPassword = value; 
                    OnPropertyChanged(nameof(OpPassword));
                }
            }
        }

        private bool _LoginInprogress;
        public bool LoginInprogress { 
            get => _LoginInprogress; 
            set 
            {
                if (_LoginInprogress != value)
                {
                    _LoginInprogress = value; 
                    OnPropertyChanged(nameof(LoginInprogress));
                }
            }
        }
        #endregion

        #region command
        private ICommand _LoginCommand;
        public ICommand LoginCommand {
            get 
            {
                if (_LoginCommand == null)
                {
                    // Gated by LoginInprogress and CanOperate, so the button is disabled while a
                    // login runs or while either field is blank.
                    _LoginCommand = new RelayCommand(param => {
                    DoLogin(OperatorNo.Trim(), OpPassword.Trim());
                    }, param => !LoginInprogress 
                    && CanOperate()
                    );
                }
                return _LoginCommand;
            }
        }
        private ICommand _EnterCommand;
        public ICommand EnterCommand
        {
            get
            {
                if (_EnterCommand == null)
                {
                    // This command has no can-execute delegate. When both fields are filled, Enter
                    // logs in; otherwise focus moves from the focused element to the next one, for
                    // example from the operator box to the password box.
                    _EnterCommand = new RelayCommand(param => {
                        if (CanOperate())
                        {
                             DoLogin(OperatorNo.Trim(), OpPassword.Trim());
                        }
                        else
                        {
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
        /// <summary>
        /// Login is enabled only when both fields hold more than whitespace. While a login is
        /// running this returns false, so neither LoginCommand nor EnterCommand starts another.
        /// </summary>
        public bool CanOperate()
        {
            return !LoginInprogress && (ValidateAccount() == null && ValidatePassword() == null);
        }



        /// <summary>
        /// Starts at -1 and is assigned only the success code 0. Because the setter raises
        /// LoginResultChanged only on a change, the event fires on the first successful login and
        /// not on later ones.
        /// </summary>
        private int _LoginResult = -1;
        public int LoginResult
        {
            get => _LoginResult;
            set
            {
                if (_LoginResult != value)
                {
                    _LoginResult = value;
                    OnPropertyChanged(nameof(LoginResult)); // 通知属性变化
                    LoginResultChanged?.Invoke(this, new EventArgs());
                }
            }
        }
        #endregion

        #region event
        public event EventHandler LoginResultChanged;

        #endregion
        #region constructor
        public OperatorLoginViewModel()
        {
        }
        #endregion

        /// <summary>
        /// async void, so callers cannot await the result; the outcome arrives through LoginResult
        /// and the failure message.
        /// </summary>
        private async void DoLogin(string operatorNo, string opPassword)
        {
            LoginInprogress = true;
            CRetVal<int> result= await CATSAccountInfoAdapter.OperatorLogin(operatorNo, opPassword,"");
            if (result.nRetCode == 0)
            {
                LoginResult=result.nRetCode;	   
            }
            else 
            {
                // Shows the failure on the UI thread and waits for the dispatched operation to
                // finish before the in-progress flag is cleared.
                await Application.Current.Dispatcher.BeginInvoke(() => MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_LoginError") + $"{result.sErrorMsg}", ResourcesHelper.GetResource("Res_Remind"), true));
            }

            // Reached after both branches; it re-enables LoginCommand and lets CanOperate return
            // true again.
            LoginInprogress = false;
        }

        /// <summary>
        /// Returns a message when the operator number is blank or whitespace, or null when it is
        /// acceptable; CanOperate only tests for null.
        /// </summary>
        private string ValidateAccount()
        {
            if (string.IsNullOrWhiteSpace(OperatorNo))
                return ResourcesHelper.GetResource("Res_PleaseEnterTheAccountNumber");
            return null;
        }
        private string ValidatePassword()
        {
            if (string.IsNullOrWhiteSpace(OpPassword))
                return ResourcesHelper.GetResource("Res_PleaseEnterPassword");
            return null;
        }
    }
}
