/*
 * Drives a window for splitting one OTC split instruction across a list of contracts, where each
 * row gets a deal count and the counts must add up to the instruction's SplitCount.
 * OTCGetSplitContractList loads the rows on a background task, then swaps them into a locked
 * collection on the UI thread and hooks each row's DealCountChanged. That handler keeps
 * AllocatedQuantity and UnallocatedQuantity current. Counts are filled by hand, from an imported
 * two-column CSV, or in proportion to each row's RtCount by Autoallocate. The send command checks
 * the rows, submits them through one of two adapter calls chosen by SplitType, closes the window
 * and raises AllocateSuccessed on success.
 */
using CATSBizManager_CSharp;
using Newtonsoft.Json;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using WCATSCS.Utils.CSVFile;
using DordeRo.Controls;
using MessageBoxUtils;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using WCATSWPF.Model;
using WCATSWPF.ViewModel.OTC;
using static System.ResourcesHelper;

namespace WCATSWPF.ViewModel.OTC
{
    internal class OTCSplitContractListViewModel : CloseableViewModel
    {
        /// <summary>
        /// Shared by the view, the selection manager and every Clear/InsertRange on the source, so
        /// all of them lock on the same object; it is static, so every instance of this view model
        /// shares one lock.
        /// </summary>
        private static readonly object _SyncSplitContractListLock = new object();

        public SyncNeedListCollecitonView SplitContractListView { get; set; }
        /// <summary>
        /// Backing list of contract rows; the UI reads it only through SplitContractListView, which
        /// was created over this list with the shared lock.
        /// </summary>
        private readonly ObservableCollectionPlus<OTCGetSplitContractListItemViewModel> _SplitContractListSource = [];

        private OTCGetSplitInstrListItemViewModel _Req;

        public ItemsSelectionManager SelectionManager { get;set; }

        /// <summary>
        /// A new width also sets DealCountWidth to the width's Value minus 10, so the default 150
        /// gives the default 140 below.
        /// </summary>
        private DataGridLength _DealCountColumnWidth = 150.0;
        public DataGridLength DealCountColumnWidth
        {
            get
            {
                return _DealCountColumnWidth;
            }
            set
            {
                if (_DealCountColumnWidth != value)
                {
                    _DealCountColumnWidth = value;
                    OnPropertyChanged(nameof(DealCountColumnWidth));

                    DealCountWidth = _DealCountColumnWidth.Value - 10;
                }
            }
        }

        private double _DealCountWidth = 140;
        public double DealCountWidth
        {
            get
            {
                return _DealCountWidth;
            }
            set
            {
                UpdateProperty(ref _DealCountWidth, value, nameof(DealCountWidth));
            }
        }

        public OTCGetSplitInstrListItemViewModel Req
        {
            get
            {
                return _Req;
            }
            set
            {
                if (_Req != value)
                {
                    _Req = value;
                    OnPropertyChanged(nameof(Req));
                }
            }
        }

        private UIPrice _SplitAmount = OTCServiceUtils.DefRnfValue;
        public UIPrice SplitAmount
        {
            get
            {
                return _SplitAmount;
            }
            set
            {
                UpdateProperty(ref _SplitAmount, value, nameof(SplitAmount));
            }
        }

        private double _AllocatedQuantity = 0;
        public double AllocatedQuantity
        {
            get
            {
                return _AllocatedQuantity;
            }
            set
            {
                UpdateProperty(ref _AllocatedQuantity, value, nameof(AllocatedQuantity));
            }
        }
        private double _UnallocatedQuantity = 0;
        public double UnallocatedQuantity
        {
            get
            {
                return _UnallocatedQuantity;
            }
            set
            {
                UpdateProperty(ref _UnallocatedQuantity, value, nameof(UnallocatedQuantity));
            }
        }

        /// <summary>
        /// True only when no row has a positive RtCount, which also holds when the list is empty.
        /// </summary>
        public bool IsAutoAllocateEnable
        {
            get
            {
                return _SplitContractListSource.All(item=> item.RtCount <= 0);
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
                UpdateProperty(ref _IsQuerying, value, nameof(IsQuerying));
            }
        }

