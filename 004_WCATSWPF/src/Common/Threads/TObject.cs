/*
 * Wraps one CancellationTokenSource: Stop cancels it and every later Try throws; nothing here
 * resets the source, so a stopped object stays stopped.
 */
using System.Threading;

namespace WCATSWPF.Common.Threads
{
    /// <summary>
    /// 可停止的运行对象: Try 在停止后抛出 OperationCanceledException, 使运行中的任务在下一个检查点退出
    /// </summary>
    public class TObject
    {
        public CancellationTokenSource CancellationTokenSource { get; } = new CancellationTokenSource();

        public void Try()
        {
            CancellationTokenSource.Token.ThrowIfCancellationRequested();
        }

        public void Stop()
        {
            CancellationTokenSource.Cancel();
        }
    }
}
