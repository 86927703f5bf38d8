/*
 * Runs Rx scheduled work on a WPF Dispatcher thread at a fixed DispatcherPriority. Work due now is
 * posted with BeginInvoke, and delayed work uses a one-shot DispatcherTimer. Periodic work uses a
 * repeating DispatcherTimer that feeds each tick's state into the next. Every returned disposable
 * cancels work that has not yet run. The timer paths use Interlocked.Exchange on the timer
 * variable, so whichever of tick or dispose comes first stops the timer and the other finds null.
 */
using System;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using System.Threading;
using System.Windows.Threading;

namespace WCATSWPF.Common
{
    /// <summary>
    /// RxJS/WPF调度者
    /// </summary>
    class DispatcherScheduler : LocalScheduler, ISchedulerPeriodic
    {
        public DispatcherScheduler(Dispatcher dispatcher)
        {
            Dispatcher = dispatcher ?? throw new System.ArgumentNullException(nameof(dispatcher));
            this.Priority = DispatcherPriority.Normal;
        }
        public DispatcherScheduler(Dispatcher dispatcher, DispatcherPriority priority)
        {
            Dispatcher = dispatcher ?? throw new System.ArgumentNullException(nameof(dispatcher));
            this.Priority = priority;
        }

        public Dispatcher Dispatcher { get; }

        public DispatcherPriority Priority { get; }

        public override IDisposable Schedule<TState>(TState state, System.Func<IScheduler, TState, IDisposable> action)
        {
            if (action == null)
            {
                throw new System.ArgumentNullException(nameof(action));
            }

            // Returned at once. If it is disposed before the dispatcher reaches the callback, the
            // action is skipped; once the action has run, disposing d also disposes what the
            // action returned.
            var d = new SingleAssignmentDisposable();

            this.Dispatcher.BeginInvoke(new System.Action(() =>
            {
                if (!d.IsDisposed)
                {
                    d.Disposable = action(this, state);
                }
            }), Priority);

            return d;
        }

        public override IDisposable Schedule<TState>(TState state, System.TimeSpan dueTime, System.Func<IScheduler, TState, IDisposable> action)
        {
            if (action == null)
            {
                throw new System.ArgumentNullException(nameof(action));
            }

            // Normalize turns a negative span into zero, so a due time of -5 ms takes the
            // immediate BeginInvoke path, just as 0 does.
            var dt = Scheduler.Normalize(dueTime);
            if (dt.Ticks == 0)
            {
                return this.Schedule<TState>(state, action);
            }

            return this.ScheduleSlow<TState>(state, dt, action);
        }

        private IDisposable ScheduleSlow<TState>(TState state, System.TimeSpan dueTime, System.Func<IScheduler, TState, IDisposable> action)
        {
            // First holds the timer-cancel disposable, then is reassigned to the action's result
            // when the tick runs; reassignment does not dispose the earlier value.
            var d = new MultipleAssignmentDisposable();
            var timer = new DispatcherTimer(Priority, Dispatcher);
            timer.Tick += (s, e) =>
            {
                // Claims the timer once, so a later tick or dispose sees null and does nothing,
                // and the action runs at most once.
                var t = Interlocked.Exchange(ref timer, null);
                if (t != null)
                {
                    try
                    {
                        d.Disposable = action(this, state);
                    }
                    finally
                    {
                        t.Stop();
                        // Drops the reference to the original delegate after it has run.
                        action = (s1, s2) => Disposable.Empty;
                    }
                }
            };
            timer.Interval = dueTime;
            timer.Start();

            d.Disposable = Disposable.Create(() =>
            {
                // 把 timer 设置为 null 销毁
                var t = Interlocked.Exchange(ref timer, null);
                if (t != null)
                {
                    t.Stop();
                    action = (s, d) => Disposable.Empty;
                }
            });
            return d;
        }

        public IDisposable SchedulePeriodic<TState>(TState state, System.TimeSpan period, System.Func<TState, TState> action)
        {
            if (period < System.TimeSpan.Zero)
            {
                throw new System.ArgumentOutOfRangeException(nameof(period));
            }
            if (action == null)
            {
                throw new System.ArgumentNullException(nameof(action));
            }

            var timer = new DispatcherTimer(Priority, Dispatcher);
            // Holds the running state across ticks: with state 0 and x => x + 1, successive ticks
            // leave 1, 2, 3.
            var state1 = state;  // 闭包用法
            timer.Tick += (s, e) => state1 = action(state1);
            timer.Interval = period;
            timer.Start();
            return Disposable.Create(() =>
            {
                // Exchange makes disposal idempotent, because a second dispose finds null and
                // skips Stop.
                var t = Interlocked.Exchange(ref timer, null);
                if (t != null)
                {
                    t.Stop();
                    action = p => p;
                }
            });
        }
    }
}
