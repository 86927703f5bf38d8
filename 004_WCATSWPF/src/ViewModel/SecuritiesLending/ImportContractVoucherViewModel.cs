/*
 * Imports securities-lending voucher rows from a 10-column CSV file, validates each row, looks up
 * fee rates for the rows that pass, and submits selected error-free rows as agreement
 * applications. ImportCSVFileCommand reads the file through ReadCSVFile and ReadCSVLine, then adds
 * every row to ContractVoucherVmCollection, the collection behind AgreeMarginWillApplyView and
 * SelectionManagerWillApply; rows that fail also go to ErrowModels. Rates come from
 * ResponseNC0201Data, and rows in bid mode (BID_FLAG "1") get their pre-occupation rate from
 * UpdateBidPreRate, which caches a per-account qualification. BatchApplyAgreeCommand passes the
 * selected rows to SyncRequestNC0003Data, which calls RequestNC0003Data once per row and writes
 * the outcome to Ret_Msg. When a row's rates are first loaded, handlers are subscribed that
 * recompute the rates after its bid flag or contract type changes.
 */
using CATSBizManager_CSharp;
using CefSharp;
using DynamicData;
using MessageBoxUtils;
using Microsoft.Win32;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Net.Http;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using System.Windows.Xps.Serialization;
using System.Xml.Linq;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Xml.XPath;
using WCATSCS;
using WCATSCS.Utils.CSVFile;
using WCATSWPF;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Common.Commands;
using WCATSWPF.DataModel;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Base;
using WCATSWPF.ViewModel.Trade;
using ZeroMQ;
using Task = System.Threading.Tasks.Task;
using DynamicResourceHelper = System.ResourcesHelper;


namespace WCATSWPF.ViewModel.SecuritiesLending
{
    /// <summary>
    /// Screen logic for bulk voucher import and apply. It keeps one main row collection, one error
    /// collection and one account-info object, and every command and event handler below reads or
    /// updates these.
    /// </summary>
    public class ImportContractVoucherViewModel : CloseableViewModel
    {

        /// <summary>
        /// Backing field for the account source used during validation. Its GetAccountList result
        /// decides whether an account exists, is logged in and has the stated account type.
        /// </summary>
        AccountComprehensiveInfoViewModel _AccountComprehensiveInfo;
        public AccountComprehensiveInfoViewModel AccountComprehensiveInfo
        {
            get
            {
                return _AccountComprehensiveInfo;
            }

            set
            {
                if (_AccountComprehensiveInfo != value)
                {
                    _AccountComprehensiveInfo = value;
                    OnPropertyChanged("AccountComprehensiveInfo");
                }
            }
        }

        /// <summary>
        /// Lock provider taken in ResponseNC0201Data while the successful result tuple is built.
        /// </summary>
        private CollectionSynchronization ColSync { get; set; } = new CollectionSynchronization();
        /// <summary>
        /// Maps "acctType_account" to the qualification flag from QueryAgreeMarginQualification.
        /// Entries are never removed, so each account is queried at most once per view model unless
        /// concurrent callers race before the first write. A failed query is also stored, as "0".
        /// </summary>
        readonly ConcurrentDictionary<string, string> _BidPreRate0QualificationCache = new ConcurrentDictionary<string, string>();

        /// <summary>
        /// Null until OnLoad finds the grid. SyncRequestNC0003Data therefore uses ?. before
        /// ScrollIntoView, so submitting before load still works but scrolls nothing.
        /// </summary>
        DataGrid _datagrid;
        Grid _root;


        /// <summary>
        /// The order matters. Each view is created before its selection manager because the manager
        /// is built from that view and its SyncObject.
        /// </summary>
        public ImportContractVoucherViewModel()
        {
            // Default account source. A caller can replace it through the property, which raises
            // change notification.
            this.AccountComprehensiveInfo = new CreditAccountComprehensiveInfoViewModel();

            // The view wraps the collection instance present at this moment. Assigning a new
            // collection through LoanSharesCollection later leaves this view on the old one.
            LoanSharesCollectionView = SyncNeedListCollecitonView.SafeCreateView(LoanSharesCollection, new object());
            SelectionManager = new ItemsSelectionManager(LoanSharesCollectionView, LoanSharesCollectionView.SyncObject);

            // The apply view is built over the backing field _ContractVoucherVmCollection, not the
            // property. Rows added through ContractVoucherVmCollection appear here only while the
            // property still holds this same instance.
            AgreeMarginWillApplyView = SyncNeedListCollecitonView.SafeCreateView(_ContractVoucherVmCollection, new object());
            SelectionManagerWillApply = new ItemsSelectionManager(AgreeMarginWillApplyView, AgreeMarginWillApplyView.SyncObject);
            // BeginInvoke queues both EditCommand calls on the UI dispatcher, so they run after
            // the constructor returns rather than during it.
            Application.Current.Dispatcher.BeginInvoke(() =>
            {
                SelectionManager.EditCommand.Execute("0");
                SelectionManagerWillApply.EditCommand.Execute("0");
            });
            // Recomputes ValidCount on each selection change of the apply grid. Error state
            // changes alone do not refresh it until the selection changes again.
            SelectionManagerWillApply.SelectionChanged += SelectionManagerWillApply_SelectionChanged;


        }


        int validcount;
        /// <summary>
        /// Number of selected rows with a blank Error_Msg, meaning the rows BatchApplyAgreeCommand
        /// would actually submit.
        /// </summary>
        public int ValidCount
        {
            get { return validcount; }
            set { if (validcount != value) { validcount = value; OnPropertyChanged("ValidCount"); } }
        }

        void SelectionManagerWillApply_SelectionChanged()
        {
            // For example, if 5 rows are selected and 2 of them carry an Error_Msg, ValidCount
            // becomes 3.
            ValidCount = SelectionManagerWillApply.GetSelectedItems<ContractVoucherImportModel>().Where(a => string.IsNullOrWhiteSpace(a.Error_Msg)).Count();

        }

        /// <summary>
        /// 加载
        /// </summary>
        /// <param name="param"></param>
        protected override void OnLoad(object param)
        {
            // Expects the view's root Grid as the parameter and looks up the DataGrid named
            // "_datagrid" inside it. The error view is created only here, over errormodels and
            // guarded by the static ExportDataLock, so CollctionErrowView stays null until the
            // view has loaded.
            _root = param as Grid;

            _datagrid = WPFHelper.FindElement<FrameworkElement>(_root, "_datagrid") as DataGrid;
            base.OnLoad(param);

            CollctionErrowView = SyncNeedListCollecitonView.SafeCreateView(errormodels, ExportDataLock);
        }
        /// <summary>
        /// Every imported row lands here, whether it passed or failed validation or the rate
        /// lookup. Error_Msg is what separates the rows that can be submitted from the ones that
        /// cannot.
        /// </summary>
        ObservableCollection<ContractVoucherImportModel> _ContractVoucherVmCollection = new ObservableCollection<ContractVoucherImportModel>();
        public ObservableCollection<ContractVoucherImportModel> ContractVoucherVmCollection
        {
            get => _ContractVoucherVmCollection; set
            {
                if (_ContractVoucherVmCollection != value)
                {
                    _ContractVoucherVmCollection = value;
                    OnPropertyChanged("ContractVoucherVmCollection");
                }
            }
        }

        SyncNeedListCollecitonView _ContractVoucherVmCollectionView;
        public SyncNeedListCollecitonView ContractVoucherVmCollectionView
        {
            get => _ContractVoucherVmCollectionView; set
            {
                if (_ContractVoucherVmCollectionView != value)
                {
                    _ContractVoucherVmCollectionView = value;
                    OnPropertyChanged("ContractVoucherVmCollectionView");
                }
            }
        }
        public ItemsSelectionManager SelectionManager { get; set; }
        public ItemsSelectionManager SelectionManagerWillApply { get; set; }

        SyncNeedListCollecitonView agreeMarginWillApplyView;
        public SyncNeedListCollecitonView AgreeMarginWillApplyView { get => agreeMarginWillApplyView; set { if (agreeMarginWillApplyView != value) { agreeMarginWillApplyView = value; OnPropertyChanged("AgreeMarginWillApplyView"); } } }

