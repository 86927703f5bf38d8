/*
 * Backs the credit account's securities-asset screen with a synchronized collection view over the
 * caller's position list. It also owns a contract manager and two lendable-quantity managers (one
 * built with true, named Spcash, one with false), each with its own view. It listens to its own
 * PropertyChanged so that each manager loads the first time its tab (1, 2 or 3) is selected. Two
 * commands start batch repayment: one uses contracts ticked in CompactView, the other a CSV file
 * that ImportCSV validates row by row before any dialog opens. Settings events re-read the two
 * display flags.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Collections;
using System.Collections.Concurrent;
using System.ComponentModel;

using WCATSWPF.ViewModel.FinancingMargin;
using System.Windows.Input;
using WCATSWPF.Common;
using WCATSWPF.CATSAdapter;
using System.Windows;
using WCATSCS.Utils.CSVFile;
using System.Windows.Controls;
using WCATSWPF.DataModel;
using CATSBizManager_CSharp;

namespace WCATSWPF.ViewModel.Mine
{
    // 账户-证券资产界面
    public class AccountCreditPositionView : SyncNeedListCollecitonView
    {
        public AccountCreditCompactMngEx CreditCompactMng { get; private set; }

        /// <summary>
        /// Both managers come from GetMng with the same account arguments and differ only in the
        /// boolean passed (true here, false below). Tabs 2 and 3 refresh them respectively.
        /// </summary>
        public AccountCreditEnsloSecuQtyMngEx EnsloSecuQtyMngSpcash { get; private set; }
        public AccountCreditEnsloSecuQtyMngEx EnsloSecuQtyMng { get; private set; }

        public AccountCreditCompactView CompactView { get; private set; }
     
        public SyncNeedListCollecitonView CreditEnsloSecuQtyViewSpcash { get; private set; }
        public SyncNeedListCollecitonView CreditEnsloSecuQtyView { get; private set; }

        /// <summary>
        /// Bound from the UI. A new value raises PropertyChanged, which the constructor's
        /// subscription routes to OnSelectedTabItemChanged, so changing tab can trigger a load.
        /// </summary>
        int _SelectedTabItemIndex;
        public int SelectedTabItemIndex
        {
            get { return _SelectedTabItemIndex; }
            set
            {
                if (_SelectedTabItemIndex != value)
                {
                    _SelectedTabItemIndex = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("SelectedTabItemIndex"));
                }
            }
        }

        bool _IsShowingExtAcct; // 是否显示扩展账户
        /// <summary>
        /// 是否显示扩展账户
        /// </summary>
        public bool IsShowingExtAcct
        {
            get { return _IsShowingExtAcct; }
            set
            {
                if (_IsShowingExtAcct != value)
                {
                    _IsShowingExtAcct = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("IsShowingExtAcct"));
                }
            }
        }

        bool _IsSupportStockAcct;
        public bool IsSupportStockAcct
        {
            get { return _IsSupportStockAcct; }
            set
            {
                if (_IsSupportStockAcct != value)
                {
                    _IsSupportStockAcct = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("IsSupportStockAcct"));
                }
            }
        }

        EventHandler _SettingChangedHandler;
        protected AccountCreditPositionView(System.Collections.IList list, object syncObject, string acctType="", string acct="")
            : base(list, syncObject) 
        {
            // True only when the "choose a sub-account when placing an order" setting is on and
            // the account info reports a debug version; if either is false, the flag stays false.
            // SettingChangedHandler recomputes it the same way on every settings event.
            IsShowingExtAcct = BasicSettingViewModel.GetChooseASubAccountWhenPlacingAnOrderCheck() && CATSAccountInfoAdapter.GetCATSAccountInfo().IsDebugVersion();

            // Subscribing to its own event is how tab changes reach OnSelectedTabItemChanged. The
            // handler filters on the property name, so changes to the flag properties pass through
            // without effect.
            this.PropertyChanged += AccountCreditPositionView_PropertyChanged;

            CreditCompactMng = AccountCreditCompactMngEx.GetMng(acctType, acct);
            EnsloSecuQtyMngSpcash = AccountCreditEnsloSecuQtyMngEx.GetMng(acctType, acct, true);
            EnsloSecuQtyMng = AccountCreditEnsloSecuQtyMngEx.GetMng(acctType, acct, false);

            CompactView = CreditCompactMng.CreateView();
            CreditEnsloSecuQtyViewSpcash = EnsloSecuQtyMngSpcash.CreateView();
            CreditEnsloSecuQtyView = EnsloSecuQtyMng.CreateView();

            IsSupportStockAcct = BasicSettingViewModel.IsTradeSupportStockAcct();
            // Kept in a field, so the exact delegate instance registered with GlobalEventCenter
            // stays reachable from this view.
            _SettingChangedHandler = new EventHandler(SettingChangedHandler);
            GlobalEventCenter.RegisterSettingEvent(_SettingChangedHandler);
           
            // SelectedTabItemIndex still holds its default 0 here, which matches no branch, so
            // construction refreshes none of the managers.
            OnSelectedTabItemChanged();
        }

        private void SettingChangedHandler(object sender, EventArgs args)
        {
            IsSupportStockAcct = BasicSettingViewModel.IsTradeSupportStockAcct();
            IsShowingExtAcct = BasicSettingViewModel.GetChooseASubAccountWhenPlacingAnOrderCheck() && CATSAccountInfoAdapter.GetCATSAccountInfo().IsDebugVersion();
        }

        private void AccountCreditPositionView_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "SelectedTabItemIndex")
                OnSelectedTabItemChanged();
        }
        
        /// <summary>
        /// Refreshes a manager only while its HasData is false, so each tab loads at most once
        /// while data is present, and switching back does not reload. Index 0 and any other value
        /// do nothing. For example, selecting tab 2 twice calls EnsloSecuQtyMngSpcash.Refresh only
        /// once, provided the first call leaves HasData true.
        /// </summary>
        void OnSelectedTabItemChanged()
        {
            if (SelectedTabItemIndex == 1)
            {
                if (!CreditCompactMng.HasData)
                    CreditCompactMng.Refresh();
            }
            else if (SelectedTabItemIndex == 2)
            {
                if (!EnsloSecuQtyMngSpcash.HasData)
                    EnsloSecuQtyMngSpcash.Refresh();
            }
            else if (SelectedTabItemIndex == 3)
            {
                if (!EnsloSecuQtyMng.HasData)
                    EnsloSecuQtyMng.Refresh();
            }
           
        }
       
        /// <summary>
        /// 创建所有账户的PositionView
        /// </summary>
        public static AccountCreditPositionView CreatePositionView(System.Collections.IList list, object syncObject, string acctType= "", string acct="")
        {
            // Synchronization is enabled for the list and lock before the base constructor wraps
            // them. Because the constructor is protected, outside callers go through this method
            // and cannot skip that step.
            SyncNeedListCollecitonView.EnableEnableCollectionSynchronization(list, syncObject);
            return new AccountCreditPositionView(list, syncObject, acctType, acct);
        }

        #region Batch Repay
        ICommand _DirectStockBatchRepayReqCommand;
        public ICommand DirectStockBatchRepayReqCommand
        {
            get
            {
                if (_DirectStockBatchRepayReqCommand == null)
                    _DirectStockBatchRepayReqCommand = new RelayCommand((param) =>
                    {
                        try
                        {
                            var items = CompactView.SelectionManager.GetSelectedItems<AccountCreditCompactViewModel>().Where(x => x.IsSelected).ToList();
                            if (items.Count <= 0)
                                throw new Exception(ResourcesHelper.GetResource("Res_CheckAtLeastOneRecord"));

                            var vm = new DirectStockBatchRepayReqViewModel(items.Select(p =>
                            {
                                // Each chosen contract becomes one repay request carrying its
                                // symbol, its contract id and its real contract amount cast to int
                                // as the quantity, followed by the contract's account and account
                                // type.
                                var repayVM = new DirectStockRepayReqViewModel(false) {  Req = { Symbol = p.FullSymbol, CompactId = p.Compact_id, Qty = (int)p.Real_compact_amount } };
                                repayVM.Req.SetAccount(p.Account, p.AccountType);
                                return repayVM;
                            }).ToList());
                            vm.RequestClose += (s, e) =>
                            {
                                CompactView.SelectionManager.IsEditingIteration = false;
                            };
                            DirectStockBatchRepayReqViewModel.ShowView(vm, (700), ResourcesHelper.GetResource("Res_BatchCashBondRepayment"));
                        }
                        catch (Exception e)
                        {
                            // Any failure, including the empty-selection exception above and
                            // anything thrown while building the dialog, is shown in a message box
                            // instead of leaving the command.
                            MessageBoxUtils.WPFMessageBox.Show(e.Message, true);
                        }

                    }, (param) =>
                    {
                        return true;
                    }); ;
                return _DirectStockBatchRepayReqCommand;
            }
        }
        #endregion

        #region CSV Batch Repay
        ICommand _DirectStockCsvBatchRepayReqCommand;
        public ICommand DirectStockCsvBatchRepayReqCommand
        {
            get
            {
                if (_DirectStockCsvBatchRepayReqCommand == null)
                    _DirectStockCsvBatchRepayReqCommand = new RelayCommand((param) =>
                    {
                        try
                        {
                            string fullName;
                            if (!DlgHelper.OpenCsvFileDialog(out fullName)) return;
                            // The command parameter is expected to be an element in the visual
                            // tree. Its ContentPresenter ancestors are searched for the first one
                            // whose DataContext is a DirectStockRepayViewModel, and ImportCSV
                            // reads the logged-in accounts from that object.
                            var items = param is DependencyObject ? Helpers.EnumerateParent<ContentPresenter>(param as DependencyObject) : null;
                            var vm = items.Select(p => new { p, vm = p.DataContext as DirectStockRepayViewModel }).Where(a => a.vm != null).Select(a => a.vm).FirstOrDefault();
                            // ImportCSV either returns at least one valid entry or throws, so the
                            // dialog below opens only for a fully valid file.
                            var csvObjects = ImportCSV(fullName, vm);

                            DirectStockBatchRepayReqViewModel.ShowView(new DirectStockBatchCsvRepayReqViewModel(csvObjects.Select(p =>
                            {
                                // CSV rows carry no contract id, so CompactId is empty and the
                                // quantity comes straight from the file.
                                var repayVM = new DirectStockRepayReqViewModel(false) {  Req = { Symbol = p.FullSymbol, CompactId =string.Empty, Qty = p.Qty } };
                                repayVM.Req.SetAccount(p.Account, p.AcctType);
                                repayVM.Req.CashgroupProp = p.PositionType.ToString();
                                repayVM.Req.NeedLock = p.NeedLock;
                                return repayVM;
                            }).ToList()),(800), ResourcesHelper.GetResource("Res_CSVBatchCashBondRepayment"));
                        }
                        catch (Exception e)
                        {
                            MessageBoxUtils.WPFMessageBox.Show(e.Message, true);
                        }
                    }, (param) =>
                    {
                        return true;
                    }); ;
                return _DirectStockCsvBatchRepayReqCommand;
            }
        }

        public string ToolTip { get; set; }

        List<DirectStockCsvBatchRepayReqEntry> ImportCSV(string fileName, DirectStockRepayViewModel vm)
        {
            // Column descriptors for the entry type. Their count is the number of fields every
            // kept line must have, and their Description, or Name if it is null, labels the
            // expected columns in the format error.
            var entries = Helpers.GetCsvEntries<DirectStockCsvBatchRepayReqEntry>();
            using (CSVReader reader = new CSVReader(fileName, ',', '"', true))
            {
                List<DirectStockCsvBatchRepayReqEntry> list = new List<DirectStockCsvBatchRepayReqEntry>();
                // Drops lines with no fields or a single whitespace-only field. This way blank
                // lines, such as one left by a trailing newline, neither fail the column count nor
                // produce rows.
                var lines = reader.Lines().Where(x => !(x.Length == 0 || (x.Length == 1 && string.IsNullOrEmpty(x[0].Trim())))).ToList();
                List<string> exceptionLines = new List<string>();
                // Stops at the first line with the wrong field count and records one message. The
                // throw that follows happens before any row is parsed, so no partial data is
                // produced.
                for (int i = 0; i < lines.Count; i++)
                {
                    if (lines[i].Length != entries.Length)
                    {
                        exceptionLines.Add($"{ResourcesHelper.GetResource("Res_TheNumberOfColumnsInTheFileContentDoesNotMeetTheRequirementsThe")}{entries.Length}{ResourcesHelper.GetResource("Res_ColumnDataTheFirstRowIsHeader")}");
                        break;
                    }
                }
                //判断表格格式是否符合
                if (exceptionLines.Count > 0)
                    throw new Exception($"{ResourcesHelper.GetResource("Res_WrongDataFormatTheDetailsAreAsFollows")}\r\n{string.Join("\r\n", exceptionLines)}\r\n\r\n{string.Join("  ", entries.Select(p => "[" + (p.Description ?? p.Name) + "]"))}");

                // Maps FullSymbol to its first valid row so a repeated symbol can be reported with
                // both row numbers. It keys on the symbol alone, so the same symbol under two
                // different accounts is also rejected.
                Dictionary<string, DirectStockCsvBatchRepayReqEntry> codePairs = new Dictionary<string, DirectStockCsvBatchRepayReqEntry>();
                // Logged-in accounts taken from the located view model's credit account info. Each
                // row's account and type must match one of them, using case-sensitive ordinal
                // string equality on the trimmed values.
                var accounts = vm.ReqVM.CreditAccountComprehensiveInfo.LoginedAccountsView.Cast<ModelAccount>().ToList();
                for (int i = 0; i < lines.Count; i++)
                {
                    var line = lines[i];
                    // Rows are numbered i + 2, so the first kept line is reported as row 2. Blank
                    // lines dropped above are not counted.
                    var row = i + 2;
                    try
                    {
                        DirectStockCsvBatchRepayReqEntry dsBatchOpr = new DirectStockCsvBatchRepayReqEntry();

                        int index = 0;
                        dsBatchOpr.Row = row;
                        // Fields are read by position in the order Account, AcctType, FullSymbol,
                        // Qty, PositionType, lock flag, and each is trimmed. The column count was
                        // already checked, so indexing cannot run past the end of the line.
                        dsBatchOpr.Account = line[index++].Trim();
                        dsBatchOpr.AcctType = line[index++].Trim();
                        dsBatchOpr.FullSymbol = line[index++].Trim();
                        // Convert.ToInt32 throws on text such as "abc" or "1.5", and the catch
                        // records that error against this row.
                        dsBatchOpr.Qty = Convert.ToInt32(line[index++].Trim());
                        dsBatchOpr.PositionType = Convert.ToInt32(line[index++].Trim());
                        // The column must be an integer; zero (locked) becomes true and any
                        // non-zero value becomes false.
                        dsBatchOpr.NeedLock = int.Parse(line[index++].Trim()) == 0;

                        // Check throws on the first rule that fails, so a row with both an empty
                        // account and Qty 0 reports only the account.
                        dsBatchOpr.Check();
                        if (accounts.FirstOrDefault(p => p.Account == dsBatchOpr.Account && p.AcctType == dsBatchOpr.AcctType) == null)
                            throw new Exception($"{ResourcesHelper.GetResource("Res_Account")}{dsBatchOpr.Account}{ResourcesHelper.GetResource("Res_NotLoggedIn")}");

                        DirectStockCsvBatchRepayReqEntry oldValue;
                        // Example: if rows 3 and 5 hold the same symbol, row 5 fails with a
                        // message naming row 5 and then row 3. A row that failed an earlier check
                        // never entered the dictionary, so it cannot trigger this error.
                        if (codePairs.TryGetValue(dsBatchOpr.FullSymbol, out oldValue))
                            throw new Exception($"{ResourcesHelper.GetResource("Res_TheFirst")}{row}{ResourcesHelper.GetResource("Res_LineAnd")}{oldValue.Row}{ResourcesHelper.GetResource("Res_LinesHaveTheSameSubject")}");
                        codePairs.Add(dsBatchOpr.FullSymbol, dsBatchOpr);
                        list.Add(dsBatchOpr);
                    }
                    catch (Exception ex)
                    {
                        // Errors are collected rather than rethrown, so every bad row is listed
                        // together in one message after the loop.
                        exceptionLines.Add($"line[{row}] {ResourcesHelper.GetResource("Res_Error_ChuCuo")}{ex.Message}");
                    }
                }
                if (exceptionLines.Count > 0)
                    throw new Exception($"{ResourcesHelper.GetResource("Res_WrongDataFormatTheDetailsAreAsFollows")}\r\n{string.Join("\r\n", exceptionLines)}");
                if (list.Count == 0)
                    throw new Exception(ResourcesHelper.GetResource("Res_CSVHasNoData"));

                return list;
            }
        }
        #endregion
    }

    #region Direct Stock CSV Batch Reoay Entry Objects
    /// <summary>
    /// Describes one CSV repayment row. The CsvEntry attributes on the class and on each column
    /// property carry resource keys, and the position type and lock columns pass a second key as
    /// well.
    /// </summary>
    [CsvEntry("Res_SharesRepayment",null, 0)]
    public class DirectStockCsvBatchRepayReqEntry : BindableBase
    {
        #region Basic Read Write Items
        //账户	账户类型	证券代码	数量	持仓类型(1普通 2专项)	是否锁券
        protected string _Account;
        [CsvEntry("Res_Account",null, 0)]
        public string Account
        {
            get { return _Account; }
            set
            {
                if (_Account != value)
                {
                    _Account = value;
                    OnPropertyChanged("Account");
                }
            }
        }

        protected string _AcctType;
        [CsvEntry("Res_AccountType",null,0)]
        public string AcctType
        {
            get { return _AcctType; }
            set
            {
                if (_AcctType != value)
                {
                    _AcctType = value;
                    OnPropertyChanged("AcctType");
                }
            }
        }

        protected string _FullSymbol;
        [CsvEntry("Res_StockCode_ZhengQuanDaiMa", null, 0)]
        public string FullSymbol
        {
            get { return _FullSymbol; }
            set
            {
                if (_FullSymbol != value)
                {
                    _FullSymbol = value;
                    OnPropertyChanged("FullSymbol");
                }
            }
        }

        protected int _Qty;
        [CsvEntry("Res_NoOfSharesReturn",null,  0)]
        public int Qty
        {
            get { return _Qty; }
            set
            {
                if (_Qty != value)
                {
                    _Qty = value;
                    OnPropertyChanged("Qty");
                }
            }
        }

        protected int _PositionType;
        [CsvEntry("Res_PositionType","Res_GeneralBusinessPosition1SpecialBusinessPosition2", 0)]
        public int PositionType
        {
            get { return _PositionType; }
            set
            {
                if (_PositionType != value)
                {
                    _PositionType = value;
                    OnPropertyChanged("PositionType");
                }
            }
        }


        protected bool _NeedLock = true;
        [CsvEntry("Res_Lock", "Res_Locked0NotLocked1", 0)]
        public bool NeedLock
        {
            get { return _NeedLock; }
            set
            {
                if (_NeedLock != value)
                {
                    _NeedLock = value;
                    OnPropertyChanged("NeedLock");
                }
            }
        }
        #endregion
        public int Row { get; set; }

        /// <summary>
        /// Requires a non-empty account, account type and symbol, a Qty above 0, and a PositionType
        /// of 1 or 2. For example, a Qty of -5 fails with a message ending "&gt;0:-5".
        /// </summary>
        public void Check()
        {
            if (string.IsNullOrEmpty(Account))
                throw new Exception(ResourcesHelper.GetResource("Res_AccountCannotBeEmpty"));
            if (string.IsNullOrEmpty(AcctType))
                throw new Exception(ResourcesHelper.GetResource("Res_AccountTypeCannotBeEmpty_ZhangHuLeiXingBuNengWeiKong"));
            if (string.IsNullOrEmpty(FullSymbol))
                throw new Exception(ResourcesHelper.GetResource("Res_SecurityCodeCannotBeEmpty"));
            if (Qty <= 0)
                throw new Exception($"{ResourcesHelper.GetResource("Res_TheNumberOfReturnedBondsMustBe")}>0:{Qty}");
            if (PositionType != 1 && PositionType != 2)
                throw new Exception(ResourcesHelper.GetResource("Res_PositionTypeValueGeneralBusinessPosition1SpecialBusinessPosition"));
        }
    }
    #endregion
}
