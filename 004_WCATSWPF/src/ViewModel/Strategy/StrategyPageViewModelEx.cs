/*
 * Builds the strategy page. It holds a list of strategy tabs whose content is created on demand, a
 * grouped navigation tree of strategy keys, and one click command that checks each tab's function
 * or strategy privilege before raising StrategyClicked. The constructor fills Tabs and then calls
 * InitTreeNodes, which filters each key-to-caption dictionary through IsLeafKeyVisible and adds a
 * group only when at least one of its leaves survives. OnLoad later binds the found TreeView to
 * Nodes. Tab headers are plain strings and act as the join point: the click command,
 * ConfigureView's filter, SwitchToTab and GetCategoryByInstance all match on them, either against
 * the title properties or through StrategyInstanceViewModel.GetStrategyType. Privileges are read
 * at the moment of each check, except for the tree, which is built only once.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Input;
using System.Windows.Data;
using System.Windows.Controls;
using CATSBizManager_CSharp;
using MessageBoxUtils;
using WCATSWPF.Helper;
using WCATSWPF.CATSAdapter;
using WCATSWPF.DataModel;
using WCATSWPF.ViewModel.Trade.ClientTrade.DBFClientTrade;
using WCATSWPF.ViewModel.Trade.ClientTrade.CSVClientTrade;
using WCATSWPF.ViewModel.Strategy.UniversalStrategyAPI;
using WCATSWPF.ViewModel.Strategy.StrategyOpenClose;
using WCATSWPF.ViewModel.Strategy.ToPriceOrder;
using WCATSWPF.ViewModel.Strategy.ToTimeOrder;
using WCATSWPF.ViewModel.Strategy.GaltalioStrategy;
using WCATSWPF.ViewModel.Strategy.TrackLimit;
using WCATSWPF.ViewModel.Strategy.FutureStockArb;
using WCATSWPF.ViewModel.Strategy.ETF;
using System.Windows.Controls.Ribbon;
using System.Collections;
using System.Windows.Interop;
using System.Windows;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Web;
using System.Security.Policy;
using static System.Collections.Specialized.BitVector32;
using System.Collections.ObjectModel;
using Microsoft.Win32;
using System.Security.Cryptography;
using WCATSWPF.Const;

namespace WCATSWPF.ViewModel.Strategy
{
    /// <summary>
    /// The navigation tree and the tab list use two separate identifiers. Tree leaves carry the
    /// private key constants below as their Name. Tabs are found by their Header string, which is
    /// either a title property of this class or the result of
    /// StrategyInstanceViewModel.GetStrategyName. Adding a strategy therefore usually means adding
    /// a key constant, a caption entry in a node dictionary, a strategyKeyToTypeMap entry and a tab
    /// in the constructor.
    /// </summary>
    public class StrategyPageViewModelEx : BaseViewModel
    {


        #region 策略点击事件
        /// <summary>
        /// 内部算法
        /// </summary>
        private const string AlgoOrder = "AlgoOrder";
        /// <summary>
        /// 多策略篮子合单
        /// </summary>
        private const string MultiStrategyTradeCompose = "MultiStrategyTradeCompose";
        /// <summary>
        /// DBF扫描
        /// </summary>
        private const string DBFScanTrade = "DBFScanTrade";
        /// <summary>
        /// CSV扫描
        /// </summary>
        private const string CSVScanTrade = "CSVScanTrade";
        /// <summary>
        /// 篮子交易
        /// </summary>
        private const string TradeCompose = "TradeCompose";
        /// <summary>
        /// 扫描买入
        /// </summary>
        private const string BuyScanOrder = "BuyScanOrder";
        /// <summary>
        /// 扫描卖出
        /// </summary>
        private const string SellScanOrder = "SellScanOrder";
        /// <summary>
        /// 买入跟踪
        /// </summary>
        private const string BuyAutoFollowOrder = "BuyAutoFollowOrder";
        /// <summary>
        /// 股指现货套利策略
        /// </summary>
        private const string FutureStockArbitrage = "FutureStockArbitrage";
        /// <summary>
        /// TraceType 中的 板块网格交易
        /// </summary>
        private const string GridTrade = "GridTrade";
        /// <summary>
        /// 通用策略
        /// </summary>
        private const string UniversalStrategy = "UniversalStrategy";
        /// <summary>
        /// ETF申赎
        /// </summary>
        private const string ETFArbitrage = "ETFArbitrage";
        /// <summary>
        /// 策略开仓
        /// </summary>
        private const string StrategyOpen = "StrategyOpen";
        /// <summary>
        /// 策略平仓
        /// </summary>
        private const string StrategyClose = "StrategyClose";
        /// <summary>
        /// 期货做市
        /// </summary>
        private const string FutureMarketMake = "FutureMarketMake";
        /// <summary>
        /// 定价下单
        /// </summary>
        private const string ToPriceOrder = "ToPriceOrder";
        /// <summary>
        /// 定量下单
        /// </summary>
        private const string ToVolumeOrder = "ToVolumeOrder";

        /// <summary>
        /// 定盈
        /// </summary>
        private const string ToTargetProfit = "ToTargetProfit";

        /// <summary>
        /// 定损
        /// </summary>
        private const string ToTargetLoss = "ToTargetLoss";
        /// <summary>
        /// Dalpha套利
        /// </summary>
        private const string GaltalioArbitrage = "GaltalioArbitrage";
        /// <summary>
        /// 追踪止损
        /// </summary>
        private const string TrackLimit = "TrackLimit";
        /// <summary>
        /// 隔夜委托
        /// </summary>
        private const string GYQD = "GYQD";
        /// <summary>
        /// 试时策略委托
        /// </summary>
        private const string ToTimeOrder = "ToTimeOrder";
        /// <summary>
        /// 价值比套利
        /// </summary>
        private const string RatioOfFuturesPoints = "RatioOfFuturesPoints";
        /// <summary>
        /// 价值比网格
        /// </summary>
        private const string RatioOfFuturesPointsGrid = "RatioOfFuturesPointsGrid";
        /// <summary>
        /// ETF与期货对冲
        /// </summary>
        private const string ETFAndFuturesHedge = "ETFAndFuturesHedge";

        /// <summary>
        /// 复合套利
        /// </summary>
        private const string ArbitragePortfolio = "ArbitragePortfolio";

        /// <summary>
        /// 追涨策略
        /// </summary>
        private const string BuyRiseLimit = "BuyRiseLimit";
        /// <summary>
        /// 篮子衍生品套利
        /// </summary>
        private const string BasketDerivativeStrategy = "BasketDerivativeStrategy";

        /// <summary>
        /// T0交易
        /// </summary>
        private const string GYT0 = "GYT0";

        /// <summary>
        /// 限时交易
        /// </summary>
        private const string GYT0Plus = "GYT0Plus";

        /// <summary>
        /// 跟随时间成交量均衡交易
        /// </summary>
        private const string VolT0 = "VolT0";

        /// <summary>
        /// 跨市场均衡交易
        /// </summary>
        private const string GXPair3 = "GXPair3";

        /// <summary>
        /// 择时交易
        /// </summary>
        private const string TTrade = "TTrade";

        /// <summary>
        /// 融资清仓
        /// </summary>
        private const string CreditAlgoClosePosition = "CreditAlgoClosePosition";

        /// <summary>
        /// 融券清仓
        /// </summary>
        private const string PledgeAlgoClosePosition = "PledgeAlgoClosePosition";
        /// <summary>
        /// 服务交易
        /// </summary>
        private const string TradeSvc = "TradeSvc";
        /// <summary>
        /// 组合下单服务
        /// </summary>
        private const string PortfolioService = "PortfolioService";

        /// <summary>
        /// 外部入口
        /// </summary>
        private const string Sellavik = "Sellavik";
        /// <summary>
        /// 盈保宝
        /// </summary>
        private const string GYBB = "GYBB";

        /// <summary>
        /// 期权对冲
        /// </summary>
        private const string OptionHedge = "OptionHedge";

        /// <summary>
        /// 两融一加T0
        /// </summary>
        private const string LHHJT0 = "LHHJT0";
        /// <summary>
        /// 个券交易
        /// </summary>
        private const string TLT0 = "TLT0";
        /// <summary>
        /// 指令单T0
        /// </summary>
        private const string LLT0Plus = "LLT0Plus";
        /// <summary>
        /// 资源
        /// </summary>
        private const string TLT0_ZY = "TLT0_ZY";

        /// <summary>
        /// 配对交易
        /// </summary>
        private const string PairTrading3 = "PairTrading3";
        /// <summary>
        /// DBF扫描Plus
        /// </summary>
        private const string DBFPlusScanTrade = "DBFPlusScanTrade";
        /// <summary>
        /// 融资清仓A5
        /// </summary>
        private const string A5CreditAlgoClosePosition = "A5CreditAlgoClosePosition";

        /// <summary>
        /// 融券清仓A5
        /// </summary>
        private const string A5PledgeAlgoClosePosition = "A5PledgeAlgoClosePosition";
        /// <summary>
        /// 服务交易A5
        /// </summary>
        private const string A5TradeSvc = "A5TradeSvc";

        /// <summary>
        /// These title properties return fixed strings. The strings are used as tab headers in the
        /// constructor and are also compared verbatim with tab headers in StrategyClickCommand and
        /// ConfigureView. Changing one value changes both the header and every match against it, so
        /// they stay in step. A header that matches none of them falls through to the StrategyType
        /// lookup instead.
        /// </summary>
        private string _DBFScanTradeTitle { get { return "Res_ScanDBFFile"; } }
        private string _CSVScanTradeTitle { get { return "Res_ScanCSVFile"; } }
        private string _PortfolioScanTradeTitle { get { return "Res_CombinationFileScanning"; } }
        private string _UniversalStrategyTitle { get { return "Res_GeneralStrategy"; } }
        private string _PositionReduceTitle { get { return "Res_IntelligentReduction"; } }
        private string _StrategyOpenTitle { get { return "Res_StrategicWarehouseBuilding"; } }
        private string _StrategyCloseTitle { get { return "Res_StrategicClearance"; } }
        private string _StrategyConditionTradeTitle { get { return "Res_StrategicConditionalTrading"; } }
        private string _ETFSelfTradeTitle { get { return "Res_SelfServiceCommissionOfETF"; } }
        private string _ToTimeOrder { get { return "Res_TimeToPlaceOrder"; } }
        private string _ToPriceOrder { get { return "Res_OrderAtThePrice"; } }
        private string _ToVolumeOrder { get { return "Res_PlaceOrderWhenTriggerCertainVolume"; } }
        private string _ToTargetProfit { get { return "Res_TakeProfit"; } }
        private string _ToTargetLoss { get { return "Res_StopLoss"; } }

        /// <summary>
        /// This title shares the DBF/CSV branch in both the click command and the view filter. Its
        /// tab is therefore gated by the scan-order function privilege through that shared branch,
        /// not by the DBF unique-id privilege properties defined lower down.
        /// </summary>
        private string _DBFUniqueIdScanTradeTitle { get { return "Res_ScanDBFFilePlus"; } }
        /// <summary>
        /// Backing field for StrategyClickCommand. It stays null until the first read of the
        /// property, which then creates and stores the RelayCommand.
        /// </summary>
        private ICommand _StrategyClickCommand;
        /// <summary>
        /// Single entry point for opening a strategy tab. SwitchToTab also routes through it, so
        /// programmatic switches pass the same privilege checks as user clicks. On success it
        /// raises StrategyClicked with the tab as sender and performs no navigation itself. The one
        /// exception is the _sellavik header, which switches the main window to a URL instead.
        /// </summary>
        public ICommand StrategyClickCommand
        {
            get
            {
                // The command is created lazily and then reused for every later read, so all
                // bindings and SwitchToTab share one instance and one handler.
                if (_StrategyClickCommand == null)
                {
                    // The command parameter is expected to be the clicked tab view model. Any
                    // other object fails the cast below and the click is ignored without feedback.
                    _StrategyClickCommand = new Common.RelayCommand((o) =>
                    {
                        HeaderedContentViewModel tab = o as HeaderedContentViewModel;
                        if (tab != null)
                        {
                            // A header that is not a string becomes null here. Null matches none
                            // of the title comparisons, so it reaches the final else branch and is
                            // passed to GetStrategyType.
                            var header = tab.Header as string;
                            // The branch order matters. Every titled header is handled before the
                            // final else, so those tabs never go through the GetStrategyType and
                            // StrategyPrivileges path. A new titled tab needs its own branch here,
                            // or it will be looked up as a strategy type.
                            if (header == _DBFScanTradeTitle || header == _CSVScanTradeTitle || header == _DBFUniqueIdScanTradeTitle)
                            {
                                // In the function-privilege branches, a disabled privilege just
                                // leaves the click without effect and shows no message. This
                                // differs from the strategy-type branches further down, which show
                                // a "not authorized" box.
                                if (IsScanTradeEnable)
                                {
                                    if (this.StrategyClicked != null)
                                        this.StrategyClicked(tab, new EventArgs());
                                }

                            }
                            else if (header == _PortfolioScanTradeTitle)
                            {
                                // The portfolio scan title is gated by the auto-portfolio-trade
                                // function privilege, which is read fresh on every click.
                                if (IsAutoPortfolioTradeEnable)
                                {
                                    if (this.StrategyClicked != null)
                                        this.StrategyClicked(tab, new EventArgs());
                                }

                            }
                            else if (header == _UniversalStrategyTitle)
                            {
                                // The universal strategy tab opens only when the FUNC_UNIVERSAL
                                // function is enabled for the current user.
                                if (IsUniversalEnable)
                                {
                                    if (this.StrategyClicked != null)
                                        this.StrategyClicked(tab, new EventArgs());
                                }
                            }
                            else if (header == _PositionReduceTitle)
                            {
                                // The position-reduce title is gated by FUNC_POSITIONREDUCE. Its
                                // visibility counterpart is used by ConfigureView.
                                if (IsPositionReduceEnable)
                                {
                                    if (this.StrategyClicked != null)
                                        this.StrategyClicked(tab, new EventArgs());
                                }
                            }
                            else if (header == _StrategyOpenTitle || header == _StrategyCloseTitle)
                            {
                                // The open and close tabs share one function privilege, so
                                // enabling FUNC_StrategyOpenClose opens both and disabling it
                                // blocks both.
                                if (IsStrategyOpenCloseEnabled)
                                {
                                    StrategyClicked?.Invoke(tab, new EventArgs());
                                }
                            }
                            else if (header == _StrategyConditionTradeTitle)
                            {
                                {
                                    // The conditional-trade title raises StrategyClicked with no
                                    // privilege check at all. Any tab carrying this header always
                                    // opens.
                                    StrategyClicked?.Invoke(tab, new EventArgs());
                                }
                            }
                            else if (header == _ETFSelfTradeTitle)
                            {
                                // IsETFSelfEntrustEnable always returns true, so this branch
                                // always raises the event once it is reached.
                                if (IsETFSelfEntrustEnable)
                                {
                                    if (this.StrategyClicked != null)
                                        this.StrategyClicked(tab, new EventArgs());
                                }
                            }
                            else if (header == _ToPriceOrder || header == _ToVolumeOrder || header == _ToTargetProfit || header == _ToTargetLoss)
                            {
                                // All four price, volume, take-profit and stop-loss headers are
                                // gated by the single ToPriceOrder strategy privilege. Granting
                                // that one type enables all four tabs, and IsLeafKeyVisible and
                                // ConfigureView use the same grouping for visibility.
                                StrategyPrivileges priv = new StrategyPrivileges(StrategyType.ToPriceOrder);
                                if (priv.IsEnable)
                                {
                                    StrategyClicked?.Invoke(tab, new EventArgs());
                                }
                                else
                                {
                                    // The message text and caption both come from resource
                                    // lookups, so the warning is shown in the current UI language.
                                    WPFMessageBox.Show(ResourcesHelper.GetResource(ResConst.Res_TheFunctionIsNotAuthorizedPleaseContactTheBusinessPersonnelTo), ResourcesHelper.GetResource(ResConst.Res_Remind));
                                }


                            }
                            else if (header == _sellavik)
                            {
                                // The debug-only _sellavik tab does not raise StrategyClicked. It
                                // builds a login payload from the CATS account, the eligible fund
                                // accounts and the terminal details, encrypts it, and opens the
                                // resulting URL in the main window.
                                var cats = CATSAccountInfoAdapter.GetCATSAccountInfo().CatsAccount;
                                // Only accounts flagged valid whose type is a stock or credit
                                // account are kept. Every other account type is left out of the
                                // fundAccounts list.
                                var accounts = CATSAccountInfoAdapter.GetAccountListCopy().Where(x => (x.IsAccountValide && (CATSBizBase.IsStockAcct(x.AcctType) || CATSBizBase.IsCreditAcct(x.AcctType)))).ToList();

                                // The two items of each tuple are unpacked into named locals. The
                                // public address and port come from one call, and the LAN address
                                // and MAC from another.
                                Tuple<string, string> internetIPAndPort = WHelper.GetInternetIPAndPort();
                                string pip = internetIPAndPort.Item1; //Internet 公网可用 +
                                string pport = internetIPAndPort.Item2;//Internet 公网可用 +
                                Tuple<string, string> localIPMac = WHelper.GetLocalIPAndMac("|");
                                string lip = localIPMac.Item1;//局域网IP
                                string mac = localIPMac.Item2;//mac地址
                                string hardDiskSn = WHelper.GetHDSerialNum();
                                string pcname = WHelper.GetPCName();//电脑名
                                string cpuid = WHelper.GetCPUSerialNo();//cpuID

                                string terminalData = $"IIP={pip};IPORT={pport};LIP={lip};MAC={mac};HD={hardDiskSn};PCN={pcname};CPU={cpuid};PI=NA;VOL=NA";

                                // Builds a JSON-style array of quoted account strings. Accounts A
                                // and B give ["A","B"]. If no account passes the filter,
                                // string.Join returns an empty string and the result is [].
                                string fundAccountsJson = "[" + string.Join(",", accounts.Select(x => "\"" + x.Account + "\"")) + "]";  // 格式 [\"fundaccount1\",\"fundaccount2\"]

                                // The doubled braces in this interpolated string produce literal {
                                // and }. With catsAccount C and one account A, the payload is
                                // {"catsAccount":"C","terminalData":"IIP=...","fundAccounts":["A"]}.
                                // fundAccounts is inserted unquoted because it is already an
                                // array.
                                string input = $"{{\"catsAccount\":\"{cats}\",\"terminalData\":\"{terminalData}\",\"fundAccounts\":{fundAccountsJson}}}";
                                string aeskey = "<DES_KEY>";
                                string initVector = "<DES_IV>";

                                // The payload is encrypted with WHelper.DESEncrypt using the key
                                // and IV strings above. The result is then URL-encoded so that it
                                // can be carried as the loginInfo query value without its
                                // characters breaking the query string.
                                input = HttpUtility.UrlEncode(WHelper.DESEncrypt(input, aeskey, initVector));
                                string url = "http://portal.example:8090/es/home?loginInfo=" + input;

                                // The tab header is passed along with the URL to the main window's
                                // SwitchToUrl.
                                MainWindowViewModel.Singleton.SwitchToUrl(url, header);
                            }
                            else
                            {
                                // Every header not matched above is treated as a strategy name and
                                // mapped back to its StrategyType. This relies on GetStrategyType
                                // reversing the GetStrategyName call used to build the header in
                                // the constructor.
                                StrategyType st = StrategyInstanceViewModel.GetStrategyType(header);
                                if (st == StrategyType.Sell_ScanOrder || st == StrategyType.Sell_AutoFollowOrder)
                                {
                                    // Sell scan and sell auto-follow share access. For example, if
                                    // Sell_ScanOrder is disabled but Sell_AutoFollowOrder is
                                    // enabled, clicking either tab still raises StrategyClicked.
                                    if (new StrategyPrivileges(StrategyType.Sell_ScanOrder).IsEnable || new StrategyPrivileges(StrategyType.Sell_AutoFollowOrder).IsEnable)
                                    {
                                        StrategyClicked?.Invoke(tab, new EventArgs());
                                    }
                                    else
                                    {
                                        WPFMessageBox.Show(ResourcesHelper.GetResource(ResConst.Res_TheFunctionIsNotAuthorizedPleaseContactTheBusinessPersonnelTo), ResourcesHelper.GetResource(ResConst.Res_Remind));
                                    }
                                }
                                else
                                {

                                    // Each remaining strategy type is checked against its own
                                    // privilege. A disabled type shows the same "not authorized"
                                    // reminder as the branches above.
                                    StrategyPrivileges priv = new StrategyPrivileges(st);
                                    if (priv.IsEnable)
                                    {
                                        StrategyClicked?.Invoke(tab, new EventArgs());
                                    }
                                    else
                                    {
                                        WPFMessageBox.Show(ResourcesHelper.GetResource(ResConst.Res_TheFunctionIsNotAuthorizedPleaseContactTheBusinessPersonnelTo), ResourcesHelper.GetResource(ResConst.Res_Remind));
                                    }
                                }
                            }

                        }
                    });
                }
                // Returns the cached command, so the handler closure is created only once for the
                // life of this view model.
                return _StrategyClickCommand;
            }
        }

        /// <summary>
        /// 策略点击事件
        /// </summary>
        public event EventHandler StrategyClicked;

        /// <summary>
        /// Maps tree-leaf keys to strategy types. In this class it is read only by
        /// IsLeafKeyVisible, for keys that have no dedicated branch there. A key used in a node
        /// dictionary that is neither handled by a branch nor present in this map makes
        /// IsLeafKeyVisible throw during construction.
        /// </summary>
        private Dictionary<string, StrategyType> strategyKeyToTypeMap = new Dictionary<string, StrategyType>
            {
                { AlgoOrder, StrategyType.Alog},
                { BuyScanOrder, StrategyType.Buy_ScanOrder},
                { BuyRiseLimit, StrategyType.Buy_RiseLimit},
                { TrackLimit, StrategyType.Track_Limit},
                { BuyAutoFollowOrder, StrategyType.Buy_AutoFollowOrder},
                { TradeCompose, StrategyType.Trade_Compose},
                { MultiStrategyTradeCompose, StrategyType.MultiStrategyTrade_Compose},
                { FutureStockArbitrage, StrategyType.FutureStockArbitrage},
                { ETFArbitrage, StrategyType.ETFArbitrage},
                { GaltalioArbitrage,StrategyType.GaltalioArbitrage },
                { GridTrade, StrategyType.GridTrade},
                { FutureMarketMake, StrategyType.FutureMarketMake},
                { ToTimeOrder,StrategyType.ToTimeOrder},
                {GYQD,StrategyType.GYQD },
                { ToPriceOrder,StrategyType.ToPriceOrder},
                { ToVolumeOrder,StrategyType.ToVolumOrder},
                { RatioOfFuturesPoints,StrategyType.RatioOfFuturesPoints },
                { RatioOfFuturesPointsGrid,StrategyType.RatioOfFuturesPointsGrid },
                { ETFAndFuturesHedge,StrategyType.ETFAndFuturesHedge },
                { ArbitragePortfolio, StrategyType.ArbitragePortfolio },
                { BasketDerivativeStrategy, StrategyType.BasketDerivativeStrategy },
                { GYT0, StrategyType.GYT0 },
                { VolT0, StrategyType.VolT0 },
                { GXPair3, StrategyType.GXPair3 },
                { TTrade, StrategyType.TTrade },
                { CreditAlgoClosePosition,StrategyType.CreditAlgoClosePosition },
                { PledgeAlgoClosePosition,StrategyType.PledgeAlgoClosePosition },
                { GYT0Plus, StrategyType.GYT0Plus },
                { TradeSvc, StrategyType.TradeSvc },//用来验证（api策略管理）
                { GYBB, StrategyType.GYBB },//盈保宝
                { OptionHedge, StrategyType.OptionHedge },//期权对冲
                { LHHJT0, StrategyType.LHHJT0 },//两融一加T0
                { TLT0, StrategyType.TLT0 },//个券交易
                { PortfolioService, StrategyType.PortfolioService},//组合下单服务
                { LLT0Plus, StrategyType.LLT0Plus},//指令T0
                {TLT0_ZY,StrategyType.TLT0_ZY },
                {PairTrading3,StrategyType.PairTrading3 },

                { A5CreditAlgoClosePosition, StrategyType.A5CreditAlgoClosePosition },
                { A5PledgeAlgoClosePosition, StrategyType.A5PledgeAlgoClosePosition },
                { A5TradeSvc, StrategyType.A5TradeSvc }
            };
        #endregion
        #region 导航树数据源
        /// <summary>
        /// Backing field for Nodes. It is null until InitTreeNodes runs, and InitTreeNodes relies
        /// on that null to build the tree only once.
        /// </summary>
        private ObservableCollection<TreeNode> _Nodes;

        /// <summary>
        /// Root groups of the navigation tree. OnLoad sets this collection as the TreeView's
        /// ItemsSource.
        /// </summary>
        public ObservableCollection<TreeNode> Nodes
        {
            get
            {
                return this._Nodes;
            }
            set
            {
                // Raises the change notification only when a different collection instance is
                // assigned. Adding items to the existing collection is reported by
                // ObservableCollection itself.
                if (this._Nodes != value)
                {
                    this._Nodes = value;
                    this.OnPropertyChanged("Nodes");
                }
            }
        }

        /// <summary>
        /// Each node dictionary maps a leaf key to its caption. The key becomes the leaf's Name and
        /// the value becomes its Text, and the insertion order here is the order in which the
        /// leaves are enumerated.
        /// </summary>
        private Dictionary<string, string> algoNode = new Dictionary<string, string>()
            {
                { AlgoOrder, ResConst.Res_AlgoOrder },

                { UniversalStrategy, ResConst.Res_GeneralStrategy}

            };
        /// <summary>
        /// Leaves for the file-scan group. DBF and CSV are shown under the scan-order privilege,
        /// while the DBF Plus entry uses its own unique-id scan privilege.
        /// </summary>
        private Dictionary<string, string> fileScanOrderNode = new Dictionary<string, string>()
            {
                { DBFScanTrade, ResConst.Res_ScanDBFFile },
                { CSVScanTrade, ResConst.Res_ScanCSVFile },
                { DBFPlusScanTrade,ResConst.Res_ScanDBFFilePlus },
            };

        /// <summary>
        /// Leaves for the basket group. Both keys are found through strategyKeyToTypeMap and are
        /// shown under their own strategy privileges.
        /// </summary>
        private Dictionary<string, string> basketOrderNode = new Dictionary<string, string>()
            {
                { MultiStrategyTradeCompose, ResConst.Res_MultiStrategyCombinationOrder },
                { TradeCompose, ResConst.Res_CombinationOrder },
            };
        /// <summary>
        /// Leaves for the arbitrage group. Every key here has an entry in strategyKeyToTypeMap,
        /// which IsLeafKeyVisible needs in order to decide visibility without throwing.
        /// </summary>
        private Dictionary<string, string> arbitrageNode = new Dictionary<string, string>()
            {
                { ETFArbitrage, ResConst.Res_ETFArbitrage },
                { ArbitragePortfolio, ResConst.Res_MultiArbitrageStrategy },
                { FutureStockArbitrage, ResConst.Res_FuturesSpotArbitrage},
                { BasketDerivativeStrategy, ResConst.Res_BasketDerivativesArbitrage },
                { GaltalioArbitrage, ResConst.Res_GaltalioArbitrage},
                { RatioOfFuturesPoints, ResConst.Res_PriceRatioArbitrage},
                { ETFAndFuturesHedge, ResConst.Res_ETFFuturesHedging}
            };
        /// <summary>
        /// Leaves for the general strategy group. Open and close, and the four price-family keys,
        /// are decided by dedicated branches in IsLeafKeyVisible. The rest go through
        /// strategyKeyToTypeMap.
        /// </summary>
        private Dictionary<string, string> strategyNode = new Dictionary<string, string>()
            {
                { BuyAutoFollowOrder,ResConst.Res_AutomaticTrackingToBuy},            
                { GridTrade, ResConst.Res_InternetTrade},
                { StrategyOpen, ResConst.Res_StrategicWarehouseBuilding },
                { StrategyClose, ResConst.Res_StrategicClearance},
                { FutureMarketMake, ResConst.Res_FuturesMarketMaking},
                { ToPriceOrder, ResConst.Res_ToPriceStrategy},
                { ToVolumeOrder, ResConst.Res_PlaceOrderWhenTriggerCertainVolume},
                { ToTargetProfit, ResConst.Res_TakeProfit},
                { ToTargetLoss, ResConst.Res_StopLoss},
                { TrackLimit, ResConst.Res_TrackingStop},
                { GYQD, ResConst.Res_OvernightOrder},
                { ToTimeOrder, ResConst.Res_TimeToPlaceOrder},
                { RatioOfFuturesPointsGrid, ResConst.Res_PriceRatioGrid},
                { BuyRiseLimit, ResConst.Res_LimitUpToBuy},
                {PairTrading3,ResConst.Res_PairTrading3 }
            };
        /// <summary>
        /// Unlike the other groups, some values here are not ResConst captions. LHHJT0, TLT0 and
        /// LLT0Plus use their own key strings as the leaf text, and nameof(StrategyType) evaluates
        /// to the literal text "StrategyType".
        /// </summary>
        private Dictionary<string, string> T0TradeNode = new Dictionary<string, string>()
            {
                { GYT0, ResConst.Res_IntradayAlgoDtrade},
                { GYT0Plus,ResConst.Res_DTradePlus },
                { VolT0, ResConst.Res_FollowUpIntradayTrading},
                {LHHJT0,LHHJT0 },
                {TLT0,TLT0 },
                {LLT0Plus,LLT0Plus },
                {TLT0_ZY,nameof(StrategyType) }
            };
        /// <summary>
        /// Leaves for the trade-service group, each mapped to a StrategyType and shown according to
        /// that type's privilege.
        /// </summary>
        private Dictionary<string, string> tradeSvcNode = new Dictionary<string, string>() {
                { CreditAlgoClosePosition, ResConst.Res_CreditAlgoClosePosition },
                { PledgeAlgoClosePosition, ResConst.Res_PledgeAlgoClosePosition },
                { TradeSvc,ResConst.Res_TradeService },

                { A5CreditAlgoClosePosition, ResConst.Res_A5CreditAlgoClosePosition },
                { A5PledgeAlgoClosePosition, ResConst.Res_A5PledgeAlgoClosePosition },
                { A5TradeSvc,ResConst.Res_A5TradeService }
            };



        #endregion

        /// <summary>
        /// Holds every tab, including the debug-only ones. It is assigned only in the constructor,
        /// and its items are StrategyTabHeaderedContentViewModel instances. Visibility filtering,
        /// if any, is applied on its default collection view by ConfigureView, not by removing
        /// items.
        /// </summary>
        public IEnumerable<object> Tabs
        {
            get;
            private set;
        }
        /// <summary>
        /// Header of the debug-only tab. The click command compares against it to trigger the URL
        /// branch, and ConfigureView hides it.
        /// </summary>
        private string _sellavik = "XTrade";


        /// <summary>
        /// Builds the tab list, appends extra tabs when the build is a debug version, publishes the
        /// list through Tabs, and then builds the navigation tree.
        /// </summary>
        public StrategyPageViewModelEx()
        {
            // 在创建的时候初始化了Tab数据集合，这个集合的数据作为绑定数据给HeaderedContentContoller使用
            var allTabs = new List<object>()
            {
                new StrategyTabHeaderedContentViewModel(){
                    // Each Generator is a lambda, so a strategy's view model is created only when
                    // something invokes it, not while the list is built. Headers taken from
                    // GetStrategyName must map back through GetStrategyType, or the click command
                    // will check the wrong privilege.
                    Header = StrategyInstanceViewModel.GetStrategyName(StrategyType.Alog),
                    IconSource = "/WCATSWPF;component/Image/strategyalgo.png",
                    AccentIconSource = "/WCATSWPF;component/Image/strategyalgoaccent.png",
                    ThumbnailSource = "/WCATSWPF;component/Image/strategy_frame.png",
                    Generator = ()=> StrategyCategoryViewModel.CreateInstance(StrategyType.Alog)
                },
                new StrategyTabHeaderedContentViewModel(){
                    Header = StrategyInstanceViewModel.GetStrategyName(StrategyType.MultiStrategyTrade_Compose),
                    IconSource = "/WCATSWPF;component/Image/strategymulti.png",
                    AccentIconSource = "/WCATSWPF;component/Image/strategymultiaccent.png",
                    ThumbnailSource = "/WCATSWPF;component/Image/mulitistrategy.png",
                    Generator = ()=> StrategyCategoryViewModel.CreateInstance(StrategyType.MultiStrategyTrade_Compose)
                },
                new StrategyTabHeaderedContentViewModel(){
                    Header = _DBFScanTradeTitle,
                    IconSource = "/WCATSWPF;component/Image/scantrade.png",
                    AccentIconSource = "/WCATSWPF;component/Image/scantradeaccent.png",
                    ThumbnailSource = "/WCATSWPF;component/Image/scan.png",
                    Generator = ()=> new DBFAutoScanViewModel(){ DisplayName = _DBFScanTradeTitle }  // 注意：没有手动关闭暂时不会释放网络连接
                },
                new StrategyTabHeaderedContentViewModel(){
                    Header = _CSVScanTradeTitle,
                    IconSource = "/WCATSWPF;component/Image/csvgray.png",
                    AccentIconSource = "/WCATSWPF;component/Image/csvaccent.png",
                    ThumbnailSource = "/WCATSWPF;component/Image/scan.png",
                    Generator = ()=> new CSVAutoScanViewModel(){ DisplayName = _CSVScanTradeTitle }  // 注意：没有手动关闭暂时不会释放网络连接
                },
                    
                new StrategyTabHeaderedContentViewModel(){
                    Header = StrategyInstanceViewModel.GetStrategyName(StrategyType.Trade_Compose),
                    IconSource = "/WCATSWPF;component/Image/combiningorders.png",
                    AccentIconSource = "/WCATSWPF;component/Image/combiningordersaccent.png",
                    ThumbnailSource = "/WCATSWPF;component/Image/portfoliostrategy.png",
                    Generator = ()=> StrategyCategoryViewModel.CreateInstance(StrategyType.Trade_Compose)
                },
                new StrategyTabHeaderedContentViewModel(){
                    Header = StrategyInstanceViewModel.GetStrategyName(StrategyType.Buy_ScanOrder),
                    IconSource = "/WCATSWPF;component/Image/strategysp.png",
                    AccentIconSource = "/WCATSWPF;component/Image/strategyspaccent.png",
                    ThumbnailSource = "/WCATSWPF;component/Image/spjy.png",
                    Generator = ()=> StrategyCategoryViewModel.CreateInstance(StrategyType.Buy_ScanOrder)
                },
                new StrategyTabHeaderedContentViewModel(){
                    Header = StrategyInstanceViewModel.GetStrategyName(StrategyType.Sell_ScanOrder),
                    IconSource = "/WCATSWPF;component/Image/strategysp.png",
                    AccentIconSource = "/WCATSWPF;component/Image/strategyspaccent.png",
                    ThumbnailSource = "/WCATSWPF;component/Image/spmc_thumbnail.png",
                    Generator = ()=> StrategyCategoryViewModel.CreateInstance(StrategyType.Sell_ScanOrder)
                },
                new StrategyTabHeaderedContentViewModel(){
                    Header = StrategyInstanceViewModel.GetStrategyName(StrategyType.Buy_AutoFollowOrder),
                    IconSource = "/WCATSWPF;component/Image/strategysp.png",
                    AccentIconSource = "/WCATSWPF;component/Image/strategyspaccent.png",
                    ThumbnailSource = "/WCATSWPF;component/Image/spjy.png",
                    Generator = ()=> StrategyCategoryViewModel.CreateInstance(StrategyType.Buy_AutoFollowOrder)
                },
                new StrategyTabHeaderedContentViewModel(){
                    Header = StrategyInstanceViewModel.GetStrategyName(StrategyType.FutureStockArbitrage),
                    IconSource = "/WCATSWPF;component/Image/futurestockarb.png",
                    AccentIconSource = "/WCATSWPF;component/Image/futurestockarbaccent.png",
                    ThumbnailSource = "/WCATSWPF;component/Image/futurestockarb_thumbnail.png",
                    Generator = ()=> new FutureStockArbViewModel()
                },
                new StrategyTabHeaderedContentViewModel(){
                    Header = StrategyInstanceViewModel.GetStrategyName(StrategyType.GridTrade),
                    IconSource = "/WCATSWPF;component/Image/gridtrade.png",
                    AccentIconSource = "/WCATSWPF;component/Image/gridtradeaccent.png",
                    ThumbnailSource = "/WCATSWPF;component/Image/gridtrade_thumbnail.png",
                    Generator = ()=> StrategyCategoryViewModel.CreateInstance(StrategyType.GridTrade)
                },
                new StrategyTabHeaderedContentViewModel(){
                    Header = _UniversalStrategyTitle,
                    IconSource = "/WCATSWPF;component/Image/universal.png",
                    AccentIconSource = "/WCATSWPF;component/Image/universalaccent.png",
                    ThumbnailSource = "/WCATSWPF;component/Image/positionreduce_thumbnail.png",
                    Generator = ()=> new UniversalStrategyViewModel(UniversalUtils._CommonUniversalChannel,
                        IsUniversalAutoScanVisible,IsUniversalAutoScanEnable)
                }, 
                     
                new StrategyTabHeaderedContentViewModel(){
                    Header = StrategyInstanceViewModel.GetStrategyName(StrategyType.ETFArbitrage),
                    IconSource = "/WCATSWPF;component/Image/ETF.png",
                    AccentIconSource = "/WCATSWPF;component/Image/ETFAccent.png",
                    ThumbnailSource = "/WCATSWPF;component/Image/ETFArtirage.png",
                    Generator = ()=> new ETFViewModel()
                },     
                     
                new StrategyTabHeaderedContentViewModel(){
                    Header = _StrategyOpenTitle,
                    IconSource = "/WCATSWPF;component/Image/create.png",
                    AccentIconSource = "/WCATSWPF;component/Image/createaccent.png",
                    ThumbnailSource = "/WCATSWPF;component/Image/positionreduce_thumbnail.png",
                    Generator = ()=> new StrategyOpenViewModel(UniversalUtils._StrategyOpenChannel)
                },
                new StrategyTabHeaderedContentViewModel(){
                    Header = _StrategyCloseTitle,
                    IconSource = "/WCATSWPF;component/Image/sellout.png",
                    AccentIconSource = "/WCATSWPF;component/Image/selloutaccent.png",
                    ThumbnailSource = "/WCATSWPF;component/Image/positionreduce_thumbnail.png",
                    Generator = ()=> new StrategyCloseViewModel(UniversalUtils._StrategyCloseChannel)
                },
                    
                new StrategyTabHeaderedContentViewModel(){
                    Header = StrategyInstanceViewModel.GetStrategyName(StrategyType.FutureMarketMake),
                    IconSource = "/WCATSWPF;component/Image/forward.png",
                    AccentIconSource = "/WCATSWPF;component/Image/forwardaccent.png",
                    ThumbnailSource = "/WCATSWPF;component/Image/positionreduce_thumbnail.png",
                    Generator = ()=> StrategyCategoryViewModel.CreateInstance(StrategyType.FutureMarketMake)
                }, 
                new StrategyTabHeaderedContentViewModel(){
                    Header = _ToPriceOrder,
                    IconSource = "/WCATSWPF;component/Image/topriceorder.png",
                    AccentIconSource = "/WCATSWPF;component/Image/topriceorderaccent.png",
                    ThumbnailSource = "/WCATSWPF;component/Image/toprice.png",
                    Generator = ()=> new ToPriceOrderViewModel()
                },
                new StrategyTabHeaderedContentViewModel(){
                    Header = _ToVolumeOrder,
                    IconSource = "/WCATSWPF;component/Image/toamount.png",
                    AccentIconSource = "/WCATSWPF;component/Image/toamountaccent.png",
                    ThumbnailSource = "/WCATSWPF;component/Image/tovolumnp.png",
                    Generator = ()=> new ToAmountOrderViewModel()
                },
                new StrategyTabHeaderedContentViewModel(){
                    Header = _ToTargetProfit,
                    IconSource = "/WCATSWPF;component/Image/totargetprofit.png",
                    AccentIconSource = "/WCATSWPF;component/Image/totargetprofitaccent.png",
                    ThumbnailSource = "/WCATSWPF;component/Image/totargetprofitp.png",
                    Generator = ()=> new ToTargetProfitViewModel()
                },
                new StrategyTabHeaderedContentViewModel(){
                    Header = _ToTargetLoss,
                    IconSource = "/WCATSWPF;component/Image/totargetloss.png",
                    AccentIconSource = "/WCATSWPF;component/Image/totargetlossaccent.png",
                    ThumbnailSource = "/WCATSWPF;component/Image/totargetlossp.png",
                    Generator = ()=> new ToTargetLossViewModel()
                },
                new StrategyTabHeaderedContentViewModel(){
                    Header = StrategyInstanceViewModel.GetStrategyName(StrategyType.GaltalioArbitrage),
                    IconSource = "/WCATSWPF;component/Image/dalpharollover.png",
                    AccentIconSource = "/WCATSWPF;component/Image/dalpharolloveraccent.png",
                    ThumbnailSource = "/WCATSWPF;component/Image/galtalio_thumbnail.png",
                    Generator = ()=> new GaltalioArbtirageViewModel()
                },
                new StrategyTabHeaderedContentViewModel(){
                    Header = StrategyInstanceViewModel.GetStrategyName(StrategyType.Track_Limit),
                    IconSource = "/WCATSWPF;component/Image/tracking.png",
                    AccentIconSource = "/WCATSWPF;component/Image/trackingaccent.png",
                    ThumbnailSource = "/WCATSWPF;component/Image/trackinglimit.png",
                    Generator = ()=> new TrackingLimitViewModel()
                },
                new StrategyTabHeaderedContentViewModel(){
                    Header = StrategyInstanceViewModel.GetStrategyName(StrategyType.GYQD),
                    IconSource = "/WCATSWPF;component/Image/gyqd.png",
                    AccentIconSource = "/WCATSWPF;component/Image/gyqdaccent.png",
                    ThumbnailSource = "/WCATSWPF;component/Image/gyqd_thumbnail.png",
                    Generator = ()=> new WCATSWPF.ViewModel.Strategy.ToTimeOrder.GYQDViewModel()
                },
                new StrategyTabHeaderedContentViewModel(){
                    Header = _ToTimeOrder,
                    IconSource = "/WCATSWPF;component/Image/dswt.png",
                    AccentIconSource = "/WCATSWPF;component/Image/dswtaccent.png",
                    ThumbnailSource = "/WCATSWPF;component/Image/gyqd_thumbnail.png",
                    Generator = ()=> new ToTimeOrderViewModel()
                },
                new StrategyTabHeaderedContentViewModel(){
                    Header = StrategyInstanceViewModel.GetStrategyName(StrategyType.RatioOfFuturesPoints),
                    IconSource = "/WCATSWPF;component/Image/priceproportion.png",
                    AccentIconSource = "/WCATSWPF;component/Image/priceproportionaccent.png",
                    ThumbnailSource = "/WCATSWPF;component/Image/galtalio_thumbnail.png",
                    Generator = ()=> StrategyCategoryViewModel.CreateInstance(StrategyType.RatioOfFuturesPoints)
                },
                new StrategyTabHeaderedContentViewModel(){
                    Header = StrategyInstanceViewModel.GetStrategyName(StrategyType.RatioOfFuturesPointsGrid),
                    IconSource = "/WCATSWPF;component/Image/priceproportion.png",
                    AccentIconSource = "/WCATSWPF;component/Image/priceproportionaccent.png",
                    ThumbnailSource = "/WCATSWPF;component/Image/galtalio_thumbnail.png",
                    Generator = ()=> StrategyCategoryViewModel.CreateInstance(StrategyType.RatioOfFuturesPointsGrid)
                }, 
                new StrategyTabHeaderedContentViewModel(){
                    Header = StrategyInstanceViewModel.GetStrategyName(StrategyType.ETFAndFuturesHedge),
                    IconSource = "/WCATSWPF;component/Image/priceproportion.png",
                    AccentIconSource = "/WCATSWPF;component/Image/priceproportionaccent.png",
                    ThumbnailSource = "/WCATSWPF;component/Image/galtalio_thumbnail.png",
                    Generator = ()=> StrategyCategoryViewModel.CreateInstance(StrategyType.ETFAndFuturesHedge)
                },
                new StrategyTabHeaderedContentViewModel(){
                    Header = StrategyInstanceViewModel.GetStrategyName(StrategyType.ArbitragePortfolio),
                    IconSource = "/WCATSWPF;component/Image/diversifiedarbitrage.png",
                    AccentIconSource = "/WCATSWPF;component/Image/diversifiedarbitrageaccent.png",
                    ThumbnailSource = "/WCATSWPF;component/Image/galtalio_thumbnail.png",
                    Generator = ()=> StrategyCategoryViewModel.CreateInstance(StrategyType.ArbitragePortfolio)
                },
                new StrategyTabHeaderedContentViewModel(){
                    Header = StrategyInstanceViewModel.GetStrategyName(StrategyType.Buy_RiseLimit),
                    IconSource = "/WCATSWPF;component/Image/followbuy.png",
                    AccentIconSource = "/WCATSWPF;component/Image/followbuyaccent.png",
                    ThumbnailSource = "/WCATSWPF;component/Image/ztbgm.png",
                    Generator = ()=> StrategyCategoryViewModel.CreateInstance(StrategyType.Buy_RiseLimit)
                },
                new StrategyTabHeaderedContentViewModel(){
                    Header = StrategyInstanceViewModel.GetStrategyName(StrategyType.BasketDerivativeStrategy),
                    IconSource = "/WCATSWPF;component/Image/basketderivatives.png",
                    AccentIconSource = "/WCATSWPF;component/Image/basketderivativesbaccent.png",
                    ThumbnailSource = "/WCATSWPF;component/Image/galtalio_thumbnail.png",
                    Generator = ()=> StrategyCategoryViewModel.CreateInstance(StrategyType.BasketDerivativeStrategy)
                },
                new StrategyTabHeaderedContentViewModel(){
                    Header = StrategyInstanceViewModel.GetStrategyName(StrategyType.GYT0),
                    IconSource = "/WCATSWPF;component/Image/futurestockarb.png",
                    AccentIconSource = "/WCATSWPF;component/Image/futurestockarbaccent.png",
                    ThumbnailSource = "/WCATSWPF;component/Image/galtalio_thumbnail.png",
                    Generator = ()=> StrategyCategoryViewModel.CreateInstance(StrategyType.GYT0)
                },
                new StrategyTabHeaderedContentViewModel(){
                    Header = StrategyInstanceViewModel.GetStrategyName(StrategyType.GYT0Plus),
                    IconSource = "/WCATSWPF;component/Image/futurestockarb.png",
                    AccentIconSource = "/WCATSWPF;component/Image/futurestockarbaccent.png",
                    ThumbnailSource = "/WCATSWPF;component/Image/galtalio_thumbnail.png",
                    Generator = ()=> StrategyCategoryViewModel.CreateInstance(StrategyType.GYT0Plus)
                },
                new StrategyTabHeaderedContentViewModel(){
                    Header = StrategyInstanceViewModel.GetStrategyName(StrategyType.LLT0Plus),
                    IconSource = "/WCATSWPF;component/Image/futurestockarb.png",
                    AccentIconSource = "/WCATSWPF;component/Image/futurestockarbaccent.png",
                    ThumbnailSource = "/WCATSWPF;component/Image/galtalio_thumbnail.png",
                    Generator = ()=> StrategyCategoryViewModel.CreateInstance(StrategyType.LLT0Plus)
                },

                 new StrategyTabHeaderedContentViewModel(){
                    Header = StrategyInstanceViewModel.GetStrategyName(StrategyType.StareMarket),
                    IconSource = "/WCATSWPF;component/Image/futurestockarb.png",
                    AccentIconSource = "/WCATSWPF;component/Image/futurestockarbaccent.png",
                    ThumbnailSource = "/WCATSWPF;component/Image/galtalio_thumbnail.png",
                    Generator = ()=> StrategyCategoryViewModel.CreateInstance(StrategyType.StareMarket)
                },


                new StrategyTabHeaderedContentViewModel(){
                    Header = StrategyInstanceViewModel.GetStrategyName(StrategyType.VolT0),
                    IconSource = "/WCATSWPF;component/Image/fqintradaytrading.png",
                    AccentIconSource = "/WCATSWPF;component/Image/fqintradaytradingaccent.png",
                    ThumbnailSource = "/WCATSWPF;component/Image/galtalio_thumbnail.png",
                    Generator = ()=> StrategyCategoryViewModel.CreateInstance(StrategyType.VolT0)
                },
                new StrategyTabHeaderedContentViewModel(){
                    Header = StrategyInstanceViewModel.GetStrategyName(StrategyType.GXPair3),
                    IconSource = "/WCATSWPF;component/Image/futurestockarb.png",
                    AccentIconSource = "/WCATSWPF;component/Image/futurestockarbaccent.png",
                    ThumbnailSource = "/WCATSWPF;component/Image/galtalio_thumbnail.png",
                    Generator = ()=> StrategyCategoryViewModel.CreateInstance(StrategyType.GXPair3)
                },
                new StrategyTabHeaderedContentViewModel(){
                    Header = StrategyInstanceViewModel.GetStrategyName(StrategyType.TTrade),
                    IconSource = "/WCATSWPF;component/Image/futurestockarb.png",
                    AccentIconSource = "/WCATSWPF;component/Image/futurestockarbaccent.png",
                    ThumbnailSource = "/WCATSWPF;component/Image/galtalio_thumbnail.png",
                    Generator = ()=> StrategyCategoryViewModel.CreateInstance(StrategyType.TTrade)
                },
                new StrategyTabHeaderedContentViewModel(){
                    Header =StrategyInstanceViewModel.GetStrategyName(StrategyType.CreditAlgoClosePosition),
                    IconSource = "/WCATSWPF;component/Image/creditclose.png",
                    AccentIconSource = "/WCATSWPF;component/Image/creditcloseaccent.png",
                    ThumbnailSource = "/WCATSWPF;component/Image/creditalgoclose_thumbnail.png",
                    Generator = ()=> StrategyCategoryViewModel.CreateInstance(StrategyType.CreditAlgoClosePosition)
                },
                new StrategyTabHeaderedContentViewModel(){
                    Header =StrategyInstanceViewModel.GetStrategyName(StrategyType.PledgeAlgoClosePosition),
                    IconSource = "/WCATSWPF;component/Image/pledgeclose.png",
                    AccentIconSource = "/WCATSWPF;component/Image/pledgecloseaccent.png",
                    ThumbnailSource = "/WCATSWPF;component/Image/pledgealgoclose_thumbnail.png",
                    Generator = ()=> StrategyCategoryViewModel.CreateInstance(StrategyType.PledgeAlgoClosePosition)
                },
                new StrategyTabHeaderedContentViewModel(){
                    Header = StrategyInstanceViewModel.GetStrategyName(StrategyType.TradeSvc),
                    IconSource = "/WCATSWPF;component/Image/tradesvc.png",
                    AccentIconSource = "/WCATSWPF;component/Image/tradesvcaccent.png",
                    ThumbnailSource = "/WCATSWPF;component/Image/tradesvc_thumbnail.png",
                    Generator = ()=> StrategyCategoryViewModel.CreateInstance(StrategyType.TradeSvc)
                },
                new StrategyTabHeaderedContentViewModel(){
                    Header = StrategyInstanceViewModel.GetStrategyName(StrategyType.PortfolioService),
                    IconSource = "/WCATSWPF;component/Image/futurestockarb.png",
                    AccentIconSource = "/WCATSWPF;component/Image/futurestockarbaccent.png",
                    ThumbnailSource = "/WCATSWPF;component/Image/galtalio_thumbnail.png",
                    Generator = ()=> StrategyCategoryViewModel.CreateInstance(StrategyType.PortfolioService)
                }
            };

            // The debug-only tabs are appended after the regular ones, so they appear last in
            // Tabs. A release build never contains them at all.
            if (MainWindowViewModel.Singleton.IsDebugVersion)
            {
                // The comprehensive strategy tab follows the same pattern as the regular tabs. It
                // is created through StrategyCategoryViewModel.CreateInstance and is checked in
                // the click command's StrategyType fallback.
                allTabs.Add(
                   new StrategyTabHeaderedContentViewModel()
                   {
                       Header = StrategyInstanceViewModel.GetStrategyName(StrategyType.ComprehensiveStrategy),
                       IconSource = "/WCATSWPF;component/Image/futurestockarb.png",
                       AccentIconSource = "/WCATSWPF;component/Image/futurestockarbaccent.png",
                       ThumbnailSource = "/WCATSWPF;component/Image/galtalio_thumbnail.png",
                       Generator = () => StrategyCategoryViewModel.CreateInstance(StrategyType.ComprehensiveStrategy)
                   });
                // This tab's Generator returns null because the click command handles its header
                // itself by opening a URL rather than showing generated content.
                allTabs.Add(
                    new StrategyTabHeaderedContentViewModel()
                    {
                        Header = _sellavik,
                        IconSource = "/WCATSWPF;component/Image/futurestockarb.png",
                        AccentIconSource = "/WCATSWPF;component/Image/futurestockarbaccent.png",
                        ThumbnailSource = "/WCATSWPF;component/Image/galtalio_thumbnail.png",
                        Generator = () => null
                    });
                // This tab and the ones after it are regular strategy-category tabs. They exist
                // only in debug builds and are checked by their own strategy privilege when
                // clicked.
                allTabs.Add(
                    new StrategyTabHeaderedContentViewModel()
                    {
                        Header = StrategyInstanceViewModel.GetStrategyName(StrategyType.GYBB),
                        IconSource = "/WCATSWPF;component/Image/futurestockarb.png",
                        AccentIconSource = "/WCATSWPF;component/Image/futurestockarbaccent.png",
                        ThumbnailSource = "/WCATSWPF;component/Image/galtalio_thumbnail.png",
                        Generator = () => StrategyCategoryViewModel.CreateInstance(StrategyType.GYBB)
                    });
                allTabs.Add(
                    new StrategyTabHeaderedContentViewModel()
                    {
                        Header = StrategyInstanceViewModel.GetStrategyName(StrategyType.OptionHedge),
                        IconSource = "/WCATSWPF;component/Image/futurestockarb.png",
                        AccentIconSource = "/WCATSWPF;component/Image/futurestockarbaccent.png",
                        ThumbnailSource = "/WCATSWPF;component/Image/galtalio_thumbnail.png",
                        Generator = () => StrategyCategoryViewModel.CreateInstance(StrategyType.OptionHedge)
                    });
                allTabs.Add(
                    new StrategyTabHeaderedContentViewModel()
                    {
                        Header = StrategyInstanceViewModel.GetStrategyName(StrategyType.LHHJT0),
                        IconSource = "/WCATSWPF;component/Image/futurestockarb.png",
                        AccentIconSource = "/WCATSWPF;component/Image/futurestockarbaccent.png",
                        ThumbnailSource = "/WCATSWPF;component/Image/galtalio_thumbnail.png",
                        Generator = () => StrategyCategoryViewModel.CreateInstance(StrategyType.LHHJT0)
                    });
                allTabs.Add(
                     new StrategyTabHeaderedContentViewModel()
                     {
                         Header = StrategyInstanceViewModel.GetStrategyName(StrategyType.TLT0),
                         IconSource = "/WCATSWPF;component/Image/futurestockarb.png",
                         AccentIconSource = "/WCATSWPF;component/Image/futurestockarbaccent.png",
                         ThumbnailSource = "/WCATSWPF;component/Image/galtalio_thumbnail.png",
                         Generator = () => StrategyCategoryViewModel.CreateInstance(StrategyType.TLT0)
                     });

            }

            // Tabs is published before the tree is built, but InitTreeNodes reads only the node
            // dictionaries and privileges, not Tabs.
            this.Tabs = allTabs;

            // The tree reflects the privileges as they are at construction time. Later privilege
            // changes do not rebuild it, because InitTreeNodes returns early once Nodes is set.
            InitTreeNodes();
        }
        public override int LayoutRegionCount => 2;
        #region 左侧的导航树
        /// <summary>
        /// Builds the seven top-level groups in a fixed order: algo, file scan, basket, arbitrage,
        /// strategy, T0 and trade service. Each group wraps the visible leaves from one node
        /// dictionary, and a group with no visible leaf is left out completely.
        /// </summary>
        private void InitTreeNodes()
        {
            // The guard makes repeated calls harmless. The tree is built only on the first call,
            // while Nodes is still null.
            if (this.Nodes == null)
            {
                this.Nodes = new ObservableCollection<TreeNode>();
                // For example, if neither the algo key nor the universal key is visible,
                // childNodes is empty and the "Algo" group is not added.
                ObservableCollection<TreeNode> childNodes = GetLeafNodesByKeyValues(algoNode);
                if (childNodes.Count > 0)
                {
                    // Group nodes take a fixed Name and a literal Chinese Text, not a resource
                    // lookup. Only the leaves carry key constants as their Name.
                    this.Nodes.Add(new TreeNode() { Name = "Algo", NodeType = TreeNodeType.MiddleNode, Text = "算法交易", ChildNodes = childNodes });
                }
                childNodes = GetLeafNodesByKeyValues(fileScanOrderNode);
                if (childNodes.Count > 0)
                {
                    this.Nodes.Add(new TreeNode() { Name = "fileScan", NodeType = TreeNodeType.MiddleNode, Text = "文件扫单", ChildNodes = childNodes });
                }
                childNodes = GetLeafNodesByKeyValues(basketOrderNode);
                if (childNodes.Count > 0)
                {
                    this.Nodes.Add(new TreeNode() { Name = "basketOrder", NodeType = TreeNodeType.MiddleNode, Text = "篮子交易", ChildNodes = childNodes });
                }
                childNodes = GetLeafNodesByKeyValues(arbitrageNode);
                if (childNodes.Count > 0)
                {
                    this.Nodes.Add(new TreeNode() { Name = "arbitrage", NodeType = TreeNodeType.MiddleNode, Text = "套利交易", ChildNodes = childNodes });
                }
                childNodes = GetLeafNodesByKeyValues(strategyNode);
                if (childNodes.Count > 0)
                {
                    this.Nodes.Add(new TreeNode() { Name = "strategy", NodeType = TreeNodeType.MiddleNode, Text = "策略交易", ChildNodes = childNodes });
                }
                childNodes = GetLeafNodesByKeyValues(T0TradeNode);
                if (childNodes.Count > 0)
                {
                    this.Nodes.Add(new TreeNode() { Name = "T0Trade", NodeType = TreeNodeType.MiddleNode, Text = "T0交易", ChildNodes = childNodes });
                }
                childNodes = GetLeafNodesByKeyValues(tradeSvcNode);
                if (childNodes.Count > 0)
                {
                    this.Nodes.Add(new TreeNode() { Name = "tradeSvc", NodeType = TreeNodeType.MiddleNode, Text = "交易服务", ChildNodes = childNodes });
                }
            }
        }
        /// <summary>
        /// Creates one leaf per dictionary entry that passes IsLeafKeyVisible, in the dictionary's
        /// enumeration order. An empty dictionary, or one with no visible key, yields an empty
        /// collection, which the caller uses to skip the group.
        /// </summary>
        private ObservableCollection<TreeNode> GetLeafNodesByKeyValues(Dictionary<string, string> keyValues)
        {
            ObservableCollection<TreeNode> leafNodes = new ObservableCollection<TreeNode>();
            foreach (var kvp in keyValues)
            {
                // This call can throw ArgumentException for an unknown key. The exception then
                // surfaces from the page constructor.
                if (IsLeafKeyVisible(kvp.Key))
                {
                    // Leaves get null ChildNodes, so they cannot be expanded. Their Name is the
                    // key constant and their Text is the caption value from the dictionary.
                    leafNodes.Add(
                        new TreeNode()
                        {
                            Name = kvp.Key,
                            NodeType = TreeNodeType.LeafNode,
                            Text = kvp.Value,
                            ChildNodes = null
                        }
                        );
                }
            }
            return leafNodes;
        }
        /// <summary>
        /// Decides a leaf's visibility with the same grouping rules the click command uses for
        /// enabling. Scan, universal and open/close keys use function privileges. The price family
        /// shares the ToPriceOrder strategy privilege. Any other key must be present in
        /// strategyKeyToTypeMap.
        /// </summary>
        private bool IsLeafKeyVisible(string leafKey)
        {
            if (leafKey == DBFScanTrade || leafKey == CSVScanTrade)
            {
                // DBF and CSV leaves share the scan-order function privilege.
                return IsScanTradeVisible;
            }
            else if (leafKey == DBFPlusScanTrade)
            {
                // The DBF Plus leaf uses its own unique-id scan function privilege rather than the
                // shared scan privilege.
                return IsDBFUniqueIdScanTradeVisible;
            }
            else if (leafKey == UniversalStrategy)
            {
                // The universal strategy leaf is shown only when the FUNC_UNIVERSAL function is
                // visible for the current user.
                return IsUniversalVisible;
            }
            else if (leafKey == StrategyOpen || leafKey == StrategyClose)
            {
                // The open and close leaves are shown or hidden together under one function
                // privilege.
                return IsStrategyOpenCloseVisible;
            }
            else if (leafKey == ToPriceOrder || leafKey == ToVolumeOrder || leafKey == ToTargetProfit || leafKey == ToTargetLoss)
            {
                // The four price-family leaves are all decided by the ToPriceOrder strategy
                // privilege, matching the click command.
                StrategyPrivileges priv = new StrategyPrivileges(StrategyType.ToPriceOrder);
                return priv.IsVisible;
            }
            else if (this.strategyKeyToTypeMap.TryGetValue(leafKey, out StrategyType st))
            {
                // This keeps the sell scan and sell auto-follow pairing: either privilege being
                // visible makes both leaves visible.
                if (st == StrategyType.Sell_ScanOrder || st == StrategyType.Sell_AutoFollowOrder)
                {
                    return new StrategyPrivileges(StrategyType.Sell_ScanOrder).IsVisible ||
                        new StrategyPrivileges(StrategyType.Sell_AutoFollowOrder).IsVisible;
                }
                else
                {
                    // Every other mapped type is shown according to its own StrategyType
                    // privilege.
                    StrategyPrivileges priv = new StrategyPrivileges(st);
                    return priv.IsVisible;
                }
            }
            else
            {
                // Keys that are neither handled above nor mapped are rejected. Because
                // InitTreeNodes runs in the constructor, such a key makes creating the page fail,
                // with a localized message.
                throw new ArgumentException(ResourcesHelper.GetResource(ResConst.Res_UnrecognizedPolicyName));
            }
        }

        #endregion
        /// <summary>
        /// Opens a strategy's tab by type. The type is turned into a header through
        /// GetStrategyName, so this finds only tabs whose header was built the same way, not tabs
        /// using the title properties.
        /// </summary>
        public void SwitchToStrategyCategory(StrategyType type)
        {
            var header = StrategyInstanceViewModel.GetStrategyName(type);
            SwitchToTab(header);
        }
        /// <summary>
        /// Finds the first tab with exactly this header and runs it through StrategyClickCommand,
        /// so privilege checks and StrategyClicked behave as they do for a user click. An unknown
        /// header does nothing.
        /// </summary>
        public void SwitchToTab(string header)
        {
            // The search goes through the default collection view of Tabs. If ConfigureView has
            // installed its filter, tabs it hides are not enumerated and cannot be switched to.
            // Cast throws if any item is not a HeaderedContentViewModel.
            var tab = CollectionViewSource.GetDefaultView(Tabs).Cast<HeaderedContentViewModel>().FirstOrDefault(x => (string)x.Header == header);
            if (tab != null)
            {
                StrategyClickCommand.Execute(tab);
            }
        }
        /// <summary>
        /// Returns the category view model for the instance's strategy type, creating the tab
        /// content if needed. It returns null for a null instance or when no tab header maps to
        /// that type.
        /// </summary>
        public StrategyCategoryViewModel GetCategoryByInstance(StrategyInstanceViewModel instance)
        {
            if (instance == null)
                return null;
            // This iterates Tabs directly rather than the filtered view, so tabs hidden by
            // ConfigureView are still considered here.
            foreach (var tab in Tabs)
            {
                HeaderedContentViewModel htab = tab as HeaderedContentViewModel;
                if (tab != null)
                {
                    // The header is converted to a StrategyType with GetStrategyType, and the
                    // first tab whose type equals the instance's type wins.
                    if (StrategyInstanceViewModel.GetStrategyType(htab.Header as string) == instance.StrategyType)
                    {
                        // Content is generated before it is read, so a tab never clicked still
                        // yields its category view model.
                        htab.DoGenerate();
                        // The as cast returns null when the matching tab's content is not a
                        // StrategyCategoryViewModel, for example tabs whose Generator builds a
                        // different view model type.
                        return htab.Content as StrategyCategoryViewModel;
                    }
                }
            }
            // Reached when no tab's header maps to the instance's strategy type.
            return null;
        }

        /// <summary>
        /// Expects the view's root Grid as the parameter. It locates the TreeView named "_treeView"
        /// in that Grid, binds it to Nodes, and listens for selection changes. If the parameter is
        /// not a Grid or the tree is missing, the binding is skipped and only the base load runs.
        /// </summary>
        protected override void OnLoad(object param)
        {
            Grid rootelement = param as Grid;
            // FindElement searches by element name, so renaming the TreeView in XAML silently
            // disconnects the tree from Nodes.
            treeView = Common.WPFHelper.FindElement<TreeView>(rootelement, "_treeView");
            if (treeView != null)
            {

                // Nodes has already been filled by the constructor, so the tree shows its groups
                // as soon as it is bound.
                treeView.ItemsSource = Nodes;
                treeView.SelectedItemChanged += TreeView_SelectedItemChanged;

            }

            // The base load runs after the tree is wired, whether or not the tree was found.
            base.OnLoad(param);
        }

        /// <summary>
        /// Holds the tree found in OnLoad. It stays null if the lookup failed, in which case no
        /// selection handler is attached either.
        /// </summary>
        private TreeView treeView = null;
       
        /// <summary>
        /// Selection handler for the tree found in OnLoad. treeView is non-null here because the
        /// handler is attached only after a successful lookup.
        /// </summary>
        private void TreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {

            if (treeView.SelectedItem != null)
            {
                var node = treeView.SelectedItem as TreeNode;
            }




        }

        /// <summary>
        /// Every privilege property below reads FuncPrivilegeConst on each access, so its result
        /// reflects the privileges at the moment of the check rather than at construction.
        /// </summary>
        private bool IsAutoPortfolioTradeVisible
        {
            get { return WCATSWPF.Const.FuncPrivilegeConst.IsVisible(WCATSWPF.Const.FuncPrivilegeConst.FUNC_AUTOPORTFOLIOTRADE); }
        }

        /// <summary>
        /// Enable check for the portfolio scan title, used by the click command.
        /// </summary>
        private bool IsAutoPortfolioTradeEnable
        {
            get { return WCATSWPF.Const.FuncPrivilegeConst.IsEnabled(WCATSWPF.Const.FuncPrivilegeConst.FUNC_AUTOPORTFOLIOTRADE); }
        }

        /// <summary>
        /// Enable check for the DBF, CSV and DBF Plus titles in the click command.
        /// </summary>
        private bool IsScanTradeEnable
        {
            get { return WCATSWPF.Const.FuncPrivilegeConst.IsEnabled(WCATSWPF.Const.FuncPrivilegeConst.FUNC_SCAN_ORDER); }
        }

        /// <summary>
        /// Visibility check for the DBF and CSV tree leaves and for the scan-title branch of the
        /// view filter.
        /// </summary>
        private bool IsScanTradeVisible
        {
            get { return WCATSWPF.Const.FuncPrivilegeConst.IsVisible(WCATSWPF.Const.FuncPrivilegeConst.FUNC_SCAN_ORDER); }
        }

        /// <summary>
        /// Enable check for the universal strategy title in the click command.
        /// </summary>
        private bool IsUniversalEnable
        {
            get { return WCATSWPF.Const.FuncPrivilegeConst.IsEnabled(WCATSWPF.Const.FuncPrivilegeConst.FUNC_UNIVERSAL); }
        }

        /// <summary>
        /// Visibility for the universal strategy, used by both the tree and the view filter.
        /// </summary>
        private bool IsUniversalVisible
        {
            get { return WCATSWPF.Const.FuncPrivilegeConst.IsVisible(WCATSWPF.Const.FuncPrivilegeConst.FUNC_UNIVERSAL); }
        }

        /// <summary>
        /// This one is public. Its value and the matching enable value are passed into
        /// UniversalStrategyViewModel when that tab's Generator runs, so they are read when the
        /// content is created, not when the page is built.
        /// </summary>
        public bool IsUniversalAutoScanVisible
        {
            get { return WCATSWPF.Const.FuncPrivilegeConst.IsVisible(WCATSWPF.Const.FuncPrivilegeConst.FUNC_UNIVERSALAUTOSCAN); }
        }
        /// <summary>
        /// Evaluated inside the universal tab's Generator lambda, at the time the content is
        /// generated.
        /// </summary>
        private bool IsUniversalAutoScanEnable
        {
            get { return WCATSWPF.Const.FuncPrivilegeConst.IsEnabled(WCATSWPF.Const.FuncPrivilegeConst.FUNC_UNIVERSALAUTOSCAN); }
        }

        /// <summary>
        /// Enable check for the position-reduce title in the click command.
        /// </summary>
        private bool IsPositionReduceEnable
        {
            get { return WCATSWPF.Const.FuncPrivilegeConst.IsEnabled(WCATSWPF.Const.FuncPrivilegeConst.FUNC_POSITIONREDUCE); }
        }

        /// <summary>
        /// Visibility check for the position-reduce title, used only by the view filter.
        /// </summary>
        private bool IsPositionReduceVisible
        {
            get { return WCATSWPF.Const.FuncPrivilegeConst.IsVisible(WCATSWPF.Const.FuncPrivilegeConst.FUNC_POSITIONREDUCE); }
        }

        /// <summary>
        /// Enable check for the open and close titles in the click command.
        /// </summary>
        private bool IsStrategyOpenCloseEnabled
        {
            get { return WCATSWPF.Const.FuncPrivilegeConst.IsEnabled(WCATSWPF.Const.FuncPrivilegeConst.FUNC_StrategyOpenClose); }
        }

        /// <summary>
        /// Visibility check shared by the open/close tree leaves and the view filter.
        /// </summary>
        private bool IsStrategyOpenCloseVisible
        {
            get { return WCATSWPF.Const.FuncPrivilegeConst.IsVisible(WCATSWPF.Const.FuncPrivilegeConst.FUNC_StrategyOpenClose); }
        }
        private bool IsStrategyConditionTradeEnabled
        {
            get { return WCATSWPF.Const.FuncPrivilegeConst.IsEnabled(WCATSWPF.Const.FuncPrivilegeConst.FUNC_StrategyConditionTrade); }
        }

        private bool IsStrategyConditionTradeVisible
        {
            get { return WCATSWPF.Const.FuncPrivilegeConst.IsVisible(WCATSWPF.Const.FuncPrivilegeConst.FUNC_StrategyConditionTrade); }
        }
        /// <summary>
        /// Hard-coded to true, so the ETF self-entrust branch in the click command always raises
        /// StrategyClicked.
        /// </summary>
        private bool IsETFSelfEntrustEnable
        {
            get { return true; }
        }

        /// <summary>
        /// Hard-coded to false, so ConfigureView hides any tab carrying the ETF self-entrust title.
        /// </summary>
        private bool IsETFSelfEntrustVisible
        {
            get { return false; }
        }

        /// <summary>
        /// Enable value for the DBF unique-id scan function. The click command's DBF branch uses
        /// IsScanTradeEnable instead of this property.
        /// </summary>
        private bool IsDBFUniqueIdScanTradeEnable
        {
            get { return WCATSWPF.Const.FuncPrivilegeConst.IsEnabled(WCATSWPF.Const.FuncPrivilegeConst.FUNC_DBFUNIQUEID_SCAN_ORDER); }


        }

        /// <summary>
        /// Visibility for the DBF Plus tree leaf. It comes from its own function privilege rather
        /// than the shared scan privilege.
        /// </summary>
        private bool IsDBFUniqueIdScanTradeVisible
        {
            get { return WCATSWPF.Const.FuncPrivilegeConst.IsVisible(WCATSWPF.Const.FuncPrivilegeConst.FUNC_DBFUNIQUEID_SCAN_ORDER); }
        }
        /// <summary>
        /// Installs a visibility filter on the default view of Tabs, mirroring the click command's
        /// header branches with visibility checks in place of enable checks. The filter is
        /// installed only once, and SwitchToTab searches the same view, so a hidden tab cannot be
        /// switched to through SwitchToTab.
        /// </summary>
        private void ConfigureView()
        {
            var view = CollectionViewSource.GetDefaultView(Tabs);
            // The null check keeps an existing filter in place. A filter already set on this view
            // is never replaced.
            if (view.Filter == null)
            {
                // WPF calls this predicate for each item whenever the view is refreshed. A
                // privilege change therefore takes effect only after the view re-evaluates its
                // items.
                view.Filter = o =>
                {
                    HeaderedContentViewModel tab = o as HeaderedContentViewModel;
                    if (tab != null)
                    {
                        var header = tab.Header as string;
                        // The DBF, CSV and DBF Plus titles are all shown under the shared
                        // scan-order privilege, as in the click command.
                        if (header == _DBFScanTradeTitle || header == _CSVScanTradeTitle || header == _DBFUniqueIdScanTradeTitle)
                        {
                            return IsScanTradeVisible;
                        }
                        else if (header == _PortfolioScanTradeTitle)
                        {
                            // The portfolio scan title is shown according to the
                            // auto-portfolio-trade function privilege.
                            return IsAutoPortfolioTradeVisible;
                        }
                        else if (header == _UniversalStrategyTitle)
                        {
                            // The universal strategy title follows the same FUNC_UNIVERSAL
                            // visibility used for its tree leaf.
                            return IsUniversalVisible;
                        }
                        else if (header == _PositionReduceTitle)
                        {
                            // The position-reduce title is shown only when FUNC_POSITIONREDUCE is
                            // visible.
                            return IsPositionReduceVisible;
                        }
                        else if (header == _StrategyOpenTitle || header == _StrategyCloseTitle)
                        {
                            // The open and close titles are shown or hidden together under one
                            // function privilege.
                            return IsStrategyOpenCloseVisible;
                        }
                        else if (header == _StrategyConditionTradeTitle)
                        {
                            // The conditional-trade title is always shown, matching its
                            // unconditional branch in the click command.
                            return true;
                        }
                        else if (header == _ETFSelfTradeTitle)
                        {
                            // With IsETFSelfEntrustVisible fixed to false, this title is always
                            // filtered out.
                            return IsETFSelfEntrustVisible;
                        }
                        else if (header == _ToPriceOrder || header == _ToVolumeOrder || header == _ToTargetProfit || header == _ToTargetLoss)
                        {
                            // The four price-family titles share the ToPriceOrder strategy
                            // privilege for visibility, as they do for enabling.
                            StrategyPrivileges priv = new StrategyPrivileges(StrategyType.ToPriceOrder);
                            return priv.IsVisible;
                        }
                        else if (header == _sellavik)
                        {
                            // The debug-only URL tab is always filtered out of the view. It is
                            // still present in Tabs itself.
                            return false;
                        }
                        else
                        {
                            // Untitled headers are mapped back to a StrategyType and shown
                            // according to that type's privilege, keeping the sell scan and sell
                            // auto-follow pairing.
                            StrategyType st = StrategyInstanceViewModel.GetStrategyType(header);
                            if (st == StrategyType.Sell_ScanOrder || st == StrategyType.Sell_AutoFollowOrder)
                            {
                                // Either sell privilege being visible shows both sell tabs,
                                // matching the enable rule in the click command.
                                return new StrategyPrivileges(StrategyType.Sell_ScanOrder).IsVisible ||
                                    new StrategyPrivileges(StrategyType.Sell_AutoFollowOrder).IsVisible;
                            }
                            else
                            {
                                // Every other mapped type is shown according to its own
                                // StrategyType privilege.
                                StrategyPrivileges priv = new StrategyPrivileges(st);
                                return priv.IsVisible;
                            }
                        }
                    }
                    // Items that are not HeaderedContentViewModel instances are always hidden.
                    return false;
                };
            }
        }

    }
}
