/*
 * Holds one YLGESS position as bindable properties on top of BasePositionViewModel, which supplies
 * the account, account type and exchange. Each property stores into its private field and raises a
 * change notification only when the new value differs. As a result, position views filtered by
 * account refresh only on real changes. Two read-only flags classify the position by its inherited
 * Exchange code.
 */
using WCATSWPF.DataModel;

namespace WCATSWPF.ViewModel.Mine
{
    public class AccountYLGESSPositionViewModel : BasePositionViewModel
    {
        /// <summary>
        /// Some whole counts such as current, enabled and begin quantities are long, while frozen,
        /// real buy and similar quantities are double, so callers must convert to the matching
        /// type.
        /// </summary>
        private string _Direction;
        private long _currentQty;
        private long _enabledQty;
        private long _beginQty;
        private double _costPrice;
        private double _lastPrice;
        private double _realBuyQty;
        private double _realSellQty;
        private double _frozenQty;
        private double _unfrozenQty;
        private double _incomeBalance;
        /// <summary>
        /// ydPosition, todayPosition and the open and close volumes are long counts; the profit and
        /// amount fields next to them are double.
        /// </summary>
        private long _ydPosition;
        private long _longFrozen;
        private double _shortFrozen;
        private double _useMargin;
        private double _positionCost;
        private long _todayPosition;
        private double _closeProfit;
        private long _openVolume;
        private long _closeVolume;
        private double _openAmount;
        private double _closeAmount;
        private double _closeProfitByDate;
        private double _closeProfitByTrade;
        private double _holdQty;
        private double _realOpenQty;
        private double _realDropQty;
        private double _entrustDropQty;
        private double _openAvgPrice;
        private double _buyAvgQty;
        private double _avgIncomeBalance;
        private double _exerciseIncome;
        private double _dutyUsedBail;
        public string Direction
        {
            get { return _Direction; }
            // Strings compare by value, so null and empty count as different: switching between
            // them still raises a notification.
            set { if (_Direction != value) { _Direction = value; OnPropertyChanged("Direction"); } }
        }
        /// <summary>
        /// Setting a long property from a double needs an explicit cast, which truncates toward
        /// zero; for example, 99.9 becomes 99.
        /// </summary>
        public long currentQty
        {
            get { return _currentQty; }
            // The string passed to OnPropertyChanged must match the property name exactly, or
            // bound columns will not refresh.
            set { if(_currentQty!=value) { _currentQty = value; OnPropertyChanged("currentQty"); } }
        }
        public long enabledQty
        {
            get { return _enabledQty; }
            set { if (_enabledQty != value) { _enabledQty = value; OnPropertyChanged("enabledQty"); } }
        }
        public long beginQty
        {
            get { return _beginQty; }
            set { if (_beginQty != value) { _beginQty = value; OnPropertyChanged("beginQty"); } }
        }
        public double costPrice
        {
            get { return _costPrice; }
            set { if (_costPrice != value) { _costPrice = value; OnPropertyChanged("costPrice"); } }
        }
        /// <summary>
        /// lastPrice is set from outside; nothing in this class reads it to compute another value.
        /// </summary>
        public double lastPrice
        {
            get { return _lastPrice; }
            set { if (_lastPrice != value) { _lastPrice = value; OnPropertyChanged("lastPrice"); } }
        }
        public double realBuyQty
        {
            get { return _realBuyQty; }
            set { if (_realBuyQty != value) { _realBuyQty = value; OnPropertyChanged("realBuyQty"); } }
        }
        public double realSellQty
        {
            get { return _realSellQty; }
            set { if (_realSellQty != value) { _realSellQty = value; OnPropertyChanged("realSellQty"); } }
        }
        /// <summary>
        /// Double comparisons are exact: a rounding-level change triggers a notification, and NaN,
        /// which never equals itself, notifies on every set.
        /// </summary>
        public double frozenQty
        {
            get { return _frozenQty; }
            set { if (_frozenQty != value) { _frozenQty = value; OnPropertyChanged("frozenQty"); } }
        }
        public double unfrozenQty
        {
            get { return _unfrozenQty; }
            set { if (_unfrozenQty != value) { _unfrozenQty = value; OnPropertyChanged("unfrozenQty"); } }
        }
        public double incomeBalance
        {
            get { return _incomeBalance; }
            set { if (_incomeBalance != value) { _incomeBalance = value; OnPropertyChanged("incomeBalance"); } }
        }
        public long ydPosition
        {
            get { return _ydPosition; }
            set { if (_ydPosition != value) { _ydPosition = value; OnPropertyChanged("ydPosition"); } }
        }
        public long longFrozen
        {
            get { return _longFrozen; }
            set { if (_longFrozen != value) { _longFrozen = value; OnPropertyChanged("longFrozen"); } }
        }
        public double shortFrozen
        {
            get { return _shortFrozen; }
            set { if (_shortFrozen != value) { _shortFrozen = value; OnPropertyChanged("shortFrozen"); } }
        }
        /// <summary>
        /// useMargin, positionCost and dutyUsedBail hold values exactly as given; nothing here
        /// recomputes them from quantities or prices.
        /// </summary>
        public double useMargin
        {
            get { return _useMargin; }
            set { if (_useMargin != value) { _useMargin = value; OnPropertyChanged("useMargin"); } }
        }
        public double positionCost
        {
            get { return _positionCost; }
            set { if (_positionCost != value) { _positionCost = value; OnPropertyChanged("positionCost"); } }
        }
        public long todayPosition
        {
            get { return _todayPosition; }
            set { if (_todayPosition != value) { _todayPosition = value; OnPropertyChanged("todayPosition"); } }
        }
        /// <summary>
        /// closeProfit, closeProfitByDate and closeProfitByTrade are separate fields with no link
        /// between them, so each must be set on its own.
        /// </summary>
        public double closeProfit
        {
            get { return _closeProfit; }
            set { if (_closeProfit != value) { _closeProfit = value; OnPropertyChanged("closeProfit"); } }
        }
        public long openVolume
        {
            get { return _openVolume; }
            set { if (_openVolume != value) { _openVolume = value; OnPropertyChanged("openVolume"); } }
        }
        public long closeVolume
        {
            get { return _closeVolume; }
            set { if (_closeVolume != value) { _closeVolume = value; OnPropertyChanged("closeVolume"); } }
        }
        public double openAmount
        {
            get { return _openAmount; }
            set { if (_openAmount != value) { _openAmount = value; OnPropertyChanged("openAmount"); } }
        }
        public double closeAmount
        {
            get { return _closeAmount; }
            set { if (_closeAmount != value) { _closeAmount = value; OnPropertyChanged("closeAmount"); } }
        }
        public double closeProfitByDate
        {
            get { return _closeProfitByDate; }
            set { if (_closeProfitByDate != value) { _closeProfitByDate = value; OnPropertyChanged("closeProfitByDate"); } }
        }
        public double closeProfitByTrade
        {
            get { return _closeProfitByTrade; }
            set { if (_closeProfitByTrade != value) { _closeProfitByTrade = value; OnPropertyChanged("closeProfitByTrade"); } }
        }
        /// <summary>
        /// holdQty is a double and is independent of currentQty; setting one never updates the
        /// other.
        /// </summary>
        public double holdQty
        {
            get { return _holdQty; }
            set { if (_holdQty != value) { _holdQty = value; OnPropertyChanged("holdQty"); } }
        }
        public double realOpenQty
        {
            get { return _realOpenQty; }
            set { if (_realOpenQty != value) { _realOpenQty = value; OnPropertyChanged("realOpenQty"); } }
        }
        public double realDropQty
        {
            get { return _realDropQty; }
            set { if (_realDropQty != value) { _realDropQty = value; OnPropertyChanged("realDropQty"); } }
        }
        public double entrustDropQty
        {
            get { return _entrustDropQty; }
            set { if (_entrustDropQty != value) { _entrustDropQty = value; OnPropertyChanged("entrustDropQty"); } }
        }
        public double openAvgPrice
        {
            get { return _openAvgPrice; }
            set { if (_openAvgPrice != value) { _openAvgPrice = value; OnPropertyChanged("openAvgPrice"); } }
        }
        /// <summary>
        /// buyAvgQty and openAvgPrice are stored as given; no averaging happens in this class.
        /// </summary>
        public double buyAvgQty
        {
            get { return _buyAvgQty; }
            set { if (_buyAvgQty != value) { _buyAvgQty = value; OnPropertyChanged("buyAvgQty"); } }
        }
        public double avgIncomeBalance
        {
            get { return _avgIncomeBalance; }
            set { if (_avgIncomeBalance != value) { _avgIncomeBalance = value; OnPropertyChanged("avgIncomeBalance"); } }
        }
        public double exerciseIncome
        {
            get { return _exerciseIncome; }
            set { if (_exerciseIncome != value) { _exerciseIncome = value; OnPropertyChanged("exerciseIncome"); } }
        }
        public double dutyUsedBail
        {
            get { return _dutyUsedBail; }
            set { if (_dutyUsedBail != value) { _dutyUsedBail = value; OnPropertyChanged("dutyUsedBail"); } }
        }
        /// <summary>
        /// True only when the inherited Exchange equals "SGE00" exactly, by case-sensitive ordinal
        /// comparison; a null or differently cased code gives false.
        /// </summary>
        public bool IsSpot
        {
            get { return Exchange == "SGE00" ? true : false; }
        }
        /// <summary>
        /// Works the same way for "SGE02". A position can satisfy at most one of the two flags, and
        /// any other code satisfies neither. Neither getter raises its own change notification, so
        /// views refresh them only when something else notifies for them.
        /// </summary>
        public bool IsDefer
        {
            get { return Exchange == "SGE02" ? true : false; }
        }
    }
}
