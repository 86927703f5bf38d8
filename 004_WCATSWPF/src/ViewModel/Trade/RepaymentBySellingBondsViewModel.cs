/*
 * Lists the current credit account's contracts and feeds the user's choice of contracts into the
 * single repayment order widget. Refresh queries CATSCreditCompactAdapter, drops rows whose
 * Compact_type is "1", and refills CreditCompacts under QuerySyncObject, the same lock object the
 * grid's view was built with. Picks reach the widget by two paths: the selection manager's
 * multi-select changes, and the view's current row. Switching accounts ends any edit iteration,
 * clears the widget's contracts and, while tab index 1 is selected, queries again.
 * AccountCreditCompactViewModelEx adds selection with a process-wide count that stops editing at
 * 50 picks.
 */
using CATSBizManager_CSharp;
using CATSUpdateDll;
using MessageBoxUtils;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Mine;

namespace WCATSWPF.ViewModel.Trade
{
    public class RepaymentBySellingBondsViewModel : TradeStockLayoutComprehensiveViewModel
    {
        #region Property

        private RepaymentBySellingBondsTradeWidgeViewModel _RepaymentBySellingBondsTradeWidgeViewModel;

        /// <summary>
        /// True for SELREVEX or fast credit accounts. CollctionView_CurrentChanged then passes just
        /// the current row and skips its edit-iteration handling.
        /// </summary>
        private bool _IsSELREVEXOrFastCreditAcct;
        public bool IsSELREVEXOrFastCreditAcct
        {
            get
            {
                return _IsSELREVEXOrFastCreditAcct;
            }

            set
            {
                if (_IsSELREVEXOrFastCreditAcct != value)
                {
                    _IsSELREVEXOrFastCreditAcct = value;
                    OnPropertyChanged("IsSELREVEXOrFastCreditAcct");
                }
            }
        }

        private void AccountComprehensiveInfo_AccountChanged(object sender, EventArgs e)
        {
            // Clearing first stops the new account from inheriting an edit iteration or the old
            // account's contracts. When CurrentAccount is null, the SELREVEX flag keeps its old
            // value.
            CollctionView.SelectionManager.IsEditingIteration = false;

            _RepaymentBySellingBondsTradeWidgeViewModel.SetSelectContract(new List<AccountCreditCompactViewModelEx>());

            if (AccountComprehensiveInfo != null && AccountComprehensiveInfo.CurrentAccount != null)
            {
                if (WHelper.IsSELREVEXCreditAcct(AccountComprehensiveInfo.CurrentAccount.AcctType) || WHelper.IsFastCreditAcct(AccountComprehensiveInfo.CurrentAccount.AcctType))
                {
                    IsSELREVEXOrFastCreditAcct = true;
                }
                else
                {
                    IsSELREVEXOrFastCreditAcct = false;
                }
            }

            OnSelectedTabItemChanged();
        }


        protected override void OnFiristLoad()
        {
            base.OnFiristLoad();
            // After base loading, every stock trade widget gets "0" as its
            // RZRQTradeButtonShowFilterText.
            if (Widgets != null)
            {
                foreach (var item in Widgets)
                {
                    if (item is StockTradeWidgetViewModel)
                    {
                        (item as StockTradeWidgetViewModel).RZRQTradeButtonShowFilterText = "0";
                    }
                }
            }
        }

        private void OnSelectedTabItemChanged()
        {
            // Only tab index 1 triggers a query; on other tabs the list is left as it is.
            if (SelectedTabItemIndex == 1)
            {
                RefreshCommand.Execute(null);
            }
        }



        private void SelectionManager_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Reacts to any property change on the selection manager by re-reading the whole
            // selection. An empty selection becomes null, which SetSelectContract turns into an
            // empty CompactId.
            System.Collections.Generic.IList<AccountCreditCompactViewModelEx> items = CollctionView.SelectionManager.GetSelectedItems<AccountCreditCompactViewModelEx>();
            if (items.Count > 0)
            {
                _RepaymentBySellingBondsTradeWidgeViewModel.SetSelectContract(items);
            }
            else
            {
                _RepaymentBySellingBondsTradeWidgeViewModel.SetSelectContract(null);
            }
        }




