/*
 * Holds the latest market data for one symbol as bindable properties, and each setter raises a
 * change notification only when UIPrice's or UICjl's != reports a difference. The Zjcj setter also
 * compares the old and new values to set LatestUpdateIncreaseState, then raises ZjcjUpdatedEvent.
 * Two separate WeakReferenceEventWrapper instances hold two independent groups of listeners.
 * NotifyUpdate invokes only the handlers added through RegisterWeakRefreshEvent, and
 * NotifyUpdateSync invokes only those added through RegisterEvent.
 */
namespace WCATSWPF.ViewModel.Analysis
{
    using System;
    using System.Windows;

    using WCATSWPF.Common;

    public class BasicMDViewModel : BaseViewModel
    {
        /// <summary>
        /// Raised after every accepted Zjcj change, once both the Zjcj notification and the
        /// LatestUpdateIncreaseState update have run.
        /// </summary>
        public event EventHandler ZjcjUpdatedEvent;

        /// <summary>
        /// Adds the handler to _EventWrapper, so NotifyUpdate calls it and NotifyUpdateSync does
        /// not.
        /// </summary>
        public void RegisterWeakRefreshEvent(EventHandler handler)
        { _EventWrapper.RegisterHandler(handler); }

        public void UnRegisterWeakRefreshEvent(EventHandler handler)
        { _EventWrapper.UnRegisterHandler(handler); }

        private WeakReferenceEventWrapper _EventWrapper = new WeakReferenceEventWrapper();

        /// <summary>
        /// Kept apart from _EventWrapper so that NotifyUpdate and NotifyUpdateSync each reach only
        /// their own listeners.
        /// </summary>
        private WeakReferenceEventWrapper _Event = new WeakReferenceEventWrapper();

        #region properties

        private UIPrice _zrsp;
        public UIPrice Zrsp
        {
            get { return _zrsp; }
            set
            {
                if (_zrsp != value)
                {
                    _zrsp = value;
                    OnPropertyChanged("Zrsp");
                }
            }
        }

        private UIPrice _zjcj;
        public UIPrice Zjcj
        {
            get { return _zjcj; }
            set
            {
                if (_zjcj != value)
                {
                    // intOld stays 0 when the old or the new value is null, or when either one is
                    // NaN. Otherwise it is 1 when the new value is strictly higher, for example
                    // 10.2 then 10.5. It is -1 for any other pair, equal values included.
                    int intOld = 0;
                    if (_zjcj != null)
                    {
                        if (value != null)
                        {
                            if (!double.IsNaN(_zjcj.Value) && !double.IsNaN(value.Value))
                            {
                                intOld = _zjcj.Value < value.Value ? 1 : -1;
                            }
                        }
                    }

                    _zjcj = value;

                    // Zjcj is announced before LatestUpdateIncreaseState changes, so a listener
                    // that reads the state inside the Zjcj notification still sees the previous
                    // direction.
                    OnPropertyChanged("Zjcj");

                    // The state setter notifies only when the number changes, so two rises in a
                    // row raise a single LatestUpdateIncreaseState notification.
                    LatestUpdateIncreaseState = intOld;

                    // The null check skips the call when nothing is subscribed.
                    if (ZjcjUpdatedEvent != null)
                        ZjcjUpdatedEvent(this, new EventArgs());
                }
            }
        }

        private UICjl _cjsl;
        public UICjl Cjsl
        {
            get { return _cjsl; }
            set
            {
                if (_cjsl != value)
                {
                    _cjsl = value;
                    OnPropertyChanged("Cjsl");
                }
            }
        }

        private UICjl _cjje;
        public UICjl Cjje
        {
            get { return _cjje; }
            set
            {
                if (_cjje != value)
                {
                    _cjje = value;
                    OnPropertyChanged("Cjje");
                }
            }
        }

        private UIPrice _Cjjj;
        public UIPrice Cjjj
        {
            get { return _Cjjj; }
            set
            {
                if (_Cjjj != value)
                {
                    _Cjjj = value;
                    OnPropertyChanged("Cjjj");
                }
            }
        }

        private UIPrice _zd;
        public UIPrice ZD
        {
            get { return _zd; }
            set
            {
                if (_zd != value)
                {
                    _zd = value;
                    OnPropertyChanged("ZD");
                }
            }
        }

        private UIPrice _zdf;
        public UIPrice ZDF
        {
            get { return _zdf; }
            set
            {
                if (_zdf != value)
                {
                    _zdf = value;
                    OnPropertyChanged("ZDF");
                }
            }
        }

        /// <summary>
        /// 最近NotifyUpdate 时，价升（1），价平（0），价降（-1）
        /// </summary>
        private int _LatestUpdateIncreaseState;
        public int LatestUpdateIncreaseState
        {
            get { return _LatestUpdateIncreaseState; }
            set
            {
                if (_LatestUpdateIncreaseState != value)
                {
                    _LatestUpdateIncreaseState = value;
                    OnPropertyChanged("LatestUpdateIncreaseState");
                }
            }
        }

        public string SymbolFull { get; set; }

        #endregion
        
        public BasicMDViewModel(string symbolFull)
        {
            // SymbolFull is an auto-property with a public setter, so a later change to it raises
            // no notification.
            SymbolFull = symbolFull;
        }

        public void NotifyUpdate()
        {
            // Raises a fresh EventArgs on every call, even when no property has changed.
            _EventWrapper.DoHandler(this, new EventArgs());
        }

        public void RegisterEvent(EventHandler handler)
        { _Event.RegisterHandler(handler); }

        public void UnRegisterEvent(EventHandler handler)
        { _Event.UnRegisterHandler(handler); }

        public void NotifyUpdateSync()
        {
            // Uses the _Event group filled by RegisterEvent, not the group used by NotifyUpdate.
            _Event.DoHandler(this, new EventArgs());
        }
    }
}
