/*
 * Backs a login screen: it holds the account, password and a locally generated four-digit
 * verification code, checks them, and hands the actual login to a login adapter that is built in
 * the constructor with this instance. Most setters raise change notifications only when the value
 * changes. The input setters also call CommandManager.InvalidateRequerySuggested so that WPF asks
 * the commands again whether they can run. LoginProcess drives the attempt state: a positive value
 * marks a login as running, and returning to zero or below ends it and draws a fresh code. The
 * constructor sets up the adapter, draws the first code, restores the remembered account, starts
 * an update check and mirrors the current language. The remembered account is stored as Base64
 * under the "CatAccount" configuration key.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows;

namespace WCATSWPF.ViewModel
{
    /// <summary>
    /// 登录ViewModel
    /// </summary>
    public class LoginViewModel : BaseViewModel
    {
        /// <summary>
        /// 账户
        /// </summary>
        private string _account = string.Empty;

        /// <summary>
        /// Only LoadSavedLoginInfo sets this, and only to true, when a saved account exists;
        /// SaveLoginInfo and ClearLoginInfo do not read it.
        /// </summary>
        private bool _rememberaccount;
        /// <summary>
        /// 验证码
        /// </summary>
        private ValidateCodeChart _CodeChart;



        private string _loginmessage;


        /// <summary>
        /// A value above zero means a login attempt is running; see the LoginProcess setter for
        /// what each transition resets.
        /// </summary>
        private int _LoginProcess;
        private bool _LoginInprogress;
        private System.Windows.Input.ICommand _changecommand;
        private System.Windows.Input.ICommand _EnterCommand;
        private string _password = string.Empty;
        /// <summary>
        /// Starts collapsed, and the Account setter collapses it again whenever the account becomes
        /// blank; nothing in this class sets it to Visible.
        /// </summary>
        private Visibility _IsVisibilityChoiseServer = Visibility.Collapsed;
        /// <summary>
        /// 验证码
        /// </summary>
        private string _SecurityCode = string.Empty;
        /// <summary>
        /// 本地验证码答案
        /// </summary>
        private string _SecurityCodeCorrect = string.Empty;
        /// <summary>
        /// Only SoftKeyboardInputCommand applies this limit; the Password setter accepts any
        /// length.
        /// </summary>
        private const int _PasswordMaxLength = 128;
        /// <summary>
        /// 登录错误消息
        /// </summary>
        private string _LoginErrorMsg = string.Empty;

        private System.Windows.Input.ICommand _SoftKeyboardInputCommand;
        private System.Windows.Input.ICommand _SoftKeyboardBackspaceCommand;
        private System.Windows.Input.ICommand _SoftKeyboardClearCommand;

        private System.Windows.Input.ICommand _ResetPasswordCommand;
        private System.Windows.Input.ICommand _ErrorMsgCopyCommand;
        /// <summary>
        /// Mirrors LocalizationHelper.Singleton.IsZh; the constructor copies it and keeps it in
        /// step through the singleton's PropertyChanged event.
        /// </summary>
        private bool _IsZh;

        /// <summary>
        /// 账户
        /// </summary>
        public string Account
        {
            get
            {
                return _account;
            }
            set
            {
                if (_account != value)
                {
                    _account = value;
                    OnPropertyChanged("Account");
                    // Blank includes whitespace, so typing "  " also hides the server chooser.
                    if (string.IsNullOrWhiteSpace(Account))
                    {
                        IsVisibilityChoiseServer = Visibility.Collapsed;
                    }
                    // Command enablement depends on these fields, so WPF must re-query CanExecute
                    // after every change.
                    System.Windows.Input.CommandManager.InvalidateRequerySuggested();
                }
            }
        }
        /// <summary>
        /// 密码
        /// </summary>
        public string Password
        {
            get
            {
                return _password;
            }
            set
            {
                if (_password != value)
                {
                    _password = value;
                    OnPropertyChanged("Password");
                    System.Windows.Input.CommandManager.InvalidateRequerySuggested();
                }
            }
        }

        public Visibility IsVisibilityChoiseServer
        {
            get { return _IsVisibilityChoiseServer; }
            set
            {
                if (_IsVisibilityChoiseServer != value)
                {
                    _IsVisibilityChoiseServer = value;
                    OnPropertyChanged("IsVisibilityChoiseServer");
                }
            }
        }
        /// <summary>
        /// 验证码
        /// </summary>
        public string SecurityCode
        {
            get
            {
                return _SecurityCode;
            }
            set
            {
                if (_SecurityCode != value)
                {
                    _SecurityCode = value;
                    OnPropertyChanged("SecurityCode");
                    System.Windows.Input.CommandManager.InvalidateRequerySuggested();
                }
            }
        }

        /// <summary>
        /// 本地验证码答案
        /// </summary>
        public string SecurityCodeCorrect
        {
            get
            {
                return _SecurityCodeCorrect;
            }
            // Private so that only updateCode can set the answer and a binding cannot overwrite
            // it.
            private set
            {
                if (_SecurityCodeCorrect != value)
                {
                    _SecurityCodeCorrect = value;
                    OnPropertyChanged("SecurityCodeCorrect");
                }
            }
        }

        public List<CATSServerHostInfo> HostInfos { get; set; }


        public bool RememberAccount {
            get
            {
                return _rememberaccount;
            }
            set
            {
                if (_rememberaccount != value)
                {
                    _rememberaccount = value;
                    OnPropertyChanged("RememberAccount");
                }
            }
        }

        public string LoginMessage
        {
            get
            {
                return _loginmessage;
            }
            set
            {
                if (_loginmessage != value)
                {
                    _loginmessage = value;
                    OnPropertyChanged("LoginMessage");
                }
            }
        }


        public int LoginProcess
        {
            get
            {
                return _LoginProcess;
            }
            set
            {
                if (_LoginProcess != value)
                {
                    _LoginProcess = value;
                    OnPropertyChanged("LoginProcess");
                    // Example: moving from 0 to 1 sets LoginInprogress and clears the old error;
                    // moving back to 0 clears LoginInprogress, draws a new code and blanks the
                    // entered one, so every finished attempt needs a new code. Setting 0 when the
                    // value is already 0 does none of this.
                    if (_LoginProcess > 0)
                    {
                        LoginInprogress = true;
                        LoginErrorMsg = string.Empty;
                    }
                    else
                    {
                        LoginInprogress = false;
                        // The new answer is drawn before the entry is cleared, so the picture and
                        // the answer are already in step when the empty field is shown.
                        updateCode();
                        SecurityCode = string.Empty;
                    }
                }
            }
        }

        /// <summary>
        /// 是否登录中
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
                    OnPropertyChanged("LoginInprogress");
                }
            }
        }

        /// <summary>
        /// 登录错误信息
        /// </summary>
        public string LoginErrorMsg
        {
            get
            {
                return _LoginErrorMsg;
            }
            set
            {
                if (_LoginErrorMsg != value)
                {
                    _LoginErrorMsg = value;
                    OnPropertyChanged("LoginErrorMsg");
                }
            }
        }

        /// <summary>
        /// 当前版本号字符串
        /// </summary>
        public string CurrentVersionString
        {
            // Gives the same text as Version, read from the executing assembly each time.
            get { return System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString(); }
        }

        /// <summary>
        /// 验证码
        /// </summary>
        public ValidateCodeChart CodeChart
        {
            get
            {
                // Created on first access, which is updateCode's first call in the constructor.
                if (_CodeChart == null)
                {
                    _CodeChart = new ValidateCodeChart();
                }
                return _CodeChart;
            }
        }

        /// <summary>
        /// 更换验证码
        /// </summary>
        public System.Windows.Input.ICommand ChangeCommand
        {
            get
            {
                if (_changecommand == null)
                {
                    _changecommand = new Common.RelayCommand(param =>
                    {
                        updateCode();
                    }, param =>
                    {
                        // Always runnable, even while a login is in progress.
                        return true;
                    });
                }
                return _changecommand;
            }
        }

        public System.Windows.Input.ICommand EnterCommand
        {
            get
            {
                if (_EnterCommand == null)
                {
                    _EnterCommand = new Common.RelayCommand(param =>
                    {
                        // While fields are missing, Enter moves focus to the next control instead
                        // of logging in, so pressing Enter steps through the form until it is
                        // complete.
                        if (CanOperate())
                        {
                            // CanOperate is true whenever LoginInprogress is set, so Enter during
                            // a running login also reaches the adapter command, whatever the
                            // fields hold.
                            Adapter.OperatorCommand.Execute(null);
                        }
                        else
                        {
                            // 焦点转移
                            var focused = System.Windows.Input.Keyboard.FocusedElement as UIElement;
                            // Focus stays where it is if nothing has focus or the focused element
                            // is not a UIElement.
                            focused?.MoveFocus(new System.Windows.Input.TraversalRequest(System.Windows.Input.FocusNavigationDirection.Next));
                        }
                    });
                }

                return _EnterCommand;
            }
        }

        public System.Windows.Input.ICommand SoftKeyboardInputCommand
        {
            get
            {
                if (_SoftKeyboardInputCommand == null)
                {
                    _SoftKeyboardInputCommand = new Common.RelayCommand(param =>
                    {
                        // Parameters that are not strings, or are empty, are ignored.
                        if (param is string str && !string.IsNullOrEmpty(str))
                        {
                            // 密码最大长度限制为128字符
                            string currentPassword = Password ?? string.Empty;
                            // The limit is checked against the length before appending, so at 127
                            // characters a two-character input is still added whole and gives 129.
                            // From 128 characters on, further input is ignored.
                            if (currentPassword.Length >= _PasswordMaxLength)
                                return;

                            Password = currentPassword + str;
                        }
                    });
                }
                return _SoftKeyboardInputCommand;
            }
        }

        public System.Windows.Input.ICommand SoftKeyboardBackspaceCommand
        {
            get
            {
                if (_SoftKeyboardBackspaceCommand == null)
                {
                    _SoftKeyboardBackspaceCommand = new Common.RelayCommand(param =>
                    {
                        if (!string.IsNullOrEmpty(Password))
                        {
                            // Removes one trailing character; an empty or null password is left as
                            // is.
                            Password = Password.Substring(0, Password.Length - 1);
                        }
                    });
                }
                return _SoftKeyboardBackspaceCommand;
            }
        }

        public System.Windows.Input.ICommand SoftKeyboardClearCommand
        {
            get
            {
                if (_SoftKeyboardClearCommand == null)
                {
                    _SoftKeyboardClearCommand = new Common.RelayCommand(param =>
                    {
                        Password = string.Empty;
                    });
                }
                return _SoftKeyboardClearCommand;
            }
        }

        public System.Windows.Input.ICommand ResetPasswordCommand
        {
            get
            {
                if (_ResetPasswordCommand == null)
                {
                    _ResetPasswordCommand = new Common.RelayCommand(param =>
                    {
                        // Opens the reset dialog as a modal window owned by the main window, 350
                        // wide for Chinese and 400 otherwise.
                        ResetPasswordViewModel vm = new ResetPasswordViewModel();
                        Window window = new DefaultWindow()
                        {
                            Title = System.ResourcesHelper.GetResource("Res_ResetPassword"),
                            ShowInTaskbar = false,
                            ResizeMode = ResizeMode.NoResize,
                            WindowStartupLocation = WindowStartupLocation.CenterOwner,
                            Owner = Application.Current.MainWindow,
                            Width = LocalizationHelper.Singleton.IsZh ? 350 : 400,
                            Height = 300,
                            Content = vm
                        };
                        window.Loaded += (sender, arg) =>
                        {
                            // Loaded时将焦点设置到账户框，防止弹窗界面焦点在其他控件上
                            // 导致键盘消息被弹窗焦点控件拦截
                            var tb = WCATSWPF.Common.WPFHelper.FindElement<DordeRo.Controls.WatermarkTextBox>(window, "_catsacct");
                            // If no element with that name is found, tb is null and focus is left
                            // unchanged.
                            tb?.Focus();
                        };
                        // When the dialog's view model asks to close, the window closes, which
                        // also ends the blocking ShowDialog call.
                        vm.RequestClose += (object o, EventArgs e) =>
                        {
                            window.Close();
                        };
                        window.ShowDialog();
                    });
                }
                return _ResetPasswordCommand;
            }
        }

        public System.Windows.Input.ICommand ErrorMsgCopyCommand
        {
            get
            {
                if (_ErrorMsgCopyCommand == null)
                {
                    _ErrorMsgCopyCommand = new Common.RelayCommand(param =>
                    {
                        // Copies the current error text, then shows a short notice with the
                        // copy-succeeded resource text.
                        System.Windows.Forms.Clipboard.SetDataObject(LoginErrorMsg);
                        MessageBoxUtils.WPFMessageBox.ShowTimeout(null, LoginErrorMsg, System.ResourcesHelper.GetResource("Res_CopySucceeded"), 1000, true, false);
                    });
                }
                return _ErrorMsgCopyCommand;
            }
        }

        /// <summary>
        /// Starts at -1. The setter raises LoginResultChanged only when the value actually changes,
        /// so assigning the same result twice gives one event.
        /// </summary>
        int _LoginResult = -1;

        public event EventHandler LoginResultChanged;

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
                    OnPropertyChanged("LoginResult");
                    if (LoginResultChanged != null)
                    {
                        LoginResultChanged(this, new EventArgs());
                    }
                }
            }
        }

        #region Properties
        /// <summary>
        /// 登录Adapter
        /// </summary>
        public WCATSWPF.CATSAdapter.CATSLoginAdapter Adapter
        {
            get;
            private set;
        }

        /// <summary>
        /// 更新绑定
        /// </summary>
        public UpdaterLauncher Updater
        {
            get;
            private set;
        }

        public string Version
        {
            get { return System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString(); }
        }

        /// <summary>
        /// 测试环境
        /// </summary>
        public bool IsTestEnv
        {
            get
            {
                // Worked out again from the updater configuration section on every read; it is not
                // cached.
                var updconfig = UpdaterLauncher.GetUpdaterSection();
                return !UpdaterLauncher.IsProduceUpdateSection(updconfig);
            }
        }
        #endregion
        public LoginViewModel()
        {
            // Created first because later steps can raise notifications and commands that use
            // Adapter.
            Adapter = new CATSAdapter.CATSLoginAdapter(this);
            updateCode();
            // This runs the Account setter, so a restored account also refreshes command state.
            LoadSavedLoginInfo();
            Updater = new UpdaterLauncher();
            // The update check starts while the view model is being built.
            Updater.CheckUpdate();
            if (LocalizationHelper.Singleton.IsZh)
            {
                this.IsZh = true;
            }
            else
            {
                this.IsZh = false;
            }
            // Any property change on the singleton re-reads IsZh; IsZh's own setter skips the
            // notification when the value is unchanged.
            LocalizationHelper.Singleton.PropertyChanged += (o, e) =>
            {
                if (LocalizationHelper.Singleton.IsZh)
                {
                    this.IsZh = true;
                }
                else
                {
                    this.IsZh = false;
                }
            };
        }
        
        /// <summary>
        /// 检查是否可以操作
        /// </summary>
        /// <returns></returns>
        public bool CanOperate()
        {
            // Example: account "user", password "x" and code "123" fail, because the code length
            // is 3, so the result is false unless a login is already running.
            return LoginInprogress || (ValidateAccount() == null && ValidatePassword() == null && ValidateSecurityCode() == null);
        }

        /// <summary>
        /// 更新验证码
        /// </summary>
        private void updateCode()
        {
            // The answer is stored before it is given to the chart, so the field and the picture
            // always hold the same digits.
            SecurityCodeCorrect = GenerateCheckCode();
            CodeChart.Code = SecurityCodeCorrect;
        }

        #region Validater

        private string ValidateAccount()
        {
            if (string.IsNullOrWhiteSpace(Account))
            {
                return (System.ResourcesHelper.GetResource("Res_PleaseEnterTheAccountNumber"));
            }
            return null;
        }

        private string ValidatePassword()
        {
            if (string.IsNullOrWhiteSpace(Password))
            {
                return (System.ResourcesHelper.GetResource("Res_PleaseEnterPassword"));
            }

            return null;
        }

        private string ValidateSecurityCode()
        {
            // This checks only that exactly four characters were entered. It does not check that
            // they are digits or that they match SecurityCodeCorrect.
            if (string.IsNullOrWhiteSpace(SecurityCode) || SecurityCode.Length != 4)
            {
                return (System.ResourcesHelper.GetResource("Res_PleaseEnterTheFullVerificationCode"));
            }
            return null;
        }

        /// <summary>
        /// Uses the base class UpdateProperty helper to set the field and notify.
        /// </summary>
        public bool IsZh { get => _IsZh; set => this.UpdateProperty(ref _IsZh, value); }

        #endregion

        /// <summary>
        /// 生成4位，0-9数字验证码
        /// </summary>
        private string GenerateCheckCode()
        {
            string strResult = string.Empty;
            int number;
            // Each call builds its own Random, and the code is built as text, so leading zeros
            // survive, for example "0375".
            Random rnd = new Random();
            for (int i = 0; i < 4; i++)
            {
                // The upper bound is exclusive, so each digit is 0 to 9.
                number = rnd.Next(0, 10);
                strResult += number.ToString();
            }
            return strResult;
        }
        private void LoadSavedLoginInfo()
        {
            // An empty string is returned when the key is missing, and that value means no account
            // is remembered.
            string profile = WCATSWPF.Helper.WHelper.GetConfigByKey("CatAccount", "");
            // An empty profile decodes to no bytes and gives an empty Account. Text that is not
            // valid Base64 makes FromBase64String throw, and the exception leaves the constructor.
            var bt = System.Convert.FromBase64String(profile);
            // The bytes were written with Encoding.Default in SaveLoginInfo, so both sides must
            // keep the same encoding.
            Account = Encoding.Default.GetString(bt);
            // RememberAccount is only ever set to true here; an empty profile leaves it at its
            // default of false.
            if (profile != "")
            {
                RememberAccount = true;
            }
        }

        public void SaveLoginInfo()
        {
            // The account is trimmed before it is encoded, so " bob " is stored as the Base64 of
            // "bob".
            string accountProfile = System.Convert.ToBase64String(Encoding.Default.GetBytes(Account.Trim()));
            // 把账户配置写入到配置文件
            WCATSWPF.Helper.WHelper.ModifyConfiguration("CatAccount", accountProfile, "");
        }

        public void ClearLoginInfo()
        {
            // 清空配置文件中的账户配置
            WCATSWPF.Helper.WHelper.ModifyConfiguration("CatAccount", "", "");
        }
    }
}
