/*
 * Runs a cash repayment screen for the current credit account with three tabs. Tab 0 lists PendFee
 * rows loaded by UpdatePendFee, and tabs 1 and 2 show differently filtered contract rows from the
 * account's position view through UpdatePositionsInfo. ReqVM is the shared request state: account,
 * tab, pay type, current-row and selection events each rewrite its OccurBalance, CompactId,
 * PendfareIdStr, TotalNeedPayBalance and SubmitCount. With SelectPayTypeIndex 0 the whole tab
 * total is requested; otherwise the amount follows the checked rows. The batch commands turn
 * checked rows or CSV lines into one request each and open a batch window.
 */
using CATSBizManager_CSharp;
using MessageBoxUtils;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using WCATSCS.Utils.CSVFile;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.DataModel;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Mine;
using static WCATSWPF.Helper.WHelper;
using SELDETIA.ViewModel.FinancingMargin;
using static System.ResourcesHelper;

namespace WCATSWPF.ViewModel.FinancingMargin
{
    public class CashInterestRepaymentViewModel : BaseViewModel
    {
        public string Title { get; set; } = string.Empty;

        protected string _targetDesc = string.Empty;
        /// <summary>
        /// Assigned only here, so the handlers the constructor attaches to its Req and pay type
        /// events stay attached for the life of this view model. Every handler below writes the
        /// current request into it.
        /// </summary>
        public CashInterestRepaymentReqViewModel ReqVM { get; private set; } = new CashInterestRepaymentReqViewModel(false);

        public AccountCreditEnsloSecuQtyMngEx EnsloSecuQtyMngSpcash { get; private set; }
        public AccountCreditEnsloSecuQtyMngEx EnsloSecuQtyMng { get; private set; }

        public AccountCreditCompactInterestView CompactView { get; private set; }

        public SyncNeedListCollecitonView? CreditEnsloSecuQtyViewSpcash { get; private set; }
        public SyncNeedListCollecitonView? CreditEnsloSecuQtyView { get; private set; }

        /// <summary>
        /// Tab index: 0 is the PendFee list, and 1 and 2 are contract lists filtered differently in
        /// UpdatePositionsInfo. A changed value raises PropertyChanged, which
        /// CashInterestRepaymentView_PropertyChanged turns into OnSelectedTabItemChanged, so
        /// assigning a new value reloads the tab.
        /// </summary>
        private int _SelectedTabItemIndex;
        public int SelectedTabItemIndex
        {
            get
            {
                return _SelectedTabItemIndex;
            }
            set
            {
                if (_SelectedTabItemIndex != value)
                {
                    _SelectedTabItemIndex = value;
                    OnPropertyChanged(nameof(SelectedTabItemIndex));
                }
            }
        }

        public string TargetDesc
        {
            get
            {
                return _targetDesc;
            }
            set
            {
                if (_targetDesc != value)
                {
                    _targetDesc = value;
                    OnPropertyChanged(nameof(TargetDesc));
                }
            }
        }

        /// <summary>
        /// Holds the current account's position view after UpdatePositionsInfo, or an empty view
        /// when no current account or matching position view is available.
        /// </summary>
        private SyncNeedListCollecitonView? _CreditPositionView;
        public SyncNeedListCollecitonView? CreditPositionView
        {
            get
            {
                return _CreditPositionView;
            }
            set
            {
                if (_CreditPositionView != value)
                {
                    _CreditPositionView = value;
                    OnPropertyChanged(nameof(CreditPositionView));
                }
            }
        }

