/*
 * Runs the same consumer loop with asynchronous work: each pass awaits work's Task before taking
 * the next item, so items are still handled one pass at a time. Setup is split into creating the
 * token and InitTask, so a subclass can build state from the token before the loop starts.
 * TaskSpeedLimitProcessor does this to put a TaskSpeedLimit in front of each item. TaskSpeedLimit,
 * serialized by a semaphore, lets calls through in groups of at most maxProcessingTimes and delays
 * the call that fills a group until the interval since the group began has passed.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using WCATSWPF.Common;

namespace WCATSWPF.Utils
{
    /// <summary>
    /// 生产者消费者于一体的类，可以连续处理数据
    /// 请注意任务取消异常处理问题
    /// - 这个异常是可以标准忽略的，否则将造成类对象无法释放的问题
    /// </summary>
    /// <typeparam name="T">消费对象</typeparam>
    public class ProducerConsumerProcessorTask<T> : ProducerConsumerProcessorBase<T>
    {
        /// <summary>
        /// Leaves the token and the task unset, so a subclass using this constructor must call
        /// CreateCancellationToken and InitTask itself before anything is posted.
        /// </summary>
        public ProducerConsumerProcessorTask()
        {

        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="work">业务消费处理函数，（this，item）</param>
        /// <param name="exceptionAction">异常处理函数</param>
        /// <param name="cancellationToken">取消线程</param>
        public ProducerConsumerProcessorTask(Func<ProducerConsumerProcessorTask<T>, T, Task> work, Action<Exception> exceptionAction = null, CancellationToken? cancellationToken = null)
        {
            if (work == null)
            {
                throw new ArgumentNullException("work");
            }
            this.Initialize(async (token) =>
            {
                // Take blocks the pool thread while the queue is empty. On cancellation it throws
                // OperationCanceledException, which ends the loop.
                var item = this.Collection.Take(token);
                token.ThrowIfCancellationRequested();
                await work(this, item);
            }, exceptionAction, cancellationToken);
        }

        private ProducerConsumerProcessorTask(Func<ProducerConsumerProcessorTask<T>, IList<T>, Task> work, Action<Exception> exceptionAction = null, CancellationToken? cancellationToken = null, int tryTakeMillisecondsTimeout = 0)
        {
            if (work == null)
            {
                throw new ArgumentNullException("work");
            }
            this.Initialize(async (token) =>
            {
                IList<T> items = new List<T>();
                items.Add(this.Collection.Take(token));
                token.ThrowIfCancellationRequested();
                T item;
                // Same drain as the synchronous batch mode: with a timeout of 0 and two more items
                // queued, work gets a list of three.
                while (this.Collection.TryTake(out item, tryTakeMillisecondsTimeout))
                {
                    items.Add(item);
                }
                token.ThrowIfCancellationRequested();
                await work(this, items);
            }, exceptionAction, cancellationToken);
        }
        public static ProducerConsumerProcessorTask<T> CreateByMulti(Func<ProducerConsumerProcessorTask<T>, IList<T>, Task> work, Action<Exception> exceptionAction = null, CancellationToken? cancellationToken = null, int tryTakeMillisecondsTimeout = 0)
        {
            return new ProducerConsumerProcessorTask<T>(work, exceptionAction, cancellationToken, tryTakeMillisecondsTimeout);
        }

        protected void Initialize(Func<CancellationToken, Task> work, Action<Exception> exceptionAction, CancellationToken? cancellationToken)
        {
            CancellationToken token = this.CreateCancellationToken(cancellationToken);
            InitTask(work, exceptionAction, token);
        }

        /// <summary>
        /// 初始化任务
        /// </summary>
        /// <param name="work"></param>
        /// <param name="exceptionAction"></param>
        /// <param name="token"></param>
        protected void InitTask(Func<CancellationToken, Task> work, Action<Exception> exceptionAction, CancellationToken token)
        {
            // Task.Run with an async lambda returns a task for the whole loop, so _task completes
            // only when the loop ends, and WaitComplete awaits that.
            this._task = System.Threading.Tasks.Task.Run(async () =>
            {
                try
                {
                    while (!token.IsCancellationRequested)
                    {
                        try
                        {
                            // As in the synchronous processor, cancellation ends the loop normally
                            // and other exceptions go to exceptionAction. OnPolling runs after
                            // every pass.
                            await work(token);
                        }
                        catch (OperationCanceledException)//处理取消异常的标准方案
                        {
                            return;
                        }
                        catch (Exception ex)
                        {
                            exceptionAction?.Invoke(ex);
                        }
                        finally
                        {
                            this.OnPolling();
                        }
                    }
                }
                catch (Exception ex)
                {
                    exceptionAction?.Invoke(ex);
                }
            }, token);


            token.Register(() =>
            {
                try
                {
                    this.Dispose();
                }
                catch (Exception) { }
            });
        }
    }

    /// <summary>
    /// Like ProducerConsumerProcessorTask, but each item waits on a TaskSpeedLimit before its work
    /// runs; by default at most 5 items a second, the CATS request limit.
    /// </summary>
    public class TaskSpeedLimitProcessor<T> : ProducerConsumerProcessorTask<T>
    {
        private readonly TaskSpeedLimit _taskSpeedLimit;

        public TaskSpeedLimitProcessor(Func<ProducerConsumerProcessorTask<T>, T, Task> work, double intervalMilliseconds = 1000, int maxProcessingTimes = 5, Action<Exception> exceptionAction = null, CancellationToken? cancellationToken = null)
        {
            if (work == null)
            {
                throw new ArgumentNullException("work");
            }
            // One token drives both the limiter and the loop, so cancelling it also aborts a delay
            // inside LimitAsync.
            var token = this.CreateCancellationToken(cancellationToken);
            this._taskSpeedLimit = new TaskSpeedLimit(intervalMilliseconds, maxProcessingTimes, token);
            this.InitTask(async (token) =>
            {
                var item = this.Collection.Take(token);
                token.ThrowIfCancellationRequested();
                // The limit applies after an item is taken and before its work runs, so a delay
                // holds that item while later items stay queued.
                await this._taskSpeedLimit.LimitAsync();
                await work(this, item);
            }, exceptionAction, token);
        }
    }

    public class TaskSpeedLimit
    {
        /// <summary>
        /// Only one caller at a time runs LimitCoreAsync, so _index and _sw are not updated
        /// concurrently.
        /// </summary>
        private readonly SemaphoreSlim _semaphore = new SemaphoreSlim(1, 1);
        private readonly int _maxProcessingTimes;
        private readonly CancellationToken _cancellationToken;
        private readonly Stopwatch _sw = Stopwatch.StartNew();
        private readonly TimeSpan _interval;
        /// <summary>
        /// -1 means no call yet. Otherwise this counts the calls in the current group, and it is
        /// reset to 0 when a group fills.
        /// </summary>
        private volatile int _index = -1;

        public TaskSpeedLimit(double intervalMilliseconds, int maxProcessingTimes, CancellationToken cancellationToken)
        {
            // Both values must be positive, and either one at zero or below throws a plain
            // Exception naming it.
            if (intervalMilliseconds <= 0)
            {
                throw new Exception("intervalMilliseconds");
            }
            if (maxProcessingTimes <= 0)
            {
                throw new Exception("maxProcessingTimes");
            }
            this._interval = TimeSpan.FromMilliseconds(intervalMilliseconds);
            this._maxProcessingTimes = maxProcessingTimes;
            this._cancellationToken = cancellationToken;
        }

        public async Task LimitAsync()
        {
            bool acquired = false;
            try
            {
                // If cancellation comes during the wait, WaitAsync throws, acquired stays false,
                // and the semaphore is not released.
                acquired = await this._semaphore.WaitAsync(-1, this._cancellationToken);
                await this.LimitCoreAsync();
            }
            catch (Exception)
            {
            }
            finally
            {
                if (acquired)
                {
                    this._semaphore.Release();
                }
            }
            // The empty catch swallows every failure, including a cancelled delay. This line turns
            // a cancelled token back into OperationCanceledException, while other failures return
            // normally.
            this._cancellationToken.ThrowIfCancellationRequested();
        }

        private async Task LimitCoreAsync()
        {
            // With a limit of one, each call waits out the rest of the interval since the previous
            // call. With 1000 ms and a call 300 ms after the last, it waits 700 ms, and a call
            // more than 1000 ms later passes at once.
            if (this._maxProcessingTimes == 1)
            {
                if (this._index == -1)
                {
                    this._index = 0;
                    this._sw.Restart();
                }
                else
                {
                    var ts = this._interval - this._sw.Elapsed;
                    if (ts > TimeSpan.Zero)
                    {
                        await Task.Delay(ts, this._cancellationToken);
                    }
                    this._sw.Restart();
                }
            }
            else
            {
                TimeSpan? tsLeft = null;//剩余的时间
                if (this._index == -1)
                {
                    this._index = 1;
                    this._sw.Restart();
                }
                else if (this._index == 0)
                {
                    // Index 0 means a batch just ended. Timing restarts at this first call of the
                    // new window.
                    this._index += 1;
                    TimeSpan ts = this._interval - this._sw.Elapsed;
                    if (ts > TimeSpan.Zero)//证明剩余时间不超过设定时间，但 _index != this._maxProcessingTimes
                    {
                        this._sw.Restart();//从新计时
                    }
                    else
                    {
                        this._sw.Restart();
                    }
                }
                else
                {
                    // With 1000 ms and 5: calls 1 to 4 pass at once as the index goes 1 to 4. Call
                    // 5 sets the index to 0 and, 200 ms into the group, waits 800 ms and then
                    // restarts timing. Call 6 opens the next group at index 1.
                    if ((++this._index) >= this._maxProcessingTimes)
                    {
                        //延时
                        this._index = 0;
                        tsLeft = this._interval - this._sw.Elapsed;//剩余的时间
                        if (tsLeft <= TimeSpan.Zero)
                        {
                            tsLeft = null;
                        }
                    }
                }
                // Only the call that filled the group waits. If the interval had already passed,
                // tsLeft was cleared and there is neither a delay nor a restart.
                if (tsLeft != null)//需要延迟处理
                {
                    await Task.Delay(tsLeft.Value, this._cancellationToken);
                    this._sw.Restart();
                }
            }
        }
    }
}
