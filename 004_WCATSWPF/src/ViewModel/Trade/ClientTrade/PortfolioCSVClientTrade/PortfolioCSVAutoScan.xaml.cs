/*
 * Runs an automatic portfolio trading loop driven by files in a folder. A DispatcherTimer in
 * PortfolioCSVFileAutoScanner polls an input folder, turns each new .csv file into a group of
 * order instructions and each .stop file into a portfolio cancel request, and renames each file it
 * handles with a .read suffix. The view model passes those events to
 * PortfolioClientInstructionProcess and adds processed orders to the bound Orders collection. It
 * also feeds filtered order updates into PortfolioExecStatisDataManager, whose statistics records
 * are appended to a DBF file while running and queued otherwise. Start prepares files, attaches
 * every handler and only then starts the timer; Clear tears the run down for a stop or a failed
 * start, and cancel requests that arrive before their portfolio's orders are known are cached and
 * retried later.
 */
using CATSBizManager_CSharp;
using Microsoft.Win32;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data.Common;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Threading;
using WCATSCS.Utils;
using WCATSCS.Utils.CSVFile;

namespace WCATSWPF.ViewModel.Trade.ClientTrade.PortfolioCSVClientTrade
{
    public class PortfolioCSVAutoScanViewModel : FloatableViewModel, IIconViewModel, IFrameViewModelObserver
    {
        /// <summary>
        /// The three tags are the command parameter values FileSelectCommand compares against; any
        /// other value, null or an empty string does nothing.
        /// </summary>
        public static readonly string _InstructionFileSelectTag = "InstructionFileSelect";
        public static readonly string _OrderFileSelectTag = "OrderFileSelect";
        public static readonly string _AssetFileSelectTag = "AssetFileSelect";

        public string IconSource
        {
            get { return "/WCATSWPF;component/Image/scan.png"; }
        }

        public string AccentIconSource
        {
            get
            {
                return "/WCATSWPF;component/Image/scan.png";
            }
        }

        /// <summary>
        /// Holds the input folder, output files and intervals read at start; the constructor fills
        /// it with LoadUIParam, and SaveUIParam stores it after a successful start and on removal
        /// from the frame.
        /// </summary>
        private PortfolioCSVScanParam _Param = new PortfolioCSVScanParam();

        public PortfolioCSVScanParam Param
        {
            get { return _Param; }
            set
            {
                if (_Param != value)
                {
                    _Param = value;
                    OnPropertyChanged("Param");
                }
            }
        }

        private ICommand _FileSelectCommand;
        public ICommand FileSelectCommand
        {
            get
            {
                if (_FileSelectCommand == null)
                {
                    // Each picker returns an empty string when its dialog is cancelled, and the
                    // setting is replaced only on a non-empty result, so cancelling keeps the
                    // previous value.
                    _FileSelectCommand = new Common.RelayCommand((param) => {

                        string tag = param as string;
                        if (!string.IsNullOrEmpty(tag))
                        {
                            if (tag == _InstructionFileSelectTag)
                            {
                                string dir = SelectCSVInputDir(this.Param.InstructionInputDir);
                                if (!string.IsNullOrEmpty(dir))
                                    this.Param.InstructionInputDir = dir;
                            }

                            else if (tag == _OrderFileSelectTag)
                            {
                                string filePath = SelectDBFFile(this.Param.OrderOutputFile);
                                if (!string.IsNullOrEmpty(filePath))
                                    this.Param.OrderOutputFile = filePath;
                            }
                            else if (tag == _AssetFileSelectTag)
                            {
                                string filePath = SelectDBFFile(this.Param.AssetOutputFile);
                                if (!string.IsNullOrEmpty(filePath))
                                    this.Param.AssetOutputFile = filePath;
                            }
                        }

                    });
                }

                return _FileSelectCommand;
            }
        }


        /// <summary>
        /// Returns the confirmed folder, or an empty string when the dialog ends any other way;
        /// ShowNewFolderButton lets the user create the input folder from the dialog.
        /// </summary>
        private string SelectCSVInputDir(string tb)
        {
            String resPath = string.Empty;
            using (System.Windows.Forms.FolderBrowserDialog fbd = new System.Windows.Forms.FolderBrowserDialog())
            {
                fbd.ShowNewFolderButton = true;
                if (fbd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    resPath = fbd.SelectedPath;
                }
            }

            return resPath;
        }

