/*
 * Holds one symbol's market-data fields as bindable properties for the WPF view. The constructor
 * fixes SymbolFull, IsRestricted and IsBJSymbol from helper lookups, and callers then assign the
 * remaining properties one at a time. Each setter stores the value and calls OnPropertyChanged
 * only when the new value differs under !=, so assigning the same value again raises nothing.
 * Zjcj, ZTJ, DTJ and IOPV also fire their own EventHandler fields, and Zjcj derives
 * LatestUpdateIncreaseState from its old and new values. A separate refresh signal runs only when
 * NotifyUpdate is called, never from a setter.
 */
using System;


using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.Helper;


namespace WCATSWPF.ViewModel {
    public class CommonMDViewModel : BindableBase {
        /// <summary>
        /// Computed once in the constructor from Analysis.MDRestriction and never changed
        /// afterwards, because the setter is private and no other member assigns it.
        /// </summary>
        public bool IsRestricted {
            get;
            private set;
        }

        public string SymbolFull { get; set; }

        public CommonMDViewModel(string symbolFull) {
            SymbolFull = symbolFull;
            // A restricted symbol only gets a logged warning here; none of the setters checks
            // IsRestricted, so restricted symbols still accept every update.
            IsRestricted = Analysis.MDRestriction.Singleton.IsRestricted(symbolFull);
            if (IsRestricted) {
                WHelper.AppendEventLog(LogLevel.Warn, symbolFull + " is restricted to sub marketdata");
            }
            // IsBJSymbol goes through its public setter, so it raises a change notification when
            // the helper returns true, while IsRestricted, set through its auto-property setter,
            // raises none.
            IsBJSymbol = WHelper.IsBJSymbol(symbolFull);
        }
        #region Property

        private int _Time;

        public int Time {
            get { return _Time; }
            set { if (_Time != value) { _Time = value; OnPropertyChanged("Time"); } }
        }

        /// <summary>
        /// Every property in this region follows the same pattern: the string passed to
        /// OnPropertyChanged must match the property name exactly, since WPF bindings listen by
        /// name, so renaming a property without its string silently stops view updates.
        /// </summary>
        private UIPrice _zrsp;

        public UIPrice Zrsp {
            get { return _zrsp; }
            set { if (_zrsp != value) { _zrsp = value; OnPropertyChanged("Zrsp"); } }
        }

        private UIPrice _jrkp;

        public UIPrice Jrkp {
            get { return _jrkp; }
            set { if (_jrkp != value) { _jrkp = value; OnPropertyChanged("Jrkp"); } }
        }

        private UIPrice _zgcj;

        public UIPrice Zgcj {
            get { return _zgcj; }
            set { if (_zgcj != value) { _zgcj = value; OnPropertyChanged("Zgcj"); } }
        }

        private UIPrice _zdcj;

        public UIPrice Zdcj {
            get { return _zdcj; }
            set { if (_zdcj != value) { _zdcj = value; OnPropertyChanged("Zdcj"); } }
        }

        /// <summary>
        /// A public delegate field rather than an event: subscribers add with +=, and it is invoked
        /// synchronously inside the Zjcj setter, after the new value is stored but before the Zjcj
        /// notification.
        /// </summary>
        public EventHandler ZjcjChangedEvent;
        private UIPrice _zjcj;

        public UIPrice Zjcj {
            get { return _zjcj; }
            set {
                if (_zjcj != value) {
                    var tmpUpDown = 0;
                    // The direction is taken before _zjcj is overwritten because it needs the
                    // previous value, and both values must be non-null and not NaN, otherwise it
                    // stays 0. Trace: old 10.0 to new 10.5 gives 1, to 9.8 gives -1, and a new
                    // value that passes the != check but also holds 10.0 gives -1, since only a
                    // strictly higher value counts as up.
                    if (_zjcj != null && value != null && !double.IsNaN(_zjcj.Value) && !double.IsNaN(value.Value)) {
                        tmpUpDown = _zjcj.Value < value.Value ? 1 : -1;
                    }
                    _zjcj = value;
                    ZjcjChangedEvent?.Invoke(this, new EventArgs());
                    OnPropertyChanged("Zjcj");
                    // Set last, so ZjcjChangedEvent handlers and Zjcj binding listeners still read
                    // the previous direction when they run; because this setter notifies only on
                    // change, two rises in a row raise LatestUpdateIncreaseState once.
                    LatestUpdateIncreaseState = tmpUpDown;
                }
            }
        }

