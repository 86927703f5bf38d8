/*
 * Holds the user-set parameters of an ETF arbitrage order and the price-type choices for its ETF
 * leg and stock leg. ETFArbParam keeps the chosen price-type keys, an ETF price that refuses more
 * than four decimals, ETFSingleQty and StocksBuyAmtFreeLimit, each raising change notifications.
 * ETFArbParamViewModel builds the choice lists from the ETF flag, picks matching defaults and
 * points each list's default collection view at its default. Selecting the absolute-value ETF
 * price type turns on IsNeedETFPrice, and GetPriceTypeValue maps a key to its numeric code.
 */
using WCATSWPF.Common;
using WCATSWPF.Helper;
using System;
using System.Collections.Generic;
using System.Windows.Data;

namespace WCATSWPF.ViewModel.Strategy.ETF
{
    public class ETFArbParam:BindableBase
    {
        #region Dependent Variables

        private string priceType_ETF = string.Empty;
        public string PriceType_ETF
        {
            get { return priceType_ETF; }
            set
            {
                if (priceType_ETF != value)
                {
                    // A null value is ignored and the previous text stays, so this property never
                    // becomes null.
                    if (value != null)
                    {
                        priceType_ETF = value;
                        OnPropertyChanged(nameof(PriceType_ETF));
                    }
                }
            }
        }

        private string priceType_Stock = string.Empty;
        public string PriceType_Stock
        {
            get { return priceType_Stock; }
            set
            {
                if (this.priceType_Stock != value)
                {
                    // Same rule as PriceType_ETF: null is dropped without a notification.
                    if (value != null)
                    {
                        priceType_Stock = value;
                        OnPropertyChanged(nameof(PriceType_Stock));
                    }
                }
            }
        }

        private double _ETFPrice;
        public double ETFPrice
        {
            get { return _ETFPrice; }
            set
            {
                if(_ETFPrice != value)
                {
                    // A value whose invariant text has more than four decimals is silently rejected,
                    // so the old price stays and no change is raised. Example: 1.23456 is dropped;
                    // 1.234 and 1.2345 are accepted.
                    if (IsDoubleWithFourDecimalPlaces(value))
                    {
                        _ETFPrice = value;
                        OnPropertyChanged(nameof(ETFPrice));
                    }
                }
            }
        }

        /// <summary>
        /// Counts digits after the "." in the invariant-culture text of 15 significant digits, so a
        /// spinner step such as 1.118 + 1 counts 3. A value printed in exponent form, such as 1E-05,
        /// has no "." and counts as 0 places.
        /// </summary>
        public bool IsDoubleWithFourDecimalPlaces(double number)
        {
            string numberString = number.ToString("G15", System.Globalization.CultureInfo.InvariantCulture);

            int decimalPlaces = 0;
            if (numberString.Contains("."))
            {
                string[] parts = numberString.Split('.');
                // Splitting on the only point gives the integer and fraction parts; for example,
                // "-0.12345" yields "12345", five places, so the value is rejected.
                decimalPlaces = parts[1].Length;
            }

            return decimalPlaces <= 4;
        }

        /// <summary>
        /// Starts at 1 rather than 0; the setter takes any value, including zero or negatives.
        /// </summary>
        private int _ETFSingleQty = 1;
        public int ETFSingleQty
        {
            get { return _ETFSingleQty; }
            set
            {
                if(_ETFSingleQty != value)
                {
                    _ETFSingleQty = value;
                    OnPropertyChanged(nameof(ETFSingleQty));
                }
            }
        }

        private double _stocksBuyAmtFreeLimit;
        public double StocksBuyAmtFreeLimit
        {
            get { return _stocksBuyAmtFreeLimit; }
            set
            {
                this.UpdateProperty(ref _stocksBuyAmtFreeLimit, value);
            }
        }



        #endregion


    }

    public class ETFArbParamViewModel : ETFArbParam
    {

