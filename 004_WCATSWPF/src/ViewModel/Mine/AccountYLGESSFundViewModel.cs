/*
 * Holds the fund figures of a YLGESS account as bindable double properties. Each property keeps a
 * private backing field. It raises a change notification through the base class only when a new
 * value differs from the stored one, so repeated identical updates cause no view refresh.
 */
namespace WCATSWPF.ViewModel.Mine
{
    public class AccountYLGESSFundViewModel : FundBaseViewModel
    {
        /// <summary>
        /// All backing fields start at 0.0 and are written only through the matching setters below,
        /// so notifications stay in step with the stored values.
        /// </summary>
        private double _fetchBalance;
        private double _preBalance;
        private double _preMargin;
        private double _deposit;
        private double _withdraw;
        private double _frozenBalance;
        private double _unfrozenBalace;
        private double _mortgage;
        private double _optionCloseProfile;
        private double _enableBailBalance;
        private double _usedBailBalance;
        private double _usedPurBalance;
        private double _enablePurBalace;
        private double _frozenCash;
        private double _commission;
        private double _marketPrice;
        /// <summary>
        /// The comparison is exact, so even a rounding-level difference raises a notification; NaN
        /// never equals itself, so assigning NaN notifies on every set.
        /// </summary>
        public double fetchBalance
        {
            get { return _fetchBalance; }
            set { if (_fetchBalance != value) { _fetchBalance = value; OnPropertyChanged("fetchBalance"); } }
        }
        public double preBalance
        {
            get { return _preBalance; }
            set { if (_preBalance != value) { _preBalance = value; OnPropertyChanged("preBalance"); } }
        }
        public double preMargin
        {
            get { return _preMargin; }
            set { if (_preMargin != value) { _preMargin = value; OnPropertyChanged("preMargin"); } }
        }
        /// <summary>
        /// deposit and withdraw are stored separately as given; no balance in this class is
        /// recomputed from them.
        /// </summary>
        public double deposit
        {
            get { return _deposit; }
            set { if (_deposit != value) { _deposit = value; OnPropertyChanged("deposit"); } }
        }
        public double withdraw
        {
            get { return _withdraw; }
            set { if (_withdraw != value) { _withdraw = value; OnPropertyChanged("withdraw"); } }
        }
        public double frozenBalance
        {
            get { return _frozenBalance; }
            set { if (_frozenBalance != value) { _frozenBalance = value; OnPropertyChanged("frozenBalance"); } }
        }
        /// <summary>
        /// The string passed to OnPropertyChanged must match the property name exactly, including
        /// this spelling, or bound views will not refresh.
        /// </summary>
        public double unfrozenBalace
        {
            get { return _unfrozenBalace; }
            set { if (_unfrozenBalace != value) { _unfrozenBalace = value; OnPropertyChanged("unfrozenBalace"); } }
        }
        public double mortgage
        {
            get { return _mortgage; }
            set { if (_mortgage != value) { _mortgage = value; OnPropertyChanged("mortgage"); } }
        }
        public double optionCloseProfile
        {
            get { return _optionCloseProfile; }
            set { if (_optionCloseProfile != value) { _optionCloseProfile = value; OnPropertyChanged("optionCloseProfile"); } }
        }
        /// <summary>
        /// Properties are independent: setting one never updates another, so any derived totals
        /// must be computed by the caller or the view.
        /// </summary>
        public double enableBailBalance
        {
            get { return _enableBailBalance; }
            set { if (_enableBailBalance != value) { _enableBailBalance = value; OnPropertyChanged("enableBailBalance"); } }
        }
        public double usedBailBalance
        {
            get { return _usedBailBalance; }
            set { if (_usedBailBalance != value) { _usedBailBalance = value; OnPropertyChanged("usedBailBalance"); } }
        }
        public double usedPurBalance
        {
            get { return _usedPurBalance; }
            set { if (_usedPurBalance != value) { _usedPurBalance = value; OnPropertyChanged("usedPurBalance"); } }
        }
        public double enablePurBalace
        {
            get { return _enablePurBalace; }
            set { if (_enablePurBalace != value) { _enablePurBalace = value; OnPropertyChanged("enablePurBalace"); } }
        }
        public double frozenCash
        {
            get { return _frozenCash; }
            set { if (_frozenCash != value) { _frozenCash = value; OnPropertyChanged("frozenCash"); } }
        }
        public double commission
        {
            get { return _commission; }
            set { if (_commission != value) { _commission = value; OnPropertyChanged("commission"); } }
        }
        /// <summary>
        /// Like the others, marketPrice has no range check; zero or negative values are stored and
        /// notified as given.
        /// </summary>
        public double marketPrice
        {
            get { return _marketPrice; }
            set { if (_marketPrice != value) { _marketPrice = value; OnPropertyChanged("marketPrice"); } }
        }
    }
}
