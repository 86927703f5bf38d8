/*
 * Narrows the shared comprehensive trading view to EQD accounts by filtering orders and positions
 * with CATSBizBase.IsEQDAcct. It also exposes EQD asset and per-currency summary collections,
 * which the constructor subscribes to from CATSAssetAdapter. EditCommand opens EQD web pages: it
 * looks up a page key in urlDic_, builds an auth string from a configured user ID and a counter
 * token cached in dicToken, stores it as a CefSharp cookie, and then asks the main window to
 * switch to the URL. Account-change events prefetch that token, while removal, logout or loss of
 * authorization evict it. A bottom panel lists the parameters of a selected algorithm order,
 * shifting its begin and end times by eight hours.
 */
using CATSBizManager_CSharp;
using MessageBoxUtils;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using WCATSWPF.Common;
using WCATSWPF.Controls;
using WCATSWPF.DataModel;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Base;
using WCATSWPF.ViewModel.Mine;
using System.Collections.ObjectModel; // added for ObservableCollection
using System.Threading;
using System.ComponentModel;

using WCATSWPF.CATSAdapter;
using System.Windows.Data;
using System.Windows.Forms;
using CefSharp;
using CefSharp.WinForms;

namespace WCATSWPF.ViewModel.Trade.EQD
{
    /// <summary>
    /// Overrides the base class's lazily created members (account info, online order list, widgets,
    /// position view) with EQD-specific versions.
    /// </summary>
    public class TradeEQDComprehensiveViewModel : HQTradeComprehensiveViewModel
    {

        private EQDAccountComprehensiveInfoViewModel _EQDAccountComprehensiveInfo;
        private Visibility _IsVisibilityCefsharp;
        /// <summary>
        /// Created on first read. The constructor reads it to subscribe AccountChanged, so this
        /// instance exists from construction on and is never replaced.
        /// </summary>
        public override AccountComprehensiveInfoViewModel AccountComprehensiveInfo
        {
            get
            {
                if (_EQDAccountComprehensiveInfo == null)
                {
                    _EQDAccountComprehensiveInfo = new EQDAccountComprehensiveInfoViewModel();
                }
                return _EQDAccountComprehensiveInfo;
            }
        }

        /// <summary>
        /// Set once in the constructor, depending on whether WHelper finds the CefSharp path; the
        /// change notification fires only on a real change.
        /// </summary>
        public Visibility IsVisibilityCefsharp
        {
            get { return _IsVisibilityCefsharp; }
            set
            {
                if (_IsVisibilityCefsharp != value)
                {
                    _IsVisibilityCefsharp = value;
                    OnPropertyChanged("IsVisibilityCefsharp");
                }
            }
        }

        /// <summary>
        /// Predicate handed to the EQD online order list. An order passes when its CorrType is
        /// online per WHelper.IsOnlineOrder, or is exactly "UNKNOWN" or
        /// "CORRTYPE_MANUALBATCH_ORDER", and its AcctType is an EQD type. A null order is rejected.
        /// </summary>
        public bool OrderFilter(OrderUpdateViewModel order)
        {
            if (order == null)
            {
                return false;
            }

            return (WHelper.IsOnlineOrder(order.CorrType) || order.CorrType == "UNKNOWN" || order.CorrType == "CORRTYPE_MANUALBATCH_ORDER")
                    && CATSBizBase.IsEQDAcct(order.AcctType);
        }

        private OnlineTradeOrderListViewModel _OnlineEQDTradeOrderList;
        public override OnlineTradeOrderListViewModel OnlineTradeOrderList
        {
            get
            {
                if (_OnlineEQDTradeOrderList == null)
                {
                    _OnlineEQDTradeOrderList = new OnlineEQDTradeOrderListViewModel(OrderFilter);
                }

                return _OnlineEQDTradeOrderList;
            }
        }

        /// <summary>
        /// Empty override, so no portfolio list is built for this screen.
        /// </summary>
        protected override void InitPortfolioHQList()
        {
        }

