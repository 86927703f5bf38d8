/*
 * Backs a screen that imports order request rows from a nine-column CSV file, checks each field
 * and the contract's trading permission, and shows the rows in a grid for selection and
 * submission. LoadFile reads and validates the file, fills the shared collection and resets the
 * selection. The user then deletes or sends selected rows. Sending stamps request fields on each
 * permitted selected row and submits the rows one at a time through
 * CATSAwaitAdapter.OTCPutQuotaSetOrder, writing each result into the row's HandleMsg. A static
 * lock is shared by the collection view and the selection manager, and IsApplying disables import,
 * delete and send while a submission is running. DownLoadCommand writes a header-only template in
 * the same column order that the import expects.
 */
using CATSBizManager_CSharp;
using DynamicData;
using DynamicData.Binding;
using MessageBoxUtils;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using WCATSCS.Utils.CSVFile;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.ViewModel.OTC;

namespace WCATSWPF.ViewModel.OTC
{
    /// <summary>
    /// Items in the grid are OTCPutQuotaSetOrderReqItemViewModel rows. Rows without permission stay
    /// visible but are never counted or sent.
    /// </summary>
    public class OTCSubSecurOrderSubmitViewModel : OTCServiceBaseViewModel
    {
        /// <summary>
        /// Static, so every instance of this view model shares one lock. The same object is handed
        /// to the collection view and the selection manager so that all three synchronize on it.
        /// </summary>
        private static readonly object _SyncSubSecurOrderSubmitLock = new object();
        public const string AssetType_Stock = "SPT_S";
        public const string CurrencyCode_CNY = "CNY";
        public const string SysId_Cats = "C";
        /// <summary>
        /// Written into EventType by SetParam on every submitted row.
        /// </summary>
        public const string EventType_SubSecur = "50";
        /// <summary>
        /// The only trade-direction value the import accepts in the fourth column.
        /// </summary>
        public const string TradeType_SubSecur = "50";
        /// <summary>
        /// Every submitted row is sent with LoanRate set to this zero value.
        /// </summary>
        public const double LOAN_RATE_0 = 0;

        /// <summary>
        /// Created once in the constructor over the source collection. Delete refreshes it after
        /// removing rows.
        /// </summary>
        private SyncNeedListCollecitonView _SubSecurOrderSubmitView;
        public SyncNeedListCollecitonView SubSecurOrderSubmitView
        {
            get => _SubSecurOrderSubmitView;
            set
            {
                UpdateProperty(ref _SubSecurOrderSubmitView, value);
            }
        }
        /// <summary>
        /// Holds rows that lack permission too; those rows are marked IsHasPermission false and
        /// have a no-authority HandleMsg.
        /// </summary>
        private ObservableCollectionPlus<OTCPutQuotaSetOrderReqItemViewModel> subSecurOrderSubmitSource = new ObservableCollectionPlus<OTCPutQuotaSetOrderReqItemViewModel>();
        public ObservableCollectionPlus<OTCPutQuotaSetOrderReqItemViewModel> _SubSecurOrderSubmitSource
        {
            get => subSecurOrderSubmitSource;
            set
            {
                UpdateProperty(ref subSecurOrderSubmitSource, value);
            }
        }
        /// <summary>
        /// Wraps SubSecurOrderSubmitView. GetSelectedItems is the source for delete, send and the
        /// SelectCount figure.
        /// </summary>
        public ItemsSelectionManager SelectionManager { get; set; }

        /// <summary>
        /// Counts only selected rows that have permission, not every selected row. SendCommand
        /// relies on this difference.
        /// </summary>
        private int _SelectCount;
        /// <summary>
        /// The view must exist before the selection manager, because the manager is built on it.
        /// Both get the same lock. The two handlers are attached only after EditCommand has been
        /// executed.
        /// </summary>
        public OTCSubSecurOrderSubmitViewModel()
        {
            SubSecurOrderSubmitView = SyncNeedListCollecitonView.SafeCreateView(_SubSecurOrderSubmitSource, _SyncSubSecurOrderSubmitLock);
            SelectionManager = new ItemsSelectionManager(SubSecurOrderSubmitView, _SyncSubSecurOrderSubmitLock);
            SelectionManager.EditCommand.Execute("0");
            SelectionManager.IsAllSelectedChanged += IsAllSelectedChanged;
            SelectionManager.SelectionChanged += SelectionManager_SelectionChanged;
        }