        private PendFeeView? _PendFeeQueryView;
        public PendFeeView? PendFeeQueryView
        {
            get
            {
                return _PendFeeQueryView;
            }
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
        /// Backing list for PendFeeQueryView. UpdatePendFee clears and refills it under
        /// _PendFeeLock, the same lock object handed to PendFeeView.CreatePendFeeView, so the view
        /// and the refill share one lock.
        /// </summary>
        private ObservableCollectionPlus<PendFeeQueryRspListViewModel> _QueryCreditPendfareRsp = new ObservableCollectionPlus<PendFeeQueryRspListViewModel>();
        public ObservableCollectionPlus<PendFeeQueryRspListViewModel> QueryCreditPendfareRsp
        {
            get
            {
                return _QueryCreditPendfareRsp;
            }
            set
            {
                if (_QueryCreditPendfareRsp != value)
                {
                    _QueryCreditPendfareRsp = value;
                    OnPropertyChanged(nameof(QueryCreditPendfareRsp));
                }
            }
        }

        /// <summary>
        /// Bound visibility of the row check boxes. It is false for accounts that
        /// IsSELREVEXCreditAcct accepts and for pay type 0, and true whenever a nonzero pay type is
        /// chosen.
        /// </summary>
        private bool _IsShowCheck;
        public bool IsShowCheck
        {
            get
            {
                return _IsShowCheck;
            }
            set
            {
                UpdateProperty(ref _IsShowCheck, value);
            }
        }
        int currentPage = 1;
        int pageSize = 50;


        /// <summary>
        /// Rebuilt over the refiltered contract view on every UpdatePositionsInfo call, with
        /// handlers attached to each new instance. The pay type handler and the batch command read
        /// it for tabs 1 and 2.
        /// </summary>
        private ItemsSelectionManager? _SelectionManager;
        public ItemsSelectionManager? SelectionManager
        {
            get
            {
                return _SelectionManager;
            }
            set
            {
                UpdateProperty(ref _SelectionManager, value);
            }
        }

        private bool _PerviousPage;
        public bool PerviousPage
        {
            get
            {
                return _PerviousPage;
            }
            set
            {
                if (_PerviousPage != value)
                {
                    _PerviousPage = value;
                    OnPropertyChanged(nameof(PerviousPage));
                }
            }
        }

        private bool _NextPage;
        public bool NextPage
        {
            get
            {
                return _NextPage;
            }
            set
            {
                if (_NextPage != value)
                {
                    _NextPage = value;
                    OnPropertyChanged(nameof(NextPage));
                }
            }
        }

        protected bool _IsSelected;
        public bool IsSelected
        {
            get { return _IsSelected; }
            set
            {
                if (_IsSelected != value)
                {
                    _IsSelected = value;
                    OnPropertyChanged(nameof(IsSelected));
                }
            }
        }

        /// <summary>
        /// The contract view that UpdatePositionsInfo filtered for tab 1 or 2, or an empty
        /// placeholder. The pay type handler, the batch command and ImportCSV all iterate it or its
        /// SourceCollection.
        /// </summary>
        private AccountCreditCompactView? _CreditCompactView;
        public AccountCreditCompactView? CreditCompactView
        {
            get
            {
                return _CreditCompactView;
            }
            set
            {
                if (_CreditCompactView != value)
                {
                    _CreditCompactView = value;
                    OnPropertyChanged(nameof(CreditCompactView));
                }
            }
        }

        /// <summary>
        /// Taken from the position view in UpdatePositionsInfo and UpdateOtherLiabilities, and null
        /// when no position view applies. Its PropertyChanged drives
        /// CreditCompactMng_PropertyChanged, which recomputes the tab total.
        /// </summary>
        private AccountCreditCompactMngEx? _CreditCompactMng;
        public AccountCreditCompactMngEx? CreditCompactMng
        {
            get
            {
                return _CreditCompactMng;
            }
            private set
            {
                if (_CreditCompactMng != value)
                {
                    _CreditCompactMng = value;
                    OnPropertyChanged(nameof(CreditCompactMng));
                }
            }
        }

        private AccountCreditCompactView? _OtherLiabilitiesView;
        public AccountCreditCompactView? OtherLiabilitiesView
        {
            get
            {
                return _OtherLiabilitiesView;
            }
            set
            {
                if (_OtherLiabilitiesView != value)
                {
                    _OtherLiabilitiesView = value;
                    OnPropertyChanged(nameof(OtherLiabilitiesView));
                }
            }
        }

        public object _PendFeeLock { get; private set; } = new object();

        /// <summary>
        /// Built once in the constructor over PendFeeQueryView and kept for the life of the view
        /// model, unlike SelectionManager, which is rebuilt on each contract reload.
        /// </summary>
        private ItemsSelectionManager? _PendFeeSelectionManager;
        public ItemsSelectionManager? PendFeeSelectionManager
        {
            get
            {
                return _PendFeeSelectionManager;
            }
            set
            {
                UpdateProperty(ref _PendFeeSelectionManager, value);
            }
        }

        public CashInterestRepaymentViewModel(string title)
        {
            Title = title;
            // Subscribed first, so account changes reach Req_AccountChanged before any tab is
            // loaded.
            ReqVM.Req.AccountChanged += new EventHandler(Req_AccountChanged);
            this.PropertyChanged += CashInterestRepaymentView_PropertyChanged;
            // The view wraps the same list and lock that UpdatePendFee refills, so the rows it
            // inserts are seen through this view without building a new one.
            PendFeeQueryView = PendFeeView.CreatePendFeeView(_QueryCreditPendfareRsp, _PendFeeLock);
            ReqVM.SelectPayTypeIndexChanged += SelectPayTypeIndexChanged;

            // This manager's selection and select-all events feed ReqVM.SelectPendFees through the
            // two PendFeeSelectionManager handlers below.
            PendFeeSelectionManager = new ItemsSelectionManager(PendFeeQueryView, new object());
            PendFeeSelectionManager.EditCommand.Execute("0");
            PendFeeSelectionManager.SelectionChanged += PendFeeSelectionManager_SelectionChanged;
            PendFeeSelectionManager.IsAllSelectedChanged += PendFeeSelectionManager_IsAllSelectedChanged;
            PendFeeQueryView.TargetDesc = PendFeeView.CashInterstTarget;
            // Subscribed through WeakEventManager, which holds the handler weakly, so the view
            // does not keep this view model alive. The handler acts only when the current row
            // becomes null.
            WeakEventManager<SyncNeedListCollecitonView, EventArgs>.AddHandler(PendFeeQueryView, "CurrentChanged", OnCurrentPendFeeViewCurrentChanged);

            TargetDesc = "Deducted";
            // Current-row changes on the account's contract list drive single-row selection for
            // accounts that IsSELREVEXCreditAcct accepts.
            ReqVM.CreditAccountComprehensiveInfo.CurrentCreditAccountCompactViewCurrentChanged += CreditAccountComprehensiveInfo_CurrentCreditAccountCompactViewCurrentChanged;
            // A credit account that IsSELREVEXCreditAcct accepts is pinned to tab 1 and uses single-row
            // selection through the current item, so check boxes are hidden. Other accounts show
            // check boxes only when the pay type is 1.
            if (ReqVM.CreditAccountComprehensiveInfo.CurrentAccount != null && WHelper.IsSELREVEXCreditAcct(ReqVM.CreditAccountComprehensiveInfo.CurrentAccount.AcctType))
            {
                IsSELREVEXAcct = true;
                SelectedTabItemIndex = 1;
                IsShowCheck = false;
            }
            else
            {
                if (ReqVM.SelectPayTypeIndex == 1)
                {
                    IsShowCheck = true;
                }
                IsSELREVEXAcct = false;
            }
            // On a credit account that IsSELREVEXCreditAcct accepts, setting SelectedTabItemIndex to 1
            // raises PropertyChanged. The handler subscribed earlier then calls
            // OnSelectedTabItemChanged, so the explicit call is needed only for other accounts. If
            // the index was already 1, the setter raises nothing.
            if (IsSELREVEXAcct == false)
            {
                OnSelectedTabItemChanged();
            }
        }
        /// <summary>
        /// Each load reruns the current tab's reload, so the PendFee list or the contract filter is
        /// rebuilt against whichever account is current at that moment.
        /// </summary>
        protected override void OnLoad(object param)
        {
            OnSelectedTabItemChanged();
        }
        private void SelectPayTypeIndexChanged(object? sender, EventArgs e)
        {
            // Pay type 0 requests the whole tab at once: check boxes are hidden, every id and row
            // selection is cleared, and OccurBalance is set to the tab total. Any other pay type
            // shows check boxes and clears selections. It keeps the total for display but sets
            // OccurBalance to 0, and the selection handlers fill it once rows are checked.
            if (ReqVM.SelectPayTypeIndex == 0)
            {
                this.IsShowCheck = false;
                ReqVM.CompactId = "";
                ReqVM.Req.CompactId = "";
                ReqVM.Req.PendfareIdStr = "";
                if (SelectionManager != null)
                {
                    SelectionManager.IsAllSelected = false;
                    SelectionManager.IsEditingIteration = false;
                    // Rows are cleared through each AccountCreditCompactViewModel's IsSelected so
                    // the row check boxes follow; items of other types are skipped.
                    foreach (var item in this.CreditCompactView!)
                    {
                        if (item is AccountCreditCompactViewModel a)
                        {
                            a.IsSelected = false;
                        }
                    }
                }
                if (PendFeeSelectionManager != null)
                {
                    PendFeeSelectionManager.IsAllSelected = false;
                    PendFeeSelectionManager.IsEditingIteration = false;
                    // ToList takes a snapshot, so the ForEach runs over a copy rather than
                    // enumerating the observable collection itself.
                    _QueryCreditPendfareRsp.ToList().ForEach(a => a.IsSelected = false);
                }

                if (SelectedTabItemIndex == 0)
                {
                    // Tab 0 total: Pend_fare strings that IsDoubleNotNaN accepts are summed, and
                    // the rest add nothing. For rows "10.5" and "4.5", both TotalNeedPayBalance
                    // and OccurBalance become 15.
                    double TotalNeedPayBalance = 0;
                    _QueryCreditPendfareRsp.ToList().ForEach(a =>
                           {
                               if (ExtensionMethods.IsDoubleNotNaN(a.Pend_fare))
                               {
                                   TotalNeedPayBalance += Convert.ToDouble(a.Pend_fare);
                               }
                           });
                    ReqVM.TotalNeedPayBalance = TotalNeedPayBalance;
                    ReqVM.Req.OccurBalance = ReqVM.TotalNeedPayBalance;
                }
                else
                {
                    // Tabs 1 and 2 sum the rows visible through the filtered view. A row with
                    // balance 1000 and interest 12.5 adds 1012.5 on tab 1 and 12.5 on tab 2; any
                    // other index leaves the sum at 0.
                    double v = 0;
                    foreach (AccountCreditCompactViewModel item in CreditCompactView!)
                    {

                        if (SelectedTabItemIndex == 1)
                        {
                            if (item != null)
                            {
                                v += item.Real_compact_balance + item.Real_compact_interest;
                            }
                        }
                        else if (SelectedTabItemIndex == 2)
                        {
                            v += item.Real_compact_interest;
                        }


                    }
                    ReqVM.TotalNeedPayBalance = v;
                    ReqVM.Req.OccurBalance = ReqVM.TotalNeedPayBalance;
                }
            }
            else
            {
                // Check boxes are shown and every row is unchecked, so the request starts with
                // nothing selected.
                IsShowCheck = true;
                double Totalbalance = 0.0;
                if (SelectedTabItemIndex == 1)
                {
                    if (SelectionManager != null)
                    {
                        SelectionManager.IsAllSelected = false;
                        SelectionManager.IsEditingIteration = true;

                        foreach (AccountCreditCompactViewModel item in CreditCompactView!)
                        {
                            if (item != null)
                            {
                                item.IsSelected = false;
                                Totalbalance += item.Real_compact_balance + item.Real_compact_interest;
                            }
                        }
                    }
                }
                else if (SelectedTabItemIndex == 2)
                {
                    if (SelectionManager != null)
                    {
                        SelectionManager.IsAllSelected = false;
                        SelectionManager.IsEditingIteration = true;

                        foreach (AccountCreditCompactViewModel item in CreditCompactView!)
                        {
                            if (item != null)
                            {
                                item.IsSelected = false;
                                Totalbalance += item.Real_compact_interest;
                            }
                        }
                    }
                }
                else if (SelectedTabItemIndex == 0)
                {
                    if (PendFeeSelectionManager != null)
                    {
                        // An empty list sets IsAllSelected to null rather than false, which
                        // matches the empty branch of UpdatePendFee.
                        if (_QueryCreditPendfareRsp.Count == 0)
                        {
                            PendFeeSelectionManager.IsAllSelected = null;
                        }
                        else
                        {
                            PendFeeSelectionManager.IsAllSelected = false;
                        }
                        PendFeeSelectionManager.IsEditingIteration = true;
                        _QueryCreditPendfareRsp.ToList().ForEach(a =>
                                 {
                                     a.IsSelected = false;
                                     if (ExtensionMethods.IsDoubleNotNaN(a.Pend_fare))
                                     {
                                         Totalbalance += Convert.ToDouble(a.Pend_fare);
                                     }
                                 });
                    }
                }
                // The total stays visible while OccurBalance is 0; the SelectionChanged handlers
                // set OccurBalance once rows are checked.
                ReqVM.TotalNeedPayBalance = Totalbalance;
                ReqVM.Req.OccurBalance = 0;
            }
        }

        /// <summary>
        /// Reacts only when the PendFee view loses its current row. It empties the pending
        /// selection list, so SubmitCount becomes 0, and it clears OccurBalance and Req.CompactId.
        /// A non-null current row changes nothing here, because checked rows go through
        /// PendFeeSelectionManager_SelectionChanged instead.
        /// </summary>
        private void OnCurrentPendFeeViewCurrentChanged(object? sender, EventArgs e)
        {
            PendFeeQueryRspListViewModel? selectedData = ((ICollectionView)sender!).CurrentItem as PendFeeQueryRspListViewModel;
            if (selectedData == null)
            {
                ReqVM.SelectPendFees.Clear();
                ReqVM.Req.OccurBalance = 0;
                ReqVM.Req.CompactId = "";
                ReqVM.SubmitCount = ReqVM.SelectPendFees.Count;
            }
        }

        /// <summary>
        /// When no contract is current, the request is cleared. For a credit account that
        /// IsSELREVEXCreditAcct accepts, the current row alone becomes the request: tab 1 asks for
        /// balance plus interest, tab 2 for interest only. Other tabs leave SelectCompacts empty
        /// and SubmitCount unchanged.
        /// </summary>
        private void CreditAccountComprehensiveInfo_CurrentCreditAccountCompactViewCurrentChanged(object? sender, EventArgs e)
        {
            AccountCreditCompactViewModel? selectedData = ((ICollectionView)sender!).CurrentItem as AccountCreditCompactViewModel;
            if (selectedData == null)
            {
                ReqVM.SelectCompacts.Clear();
                ReqVM.Req.OccurBalance = 0;
                ReqVM.Req.PendfareIdStr = "";
                ReqVM.CompactId = "";
                ReqVM.Req.CompactId = "";
                ReqVM.SubmitCount = ReqVM.SelectCompacts.Count;
            }
            // This check runs even after the null branch above; with a null row it clears the same
            // fields again and leaves SubmitCount as that branch set it.
            if (WHelper.IsSELREVEXCreditAcct(ReqVM.CreditAccountComprehensiveInfo?.CurrentAccount?.AcctType))
            {
                ReqVM.SelectCompacts.Clear();
                ReqVM.Req.OccurBalance = 0;
                ReqVM.Req.PendfareIdStr = "";
                if (selectedData != null)
                {
                    if (SelectedTabItemIndex == 1)
                    {
                        // A row with balance 1000 and interest 12.5 becomes a request for 1012.5
                        // on tab 1 and 12.5 on tab 2, with SelectCompacts holding that row alone.
                        double totalNeedPayBalance = 0;
                        ReqVM.CompactId = selectedData.Compact_id;
                        ReqVM.Req.CompactId = selectedData.Compact_id;
                        totalNeedPayBalance = selectedData.Real_compact_balance + selectedData.Real_compact_interest;
                        ReqVM.Req.OccurBalance = totalNeedPayBalance;
                        ReqVM.SelectCompacts.Add(selectedData);
                    }
                    else if (SelectedTabItemIndex == 2)
                    {
                        double totalNeedPayBalance = 0;
                        ReqVM.Req.CompactId = selectedData.Compact_id;
                        ReqVM.CompactId = ReqVM.Req.CompactId;
                        totalNeedPayBalance = selectedData.Real_compact_interest;
                        ReqVM.Req.OccurBalance = totalNeedPayBalance;
                        ReqVM.SelectCompacts.Add(selectedData);
                    }
                    ReqVM.SubmitCount = ReqVM.SelectCompacts.Count;
                }
            }
        }

        /// <summary>
        /// Mirrors whether IsSELREVEXCreditAcct accepts the current account type. It is set in the
        /// constructor and on every account change that has a current account.
        /// </summary>
        private bool _IsSELREVEXAcct;
        public bool IsSELREVEXAcct
        {
            get
            {
                return _IsSELREVEXAcct;
            }
            set
            {
                UpdateProperty(ref _IsSELREVEXAcct, value);
            }
        }
        private void Req_AccountChanged(object? sender, EventArgs e)
        {
            // Without a current account the flags keep their previous values and only the reload
            // below runs.
            if (ReqVM.CreditAccountComprehensiveInfo != null && ReqVM.CreditAccountComprehensiveInfo.CurrentAccount != null)
            {
                if (WHelper.IsSELREVEXCreditAcct(ReqVM.CreditAccountComprehensiveInfo.CurrentAccount.AcctType))
                {
                    IsSELREVEXAcct = true;
                    IsShowCheck = false;
                    SelectedTabItemIndex = 1;
                }
                else
                {
                    IsSELREVEXAcct = false;
                    if (ReqVM.SelectPayTypeIndex == 1)
                    {
                        IsShowCheck = true;
                    }
                }
            }
            // The reload runs whatever happened above, so the new account's data is fetched even
            // when the tab index did not change. Tab 0, and any index other than 1 or 2, loads
            // PendFee rows.
            if (SelectedTabItemIndex == 1 || SelectedTabItemIndex == 2)
            {
                UpdatePositionsInfo();
            }
            else
            {
                UpdatePendFee();
            }
        }

        //更新持仓列表
        private void UpdatePositionsInfo()
        {
            // Only a current account whose position view is an AccountCreditPositionView reaches
            // the filtering path. A null position view or a null CompactView returns at once and
            // keeps the views from the previous call. A null current account, or a position view
            // of another type, falls through to the empty placeholders at the end.
            if (ReqVM.CreditAccountComprehensiveInfo.CurrentAccount != null)
            {
                SyncNeedListCollecitonView? view = ReqVM.CreditAccountComprehensiveInfo.CurrentAccountPositionView;
                if (view == null)
                {
                    return;
                }
                if (view is AccountCreditPositionView positionView)
                {
                    AccountCreditCompactView? compactview = positionView.CompactView;
                    if (compactview == null)
                    {
                        return;
                    }
                    //只显示当前账户的数据
                    string? account = ReqVM.CreditAccountComprehensiveInfo.CurrentAccount.Account;
                    string? accountType = ReqVM.CreditAccountComprehensiveInfo.CurrentAccount.AcctType;
                    // The filter change is made under the view's SyncObject and inside
                    // DeferRefresh, so the view refreshes once when the using block ends rather
                    // than after each assignment. IsLiveFiltering is switched on in the same
                    // block.
                    lock (compactview.SyncObject)
                    {
                        using (compactview.DeferRefresh())
                        {
                            compactview.IsLiveFiltering = true;
                            if (SelectedTabItemIndex == 1)
                            {
                                // Tab 1 keeps rows of the current account and type with
                                // Compact_type "2" and Compact_status "0" that still owe
                                // something. A row with balance 0 and interest 3 is kept; one with
                                // balance 0 and interest 0 is hidden.
                                compactview.Filter = item => ((AccountCreditCompactViewModel)item).Account == account && ((AccountCreditCompactViewModel)item).AccountType == accountType
                                && ((AccountCreditCompactViewModel)item).Compact_type == "2" && ((AccountCreditCompactViewModel)item).Compact_status == "0" && (((AccountCreditCompactViewModel)item).Real_compact_balance > 0.0 || ((AccountCreditCompactViewModel)item).Real_compact_interest > 0.0);
                            }
                            else if (SelectedTabItemIndex == 2)
                            {
                                // Tab 2 keeps rows of the current account and type whose
                                // Compact_type is "0" or "2", or "1" with Compact_source "0", and
                                // that have Compact_status "0" and interest above 0. A type "1"
                                // row with source "1" never passes.
                                compactview.Filter = item =>
                                {
                                    var t = ((AccountCreditCompactViewModel)item);
                                    if (t.Account == account && t.AccountType == accountType)
                                    {
                                        if (t.Compact_type == "0" || ((t.Compact_type == "1" && t.Compact_source == "0") || t.Compact_type == "2"))
                                        {
                                            if (t.Compact_status == "0")
                                            {
                                                return ((AccountCreditCompactViewModel)item).Real_compact_interest > 0.0;
                                            }
                                        }

                                    }
                                    return false;
                                };
                            }
                        }
                    }
                    // Position -1 leaves no current row, so no contract is preselected after the
                    // filter changes.
                    compactview.MoveCurrentToPosition(-1);
                    CreditCompactView = compactview;
                    // A fresh manager wraps the refiltered view and starts with nothing selected.
                    // Its events are routed to the handlers that rebuild ReqVM.SelectCompacts.
                    SelectionManager = new ItemsSelectionManager(this.CreditCompactView, new object());
                    SelectionManager.EditCommand.Execute("0");
                    SelectionManager.IsAllSelected = false;
                    SelectionManager.SelectionChanged += SelectionManager_SelectionChanged;
                    SelectionManager.IsAllSelectedChanged += this.SelectionManager_IsAllSelectedChanged;
                    CreditPositionView = view;
                    // The manager comes from the same position view. Refresh is called on it, and
                    // its property changes recompute the tab total in
                    // CreditCompactMng_PropertyChanged.
                    CreditCompactMng = (this.CreditPositionView as AccountCreditPositionView)!.CreditCompactMng;
                    CreditCompactMng?.Refresh();
                    if (CreditCompactMng != null)
                    {
                        CreditCompactMng.PropertyChanged += CreditCompactMng_PropertyChanged;
                    }
                    this.CreditCompactView.TargetDesc = "ContractInterest";

                    return;
                }
            }

            // Fallback with empty views, so bindings keep a non-null source; the total and
            // OccurBalance drop to 0.
            CreditCompactView = AccountCreditCompactView.CreateCompactView(new ArrayList(0), new object());
            CreditPositionView = SyncNeedListCollecitonView.SafeCreateView(new ArrayList(0), new object());
            CreditCompactMng = null;
            this.CreditCompactView.TargetDesc = "ContractInterest";
            SelectionManager = new ItemsSelectionManager(this.CreditCompactView, new object());
            SelectionManager.EditCommand.Execute("0");
            SelectionManager.IsAllSelected = false;
            SelectionManager.SelectionChanged += SelectionManager_SelectionChanged;
            ReqVM.TotalNeedPayBalance = 0;
            ReqVM.Req.OccurBalance = ReqVM.TotalNeedPayBalance;
        }


        private void CreditCompactMng_PropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            // Recomputes the tab total from the rows the view shows and unchecks each counted row.
            // It re-checks account, type and status as the tab filters do, but without the amount
            // test. On tab 1, rows 1000 + 12.5 and 500 + 2.5 give 1515. On tab 0 the loops are
            // skipped and the total is 0. Pay type 0 requests the total, and other pay types set
            // OccurBalance to 0. An empty view sets both values to 0.
            if (CreditCompactView != null && CreditCompactView.Count > 0)
            {
                double result = 0.0;
                string? account = ReqVM.CreditAccountComprehensiveInfo.CurrentAccount.Account;
                string? accountType = ReqVM.CreditAccountComprehensiveInfo.CurrentAccount.AcctType;
                if (SelectedTabItemIndex == 1)
                {
                    foreach (var item in CreditCompactView)
                    {
                        var p = (AccountCreditCompactViewModel)item;
                        if (p.Account == account && p.AccountType == accountType && p.Compact_type == "2" && p.Compact_status == "0")
                        {
                            p.IsSelected = false;
                            result += p.Real_compact_balance + p.Real_compact_interest;
                        }
                    }
                }
                else if (SelectedTabItemIndex == 2)
                {
                    foreach (var item in CreditCompactView)
                    {
                        var p = (AccountCreditCompactViewModel)item;
                        if (p.Account == account && p.AccountType == accountType)
                        {
                            if (p.Compact_type == "0" || ((p.Compact_type == "1" && p.Compact_source == "0") || p.Compact_type == "2"))
                            {
                                if (p.Compact_status == "0")
                                {
                                    p.IsSelected = false;
                                    result += p.Real_compact_interest;
                                }
                            }
                        }
                    }
                }
                ReqVM.TotalNeedPayBalance = result;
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
                ReqVM.TotalNeedPayBalance = 0;
                ReqVM.Req.OccurBalance = ReqVM.TotalNeedPayBalance;
            }
        }

