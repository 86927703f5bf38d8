/*
 * Backs a dialog that edits and submits the automatic postpone flag and day count for margin
 * compacts of one account. The constructor turns each supplied compact into an editable row in
 * SetAutoFlagViewModels, which CollectionSetaAutoFlagView wraps for the grid. A CSV import can
 * replace the rows, and the CSV export writes them out. The batch AutoFlag and PostponeDays
 * setters push their values onto every row, and Exmod_AutoFlagChangedEvent gives a row a default
 * day count when its own flag changes. BatchApplyAgreeCommand sends unfinished rows one at a time
 * through CATSAwaitAdapter, and CanExcute keeps the command disabled until every row has answered.
 */
using CATSBizManager_CSharp;
using MessageBoxUtils;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using WCATSWPF.Common;
using WCATSWPF.DataModel;
using WCATSCS.Utils.CSVFile;
using WCATSWPF.CATSAdapter;
using System.IO;
using System.Text;
using WCATSWPF.Helper;
using WCATSWPF.Const;
using System.Windows.Threading;

namespace WCATSWPF.ViewModel.SecuritiesLending
{
    public class AgreeMaginSetAutoForwardFlagViewModel: CloseableViewModel
    {
        /// <summary>
        /// Built once in the constructor over the collection instance that exists at that moment.
        /// </summary>
        private SyncNeedListCollecitonView _collectionSetaAutoFlagView;
        public SyncNeedListCollecitonView CollectionSetaAutoFlagView
        {
            get { return _collectionSetaAutoFlagView; }
            set { UpdateProperty(ref _collectionSetaAutoFlagView, value); }
        }

        /// <summary>
        /// Gates BatchApplyAgreeCommand. It is cleared when a batch starts and set again once every
        /// submitted row has answered, whether it succeeded or failed.
        /// </summary>
        private bool canexcute = true;
        public bool CanExcute
        {
            get { return canexcute; }
            set { UpdateProperty(ref canexcute, value); }
        }

        private ObservableCollection<AgreeMarginAutoForWardParamViewModelEx> _SetAutoFlagViewModels = new();
        public ObservableCollection<AgreeMarginAutoForWardParamViewModelEx> SetAutoFlagViewModels
        {
            get
            {
                return _SetAutoFlagViewModels;
            }
            set
            {
                UpdateProperty(ref _SetAutoFlagViewModels, value);
            }
        }

        /// <summary>
        /// Shows "handled / total" during a batch, for example "3 / 10" after the third reply. It
        /// is emptied when a new batch is confirmed.
        /// </summary>
        private string progress;
        public string Progress
        {
            get
            {
                return progress;
            }
            set { UpdateProperty(ref progress, value); }
        }

        /// <summary>
        /// The account this dialog instance submits under.
        /// </summary>
        ModelAccount CurrentAccount; // 当前账户
        private string autoflag;

        public event EventHandler AutoFlagChangedEvent;
        public string AutoFlag
        {
            get { return autoflag; }
            set
            {
                // A new batch flag is copied onto every row along with the current batch
                // PostponeDays. Flag "0" or empty first resets PostponeDays to 0, and that setter
                // already walks the rows with the new flag. Each row assignment fires the row
                // handler's default day count, which the next line then overwrites. For example,
                // batch "1" with PostponeDays 30 leaves every row at "1" and 30 days, not 2. A
                // null value changes the field but touches no row.
                if(autoflag != value)
                {
                    autoflag = value;
                    #region 整体批量设置
                    if(value != null)
                    {
                        if (value == "0" || value == string.Empty)
                        {
                            PostponeDays = 0;
                        }
                        if(SetAutoFlagViewModels.Count > 0)
                        {
                            foreach(var item in SetAutoFlagViewModels)
                            {
                                item.AutoFlag = value;
                                item.PostponeDays = PostponeDays;
                            }
                        }
                    }
                    #endregion
                    OnPropertyChanged("AutoFlag");
                }
            }
        }

        /// <summary>
        /// Choices for the batch flag, built from the codes "0", "1" and "2".
        /// </summary>
        private Dictionary<string, string> dicAutoFlag = EAutoPostponeFlag.FilteAutoPostponeFlagDic(false, ["0", "1", "2"]);
        public Dictionary<string, string> DicAutoFlag
        {
            get { return dicAutoFlag; }
            set { UpdateProperty(ref this.dicAutoFlag, value); }
        }