        private UICjl _cjsl;

        public UICjl Cjsl {
            get { return _cjsl; }
            set { if (_cjsl != value) { _cjsl = value; OnPropertyChanged("Cjsl"); } }
        }

        private UICjl _cjje;

        public UICjl Cjje {
            get { return _cjje; }
            set { if (_cjje != value) { _cjje = value; OnPropertyChanged("Cjje"); } }
        }

        private UIPrice _Cjjj;

        public UIPrice Cjjj {
            get { return _Cjjj; }
            set { if (_Cjjj != value) { _Cjjj = value; OnPropertyChanged("Cjjj"); } }
        }

        private UIPrice _wb;

        public UIPrice WB {
            get { return _wb; }
            set { if (_wb != value) { _wb = value; OnPropertyChanged("WB"); } }
        }

        private UIPrice _wc;

        public UIPrice WC {
            get { return _wc; }
            set { if (_wc != value) { _wc = value; OnPropertyChanged("WC"); } }
        }

        private UIPrice _lb;

        public UIPrice LB {
            get { return _lb; }
            set { if (_lb != value) { _lb = value; OnPropertyChanged("LB"); } }
        }

        private UIPrice _hsl;

        public UIPrice HSL {
            get { return _hsl; }
            set { if (_hsl != value) { _hsl = value; OnPropertyChanged("HSL"); } }
        }

        private UIPrice _syl;

        public UIPrice SYL {
            get { return _syl; }
            set { if (_syl != value) { _syl = value; OnPropertyChanged("SYL"); } }
        }

        private UIPrice _zd;

        public UIPrice ZD {
            get { return _zd; }
            set { if (_zd != value) { _zd = value; OnPropertyChanged("ZD"); } }
        }

        private UIPrice _zdf;

        public UIPrice ZDF {
            get { return _zdf; }
            set { if (_zdf != value) { _zdf = value; OnPropertyChanged("ZDF"); } }
        }

        private UIPrice _zf;

        public UIPrice ZF {
            get { return _zf; }
            set { if (_zf != value) { _zf = value; OnPropertyChanged("ZF"); } }
        }

        private UICjl _np;

        public UICjl NP {
            get { return _np; }
            set { if (_np != value) { _np = value; OnPropertyChanged("NP"); } }
        }

        private UICjl _wp;

        public UICjl WP {
            get { return _wp; }
            set { if (_wp != value) { _wp = value; OnPropertyChanged("WP"); } }
        }

        /// <summary>
        /// Like ZjcjChangedEvent, fired synchronously from the setter before the ZTJ notification
        /// and only when the value changes.
        /// </summary>
        public EventHandler ZTJChangedEvent;
        private UIPrice _ztj;

        public UIPrice ZTJ {
            get { return _ztj; }
            set { if (_ztj != value) { _ztj = value; ZTJChangedEvent?.Invoke(this, new EventArgs()); OnPropertyChanged("ZTJ"); } }
        }

        /// <summary>
        /// Fired from the DTJ setter before its property notification, only on change.
        /// </summary>
        public EventHandler DTJChangedEvent;
        private UIPrice _dtj;

        public UIPrice DTJ {
            get { return _dtj; }
            set { if (_dtj != value) { _dtj = value; DTJChangedEvent?.Invoke(this, new EventArgs()); OnPropertyChanged("DTJ"); } }
        }

        private UIPrice _PriceZDRange;