        /// <summary>
        /// The view is always created; Req, the starting quantities and SelectionManager are set
        /// only for a non-null item, so a null item leaves them null.
        /// </summary>
        public OTCSplitContractListViewModel(OTCGetSplitInstrListItemViewModel selectItem)
        {
            SplitContractListView = SyncNeedListCollecitonView.SafeCreateView(_SplitContractListSource, _SyncSplitContractListLock);

            if (selectItem != null)
            {
                Req = selectItem;
                UnallocatedQuantity = selectItem.SplitCount;

                AllocatedQuantity = 0;

                // The manager works on the same view and lock as this class; its edit command is
                // run with "0" before the two handlers are attached.
                SelectionManager = new ItemsSelectionManager(SplitContractListView, _SyncSplitContractListLock);
                SelectionManager.EditCommand.Execute("0");
                SelectionManager.IsAllSelectedChanged += IsAllSelectedChanged;
                SelectionManager.SelectionChanged += SelectionManager_SelectionChanged;
            }
        }

        /// <summary>
        /// Recounts the selected rows on every selection change, so SelectCount shows the manager's
        /// current selection.
        /// </summary>
        private void SelectionManager_SelectionChanged()
        {
            SelectCount = SelectionManager.GetSelectedItems<OTCGetSplitContractListItemViewModel>().Count();
        }
        /// <summary>
        /// Runs only when select-all turns off: it zeroes the manager's count and clears IsSelected
        /// on every row still selected; an empty or null selection returns early.
        /// </summary>
        private void IsAllSelectedChanged(object sender, EventArgs e)
        {
            if (SelectionManager.IsAllSelected == false)
            {
                SelectionManager.SelectedCount = 0;

                var items = SelectionManager.GetSelectedItems<OTCGetSplitContractListItemViewModel>();
                if (items == null || items.Count == 0)
                {
                    return;
                }

                foreach (var item in items)
                {
                    item.IsSelected = false;
                }
            }
        }

        private int _SelectCount;
        public int SelectCount
        {
            get
            {
                return _SelectCount;
            }
            set
            {
                UpdateProperty(ref _SelectCount, value, nameof(SelectCount));
            }
        }

        private bool _IsSending = false;
        public bool IsSending
        {
            get
            {
                return _IsSending;
            }
            set
            {
                UpdateProperty(ref _IsSending, value, nameof(IsSending));
            }
        }

        private ICommand _ImportCSVCommand;
        public ICommand ImportCSVCommand
        {
            get
            {
                if (_ImportCSVCommand == null)
                {
                    // Import stays disabled while a send is in progress.
                    _ImportCSVCommand = new RelayCommand(o =>
                    {
                        LoadFile();
                    }, o => { return !IsSending; });
                }
                return _ImportCSVCommand;
            }
        }


