/*
 * Hosts the over-the-counter area: a two-level navigation tree on the left and closable tabs on
 * the right. The constructor builds the tabs for each leaf first, then creates the tree nodes from
 * those tab dictionaries, then opens the swap-trade tab by default. Picking a leaf (through the
 * command) opens the tab stored in the leaf's NodeValue. Tab and tree are kept in step by matching
 * a leaf's Text to the tab's Header string. When the tab selection changes, the content's layout
 * is hidden or restored. Each time a tab's content is generated, a usage statistic is logged and
 * sent.
 */
using CATSBizManager_CSharp;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.ViewModel.OTC;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using System.Windows.Controls;
using System.Drawing;

namespace WCATSWPF.ViewModel.OTC
{
    /// <summary>
    /// 场外业务框架ViewModel
    /// </summary>
    internal class OTCFrameViewModel : FrameViewModelEx
    {
        /// <summary>
        /// Roots are "SWAP" and "FUND" middle nodes; their ChildNodes are leaves whose NodeValue
        /// holds the tab view model to open.
        /// </summary>
        private ObservableCollection<TreeNode> _Nodes;

        private ICommand _StrategyTreeNodeSelectedCommand;
        private ICommand _TreeViewVisibilityCommand;

        private TreeView treeView = null;
        private TreeNode SelectedTreeViewItem;

        #region private node key
        /// <summary>
        /// These keys serve both as dictionary keys and as leaf Name values; SelectDefaultNode
        /// finds the default leaf by SwapTrade.
        /// </summary>
        private const string SwapTrade = "SwapTrade";
        private const string SecuritySource = "SecuritySource";
        private const string FundAllocate = "FundAllocate";
        private const string QuotaApply = "QuotaApply";
        #endregion

        #region private Title
        /// <summary>
        /// These resource keys are used as the tab Header, the leaf Text and the DisplayName, and
        /// tree/tab syncing compares exactly these strings.
        /// </summary>
        private string TradeTitle => "Res_Trade";
        private string SecurSrcSubTitle => "Res_SecuritySourceSubscribe";
        private string FundTransferTitle=> "Res_FundTransfer";
        private string QuotaApplicationTitle => "Res_QuotaApplication";
        private string SwapPositionTitle => "Res_SwapPosition";
        private string DomeSwapValuSheetTitle => "Res_DomesticSwapValuationSheet";
        #endregion

        public override string GetHeaderName()
        {
            return "Res_OverTheCounter";
        }

        /// <summary>
        /// Maps each leaf key to its tab; filled once by InitSwapNode and InitFundNode, and a
        /// second fill would throw because Dictionary.Add rejects duplicate keys.
        /// </summary>
        private Dictionary<string, ClosableTabHeaderedContentViewModel> swapNode = new Dictionary<string, ClosableTabHeaderedContentViewModel>();
        private Dictionary<string, ClosableTabHeaderedContentViewModel> fundNode = new Dictionary<string, ClosableTabHeaderedContentViewModel>();
        private Dictionary<string, ClosableTabHeaderedContentViewModel> comprehensiveQueryNode = new Dictionary<string, ClosableTabHeaderedContentViewModel>();

        private bool _IsShowTreeViewList = true;
        public override int LayoutRegionCount => 2;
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
        /// Created lazily and cached; a null parameter is ignored and any other value is cast to
        /// TreeNode, so binding a non-TreeNode would throw.
        /// </summary>
        public ICommand StrategyTreeNodeSelectedCommand
        {
            get
            {
                if (_StrategyTreeNodeSelectedCommand == null)
                {
                    _StrategyTreeNodeSelectedCommand = new RelayCommand(param =>
                    {
                        if (param != null)
                        {
                            OnTreeViewSelectedItemChanged((TreeNode)param);
                        }
                    });
                }
                return _StrategyTreeNodeSelectedCommand;
            }
        }
        /// <summary>
        /// 更新主界面是否隐藏或显示左侧导航栏
        /// </summary>
        public bool IsShowTreeViewList
        {
            get => _IsShowTreeViewList;
            set
            {
                if (_IsShowTreeViewList != value)
                {
                    _IsShowTreeViewList = value;
                    OnPropertyChanged("IsShowTreeViewList");
                }
            }
        }
        /// <summary>
        /// 更新左侧导航栏是否隐藏或显示命令
        /// </summary>
        public ICommand TreeViewVisibilityCommand
        {
            get
            {
                if (_TreeViewVisibilityCommand == null)
                {
                    // Flips the flag and persists it as "1" or "0" under the OTC tree-visibility
                    // setting, so the persisted value always matches the new state.
                    _TreeViewVisibilityCommand = new RelayCommand(param =>
                    {
                        IsShowTreeViewList = !IsShowTreeViewList;
                        WHelper.ModifyConfiguration(SettingConst.GUI_OTC_TreeViewList_Visibility, IsShowTreeViewList ? "1" : "0");
                    });
                }
                return _TreeViewVisibilityCommand;
            }
        }

