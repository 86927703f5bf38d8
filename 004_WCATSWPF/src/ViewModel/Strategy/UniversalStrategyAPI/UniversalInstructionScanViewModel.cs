/*
 * Runs an automatic scan of a directory for universal strategy instruction files and writes the
 * results to DBF files. Starting goes through a parameter dialog whose confirm calls
 * DoStartRunning. That method reloads parameters, releases any earlier run through Clear, seeds
 * the output DBF files from empty templates, builds the result and failure writers, subscribes to
 * the callback handler's instance and statistics events, and replays cached statistics. It then
 * wires a scanner whose read events execute instructions or stop, pause or resume strategy
 * instances. Stopping, and any exception during start, both call Clear, which unsubscribes and
 * stops the components and nulls them. A static, lock-guarded cache holds one RC object per
 * account type and account, and the file also holds a DBF writer for rejected instructions and a
 * bindable parameter description that builds a copyable sample string.
 */
using CATSBizManager_CSharp;
using MessageBoxUtils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Input;
using System.Windows;
using DordeRo;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using System.Reactive.Concurrency;
using System.Threading.Tasks;
using System.Collections.Concurrent;
using System.IO;
using WCATSWPF.ViewModel.Trade.ScanOrder;
using WCATSWPF.Common;
using WCATSWPF.Model;
using Form = System.Windows.Forms;
using Color = System.Windows.Media.Color;
using System.Collections;
using System.Diagnostics;
using DynamicData;
using WCATSWPF.NDbfReader;
using System.Xml.Serialization;
using WCATSWPF.ViewModel.Trade.ClientTrade;
using WCATSWPF.ViewModel.Other;
using System.Security.Principal;

namespace WCATSWPF.ViewModel.Strategy.UniversalStrategyAPI
{
    /// <summary>
    /// IsRunning is the start/stop flag; the scanner, result managers, asset writer and failure
    /// process are built in DoStartRunning and released and nulled in Clear.
    /// </summary>
    public class UniversalInstructionScanViewModel : FloatableViewModel
    {
        /// <summary>
        /// Created at field initialisation so the constructor can call LoadUIParam on it straight
        /// away.
        /// </summary>
        private UniversalInstructionScanParam _Param = new UniversalInstructionScanParam();

        /// <summary>
        /// isEnable sets IsAutoScanEnable, which StartStopCommand uses as its CanExecute condition,
        /// so passing false leaves start/stop disabled.
        /// </summary>
        public UniversalInstructionScanViewModel(bool isEnable = true)
        {
            Param.LoadUIParam();

            IsAutoScanEnable = isEnable;
        }


        /// <summary>
        /// Forwards each statistics update to both the per-order and the all-orders result
        /// managers; the null checks skip a manager that Clear has already released or that has not
        /// been built yet.
        /// </summary>
        private void Singleton_ExecStatisUpdateEvent(CATSBizAlgoExecStaticUpdate obj)
        {
            if (ResultMng != null)
                ResultMng.OnExecStatisUpdate(obj);

            if (AllResultMng != null)
                AllResultMng.OnExecStatisUpdate(obj);
        }

        /// <summary>
        /// Same forwarding for instance lifecycle updates, to both result managers, with the same
        /// null checks.
        /// </summary>
        private void Singleton_AlgoInstanceUpdateEvent(AlgoInstanceInfoEx obj)
        {
            if (ResultMng != null)
                ResultMng.OnStrategyInstanceUpdate(obj);

            if (AllResultMng != null)
                AllResultMng.OnStrategyInstanceUpdate(obj);
        }

        // 确保目标文件夹存在，不存在则创建
        public static bool EnsureDirectory(string fileName)
        {
            // The argument counts as a file path when it has an extension and as a directory
            // otherwise: "out\\stats.dbf" yields "out", while "in\\orders" is used as is; a
            // directory name with a dot, such as "data.v2", is treated as a file and its parent is
            // used.
            string path = fileName;
            if (!String.IsNullOrEmpty(Path.GetExtension(fileName)))
            {
                path = Path.GetDirectoryName(fileName);
            }
                
            // Returns true at once when the directory exists; creation errors are swallowed and
            // the final Directory.Exists check decides the result, so callers get false instead of
            // an exception.
            try
            {
                if (!Directory.Exists(path))
                    Directory.CreateDirectory(path);
                else
                    return true;
            }
            catch (Exception ex)
            {

            }

            return Directory.Exists(path);
        }

