/*
 * Imports a CSV file of return (give-back) rows for credit borrowing contracts, checks each row,
 * and submits the selected good rows one request per row. ImportCSVFileCommand reads the file
 * through ReadCSVFile and ReadCSVLine, then checks required fields and the account list from
 * ExistenceAccountComprehensiveInfo. Rows that fail go into ErrowModels and GivaBackVmCollection
 * at once; rows that pass are looked up by contract with RequestNC0009Data and then added, either
 * with data from the reply or as errors. BatchApplyAgreeCommand passes the selected rows with no
 * ErrorMsg to SyncRequestNC0005Data, which calls RequestNC0005Data for each row and reports how
 * many failed and succeeded. OnLoad must run before the error view exists and before rows can be
 * scrolled into view.
 */
using CATSBizManager_CSharp;
using MessageBoxUtils;
using WCATSCS.Utils.CSVFile;
using System;
using System.Collections.Generic;
using System.Linq;
using DordeRo;
using System.Collections.ObjectModel;
using System.Windows.Input;
using WCATSWPF.Common;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Trade;
using System.Windows.Threading;
using System.Windows.Controls;
using WCATSWPF.Common.Commands;
using System.Windows;
using System.Threading.Tasks;
using WCATSWPF.CATSAdapter;
using System.Threading;
using System.Text;
using WCATSWPF.Const;
using System.IO;

namespace WCATSWPF.ViewModel.SecuritiesLending
{
    /// <summary>
    /// View model for the give-back import window; GivaBackVmCollection, seen through
    /// AgreeMarginWillApplyView and SelectionManagerWillApply, is the grid the user selects from,
    /// removes from, exports and submits.
    /// </summary>
    public class ImportGiveBackViewModel : CloseableViewModel
    {
        /// <summary>
        /// Gives the account list that ImportCSVFileCommand uses to check each row's account and
        /// account type; when it is null or its list is empty, those account checks are skipped.
        /// </summary>
        AccountComprehensiveInfoViewModel _ExistenceAccountComprehensiveInfo;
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
        /// Every imported row ends up here, both error rows and rows the contract query confirmed.
        /// The constructor builds AgreeMarginWillApplyView and SelectionManagerWillApply over the
        /// instance held at that moment.
        /// </summary>
        ObservableCollection<ImportReturnDataViewModel> _GivaBackVmCollection=new ObservableCollection<ImportReturnDataViewModel>();
        public ObservableCollection<ImportReturnDataViewModel> GivaBackVmCollection
        {
            get { return _GivaBackVmCollection; }
            set
            {
                if (_GivaBackVmCollection != value)
                {
                    _GivaBackVmCollection = value;
                    OnPropertyChanged("GivaBackVmCollection");
                }
            }
        }

        private string title;

        public string Title
        {
            get { return title; }
            set
            {
                if (title != value)
                {
                    title = value;
                    OnPropertyChanged("Title");
                }
            }
        }


        SyncNeedListCollecitonView _DelayDataVmCollectionView;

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
        /// Selection manager over LoanSharesCollectionView, created with that view's SyncObject so
        /// both share one lock.
        /// </summary>
        public ItemsSelectionManager SelectionManager { get; set; }

        /// <summary>
        /// Selection over the import grid; its selected items drive RemoveCommand,
        /// BatchApplyAgreeCommand and ValidCount through SelectionChanged.
        /// </summary>
        public ItemsSelectionManager SelectionManagerWillApply { get; set; }

        /// <summary>
        /// View over _GivaBackVmCollection with its own lock object, set once in the constructor.
        /// </summary>
        private SyncNeedListCollecitonView agreeMarginWillApplyView;

        public SyncNeedListCollecitonView AgreeMarginWillApplyView
        {
            get { return agreeMarginWillApplyView; }
            set
            {
                if (agreeMarginWillApplyView != value)
                {
                    agreeMarginWillApplyView = value;
                    OnPropertyChanged("AgreeMarginWillApplyView");
                }
            }
        }
        SyncNeedListCollecitonView _LoanSharesCollectionView;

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
        /// <summary>
        /// Backing collection for LoanSharesCollectionView, which SelectionManager tracks.
        /// </summary>
        ObservableCollection<ImportReturnDataViewModel> _LoanSharesCollection=new ObservableCollection<ImportReturnDataViewModel>();
        public ObservableCollection<ImportReturnDataViewModel> LoanSharesCollection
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

        /// <summary>
        /// Created only in OnLoad, so it stays null until the view has loaded.
        /// </summary>
        private SyncNeedListCollecitonView collectionerrorView;