        #region public Dependency Variables
        /// <summary>
        /// Only InitList assigns this list, because the setter is private.
        /// </summary>
        private List<string> listPriceType_Stock;
        public List<string> ListPriceType_Stock
        {
            get { return listPriceType_Stock; }
            private set
            {
                if (listPriceType_Stock != value)
                {
                    listPriceType_Stock = value;
                    OnPropertyChanged(nameof(ListPriceType_Stock));
                }
            }
        }
        private List<string> listPriceType_ETF;
        public List<string> ListPriceType_ETF
        {
            get { return listPriceType_ETF; }
            set
            {
                if (listPriceType_ETF != value)
                {
                    listPriceType_ETF = value;
                    OnPropertyChanged(nameof(ListPriceType_ETF));
                }
            }
        }

        private bool _IsNeedETFPrice;
        public bool IsNeedETFPrice
        {
            get { return _IsNeedETFPrice; }
            set
            {
                if (_IsNeedETFPrice != value)
                {
                    _IsNeedETFPrice = value;
                    OnPropertyChanged(nameof(IsNeedETFPrice));
                }
            }
        }

        #endregion

        /// <summary>
        /// The lists and default price types are chosen from this flag only in the constructor, so
        /// assigning it later changes neither.
        /// </summary>
        public Enum_ETFFlag ETFSubType { get; set; }

        public ETFArbParamViewModel(Enum_ETFFlag flag)
        {
            ETFSubType = flag;
            InitList();
            // Premium defaults to the ETF buy-one price and the stock sell-one price; any other
            // flag swaps them. Each default is present in the list InitList built for the same
            // flag, so the view moves below find it.
            if (ETFSubType == Enum_ETFFlag.Premium)
            {
                this.PriceType_ETF = "Res_Buy1";
                this.PriceType_Stock = "Res_Sell1";
            }
            else
            {
                this.PriceType_ETF = "Res_Sell1";
                this.PriceType_Stock = "Res_Buy1";
            }


            // The handler is attached after the defaults are set, so those assignments do not run
            // it and IsNeedETFPrice starts false, which matches because neither default is the
            // absolute-value key.
            this.PropertyChanged += ETFArbParamViewModel_PropertyChanged;
            // Moves the current item of each list's default collection view to the chosen default
            // key, so a selector that follows the default view opens on it.
            CollectionViewSource.GetDefaultView(ListPriceType_ETF)
                .MoveCurrentTo(this.PriceType_ETF);

            CollectionViewSource.GetDefaultView(ListPriceType_Stock)
                .MoveCurrentTo(PriceType_Stock);

            // These handlers are attached after the moves above, so positioning the defaults does
            // not raise them.
            CollectionViewSource.GetDefaultView(ListPriceType_ETF).CurrentChanged += ListPriceTypeETF_CurrentChanged;
            CollectionViewSource.GetDefaultView(ListPriceType_Stock).CurrentChanged+= ListPriceTypeStock_CurrentChanged;
        }

        private void ListPriceTypeETF_CurrentChanged(object? sender, EventArgs e)
        {
            var currentItem = CollectionViewSource.GetDefaultView(ListPriceType_ETF).CurrentItem;
        }
       

        private void ListPriceTypeStock_CurrentChanged(object? sender, EventArgs e)
        {
            var currentItem = CollectionViewSource.GetDefaultView(ListPriceType_Stock).CurrentItem;
        }

        private void ETFArbParamViewModel_PropertyChanged(object? sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // The name is compared as a literal and must stay equal to the property's name for the
            // switch to track the ETF price type.
            if(e.PropertyName == "PriceType_ETF")
            {
                // Only the absolute-value key needs an explicit ETF price; any other key turns the
                // price input off. That key appears only in the ETF list.
                if (PriceType_ETF == "Res_AbsoluteValue")
                    IsNeedETFPrice = true;
                else
                    IsNeedETFPrice = false;
            }

        }