        public UIPrice PriceZDRange {
            get { return _PriceZDRange; }
            set { if (_PriceZDRange != value) { _PriceZDRange = value; OnPropertyChanged("PriceZDRange"); } }
        }

        private UICjl _CirculationMarketValue;

        public UICjl CirculationMarketValue {
            get { return _CirculationMarketValue; }
            set { if (_CirculationMarketValue != value) { _CirculationMarketValue = value; OnPropertyChanged("CirculationMarketValue"); } }
        }

        /// <summary>
        /// This backing field is public, so assigning it directly skips the setter below and raises
        /// no notification.
        /// </summary>
        public UICjl _TotalMarketValue;

        public UICjl TotalMarketValue {
            get { return _TotalMarketValue; }
            set { if (_TotalMarketValue != value) { _TotalMarketValue = value; OnPropertyChanged("TotalMarketValue"); } }
        }

        private UICjl _CirculationVol;

        public UICjl CirculationVol {
            get { return _CirculationVol; }
            set { if (_CirculationVol != value) { _CirculationVol = value; OnPropertyChanged("CirculationVol"); } }
        }

        private UICjl _TotalVol;

        public UICjl TotalVol {
            get { return _TotalVol; }
            set { if (_TotalVol != value) { _TotalVol = value; OnPropertyChanged("TotalVol"); } }
        }

        private UIPrice _MaxPriceOffset;

        public UIPrice MaxPriceOffset {
            get { return _MaxPriceOffset; }
            set { if (_MaxPriceOffset != value) { _MaxPriceOffset = value; OnPropertyChanged("MaxPriceOffset"); } }
        }

        private UIPrice _MinPriceOffset;

        public UIPrice MinPriceOffset {
            get { return _MinPriceOffset; }
            set { if (_MinPriceOffset != value) { _MinPriceOffset = value; OnPropertyChanged("MinPriceOffset"); } }
        }

        private UIPrice _CurrentPriceOffset;

        public UIPrice CurrentPriceOffset {
            get { return _CurrentPriceOffset; }
            set { if (_CurrentPriceOffset != value) { _CurrentPriceOffset = value; OnPropertyChanged("CurrentPriceOffset"); } }
        }

        private UIPrice _SettlementPrice;

        public UIPrice SettlementPrice {
            get { return _SettlementPrice; }
            set { if (_SettlementPrice != value) { _SettlementPrice = value; OnPropertyChanged("SettlementPrice"); } }
        }

        private UIPrice _PrevSettlementPrice;

        public UIPrice PrevSettlementPrice {
            get { return _PrevSettlementPrice; }
            set { if (_PrevSettlementPrice != value) { _PrevSettlementPrice = value; OnPropertyChanged("PrevSettlementPrice"); } }
        }

        private UICjl _OpenInterest;

        public UICjl OpenInterest {
            get { return _OpenInterest; }
            set { if (_OpenInterest != value) { _OpenInterest = value; OnPropertyChanged("OpenInterest"); } }
        }

        private UICjl _PrevOpenInterest;

        public UICjl PrevOpenInterest {
            get { return _PrevOpenInterest; }
            set { if (_PrevOpenInterest != value) { _PrevOpenInterest = value; OnPropertyChanged("PrevOpenInterest"); } }
        }

        private UICjl _OpenInterestOffset;

        public UICjl OpenInterestOffset {
            get { return _OpenInterestOffset; }
            set { if (_OpenInterestOffset != value) { _OpenInterestOffset = value; OnPropertyChanged("OpenInterestOffset"); } }
        }

        private UIPrice _ZS;

        public UIPrice ZS {
            get { return _ZS; }
            set { if (_ZS != value) { _ZS = value; OnPropertyChanged("ZS"); } }
        }

        private UICjl _ZSSSL;

        public UICjl ZSSSL {
            get { return _ZSSSL; }
            set { if (_ZSSSL != value) { _ZSSSL = value; OnPropertyChanged("ZSSSL"); } }
        }