        private string SelectDBFFile(string tb)
        {
            // The user may type the name of a file that does not exist yet, because PrepareFiles
            // later creates the output file from an empty template.
            System.Windows.Forms.OpenFileDialog sfDialog = new System.Windows.Forms.OpenFileDialog();
            sfDialog.Filter = "dbf Files|*.dbf|All Files (*.*)|*.*";
            sfDialog.CheckFileExists = false; //不检查文件是否存在
            try
            {
                // GetFullPath throws on an empty or malformed current value; the exception is
                // swallowed, so the dialog simply opens in its default folder.
                sfDialog.InitialDirectory = System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(tb));
            }
            catch (Exception) { }

            if (sfDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                return sfDialog.FileName;
            }

            return string.Empty;
        }

        /// <summary>
        /// Scaner, InstructionProcess, DBFWriter and AssetWriter exist only between a start and the
        /// next Clear. DBFWriter is created even later, on the first statistics update after start.
        /// </summary>
        private PortfolioCSVFileAutoScanner Scaner
        {
            get;
            set;
        }

        private PortfolioClientInstructionProcess InstructionProcess
        {
            get;
            set;
        }

        private PortfolioExecStatisDataManager ExecStatisDataMng
        {
            get;
            set;
        }

        private PortfolioExecStatisDataDBFWriter DBFWriter
        {
            get;
            set;
        }

        private AssetTimeDBFWriter AssetWriter
        {
            get;
            set;
        }

        /// <summary>
        /// Holds statistics records raised while not running, or while DBFWriter could not be
        /// created. It is guarded by _WriteStatisDataLock and drained in arrival order by
        /// FlushCacheStatisData.
        /// </summary>
        private Queue<PortfolioExecStatisData> _StatisDataCache = new Queue<PortfolioExecStatisData>();

        public override int LayoutRegionCount
        {
            get { return 2; }
        }

        private ObservableCollection<IClientOrder> _Orders = new ObservableCollection<IClientOrder>();

