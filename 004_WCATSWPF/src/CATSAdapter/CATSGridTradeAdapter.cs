/*
 * Bridges grid-trade strategy view models to a generic CATS algo adapter. One lazily created
 * instance owns a CATSAdapterBase and gives it three callbacks: one builds start parameters, one
 * applies instance updates and one derives pending quantities. Static entry points forward
 * subscribe, start, stop, pause, resume and update requests to that shared adapter. Outgoing
 * parameters are flat string dictionaries built from GridTradeParamViewModel, and InstanceUpdate
 * reads the same keys back into the view model, so a key added or renamed on one side must change
 * on the other. Fall-sell and turn-buy percents are sent as fractions and scaled back by 100 when
 * read.
 */
using CATSBizManager_CSharp;
using WCATSWPF.ViewModel.Strategy.GridTrade;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Strategy;

namespace WCATSWPF.CATSAdapter
{
    /// <summary>
    /// Holds one CATSAdapterBase for the GridTrade algo; every public member is static and reaches
    /// it through GetInstance.
    /// </summary>
    public class CATSGridTradeAdapter
    {
        /// <summary>
        /// Algo ID passed to SubInstance, so the grid-trade subscription is keyed by this string.
        /// </summary>
        public static readonly string GRIDTRADE_AlgoID = "GridTrade";
        /// <summary>
        /// Fixed once at class initialization from DateTime.Today, so it keeps that day's 15:00
        /// even if the process runs past midnight.
        /// </summary>
        private static readonly DateTime defaultEndTime = DateTime.Today + new TimeSpan(15, 0, 0);
        /// <summary>
        /// Same rule as defaultEndTime, but at 16:00 of the initialization day.
        /// </summary>
        private static readonly DateTime defaultHKEndTime = DateTime.Today + new TimeSpan(16, 0, 0);
        private static CATSGridTradeAdapter _instance = null;
        private static readonly object _mutext = new();
        /// <summary>
        /// The generic adapter that receives every forwarded command; it is set once in the private
        /// constructor.
        /// </summary>
        private CATSAdapterBase<GridTradeInstanceViewModel> _Adapter;
        /// <summary>
        /// Creates the instance on the first call. The lock makes concurrent first calls share one
        /// object, and every later call also takes the lock before returning it.
        /// </summary>
        public static CATSGridTradeAdapter GetInstance()
        {
            lock (_mutext)
            {
                if (_instance == null)
                {
                    _instance = new CATSGridTradeAdapter();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Passes null as the first base argument and the three private methods as callbacks. This
        /// keeps the grid-specific parameter mapping in this class while the instance commands go
        /// through the base.
        /// </summary>
        private CATSGridTradeAdapter() 
        {
            _Adapter = new CATSAdapterBase<GridTradeInstanceViewModel>(null, InstanceUpdate, StartParams, ExecStaticUpdate);
        }
        /// <summary>
        /// Subscribes for instances under the GridTrade algo ID; the singleton is created here if
        /// no earlier call did so.
        /// </summary>
        public static void SubGridTradeInstance()
        {
            GetInstance()._Adapter.SubInstance(GRIDTRADE_AlgoID);
        }
        /// <summary>
        /// Start, stop, pause and resume only forward the view model to the base adapter and return
        /// its result. StartParams is the builder handed to the base for starts.
        /// </summary>
        public static bool DoStartGridTrade(GridTradeInstanceViewModel vm, Action<bool, string> callback = null)
        {
            return GetInstance()._Adapter.DoStartInstance(vm, callback);
        }
        public static bool DoStopGridTrade(GridTradeInstanceViewModel vm, Action<bool, string> callback = null)
        {
            return GetInstance()._Adapter.DoStopInstance(vm, callback);
        }
        public static bool DoPauseGridTrade(GridTradeInstanceViewModel vm)
        {
            return GetInstance()._Adapter.DoPauseInstance(vm);
        }
        public static bool DoResumeGridTrade(GridTradeInstanceViewModel vm)
        {
            return GetInstance()._Adapter.DoResumeInstance(vm);
        }
        /// <summary>
        /// Sends edited parameters for an instance; a null view model or parameter object returns
        /// false and sends nothing. The dictionary mirrors StartParams key for key, except that it
        /// opens with a type entry and carries no symbol, account type or account, so both builders
        /// must change together.
        /// </summary>
        public static bool DoUpdateGridTrade(GridTradeInstanceViewModel vm, GridTradeParamViewModel param, Action<bool, string> callback = null)
        {
            if (vm is null || param is null)
                return false;

            var dic = new Dictionary<string, string>();
            dic.Add("type", "updateGridTrade");
            dic.Add("benchmarkPrice", param.BenchmarkPrice.ToString());
            // The spread mode picks which pair of spread keys is sent: percent keys in percent
            // mode, price keys in any other mode. The other pair is left out.
            dic.Add("upDownSpreadMode", param.UpDownSpreadMode);

            if (param.UpDownSpreadMode == GridTradeParamViewModel._UpDownSpreadPercentMode)
            {
                dic.Add("upSpreadPercent", param.UpSpreadPercent.ToString());
                dic.Add("downSpreadPercent", param.DownSpreadPercent.ToString());
            }
            else
            {
                dic.Add("upSpreadPrice", param.UpSpreadPrice.ToString());
                dic.Add("downSpreadPrice", param.DownSpreadPrice.ToString());
            }
            dic.Add("upLimitPrice", param.UpLimitPrice.ToString());
            dic.Add("downLimitPrice", param.DownLimitPrice.ToString());
            dic.Add("singleBuyQty", param.SingleBuyQty.ToString());
            dic.Add("singleSellQty", param.SingleSellQty.ToString());
            dic.Add("maxBuyQty", param.MaxBuyQty.ToString());
            dic.Add("maxSellQty", param.MaxSellQty.ToString());
            // MaxNetQty travels under the key offsetBalance, and InstanceUpdate maps it back the
            // same way.
            dic.Add("offsetBalance", param.MaxNetQty.ToString());
            dic.Add("isPostBuyOrderFirst", param.IsPostBuyOrderFirst ? "true" : "false");
            dic.Add("isPostSellOrderFirst", param.IsPostSellOrderFirst ? "true" : "false");
            // This flag is false only when both post-first options are set: buy-first true with
            // sell-first true gives false, while either one false gives true.
            dic.Add("is_price_trigger", param.IsPostBuyOrderFirst && param.IsPostSellOrderFirst ? "false" : "true");
            dic.Add("updateBenchmarkPriceTime", param.UpdateBenchmarkPriceTime);
            dic.Add("updateBenchmarkPriceTo", param.UpdateBenchmarkPriceTo);
            dic.Add("isMarginBuy", param.IsMarginBuy ? "true" : "false");

            // DateTime.MinValue marks an unset time, and its key is omitted. A set time is sent as
            // time of day only, so 09:30 becomes 09:30:00 and the date part is dropped.
            if (param.StartTime != DateTime.MinValue)
                dic.Add("beginTime", param.StartTime.ToString("HH:mm:ss"));
            if (param.EndTime != DateTime.MinValue)
                dic.Add("endTime", param.EndTime.ToString("HH:mm:ss"));

            // Dates and trade sides are sent only for EQD or overseas future accounts; other
            // account types get neither.
            if (CATSBizBase.IsEQDAcct(vm.AccountType) || WHelper.IsOverseaFutureAcct(vm.AccountType))
            {
                if (param.StartDate != DateTime.MinValue)
                    dic.Add("beginDate", param.StartDate.ToString("yyyyMMdd"));
                if (param.EndDate != DateTime.MinValue)
                    dic.Add("endDate", param.EndDate.ToString("yyyyMMdd"));

                if (CATSBizBase.IsEQDAcct(vm.AccountType))
                {
                    // The commodity type steers the trade side conversion; when the symbol is not
                    // found, an empty type is passed.
                    var commodity = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(vm.SymbolFull);
                    dic.Add("buyTradeSide", CATSBizBase.EQDTradeSideConvert(param.BuyTradeSide, commodity != null ? commodity.m_strCommodityType : string.Empty));
                    dic.Add("sellTradeSide", CATSBizBase.EQDTradeSideConvert(param.SellTradeSide, commodity != null ? commodity.m_strCommodityType : string.Empty));
                }
            }

            // The fall-sell and turn-buy options below are sent only when the order price type is
            // "2"; any other value sends just orderPriceType.
            dic.Add("orderPriceType", param.OrderPriceType);
            if (param.OrderPriceType == "2")
            {
                // isFallSell is added only when it is true, so the request either carries true
                // here or no key at all.
                if (param.IsFallSell)
                {
                    dic.Add("isFallSell", param.IsFallSell ? "true" : "false");
                    if (param.UpDownSpreadMode == GridTradeParamViewModel._UpDownSpreadPercentMode)
                    {
                        // Percent mode sends the UI percent as a fraction: 5 becomes 0.05.
                        // InstanceUpdate multiplies it back by 100.
                        dic.Add("fallSellPercent", (param.FallSellPercent / 100).ToString());
                    }
                    else
                    {
                        dic.Add("fallSellPrice", param.FallSellPrice.ToString());

                    }
                    dic.Add("isFallSellGuaranteedPrice", param.IsFallSellGuaranteedPrice ? "true" : "false");
                    dic.Add("isSellMultipleOrder", param.IsSellMultipleOrder ? "true" : "false");
                    dic.Add("isSellMaxMultiple", param.IsSellMaxMultiple ? "true" : "false");

                    // The max sell multiple goes out only when the multiple-order option and the
                    // max-multiple option are both on.
                    if (param.IsSellMultipleOrder && param.IsSellMaxMultiple)
                    {
                       
                        dic.Add("maxSellMultiple", param.MaxSellMultiple.ToString());
                    }
                }
                // Turn-buy follows the fall-sell pattern: its key appears only when true, the
                // percent is divided by 100, and the multiple is sent only when both multiple
                // flags are set.
                if (param.IsTurnBuy)
                {
                    dic.Add("isTurnBuy", param.IsTurnBuy ? "true" : "false");
                    if (param.UpDownSpreadMode == GridTradeParamViewModel._UpDownSpreadPercentMode)
                    {
                        dic.Add("turnBuyPercent", (param.TurnBuyPercent / 100).ToString());
                    }
                    else
                    {
                        dic.Add("turnBuyPrice", param.TurnBuyPrice.ToString());
                    }
                    dic.Add("isTurnBuyGuaranteedPrice", param.IsTurnBuyGuaranteedPrice ? "true" : "false");
                    dic.Add("isBuyMultipleOrder", param.IsBuyMultipleOrder ? "true" : "false");
                    dic.Add("isBuyMaxMultiple", param.IsBuyMaxMultiple ? "true" : "false");
                    if (param.IsBuyMultipleOrder && param.IsBuyMaxMultiple)
                    {
                        dic.Add("maxBuyMultiple", param.MaxBuyMultiple.ToString());
                    }
                }
            }
            // The built dictionary goes to the base together with the optional callback, and the
            // base adapter's result is returned.
            return GetInstance()._Adapter.DoUpdateInstance(vm, dic, callback);
        }

        /// <summary>
        /// Builds the parameter dictionary for a new instance from vm.InputParam, with symbol,
        /// account type and account ahead of the strategy keys. Every other rule matches
        /// DoUpdateGridTrade: unset times and dates are omitted, spread keys follow the mode, EQD
        /// trade sides are converted, and percents become fractions under order price type "2". vm
        /// and its InputParam must be non-null, since nothing here checks them.
        /// </summary>
        private Dictionary<string, string> StartParams(GridTradeInstanceViewModel vm)
        {
            var dic = new Dictionary<string, string>();
            dic.Add("symbol", vm.SymbolFull);
            dic.Add("acctType", vm.AccountType);
            dic.Add("account", vm.Account);
            dic.Add("benchmarkPrice", vm.InputParam.BenchmarkPrice.ToString());
            dic.Add("upDownSpreadMode", vm.InputParam.UpDownSpreadMode);

            if (vm.InputParam.UpDownSpreadMode == GridTradeParamViewModel._UpDownSpreadPercentMode)
            {
                dic.Add("upSpreadPercent", vm.InputParam.UpSpreadPercent.ToString());
                dic.Add("downSpreadPercent", vm.InputParam.DownSpreadPercent.ToString());
            }
            else
            {
                dic.Add("upSpreadPrice", vm.InputParam.UpSpreadPrice.ToString());
                dic.Add("downSpreadPrice", vm.InputParam.DownSpreadPrice.ToString());
            }
            dic.Add("upLimitPrice", vm.InputParam.UpLimitPrice.ToString());
            dic.Add("downLimitPrice", vm.InputParam.DownLimitPrice.ToString());
            dic.Add("singleBuyQty", vm.InputParam.SingleBuyQty.ToString());
            dic.Add("singleSellQty", vm.InputParam.SingleSellQty.ToString());
            dic.Add("maxBuyQty", vm.InputParam.MaxBuyQty.ToString());
            dic.Add("maxSellQty", vm.InputParam.MaxSellQty.ToString());
            dic.Add("offsetBalance", vm.InputParam.MaxNetQty.ToString());
            dic.Add("isPostBuyOrderFirst", vm.InputParam.IsPostBuyOrderFirst ? "true" : "false");
            dic.Add("isPostSellOrderFirst", vm.InputParam.IsPostSellOrderFirst ? "true" : "false");
            dic.Add("is_price_trigger", vm.InputParam.IsPostBuyOrderFirst && vm.InputParam.IsPostSellOrderFirst ? "false" : "true");
            dic.Add("updateBenchmarkPriceTime", vm.InputParam.UpdateBenchmarkPriceTime);
            dic.Add("updateBenchmarkPriceTo", vm.InputParam.UpdateBenchmarkPriceTo);
            dic.Add("isMarginBuy", vm.InputParam.IsMarginBuy ? "true" : "false");

            if (vm.InputParam.StartTime != DateTime.MinValue)
                dic.Add("beginTime", vm.InputParam.StartTime.ToString("HH:mm:ss"));
            if (vm.InputParam.EndTime != DateTime.MinValue)
                dic.Add("endTime", vm.InputParam.EndTime.ToString("HH:mm:ss"));

            // Same account gating as the update path, so a start and a later update carry the same
            // date and trade side keys.
            if (CATSBizBase.IsEQDAcct(vm.AccountType) || WHelper.IsOverseaFutureAcct(vm.AccountType))
            {
                if (vm.InputParam.StartDate != DateTime.MinValue)
                    dic.Add("beginDate", vm.InputParam.StartDate.ToString("yyyyMMdd"));
                if (vm.InputParam.EndDate != DateTime.MinValue)
                    dic.Add("endDate", vm.InputParam.EndDate.ToString("yyyyMMdd"));

                if (CATSBizBase.IsEQDAcct(vm.AccountType))
                {
                    var commodity = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(vm.SymbolFull);
                    dic.Add("buyTradeSide", CATSBizBase.EQDTradeSideConvert(vm.InputParam.BuyTradeSide, commodity != null ? commodity.m_strCommodityType : string.Empty));
                    dic.Add("sellTradeSide", CATSBizBase.EQDTradeSideConvert(vm.InputParam.SellTradeSide, commodity != null ? commodity.m_strCommodityType : string.Empty));
                }
            }

            dic.Add("orderPriceType", vm.InputParam.OrderPriceType);
            if(vm.InputParam.OrderPriceType == "2")
            {
                if (vm.InputParam.IsFallSell)
                {
                    dic.Add("isFallSell", vm.InputParam.IsFallSell ? "true" : "false");
                    if (vm.InputParam.UpDownSpreadMode == GridTradeParamViewModel._UpDownSpreadPercentMode)
                    {
                        // Example: a FallSellPercent of 2.5 is sent as 0.025.
                        dic.Add("fallSellPercent", (vm.InputParam.FallSellPercent/100).ToString());
                    }
                    else
                    {
                        dic.Add("fallSellPrice", vm.InputParam.FallSellPrice.ToString());
                      
                    }
                    dic.Add("isFallSellGuaranteedPrice", vm.InputParam.IsFallSellGuaranteedPrice ? "true" : "false");
                    dic.Add("isSellMultipleOrder", vm.InputParam.IsSellMultipleOrder ? "true" : "false");
                    dic.Add("isSellMaxMultiple", vm.InputParam.IsSellMaxMultiple ? "true" : "false");

                    if (vm.InputParam.IsSellMultipleOrder && vm.InputParam.IsSellMaxMultiple)
                    {
                       
                        dic.Add("maxSellMultiple", vm.InputParam.MaxSellMultiple.ToString());
                    }
                }
                if (vm.InputParam.IsTurnBuy)
                {
                    dic.Add("isTurnBuy", vm.InputParam.IsTurnBuy ? "true" : "false");
                    if(vm.InputParam.UpDownSpreadMode == GridTradeParamViewModel._UpDownSpreadPercentMode)
                    {
                        dic.Add("turnBuyPercent", (vm.InputParam.TurnBuyPercent/100).ToString());
                    }
                    else
                    {
                        dic.Add("turnBuyPrice", vm.InputParam.TurnBuyPrice.ToString());
                    }
                    dic.Add("isTurnBuyGuaranteedPrice", vm.InputParam.IsTurnBuyGuaranteedPrice ? "true" : "false");
                    dic.Add("isBuyMultipleOrder", vm.InputParam.IsBuyMultipleOrder ? "true" : "false");
                    dic.Add("isBuyMaxMultiple", vm.InputParam.IsBuyMaxMultiple ? "true" : "false");
                    if (vm.InputParam.IsBuyMultipleOrder && vm.InputParam.IsBuyMaxMultiple)
                    {
                        dic.Add("maxBuyMultiple", vm.InputParam.MaxBuyMultiple.ToString());
                    }
                }

            }

            return dic;
        }

        /// <summary>
        /// Copies the parameters and statistics reported for an instance into its view model. Each
        /// field takes the reported value when its key is present and otherwise keeps what the view
        /// model already holds, so a partial report changes only the keys it carries. A null view
        /// model, null info, or a null or empty parameter dictionary leaves the view model
        /// untouched.
        /// </summary>
        private void InstanceUpdate(GridTradeInstanceViewModel vm, AlgoInstanceInfoEx info)
        {
            if (vm is null || info is null)
                return;
            // Malformed text makes double.Parse, int.Parse or bool.Parse throw. The catch logs it,
            // fields assigned before the failing key keep their new values, and later fields stay
            // as they were.
            try
            {
                var dic = info.m_Params;
                if (dic != null && dic.Count > 0)
                {
                    vm.SymbolFull = dic.ContainsKey("symbol") ? dic["symbol"] : vm.SymbolFull;
                    vm.InputParam.BenchmarkPrice = dic.ContainsKey("benchmarkPrice") ? double.Parse(dic["benchmarkPrice"]) : vm.InputParam.BenchmarkPrice;
                    vm.CurrentBenchmarkPrice = dic.ContainsKey("curBenchmarkPrice") ? double.Parse(dic["curBenchmarkPrice"]) : vm.CurrentBenchmarkPrice;
                    // A current benchmark that is NaN or zero, whether just reported or left from
                    // before, falls back to the input benchmark. For example, curBenchmarkPrice 0
                    // with benchmarkPrice 12.3 shows 12.3.
                    if (double.IsNaN(vm.CurrentBenchmarkPrice) || vm.CurrentBenchmarkPrice == 0)
                        vm.CurrentBenchmarkPrice = vm.InputParam.BenchmarkPrice;
                    vm.TotalPnl = dic.ContainsKey("totalPnl") ? double.Parse(dic["totalPnl"]) : vm.TotalPnl;

                    // The symbol's price precision becomes a fixed-point format used for the
                    // average prices; for example, precision 2 gives f2.
                    string priceFormat = "f" + WHelper.GetSymbolPricePrecision(vm.SymbolFull).ToString();
                    vm.InstanceStatisData.BuyQty = dic.ContainsKey("TotalBuyQty") ? int.Parse(dic["TotalBuyQty"]) : vm.InstanceStatisData.BuyQty;
                    if(dic.ContainsKey("avgBuyPrice"))
                    {
                        double avgBuyPrice = double.Parse(dic["avgBuyPrice"]);
                        vm.InstanceStatisData.BuyAvgPrice = new Common.UIPrice(avgBuyPrice, avgBuyPrice, priceFormat);
                    }
                    // Buy amount is recomputed on every update as quantity times the average price
                    // held after this update, and it is 0 while no average price exists. Example:
                    // 300 at 10.5 gives 3150.
                    vm.InstanceStatisData.BuyAmount = vm.InstanceStatisData.BuyQty * (vm.InstanceStatisData.BuyAvgPrice?.Value ?? 0);


                    vm.InstanceStatisData.SellQty = dic.ContainsKey("TotalSellQty") ? int.Parse(dic["TotalSellQty"]) : vm.InstanceStatisData.SellQty;
                    if (dic.ContainsKey("avgSellPrice"))
                    {
                        double avgSellPrice = double.Parse(dic["avgSellPrice"]);
                        vm.InstanceStatisData.SellAvgPrice = new Common.UIPrice(avgSellPrice, avgSellPrice, priceFormat);
                    }
                    vm.InstanceStatisData.SellAmount = vm.InstanceStatisData.SellQty * (vm.InstanceStatisData.SellAvgPrice?.Value?? 0);

                    // Net figures are buy minus sell: 300 bought and 100 sold give NetQty 200, and
                    // the amounts subtract the same way.
                    vm.InstanceStatisData.NetQty = vm.InstanceStatisData.BuyQty - vm.InstanceStatisData.SellQty;
                    vm.InstanceStatisData.NetAmount = vm.InstanceStatisData.BuyAmount - vm.InstanceStatisData.SellAmount;

                    vm.InputParam.UpDownSpreadMode = dic.ContainsKey("upDownSpreadMode") ? dic["upDownSpreadMode"] : vm.InputParam.UpDownSpreadMode;
                    vm.InputParam.UpSpreadPrice = dic.ContainsKey("upSpreadPrice") ? dic["upSpreadPrice"].ToDouble(-1.0) : vm.InputParam.UpSpreadPrice;
                    vm.InputParam.DownSpreadPrice = dic.ContainsKey("downSpreadPrice") ? dic["downSpreadPrice"].ToDouble(-1.0) : vm.InputParam.DownSpreadPrice;
                    vm.InputParam.UpSpreadPercent = dic.ContainsKey("upSpreadPercent") ? dic["upSpreadPercent"].ToDouble(-1.0) : vm.InputParam.UpSpreadPercent;
                    vm.InputParam.DownSpreadPercent = dic.ContainsKey("downSpreadPercent") ? dic["downSpreadPercent"].ToDouble(-1.0) : vm.InputParam.DownSpreadPercent;
                    vm.InputParam.UpLimitPrice = dic.ContainsKey("upLimitPrice") ? double.Parse(dic["upLimitPrice"]) : vm.InputParam.UpLimitPrice;
                    vm.InputParam.DownLimitPrice = dic.ContainsKey("downLimitPrice") ? double.Parse(dic["downLimitPrice"]) : vm.InputParam.DownLimitPrice;
                    vm.InputParam.SingleBuyQty = dic.ContainsKey("singleBuyQty") ? int.Parse(dic["singleBuyQty"]) : vm.InputParam.SingleBuyQty;
                    vm.InputParam.SingleSellQty = dic.ContainsKey("singleSellQty") ? int.Parse(dic["singleSellQty"]) : vm.InputParam.SingleSellQty;
                    vm.InputParam.MaxBuyQty = dic.ContainsKey("maxBuyQty") ? int.Parse(dic["maxBuyQty"]) : vm.InputParam.MaxBuyQty;
                    vm.InputParam.MaxSellQty = dic.ContainsKey("maxSellQty") ? int.Parse(dic["maxSellQty"]) : vm.InputParam.MaxSellQty;
                    // offsetBalance fills MaxNetQty, the reverse of the mapping used when sending.
                    vm.InputParam.MaxNetQty = dic.ContainsKey("offsetBalance") ? int.Parse(dic["offsetBalance"]) : vm.InputParam.MaxNetQty;
                    vm.InputParam.IsPostBuyOrderFirst = dic.ContainsKey("isPostBuyOrderFirst") ? bool.Parse(dic["isPostBuyOrderFirst"]) : vm.InputParam.IsPostBuyOrderFirst;
                    vm.InputParam.IsPostSellOrderFirst = dic.ContainsKey("isPostSellOrderFirst") ? bool.Parse(dic["isPostSellOrderFirst"]) : vm.InputParam.IsPostSellOrderFirst;
                    vm.InputParam.UpdateBenchmarkPriceTime = dic.ContainsKey("updateBenchmarkPriceTime") ? dic["updateBenchmarkPriceTime"] : vm.InputParam.UpdateBenchmarkPriceTime;
                    vm.InputParam.UpdateBenchmarkPriceTo = dic.ContainsKey("updateBenchmarkPriceTo") ? dic["updateBenchmarkPriceTo"] : vm.InputParam.UpdateBenchmarkPriceTo;
                    vm.InputParam.IsMarginBuy = dic.ContainsKey("isMarginBuy") ? bool.Parse(dic["isMarginBuy"]) : vm.InputParam.IsMarginBuy;
                    // Times are parsed with the same HH:mm:ss format they are sent in, and the
                    // current value is passed as the fallback.
                    vm.InputParam.StartTime = dic.ContainsKey("beginTime") ? dic["beginTime"].ToDateTime("HH:mm:ss", vm.InputParam.StartTime) : vm.InputParam.StartTime;
                    vm.InputParam.EndTime = dic.ContainsKey("endTime") ? dic["endTime"].ToDateTime("HH:mm:ss", vm.InputParam.EndTime) : vm.InputParam.EndTime;
                    // Dates and trade sides are read back only for EQD or overseas future
                    // accounts, matching the send side.
                    if (CATSBizBase.IsEQDAcct(vm.AccountType) || WHelper.IsOverseaFutureAcct(vm.AccountType))
                    {
                        vm.InputParam.StartDate = dic.ContainsKey("beginDate") ? dic["beginDate"].ToDateTime("yyyyMMdd", vm.InputParam.StartDate) : vm.InputParam.StartDate;
                        vm.InputParam.EndDate = dic.ContainsKey("endDate") ? dic["endDate"].ToDateTime("yyyyMMdd", vm.InputParam.EndDate) : vm.InputParam.EndDate;
                        if (CATSBizBase.IsEQDAcct(vm.AccountType))
                        {
                            // Trade sides are converted back with the same commodity type lookup
                            // used when sending, and the type is empty when the symbol is unknown.
                            var commodity = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(vm.SymbolFull);
                            if (dic.ContainsKey("buyTradeSide"))
                            {
                                vm.InputParam.BuyTradeSide = CATSBizBase.EQDTradeSideConvertBack(dic["buyTradeSide"], commodity != null ? commodity.m_strCommodityType : string.Empty);
                            }
                            else
                            {
                                vm.InputParam.BuyTradeSide = vm.InputParam.BuyTradeSide;
                            }
                            if (dic.ContainsKey("sellTradeSide"))
                            {
                                vm.InputParam.SellTradeSide = CATSBizBase.EQDTradeSideConvertBack(dic["sellTradeSide"], commodity != null ? commodity.m_strCommodityType : string.Empty);
                            }
                            else
                            {
                                vm.InputParam.SellTradeSide = vm.InputParam.SellTradeSide;
                            }
                        }
                    }

                    vm.InputParam.OrderPriceType = dic.ContainsKey("orderPriceType") ? dic["orderPriceType"] : vm.InputParam.OrderPriceType;
                    // These keys are read whenever they are present, whatever the orderPriceType,
                    // although the send side writes them only under type "2".
                    vm.InputParam.IsFallSell = dic.ContainsKey("isFallSell") ? bool.Parse(dic["isFallSell"]) : vm.InputParam.IsFallSell;
                    // A reported fraction is scaled back to a percent, so 0.05 becomes 5. A
                    // negative result, such as the -1.0 fallback, is stored as is without scaling.
                    vm.InputParam.FallSellPercent = dic.ContainsKey("fallSellPercent") ? (dic["fallSellPercent"].ToDouble(-1.0d) < 0 ? dic["fallSellPercent"].ToDouble(-1.0d) : dic["fallSellPercent"].ToDouble(-1.0d) * 100) : vm.InputParam.FallSellPercent;
                    vm.InputParam.FallSellPrice = dic.ContainsKey("fallSellPrice") ? dic["fallSellPrice"].ToDouble(-1.0d) : vm.InputParam.FallSellPrice;
                    vm.InputParam.IsFallSellGuaranteedPrice = dic.ContainsKey("isFallSellGuaranteedPrice") ? bool.Parse(dic["isFallSellGuaranteedPrice"]) : vm.InputParam.IsFallSellGuaranteedPrice;

                    vm.InputParam.IsSellMultipleOrder = dic.ContainsKey("isSellMultipleOrder") ? bool.Parse(dic["isSellMultipleOrder"]) : vm.InputParam.IsSellMultipleOrder;
                    vm.InputParam.IsSellMaxMultiple = dic.ContainsKey("isSellMaxMultiple") ? bool.Parse(dic["isSellMaxMultiple"]) : vm.InputParam.IsSellMaxMultiple;
                    vm.InputParam.MaxSellMultiple = dic.ContainsKey("maxSellMultiple") ? dic["maxSellMultiple"].ToDouble(-1.0d) : vm.InputParam.MaxSellMultiple;

                    vm.InputParam.IsTurnBuy = dic.ContainsKey("isTurnBuy") ? bool.Parse(dic["isTurnBuy"]) : vm.InputParam.IsTurnBuy;
                    // Same scaling as FallSellPercent: 0.025 becomes 2.5, and negatives stay
                    // unscaled.
                    vm.InputParam.TurnBuyPercent = dic.ContainsKey("turnBuyPercent") ? (dic["turnBuyPercent"].ToDouble(-1.0d) < 0 ? dic["turnBuyPercent"].ToDouble(-1.0d) : dic["turnBuyPercent"].ToDouble(-1.0d) * 100) : vm.InputParam.TurnBuyPercent;
                    vm.InputParam.TurnBuyPrice = dic.ContainsKey("turnBuyPrice") ? dic["turnBuyPrice"].ToDouble(-1.0d) : vm.InputParam.TurnBuyPrice; 
                    vm.InputParam.IsTurnBuyGuaranteedPrice = dic.ContainsKey("isTurnBuyGuaranteedPrice") ? bool.Parse(dic["isTurnBuyGuaranteedPrice"]) : vm.InputParam.IsTurnBuyGuaranteedPrice;
                    vm.InputParam.IsBuyMultipleOrder = dic.ContainsKey("isBuyMultipleOrder") ? bool.Parse(dic["isBuyMultipleOrder"]) : vm.InputParam.IsBuyMultipleOrder;
                    vm.InputParam.IsBuyMaxMultiple = dic.ContainsKey("isBuyMaxMultiple") ? bool.Parse(dic["isBuyMaxMultiple"]) : vm.InputParam.IsBuyMaxMultiple;
                    vm.InputParam.MaxBuyMultiple = dic.ContainsKey("maxBuyMultiple") ? dic["maxBuyMultiple"].ToDouble(-1.0d) : vm.InputParam.MaxBuyMultiple;
                }
            }
            catch (Exception ex)
            {
                // The log carries the instance ID, the exception message and the stack trace, so a
                // partial update can be traced to the report that caused it.
                WHelper.AppendEventLog(Const.LogLevel.Error, Const.LogShowType.ConsoleEvent, "", "remind", "Background parameter incomplete or abnormal, instance not shown,ID{0},information:{1},\n{2}", info.algoInstId, ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// Derives the pending buy and sell quantities from the rows of the instance's execution
        /// statistics view.
        /// </summary>
        private void ExecStaticUpdate(GridTradeInstanceViewModel vm, CATSBizAlgoExecStaticUpdate staticUpdate)
        {
            if (vm is null)
                return;
            // Uses the view cached on the view model, or asks the base adapter by InstanceID when
            // none is set; with no view at all, nothing changes.
            var execView = vm.ExecStatisDataView == null? _Adapter.GetExecStatisDatasView(vm.InstanceID):vm.ExecStatisDataView;
            if (execView == null) return;
            // Holding the view's SyncObject while reading SourceCollection keeps the rows from
            // being changed mid-enumeration by code that takes the same lock.
            lock (execView.SyncObject)
            {
                // Only the first buy-side row and the first non-buy row are used; any row whose
                // side is not a buy counts as the sell row.
                var buyData = execView.SourceCollection.Cast<StrategyExecStatisDataViewModel>().FirstOrDefault(x => WHelper.IsBuyTradeSide(x.Tradeside));
                var sellData = execView.SourceCollection.Cast<StrategyExecStatisDataViewModel>().FirstOrDefault(x => !WHelper.IsBuyTradeSide(x.Tradeside));
                if (buyData != null)
                {
                    // Pending is what remains open: 1000 ordered, 600 filled, 100 cancelled and 0
                    // rejected leave 300. With no matching row, the previous pending value stays.
                    vm.InstanceStatisData.PendingBuyQty = buyData.OrderQty - buyData.FilledQty - buyData.CancelQty - buyData.RejectQty;
                }

                if (sellData != null)
                {
                    vm.InstanceStatisData.PendingSellQty = sellData.OrderQty - sellData.FilledQty - sellData.CancelQty - sellData.RejectQty;
                }

            }
        }


    }
}