        SyncNeedListCollecitonView _LoanSharesCollectionView;
        public SyncNeedListCollecitonView LoanSharesCollectionView
        {
            get => _LoanSharesCollectionView; set
            {
                if (_LoanSharesCollectionView != value)
                {
                    _LoanSharesCollectionView = value;
                    OnPropertyChanged("LoanSharesCollectionView");
                }
            }
        }

        ObservableCollection<ContractVoucherImportModel> _LoanSharesCollection = new ObservableCollection<ContractVoucherImportModel>();
        public ObservableCollection<ContractVoucherImportModel> LoanSharesCollection
        {
            get => _LoanSharesCollection; set
            {
                if (_LoanSharesCollection != value)
                {
                    _LoanSharesCollection = value;
                    OnPropertyChanged("LoanSharesCollection");
                }
            }
        }

        #region  export

        /// <summary>
        /// Writes only when WHelper.EnsureDirectory reports the target directory as usable. The
        /// writer opens with append set to false, so an existing file is replaced. The GB2312
        /// encoding keeps the Chinese header text readable in tools that expect that code page.
        /// </summary>
        public static void WriteToCSVFile(string filePath, IEnumerable<ContractVoucherImportModel> finishs)
        {
            if (WHelper.EnsureDirectory(filePath))
            {
                using (StreamWriter file = new StreamWriter(filePath, false, Encoding.GetEncoding("gb2312")))
                {
                    foreach (string line in GetCsvData(finishs))
                    {
                        file.Write(line);
                    }
                }
            }
        }
        /// <summary>
        /// Builds the header line. Its ten fields, split only on ASCII commas (the full-width
        /// commas inside the brackets do not split), follow the same order ReadCSVLine reads:
        /// account type, account, stock code, agreement mode, term, quantity, date type, date,
        /// fee-rate type and bid rate.
        /// </summary>
        private static IEnumerable<string> GetCsvData(IEnumerable<ContractVoucherImportModel> finishs)
        {
            StringBuilder strB = new StringBuilder();
            strB.Append("账户类型[账户类型[C:信用集中交易，SHHTSC:HTS快速(上海信用)，SZHTSC:HTS快速(深圳信用)，SZA5C:深圳A5C，SHA5C:上海A5C，可在我的账户里查看],");

            strB.Append("账户,");
            strB.Append("股票代码,");
            strB.Append("约定模式[110B:实时，111B:预约,");
            strB.Append("融券期限[个券:[2-182天]，篮子:[1]],");
            strB.Append("申报数量,");
            strB.Append("约定日期类型[0:仅当日有效，1:该日(含)前有效],");
            strB.Append("约定日期[YYYYMMDD],");
            strB.Append("费率类型[0:普遍，1:竞价，3:折扣],");
            strB.Append("竞价费率(%)\n");


            // Yields at most one string, and only when ExportData.TryFlushBuff returns true with
            // the buffered text. Otherwise the enumeration is empty and the file is created
            // without content.
            if (ExportData.TryFlushBuff(strB, out string result, true))
            {

                yield return result;
            }

        }


        /// <summary>
        /// Parses the whole file into models. It throws when any row has a column count other than
        /// 10, and returns null when any row cannot become a model. Callers get either a complete
        /// list or nothing, never a partial import.
        /// </summary>
        public IEnumerable<ContractVoucherImportModel> ReadCSVFile(string filePath)
        {

            using (CSVReader reader = new CSVReader(filePath, ',', '"', true))
            {
                List<string[]> records = reader.Lines().ToList();
                if (records != null)
                {
                    List<string> allerror = new List<string>();
                    // Stops at the first row whose column count is wrong, so the exception message
                    // names the expected count only once, however many rows are malformed.
                    for (int i = 0; i < records.Count; i++)
                    {
                        //判断列数
                        if (records[i].Length != 10)
                        {
                            allerror.Add($"{DynamicResourceHelper.GetResource("Res_TheNumberOfColumnsInTheFileContentDoesNotMeetTheRequirementsThe")}{10}{DynamicResourceHelper.GetResource("Res_ColumnData")}");
                            break;
                        }
                    }
                    if (allerror.Count > 0)
                    {
                        // The resulting message is a localized heading, a CRLF, then the collected
                        // lines. The import command's catch shows it in a message box.
                        throw new Exception(string.Format(DynamicResourceHelper.GetResource("Res_WrongDataFormatTheDetailsAreAsFollows") + "\r\n{0}", string.Join("\r\n", allerror)));
                    }
                    // Every row, including the first, is mapped through ReadCSVLine in file order.
                    // The list index therefore matches the row order used later for RowIndex.
                    List<ContractVoucherImportModel> result = records.Select(tokens => ReadCSVLine(tokens)).ToList();

                    // A single null model aborts the whole import. The file name is logged and
                    // null is returned, which the import command treats the same as an empty file.
                    foreach (ContractVoucherImportModel tempmodel in result)
                    {
                        if (tempmodel == null)
                        {
                            WHelper.AppendEventLog(Const.LogLevel.Error, $"Import File {Path.GetFileName(filePath)} Wrong content: wrong number of columns or wrong type of field");
                            return null;
                        }
                    }

                    return result;
                }
                else
                {

                    return null;
                }
            }

        }
        /// <summary>
        /// Copies the ten trimmed tokens into a new model by position. Tokens are not validated
        /// here; ImportCSVFileCommand checks them afterwards. Null input gives a null model, which
        /// makes ReadCSVFile reject the file.
        /// </summary>
        ContractVoucherImportModel ReadCSVLine(string[] tokens)
        {
            if (tokens == null)
            {

                return null;
            }
            ContractVoucherImportModel model = new ContractVoucherImportModel();
            model.ACC_TYPE = tokens[0].Trim();
            model.ACCOUNT = tokens[1].Trim();
            try
            {
                // First tries to normalize the code with PadSymbol and AppendExchange and look up
                // its name. If either step throws, the raw trimmed code is kept and looked up
                // instead, so an unrecognized code still produces a row.
                string tempcode = tokens[2].Trim().PadSymbol();
                model.SECU_CODE = tempcode.AppendExchange(true, true);
                model.SECU_NAME = WCATSWPF.Helper.WHelper.GetCommodityName(model.SECU_CODE);
            }
            catch (Exception)
            {
                model.SECU_CODE = tokens[2].Trim();
                model.SECU_NAME = WHelper.GetCommodityName(model.SECU_CODE);
            }
            model.BUSI_CODE = tokens[3].Trim();
            model.SL_DAYS = tokens[4].Trim();
            model.ORDER_QTY = tokens[5].Trim();
            model.APP_DATE_TYPE = tokens[6].Trim();

            model.APP_DATE_TYPE = model.APP_DATE_TYPE;
            model.APP_DATE = tokens[7].Trim();
            model.BID_FLAG = tokens[8].Trim();

            // IsCanInputBidRate is a single flag for the whole view model, not per row. Any
            // imported row with BID_FLAG "1" clears it, and nothing in this method sets it back.
            if (model.BID_FLAG == "1")
            {
                IsCanInputBidRate = false;
            }
            // The rate stays a string here. The import validation decides later whether it must be
            // numeric, below 100, or absent, depending on BID_FLAG.
            model.SL_RATE = tokens[9].Trim();
            return model;
        }
        #endregion

        //system Operation
        #region

