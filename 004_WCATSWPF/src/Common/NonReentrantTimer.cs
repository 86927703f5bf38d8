/*
 * Runs a callback over and over on a one-shot System.Threading.Timer that is re-armed after each
 * run, so two runs never overlap. The next delay is the interval minus how long the callback took,
 * measured with a Stopwatch, so run starts stay about one interval apart while callbacks are
 * shorter than it. Start arms the timer, Stop disposes it, and Dispose shuts it down for good.
 */
using System;
using System.Linq;
using System.Threading;
using System.Diagnostics;

namespace WCATSWPF.Common
{
    /// <summary>
    /// 可保证执行完目标线程才会开启下一次的计时器，实现了实时性的优先级
    /// </summary>
    public class NonReentrantTimer : IDisposable
    {
        private readonly TimeSpan _interval;
        private readonly Action<object> _callback;
        private readonly object _state;
        private Timer _timer;
        private volatile bool _isRunning;
        private volatile bool _disposed;
        private long _lastStartTime;
        private readonly object _lock = new();
        private int _inCallback;  // 防止可重入
        private readonly Stopwatch _stopwatch;

        /// <summary>
        /// 初始化timer对象
        /// </summary>
        /// <param name="intervalMs">计时器执行时间</param>
        /// <param name="callback">回调任务</param>
        /// <param name="state">回调任务传参值</param>
        public NonReentrantTimer(long intervalMs, Action<object> callback, object state = null)
        {
            _interval = TimeSpan.FromMilliseconds(intervalMs);
            _callback = callback;
            _state = state;
            _stopwatch = Stopwatch.StartNew();  // 初始化计时器
            _lastStartTime= 0;

        }
        /// <summary>
        /// 开启计时器
        /// </summary>
        /// <exception cref="ObjectDisposedException"></exception>
        public void Start()
        {
            ThrowIfDisposed();

            lock (_lock)
            {
                if (_timer == null)
                {
                    // A period of -1 makes it one-shot; the first run comes one interval after
                    // Start, and calling Start while a timer exists does nothing.
                    _timer = new Timer(TimerCallback, null, _interval, TimeSpan.FromMilliseconds(-1));
                }
            }
        }
        /// <summary>
        /// 关闭计时器
        /// </summary>
        /// <exception cref="ObjectDisposedException"></exception>
        public void Stop()
        {
            ThrowIfDisposed();

            lock (_lock)
            {
                // Disposing drops the timer entirely; a later Start creates a new one.
                _timer?.Dispose();
                _timer = null;
            }
        }
        /// <summary>
        /// 获取计时器是否正常运行
        /// </summary>
        public bool IsRunning => _isRunning;
        /// <summary>
        /// 获取当前计时器间隔多少毫秒
        /// </summary>
        public TimeSpan Interval => _interval;
        /// <summary>
        /// 计时器回调函数
        /// </summary>
        /// <param name="state"></param>
        private void TimerCallback(object state)
        {
            if (_disposed) return;

            // 尝试回调锁
            if (Interlocked.CompareExchange(ref _inCallback, 1, 0) != 0)
            {
                return;  // 已经在回调中
            }
            // The finally re-arms the timer even when the callback throws.
            try
            {
                _isRunning = true;
                _lastStartTime = _stopwatch.ElapsedMilliseconds;
                // 执行任务
                _callback?.Invoke(_state);
            }
            finally
            {
                _isRunning = false;
                _inCallback = 0;  // 释放回调锁
                ScheduleNext();
            }
        }
        /// <summary>
        /// 设置定时器下一轮的时间，保证实时精度的误差在毫秒范围
        /// </summary>
        private void ScheduleNext()
        {
            // The timer is read once into a local, so a concurrent Stop setting _timer to null
            // cannot break the call between the check and Change; if Stop has already disposed it,
            // the ObjectDisposedException is caught.
            var timer = _timer;
            if (_disposed || timer == null) return;

            // 计算需要等待的时间
            var elapsed = _stopwatch.ElapsedMilliseconds - _lastStartTime;
            // Example: interval 1000 ms, callback took 300 ms: next run in 700 ms; took 1500 ms:
            // delay 0, so the next run starts at once.
            var delay = Math.Max(0, (long)_interval.TotalMilliseconds - elapsed);

            try
            {
                // 调度下一次执行
                timer.Change(delay, -1);
            }
            catch (ObjectDisposedException)
            {
                // 计时器已被释放，忽略错误
            }
        }
        /// <summary>
        /// 释放抛出异常信息
        /// </summary>
        /// <exception cref="ObjectDisposedException"></exception>
        private void ThrowIfDisposed()
        {
            if (_disposed)
                throw new ObjectDisposedException(nameof(NonReentrantTimer));
        }
        /// <summary>
        /// 实例化IDisposable接口
        /// </summary>
        public void Dispose()
        {
            if (!_disposed)
            {
                _disposed = true;
                _timer?.Dispose();
                _timer = null;
            }
        }
    }
}
