/*
 * Drives a two-region bond screen. A tree holds one "Trade" parent whose leaves come from
 * ReverseRepoKeyValues, and choosing a leaf swaps CurrentContent for that leaf's layout view
 * model. Each layout view model is created on first use and cached in a field, so switching back
 * returns the same instance. OnLoad has to find the "_treeView" element before selection can work:
 * it binds the nodes, hooks selection changes and marks a default node. On each swap, the outgoing
 * content gets LayoutInvisible and the incoming content gets RecoverLayoutVisible.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using WCATSWPF.Common;
using System.Linq;

namespace WCATSWPF.ViewModel.Trade.Bond
{
    public class BondTradeViewModel : BaseViewModel
    {
        /// <summary>
        /// Backs Nodes; the setter raises change notification only when a different collection is
        /// assigned.
        /// </summary>
        private ObservableCollection<TreeNode> nodes;
        public ObservableCollection<TreeNode> Nodes
        {
            get
            {
                return this.nodes;
            }
            set
            {
                if (this.nodes != value)
                {
                    this.nodes = value;
                    OnPropertyChanged("Nodes");
                }
            }
        }

        /// <summary>
        /// Fixed at two layout regions: the tree and the right-hand content.
        /// </summary>
        public override int LayoutRegionCount
        {
            get
            {
                return 2;
            }
        }

        /// <summary>
        /// These names serve as the leaf nodes' Name and as the switch labels in
        /// CreatedRightRegionContentViewModel. Renaming one in only one place makes its leaf select
        /// nothing.
        /// </summary>
        const string ReverseRepo = "ReverseRepo";
        const string PledgeOutOfStorage = "PledgeOutOfStorage";
        const string DebtToEquitySwap = "DebtToEquitySwap";
        /// <summary>
        /// Maps each leaf name to the resource key used as its Text; each entry becomes one leaf
        /// under "Trade".
        /// </summary>
        private Dictionary<string, string> ReverseRepoKeyValues = new Dictionary<string, string>()
        {
            { ReverseRepo, "Res_GeneralRepoTransaction"  },
            { PledgeOutOfStorage, "Res_BondImpawnInOut"  },
            { DebtToEquitySwap, "Res_DebtToEquitySwap"  }
        };

        public BondTradeViewModel()
        {
            this.InitTreeNodes();
        }

        /// <summary>
        /// Builds the tree only when Nodes is null, so it leaves an assigned tree alone.
        /// </summary>
        private void InitTreeNodes()
        {
            if (this.Nodes == null)
            {
                Nodes = new ObservableCollection<TreeNode>()
                {
                    new TreeNode()
                    {
                        Name = "Trade",
                        NodeType = TreeNodeType.MiddleNode,
                        Text = "Res_BondBusiness",
                        ChildNodes = GetLeafNodesByKeyValues(ReverseRepoKeyValues)
                    }
                };
            }
        }

        /// <summary>
        /// Leaves get null ChildNodes; GetNodeByNamePropertyFromNodes treats null as having no
        /// children.
        /// </summary>
        private ObservableCollection<TreeNode> GetLeafNodesByKeyValues(Dictionary<string, string> keyValues)
        {
            var collection = new ObservableCollection<TreeNode>();
            foreach (var kv in keyValues)
            {
                collection.Add(new TreeNode()
                {
                    Name = kv.Key,
                    NodeType = TreeNodeType.LeafNode,
                    Text = kv.Value,
                    ChildNodes = null
                });
            }
            return collection;
        }

        private BaseViewModel currentContent;

        public BaseViewModel CurrentContent
        {
            get { return currentContent; }
            // The setter is private, so content changes only through tree selection, which also
            // handles the visibility calls.
            private set
            {
                if (this.currentContent != value)
                {
                    this.currentContent = value;
                    OnPropertyChanged("CurrentContent");
                }
            }
        }

        /// <summary>
        /// If param is not a Grid holding "_treeView", no handler is attached and no default is
        /// set. base.OnLoad still runs.
        /// </summary>
        protected override void OnLoad(object param)
        {
            Grid container = param as Grid;
            this.treeView = WPFHelper.FindElement<TreeView>(container, "_treeView");
            if (this.treeView != null)
            {
                this.treeView.ItemsSource = this.Nodes;
                this.treeView.SelectedItemChanged += this.TreeView_SelectedItemChanged;
                this.SetDefaultSelectedTreeNode();
            }
            base.OnLoad(param);
        }

        /// <summary>
        /// The three fields below cache one layout view model per leaf, so revisiting a leaf keeps
        /// its state.
        /// </summary>
        private TreeView treeView;
        private TreeNode SelectedTreeViewItem;
        private BondImpawnLayoutViewModel TradePledgeVM;
        private BondReverseRepoLayoutViewModel ReverseRepoVM;
        private BondConvertLayoutViewModel BondConverVM;
        /// <summary>
        /// Ignores selections that are not a TreeNode. Selecting the "Trade" parent yields null
        /// from the factory and leaves the content unchanged. Re-selecting the current leaf also
        /// does nothing, because the factory returns the cached instance, which equals
        /// CurrentContent.
        /// </summary>
        private void TreeView_SelectedItemChanged(object sender, System.Windows.RoutedPropertyChangedEventArgs<object> e)
        {
            if (this.treeView.SelectedItem == null || !(this.treeView.SelectedItem is TreeNode))
                return;
            this.SelectedTreeViewItem = (TreeNode)this.treeView.SelectedItem;
            var newValue = this.CreatedRightRegionContentViewModel(this.SelectedTreeViewItem.Name);
            if (newValue != null && this.CurrentContent != newValue)
            {
                if (this.CurrentContent != null)
                {
                    this.CurrentContent.LayoutInvisible();
                }
                this.CurrentContent = newValue;
                this.CurrentContent.RecoverLayoutVisible();
            }
        }

        /// <summary>
        /// Acts only on first display: nothing selected, no content yet and a non-empty tree. It
        /// re-marks a remembered node if there is one; otherwise it searches for the ReverseRepo
        /// leaf and marks it IsSelected.
        /// </summary>
        private void SetDefaultSelectedTreeNode()
        {
            if (this.treeView != null && this.treeView.SelectedItem == null && this.CurrentContent == null && this.treeView.Items != null && this.treeView.Items.Count > 0)
            {
                if (this.SelectedTreeViewItem != null)
                {
                    this.SelectedTreeViewItem.IsSelected = true;
                }
                else
                {
                    this.SelectedTreeViewItem = GetNodeByNamePropertyFromNodes(ReverseRepo, Nodes);
                    if (this.SelectedTreeViewItem != null)
                    {
                        this.SelectedTreeViewItem.IsSelected = true;
                    }
                }
            }
        }

        /// <summary>
        /// For example, "PledgeOutOfStorage" returns a BondImpawnLayoutViewModel and
        /// "DebtToEquitySwap" returns a BondConvertLayoutViewModel. Any other name, such as
        /// "Trade", returns null.
        /// </summary>
        private BaseViewModel CreatedRightRegionContentViewModel(string name)
        {
            switch (name)
            {
                case PledgeOutOfStorage:
                    {
                        if (TradePledgeVM == null)
                        {
                            TradePledgeVM = new BondImpawnLayoutViewModel();
                        }
                        return TradePledgeVM;
                    }
                case ReverseRepo:
                    {
                        if (ReverseRepoVM == null)
                        {
                            ReverseRepoVM = new BondReverseRepoLayoutViewModel();
                        }
                        return ReverseRepoVM;
                    }
                case DebtToEquitySwap:
                    {
                        if (BondConverVM == null)
                        {
                            BondConverVM = new BondConvertLayoutViewModel();
                        }
                        return BondConverVM;
                    }
                default:
                    break;
            }
            return null;
        }

        /// <summary>
        /// Searches one level at a time: it checks the given nodes first and then recurses into
        /// each node's children in order, returning the first match. Null or empty input returns
        /// null. For "ReverseRepo", the top level holds only "Trade", so the search finds the leaf
        /// on the first recursion.
        /// </summary>
        private TreeNode GetNodeByNamePropertyFromNodes(string name, ObservableCollection<TreeNode> nodes)
        {
            if (nodes != null && nodes.Count > 0)
            {
                TreeNode tnode = nodes.FirstOrDefault((TreeNode a) => a.Name.Equals(name));
                if (tnode == null)
                {
                    foreach (TreeNode node in nodes)
                    {
                        tnode = GetNodeByNamePropertyFromNodes(name, node.ChildNodes);
                        if (tnode != null)
                            break;
                    }
                }
                return tnode;
            }
            return null;
        }

    }
}
