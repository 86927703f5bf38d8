/*
 * Extends the stock trade widget for limit-price strategy orders and replaces its Order with a
 * SmartOrderViewModelEx, so an extra IsGGTLGSB flag travels with the order. A change to the
 * order's Symbol recomputes the IsGGTSymbol, IsGGSymbol and IsHKZSymbol flags and the quantity
 * unit text, and a change to AcctType recomputes the unit text. While any of those three flags is
 * set, money-amount entry is switched off and CanSwitchMoneyAndCount returns false. For those
 * symbols, GetOrderParam builds a two-part parameter from IsGGTLGSB and the checked price type
 * instead of using the base one.
 */
using System.Collections.Generic;
using System.ComponentModel;
using WCATSWPF.ViewModel.Trade;

namespace WCATSWPF.ViewModel.Strategy
{
    /// <summary>
    /// An order subclass that carries IsGGTLGSB; the view model's IsGGTLGSB setter copies its value
    /// here.
    /// </summary>
    public class SmartOrderViewModelEx : SmartOrderViewModel
    {
        public bool IsGGTLGSB { get; set; }
    }

    public class StrategyLimitPriceTradeViewModel : StockTradeWidgetViewModel
    {
        /// <summary>
        /// Created with the view model and the only object Order returns, so the PropertyChanged
        /// subscription made in the constructor stays on the live order.
        /// </summary>
        private SmartOrderViewModelEx _orderEx = new SmartOrderViewModelEx();
        public override OrderViewModel Order
        {
            get
            {
                return _orderEx;
            }
        }

        private int _ReferenceMaxBuyStockQty = 0;
        public int ReferenceMaxBuyStockQty
        {
            get
            {
                return _ReferenceMaxBuyStockQty;
            }
            set
            {
                if (_ReferenceMaxBuyStockQty != value)
                {
                    _ReferenceMaxBuyStockQty = value;
                    OnPropertyChanged("ReferenceMaxBuyStockQty");
                }
            }
        }

        private System.Windows.Input.ICommand _SetMaxBuyStockQtyCommand;
        public System.Windows.Input.ICommand SetMaxBuyStockQtyCommand
        {
            get
            {
                if (_SetMaxBuyStockQtyCommand == null)
                {
                    _SetMaxBuyStockQtyCommand = new Common.RelayCommand(param =>
                    {
                        // Copies the reference maximum buy quantity into the inherited
                        // AmountValue.
                        AmountValue = ReferenceMaxBuyStockQty;
                    });
                }

                return _SetMaxBuyStockQtyCommand;
            }
        }

        private bool _ShowReferenceMaxBuyStockQty = false;

        public bool ShowReferenceMaxBuyStockQty
        {
            get
            {
                return _ShowReferenceMaxBuyStockQty;
            }
            set
            {
                if (_ShowReferenceMaxBuyStockQty != value)
                {
                    _ShowReferenceMaxBuyStockQty = value;
                    OnPropertyChanged("ShowReferenceMaxBuyStockQty");
                }
            }
        }

        private string _GGTCheckedPriceType = string.Empty;
        private string _GGCheckedPriceType = string.Empty;


        /// <summary>
        /// 港股订单类型：增强限价盘、竞价限价盘
        /// </summary>
        public static string _GGPriceType_Normal => "Res_LimitOrder";

        public static string _GGPriceType_Enhance => "Res_EnhancedLimitOrder";

        public static string _GGPriceType_Bid => "Res_BiddingLimitOrder";

        public static string _GGPriceType_Special => "Res_SpecialLimitOrder";

        /// <summary>
        /// Maps price-type resource keys to order-parameter codes; the plain limit type maps to an
        /// empty code.
        /// </summary>
        public static readonly Dictionary<string, string> _PriceTypeToOrderParamMap = new Dictionary<string, string>
        {
            { _GGPriceType_Normal, "" },
            { _GGPriceType_Enhance, "0" },
            { _GGPriceType_Bid, "1" },
            { _GGPriceType_Special, "2" }
        };

