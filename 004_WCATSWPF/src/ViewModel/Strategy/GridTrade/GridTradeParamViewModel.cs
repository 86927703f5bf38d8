/*
 * Holds the editable settings of a grid-trading strategy as bindable properties. These cover a
 * benchmark price, upward and downward spreads given as prices or percentages, limit prices,
 * quantity caps, fall-sell and turn-buy options, order-priority flags and an effective date and
 * time window. Each setter stores its value and raises a change notification through BindableBase.
 * Some setters also derive state: price setters rebuild a formatted UIPrice display copy from a
 * format string based on CurrentSymbolTickSize, and spread, fall-sell and turn-buy setters
 * recompute tip flags by checking whether a third of a spread is below the matching value. CopyTo
 * pushes most settings into another instance through the same setters, so the target recomputes
 * its own derived state.
 */
using System;
using WCATSWPF.Common;
using WCATSWPF.Common.Converter;

namespace WCATSWPF.ViewModel.Strategy.GridTrade;

public class GridTradeParamViewModel : BindableBase
{
    /// <summary>
    /// Unset prices and spreads start as NaN rather than 0, and the tip checks test double.IsNaN to
    /// tell them apart from real values. Because NaN != NaN is always true, assigning NaN to a
    /// field that already holds NaN still passes the setter's change guard, raises the notification
    /// again and rebuilds the display price.
    /// </summary>
    private double _BenchmarkPrice = double.NaN; 
    /// <summary>
    /// Mode codes are kept as strings; the default "0" differs from the shared constant
    /// _UpDownSpreadPercentMode ("1") at the end of the class.
    /// </summary>
    private string _UpDownSpreadMode = "0";
    private double _UpSpreadPrice = double.NaN;
    private double _DownSpreadPrice = double.NaN;
    private double _UpSpreadPercent = double.NaN;
    private double _DownSpreadPercent = double.NaN;
    private double _UpLimitPrice = double.NaN;
    private double _DownLimitPrice = double.NaN;
    /// <summary>
    /// These four flags are derived. The setters of UpSpreadPrice/FallSellPrice,
    /// DownSpreadPrice/TurnBuyPrice, HundredUpSpreadPercent/FallSellPercent and
    /// HundredDownSpreadPercent/TurnBuyPercent recompute them after each change, so whichever of a
    /// pair changes last decides the flag.
    /// </summary>
    private bool _IsShowFallSellPriceTips;
    private bool _IsShowFallSellPercentTips;
    private bool _IsShowTurnBuyPercentTips;
    private bool _IsShowTurnBuyPriceTips;
    private int _SingleBuyQty;
    private int _SingleSellQty;
    private int _MaxBuyQty;
    private int _MaxSellQty;
    public int _MaxNetQty;
    /// <summary>
    /// The tick size (default 0.01) feeds GetPriceFormatString and so the format of every display
    /// price; the lot size (default 100) is only stored and notified here.
    /// </summary>
    private double _CurrentSymbolTickSize = 0.01;
    private double _CurrentSymbolLotSize = 100.0;
    private UIPrice _ShowBenchmarkPrice;
    private UIPrice _ShowUpSpreadPrice;
    private UIPrice _ShowDownSpreadPrice;
    private UIPrice _ShowUpLimitPrice;
    private UIPrice _ShowDownLimitPrice;
    private bool _IsPostBuyOrderFirst;
    private bool _IsPostSellOrderFirst;
    private bool _IsMarginBuy;
    private bool _IsAcrossDay;
    private bool _IsCreditAcct;
    private bool _IsEQDAcct;
    private bool _IsEQDOrOverseaFutureAcct;
    private string _UpdateBenchmarkPriceTime = "0";
    private string _UpdateBenchmarkPriceTo = "0";
    private DateTime _StartDate;
    private DateTime _StartTime;
    private DateTime _EndDate;
    private DateTime _EndTime;
    private string _BuyTradeSide;
    private string _SellTradeSide;
    private string _OrderPriceType = "1";
    private bool _IsFallSell;
    private bool _IsTurnBuy;
    /// <summary>
    /// Unlike the spreads, these start at 0, not NaN. With a positive spread the tip test spread /
    /// 3 &lt; 0 fails, so the tip stays hidden until a positive fall-sell or turn-buy value is
    /// entered.
    /// </summary>
    private double _FallSellPrice;
    private double _TurnBuyPrice;
    /// <summary>
    /// Both multiples start at 3; this class only stores them and never checks them against
    /// quantities.
    /// </summary>
    private double _MaxSellMultiple = 3;
    private double _MaxBuyMultiple = 3;
    private bool _IsFallSellGuaranteedPrice;
    private bool _IsTurnBuyGuaranteedPrice;
    private bool _IsSellMultipleOrder;
    private bool _IsSellMaxMultiple;
    private bool _IsBuyMultipleOrder;
    private bool _IsBuyMaxMultiple;
    /// <summary>
    /// The hundred-scaled percentages start as NaN; their setters derive UpSpreadPercent and
    /// DownSpreadPercent by dividing by 100.
    /// </summary>
    private double _HundredUpSpreadPercent = double.NaN;
    private double _FallSellPercent;
    private double _HundredDownSpreadPercent = double.NaN;
    private double _TurnBuyPercent;
    public double BenchmarkPrice
    {
        get
        {
            return _BenchmarkPrice; 
        }
        set
        {
            // The raw-value notification is raised before ShowBenchmarkPrice is rebuilt, so
            // listeners receive two notifications per change, in that order.
            if (_BenchmarkPrice != value)
            {
                _BenchmarkPrice = value;
                OnPropertyChanged("BenchmarkPrice");
                // The format comes from the tick size current at this moment; if the tick size
                // changes later, the CurrentSymbolTickSize setter rebuilds this display price.
                ShowBenchmarkPrice = new UIPrice(_BenchmarkPrice, 0d, GetPriceFormatString());
            }
        }
    }
    public string UpDownSpreadMode { 
        get
        {
            return _UpDownSpreadMode; 
        }
        set
        {
            if (_UpDownSpreadMode != value)
            {
                _UpDownSpreadMode = value;
                this.OnPropertyChanged("UpDownSpreadMode");
            }
        }
    }

