using System;

namespace WCATSWPF.ViewModel
{
    /// <summary>
    /// Handle returned by BusyViewModel.Reset. Disposing only marks it disposed and does not close
    /// the indicator.
    /// </summary>
    public class BusyToken : IDisposable
    {
        readonly object Lock = new object();
        private bool disposed;
        private BusyViewModel busyViewModel;
        private long v;

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (this.disposed)
                return;

            // Indicate that the instance has been disposed.
            this.disposed = true;
        }

        ~BusyToken()
        {
            // Because this class does not own any unmanaged resources
            // this Destructor should not be needed.
            // It is provided in the interest of defensive coding.
            this.Dispose(false);
        }

        public BusyToken(BusyViewModel busyViewModel, long v)
        {
            this.busyViewModel = busyViewModel;
            this.v = v;
        }

        /// <summary>
        /// Closes the indicator only if no newer Reset happened since this token was issued. For
        /// example, token 3 is ignored once the model is at 4. After one close, the reference is
        /// dropped, so later calls do nothing.
        /// </summary>
        public void Close()
        {
            var model = this.busyViewModel;
            lock (this.Lock)
            {
                if (model != null && this.v == model.Token)
                {
                    model.Close();
                    this.busyViewModel = null;
                }
            }
        }
    }
}
