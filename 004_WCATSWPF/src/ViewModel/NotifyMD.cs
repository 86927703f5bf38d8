/*
 * Base class for view models that react to market-data updates for a symbol. An update reaches the
 * virtual OnNotifyMD(BasicMDViewModel) in two ways. Assigning a new non-null MDViewModel calls it
 * directly. The Handler delegate, bound in the constructor to the private overload, casts the
 * sender, raises MDEvent and then calls the same method. Only the Handler path raises MDEvent;
 * assigning the property does not.
 */
using System;
using WCATSWPF.Const;
using WCATSWPF.Contracts;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Analysis;
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel
{
    public class NotifyMD : ViewModelBase, ISymbolMD, IBasicMDViewModel
    {
        private bool disposed = false;

        #region Construction & Destruction

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }


        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                disposed = true;
            }
        }

        ~NotifyMD()
        {
            Dispose(false);
        }

        #endregion

        public bool IsCallDirect { get; set; } = true;
        public NotifyMD()
        {
            // Binding the private overload here lets a market-data source deliver updates through
            // a plain EventHandler, with the BasicMDViewModel passed as the sender.
            Handler = OnNotifyMD;
        }


        #region Property

        protected string _Symbol;
        public string Symbol
        {
            get { return _Symbol; }
            set
            {
                if (_Symbol != value)
                {
                    _Symbol = value;
                    OnPropertyChanged("Symbol");
                }
            }
        }

        protected BasicMDViewModel _MDViewModel;

        public BasicMDViewModel MDViewModel
        {
            get
            {
                return _MDViewModel;
            }
            set
            {
                if (_MDViewModel != value)
                {
                    _MDViewModel = value;
                    OnPropertyChanged(nameof(this.MDViewModel));
                    // Clearing the property to null raises the property change but sends no update
                    // to subclasses.
                    if (value != null)
                        OnNotifyMD(value);
                }
            }
        }

        public event Action<BasicMDViewModel> MDEvent;

        public EventHandler Handler { get; set; }
        void OnNotifyMD(object sender, EventArgs e)
        {
            try
            {
                // A sender that is not a BasicMDViewModel fails this cast. That exception, and any
                // thrown by MDEvent subscribers or by overrides, is swallowed, so nothing reaches
                // whoever invoked Handler.
                var md = (BasicMDViewModel)sender;
                this.MDEvent?.Invoke(md);
                OnNotifyMD(md);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// update Data after mdupdate event
        /// </summary>
        /// <param name="md"></param>
        public virtual void OnNotifyMD(BasicMDViewModel md)
        {

        }
        #endregion
    }
}