        /// <summary>
        /// 信易融或快速授信账户当前合约变更，需重新进行设置
        /// </summary>
        private void CollctionView_CurrentChanged(object sender, EventArgs e)
        {

            // Returning here keeps these accounts out of the edit-iteration handling below.
            if (IsSELREVEXOrFastCreditAcct)
            {
                //当前账户是信易融账户或快速授信账户，信易融只可选择单条记录进行卖券还款
                if (((System.Windows.Data.ListCollectionView)sender).CurrentItem != null)
                {
                    System.Collections.Generic.IList<AccountCreditCompactViewModelEx> items = new List<AccountCreditCompactViewModelEx>();
                    items.Add((((System.Windows.Data.ListCollectionView)sender).CurrentItem as AccountCreditCompactViewModelEx));

                    _RepaymentBySellingBondsTradeWidgeViewModel.SetSelectContract(items);
                }

                return;
            }

            // While an edit iteration runs, current-row moves are not taken as selections. A view
            // that needs a refresh ends the iteration, so the next move counts again.
            if (CollctionView.SelectionManager.IsEditingIteration)
            {
                //编辑中
                if (((ListCollectionView)sender).NeedsRefresh)
                {
                    CollctionView.SelectionManager.IsEditingIteration = false;
                }
            }
            else //非编辑中
            {
                // Outside an edit iteration, the current row alone replaces the widget's
                // contracts.
                if (((System.Windows.Data.ListCollectionView)sender).CurrentItem != null)
                {
                    System.Collections.Generic.IList<AccountCreditCompactViewModelEx> items = new List<AccountCreditCompactViewModelEx>();
                    items.Add(((System.Windows.Data.ListCollectionView)sender).CurrentItem as AccountCreditCompactViewModelEx);

                    _RepaymentBySellingBondsTradeWidgeViewModel.SetSelectContract(items);
                }
            }
        }

        #endregion Property

        #region Method

        /// <summary>
        /// The contract list and its selection, the repayment order widget, and the account switch
        /// that clears the old account's contracts.
        /// </summary>
        public RepaymentBySellingBondsViewModel()
        {
            // The lock object must exist before CreateCompactView receives it. The widget must
            // exist before AccountChanged is subscribed, because that handler uses it.
            QuerySyncObject = new object();
            CreditCompacts = new ObservableCollection<AccountCreditCompactViewModelEx>();
            CollctionView = AccountCreditCompactView.CreateCompactView(CreditCompacts, QuerySyncObject);
            CollctionView.InitSelectionManager();
            CollctionView.CurrentChanged += CollctionView_CurrentChanged;
            CollctionView.SelectionManager.PropertyChanged += SelectionManager_PropertyChanged;
            _RepaymentBySellingBondsTradeWidgeViewModel = new RepaymentBySellingBondsTradeWidgeViewModel();
            AccountComprehensiveInfo.AccountChanged += AccountComprehensiveInfo_AccountChanged;
        }

        public override AccountComprehensiveInfoViewModel CreateAccountComprehensiveInfo()
        {
            return new CreditAccountComprehensiveInfoViewModel();
        }