        /// <summary>
        /// Builds the filtered position view and then the widgets; each step does nothing if its
        /// member already exists.
        /// </summary>
        protected override void OnFiristLoad()
        {
            this.InitPositionView();
            this.InitWidgets();
        }

        public override int LayoutRegionCount
        {
            get
            {
                return 4;
            }
        }

        /// <summary>
        /// Only the first call creates the list: a regular EQD widget followed by the EQD algorithm
        /// widget.
        /// </summary>
        protected override void InitWidgets()
        {
            if (Widgets == null)
            {
                Widgets = new ObservableCollection<TradeWidgetBaseViewModel>
                {
                    new EQDTradeWidgetViewModel(),
                    new EQDAlgoTradeWidgetViewModel()
                };
            }
        }

        protected override void InitPositionView()
        {
            if (PositionView == null)
            {
                // Wraps the adapter's shared position collection together with the lock object
                // that guards it.
                SyncNeedListCollecitonView view = SyncNeedListCollecitonView.SafeCreateView(
                    CATSAssetAdapter.Singleton.GetPositionCollection(),
                    CATSAssetAdapter.Singleton.GetPositionCollectionSyncLock());
                // Filter, live filtering and grouping are set inside the deferral, so the view
                // refreshes once when the using block ends instead of after each change.
                using (view.DeferRefresh())
                {
                    view.IsLiveFiltering = true;
                    // Items that are not BasePositionViewModel are excluded, and of the rest only
                    // positions whose AccountType is an EQD type are kept.
                    view.Filter = new Predicate<object>((item) =>
                    {
                        BasePositionViewModel qdiiItem = item as BasePositionViewModel;
                        if (qdiiItem == null)
                            return false;
                        return CATSBizBase.IsEQDAcct(qdiiItem.AccountType);
                    });
                    // Groups rows by the AcctDesc property, giving one group per account
                    // description.
                    view.GroupDescriptions.Add(new PropertyGroupDescription("AcctDesc"));
                }
                // Position -1 leaves the view with no current item, so no row starts selected.
                view.MoveCurrentToPosition(-1);
                PositionView = view;
            }
        }

        /// <summary>
        /// Assigned once in the constructor from CATSAssetAdapter subscriptions: all EQD assets
        /// plus separate summaries per currency.
        /// </summary>
        public AccountEQDAssetCollection EQDAssets { get; private set; }
        public AccountEQDAssetSummaryCollection RMBSummarys { get; private set; }
        public AccountEQDAssetSummaryCollection HKDSummarys { get; private set; }
        public AccountEQDAssetSummaryCollection USDSummarys { get; private set; }

        /// <summary>
        /// The tab names are resource keys. The constructor puts only Position, Fund and Asset into
        /// TabNameList; _TabName_WhiteList is not included.
        /// </summary>
        public static string _TabName_Position
        {
            get { return "Res_Holding"; }
        }
        public static string _TabName_Fund
        {
            get { return "Res_Fund"; }
        }
        public static string _TabName_Asset
        {
            get { return "Res_Asset"; }
        }
        public static string _TabName_WhiteList
        {
            get { return "Res_WhiteList"; }
        }

        private string[] _TabNameList;
        /// <summary>
        /// The comparison is by array reference, so assigning a new array with the same contents
        /// still raises the change.
        /// </summary>
        public string[] TabNameList
        {
            get { return _TabNameList; }
            private set
            {
                if (_TabNameList != value)
                {
                    _TabNameList = value;
                    OnPropertyChanged("TabNameList");
                }
            }
        }

        private string _SelectedTabName;
        /// <summary>
        /// Each non-null selection is also copied to LastSelectedTabName. For example, going from
        /// "Res_Fund" to null leaves LastSelectedTabName at "Res_Fund", which keeps the last real
        /// tab.
        /// </summary>
        public string SelectedTabName
        {
            get { return _SelectedTabName; }
            set
            {
                if (_SelectedTabName != value)
                {
                    _SelectedTabName = value;
                    OnPropertyChanged("SelectedTabName");
                    if (value != null)
                    {
                        LastSelectedTabName = value;
                    }
                }
            }
        }

