/*
 * Connects a futures points-ratio grid trading view model to the CATS back end through one lazily
 * created shared adapter. Its static entry points for subscribing, start, stop, update, pause and
 * resume all forward to a CATSAdapterBase. StartParams flattens four view-model groups
 * (BasicParam, GridParam, BuyTradeParam, SellTradeParam) into a string dictionary, turning numbers
 * into text with ToString and booleans into lowercase text. InstanceUpdate reads the same keys
 * back from AlgoInstanceInfoEx, parses them into the view model's types, and also copies run-time
 * figures such as exchange rates, the current benchmark ratio and the total fee. ExecStaticUpdate
 * recomputes Pnl. Keys must match on both sides for settings to survive a round trip.
 */
using System;
using System.Collections.Generic;
using CATSBizManager_CSharp;
using WCATSWPF.ViewModel.Strategy.ESFutureStrategy;
using WCATSWPF.Helper;
using WCATSWPF.Const;

namespace WCATSWPF.CATSAdapter
{
    /// <summary>
    /// 期货点数比例网格交易适配器
    /// </summary>
    public class CATSRatioOfFuturePointsGridAdapter
    {
        /// <summary>
        /// 地址是在底层内核存在的实例地址
        /// </summary>
        public static readonly string RatioOfFuturesPointsGrid_AlgoID = "RatioOfFuturesPointsGridTrade";

        /// <summary>
        /// Set on the first GetInstance call and never reset here; the private constructor leaves
        /// GetInstance as the only way to create it.
        /// </summary>
        private static CATSRatioOfFuturePointsGridAdapter _instance;
        private static readonly Object _mutext = new object();
        public static CATSRatioOfFuturePointsGridAdapter GetInstance()
        {
            // The lock is taken on every call, so concurrent first calls still produce a single
            // adapter.
            lock (_mutext)
            {
                if (_instance == null)
                {
                    _instance = new CATSRatioOfFuturePointsGridAdapter();
                }
                return _instance;
            }
        }

        private CATSAdapterBase<RatioOfFuturesPointsGridInstanceViewModel> _Adapter;
        private CATSRatioOfFuturePointsGridAdapter()
        {
            // The delegates are passed by position, so InstanceUpdate, StartParams and
            // ExecStaticUpdate must stay in the second, third and fourth slots; the first and
            // fifth slots get null.
            _Adapter = new CATSAdapterBase<RatioOfFuturesPointsGridInstanceViewModel>(
                 null,
                InstanceUpdate,
                StartParams,
                ExecStaticUpdate,
                null
                );
        }

        public static void SubInstance()
        {
            var instance = GetInstance();
            // RatioOfFuturesPointsGrid_AlgoID is the only instance identifier this class hands to
            // the base adapter.
            instance._Adapter.SubInstance(RatioOfFuturesPointsGrid_AlgoID);
        }

        public static bool DoStart(RatioOfFuturesPointsGridInstanceViewModel vm, Action<bool, string> callback = null)
        {
            var instance = GetInstance();
            return instance._Adapter.DoStartInstance(vm, callback);
        }

        public static bool DoStop(RatioOfFuturesPointsGridInstanceViewModel vm, Action<bool, string> callback = null)
        {
            var instance = GetInstance();
            return instance._Adapter.DoStopInstance(vm, callback);
        }


        /// <summary>
        /// Unlike DoStart and DoStop this returns nothing, so the forwarded callback is the only
        /// outcome this method offers its caller.
        /// </summary>
        public static void DoUpdate(RatioOfFuturesPointsGridInstanceViewModel vm, Dictionary<string, string> param, Action<bool, string> callback = null)
        {
            var instance = GetInstance();
            instance._Adapter.DoUpdateInstance(vm, param, callback);
        }

        /// <summary>
        /// Pause and resume take no callback from their caller and pass null, and they return
        /// nothing, so the caller gets no result from these two calls.
        /// </summary>
        public static void DoPause(RatioOfFuturesPointsGridInstanceViewModel vm)
        {
            var instance = GetInstance();
            instance._Adapter.DoPauseInstance(vm, null);
        }

        public static void DoResume(RatioOfFuturesPointsGridInstanceViewModel vm)
        {
            var instance = GetInstance();
            instance._Adapter.DoResumeInstance(vm, null);
        }



