using System.Reactive.Concurrency;

namespace WCATSWPF.Common
{
    /// <summary>
    /// 调度器
    /// </summary>
    public interface ISchedulerProvider
    {
        /// <summary>
        /// 主线程
        /// </summary>
        IScheduler MainThread { get; }
        /// <summary>
        /// 后台线程，线程池
        /// </summary>
        IScheduler Background { get; }
    }
}
