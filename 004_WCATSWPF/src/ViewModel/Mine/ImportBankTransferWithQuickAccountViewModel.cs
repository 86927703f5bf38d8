/*
 * Runs a batch bank-transfer screen for quick-trade accounts: rows are imported from a CSV file,
 * checked against account lookups and an amount rule, shown in one observable collection, and then
 * submitted one at a time through the quick fund-transfer adapter. Imported rows are kept in two
 * lists, one per direction. Changing TransferDirectionText flips IsBankToFundTransfer, which
 * refills the displayed collection from the matching list. CanExcute is a busy flag shared by the
 * submit, import and remove paths: a batch clears it, and the outcome of its last row sets it
 * again. HasInvalideLine reports whether any row carries an error. The password checkbox states
 * are stored in configuration and decide whether passwords are saved or cleared for each
 * sub-account after a successful transfer.
 */
namespace WCATSWPF.ViewModel.Mine
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Windows;
    using System.Windows.Data;
    using System.Windows.Input;
    using System.Windows.Threading;
    using CATSBizManager_CSharp;
    using WCATSCS.Utils.CSVFile;
    using WCATSWPF;
    using WCATSWPF.CATSAdapter;
    using WCATSWPF.Common;
    using WCATSWPF.Const;
    using WCATSWPF.DataModel;
    using WCATSWPF.Helper;
    using WCATSWPF.ViewModel.Trade;
    using System.Windows.Forms;

    /// <summary>
    /// Derives from CloseableViewModel, whose CloseCommand dismisses the view once every row of a
    /// batch has succeeded.
    /// </summary>
    public class ImportBankTransferWithQuickAccountViewModel : CloseableViewModel
    {
        /// <summary>
        /// Resource key used as the direction text; only this exact value selects bank-to-fund, and
        /// any other value assigned to TransferDirectionText selects fund-to-bank.
        /// </summary>
        public static string _BankToFundText => "Res_BankToFastTransaction";
        public static string _FundToBankText => "Res_FastTransactionToBank";

        private bool _IsBankToFundTransfer;
        private bool hasInvalideLine;
        private bool isbankpswcheck;
        private bool isFunPswCheck;
        private string _TransferDirectionText;
        /// <summary>
        /// Holds text of the form "handled / total" while a batch runs; it is emptied before each
        /// submission.
        /// </summary>
        private string progress;

        /// <summary>
        /// Set in the constructor to a QuickAccountComprehensiveInfoViewModel. Import rejects any
        /// row whose account is not in its GetAccountList result.
        /// </summary>
        public AccountComprehensiveInfoViewModel AccountComprehensiveInfo { get; private set; }

        /// <summary>
        /// The constructor builds the selection manager's view over the instance held at that
        /// moment. Everywhere else this class changes that instance in place and never assigns a
        /// new one.
        /// </summary>
        public ObservableCollection<BanlanceTransferReqFieldViewModel> BankTransferVmCollection
        {
            get { return _BankTransferVmCollection; }
            set
            {
                if (_BankTransferVmCollection != value)
                {
                    _BankTransferVmCollection = value;
                    OnPropertyChanged(nameof(BankTransferVmCollection));
                }
            }
        }

        /// <summary>
        /// A change clears the displayed rows, leaves edit mode and refills the collection from the
        /// new direction's list. Rows imported under one direction are therefore kept and come back
        /// when the user switches back to it.
        /// </summary>
        public bool IsBankToFundTransfer
        {
            get { return _IsBankToFundTransfer; }
            set
            {
                if (_IsBankToFundTransfer != value)
                {
                    _IsBankToFundTransfer = value;
                    BankTransferVmCollection.Clear();
                    // The constructor reaches this setter before SelectionManager is created, so
                    // it is still null on that first call.
                    if (SelectionManager != null)
                    {
                        SelectionManager.IsEditingIteration = false;
                    }
                    if (IsBankToFundTransfer)
                    {
                        BankTransferVmCollection.AddRange(BankToFundMods);
                    }
                    else
                    {
                        BankTransferVmCollection.AddRange(FundToBankMods);
                    }
                    OnPropertyChanged("IsBankToFundTransfer");
                }
            }
        }

        public bool HasInvalideLine
        {
            get
            {
                return hasInvalideLine;
            }
            set
            {
                if (hasInvalideLine != value)
                {
                    hasInvalideLine = value;
                    OnPropertyChanged(nameof(HasInvalideLine));
                }
            }
        }

        /// <summary>
        /// Busy flag. DoBatchTransfer sets it false at the start and true when its last row
        /// finishes. BatchApplyAgreeCommand uses it as its can-execute value, and import and remove
        /// refuse to run while it is false.
        /// </summary>
        public bool CanExcute
        {
            get
            {
                return canExcute;
            }
            set
            {
                if (canExcute != value)
                {
                    canExcute = value;
                    OnPropertyChanged(nameof(CanExcute));
                }
            }
        }


        /// <summary>
        /// Each change writes "1" or "0" under SaveBankPswCheck, and OnLoad reads that key back.
        /// After a successful bank-to-fund transfer, this flag decides whether the row's bank
        /// password is saved or cleared.
        /// </summary>
        public bool IsBankPswCheck
        {
            get
            {
                return isbankpswcheck;
            }
            set
            {
                if (isbankpswcheck != value)
                {
                    isbankpswcheck = value;
                    if (IsBankPswCheck)
                    {
                        WHelper.ModifyConfiguration("SaveBankPswCheck", "1", "");
                    }
                    else
                    {
                        WHelper.ModifyConfiguration("SaveBankPswCheck", "0", "");
                    }

                    OnPropertyChanged(nameof(IsBankPswCheck));
                }
            }
        }

        /// <summary>
        /// Stored under SaveFunPswCheck. Unlike the bank flag, it applies after successful
        /// transfers in both directions.
        /// </summary>
        public bool IsFunPswCheck
        {
            get
            {
                return isFunPswCheck;
            }
            set
            {
                if (isFunPswCheck != value)
                {
                    isFunPswCheck = value;
                    if (IsFunPswCheck)
                    {
                        WHelper.ModifyConfiguration("SaveFunPswCheck", "1", "");
                    }
                    else
                    {
                        WHelper.ModifyConfiguration("SaveFunPswCheck", "0", "");
                    }
                    OnPropertyChanged(nameof(IsFunPswCheck));
                }
            }
        }


        /// <summary>
        /// Raises its own change notification first, then derives the direction by comparing the
        /// new value with _BankToFundText.
        /// </summary>
        public string TransferDirectionText
        {
            get { return _TransferDirectionText; }
            set
            {
                if (_TransferDirectionText != value)
                {
                    _TransferDirectionText = value;
                    OnPropertyChanged(nameof(TransferDirectionText));
                    IsBankToFundTransfer = (value == _BankToFundText);
                }
            }
        }

        /// <summary>
        /// Rows imported while bank-to-fund was selected. The same instances sit in the displayed
        /// collection, so removal by reference works on both.
        /// </summary>
        private List<BanlanceTransferReqFieldViewModel> BankToFundMods { get; set; } = new List<BanlanceTransferReqFieldViewModel>();
        /// <summary>
        /// Rows imported while fund-to-bank was selected; OnLoad replaces both lists with new empty
        /// ones.
        /// </summary>
        private List<BanlanceTransferReqFieldViewModel> FundToBankMods { get; set; } = new List<BanlanceTransferReqFieldViewModel>();
        private ObservableCollection<BanlanceTransferReqFieldViewModel> _BankTransferVmCollection = new ObservableCollection<BanlanceTransferReqFieldViewModel>();
        /// <summary>
        /// Starts true so that submit and import are available before any batch has run.
        /// </summary>
        private bool canExcute = true;


        /// <summary>
        /// Fetched once when the view model is created. Its m_sCatsAcct value is the first key for
        /// every stored sub-account password read, saved or cleared below.
        /// </summary>
        CATSAcct catsAcctInfo = CATSBizManager.GetInstance().GetCatsAcctManager().GetCatsAcct();

        public ImportBankTransferWithQuickAccountViewModel()
        {
            // _TransferDirectionText starts null, so this runs the setter. IsBankToFundTransfer
            // goes from false to true, which clears the still-empty collection and refills it from
            // the empty BankToFundMods.
            TransferDirectionText = _BankToFundText;
            AccountComprehensiveInfo = new QuickAccountComprehensiveInfoViewModel();
            var syncLock = new object();
            // The same lock object goes to both the view and the selection manager, so both
            // synchronise on one object.
            SelectionManager = new TransferSelectionManager(SyncNeedListCollecitonView.SafeCreateView(BankTransferVmCollection, syncLock), syncLock);
            // The selection manager only raises RemoveEvent; the actual removal from the
            // collection and the direction list happens in this handler.
            SelectionManager.RemoveEvent += SelectionManager_RemoveEvent;
        }

        /// <summary>
        /// Runs only when something is selected and no batch is in progress. Each selected row is
        /// taken out of the displayed collection and out of the current direction's list.
        /// </summary>
        private void SelectionManager_RemoveEvent(IList<BanlanceTransferReqFieldViewModel> items)
        {
            if (SelectionManager.SelectedCount > 0)
            {
                if (!CanExcute)
                {
                    MessageBoxUtils.WPFMessageBox.Show("资金调拨处理中，请勿删除数据", ResourcesHelper.GetResource("Res_Remind", null), true);
                    return;
                }
                foreach (var item in SelectionManager.GetSelectedItems<BanlanceTransferReqFieldViewModel>())
                {
                    BankTransferVmCollection.Remove(item);
                    if (IsBankToFundTransfer)
                    {
                        BankToFundMods.Remove(item);
                    }
                    else
                    {
                        FundToBankMods.Remove(item);
                    }
                    // Rescans every remaining row after each removal. For example, with two rows
                    // where only one has a BalanceError, removing that row leaves no error rows,
                    // so the flag drops to false; removing the clean row leaves it set.
                    if (BankTransferVmCollection.Where(a=> !string.IsNullOrWhiteSpace(a.AcctError)|| !string.IsNullOrWhiteSpace(a.AcctTypeError) || !string.IsNullOrWhiteSpace(a.BalanceError)).Count() == 0)
                    {
                        HasInvalideLine = false;
                    }
                }
            }
        }

        /// <summary>
        /// Setting the checkbox properties from configuration writes the key back only when the
        /// loaded value differs from the current field.
        /// </summary>
        protected override void OnLoad(object param)
        {
            BankToFundMods = new List<BanlanceTransferReqFieldViewModel>();
            FundToBankMods = new List<BanlanceTransferReqFieldViewModel>();
            IsBankPswCheck = WHelper.GetConfigByKey("SaveBankPswCheck", "") == "1" ? true : false;
            IsFunPswCheck = WHelper.GetConfigByKey("SaveFunPswCheck", "") == "1" ? true : false;
            base.OnLoad(param);
        }

        /// <summary>
        /// Writes only when WHelper.EnsureDirectory returns true. Any existing file is overwritten
        /// (append is false), and the text is encoded as GB2312.
        /// </summary>
        public void WriteToCSVFile(string filePath, IEnumerable<BanlanceTransferReqFieldViewModel> finishs)
        {
            if (WHelper.EnsureDirectory(filePath))
            {
                using (var stream = new StreamWriter(filePath, false, Encoding.GetEncoding("gb2312")))
                {
                    foreach (var s in GetCsvData(finishs))
                    {
                        stream.Write(s);
                    }
                }
            }
        }

        /// <summary>
        /// An iterator, so it runs only when WriteToCSVFile enumerates it; the direction is read at
        /// that point. It builds a header row: account type, then an account column and an amount
        /// column labelled as inbound for bank-to-fund or outbound otherwise, ending with a
        /// newline.
        /// </summary>
        private IEnumerable<string> GetCsvData(IEnumerable<BanlanceTransferReqFieldViewModel> finishs)
        {
            var stringBuilder = new StringBuilder();
            stringBuilder.Append("账户类型" + ",");
            if (IsBankToFundTransfer)
            {
                stringBuilder.Append("转入账号" + ",");
                stringBuilder.Append("转入金额" + "\n");
            }
            else
            {
                stringBuilder.Append("转出账号" + ",");
                stringBuilder.Append("转出金额" + "\n");
            }
            // Text is yielded only when ExportData.TryFlushBuff reports success, so a failed flush
            // writes nothing to the file.
            if (ExportData.TryFlushBuff(stringBuilder, out string s, true))
            {
                yield return s;
            }
        }

        public string Progress
        {
            get
            {
                return progress;
            }
            set
            {
                if (progress != value)
                {
                    progress = value;
                    OnPropertyChanged(nameof(Progress));
                }
            }
        }

        /// <summary>
        /// Submits rows one by one and awaits each transfer before starting the next, so only one
        /// request is outstanding at a time. Because the method is async void, the calling command
        /// returns at the first await and progress shows up through Progress and each row's
        /// Ret_Msg. Each outcome branch checks whether successes plus failures equal the total.
        /// Example: three rows where the second fails end at 2 + 1 = 3, which triggers the summary
        /// "submitted 3, failed 1".
        /// </summary>
        private async void DoBatchTransfer(IList<BanlanceTransferReqFieldViewModel> listmods)
        {
            if (listmods != null && listmods.Count > 0)
            {
                int failcount = 0, successcount = 0, SelectTotalCount= listmods.Count;
                // Set before the first await, so the submit, import and remove paths are blocked
                // as soon as the batch begins.
                CanExcute = false;
                var handleCount = 0;
                foreach (var mod in listmods)
                {
                    // transDirection is "1" for bank-to-fund and "2" otherwise. The amount is
                    // formatted with the invariant culture so the decimal separator is a dot in
                    // every locale; for example, 1234.5 becomes "1234.5".
                    var model = new QuickTrdFundTransferReqField()
                    {
                        acctType = mod.AcctType,
                        acct = mod.Acct,
                        bankPassword = mod.BankPassword,
                        fundPassword = mod.FunPassword,
                        occurBalance = mod.Balance.ToString(CultureInfo.InvariantCulture),
                        transDirection = IsBankToFundTransfer ? "1" : "2"
                    };
                    // Counted before the call, but Progress is only updated after the call
                    // returns. A row whose call throws does not advance the displayed count until
                    // a later row returns.
                    handleCount++;
                    try
                    {
                        var result = await CATSUtilityAdapter.QuickTrdFundTransferAllInOne(model, CATSBizManager.GetInstance());
                        Progress = $"{handleCount} / {SelectTotalCount}";
                        // A return code of 0 is treated as success; any other code keeps the row's
                        // error text and leaves the row eligible to be submitted again.
                        if (result.nRetCode == 0)
                        {
                            mod.IsHandleSuccessful = true;
                            successcount++;
                            WHelper.AppendEventLog(LogLevel.Info, "bank is transfer successful {0}", "");
                            mod.Ret_Msg = "✓";
                            // Calls SetSubAccFundPwd with the row's fund password when the fund
                            // checkbox is set, otherwise ClearSubAccFundPwd. Both use the CATS
                            // account, account type and account as keys.
                            if (IsFunPswCheck)
                            {
                                CATSBizManager.GetInstance().GetCatsAcctManager().SetSubAccFundPwd(catsAcctInfo.m_sCatsAcct, mod.AcctType, mod.Acct, mod.FunPassword);
                            }
                            else
                            {
                                CATSBizManager.GetInstance().GetCatsAcctManager().ClearSubAccFundPwd(catsAcctInfo.m_sCatsAcct, mod.AcctType, mod.Acct);
                            }
                            // The bank password is stored or cleared only for bank-to-fund
                            // transfers; a fund-to-bank transfer leaves any stored bank password
                            // untouched.
                            if (IsBankToFundTransfer)
                            {
                                if (IsBankPswCheck)
                                {
                                    CATSBizManager.GetInstance().GetCatsAcctManager().SetSubAccBankPwd(catsAcctInfo.m_sCatsAcct, mod.AcctType, mod.Acct, mod.BankPassword);
                                }
                                else
                                {
                                    CATSBizManager.GetInstance().GetCatsAcctManager().ClearSubAccBankPwd(catsAcctInfo.m_sCatsAcct, mod.AcctType, mod.Acct);
                                }
                            }
                            // Reached when this successful row is the last one. A failure count
                            // above zero gives the summary message; a clean run closes the view
                            // and reports success.
                            if (successcount + failcount == SelectTotalCount)
                            {
                                CanExcute = true;
                                if (failcount > 0)
                                {
                                    // Shown through the application dispatcher so the message box
                                    // opens on the UI thread; awaiting the operation holds the
                                    // loop here until it has run.
                                    await System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                    {
                                        MessageBoxUtils.WPFMessageBox.Show($"{ResourcesHelper.GetResource("Res_Submit_TiJiao", null)} {SelectTotalCount} {ResourcesHelper.GetResource("Res_Term", null)},{ResourcesHelper.GetResource("Res_FailLowercase", null)} {failcount} {ResourcesHelper.GetResource("Res_Term", null)},{ResourcesHelper.GetResource("Res_PleaseCheckTheSpecificReason", null)}.", ResourcesHelper.GetResource("Res_Remind", null), true);
                                    }));
                                }
                                else
                                {
                                    if (successcount == SelectTotalCount)
                                    {
                                        await System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                        {
                                            // The view is closed before the success message is
                                            // shown.
                                            CloseCommand.Execute(null);
                                            MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_Batch", null) + ResourcesHelper.GetResource("Res_CashIsTransferredSuccessfully", null), ResourcesHelper.GetResource("Res_Remind", null), true);
                                        }));
                                    }
                                }
                                // Makes WPF re-query the commands' can-execute state, so the
                                // submit button re-enables now that CanExcute is true again.
                                await System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    CommandManager.InvalidateRequerySuggested();
                                }));
                            }
                        }
                        else
                        {
                            // The service's error text is shown on the row, and IsHandleSuccessful
                            // stays false, so the row is picked up again by the next submit.
                            mod.Ret_Msg = result.sErrorMsg;
                            mod.IsHandleSuccessful = false;
                            failcount++;
                            if (successcount + failcount == SelectTotalCount)
                            {
                                CanExcute = true;
                                await System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    MessageBoxUtils.WPFMessageBox.Show($"{ResourcesHelper.GetResource("Res_Submit_TiJiao", null)} {SelectTotalCount} {ResourcesHelper.GetResource("Res_Term", null)},{ResourcesHelper.GetResource("Res_FailLowercase", null)} {failcount} {ResourcesHelper.GetResource("Res_Term", null)},{ResourcesHelper.GetResource("Res_PleaseCheckTheSpecificReason", null)}.", ResourcesHelper.GetResource("Res_Remind", null), true);
                                    CommandManager.InvalidateRequerySuggested();
                                }));
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        // A thrown exception counts as a failure for this row, and its message
                        // becomes the row's result text.
                        mod.IsHandleSuccessful = false;
                        failcount++;
                        mod.Ret_Msg = e.Message;
                        if (successcount + failcount == SelectTotalCount)
                        {
                            CanExcute = true;
                            await System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                CommandManager.InvalidateRequerySuggested();
                                MessageBoxUtils.WPFMessageBox.Show($"{ResourcesHelper.GetResource("Res_Submit_TiJiao", null)} {SelectTotalCount} {ResourcesHelper.GetResource("Res_Term", null)},{ResourcesHelper.GetResource("Res_FailLowercase", null)} {failcount} {ResourcesHelper.GetResource("Res_Term", null)},{ResourcesHelper.GetResource("Res_PleaseCheckTheSpecificReason", null)}.", ResourcesHelper.GetResource("Res_Remind", null), true);
                            }));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads every line first, then maps each one. If any line maps to null, the whole file is
        /// rejected: an error is logged and null is returned, so the import command adds nothing
        /// and shows no message.
        /// </summary>
        public IEnumerable<BanlanceTransferReqFieldViewModel> ReadCSVFile(string filePath)
        {
            using (var reader = new CSVReader(filePath, ',', '"', true))
            {
                var tokensList = reader.Lines().ToList();
                if (tokensList != null)
                {
                    var list = tokensList.Select(tokens => ReadCSVLine(tokens)).ToList();
                    foreach(var i in list)
                    {
                        if(i == null)
                        {
                            WHelper.AppendEventLog(LogLevel.Error, string.Format("Import File {0} Wrong content: wrong number of columns or wrong type of field", Path.GetFileName(filePath)));
                            return null;
                        }
                    }
                    return list;
                }
                return null;
            }
        }

        /// <summary>
        /// Takes the first three tokens as account type, account and amount, trimmed. A token array
        /// with fewer than three entries throws IndexOutOfRangeException, which the import
        /// command's catch shows in a message box. An amount read as 0 or less is flagged later by
        /// the import's amount check.
        /// </summary>
        private BanlanceTransferReqFieldViewModel ReadCSVLine(string[] tokens)
        {
            if (tokens == null)
            {
                return null;
            }
            return new BanlanceTransferReqFieldViewModel()
            {
                AcctType = tokens[0].Trim(),
                Acct = tokens[1].Trim(),
                Balance = tokens[2].Trim().ToDouble(0),
            };
        }

        private ICommand _ExportToSCVFileCommand;
        /// <summary>
        /// Opens a save dialog whose default file name follows the direction, writes the displayed
        /// rows through WriteToCSVFile and then reports the save. Any exception is shown in a
        /// message box instead of being propagated.
        /// </summary>
        public ICommand ExportToSCVFileCommand
        {
            get
            {
                return _ExportToSCVFileCommand ?? (_ExportToSCVFileCommand = new RelayCommand(p =>
                {
                    try
                    {
                        var dlg = new SaveFileDialog { DefaultExt = "*.csv", AddExtension = true, Filter = "csv files|*.csv" };
                        dlg.OverwritePrompt = true;
                        dlg.CheckPathExists = true;
                        dlg.Title = ResourcesHelper.GetResource("Res_Export", null);
                        // Default names meaning "bank to quick trade" and "quick trade to bank".
                        dlg.FileName = IsBankToFundTransfer ? "银行转快速交易" : "快速交易转银行";
                        if (dlg.ShowDialog() == DialogResult.OK)
                        {
                            if (dlg.FileName != null)
                            {
                                WriteToCSVFile(dlg.FileName, BankTransferVmCollection);
                                MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_SavedToFolder", null), ResourcesHelper.GetResource("Res_Remind", null), true);
                            }
                        }
                    }
                    catch (Exception exception)
                    {
                        MessageBoxUtils.WPFMessageBox.Show(exception.Message, ResourcesHelper.GetResource("Res_Remind", null), true);
                    }
                }));
            }
        }

        private ICommand _BatchApplyAgreeCommand;
        /// <summary>
        /// Validates and submits the pending rows. Every check that fails shows a message and stops
        /// the whole submission, so either all eligible rows go together or none do.
        /// </summary>
        public ICommand BatchApplyAgreeCommand
        {
            get
            {
                return _BatchApplyAgreeCommand ?? (_BatchApplyAgreeCommand = new RelayCommand(p =>
                {
                    // Eligible rows are those not yet handled successfully and without account,
                    // account-type or balance errors. Rows with errors are skipped without
                    // comment, and rows that already succeeded are not sent again.
                    var listmods = BankTransferVmCollection.Where(a=>!a.IsHandleSuccessful && string.IsNullOrWhiteSpace(a.AcctError) &&
                    string.IsNullOrWhiteSpace(a.AcctTypeError) && string.IsNullOrWhiteSpace(a.BalanceError)).ToList();
                    if (listmods.Count > 0)
                    {
                        // Groups rows by account type concatenated with account. For example, two
                        // rows with type "1" and account "001" form one group of two, which
                        // produces one duplicate line in the message and blocks submission.
                        var groupmods = listmods.GroupBy(a => a.AcctType + a.Acct);
                        if (groupmods != null && groupmods.Count() > 0)
                        {
                            var SBtip = new StringBuilder();
                            foreach (var g in groupmods)
                            {
                                if (g.Count() > 1)
                                {
                                    SBtip.Append($"账户类型{g.ElementAt(0).AcctType},账户{g.ElementAt(0).Acct}数据重复.");
                                    SBtip.Append("\r\n");
                                }
                            }
                            if (SBtip.ToString().Length > 0)
                            {
                                MessageBoxUtils.WPFMessageBox.Show(SBtip.ToString().TrimEnd(new char[] { '\r', '\n' }), ResourcesHelper.GetResource("Res_Remind", null), true);
                                return;
                            }
                        }
                        // A fund password is required on every eligible row in both directions.
                        var funmods = listmods.Where(a => string.IsNullOrWhiteSpace(a.FunPassword)).ToList();
                        if (funmods != null && funmods.Count > 0)
                        {
                            MessageBoxUtils.WPFMessageBox.Show("提交的选项资金密码不能为空", ResourcesHelper.GetResource("Res_Remind", null), true);
                            return;
                        }
                        // A bank password is required only for bank-to-fund transfers.
                        if (IsBankToFundTransfer)
                        {
                            var banckmods = listmods.Where(a => string.IsNullOrWhiteSpace(a.BankPassword)).ToList();
                            if (banckmods != null && banckmods.Count > 0)
                            {
                                MessageBoxUtils.WPFMessageBox.Show("提交的选项银行密码不能为空", ResourcesHelper.GetResource("Res_Remind", null), true);
                                return;
                            }
                        }
                        // After the user confirms, Progress is cleared and the batch starts. The
                        // command returns as soon as DoBatchTransfer reaches its first await.
                        if (MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_AreYouSureYouWantToSubmit", null), ResourcesHelper.GetResource("Res_Remind", null), MessageBoxButton.YesNo, MessageBoxImage.Question, true, false) == MessageBoxResult.Yes)
                        {
                            Progress = string.Empty;
                            DoBatchTransfer(listmods);
                        }
                    }
                }, p =>
                {
                    // Enabled only while no batch is running.
                    return CanExcute ? true : false;
                }));
            }
        }

        private ICommand _ImportCSVFileCommand;
        /// <summary>
        /// Adds rows from a chosen CSV file to the rows already shown, without clearing them first.
        /// Rows that fail a check are still added, with their error text set and HasInvalideLine
        /// raised, so the user can see and correct them.
        /// </summary>
        public ICommand ImportCSVFileCommand
        {
            get
            {
                return _ImportCSVFileCommand ?? (_ImportCSVFileCommand = new RelayCommand(o =>
                {
                    if (!CanExcute)
                    {
                        MessageBoxUtils.WPFMessageBox.Show("资金调拨处理中，无法进行导入操作", ResourcesHelper.GetResource("Res_Remind", null), true);
                        return;
                    }
                    try
                    {
                        var dlg = new OpenFileDialog { DefaultExt = "*.csv", AddExtension = true, Filter = "csv files|*.csv" };
                        dlg.CheckPathExists = true;
                        dlg.Title = ResourcesHelper.GetResource("Res_Import", null);
                        if (dlg.ShowDialog() == DialogResult.OK)
                        {
                            if (dlg.FileName != null)
                            {
                                var list = ReadCSVFile(dlg.FileName);
                                if (list != null && list.Count() > 0)
                                {
                                    foreach (var tempmodel in list)
                                    {
                                        // An empty account type and an empty account are checked
                                        // separately, so one row can carry both messages, meaning
                                        // the field "cannot be empty".
                                        if (string.IsNullOrWhiteSpace(tempmodel.AcctType))
                                        {
                                            tempmodel.AcctTypeError = "账户类型不能为空";
                                            HasInvalideLine = true;
                                        }
                                        if (string.IsNullOrWhiteSpace(tempmodel.Acct))
                                        {
                                            tempmodel.AcctError = IsBankToFundTransfer ? "转入账号不能为空" : "转出账号不能为空";
                                            HasInvalideLine = true;
                                        }
                                        // The account lookups run only when both fields are
                                        // present. A later message overwrites an earlier one in
                                        // both error fields.
                                        if (!string.IsNullOrWhiteSpace(tempmodel.AcctType) && !string.IsNullOrWhiteSpace(tempmodel.Acct))
                                        {
                                            if (!CATSAccountInfoAdapter.IsAccountValide(tempmodel.Acct, tempmodel.AcctType))
                                            {
                                                tempmodel.AcctError = ResourcesHelper.GetResource("Res_TheAccountDoesNotExistHasNotBeenLoggedInOrHasNotBeenAuthorized", null);
                                                tempmodel.AcctTypeError = ResourcesHelper.GetResource("Res_TheAccountDoesNotExistHasNotBeenLoggedInOrHasNotBeenAuthorized", null);
                                                HasInvalideLine = true;
                                            }
                                            // A valid account must also appear in the
                                            // quick-account list; the match is on the account
                                            // value alone, not the type. Otherwise the row gets
                                            // the message that this transfer works only for
                                            // quick-trade accounts.
                                            if (CATSAccountInfoAdapter.IsAccountValide(tempmodel.Acct, tempmodel.AcctType) && AccountComprehensiveInfo.GetAccountList().Find(a=>a.Account == tempmodel.Acct)==null)
                                            {
                                                tempmodel.AcctError = "银证转账快捷交易功能只适用于快捷交易账户";
                                                tempmodel.AcctTypeError = "银证转账快捷交易功能只适用于快捷交易账户";
                                                HasInvalideLine = true;
                                            }
                                        }
                                        // Amounts of zero or less are flagged, worded as inbound
                                        // or outbound to match the direction.
                                        if (tempmodel.Balance <= 0)
                                        {
                                            tempmodel.BalanceError = IsBankToFundTransfer ? "转入金额必须大于0" : "转出金额必须大于0";
                                            HasInvalideLine = true;
                                        }
                                        // Subscribed for every imported row, so later edits to the
                                        // amount are re-checked by Tempmodel_BalanceChangedEvent.
                                        tempmodel.BalanceChangedEvent += Tempmodel_BalanceChangedEvent;
                                        // Only rows with no account or account-type error get
                                        // their available balance and stored passwords filled in.
                                        if (string.IsNullOrWhiteSpace(tempmodel.AcctTypeError) && string.IsNullOrWhiteSpace(tempmodel.AcctError))
                                        {
                                            // Takes the first fund record whose account matches.
                                            // When there is none, FundModel is null and the
                                            // interpolation yields an empty string; otherwise 1500
                                            // becomes "1500.00".
                                            var FundModel = CATSAssetAdapter.Singleton.GetFundList(tempmodel.Acct, tempmodel.AcctType).Where(x => x.Account == tempmodel.Acct)?.FirstOrDefault();

                                            tempmodel.EnabledBalance = $"{FundModel?.EnabledBalance.ToString("0.00")}";

                                            string bankpwd;
                                            // Prefills the row with the stored bank and fund
                                            // passwords for this CATS account, type and account,
                                            // so a row saved by an earlier batch can be submitted
                                            // without retyping them.
                                            CATSBizManager.GetInstance().GetCatsAcctManager().GetSubAccBankPwd(catsAcctInfo.m_sCatsAcct, tempmodel.AcctType, tempmodel.Acct, out bankpwd);
                                            tempmodel.BankPassword = bankpwd;

                                            string funpwd;
                                            CATSBizManager.GetInstance().GetCatsAcctManager().GetSubAccFundPwd(catsAcctInfo.m_sCatsAcct, tempmodel.AcctType, tempmodel.Acct, out funpwd);
                                            tempmodel.FunPassword = funpwd;
                                        }
                                        // The same instance goes into the direction list and the
                                        // displayed collection, which is what lets removal find it
                                        // in both.
                                        if (IsBankToFundTransfer)
                                        {
                                            BankToFundMods.Add(tempmodel);
                                        }
                                        else
                                        {
                                            FundToBankMods.Add(tempmodel);
                                        }
                                        BankTransferVmCollection.Add(tempmodel);
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception exception)
                    {
                        MessageBoxUtils.WPFMessageBox.Show(exception.Message, ResourcesHelper.GetResource("Res_Remind", null), true);
                    }
                }));
            }
        }

        /// <summary>
        /// Re-checks a row after its amount changes. An amount of zero or less sets the error and
        /// raises the flag. A positive amount clears this row's error and rescans all rows; the
        /// flag drops only if none still has an error. For example, editing a row from 0 to 100
        /// clears the flag unless another row still has an AcctError.
        /// </summary>
        private void Tempmodel_BalanceChangedEvent(object sender, EventArgs e)
        {
            if (sender != null)
            {
                var model = sender as BanlanceTransferReqFieldViewModel;
                if (model != null)
                {
                    if(model.Balance <= 0)
                    {
                        model.BalanceError = IsBankToFundTransfer ? "转入金额必须大于0" : "转出金额必须大于0";
                        HasInvalideLine = true;
                    }
                    else
                    {
                        model.BalanceError = null;
                        if (BankTransferVmCollection?.Where(a => !string.IsNullOrWhiteSpace(a.AcctError) || !string.IsNullOrWhiteSpace(a.BalanceError) || !string.IsNullOrWhiteSpace(a.AcctTypeError)).ToList().Count == 0)
                        {
                            HasInvalideLine = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Created in the constructor over the displayed collection; its RemoveEvent is handled by
        /// SelectionManager_RemoveEvent.
        /// </summary>
        public TransferSelectionManager SelectionManager { get; set; }

        /// <summary>
        /// Adds a remove command to the base selection manager. It only raises RemoveEvent with the
        /// current selection and then leaves edit mode; the subscriber does the removal.
        /// </summary>
        public class TransferSelectionManager : ItemsSelectionManager
        {
            public event Action<IList<BanlanceTransferReqFieldViewModel>> RemoveEvent;

            private ICommand _RemoveSelectedCommand;
            public ICommand RemoveSelectedCommand
            {
                get
                {
                    return _RemoveSelectedCommand ?? (_RemoveSelectedCommand = new RelayCommand((o) =>
                    {
                        // Acts only while edit mode is on. The direction setter turns edit mode
                        // off, so a direction switch ends any pending removal.
                        if (IsEditingIteration)
                        {
                            RemoveEvent?.Invoke(this.GetSelectedItems<BanlanceTransferReqFieldViewModel>());
                            IsEditingIteration = false;
                        }
                    }));
                }
            }

            /// <summary>
            /// Passes the collection view and the shared lock straight to the base class.
            /// </summary>
            public TransferSelectionManager(CollectionView itemsView, object syncLock) : base(itemsView, syncLock)
            {
            }
        }
    }
}
