/*
 * Drives a screen that submits special stock transfers for a credit account, either one symbol at
 * a time or as a batch of selected rows. The account selector supplies the account, and for it the
 * view model fetches a per-account manager of transferable rows and a view over them; the order
 * view model supplies the symbol. Whenever the account or symbol changes, the symbol is looked up
 * in that view to fill TotalTransferQty and the lot size. Both transfer paths call
 * CATSAwaitAdapter.SpecialStockTransfer, and _IsDoFinish works as a busy flag that disables both
 * commands while a request is outstanding.
 */
using CATSBizManager_CSharp;
using MessageBoxUtils;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Timers;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using WCATSCS.Utils;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.ViewModel.Mine;
using WCATSWPF.ViewModel.Trade;

namespace WCATSWPF.ViewModel.FinancingMargin
{
    public partial class SpCashTransferViewModel : BaseViewModel
    {
        /// <summary>
        /// Subscribes to both sources before doing any work, so later symbol and account changes
        /// are tracked. If an account is already selected, it builds the manager, view and
        /// selection manager the same way the AccountChanged handler does, then calls
        /// OnAccountChanged to load data and fill the quantities. With no account, these stay null
        /// until the first AccountChanged.
        /// </summary>
        public SpCashTransferViewModel()
        {
            Order = new OrderViewModel();
            Order.SymbolChanged += Order_SymbolChanged;

            CreditAccountComprehensiveInfo = new CreditAccountComprehensiveInfoViewModel();
            CreditAccountComprehensiveInfo.AccountChanged += CreditAccountComprehensiveInfo_AccountChanged;

            if (CreditAccountComprehensiveInfo != null && CreditAccountComprehensiveInfo.CurrentAccount != null)
            {
                EnsloSecuQtyMngSpcash = AccountCreditEnsloSecuQtyMngEx.GetMng(CreditAccountComprehensiveInfo?.CurrentAccount?.AcctType,
                CreditAccountComprehensiveInfo?.CurrentAccount?.Account, true);
                CreditEnsloSecuQtyViewSpcash = EnsloSecuQtyMngSpcash.CreateView();
                // A new ItemsSelectionManager is built for every new view, so the batch selection
                // always belongs to the current account's list. SelectedCount is then reset to 0.
                SelectionManager = new ItemsSelectionManager(CreditEnsloSecuQtyViewSpcash, new object());

                // EditCommand receives the same "0" constant that a transfer sends for the
                // fast-to-focus direction.
                SelectionManager.EditCommand.Execute(_FastToFocus);
                SelectionManager.SelectedCount = 0;

                OnAccountChanged();
            }
        }

        /// <summary>
        /// Recomputes TotalTransferQty for the order's symbol by scanning the cached view, then
        /// picks the symbol's lot size. A blank symbol zeroes both quantities and returns early,
        /// leaving the lot size as it was.
        /// </summary>
        private void Order_SymbolChanged(object sender, EventArgs e)
        {
            if (string.IsNullOrWhiteSpace(Order?.Symbol))
            {
                TotalTransferQty = 0;
                TransferQty = 0;
                return;
            }

            if (CreditEnsloSecuQtyViewSpcash != null && CreditEnsloSecuQtyViewSpcash.Count > 0)
            {
                // The scan compares against SymbolFull, so the order symbol must be in the same
                // full form. Each non-matching row met before the match zeroes both quantities,
                // and the match then sets only TotalTransferQty. For rows A and B with B matching,
                // TransferQty ends at 0 and TotalTransferQty at B's transferable quantity.
                foreach (System.Object item in CreditEnsloSecuQtyViewSpcash)
                {
                    AccountCreditEnsloSecuQtyViewModel vm = item as AccountCreditEnsloSecuQtyViewModel;

                    if (vm?.SymbolFull == Order.Symbol)
                    {
                        TotalTransferQty = vm.TransferableQuantity;

                        break;
                    }
                    else
                    {
                        TotalTransferQty = 0;
                        TransferQty = 0;
                    }
                }
            }
            else
            {
                // No view, or an empty one, also means nothing is transferable.
                TotalTransferQty = 0;
                TransferQty = 0;
            }

            // The lot size comes from the market-data manager's commodity. When the symbol is
            // unknown there, it falls back to 100.
            Commodity commodity = !string.IsNullOrEmpty(Order?.Symbol) ? CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(Order?.Symbol) : null;
            if (commodity != null)
            {
                CurrentSymbolLotSize = commodity.m_dblLotSize;
            }
            else
            {
                CurrentSymbolLotSize = 100;
            }
        }