        /// <summary>
        /// 错误信息集合视图
        /// </summary>
        public SyncNeedListCollecitonView CollctionErrowView
        {
            get { return collectionerrorView; }
            set
            {
                if (collectionerrorView != value)
                {
                    collectionerrorView = value;
                    OnPropertyChanged("CollctionErrowView");
                }
            }
        }
        /// <summary>
        /// Rows that failed a local check, the contract query, or the UI update. ErrorCount is
        /// reassigned from this count after every add or remove made in this class.
        /// </summary>
        private ObservableCollection<ImportReturnDataViewModel> errormodels=new ObservableCollection<ImportReturnDataViewModel>();
        public ObservableCollection<ImportReturnDataViewModel> ErrowModels
        {
            get { return errormodels; }
            set
            {
                if (errormodels != value)
                {
                    errormodels = value;
                    OnPropertyChanged("ErrowModels");
                }
            }
        }

        /// <summary>
        /// Mirrors ErrowModels.Count; it is set by hand after each change, not by listening to the
        /// collection.
        /// </summary>
        private int errorcount;
        public int ErrorCount
        {
            get { return errorcount; }
            set
            {
                if (errorcount != value)
                {
                    errorcount = value;
                    OnPropertyChanged("ErrorCount");
                }
            }
        }

        /// <summary>
        /// Number of selected rows with a blank ErrorMsg, which is how many rows
        /// BatchApplyAgreeCommand would submit.
        /// </summary>
        private int validcount;
        public int ValidCount
        {
            get { return validcount; }
            set
            {
                if (validcount != value)
                {
                    validcount = value;
                    OnPropertyChanged("ValidCount");
                }
            }
        }


        /// <summary>
        /// Its lock is taken in RequestNC0009Data while the reply list is read.
        /// </summary>
        CollectionSynchronization ColSync { get; set; } = new CollectionSynchronization();

        /// <summary>
        /// Set once from the constructor. When true, the contract query sends "1" as the target
        /// source argument and the not-found message speaks of target source contracts instead of
        /// borrowed contracts.
        /// </summary>
        bool IsTargetSourceContract { get; set; }

        /// <summary>
        /// Static, so every instance's error view shares this one lock object.
        /// </summary>
        static readonly object ExportDataLock = new object();

        /// <summary>
        /// Each selection manager takes a view and that view's SyncObject, so the views are created
        /// first. The SelectionChanged handler is attached before any selection can happen. The two
        /// EditCommand.Execute("0") calls are queued on the dispatcher, so they run after the
        /// constructor returns, not during it.
        /// </summary>
        public ImportGiveBackViewModel(AccountComprehensiveInfoViewModel AccountComprehensiveInfo,bool isTargetSourceContract = false)
        {
            IsTargetSourceContract = isTargetSourceContract;
            ExistenceAccountComprehensiveInfo = AccountComprehensiveInfo;
            LoanSharesCollectionView = SyncNeedListCollecitonView.SafeCreateView(LoanSharesCollection, new object());
            SelectionManager = new ItemsSelectionManager(LoanSharesCollectionView, LoanSharesCollectionView.SyncObject);
            AgreeMarginWillApplyView = SyncNeedListCollecitonView.SafeCreateView(_GivaBackVmCollection, new object());
            SelectionManagerWillApply = new ItemsSelectionManager(AgreeMarginWillApplyView, AgreeMarginWillApplyView.SyncObject);
            SelectionManagerWillApply.SelectionChanged += SelectionManagerWillApply_SelectionChanged;

            // BeginInvoke queues this work; the calls happen on a later dispatcher pass on the UI
            // thread.
            Application.Current.Dispatcher.BeginInvoke(() =>
            {
                SelectionManager.EditCommand.Execute("0");
                SelectionManagerWillApply.EditCommand.Execute("0");
            });
        }

        /// <summary>
        /// Both set in OnLoad. _datagrid is null when the parameter is not a Grid or holds no
        /// element named "_datagrid", so every scroll call uses a null-conditional.
        /// </summary>
        Grid _root;
        DataGrid _datagrid;
        /// <summary>
        /// Takes the root Grid passed at load, finds the data grid inside it by name, runs the base
        /// load, and only then builds the error view over errormodels with the shared
        /// ExportDataLock.
        /// </summary>
        protected override void OnLoad(object param)
        {
            _root = param as Grid;
            _datagrid = WPFHelper.FindElement<FrameworkElement>(_root, "_datagrid") as DataGrid;
            base.OnLoad(param);
            CollctionErrowView = SyncNeedListCollecitonView.SafeCreateView(errormodels, ExportDataLock);
        }

        /// <summary>
        /// Recounts on every selection change. For example, 5 selected rows of which 2 carry an
        /// ErrorMsg give ValidCount 3.
        /// </summary>
        private void SelectionManagerWillApply_SelectionChanged()
        {
            ValidCount = SelectionManagerWillApply.GetSelectedItems<ImportReturnDataViewModel>().Where(a => string.IsNullOrWhiteSpace(a.ErrorMsg)).Count();
        }