        /// <summary>
        /// Seeds the output DBF files by copying empty templates from a path relative to the
        /// working directory. The asset file is overwritten on every start, but the order,
        /// all-order and failure files are copied only when missing, so records from an earlier run
        /// on the same path are kept. isOutPutInstanceId picks the stats_ex template over stats
        /// only when the order file is created, so changing that flag later does not change the
        /// layout of an existing file. Any exception shows an error box and returns false, which
        /// stops DoStartRunning from going on.
        /// </summary>
        private bool PrepareFiles(bool isOutPutInstanceId = false)
        {
            try
            {
                // 初始化资产输出文件
                EnsureDirectory(Param.AssetOutputFile);
                File.Copy("UniversalInstruction\\empty_files\\asset.dbf", Param.AssetOutputFile, true);

                // 初始化委托结果文件
                if (!File.Exists(Param.OrderOutputFile))
                {
                    EnsureDirectory(Param.OrderOutputFile);
                    if (isOutPutInstanceId)
                    {
                        File.Copy("UniversalInstruction\\empty_files\\stats_ex.dbf", Param.OrderOutputFile, true);
                    }
                    else
                    {
                        File.Copy("UniversalInstruction\\empty_files\\stats.dbf", Param.OrderOutputFile, true);
                    }
                }

                // 初始化所有委托结果文件
                if (!File.Exists(Param.AllOrderOutputFile))
                {
                    EnsureDirectory(Param.AllOrderOutputFile);
                    File.Copy("UniversalInstruction\\empty_files\\stats_all.dbf", Param.AllOrderOutputFile, true);
                }

                // 初始化自动扫单失败输出文件
                if (!File.Exists(Param.AutomaticScanFailureOutputFile))
                {
                    EnsureDirectory(Param.AutomaticScanFailureOutputFile);
                    File.Copy("UniversalInstruction\\empty_files\\invalid_instruction.dbf", Param.AutomaticScanFailureOutputFile, true);
                }

                //初始化指令输入目录
                EnsureDirectory(Param.InstructionInputDir);
            }
            catch (Exception ex)
            {
                WPFMessageBox.Show(String.Format(ResourcesHelper.DataFileInitializationFailed + "{0}", ex.Message), ResourcesHelper.Remind, MessageBoxButton.OK, MessageBoxImage.Error, true, false);

                return false;
            }

            return true;
        }

        /// <summary>
        /// Compares extensions case-insensitively, so "STATS.DBF" passes. Only the order and asset
        /// output paths are checked, and the first mismatch shows a message and returns false.
        /// </summary>
        private bool CheckDBFFileExtension()
        {
            string extName = ".dbf";
            if (String.Compare(Path.GetExtension(Param.OrderOutputFile), extName, true) != 0)
            {
                WPFMessageBox.Show(ResourcesHelper.OrderInformationFileMustBeDBFFile, ResourcesHelper.Remind);
                return false;
            }

            if (String.Compare(Path.GetExtension(Param.AssetOutputFile), extName, true) != 0)
            {
                WPFMessageBox.Show(ResourcesHelper.AssetExportFileMustBeDBFFile, ResourcesHelper.Remind);
                return false;
            }

            return true;
        }

