/*
 * Keeps the tick backtest history list, its log pane and its evaluation result in step for the
 * view, merging local and cloud runs into one collection. Local runs are read from per-run folders
 * under cbtlog\cbttick, where a six-field BTInstanceMetaInfo.txt describes each run. Cloud runs
 * come from AICloudManager.getAIRunTasks and get a folder named after their task id, with a meta
 * file of their own. Two dictionaries tie each item to its folder and each task id to its item,
 * and most methods find items through them. Loading a cloud result fetches or streams files into
 * the folder on a worker task, then showResult fills Logs and Result through the dispatcher.
 */
using CATSBizManager_CSharp;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO.Compression;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using WebSocketSharp;
using WCATSWPF.Common;
using MessageBoxUtils;
using System;
using System.Windows;

namespace WCATSWPF.ViewModel.Strategy.PythonBackTest
{
    public class LocalTickTestHistoryViewModel : BaseViewModel
    {
        private System.Windows.Input.ICommand _LoadCloudBTHistoryCommand;
        /// <summary>
        /// Seeded from AICloudManager's static values when the instance is built; successful cloud
        /// calls write the entered values back there.
        /// </summary>
        private string cloudUserId = AICloudManager.CloudUserId;
        private string cloudUserPwd = AICloudManager.CloudUserPwd;
        private string cloudUserNs = AICloudManager.CloudUserNs;
        private int _LogAndResultSelectedIndex;
        private ResultViewModel _Result;
        private System.Windows.Input.ICommand _CopyLogToClipCommand;
        private ICommand _LoadResultAndShowCommand;
        private ICommand _ShowResultCommand;
        private ICommand _ShowResultFilePathCommand;
        private DataGrid _LogDataGrid;
        private System.Windows.Input.ICommand _AddingNewLogCommand;
        private SyncNeedListCollecitonView _BTHistoryCollectionView;
        private LocalTickTestHistoryItemViewModel selectedItem;
        /// <summary>
        /// Created on the first StartLogScrollTimer call and reused afterwards; it ticks every half
        /// second while enabled.
        /// </summary>
        private DispatcherTimer _LogScrollTimer;

        public string CloudUserId
        {
            get => cloudUserId; set
            {
                if (cloudUserId != value)
                {
                    cloudUserId = value;
                    OnPropertyChanged("CloudUserId");
                }
            }
        }
        public string CloudUserPwd
        {
            get => cloudUserPwd; set
            {
                if (cloudUserPwd != value)
                {
                    cloudUserPwd = value;
                    OnPropertyChanged("CloudUserPwd");
                }
            }
        }
        public string CloudUserNs
        {
            get => cloudUserNs; set
            {
                if (cloudUserNs != value)
                {
                    cloudUserNs = value;
                    OnPropertyChanged("CloudUserNs");
                }
            }
        }
        public ICommand LoadCloudBTHistoryCommand
        {
            get
            {
                if (_LoadCloudBTHistoryCommand == null)
                {
                    _LoadCloudBTHistoryCommand = new RelayCommand((param) =>
                    {
                        // The check compares with string.Empty, so only empty strings stop the
                        // load; the sync itself then runs on the calling thread.
                        if (CloudUserId == string.Empty || CloudUserPwd == string.Empty)
                        {
                            MessageBoxUtils.WPFMessageBox.Show("云端用户名和密码不能为空,用户名："+ CloudUserId + "，密码：" + CloudUserPwd, true);
                            return;
                        }
                        loadCloudTestHistory(CloudUserId, CloudUserPwd);
                    });
                }
                return _LoadCloudBTHistoryCommand;
            }
        }

        /// <summary>
        /// Bound log lines; they are changed only inside dispatcher callbacks, because cloud log
        /// lines arrive on WebSocket and worker threads.
        /// </summary>
        public ObservableCollection<string> Logs { get; private set; } = new ObservableCollection<string>();
        /// <summary>
        /// The newest non-empty line, also used as the item the DataGrid scrolls to.
        /// </summary>
        private string _LastestLog = string.Empty;

        public string LastestLog
        {
            get { return _LastestLog; }
            set
            {
                if (_LastestLog != value)
                {
                    _LastestLog = value;
                    OnPropertyChanged("LastestLog");
                }
            }
        }

