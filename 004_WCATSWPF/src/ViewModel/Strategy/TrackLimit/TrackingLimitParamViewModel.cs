/*
 * A flat record for one tracking-limit strategy instance. Plain settable properties hold account,
 * symbol, quantities, prices and several code strings. Read-only properties turn those codes into
 * "Res_" resource keys, falling back to an empty string or "--". The derived properties are
 * recomputed on every read. None of the setters here raise a change notification, so bound display
 * text only changes when the object is read again.
 */
using CATSBizManager_CSharp;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Strategy.TrackLimit
{
    public class TrackingLimitParamViewModel : BaseViewModel
    {
        public string Acct { get; set; }
        public string AcctType { get; set; }
        public string SymbolFull { get; set; }
        /// <summary>
        /// Calls WHelper.RipExchange only when SymbolFull has visible text; otherwise it returns an
        /// empty string, so a blank SymbolFull never reaches the helper.
        /// </summary>
        public string Symbol { get
            {
                if (!SymbolFull.IsNullOrEmptyOrWhiteSpace())
                {
                    return WHelper.RipExchange(SymbolFull);
                }
                return string.Empty;
            }
        }
        /// <summary>
        /// Same guard as Symbol, but uses WHelper.GetCommodityName to get the commodity name.
        /// </summary>
        public string SymbolName {
            get
            {
                if (!SymbolFull.IsNullOrEmptyOrWhiteSpace())
                {
                    return WHelper.GetCommodityName(SymbolFull);
                }
                return string.Empty;
            }
        }
        public string SymbolNameWithCode
        {
            get 
            {
                // The spaces inside the braces are ignored by interpolation, so the result is
                // name, one space, then code; with a blank SymbolFull both parts are empty and the
                // result is a single space.
                return $"{ SymbolName} { Symbol}";
            }
        }
        public double TargetAmount { get; set; }
        public int Bid1Vol { get; set; }
        public string Bid1PriceString { get; set; }
        public string StrategyType { get; set; }
        public string StrategyTypeText
        {
            get 
            {
                // Only the codes "0" to "3" have a resource key; null, blank or any other code
                // falls through to an empty string.
                if (StrategyType!=null && !StrategyType.IsNullOrEmptyOrWhiteSpace())
                {
                    switch(StrategyType)
                    {
                        case "0":
                            return "Res_ReductionRatioOfSealSheet";
                        case "1":
                            return "Res_MinimumNumberOfSealedDocuments";
                        case "2":
                            return "Res_PurchaseOfSealingPlate";
                        case "3":
                            return "Res_TotalVolumeBuying";
                    }
                }
                return string.Empty;
            }
        }
        public double Bid1ReducePtg { get; set; }
        public string AlertOrOrderFlag { get; set; }
        public string AlertOrOrderFlagText 
        {
            get 
            {
                if (!AlertOrOrderFlag.IsNullOrEmptyOrWhiteSpace())
                {
                    // Only "1" means alert; every other non-blank value, including "0", shows as
                    // place-order, and a blank flag shows "--".
                    switch(AlertOrOrderFlag)
                    {
                        case "1":
                            return "Res_Alert";
                        default:
                            return "Res_PlaceOrder";
                    }
                }

                return "--";
            }
        }
        public string AlertFlag { get; set; }
        public string OrderFlag { get; set; }
        public string OrderFlagText
        {
            get
            {
                // "0" is the only no-order code; any other non-blank value reads as placed, and
                // blank gives "--".
                if (!OrderFlag.IsNullOrEmptyOrWhiteSpace())
                {
                    if(OrderFlag=="0")
                    {
                        return "Res_NoOrder";
                    }
                    return "Res_OrderPlaced";
                }
                return "--";
            }
        }
        public int ZTVolMin { get; set; }
        public int ZTSaleMinVol { get; set; }
        public int CurrentSaleVol { get; set; }
        public int CurrentBuy1Vol { get; set; }
        public int TargetQty { get; set; }
        public int OrderQty { get; set; }
        public int FilledQty { get; set; }
        public int CancelQty { get; set; }
        public double TargetAmt { get; set; }
        public string TradePriceType { get; set; }
        public string TradePriceTypeText
        {
            get 
            {
                // Unlike the other mappings, this checks only for null or empty, so a
                // whitespace-only code reaches the comparisons, matches none, and also returns an
                // empty string.
                if (!string.IsNullOrEmpty(TradePriceType))
                {
                    if (TradePriceType == "1")
                    {
                        return "Res_AbsoluteValue";
                    }
                    else if (TradePriceType == "6")
                    {
                        return "Res_UpLimitPrice";
                    }
                    else if (TradePriceType == "19")
                    {
                        return "Res_MarketPrice";
                    }
                    else if (TradePriceType == "2")
                    {
                        return "Res_PreviousClosingPrice";
                    }
                }
                return string.Empty;
            }
        }
        public string TradePriceDiffType { get; set; }
        public string TradePriceDiffTypeText
        {
            get
            {
                // Only "1" (absolute) and "2" (percentage) are recognised; any other value gives
                // an empty string.
                if (!TradePriceDiffType.IsNullOrEmptyOrWhiteSpace())
                {
                    if (TradePriceDiffType == "1")
                    {
                        return "Res_AbsoluteValue";
                    }
                    else if (TradePriceDiffType == "2")
                    {
                        return "Res_Percentage_BaiFenBi";
                    }
                }
                return string.Empty;
            }
        }
        public double TradePrice { get; set; }
        public double TradePriceDiffValue { get; set; }
        public int MarkVol { get; set; }
        public string FilledPercent
        {
            get 
            {
                // Returning early when either quantity is zero avoids dividing by a zero OrderQty,
                // which as double division would give Infinity or NaN. Note the literal "0%" has
                // no decimals.
                if (FilledQty==0||OrderQty==0)
                {
                    return "0%";
                }
                // Casting to double avoids integer division. For example, 50 filled of 200 ordered
                // gives 0.25, and "P" formats it under the current culture as 25 percent with two
                // decimals.
                return ((double)FilledQty/OrderQty).ToString("P");
            }
        }
        public AlgoInstanceInfoEx InstanceInfo { get; set; }
        public string Message { get; set; }
        public string CancelFlag { get; set; }
        /// <summary>
        /// The members have explicit values 0 to 3, so numeric casts to and from this enum are
        /// stable.
        /// </summary>
        public enum RunningStatus
        {
            Normal=0,
            Alert=1,
            Dealed=2,
            Error=3
        }
        public RunningStatus CurrentStuats { get; set; }
    }
}
