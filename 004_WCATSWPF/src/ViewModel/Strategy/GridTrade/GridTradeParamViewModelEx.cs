/*
 * Extends the grid-trade parameter view model with display texts and option lists for the UI, and
 * keeps them in step with the base class's coded fields. A single PropertyChanged handler,
 * attached first in the constructor, maps each side to the other: the spread mode text to
 * UpDownSpreadMode, the order price text to OrderPriceType, and the spread fractions to their
 * hundredfold values. The equality checks in this class's setters end the round trips, because
 * writing back an unchanged text raises no further event. The benchmark price value choices are
 * rebuilt from the update time point and the two post-first flags whenever any of them changes.
 */
using System.Collections.Generic;
using System.Linq;
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.Strategy.GridTrade
{
    public class GridTradeParamViewModelEx : GridTradeParamViewModel
    {
        private IEnumerable<string> _BenchmarkPriceUpdateTimePointList;
        private IEnumerable<string> _BenchmarkPriceUpdateValueList;
        private IEnumerable<string> _BuyTradeSideList;
        private IEnumerable<string> _SellTradeSideList;
        /// <summary>
        /// The handler compares mode texts by string value, so UpDownSpreadModeTexts must hold
        /// these exact strings for a selection to map back to a mode.
        /// </summary>
        private static string _PriceModeText => "Res_ByValue";
        private static string _PercentModeText => "Res_ByPercentage";

        public static string _GridPriceText => "Res_AccordingToGridPrice";
        public static string _TriggerPriceText => "Res_LatestMarketPrice";
        public string SelectedModeText
        {
            get { return _SelectedModeText; }
            set
            {
                if (_SelectedModeText != value)
                {
                    _SelectedModeText = value;
                    OnPropertyChanged("SelectedModeText");
                }
            }
        }

        public string SelectedOrderPriceTypeText
        {
            get { return _SelectedOrderPriceTypeText; }
            set
            {
                if (_SelectedOrderPriceTypeText != value)
                {
                    _SelectedOrderPriceTypeText = value;
                    OnPropertyChanged("SelectedOrderPriceTypeText");
                    // Choosing the grid price text clears both IsFallSell and IsTurnBuy, while
                    // choosing the latest market price text leaves them as they are.
                    if (_GridPriceText.Equals(SelectedOrderPriceTypeText))
                    {
                        IsFallSell = false;
                        IsTurnBuy = false;
                    }
                }
            }
        }

        public string SelectedBuyTradeSide
        {
            get { return _SelectedBuyTradeSide; }
            set
            {
                if (_SelectedBuyTradeSide != value)
                {
                    _SelectedBuyTradeSide = value;
                    OnPropertyChanged("SelectedBuyTradeSide");
                }
            }
        }

        public string SelectedSellTradeSide
        {
            get { return _SelectedSellTradeSide; }
            set
            {
                if (_SelectedSellTradeSide != value)
                {
                    _SelectedSellTradeSide = value;
                    OnPropertyChanged("SelectedSellTradeSide");
                }
            }
        }

        public bool IsUpDownSpreadPriceMode
        {
            get { return _IsUpDownSpreadPriceMode; }
            set
            {
                if (_IsUpDownSpreadPriceMode != value)
                {
                    _IsUpDownSpreadPriceMode = value;
                    OnPropertyChanged("IsUpDownSpreadPriceMode");
                }
            }
        }

        public IEnumerable<string> BenchmarkPriceUpdateTimePointList
        {
            get { return _BenchmarkPriceUpdateTimePointList; }
            private set
            {
                if (_BenchmarkPriceUpdateTimePointList != value)
                {
                    _BenchmarkPriceUpdateTimePointList = value;
                    OnPropertyChanged("BenchmarkPriceUpdateTimePointList");
                    // Refreshing the value list here means a new time point list always comes with
                    // a value list that matches the current settings.
                    GetBenchmarkPriceUpdateValueList();
                }
            }
        }

        public IEnumerable<string> BenchmarkPriceUpdateValueList
        {
            get { return _BenchmarkPriceUpdateValueList; }
            private set
            {
                if (_BenchmarkPriceUpdateValueList != value)
                {
                    _BenchmarkPriceUpdateValueList = value;
                    OnPropertyChanged("BenchmarkPriceUpdateValueList");
                }
            }
        }

        public IEnumerable<string> BuyTradeSideList
        {
            get { return _BuyTradeSideList; }
            private set
            {
                if (_BuyTradeSideList != value)
                {
                    _BuyTradeSideList = value;
                    OnPropertyChanged("BuyTradeSideList");
                }
            }
        }

        public IEnumerable<string> SellTradeSideList
        {
            get { return _SellTradeSideList; }
            private set
            {
                if (_SellTradeSideList != value)
                {
                    _SellTradeSideList = value;
                    OnPropertyChanged("SellTradeSideList");
                }
            }
        }

        public FocusManagerLogicBox FocusLogicBox
        {
            get;
            set;
        }

        /// <summary>
        /// The list order sets the order of the mode choices, with the by-value text first.
        /// </summary>
        public List<string> UpDownSpreadModeTexts { get; private set; } = new List<string>
        {
            _PriceModeText, _PercentModeText
        };


        public List<string> OrderPriceTypeTexts { get; private set; } = new List<string>
        {
             _GridPriceText,
             _TriggerPriceText
        };

        private string _SelectedModeText = string.Empty;

        private string _SelectedOrderPriceTypeText = string.Empty;
        private string _SelectedBuyTradeSide = string.Empty;
        private string _SelectedSellTradeSide = string.Empty;


        /// <summary>
        /// Starts as true to match the by-value text that the constructor selects first.
        /// </summary>
        private bool _IsUpDownSpreadPriceMode = true;


        public GridTradeParamViewModelEx()
        {

            // Subscribed before any property is set, so the assignments below go through the
            // handler and fill in the base-class codes.
            PropertyChanged += GridTradeParamViewModelEx_PropertyChanged;
            IsUpDownSpreadPriceMode = UpDownSpreadMode != _UpDownSpreadPercentMode;

            // The field starts empty, so this assignment always raises a change, and the handler
            // then sets UpDownSpreadMode to "0".
            SelectedModeText = _PriceModeText;

            // Going through the time point setter also builds the first benchmark value list.
            GetBenchmarkPriceUpdateTimePointList();

            BuyTradeSideList = new List<string>
            {
                "1",
                "E40",
            };
            // Defaults the base BuyTradeSide to the first entry, "1". The list is built just
            // above, so index 0 exists.
            BuyTradeSide = BuyTradeSideList.ToList()[0];
            SellTradeSideList = new List<string>
            {
                "2",
                "E30"
            };
            SellTradeSide = SellTradeSideList.ToList()[0];

            // Runs last and changes the text from empty, which clears IsFallSell and IsTurnBuy
            // and, through the handler, sets OrderPriceType to "1".
            SelectedOrderPriceTypeText = _GridPriceText;
        }

        private void GridTradeParamViewModelEx_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Each branch handles one property name. Any name not listed here is ignored.
            if (e.PropertyName == "UpDownSpreadMode")
            {
                if (UpDownSpreadMode == _UpDownSpreadPercentMode)
                {
                    SelectedModeText = _PercentModeText;

                }
                else
                {
                    SelectedModeText = _PriceModeText;
                }
                // For example, if UpDownSpreadMode equals the percent mode, the text becomes the
                // percentage text and IsUpDownSpreadPriceMode becomes false.
                IsUpDownSpreadPriceMode = UpDownSpreadMode != _UpDownSpreadPercentMode;
            }
            else if (e.PropertyName == "SelectedModeText")
            {
                if (SelectedModeText == _PercentModeText)
                {
                    UpDownSpreadMode = _UpDownSpreadPercentMode;
                }
                else
                {
                    // Any text other than the percentage text, including the by-value text, maps
                    // to mode "0".
                    UpDownSpreadMode = "0";
                }
            }
            else if (e.PropertyName == "UpSpreadPercent")
            {
                // A NaN fraction leaves the hundredfold value unchanged. Otherwise a fraction of
                // 0.05 becomes 5.
                if (!(double.IsNaN(UpSpreadPercent)))
                {
                    HundredUpSpreadPercent = 100 * UpSpreadPercent;
                }

            }
            else if (e.PropertyName == "DownSpreadPercent")
            {
                if (!(double.IsNaN(DownSpreadPercent)))
                {
                    HundredDownSpreadPercent = 100 * DownSpreadPercent;
                }
            }
            else if (e.PropertyName == "UpdateBenchmarkPriceTime" ||
                e.PropertyName == "IsPostBuyOrderFirst" ||
                e.PropertyName == "IsPostSellOrderFirst"
                )
            {
                GetBenchmarkPriceUpdateValueList();
            }
            else if (e.PropertyName == "SelectedOrderPriceTypeText")
            {
                // Only the latest market price text gives "2". Any other text, including an empty
                // one, gives "1".
                if (SelectedOrderPriceTypeText == _TriggerPriceText)
                {
                    OrderPriceType = "2";
                }
                else
                {
                    OrderPriceType = "1";
                }

            }
            else if (e.PropertyName == "OrderPriceType")
            {
                // This reverses the mapping above: any code other than "2" shows the grid price
                // text, and that setter also clears IsFallSell and IsTurnBuy.
                if (OrderPriceType == "2")
                {
                    SelectedOrderPriceTypeText = _TriggerPriceText;
                }
                else
                {
                    SelectedOrderPriceTypeText = _GridPriceText;
                }
            }
        }
        /// <summary>
        /// A new list is assigned each time, so the setter's reference check passes and both the
        /// change notification and the value list refresh always run.
        /// </summary>
        protected void GetBenchmarkPriceUpdateTimePointList()
        {
            BenchmarkPriceUpdateTimePointList = new List<string> {
                "0", //開始前
                "1"  //每次下單
                 };
        }
        /// <summary>
        /// Picks the allowed benchmark values by checking in order. Time point "0" wins whatever
        /// the post-first flags are. Time point "1" with neither flag set offers two values, and
        /// either flag set offers only "2". For example, time "1" with IsPostBuyOrderFirst true
        /// skips the second branch and gives the single-entry list.
        /// </summary>
        protected void GetBenchmarkPriceUpdateValueList()
        {
            if (UpdateBenchmarkPriceTime == "0")
            {
                BenchmarkPriceUpdateValueList = new List<string> {
                "0", //當下市價
                "2", //繼續監控
                "1", //最近成交價
                 };

            }
            else if (UpdateBenchmarkPriceTime == "1"
                && !IsPostBuyOrderFirst
                && !IsPostSellOrderFirst
                )
            {
                BenchmarkPriceUpdateValueList = new List<string> {
                "1", //最近成交價
                "2", //繼續監控
                 };
            }
            else if (IsPostBuyOrderFirst || IsPostSellOrderFirst)
            {
                BenchmarkPriceUpdateValueList = new List<string> {
                "2", //繼續監控
                 };
            }
            else
            {
                // Reached only when the time point is neither "0" nor "1" and neither flag is set,
                // so bindings then see a null list.
                BenchmarkPriceUpdateValueList = null;
            }
        }
    }
}