        public int LogAndResultSelectedIndex
        {
            get { return _LogAndResultSelectedIndex; }
            set
            {
                if (_LogAndResultSelectedIndex != value)
                {
                    _LogAndResultSelectedIndex = value;
                    OnPropertyChanged("LogAndResultSelectedIndex");
                }
            }

        }
        /// <summary>
        /// Queues the lines onto the UI thread and skips null or empty ones. LastestLog becomes the
        /// last kept line and is left unchanged when none is kept. For example ["a", "", "b"] adds
        /// a and b and sets LastestLog to b.
        /// </summary>
        private void AppendLog(string[] strs)
        {
            System.Windows.Application.Current.Dispatcher.BeginInvoke(() =>
            {
                string latest = "";
                foreach (string item in strs)
                {
                    if (!string.IsNullOrEmpty(item))
                    {
                        Logs.Add(item);
                        latest = item;
                    }
                }
                if (latest != "")
                {
                    LastestLog = latest;
                }
            });
        }
        /// <summary>
        /// Single-line form: a null or empty line is dropped, and neither Logs nor LastestLog
        /// changes.
        /// </summary>
        private void AppendLog(string log)
        {
            System.Windows.Application.Current.Dispatcher.BeginInvoke(() =>
            {
                if (!string.IsNullOrEmpty(log))
                {
                    Logs.Add(log);
                    LastestLog = log;
                }
            });
        }
        /// <summary>
        /// Also queued, so a ClearLog followed by AppendLog calls from the same thread runs in that
        /// order on the dispatcher.
        /// </summary>
        private void ClearLog()
        {
            System.Windows.Application.Current.Dispatcher.BeginInvoke(() =>
            {
                Logs.Clear();
                LastestLog = string.Empty;
            });
        }

        public ResultViewModel Result
        {
            get { return _Result; }
            set
            {
                if (_Result != value)
                {
                    _Result = value;
                    OnPropertyChanged("Result");
                }
            }
        }
        /// <summary>
        /// Joins the lines with a line break between each pair and none at the end; an empty Logs
        /// gives an empty string.
        /// </summary>
        private string GetLogString()
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            foreach (object item in this.Logs)
            {
                if (sb.Length > 0)
                {
                    sb.AppendLine();
                }
                sb.Append(item);
            }
            return sb.ToString();
        }
        public ICommand CopyLogToClipCommand
        {
            get
            {
                if (_CopyLogToClipCommand == null)
                {
                    _CopyLogToClipCommand = new RelayCommand(param =>
                    {
                        try
                        {
                            System.Windows.Clipboard.SetText(GetLogString(), System.Windows.TextDataFormat.Text);
                        }
                        catch (Exception _Exception)
                        {
                            MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_FailedToCopyLog") + _Exception.Message, ResourcesHelper.GetResource("Res_Remind"), true);
                        }
                    });
                }
                return _CopyLogToClipCommand;
            }
        }
        public ICommand LoadResultAndShowCommand
        {
            get
            {
                if (_LoadResultAndShowCommand == null)
                {
                    _LoadResultAndShowCommand = new RelayCommand((param) =>
                    {
                        // Same credential check as LoadCloudBTHistoryCommand; the download itself
                        // runs on a worker task started by loadCloudTestHistoryResultAndShow.
                        if (CloudUserId == string.Empty || CloudUserPwd == string.Empty)
                        {
                            MessageBoxUtils.WPFMessageBox.Show("云端用户名和密码不能为空,用户名：" + CloudUserId + "，密码：" + CloudUserPwd, true);
                            return;
                        }
                        // With no row selected SelectedItem is null and the command does nothing.
                        if (SelectedItem == null)
                        {
                            return;
                        }
                        loadCloudTestHistoryResultAndShow(CloudUserId, CloudUserPwd, SelectedItem.TaskId);
                    });
                }
                return _LoadResultAndShowCommand;
            }
        }
        public ICommand ShowResultCommand
        {
            get
            {
                if (_ShowResultCommand == null)
                {
                    _ShowResultCommand = new RelayCommand((param) =>
                    {
                        // Shows only what is already on disk for the selected item; an item
                        // without a known folder does nothing.
                        if (SelectedItem != null && taskToDirDict.ContainsKey(SelectedItem))
                        {
                            string instancePath = taskToDirDict[SelectedItem];
                            this.showResult(instancePath);
                        }
                    });
                }
                return _ShowResultCommand;
            }
        }
        public ICommand ShowResultFilePathCommand
        {
            get
            {
                if (_ShowResultFilePathCommand == null)
                {
                    _ShowResultFilePathCommand = new RelayCommand((param) =>
                    {
                        if (SelectedItem == null)
                        {
                            return;
                        }
                        // Nothing is started when FilePath names no existing directory; the path
                        // is passed as the argument of the started ExpLore process.
                        System.IO.DirectoryInfo directInfo = new System.IO.DirectoryInfo(SelectedItem.FilePath);
                        if (directInfo.Exists)
                        {
                            System.Diagnostics.Process.Start("ExpLore", SelectedItem.FilePath);
                        }
                    });
                }
                return _ShowResultFilePathCommand;
            }
        }
        /// <summary>
        /// Set true when AddingNewLogCommand runs and set false after a successful scroll.
        /// </summary>
        bool LogNeedScroll { get; set; } = false;
        public ICommand AddingNewLogCommand
        {
            get
            {
                if (_AddingNewLogCommand == null)
                {
                    // The parameter is expected to be the log DataGrid. Anything else sets
                    // _LogDataGrid to null through the as cast, and then neither the timer nor
                    // showResult scrolls.
                    _AddingNewLogCommand = new RelayCommand(param =>
                    {
                        _LogDataGrid = param as DataGrid;
                        LogNeedScroll = true;
                    });
                }
                return _AddingNewLogCommand;
            }
        }