        /// <summary>
        /// Writes only when WHelper.EnsureDirectory returns true; otherwise nothing is written and
        /// no error is raised. An existing file is overwritten (append is false) as UTF-8. Text
        /// comes in chunks from GetCsvData and is written while the iterator is being walked.
        /// </summary>
        public static void WriteToCSVFile(string filePath, IEnumerable<ImportReturnDataViewModel> finishs)
        {
            if (WHelper.EnsureDirectory(filePath))
            {
                using (StreamWriter writer = new StreamWriter(filePath, false, Encoding.UTF8))
                {
                    foreach (var text in GetCsvData(finishs))
                    {
                        writer.Write(text);
                    }
                }
            }
        }

        /// <summary>
        /// Iterator that builds the header and then one line per item in the same five-column order
        /// ReadCSVLine reads, so an export can be imported again. It uses ExportData.TryFlushBuff
        /// with false after each row, which may hand back a chunk while the loop goes on, and with
        /// true at the end so whatever is left is returned. Because it is lazy, the rows are read
        /// only while WriteToCSVFile writes.
        /// </summary>
        static IEnumerable<string> GetCsvData(IEnumerable<ImportReturnDataViewModel> finishs)
        {
            StringBuilder sb = new StringBuilder();
            // Header for the first column: account type, with the accepted codes listed inside the
            // brackets.
            sb.Append("账户类型[账户类型[C:信用集中交易，SHHTSC:HTS快速(上海信用)，SZHTSC:HTS快速(深圳信用)，SZA5C:深圳A5C，SHA5C:上海A5C，可在我的账户里查看],");
            sb.Append("账户,");
            sb.Append("合约编号,");
            sb.Append("证券代码,");
            sb.Append("归还数量\n");

            // A null or empty input still produces a file that holds just the header line.
            if (finishs != null && finishs.Count() > 0)
            {
                foreach (var item in finishs)
                {
                    sb.Append(item.AcctType).Append(",");
                    sb.Append(item.FundAccount).Append(",");
                    // A tab follows the contract number and the stock code inside their fields;
                    // ReadCSVLine trims each token, so the tab is removed again on import.
                    sb.Append(item.CompactNo).Append("\t").Append(",");
                    sb.Append(item.StockCode).Append("\t").Append(",");
                    sb.Append(item.ReturnQty).Append("\n");

                    // The false flag asks for a flush only when the buffer is ready, so small
                    // exports may yield nothing until the final call.
                    if (ExportData.TryFlushBuff(sb, out string text1, false))
                    {
                        yield return text1;
                    }
                }
            }
            // The true flag forces out the rest, including the header when there were no rows.
            if (ExportData.TryFlushBuff(sb, out string text2, true))
            {
                yield return text2;
            }
        }

        /// <summary>
        /// Looks up one contract by account type, account and contract number with state "A", page
        /// "0" and a page size of "1". It returns (code, message, list). A null reply gives -1 with
        /// a query-failed message. Code 0 gives 0 and the reply list, which may be empty. Any other
        /// code is logged and its code and message are passed back with a null list. The caller
        /// treats code 0 with an empty or null list as "contract not found".
        /// </summary>
        async Task<Tuple<int, string, List<AgreeMarginCompactViewModel>>> RequestNC0009Data(ImportReturnDataViewModel vm)
        {
            string acctType = vm?.AcctType;
            string acctCode = vm?.FundAccount;
            string state = "A";
            string compactNo = vm?.CompactNo;
            string nowpage = "0";
            string pagecount = "1";
            // "1" asks for target source contracts; an empty string leaves that filter out.
            string targetSource = IsTargetSourceContract ? "1" : "";
            // 提交请求
            var retBack2 = await CATSAwaitAdapter.QueryCreditAgreeMarginCompactNew(acctType, acctCode, "", "", "" , "", "", "", state, "", "", "", "", compactNo, "", nowpage, "", "", "", pagecount, "", targetSource, "");
            if (retBack2 == null)
            {
                return new Tuple<int, string, List<AgreeMarginCompactViewModel>>(-1, "借入合约查询失败", null);
            }
            else if (retBack2 != null && retBack2.nRetCode == 0)
            {
                lock (ColSync.GetCollectionSyncLock())
                {
                    var ps = retBack2.retVal;
                    return new Tuple<int, string, List<AgreeMarginCompactViewModel>>(0, "借入合约查询成功", ps);
                }
            }
            else
            {
                // Server errors are logged here, while the null-reply case above is not logged.
                WHelper.AppendEventLog(LogLevel.Error, @"NewZZSvc_NC0009 message query error : " + (retBack2?.sErrorMsg));
                return new Tuple<int, string, List<AgreeMarginCompactViewModel>>(retBack2.nRetCode, retBack2.sErrorMsg, null);
            }
        }

