/*
 * Hosts the securities-lending query page as a two-part layout: a tree of two nodes on one side
 * and, on the other, the view model of whichever node is selected. OnLoad finds the tree inside
 * the loaded Grid, binds it to Nodes and subscribes to selection changes. Selecting a node maps
 * its Name to a lazily created, cached child view model, hides the previous one and shows the new
 * one through CurrentContent. When nothing is selected yet, the lending-entrust node is marked
 * selected by default.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using System.Windows;
using WCATSWPF.Common;
namespace WCATSWPF.ViewModel.Trade.LendEntrust
{
    public class LendEntrustTradeViewModel : BaseViewModel
    {
        private ObservableCollection<TreeNode> nodes;

        public ObservableCollection<TreeNode> Nodes
        {
            get
            {
                return nodes;
            }

            set
            {
                if (nodes != value)
                {
                    nodes = value;
                    OnPropertyChanged("Nodes");
                }
            }
        }
        public override int LayoutRegionCount { get { return 2; } }
        #region TreeView子节点名称
        /// <summary>
        /// 转融券出借委托
        /// </summary>
        private const string LendingEntrust = "LendingEntrust";
        /// <summary>
        /// 转融券出借历史委托
        /// </summary>
        private const string HisLendingEntrust = "HisLendingEntrust";
        #endregion
        #region 转融通界面数据模型
        private LendingEntrustViewModel LendingEntrustVM;
        private HisLendingEntrustViewModel HisLendingEntrustVM;
        #endregion
        #region 右侧区域当前界面显示区域属性
        private BaseViewModel currentContent;
        /// <summary>
        /// 右侧区域当前界面显示区域数据模型
        /// </summary>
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
                    OnPropertyChanged("CurrentContent");
                }
            }
        }
        #endregion
        #region LendEntrust名称集合
        /// <summary>
        /// Maps each node name to the resource key stored as the node's Text. InitTreeNodes indexes
        /// it by both constants, so removing either entry would throw KeyNotFoundException during
        /// construction.
        /// </summary>
        private Dictionary<string, string> lendingKeyValues = new Dictionary<string, string>()
        {
            {LendingEntrust, "Res_LoanCommissionInquiry"},
            {HisLendingEntrust, "Res_HistoricalLendingCommissionInquiry"}
        };
        #endregion

        /// <summary>
        /// treeView is captured in OnLoad and read by the selection handler and by the default
        /// selection; SelectedTreeViewItem remembers the last selected node.
        /// </summary>
        private TreeView treeView;
        private TreeNode SelectedTreeViewItem;
        public LendEntrustTradeViewModel()
        {
            InitTreeNodes();
        }
        /// <summary>根据名称集合转换成一组Node</summary>
        private ObservableCollection<TreeNode> GetLeafNodesByKeyValues(Dictionary<string, string> keyValues)
        {
            ObservableCollection<TreeNode> nodesCopy = new ObservableCollection<TreeNode>();
            foreach (KeyValuePair<string, string> item in keyValues)
            {
                nodesCopy.Add(new TreeNode()
                {
                    Name = item.Key,
                    NodeType = TreeNodeType.LeafNode,
                    Text = item.Value,
                    ChildNodes = null
                });
            }
            return nodesCopy;
        }

        /// <summary>初始化树TreeView的子节点</summary>
        private void InitTreeNodes()
        {
            // Both nodes are MiddleNode entries with no ChildNodes, and the guard keeps an
            // existing collection if Nodes was already set.
            if (Nodes == null)
            {
                Nodes = new ObservableCollection<TreeNode>() {
                    new TreeNode { Name = LendingEntrust, NodeType = TreeNodeType.MiddleNode, Text = lendingKeyValues[LendingEntrust]},
                    new TreeNode { Name = HisLendingEntrust, NodeType = TreeNodeType.MiddleNode, Text = lendingKeyValues[HisLendingEntrust]}
                };
            }
        }
        protected override void OnLoad(object param)
        {
            Grid areaView = param as Grid;
            // If the Grid holds no element named _treeView, the tree is neither bound nor
            // subscribed and no content is ever selected; base.OnLoad still runs in both cases.
            if ((treeView = WPFHelper.FindElement<TreeView>(areaView, "_treeView")) != null)
            {
                treeView.ItemsSource = Nodes;
                treeView.SelectedItemChanged += TreeView_SelectedItemChanged;
                SetDefaultSelectedTreeNode();
            }
            base.OnLoad(param);
        }
        /// <summary>TreeView选项改变事件函数（右侧区域数据模型赋值入口）</summary>
        private void TreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // Selections that are cleared or are not TreeNode items are ignored, so CurrentContent
            // keeps its last value.
            if (treeView.SelectedItem == null || !(treeView.SelectedItem is TreeNode))
                return;
            SelectedTreeViewItem = (TreeNode)treeView.SelectedItem;
            // 变更右侧内容区域显示的内容
            BaseViewModel contentVM = CreatedRightRegionContentViewModel(SelectedTreeViewItem.Name);
            // The previous content is hidden before the new one is shown. Choosing a node whose
            // view model is already current does nothing, and an unknown Name yields null, which
            // also does nothing.
            if (contentVM != null && CurrentContent != contentVM)
            {
                if (CurrentContent != null)
                {
                    CurrentContent.LayoutInvisible();
                }
                CurrentContent = contentVM;
                CurrentContent.RecoverLayoutVisible();
            }
        }

        /// <summary>设置默认树的节点类型  
        /// <para>未选中任何节点时默认选中列表中最左侧那个节点</para>
        /// </summary>
        private void SetDefaultSelectedTreeNode()
        {
            // Runs only before any content exists and while the tree has items, so later loads do
            // not override the user's choice. On first use it looks up the LendingEntrust node
            // recursively and marks it selected; if a node was remembered, that node is re-marked
            // instead. The content switch itself happens in TreeView_SelectedItemChanged.
            if (treeView != null && treeView.SelectedItem == null && CurrentContent == null && treeView.Items != null && treeView.Items.Count > 0)
            {
                if (SelectedTreeViewItem == null)
                {
                    SelectedTreeViewItem = GetNodeByNamePropertyFromNodes(LendingEntrust, Nodes);
                    if (SelectedTreeViewItem != null)
                    {
                        SelectedTreeViewItem.IsSelected = true;
                        return;
                    }
                }
                else
                {
                    SelectedTreeViewItem.IsSelected = true;
                }
            }
        }
        #region 右侧区域树节点选择事件处理函数

        /// <summary>创建右侧内容区域数据模型</summary>
        private BaseViewModel CreatedRightRegionContentViewModel(string name)
        {
            // Each child view model is built once and reused, so switching back to a node returns
            // the same instance with its data and state intact.
            switch (name)
            {
                case LendingEntrust:
                    if (LendingEntrustVM == null)
                    {
                        LendingEntrustVM = new LendingEntrustViewModel();
                    }
                    return LendingEntrustVM;
                case HisLendingEntrust:
                    if (HisLendingEntrustVM == null)
                    {
                        HisLendingEntrustVM = new HisLendingEntrustViewModel();
                    }
                    return HisLendingEntrustVM;
            }
            return null;
        }
        #endregion

        #region Private Methods
        /// <summary>依据集合查找集合的Item项TreeNode的Name属性值== name的且取第一个符合的TreeNode</summary>
        private TreeNode GetNodeByNamePropertyFromNodes(string name, ObservableCollection<TreeNode> nodes)
        {
            // Depth-first search: the current level is checked first, then each node's children in
            // order. The null or empty check ends the recursion at nodes whose ChildNodes is null.
            // Example: with the two root nodes, searching for HisLendingEntrust matches at the
            // first level without recursing.
            if (nodes == null || nodes.Count <= 0) return null;
            TreeNode TreeNode = null;
            TreeNode = nodes.FirstOrDefault(a => { return a.Name.Equals(name); });
            if (TreeNode == null)
            {
                foreach (var item in nodes)
                {
                    TreeNode = GetNodeByNamePropertyFromNodes(name, item.ChildNodes);
                    if (TreeNode != null) break;
                }
            }
            return TreeNode;
        }
        #endregion
    }
}