        private ICommand _StartStopCommand;
        /// <summary>
        /// Created lazily on first access and reused afterwards, so the bound button keeps the same
        /// command instance.
        /// </summary>
        public ICommand StartStopCommand
        {
            get
            {
                if (_StartStopCommand == null)
                {
                    // Toggles on IsRunning. When idle it opens the settings dialog and starts only
                    // if the user confirms; when running it calls Clear and resets IsRunning with
                    // no dialog.
                    _StartStopCommand = new RelayCommand(param =>
                    {
                        if (!IsRunning)
                        {
                            WHelper.AppendEventLog(LogLevel.Debug, $"start universal instruction auto scan");
                            // The dialog opens after a 50 ms delay on a thread-pool continuation
                            // and is marshalled back to the UI thread with BeginInvoke, so the
                            // command handler returns before the modal window appears.
                            Task.Delay(50).ContinueWith(x =>
                            {
                                (System.Windows.Application.Current.Dispatcher).BeginInvoke(new Action(() =>
                                {
                                    UniversalInstructionScanParamSettingViewModel vm = new UniversalInstructionScanParamSettingViewModel();
                                    vm.ConfirmText = ResourcesHelper.Running;
                                    Window win = new DefaultWindow()
                                    {
                                        Title = ResourcesHelper.StartAutoScan,
                                        ShowInTaskbar = false,
                                        ResizeMode = ResizeMode.NoResize,
                                        WindowStartupLocation = WindowStartupLocation.CenterOwner,
                                        Owner = System.Windows.Application.Current.MainWindow,
                                        Width = LocalizationHelper.Singleton.IsZh ? 870 : 910,  
                                        Height = 390,
                                        Content = vm,
                                    };

                                    vm.RequestClose += (_a, _b) => win.Close();
                                    // Confirming runs DoStartRunning; the window itself closes
                                    // only through the view model's RequestClose.
                                    vm.ConfirmEvent += (_a, _b) =>
                                    {
                                        DoStartRunning();
                                    };

                                    win.ShowDialog();
                                }));
                            });
                        }
                        else
                        {
                            WHelper.AppendEventLog(LogLevel.Debug, $"stop universal instruction auto scan");
                            // Clear runs before IsRunning is reset, so writers are stopped and
                            // callbacks removed before the UI shows the idle state.
                            Clear();
                            IsRunning = false;
                        }
                    }, param => { return IsAutoScanEnable; });
                }

                return _StartStopCommand;
            }
        }
        //RC
        public static void ClearRCCache()
        {
            // Empties the static cache under the same lock GetRC uses, so the next instruction for
            // any account builds a fresh RC object; being static, this affects every instance of
            // this view model.
            lock (RCMapLock)
            {
                AcctToRCMap.Clear();
            }
        }
        private static object RCMapLock { get; set; } = new object();
        /// <summary>
        /// Keyed by account type and account joined with an underscore, e.g. type "A" and account
        /// "123" give "A_123"; GetRC stores only non-null values here.
        /// </summary>
        private static Dictionary<string, UniversalStrategyRC> AcctToRCMap = new Dictionary<string, UniversalStrategyRC> ();
        private static ISet<string> HasUploadUsageMessage { get; set; } = new HashSet<string>();
        /// <summary>
        /// Receives instructions rejected before or during execution and hands them to
        /// UniversalInvalidInstructionWriter for the failure DBF; built in DoStartRunning and
        /// stopped and nulled in Clear.
        /// </summary>
        private UniversalFailureCommandUpdateProcess FailureCommandProcess { get; set; }
        /// <summary>
        /// Looks up or creates the RC object for an account under RCMapLock, so concurrent scan
        /// callbacks create at most one per key. A constructor exception is logged and yields null
        /// without caching, so creation is tried again on the next instruction for that account,
        /// and the caller treats null as no permission.
        /// </summary>
        private UniversalStrategyRC GetRC(string acctType, string acct)
        {
            string key = acctType + "_" + acct;
            UniversalStrategyRC value = null;

            lock (RCMapLock)
            {
                if (!AcctToRCMap.TryGetValue(key, out value) || value == null)
                {
                    try
                    {
                        value = new UniversalStrategyRC(acctType, acct);
                    }
                    catch (Exception e)
                    {
                        WHelper.AppendEventLog(LogLevel.Error, $"Create UniversalStrategyRC failed: {acctType}_{acct}, {e.Message}");
                        value = null;
                    }
                    if (value != null)
                    {
                        AcctToRCMap[key] = value;
                    }
                }
            }

            return value;
        }

