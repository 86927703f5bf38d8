/*
 * Limits how often async queries run. ElapseEnter is a gate that lets a caller in only when the
 * interval has passed since the previous call left or, while a call is still inside, since that
 * call entered. The two IntervalLimitFunc classes pass a query through that gate and may cache its
 * result. DoFunc tries the gate: on success it returns fresh data. When the gate is closed it
 * returns the cached value if there is one, or else waits a second and tries again, up to 120
 * times. A failed query or a missing function returns the cache at once. Every admitted Enter is
 * paired with Exist in a finally block.
 */
using System;
using System.Collections.Concurrent;
using System.Threading.Tasks;

namespace WCATSWPF.Common {
internal class ElapseEnter {
    /// <summary>
    /// Static, so every ElapseEnter in the process shares this lock, although each keeps its own
    /// timing state.
    /// </summary>
    private static readonly object _Lock = new object();
    private TimeSpan _Interval;
    /// <summary>
    /// Stopwatch time of the last Exist that followed an entry.
    /// </summary>
    private TimeSpan _Last;
    private bool _IsEntered;
    /// <summary>
    /// Stopwatch time of the most recent admitted entry.
    /// </summary>
    private TimeSpan _EnterTime;
    private readonly System.Diagnostics.Stopwatch _Sw = System.Diagnostics.Stopwatch.StartNew();

    /// <summary>
    /// 不超时的限制
    /// </summary>
    /// <param name="msInterval">不超时的时间间隔(毫秒)</param>
    public ElapseEnter(int msInterval) {
        _Interval = TimeSpan.FromMilliseconds(msInterval);
    }

    /// <summary>
    /// 作为可进入方法的初值
    /// </summary>
    private bool _IsInitStatus = true;

    /// <summary>
    /// 尝试进入
    /// </summary>
    /// <returns>是否进入</returns>
    public bool Enter() {
        try {
            System.Threading.Monitor.Enter(_Lock);
            // The first call is always admitted, whatever the interval.
            if (this._IsInitStatus) {
                this._IsInitStatus = false;
                _IsEntered = true;
                _EnterTime = _Sw.Elapsed;
                return true;
            }
            if (_IsEntered) {
                // A call is still inside, and a second caller gets in once the interval has passed
                // since that entry. For example, with 1000 ms, entered at 0 and still running at
                // 1200, the caller at 1200 is admitted and _EnterTime moves to 1200. Overlapping
                // callers share one _IsEntered flag, so the first Exist clears it.
                if (_Sw.Elapsed - _EnterTime >= _Interval) {
                    _EnterTime = _Sw.Elapsed;
                    return true;
                }
                else
                    return false;
            }
            else {
                // Nothing is inside, so entry needs the interval to have passed since the last
                // exit: after an exit at 3000 with 1000 ms, Enter at 3500 returns false and at
                // 4000 returns true.
                var v = _Sw.Elapsed - _Last >= _Interval;
                _IsEntered = v;
                if (_IsEntered) {
                    _EnterTime = _Sw.Elapsed;
                }

                return v;
            }
        }
        finally {
            System.Threading.Monitor.Exit(_Lock);
        }
    }

    /// <summary>
    /// Only records an exit when an entry is open; extra calls do nothing.
    /// </summary>
    public void Exist() {
        try {
            System.Threading.Monitor.Enter(_Lock);
            if (_IsEntered) {
                _Last = _Sw.Elapsed;
                _IsEntered = false;
            }
        }
        finally {
            System.Threading.Monitor.Exit(_Lock);
        }
    }

