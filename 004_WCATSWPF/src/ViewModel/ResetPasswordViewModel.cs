/*
 * Drives a two-step password reset for a CATS account. With an account and ID code entered,
 * requesting a code fetches the account's server host list and connects to one of those hosts on a
 * worker thread. It then asks for an SMS code and keeps the returned flow id and the last four
 * phone digits, while a 60-second countdown locks the request button. Once the SMS code is typed,
 * the next step verifies it with the flow id, closes this dialog and opens a modal confirmation
 * window for the same account and flow. The host list, the chosen host and the account they belong
 * to persist between requests.
 */
using MessageBoxUtils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Controls;
using System.Windows.Input;
using WCATSWPF.Common;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Helper;
using WCATSWPF.View;
using CATSBizManager_CSharp;

namespace WCATSWPF.ViewModel
{
    public class ResetPasswordViewModel : CloseableViewModel
    {
        #region 字段
        private string _VerificationCode = string.Empty;
        private string _SecurityCodeCorrect = string.Empty;
        private string _CatsAcct = string.Empty;
        private string _CodeButtonText = ResourcesHelper.GetResource("Res_GetCaptcha");
        private string _IDCode = string.Empty;
        /// <summary>
        /// Flow id from a successful SMS request. Verification and the next window need it, and
        /// CanOperate stays false while it is blank.
        /// </summary>
        private string _PwdFlowId = string.Empty;
        private string _Phone = string.Empty;
        ValidateCodeChart _CodeChart = null;
        private bool _IsButtonEnabled = true;
        private bool _LoginInprogress = false;
        /// <summary>
        /// Countdown length in seconds before a code can be requested again.
        /// </summary>
        readonly int CountDownSeconds = 60;
        private bool _IsCountdownRunning = false;
        private Visibility _IsVisibilityChoiseServer = Visibility.Collapsed;
        private bool _MaskLayerVisible = false;
        /// <summary>
        /// Busy indicator shown together with the mask layer while connecting to the server.
        /// </summary>
        private BusyViewModel _BusyViewModel = new BusyViewModel();
        private ICommand _NextStepCommand = null;
        private ICommand _GetVerificationCodeCommand = null;
        #endregion

        #region 属性
        /// <summary>
        /// 验证码
        /// </summary>
        public string VerificationCode
        {
            get
            {
                return _VerificationCode;
            }
            set
            {
                if (_VerificationCode != value)
                {
                    _VerificationCode = value;
                    OnPropertyChanged("VerificationCode");
                    //重置密码命令的CanExecuted需要判断ValidateCode的状态，此处必须调用CanExecutet
                    _NextStepCommand.CanExecute(null);
                }
            }
        }
        /// <summary>
        /// 验证码图片
        /// </summary>
        public ValidateCodeChart CodeChart
        {
            get
            {
                // Created on first read and reused afterwards.
                if (_CodeChart == null)
                {
                    _CodeChart = new ValidateCodeChart();
                }
                return _CodeChart;
            }
        }
        public string SecurityCodeCorrect
        {
            get
            {
                return _SecurityCodeCorrect;
            }
            private set
            {
                if (_SecurityCodeCorrect != value)
                {
                    _SecurityCodeCorrect = value;
                    OnPropertyChanged("SecurityCodeCorrect");
                }
            }
        }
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

        public string CatsAcct
        {
            get
            {
                return _CatsAcct;
            }
            set
            {
                if (_CatsAcct != value)
                {
                    _CatsAcct = value;
                    OnPropertyChanged("CatsAcct");
                    // Clearing the account also hides the server choice.
                    if (string.IsNullOrWhiteSpace(CatsAcct))
                    {
                        IsVisibilityChoiseServer = Visibility.Collapsed;
                    }
                    // 通知命令状态变化
                    _GetVerificationCodeCommand.CanExecute(null);
                    _NextStepCommand.CanExecute(null);
                }
            }
        }

