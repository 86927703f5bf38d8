/*
 * Lets the user load trade-quota instruction rows from a six-column CSV file, check them, review
 * them in a selectable grid, delete some, and submit the permitted ones one by one to the OTC
 * service. LoadFile checks each row and resolves whether its contract may trade, caching party
 * info in the shared OTCServiceUtils._DicPartyInfo dictionary. SendCommand then hands the selected
 * rows to SubmitTradeQuotaInstruct, which runs the calls on a background task. The IsApplying flag
 * gates the import, delete and send commands while a submission runs. A static lock is shared by
 * the collection view, the selection manager and the account-change clear.
 */
using CATSBizManager_CSharp;
using WCATSCS.Utils.CSVFile;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Input;
using MessageBoxUtils;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Resources;
using System.Windows.Media.Animation;
using System.Data;
using Google.FlatBuffers;
using System.Xml.Linq;

namespace WCATSWPF.ViewModel.OTC
{
    /// <summary>
    /// Holds the grid's row collection, its view and selection state, and the commands that fill,
    /// trim and submit it. It also raises SubmitSuccessed when a batch has at least one accepted
    /// row.
    /// </summary>
    public class OTCTradeQuotaInstructViewModel : OTCServiceBaseViewModel
    {

        /// <summary>
        /// Stamped into each row's SystemId by SetParam just before that row is submitted.
        /// </summary>
        public const string SysId_Cats = "C";

        /// <summary>
        /// Backing field for the view the grid binds to. It is built once in the constructor over
        /// the row collection.
        /// </summary>
        private SyncNeedListCollecitonView _TradeQuotaInstructSubmitView;
        public SyncNeedListCollecitonView TradeQuotaInstructSubmitView
        {
            get { return _TradeQuotaInstructSubmitView; }
            set { UpdateProperty(ref _TradeQuotaInstructSubmitView, value); }
        }

        /// <summary>
        /// Public wrapper over the private field declared below. LoadFile adds rows through the
        /// field and every other member goes through this property, so both reach the same
        /// collection.
        /// </summary>
        public ObservableCollectionPlus<OTCPutTradeQuotaInstructReqItemViewModel> _TradeQuotaInstructSubmitSource { get => TradeQuotaInstructSubmitSource; set => UpdateProperty(ref TradeQuotaInstructSubmitSource, value); }
        private ObservableCollectionPlus<OTCPutTradeQuotaInstructReqItemViewModel> TradeQuotaInstructSubmitSource = new ObservableCollectionPlus<OTCPutTradeQuotaInstructReqItemViewModel>();

        /// <summary>
        /// Tracks which rows of the view are selected. The count of selected rows that have
        /// permission is mirrored into SelectCount.
        /// </summary>
        public ItemsSelectionManager SelectionManager { get; set; }
        public OTCTradeQuotaInstructViewModel()
        {
            // The view and the selection manager both use the same static lock as
            // OnCurrentAccountChanged, so clearing and reading the rows are guarded by one shared
            // object.
            TradeQuotaInstructSubmitView = SyncNeedListCollecitonView.SafeCreateView(_TradeQuotaInstructSubmitSource, _SyncTradeQuotaInstructSubmitLock);
            SelectionManager = new ItemsSelectionManager(TradeQuotaInstructSubmitView, _SyncTradeQuotaInstructSubmitLock);
            //默认编辑
            SelectionManager.EditCommand.Execute("0");
            // Both handlers are attached after the default edit mode is set, so they do not run
            // for that initial Execute call.
            SelectionManager.IsAllSelectedChanged += IsAllSelectedChanged;
            SelectionManager.SelectionChanged += SelectionManager_SelectionChanged;
        }


        /// <summary>
        /// Number of selected rows whose IsHasPermission is true. SendCommand compares it with the
        /// full selection size to tell the user how many rows will be skipped.
        /// </summary>
        private int _SelectCount;

        public int SelectCount
        {
            get { return _SelectCount; }
            set
            {
                UpdateProperty(ref _SelectCount, value);
            }
        }
        private void SelectionManager_SelectionChanged()
        {
            // Rows without permission are left out of the count. For example, 4 selected rows, one
            // marked no-authority, give SelectCount = 3.
            SelectCount = SelectionManager.GetSelectedItems<OTCPutTradeQuotaInstructReqItemViewModel>().Where(a=> a.IsHasPermission).Count();
        }