        /// <summary>
        /// Turns a price-type key into its numeric code as text, "1" through "18"; for example,
        /// "Res_Sell1" gives "9" and "Res_Buy1" gives "14". A null or unknown key gives an empty
        /// string. Keys are compared exactly, so the case must match.
        /// </summary>
        public static string GetPriceTypeValue(string text)
        {
            if (text == "Res_AbsoluteValue")    return "1";
            if (text == "Res_PreviousClosingPrice")    return "2";
            if (text == "Res_OpeningPrice")   return "3";
            if (text == "Res_HighPrice") return "4";
            if (text == "Res_LowPrice") return "5";
            if (text == "Res_UpLimitPrice") return "6";
            if (text == "Res_DownLimitPrice") return "7";
            if (text == "Res_CurrentPrice") return "8";
            if (text == "Res_Sell1") return "9";
            if (text == "Res_Sell2") return "10";
            if (text == "Res_Sell3") return "11";
            if (text == "Res_Sell4") return "12";
            if (text == "Res_Sell5") return "13";
            if (text == "Res_Buy1") return "14";
            if (text == "Res_Buy2") return "15";
            if (text == "Res_Buy3") return "16";
            if (text == "Res_Buy4") return "17";
            if (text == "Res_Buy5") return "18";

            return string.Empty;
        }

        /// <summary>
        /// Builds both choice lists for the flag. For Premium, the stock leg offers sell levels one
        /// to five with only buy-one from the other side, and the ETF leg offers buy levels one to
        /// five with only sell-one; the other flag mirrors this. Each stock list starts with the
        /// current price, each ETF list with the absolute-value key, and all end with the up and
        /// down limit prices.
        /// </summary>
        private void InitList()
        {
            if (ETFSubType == Enum_ETFFlag.Premium)
            {
                ListPriceType_Stock = new List<string>();
                ListPriceType_Stock.Add("Res_CurrentPrice");
                ListPriceType_Stock.Add("Res_Sell1");
                ListPriceType_Stock.Add("Res_Sell2");
                ListPriceType_Stock.Add("Res_Sell3");
                ListPriceType_Stock.Add("Res_Sell4");
                ListPriceType_Stock.Add("Res_Sell5");
                ListPriceType_Stock.Add("Res_Buy1");
                ListPriceType_Stock.Add("Res_UpLimitPrice");
                ListPriceType_Stock.Add("Res_DownLimitPrice");


                ListPriceType_ETF = new List<string>();
                ListPriceType_ETF.Add("Res_AbsoluteValue");
                ListPriceType_ETF.Add("Res_CurrentPrice");
                ListPriceType_ETF.Add("Res_Buy1");
                ListPriceType_ETF.Add("Res_Buy2");
                ListPriceType_ETF.Add("Res_Buy3");
                ListPriceType_ETF.Add("Res_Buy4");
                ListPriceType_ETF.Add("Res_Buy5");
                ListPriceType_ETF.Add("Res_Sell1");
                ListPriceType_ETF.Add("Res_UpLimitPrice");
                ListPriceType_ETF.Add("Res_DownLimitPrice");
            }
            else
            {
                ListPriceType_Stock = new List<string>();
                ListPriceType_Stock.Add("Res_CurrentPrice");
                ListPriceType_Stock.Add("Res_Buy1");
                ListPriceType_Stock.Add("Res_Buy2");
                ListPriceType_Stock.Add("Res_Buy3");
                ListPriceType_Stock.Add("Res_Buy4");
                ListPriceType_Stock.Add("Res_Buy5");
                ListPriceType_Stock.Add("Res_Sell1");
                ListPriceType_Stock.Add("Res_UpLimitPrice");
                ListPriceType_Stock.Add("Res_DownLimitPrice");

                ListPriceType_ETF = new List<string>();
                ListPriceType_ETF.Add("Res_AbsoluteValue");
                ListPriceType_ETF.Add("Res_CurrentPrice");
                ListPriceType_ETF.Add("Res_Sell1");
                ListPriceType_ETF.Add("Res_Sell2");
                ListPriceType_ETF.Add("Res_Sell3");
                ListPriceType_ETF.Add("Res_Sell4");
                ListPriceType_ETF.Add("Res_Sell5");
                ListPriceType_ETF.Add("Res_Buy1");
                ListPriceType_ETF.Add("Res_UpLimitPrice");
                ListPriceType_ETF.Add("Res_DownLimitPrice");
            }
        }

    }
}
