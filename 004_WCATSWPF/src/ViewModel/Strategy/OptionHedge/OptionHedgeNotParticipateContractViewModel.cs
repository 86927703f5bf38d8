/*
 * Builds the list of option positions an account holds, lets the user pick contracts and set a
 * direction and quantity for each, and hands the picks back through an event. The constructor
 * reads a copy of the account's positions and turns each symbol that has market data into an
 * OptionBaseInfo. It carries over any earlier selection for the same contract ID, then adds the
 * row to a lock-synchronized collection shown through a view sorted by expiry and strike.
 * ConfirmCommand reads the chosen rows from the view's selection manager and stops with a message
 * if any row lacks a direction. Otherwise it appends the rows to SelectedOptionContract and raises
 * SelectCompleted, and the caller closes the window.
 */
using CATSBizManager_CSharp;
using MessageBoxUtils;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using WCATSWPF.Common;



namespace WCATSWPF.ViewModel.Strategy.OptionHedge
{
    public class OptionHedgeNotParticipateContractViewModel : CloseableViewModel
    {
        private SyncNeedListCollecitonView _PositionContractView;
        public SyncNeedListCollecitonView PositionContractView
        {
            get { return _PositionContractView; }
            set
            {
                if (_PositionContractView != value)
                {
                    _PositionContractView = value;
                    OnPropertyChanged("PositionContractView");
                }
            }
        }


        /// <summary>
        /// Backing rows for PositionContractView. Access is guarded by _SyncPostionObj, the same
        /// lock handed to the view and to WPF binding.
        /// </summary>
        private ObservableCollection<OptionBaseInfo> _PositionContracts { get; set; } = new ObservableCollection<OptionBaseInfo>();
        private bool _HasItems;
        /// <summary>
        /// True when the account has at least one position. This stays true even if no row is added
        /// because every symbol lacks a commodity.
        /// </summary>
        public bool HasItems
        {
            get { return _HasItems; }
            set
            {
                if (_HasItems != value)
                {
                    _HasItems = value;
                    OnPropertyChanged("HasItems");
                }
            }
        }


        /// <summary>
        /// Filled only by ConfirmCommand, which appends to it rather than replacing it.
        /// </summary>
        public ObservableCollection<OptionBaseInfo> SelectedOptionContract = new ObservableCollection<OptionBaseInfo>();
        private object _SyncPostionObj = new object();

        #region EventHandler
        public event EventHandler SelectCompleted;
        #endregion

        public OptionHedgeNotParticipateContractViewModel(string underlying, ObservableCollection<OptionBaseInfo> selectedContracts, String acctType, String acct)
        {
            // With a blank account type or account, the constructor returns before the view is
            // built, so PositionContractView stays null and HasItems stays false.
            if ((acctType.IsNullOrEmptyOrWhiteSpace() || acct.IsNullOrEmptyOrWhiteSpace()))
            {
                return;
            }

            PositionContractView = OptionContractInfoView.CreateContractInfoView(_PositionContracts, _SyncPostionObj);
            // Lets WPF bindings read the collection under _SyncPostionObj if it is changed off the
            // UI thread.
            BindingOperations.EnableCollectionSynchronization(_PositionContracts, _SyncPostionObj);
            // Rows are ordered by EndDate first; StrikePrice only breaks ties between equal dates.
            PositionContractView.SortDescriptions.Add(new System.ComponentModel.SortDescription("EndDate", System.ComponentModel.ListSortDirection.Ascending));
            PositionContractView.SortDescriptions.Add(new System.ComponentModel.SortDescription("StrikePrice", System.ComponentModel.ListSortDirection.Ascending));

            // 初始化选择管理器（选择项加入的时机，必须要放在加入集合之后）
            (PositionContractView as OptionContractInfoView)?.InitSelectionManager();



            // An empty or null position list sets HasItems to false and returns, leaving the view
            // empty.
            List<CATSBizTradeAcctPosition> dictAcctPosition = CATSBizManager.GetInstance().GetCatsAcctManager().GetAcctPositonCopy(acctType, acct);
            if (dictAcctPosition != null && dictAcctPosition.Count > 0)
            {
                HasItems = true;
            }
            else
            {
                //当前账户下在自选里面没有看到持仓
                HasItems = false;
                return;

            }

            foreach (var item in dictAcctPosition)
            {
                CATSBizTradeAcctPosition apos = item;
                if (apos != null)
                {
                    // A position whose symbol has no commodity from the market-data manager is
                    // skipped, so no row is created for it.
                    Commodity comm = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(item.m_strSymbol);
                    if (comm !=null)
                    {
                        OptionBaseInfo contract = new OptionBaseInfo(underlying, comm);
                        // CurrentQty and Qty both start at the held quantity, and Qty may be
                        // overwritten below by an earlier selection.
                        contract.CurrentQty = apos.m_nCurrentQty;
                        contract.Direction = new OptionDirction();
                        contract.Direction.Direction = apos.m_strDirection;
                        contract.CurrentSelectedIndex = contract.Direction.Direction.ToInt(-1); // 通过持仓方向设置选择index
                        contract.Qty = apos.m_nCurrentQty;
                        if (selectedContracts != null && selectedContracts.Count() > 0)
                        {
                            // For example, holding 5 lots of a contract that an earlier selection
                            // set to Qty 2 gives a preselected row with CurrentQty 5 and Qty 2,
                            // taking the earlier direction.
                            OptionBaseInfo item2 = selectedContracts.FirstOrDefault(x => x.ContractID == contract.ContractID);
                            if (item2 != null)
                            {
                                contract.IsSelected = true;
                                contract.Direction = item2.Direction;
                                contract.Direction.Direction = item2.Direction.Direction;
                                contract.Qty = item2.Qty;
                                contract.CurrentSelectedIndex = item2.Direction.Direction.ToInt(-1);
                            }
                        }

                        _PositionContracts.Add(contract);
                    }
                }
            }
  
        }

        private ICommand _ConfirmCommand;
        public ICommand ConfirmCommand
        {
            get
            {
                if (_ConfirmCommand == null)
                {
                    _ConfirmCommand = new RelayCommand(param =>
                    {
                        // Selection is read from the view's selection manager, not from each row's
                        // IsSelected flag.
                        var selectedItems = ((PositionContractView as OptionContractInfoView).SelectionManager.GetSelectedItems<OptionBaseInfo>()).ToList();

                        // A single row without a direction blocks the whole confirm.
                        var invalidContract = selectedItems.FirstOrDefault(x => x.Direction == null);
                        if (invalidContract != null)
                        {
                            // The message box is queued on the UI dispatcher and the command
                            // returns at once without raising SelectCompleted.
                            Application.Current.Dispatcher.BeginInvoke(() =>
                            {
                                MessageBoxUtils.WPFMessageBox.Show("请选择合约" + invalidContract.ContractName + "的持仓方向",true);
                            });
                            return;
                        }

                        // If nothing is selected, nothing is appended, yet SelectCompleted still
                        // fires; the list dialog then clears its contract list.
                        SelectedOptionContract.AddRange(selectedItems);

                        SelectCompleted?.Invoke(this, new EventArgs());
                    });
                }
                return _ConfirmCommand;
            }
        }
    }
}