    public bool IsShowFallSellPriceTips
    {
        get { return _IsShowFallSellPriceTips; }
        set { this.UpdateProperty(ref _IsShowFallSellPriceTips, value); }
    }

    public bool IsShowFallSellPercentTips
    {
        get { return _IsShowFallSellPercentTips; }
        set { this.UpdateProperty(ref _IsShowFallSellPercentTips, value); }
    }

    public bool IsShowTurnBuyPercentTips
    {
        get { return _IsShowTurnBuyPercentTips; }
        set { this.UpdateProperty(ref _IsShowTurnBuyPercentTips, value); }
    }

    public bool IsShowTurnBuyPriceTips
    {
        get { return _IsShowTurnBuyPriceTips; }
        set { this.UpdateProperty(ref _IsShowTurnBuyPriceTips, value); }
    }

    public double UpSpreadPrice
    {
        get {
            return _UpSpreadPrice;
        }
        set
        {
            if (_UpSpreadPrice != value)
            {
                _UpSpreadPrice = value; 
                OnPropertyChanged("UpSpreadPrice");
                ShowUpSpreadPrice = new UIPrice(_UpSpreadPrice, 0d, GetPriceFormatString());

                // Shows the fall-sell price tip when a third of the upward spread is strictly
                // below the fall-sell price. For example, 0.30 / 3 = 0.10 is below 0.12, so the
                // tip shows; against 0.08 it is hidden. The same test runs in the FallSellPrice
                // setter.
                if (!double.IsNaN(this.UpSpreadPrice) &&
                !double.IsNaN(this.FallSellPrice) &&
                this.UpSpreadPrice / 3 < this.FallSellPrice)
                {
                    IsShowFallSellPriceTips = true;
                }
                else
                {
                    IsShowFallSellPriceTips = false;
                }
            }
        }

    } 