        public int SelectCount
        {
            get => _SelectCount;
            set
            {

                UpdateProperty(ref _SelectCount, value);
            }
        }

        /// <summary>
        /// Recounts from the manager on every selection change. For example, with 5 rows selected
        /// of which 2 lack permission, SelectCount becomes 3.
        /// </summary>
        private void SelectionManager_SelectionChanged()
        {
            SelectCount = SelectionManager.GetSelectedItems<OTCPutQuotaSetOrderReqItemViewModel>().Where(a => a.IsHasPermission).Count();
        }

        /// <summary>
        /// Acts only when select-all turns off. It zeroes the manager's counter and clears
        /// IsSelected on every row the manager still reports as selected. Turning select-all on
        /// does nothing here.
        /// </summary>
        private void IsAllSelectedChanged(object sender, EventArgs e)
        {
            if (SelectionManager.IsAllSelected == false)
            {
                SelectionManager.SelectedCount = 0;
                var rows = SelectionManager.GetSelectedItems<OTCPutQuotaSetOrderReqItemViewModel>();
                if (rows == null || rows.Count == 0) return;

                foreach (var row in rows)
                {
                    row.IsSelected = false;
                }
            }
        }

        /// <summary>
        /// Switching to a non-null account empties the grid and the counter under the shared lock,
        /// so rows imported for the previous account cannot be sent. A null account leaves the rows
        /// in place.
        /// </summary>
        protected override void OnCurrentAccountChanged()
        {
            if (CurrentAccount != null)
            {
                lock (_SyncSubSecurOrderSubmitLock)
                {
                    _SubSecurOrderSubmitSource.Clear();
                    SelectCount = 0;
                }
            }
        }

        List<OTCPutQuotaSetOrderReqItemViewModel> _Lines;
        /// <summary>
        /// Notifies only when the reference changes. InvalidateRequerySuggested makes WPF
        /// re-evaluate every command's CanExecute.
        /// </summary>
        public List<OTCPutQuotaSetOrderReqItemViewModel> Lines
        {
            get => _Lines;
            set
            {
                if (_Lines != value)
                {
                    _Lines = value;
                    OnPropertyChanged("Lines");
                    CommandManager.InvalidateRequerySuggested();
                }
            }
        }

        bool _HasInvalideLine;
        /// <summary>
        /// Raises PropertyChanged only when the value actually changes.
        /// </summary>
        public bool HasInvalideLine
        {
            get => _HasInvalideLine;
            set
            {
                if (_HasInvalideLine != value)
                {
                    _HasInvalideLine = value;
                    OnPropertyChanged("HasInvalideLine");
                }
            }
        }

        private ICommand _ImportCSVCommand;
        public ICommand ImportCSVCommand
        {
            get
            {
                // Built lazily once. CanExecute turns false while a submission is running, which
                // blocks a new import from clearing rows in mid-send.
                _ImportCSVCommand ??= new RelayCommand(
                        (object o) =>
                        {
                            LoadFile();
                        },
                        (object o) => !IsApplying
                    );
                return _ImportCSVCommand;
            }
        }

