/*
 * Builds the credit-trading navigation for a two-region layout: a tree of four groups whose leaves
 * come from four name-to-resource-key dictionaries, and a right-hand content area that shows a
 * view model chosen by the selected leaf. The private name constants tie everything together,
 * because each is a dictionary key, a tree node name and a switch label in the view-model factory,
 * so a new entry needs all three. OnLoad finds the TreeView in the passed Grid, binds Nodes and
 * hooks selection. Each selection either redirects to the main window or swaps CurrentContent to a
 * lazily created, cached view model, and with nothing selected the credit trading leaf is chosen
 * by default.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using WCATSWPF.Common;
using WCATSWPF.ViewModel.Trade;

namespace WCATSWPF.ViewModel.FinancingMargin
{
    /// <summary>
    /// Generic result holder pairing a success flag and a message with a payload of type T.
    /// </summary>
    public class TaskReturnValue<T>
    {
        public bool IsSuccess { get; set; }
        public string Msg { get; set; }
        public T Obj { get; set; }
    }

    public class FinancingMarginViewModel : BaseViewModel
    {
        /// <summary>
        /// Each constant is used as a key in one of the dictionaries below, as the Name of its tree
        /// leaf and as a case label in CreatedRightRegionContentViewModel; all three must stay
        /// identical for a leaf to reach its view model.
        /// </summary>
        private const string AgreeMargin = "AgreeMargin";
        private const string AgreeExtension = "AgreeExtension";
        private const string ReturnTreasury = "ReturnTreasury";
        private const string MarginOrderQuery = "MarginOrderQuery";
        private const string AgreeQuery = "AgreeQuery";
        private const string UnfinishedContractQuery = "UnfinishedContractQuery";
        private const string BatchAgreeMargin = "BatchAgreeMargin";
        private const string BatchReturnAgree = "BatchReturnAgree";
        private const string AssureSecurityTransfer = "AssureSecurityTransfer";
        private const string HaveStockBackStock = "HaveStockBackStock";
        private const string DirectRepayment = "DirectRepayment";
        private const string CashInterestRepayment = "CashInterestRepayment";
        private const string SellingSecuritiesToRepayInterest = "SellingSecuritiesToRepayInterest";
        private const string FastTradePositionTransfer = "FastTradePositionTransfer";
        private const string RzrqTrade = "RzrqTrade";
        private const string RepaymentBySellingBonds = "RepaymentBySellingBonds";
        /// <summary>
        /// Only the string value matters here, not the constant's name: the value is what the
        /// leaf's Name holds and what the switch compares against.
        /// </summary>
        private const string PendFeeQuery = "DKSDetailQuery";
        private const string RqSaleBalanceBuy = "RqSaleBalanceBuy";
        private const string RzRqAgreeExtension = "RzRqAgreeExtension";
        private const string RqUnderlyingSecurities = "RqUnderlyingSecurities";
        private const string SpCashTransfer = "SpCashTransfer";
        private const string AssureTarget = "AssureTarget";
        private const string NodeFundTransfer = "NodeFundTransfer";
        private const string NodeSharesTransfer = "NodeShareTransfer";
        private const string NodeMarginTransfer = "NodeMarginTransfer";
        private const string NodeContractQuotaTransfer = "NodeContractQuotaTransfer";
        private const string CreditLimitAdjust = "CreditLimitAdjust";
        private const string FileScanRepayment = "FileScanRepayment";
        private const string DailyContractTransactionInquiry = "DailyContractTransactionInquiry";
        private const string HistoricalContractFlowQuery = "HistoricalContractFlowQuery";

        /// <summary>
        /// Root collection that OnLoad binds as the TreeView's ItemsSource; the setter raises a
        /// notification only when a different collection is assigned.
        /// </summary>
        ObservableCollection<TreeNode> nodes;
        public ObservableCollection<TreeNode> Nodes
        {
            get { return nodes; }
            set
            {
                if (nodes != value)
                {
                    nodes = value;
                    OnPropertyChanged("Nodes");
                }
            }
        }

        /// <summary>
        /// Tells the base view model that this screen has two layout regions.
        /// </summary>
        public override int LayoutRegionCount
        {
            get
            {
                return 2;
            }
        }

        /// <summary>
        /// Leaves of the "Margin" group, with values used as node Text; the first three values are
        /// also passed to their view models' constructors, but selecting any of these leaves is
        /// redirected by the selection handler before the factory is called.
        /// </summary>
        private Dictionary<string, string> marginKeyValues = new Dictionary<string, string>() {
            { AgreeMargin,"Res_StockBorrowing_YueDingRongQuanJieRu"},
            { AgreeExtension,"Res_ContractExtension"},
            { ReturnTreasury,"Res_ContractualReturn"},
            { MarginOrderQuery,"Res_ContractEntrustmentInquiry"},
            { AgreeQuery,"Res_FinishedContractQuery"},
            { UnfinishedContractQuery,"Res_UnfinishedContractQuery"},
            { BatchAgreeMargin,"Res_BatchOfStockBorrowing"},
            { BatchReturnAgree,"Res_BatchOfStockReturn"},
        };

        /// <summary>
        /// Leaves of the "UnTrade" group; the FileScanRepayment entry is dropped at build time when
        /// its privilege is off, and entries whose view model takes a string get the value stored
        /// under the same key.
        /// </summary>
        private Dictionary<string, string> unTradeKeyValues = new Dictionary<string, string>()
        {
            { AssureSecurityTransfer,"Res_CollateralTransfer"},
            { DirectRepayment,"Res_DirectRepayment"},
            { CashInterestRepayment,"Res_CashInterestRepayment"},
            { SellingSecuritiesToRepayInterest,"Res_SellingSecuritiesToRepayInterest"},
            { HaveStockBackStock,"Res_SharesRepayment"},
            { PendFeeQuery,"Res_PendFeeQuery"},
            { RzRqAgreeExtension,"Res_AgreeExtension"},
            { CreditLimitAdjust,"Res_Adjustmentofcreditlimit"},
            { RqUnderlyingSecurities,"Res_Underlyingtargetstockquery"},
            { AssureTarget,"Res_Assurestockquery"},
            { SpCashTransfer,"Res_Specialpositiontransfer"},
            { FileScanRepayment,"Res_FileScanningRepaymentAndInterestRepayment"},
            { DailyContractTransactionInquiry,"当日合约流水查询"},
            { HistoricalContractFlowQuery,"历史合约流水查询"},
        };
        /// <summary>
        /// Leaves of the "Trade" group; RzrqTrade is also the leaf chosen by default and the one
        /// remembered after a redirect.
        /// </summary>
        private Dictionary<string, string> rzrqTradeKeyValues = new Dictionary<string, string>()
        {
            { RzrqTrade,"Res_MarginFinancingStockBorrowing"},
            { RqSaleBalanceBuy,"Res_SaleBalanceBuy"},
        };

        /// <summary>
        /// Leaves of the "Transfer" group; their view models are built without a constructor
        /// argument.
        /// </summary>
        private Dictionary<string, string> nodeTransferKeyValues = new Dictionary<string, string>() {
            { NodeFundTransfer,"Res_NodeFundTransfer"},
            { NodeSharesTransfer,"Res_NodeSharesTransfer"},
            { NodeMarginTransfer,"Res_NodeMarginTransfer"},
            { NodeContractQuotaTransfer,"Res_NodeContractQuotaTransfer"},
        };

        public FinancingMarginViewModel()
        {
            // The tree exists as soon as the object is built, so OnLoad can bind it at once; it
            // also means the privilege check in GetLeafNodesByKeyValues is evaluated only at
            // construction.
            InitTreeNodes();
        }

        /// <summary>
        /// 组织树状结构数据
        /// </summary>
        private void InitTreeNodes()
        {
            // Builds only while Nodes is still null, so a repeated call keeps the existing tree
            // and its selection state.
            if (Nodes == null)
            {
                // Four group nodes in display order Trade, UnTrade, Margin, Transfer; their names
                // have no case in the factory, so selecting a group node leaves the right region
                // unchanged.
                Nodes = new ObservableCollection<TreeNode>
                {
                     new TreeNode{ Name = "Trade" , NodeType = TreeNodeType.MiddleNode, Text = "Res_CreditTrading", ChildNodes = GetLeafNodesByKeyValues(rzrqTradeKeyValues)},
                    new TreeNode{ Name = "UnTrade" , NodeType = TreeNodeType.MiddleNode, Text = "Res_NonTradingBusiness", ChildNodes = GetLeafNodesByKeyValues(unTradeKeyValues)},
                   
                     new TreeNode{ Name = "Margin" , NodeType = TreeNodeType.MiddleNode, Text = "Res_DesignatedContract", ChildNodes = GetLeafNodesByKeyValues(marginKeyValues)},
                    
                     new TreeNode{ Name = "Transfer" , NodeType = TreeNodeType.MiddleNode, Text = "Res_MultipleLocationsQuotationTransfer", ChildNodes = GetLeafNodesByKeyValues(nodeTransferKeyValues)},
                };
            }
        }

        /// <summary>
        /// 通过字典生成树状菜单叶子节点
        /// </summary>
        /// <param name="keyValues"></param>
        /// <returns></returns>
        private ObservableCollection<TreeNode> GetLeafNodesByKeyValues(Dictionary<string, string> keyValues)
        {
            // Each dictionary pair becomes a leaf with Name = key, Text = value and no children,
            // in the dictionary's enumeration order.
            var result = new ObservableCollection<TreeNode>();
            foreach (var item in keyValues)
            {
                // The file-scan repayment leaf is matched by its resource key (the value), not by
                // its name, and is added only when the auto-scan payment privilege is enabled;
                // with it off, the UnTrade group gets 13 leaves instead of 14.
                if (item.Value == "Res_FileScanningRepaymentAndInterestRepayment")
                {
                    if (Const.FuncPrivilegeConst.IsEnabled(Const.FuncPrivilegeConst.FUNC_AUTOSCANPAYMENT))
                    {
                        result.Add(new TreeNode { Name = item.Key, NodeType = TreeNodeType.LeafNode, Text = item.Value, ChildNodes = null });
                    }
                }
                else
                {
                    result.Add(new TreeNode { Name = item.Key, NodeType = TreeNodeType.LeafNode, Text = item.Value, ChildNodes = null });
                }

            }
            return result;
        }

        /// <summary>
        /// Content shown in the right region; only the selection handler assigns it, hiding the old
        /// content first.
        /// </summary>
        BaseViewModel currentContent;
        public BaseViewModel CurrentContent
        {
            get { return currentContent; }
            private set
            {
                if (currentContent != value)
                {
                    currentContent = value;
                    OnPropertyChanged("CurrentContent");
                }
            }
        }
        /// <summary>
        /// Starts true; the toggle command writes the setting, but nothing in this class reads it
        /// back.
        /// </summary>
        bool _IsShowTreeViewList = true;
        /// <summary>
        /// 是否显示树状菜单列表
        /// </summary>
        public bool IsShowTreeViewList
        {
            get { return _IsShowTreeViewList; }
            set
            {
                if (_IsShowTreeViewList != value)
                {
                    _IsShowTreeViewList = value;
                    OnPropertyChanged("IsShowTreeViewList");
                }
            }
        }
        ICommand _TreeViewVisibilityCommand;
        public ICommand TreeViewVisibilityCommand
        {
            get
            {
                if (_TreeViewVisibilityCommand == null)
                {
                    // Flips the flag first and then persists the new state as "1" or "0", so the
                    // stored value matches the property after each click.
                    _TreeViewVisibilityCommand = new RelayCommand((param) =>
                    {
                        IsShowTreeViewList = !IsShowTreeViewList;
                        //保存配置
                        Helper.WHelper.ModifyConfiguration(Const.SettingConst.GUI_OTC_TreeViewList_Visibility, IsShowTreeViewList ? "1" : "0");
                    });
                }
                return _TreeViewVisibilityCommand;
            }
        }

        protected override void OnLoad(object param)
        {
            // Expects the Grid that holds an element named "_treeView"; if no TreeView is found,
            // the tree gets no ItemsSource and selection is never handled.
            Grid grid = param as Grid;
            treeView = WPFHelper.FindElement<TreeView>(grid, "_treeView");
            if (treeView != null)
            {
                treeView.ItemsSource = Nodes;
                // Hooked before SetDefaultSelectedTreeNode runs, so any selection change the
                // default causes reaches the handler like a user click.
                treeView.SelectedItemChanged += this.TreeView_SelectedItemChanged;
                this.SetDefaultSelectedTreeNode();
            }
            base.OnLoad(param);
        }

        /// <summary>
        /// 选中项改变时,相应节点的ViewModel由该方法初始化.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // Ignores cleared selections and items that are not TreeNode objects.
            if (treeView.SelectedItem == null || !(treeView.SelectedItem is TreeNode))
            {
                return;
            }

            SelectedTreeViewItem = (TreeNode)treeView.SelectedItem;

            // The eight Margin-group names are never shown here: the main window's
            // FromMarginTabToSecuritiesLending is called instead, the right region is cleared and
            // the RzrqTrade leaf becomes the remembered node.
            if (SelectedTreeViewItem.Name == AgreeMargin || SelectedTreeViewItem.Name == AgreeExtension || SelectedTreeViewItem.Name == ReturnTreasury
                || SelectedTreeViewItem.Name == BatchAgreeMargin || SelectedTreeViewItem.Name == BatchReturnAgree || SelectedTreeViewItem.Name == MarginOrderQuery
                || SelectedTreeViewItem.Name == AgreeQuery || SelectedTreeViewItem.Name == UnfinishedContractQuery)
            {
                //约券、展期、还券等需要跳转到券源划拨界面，重新选中融资融券-股票借贷
                MainWindowViewModel.Singleton.FromMarginTabToSecuritiesLending();
                CurrentContent = null;
                // Remembered, not selected; SetDefaultSelectedTreeNode uses it the next time the
                // tree has no selection and no content.
                SelectedTreeViewItem = GetNodeByNamePropertyFromNodes(RzrqTrade, Nodes);
                return;
            }

            // Null for group nodes and unknown names, in which case nothing below changes.
            BaseViewModel bvm = this.CreatedRightRegionContentViewModel(SelectedTreeViewItem.Name);

            // Cached instances are returned, so reselecting the node already shown compares equal
            // and does nothing.
            if (bvm != null && CurrentContent != bvm)
            {
                if (CurrentContent != null)
                {
                    // The outgoing content is made invisible before the new one is assigned and
                    // made visible, so the previous page does not stay visible next to the new
                    // one.
                    CurrentContent.LayoutInvisible();
                }
                CurrentContent = bvm;
                CurrentContent.RecoverLayoutVisible();
            }
        }
        /// <summary>
        /// Set in OnLoad; the selection handler and SetDefaultSelectedTreeNode read it.
        /// </summary>
        private TreeView treeView;
        /// <summary>
        /// Last node handled by selection or defaulting; after a redirect it points at RzrqTrade
        /// rather than at the clicked margin leaf.
        /// </summary>
        private TreeNode SelectedTreeViewItem;

        /// <summary>
        /// 如果没有选中项,默认让树的第一个节点选中
        /// </summary>
        private void SetDefaultSelectedTreeNode()
        {
            // Acts only when the tree has items but nothing is selected and nothing is shown, so
            // it never overrides a user's choice.
            if (treeView != null && treeView.SelectedItem == null && this.CurrentContent == null && treeView.Items != null && treeView.Items.Count > 0)
            {
                // Prefers the remembered node; the first time, it searches the tree for the
                // RzrqTrade leaf under the Trade group, and in both cases selects by setting the
                // node's IsSelected flag rather than touching the TreeView.
                if (SelectedTreeViewItem == null)
                {
                    SelectedTreeViewItem = GetNodeByNamePropertyFromNodes(RzrqTrade, Nodes);
                    if (SelectedTreeViewItem != null)
                    {
                        SelectedTreeViewItem.IsSelected = true;
                    }
                }
                else
                {
                    SelectedTreeViewItem.IsSelected = true;
                }
            }
        }

        /// <summary>
        /// One cached instance per leaf, created on first selection and reused afterwards, so a
        /// page keeps its state when the user switches away and back.
        /// </summary>
        private AgreeMarginViewModel agreeMarginVm;
        private AgreeExtensionViewModel agreeExtensionVm;
        private ReturnTreasuryViewModel returnTreasuryVm;
        private AgreeMarginCancelViewModel agreeMarginCancelVm;
        private TreasuryQueryViewModel treasuryQueryVm;
        private AlreadyFinishedViewModel alreadyFinishedVm;
        private UnfinishedContractViewModel unfinishedContractVm;
        private AgreeMarginApplyBatchViewModel agreeMarginApplyBatchVm;
        private OutTreasuryBatchViewModel outTreasuryBatchVM;
        private AssureSecurityTransferViewModel assureSecurityTransferVM;
        private CashRepaymentViewModel cashRepaymentVM;
        private CashInterestRepaymentViewModel cashInterestRepaymentViewModelVM;
        private SellingSecuritiesToRepayInterestViewModel sellingSecuritiesToRepayInterestViewModelVM;
        private DirectStockRepayViewModel directStockRepayVM;
        private TradeCreditLayoutComprehensiveViewModel rzrqTradeVM;
        private PendFeeQueryViewModel pendFeeVM;
        private CreditRqSaleBalanceBuyLayoutComprehensiveViewModel rqSaleBalanceBuyVM;
        private RZRQAgreeExtensionViewModel RZRQAgreeExtensionVM;
        private SecuritiesEnquiryViewModel SecuritiesEnquiryVM;
        private SpCashTransferViewModel SpCashTransferVM;
        private SecuritiesAssureTargetViewModel AssureTargetVM;
        private CreditLimitAdjustViewModel CreditLimitAdjustVM;
        private NodeFundTransferViewModel NodeFundTransferVM;
        private NodeSharesTransferViewModel NodeSharesTransferVM;
        private NodeMarginTransferViewModel NodeMarginTransferVM;
        private NodeContractQuotaTransferViewModel NodeContractQuotaTransferVM;
        private RepaymentBySellingBondsViewModel RepaymentBySellingBondsVM;
        private AutoScanRepaymentViewModel AutoScanRepaymentViewModelVM;
        private CompactFlowQueryViewModel CompactFlowQueryViewModelVM;
        private HisCompactFlowQueryViewModel HisCompactFlowQueryViewModelVM;
        /// <summary>
        /// 根据按钮名称创建右侧界面ViewModel
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        private BaseViewModel CreatedRightRegionContentViewModel(string name)
        {
            // Each case creates its view model once and returns the same instance later.
            // Constructors that take a string get the resource key stored under the same name,
            // e.g. "DirectRepayment" passes unTradeKeyValues["DirectRepayment"], which is
            // "Res_DirectRepayment". The indexer throws KeyNotFoundException if the name is
            // missing from that dictionary.
            switch (name)
            {
                case AgreeMargin:
                    if (agreeMarginVm == null)
                    {
                        agreeMarginVm = new AgreeMarginViewModel(marginKeyValues[name]);
                    }
                    return agreeMarginVm;
                case AgreeExtension:
                    if (agreeExtensionVm == null)
                    {
                        agreeExtensionVm = new AgreeExtensionViewModel(marginKeyValues[name]);
                    }
                    return agreeExtensionVm;
                case ReturnTreasury:
                    if (returnTreasuryVm == null)
                    {
                        returnTreasuryVm = new ReturnTreasuryViewModel(marginKeyValues[name]);
                    }
                    return returnTreasuryVm;
                case MarginOrderQuery:
                    if (treasuryQueryVm == null)
                    {
                        treasuryQueryVm = new TreasuryQueryViewModel();
                    }
                    return treasuryQueryVm;
                case AgreeQuery:
                    if (alreadyFinishedVm == null)
                    {
                        alreadyFinishedVm = new AlreadyFinishedViewModel();
                    }
                    return alreadyFinishedVm;
                case UnfinishedContractQuery:
                    if (unfinishedContractVm == null)
                    {
                        unfinishedContractVm = new UnfinishedContractViewModel();
                    }
                    return unfinishedContractVm;
                case BatchAgreeMargin:
                    if (agreeMarginApplyBatchVm == null)
                    {
                        agreeMarginApplyBatchVm = new AgreeMarginApplyBatchViewModel();
                    }
                    return agreeMarginApplyBatchVm;
                case BatchReturnAgree:
                    if (outTreasuryBatchVM == null)
                    {
                        outTreasuryBatchVM = new OutTreasuryBatchViewModel();
                    }
                    return outTreasuryBatchVM;
                case AssureSecurityTransfer:
                    if (assureSecurityTransferVM == null)
                    {
                        assureSecurityTransferVM = new AssureSecurityTransferViewModel();
                    }
                    return assureSecurityTransferVM;
                case DirectRepayment:
                    if (cashRepaymentVM == null)
                    {
                        cashRepaymentVM = new CashRepaymentViewModel(unTradeKeyValues[name]);
                    }
                    return cashRepaymentVM;
                case CashInterestRepayment:
                    if (cashInterestRepaymentViewModelVM == null)
                    {
                        cashInterestRepaymentViewModelVM = new CashInterestRepaymentViewModel(unTradeKeyValues[name]);
                    }
                    return cashInterestRepaymentViewModelVM;
                case SellingSecuritiesToRepayInterest:
                    if (sellingSecuritiesToRepayInterestViewModelVM == null)
                    {
                        sellingSecuritiesToRepayInterestViewModelVM = new SellingSecuritiesToRepayInterestViewModel(unTradeKeyValues[name]);
                    }
                    return sellingSecuritiesToRepayInterestViewModelVM;
                case HaveStockBackStock:
                    if (directStockRepayVM == null)
                    {
                        directStockRepayVM = new DirectStockRepayViewModel(unTradeKeyValues[name]);
                    }
                    return directStockRepayVM;
                case RzrqTrade:
                    if (rzrqTradeVM == null)
                    {
                        rzrqTradeVM = new TradeCreditLayoutComprehensiveViewModel();
                    }
                    return rzrqTradeVM;
                case PendFeeQuery:
                    if (pendFeeVM == null)
                    {
                        pendFeeVM = new PendFeeQueryViewModel(unTradeKeyValues[name]);
                    }
                    return pendFeeVM;
                case RqSaleBalanceBuy:
                    if (rqSaleBalanceBuyVM == null)
                    {
                        rqSaleBalanceBuyVM = new CreditRqSaleBalanceBuyLayoutComprehensiveViewModel();
                    }
                    return rqSaleBalanceBuyVM;
                case RepaymentBySellingBonds:
                    if (RepaymentBySellingBondsVM == null)
                    {
                        RepaymentBySellingBondsVM = new RepaymentBySellingBondsViewModel();
                    }
                    return RepaymentBySellingBondsVM;
                case RzRqAgreeExtension:
                    if (RZRQAgreeExtensionVM == null)
                    {
                        RZRQAgreeExtensionVM = new RZRQAgreeExtensionViewModel();
                    }
                    return RZRQAgreeExtensionVM;
                case RqUnderlyingSecurities:
                    if (SecuritiesEnquiryVM == null)
                    {
                        SecuritiesEnquiryVM = new SecuritiesEnquiryViewModel();
                    }
                    return SecuritiesEnquiryVM;
                case AssureTarget:
                    if (AssureTargetVM == null)
                    {
                        AssureTargetVM = new SecuritiesAssureTargetViewModel();
                    }
                    return AssureTargetVM;
                case SpCashTransfer:
                    if (SpCashTransferVM == null)
                    {
                        SpCashTransferVM = new SpCashTransferViewModel();
                    }
                    return SpCashTransferVM;
                case CreditLimitAdjust:
                    if (CreditLimitAdjustVM == null)
                    {
                        CreditLimitAdjustVM = new CreditLimitAdjustViewModel();
                    }
                    return CreditLimitAdjustVM;
                case NodeFundTransfer:
                    if (NodeFundTransferVM == null)
                    {
                        NodeFundTransferVM = new NodeFundTransferViewModel();
                    }
                    return NodeFundTransferVM;
                case NodeSharesTransfer:
                    if (NodeSharesTransferVM == null)
                    {
                        NodeSharesTransferVM = new NodeSharesTransferViewModel();
                    }
                    return NodeSharesTransferVM;
                case NodeMarginTransfer:
                    if (NodeMarginTransferVM == null)
                    {
                        NodeMarginTransferVM = new NodeMarginTransferViewModel();
                    }
                    return NodeMarginTransferVM;
                case NodeContractQuotaTransfer:
                    if (NodeContractQuotaTransferVM == null)
                    {
                        NodeContractQuotaTransferVM = new NodeContractQuotaTransferViewModel();
                    }
                    return NodeContractQuotaTransferVM;
                case FileScanRepayment:
                    if (AutoScanRepaymentViewModelVM == null)
                        AutoScanRepaymentViewModelVM = new AutoScanRepaymentViewModel(unTradeKeyValues[name]);
                    return AutoScanRepaymentViewModelVM;
                case DailyContractTransactionInquiry:
                    if (CompactFlowQueryViewModelVM == null)
                        CompactFlowQueryViewModelVM = new CompactFlowQueryViewModel();
                    return CompactFlowQueryViewModelVM;
                case HistoricalContractFlowQuery:
                    if (HisCompactFlowQueryViewModelVM == null)
                        HisCompactFlowQueryViewModelVM = new HisCompactFlowQueryViewModel();
                    return HisCompactFlowQueryViewModelVM;
                // Group names such as "Trade" and any name without a case fall through to null,
                // which the caller treats as keeping the current content.
                default:
                    break;
            }
            return null;
        }

        /// <summary>
        /// 通过名称递归遍历获取ViewModel中树的叶子节点
        /// </summary>
        /// <param name="name"></param>
        /// <param name="nodes"></param>
        /// <returns></returns>
        private TreeNode GetNodeByNamePropertyFromNodes(string name, ObservableCollection<TreeNode> nodes)
        {
            // Null or empty collections end the recursion; leaves carry ChildNodes = null, so each
            // branch stops at its leaves.
            if (nodes == null || nodes.Count <= 0)
            {
                return null;
            }
            // Checks the whole current level first, then searches each child subtree in order and
            // returns the first match. For RzrqTrade no root node matches, so it descends into
            // Trade and finds the leaf there; null means the name is not in the tree.
            var tempNode = nodes.FirstOrDefault(a => a.Name.Equals(name));
            if (tempNode == null)
            {
                foreach (var item in nodes)
                {
                    tempNode = GetNodeByNamePropertyFromNodes(name, item.ChildNodes);
                    if (tempNode != null)
                    {
                        break;
                    }
                }
            }
            return tempNode;
        }
    }
}
