/*
 * Groups path helpers, a service for application-relative files, a tab control that keeps tab
 * content alive, a polling cache and a per-account rate filter. Extension checks give the
 * extension a leading dot and compare it with Path.GetExtension through EqualsByIgnoreCaseEx.
 * Relative-path queries wrap paths as FileSystemInfo objects and map them to the Directory or
 * Normal attribute. They then call the shlwapi PathRelativePathTo API and can trim the leading .\
 * and trailing separators. PersistentTabControl parks each tab's content in a ContentControl kept
 * in a static dictionary and switches its visibility on selection. PollingCacheData pushes timer
 * results to handlers and also serves cached data on demand, while RccExecStaticsWarnInfoFilter
 * admits a limited number of warnings per key within a sliding time window.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace WCATSWPF.Common
{
    /// <summary>
    /// 文件拓展名
    /// </summary>
    public static class PathHelper
    {
        /// <summary>
        /// 获取文本文件 .txt
        /// </summary>
        public const string txt = ".txt";
        /// <summary>
        /// 获取 Visual FoxPro 数据表 .dbf
        /// </summary>
        public const string dbf = ".dbf";
        /// <summary>
        /// 表示 Excel (.xls) 文件 xls
        /// </summary>
        public const string xls = ".xls";
        /// <summary>
        /// Office OpenXml (.xlsx) 文件 xlsx
        /// </summary>
        public const string xlsx = ".xlsx";
        /// <summary>
        /// CSV 文件 csv
        /// </summary>
        public const string csv = ".csv";

        /// <summary>
        /// Win32 shlwapi call: writes into pszPath the relative path from pszFrom to pszTo and
        /// returns false when none exists, for example when the two paths are on different drives.
        /// The Directory attribute makes pszFrom count as a folder; otherwise the folder containing
        /// it is the starting point.
        /// </summary>
        [DllImport("shlwapi.dll")]
        private static extern bool PathRelativePathTo(
         [Out] System.Text.StringBuilder pszPath,
          string pszFrom,
          FileAttributes dwAttrFrom,
          string pszTo,
          FileAttributes dwAttrTo);

        /// <summary>
        /// 比较扩展名
        /// </summary>
        /// <param name="fileName">文件</param>
        /// <param name="ext">扩展名</param>
        /// <returns></returns>
        public static bool IsExtension(this string fileName, string ext)
        {
            const string dot = ".";
            // A bare extension such as "csv" becomes ".csv" so it has the form Path.GetExtension
            // returns; a null ext throws here.
            if (!ext.StartsWith(dot))
            {
                ext = dot + ext;
            }
            // Path.GetExtension takes the last dot and what follows, so "data.backup.csv" is
            // tested as ".csv".
            return ext.EqualsByIgnoreCaseEx(Path.GetExtension(fileName));
        }

        /// <summary>
        /// 检查扩展名
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="extension"></param>
        /// <exception cref="System.Exception"></exception>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void CheckExtension(this string fileName, string extension)
        {
            // Delegates the test to IsExtension, so a bare extension such as "dbf" is accepted as
            // well.
            if (!fileName.IsExtension(extension))
            {
                // Throws a plain System.Exception whose message names the expected extension and
                // the file, so callers can only catch it by that base type.
                throw new System.Exception($"不是{extension}文件:{fileName}");
            }
        }

        /// <summary>
        /// 获取目录的子目录的相对完整路径
        /// </summary>
        /// <param name="dir"></param>
        /// <param name="fileName"></param>
        /// <param name="isTrimCurrentBackslash">是否移除起始的.\</param>
        /// <param name="isReturnChildWhenFailed"></param>
        /// <returns></returns>
        public static string DirectoryRelativeFileTo(this string dir,
     string fileName,
     bool isTrimCurrentBackslash = false,
     bool isTimDirEnd = false,
     bool isReturnChildWhenFailed = false
     )
        {
            // fileName is wrapped as a FileInfo, so it is passed with the Normal attribute, while
            // dir is passed as a folder; neither has to exist because only FullName and the
            // wrapper type are read.
            return new DirectoryInfo(dir).PathRelativePathTo(new FileInfo(fileName),
                isTrimCurrentBackslash, isTimDirEnd,
                isReturnChildWhenFailed);
        }
        /// <summary>
        /// 获取目录的子目录的相对完整路径
        /// </summary>
        /// <param name="dir"></param>
        /// <param name="directoryName"></param>
        /// <param name="isTrimCurrentBackslash">是否移除起始的.\</param>
        /// <param name="isReturnChildWhenFailed"></param>
        /// <returns></returns>
        public static string DirectoryRelativeDirectoryTo(this string dir,
     string directoryName,
     bool isTrimCurrentBackslash = false,
     bool isTimDirEnd = false,
     bool isReturnChildWhenFailed = false
     )
        {
            // Same as DirectoryRelativeFileTo, except the target is wrapped as a DirectoryInfo and
            // so passed with the Directory attribute.
            return new DirectoryInfo(dir).PathRelativePathTo(new DirectoryInfo(directoryName),
                isTrimCurrentBackslash, isTimDirEnd,
                isReturnChildWhenFailed);
        }

        /// <summary>
        /// Returns the relative path from parent to child, or null when the API fails or a step
        /// throws; with isReturnChildWhenFailed the failure case yields child.FullName instead of
        /// null.
        /// </summary>
        public static string PathRelativePathTo(this FileSystemInfo parent, FileSystemInfo child,
            bool isTrimCurrentBackslash = false,
     bool isTimDirEnd = false,
            bool isReturnChildWhenFailed = false)
        {
            string result = null;
            try
            {
                // FullName is used, so relative inputs are resolved against the current working
                // directory before the API sees them.
                result = PathRelativePathTo(parent.FullName, GetFileAttributes(parent),
                child.FullName, GetFileAttributes(child),
                isTrimCurrentBackslash, isTimDirEnd);
            }
            catch (Exception)
            {
                if (isReturnChildWhenFailed)
                {
                    if (string.IsNullOrEmpty(result))
                        result = child.FullName;
                }
            }
            return result;
        }

        public static string PathRelativePathTo(string parentPath, FileAttributes parentFileAttributes,
            string childPath, FileAttributes childFileAttributes,
            bool isTrimCurrentBackslash = false,
            bool isTimDirEnd = false)
        {
            // Throws when the API reports failure, so the trimming below only runs on a real
            // result. Example: parent C:\data (folder), child C:\data\in\a.dbf (file) gives
            // .\in\a.dbf, which becomes in\a.dbf with isTrimCurrentBackslash.
            var result = PathRelativePathToCore(parentPath, parentFileAttributes,
            childPath, childFileAttributes);
            if (isTrimCurrentBackslash)
            {
                result = result.TrimCurrentBackslash();
            }
            if (isTimDirEnd)
            {
                // Only trailing separators are removed; a result such as ..\out\ becomes ..\out.
                result = result.TrimPathEnd();
            }
            return result;
        }

        /// <summary>
        /// The primary and alternate separators, \ and / on Windows, used as the trim set in
        /// TrimPathEnd.
        /// </summary>
        public static readonly string SeparatorChars=  $"{Path.DirectorySeparatorChar}{Path.AltDirectorySeparatorChar}";

        public static string TrimPathEnd(this string dir)
        {
            // Null or empty input comes back unchanged instead of throwing.
            if (string.IsNullOrEmpty(dir))
                return dir;
            return dir.TrimEnd(SeparatorChars.ToCharArray());
        }

        public static bool IsRelativePath(this FileSystemInfo parent, FileSystemInfo child)
        {
            // Uses the wrapper types, not the disk, to choose the attributes passed on.
            return IsRelativePath(parent.FullName, GetFileAttributes(parent),
                child.FullName, GetFileAttributes(child));
        }

        public static bool IsRelativePath(string parentPath, FileAttributes parentFileAttributes,
            string childPath, FileAttributes childFileAttributes)
        {
            bool result = false;
            try
            {
                // True only when child lies under parent: the API starts such results with .\
                // while paths that leave parent start with ..\. Example: parent C:\a, child C:\a\b
                // gives .\b and true; child C:\x gives ..\x and false. Any API failure is
                // swallowed and gives false.
                result = IsCurrentPath(PathRelativePathToCore(parentPath, parentFileAttributes,
                  childPath, childFileAttributes));
            }
            catch (Exception)
            {
            }
            return result;
        }

        public static string PathRelativePathToCore(string parentPath, FileAttributes parentFileAttributes,
            string childPath, FileAttributes childFileAttributes)
        {
            // Fixed 1024-character buffer that the API fills with the result.
            var sb = new System.Text.StringBuilder(1024);
            if (!PathRelativePathTo(sb, parentPath, parentFileAttributes, childPath, childFileAttributes))
            {
                throw new Exception("获取相对路径失败");
            }
            return sb.ToString();
        }

        /// <summary>
        /// .\ on Windows, the prefix the API puts on paths that stay inside the starting folder.
        /// </summary>
        static readonly string CurrentBackslash = $".{Path.DirectorySeparatorChar}";

        public static string TrimCurrentBackslash(this string path)
        {
            if (IsCurrentPath(path))
            {
                // Drops the first two characters; a path starting with ./ also passes
                // IsCurrentPath and loses its two-character prefix the same way.
                path = path.Substring(CurrentBackslash.Length);
            }
            return path;
        }

        public static bool IsCurrentPath(string path)
        {
            // Accepts either separator after the dot, so forward-slash paths are recognised too; a
            // null path throws.
            return path.StartsWith(CurrentBackslash) || path.StartsWith($".{Path.AltDirectorySeparatorChar}");
        }

        public static string ReplaceSlashes(string filePath)
        {
            // Turns every \ into / on Windows, for example a\b\c.txt becomes a/b/c.txt.
            return filePath.Replace(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
        }

        private static FileAttributes GetFileAttributes(FileSystemInfo fsi)
        {
            // Only the wrapper type decides the attribute; the disk is not consulted, so a
            // FileInfo naming a real folder is still passed as a file.
            if (fsi is DirectoryInfo)
            {
                return FileAttributes.Directory;
            }
            else
            {
                return FileAttributes.Normal;
            }
        }

        /// <summary>
        /// 是否是 .txt文件
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool IsTxtFile(this string fileName)
        {
            return fileName.IsExtension(txt);
        }

        /// <summary>
        /// 检查 .txt 扩展名
        /// </summary>
        /// <param name="fileName"></param>
        /// <exception cref="System.Exception"></exception>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void CheckTxtExtension(this string fileName)
        {
            fileName.CheckExtension(txt);
        }
        /// <summary>
        /// 是否是 .dbf文件
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool IsDbfFile(this string fileName)
        {
            return fileName.IsExtension(dbf);
        }

        /// <summary>
        /// 检查 .dbf 扩展名
        /// </summary>
        /// <param name="fileName"></param>
        /// <exception cref="System.Exception"></exception>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void CheckDbfExtension(this string fileName)
        {
            fileName.CheckExtension(dbf);
        }
        /// <summary>
        /// 是否是 .xls扩展名
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool IsXlsFile(this string fileName)
        {
            return fileName.IsExtension(xls);
        }

        /// <summary>
        /// 检查 .xls 扩展名
        /// </summary>
        /// <param name="fileName"></param>
        /// <exception cref="System.Exception"></exception>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void CheckXlsExtension(this string fileName)
        {
            fileName.CheckExtension(xls);
        }
        /// <summary>
        /// 是否是 .xlsx扩展名
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool IsXlsxFile(this string fileName)
        {
            return fileName.IsExtension(xlsx);
        }

        /// <summary>
        /// 检查 .xlsx 扩展名
        /// </summary>
        /// <param name="fileName"></param>
        /// <exception cref="System.Exception"></exception>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void CheckXlsxExtension(this string fileName)
        {
            fileName.CheckExtension(xlsx);
        }
        /// <summary>
        /// 是否是 .csv扩展名
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool IsCsvFile(this string fileName)
        {
            return fileName.IsExtension(csv);
        }

        /// <summary>
        /// 检查 .csv 扩展名
        /// </summary>
        /// <param name="fileName"></param>
        /// <exception cref="System.Exception"></exception>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void CheckCsvExtension(this string fileName)
        {
            fileName.CheckExtension(csv);
        }

    }

    /// <summary>
    /// Resolves application resources relative to the folder containing AppFileInfo; each property
    /// recomputes its path on every read, so nothing is cached.
    /// </summary>
    public class PathService
    {
        public PathService(FileInfo fileInfo)
        {
            AppFileInfo = fileInfo;
        }

        public FileInfo AppFileInfo { get; private set; }

        public string GetRelativePath(string name, bool file = true)
        {
            // The application file's DirectoryName is the base; the file flag is passed through to
            // Helpers.GetRelativePath and is false when a folder is wanted.
            return Helpers.GetRelativePath(AppFileInfo.DirectoryName, name, file);
        }

        public DirectoryInfo GetRelativeDirectoryInfo(string name)
        {
            return new DirectoryInfo(GetRelativePath(name, false));
        }

        /// <summary>
        /// The folder named Config beside the application file; a new DirectoryInfo is created on
        /// each access.
        /// </summary>
        public DirectoryInfo Config => GetRelativeDirectoryInfo(nameof(Config));

        /// <summary>
        /// Built from the Config folder through Helpers.GetRelativeFile rather than
        /// GetRelativePath.
        /// </summary>
        public string AppConfigFileName => Helpers.GetRelativeFile(Config, "SystemConfig.xml");
        /// <summary>
        /// 一键集合竞价配置文件
        /// </summary>
        public string OneClickSellingFileName => Helpers.GetRelativeFile(Config, "OneClickSelling.xml");
        /// <summary>
        /// Credit模型空文件
        /// </summary>
        public string CreditCompactDBFFileName => GetRelativePath(@"scan_order\empty_files\creditcompact.dbf");
        /// <summary>
        /// AgreeMargin模型空文件
        /// </summary>
        public string AgreeMarginCompactDBFFileName => GetRelativePath(@"scan_order\empty_files\agreemargincompact.dbf");

        /// <summary>
        /// CreditEnslo模型空文件
        /// </summary>
        public string CreditEnsloSecuQtyFileName => GetRelativePath(@"scan_order\empty_files\creditenslosecuqty.dbf");

        /// <summary>
        /// Database file in the StareMarket folder beside the application file.
        /// </summary>
        public string StrategyDbFileName => GetRelativePath(@"StareMarket\db.db");

    }

    /// <summary>
    /// 持久化的TabControl,主要实现Tab之间页面切换后布局关系，可以保留用于展示的空间
    /// </summary>
    public class PersistentTabControl : TabControl
    {
        /// <summary>
        /// 静态化变量实现单例模式
        /// </summary>
        private static readonly Dictionary<object, ContentControl> ContentControls = new Dictionary<object, ContentControl>();
        /// <summary>
        /// 依赖属性--保存原有控件类型
        /// </summary>
        public static readonly DependencyProperty KeepContentAliveProperty =
            DependencyProperty.Register("KeepContentAlive", typeof(bool), typeof(PersistentTabControl),
            new UIPropertyMetadata(false));

        /// <summary>
        /// Must be true for any wrapping to happen; with the default false both
        /// SetContentVisibility overloads return at once and the control acts like a plain
        /// TabControl.
        /// </summary>
        public bool KeepContentAlive
        {
            get { return (bool)GetValue(KeepContentAliveProperty); }
            set { SetValue(KeepContentAliveProperty, value); }
        }
        /// <summary>
        /// 重写基类的绑定集合变更事件
        /// </summary>
        public PersistentTabControl()
        {
            // Containers for data-bound items exist only after generation finishes, so wrapping
            // also runs on this event, not only on selection changes.
            ItemContainerGenerator.StatusChanged += OnItemContainerGeneratorStatusChanged;
        }

        /// <summary>
        /// 重写的绑定状态变更事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnItemContainerGeneratorStatusChanged(object sender, EventArgs e)
        {
            // Before this status ContainerFromItem returns null, which would make every data item
            // be skipped.
            if (ItemContainerGenerator.Status == GeneratorStatus.ContainersGenerated)
            {
                SetContentVisibility();
            }
        }
        /// <summary>
        /// 选中TabItem的事件响应
        /// </summary>
        /// <param name="e"></param>
        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
            // Runs after the base call so e holds the finished selection change: deselected tabs'
            // wrappers collapse and the selected one shows.
            SetContentVisibility(e);
        }
        /// <summary>
        /// 重置集合清理字典
        /// </summary>
        /// <param name="e"></param>
        protected override void OnItemsChanged(NotifyCollectionChangedEventArgs e)
        {
            base.OnItemsChanged(e);

            // Entries are keyed by item in a static dictionary shared by every instance, so
            // removed or replaced items are dropped here to release their content; other actions
            // leave entries in place.
            if (e.Action == NotifyCollectionChangedAction.Remove ||
                e.Action == NotifyCollectionChangedAction.Replace)
            {
                // OldItems can be null; nothing is removed then.
                if (e.OldItems == null)
                    return;

                foreach (var item in e.OldItems)
                {
                    if (ContentControls.TryGetValue(item, out var contentControl))
                    {
                        ContentControls.Remove(item);
                    }
                }
            }
        }

        /// <summary>
        /// 设置可保留布局字典集合
        /// </summary>
        private void SetContentVisibility()
        {
            if (!KeepContentAlive || ItemContainerGenerator.Status !=
                GeneratorStatus.ContainersGenerated)
            {
                return;
            }

            foreach (var item in Items)
            {
                // Handles both TabItems placed directly in Items and data items whose container
                // the generator produced; items with neither are skipped.
                var tabItem = item as TabItem ?? ItemContainerGenerator.ContainerFromItem(item) as TabItem;
                if (tabItem == null) continue;

                // Each item is wrapped once; later passes reuse the stored ContentControl, so the
                // original content and its visual state survive tab switches.
                if (!ContentControls.TryGetValue(item, out var contentControl))
                {
                    var content = tabItem.Content;
                    // A WPF element can have only one logical parent, so the content is detached
                    // from the TabItem before it goes into the wrapper; assigning it while still
                    // attached would throw.
                    tabItem.Content = null;
                    contentControl = new ContentControl
                    {
                        Content = content,
                        Visibility = Visibility.Collapsed
                    };
                    ContentControls[item] = contentControl;
                }
                // Reassigned on every pass so a regenerated container shows the stored wrapper
                // again; visibility follows IsSelected, so only the selected tab's wrapper is
                // shown.
                tabItem.Content = contentControl;
                contentControl.Visibility =
                    tabItem.IsSelected ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        /// <summary>
        /// 设置tabitem选中和释放的时候资源的展示与隐藏，而不是close掉
        /// </summary>
        /// <param name="e"></param>
        private void SetContentVisibility(SelectionChangedEventArgs e)
        {
            if (!KeepContentAlive || ItemContainerGenerator.Status !=
                GeneratorStatus.ContainersGenerated)
            {
                return;
            }

            // RemovedItems holds the tabs just deselected; only wrappers already stored are
            // collapsed.
            if (e.RemovedItems != null)
            {
                foreach (var item in e.RemovedItems)
                {
                    var tabItem = item as TabItem ?? ItemContainerGenerator.ContainerFromItem(item) as TabItem;
                    if (tabItem != null && ContentControls.TryGetValue(item, out var contentControl))
                    {
                        contentControl.Visibility = Visibility.Collapsed;
                    }
                }
            }

            if (e.AddedItems != null)
            {
                foreach (var item in e.AddedItems)
                {
                    var tabItem = item as TabItem ?? ItemContainerGenerator.ContainerFromItem(item) as TabItem;
                    if (tabItem == null) continue;

                    // A tab selected before any full wrapping pass gets its wrapper here, created
                    // visible.
                    if (!ContentControls.TryGetValue(item, out var contentControl))
                    {
                        var content = tabItem.Content;
                        tabItem.Content = null;
                        contentControl = new ContentControl
                        {
                            Content = content,
                            Visibility = Visibility.Visible
                        };
                        ContentControls[item] = contentControl;
                        tabItem.Content = contentControl;
                    }
                    else
                    {
                        contentControl.Visibility = Visibility.Visible;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Polls an async source on a timer and passes each result to Handles, while GetDelayPeekData
    /// serves the last result and fetches again on demand once the interval has passed. Both paths
    /// go through SetPeekData, which updates PeekData and the time of the last fetch.
    /// </summary>
    public class PollingCacheData<T> where T : class, new()
    {
        /// <summary>
        /// Static, so these locks are shared by every instance with the same T, because statics in
        /// a generic class exist once per closed type.
        /// </summary>
        static readonly object CreationLock = new object();
        static readonly object LockElapsed = new object();

        readonly Func<Task<T>> _func;
        /// <summary>
        /// Created disabled (due time and period -1); Start arms it and Stop disarms it.
        /// </summary>
        System.Threading.Timer _timer;

        volatile bool _isRunning;
        TimeSpan _interval;
        /// <summary>
        /// Stopwatch reading at the last fetch or SetParam call; _interval is zero until SetParam
        /// runs.
        /// </summary>
        TimeSpan _last;
        readonly System.Diagnostics.Stopwatch _sw = Stopwatch.StartNew();

        public PollingCacheData(Func<Task<T>> func)
        {
            _func = func;
            _timer = new System.Threading.Timer((state) =>
            {
                // Skips a tick while an earlier Do is still marked running; Do is not awaited, so
                // the timer thread returns at its first await.
                if (_isRunning) return;
                Do();
            }, null, -1, -1);
        }

        private async Task Do()
        {
            try
            {
                _isRunning = true;
                // With no subscribers nothing is fetched, so the source is polled only while
                // someone listens.
                if (Handles.Count == 0)
                {
                    return;
                }
                var data = await SetPeekData();

                // Any exception from the fetch or a handler is swallowed, and the finally clears
                // _isRunning so the next tick can run.
                Handles.DoHandler(data);

            }
            catch (Exception)
            {

            }
            finally
            {
                _isRunning = false;
            }
        }

        private async Task<T> SetPeekData()
        {
            var data = await _func();
            PeekData = data;
            // Written under LockElapsed, the lock GetDelayPeekData and SetParam also take when
            // they touch _last and _interval.
            lock (LockElapsed)
                _last = _sw.Elapsed;
            return data;
        }

        public T PeekData { get; private set; }
        public async Task<T> GetDelayPeekData()
        {
            // The first call always fetches because nothing is cached yet.
            if (PeekData == null)
            {
                await SetPeekData();
            }
            else
            {
                bool result;
                lock (LockElapsed)
                    result = _sw.Elapsed - _last >= _interval;
                if (result)
                    await SetPeekData();
            }
            return PeekData;
        }

        public readonly WeakReferenceActionEventWrapper<T> Handles = new WeakReferenceActionEventWrapper<T>();

        public void Start(int interval)
        {
            lock (CreationLock)
            {
                // SetParam resets _last, so on-demand reads keep the cached data for a full
                // interval after Start; the timer fires at once (due time 0) and then every
                // interval milliseconds.
                SetParam(interval);
                _timer.Change(0, interval);
            }
        }

        public void SetParam(int interval)
        {
            lock (LockElapsed)
            {
                _interval = TimeSpan.FromMilliseconds(interval);
                _last = _sw.Elapsed;
            }
        }

        public void Stop()
        {
            lock (CreationLock)
            {
                // Only disarms the timer; a Do already in progress still finishes and delivers its
                // result.
                _timer.Change(-1, -1);
            }
        }
    }

    /// <summary>
    /// Sliding-window limiter: for each acctType plus acct key it keeps the times of admitted calls
    /// and admits a new one only while fewer than maxOccurrences fall within the last seconds.
    /// </summary>
    public class RccExecStaticsWarnInfoFilter
    {
        /// <summary>
        /// Static, so all filter instances serialise on this one lock.
        /// </summary>
        static object locker = new object();

        private readonly TimeSpan _timeSpan;
        private readonly int _maxOccurrences;

        private class TimestampQueue
        {
            public Queue<DateTime> Timestamps { get; } = new Queue<DateTime>();
        }

        Dictionary<string, TimestampQueue> _warnInfoTracker = new Dictionary<string, TimestampQueue>();

        public RccExecStaticsWarnInfoFilter(double seconds, int maxOccurrences)
        {
            _timeSpan = TimeSpan.FromSeconds(seconds);
            _maxOccurrences = maxOccurrences;
        }
        /// <summary>
        /// N秒内同一账户的预警信息品种超过M条不添加
        /// </summary>
        /// <param name="acctType"></param>
        /// <param name="acct"></param>
        /// <returns></returns>
        public bool ShouldAdd(string acctType, string acct)
        {
            lock (locker)
            {
                // The two strings are joined with no separator; the key is empty only when both
                // are null or empty, and then the call is refused.
                var queueObjectKey = $"{acctType}{acct}";
                if (string.IsNullOrEmpty(queueObjectKey)) return false;

                if (!_warnInfoTracker.TryGetValue(queueObjectKey, out var timestampQueue))
                {
                    timestampQueue = new TimestampQueue();
                    _warnInfoTracker[queueObjectKey] = timestampQueue;
                }

                // 移除过期的时间戳
                while (timestampQueue.Timestamps.Count > 0 && DateTime.Now - timestampQueue.Timestamps.Peek() > _timeSpan)
                {
                    // Entries older than the window are dropped from the front; the queue stays in
                    // time order because times are only added at the back.
                    timestampQueue.Timestamps.Dequeue();
                }

                // Example: seconds 10, max 3: calls at 0, 1 and 2 s are admitted, one at 5 s is
                // refused, and one at 10.5 s drops the 0 s entry and is admitted. Refused calls
                // are not recorded, so they do not lengthen the block.
                if (timestampQueue.Timestamps.Count < _maxOccurrences)
                {
                    timestampQueue.Timestamps.Enqueue(DateTime.Now);
                    return true;
                }

                return false;
            }
        }
    }

}