        /// <summary>
        /// 导入
        /// </summary>
        private void LoadFile()
        {
            // Imports deal counts from a CSV with two columns per row, contract id and count; any
            // exception, including the format error thrown below, is caught at the end and shown
            // in a message box.
            try
            {
                var dialog = new System.Windows.Forms.OpenFileDialog
                {
                    DefaultExt = "*.csv",
                    AddExtension = true,
                    Filter = "csv files|*.csv",
                    CheckPathExists = true,
                    Title = GetResource("Res_Import"),
                };

                if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    string filename = dialog.FileName;
                    if (filename != null)
                    {
                        // Asks once, and only if some row already has a positive count; declining
                        // leaves the existing counts unchanged.
                        foreach (var item in _SplitContractListSource)
                        {
                            if (item.DealCount > 0)
                            {
                                if (WPFMessageBox.Show(GetResource("Res_ExistingDataWillBeClearedDuringImportDoYouWantToContinue"), 
                                    GetResource("Res_Remind"), MessageBoxButton.YesNo) != MessageBoxResult.Yes)
                                {
                                    return;
                                }

                                break;
                            }
                        }

                        // All counts are zeroed before the file is read, so a file that then fails
                        // the column check still leaves every row at 0.
                        _SplitContractListSource.ToList().ForEach(x =>
                        {
                            x.DealCount = 0;
                        });

                        // The reader is built with ',' as delimiter, '"' as quote character and a
                        // true flag; all lines are read into memory first so they can be checked
                        // before any count is applied.
                        using (CSVReader reader = new CSVReader(filename, ',', '"', true))
                        {
                            List<string[]> lines = reader.Lines().ToList();

                            List<string> ErrorInfo = new List<string>();
                            // The loop stops at the first row without exactly two columns, so the
                            // message reports one bad row at most and the whole import is refused.
                            for (int i = 0; i < lines.Count; i++)
                            {
                                if (lines[i].Length != 2)
                                {
                                    ErrorInfo.Add($"{GetResource("Res_TheNumberOfColumnsInTheFileContentDoesNotMeetTheRequirementsThe", WordsType.ContainErrorPrefix)}" +
                                          $"{2}" + $"{GetResource("Res_ColumnData", WordsType.EndWithErrorSuffix)}");
                                    break;
                                }
                            }

                            // Any column error aborts here by throwing, so nothing from the file
                            // is applied.
                            if (ErrorInfo.Count > 0)
                            {
                                throw new Exception(string.Format(GetResource("Res_WrongDataFormatTheDetailsAreAsFollows", WordsType.ContainErrorPrefix | WordsType.EndWithColon) + "\r\n{0}", string.Join("\r\n", ErrorInfo)));
                            }

                            StringBuilder stringBuilder = new StringBuilder();
                            var lineCount = 0;
                            // lineCount numbers the lines the reader returned, starting at 1, and
                            // is used in each error message; errors are collected, not thrown, so
                            // one bad row does not stop the others.
                            foreach (var tokens in lines)
                            {
                                OTCGetSplitContractListItemViewModel item = new OTCGetSplitContractListItemViewModel();

                                lineCount++;

                                // 判断 契约ID  是否匹配或者为空
                                var queryItem = _SplitContractListSource.FirstOrDefault(x => x.ContractId == tokens[0]);
                                // The id must be non-blank and match an existing row; matching
                                // uses the raw token while the stored id is trimmed. An unmatched
                                // id is reported, but its count is still checked below.
                                if (!string.IsNullOrWhiteSpace(tokens[0]) && queryItem != null)
                                {
                                    item.ContractId = tokens[0].Trim();
                                }
                                else
                                {
                                    stringBuilder.Append(string.Format(GetResource("Res_RowIndexDataOTC"), lineCount));
                                    stringBuilder.Append($"{GetResource("Res_Error")}：");
                                    stringBuilder.Append($"{GetResource("Res_ContractCannotBeMatchedOrContractIdIsEmpty")}" +
                                        $", {GetResource("Res_ContractID")}：{tokens[0]}");
                                    stringBuilder.Append("\r\n");
                                }

                                // 分单数量 是否 匹配笔数
                                if (string.IsNullOrWhiteSpace(tokens[1].Trim()) ||
                                    tokens[1].Trim().IsLong() == false || long.Parse(tokens[1].Trim()) < 0)
                                {
                                    stringBuilder.Append(string.Format(GetResource("Res_RowIndexDataOTC"), lineCount));
                                    stringBuilder.Append($"{GetResource("Res_Error")}：");
                                    stringBuilder.Append($"{GetResource("Res_TheQuantityOfSplitOrderIsAnIntegerLessThanZeroOrEmpty")}");

                                    stringBuilder.Append("\r\n");
                                    continue;
                                }
                                else
                                {
                                    item.DealCount = long.Parse(tokens[1].Trim());
                                }

                                // 更新分单数量

                                if (string.IsNullOrWhiteSpace(item.ContractId))
                                {
                                    // Rows whose id failed to match end here, after their count
                                    // was validated.
                                    continue;
                                }

                                // A count of 0 is valid but needs no write, because every row was
                                // already reset to 0.
                                if (item.DealCount <= 0)
                                {
                                    continue;
                                }

                                // 赋值导入数据

                                foreach (var item1 in _SplitContractListSource)
                                {
                                    // Only the first row with that id receives the count; a later
                                    // line with the same id overwrites an earlier one.
                                    if (item1.ContractId == item.ContractId)
                                    {
                                        item1.DealCount = item.DealCount;
                                        break;
                                    }
                                }                               

                            }

                            // Row errors are shown together after the valid rows have been
                            // applied.
                            if (stringBuilder.ToString().Length > 0)
                            {
                                WPFMessageBox.Show(stringBuilder.ToString(), GetResource("Res_Remind"), true);
                            }

                        }


                    }
                }
            }
            catch (Exception ex)
            {
                WPFMessageBox.Show(ex.Message, GetResource("Res_Remind"), true);
            }
        }