    public double DownSpreadPrice
    {
        get {
            return _DownSpreadPrice;
        }
        set
        {
            if (_DownSpreadPrice != value)
            {
                _DownSpreadPrice = value;
                OnPropertyChanged("DownSpreadPrice");
                ShowDownSpreadPrice = new UIPrice(_DownSpreadPrice, 0d, GetPriceFormatString());

                // Mirrors the upward check for the turn-buy side: 0.60 / 3 = 0.20 is below 0.25,
                // so the tip shows; a NaN on either side hides it.
                if (!double.IsNaN(this.DownSpreadPrice) &&
                !double.IsNaN(this.TurnBuyPrice) &&
                this.DownSpreadPrice / 3 < this.TurnBuyPrice)
                {
                    IsShowTurnBuyPriceTips = true;
                }
                else
                {
                    IsShowTurnBuyPriceTips = false;
                }
            }
        }
    } 
    /// <summary>
    /// Holds the spread as a fraction. It is derived by the HundredUpSpreadPercent setter (value /
    /// 100), and setting it directly does not update HundredUpSpreadPercent.
    /// </summary>
    public double UpSpreadPercent
    {
        get
        {
            return _UpSpreadPercent; 
        }
        set
        {
            if (_UpSpreadPercent != value)
            {
                _UpSpreadPercent = value;
                OnPropertyChanged("UpSpreadPercent");
            }
        }
    } 

    public double DownSpreadPercent
    {
        get { 
            return _DownSpreadPercent; 
        }
        set {
            if (_DownSpreadPercent != value)
            {
                _DownSpreadPercent = value;
                OnPropertyChanged("DownSpreadPercent");
            }
        }
    }
    /// <summary>
    /// Limit prices are only stored and given display copies; nothing here compares them with the
    /// benchmark or the spreads.
    /// </summary>
    public double UpLimitPrice
    {
        get 
        { 
            return _UpLimitPrice; 
        }
        set
        {
            if (_UpLimitPrice != value)
            {
                _UpLimitPrice = value;
                OnPropertyChanged("UpLimitPrice");
                ShowUpLimitPrice = new UIPrice(_UpLimitPrice, 0d, GetPriceFormatString());
            }
        }
    }

    public double DownLimitPrice
    {
        get 
        { 
            return _DownLimitPrice; 
        }
        set
        {
            if (_DownLimitPrice != value)
            {
                _DownLimitPrice = value;
                OnPropertyChanged("DownLimitPrice");
                ShowDownLimitPrice = new UIPrice(_DownLimitPrice, 0d, GetPriceFormatString());
            }
        }
    }

    /// <summary>
    /// Quantities are stored as given; this class does not check them against CurrentSymbolLotSize
    /// or against each other.
    /// </summary>
    public int SingleBuyQty
    {
        get { return _SingleBuyQty; }
        set
        {
            if (_SingleBuyQty != value)
            {
                _SingleBuyQty = value;
                OnPropertyChanged("SingleBuyQty");
            }
        }
    }

    public int SingleSellQty
    {
        get { return _SingleSellQty; }
        set
        {
            if (_SingleSellQty != value)
            {
                _SingleSellQty = value;
                OnPropertyChanged("SingleSellQty");
            }
        }
    }

    public int MaxBuyQty
    {
        get { return _MaxBuyQty; }
        set
        {
            if (_MaxBuyQty != value)
            {
                _MaxBuyQty = value;
                OnPropertyChanged("MaxBuyQty");
            }
        }
    }

    public int MaxSellQty
    {
        get { return _MaxSellQty; }
        set
        {
            if (_MaxSellQty != value)
            {
                _MaxSellQty = value;
                OnPropertyChanged("MaxSellQty");
            }
        }
    }

    public int MaxNetQty
    {
        get { return _MaxNetQty; }
        set
        {
            if (_MaxNetQty != value)
            {
                _MaxNetQty = value;
                OnPropertyChanged("MaxNetQty");
            }
        }
    }

