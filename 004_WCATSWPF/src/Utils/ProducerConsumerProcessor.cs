/*
 * Runs a background consumer loop over a BlockingCollection. Callers Post items, and a task
 * started in the constructor takes them one at a time, or in batches, and hands them to a work
 * delegate. The base class holds the queue, the cancellation source and a PollingEvent raised
 * after every loop pass; CompleteAsync uses that event to learn when the queue has drained before
 * it cancels. Cancelling the token ends the loop and, through a registered callback, disposes the
 * processor, which stops further adding. A subclass must call CreateCancellationToken before Post,
 * IsCompleted or any completion method runs, since they all read the cancellation source.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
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
    /// <typeparam name="T"></typeparam>
    public class ProducerConsumerProcessorBase<T> : IDisposable
    {
        /// <summary>
        /// 共享队列属性
        /// </summary>
        public readonly BlockingCollection<T> Collection = new BlockingCollection<T>();

        /// <summary>
        /// 工作任务
        /// </summary>
        protected System.Threading.Tasks.Task _task = null;

        /// <summary>
        /// 工作任务
        /// </summary>
        public Task Task
        {
            get { return _task; }
        }

        /// <summary>
        /// 取消任务标志
        /// </summary>
        protected CancellationTokenSource _cancellationTokenSource = null;

        /// <summary>
        /// Held both while PollingEvent handlers run and while CompleteAsync checks and subscribes,
        /// so no poll can slip in between those two steps.
        /// </summary>
        protected readonly object SyncObject = new object();

        public event System.Action<ProducerConsumerProcessorBase<T>> PollingEvent;

        /// <summary>
        /// The consumer loop calls this after each pass, whether the work succeeded, threw or was
        /// cancelled. Handlers run on the consumer's thread while the lock is held.
        /// </summary>
        protected void OnPolling()
        {
            lock (SyncObject)
            {
                System.Action<ProducerConsumerProcessorBase<T>> handle = PollingEvent;
                if (handle == null)
                {
                    return;
                }
                
                handle(this);
            }
        }

        private bool disposed = false;

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Each call is wrapped on its own, so a failure in one does not skip the other. With
        /// disposing false, as from the finalizer, nothing is released and only the flag is set.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                if (disposing)
                {
                    try
                    {
                        this.Collection.CompleteAdding();
                    }
                    catch (Exception) { }

                    try
                    {
                        this._cancellationTokenSource?.Cancel();
                    }
                    catch (Exception) { }
                }
            }

            this.disposed = true;
        }

        ~ProducerConsumerProcessorBase()
        {
            Dispose(false);
        }

        /// <summary>
        /// 通知完成
        /// </summary>
        /// <param name="timeout">毫秒，-1 代表不设置超时</param>
        /// <returns></returns>
        public async Task CompleteAsync(int timeout = 0)
        {
            // After CompleteAdding, Post ignores new items, but items already queued stay until
            // they are taken. With timeout 0 the token is cancelled at once, so queued items are
            // dropped instead of processed.
            this.Collection.CompleteAdding();
            if (timeout == 0)
            {
                this._cancellationTokenSource.Cancel();
                return;
            }
            var tcs = new TaskCompletionSource<object>();
            Action<ProducerConsumerProcessorBase<T>> handle = null;
            handle = new Action<ProducerConsumerProcessorBase<T>>((obj) =>
            {
                if (this._cancellationTokenSource.IsCancellationRequested || this.Collection.Count == 0)
                {
                    this.PollingEvent -= handle;
                    tcs.TrySetResult(null);
                }
            });
            // The handler runs once under the lock before it subscribes, so a queue that is
            // already empty or cancelled completes the wait at once instead of waiting for the
            // next poll.
            lock (SyncObject)
            {
                handle(this);
                this.PollingEvent += handle;
            }
            await tcs.Task.WithTimeout(TimeSpan.FromMilliseconds(timeout));
            // Once the wait returns, the token is cancelled, which ends the consumer loop and,
            // through the registered callback, disposes the processor.
            this._cancellationTokenSource.Cancel();
        }

        /// <summary>
        /// Stops adding and cancels at once without waiting, so queued items are not processed.
        /// </summary>
        public void Complete()
        {
            this.Collection.CompleteAdding();
            this._cancellationTokenSource.Cancel();
        }

        /// <summary>
        /// 等待完成
        /// </summary>
        /// <param name="timeout">毫秒，-1 代表不设置超时</param>
        /// <returns></returns>
        public async Task WaitComplete(int timeout = -1)
        {
            // Exceptions from the wait and from the consumer task are both swallowed, so the
            // caller sees the same result after a timeout as after a drained queue.
            try
            {
                await CompleteAsync(timeout);
                await this._task;
            }
            catch (Exception) { }
        }

        protected CancellationToken CreateCancellationToken(CancellationToken? cancellationToken)
        {
            // With an outer token the new source is linked to it, so cancelling either one ends
            // the loop.
            this._cancellationTokenSource = cancellationToken == null ? new CancellationTokenSource() : CancellationTokenSource.CreateLinkedTokenSource(cancellationToken.Value);
            return this._cancellationTokenSource.Token;
        }

        /// <summary>
        /// 投递订单
        /// </summary>
        /// <param name="obj">生产的对象</param>
        public void Post(T obj)
        {
            if (this.IsCompleted)
            {
                return;
            }
            this.Collection.Add(obj);
        }

        /// <summary>
        /// 检测是否完成
        /// </summary>
        public bool IsCompleted => this._cancellationTokenSource.IsCancellationRequested || this.Collection.IsAddingCompleted || this.Collection.IsCompleted;
    }

    /// <summary>
    /// 生产者消费者于一体的类，可以连续处理数据
    /// 请注意任务取消异常处理问题
    /// - 这个异常是可以标准忽略的，否则将造成类对象无法释放的问题
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class ProducerConsumerProcessor<T> : ProducerConsumerProcessorBase<T>
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="work">业务消费处理函数，（this，item）</param>
        /// <param name="exceptionAction">异常处理函数</param>
        /// <param name="cancellationToken">取消线程</param>
        public ProducerConsumerProcessor(Action<ProducerConsumerProcessor<T>, T> work, Action<Exception> exceptionAction = null, CancellationToken? cancellationToken = null)
        {
            if (work == null)
            {
                throw new ArgumentNullException("work");
            }
            this.Initialize((ref CancellationToken token) =>
            {
                // Take blocks until an item arrives. On cancellation it throws
                // OperationCanceledException, which ends the loop. The second check skips work for
                // an item taken just as cancellation came.
                T item = this.Collection.Take(token);
                token.ThrowIfCancellationRequested();
                work(this, item);
            }, exceptionAction, cancellationToken);
        }

        private ProducerConsumerProcessor(Action<ProducerConsumerProcessor<T>, IList<T>> work, Action<Exception> exceptionAction = null, CancellationToken? cancellationToken = null, int tryTakeMillisecondsTimeout = 0)
        {
            if (work == null)
            {
                throw new ArgumentNullException("work");
            }
            this.Initialize((ref CancellationToken token) =>
            {
                IList<T> items = new List<T>();
                items.Add(this.Collection.Take(token));
                token.ThrowIfCancellationRequested();
                T item;
                // After one blocking Take, TryTake adds items until none arrives within
                // tryTakeMillisecondsTimeout. With the default 0 only items already queued are
                // added: one taken plus three queued reach work as a single list of four.
                while (this.Collection.TryTake(out item, tryTakeMillisecondsTimeout))
                {
                    items.Add(item);
                }
                token.ThrowIfCancellationRequested();
                work(this, items);
            }, exceptionAction, cancellationToken);
        }
        /// <summary>
        /// The public way to get batch mode, where each pass hands work a list of one or more
        /// items.
        /// </summary>
        public static ProducerConsumerProcessor<T> CreateByMulti(Action<ProducerConsumerProcessor<T>, IList<T>> work, Action<Exception> exceptionAction = null, CancellationToken? cancellationToken = null, int tryTakeMillisecondsTimeout = 0)
        {
            return new ProducerConsumerProcessor<T>(work, exceptionAction, cancellationToken, tryTakeMillisecondsTimeout);
        }


        private void Initialize(ActionRef<CancellationToken> work, Action<Exception> exceptionAction, CancellationToken? cancellationToken)
        {
            CancellationToken token = this.CreateCancellationToken(cancellationToken);
            // Task.Run gets the token, so an already cancelled token keeps the loop from starting.
            this._task = System.Threading.Tasks.Task.Run(() =>
            {
                try
                {
                    while (!token.IsCancellationRequested)
                    {
                        try
                        {
                            // Cancellation is caught and returns normally, so the task ends as
                            // completed instead of cancelled or faulted. Other work exceptions go
                            // to exceptionAction, and the loop moves on to the next item.
                            work(ref token);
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
                            OnPolling();
                        }
                    }
                }
                catch (Exception ex)
                {
                    exceptionAction?.Invoke(ex);
                }
            }, token);


            // On cancellation the processor disposes itself. If the token is already cancelled,
            // Register runs this callback at once.
            token.Register(() =>
            {
                try
                {
                    Dispose();
                }
                catch (Exception) { }
            });
        }
    }
}
