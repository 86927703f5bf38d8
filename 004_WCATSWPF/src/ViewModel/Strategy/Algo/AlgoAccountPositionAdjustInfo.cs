/*
 * Abstract base for position-adjust data that keeps its target list in step with a market-data
 * subscription and a one-second timer. Setting SymbolFull drops the old snapshot subscription and
 * refresh handler, then subscribes to the new symbol and stores the result in MD. Subclasses
 * supply BuildTargetInfo, which runs whenever SymbolFull or TradeSide changes and on every timer
 * tick. OnMDUpdate is their hook for market-data refreshes. Dispose releases the subscription and
 * stops the timer, and until it is called the timer keeps rebuilding the targets every second.
 */
using System;
using System.Collections.Generic;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.ViewModel.Analysis;

namespace WCATSWPF.ViewModel.Strategy.Algo
{
    public abstract class AlgoAccountPositionAdjustInfo : BindableBase
    {
        /// <summary>
        /// One delegate instance is kept for the object's lifetime, so the handler registered on an
        /// MD can be passed back unchanged when unregistering.
        /// </summary>
        private EventHandler _MDUpdateHandler;
        private System.Windows.Threading.DispatcherTimer _Timer;
        private bool disposed;

        /// <summary>
        /// Guarded by disposed, so a repeat call returns at once without reaching base.Dispose
        /// again.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposed)
                return;
            if (disposing)
            {
                if (MD != null)
                {
                    CATSMDSnapshotAdapter.UnSubCommonMD(MD);
                    MD.UnRegisterWeakRefreshEvent(_MDUpdateHandler);
                }

                if (_Timer != null)
                {
                    _Timer.Stop();   
                    _Timer = null;
                }
            }

            this.disposed = true;
            base.Dispose(disposing);
        }

        private List<AlgoTargetInfo> _TargetInfos = null;
        public List<AlgoTargetInfo> TargetInfos
        {
            get { return _TargetInfos; }
            set
            {
                if (_TargetInfos != value)
                {
                    _TargetInfos = value;
                    OnPropertyChanged(nameof(TargetInfos));
                }
            }
        }

        private string _SymbolFull = string.Empty;
        public string SymbolFull
        {
            get
            {
                return _SymbolFull;
            }
            set
            {
                if (_SymbolFull != value)
                {
                    _SymbolFull = value;
                    OnPropertyChanged(nameof(SymbolFull));
                    // The change notification for SymbolFull has already fired above, so
                    // BuildTargetInfo runs against the previous MD before this swap.
                    if (this.MD != null)
                    {
                        CATSMDSnapshotAdapter.UnSubCommonMD(this.MD);
                        this.MD.UnRegisterWeakRefreshEvent(_MDUpdateHandler);
                    }
                    // Setting MD raises its own change notification. The new snapshot is
                    // registered with the same refresh delegate, so OnMDUpdate follows the current
                    // symbol.
                    this.MD = CATSMDSnapshotAdapter.SubCommonMD(_SymbolFull);
                    this.MD.RegisterWeakRefreshEvent(_MDUpdateHandler);
                }
            }
        }

        private string _TradeSide = string.Empty;
        public string TradeSide
        {
            get { return _TradeSide; }
            set
            {
                if (_TradeSide != value)
                {
                    _TradeSide = value;
                    OnPropertyChanged(nameof(TradeSide));
                }
            }
        }

        private BasicMDViewModel _MD = null;
        public BasicMDViewModel MD
        {
            get { return _MD; }
            set
            {
                if (_MD != value)
                {
                    _MD = value;
                    OnPropertyChanged(nameof(MD));
                }
            }
        }

        public AlgoAccountPositionAdjustInfo()
        {
            this.TargetInfos = new List<AlgoTargetInfo>();
            this._MDUpdateHandler = new EventHandler(MDUpdateHandler);

            PropertyChanged += AlgoAccountPositionAdjustInfo_PropertyChanged;

            // A DispatcherTimer ticks on the dispatcher of the thread running this constructor, so
            // the object should be constructed on the UI thread. It keeps ticking until Dispose
            // stops it.
            _Timer = new System.Windows.Threading.DispatcherTimer();
            _Timer.Interval = TimeSpan.FromSeconds(1);
            _Timer.Tick += (sender, e) => { OnTimer(); };
            _Timer.Start();
        }

        private void MDUpdateHandler(object sender,EventArgs e)
        {
            OnMDUpdate();
        }

        private void AlgoAccountPositionAdjustInfo_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(SymbolFull))
            {
                this.BuildTargetInfo();
            }
            else if (e.PropertyName == nameof(TradeSide))
            {
                this.BuildTargetInfo();
            }
        }

        protected virtual void OnTimer()
        {
            this.BuildTargetInfo();
        }

        public abstract void BuildTargetInfo();

        public virtual void OnMDUpdate()
        {
            
        }
    }
}
