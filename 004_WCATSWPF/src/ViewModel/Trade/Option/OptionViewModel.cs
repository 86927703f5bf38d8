/*
 * Hosts the option trading area: a navigation tree on the left and, on the right, the page view
 * model for the selected node. The constructor builds the tree once from name constants and text
 * dictionaries. OnLoad binds it to the "_treeView" found in the passed Grid and selects normal
 * trade by default. On each selection the matching page is created on first use and cached. The
 * previous page is made layout-invisible before the new one is made visible. Shanghai and Shenzhen
 * get separate combination margin and position switch instances.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace WCATSWPF.ViewModel.Trade.Option
{
    public class OptionViewModel : BaseViewModel
    {
        /// <summary>
        /// These names serve as both TreeNode.Name and the switch labels in
        /// CreatedRightRegionContentViewModel, so each node reaches its page only while the two
        /// match.
        /// </summary>
        const string NormalTradeName = "NormalTrade";
        const string CombinationMarginName = "CombinationMargin";
        const string CombinationExerciseName = "CombinationExercise";

        const string OptionPositionSwitchName = "OptionPositionSwitchName";

        const string CombinationMarginNameSH = "CombinationMarginSH";
        const string CombinationMarginNameSZ = "CombinationMarginSZ";

        const string OptionPositionSwitchNameSH = "OptionPositionSwitchNameSH";
        const string OptionPositionSwitchNameSZ = "OptionPositionSwitchNameSZ";

        const string TransferName = "Transfer";
        const string NodeFundAllocationName = "NodeFundAllocation";

        private ObservableCollection<TreeNode> nodes;
        public ObservableCollection<TreeNode> Nodes
        {
            get { return nodes; }
            set
            {
                if (nodes != value)
                {
                    nodes = value;
                    OnPropertyChanged(nameof(Nodes));
                }
            }
        }
        /// <summary>
        /// Only the top-level entries are read when building the tree. Child texts come from the
        /// smaller dictionaries below. The Text values are resource-key strings, stored as they
        /// are.
        /// </summary>
        private Dictionary<string, string> NameToTextDic = new()
        {
            { NormalTradeName, "Res_Trade" },
            { CombinationMarginName, "Res_PortfolioMargin" },
            { CombinationExerciseName, "Res_PortfolioExercise" },
            { OptionPositionSwitchName, "Res_GeneralReserveConversion" },
            { CombinationMarginNameSH, "Res_ShanghaiStockExchange" },
            { CombinationMarginNameSZ, "Res_ShenzhenStockExchange" },
            { OptionPositionSwitchNameSH, "Res_ShanghaiStockExchange" },
            { OptionPositionSwitchNameSZ, "Res_ShenzhenStockExchange" },
            { TransferName, "Res_Transfer" },
            { NodeFundAllocationName, "Res_NodeFundTransfer" },
        };
        private Dictionary<string, string> MarginChildNameToTextDic = new()
        {
            { CombinationMarginNameSH, "Res_ShanghaiStockExchange" },
            { CombinationMarginNameSZ, "Res_ShenzhenStockExchange" },
        };
        private Dictionary<string, string> SwitchChildNameToTextDic = new()
        {
            { OptionPositionSwitchNameSH, "Res_ShanghaiStockExchange" },
            { OptionPositionSwitchNameSZ, "Res_ShenzhenStockExchange" },
        };
        private Dictionary<string, string> TransferChildNameToTextDic = new()
        {
            { NodeFundAllocationName, "Res_NodeFundTransfer" },
        };

        public OptionViewModel()
        {
            InitTreeNodes();
        }

        /// <summary>
        /// Builds only when Nodes is still null. Normal trade and combination exercise have no
        /// children. The other three top-level nodes each get leaf children.
        /// </summary>
        private void InitTreeNodes()
        {
            if (Nodes == null)
            {
                Nodes = new ObservableCollection<TreeNode>()
                {
                    new TreeNode
                    {
                        // Selecting a middle node is also routed by name. Normal trade and
                        // combination exercise open pages, while the other middle names hit the
                        // switch's default and leave the current page in place.
                        Name = NormalTradeName,
                        NodeType = TreeNodeType.MiddleNode,
                        Text = NameToTextDic[NormalTradeName],
                    },
                    new TreeNode
                    {
                        Name = CombinationMarginName,
                        NodeType = TreeNodeType.MiddleNode,
                        Text = NameToTextDic[CombinationMarginName],
                        ChildNodes = GetLeafNodesByKeyValues(MarginChildNameToTextDic),
                    },
                    new TreeNode
                    {
                        Name = CombinationExerciseName,
                        NodeType = TreeNodeType.MiddleNode,
                        Text = NameToTextDic[CombinationExerciseName],
                    },
                    new TreeNode
                    {
                        Name = OptionPositionSwitchName,
                        NodeType = TreeNodeType.MiddleNode,
                        Text = NameToTextDic[OptionPositionSwitchName],
                        ChildNodes = GetLeafNodesByKeyValues(SwitchChildNameToTextDic),
                    },
                    new TreeNode
                    {
                        Name = TransferName,
                        NodeType = TreeNodeType.MiddleNode,
                        Text = NameToTextDic[TransferName],
                        ChildNodes = GetLeafNodesByKeyValues(TransferChildNameToTextDic),
                    },
                };
            }
        }

        /// <summary>
        /// Leaves get a null ChildNodes, which is where the recursive name search stops.
        /// </summary>
        private ObservableCollection<TreeNode> GetLeafNodesByKeyValues(Dictionary<string, string> keyValues)
        {
            ObservableCollection<TreeNode> treeNodes = new();
            foreach (var pair in keyValues)
            {
                treeNodes.Add(new TreeNode
                {
                    Name = pair.Key,
                    NodeType = TreeNodeType.LeafNode,
                    Text = pair.Value,
                    ChildNodes = null
                });
            }
            return treeNodes;
        }

        /// <summary>
        /// Only the selection handler sets this, through the private setter.
        /// </summary>
        private BaseViewModel currentContent;
        public BaseViewModel CurrentContent
        {
            get
            {
                return currentContent;
            }
            private set
            {
                if (currentContent != value)
                {
                    currentContent = value;
                    OnPropertyChanged(nameof(CurrentContent));
                }
            }
        }

        /// <summary>
        /// Page view models are created on first selection and kept for later switches.
        /// </summary>
        TradeOptionLayoutComprehensiveViewModel _NormalTrade;
        OptionCombinationMarginViewModel _CombinationMarginSH;
        OptionCombinationMarginViewModel _CombinationMarginSZ;
        ExerciseOptionCombinationViewModelEx _CombinationExercise;
        OptionPositionSwitchViewModel _PositionSwitchSH;
        OptionPositionSwitchViewModel _PositionSwitchSZ;
        OptionNodeFundTransferViewModel _OptionNodeFundTransfer;

        /// <summary>
        /// Expects a Grid. If param is not a Grid, or "_treeView" is not found under it, nothing is
        /// bound and no default page is selected.
        /// </summary>
        protected override void OnLoad(object param)
        {
            Grid grid = param as Grid;
            treeView = WCATSWPF.Common.WPFHelper.FindElement<TreeView>(grid, "_treeView");
            if (treeView != null)
            {
                treeView.ItemsSource = Nodes;
                treeView.SelectedItemChanged += TreeView_SelectedItemChanged;

                SetDefaultSelectedTreeNode();
            }
            base.OnLoad(param);
        }

        /// <summary>
        /// Ignores empty or non-TreeNode selections. A null page from the switch, or the page
        /// already shown, leaves the content unchanged.
        /// </summary>
        private void TreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (this.treeView.SelectedItem == null || this.treeView.SelectedItem is not TreeNode)
            {
                return;
            }
            this.SelectedTreeViewItem = (TreeNode)this.treeView.SelectedItem;
            var vm = this.CreatedRightRegionContentViewModel(this.SelectedTreeViewItem.Name);
            if (vm != null && this.CurrentContent != vm)
            {
                // 切换前将上一个页面设置为不可视，释放资源
                if (this.CurrentContent != null)
                {
                    // Hides the outgoing page before the swap so that only one page is ever
                    // layout-visible.
                    this.CurrentContent.LayoutInvisible();
                }
                this.CurrentContent = vm;
                this.CurrentContent.RecoverLayoutVisible();
            }
        }

        /// <summary>
        /// Acts only when nothing is selected and no page is shown yet. Selection is requested
        /// through TreeNode.IsSelected rather than through the tree itself. A node remembered from
        /// an earlier load is reselected instead of searching again.
        /// </summary>
        private void SetDefaultSelectedTreeNode()
        {
            if (this.treeView != null && this.treeView.SelectedItem == null && this.CurrentContent == null 
                && this.treeView.Items != null && this.treeView.Items.Count > 0)
            {
                if (this.SelectedTreeViewItem == null)
                {
                    // Searched from the root, so the default node would still be found if it moved
                    // under a parent.
                    this.SelectedTreeViewItem = this.GetNodeByNamePropertyFromNodes(NormalTradeName, this.Nodes);
                    if (this.SelectedTreeViewItem != null)
                    {
                        this.SelectedTreeViewItem.IsSelected = true;
                    }
                }
                else
                {
                    this.SelectedTreeViewItem.IsSelected = true;
                }
            }
        }
        /// <summary>
        /// Returns the cached page for a node name and creates it on first use. Only the
        /// exchange-specific pages receive "SH" or "SZ" and an Init call. Any unknown name returns
        /// null.
        /// </summary>
        private BaseViewModel CreatedRightRegionContentViewModel(string name)
        {
            switch (name)
            {
                case NormalTradeName:  // 普通
                    if (_NormalTrade == null)
                    {
                        _NormalTrade = new TradeOptionLayoutComprehensiveViewModel();
                    }
                    return _NormalTrade;

                case CombinationMarginNameSH:    // 组合保证金上海
                    if (_CombinationMarginSH == null)
                    {
                        _CombinationMarginSH = new OptionCombinationMarginViewModel("SH");
                        _CombinationMarginSH.Init();
                    }
                    return _CombinationMarginSH;

                case CombinationMarginNameSZ:    // 组合保证金深圳
                    if (_CombinationMarginSZ == null)
                    {
                        _CombinationMarginSZ = new OptionCombinationMarginViewModel("SZ");
                        _CombinationMarginSZ.Init();
                    }
                    return _CombinationMarginSZ;

                case CombinationExerciseName:     // 组合行权
                    if (_CombinationExercise == null)
                    {
                        _CombinationExercise = new ExerciseOptionCombinationViewModelEx();
                    }
                    return _CombinationExercise;

                case OptionPositionSwitchNameSH: // 期权持仓转换上海
                    if (_PositionSwitchSH == null)
                    {
                        _PositionSwitchSH = new OptionPositionSwitchViewModel("SH");
                        _PositionSwitchSH.Init();
                    }
                    return _PositionSwitchSH;

                case OptionPositionSwitchNameSZ: // 期权持仓转换深圳
                    if (_PositionSwitchSZ == null)
                    {
                        _PositionSwitchSZ = new OptionPositionSwitchViewModel("SZ");
                        _PositionSwitchSZ.Init();
                    }
                    return _PositionSwitchSZ;

                case NodeFundAllocationName: // 节点资金调拨
                    if (_OptionNodeFundTransfer == null)
                    {
                        _OptionNodeFundTransfer = new OptionNodeFundTransferViewModel();
                    }
                    return _OptionNodeFundTransfer;

                default:
                    return null;
            }
        }

        /// <summary>
        /// Depth-first. It checks the whole current level first, then searches each node's children
        /// in order and returns the first match. A null or empty list returns null. Example:
        /// "CombinationMarginSZ" is not at the top level and is found under the CombinationMargin
        /// node.
        /// </summary>
        private TreeNode GetNodeByNamePropertyFromNodes(string name, ObservableCollection<TreeNode> nodes)
        {
            if (nodes == null || nodes.Count <= 0)
            {
                return null;
            }

            var selectedNode = nodes.FirstOrDefault(node => node.Name.Equals(name));
            if (selectedNode == null)
            {
                foreach (TreeNode node in nodes)
                {
                    selectedNode = GetNodeByNamePropertyFromNodes(name, node.ChildNodes);
                    if (selectedNode != null)
                    {
                        break;
                    }
                }
            }

            return selectedNode;
        }
        private TreeView treeView;

        private TreeNode SelectedTreeViewItem;
        public override int LayoutRegionCount
        {
            get { return 2; }
        }
    }
}