        private void IsAllSelectedChanged(object sender, EventArgs e)
        {
            // Only turning select-all off is handled. Turning it on is left to the selection
            // manager.
            if (SelectionManager.IsAllSelected == false)
            {
                // Resets the manager's own counter first, so it reads zero even when the early
                // return below is taken.
                SelectionManager.SelectedCount = 0;
                var selectedItems = SelectionManager.GetSelectedItems<OTCPutTradeQuotaInstructReqItemViewModel>();
                if (selectedItems == null || selectedItems.Count == 0)
                {
                    return;
                }
                // Clears the flag on each row itself, so the rows no longer report as selected.
                foreach (var item in selectedItems)
                {
                    item.IsSelected = false;
                }
            }
        }
        /// <summary>
        /// Any account change empties the grid, because imported rows were checked against the
        /// previous account context.
        /// </summary>
        protected override void OnCurrentAccountChanged()
        {
            // A change to no account leaves the existing rows and count untouched.
            if (CurrentAccount == null)
                return;
            lock (_SyncTradeQuotaInstructSubmitLock)
            {
                _TradeQuotaInstructSubmitSource.Clear();
                SelectCount = 0;
            }
        }


        /// <summary>
        /// Holds a list that is only replaced as a whole. The setter compares references, so
        /// changing items inside the same list raises no notification.
        /// </summary>
        private List<OTCPutTradeQuotaInstructReqItemViewModel> _Lines;

        public List<OTCPutTradeQuotaInstructReqItemViewModel> Lines
        {
            get
            {
                return _Lines;
            }
            set
            {
                if (_Lines != value)
                {
                    _Lines = value;
                    this.OnPropertyChanged("Lines");
                    // Makes WPF re-query the commands' CanExecute, so buttons that depend on the
                    // lines refresh right away.
                    CommandManager.InvalidateRequerySuggested();
                }
            }
        }

        private bool _HasInvalideLine;

        public bool HasInvalideLine
        {
            get
            {
                return _HasInvalideLine;
            }
            set
            {
                if (_HasInvalideLine != value)
                {
                    _HasInvalideLine = value;
                    this.OnPropertyChanged("HasInvalideLine");
                }
            }
        }

        /// <summary>
        /// Created lazily on first read and then reused, so the command object and its CanExecute
        /// stay the same for the life of the view model.
        /// </summary>
        private ICommand _ImportCSVCommand;

        public ICommand ImportCSVCommand
        {
            get
            {

                if (this._ImportCSVCommand == null)
                {
                    this._ImportCSVCommand = new RelayCommand((o) => { LoadFile(); },
                        (o) =>
                        {
                            // Import is blocked while a submission is running, so the collection
                            // being submitted is not replaced at the same time.
                            return !IsApplying;
                        });
                }

                return this._ImportCSVCommand;
            }
        }

