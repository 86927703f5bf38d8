/*
 * Runs the client's login sequence behind a WPF login view model. Commands on the login page start
 * a login, cancel it, or fill the fields and submit; the login itself then runs in the background
 * through server lookup, connection, account login, consent and security checks, and a series of
 * reference-data queries before it reports success to the view model. Each stage yields a
 * CRetVal<int>: IsRetSuccess turns a failure into an on-screen error, and CheckAbort, polled after
 * most stages, lets a cancel request stop the sequence between steps. Most stages retry through
 * CheckTryTimesAndSleep, which blocks the current thread for two seconds before each extra
 * attempt. Server host lists are cached per account, and the connect step walks them round-robin
 * and keeps the host that worked in SelectServerMod. Dialogs are built on the UI dispatcher, and
 * their outcome returns to the login routine through TaskCompletionSource results.
 */
using CATSAPI_CSharp;
using CATSBizManager_CSharp;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.Json;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Formats.Tar;
using System.IO;
using System.IO.Compression;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel;
using WCATSWPF.ViewModel.Analysis;
using WCATSWPF.ViewModel.Mine;
using WCATSWPF.ViewModel.Strategy;
using WCATSWPF.ViewModel.Strategy.UniversalStrategyAPI;
using System.Reflection;
using System.Threading;

namespace WCATSWPF.CATSAdapter
{
    /// <summary>
    /// Keeps the state that outlives one login attempt (cached hosts, chosen host, abort flag) and
    /// exposes the login commands; the LoginViewModel given to the constructor receives progress,
    /// messages and the final result.
    /// </summary>
    public class CATSLoginAdapter : BindableBase
    {
        #region private & props

        /// <summary>
        /// Backing fields for the commands below; each getter creates its RelayCommand on first
        /// access and then reuses it.
        /// </summary>
        private ICommand _QuickInputLoginInfor;
        private ICommand _operatorcommand;
        private ICommand _TestKeyCommand;
        private ICommand _ChoiseServerCommand;

        private LoginViewModel ViewModel { get; set; }

        /// <summary>
        /// Categories that QueryAcctParam requests one call at a time; a category that still fails
        /// after its retries is left out of the loaded parameters and does not stop the login.
        /// </summary>
        private List<string> ClientAcctParamCategorys { get; set; } = new List<string>
        {
            "scan.rc",
            "PythonStrategy.rc",
            "other",
            "Log",
            "UniversalStrategy",
            "cep.StartAlgo2WhichNode",
            "cep.AcctLoginNode"
        };

        /// <summary>
        /// Account that the current HostInfos list was fetched for; GetCatsServerInfo compares it
        /// with the entered account to decide whether the cached list can be reused.
        /// </summary>
        private string HostInfosOwnerCats { get; set; } = string.Empty;
        #endregion private & props

        #region API
        /// <summary>
        /// Win32 ShellExecute from shell32; the nShowCmd argument takes a ShowCommands value.
        /// </summary>
        [DllImport("shell32.dll", EntryPoint = "ShellExecute")]
        private static extern IntPtr ShellExecute(IntPtr hwnd, string lpOperation, string lpFile, string lpParameters,
            string lpDirectory, ShowCommands nShowCmd);


        /// <summary>
        /// Values follow the Win32 SW_* show-window constants, so several names share one value:
        /// SW_NORMAL and SW_SHOWNORMAL are both 1, SW_MAXIMIZE and SW_SHOWMAXIMIZED both 3, SW_MAX
        /// and SW_FORCEMINIMIZE both 11.
        /// </summary>
        public enum ShowCommands : int
        {
            SW_HIDE = 0,
            SW_SHOWNORMAL = 1,
            SW_NORMAL = 1,
            SW_SHOWMINIMIZED = 2,
            SW_SHOWMAXIMIZED = 3,
            SW_MAXIMIZE = 3,
            SW_SHOWNOACTIVATE = 4,
            SW_SHOW = 5,
            SW_MINIMIZE = 6,
            SW_SHOWMINNOACTIVE = 7,
            SW_SHOWNA = 8,
            SW_RESTORE = 9,
            SW_SHOWDEFAULT = 10,
            SW_FORCEMINIMIZE = 11,
            SW_MAX = 11,
        }
        #endregion API

        #region ctor & Command

        /// <summary>
        /// Shortcut login: it does anything only when the updater section is not a production one,
        /// and it still submits through OperatorCommand.
        /// </summary>
        public ICommand QuickInputLoginInfor
        {
            get
            {
                if (_QuickInputLoginInfor == null)
                {
                    _QuickInputLoginInfor =
                        new RelayCommand(param =>
                        {
                            #region 急用时候的代码
                            var res = UpdaterLauncher.GetUpdaterSection();
                            // IsProduceUpdateSection decides on the section read just above; when
                            // it returns true the command does nothing at all.
                            if (!UpdaterLauncher.IsProduceUpdateSection(res))
                            {
                                this.ViewModel.Password = "111111";
                                this.ViewModel.SecurityCode = this.ViewModel.SecurityCodeCorrect;
                                // Goes through CanOperate and OperatorCommand instead of calling
                                // DoLogin, so the in-progress, abort and security-code checks
                                // still decide what happens.
                                if (this.ViewModel.CanOperate())
                                {
                                    OperatorCommand.Execute(null);
                                }

                            }
                            #endregion 急用时候的代码
                        }
                        , param => true
                        );
                }

                return _QuickInputLoginInfor;
            }
        }

        /// <summary>
        /// Main login button: one command both starts a login and, while one is running, cancels
        /// it.
        /// </summary>
        public ICommand OperatorCommand
        {
            get
            {
                if (_operatorcommand == null)
                {
                    _operatorcommand =
                        new RelayCommand(param =>
                        {
                            // A pending abort blocks the button until CheckAbort inside the
                            // running DoLogin consumes the flag, so a second click cannot start a
                            // new login over a half-cancelled one.
                            if (!IsAborted && this.ViewModel.CanOperate())
                            {
                                // LoginInprogress is read from the view model, which this class
                                // does not set; while it is true the same click becomes a cancel.
                                if (!this.ViewModel.LoginInprogress)
                                {
                                    if (this.ViewModel.SecurityCode == this.ViewModel.SecurityCodeCorrect)
                                    {
                                        // DoLogin is async void, so the task from StartNew
                                        // finishes at DoLogin's first await; the real outcome
                                        // reaches the UI only through the view model and
                                        // ProcessLoginError.
                                        Task.Factory.StartNew(DoLogin);
                                    }
                                    else
                                    {
                                        // A wrong security code fails at once, without contacting
                                        // the server and without touching the host cache.
                                        ProcessLoginError(ResourcesHelper.GetResource("Res_VerificationCodeInputError"));
                                    }
                                }
                                else
                                {
                                    // Cancel does not interrupt the running stage; DoLogin notices
                                    // it at its next CheckAbort.
                                    AbortLogin();
                                }
                            }
                        }
                        , param => !IsAborted && this.ViewModel.CanOperate()
                        );
                }

                // The CanExecute predicate mirrors the checks in the execute body; it is
                // re-evaluated when IsAborted changes because that setter calls
                // InvalidateRequerySuggested.
                return _operatorcommand;
            }
        }

        /// <summary>
        /// Fills the login fields and submits through OperatorCommand when CanOperate allows it, so
        /// the normal checks in that command still apply.
        /// </summary>
        public ICommand TestKeyCommand
        {
            get
            {
                if (_TestKeyCommand == null)
                {
                    _TestKeyCommand =
                        new RelayCommand(param =>
                        {
                            #region 测试

                            this.ViewModel.Account = "000010";
                            this.ViewModel.Password = "111111";
                            this.ViewModel.SecurityCode = this.ViewModel.SecurityCodeCorrect;
                            if (this.ViewModel.CanOperate())
                            {
                                OperatorCommand.Execute(null);
                            }
                            #endregion 测试
                        }
                        , param => true
                        );
                }

                return _TestKeyCommand;
            }
        }