        private string _LastSelectedTabName;
        public string LastSelectedTabName
        {
            get { return _LastSelectedTabName; }
            set
            {
                if (_LastSelectedTabName != value)
                {
                    _LastSelectedTabName = value;
                    OnPropertyChanged("LastSelectedTabName");
                }
            }
        }

        ICommand _RefreshPositionCommand;
        /// <summary>
        /// DateTime.MinValue marks that no refresh has completed yet.
        /// </summary>
        DateTime _LatestRefreshPosTime = DateTime.MinValue;
        public ICommand RefreshPositionCommand
        {
            get
            {
                if (_RefreshPositionCommand == null)
                {
                    // Throttles refreshes: the command runs only if no refresh has finished yet or
                    // at least 2 seconds have passed since the last one. The timestamp is written
                    // after the whole loop ends, so with three accounts it is recorded after the
                    // three refresh calls and about 3 seconds of pauses.
                    _RefreshPositionCommand = new RelayCommand(async param =>
                    {
                        if (_LatestRefreshPosTime == DateTime.MinValue || (DateTime.Now - _LatestRefreshPosTime).TotalSeconds >= 2)
                        {
                            // The account list is read before Task.Run, so the loop works on that
                            // snapshot.
                            List<ModelAccount> accountList = AccountComprehensiveInfo.GetAccountList();
                            await Task.Run(async () =>
                            {
                                foreach (ModelAccount acctInfo in accountList)
                                {
                                    // Accounts are refreshed one at a time on a pool thread, each
                                    // refresh awaited and followed by a 1-second blocking pause.
                                    await CATSUtilityAdapter.RefreshPosition(acctInfo.AcctType, acctInfo.Account);
                                    Thread.Sleep(1000);
                                }
                            });
                            _LatestRefreshPosTime = DateTime.Now;
                        }
                    });
                }
                return _RefreshPositionCommand;
            }
        }

        /// <summary>
        /// Cache of counter tokens, keyed "acctType_acct". An entry stays until one of the three
        /// GlobalHelper account events evicts it.
        /// </summary>
        ConcurrentDictionary<string, string> dicToken = new ConcurrentDictionary<string, string>();

        /// <summary>
        /// Returns "userID$$token", or an empty string when no user ID is configured for the
        /// account key or the token query returns a nonzero nRetCode. For example, acctType "A" and
        /// acct "1" give key "A_1"; with user "u" and token "t" the result is "u$$t". A cached
        /// token is reused without a query. The query passes CATSBizBase.ACCT_TYPE_EQD as the type,
        /// while the cache key uses the acctType argument.
        /// </summary>
        private async Task<string> GetEQDAuthStr(string acctType, string acct)
        {
            string accountKey = acctType + "_" + acct;
            // The null-coalescing guarantees a non-null user ID, so the emptiness check covers
            // both a missing and an empty configuration.
            string userID = WHelper.GetConfigByKey(accountKey, "") ?? string.Empty;
            if ( string.IsNullOrEmpty(userID))
            {
                return String.Empty;
            }
            if (dicToken.ContainsKey(accountKey))
            {
                return userID + "$$" + dicToken[accountKey];
            }
            else
            {
                // Only a successful query is cached, so a failed lookup is tried again on the next
                // call.
                CRetVal<string> tokenData = await CATSAwaitAdapter.QueryCounterToken(CATSBizManager_CSharp.CATSBizBase.ACCT_TYPE_EQD, acct);
                if (tokenData.nRetCode == 0)
                {
                    dicToken[accountKey] = tokenData.retVal;
                    return userID + "$$" + tokenData.retVal;
                }
            }
            return String.Empty;
        }
        private async void NavigateToUrl(string acctType, string acct, string url)
        {
            string CoookieName = "EQD_AUTH";

            string strUrl = url;
            if (!strUrl.Contains(Uri.SchemeDelimiter))
            {
                strUrl = Uri.UriSchemeHttp + Uri.SchemeDelimiter + strUrl;
            }
            Uri uri = new Uri(strUrl);
            string domain = uri.Host;

            // The value may be empty when no user ID or token is available; the cookie is still
            // written with that empty value.
            string cookieValue = await GetEQDAuthStr(acctType, acct);
            CefSettings settings = new CefSettings();
            settings.Locale = "zh-CN";
            settings.AcceptLanguageList = "zh-CN";
            // Initialize cef with the provided settings
            if (!Cef.IsInitialized)
            {
                // Cef is initialized only once per process, so the locale settings take effect
                // only on the first navigation.
                Cef.Initialize(settings, performDependencyCheck: true);
            }
            settings.CachePath = AppDomain.CurrentDomain.SetupInformation.ApplicationBase;
            settings.PersistSessionCookies = true;
            settings.PersistUserPreferences = true;

            // Stores the EQD_AUTH cookie for the page host with a 10-hour expiry. It is awaited so
            // the cookie is in the global store before SwitchToUrl is called.
            await Cef.GetGlobalCookieManager().SetCookieAsync(url, new Cookie() { Domain = domain, Name = CoookieName, Value = cookieValue, Secure = false, Expires = System.DateTime.Now.AddHours(10) });
            
            // Passes the original url argument, not the scheme-completed string, to the main
            // window.
            MainWindowViewModel.Singleton.SwitchToUrl(url, "示例公司场外衍生品交易平台");
        }

