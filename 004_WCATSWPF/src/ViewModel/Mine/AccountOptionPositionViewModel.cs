/*
 * Holds one option position row for data binding: contract and underlying identifiers, direction,
 * several quantity figures, UIPrice-valued prices and profits, expiry information and the strike.
 * Every property except StrikePrice stores its value and calls OnPropertyChanged with its own name
 * only when the new value differs from the old one. StrikePrice hands that work to the base
 * UpdateProperty. No member computes anything from another, so whoever fills the row must set each
 * value.
 */
using System;
using System.Windows;
using System.Windows.Threading;
using WCATSWPF;
using WCATSWPF.Common;
using WCATSWPF.Helper;
using WCATSWPF.CATSAdapter;

namespace WCATSWPF.ViewModel.Mine


{
    /// <summary>
    /// The Serializable attribute lets runtime formatters persist instances through their private
    /// fields, the ones each property wraps.
    /// </summary>
    [Serializable]
    public class AccountOptionPositionViewModel : BasePositionViewModel
    {
        /// <summary>
        /// Leaves every field at its initializer: strings are empty except ExecuteDay, quantities
        /// and counters are 0, UIPrice members are null and the strike is NaN.
        /// </summary>
        public AccountOptionPositionViewModel() { }
        /// <summary>
        /// Every property here uses the same pattern: the setter compares with !=, writes the
        /// field, then raises PropertyChanged with the literal property name. Renaming a property
        /// without its string stops binding updates, and re-assigning an equal value raises
        /// nothing.
        /// </summary>
        private string _ContractCode = string.Empty;
        public string ContractCode 
        {
            get { return _ContractCode; }
            set 
            { 
                // string != compares contents, so a different string instance with the same
                // characters is not treated as a change.
                if(_ContractCode!=value)
                {
                    _ContractCode = value;
                    OnPropertyChanged("ContractCode");
                }
            }
        }
        private string _TargetSymbol = string.Empty;
        public string TargetSymbol 
        {
            get { return _TargetSymbol; }
            set 
            { 
                if(_TargetSymbol!=value)
                {
                    _TargetSymbol = value;
                    OnPropertyChanged("TargetSymbol");
                }
            }
        }
        private string _OptionType = string.Empty;
        public string OptionType 
        {
            get { return _OptionType; }
            set 
            { 
                if(_OptionType!=value)
                {
                    _OptionType = value;
                    OnPropertyChanged("OptionType");
                }
            }
        }
        /// <summary>
        /// Direction is free text with no validation; null is accepted and, since it differs from
        /// the initial empty string, is announced as a change.
        /// </summary>
        private string _Direction = string.Empty;
        public string Direction 
        {
            get { return _Direction; }
            set 
            { 
                if(_Direction!=value)
                {
                    _Direction = value;
                    OnPropertyChanged("Direction");
                }
            }
        }
        /// <summary>
        /// Quantity setters compare doubles exactly, so 10 then 10.0000001 counts as a change.
        /// Assigning NaN raises PropertyChanged every time, because NaN never equals itself.
        /// </summary>
        private double _CurrentQty = 0;
        public double CurrentQty 
        {
            get { return _CurrentQty; }
            set 
            { 
                if(_CurrentQty!=value)
                {
                    _CurrentQty = value;
                    OnPropertyChanged("CurrentQty");
                }
            }
        }
        /// <summary>
        /// EnabledQty is stored independently of CurrentQty; nothing here keeps it at or below the
        /// current quantity.
        /// </summary>
        private double _EnabledQty = 0;
        public double EnabledQty 
        {
            get { return _EnabledQty; }
            set 
            { 
                if(_EnabledQty!=value)
                {
                    _EnabledQty = value;
                    OnPropertyChanged("EnabledQty");
                }
            }
        }
        private double _RealOpenQty = 0;
        public double RealOpenQty 
        {
            get { return _RealOpenQty; }
            set 
            { 
                if(_RealOpenQty!=value)
                {
                    _RealOpenQty = value;
                    OnPropertyChanged("RealOpenQty");
                }
            }
        }
        private double _RealDropQty = 0;
        public double RealDropQty 
        {
            get { return _RealDropQty; }
            set 
            { 
                if(_RealDropQty!=value)
                {
                    _RealDropQty = value;
                    OnPropertyChanged("RealDropQty");
                }
            }
        }
        private double _EntrustDropQty = 0;
        public double EntrustDropQty 
        {
            get { return _EntrustDropQty; }
            set 
            { 
                if(_EntrustDropQty!=value)
                {
                    _EntrustDropQty = value;
                    OnPropertyChanged("EntrustDropQty");
                }
            }
        }
        /// <summary>
        /// UIPrice members start null, so bindings see null until the first assignment. The change
        /// check uses whatever != UIPrice defines, which is reference comparison unless the type
        /// overloads the operator.
        /// </summary>
        private UIPrice _LastPrice;
        public UIPrice LastPrice 
        {
            get { return _LastPrice; }
            set 
            { 
                if(_LastPrice!=value)
                {
                    _LastPrice = value;
                    OnPropertyChanged("LastPrice");
                }
            }
        }
        private UIPrice _CostPrice;
        public UIPrice CostPrice 
        {
            get { return _CostPrice; }
            set 
            { 
                if(_CostPrice!=value)
                {
                    _CostPrice = value;
                    OnPropertyChanged("CostPrice");
                }
            }
        }
        /// <summary>
        /// PositionProfit, ExecuteProfit and MarketValue are not derived from LastPrice, CostPrice
        /// or the quantities here; each has to be assigned separately.
        /// </summary>
        private UIPrice _PositionProfit;
        public UIPrice PositionProfit 
        {
            get { return _PositionProfit; }
            set 
            { 
                if(_PositionProfit!=value)
                {
                    _PositionProfit = value;
                    OnPropertyChanged("PositionProfit");
                }
            }
        }
        private UIPrice _ExecuteProfit;
        public UIPrice ExecuteProfit 
        {
            get { return _ExecuteProfit; }
            set 
            { 
                if(_ExecuteProfit!=value)
                {
                    _ExecuteProfit = value;
                    OnPropertyChanged("ExecuteProfit");
                }
            }
        }
        private UIPrice _MarketValue;
        public UIPrice MarketValue 
        {
            get { return _MarketValue; }
            set 
            { 
                if(_MarketValue!=value)
                {
                    _MarketValue = value;
                    OnPropertyChanged("MarketValue");
                }
            }
        }
        /// <summary>
        /// Unlike the other strings, this field has no initializer and starts null.
        /// </summary>
        private string _ExecuteDay;
        public string ExecuteDay 
        {
            get { return _ExecuteDay; }
            set 
            { 
                if(_ExecuteDay!=value)
                {
                    _ExecuteDay = value;
                    OnPropertyChanged("ExecuteDay");
                }
            }
        }
        private double _MarginCount = 0;
        public double MarginCount 
        {
            get { return _MarginCount; }
            set 
            { 
                if(_MarginCount!=value)
                {
                    _MarginCount = value;
                    OnPropertyChanged("MarginCount");
                }
            }
        }
        /// <summary>
        /// RemainDay is set directly and is not calculated from ExecuteDay in this class.
        /// </summary>
        private int _RemainDay = 0;
        public int RemainDay 
        {
            get { return _RemainDay; }
            set 
            { 
                if(_RemainDay!=value)
                {
                    _RemainDay = value;
                    OnPropertyChanged("RemainDay");
                }
            }
        }

        /// <summary>
        /// Starts at NaN rather than 0 so an unset strike can be told apart from a real zero. Test
        /// it with double.IsNaN, since strikePrice == double.NaN is always false.
        /// </summary>
        private double strikePrice = double.NaN;
        public double StrikePrice
        {
            get { return strikePrice; }
            // This is the only setter that goes through the base UpdateProperty; it passes the
            // field by ref so that method can write it.
            set { UpdateProperty(ref strikePrice, value, "StrikePrice"); }
        }
    }
}
