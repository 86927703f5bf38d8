/*
 * Runs a WPF screen for repaying credit-account interest by selling securities. It has three tabs:
 * tab 0 lists pending fee rows fetched through CATSCreditPendFeeAdapter, and tabs 1 and 2 show the
 * current account's credit contracts under different filters and amount rules. Selection managers
 * over each list write into the shared ReqVM, and each selection change rebuilds its contract or
 * fee list, CompactId, OccurBalance and SubmitCount. Changes to the tab, account, pay type or
 * contract manager recompute the totals, and changing the tab reloads that tab's data through this
 * object's own PropertyChanged. Batch commands build one request per selected row or per validated
 * CSV line and open a batch window.
 */
using MessageBoxUtils;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Reactive.Concurrency;
using System.Net.NetworkInformation;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Input.Manipulations;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.DataModel;
using WCATSWPF.ViewModel.Mine;
using WCATSWPF.ViewModel.Trade;
using static System.Runtime.InteropServices.JavaScript.JSType;
namespace WCATSWPF.ViewModel.FinancingMargin
{
    public class SellingSecuritiesToRepayInterestViewModel : BaseViewModel
    {
        /// <summary>
        /// Active tab. Tab 0 works on pending fee rows; tabs 1 and 2 work on contracts, with
        /// different filters and amount formulas.
        /// </summary>
        private int _SelectedTabItemIndex = 0;
        /// <summary>
        /// Position view of the current account. UpdatePositionsInfo sets it together with
        /// CreditCompactView, or sets an empty view when no credit position view is available.
        /// </summary>
        private SyncNeedListCollecitonView _CreditPositionView = null;
        private PendFeeView _PendFeeQueryView = null;
        private AccountComprehensiveInfoViewModel _AccountComprehensiveInfo = null;
        private AccountCreditCompactView _CreditCompactView = null;
        /// <summary>
        /// Contract manager taken from the position view. Its PropertyChanged events recompute the
        /// totals for the active contract tab.
        /// </summary>
        private AccountCreditCompactMngEx _CreditCompactMng;
        private PendFeeQueryRspListViewModel _PendFeeSelectItem = null;
        /// <summary>
        /// Selection manager over CreditCompactView. UpdatePositionsInfo replaces it on every call,
        /// so do not hold on to an old instance.
        /// </summary>
        private ItemsSelectionManager _SelectionManager;
        /// <summary>
        /// Selection manager over PendFeeQueryView. The constructor creates it once, and both
        /// UpdatePendFee and the pay-type handler reset its state.
        /// </summary>
        private ItemsSelectionManager _PendFeeSelectionManager;
        /// <summary>
        /// Bound to show the row check boxes. SelectPayTypeIndexChanged sets it to false for pay
        /// type 0 and to true for any other pay type.
        /// </summary>
        private bool _IsShowCheck = false;
        /// <summary>
        /// Most rows that one request may carry. Both selection handlers enforce it, and select-all
        /// keeps only the first 50 rows in view order.
        /// </summary>
        private const int _reqCount = 50;

        public AccountCreditEnsloSecuQtyMngEx EnsloSecuQtyMngSpcash { get; private set; }
        public AccountCreditEnsloSecuQtyMngEx EnsloSecuQtyMng { get; private set; }
        public AccountCreditCompactInterestView CompactView { get; private set; }
        public SyncNeedListCollecitonView CreditEnsloSecuQtyViewSpcash { get; private set; }
        public SyncNeedListCollecitonView CreditEnsloSecuQtyView { get; private set; }

        /// <summary>
        /// The setter raises PropertyChanged only when the index actually changes. The
        /// constructor's handler turns that into OnSelectedTabItemChanged, so setting the same
        /// index again does not reload anything.
        /// </summary>
        public int SelectedTabItemIndex
        {
            get { return _SelectedTabItemIndex; }
            set
            {
                if (_SelectedTabItemIndex != value)
                {
                    _SelectedTabItemIndex = value;
                    OnPropertyChanged(nameof(SelectedTabItemIndex));
                }
            }
        }
        public SyncNeedListCollecitonView CreditPositionView
        {
            get { return _CreditPositionView; }
            set
            {
                if (_CreditPositionView != value)
                {
                    _CreditPositionView = value;
                    OnPropertyChanged(nameof(CreditPositionView));
                }
            }
        }

        public PendFeeView PendFeeQueryView
        {
            get { return _PendFeeQueryView; }
            set
            {
                if (_PendFeeQueryView != value)
                {
                    _PendFeeQueryView = value;
                    OnPropertyChanged(nameof(PendFeeQueryView));
                }
            }
        }
        /// <summary>
        /// Request under construction and the state shared by every handler here: CompactId,
        /// OccurBalance, TotalNeedPayBalance, SubmitCount and the selected contract and fee lists.
        /// </summary>
        public SellingSecuritiesToRepayInterestReqViewModel ReqVM { get; private set; } = new SellingSecuritiesToRepayInterestReqViewModel(false);
        /// <summary>
        /// Backing list of pending fee rows, passed to PendFeeQueryView as its source.
        /// UpdatePendFee clears and refills it under _PendFeeLock.
        /// </summary>
        ObservableCollectionPlus<PendFeeQueryRspListViewModel> _QueryCreditPendfareRsp = new ObservableCollectionPlus<PendFeeQueryRspListViewModel>();
        public ObservableCollectionPlus<PendFeeQueryRspListViewModel> QueryCreditPendfareRsp
        {
            get { return this._QueryCreditPendfareRsp; }
            set
            {
                if (_QueryCreditPendfareRsp != value)
                {
                    this._QueryCreditPendfareRsp = value; OnPropertyChanged(nameof(QueryCreditPendfareRsp));
                }
            }
        }
        public AccountComprehensiveInfoViewModel AccountComprehensiveInfo
        {
            get { return _AccountComprehensiveInfo; }
            private set
            {
                if (_AccountComprehensiveInfo != value)
                {
                    _AccountComprehensiveInfo = value;
                    OnPropertyChanged(nameof(AccountComprehensiveInfo));
                }
            }
        }