        private int _PostponeDays;
        public int PostponeDays
        {
            get { return _PostponeDays; }
            set
            {
                // Only a real change reaches the rows, so setting the same number again leaves
                // individually edited rows alone.
                if (_PostponeDays != value)
                {
                    _PostponeDays = value;
                    #region 整体批量设置
                    // Changing the batch days also pushes the current batch flag, when one is
                    // chosen, to every row, so rows edited individually lose their own flag.
                    if (SetAutoFlagViewModels.Count > 0)
                    {
                        foreach (var item in SetAutoFlagViewModels)
                        {
                            if (AutoFlag != null)
                                item.AutoFlag = AutoFlag;
                            // Days are assigned after the flag so that the row handler's default
                            // of 0 or 2 does not remain.
                            item.PostponeDays = value;
                        }
                    }
                    #endregion
                    OnPropertyChanged("PostponeDays");
                }
            }
        }

        /// <summary>
        /// The handler is attached before AutoFlag is assigned, so the initial flag already fires
        /// it. For flags 0, 1 or 2 this replaces the row's PostponeDays with 0 or 2, and the
        /// compact's own day count survives only in OriPostponeDays. A null list gives an empty
        /// grid.
        /// </summary>
        public AgreeMaginSetAutoForwardFlagViewModel(ModelAccount Account, IList<AgreeMarginCompactViewModel> Listmods)
        {
            // The view is created before any rows are added and observes the same collection the
            // loop below fills.
            CollectionSetaAutoFlagView = SyncNeedListCollecitonView.SafeCreateView(this.SetAutoFlagViewModels, new object());
            CurrentAccount = Account;
            if (Listmods != null)
            {
                foreach (var item in Listmods)
                {
                    AgreeMarginAutoForWardParamViewModelEx exmod = new AgreeMarginAutoForWardParamViewModelEx();
                    exmod.AutoFlagChangedEvent += Exmod_AutoFlagChangedEvent;
                    exmod.AutoPostponeFlagRemark = item.AutoPostponeFlagText;
                    exmod.OriPostponeDays = item.PostponeDays;
                    exmod.SlDay = item.Term;
                    exmod.CompactNo = item.CompactNo;
                    exmod.CompactStatus = item.CompactStatusText;
                    exmod.Symbol = item.StockCode;
                    exmod.SymbolName = item.StockName;
                    exmod.AutoFlag = item.AutoPostponeFlag;
                    exmod.BeginDate = item.StartDate;
                    exmod.EndDate = item.EndDate;
                    exmod.Qty = item.LeftQty;
                    SetAutoFlagViewModels.Add(exmod);
                }
            }

        }

        /// <summary>
        /// 单条合约展期标志
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Exmod_AutoFlagChangedEvent(object sender, System.EventArgs e)
        {
            // Runs inside the row's AutoFlag setter after the new value is stored. "0" forces 0
            // days, "1" and "2" start at 2 days, and any other value, empty included, leaves the
            // days unchanged. Callers that want a different count assign PostponeDays afterwards.
            AgreeMarginAutoForWardParamViewModelEx exmod = sender as AgreeMarginAutoForWardParamViewModelEx;
            if (exmod != null)
            {
                switch(exmod.AutoFlag)
                {
                    case "0":
                        exmod.PostponeDays = 0;
                        break;
                    case "2":
                    case "1":
                        exmod.PostponeDays = 2;
                        break;
                }
            }
        }

        #region 批量设置状态

        private ICommand _BatchApplyAgreeCommand;
        public ICommand BatchApplyAgreeCommand
        {
            get
            {
                if (_BatchApplyAgreeCommand == null)
                    _BatchApplyAgreeCommand = new RelayCommand(p =>
                    {
                        // Rows already marked successful are skipped, so pressing again after a
                        // partial failure resends only the failed rows. If every row has
                        // succeeded, nothing is asked or sent.
                        IList<AgreeMarginAutoForWardParamViewModelEx> selects = SetAutoFlagViewModels.Where(a => a.IsHandleSuccessful == false).ToList();
                        if (selects.Count > 0 && WPFMessageBox.Show(ResourcesHelper.GetResource(nameof(Res.Res_AreYouSureYouWantToSubmit)), ResourcesHelper.GetResource(nameof(Res.Res_Remind)), MessageBoxButton.YesNo, MessageBoxImage.Question, showTopmost: true) == MessageBoxResult.Yes)
                        {
                            // Progress is emptied only after the user confirms, so a declined
                            // prompt keeps the last batch's count visible.
                            Progress = string.Empty;
                            DoBatchSetAutoFlag(selects);
                        }
                    },
                    p =>
                    {
                        return CanExcute;
                    });
                return _BatchApplyAgreeCommand;
            }
        }

