/*
 * Appends timestamped, levelled lines to a daily log file in a Log folder beside the assembly. The
 * static lock serializes writes from the updater thread and from other callers in the same
 * process.
 */
using System;
using System.IO;
using System.Reflection;

namespace CATSUpdateDll
{
    public class Logger
    {
        static readonly object _Lock = new object();

        public static void Info(string msg)
        {
            Write("INFO ", msg);
        }

        public static void Error(string info, Exception? ex = null)
        {
            // With an exception, its full ToString text, including the stack trace, follows the
            // message after a colon.
            Write("ERROR", ex == null ? info : info + " : " + ex);
        }

        /// <summary>
        /// 追加到 {dll目录}/Log/CATSUpdate_{yyyyMMdd}.log；写日志失败不影响更新
        /// </summary>
        static void Write(string level, string msg)
        {
            // Any failure, including a path or permission error, is swallowed so that logging can
            // never abort an update.
            try
            {
                var now = DateTime.Now;
                var file = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "Log", "CATSUpdate_" + now.ToString("yyyyMMdd") + ".log");
                lock (_Lock)
                {
                    if (Utils.EnsureDirectory(file))
                    {
                        File.AppendAllText(file, now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " " + level + " " + msg + Environment.NewLine);
                    }
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