        /// <summary>
        /// Statistics output is wired only when the DBF output privilege is enabled. Without it, no
        /// update handler is attached and order updates are never subscribed to, so nothing reaches
        /// ExecStatisDataMng from the callback.
        /// </summary>
        public PortfolioCSVAutoScanViewModel()
        {
            Param.LoadUIParam();

            ExecStatisDataMng = new PortfolioExecStatisDataManager();
            if(IsDBFOutEnable)
            {
                ExecStatisDataMng.ExecStatisDataUpdateEvent += (statisData) =>
                {
                    // The whole handler runs under _WriteStatisDataLock, so an append cannot
                    // overlap Clear closing and nulling the writer.
                    lock(_WriteStatisDataLock)
                    {
                        if (IsRunning)
                        {
                            try
                            {
                                // The writer is created lazily on the first update after start. If
                                // creation throws, the error is shown asynchronously and the
                                // record is queued for the next attempt.
                                if (DBFWriter == null)
                                    DBFWriter = new PortfolioExecStatisDataDBFWriter(Param.OrderOutputFile);
                            }
                            catch(Exception e)
                            {
                                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    MessageBoxUtils.WPFMessageBox.Show(e.Message, ResourcesHelper.GetResource("Res_Remind"), true);
                                }));
                                _StatisDataCache.Enqueue(statisData);
                                return;
                            }
                            
                            

                            // Cached records are written before the current one so the file keeps
                            // arrival order. For example, two records queued while stopped are
                            // appended first, then this update's record third.
                            FlushCacheStatisData();
                            DBFWriter.AppendRecord(statisData);
                        }
                        else
                        {
                            // While stopped, records are kept rather than dropped, and they are
                            // written after the next start.
                            _StatisDataCache.Enqueue(statisData);
                        }
                    }                    
                };

                CATSAdapter.CATSAsyncCallbackHandler.Singleton.OrderUpdated += ScanOrderMain_OrderUpdated;
            }
        }

        private void ScanOrderMain_OrderUpdated(IList<CATSBizOrderUpdate> updates)
        {
            // A null batch is ignored.
            if (updates != null)
            {
                // Only updates tagged with the same correlation type and id that the instruction
                // process is built with at start are counted: "PORTFOLIO" for a single order,
                // "PORTFOLIO@<portfolio>" for a batch. Other order flows on the same callback are
                // ignored.
                ExecStatisDataMng.OnOrderUpdate(updates.Where(x => x.m_strCorrType == "CLIENT_SCAN_ORDER@4" && (x.m_strCorrId == "PORTFOLIO" || x.m_strCorrId?.StartsWith("PORTFOLIO@") == true)));
            }
        }

        private bool IsDBFOutEnable
        {
            get
            {
                // The privilege is checked again on each access, so AddedToFrame uses the current
                // setting rather than the one seen in the constructor.
                return Const.FuncPrivilegeConst.IsEnabled(Const.FuncPrivilegeConst.FUNC_AUTOPORTFOLIOTRADE_DBFOUT);
            }
        }

        /// <summary>
        /// Does nothing while DBFWriter is null, which leaves the records queued. Both callers hold
        /// _WriteStatisDataLock around it, because the queue is not otherwise synchronized.
        /// </summary>
        private void FlushCacheStatisData()
        {
            if(DBFWriter != null)
            {
                while(_StatisDataCache.Count > 0)
                {
                    DBFWriter.AppendRecord(_StatisDataCache.Dequeue());
                }
            }
        }

        private object _WriteStatisDataLock = new object();

        /// <summary>
        /// Stops the scanner first so no new instructions reach a process that is being stopped,
        /// then the process, then the statistics writer under its lock, then the asset writer. Each
        /// object is null-checked and nulled, so repeated calls do nothing extra. Start calls it
        /// first so objects from a previous run never linger.
        /// </summary>
        private void Clear()
        {
            if(Scaner != null)
            {
                Scaner.StopAutoScan();
                Scaner = null;
            }

            if(InstructionProcess != null)
            {
                InstructionProcess.StopProcess();
                InstructionProcess = null;
            }

            lock(_WriteStatisDataLock)
            {
                if(DBFWriter != null)
                {
                    DBFWriter.Close();
                    DBFWriter = null;
                }
            }

            if(AssetWriter != null)
            {
                AssetWriter.Stop();
                AssetWriter = null;
            }
        }

        public ObservableCollection<IClientOrder> Orders
        {
            get
            {
                return _Orders;
            }
        }

        private Object _CancelDataLock = new Object();
        /// <summary>
        /// Portfolios whose cancel request could not be resolved yet, kept without duplicates and
        /// guarded by _CancelDataLock. Each SubedOrdersEvent retries them.
        /// </summary>
        private List<string> _ToCancelPortfolioCache = new List<string>();

        /// <summary>
        /// Enqueues a cancel instruction for every known order of the portfolio that is not
        /// completed and has an order number. Returns false only when the statistics manager has no
        /// orders for the portfolio, which tells the caller to cache the request. The lock is
        /// re-entrant, so callers that already hold _CancelDataLock can call it.
        /// </summary>
        private bool TryCancelPortfolio(string portfolio)
        {
            lock(_CancelDataLock)
            {
                IEnumerable<ClientOrder> orders = this.ExecStatisDataMng.FindPortfolioOrders(portfolio);
                if(orders != null)
                {
                    foreach (ClientOrder order in orders)
                    {
                        CATSBizOrderUpdate orderUpdate = CATSBizManager_CSharp.CATSBizManager.GetInstance().GetCatsAcctManager().GetOrderUpdate(order.AcctType, order.Account, order.OrderNo);
                        // Orders whose latest update reports a completed status are skipped. An
                        // order with no update yet is still cancelled.
                        if (orderUpdate != null && Helper.WHelper.OrderIsCompleted((Const.OrderStatus)orderUpdate.m_nStatus))
                        {
                            continue;
                        }

                        // An order without an order number has nothing to cancel against, so it is
                        // skipped.
                        if (!string.IsNullOrEmpty(order.OrderNo))
                        {
                            ClientInstruction ins = new ClientInstruction();
                            ins.InstructionType = 'C';
                            ins.Acct = order.Account;
                            ins.AcctType = order.AcctType;
                            ins.OrderNo = order.OrderNo;
                            this.InstructionProcess.EnqueueCancelInstruction(ins);
                        }
                    }

                    // Returns true even when every order was skipped, for example when all were
                    // completed. The portfolio is then dropped from the cache and not tried again.
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// A path with an extension is treated as a file and its parent folder is used; otherwise
        /// the whole path is the folder. For example, "C:\out\stats.dbf" checks "C:\out" and
        /// "C:\in" checks itself. Creation errors are swallowed, and the result is whether the
        /// folder exists afterwards.
        /// </summary>
        public static bool EnsureDirectory(string fileName)
        {
            string dir = fileName;
            if (!string.IsNullOrEmpty(Path.GetExtension(fileName)))
                dir = Path.GetDirectoryName(fileName);

            try
            {
                if (!Directory.Exists(dir))
                {
                    Directory.CreateDirectory(dir);
                }
                else
                {
                    return true;
                }
            }
            catch (Exception)
            {
            }

            return Directory.Exists(dir);
        }

        /// <summary>
        /// Readies the output files and the input folder before a run; returns false after showing
        /// the error if any step throws, and start then aborts.
        /// </summary>
        private bool PrepareFiles()
        {
            try
            {
                PortfolioCSVAutoScanViewModel.EnsureDirectory(Param.AssetOutputFile);
                // The template path is relative to the current working directory. The asset file
                // is overwritten with the empty template on every start.
                File.Copy("PortfolioCSVClientTrade\\empty_files\\asset.dbf", Param.AssetOutputFile, true);

                // Yes replaces an existing statistics file with the empty template. No keeps it,
                // so this run's records are appended to the old ones.
                if (File.Exists(Param.OrderOutputFile))
                {
                    var res = MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_DoYouWantToEmptyTheExecutionStatisticsFile"), ResourcesHelper.GetResource("Res_Remind"),
                      MessageBoxButton.YesNo, true, false);
                    if (res == MessageBoxResult.Yes)
                    {
                        PortfolioCSVAutoScanViewModel.EnsureDirectory(Param.OrderOutputFile);
                        File.Copy("PortfolioCSVClientTrade\\empty_files\\stats.dbf", Param.OrderOutputFile, true);
                    }
                }

                // When no statistics file exists yet, it is created from the template without
                // asking.
                if (!File.Exists(Param.OrderOutputFile))
                {
                    PortfolioCSVAutoScanViewModel.EnsureDirectory(Param.OrderOutputFile);
                    File.Copy("PortfolioCSVClientTrade\\empty_files\\stats.dbf", Param.OrderOutputFile, true);
                }


                PortfolioCSVAutoScanViewModel.EnsureDirectory(Param.InstructionInputDir);
            }
            catch (Exception e)
            {
                MessageBoxUtils.WPFMessageBox.Show(string.Format(ResourcesHelper.GetResource("Res_DataFileInitializationFailed") + "{0}", e.Message),
                    ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.OK, MessageBoxImage.Error, true, false);

                return false;
            }

            return true;
        }

        /// <summary>
        /// Extensions are compared case-insensitively. For example, "Stats.DBF" passes, while
        /// "stats.csv" or a name with no extension shows a message and fails.
        /// </summary>
        private bool CheckDBFFileExtension()
        {
            string ext = ".dbf";
            if(string.Compare(System.IO.Path.GetExtension(Param.OrderOutputFile), ext, true) != 0)
            {
                MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_ExecutionStatisticsFileMustBeDBFFile"), ResourcesHelper.GetResource("Res_Remind"), true);
                return false;
            }

            if (string.Compare(System.IO.Path.GetExtension(Param.AssetOutputFile), ext, true) != 0)
            {
                MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_AssetExportFileMustBeDBFFile"), ResourcesHelper.GetResource("Res_Remind"), true);
                return false;
            }

            return true;
        }

        private ICommand _StartStopCommand;

        public ICommand StartStopCommand
        {
            get
            {
                if (_StartStopCommand == null)
                {
                    _StartStopCommand = new Common.RelayCommand((param) => {
                        // One command toggles the run: it starts when IsRunning is false and stops
                        // otherwise.
                        if (!IsRunning)
                        {
                            Helper.WHelper.AppendEventLog(Const.LogLevel.Debug, "start portfolioCSV auto scan");
                            try
                            {
                                // Clear runs before validation so a new start never reuses objects
                                // from an earlier run. If validation or PrepareFiles fails,
                                // nothing is started and IsRunning stays false.
                                Clear();
                                if (!CheckDBFFileExtension())
                                    return;

                                if (PrepareFiles())
                                {
                                    CATSAdapter.CATSOrderUpdateExAdapter.DoSubOrderUpdate();

                                    // The process is built with the same correlation type and id
                                    // that ScanOrderMain_OrderUpdated filters on, so only this
                                    // flow's updates are counted.
                                    InstructionProcess = new PortfolioClientInstructionProcess("CLIENT_SCAN_ORDER@4", "PORTFOLIO");
                                    InstructionProcess.ProcessedOrdersEvent += (guid, orders) =>
                                    {
                                        // Orders is bound to the view, so it is changed only
                                        // through the dispatcher; WPF requires collection change
                                        // notifications for bound controls on the UI thread.
                                        Application.Current.Dispatcher.BeginInvoke(new Action(() => {
                                            foreach (var o in orders)
                                                this.Orders.Add(o);
                                        }));
                                    };

                                    InstructionProcess.ProcessedCancelsEvent += (cancels) =>
                                    {
                                        Application.Current.Dispatcher.BeginInvoke(new Action(() => {
                                            foreach (var o in cancels)
                                                this.Orders.Add(o);
                                        }));

                                    };

                                    InstructionProcess.SubedOrdersEvent += (guid, orders) =>
                                    {
                                        // The statistics manager learns the portfolio's submitted
                                        // orders first. That is what lets TryCancelPortfolio find
                                        // them, so the cached cancels are retried right after.
                                        ExecStatisDataMng.OnClientOrderUpdate(guid, orders.Select(x => x as ClientOrder));

                                        lock(_CancelDataLock)
                                        {
                                            if(_ToCancelPortfolioCache.Count > 0)
                                            {
                                                // The list is copied because removing entries while
                                                // enumerating the list itself would throw.
                                                string[] portfolios = new string[_ToCancelPortfolioCache.Count];
                                                _ToCancelPortfolioCache.CopyTo(portfolios, 0);
                                                foreach(string p in portfolios)
                                                {
                                                    if(this.TryCancelPortfolio(p))
                                                    {
                                                        _ToCancelPortfolioCache.Remove(p);
                                                    }
                                                }
                                            }
                                        }
                                    };

                                    InstructionProcess.SubedCancelsEvent += (cancels) =>
                                    {

                                    };

                                    // The scan interval is floored at 100 ms. For example, a
                                    // setting of 20 becomes 100, while 500 stays 500.
                                    Scaner = new PortfolioCSVFileAutoScanner(Param.InstructionInputDir, Math.Max(Param.InstructionScanInterval, 100));
                                    Scaner.OrderInstructionReadEvent += (portfolio, x) =>
                                    {
                                        // The portfolio name is the instruction file name without
                                        // its extension.
                                        InstructionProcess.EnqueuePortfolioInstruction(portfolio, x);
                                    };

                                    Scaner.CancelInstructionReadEvent += (portfolio) =>
                                    {
                                        lock(_CancelDataLock)
                                        {
                                            // A cancel for a portfolio whose orders are not known
                                            // yet is cached once and retried when orders are
                                            // submitted.
                                            if(!this.TryCancelPortfolio(portfolio))
                                            {
                                                if(!_ToCancelPortfolioCache.Contains(portfolio))
                                                    _ToCancelPortfolioCache.Add(portfolio);
                                            }
                                        }
                                    };

                                    AssetWriter = new AssetTimeDBFWriter();
                                    AssetWriter.StartTimeWrite(Param.AssetOutputFile, Param.AssetOutputInterval);

                                    // Scanning starts only after every scanner and process handler
                                    // is attached, so the first tick already has subscribers.
                                    Scaner.StartAutoScan();
                                    IsRunning = true;

                                    // Writes records queued while stopped if a writer exists. If
                                    // DBFWriter is still null, they wait for the first statistics
                                    // update, which creates the writer and flushes them.
                                    lock(_WriteStatisDataLock)
                                    {
                                        FlushCacheStatisData();
                                    }

                                    Param.SaveUIParam();
                                }
                            }
                            catch (Exception e)
                            {
                                MessageBoxUtils.WPFMessageBox.Show(e.Message, ResourcesHelper.GetResource("Res_Remind"), true);
                                Clear();
                                IsRunning = false;
                            }
                        }
                        else
                        {
                            Helper.WHelper.AppendEventLog(Const.LogLevel.Debug, "stop portfolioCSV auto scan");
                            Clear();
                            IsRunning = false;
                        }
                    });
                }

                return _StartStopCommand;
            }
        }

        private bool _IsRunning = false;
        public bool IsRunning
        {
            get
            {
                return _IsRunning;
            }

            set
            {
                if (_IsRunning != value)
                {
                    _IsRunning = value;
                    OnPropertyChanged("IsRunning");
                }
            }
        }

        /// <summary>
        /// Removing before adding leaves exactly one subscription, even though the constructor
        /// already subscribed.
        /// </summary>
        public void AddedToFrame()
        {
            if (IsDBFOutEnable)
            {
                CATSAdapter.CATSAsyncCallbackHandler.Singleton.OrderUpdated -= ScanOrderMain_OrderUpdated;
                CATSAdapter.CATSAsyncCallbackHandler.Singleton.OrderUpdated += ScanOrderMain_OrderUpdated;
            }
        }

        /// <summary>
        /// Unsubscribes from order updates. If a run is active, it is stopped through the command
        /// so the same Clear path is used, and the user is told.
        /// </summary>
        public void RemovedFromeFrame()
        {
            Param.SaveUIParam();
            CATSAdapter.CATSAsyncCallbackHandler.Singleton.OrderUpdated -= ScanOrderMain_OrderUpdated;

            if (this.IsRunning)
            {
                StartStopCommand.Execute(null);
                MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_ScanningHasStopped"), ResourcesHelper.GetResource("Res_Remind"), true);
            }
        }

        public bool PrevRemoveConfirm()
        {
            return true;
        }
    }

    /// <summary>
    /// Polls one folder on a DispatcherTimer. Each tick reports .stop files as cancel requests
    /// first, then .csv files as instruction groups, and every handled file is renamed so it is not
    /// read again.
    /// </summary>
    public class PortfolioCSVFileAutoScanner
    {
        private System.Windows.Threading.DispatcherTimer _ScanTimer;

        private long InstructionScanInterval
        { get; set; }

        private string FileDir
        { get; set; }

        /// <summary>
        /// Serializes ReadInstructions calls; ReadCancelInstructions does not take it.
        /// </summary>
        private Object _ReadLock = new Object();

        public PortfolioCSVFileAutoScanner(string fileDir, long scannerInterval)
        {
            InstructionScanInterval = scannerInterval;
            FileDir = fileDir;
        }

        /// <summary>
        /// Returns one group per valid .csv file, keyed by file name without extension. A file is
        /// valid when it has at least one row, every row parses, and no two rows repeat the same
        /// account type, account, symbol and side.
        /// </summary>
        private IList<Tuple<string, IEnumerable<ClientInstruction>>> ReadInstructions()
        {
            lock (_ReadLock)
            {
                List<Tuple<string, IEnumerable<ClientInstruction>>> orderGroups = new List<Tuple<string, IEnumerable<ClientInstruction>>>();
                List<string> fileSrcs = Directory.GetFiles(FileDir, "*.csv", SearchOption.TopDirectoryOnly)
                    .Where(x => !Path.GetFileName(x).EndsWith(".read"))
                    .ToList();
                if (fileSrcs != null)
                {
                    foreach (string filePath in fileSrcs)
                    {
                        try
                        {
                            string fileName = Path.GetFileName(filePath);
                            bool bHasError = true;

                            IEnumerable<ClientInstruction> lines = PortfolioCSVReader.ReadCSVInstructionFile(filePath);
                            if (lines != null && lines.Count() > 0)
                            {
                                // A duplicate row rejects the whole file, not just the repeated
                                // row.
                                if (PortfolioCSVReader.CheckRepeat(lines))
                                {
                                    bHasError = false;
                                    orderGroups.Add(new Tuple<string, IEnumerable<ClientInstruction>>(System.IO.Path.GetFileNameWithoutExtension(fileName), lines));
                                    Helper.WHelper.AppendEventLog(Const.LogLevel.Info, "Read to group file {0} in total {1} Instructions ", fileName, lines.Count());
                                }
                                else
                                {
                                    Helper.WHelper.AppendEventLog(Const.LogLevel.Error, string.Format("Combined file ({0}) There are multiple instructions that account, subject and single direction are identical", fileName));
                                }
                            }
                            else
                                Helper.WHelper.AppendEventLog(Const.LogLevel.Error, string.Format("There are no combined files from ({0}) A valid line was read", fileName));

                            // Every file that was read is renamed, and rejected files get the
                            // "Error." prefix. If reading throws before this line, the file keeps
                            // its name and is tried again on the next tick.
                            MarkFileDone(filePath, bHasError);
                        }
                        catch (Exception e)
                        {
                            Helper.WHelper.AppendEventLog(Const.LogLevel.Error, string.Format("Processing group files {0} There is an exception:{1}", Path.GetFileName(filePath), e.Message));
                        }
                    }
                }

                return orderGroups;
            }
        }

        /// <summary>
        /// Turns each .stop file into a portfolio name, for example "P1.stop" into "P1", which
        /// matches the group name of "P1.csv". The file is renamed before it is reported.
        /// </summary>
        private IEnumerable<string> ReadCancelInstructions()
        {
            IList<string> portfolioList = new List<string>();

            List<string> fileSrcs = Directory.GetFiles(FileDir, "*.stop", SearchOption.TopDirectoryOnly)
                    .Where(x => !Path.GetFileName(x).EndsWith(".read"))
                    .ToList();
            fileSrcs.ForEach(x =>
            {
                try
                {
                    MarkFileDone(x, false);
                }
                catch (Exception e)
                {
                    Helper.WHelper.AppendEventLog(Const.LogLevel.Error, string.Format("rename file {0} exception:{1}", Path.GetFileName(x), e.Message));
                    // A failed rename skips only this file, so its cancel is not reported on this
                    // tick.
                    return;
                }
                string portfolio = Path.GetFileNameWithoutExtension(x);
                Helper.WHelper.AppendEventLog(Const.LogLevel.Info, "auto trade: stop portfolio {0}", portfolio);
                portfolioList.Add(portfolio);
            });

            return portfolioList;
        }

        public event Action<string> CancelInstructionReadEvent;

        public event Action<string, IEnumerable<ClientInstruction>> OrderInstructionReadEvent;

        /// <summary>
        /// Creates and starts the timer only on the first enable; later calls just toggle
        /// IsEnabled. Disabling when no timer exists does nothing.
        /// </summary>
        private void EnableScan(bool bEnable)
        {
            if (_ScanTimer == null)
            {
                if (bEnable)
                {
                    _ScanTimer = new System.Windows.Threading.DispatcherTimer();
                    // The timer runs on the dispatcher of the thread that creates it, so ticks and
                    // the events they raise run on that thread.
                    _ScanTimer.Interval = TimeSpan.FromMilliseconds(this.InstructionScanInterval);
                    _ScanTimer.Tick += (sender, arg) =>
                    {
                        // Guards against a tick that was already queued when StopAutoScan cleared
                        // the timer.
                        if (_ScanTimer == null)
                            return;
                        
                        try
                        {
                            // Cancels are read before orders on each tick. If "P1.stop" and
                            // "P1.csv" appear together, the cancel is handled before P1's orders
                            // are enqueued, so it is cached and retried.
                            IEnumerable<string> cancelPortfolioList = ReadCancelInstructions();
                            if(this.CancelInstructionReadEvent != null)
                            {
                                foreach(string p in cancelPortfolioList)
                                {
                                    this.CancelInstructionReadEvent(p);
                                }
                            }

                            IList<Tuple<string, IEnumerable<ClientInstruction>>> orderGroups = this.ReadInstructions();
                            if (OrderInstructionReadEvent != null)
                            {
                                foreach (var g in orderGroups)
                                {
                                    OrderInstructionReadEvent(g.Item1, g.Item2);
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            Helper.WHelper.AppendEventLog(Const.LogLevel.Error, string.Format("Exception in reading combination instruction flow:{0}", e.Message));
                        }
                    };
                    _ScanTimer.Start();
                }
            }
            else
            {
                _ScanTimer.IsEnabled = bEnable;
            }
        }

        /// <summary>
        /// Disables, stops and drops the timer, so the next StartAutoScan builds a fresh one.
        /// </summary>
        public void StopAutoScan()
        {
            EnableScan(false);
            if(_ScanTimer != null)
            {
                _ScanTimer.Stop();
                _ScanTimer = null;
            }
        }

        public void StartAutoScan()
        {
            EnableScan(true);
        }

        /// <summary>
        /// Renames a handled file to its full name plus a timestamp and "read". For example,
        /// "P1.csv" becomes "P1.csv.&lt;stamp&gt;.read", or "Error.P1.csv.&lt;stamp&gt;.read" on
        /// error. When that name is taken, a counter is added, as in "P1.csv.&lt;stamp&gt;.1.read",
        /// then 2, and so on.
        /// </summary>
        private static void MarkFileDone(string filePath, bool hasError)
        {
            string dir = Path.GetDirectoryName(filePath);

            string newFileName = string.Format("{0}{1}.{2}.{3}", hasError ? "Error." : "", Path.GetFileName(filePath), DateTime.Now.ToString("yyyyMMddHHmmssffff"), "read");
            string newPath = Path.Combine(dir, newFileName);
            int i = 1;
            while(File.Exists(newPath))
            {
                // The timestamp is taken again on each try, and the counter keeps growing until a
                // free name is found.
                newFileName = string.Format("{0}{1}.{2}.{3}.{4}", hasError ? "Error." : "", Path.GetFileName(filePath), DateTime.Now.ToString("yyyyMMddHHmmssffff"), (i++).ToString(), "read");
                newPath = Path.Combine(dir, newFileName);
            }
            File.Move(filePath, newPath);
            Helper.WHelper.AppendEventLog(Const.LogLevel.Info, "File {0} Add suffix read", filePath);
        }
    }

    public class PortfolioCSVReader
    {
        /// <summary>
        /// Parses every row into an order instruction. Returns null for the whole file if any row
        /// has fewer than seven columns; otherwise each instruction's ClientId is set to the file
        /// name without extension.
        /// </summary>
        public static IEnumerable<ClientInstruction> ReadCSVInstructionFile(string filePath)
        {
            using (CSVReader reader = new CSVReader(filePath, ',', '"', false))
            {
                List<string[]> lines = reader.Lines().ToList();
                if (lines != null)
                {
                    var res = lines.Select(tokens => ReadCSVLine(tokens)).ToList();
                    // A single short row rejects the file, and ReadInstructions then marks it with
                    // the Error prefix.
                    if (res.Any(x => x == null))
                    {
                        Helper.WHelper.AppendEventLog(Const.LogLevel.Error, string.Format("Combined file scan, file {0} Wrong content: wrong number of columns included ", Path.GetFileName(filePath)));
                        return null;
                    }

                    res.ForEach(x =>
                    {
                        x.ClientId = System.IO.Path.GetFileNameWithoutExtension(filePath);
                    });

                    return res;
                }

                return null;
            }
        }

        /// <summary>
        /// Columns are account type, account, symbol, quantity, side, buy price and sell price,
        /// with an optional remark as column 7. Returns null when fewer than seven columns exist.
        /// </summary>
        private static ClientInstruction ReadCSVLine(string[] tokens)
        {
            if (tokens == null || tokens.Length < 7)
                return null;

            var ins = new ClientInstruction();
            ins.InstructionType = 'O';
            ins.ClientId = string.Empty;
            ins.AcctType = tokens[0].Trim();
            ins.Acct = tokens[1].Trim();
            ins.Symbol = tokens[2].Trim();
            ins.Qty = tokens[3].Trim().ToInt(-1);
            ins.Tradeside = tokens[4].Trim();
            ins.OrderType = "0";

            // Only one of the two price columns is used: column 5 when IsBuyTradeSide accepts the
            // side, column 6 otherwise.
            if (Helper.WHelper.IsBuyTradeSide(ins.Tradeside))
            {
                ins.Price = tokens[5].Trim().ToDouble(-1);
            }
            else
            {
                ins.Price = tokens[6].Trim().ToDouble(-1);
            }

            if(tokens.Length > 7)
            {
                ins.ClientRemark = tokens[7].Trim();
            }

            return ins;
        }

        public static bool CheckRepeat(IEnumerable<ClientInstruction> lines)
        {
            HashSet<string> keys = new HashSet<string>();

            foreach (var ln in lines)
            {
                // The key joins account type, account, symbol and side with underscores. For
                // example, two rows with the same key return false at the second row, while the
                // same symbol on opposite sides is allowed.
                string key = string.Format("{0}_{1}_{2}_{3}", ln.AcctType, ln.Acct, ln.Symbol, ln.Tradeside);
                if (keys.Contains(key))
                    return false;
                keys.Add(key);
            }

            return true;
        }
    }
}