        /// <summary>
        /// Opens a modal server chooser owned by the main window; it has no CanExecute predicate,
        /// so it is always available.
        /// </summary>
        public ICommand ChoiseServerCommand
        {
            get
            {
                if (_ChoiseServerCommand == null)
                {
                    _ChoiseServerCommand = new RelayCommand(param =>
                    {
                        // The dialog starts on the user's earlier choice, or on the
                        // server-supplied default when nothing has been chosen.
                        var vm = new ChoiseServerViewModel(HostInfos, SelectServerMod ?? DefaultHostInfo, false);
                        var window=new DefaultWindow
                        {
                            Title = ResourcesHelper.GetResource("Res_ChooseServer"),
                            ShowInTaskbar = false,
                            ResizeMode = ResizeMode.CanResizeWithGrip,
                            WindowStartupLocation = WindowStartupLocation.CenterOwner,
                            Owner = Application.Current.MainWindow,
                            Width = 500,
                            Height = 364,
                            Content = vm
                        };
                        // Each selection is written to SelectServerMod at once, so whatever was
                        // last picked stays in effect however the dialog is closed; the next
                        // CatsConnect starts from that host.
                        vm.SelectionChangedEvent += (prevHost, newHost) =>
                        {
                            SelectServerMod = newHost;
                        };
                        // The view model asks to close and the handler closes the window;
                        // ShowDialog below returns only after that.
                        vm.RequestClose += (_, _) =>
                        {
                            window.Close();
                        };
                        window.ShowDialog();

                    });
                }

                return _ChoiseServerCommand;
            }
        }
        #endregion ctor & Command

        #region Region -> Login

        /// <summary>
        /// The adapter keeps this view model for its whole life and writes login progress, messages
        /// and results to it.
        /// </summary>
        public CATSLoginAdapter(LoginViewModel vm)
        {
            this.ViewModel = vm;
        }

        #region Props
        private bool _IsAborted;

        /// <summary>
        /// Cancel flag, set by AbortLogin and reset by CheckAbort or by a non-abort
        /// ProcessLoginError; the setter raises change and requery so the enabled state of
        /// OperatorCommand follows it.
        /// </summary>
        private bool IsAborted
        {
            get => _IsAborted;
            set
            {
                if (_IsAborted != value)
                {
                    _IsAborted = value;
                    this.OnPropertyChanged("IsAborted");
                    CommandManager.InvalidateRequerySuggested();
                }
            }
        }

        private List<CATSServerHostInfo> _HostInfos;

        /// <summary>
        /// Host list fetched for HostInfosOwnerCats; GetCatsServerInfo fills or clears it, and
        /// CatsConnect walks it.
        /// </summary>
        public List<CATSServerHostInfo> HostInfos
        {
            get { return _HostInfos; }
            set
            {
                // The comparison is by reference, so assigning the same list instance again raises
                // no notification.
                if (_HostInfos != value)
                {
                    _HostInfos = value;
                    this.OnPropertyChanged("HostInfos");
                    CommandManager.InvalidateRequerySuggested();
                }
            }
        }

        /// <summary>
        /// Entry of HostInfos at the index the server reported as default; CatsConnect uses it when
        /// SelectServerMod matches nothing.
        /// </summary>
        private CATSServerHostInfo DefaultHostInfo { get; set; }

        /// <summary>
        /// Starts as an empty host object instead of null; unless its four address fields match a
        /// real entry, GetCatsServerInfo resets it to null and CatsConnect falls back to the
        /// default host.
        /// </summary>
        private CATSServerHostInfo _SelectServerMod = new CATSServerHostInfo();

        public CATSServerHostInfo SelectServerMod
        {
            get => _SelectServerMod;
            set
            {
                // Reference comparison; the chooser dialog and CatsConnect both assign entries
                // taken from a host list.
                if (_SelectServerMod != value)
                {
                    _SelectServerMod = value;
                    this.OnPropertyChanged("SelectServerMod");
                }
            }
        }
        #endregion
        /// <summary>
        /// Shows the canceling message as an abort, so no troubleshooting window opens, then raises
        /// the flag that the running DoLogin checks between stages; a stage already running,
        /// including its retry sleeps, finishes first.
        /// </summary>
        public void AbortLogin()
        {
            ProcessLoginError(ResourcesHelper.GetResource("Res_CancelingLogin_Ellipsis"), true);
            IsAborted = true;
        }

        /// <summary>
        /// Consumes a pending cancel: the flag goes back to false so the next login can start, the
        /// cancel message is cleared on the UI thread, and true tells DoLogin to return.
        /// </summary>
        private bool CheckAbort()
        {
            if (IsAborted)
            {
                IsAborted = false;
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    this.ViewModel.LoginErrorMsg = string.Empty;
                }));
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns whether ret holds WConst.OperSucc; on failure it shows prefixMsg followed by the
        /// server's error text, and with two or more cached hosts it reveals the server chooser so
        /// the user can try another server.
        /// </summary>
        private bool IsRetSuccess(CRetVal<int> ret, string prefixMsg)
        {
            if (ret.nRetCode != WConst.OperSucc)
            {
                ProcessLoginError(prefixMsg + ret.sErrorMsg);

                // With one host or none there is nothing to switch to, so the chooser stays as it
                // was.
                if (HostInfos != null && HostInfos.Count > 1)
                {
                    this.ViewModel.IsVisibilityChoiseServer = Visibility.Visible;
                }
            }

            // The success test is repeated after the error branch, so the return value does not
            // depend on anything ProcessLoginError does.
            return ret.nRetCode == WConst.OperSucc;
        }