        private Dictionary<string, string> StartParams(RatioOfFuturesPointsGridInstanceViewModel vm)
        {
            // A collection initializer calls Add for each entry, so a repeated key would throw
            // ArgumentException. Booleans go through ToString and then ToLower: a true IsAcrossDay
            // becomes "True" and then "true". The isPause key is filled from IsStartPause. The
            // spread percentages are sent from the Dbl properties without scaling, and a null
            // group such as GridParam throws here without being caught.
            return new Dictionary<string, string>
            {
                { "callAcctType", vm.BasicParam.CallAcctType },
                { "callAcct",  vm.BasicParam.CallAcct },
                { "callSymbol",  vm.BasicParam.CallSymbolFull },
                { "putAcctType",  vm.BasicParam.PutAcctType },
                { "putAcct",  vm.BasicParam.PutAcct },
                { "putSymbol",  vm.BasicParam.PutSymbolFull },
                { "beginTime1",  vm.BasicParam.BeginTime1 },
                { "endTime1",  vm.BasicParam.EndTime1 },
                { "beginTime2",  vm.BasicParam.BeginTime2 },
                { "endTime2",  vm.BasicParam.EndTime2 },
                { "beginTime3",  vm.BasicParam.BeginTime3 },
                { "endTime3",  vm.BasicParam.EndTime3 },
                { "beginTime4",  vm.BasicParam.BeginTime4 },
                { "endTime4",  vm.BasicParam.EndTime4 },
                { "benchmarkRatio",  vm.GridParam.BenchmarkRatio },
                { "upSpreadRatioPercent",  vm.GridParam.DblUpSpreadRatioPercent.ToString() },
                { "downSpreadRatioPercent",  vm.GridParam.DblDownSpreadRatioPercent.ToString() },
                { "singleTargetQty",  vm.GridParam.SingleTargetQty },
                { "maxNetBuyQty",  vm.GridParam.MaxNetBuyQty },
                { "maxNetSellQty",  vm.GridParam.MaxNetSellQty },
                { "maxBuyPositionQty",  vm.GridParam.MaxBuyPositionQty },
                { "maxSellPositionQty",  vm.GridParam.MaxSellPositionQty },
                { "buyTradeSide",  vm.BuyTradeParam.TradeSide },
                { "buyHedgeFlag",  vm.BuyTradeParam.HedgeFlag },
                { "buyPriceType",  vm.BuyTradeParam.PriceType },
                { "buyTicks",  vm.BuyTradeParam.PriceOffsetTicks.ToString()  },
                { "buyAutoCancelTime",  vm.BuyTradeParam.AutoCancelSec.ToString()  },
                { "buyReplacePriceType",  vm.BuyTradeParam.PriceTypeBD },
                { "buyReplaceTicks",  vm.BuyTradeParam.ReplacePriceOffsetTicks.ToString()  },
                { "buyMaxReplaceCount",  vm.BuyTradeParam.NumReplace.ToString()  },
                { "sellTradeSide",  vm.SellTradeParam.TradeSide },
                { "sellHedgeFlag",  vm.SellTradeParam.HedgeFlag },
                { "sellPriceType",  vm.SellTradeParam.PriceType },
                { "sellTicks",  vm.SellTradeParam.PriceOffsetTicks.ToString()  },
                { "sellAutoCancelTime",  vm.SellTradeParam.AutoCancelSec.ToString()  },
                { "sellReplacePriceType",  vm.SellTradeParam.PriceTypeBD },
                { "sellReplaceTicks",  vm.SellTradeParam.ReplacePriceOffsetTicks.ToString()  },
                { "sellMaxReplaceCount",  vm.SellTradeParam.NumReplace.ToString()  },
                { "isAcrossDay",  vm.GridParam.IsAcrossDay.ToString().ToLower()  },
                { "isPause",  vm.GridParam.IsStartPause.ToString().ToLower()  }
            };
        }