        /// <summary>
        /// Reads a CSV file into rows, one column each for contract type, contract ID, code,
        /// exchange, quota and remark. All format errors are gathered and shown together. If any
        /// error exists, nothing is added. Rows that only lack permission are still added, with
        /// IsHasPermission false and a reason in HandleMsg. Because it is async void and awaits
        /// network calls, the UI stays responsive while it runs. Any exception, including the
        /// column-count failure, ends up in the catch at the bottom as a message box.
        /// </summary>
        private async void LoadFile()
        {
            try
            {
                var openFileDialog = new System.Windows.Forms.OpenFileDialog();
                openFileDialog.DefaultExt = "*.csv";//导入文件的后缀
                openFileDialog.AddExtension = true;//后缀增加的选项
                openFileDialog.Filter = "csv files|*.csv";//导入文件的筛选字符
                openFileDialog.CheckPathExists = true;
                openFileDialog.Title = ResourcesHelper.GetResource("Res_Import");
                if (openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK && openFileDialog.FileName != null)
                {
                    // The user is asked to confirm only when rows already exist. Answering
                    // anything but Yes leaves the current rows unchanged.
                    if (_TradeQuotaInstructSubmitSource.Count > 0)
                    {
                        if (WPFMessageBox.Show(ResourcesHelper.GetResource("Res_ExistingDataWillBeClearedDuringImportDoYouWantToContinue"), ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.YesNo, MessageBoxImage.Warning, MessageBoxResult.Yes)
                        != MessageBoxResult.Yes)
                        {
                            return;
                        }
                    }

                    // The clear happens before the file is read. If the file later fails
                    // validation, the grid stays empty instead of returning to its old rows.
                    _TradeQuotaInstructSubmitSource.Clear();


                    using (CSVReader cr = new CSVReader(openFileDialog.FileName, ',', '"', true))
                    {
                        SelectCount = 0;
                        // Materialises all rows first, because the column check must scan every
                        // line before any row is built.
                        var lines = cr.Lines().ToList();

                        List<string> errors = new List<string>();
                        for (int i = 0; i < lines.Count; i++)
                        {
                            // Every line must have exactly six tokens. The first line that does
                            // not records one error and stops the scan, so a file with many bad
                            // lines reports a single message.
                            if (lines[i].Length != 6)
                            {
                                errors.Add($"{ResourcesHelper.GetResource("Res_TheNumberOfColumnsInTheFileContentDoesNotMeetTheRequirementsThe")}{6}{ResourcesHelper.GetResource("Res_ColumnData")}");
                                break;
                            }
                        }
                        if (errors.Count > 0)
                        {
                            throw new Exception(string.Format(ResourcesHelper.GetResource("Res_WrongDataFormatTheDetailsAreAsFollows") + "\r\n{0}", string.Join("\r\n", errors)));
                        }

                        // Collects per-row messages for every check below. Any text in it at the
                        // end cancels the whole import.
                        var sb = new StringBuilder();
                        // Row numbers in messages start at 1, because the counter is incremented
                        // before the first row's checks.
                        var rowindex = 0;
                        List<OTCPutTradeQuotaInstructReqItemViewModel> mods = new List<OTCPutTradeQuotaInstructReqItemViewModel>();
                        foreach (var tokens in lines)
                        {
                            var mod = new OTCPutTradeQuotaInstructReqItemViewModel();
                            rowindex++;
                            // The contract type must be non-blank and accepted by
                            // CATSBizBase.IsEQDAcct. A rejected value is still kept in AcctType,
                            // so the contract ID check below still runs against it.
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

                            if (!string.IsNullOrWhiteSpace(tokens[1]))
                            {
                                // The contract ID is checked only when a type was given. With a
                                // blank type, a non-blank ID adds no message and ContractId stays
                                // unset.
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
                                mod.Symbol = tokens[2].Trim();
                            }
                            else
                            {
                                sb.Append(string.Format(ResourcesHelper.GetResource("Res_RowIndexDataOTC"), rowindex));
                                sb.Append(ResourcesHelper.GetResource("Res_CodeCannotBeEmpty"));
                                sb.Append("\r\n");
                            }

                            // Only five literal exchange codes are accepted. The comparison uses
                            // the untrimmed token, so a code padded with spaces is reported as
                            // incorrect rather than accepted, while a blank value gets the "cannot
                            // be empty" message instead.
                            if (tokens[3] != "XSHE" && tokens[3] != "XSHG" && tokens[3] != "XHKG" && tokens[3] != "XNYS" && tokens[3] != "XNAS")
                            {
                                if (string.IsNullOrWhiteSpace(tokens[3]))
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
                                mod.Exchange = tokens[3].Trim();
                            }


                            // The quota is checked in order: empty, then numeric and above 2e9,
                            // then non-integer, then accepted. For example, "3000000000" gives the
                            // limit message, "12.5" gives the integer message, and "500" sets
                            // InstructCount to 500.
                            if (string.IsNullOrWhiteSpace(tokens[4].Trim()))
                            {
                                sb.Append(string.Format(ResourcesHelper.GetResource("Res_RowIndexDataOTC"), rowindex));
                                sb.Append(ResourcesHelper.GetResource("Res_Thequotacannotbeempty"));
                                sb.Append("\r\n");
                            }
                            else if (tokens[4].Trim().IsDouble())
                            {
                                if (tokens[4].Trim().ToDouble() > 2e9)
                                {
                                    sb.Append(string.Format(ResourcesHelper.GetResource("Res_RowIndexDataOTC"), rowindex));
                                    sb.Append(ResourcesHelper.GetResource("Res_QuotaLimit"));
                                    sb.Append("\r\n");
                                }
                                else if (!tokens[4].Trim().IsInt())
                                {
                                    sb.Append(string.Format(ResourcesHelper.GetResource("Res_RowIndexDataOTC"), rowindex));
                                    sb.Append(ResourcesHelper.GetResource("Res_Thequotalimitmustbeinteger"));
                                    sb.Append("\r\n");
                                }
                                else
                                {
                                    // Values reaching here are integers no larger than 2e9, which
                                    // is below int.MaxValue (2147483647), so int.Parse cannot
                                    // overflow.
                                    mod.InstructCount = int.Parse(tokens[4].Trim());
                                }
                            }
                            else
                            {
                                sb.Append(string.Format(ResourcesHelper.GetResource("Res_RowIndexDataOTC"), rowindex));
                                sb.Append(ResourcesHelper.GetResource("Res_Thequotalimitmustbeinteger"));
                                sb.Append("\r\n");
                            }


                            // The permission lookup uses the parsed type and ID. Either may be
                            // null when its earlier check failed.
                            string typ = mod.AcctType;
                            string acct = mod.ContractId;

                            // Key format is type, underscore, ID. For example, type T and ID 123
                            // give "T_123".
                            string cacheKey = typ + "_" + acct;
                            string userId;

                            // Without an entry in the account-to-user map, the row is marked as
                            // having no authority. When the entry exists but the account is not
                            // valid, this block sets neither HandleMsg nor IsHasPermission.
                            if (WHelper.EQDAcctToUserIdMaps.TryGetValue(cacheKey, out userId))
                            {
                                if (CATSAccountInfoAdapter.IsAccountValide(tokens[1].Trim(), mod.AcctType))
                                {
                                    if (!string.IsNullOrWhiteSpace(userId))
                                    {
                                        // The party-info cache is keyed by user ID concatenated
                                        // directly with contract ID. It is read first, and the
                                        // service is called only on a cache miss.
                                        if (OTCServiceUtils._DicPartyInfo.ContainsKey(userId + mod.ContractId))
                                        {
                                            // A contract counts as permitted only when IsTrade is
                                            // set and PdSubClass is one of the two listed values.
                                            // Permitted rows get the "unsent" status, which the
                                            // submit step later replaces.
                                            if (OTCServiceUtils._DicPartyInfo[userId + acct].IsTrade && (OTCServiceUtils._DicPartyInfo[userId + acct].PdSubClass == "SwapALL" || OTCServiceUtils._DicPartyInfo[userId + acct].PdSubClass == "SwapH"))
                                            {
                                                mod.HandleMsg = ResourcesHelper.GetResource("Res_Unsent");
                                            }
                                            else
                                            {
                                                mod.HandleMsg = ResourcesHelper.GetResource("Res_NotApplyForCreditLimits");
                                                mod.IsHasPermission = false;
                                            }
                                        }
                                        else
                                        {
                                            // On a cache miss, the party info for this type and
                                            // account is fetched. Every contract in the reply is
                                            // stored, so later rows for the same user can hit the
                                            // cache.
                                            var ret2 = await CATSAwaitAdapter.OTCGetPartyInfo(typ, acct);

                                            if (ret2 != null && ret2.nRetCode == 0 && ret2.retVal != null)
                                            {
                                                foreach (OTCGetPartyInfoItem item in ret2.retVal)
                                                {
                                                    if (item != null)
                                                    {
                                                        OTCGetPartyInfoItemViewModel model = new OTCGetPartyInfoItemViewModel();
                                                        OTCServiceUtils.CopyOTCGetPartyInfo(model, item);
                                                        foreach (OTCGetPartyInfoDataItemViewModel subModel in model.Data)
                                                        {
                                                            // Writes by indexer, so a repeat fetch overwrites
                                                            // older entries instead of throwing on duplicate
                                                            // keys.
                                                            OTCServiceUtils._DicPartyInfo[model.UserId + subModel.ContractId] = subModel;
                                                        }
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                // A failed or empty reply is only logged at debug
                                                // level. The recheck below then finds no entry and
                                                // marks the row as having no authority.
                                                WHelper.AppendEventLog(LogLevel.Debug, $"Biz OTCTradeQuotaInstructViewModel OTCGetPartyInfo failed:{ret2.nRetCode}_{ret2.sErrorMsg}");
                                            }
                                            // Re-reads the cache after the fetch with the same key
                                            // rule. A contract absent from the reply is treated
                                            // the same as one without trade permission.
                                            if (OTCServiceUtils._DicPartyInfo.ContainsKey(userId + mod.ContractId))
                                            {
                                                if (OTCServiceUtils._DicPartyInfo[userId + acct].IsTrade && (OTCServiceUtils._DicPartyInfo[userId + acct].PdSubClass == "SwapALL" || OTCServiceUtils._DicPartyInfo[userId + acct].PdSubClass == "SwapH"))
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
                            }
                            else
                            {
                                mod.HandleMsg = ResourcesHelper.GetResource("Res_ThisContractHasNoAuthority");
                                mod.IsHasPermission = false;
                            }




                            // The remark is copied as-is after trimming. It is not validated, so
                            // it may be empty.
                            mod.Remark = tokens[5].Trim();
                            mods.Add(mod);
                            // Clears userId before the next row is read.
                            userId = null;
                        }
                        // Any collected message, even for a single row, stops the import. It is
                        // shown instead of adding rows, and the grid is left empty.
                        if (sb.ToString().Length > 0)
                        {
                            WPFMessageBox.Show(sb.ToString(), ResourcesHelper.GetResource("Res_Remind"), true);
                            return;
                        }

                        // Adds all rows in one call after every row passed the format checks. Rows
                        // without permission are included so the user can see why they will be
                        // skipped.
                        TradeQuotaInstructSubmitSource.InsertRange(mods);
                        // Imported rows start with select-all off, so nothing is submitted until
                        // the user selects it.
                        SelectionManager.IsAllSelected = false;

                    }
                }
            }
            catch (Exception e)
            {
                // Shows the column-count error, any exception from the service calls, and any
                // dialog failure as one message box. Rows cleared earlier are not restored.
                WPFMessageBox.Show(e.Message, ResourcesHelper.GetResource("Res_Remind"), true);
            }
        }



        private ICommand _DeleteCommand;

        public ICommand DeleteCommand
        {
            get
            {
                if (this._DeleteCommand == null)
                {
                    this._DeleteCommand = new RelayCommand(o =>
                    {
                        // Deletes only the currently selected rows, after a Yes/No prompt that
                        // states how many rows will go.
                        var selectModList = SelectionManager.GetSelectedItems<OTCPutTradeQuotaInstructReqItemViewModel>();
                        if (selectModList != null)
                        {
                            if (!WPFMessageBox.YesNo($"{ResourcesHelper.GetResource("Res_Delete_ShiFouShanChu")}{selectModList.Count}{ResourcesHelper.GetResource("Res_Term")}"))
                            {
                                return;
                            }
                            foreach (var mod in selectModList)
                            {
                                // Removes rows one by one from the underlying collection, then
                                // refreshes the view once afterwards.
                                _TradeQuotaInstructSubmitSource.Remove(mod);
                            }
                            this.TradeQuotaInstructSubmitView.Refresh();
                            // Recounts from the remaining rows, using the same rule as
                            // SelectionManager_SelectionChanged: selected and permitted.
                            SelectCount = _TradeQuotaInstructSubmitSource.Where(a=> a.IsHasPermission && a.IsSelected).Count();
                        }
                    }, (o) => 
                    {
                        // Deleting is blocked during a submission, because the submit loop is
                        // still updating these rows' HandleMsg.
                        return !IsApplying;
                    }
                    );
                }

                return this._DeleteCommand;
            }
        }
        private ICommand _DownLoadCommand;

        /// <summary>
        /// csv模板下载
        /// </summary>
        public ICommand DownLoadCommand
        {
            get
            {
                if (this._DownLoadCommand == null)
                {
                    // This command has no CanExecute, so the template can be saved even while a
                    // submission runs.
                    this._DownLoadCommand = new RelayCommand(o =>
                    {
                        try
                        {
                            var saveFileDialog = new System.Windows.Forms.SaveFileDialog();
                            saveFileDialog.DefaultExt = "*.csv";//导出文件的后缀
                            saveFileDialog.AddExtension = true;//后缀增加的选项
                            saveFileDialog.Filter = "csv files|*.csv";//导出文件的筛选字符
                            saveFileDialog.OverwritePrompt = true;
                            saveFileDialog.CheckPathExists = true;
                            saveFileDialog.Title = ResourcesHelper.GetResource("Res_Export");
                            saveFileDialog.FileName = ResourcesHelper.GetResource("Res_LimitApplicationTemplate");
                            // Writes the header row to the chosen path, then opens Explorer with
                            // the new file selected. Cancelling the dialog writes nothing.
                            if (saveFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK && saveFileDialog.FileName != null)
                            {
                                WriteToCSVFile(saveFileDialog.FileName);
                                Common.Helpers.ExplorerSelectFile(saveFileDialog.FileName);
                            }
                        }
                        catch (Exception ex)
                        {
                            WPFMessageBox.Show(ex.Message, ResourcesHelper.GetResource("Res_Remind"), true);
                        }
                    });
                }
                return this._DownLoadCommand;
            }
        }


        /// <summary>
        /// 将标头数据写入csv文件
        /// </summary>
        public static void WriteToCSVFile(string filePath)
        {
            // Writes a file holding only the six header titles, in the same order LoadFile expects
            // the columns, encoded as gb2312 and overwriting any existing file. Nothing is written
            // when EnsureDirectory returns false or ExportData.TryFlushBuff does not return a
            // string.
            if (WHelper.EnsureDirectory(filePath))
            {
                using (StreamWriter sw = new StreamWriter(filePath, false, Encoding.GetEncoding("gb2312")))
                {
                    var sb = new StringBuilder();
                    sb.Append($"{ResourcesHelper.GetResource("Res_ContractTypeOTCCsv")},");
                    sb.Append($"{ResourcesHelper.GetResource("Res_ContractID")},");
                    sb.Append($"{ResourcesHelper.GetResource("Res_Code")},");
                    sb.Append($"{ResourcesHelper.GetResource("Res_ExchangeQuotaCsv")},");
                    sb.Append($"{ResourcesHelper.GetResource("Res_ApplicationQuota")},");
                    sb.Append($"{ResourcesHelper.GetResource("Res_Remarks")}\n");
                    if (ExportData.TryFlushBuff(sb, out string str, true))
                    {
                        sw.Write(str);
                    }
                }
            }
        }

        /// <summary>
        /// Asks the user for one CSV file. It returns false and an empty name when the dialog is
        /// closed without OK.
        /// </summary>
        private bool OpenCsvFileDialog(out string fileName)
        {
            System.Windows.Forms.OpenFileDialog op = new System.Windows.Forms.OpenFileDialog();
            op.Filter = "CSV Files (.csv)|*.csv|All Files (*.*)|*.*";
            op.FilterIndex = 0;
            op.Multiselect = false;
            if (op.ShowDialog() != System.Windows.Forms.DialogResult.OK)
            {
                fileName = string.Empty;
                return false;
            }

            fileName = op.FileName;
            return true;
        }


        private ICommand _SendCommand;

        public ICommand SendCommand
        {
            get
            {
                if (this._SendCommand == null)
                {
                    // Sends every selected row, first asking the user to confirm. The confirmation
                    // text depends on how many selected rows lack permission.
                    this._SendCommand = new RelayCommand(o =>
                    {
                        var selectModList = SelectionManager.GetSelectedItems<OTCPutTradeQuotaInstructReqItemViewModel>();
                        // When every selected row has permission, a plain confirmation is shown.
                        // Otherwise the tip gets three numbers: total selected, rows that will be
                        // skipped, and rows that will be sent. For example, 5 selected with
                        // SelectCount 3 gives 5, 2, 3.
                        if(!MessageBoxUtils.WPFMessageBox.YesNo(selectModList.Count - SelectCount == 0 ? ResourcesHelper.GetResource("Res_ConfirmWhetherToSubmit") : string.Format(ResourcesHelper.GetResource("Res_OTCSubmitTips"), selectModList.Count, (selectModList.Count - SelectCount), SelectCount)))
                        {
                            return;
                        }
                        SubmitTradeQuotaInstruct();

                    },
                    (o) =>
                    {
                        return !IsApplying;
                    });
                }

                return this._SendCommand;
            }
        }

        /// <summary>
        /// Fills the request fields right before each call, so every row gets its own request ID
        /// and the date at the moment of sending.
        /// </summary>
        private void SetParam(OTCPutTradeQuotaInstructReqItemViewModel line)
        {
            // Local date with a four-digit year, then month and day, each two digits, joined by
            // hyphens.
            line.RequestDate = DateTime.Now.ToString("yyyy-MM-dd");
            line.RequestId = OTCServiceUtils.GuidTo16String();
            line.SystemId = SysId_Cats;
        }

        /// <summary>
        /// Submits the selected permitted rows one at a time on a background task, records each
        /// result in the row's HandleMsg, and then shows a summary on the UI thread. IsApplying
        /// stays true for the whole run, which disables import, delete and send.
        /// </summary>
        private async void SubmitTradeQuotaInstruct()
        {
            IsApplying = true;
            int failCount = 0;
            int successCount = 0;
            // The same filter as SelectCount, so the number sent here matches the count shown in
            // the confirmation.
            var listmods = SelectionManager.GetSelectedItems<OTCPutTradeQuotaInstructReqItemViewModel>().Where(a => a.IsHasPermission).ToList();
            // When nothing permitted is selected, the method clears the busy flag and returns
            // without showing any summary.
            if (listmods == null || listmods.Count == 0)
            {
                IsApplying = false;
                return;
            }
            // Reassigned on each pass of the loop. The initial instance is never read for a
            // result.
            CRetVal<OTCPutTradeQuotaInstructItem> ret = new CRetVal<OTCPutTradeQuotaInstructItem>();
            await Task.Run(async () =>
            {
                try
                {
                // Rows are sent one after another, each awaited before the next. A thrown
                // exception ends the loop, so the rows after it keep their earlier status.
                foreach (var line in listmods)
                {
                    SetParam(line);
                    ret = await CATSAwaitAdapter.OTCPutTradeQuotaInstruct(line.AcctType, line.ContractId, line);
                    // A call succeeds only with return code 0 and a non-null result. Anything
                    // else, including a null reply, counts as a failure.
                    if (ret?.nRetCode == 0 && ret?.retVal != null)   
                    {
                        line.HandleMsg = ResourcesHelper.GetResource("Res_SubmittedSuccessfully");
                        successCount++;
                    }
                    else
                    {
                        // Failure text is the return code and error message joined by a hyphen. A
                        // null reply gives just the hyphen.
                        line.HandleMsg = $"{ret?.nRetCode}-{ret?.sErrorMsg}";
                        failCount++;
                    }
                    // A 30 ms pause between calls spaces out the requests. For example, ten rows
                    // add about 0.3 s in total.
                    await Task.Delay(30);
                }
                }
                finally
                {
                    // Resets the busy flag even when a call throws, so the commands become usable
                    // again. It is set from the background thread.
                    IsApplying = false;
                }
            }).ContinueWith(x =>
            {
                // The continuation may run on a pool thread, so all dialogs and selection updates
                // are sent through the application dispatcher.
                System.Windows.Application.Current.Dispatcher.Invoke(() =>
                {
                    // A fault is shown first, followed by the normal summary. Its counts then
                    // cover only the rows handled before the exception, so failed plus succeeded
                    // can be less than the total.
                    if (x.IsFaulted)
                    {
                        WPFMessageBox.Show(x.Exception.GetBaseException().Message, ResourcesHelper.GetResource("Res_Remind"), true);
                    }
                    // The summary arguments are total, failed, then succeeded. For example, 5 rows
                    // with 2 failures give 5, 2, 3.
                    WPFMessageBox.Show(string.Format(ResourcesHelper.GetResource("Res_OTCSubmitReturnTips"), listmods.Count, failCount, successCount), ResourcesHelper.GetResource("Res_Remind"), true);
                    // Clears the selection and the permitted count after every run, whether it
                    // succeeded or not.
                    SelectionManager.IsAllSelected = false;
                    SelectCount = 0;
                    // Listeners are told only when at least one row was accepted. A batch where
                    // every row failed raises nothing.
                    if (successCount > 0)
                    {
                        SubmitSuccessed?.Invoke(this, new EventArgs());
                    }
                });
            });
        }



        /// <summary>
        /// Busy flag for a running submission. It is read by the CanExecute of the import, delete
        /// and send commands.
        /// </summary>
        public bool IsApplying { get => _IsApplying; set => UpdateProperty(ref _IsApplying, value); }

        private bool _IsApplying;

        /// <summary>
        /// A public delegate field rather than an event. It is raised with this view model as
        /// sender and empty event args.
        /// </summary>
        public EventHandler SubmitSuccessed;

        /// <summary>
        /// Static, so every instance of this view model shares one lock object.
        /// </summary>
        private static readonly object _SyncTradeQuotaInstructSubmitLock = new object();
    }
}