        /// <summary>
        /// Maps page keys "0" to "5" to EQD web pages. The constructor picks the URL set according
        /// to whether the account info reports a debug version.
        /// </summary>
        private Dictionary<string, string> urlDic_;
        ICommand _EditCommand;
        public ICommand EditCommand
        {
            get
            {
                if (_EditCommand == null)
                {
                    // The command parameter is a page key. An unknown key does nothing, and a
                    // missing or blank current account shows a prompt instead of navigating.
                    _EditCommand = new RelayCommand(o =>
                    {
                        if (!urlDic_.ContainsKey(o as string))
                        {
                            return;
                        }

                        if (AccountComprehensiveInfo.CurrentAccount == null || string.IsNullOrWhiteSpace(AccountComprehensiveInfo.CurrentAccount.Account))
                        {
                            WPFMessageBox.Show("请选择一个EQD账户进行网厅跳转！", "提示", true);
                            return;
                        }

                        NavigateToUrl(AccountComprehensiveInfo.CurrentAccount.AcctType, AccountComprehensiveInfo.CurrentAccount.Account, urlDic_[o as string]);
                    });
                }
                return _EditCommand;
            }
        }

        /// <summary>
        /// Reading AccountComprehensiveInfo here creates it before AccountChanged is subscribed.
        /// EQDFixAlgoParam is created before any show command can clear or fill it.
        /// </summary>
        public TradeEQDComprehensiveViewModel()
        {
            EQDAssets = CATSAssetAdapter.Singleton.SubEQDAssets();
            RMBSummarys = CATSAssetAdapter.Singleton.SubEQDRMBAssetSummary();
            HKDSummarys = CATSAssetAdapter.Singleton.SubEQDHKDAssetSummary();
            USDSummarys = CATSAssetAdapter.Singleton.SubEQDUSDAssetSummary();
            AccountComprehensiveInfo.AccountChanged += AccountComprehensiveInfo_AccountChanged;

            this.SelectedPositionItemChanged += TradeEQDComprehensiveViewModel_SelectedPositionItemChanged;


            #region 算法单新增
            EQDFixAlgoParam = new ObservableCollection<BaseEQDFixAlgoParam>();
            #endregion 算法单新增

            LayoutInvisible();
            TabNameList = new string[] { _TabName_Position, _TabName_Fund, _TabName_Asset };
            // Selecting the position tab also sets LastSelectedTabName through that property's
            // setter.
            SelectedTabName = _TabName_Position;

            // All three global account events share one handler, which evicts that account's
            // cached token.
            GlobalHelper.GetInstance().AccountRemoved += TradeEQDComprehensiveViewModel_AccountChange;
            GlobalHelper.GetInstance().AccountUnlogined += TradeEQDComprehensiveViewModel_AccountChange;
            GlobalHelper.GetInstance().AccountUnAuthorized += TradeEQDComprehensiveViewModel_AccountChange;

            // Non-debug builds use the https URL set; debug builds use the plain-http set.
            if (!CATSAccountInfoAdapter.GetCATSAccountInfo().IsDebugVersion())
            {
                urlDic_ = new Dictionary<string, string>
                {
                    { "0", "https://eqd.broker.example/eqdweb/home" },
                    { "1", "https://eqd.broker.example/eqdweb/swap" },
                    { "2", "https://eqd.broker.example/eqdweb/option" },
                    { "3", "https://eqd.broker.example/eqdweb/deposit" },
                    { "4", "https://eqd.broker.example/eqdweb/eContract" },
                    { "5", "https://eqd.broker.example/eqdweb/setting" }
                };
            }
            else
            {
                urlDic_ = new Dictionary<string, string>
                {
                    { "0", "http://203.0.113.42/eqdweb/home" },
                    { "1", "http://203.0.113.42/eqdweb/swap" },
                    { "2", "http://203.0.113.42/eqdweb/option" },
                    { "3", "http://203.0.113.42/eqdweb/deposit" },
                    { "4", "http://203.0.113.42/eqdweb/eContract" },
                    { "5", "http://203.0.113.42/eqdweb/setting" }
                };
            }

            if (WHelper.IsExistCefSharePath())
            {
                IsVisibilityCefsharp = Visibility.Visible;
            }
            else
            {
                IsVisibilityCefsharp = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Selecting a position row switches the current account to that row's account, but only
        /// when both the type and the account are non-blank.
        /// </summary>
        private void TradeEQDComprehensiveViewModel_SelectedPositionItemChanged(string acctType, string account)
        {
            if (!acctType.IsNullOrEmptyOrWhiteSpace() && !account.IsNullOrEmptyOrWhiteSpace())
            {
                this.AccountComprehensiveInfo.SetAccount(account, acctType);
            }
        }

        /// <summary>
        /// Only a ModelAccount sender is handled. Its "AcctType_Account" key is removed from the
        /// cache, so the next navigation queries a fresh token. Any other sender is ignored.
        /// </summary>
        private void TradeEQDComprehensiveViewModel_AccountChange(object sender, EventArgs e)
        {
            if (dicToken.Count() != 0)
            {
                ModelAccount acct = sender as ModelAccount;
                if (acct != null && dicToken.ContainsKey(acct.AcctType + "_" + acct.Account))
                {
                    string value;
                    dicToken.TryRemove(acct.AcctType + "_" + acct.Account, out value);
                }
            }
        }

        /// <summary>
        /// Prefetches the token for the new current account so a later navigation can take it from
        /// the cache. The returned string is discarded.
        /// </summary>
        public async void AccountComprehensiveInfo_AccountChanged(object sender, EventArgs e)
        {
            if (AccountComprehensiveInfo.CurrentAccount == null)
            {
                return;
            }
            await GetEQDAuthStr(AccountComprehensiveInfo.CurrentAccount.AcctType, AccountComprehensiveInfo.CurrentAccount.Account);
        }


        #region 算法单
        /// <summary>
        /// Showing restores the remembered bottom row height; hiding sets a zero pixel height.
        /// </summary>
        private bool _Layout_IsBottomSideVisible;
        public bool Layout_IsBottomSideVisible
        {
            get { return _Layout_IsBottomSideVisible; }
            set
            {
                if (_Layout_IsBottomSideVisible != value)
                {
                    // The flag is stored before the height is changed, so the zero height written
                    // on hiding is not remembered as the last height.
                    _Layout_IsBottomSideVisible = value;
                    OnPropertyChanged("Layout_IsBottomSideVisible");

                    if (value)
                    {
                        AlgoParamLayout_BottomRowHeight = _AlgoParamLayout_LastBottomRowHeight;
                    }
                    else
                    {
                        AlgoParamLayout_BottomRowHeight = new GridLength(0);
                    }
                }
            }
        }

        /// <summary>
        /// The remembered height starts at 185 star; the visible height starts at 0 star, so the
        /// panel begins collapsed.
        /// </summary>
        private GridLength _AlgoParamLayout_LastBottomRowHeight = new GridLength(185, GridUnitType.Star);
        private GridLength _AlgoParamLayout_BottomRowHeight = new GridLength(0, GridUnitType.Star);
        /// <summary>
        /// While the panel is visible, every new height is remembered for the next time it is
        /// shown. An Auto height whose Value is not 1 is remembered as a pixel length of that
        /// Value.
        /// </summary>
        public GridLength AlgoParamLayout_BottomRowHeight
        {
            get { return _AlgoParamLayout_BottomRowHeight; }
            set
            {
                if (_AlgoParamLayout_BottomRowHeight != value)
                {
                    _AlgoParamLayout_BottomRowHeight = value;
                    OnPropertyChanged("AlgoParamLayout_BottomRowHeight");

                    if (Layout_IsBottomSideVisible)
                    {
                        if (value.IsAuto && value.Value != 1)
                        {
                            _AlgoParamLayout_LastBottomRowHeight = new GridLength(value.Value);
                        }
                        else
                        {
                            _AlgoParamLayout_LastBottomRowHeight = value;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Guards the Clear and AddRange on EQDFixAlgoParam in the show command.
        /// </summary>
        private object _SyncShowEQDFixAlgoParamObj = new object();

        private string _CurrentOrderNo = string.Empty;
        public string CurrentOrderNo
        {
            get { return _CurrentOrderNo; }
            set
            {
                if (_CurrentOrderNo != value)
                {
                    _CurrentOrderNo = value;
                    OnPropertyChanged("CurrentOrderNo");
                }
            }
        }
        private ObservableCollection<BaseEQDFixAlgoParam> _EQDFixAlgoParam;
        public ObservableCollection<BaseEQDFixAlgoParam> EQDFixAlgoParam
        {
            get { return _EQDFixAlgoParam; }
            set
            {
                _EQDFixAlgoParam = value;
                OnPropertyChanged("EQDFixAlgoParam");
            }
        }

        private bool _IsShowingEQDFixAlgoParam;
        /// <summary>
        /// The setter always pushes its state to Layout_IsBottomSideVisible, even when the value is
        /// unchanged.
        /// </summary>
        public bool IsShowingEQDFixAlgoParam
        {
            get { return _IsShowingEQDFixAlgoParam; }
            set
            {
                if (_IsShowingEQDFixAlgoParam != value)
                {
                    _IsShowingEQDFixAlgoParam = value;
                    OnPropertyChanged("IsShowingEQDFixAlgoParam");
                }

                if (_IsShowingEQDFixAlgoParam)
                {
                    Layout_IsBottomSideVisible = true;
                }
                else
                {
                    Layout_IsBottomSideVisible = false;
                }
            }
        }

        private ICommand _ShowEQDFixAlgoParamCommand;
        /// <summary>
        /// Expects an object[] of exactly two items: [0] the order number and [1] the text passed
        /// to EQDAlgoTradeHelper.IsEQDFixAlgoOrder, which yields the attribute map. If the order is
        /// not an algorithm order, or the map is null or empty, nothing changes.
        /// </summary>
        public ICommand ShowEQDFixAlgoParamCommand
        {
            get
            {
                if (_ShowEQDFixAlgoParamCommand == null)
                {
                    object[] values = null;
                    _ShowEQDFixAlgoParamCommand = new RelayCommand(param =>
                    {
                        values = param as object[];
                        if (values == null || values.Count() != 2)
                            return;

                        Dictionary<string, string> attrs = null;
                        if (!EQDAlgoTradeHelper.IsEQDFixAlgoOrder(values[1]?.ToString(), out attrs))
                        {
                            return;
                        }

                        if (attrs != null && attrs.Count > 0)
                        {
                            IsShowingEQDFixAlgoParam = true;
                            CurrentOrderNo = values[0]?.ToString();

                            List<BaseEQDFixAlgoParam> paramList = new List<BaseEQDFixAlgoParam>();
                            // Attributes with blank values are skipped. Begin and end times each
                            // become a day row and a time row; every other key becomes one row
                            // unchanged.
                            foreach (KeyValuePair<string, string> kvp in attrs)
                            {
                                if (!kvp.Value.IsNullOrEmptyOrWhiteSpace())
                                {
                                    if (kvp.Key != EQDAlgoTradeHelper.OrderParamKey_BeginTime && kvp.Key != EQDAlgoTradeHelper.OrderParamKey_EndTime)
                                    {
                                        paramList.Add(new BaseEQDFixAlgoParam()
                                        {
                                            ParamName = kvp.Key,
                                            ParamValue = kvp.Value,
                                        });
                                    }
                                    else if (kvp.Key == EQDAlgoTradeHelper.OrderParamKey_BeginTime)
                                    {
                                        //UTC->北京时间: +8
                                        DateTime day = kvp.Value.ToDateTime("yyyyMMdd-HH:mm:ss", DateTime.MinValue).AddHours(8);
                                        // The value is parsed as "yyyyMMdd-HH:mm:ss" and shifted
                                        // by 8 hours. For example, 17:30:00 becomes 01:30:00 on
                                        // the next day, and the day row advances with it. An
                                        // unparseable value falls back to DateTime.MinValue,
                                        // giving 08:00:00 on that day.
                                        BaseEQDFixAlgoParam beginDay = new BaseEQDFixAlgoParam();
                                        beginDay.ParamName = EQDAlgoTradeHelper.ParamName_BeginDay;
                                        beginDay.ParamValue = day.ToString("yyyyMMdd");

                                        BaseEQDFixAlgoParam beginTime = new BaseEQDFixAlgoParam();
                                        beginTime.ParamName = EQDAlgoTradeHelper.ParamName_BeginTime;
                                        beginTime.ParamValue = day.ToString("HH:mm:ss");

                                        paramList.Add(beginDay);
                                        paramList.Add(beginTime);
                                    }
                                    else if (kvp.Key == EQDAlgoTradeHelper.OrderParamKey_EndTime)
                                    {
                                        //UTC->北京时间: +8
                                        DateTime day = kvp.Value.ToDateTime("yyyyMMdd-HH:mm:ss", DateTime.MinValue).AddHours(8);
                                        // The end time gets the same parsing and 8-hour shift as
                                        // the begin time.
                                        BaseEQDFixAlgoParam endDay = new BaseEQDFixAlgoParam();
                                        endDay.ParamName = EQDAlgoTradeHelper.ParamName_EndDay;
                                        endDay.ParamValue = day.ToString("yyyyMMdd");

                                        BaseEQDFixAlgoParam endTime = new BaseEQDFixAlgoParam();
                                        endTime.ParamName = EQDAlgoTradeHelper.ParamName_EndTime;
                                        endTime.ParamValue = day.ToString("HH:mm:ss");

                                        paramList.Add(endDay);
                                        paramList.Add(endTime);
                                    }
                                }
                            }

                            // Applies only when the AlgoID row holds the dynamic algorithm ID. In
                            // that case the participation rate row is renamed to the max
                            // participation rate name, which DisplayName then shows as is.
                            if (paramList.FirstOrDefault(x => x.ParamName == EQDAlgoTradeHelper.OrderParamKey_AlgoID && x.ParamValue == EQDAlgoTradeHelper.AlgoID_Dynamic) != null)
                            {
                                BaseEQDFixAlgoParam partRateParam = paramList.FirstOrDefault(x => x.ParamName == EQDAlgoTradeHelper.OrderParamKey_ParticipateRate);
                                if (partRateParam != null)
                                {
                                    partRateParam.ParamName = EQDAlgoTradeHelper.ParamName_MaxPartRate;
                                }
                            }
                            // The collection is cleared and refilled under the lock, so the panel
                            // shows only the latest order's rows.
                            lock (_SyncShowEQDFixAlgoParamObj)
                            {
                                EQDFixAlgoParam.Clear();
                                EQDFixAlgoParam.AddRange(paramList);
                            }
                        }
                    });
                }

                return _ShowEQDFixAlgoParamCommand;
            }
        }

        private ICommand _CloseEQDFixAlgoParamCommand;
        public ICommand CloseEQDFixAlgoParamCommand
        {
            get
            {
                if (_CloseEQDFixAlgoParamCommand == null)
                {
                    // Hides the panel by collapsing the bottom row and clears the order number.
                    // The old rows stay in the collection until the next show replaces them.
                    _CloseEQDFixAlgoParamCommand = new RelayCommand(o =>
                    {
                        IsShowingEQDFixAlgoParam = false;
                        CurrentOrderNo = "";
                    });
                }

                return _CloseEQDFixAlgoParamCommand;
            }
        }
        #endregion 算法单
    }

    /// <summary>
    /// One displayed parameter row. DisplayName maps known order keys to display names; any other
    /// name, including the day and time rows, is shown as stored.
    /// </summary>
    public class BaseEQDFixAlgoParam
    {
        public string ParamName { get; set; }

        public string ParamValue { get; set; }

        public string DisplayName
        {
            get
            {
                if (this.ParamName == EQDAlgoTradeHelper.OrderParamKey_AlgoID)
                {
                    return EQDAlgoTradeHelper.ParamName_AlgoId;
                }
                else if (this.ParamName == EQDAlgoTradeHelper.OrderParamKey_ParticipateRate)
                {
                    return EQDAlgoTradeHelper.ParamName_ParticipateRate;
                }
                else if (this.ParamName == EQDAlgoTradeHelper.OrderParamKey_MinPartRate)
                {
                    return EQDAlgoTradeHelper.ParamName_MinPartRate;
                }
                else if (this.ParamName == EQDAlgoTradeHelper.OrderParamKey_QtyExposed)
                {
                    return EQDAlgoTradeHelper.ParamName_QtyExposed;
                }
                else if (this.ParamName == EQDAlgoTradeHelper.OrderParamKey_PreOpen)
                {
                    return EQDAlgoTradeHelper.ParamName_PreOpen;
                }
                else
                {
                    return this.ParamName;
                }
            }
        }
    }

    /// <summary>
    /// Works on key-up only. F5 reloads the page, Ctrl+F5 reloads bypassing the cache, and F11
    /// opens developer tools. Codes not defined in Keys are ignored.
    /// </summary>
    public class CEFKeyBoardHander : CefSharp.IKeyboardHandler
    {
        public bool OnKeyEvent(IWebBrowser browserControl, IBrowser browser, KeyType type, int windowsKeyCode, int nativeKeyCode, CefEventFlags modifiers, bool isSystemKey)
        {
            if (type == KeyType.KeyUp)
            {
                if (System.Enum.IsDefined(typeof(System.Windows.Forms.Keys), windowsKeyCode))
                {
                    Keys key = (Keys)windowsKeyCode;
                    switch (key)
                    {
                        case Keys.F5:
                            // The modifiers must equal ControlDown exactly, so Ctrl with another
                            // modifier such as Shift does a normal reload.
                            if (modifiers == CefEventFlags.ControlDown)
                            {
                                browser.Reload(true);
                            }
                            else
                            {
                                browser.Reload(false);
                            }
                            break;
                        case Keys.F11:
                            browser.ShowDevTools();
                            break;
                    }

                }
            }
            // Returning false leaves the key unhandled, so the browser still processes it.
            return false;
        }

        public bool OnPreKeyEvent(IWebBrowser browserControl, IBrowser browser, KeyType type, int windowsKeyCode, int nativeKeyCode, CefEventFlags modifiers, bool isSystemKey, ref bool isKeyboardShortcut)
        {
            // Never intercepts keys before the browser sees them.
            return false;
        }
    }
}