    public double CurrentSymbolTickSize
    {
        get
        {
            return _CurrentSymbolTickSize; 
        }
        set
        {
            if (_CurrentSymbolTickSize != value)
            {
                _CurrentSymbolTickSize = value;
                OnPropertyChanged("CurrentSymbolTickSize");

                // All five display prices are rebuilt because their format string depends on the
                // tick size. Prices still at NaN are rebuilt as well.
                ShowBenchmarkPrice = new UIPrice(this.BenchmarkPrice, 0d, GetPriceFormatString());
                ShowUpSpreadPrice = new UIPrice(this.UpSpreadPrice, 0d, GetPriceFormatString());
                ShowDownSpreadPrice = new UIPrice(this.DownSpreadPrice, 0d, GetPriceFormatString());
                ShowUpLimitPrice = new UIPrice(this.UpLimitPrice, 0d, GetPriceFormatString());
                ShowDownLimitPrice = new UIPrice(this.DownLimitPrice, 0d, GetPriceFormatString());
            }

        }
    }
    public double CurrentSymbolLotSize
    {
        get 
        { 
            return _CurrentSymbolLotSize; 
        }
        set
        {
            if (_CurrentSymbolLotSize != value)
            {
                _CurrentSymbolLotSize = value;
                OnPropertyChanged("CurrentSymbolLotSize");
            }
        }
    }

    /// <summary>
    /// The Show* setters have no equality guard, so every assignment, including each rebuild from a
    /// raw price or tick-size change, raises a notification.
    /// </summary>
    public UIPrice ShowBenchmarkPrice
    {
        get { return _ShowBenchmarkPrice; }
        set
        {
            _ShowBenchmarkPrice = value;

            OnPropertyChanged("ShowBenchmarkPrice");
        }
    }

    public UIPrice ShowUpSpreadPrice
    {
        get { return _ShowUpSpreadPrice;}
        set
        {
            _ShowUpSpreadPrice = value;

            OnPropertyChanged("ShowUpSpreadPrice");
        }
    }

    public UIPrice ShowDownSpreadPrice
    {
        get { return _ShowDownSpreadPrice;}
        set
        {
            _ShowDownSpreadPrice = value;

            OnPropertyChanged("ShowDownSpreadPrice");
        }
    }

    public UIPrice ShowUpLimitPrice
    {
        get { return _ShowUpLimitPrice;}
        set
        {
            _ShowUpLimitPrice = value;

            OnPropertyChanged("ShowUpLimitPrice");
        }
    }

    public UIPrice ShowDownLimitPrice
    {
        get { return _ShowDownLimitPrice; }
        private set
        {
            _ShowDownLimitPrice = value;

            OnPropertyChanged("ShowDownLimitPrice");
        }
    }



    public string GetPriceFormatString()
    {
        // A new converter is built on every call, and only the tick size is passed; target type,
        // parameter and culture are null. If the converter returns something other than a string,
        // the `as` cast yields null, and that null is handed to UIPrice.
        var priceFormatConvert = new DoublePrecisionToStringFormatConverter();
        return priceFormatConvert.Convert(this.CurrentSymbolTickSize, null, null, null) as string;
    }
  
    /// <summary>
    /// Turning IsTurnBuy on clears this flag. Nothing here stops it from being set back to true
    /// afterwards.
    /// </summary>
    public bool IsPostBuyOrderFirst
    {
        get {
            return _IsPostBuyOrderFirst;
        }
        set
        {
            if (_IsPostBuyOrderFirst != value)
            {
                _IsPostBuyOrderFirst = value;
                OnPropertyChanged("IsPostBuyOrderFirst");
            }
        }
    }
    public bool IsMarginBuy
    {
        get { return _IsMarginBuy; }
        set { this.UpdateProperty(ref _IsMarginBuy, value); }
    }
    /// <summary>
    /// Turning IsFallSell on clears this flag. As with the buy side, it can still be set true
    /// later.
    /// </summary>
    public bool IsPostSellOrderFirst
    {
        get {
            return _IsPostSellOrderFirst;
        }
        set
        {
            if (_IsPostSellOrderFirst != value)
            {
                _IsPostSellOrderFirst = value;
                OnPropertyChanged("IsPostSellOrderFirst");
            }
        }
    } 
    public bool IsAcrossDay
    {
        get
        {
            return _IsAcrossDay; 
        }
        set
        {
            if (_IsAcrossDay != value)
            {
                _IsAcrossDay = value;
                OnPropertyChanged("IsAcrossDay");
            }
        }
    }

