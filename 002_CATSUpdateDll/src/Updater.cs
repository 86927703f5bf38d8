/*
 * Runs a file update on a background thread. It downloads an XML list from the remote uri and
 * compares each entry's MD5 with a local cache list beside the assembly. Only changed files are
 * downloaded into a temporary folder; they are then backed up and replaced in the assembly folder,
 * and the cache is rewritten. If a copy fails, files already replaced in the run are restored from
 * that run's timestamped backup folder and the exception is passed on. Invalid uris and failures
 * other than cancellation raise a per-day failure counter kept in a Base64 text file.
 */
using CATSUpdateDll.Localization;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;

namespace CATSUpdateDll
{

    public class Updater
    {
        /// <summary>
        /// Created in the constructor and started by Start; a Thread cannot be started twice, so
        /// each update run needs a new Updater.
        /// </summary>
        Thread? _Thread = null;                                                   //线程
        /// <summary>
        /// A relative path, so it resolves against the process's current directory, not the
        /// assembly directory used for the other files.
        /// </summary>
        readonly static string _FailRecordFileName = "updatelog.txt";
        /// <summary>
        /// A folder under the assembly directory; it is deleted recursively when a run ends without
        /// an exception.
        /// </summary>
        readonly string _TemporaryDirectory = "___#5230temp___";    //临时目录

        /// <summary>
        /// Static, so all Updater instances share it while reading and writing the local cache XML.
        /// </summary>
        static object _Mutext = new object();  // 文件锁

        /// <summary>
        /// Raised on the updater thread for each downloaded file: once at the start, then once on
        /// completion or failure.
        /// </summary>
        public event UpdaterProgressEventHandler DownloadProgressEvent = null; //进度回调，id为下载文件列表的标识
        /// <summary>
        /// Raised once after all changed files are downloaded and before any is installed; a
        /// handler can call PostCancel to skip the install.
        /// </summary>
        public event EventHandler? PreviewInstall = null;                         //结束前回调
        /// <summary>
        /// Raised when the remote uri is empty or its content did not parse; the constructor
        /// subscribes a handler that counts it as a failure.
        /// </summary>
        public event EventHandler? InvalideUri = null;                            //无效uri回调
        /// <summary>
        /// Raised when the list parses but has no file elements; the run then ends without calling
        /// FinishCallback.
        /// </summary>
        public event EventHandler? UpdateListEmpty = null;                        //空升级列表回调
        /// <summary>
        /// Receives the message of any exception that ends the run, including a failed download, a
        /// cancellation or a rolled-back install.
        /// </summary>
        public event Action<string>? UpdateException = null;                     //因异常导致更新失败事件

        public Updater(string remoteUri, Action<bool, IList<UpdateFileInfo>> callback, bool keepCache = true)
        {
            KeepCache = keepCache;
            CancelUpdate = false;
            RemoteUir = remoteUri;
            FinishCallback = callback;
            // A background thread, so it does not keep the process alive if the host exits
            // mid-update.
            _Thread = new Thread(ThreadStartFunc) { Name = "Updater" };
            _Thread.IsBackground = true;
            InvalideUri += Updater_InvalideUri;
            UpdateException += Updater_UpdateException;
        }

        /// <summary>
        /// Cancellation also surfaces as an exception, so this flag keeps a user cancel from
        /// counting toward today's failures.
        /// </summary>
        private void Updater_UpdateException(string obj)
        {
            if (!CancelUpdate)
            {
                RecordUpdateFailToFile();
            }
        }

        private void Updater_InvalideUri(object? sender, EventArgs e)
        {
            RecordUpdateFailToFile();
        }

        /// <summary>
        /// Also names the local cache file: its file name and extension are reused with _local
        /// inserted between them.
        /// </summary>
        private string? RemoteUir { get; set; }                                                     //远程文件地址
        /// <summary>
        /// When false, any existing cache file is ignored and the cache is rebuilt from hashes of
        /// the files on disk.
        /// </summary>
        private bool KeepCache { get; set; } //保留本地缓存
        private Action<bool, IList<UpdateFileInfo>> FinishCallback { get; set; } //结束后回调(第一个参数为是否成功更新，第二个为所有已更新文件)
        /// <summary>
        /// Checked before each file download and once after PreviewInstall; a download already in
        /// progress is not interrupted.
        /// </summary>
        private bool CancelUpdate { get; set; }                                                    //取消更新动作的标识，当结束一个文件下载时检查一下