    /// <summary>
    /// Unlike Enter, this returns false whenever a call is inside, even if the interval since that
    /// entry has passed.
    /// </summary>
    public bool CanEnter() {
        try {
            System.Threading.Monitor.Enter(_Lock);
            if (this._IsInitStatus) {
                return true;
            }
            return !_IsEntered && _Sw.Elapsed - _Last >= _Interval;
        }
        finally {
            System.Threading.Monitor.Exit(_Lock);
        }
    }
}
public class IntervalLimitFunc<TResult>
  where TResult : class, new() {
    private ElapseEnter _Enter;
    private Func<Task<TResult>> _QueryFunc;
    private TResult _Data;
    /// <summary>
    /// When false, _Data stays null, so a gated DoFunc keeps waiting and retrying instead of
    /// returning early.
    /// </summary>
    private bool _NeedCache = true;
    public IntervalLimitFunc(int msInterval, Func<Task<TResult>> func, bool cacheData = true) {
        _Enter = new ElapseEnter(msInterval);
        _QueryFunc = func;
        _NeedCache = cacheData;
    }

    public async Task<TResult> DoFunc() {
        // At up to 120 one-second waits, one call can take about two minutes when the gate stays
        // closed.
        int times = 120;
        do {
            var r = await this.TryUpdate();
            if (r.Item1 == FuncResultType.Success) {
                return r.Item2;
            }
            else if (r.Item1 == FuncResultType.NeedWait) {
                // A cached value ends the wait at once, so a gated caller gets slightly old data
                // instead of blocking.
                if (_Data != null) {
                    break;
                }
                await Task.Delay(1000);
                times--;
            }
            else
                break;
        } while (times > 0);
        // Reached after a failure, a missing function, a gated call with cache, or all retries
        // used up; returns the last cached data, which may be null.
        return _Data;
    }

    public TResult Cache {
        get {
            return _Data;
        }
    }


    private async Task<Tuple<FuncResultType, TResult>> TryUpdate() {
        if (_QueryFunc == null) {
            return new Tuple<FuncResultType, TResult>(FuncResultType.NoneFunc, default(TResult));
        }
        if (_Enter.Enter()) {
            var ur = FuncResultType.Success;
            TResult data = default(TResult);
            try {
                // Only a successful query replaces the cache, and a null result replaces it too; a
                // throwing query leaves the old cache in place.
                data = await _QueryFunc();
                if (_NeedCache)
                    _Data = data;
            }
            catch (Exception) {
                // The exception is swallowed and reported only as Failed.
                ur = FuncResultType.Failed;
                data = default(TResult);
            }
            finally {
                // Runs even when the query throws, so the gate always records the exit and later
                // callers are not shut out.
                _Enter.Exist();
            }
            return new Tuple<FuncResultType, TResult>(ur, data);
        }
        else {
            return new Tuple<FuncResultType, TResult>(FuncResultType.NeedWait, default(TResult));
        }

    }

    public bool IsLimited() {
        return !_Enter.CanEnter();
    }
}

/// <summary>
/// One gate serves every key, so a query for one key also holds back queries for all other keys,
/// while results are cached per key.
/// </summary>
public class IntervalLimitFunc<TKey, TResult>
   where TResult : class, new() {
    private ElapseEnter _Enter;

    private ConcurrentDictionary<TKey, TResult> _CacheData = new ConcurrentDictionary<TKey, TResult>();

    private bool _NeedCache = true;
    public IntervalLimitFunc(int msInterval, bool cacheData = true) {
        _Enter = new ElapseEnter(msInterval);
        _NeedCache = cacheData;
    }

    public async Task<TResult> DoFunc(TKey key, Func<Task<TResult>> func) {
        int times = 120;
        do {
            var r = await this.TryDoFunc(key, func);
            if (r.Item1 == FuncResultType.Success) {
                return r.Item2;
            }
            else if (r.Item1 == FuncResultType.NeedWait) {
                // Only a cache for this same key stops the waiting.
                if (this.HasCache(key)) {
                    break;
                }

                await Task.Delay(1000);
                times--;
            }
            else
                break;
        } while (times > 0);
        return this.Cache(key);
    }

    public bool HasCache(TKey key) {
        // Null keys are never cached, so they always count as having no cache.
        return key != null && _CacheData.ContainsKey(key);
    }

    public TResult Cache(TKey key) {
        if (key != null && _CacheData.ContainsKey(key)) {
            return _CacheData[key];
        }
        return default(TResult);
    }

    private async Task<Tuple<FuncResultType, TResult>> TryDoFunc(TKey key, Func<Task<TResult>> func) {
        if (func == null) {
            return new Tuple<FuncResultType, TResult>(FuncResultType.NoneFunc, default(TResult));
        }
        if (_Enter.Enter()) {
            var ur = FuncResultType.Success;
            TResult data = default(TResult);
            try {
                data = await func();

                // Results for a null key are returned but never stored.
                if (_NeedCache && key != null)
                    _CacheData[key] = data;
            }
            catch (Exception) {
                ur = FuncResultType.Failed;
                data = default(TResult);
            }
            finally {
                _Enter.Exist();
            }
            return new Tuple<FuncResultType, TResult>(ur, data);
        }
        else {
            return new Tuple<FuncResultType, TResult>(FuncResultType.NeedWait, default(TResult));
        }

    }

    public bool IsLimited() {
        return !_Enter.CanEnter();
    }
}
}