        /// <summary>
        /// Only a switch to false clears the contract selection and SubmitCount; true or null
        /// leaves ReqVM as SelectionChanged last built it.
        /// </summary>
        private void SelectionManager_IsAllSelectedChanged(object? sender, EventArgs e)
        {
            var isAll = SelectionManager!.IsAllSelected;
            if (isAll == false)
            {
                ReqVM.SelectCompacts.Clear();
                ReqVM.SubmitCount = 0;
            }
        }
        /// <summary>
        /// Same rule for PendFee rows: only false empties SelectPendFees and resets SubmitCount.
        /// </summary>
        private void PendFeeSelectionManager_IsAllSelectedChanged(object? sender, EventArgs e)
        {
            var isAll = PendFeeSelectionManager!.IsAllSelected;
            if (isAll == false)
            {
                ReqVM.SelectPendFees.Clear();
                ReqVM.SubmitCount = 0;
            }
        }

        private void SelectionManager_SelectionChanged()
        {
            // Rebuilds the request from the checked contract rows each time, starting from an
            // empty SelectCompacts, a zero OccurBalance and a blank PendfareIdStr. On tab 1 each
            // row adds balance plus interest, and on tab 2 interest only. Tab 0 adds nothing, so
            // SubmitCount ends at 0.
            IList<AccountCreditCompactViewModel>? selectedItmes = SelectionManager!.GetSelectedItems<AccountCreditCompactViewModel>();
            ReqVM.SelectCompacts.Clear();
            ReqVM.Req.OccurBalance = 0;
            ReqVM.Req.PendfareIdStr = "";
            if (SelectedTabItemIndex == 1)
            {
                double TotalNeedPayBalance = 0.0;
                if (selectedItmes != null)
                {
                    // Several checked rows leave both CompactId values blank and sum their
                    // amounts, so rows 1000 + 12.5 and 500 + 2.5 request 1515 on tab 1.
                    if (selectedItmes.Count > 1)
                    {
                        ReqVM.CompactId = "";
                        ReqVM.Req.CompactId = "";
                        selectedItmes.ToList().ForEach(a =>
                         {
                             TotalNeedPayBalance += a.Real_compact_balance + a.Real_compact_interest;
                         });
                    }
                    else if (selectedItmes.Count == 1)
                    {
                        // A single row names its contract, and its Compact_source maps to
                        // CashgroupProp: "0" becomes "1", "1" becomes "2", and anything else
                        // becomes an empty string.
                        ReqVM.CompactId = selectedItmes[0].Compact_id;
                        ReqVM.Req.CompactId = selectedItmes[0].Compact_id;
                        TotalNeedPayBalance = selectedItmes[0].Real_compact_balance + selectedItmes[0].Real_compact_interest;
                        ReqVM.Req.CashgroupProp = selectedItmes[0].Compact_source == "0" ? "1" : (selectedItmes[0].Compact_source == "1" ? "2" : "");
                    }
                    else if (selectedItmes.Count == 0)
                    {
                        ReqVM.Req.CompactId = "";
                        ReqVM.CompactId = "";
                    }
                    ReqVM.Req.OccurBalance = TotalNeedPayBalance;
                    ReqVM.SelectCompacts.AddRange(selectedItmes);
                }
            }
            else if (SelectedTabItemIndex == 2)
            {
                if (selectedItmes != null)
                {
                    double TotalNeedPayBalance = 0.0;
                    // Same shape as tab 1 but with interest only, so the two rows from the tab 1
                    // example request 15.
                    if (selectedItmes.Count > 1)
                    {
                        ReqVM.Req.CompactId = "";
                        ReqVM.CompactId = "";
                        selectedItmes.ToList().ForEach(a =>
                         {
                             TotalNeedPayBalance += a.Real_compact_interest;
                         });
                    }
                    else if (selectedItmes.Count == 1)
                    {
                        ReqVM.Req.CompactId = selectedItmes[0].Compact_id;
                        ReqVM.CompactId = ReqVM.Req.CompactId;
                        TotalNeedPayBalance = selectedItmes[0].Real_compact_interest;
                        ReqVM.Req.CashgroupProp = selectedItmes[0].Compact_source == "0" ? "1" : (selectedItmes[0].Compact_source == "1" ? "2" : "");
                    }
                    else
                    {
                        ReqVM.Req.CompactId = "";
                        ReqVM.CompactId = "";
                    }
                    ReqVM.Req.OccurBalance = TotalNeedPayBalance;
                    ReqVM.SelectCompacts.AddRange(selectedItmes);
                }
            }
            ReqVM.SubmitCount = ReqVM.SelectCompacts.Count;
        }
        private void PendFeeSelectionManager_SelectionChanged()
        {
            // Rebuilds the PendFee request from the checked rows. Req.CompactId is always blank
            // here; a single row instead puts its Pendfare_id into ReqVM.CompactId and
            // Req.PendfareIdStr. Only Pend_fare values that IsDoubleNotNaN accepts are summed, so
            // "10.5" plus a rejected value requests 10.5. Outside tab 0 nothing is added and
            // SubmitCount is 0.
            IList<PendFeeQueryRspListViewModel>? selectedItmes = PendFeeSelectionManager!.GetSelectedItems<PendFeeQueryRspListViewModel>();
            ReqVM.SelectPendFees.Clear();
            ReqVM.Req.OccurBalance = 0;
            ReqVM.Req.CompactId = "";
            if (SelectedTabItemIndex == 0 && selectedItmes != null)
            {
                double TotalNeedPayBalance = 0.0;
                if (selectedItmes.Count > 1)
                {
                    ReqVM.CompactId = "";
                    selectedItmes.ToList().ForEach(a =>
                    {
                        if (ExtensionMethods.IsDoubleNotNaN(a.Pend_fare))
                        {
                            TotalNeedPayBalance += Convert.ToDouble(a.Pend_fare);
                        }
                    });
                }
                else if (selectedItmes.Count == 1)
                {
                    ReqVM.CompactId = selectedItmes[0].Pendfare_id;
                    ReqVM.Req.CompactId = "";
                    ReqVM.Req.PendfareIdStr = selectedItmes[0].Pendfare_id;
                    if (ExtensionMethods.IsDoubleNotNaN(selectedItmes[0].Pend_fare))
                    {
                        TotalNeedPayBalance = Convert.ToDouble(selectedItmes[0].Pend_fare);
                    }
                }
                else
                {
                    ReqVM.CompactId = "";
                }
                ReqVM.Req.OccurBalance = TotalNeedPayBalance;
                ReqVM.SelectPendFees.AddRange(selectedItmes);
            }
            ReqVM.SubmitCount = ReqVM.SelectPendFees.Count;
        }