        /// <summary>
        /// Replaces the manager, view and selection manager for the newly selected account. GetMng
        /// is called with the account type and the account, so each account gets its own manager.
        /// If the new current account is null, the previous objects stay in place.
        /// </summary>
        private void CreditAccountComprehensiveInfo_AccountChanged(object sender, System.EventArgs e)
        {

            if (CreditAccountComprehensiveInfo != null && CreditAccountComprehensiveInfo.CurrentAccount != null)
            {
                EnsloSecuQtyMngSpcash = AccountCreditEnsloSecuQtyMngEx.GetMng(CreditAccountComprehensiveInfo?.CurrentAccount?.AcctType,
              CreditAccountComprehensiveInfo?.CurrentAccount?.Account, true);

                // CreateView is null-conditional here, so a null manager leaves the view null, and
                // the selection manager is then built over a null view.
                CreditEnsloSecuQtyViewSpcash = EnsloSecuQtyMngSpcash?.CreateView();

                SelectionManager = new ItemsSelectionManager(CreditEnsloSecuQtyViewSpcash, new object());
                SelectionManager.EditCommand.Execute(_FastToFocus);
                SelectionManager.SelectedCount = 0;


                OnAccountChanged();
            }
        }

        /// <summary>
        /// Loads the new account's transferable list (queried the first time only, the manager keeps
        /// the rows) and takes the current symbol's quantities from it.
        /// </summary>
        private void OnAccountChanged()
        {
            // Order_SymbolChanged is called directly because the symbol itself has not changed, so
            // its event would not fire, yet the quantities must be re-read from the new account's
            // rows.
            if (EnsloSecuQtyMngSpcash != null && !EnsloSecuQtyMngSpcash.HasData)
            {
                EnsloSecuQtyMngSpcash.Refresh();
            }
            Order_SymbolChanged(this, EventArgs.Empty);
        }
        /// <summary>
        /// Handles the view's CurrentChanged. Clicking a row copies its SymbolFull into the order,
        /// which raises SymbolChanged and refills the quantities.
        /// </summary>
        public void SelectItemChanged(object sender, EventArgs e)
        {
            WCATSWPF.ViewModel.Mine.AccountCreditEnsloSecuQtyView view = sender as WCATSWPF.ViewModel.Mine.AccountCreditEnsloSecuQtyView;
            if (view != null && view.CurrentItem != null)
            {
                AccountCreditEnsloSecuQtyViewModel vm = view.CurrentItem as AccountCreditEnsloSecuQtyViewModel;
                Order.Symbol = vm?.SymbolFull;
            }
        }

        WCATSWPF.ViewModel.Trade.AccountComprehensiveInfoViewModel _CreditAccountComprehensiveInfo;

        AccountCreditEnsloSecuQtyMngEx ensloSecuQtyMngSpcash;
        SyncNeedListCollecitonView creditEnsloSecuQtyViewSpcash;

        /// <summary>
        /// Direction flags sent with the transfer request: "0" when the fast-to-focus option is
        /// chosen and "1" for focus-to-fast.
        /// </summary>
        private const string _FastToFocus = "0";
        private const string _FocusToFast = "1";


        /// <summary>
        /// The single and batch transfers keep separate direction options, and both start as
        /// fast-to-focus.
        /// </summary>
        bool isFastToFocus = true;
        bool isFocusToFast = false;
        bool isBatchFastToFocus = true;
        bool isBatchFocusToFast = false;

        private ItemsSelectionManager selectionmangager;
        WCATSWPF.ViewModel.Trade.OrderViewModel _order;

        public WCATSWPF.ViewModel.Trade.AccountComprehensiveInfoViewModel CreditAccountComprehensiveInfo
        {
            get => _CreditAccountComprehensiveInfo;
            private set
            {
                if (_CreditAccountComprehensiveInfo != value)
                {
                    _CreditAccountComprehensiveInfo = value;
                    OnPropertyChanged("CreditAccountComprehensiveInfo");
                }
            }
        }

        public WCATSWPF.ViewModel.Mine.AccountCreditEnsloSecuQtyMngEx EnsloSecuQtyMngSpcash
        {
            get => ensloSecuQtyMngSpcash;
            set
            {
                if (ensloSecuQtyMngSpcash != value)
                {
                    ensloSecuQtyMngSpcash = value;
                    OnPropertyChanged("EnsloSecuQtyMngSpcash");
                }
            }
        }