        /// <summary>
        /// 下载
        /// </summary>
        private ICommand _DownLoadCommand;
        public ICommand DownLoadCommand
        {
            get
            {
                if (_DownLoadCommand == null)
                {
                    // Saves a CSV template and can open it with the shell's default program; this
                    // command has no can-execute check.
                    _DownLoadCommand = new RelayCommand(o =>
                    {
                        try
                        {
                            var dialog = new System.Windows.Forms.SaveFileDialog
                            {
                                DefaultExt = "*.csv", AddExtension = true, Filter = "csv files|*.csv", OverwritePrompt = true,
                                CheckPathExists = true, Title = GetResource("Res_Export"),
                                FileName = GetResource("Res_SplitOrderTemplate")
                            };
                            // Process save file dialog box results
                            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                            {
                                // Save document
                                string filename = dialog.FileName;
                                if (filename != null)
                                {
                                    WriteToCSVFile(filename);

                                    if (WPFMessageBox.Show(GetResource("Res_FileExportedSuccessfullyDoYouWantToOpenIt"), GetResource("Res_Inquiry_XunWen"), MessageBoxButton.YesNo, isConfirm:false) == MessageBoxResult.Yes)
                                    {
                                        // 打开
                                        Process Proc = new Process { StartInfo = { FileName = dialog.FileName, UseShellExecute = true } };
                                        // UseShellExecute lets the shell choose the program
                                        // registered for .csv files.
                                        Proc.Start();
                                    }
                                }

                            }


                        }
                        catch (Exception ex)
                        {
                            WPFMessageBox.Show(ex.Message, GetResource("Res_Remind"), true);

                        }
                    });
                }
                return _DownLoadCommand;
            }
        }

        /// <summary>
        /// Writes a template with a header of two localized column names and one sample row;
        /// nothing is written if the directory cannot be ensured.
        /// </summary>
        public static void WriteToCSVFile(string filePath)
        {
            if (WHelper.EnsureDirectory(filePath) == false)
            {
                return;
            }

            // The file is overwritten, not appended to, and encoded as GB2312; rows end with "\n".
            using (StreamWriter writer = new StreamWriter(filePath, false, System.Text.Encoding.GetEncoding("gb2312")))
            {
                StringBuilder stringBuilder = new StringBuilder();
                
                stringBuilder.Append($"{GetResource("Res_ContractID")},");
                stringBuilder.Append($"{GetResource("Res_ExecutedQuantity")}\n");

                stringBuilder.Append($"EQSWAP6688DEF20200730,");
                stringBuilder.Append($"1000\n");

                string str;
                // The text is written only when TryFlushBuff returns true and yields the output
                // string.
                if (ExportData.TryFlushBuff(stringBuilder, out str, true))
                {
                    writer.Write(str);
                }
            }
        }