        /// <summary>
        /// Keeps only orders whose TradeSide is "D" in the online order list built by
        /// CreateOnlineTradeOrderList.
        /// </summary>
        private bool FilterEx(OrderUpdateViewModel order)
        {
            return order.TradeSide == "D";
        }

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
                    // Switching tabs ends any edit iteration before OnSelectedTabItemChanged may
                    // request a refresh, and the change notification follows that request.
                    CollctionView.SelectionManager.IsEditingIteration = false;
                    OnSelectedTabItemChanged();
                    OnPropertyChanged("SelectedTabItemIndex");
                }
            }
        }

        public override OnlineTradeOrderListViewModel CreateOnlineTradeOrderList()
        {
            return new OnlineSpecificAccountTradeOrderListViewModel(FilterEx);
        }

        protected override void InitWidgets()
        {
            // Builds the list once, holding only the repayment widget; later calls keep the
            // existing list.
            if (Widgets == null)
            {
                Widgets = new ObservableCollection<TradeWidgetBaseViewModel>()
                {
                    _RepaymentBySellingBondsTradeWidgeViewModel,
                };
            }
        }

        private bool _IsQuerying;
        public bool IsQuerying
        {
            get
            {
                return _IsQuerying;
            }

            set
            {
                if (_IsQuerying != value)
                {
                    _IsQuerying = value;
                    OnPropertyChanged("IsQuerying");
                }
            }
        }

        private AccountCreditCompactView collectionView;
        public AccountCreditCompactView CollctionView
        {
            get
            {
                return collectionView;
            }

            set
            {
                if (collectionView != value)
                {
                    collectionView = value;
                    OnPropertyChanged("CollctionView");
                }
            }
        }

        private ObservableCollection<AccountCreditCompactViewModelEx> _CreditCompacts;
        public ObservableCollection<AccountCreditCompactViewModelEx> CreditCompacts
        {
            get
            {
                return _CreditCompacts;
            }

            set
            {
                if (_CreditCompacts != value)
                {
                    _CreditCompacts = value;
                    OnPropertyChanged("CreditCompacts");
                }
            }
        }

        /// <summary>
        /// Passed to the compact view at construction and locked by Refresh while it clears and
        /// refills CreditCompacts.
        /// </summary>
        private object QuerySyncObject
        {
            get;
            set;
        }

        /// <summary>
        /// Raised by each Refresh. A query whose captured number no longer matches has been
        /// overtaken, and its rows are dropped.
        /// </summary>
        private int _QueryVersion;

        /// <summary>
        /// Queries and rebuilds the contract list for the given account. Suppose calls A and B come
        /// in quick succession: A takes version 1 and B takes version 2. If A's query returns after
        /// B started, A returns without touching the list, and B fills the list and clears
        /// IsQuerying.
        /// </summary>
        public async void Refresh(string AcctType, string Acct)
        {
            if (Acct == CATSAssetAdapter._AccountSummaryString)
            {
                //汇总账号什么都查不到,直接返回
                return;
            }

            IsQuerying = true;
            int version = ++_QueryVersion;

            var rows = await CATSCreditCompactAdapter.Query(AcctType, Acct, null);
            // A newer refresh started while this one was pending; its rows are the ones shown, and
            // it clears IsQuerying.
            if (version != _QueryVersion)
            {
                return;
            }

            lock (QuerySyncObject)
            {
                // Deselecting before Clear lets each row's setter lower the shared
                // AccountCreditCompactViewModelEx.SelectCount, so removed rows stop counting
                // against the 50-pick limit.
                foreach (var oldItem in CreditCompacts)
                {
                    oldItem.IsSelected = false;
                }

                CreditCompacts.Clear();

                if (rows != null && rows.Count != 0)
                {
                    rows.ForEach(a =>
                    {
                        // Rows of Compact_type "1" are left out; every other row is copied field
                        // by field into a selectable row.
                        if (a.Compact_type != "1")
                        {
                            AccountCreditCompactViewModelEx item = new AccountCreditCompactViewModelEx();
                            item.Account = a.Account;
                            item.Stock_code = a.Stock_code;
                            item.Compact_id = a.Compact_id;
                            item.Crdt_ratio = a.Crdt_ratio;
                            item.Entrust_price = a.Entrust_price;
                            item.Entrust_amount = a.Entrust_amount;
                            item.Business_amount = a.Business_amount;
                            item.Business_balance = a.Business_balance;
                            item.Business_fare = a.Business_fare;
                            item.Compact_source_desc1 = a.Compact_source_desc1;
                            item.Compact_type_Desc = a.Compact_type_Desc;
                            item.Compact_status_Desc = a.Compact_status_Desc;
                            item.Real_compact_amount = a.Real_compact_amount;
                            item.Real_compact_balance = a.Real_compact_balance;
                            item.Real_compact_fare = a.Real_compact_fare;
                            item.Real_compact_interest = a.Real_compact_interest;
                            item.Used_bail_balance = a.Used_bail_balance;
                            item.Ret_end_date = a.Ret_end_date;

                            CreditCompacts.Add(item);
                        }
                    });
                }
            }

            IsQuerying = false;

            // Asks WPF to re-run CanExecute on the UI thread, so RefreshCommand, disabled while
            // IsQuerying was true, becomes available again.
            await Application.Current.Dispatcher.BeginInvoke(() =>
            {
                CommandManager.InvalidateRequerySuggested();
            });
        }

        private ICommand _RefreshCommand;
        public ICommand RefreshCommand
        {
            get
            {
                if (_RefreshCommand == null)
                {
                    _RefreshCommand = new RelayCommand(
                      param =>
                      {
                          // Without a current account nothing happens, and the summary account
                          // gets a reminder message instead of a query. The command can run only
                          // while no query is in progress.
                          if (AccountComprehensiveInfo != null && AccountComprehensiveInfo.CurrentAccount != null)
                          {
                              if (AccountComprehensiveInfo.CurrentAccount.Account == CATSAssetAdapter._AccountSummaryString)
                              {
                                  MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseSelectSpecificAccountTheSummaryAccountDoesNotSupportThis"), ResourcesHelper.GetResource("Res_Remind"), true);
                                  return;
                              }

                              Refresh(AccountComprehensiveInfo.CurrentAccount.AcctType, AccountComprehensiveInfo.CurrentAccount.Account);
                          }
                      },
                      param => !IsQuerying
                    );
                }

                return _RefreshCommand;
            }
        }

        #endregion Method
    }

    /// <summary>
    /// Contract row with a selection flag. SelectCount is static, so it totals selections across
    /// every row of every list in the process.
    /// </summary>
    public class AccountCreditCompactViewModelEx : AccountCreditCompactViewModel, ISelectableItem
    {
        #region Property

        public static int SelectCount = 0;

        protected bool _IsSelected;

        public bool IsSelected
        {
            get
            {
                return _IsSelected;
            }

            // Counts only real changes: selecting 3 rows raises SelectCount by 3, and deselecting
            // one of them lowers it by 1.
            set
            {
                if (_IsSelected != value)
                {
                    _IsSelected = value;

                    if (IsSelected)
                    {
                        SelectCount++;
                    }
                    else
                    {
                        SelectCount--;
                    }

                    OnPropertyChanged("IsSelected");
                }
            }
        }

        protected bool _IsCurrentEditable = false;
        public bool IsCurrentEditable
        {
            get
            {
                // A row is editable only while fewer than 50 rows are selected in total. With 49
                // selected it reports its own flag; with 50 it reports false.
                return _IsCurrentEditable && SelectCount < 50;
            }

            set
            {
                if (_IsCurrentEditable != value)
                {
                    _IsCurrentEditable = value;
                    OnPropertyChanged("IsCurrentEditable");
                }
            }
        }

        #endregion Property
    }
}