        public ItemsSelectionManager SelectionManager { get; set; }
        public SyncNeedListCollecitonView BTHistoryCollectionView
        {
            get { return _BTHistoryCollectionView; }
            set
            {
                if (_BTHistoryCollectionView != value)
                {
                    _BTHistoryCollectionView = value;
                    OnPropertyChanged("BTHistoryCollectionView");
                }
            }
        }
        public LocalTickTestHistoryItemViewModel SelectedItem
        {
            get => selectedItem; set
            {
                if (selectedItem != value)
                {
                    selectedItem = value;
                    OnPropertyChanged("SelectedItem");
                }
            }
        }

        /// <summary>
        /// Must run on the UI thread, since a DispatcherTimer ticks on the dispatcher of the thread
        /// that created it; callers on worker threads go through BeginInvoke.
        /// </summary>
        private void StartLogScrollTimer()
        {
            if (_LogScrollTimer == null)
            {
                _LogScrollTimer = new DispatcherTimer();
                _LogScrollTimer.Tick += _LogScrollTimer_Tick;
                _LogScrollTimer.Interval = TimeSpan.FromSeconds(0.5);
                _LogScrollTimer.IsEnabled = true;
                _LogScrollTimer.Start();
            }
            else
            {
                _LogScrollTimer.IsEnabled = true;
            }
        }
        /// <summary>
        /// Scrolls to the item equal to LastestLog on every tick while the timer is enabled;
        /// exceptions from ScrollIntoView are ignored so the timer keeps running.
        /// </summary>
        private void _LogScrollTimer_Tick(object sender, EventArgs e)
        {
            if (_LogDataGrid != null && !string.IsNullOrEmpty(LastestLog))
            {
                try
                {
                    _LogDataGrid.ScrollIntoView(LastestLog);
                    LogNeedScroll = false;
                }
                catch (System.Exception)
                {
                }
            }
        }
        /// <summary>
        /// Only disables the timer, which keeps it for the next StartLogScrollTimer call.
        /// </summary>
        private void StopLogScrollTimer()
        {
            if (_LogScrollTimer != null)
            {
                _LogScrollTimer.IsEnabled = false;
            }
        }
        /// <summary>
        /// Static, so every instance of this view model hands the same lock object to its
        /// collection view.
        /// </summary>
        private static object objLock = new object();
        ObservableCollection<LocalTickTestHistoryItemViewModel> _BTHistoryCollection = new ObservableCollection<LocalTickTestHistoryItemViewModel>();
        public ObservableCollection<LocalTickTestHistoryItemViewModel> BTHistoryCollection
        {
            get
            {
                return this._BTHistoryCollection;
            }
            set
            {
                if (_BTHistoryCollection != value)
                {
                    _BTHistoryCollection = value;
                    OnPropertyChanged("BTHistoryCollection");
                }
            }
        }
        public LocalTickTestFrameViewModel ParentFrame { get; set; }
        /// <summary>
        /// Maps each history item to the full path of its run folder; loadLocalTestHistory uses its
        /// values to skip folders that are already listed.
        /// </summary>
        public Dictionary<LocalTickTestHistoryItemViewModel, string> taskToDirDict = new Dictionary<LocalTickTestHistoryItemViewModel, string>();
        /// <summary>
        /// Maps task id to item. Only items with a non-empty TaskId are entered, so purely local
        /// runs are reachable only through taskToDirDict.
        /// </summary>
        public Dictionary<string, LocalTickTestHistoryItemViewModel> taskIdToTaskDict = new Dictionary<string, LocalTickTestHistoryItemViewModel>();
        public LocalTickTestHistoryViewModel() : base()
        {
            // 使用SafeCreateView创建线程安全的包装集合视图
            BTHistoryCollectionView = SyncNeedListCollecitonView.SafeCreateView(BTHistoryCollection, objLock);
            // 设置默认排序
            BTHistoryCollectionView.SortDescriptions.Add(new System.ComponentModel.SortDescription("StartTime", System.ComponentModel.ListSortDirection.Descending));            // 设置实时排序，这样当添加新项时会自动重新排序
            BTHistoryCollectionView.IsLiveSorting = true;
            // 创建ItemsSelectionManager，传入包装后的集合视图和同步对象
            SelectionManager = new ItemsSelectionManager(BTHistoryCollectionView, BTHistoryCollectionView.SyncObject);
            // Deferred with BeginInvoke, so the EditCommand runs on the UI thread after the
            // constructor has returned.
            System.Windows.Application.Current.Dispatcher.BeginInvoke(() =>
            {
                SelectionManager.EditCommand.Execute("0");
            });
            loadLocalTestHistory();
            Result = new ResultViewModel();
            // Stored in a static field of AICloudManager, so the most recently built instance is
            // the one held there.
            AICloudManager.historyView = this;
        }