        private ICommand _AutoAllocateCommand;
        public ICommand AutoAllocateCommand
        {
            get
            {
                if (_AutoAllocateCommand == null)
                {
                    // Auto allocation is disabled while a send is in progress.
                    _AutoAllocateCommand = new RelayCommand(o =>
                    {
                        Autoallocate();
                    }, o =>
                    {
                        return !IsSending;
                    }
                    );
                }
                return _AutoAllocateCommand;
            }
        }
        private ICommand _SendCommand;
        public ICommand SendCommand
        {
            get
            {
                if (_SendCommand == null)
                {
                    // Checks run in this order and the first failure stops the send: permission
                    // flags, per-contract maximum, matching total, then user confirmation.
                    _SendCommand = new RelayCommand(o =>
                    {
                        if (CheckPermission() == false)
                        {
                            return;
                        }

                        // Only rows with TradeType "20" or "40" are held to MaxTradeCount; other
                        // trade types have no per-row upper limit here.
                        if (_SplitContractListSource.FirstOrDefault(item =>
                           {
                               return (item.TradeType == "20" || item.TradeType == "40")
                                   && item.DealCount > item.MaxTradeCount;
                           }) != null)
                        {
                            WPFMessageBox.Show(GetResource("Res_OTCCheckAllocateQuantityTips2"), GetResource("Res_Remind"), true);
                            return;
                        }

                        // The allocated total must equal the instruction's SplitCount exactly; for
                        // example 100 to split with 98 allocated is refused.
                        if (AllocatedQuantity != Req.SplitCount)
                        {
                            WPFMessageBox.Show(GetResource("Res_OTCCheckAllocateQuantityTips"), GetResource("Res_Remind"), true);
                            return;
                        }

                        if (WPFMessageBox.YesNo(GetResource("Res_ConfirmWhetherToSubmit")) == false)
                        {
                            return;
                        }

                        OTCPutSplitAllocate();

                    }, o =>
                    {
                        return !IsSending;
                    }
                    );
                }
                return _SendCommand;
            }
        }

