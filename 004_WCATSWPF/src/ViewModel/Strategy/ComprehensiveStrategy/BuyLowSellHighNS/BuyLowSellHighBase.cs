/*
 * Abstract view model that turns an IsAuto switch into calls to the subclass hooks Start and
 * CloseAsync, validating through the BuyLowSellHigh object given to the constructor. Turning auto
 * on runs Check, raises IsAutoChangingEvent, then calls Start. Turning it off, or any exception
 * along the way, goes through Close, which clears IsEnabled before calling CloseAsync. Dispose
 * also runs Close, and does so only once.
 */
using System.Windows.Input;
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.Strategy.ComprehensiveStrategy.BuyLowSellHighNS
{
    public abstract class BuyLowSellHighBase : ViewModelBase, IDisposable
    {
        protected bool _IsEnabled = true;
        public bool IsEnabled
        {
            get => _IsEnabled;
            set
            {
                if (_IsEnabled != value)
                {
                    _IsEnabled = value;
                    OnPropertyChanged("IsEnabled");
                }
            }
        }
        /// <summary>
        /// Raised after Check passes and before Start. It carries the old and new IsAuto values, so
        /// a handler can still see the value before the change.
        /// </summary>
        public event PropertyChangingEvent<BuyLowSellHighBase, bool> IsAutoChangingEvent;
        protected bool _IsAuto;
        public bool IsAuto
        {
            get => _IsAuto;
            set
            {
                try
                {
                    if (value)
                    {
                        // Check runs first so an invalid setup throws before any handler or Start
                        // runs. In that case the catch below calls Close and _IsAuto keeps its old
                        // value.
                        Check();
                        IsAutoChangingEvent?.Invoke(this, _IsAuto, value);
                        Start();
                    }
                    else
                    {
                        Close();
                    }
                    // The value is stored only after Start or Close has returned. A throwing Start
                    // therefore leaves IsAuto unchanged and the UI is not notified.
                    if (_IsAuto != value)
                    {
                        _IsAuto = value;
                        OnPropertyChanged("IsAuto");
                    }

                }
                catch (Exception ex)
                {
                    Close();
                    MessageBoxUtils.WPFMessageBox.ShowError(ex);
                }
                finally
                {
                    // Runs on success and on failure, so command CanExecute states are queried
                    // again after every attempt to toggle.
                    CommandManager.InvalidateRequerySuggested();
                }
            }
        }

        protected abstract void Start();

        public virtual void Check()
        {
            buyLowSellHigh.OptionalStock.Check();
        }

        /// <summary>
        /// Sets IsEnabled to false before calling CloseAsync. The subclass decides what it does and
        /// whether the work finishes later.
        /// </summary>
        public void Close()
        {
            IsEnabled = false;
            CloseAsync();
        }

        protected abstract void CloseAsync();

        private BuyLowSellHigh buyLowSellHigh;
        public BuyLowSellHigh BuyLowSellHigh => buyLowSellHigh;
        private bool disposed = false;

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // The disposed flag makes repeated Dispose calls, and the finalizer after an explicit
            // Dispose, do nothing.
            if (disposed) return;

            // Close is only called on the explicit Dispose path. The finalizer passes false and
            // skips it.
            if (disposing)
            {
                Close();
            }
            disposed = true;
        }

        ~BuyLowSellHighBase()
        {
            Dispose(false);
        }

        public BuyLowSellHighBase(BuyLowSellHigh buyLowSellHigh)
        {
            this.buyLowSellHigh = buyLowSellHigh;
        }
    }
}