    /// <summary>
    /// CopyTo does not assign these three account flags, so a copy target keeps its own values.
    /// </summary>
    public bool IsCreditAcct
    {
        get { return _IsCreditAcct; }
        set { this.UpdateProperty(ref _IsCreditAcct, value); }
    }

    public bool IsEQDAcct
    {
        get { return _IsEQDAcct; }
        set { this.UpdateProperty(ref _IsEQDAcct, value); }
    }

    public bool IsEQDOrOverseaFutureAcct
    {
        get { return _IsEQDOrOverseaFutureAcct; }
        set { this.UpdateProperty(ref _IsEQDOrOverseaFutureAcct, value); }
    }
    /// <summary>
    /// Both benchmark-update settings are opaque string codes defaulting to "0"; this class neither
    /// parses nor validates them.
    /// </summary>
    public string UpdateBenchmarkPriceTime
    {
        get { 
            return _UpdateBenchmarkPriceTime; 
        }
        set
        {
            if (_UpdateBenchmarkPriceTime != value)
            {
                _UpdateBenchmarkPriceTime = value;
                this.OnPropertyChanged("UpdateBenchmarkPriceTime");
            }
        }
    } 

    public string UpdateBenchmarkPriceTo
    {
        get
        {
            return _UpdateBenchmarkPriceTo; 
        }
        set
        {
            if (_UpdateBenchmarkPriceTo != value)
            {
                _UpdateBenchmarkPriceTo = value;
                this.OnPropertyChanged(nameof(this.UpdateBenchmarkPriceTo));
            }
        }
    }

    // 生效日
    public DateTime StartDate
    {
        get
        {
            return _StartDate; 
        }
        set
        {
            // Date and time are kept as separate DateTime values. This class never combines them
            // and never checks that the start precedes the end.
            if (_StartDate != value)
            {
                _StartDate = value;
                OnPropertyChanged("StartDate");
            }
        }
    }
    // 生效时间
    public DateTime StartTime
    {
        get { return _StartTime; }
        set
        {
            if (_StartTime != value)
            {
                _StartTime = value;
                OnPropertyChanged("StartTime");
            }
        }
    }

    // 失效日
    public DateTime EndDate
    {
        get
        {
            return _EndDate; 
        }
        set
        {
            if (_EndDate != value)
            {
                _EndDate = value;
                OnPropertyChanged("EndDate");
            }
        }
    }
    // 失效时间
    public DateTime EndTime
    {
        get
        {
            return _EndTime; 
        }
        set
        {
            if (_EndTime != value)
            {
                _EndTime = value;
                OnPropertyChanged("EndTime");
            }
        }
    }

    /// <summary>
    /// The trade-side codes have no initializer, so they are null until set.
    /// </summary>
    public string BuyTradeSide
    {
        get {
            return _BuyTradeSide;
        }
        set
        {
            if (_BuyTradeSide != value)
            {
                _BuyTradeSide = value;
                OnPropertyChanged("BuyTradeSide");
            }
        }
    }

    public string SellTradeSide
    {
        get
        {
            return _SellTradeSide;
        }
        set
        {
            if (_SellTradeSide != value)
            {
                _SellTradeSide = value;
                OnPropertyChanged("SellTradeSide");
            }
        }
    }

    public string OrderPriceType
    {
        // The order price type is a string code defaulting to "1" and is only stored here.
        get { return _OrderPriceType; }
        set
        {
            if (_OrderPriceType != value)
            {
                _OrderPriceType = value;
                OnPropertyChanged("OrderPriceType");
            }
        }
    }