        public OTCFrameViewModel() : base()
        {
            // Order matters: SelectDefaultNode searches Nodes, which InitNode must build first.
            InitNode();
            SelectDefaultNode();
            TabClosed += OTCFrameViewModel_TabClosed;
        }

        protected override void OnFirstLoad(object param)
        {
            // Expects the view's Grid; the tree is bound by hand here to Nodes rather than through
            // the command.
            var grid = param as Grid;
            treeView = grid.FindElement<TreeView>("_treeView");
            if (treeView != null)
            {
                treeView.ItemsSource = Nodes;
                treeView.SelectedItemChanged += TreeView_SelectedItemChanged;
            }

            // Calls base.OnLoad with the same parameter after the tree is wired.
            base.OnLoad(param);
        }

        private void TreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // Only a TreeNode selection is remembered; other selections leave the previous value.
            if (treeView != null && treeView.SelectedItem == null || !(treeView.SelectedItem is TreeNode))
                return;
            SelectedTreeViewItem = (TreeNode)treeView.SelectedItem;
        }

        

        /// <summary>
        /// Runs after a tab closes; only when no tabs remain is the leaf whose Text equals the
        /// closed tab's header deselected, so the tree no longer highlights a closed page.
        /// </summary>
        private void OTCFrameViewModel_TabClosed(object sender, EventArgs e)
        {

            if (Tabs.Count() == 0 && Nodes != null)
            {
                var tab = sender as TabHeaderedContentViewModel;
                if (tab == null)
                    return;

                // SelectMany over every root's ChildNodes relies on roots always having a non-null
                // child collection, which InitNode guarantees.
                var relTabHeader = Nodes.SelectMany(item => item.ChildNodes).FirstOrDefault(childItem => childItem.Text == tab.Header.ToString());
                if (relTabHeader != null)
                {
                    relTabHeader.IsSelected = false;
                }

            }
        }
        /// <summary>
        /// Finds the SwapTrade leaf under the "SWAP" root, marks it selected and opens its tab; if
        /// the root, the leaf or a HeaderedContentViewModel value is missing, nothing is opened.
        /// </summary>
        private void SelectDefaultNode()
        {
            if (Nodes == null) return;
            // 换汇
            var defaultSwapNode = Nodes.FirstOrDefault(x => x.Name == "SWAP")?.ChildNodes?.FirstOrDefault(x => x.Name == SwapTrade);
            if (defaultSwapNode != null)
            {
                var swapTradeContent = defaultSwapNode.NodeValue as HeaderedContentViewModel;
                if (swapTradeContent != null)
                {
                    defaultSwapNode.IsSelected = true;
                    SelectTab(swapTradeContent);
                }
            }
        }
        private void InitNode()
        {
            InitSwapNode();
            InitFundNode();



            // The null check makes the tree build only once; leaves come from the dictionaries
            // filled just above.
            if (Nodes == null)
            {
                Nodes = new ObservableCollection<TreeNode>();

                Nodes.Add(new TreeNode { Name = "SWAP", NodeType = TreeNodeType.MiddleNode, Text = "Res_Swap", ChildNodes = GetLeafNodesByKeyValues(swapNode) });
                Nodes.Add(new TreeNode { Name = "FUND", NodeType = TreeNodeType.MiddleNode, Text = "Res_DownPayment", ChildNodes = GetLeafNodesByKeyValues(fundNode) });
            }
        }
        private void InitSwapNode()
        {
            #region 执行交易
            // Each entry's Generator logs usage and returns a fresh view model titled with the
            // same resource key as the header.
            swapNode.Add(SwapTrade, new ClosableTabHeaderedContentViewModel
            {
                Header = TradeTitle,
                IconSource = "/WCATSWPF;component/Image/swaptrade.png",
                AccentIconSource = "/WCATSWPF;component/Image/swaptradeaccent.png",
                Generator = new ContentGenerator(() =>
                {
                    StatisOtcUsage("场外交易");
                    return new OTCTradeComprehensiveViewModel { DisplayName = TradeTitle };
                })
            });
            #endregion

            #region 券源认购
            swapNode.Add(SecuritySource, new ClosableTabHeaderedContentViewModel
            {
                Header = SecurSrcSubTitle,
                IconSource = "/WCATSWPF;component/Image/securitysrcsub.png",
                AccentIconSource = "/WCATSWPF;component/Image/securitysrcsubaccent.png",
                Generator = new ContentGenerator(() =>
                {
                    StatisOtcUsage("券源预约");
                    return new OTCSecurSrcSubViewModel { DisplayName = SecurSrcSubTitle };
                })
            });
            #endregion

            #region 额度申请
            swapNode.Add(QuotaApply, new ClosableTabHeaderedContentViewModel
            {
                Header = QuotaApplicationTitle,
                IconSource = "/WCATSWPF;component/Image/quotoapply.png",
                AccentIconSource = "/WCATSWPF;component/Image/quotoapplyaccent.png",
                Generator = new ContentGenerator(() =>
                {
                    StatisOtcUsage("额度申请");
                    return new OTCQuotaFrameViewModel { DisplayName = QuotaApplicationTitle }; 
                })
            });
            #endregion
        }
        private void InitFundNode()
        {
            #region 资金调拨
            fundNode.Add(FundAllocate, new ClosableTabHeaderedContentViewModel
            {
                Header = FundTransferTitle,
                IconSource = "/WCATSWPF;component/Image/fundallocate.png",
                AccentIconSource = "/WCATSWPF;component/Image/fundallocateaccent.png",
                Generator = new ContentGenerator(() =>
                {
                    StatisOtcUsage("资金调拨");
                    return new OTCFundTransferViewModel { DisplayName = FundTransferTitle };
                })
            });
            #endregion
        }
        /// <summary>
        /// Turns each dictionary entry into a leaf in enumeration order; Text is the header only
        /// when it is a string, otherwise null, which would stop tree/tab matching for that leaf.
        /// </summary>
        private ObservableCollection<TreeNode> GetLeafNodesByKeyValues(Dictionary<string, ClosableTabHeaderedContentViewModel> keyValues)
        {
            var currentNodes = new ObservableCollection<TreeNode>();
            foreach (var item in keyValues)
            {
                currentNodes.Add(new TreeNode
                {
                    Name = item.Key,
                    NodeType = TreeNodeType.LeafNode,
                    Text = item.Value.Header as string,
                    NodeValue = item.Value,
                    ChildNodes = null
                });
            }
            return currentNodes;
        }
        /// <summary>
        /// Middle nodes carry no NodeValue, so selecting one opens nothing.
        /// </summary>
        private void OnTreeViewSelectedItemChanged(TreeNode selectedTreeNode)
        {
            if (selectedTreeNode == null)
                return;
            var headerContent = selectedTreeNode.NodeValue as HeaderedContentViewModel;
            if (headerContent != null)
            {
                SelectTab(headerContent);//默认调选择树tab
            }
        }
        public void SelectTab(HeaderedContentViewModel headeredContent)
        {
            if (headeredContent != null)
            {
                // Removing before adding keeps exactly one handler even when the same tab is
                // selected many times.
                headeredContent.PropertyChanged -= Tab_PropertyChanged;
                headeredContent.PropertyChanged += Tab_PropertyChanged;

                // AppendTab comes from the base frame and adds or activates the tab.
                AppendTab(headeredContent);
            }
        }
        /// <summary>
        /// On an IsSelected change, a deselected tab hides its content layout, while a selected tab
        /// highlights its matching leaf and restores the layout; tabs without BaseViewModel content
        /// are skipped.
        /// </summary>
        private void Tab_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsSelected")
            {
                var tab = sender as TabHeaderedContentViewModel;
                if (tab != null)
                {
                    if (tab.Content == null)
                        return;
                    if (tab.Content is BaseViewModel)
                    {
                        var content = tab.Content as BaseViewModel;
                        if (content != null)
                        {
                            if (!tab.IsSelected)
                            {
                                content.LayoutInvisible();
                            }
                            else
                            {
                                if (Nodes != null)
                                {
                                    var relTreeNode = Nodes.SelectMany(item => item.ChildNodes).FirstOrDefault(childItem => childItem.Text == tab.Header.ToString());
                                    if (relTreeNode != null)
                                    {
                                        relTreeNode.IsSelected = true;
                                    }
                                }
                                content.RecoverLayoutVisible();
                            }
                        }
                    }
                }
            }
        }

        public void SetLayoutVisible()
        {
            // Uses the current item of the default collection view over Tabs, that is the active
            // tab, and hides its content layout.
            var seletTab = CollectionViewSource.GetDefaultView(Tabs).CurrentItem;
            var tab = seletTab as TabHeaderedContentViewModel;
            if (tab == null)
                return;
            if (tab.Content == null)
                return;
            if (tab.Content is BaseViewModel)
            {
                var content = tab.Content as BaseViewModel;
                if (content != null)
                {
                    content.LayoutInvisible();
                }
            }
        }
        /// <summary>
        /// Builds one key, the OTC usage key plus "-" plus the title, appends it to the usage log,
        /// writes it to the event log at Info, and then sends the usage log at once.
        /// </summary>
        private void StatisOtcUsage(string title)
        {
            //追加使用统计日志
            ClientUsageLog.GetInstance().AppendLog(ClientUsageLogKey.Statis_OTCUsage + "-" + title, "");
            //写完整应用程序日志
            WHelper.AppendEventLog(LogLevel.Info, ClientUsageLogKey.Statis_OTCUsage + "-" + title);
            //直接发送日志
            ClientUsageLog.GetInstance().UpdateLog();
        }
    }
}