        /// <summary>
        /// Runs as async void from the command, so every failure must be caught inside. The catch
        /// at the end shows the message. The method awaits only when a contract's party info has to
        /// be fetched.
        /// </summary>
        private async void LoadFile()
        {
            try
            {
                System.Windows.Forms.OpenFileDialog fdlg = new System.Windows.Forms.OpenFileDialog();
                fdlg.DefaultExt = "*.csv";
                fdlg.AddExtension = true;
                fdlg.Filter = "csv files|*.csv";
                fdlg.CheckPathExists = true;
                fdlg.Title = ResourcesHelper.GetResource("Res_Import");
                var ret = fdlg.ShowDialog();
                // Nothing happens if the dialog is cancelled.
                if (ret == System.Windows.Forms.DialogResult.OK && fdlg.FileName != null)
                {
                    // Confirmation is asked only when the grid already holds rows. Answering
                    // anything but Yes leaves those rows untouched.
                    if (_SubSecurOrderSubmitSource.Count > 0)
                    {
                        if (WPFMessageBox.Show(ResourcesHelper.GetResource("Res_ExistingDataWillBeClearedDuringImportDoYouWantToContinue"), ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.Yes, true) != MessageBoxResult.Yes)
                        {
                            return;
                        }
                    }

                    // The grid is emptied before the file is parsed, so a file rejected by any
                    // later check leaves the grid empty, not restored.
                    _SubSecurOrderSubmitSource.Clear();
                    // Uses a comma separator and double-quote quoting. The reader is disposed when
                    // the block ends, including on the early return or the throw.
                    using (CSVReader cr = new CSVReader(fdlg.FileName, ',', '\"', true))
                    {
                        SelectCount = 0;
                        var allLines = cr.Lines().ToList();
                        var _List = new List<string>();
                        // Stops at the first row whose column count is not exactly 9, so at most
                        // one message is collected. The throw below aborts the whole import
                        // through the outer catch.
                        for (var i = 0; i < allLines.Count; i++)
                        {
                            if (allLines[i].Length != 9)
                            {
                                _List.Add($"{ResourcesHelper.GetResource("Res_TheNumberOfColumnsInTheFileContentDoesNotMeetTheRequirementsThe", WordsType.Toast)}{9}{ResourcesHelper.GetResource("Res_ColumnData", WordsType.OTCService)}");
                                break;
                            }
                        }
                        if (_List.Count > 0) throw new Exception(string.Format(ResourcesHelper.GetResource("Res_WrongDataFormatTheDetailsAreAsFollows", WordsType.Toast) + "\r\n{0}", string.Join("\r\n", _List)));

                        // Gathers every field error from every row. rowindex is 1-based and counts
                        // lines in the order the reader returns them. Rows are still built when
                        // they have errors, but any error discards the whole batch at the end.
                        StringBuilder sb = new StringBuilder();
                        int rowindex = 0;
                        List<OTCPutQuotaSetOrderReqItemViewModel> mods = new List<OTCPutQuotaSetOrderReqItemViewModel>();
                        foreach (var tokens in allLines)
                        {
                            rowindex++;
                            OTCPutQuotaSetOrderReqItemViewModel mod = new OTCPutQuotaSetOrderReqItemViewModel();
                            // The contract type must be non-blank and pass IsEQDAcct. It is stored
                            // even when that check fails, so the contract ID check below still
                            // runs against the invalid type.
                            if (!string.IsNullOrWhiteSpace(tokens[0]))
                            {
                                mod.AcctType = tokens[0].Trim();
                                if (!CATSBizBase.IsEQDAcct(mod.AcctType))
                                {
                                    sb.Append(string.Format(ResourcesHelper.GetResource("Res_RowIndexDataOTC"), rowindex));
                                    sb.Append(ResourcesHelper.GetResource("Res_InvalidContractType"));
                                    sb.Append("\r\n");
                                }
                            }
                            else
                            {
                                sb.Append(string.Format(ResourcesHelper.GetResource("Res_RowIndexDataOTC"), rowindex));
                                sb.Append(ResourcesHelper.GetResource("Res_ContractTypeCannotBeEmpty"));
                                sb.Append("\r\n");
                            }

                            // When the contract type is blank, the ID is neither checked nor
                            // stored and no extra message is added, because the blank type already
                            // produced one. An ID that fails IsAccountValide leaves ContractId
                            // unset.
                            if (!string.IsNullOrWhiteSpace(tokens[1]))
                            {
                                if (!string.IsNullOrEmpty(mod.AcctType))
                                {
                                    if (CATSAccountInfoAdapter.IsAccountValide(tokens[1].Trim(), mod.AcctType))
                                    {
                                        mod.ContractId = tokens[1].Trim();
                                    }
                                    else
                                    {
                                        sb.Append(string.Format(ResourcesHelper.GetResource("Res_RowIndexDataOTC"), rowindex));
                                        sb.Append(ResourcesHelper.GetResource("Res_ContractIdDoesNotExistOrIsNotLoggedIn"));
                                        sb.Append("\r\n");
                                    }
                                }
                            }
                            else
                            {
                                sb.Append(string.Format(ResourcesHelper.GetResource("Res_RowIndexDataOTC"), rowindex));
                                sb.Append(ResourcesHelper.GetResource("Res_ContractIDCannotBeEmpty"));
                                sb.Append("\r\n");
                            }

                            if (!string.IsNullOrWhiteSpace(tokens[2]))
                            {
                                // Accepts any text DateTime.TryParse reads in the current culture
                                // and rewrites it as yyyy-MM-dd, so other date layouts also pass.
                                if (DateTime.TryParse(tokens[2].Trim(), out DateTime date))
                                {
                                    mod.TradeDate = date.ToString("yyyy-MM-dd");
                                }
                                else
                                {
                                    sb.Append(string.Format(ResourcesHelper.GetResource("Res_RowIndexDataOTC"), rowindex));
                                    sb.Append("交易日期必须为YYYY-MM-DD格式");
                                    sb.Append("\r\n");
                                }
                            }
                            else
                            {
                                sb.Append(string.Format(ResourcesHelper.GetResource("Res_RowIndexDataOTC"), rowindex));
                                sb.Append(ResourcesHelper.GetResource("Res_TradeDateCannotBeEmpty"));
                                sb.Append("\r\n");
                            }

                            // Compared before trimming, so the code with surrounding spaces is
                            // reported as an incorrect value, not accepted.
                            if (tokens[3] != OTCSubSecurOrderSubmitViewModel.TradeType_SubSecur)
                            {
                                if (string.IsNullOrWhiteSpace(tokens[3]))
                                {
                                    sb.Append(string.Format(ResourcesHelper.GetResource("Res_RowIndexDataOTC"), rowindex));
                                    sb.Append(ResourcesHelper.GetResource("Res_TradeDirectionCannotBeEmpty"));
                                    sb.Append("\r\n");
                                }
                                else
                                {
                                    sb.Append(string.Format(ResourcesHelper.GetResource("Res_RowIndexDataOTC"), rowindex));
                                    sb.Append(ResourcesHelper.GetResource("Res_IncorrectValueEnteredInTradingDirection"));
                                    sb.Append("\r\n");
                                }
                            }
                            else
                            {
                                mod.TradeType = tokens[3].Trim();
                            }

                            // Exact, case-sensitive, untrimmed match against five exchange codes.
                            // Anything else non-blank is an incorrect value.
                            if (tokens[4] != "XSHE" && tokens[4] != "XSHG" && tokens[4] != "XHKG" && tokens[4] != "XNYS" && tokens[4] != "XNAS")
                            {
                                if (string.IsNullOrWhiteSpace(tokens[4]))
                                {
                                    sb.Append(string.Format(ResourcesHelper.GetResource("Res_RowIndexDataOTC"), rowindex));
                                    sb.Append(ResourcesHelper.GetResource("Res_ExchangeCannotBeEmpty"));
                                    sb.Append("\r\n");
                                }
                                else
                                {
                                    sb.Append(string.Format(ResourcesHelper.GetResource("Res_RowIndexDataOTC"), rowindex));
                                    sb.Append(ResourcesHelper.GetResource("Res_IncorrectValueEnteredInExchange"));
                                    sb.Append("\r\n");
                                }
                            }
                            else
                            {
                                mod.Exchange = tokens[4].Trim();
                            }

                            // The asset type must be an exact, untrimmed key of
                            // AssetTypeToNameUIKeyMap. The stored value is the trimmed token.
                            if (!OTCServiceUtils.AssetTypeToNameUIKeyMap.ContainsKey(tokens[5]))
                            {
                                if (string.IsNullOrWhiteSpace(tokens[5]))
                                {
                                    sb.Append(string.Format(ResourcesHelper.GetResource("Res_RowIndexDataOTC"), rowindex));
                                    sb.Append(ResourcesHelper.GetResource("Res_AssetTypeCannotBeEmpty"));
                                    sb.Append("\r\n");
                                }
                                else
                                {
                                    sb.Append(string.Format(ResourcesHelper.GetResource("Res_RowIndexDataOTC"), rowindex));
                                    sb.Append(ResourcesHelper.GetResource("Res_IncorrectValueEnteredInAssetType"));
                                    sb.Append("\r\n");
                                }
                            }
                            else
                            {
                                mod.AssetType = tokens[5].Trim();
                            }

                            // The code column is only checked for being non-blank. Its content is
                            // not validated.
                            if (!string.IsNullOrWhiteSpace(tokens[6]))
                            {
                                mod.Symbol = tokens[6].Trim();
                            }
                            else
                            {
                                sb.Append(string.Format(ResourcesHelper.GetResource("Res_RowIndexDataOTC"), rowindex));
                                sb.Append(ResourcesHelper.GetResource("Res_CodeCannotBeEmpty"));
                                sb.Append("\r\n");
                            }



                            if (string.IsNullOrWhiteSpace(tokens[7].Trim()))
                            {
                                sb.Append(string.Format(ResourcesHelper.GetResource("Res_RowIndexDataOTC"), rowindex));
                                sb.Append(ResourcesHelper.GetResource("Res_ApplyQuantityCannotBeEmpty"));
                                sb.Append("\r\n");
                            }
                            else
                            {
                                // A value that does not parse as a number is reported as not an
                                // integer. Numbers above 2,000,000,000 are rejected
                                // before the integer check, which keeps int.Parse below
                                // int.MaxValue (2,147,483,647).
                                if (tokens[7].Trim().IsDouble())
                                {
                                    if (tokens[7].Trim().ToDouble(-1) > 2000000000)
                                    {
                                        sb.Append(string.Format(ResourcesHelper.GetResource("Res_RowIndexDataOTC"), rowindex));
                                        sb.Append(ResourcesHelper.GetResource("Res_Applicationsexceedslimit"));
                                        sb.Append("\r\n");
                                    }
                                    else if (!tokens[7].Trim().IsInt())
                                    {
                                        sb.Append(string.Format(ResourcesHelper.GetResource("Res_RowIndexDataOTC"), rowindex));
                                        sb.Append(ResourcesHelper.GetResource("Res_ApplyQuantityMustBeAnInteger"));
                                        sb.Append("\r\n");
                                    }
                                    else
                                    {
                                        mod.OrderCount = int.Parse(tokens[7].Trim());
                                    }
                                }
                                else
                                {
                                    sb.Append(string.Format(ResourcesHelper.GetResource("Res_RowIndexDataOTC"), rowindex));
                                    sb.Append(ResourcesHelper.GetResource("Res_ApplyQuantityMustBeAnInteger"));
                                    sb.Append("\r\n");
                                }
                            }

                            // The permission lookup runs even for rows that already have errors.
                            // If ContractId was never set, the key ends in the underscore and
                            // usually finds no user, which marks the row as having no authority.
                            string acctType = mod.AcctType;
                            string contractId = mod.ContractId;
                            string acctTotal = acctType + "_" + contractId;
                            // EQDAcctToUserIdMaps uses the "type_id" key. _DicPartyInfo below uses
                            // userId and contract ID joined with no separator.
                            if (WCATSWPF.Helper.WHelper.EQDAcctToUserIdMaps.TryGetValue(acctTotal, out string userId))
                            {
                                if (!string.IsNullOrWhiteSpace(userId))
                                {
                                    // On a cache hit, IsTrade alone decides whether the row is
                                    // ready to send or lacks authority.
                                    if (OTCServiceUtils._DicPartyInfo.ContainsKey(userId + mod.ContractId))
                                    {
                                        if (OTCServiceUtils._DicPartyInfo[userId + mod.ContractId].IsTrade)
                                        {
                                            // Sets the status to the not-yet-sent text.
                                            // IsHasPermission is left as the row's default.
                                            mod.HandleMsg = ResourcesHelper.GetResource("Res_Unsent");
                                        }
                                        else
                                        {
                                            mod.HandleMsg = ResourcesHelper.GetResource("Res_ThisContractHasNoAuthority");
                                            mod.IsHasPermission = false;
                                        }
                                    }
                                    else
                                    {
                                        // Fetched only on a cache miss, once per uncached
                                        // contract. Rows are processed one after another, so later
                                        // rows for the same contract usually hit the cache filled
                                        // here.
                                        CRetVal<List<OTCGetPartyInfoItem>> partyRet = await CATSAwaitAdapter.OTCGetPartyInfo(acctType, contractId);
                                        // Success needs both a zero return code and a non-null
                                        // list.
                                        if (partyRet?.nRetCode == 0 && partyRet?.retVal != null)
                                        {
                                            foreach (var rr in partyRet!.retVal)
                                            {
                                                if (rr != null)
                                                {
                                                    OTCGetPartyInfoItemViewModel partyInfo = new OTCGetPartyInfoItemViewModel();
                                                    OTCServiceUtils.CopyOTCGetPartyInfo(partyInfo, rr);
                                                    foreach (var aa in partyInfo.Data)
                                                    {
                                                        // Caches every contract in the reply, not just the
                                                        // requested one. A later entry with the same key
                                                        // overwrites an earlier one.
                                                        OTCServiceUtils._DicPartyInfo[partyInfo.UserId + aa.ContractId] = aa;
                                                    }
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // A failed fetch is only logged at debug level. The
                                            // recheck below then usually finds nothing and marks
                                            // the row as having no authority.
                                            WCATSWPF.Helper.WHelper.AppendEventLog(WCATSWPF.Const.LogLevel.Debug, $"Biz OTCSubSecurOrderSubmitViewModel OTCGetPartyInfo failed:{partyRet.nRetCode}_{partyRet.sErrorMsg}");
                                        }

                                        // Repeats the cache-hit decision now that the fetch has
                                        // filled the shared dictionary.
                                        if (OTCServiceUtils._DicPartyInfo.ContainsKey(userId + mod.ContractId))
                                        {
                                            if (OTCServiceUtils._DicPartyInfo[userId + mod.ContractId].IsTrade)
                                            {
                                                mod.HandleMsg = ResourcesHelper.GetResource("Res_Unsent");
                                            }
                                            else
                                            {
                                                mod.HandleMsg = ResourcesHelper.GetResource("Res_ThisContractHasNoAuthority");
                                                mod.IsHasPermission = false;
                                            }
                                        }
                                        else
                                        {
                                            mod.HandleMsg = ResourcesHelper.GetResource("Res_ThisContractHasNoAuthority");
                                            mod.IsHasPermission = false;
                                        }
                                    }
                                }
                                else
                                {
                                    mod.HandleMsg = ResourcesHelper.GetResource("Res_ThisContractHasNoAuthority");
                                    mod.IsHasPermission = false;
                                }
                            }
                            else
                            {
                                mod.HandleMsg = ResourcesHelper.GetResource("Res_ThisContractHasNoAuthority");
                                mod.IsHasPermission = false;
                            }

                            // The remarks column is trimmed and stored without validation.
                            mod.Remark = tokens[8].Trim();
                            mods.Add(mod);
                        }
                        // Any error on any row shows the full list and adds no rows at all.
                        // Because the grid was cleared earlier, it stays empty.
                        if (sb.ToString().Length > 0)
                        {
                            WPFMessageBox.Show(sb.ToString(), ResourcesHelper.GetResource("Res_Remind"), true);
                            return;
                        }
                        else
                        {
                            // All rows are added in one call. Select-all is then turned off so the
                            // freshly imported rows start unselected.
                            _SubSecurOrderSubmitSource.InsertRange(mods);
                            SelectionManager.IsAllSelected = false;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Reached by the column-count exception, by reader or dialog errors, and by
                // anything thrown during validation. The message text is shown as is.
                WPFMessageBox.Show(ex.Message, ResourcesHelper.GetResource("Res_Remind"), true);
            }
        }

        private ICommand _DeleteCommand;
        public ICommand DeleteCommand
        {
            get
            {
                // Removes the rows the manager reports as selected, after a Yes/No prompt that
                // shows their count. With nothing selected, the prompt shows a count of 0.
                _DeleteCommand ??= new RelayCommand(
                        (object o) =>
                        {
                            var mods = SelectionManager.GetSelectedItems<OTCPutQuotaSetOrderReqItemViewModel>();
                            if (mods != null)
                            {
                                if (!MessageBoxUtils.WPFMessageBox.YesNo($"{ResourcesHelper.GetResource("Res_Delete_ShiFouShanChu", WordsType.Toast)}{mods.Count}{ResourcesHelper.GetResource("Res_Term", WordsType.Toast)}")) return;
                                foreach (var mod in mods)
                                {
                                    _SubSecurOrderSubmitSource.Remove(mod);
                                }
                                // The view is refreshed after removal. SelectCount is then
                                // recomputed from the remaining rows that are both selected and
                                // permitted.
                                SubSecurOrderSubmitView.Refresh();
                                SelectCount = _SubSecurOrderSubmitSource.Where(a => a.IsHasPermission && a.IsSelected).Count();
                            }
                        },
                        (object o) => !IsApplying
                    );
                return _DeleteCommand;
            }
        }

        private ICommand _DownLoadCommand;
        public ICommand DownLoadCommand
        {
            get
            {

                // This command has no CanExecute, so the template can be saved even during a
                // submission.
                _DownLoadCommand ??= new RelayCommand(
                        (object o) =>
                        {
                            try
                            {
                                System.Windows.Forms.SaveFileDialog fdlg = new System.Windows.Forms.SaveFileDialog();
                                fdlg.DefaultExt = "*.csv";
                                fdlg.AddExtension = true;
                                fdlg.Filter = "csv files|*.csv";
                                fdlg.OverwritePrompt = true;
                                fdlg.CheckPathExists = true;
                                fdlg.Title = ResourcesHelper.GetResource("Res_Export");
                                fdlg.FileName = ResourcesHelper.GetResource("Res_SecuritiesLendingApplicationTemplate");
                                var ret = fdlg.ShowDialog();
                                if (ret == System.Windows.Forms.DialogResult.OK && fdlg.FileName != null)
                                {
                                    // After writing, Explorer opens with the new file selected.
                                    // Any failure is shown by the catch below.
                                    WriteToCSVFile(fdlg.FileName);
                                    WCATSWPF.Common.Helpers.ExplorerSelectFile(fdlg.FileName);
                                }
                            }
                            catch (Exception ex)
                            {
                                WPFMessageBox.Show(ex.Message, ResourcesHelper.GetResource("Res_Remind"), true);
                            }
                        }
                    );
                return _DownLoadCommand;
            }
        }

        /// <summary>
        /// Writes a single header row in the same nine-column order LoadFile validates: contract
        /// type, contract ID, trade date, trade direction, exchange, asset type, code, quantity,
        /// remarks.
        /// </summary>
        public static void WriteToCSVFile(string filePath)
        {
            if (WCATSWPF.Helper.WHelper.EnsureDirectory(filePath))
            {
                // The StreamWriter replaces any existing file and uses GB2312 encoding. Nothing is
                // written if EnsureDirectory returns false.
                using (StreamWriter fs = new StreamWriter(filePath, false, Encoding.GetEncoding("gb2312")))
                {
                    StringBuilder sb = new StringBuilder();
                    sb.Append($"{ResourcesHelper.GetResource("Res_ContractTypeOTCCsv")},");
                    sb.Append($"{ResourcesHelper.GetResource("Res_ContractID")},");
                    sb.Append($"{ResourcesHelper.GetResource("Res_TradeDateOTCCsv")},");
                    sb.Append($"{ResourcesHelper.GetResource("Res_TradeDirectionOTCCsv")},");
                    sb.Append($"{ResourcesHelper.GetResource("Res_ExchangeOTCCsv")},");
                    sb.Append($"{ResourcesHelper.GetResource("Res_AssetTypeOTCCsv")},");
                    sb.Append($"{ResourcesHelper.GetResource("Res_Code")},");
                    sb.Append($"{ResourcesHelper.GetResource("Res_ApplyQuantity")},");
                    sb.Append($"{ResourcesHelper.GetResource("Res_Remarks")}\n");
                    // The header is written only when TryFlushBuff reports success and hands back
                    // the text.
                    if (ExportData.TryFlushBuff(sb, out string sr, true))
                    {
                        fs.Write(sr);
                    }
                }
            }
        }

        /// <summary>
        /// Returns false with an empty name when the dialog is not confirmed. Otherwise it returns
        /// the chosen path.
        /// </summary>
        private bool OpenCsvFileDialog(out string fileName)
        {
            System.Windows.Forms.OpenFileDialog openFileDialog = new System.Windows.Forms.OpenFileDialog();
            openFileDialog.Filter = "CSV Files (.csv)|*.csv|All Files (*.*)|*.*";
            openFileDialog.FilterIndex = 0;
            openFileDialog.Multiselect = false;

            //获取openFileDialog打开的文件路径
            var result = openFileDialog.ShowDialog();

            if (result != System.Windows.Forms.DialogResult.OK)
            {
                fileName = string.Empty;
                return false;
            }

            fileName = openFileDialog.FileName;
            return true;
        }

        private ICommand _SendCommand;
        public ICommand SendCommand
        {
            get
            {
                // The confirmation uses all selected rows, while SelectCount holds only the
                // permitted ones. With 5 selected and SelectCount 3, the tip shows 5, 2 and 3.
                // When none are excluded, the plain confirmation is shown instead.
                _SendCommand ??= new RelayCommand(
                        (object o) =>
                        {
                            var mods = SelectionManager.GetSelectedItems<OTCPutQuotaSetOrderReqItemViewModel>();
                            if (!MessageBoxUtils.WPFMessageBox.YesNo(mods.Count - SelectCount == 0 ? ResourcesHelper.GetResource("Res_ConfirmWhetherToSubmit") : string.Format(ResourcesHelper.GetResource("Res_OTCSubmitTips"), mods.Count, mods.Count - SelectCount, SelectCount))) return;
                            LoadSubSecurOrderSubmit();
                        },
                        (object o) => !IsApplying
                    );
                return _SendCommand;
            }
        }

        /// <summary>
        /// Stamps each row immediately before it is sent, using local time. A new GUID is generated
        /// on every call, so resending the same row carries a new RequestId.
        /// </summary>
        private void SetParam(OTCPutQuotaSetOrderReqItemViewModel line)
        {
            line.EventType = OTCSubSecurOrderSubmitViewModel.EventType_SubSecur;
            line.LoanRate = OTCSubSecurOrderSubmitViewModel.LOAN_RATE_0;
            line.ExtendInfo = string.Empty;
            line.RequestTime = DateTime.Now.ToString("HH:mm:ss");
            line.RequestDate = DateTime.Now.ToString("yyyy-MM-dd");
            line.RequestId = Guid.NewGuid().ToString();
            line.SystemId = OTCSubSecurOrderSubmitViewModel.SysId_Cats;
        }

        private bool _IsApplying;
        /// <summary>
        /// Drives the CanExecute of import, delete and send. It is set true at the start of a
        /// submission and cleared in the finally block inside the worker task.
        /// </summary>
        public bool IsApplying
        {
            get => _IsApplying;
            set => UpdateProperty(ref _IsApplying, value);
        }

        /// <summary>
        /// Runs as async void from SendCommand. Only selected rows with permission are sent, and
        /// the list is rebuilt here, so it reflects the selection at the moment of sending.
        /// </summary>
        private async void LoadSubSecurOrderSubmit()
        {
            IsApplying = true;
            int failCount = 0, successCount = 0;
            // The Where/ToList chain never yields null, so in practice only the empty case returns
            // early, and that path also clears IsApplying.
            IList<OTCPutQuotaSetOrderReqItemViewModel> listmods = SelectionManager.GetSelectedItems<OTCPutQuotaSetOrderReqItemViewModel>().Where(a => a.IsHasPermission).ToList();
            if (listmods == null || listmods.Count == 0)
            {
                IsApplying = false;
                return;
            }
            CRetVal<List<OTCPutQuotaSetOrderItem>> ret = new CRetVal<List<OTCPutQuotaSetOrderItem>>();
            // The loop runs on a thread pool thread, one request at a time. Row fields such as
            // HandleMsg are updated from that thread.
            await Task.Run(async () =>
            {
                try
                {
                foreach (var line in listmods)
                {
                    SetParam(line);
                    ret = await CATSAwaitAdapter.OTCPutQuotaSetOrder(line.AcctType, line.ContractId, line);
                    // Success needs a zero code and a non-null result. Otherwise HandleMsg becomes
                    // the code, a dash and the error text. A null reply gives just "-".
                    if (ret?.nRetCode == 0 && ret?.retVal != null)
                    {
                        line.HandleMsg = ResourcesHelper.GetResource("Res_SubmittedSuccessfully");
                        successCount++;
                    }
                    else
                    {
                        line.HandleMsg = $"{ret?.nRetCode}-{ret?.sErrorMsg}";
                        failCount++;
                    }
                    // Pauses 30 ms between consecutive requests.
                    await Task.Delay(30);
                }
                }
                finally
                {
                    // Runs even if a request throws, so the commands are re-enabled before the
                    // summary appears.
                    IsApplying = false;
                }
            }).ContinueWith(x =>
            {
                // The summary and the selection reset must run on the UI thread. The counters are
                // read only here, after the loop has finished.
                App.Current.Dispatcher.Invoke(() =>
                {
                    // Shows the total, failed and succeeded counts. For example, 4 rows sent with
                    // 1 failure shows 4, 1 and 3.
                    WPFMessageBox.Show(string.Format(ResourcesHelper.GetResource("Res_OTCSubmitReturnTips"), listmods.Count, failCount, successCount), ResourcesHelper.GetResource("Res_Remind"), true);
                    SelectionManager.IsAllSelected = false;
                    SelectCount = 0;
                    // Raised only when at least one row succeeded, and always on the UI thread.
                    if (successCount > 0) SubmitSuccessed?.Invoke(this, new EventArgs());
                });
            });
        }

        /// <summary>
        /// A public delegate field, not an event, so any holder can also replace or invoke it. It
        /// carries empty EventArgs.
        /// </summary>
        public EventHandler SubmitSuccessed;
    }
}
