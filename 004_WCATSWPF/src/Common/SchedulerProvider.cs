/*
 * Supplies Rx schedulers: MainThread runs work through the given Dispatcher, and Background hands
 * out the shared task pool scheduler on each access.
 */
using System.Reactive.Concurrency;
using System.Windows.Threading;
using System.Reactive.Linq;

namespace WCATSWPF.Common
{
    public class SchedulerProvider : ISchedulerProvider
    {
        public SchedulerProvider(Dispatcher dispatcher)
        {
            this.MainThread = new DispatcherScheduler(dispatcher);
        }
        /// <summary>
        /// 获取主线程对象实例
        /// </summary>
        public IScheduler MainThread { get; }
        /// <summary>
        /// 获取后台线程对象实例
        /// </summary>
        public IScheduler Background { get => TaskPoolScheduler.Default; }
    }
}
