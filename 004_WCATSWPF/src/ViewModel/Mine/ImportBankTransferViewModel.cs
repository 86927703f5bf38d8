/*
 * A WPF view model for batch transfers between bank and securities accounts. It imports rows from
 * a CSV file, validates each row and shows it in a grid, lets the user remove selected rows, and
 * submits the valid rows that have not yet succeeded, one at a time, through
 * CATSUtilityAdapter.BankTransfer. Rows are kept in two private lists, one per direction.
 * BankTransferVmCollection shows only the current direction's list and is refilled whenever
 * IsBankToFundTransfer changes; TransferDirectionText drives that change. OnLoad creates the two
 * lists, and import and direction switches add to or read from them. CanExcute is false while a
 * batch runs, which blocks import, removal and a new submit.
 */
using CATSBizManager_CSharp;
using MessageBoxUtils;

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Const;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Mine
{
    public class ImportBankTransferViewModel : CloseableViewModel
    {
        #region [ --- 构造函数：注入 ViewModel 集合 --- ]
        public ImportBankTransferViewModel()
        {
            // Setting the direction here also flips IsBankToFundTransfer from false to true and
            // runs its setter. SelectionManager does not exist yet at this point, which is why
            // that setter checks it for null.
            TransferDirectionText = _BankToFundText;
            AccountComprehensiveInfo = new NotQuickAccountComprehensiveInfoViewModel();
            var selectLock = new object();
            // The collection view over BankTransferVmCollection and the selection manager receive
            // the same lock object, so both synchronise on one lock.
            SelectionManager = new TransferSelectionManager(SyncNeedListCollecitonView.SafeCreateView(BankTransferVmCollection, selectLock), selectLock);
            // RemoveSelectedCommand raises RemoveEvent, and this handler deletes the selected rows
            // from the grid and from the current direction's list.
            SelectionManager.RemoveEvent += SelectionManager_RemoveEvent; //处理从列表中删除数据
        }

        /// <summary>
        /// The items argument is not read; the rows to delete are fetched again from
        /// SelectionManager. Each selected row is removed from the displayed collection and from
        /// BankToFundMods or FundToBankMods, depending on the current direction, so it does not
        /// reappear after a direction switch.
        /// </summary>
        void SelectionManager_RemoveEvent(IList<BanlanceTransferReqFieldViewModel> items)
        {
            // Nothing selected means nothing to remove.
            if (SelectionManager.SelectedCount <= 0)
                return;
            // Rows are being submitted by DoBatchTransfer, so removal is refused rather than
            // changing the list mid-batch.
            if (!CanExcute)
            {
                WPFMessageBox.Show("资金调拨处理中，请勿删除数据", "Res_Remind".GetResource(), true);
                return;
            }
            foreach (BanlanceTransferReqFieldViewModel item in SelectionManager.GetSelectedItems<BanlanceTransferReqFieldViewModel>())
            {
                BankTransferVmCollection.Remove(item);
                if (IsBankToFundTransfer)
                {
                    BankToFundMods.Remove(item);
                }
                else { FundToBankMods.Remove(item); }
                // The invalid-line flag is only ever cleared here, never set, and only once no
                // remaining row carries an account, account-type or balance error text.
                if (BankTransferVmCollection.Where(a => !string.IsNullOrWhiteSpace(a.AcctError) || !string.IsNullOrWhiteSpace(a.AcctTypeError) || !string.IsNullOrWhiteSpace(a.BalanceError)).Count() == 0)
                {
                    HasInvalideLine = false;
                }
            }
        }
        #endregion
        #region [*- HasInvalideLine -*]
        private bool hasInvalideLine;

        /// <summary>
        /// Becomes true whenever import or a balance edit gives a row an error text. It returns to
        /// false only when the removal handler or the balance handler finds no displayed row with
        /// an error. A change notification is raised only on an actual change.
        /// </summary>
        public bool HasInvalideLine
        {
            get { return hasInvalideLine; }
            set
            {
                if (hasInvalideLine != value)
                {
                    hasInvalideLine = value;
                    OnPropertyChanged(nameof(HasInvalideLine));
                }
            }
        }

        #endregion
        #region [*- BankTransferCollection -*]
        
        private bool _IsBankToFundTransfer;
        private string _TransferDirectionText;

        /// <summary>
        /// Both direction values are resource keys, not display text; TransferDirectionText is
        /// compared against the bank-to-securities key.
        /// </summary>
        public static string _BankToFundText => "Res_BankToSecurities";

        public static string _FundToBankText => "Res_SecuritiesToBank";
        /// <summary>
        /// On a change, the grid is emptied and refilled from the list for the new direction, so
        /// each direction keeps its own rows. Example: import 3 rows while bank-to-securities is
        /// active, switch direction and the grid shows FundToBankMods instead; switch back and the
        /// same 3 rows return with their results and errors.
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
                    // This also takes the selection manager out of editing mode, so
                    // RemoveSelectedCommand does nothing until editing is turned on again for the
                    // new rows.
                    if (SelectionManager != null) SelectionManager.IsEditingIteration = false;
                    if (IsBankToFundTransfer)
                    {
                        BankTransferVmCollection.AddRange(BankToFundMods);
                    }                        
                    else
                    {
                        BankTransferVmCollection.AddRange(FundToBankMods);
                    }                        
                    OnPropertyChanged(nameof(IsBankToFundTransfer));
                }
            }
        }



        /// <summary>
        /// Set to false at the start of DoBatchTransfer and back to true when every submitted row
        /// has a result. It is also the CanExecute of BatchApplyAgreeCommand.
        /// </summary>
        public bool CanExcute
        {
            get { return canExcute; }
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
        /// 转账方向Tab控件显示的文本，由于改变默认显示的文本而非数据，且View总是需要显示Localization过的最新文本
        /// 故使用绑定自定义的TransferDirectionText属性
        /// </summary>
        public string TransferDirectionText
        {
            get
            {
                return _TransferDirectionText;
            }
            set
            {
                if (_TransferDirectionText != value)
                {
                    _TransferDirectionText = value;
                    OnPropertyChanged(nameof(TransferDirectionText));
                    // Only an exact match with the bank-to-securities key selects that direction;
                    // any other value, including the securities-to-bank key, selects
                    // securities-to-bank.
                    IsBankToFundTransfer = value == _BankToFundText;
                }
            }
        }
        #endregion

        #region [*- Object Member -*]
        /// <summary>
        /// Initialised here so that the direction setter, which the constructor triggers, always
        /// has a collection to clear.
        /// </summary>
        private ObservableCollection<BanlanceTransferReqFieldViewModel> _BankTransferVmCollection = new ObservableCollection<BanlanceTransferReqFieldViewModel>();
        /// <summary>
        /// 银证转账表格数据集合,调拨设计成用户可手动输入记录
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
        #region [*- AccountComprehensiveInfo -*]
        /// <summary>
        /// Created in the constructor. During import, a valid account that is missing from its
        /// GetAccountList is rejected as not being an ordinary securities account.
        /// </summary>
        public Trade.AccountComprehensiveInfoViewModel AccountComprehensiveInfo { get; private set; }

        #endregion
        /// <summary>
        /// Starts true so import, removal and submit are allowed until a batch begins.
        /// </summary>
        private bool canExcute = true;
        /// <summary>
        /// Read once when the view model is created. Its m_sCatsAcct is the key under which
        /// sub-account bank and fund passwords are saved, cleared and loaded.
        /// </summary>
        private CATSBizManager_CSharp.CATSAcct catsAcctInfo = CATSBizManager.GetInstance().GetCatsAcctManager().GetCatsAcct();

        #endregion
        #region [*- OnLoad -*]
        /// <summary>
        /// Runs when the view loads: it restores the two "save password" checkboxes and creates
        /// empty per-direction lists. Any rows those lists held before are dropped, though
        /// BankTransferVmCollection itself is not cleared here.
        /// </summary>
        protected override void OnLoad(object param)
        {
            // A stored value of "1" means checked; a missing key, read as "", or any other value
            // means unchecked. Because the setter persists changes, a true value read here is
            // written back as "1".
            IsBankPswCheck = WHelper.GetConfigByKey("SaveBankPswCheck", "") == "1";
            IsFunPswCheck = WHelper.GetConfigByKey("SaveFunPswCheck", "") == "1";
            BankToFundMods = new List<BanlanceTransferReqFieldViewModel>();
            FundToBankMods = new List<BanlanceTransferReqFieldViewModel>();
            base.OnLoad(param);
        }
        #endregion
        #region [*- SCV方法 -*]
        /// <summary>
        /// Writes nothing unless WHelper.EnsureDirectory succeeds. Otherwise it creates or
        /// overwrites the file in GB2312 encoding, writing each chunk produced by GetCsvData.
        /// </summary>
        public void WriteToCSVFile(string filePath, IEnumerable<BanlanceTransferReqFieldViewModel> finishs)
        {
            if (WHelper.EnsureDirectory(filePath))
            {
                using (StreamWriter SWStream = new StreamWriter(filePath, false, System.Text.Encoding.GetEncoding("gb2312")))
                {
                    foreach (string buff in GetCsvData(finishs))
                    {
                        SWStream.Write(buff);
                    }
                }
            }
        }

        /// <summary>
        /// Yields a single header line of three columns whose labels depend on the direction. The
        /// column order (account type, account, amount) matches what ReadCSVLine expects as tokens
        /// 0, 1 and 2, so an exported file can be filled in and imported again. Rows passed in are
        /// not written.
        /// </summary>
        private IEnumerable<string> GetCsvData(IEnumerable<BanlanceTransferReqFieldViewModel> finishs)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("账户类型,");
            if (IsBankToFundTransfer)
            {
                sb.Append("转入账号,");
                sb.Append("转入金额\n");
            }
            else
            {
                sb.Append("转出账号,");
                sb.Append("转出金额\n");
            }
            string buff;

            // The built header is yielded only if TryFlushBuff hands back a buffer.
            if (sb.TryFlushBuff(out buff, true))
            {
                yield return buff;
            }
        }
        /// <summary>
        /// 执行转账
        /// </summary>
        private async void DoBatchTransfer(IList<BanlanceTransferReqFieldViewModel> listmods)
        {
            // An async void method: the command that starts it returns at the first await, and the
            // rows are then sent strictly one after another because each call is awaited before
            // the next begins. The success and failure counters decide when the batch is over.
            // Once their sum reaches the row count, CanExcute is restored and a summary is shown.
            // Example: 3 rows where the second fails give, after the third reply, successcount 2
            // and failcount 1, so the failure summary reports 3 submitted and 1 failed. A null or
            // empty list does nothing and leaves CanExcute untouched.
            if (listmods != null && listmods.Count > 0)
            {
                int failcount = 0;
                int successcount = 0;
                int SelectTotalCount = listmods.Count;
                // Disabling CanExcute before the first await keeps a second batch, an import or a
                // removal from starting while requests are in flight.
                CanExcute = false;
                int handleCount = 0;
                foreach (BanlanceTransferReqFieldViewModel mod in listmods)
                {
                    handleCount++;
                    // Only the password for the current direction is sent and the other is left
                    // empty. Direction code "1" is used for bank-to-securities and "2" for the
                    // reverse. The amount is sent as the double's default string form.
                    BankTransferReqField bankTransferReqField = new()
                    {
                        sAcctType = mod.AcctType,
                        sAcct = mod.Acct,
                        sBankPwd = IsBankToFundTransfer ? mod.BankPassword : string.Empty,
                        sFundPwd = IsBankToFundTransfer ? string.Empty : mod.FunPassword,
                        sBanlance = mod.Balance.ToString(),
                        sTransDirection = IsBankToFundTransfer ? "1" : "2",
                    };

                    try
                    {
                        var retVal = await CATSUtilityAdapter.BankTransfer(bankTransferReqField, CATSBizManager.GetInstance());
                        // Progress is updated only when a reply arrives, for example "2 / 3" after
                        // the second row. A row that throws does not update it.
                        Progress = $"{handleCount} / {SelectTotalCount}";
                        if (retVal.nRetCode == 0)
                        {
                            successcount++;
                            mod.Ret_Msg = "✓";
                            mod.IsHandleSuccessful = true;
                            // After a success, the password just used is either saved for that
                            // sub-account or cleared, depending on the matching checkbox, so the
                            // next import pre-fills it or not.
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
                            else
                            {
                                if (IsFunPswCheck)
                                {
                                    CATSBizManager.GetInstance().GetCatsAcctManager().SetSubAccFundPwd(catsAcctInfo.m_sCatsAcct, mod.AcctType, mod.Acct, mod.FunPassword);
                                }
                                else
                                {

                                    CATSBizManager.GetInstance().GetCatsAcctManager().ClearSubAccFundPwd(catsAcctInfo.m_sCatsAcct, mod.AcctType, mod.Acct);
                                }
                            }
                            // The completion check is repeated in the success, failure and
                            // exception paths because the last row can end in any of them.
                            if (successcount + failcount == SelectTotalCount)//包含失败与成功
                            {
                                CanExcute = true;
                                // When every row succeeded, the window is closed and a batch
                                // success message is shown.
                                if (successcount == SelectTotalCount)
                                {
                                    await Application.Current.Dispatcher.BeginInvoke(() =>
                                    {
                                        CloseCommand.Execute(null);
                                        _ = WPFMessageBox.Show("Res_Batch".GetResource() + "Res_CashIsTransferredSuccessfully".GetResource(), "Res_Remind".GetResource(), true);
                                    });

                                }
                                // Earlier rows in this batch may have failed even though this last
                                // one succeeded, so the failure summary can also appear here.
                                if (failcount > 0)
                                {
                                    await Application.Current.Dispatcher.BeginInvoke(() =>
                                    {
                                        MessageBoxUtils.WPFMessageBox.Show($"{"Res_Submit_TiJiao".GetResource()} {SelectTotalCount} {"Res_Term".GetResource()}," + $"{"Res_FailLowercase".GetResource()} {failcount} {"Res_Term".GetResource()}," + $"{"Res_PleaseCheckTheSpecificReason".GetResource()}.", "Res_Remind".GetResource(), true);
                                    });

                                }
                                // Asks WPF to re-query CanExecute so the submit button is enabled
                                // again now that CanExcute is true.
                                await Application.Current.Dispatcher.BeginInvoke(() =>
                                {
                                    CommandManager.InvalidateRequerySuggested();
                                });
                            }
                        }
                        else
                        {
                            // A failed row keeps IsHandleSuccessful false, so the next submit
                            // picks it up again. The server's error text is shown on the row.
                            mod.IsHandleSuccessful = false;
                            mod.Ret_Msg = retVal.sErrorMsg;
                            failcount++;
                            if (successcount + failcount == SelectTotalCount)//包含失败与成功
                            {
                                CanExcute = true;
                                await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    MessageBoxUtils.WPFMessageBox.Show($"{"Res_Submit_TiJiao".GetResource()} {SelectTotalCount} {"Res_Term".GetResource()}," + $"{"Res_FailLowercase".GetResource()} {failcount} {"Res_Term".GetResource()}," + $"{"Res_PleaseCheckTheSpecificReason".GetResource()}.", "Res_Remind".GetResource(), true);

                                    CommandManager.InvalidateRequerySuggested();
                                }));
                            }
                        }

                    }
                    catch (Exception e)
                    {
                        // An exception counts as a failure, and its message is shown on the row.
                        mod.IsHandleSuccessful = false;
                        mod.Ret_Msg = e.Message;
                        failcount++;
                        if (successcount + failcount == SelectTotalCount)//包含失败与成功
                        {
                            CanExcute = true;
                            await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                MessageBoxUtils.WPFMessageBox.Show($"{"Res_Submit_TiJiao".GetResource()} {SelectTotalCount} {"Res_Term".GetResource()}," + $"{"Res_FailLowercase".GetResource()} {failcount} {"Res_Term".GetResource()}," + $"{"Res_PleaseCheckTheSpecificReason".GetResource()}.", "Res_Remind".GetResource(), true);


                                CommandManager.InvalidateRequerySuggested();
                            }));
                        }
                    }
                }
            }
        }        

        /// <summary>
        /// Reads every line with a comma separator and double-quote quoting, then converts each
        /// line to a row. If any line converts to null, the whole file is rejected: an error is
        /// logged and null is returned, so nothing from that file is imported. An empty file yields
        /// an empty list.
        /// </summary>
        public IEnumerable<BanlanceTransferReqFieldViewModel> ReadCSVFile(string filePath)
        {
            using (WCATSCS.Utils.CSVFile.CSVReader csvReader = new WCATSCS.Utils.CSVFile.CSVReader(filePath, ',', '"', true))
            {
                var lines = csvReader.Lines().ToList();
                if (lines != null)
                {
                    List<BanlanceTransferReqFieldViewModel> mods = lines.Select(tokens => ReadCSVLine(tokens)).ToList();
                    foreach (var a in mods)
                    {
                        if (a == null)
                        {
                            WHelper.AppendEventLog(LogLevel.Error, string.Format("Import File {0} Wrong content: wrong number of columns or wrong type of field", Path.GetFileName(filePath)));
                            return null;
                        }
                    }
                    return mods;
                }
                return null;
            }
        }
        /// <summary>
        /// Takes the first three tokens, trimmed, as account type, account and amount; for example,
        /// a token " 123 " becomes "123". A null token array gives null, which makes ReadCSVFile
        /// reject the file. A line with fewer than three tokens throws, and the import command
        /// shows that exception's message.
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
                Balance = tokens[2].Trim().ToDouble(),
            };
        }
        #endregion
        #region [*- ExportToSCVFileCommand -*]
        /// <summary>
        /// Created on first access and then reused.
        /// </summary>
        private ICommand _ExportToSCVFileCommand;
        /// <summary>
        /// 导出转账文件的表头
        /// </summary>
        public ICommand ExportToSCVFileCommand
        {
            get
            {
                if (_ExportToSCVFileCommand == null)
                {
                    // Exports only the header, as a template for the current direction. The
                    // default file name also depends on the direction.
                    _ExportToSCVFileCommand = new Common.RelayCommand((p) =>
                    {
                        try
                        {
                            System.Windows.Forms.SaveFileDialog saveFileDialog = new System.Windows.Forms.SaveFileDialog()
                            {
                                DefaultExt = "*.csv",
                                AddExtension = true,
                                Filter = "csv files|*.csv",
                                OverwritePrompt = true,
                                CheckPathExists = true,
                                Title = "Res_Export".GetResource(),
                                FileName = IsBankToFundTransfer ? "银行转证券" : "证券转银行",
                            };
                            if (saveFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                            {
                                if (saveFileDialog.FileName == null)
                                {
                                    return;
                                }
                                // The rows are passed along, but only the header line is written.
                                WriteToCSVFile(saveFileDialog.FileName, BankTransferVmCollection); ;
                                _ = WPFMessageBox.Show("Res_SavedToFolder".GetResource(), "Res_Remind".GetResource(), true);
                            }
                        }
                        catch (Exception e)
                        {
                            // Any failure from the dialog or from writing the file is shown to the
                            // user instead of being thrown to the caller.
                            _ = WPFMessageBox.Show(e.Message, "Res_Remind".GetResource(), true);
                        }
                    });
                }
                return _ExportToSCVFileCommand;
            }
        }
        #endregion
        #region [*- BatchApplyAgreeCommand -*]
        private ICommand _BatchApplyAgreeCommand;
        /// <summary>
        /// 批量转账
        /// </summary>
        public ICommand BatchApplyAgreeCommand
        {
            get
            {
                if (_BatchApplyAgreeCommand == null)
                {
                    // Collects the rows that are eligible to send and refuses the whole batch if
                    // any account appears twice or any row lacks the password for the current
                    // direction. It then asks for confirmation and starts DoBatchTransfer without
                    // waiting for it to finish.
                    _BatchApplyAgreeCommand = new Common.RelayCommand(p =>
                    {
                        // Rows with any error text are skipped silently, and rows that already
                        // succeeded are skipped, so submitting again retries only rows that failed
                        // or were never sent.
                        IList<BanlanceTransferReqFieldViewModel> listmods = BankTransferVmCollection.Where(a => !a.IsHandleSuccessful && string.IsNullOrWhiteSpace(a.AcctError) && string.IsNullOrWhiteSpace(a.AcctTypeError) && string.IsNullOrWhiteSpace(a.BalanceError)).ToList();
                        if (listmods.Count > 0)
                        {
                            // Rows are grouped by account type followed by account. Example: two
                            // rows with type "0" and account "888" form a group of 2 and are
                            // reported as a duplicate.
                            var datagroup = listmods.GroupBy(a => a.AcctType + a.Acct);
                            if (datagroup != null && datagroup.Count() > 0)
                            {
                                StringBuilder stringBuilder = new StringBuilder();
                                foreach (var item in datagroup)
                                {
                                    if (item.Count() > 1)
                                    {
                                        // The message names the account type and account of the
                                        // first row in each duplicated group.
                                        stringBuilder.Append($"账户类型{item.ElementAt(0).AcctType},账户{item.ElementAt(0).Acct}数据重复.");
                                        stringBuilder.Append("\r\n");
                                    }
                                }
                                // A single duplicate stops the whole batch; nothing is sent.
                                if (stringBuilder.ToString().Length > 0)
                                {
                                    WPFMessageBox.Show(stringBuilder.ToString().TrimEnd(new char[] { '\r', '\n' }), "Res_Remind".GetResource(), true);
                                    return;
                                }
                            }
                            // For bank-to-securities every row needs a bank password; otherwise
                            // every row needs a fund password. One blank password stops the batch.
                            var licount = IsBankToFundTransfer ? listmods.Where(a => string.IsNullOrWhiteSpace(a.BankPassword)).ToList() : listmods.Where(a => string.IsNullOrWhiteSpace(a.FunPassword)).ToList();
                            if (licount != null && licount.Count > 0)
                            {
                                WPFMessageBox.Show(IsBankToFundTransfer ? "提交的选项银行密码不能为空" : "提交的选项资金密码不能为空", "Res_Remind".GetResource(), true);
                                return;
                            }
                            MessageBoxResult messageBoxResult = WPFMessageBox.Show("Res_AreYouSureYouWantToSubmit".GetResource(), "Res_Remind".GetResource(), MessageBoxButton.YesNo, MessageBoxImage.Question);
                            if (messageBoxResult == MessageBoxResult.Yes)
                            {
                                Progress = string.Empty;
                                // This call is not awaited; CanExcute, which DoBatchTransfer
                                // clears at once, is what keeps the command from running again
                                // meanwhile.
                                this.DoBatchTransfer(listmods);

                            }
                        }
                    }, p =>
                    {
                        // The submit button is enabled only while no batch is running.
                        return this.CanExcute;
                    });
                }
                return _BatchApplyAgreeCommand;
            }
        }
        #endregion
        #region [*- ImportCSVFileCommand -*]
        private ICommand _ImportCSVFileCommand;
        /// <summary>
        /// 导入转账记录
        /// </summary>
        public ICommand ImportCSVFileCommand
        {
            get
            {
                if (_ImportCSVFileCommand == null)
                {
                    // Reads a CSV file and appends its rows to the current direction. Rows that
                    // fail validation are still added, carrying error texts that keep them out of
                    // a submit. Earlier imports are not cleared, so a second import appends;
                    // duplicate accounts are caught only at submit time. Rows from files rejected
                    // by ReadCSVFile are never added.
                    _ImportCSVFileCommand = new Common.RelayCommand((o) =>
                    {
                        // Import is refused while a batch is being submitted.
                        if (!CanExcute)
                        {
                            _ = WPFMessageBox.Show("资金调拨处理中，无法进行导入操作", "Res_Remind".GetResource(), true);
                            return;
                        }
                        try
                        {
                            System.Windows.Forms.OpenFileDialog dialog = new System.Windows.Forms.OpenFileDialog()
                            {
                                DefaultExt = "*.csv",
                                AddExtension = true,
                                Filter = "csv files|*.csv",
                                CheckPathExists = true,
                                Title = $"{"Res_Import".GetResource()}",
                            };
                            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                            {
                                // Returns without importing when the dialog reports no file name.
                                if (dialog.FileName == null)
                                {
                                    return;
                                }
                                // A null result means ReadCSVFile rejected the file.
                                var modes = ReadCSVFile(dialog.FileName);
                                // An empty result means the file held no rows, so nothing is
                                // added.
                                if (modes != null && modes.Count() > 0)
                                {
                                    foreach (BanlanceTransferReqFieldViewModel tempmodel in modes)
                                    {
                                        // Each empty field gets its own error text and sets
                                        // HasInvalideLine.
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
                                        // The account checks run only when both type and account
                                        // are present; otherwise the empty-field errors above
                                        // already apply.
                                        if (!string.IsNullOrWhiteSpace(tempmodel.AcctType) && !string.IsNullOrWhiteSpace(tempmodel.Acct))
                                        {
                                            // An account that IsAccountValide rejects gets the
                                            // same "does not exist, not logged in or not
                                            // authorised" text on both the account and the type
                                            // field.
                                            if (!WCATSWPF.CATSAdapter.CATSAccountInfoAdapter.IsAccountValide(tempmodel.Acct, tempmodel.AcctType))
                                            {
                                                tempmodel.AcctError = "Res_TheAccountDoesNotExistHasNotBeenLoggedInOrHasNotBeenAuthorized".GetResource();
                                                tempmodel.AcctTypeError = "Res_TheAccountDoesNotExistHasNotBeenLoggedInOrHasNotBeenAuthorized".GetResource();
                                                HasInvalideLine = true;
                                            }
                                            // A valid account must also appear, matched by account
                                            // number alone, in AccountComprehensiveInfo's list;
                                            // otherwise it is marked as usable only with ordinary
                                            // securities accounts.
                                            if (WCATSWPF.CATSAdapter.CATSAccountInfoAdapter.IsAccountValide(tempmodel.Acct, tempmodel.AcctType) && AccountComprehensiveInfo.GetAccountList().Find(a => a.Account == tempmodel.Acct) == null)
                                            {
                                                tempmodel.AcctError = "银证转账功能只适用于普通证券账户";
                                                tempmodel.AcctTypeError = "银证转账功能只适用于普通证券账户";
                                                HasInvalideLine = true;
                                            }
                                        }
                                        // Zero or negative amounts are marked invalid.
                                        if (tempmodel.Balance <= 0)
                                        {
                                            tempmodel.BalanceError = IsBankToFundTransfer ? "转入金额必须大于0" : "转出金额必须大于0";
                                            HasInvalideLine = true;
                                        }
                                        // Subscribing lets later edits of the amount re-run the
                                        // positive-amount check through
                                        // Tempmodel_BalanceChangedEvent.
                                        tempmodel.BalanceChangedEvent += Tempmodel_BalanceChangedEvent;
                                        // Only account errors block loading the withdrawable
                                        // amount and saved passwords; a row with only an amount
                                        // error still gets them.
                                        if (string.IsNullOrWhiteSpace(tempmodel.AcctTypeError) && string.IsNullOrWhiteSpace(tempmodel.AcctError))
                                        {
                                            // Credit accounts get their withdrawable cash from an
                                            // asynchronous query; other accounts read it from the
                                            // first cached trade-account fund record.
                                            if (!string.IsNullOrWhiteSpace(tempmodel.AcctType) && CATSBizBase.IsCreditAcct(tempmodel.AcctType))
                                            {
                                                UpdateFetchCash(tempmodel);
                                            }
                                            else
                                            {
                                                CATSBizManager_CSharp.CATSBizTradeAcctFund acct = CATSBizManager.GetInstance().GetCatsAcctManager().GetTrdAcctFundCopy(tempmodel?.AcctType, tempmodel?.Acct).FirstOrDefault();

                                                // A missing fund record shows "0.00". Otherwise the
                                                // amount is formatted as N2, for example 1234.5
                                                // gives "1,234.50" under a culture that uses comma
                                                // grouping.
                                                tempmodel.FetchBalance = acct != null ? string.Format("{0:R}", acct.m_dblFetchBalance.ToString("N2")) : "0.00";
                                            }
                                            // Both saved passwords are loaded whatever the
                                            // direction, so each row is pre-filled for whichever
                                            // password a submit needs.
                                            CATSBizManager.GetInstance().GetCatsAcctManager().GetSubAccBankPwd(catsAcctInfo.m_sCatsAcct, tempmodel.AcctType, tempmodel.Acct, out string bankpwd);
                                            tempmodel.BankPassword = bankpwd;
                                            CATSBizManager.GetInstance().GetCatsAcctManager().GetSubAccFundPwd(catsAcctInfo.m_sCatsAcct, tempmodel.AcctType, tempmodel.Acct, out string fundpwd);
                                            tempmodel.FunPassword = fundpwd;
                                        }
                                        // The row goes into the current direction's list as well
                                        // as the grid, so it survives a direction switch.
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
                        catch (Exception e)
                        {
                            // Exceptions during import are shown as a message box. Rows already
                            // added earlier in the loop stay in the grid.
                            _ = WPFMessageBox.Show(e.Message, "Res_Remind".GetResource(), true);
                        }
                    });
                }
                return _ImportCSVFileCommand;
            }
        }

        /// <summary>
        /// Shows a placeholder at once and then queries the account's exact funds. The callback
        /// switches to the UI dispatcher before touching the row. On success the row's withdrawable
        /// amount becomes fetchCash formatted as N2; on failure the error is logged and the row
        /// shows "[code] message". If the query succeeds but returns no value, the placeholder text
        /// remains.
        /// </summary>
        public void UpdateFetchCash(BanlanceTransferReqFieldViewModel tempmodel)//信用账户获取实际可取
        {
            tempmodel.FetchBalance = "正在获取...";
            CATSBizManager.GetInstance().GetCatsAcctManager().ExactFundAllQry(tempmodel.AcctType, tempmodel.Acct, "0", tempmodel.AcctType, ret =>
            {
                _ = Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (ret.nRetCode == 0)
                    {
                        if (ret.retVal != null)
                        {
                            tempmodel.FetchBalance = string.Format("{0:R}", (ret?.retVal?.fetchCash.ToString("N2")) ?? "0.00");
                        }
                    }
                    else
                    {
                        WHelper.AppendEventLog(LogLevel.Error, $"ExactFundAllQry ret error code [{ret.nRetCode}] : {ret.sErrorMsg}");
                        tempmodel.FetchBalance = $"[{ret.nRetCode}] {ret.sErrorMsg}";
                    }
                }));
            });
        }
        /// <summary>
        /// Re-validates one row when its amount changes. A non-positive amount sets the
        /// direction-specific error and HasInvalideLine. A positive amount clears this row's amount
        /// error, and the flag is cleared as well once no displayed row has any error text left.
        /// Rows of the other direction, which are not displayed, are not checked.
        /// </summary>
        private void Tempmodel_BalanceChangedEvent(object sender, EventArgs e)
        {
            if (sender != null)
            {
                BanlanceTransferReqFieldViewModel balanceTransferReqFieldViewModel = sender as BanlanceTransferReqFieldViewModel;
                if (balanceTransferReqFieldViewModel != null)
                {
                    if (balanceTransferReqFieldViewModel.Balance <= 0)
                    {
                        balanceTransferReqFieldViewModel.BalanceError = IsBankToFundTransfer ? "转入金额必须大于0" : "转出金额必须大于0";
                        HasInvalideLine = true;
                    }
                    else
                    {
                        balanceTransferReqFieldViewModel.BalanceError = null;
                        if (BankTransferVmCollection?.Where(a => !string.IsNullOrWhiteSpace(a.AcctError) || !string.IsNullOrWhiteSpace(a.BalanceError) || !string.IsNullOrWhiteSpace(a.AcctTypeError)).ToList().Count == 0)
                        {
                            HasInvalideLine = false;
                        }
                    }
                }
            }
        }

        #endregion
        #region [*- SelectionManager -*]
        /// <summary>
        /// Created in the constructor over the view of BankTransferVmCollection.
        /// </summary>
        public TransferSelectionManager SelectionManager { get; set; }

        /// <summary>
        /// Adds to ItemsSelectionManager a command that hands the selected rows to RemoveEvent and
        /// then leaves editing mode. The actual removal and its checks are done by the view model's
        /// handler.
        /// </summary>
        public class TransferSelectionManager : ItemsSelectionManager
        {
            public TransferSelectionManager(CollectionView itemsView, object syncLock) : base(itemsView, syncLock) { }

            private ICommand _RemoveSelectedCommand;
            public event Action<IList<BanlanceTransferReqFieldViewModel>> RemoveEvent;
            public ICommand RemoveSelectedCommand
            {
                get
                {
                    if (_RemoveSelectedCommand == null)
                    {
                        _RemoveSelectedCommand = new Common.RelayCommand((o) =>
                        {
                            // Removal works only while the manager is in editing mode; a direction
                            // switch turns that mode off.
                            if (!IsEditingIteration)
                                return;

                            RemoveEvent?.Invoke(this.GetSelectedItems<BanlanceTransferReqFieldViewModel>());

                            // Leaving editing mode after the event means another removal requires
                            // entering editing mode again.
                            IsEditingIteration = false;
                        });
                    }
                    return _RemoveSelectedCommand;
                }
            }


        }

        #endregion
        /// <summary>
        /// Each change is persisted as "1" or "0" under SaveBankPswCheck. After a successful
        /// bank-to-securities transfer, this value decides whether the bank password is saved for
        /// the sub-account or cleared.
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
                        WHelper.ModifyConfiguration("SaveBankPswCheck", "1");
                    }
                    else
                    {
                        WHelper.ModifyConfiguration("SaveBankPswCheck", "0");
                    }
                    OnPropertyChanged(nameof(IsBankPswCheck));
                }
            }
        }
        /// <summary>
        /// Each change is persisted as "1" or "0" under SaveFunPswCheck. After a successful
        /// securities-to-bank transfer, this value decides whether the fund password is saved or
        /// cleared.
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
                        WHelper.ModifyConfiguration("SaveFunPswCheck", "1");
                    }
                    else
                    {
                        WHelper.ModifyConfiguration("SaveFunPswCheck", "0");
                    }
                    OnPropertyChanged(nameof(IsFunPswCheck));
                }
            }
        }
        #region [*- Progress -*]
        private string progress;

        private bool isbankpswcheck;

        private bool isFunPswCheck;


        /// <summary>
        /// Shows "handled / total" during a batch and is reset to empty just before each batch
        /// starts.
        /// </summary>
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

        #endregion
        private static readonly Object TransferLock = new Object();//银行转账加锁
        /// <summary>
        /// Created in OnLoad. It holds the rows imported while bank-to-securities is selected, the
        /// grid is refilled from it when that direction is chosen, and the removal handler deletes
        /// from it.
        /// </summary>
        private List<BanlanceTransferReqFieldViewModel> BankToFundMods { get; set; }
        /// <summary>
        /// The counterpart list for securities-to-bank rows, kept in step with the grid in the same
        /// way.
        /// </summary>
        private List<BanlanceTransferReqFieldViewModel> FundToBankMods { get; set; }
    }
}