        /// <summary>
        /// Pads a digits-only time on the left to six characters and splits it into pairs: "93015"
        /// becomes "093015" and then "09:30:15". Null, empty and values already containing ':' are
        /// returned unchanged, and only the first six characters of a longer value are used.
        /// </summary>
        public static string formatTime(string time)
        {
            // transform "15391" to "15:39:01"  
            if (time == null || time == "" || time.IndexOf(':') >= 0) return time;
            while (time.Length < 6) time = "0" + time;
            return $"{time.Substring(0, 2)}:{time.Substring(2, 2)}:{time.Substring(4, 2)}";
        }
        /// <summary>
        /// Public entry point for rescanning; folders that are already listed are skipped, so only
        /// new run folders are added.
        /// </summary>
        public void updateHistoryList()
        {
            loadLocalTestHistory();
        }
        public void loadLocalTestHistory()
        {
            // Run folders live under the application base directory; the folder is created when
            // missing so that GetDirectories has a folder to scan.
            string localLogDir = System.AppDomain.CurrentDomain.BaseDirectory + "cbtlog\\cbttick";
            System.IO.DirectoryInfo localLogDirInfo = new System.IO.DirectoryInfo(localLogDir);
            if (!System.IO.Directory.Exists(localLogDir))
            {
                localLogDirInfo.Create();
            }
            System.IO.DirectoryInfo[] instanceInfoList = localLogDirInfo.GetDirectories("*");
            for(int i=0;i< instanceInfoList.Length; i++)
            {
                if(taskToDirDict.ContainsValue(instanceInfoList[i].FullName))
                {
                    //skip existed item
                    continue;
                }
                // A folder counts as a run only with exactly one meta file; the pattern is an
                // exact name, so the count is 0 or 1.
                System.IO.FileInfo[] metaInfoFiles = instanceInfoList[i].GetFiles("BTInstanceMetaInfo.txt");
                if (metaInfoFiles.Length != 1)
                {
                    //skip not validated item
                    continue;
                }
                // Fields are StartTime, ExecuteType, FileName, Status, TaskId and PodName, in the
                // order writeBTMetaInfo writes them. A value holding a comma yields more than six
                // parts, and the folder is skipped.
                string[] metaInstanceInfo = System.IO.File.ReadAllText(metaInfoFiles[0].FullName).Split(',');
                if (metaInstanceInfo.Length != 6)
                {
                    //skip not validated item
                    continue;
                }
                var newItem = new LocalTickTestHistoryItemViewModel();
                newItem.StartTime = metaInstanceInfo[0];
                newItem.ExecuteType = metaInstanceInfo[1];
                newItem.FileName = metaInstanceInfo[2];
                newItem.Status = metaInstanceInfo[3];
                newItem.TaskId = metaInstanceInfo[4];
                newItem.PodName = metaInstanceInfo[5];
                newItem.FilePath = instanceInfoList[i].FullName;
                BTHistoryCollection.Add(newItem);
                taskToDirDict[newItem] = instanceInfoList[i].FullName;
                // Items with an empty TaskId stay out of taskIdToTaskDict, so the methods that
                // take a task id cannot reach them.
                if (newItem.TaskId != string.Empty)
                {
                    taskIdToTaskDict[newItem.TaskId] = newItem;
                }
                //检查前端日志及评价是否存在
                checkTaskResult(newItem);
            }
        }
        /// <summary>
        /// Overwrites BTInstanceMetaInfo.txt in the run folder with one comma-separated line, in
        /// the order loadLocalTestHistory reads back. taskId and podName default to empty fields,
        /// e.g. "09:30:15,cloud,,running,t42,".
        /// </summary>
        public void writeBTMetaInfo(string submitTime, string executeType, string file, string status, string instancePath, string taskId = "", string podName = "")
        {
            string content = $"{submitTime},{executeType},{file},{status},{taskId},{podName}";
            System.IO.File.WriteAllText(instancePath + "/BTInstanceMetaInfo.txt", content);
        }
        /// <summary>
        /// Fills an empty FileName from the library name in the run's catsbtconfig.json and
        /// rewrites the meta file. Items that already have a name, lack a known folder or lack the
        /// JSON file are left alone.
        /// </summary>
        public void setTaskFileName(string taskId)
        {
            if (taskIdToTaskDict.ContainsKey(taskId))
            {
                var item = taskIdToTaskDict[taskId];
                if (item.FileName == "" && taskToDirDict.ContainsKey(item))
                {
                    string instancePath = taskToDirDict[item];
                    string btConfigFilePath = System.IO.Path.Combine(instancePath, "catsbtconfig.json");
                    if (System.IO.File.Exists(btConfigFilePath))
                    {
                        using (System.IO.StreamReader sr = System.IO.File.OpenText(btConfigFilePath))
                        {
                            using (JsonTextReader reader = new JsonTextReader(sr))
                            {
                                // The cast fails unless the file's top level is a JSON object; the
                                // object is then serialized again and bound to Rootobject.
                                var jsonObj = (JObject)JToken.ReadFrom(reader);
                                Rootobject rootObj = Newtonsoft.Json.JsonConvert.DeserializeObject<Rootobject>(jsonObj.ToString());
                                if (rootObj != null)
                                {
                                    // The first non-null section wins, checked in the order tick,
                                    // trans, minbar; when all three are null, FileName stays empty
                                    // but the meta file is still rewritten.
                                    if (rootObj.LocalSimpleMockerMatchedByTick != null)
                                    {
                                        item.FileName = rootObj.LocalSimpleMockerMatchedByTick.libName;
                                    }
                                    else if (rootObj.LocalSimpleMockerMatchedByTrans != null)
                                    {
                                        item.FileName = rootObj.LocalSimpleMockerMatchedByTrans.libName;
                                    }
                                    else if (rootObj.LocalSimpleMockerMatchedByMinbar != null)
                                    {
                                        item.FileName = rootObj.LocalSimpleMockerMatchedByMinbar.libName;
                                    }
                                    writeBTMetaInfo(item.StartTime, item.ExecuteType, item.FileName, item.Status, this.taskToDirDict[item], item.TaskId, item.PodName);
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Looks the item up by task id and does nothing for an unknown id.
        /// </summary>
        public void checkTaskResult(string taskId)
        {
            if (taskIdToTaskDict.ContainsKey(taskId))
            {
                this.checkTaskResult(taskIdToTaskDict[taskId]);
            }
        }
        /// <summary>
        /// Sets ResutMsg to 有 (present) or 无 (absent) for frontOutput.log and for evaluation.csv in
        /// the run folder; an item with no known folder reports both as absent.
        /// </summary>
        public void checkTaskResult(LocalTickTestHistoryItemViewModel item)
        {
            string frontLogInfo = "无";
            string evaluateInfo = "无";
            if (taskToDirDict.ContainsKey(item))
            {
                if (System.IO.File.Exists(System.IO.Path.Combine(taskToDirDict[item], "frontOutput.log")))
                {
                    frontLogInfo = "有";
                }
                if (System.IO.File.Exists(System.IO.Path.Combine(taskToDirDict[item], "evaluation.csv")))
                {
                    evaluateInfo = "有";
                }
            }
            item.ResutMsg = "前端日志：" + frontLogInfo + " 策略评价：" + evaluateInfo;
        }
        /// <summary>
        /// Lists the user's cloud runs and adds each one not yet known, creating its folder and
        /// meta file. Server errors and exceptions end in a message box instead of propagating.
        /// </summary>
        public void loadCloudTestHistory(string userId, string pwd)
        {
            try
            {
                List<HttpResponseDataTask> tasks;
                SimpleResponse res = AICloudManager.getAIRunTasks(out tasks, userId, pwd);
                if (res.errorCode == "0")
                {
                    // 保存登录信息
                    AICloudManager.CloudUserId = CloudUserId;
                    AICloudManager.CloudUserPwd = cloudUserPwd;
                    foreach (var item in tasks)
                    {
                        //check existed item
                        if (taskIdToTaskDict.ContainsKey(item.taskId)) 
                        {
                            continue;
                        }
                        // Ids that would resolve outside the log folder are dropped before any
                        // item or folder is made, so getOrCreateCloudTaskIdDir below does not
                        // throw for them.
                        if (!IsTaskDirInsideLogDir(item.taskId))
                        {
                            continue;
                        }
                        var newItem = new LocalTickTestHistoryItemViewModel();
                        newItem.StartTime = formatTime(item.submitTime);
                        newItem.ExecuteType = "cloud";
                        newItem.Status = item.status;
                        newItem.PodName = item.podName;
                        newItem.TaskId = item.taskId;
                        // Left empty until setTaskFileName reads it from catsbtconfig.json after
                        // the result is downloaded.
                        newItem.FileName = "";
                        BTHistoryCollection.Add(newItem);
                        // Must be registered before getOrCreateCloudTaskIdDir runs, because that
                        // method returns an empty string for an unknown task id.
                        taskIdToTaskDict[item.taskId] = newItem;
                        string instancePath = getOrCreateCloudTaskIdDir(item.taskId);
                        writeBTMetaInfo(newItem.StartTime, newItem.ExecuteType, newItem.FileName, newItem.Status, instancePath, newItem.TaskId, newItem.PodName);
                    }
                    MessageBoxUtils.WPFMessageBox.Show("同步云端回测完成!", true);

                }
                else
                {
                    MessageBoxUtils.WPFMessageBox.Show("同步云端回测历史失败！" + res.errorMsg, true);
                }
            }
            catch (System.Exception ex)
            {
                MessageBoxUtils.WPFMessageBox.Show("同步云端回测历史失败！" + ex.Message, true);
            }

        }
        /// <summary>
        /// Returns the known folder for the task id, or creates cbtlog\cbttick\&lt;taskId&gt;,
        /// records it as the item's FilePath and in taskToDirDict, and returns its full path. An
        /// unknown task id gives an empty string, and an id that resolves outside the log folder
        /// throws ArgumentException.
        /// </summary>
        public string getOrCreateCloudTaskIdDir(string taskId)
        {
            if (taskIdToTaskDict.ContainsKey(taskId))
            {
                if (taskToDirDict.ContainsKey(taskIdToTaskDict[taskId]))
                {

                    return taskToDirDict[taskIdToTaskDict[taskId]];
                }
                else
                {
                    string localLogDir = System.AppDomain.CurrentDomain.BaseDirectory + "cbtlog\\cbttick";
                    if (!IsTaskDirInsideLogDir(taskId))
                    {
                        throw new System.ArgumentException("invalid taskId: " + taskId);
                    }
                    string instancePath = System.IO.Path.Combine(localLogDir, taskId);
                    System.IO.DirectoryInfo localLogDirInfo = new System.IO.DirectoryInfo(instancePath);
                    if (!localLogDirInfo.Exists)
                    {
                        localLogDirInfo.Create();
                    }
                    taskIdToTaskDict[taskId].FilePath = localLogDirInfo.FullName;
                    taskToDirDict[taskIdToTaskDict[taskId]] = localLogDirInfo.FullName;
                    return localLogDirInfo.FullName;
                }
            }
            return "";
        }
        /// <summary>
        /// Resolves the combined path and accepts it only when it starts with the log folder plus a
        /// trailing separator, ignoring case. With taskId "abc" the path is ...\cbttick\abc and
        /// passes. "..\x" resolves next to cbttick and fails, and "." resolves to cbttick itself,
        /// which lacks the trailing separator, so it fails too. Null or empty ids are rejected
        /// first.
        /// </summary>
        private static bool IsTaskDirInsideLogDir(string taskId)
        {
            if (string.IsNullOrEmpty(taskId))
            {
                return false;
            }
            string localLogDir = System.AppDomain.CurrentDomain.BaseDirectory + "cbtlog\\cbttick";
            string baseDir = System.IO.Path.GetFullPath(localLogDir).TrimEnd(System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar) + System.IO.Path.DirectorySeparatorChar;
            string instancePath = System.IO.Path.GetFullPath(System.IO.Path.Combine(localLogDir, taskId));
            return instancePath.StartsWith(baseDir, System.StringComparison.OrdinalIgnoreCase);
        }
        /// <summary>
        /// Extracts three entries from the result zip into the run folder, overwriting files
        /// already there, and ignores all other entries; a missing zip does nothing.
        /// </summary>
        public void decompressFiles(string instancePath, string zipFile, string taskId)
        {
            if (System.IO.File.Exists(zipFile))
            {
                // The front log sits at the archive root and is named after the task, e.g.
                // taskid-t42.log for task t42. It is extracted and then renamed to
                // frontOutput.log, replacing the previous file, because checkTaskResult and
                // showResult look for that name.
                string frontLogName = "taskid-" + taskId + ".log";
                string newFrontLogName = "frontOutput.log";
                using (ZipArchive archive = ZipFile.OpenRead(zipFile))
                {
                    foreach (var entry in archive.Entries)
                    {
                        if (entry.FullName.Equals(frontLogName,System.StringComparison.OrdinalIgnoreCase))
                        {
                            entry.ExtractToFile(System.IO.Path.Combine(instancePath, entry.FullName), true);
                            if (System.IO.File.Exists(System.IO.Path.Combine(instancePath, newFrontLogName)))
                            {
                                System.IO.File.Delete(System.IO.Path.Combine(instancePath, newFrontLogName));
                            }
                            if (System.IO.File.Exists(System.IO.Path.Combine(instancePath, frontLogName)))
                            {
                                System.IO.File.Move(System.IO.Path.Combine(instancePath, frontLogName), System.IO.Path.Combine(instancePath, newFrontLogName));
                            }
                        }
                        // These two entries live under instance001 in the archive; entry.Name
                        // drops that folder, so they land directly in the run folder.
                        if (entry.FullName.Equals("instance001/evaluation.csv", System.StringComparison.OrdinalIgnoreCase))
                        {
                            entry.ExtractToFile(System.IO.Path.Combine(instancePath, entry.Name), true);
                        }
                        if (entry.FullName.Equals("instance001/catsbtconfig.json", System.StringComparison.OrdinalIgnoreCase))
                        {
                            entry.ExtractToFile(System.IO.Path.Combine(instancePath, entry.Name), true);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Brings a cloud run's results into its folder according to its status and returns
        /// errorCode "0" on success. The starting "-1" is returned for states that cannot be synced
        /// and for failed downloads, and "-99" for exceptions. It blocks while a running task's log
        /// streams, so it is called from a worker task.
        /// </summary>
        public SimpleResponse loadCloudTestHistoryResult(string userId, string pwd, string taskId)
        {
            SimpleResponse res = new SimpleResponse("-1","");
            if (taskIdToTaskDict.ContainsKey(taskId) == false)
            {
                res.errorMsg = "taskId not existed.taskId=" + taskId;
                return res;
            }
            string instancePath = getOrCreateCloudTaskIdDir(taskId);
            try
            {
                // Status is compared lower-cased, so Completed and completed both take the
                // download path.
                if (taskIdToTaskDict[taskId].Status.ToLower().Equals("completed") || taskIdToTaskDict[taskId].Status.ToLower().Equals("poddeleted"))
                {
                    //download result
                    res = AICloudManager.fetchResultFile(System.IO.Path.Combine(instancePath, "result.zip"), userId, pwd, taskId, false);
                    if (res.errorCode == "0")
                    {
                        // 保存登录信息
                        AICloudManager.CloudUserId = CloudUserId;
                        AICloudManager.CloudUserPwd = CloudUserPwd;
                        // Decompression comes before checkTaskResult and setTaskFileName, which
                        // read frontOutput.log, evaluation.csv and catsbtconfig.json from the
                        // extracted files.
                        decompressFiles(instancePath, System.IO.Path.Combine(instancePath, "result.zip"), taskId);
                        checkTaskResult(taskId);
                        setTaskFileName(taskId);
                    }
                }
                else if (taskIdToTaskDict[taskId].Status.ToLower().Equals("running"))
                {
                    // Set only by the OnClose handler; the wait loop below ends only then.
                    bool synchronizingLogEnd = false;
                    string ts = AICloudManager.getTimeStamp();
                    // The signature is derived from the timestamp and the task id, and both travel
                    // in the query string along with appId and nonce.
                    string signature = AICloudManager.signatureEncode(ts, taskId);
                    string apiUrl = AICloudManager.loadHttpAPIUrl("TaskLog");
                    string wsURl = "ws://"+apiUrl+"/cloud-aipaas-airun/aiRun/websocket/?";
                    string sign = $"taskId={taskId}&signature={signature}&appId={AICloudManager.httpAPIAppId}&timestamp={ts}&nonce={AICloudManager.httpAPINonce}";
                    using (WebSocket ws = new WebSocket(wsURl + sign))
                    {
                        // Clears the log pane and starts the scroll timer through the dispatcher,
                        // because this method runs on a worker thread.
                        ClearLog();
                        System.Windows.Application.Current.Dispatcher.BeginInvoke(() =>
                        {
                            StartLogScrollTimer();
                        });
                        ws.EmitOnPing = true;
                        ws.OnOpen += (sender, e) =>
                        {
                            AppendLog("start to synchronize log");
                        };
                        // 连接关闭
                        ws.OnClose += (sender, e) =>
                        {
                            synchronizingLogEnd = true;
                            AppendLog("synchronizing log closed");
                        };
                        // 发生错误
                        ws.OnError += (sender, e) =>
                        {
                            AppendLog(e.Message);
                        };
                        // 收到消息
                        ws.OnMessage += (sender, e) =>
                        {
                            // Only text frames are logged, leaving out lines that start with
                            // either of the two fixed prefixes.
                            if (e.IsText && !e.Data.StartsWith("执行命令:export PATH=") && !e.Data.StartsWith("执行完成!"))
                            {
                                AppendLog(e.Data);
                            }
                        };

                        // Connect is called once; the loop then polls the flag every 10 ms,
                        // holding the worker thread until OnClose fires.
                        ws.Connect();
                        while (!synchronizingLogEnd)
                        {
                            System.Threading.Thread.Sleep(10);
                        }
                    }
                    // Once the stream has closed, the task is treated as finished: errorCode
                    // becomes "0", the status becomes completed, and the meta file is rewritten.
                    res.errorCode = "0";
                    taskIdToTaskDict[taskId].Status = "completed";
                    writeBTMetaInfo(taskIdToTaskDict[taskId].StartTime, taskIdToTaskDict[taskId].ExecuteType, taskIdToTaskDict[taskId].FileName, taskIdToTaskDict[taskId].Status, instancePath, taskId);
                    
                    AppendLog("start to synchronize result");
                    //download result
                    SimpleResponse fetchRes = AICloudManager.fetchResultFile(instancePath + "\\evaluation.csv", CloudUserId, CloudUserPwd, taskId, true);
                    if (fetchRes.errorCode == "0")
                    {
                        // 保存登录信息
                        AICloudManager.CloudUserId = CloudUserId;
                        AICloudManager.CloudUserPwd = CloudUserPwd;
                        AppendLog("synchronize evaluation completed");
                    }
                    else
                    {
                        AppendLog(fetchRes.errorMsg);
                    }
                    fetchRes = AICloudManager.fetchResultFile(instancePath + "\\result.zip", CloudUserId, CloudUserPwd, taskId, false);
                    if (fetchRes.errorCode == "0")
                    {
                        AppendLog("synchronize result files completed");
                        checkTaskResult(taskId);
                        setTaskFileName(taskId);
                    }
                    else
                    {
                        AppendLog(fetchRes.errorMsg);
                    }
                    // Stops the timer on the UI thread; showResult also stops it at its end.
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(() =>
                    {
                        StopLogScrollTimer();
                    });
                }
                else
                {
                    // Any other status leaves errorCode at "-1", so the caller then shows its own
                    // failure message as well.
                    showMessageBox("任务状态不能同步结果！"+taskIdToTaskDict[taskId].Status);
                }
            }
            catch (System.Exception ex)
            {
                res.errorCode = "-99";
                res.errorMsg = ex.Message;
            }
            return res;
        }
        /// <summary>
        /// Resets the log and Result on the calling thread, then loads on a worker task. It shows
        /// the folder's files when errorCode is "0" and a message box otherwise.
        /// </summary>
        public void loadCloudTestHistoryResultAndShow(string userId, string pwd, string taskId)
        {
            ClearLog();
            Result = new ResultViewModel();
            System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                var res = this.loadCloudTestHistoryResult(userId, pwd, taskId);
                if (res.errorCode == "0")
                {
                    string instancePath = getOrCreateCloudTaskIdDir(taskId);
                    // resetLog stays true unless the item's status reads exactly running, compared
                    // with case, after the load. False keeps the lines already in Logs instead of
                    // reloading frontOutput.log.
                    bool resetLog = true;
                    if (taskIdToTaskDict.ContainsKey(taskId))
                    {
                        if (taskIdToTaskDict[taskId].Status.Equals("running"))
                        {
                            resetLog = false;
                        }
                    }
                    showResult(instancePath, resetLog);
                }
                else
                {
                    showMessageBox("同步云端回测历史失败！"+res.errorMsg);
                }
            });
        }
        /// <summary>
        /// Marshals the message box onto the UI thread, so worker-thread code can call it.
        /// </summary>
        public void showMessageBox(string info)
        {
            System.Windows.Application.Current.Dispatcher.BeginInvoke(() =>
            {
                MessageBoxUtils.WPFMessageBox.Show(info,true);
            });
        }
        /// <summary>
        /// Reads files on the calling thread and hands all UI changes to the dispatcher in order:
        /// clear, append lines, scroll, then load the evaluation and stop the scroll timer.
        /// </summary>
        public void showResult(string instancePath,bool resetLog=true)
        {
            if (resetLog)
            {
                //load front log file
                if (System.IO.File.Exists(System.IO.Path.Combine(instancePath, "frontOutput.log")))
                {
                    this.ClearLog();
                    // The file is read on this thread; empty lines are dropped later by AppendLog.
                    string[] frontLogContent = System.IO.File.ReadAllLines(System.IO.Path.Combine(instancePath, "frontOutput.log"));
                    this.AppendLog(frontLogContent);
                    // Queued after the append, so LastestLog already holds the file's last
                    // non-empty line when the scroll runs; when no grid is known, the current
                    // LastestLog is logged instead.
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(() =>
                    {
                        if (_LogDataGrid != null && !string.IsNullOrEmpty(LastestLog))
                        {
                            try
                            {
                                _LogDataGrid.ScrollIntoView(LastestLog);
                                LogNeedScroll = false;
                            }
                            catch (System.Exception ex)
                            {
                                AppendLog("_LogScrollTimer_Tick:Exception:" + ex.Message);
                            }
                        }
                        else
                        {
                            AppendLog("_LogScrollTimer_Tick:NULL:" + LastestLog);
                        }
                    });
                }
                else
                {
                    // Without the file, the earlier lines stay in Logs and this message is
                    // appended.
                    AppendLog("没有找到前端日志文件：frontOutput.log");
                }
            }
            System.Windows.Application.Current.Dispatcher.BeginInvoke(() =>
            {
                if (System.IO.File.Exists(System.IO.Path.Combine(instancePath, "evaluation.csv")))
                {
                    //load result msg
                    try
                    {
                        // Parses evaluation.csv into the existing Result with the "tick" argument;
                        // parse failures are shown in a message box.
                        this.Result.SetResult(System.IO.Path.Combine(instancePath, "evaluation.csv"), "tick");
                    }
                    catch (System.Exception ex)
                    {
                        MessageBoxUtils.WPFMessageBox.Show("回测结果解释失败，未能生成策略评价！" + ex.Message, true);
                    }
                }
                else
                {
                    // A missing file replaces Result with an empty one, so no earlier evaluation
                    // stays visible.
                    this.Result = new ResultViewModel();
                    MessageBoxUtils.WPFMessageBox.Show("回测结果文件不存在，未能生成策略评价！", true);
                }
                StopLogScrollTimer();
            });
        }
    }
}