        public SyncNeedListCollecitonView CreditEnsloSecuQtyViewSpcash
        {
            get => creditEnsloSecuQtyViewSpcash;
            set
            {
                if (creditEnsloSecuQtyViewSpcash != value)
                {
                    creditEnsloSecuQtyViewSpcash = value;
                    // Each view assigned here gets SelectItemChanged attached to CurrentChanged,
                    // which is how row clicks reach the order symbol.
                    if (value != null) value.CurrentChanged += SelectItemChanged;
                    OnPropertyChanged("CreditEnsloSecuQtyViewSpcash");
                }
            }
        }

        public bool IsFastToFocus
        {
            get => isFastToFocus;
            set
            {
                if (isFastToFocus != value)
                {
                    isFastToFocus = value;
                    OnPropertyChanged("IsFastToFocus");
                }
            }
        }

        public bool IsFocusToFast
        {
            get => isFocusToFast;
            set
            {
                if (isFocusToFast != value)
                {
                    isFocusToFast = value;
                    OnPropertyChanged("IsFocusToFast");
                }
            }
        }

        public bool IsBatchFastToFocus
        {
            get => isBatchFastToFocus;
            set
            {
                if (isBatchFastToFocus != value)
                {
                    isBatchFastToFocus = value;
                    OnPropertyChanged("IsBatchFastToFocus");
                }
            }
        }

        public bool IsBatchFocusToFast
        {
            get => isBatchFocusToFast;
            set
            {
                if (isBatchFocusToFast != value)
                {
                    isBatchFocusToFast = value;
                    OnPropertyChanged("IsBatchFocusToFast");
                }
            }
        }




        public ItemsSelectionManager SelectionManager
        {
            get { return selectionmangager; }
            set
            {
                if (selectionmangager != value)
                {
                    selectionmangager = value;
                    OnPropertyChanged("SelectionManager");
                }
            }
        }


        public WCATSWPF.ViewModel.Trade.OrderViewModel Order
        {
            get => _order;
            private set
            {
                if (_order != value)
                {
                    _order = value;
                    OnPropertyChanged("Order");
                }
            }
        }


        /// <summary>
        /// TotalTransferQty is the transferable quantity read from the account's list for the
        /// current symbol. TransferQty is the amount the user asks to move, and
        /// SetAllToTransferCommand can copy the total into it.
        /// </summary>
        int totalTransferQty;
        public int TotalTransferQty
        {
            get { return totalTransferQty; }
            set
            {
                if (totalTransferQty != value)
                {
                    totalTransferQty = value;
                    OnPropertyChanged("TotalTransferQty");
                }
            }
        }
        int transferQty;

        public int TransferQty
        {
            get { return transferQty; }
            set
            {
                if (transferQty != value)
                {
                    transferQty = value;
                    OnPropertyChanged("TransferQty");
                }
            }
        }

        private System.Windows.Input.ICommand _TransferCommand;

        private System.Windows.Input.ICommand _SetAllToTransferCommand;

        private System.Windows.Input.ICommand _BatchTransferCommand;

        private System.Windows.Input.ICommand _RefreshTransferableCommand;

        /// <summary>
        /// Starts at 100 and is replaced by the commodity's lot size on each symbol change.
        /// </summary>
        double _CurrentSymbolLotSize = 100;
        public double CurrentSymbolLotSize
        {
            get => _CurrentSymbolLotSize;
            set
            {
                if (_CurrentSymbolLotSize != value)
                {
                    _CurrentSymbolLotSize = value;
                    OnPropertyChanged("CurrentSymbolLotSize");
                }
            }
        }