        RelayCommand _ExportToSCVFileCommand;
        /// <summary>
        /// Lazily creates one RelayCommand. It asks for a target path and passes the current
        /// ContractVoucherVmCollection to WriteToCSVFile.
        /// </summary>
        public ICommand ExportToSCVFileCommand
        {
            get
            {
                if (_ExportToSCVFileCommand == null) _ExportToSCVFileCommand = new RelayCommand((p) =>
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
                            Title = "Res_Export",
                        };
                        // Cancelling the dialog does nothing. Only an OK result with a file name
                        // writes the file and confirms with a message box.
                        if (saveFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK && saveFileDialog.FileName != null)
                        {

                            WriteToCSVFile(saveFileDialog.FileName, this.ContractVoucherVmCollection);
                            WPFMessageBox.Show(DynamicResourceHelper.GetResource("Res_SavedToFolder"), DynamicResourceHelper.GetResource("Res_Remind"), true);

                        }

                    }
                    catch (Exception ex)
                    {
                        // Any failure from directory checks, encoding lookup or file access is
                        // reported in a message box, not rethrown.
                        WPFMessageBox.Show(ex.Message, DynamicResourceHelper.GetResource("Res_Remind"), true);
                    }
                });
                return _ExportToSCVFileCommand;
            }
        }

        ICommand removeCommand;
        /// <summary>
        /// Deletes the selected rows of the apply grid after a Yes/No confirmation that shows the
        /// selected count. Nothing happens when the selection is empty.
        /// </summary>
        public ICommand RemoveCommand
        {
            get
            {
                if (removeCommand == null)
                    removeCommand = new RelayCommand((p) =>
                    {
                        if (this.SelectionManagerWillApply.SelectedCount > 0)
                        {
                            if (WPFMessageBox.Show(string.Format(DynamicResourceHelper.GetResource("Res_AreYouSureYouWantToDeleteTheSelected") + "{0}" + DynamicResourceHelper.GetResource("Res_Term"), this.SelectionManagerWillApply.SelectedCount), DynamicResourceHelper.GetResource("Res_Remind"), MessageBoxButton.YesNo, MessageBoxImage.Question, true) == MessageBoxResult.Yes)
                            {
                                // Each row leaves the main collection. Rows carrying an Error_Msg
                                // also leave ErrowModels, and ErrorCount is recounted after each
                                // such removal so the badge matches the error list.
                                foreach (ContractVoucherImportModel item in this.SelectionManagerWillApply.GetSelectedItems<ContractVoucherImportModel>())
                                {
                                    this.ContractVoucherVmCollection.Remove(item);
                                    if (!string.IsNullOrWhiteSpace(item.Error_Msg))
                                    {
                                        this.ErrowModels.Remove(item);
                                        this.ErrorCount = this.ErrowModels.Count;
                                    }

                                }

                            }
                        }
                    });
                return removeCommand;
            }
        }

        ICommand _BatchApplyAgreeCommand;
        /// <summary>
        /// Submits selected rows after confirmation. Rows with a non-blank Error_Msg are silently
        /// excluded from both the prompt count and the submission.
        /// </summary>
        public ICommand BatchApplyAgreeCommand
        {
            get
            {
                if (_BatchApplyAgreeCommand == null)
                    _BatchApplyAgreeCommand = new RelayCommand((p) =>
                    {
                        if (this.SelectionManagerWillApply.SelectedCount > 0)
                        {
                            // The number in the prompt can be smaller than SelectedCount. For
                            // example, 4 selected rows with 1 error give a prompt for 3 vouchers.
                            if (WPFMessageBox.Show(string.Format(DynamicResourceHelper.GetResource("Res_AreYouSureYouWantToSubmitTheSelected") + "{0}条约券数据", this.SelectionManagerWillApply.GetSelectedItems<ContractVoucherImportModel>().Where(a => string.IsNullOrWhiteSpace(a.Error_Msg)).Count()), DynamicResourceHelper.GetResource("Res_Remind"), MessageBoxButton.YesNo, MessageBoxImage.Question, true) == MessageBoxResult.Yes)
                            {
                                // ToList takes a snapshot of the qualifying rows, so later
                                // selection changes do not alter what is submitted.
                                // SyncRequestNC0003Data is async void and returns here before the
                                // requests finish.
                                SyncRequestNC0003Data(SelectionManagerWillApply.GetSelectedItems<ContractVoucherImportModel>().Where(a => string.IsNullOrWhiteSpace(a.Error_Msg)).ToList());

                            }
                        }
                    });
                return _BatchApplyAgreeCommand;
            }
        }


        SyncNeedListCollecitonView collectionerrorView;
        /// <summary>
        /// View over errormodels, created in OnLoad, exposing the rows that failed validation or
        /// the rate lookup.
        /// </summary>
        public SyncNeedListCollecitonView CollctionErrowView { get => collectionerrorView; set { if (collectionerrorView != value) { collectionerrorView = value; OnPropertyChanged("CollctionErrowView"); } } }
        /// <summary>
        /// Shared error list. The import, removal and rate-lookup paths all add or remove rows here
        /// and then set ErrorCount from its Count.
        /// </summary>
        ObservableCollection<ContractVoucherImportModel> errormodels = new ObservableCollection<ContractVoucherImportModel>();
        public ObservableCollection<ContractVoucherImportModel> ErrowModels { get => errormodels; set { if (errormodels != value) { errormodels = value; OnPropertyChanged("ErrowModels"); } } }

        int errorcount;
        /// <summary>
        /// Mirrors ErrowModels.Count. Every path that changes the list assigns this right after.
        /// </summary>
        public int ErrorCount { get => errorcount; set { if (errorcount != value) { errorcount = value; OnPropertyChanged("ErrorCount"); } } }



        ICommand _ImportCSVFileCommand;

        /// <summary>
        /// Asynchronous import flow. Pick a file, read it, validate every row synchronously and add
        /// failures at once, then query rates for valid rows in background tasks that add each row
        /// to the grid when its answer arrives.
        /// </summary>
        public ICommand ImportCSVFileCommand
        {
            get
            {
                if (_ImportCSVFileCommand == null)
                    _ImportCSVFileCommand = new AsyncCommand<object>(async (p) =>
                    {
                        try
                        {
                            System.Windows.Forms.OpenFileDialog selectdlg = new System.Windows.Forms.OpenFileDialog()
                            {
                                DefaultExt = "*.csv",
                                AddExtension = true,
                                Filter = "csv files|*.csv",
                                CheckPathExists = true,
                                Title = "Res_Import",
                            };
                            if (selectdlg.ShowDialog() == System.Windows.Forms.DialogResult.OK && selectdlg.FileName != null)
                            {
                                IEnumerable<ContractVoucherImportModel> exampledata = ReadCSVFile(selectdlg.FileName);
                                // A null result, from a bad row or an empty file, ends the import
                                // with no message. A column-count exception goes to the catch
                                // below instead.
                                if (exampledata != null && exampledata.Count() > 0)
                                {
                                    int rowIndex = 0;
                                    var validModels = new List<ContractVoucherImportModel>();
                                    // errorModels is an alias of the ErrowModels instance, so
                                    // additions through it are the same additions the error view
                                    // sees.
                                    var errorModels = ErrowModels;
                                    var validRows = new List<int>();

                                    foreach (ContractVoucherImportModel tempmodel in exampledata)
                                    {
                                        StringBuilder msgB = new StringBuilder();
                                        // After this line rowIndex is one more than
                                        // currentRowIndex, and the row numbers recorded below use
                                        // rowIndex. The first data row is therefore stored as 1,
                                        // the second as 2.
                                        int currentRowIndex = rowIndex++;

                                        #region 验证CSV文件

                                        // Each failed check appends one message line to msgB, and
                                        // a row fails when msgB ends up non-empty. Checks do not
                                        // stop at the first problem, so one row can collect
                                        // several messages.
                                        if (string.IsNullOrWhiteSpace(tempmodel.ACC_TYPE))
                                        {
                                            msgB.Append($"账户类型不能为空");
                                            msgB.Append("\r\n");

                                        }
                                        if (string.IsNullOrWhiteSpace(tempmodel.ACCOUNT))
                                        {
                                            msgB.Append($"账户不能为空");
                                            msgB.Append("\r\n");

                                        }
                                        if (!string.IsNullOrWhiteSpace(tempmodel.ACCOUNT) && !string.IsNullOrWhiteSpace(tempmodel.ACC_TYPE))
                                        {
                                            // The account checks run only when the account source
                                            // returns a non-empty list. With no list available,
                                            // any non-blank account and type pass this stage.
                                            if (AccountComprehensiveInfo?.GetAccountList() != null && AccountComprehensiveInfo.GetAccountList().Count > 0)
                                            {
                                                // In order: the account must be in the list,
                                                // IsAccountValide must be true (otherwise the row is
                                                // reported as not logged in), and the listed
                                                // AcctType must equal the file's account type.
                                                if (AccountComprehensiveInfo?.GetAccountList().Find(a => a.Account == tempmodel.ACCOUNT) != null)
                                                {
                                                    if (AccountComprehensiveInfo?.GetAccountList().Find(a => a.Account == tempmodel.ACCOUNT).IsAccountValide ?? false)
                                                    {
                                                        if (AccountComprehensiveInfo?.GetAccountList().Find(a => a.Account == tempmodel.ACCOUNT).AcctType != tempmodel.ACC_TYPE)
                                                        {
                                                            msgB.Append($"账户[{tempmodel.ACCOUNT}]的账户类型输入有误");
                                                            msgB.Append("\r\n");
                                                        }
                                                    }
                                                    else
                                                    {
                                                        msgB.Append($"账户[{tempmodel.ACCOUNT}]未登录");
                                                        msgB.Append("\r\n");
                                                    }

                                                }
                                                else
                                                {
                                                    msgB.Append($"账户[{tempmodel.ACCOUNT}]不存在或者未登录");
                                                    msgB.Append("\r\n");
                                                }

                                            }

                                        }
                                        // Only blankness is checked for the stock code. An unknown
                                        // code passes here and is left to the rate query to
                                        // reject.
                                        if (string.IsNullOrWhiteSpace(tempmodel.SECU_CODE))
                                        {
                                            msgB.Append($"股票代码不能为空,请重新检查输入的CSV文档");
                                            msgB.Append("\r\n");

                                        }


                                        if (string.IsNullOrWhiteSpace(tempmodel.BUSI_CODE))
                                        {
                                            msgB.Append($"约定模式不能为空");
                                            msgB.Append("\r\n");

                                        }
                                        if (!string.IsNullOrWhiteSpace(tempmodel.BUSI_CODE))
                                        {
                                            // Only the two agreement modes from the template
                                            // header, 110B and 111B, are accepted, and the
                                            // comparison is case-sensitive.
                                            if (tempmodel.BUSI_CODE != "110B" && tempmodel.BUSI_CODE != "111B")
                                            {
                                                msgB.Append($"约定模式输入有误");
                                                msgB.Append("\r\n");
                                            }
                                        }

                                        if (string.IsNullOrWhiteSpace(tempmodel.SL_DAYS))
                                        {
                                            msgB.Append($"融券期限不能为空");
                                            msgB.Append("\r\n");

                                        }
                                        // A term that fails
                                        // SecuritiesLendingHelper.IsIntergerNonZero gets the "must
                                        // be an integer" message, and the range check below is
                                        // skipped for it.
                                        if (!string.IsNullOrWhiteSpace(tempmodel.SL_DAYS) && !SecuritiesLendingHelper.IsIntergerNonZero(tempmodel.SL_DAYS))
                                        {
                                            msgB.Append($"融券期限必须为整数");
                                            msgB.Append("\r\n");

                                        }
                                        if (!string.IsNullOrWhiteSpace(tempmodel.SL_DAYS) && SecuritiesLendingHelper.IsIntergerNonZero(tempmodel.SL_DAYS))
                                        {
                                            // The accepted range is 2 to 182 inclusive. For
                                            // example, "1" and "183" are rejected and "30" passes.
                                            if (int.Parse(tempmodel.SL_DAYS) < 2 || int.Parse(tempmodel.SL_DAYS) > 182)
                                            {
                                                msgB.Append($"融券期限必须大于等于2小于等于182");
                                                msgB.Append("\r\n");

                                            }

                                        }

                                        if (string.IsNullOrWhiteSpace(tempmodel.ORDER_QTY))
                                        {
                                            msgB.Append($"申报数量不能为空");
                                            msgB.Append("\r\n");

                                        }
                                        if (!string.IsNullOrWhiteSpace(tempmodel.ORDER_QTY) && !SecuritiesLendingHelper.IsIntergerNonZero(tempmodel.ORDER_QTY))
                                        {
                                            msgB.Append($"申报数量必须为整数");
                                            msgB.Append("\r\n");

                                        }
                                        if (!string.IsNullOrWhiteSpace(tempmodel.ORDER_QTY) && SecuritiesLendingHelper.IsIntergerNonZero(tempmodel.ORDER_QTY))
                                        {
                                            // The quantity must be a multiple of 100. For example,
                                            // "300" passes and "250" is rejected, since 250 % 100
                                            // = 50.
                                            if (int.Parse(tempmodel.ORDER_QTY) % 100 != 0)
                                            {
                                                msgB.Append($"申报数量必须为100的正整数倍");
                                                msgB.Append("\r\n");

                                            }

                                        }

                                        if (string.IsNullOrWhiteSpace(tempmodel.APP_DATE_TYPE))
                                        {
                                            msgB.Append($"约定日期类型不能为空");
                                            msgB.Append("\r\n");

                                        }
                                        if (!string.IsNullOrWhiteSpace(tempmodel.APP_DATE_TYPE))
                                        {
                                            // The date type must be exactly "0" or "1", matching
                                            // the template's two options.
                                            if (tempmodel.APP_DATE_TYPE != "0" && tempmodel.APP_DATE_TYPE != "1")
                                            {
                                                msgB.Append($"约定日期类型输入有误");
                                                msgB.Append("\r\n");
                                            }

                                        }

                                        if (string.IsNullOrWhiteSpace(tempmodel.APP_DATE))
                                        {
                                            msgB.Append($"约定日期不能为空");
                                            msgB.Append("\r\n");

                                        }
                                        // The date must pass SecuritiesLendingHelper.IsDate; the
                                        // template header shows the expected layout as YYYYMMDD.
                                        if (!string.IsNullOrWhiteSpace(tempmodel.APP_DATE) && !SecuritiesLendingHelper.IsDate(tempmodel.APP_DATE))
                                        {
                                            msgB.Append($"约定日期格式输入有误");
                                            msgB.Append("\r\n");

                                        }

                                        if (string.IsNullOrWhiteSpace(tempmodel.BID_FLAG))
                                        {
                                            msgB.Append($"费率类型不能为空");
                                            msgB.Append("\r\n");

                                        }
                                        //费率类型[0:普遍，1:竞价，3:折扣]
                                        if (!string.IsNullOrWhiteSpace(tempmodel.BID_FLAG))
                                        {
                                            // Only "0", "1" and "3" are accepted as fee-rate type,
                                            // matching the header.
                                            if (tempmodel.BID_FLAG != "0" && tempmodel.BID_FLAG != "1" && tempmodel.BID_FLAG != "3")
                                            {
                                                msgB.Append($"费率类型输入有误");
                                                msgB.Append("\r\n");
                                            }

                                        }

                                        // The bid rate is tied to the fee-rate type. With BID_FLAG
                                        // "1" it is required and must be numeric; with any other
                                        // flag the column must be left blank.
                                        if (tempmodel.BID_FLAG == "1")
                                        {
                                            if (string.IsNullOrWhiteSpace(tempmodel.SL_RATE))
                                            {
                                                msgB.Append($"竞价费率不能为空");
                                                msgB.Append("\r\n");

                                            }
                                            if (!tempmodel.SL_RATE.IsDoubleNotNaN())
                                            {
                                                msgB.Append($"竞价费率必须为数字");
                                                msgB.Append("\r\n");

                                            }
                                        }
                                        else
                                        {
                                            if (!string.IsNullOrWhiteSpace(tempmodel.SL_RATE))
                                            {
                                                msgB.Append($"费率类型非竞价模式不能输入竞价费率");
                                                msgB.Append("\r\n");
                                            }
                                        }

                                        // The upper bound applies only to bid rows. For example,
                                        // "99.5" passes and "100" is rejected, while a value of
                                        // 100 on a non-bid row already fails the blank-rate rule
                                        // above.
                                        if (tempmodel.SL_RATE.IsDoubleNotNaN() && decimal.Parse(tempmodel.SL_RATE) >= 100)
                                        {
                                            if (tempmodel.BID_FLAG == "1")
                                            {
                                                msgB.Append($"竞价费率必须小于100");
                                                msgB.Append("\r\n");
                                            }

                                        }
                                        #endregion  验证CSV文件

                                        // A failed row gets its message lines, trimmed of CR and
                                        // LF at both ends, plus a fixed Ret_Msg. It goes into the
                                        // error list immediately and into the main grid through
                                        // the dispatcher.
                                        if (msgB.ToString().Length > 0)
                                        {
                                            // 错误处理
                                            tempmodel.Ret_Msg = "模板参数有误";
                                            tempmodel.RowIndex = rowIndex;
                                            tempmodel.Error_Msg = msgB.ToString().Trim(new char[] { '\r', '\n' });
                                            errorModels.Add(tempmodel);
                                            ErrorCount = errorModels.Count;
                                            // Awaiting the BeginInvoke operation lets the loop
                                            // continue only after the row is in the collection, so
                                            // failed rows appear in file order.
                                            await Application.Current.Dispatcher.BeginInvoke(() =>
                                            {
                                                this.ContractVoucherVmCollection.Add(tempmodel);
                                            });
                                        }


                                        else
                                        {
                                            // Valid rows are held back with their 1-based row
                                            // numbers. They enter the grid only after their rate
                                            // lookup finishes, so their order in the grid follows
                                            // response order, not file order.
                                            validModels.Add(tempmodel);
                                            validRows.Add(rowIndex);
                                        }

                                    }
                                    // 处理验证通过的
                                    if (validModels.Count > 0)
                                    {
                                        var tasks = new List<Task>();

                                        // One background task is started per valid row.
                                        // validModels and validRows share an index, so
                                        // validRows[i] is the row number of validModels[i].
                                        for (int i = 0; i < validModels.Count; i++)
                                        {
                                            ContractVoucherImportModel tempmodel = validModels[i];
                                            int currentRowIndex = validRows[i];
                                            
                                            // Spaces the starts 20 ms apart. For example, 50 valid
                                            // rows take about one second just to start all
                                            // queries.
                                            await Task.Delay(20);

                                            // The rate query runs off the UI thread. Everything
                                            // that touches the row, the error list or the grid is
                                            // marshalled back through Dispatcher.BeginInvoke.
                                            var task = Task.Run(async () =>
                                            {
                                                try
                                                {
                                                    var result = await ResponseNC0201Data(tempmodel);
                                                    await Application.Current.Dispatcher.BeginInvoke(() =>
                                                    {
                                                        try
                                                        {
                                                            // Success means code 0 and a non-null payload. Any
                                                            // other outcome goes to the else branch with the
                                                            // returned code and message.
                                                            if (result?.Item1 == 0 && result?.Item3 != null)
                                                            {
                                                                tempmodel.FareWay = result.Item3.BID_FLAG;
                                                                // A row imported as discount type ("3") is rejected
                                                                // when the service's fee way is not "3". It is added
                                                                // as an error row and processing of that row ends.
                                                                if (tempmodel.BID_FLAG == "3" && "3" != tempmodel.FareWay)
                                                                {
                                                                    StringBuilder msgBB = new StringBuilder();
                                                                    msgBB.Append($"折扣券未查询到费率");
                                                                    msgBB.Append("\r\n");
                                                                    tempmodel.RowIndex = currentRowIndex;
                                                                    tempmodel.Error_Msg = msgBB.ToString().Trim(new char[] { '\r', '\n' });
                                                                    tempmodel.Ret_Msg = "模板参数有误";
                                                                    errorModels.Add(tempmodel);
                                                                    ErrorCount = errorModels.Count;
                                                                    this.ContractVoucherVmCollection.Add(tempmodel);
                                                                    return;
                                                                }
                                                                // Loads the service rates into the editable rate
                                                                // set. Both FeeRate and BidRate start from the
                                                                // service's SL_RATE.
                                                                tempmodel.CurrentRateViewMod.FeeRate = result.Item3.SL_RATE;
                                                                tempmodel.CurrentRateViewMod.PostRate = result.Item3.PENALTY_RATE;
                                                                tempmodel.CurrentRateViewMod.DisRate = result.Item3.DisRate;
                                                                tempmodel.CurrentRateViewMod.PreRate = result.Item3.SUB_FEE_RATE;
                                                                tempmodel.CurrentRateViewMod.BidRate = result.Item3.SL_RATE;

                                                                // The clone must be taken before the switch below.
                                                                // The discount and normal cases restore values from
                                                                // LastRateViewMod, which would otherwise hold the
                                                                // values this switch overwrites.
                                                                tempmodel.LastRateViewMod = (RateViewModel)tempmodel.CurrentRateViewMod.Clone();
                                                                // Subscribed once here, when the rates first load.
                                                                // These handlers recompute the rates later when the
                                                                // user edits the row's contract type or bid flag.
                                                                tempmodel.ContractTypeChangedEvent += Vm_ContractTypeChangedEvent;
                                                                tempmodel.BidFlagChangedEvent += Tempmodel_BidFlagChangedEvent;
                                                                if (tempmodel.FareWay == "3")
                                                                {
                                                                    // The discount option "3" is offered only when the
                                                                    // service reports fee way "3"; otherwise only "0"
                                                                    // and "1" can be chosen.
                                                                    tempmodel.BidYesOrNoTypeList = EFareWayAndBidType.FilteFareWayAndBidTypeDic(false, "0", "1", "3");
                                                                }
                                                                else
                                                                {
                                                                    tempmodel.BidYesOrNoTypeList = EFareWayAndBidType.FilteFareWayAndBidTypeDic(false, "0", "1");
                                                                }

                                                                // Sets the rates the row will be submitted with. Bid
                                                                // uses the file's rate, discount uses the discount
                                                                // rate for both pre-occupation and fee, and normal
                                                                // restores the service's own values.
                                                                switch (tempmodel.BID_FLAG)
                                                                {
                                                                    case "1":
                                                                        tempmodel.CurrentRateViewMod.BidRateChangedEvent += CurrentRateViewMod_BidRateChangedEvent;
                                                                        tempmodel.CurrentRateViewMod.BidRate = tempmodel.SL_RATE;
                                                                        tempmodel.CurrentRateViewMod.PreRate = tempmodel.SL_RATE;
                                                                        // UpdateBidPreRate is async void. The row is added
                                                                        // to the grid before the pre-occupation rate is
                                                                        // refined, and the refined value replaces the file
                                                                        // rate when its query answers.
                                                                        UpdateBidPreRate(tempmodel);

                                                                        break;
                                                                    case "3":
                                                                        tempmodel.CurrentRateViewMod.BidRate = string.Empty;
                                                                        tempmodel.CurrentRateViewMod.PreRate = tempmodel.LastRateViewMod.DisRate;
                                                                        tempmodel.CurrentRateViewMod.FeeRate = tempmodel.LastRateViewMod.DisRate;
                                                                        break;

                                                                    case "0":
                                                                        tempmodel.CurrentRateViewMod.BidRate = string.Empty;
                                                                        tempmodel.CurrentRateViewMod.PreRate = tempmodel.LastRateViewMod.PreRate;
                                                                        tempmodel.CurrentRateViewMod.FeeRate = tempmodel.LastRateViewMod.FeeRate;
                                                                        break;

                                                                }

                                                                // 成功处理
                                                                this.ContractVoucherVmCollection.Add(tempmodel);
                                                            }
                                                            else
                                                            {
                                                                // 验证失败处理
                                                                StringBuilder msgBB = new StringBuilder();
                                                                // The error text is "code-message". For example, a
                                                                // null service reply from ResponseNC0201Data shows
                                                                // as -1 followed by the "no agreed lending rate
                                                                // found" text for the code.
                                                                msgBB.Append($"{result?.Item1}-{result?.Item2}");
                                                                msgBB.Append("\r\n");
                                                                tempmodel.RowIndex = currentRowIndex;
                                                                tempmodel.Error_Msg = msgBB.ToString().Trim(new char[] { '\r', '\n' });
                                                                tempmodel.Ret_Msg = "模板参数有误";
                                                                errorModels.Add(tempmodel);
                                                                ErrorCount = errorModels.Count;
                                                                this.ContractVoucherVmCollection.Add(tempmodel);
                                                            }
                                                        }
                                                        catch (Exception ex)
                                                        {
                                                            // An exception while applying the result to the row
                                                            // still leaves the row visible, as an error row,
                                                            // instead of losing it.
                                                            tempmodel.RowIndex = currentRowIndex;
                                                            tempmodel.Error_Msg = $"UI更新异常: {ex.Message}";
                                                            tempmodel.Ret_Msg = "处理异常";
                                                            errorModels.Add(tempmodel);
                                                            ErrorCount = errorModels.Count;
                                                            this.ContractVoucherVmCollection.Add(tempmodel);
                                                        }
                                                    });


                                                }
                                                catch (Exception ex)
                                                {

                                                    // Covers exceptions thrown by ResponseNC0201Data
                                                    // itself. The row is still added, marked as a failed
                                                    // request with the exception message.
                                                    await Application.Current.Dispatcher.BeginInvoke(() =>
                                                    {
                                                        // 请求异常处理
                                                        tempmodel.RowIndex = currentRowIndex;
                                                        tempmodel.Error_Msg = $"请求异常: {ex.Message}";
                                                        tempmodel.Ret_Msg = "请求失败";
                                                        errorModels.Add(tempmodel);
                                                        ErrorCount = errorModels.Count;
                                                        this.ContractVoucherVmCollection.Add(tempmodel);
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
                            // Catches failures from the dialog and the file read, including the
                            // column-count exception. Errors inside the background tasks are
                            // handled in those tasks.
                            WPFMessageBox.Show(ex.Message, DynamicResourceHelper.GetResource("Res_Remind"), true);
                        }
                    });
                return _ImportCSVFileCommand;
            }
        }

        /// <summary>
        /// Backing field; it starts true, so bid-rate input is allowed until a bid row is imported
        /// or selected.
        /// </summary>
        bool isCaninputBidRate = true;
        /// <summary>
        /// 能不能修改竞价费率
        /// </summary>
        public bool IsCanInputBidRate { get => isCaninputBidRate; set { if (isCaninputBidRate != value) { isCaninputBidRate = value; OnPropertyChanged("IsCanInputBidRate"); } } }



        ContractVoucherImportModel _CurrentSelectItem;
        /// <summary>
        /// Row the user has selected. CurrentRateViewMod_BidRateChangedEvent acts on this row, not
        /// on the row whose rate raised the event.
        /// </summary>
        public ContractVoucherImportModel CurrentSelectItem
        {
            get => this._CurrentSelectItem;
            set => this.UpdateProperty(ref this._CurrentSelectItem, value);
        }

        /// <summary>
        /// Runs when a row's BID_FLAG changes. It switches the rate set between bid, discount and
        /// normal using the snapshot in LastRateViewMod and toggles the view-wide IsCanInputBidRate
        /// flag.
        /// </summary>
        void Tempmodel_BidFlagChangedEvent(object sender, EventArgs e)
        {
            ContractVoucherImportModel tempmodel = sender as ContractVoucherImportModel;
            if (tempmodel != null)
            {
                switch (tempmodel.BID_FLAG)
                {
                    case "1":
                        // Bid mode listens for bid-rate edits so the pre-occupation rate follows
                        // them. The other two cases unsubscribe so their edits no longer trigger a
                        // recalculation.
                        tempmodel.CurrentRateViewMod.BidRateChangedEvent += CurrentRateViewMod_BidRateChangedEvent;
                        this.IsCanInputBidRate = false;

                        // Bid mode restores the service bid rate from the snapshot, starts the
                        // pre-occupation rate equal to it, then asks UpdateBidPreRate for the
                        // priced value.
                        tempmodel.CurrentRateViewMod.BidRate = tempmodel.LastRateViewMod.BidRate;
                        tempmodel.CurrentRateViewMod.PreRate = tempmodel.CurrentRateViewMod.BidRate;
                        UpdateBidPreRate(tempmodel);
                        break;
                    case "3":
                        tempmodel.CurrentRateViewMod.BidRateChangedEvent -= CurrentRateViewMod_BidRateChangedEvent;
                        this.IsCanInputBidRate = true;

                        // Discount mode uses the snapshot's discount rate as both fee rate and
                        // pre-occupation rate, and clears the bid rate.
                        tempmodel.CurrentRateViewMod.FeeRate = tempmodel.LastRateViewMod.DisRate;
                        tempmodel.CurrentRateViewMod.PreRate = tempmodel.LastRateViewMod.DisRate;
                        tempmodel.CurrentRateViewMod.BidRate = string.Empty;
                        break;
                    case "0":
                        tempmodel.CurrentRateViewMod.BidRateChangedEvent -= CurrentRateViewMod_BidRateChangedEvent;
                        this.IsCanInputBidRate = true;

                        // Normal mode restores fee, pre-occupation and penalty rates from the
                        // snapshot and clears the bid rate.
                        tempmodel.CurrentRateViewMod.FeeRate = tempmodel.LastRateViewMod.FeeRate;
                        tempmodel.CurrentRateViewMod.PreRate = tempmodel.LastRateViewMod.PreRate;
                        tempmodel.CurrentRateViewMod.PostRate = tempmodel.LastRateViewMod.PostRate;
                        tempmodel.CurrentRateViewMod.BidRate = string.Empty;
                        tempmodel.CurrentRateViewMod.BidRateChangedEvent -= CurrentRateViewMod_BidRateChangedEvent;
                        break;
                }
            }
        }

        //BID_Flag 0:费率方式由系统定（不涉及竞价费率）
        //1:费率方式由系统定（涉及竞价费率）
        //3:折扣费率，由系统定（涉及折扣率）
        private void CurrentRateViewMod_BidRateChangedEvent(object sender, EventArgs e)
        {
            // Recomputes only when a row is selected and that row is in bid mode. Edits on any
            // other row's RateViewModel fall back to the selected row.
            if (sender is RateViewModel && CurrentSelectItem != null)
            {
                if (CurrentSelectItem.BID_FLAG == "1")
                {
                    UpdateBidPreRate(CurrentSelectItem);
                }
            }
        }

        /// <summary>
        /// 约券预占费率0是否需要权限
        /// </summary>
        /// <param name="acctType"></param>
        /// <param name="account"></param>
        /// <returns></returns>
        private async Task<string> GetBidPreRate0QualificationAsync(string acctType, string account)
        {
            // Returns "1" or another flag string for whether the account may use a zero bid
            // pre-occupation rate. Blank input, a failed query and an exception all yield "0",
            // which UpdateBidPreRate treats as no permission.
            if (string.IsNullOrWhiteSpace(acctType) || string.IsNullOrWhiteSpace(account))
            {
                return "0";
            }

            string cacheKey = acctType + "_" + account;
            // Cache hit example: account type "C" and account "A1" give the key "C_A1"; once
            // stored, later rows for that account return without a remote call.
            if (_BidPreRate0QualificationCache.TryGetValue(cacheKey, out var cachedResult))
            {
                return cachedResult;
            }

            try
            {
                // A reply counts as usable only when it is non-null, its code is 0 and it carries
                // a payload; in every other case the code and message are logged and "0" is used.
                var retUserInfo = await CATSAwaitAdapter.QueryAgreeMarginQualification(acctType, account);
                string result = "0";

                if (retUserInfo != null && retUserInfo.nRetCode == 0 && retUserInfo?.retVal != null)
                {
                    result = retUserInfo.retVal.BidPreRate0Qualification;
                }
                else
                {
                    WHelper.AppendEventLog(Const.LogLevel.Error, $"QueryAgreeMarginQualification error for {account}: {retUserInfo?.nRetCode}-{retUserInfo?.sErrorMsg}");
                }

                // The result is cached whether it came from the service or defaulted to "0", so an
                // account whose query failed keeps "0" for the life of this view model.
                _BidPreRate0QualificationCache[cacheKey] = result;
                return result;
            }
            catch (Exception ex)
            {
                WHelper.AppendEventLog(Const.LogLevel.Error, $"QueryAgreeMarginQualification exception for {account}: {ex.Message}");
                // Exceptions are cached as "0" as well, so the query is not retried for that
                // account.
                _BidPreRate0QualificationCache[cacheKey] = "0";
                return "0";
            }
        }

        /// <summary>
        /// 更新竞价预占费
        /// </summary>
        /// <param name="tempmodel"></param>
        private async void UpdateBidPreRate(ContractVoucherImportModel tempmodel)
        {
            // Sets PreRate for bid rows. A blank bid rate copies through, an account without
            // qualification "1" copies the bid rate, and a qualified account gets the priced rate
            // from the pricing-strategy query. Failures are logged and leave PreRate unchanged.
            if (tempmodel == null || tempmodel.BID_FLAG != "1")
            {
                return;
            }

            // 竞价费率为空时，竞价预占费率 = 竞价费率
            if (string.IsNullOrWhiteSpace(tempmodel.CurrentRateViewMod.BidRate))
            {
                // With a blank bid rate, the pre-occupation rate becomes blank as well.
                tempmodel.CurrentRateViewMod.PreRate = tempmodel.CurrentRateViewMod.BidRate;
                return;
            }

            try
            {
                // 检查账户是否有查询竞价预占费率0的权限
                string bidPreRate0Qualification = await GetBidPreRate0QualificationAsync(tempmodel.ACC_TYPE, tempmodel.ACCOUNT);
                // Any value other than "1", including the "0" used for failures, means the bid
                // rate itself is used as the pre-occupation rate.
                if (bidPreRate0Qualification != "1")
                {
                    // 无权限时，设置竞价预占费率 = 竞价费率
                    tempmodel.CurrentRateViewMod.PreRate = tempmodel.CurrentRateViewMod.BidRate;
                    return;
                }

                // 有权限时调用定价阶梯查询接口
                string acctType = tempmodel.ACC_TYPE;
                string account = tempmodel.ACCOUNT;
                string secucode = tempmodel.SECU_CODE;
                // The market code is "1" for codes whose exchange extracts as SH and "0" for
                // anything else.
                string secumarket = secucode.ExtractExchange() == "SH" ? "1" : "0";
                string deadline = tempmodel.SL_DAYS;
                string utype = tempmodel.BUSI_CODE;
                string currency = "Stock";
                string bidRate = tempmodel.CurrentRateViewMod.BidRate;

                // The third argument is passed as null, and the currency is fixed to "Stock".
                var retPricing = await CATSAwaitAdapter.QueryTPricingStrategyBidPreRate(
                    acctType, account, null, secucode, secumarket, deadline, utype, currency, bidRate);

                // The priced rate is applied only on a successful reply and only if the row is
                // still in bid mode, since the user may change the flag while the query is in
                // flight.
                if (retPricing != null && retPricing.nRetCode == 0 && retPricing?.retVal != null)
                {
                    // 查询成功且仍为竞价模式时，修改竞价预占费
                    if (tempmodel.BID_FLAG == "1")
                    {
                        await Application.Current.Dispatcher.BeginInvoke(() =>
                        {
                            // Formats with two decimals on the UI thread. For example, a returned
                            // 1.5 becomes "1.50".
                            tempmodel.CurrentRateViewMod.PreRate = retPricing.retVal.PreRate.ToString("0.00");
                            
                        });
                        return;
                    }
                    
                }
                // Reached when the query failed or the row left bid mode before the reply arrived.
                // Both cases log the same message.
                WHelper.AppendEventLog(Const.LogLevel.Error, $"QueryTPricingStrategyBidPreRate error :{retPricing?.nRetCode}-{retPricing?.sErrorMsg}");
            }
            catch (Exception ex)
            {
                WHelper.AppendEventLog(Const.LogLevel.Error, $"QueryTPricingStrategyBidPreRate exception :{ex.Message}");
            }
        }


        ICommand _ExportErrorDataCommand;
        /// <summary>
        /// Static lock shared by every instance of this view model, passed as the sync object of
        /// the error view created in OnLoad.
        /// </summary>
        private static readonly object ExportDataLock = new object();

        public ICommand ExportErrorDataCommand
        {
            get
            {
                if (_ExportErrorDataCommand == null)
                    _ExportErrorDataCommand = new RelayCommand((param) =>
                    {
                        // Delegates export of the error rows to ExportData.ExportDataCommand,
                        // passing the command parameter through unchanged.
                        ExportData.ExportDataCommand.Execute(param);
                    });
                return _ExportErrorDataCommand;
            }
        }

        /// <summary>
        /// Runs when a row's contract type changes. It re-queries the rates, refreshes the rate set
        /// and snapshot, and re-subscribes the handlers. Query exceptions are logged and leave the
        /// row as it was.
        /// </summary>
        async void Vm_ContractTypeChangedEvent(object sender, EventArgs e)
        {
            ContractVoucherImportModel tempmodel = sender as ContractVoucherImportModel;
            if (tempmodel != null)
            {
                Tuple<int, string, ContractVoucherInputViewModel> result;
                try
                {
                    result = await ResponseNC0201Data(tempmodel);
                }
                catch (Exception ex)
                {
                    WHelper.AppendEventLog(Const.LogLevel.Error, $"QueryCreditAgreeMarginFeeRate exception :{ex.Message}");
                    return;
                }

                // On a failed or empty reply nothing on the row changes. Only a code of 0 with a
                // payload refreshes the rates.
                if (result?.Item1 == 0 && result?.Item3 != null)
                {
                    tempmodel.FareWay = result.Item3.BID_FLAG;
                    tempmodel.CurrentRateViewMod.FeeRate = result.Item3.SL_RATE;
                    tempmodel.CurrentRateViewMod.PreRate = result.Item3.SUB_FEE_RATE;
                    tempmodel.CurrentRateViewMod.PostRate = result.Item3.PENALTY_RATE;
                    tempmodel.CurrentRateViewMod.BidRate = result.Item3.SL_RATE;
                    tempmodel.CurrentRateViewMod.DisRate = result.Item3.DisRate;
                    // The new snapshot is taken after the fresh service values are copied in, so
                    // later bid-flag switches restore these values.
                    tempmodel.LastRateViewMod = (RateViewModel)tempmodel.CurrentRateViewMod.Clone();
                    // The handlers are added on every successful run, in addition to any
                    // subscriptions made earlier for the same row.
                    tempmodel.CurrentRateViewMod.BidRateChangedEvent += CurrentRateViewMod_BidRateChangedEvent;
                    tempmodel.BidFlagChangedEvent += Tempmodel_BidFlagChangedEvent;
                    if (tempmodel.FareWay == "3")
                    {
                        tempmodel.BidYesOrNoTypeList = EFareWayAndBidType.FilteFareWayAndBidTypeDic(false, "0", "1", "3");
                    }
                    else
                    {
                        tempmodel.BidYesOrNoTypeList = EFareWayAndBidType.FilteFareWayAndBidTypeDic(false, "0", "1");
                    }
                    // BID_FLAG is read here, before the assignment below, so the bid-rate branch
                    // follows the flag the row had when the event fired.
                    if (tempmodel.BID_FLAG != "1")
                    {
                        tempmodel.CurrentRateViewMod.BidRate = string.Empty;
                    }
                    else
                    {
                        tempmodel.CurrentRateViewMod.BidRate = tempmodel.LastRateViewMod.BidRate;
                        UpdateBidPreRate(tempmodel);
                    }
                    // Whatever the previous flag was, the row ends in flag "0" once fresh rates
                    // have been loaded.
                    tempmodel.BID_FLAG = "0";

                }
            }
        }

        /// <summary>
        /// Queries the agreed lending fee rate for one row and returns (code, message, payload).
        /// The code is 0 with the payload on success, -1 with a message when the service returns
        /// null, and otherwise the service's code and error text.
        /// </summary>
        async Task<Tuple<int, string, ContractVoucherInputViewModel>> ResponseNC0201Data(ContractVoucherImportModel inputmod)
        {
            int days = 0;
            // The term is sent as 0 when it is blank or fails the integer check, so invalid terms
            // still produce a request.
            if (!string.IsNullOrWhiteSpace(inputmod?.SL_DAYS))
            {
                if (SecuritiesLendingHelper.IsIntergerNonZero(inputmod?.SL_DAYS))
                {
                    days = int.Parse(inputmod?.SL_DAYS);
                }
            }
            // The market is "1" when the code's exchange extracts as SH, "0" otherwise; the last
            // query argument is passed as an empty string.
            string secuMarket = inputmod.SECU_CODE.ExtractExchange() == "SH" ? "1" : "0";
            CRetVal<ContractVoucherInputViewModel> result = await CATSAwaitAdapter.QueryCreditAgreeMarginFeeRate(inputmod.ACC_TYPE, inputmod.ACCOUNT, secuMarket, inputmod.SECU_CODE, inputmod.BUSI_CODE, days, "");
            if (result == null)
            {
                return new Tuple<int, string, ContractVoucherInputViewModel>(-1, $"标的[{inputmod.SECU_CODE}]查询不到约定融券费率", null);
            }
            if (result.nRetCode == 0)
            {
                // The success tuple is built while holding the ColSync lock.
                lock (ColSync.GetCollectionSyncLock())
                {
                    return new Tuple<int, string, ContractVoucherInputViewModel>(0, string.Empty, result.retVal);
                }
            }
            return new Tuple<int, string, ContractVoucherInputViewModel>(result.nRetCode, result.sErrorMsg, null);
        }

        /// <summary>
        /// Submits each row as an agreement application on its own background task, records the
        /// result in Ret_Msg, and shows one summary of failures and successes after all tasks
        /// finish. It is async void, so callers do not wait for it.
        /// </summary>
        private async void SyncRequestNC0003Data(IList<ContractVoucherImportModel> listmods)
        {
            if (listmods != null && listmods.Count > 0)
            {
                int failcount = 0, successcount = 0;
                var tasks = new List<Task>();
                // A semaphore with one slot lets only one task at a time update a row's Ret_Msg
                // and the counters; the counters are also incremented with Interlocked.
                SemaphoreSlim semaphore = new SemaphoreSlim(1);

                for (int i = 0; i < listmods.Count; i++)
                {
                    ContractVoucherImportModel mod = listmods[i];
                    // Spaces the submissions 20 ms apart, so 100 rows take about two seconds just
                    // to start.
                    await Task.Delay(20);

                    var task = Task.Run(async () =>
                    {
                        try
                        {
                            // RequestNC0003Data returns a tuple instead of throwing for service
                            // errors; a non-zero Item1 counts as a failure.
                            var result = await RequestNC0003Data(mod);

                            // 异步获取信号量（不阻塞UI线程）
                            await semaphore.WaitAsync();
                            try
                            {
                                // Failures show "错误码:code,错误信息:message" in Ret_Msg, while
                                // successes show the message returned by RequestNC0003Data, which
                                // includes the application number.
                                if (result.Item1 != 0)
                                {
                                    Interlocked.Increment(ref failcount);
                                    mod.Ret_Msg = $"错误码:{result.Item1},错误信息:{result.Item2}";
                                }
                                else
                                {
                                    Interlocked.Increment(ref successcount);
                                    mod.Ret_Msg = result.Item2;
                                }
                            }
                            finally
                            {
                                semaphore.Release();
                            }

                            // Scrolls the grid to the row just answered, on the UI thread, so the
                            // user can follow progress.
                            await App.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                _datagrid?.ScrollIntoView(mod);

                            }));
                        }
                        catch (Exception ex)
                        {
                            // Exceptions count as failures, and the message is stored in Ret_Msg
                            // under the same semaphore.
                            await semaphore.WaitAsync();
                            try
                            {
                                Interlocked.Increment(ref failcount);
                                mod.Ret_Msg = "异常错误:" + ex.Message;
                            }
                            finally
                            {
                                semaphore.Release();
                            }

                        }
                    });

                    tasks.Add(task);
                }
                // Waits for every per-row task. For example, 3 rows with one non-zero code give a
                // summary of 1 failure and 2 successes.
                await Task.WhenAll(tasks);
                MessageBoxUtils.WPFMessageBox.Show($"约券结果: [失败= {failcount} 条],[成功= {successcount} 条]。", DynamicResourceHelper.GetResource("Res_Remind"), true);
            }
        }
        /// <summary>
        /// Converts the row to the typed arguments of DoCreditAgreeMarginApply and returns (code,
        /// message). Invalid numbers become 0 rather than stopping the request.
        /// </summary>
        private async Task<Tuple<int, string>> RequestNC0003Data(ContractVoucherImportModel mod)
        {
            string reqcode = string.Empty, reqMarket = string.Empty;
            int OrderQty = 0;//整数
            // Quantity and term are 0 unless they pass the non-zero integer check; rows submitted
            // from the grid have normally already passed stricter checks during import.
            if (!string.IsNullOrWhiteSpace(mod.ORDER_QTY) && SecuritiesLendingHelper.IsIntergerNonZero(mod.ORDER_QTY))
            {
                OrderQty = int.Parse(mod.ORDER_QTY);
            }
            int Deadline = 0;//整数
            if (!string.IsNullOrWhiteSpace(mod.SL_DAYS) && SecuritiesLendingHelper.IsIntergerNonZero(mod.SL_DAYS))
            {
                Deadline = int.Parse(mod.SL_DAYS);
            }


            // The code is sent without its exchange part, and the market is sent separately.
            reqcode = mod.SECU_CODE.RipExchange();
            // Here SZ maps to "0" and every other exchange to "1", whereas ResponseNC0201Data maps
            // SH to "1" and every other exchange to "0"; the two agree for SH and SZ codes.
            reqMarket = mod.SECU_CODE.ExtractExchange() == "SZ" ? "0" : "1";

            string bidflag = string.Empty;

            // When the service reported fee way "3", the discount flag is sent whatever the row's
            // own BID_FLAG is.
            if (mod.FareWay == "3")
            {
                bidflag = "3";
            }
            else
            {
                bidflag = mod.BID_FLAG;
            }

            // Each rate is parsed only when IsDoubleNotNaN accepts it; a blank bid rate, as set
            // for non-bid rows, is sent as 0.
            double bidrate = 0;//数字
            if (mod.CurrentRateViewMod.BidRate.IsDoubleNotNaN())
            {
                bidrate = double.Parse(mod.CurrentRateViewMod.BidRate);
            }

            double rate = 0;// 数字
            if (mod.CurrentRateViewMod.FeeRate.IsDoubleNotNaN())
            {
                rate = double.Parse(mod.CurrentRateViewMod.FeeRate);
            }
            double Presetrate = 0;// 数字
            if (mod.CurrentRateViewMod.PreRate.IsDoubleNotNaN())
            {
                Presetrate = double.Parse(mod.CurrentRateViewMod.PreRate);
            }
            double PenaltyRate = 0;// 数字
            if (mod.CurrentRateViewMod.PostRate.IsDoubleNotNaN()) 
            {
                PenaltyRate = double.Parse(mod.CurrentRateViewMod.PostRate);
            }

            // The remaining arguments after the penalty rate are passed as fixed empty strings,
            // false flags and 0.
            CRetVal<ContractVoucherInputViewModel> result = await CATSAwaitAdapter.DoCreditAgreeMarginApply(
                mod.ACC_TYPE,
                mod.ACCOUNT,
                reqMarket,
                reqcode,
                OrderQty,
                Deadline,
                mod.APP_DATE_TYPE,
                mod.APP_DATE,
                mod.BUSI_CODE,
                bidflag, bidrate,
                rate,
                Presetrate,
                PenaltyRate,
                string.Empty,
                string.Empty,
                false,
                false,
                string.Empty,
                0,
                string.Empty);
            // A null reply is reported as code -1 with a generic failure message.
            if (result == null)
            {
                return new Tuple<int, string>(-1, $"约券委托失败");
            }
            if (result.nRetCode == 0)
            {
                // Success carries the application number from the reply in the message shown in
                // Ret_Msg.
                return new Tuple<int, string>(0, "提交成功,委托编号为:" + result?.retVal?.AppNo);
            }
            // Non-zero codes are logged and returned with the service's own error text.
            WHelper.AppendEventLog(Const.LogLevel.Error, $"NewZZSvc_NC0003 message query error :{result.nRetCode}{result?.sErrorMsg}");

            return new Tuple<int, string>(result.nRetCode, result.sErrorMsg);

        }
        #endregion //system Operation
    }
}
