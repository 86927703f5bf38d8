/*
 * Builds and runs the strategy page: a two-level tree of strategy categories whose leaves open
 * strategy tabs in the frame inherited from FrameViewModelEx. The constructor fills seven keyed
 * dictionaries of tab view models, turns the leaves that privileges make visible into TreeNode
 * children under category nodes, exposes them through NodesView, and then reopens the strategies
 * named in WHelper.StrategyListString. Choosing a leaf goes through OnTreeViewSelectedItemChanged,
 * which checks the matching function or strategy privilege before appending the tab, or switches
 * the main window to a web page for one special header. The filter box is debounced by a
 * DispatcherTimer and narrows both tree levels by localized text or by spell code. The static maps
 * and privilege properties are public, so other code can resolve leaf keys to strategy types,
 * names, spell codes and visibility without an instance.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using DordeRo.Controls;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.DataModel;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Trade.ClientTrade;
using WCATSWPF.ViewModel.Trade.ClientTrade.DBFClientTrade;
using WCATSWPF.ViewModel.Trade.ClientTrade.CSVClientTrade;
using WCATSWPF.ViewModel.Trade.ClientTrade.DBFUniqueIdClientTrade;
using WCATSWPF.ViewModel.Trade;

namespace WCATSWPF.ViewModel.Strategy
{
    /// <summary>
    /// Hosts the opened strategies through members of its base frame: Tabs, AppendTab, TabClosed
    /// and the OnFirstLoad and OnLoad pair. Each leaf carries one
    /// StrategyTabHeaderedContentViewModel owned by a category dictionary. Choosing the same leaf
    /// again passes the same instance to AppendTab, so one view model serves every opening of that
    /// leaf for the life of this page.
    /// </summary>
    public class StrategyViewModel : FrameViewModelEx
    {

        /// <summary>
        /// Leaf keys. These strings are used in several places: as keys of the category
        /// dictionaries, as the Name of each leaf TreeNode, as keys of the static lookup maps, and
        /// as the entries matched from WHelper.StrategyListString. Changing a value here changes
        /// what saved strategy lists and callers of IsFuncVisible must pass.
        /// </summary>
        private const string AlgoOrder = "AlgoOrder";
        private const string MultiStrategyTradeCompose = "MultiStrategyTradeCompose";
        private const string DBFScanTrade = "DBFScanTrade";
        private const string CSVScanTrade = "CSVScanTrade";
        private const string TradeCompose = "TradeCompose";
        private const string BuyScanOrder = "BuyScanOrder";
        private const string SellScanOrder = "SellScanOrder";
        private const string BuyAutoFollowOrder = "BuyAutoFollowOrder";
        private const string FutureStockArbitrage = "FutureStockArbitrage";
        private const string GridTrade = "GridTrade";
        private const string UniversalStrategy = "UniversalStrategy";
        private const string ETFArbitrage = "ETFArbitrage";
        private const string StrategyOpen = "StrategyOpen";
        private const string StrategyClose = "StrategyClose";
        private const string FutureMarketMake = "FutureMarketMake";
        private const string ToPriceOrder = "ToPriceOrder";
        private const string ToVolumeOrder = "ToVolumeOrder";
        private const string ToTargetProfit = "ToTargetProfit";
        private const string ToTargetLoss = "ToTargetLoss";
        private const string GaltalioArbitrage = "GaltalioArbitrage";
        private const string TrackLimit = "TrackLimit";
        private const string GYQD = "GYQD";
        private const string ToTimeOrder = "ToTimeOrder";
        private const string RatioOfFuturesPoints = "RatioOfFuturesPoints";
        private const string RatioOfFuturesPointsGrid = "RatioOfFuturesPointsGrid";
        private const string ETFAndFuturesHedge = "ETFAndFuturesHedge";
        private const string ArbitragePortfolio = "ArbitragePortfolio";
        private const string BuyRiseLimit = "BuyRiseLimit";
        private const string BasketDerivativeStrategy = "BasketDerivativeStrategy";
        private const string GYT0 = "GYT0";
        private const string GYT0Plus = "GYT0Plus";
        private const string VolT0 = "VolT0";
        private const string GXPair3 = "GXPair3";
        private const string TTrade = "TTrade";

        /// <summary>
        /// Keys for the trade service category filled by InitTradeSvcNode. Each one also has an
        /// entry in StrategyKeyToTypeMap, which IsFuncVisible needs in order to resolve its
        /// privileges.
        /// </summary>
        private const string CreditAlgoClosePosition = "CreditAlgoClosePosition";
        private const string PledgeAlgoClosePosition = "PledgeAlgoClosePosition";
        private const string TradeSvc = "TradeSvc";
        private const string A5CreditAlgoClosePosition = "A5CreditAlgoClosePosition";
        private const string A5PledgeAlgoClosePosition = "A5PledgeAlgoClosePosition";
        private const string A5TradeSvc = "A5TradeSvc";

        /// <summary>
        /// PortfolioService has a StrategyType entry in StrategyKeyToTypeMap, but none of the Init
        /// methods creates a leaf for it. IsFuncVisible can resolve it, but it never appears in the
        /// tree built here.
        /// </summary>
        private const string PortfolioService = "PortfolioService";
        private const string Sellavik = "Sellavik";

        /// <summary>
        /// This group spans several categories. OptionHedge is an arbitrage leaf, PairTrading3 is a
        /// strategy leaf, and LHHJT0, TLT0 and TLT0_ZY are T0 leaves. DBFPlusScanTrade is a
        /// file-scan leaf that IsFuncVisible handles by key rather than through a StrategyType.
        /// </summary>
        private const string GYBB = "GYBB";
        private const string OptionHedge = "OptionHedge";
        private const string LHHJT0 = "LHHJT0";
        private const string TLT0 = "TLT0";
        private const string TLT0_ZY = "TLT0_ZY";
        private const string PairTrading3 = "PairTrading3";
        private const string DBFPlusScanTrade = "DBFPlusScanTrade";

        /// <summary>
        /// Mostly T0 category keys. The exceptions are VolT02 and Pairs3, which InitStrategyNode
        /// places in the strategy category, and GoldETFPremiumDiscount, which InitArbitrageNode
        /// places under arbitrage.
        /// </summary>
        private const string HXT0 = "HXT0";
        private const string YLT0 = "YLT0";
        private const string ZCETFT0 = "ZCETFT0";
        private const string ZCT0 = "ZCT0";
        private const string KFT0 = "KFT0";
        private const string QNDT0 = "QNDT0";
        private const string XTT0 = "XTT0";
        /// <summary>
        /// The field name and its string value differ. Leaf Name, the dictionary key and saved
        /// strategy lists all use the value. A StrategyListString entry must therefore contain the
        /// value, not the field name, to reopen this leaf.
        /// </summary>
        private const string VolT02 = "DKCL";
        private const string FTT0 = "FTT0";
        private const string HXSTableT0 = "HXSTableT0";
        private const string KFPlusT0 = "KFPlusT0";
        private const string GoldETFPremiumDiscount = "GoldETFPremiumDiscount";
        private const string Pairs3 = "Pairs3";
        private const string XHT0 = "XHT0";
        private const string JGT0 = "JGT0";
        private const string KFGYT0 = "KFGYT0";
        private const string KFGYPlusT0 = "KFGYPlusT0";
        private const string SYWT0 = "SYWT0";

        /// <summary>
        /// Resolves a leaf key to the StrategyType whose privileges decide its visibility in
        /// IsFuncVisible. Every key added in the Init methods must appear here unless an earlier
        /// IsFuncVisible branch handles it; otherwise IsFuncVisible throws while the constructor
        /// builds the tree. The collection initializer calls Add, so a duplicate key would throw
        /// when the type is first initialized.
        /// </summary>
        public static Dictionary<string, StrategyType> StrategyKeyToTypeMap = new Dictionary<string, StrategyType>()
        {
            {AlgoOrder, StrategyType.Alog},
            {BuyScanOrder, StrategyType.Buy_ScanOrder},
            {BuyRiseLimit, StrategyType.Buy_RiseLimit},
            {TrackLimit, StrategyType.Track_Limit},
            {BuyAutoFollowOrder, StrategyType.Buy_AutoFollowOrder},
            {TradeCompose, StrategyType.Trade_Compose},
            {MultiStrategyTradeCompose, StrategyType.MultiStrategyTrade_Compose},
            {FutureStockArbitrage, StrategyType.FutureStockArbitrage},
            {ETFArbitrage, StrategyType.ETFArbitrage},
            {GaltalioArbitrage, StrategyType.GaltalioArbitrage},
            {GridTrade, StrategyType.GridTrade},
            {FutureMarketMake, StrategyType.FutureMarketMake},
            {ToPriceOrder, StrategyType.ToPriceOrder},
            {ToVolumeOrder, StrategyType.ToVolumOrder},
            {RatioOfFuturesPoints, StrategyType.RatioOfFuturesPoints},
            {RatioOfFuturesPointsGrid, StrategyType.RatioOfFuturesPointsGrid},
            {ETFAndFuturesHedge, StrategyType.ETFAndFuturesHedge},
            {ArbitragePortfolio, StrategyType.ArbitragePortfolio},
            {BasketDerivativeStrategy, StrategyType.BasketDerivativeStrategy},
            {GYT0, StrategyType.GYT0},
            {VolT0, StrategyType.VolT0},
            {GXPair3, StrategyType.GXPair3},
            {TTrade, StrategyType.TTrade},

            {CreditAlgoClosePosition, StrategyType.CreditAlgoClosePosition},
            {PledgeAlgoClosePosition, StrategyType.PledgeAlgoClosePosition},
            {GYT0Plus, StrategyType.GYT0Plus},
            {TradeSvc, StrategyType.TradeSvc},
            {A5CreditAlgoClosePosition, StrategyType.A5CreditAlgoClosePosition},
            {A5PledgeAlgoClosePosition, StrategyType.A5PledgeAlgoClosePosition},
            {A5TradeSvc, StrategyType.A5TradeSvc},

            {GYBB, StrategyType.GYBB},
            {OptionHedge, StrategyType.OptionHedge},
            {LHHJT0, StrategyType.LHHJT0},
            {TLT0, StrategyType.TLT0},
            {PortfolioService, StrategyType.PortfolioService},
            {TLT0_ZY,StrategyType.TLT0_ZY},
            {PairTrading3,StrategyType.PairTrading3},
            {Pairs3,StrategyType.Pairs3},

            {HXT0, StrategyType.HXT0},
            {YLT0,StrategyType.YLT0},
            {ZCETFT0,StrategyType.ZCETFT0},
            {ZCT0,StrategyType.ZCT0},
            {KFT0,StrategyType.KFT0},
            {QNDT0,StrategyType.QNDT0},
            {XTT0,StrategyType.XTT0},
            {VolT02,StrategyType.VolT02},
            {FTT0,StrategyType.FTT0},
            {HXSTableT0,StrategyType.HXSTableT0},
            {KFPlusT0,StrategyType.KFPlusT0},
            {GoldETFPremiumDiscount,StrategyType.GoldETF},
            {XHT0,StrategyType.XHT0},
            {JGT0,StrategyType.JGT0},
            {KFGYT0,StrategyType.KFGYT0},
            {KFGYPlusT0,StrategyType.KFGYPlusT0},
            {SYWT0,StrategyType.SYWT0},
        };

        /// <summary>
        /// Lists the ten keys whose headers and spell codes come from _StrategyNameMapEx and
        /// _StrategySpellMapEx rather than from StrategyInstanceViewModel. The three collections
        /// currently hold exactly the same keys.
        /// </summary>
        public static List<string> StrategyNoAlgoId = new List<string>()
        {
            DBFScanTrade,
            CSVScanTrade,
            DBFPlusScanTrade,
            UniversalStrategy,
            StrategyOpen,
            StrategyClose,
            ToPriceOrder,
            ToVolumeOrder,
            ToTargetProfit,
            ToTargetLoss,
        };

        /// <summary>
        /// Default collection view over Nodes, taken once in the constructor right after
        /// FilterTreeNodes creates the collection. UpdateFilter sets its Filter to hide categories
        /// that have no matching leaf. If Nodes were later replaced by another instance, this view
        /// would still wrap the first collection.
        /// </summary>
        public ICollectionView NodesView { get; private set; }
        private ObservableCollection<TreeNode> _Nodes = null;
        /// <summary>
        /// Top-level category nodes. FilterTreeNodes fills this collection only while it is null,
        /// and the setter raises change notification only when a different instance is assigned.
        /// </summary>
        public ObservableCollection<TreeNode> Nodes
        {
            get { return _Nodes; }
            set
            {
                if (_Nodes != value)
                {
                    _Nodes = value;
                    OnPropertyChanged("Nodes");
                }
            }
        }
        /// <summary>
        /// One dictionary per tree category, keyed by leaf key. Each value is the tab view model
        /// that a leaf carries as NodeValue and that SelectStrategyTab hands to AppendTab. Adding
        /// the same key twice in one Init method throws ArgumentException from Dictionary.Add
        /// during construction.
        /// </summary>
        private Dictionary<string, StrategyTabHeaderedContentViewModel> algoNode = new Dictionary<string, StrategyTabHeaderedContentViewModel>();
        private Dictionary<string, StrategyTabHeaderedContentViewModel> fileScanOrderNode = new Dictionary<string, StrategyTabHeaderedContentViewModel>();
        private Dictionary<string, StrategyTabHeaderedContentViewModel> basketOrderNode = new Dictionary<string, StrategyTabHeaderedContentViewModel>();
        private Dictionary<string, StrategyTabHeaderedContentViewModel> arbitrageNode = new Dictionary<string, StrategyTabHeaderedContentViewModel>();
        private Dictionary<string, StrategyTabHeaderedContentViewModel> strategyNode = new Dictionary<string, StrategyTabHeaderedContentViewModel>();
        private Dictionary<string, StrategyTabHeaderedContentViewModel> T0TradeNode = new Dictionary<string, StrategyTabHeaderedContentViewModel>();
        private Dictionary<string, StrategyTabHeaderedContentViewModel> tradeSvcNode = new Dictionary<string, StrategyTabHeaderedContentViewModel>();
        /// <summary>
        /// Shows or hides the strategy tree panel. LoadTreeViewVisibility sets it from
        /// configuration at start-up, and TreeViewVisibilityCommand flips it and saves the new
        /// state.
        /// </summary>
        public bool IsShowTreeViewList
        {
            get
            {
                return _IsShowTreeViewList;
            }
            set
            {
                if (_IsShowTreeViewList != value)
                {
                    _IsShowTreeViewList = value;
                    OnPropertyChanged(nameof(IsShowTreeViewList));
                }
            }
        }

        /// <summary>
        /// Starts as true, so the tree is shown when the configuration holds no value for the
        /// setting.
        /// </summary>
        private bool _IsShowTreeViewList = true;

        public override int LayoutRegionCount
        {
            get { return 2; }
        }

        #region ICommand
        private ICommand _StrategyTreeNodeSelectedCommand;
        /// <summary>
        /// Bound command for leaf selection, created on first access and then cached. A null
        /// parameter is ignored. Any other parameter is cast to TreeNode, so a non-TreeNode
        /// argument raises InvalidCastException.
        /// </summary>
        public ICommand StrategyTreeNodeSelectedCommand
        {
            get
            {
                if (_StrategyTreeNodeSelectedCommand == null)
                {
                    _StrategyTreeNodeSelectedCommand = new Common.RelayCommand((param) =>
                    {
                        // A null parameter can arrive when the binding has no selected item, and
                        // it is ignored here rather than passed on.
                        if (param != null)
                            OnTreeViewSelectedItemChanged((TreeNode)param);
                    });
                }
                return _StrategyTreeNodeSelectedCommand;
            }
        }

        private ICommand _StrategySettingCommand = null;
        /// <summary>
        /// Opens the strategy settings dialog modally, centred over the application's main window,
        /// with a fixed size and no resize.
        /// </summary>
        public ICommand StrategySettingCommand
        {
            get
            {
                if (_StrategySettingCommand == null)
                {
                    _StrategySettingCommand = new Common.RelayCommand((param) =>
                    {
                        // The dialog view model receives the same Nodes instance the tree shows.
                        // Any change it makes to nodes is therefore made to the live tree.
                        StrategySettingViewModel svm = new StrategySettingViewModel(Nodes);
                        DefaultWindow wnd = new DefaultWindow()
                        {
                            Title = "Res_StrategySettings",
                            ShowInTaskbar = false,
                            ResizeMode = System.Windows.ResizeMode.NoResize,
                            WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner,
                            Owner = System.Windows.Application.Current.MainWindow,
                            Width = 610.0,
                            Height = 570.0,
                            Content = svm,
                        };

                        wnd.Loaded += (o, e) =>
                        {
                        };

                        // The view model asks to close through RequestClose. Closing the window
                        // here is what ends the ShowDialog call below.
                        svm.RequestClose += (o, e) =>
                        {
                            wnd.Close();
                        };

                        // ShowDialog blocks until the window closes, so the command body returns
                        // only after the settings dialog is dismissed.
                        wnd.ShowDialog();
                    }, (param) => { return true; });
                }
                return _StrategySettingCommand;
            }
        }

        #endregion



        #region StrategyFilter

        /// <summary>
        /// Text typed in the filter box. Each change stamps _LatestStrategyFilterTime and enables
        /// the debounce timer instead of filtering at once. The tree is refiltered only after
        /// typing pauses, or right away when the text becomes empty.
        /// </summary>
        public string StrategyFilter
        {
            get { return _StrategyFilter; }
            set
            {
                if (_StrategyFilter != value)
                {
                    _StrategyFilter = value;
                    OnPropertyChanged(nameof(StrategyFilter));

                    // The tick handler in OperateStrategyFilterTimer measures the quiet period
                    // from this timestamp. It must therefore be refreshed before the timer is
                    // enabled.
                    _LatestStrategyFilterTime = DateTime.Now;
                    OperateStrategyFilterTimer(true);
                }
            }
        }

        private string _StrategyFilter = null;

        /// <summary>
        /// Time of the last filter text change. It stays at MinValue until the user first types.
        /// </summary>
        private DateTime _LatestStrategyFilterTime = DateTime.MinValue;
        /// <summary>
        /// Guards creation and toggling of _StrategyFilterTimer in OperateStrategyFilterTimer.
        /// </summary>
        private object _TimerLock = new Object();
        /// <summary>
        /// Created on the first filter change and reused afterwards; from then on only its
        /// IsEnabled flag changes.
        /// </summary>
        private DispatcherTimer _StrategyFilterTimer;

        #endregion



        /// <summary>
        /// The order of calls matters. The seven Init calls must run before FilterTreeNodes, which
        /// reads their dictionaries to build leaves. NodesView can only be taken once
        /// FilterTreeNodes has created Nodes, and OpenDefaultStg searches Nodes, so it follows
        /// both.
        /// </summary>
        public StrategyViewModel()
        {
            InitAlgoNode();
            InitFileScanOrderNode();
            InitBasketOrderNode();
            InitArbitrageNode();
            InitStrategyNode();
            InitT0TradeNode();
            InitTradeSvcNode();

            FilterTreeNodes();
            // GetDefaultView returns the shared default view of this collection, the same one that
            // UpdateFilter later filters.
            this.NodesView = CollectionViewSource.GetDefaultView(Nodes);

            // Default strategies open after the constructor returns, because OpenDefaultStg defers
            // each selection.
            OpenDefaultStg();

            // The handler deselects the tree leaf once the last tab has closed.
            this.TabClosed += StrategyViewModel_TabClosed;

            LoadTreeViewVisibility();
        }

        /// <summary>
        /// Reads the saved visibility setting. A blank or missing value keeps the default of true,
        /// the value 0 hides the tree, and any other non-blank value shows it.
        /// TreeViewVisibilityCommand writes 1 or 0 to the same key.
        /// </summary>
        private void LoadTreeViewVisibility()
        {
            if (!string.IsNullOrWhiteSpace(WHelper.GetConfigByKey(SettingConst.GUI_Stratety_TreeViewList_Visibility, "")))
            {
                this.IsShowTreeViewList = !(WHelper.GetConfigByKey(SettingConst.GUI_Stratety_TreeViewList_Visibility, "") == "0");
            }
        }

        /// <summary>
        /// Runs on every tab close but acts only when no tabs remain. The closed tab's header is
        /// matched against leaf Text, which holds the same header string the leaf was built with,
        /// and that leaf is deselected. A sender that is not a TabHeaderedContentViewModel is
        /// ignored.
        /// </summary>
        private void StrategyViewModel_TabClosed(object sender, EventArgs e)
        {
            if (Tabs.Count() == 0 && Nodes != null)
            {
                TabHeaderedContentViewModel tab = sender as TabHeaderedContentViewModel;
                if (tab == null) { return; }
                // Searches only the leaves under each category. The first leaf whose Text equals
                // the header is the one deselected.
                var matchTab = Nodes.SelectMany(item => item.ChildNodes).FirstOrDefault(childItem => childItem.Text == tab.Header.ToString());
                if (matchTab != null)
                {
                    matchTab.IsSelected = false;
                }
            }
        }

        /// <summary>
        /// Reopens the strategies listed in WHelper.StrategyListString, a comma-separated list of
        /// leaf keys. For example, the value GridTrade,VolT0 splits into two names, and both leaves
        /// are selected if they are in the tree. Entries are compared with leaf Name exactly, with
        /// no trimming, so a space after a comma prevents a match. Names without a visible leaf are
        /// skipped silently.
        /// </summary>
        private void OpenDefaultStg()
        {
            List<string> stgList = new List<string>();
            // A blank or missing list leaves stgList empty, so nothing is opened.
            if (!string.IsNullOrWhiteSpace(WHelper.StrategyListString))
            {
                stgList = WHelper.StrategyListString.Split(',').ToList();
            }

            foreach (string stgName in stgList)
            {
                // Collects leaves from every category. A category whose ChildNodes is null
                // contributes nothing instead of throwing.
                var tabs = Nodes.SelectMany(node => node.ChildNodes ?? Enumerable.Empty<TreeNode>())
                        .Where(tab => tab != null && tab.Name == stgName)
                        .ToList();

                foreach (TreeNode tab in tabs)
                {
                    // Each selection is delayed 50 ms through Task.Delay and then sent to the UI
                    // dispatcher. The continuation runs off the UI thread, while the tree node and
                    // the tab collection must be changed on the UI thread.
                    Task.Delay(50).ContinueWith(_ =>
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            tab.IsSelected = true;
                            // Opens the tab through SelectStrategyTab directly rather than through
                            // OnTreeViewSelectedItemChanged. The only leaves reachable here are
                            // those that passed IsFuncVisible when the tree was built.
                            SelectStrategyTab((HeaderedContentViewModel)tab.NodeValue);
                        }));
                    });
                }
            }
        }

        /// <summary>
        /// Opens the first leaf whose SimpleSpell equals the given code exactly, with a
        /// case-sensitive comparison. It uses the same 50 ms delay and dispatcher hop as
        /// OpenDefaultStg. Category nodes are not searched, so a category code, an unknown code or
        /// null opens nothing.
        /// </summary>
        public void OpenStrategyBySpell(string strategySpell)
        {
            var matchTab = Nodes.SelectMany(node => node.ChildNodes ?? Enumerable.Empty<TreeNode>()).FirstOrDefault(tab => tab != null && tab.SimpleSpell == strategySpell);
            if (matchTab != null)
            {
                Task.Delay(50).ContinueWith(_ =>
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        matchTab.IsSelected = true;
                        SelectStrategyTab((HeaderedContentViewModel)matchTab.NodeValue);
                    }));
                });
            }
        }

        private TreeView treeView = null;
        private WatermarkTextBox strategyNameFilterInput = null;
        /// <summary>
        /// Runs on first load with the view's root Grid as the parameter. It finds the tree and the
        /// filter box by their element names and hooks their events. An element that is not found
        /// is left unhooked.
        /// </summary>
        protected override void OnFirstLoad(object param)
        {
            Grid grid = param as Grid;
            // The view must name its tree _treeView for selection tracking and for focus from the
            // filter box to work.
            treeView = Common.WPFHelper.FindElement<TreeView>(grid, "_treeView");
            if (treeView != null)
            {
                treeView.SelectedItemChanged += TreeView_SelectedItemChanged;
            }

            // The view must name its filter box _strategyFilterInput for the Down-arrow shortcut
            // to be hooked.
            strategyNameFilterInput = Common.WPFHelper.FindElement<WatermarkTextBox>(grid, "_strategyFilterInput");
            if (strategyNameFilterInput != null)
            {
                strategyNameFilterInput.PreviewKeyDown += StrategyNameFilterInput_KeyDown;
            }
            base.OnLoad(param);
        }

        /// <summary>
        /// Down arrow in the filter box moves keyboard focus to the tree. Handling it in
        /// PreviewKeyDown and marking it handled stops the text box from also acting on the key.
        /// The key does nothing if the tree was not found.
        /// </summary>
        private void StrategyNameFilterInput_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Down && treeView != null)
            {
                treeView.Focus();
                e.Handled = true;
            }
        }

        /// <summary>
        /// Last TreeNode selected in the tree. A selection that is not a TreeNode leaves the
        /// previous value in place.
        /// </summary>
        private TreeNode SelectedTreeViewItem = null;
        private void TreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // Clearing the selection, or selecting a non-TreeNode item, returns early without
            // touching the cached node.
            if ((treeView is null) || (treeView.SelectedItem is null) || !(treeView.SelectedItem is TreeNode))
            {
                return;
            }
            SelectedTreeViewItem = (TreeNode)treeView.SelectedItem;
        }

        private string _StrategyTabTitle
        {
            get { return "Res_Strategy"; }
        }
        /// <summary>
        /// The frame header is the resource key held by _StrategyTabTitle.
        /// </summary>
        public override string GetHeaderName()
        {
            return this._StrategyTabTitle;
        }

        /// <summary>
        /// Appends the tab to the frame and subscribes to its PropertyChanged. Removing the handler
        /// first keeps exactly one subscription when the same tab view model is selected again,
        /// because removing a handler that is not attached does nothing. A null argument is
        /// ignored.
        /// </summary>
        public void SelectStrategyTab(HeaderedContentViewModel headeredContent)
        {
            if (headeredContent != null)
            {
                headeredContent.PropertyChanged -= Tab_PropertyChanged;
                headeredContent.PropertyChanged += Tab_PropertyChanged;
                AppendTab(headeredContent);
            }
        }

        /// <summary>
        /// Reacts only to IsSelected changes. When a tab loses selection, its content's layout is
        /// hidden with LayoutInvisible. When it gains selection, the tree leaf whose Text equals
        /// the tab header is selected so the tree follows the tabs, and then the layout is
        /// restored. Tabs whose content is not a BaseViewModel are left alone.
        /// </summary>
        private void Tab_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsSelected")
            {
                var tab = sender as TabHeaderedContentViewModel;
                // A tab without content has no layout to hide or restore.
                if (tab == null || tab.Content == null) { return; }
                if (tab.Content is BaseViewModel)
                {
                    var bvm = tab.Content as BaseViewModel;
                    if (bvm != null)
                    {
                        if (!tab.IsSelected)
                        {
                            bvm.LayoutInvisible();
                        }
                        else
                        {
                            if (Nodes != null)
                            {
                                // Matching uses header text. If two leaves shared a header, the
                                // first one found would always be selected.
                                var matchTab = Nodes.SelectMany(item => item.ChildNodes).FirstOrDefault(childItem => childItem.Text == tab.Header.ToString());
                                if (matchTab != null)
                                {
                                    matchTab.IsSelected = true;
                                }
                            }

                            bvm.RecoverLayoutVisible();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Decides whether a chosen leaf may open. Leaves are told apart by their header resource
        /// key. Function leaves such as file scan, universal and open/close check a
        /// FuncPrivilegeConst enable flag and do nothing when it is off. Leaves checked through
        /// StrategyPrivileges show a not-authorized message instead. One header switches the main
        /// window to a web page rather than opening a tab.
        /// </summary>
        void OnTreeViewSelectedItemChanged(TreeNode selectedTreeNode)
        {
            if (selectedTreeNode == null) { return; }
            HeaderedContentViewModel hcm = selectedTreeNode.NodeValue as HeaderedContentViewModel;
            if (hcm != null)
            {
                // Headers of leaves built here are resource-key strings, so the comparisons below
                // test against the same getters used to create those leaves.
                string Tag = hcm.Header as string;
                // Both scan-file leaves share the FUNC_SCAN_ORDER enable flag, and no message is
                // shown when it is off.
                if ((Tag == _DBFScanTradeTitle) || (Tag == _CSVScanTradeTitle))
                {
                    if (IsScanTradeEnable)
                    {
                        SelectStrategyTab(hcm);
                    }
                }
                else if (Tag == (_DBFUniqueIdScanTradeTitle))
                {
                    if (IsDBFUniqueIdScanTradeEnable)
                    {
                        SelectStrategyTab(hcm);
                    }
                }
                else if (Tag == (_PortfolioScanTradeTitle))
                {
                    if (IsAutoPortfolioTradeEnable)
                    {
                        SelectStrategyTab(hcm);
                    }
                }
                else if (Tag == (_UniversalStrategyTitle))
                {
                    if (IsUniversalEnable)
                    {
                        SelectStrategyTab(hcm);
                    }
                }
                else if (Tag == (_PositionReduceTitle))
                {
                    if (IsPositionReduceEnable)
                    {
                        SelectStrategyTab(hcm);
                    }
                }
                else if ((Tag == _StrategyOpenTitle) || (Tag == _StrategyCloseTitle))
                {
                    if (IsStrategyOpenCloseEnabled)
                    {
                        SelectStrategyTab(hcm);
                    }
                }
                else if (Tag == (_StrategyConditionTradeTitle))
                {
                    SelectStrategyTab(hcm);
                }
                else if (Tag == (_ETFSelfTradeTitle))
                {
                    if (IsETFSelfEntrustEnable)
                    {
                        SelectStrategyTab(hcm);
                    }
                }
                else if (Tag == _ToPriceOrder || Tag == _ToVolumeOrder || Tag == _ToTargetProfit || Tag == _ToTargetLoss)
                {
                    // The four order leaves share the ToPriceOrder privilege. This is the same
                    // rule IsFuncVisible uses for their visibility.
                    StrategyPrivileges sp = new StrategyPrivileges(StrategyType.ToPriceOrder);
                    if (sp.IsEnable)
                    {
                        SelectStrategyTab(hcm);
                    }
                    else
                    {
                        // The third argument is passed through to the message box helper along
                        // with the translated text and title.
                        MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_TheFunctionIsNotAuthorizedPleaseContactTheBusinessPersonnelTo"), ResourcesHelper.GetResource("Res_Remind"), true);
                    }
                }
                else if (Tag == _sellavik)
                {
                    // Builds the login payload for the web page from three parts: the CATS
                    // account, a terminal description and a list of fund accounts. Only accounts
                    // that are marked valid and are stock or credit accounts are included.
                    string catsAccount = CATSAccountInfoAdapter.GetCATSAccountInfo().CatsAccount;
                    List<ModelAccount> fundAccounts = CATSAccountInfoAdapter.GetAccountListCopy()
                        .Where(x => x.IsAccountValide && (CATSBizBase.IsStockAcct(x.AcctType) || CATSBizBase.IsCreditAcct(x.AcctType)))
                        .ToList();

                    // The terminal description gathers the internet IP and port, the local IP and
                    // MAC, the disk serial, the computer name and the CPU serial.
                    var internetIPAndPortItemTuple = WHelper.GetInternetIPAndPort();
                    var internetIP = internetIPAndPortItemTuple.Item1;
                    var internetPort = internetIPAndPortItemTuple.Item2;
                    // The separator argument is passed to GetLocalIPAndMac, which returns the
                    // local IP and MAC strings as a tuple.
                    var localIPAndMacTuple = WHelper.GetLocalIPAndMac("|");
                    var localIP = localIPAndMacTuple.Item1;
                    var mac = localIPAndMacTuple.Item2;
                    var hardDiskSerialNumber = WHelper.GetHDSerialNum();
                    var computerName = WHelper.GetPCName();
                    var cpuId = WHelper.GetCPUSerialNo();
                    // Fields are joined as key=value pairs separated by semicolons. PI and VOL are
                    // always sent as NA.
                    var terminalData = $"IIP={internetIP};IPORT={internetPort};LIP={localIP};MAC={mac};HD={hardDiskSerialNumber};PCN={computerName};CPU={cpuId};PI=NA;VOL=NA";

                    // Builds a JSON array of quoted account numbers by hand. For accounts 111 and
                    // 222 this gives ["111","222"], and an empty account list gives [].
                    var fundAccountForSerialize = "[" + string.Join(",", fundAccounts.Select(x => "\"" + x.Account + "\"")) + "]";
                    // Doubled braces in the interpolated string produce literal braces, giving one
                    // JSON object with catsAccount, terminalData and fundAccounts. The account
                    // array is inserted without surrounding quotes so it stays an array.
                    var loginInfo = $"{{\"catsAccount\":\"{catsAccount}\",\"terminalData\":\"{terminalData}\",\"fundAccounts\":{fundAccountForSerialize}}}";

                    var iv = "DES_IV_PLACEHOLDER";
                    var key = "DES_KEY_PLACEHOLDER";
                    // The payload is DES-encrypted with the IV and key strings declared above, so
                    // the receiving page needs the same pair to read it. URL encoding follows
                    // encryption so that the encrypted text can travel as a query-string value.
                    loginInfo = WHelper.DESEncrypt(loginInfo, iv, key);
                    loginInfo = System.Web.HttpUtility.UrlEncode(loginInfo);
                    var url = "http://trade-portal.example:8090/es/home?loginInfo=" + loginInfo;
                    // The page opens inside the main window, and the leaf header is passed along
                    // with the address.
                    MainWindowViewModel.Singleton.SwitchToUrl(url, Tag);
                }
                else
                {
                    // Any other header is resolved to a StrategyType by
                    // StrategyInstanceViewModel.GetStrategyType, and that type's privilege
                    // decides.
                    StrategyType type = StrategyInstanceViewModel.GetStrategyType(Tag);
                    // Sell scan and sell auto-follow open if either of their two privileges is
                    // enabled. IsFuncVisible applies the same either-or rule to their visibility.
                    if (type == StrategyType.Sell_ScanOrder || type == StrategyType.Sell_AutoFollowOrder)
                    {
                        if (new StrategyPrivileges(StrategyType.Sell_ScanOrder).IsEnable || new StrategyPrivileges(StrategyType.Sell_AutoFollowOrder).IsEnable)
                        {
                            SelectStrategyTab(hcm);
                        }
                        else
                        {
                            MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_TheFunctionIsNotAuthorizedPleaseContactTheBusinessPersonnelTo"), ResourcesHelper.GetResource("Res_Remind"), true);
                        }
                    }
                    else
                    {
                        // Each remaining StrategyType is checked on its own privilege, which is
                        // built fresh on every selection.
                        StrategyPrivileges sp = new StrategyPrivileges(type);
                        if (sp.IsEnable)
                        {
                            SelectStrategyTab(hcm);
                        }
                        else
                        {
                            MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_TheFunctionIsNotAuthorizedPleaseContactTheBusinessPersonnelTo"), ResourcesHelper.GetResource("Res_Remind"), true);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Toggles the tree panel and saves the new state as 1 or 0 under the key
        /// LoadTreeViewVisibility reads at start-up. The saved value therefore survives a restart.
        /// </summary>
        private ICommand _TreeViewVisibilityCommand = null;
        public ICommand TreeViewVisibilityCommand
        {
            get
            {
                if (_TreeViewVisibilityCommand == null)
                {
                    _TreeViewVisibilityCommand = new Common.RelayCommand((param) =>
                    {
                        this.IsShowTreeViewList = !this.IsShowTreeViewList;
                        WHelper.ModifyConfiguration(WCATSWPF.Const.SettingConst.GUI_Stratety_TreeViewList_Visibility, this.IsShowTreeViewList ? "1" : "0", "");
                    });
                }
                return _TreeViewVisibilityCommand;
            }
        }


        /// <summary>
        /// These getters return resource keys. They serve both as leaf headers and as the strings
        /// OnTreeViewSelectedItemChanged compares against, so one getter keeps the two sides
        /// identical.
        /// </summary>
        static string _DBFScanTradeTitle { get { return "Res_ScanDBFFile"; } }
        static string _CSVScanTradeTitle { get { return "Res_ScanCSVFile"; } }
        /// <summary>
        /// Header that OnTreeViewSelectedItemChanged compares against to choose the web-page
        /// branch. Unlike the titles around it, this is a field rather than a getter.
        /// </summary>
        static string _sellavik = "XTrade";

        /// <summary>
        /// Header resource keys for the ten leaves that have no StrategyType name, read through
        /// GetStrategyNameEx. The initializer calls the static title getters, which return
        /// constants, so field declaration order does not affect these values.
        /// </summary>
        private static readonly Dictionary<string, string> _StrategyNameMapEx =
            new Dictionary<string, string>
            {
                { DBFScanTrade, _DBFScanTradeTitle},
                { CSVScanTrade, _CSVScanTradeTitle},
                { DBFPlusScanTrade, _DBFUniqueIdScanTradeTitle},
                { UniversalStrategy, _UniversalStrategyTitle},
                { StrategyOpen, _StrategyOpenTitle},
                { StrategyClose, _StrategyCloseTitle},
                { ToPriceOrder, _ToPriceOrder},
                { ToVolumeOrder, _ToVolumeOrder},
                { ToTargetProfit, _ToTargetProfit},
                { ToTargetLoss, _ToTargetLoss},
            };

        /// <summary>
        /// Spell codes for the same ten keys, read through GetStrategySpellEx. Each value repeats
        /// the SimpleSpell literal given to that key's leaf in the Init methods. Changing one
        /// without the other makes the lookup disagree with the tree and with OpenStrategyBySpell.
        /// </summary>
        private static readonly Dictionary<string, string> _StrategySpellMapEx =
            new Dictionary<string, string>
            {
                { DBFScanTrade, "DBFWJSD"},
                { CSVScanTrade, "CSVWJSD"},
                { DBFPlusScanTrade, "XBDBFWJSD"},
                { UniversalStrategy, "TYCL"},
                { StrategyOpen, "CLJC"},
                { StrategyClose, "CLQC"},
                { ToPriceOrder, "DJXD"},
                { ToVolumeOrder, "DLXD"},
                { ToTargetProfit, "ZY"},
                { ToTargetLoss, "ZS"},
            };



        #region StrategyTreeNodes
        /// <summary>
        /// Resource keys used as headers for leaves that have no StrategyType, and as the
        /// comparison strings in OnTreeViewSelectedItemChanged.
        /// </summary>
        static string _PortfolioScanTradeTitle { get { return "Res_CombinationFileScanning"; } }
        static string _UniversalStrategyTitle { get { return "Res_GeneralStrategy"; } }
        static string _PositionReduceTitle { get { return "Res_IntelligentReduction"; } }
        static string _StrategyOpenTitle { get { return "Res_StrategicWarehouseBuilding"; } }
        static string _StrategyCloseTitle { get { return "Res_StrategicClearance"; } }
        static string _StrategyConditionTradeTitle { get { return "Res_StrategicConditionalTrading"; } }
        static string _ETFSelfTradeTitle { get { return "Res_SelfServiceCommissionOfETF"; } }
        static string _ToTimeOrder { get { return "Res_TimeToPlaceOrder"; } }
        static string _ToPriceOrder { get { return "Res_OrderAtThePrice"; } }
        static string _ToVolumeOrder { get { return "Res_PlaceOrderWhenTriggerCertainVolume"; } }
        static string _ToTargetProfit { get { return "Res_TakeProfit"; } }
        static string _ToTargetLoss { get { return "Res_StopLoss"; } }
        static string _DBFUniqueIdScanTradeTitle { get { return "Res_ScanDBFFilePlus"; } }

        /// <summary>
        /// Builds the two-level tree. For each category, in a fixed order, it collects the visible
        /// leaves and adds a MiddleNode only if at least one leaf passed IsFuncVisible. A user with
        /// no rights in a category sees no empty folder for it. Once Nodes exists, calling this
        /// again does nothing.
        /// </summary>
        void FilterTreeNodes()
        {
            if (Nodes == null)
            {
                Nodes = new ObservableCollection<TreeNode>();

                // Category Text is a resource key and SimpleSpell a category code. The filter
                // looks only at leaves, and OpenStrategyBySpell searches only leaves, so neither
                // value is matched by them.
                ObservableCollection<TreeNode> algoNodes = GetLeafNodesByKeyValues(algoNode);
                if (algoNodes.Count > 0)
                {
                    this.Nodes.Add(new TreeNode()
                    {
                        Name = "Algo",
                        NodeType = TreeNodeType.MiddleNode,
                        Text = "Res_AlgorithmicTrading",
                        ChildNodes = algoNodes,
                        SimpleSpell = "SFJY",
                    });
                }

                // The file-scan category appears only if IsScanTradeVisible or
                // IsDBFUniqueIdScanTradeVisible lets at least one scan leaf through.
                ObservableCollection<TreeNode> fileScanOrderNodes = GetLeafNodesByKeyValues(fileScanOrderNode);
                if (fileScanOrderNodes.Count > 0)
                {
                    this.Nodes.Add(new TreeNode()
                    {
                        Name = "fileScan",
                        NodeType = TreeNodeType.MiddleNode,
                        Text = "Res_DocumentScanning",
                        ChildNodes = fileScanOrderNodes,
                        SimpleSpell = "WJSD",
                    });
                }

                ObservableCollection<TreeNode> basketOrderNodes = GetLeafNodesByKeyValues(basketOrderNode);
                if (basketOrderNodes.Count > 0)
                {
                    this.Nodes.Add(new TreeNode()
                    {
                        Name = "basketOrder",
                        NodeType = TreeNodeType.MiddleNode,
                        Text = "Res_BasketTrading",
                        ChildNodes = basketOrderNodes,
                        SimpleSpell = "LZJY",
                    });
                }

                ObservableCollection<TreeNode> arbitrageNodes = GetLeafNodesByKeyValues(arbitrageNode);
                if (arbitrageNodes.Count > 0)
                {
                    this.Nodes.Add(new TreeNode()
                    {
                        Name = "arbitrage",
                        NodeType = TreeNodeType.MiddleNode,
                        Text = "Res_CarryTrade",
                        ChildNodes = arbitrageNodes,
                        SimpleSpell = "TLJY"
                    });
                }

                // The strategy category includes leaves decided by function flags as well as
                // leaves decided by StrategyType privileges.
                ObservableCollection<TreeNode> strategyNodes = GetLeafNodesByKeyValues(strategyNode);
                if (strategyNodes.Count > 0)
                {
                    this.Nodes.Add(new TreeNode()
                    {
                        Name = "strategy",
                        NodeType = TreeNodeType.MiddleNode,
                        Text = "Res_StrategicTrading",
                        ChildNodes = strategyNodes,
                        SimpleSpell = "CLJY",
                    });
                }

                ObservableCollection<TreeNode> T0TradeNodes = GetLeafNodesByKeyValues(T0TradeNode);
                if (T0TradeNodes.Count > 0)
                {
                    this.Nodes.Add(new TreeNode()
                    {
                        Name = "T0Trade",
                        NodeType = TreeNodeType.MiddleNode,
                        Text = "Res_T0Transaction",
                        ChildNodes = T0TradeNodes,
                        SimpleSpell = "RNJY"
                    });
                }

                // The trade service category comes last in the tree because it is added last.
                ObservableCollection<TreeNode> tradeSvcNodes = GetLeafNodesByKeyValues(tradeSvcNode);
                if (tradeSvcNodes.Count > 0)
                {
                    this.Nodes.Add(new TreeNode()
                    {
                        Name = "tradeSvc",
                        NodeType = TreeNodeType.MiddleNode,
                        Text = "Res_TransactionService",
                        ChildNodes = tradeSvcNodes,
                        SimpleSpell = "JYFW"
                    });
                }
            }
        }

        /// <summary>
        /// Fills the algorithmic category. Each entry's Generator holds a lambda that creates the
        /// content view model. The Alog entry uses StrategyCategoryViewModelEx, while the other
        /// StrategyType leaves in this class use StrategyCategoryViewModel.
        /// </summary>
        void InitAlgoNode()
        {
            algoNode.Add(AlgoOrder, new StrategyTabHeaderedContentViewModel()
            {
                Header = StrategyInstanceViewModel.GetStrategyName(StrategyType.Alog),
                IconSource = "/WCATSWPF;component/Image/strategyalgo.png",
                AccentIconSource = "/WCATSWPF;component/Image/strategyalgoaccent.png",
                ThumbnailSource = "/WCATSWPF;component/Image/strategy_frame.png",
                SimpleSpell = StrategyInstanceViewModel.GetStrategySimpleSpell(StrategyType.Alog),
                Generator = new ContentGenerator(() => { return StrategyCategoryViewModelEx.CreateInstance(StrategyType.Alog); })
            });
            
            // Universal strategy leaf. Its header and spell code are the same literals stored in
            // the Ex maps. The privilege flags passed to its view model are read when the lambda
            // runs, not when the node is built.
            algoNode.Add(UniversalStrategy, new StrategyTabHeaderedContentViewModel()
            {
                Header = _UniversalStrategyTitle,
                IconSource = "/WCATSWPF;component/Image/universal.png",
                AccentIconSource = "/WCATSWPF;component/Image/universalaccent.png",
                ThumbnailSource = "/WCATSWPF;component/Image/positionreduce_thumbnail.png",
                SimpleSpell = "TYCL",
                Generator = new ContentGenerator(() => { return new ViewModel.Strategy.UniversalStrategyAPI.UniversalStrategyViewModel(ViewModel.Strategy.UniversalStrategyAPI.UniversalUtils._CommonUniversalChannel, IsUniversalAutoScanVisible, IsUniversalAutoScanEnable); })
            });
        }

        /// <summary>
        /// File-scan leaves. Each content view model gets as DisplayName the same resource key the
        /// leaf uses as its header. Visibility and enabling come from FuncPrivilegeConst flags, not
        /// from a StrategyType.
        /// </summary>
        void InitFileScanOrderNode()
        {
            fileScanOrderNode.Add(DBFScanTrade, new StrategyTabHeaderedContentViewModel()
            {
                Header = _DBFScanTradeTitle,
                IconSource = "/WCATSWPF;component/Image/scantrade.png",
                AccentIconSource = "/WCATSWPF;component/Image/scantradeaccent.png",
                ThumbnailSource = "/WCATSWPF;component/Image/scan.png",
                SimpleSpell = "DBFWJSD",
                Generator = new ContentGenerator(() => { return new DBFAutoScanViewModel { DisplayName = _DBFScanTradeTitle }; })
            });
            fileScanOrderNode.Add(CSVScanTrade, new StrategyTabHeaderedContentViewModel()
            {
                Header = _CSVScanTradeTitle,
                IconSource = "/WCATSWPF;component/Image/csvgray.png",
                AccentIconSource = "/WCATSWPF;component/Image/csvaccent.png",
                ThumbnailSource = "/WCATSWPF;component/Image/scan.png",
                SimpleSpell = "CSVWJSD",
                Generator = new ContentGenerator(() => { return new CSVAutoScanViewModel { DisplayName = _CSVScanTradeTitle }; })
            });
            fileScanOrderNode.Add(DBFPlusScanTrade, new StrategyTabHeaderedContentViewModel()
            {
                Header = _DBFUniqueIdScanTradeTitle,
                IconSource = "/WCATSWPF;component/Image/scantrade.png",
                AccentIconSource = "/WCATSWPF;component/Image/scantradeaccent.png",
                ThumbnailSource = "/WCATSWPF;component/Image/scan.png",
                SimpleSpell = "XBDBFWJSD",
                Generator = new ContentGenerator(() => { return new DBFUniqueIdAutoScanViewModel { DisplayName = _DBFUniqueIdScanTradeTitle }; })
            });
        }

        /// <summary>
        /// Basket category. Both leaves take their name, spell code and content from the
        /// StrategyType helpers.
        /// </summary>
        void InitBasketOrderNode()
        {
            basketOrderNode.Add(MultiStrategyTradeCompose, new StrategyTabHeaderedContentViewModel()
            {
                Header = StrategyInstanceViewModel.GetStrategyName(StrategyType.MultiStrategyTrade_Compose),
                IconSource = "/WCATSWPF;component/Image/strategymulti.png",
                AccentIconSource = "/WCATSWPF;component/Image/strategymultiaccent.png",
                ThumbnailSource = "/WCATSWPF;component/Image/mulitistrategy.png",
                SimpleSpell = StrategyInstanceViewModel.GetStrategySimpleSpell(StrategyType.MultiStrategyTrade_Compose),
                Generator = new ContentGenerator(() => { return StrategyCategoryViewModel.CreateInstance(StrategyType.MultiStrategyTrade_Compose); })
            });
            basketOrderNode.Add(TradeCompose, new StrategyTabHeaderedContentViewModel()
            {
                Header = StrategyInstanceViewModel.GetStrategyName(StrategyType.Trade_Compose),
                IconSource = "/WCATSWPF;component/Image/combiningorders.png",
                AccentIconSource = "/WCATSWPF;component/Image/combiningordersaccent.png",
                ThumbnailSource = "/WCATSWPF;component/Image/portfoliostrategy.png",
                SimpleSpell = StrategyInstanceViewModel.GetStrategySimpleSpell(StrategyType.Trade_Compose),
                Generator = new ContentGenerator(() => { return StrategyCategoryViewModel.CreateInstance(StrategyType.Trade_Compose); })
            });
        }

        /// <summary>
        /// Arbitrage category. The ETF, futures-stock, Galtalio and gold ETF leaves construct their
        /// own view models; the rest go through StrategyCategoryViewModel.CreateInstance with their
        /// StrategyType.
        /// </summary>
        void InitArbitrageNode()
        {
            arbitrageNode.Add(ETFArbitrage, new StrategyTabHeaderedContentViewModel()
            {
                Header = StrategyInstanceViewModel.GetStrategyName(StrategyType.ETFArbitrage),
                IconSource = "/WCATSWPF;component/Image/etf.png",
                AccentIconSource = "/WCATSWPF;component/Image/etfaccent.png",
                ThumbnailSource = "/WCATSWPF;component/Image/ETFArtirage.png",
                SimpleSpell = StrategyInstanceViewModel.GetStrategySimpleSpell(StrategyType.ETFArbitrage),
                Generator = new ContentGenerator(() =>
                {
                    return new ViewModel.Strategy.ETF.ETFViewModel();
                })
            });
            arbitrageNode.Add(ArbitragePortfolio, new StrategyTabHeaderedContentViewModel()
            {
                Header = StrategyInstanceViewModel.GetStrategyName(StrategyType.ArbitragePortfolio),
                IconSource = "/WCATSWPF;component/Image/diversifiedarbitrage.png",
                AccentIconSource = "/WCATSWPF;component/Image/diversifiedarbitrageaccent.png",
                ThumbnailSource = "/WCATSWPF;component/Image/galtalio_thumbnail.png",
                SimpleSpell = StrategyInstanceViewModel.GetStrategySimpleSpell(StrategyType.ArbitragePortfolio),
                Generator = new ContentGenerator(() => { return StrategyCategoryViewModel.CreateInstance(StrategyType.ArbitragePortfolio); })
            });
            arbitrageNode.Add(FutureStockArbitrage, new StrategyTabHeaderedContentViewModel()
            {
                Header = StrategyInstanceViewModel.GetStrategyName(StrategyType.FutureStockArbitrage),
                IconSource = "/WCATSWPF;component/Image/futurestockarb.png",
                AccentIconSource = "/WCATSWPF;component/Image/futurestockarbaccent.png",
                ThumbnailSource = "/WCATSWPF;component/Image/futurestockarb_thumbnail.png",
                SimpleSpell = StrategyInstanceViewModel.GetStrategySimpleSpell(StrategyType.FutureStockArbitrage),
                Generator = new ContentGenerator(() => { return new ViewModel.Strategy.FutureStockArb.FutureStockArbViewModel(); })
            });
            arbitrageNode.Add(BasketDerivativeStrategy, new StrategyTabHeaderedContentViewModel()
            {
                Header = StrategyInstanceViewModel.GetStrategyName(StrategyType.BasketDerivativeStrategy),
                IconSource = "/WCATSWPF;component/Image/basketderivatives.png",
                AccentIconSource = "/WCATSWPF;component/Image/basketderivativesbaccent.png",
                ThumbnailSource = "/WCATSWPF;component/Image/galtalio_thumbnail.png",
                SimpleSpell = StrategyInstanceViewModel.GetStrategySimpleSpell(StrategyType.BasketDerivativeStrategy),
                Generator = new ContentGenerator(() => { return StrategyCategoryViewModel.CreateInstance(StrategyType.BasketDerivativeStrategy); })
            });
            arbitrageNode.Add(GaltalioArbitrage, new StrategyTabHeaderedContentViewModel()
            {
                Header = StrategyInstanceViewModel.GetStrategyName(StrategyType.GaltalioArbitrage),
                IconSource = "/WCATSWPF;component/Image/dalpharollover.png",
                AccentIconSource = "/WCATSWPF;component/Image/dalpharolloveraccent.png",
                ThumbnailSource = "/WCATSWPF;component/Image/galtalio_thumbnail.png",
                SimpleSpell = StrategyInstanceViewModel.GetStrategySimpleSpell(StrategyType.GaltalioArbitrage),
                Generator = new ContentGenerator(() => { return new ViewModel.Strategy.GaltalioStrategy.GaltalioArbtirageViewModel(); })
            });
            arbitrageNode.Add(RatioOfFuturesPoints, new StrategyTabHeaderedContentViewModel()
            {
                Header = StrategyInstanceViewModel.GetStrategyName(StrategyType.RatioOfFuturesPoints),
                IconSource = "/WCATSWPF;component/Image/priceproportion.png",
                AccentIconSource = "/WCATSWPF;component/Image/priceproportionaccent.png",
                ThumbnailSource = "/WCATSWPF;component/Image/galtalio_thumbnail.png",
                SimpleSpell = StrategyInstanceViewModel.GetStrategySimpleSpell(StrategyType.RatioOfFuturesPoints),
                Generator = new ContentGenerator(() => { return StrategyCategoryViewModel.CreateInstance(StrategyType.RatioOfFuturesPoints); })
            });
            arbitrageNode.Add(ETFAndFuturesHedge, new StrategyTabHeaderedContentViewModel()
            {
                Header = StrategyInstanceViewModel.GetStrategyName(StrategyType.ETFAndFuturesHedge),
                IconSource = "/WCATSWPF;component/Image/futureshedging.png",
                AccentIconSource = "/WCATSWPF;component/Image/futureshedgingaccent.png",
                ThumbnailSource = "/WCATSWPF;component/Image/galtalio_thumbnail.png",
                SimpleSpell = StrategyInstanceViewModel.GetStrategySimpleSpell(StrategyType.ETFAndFuturesHedge),
                Generator = new ContentGenerator(() => { return StrategyCategoryViewModel.CreateInstance(StrategyType.ETFAndFuturesHedge); })
            });
            arbitrageNode.Add(OptionHedge, new StrategyTabHeaderedContentViewModel()
            {
                Header = StrategyInstanceViewModel.GetStrategyName(StrategyType.OptionHedge),
                IconSource = "/WCATSWPF;component/Image/futurestockarb.png",
                AccentIconSource = "/WCATSWPF;component/Image/futurestockarbaccent.png",
                ThumbnailSource = "/WCATSWPF;component/Image/galtalio_thumbnail.png",
                SimpleSpell = StrategyInstanceViewModel.GetStrategySimpleSpell(StrategyType.OptionHedge),
                Generator = new ContentGenerator(() => { return StrategyCategoryViewModel.CreateInstance(StrategyType.OptionHedge); })
            });
            // The key differs from the type name: GoldETFPremiumDiscount maps to
            // StrategyType.GoldETF in StrategyKeyToTypeMap.
            arbitrageNode.Add(GoldETFPremiumDiscount, new StrategyTabHeaderedContentViewModel()
            {
                Header = StrategyInstanceViewModel.GetStrategyName(StrategyType.GoldETF),
                IconSource = "/WCATSWPF;component/Image/etf.png",
                AccentIconSource = "/WCATSWPF;component/Image/etfaccent.png",
                ThumbnailSource = "/WCATSWPF;component/Image/ETFArtirage.png",
                SimpleSpell = StrategyInstanceViewModel.GetStrategySimpleSpell(StrategyType.GoldETF),
                Generator = new ContentGenerator(() =>
                {
                    return new ViewModel.Strategy.GoldETFPremiumDiscount.GoldETFViewModel();
                })
            });
        }

        /// <summary>
        /// Strategy category. It mixes StrategyType leaves with the open/close and price, volume,
        /// profit and loss leaves, whose headers and spell codes are literals that match the Ex
        /// maps.
        /// </summary>
        void InitStrategyNode()
        {
            strategyNode.Add(BuyAutoFollowOrder, new StrategyTabHeaderedContentViewModel()
            {
                Header = StrategyInstanceViewModel.GetStrategyName(StrategyType.Buy_AutoFollowOrder),
                IconSource = "/WCATSWPF;component/Image/strategysp.png",
                AccentIconSource = "/WCATSWPF;component/Image/strategyspaccent.png",
                ThumbnailSource = "/WCATSWPF;component/Image/spjy.png",
                SimpleSpell = StrategyInstanceViewModel.GetStrategySimpleSpell(StrategyType.Buy_AutoFollowOrder),
                Generator = new ContentGenerator(() => { return StrategyCategoryViewModel.CreateInstance(StrategyType.Buy_AutoFollowOrder); })
            });
            strategyNode.Add(GridTrade, new StrategyTabHeaderedContentViewModel()
            {
                Header = StrategyInstanceViewModel.GetStrategyName(StrategyType.GridTrade),
                IconSource = "/WCATSWPF;component/Image/gridtrade.png",
                AccentIconSource = "/WCATSWPF;component/Image/gridtradeaccent.png",
                ThumbnailSource = "/WCATSWPF;component/Image/gridtrade_thumbnail.png",
                SimpleSpell = StrategyInstanceViewModel.GetStrategySimpleSpell(StrategyType.GridTrade),
                Generator = new ContentGenerator(() => { return StrategyCategoryViewModel.CreateInstance(StrategyType.GridTrade); })
            });
            // Open and close share one privilege pair, and each takes its own channel from
            // UniversalUtils.
            strategyNode.Add(StrategyOpen, new StrategyTabHeaderedContentViewModel()
            {
                Header = _StrategyOpenTitle,
                IconSource = "/WCATSWPF;component/Image/create.png",
                AccentIconSource = "/WCATSWPF;component/Image/createaccent.png",
                ThumbnailSource = "/WCATSWPF;component/Image/positionreduce_thumbnail.png",
                SimpleSpell = "CLJC",
                Generator = new ContentGenerator(() => { return new ViewModel.Strategy.StrategyOpenClose.StrategyOpenViewModel(WCATSWPF.ViewModel.Strategy.UniversalStrategyAPI.UniversalUtils._StrategyOpenChannel); })
            });
            strategyNode.Add(StrategyClose, new StrategyTabHeaderedContentViewModel
            {
                Header = _StrategyCloseTitle,
                IconSource = "/WCATSWPF;component/Image/sellout.png",
                AccentIconSource = "/WCATSWPF;component/Image/selloutaccent.png",
                ThumbnailSource = "/WCATSWPF;component/Image/positionreduce_thumbnail.png",
                SimpleSpell = "CLQC",
                Generator = new ContentGenerator(() => { return new ViewModel.Strategy.StrategyOpenClose.StrategyCloseViewModel(WCATSWPF.ViewModel.Strategy.UniversalStrategyAPI.UniversalUtils._StrategyCloseChannel); })
            });
            strategyNode.Add(FutureMarketMake, new StrategyTabHeaderedContentViewModel()
            {
                Header = StrategyInstanceViewModel.GetStrategyName(StrategyType.FutureMarketMake),
                IconSource = "/WCATSWPF;component/Image/forward.png",
                AccentIconSource = "/WCATSWPF;component/Image/forwardaccent.png",
                ThumbnailSource = "/WCATSWPF;component/Image/positionreduce_thumbnail.png",
                SimpleSpell = StrategyInstanceViewModel.GetStrategySimpleSpell(StrategyType.FutureMarketMake),
                Generator = new ContentGenerator(() => { return StrategyCategoryViewModel.CreateInstance(StrategyType.FutureMarketMake); })
            });
            // Visibility of this leaf and of the three that follow depends on the ToPriceOrder
            // privilege, as does enabling.
            strategyNode.Add(ToPriceOrder, new StrategyTabHeaderedContentViewModel()
            {
                Header = _ToPriceOrder,
                IconSource = "/WCATSWPF;component/Image/topriceorder.png",
                AccentIconSource = "/WCATSWPF;component/Image/topriceorderaccent.png",
                ThumbnailSource = "/WCATSWPF;component/Image/toprice.png",
                SimpleSpell = "DJXD",
                Generator = new ContentGenerator(() => { return new ViewModel.Strategy.ToPriceOrder.ToPriceOrderViewModel(); })
            });
            strategyNode.Add(ToVolumeOrder, new StrategyTabHeaderedContentViewModel()
            {
                Header = _ToVolumeOrder,
                IconSource = "/WCATSWPF;component/Image/toamount.png",
                AccentIconSource = "/WCATSWPF;component/Image/toamountaccent.png",
                ThumbnailSource = "/WCATSWPF;component/Image/tovolumnp.png",
                SimpleSpell = "DLXD",
                Generator = new ContentGenerator(() => { return new ViewModel.Strategy.ToPriceOrder.ToAmountOrderViewModel(); })
            });
            strategyNode.Add(ToTargetProfit, new StrategyTabHeaderedContentViewModel
            {
                Header = _ToTargetProfit,
                IconSource = "/WCATSWPF;component/Image/totargetprofit.png",
                AccentIconSource = "/WCATSWPF;component/Image/totargetprofitaccent.png",
                ThumbnailSource = "/WCATSWPF;component/Image/totargetprofitp.png",
                SimpleSpell = "ZY",
                Generator = new ContentGenerator(() => { return new ViewModel.Strategy.ToPriceOrder.ToTargetProfitViewModel(); })
            });
            strategyNode.Add(ToTargetLoss, new StrategyTabHeaderedContentViewModel
            {
                Header = _ToTargetLoss,
                IconSource = "/WCATSWPF;component/Image/totargetloss.png",
                AccentIconSource = "/WCATSWPF;component/Image/totargetlossaccent.png",
                ThumbnailSource = "/WCATSWPF;component/Image/totargetlossp.png",
                SimpleSpell = "ZS",
                Generator = new ContentGenerator(() => { return new ViewModel.Strategy.ToPriceOrder.ToTargetLossViewModel(); })
            });
            strategyNode.Add(TrackLimit, new StrategyTabHeaderedContentViewModel
            {
                Header = StrategyInstanceViewModel.GetStrategyName(StrategyType.Track_Limit),
                IconSource = "/WCATSWPF;component/Image/tracking.png",
                AccentIconSource = "/WCATSWPF;component/Image/trackingaccent.png",
                ThumbnailSource = "/WCATSWPF;component/Image/trackinglimit.png",
                SimpleSpell = StrategyInstanceViewModel.GetStrategySimpleSpell(StrategyType.Track_Limit),
                Generator = new ContentGenerator(() => { return new ViewModel.Strategy.TrackLimit.TrackingLimitViewModel(); })
            });
            strategyNode.Add(RatioOfFuturesPointsGrid, new StrategyTabHeaderedContentViewModel
            {
                Header = StrategyInstanceViewModel.GetStrategyName(StrategyType.RatioOfFuturesPointsGrid),
                IconSource = "/WCATSWPF;component/Image/pricerationetwork.png",
                AccentIconSource = "/WCATSWPF;component/Image/pricerationetworkaccent.png",
                ThumbnailSource = "/WCATSWPF;component/Image/galtalio_thumbnail.png",
                SimpleSpell = StrategyInstanceViewModel.GetStrategySimpleSpell(StrategyType.RatioOfFuturesPointsGrid),
                Generator = new ContentGenerator(() => { return StrategyCategoryViewModel.CreateInstance(StrategyType.RatioOfFuturesPointsGrid); })
            });
            strategyNode.Add(BuyRiseLimit, new StrategyTabHeaderedContentViewModel
            {
                Header = StrategyInstanceViewModel.GetStrategyName(StrategyType.Buy_RiseLimit),
                IconSource = "/WCATSWPF;component/Image/followbuy.png",
                AccentIconSource = "/WCATSWPF;component/Image/followbuyaccent.png",
                ThumbnailSource = "/WCATSWPF;component/Image/ztbgm.png",
                SimpleSpell = StrategyInstanceViewModel.GetStrategySimpleSpell(StrategyType.Buy_RiseLimit),
                Generator = new ContentGenerator(() => { return StrategyCategoryViewModel.CreateInstance(StrategyType.Buy_RiseLimit); })
            });
            strategyNode.Add(VolT0, new StrategyTabHeaderedContentViewModel
            {
                Header = StrategyInstanceViewModel.GetStrategyName(StrategyType.VolT0),
                IconSource = "/WCATSWPF;component/Image/fqintradaytrading.png",
                AccentIconSource = "/WCATSWPF;component/Image/fqintradaytradingaccent.png",
                ThumbnailSource = "/WCATSWPF;component/Image/galtalio_thumbnail.png",
                SimpleSpell = StrategyInstanceViewModel.GetStrategySimpleSpell(StrategyType.VolT0),
                Generator = new ContentGenerator(() => { return StrategyCategoryViewModel.CreateInstance(StrategyType.VolT0); })
            });
            strategyNode.Add(PairTrading3, new StrategyTabHeaderedContentViewModel
            {
                Header = StrategyInstanceViewModel.GetStrategyName(StrategyType.PairTrading3),
                IconSource = "/WCATSWPF;component/Image/futurestockarb.png",
                AccentIconSource = "/WCATSWPF;component/Image/futurestockarbaccent.png",
                ThumbnailSource = "/WCATSWPF;component/Image/galtalio_thumbnail.png",
                SimpleSpell = StrategyInstanceViewModel.GetStrategySimpleSpell(StrategyType.PairTrading3),
                Generator = new ContentGenerator(() => { return StrategyCategoryViewModel.CreateInstance(StrategyType.PairTrading3); })
            });
            strategyNode.Add(Pairs3, new StrategyTabHeaderedContentViewModel
            {
                Header = StrategyInstanceViewModel.GetStrategyName(StrategyType.Pairs3),
                IconSource = "/WCATSWPF;component/Image/futurestockarb.png",
                AccentIconSource = "/WCATSWPF;component/Image/futurestockarbaccent.png",
                ThumbnailSource = "/WCATSWPF;component/Image/galtalio_thumbnail.png",
                SimpleSpell = StrategyInstanceViewModel.GetStrategySimpleSpell(StrategyType.Pairs3),
                Generator = new ContentGenerator(() => { return StrategyCategoryViewModel.CreateInstance(StrategyType.Pairs3); })
            });
            // Keyed by the VolT02 constant, whose value differs from the field name, so the leaf
            // Name is that value.
            strategyNode.Add(VolT02, new StrategyTabHeaderedContentViewModel
            {
                Header = StrategyInstanceViewModel.GetStrategyName(StrategyType.VolT02),
                IconSource = "/WCATSWPF;component/Image/futurestockarb.png",
                AccentIconSource = "/WCATSWPF;component/Image/futurestockarbaccent.png",
                ThumbnailSource = "/WCATSWPF;component/Image/galtalio_thumbnail.png",
                SimpleSpell = StrategyInstanceViewModel.GetStrategySimpleSpell(StrategyType.VolT02),
                Generator = new ContentGenerator(() => { return StrategyCategoryViewModel.CreateInstance(StrategyType.VolT02); })
            });
        }

        /// <summary>
        /// T0 category. Every entry takes its header, spell code and content from its StrategyType
        /// through StrategyCategoryViewModel.
        /// </summary>
        void InitT0TradeNode()
        {
            T0TradeNode.Add(GYT0, new StrategyTabHeaderedContentViewModel
            {
                Header = StrategyInstanceViewModel.GetStrategyName(StrategyType.GYT0),
                IconSource = "/WCATSWPF;component/Image/intradayalgorithm.png",
                AccentIconSource = "/WCATSWPF;component/Image/intradayalgorithmaccent.png",
                ThumbnailSource = "/WCATSWPF;component/Image/galtalio_thumbnail.png",
                SimpleSpell = StrategyInstanceViewModel.GetStrategySimpleSpell(StrategyType.GYT0),
                Generator = new ContentGenerator(() => { return StrategyCategoryViewModel.CreateInstance(StrategyType.GYT0); })
            });
            T0TradeNode.Add(GYT0Plus, new StrategyTabHeaderedContentViewModel
            {
                Header = StrategyInstanceViewModel.GetStrategyName(StrategyType.GYT0Plus),
                IconSource = "/WCATSWPF;component/Image/futurestockarb.png",
                AccentIconSource = "/WCATSWPF;component/Image/futurestockarbaccent.png",
                ThumbnailSource = "/WCATSWPF;component/Image/galtalio_thumbnail.png",
                SimpleSpell = StrategyInstanceViewModel.GetStrategySimpleSpell(StrategyType.GYT0Plus),
                Generator = new ContentGenerator(() => { return StrategyCategoryViewModel.CreateInstance(StrategyType.GYT0Plus); })
            });
            T0TradeNode.Add(LHHJT0, new StrategyTabHeaderedContentViewModel
            {
                Header = StrategyInstanceViewModel.GetStrategyName(StrategyType.LHHJT0),
                IconSource = "/WCATSWPF;component/Image/lhhjt0.png",
                AccentIconSource = "/WCATSWPF;component/Image/lhhjt0accent.png",
                ThumbnailSource = "/WCATSWPF;component/Image/galtalio_thumbnail.png",
                SimpleSpell = StrategyInstanceViewModel.GetStrategySimpleSpell(StrategyType.LHHJT0),
                Generator = new ContentGenerator(() => { return StrategyCategoryViewModel.CreateInstance(StrategyType.LHHJT0); })
            });
            T0TradeNode.Add(TLT0, new StrategyTabHeaderedContentViewModel
            {
                Header = StrategyInstanceViewModel.GetStrategyName(StrategyType.TLT0),
                IconSource = "/WCATSWPF;component/Image/futurestockarb.png",
                AccentIconSource = "/WCATSWPF;component/Image/futurestockarbaccent.png",
                ThumbnailSource = "/WCATSWPF;component/Image/galtalio_thumbnail.png",
                SimpleSpell = StrategyInstanceViewModel.GetStrategySimpleSpell(StrategyType.TLT0),
                Generator = new ContentGenerator(() => { return StrategyCategoryViewModel.CreateInstance(StrategyType.TLT0); })
            });
            T0TradeNode.Add(TLT0_ZY, new StrategyTabHeaderedContentViewModel
            {
                Header = StrategyInstanceViewModel.GetStrategyName(StrategyType.TLT0_ZY),
                IconSource = "/WCATSWPF;component/Image/futurestockarb.png",
                AccentIconSource = "/WCATSWPF;component/Image/futurestockarbaccent.png",
                ThumbnailSource = "/WCATSWPF;component/Image/galtalio_thumbnail.png",
                SimpleSpell = StrategyInstanceViewModel.GetStrategySimpleSpell(StrategyType.TLT0_ZY),
                Generator = new ContentGenerator(() => { return StrategyCategoryViewModel.CreateInstance(StrategyType.TLT0_ZY); })
            });
            T0TradeNode.Add(HXT0, new StrategyTabHeaderedContentViewModel
            {
                Header = StrategyInstanceViewModel.GetStrategyName(StrategyType.HXT0),
                IconSource = "/WCATSWPF;component/Image/futurestockarb.png",
                AccentIconSource = "/WCATSWPF;component/Image/futurestockarbaccent.png",
                ThumbnailSource = "/WCATSWPF;component/Image/galtalio_thumbnail.png",
                SimpleSpell = StrategyInstanceViewModel.GetStrategySimpleSpell(StrategyType.HXT0),
                Generator = new ContentGenerator(() => { return StrategyCategoryViewModel.CreateInstance(StrategyType.HXT0); })
            });
            T0TradeNode.Add(YLT0, new StrategyTabHeaderedContentViewModel
            {
                Header = StrategyInstanceViewModel.GetStrategyName(StrategyType.YLT0),
                IconSource = "/WCATSWPF;component/Image/futurestockarb.png",
                AccentIconSource = "/WCATSWPF;component/Image/futurestockarbaccent.png",
                ThumbnailSource = "/WCATSWPF;component/Image/galtalio_thumbnail.png",
                SimpleSpell = StrategyInstanceViewModel.GetStrategySimpleSpell(StrategyType.YLT0),
                Generator = new ContentGenerator(() => { return StrategyCategoryViewModel.CreateInstance(StrategyType.YLT0); })
            });
            T0TradeNode.Add(ZCETFT0, new StrategyTabHeaderedContentViewModel
            {
                Header = StrategyInstanceViewModel.GetStrategyName(StrategyType.ZCETFT0),
                IconSource = "/WCATSWPF;component/Image/futurestockarb.png",
                AccentIconSource = "/WCATSWPF;component/Image/futurestockarbaccent.png",
                ThumbnailSource = "/WCATSWPF;component/Image/galtalio_thumbnail.png",
                SimpleSpell = StrategyInstanceViewModel.GetStrategySimpleSpell(StrategyType.ZCETFT0),
                Generator = new ContentGenerator(() => { return StrategyCategoryViewModel.CreateInstance(StrategyType.ZCETFT0); })
            });
            T0TradeNode.Add(ZCT0, new StrategyTabHeaderedContentViewModel
            {
                Header = StrategyInstanceViewModel.GetStrategyName(StrategyType.ZCT0),
                IconSource = "/WCATSWPF;component/Image/futurestockarb.png",
                AccentIconSource = "/WCATSWPF;component/Image/futurestockarbaccent.png",
                ThumbnailSource = "/WCATSWPF;component/Image/galtalio_thumbnail.png",
                SimpleSpell = StrategyInstanceViewModel.GetStrategySimpleSpell(StrategyType.ZCT0),
                Generator = new ContentGenerator(() => { return StrategyCategoryViewModel.CreateInstance(StrategyType.ZCT0); })
            });
            T0TradeNode.Add(KFT0, new StrategyTabHeaderedContentViewModel
            {
                Header = StrategyInstanceViewModel.GetStrategyName(StrategyType.KFT0),
                IconSource = "/WCATSWPF;component/Image/futurestockarb.png",
                AccentIconSource = "/WCATSWPF;component/Image/futurestockarbaccent.png",
                ThumbnailSource = "/WCATSWPF;component/Image/galtalio_thumbnail.png",
                SimpleSpell = StrategyInstanceViewModel.GetStrategySimpleSpell(StrategyType.KFT0),
                Generator = new ContentGenerator(() => { return StrategyCategoryViewModel.CreateInstance(StrategyType.KFT0); })
            });
            T0TradeNode.Add(QNDT0, new StrategyTabHeaderedContentViewModel
            {
                Header = StrategyInstanceViewModel.GetStrategyName(StrategyType.QNDT0),
                IconSource = "/WCATSWPF;component/Image/futurestockarb.png",
                AccentIconSource = "/WCATSWPF;component/Image/futurestockarbaccent.png",
                ThumbnailSource = "/WCATSWPF;component/Image/galtalio_thumbnail.png",
                SimpleSpell = StrategyInstanceViewModel.GetStrategySimpleSpell(StrategyType.QNDT0),
                Generator = new ContentGenerator(() => { return StrategyCategoryViewModel.CreateInstance(StrategyType.QNDT0); })
            });
            T0TradeNode.Add(FTT0, new StrategyTabHeaderedContentViewModel
            {
                Header = StrategyInstanceViewModel.GetStrategyName(StrategyType.FTT0),
                IconSource = "/WCATSWPF;component/Image/futurestockarb.png",
                AccentIconSource = "/WCATSWPF;component/Image/futurestockarbaccent.png",
                ThumbnailSource = "/WCATSWPF;component/Image/galtalio_thumbnail.png",
                SimpleSpell = StrategyInstanceViewModel.GetStrategySimpleSpell(StrategyType.FTT0),
                Generator = new ContentGenerator(() => { return StrategyCategoryViewModel.CreateInstance(StrategyType.FTT0); })
            });
            T0TradeNode.Add(HXSTableT0, new StrategyTabHeaderedContentViewModel
            {
                Header = StrategyInstanceViewModel.GetStrategyName(StrategyType.HXSTableT0),
                IconSource = "/WCATSWPF;component/Image/futurestockarb.png",
                AccentIconSource = "/WCATSWPF;component/Image/futurestockarbaccent.png",
                ThumbnailSource = "/WCATSWPF;component/Image/galtalio_thumbnail.png",
                SimpleSpell = StrategyInstanceViewModel.GetStrategySimpleSpell(StrategyType.HXSTableT0),
                Generator = new ContentGenerator(() => { return StrategyCategoryViewModel.CreateInstance(StrategyType.HXSTableT0); })
            });
            T0TradeNode.Add(KFPlusT0, new StrategyTabHeaderedContentViewModel
            {
                Header = StrategyInstanceViewModel.GetStrategyName(StrategyType.KFPlusT0),
                IconSource = "/WCATSWPF;component/Image/futurestockarb.png",
                AccentIconSource = "/WCATSWPF;component/Image/futurestockarbaccent.png",
                ThumbnailSource = "/WCATSWPF;component/Image/galtalio_thumbnail.png",
                SimpleSpell = StrategyInstanceViewModel.GetStrategySimpleSpell(StrategyType.KFPlusT0),
                Generator = new ContentGenerator(() => { return StrategyCategoryViewModel.CreateInstance(StrategyType.KFPlusT0); })
            });
            T0TradeNode.Add(XHT0, new StrategyTabHeaderedContentViewModel
            {
                Header = StrategyInstanceViewModel.GetStrategyName(StrategyType.XHT0),
                IconSource = "/WCATSWPF;component/Image/futurestockarb.png",
                AccentIconSource = "/WCATSWPF;component/Image/futurestockarbaccent.png",
                ThumbnailSource = "/WCATSWPF;component/Image/galtalio_thumbnail.png",
                SimpleSpell = StrategyInstanceViewModel.GetStrategySimpleSpell(StrategyType.XHT0),
                Generator = new ContentGenerator(() => { return StrategyCategoryViewModel.CreateInstance(StrategyType.XHT0); })
            });
            T0TradeNode.Add(JGT0, new StrategyTabHeaderedContentViewModel
            {
                Header = StrategyInstanceViewModel.GetStrategyName(StrategyType.JGT0),
                IconSource = "/WCATSWPF;component/Image/futurestockarb.png",
                AccentIconSource = "/WCATSWPF;component/Image/futurestockarbaccent.png",
                ThumbnailSource = "/WCATSWPF;component/Image/galtalio_thumbnail.png",
                SimpleSpell = StrategyInstanceViewModel.GetStrategySimpleSpell(StrategyType.JGT0),
                Generator = new ContentGenerator(() => { return StrategyCategoryViewModel.CreateInstance(StrategyType.JGT0); })
            });
            T0TradeNode.Add(KFGYT0, new StrategyTabHeaderedContentViewModel
            {
                Header = StrategyInstanceViewModel.GetStrategyName(StrategyType.KFGYT0),
                IconSource = "/WCATSWPF;component/Image/futurestockarb.png",
                AccentIconSource = "/WCATSWPF;component/Image/futurestockarbaccent.png",
                ThumbnailSource = "/WCATSWPF;component/Image/galtalio_thumbnail.png",
                SimpleSpell = StrategyInstanceViewModel.GetStrategySimpleSpell(StrategyType.KFGYT0),
                Generator = new ContentGenerator(() => { return StrategyCategoryViewModel.CreateInstance(StrategyType.KFGYT0); })
            });
            T0TradeNode.Add(KFGYPlusT0, new StrategyTabHeaderedContentViewModel
            {
                Header = StrategyInstanceViewModel.GetStrategyName(StrategyType.KFGYPlusT0),
                IconSource = "/WCATSWPF;component/Image/futurestockarb.png",
                AccentIconSource = "/WCATSWPF;component/Image/futurestockarbaccent.png",
                ThumbnailSource = "/WCATSWPF;component/Image/galtalio_thumbnail.png",
                SimpleSpell = StrategyInstanceViewModel.GetStrategySimpleSpell(StrategyType.KFGYPlusT0),
                Generator = new ContentGenerator(() => { return StrategyCategoryViewModel.CreateInstance(StrategyType.KFGYPlusT0); })
            });
            T0TradeNode.Add(SYWT0, new StrategyTabHeaderedContentViewModel
            {
                Header = StrategyInstanceViewModel.GetStrategyName(StrategyType.SYWT0),
                IconSource = "/WCATSWPF;component/Image/futurestockarb.png",
                AccentIconSource = "/WCATSWPF;component/Image/futurestockarbaccent.png",
                ThumbnailSource = "/WCATSWPF;component/Image/galtalio_thumbnail.png",
                SimpleSpell = StrategyInstanceViewModel.GetStrategySimpleSpell(StrategyType.SYWT0),
                Generator = new ContentGenerator(() => { return StrategyCategoryViewModel.CreateInstance(StrategyType.SYWT0); })
            });
        }

        /// <summary>
        /// Trade service category: credit, pledge and general service leaves, each in a plain and
        /// an A5 variant that share icons and thumbnails.
        /// </summary>
        void InitTradeSvcNode()
        {
            tradeSvcNode.Add(CreditAlgoClosePosition, new StrategyTabHeaderedContentViewModel
            {
                Header = StrategyInstanceViewModel.GetStrategyName(StrategyType.CreditAlgoClosePosition),
                IconSource = "/WCATSWPF;component/Image/creditclose.png",
                AccentIconSource = "/WCATSWPF;component/Image/creditcloseaccent.png",
                ThumbnailSource = "/WCATSWPF;component/Image/creditalgoclose_thumbnail.png",
                SimpleSpell = StrategyInstanceViewModel.GetStrategySimpleSpell(StrategyType.CreditAlgoClosePosition),
                Generator = new ContentGenerator(() => { return StrategyCategoryViewModel.CreateInstance(StrategyType.CreditAlgoClosePosition); })
            });
            tradeSvcNode.Add(PledgeAlgoClosePosition, new StrategyTabHeaderedContentViewModel
            {
                Header = StrategyInstanceViewModel.GetStrategyName(StrategyType.PledgeAlgoClosePosition),
                IconSource = "/WCATSWPF;component/Image/pledgeclose.png",
                AccentIconSource = "/WCATSWPF;component/Image/pledgecloseaccent.png",
                ThumbnailSource = "/WCATSWPF;component/Image/pledgealgoclose_thumbnail.png",
                SimpleSpell = StrategyInstanceViewModel.GetStrategySimpleSpell(StrategyType.PledgeAlgoClosePosition),
                Generator = new ContentGenerator(() => { return StrategyCategoryViewModel.CreateInstance(StrategyType.PledgeAlgoClosePosition); })
            });
            tradeSvcNode.Add(TradeSvc, new StrategyTabHeaderedContentViewModel
            {
                Header = StrategyInstanceViewModel.GetStrategyName(StrategyType.TradeSvc),
                IconSource = "/WCATSWPF;component/Image/tradesvc.png",
                AccentIconSource = "/WCATSWPF;component/Image/tradesvcaccent.png",
                ThumbnailSource = "/WCATSWPF;component/Image/tradesvc_thumbnail.png",
                SimpleSpell = StrategyInstanceViewModel.GetStrategySimpleSpell(StrategyType.TradeSvc),
                Generator = new ContentGenerator(() => { return StrategyCategoryViewModel.CreateInstance(StrategyType.TradeSvc); })
            });
            tradeSvcNode.Add(A5CreditAlgoClosePosition, new StrategyTabHeaderedContentViewModel
            {
                Header = StrategyInstanceViewModel.GetStrategyName(StrategyType.A5CreditAlgoClosePosition),
                IconSource = "/WCATSWPF;component/Image/creditclose.png",
                AccentIconSource = "/WCATSWPF;component/Image/creditcloseaccent.png",
                ThumbnailSource = "/WCATSWPF;component/Image/creditalgoclose_thumbnail.png",
                SimpleSpell = StrategyInstanceViewModel.GetStrategySimpleSpell(StrategyType.A5CreditAlgoClosePosition),
                Generator = new ContentGenerator(() => { return StrategyCategoryViewModel.CreateInstance(StrategyType.A5CreditAlgoClosePosition); })
            });
            tradeSvcNode.Add(A5PledgeAlgoClosePosition, new StrategyTabHeaderedContentViewModel
            {
                Header = StrategyInstanceViewModel.GetStrategyName(StrategyType.A5PledgeAlgoClosePosition),
                IconSource = "/WCATSWPF;component/Image/pledgeclose.png",
                AccentIconSource = "/WCATSWPF;component/Image/pledgecloseaccent.png",
                ThumbnailSource = "/WCATSWPF;component/Image/pledgealgoclose_thumbnail.png",
                SimpleSpell = StrategyInstanceViewModel.GetStrategySimpleSpell(StrategyType.A5PledgeAlgoClosePosition),
                Generator = new ContentGenerator(() => { return StrategyCategoryViewModel.CreateInstance(StrategyType.A5PledgeAlgoClosePosition); })
            });
            tradeSvcNode.Add(A5TradeSvc, new StrategyTabHeaderedContentViewModel
            {
                Header = StrategyInstanceViewModel.GetStrategyName(StrategyType.A5TradeSvc),
                IconSource = "/WCATSWPF;component/Image/tradesvc.png",
                AccentIconSource = "/WCATSWPF;component/Image/tradesvcaccent.png",
                ThumbnailSource = "/WCATSWPF;component/Image/tradesvc_thumbnail.png",
                SimpleSpell = StrategyInstanceViewModel.GetStrategySimpleSpell(StrategyType.A5TradeSvc),
                Generator = new ContentGenerator(() => { return StrategyCategoryViewModel.CreateInstance(StrategyType.A5TradeSvc); })
            });
        }

        /// <summary>
        /// Turns one category dictionary into leaf TreeNodes, keeping only the keys IsFuncVisible
        /// allows, in the order the dictionary enumerates them. NodeValue keeps the tab view model
        /// itself, so selecting a leaf reuses it.
        /// </summary>
        private ObservableCollection<TreeNode> GetLeafNodesByKeyValues(Dictionary<string, StrategyTabHeaderedContentViewModel> keyValues)
        {
            ObservableCollection<TreeNode> testNodes = new ObservableCollection<TreeNode>();
            foreach (var item in keyValues)
            {
                // An unrecognized key throws here through IsFuncVisible, which would abort
                // construction of the page.
                if (IsFuncVisible(item.Key))
                {
                    // Text and SimpleSpell are copied from the tab view model, and a non-string
                    // header becomes null through the as cast. ChildNodes set to null marks the
                    // node as a leaf, and AnyChildrenMatched treats a leaf as having no match.
                    testNodes.Add(new TreeNode()
                    {
                        Name = item.Key,
                        NodeType = TreeNodeType.LeafNode,
                        Text = item.Value.Header as string,
                        NodeValue = item.Value,
                        SimpleSpell = item.Value.SimpleSpell as string,
                        ChildNodes = null
                    });
                }
            }
            return testNodes;
        }

        /// <summary>
        /// Decides from privileges whether a leaf key appears in the tree. Function leaves are
        /// checked first against FuncPrivilegeConst flags. Any other key must be in
        /// StrategyKeyToTypeMap, or an ArgumentException with a localized message is thrown.
        /// Privileges are read fresh on every call.
        /// </summary>
        public static bool IsFuncVisible(string leafKey)
        {
            if (leafKey == StrategyViewModel.DBFScanTrade
                || leafKey == StrategyViewModel.CSVScanTrade)
            {
                return IsScanTradeVisible;
            }
            else if (leafKey == StrategyViewModel.DBFPlusScanTrade)
            {
                return IsDBFUniqueIdScanTradeVisible;
            }
            else if (leafKey == StrategyViewModel.UniversalStrategy)
            {
                return IsUniversalVisible;
            }
            else if (leafKey == StrategyViewModel.StrategyOpen
                || leafKey == StrategyViewModel.StrategyClose)
            {
                return IsStrategyOpenCloseVisible;
            }
            else if (leafKey == StrategyViewModel.ToPriceOrder
                    || leafKey == StrategyViewModel.ToVolumeOrder
                    || leafKey == StrategyViewModel.ToTargetProfit
                    || leafKey == StrategyViewModel.ToTargetLoss)
            {
                // ToPriceOrder and ToVolumeOrder also have StrategyKeyToTypeMap entries. This
                // branch comes first, so all four order leaves use the ToPriceOrder privilege.
                StrategyPrivileges sp = new StrategyPrivileges(StrategyType.ToPriceOrder);
                return sp.IsVisible;
            }
            else if (StrategyKeyToTypeMap.TryGetValue(leafKey, out var type))
            {
                // The sell types are visible if either of the two sell privileges is visible,
                // matching the enable rule in OnTreeViewSelectedItemChanged.
                if (type == StrategyType.Sell_ScanOrder || type == StrategyType.Sell_AutoFollowOrder)
                {
                    return new StrategyPrivileges(StrategyType.Sell_ScanOrder).IsVisible || new StrategyPrivileges(StrategyType.Sell_AutoFollowOrder).IsVisible;
                }
                else
                {
                    StrategyPrivileges sp = new StrategyPrivileges(type);
                    return sp.IsVisible;
                }
            }
            else
            {
                throw new ArgumentException(ResourcesHelper.GetResource("Res_UnrecognizedPolicyName"));
            }
        }

        /// <summary>
        /// Returns null for a key not in _StrategyNameMapEx, because TryGetValue leaves the out
        /// value at its default.
        /// </summary>
        public static string GetStrategyNameEx(string leafKey)
        {
            _StrategyNameMapEx.TryGetValue(leafKey, out var val);
            return val;
        }
        /// <summary>
        /// Returns null for a key not in _StrategySpellMapEx, for the same reason as
        /// GetStrategyNameEx.
        /// </summary>
        public static string GetStrategySpellEx(string leafKey)
        {
            _StrategySpellMapEx.TryGetValue(leafKey, out var val);
            return val;
        }
        #endregion

        #region StrategyPrivilege

        /// <summary>
        /// Each property queries FuncPrivilegeConst on every read, so enable checks see current
        /// rights. The tree's visibility, however, is decided once, when the constructor builds it.
        /// </summary>
        public static bool IsAutoPortfolioTradeVisible { get { return FuncPrivilegeConst.IsVisible(FuncPrivilegeConst.FUNC_AUTOPORTFOLIOTRADE); } }
        public static bool IsAutoPortfolioTradeEnable { get { return FuncPrivilegeConst.IsEnabled(FuncPrivilegeConst.FUNC_AUTOPORTFOLIOTRADE); } }
        public static bool IsScanTradeEnable { get { return FuncPrivilegeConst.IsEnabled(FuncPrivilegeConst.FUNC_SCAN_ORDER); } }
        public static bool IsScanTradeVisible { get { return FuncPrivilegeConst.IsVisible(FuncPrivilegeConst.FUNC_SCAN_ORDER); } }
        public static bool IsDBFUniqueIdScanTradeEnable { get { return FuncPrivilegeConst.IsEnabled(FuncPrivilegeConst.FUNC_DBFUNIQUEID_SCAN_ORDER); } }
        public static bool IsDBFUniqueIdScanTradeVisible { get { return FuncPrivilegeConst.IsVisible(FuncPrivilegeConst.FUNC_DBFUNIQUEID_SCAN_ORDER); } }
        public static bool IsUniversalEnable { get { return FuncPrivilegeConst.IsEnabled(FuncPrivilegeConst.FUNC_UNIVERSAL); } }
        public static bool IsUniversalVisible { get { return FuncPrivilegeConst.IsVisible(FuncPrivilegeConst.FUNC_UNIVERSAL); } }
        public static bool IsUniversalAutoScanVisible { get { return FuncPrivilegeConst.IsVisible(FuncPrivilegeConst.FUNC_UNIVERSALAUTOSCAN); } }
        public static bool IsUniversalAutoScanEnable { get { return FuncPrivilegeConst.IsEnabled(FuncPrivilegeConst.FUNC_UNIVERSALAUTOSCAN); } }
        public static bool IsPositionReduceEnable { get { return FuncPrivilegeConst.IsEnabled(FuncPrivilegeConst.FUNC_POSITIONREDUCE); } }
        public static bool IsPositionReduceVisible { get { return FuncPrivilegeConst.IsVisible(FuncPrivilegeConst.FUNC_POSITIONREDUCE); } }
        public static bool IsStrategyOpenCloseEnabled { get { return FuncPrivilegeConst.IsEnabled(FuncPrivilegeConst.FUNC_StrategyOpenClose); } }
        public static bool IsStrategyOpenCloseVisible { get { return FuncPrivilegeConst.IsVisible(FuncPrivilegeConst.FUNC_StrategyOpenClose); } }
        public static bool IsStrategyConditionTradeEnabled { get { return FuncPrivilegeConst.IsEnabled(FuncPrivilegeConst.FUNC_StrategyConditionTrade); } }
        public static bool IsStrategyConditionTradeVisible { get { return FuncPrivilegeConst.IsVisible(FuncPrivilegeConst.FUNC_StrategyConditionTrade); } }
        /// <summary>
        /// Always true; only its visibility counterpart below hides the function.
        /// </summary>
        public static bool IsETFSelfEntrustEnable { get { return true; } }
        public static bool IsETFSelfEntrustVisible { get { return false; } } // just invisible for the time being

        #endregion

        /// <summary>
        /// Hides the layout of the frame's current tab by calling LayoutInvisible on its content,
        /// taking the current item from the default view of Tabs. It does nothing when there is no
        /// current tab, no content, or content that is not a BaseViewModel.
        /// </summary>
        public void SetLayoutVisible()
        {
            TabHeaderedContentViewModel tvm = CollectionViewSource.GetDefaultView(Tabs).CurrentItem as TabHeaderedContentViewModel;
            if (tvm == null || tvm.Content == null) { return; }
            if (tvm.Content is BaseViewModel)
            {
                var bvm = tvm.Content as BaseViewModel;
                if (bvm != null)
                {
                    bvm.LayoutInvisible();
                }
            }
        }

        #region StrategyFilter function

        /// <summary>
        /// Debounces filtering. The first enable creates a 20 ms DispatcherTimer; later calls only
        /// switch IsEnabled. On each tick the filter is applied once 200 ms have passed since the
        /// last change, or at once when the filter is empty, and then the timer disables itself.
        /// For example, with keystrokes at 0 and 150 ms, ticks up to about 340 ms wait and the tick
        /// near 360 ms applies the filter.
        /// </summary>
        private void OperateStrategyFilterTimer(bool bEnable)
        {
            lock (_TimerLock)
            {
                if (_StrategyFilterTimer == null)
                {
                    if (bEnable)
                    {
                        // 创建一个定时器
                        _StrategyFilterTimer = new DispatcherTimer();
                        // The short interval only sets how often the quiet period is checked. The
                        // 200 ms rule in the tick handler decides when filtering happens.
                        _StrategyFilterTimer.Interval = TimeSpan.FromMilliseconds(20);
                        _StrategyFilterTimer.Tick += (sender, arg) =>
                        {
                            // Elapsed time is measured from _LatestStrategyFilterTime, which the
                            // StrategyFilter setter refreshes on every change, so continued typing
                            // keeps pushing the update back.
                            if (((DateTime.Now - _LatestStrategyFilterTime).TotalMilliseconds >= 200) || string.IsNullOrEmpty(this.StrategyFilter))
                            {
                                // UpdateFilter is queued on the dispatcher rather than run inside
                                // the tick handler.
                                Application.Current.Dispatcher.BeginInvoke(() =>
                                {
                                    this.UpdateFilter();
                                });
                                // The timer already exists at this point, so this call only
                                // disables it until the next filter change enables it again.
                                OperateStrategyFilterTimer(false);
                            };
                        };
                        _StrategyFilterTimer.Start();
                    }
                }
                else
                {
                    // A disabled timer keeps its Tick handler, so enabling it again resumes the
                    // same quiet-period check.
                    _StrategyFilterTimer.IsEnabled = bEnable;
                }
            }
        }

        /// <summary>
        /// Applies the current filter to both tree levels. The top view keeps a category if any of
        /// its leaves matches, and then each shown category's child view gets its own leaf filter.
        /// Assigning Filter makes the collection view refresh, so no further call is needed.
        /// </summary>
        private void UpdateFilter()
        {
            // Before the constructor sets NodesView there is nothing to filter.
            if (this.NodesView == null) return;

            this.NodesView.Filter = item =>
            {
                if (item is TreeNode node)
                {
                    return this.AnyChildrenMatched(node, this.StrategyFilter);
                }
                return false;
            };

            UpdateChildNodeFilter(this.NodesView);
        }

        /// <summary>
        /// Walks the items a view currently shows and sets a leaf filter on the default view of
        /// each child collection, then recurses into it. Recursion stops at leaves because their
        /// ChildNodes is null. Categories hidden by the top-level filter are not enumerated, so
        /// their child filter keeps its earlier setting until they show again.
        /// </summary>
        private void UpdateChildNodeFilter(ICollectionView view)
        {
            if (view == null) return;

            foreach (var item in view)
            {
                if (item is TreeNode node && node.ChildNodes != null)
                {
                    // The default view is shared per collection, so the tree control bound to
                    // ChildNodes sees the filter set here.
                    var childNodeView = CollectionViewSource.GetDefaultView(node.ChildNodes);
                    if (childNodeView != null)
                    {
                        childNodeView.Filter = childItem =>
                        {
                            return childItem is TreeNode childNode && NodeFilter(childNode, this.StrategyFilter);
                        };
                        UpdateChildNodeFilter(childNodeView);
                    }
                }
            }
        }

        /// <summary>
        /// Returns true when at least one direct child passes NodeFilter. A node without children
        /// never matches.
        /// </summary>
        private bool AnyChildrenMatched(TreeNode node, string filterText)
        {
            var childNodes = node.ChildNodes;
            if (childNodes == null)
            {
                return false;
            }

            return childNodes.Any(childNode => this.NodeFilter(childNode, filterText));
        }

        /// <summary>
        /// Case-insensitive substring match against the localized text of the node's resource key,
        /// or against its spell code. For the filter zy, a leaf with SimpleSpell ZY matches even if
        /// its text does not. An empty filter matches everything, because IndexOf of an empty
        /// string returns 0. A null SimpleSpell makes the second comparison null, which counts as
        /// false.
        /// </summary>
        private bool NodeFilter(TreeNode node, string filterText)
        {
            return ResourcesHelper.GetResource(node.Text).IndexOf(filterText, StringComparison.OrdinalIgnoreCase) >= 0
                   ||
                   (node.SimpleSpell?.IndexOf(filterText, StringComparison.OrdinalIgnoreCase) >= 0);
        }

        #endregion

    }
}