        /// <summary>
        /// A null, empty or unknown key gives an empty string, the same code as the plain limit
        /// type. GetOrderParam then still produces a two-part value such as "HKN,".
        /// </summary>
        private static string PriceTypeToOrderParam(string priceType)
        {
            if (string.IsNullOrEmpty(priceType) || !_PriceTypeToOrderParamMap.ContainsKey(priceType))
            {
                return string.Empty;
            }
            return _PriceTypeToOrderParamMap[priceType];
        }

        private IEnumerable<string> _GGTPriceTypeList = null;
        public IEnumerable<string> GGTPriceTypeList
        {
            get
            {
                return _GGTPriceTypeList;
            }
            set
            {
                if (_GGTPriceTypeList != value)
                {
                    _GGTPriceTypeList = value;
                    OnPropertyChanged(nameof(GGTPriceTypeList));
                }
            }
        }

        private IEnumerable<string> _GGPriceTypeList = null;
        public IEnumerable<string> GGPriceTypeList
        {
            get
            {
                return _GGPriceTypeList;
            }
            set
            {
                if (_GGPriceTypeList != value)
                {
                    _GGPriceTypeList = value;
                    OnPropertyChanged(nameof(GGPriceTypeList));
                }
            }
        }

        public string GGTCheckedPriceType
        {
            get
            {
                return _GGTCheckedPriceType;
            }
            set
            {
                if (_GGTCheckedPriceType != value)
                {
                    _GGTCheckedPriceType = value;
                    OnPropertyChanged(nameof(GGTCheckedPriceType));
                }
            }
        }

        public string GGCheckedPriceType
        {
            get
            {
                return _GGCheckedPriceType;
            }
            set
            {
                if (_GGCheckedPriceType != value)
                {
                    _GGCheckedPriceType = value;
                    OnPropertyChanged(nameof(GGCheckedPriceType));
                }
            }
        }

        private bool _IsGGTLGSB = false;

        public bool IsGGTLGSB
        {
            get
            {
                return _IsGGTLGSB;
            }
            set
            {
                if (_IsGGTLGSB != value)
                {
                    _IsGGTLGSB = value;
                    OnPropertyChanged(nameof(IsGGTLGSB));
                    // Mirrored into the order after the notification, so the order's flag always
                    // matches the value set here.
                    _orderEx.IsGGTLGSB = value;
                }
            }
        }

        private bool _IsGGTSymbol = false;
        public bool IsGGTSymbol
        {
            get
            {
                return _IsGGTSymbol;
            }
            set
            {
                if (_IsGGTSymbol != value)
                {
                    _IsGGTSymbol = value;
                    OnPropertyChanged(nameof(IsGGTSymbol));
                    // Queued on the UI dispatcher so that WPF asks every command's CanExecute
                    // again after the symbol kind changes.
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(
                () => System.Windows.Input.CommandManager.InvalidateRequerySuggested());
                    // Setting the flag forces quantity entry; clearing it leaves IsMoneyAmount as
                    // it was.
                    if (IsGGTSymbol)
                    {
                        Order.IsMoneyAmount = false;
                    }
                }
            }
        }

        private bool _IsGGSymbol = false;
        public bool IsGGSymbol
        {
            get
            {
                return _IsGGSymbol;
            }
            set
            {
                if (_IsGGSymbol != value)
                {
                    _IsGGSymbol = value;
                    OnPropertyChanged(nameof(IsGGSymbol));
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(
                () => System.Windows.Input.CommandManager.InvalidateRequerySuggested());
                    if (IsGGSymbol)
                    {
                        Order.IsMoneyAmount = false;
                    }
                }
            }
        }

        private bool _IsHKZSymbol = false;
        public bool IsHKZSymbol
        {
            get
            {
                return _IsHKZSymbol;
            }
            set
            {
                if (_IsHKZSymbol != value)
                {
                    _IsHKZSymbol = value;
                    OnPropertyChanged(nameof(IsHKZSymbol));
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(
                () => System.Windows.Input.CommandManager.InvalidateRequerySuggested());

                    if (IsHKZSymbol)
                    {
                        Order.IsMoneyAmount = false;
                    }
                }
            }
        }

        /// <summary>
        /// Starts as the shares unit text and is replaced by WHelper.GetQtyUnitText whenever Symbol
        /// or AcctType changes.
        /// </summary>
        private string _UnitText = ResourcesHelper.GetResource("Res_Shares");

