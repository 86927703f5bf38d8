/*
 * Holds the settings of an ETF basket trade as a bindable view model: the price slot used for
 * buying and for selling, basket count, balance use, balance-or-position choice, price offsets and
 * two limit-price guards. The constructor fills the option lists and selects the first entry of
 * each as the default. It reads the two guard flags from the global system parameters and moves
 * each list's default collection view to the selection. A handler the object attaches to its own
 * PropertyChanged event keeps the percent-offset flags in step with the chosen slots. Static maps
 * turn slot resource keys into price type codes and book depth levels.
 */
using System.Collections.Generic;
using System.Windows.Data;
using CATSBizManager_CSharp;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Strategy.ETF
{
    public class ETFBasketTradeParam : BindableBase
    {
        /// <summary>
        /// Price type code for the automatic slot; the PropertyChanged handler compares against it
        /// to turn off percent offsets.
        /// </summary>
        public static readonly string _AutoBookPrice = "PKAuto";
        /// <summary>
        /// Maps slot resource keys to price type codes for GetPriceType. It holds more keys than
        /// the two slot lists in InitList offer.
        /// </summary>
        public static readonly Dictionary<string, string> _PKIndexTextToPriceTypeMap = new Dictionary<string, string>
        { {"Res_AutomaticPlateMouth" , _AutoBookPrice} , {"Res_Sell1" , "PK9"} , {"Res_Sell2" , "PK10"} ,
          {"Res_Sell3", "PK11"} , {"Res_Sell4" , "PK12"} , {"Res_Sell5" , "PK13"} , {"Res_Buy1",  "PK14" } ,
          {"Res_Buy2" , "PK15"} , {"Res_Buy3" , "PK16"} , {"Res_Buy4" , "PK17"} , {"Res_Buy5" , "PK18"} ,
          {"Res_CurrentPrice" , "PK8"} , {"Res_MarketPrice" , "PK19"} , {"Res_UpLimitPrice", "PK6"} , {"Res_DownLimitPrice" , "PK7"} };
        /// <summary>
        /// Gives the book depth, 1 to 5, for each bid key; the ask map below does the same for sell
        /// keys. Both are public, non-readonly statics, so every instance sees the same
        /// dictionaries.
        /// </summary>
        public static Dictionary<string, int> _BidIndexTextToIndexMap = new() { { "Res_Buy1", 1 }, { "Res_Buy2", 2 }, { "Res_Buy3", 3 }, { "Res_Buy4", 4 }, { "Res_Buy5", 5 } };
        public static Dictionary<string, int> _AskIndexTextToIndexMap = new() { { "Res_Sell1", 1 }, { "Res_Sell2", 2 }, { "Res_Sell3", 3 }, { "Res_Sell4", 4 }, { "Res_Sell5", 5 } };
        /// <summary>
        /// These hold the selected resource key, not the price type code; GetPriceType does that
        /// conversion.
        /// </summary>
        private string _BuyTradeSidePKIndex;
        private string _SellTradeSidePKIndex;
        private List<string> _BuyTradeSidePKIndexLists;
        private List<string> _SellTradeSidePKIndexLists;
        #region 买入和卖出价格栏位
        /// <summary>
        /// 买入价格栏位
        /// </summary>
        public string BuyTradeSidePKIndex
        {
            get
            {
                return _BuyTradeSidePKIndex;
            }

            set
            {
                // A null value is ignored, so the previous key stays selected instead of being
                // cleared.
                if (_BuyTradeSidePKIndex != value && value != null)
                {
                    _BuyTradeSidePKIndex = value;
                    // Raising this runs ETFBasketTradeParam_PropertyChanged, which recomputes
                    // IsBuyPercentOffset from the new slot.
                    OnPropertyChanged("BuyTradeSidePKIndex");
                }
            }
        }

        /// <summary>
        /// 卖出价格栏位
        /// </summary>
        public string SellTradeSidePKIndex
        {
            get
            {
                return _SellTradeSidePKIndex;
            }

            set
            {
                if (_SellTradeSidePKIndex != value && value != null)
                {
                    _SellTradeSidePKIndex = value;
                    // Raising this makes the handler recompute IsSellPercentOffset.
                    OnPropertyChanged("SellTradeSidePKIndex");
                }
            }
        }

        public List<string> BuyTradeSidePKIndexLists
        {
            get
            {
                return _BuyTradeSidePKIndexLists;
            }

            set
            {
                // The check compares references, so assigning a new list always notifies, while
                // changing the current list in place notifies nothing.
                if (_BuyTradeSidePKIndexLists != value)
                {
                    _BuyTradeSidePKIndexLists = value;
                    OnPropertyChanged("BuyTradeSidePKIndexLists");
                }
            }
        }

        public List<string> SellTradeSidePKIndexLists
        {
            get
            {
                return _SellTradeSidePKIndexLists;
            }

            set
            {
                if (_SellTradeSidePKIndexLists != value)
                {
                    _SellTradeSidePKIndexLists = value;
                    OnPropertyChanged("SellTradeSidePKIndexLists");
                }
            }
        }
        #endregion

        #region 篮子数量
        private int _BasketCount;

        public int BasketCount
        {
            get { return _BasketCount; }
            set
            {
                // No range check: zero or negative counts are stored as given.
                if (_BasketCount != value)
                {
                    _BasketCount = value;
                    OnPropertyChanged("BasketCount");
                }
            }
        }
        #endregion

        #region 复选框是否使用余额
        private bool isUseBalance;

        public bool IsUseBalance
        {
            get { return isUseBalance; }
            set
            {
                if (isUseBalance != value)
                {
                    isUseBalance = value;
                    OnPropertyChanged("IsUseBalance");
                }
            }
        }
        #endregion

        #region 使用可用余额或者仓位数
        private string _UsePositionType;

        private List<string> _UsePositionTypeList;

        public string UsePositionType
        {
            get
            {
                return _UsePositionType;
            }

            set
            {
                // Null is ignored here as well, keeping the current choice.
                if (_UsePositionType != value && value != null)
                {
                    _UsePositionType = value;
                    OnPropertyChanged("UsePositionType");
                }
            }
        }

        public List<string> UsePositionTypeList
        {
            get
            {
                return _UsePositionTypeList;
            }

            set
            {
                if (_UsePositionTypeList != value)
                {
                    _UsePositionTypeList = value;
                    OnPropertyChanged("UsePositionTypeList");
                }
            }
        }
        #endregion

        #region  跌停时不买入&涨停时不卖出
        private bool _IsNotBuyOnDownStop;
        private bool _IsNotSellOnUpStop;
        public bool IsNotBuyOnDownStop
        {
            get { return _IsNotBuyOnDownStop; }
            set
            {
                if (_IsNotBuyOnDownStop != value)
                {
                    _IsNotBuyOnDownStop = value;
                    OnPropertyChanged("IsNotBuyOnDownStop");
                    // Each change is saved at once as a one-entry list with "1" for on and "0" for
                    // off. The constructor writes the backing field directly, so loading the value
                    // does not save it back.
                    List<SystemParamValueField> list = new List<SystemParamValueField>();
                    WHelper.AddToSaveSystemParamValueField(list, SettingConst.GUI_ETF_NotBuyOnDownStop, _IsNotBuyOnDownStop ? "1" : "0", "", "WCATS");
                    WHelper.SaveSystemParamValueField(list, false);
                }
            }
        }

        public bool IsNotSellOnUpStop
        {
            get { return _IsNotSellOnUpStop; }
            set
            {
                if (_IsNotSellOnUpStop != value)
                {
                    _IsNotSellOnUpStop = value;
                    OnPropertyChanged("IsNotSellOnUpStop");
                    // Same immediate save as the buy guard, under the sell guard's key.
                    List<SystemParamValueField> list = new List<SystemParamValueField>();
                    WHelper.AddToSaveSystemParamValueField(list, SettingConst.GUI_ETF_NotSellOnUpStop, _IsNotSellOnUpStop ? "1" : "0", "", "WCATS");
                    WHelper.SaveSystemParamValueField(list, false);
                }
            }
        }

        /// <summary>
        /// Returns defaultValue when the key is absent. With the default "", the constructor's
        /// comparison with "1" is false, so a missing setting leaves the guard off.
        /// </summary>
        private static string GetParam(string key, string defaultValue = "")
        {
            var dic = GlobalHelper.GetInstance().GlobalSystemParam;
            if (!dic.ContainsKey(key))
            {
                return defaultValue;
            }
            return dic[key];
        }
        #endregion

        private int _BuyPriceOffset;

        public int BuyPriceOffset
        {
            get { return _BuyPriceOffset; }
            set
            {
                // Whether this offset is a percentage is tracked separately by IsBuyPercentOffset.
                if (_BuyPriceOffset != value)
                {
                    _BuyPriceOffset = value;
                    OnPropertyChanged("BuyPriceOffset");
                }
            }
        }

        /// <summary>
        /// Starts true; the handler sets it false only when the buy slot maps to _AutoBookPrice.
        /// </summary>
        private bool _IsBuyPercentOffset = true;
        public bool IsBuyPercentOffset
        {
            get => _IsBuyPercentOffset;
            set
            {
                if (_IsBuyPercentOffset != value)
                {
                    _IsBuyPercentOffset = value;
                    OnPropertyChanged("IsBuyPercentOffset");
                }
            }
        }

        private int _SellPriceOffset;

        public int SellPriceOffset
        {
            get
            {
                return _SellPriceOffset;
            }

            set
            {
                if (_SellPriceOffset != value)
                {
                    _SellPriceOffset = value;
                    OnPropertyChanged("SellPriceOffset");
                }
            }
        }

        /// <summary>
        /// Starts true; the handler sets it false only when the sell slot maps to _AutoBookPrice.
        /// </summary>
        private bool _IsSellPercentOffset = true;
        public bool IsSellPercentOffset
        {
            get => _IsSellPercentOffset;
            set
            {
                if (_IsSellPercentOffset != value)
                {
                    _IsSellPercentOffset = value;
                    OnPropertyChanged("IsSellPercentOffset");
                }
            }
        }

        #region constructors
        public ETFBasketTradeParam()
        {
            // Subscribing before the default slots are assigned makes those assignments run the
            // handler. The first slot is "Res_AutomaticPlateMouth", which maps to "PKAuto", so
            // both percent flags start as false.
            PropertyChanged += ETFBasketTradeParam_PropertyChanged;
            // Must run before the [0] lookups below, which would throw on null lists.
            InitList();
            UsePositionType = UsePositionTypeList[0];
            BuyTradeSidePKIndex = BuyTradeSidePKIndexLists[0];
            SellTradeSidePKIndex = SellTradeSidePKIndexLists[0];
            // Loaded into the backing fields so the setters' save and notification do not run.
            _IsNotBuyOnDownStop = GetParam(SettingConst.GUI_ETF_NotBuyOnDownStop) == "1";
            _IsNotSellOnUpStop = GetParam(SettingConst.GUI_ETF_NotSellOnUpStop) == "1";

            // Makes each list's shared default view start with the selected item as its current
            // item.
            CollectionViewSource.GetDefaultView(UsePositionTypeList).MoveCurrentTo(UsePositionType);
            CollectionViewSource.GetDefaultView(BuyTradeSidePKIndexLists).MoveCurrentTo(BuyTradeSidePKIndex);
            CollectionViewSource.GetDefaultView(SellTradeSidePKIndexLists).MoveCurrentTo(SellTradeSidePKIndex);
        }

        private void ETFBasketTradeParam_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Property names are matched as literal strings, so renaming a property also needs
            // these strings changed.
            if (e.PropertyName == "BuyTradeSidePKIndex")
                IsBuyPercentOffset = GetPriceType(BuyTradeSidePKIndex) != _AutoBookPrice;
            else if (e.PropertyName == "SellTradeSidePKIndex")
                IsSellPercentOffset = GetPriceType(SellTradeSidePKIndex) != _AutoBookPrice;
        }

        /// <summary>
        /// 根据价格文本id 获取价格类型
        /// </summary>
        /// <param name="pkIndexText"></param>
        /// <returns></returns>
        public static string GetPriceType(string pkIndexText)
        {
            // A null, empty or unknown key gives string.Empty, which differs from _AutoBookPrice
            // and so leaves percent offsets on. For example, "Res_Buy3" returns "PK16".
            if (!string.IsNullOrEmpty(pkIndexText) && _PKIndexTextToPriceTypeMap.ContainsKey(pkIndexText))
                return _PKIndexTextToPriceTypeMap[pkIndexText];
            else
                return string.Empty;
        }

        #endregion
        #region init
        private void InitList()
        {
            // Order matters because the constructor selects index 0. The buy list runs automatic,
            // then ask levels, then bid levels, then current price.
            BuyTradeSidePKIndexLists = new List<string>()
            {
                "Res_AutomaticPlateMouth", "Res_Sell1" , "Res_Sell2" , "Res_Sell3" , "Res_Sell4" , "Res_Sell5",
                "Res_Buy1", "Res_Buy2" , "Res_Buy3" , "Res_Buy4" , "Res_Buy5" , "Res_CurrentPrice"
            };
            // The sell list mirrors the buy list, putting bid levels before ask levels.
            SellTradeSidePKIndexLists = new List<string>()
            {
                "Res_AutomaticPlateMouth", "Res_Buy1", "Res_Buy2" , "Res_Buy3" , "Res_Buy4" , "Res_Buy5",
                "Res_Sell1" , "Res_Sell2" , "Res_Sell3" , "Res_Sell4" , "Res_Sell5" , "Res_CurrentPrice"
            };

            // Index 0, "Res_AvailableAmount", becomes the default UsePositionType.
            UsePositionTypeList = new List<string>()
            {
                "Res_AvailableAmount" , "Res_NoOfPositions"
            };
        }
        #endregion
    }
}