        /// <summary>
        /// Checks only rows with a positive count; flag "-1" is checked across all rows before
        /// "-2", and only the first failure is shown.
        /// </summary>
        private bool CheckPermission()
        {
            if (_SplitContractListSource.FirstOrDefault(item => item.DealCount > 0 && item.CheckFlag == "-1") != null)
            {
                WPFMessageBox.Show(GetResource("Res_OTCSplitCheckWhiteListTips"), GetResource("Res_Remind"), true);
                return false;
            }

            if (_SplitContractListSource.FirstOrDefault(item => item.DealCount > 0 && item.CheckFlag == "-2") != null)
            {
                WPFMessageBox.Show(GetResource("Res_OTCSplitCheckTradeAuthorityTips"), GetResource("Res_Remind"), true);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Raised after a successful submission, after the window has been closed and the success
        /// message shown.
        /// </summary>
        public System.EventHandler AllocateSuccessed;

        /// <summary>
        /// Async void, so the command does not wait for it; IsSending blocks the commands until a
        /// result comes back. If the split id does not parse as a non-NaN double, it returns before
        /// any call.
        /// </summary>
        private async void OTCPutSplitAllocate()
        {
            IsSending = true;

            // 参数处理
            string splitId = Req.SplitId.ToString();
            if (splitId.IsDoubleNotNaN() == false)
            {
                return;
            }

            // Every row is sent, including rows with count 0, as two comma-joined lists aligned by
            // position; rows A:5 and B:0 give "A,B" and "5,0".
            List<string> contractIds = _SplitContractListSource.Select(x => x.ContractId).ToList();
            string contractIdList = string.Join(",", contractIds);

            List<string> dealCounts = _SplitContractListSource.Select(x => x.DealCount.ToString()).ToList();
            string dealCountList = string.Join(",", dealCounts);


            // SplitType "1" asks for a pre-allocation list; "2" makes a new batch number and calls
            // the deal variant; any other value makes no call and reports code 99.
            if (Req.SplitType == "1")
            {
                var ret = await CATSAwaitAdapter.OTCPutSplitAllocatePre(Req.AcctType, Req.Acct, Req.ContractId, splitId,
                    contractIdList, dealCountList);


                // The sending flag is cleared and the window closed before the result is shown, so
                // success and failure both end with a closed window.
                IsSending = false;
                this.CloseCommand.Execute(null);

                if (ret != null && ret.nRetCode == 0)
                {

                    WPFMessageBox.Show(GetResource("Res_GeneratedPreAllocationListForSplitOrderSuccessfully"), GetResource("Res_Remind"), true);

                    AllocateSuccessed?.Invoke(this, new EventArgs());
                }
                else
                {
                    WPFMessageBox.Show(string.Format(GetResource("Res_FailedToGeneratePreAllocationListForSplitOrder"), ret?.nRetCode, ret?.sErrorMsg), GetResource("Res_Remind"), true);

                    WHelper.AppendEventLog(LogLevel.Debug,
                        $"Biz OTCPutSplitAllocatePre failed:{ret?.nRetCode}_{ret?.sErrorMsg}");

                }

            }
            else if (Req.SplitType == "2")
            {
                // 内匹  生成批次号
                string batchNo = OTCServiceUtils.GuidTo16String();

                // Same flow as the "1" branch, with the extra batch number sent ahead of the split
                // id.
                var ret = await CATSAwaitAdapter.OTCPutSplitAllocateDeal(Req.AcctType, Req.Acct, Req.ContractId,
                    batchNo, splitId,
                    contractIdList, dealCountList);


                IsSending = false;
                this.CloseCommand.Execute(null);

                if (ret != null && ret.nRetCode == 0)
                {

                    WPFMessageBox.Show(GetResource("Res_GeneratedPreAllocationListForSplitOrderSuccessfully"), GetResource("Res_Remind"), true);


                    AllocateSuccessed?.Invoke(this, new EventArgs());

                }
                else
                {
                    WPFMessageBox.Show(string.Format(GetResource("Res_FailedToGeneratePreAllocationListForSplitOrder"), ret?.nRetCode, ret?.sErrorMsg), GetResource("Res_Remind"), true);

                    WHelper.AppendEventLog(LogLevel.Debug,
                        $"Biz OTCPutSplitAllocateDeal failed:{ret?.nRetCode}_{ret?.sErrorMsg}");
                }
            }
            else
            {
                // With an unknown SplitType nothing is sent, and the window closes with a fixed
                // failure message and a log entry.
                this.CloseCommand.Execute(null);

                WPFMessageBox.Show(string.Format(GetResource("Res_FailedToGeneratePreAllocationListForSplitOrder"), 
                    99, "illegal SplitType"), GetResource("Res_Remind"), true);

                WHelper.AppendEventLog(LogLevel.Debug,
                    "Biz OTCPutSplitAllocate failed: illegal SplitType");
            }                       
        }

 
        /// <summary>
        /// Loads the rows for Req; the awaited task completes only after the continuation has
        /// updated the list on the UI thread, then IsQuerying is reset.
        /// </summary>
        public async Task OTCGetSplitContractList()
        {
            IsQuerying = true;

            CRetVal<List<OTCGetSplitContractListItem>> ret = new CRetVal<List<OTCGetSplitContractListItem>>();
            List<OTCGetSplitContractListItemViewModel> SplitContractList = new List<OTCGetSplitContractListItemViewModel>();
            // The server call and row copying run on a worker thread; results go into the captured
            // ret and local list, which the continuation reads.
            await Task.Run(async () =>
            {
                // 参数处理
                string splitId = Req.SplitId.ToString();
                if (splitId.IsDoubleNotNaN() == false)
                {
                    return;
                }

                ret = await CATSAwaitAdapter.OTCGetSplitContractList(Req.AcctType, Req.Acct, Req.ContractId, splitId);

                if (ret?.nRetCode == 0)
                {
                    if (ret?.retVal != null)
                    {
                        foreach (var item in ret.retVal)
                        {
                            if (item != null)
                            {
                                var info = new OTCGetSplitContractListItemViewModel();
                                OTCServiceUtils.CopyOTCGetSplitContractList(info, item);

                                // Set for each row, so after the loop SplitAmount holds the value
                                // of the last non-null row.
                                SplitAmount = info.SplitAmount;

                                SplitContractList.Add(info);
                            }
                        }
                    }
                }

            }).ContinueWith(x =>
            {
                // Invoke blocks the continuation until the UI thread has updated the collection,
                // so the list is filled before the await below moves on.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    if (ret?.nRetCode == 0 && ret?.retVal != null)
                    {
                        // The list is replaced as a whole under the shared lock, and each new row
                        // gets the DealCountChanged handler so the totals follow later edits.
                        lock (_SyncSplitContractListLock)
                        {
                            _SplitContractListSource.Clear();
                            _SplitContractListSource.InsertRange(SplitContractList);

                            _SplitContractListSource.ToList().ForEach(p =>
                            {
                                p.DealCountChanged += DealCountChanged;
                            });
                        }
                    }
                    else
                    {
                        lock (_SyncSplitContractListLock)
                        {
                            _SplitContractListSource.Clear();
                        }

                        WHelper.AppendEventLog(LogLevel.Debug,
                            $"Biz OTCGetSplitContractList failed:{ret?.nRetCode}_{ret?.sErrorMsg}");

                    }
                });
            });

            // Resetting IsQuerying and calling InvalidateRequerySuggested makes WPF re-evaluate
            // the commands' can-execute state.
            await Application.Current.Dispatcher.BeginInvoke(() =>
            {
                IsQuerying = false;
                CommandManager.InvalidateRequerySuggested();
            });
        }