        public AccountCreditCompactView CreditCompactView
        {
            get { return _CreditCompactView; }
            set
            {
                if (_CreditCompactView != value)
                {
                    _CreditCompactView = value;
                    OnPropertyChanged(nameof(CreditCompactView));
                }
            }
        }
        public AccountCreditCompactMngEx CreditCompactMng
        {
            get { return _CreditCompactMng; }
            private set
            {
                if (_CreditCompactMng != value)
                {
                    _CreditCompactMng = value;
                    OnPropertyChanged(nameof(CreditCompactMng));
                }
            }
        }
        /// <summary>
        /// Setting a different item raises PropertyChanged and then calls PendFeeSelectItemChanged.
        /// </summary>
        public PendFeeQueryRspListViewModel PendFeeSelectItem
        {
            get { return _PendFeeSelectItem; }
            set
            {
                if (_PendFeeSelectItem != value)
                {
                    _PendFeeSelectItem = value;
                    OnPropertyChanged(nameof(PendFeeSelectItem));
                    PendFeeSelectItemChanged();
                }
            }
        }
        public ItemsSelectionManager SelectionManager
        {
            get { return _SelectionManager; }
            set { this.UpdateProperty(ref _SelectionManager, value); }
        }
        public ItemsSelectionManager PendFeeSelectionManager
        {
            get { return _PendFeeSelectionManager; }
            set { this.UpdateProperty(ref _PendFeeSelectionManager, value); }
        }
        public bool IsShowCheck
        {
            get { return _IsShowCheck; }
            set { this.UpdateProperty(ref _IsShowCheck, value); }
        }

        public string Title { get; set; } = string.Empty;
        /// <summary>
        /// Lock object handed to PendFeeQueryView along with the fee list. UpdatePendFee holds it
        /// while it clears and inserts rows.
        /// </summary>
        public object _PendFeeLock { get; private set; } = new object();
        /// <summary>
        /// The order matters. Handlers are attached first, so that the OnSelectedTabItemChanged
        /// call below, with tab 0 as the default, already starts UpdatePendFee. That first
        /// UpdatePendFee call runs before PendFeeSelectionManager exists, which is why
        /// UpdatePendFee checks that manager for null.
        /// </summary>
        public SellingSecuritiesToRepayInterestViewModel(string title)
        {
            Title = title;
            // When the user switches credit account, AccountChanged reloads the data of the active
            // tab.
            ReqVM.CreditAccountComprehensiveInfo.AccountChanged += AccountChanged;
            // Routes this object's own SelectedTabItemIndex notifications to
            // OnSelectedTabItemChanged.
            PropertyChanged += CashInterestRepaymentView_PropertyChanged;

            AccountComprehensiveInfo = new WCATSWPF.ViewModel.Trade.CreditAccountComprehensiveInfoViewModel();

            PendFeeQueryView = PendFeeView.CreatePendFeeView(_QueryCreditPendfareRsp, _PendFeeLock);
            // Subscribes by event name through WeakEventManager, so the view holds only a weak
            // reference to this view model. The handler resets the fee request when the current
            // item stops being a fee row.
            System.Windows.WeakEventManager<SyncNeedListCollecitonView, EventArgs>.AddHandler(PendFeeQueryView, "CurrentChanged", OnCurrentPendFeeViewCurrentChanged);
            PendFeeQueryView.InitSelectionManager();
            PendFeeQueryView.TargetDesc = PendFeeView.SellSecuritiesTarget;
            OnSelectedTabItemChanged();
            (ReqVM.CreditAccountComprehensiveInfo.CurrentAccountPositionView as AccountCreditPositionView)?.CompactView.InitSelectionManager();
            // A pay-type change clears selections and recomputes the payable total for the active
            // tab.
            ReqVM.SelectPayTypeIndexChanged += SelectPayTypeIndexChanged;
            PendFeeSelectionManager = new ItemsSelectionManager(this.PendFeeQueryView, new object());
            PendFeeSelectionManager.EditCommand.Execute("0");
            // Both handlers go on the fee manager created just above. These subscriptions happen
            // once, unlike the contract manager's, which are redone in UpdatePositionsInfo.
            PendFeeSelectionManager.SelectionChanged += PendFeeSelectionManager_SelectionChanged;
            PendFeeSelectionManager.IsAllSelectedChanged += PendFeeSelectionManager_IsAllSelectedChanged;
        }

        /// <summary>
        /// Runs the tab-specific reload again each time the view loads, so the fee list or the
        /// contract filter reflects the current account.
        /// </summary>
        protected override void OnLoad(object param)
        {
            OnSelectedTabItemChanged();
        }