        private ICommand _SetParamCommand;
        public ICommand SetParamCommand
        {
            get
            {
                if (_SetParamCommand == null)
                {
                    // Opens the same settings dialog as start, editable only while not running,
                    // with the title switching between set and view; no CanExecute condition is
                    // passed.
                    _SetParamCommand = new RelayCommand(param =>
                    {
                        UniversalInstructionScanParamSettingViewModel vm = new UniversalInstructionScanParamSettingViewModel();
                        vm.IsManipulationEnable = !IsRunning;
                        Window win = new DefaultWindow()
                        {
                            Title = vm.IsManipulationEnable ? ResourcesHelper.SetAutoScanParameters : ResourcesHelper.ViewAutoScanParameters,
                            ShowInTaskbar = false,
                            ResizeMode = ResizeMode.NoResize,
                            WindowStartupLocation = WindowStartupLocation.CenterOwner,
                            Owner = Application.Current.MainWindow,
                            Width = LocalizationHelper.Singleton.IsZh ? 870 : 920,
                            Height = 390,
                            Content = vm,
                        };

                        vm.RequestClose += (_a, _b) => win.Close();
                        win.ShowDialog();
                    });
                }

                return _SetParamCommand;
            }
        }

        public UniversalInstructionScanParam Param
        {
            get { return _Param; }
            // Raises PropertyChanged only when a different instance is assigned.
            set
            {
                if (_Param != value)
                {
                    _Param = value;
                    OnPropertyChanged(nameof(Param));
                }
            }
        }