        public string UnitText
        {
            get
            {
                return _UnitText;
            }
            set
            {
                if (_UnitText != value)
                {
                    _UnitText = value;
                    OnPropertyChanged(nameof(UnitText));
                }
            }
        }

        public StrategyLimitPriceTradeViewModel()
        {
            DisplayName = "Res_LimitPrice";

            // The GGT list offers the enhanced and bidding types, and the GG list adds the special
            // type. Neither list offers the plain limit type.
            GGTPriceTypeList = new List<string> { StrategyLimitPriceTradeViewModel._GGPriceType_Enhance, StrategyLimitPriceTradeViewModel._GGPriceType_Bid };
            GGPriceTypeList = new List<string> { StrategyLimitPriceTradeViewModel._GGPriceType_Enhance, StrategyLimitPriceTradeViewModel._GGPriceType_Bid, StrategyLimitPriceTradeViewModel._GGPriceType_Special };
            // Subscribes through Order, which is _orderEx, so edits to the symbol and account type
            // drive the flags and the unit text.
            Order.PropertyChanged += OrderEx_PropertyChanged;
        }

        private void OrderEx_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(OrderViewModel.Symbol))
            {
                // All three flags are recomputed on every symbol change. Each setter runs its side
                // effects only when its value actually changes.
                IsGGTSymbol = Helper.WHelper.IsGGTSymbol(Order.Symbol);
                IsGGSymbol = Helper.WHelper.IsGGSymbol(Order.Symbol);
                IsHKZSymbol = Helper.WHelper.IsHKZSymbol(Order.Symbol);
                UnitTextChaned();
            }
            else if (e.PropertyName == nameof(OrderViewModel.AcctType))
            {
                UnitTextChaned();
            }
        }

        private void UnitTextChaned()
        {
            if (Order == null)
            {
                return;
            }

            UnitText = Helper.WHelper.GetQtyUnitText(Order.Symbol, Order.AcctType);
        }

        /// <summary>
        /// Each recognised Market value yields the same one-item list holding "0"; an unrecognised
        /// market yields null.
        /// </summary>
        protected override IEnumerable<string> GetPriceTypeList(string market)
        {
            IList<string> resultList = null;
            if (Market == "SZ")
            {
                resultList = new List<string> { "0"};
            }
            else if (Market == "SH")
            {
                resultList = new List<string> { "0"};
            }
            else if(Market == "BJ")
            {
                resultList = new List<string> { "0" };
            }
            else if (Market == "HKSH" || Market == "HKSZ")
            {
                resultList = new List<string> { "0" };
            }
            else if (Market == "HK")
            {
                resultList = new List<string> { "0"};
            }
            else if (Market == "HKZ")
            {
                resultList = new List<string> { "0" };
            }
            else
            {
                resultList = null;
            }

            return resultList;
        }

        /// <summary>
        /// GGT and HKZ symbols use GGTCheckedPriceType, and GG symbols use GGCheckedPriceType. For
        /// example, IsGGTLGSB true with the bidding type checked gives "HKO,1", and false with the
        /// enhanced type gives "HKN,0". All other symbols fall back to the base parameter.
        /// </summary>
        protected override string GetOrderParam(OrderViewModel order)
        {
            if (WCATSWPF.Helper.WHelper.IsGGTSymbol(Order.Symbol) || WCATSWPF.Helper.WHelper.IsHKZSymbol(Order.Symbol))
            {
                return string.Format("{0},{1}", IsGGTLGSB ? "HKO" : "HKN", PriceTypeToOrderParam(GGTCheckedPriceType));
            }
            else if (WCATSWPF.Helper.WHelper.IsGGSymbol(Order.Symbol))
            {
                return string.Format("{0},{1}", IsGGTLGSB ? "HKO" : "HKN", PriceTypeToOrderParam(GGCheckedPriceType));
            }

            return base.GetOrderParam(order);
        }

        /// <summary>
        /// False whenever the symbol is of any of the three kinds, which matches the setters that
        /// force IsMoneyAmount off.
        /// </summary>
        protected override bool CanSwitchMoneyAndCount()
        {
            return !IsGGTSymbol && !IsGGSymbol && !IsHKZSymbol;
        }
    }
}