        /// <summary>
        /// 按钮文本
        /// </summary>
        public string CodeButtonText
        {
            get
            {
                return _CodeButtonText;
            }
            set
            {
                if (_CodeButtonText != value)
                {
                    _CodeButtonText = value;
                    OnPropertyChanged("CodeButtonText");
                }
            }
        }
        public string IDCode
        {
            get { return _IDCode; }
            set
            {
                if (_IDCode != value)
                {
                    _IDCode = value;
                    OnPropertyChanged(nameof(IDCode));
                }
            }
        }
        /// <summary>
        /// Account whose host list is cached in HostInfos. GetCatsServerInfo compares it with
        /// CatsAcct to drop a list fetched for another account.
        /// </summary>
        private string HostInfosOwnerCats { get; set; } = string.Empty;
        public string PwdFlowId
        {
            get { return _PwdFlowId; }
            set
            {
                if (_PwdFlowId != value)
                {
                    _PwdFlowId = value;
                    OnPropertyChanged(nameof(PwdFlowId));
                }
            }
        }
        public string Phone
        {
            get
            {
                return _Phone;
            }
            set
            {
                if (_Phone != value)
                {
                    _Phone = value;
                    OnPropertyChanged(nameof(Phone));
                }
            }
        }

        public bool IsButtonEnabled
        {
            get { return _IsButtonEnabled; }
            set
            {
                if (_IsButtonEnabled != value)
                {
                    _IsButtonEnabled = value;
                    OnPropertyChanged("IsButtonEnabled");
                }
            }
        }

        public bool IsCountdownRunning
        {
            get { return _IsCountdownRunning; }
            set
            {
                if (_IsCountdownRunning != value)
                {
                    _IsCountdownRunning = value;
                    OnPropertyChanged("IsCountdownRunning");
                }
            }
        }