    public bool IsFallSell
    {
        get
        {
            return _IsFallSell;
        }
        set
        {
            if (_IsFallSell != value)
            {
                _IsFallSell = value;
                OnPropertyChanged("IsFallSell");
                // Only switching on has a side effect: it clears IsPostSellOrderFirst. Switching
                // off leaves that flag as it is.
                if (this.IsFallSell)
                {
                    this.IsPostSellOrderFirst = false;
                }
            }
        }
    }

    public bool IsTurnBuy
    {
        get
        {
            return _IsTurnBuy;
        }
        set
        {
            if (_IsTurnBuy != value)
            {
                _IsTurnBuy = value;
                OnPropertyChanged("IsTurnBuy");
                // Switching turn-buy on clears IsPostBuyOrderFirst; switching it off changes
                // nothing else.
                if (this.IsTurnBuy)
                {
                    this.IsPostBuyOrderFirst = false;
                }
            }
        }
    }
    public double FallSellPrice
    {
        get
        {
            return _FallSellPrice; 
        }
        set
        {
            if (_FallSellPrice != value)
            {
                _FallSellPrice = value;
                OnPropertyChanged("FallSellPrice");
                
                // This is the same test as in the UpSpreadPrice setter, so the tip reflects the
                // latest pair of values whichever field changed.
                if (!double.IsNaN(this.UpSpreadPrice) &&
                !double.IsNaN(this.FallSellPrice) &&
                this.UpSpreadPrice / 3 < this.FallSellPrice)
                {
                    IsShowFallSellPriceTips = true;
                }
                else
                {
                    IsShowFallSellPriceTips = false;
                }
            }
        }
    }

    public double TurnBuyPrice
    {
        get
        {
            return _TurnBuyPrice;
        }
        set
        {
            if (_TurnBuyPrice != value)
            {
                _TurnBuyPrice = value;
                OnPropertyChanged("TurnBuyPrice");

                // This is the same test as in the DownSpreadPrice setter, comparing a third of the
                // downward spread with this price.
                if (!double.IsNaN(this.DownSpreadPrice) &&
                !double.IsNaN(this.TurnBuyPrice) &&
                this.DownSpreadPrice / 3 < this.TurnBuyPrice)
                {
                    IsShowTurnBuyPriceTips = true;
                }
                else
                {
                    IsShowTurnBuyPriceTips = false;
                }
            }
        }
    }

    public bool IsFallSellGuaranteedPrice
    {
        get { return _IsFallSellGuaranteedPrice; }
        // The guaranteed-price, multiple-order and max-multiple options are stored through
        // UpdateProperty with no cross-checks or side effects.
        set { this.UpdateProperty(ref _IsFallSellGuaranteedPrice, value); }
    }

    public bool IsTurnBuyGuaranteedPrice
    {
        get { return _IsTurnBuyGuaranteedPrice; }
        set { this.UpdateProperty(ref _IsTurnBuyGuaranteedPrice, value); }
    }

    public bool IsSellMultipleOrder
    {
        get { return _IsSellMultipleOrder; }
        set { this.UpdateProperty(ref _IsSellMultipleOrder, value); }
    }

    public bool IsSellMaxMultiple
    {
        get { return _IsSellMaxMultiple; }
        set { this.UpdateProperty(ref _IsSellMaxMultiple, value); }
    }

    public double MaxSellMultiple
    {
        get { return _MaxSellMultiple; }
        set { this.UpdateProperty(ref _MaxSellMultiple, value); }
    }

    public bool IsBuyMultipleOrder
    {
        get { return _IsBuyMultipleOrder; }
        set { this.UpdateProperty(ref _IsBuyMultipleOrder, value); }
    }

    public bool IsBuyMaxMultiple
    {
        get { return _IsBuyMaxMultiple; }
        set { this.UpdateProperty(ref _IsBuyMaxMultiple, value); }
    }

