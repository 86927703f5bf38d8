/*
 * Extends the single-order strategy parameter view model with UI-facing companions of its base
 * values: list positions for price-type codes, percent-scaled (times 100) mirrors of offset and
 * limit ratios, and a handicap display key for SPPK. Each companion setter writes the base value,
 * and a PropertyChanged handler subscribed in the constructor writes the companion back when the
 * base reports a change, so edits from either side stay in step. The equality guard in every
 * setter ends this two-way exchange once both sides agree. The constructor builds the selection
 * views from resource strings, applies defaults, and only then wires the views' CurrentChanged
 * events.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Strategy
{
    public class SingleOrderStrategyParamViewModelEx : SingleOrderStrategyParamViewModel
    {
        #region static field
        /// <summary>
        /// Maps handicap resource keys to level codes "1" through "10". ToPKValue looks up by key,
        /// and the ToPKText methods scan for the key whose value matches. The bid and ask tables
        /// hold the same pairs.
        /// </summary>
        static Dictionary<string, string> _BidPKMap = new Dictionary<string, string>()
        {
            {"Res_Handicap1", "1"},
            {"Res_Handicap2", "2"},
            {"Res_Handicap3", "3"},
            {"Res_Handicap4", "4"},
            {"Res_Handicap5", "5"},
            {"Res_Handicap6", "6"},
            {"Res_Handicap7", "7"},
            {"Res_Handicap8", "8"},
            {"Res_Handicap9", "9"},
            {"Res_Handicap10", "10"}
        };
        static Dictionary<string, string> _AskPKMap = new Dictionary<string, string>()
        {
            {"Res_Handicap1", "1"},
            {"Res_Handicap2", "2"},
            {"Res_Handicap3", "3"},
            {"Res_Handicap4", "4"},
            {"Res_Handicap5", "5"},
            {"Res_Handicap6", "6"},
            {"Res_Handicap7", "7"},
            {"Res_Handicap8", "8"},
            {"Res_Handicap9", "9"},
            {"Res_Handicap10", "10"}
        };
        /// <summary>
        /// Price-type codes in list order. A price-type index is a position in this list, so index
        /// 0 is code "1" and index 16 is code "22".
        /// </summary>
        public const string OPTION_PRICE_TYPE = "1|2|3|4|5|8|9|10|11|12|13|14|15|16|17|18|22";
        /// <summary>
        /// This is a resource key, not display text. The constructor resolves it through
        /// ResourcesHelper.GetResource and splits the result on '|' to fill both price-type views.
        /// </summary>
        public static string OPTION_PRICE_TYPE_CN
        {
            get { return "Res_CustomYesterdayClosingPriceOpeningPriceMaximumPriceLowestPriceUp_ZiDingYiZuoShouJiaKaiPanJiaZuiGaoJiaZuiDiJiaZhangTingJiaDieTingJiaZuiXinJiaMaiYiJiaMaiEJiaMaiSanJiaMaiSiJiaMaiWuJiaMaiYiJiaMaiEJiaMaiSanJiaMaiSiJiaMaiWuJiaSaoPan"; }
        }

        /// <summary>
        /// Returns the code at position nCurSel, or an empty string when the position is outside
        /// the list; for example, 3 gives "4", while -1 or 17 give "".
        /// </summary>
        public static string ToPriceType(int nCurSel)
        {
            var typeList = OPTION_PRICE_TYPE.Split('|');
            var result = string.Empty;
            if (nCurSel >= 0 && nCurSel < typeList.Length)
            {
                result = typeList[nCurSel];
            }
            return result;
        }

        /// <summary>
        /// Inverse of ToPriceType: "10" gives 7, while null, empty or an unknown code gives -1.
        /// </summary>
        public static int ToPriceIndex(string type)
        {
            int result = -1;
            if (!string.IsNullOrEmpty(type))
            {
                result = OPTION_PRICE_TYPE.Split('|').ToList().IndexOf(type);
            }
            return result;
        }

        /// <summary>
        /// Null or empty text and unknown keys give an empty string; for example, "Res_Handicap4"
        /// gives "4".
        /// </summary>
        public static string ToPKValue(string pkText)
        {
            if (string.IsNullOrEmpty(pkText))
            {
                return string.Empty;
            }
            else if (_BidPKMap.ContainsKey(pkText))
            {
                return _BidPKMap[pkText];
            }
            else if (_AskPKMap.ContainsKey(pkText))
            {
                return _AskPKMap[pkText];
            }
            return string.Empty;
        }

        /// <summary>
        /// Linear scan for the first key whose value equals pkValue; for example, "7" gives
        /// "Res_Handicap7". No match yields an empty string.
        /// </summary>
        public static string ToPKText_Bid(string pkValue)
        {
            if (string.IsNullOrEmpty(pkValue))
            {
                return string.Empty;
            }
            else
            {
                foreach (var item in _BidPKMap)
                {
                    if (item.Value == pkValue)
                    {
                        return item.Key;
                    }
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Same scan as ToPKText_Bid, over the ask table.
        /// </summary>
        public static string ToPKText_Ask(string pkValue)
        {
            if (string.IsNullOrEmpty(pkValue))
            {
                return string.Empty;
            }
            else
            {
                foreach (var item in _AskPKMap)
                {
                    if (item.Value == pkValue)
                    {
                        return item.Key;
                    }
                }
            }
            return string.Empty;
        }
        #endregion static field

        #region double
        /// <summary>
        /// These defaults apply until a caller assigns symbol values; each setter raises a change
        /// only when the value actually differs.
        /// </summary>
        private double _CurrentSymbolTickSize = 0.01d;
        public double CurrentSymbolTickSize
        {
            get { return _CurrentSymbolTickSize; }
            set
            {
                if (_CurrentSymbolTickSize != value)
                {
                    _CurrentSymbolTickSize = value;
                    OnPropertyChanged(nameof(CurrentSymbolTickSize));
                }
            }
        }

        private double _CurrentSymbolLotSize = 100d;
        public double CurrentSymbolLotSize
        {
            get { return _CurrentSymbolLotSize; }
            set
            {
                if (_CurrentSymbolLotSize != value)
                {
                    _CurrentSymbolLotSize = value;
                    OnPropertyChanged(nameof(CurrentSymbolLotSize));
                }
            }
        }
        #endregion double


        #region bool
        /// <summary>
        /// Recomputed by NeedOrderPrice whenever either price type changes, and once in the
        /// constructor.
        /// </summary>
        private bool _IsNeedOrderPrice;
        public bool IsNeedOrderPrice
        {
            get { return _IsNeedOrderPrice; }
            set
            {
                if (_IsNeedOrderPrice != value)
                {
                    _IsNeedOrderPrice = value;
                    OnPropertyChanged(nameof(IsNeedOrderPrice));
                }
            }
        }
        /// <summary>
        /// Chooses the ask table when turning an SPPK code back into display text. It is
        /// initialized to true and not assigned anywhere else in this class.
        /// </summary>
        private bool IsAskSPPK { get; set; } = true;
        #endregion bool

        #region int
        /// <summary>
        /// -1 means no valid selection. Setting it writes the matching code into PriceType, and
        /// when the base reports PriceType changed, the handler maps it back to an index. For
        /// example, 2 becomes "3" and maps back to 2, so the guard stops there. An out-of-range 20
        /// becomes "", which maps to -1, so the index ends as -1.
        /// </summary>
        private int _PriceTypeIndex = -1;
        public int PriceTypeIndex
        {
            get { return _PriceTypeIndex; }
            set
            {
                if (_PriceTypeIndex != value)
                {
                    _PriceTypeIndex = value;
                    OnPropertyChanged(nameof(PriceTypeIndex));
                    PriceType = ToPriceType(PriceTypeIndex);
                }
            }
        }

        /// <summary>
        /// Same round trip as PriceTypeIndex, for ReplacePriceType.
        /// </summary>
        private int _ReplacePriceTypeIndex = -1;
        public int ReplacePriceTypeIndex
        {
            get { return _ReplacePriceTypeIndex; }
            set
            {
                if (_ReplacePriceTypeIndex != value)
                {
                    _ReplacePriceTypeIndex = value;
                    OnPropertyChanged(nameof(ReplacePriceTypeIndex));
                    ReplacePriceType = ToPriceType(ReplacePriceTypeIndex);
                }
            }
        }
        #endregion int

        #region string
        /// <summary>
        /// Both views list the resolved price-type names built in the constructor, and each starts
        /// at position 0.
        /// </summary>
        public ICollectionView PriceTypeView { get; private set; }
        public ICollectionView ReplacePriceTypeView { get; private set; }


        /// <summary>
        /// Lists the ask-table keys. Unlike the other views, it raises a change notification when
        /// assigned.
        /// </summary>
        private ICollectionView _SPPKTextView;
        public ICollectionView SPPKTextView
        {
            get { return _SPPKTextView; }
            set
            {
                if (_SPPKTextView != value)
                {
                    _SPPKTextView = value;
                    OnPropertyChanged(nameof(SPPKTextView));
                }
            }
        }

        /// <summary>
        /// Writes the mapped code into SPPK, so "Res_Handicap3" sets "3", and an unknown key sets
        /// SPPK to empty. The handler maps SPPK back to the same key, which the guard then ignores.
        /// </summary>
        private string _SelectedSPPKItem = "";
        public string SelectedSPPKItem
        {
            get { return _SelectedSPPKItem; }
            set
            {
                if (_SelectedSPPKItem != value)
                {
                    _SelectedSPPKItem = value;
                    OnPropertyChanged(nameof(SelectedSPPKItem));
                    SPPK = ToPKValue(SelectedSPPKItem);
                }
            }
        }

        /// <summary>
        /// Percent form of PriceOffsetPercent: 1.5 stores 0.015. NaN stores 0 instead of passing
        /// NaN on, and the handler scales base changes back up by 100.
        /// </summary>
        private double _HundredPriceOffsetPercent;
        public double HundredPriceOffsetPercent
        {
            get { return _HundredPriceOffsetPercent; }
            set
            {
                if (_HundredPriceOffsetPercent != value)
                {
                    _HundredPriceOffsetPercent = value;
                    OnPropertyChanged(nameof(HundredPriceOffsetPercent));
                    if (!double.IsNaN(value))
                        PriceOffsetPercent = value / 100.0d;
                    else
                        PriceOffsetPercent = 0;
                }
            }
        }

        /// <summary>
        /// Same scaling as HundredPriceOffsetPercent, applied to the replace offset, including NaN
        /// becoming 0.
        /// </summary>
        private double _HundredReplacePriceOffsetPercent;
        public double HundredReplacePriceOffsetPercent
        {
            get { return _HundredReplacePriceOffsetPercent; }
            set
            {
                if (_HundredReplacePriceOffsetPercent != value)
                {
                    _HundredReplacePriceOffsetPercent = value;
                    OnPropertyChanged(nameof(HundredReplacePriceOffsetPercent));
                    if (!double.IsNaN(value))
                        ReplacePriceOffsetPercent = value / 100.0d;
                    else
                        ReplacePriceOffsetPercent = 0;

                }
            }
        }
        /// <summary>
        /// The default of 3 is the percent form of the 0.03 buy-side ratio set by SwitchTradeSide.
        /// Unlike the offsets, NaN leaves CallAuctionLimitRatio unchanged instead of zeroing it.
        /// </summary>
        private double _HundredCallAuctionLimitRatio = 3;
        public double HundredCallAuctionLimitRatio
        {
            get { return _HundredCallAuctionLimitRatio; }
            set
            {
                if (_HundredCallAuctionLimitRatio != value)
                {
                    _HundredCallAuctionLimitRatio = value;
                    OnPropertyChanged(nameof(HundredCallAuctionLimitRatio));
                    if (!double.IsNaN(value))
                        CallAuctionLimitRatio = value / 100d;
                }
            }
        }

        /// <summary>
        /// Same as HundredCallAuctionLimitRatio, applied to ContinuousAuctionLimitRatio.
        /// </summary>
        private double _HundredContinuousAuctionLimitRatio = 3;
        public double HundredContinuousAuctionLimitRatio
        {
            get { return _HundredContinuousAuctionLimitRatio; }
            set
            {
                if (_HundredContinuousAuctionLimitRatio != value)
                {
                    _HundredContinuousAuctionLimitRatio = value;
                    OnPropertyChanged(nameof(HundredContinuousAuctionLimitRatio));
                    if (!double.IsNaN(value))
                        ContinuousAuctionLimitRatio = value / 100d;
                }
            }
        }
        #endregion string

        #region ICollectionView
        /// <summary>
        /// Built from the PortfolioCommon.PRICE_TYPE_PARAM_CN resource. Their CurrentChanged events
        /// drive IsTicks and IsReplaceTicks.
        /// </summary>
        public ICollectionView PriceParamView { get; private set; }
        public ICollectionView ReplacePriceParamView { get; private set; }
        #endregion ICollectionView


        public SingleOrderStrategyParamViewModelEx()
        {
            // Subscribed first so that setting SelectedSPPKItem below, which writes SPPK, and any
            // later base change both pass through the handler.
            PropertyChanged += SingleOrderStrategyParamViewModelEx_PropertyChanged;

            // One resolved array backs both price-type views, and moving each view to position 0
            // selects its first entry.
            var priceTypeCn = ResourcesHelper.GetResource(OPTION_PRICE_TYPE_CN, null).Split("|".ToCharArray());
            PriceTypeView = new ListCollectionViewEx(priceTypeCn);
            ReplacePriceTypeView = new ListCollectionViewEx(priceTypeCn);
            SPPKTextView = new ListCollectionViewEx(_AskPKMap.Keys.ToList());
            PriceTypeView.MoveCurrentToPosition(0);
            ReplacePriceTypeView.MoveCurrentToPosition(0);
            // Selects the first ask key, which sets SPPK to "1".
            SelectedSPPKItem = _AskPKMap.Keys.ToList()[0];

            var priceParamList = ResourcesHelper.GetResource(PortfolioCommon.PRICE_TYPE_PARAM_CN, null).Split("|".ToCharArray());
            PriceParamView = new ListCollectionViewEx(priceParamList);
            ReplacePriceParamView = new ListCollectionViewEx(priceParamList);
            PriceParamView.MoveCurrentToPosition(0);
            ReplacePriceParamView.MoveCurrentToPosition(0);

            // The base constructor ran before the handler was subscribed, so none of its values
            // reached the handler. IsNeedOrderPrice is therefore computed directly here.
            Init();
            IsNeedOrderPrice = NeedOrderPrice();

            // Wired after the MoveCurrentToPosition(0) calls above, so the initial positioning
            // does not set IsTicks or IsReplaceTicks.
            PriceParamView.CurrentChanged += (o, e) => { PriceParamView_PropertyChanged(); };
            ReplacePriceParamView.CurrentChanged += (o, e) => { ReplacePriceParamView_PropertyChanged(); };
        }

        private void Init()
        {
            AutoCancelSec = 5;
            NumReplace = 5;
        }

        /// <summary>
        /// True when either the order price type or the replace price type is code "1", which is
        /// the first entry of OPTION_PRICE_TYPE (index 0).
        /// </summary>
        private bool NeedOrderPrice()
        {
            if (this.PriceType == "1" || this.ReplacePriceType == "1")
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Mirrors base-property changes into the companions. Ratios are multiplied by 100 unless
        /// NaN, price types become list indexes and refresh IsNeedOrderPrice, and SPPK becomes its
        /// display key. Property names are matched as string literals, so a renamed base property
        /// would no longer be mirrored.
        /// </summary>
        private void SingleOrderStrategyParamViewModelEx_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "PriceOffsetPercent")
            {
                if (!double.IsNaN(this.PriceOffsetPercent))
                    HundredPriceOffsetPercent = PriceOffsetPercent * 100;
            }
            else if (e.PropertyName == "ReplacePriceOffsetPercent")
            {
                if (!double.IsNaN(this.ReplacePriceOffsetPercent))
                    HundredReplacePriceOffsetPercent = ReplacePriceOffsetPercent * 100;
            }
            else if (e.PropertyName == "PriceType")
            {
                PriceTypeIndex = ToPriceIndex(PriceType);
                IsNeedOrderPrice = NeedOrderPrice();
            }
            else if (e.PropertyName == "ReplacePriceType")
            {
                ReplacePriceTypeIndex = ToPriceIndex(ReplacePriceType);
                IsNeedOrderPrice = NeedOrderPrice();
            }
            else if (e.PropertyName == "SPPK")
            {
                // Because IsAskSPPK is always true here, the ask table is used. An unmatched code
                // sets SelectedSPPKItem to empty, which in turn writes SPPK as empty.
                if (IsAskSPPK)
                {
                    var pkTextValue = ToPKText_Ask(SPPK);
                    SelectedSPPKItem = pkTextValue;
                }
                else
                {
                    var pkTextValue = ToPKText_Bid(SPPK);
                    SelectedSPPKItem = pkTextValue;
                }
            }
            else if (e.PropertyName == "CallAuctionLimitRatio")
            {
                if (!double.IsNaN(this.CallAuctionLimitRatio))
                    HundredCallAuctionLimitRatio = CallAuctionLimitRatio * 100;
            }
            else if (e.PropertyName == "ContinuousAuctionLimitRatio")
            {
                if (!double.IsNaN(this.ContinuousAuctionLimitRatio))
                    HundredContinuousAuctionLimitRatio = ContinuousAuctionLimitRatio * 100;
            }
        }

        /// <summary>
        /// Buy sides get +0.03 for both limit ratios and all other sides get -0.03. Through the
        /// handler, the percent forms become 3 or -3.
        /// </summary>
        public void SwitchTradeSide(string tradeSide)
        {
            if (tradeSide.IsBuyTradeSide())
            {
                CallAuctionLimitRatio = 0.03d;
                ContinuousAuctionLimitRatio = 0.03d;
            }
            else
            {
                CallAuctionLimitRatio = -0.03d;
                ContinuousAuctionLimitRatio = -0.03d;
            }
        }
        /// <summary>
        /// IsTicks follows whether PriceParamIndex equals 1 at the moment the view's current item
        /// changes. The replace view's handler below does the same for IsReplaceTicks.
        /// </summary>
        private void PriceParamView_PropertyChanged()
        {
            if (this.PriceParamView != null)
            {
                IsTicks = PriceParamIndex == 1;
            }
        }

        private void ReplacePriceParamView_PropertyChanged()
        {
            if (this.ReplacePriceParamView != null)
            {
                IsReplaceTicks = ReplacePriceParamIndex == 1;
            }
        }
    }
}