        /// <summary>
        /// Decides, together with _IsDoFinish, whether the single transfer can run: it needs an
        /// account, a non-blank symbol and a quantity other than 0. Any nonzero value passes,
        /// including a negative one, and the quantity is not compared with TotalTransferQty.
        /// </summary>
        private bool IsCompleteInput()
        {
            if (string.IsNullOrWhiteSpace(CreditAccountComprehensiveInfo?.CurrentAccount?.Account))
            {
                return false;
            }

            if (string.IsNullOrWhiteSpace(Order?.Symbol))
            {
                return false;
            }

            if (TransferQty == 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// True when no transfer request is outstanding. Both transfer commands check it in
        /// CanExecute, and both transfer paths set it to false before awaiting and back to true
        /// afterwards.
        /// </summary>
        bool isDofinish = true;
        public bool _IsDoFinish
        {
            get => isDofinish;
            set
            {
                if (isDofinish != value)
                {
                    isDofinish = value;
                    OnPropertyChanged("_IsDoFinish");
                }
            }
        }

        /// <summary>
        /// Sends one single-symbol transfer and reports the outcome in a message box. The reply
        /// holds an overall code and a list of per-symbol results. The transfer counts as
        /// successful only when both the overall code and the first per-symbol code are 0, and only
        /// then is the list refreshed for this symbol.
        /// </summary>
        async void SpecialStockTransfer(string acctType, string acct, Dictionary<string, int> symbol2Qty, string flag)
        {
            _IsDoFinish = false;
            CRetVal<List<CRetVal<string>>> ret = await CATSAwaitAdapter.SpecialStockTransfer(acctType, acct, symbol2Qty, flag);
            _IsDoFinish = true;
            if (ret != null && ret.nRetCode == 0)
            {

                if (ret != null)
                {


                    if (ret?.retVal[0]?.nRetCode == 0)
                    {
                        WPFMessageBox.Show(ResourcesHelper.GetResource("Res_Specialpositiontransfersuccess"), ResourcesHelper.GetResource("Res_Remind"), true);


                        UpdateSpecialStockQty();
                    }
                    else
                    {
                        WPFMessageBox.Show($"{ResourcesHelper.GetResource("Res_Specialpositionallocationfailed")}：[{ret?.retVal[0]?.nRetCode}]" + ret?.retVal[0]?.sErrorMsg, ResourcesHelper.GetResource("Res_Remind"), true);
                    }

                }

            }
            else
            {
                WPFMessageBox.Show($"{ResourcesHelper.GetResource("Res_Specialpositionallocationfailed")}：[{ret?.nRetCode}]" + ret?.sErrorMsg, ResourcesHelper.GetResource("Res_Remind"), true);
            }

            // The busy flag changes outside any user input, so WPF is asked on the UI thread to
            // re-query CanExecute. Without this, the buttons could stay disabled until the next
            // interaction.
            await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                CommandManager.InvalidateRequerySuggested();

            }));
        }

        /// <summary>
        /// Fetches the current account's manager again and has it refresh for the order's symbol,
        /// so the list can show the quantity left after the transfer.
        /// </summary>
        private void UpdateSpecialStockQty()
        {
            EnsloSecuQtyMngSpcash = CreditAccountComprehensiveInfo.CurrentAccount == null ? null : AccountCreditEnsloSecuQtyMngEx.GetMng(CreditAccountComprehensiveInfo.CurrentAccount.AcctType,
                 CreditAccountComprehensiveInfo.CurrentAccount.Account, true);

            EnsloSecuQtyMngSpcash?.Refresh(Order?.Symbol);
        }

        public ICommand TransferCommand
        {
            get
            {
                if (_TransferCommand == null)
                {
                    _TransferCommand = new RelayCommand(

                               p =>
                               {

                                   // The request always carries exactly one entry. IsCompleteInput
                                   // has already ensured the symbol is not blank, so the key is
                                   // set.
                                   var dic = new Dictionary<string, int>();
                                   dic.Add(Order?.Symbol, TransferQty);
                                   // IsFastToFocus selects flag "0" or "1".
                                   SpecialStockTransfer(CreditAccountComprehensiveInfo?.CurrentAccount?.AcctType, CreditAccountComprehensiveInfo?.CurrentAccount?.Account, dic, IsFastToFocus ? _FastToFocus : _FocusToFast);



                               },
                       p =>
                       {


                           return IsCompleteInput() && _IsDoFinish;


                       });
                }
                return _TransferCommand;
            }
        }