        /// <summary>
        /// 开始，非阻塞
        /// </summary>
        public void Start()
        {
            // Returns at once; results arrive through the events and FinishCallback on the updater
            // thread.
            _Thread.Start();
        }

        /// <summary>
        /// 执行取消更新，标记
        /// </summary>
        public void PostCancel()
        {
            // Only sets the flag. The thread reacts at its next check, either by throwing before
            // the next download or by skipping installation.
            CancelUpdate = true;
        }

        /// <summary>
        /// 触发进度回调
        /// </summary>
        void NotifyProgress(UpdateFileInfo file, UpdaterProgressType type)
        {
            if (DownloadProgressEvent != null)
            {
                DownloadProgressEvent(this, new UpdaterProgressEventArgs { File = file, Type = type });
            }
        }

        /// <summary>
        /// 获取临时文件的目录名
        /// </summary>
        string GetTemporaryDir()
        {
            return Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), _TemporaryDirectory);
        }

        /// <summary>
        /// 获取备份文件夹
        /// {exe目录}/Backup/{yyyy-MM-dd HHmmss}
        /// </summary>
        string GetBackupDir(DateTime time)
        {
            // The folder name has a resolution of seconds, so two runs started in the same second
            // would share one folder.
            return Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "Backup", time.ToString("yyyy-MM-dd HHmmss"));
        }

        /// <summary>
        /// 判断路径是否位于指定目录之内
        /// </summary>
        static bool IsPathInside(string baseDir, string path)
        {
            // The trailing separator keeps out a sibling with the same prefix: with base C:\app,
            // C:\app2\x.dll fails while C:\app\x.dll passes. GetFullPath resolves .. first, so a
            // name like ..\x.dll that leaves the base is rejected. The comparison ignores case.
            var root = Path.GetFullPath(baseDir);
            if (!root.EndsWith(Path.DirectorySeparatorChar))
            {
                root += Path.DirectorySeparatorChar;
            }
            return Path.GetFullPath(path).StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// 本地文件备份
        /// </summary>
        void FileBackup(string? fileName, DateTime time)
        {
            // Copies the installed file into the backup folder at the same relative path before it
            // is overwritten. A file that is not yet installed gets no backup, and a copy error is
            // only logged.
            if (string.IsNullOrEmpty(fileName))
            {
                return;
            }

            //备份路径
            var toFile = Path.Combine(GetBackupDir(time), fileName);
            var fromFile = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), fileName);
            // Both paths must stay inside their base folders; a rooted name, or one whose ..
            // segments leave the folders, ends the backup without copying.
            if (!IsPathInside(GetBackupDir(time), toFile) || !IsPathInside(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), fromFile))
            {
                return;
            }

            if (!Utils.EnsureDirectory(toFile))
            {
                return;
            }
            try
            {
                if (File.Exists(fromFile))
                {
                    File.Copy(fromFile, toFile, true);
                }
            }
            catch (Exception ex)
            {
                Logger.Error("FileBackup Exception", ex);
            }
        }

        /// <summary>
        /// 恢复本地备份文件
        /// </summary>
        void Recovery(string? fileName, DateTime time)
        {
            // The mirror of FileBackup: it copies the backed-up file over the installed one. With
            // no backup for that name nothing is restored, so a file newly added in the run stays
            // in place.
            if (string.IsNullOrEmpty(fileName))
            {
                return;
            }

            //备份路径
            var fromFile = Path.Combine(GetBackupDir(time), fileName);
            var toFile = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), fileName);
            if (!IsPathInside(GetBackupDir(time), fromFile) || !IsPathInside(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), toFile))
            {
                return;
            }
            try
            {
                if (File.Exists(fromFile))
                {
                    File.Copy(fromFile, toFile, true);
                    Logger.Info(toFile + " recovery");
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Recovery Exception", ex);
            }
        }

        /// <summary>
        /// 线程执行启动方法
        /// </summary>
        void ThreadStartFunc(object? param)
        {
            try
            {
                //0 设置语言
                LocalizationHelper.Singleton.SetCultureInfo();
                if (!string.IsNullOrEmpty(RemoteUir))
                {
                    //1 同步更新配置文件，获取需要更新的文件列表
                    Logger.Info("====== start to update ： " + RemoteUir);
                    // Download throws on network or HTTP errors, which lands in the outer catch; a
                    // body that is not valid XML gives null instead.
                    var toUpdateFileList = ConfigXMLParser.ParseFromXmlContent(FileDownload.Download(RemoteUir));
                    if (toUpdateFileList == null)
                    {
                        if (InvalideUri != null)
                        {
                            InvalideUri(this, new EventArgs());
                        }
                    }
                    else
                    {
                        if (toUpdateFileList.Count() == 0)
                        {
                            // 空文件列表回调
                            if (UpdateListEmpty != null)
                            {
                                UpdateListEmpty(this, new EventArgs());
                            }
                        }
                        else
                        {
                            //2 获取本地缓存的文件列表
                            var toDownList = GetExactlyLocalFileList(toUpdateFileList);
                            // This is the cache as it will be rewritten; entries are updated in
                            // place or appended during installation.
                            List<UpdateFileInfo> localFileList = (toDownList != null) ? toDownList.ToList() : new List<UpdateFileInfo>();
                            //3 下载到临时文件夹，获得成功下载的文件列表 
                            var downFiles = DowloadFileListToTemporaryDir(toUpdateFileList, localFileList);
                            //4 复制临时文件夹中的文件到当前路径|更新缓存
                            string temporaryDir = GetTemporaryDir();
                            // Also stays true when no file needed downloading, so an installation
                            // that is already current reports false with an empty list to
                            // FinishCallback.
                            bool isCancel = false;
                            IList<UpdateFileInfo> updateFilesList = new List<UpdateFileInfo>();
                            if (downFiles != null && downFiles.Count() > 0)
                            {
                                if (PreviewInstall != null)
                                {
                                    PreviewInstall(this, new EventArgs());
                                }
                                if (!CancelUpdate)
                                {
                                    Thread.Sleep(1000);//扫尾休眠1s
                                    // One timestamp per run, so every backup from this run lands
                                    // in one folder, where Recovery looks for it.
                                    var backupTime = DateTime.Now;
                                    // For example, a remote uri ending in CATSUpdate.xml gives
                                    // CATSUpdate_local.xml, the same name GetExactlyLocalFileList
                                    // reads.
                                    var localBackupUpdateFile = Path.GetFileNameWithoutExtension(RemoteUir) + "_local" + Path.GetExtension(RemoteUir);
                                    //临时修改文件
                                    var tmpModifyUpdateFile = Path.Combine(GetBackupDir(backupTime), "updatefilelist" + Path.GetExtension(RemoteUir));
                                    // Any exception inside this block triggers the catch below,
                                    // which restores installed files and the cache file from this
                                    // run's backup folder.
                                    try
                                    {
                                        foreach (var file in downFiles)
                                        {
                                            string fromFile = Path.Combine(temporaryDir, file.LocalFileName);
                                            string toFile = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), file.LocalFileName);
                                            // A rejected name throws, which triggers the rollback
                                            // below for files that were already copied.
                                            if (!IsPathInside(temporaryDir, fromFile) || !IsPathInside(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), toFile))
                                            {
                                                throw new Exception(Ui.DownloadFiles + Ui._Space + file.LocalFileName + Ui._Space + Ui.Fail);
                                            }
                                            // A listed file that is absent from the temporary
                                            // folder is not installed but is still recorded in the
                                            // cache below.
                                            if (File.Exists(fromFile))
                                            {
                                                FileBackup(file.LocalFileName, backupTime);
                                                Utils.EnsureDirectory(toFile);
                                                File.Copy(fromFile, toFile, true);
                                                Logger.Info($"{updateFilesList.Count + 1} {toFile} update success");
                                                updateFilesList.Add(file);
                                            }

                                            //更新缓存
                                            var localFile = localFileList.FirstOrDefault(x => x.LocalFileName == file.LocalFileName);
                                            if (localFile != null)
                                            {
                                                localFile.CopyFrom(file);
                                            }
                                            else
                                            {
                                                localFileList.Add(file);
                                            }
                                        }
                                        // Held so that GetExactlyLocalFileList in another Updater
                                        // cannot read the cache while it is being rewritten.
                                        lock (_Mutext)
                                        {
                                            // The old cache file is backed up first so that the
                                            // rollback can restore it.
                                            FileBackup(localBackupUpdateFile, backupTime);
                                            ConfigXMLParser.CreateConfigXML(localFileList, Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), localBackupUpdateFile));
                                            //创建临时配置文件
                                            ConfigXMLParser.CreateConfigXML(updateFilesList, tmpModifyUpdateFile);
                                        }
                                    }
                                    catch (Exception)
                                    {
                                        // The rollback runs only when something was installed. It
                                        // copies each replaced file and the cache file back from
                                        // this run's backup.
                                        if (updateFilesList.Count > 0)
                                        {
                                            foreach (var updateFile in updateFilesList)
                                            {
                                                Recovery(updateFile.LocalFileName, backupTime);
                                            }
                                            Recovery(localBackupUpdateFile, backupTime);
                                        }

                                        //删除临时配置文件
                                        try
                                        {
                                            // Removes the list of files installed in this run,
                                            // which sits in the backup folder, for an install that
                                            // was just undone.
                                            if (File.Exists(tmpModifyUpdateFile))
                                            {
                                                File.Delete(tmpModifyUpdateFile);
                                            }
                                        }
                                        catch (Exception ex1)
                                        {
                                            Logger.Error("delete " + tmpModifyUpdateFile + " exception", ex1);
                                        }
                                        // Rethrown to the outer catch, which logs the error and
                                        // raises UpdateException; the temporary folder is not
                                        // deleted on this path.
                                        throw;
                                    }
                                }
                                else
                                {
                                    isCancel = true;
                                }
                            }
                            else
                            {
                                isCancel = true;
                            }

                            //5 删除临时文件
                            if (Directory.Exists(temporaryDir))
                            {
                                // Temporary files are removed both after an install and after a
                                // cancel.
                                Directory.Delete(temporaryDir, true);
                            }
                            Logger.Info("====== update finished");
                            //6 结束回调
                            if (FinishCallback != null)
                            {
                                // Success is true only when files were downloaded and the install
                                // was not cancelled. updateFilesList can be shorter than the
                                // downloads if some files were missing from the temporary folder.
                                FinishCallback(isCancel ? false : true, isCancel ? new List<UpdateFileInfo>() : updateFilesList);
                            }
                        }
                    }
                }
                else
                {
                    if (InvalideUri != null)
                    {
                        InvalideUri(this, new EventArgs());
                    }
                }
            }
            catch (Exception ex)
            {
                // Every failure of the run ends here, and FinishCallback is not called on this
                // path.
                Logger.Error("ThreadStartFunc Exception", ex);
                if (UpdateException != null)
                {
                    UpdateException(ex.Message);
                }
            }
        }

        /// <summary>
        /// 从[China]CATSUpdate.xml获取本地缓存文件列表，并按本地已有文件补充缓存
        /// </summary>
        /// <param name="toUpdateFileList">需要更新的文件信息列表</param>
        /// <returns>更新后的缓存文件列表</returns>
        IEnumerable<UpdateFileInfo>? GetExactlyLocalFileList(IEnumerable<UpdateFileInfo> toUpdateFileList)
        {
            // Builds the cache list used to decide which files need downloading. Entries already
            // in the cache are kept as they are. For each remote entry missing from it whose file
            // exists beside the assembly, the local MD5 is computed: a match adds the remote entry
            // itself, and a mismatch adds an entry holding only the name and the local MD5. Files
            // that are neither cached nor on disk are left out, so they will be downloaded.
            lock (_Mutext)
            {
                //1 加载本地缓存，旧文件
                if (string.IsNullOrEmpty(RemoteUir))
                {
                    // Returns null only when the remote uri is empty.
                    return null;
                }
                var localCacheUpdatefile = Path.GetFileNameWithoutExtension(RemoteUir) + "_local" + Path.GetExtension(RemoteUir);

                var localFileList = ((KeepCache ? ConfigXMLParser.ParseFromXMLFile(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), localCacheUpdatefile)) : null)?.ToList());
                if (localFileList == null)
                {
                    localFileList = new List<UpdateFileInfo>();
                }

                bool isNeedWriteXml = false;
                //2 对每一项文件，如果缓存中没有项且本地文件存在，则按本地文件的md5添加到缓存
                foreach (var file in toUpdateFileList)
                {
                    var localFile = localFileList.FirstOrDefault(x => x.LocalFileName == file.LocalFileName);
                    if (localFile != null)
                    {
                        continue;
                    }

                    // 本地判断
                    var localAssemblyFile = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), file.LocalFileName);
                    if (File.Exists(localAssemblyFile))
                    {
                        var localMD5 = Utils.GetFileMD5Hash(localAssemblyFile);
                        if (string.Compare(localMD5, file.MD5, true) == 0)
                        {
                            localFileList.Add(file);
                        }
                        else
                        {
                            UpdateFileInfo info = new UpdateFileInfo();
                            info.MD5 = localMD5;
                            info.LocalFileName = file.LocalFileName;
                            localFileList.Add(info);
                        }

                        isNeedWriteXml = true;
                    }
                }

                //3 保存缓存
                if (isNeedWriteXml)
                {
                    // The cache file is rewritten only when entries were added from disk hashes.
                    ConfigXMLParser.CreateConfigXML(localFileList, Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), localCacheUpdatefile));
                }

                return localFileList;
            }
        }

        /// <summary>
        /// 下载需要更新的文件到临时目录，并返回已下载文控文件信息列表
        /// </summary>
        IEnumerable<UpdateFileInfo> DowloadFileListToTemporaryDir(IEnumerable<UpdateFileInfo> toUpdateFileList, IEnumerable<UpdateFileInfo> localFileList)
        {
            // Downloads into the temporary folder, at its relative path, each remote entry that
            // has no cache entry or whose cached MD5 differs. Any cancel, path escape or failed
            // download throws and ends the loop, so the caller never receives a partial list.
            IList<UpdateFileInfo> downFiles = new List<UpdateFileInfo>();
            var tempDir = GetTemporaryDir();
            //创建临时目录
            Utils.EnsureDirectory(tempDir);
            foreach (var file in toUpdateFileList)
            {
                if (CancelUpdate)
                {
                    throw new Exception(Ui.DownloadCancelled);
                }
                //本地文件已是最新，避免重复下载
                var localFile = localFileList.FirstOrDefault(x => x.LocalFileName == file.LocalFileName);
                // The MD5 comparison ignores case, so an uppercase cached hash still matches the
                // lowercase one GetFileMD5Hash produces.
                if (localFile != null && string.Compare(localFile.MD5, file.MD5, true) == 0)
                {
                    continue;
                }

                if (!IsPathInside(tempDir, Path.Combine(tempDir, file.LocalFileName))
                    || !IsPathInside(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), file.LocalFileName)))
                {
                    throw new Exception(Ui.DownloadFiles + Ui._Space + file.LocalFileName + Ui._Space + Ui.Fail);
                }

                NotifyProgress(file, UpdaterProgressType.UpdateStart);
                Logger.Info($"{downFiles.Count + 1} download file {file.LocalFileName}");
                //下载新文件
                if (FileDownload.Download(file.RemoteUri, Path.Combine(tempDir, file.LocalFileName)))
                {

                    downFiles.Add(file);
                    NotifyProgress(file, UpdaterProgressType.UpdateComplete);
                    continue;
                }
                else
                {
                    // Download returns false only when the folder for the file could not be
                    // created; network errors throw from Download before any failed event is
                    // raised.
                    NotifyProgress(file, UpdaterProgressType.UpdateFailed);
                    throw new Exception(Ui.DownloadFiles + Ui._Space + file.LocalFileName + Ui._Space + Ui.Fail);
                }
            }

            return downFiles;
        }


        /// <summary>
        /// 同步方法，检查更新，并获取需要更新的文件列表
        /// </summary>
        public IEnumerable<UpdateFileInfo> CheckUpdate()
        {
            // Applies the same comparison as a run but without downloading, and returns remote
            // entries whose file is uncached or whose cached MD5 differs. It may still write the
            // cache file through GetExactlyLocalFileList. A list that is empty or does not parse
            // gives an empty result, while a download failure throws to the caller.
            IList<UpdateFileInfo> toDownload = new List<UpdateFileInfo>();
            if (!string.IsNullOrEmpty(RemoteUir))
            {
                Logger.Info("====== check update ：" + RemoteUir);
                var toUpdateFileList = ConfigXMLParser.ParseFromXmlContent(FileDownload.Download(RemoteUir));
                if (toUpdateFileList != null && toUpdateFileList.Count() > 0)
                {
                    var toDownList = GetExactlyLocalFileList(toUpdateFileList);
                    if (toDownList == null || toDownList.Count() == 0)
                    {
                        // With no cache entries at all, every remote entry is reported, and the
                        // value returned is the lazy parse result rather than a list.
                        return toUpdateFileList;
                    }
                    else
                    {
                        foreach (var file in toUpdateFileList)
                        {
                            var localFile = toDownList.FirstOrDefault(x => x.LocalFileName == file.LocalFileName);
                            if (localFile == null || string.Compare(localFile.MD5, file.MD5, true) != 0)
                            {
                                toDownload.Add(file);
                            }
                        }
                    }
                }
                Logger.Info($"====== {toDownload.Count} files need to update");
            }

            return toDownload;
        }

        /// <summary>
        /// 获取当天更新失败的次数
        /// </summary>
        public int LoadTodayUpdateFailTimes()
        {
            // Reads the failure counter, stored as Base64 of count@yyyyMMdd. A count from another
            // day, a missing or unreadable file, or any other format gives 0; a payload of 3@
            // followed by today's date returns 3.
            int failTimes = 0;
            try
            {
                if (File.Exists(_FailRecordFileName))
                {
                    string base64content = string.Empty;
                    // FileShare.None makes this throw while another handle has the file open, and
                    // the result is then 0.
                    using (FileStream fs = new FileStream(_FailRecordFileName, FileMode.Open, FileAccess.Read, FileShare.None))
                    {
                        using (StreamReader sr = new StreamReader(fs, System.Text.Encoding.UTF8))
                        {
                            base64content = sr.ReadToEnd();
                        }
                    }

                    if (!string.IsNullOrEmpty(base64content))
                    {
                        var buffer = Convert.FromBase64String(base64content);
                        string[] splits = Encoding.Default.GetString(buffer).Split('@');
                        if (splits != null && splits.Length == 2)
                        {
                            if (splits[1] == DateTime.Now.ToString("yyyyMMdd"))
                            {
                                int.TryParse(splits[0], out failTimes);
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {

            }

            return failTimes;
        }

        /// <summary>
        /// 更新失败，记录到文件
        /// </summary>
        public void RecordUpdateFailToFile()
        {
            try
            {
                var failTimes = LoadTodayUpdateFailTimes();
                // For example, 2 failures recorded today become 3; a record from an earlier day
                // reads as 0 and is written back as 1.
                failTimes = Math.Max(1, failTimes + 1);
                var encoding = Encoding.Default;
                var base64content = Convert.ToBase64String(encoding.GetBytes(failTimes + "@" + DateTime.Now.ToString("yyyyMMdd")));
                // FileMode.Create replaces the whole file, so the file holds a single record for
                // the latest day only.
                using (FileStream fs = new FileStream(_FailRecordFileName, FileMode.Create, FileAccess.Write, FileShare.None))
                {
                    StreamWriter sw = new StreamWriter(fs, System.Text.Encoding.UTF8);
                    sw.Write(base64content);
                    sw.Flush();
                }
            }
            catch (Exception)
            {
            }
        }
    }

    /// <summary>
    /// The payload of DownloadProgressEvent: the entry being downloaded and the stage it has
    /// reached.
    /// </summary>
    public class UpdaterProgressEventArgs : EventArgs
    {
        public UpdaterProgressType Type { get; set; }

        public UpdateFileInfo? File { get; set; }
    }
}
