/*
 * Drives the securities-lending frame, whose tabs depend on the account's qualification. The
 * constructor loads fund-account data for every credit account into SecuritiesLendingHelper and
 * subscribes QueryPermission to its ActQueryPermission callback. Global account events are hooked
 * only once per process to keep that cache current. QueryPermission sets the qualification flags,
 * either automatically in a debug build or from the agreement-qualification query, and then calls
 * DisplayTabs. DisplayTabs either shows a prompt or appends the three general tabs once, selects
 * the contract-voucher tab, and wires each tab so that selection switches its content's layout
 * between hidden and restored. ButtonDoubleCommand opens a modal chat window for the first valid
 * account.
 */
using CATSBizManager_CSharp;
using System;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Data;
using System.Windows.Threading;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using System.Windows;
using WCATSWPF.DataModel;
using WCATSWPF.Helper;
using System.Windows.Input;
using DordeRo;
using WCATSWPF.ViewModel.Trade;
using WCATSWPF.ViewModel.Strategy.PythonBackTest;

namespace WCATSWPF.ViewModel.SecuritiesLending
{
    /// <summary>
    /// 信用交易Tabs扩展
    /// </summary>
    public class SecuritiesLendViewModelEx : FrameViewModelEx
    {
        // 标题相对固定在这里维持
        private string _ContractVoucher => "Res_ContractVoucher";
        /// <summary>
        /// These are resource keys, not display text; the same strings serve as tab headers and are
        /// matched when selecting a tab.
        /// </summary>
        private string _ExpireManage => "Res_MaturityManagement";
        private string _Auction => "Res_Auction";


        /// <summary>
        /// Tips carries the prompt text shown in the view, such as the login request or the
        /// qualification reminder, and is emptied once qualification passes.
        /// </summary>
        public string Tips
        {
            get { return _Tips; }
            set { UpdateProperty(ref _Tips, value); }
        }
        private string _Tips = string.Empty;
        private string _TargetApply => "Res_Reservationoftargetsecurities";
        private string _Setting => "Res_ParameterSetting";


        public AccountComprehensiveInfoViewModel AccountComprehensiveInfo
        {
            get { return _AccountComprehensiveInfo; }
            set { UpdateProperty(ref _AccountComprehensiveInfo, value); }
        }
        /// <summary>
        /// The default is a credit-account info view model, and the constructor's LoadFundAcctInfo
        /// reads its account list immediately.
        /// </summary>
        private AccountComprehensiveInfoViewModel _AccountComprehensiveInfo = new CreditAccountComprehensiveInfoViewModel();
        public SecuritiesLendViewModelEx() : base()
        {
            // LoadFundAcctInfo is async void, so construction continues before the fund-account
            // loading finishes.
            LoadFundAcctInfo();
            // Each constructed instance adds its own handler, so every live instance re-queries
            // permission when the helper raises this callback.
            SecuritiesLendingHelper.ActQueryPermission += QueryPermission;
            // The helper's static flag keeps the four global handlers below from being attached
            // again by later instances. Those handlers touch only the shared helper cache.
            if (!SecuritiesLendingHelper.IsSubAcctLoginedEventFlag)
            {
                SecuritiesLendingHelper.IsSubAcctLoginedEventFlag = true;
                // Verified and newly added accounts refresh their entry in the fund-account cache.
                // Unauthorized and logged-out accounts are removed from it.
                GlobalHelper.GetInstance().AccountVerified += async (sender, e) =>
                {
                    SecuritiesLendingHelper.UpdateFundAcctInfo((e as GlobalHelper.AccountEventArgs).Account);
                };
                GlobalHelper.GetInstance().AccountAdded += async (sender, e) =>
                {
                    SecuritiesLendingHelper.UpdateFundAcctInfo((e as GlobalHelper.AccountEventArgs).Account);
                };
                GlobalHelper.GetInstance().AccountUnAuthorized += (sender, e) =>
                {
                    SecuritiesLendingHelper.RemoveFundAcctInfo((e as GlobalHelper.AccountEventArgs).Account);
                };
                GlobalHelper.GetInstance().AccountUnlogined += (sender, e) =>
                {
                    SecuritiesLendingHelper.RemoveFundAcctInfo((e as GlobalHelper.AccountEventArgs).Account);
                };
            }
        }
        private string _SecuritiesLending => "Res_StockBorrowing";

        public override string GetHeaderName()
        {
            return _SecuritiesLending;
        }

