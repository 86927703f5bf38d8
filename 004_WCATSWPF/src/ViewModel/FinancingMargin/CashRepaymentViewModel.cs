/*
 * Drives the direct-repayment page. It owns a non-popup CashRepaymentReqViewModel and, for the
 * current credit account, exposes that account's compact list filtered to compacts that can be
 * repaid directly. UpdatePositionsInfo rebuilds the filtered view at construction and whenever the
 * request's account changes, or puts in empty views when there is no credit position. From that
 * view, checked rows or rows imported from a CSV file become CashRepaymentReq objects that are
 * handed to a batch repayment window. The CSV path checks each row against the logged-in accounts,
 * the current account and the filtered compacts before any request is built.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using Newtonsoft.Json.Linq;
using WCATSCS.Utils.CSVFile;
using WCATSWPF.DataModel;
using WCATSWPF.Common;
using WCATSWPF.ViewModel.Mine;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Helper;


namespace WCATSWPF.ViewModel.FinancingMargin
{
    public class CashRepaymentViewModel : BaseViewModel
    {
        public AccountCreditCompactView CompactView { get; private set; }
        private SyncNeedListCollecitonView _CreditPositionView;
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

        protected bool _IsSelected;
        public bool IsSelected
        {
            get => _IsSelected;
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
        /// The filtered compact list the page binds to and the batch commands read.
        /// UpdatePositionsInfo only ever assigns it a non-null view.
        /// </summary>
        private Mine.AccountCreditCompactView? _CreditCompactView;
        public Mine.AccountCreditCompactView? CreditCompactView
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

        private Mine.AccountCreditCompactMngEx? _CreditCompactMng;
        public Mine.AccountCreditCompactMngEx? CreditCompactMng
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

        public CashRepaymentReqViewModel ReqVM
        {
            get;
            private set;
        } = new CashRepaymentReqViewModel(isPopup:false);
        public string Title { get; set; } = string.Empty;


        public CashRepaymentViewModel(string title)
        {
            this.Title = title;
            // Subscribed before the first UpdatePositionsInfo call so that later account changes
            // rebuild the views as well.
            this.ReqVM.Req.AccountChanged += this.Req_AccountChanged;
            UpdatePositionsInfo();
            this.ReqVM.CreditAccountComprehensiveInfo.CurrentCreditAccountCompactViewCurrentChanged += this.CreditAccountComprehensiveInfo_CurrentCreditAccountCompactViewCurrentChanged;
        }

        private void CreditAccountComprehensiveInfo_CurrentCreditAccountCompactViewCurrentChanged(object? sender, EventArgs e)
        {
        }

        private void Req_AccountChanged(object? sender, EventArgs e)
        {
            this.UpdatePositionsInfo();
        }
        /// <summary>
        /// Has three outcomes. With a credit position and a compact view, it filters and publishes
        /// them. With no current account, or a position that is not a credit position, it publishes
        /// empty views. With a null position or a null compact view, it returns and leaves the
        /// previous views in place.
        /// </summary>
        private void UpdatePositionsInfo()
        {
            if (this.ReqVM.CreditAccountComprehensiveInfo.CurrentAccount != null)
            {


                var currentPosition = this.ReqVM.CreditAccountComprehensiveInfo.CurrentAccountPositionView;
                if (currentPosition == null)
                    return;
                if (currentPosition != null && currentPosition is AccountCreditPositionView)
                {
                    var accountCreditCompactView = (currentPosition as AccountCreditPositionView).CompactView;
                    if (accountCreditCompactView == null)
                        return;
                    if (accountCreditCompactView != null)
                    {

                        var account = this.ReqVM.CreditAccountComprehensiveInfo.CurrentAccount.Account;
                        var accountType = this.ReqVM.CreditAccountComprehensiveInfo.CurrentAccount.AcctType;

                        // Locking the view's sync object and deferring refresh together make the
                        // new filter apply in one refresh while other threads may be changing the
                        // source list.
                        lock (accountCreditCompactView.SyncObject)
                        {
                            using (accountCreditCompactView.DeferRefresh())
                            {
                                // Live filtering lets compacts enter or leave the view later when
                                // their status or type changes.
                                accountCreditCompactView.IsLiveFiltering = true;
                                //筛选直接还款合约
                                accountCreditCompactView.Filter = (object item) =>
                                {
                                    // Keeps only compacts of the captured account and type with
                                    // status "0" and compact type "0" or "2". Account and type are
                                    // copied into locals, so the filter keeps the values from this
                                    // call.
                                    AccountCreditCompactViewModel compact = item as AccountCreditCompactViewModel;
                                    //status=0 合约非到期
                                    return compact.Account == account &&
                                    compact.AccountType == accountType && compact.Compact_status == "0" &&
                                    (compact.Compact_type == "0" || compact.Compact_type == "2");
                                };

                            }
                        }
                        // Position -1 leaves no current item, so nothing starts out selected.
                        accountCreditCompactView.MoveCurrentToPosition(-1);
                    }

                    this.CreditCompactView = accountCreditCompactView;
                    this.CreditPositionView = currentPosition;
                    // Called after the view is assigned, because the batch command reads its
                    // SelectionManager.
                    this.CreditCompactView.InitSelectionManager();
                    this.CreditCompactMng = (currentPosition as AccountCreditPositionView).CreditCompactMng;
                    // Null-conditional because a credit position may carry no compact manager.
                    this.CreditCompactMng?.Refresh();
                    return;
                }
            }

            // Empty placeholders keep the bindings and the SelectionManager non-null when there is
            // nothing to show.
            this.CreditCompactView = AccountCreditCompactView.CreateCompactView(new ArrayList(0), new object());
            this.CreditCompactView.InitSelectionManager();
            this.CreditPositionView = SyncNeedListCollecitonView.SafeCreateView(new ArrayList(0), new object());
            this.CreditCompactMng = null;



        }


        private ICommand? _CashRepaymenCsvBatchReqCommand;
        public ICommand? CashRepaymenCsvBatchReqCommand
        {
            get
            {
                if (_CashRepaymenCsvBatchReqCommand == null)
                {
                    // Lets the user pick a file, then finds the ContentPresenter ancestors of the
                    // parameter whose data context is a CashRepaymentReq. It imports the file and
                    // opens the batch window with one request per row. Cancelling the dialog does
                    // nothing; any exception, including the combined row errors from ImportCSV, is
                    // shown in one message box.
                    _CashRepaymenCsvBatchReqCommand = new RelayCommand((param) =>
                    {
                        try
                        {
                            string filePath;
                            if (!DlgHelper.OpenCsvFileDialog(out filePath))
                                return;
                            var presenter = param is System.Windows.DependencyObject dependencyObject ?
                                Helpers.EnumerateParent<ContentPresenter>(dependencyObject, null) : null;
                            var ContentPresenter = presenter?.Select((p) => { return new { p = p, vm = p.DataContext as CashRepaymentReq }; })
                                .Where((a) => a.vm != null).Select((a) => a.vm);
                            var ret = ImportCSV(filePath, ContentPresenter?.FirstOrDefault()!);
                            CashRepaymentBatchReqViewModel.ShowView(
                                new CashRepaymentBatchCsvReqViewModel(
                                    ret.Select((p) =>
                                    {
                                        CashRepaymentReq req = new CashRepaymentReq();
                                        req.CompactId = p.CompactId;
                                        req.SetAccount(p.Account, p.AcctType);
                                        req.Symbol = p.FullSymbol;
                                        req.RZCompactBalance = p.RZCompactBalance;
                                        req.RZCompactFare = p.RZCompactFare;
                                        req.RZCompactInterest = p.RZCompactInterest;
                                        req.OccurBalance = p.OccurBalance;

                                        // Only A5 credit accounts carry a compact source and cash
                                        // group; for other accounts those fields keep their
                                        // defaults.
                                        if (WHelper.IsA5CreditAcct(p.AcctType))
                                        {
                                            req.CompactSource = p.CompactSource;
                                            req.CashgroupProp = p.CashgroupProp;
                                        }
                                        return req;
                                    }).ToList()), 800, ResourcesHelper.GetResource("Res_CSVBatchDirectRepayment"));

                        }
                        catch (Exception e)
                        {
                            MessageBoxUtils.WPFMessageBox.Show(e.Message, true);
                        }
                    },
                    (param) =>
                    {
                        return true;
                    });
                }
                return _CashRepaymenCsvBatchReqCommand;
            }
        }

        private ICommand? _CashRepaymenBatchReqCommand;
        public ICommand? CashRepaymenBatchReqCommand
        {
            get
            {
                if (_CashRepaymenBatchReqCommand == null)
                {
                    // Builds one request per checked row, filled in to repay the full real
                    // balance, fee and interest. Example: 2000 + 10 + 30 gives an OccurBalance of
                    // 2040. With no checked rows it throws the localized message, and the catch
                    // shows it.
                    _CashRepaymenBatchReqCommand = new RelayCommand((param) =>
                    {
                        try
                        {
                            if (this.CreditCompactView == null)
                                return;
                            var checkedItems = this.CreditCompactView.SelectionManager.GetSelectedItems<AccountCreditCompactViewModel>().Where(x => x.IsSelected).ToList();
                            if (checkedItems.Count <= 0)
                                throw new Exception(ResourcesHelper.GetResource("Res_CheckAtLeastOneRecord"));

                            var subvm = new CashRepaymentBatchReqViewModel(checkedItems.Select((p) =>
                            {
                                CashRepaymentReq req = new CashRepaymentReq();
                                req.CompactId = p.Compact_id;
                                req.Symbol = p.FullSymbol;
                                req.RZCompactBalance = p.Real_compact_balance;
                                req.RZCompactFare = p.Real_compact_fare;
                                req.RZCompactInterest = p.Real_compact_interest;
                                req.MoneyType = p.Money_type;
                                req.OccurBalance = p.Real_compact_balance + p.Real_compact_fare + p.Real_compact_interest;
                                req.SetAccount(p.Account, p.AccountType);
                                if (WHelper.IsA5CreditAcct(p.AccountType))
                                {
                                    req.CompactSource = p.Compact_source;
                                    // Compact source "0" maps to cash group "1", "1" maps to "2",
                                    // and anything else to an empty string. These are the codes
                                    // CashRepaymentReqViewModel lists.
                                    req.CashgroupProp = p.Compact_source == "0" ? "1" : (p.Compact_source == "1" ? "2" : "");
                                }
                                return req;
                            }).ToList(), false);
                            // Ends the selection manager's editing state when the batch window
                            // closes.
                            subvm.RequestClose += (object s, EventArgs e) =>
                            {
                                this.CreditCompactView.SelectionManager.IsEditingIteration = false;
                            };
                            CashRepaymentBatchReqViewModel.ShowView(subvm, 800, ResourcesHelper.GetResource("Res_BatchDirectRepayment"));

                        }
                        catch (Exception e)
                        {
                            MessageBoxUtils.WPFMessageBox.Show(e.Message, true);
                        }
                    },
                    (param) =>
                    {
                        return true;
                    });
                }
                return _CashRepaymenBatchReqCommand;
            }
        }


        /// <summary>
        /// Reads a comma-separated file with a header row and returns one entry per data row, or
        /// throws. Every row is validated first; if any fail, one exception lists each failing row,
        /// so nothing is imported from a partly bad file. An empty result also throws.
        /// </summary>
        private List<CashRepaymentCsvBatchReqEntry> ImportCSV(string fileName, CashRepaymentReq vm)
        {
            var columns = Common.Helpers.GetCsvEntries<CashRepaymentCsvBatchReqEntry>();
            using (CSVReader csvReader = new CSVReader(fileName,CharSpliter:',',bHaveTitle:true))
            {
                List<CashRepaymentCsvBatchReqEntry> retvalue = new List<CashRepaymentCsvBatchReqEntry>();

                // Drops rows with no cells and rows whose only cell is blank, such as trailing
                // empty lines.
                List<string[]> lines = csvReader.Lines().Where(x => x.Length > 0 && (x.Length != 1 || !string.IsNullOrEmpty(x[0].Trim()))).ToList();
                List<string> errors = new List<string>();
                var validAccounts = this.ReqVM.CreditAccountComprehensiveInfo.LoginedAccountsView.Cast<ModelAccount>().ToList();
                // Candidate compacts come from the source list with the view's own filter
                // reapplied, so a row can only name a compact the page would show. With no view
                // the list is null, and every row fails as an invalid compact.
                var compactView = this.CreditCompactView?.SourceCollection as IEnumerable<AccountCreditCompactViewModel>;
                var compactFilter = this.CreditCompactView?.Filter;
                var compacts = compactView?.Where((p) => compactFilter == null || compactFilter(p)).ToList();
                for (int i = 0; i < lines.Count; ++i)
                {
                    var lineArray = lines[i];
                    // Row numbers count the header as row 1, so the first data row is reported as
                    // 2.
                    var rowIndex = i + 2;
                    try
                    {
                        var line = new CashRepaymentCsvBatchReqEntry();
                        int index = 0;
                        line.Row = rowIndex;
                        // Columns are read by position: account, account type, symbol, compact id.
                        // Extra columns are ignored, and a short row throws an index error that is
                        // reported for that row.
                        line.Account = lineArray[index++].Trim();
                        line.AcctType = lineArray[index++].Trim();
                        line.FullSymbol = lineArray[index++].Trim();
                        line.CompactId = lineArray[index++].Trim();
                        line.Check();
                        var account = validAccounts.FirstOrDefault((p) =>
                        {
                            return p.Account == line.Account && p.AcctType == line.AcctType;
                        });
                        var compact = compacts?.FirstOrDefault((p) => p.Compact_id == line.CompactId);
                        if (account == null)
                        {
                            throw new Exception($"{ResourcesHelper.GetResource("Res_Account")}{line.Account}{ResourcesHelper.GetResource("Res_NotLoggedIn")}");
                        }
                        // Only the account number is compared with the current account here; the
                        // type was already matched in the logged-in check. With no current account
                        // this line throws, and the row is reported as an error.
                        if (this.ReqVM.CreditAccountComprehensiveInfo.CurrentAccount.Account != line.Account)
                        {
                            throw new Exception($"line[{rowIndex}]CSV导入直接还款仅支持当前选择的信用账户");
                        }
                        if (compact == null)
                        {
                            throw new Exception($"line[{rowIndex}]无效的合约编号");
                        }
                        // The amounts come from the compact, not from the file, and the repay
                        // amount defaults to the full sum.
                        line.RZCompactBalance = compact.Real_compact_balance;
                        line.RZCompactFare = compact.Real_compact_fare;
                        line.RZCompactInterest = compact.Real_compact_interest;
                        line.OccurBalance = compact.Real_compact_balance + compact.Real_compact_fare + compact.Real_compact_interest;
                        if (WHelper.IsA5CreditAcct(line.AcctType))
                        {
                            line.CompactSource = compact.Compact_source;
                            line.CashgroupProp = compact.Compact_source == "0" ? "1" : (compact.Compact_source == "1" ? "2" : "");
                        }
                        retvalue.Add(line);
                    }
                    catch (Exception e)
                    {
                        errors.Add($"line[{rowIndex}] {ResourcesHelper.GetResource("Res_Error_ChuCuo")}{e.Message}");
                    }
                }
                if (errors.Count > 0)
                    throw new Exception(ResourcesHelper.GetResource("Res_WrongDataFormatTheDetailsAreAsFollows", WordsType.ERROR) + "\r\n" + string.Join("\r\n", errors));
                if (retvalue.Count == 0)
                    throw new Exception(ResourcesHelper.GetResource("Res_CSVHasNoData"));
                return retvalue;
            }
        }
    }


}