        public ICommand SetAllToTransferCommand
        {
            get
            {
                if (_SetAllToTransferCommand == null)
                {
                    // Copies the full transferable quantity into TransferQty. It has no
                    // CanExecute, so it stays enabled while a transfer runs.
                    _SetAllToTransferCommand = new RelayCommand(

                               param => { TransferQty = TotalTransferQty; }



                       );
                }
                return _SetAllToTransferCommand;
            }
        }
        public ICommand BatchTransferCommand
        {
            get
            {
                if (_BatchTransferCommand == null)
                {
                    _BatchTransferCommand = new RelayCommand(
                               async p =>
                               {


                                   // Nothing is sent unless the user confirms.
                                   var issure = WPFMessageBox.Show(ResourcesHelper.GetResource("Res_Confirmbatchallocationspecialposition"), ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.YesNo, true);
                                   if (issure != MessageBoxResult.Yes)
                                   {
                                       return;
                                   }
                                   // Rows already marked IsHandleSuccess by an earlier batch are
                                   // skipped, so running the batch again resends only rows that
                                   // failed or were never sent.
                                   IList<AccountCreditEnsloSecuQtyViewModel> listmods = SelectionManager.GetSelectedItems<AccountCreditEnsloSecuQtyViewModel>()
                                     .Where(a => !a.IsHandleSuccess).ToList();

                                   _IsDoFinish = false;
                                   var batchReq = new Dictionary<string, int>();
                                   // Each row adds its SymbolFull with its own TransferQty, and
                                   // Dictionary.Add throws if two selected rows share a symbol. An
                                   // empty selection still sends a request with an empty
                                   // dictionary.
                                   foreach (var item in listmods)
                                   {
                                       batchReq.Add(item.SymbolFull, item.TransferQty);
                                   }
                                   var ret = await CATSAwaitAdapter.SpecialStockTransfer(CreditAccountComprehensiveInfo?.CurrentAccount?.AcctType,
                            CreditAccountComprehensiveInfo?.CurrentAccount?.Account, batchReq, IsBatchFastToFocus ? _FastToFocus : _FocusToFast);



                                   // 处理结果
                                   int sucessCount = 0;
                                   // An overall failure shows a single message box. On overall
                                   // success no box appears, and each result is written to its row
                                   // instead.
                                   if (ret != null && ret.nRetCode == 0)
                                   {
                                       if (ret?.retVal != null && ret != null && ret.retVal.Count > 0)
                                       {
                                           foreach (var retItem in ret?.retVal)
                                           {
                                               if (retItem.nRetCode == 0)
                                               {
                                                   // Per-symbol results are matched back to rows by the
                                                   // symbol returned in retVal, and a result whose
                                                   // symbol matches no row is ignored. For example,
                                                   // results for A with code 0 and for B with code 5
                                                   // and message m mark A with a check mark and set B's
                                                   // RetMsg to "[5]m".
                                                   var item = listmods.FirstOrDefault((a => a.SymbolFull == retItem.retVal));
                                                   if (item != null)
                                                   {
                                                       item.IsHandleSuccess = true;
                                                       item.RetMsg = "✓";
                                                       sucessCount++;
                                                   }
                                               }
                                               else
                                               {
                                                   var str = $"[{retItem.nRetCode}]" + retItem.sErrorMsg;
                                                   var item = listmods.FirstOrDefault((a => a.SymbolFull == retItem.retVal));
                                                   if (item != null)
                                                   {
                                                       item.RetMsg = str;

                                                   }
                                               }

                                           }

                                       }

                                   }
                                   else
                                   {
                                       WPFMessageBox.Show($"{ResourcesHelper.GetResource("Res_Specialpositionallocationfailed")}：[{ret?.nRetCode}]" + ret?.sErrorMsg, ResourcesHelper.GetResource("Res_Remind"), true);

                                   }
                                   // The flag is restored before the dispatcher call, so the
                                   // re-query sees the commands as enabled again.
                                   _IsDoFinish = true;

                                   await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                   {
                                       CommandManager.InvalidateRequerySuggested();

                                   }));

                               },
                       param => _IsDoFinish);
                }
                return _BatchTransferCommand;
            }
        }
        public ICommand RefreshTransferableCommand
        {
            get
            {
                if (_RefreshTransferableCommand == null)
                {
                    _RefreshTransferableCommand = new RelayCommand(

                               param =>
                               {

                                   // Re-reads TotalTransferQty from rows already in the view
                                   // without asking the server. Unlike Order_SymbolChanged, a
                                   // symbol that is not found leaves both the total and
                                   // TransferQty unchanged.
                                   if (CreditEnsloSecuQtyViewSpcash != null && CreditEnsloSecuQtyViewSpcash.Count > 0)
                                   {
                                       foreach (System.Object item in CreditEnsloSecuQtyViewSpcash)
                                       {
                                           AccountCreditEnsloSecuQtyViewModel vm = item as AccountCreditEnsloSecuQtyViewModel;

                                           if (vm?.SymbolFull == Order.Symbol)
                                           {
                                               TotalTransferQty = vm.TransferableQuantity;

                                               break;
                                           }
                                       }
                                   }

                               });
                }
                return _RefreshTransferableCommand;
            }
        }


    }

}