        /// <summary>
        /// Marks each file done through the scanner's static MarkFileDone with false as its second
        /// argument. A failure on one file is logged and shown in a message box, then the loop goes
        /// on with the rest; a null list does nothing.
        /// </summary>
        private void MakeFileDone(IList<string> fileList)
        {
            if (fileList == null )
            {
                return;
            }

            foreach (string file in fileList)
            {
                try
                {
                    UniversalInstructionScanner.MarkFileDone(file, false);
                }
                catch (Exception e)
                {
                    WHelper.AppendEventLog(LogLevel.Error, String.Format("Processing instruction file {0} There is an exception:{1}", Path.GetFileName(file), e.Message));
                    WPFMessageBox.Show(ResourcesHelper.ProcessingInstructionFile + Path.GetFileName(file) + ResourcesHelper.ThereIsAnException + e.Message, ResourcesHelper.Remind);
                }
            }
        }
        /// <summary>
        /// Null whenever no run is active; Clear stops it before nulling.
        /// </summary>
        private UniversalInstructionScanner Scaner { get; set; }
        private UniversalResultOutputManager ResultMng { get; set; }
        private UniversalResultOutputManager AllResultMng { get; set; }
        private AssetTimeDBFWriter AssetWriter { get; set; }
        /// <summary>
        /// Plain auto-property read by StartStopCommand's CanExecute; setting it raises no
        /// PropertyChanged.
        /// </summary>
        public bool IsAutoScanEnable { get; set; }
        /// <summary>
        /// Order matters here: parameters are reloaded first so the checks and files use the values
        /// just confirmed, and Clear then releases any previous run so writers are not opened twice
        /// on the same files. The extension check and PrepareFiles gate everything else, and if
        /// either fails the method returns with IsRunning unchanged. The scanner is wired before
        /// existing files are handled and starts scanning only at the end, after the asset writer
        /// is running.
        /// </summary>
        private void DoStartRunning()
        {
            // 刷新参数
            Param.LoadUIParam();

            try
            {
                // 清空
                Clear();

                // An early return here comes after Clear, so a failed restart leaves nothing from
                // the previous run active.
                if (!CheckDBFFileExtension())
                {
                    return;
                }

                // 初始化输出文件
                if (PrepareFiles(Param.OutPutInstanceId))
                {
                    // 结果统计文件
                    ResultMng = new UniversalAutoScanResultOutputManager(new UniversalResultDBFWriter(Param.OrderOutputFile, Param.OutPutInstanceId));
                    // Each manager closes its own DBF writer when it raises StopedEvent; the
                    // sender is cast back to reach CloseWriter.
                    ResultMng.StopedEvent += (object sender, EventArgs arg) =>
                    {
                        (sender as UniversalResultOutputManager).CloseWriter();
                    };

                    AllResultMng = new UniversalAutoScanResultOutputManager(new UniversalAllResultDBFWriter(Param.AllOrderOutputFile));
                    AllResultMng.StopedEvent += (object sender, EventArgs arg) =>
                    {
                        (sender as UniversalResultOutputManager).CloseWriter();
                    };

                    // The failure process follows the same pattern. The callback events are
                    // subscribed before OutputExistStatisData replays cached data, so updates
                    // arriving in between still reach the managers.
                    FailureCommandProcess = new UniversalFailureCommandUpdateProcess(new UniversalInvalidInstructionWriter(Param.AutomaticScanFailureOutputFile));
                    FailureCommandProcess.StopedEvent += (object sender, EventArgs arg) =>
                    {
                        (sender as UniversalFailureCommandUpdateProcess).CloseWriter();
                    };

                    // 监听生命周期事件
                    CATSAsyncCallbackHandler.Singleton.AlgoInstanceUpdateEvent += Singleton_AlgoInstanceUpdateEvent;
                    // 监听统计信息事件
                    CATSAsyncCallbackHandler.Singleton.ExecStatisUpdateEvent += Singleton_ExecStatisUpdateEvent;

                    // 输出存量数据
                    OutputExistStatisData();

                    // 创建策略指令扫描器
                    {
                        // The interval is cast to int and then floored at 5, e.g. a configured 2
                        // becomes 5 while 10 stays 10.
                        Scaner = new UniversalInstructionScanner(
                                            Param.InstructionInputDir,
                                            Math.Max((int)Param.InstructionScanInterval, 5),
                                            new UniversalInstructionReader(),
                                            Param.ScanSubDir);
                        // Handles each batch of read instructions. An instruction with both
                        // account type and account set is checked against its account's RC object;
                        // if there is none or its IsAutoScanEnable is false, a local alert is
                        // raised, the instruction goes to the failure file and it is dropped.
                        // Instructions lacking either field skip this check. Every kept
                        // instruction is tagged with the auto-scan source channel, which
                        // OutputExistStatisData uses to pick out instances from this scan.
                        Scaner.InstructionReadEvent += (x) =>
                        {
                            // Copied to a list so rejected items can be removed after the loop;
                            // removing inside the foreach would invalidate its enumerator.
                            var instructionsToExec = x.ToList();
                            List<UniversalInstruction> instructionsToRemove = new List<UniversalInstruction>();
                            foreach (var inst in instructionsToExec)
                            {
                                if (!inst.AcctType.IsNullOrEmptyOrWhiteSpace() && !inst.Account.IsNullOrEmptyOrWhiteSpace())
                                {
                                    //获取RC
                                    UniversalStrategyRC rc = GetRC(inst.AcctType, inst.Account);
                                    //IsAutoScanEnable == false or RC ==  null, 指令不执行
                                    if (rc == null || rc.IsAutoScanEnable == false)
                                    {
                                        string errorMsg = $"账户{inst.Account}({inst.AcctType})未开通通用策略自动扫单交易权限";
                                        ClientAlertManager.Singleton.AppendLocalAlert(errorMsg, "");
                                        instructionsToRemove.Add(inst);
                                        FailureCommandProcess.EnqueueInstructionError(new List<UniversalInstruction>() {inst}, errorMsg);
                                        continue;
                                    }
                                }
                                inst.SourceChannel = UniversalUtils._AutoScanSourceChannel;
                            }
                            foreach (var item in  instructionsToRemove)
                            {
                                instructionsToExec.Remove(item);
                            }
                            
                            // Remaining instructions run one after another; the callback sends
                            // only failed ones to the failure file, with the error text reported
                            // for that instruction.
                            if (instructionsToExec.Count() > 0)
                            {
                                // 收到指令后串行处理
                                UniversalAPI.SequenceExecuteInstructions(instructionsToExec, (inst, isSuccess, errorMsg) =>
                                {
                                    if (!isSuccess)
                                    {
                                        FailureCommandProcess.EnqueueInstructionError(new List<UniversalInstruction>() { inst }, errorMsg);
                                    }
                                });
                            }
                        };
                        // Cancel, pause and resume files yield IDs matched against each instance's
                        // parent source ID, and every matching instance gets the Stop, Pause or
                        // Resume operation respectively; null entries are skipped.
                        Scaner.CancelInstructionReadEvent += (x) =>
                        {
                            foreach (var item in x)
                            {
                                var instances = StrategyViewModelFactory.GetInstance().GetAllInstanceByParentSourceID(item);
                                foreach (var vm in instances)
                                {
                                    if (vm != null)
                                    {
                                        vm.DoOperation(StrategyOperationType.Stop, null);
                                    }
                                }
                            }
                        };
                        Scaner.PauseInstructionReadEvent += (x) =>
                        {
                            foreach (var item in x)
                            {
                                var instances = StrategyViewModelFactory.GetInstance().GetAllInstanceByParentSourceID(item);
                                foreach (var vm in instances)
                                {
                                    if (vm != null)
                                    {
                                        vm.DoOperation(StrategyOperationType.Pause, null);
                                    }
                                }
                            }
                        };
                        Scaner.ResumeInstructionReadEvent += (x) =>
                        {
                            foreach (var item in x)
                            {
                                var instances = StrategyViewModelFactory.GetInstance().GetAllInstanceByParentSourceID(item);
                                foreach (var vm in instances)
                                {
                                    if (vm != null)
                                    {
                                        vm.DoOperation(StrategyOperationType.Resume, null);
                                    }
                                }
                            }
                        };
                    }

                    // 处理存量指令文件
                    {
                        // Files already in the input directory at start are collected from all
                        // four kinds. If any exist, a dialog without a close button lets the user
                        // decide how to handle them before scanning begins.
                        List<string> fileList = new List<string>();
                        fileList.AddRange(Scaner.GetInstructionFiles());
                        fileList.AddRange(Scaner.GetCancelFiles());
                        fileList.AddRange(Scaner.GetPauseFiles());
                        fileList.AddRange(Scaner.GetResumeFiles());
                        if (fileList != null && fileList.Count > 0)
                        {
                            UniversalInstructionFileHandleDialog instructionFileHandleDialog = new UniversalInstructionFileHandleDialog(fileList);
                            Window win = new DefaultWindow()
                            {
                                Title = ResourcesHelper.InstructionFileProcessing,
                                ShowInTaskbar = false,
                                ResizeMode = ResizeMode.NoResize,
                                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                                Owner = Application.Current.MainWindow,
                                Width = 720,
                                Height = 640,
                                Content = instructionFileHandleDialog,
                            };
                            ExtensionWindowProperty.SetHasCloseBtn(win, false);
                            instructionFileHandleDialog.RequestClose += (o, e) => { win.Close(); };
                            // Files the user ignores go to MakeFileDone; the logged count is zero
                            // when the list is null.
                            instructionFileHandleDialog.IgnoreFilesEvent += (list) =>
                            {
                                //忽略的文件数
                                WHelper.AppendEventLog(LogLevel.Debug, "ignore instruction file count : {0}", list != null ? list.Count() : 0);
                                MakeFileDone(list);
                            };
                            win.ShowDialog();
                        }
                    }

                    // Writes the asset file periodically, using AssetOutputInterval, until Clear
                    // stops it.
                    AssetWriter = new AssetTimeDBFWriter();
                    AssetWriter.StartTimeWrite(Param.AssetOutputFile, Param.AssetOutputInterval);

                    // 开始扫描
                    Scaner.ReadFiles();
                    Scaner.StartAutoScan();
                    // 标记状态
                    IsRunning = true;
                    Param.SaveUIParam(true);
                }
            }
            catch (Exception e)
            {
                // Any exception during start shows its message, releases through Clear whatever
                // had been built and leaves IsRunning false.
                WPFMessageBox.Show(e.Message, ResourcesHelper.Remind);
                Clear();
                IsRunning = false;
            }
        }