        /// <summary>
        /// Started without being awaited by the command. Rows are sent strictly one after another,
        /// each awaited before the next, so the counters and Progress advance in order. A thrown
        /// call is caught per row and counted as a failure, so the remaining rows are still sent.
        /// </summary>
        private async void DoBatchSetAutoFlag(IList<AgreeMarginAutoForWardParamViewModelEx> listmods)
        {
            if (listmods != null && listmods.Count > 0)
            {
                int failcount = 0;
                int successcount = 0;
                // When successcount plus failcount reaches this total, the current row is the last
                // one. All three outcome branches check it to re-enable the command and report.
                int SelectTotalCount = listmods.Count;
                CanExcute = false;
                int handleCount = 0;
                foreach (var mod in listmods)
                {
                    handleCount++;
                    try
                    {
                        // Sends the row's own flag and days under the dialog's account. nRetCode 0
                        // counts as success; any other code puts sErrorMsg into the row.
                        var ret = await CATSAwaitAdapter.SetCreditAgreeMarginAutoForwardFlag(CurrentAccount.AcctType, CurrentAccount.Account, mod.CompactNo, mod.AutoFlag, mod.PostponeDays);
                        Progress = $"{handleCount} / {SelectTotalCount}";
                        if (ret.nRetCode == 0)
                        {
                            successcount++;
                            mod.RetMsg = "✓";
                            mod.IsHandleSuccessful = true;
                            // Last row succeeded. If every row succeeded, the dialog closes and a
                            // success message appears. Otherwise the failure summary is shown and
                            // the dialog stays open, so failed rows keep their RetMsg.
                            if (successcount + failcount == SelectTotalCount)
                            {
                                CanExcute = true;
                                if (successcount == SelectTotalCount)
                                {
                                    await Application.Current.Dispatcher.BeginInvoke(() =>
                                    {
                                        CloseCommand.Execute(null);
                                        WPFMessageBox.Show("批量自动展期设置成功", ResourcesHelper.GetResource(nameof(Res.Res_Remind)), showTopmost: true);
                                    });
                                }
                                else if (failcount > 0)
                                {
                                    await Application.Current.Dispatcher.BeginInvoke(() =>
                                    {
                                        // Summary of submitted and failed counts, for example 10
                                        // submitted and 3 failed.
                                        WPFMessageBox.Show($"{ResourcesHelper.GetResource(nameof(Res.Res_Submit_TiJiao))} {SelectTotalCount} {ResourcesHelper.GetResource(nameof(Res.Res_Term))},{ResourcesHelper.GetResource(nameof(Res.Res_FailLowercase))} {failcount} {ResourcesHelper.GetResource(nameof(Res.Res_Term))},{ResourcesHelper.GetResource(nameof(Res.Res_PleaseCheckTheSpecificReason))}.", ResourcesHelper.GetResource(nameof(Res.Res_Remind)), showTopmost: true);
                                    });
                                }
                                // CanExcute changed outside WPF's own notice, so CanExecute is
                                // re-queried to re-enable the submit button.
                                await Application.Current.Dispatcher.BeginInvoke(() =>
                                {
                                    CommandManager.InvalidateRequerySuggested();
                                });
                            }
                        }
                        else
                        {
                            mod.IsHandleSuccessful = false;
                            mod.RetMsg = ret.sErrorMsg;
                            failcount++;
                            // Last row failed, so the batch cannot be all-success. The command is
                            // re-enabled, the same summary is shown, and the dialog stays open.
                            if (successcount + failcount == SelectTotalCount)
                            {
                                CanExcute = true;
                                await Application.Current.Dispatcher.BeginInvoke(() =>
                                {
                                    WPFMessageBox.Show($"{ResourcesHelper.GetResource(nameof(Res.Res_Submit_TiJiao))} {SelectTotalCount} {ResourcesHelper.GetResource(nameof(Res.Res_Term))},{ResourcesHelper.GetResource(nameof(Res.Res_FailLowercase))} {failcount} {ResourcesHelper.GetResource(nameof(Res.Res_Term))},{ResourcesHelper.GetResource(nameof(Res.Res_PleaseCheckTheSpecificReason))}.", ResourcesHelper.GetResource(nameof(Res.Res_Remind)), showTopmost: true);
                                    CommandManager.InvalidateRequerySuggested();
                                });
                            }
                        }
                    }
                    catch (System.Exception ex)
                    {
                        // Handled like a rejected reply, with the exception text as the row
                        // message. Progress is not advanced for this row.
                        mod.IsHandleSuccessful = false;
                        mod.RetMsg = ex.Message;
                        failcount++;
                        if (successcount + failcount == SelectTotalCount)
                        {
                            CanExcute = true;
                            await Application.Current.Dispatcher.BeginInvoke(() =>
                            {
                                WPFMessageBox.Show($"{ResourcesHelper.GetResource(nameof(Res.Res_Submit_TiJiao))} {SelectTotalCount} {ResourcesHelper.GetResource(nameof(Res.Res_Term))},{ResourcesHelper.GetResource(nameof(Res.Res_FailLowercase))} {failcount}{ResourcesHelper.GetResource(nameof(Res.Res_Term))},{ResourcesHelper.GetResource(nameof(Res.Res_PleaseCheckTheSpecificReason))}.", ResourcesHelper.GetResource(nameof(Res.Res_Remind)), showTopmost: true);
                                CommandManager.InvalidateRequerySuggested();
                            });
                        }
                    }
                }

            }
        }
        #endregion

