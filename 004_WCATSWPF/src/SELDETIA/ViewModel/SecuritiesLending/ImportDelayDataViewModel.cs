/*
 * Runs a batch extension of lending contracts from a CSV file. Importing reads each row, checks
 * its fields and account locally, then queries the contract (RequestNC0009Data) and a fee rate for
 * rows that pass. Every row ends up in DelayDataVmCollection; failed rows carry an ErrorMsg and
 * are also added to ErrowModels. The batch command takes the selected rows that have no error and
 * submits each through RequestNC0004Data at the same time, writing a result into each row's
 * ReturnMsg and then showing one summary. Export writes the list back in the import column layout.
 * OnLoad must run before results can scroll the grid and before the error view exists.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Input;
using CATSBizManager_CSharp;
using WCATSCS.Utils.CSVFile;
using WCATSWPF;
using WCATSWPF.ViewModel;
using WCATSWPF.ViewModel.SecuritiesLending;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Common.Commands;
using WCATSWPF.Const;
using WCATSWPF.DataModel;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Trade;
using DataGrid = System.Windows.Controls.DataGrid;
using Application = System.Windows.Application;

namespace SELDETIA.ViewModel.SecuritiesLending
{
    /// <summary>
    /// 融资券源批量展期功能
    /// </summary>
    public class ImportDelayDataViewModel : CloseableViewModel
    {
        /// <summary>
        /// Supplies the account list that import checks each row against: the account must exist,
        /// be logged in and have the same account type. When this is null or its list is empty,
        /// those checks are skipped entirely.
        /// </summary>
        private AccountComprehensiveInfoViewModel _ExistenceAccountComprehensiveInfo;
        public AccountComprehensiveInfoViewModel ExistenceAccountComprehensiveInfo
        {
            get { return _ExistenceAccountComprehensiveInfo; }
            set
            {
                if (_ExistenceAccountComprehensiveInfo != value)
                {
                    _ExistenceAccountComprehensiveInfo = value;
                    OnPropertyChanged("ExistenceAccountComprehensiveInfo");
                }
            }
        }

        /// <summary>
        /// Set once by the constructor. It decides whether the contract query sends "1" or an empty
        /// string in its last flag argument, and which wording the not-found error uses.
        /// </summary>
        private bool _IsTargetSourceContract { set; get; }

        private string title;

        /// <summary>
        /// Looked up by name under the root grid in OnLoad. Submission tasks use it only to scroll
        /// each finished row into view, through a null-conditional call, so a missing grid just
        /// means no scrolling.
        /// </summary>
        private DataGrid _datagrid;

        private System.Windows.Controls.Grid _root;

        /// <summary>
        /// Holds every imported row, both valid and failed. The constructor builds
        /// AgreeMarginWillApplyView from the initial instance, and this setter does not rebuild
        /// that view when a new collection is assigned.
        /// </summary>
        public ObservableCollection<ImportForwordDataViewModel> DelayDataVmCollection
        {
            get { return _DelayDataVmCollection; }
            set
            {
                if (_DelayDataVmCollection != value)
                {
                    _DelayDataVmCollection = value;
                    OnPropertyChanged("DelayDataVmCollection");
                }
            }
        }

        private ObservableCollection<ImportForwordDataViewModel> _DelayDataVmCollection = new ObservableCollection<ImportForwordDataViewModel>();

        public string Title
        {
            get { return title; }
            set
            {
                if (title != value)
                {
                    title = value; OnPropertyChanged("Title");
                }
            }
        }

        private SyncNeedListCollecitonView _DelayDataVmCollectionView;
        public SyncNeedListCollecitonView DelayDataVmCollectionView
        {
            get { return _DelayDataVmCollectionView; }
            set
            {
                if (_DelayDataVmCollectionView != value)
                {
                    _DelayDataVmCollectionView = value;
                    OnPropertyChanged("DelayDataVmCollectionView");
                }
            }
        }
        /// <summary>
        /// Tracks the selection over LoanSharesCollectionView. The will-apply manager below tracks
        /// the imported rows, and Remove, the batch submit and ValidCount all read its selection.
        /// </summary>
        public ItemsSelectionManager SelectionManager { get; set; }

        public ItemsSelectionManager SelectionManagerWillApply { get; set; }

        private SyncNeedListCollecitonView agreeMarginWillApplyView;
        public SyncNeedListCollecitonView AgreeMarginWillApplyView
        {
            get
            {
                return agreeMarginWillApplyView;
            }
            set
            {
                if (agreeMarginWillApplyView != value)
                {
                    agreeMarginWillApplyView = value;
                    OnPropertyChanged("AgreeMarginWillApplyView");
                }
            }
        }


        /// <summary>
        /// Each view gets its own new sync object. The selection managers are built from the views,
        /// so the views must be created first.
        /// </summary>
        public ImportDelayDataViewModel(AccountComprehensiveInfoViewModel AccountComprehensiveInfo, bool isTargetSourceContract = false)
        {
            _IsTargetSourceContract = isTargetSourceContract;
            this.ExistenceAccountComprehensiveInfo = AccountComprehensiveInfo;
            this.LoanSharesCollectionView = SyncNeedListCollecitonView.SafeCreateView(LoanSharesCollection, new object() { });
            this.SelectionManager = new ItemsSelectionManager(LoanSharesCollectionView, LoanSharesCollectionView.SyncObject);

            this.AgreeMarginWillApplyView = SyncNeedListCollecitonView.SafeCreateView(_DelayDataVmCollection, new object() { });
            this.SelectionManagerWillApply = new ItemsSelectionManager(AgreeMarginWillApplyView, AgreeMarginWillApplyView.SyncObject);

            //Init data, default zero, for example: in the begining, the current user didn't select the data;
            Application.Current.Dispatcher.BeginInvoke(new Action(() => {
                // Queued with BeginInvoke instead of run inline, so both managers receive their
                // initial "0" edit later on the UI thread.
                SelectionManager.EditCommand.Execute("0");
                SelectionManagerWillApply.EditCommand.Execute("0");
            }));

            // ValidCount is only recalculated here, when the selection changes. Importing rows
            // does not update it by itself.
            SelectionManagerWillApply.SelectionChanged += SelectionManagerWillApply_SelectionChanged;
        }

        protected override void OnLoad(object param)
        {
            // The load parameter is expected to be the view's root Grid. If it is anything else,
            // _root is null and the grid lookup finds nothing.
            _root = param as System.Windows.Controls.Grid;
            _datagrid = WPFHelper.FindElement<FrameworkElement>(this._root, "_datagrid") as DataGrid;
            base.OnLoad(param);
            // The error view is only created at load time, over errormodels, with the static
            // ExportDataLock as its sync object. Before OnLoad, CollctionErrowView is null.
            CollctionErrowView = SyncNeedListCollecitonView.SafeCreateView(errormodels, ExportDataLock);
        }


        /// <summary>
        /// Its lock is taken in RequestNC0009Data while the successful response's record list is
        /// read.
        /// </summary>
        private CollectionSynchronization ColSync { get; set; } = new CollectionSynchronization();

        private SyncNeedListCollecitonView _LoanSharesCollectionView;

        public SyncNeedListCollecitonView LoanSharesCollectionView
        {
            get { return _LoanSharesCollectionView; }
            set
            {
                if (_LoanSharesCollectionView != value)
                {
                    _LoanSharesCollectionView = value;
                    OnPropertyChanged("LoanSharesCollectionView");
                }
            }
        }

        public ObservableCollection<ImportForwordDataViewModel> LoanSharesCollection
        {
            get { return _LoanSharesCollection; }
            set
            {
                if (_LoanSharesCollection != value)
                {
                    _LoanSharesCollection = value;
                    OnPropertyChanged("LoanSharesCollection");
                }
            }
        }

        private ObservableCollection<ImportForwordDataViewModel> _LoanSharesCollection = new ObservableCollection<ImportForwordDataViewModel>();

        /// <summary>
        /// Null until OnLoad assigns it.
        /// </summary>
        public SyncNeedListCollecitonView CollctionErrowView
        {
            get
            {
                return collectionerrorView;
            }
            set
            {
                if (collectionerrorView != value)
                {
                    collectionerrorView = value;
                    OnPropertyChanged("CollctionErrowView");
                }
            }
        }

        private SyncNeedListCollecitonView collectionerrorView;

        /// <summary>
        /// Rows that failed any import check. The same objects are also in DelayDataVmCollection,
        /// and ErrorCount is set from this collection's Count by hand after each Add or Remove.
        /// </summary>
        public ObservableCollection<ImportForwordDataViewModel> ErrowModels
        {
            get
            {
                return errormodels;
            }
            set
            {
                if (errormodels != value)
                {
                    errormodels = value;
                    OnPropertyChanged("ErrowModels");
                }
            }
        }

        public int ErrorCount
        {
            get
            {
                return errorcount;
            }
            set
            {
                if (errorcount != value)
                {
                    errorcount = value;
                    OnPropertyChanged("ErrorCount");
                }
            }
        }
        private int errorcount;
        /// <summary>
        /// Number of currently selected rows whose ErrorMsg is blank, meaning the rows the batch
        /// command would submit.
        /// </summary>
        public int ValidCount
        {
            get
            {
                return validcount;
            }
            set
            {
                if (validcount != value)
                {
                    validcount = value;
                    OnPropertyChanged("ValidCount");
                }
            }
        }
        private int validcount;
        private ObservableCollection<ImportForwordDataViewModel> errormodels = new ObservableCollection<ImportForwordDataViewModel>();

        private void SelectionManagerWillApply_SelectionChanged()
        {
            // Uses the same blank-ErrorMsg filter as BatchApplyAgreeCommand. For example, five
            // selected rows of which two have error text gives ValidCount 3.
            ValidCount = SelectionManagerWillApply.GetSelectedItems<ImportForwordDataViewModel>().Where(a => string.IsNullOrWhiteSpace(a.ErrorMsg)).Count();
        }

        /// <summary>
        /// 写入导出数据
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="finishs"></param>
        public static void WriteToCSVFile(string filePath, IEnumerable<ImportForwordDataViewModel> finishs)
        {
            // When EnsureDirectory returns false, nothing is written and the method returns
            // quietly.
            if (filePath.EnsureDirectory())
            {
                // The false argument overwrites any existing file instead of appending. Text is
                // written as UTF-8.
                using (StreamWriter writer = new StreamWriter(filePath, false, Encoding.UTF8))
                {
                    // Chunks arrive lazily from GetCsvData, so the whole file is never built as
                    // one string unless the buffer only flushes at the end.
                    foreach (var st in GetCsvData(finishs))
                    {
                        writer.Write(st);
                    }
                }
            }
        }

        /// <summary>
        /// Builds a header line and then one line per row in a single StringBuilder. It yields a
        /// chunk whenever ExportData.TryFlushBuff, called with false, decides to flush, and calls
        /// it once more with true after the loop to release the rest. The seven header columns
        /// match the token order ReadCSVLine reads (indexes 0 to 6), so an exported file can be
        /// imported again.
        /// </summary>
        private static IEnumerable<string> GetCsvData(IEnumerable<ImportForwordDataViewModel> finishs)
        {
            ///写入表头
            StringBuilder sb = new StringBuilder();
            sb.Append("账户类型[账户类型[C:信用集中交易，SHHTSC:HTS快速(上海信用)，SZHTSC:HTS快速(深圳信用)，SZA5C:深圳A5C，SHA5C:上海A5C，可在我的账户里查看],");
            sb.Append("账户,");
            sb.Append("合约编号,");
            sb.Append("证券代码,");
            sb.Append("展期数量,");
            sb.Append("展期至[可为空或者8位日期数值(yyyyMMdd)，为空表示按原期限展期],");
            sb.Append("展期天数[可为空或2-182的数值，展期至和该列不可同时送值]\n");
            string valueautoflush;
            // Count() enumerates the sequence once before the loop enumerates it again. A null or
            // empty input produces a file with only the header.
            if (finishs != null && finishs.Count() > 0)
            {
                foreach (var element in finishs)
                {
                    // A tab follows account type, account and contract number. On re-import
                    // ReadCSVLine trims tokens 0 to 2, which strips that tab again.
                    sb.Append(element.AcctType).Append("\t").Append(",");
                    sb.Append(element.FundAccount).Append("\t").Append(",");
                    sb.Append(element.CompactNo).Append("\t").Append(",");
                    sb.Append(element.StockCode).Append(",");
                    sb.Append(element.ExQty).Append(",");
                    sb.Append(element.DelayTo).Append(",");
                    // Each data row ends with an extra comma before the newline, giving eight
                    // fields against the header's seven. Import reads only the first seven.
                    sb.Append(element.PostponeDays).Append(",").Append("\n");
                    if (ExportData.TryFlushBuff(sb, out valueautoflush, false))
                    {
                        yield return valueautoflush;
                    }
                }
            }
            string value;
            // The final call passes true, so whatever the loop left in the buffer, including a
            // header-only buffer, is released.
            if (ExportData.TryFlushBuff(sb, out value, true))
            {
                yield return value;
            }
        }

        #region 展期请求多个合约编号服务
        /// <summary>
        /// Looks up one contract by account type, account and contract number. It returns (0,
        /// success text, records) on success, or (server code, server message, null) on failure,
        /// with -1 as the code when no response came back at all. The remaining arguments are sent
        /// as empty strings.
        /// </summary>
        private async Task<Tuple<int, string, List<AgreeMarginCompactViewModel>>> RequestNC0009Data(ImportForwordDataViewModel vm)
        {
            string acctType = vm?.AcctType;
            string account = vm?.FundAccount;
            string getCount = "A";
            string financeCompactNo = vm?.CompactNo;
            string getPosition = "0";
            string getNumberRecord = "1";
            // Only in target-source-contract mode is this flag "1". Otherwise it is sent empty.
            string targetsourcecontract = _IsTargetSourceContract ? "1" : "";
            var response = await CATSAwaitAdapter.QueryCreditAgreeMarginCompactNew(acctType, account, string.Empty, string.Empty, string.Empty,
                    string.Empty, string.Empty, string.Empty, getCount, string.Empty, string.Empty, string.Empty,
                    string.Empty, financeCompactNo, string.Empty, getPosition, string.Empty, string.Empty, string.Empty,
                    getNumberRecord, string.Empty, targetsourcecontract, string.Empty);
            if (response != null && response.nRetCode == 0)
            {
                lock (ColSync.GetCollectionSyncLock())
                {
                    // The returned list may be null or empty. The import command treats both as
                    // "contract not found".
                    var models = response.retVal;
                    return new Tuple<int, string, List<AgreeMarginCompactViewModel>>(0, "借入合约查询成功", models);
                }
            }
            else
            {
                // A null response still reaches this branch and logs an empty message text.
                WHelper.AppendEventLog(LogLevel.Error, "NewZZSvc_NC0009 message query error : " + response?.sErrorMsg);
            }
            return new Tuple<int, string, List<AgreeMarginCompactViewModel>>(response?.nRetCode ?? -1, response?.sErrorMsg, null);
        }
        #endregion

        #region 展期请求NC0004服务
        /// <summary>
        /// Submits the given rows concurrently and reports totals once all of them finish. Each row
        /// runs in its own Task.Run, started 20 ms after the previous one, so the requests overlap.
        /// A failure or exception in one row only marks that row. Because the method is async void,
        /// its caller returns right away and the summary box appears later.
        /// </summary>
        private async void SyncRequestNC0004Data(IList<ImportForwordDataViewModel> listmods)
        {
            if (listmods != null && listmods.Count > 0)
            {
                int failcount = 0;
                int successcount = 0;
                List<Task> tasks = new List<Task>();
                // With a count of 1, this semaphore works as an async mutex. Only one task at a
                // time updates the shared counters and a row's ReturnMsg.
                var semaphore = new SemaphoreSlim(1);
                for (int i = 0; i < listmods.Count; i++)
                {
                    var mod = listmods[i];
                    // Staggers the start of each request. For example, 100 rows take about two
                    // seconds just to all be started.
                    await Task.Delay(20);
                    var task = Task.Run(async () =>
                    {
                        try
                        {
                            var response = await RequestNC0004Data(mod);
                            // The three outcomes each increment exactly one counter, so failcount
                            // plus successcount equals the number of rows once all tasks finish.
                            if (response == null)
                            {
                                await semaphore.WaitAsync();
                                try
                                {
                                    failcount++;
                                    mod.ReturnMsg = "请求返回为空";
                                }
                                finally { semaphore.Release(); }
                            }
                            else if (response.Item1 != 0)
                            {
                                await semaphore.WaitAsync();
                                try
                                {
                                    failcount++;
                                    // A server rejection is shown in the row as its error code
                                    // followed by its message.
                                    mod.ReturnMsg = $"错误码:{response.Item1},错误信息:{response.Item2}";
                                }
                                finally { semaphore.Release(); }
                            }
                            else
                            {
                                await semaphore.WaitAsync();
                                try
                                {
                                    successcount++;
                                    mod.ReturnMsg = response.Item2;
                                }
                                finally { semaphore.Release(); }
                            };
                            // The task runs on a thread-pool thread, so scrolling the grid is sent
                            // to the UI dispatcher.
                            await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                _datagrid?.ScrollIntoView(mod);
                            }));
                        }
                        catch (Exception ex)
                        {
                            await semaphore.WaitAsync();
                            try
                            {
                                failcount++;
                                // An exception from the request counts as a failure and keeps the
                                // exception message in the row, so the other rows carry on.
                                mod.ReturnMsg = $"异常错误:" + ex.Message;
                            }
                            finally { semaphore.Release(); }
                            await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                _datagrid?.ScrollIntoView(mod);
                            }));
                        }
                    });
                    tasks.Add(task);
                }
                // The summary waits for every per-row task. Each task catches its own exceptions,
                // so WhenAll is not expected to throw because of one row.
                await Task.WhenAll(tasks);
                // For example, three rows with one server rejection report one failure and two
                // successes.
                string message = $"提交结果: [失败= {failcount} 条],[成功= {successcount} 条]。";
                MessageBoxUtils.WPFMessageBox.Show(message, ResourcesHelper.GetResource("Res_Remind"));
            }
        }

        /// <summary>
        /// Turns one imported row into the arguments for the extension request. mod must be
        /// non-null because mod.DelayTo is read directly. DelayTo stays "0" and Term stays 0 unless
        /// the row supplies them. A valid date in DelayTo takes priority, and PostponeDays is used
        /// only when DelayTo is blank or invalid.
        /// </summary>
        private async Task<Tuple<int, string>> RequestNC0004Data(ImportForwordDataViewModel mod)
        {
            string acctType = mod?.AcctType;
            string account = mod?.FundAccount;
            int Term = 0;
            string DelayTo = "0";
            // Import has already rejected rows that fill in both columns, so only one of the two
            // branches normally has data.
            if (!string.IsNullOrWhiteSpace(mod.DelayTo) && mod.DelayTo.IsDate())
            {
                DelayTo = mod.DelayTo;
            }
            else if (!string.IsNullOrWhiteSpace(mod?.PostponeDays))
            {
                if (mod?.PostponeDays.IsIntergerNonZero() == true)
                {
                    Term = int.Parse(mod.PostponeDays);
                }
            }
            // The three rates were filled in during import from the fee-rate query. Any value that
            // IsDoubleNotNaN rejects, including a null one, is sent as 0.
            double ZqRate = 0;//融券费率
            if (ExtensionMethods.IsDoubleNotNaN(mod.FeeRate))
            {
                ZqRate = double.Parse(mod.FeeRate);
            }
            double ZqPreRate = 0;//融券专属加息前费率
            if (ExtensionMethods.IsDoubleNotNaN(mod.PreRate))
            {
                ZqPreRate = double.Parse(mod.PreRate);
            }
            double ZqPostRate = 0;//融券专属加息后费率
            if (ExtensionMethods.IsDoubleNotNaN(mod.PostRate))
            {
                ZqPostRate = double.Parse(mod.PostRate);
            }
            string CompactNo = mod?.CompactNo;//合约编号
            // An empty quantity, or one IsIntergerNonZero rejects, is sent as 0. Import validation
            // normally blocks such rows before they can be selected.
            int ExQty = 0;
            if (string.IsNullOrWhiteSpace(mod?.ExQty) == false)
            {
                if (mod?.ExQty.IsIntergerNonZero() == true)
                {
                    ExQty = int.Parse(mod.ExQty);
                }
            }
            var response = await CATSAwaitAdapter.DoCreditAgreeMarginForward(acctType, account, Term, ZqRate, ZqPreRate, ZqPostRate, CompactNo, ExQty, DelayTo);

            // A null response becomes (-1, failure text) so the caller can count it as a failure.
            if (response == null)
            {
                return new Tuple<int, string>(-1, "展期失败");
            }
            else if (response.nRetCode == 0)
            {
                // On success the returned application number is added to the text that becomes the
                // row's ReturnMsg.
                return new Tuple<int, string>(0, "提交成功,委托编号为:" + response?.retVal?.AppNo);
            }
            else
            {
                WHelper.AppendEventLog(LogLevel.Error, "NewZZSvc_NC0004 message query error : " + response?.sErrorMsg);
            }
            // Non-zero server codes are passed through with the server's message after being
            // logged.
            return new Tuple<int, string>(response.nRetCode, response.sErrorMsg);
        }
        #endregion


        #region 导入
        /// <summary>
        /// 读取CSV文件
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public IEnumerable<ImportForwordDataViewModel> ReadCSVFile(string filePath)
        {
            // Arguments are the comma separator, the double-quote quote character and a reader
            // flag. Every line is read into memory before any row is built.
            using (var reader = new CSVReader(filePath, ',', '\"', true))
            {
                var tokenses = reader.Lines().ToList();
                if (tokenses != null)
                {
                    // ReadCSVLine returns null only for a null token array. A row with fewer than
                    // seven tokens throws an index exception, which ends the import and is shown
                    // by the import command's outer catch.
                    var models = tokenses.Select(tokens => { return ReadCSVLine(tokens); }).ToList();
                    foreach (var model in models)
                    {
                        // A single bad row rejects the whole file. The method returns null, and
                        // the import command then does nothing further.
                        if (model == null)
                        {
                            WHelper.AppendEventLog(LogLevel.Error, $"Import File {Path.GetFileName(filePath)} Wrong content: wrong number of columns or wrong type of field");
                            return null;
                        }
                    }
                    return models;
                }
                else
                {
                    return null;
                }
            }
        }
        /// <summary>
        /// 读取CSV行
        /// </summary>
        /// <param name="tokens"></param>
        /// <returns></returns>
        private ImportForwordDataViewModel ReadCSVLine(string[] tokens)
        {
            if (tokens == null)
            {
                return null;
            }
            ImportForwordDataViewModel lvm = new ImportForwordDataViewModel();
            lvm.AcctType = tokens[0].Trim();
            lvm.FundAccount = tokens[1].Trim();
            lvm.CompactNo = tokens[2].Trim();
            try
            {
                // PadSymbol and AppendExchange normalize the code and add an exchange suffix. If
                // either throws, the trimmed code from the file is kept as is.
                string upperCase = tokens[3].Trim().PadSymbol();
                lvm.StockCode = upperCase.AppendExchange(true, true);
                lvm.StockName = lvm.StockCode.GetCommodityName();
            }
            catch (Exception)
            {
                lvm.StockCode = tokens[3].Trim();
                lvm.StockName = lvm.StockCode.GetCommodityName();
            }
            // Quantity and both date columns stay strings here. The import command checks them and
            // RequestNC0004Data converts them.
            lvm.ExQty = (tokens[4].Trim());
            lvm.DelayTo = (tokens[5].Trim());
            lvm.PostponeDays = (tokens[6].Trim());
            return lvm;
        }

        #endregion

        #region Export command
        /// <summary>
        /// Created on first access and reused afterwards, as are the other commands below.
        /// </summary>
        private ICommand _ExportToSCVFileCommand;

        public ICommand ExportToSCVFileCommand
        {
            get
            {
                if (this._ExportToSCVFileCommand == null)
                {
                    this._ExportToSCVFileCommand = new RelayCommand((p =>
                    {
                        try
                        {
                            SaveFileDialog saveFileDialog = new SaveFileDialog();
                            saveFileDialog.DefaultExt = @"*.csv";
                            saveFileDialog.AddExtension = true;
                            saveFileDialog.Filter = "csv files|*.csv";
                            saveFileDialog.OverwritePrompt = true;
                            saveFileDialog.CheckPathExists = true;
                            saveFileDialog.Title = "Res_Export";
                            // Writes every row in DelayDataVmCollection, including rows that
                            // failed checks, in the import template layout.
                            if (saveFileDialog.ShowDialog() == DialogResult.OK && saveFileDialog.FileName != null)
                            {
                                WriteToCSVFile(saveFileDialog.FileName, this.DelayDataVmCollection);
                                MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_SavedToFolder"), ResourcesHelper.GetResource("Res_Remind"));
                            }
                        }
                        catch (Exception ex)
                        {
                            // Any exception, such as a locked target file, is shown in a message
                            // box instead of being thrown.
                            MessageBoxUtils.WPFMessageBox.Show(ex.Message, ResourcesHelper.GetResource("Res_Remind"));
                        }
                    }));
                }
                return this._ExportToSCVFileCommand;
            }
        }
        #endregion

        #region RemoveCommand

        private ICommand removeCommand;

        public ICommand RemoveCommand
        {
            get
            {
                if (removeCommand == null)
                {
                    this.removeCommand = new RelayCommand
                        (
                            (p =>
                            {
                                // Acts only when at least one row is selected and the user answers
                                // Yes to a prompt that shows the selected count.
                                if (SelectionManagerWillApply.SelectedCount > 0 && MessageBoxUtils.WPFMessageBox.Show(string.Format(ResourcesHelper.GetResource("Res_AreYouSureYouWantToDeleteTheSelected") + "{0}" + ResourcesHelper.GetResource("Res_Term", WordsType.Quantifier), SelectionManagerWillApply.SelectedCount), ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.YesNo, MessageBoxImage.Question, needswindowhwnd: false) == MessageBoxResult.Yes)
                                {
                                    foreach (var delquote in SelectionManagerWillApply.GetSelectedItems<ImportForwordDataViewModel>())
                                    {
                                        this.DelayDataVmCollection.Remove(delquote);
                                        // Rows with error text are also in ErrowModels, so they
                                        // are removed from there as well and ErrorCount is reset
                                        // to match.
                                        if (!string.IsNullOrWhiteSpace(delquote.ErrorMsg))
                                        {
                                            ErrowModels.Remove(delquote);
                                            ErrorCount = ErrowModels.Count;
                                        }
                                    }
                                }
                            })
                        );
                }

                return removeCommand;
            }
        }
        #endregion

        #region 导出错误数据命令
        /// <summary>
        /// Static, so it is shared by every instance of this view model. It serves as the sync
        /// object of the error view created in OnLoad.
        /// </summary>
        private static readonly object ExportDataLock = new object();
        private ICommand _ExportErrorDataCommand;
        public ICommand ExportErrorDataCommand
        {
            get
            {
                if (this._ExportErrorDataCommand == null)
                {
                    this._ExportErrorDataCommand = new RelayCommand((param =>
                    {
                        // Passes the command parameter straight to ExportData's shared export
                        // command. What gets exported is decided by that parameter.
                        ExportData.ExportDataCommand.Execute(param);
                    }));
                }
                return this._ExportErrorDataCommand;
            }
        }
        #endregion

        #region 批量提交命令
        private ICommand _BatchApplyAgreeCommand;
        public ICommand BatchApplyAgreeCommand
        {
            get
            {
                if (_BatchApplyAgreeCommand == null)
                {
                    this._BatchApplyAgreeCommand = new RelayCommand((p =>
                    {
                        if (SelectionManagerWillApply.SelectedCount > 0)
                        {
                            // The count in the prompt uses the blank-ErrorMsg filter, so rows with
                            // errors are silently left out. It can be smaller than the number of
                            // selected rows.
                            if (MessageBoxUtils.WPFMessageBox.Show(string.Format(ResourcesHelper.GetResource("Res_AreYouSureYouWantToSubmitTheSelected", WordsType.Informative) + "{0}条展期数据", SelectionManagerWillApply.GetSelectedItems<ImportForwordDataViewModel>().Where(a => string.IsNullOrWhiteSpace(a.ErrorMsg)).Count()), ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.YesNo, MessageBoxImage.Question, needswindowhwnd: false) == MessageBoxResult.Yes)
                            {
                                // The rows are copied into a list before being handed off.
                                // SyncRequestNC0004Data is async void, so this command returns
                                // while the submissions are still running.
                                this.SyncRequestNC0004Data(SelectionManagerWillApply.GetSelectedItems<ImportForwordDataViewModel>().Where(a => string.IsNullOrWhiteSpace(a.ErrorMsg)).ToList());
                            }
                        }
                    }));
                }
                return this._BatchApplyAgreeCommand;
            }
        }
        #endregion

        #region Import command
        private ICommand _ImportCSVFileCommand;

        public ICommand ImportCSVFileCommand
        {
            get
            {
                if (this._ImportCSVFileCommand == null)
                {
                    // Import runs in two phases. First every row is checked locally, and failures
                    // go straight to the lists. Then each row that passed gets its own background
                    // contract lookup and fee-rate query. Neither DelayDataVmCollection nor
                    // ErrowModels is cleared first, so repeated imports add to the rows already
                    // there.
                    this._ImportCSVFileCommand = new AsyncCommand<object>((async p =>
                    {
                        try
                        {
                            OpenFileDialog openFileDialog = new OpenFileDialog();
                            openFileDialog.DefaultExt = "*.csv";
                            openFileDialog.AddExtension = true;
                            openFileDialog.Filter = "csv files|*.csv";
                            openFileDialog.CheckPathExists = true;
                            openFileDialog.Title = "Res_Import";
                            if (openFileDialog.ShowDialog() == DialogResult.OK && openFileDialog.FileName != null)
                            {
                                var importModels = this.ReadCSVFile(openFileDialog.FileName);
                                // A null result, from a file with a bad row, or an empty file ends
                                // the command without a message.
                                if (importModels != null && importModels.Count() > 0)
                                {
                                    #region 验证数据有效性

                                    // RowIndex numbers data rows from 1 in file order and is saved
                                    // on failed rows, because rows can reach the list out of
                                    // order.
                                    int rowIndex = 0;
                                    List<ImportForwordDataViewModel> validModels = new List<ImportForwordDataViewModel>();
                                    // This is the same collection as ErrowModels, not a copy.
                                    // Adding to it updates the bound error list directly.
                                    ObservableCollection<ImportForwordDataViewModel> errorModels = ErrowModels;
                                    List<int> validRows = new List<int>();
                                    foreach (var tempmodel in importModels)
                                    {
                                        StringBuilder sb = new StringBuilder();
                                        int tempRowIndex = ++rowIndex;
                                        if (string.IsNullOrWhiteSpace(tempmodel.AcctType))
                                        {
                                            sb.Append("账户类型不能为空");
                                            sb.Append("\r\n");
                                        }
                                        if (string.IsNullOrWhiteSpace(tempmodel.FundAccount))
                                        {
                                            sb.Append("账户不能为空");
                                            sb.Append("\r\n");
                                        }
                                        // The account list is searched once per check. Only a
                                        // found, logged-in account has its type compared with the
                                        // file's AcctType.
                                        if (ExistenceAccountComprehensiveInfo?.GetAccountList() != null && ExistenceAccountComprehensiveInfo.GetAccountList().Count > 0)
                                        {
                                            if (ExistenceAccountComprehensiveInfo?.GetAccountList().Find(a => a.Account == tempmodel.FundAccount) != null)
                                            {
                                                bool isAccountValide = ExistenceAccountComprehensiveInfo?.GetAccountList().Find(a => a.Account == tempmodel.FundAccount).IsAccountValide ?? false;
                                                if (isAccountValide)
                                                {
                                                    string accountType = ExistenceAccountComprehensiveInfo?.GetAccountList().Find(a => a.Account == tempmodel.FundAccount).AcctType;
                                                    if (accountType != tempmodel.AcctType)
                                                    {
                                                        sb.Append($"账户[{tempmodel.FundAccount}]的账户类型输入有误");
                                                        sb.Append("\r\n");
                                                    }
                                                }
                                                else
                                                {
                                                    sb.Append($"账户[{tempmodel.FundAccount}]未登录");
                                                    sb.Append("\r\n");
                                                }
                                            }
                                            else
                                            {
                                                sb.Append($"账户[{tempmodel.FundAccount}]不存在或者未登录");
                                                sb.Append("\r\n");
                                            }

                                        }
                                        if (string.IsNullOrWhiteSpace(tempmodel.CompactNo))
                                        {
                                            sb.Append("合约编号不能为空");
                                            sb.Append("\r\n");
                                        }
                                        // Any contract number containing an uppercase "E" is
                                        // rejected as malformed.
                                        if (!string.IsNullOrWhiteSpace(tempmodel.CompactNo) && tempmodel.CompactNo.Contains("E"))
                                        {
                                            sb.Append($"合约编号输入有误");
                                            sb.Append("\r\n");
                                        }
                                        if (string.IsNullOrWhiteSpace(tempmodel.ExQty))
                                        {
                                            sb.Append("展期数量不能为空");
                                            sb.Append("\r\n");
                                        }

                                        if (!string.IsNullOrWhiteSpace(tempmodel.ExQty) && tempmodel.ExQty.IsIntergerNonZero() == false)
                                        {
                                            sb.Append("展期数量必须为整数");
                                            sb.Append("\r\n");
                                        }
                                        // The template lets only one of the two columns be filled.
                                        // A row that fills both is rejected, and may also collect
                                        // format errors for either column.
                                        if (!string.IsNullOrWhiteSpace(tempmodel.DelayTo) && !string.IsNullOrWhiteSpace(tempmodel.PostponeDays))
                                        {
                                            sb.Append("展期至和展期天数不能同时输入，只能输入其中一个");
                                            sb.Append("\r\n");
                                        }
                                        if (!string.IsNullOrWhiteSpace(tempmodel.DelayTo) && tempmodel.DelayTo.IsDate() == false)
                                        {
                                            sb.Append("展期至的时间格式应该为:yyyyMMdd");
                                            sb.Append("\r\n");
                                        }
                                        if (!string.IsNullOrWhiteSpace(tempmodel.PostponeDays) && tempmodel.PostponeDays.IsIntergerNonZero() == false)
                                        {
                                            sb.Append("展期天数必须为整数");
                                            sb.Append("\r\n");
                                        }
                                        if (!string.IsNullOrWhiteSpace(tempmodel.PostponeDays) && tempmodel.PostponeDays.IsIntergerNonZero() == true)
                                        {
                                            // Inclusive range: "1" and "183" are rejected, "2" and
                                            // "182" are accepted.
                                            if (int.Parse(tempmodel.PostponeDays) < 2 || int.Parse(tempmodel.PostponeDays) > 182)
                                            {
                                                sb.Append("展期天数必须大于等于2小于等于182");
                                                sb.Append("\r\n");
                                            }
                                        }
                                        // All problems in a row are joined by CRLF, and the
                                        // trailing line break is trimmed. For example, a row with
                                        // both account type and account blank gets two lines of
                                        // error text.
                                        if (sb.ToString().Length > 0)
                                        {
                                            tempmodel.ReturnMsg = "模板参数有误";
                                            tempmodel.RowIndex = tempRowIndex;
                                            tempmodel.ErrorMsg = sb.ToString().Trim(new char[] { '\r', '\n' });
                                            errorModels.Add(tempmodel);
                                            ErrorCount = errorModels.Count;
                                            // Local failures are added one at a time and awaited
                                            // on the dispatcher. They all reach the list, in file
                                            // order, before any lookup starts.
                                            await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                            {
                                                DelayDataVmCollection.Add(tempmodel);
                                            }));
                                        }
                                        else
                                        {
                                            // validRows keeps each valid row's original row number
                                            // at the same index as validModels.
                                            validModels.Add(tempmodel);
                                            validRows.Add(tempRowIndex);
                                        }
                                    }

                                    if (validModels.Count > 0)
                                    {
                                        List<Task> tasks = new List<Task>();
                                        for (int i = 0; i < validModels.Count; i++)
                                        {
                                            var tempmodel = validModels[i];
                                            int currentRowIndex = validRows[i];
                                            // Lookups are started 20 ms apart and then run
                                            // concurrently, so valid rows reach
                                            // DelayDataVmCollection in the order their responses
                                            // finish, not file order.
                                            await Task.Delay(20);
                                            var task = Task.Run(async () =>
                                            {
                                                Tuple<int, string, List<AgreeMarginCompactViewModel>> response;
                                                try
                                                {
                                                    response = await RequestNC0009Data(tempmodel);
                                                    var tupValue = response;
                                                    // All changes to the row, ErrowModels, ErrorCount
                                                    // and DelayDataVmCollection from here on happen
                                                    // inside this dispatcher callback, on the UI thread.
                                                    await Application.Current.Dispatcher.BeginInvoke(new Func<Task>(async () =>
                                                    {
                                                        try
                                                        {
                                                            if (tupValue.Item1 == 0)
                                                            {
                                                                // A successful query that returns no record is
                                                                // treated as a missing contract. The message depends
                                                                // on the contract mode.
                                                                if ((tupValue.Item3 == null) || (tupValue.Item3.Count == 0))
                                                                {
                                                                    StringBuilder sb = new StringBuilder();
                                                                    if(_IsTargetSourceContract)
                                                                    {
                                                                        sb.Append($"信用账户[ {tempmodel.FundAccount} ]的目标券源合约中不存在[ {tempmodel.CompactNo} ]这个合约编号");
                                                                    }
                                                                    else
                                                                    {
                                                                        sb.Append($"信用账户[ {tempmodel.FundAccount} ]的借入合约中不存在[ {tempmodel.CompactNo} ]这个合约编号");
                                                                    }
                                                                    tempmodel.RowIndex = currentRowIndex;
                                                                    tempmodel.ErrorMsg = sb.ToString().Trim(new char[] { '\r', '\n' });
                                                                    tempmodel.ReturnMsg = "模板参数有误";
                                                                    errorModels.Add(tempmodel);
                                                                    ErrorCount = errorModels.Count;
                                                                    DelayDataVmCollection.Add(tempmodel);
                                                                    return;
                                                                }
                                                                try
                                                                {
                                                                    // The stock code is replaced by the one on the first
                                                                    // returned contract record. If normalizing it
                                                                    // throws, the record's code is used unchanged.
                                                                    string upperCase = tupValue.Item3[0].StockCode.Trim().PadSymbol();
                                                                    tempmodel.StockCode = upperCase.AppendExchange(true, true);
                                                                    tempmodel.StockName = tempmodel.StockCode.GetCommodityName();
                                                                }
                                                                catch (Exception)
                                                                {
                                                                    tempmodel.StockCode = tupValue.Item3[0].StockCode;
                                                                    tempmodel.StockName = tempmodel.StockCode.GetCommodityName();
                                                                }
                                                               
                                                                // The first record supplies the contract number, end
                                                                // date, three rates and term. The rates are replaced
                                                                // again by the fee-rate query below when it
                                                                // succeeds.
                                                                tempmodel.CompactNo = tupValue.Item3[0].CompactNo;
                                                                tempmodel.EndDate = tupValue.Item3[0].EndDate;
                                                                tempmodel.PostRate = tupValue.Item3[0].PostRate;
                                                                tempmodel.FeeRate = tupValue.Item3[0].FeeRate;
                                                                tempmodel.PreRate = tupValue.Item3[0].PreRate;
                                                                tempmodel.Term = tupValue.Item3[0].Term;
                                                                // This argument is "0" when the stock's exchange is
                                                                // SZ and "1" for any other exchange. It is separate
                                                                // from the row's own AcctType.
                                                                string acctType = tempmodel.StockCode.ExtractExchange() == "SZ" ? "0" : "1";
                                                                int termCal = 0;
                                                                // The term to quote comes from the extension days
                                                                // when only days are given. When only a date is
                                                                // given, it is the day difference from the contract
                                                                // end date. For example, extending to a date 21 days
                                                                // after EndDate gives 21, and an earlier date gives
                                                                // a negative number.
                                                                if (string.IsNullOrWhiteSpace(tempmodel.DelayTo) && !string.IsNullOrWhiteSpace(tempmodel.PostponeDays))
                                                                {
                                                                    termCal = int.Parse(tempmodel.PostponeDays);
                                                                }
                                                                if (!string.IsNullOrWhiteSpace(tempmodel.DelayTo) && string.IsNullOrWhiteSpace(tempmodel.PostponeDays))
                                                                {
                                                                    DateTime newdata = DateTime.ParseExact(tempmodel.DelayTo, "yyyyMMdd", CultureInfo.CurrentCulture);
                                                                    // ParseExact throws if EndDate is not exactly
                                                                    // yyyyMMdd. The catch below then marks the row with
                                                                    // an update exception.
                                                                    DateTime yuandata = DateTime.ParseExact(tempmodel?.EndDate, "yyyyMMdd", CultureInfo.CurrentCulture);
                                                                    TimeSpan timeSpan = newdata - yuandata;
                                                                    termCal = timeSpan.Days;
                                                                }
                                                                CRetVal<ContractVoucherInputViewModel> queryresponse = null;
                                                                // With neither column filled, the contract's own
                                                                // Term is quoted, matching "extend by the original
                                                                // term" in the template header.
                                                                if (string.IsNullOrWhiteSpace(tempmodel.DelayTo) && string.IsNullOrWhiteSpace(tempmodel.PostponeDays))
                                                                {
                                                                    queryresponse = await CATSAwaitAdapter.QueryCreditAgreeMarginFeeRate(tempmodel.AcctType, tempmodel.FundAccount, acctType, tempmodel.StockCode, "11ZB", tempmodel.Term.ToInt(), tempmodel.CompactNo);
                                                                }
                                                                else
                                                                {
                                                                    queryresponse = await CATSAwaitAdapter.QueryCreditAgreeMarginFeeRate(tempmodel.AcctType, tempmodel.FundAccount, acctType, tempmodel.StockCode, "11ZB", termCal, tempmodel.CompactNo);
                                                                }
                                                                if (queryresponse != null && queryresponse.nRetCode == 0)
                                                                {
                                                                    // These quoted rates replace the contract rates, and
                                                                    // RequestNC0004Data sends them when the row is
                                                                    // submitted.
                                                                    tempmodel.FeeRate = queryresponse.retVal?.ZqRate;
                                                                    tempmodel.PreRate = queryresponse.retVal?.ZqPreRate;
                                                                    tempmodel.PostRate = queryresponse.retVal?.ZqPostRate;
                                                                }
                                                                else
                                                                {
                                                                    tempmodel.RowIndex = currentRowIndex;
                                                                    // A null response leaves only the separator as the
                                                                    // error text.
                                                                    tempmodel.ErrorMsg = $"{queryresponse?.nRetCode}-{queryresponse?.sErrorMsg}";
                                                                    tempmodel.ReturnMsg = "模板参数有误";
                                                                    errorModels.Add(tempmodel);
                                                                    ErrorCount = errorModels.Count;
                                                                    DelayDataVmCollection.Add(tempmodel);
                                                                    return;
                                                                }
                                                                // A fully checked row is added with a blank
                                                                // ErrorMsg, so it counts toward ValidCount and can
                                                                // be submitted.
                                                                DelayDataVmCollection.Add(tempmodel);
                                                                return;
                                                            }
                                                            else
                                                            {
                                                                StringBuilder sb = new StringBuilder();
                                                                // A failed contract lookup is recorded in the row as
                                                                // its return code and message.
                                                                sb.Append($"{tupValue.Item1}-{tupValue.Item2}");
                                                                sb.Append("\r\n");
                                                                tempmodel.RowIndex = currentRowIndex;
                                                                tempmodel.ErrorMsg = sb.ToString().Trim(new char[] { '\r', '\n' });
                                                                tempmodel.ReturnMsg = "模板参数有误";
                                                                errorModels.Add(tempmodel);
                                                                ErrorCount = errorModels.Count;
                                                                DelayDataVmCollection.Add(tempmodel);
                                                                return;
                                                            }
                                                        }
                                                        catch (Exception e)
                                                        {
                                                            // Any exception while applying the results, such as
                                                            // a date parse failure, still adds the row so it is
                                                            // not lost from the list.
                                                            tempmodel.RowIndex = currentRowIndex;
                                                            tempmodel.ErrorMsg = "UI更新异常: " + e.Message;
                                                            tempmodel.ReturnMsg = "处理异常";
                                                            errorModels.Add(tempmodel);
                                                            ErrorCount = errorModels.Count;
                                                            DelayDataVmCollection.Add(tempmodel);
                                                        }
                                                    }));
                                                }
                                                catch (Exception ex)
                                                {
                                                    // An exception from the contract lookup itself is
                                                    // recorded on the UI thread with a separate
                                                    // request-failure message.
                                                    await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                                    {
                                                        tempmodel.RowIndex = currentRowIndex;
                                                        tempmodel.ErrorMsg = "请求异常: " + ex.Message;
                                                        tempmodel.ReturnMsg = "请求失败";
                                                        errorModels.Add(tempmodel);
                                                        ErrorCount = errorModels.Count;
                                                        DelayDataVmCollection.Add(tempmodel);
                                                    }));
                                                }
                                            });
                                            tasks.Add(task);
                                        }
                                    }
                                    #endregion
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            // Catches dialog and file-reading failures, including rows with too
                            // few columns, and shows the exception text.
                            MessageBoxUtils.WPFMessageBox.Show(e.Message, ResourcesHelper.GetResource("Res_Remind"));
                        }
                    }));
                }
                return this._ImportCSVFileCommand;
            }
        }
        #endregion
    }
}