    public double MaxBuyMultiple
    {
        get { return _MaxBuyMultiple; }
        set { this.UpdateProperty(ref _MaxBuyMultiple, value); }
    }
    public double HundredUpSpreadPercent
    {
        get 
        { 
            return _HundredUpSpreadPercent; 
        }
        set 
        {
            if (_HundredUpSpreadPercent != value)
            {
                _HundredUpSpreadPercent = value;
                OnPropertyChanged("HundredUpSpreadPercent");
                // Converts the hundred-scaled input to a fraction: 1.5 becomes 0.015. Clearing it
                // to NaN sets UpSpreadPercent to 0, not NaN.
                if (!double.IsNaN(value))
                {
                    UpSpreadPercent = value / 100;
                }
                else
                {
                    UpSpreadPercent = 0;
                }
                // FallSellPercent is on the same hundred scale as this field, not the fraction
                // scale. For example, 1.5 / 3 = 0.5 is below 0.6, so the percent tip shows.
                if (!double.IsNaN(this.HundredUpSpreadPercent) &&
                !double.IsNaN(this.FallSellPercent) &&
                this.HundredUpSpreadPercent / 3 < this.FallSellPercent)
                {
                    IsShowFallSellPercentTips = true;
                }
                else
                {
                    IsShowFallSellPercentTips = false;
                }
            }
        }

    }
    public double FallSellPercent
    {
        get
        {
            return _FallSellPercent; 
        }
        set 
        {
            if (_FallSellPercent != value)
            {
                _FallSellPercent = value;
                OnPropertyChanged("FallSellPercent");

                // The comparison uses HundredUpSpreadPercent, so a fall-sell percent of 0.6 is
                // read against a spread entered as 1.5, not against 0.015.
                if (!double.IsNaN(this.HundredUpSpreadPercent) &&
                !double.IsNaN(this.FallSellPercent) &&
                this.HundredUpSpreadPercent / 3 < this.FallSellPercent)
                {
                    IsShowFallSellPercentTips = true;
                }
                else
                {
                    IsShowFallSellPercentTips = false;
                }
            }
        }
    }

    public double HundredDownSpreadPercent
    {
        get
        {
            return _HundredDownSpreadPercent; 
        }
        set 
        {
            if (_HundredDownSpreadPercent != value)
            {
                _HundredDownSpreadPercent = value;
                OnPropertyChanged("HundredDownSpreadPercent");
                // 2.4 becomes a DownSpreadPercent of 0.024; NaN gives 0.
                if (!double.IsNaN(value))
                {
                    DownSpreadPercent = value / 100;
                }
                else
                {
                    DownSpreadPercent = 0;
                }
                // Example: 2.4 / 3 = 0.8 is below a turn-buy percent of 1.0, so the tip shows. The
                // default TurnBuyPercent of 0 keeps the tip hidden for any positive spread.
                if (!double.IsNaN(this.HundredDownSpreadPercent) &&
                !double.IsNaN(this.TurnBuyPercent) &&
                this.HundredDownSpreadPercent / 3 < this.TurnBuyPercent)
                {
                    IsShowTurnBuyPercentTips = true;
                }
                else
                {
                    IsShowTurnBuyPercentTips = false;
                }
            }
        }
    }
   
    public double TurnBuyPercent
    {
        get 
        {
            return _TurnBuyPercent;
        }
        set
        {
            if (_TurnBuyPercent != value)
            {
                _TurnBuyPercent = value;
                OnPropertyChanged("TurnBuyPercent");

                if (!double.IsNaN(this.HundredDownSpreadPercent) &&
                !double.IsNaN(this.TurnBuyPercent) &&
                this.HundredDownSpreadPercent / 3 < this.TurnBuyPercent)
                {
                    IsShowTurnBuyPercentTips = true;
                }
                else
                {
                    IsShowTurnBuyPercentTips = false;
                }
            }
        }
    }



    /// <summary>
    /// All defaults come from the field initializers; the constructor adds nothing.
    /// </summary>
    public GridTradeParamViewModel()
    {
    }