        #region 导入导出

        private ICommand _ExportFileCommand;
        public ICommand ExportFileCommand
        {
            get
            {
                if (_ExportFileCommand == null)
                    _ExportFileCommand = new RelayCommand(
                        p =>
                        {
                            try
                            {
                                System.Windows.Forms.SaveFileDialog saveFileDialog = new System.Windows.Forms.SaveFileDialog();
                                saveFileDialog.DefaultExt = "*.csv";
                                saveFileDialog.AddExtension = true;
                                saveFileDialog.Filter = "csv files|*.csv";
                                saveFileDialog.OverwritePrompt = true;
                                saveFileDialog.CheckPathExists = true;
                                saveFileDialog.Title = ResourcesHelper.GetResource(nameof(Res.Res_Export));
                                // Cancelling the save dialog writes nothing and shows no message.
                                if (saveFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK && saveFileDialog.FileName != null)
                                {
                                    // Exports every row in the grid, whether it has been submitted
                                    // or not.
                                    WriteToCSVFile(saveFileDialog.FileName, SetAutoFlagViewModels);
                                    WPFMessageBox.Show(ResourcesHelper.GetResource(nameof(Res.Res_SavedToFolder)), ResourcesHelper.GetResource(nameof(Res.Res_Remind)), showTopmost: true);
                                }
                                else return;
                            }
                            catch (Exception ex)
                            {
                                // Any error from the dialog or from writing is shown in a message
                                // box instead of propagating.
                                WPFMessageBox.Show(ex.Message, ResourcesHelper.GetResource(nameof(Res.Res_Remind)), showTopmost: true);
                            }
                        }
                    );
                return _ExportFileCommand;
            }
        }

        /// <summary>
        /// Writes only when WHelper.EnsureDirectory returns true. An existing file is overwritten,
        /// since append is false, using GB2312 encoding. The text pieces are pulled lazily from
        /// GetCsvData while the stream is open.
        /// </summary>
        public static void WriteToCSVFile(string filePath, IEnumerable<AgreeMarginAutoForWardParamViewModelEx> finishs)
        {
            if (WHelper.EnsureDirectory(filePath))
            {
                using (StreamWriter output = new StreamWriter(filePath, false, Encoding.GetEncoding("gb2312")))
                {
                    foreach (string line in GetCsvData(finishs))
                        output.Write(line);
                }
            }
        }
        /// <summary>
        /// Iterator that builds a three-column header matching the import layout, then one line per
        /// row with compact number, flag and days. After each row TryFlushBuff may hand back
        /// buffered text. The final call with true receives whatever is left, which is only the
        /// header when the list is null or empty.
        /// </summary>
        private static IEnumerable<string> GetCsvData(IEnumerable<AgreeMarginAutoForWardParamViewModelEx> finishs)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("合约编号,");
            sb.Append("自动展期标志[0:非自动展期，1:固定期限，2:自动补足],");
            sb.Append("自动展期天数\n");

            if (finishs != null && finishs.Count() > 0)
            {
                foreach (var item in finishs)
                {
                    // The tab stays inside the first field. The import trims that field, which
                    // removes the tab again.
                    sb.Append(item.CompactNo).Append("\t").Append(",");
                    // Exports the AutoFlag the grid edits and the submit sends.
                    sb.Append(item.AutoFlag).Append(",");//自动展期标志
                    sb.Append(item.PostponeDays).Append("\n");//自动展期天数

                    if (ExportData.TryFlushBuff(sb, out string textnonewlines, false))
                        yield return textnonewlines;
                }
            }

