/*
 * Runs an action either once at a given moment or every day at a given time of day. A
 * System.Threading.Timer ticks every check interval, and TimerCallback fires the action only once
 * DateTime.Now reaches _nextTriggerTime. After firing, it moves that time to the next day, or to
 * DateTime.MaxValue and disposes the scheduler. InitializeTimer works out the first trigger and
 * may run the action at once on the constructing thread.
 */
using System;

namespace WCATSWPF.Utils
{
    /// <summary>
    /// 定时任务调度器
    /// </summary>
    public class TaskSchedulerEx : IDisposable
    {
        private bool _disposed;
        private System.Threading.Timer _timer;
        private DateTime _nextTriggerTime; // 下一次触发时间
        private readonly bool _isDaily; // 是否每日触发
        private readonly TimeSpan _dailyTime; // 每日触发时间
        private readonly Action<TaskSchedulerEx> _action; // 触发回调函数
        private readonly bool _isRunFirst; // 第一次执行线程，立即触发

        /// <summary>
        /// 释放所有资源
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
                return;
            if (disposing)
            {
                // Takes _lock so the timer is not disposed in the middle of a TimerCallback run.
                // C# locks are re-entrant, so the Dispose call made from inside TimerCallback does
                // not block.
                lock (_lock)
                {
                    _timer?.Dispose();
                    _timer = null;
                }
            }
            _disposed = true;
        }

        ~TaskSchedulerEx()
        {
            Dispose(false);
        }

        private readonly object _lock = new object();

        #region 构造函数

        /// <summary>
        /// 定时任务调度器构造函数(每日定时触发)
        /// </summary>
        /// <param name="action">调度器执行逻辑</param>
        /// <param name="withinInterval">调度器时间间隔</param>
        /// <param name="start">调度器每日定时时间</param>
        /// <param name="isRunFirst">绑定定时任务后先执行一次绑定的方法</param>
        public TaskSchedulerEx(Action<TaskSchedulerEx> action, TimeSpan withinInterval, TimeSpan start, bool isRunFirst = true)
        {
            // All fields must be set before InitializeTimer, which reads _isRunFirst and may
            // invoke _action with this straight away.
            this._isDaily = true;
            this._dailyTime = start;
            this._action = action;
            this._isRunFirst = isRunFirst;
            InitializeTimer(start, withinInterval, null);
        }

        /// <summary>
        /// 定时任务调度器构造函数(指定时间触发一次)
        /// </summary>
        /// <param name="action">调度器执行逻辑</param>
        /// <param name="withinInterval">调度器时间间隔</param>
        /// <param name="start">调度器触发时间</param>
        /// <param name="isRunFirst">绑定定时任务后先执行一次绑定的方法</param>
        public TaskSchedulerEx(Action<TaskSchedulerEx> action, TimeSpan withinInterval, DateTime start, bool isRunFirst = true)
        {
            this._isDaily = false;
            this._action = action;
            this._isRunFirst = isRunFirst;
            InitializeTimer(start.TimeOfDay, withinInterval, start.Date);
        }

        #endregion 构造函数

        private void InitializeTimer(TimeSpan startTime, TimeSpan checkInterval, DateTime? specificDate = null)
        {
            var triggerTime = specificDate.HasValue
                ? specificDate.Value.Add(startTime)
                : CalculateNextDailyTrigger(startTime);

            // In daily mode this runs only when today's time has already passed. With start 09:30,
            // at 10:00 the action runs now and the timer waits until tomorrow at 09:30; at 08:00
            // nothing runs until 09:30. A past one-shot time runs here and needs no timer.
            if (_isRunFirst && ShouldRunImmediately(triggerTime, specificDate)) // 立即触发第一次
            {
                this._action?.Invoke(this);
                if (specificDate.HasValue)
                {
                    _nextTriggerTime = DateTime.MaxValue;
                    return;
                }
            }

            _timer = new System.Threading.Timer(TimerCallback, null, CalculateFirstDueTime(triggerTime), checkInterval);
            _nextTriggerTime = triggerTime;
        }

        private bool ShouldRunImmediately(DateTime triggerTime, DateTime? specificDate)
        {
            if (!specificDate.HasValue)
                return DateTime.Now.TimeOfDay >= triggerTime.TimeOfDay;
            return DateTime.Now >= triggerTime;
        }

        private void TimerCallback(object state)
        {
            lock (_lock)
            {
                // Ticks arrive every check interval, so the action runs on the first tick at or
                // after the trigger. Holding the lock keeps overlapping ticks from running it
                // twice, and the finally block reschedules even if the action throws.
                if (DateTime.Now >= _nextTriggerTime) // 首先判断是否达到触发条件
                {
                    try
                    {
                        this._action?.Invoke(this);
                    }
                    finally
                    {
                        // 设置下一次触发时间
                        _nextTriggerTime = _isDaily ? CalculateNextDailyTrigger(_dailyTime) : DateTime.MaxValue;
                        // A one-shot run leaves the trigger at DateTime.MaxValue and disposes the
                        // timer, so no later tick can fire it again. Daily mode gets tomorrow's
                        // time, because the current time is already past today's.
                        if (!_isDaily)
                            Dispose();
                    }
                }
            }
        }

        private DateTime CalculateNextDailyTrigger(TimeSpan triggerTime)
        {
            var now = DateTime.Now;
            var next = now.Date.Add(triggerTime);
            if (now < next)
                return next;
            return next.AddDays(1); // 当前时间已经超过本次规定的时间，设定为下一天
        }

        private TimeSpan CalculateFirstDueTime(DateTime triggerTime)
        {
            var dueTime = triggerTime - DateTime.Now;
            // Negative spans are clamped to zero because Timer rejects negative due times; a
            // trigger already in the past therefore fires on the first tick right away.
            if (dueTime.TotalMilliseconds > 0)
                return dueTime;
            return TimeSpan.Zero;
        }

        /// <summary>
        /// Returns DateTime.MinValue while the constructor's immediate run is in progress, because
        /// the field is only set afterwards, and DateTime.MaxValue once a one-shot has fired.
        /// </summary>
        public DateTime NextTriggerTime
        {
            get { return _nextTriggerTime; }
        }
    }
}
