/*
 * Runs an action repeatedly with a fixed gap between runs rather than at a fixed rate. The timer
 * is one-shot and is re-armed in finally after each run. Exceptions from the action are logged by
 * message only and do not stop the schedule.
 */
using System;
using System.Threading;
using WCATSWPF.Const;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Trade
{
    public class  TimerEx:IDisposable
    {
        private System.Threading.Timer _timer = null;
        public TimerEx(int milliseconds, Action action)
        {
            int t = milliseconds;
            _timer = new System.Threading.Timer(_ =>
            {
                try
                {
                    action.Invoke();
                }
                catch (Exception ex)
                {
                    WHelper.Log(LogLevel.Error, ex.Message);
                }
                finally
                {
                    try
                    {
                        // Re-arming after the run means that, with 1000 ms and an action taking
                        // 300 ms, runs start about 1300 ms apart. After disposal, Change throws
                        // ObjectDisposedException, which the empty catch swallows.
                        _timer?.Change(t, Timeout.Infinite);
                    }
                    catch (Exception)
                    {
                    }

                }
            }, null, t, Timeout.Infinite);
        }


        private bool disposed = false;

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposed)
                return;

            if (disposing)
            {
                // Disposing the timer stops further runs; the finalizer path leaves the timer
                // object alone.
                _timer?.Dispose();
            }

            disposed = true;
        }

        ~TimerEx()
        {
            Dispose(false);
        }
    }
}