            if (ExportData.TryFlushBuff(sb, out string text, true))
                yield return text;
        }

        private ICommand _ImportFileCommand;
        public ICommand ImportFileCommand
        {
            get
            {
                if (_ImportFileCommand == null)
                    _ImportFileCommand = new RelayCommand(
                        p =>
                        {
                            try
                            {
                                System.Windows.Forms.OpenFileDialog dialog = new System.Windows.Forms.OpenFileDialog();
                                dialog.DefaultExt = "*.csv";
                                dialog.AddExtension = true;
                                dialog.Filter = "csv files|*.csv";
                                dialog.CheckPathExists = true;
                                dialog.Title = ResourcesHelper.GetResource(nameof(Res.Res_Import));
                                if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK && dialog.FileName != null)
                                {
                                    // Existing rows are cleared only after the user agrees;
                                    // declining imports nothing. The clear happens before the file
                                    // is read, so a file rejected later leaves the grid empty.
                                    if (SetAutoFlagViewModels.Count > 0)
                                    {
                                        if (WPFMessageBox.Show("导入时会清空现有的数据,是否继续？", ResourcesHelper.GetResource(nameof(Res.Res_Remind)), MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.Yes, showTopmost: true) != MessageBoxResult.Yes)
                                        {
                                            return;
                                        }

                                        SetAutoFlagViewModels.Clear();
                                    }

                                    // The whole file is read into memory before any line is
                                    // checked.
                                    using var reader = new CSVReader(dialog.FileName, ',', '"', true);
                                    var tokens = reader.Lines().ToList();
                                    List<string> resultError = new List<string>();
                                    // First pass: any line without exactly 3 fields rejects the
                                    // whole file. The loop stops at the first such line, and the
                                    // thrown exception is caught below and shown.
                                    for (int index = 0; index < tokens.Count; index++)
                                    {
                                        if (tokens[index].Length != 3)
                                        {
                                            resultError.Add(ResourcesHelper.GetResource(nameof(Res.Res_TheNumberOfColumnsInTheFileContentDoesNotMeetTheRequirementsThe), WordsType.SpaceAfter) + $"{3}" + ResourcesHelper.GetResource(nameof(Res.Res_ColumnData), WordsType.SpaceBefore | WordsType.Lowercase));
                                            break;
                                        }
                                    }
                                    if (resultError.Count > 0)
                                    {
                                        throw new Exception(string.Format(ResourcesHelper.GetResource(nameof(Res.Res_WrongDataFormatTheDetailsAreAsFollows), WordsType.SpaceAfter | WordsType.Colon) + "\r\n{0}", string.Join("\r\n", resultError)));
                                    }
                                    // Sets the batch flag to empty, which also resets batch
                                    // PostponeDays to 0. There are no rows at this point, so only
                                    // the batch controls change.
                                    AutoFlag = string.Empty; // 清空批量
                                    StringBuilder sbtips = new StringBuilder();
                                    int rowIndex = 0;
                                    List<AgreeMarginAutoForWardParamViewModelEx> list = new List<AgreeMarginAutoForWardParamViewModelEx>();
                                    // Second pass: collects one message per problem with its
                                    // 1-based row number. Rows are built even when invalid, but
                                    // they are added only if no message was collected for any
                                    // line.
                                    foreach (var item in tokens)
                                    {
                                        AgreeMarginAutoForWardParamViewModelEx exmod = new AgreeMarginAutoForWardParamViewModelEx();
                                        // The handler is attached before AutoFlag so that an
                                        // imported flag first sets the default days. The file's
                                        // own day value then replaces that default.
                                        exmod.AutoFlagChangedEvent += Exmod_AutoFlagChangedEvent;
                                        rowIndex++;                                               
                                        if (!string.IsNullOrWhiteSpace(item[0]))
                                        {
                                            exmod.CompactNo = item[0].Trim();
                                        }
                                        else
                                        {
                                            sbtips.Append($"第{rowIndex}行数据");
                                            sbtips.Append("合约编号不能为空");
                                            sbtips.Append("\r\n");
                                        }

                                        // The flag must match "0", "1" or "2" exactly as read,
                                        // before trimming, so a value such as " 1" is reported
                                        // here.
                                        if (item[1] != "0" && item[1] != "2" && item[1] != "1")
                                        {
                                            if (string.IsNullOrWhiteSpace(item[0]))
                                            {
                                                sbtips.Append($"第{rowIndex}行数据");
                                                sbtips.Append("自动展期标志不能为空");
                                                sbtips.Append("\r\n");
                                            }
                                            else
                                            {
                                                sbtips.Append($"第{rowIndex}行数据");
                                                sbtips.Append("自动展期标志输入的值不正确");
                                                sbtips.Append("\r\n");
                                            }
                                        }
                                        else
                                        {
                                            exmod.AutoFlag = item[1].Trim();
                                        }

                                        // Days are checked only for flags "1" and "2". They must
                                        // pass IsInt and lie from 2 to 182 inclusive: 30 is
                                        // accepted, while 1 and 183 are reported. For "0" the
                                        // third field is ignored and the handler's 0 stays.
                                        if (item[1] == "2" || item[1] == "1")
                                        {
                                            if(string.IsNullOrWhiteSpace(item[2].Trim()))
                                            {
                                                sbtips.Append($"第{rowIndex}行数据");
                                                sbtips.Append("自动展期天数不能为空");
                                                sbtips.Append("\r\n");
                                            }
                                            else if(!item[2].Trim().IsInt())
                                            {
                                                sbtips.Append($"第{rowIndex}行数据");
                                                sbtips.Append("自动展期天数必须为正整数");
                                                sbtips.Append("\r\n");
                                            }
                                            else if(int.Parse(item[2].Trim()) < 2 || int.Parse(item[2].Trim()) > 182)
                                            {
                                                sbtips.Append($"第{rowIndex}行数据");
                                                sbtips.Append("自动展期天数必须大于等于2天且小于等于182天");
                                                sbtips.Append("\r\n");
                                            }
                                            else
                                            {
                                                exmod.PostponeDays = int.Parse(item[2].Trim());
                                            }
                                        }
                                        list.Add(exmod);
                                    }
                                    // Any collected message shows every problem at once and
                                    // discards the whole file; nothing is partly imported.
                                    if(sbtips.ToString().Length > 0)
                                    {
                                        WPFMessageBox.Show(sbtips.ToString(), ResourcesHelper.GetResource(nameof(Res.Res_Remind)), showTopmost: true);
                                    }
                                    else
                                    {
                                        SetAutoFlagViewModels.AddRange(list);
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                WPFMessageBox.Show(ex.Message, ResourcesHelper.GetResource(nameof(Res.Res_Remind)), showTopmost: true);
                            }
                        }
                    );
                return _ImportFileCommand;
            }
        }

        /// <summary>
        /// Parses a file into rows without ImportFileCommand's checks. It returns null when the
        /// reader gives no list, or when any line maps to null, which it also logs as an error.
        /// </summary>
        public IEnumerable<AgreeMarginAutoForWardParamViewModelEx> ReadCSVFile(string filePath)
        {
            using (var reader = new CSVReader(filePath, ',', '"', true))
            {
                var tokens = reader.Lines().ToList();
                if (tokens != null)
                {
                    List<AgreeMarginAutoForWardParamViewModelEx> list = tokens.Select(tokens => ReadCSVLine(tokens)).ToList();

                    foreach (var item in list)
                    {
                        if (item == null)
                        {
                            WHelper.AppendEventLog(LogLevel.Error, string.Format("Import File {0} Wrong content: wrong number of columns or wrong type of field", Path.GetFileName(filePath)));
                            return null;
                        }
                    }
                    return list;
                }
            }
            return null;
        }

        /// <summary>
        /// Maps one field array to a row. The compact number comes from the first field,
        /// AutoPostponeFlag from the second, and days from the third only when IsDoubleNotNaN
        /// accepts it. Returns null only for a null array.
        /// </summary>
        private AgreeMarginAutoForWardParamViewModelEx ReadCSVLine(string[] tokens)
        {
            if (tokens == null)
            {
                return null;
            }
            AgreeMarginAutoForWardParamViewModelEx exmod = new AgreeMarginAutoForWardParamViewModelEx();
            exmod.CompactNo = tokens[0].Trim();
            exmod.AutoPostponeFlag = tokens[1].Trim();
            if (tokens[2].Trim().IsDoubleNotNaN())
            {
                exmod.PostponeDays = int.Parse(tokens[2].Trim());
            }
            return exmod;
        }

        #endregion
    }
}