        /// <summary>
        /// Full login pipeline, run off the UI thread. Each stage's failure goes through
        /// IsRetSuccess and ends the method; a cancel is checked after most stages. The order
        /// matters: the connection is needed before encoding and login, the account info from
        /// CatsLogin feeds the consent, security and sub-account stages, and the account-type
        /// mapping must load before the commodity list.
        /// </summary>
        private async void DoLogin()
        {
            #region  0.pre check
            ViewModel.LoginMessage = ResourcesHelper.GetResource("Res_ConnectToTheServer");
            // LoginProcess counts finished stages for the progress display; ProcessLoginError sets
            // it back to 0.
            ViewModel.LoginProcess++;
            // retryTimes 1 allows up to two attempts with a two-second pause between them; a
            // cached host list for the same account skips the fetch entirely.
            var ret = GetCatsServerInfo(1);
            if (!IsRetSuccess(ret, "获取服务地址失败："))
            {
                return;
            }
            if (CheckAbort())
            {
                return;
            }
            #endregion 0.pre check

            #region  1.connect server and version check
            // Tries every cached host in turn, starting from the chosen or default one, each with
            // one retry.
            ret = await CatsConnect(1);
            if (!IsRetSuccess(ret, "CATS连接失败："))
            {
                return;
            }
            if (CheckAbort())
            {
                return;
            }

            // The encoding is read right after connecting and before CatsLogin; an encodingType of
            // 1 switches CATSAPI to UTF-8, and any other value leaves it off.
            int encodingType = 0;
            CATSBizManager.GetInstance().GetEncodingType(ref encodingType);
            CATSAPI.IsUTF8Encoding = encodingType == 1;
            WHelper.AppendEventLog(LogLevel.Info, $"isutf8:{CATSAPI.IsUTF8Encoding}");
            #endregion 1.connect server and version check

            #region 2.cats login
            //2.更新cats登录页面的状态
            ViewModel.LoginMessage = ResourcesHelper.GetResource("Res_CatsSignIn");
            ViewModel.LoginProcess++;

            //5.cats登录
            string prevCatsAccount = String.Empty;
            try
            {
                // The account from the previous session is captured before CatsLogin replaces it;
                // if reading it throws, the empty string is kept, so any non-empty new account
                // counts as a different one.
                prevCatsAccount = CATSBizManager.GetInstance().GetCatsAcctManager().GetCatsAcct()?.m_sCatsAcct ??
                                  string.Empty;
                prevCatsAccount = prevCatsAccount.Trim();
            }
            catch (Exception _)
            {
                // ignored
            }
            // CatsLogin runs with its default retryTimes of 0: one attempt only, so a wrong
            // password is not re-sent.
            var dataResult = await CatsLogin();


            // The login result is copied into the int result so the same IsRetSuccess check can be
            // used.
            ret.nRetCode = dataResult.nRetCode;
            ret.sErrorMsg = dataResult.sErrorMsg;
            if (!IsRetSuccess(ret, ResourcesHelper.GetResource("Res_LoginFailed")))
            {
                return;
            }
            if (CheckAbort())
            {
                return;
            }

            var catsAcctInfo = dataResult.retVal;
            CATSAccountInfoAdapter.NotifyCatsAccountRelogin();
            // Per-account caches are cleared only when the trimmed account name differs; the same
            // account logging in again keeps its parameters, tokens and risk-check entries.
            if (prevCatsAccount != (catsAcctInfo.m_sCatsAcct ?? string.Empty).Trim())
            {
                AcctParamHelper.GetInstance().ResetParams();
                UniversalInstructionScanViewModel.ClearRCCache();
                WHelper.EQDAcctToUserIdMaps.Clear();
                WHelper.EQDTokenMaps.Clear();
                WHelper.RccRiskCheck13Params.Clear();
            }
            // Saving or clearing the remembered login happens only after CatsLogin succeeded, so a
            // failed attempt leaves the stored details unchanged.
            if (this.ViewModel.RememberAccount)
            {
                ViewModel.SaveLoginInfo();
            }
            else
            {
                ViewModel.ClearLoginInfo();
            }

            #endregion 2.cats login
            
            #region 3.trade login CATSAPI_InitCatsAccount
            // Consent check that applies only to one service line; for other accounts it passes
            // straight away.
            ret = await RalvevelLoginCheck(catsAcctInfo);
            if (!IsRetSuccess(ret, String.Empty))
            {
                return;
            }
            if (CheckAbort())
            {
                return;
            }
            // After the consent check passes, the handle, account and token held by CATSBizManager
            // are handed to CATSAPI.
            CATSAPI.CATSAPI_InitCatsAccount(CATSBizManager.GetInstance().GetHandle(), CATSBizManager.GetInstance().g_CatsAcct, CATSBizManager.GetInstance().g_CatsToken);

            #endregion 3.trade login

            #region 4.query dictionary
            // Agreement check for another service line; it may open a multi-page consent window
            // and waits until that window closes.
            ret = await CSILoginCheck(catsAcctInfo);
            if (!IsRetSuccess(ret, String.Empty))
            {
                return;
            }
            if (CheckAbort())
            {
                return;
            }
            ViewModel.LoginMessage = ResourcesHelper.GetResource("Res_LoadInformationOfAccount");
            ViewModel.LoginProcess++;

            // Dictionary load with one retry; an empty dictionary also counts as failure.
            ret = await QueryDictionary(1);
            if (!IsRetSuccess(ret, ResourcesHelper.GetResource("Res_FailedToQueryDigitalDictionary")))
            {
                return;
            }
            if (CheckAbort())
            {
                return;
            }
            #endregion 4.query dictionary

            #region 6.安全验证

            // Second-factor check that depends on the login type the server returned; it runs
            // after the dictionary has loaded.
            ret = await CatsLoginSafeCheck(catsAcctInfo);
            if (!IsRetSuccess(ret, String.Empty))
            {
                return;
            }
            if (CheckAbort())
            {
                return;
            }

            #endregion

            #region query assortments
            ViewModel.LoginMessage = ResourcesHelper.GetResource("Res_LoadCustomParameters");
            ViewModel.LoginProcess++;

            // System parameters are merged into GlobalSystemParam before the account parameters
            // and risk settings below are loaded.
            ret = await QuerySystemParam(1);
            if (!IsRetSuccess(ret, ResourcesHelper.GetResource("Res_FailedToLoadSystemSettingsParameters")))
            {
                return;
            }
            if (CheckAbort())
            {
                return;
            }

            // This result does not go through IsRetSuccess: on failure or a null list the login
            // goes on, and RccRiskCheck13Params keeps what it held, which is empty only if the
            // account changed above.
            var rccRiskCheck13ParamsRet = await CATSAwaitAdapter.RccQueryRiskCheck13Params();
            if (rccRiskCheck13ParamsRet is { nRetCode: (int)ECode.Success, retVal: not null })
            {
                rccRiskCheck13ParamsRet.retVal.ForEach(x =>
                {
                    // Each entry's parameter string is turned into rccParamsDic with ';' and '='
                    // as the separators before the list replaces the cached one.
                    x.rccParamsDic = x.rccParams.StringToDic(";", "=");
                });

                WHelper.RccRiskCheck13Params.Clear();
                WHelper.RccRiskCheck13Params.AddRange(rccRiskCheck13ParamsRet.retVal);
            }

            // Consultant and manager accounts load extra login accounts here; this result is not
            // checked, because ret is overwritten by QueryAcctParam right after.
            if ((CATSAccountInfoViewModel.IsConsultantClientType(catsAcctInfo.m_sClientType) || CATSAccountInfoViewModel.IsManagerClientType(catsAcctInfo.m_sClientType)))
            {
                //获取主客户的登录账号
                ret = await CATSAccountInfoAdapter.QueryConsultantLoginAccounts();
            }

            {
                // QueryAcctParam always reports OperSucc, so at this point only CheckAbort can end
                // the login.
                ret = await QueryAcctParam(1);

                if (!IsRetSuccess(ret, ResourcesHelper.GetResource("Res_LoadCustomerParameterInformation")))
                {
                    return;
                }
                if (CheckAbort())
                {
                    return;
                }
            }

            // The manual-order risk rules (setting.rc) that the order checks and the settings page
            // read, and the market-data restrictions; like the price differences below, their
            // results do not stop the login.
            await LoadRiskSetting(1);
            await QueryMDRestrictions(1);

            #endregion query assortments

            #region query accounts
            // Sub-account login, which can block for up to ten seconds while the batch login runs.
            ViewModel.LoginMessage = ResourcesHelper.GetResource("Res_VerifySubAccount");
            ViewModel.LoginProcess++;

            // TradeAcctLogin always returns a default result, so sub-account failures do not end
            // the main login.
            ret = await TradeAcctLogin(catsAcctInfo);
            if (!IsRetSuccess(ret, String.Empty))
            {
                return;
            }
            if (CheckAbort())
            {
                return;
            }
            #endregion query accounts

            #region query algo & algo type information
            ViewModel.LoginMessage = ResourcesHelper.GetResource("Res_LoadInformationOfAlgo");
            ViewModel.LoginProcess++;

            // Algorithm and algorithm-type information load one after the other, each with one
            // retry.
            ret = await QueryAlgoInfo(1);
            if (!IsRetSuccess(ret, String.Empty))
            {
                return;
            }
            if (CheckAbort())
            {
                return;
            }
            ViewModel.LoginMessage = ResourcesHelper.GetResource("Res_LoadInformationOfAlgoType");
            ViewModel.LoginProcess++;
            ret = await QueryAlgoTypeInfo(1);
            if (!IsRetSuccess(ret, ResourcesHelper.GetResource("Res_LoadingAlgorithmTypeInformationFailed")))
            {
                return;
            }
            if (CheckAbort())
            {
                return;
            }
            #endregion query algo & algo type information

            #region query function list privi
            ViewModel.LoginMessage = ResourcesHelper.GetResource("Res_LoadInformationOfFunctionPermissions");
            ViewModel.LoginProcess++;
            // Privilege entries land in GlobalFuncPrivilege keyed by function id, presumably for
            // menu availability after login.
            ret = await QueryCatsFunctionProp(1);

            if (!IsRetSuccess(ret, ResourcesHelper.GetResource("Res_FailedToLoadMenuPermissionTable")))
            {
                return;
            }
            if (CheckAbort())
            {
                return;
            }
            #endregion query function list privi

            #region query acct code to commdity params
            ViewModel.LoginMessage = ResourcesHelper.GetResource("Res_UploadProductCodeList");
            ViewModel.LoginProcess++;
            // The account-type mapping must load before GetCommodityListParam is read, and that
            // call has no abort check of its own.
            ret = await this.InitAcctTypeToCommodityParam();
            if (!IsRetSuccess(ret, ResourcesHelper.GetResource("Res_FailedToLoadCommodityCodeTable")))
            {
                return;
            }
            // The list is captured before the query and recorded through
            // UpdateInitedCommodityParams only after both the query and the abort check pass.
            var commodityParams = CommodityUpdateMng.GetCommodityListParam();
            // Sync mode 0 with one retry; QueryCommodities may also force one refresh on a memdb
            // error and builds the commodity index on success.
            ret = await QueryCommodities(commodityParams, 0, 1);
            if (!IsRetSuccess(ret, ResourcesHelper.GetResource("Res_FailedToLoadCommodityCodeTable")))
            {
                return;
            }
            if (CheckAbort())
            {
                return;
            }
            CommodityUpdateMng.UpdateInitedCommodityParams(commodityParams);

            #endregion query acct code to commdity params

            #region query commodity type
            // Commodity types load last among the checked stages; after this only the
            // price-difference cache is loaded, and its result is not checked.
            ret = await QueryCommodityTypes(1);
            if (!IsRetSuccess(ret, ResourcesHelper.GetResource("Res_FailedToLoadItemType")))
            {
                return;
            }
            if (CheckAbort())
            {
                return;
            }
            #endregion query commodity type

            #region query price diff
            await WHelper.QueryPriceDiffAndUpdateCache();
            #endregion query price diff

            // Final step on the UI thread: the view model gets its own copy of the host list, so a
            // later in-place Clear by GetCatsServerInfo does not empty it, and LoginResult set to
            // success marks the login as finished.
            await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                this.ViewModel.HostInfos = HostInfos?.ToList();
                this.ViewModel.LoginResult = WConst.OperSucc;
            }));
        }

        /// <summary>
        /// Retry gate used by every retry loop: it decrements the budget and, if it is still 0 or
        /// more, sleeps two seconds on the current thread and allows another try. Starting from 1:
        /// the first failure makes it 0 and allows one retry, the second makes it -1 and stops, so
        /// 1 means two attempts.
        /// </summary>
        private bool CheckTryTimesAndSleep(ref int times)
        {
            if (--times >= 0)
            {
                Thread.Sleep(2000);
                return true;
            }

            return false;
        }

        #region Login Procedures

        #region GetConfig
        /// <summary>
        /// Fetches the server host list for the entered account, or reuses the cached one when the
        /// account is unchanged and the list is not empty; when the cache is reused it returns a
        /// default result without contacting anything.
        /// </summary>
        private CRetVal<int> GetCatsServerInfo(int retryTimes = 0)
        {
            var retVal = new CRetVal<int>();
            // A different account invalidates the cache and both host choices, because host lists
            // are fetched per account.
            if (this.ViewModel.Account != HostInfosOwnerCats)
            {
                // The list is cleared in place, so its Count becomes 0 and the fetch below runs;
                // the view model holds its own copy (see the end of DoLogin) and is not affected.
                HostInfos?.Clear();
                DefaultHostInfo = null;
                SelectServerMod = null;
            }
            //已经存在获取结果了，则无需重复获取
            if (HostInfos == null || HostInfos.Count == 0)
            {
                do
                {
                    // On success the list, the default entry and the owning account are stored
                    // together, so later calls can tell whose list is cached.
                    if (WHelper.GetCatsServerHostInfos(this.ViewModel.Account, out List<CATSServerHostInfo> hostInfos, out int defaultIndex, out string msg))
                    {
                        retVal.nRetCode = (int)ECode.Success;
                        retVal.sErrorMsg = string.Empty;
                        this.HostInfos = hostInfos;
                        // defaultIndex comes from WHelper and is used as an index into the new
                        // list without a range check here.
                        this.DefaultHostInfo = HostInfos[defaultIndex];
                        this.HostInfosOwnerCats = this.ViewModel.Account;

                        // An earlier choice survives a refetch only if an entry with the same
                        // trade and market-data server and port still exists; otherwise the
                        // connect step falls back to the default.
                        if (SelectServerMod != null && HostInfos.FirstOrDefault(x =>
                                x.TradeServer == SelectServerMod.TradeServer &&
                                x.TradePort == SelectServerMod.TradePort &&
                                x.HQServer == SelectServerMod.HQServer &&
                                x.HQPort == SelectServerMod.HQPort) == null)
                        {
                            SelectServerMod = null;
                        }
                    }
                    else
                    {
                        // The failure message from WHelper becomes the error text that
                        // IsRetSuccess shows after the retries are used up.
                        retVal.nRetCode = (int)ECode.Failed;
                        retVal.sErrorMsg = msg;
                    }
                } while (retVal.nRetCode != (int)ECode.Success && CheckTryTimesAndSleep(ref retryTimes));
            }

            return retVal;
        }
        #endregion GetConfig

        #region Cats Login Logic

        /// <summary>
        /// Connects to one of the cached hosts, starting at the chosen host, then the default, then
        /// the first, and moving round-robin through the list until one connects or every host has
        /// been tried once.
        /// </summary>
        private async Task<CRetVal<int>> CatsConnect(int retryTimes = 0)
        {
            CRetVal<int> retVal = new CRetVal<int>();

            // Without any hosts there is nothing to try; this happens when GetCatsServerInfo
            // failed or returned an empty list.
            if (HostInfos == null || HostInfos.Count == 0)
            {
                retVal.nRetCode = (int)ECode.Failed;
                retVal.sErrorMsg = "服务器地址为空";
                return retVal;
            }

            // Entries are matched by their four address fields rather than by reference, because
            // SelectServerMod may come from an earlier list or from the chooser dialog.
            var currentHostInfo = SelectServerMod != null ? HostInfos.FirstOrDefault(x =>
                              x.TradeServer == SelectServerMod.TradeServer &&
                              x.TradePort == SelectServerMod.TradePort &&
                              x.HQServer == SelectServerMod.HQServer &&
                              x.HQPort == SelectServerMod.HQPort)
                : null;

            if (currentHostInfo == null && DefaultHostInfo != null)
            {
                currentHostInfo = HostInfos.FirstOrDefault(x =>
                              x.TradeServer == DefaultHostInfo.TradeServer &&
                              x.TradePort == DefaultHostInfo.TradePort &&
                              x.HQServer == DefaultHostInfo.HQServer &&
                              x.HQPort == DefaultHostInfo.HQPort);
            }
            // Example with three hosts and the chosen one at index 2: tries go 2, 0, 1, each
            // getting its own retries before the next host.
            var startIndex = currentHostInfo != null ? HostInfos.IndexOf(currentHostInfo) : 0;
            for (int count = 0; count < HostInfos.Count; count++)
            {
                retVal = await CatsConnect(HostInfos[startIndex], retryTimes);
                if (retVal.nRetCode == (int)ECode.Success)
                {
                    // The host that connected becomes the selection, so the next login starts with
                    // it.
                    SelectServerMod = HostInfos[startIndex];
                    break;
                }
                else
                {
                    startIndex = (startIndex + 1) % HostInfos.Count;
                }
            }

            // When every host fails, the result is the error from the last host tried.
            return retVal;
        }

        /// <summary>
        /// Connects to one host with the given retry budget; a null host fails at once with no
        /// error text.
        /// </summary>
        private async Task<CRetVal<int>> CatsConnect(CATSServerHostInfo hostInfo, int retryTimes = 0)
        {
            CRetVal<int> ret = new CRetVal<int>();
            if (hostInfo == null)
            {
                ret.nRetCode = (int)ECode.Failed;
                return ret;
            }
            string strhqServerAddr = hostInfo.HQServer;
            string strhqServerPort = hostInfo.HQPort;
            string strtradingServerAddr = hostInfo.TradeServer;
            string strtradingServerPort = hostInfo.TradePort;

            // The addresses are stored globally before connecting, so after a failure they
            // describe the last host attempted, not the last one that worked.
            WCATSWPF.Helper.GlobalHelper.GetInstance().HQServerAddr = strhqServerAddr;
            WCATSWPF.Helper.GlobalHelper.GetInstance().HQServerPort = strhqServerPort;
            WCATSWPF.Helper.GlobalHelper.GetInstance().TradeServerAddr = strtradingServerAddr;
            WCATSWPF.Helper.GlobalHelper.GetInstance().TradeServerPort = strtradingServerPort;
            //2.连接服务器
            do
            {
                // Market-data and trade addresses are passed together, so both belong to the same
                // host entry.
                var connectResult = await CATSAwaitAdapter.CatsConnect(strhqServerAddr, strhqServerPort, strtradingServerAddr, strtradingServerPort);
                ret.nRetCode = connectResult.nRetCode;
                ret.sErrorMsg = connectResult.sErrorMsg;
            } while (ret.nRetCode != (int)ECode.Success && CheckTryTimesAndSleep(ref retryTimes));
            return ret;
        }

        /// <summary>
        /// Logs in the CATS account with the trimmed account name and the password exactly as
        /// entered, retrying only as far as retryTimes allows.
        /// </summary>
        private async Task<CRetVal<CATSBizCatsAcctInfo>> CatsLogin(int retryTimes = 0)
        {
            CRetVal<CATSBizCatsAcctInfo> catsLoginRet;
            do
            {
                catsLoginRet = await CATSAwaitAdapter.CatsLogin(this.ViewModel.Account.Trim(), this.ViewModel.Password);
            } while (catsLoginRet.nRetCode != (int)ECode.Success && CheckTryTimesAndSleep(ref retryTimes));
            if (catsLoginRet.nRetCode == (int)ECode.Success)
            {
                // The password is kept globally only after a successful login.
                WCATSWPF.Helper.GlobalHelper.GetInstance().SetCatsPasswor(this.ViewModel.Password);
            }
            return catsLoginRet;
        }

        /// <summary>
        /// Shows a security-check dialog when the account's login type asks for one; the returned
        /// task completes only after the dialog closes, with success only if the view model reports
        /// IsCheckSuccess.
        /// </summary>
        private Task<CRetVal<int>> CatsLoginSafeCheck(CATSBizCatsAcctInfo catsAcctInfo)
        {
            var tcs = new TaskCompletionSource<CRetVal<int>>();
            // An empty login type, or one that gives 0 through ToInt with 0 as fallback, means no
            // extra check, and a default result is returned at once.
            if (!string.IsNullOrEmpty(catsAcctInfo.m_sLoginType) && catsAcctInfo.m_sLoginType.ToInt(0) != 0)
            {
                var vm = new LoginSafeCheckViewModel(catsAcctInfo.m_sLoginType);
                // The dialog is queued on the UI thread without waiting; the awaiting login
                // routine resumes only when the TaskCompletionSource is completed after ShowDialog
                // returns.
                _ = Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    ViewModel.LoginMessage =
                        ResourcesHelper.GetResource("Res_SecurityVerification");

                    var window = new DefaultWindow
                    {
                        Title = ResourcesHelper.GetResource("Res_SecurityVerification"),
                        ShowInTaskbar = false,
                        ResizeMode = ResizeMode.NoResize,
                        WindowStartupLocation = WindowStartupLocation.CenterOwner,
                        Owner = Application.Current.MainWindow,
                        Content = vm,
                        Width = 380,
                        Height = 200
                    };
                    vm.RequestClose += (_, _) =>
                    {
                        window.Close();
                    };
                    window.ShowDialog();

                    CRetVal<int> _retVal = new CRetVal<int>();
                    // Closing the dialog by any means without a passed check gives OperFail with
                    // the second-authentication message.
                    _retVal.nRetCode = vm.IsCheckSuccess ? WConst.OperSucc : WConst.OperFail;
                    _retVal.sErrorMsg = vm.IsCheckSuccess ? "" : "CATS账号二次认证失败";
                    tcs.TrySetResult(_retVal);
                }));
            }
            else
            {
                tcs.TrySetResult(new CRetVal<int>());
            }
            return tcs.Task;
        }

        /// <summary>
        /// For one service line, asks for the investor type, then shows the matching consent page
        /// in a second modal window; the task succeeds only if that page was confirmed before the
        /// investor dialog closed.
        /// </summary>
        private Task<CRetVal<int>> RalvevelLoginCheck(CATSBizCatsAcctInfo catsAcctInfo)
        {
            var tcs = new TaskCompletionSource<CRetVal<int>>();
            if (catsAcctInfo.m_sServiceLine == "CLSAZG")
            {
                string showRiskBookType = String.Empty;
                // The dialogs are queued on the UI thread; the returned task stays pending until
                // the outer dialog has closed.
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                bool confirm = false;
                var vmInvestorConfirm = new InvestorConfirmViewModel();
                vmInvestorConfirm.InvestorConfirmed += (_, _) =>
                {
                    // Selection "0" and "1" each pick an HTML resource; any other value leaves the
                    // name empty.
                    if (vmInvestorConfirm.SelectedInvestor == "0")
                    {
                        showRiskBookType = "RALVEVEL_riskbook_personal";
                    }
                    else if (vmInvestorConfirm.SelectedInvestor == "1")
                    {
                        showRiskBookType = "RALVEVEL_riskbook_other";
                    }

                    // The page is read from the application's Image resources through a pack URI
                    // and shown in a WebBrowser control.
                    var stm = Application.GetResourceStream(new Uri($"pack://application:,,,/Image/{showRiskBookType}.html"))
                        ?.Stream;
                    WebBrowser testWeb = new WebBrowser();

                    testWeb.NavigateToStream(stm);

                    // The content view model starts enabled but unconfirmed; the page's script
                    // reports checkbox state through the scripting object below.
                    var vmRiskBook = new ContentViewModel(testWeb);
                    vmRiskBook.IsEnabled = true;

                    var windowInvestorConfirm = new Window
                    {
                        Title = ResourcesHelper.GetResource("Res_ConsentLetter"),
                        Content = vmRiskBook,
                        ContentTemplate = Application.Current.Resources["_ContentViewModelDataTemplate3"] as DataTemplate,
                        WindowStartupLocation = WindowStartupLocation.CenterScreen,
                        Padding = new Thickness(0, 0, 0, 8),
                        Width = 800,
                        Height = 600,
                    };

                    vmRiskBook.RequestClose += (_, _) =>
                    {
                        windowInvestorConfirm.Close();
                    };

                    // Only this event sets confirm, and confirm is the single input to the final
                    // result.
                    vmRiskBook.ConfirmEvent += (_, _) =>
                    {
                        confirm = true;
                    };

                    RALVEVELCheckBoxStatusForScriptingHelper checkBoxStatusForScriptingHelper =
                        new RALVEVELCheckBoxStatusForScriptingHelper(windowInvestorConfirm);

                    // The helper becomes the page's window.external object, so the page's script
                    // can report the checkbox state back to the view model.
                    testWeb.ObjectForScripting = checkBoxStatusForScriptingHelper;

                    // The confirm state of the view model follows what the page reports, which
                    // gates the confirm action in the window.
                    checkBoxStatusForScriptingHelper.RALVEVELCheckPassed += passed =>
                    {
                        vmRiskBook.IsConfirmed = passed;
                    };
                    // The consent window is modal and opens from the investor dialog's handler, so
                    // the investor dialog stays open underneath it.
                    windowInvestorConfirm.ShowDialog();
                };
                var window = new DefaultWindow
                {
                    Title = ResourcesHelper.GetResource("Res_InvestorTypeConfirmation"),
                    ShowInTaskbar = false,
                    ResizeMode = ResizeMode.NoResize,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner,
                    Owner = Application.Current.MainWindow,
                    Content = vmInvestorConfirm,
                    Width = 400,
                    Height = 220
                };
                vmInvestorConfirm.RequestClose += (_, _) =>
                {
                    window.Close();
                };
                window.ShowDialog();

                // confirm is read only after the outer dialog has closed, so a consent confirmed
                // in the inner window counts even if the user then closes the investor dialog.
                CRetVal<int> _retVal = new CRetVal<int>();
                _retVal.nRetCode = confirm ? WConst.OperSucc : WConst.OperFail;
                _retVal.sErrorMsg = confirm ? "" : ResourcesHelper.GetResource("Res_RALVEVELConsentLetterConfirmationFailed");
                tcs.TrySetResult(_retVal);
            }));
            }
            else
            {
                tcs.TrySetResult(new CRetVal<int>());
            }
            return tcs.Task;
        }
        /// <summary>
        /// For one service line, compares the stored agreement versions with the current ones and,
        /// when any is newer, shows a four-page agreement window that must be confirmed and saved;
        /// other accounts pass at once.
        /// </summary>
        private async Task<CRetVal<int>> CSILoginCheck(CATSBizCatsAcctInfo catsAcctInfo)
        {
            if (catsAcctInfo.m_sServiceLine != "NFCLSA")
            {
                return new CRetVal<int>();
            }
            // 1. 调用接口获取协议版本信息
            var versionRet = await CATSAwaitAdapter.QueryAgreementVersion("0");
            // A null response, a non-zero code, or an empty or null list fails with the server's
            // text, or with a fixed message when there is none.
            if (versionRet is not { nRetCode: 0 } || versionRet.retVal?.Count is null or 0)
            {
                return new CRetVal<int>
                {
                    nRetCode = versionRet?.nRetCode ?? WConst.OperFail,
                    sErrorMsg = versionRet?.sErrorMsg ?? "获取协议版本失败"
                };
            }

            // 2. 获取需要检查的字段
            var versionItem = versionRet.retVal[0];
            // The running assembly's version is compared with the client version the server has on
            // record.
            var currentClientVersion = Assembly.GetExecutingAssembly().GetName()?.Version?.ToString();
            
            // 3. 版本比较逻辑
            bool needShowAgreement =
                versionItem.apamaVersion.CompareNumericVersion(versionItem.serverVersion) > 0 ||
                currentClientVersion.CompareDotVersion(versionItem.clientVersion) > 0 ||
                WConst.CSIAgreementVersion.CompareDotVersion(versionItem.agreementVersion) > 0;

            // When none of the three comparisons is positive the stored agreement is current, and
            // the default result is returned without a window.
            if (!needShowAgreement)
            {
                return new CRetVal<int>();
            }

            // 4. 需要显示协议窗口
            var tcs = new TaskCompletionSource<CRetVal<int>>();
            // The whole window runs inside this synchronous delegate, so the awaited InvokeAsync
            // finishes when ShowDialog returns; the result is then taken from the
            // TaskCompletionSource.
            await Application.Current.Dispatcher.InvokeAsync(() =>
            {
                try
                {
                    // The pages are shown in this order, and their count sets the number of steps
                    // in the view model.
                    string[] riskBookFiles = {
                        "CATS_Use_Terms",
                        "CATS_Notice_to_Client",
                        "CATS_Risk_Disclosure",
                        "CATS_Machine_Translation_Disclaimer"
                    };

                    var vmRiskBook = new RALVEVELRiskBookViewModel(riskBookFiles.Length);
                    // Page content is built only when a step is reached; LoadStepContent is a
                    // local function, so this handler can name it before its declaration.
                    vmRiskBook.StepChanged += (sender, e) =>
                    {
                        LoadStepContent(e.NextIndex);
                    };
                    // 监听确认事件
                    vmRiskBook.ConfirmedEvent += async (_, _) =>
                    {
                        // 保存协议版本
                        var saveRet = await CATSAwaitAdapter.SaveAgreementVersion(
                            WConst.CSIAgreementVersion,
                            currentClientVersion,
                            versionItem.apamaVersion);

                        // On a successful save the task completes with code 0 before the close
                        // request, so the Closing handler sees it completed and leaves it alone.
                        if (saveRet is { nRetCode: 0 })
                        {
                            tcs.TrySetResult(new CRetVal<int> { nRetCode = 0 });
                            vmRiskBook.OnRequestClose();
                        }
                        else
                        {
                            // A failed save also closes the window, but passes on the server's
                            // code and message, or OperFail with a fixed text.
                            tcs.TrySetResult(new CRetVal<int>
                            {
                                nRetCode = saveRet?.nRetCode ?? WConst.OperFail,
                                sErrorMsg = saveRet?.sErrorMsg ?? "保存协议版本失败"
                            });
                            vmRiskBook.OnRequestClose();
                        }
                    };
                    // 创建窗口显示协议
                    var window = new Window
                    {
                        Title = ResourcesHelper.GetResource("Res_ConsentLetter"),
                        Content = vmRiskBook,
                        ContentTemplate = Application.Current.Resources["_RALVEVELRiskBookDataTemplate"] as DataTemplate,
                        WindowStartupLocation = WindowStartupLocation.CenterScreen,
                        Padding = new Thickness(0),
                        Width = 800,
                        Height = 600
                    };
                    // Closing on request disposes the view model before the window closes; the
                    // Closing handler below disposes it again.
                    vmRiskBook.RequestClose += (a, b) =>
                    {                       
                        vmRiskBook.Dispose();
                        window?.Close();
                    };
            

                    // 窗口关闭时自动取消
                    window.Closing += (sender, e) =>
                    {
                        // Closing the window any other way, such as the title-bar button, before
                        // the task is complete counts as refusing the agreement; that message is
                        // one of those for which ProcessLoginError opens no troubleshooting
                        // window.
                        if (!tcs.Task.IsCompleted)
                            tcs.TrySetResult(new CRetVal<int>
                            {
                                nRetCode = WConst.OperFail,
                                sErrorMsg = ResourcesHelper.GetResource("Res_RALVEVELConsentLetterConfirmationFailed")
                            });
                        vmRiskBook.Dispose();
                    };
                    // Puts content on the given step: the HTML page if its resource stream exists,
                    // otherwise a text block naming the file, and on any exception a text block
                    // with its message, so a step never stays blank.
                    void LoadStepContent(int index)
                    {
                        try
                        {
                            string fileName = riskBookFiles[index];
                            var stm = Application.GetResourceStream(new Uri($"pack://application:,,,/Image/{fileName}.html"))?.Stream;
                            if (stm != null)
                            {
                                WebBrowser testWeb = new WebBrowser();
                                testWeb.NavigateToStream(stm);
                                vmRiskBook.SetStepContent(index, testWeb);
                            }
                            else
                            {
                                TextBlock textBlock = new TextBlock
                                {
                                    Text = $"无法加载文件: {fileName}",
                                    FontSize = 16,
                                    HorizontalAlignment = HorizontalAlignment.Center,
                                    VerticalAlignment = VerticalAlignment.Center
                                };
                                vmRiskBook.SetStepContent(index, textBlock);
                            }
                        }
                        catch (Exception ex)
                        {
                            TextBlock errorTextBlock = new TextBlock
                            {
                                Text = $"加载文件失败: {ex.Message}",
                                FontSize = 16,
                                HorizontalAlignment = HorizontalAlignment.Center,
                                VerticalAlignment = VerticalAlignment.Center
                            };
                            vmRiskBook.SetStepContent(index, errorTextBlock);
                        }
                    }
                    // The first page is loaded before the window opens; later pages come through
                    // StepChanged.
                    LoadStepContent(0);
                    window.ShowDialog();
                }
                catch (Exception ex)
                {
                    // A failure while building the window completes the task with OperFail, so the
                    // awaiting login ends with that message.
                    tcs.TrySetResult(new CRetVal<int>
                    {
                        nRetCode = WConst.OperFail,
                        sErrorMsg = $"显示协议窗口失败: {ex.Message}"
                    });
                }
            });

            return await tcs.Task;
        }
        /// <summary>
        /// Loads the data dictionary with the given retry budget; a successful but empty response
        /// is turned into failure after the retries, with a message asking the user to contact
        /// support.
        /// </summary>
        private async Task<CRetVal<int>> QueryDictionary(int retryTimes = 0)
        {
            CRetVal<int> ret = new CRetVal<int>();
            CRetVal<List<DictionaryItem>> dictionary;
            do
            {
                dictionary = await CATSAwaitAdapter.QueryDictionary("", "");
                ret.nRetCode = dictionary.nRetCode;
                ret.sErrorMsg = dictionary.sErrorMsg;
            } while (ret.nRetCode != (int)ECode.Success && CheckTryTimesAndSleep(ref retryTimes));

            // Emptiness is checked only after the loop, so an empty dictionary is not retried.
            if (dictionary.nRetCode == (int)ECode.Success && dictionary.retVal.Count == 0)
            {
                ret.nRetCode = (int)ECode.Failed;
                ret.sErrorMsg = ResourcesHelper.GetResource("Res_AccountTypeDataDictionaryIsEmptyPleaseContactTechnicalSupport");
            }
            return ret;
        }

        /// <summary>
        /// Picks the sub-accounts that can be logged in automatically and logs them in as a batch,
        /// waiting at most ten seconds; the returned result is the default one whatever the batch
        /// outcome.
        /// </summary>
        private Task<CRetVal<int>> TradeAcctLogin(CATSBizCatsAcctInfo catsAcctInfo)
        {
            var tcs = new TaskCompletionSource<CRetVal<int>>();
            var isConsultant = CATSAccountInfoViewModel.IsConsultantClientType(catsAcctInfo.m_sClientType);
            // Each sub-account maps to a (type, account, password) tuple or to null when skipped;
            // the nulls are filtered out afterwards.
            var needLoginSubAccts = catsAcctInfo.vSubAccts
                .Select(x =>
                {
                    // Consultant logins keep only special EQD accounts and the accounts the
                    // consultant can log in to; everything else is skipped.
                    if (isConsultant && !CATSBizBase.IsEQDAcctSpecial(x.m_strAcctType) &&
                        !CATSAccountInfoAdapter.IsConsultantLoginAccount(x.m_strAcctType, x.m_strAcct))
                    {
                        return null;
                    }
                    // These account types need a second verification, so they are left for the
                    // user to log in later and only a debug line is logged.
                    if (x.m_strAcctType.IsOverseaFutureAcct() || x.m_strAcctType.IsCYMERELAcct())
                    {
                        WHelper.AppendEventLog(LogLevel.Debug, $"{x.m_strAcctType} account: {x.m_strAcct} need second verify, skipped");
                        return null;
                    }

                    string password = String.Empty;
                    // The password comes from the saved store for this CATS account, type and
                    // account; a sub-account without a saved password is skipped.
                    CATSBizManager.GetInstance().GetCatsAcctManager().GetSubAccPwd(catsAcctInfo.m_sCatsAcct, x.m_strAcctType, x.m_strAcct, ref password);
                    if (string.IsNullOrEmpty(password))
                    {
                        WHelper.AppendEventLog(LogLevel.Debug, "password for account {0}_{1} is empty, skipped",
                            x.m_strAcctType, x.m_strAcct);
                        return null;
                    }


                    return new Tuple<string, string, string>(x.m_strAcctType, x.m_strAcct, password);
                })
                .Where(x => x != null)
                .ToList();
            var retVal = new CRetVal<int>();
            if (needLoginSubAccts.Count > 0)
            {
                AutoResetEvent autoEvent = new AutoResetEvent(false);
                // The flag is set before the batch starts and cleared only when it finishes, so
                // after a ten-second timeout it stays true while the batch is still running.
                CATSAccountInfoAdapter.IsSubAcctLogining = true;
                Task.Run(async () =>
                {
                    await CATSAccountInfoAdapter.DoBatchAccountLogin(needLoginSubAccts);
                    autoEvent.Set();
                    CATSAccountInfoAdapter.IsSubAcctLogining = false;
                });
                // 等待最多10秒
                autoEvent.WaitOne(10000);
                // WaitOne blocks the current thread for up to ten seconds; whether the batch
                // finished or timed out, the same result is returned.
                tcs.TrySetResult(retVal);
            }
            else
            {
                tcs.TrySetResult(retVal);
            }

            return tcs.Task;
        }
        #endregion Cats Login Logic

        #region Query Info Logic

        /// <summary>
        /// Algorithm info with retries; only the code and message are kept here.
        /// </summary>
        private async Task<CRetVal<int>> QueryAlgoInfo(int retryTimes = 0)
        {
            CRetVal<int> ret = new CRetVal<int>();
            do
            {
                var queryRet = await CATSAwaitAdapter.QueryAlgoInfo(string.Empty, string.Empty);
                ret.nRetCode = queryRet.nRetCode;
                ret.sErrorMsg = queryRet.sErrorMsg;
            } while (ret.nRetCode != (int)ECode.Success && CheckTryTimesAndSleep(ref retryTimes));
            return ret;
        }

        /// <summary>
        /// Algorithm-type info with retries; only the code and message are kept here.
        /// </summary>
        private async Task<CRetVal<int>> QueryAlgoTypeInfo(int retryTimes = 0)
        {
            CRetVal<int> ret = new CRetVal<int>();
            do
            {
                var queryRet = await CATSAwaitAdapter.QueryAlgoTypeInfo();
                ret.nRetCode = queryRet.nRetCode;
                ret.sErrorMsg = queryRet.sErrorMsg;
            } while (ret.nRetCode != (int)ECode.Success && CheckTryTimesAndSleep(ref retryTimes));
            return ret;
        }

        /// <summary>
        /// Loads function privileges, storing each entry in GlobalFuncPrivilege under its function
        /// id and logging it; an entry with an id already present replaces the old one.
        /// </summary>
        private async Task<CRetVal<int>> QueryCatsFunctionProp(int retryTimes = 0)
        {
            CRetVal<int> ret = new CRetVal<int>();
            do
            {
                var queryRet = await CATSAwaitAdapter.QueryCatsFunctionProp(String.Empty);
                ret.nRetCode = queryRet.nRetCode;
                ret.sErrorMsg = queryRet.sErrorMsg;
                if (queryRet.nRetCode == WConst.OperSucc)
                {
                    queryRet.retVal.ForEach(y =>
                    {
                        WCATSWPF.Helper.GlobalHelper.GetInstance().GlobalFuncPrivilege[y.m_sFunctionId] = y;
                        WHelper.AppendEventLog(LogLevel.Debug, "====>priv:{0}", WHelper.DumpObjectSimple(y));
                    });
                }
            } while (ret.nRetCode != (int)ECode.Success && CheckTryTimesAndSleep(ref retryTimes));
            return ret;
        }

        /// <summary>
        /// Merges the returned parameters into GlobalSystemParam key by key; keys missing from the
        /// response keep their earlier values.
        /// </summary>
        private async Task<CRetVal<int>> QuerySystemParam(int retryTimes = 0)
        {
            CRetVal<int> ret = new CRetVal<int>();
            do
            {
                CRetVal<Dictionary<string, string>> queryRet = await CATSAwaitAdapter.QuerySystemParamDic("WCATS", string.Empty);
                ret.nRetCode = queryRet.nRetCode;
                ret.sErrorMsg = queryRet.sErrorMsg;
                if (queryRet.nRetCode == WConst.OperSucc)
                {
                    foreach (var key in queryRet.retVal.Keys)
                    {
                        WCATSWPF.Helper.GlobalHelper.GetInstance().GlobalSystemParam[key] = queryRet.retVal[key];
                    }
                }
            } while (ret.nRetCode != (int)ECode.Success && CheckTryTimesAndSleep(ref retryTimes));
            return ret;
        }
        /// <summary>
        /// The adapter's result is returned as is, with retries on failure.
        /// </summary>
        private async Task<CRetVal<int>> QueryCommodityTypes(int retryTimes = 0)
        {
            CRetVal<int> retVal = new CRetVal<int>();
            do
            {
                retVal = await CATSAwaitAdapter.InitCommodityType();
            } while (retVal.nRetCode != (int)ECode.Success && CheckTryTimesAndSleep(ref retryTimes));
            return retVal;
        }

        /// <summary>
        /// Loads the commodity list and builds the search index on success. On a memdb error
        /// without a forced refresh it makes one nested call with bForceRefresh true and no
        /// retries, and that call builds the index itself if it succeeds.
        /// </summary>
        private async Task<CRetVal<int>> QueryCommodities(List<string> commodityParam, CommoditySyncMode syncMode, int retryTimes = 0, bool bForceRefresh = false)
        {
            CRetVal<int> retVal = new CRetVal<int>();
            var shouldCreateIndex = true;
            do
            {
                retVal = await CATSAwaitAdapter.InitCommodityNew(commodityParam, syncMode, bForceRefresh);
                // The error is matched by its text, and only when this call is not already a
                // forced refresh, so the nesting goes at most one level deep.
                if (retVal.nRetCode != (int)ECode.Success && !bForceRefresh && retVal.sErrorMsg.Contains("Get data from memdb error"))
                {
                    WHelper.AppendEventLog(LogLevel.Debug, "Force Refresh Commodities because of error [{0}]", retVal.sErrorMsg);
                    // Turning off the index here stops a second build once the nested forced call
                    // has already built it.
                    shouldCreateIndex = false;
                    retVal = await QueryCommodities(commodityParam, syncMode, 0, true);
                }
            } while (retVal.nRetCode != (int)ECode.Success && CheckTryTimesAndSleep(ref retryTimes));

            if (retVal.nRetCode == (int)ECode.Success && shouldCreateIndex)
            {
                // The index is built on the thread pool from the full commodity list and awaited,
                // so the login goes on only after it is ready.
                await Task.Factory.StartNew(() =>
                {
                    CommodityIndexer.GetInstance().CreateIndex(CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity().ToList());
                }
                );
            }
            return retVal;
        }        
        #endregion Query Info Logic

        #region 查询账户参数Logic
        /// <summary>
        /// Loads the mapping from account type to commodity parameters that GetCommodityListParam
        /// relies on, with retries.
        /// </summary>
        private async Task<CRetVal<int>> InitAcctTypeToCommodityParam(int retryTimes = 0)
        {
            CRetVal<int> retVal = new CRetVal<int>();
            do
            {
                retVal = await CATSAwaitAdapter.QueryAcctTypeToCommodityParam();
            } while (retVal.nRetCode != (int)ECode.Success && CheckTryTimesAndSleep(ref retryTimes));
            return retVal;
        }

        /// <summary>
        /// Requests each account-parameter category separately and retries only those that failed.
        /// Example with retryTimes 1: if two of the seven fail, there is a two-second pause, those
        /// two are asked again, and any still failing are dropped. The result is always OperSucc.
        /// </summary>
        private async Task<CRetVal<int>> QueryAcctParam(int retryTimes = 0)
        {
            // The working copy holds the categories still pending; successful ones are removed
            // from it.
            var categorys = ClientAcctParamCategorys.ToList();
            var items = new List<AcctParamItem>();
            do
            {
                // The loop runs over the original list while removing from the copy, so the
                // removals do not disturb the enumeration, and the Contains check skips categories
                // already loaded.
                foreach (var category in ClientAcctParamCategorys)
                {
                    if (categorys.Contains(category))
                    {
                        var queryRet = await CATSAwaitAdapter.QueryAcctParam(string.Empty, string.Empty, category, string.Empty);
                        if (queryRet.nRetCode == WConst.OperSucc)
                        {
                            items.AddRange(queryRet.retVal);
                            categorys.Remove(category);
                        }
                    }
                }
            } while (categorys.Count > 0 && CheckTryTimesAndSleep(ref retryTimes));

            // InitParams runs only when at least one category returned items; otherwise
            // AcctParamHelper keeps what it had.
            if (items.Count > 0)
            {
                WCATSWPF.Helper.AcctParamHelper.GetInstance().InitParams(items);
            }
            return new CRetVal<int> { nRetCode = WConst.OperSucc, sErrorMsg = "" };
        }
        #endregion 查询账户参数Logic
        #region 查询集中度和风控配置
        /// <summary>
        /// Loads the market-data restrictions; the code sets success after every LoadData call, so
        /// the loop always runs once and the retry budget is never used.
        /// </summary>
        private async Task<CRetVal<int>> QueryMDRestrictions(int retryTimes = 0)
        {
            CRetVal<int> ret = new CRetVal<int>();
            do
            {
                await MDRestriction.Singleton.LoadData();
                ret.nRetCode = WConst.OperSucc;
                ret.sErrorMsg = string.Empty;
            } while (ret.nRetCode != (int)ECode.Success && CheckTryTimesAndSleep(ref retryTimes));
            return ret;
        }

        /// <summary>
        /// Loads the manual-order risk settings with retries and returns the last result.
        /// </summary>
        private async Task<CRetVal<int>> LoadRiskSetting(int retryTimes = 0)
        {
            CRetVal<int> retVal = new CRetVal<int>();
            do
            {
                retVal = await WCATSWPF.Helper.RiskSettingAcctParamHelper.GetInstance().LoadRiskSetting();
            }
            while (retVal.nRetCode != (int)ECode.Success && CheckTryTimesAndSleep(ref retryTimes));
            return retVal;
        }
        #endregion
        /// <summary>
        /// Shows a login error on the UI thread and resets progress. An abort (byAbort true) keeps
        /// the abort flag and shows no troubleshooting; otherwise the flag is cleared and a
        /// troubleshooting window may follow.
        /// </summary>
        private void ProcessLoginError(string strMsg, bool byAbort = false)
        {
            if (!byAbort)
            {
                // The field is written directly, so this reset raises no property change and no
                // command requery, unlike the IsAborted setter.
                _IsAborted = false;
            }

            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                this.ViewModel.LoginProcess = 0;
                this.ViewModel.LoginErrorMsg = strMsg;

                if (!byAbort)
                {
                    //非密码、账号、验证码或同意书类问题时，提示用户打开故障排除
                    if (string.IsNullOrEmpty(strMsg) || (!strMsg.Contains(ResourcesHelper.GetResource("Res_PasswordError")) && !strMsg.Contains(ResourcesHelper.GetResource("Res_CatsAccountDoesNotExist")) && !strMsg.Contains(ResourcesHelper.GetResource("Res_VerificationCodeInputError")) && !strMsg.Contains(ResourcesHelper.GetResource("Res_RALVEVELConsentLetterConfirmationFailed"))))
                    {
                        // The troubleshooting window opens half a second later on the UI thread,
                        // after the error text has been shown, and carries the account and the
                        // error message.
                        Task.Delay(500).ContinueWith(x =>
                        {
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                var vmLoginTroubleShooting = new LoginTroubleShooting
                                {
                                    CATSAcct = this.ViewModel.Account,
                                    LastErrorMsg = strMsg
                                };
                                var window = new DefaultWindow
                                {
                                    Title = ResourcesHelper.GetResource("Res_TroubleshootingOfLoginFailure"),
                                    Content = vmLoginTroubleShooting,
                                    WindowStartupLocation = WindowStartupLocation.CenterScreen,
                                    ResizeMode = ResizeMode.NoResize,
                                    Width = 815,
                                    Height = 600
                                };
                                vmLoginTroubleShooting.RequestClose += (_, _) =>
                                {
                                    window.Close();
                                };
                                window.ShowDialog();
                            }));
                        });
                    }
                }
            }));
        }
#endregion Login Procedures

#endregion Region -> Login
    }

}