        /// <summary>
        /// Recomputes both totals from all rows; with SplitCount 100 and counts 30 and 50,
        /// allocated becomes 80 and unallocated 20.
        /// </summary>
        private void DealCountChanged(object sender, EventArgs e)
        {
            AllocatedQuantity = _SplitContractListSource.Sum(item =>item.DealCount);
            UnallocatedQuantity = Req.SplitCount - AllocatedQuantity;
        }

        /// <summary>
        /// 根据持仓分配份数
        /// </summary>
        private void Autoallocate()
        {
            // 持仓总数
            var totalPos = _SplitContractListSource.Sum(elem => elem.RtCount);
            //分单数
            var splitCount = Req.SplitCount;
            
            //防止被0除而无法计算出份额
            if (totalPos == 0)
            {
                // Distributes SplitCount in proportion to each row's RtCount; it stops early when
                // the holdings add up to 0, since it would otherwise divide by zero.
                return;
            }
            // Works on copies that hold only RtCount and ContractId, so the visible rows change
            // only in the final write-back loop.
            List<OTCGetSplitContractListItemViewModel> seqData = _SplitContractListSource.Select(elem =>
   new OTCGetSplitContractListItemViewModel()
   {
       RtCount = elem.RtCount,
       ContractId = elem.ContractId
   }).ToList();

            // Rows with positive holdings get the floor of their share and keep the fraction;
            // other rows get fraction 0 and sort last.
            seqData.ForEach(elem =>
            {
                if (elem.RtCount > 0)
                {
                    // 1 - 1. 向下取整，然后得到小数部分 这一部分可用来调整
                    elem.DealCount = Math.Floor(((splitCount * elem.RtCount) / totalPos));

                    // With SplitCount 10 and holdings 3, 3 and 1 (total 7), the shares 4.29, 4.29
                    // and 1.43 floor to 4, 4 and 1 with fractions 0.29, 0.29 and 0.43; roundSum is
                    // 9 and diff is 1.
                    elem.DealPoint = splitCount * elem.RtCount / totalPos - elem.DealCount;
                }
                else
                {
                    elem.DealPoint = 0;
                }
            });
            // 2. 获得向下取整后的份数之和
            var roundSum = seqData.Sum(elem => elem.DealCount);
            // 3. 计算出分单数与份数之和的差值（0、1、2等整数值）
            var diff = splitCount - roundSum;
            // 4. 根据小数部分的大小排序，并加上原先的索引值
            seqData = seqData.OrderByDescending(item => item.DealPoint).ThenBy(item => seqData.IndexOf(item)).ToList();

            // The first diff rows by largest fraction each get one more unit, with ties kept in
            // list order; in the example the third row rises to 2, giving 4, 4, 2 and a total of
            // 10.
            for (var i = 0; i < seqData.Count; i++)
            {
                if (i < diff)
                {
                    seqData[i].DealCount++;
                }
                seqData[i].DealPoint = 0;
            }

            // Each visible row takes the count of the first copy with the same ContractId.
            foreach (var item in _SplitContractListSource)
            {
                var queryCollect = seqData.FirstOrDefault(u => u.ContractId == item.ContractId);
                if (queryCollect != null)
                {
                    item.DealCount = queryCollect.DealCount;
                }
            }                            
        }
    }
}