        /// <summary>
        /// Replays the current state of instances started by auto-scan into both result files, so
        /// freshly prepared files reflect instances already running. It iterates the full instance
        /// view under its SyncObject lock. Cached execution statistics are used when present.
        /// Otherwise, for algorithms in T0AlgoIds, cached instance info becomes a statistics update
        /// with one empty statistics entry keyed by the instance ID, and instances with neither
        /// cache produce no output.
        /// </summary>
        private void OutputExistStatisData()
        {
            // Both managers must exist, since every replayed update goes to both.
            if (ResultMng == null || AllResultMng == null)
                return;

            SyncNeedListCollecitonView view = StrategyViewModelFactory.GetInstance().CreateFullInstancesView();
            lock (view.SyncObject)
            {
                foreach (StrategyInstanceViewModel vm in view.SourceCollection)
                {
                    if (vm.SourceChannel == UniversalUtils._AutoScanSourceChannel)
                    {
                        CATSBizAlgoExecStaticUpdate statis = null;
                        if (CATSBizManager.GetInstance().GetCatsAlgoManager().GetAlgoExecStaticUpdateCache(CATSAdapterHelper.GetAlgoID(vm), vm.InstanceID, ref statis))
                        {
                            ResultMng.OnExecStatisUpdate(statis);
                            AllResultMng.OnExecStatisUpdate(statis);
                        }
                        else if (UniversalUtils.T0AlgoIds.Contains(CATSAdapterHelper.GetAlgoID(vm)))
                        {
                            AlgoInstanceInfoEx info = null;
                            if (CATSBizManager.GetInstance().GetCatsAlgoManager().GetAlgoInstanceInfoCache(CATSAdapterHelper.GetAlgoID(vm), vm.InstanceID, ref info))
                            {
                                statis = new CATSBizAlgoExecStaticUpdate()
                                {
                                    m_strAlgoId = info.algoId,
                                    m_strAlgoInstanceId = info.algoInstId,
                                    m_ExecStaticDatas = new Dictionary<string, CATSBizExecStatisDatas>()
                                            {
                                                { info.algoInstId, new CATSBizExecStatisDatas() }
                                            }
                                };

                                ResultMng.OnExecStatisUpdate(statis);
                                AllResultMng.OnExecStatisUpdate(statis);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Unsubscribes first so no further callback reaches a manager being stopped, then stops
        /// and nulls the scanner, result manager, asset writer, all-results manager and failure
        /// process in that order. Each component is checked for null, so a call when nothing is
        /// running does only the unsubscribes.
        /// </summary>
        private void Clear()
        {
            // 清除生命周期事件
            CATSAsyncCallbackHandler.Singleton.AlgoInstanceUpdateEvent -= Singleton_AlgoInstanceUpdateEvent;
            // 清除统计信息事件
            CATSAsyncCallbackHandler.Singleton.ExecStatisUpdateEvent -= Singleton_ExecStatisUpdateEvent;

            // 清除扫单者
            if (Scaner != null)
            {
                Scaner.StopAutoScan();
                Scaner = null;
            }

            // 清除结果输出者
            if (ResultMng != null)
            {
                ResultMng.StopProcess();
                ResultMng = null;
            }

            // 清除资金输出者
            if (AssetWriter != null)
            {
                AssetWriter.Stop();
                AssetWriter = null;
            }

            // 清除所有结果输出者
            if (AllResultMng != null)
            {
                AllResultMng.StopProcess();
                AllResultMng = null;
            }

            if (FailureCommandProcess != null)
            {
                FailureCommandProcess.StopProcess();
                FailureCommandProcess = null;
            }
        }

        private bool _IsRunning = false;
        public bool IsRunning
        {
            get { return _IsRunning; }
            set
            {
                // Raises PropertyChanged only on an actual change, so repeated false assignments
                // from Clear paths notify nothing.
                if (_IsRunning != value)
                {
                    _IsRunning = value;
                    OnPropertyChanged(nameof(IsRunning));
                }
            }
        }
    }

    /// <summary>
    /// Appends rejected instructions to a DBF file through the DBFLib handle opened in the
    /// constructor; the handle stays open until Close.
    /// </summary>
    public class UniversalInvalidInstructionWriter : IUniversalInvalidInstructionWriter
    {
        private readonly IColumn[] _columns;

        IntPtr libPtr = IntPtr.Zero;

        public UniversalInvalidInstructionWriter(string dbfFilePath)
        {
            // Column definitions are read first and passed to every DBF_SetField_TrimLength call.
            // A non-zero return from DBF_Open throws, so no writer exists without an open handle.
            _columns = DBFLib.GetDbfColumns(dbfFilePath);

            if (DBFLib.DBF_Open(ref libPtr, dbfFilePath, 10) != 0)
            {
                throw new Exception(ResourcesHelper.FailedToOpenTheDBFFilePleaseConfirmThatTheDBFFileExistsNoOther);
            }
        }

        public void Close()
        {
            // Resets the handle to zero after closing, so a second Close does nothing.
            if (libPtr != IntPtr.Zero)
            {
                DBFLib.DBF_Close(libPtr);
                libPtr = IntPtr.Zero;
            }
        }

        public int GetRecordNumber()
        {
            return DBFLib.DBF_GetRecordNumber(libPtr);
        }

        private string GetField(uint index)
        {
            String sColName = "";
            // Returns the field name at the given index with surrounding spaces trimmed.
            DBFLib.DBF_GetField(libPtr, index, out sColName);
            return sColName.Trim();
        }

        /// <summary>
        /// Clears the record buffer, fills fields 0 to 8 in a fixed order, sets field 20 to the
        /// current local time with milliseconds, and appends one record. Record counts taken before
        /// and after the append are compared, and any difference other than 1 is logged as a
        /// warning, not thrown.
        /// </summary>
        public void WriteUniversalInstruction(UniversalInvalidInstructionItem item)
        {
            DBFLib.DBF_ClearRecordBuffer(libPtr);

            DBFLib.DBF_SetField_TrimLength(libPtr, 0, item.FileName, _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, 1, item.Id, _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, 2, item.AcctType, _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, 3, item.Acct, _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, 4, item.Symbol, _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, 5, item.TradeSide, _columns);
            // TargetQty is formatted with the current culture's default ToString.
            DBFLib.DBF_SetField_TrimLength(libPtr, 6, item.TargetQty.ToString(), _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, 7, item.Errms, _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, 8, item.WriteTime, _columns);

            int recnum1 = GetRecordNumber();

            DBFLib.DBF_SetField_TrimLength(libPtr, 20, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff"), _columns);
            DBFLib.DBF_AppendRecord(libPtr);
            WHelper.AppendEventLog(LogLevel.Info, "WriteUniversalInstruction: " + item.Acct + item.Id + item.FileName);

            int recnum2 = GetRecordNumber();

            if (recnum2 - recnum1 != 1)
            {
                WHelper.AppendEventLog(LogLevel.Warn, "The WriteUniversalInstruction quantity is inconsistent after adding records ，before ：{0},afeter : {1}", recnum1, recnum2);
            }
        }

    }

    /// <summary>
    /// Holds the parameter descriptions for one strategy type and a sample parameter string built
    /// from them once, in the constructor.
    /// </summary>
    public class UniversalParamDescription : BindableBase
    {
        private List<Tuple<string, string, string, string>> _Desctiptions;
        public List<Tuple<string, string, string, string>> Desctiptions
        {
            get { return _Desctiptions; }
            set
            {
                if (_Desctiptions != value)
                {
                    _Desctiptions = value;
                    OnPropertyChanged(nameof(Desctiptions));
                }
            }
        }

        private ICommand _CopyCommand;
        public ICommand CopyCommand
        {
            get
            {
                if (_CopyCommand == null)
                {
                    // Copies SampleParam as Unicode text and confirms with a message box; any
                    // exception is swallowed, so nothing is shown when copying fails.
                    _CopyCommand = new RelayCommand(param =>
                    {
                        try
                        {
                            System.Windows.Clipboard.SetText(SampleParam, System.Windows.TextDataFormat.UnicodeText);
                            WPFMessageBox.Show(ResourcesHelper.ExampleOfParametersIsCopiedToClipboard, ResourcesHelper.Remind);
                        }
                        catch (Exception e)
                        {
                        }
                    });
                }

                return _CopyCommand;
            }
        }
        public StrategyType Type { get; set; }
        public string SampleParam { get; set; }

        /// <summary>
        /// SampleParam is built after Desctiptions is set and is not rebuilt if Desctiptions
        /// changes later.
        /// </summary>
        public UniversalParamDescription(StrategyType type)
        {
            Type = type;
            Desctiptions = UniversalUtils.GetParamDescriptions(type);
            SampleParam = BuildeSampleText();
        }

        /// <summary>
        /// Joins each tuple's first and third items as name=value pairs separated by semicolons,
        /// e.g. ("a","x","1","y") and ("b","x","2","y") give "a=1;b=2"; a null list gives an empty
        /// string.
        /// </summary>
        private string BuildeSampleText()
        {
            StringBuilder sb = new StringBuilder();

            if (Desctiptions != null)
            {
                foreach (var param in Desctiptions)
                {
                    if (sb.Length > 0)
                    {
                        sb.Append(";");
                    }

                    sb.Append(param.Item1 + "=" + param.Item3);
                }
            }

            return sb.ToString();
        }
    }

}