        /// <summary>
        /// async void, so BatchApplyAgreeCommand does not wait for it. It starts one Task.Run per
        /// row, 20 ms apart, lets each task write the row's ReturnMsg and count a failure or
        /// success, waits for all tasks, and then shows the totals once. A row that throws is
        /// counted as failed and does not stop the others. An empty or null list does nothing and
        /// shows no message.
        /// </summary>
        private async void SyncRequestNC0005Data(IList<ImportReturnDataViewModel> listmods)
        {
            if (listmods != null && listmods.Count > 0)
            {
                int failcount = 0;
                int successcount = 0;
                List<Task> tasks = new List<Task>();
                // A semaphore of one lets only one task at a time update a counter and its row
                // message.
                SemaphoreSlim semaphore = new SemaphoreSlim(1);
                for (var i = 0; i < listmods.Count; i++)
                {
                    var mod = listmods[i];
                    // Spaces the start of each submission; for example, 50 rows start over about
                    // one second.
                    await Task.Delay(20);
                    var task = Task.Run(async () =>
                    {
                        try
                        {
                            var resultTuple = await RequestNC0005Data(mod);
                            // Any non-zero code, including the -1 for a null reply, counts as a
                            // failure, and the message shows both code and text.
                            if (resultTuple.Item1 != 0)
                            {
                                await semaphore.WaitAsync();
                                try
                                {
                                   Interlocked.Increment(ref failcount);
                                    mod.ReturnMsg = $"错误码:{resultTuple.Item1},错误信息:{resultTuple.Item2}";
                                }
                                finally
                                {
                                    semaphore.Release();
                                }
                            }
                            else
                            {
                                await semaphore.WaitAsync();
                                try
                                {
                                   Interlocked.Increment(ref successcount);
                                    mod.ReturnMsg = resultTuple.Item2;
                                }
                                finally
                                {
                                    semaphore.Release();
                                }
                            }
                            // Scrolls the grid to the row just handled, on the UI thread, so the
                            // user can follow progress; it does nothing before OnLoad has found
                            // the grid.
                            await Application.Current.Dispatcher.BeginInvoke(() =>
                            {
                                _datagrid?.ScrollIntoView(mod);

                            });
                        }
                        catch (Exception ex)
                        {
                            // An exception thrown while sending is recorded on the row and counted
                            // as a failure, so the final totals still add up to the number of
                            // rows.
                            await semaphore.WaitAsync();
                            try
                            {
                                Interlocked.Increment(ref failcount);
                                mod.ReturnMsg = $"异常错误:{ex.Message}";
                            }
                            finally
                            {
                                semaphore.Release();
                            }
                            await Application.Current.Dispatcher.BeginInvoke(() =>
                            {
                                _datagrid?.ScrollIntoView(mod);

                            });
                        }
                    });
                    tasks.Add(task);
                }
                // The summary appears only after every task has finished, so failed + success
                // equals the number of rows submitted.
                await Task.WhenAll(tasks);
                WPFMessageBox.Show($"提交结果: [失败= {failcount} 条],[成功= {successcount} 条]。", ResourcesHelper.GetResource("Res_Remind"), true);
            }
        }
        /// <summary>
        /// Sends one return request for the row's account type, account, contract and quantity. The
        /// quantity is parsed only when ReturnQty is non-blank and passes
        /// SecuritiesLendingHelper.IsIntergerNonZero; otherwise 0 is sent. For example, "100" sends
        /// 100 and "abc" sends 0. It returns (0, success text with the application number) on code
        /// 0, (-1, message) on a null reply, and otherwise the server code and message after
        /// logging.
        /// </summary>
        async Task<Tuple<int, string>> RequestNC0005Data(ImportReturnDataViewModel mod)
        {
            string acctType = mod?.AcctType;
            string acctCode = mod?.FundAccount;
            string compactNo = mod?.CompactNo;
            int qty = 0;
            if (!string.IsNullOrWhiteSpace(mod?.ReturnQty))
            {
                var canparsereturnqty = SecuritiesLendingHelper.IsIntergerNonZero(mod?.ReturnQty);
                if (canparsereturnqty)
                {
                    qty = int.Parse(mod.ReturnQty);
                }
            }
            var retBack = await CATSAwaitAdapter.DoCreditAgreeMarginReturn(acctType, acctCode, compactNo, qty);
            if (retBack == null)
            {
                return new Tuple<int, string>(-1, "归还操作失败");
            }
            else if (retBack != null && retBack.nRetCode == 0)
            {
                return new Tuple<int, string>(0, "提交成功,委托编号为:" + retBack.retVal?.AppNo);
            }
            {
                WHelper.AppendEventLog(LogLevel.Error, @"NewZZSvc_NC0005 message query error : " + (retBack?.sErrorMsg));
                return new Tuple<int, string>(retBack.nRetCode, retBack.sErrorMsg);
            }
        }