        //更新其他负债
        private void UpdateOtherLiabilities()
        {
            // Works like UpdatePositionsInfo, but the filter keeps every Compact_type "2" row of
            // the current account and type whatever its status or amounts. The result goes to
            // OtherLiabilitiesView with its own InitSelectionManager instead of SelectionManager.
            // Unlike UpdatePositionsInfo, a null position view also falls back to empty views.
            if (ReqVM.CreditAccountComprehensiveInfo.CurrentAccount != null)
            {
                SyncNeedListCollecitonView? view = ReqVM.CreditAccountComprehensiveInfo.CurrentAccountPositionView;
                if (view != null)
                {
                    if (view is AccountCreditPositionView positionView)
                    {
                        AccountCreditCompactView? compactview = positionView.CompactView;
                        if (compactview != null)
                        {
                            //只显示当前账户的数据
                            string? account = ReqVM.CreditAccountComprehensiveInfo.CurrentAccount.Account;
                            string? accountType = ReqVM.CreditAccountComprehensiveInfo.CurrentAccount.AcctType;
                            lock (compactview.SyncObject)
                            {
                                using (compactview.DeferRefresh())
                                {
                                    compactview.IsLiveFiltering = true;
                                    compactview.Filter = item => ((AccountCreditCompactViewModel)item).Account == account && ((AccountCreditCompactViewModel)item).AccountType == accountType
                                    && ((AccountCreditCompactViewModel)item).Compact_type == "2";
                                }
                            }

                            compactview.MoveCurrentToPosition(-1);
                        }
                        OtherLiabilitiesView = compactview;
                        CreditPositionView = view;
                        OtherLiabilitiesView.InitSelectionManager();
                        CreditCompactMng = (CreditPositionView as AccountCreditPositionView)!.CreditCompactMng;
                        CreditCompactMng?.Refresh();
                        this.OtherLiabilitiesView.TargetDesc = "Interest";

                        return;
                    }

                }
            }

            OtherLiabilitiesView = AccountCreditCompactView.CreateCompactView(new ArrayList(0), new object());
            OtherLiabilitiesView.InitSelectionManager();
            CreditPositionView = SyncNeedListCollecitonView.SafeCreateView(new ArrayList(0), new object());
            CreditCompactMng = null;
            OtherLiabilitiesView.TargetDesc = "Interest";
        }

