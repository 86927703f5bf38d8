/*
 * Signs a set of EQD-type trading accounts in through a dialog, using a user ID plus either an
 * optional token or a verification code. The constructor filters the supplied accounts, restores
 * the saved user ID and login mode from configuration, and reads machine identifiers on a
 * background task; both commands stay disabled until that finishes. Requesting a code and logging
 * in both call CATSAccountInfoAdapter.TradeAcctLogin for the first filtered account, passing a
 * pipe-delimited parameter string. After a token login succeeds, the code either logs in every
 * contract the server lists for the user or only the first account. It then saves the user-ID and
 * token mappings, closes the dialog, fills the OTCServiceUtils party and PB sign caches in the
 * background, and finally raises the static ManualLoginEqdPbTradeSucceed event.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using WCATSWPF.CATSAdapter;
using WCATSWPF.DataModel;
using WCATSWPF.Helper;
using WCATSWPF.Const;
using WCATSWPF.Common;
using WCATSWPF.ViewModel.OTC;
using System.Timers;

namespace WCATSWPF.ViewModel.Mine
{
    /// <summary>
    /// EQD账户登录ViewModel
    /// 用于处理customer portal登录，支持token登录和验证码登录
    /// </summary>
    public class EQDUserLoginViewModel : CloseableViewModel
    {
        /// <summary>
        /// Holds only accounts whose AcctType passes IsEQDAcct or IsEQDAcctSpecial. Element 0 is
        /// the account that every single-account request goes through, so the login and code paths
        /// check that the list is non-empty before they index it.
        /// </summary>
        private readonly List<ModelAccount> _eqdAccounts;
        private bool _isInitied = false;
        /// <summary>
        /// True for the whole of SendVerifyCodeAsync, so the send button cannot start a second
        /// request while one is still outstanding.
        /// </summary>
        private bool _isSendingVerifyCode = false;
        private int _countdownSeconds = 0;
        /// <summary>
        /// A new timer is created for each countdown by StartCountdown. It is stopped, disposed and
        /// set back to null when the count reaches zero.
        /// </summary>
        private System.Timers.Timer _countdownTimer;
        private bool _IsLogining = false;

        /// <summary>
        /// 是否使用token登录模式（true=token模式，false=验证码模式）
        /// </summary>
        private bool _useTokenLogin = true;

        private string _UserID = string.Empty;
        /// <summary>
        /// The setter requeries commands because the can-execute checks of both LoginCommand and
        /// SendVerifyCodeCommand need a non-blank trimmed user ID.
        /// </summary>
        public string UserID
        {
            get { return _UserID; }
            set
            {
                if (_UserID != value)
                {
                    _UserID = value;
                    this.OnPropertyChanged("UserID");
                    CommandManager.InvalidateRequerySuggested();
                }
            }
        }

        public bool IsLogining
        {
            get => _IsLogining;
            // This flag is changed from async login code, so the requery is posted through the
            // dispatcher to run on the UI thread.
            private set
            {
                if (_IsLogining != value)
                {
                    _IsLogining = value;
                    this.OnPropertyChanged("IsLogining");

                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        CommandManager.InvalidateRequerySuggested();
                    }));
                }
            }
        }

        private string _UserToken = string.Empty;
        /// <summary>
        /// The token is optional. In token mode it is appended to the login parameters only when it
        /// is non-blank, and after a successful login it is stored encrypted for each saved
        /// account.
        /// </summary>
        public string UserToken
        {
            get { return _UserToken; }
            set
            {
                if (_UserToken != value)
                {
                    _UserToken = value;
                    this.OnPropertyChanged("UserToken");
                    CommandManager.InvalidateRequerySuggested();
                }
            }
        }

        private string _Password = string.Empty;
        /// <summary>
        /// Supplied by the constructor and sent unchanged with every TradeAcctLogin call, including
        /// the call that requests a verification code.
        /// </summary>
        public string Password
        {
            get { return _Password; }
            set
            {
                if (_Password != value)
                {
                    _Password = value;
                    this.OnPropertyChanged("Password");
                    CommandManager.InvalidateRequerySuggested();
                }
            }
        }

        /// <summary>
        /// These machine identifiers are filled once by InitInfo and are embedded in every request
        /// parameter string. They stay empty until IsInitied becomes true.
        /// </summary>
        public string PCName { get; private set; } = string.Empty;
        public string CPUSerialNo { get; private set; } = string.Empty;
        public string HDSerialNum { get; private set; } = string.Empty;
        /// <summary>
        /// When true, and the user ID is not on the not-fetch list, a successful token login goes
        /// on to log in every contract the server returns. Otherwise only the first account is
        /// logged in.
        /// </summary>
        public bool AutoLoginAllContract { get; private set; } = true;

        /// <summary>
        /// Static, so subscribers hear about success from every instance. It is raised on the UI
        /// thread with a null sender, after a verification-code login and at the end of
        /// GetPartyInfo.
        /// </summary>
        public static EventHandler ManualLoginEqdPbTradeSucceed;

        private string _verifyCode = string.Empty;
        /// <summary>
        /// 验证码（动态密码）
        /// </summary>
        public string VerifyCode
        {
            get { return _verifyCode; }
            set
            {
                if (_verifyCode != value)
                {
                    _verifyCode = value;
                    this.OnPropertyChanged("VerifyCode");
                    CommandManager.InvalidateRequerySuggested();
                }
            }
        }

        /// <summary>
        /// 是否使用token登录模式
        /// </summary>
        public bool UseTokenLogin
        {
            get { return _useTokenLogin; }
            set
            {
                if (_useTokenLogin != value)
                {
                    _useTokenLogin = value;
                    // UseVerifyCodeLogin and LoginModeText are both computed from this one field,
                    // so they are notified here as well; without this their bindings would keep
                    // showing the old mode.
                    this.OnPropertyChanged("UseTokenLogin");
                    this.OnPropertyChanged("UseVerifyCodeLogin");
                    this.OnPropertyChanged("LoginModeText");
                    CommandManager.InvalidateRequerySuggested();
                }
            }
        }

        /// <summary>
        /// 是否使用验证码登录模式（与UseTokenLogin相反）
        /// </summary>
        public bool UseVerifyCodeLogin
        {
            get { return !_useTokenLogin; }
        }

        /// <summary>
        /// 登录模式切换按钮文字
        /// </summary>
        public string LoginModeText
        {
            get
            {
                // The text names the mode the button switches to, not the current one. In token
                // mode it offers code login, and the other way round.
                return _useTokenLogin ? "使用验证码登录" : "使用token登录";
            }
        }

        /// <summary>
        /// 系统参数是否初始化是否成功
        /// </summary>
        public bool IsInitied
        {
            get => _isInitied;
            // Set once by InitInfo from a background task, so the requery is posted to the
            // dispatcher. The flag gates both the send and the login command.
            private set
            {
                if (_isInitied != value)
                {
                    _isInitied = value;
                    this.OnPropertyChanged("IsInitied");
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        CommandManager.InvalidateRequerySuggested();
                    }));
                }
            }
        }

        /// <summary>
        /// 验证码倒计时秒数
        /// </summary>
        public int CountdownSeconds
        {
            get => _countdownSeconds;
            set
            {
                if (_countdownSeconds != value)
                {
                    // Changing the count also notifies the button text and enabled state, which
                    // are computed from it. For example, 60 shows "60秒后重试" and disables the
                    // button, while 0 shows "获取验证码".
                    _countdownSeconds = value;
                    this.OnPropertyChanged("CountdownSeconds");
                    this.OnPropertyChanged("VerifyCodeButtonText");
                    this.OnPropertyChanged("IsVerifyCodeButtonEnabled");
                    CommandManager.InvalidateRequerySuggested();
                }
            }
        }

        /// <summary>
        /// 验证码按钮文字
        /// </summary>
        public string VerifyCodeButtonText
        {
            get
            {
                if (CountdownSeconds > 0)
                    return $"{CountdownSeconds}秒后重试";
                return "获取验证码";
            }
        }

        /// <summary>
        /// 验证码按钮是否可用
        /// </summary>
        public bool IsVerifyCodeButtonEnabled
        {
            get
            {
                // All five conditions must hold. Right after a successful send the countdown is
                // 60, so the button stays off for about a minute even though IsSendingVerifyCode
                // has already gone back to false.
                return CountdownSeconds <= 0
                    && !IsSendingVerifyCode
                    && !IsLogining
                    && IsInitied
                    && !string.IsNullOrEmpty(UserID?.Trim());
            }
        }

        /// <summary>
        /// 是否正在发送验证码
        /// </summary>
        public bool IsSendingVerifyCode
        {
            get => _isSendingVerifyCode;
            set
            {
                if (_isSendingVerifyCode != value)
                {
                    _isSendingVerifyCode = value;
                    this.OnPropertyChanged("IsSendingVerifyCode");
                    // The enabled state depends on this flag, so its change is raised here as
                    // well.
                    this.OnPropertyChanged("IsVerifyCodeButtonEnabled");
                    CommandManager.InvalidateRequerySuggested();
                }
            }
        }

        #region Command

        private ICommand _switchLoginModeCommand;
        public ICommand SwitchLoginModeCommand
        {
            get
            {
                if (_switchLoginModeCommand == null)
                {
                    // No can-execute is given, so the mode can be switched at any time, even
                    // during a login.
                    _switchLoginModeCommand = new RelayCommand(
                        (param) =>
                        {
                            UseTokenLogin = !UseTokenLogin;
                            // Clears the input that belongs to the mode just left, so the hidden
                            // field does not keep an old code or token.
                            if (UseTokenLogin)
                                VerifyCode = string.Empty;
                            else
                                UserToken = string.Empty;
                        }
                    );
                }
                return _switchLoginModeCommand;
            }
        }

        private ICommand _sendVerifyCodeCommand;
        public ICommand SendVerifyCodeCommand
        {
            get
            {
                if (_sendVerifyCodeCommand == null)
                {
                    // The send is allowed only while IsVerifyCodeButtonEnabled holds.
                    // SendVerifyCodeAsync reports its failures in message boxes from inside its
                    // own try block.
                    _sendVerifyCodeCommand = new RelayCommand(
                        async (param) => await SendVerifyCodeAsync(),
                        (param) => IsVerifyCodeButtonEnabled
                    );
                }
                return _sendVerifyCodeCommand;
            }
        }

        private ICommand _loginCommand;
        public ICommand LoginCommand
        {
            get
            {
                if (_loginCommand == null)
                {
                    // The user ID is trimmed before use. Login needs initialisation to be
                    // finished, no login already running, and input that IsInputComplete accepts.
                    _loginCommand = new RelayCommand(
                        (param) => DoLogin(UserID.Trim(), Password),
                        (param) => IsInitied && !IsLogining && IsInputComplete()
                    );
                }
                return _loginCommand;
            }
        }

        #endregion

        #region Constructor

        public EQDUserLoginViewModel(IEnumerable<ModelAccount> eqdAccounts, string password, bool autoLoginAllContract)
        {
            AutoLoginAllContract = autoLoginAllContract;
            // A null sequence becomes an empty list, so later Count checks never see null.
            _eqdAccounts = eqdAccounts?.Where(x => CATSBizBase.IsEQDAcct(x.AcctType) || CATSBizBase.IsEQDAcctSpecial(x.AcctType)).ToList() ?? new List<ModelAccount>();
            Password = password;
            if (_eqdAccounts.Count > 0)
            {
                // The saved user ID is read under the key "AcctType_Account" of the first account.
                // SaveAccountConfig and SaveSingleAccountConfig write that same key after a token
                // login, so the last user ID comes back the next time.
                UserID = WHelper.GetConfigByKey(_eqdAccounts[0].AcctType + "_" + _eqdAccounts[0].Account, "");
            }
            else
            {
                UserID = string.Empty;
            }
            // 根据保存的配置决定默认登录模式
            UseTokenLogin = (WHelper.GetConfigByKey("SMSEQDLogin_" + UserID, "") == "0") || WHelper.GetConfigByKey("SMSEQDLogin_" + UserID, "").IsNullOrEmptyOrWhiteSpace();

            // Reading the machine identifiers runs off the UI thread. Until it sets IsInitied,
            // neither command can execute.
            Task.Factory.StartNew(() =>
            {
                InitInfo();
            });
        }

        private void InitInfo()
        {
            // Each identifier is fetched only while it is still empty. IsInitied is set last, so
            // the commands are enabled only after all three have been read.
            if (!IsInitied)
            {
                if (string.IsNullOrEmpty(PCName))
                    PCName = WHelper.GetPCName();
                if (string.IsNullOrEmpty(CPUSerialNo))
                    CPUSerialNo = WHelper.GetCPUSerialNo();
                if (string.IsNullOrEmpty(HDSerialNum))
                    HDSerialNum = WHelper.GetHDSerialNum();
                IsInitied = true;
            }
        }

        #endregion

        #region Methods

        private async Task SendVerifyCodeAsync()
        {
            // Both validation failures show a reminder and return before IsSendingVerifyCode is
            // set, so the button state does not change.
            if (string.IsNullOrEmpty(UserID?.Trim()))
            {
                await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    MessageBoxUtils.WPFMessageBox.Show("请输入客户号", ResourcesHelper.GetResource("Res_Remind"));
                }));
                return;
            }

            if (_eqdAccounts == null || _eqdAccounts.Count == 0)
            {
                await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    MessageBoxUtils.WPFMessageBox.Show("没有可用的EQD账户", ResourcesHelper.GetResource("Res_Remind"));
                }));
                return;
            }

            try
            {
                // Set before the request so the button is disabled at once; the finally block
                // resets it whatever the outcome.
                IsSendingVerifyCode = true;
                // 构建验证码请求参数
                string loginPartParam = $"{UserID.Trim()}|{PCName}|{CPUSerialNo}|{HDSerialNum}";
                // Requesting a code reuses TradeAcctLogin with a "TwoFactorGetCodeLogin;" prefix.
                // For user "U1" this gives "TwoFactorGetCodeLogin;U1|pc|cpu|hd", with "QEQDLogin;"
                // in front when IsNormalQFEQDLoginType returns true for the first account.
                string verifyCodeParam = "TwoFactorGetCodeLogin;" + loginPartParam;
                string strPartParams = WHelper.IsNormalQFEQDLoginType(_eqdAccounts[0].AcctType, _eqdAccounts[0].Account) ?
                    "QEQDLogin;" + verifyCodeParam : verifyCodeParam;

                var ret = await CATSAccountInfoAdapter.TradeAcctLogin(_eqdAccounts[0].AcctType, _eqdAccounts[0].Account, Password, strPartParams);

                // An nRetCode of 0 means success. Only then does the 60-second countdown start, so
                // after a failed request the button can be pressed again at once.
                if (ret.nRetCode == 0)
                {
                    StartCountdown();
                    await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        MessageBoxUtils.WPFMessageBox.Show("验证码已发送，请注意查收", ResourcesHelper.GetResource("Res_Remind"));
                    }));
                }
                else
                {
                    await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        MessageBoxUtils.WPFMessageBox.Show("获取验证码失败：" + ret.sErrorMsg, ResourcesHelper.GetResource("Res_Remind"));
                    }));
                }
            }
            catch (Exception ex)
            {
                // Catches exceptions thrown while building the request or during TradeAcctLogin,
                // and shows the exception message.
                await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    MessageBoxUtils.WPFMessageBox.Show("获取验证码异常：" + ex.Message, ResourcesHelper.GetResource("Res_Remind"));
                }));
            }
            finally
            {
                IsSendingVerifyCode = false;
            }
        }

        private void StartCountdown()
        {
            // The count is set to 60 first. Any previous timer is stopped and disposed, so two
            // timers never decrement the same count.
            CountdownSeconds = 60;
            _countdownTimer?.Stop();
            _countdownTimer?.Dispose();

            _countdownTimer = new System.Timers.Timer(1000);
            // The timer fires once a second. The decrement and the teardown are posted to the
            // dispatcher, so CountdownSeconds and its bindings change on the UI thread.
            _countdownTimer.Elapsed += (sender, e) =>
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    CountdownSeconds--;
                    // When the count reaches zero, the timer is stopped, released and cleared, and
                    // the value is clamped to 0. After 60 ticks the button text returns to
                    // "获取验证码".
                    if (CountdownSeconds <= 0)
                    {
                        _countdownTimer.Stop();
                        _countdownTimer.Dispose();
                        _countdownTimer = null;
                        CountdownSeconds = 0;
                    }
                }));
            };
            _countdownTimer.Start();
        }

        /// <summary>
        /// 构建登录参数
        /// </summary>
        private string BuildLoginParams(string userID)
        {
            // The base string is "userID|PCName|CPUSerialNo|HDSerialNum". Token mode appends
            // "|token" only when a token is given, so token "T" gives "U1|pc|cpu|hd|T" and no
            // token gives the four fields alone. Code mode gives
            // "U1|pc|cpu|hd|twoFactorCode|123456" for code "123456".
            string loginPartParam = $"{userID}|{PCName}|{CPUSerialNo}|{HDSerialNum}";
            if (UseTokenLogin)
            {
                // Token模式
                if (!UserToken.IsNullOrEmptyOrWhiteSpace())
                    loginPartParam = loginPartParam + "|" + UserToken.Trim();
            }
            else if (UseVerifyCodeLogin && !VerifyCode.IsNullOrEmptyOrWhiteSpace())
            {
                // 验证码模式
                loginPartParam = $"{userID}|{PCName}|{CPUSerialNo}|{HDSerialNum}|twoFactorCode|{VerifyCode.Trim()}";
            }

            // Uses the same "QEQDLogin;" prefix rule as the code request. The choice always
            // depends on the first account, even when ProcessWithContractFetch builds parameters
            // for other contracts.
            return WHelper.IsNormalQFEQDLoginType(_eqdAccounts[0].AcctType, _eqdAccounts[0].Account) ?
                "QEQDLogin;" + loginPartParam : loginPartParam;
        }

        /// <summary>
        /// Declared async void, so the caller cannot await it. Errors inside the try are shown in a
        /// message box, and IsLogining is cleared in the finally block. With no accounts it returns
        /// without any message.
        /// </summary>
        private async void DoLogin(string userID, string pwd)
        {
            if (_eqdAccounts == null || _eqdAccounts.Count == 0)
                return;

            // 验证码模式下检查验证码是否为空
            if (UseVerifyCodeLogin && string.IsNullOrEmpty(VerifyCode?.Trim()))
            {
                // In code mode the code must be non-blank. IsInputComplete already blocks the
                // command in that case, and this check repeats it at run time.
                await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    MessageBoxUtils.WPFMessageBox.Show("请输入验证码", ResourcesHelper.GetResource("Res_Remind"));
                }));
                return;
            }

            // 目前只要单账户返回成功，就认为登录成功
            IsLogining = true;

            // From here on IsLogining is true, which disables the login command, the send button
            // and its can-execute until the finally block runs.
            try
            {
                string strPartParams = BuildLoginParams(userID);

                // Logs in only the first account, using the password the caller passed and the
                // parameters built for the current mode.
                var ret = await CATSAccountInfoAdapter.TradeAcctLogin(_eqdAccounts[0].AcctType, _eqdAccounts[0].Account, pwd, strPartParams);

                // On success the mode is saved under "SMSEQDLogin_"+userID as "1" for code or "0"
                // for token, and the constructor reads it back next time. In token mode this save
                // runs only after the awaited ProcessLoginSuccess has finished.
                if (ret.nRetCode == 0)
                {
                    // token模式下处理登录成功
                    if (!UseVerifyCodeLogin)
                    {
                        // Token mode hands off to ProcessLoginSuccess, which chooses between
                        // logging in all contracts and logging in the single account.
                        await ProcessLoginSuccess(userID);
                    }
                    else
                    {
                        // 验证码模式特殊处理
                        await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            // Code mode marks only the first account as logged in, raises the
                            // verified event, refreshes, raises ManualLoginEqdPbTradeSucceed and
                            // closes. It saves no user-ID mapping, fetches no contract list and
                            // loads no party info.
                            _eqdAccounts[0].IsLogined = true;
                            GlobalHelper.GetInstance().RaiseAccountVerifiedEvent(_eqdAccounts[0]);
                            CATSAccountInfoAdapter.Refresh();

                            ManualLoginEqdPbTradeSucceed?.Invoke(null, new EventArgs());
                            this.CloseCommand.Execute(null);
                        }));
                    }

                    // 保存登录方式配置
                    WHelper.ModifyConfiguration(new Dictionary<string, string>
                    {
                        ["SMSEQDLogin_" + userID] = UseVerifyCodeLogin ? "1" : "0",
                    });
                }
                else
                {
                    // A non-zero nRetCode shows the server's error text. The dialog stays open so
                    // the user can retry.
                    await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        MessageBoxUtils.WPFMessageBox.Show("登录失败：" + ret.sErrorMsg, ResourcesHelper.GetResource("Res_Remind"));
                    }));
                }
            }
            catch (Exception ex)
            {
                // Exceptions from building the parameters, from the login call or from
                // ProcessLoginSuccess all end up here.
                await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    MessageBoxUtils.WPFMessageBox.Show("登录异常：" + ex.Message, ResourcesHelper.GetResource("Res_Remind"));
                }));
            }
            finally
            {
                // Runs on every path once the login has been attempted, which re-enables the
                // commands.
                IsLogining = false;
            }
        }

        /// <summary>
        /// 处理登录成功后的逻辑
        /// </summary>
        private async Task ProcessLoginSuccess(string userID)
        {
            // 判断是否属于不抓取合约的用户
            var otherCfgString = AcctParamHelper.GetInstance().GetParam(SettingConst.Other_EQD_UserIdNotFetchContract, "", "");
            // The configured list of user IDs is split on ',', ';' and '|'.
            var userIdNotFetch = WHelper.ParseStringByDelimiters(otherCfgString, new char[] { ',', ';', '|' });
            bool IsOtherUserId = false;
            List<ModelAccount> EqdAcctInfo = new List<ModelAccount>();

            // When the user is listed, the contract fetch is skipped even if AutoLoginAllContract
            // is true.
            if (userIdNotFetch != null && userIdNotFetch.Count > 0 && userIdNotFetch.Contains(userID))
            {
                IsOtherUserId = true;
                // The account entry is taken from the adapter's account list by matching type and
                // account. List.Find returns null when no entry matches.
                EqdAcctInfo.Add(CATSAccountInfoAdapter.GetAccountList().ToList().Find(y => y.AcctType == _eqdAccounts[0].AcctType && y.Account == _eqdAccounts[0].Account));
            }

            if (AutoLoginAllContract && !IsOtherUserId)
            {
                await ProcessWithContractFetch(userID);
            }
            else
            {
                // Single-account path: it saves the mapping and token for the first account only,
                // marks that account logged in, and closes the dialog on the UI thread.
                SaveSingleAccountConfig(userID);
                EqdAcctInfo.Add(CATSAccountInfoAdapter.GetAccountList().ToList().Find(y => y.AcctType == _eqdAccounts[0].AcctType && y.Account == _eqdAccounts[0].Account));

                await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    _eqdAccounts[0].IsLogined = true;
                    GlobalHelper.GetInstance().RaiseAccountVerifiedEvent(_eqdAccounts[0]);
                    CATSAccountInfoAdapter.Refresh();
                    this.CloseCommand.Execute(null);
                }));

                // GetPartyInfo is async void and is not awaited, so party info loads after the
                // close command has already run.
                GetPartyInfo(EqdAcctInfo);
            }
        }

        /// <summary>
        /// 自动登录所有契约模式
        /// </summary>
        private async Task ProcessWithContractFetch(string userID)
        {
            // Asks the server for the contracts that belong to the first account's user.
            var contractRet = await CATSAccountInfoAdapter.FetchEQDContractList(_eqdAccounts[0].AcctType, _eqdAccounts[0].Account);

            if (contractRet.nRetCode == 0)
            {
                // Valid contracts are those the server returns that are also among the filtered
                // accounts. For example, if the server returns C1, C2, C3 and the accounts are C1,
                // C3, C9, then C1 and C3 are valid and C9 is invalid.
                var validContractIds = contractRet.retVal.Select(x => x.contractID).Intersect(_eqdAccounts.Select(x => x.Account)).ToList();
                var validAccounts = _eqdAccounts.Where(x => validContractIds.Contains(x.Account)).ToList();
                var invalidAccounts = _eqdAccounts.Where(x => !validContractIds.Contains(x.Account)).ToList();
                var loginFailedContractIDs = new Dictionary<string, string>();

                // Configuration and the in-memory user-ID map are written only for the valid
                // accounts.
                SaveAccountConfig(userID, validAccounts);

                List<ModelAccount> EqdAcctInfos = new List<ModelAccount>();
                // Entries for the valid accounts are taken before the loop below empties
                // validAccounts; this list feeds GetPartyInfo afterwards.
                EqdAcctInfos.AddRange(validAccounts.Select(acc => CATSAccountInfoAdapter.GetAccountList().ToList().Find(y => y.AcctType == acc.AcctType && y.Account == acc.Account)));

                // DoLogin has already logged in the first account, so it is taken off the queue
                // and only marked here. If the server did not list it, its login status is reset
                // to false through the account manager instead.
                if (validAccounts.Contains(_eqdAccounts[0]))
                {
                    validAccounts.Remove(_eqdAccounts[0]);
                    await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        _eqdAccounts[0].IsLogined = true;
                        GlobalHelper.GetInstance().RaiseAccountVerifiedEvent(_eqdAccounts[0]);
                    }));
                }
                else
                {
                    CATSBizManager.GetInstance().GetCatsAcctManager().UpdateTradeAcctLoginStatus(_eqdAccounts[0].AcctType, _eqdAccounts[0].Account, false, _eqdAccounts[0].SPCashStatus, null, "");
                }

                // The remaining valid accounts are logged in one at a time, each with parameters
                // built from the same user ID and mode. Each failure is recorded by account number
                // together with its error message.
                while (validAccounts.Count > 0)
                {
                    string strPartParams = BuildLoginParams(userID);

                    var loginRet = await CATSAccountInfoAdapter.TradeAcctLogin(validAccounts[0].AcctType, validAccounts[0].Account, Password, strPartParams);

                    if (loginRet.nRetCode == 0)
                    {
                        // 登录成功，刷新对应账户的登录状态
                        await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            // The dispatcher call is awaited, so this callback still sees the same
                            // head element that RemoveAt below then removes.
                            validAccounts[0].IsLogined = true;
                            GlobalHelper.GetInstance().RaiseAccountVerifiedEvent(validAccounts[0]);
                        }));
                    }
                    else
                    {
                        // Indexer assignment keeps one message per account number, so a duplicate
                        // account keeps only its last error.
                        loginFailedContractIDs[validAccounts[0].Account] = loginRet.sErrorMsg;
                    }

                    validAccounts.RemoveAt(0);
                }

                // Refreshes once after all the logins. The two result boxes are shown on the UI
                // thread, and then party info loading and the dialog close follow.
                CATSAccountInfoAdapter.Refresh();
                await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    ShowLoginResultMessages(invalidAccounts, loginFailedContractIDs);
                }));

                GetPartyInfo(EqdAcctInfos);
                this.CloseCommand.Execute(null);
            }
            else
            {
                // If the contract list cannot be fetched, the first account's status is reset to
                // not logged in even though DoLogin succeeded. The error is shown and the dialog
                // stays open.
                CATSBizManager.GetInstance().GetCatsAcctManager().UpdateTradeAcctLoginStatus(_eqdAccounts[0].AcctType, _eqdAccounts[0].Account, false, _eqdAccounts[0].SPCashStatus, null, "");
                await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    MessageBoxUtils.WPFMessageBox.Show("请求EQD合约列表失败：" + contractRet.sErrorMsg, ResourcesHelper.GetResource("Res_Remind"));
                }));
            }
        }

        /// <summary>
        /// 无需获取契约的登录处理
        /// </summary>
        private async Task ProcessWithoutContractFetch(string userID)
        {
            List<ModelAccount> EqdAcctInfos = new List<ModelAccount>();
            EqdAcctInfos.Add(CATSAccountInfoAdapter.GetAccountList().ToList().Find(y => y.AcctType == _eqdAccounts[0].AcctType && y.Account == _eqdAccounts[0].Account));

            SaveSingleAccountConfig(userID);
            await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                _eqdAccounts[0].IsLogined = true;
                GlobalHelper.GetInstance().RaiseAccountVerifiedEvent(_eqdAccounts[0]);
                CATSAccountInfoAdapter.Refresh();
            }));

            GetPartyInfo(EqdAcctInfos);
            this.CloseCommand.Execute(null);
        }

        private async void GetPartyInfo(List<ModelAccount> EqdAcctInfo)
        {
            // A null list ends the method early, without clearing caches or raising the event.
            if (EqdAcctInfo == null) return;

            // The shared PB sign list is cleared before this batch fills it again, so it reflects
            // only the accounts passed in.
            OTCServiceUtils.EqdPbSignAccts.Clear();
            // All service calls run on a pool thread. The UI-facing event is raised afterwards
            // through the dispatcher.
            await Task.Run(async () =>
            {
                foreach (var acctItem in EqdAcctInfo)
                {
                    var acctType = acctItem.AcctType;
                    var acct = acctItem.Account;
                    string key = acctType + "_" + acct;

                    // The not-fetch list is read again for each account.
                    var otherCfgString = AcctParamHelper.GetInstance().GetParam(SettingConst.Other_EQD_UserIdNotFetchContract, "", "");
                    var userIdNotFetch = WHelper.ParseStringByDelimiters(otherCfgString, new char[] { ',', ';', '|' });

                    // An account is skipped when its user ID in EQDAcctToUserIdMaps, written by
                    // the save methods, is on the not-fetch list. Accounts with no mapping are
                    // queried.
                    if (!(userIdNotFetch != null && userIdNotFetch.Count > 0 && WHelper.EQDAcctToUserIdMaps.TryGetValue(key, out string registeredUserId) && userIdNotFetch.Contains(registeredUserId)))
                    {
                        try
                        {
                            // Each party-info request is given five seconds. A TimeoutException is
                            // caught below, so one slow account does not stop the loop.
                            var RetVal = await CATSAwaitAdapter.OTCGetPartyInfo(acctType, acct).WithTimeout(TimeSpan.FromSeconds(5), ResourcesHelper.GetResource("Res_GetMovingAverageTimeout"));
                            if (RetVal != null && RetVal.nRetCode == 0 && RetVal?.retVal != null)
                            {
                                foreach (var item in RetVal.retVal)
                                {
                                    if (item != null)
                                    {
                                        OTCGetPartyInfoItemViewModel model = new OTCGetPartyInfoItemViewModel();
                                        OTCServiceUtils.CopyOTCGetPartyInfo(model, item);
                                        foreach (var data in model.Data)
                                        {
                                            // Each data entry is cached by user ID and contract
                                            // ID, including entries for contracts other than this
                                            // account.
                                            OTCServiceUtils.AddCachePartInfo(model.UserId, data.ContractId, data);
                                            // The account goes on the PB sign list when its own
                                            // contract's PdSubClass is SwapPBALLContract and the
                                            // user ID is not in EqdPbSignUserID.
                                            if (data.PdSubClass == OTCServiceUtils.SwapPBALLContract &&
                                                data.ContractId == acctItem.Account &&
                                                !OTCServiceUtils.EqdPbSignUserID.Contains(model.UserId))
                                            {
                                                OTCServiceUtils.EqdPbSignAccts.Add(acctItem);
                                            }
                                            // PartyName comes from the record that holds this
                                            // account's own contract.
                                            if (data.ContractId == acct)
                                                acctItem.PartyName = item.PARTY_NAME;
                                        }
                                    }
                                }

                                var pacctKey = acctType + "_" + acct;
                                // The user's sub-contract list is fetched only when the user ID is
                                // mapped, non-blank and not cached yet, so each user triggers at
                                // most one request per cache lifetime.
                                if (WHelper.EQDAcctToUserIdMaps.TryGetValue(pacctKey, out string userId)
                                    && !userId.IsNullOrEmptyOrWhiteSpace()
                                    && !OTCServiceUtils.IsExistSubContractInfoCache(userId))
                                {
                                    var subContractListRetVal = await CATSAwaitAdapter.OTCGetUserSubContractList(acctType, acct);
                                    if (subContractListRetVal != null && subContractListRetVal.nRetCode == 0)
                                    {
                                        OTCServiceUtils.AddUserSubContractInfoCache(userId, subContractListRetVal.retVal);
                                    }
                                    else
                                    {
                                        // A failed sub-contract query is only logged, and the loop
                                        // goes on.
                                        WHelper.AppendEventLog(LogLevel.Debug, $"Biz OTCGetUserSubContractList failed:{subContractListRetVal.nRetCode}_{subContractListRetVal.sErrorMsg}");
                                    }
                                }
                            }
                            else
                            {
                                WHelper.AppendEventLog(LogLevel.Debug, $"Biz OTCTradeQuotaInstructViewModel OTCGetPartyInfo failed:{RetVal.nRetCode}_{RetVal.sErrorMsg}");
                            }
                        }
                        catch (TimeoutException)
                        {
                            // On a timeout a result with code -1 is built for the log entry, and
                            // processing moves on to the next account.
                            CRetVal<List<WCATSWPF.ViewModel.OTC.OTCGetPartyInfoItem>> RetVal = new CRetVal<List<WCATSWPF.ViewModel.OTC.OTCGetPartyInfoItem>>() { nRetCode = -1, sErrorMsg = "time out", retVal = new List<WCATSWPF.ViewModel.OTC.OTCGetPartyInfoItem>() };
                            WHelper.AppendEventLog(LogLevel.Error, "Biz OTCGetPartyInfo " + RetVal.sErrorMsg);
                        }
                        catch (CATSBizException ex)
                        {
                            // Business exceptions are logged with their full text. Other exception
                            // types are not caught here.
                            CRetVal<List<WCATSWPF.ViewModel.OTC.OTCGetPartyInfoItem>> RetVal = new CRetVal<List<WCATSWPF.ViewModel.OTC.OTCGetPartyInfoItem>>() { nRetCode = -1, sErrorMsg = ex.ToString(), retVal = new List<WCATSWPF.ViewModel.OTC.OTCGetPartyInfoItem>() };
                            WHelper.AppendEventLog(LogLevel.Error, "Biz OTCGetPartyInfo " + RetVal.sErrorMsg);
                        }
                    }
                }

                // Sign-trade info is fetched once per user ID. When it exists, whether just
                // fetched with entries or already cached, the account's IsLogined is set to false.
                foreach (var acc in OTCServiceUtils.EqdPbSignAccts)
                {
                    var acctItem = acc;
                    var pacctKey = acctItem.AcctType + "_" + acctItem.Account;
                    if (WHelper.EQDAcctToUserIdMaps.TryGetValue(pacctKey, out string uId))
                    {
                        if (!OTCServiceUtils.ExistCachePBSignInfo(uId))
                        {
                            var signRetval = await CATSAwaitAdapter.OTCGetEqdPbSignTrade(acctItem.AcctType, acctItem.Account);
                            if (signRetval != null && signRetval.nRetCode == 0 && signRetval.retVal.Count > 0)
                            {
                                OTCServiceUtils.AddCachePBSignInfo(uId, signRetval.retVal);
                                acctItem.IsLogined = false;
                            }
                        }
                        else
                        {
                            acctItem.IsLogined = false;
                        }
                    }
                }
            });

            // Raised on the UI thread after all background work has finished, including when no
            // accounts were queried.
            await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                ManualLoginEqdPbTradeSucceed?.Invoke(null, new EventArgs());
            }));
        }

        /// <summary>
        /// 保存账户配置
        /// </summary>
        private void SaveAccountConfig(string userID, List<ModelAccount> validAccounts)
        {
            // Maps "AcctType_Account" to the user ID, and "AcctType_Account_userToken" to the
            // token encrypted by DESEncrypt with the key and IV from WConst.
            Dictionary<string, string> dicAcctCfg = new Dictionary<string, string>();
            validAccounts.ForEach(x =>
            {
                dicAcctCfg[x.AcctType + "_" + x.Account] = userID;
                string key = x.AcctType + "_" + x.Account + "_userToken";
                if (!UserToken.IsNullOrEmptyOrWhiteSpace())
                {
                    dicAcctCfg[key] = WHelper.DESEncrypt(UserToken, WConst.GetEQDDesKey(), WConst.GetEQDDesIv());
                }
                else if (dicAcctCfg.ContainsKey(key))
                {
                    dicAcctCfg[key] = string.Empty;
                }
                // The in-memory map is updated together with the configuration, so GetPartyInfo
                // can find the user ID for each account without reading the configuration again.
                WHelper.EQDAcctToUserIdMaps.AddOrUpdate(x.AcctType + "_" + x.Account, userID, (key, oldValue) => userID);
            });
            // All entries are written in one ModifyConfiguration call after the loop.
            WHelper.ModifyConfiguration(dicAcctCfg);
        }

        /// <summary>
        /// 保存单个账户配置
        /// </summary>
        private void SaveSingleAccountConfig(string userID)
        {
            Dictionary<string, string> dicAcctCfg = new Dictionary<string, string>();
            // Same layout as SaveAccountConfig but for the first account only. No token key is
            // written when the token is blank.
            dicAcctCfg[_eqdAccounts[0].AcctType + "_" + _eqdAccounts[0].Account] = userID;
            if (!UserToken.IsNullOrEmptyOrWhiteSpace())
            {
                dicAcctCfg[_eqdAccounts[0].AcctType + "_" + _eqdAccounts[0].Account + "_userToken"] =
                    WHelper.DESEncrypt(UserToken, WConst.GetEQDDesKey(), WConst.GetEQDDesIv());
            }
            // Makes sure the in-memory map already links the first account to this user when
            // GetPartyInfo runs.
            WHelper.EQDAcctToUserIdMaps.AddOrUpdate(_eqdAccounts[0].AcctType + "_" + _eqdAccounts[0].Account, userID, (key, oldValue) => userID);
            WHelper.ModifyConfiguration(dicAcctCfg);
        }

        /// <summary>
        /// 显示登录结果消息
        /// </summary>
        private void ShowLoginResultMessages(List<ModelAccount> invalideAccounts, Dictionary<string, string> loginFailedContractIDs)
        {
            // The two lists are shown in separate boxes. Invalid contracts are listed together
            // with the current UserID, one account number per line.
            if (invalideAccounts.Count > 0)
            {
                MessageBoxUtils.WPFMessageBox.Show(
                    "以下合约没有登录，由于不属于本次登录的用户" + UserID + ":\r\n" +
                    string.Join("\r\n", invalideAccounts.Select(x => x.Account).ToList()),
                    ResourcesHelper.GetResource("Res_Remind"));
            }

            // Each failed contract is shown as "Account:message" on its own line.
            if (loginFailedContractIDs.Count > 0)
            {
                MessageBoxUtils.WPFMessageBox.Show(
                    "以下合约登录失败：\r\n" + string.Join("\r\n", loginFailedContractIDs.Select(x => x.Key + ":" + x.Value).ToList()),
                    ResourcesHelper.GetResource("Res_Remind"));
            }
        }

        /// <summary>
        /// 检查输入是否完整
        /// </summary>
        private bool IsInputComplete()
        {
            // Used by LoginCommand's can-execute. A blank user ID always disables login; token
            // mode then needs nothing more, while code mode also needs a non-blank code.
            if (string.IsNullOrEmpty(UserID?.Trim()))
                return false;

            if (UseTokenLogin)
                return true; // Token模式下UserToken可以为空
            else
                return !string.IsNullOrEmpty(VerifyCode?.Trim());
        }

        #endregion
    }
}
