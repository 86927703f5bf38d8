/*
 * Holds the order parameters for one side of the hedge strategy, buy or sell, fixed by the
 * constructor flag. The constructor sets the side's title key, trade side and hedge-flag choices
 * and builds the price-type lists for that side. It then fills each blank selection with the first
 * entry of its list. The order matters because InitDefaultParam reads the lists and HedgeFlags
 * built just before it. Tick, replace-tick, replace-count and cancel-time values start null and
 * are not filled here.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Data;
using WCATSWPF.ViewModel.Trade;
using WCATSWPF.Common;
using System.Data.SqlTypes;

namespace WCATSWPF.ViewModel.Strategy.ESFutureStrategy
{
    public class ETFAndFuturesHedgeTradeParamViewModel : BaseViewModel
    {

        #region property

        /// <summary>
        /// IsBuy and Title are plain auto-properties with no change notification; only the
        /// constructor sets them here, and changing IsBuy later does not rebuild the lists or
        /// defaults.
        /// </summary>
        public bool IsBuy { get; set; } = true;

        public string Title { get; set; } = String.Empty;

        private string _Ticks = null;

        private string _ReplaceTicks = null;

        private string _MaxReplaceCount = null;

        private string _HedgeFlag = null;

        /// <summary>
        /// Public field behind HedgeFlags; writing it directly skips the PropertyChanged that the
        /// property setter raises. _TradeSideList below works the same way.
        /// </summary>
        public IEnumerable<string> _HedgeFlags = null;

        private CollectionView _PriceTypeListView;
        private CollectionView _PriceTypeListBDView;
        private string _PriceTypeBD;
        private string _TradeSide;
        private string _PriceType;

        public IEnumerable<string> _TradeSideList = null;

        private string _AutoCancelTime;

        /// <summary>
        /// Ticks, ReplaceTicks and MaxReplaceCount raise their names as string literals, so
        /// renaming one of these properties means updating its literal as well.
        /// </summary>
        public string Ticks
        {
            get { return _Ticks; }
            set
            {
                if (_Ticks != value)
                {
                    _Ticks = value;
                    OnPropertyChanged("Ticks");
                }
            }
        }

        public string ReplaceTicks
        {
            get { return _ReplaceTicks; }
            set
            {
                if (_ReplaceTicks != value)
                {
                    _ReplaceTicks = value;
                    OnPropertyChanged("ReplaceTicks");
                }
            }
        }

        public string MaxReplaceCount
        {
            get { return _MaxReplaceCount; }
            set
            {
                if (_MaxReplaceCount != value)
                {
                    _MaxReplaceCount = value;
                    OnPropertyChanged("MaxReplaceCount");
                }
            }
        }

        public string HedgeFlag
        {
            get { return _HedgeFlag; }
            set
            {
                if (_HedgeFlag != value)
                {
                    _HedgeFlag = value;
                    OnPropertyChanged(nameof(HedgeFlag));
                }
            }
        }


        public IEnumerable<string> HedgeFlags
        {
            get { return _HedgeFlags; }
            set
            {
                if (_HedgeFlags != value)
                {
                    _HedgeFlags = value;
                    OnPropertyChanged(nameof(HedgeFlags));
                }
            }
        }
        /// <summary>
        /// The private setter means only UpdatePriceList builds this view.
        /// </summary>
        public CollectionView PriceTypeListView
        {
            get { return _PriceTypeListView; }
            private set
            {
                if (_PriceTypeListView != value)
                {
                    _PriceTypeListView = value;
                    OnPropertyChanged(nameof(PriceTypeListView));
                }
            }
        }

        /// <summary>
        /// A second view over the same items list as PriceTypeListView. Each view keeps its own
        /// current position while both show the same entries.
        /// </summary>
        public CollectionView PriceTypeListBDView
        {
            get { return _PriceTypeListBDView; }
            private set
            {
                if (_PriceTypeListBDView != value)
                {
                    _PriceTypeListBDView = value;
                    OnPropertyChanged(nameof(PriceTypeListBDView));
                }
            }
        }
        public string PriceTypeBD
        {
            get { return _PriceTypeBD; }
            set
            {
                if (_PriceTypeBD != value)
                {
                    _PriceTypeBD = value;
                    OnPropertyChanged(nameof(PriceTypeBD));
                }
            }
        }
        public string TradeSide
        {
            get { return _TradeSide; }
            set
            {
                if (_TradeSide != value)
                {
                    _TradeSide = value;
                    OnPropertyChanged(nameof(TradeSide));
                }
            }
        }
        public string PriceType
        {
            get { return _PriceType; }
            set
            {
                if (_PriceType != value)
                {
                    _PriceType = value;
                    OnPropertyChanged(nameof(PriceType));
                }
            }
        }
        public IEnumerable<string> TradeSideList
        {
            get { return _TradeSideList; }
            private set
            {
                if (_TradeSideList != value)
                {
                    _TradeSideList = value;
                    OnPropertyChanged(nameof(TradeSideList));
                }
            }
        }
        public string AutoCancelTime
        {
            get { return _AutoCancelTime; }
            set
            {
                if (_AutoCancelTime != value)
                {
                    _AutoCancelTime = value;
                    OnPropertyChanged(nameof(AutoCancelTime));
                }
            }
        }

        #endregion


        #region constructor

        public ETFAndFuturesHedgeTradeParamViewModel(bool isBuy)
        {
            IsBuy = isBuy;
            // Title is set to a key string; no translation happens in this class.
            Title = IsBuy ? "Res_ParameterBuy" : "Res_ParameterSell";
            // Kept by UpdateTradeSideList, which only falls back to the first list item when the
            // current side is blank or not in the list.
            TradeSide = IsBuy ? "1" : "2";
            // Must be set before InitDefaultParam, which takes the first entry, "1", as the
            // default HedgeFlag.
            HedgeFlags = new List<string>() { "1", "3" };
            // Must run before InitDefaultParam, which reads the first item of each price view.
            UpdatePriceList();
            UpdateTradeSideList();
            InitDefaultParam();
        }

        /// <summary>
        /// Buy and sell offer different price-type codes, but both lists start with "8". Either
        /// side therefore defaults PriceType and PriceTypeBD to "8".
        /// </summary>
        private void UpdatePriceList()
        {
            List<string> items;
            if (IsBuy)
            {
                items = new List<string> { "8", "9", "10", "11", "12", "13", "14" };
            }
            else
            {
                items = new List<string> { "8", "14", "15", "16", "17", "18", "9" };
            }
            PriceTypeListView = new ListCollectionViewEx(items);
            // Position -1 leaves the view with no current item, so its currency preselects
            // nothing; PriceType is held separately as a string.
            PriceTypeListView.MoveCurrentToPosition(-1);

            PriceTypeListBDView = new ListCollectionViewEx(items);
            PriceTypeListBDView.MoveCurrentToPosition(-1);
        }


        private void UpdateTradeSideList()
        {
            // Both branches build the same {"1","2"} list, so buy and sell offer identical
            // trade-side choices.
            List<string> items;
            if (!IsBuy)
            {
                items = new List<string> { "1", "2" };
            }
            else
            {
                items = new List<string> { "1", "2" };
            }
            TradeSideList = items;
            // Picks the first entry only when no valid side is already set, so the side chosen in
            // the constructor is kept.
            if (String.IsNullOrWhiteSpace(TradeSide) || !items.Contains(TradeSide))
            {
                TradeSide = items[0];
            }
        }


        /// <summary>
        /// Fills only blank values (null, empty or whitespace) and keeps any value already set.
        /// With the lists above, a buy side ends with PriceType "8", PriceTypeBD "8" and HedgeFlag
        /// "1". Indexing [0] would throw ArgumentOutOfRangeException on an empty list, which the
        /// lists built here never are.
        /// </summary>
        private void InitDefaultParam()
        {
            if (String.IsNullOrWhiteSpace(PriceType))
            {
                // Cast<string>() enumerates the view's items, and ToList()[0] takes the first one
                // in view order.
                PriceType = PriceTypeListView.Cast<string>().ToList()[0];
            }

            if (String.IsNullOrWhiteSpace(PriceTypeBD))
            {
                PriceTypeBD = PriceTypeListBDView.Cast<string>().ToList()[0];
            }
            if (String.IsNullOrWhiteSpace(HedgeFlag))
            {
                HedgeFlag = HedgeFlags.ToList()[0];
            }

        }


        #endregion
    }
}
