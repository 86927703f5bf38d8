/*
 * Imports margin agreement request rows from a CSV file, checks them, shows them in a grid, lets
 * the user remove or export rows, and submits the selected valid rows. ImportCSVFileCommand reads
 * the file through ReadCSVFile and ReadCSVLine and runs local field checks in the command itself.
 * It then starts one background task per passing row; each task queries the account's
 * qualification and the direct lending partners, fills in rate fields and derives FARE_RATE with
 * CalculateRete or Tempmodel_PublicLendRateChanged. Checked rows are added to
 * ContractVoucherVmCollection, and rows that failed a check also go to ErrowModels with Error_Msg
 * set. A blank Error_Msg is what later marks a row as submittable: BatchApplyAgreeCommand hands
 * such rows to SyncRequestNC0003Data, which calls RequestNC0003Data per row in parallel and writes
 * each outcome into Ret_Msg. OnLoad supplies the data grid used for scrolling, creates the error
 * view and hooks the selection handler that keeps ValidCount current.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Reactive.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Input;
using CATSBizManager_CSharp;
using DynamicData;
using MessageBoxUtils;
using WCATSCS.Utils.CSVFile;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.DataModel;
using WCATSWPF.Helper;
using WCATSWPF.View.Trade;
using WCATSWPF.ViewModel.Trade;
using Application = System.Windows.Application;
using DataGrid = System.Windows.Controls.DataGrid;

namespace WCATSWPF.ViewModel.SecuritiesLending;

public class ImportAgreeMarginTargetApplyViewModel : CloseableViewModel
{
    /// <summary>
    /// Created as a CreditAccountComprehensiveInfoViewModel in the constructor; its GetAccountList
    /// result is what the import checks each row's account and account type against.
    /// </summary>
    private AccountComprehensiveInfoViewModel _AccountComprehensiveInfo;

    public AccountComprehensiveInfoViewModel AccountComprehensiveInfo
    {
        get => _AccountComprehensiveInfo;
        set
        {
            if (_AccountComprehensiveInfo != value)
            {
                _AccountComprehensiveInfo = value;
                OnPropertyChanged(nameof(AccountComprehensiveInfo));
            }
        }
    }

    /// <summary>
    /// Holds the imported rows shown on the apply grid, both rows carrying an Error_Msg and rows
    /// ready to submit; AgreeMarginWillApplyView wraps it and ExportToSCVFileCommand writes it out.
    /// </summary>
    private ObservableCollection<ContractVoucherImportModel> _ContractVoucherVmCollection = new();

    public ObservableCollection<ContractVoucherImportModel> ContractVoucherVmCollection
    {
        get => _ContractVoucherVmCollection;
        set
        {
            if (_ContractVoucherVmCollection != value)
            {
                _ContractVoucherVmCollection = value;

                OnPropertyChanged(nameof(ContractVoucherVmCollection));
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
                OnPropertyChanged(nameof(Title));
            }
        }
    }

    private SyncNeedListCollecitonView _ContractVoucherVmCollectionView;

    public SyncNeedListCollecitonView ContractVoucherVmCollectionView
    {
        get => _ContractVoucherVmCollectionView;
        set
        {
            if (_ContractVoucherVmCollectionView != value)
            {
                _ContractVoucherVmCollectionView = value;

                OnPropertyChanged(nameof(ContractVoucherVmCollectionView));
            }
        }
    }
    /// <summary>
    /// View over _ContractVoucherVmCollection built in the constructor; SelectionManagerWillApply
    /// works on it, so its selection decides what RemoveCommand deletes and what
    /// BatchApplyAgreeCommand submits.
    /// </summary>
    private SyncNeedListCollecitonView agreeMarginWillApplyView;

    /// <summary>
    /// SelectionManager tracks selection on LoanSharesCollectionView and SelectionManagerWillApply
    /// on AgreeMarginWillApplyView; each is given its own view's SyncObject as the lock to use.
    /// </summary>
    public ItemsSelectionManager SelectionManager { get; set; }
    public ItemsSelectionManager SelectionManagerWillApply { get; set; }


    public SyncNeedListCollecitonView AgreeMarginWillApplyView
    {
        get => agreeMarginWillApplyView;
        set
        {
            if (agreeMarginWillApplyView != value)
            {
                agreeMarginWillApplyView = value;

                OnPropertyChanged(nameof(AgreeMarginWillApplyView));
            }
        }
    }
    private ObservableCollection<ContractVoucherImportModel> _LoanSharesCollection = new();
    private SyncNeedListCollecitonView _LoanSharesCollectionView;
    /// <summary>
    /// Looked up by name in OnLoad and used to scroll a row into view once its submit result is
    /// known; calls on it go through ?., so when the grid was not found the scrolling is skipped.
    /// </summary>
    private DataGrid _datagrid;
    private Grid _root;
    private CollectionSynchronization ColSync { get; set; } = new CollectionSynchronization();


    /// <summary>
    /// Created in the constructor over _LoanSharesCollection with a fresh lock object and then
    /// handed to SelectionManager.
    /// </summary>
    public SyncNeedListCollecitonView LoanSharesCollectionView
    {
        get => _LoanSharesCollectionView;
        set
        {
            if (_LoanSharesCollectionView != value)
            {
                _LoanSharesCollectionView = value;
                OnPropertyChanged(nameof(LoanSharesCollectionView));
            }
        }
    }
    public ObservableCollection<ContractVoucherImportModel> LoanSharesCollection
    {
        get => _LoanSharesCollection;
        set
        {
            if (_LoanSharesCollection != value)
            {
                _LoanSharesCollection = value;
                OnPropertyChanged(nameof(LoanSharesCollection));
            }
        }
    }
    /// <summary>
    /// Each view is created with its own new lock object, which the matching ItemsSelectionManager
    /// receives through SyncObject. The two EditCommand calls are queued with BeginInvoke, so they
    /// run on the dispatcher after the constructor has returned and both selection managers exist.
    /// </summary>
    public ImportAgreeMarginTargetApplyViewModel()
    {
        AccountComprehensiveInfo =
            new CreditAccountComprehensiveInfoViewModel();
        LoanSharesCollectionView =
            SyncNeedListCollecitonView.SafeCreateView(LoanSharesCollection, new object());
        SelectionManager = new ItemsSelectionManager(LoanSharesCollectionView, LoanSharesCollectionView.SyncObject);
        AgreeMarginWillApplyView =
            SyncNeedListCollecitonView.SafeCreateView(_ContractVoucherVmCollection, new object());
        SelectionManagerWillApply = new ItemsSelectionManager(AgreeMarginWillApplyView, AgreeMarginWillApplyView.SyncObject);
        Application.Current.Dispatcher.BeginInvoke(() =>
        {
            SelectionManager.EditCommand.Execute("0");
            SelectionManagerWillApply.EditCommand.Execute("0");
        });
    }

    protected override void OnLoad(object param)
    {
        // param is expected to be the view's root Grid; for any other type the as-cast leaves
        // _root null.
        _root = param as Grid;
        // The element named _datagrid is found inside the root and cast with as, so an element
        // that is not a DataGrid gives null here.
        _datagrid = WPFHelper.FindElement<FrameworkElement>(_root, "_datagrid") as DataGrid;
        base.OnLoad(param);
        // The error view uses the static ExportDataLock, so every instance of this view model
        // shares that one lock object for its error view.
        CollctionErrowView =
            SyncNeedListCollecitonView.SafeCreateView(errormodels, ExportDataLock);

        // Hooked here rather than in the constructor; from then on each selection change on the
        // apply grid recomputes ValidCount.
        SelectionManagerWillApply.SelectionChanged += SelectionManagerWillApply_SelectionChanged;
    }

    /// <summary>
    /// Static, so one lock object is shared by all instances; its initializer runs before any
    /// instance exists, so OnLoad always finds it set.
    /// </summary>
    private static readonly object ExportDataLock = new();
    private ICommand _ExportToSCVFileCommand;

    /// <summary>
    /// Writes nothing when WHelper.EnsureDirectory returns false. Otherwise the file is truncated
    /// (append is false) and written as UTF-8; StreamWriter with Encoding.UTF8 puts a byte order
    /// mark at the start. GetCsvData is a lazy iterator, so rows are formatted while the writer
    /// loops over it.
    /// </summary>
    public static void WriteToCSVFile(string filePath, IEnumerable<ContractVoucherImportModel> finishs)
    {
        if (WHelper.EnsureDirectory(filePath))
        {
            using StreamWriter writer = new StreamWriter(filePath, false, Encoding.UTF8);
            foreach (var line in GetCsvData(finishs))
            {
                writer.Write(line);
            }
        }
    }

    /// <summary>
    /// Builds the text in the same eleven-column order that ReadCSVLine reads back by index,
    /// account type first and lender name last, so an exported file can be imported again. The
    /// header is appended to the buffer even for a null or empty sequence.
    /// </summary>
    private static IEnumerable<string> GetCsvData(IEnumerable<ContractVoucherImportModel> finishs)
    {
        StringBuilder sb = new StringBuilder();
        // Each header cell lists its accepted values in brackets; these match the import checks,
        // such as 111B for the agreement mode and 2-182 days for the term.
        sb.Append("账户类型[账户类型[C:信用集中交易，SHHTSC:HTS快速(上海信用)，SZHTSC:HTS快速(深圳信用)，SZA5C:深圳A5C，SHA5C:上海A5C，可在我的账户里查看],");
        sb.Append("账户,");
        sb.Append("证券代码,");
        sb.Append("约定模式[111B:预约],");
        sb.Append("融券期限[个券:2-182天],");
        sb.Append("申报数量,");
        sb.Append("约定日期类型[0:仅当日有效],");
        sb.Append("约定日期[YYYYMMDD],");
        sb.Append("公募出借费率(%),");
        sb.Append("融券费率(%),");
        sb.Append("券源方");
        sb.Append("\n");
        if (finishs != null && finishs.Count() > 0)
        {
            foreach (ContractVoucherImportModel model in finishs)
            {
                // Values are appended as they stand in the header's column order: the fourth
                // column carries BUSI_CODE, the fifth SL_DAYS and the ninth PublicLendRate.
                sb.Append(model.ACC_TYPE).Append(",");
                sb.Append(model.ACCOUNT).Append(",");
                sb.Append(model.SECU_CODE).Append(",");
                sb.Append(model.BUSI_CODE).Append(",");
                sb.Append(model.SL_DAYS).Append(",");
                sb.Append(model.ORDER_QTY).Append(",");
                sb.Append(model.APP_DATE_TYPE).Append(",");
                sb.Append(model.APP_DATE).Append(",");
                sb.Append(model.PublicLendRate).Append(",");
                sb.Append(model.FARE_RATE).Append(",");
                sb.Append(model.CompanyName);
                sb.Append("\n");
                // Each row is offered to ExportData.TryFlushBuff with false, and a chunk is
                // yielded only when that call succeeds; the call after the loop passes true
                // instead.
                if (ExportData.TryFlushBuff(sb, out var data, false))
                    yield return data;
            }
        }
        if (ExportData.TryFlushBuff(sb, out var lastData, true))
            yield return lastData;
    }
    /// <summary>
    /// Returns the whole file's rows or null. The reader is built with a header row, matching the
    /// header GetCsvData writes. One bad line rejects the whole file: the error is logged with the
    /// file name and null is returned, which the import command treats the same as an empty file.
    /// </summary>
    public IEnumerable<ContractVoucherImportModel> ReadCSVFile(string filePath)
    {
        using var csvReader = new CSVReader(filePath: filePath, separator: ',', quote: '"', hasHeaderRow: true);

        // Materialized at once, so all reading happens while csvReader is still open inside this
        // method.
        var lines = csvReader.Lines().ToList();
        if (lines != null)
        {
            List<ContractVoucherImportModel> contractVouchers = lines.Select(tokens => ReadCSVLine(tokens)).ToList();
            // The check runs after every line has been parsed, so a bad last line still discards
            // all the good lines before it.
            foreach (ContractVoucherImportModel item in contractVouchers)
            {
                if (item == null) //这行已经有问题，所以整个文件都不处理了。
                {
                    WHelper.AppendEventLog(LogLevel.Error, $"Import File {Path.GetFileName(filePath)} Wrong content: wrong number of columns or wrong type of field");
                    return null;
                }
            }
            return contractVouchers;
        }
        return null;
    }
    /// <summary>
    /// Returns null when the line has fewer than eleven tokens; extra tokens are ignored. Fields
    /// are trimmed and copied by position. SUB_FARE_RATIO starts as a copy of the file's FARE_RATE
    /// string and is later sent as sArbFee by RequestNC0003Data.
    /// </summary>
    private ContractVoucherImportModel ReadCSVLine(string[] tokens)
    {
        if (tokens == null || tokens.Length < 11)
            return null;
        ContractVoucherImportModel model = new();
        model.ACC_TYPE = tokens[0].Trim();
        model.ACCOUNT = tokens[1].Trim();
        // The security code is padded and given its exchange; if either helper throws, the trimmed
        // raw code is kept and the name lookup is done on that instead.
        try
        {
            string numbercode = WHelper.PadSymbol(tokens[2].Trim());
            model.SECU_CODE = WHelper.AppendExchange(numbercode, true, true);
            model.SECU_NAME = WHelper.GetCommodityName(model.SECU_CODE);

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
        model.APP_DATE = tokens[7].Trim();
        model.PublicLendRate = tokens[8].Trim();
        model.FARE_RATE = tokens[9].Trim();
        model.SUB_FARE_RATIO = model.FARE_RATE;
        model.CompanyName = tokens[10].Trim();
        return model;
    }

    /// <summary>
    /// Exports all rows of _ContractVoucherVmCollection, including rows that carry an Error_Msg,
    /// not just the selection. The command is created on first read and reused after that. Any
    /// exception from the dialog or the write is shown in a message box instead of propagating.
    /// </summary>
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
                        SaveFileDialog exportDialog = new();
                        exportDialog.DefaultExt = "*.csv";
                        exportDialog.AddExtension = true;
                        exportDialog.Filter = "csv files|*.csv";
                        exportDialog.OverwritePrompt = true;
                        exportDialog.CheckPathExists = true;
                        exportDialog.Title = "Res_Export";
                        DialogResult ret = exportDialog.ShowDialog();
                        if (ret == DialogResult.OK)
                        {
                            var fileName = exportDialog.FileName;
                            if (fileName != null)
                            {
                                WriteToCSVFile(fileName, _ContractVoucherVmCollection);
                                WPFMessageBox.Show(ResourcesHelper.GetResource("Res_SavedToFolder"), ResourcesHelper.GetResource("Res_Remind"));
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        WPFMessageBox.Show(ex.Message, ResourcesHelper.GetResource("Res_Remind"));
                    }
                });
            }
            return _ExportToSCVFileCommand;
        }
    }
    private ICommand removeCommand;

    /// <summary>
    /// Does nothing without a selection. After the user confirms with Yes, each selected row leaves
    /// the apply grid, and a row with a non-blank Error_Msg is also taken out of ErrowModels, so
    /// ErrorCount drops by one for it. The prompt puts the selected count between two resource
    /// strings.
    /// </summary>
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
                        MessageBoxResult result = WPFMessageBox.Show(
                    string.Format(
                            ResourcesHelper.GetResource("Res_AreYouSureYouWantToDeleteTheSelected") + @"{0}" + ResourcesHelper.GetResource("Res_Term", WordsType.OperationHoldings),
                            SelectionManagerWillApply.SelectedCount), ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.YesNo, MessageBoxImage.Question);
                        if (result == MessageBoxResult.Yes)
                        {
                            foreach (var item in SelectionManagerWillApply.GetSelectedItems<ContractVoucherImportModel>())
                            {
                                // The same object instances come from the selection manager, so
                                // one item is removed from both the grid collection and the error
                                // list.
                                ContractVoucherVmCollection.Remove(item);
                                if (!string.IsNullOrWhiteSpace(item.Error_Msg))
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
    private ICommand _ExportErrorDataCommand;

    /// <summary>
    /// Delegates straight to ExportData.ExportDataCommand, passing the view's parameter through
    /// unchanged.
    /// </summary>
    public ICommand ExportErrorDataCommand
    {
        get
        {
            if (_ExportErrorDataCommand == null)
            {
                _ExportErrorDataCommand = new RelayCommand(param =>
                {
                    ExportData.ExportDataCommand.Execute(param);
                });
            }
            return _ExportErrorDataCommand;
        }
    }
    private ICommand _BatchApplyAgreeCommand;

    /// <summary>
    /// Only rows with a blank Error_Msg are counted in the prompt and submitted. Example: five rows
    /// selected, two with errors, so the prompt shows 3 and three rows are sent. If every selected
    /// row has an error, an empty list goes to SyncRequestNC0003Data, which returns at once.
    /// SyncRequestNC0003Data is async void, so the command returns before the requests finish.
    /// </summary>
    public ICommand BatchApplyAgreeCommand
    {
        get
        {
            if (_BatchApplyAgreeCommand == null)
            {
                _BatchApplyAgreeCommand = new RelayCommand(
                    p =>
                    {
                        if (SelectionManagerWillApply.SelectedCount > 0)
                        {
                            MessageBoxResult ret = WPFMessageBox.Show(
                            string.Format(
                                ResourcesHelper.GetResource("Res_AreYouSureYouWantToSubmitTheSelected", WordsType.OperationSecuritiesLending) + @"{0}条约券数据",
                                SelectionManagerWillApply.GetSelectedItems<ContractVoucherImportModel>().Where(a => string.IsNullOrWhiteSpace(a.Error_Msg)).Count()),
                             ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.YesNo, MessageBoxImage.Question);

                            if (ret == MessageBoxResult.Yes)
                            {
                                SyncRequestNC0003Data(SelectionManagerWillApply.GetSelectedItems<ContractVoucherImportModel>().Where(a => string.IsNullOrWhiteSpace(a.Error_Msg)).ToList());
                            }
                        }
                    }
                    );
            }
            return _BatchApplyAgreeCommand;
        }
    }
    /// <summary>
    /// Set to ErrowModels.Count after each add or remove in this class rather than following the
    /// collection by itself; any new code that changes ErrowModels has to set it too.
    /// </summary>
    private int errorcount;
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

                OnPropertyChanged(nameof(ErrorCount));
            }
        }
    }
    private SyncNeedListCollecitonView collectionerrorView;

    /// <summary>
    /// Created in OnLoad over errormodels, so it is null until the view has loaded.
    /// </summary>
    public SyncNeedListCollecitonView CollctionErrowView
    {
        get => collectionerrorView;
        set
        {
            if (collectionerrorView != value)
            {
                collectionerrorView = value;

                OnPropertyChanged(nameof(CollctionErrowView));
            }
        }
    }
    /// <summary>
    /// Rows that failed any check, local or server-side; each of them also appears in
    /// _ContractVoucherVmCollection. The import command copies this instance into a local at its
    /// start, so replacing it through the setter during an import leaves that import writing to the
    /// old list.
    /// </summary>
    private ObservableCollection<ContractVoucherImportModel> errormodels = new();

    public ObservableCollection<ContractVoucherImportModel> ErrowModels
    {
        get => errormodels;
        set
        {
            if (errormodels != value)
            {
                errormodels = value;

                OnPropertyChanged(nameof(ErrowModels));
            }
        }
    }
    /// <summary>
    /// Number of selected rows on the apply grid whose Error_Msg is blank, which is how many rows
    /// BatchApplyAgreeCommand would submit; in this class it is set only in
    /// SelectionManagerWillApply_SelectionChanged.
    /// </summary>
    private int validcount;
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

                OnPropertyChanged(nameof(ValidCount));
            }
        }
    }

    /// <summary>
    /// Uses the same blank-Error_Msg filter as BatchApplyAgreeCommand, so the count shown matches
    /// what would be submitted at the time of the selection change.
    /// </summary>
    private void SelectionManagerWillApply_SelectionChanged()
    {
        ValidCount = SelectionManagerWillApply.GetSelectedItems<ContractVoucherImportModel>().Where(a => string.IsNullOrWhiteSpace(a.Error_Msg)).Count();
    }


    private ICommand _ImportCSVFileCommand;
    /// <summary>
    /// Works in two phases. The first loop runs all local checks on each row: a row with any
    /// failure is added at once to the errors and the grid, and a clean row is set aside in
    /// tempmodels. The second loop starts one Task.Run per clean row, 20 ms apart, and each task
    /// runs the server queries and then adds its row through the dispatcher; Task.WhenAll waits for
    /// all of them. Nothing is cleared between imports, so a second file's rows are appended after
    /// the first.
    /// </summary>
    public ICommand ImportCSVFileCommand
    {
        get
        {
            if (_ImportCSVFileCommand == null)
            {
                _ImportCSVFileCommand = new RelayCommand(
                     async p =>
                     {
                         try
                         {
                             OpenFileDialog openFileDialog = new();
                             openFileDialog.DefaultExt = "*.csv";
                             openFileDialog.AddExtension = true;
                             openFileDialog.Filter = @"csv files|*.csv";
                             openFileDialog.CheckPathExists = true;
                             openFileDialog.Title = "Res_Import";
                             DialogResult ret = openFileDialog.ShowDialog();
                             if (ret == DialogResult.OK)
                             {
                                 var fileName = openFileDialog.FileName;
                                 if (fileName != null)
                                 {
                                     var temp = ReadCSVFile(fileName);
                                     // Nothing happens for an empty file or for one that
                                     // ReadCSVFile rejected.
                                     if (temp != null && temp.Count() > 0)
                                     {
                                         var errorModels = ErrowModels;
                                         // currentRowIndex counts data rows from 1 because it is
                                         // incremented before the checks, and the header is not
                                         // counted. Example: the third data line gets RowIndex 3.
                                         int currentRowIndex = 0;
                                         List<ContractVoucherImportModel> tempmodels = new List<ContractVoucherImportModel>();
                                         foreach (var tempmodel in temp)
                                         {
                                             // One builder per row; each failing check adds its
                                             // own message line, so a row can collect several
                                             // errors, which end up joined with CR LF in
                                             // Error_Msg.
                                             StringBuilder builder = new StringBuilder();
                                             currentRowIndex++;
                                             // The required-field checks test for blank after
                                             // ReadCSVLine has trimmed the value, so a cell
                                             // holding only spaces counts as empty.
                                             if (string.IsNullOrWhiteSpace(tempmodel.ACC_TYPE))
                                             {
                                                 builder.Append("账户类型不能为空");
                                                 builder.Append("\r\n");
                                             }
                                             if (string.IsNullOrWhiteSpace(tempmodel.ACCOUNT))
                                             {
                                                 builder.Append("账户不能为空");
                                                 builder.Append("\r\n");
                                             }
                                             // The account checks run only when GetAccountList
                                             // returns a non-empty list; with a null or empty list
                                             // any account passes. Inside, the row's account must
                                             // be found, its IsAccountValide must be true, and its
                                             // AcctType must equal the row's ACC_TYPE, each case
                                             // giving its own message.
                                             if (AccountComprehensiveInfo?.GetAccountList() != null && AccountComprehensiveInfo?.GetAccountList().Count > 0)
                                             {
                                                 if (AccountComprehensiveInfo?.GetAccountList().Find(a => a.Account == tempmodel.ACCOUNT) != null)
                                                 {
                                                     if (AccountComprehensiveInfo?.GetAccountList().Find(a => a.Account == tempmodel.ACCOUNT)?.IsAccountValide == true)
                                                     {
                                                         if (AccountComprehensiveInfo?.GetAccountList().Find(a => a.Account == tempmodel.ACCOUNT)?.AcctType != tempmodel.ACC_TYPE)
                                                         {
                                                             builder.Append($"账户[{tempmodel.ACCOUNT}]的账户类型输入有误");
                                                             builder.Append("\r\n");
                                                         }
                                                     }
                                                     else
                                                     {
                                                         builder.Append($"账户[{tempmodel.ACCOUNT}]未登录");
                                                         builder.Append("\r\n");
                                                     }
                                                 }
                                                 else
                                                 {
                                                     builder.Append($"账户[{tempmodel.ACCOUNT}]不存在或者未登录");
                                                     builder.Append("\r\n");
                                                 }
                                             }
                                             if (string.IsNullOrWhiteSpace(tempmodel.BUSI_CODE))
                                             {
                                                 builder.Append("约定模式不能为空");
                                                 builder.Append("\r\n");
                                             }
                                             // BUSI_CODE must be exactly 111B and APP_DATE_TYPE
                                             // exactly 0; both are plain string comparisons made
                                             // on the trimmed values.
                                             if (!string.IsNullOrWhiteSpace(tempmodel.BUSI_CODE) && tempmodel.BUSI_CODE != "111B")
                                             {
                                                 builder.Append("约定模式输入有误");
                                                 builder.Append("\r\n");
                                             }
                                             if (string.IsNullOrWhiteSpace(tempmodel.SL_DAYS))
                                             {
                                                 builder.Append("融券期限不能为空");
                                                 builder.Append("\r\n");
                                             }
                                             // SL_DAYS is checked in two steps: it must pass
                                             // IsIntergerNonZero, and only then is it parsed and
                                             // held to 2 to 182 days inclusive. Example: 1 and 183
                                             // fail the range check, while 2 and 182 pass.
                                             if (!string.IsNullOrWhiteSpace(tempmodel.SL_DAYS) && !SecuritiesLendingHelper.IsIntergerNonZero(tempmodel.SL_DAYS))
                                             {
                                                 builder.Append("融券期限必须为整数");
                                                 builder.Append("\r\n");
                                             }
                                             if (!string.IsNullOrWhiteSpace(tempmodel.SL_DAYS) && SecuritiesLendingHelper.IsIntergerNonZero(tempmodel.SL_DAYS))
                                             {
                                                 if (int.Parse(tempmodel.SL_DAYS) < 2 || int.Parse(tempmodel.SL_DAYS) > 182)
                                                 {
                                                     builder.Append($"融券期限必须大于等于2小于等于182");
                                                     builder.Append("\r\n");
                                                 }
                                             }
                                             if (string.IsNullOrWhiteSpace(tempmodel.ORDER_QTY))
                                             {
                                                 builder.Append("申报数量不能为空");
                                                 builder.Append("\r\n");
                                             }
                                             if (!string.IsNullOrWhiteSpace(tempmodel.ORDER_QTY) && !SecuritiesLendingHelper.IsIntergerNonZero(tempmodel.ORDER_QTY))
                                             {
                                                 builder.Append("申报数量必须为整数");
                                                 builder.Append("\r\n");
                                             }
                                             // The multiple-of-100 test runs only after the
                                             // integer check passes, so int.Parse is not reached
                                             // for text. Example: 250 leaves remainder 50 and
                                             // fails; 300 passes.
                                             if (!string.IsNullOrWhiteSpace(tempmodel.ORDER_QTY) && SecuritiesLendingHelper.IsIntergerNonZero(tempmodel.ORDER_QTY) && int.Parse(tempmodel.ORDER_QTY) % 100 != 0)
                                             {
                                                 builder.Append("申报数量必须为100的正整数倍");
                                                 builder.Append("\r\n");
                                             }
                                             if (string.IsNullOrWhiteSpace(tempmodel.APP_DATE_TYPE))
                                             {
                                                 builder.Append("约定日期类型不能为空");
                                                 builder.Append("\r\n");
                                             }
                                             if (!string.IsNullOrWhiteSpace(tempmodel.APP_DATE_TYPE) && tempmodel.APP_DATE_TYPE != "0")
                                             {
                                                 builder.Append("约定日期类型输入有误");
                                                 builder.Append("\r\n");
                                             }
                                             if (string.IsNullOrWhiteSpace(tempmodel.APP_DATE))
                                             {
                                                 builder.Append("约定日期不能为空");
                                                 builder.Append("\r\n");
                                             }
                                             // APP_DATE is only checked for form through
                                             // SecuritiesLendingHelper.IsDate; it is not compared
                                             // with the current date here.
                                             if (!string.IsNullOrWhiteSpace(tempmodel.APP_DATE) && !SecuritiesLendingHelper.IsDate(tempmodel.APP_DATE))
                                             {
                                                 builder.Append("约定日期格式输入有误");
                                                 builder.Append("\r\n");
                                             }
                                             // FARE_RATE is checked even though phase two may
                                             // replace it for rate modes 1 to 4; the file's value
                                             // must still be a number below 100 for the row to get
                                             // that far. Example: 100 fails, 99.99 passes.
                                             if (!tempmodel.FARE_RATE.IsDoubleNotNaN())
                                             {
                                                 builder.Append("约定融券费率必须为数字,请检查导入的CSV文件!");
                                                 builder.Append("\r\n");
                                             }
                                             if (tempmodel.FARE_RATE.IsDoubleNotNaN() && decimal.Parse(tempmodel.FARE_RATE) >= 100)
                                             {
                                                 builder.Append("约定融券费率必须小于100,请检查导入的CSV文件!");
                                                 builder.Append("\r\n");
                                             }
                                             if (string.IsNullOrWhiteSpace(tempmodel.CompanyName))
                                             {
                                                 builder.Append("券源方不能为空");
                                                 builder.Append("\r\n");
                                             }
                                             // Error_Msg set here is what keeps the row out of
                                             // ValidCount and BatchApplyAgreeCommand; Trim removes
                                             // the CR LF left after the last message.
                                             if (builder.ToString().Length > 0)//有错误
                                             {
                                                 // The same Ret_Msg text is used for server-side
                                                 // rejections in phase two, while request exceptions
                                                 // get a different one, so the two kinds can be told
                                                 // apart.
                                                 tempmodel.Ret_Msg = "模板参数有误";
                                                 tempmodel.RowIndex = currentRowIndex;
                                                 tempmodel.Error_Msg = builder.ToString().Trim('\r', '\n');
                                                 errorModels.Add(tempmodel);
                                                 // ErrorCount is taken from ErrowModels, so it also
                                                 // counts the error rows of earlier imports still on
                                                 // screen.
                                                 ErrorCount = errorModels.Count;
                                                 // The add goes through the dispatcher and the
                                                 // command awaits it before checking the next row, so
                                                 // error rows from this loop reach the grid in file
                                                 // order.
                                                 await Application.Current.Dispatcher.BeginInvoke(() =>
                                                 {
                                                     ContractVoucherVmCollection.Add(tempmodel);
                                                 });
                                             }
                                             else
                                             {
                                                 // Clean rows are not shown yet; they appear only
                                                 // after their server checks in the second loop.
                                                 tempmodels.Add(tempmodel);
                                                 continue;
                                             }
                                         }
                                         if (tempmodels.Count > 0)
                                         {
                                             List<Task> tasks = new List<Task>();
                                             SemaphoreSlim semaphore = new SemaphoreSlim(1);
                                             // currentRowIndex2 counts positions within tempmodels
                                             // from 0, not file lines. Example: if file rows 1 and
                                             // 3 pass the local checks and row 3 then fails a
                                             // server check, it gets RowIndex 1.
                                             int currentRowIndex2 = 0;
                                             for (int i = 0; i < tempmodels.Count; i++)
                                             {
                                                 var tempmodel = tempmodels[i];
                                                 // Copied into a per-iteration local so each task
                                                 // captures its own index rather than the counter
                                                 // that keeps increasing.
                                                 int currentRowIndex3 = currentRowIndex2;
                                                 // The 20 ms pause spaces out task starts, but all
                                                 // tasks still run at the same time, so rows can land
                                                 // in the grid in a different order from the file.
                                                 await Task.Delay(20);
                                                 // Each task queries the qualification first and the
                                                 // lending partners second, awaiting them in order,
                                                 // so one row's queries never overlap while different
                                                 // rows' queries do.
                                                 Task task = Task.Run(async () =>
                                                 {
                                                     try
                                                     {
                                                         //目标券源账户权限
                                                         var retPermit = await
                                                         CATSAwaitAdapter.QueryAgreeMarginQualification(tempmodel.ACC_TYPE, tempmodel.ACCOUNT);
                                                         // A row goes on only if the qualification query
                                                         // returned code 0 and DirectQualification is exactly
                                                         // the string 1; a nonzero code and a missing
                                                         // qualification each become an error row with its
                                                         // own message.
                                                         if (retPermit?.nRetCode == 0)
                                                         {
                                                             if (retPermit?.retVal?.DirectQualification != "1")
                                                             {
                                                                 // Changes from a task to the error list, ErrorCount
                                                                 // and the grid collection are made inside
                                                                 // Dispatcher.BeginInvoke, so the bound collections
                                                                 // are changed on the UI thread.
                                                                 await Application.Current.Dispatcher.BeginInvoke(() =>
                                                                 {
                                                                     StringBuilder builder = new StringBuilder();
                                                                     builder.Append($"账户[{tempmodel.ACC_TYPE}-{tempmodel.ACCOUNT}]没有目标券源约券权限");
                                                                     builder.Append("\r\n");
                                                                     tempmodel.Ret_Msg = "模板参数有误";
                                                                     tempmodel.RowIndex = currentRowIndex3;
                                                                     tempmodel.Error_Msg = builder.ToString().Trim('\r', '\n');
                                                                     errorModels.Add(tempmodel);
                                                                     ErrorCount = errorModels.Count;
                                                                     ContractVoucherVmCollection.Add(tempmodel);
                                                                 });
                                                             }
                                                             else
                                                             {
                                                                 // The partner query needs a security code, a lender
                                                                 // name and an integer SL_DAYS. Phase one already
                                                                 // required the last two; SECU_CODE was not checked
                                                                 // there, and a row failing this guard is added to
                                                                 // neither collection.
                                                                 if (!string.IsNullOrWhiteSpace(tempmodel.SECU_CODE) && !string.IsNullOrWhiteSpace(tempmodel.CompanyName) && !string.IsNullOrWhiteSpace(tempmodel.SL_DAYS) && SecuritiesLendingHelper.IsIntergerNonZero(tempmodel.SL_DAYS))
                                                                 {
                                                                     var ret = await CATSAwaitAdapter.QueryAgreeMarginDirectTradingParters(tempmodel.ACC_TYPE, tempmodel.ACCOUNT, tempmodel.SECU_CODE);
                                                                     // Any exception from either query, including one
                                                                     // raised while reading the result, is caught below
                                                                     // and turns the row into an error row carrying the
                                                                     // exception message.
                                                                     if (ret.nRetCode == 0)
                                                                     {
                                                                         // CompanyName must match a partner's name exactly;
                                                                         // Find takes the first match, and its RateMode,
                                                                         // IfHasTax, DiffRate and FixedRate are copied onto
                                                                         // the row to drive the fee calculation.
                                                                         if (ret?.retVal?.Find(a => a.CompanyName == tempmodel.CompanyName) != null)
                                                                         {
                                                                             // These assignments run on the worker thread before
                                                                             // the row is added to any collection, so no binding
                                                                             // observes the row yet.
                                                                             tempmodel.RateMode = ret?.retVal?.Find(a => a.CompanyName == tempmodel.CompanyName)?.RateMode;
                                                                             tempmodel.IfHasTax = ret?.retVal?.Find(a => a.CompanyName == tempmodel.CompanyName)?.IfHasTax;
                                                                             tempmodel.DiffRate = ret?.retVal?.Find(a => a.CompanyName == tempmodel.CompanyName)?.DiffRate;
                                                                             tempmodel.FixedRate = ret?.retVal?.Find(a => a.CompanyName == tempmodel.CompanyName)?.FixedRate;
                                                                             await Application.Current.Dispatcher.BeginInvoke(() =>
                                                                             {
                                                                                 // The rate mode decides whether the file may give
                                                                                 // PublicLendRate. Mode 4 requires a numeric one and
                                                                                 // derives FARE_RATE from it; modes 1, 2 and 3
                                                                                 // require it blank and derive FARE_RATE with
                                                                                 // CalculateRete; any other mode keeps the file's
                                                                                 // FARE_RATE. The early returns skip the Add at the
                                                                                 // end, so an error row is not added twice.
                                                                                 if (tempmodel.RateMode == "4")
                                                                                 {
                                                                                     if (!tempmodel.PublicLendRate.IsDoubleNotNaN())
                                                                                     {
                                                                                         StringBuilder builder = new StringBuilder();
                                                                                         builder.Append("公募出借费率必须为数字,请检查导入的CSV文件.");
                                                                                         builder.Append("\r\n");
                                                                                         tempmodel.Ret_Msg = "模板参数有误";
                                                                                         tempmodel.RowIndex = currentRowIndex3;
                                                                                         tempmodel.Error_Msg = builder.ToString().Trim('\r', '\n');
                                                                                         errorModels.Add(tempmodel);
                                                                                         ErrorCount = errorModels.Count;

                                                                                         ContractVoucherVmCollection.Add(tempmodel);
                                                                                         return;
                                                                                     }
                                                                                     else
                                                                                     {
                                                                                         // Subscribing recomputes FARE_RATE whenever
                                                                                         // PublicLendRate changes later; the direct call
                                                                                         // computes it once now from the imported value.
                                                                                         tempmodel.PublicLendRateChanged += Tempmodel_PublicLendRateChanged;
                                                                                         Tempmodel_PublicLendRateChanged(tempmodel, null);
                                                                                     }

                                                                                 }
                                                                                 else if (tempmodel.RateMode == "3" || tempmodel.RateMode == "1" || tempmodel.RateMode == "2")
                                                                                 {
                                                                                     if (string.IsNullOrWhiteSpace(tempmodel.PublicLendRate))
                                                                                     {
                                                                                         CalculateRete(tempmodel);
                                                                                     }
                                                                                     else
                                                                                     {
                                                                                         StringBuilder builder = new StringBuilder();
                                                                                         builder.Append("公募出借费率应该为空");
                                                                                         builder.Append("\r\n");
                                                                                         tempmodel.Ret_Msg = "模板参数有误";
                                                                                         tempmodel.RowIndex = currentRowIndex3;
                                                                                         tempmodel.Error_Msg = builder.ToString().Trim('\r', '\n');
                                                                                         errorModels.Add(tempmodel);
                                                                                         ErrorCount = errorModels.Count;

                                                                                         ContractVoucherVmCollection.Add(tempmodel);
                                                                                         return;
                                                                                     }
                                                                                 }
                                                                                 ContractVoucherVmCollection.Add(tempmodel);
                                                                             });

                                                                         }
                                                                         else
                                                                         {
                                                                             // A failed name match is reported only when the
                                                                             // partner query itself succeeded; a nonzero code
                                                                             // takes the branch below with the server's code and
                                                                             // message.
                                                                             await Application.Current.Dispatcher.BeginInvoke(() =>
                                                                             {
                                                                                 StringBuilder builder = new StringBuilder();
                                                                                 builder.Append("客户定向出借公司不存在.");
                                                                                 builder.Append("\r\n");
                                                                                 tempmodel.Ret_Msg = "模板参数有误";
                                                                                 tempmodel.RowIndex = currentRowIndex3;
                                                                                 tempmodel.Error_Msg = builder.ToString().Trim('\r', '\n');
                                                                                 errorModels.Add(tempmodel);
                                                                                 ErrorCount = errorModels.Count;

                                                                                 ContractVoucherVmCollection.Add(tempmodel);
                                                                                 return;
                                                                             });
                                                                         }
                                                                     }
                                                                     else
                                                                     {
                                                                         await Application.Current.Dispatcher.BeginInvoke(() =>
                                                                         {
                                                                             StringBuilder builder = new StringBuilder();
                                                                             builder.Append($"客户定向出借公司查询失败{ret.nRetCode}-{ret.sErrorMsg}");
                                                                             builder.Append("\r\n");
                                                                             tempmodel.Ret_Msg = "模板参数有误";
                                                                             tempmodel.RowIndex = currentRowIndex3;
                                                                             tempmodel.Error_Msg = builder.ToString().Trim('\r', '\n');
                                                                             errorModels.Add(tempmodel);
                                                                             ErrorCount = errorModels.Count;

                                                                             ContractVoucherVmCollection.Add(tempmodel);
                                                                             return;
                                                                         });
                                                                     }
                                                                 }
                                                             }

                                                         }
                                                         else
                                                         {
                                                             await Application.Current.Dispatcher.BeginInvoke(() =>
                                                             {
                                                                 StringBuilder builder = new StringBuilder();
                                                                 builder.Append($"目标券源权限查询失败{retPermit.nRetCode}-{retPermit.sErrorMsg}");
                                                                 builder.Append("\r\n");
                                                                 tempmodel.Ret_Msg = "模板参数有误";
                                                                 tempmodel.RowIndex = currentRowIndex3;
                                                                 tempmodel.Error_Msg = builder.ToString().Trim('\r', '\n');
                                                                 errorModels.Add(tempmodel);
                                                                 ErrorCount = errorModels.Count;

                                                                 ContractVoucherVmCollection.Add(tempmodel);
                                                                 return;
                                                             });
                                                         }
                                                     }
                                                     catch (Exception ex)
                                                     {
                                                         // Covers both queries and the awaited dispatcher
                                                         // calls of this task; the row gets the exception
                                                         // text and a Ret_Msg different from the
                                                         // template-error rows.
                                                         await Application.Current.Dispatcher.BeginInvoke(() =>
                                                         {
                                                             tempmodel.RowIndex = currentRowIndex3;
                                                             tempmodel.Error_Msg = "请求异常: " + ex.Message;
                                                             tempmodel.Ret_Msg = "请求失败";
                                                             errorModels.Add(tempmodel);
                                                             ErrorCount = errorModels.Count;
                                                             ContractVoucherVmCollection.Add(tempmodel);
                                                         });
                                                     }
                                                 });

                                                 tasks.Add(task);
                                                 currentRowIndex2++;
                                             }
                                             // Each task catches its own exceptions and records
                                             // them on its row, so one failing row does not stop
                                             // the others.
                                             await Task.WhenAll(tasks);
                                         }
                                     }
                                 }
                             }
                         }
                         catch (Exception ex1)
                         {
                             // Failures outside the tasks, such as from the dialog or ReadCSVFile,
                             // end the import and are shown to the user; rows already added stay
                             // in the grid.
                             WPFMessageBox.Show(ex1.Message,
                            ResourcesHelper.GetResource("Res_Remind"));
                         }

                     }
                     );
            }
            return _ImportCSVFileCommand;
        }
    }

    /// <summary>
    /// Modes 1 and 3 use FixedRate; mode 2 picks a base rate by SL_DAYS, adds DiffRate and may
    /// apply a 1.06 factor; other modes and a null mod change nothing. Every result passes through
    /// KeepTwoDecimals before it is stored in FARE_RATE.
    /// </summary>
    private void CalculateRete(ContractVoucherImportModel mod)
    {
        if (mod != null)
        {
            if (mod.RateMode == "1" || mod.RateMode == "3")
            {
                // PublicLendRate is sent with the apply request, so modes 1 and 3 always submit it
                // empty.
                mod.PublicLendRate = string.Empty;
                mod.FARE_RATE = SecuritiesLendingHelper.KeepTwoDecimals(decimal.Parse(mod.FixedRate));
            }
            else if (mod.RateMode == "2")
            {
                if (mod.IfHasTax == "0")
                {
                    // 不含税
                    if (2 <= int.Parse(mod.SL_DAYS) && int.Parse(mod.SL_DAYS) <= 3)
                    {
                        // Base rates: 4 for 2-3 days, 3.9 for 4-7, 3.8 for 8-14, 3.7 for 15-28 and
                        // 3.5 for 29-182, each plus DiffRate. Example: 10 days with DiffRate 0.5
                        // gives 3.8 + 0.5 = 4.3; days outside 2-182 leave FARE_RATE as it was.
                        mod.FARE_RATE = SecuritiesLendingHelper.KeepTwoDecimals(4 + decimal.Parse(mod.DiffRate));
                    }
                    else if (3 < int.Parse(mod.SL_DAYS) && int.Parse(mod.SL_DAYS) <= 7)
                    {
                        // The double literal goes through ToString and decimal.Parse; both use the
                        // current culture, so the value comes back unchanged as a decimal.
                        mod.FARE_RATE = SecuritiesLendingHelper.KeepTwoDecimals(decimal.Parse(3.9.ToString()) + decimal.Parse(mod.DiffRate));
                    }
                    else if (7 < int.Parse(mod.SL_DAYS) && int.Parse(mod.SL_DAYS) <= 14)
                    {
                        mod.FARE_RATE = SecuritiesLendingHelper.KeepTwoDecimals(decimal.Parse(3.8.ToString()) + decimal.Parse(mod.DiffRate));
                    }
                    else if (14 < int.Parse(mod.SL_DAYS) && int.Parse(mod.SL_DAYS) <= 28)
                    {
                        mod.FARE_RATE = SecuritiesLendingHelper.KeepTwoDecimals(decimal.Parse(3.7.ToString()) + decimal.Parse(mod.DiffRate));
                    }
                    else if (28 < int.Parse(mod.SL_DAYS) && int.Parse(mod.SL_DAYS) <= 182)
                    {
                        mod.FARE_RATE = SecuritiesLendingHelper.KeepTwoDecimals(decimal.Parse(3.5.ToString()) + decimal.Parse(mod.DiffRate));
                    }
                }
                else
                {
                    // Any IfHasTax other than 0, including null, takes this branch and multiplies
                    // by 1.06. Example: 10 days with DiffRate 0.5 gives 4.3 × 1.06 = 4.558 before
                    // KeepTwoDecimals.
                    if (2 <= int.Parse(mod.SL_DAYS) && int.Parse(mod.SL_DAYS) <= 3)
                    {
                        mod.FARE_RATE = SecuritiesLendingHelper.KeepTwoDecimals((decimal.Parse(4.ToString()) + decimal.Parse(mod.DiffRate)) * decimal.Parse(1.06.ToString()));
                    }
                    else if (3 < int.Parse(mod.SL_DAYS) && int.Parse(mod.SL_DAYS) <= 7)
                    {
                        mod.FARE_RATE = SecuritiesLendingHelper.KeepTwoDecimals((decimal.Parse(3.9.ToString()) + decimal.Parse(mod.DiffRate)) * decimal.Parse(1.06.ToString()));
                    }
                    else if (7 < int.Parse(mod.SL_DAYS) && int.Parse(mod.SL_DAYS) <= 14)
                    {
                        mod.FARE_RATE = SecuritiesLendingHelper.KeepTwoDecimals((decimal.Parse(3.8.ToString()) + decimal.Parse(mod.DiffRate)) * decimal.Parse(1.06.ToString()));
                    }
                    else if (14 < int.Parse(mod.SL_DAYS) && int.Parse(mod.SL_DAYS) <= 28)
                    {
                        mod.FARE_RATE = SecuritiesLendingHelper.KeepTwoDecimals((decimal.Parse(3.7.ToString()) + decimal.Parse(mod.DiffRate)) * decimal.Parse(1.06.ToString()));
                    }
                    else if (28 < int.Parse(mod.SL_DAYS) && int.Parse(mod.SL_DAYS) <= 182)
                    {
                        mod.FARE_RATE = SecuritiesLendingHelper.KeepTwoDecimals((decimal.Parse(3.5.ToString()) + decimal.Parse(mod.DiffRate)) * decimal.Parse(1.06.ToString()));
                    }
                }
            }

        }
    }
    /// <summary>
    /// Acts only when PublicLendRate is non-blank. FARE_RATE becomes PublicLendRate + DiffRate +
    /// 0.6, multiplied by 1.06 when IfHasTax is 1; an IfHasTax other than 0 or 1 leaves FARE_RATE
    /// untouched. Example: 2 + 0.5 + 0.6 = 3.1, or 3.286 before KeepTwoDecimals with IfHasTax 1. e
    /// is never read, so the import can pass null.
    /// </summary>
    private void Tempmodel_PublicLendRateChanged(object sender, EventArgs e)
    {
        var a = sender as ContractVoucherImportModel;
        if (!string.IsNullOrWhiteSpace(a?.PublicLendRate))
        {
            if (a.IfHasTax == "0")
            {
                a.FARE_RATE = SecuritiesLendingHelper.KeepTwoDecimals(decimal.Parse(a.PublicLendRate) +
                     decimal.Parse(a.DiffRate) + decimal.Parse(0.6.ToString()));
            }
            else if (a.IfHasTax == "1")
            {
                a.FARE_RATE = SecuritiesLendingHelper.KeepTwoDecimals((decimal.Parse(a.PublicLendRate) +
                    decimal.Parse(a.DiffRate) + decimal.Parse(0.6.ToString())) * decimal.Parse(1.06.ToString()));
            }
        }
    }
    /// <summary>
    /// Submits each row on its own Task.Run, started 20 ms apart, and shows one summary when all
    /// have finished. A result code of 0 counts as success and stores the returned text in Ret_Msg;
    /// any other code or an exception counts as failure. Being async void, it cannot be awaited by
    /// callers; exceptions that escape the loop are logged instead of thrown.
    /// </summary>
    private async void SyncRequestNC0003Data(IList<ContractVoucherImportModel> listsmods)
    {
        if (listsmods == null || listsmods.Count == 0)
            return;
        // The counters are captured by every task, so they are changed with Interlocked inside the
        // semaphore, which lets one task at a time update the counters and Ret_Msg.
        int failCount = 0;
        int successCount = 0;
        List<Task> tasks = new List<Task>();
        SemaphoreSlim semaphore = new SemaphoreSlim(1);
        try
        {
            for (int i = 0; i < listsmods.Count; i++)
            {
                var mod = listsmods[i];
                // The delay is awaited inside the loop, so starting n tasks takes at least about n
                // × 20 ms; example: 50 rows need about one second just to start.
                await Task.Delay(20);

                Task task = Task.Run(async () =>
                {
                    try
                    {
                        // The tuple's first item is the result code and the second the text stored
                        // in Ret_Msg.
                        var r = await RequestNC0003Data(mod);
                        if (r.Item1 == 0)
                        {
                            await semaphore.WaitAsync();
                            try
                            {
                                Interlocked.Increment(ref successCount);
                                mod.Ret_Msg = r.Item2;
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
                                Interlocked.Increment(ref failCount);
                                mod.Ret_Msg = $"错误码:{r.Item1},错误信息:{r.Item2}";
                            }
                            finally
                            {
                                semaphore.Release();
                            }
                        }
                        // Scrolling runs on the dispatcher because the grid is a UI element; when
                        // _datagrid is null nothing scrolls.
                        await Application.Current.Dispatcher.BeginInvoke(() => { _datagrid?.ScrollIntoView(mod); });
                    }
                    catch (Exception ex)
                    {
                        await semaphore.WaitAsync();
                        try
                        {
                            Interlocked.Increment(ref failCount);
                            mod.Ret_Msg = "请求异常:" + ex.Message;
                        }
                        finally
                        {
                            semaphore.Release();
                        }
                        await Application.Current.Dispatcher.BeginInvoke(() => { _datagrid?.ScrollIntoView(mod); });
                    }
                });
                tasks.Add(task);
            }
            await Task.WhenAll(tasks);
            // Shown after Task.WhenAll, so the counts cover every submitted row. Example: three
            // rows with one nonzero code show failure 1 and success 2.
            await Application.Current.Dispatcher.BeginInvoke(() =>
            {
                WPFMessageBox.Show($"目标约分结果：失败={failCount}条，成功={successCount}条",
                         ResourcesHelper.GetResource("Res_Remind"));
            });
        }
        catch (Exception ex)
        {
            // Only logged, with no message box, so no summary appears when this path is taken.
            WHelper.AppendEventLog(LogLevel.Error, $@"SyncRequestNCO003Data 异常: " + ex.ToString());
        }
    }

    /// <summary>
    /// Turns a row's strings into the request arguments and maps the reply to a (code, text) pair
    /// for SyncRequestNC0003Data. sPerRate and sEstFee are always 0.
    /// </summary>
    private async Task<Tuple<int, string>> RequestNC0003Data(ContractVoucherImportModel mod)
    {
        string zqSELREVEXCode = string.Empty;
        string zqMarket = string.Empty;
        int iQuantity = 0;
        // iQuantity and days stay 0 when their field is blank or fails IsIntergerNonZero;
        // FARE_RATE and SUB_FARE_RATIO likewise fall back to 0 when they are not numbers.
        if (!string.IsNullOrWhiteSpace(mod.ORDER_QTY) && SecuritiesLendingHelper.IsIntergerNonZero(mod.ORDER_QTY))
        {
            iQuantity = int.Parse(mod.ORDER_QTY);
        }
        int days = 0;
        if (!string.IsNullOrWhiteSpace(mod.SL_DAYS) && SecuritiesLendingHelper.IsIntergerNonZero(mod.SL_DAYS))
        {
            days = int.Parse(mod.SL_DAYS);
        }
        // The code is sent without its exchange; the market argument is 0 for SZ and 1 for any
        // other exchange.
        zqSELREVEXCode = WHelper.RipExchange(mod.SECU_CODE);
        zqMarket = WHelper.ExtractExchange(mod.SECU_CODE) == "SZ" ? "0" : "1";
        double sPerRate = 0.0;
        double sLoanRate = 0.0;
        if (mod.FARE_RATE.IsDoubleNotNaN())
        {
            sLoanRate = double.Parse(mod.FARE_RATE);
        }
        double sArbFee = 0.0;
        if (mod.SUB_FARE_RATIO.IsDoubleNotNaN())
        {
            sArbFee = double.Parse(mod.SUB_FARE_RATIO);
        }
        double sEstFee = 0.0;
        var ret = await CATSAwaitAdapter.DoCreditAgreeMarginApply(mod.ACC_TYPE, mod.ACCOUNT, zqMarket, zqSELREVEXCode, iQuantity, days, mod.APP_DATE_TYPE, mod.APP_DATE, mod.BUSI_CODE, "", sPerRate, sLoanRate, sArbFee, sEstFee, "", mod.CompanyName, true, false, "", 0, mod.PublicLendRate);
        // A null reply becomes code -1, which the caller counts as a failure; code 0 puts the
        // application number into the text; any other code is logged and returned with the
        // server's message.
        if (ret == null)
        {
            return new Tuple<int, string>(-1, "提交失败");
        }
        if (ret.nRetCode == 0)
        {
            return new Tuple<int, string>(0, "提交成功,委托编号为:" + ret.retVal.AppNo);
        }
        else
        {
            WHelper.AppendEventLog(LogLevel.Error, $@"NewZZSvc_NC0003 message query error : " + ret?.sErrorMsg);
            return new Tuple<int, string>(ret.nRetCode, ret.sErrorMsg);
        }
    }
}