    public void CopyTo(GridTradeParamViewModel vm)
    {
        // A null target is ignored silently rather than throwing.
        if (vm is null)
        {
            return;
        }

        // Prices are copied before the tick size. Their display copies on the target are first
        // formatted with the target's old tick size, then rebuilt if the tick-size assignment
        // below changes it.
        vm.BenchmarkPrice = this.BenchmarkPrice;
        vm.UpDownSpreadMode = this.UpDownSpreadMode;
        vm.UpSpreadPrice = this.UpSpreadPrice;
        vm.DownSpreadPrice = this.DownSpreadPrice;
        // The fraction forms are copied directly; HundredUpSpreadPercent, HundredDownSpreadPercent
        // and the four tip flags are not assigned, so the target keeps its own hundred-scaled
        // values.
        vm.UpSpreadPercent = this.UpSpreadPercent;
        vm.DownSpreadPercent = this.DownSpreadPercent;
        vm.UpLimitPrice = this.UpLimitPrice;
        vm.DownLimitPrice = this.DownLimitPrice;

        vm.SingleBuyQty = this.SingleBuyQty;
        vm.SingleSellQty = this.SingleSellQty;
        vm.MaxBuyQty = this.MaxBuyQty;
        vm.MaxSellQty = this.MaxSellQty;
        vm.MaxNetQty = this.MaxNetQty;

        vm.CurrentSymbolLotSize = this.CurrentSymbolLotSize;
        vm.CurrentSymbolTickSize = this.CurrentSymbolTickSize;

        // These are copied before IsFallSell and IsTurnBuy. If either option flips to true on the
        // target, its setter clears the order-first flag that was just copied.
        vm.IsPostBuyOrderFirst = this.IsPostBuyOrderFirst;
        vm.IsPostSellOrderFirst = this.IsPostSellOrderFirst;
        vm.IsAcrossDay = this.IsAcrossDay;

        vm.UpdateBenchmarkPriceTime = this.UpdateBenchmarkPriceTime;
        vm.UpdateBenchmarkPriceTo = this.UpdateBenchmarkPriceTo;

        vm.StartDate = this.StartDate;
        vm.StartTime = this.StartTime;
        vm.EndDate = this.EndDate;
        vm.EndTime = this.EndTime;

        vm.BuyTradeSide = this.BuyTradeSide;
        vm.SellTradeSide = this.SellTradeSide;
        vm.IsMarginBuy = this.IsMarginBuy;

        vm.OrderPriceType = this.OrderPriceType;

        vm.IsFallSell = this.IsFallSell;
        // The FallSellPercent setter recomputes the percent tip from the target's own
        // HundredUpSpreadPercent. The FallSellPrice setter recomputes the price tip from the
        // UpSpreadPrice already copied above.
        vm.FallSellPercent = this.FallSellPercent;
        vm.FallSellPrice = this.FallSellPrice;

        vm.IsFallSellGuaranteedPrice = this.IsFallSellGuaranteedPrice;

        vm.IsSellMultipleOrder = this.IsSellMultipleOrder;
        vm.IsSellMaxMultiple = this.IsSellMaxMultiple;
        vm.MaxSellMultiple = this.MaxSellMultiple;

        vm.IsTurnBuy = this.IsTurnBuy;
        // The turn-buy values follow the same order as the sell side: the flag first, then percent
        // and price, whose setters recompute the target's turn-buy tips.
        vm.TurnBuyPercent = this.TurnBuyPercent;
        vm.TurnBuyPrice = this.TurnBuyPrice;
        vm.IsTurnBuyGuaranteedPrice = this.IsTurnBuyGuaranteedPrice;

        vm.IsBuyMultipleOrder = this.IsBuyMultipleOrder;
        vm.IsBuyMaxMultiple = this.IsBuyMaxMultiple;
        vm.MaxBuyMultiple = this.MaxBuyMultiple;
    }

    /// <summary>
    /// A shared constant value "1" for UpDownSpreadMode; the field default "0" is a different
    /// value, so a new instance does not start in this mode.
    /// </summary>
    public static readonly string _UpDownSpreadPercentMode = "1";
}