        /// <summary>
        /// Reads every line with a comma separator and double-quote quoting, and maps each one
        /// through ReadCSVLine. If any row maps to null, the whole file is rejected: a log entry is
        /// written and null is returned, so nothing gets imported. A row with fewer than five
        /// tokens throws in ReadCSVLine, and that exception reaches the import command's catch
        /// block.
        /// </summary>
        public IEnumerable<ImportReturnDataViewModel> ReadCSVFile(string filePath)
        {
            using (WCATSCS.Utils.CSVFile.CSVReader csvReader = new WCATSCS.Utils.CSVFile.CSVReader(filePath, ',', '\"', true))
            {
                var lines = csvReader.Lines().ToList();
                if (lines != null)
                {
                    var listmods = lines.Select(tokens =>
                    {
                        var mod = ReadCSVLine(tokens);
                        return mod;

                    }).ToList();

                    foreach (var mod in listmods)
                    {
                        if (mod == null)
                        {
                            WHelper.AppendEventLog(LogLevel.Error, string.Format(@"Import File {0} Wrong content: wrong number of columns or wrong type of field", Path.GetFileName(filePath)));
                            return null;
                        }
                    }
                    return listmods;
                }
            }
            return null;
        }
        /// <summary>
        /// Maps tokens 0 to 4 to account type, account, contract number, stock code and return
        /// quantity, trimming each one. The stock code is padded and given an exchange through
        /// WHelper; if either call throws, the raw trimmed code is kept and the name is looked up
        /// from it. Null tokens give null, which makes ReadCSVFile reject the file.
        /// </summary>
        ImportReturnDataViewModel ReadCSVLine(string[] tokens)
        {
            if (tokens == null)
                return null;
            ImportReturnDataViewModel mod = new ImportReturnDataViewModel();
            mod.AcctType = tokens[0].Trim();
            mod.FundAccount = tokens[1].Trim();
            mod.CompactNo = tokens[2].Trim();
            try
            {
                string symbol = WHelper.PadSymbol(tokens[3].Trim());
                mod.StockCode = WHelper.AppendExchange(symbol, true, true);
                mod.StockName = WHelper.GetCommodityName(mod.StockCode);
            }
            catch (Exception)
            {
                mod.StockCode = tokens[3].Trim();
                mod.StockName = WHelper.GetCommodityName(mod.StockCode);
            }
            mod.ReturnQty = tokens[4].Trim();

            return mod;
        }

        /// <summary>
        /// Lets the user pick a .csv path, with an overwrite prompt, then writes every row in
        /// GivaBackVmCollection, error rows included, through WriteToCSVFile. The saved message is
        /// shown even if WriteToCSVFile wrote nothing because EnsureDirectory returned false. Any
        /// exception is shown in a message box.
        /// </summary>
        ICommand _ExportToSCVFileCommand;
        public ICommand ExportToSCVFileCommand
        {
            get
            {
                if (_ExportToSCVFileCommand == null)
                {
                    _ExportToSCVFileCommand = new RelayCommand(p =>
                    {
                        try
                        {
                            System.Windows.Forms.SaveFileDialog saveFileDialog = new System.Windows.Forms.SaveFileDialog();
                            saveFileDialog.DefaultExt = ("*.csv");
                            saveFileDialog.AddExtension = (true);
                            saveFileDialog.Filter = ("csv files|*.csv");
                            saveFileDialog.OverwritePrompt = (true);
                            saveFileDialog.CheckPathExists = (true);
                            saveFileDialog.Title = ("Res_Export");

                            if (saveFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK && saveFileDialog.FileName != null)
                            {
                                ImportGiveBackViewModel.WriteToCSVFile((saveFileDialog.FileName), GivaBackVmCollection);
                                WPFMessageBox.Show(ResourcesHelper.GetResource("Res_SavedToFolder"), ResourcesHelper.GetResource("Res_Remind"), true);
                            }
                        }
                        catch (Exception ex)
                        {
                            WPFMessageBox.Show(ex.Message, ResourcesHelper.GetResource("Res_Remind"), true);
                        }
                    });
                }
                return _ExportToSCVFileCommand;
            }
        }

