/*
 * Throttles an action. Post runs it at once when the last run was longer ago than the given delay;
 * otherwise it schedules a single timer run for the moment the delay will have passed. A stopwatch
 * started at construction measures time, _elapsed holds the time of the last or scheduled run, and
 * a lock serializes calls to Post. After Dispose, Post does nothing.
 */
using System;
using System.Diagnostics;

namespace WCATSWPF.Common;

/// <summary>
/// 延迟处理
/// </summary>
public class DelayProcessor : IDisposable
{
    #region Private Fields

    private bool disposed = false;
    private readonly object TimerLock = new();
    private readonly Stopwatch _sw = Stopwatch.StartNew();
    private System.Threading.Timer _timer;
    /// <summary>
    /// Stopwatch time of the last run or of the pending timer run; null until the first Post.
    /// </summary>
    private TimeSpan? _elapsed;

    #endregion

    #region Constructors

    public DelayProcessor(Action action)
    {
        _action = action;
    }

    #endregion

    #region Public Methods

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    #endregion

    #region Internal Methods

    internal void Post(int milliseconds)
    {
        if (disposed)
        {
            return;
        }

        var time = TimeSpan.FromMilliseconds(milliseconds);
        lock (TimerLock)
        {
            //1、状态没有初始化过，那么执行命令，然后记录初始化时间位默认状态（sw.Elapsed）,
            //2、上次执行命令时间超过delayMilliseconds，则执行命令，然后记录初始化时间位默认状态（sw.Elapsed）。
            if (_elapsed is null || _sw.Elapsed - _elapsed.Value > time)
            {
                _action();
                _elapsed = _sw.Elapsed;
            }
            else
            {
                // While a timer run is pending, _elapsed lies in the future, so further Posts
                // inside that window are dropped.
                if (_sw.Elapsed < _elapsed.Value)
                {
                    //时间计时器发生意外溢出，不处理
                    return;
                }

                // Example: with a 100 ms delay, a last run at 1000 ms and a Post at 1040 ms, sub
                // is 60 ms. The timer then fires at about 1100 ms, and _elapsed becomes 1100.
                var sub = time - (_sw.Elapsed - _elapsed.Value);
                if (sub > TimeSpan.Zero)
                {
                    Init();
                    _ = _timer.Change(sub, System.Threading.Timeout.InfiniteTimeSpan);
                    _elapsed = time + _elapsed.Value;
                }
                else
                {
                    // Reached only when exactly the delay has passed, since the first branch needs
                    // strictly more.
                    _action();
                    _elapsed = _sw.Elapsed;
                }
            }
        }
    }

    #endregion

    #region Private Methods

    private void Init()
    {
        if (_timer == null)
        {
            // The timer is created once in a stopped state (-1 due time), and Change arms it for
            // each scheduled run. It runs the action on a thread-pool thread outside TimerLock and
            // swallows its exceptions, unlike the direct calls in Post.
            _timer = new(p =>
            {
                try
                {
                    _action();
                }
                catch (Exception ex)
                {
                }
            }, null, -1, -1);
        }
    }

    /// <summary>
    /// Dispose
    /// </summary>
    /// <param name="disposing"></param>
    protected virtual void Dispose(bool disposing)
    {
        if (disposed)
        {
            return;
        }

        if (disposing)
        {
            _timer?.Dispose();
        }

        disposed = true;
    }
    private readonly Action _action;
    ~DelayProcessor()
    {
        Dispose(false);
    }

    #endregion
}