        private void InstanceUpdate(RatioOfFuturesPointsGridInstanceViewModel vm, AlgoInstanceInfoEx info)
        {
            // A null view model or info drops the update with no log entry.
            if (vm == null || info == null) return;

            try
            {
                var dict = info.m_Params;
                // A null or empty m_Params leaves the view model exactly as it was.
                if (dict != null && dict.Count > 0)
                {
                    // Every key is optional: a key that is missing keeps the view model's current
                    // value, so partial parameter sets are accepted.
                    if (dict.ContainsKey("callAcct")) vm.BasicParam.CallAcct = dict["callAcct"];
                    if (dict.ContainsKey("callAcctType")) vm.BasicParam.CallAcctType = dict["callAcctType"];
                    if (dict.ContainsKey("callSymbol")) vm.BasicParam.CallSymbolFull = dict["callSymbol"];
                    if (dict.ContainsKey("putAcct")) vm.BasicParam.PutAcct = dict["putAcct"];
                    if (dict.ContainsKey("putAcctType")) vm.BasicParam.PutAcctType = dict["putAcctType"];
                    if (dict.ContainsKey("putSymbol")) vm.BasicParam.PutSymbolFull = dict["putSymbol"];
                    if (dict.ContainsKey("beginTime1")) vm.BasicParam.BeginTime1 = dict["beginTime1"];
                    if (dict.ContainsKey("beginTime2")) vm.BasicParam.BeginTime2 = dict["beginTime2"];
                    if (dict.ContainsKey("beginTime3")) vm.BasicParam.BeginTime3 = dict["beginTime3"];
                    if (dict.ContainsKey("beginTime4")) vm.BasicParam.BeginTime4 = dict["beginTime4"];
                    if (dict.ContainsKey("endTime1")) vm.BasicParam.EndTime1 = dict["endTime1"];
                    if (dict.ContainsKey("endTime2")) vm.BasicParam.EndTime2 = dict["endTime2"];
                    if (dict.ContainsKey("endTime3")) vm.BasicParam.EndTime3 = dict["endTime3"];
                    if (dict.ContainsKey("endTime4")) vm.BasicParam.EndTime4 = dict["endTime4"];
                    if (dict.ContainsKey("benchmarkRatio")) vm.GridParam.BenchmarkRatio = dict["benchmarkRatio"];
                    // The incoming value is multiplied by 100 before it is stored as text in
                    // UpSpreadRatioPercent, while StartParams sends DblUpSpreadRatioPercent
                    // unscaled. For example, an incoming "0.5" becomes 50 and is stored as "50".
                    // Keep this factor in step with how the two view-model properties relate.
                    if (dict.ContainsKey("upSpreadRatioPercent")) vm.GridParam.UpSpreadRatioPercent = (dict["upSpreadRatioPercent"].ToDouble(-1)*100).ToString();
                    // Uses the same times-100 scaling as the up spread, applied to the down
                    // spread.
                    if (dict.ContainsKey("downSpreadRatioPercent")) vm.GridParam.DownSpreadRatioPercent = (dict["downSpreadRatioPercent"].ToDouble(-1)*100).ToString();
                    if (dict.ContainsKey("singleTargetQty")) vm.GridParam.SingleTargetQty = dict["singleTargetQty"];
                    if (dict.ContainsKey("maxNetBuyQty")) vm.GridParam.MaxNetBuyQty = dict["maxNetBuyQty"];
                    if (dict.ContainsKey("maxNetSellQty")) vm.GridParam.MaxNetSellQty = dict["maxNetSellQty"];
                    if (dict.ContainsKey("maxBuyPositionQty")) vm.GridParam.MaxBuyPositionQty = dict["maxBuyPositionQty"];
                    if (dict.ContainsKey("maxSellPositionQty")) vm.GridParam.MaxSellPositionQty = dict["maxSellPositionQty"];
                    // StartParams writes these two flags as lowercase "true" or "false". The
                    // isPause key is read back into IsStartPause, matching the property it was
                    // sent from.
                    if (dict.ContainsKey("isAcrossDay")) vm.GridParam.IsAcrossDay = dict["isAcrossDay"].ToBoolean(false);
                    if (dict.ContainsKey("isPause")) vm.GridParam.IsStartPause = dict["isPause"].ToBoolean(false);
                    if (dict.ContainsKey("buyTradeSide")) vm.BuyTradeParam.TradeSide = dict["buyTradeSide"];
                    if (dict.ContainsKey("buyHedgeFlag")) vm.BuyTradeParam.HedgeFlag = dict["buyHedgeFlag"];
                    if (dict.ContainsKey("buyPriceType")) vm.BuyTradeParam.PriceType = dict["buyPriceType"];
                    // Ticks, auto-cancel seconds and replace counts are parsed back to int,
                    // mirroring the ToString calls that StartParams uses for the same keys.
                    if (dict.ContainsKey("buyTicks")) vm.BuyTradeParam.PriceOffsetTicks = dict["buyTicks"].ToInt(-1);
                    if (dict.ContainsKey("buyAutoCancelTime")) vm.BuyTradeParam.AutoCancelSec = dict["buyAutoCancelTime"].ToInt(-1);
                    if (dict.ContainsKey("buyReplacePriceType")) vm.BuyTradeParam.PriceTypeBD = dict["buyReplacePriceType"];
                    if (dict.ContainsKey("buyReplaceTicks")) vm.BuyTradeParam.ReplacePriceOffsetTicks = dict["buyReplaceTicks"].ToInt(-1);
                    if (dict.ContainsKey("buyMaxReplaceCount")) vm.BuyTradeParam.NumReplace = dict["buyMaxReplaceCount"].ToInt(-1);
                    // The sell keys mirror the buy keys above one for one, differing only in the
                    // prefix and the target group SellTradeParam.
                    if (dict.ContainsKey("sellTradeSide")) vm.SellTradeParam.TradeSide = dict["sellTradeSide"];
                    if (dict.ContainsKey("sellHedgeFlag")) vm.SellTradeParam.HedgeFlag = dict["sellHedgeFlag"];
                    if (dict.ContainsKey("sellPriceType")) vm.SellTradeParam.PriceType = dict["sellPriceType"];
                    if (dict.ContainsKey("sellTicks")) vm.SellTradeParam.PriceOffsetTicks = dict["sellTicks"].ToInt(-1);
                    if (dict.ContainsKey("sellAutoCancelTime")) vm.SellTradeParam.AutoCancelSec = dict["sellAutoCancelTime"].ToInt(-1);
                    if (dict.ContainsKey("sellReplacePriceType")) vm.SellTradeParam.PriceTypeBD = dict["sellReplacePriceType"];
                    if (dict.ContainsKey("sellReplaceTicks")) vm.SellTradeParam.ReplacePriceOffsetTicks = dict["sellReplaceTicks"].ToInt(-1);
                    if (dict.ContainsKey("sellMaxReplaceCount")) vm.SellTradeParam.NumReplace = dict["sellMaxReplaceCount"].ToInt(-1);
                    // StartParams does not send these keys; they only flow inward. Note that the
                    // key here is qtyRatioOfCallPut, not the ratioOfCallPut key used by the
                    // non-grid adapter.
                    if (dict.ContainsKey("callExchangeUSDRate")) vm.CallExchangeUSDRate = dict["callExchangeUSDRate"].ToDouble(-1);
                    if (dict.ContainsKey("putExchangeUSDRate")) vm.PutExchangeUSDRate = dict["putExchangeUSDRate"].ToDouble(-1);
                    if (dict.ContainsKey("qtyRatioOfCallPut")) vm.QtyRatioOfCallPut = dict["qtyRatioOfCallPut"].ToDouble(-1);
                    if (dict.ContainsKey("curBenchmarkRatio")) vm.CurrentBenchmarkRatio = dict["curBenchmarkRatio"].ToDouble(-1);
                    if (dict.ContainsKey("totalFee")) vm.TotalFee = dict["totalFee"].ToDouble(-1);
                }
            }
            catch (Exception ex)
            {
                // Assignments made before the failing key stay applied and the ones after it are
                // skipped. info.algoInstId is safe to read because the guard above ruled out a
                // null info.
                WHelper.AppendEventLog(LogLevel.Error, LogShowType.ConsoleEvent, "", "remind", "Background parameter incomplete or abnormal, instance not shown,ID{0},information:{1},\n{2}", info.algoInstId, ex.Message, ex.StackTrace);
            }
        }

        private void ExecStaticUpdate(RatioOfFuturesPointsGridInstanceViewModel vm, CATSBizAlgoExecStaticUpdate staticUpdate)
        {
            if (vm == null) return;

            // Pnl is recomputed by the view model's CalcPnlByExecStatis each time this delegate
            // runs.
            vm.Pnl = vm.CalcPnlByExecStatis();
        }
    }
}