        /// <summary>
        /// After a yes/no prompt that shows the selected count, it removes each selected row from
        /// the grid collection. Rows that have an ErrorMsg are also taken out of ErrowModels, and
        /// ErrorCount is reset each time. With nothing selected it does nothing and shows no
        /// prompt.
        /// </summary>
        ICommand removeCommand;
        public ICommand RemoveCommand
        {
            get
            {
                if (removeCommand == null)
                {
                    removeCommand = new RelayCommand(p =>
                    {
                        if (SelectionManagerWillApply.SelectedCount > 0)
                        {
                            if (WPFMessageBox.Show(string.Format(ResourcesHelper.GetResource("Res_AreYouSureYouWantToDeleteTheSelected") + "{0}" + ResourcesHelper.GetResource("Res_Term", WordsType.SpaceBefore), SelectionManagerWillApply.SelectedCount),
                                         ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.YesNo, MessageBoxImage.Question, true, false) == MessageBoxResult.Yes)
                            {
                                var items = SelectionManagerWillApply.GetSelectedItems<ImportReturnDataViewModel>();
                                foreach (var item in items)
                                {
                                    GivaBackVmCollection.Remove(item);
                                    if (!string.IsNullOrWhiteSpace(item.ErrorMsg))
                                    {
                                        ErrowModels.Remove(item);
                                        ErrorCount = ErrowModels.Count;
                                    }
                                }
                            }

                        }
                    });
                }
                return removeCommand;
            }
        }

        /// <summary>
        /// Passes its parameter straight to ExportData.ExportDataCommand; what gets exported
        /// depends on that parameter.
        /// </summary>
        ICommand _ExportErrorDataCommand;
        public ICommand ExportErrorDataCommand
        {
            get
            {
                if (_ExportErrorDataCommand == null)
                {
                    _ExportErrorDataCommand = new RelayCommand(
                        param =>
                        {
                            ExportData.ExportDataCommand.Execute(param);
                        });
                }
                return _ExportErrorDataCommand;
            }
        }

        /// <summary>
        /// The prompt counts only selected rows with a blank ErrorMsg, and only those rows are
        /// submitted, so selected error rows are silently skipped. If every selected row has an
        /// error, the prompt shows 0, and confirming passes an empty list that
        /// SyncRequestNC0005Data ignores. The submission runs in the background after the command
        /// returns.
        /// </summary>
        ICommand _BatchApplyAgreeCommand;
        public ICommand BatchApplyAgreeCommand
        {
            get
            {
                if (_BatchApplyAgreeCommand == null)
                {
                    _BatchApplyAgreeCommand = new RelayCommand(p =>
                    {
                        if (SelectionManagerWillApply.SelectedCount > 0)
                        {
                            if (WPFMessageBox.Show(string.Format(ResourcesHelper.GetResource("Res_AreYouSureYouWantToSubmitTheSelected", WordsType.SpaceAfter) + "{0}条归还数据", SelectionManagerWillApply.GetSelectedItems<ImportReturnDataViewModel>().Where(a => string.IsNullOrWhiteSpace(a.ErrorMsg)).Count()),
                                         ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.YesNo, MessageBoxImage.Question, true, false) == MessageBoxResult.Yes)
                            {
                                SyncRequestNC0005Data(SelectionManagerWillApply.GetSelectedItems<ImportReturnDataViewModel>().Where(a =>string.IsNullOrWhiteSpace(a.ErrorMsg)).ToList());
                            }
                        }
                    });
                }
                return _BatchApplyAgreeCommand;
            }
        }
        ICommand _ImportCSVFileCommand;