        private UIPrice _WeightedAvgBidPrice;

        public UIPrice WeightedAvgBidPrice {
            get { return _WeightedAvgBidPrice; }
            set { if (_WeightedAvgBidPrice != value) { _WeightedAvgBidPrice = value; OnPropertyChanged("WeightedAvgBidPrice"); } }
        }

        private UIPrice _WeightedAvgAskPrice;

        public UIPrice WeightedAvgAskPrice {
            get { return _WeightedAvgAskPrice; }
            set { if (_WeightedAvgAskPrice != value) { _WeightedAvgAskPrice = value; OnPropertyChanged("WeightedAvgAskPrice"); } }
        }

        /// <summary>
        /// Fired from the IOPV setter before the IOPV notification; a handler that throws stops
        /// that notification while the new value is already stored.
        /// </summary>
        public EventHandler IOPVChangedEvent;
        private UIPrice _IOPV;

        public UIPrice IOPV {
            get { return _IOPV; }
            set { if (_IOPV != value) { _IOPV = value; IOPVChangedEvent?.Invoke(this, new EventArgs()); OnPropertyChanged("IOPV"); } }
        }

        private bool _IsStop;

        public bool IsStop {
            get { return _IsStop; }
            set { if (_IsStop != value) { _IsStop = value; OnPropertyChanged("IsStop"); } }
        }

        private bool _IsUpStop;

        public bool IsUpStop {
            get { return _IsUpStop; }
            set { if (_IsUpStop != value) { _IsUpStop = value; OnPropertyChanged("IsUpStop"); } }
        }

        private bool _IsDownStop;

        public bool IsDownStop {
            get { return _IsDownStop; }
            set { if (_IsDownStop != value) { _IsDownStop = value; OnPropertyChanged("IsDownStop"); } }
        }

        /// <summary>
        /// Starts true, so the data counts as dummy until a caller sets it false, and the first
        /// notification comes only from that change.
        /// </summary>
        private bool _IsDummyMD = true;

        public bool IsDummyMD {
            get { return _IsDummyMD; }
            set { if (_IsDummyMD != value) { _IsDummyMD = value; OnPropertyChanged("IsDummyMD"); } }
        }

        private bool _IsBJSymbol;
        public bool IsBJSymbol {
            get { return _IsBJSymbol; }
            set { if (_IsBJSymbol != value) { _IsBJSymbol = value; OnPropertyChanged("IsBJSymbol"); } }
        }


        /// <summary>
        /// Only 1, -1 or 0 are written by the Zjcj setter, though the public setter accepts any
        /// int.
        /// </summary>
        private int _LatestUpdateIncreaseState;

        /// <summary>
        ///  1: up, -1 Down, 0 none
        /// </summary>
        public int LatestUpdateIncreaseState {
            get { return _LatestUpdateIncreaseState; }
            set {
                if (_LatestUpdateIncreaseState != value) {
                    _LatestUpdateIncreaseState = value;
                    OnPropertyChanged("LatestUpdateIncreaseState");
                }
            }
        }

        #endregion


        /// <summary>
        /// Refresh handlers are held by this wrapper instead of a plain event and run only through
        /// NotifyUpdate, which passes this model as sender with a new EventArgs.
        /// </summary>
        private WeakReferenceEventWrapper _EventWrapper
            = new WeakReferenceEventWrapper();

        public void RegisterWeakRefreshEvent(EventHandler handler) {
            _EventWrapper.RegisterHandler(handler);
        }

        public void UnRegisterWeakRefreshEvent(EventHandler handler) {
            _EventWrapper.UnRegisterHandler(handler);
        }

        /// <summary>
        /// None of the property setters calls this, so refresh listeners learn of changes only when
        /// a caller invokes it after assigning values.
        /// </summary>
        public void NotifyUpdate() {
            _EventWrapper.DoHandler(this, new EventArgs());
        }
    }

}