        /// <summary>
        /// Adapts the callback query to a Task: the callback completes the TaskCompletionSource
        /// with the translated result, wrapping each raw item in a PendFeeQueryRspListViewModel.
        /// The returned string is the next position. It is emptied when fewer items than requestNum
        /// came back, so requesting 50 and receiving 30 with a non-empty position returns an empty
        /// one.
        /// </summary>
        private static Task<CRetVal<Tuple<string, List<PendFeeQueryRspListViewModel>>>> QueryCreditPendfare(string acctType, string acct, string positionStr, int requestNum)
        {
            TaskCompletionSource<CRetVal<Tuple<string, List<PendFeeQueryRspListViewModel>>>> tcs = new TaskCompletionSource<CRetVal<Tuple<string, List<PendFeeQueryRspListViewModel>>>>();
            try
            {
                QueryCreditCompactReq req = new QueryCreditCompactReq()
                {
                    acctType = acctType,
                    acct = acct,
                    positionStr = positionStr,
                    requestNum = requestNum
                };
                CATSBizManager.GetInstance().GetCatsAcctManager().QueryCreditPendfare(acctType, acct, "", positionStr, requestNum.ToString(), ret =>
                  {
                      tcs.TrySetResult(CATSUtilityAdapter.TranslateRetVal(ret, x =>
                      {
                          var items = x.items.Select(y =>
                          {
                              return new PendFeeQueryRspListViewModel(y);
                          }).ToList();

                          return new Tuple<string, List<PendFeeQueryRspListViewModel>>(((!string.IsNullOrEmpty(x.positionStr) && req.requestNum > items.Count) ? string.Empty : x.positionStr), items);
                      }));
                  }, 0);
            }
            catch (CATSBizException outerE)
            {
                // A CATSBizException thrown while the query is issued is logged and returned as
                // nRetCode -1 with a null value, so the task still completes.
                var call_ret = new CRetVal<Tuple<string, List<PendFeeQueryRspListViewModel>>>
                {
                    nRetCode = -1,
                    sErrorMsg = outerE.ToString(),
                    retVal = null
                };
                AppendEventLog(WCATSWPF.Const.LogLevel.Error, "Biz QueryCreditPendfare " + call_ret.sErrorMsg);
                tcs.TrySetResult(call_ret);
            }
            return tcs.Task;
        }
        /// <summary>
        /// Disabled while IsQueryingPendFee is true; UpdatePendFee asks WPF to re-query CanExecute
        /// when it finishes.
        /// </summary>
        private ICommand? _PendFeeRefreshCommand;
        public ICommand PendFeeRefreshCommand
        {
            get
            {
                if (_PendFeeRefreshCommand == null)
                {
                    _PendFeeRefreshCommand = new RelayCommand(
                        delegate (object param)
                        {
                            UpdatePendFee();
                        },
                        delegate (object param)
                        {
                            return IsQueryingPendFee == false;
                        }
                        );
                }
                return _PendFeeRefreshCommand;
            }
        }

