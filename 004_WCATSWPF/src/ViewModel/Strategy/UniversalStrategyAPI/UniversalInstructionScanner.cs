/*
 * Polls a directory on a DispatcherTimer and raises one event for each kind of file it finds. Each
 * tick checks four kinds: ".csv" instruction files parsed by the supplied reader, and ".stop",
 * ".pause" and ".resume" files whose names give source IDs. A file that is handled is renamed with
 * a timestamp and a ".read" suffix, which excludes it from later scans. ReadFiles runs the cancel,
 * instruction, pause and resume passes in that order and logs any exception that ends a tick
 * early. StartAutoScan creates the timer on its first call. StopAutoScan discards the timer, so
 * the next start builds a new one with the current interval.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Threading;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using System.IO;

namespace WCATSWPF.ViewModel.Strategy.UniversalStrategyAPI
{
    /// <summary>
    /// A DispatcherTimer created with the parameterless constructor ticks on the creating thread's
    /// dispatcher, so the events are raised on that thread.
    /// </summary>
    public class UniversalInstructionScanner
    {
        //扫描定时器
        private DispatcherTimer _ScanTimer;

        //扫描间隔
        private long InstructionScanInterval { get; set; }
        //指令文件目录
        private string InstructionFileDir { get; set; }
        //指定解析器
        private IUniversalInstructionReader Reader { get; set; }
        //是否扫描子目录
        private bool ScanSubDir { get; set; }

        /// <summary>
        /// Serializes ReadInstructions with the public Get*Files methods. The cancel, pause and
        /// resume readers do not take this lock.
        /// </summary>
        private object _ReadLock = new object();
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="fileDir">指令文件目录</param>
        /// <param name="scannerInterval">扫描时间间隔(ms)</param>
        /// <param name="reader">指定解析器</param>
        /// <param name="scanSubDir">是否需要扫描子目录</param>
        public UniversalInstructionScanner(string fileDir, long scannerInterval, IUniversalInstructionReader reader, bool scanSubDir = false)
        {
            // The constructor only stores its arguments. Nothing is scanned until StartAutoScan or
            // a direct ReadFiles call, and the interval is used only when the timer is first
            // created.
            this.ScanSubDir = scanSubDir;
            this.InstructionFileDir = fileDir;
            this.InstructionScanInterval = scannerInterval;
            this.Reader = reader;
        }

        /// <summary>
        /// 指令事件，当扫描到指令的时候调用
        /// </summary>
        public event Action<IEnumerable<UniversalInstruction>> InstructionReadEvent;
        /// <summary>
        /// 撤单事件，当扫描到则单指令撤单
        /// </summary>
        public event Action<IEnumerable<string>> CancelInstructionReadEvent;
        /// <summary>
        /// 暂停事件，当扫描到暂停指令时调用
        /// </summary>
        public event Action<IEnumerable<string>> PauseInstructionReadEvent;
        /// <summary>
        /// 恢复事件，当扫描到恢复指令时调用
        /// </summary>
        public event Action<IEnumerable<string>> ResumeInstructionReadEvent;

        /// <summary>
        /// With no timer, true creates and starts one and false does nothing. With an existing
        /// timer, the flag only toggles it.
        /// </summary>
        private void EnableScan(bool bEnable)
        {
            if (_ScanTimer == null)
            {
                if (bEnable)
                {
                    _ScanTimer = new DispatcherTimer();
                    // The interval is in milliseconds, so 500 gives a tick every half second.
                    _ScanTimer.Interval = TimeSpan.FromMilliseconds(this.InstructionScanInterval);
                    // ReadFiles runs synchronously on the dispatcher thread, so a slow pass delays
                    // the following ticks rather than overlapping with them.
                    _ScanTimer.Tick += (sender, arg) =>
                    {
                        ReadFiles();
                    };
                    _ScanTimer.Start();
                }
            }
            else
            {
                // Re-enabling an existing timer keeps its original interval and handler.
                _ScanTimer.IsEnabled = bEnable;
            }
        }

        /// <summary>
        /// Public so a single pass can be run manually. An exception in one stage skips the later
        /// stages for this pass; the next tick tries again. For example, a missing directory makes
        /// Directory.GetFiles throw, and that is logged on every tick.
        /// </summary>
        public void ReadFiles()
        {
            try
            {
                var cancelInstructions = ReadCancelInstructions();
                // An event fires only when the batch is non-empty and there is at least one
                // subscriber.
                if (cancelInstructions != null && cancelInstructions.Count() > 0 && this.CancelInstructionReadEvent != null)
                {
                    this.CancelInstructionReadEvent(cancelInstructions);
                }

                var instructions = ReadInstructions();
                if (instructions != null && instructions.Count() > 0 && this.InstructionReadEvent != null)
                {
                    this.InstructionReadEvent(instructions);
                }

                //电子单暂停
                var pauseInstructions = ReadPauseInstructions();
                if (pauseInstructions != null && pauseInstructions.Count() > 0 && this.PauseInstructionReadEvent != null)
                {
                    this.PauseInstructionReadEvent(pauseInstructions);
                }

                //电子单恢复
                var resumeInstructions = ReadResumeInstructions();
                if (resumeInstructions != null && resumeInstructions.Count() > 0 && this.ResumeInstructionReadEvent != null)
                {
                    this.ResumeInstructionReadEvent(resumeInstructions);
                }
            }
            catch (Exception ex)
            {
                WHelper.AppendEventLog(
                    LogLevel.Error,
                    string.Format("read instruction process exception:{0}", ex.Message)
                );
            }
        }


        /// <summary>
        /// 读取指令文件
        /// </summary>
        /// <returns>指令列表</returns>
        private IList<UniversalInstruction> ReadInstructions()
        {
            lock (_ReadLock)
            {
                var result = new List<UniversalInstruction>();
                var fileList = GetInstructionFilesInternal();
                if (fileList != null)
                {
                    foreach (var file in fileList)
                    {
                        try
                        {
                            var fileName = Path.GetFileName(file);
                            // A null Reader yields null here. The file is then treated as holding
                            // zero instructions and renamed with the "Error." prefix.
                            var instructions = Reader?.ReadInstructionFile(file);
                            if(instructions != null && instructions.Count() > 0)
                            {
                                WHelper.AppendEventLog(
                                    LogLevel.Info,
                                    "read file {0},total {1} instructions", new object[] { fileName, instructions.Count() }
                                );
                            }
                            else
                            {
                                WHelper.AppendEventLog(
                                        LogLevel.Error,
                                        string.Format("read zero instructions from fiel:{0}", fileName)
                                    );
                            }
                            // The rename happens before the instructions are added to the result.
                            // If MarkFileDone throws, the catch below logs it, this file's
                            // instructions are dropped for the pass, and the unrenamed file is
                            // read again on the next tick.
                            UniversalInstructionScanner.MarkFileDone(file, instructions != null && instructions.Count() > 0 ? false : true);
                            if (instructions != null && instructions.Count() > 0)
                            {
                                // Example: with InstructionFileDir "C:\in" and a file
                                // "C:\in\grpA\x.csv", sourceDir is "C:\in\grpA" and the substring
                                // is "\grpA". Stripping the separator leaves "grpA". Files
                                // directly in the root directory leave SourceGroup untouched.
                                if (ScanSubDir == true)
                                {//append raw source dir path to field
                                    string sourceDir = Path.GetDirectoryName(file);
                                    if (sourceDir.Length > InstructionFileDir.Length)
                                    {
                                        string sourceGroup = sourceDir.Substring(InstructionFileDir.Length);
                                        if (sourceGroup[0] == System.IO.Path.DirectorySeparatorChar && sourceGroup.Length > 1) sourceGroup = sourceGroup.Substring(1);
                                        foreach (var item in instructions)
                                        {
                                            item.SourceGroup = sourceGroup;
                                        }
                                    }
                                }
                                result.AddRange(instructions);
                            }
                        }
                        catch (Exception ex)
                        {
                            WHelper.AppendEventLog(
                                LogLevel.Error,
                                string.Format("read file {0} exception:{1}", Path.GetFileName(file), ex.Message)
                            );
                        }
                    }
                }
                return result;
            }
        }


        // 从源目录中读取撤单指令
        private IEnumerable<string> ReadCancelInstructions()
        {
            IList<string> sourceIDList = new List<string>();
            // Each file is renamed before its name is recorded, so if the rename throws, that file
            // is skipped and left in place for the next pass.
            var weirishuFiles = GetCancelFilesInternal();
            // Each ".stop" file is renamed, then its name without the extension, such as "A123"
            // from "A123.stop", becomes a source ID. Only the last extension is removed, so
            // "A.B.stop" gives "A.B".
            weirishuFiles.ForEach(x =>
            {
                try
                {
                    UniversalInstructionScanner.MarkFileDone(x, false);
                }
                catch (Exception ex)
                {
                    WHelper.AppendEventLog(LogLevel.Error, string.Format("rename file {0} exception:{1}", Path.GetFileName(x), ex.Message));
                    // This return leaves only the lambda for the current file; ForEach goes on to
                    // the next file.
                    return;
                }
                string sourceID = Path.GetFileNameWithoutExtension(x);
                WHelper.AppendEventLog(LogLevel.Info,
                    "universal strategy: stop sourceID {0}",
                    new object[1] { sourceID });
                sourceIDList.Add(sourceID);
            });
            return sourceIDList;
        }

        // 从源目录中读取电子单暂停指令
        private IEnumerable<string> ReadPauseInstructions()
        {
            // Follows the same rename-then-collect steps as the cancel reader, for ".pause" files.
            IList<string> sourceIDList = new List<string>();
            var weirishuFiles = GetPauseFilesInternal();
            weirishuFiles.ForEach(x =>
            {
                try
                {
                    UniversalInstructionScanner.MarkFileDone(x, false);
                }
                catch (Exception ex)
                {
                    WHelper.AppendEventLog(LogLevel.Error, string.Format("rename file {0} exception:{1}", Path.GetFileName(x), ex.Message));
                    return;
                }
                string sourceID = Path.GetFileNameWithoutExtension(x);
                WHelper.AppendEventLog(LogLevel.Info,
                    "universal strategy: pause sourceID {0}",
                    sourceID
                    );
                sourceIDList.Add(sourceID);
            });
            return sourceIDList;
        }

        // 从源目录中读取电子单恢复指令
        private IEnumerable<string> ReadResumeInstructions()
        {
            // Follows the same rename-then-collect steps as the cancel reader, for ".resume"
            // files.
            IList<string> sourceIDList = new List<string>();
            var weirishuFiles = GetResumeFilesInternal();
            weirishuFiles.ForEach(x =>
            {
                try
                {
                    UniversalInstructionScanner.MarkFileDone(x, false);
                }
                catch (Exception ex)
                {
                    WHelper.AppendEventLog(LogLevel.Error, string.Format("rename file {0} exception:{1}", Path.GetFileName(x), ex.Message));
                    return;
                }
                string sourceID = Path.GetFileNameWithoutExtension(x);
                WHelper.AppendEventLog(LogLevel.Info,
                    "universal strategy: resume sourceID {0}",
                    sourceID
                );
                sourceIDList.Add(sourceID);
            });
            return sourceIDList;
        }

        /// <summary>
        /// Searches subdirectories only when ScanSubDir is true. The ".read" filter drops files
        /// already renamed by MarkFileDone.
        /// </summary>
        private List<string> GetInstructionFilesInternal()
        {
            return Directory.GetFiles(this.InstructionFileDir, "*.csv", ScanSubDir ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly).Where(x => !Path.GetFileName(x).EndsWith(".read")).ToList();
        }
        /// <summary>
        /// Uses the same search option and ".read" filter as the instruction listing, with the
        /// "*.stop" pattern.
        /// </summary>
        private List<string> GetCancelFilesInternal()
        {
            return Directory.GetFiles(this.InstructionFileDir, "*.stop", ScanSubDir ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly).Where(x => !Path.GetFileName(x).EndsWith(".read")).ToList();
        }

        private List<string> GetPauseFilesInternal()
        {
            return Directory.GetFiles(this.InstructionFileDir, "*.pause", ScanSubDir ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly).Where(x => !Path.GetFileName(x).EndsWith(".read")).ToList();
        }

        private List<string> GetResumeFilesInternal()
        {
            return Directory.GetFiles(this.InstructionFileDir, "*.resume", ScanSubDir ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly).Where(x => !Path.GetFileName(x).EndsWith(".read")).ToList();
        }

        /// <summary>
        /// Takes the lock, so a caller's listing cannot run while ReadInstructions is renaming
        /// files.
        /// </summary>
        public List<String> GetInstructionFiles()
        {
            lock (_ReadLock)
            {
                return GetInstructionFilesInternal();
            }
        }

        public List<String> GetCancelFiles()
        {
            lock (_ReadLock)
            {
                return GetCancelFilesInternal();
            }
        }

        public List<String> GetPauseFiles()
        {
            lock (_ReadLock)
            {
                return GetPauseFilesInternal();
            }
        }

        public List<String> GetResumeFiles()
        {
            lock (_ReadLock)
            {
                return GetResumeFilesInternal();
            }
        }

        /// <summary>
        /// 结束扫描
        /// </summary>
        public void StopAutoScan()
        {
            // Disabling first is a no-op when no timer exists. Stopping and nulling the timer
            // makes the next StartAutoScan build a fresh one, using the interval stored in the
            // constructor.
            EnableScan(false);
            if (_ScanTimer != null)
            {
                _ScanTimer.Stop();
                _ScanTimer = null;
            }
        }

        /// <summary>
        /// 开始扫描
        /// </summary>
        public void StartAutoScan()
        {
            // The first call creates and starts the timer; later calls re-enable the existing one.
            EnableScan(true);
        }



        public static void MarkFileDone(string filePath, bool hasError)
        {
            string parentDir = Path.GetDirectoryName(filePath);
            // Example: "a.csv" with errors becomes "Error.a.csv.<18-digit timestamp>.read" in the
            // same directory.
            string newFile = string.Format("{0}{1}.{2}.read", hasError ? "Error." : "", Path.GetFileName(filePath), DateTime.Now.ToString("yyyyMMddHHmmssffff"));
            string newFileFullName = Path.Combine(parentDir, newFile);
            int tryCount = 1;
            // On a name clash, a fresh timestamp and an increasing counter (".1", ".2" and so on)
            // are appended until the name is free.
            while (File.Exists(newFileFullName))
            {
                newFile = string.Format("{0}{1}.{2}.{3}.read", hasError ? "Error." : "", Path.GetFileName(filePath), DateTime.Now.ToString("yyyyMMddHHmmssffff"), tryCount++);
                newFileFullName = Path.Combine(parentDir, newFile);
            }
            // File.Move throws if the source is missing or cannot be moved. Every caller in this
            // class catches that and logs it.
            File.Move(filePath, newFileFullName);
            WHelper.AppendEventLog(LogLevel.Info,
                "change file {0} extend name with read",
                filePath
            );
        }
    }
}