        /// <summary>
        /// Host list for the account in HostInfosOwnerCats. GetCatsServerInfo fills it, and
        /// CatsConnect walks it in ring order.
        /// </summary>
        public System.Collections.Generic.List<CATSServerHostInfo> HostInfos { get; set; }
        public Visibility IsVisibilityChoiseServer
        {
            get
            {
                return _IsVisibilityChoiseServer;
            }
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
        /// Host picked as the default when the host list was fetched. CatsConnect starts from it
        /// when no selected host matches.
        /// </summary>
        private CATSServerHostInfo DefaultHostInfo { get; set; }

        /// <summary>
        /// Starts as an empty host entry. GetCatsServerInfo keeps a selection only if the fetched
        /// list has a host with the same four address fields, and a successful connect replaces it
        /// with that host.
        /// </summary>
        private CATSServerHostInfo _SelectServerMod = new CATSServerHostInfo();
        public CATSServerHostInfo SelectServerMod
        {
            get { return _SelectServerMod; }
            set
            {
                if (_SelectServerMod != value)
                {
                    _SelectServerMod = value;
                    OnPropertyChanged("SelectServerMod");
                }
            }
        }

        public bool MaskLayerVisible
        {
            get { return _MaskLayerVisible; }
            set
            {
                if (_MaskLayerVisible != value)
                {
                    _MaskLayerVisible = value;
                    OnPropertyChanged("MaskLayerVisible");
                }
            }
        }
        public BusyViewModel BusyViewModel
        {
            get { return _BusyViewModel; }
            set { UpdateProperty(ref _BusyViewModel, value); }
        }
        #endregion

        public ICommand NextStepCommand
        {
            get
            {
                if (_NextStepCommand == null)
                {
                    // Checks the typed code against the server using the flow id from the SMS
                    // step; a return code of 0 means the code was accepted.
                    _NextStepCommand = new RelayCommand(async (param) =>
                    {
                        try
                        {
                            //校验验证码
                            var Newretval = await CATSAwaitAdapter.RestCATSPwdVerifyCode(CatsAcct!, VerificationCode, PwdFlowId);
                            if (Newretval.nRetCode == 0)
                            {
                                // This dialog is closed before the confirmation window is built
                                // and shown.
                                CloseCommand.Execute(this);
                                // 创建密码确认视图
                                var confirmViewModel = new ConfirmPasswordChangeViewModel(CatsAcct, PwdFlowId);
                                var window = new DefaultWindow
                                {
                                    Title = ResourcesHelper.GetResource("Res_ResetPassword"),
                                    ShowInTaskbar = false,
                                    ResizeMode = ResizeMode.NoResize,
                                    WindowStartupLocation = WindowStartupLocation.CenterOwner,
                                    Owner = Application.Current.MainWindow,
                                    Width = LocalizationHelper.Singleton.IsZh ? 350 : 400,
                                    Height = 250,
                                    Content = confirmViewModel
                                };

                                  // Focus is set on Loaded, once the window's content exists and
                                  // the password box named _password can be looked up.
                                  window.Loaded += (sender, arg) =>
                                  {
                                      PasswordBox _NewPwPasswordBox = WPFHelper.FindElement<PasswordBox>(window, "_password");
                                         if (_NewPwPasswordBox != null)
                                         {
                                           _NewPwPasswordBox.Focus();
                                    }
                                  };

                                // The confirmation view model closes its own window through
                                // RequestClose.
                                confirmViewModel.RequestClose += (o, e) =>
                                {
                                    window.Close();
                                };

                                // Blocks this handler until the confirmation window is closed.
                                window.ShowDialog();
                            }
                            else
                            {
                                // On a non-zero result this dialog stays open, so the user can
                                // retype the code.
                                MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_VerificationCodeIsIncorrectPleaseTryAgain"), ResourcesHelper.GetResource("Res_Remind"), true);
                            }

                        }
                        catch (Exception)
                        {
                        }
                    }, (o) =>
                    {
                        // Enabled only when CanOperate holds.
                        return CanOperate();
                    });
                }
                return _NextStepCommand;
            }
        }

        public ICommand GetVerificationCodeCommand
        {
            get
            {
                if (_GetVerificationCodeCommand == null)
                {
                    _GetVerificationCodeCommand = new RelayCommand(async (param) =>
                    {
                        // 先禁用按钮并显示倒计时状态
                        IsButtonEnabled = false;
                        IsCountdownRunning = true;

                        try
                        {
                            // The mask and busy indicator cover only the server connection; they
                            // are cleared before the SMS request is sent.
                            MaskLayerVisible = true;
                            _BusyViewModel.Reset(null);
                            // CatsServerConnect catches its own exceptions and reports failures to
                            // the user itself.
                            await CatsServerConnect();
                            _BusyViewModel.Close();
                            MaskLayerVisible = false;
                            // 2. 然后发送短信验证码请求
                            var retval = await CATSAwaitAdapter.RestCATSPwdSendSMS(CatsAcct, IDCode);

                            // A response counts as success only when it carries a non-blank
                            // pwdFlowId; a response with a blank id takes the error path.
                            if (retval != null && retval.retVal != null && !retval.retVal.pwdFlowId.IsNullOrEmptyOrWhiteSpace())
                            {
                                // 3. 处理成功响应
                                PwdFlowId = retval.retVal.pwdFlowId;
                                // Only the last four digits of the returned mobile number are
                                // stored in Phone.
                                Phone = GetLastFourDigits(retval.retVal.mobile);
                                // 4. 开始倒计时
                                StartCountdown();
                            }
                            else
                            {
                                // On failure the server's error text is shown, and the button is
                                // enabled again so the user can retry.
                                MessageBoxUtils.WPFMessageBox.Show(retval.sErrorMsg, ResourcesHelper.GetResource("Res_Remind"), true);
                                ResetButtonState();
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }, (o) =>
                    {
                        // The request needs only a non-blank account and ID code; the SMS code and
                        // flow id are not required at this step.
                        return ValidateAccount() && ValidateIDCode();
                    });
                }
                return _GetVerificationCodeCommand;
            }
        }
        /// <summary>
        /// Returns the last four characters; null, empty or shorter strings come back unchanged.
        /// Example: "5550123" gives "0123", and "12" gives "12".
        /// </summary>
        public static string GetLastFourDigits(string phoneNumber)
        {
            if (string.IsNullOrEmpty(phoneNumber) || phoneNumber.Length < 4)
            {
                return phoneNumber;
            }
            return phoneNumber.Substring(phoneNumber.Length - 4);
        }
        #region
        private ICommand _EnterCommand = null;
        public ICommand EnterCommand
        {
            get
            {
                if (_EnterCommand == null)
                {
                    // With every field ready, Enter runs the next step. Otherwise it moves
                    // keyboard focus to the next control, so repeated Enter presses walk through
                    // the inputs.
                    _EnterCommand = new RelayCommand((object param) =>
                    {

                        if (CanOperate())
                        {
                            NextStepCommand.Execute(null);
                        }
                        else
                        {
                            if (System.Windows.Input.Keyboard.FocusedElement is UIElement element)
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
        #region API调用方法
        public bool CallVerificationCodeApiAsync(string acct, string idCode)
        {
            return true;
        }
        /// <summary>
        /// Fetches the host list and connects, each with one retry, inside Task.Run. The 2-second
        /// Thread.Sleep pauses between attempts therefore happen off the calling thread. Failures
        /// are reported through IsRetSuccess, which shows its message on the UI thread.
        /// </summary>
        public async Task CatsServerConnect()
        {

            try
            {

                await Task.Run(async () =>
         {
             CRetVal<int> ret = GetCatsServerInfo(1);
             if (!IsRetSuccess(ret, "获取服务地址失败："))
             {
                 // Stops before connecting when no host list could be fetched.
                 return;
             }

             ret = await CatsConnect(1);
             if (!IsRetSuccess(ret, "CATS连接失败："))
             {
                 return;
             }

         }
             );

            }
            catch (Exception e)
            {
                // Catches anything thrown inside the worker, so the awaiting command handler
                // carries on.
                MessageBoxUtils.WPFMessageBox.Show("Res_FailedToGetTheVerificationCode：" + e.Message, true);

            }
        }

        #endregion

        #region 辅助方法
        /// <summary>
        /// Counts down from CountDownSeconds, updating CodeButtonText once a second; with 60, the
        /// label shows 60, 59, and so on down to 1. Clearing IsCountdownRunning elsewhere stops the
        /// loop at its next check. Being async void, it returns to the caller at its first delay.
        /// </summary>
        private async void StartCountdown()
        {
            IsCountdownRunning = true;
            IsButtonEnabled = false;

            for (int i = CountDownSeconds; i > 0; i--)
            {
                CodeButtonText = $"{i}秒后重发";
                await Task.Delay(1000);

                // 如果取消倒计时
                if (!IsCountdownRunning)
                    break;
            }

            // Only a countdown that ran to the end re-enables the button and switches to the
            // resend text.
            if (IsCountdownRunning)
            {
                ResetButtonState();
                CodeButtonText = ResourcesHelper.GetResource("Res_Resend");
            }
        }

        /// <summary>
        /// Shared by the error paths and the end of the countdown: it marks the countdown as
        /// stopped and enables the request button.
        /// </summary>
        private void ResetButtonState()
        {
            IsCountdownRunning = false;
            IsButtonEnabled = true;
        }
        #endregion
        #region 验证逻辑
        private bool ValidateAccount()
        {
            if (!string.IsNullOrWhiteSpace(CatsAcct))
            {
                return true;
            }
            return false;
        }
        private bool ValidateIDCode()
        {
            if (!string.IsNullOrWhiteSpace(IDCode))
            {
                return true;
            }
            return false;
        }
        private bool ValidateVerificationCode()
        {
            if (!string.IsNullOrWhiteSpace(VerificationCode))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Gate for the next step and for Enter. It requires no operation in progress; a non-blank
        /// account, ID code and SMS code; and a flow id from a successful SMS request.
        /// </summary>
        public bool CanOperate()
        {
            return !LoginInprogress && (ValidateAccount() && ValidateIDCode() && ValidateVerificationCode() && !PwdFlowId.IsNullOrEmptyOrWhiteSpace());
        }
        #endregion



        #region
        /// <summary>
        /// Fetches and caches the host list for the current account. A list cached for a different
        /// account is cleared first, along with the default and selected host. retryTimes counts
        /// extra attempts: with 1, a failed fetch is retried once after a 2-second pause.
        /// </summary>
        private CRetVal<int> GetCatsServerInfo(int retryTimes = 0)
        {
            CRetVal<int> ret = new CRetVal<int>();

            if (CatsAcct != HostInfosOwnerCats)
            {
                HostInfos?.Clear();
                DefaultHostInfo = null;
                SelectServerMod = null;
            }
            // A non-empty list already cached for the same account is reused without fetching.
            if (HostInfos == null || HostInfos.Count == 0)
            {
                do
                {
                    if (WHelper.GetCatsServerHostInfos(CatsAcct, out System.Collections.Generic.List<CATSServerHostInfo> hostInfos, out int defaulthostinfoindex, out string errorMessage))
                    {
                        ret.nRetCode = 0;
                        HostInfos = hostInfos;
                        // defaulthostinfoindex comes from the same lookup and picks the default
                        // entry in the new list.
                        DefaultHostInfo = HostInfos[defaulthostinfoindex];
                        HostInfosOwnerCats = CatsAcct;

                        // A previous selection survives only if the new list has a host with
                        // identical TradeServer, TradePort, HQServer and HQPort.
                        if (SelectServerMod != null)
                        {
                            var temp = HostInfos.FirstOrDefault(delegate (CATSServerHostInfo x)
                            {
                                if (x.TradeServer == SelectServerMod.TradeServer
                                    && x.TradePort == SelectServerMod.TradePort
                                    && x.HQServer == SelectServerMod.HQServer
                                    && x.HQPort == SelectServerMod.HQPort)
                                {
                                    return true;
                                }
                                return false;
                            });

                            if (temp == null)
                            {
                                SelectServerMod = null;
                            }
                        }
                    }
                    else
                    {
                        ret.nRetCode = -1;
                        ret.sErrorMsg = errorMessage;
                    }

                } while (ret.nRetCode != 0 && CheckTryTimesAndSleep(ref retryTimes));
            }

            return ret;
        }


        /// <summary>
        /// Tries each cached host once in ring order, starting from the selected host, else the
        /// default host, else index 0. Each host gets the same retryTimes budget. Example: with
        /// three hosts and a start of index 2, the order is 2, 0, 1. On success that host becomes
        /// SelectServerMod, so the next connect starts there; otherwise the last host's result is
        /// returned.
        /// </summary>
        private async Task<CRetVal<int>> CatsConnect(int retryTimes = 0)
        {
            CRetVal<int> ret = new CRetVal<int>();

            if (HostInfos == null || HostInfos.Count == 0)
            {
                // Nothing to connect to when GetCatsServerInfo has not filled the list.
                ret.nRetCode = -1;
                ret.sErrorMsg = "服务器地址为空";
                return ret;
            }

            CATSServerHostInfo hostInfo = null;
            if (SelectServerMod != null)
            {
                hostInfo = HostInfos.FirstOrDefault(x => x.TradeServer == SelectServerMod.TradeServer
                                                      && x.TradePort == SelectServerMod.TradePort
                                                      && x.HQServer == SelectServerMod.HQServer
                                                      && x.HQPort == SelectServerMod.HQPort);
            }

            if (hostInfo == null && DefaultHostInfo != null)
            {
                hostInfo = HostInfos.FirstOrDefault(x => x.TradeServer == DefaultHostInfo.TradeServer
                                                      && x.TradePort == DefaultHostInfo.TradePort
                                                      && x.HQServer == DefaultHostInfo.HQServer
                                                      && x.HQPort == DefaultHostInfo.HQPort);
            }

            // A found hostInfo is an element of HostInfos itself, so IndexOf gives its position.
            int startIndex = hostInfo != null ? HostInfos.IndexOf(hostInfo) : 0;
            for (int i = 0; i < HostInfos.Count; i++)
            {
                ret = await CatsConnect(HostInfos[startIndex], retryTimes);
                if (ret.nRetCode == 0)
                {
                    SelectServerMod = HostInfos[startIndex];
                    return ret;
                }
                startIndex = ((startIndex + 1) % HostInfos.Count);
            }

            return ret;
        }


        /// <summary>
        /// Connects to one host. Its addresses are written to GlobalHelper before trying, so after
        /// a failed round the global settings hold the last host tried. A null host returns -1
        /// without any attempt.
        /// </summary>
        private async Task<CRetVal<int>> CatsConnect(CATSServerHostInfo hostInfo, int retryTimes = 0)
        {
            CRetVal<int> ret = new CRetVal<int>();

            if (hostInfo == null)
            {
                ret.nRetCode = -1;
                return ret;
            }

            string strhqServerAddr = hostInfo.HQServer;
            string strhqServerPort = hostInfo.HQPort;
            string strtradingServerAddr = hostInfo.TradeServer;
            string strtradingServerPort = hostInfo.TradePort;

            GlobalHelper.GetInstance().HQServerAddr = strhqServerAddr;
            GlobalHelper.GetInstance().HQServerPort = strhqServerPort;
            GlobalHelper.GetInstance().TradeServerAddr = strtradingServerAddr;
            GlobalHelper.GetInstance().TradeServerPort = strtradingServerPort;

            // Retries the same host after 2-second pauses until it succeeds or the budget is
            // spent. Only the code and error text of the last attempt are kept.
            do
            {
                CRetVal<CATSBizCatsClientUpdateInfo> temp = await CATSAwaitAdapter.CatsConnect(strhqServerAddr, strhqServerPort, strtradingServerAddr, strtradingServerPort);
                ret.nRetCode = temp.nRetCode;
                ret.sErrorMsg = temp.sErrorMsg;

            } while (ret.nRetCode != 0 && CheckTryTimesAndSleep(ref retryTimes));

            return ret;
        }


        /// <summary>
        /// Uses up one retry and, if one was left, blocks the current thread for 2 seconds. Trace
        /// with times = 1: the first call makes it 0 and returns true after the pause; the second
        /// makes it -1 and returns false. The caller therefore makes two attempts in all.
        /// </summary>
        private bool CheckTryTimesAndSleep(ref int times)
        {
            times--;
            if (times >= 0)
            {
                System.Threading.Thread.Sleep(2 * 1000);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns whether the code is 0. On failure it shows the prefix and the server error text,
        /// then re-enables the request button. Both are done through Dispatcher.Invoke, because
        /// this runs on the worker thread inside CatsServerConnect.
        /// </summary>
        private bool IsRetSuccess(CRetVal<int> ret, string prefixMsg)
        {
            if (ret.nRetCode != 0)
            {
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    WPFMessageBox.Show(ResourcesHelper.GetResource("Res_FailedToGetTheVerificationCode") + "：" + prefixMsg + ret.sErrorMsg
                       , ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.OK, MessageBoxImage.Error, true);
                    ResetButtonState();
                    return;
                }));
            }

            return ret.nRetCode == 0;
        }
        #endregion
    }
}