        public ICommand ImportCSVFileCommand
        {
            get
            {
                if (_ImportCSVFileCommand == null)
                {
                    // Runs as an async command, so the awaits below keep the UI responsive while
                    // rows are processed.
                    _ImportCSVFileCommand = new AsyncCommand<object>(async p =>
                    {
                        try
                        {
                            System.Windows.Forms.OpenFileDialog myDialog = new System.Windows.Forms.OpenFileDialog();
                            myDialog.DefaultExt = ("*.csv");
                            myDialog.AddExtension = (true);
                            myDialog.Filter = ("csv files|*.csv");
                            myDialog.CheckPathExists = (true);
                            myDialog.Title = ("Res_Import");
                            if (myDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK && myDialog.FileName != null)
                            {
                                // A null result means the file was rejected in ReadCSVFile; only a
                                // log entry records that, and the user sees no message.
                                var returns = ReadCSVFile(myDialog.FileName);
                                //后台请求处理返还导入结果并展示数据
                                if (returns != null && returns.Count() > 0)
                                {
                                    // Counts rows from 1 in file order as they are checked; error
                                    // rows get this number as RowIndex.
                                    var rowIndex = 0;
                                    var validModels = new List<ImportReturnDataViewModel>();
                                    // Same object as ErrowModels, so adds here reach the bound
                                    // collection and the error view.
                                    var errorModels = ErrowModels;
                                    foreach (var mod in returns)
                                    {
                                        // Each failed check adds one CRLF-ended line, so one row
                                        // can report several problems at once.
                                        StringBuilder sb = new StringBuilder();
                                        rowIndex++;
                                        if (string.IsNullOrWhiteSpace(mod.AcctType))
                                        {
                                            sb.Append("账户类型不能为空");
                                            sb.Append("\r\n");
                                        }
                                        if (string.IsNullOrWhiteSpace(mod.FundAccount))
                                        {
                                            sb.Append("账户不能为空");
                                            sb.Append("\r\n");
                                        }
                                        // Account checks run only when an account list exists and
                                        // is not empty. A row must name a listed account, that
                                        // account must be marked valid, and its AcctType must
                                        // equal the row's; each failure adds its own message.
                                        if (ExistenceAccountComprehensiveInfo?.GetAccountList() != null && ExistenceAccountComprehensiveInfo.GetAccountList().Count > 0)
                                        {
                                            if (ExistenceAccountComprehensiveInfo?.GetAccountList().Find(a=>a.Account == mod.FundAccount)!=null)
                                            {
                                                if(ExistenceAccountComprehensiveInfo?.GetAccountList().Find(a => a.Account == mod.FundAccount).IsAccountValide == true)
                                                {
                                                    if(ExistenceAccountComprehensiveInfo?.GetAccountList().Find(a => a.Account == mod.FundAccount).AcctType!= mod.AcctType)
                                                    {
                                                        sb.Append($"账户[{mod.FundAccount}]的账户类型输入有误");
                                                        sb.Append("\r\n");
                                                    }
                                                }
                                                else
                                                {
                                                    sb.Append($"账户[{mod.FundAccount}]未登录");
                                                    sb.Append("\r\n");
                                                }
                                            }
                                            else
                                            {
                                                sb.Append($"账户[{mod.FundAccount}]不存在或者未登录");
                                                sb.Append("\r\n");
                                            }
                                        }
                                        if (string.IsNullOrWhiteSpace(mod.CompactNo))
                                        {
                                            sb.Append("合约编号不能为空");
                                            sb.Append("\r\n");
                                        }
                                        // A contract number holding a capital "E" is treated as
                                        // bad input.
                                        if (!string.IsNullOrWhiteSpace(mod.CompactNo) && mod.CompactNo.Contains("E"))
                                        {
                                            sb.Append("合约编号输入有误");
                                            sb.Append("\r\n");
                                        }
                                        if (string.IsNullOrWhiteSpace(mod.ReturnQty))
                                        {
                                            sb.Append("归还数量不能为空");
                                            sb.Append("\r\n");
                                        }
                                        // A quantity such as "0" or "12.5" passes the blank check
                                        // but fails here when IsIntergerNonZero rejects it.
                                        if (!string.IsNullOrWhiteSpace(mod.ReturnQty)&& !SecuritiesLendingHelper.IsIntergerNonZero(mod.ReturnQty))
                                        {
                                            sb.Append("归还数量必须为整数");
                                            sb.Append("\r\n");
                                        }
                                        // Any message marks the row as an error. The trailing CRLF
                                        // is trimmed from ErrorMsg, so two problems read as two
                                        // lines, and the row is shown in the grid at once. Rows
                                        // with no message wait for the contract query.
                                        if (sb.ToString().Length>0)
                                        {
                                            mod.ReturnMsg = "模板参数有误";
                                            mod.RowIndex = rowIndex;
                                            mod.ErrorMsg = sb.ToString().Trim('\r', '\n');
                                            errorModels.Add(mod);
                                            ErrorCount = errorModels.Count;
                                            await Application.Current.Dispatcher.BeginInvoke(() =>
                                            {
                                                GivaBackVmCollection.Add(mod);
                                            });
                                        }
                                        else
                                        {
                                            validModels.Add(mod);
                                        }
                                    }
                                    // Each row that passed is checked against the server with
                                    // RequestNC0009Data in its own Task.Run, started 20 ms apart.
                                    // Every result is applied on the UI thread, so rows appear in
                                    // the grid in reply order, not file order.
                                    if (validModels.Count > 0)
                                    {
                                        List<Task> tasks = new List<Task>();
                                        for (var i = 0; i < validModels.Count; i++)
                                        {
                                            ImportReturnDataViewModel tempmodel = validModels[i];
                                            int tmpRowIndex = rowIndex;
                                            await Task.Delay(20);
                                            var task = Task.Run(async () =>
                                            {
                                                try
                                                {
                                                    var resultTuple = await RequestNC0009Data(tempmodel);
                                                    // All changes to the row, ErrowModels, ErrorCount
                                                    // and GivaBackVmCollection for this reply happen on
                                                    // the dispatcher.
                                                    await Application.Current.Dispatcher.BeginInvoke(() =>
                                                    {
                                                        try
                                                        {
                                                            if (resultTuple.Item1 == 0)
                                                            {
                                                                // A successful query with no records means the
                                                                // contract does not exist for that account. The
                                                                // message names the account and contract and speaks
                                                                // of target source contracts or borrowed contracts
                                                                // depending on IsTargetSourceContract.
                                                                if (resultTuple.Item3 == null || resultTuple.Item3.Count == 0)
                                                                {
                                                                    StringBuilder sb = new StringBuilder();
                                                                    if (IsTargetSourceContract)
                                                                    {
                                                                        sb.Append($"信用账户[ {tempmodel.FundAccount} ]的目标券源合约中不存在[ {tempmodel.CompactNo} ]这个合约编号");
                                                                    }
                                                                    else
                                                                    {
                                                                        sb.Append($"信用账户[ {tempmodel.FundAccount} ]的借入合约中不存在[ {tempmodel.CompactNo} ]这个合约编号");
                                                                    }
                                            
                                                                    tempmodel.RowIndex = tmpRowIndex;
                                                                    tempmodel.ErrorMsg = sb.ToString().Trim('\r', '\n');
                                                                    tempmodel.ReturnMsg = "模板参数有误";
                                                                    errorModels.Add(tempmodel);
                                                                    ErrorCount = errorModels.Count;
                                                                    GivaBackVmCollection.Add(tempmodel);
                                                                }
                                                                else
                                                                {
                                                                    try
                                                                    {
                                                                        // The first returned record replaces the CSV's stock
                                                                        // code and contract number. The code goes through
                                                                        // the same pad-and-exchange steps as ReadCSVLine and
                                                                        // keeps the raw value if they throw.
                                                                        string symbol = WHelper.PadSymbol(resultTuple.Item3[0].StockCode.Trim());
                                                                        tempmodel.StockCode = WHelper.AppendExchange(symbol, true, true);
                                                                        tempmodel.StockName = WHelper.GetCommodityName(tempmodel.StockCode);
                                                                    }
                                                                    catch (Exception)
                                                                    {
                                                                        tempmodel.StockCode = resultTuple.Item3[0].StockCode;
                                                                        tempmodel.StockName = WHelper.GetCommodityName(tempmodel.StockCode);
                                                                    }
                                                                    tempmodel.CompactNo = resultTuple.Item3[0].CompactNo;
                                                                    GivaBackVmCollection.Add(tempmodel);
                                                                }
                                                            }
                                                            else
                                                            {
                                                                // A failed query puts "code-message" into ErrorMsg
                                                                // and marks the row as a template-parameter error.
                                                                StringBuilder sb = new StringBuilder();
                                                                sb.Append($"{resultTuple.Item1}-{resultTuple.Item2}");
                                                                sb.Append("\r\n");
                                                                tempmodel.RowIndex = tmpRowIndex;
                                                                tempmodel.ErrorMsg = sb.ToString().Trim('\r', '\n');
                                                                tempmodel.ReturnMsg = "模板参数有误";
                                                                errorModels.Add(tempmodel);
                                                                ErrorCount = errorModels.Count;
                                                                GivaBackVmCollection.Add(tempmodel);
                                                            }
                                                        }
                                                        catch (Exception ex)
                                                        {
                                                            // Any exception while applying a reply still adds
                                                            // the row, as a processing error, so it does not
                                                            // vanish from the grid.
                                                            tempmodel.RowIndex = tmpRowIndex;
                                                            tempmodel.ErrorMsg = "UI更新异常: " + ex.Message;
                                                            tempmodel.ReturnMsg = "处理异常";
                                                            errorModels.Add(tempmodel);
                                                            ErrorCount = errorModels.Count;
                                                            GivaBackVmCollection.Add(tempmodel);
                                                        }
                                                    });
                                                }
                                                catch (Exception ex)
                                                {
                                                    // An exception thrown by the query itself is
                                                    // recorded on the row through the dispatcher, so one
                                                    // failing request does not stop the other rows.
                                                    await Application.Current.Dispatcher.BeginInvoke(() =>
                                                    {
                                                        tempmodel.RowIndex = tmpRowIndex;
                                                        tempmodel.ErrorMsg = "请求异常: " + ex.Message;
                                                        tempmodel.ReturnMsg = "请求失败";
                                                        errorModels.Add(tempmodel);
                                                        ErrorCount = errorModels.Count;
                                                        GivaBackVmCollection.Add(tempmodel);
                                                    });
                                                }
                                            });

                                            tasks.Add(task);
                                        }
                                    }

                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // Errors from the file dialog, from reading the file (for example a
                            // row with too few columns) or from the local checks end the import
                            // and are shown to the user.
                            WPFMessageBox.Show(ex.Message, ResourcesHelper.GetResource("Res_Remind"), true);
                        }
                    });
                }
                return _ImportCSVFileCommand;
            }
        }
    }
}