        private bool _IsQueryingPendFee;
        public bool IsQueryingPendFee
        {
            get
            {
                return _IsQueryingPendFee;
            }
            set
            {
                if (_IsQueryingPendFee != value)
                {
                    _IsQueryingPendFee = value;
                    OnPropertyChanged(nameof(IsQueryingPendFee));
                }
            }
        }

        public async void UpdatePendFee()
        {
            // Async void, so callers neither wait for nor see the outcome. The flag disables the
            // refresh command, and select-all is reset before the await so no earlier selection
            // stays checked while the query runs.
            IsQueryingPendFee = true;
            if (PendFeeSelectionManager != null)
            {
                PendFeeSelectionManager.IsAllSelected = false;
                PendFeeSelectionManager.SelectedCount = 0;

            }

            // Without a current account the list keeps its previous rows and only the flag is
            // reset.
            if (ReqVM.CreditAccountComprehensiveInfo.CurrentAccount != null)
            {
                var result = await CATSCreditPendFeeAdapter.Query(ReqVM.CreditAccountComprehensiveInfo.CurrentAccount.AcctType, ReqVM.CreditAccountComprehensiveInfo.CurrentAccount.Account);
                // The list is cleared and refilled under the lock it shares with PendFeeQueryView.
                lock (_PendFeeLock)
                {
                    _QueryCreditPendfareRsp.Clear();
                    if (result != null && result.Count > 0)
                    {
                        // The total counts every row whose Pend_fare IsDoubleNotNaN accepts, but
                        // only nonzero rows are inserted: "10.5", "0" and "4.5" give a total of 15
                        // and two visible rows. Pay type 0 requests the total; other pay types
                        // start at 0 until rows are checked.
                        double TotalNeedPayBalance = 0;
                        result.ForEach(a =>
                        {
                            a.IsSelected = false;
                            if (ExtensionMethods.IsDoubleNotNaN(a.Pend_fare))
                            {
                                TotalNeedPayBalance += Convert.ToDouble(a.Pend_fare);
                            }
                        });

                        ReqVM.TotalNeedPayBalance = TotalNeedPayBalance;
                        if (ReqVM.SelectPayTypeIndex == 0)
                        {
                            ReqVM.Req.OccurBalance = ReqVM.TotalNeedPayBalance;
                        }
                        else
                        {
                            ReqVM.Req.OccurBalance = 0;
                        }
                        _QueryCreditPendfareRsp.InsertRange(result.FindAll(a => ExtensionMethods.IsDoubleNotNaN(a.Pend_fare) && (Convert.ToDouble(a.Pend_fare) != 0)));
                    }
                    else
                    {
                        // With no rows, select-all is set to null and both amounts to 0.
                        if (PendFeeSelectionManager != null)
                        {
                            PendFeeSelectionManager.IsAllSelected = null;
                        }
                        ReqVM.TotalNeedPayBalance = 0;
                        ReqVM.Req.OccurBalance = ReqVM.TotalNeedPayBalance;
                    }
                }
            }
            IsQueryingPendFee = false;
            // InvalidateRequerySuggested is raised on the dispatcher so PendFeeRefreshCommand
            // re-reads IsQueryingPendFee and becomes enabled again.
            await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                CommandManager.InvalidateRequerySuggested();
            }));
        }

        /// <summary>
        /// Subscribed to this object's own PropertyChanged in the constructor, so every change of
        /// SelectedTabItemIndex reloads the tab.
        /// </summary>
        private void CashInterestRepaymentView_PropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(SelectedTabItemIndex))
            {
                OnSelectedTabItemChanged();
            }
        }

        private void OnSelectedTabItemChanged()
        {
            // Each tab resets SubmitCount, sets InterestType from a resource and reloads its data.
            // Tab 0's reload is async, so its rows arrive after this method returns.
            if (SelectedTabItemIndex == 0)
            {
                ReqVM.IsEnabled = true;
                ReqVM.SubmitCount = 0;
                ReqVM.InterestType = GetResource("Res_ToBeDeducted");
               
                UpdatePendFee();
            }
            else if (SelectedTabItemIndex == 1)
            {
                // Tab 1 sets ReqVM.IsEnabled to false and forces pay type 1 before loading, so its
                // amounts follow the checked rows.
                ReqVM.IsEnabled = false;
                ReqVM.SelectPayTypeIndex = 1;
                ReqVM.SubmitCount = 0;//持仓选中个数
                ReqVM.InterestType = GetResource("Res_OtherLiabilities");
                UpdatePositionsInfo();

            }
            else if (SelectedTabItemIndex == 2)
            {
                ReqVM.IsEnabled = true;
                ReqVM.SubmitCount = 0;
                ReqVM.InterestType = GetResource("Res_ContractInterest");
                UpdatePositionsInfo();
            }
            // Runs after the reload calls. It mirrors the index into ReqVM and blanks both
            // CompactId values for every index, including one that no branch matches.
            ReqVM.SelectedTabItemIndex = SelectedTabItemIndex;
            ReqVM.Req.CompactId = "";
            ReqVM.CompactId = "";
        }

        private ICommand? _CashInterestRepaymenCsvBatchReqCommand;
        public ICommand CashInterestRepaymenCsvBatchReqCommand
        {
            get
            {
                if (_CashInterestRepaymenCsvBatchReqCommand == null)
                {
                    _CashInterestRepaymenCsvBatchReqCommand = new RelayCommand(
                        delegate (object param)
                        {
                            // Cancelling the file dialog ends the command without a message. The
                            // view model passed to ImportCSV is the DataContext of the first
                            // ContentPresenter that Helpers.EnumerateParent yields from the
                            // command parameter, or null when the parameter is not a
                            // DependencyObject. Any exception, including the joined row errors
                            // from ImportCSV, is shown in a message box, and no batch window
                            // opens.
                            try
                            {
                                string fileName;
                                if (!DlgHelper.OpenCsvFileDialog(out fileName))
                                {
                                    return;
                                }

                                var dp = (param as DependencyObject);

                                var vm = (dp != null) ? Helpers.EnumerateParent<ContentPresenter>(dp).Select(p => new { p, vm = (p as FrameworkElement)?.DataContext as CashInterestRepaymentViewModel })
                                   .Where(a => a.vm != null).Select(a => a.vm).FirstOrDefault() : null;

                                var lines = ImportCSV(fileName, vm);
                                // Each accepted CSV entry becomes its own request carrying the
                                // amounts ImportCSV took from cached data, plus the current tab
                                // index. The window title depends only on whether the tab is 1.
                                var lst = lines.Select(p =>
                                {
                                    CashInterestRepaymentReqViewModel rt = new CashInterestRepaymentReqViewModel(false);
                                    rt.Req.CompactId = p.CompactId;
                                    rt.Req.SetAccount(p.Account, p.AcctType);
                                    rt.Req.Symbol = p.FullSymbol;
                                    rt.TotalNeedPayBalance = p.TotalNeedPayBalance;
                                    rt.Req.OccurBalance = p.OccurBalance;
                                    rt.SelectedTabItemIndex = SelectedTabItemIndex;
                                    return rt;

                                }).ToList();
                                CashInterestRepaymentBatchReqViewModel.ShowView(new CashInterestRepaymentBatchCsvReqViewModel(lst), 650, SelectedTabItemIndex == 1 ? "现金还息-批量归还其他负债" : "批量现金还息");
                            }
                            catch (Exception ex)
                            {
                                MessageBoxUtils.WPFMessageBox.Show(ex.Message, true);
                            }
                        },
                        delegate (object param)
                        {
                            return true;
                        }
                        );
                }
                return _CashInterestRepaymenCsvBatchReqCommand;
            }
        }

        private ICommand? _CashInterestRepaymenBatchReqCommand;
        public ICommand CashInterestRepaymenBatchReqCommand
        {
            get
            {
                if (_CashInterestRepaymenBatchReqCommand == null)
                {
                    _CashInterestRepaymenBatchReqCommand = new RelayCommand(
                        delegate (object param)
                        {
                            try
                            {


                                // Without a contract view the command does nothing. Checked rows
                                // are filtered again on IsSelected, and if none are checked the
                                // Res_CheckAtLeastOneRecord message is shown.
                                if (CreditCompactView == null)
                                {
                                    return;
                                }

                                var selectLst = SelectionManager!.GetSelectedItems<AccountCreditCompactViewModel>().Where(x => x.IsSelected).ToList();
                                if (selectLst.Count <= 0)
                                    throw new Exception(GetResource("Res_CheckAtLeastOneRecord"));


                                CashInterestRepaymentBatchReqViewModel vm = new CashInterestRepaymentBatchReqViewModel(selectLst.Select(p =>
                                {
                                    CashInterestRepaymentReqViewModel rt = new CashInterestRepaymentReqViewModel(false);
                                    rt.Req.CompactId = p.Compact_id;
                                    rt.Req.Symbol = p.FullSymbol;
                                    // The amount depends on the row's type, not the tab. For
                                    // balance 1000 and interest 12.5, Compact_type "2" gives
                                    // 1012.5 and any other type gives 12.5; OccurBalance requests
                                    // the full amount.
                                    rt.TotalNeedPayBalance = p.Compact_type == "2" ? (p.Real_compact_balance + p.Real_compact_interest) : (p.Real_compact_interest);
                                    rt.Req.OccurBalance = rt.TotalNeedPayBalance;
                                    rt.Req.SetAccount(p.Account, p.AccountType);
                                    rt.SelectedTabItemIndex = SelectedTabItemIndex;
                                    return rt;

                                }).ToList(), false);
                                // Closing the batch window turns IsEditingIteration off on the
                                // view's own SelectionManager.
                                vm.RequestClose += (s, e) =>
                                {
                                    CreditCompactView.SelectionManager.IsEditingIteration = false;
                                };

                                CashInterestRepaymentBatchReqViewModel.ShowView(vm, 600, SelectedTabItemIndex == 1 ? "现金还息-批量归还其他负债" : "批量现金还息");
                            }
                            catch (Exception ex)
                            {
                                MessageBoxUtils.WPFMessageBox.Show(ex.Message, true);
                            }
                        },
                        delegate (object param)
                        {
                            return true;
                        }
                        );
                }
                return _CashInterestRepaymenBatchReqCommand;
            }
        }
        private ICommand? _PendFareCsvBatchReqCommand;
        public ICommand PendFareCsvBatchReqCommand
        {
            get
            {
                if (_PendFareCsvBatchReqCommand == null)
                {
                    _PendFareCsvBatchReqCommand = new RelayCommand(
                        delegate (object param)
                        {
                            // Same flow as CashInterestRepaymenCsvBatchReqCommand. ImportCSV takes
                            // its tab 0 path when the PendFee tab is selected, and the window
                            // title comes from Res_CSVBatchReturnToBeDeducted.
                            try
                            {
                                string fileName;
                                if (!DlgHelper.OpenCsvFileDialog(out fileName))
                                {
                                    return;
                                }

                                var dp = (param as DependencyObject);

                                var vm = (dp != null) ? Helpers.EnumerateParent<ContentPresenter>(dp).Select(p => new { p, vm = (p as FrameworkElement)?.DataContext as CashInterestRepaymentViewModel })
                                   .Where(a => a.vm != null).Select(a => a.vm).FirstOrDefault() : null;

                                var lines = ImportCSV(fileName, vm);
                                var lst = lines.Select(p =>
                                {
                                    CashInterestRepaymentReqViewModel rt = new CashInterestRepaymentReqViewModel(false);
                                    rt.Req.CompactId = p.CompactId;
                                    rt.Req.SetAccount(p.Account, p.AcctType);
                                    rt.Req.Symbol = p.FullSymbol;
                                    rt.TotalNeedPayBalance = p.TotalNeedPayBalance;
                                    rt.Req.OccurBalance = p.OccurBalance;
                                    rt.SelectedTabItemIndex = SelectedTabItemIndex;
                                    return rt;

                                }).ToList();
                                CashInterestRepaymentBatchReqViewModel.ShowView(new CashInterestRepaymentBatchCsvReqViewModel(lst), 650, GetResource("Res_CSVBatchReturnToBeDeducted"));
                            }
                            catch (Exception ex)
                            {
                                MessageBoxUtils.WPFMessageBox.Show(ex.Message, true);
                            }
                        },
                        delegate (object param)
                        {
                            return true;
                        }
                        );
                }
                return _PendFareCsvBatchReqCommand;
            }
        }
        private ICommand? _PendFareBatchReqCommand;
        public ICommand PendFareBatchReqCommand
        {
            get
            {
                if (_PendFareBatchReqCommand == null)
                {
                    _PendFareBatchReqCommand = new RelayCommand(
                        delegate (object param)
                        {
                            try
                            {
                                if (PendFeeQueryView == null)
                                {
                                    return;
                                }

                                // Builds one request per checked PendFee row, using the full
                                // Pend_fare as both the total and OccurBalance, the row's
                                // Fund_account, and the account type of the current request.
                                var selectLst = PendFeeSelectionManager!.GetSelectedItems<PendFeeQueryRspListViewModel>().Where(x => x.IsSelected).ToList();
                                if (selectLst.Count <= 0)
                                    throw new Exception(GetResource("Res_CheckAtLeastOneRecord"));


                                CashInterestRepaymentBatchReqViewModel vm = new CashInterestRepaymentBatchReqViewModel(selectLst.Select(p =>
                                {
                                    CashInterestRepaymentReqViewModel rt = new CashInterestRepaymentReqViewModel(false);
                                    rt.Req.CompactId = p.Compact_id;
                                    rt.Req.Symbol = p.Stock_code;
                                    rt.TotalNeedPayBalance = Convert.ToDouble(p.Pend_fare);
                                    rt.Req.OccurBalance = rt.TotalNeedPayBalance;
                                    rt.Req.SetAccount(p.Fund_account, ReqVM.Req.AcctType);
                                    rt.SelectedTabItemIndex = SelectedTabItemIndex;
                                    return rt;

                                }).ToList(), false);
                                vm.RequestClose += (s, e) =>
                                {
                                    PendFeeQueryView.SelectionManager.IsEditingIteration = false;
                                };

                                CashInterestRepaymentBatchReqViewModel.ShowView(vm, 600, GetResource("Res_CSVBatchReturnToBeDeducted"));
                            }
                            catch (Exception ex)
                            {
                                MessageBoxUtils.WPFMessageBox.Show(ex.Message, true);
                            }
                        },
                        delegate (object param)
                        {
                            return true;
                        }
                        );
                }
                return _PendFareBatchReqCommand;
            }
        }
        private List<CashInterestRepaymentCsvBatchReqEntry> ImportCSV(string fileName, CashInterestRepaymentViewModel vm)
        {
            Helpers.GetCsvEntries<CashInterestRepaymentCsvBatchReqEntry>();

            using (var cr = new CSVReader(fileName, ',', '"', true))
            {
                var lstResult = new List<CashInterestRepaymentCsvBatchReqEntry>();
                var allLines = cr.Lines().Where(x => x?.Length > 0 && !(x.Length == 1 && string.IsNullOrEmpty(x[0].Trim()))).ToList();

                var errors = new List<string>();
                // Logged-in accounts from LoginedAccountsView form the login check. The
                // current-account comparison reads vm, the view model found from the command
                // parameter, while the tab branch and the row caches come from this instance.
                var lstLoginAccountCacheAssetModels = vm.ReqVM.CreditAccountComprehensiveInfo.LoginedAccountsView.Cast<ModelAccount>().ToList();
                if (SelectedTabItemIndex == 0)
                {
                    // Tab 0 matches CompactId against Compact_id of the loaded PendFee rows, which
                    // hold only the nonzero rows that UpdatePendFee inserted.
                    var lstPendFeeLstCache = (PendFeeQueryView!.SourceCollection as IEnumerable<PendFeeQueryRspListViewModel>)?.ToList();
                    for (int i = 0; i < allLines.Count; i++)
                    {
                        var line = allLines[i];
                        var row = i + 2;
                        try
                        {
                            CashInterestRepaymentCsvBatchReqEntry entry = new CashInterestRepaymentCsvBatchReqEntry();
                            int offs = 0;
                            entry.Row = row;

                            // Columns are read in the order Account, AcctType, FullSymbol,
                            // CompactId; a line with fewer cells throws and is recorded as an
                            // error for that row.
                            entry.Account = line[offs++].Trim();
                            entry.AcctType = line[offs++].Trim();
                            entry.FullSymbol = line[offs++].Trim();
                            entry.CompactId = line[offs++].Trim();
                            entry.Check();
                            var ret = lstLoginAccountCacheAssetModels.FirstOrDefault(p => p.Account == entry.Account && p.AcctType == entry.AcctType);
                            var dataSourceRsp = lstPendFeeLstCache?.FirstOrDefault(p => p.Compact_id == entry.CompactId);

                            // Checks run in order: the account and type must be logged in, the
                            // account must equal the current account's (the type is not compared
                            // here), and the contract must be in the cache. The amount is the
                            // cached Pend_fare, whatever the file holds.
                            if (ret == null)
                            {
                                throw new Exception($"{GetResource("Res_Account")}" + entry.Account + $"{GetResource("Res_NotLoggedIn")}");
                            }
                            if (vm.ReqVM.CreditAccountComprehensiveInfo.CurrentAccount.Account != entry.Account)
                            {
                                throw new Exception($"line[{row}]CSV导入直接还款仅支持当前选择的信用账户");
                            }
                            if (dataSourceRsp == null)
                            {
                                throw new Exception($"line[{row}]无效的合约编号");
                            }
                            entry.TotalNeedPayBalance = Convert.ToDouble(dataSourceRsp.Pend_fare);
                            entry.OccurBalance = entry.TotalNeedPayBalance;
                            lstResult.Add(entry);
                        }

                        catch (Exception ex)
                        {
                            errors.Add($"line[{row}] {GetResource("Res_Error_ChuCuo")}{ex.Message}");
                        }
                    }
                }
                else
                {
                    // Tabs 1 and 2 look up SourceCollection, the unfiltered contract list, so a
                    // contract hidden by the tab's filter can still match.
                    var lstCreditCompactViewModelCache = (CreditCompactView!.SourceCollection as IEnumerable<AccountCreditCompactViewModel>)?.ToList();
                    for (int i = 0; i < allLines.Count; i++)
                    {
                        var line = allLines[i];
                        var row = i + 2;
                        try
                        {
                            CashInterestRepaymentCsvBatchReqEntry entry = new CashInterestRepaymentCsvBatchReqEntry();
                            int offs = 0;
                            entry.Row = row;

                            entry.Account = line[offs++].Trim();
                            entry.AcctType = line[offs++].Trim();
                            entry.FullSymbol = line[offs++].Trim();
                            entry.CompactId = line[offs++].Trim();
                            entry.Check();

                            var ret = lstLoginAccountCacheAssetModels.FirstOrDefault(p => p.Account == entry.Account && p.AcctType == entry.AcctType);
                            var dataSourceRsp = lstCreditCompactViewModelCache?.FirstOrDefault(p => p.Compact_id == entry.CompactId);

                            if (ret == null)
                            {
                                throw new Exception($"{GetResource("Res_Account")}" + entry.Account + $"{GetResource("Res_NotLoggedIn")}");
                            }
                            if (vm.ReqVM.CreditAccountComprehensiveInfo.CurrentAccount.Account != entry.Account)
                            {
                                throw new Exception($"line[{row}]CSV导入直接还款仅支持当前选择的信用账户");
                            }
                            if (dataSourceRsp == null)
                            {
                                throw new Exception($"line[{row}]无效的合约编号");
                            }
                            // The amount comes from the cached contract, not from the file.
                            // Compact type "2" repays balance plus interest; every other type
                            // repays only its interest.
                            entry.TotalNeedPayBalance = dataSourceRsp.Compact_type == "2" ? (dataSourceRsp.Real_compact_balance + dataSourceRsp.Real_compact_interest) : (dataSourceRsp.Real_compact_interest);
                            entry.OccurBalance = entry.TotalNeedPayBalance;
                            lstResult.Add(entry);
                        }

                        catch (Exception ex)
                        {
                            errors.Add($"line[{row}] {GetResource("Res_Error_ChuCuo")}{ex.Message}");
                        }
                    }
                }
                // Any failed row fails the whole import: every row error is joined into one
                // exception, and no entries are returned.
                if (errors.Count > 0)
                {
                    throw new Exception(GetResource("Res_WrongDataFormatTheDetailsAreAsFollows") + $"\r\n{string.Join("\r\n", errors)}");
                }

                // A file with no usable lines fails as well, with Res_CSVHasNoData.
                if (lstResult.Count == 0)
                    throw new Exception(GetResource("Res_CSVHasNoData"));
                return lstResult;
            }
        }
    }
}