        protected override void OnFirstLoad(object param)
        {
            // The market-data client is initialized only if no instance exists yet.
            if (MDClientBizManager.BizInstance == null)
            {
                MDClientBizManager.Init(null);
            }
        }
        /// <summary>
        /// Tab的切换
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Tab_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only IsSelected changes matter here. A deselected tab's content has its layout
            // hidden, and a selected tab's content has it restored.
            if (e.PropertyName == "IsSelected")
            {
                TabHeaderedContentViewModel tab = sender as TabHeaderedContentViewModel;
                if (tab == null || tab.Content == null)
                {
                    return;
                }
                if (tab.Content is BaseViewModel)
                {
                    BaseViewModel bvm = tab.Content as BaseViewModel;
                    if (bvm != null)
                    {
                        if (!tab.IsSelected)
                        {
                            bvm.LayoutInvisible();
                        }
                        else
                        {
                            bvm.RecoverLayoutVisible();
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 切换Tab Visible 设置Tab Invisible
        /// </summary>
        public void SetLayoutVisible()
        {
            // This acts on the current item of Tabs' default collection view and hides that
            // content's layout. It does nothing if no tab or no content is current.
            TabHeaderedContentViewModel tab = CollectionViewSource.GetDefaultView(Tabs).CurrentItem as TabHeaderedContentViewModel;
            if (tab == null || tab.Content == null)
            {
                return;
            }
            if (tab.Content is BaseViewModel)
            {
                BaseViewModel bvm = tab.Content as BaseViewModel;
                if (bvm != null)
                {
                    bvm.LayoutInvisible();
                }
            }
        }
        /// <summary>
        /// 页面回到Visible
        /// </summary>
        public void SetRecoverLayoutVisible()
        {
            // This is the counterpart that restores the layout of the current tab's content, with
            // the same null checks.
            TabHeaderedContentViewModel tab = CollectionViewSource.GetDefaultView(Tabs).CurrentItem as TabHeaderedContentViewModel;
            if (tab == null || tab.Content == null)
            {
                return;
            }
            if (tab.Content is BaseViewModel)
            {
                BaseViewModel bvm = tab.Content as BaseViewModel;
                if (bvm != null)
                {
                    bvm.RecoverLayoutVisible();
                }
            }
        }
        /// <summary>
        /// 是否有开通权限标志
        /// </summary>
        private bool _hasQualification { get; set; } = false;
        /// <summary>
        /// 是否添加了电子合同tab
        /// </summary>
        private bool _isAppendGeneralTabs { get; set; } = false;
        /// <summary>
        /// 是否有开通直客权限
        /// </summary>
        private bool _hasDirectQualification { get; set; } = false;
        /// <summary>
        /// 是否添加了意向券使用申请tab
        /// </summary>
        private bool _isAppendTargetTabs { get; set; } = false;
        /// <summary>
        /// 查询权限
        /// </summary>
        protected async Task QueryPermission(string acctType, string acct)
        {
            // A debug build grants both qualifications without querying.
            if (CATSAccountInfoAdapter.GetCATSAccountInfo().IsDebugVersion())
            {
                _hasQualification = true;
                _hasDirectQualification = true;
            }
            else
            {
                // 已获得权限无需再查
                if (_hasDirectQualification && _hasQualification && _isAppendGeneralTabs && _isAppendTargetTabs)
                {
                    return;
                }
                // The query runs unless all four flags are already set. The flags only move from
                // false to true, so a later reply of "0" never revokes a granted qualification.
                CRetVal<AgreeMarginQualificationParamViewModel> retVal = await CATSAwaitAdapter.QueryAgreeMarginQualification(acctType, acct);
                if (!_hasQualification)
                {
                    // Only the exact string "1" grants the flag. A null reply or null payload
                    // leaves it unchanged.
                    if (retVal?.retVal?.Qualification == "1")
                    {
                        _hasQualification = true;
                    }
                }
                if (!_hasDirectQualification)
                {
                    if (retVal?.retVal?.DirectQualification == "1")
                    {
                        _hasDirectQualification = true;
                    }
                }
            }
            // DisplayTabs runs after every call that gets this far, whether or not the query
            // granted anything.
            DisplayTabs();
        }


        /// <summary>
        /// 根据权限修改界面展示的tab
        /// </summary>
        private void DisplayTabs()
        {
            // Without qualification and before the tabs exist, each call sets the tip and shows a
            // blocking reminder, then returns before any tab selection or wiring.
            if (!_hasQualification && !_isAppendGeneralTabs)
            {
                Tips = "请联系客户经理完成约定融券业务尽调";
                MessageBoxUtils.WPFMessageBox.Show("请联系客户经理完成约定融券业务尽调", ResourcesHelper.GetResource("Res_Remind"), true);
                return;
            }
            else
            {
                Tips = string.Empty;
            }
            // The three general tabs are appended only once, guarded by _isAppendGeneralTabs. Each
            // tab's content view model is produced by a ContentGenerator delegate rather than
            // being built here.
            if (_hasQualification && !_isAppendGeneralTabs)
            {
                AppendTab(new TabHeaderedContentViewModel() { Header = _ContractVoucher, IconSource = "/WCATSWPF;component/Image/promissorynote.png", AccentIconSource = "/WCATSWPF;component/Image/promissorynoteaccent.png", DisableFloat = true, Generator = new ContentGenerator(() => { return new AgreeMarginGeneralSourceViewModel() { DisplayName = _ContractVoucher }; }) });
                AppendTab(new TabHeaderedContentViewModel() { Header = _ExpireManage, IconSource = "/WCATSWPF;component/Image/expirationmanagement.png", AccentIconSource = "/WCATSWPF;component/Image/expirationmanagementaccent.png", DisableFloat = true, Generator = new ContentGenerator(() => { return new ExpireManageViewModel() { DisplayName = _ExpireManage }; }) });
                AppendTab(new TabHeaderedContentViewModel() { Header = _Auction, IconSource = "/WCATSWPF;component/Image/auction.png", AccentIconSource = "/WCATSWPF;component/Image/auctionaccent.png", DisableFloat = true, Generator = new ContentGenerator(() => { return new AuctionViewModel() { DisplayName = _Auction }; }) });
                _isAppendGeneralTabs = true;
            }
            // The contract-voucher tab is found by its header key. If it is absent, SelectedTab
            // becomes null.
            SelectedTab = Tabs.FirstOrDefault(x => (x as HeaderedContentViewModel).Header as string == _ContractVoucher) as HeaderedContentViewModel;
            foreach (TabHeaderedContentViewModel tab in Tabs)
            {
                // Detaching before attaching keeps one handler per tab across repeated DisplayTabs
                // calls, and it also wires tabs added since the previous call.
                tab.PropertyChanged -= Tab_PropertyChanged;
                tab.PropertyChanged += Tab_PropertyChanged;
            }
        }
        private ICommand _ButtonDoubleCommand;
        public ICommand ButtonDoubleCommand
        {
            get
            {
                if (_ButtonDoubleCommand == null)
                {
                    _ButtonDoubleCommand = new RelayCommand((param) =>
                    {
                        // Nothing happens if the account list is missing or has no valid account.
                        // Otherwise the chat opens for the first valid account in the list.
                        if (AccountComprehensiveInfo?.GetAccountList()?.Find(a => a.IsAccountValide) == null)
                        {
                            return;
                        }
                        AgreeMarginChatViewModel chat = new AgreeMarginChatViewModel(AccountComprehensiveInfo.GetAccountList().FirstOrDefault(a => a.IsAccountValide).Account);
                        DefaultWindow window = new DefaultWindow()
                        {
                            Title = "智能客服",
                            ShowInTaskbar = false,
                            ResizeMode = ResizeMode.NoResize,
                            WindowStartupLocation = WindowStartupLocation.CenterOwner,
                            Owner = Application.Current.MainWindow,
                            Padding = new Thickness(0, 0, 0, 0),
                            Width = 800,
                            Height = 494,
                            Content = chat,
                        };
                        // The chat asks to close through RequestClosing, which closes the dialog.
                        // ShowDialog blocks this command until the window is gone.
                        chat.RequestClosing += (object o, EventArgs e) =>
                        {
                            window.Close();
                        };
                        window.ShowDialog();
                    });
                }
                return _ButtonDoubleCommand;
            }
        }

        /// <summary>
        /// 初始化资金账号
        /// </summary>
        private async void LoadFundAcctInfo()
        {
            // Each account is pushed into the helper cache one after another, each update awaited
            // before the next begins.
            if (AccountComprehensiveInfo.GetAccountList().Count > 0)
            {
                foreach (ModelAccount account in AccountComprehensiveInfo.GetAccountList())
                {
                    string acctType = account.AcctType;
                    string acctId = account.Account;
                    await SecuritiesLendingHelper.UpdateFundAcctInfo(new CATSSubAcct { acctType = acctType, acct = acctId });
                }
            }
            // An empty cache after loading means no credit account could be registered, so the
            // user is asked to log in.
            if (SecuritiesLendingHelper.FundAcctInfoCache.Count == 0)
            {
                Tips = "请登录信用账户";
            }
            // The login-account filter is updated on the UI dispatcher, and the method awaits that
            // queued operation.
            await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                SecuritiesLendingHelper.UpdateLoginAccountFilter();
            }));

        }

    }
}