        /// <summary>
        /// Unchecking select-all clears the contract list and sets SubmitCount to 0. Checking it
        /// with more than _reqCount rows sets IsAllSelected to null and unselects every row from
        /// index 50 onward. For example, 80 visible rows leave rows 0 to 49 selected and 50 to 79
        /// cleared.
        /// </summary>
        private void SelectionManager_IsAllSelectedChanged(object sender, EventArgs e)
        {
            if (SelectionManager.IsAllSelected == false)
            {
                ReqVM.ListContractCompacts.Clear();
                ReqVM.SubmitCount = 0;
            }
            else
            {
                if (CreditCompactView.Count > _reqCount)
                {
                    SelectionManager.IsAllSelected = null;
                    for (int i = _reqCount; i < CreditCompactView.Count; i++)
                    {
                        var v = CreditCompactView.GetItemAt(i) as AccountCreditCompactViewModel;
                        if (v != null)
                        {
                            v.IsSelected = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the contract part of ReqVM from the current selection. Past the cap, the
        /// current item is unselected and dropped from the local list, which undoes the row the
        /// user just touched.
        /// </summary>
        private void SelectionManager_SelectionChanged()
        {
            var selectedItems = SelectionManager.GetSelectedItems<AccountCreditCompactViewModel>();
            if (selectedItems.Count > _reqCount)
            {
                MessageBoxUtils.WPFMessageBox.Show($"单次最多只能选择{_reqCount}支合约", ExtensionMethods.GetExtensionById("Res_Remind"), true);
                var currentitem = CreditCompactView.CurrentItem as AccountCreditCompactViewModel;
                if (currentitem != null)
                {
                    currentitem.IsSelected = false;
                    selectedItems.Remove(currentitem);
                }

            }

            // Clears before recomputing, so the list matches only the current selection. On tab 0
            // it stays empty and SubmitCount ends at 0.
            ReqVM.ListContractCompacts.Clear();
            ReqVM.Req.OccurBalance = 0;

            // Tab 1 owes balance plus interest. For example, contracts with balance 1000 and
            // interest 20, and balance 0 and interest 5, give an OccurBalance of 1025.
            if (SelectedTabItemIndex == 1)
            {
                var TotalNeedPayBalance = 0.0;
                if (selectedItems != null)
                {
                    if (selectedItems.Count > 1)
                    {
                        // With several contracts selected, CompactId is blank and the individual
                        // ids travel in ListContractCompacts.
                        ReqVM.Req.CompactId = "";
                        selectedItems.ToList().ForEach(a =>
                        {
                            TotalNeedPayBalance = TotalNeedPayBalance + a.Real_compact_balance + a.Real_compact_interest;
                        });
                    }
                    else if (selectedItems.Count == 1)
                    {
                        // A single selection puts its own Compact_id in the request.
                        ReqVM.Req.CompactId = selectedItems[0].Compact_id;
                        TotalNeedPayBalance = selectedItems[0].Real_compact_balance + selectedItems[0].Real_compact_interest;
                    }
                    else if (selectedItems.Count == 0)
                    {
                        ReqVM.Req.CompactId = "";
                    }
                    ReqVM.Req.OccurBalance = TotalNeedPayBalance;
                    ReqVM.ListContractCompacts.AddRange(selectedItems);
                }
            }
            else if (SelectedTabItemIndex == 2)
            {
                if (selectedItems != null)
                {
                    var TotalNeedPayBalance = 0.0;
                    if (selectedItems.Count > 1)
                    {
                        ReqVM.Req.CompactId = "";
                        selectedItems.ToList().ForEach(a =>
                        {
                            TotalNeedPayBalance = TotalNeedPayBalance + a.Real_compact_interest;
                        });
                    }
                    else if (selectedItems.Count == 1)
                    {
                        ReqVM.Req.CompactId = selectedItems[0].Compact_id;
                        TotalNeedPayBalance = selectedItems[0].Real_compact_interest;
                    }
                    else
                    {
                        ReqVM.Req.CompactId = "";
                    }
                    ReqVM.Req.OccurBalance = TotalNeedPayBalance;
                    ReqVM.ListContractCompacts.AddRange(selectedItems);
                }
            }
            // SubmitCount equals the number of contracts kept after the cap check.
            ReqVM.SubmitCount = ReqVM.ListContractCompacts.Count;
        }
        /// <summary>
        /// Same rules as the contract select-all handler, applied to the pending fee list and
        /// ReqVM.ListPendFees.
        /// </summary>
        private void PendFeeSelectionManager_IsAllSelectedChanged(object sender, EventArgs e)
        {
            if (PendFeeSelectionManager.IsAllSelected == false)
            {
                ReqVM.ListPendFees.Clear();
                ReqVM.SubmitCount = 0;
            }
            else
            {
                if (PendFeeQueryView.Count > _reqCount)
                {
                    PendFeeSelectionManager.IsAllSelected = null;
                    for (int i = _reqCount; i < PendFeeQueryView.Count; i++)
                    {
                        var v = PendFeeQueryView.GetItemAt(i) as PendFeeQueryRspListViewModel;
                        if (v != null)
                        {
                            v.IsSelected = false;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Rebuilds the fee part of ReqVM. Pend_fare is a string, and only values passing
        /// IsDoubleNotNaN are added. For example, "12.5", "abc" and "7.5" sum to 20.
        /// </summary>
        private void PendFeeSelectionManager_SelectionChanged()
        {
            var selectedItems = PendFeeSelectionManager.GetSelectedItems<PendFeeQueryRspListViewModel>();
            if (selectedItems.Count > _reqCount)
            {
                MessageBoxUtils.WPFMessageBox.Show($"单次最多只能选择{_reqCount}支合约", ExtensionMethods.GetExtensionById("Res_Remind"), true);
                var currentitem = PendFeeQueryView.CurrentItem as PendFeeQueryRspListViewModel;
                if (currentitem != null)
                {
                    currentitem.IsSelected = false;
                    selectedItems.Remove(currentitem);
                }
            }

            ReqVM.ListPendFees.Clear();
            ReqVM.Req.OccurBalance = 0;
            // Off tab 0, ListPendFees stays empty, so SubmitCount becomes 0.
            if (SelectedTabItemIndex == 0 && selectedItems != null)
            {
                var TotalNeedPayBalance = 0.0;
                if (selectedItems.Count > 1)
                {
                    ReqVM.Req.CompactId = "";
                    selectedItems.ToList().ForEach(a =>
                    {
                        if (a.Pend_fare.IsDoubleNotNaN())
                        {
                            TotalNeedPayBalance = TotalNeedPayBalance + Double.Parse(a.Pend_fare);
                        }
                    });
                }
                else if (selectedItems.Count == 1)
                {
                    // A single fee row uses Pendfare_id as the request's CompactId.
                    ReqVM.Req.CompactId = selectedItems[0].Pendfare_id;
                    if (selectedItems[0].Pend_fare.IsDoubleNotNaN())
                    {
                        TotalNeedPayBalance = Double.Parse(selectedItems[0].Pend_fare);
                    }
                }
                else
                {
                    ReqVM.Req.CompactId = "";
                }
                ReqVM.Req.OccurBalance = TotalNeedPayBalance;
                ReqVM.ListPendFees.AddRange(selectedItems);
            }
            ReqVM.SubmitCount = ReqVM.ListPendFees.Count;
        }
        /// <summary>
        /// When the current item is no longer a fee row (none, or another type), the fee request is
        /// reset and SubmitCount drops to 0.
        /// </summary>
        private void OnCurrentPendFeeViewCurrentChanged(object sender, EventArgs e)
        {
            if (((ICollectionView)sender).CurrentItem is not PendFeeQueryRspListViewModel)
            {
                ReqVM.ListPendFees.Clear();
                ReqVM.Req.OccurBalance = 0;
                ReqVM.Req.CompactId = "";
                ReqVM.SubmitCount = ReqVM.ListPendFees.Count;
            }
        }
        private void PendFeeSelectItemChanged()
        {
        }
        /// <summary>
        /// Tabs 1 and 2 refilter the contracts for the new account, and tab 0 requeries its pending
        /// fees.
        /// </summary>
        private void AccountChanged(object? sender, EventArgs e)
        {
            if (SelectedTabItemIndex == 1 || SelectedTabItemIndex == 2)
            {
                UpdatePositionsInfo();
            }
            else
            {
                UpdatePendFee();
            }
        }

        /// <summary>
        /// Pay type 0 hides the check boxes, clears every selection and sets OccurBalance to the
        /// total of all visible rows. Any other pay type shows the check boxes, clears selections,
        /// keeps the full total in TotalNeedPayBalance and sets OccurBalance to 0 until rows are
        /// picked. For example, tab 2 with interests 3 and 4 gives 7 and 7 under type 0, and 7 and
        /// 0 otherwise.
        /// </summary>
        private void SelectPayTypeIndexChanged(object? sender, EventArgs e)
        {
            if (ReqVM.SelectPayTypeIndex == 0)
            {
                IsShowCheck = false;
                ReqVM.Req.CompactId = "";
                // The contract selection manager is null until UpdatePositionsInfo has run.
                if (SelectionManager != null)
                {
                    SelectionManager.IsAllSelected = false;
                    foreach (var item in CreditCompactView)
                    {
                        var v = item as AccountCreditCompactViewModel;
                        if (v != null)
                        {
                            v.IsSelected = false;
                        }
                    }
                }
                if (PendFeeSelectionManager != null)
                {
                    PendFeeSelectionManager.IsAllSelected = false;
                   _QueryCreditPendfareRsp.ToList().ForEach(a =>
                    {
                        a.IsSelected = false;
                    });
                }
                // The total counts every row, selected or not, because pay type 0 repays the whole
                // list.
                if (SelectedTabItemIndex == 0)
                {
                    var TotalNeedPayBalance = 0.0;
                   _QueryCreditPendfareRsp.ToList().ForEach(a =>
                    {
                        if (a.Pend_fare.IsDoubleNotNaN())
                        {
                            TotalNeedPayBalance = TotalNeedPayBalance + Double.Parse(a.Pend_fare);
                        }
                    });
                    ReqVM.TotalNeedPayBalance = TotalNeedPayBalance;
                    ReqVM.Req.OccurBalance = ReqVM.TotalNeedPayBalance;
                }
                else
                {
                    var TotalNeedPayBalance = 0.0;
                    // CreditCompactView enumerates only rows that pass the current tab's filter,
                    // so the sum follows what the grid shows.
                    foreach (var item in CreditCompactView)
                    {
                        var v = item as AccountCreditCompactViewModel;
                        if (SelectedTabItemIndex == 1)
                        {
                            if (v != null)
                            {
                                TotalNeedPayBalance = TotalNeedPayBalance + v.Real_compact_balance + v.Real_compact_interest;
                            }
                        }
                        else if (SelectedTabItemIndex == 2)
                        {
                            TotalNeedPayBalance = TotalNeedPayBalance + v.Real_compact_interest;
                        }
                    }
                    ReqVM.TotalNeedPayBalance = TotalNeedPayBalance;
                    ReqVM.Req.OccurBalance = ReqVM.TotalNeedPayBalance;
                }
            }
            else
            {
                IsShowCheck = true;
                var Totalbalance = 0.0;
                // The same per-tab formulas as the selection handlers, here summed over every
                // visible row.
                if (SelectedTabItemIndex == 1)
                {
                    if (SelectionManager != null)
                    {
                        SelectionManager.IsAllSelected = false;
                        foreach (var item in CreditCompactView)
                        {
                            var v = item as AccountCreditCompactViewModel;
                            if (v != null)
                            {
                                v.IsSelected = false;
                                Totalbalance = Totalbalance + v.Real_compact_balance + v.Real_compact_interest;
                            }
                        }
                    }
                }
                else if (SelectedTabItemIndex == 2)
                {
                    if (SelectionManager != null)
                    {
                        SelectionManager.IsAllSelected = false;
                        foreach (var item in CreditCompactView)
                        {
                            var v = item as AccountCreditCompactViewModel;
                            if (v != null)
                            {
                                v.IsSelected = false;
                                Totalbalance = Totalbalance + v.Real_compact_interest;
                            }
                        }
                    }
                }
                else if (SelectedTabItemIndex == 0)
                {
                    if (PendFeeSelectionManager != null)
                    {
                        // An empty fee list puts select-all in the null state, the same as
                        // UpdatePendFee does for an empty query result.
                        if (_QueryCreditPendfareRsp.Count == 0)
                        {
                            PendFeeSelectionManager.IsAllSelected = null;
                        }
                        else
                        {
                            PendFeeSelectionManager.IsAllSelected = false;
                        }
                       _QueryCreditPendfareRsp.ToList().ForEach(a =>
                        {
                            a.IsSelected = false;
                            if (a.Pend_fare.IsDoubleNotNaN())
                            {
                                Totalbalance = Totalbalance + Double.Parse(a.Pend_fare);
                            }
                        });
                    }
                }
                // Only the informational total is set. OccurBalance stays 0 until the selection
                // handlers fill it.
                ReqVM.TotalNeedPayBalance = Totalbalance;
                ReqVM.Req.OccurBalance = 0;
            }
        }

        /// <summary>
        /// Installs the active tab's filter on the current account's contract view and exposes that
        /// view with a fresh selection manager. It also hooks and refreshes the contract manager.
        /// When there is no account, or the position view is not an AccountCreditPositionView, it
        /// falls through to empty views and zero totals.
        /// </summary>
        private void UpdatePositionsInfo()
        {
            var account = ReqVM.CreditAccountComprehensiveInfo.CurrentAccount;
            if (account != null)
            {
                // 只显示当前的一个账户
                SyncNeedListCollecitonView creditPositionView = ReqVM.CreditAccountComprehensiveInfo.CurrentAccountPositionView!;
                // This early return, and the one for a missing CompactView, leave the previous
                // views and totals in place; only the fall-through path resets them.
                if (creditPositionView == null) return;
                if (creditPositionView != null)
                {
                    if (creditPositionView is AccountCreditPositionView)
                    {
                        AccountCreditCompactView compactview = (creditPositionView as AccountCreditPositionView)!.CompactView;
                        if (compactview == null) return;
                        if (compactview != null)
                        {
                            // Account and type are copied into locals, so the filter keeps
                            // comparing against the account current at install time.
                            string acc = account.Account;
                            string actetype = account.AcctType;
                            // Holds the view's SyncObject and defers refresh, so the filter and
                            // live-filtering changes apply in one refresh.
                            lock (compactview.SyncObject)
                            {
                                using (compactview.DeferRefresh())
                                {
                                    compactview.IsLiveFiltering = true;
                                    // Tab 1 keeps this account's contracts with type "2" and
                                    // status "0" that still owe a positive balance or interest.
                                    // For example, a contract with balance 0 and interest 0 is
                                    // hidden.
                                    if (SelectedTabItemIndex == 1)
                                    {
                                        compactview.Filter = item =>
                                        {
                                            AccountCreditCompactViewModel vm = item as AccountCreditCompactViewModel;
                                            return vm.Account == acc && vm.AccountType == actetype && vm.Compact_type == "2" && vm.Compact_status == "0" && (vm.Real_compact_balance > 0 || vm.Real_compact_interest > 0);
                                        };
                                    }
                                    else if (SelectedTabItemIndex == 2)
                                    {
                                        // Tab 2 widens the type test to "0", "1" with source "0",
                                        // or "2". It keeps the same status test and the same
                                        // positive-amount test.
                                        compactview.Filter = item =>
                                        {
                                            AccountCreditCompactViewModel vm = item as AccountCreditCompactViewModel;
                                            if (vm.Account == acc && vm.AccountType == actetype && (vm.Compact_type == "0" || (vm.Compact_type == "1" && vm.Compact_source == "0") || vm.Compact_type == "2") && vm.Compact_status == "0")
                                            {
                                                return vm.Real_compact_balance > 0 || vm.Real_compact_interest > 0;
                                            }
                                            return false;
                                        };
                                    }
                                }
                            }
                            // Leaves the view with no current item after the filter change.
                            compactview.MoveCurrentToPosition(-1);
                        }
                        CreditCompactView = compactview;
                        // Each call creates a new manager over the view and clears select-all
                        // before attaching the two handlers.
                        SelectionManager = new ItemsSelectionManager(this.CreditCompactView, new object());
                        SelectionManager.EditCommand.Execute("0");
                        SelectionManager.IsAllSelected = false;
                        SelectionManager.SelectionChanged += SelectionManager_SelectionChanged;
                        SelectionManager.IsAllSelectedChanged += SelectionManager_IsAllSelectedChanged;

                        CreditPositionView = creditPositionView;
                        // Refreshing the manager reloads contract data, and its PropertyChanged
                        // then recomputes TotalNeedPayBalance.
                        CreditCompactMng = (CreditPositionView as AccountCreditPositionView).CreditCompactMng;
                        CreditCompactMng?.Refresh();
                        if (CreditCompactMng != null)
                        {
                            CreditCompactMng.PropertyChanged += CreditCompactMng_PropertyChanged;
                        }
                        CreditCompactView.TargetDesc = "ContractInterest";
                        return;
                    }
                }
            }
            // Empty views keep the bindings non-null. A null CreditCompactMng means no
            // contract-driven total updates, and the totals are zeroed. This path attaches no
            // select-all handler.
            CreditCompactView = AccountCreditCompactView.CreateCompactView(new ArrayList(0), new object());
            CreditPositionView = SyncNeedListCollecitonView.SafeCreateView(new ArrayList(0), new object());
            CreditCompactMng = null;
            CreditCompactView.TargetDesc = "ContractInterest";
            SelectionManager = new ItemsSelectionManager(this.CreditCompactView, new object());
            SelectionManager.EditCommand.Execute("0");
            SelectionManager.IsAllSelected = false;
            SelectionManager.SelectionChanged += SelectionManager_SelectionChanged;
            ReqVM.TotalNeedPayBalance = 0.0;
            ReqVM.Req.OccurBalance = ReqVM.TotalNeedPayBalance;
        }

        /// <summary>
        /// Any property change on the contract manager recomputes the active tab's total over the
        /// visible rows and unselects them, so a data update drops the user's contract selection.
        /// OccurBalance takes the total only when pay type is 0.
        /// </summary>
        private void CreditCompactMng_PropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            if (CreditCompactView != null && CreditCompactView.Count > 0)
            {
                var TotalNeedPayBalance = 0.0;
                // Reads CurrentAccount directly, so this path expects an account to be set
                // whenever the view has rows.
                string acc = ReqVM.CreditAccountComprehensiveInfo.CurrentAccount.Account;
                string actetype = ReqVM.CreditAccountComprehensiveInfo.CurrentAccount.AcctType;
                if (SelectedTabItemIndex == 1)
                {
                    foreach (var item in CreditCompactView)
                    {
                        var v = item as AccountCreditCompactViewModel;
                        if (v.Account == acc && v.AccountType == actetype && v.Compact_type == "2" && v.Compact_status == "0")
                        {
                            v.IsSelected = false;
                            TotalNeedPayBalance = TotalNeedPayBalance + v.Real_compact_balance + v.Real_compact_interest;
                        }
                    }
                }
                else if (SelectedTabItemIndex == 2)
                {
                    foreach (var item in CreditCompactView)
                    {
                        var v = item as AccountCreditCompactViewModel;
                        if (v.Account == acc && v.AccountType == actetype &&
                            (v.Compact_type == "0" || (v.Compact_type == "1" && v.Compact_source == "0") || v.Compact_type == "2") && v.Compact_status == "0")
                        {
                            v.IsSelected = false;
                            TotalNeedPayBalance = TotalNeedPayBalance + v.Real_compact_interest;
                        }
                    }
                }
                // The full total is stored regardless of pay type, and OccurBalance follows the
                // same rule as in SelectPayTypeIndexChanged.
                ReqVM.TotalNeedPayBalance = TotalNeedPayBalance;
                if (ReqVM.SelectPayTypeIndex == 0)
                {
                    ReqVM.Req.OccurBalance = ReqVM.TotalNeedPayBalance;
                }
                else
                {
                    ReqVM.Req.OccurBalance = 0;
                }
            }
            else
            {
                // No visible contracts means nothing is owed on this tab, so both amounts are
                // zero.
                ReqVM.TotalNeedPayBalance = 0.0;
                ReqVM.Req.OccurBalance = ReqVM.TotalNeedPayBalance;
            }
        }

        /// <summary>
        /// Refresh command for pending fees. CanExecute is false while a query is running, which
        /// blocks overlapping queries from the button.
        /// </summary>
        ICommand _PendFeeRefreshCommand;
        public ICommand PendFeeRefreshCommand
        {
            get
            {
                if (_PendFeeRefreshCommand == null)
                {
                    _PendFeeRefreshCommand = new RelayCommand(param =>
                    {
                        UpdatePendFee();
                    }, param =>
                    {
                        return !IsQueryingPendFee;
                    });
                }
                return _PendFeeRefreshCommand;
            }
        }

        bool _IsQueryingPendFee;

        public bool IsQueryingPendFee
        {
            get => _IsQueryingPendFee;
            set
            {
                if (_IsQueryingPendFee != value)
                {
                    _IsQueryingPendFee = value;
                    OnPropertyChanged(nameof(IsQueryingPendFee));
                }
            }
        }
        /// <summary>
        /// async void, so callers cannot await it. IsQueryingPendFee disables the refresh command
        /// while a query is running. An exception from the query is shown and the flag is cleared.
        /// </summary>
        public async void UpdatePendFee()
        {
            // The flag is set before the await, so the refresh command is disabled for the whole
            // query.
            IsQueryingPendFee = true;
            // Selection state is reset first, so counts from the old rows do not carry over to the
            // new ones.
            if (PendFeeSelectionManager != null)
            {
                PendFeeSelectionManager.SelectedCount = 0;
                PendFeeSelectionManager.IsAllSelected = false;
            }
            try
            {
            // With no current account nothing is queried, and the old rows remain.
            if (ReqVM.CreditAccountComprehensiveInfo.CurrentAccount != null)
            {
                var rows = await CATSCreditPendFeeAdapter.Query(ReqVM.CreditAccountComprehensiveInfo.CurrentAccount.AcctType, ReqVM.CreditAccountComprehensiveInfo.CurrentAccount.Account);
                // Holds the lock shared with PendFeeQueryView while the rows are cleared and
                // inserted.
                lock (_PendFeeLock)
                {
                    this._QueryCreditPendfareRsp.Clear();
                    if (rows != null && rows.Count > 0)
                    {
                        var TotalNeedPayBalance = 0.0;
                        // The total covers every returned row with a numeric Pend_fare, but only
                        // rows whose value is nonzero are inserted. For example, "10", "0" and "x"
                        // give a total of 10 and one visible row.
                        rows.ForEach(a =>
                        {
                            a.IsSelected = false;
                            if (a.Pend_fare.IsDoubleNotNaN())
                            {
                                TotalNeedPayBalance = TotalNeedPayBalance + Double.Parse(a.Pend_fare);
                            }
                        });
                        ReqVM.TotalNeedPayBalance = TotalNeedPayBalance;

                        // Pay type 0 repays everything, so OccurBalance takes the total. Other pay
                        // types wait for a selection.
                        if (ReqVM.SelectPayTypeIndex == 0)
                        {
                            ReqVM.Req.OccurBalance = ReqVM.TotalNeedPayBalance;
                        }
                        else
                        {
                            ReqVM.Req.OccurBalance = 0;
                        }

                        this._QueryCreditPendfareRsp.InsertRange(rows.FindAll(a => a.Pend_fare.IsDoubleNotNaN() && Double.Parse(a.Pend_fare) != 0));
                    }
                    else
                    {
                        // An empty result puts select-all in the null state and zeroes both
                        // amounts.
                        if (PendFeeSelectionManager != null)
                        {
                            PendFeeSelectionManager.IsAllSelected = null;
                        }
                        ReqVM.TotalNeedPayBalance = 0.0;
                        ReqVM.Req.OccurBalance = ReqVM.TotalNeedPayBalance;
                    }
                }
            }
            }
            catch (Exception ex)
            {
                WPFMessageBox.Show(ex.Message, true);
            }

            // Runs after success or after the error message. Invalidating on the dispatcher makes
            // WPF query CanExecute again, so the refresh button becomes enabled.
            IsQueryingPendFee = false;
            await Application.Current.Dispatcher.BeginInvoke(() =>
            {
                CommandManager.InvalidateRequerySuggested();
            });
        }

        /// <summary>
        /// Turns this object's own SelectedTabItemIndex notifications into a reload.
        /// </summary>
        private void CashInterestRepaymentView_PropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(SelectedTabItemIndex))
            {
                OnSelectedTabItemChanged();
            }
        }

        /// <summary>
        /// Resets the request for the new tab. It blanks CompactId, sets SubmitCount to 0, sets
        /// InterestType from a resource string and reloads the tab's data. Tab 1 also sets
        /// ReqVM.SelectPayTypeIndex to 1 before loading.
        /// </summary>
        private void OnSelectedTabItemChanged()
        {
            ReqVM.Req.CompactId = "";
            if (SelectedTabItemIndex == 0)
            {
                ReqVM.SubmitCount = 0;
                ReqVM.InterestType = ExtensionMethods.GetExtensionById("Res_ToBeDeducted");
                UpdatePendFee();
            }
            else if (SelectedTabItemIndex == 1)
            {
                ReqVM.SubmitCount = 0;
                ReqVM.SelectPayTypeIndex = 1;
                ReqVM.InterestType = ExtensionMethods.GetExtensionById("Res_OtherLiabilities");
                UpdatePositionsInfo();
            }
            else if (SelectedTabItemIndex == 2)
            {
                ReqVM.SubmitCount = 0;
                ReqVM.InterestType = ExtensionMethods.GetExtensionById("Res_ContractInterest");
                UpdatePositionsInfo();
            }
            // Copied last, so ReqVM carries the tab that the reload just used.
            ReqVM.SelectedTabItemIndex = SelectedTabItemIndex;
        }

        /// <summary>
        /// CSV batch for contracts. The user picks a file, ImportCSV validates it against loaded
        /// data, and each entry becomes its own request shown in a batch window. Any exception,
        /// including ImportCSV's combined error list, ends in a message box.
        /// </summary>
        ICommand _SellingSecuritiesToRepayInterestCsvBatchReqCommand;
        public ICommand SellingSecuritiesToRepayInterestCsvBatchReqCommand
        {
            get
            {
                if (_SellingSecuritiesToRepayInterestCsvBatchReqCommand == null)
                {
                    _SellingSecuritiesToRepayInterestCsvBatchReqCommand = new RelayCommand(param =>
                    {
                        try
                        {
                            string filePath;
                            if (!DlgHelper.OpenCsvFileDialog(out filePath)) return;

                            // Walks ContentPresenter ancestors of the command parameter and takes
                            // the first DataContext of this type. A parameter that is not a
                            // DependencyObject yields null.
                            SellingSecuritiesToRepayInterestViewModel? vm = param is DependencyObject d ? Helpers.EnumerateParent<ContentPresenter>(d).Select(p => new { p, vm = p.DataContext as SellingSecuritiesToRepayInterestViewModel }).Where(a => a.vm != null).Select(a => a.vm).FirstOrDefault() : null;
                            var v = new SellingSecuritiesToRepayInterestBatchCsvReqViewModel(ImportCSV(filePath, vm).Select(p =>
                            {
                                var req = new SellingSecuritiesToRepayInterestReqViewModel(false)
                                {
                                    Req = { 
                                        CompactId = p.CompactId
                                    }
                                };
                                req.Req.SetAccount(p.Account, p.AcctType);
                                req.Req.Symbol = p.FullSymbol;
                                req.TotalNeedPayBalance = p.TotalNeedPayBalance;
                                req.Req.OccurBalance = p.OccurBalance;
                                // Every request records the current tab, which also decides the
                                // window title below.
                                req.SelectedTabItemIndex = SelectedTabItemIndex;
                                return req;
                            }).ToList());

                            SellingSecuritiesToRepayInterestBatchReqViewModel.ShowView(v, 650, SelectedTabItemIndex == 1 ? "卖券还息-批量归还其他负债" : "批量卖券还息");
                        }
                        catch (Exception ex)
                        {
                            WPFMessageBox.Show(ex.Message, true);
                        }
                    }, param =>
                    {
                        return true;
                    });
                }
                return _SellingSecuritiesToRepayInterestCsvBatchReqCommand;
            }
        }


        /// <summary>
        /// Batch from checked contracts. Rows come from CreditCompactView's own SelectionManager
        /// and are filtered again on IsSelected. An empty result throws a resource message, which
        /// the catch displays.
        /// </summary>
        ICommand _SellingSecuritiesToRepayInterestBatchReqCommand;
        public ICommand SellingSecuritiesToRepayInterestBatchReqCommand
        {
            get
            {
                if (_SellingSecuritiesToRepayInterestBatchReqCommand == null)
                {
                    _SellingSecuritiesToRepayInterestBatchReqCommand = new RelayCommand(param =>
                    {
                        try
                        {
                            if (CreditCompactView == null)
                            {
                                return;
                            }
                            var requests = CreditCompactView.SelectionManager.GetSelectedItems<AccountCreditCompactViewModel>().Where(x => x.IsSelected).ToList();
                            if (requests.Count <= 0)
                            {
                                throw new Exception(ExtensionMethods.GetExtensionById("Res_CheckAtLeastOneRecord"));
                            }

                            var vm = new SellingSecuritiesToRepayInterestBatchReqViewModel(requests.Select(p =>
                            {
                                var v = new SellingSecuritiesToRepayInterestReqViewModel(false);
                                v.Req.CompactId = p.Compact_id;
                                v.Req.Symbol = p.FullSymbol;
                                // The amount depends on the contract type, not the tab. For
                                // example, type "2" with balance 1000 and interest 20 gives 1020,
                                // and type "0" with the same figures gives 20.
                                v.TotalNeedPayBalance = p.Compact_type == "2" ? p.Real_compact_balance + p.Real_compact_interest : p.Real_compact_interest;
                                // Each request repays its full amount, independent of ReqVM's pay
                                // type.
                                v.Req.OccurBalance = v.TotalNeedPayBalance;
                                v.Req.SetAccount(p.Account, p.AccountType);
                                v.SelectedTabItemIndex = SelectedTabItemIndex;
                                return v;
                            }).ToList(), false);
                            // Ends editing on the view's selection manager when the batch window
                            // closes.
                            vm.RequestClose += (s, e) =>
                            {
                                CreditCompactView.SelectionManager.IsEditingIteration = false;
                            };

                            SellingSecuritiesToRepayInterestBatchReqViewModel.ShowView(vm, 600, SelectedTabItemIndex == 1 ? "卖券还息-批量归还其他负债" : "批量卖券还息");
                        }
                        catch (Exception ex)
                        {
                            WPFMessageBox.Show(ex.Message, true);
                        }
                    }, param =>
                    {
                        return true;
                    });
                }
                return _SellingSecuritiesToRepayInterestBatchReqCommand;
            }
        }


        /// <summary>
        /// Same CSV flow as the contract batch command. ImportCSV decides by the active tab whether
        /// rows are matched against fee rows or contracts, and only the window title differs here.
        /// </summary>
        ICommand _PendFareCsvBatchReqCommand;
        public ICommand PendFareCsvBatchReqCommand
        {
            get
            {
                if (_PendFareCsvBatchReqCommand == null)
                {
                    _PendFareCsvBatchReqCommand = new RelayCommand(param =>
                    {
                        try
                        {
                            string filePath;
                            if (!DlgHelper.OpenCsvFileDialog(out filePath)) return;

                            SellingSecuritiesToRepayInterestViewModel? vm = param is DependencyObject d ? Helpers.EnumerateParent<ContentPresenter>(d).Select(p => new { p, vm = p.DataContext as SellingSecuritiesToRepayInterestViewModel }).Where(a => a.vm != null).Select(a => a.vm).FirstOrDefault() : null;
                            var v = new SellingSecuritiesToRepayInterestBatchCsvReqViewModel(ImportCSV(filePath, vm).Select(p =>
                            {
                                var req = new SellingSecuritiesToRepayInterestReqViewModel(false)
                                {
                                    Req = {
                                        CompactId = p.CompactId
                                    }
                                };
                                req.Req.SetAccount(p.Account, p.AcctType);
                                req.Req.Symbol = p.FullSymbol;
                                req.TotalNeedPayBalance = p.TotalNeedPayBalance;
                                req.Req.OccurBalance = p.OccurBalance;
                                req.SelectedTabItemIndex = SelectedTabItemIndex;
                                return req;
                            }).ToList());

                            SellingSecuritiesToRepayInterestBatchReqViewModel.ShowView(v, 650, ExtensionMethods.GetExtensionById("Res_CSVBatchReturnToBeDeducted"));
                        }
                        catch (Exception ex)
                        {
                            WPFMessageBox.Show(ex.Message, true);
                        }
                    }, param =>
                    {
                        return true;
                    });
                }
                return _PendFareCsvBatchReqCommand;
            }
        }


        /// <summary>
        /// Batch from checked fee rows in PendFeeQueryView's own selection manager. An empty
        /// selection throws a resource message, which the catch displays.
        /// </summary>
        ICommand _PendFareBatchReqCommand;
        public ICommand PendFareBatchReqCommand
        {
            get
            {
                if (_PendFareBatchReqCommand == null)
                {
                    _PendFareBatchReqCommand = new RelayCommand(param =>
                    {
                        try
                        {
                            if (PendFeeQueryView == null)
                            {
                                return;
                            }
                            var requests = PendFeeQueryView.SelectionManager.GetSelectedItems<PendFeeQueryRspListViewModel>().Where(x => x.IsSelected).ToList();
                            if (requests.Count <= 0)
                            {
                                throw new Exception(ExtensionMethods.GetExtensionById("Res_CheckAtLeastOneRecord"));
                            }

                            var vm = new SellingSecuritiesToRepayInterestBatchReqViewModel(requests.Select(p =>
                            {
                                var v = new SellingSecuritiesToRepayInterestReqViewModel(false);
                                // Uses Compact_id here, while a single selection on the form uses
                                // Pendfare_id.
                                v.Req.CompactId = p.Compact_id;
                                v.Req.Symbol = p.Stock_code;
                                v.TotalNeedPayBalance = Convert.ToDouble(p.Pend_fare);
                                v.Req.OccurBalance = v.TotalNeedPayBalance;
                                // Fee rows give only Fund_account, so the account type comes from
                                // the form's request.
                                v.Req.SetAccount(p.Fund_account, ReqVM.Req.AcctType);
                                v.SelectedTabItemIndex = SelectedTabItemIndex;
                                return v;
                            }).ToList(), false);
                            vm.RequestClose += (s, e) =>
                            {
                                PendFeeQueryView.SelectionManager.IsEditingIteration = false;
                            };

                            SellingSecuritiesToRepayInterestBatchReqViewModel.ShowView(vm, 600, ExtensionMethods.GetExtensionById("Res_CSVBatchReturnToBeDeducted"));
                        }
                        catch (Exception ex)
                        {
                            WPFMessageBox.Show(ex.Message, true);
                        }
                    }, param =>
                    {
                        return true;
                    });
                }
                return _PendFareBatchReqCommand;
            }
        }

        /// <summary>
        /// Reads a CSV into batch entries. Each row has the columns account, account type, symbol
        /// and compact id, in that order. A row is accepted only if the account is logged in and is
        /// the current account, and the id matches loaded data. Errors from all rows are gathered,
        /// and one exception then rejects the whole file.
        /// </summary>
        private List<SellingSecuritiesToRepayInterestCsvBatchReqEntry> ImportCSV(string fileName, SellingSecuritiesToRepayInterestViewModel vm)
        {
            var entries = Helpers.GetCsvEntries<SellingSecuritiesToRepayInterestCsvBatchReqEntry>();
            using (WCATSCS.Utils.CSVFile.CSVReader reader = new WCATSCS.Utils.CSVFile.CSVReader(fileName, ',', '\"', true))
            {
                List<SellingSecuritiesToRepayInterestCsvBatchReqEntry> list = new List<SellingSecuritiesToRepayInterestCsvBatchReqEntry>();
                // Drops rows with no fields or with a single blank field.
                var lines = reader.Lines().Where(x => x.Length != 0 && (x.Length != 1 || !string.IsNullOrEmpty(x[0].Trim()))).ToList();
                List<string> errList = new List<string>();

                //1. 检查合法性
                Dictionary<string, SellingSecuritiesToRepayInterestCsvBatchReqEntry> existsDict = new Dictionary<string, SellingSecuritiesToRepayInterestCsvBatchReqEntry>();
                // Logged-in accounts, checked by both account and account type.
                var logined = vm.ReqVM.CreditAccountComprehensiveInfo.LoginedAccountsView.Cast<ModelAccount>().ToList();
                var oldPositions = (CreditCompactView?.SourceCollection as IEnumerable<AccountCreditCompactViewModel>)?.ToList(); // 以前查询的持仓, 用户可能在后续排序或查询
                if (SelectedTabItemIndex == 0)
                {
                    var pendeing = (PendFeeQueryView.SourceCollection as IEnumerable<PendFeeQueryRspListViewModel>)?.ToList();
                    // Tab 0 matches ids against the loaded pending fee rows.
                    for (int li = 0; li < lines.Count; li++)
                    {
                        string[] line = lines[li];
                        // Row numbers start at 2 and count only the rows kept after filtering.
                        int lineNumber = li + 2;

                        try
                        {
                            SellingSecuritiesToRepayInterestCsvBatchReqEntry obj = new SellingSecuritiesToRepayInterestCsvBatchReqEntry();
                            int i = 0;
                            obj.Row = lineNumber;
                            // A row with fewer than four fields throws here, and the catch below
                            // records it as that row's error.
                            obj.Account = line[i++].Trim();
                            obj.AcctType = line[i++].Trim();
                            obj.FullSymbol = line[i++].Trim();
                            obj.CompactId = line[i++].Trim();

                            //ckeck参数值是否有效
                            obj.Check();

                            //检查客户代码是否存在
                            var logined_acct = logined.FirstOrDefault(p => p.Account == obj.Account && p.AcctType == obj.AcctType);
                            var pend = pendeing.FirstOrDefault(p => p.Compact_id == obj.CompactId);
                            if (logined_acct == null)
                            {
                                throw new Exception($"{ExtensionMethods.GetExtensionById("Res_Account")}{obj.Account}{ExtensionMethods.GetExtensionById("Res_NotLoggedIn")}");
                            }
                            else if (vm.ReqVM.CreditAccountComprehensiveInfo.CurrentAccount.Account != obj.Account)
                            {
                                throw new Exception($"line[{lineNumber}]CSV导入直接还款仅支持当前选择的信用账户");
                            }
                            else if (pend == null)
                            {
                                throw new Exception($"line[{lineNumber}]无效的合约编号");
                            }

                            // The amount comes from the loaded fee row, not from the file. A
                            // non-numeric Pend_fare becomes a row error.
                            obj.TotalNeedPayBalance = Convert.ToDouble(pend.Pend_fare);
                            obj.OccurBalance = obj.TotalNeedPayBalance;
                            // A compact id repeated in the file yields one entry per line.
                            list.Add(obj);
                        }
                        catch (Exception ex)
                        {
                            errList.Add($"line[{lineNumber}] {ExtensionMethods.GetExtensionById("Res_Error_ChuCuo")}{ex.Message}");
                        }
                    }
                }
                else
                {
                    // Other tabs match ids against the loaded contract data.
                    for (int li = 0; li < lines.Count; li++)
                    {
                        string[] line = lines[li];
                        int lineNumber = li + 2;

                        try
                        {
                            SellingSecuritiesToRepayInterestCsvBatchReqEntry obj = new SellingSecuritiesToRepayInterestCsvBatchReqEntry();
                            int i = 0;
                            obj.Row = lineNumber;
                            obj.Account = line[i++].Trim();
                            obj.AcctType = line[i++].Trim();
                            obj.FullSymbol = line[i++].Trim();
                            obj.CompactId = line[i++].Trim();

                            //ckeck参数值是否有效
                            obj.Check();

                            //检查客户代码是否存在
                            var logined_acct = logined.FirstOrDefault(p => p.Account == obj.Account && p.AcctType == obj.AcctType);
                            // Searches the view's full source collection, not the filtered rows,
                            // so an id hidden by the current tab's filter still matches.
                            var oldpos = oldPositions.FirstOrDefault(p => p.Compact_id == obj.CompactId);
                            if (logined_acct == null)
                            {
                                throw new Exception($"{ExtensionMethods.GetExtensionById("Res_Account")}{obj.Account}{ExtensionMethods.GetExtensionById("Res_NotLoggedIn")}");
                            }
                            else if (vm.ReqVM.CreditAccountComprehensiveInfo.CurrentAccount.Account != obj.Account)
                            {
                                throw new Exception($"line[{lineNumber}]CSV导入直接还款仅支持当前选择的信用账户");
                            }
                            else if (oldpos == null)
                            {
                                throw new Exception($"line[{lineNumber}]无效的合约编号");
                            }

                            // Amount due for a CSV row comes from the loaded contract, not from
                            // the file: type "2" uses balance plus interest and every other type
                            // interest only, matching the batch built from a selection.
                            obj.TotalNeedPayBalance = oldpos.Compact_type == "2" ? oldpos.Real_compact_balance + oldpos.Real_compact_interest : oldpos.Real_compact_interest;
                            obj.OccurBalance = obj.TotalNeedPayBalance;
                            list.Add(obj);
                        }
                        catch (Exception ex)
                        {
                            errList.Add($"line[{lineNumber}] {ExtensionMethods.GetExtensionById("Res_Error_ChuCuo")}{ex.Message}");
                        }
                    }
                }
                // Any bad row rejects the whole file and lists every row error, each on its own
                // line.
                if (errList.Count > 0)
                {
                    throw new Exception($"{ExtensionMethods.GetExtensionById("Res_WrongDataFormatTheDetailsAreAsFollows")}\r\n{string.Join("\r\n", errList)}");
                }
                // A file whose rows were all blank still fails, with a no-data message.
                if (list.Count == 0)
                {
                    throw new Exception($"{ExtensionMethods.GetExtensionById("Res_CSVHasNoData")}");
                }
                return list;
            }
        }
    }
}
