/*
 * Maps the single-order strategy STRATEGY_SINGLEORDER between view models and the back end through
 * a lazily created singleton wrapping CATSAdapterBase<SingleOrderStrategyInstanceViewModel>. Only
 * the instance updater and the start-parameter builder are supplied; the creator and statistics
 * callbacks are passed as null. StartParams flattens a view model and its Param into string
 * key/value pairs, adding optional keys only when the matching option is on. InstanceUpdate reads
 * the same keys back and keeps the current value for any absent key. DoStart and DoStop forward to
 * the base adapter and discard its result.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Generic;
using System.Windows.Threading;
using WCATSWPF.Const;
using WCATSWPF.DataModel.Strategy;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Strategy;
using System.Windows;

namespace WCATSWPF.CATSAdapter
{
    public class CATSSingleOrderStrategyAdapter
    {
        public static readonly string STRATEGY_SINGLEORDER = "SingleOrderStrategy";
        private static readonly object _mutext = new object();
        private static CATSSingleOrderStrategyAdapter _instance = null;
        private CATSAdapterBase<SingleOrderStrategyInstanceViewModel> _Adapter;

        public static CATSSingleOrderStrategyAdapter GetInstance()
        {
            // Locking on every call keeps concurrent first callers from creating two adapters.
            lock (_mutext)
            {
                if (_instance == null)
                {
                    _instance = new CATSSingleOrderStrategyAdapter();
                }
                return _instance;
            }
        }

        private CATSSingleOrderStrategyAdapter()
        {
            _Adapter = new CATSAdapterBase<SingleOrderStrategyInstanceViewModel>
                (null, InstanceUpdate, StartParams, null);
        }

        public static void SubInstance()
        {
            GetInstance()._Adapter.SubInstance(STRATEGY_SINGLEORDER);
        }
        /// <summary>
        /// Keys here must match those InstanceUpdate reads back; for example, the account goes
        /// under "acct" and the quantity under "orderQty". Dictionary.Add throws if a key is added
        /// twice.
        /// </summary>
        private Dictionary<string, string> StartParams(SingleOrderStrategyInstanceViewModel vm)
        {
            Dictionary<string, string> paramDic = new Dictionary<string, string>();
            paramDic.Add("symbol", vm.SymbolFull);
            paramDic.Add("acctType", vm.AccountType);
            paramDic.Add("acct", vm.Account);
            paramDic.Add("tradeSide", vm.TradeSide);
            paramDic.Add("orderQty", vm.TargetQty.ToString());
            paramDic.Add("orderPrice", vm.Param.OrderPrice.ToStringNaNEmpty());
            paramDic.Add("priceType", vm.Param.PriceType);
            paramDic.Add("replacePriceType", vm.Param.ReplacePriceType);
            paramDic.Add("autoCancelTime", vm.Param.AutoCancelSec.ToString());
            paramDic.Add("maxReplaceCount", vm.Param.NumReplace.ToString());
            // hedgeFlag and stockAcct are sent only when set, and spcashStatus ("1" or "0") only
            // while the option is shown; otherwise the request omits them.
            if (!string.IsNullOrEmpty(vm.HedgeFlag))
            {
                paramDic.Add("hedgeFlag", vm.HedgeFlag);
            }
            paramDic.Add("isPendingLastOrder", (vm.Param.AllowPendingLastOrder) ? "true" : "false");
            if (vm.ShowUseSpCash)
            {
                paramDic.Add("spcashStatus", (vm.UseSpCash) ? "1" : "0");
            }
            // The scanDepth group is sent only when IsNeedSPPK is true. Within it, confidence is
            // left out when NaN, scanDepth is sent empty when SPPK is null, and each auction limit
            // ratio needs both its NotUse flag off and a non-NaN value.
            if (vm.Param.IsNeedSPPK)
            {
                if (!double.IsNaN(vm.Param.DegreeOfConfidence))
                {
                    paramDic.Add("confidence", (vm.Param.DegreeOfConfidence.ToString()));
                }
                paramDic.Add("scanDepth", vm.Param.SPPK ?? string.Empty);
                if (!vm.Param.NotUseCallAuctionLimitRatio && !double.IsNaN(vm.Param.CallAuctionLimitRatio))
                {
                    paramDic.Add("callAuctionLimitRatio", vm.Param.CallAuctionLimitRatio.ToString());
                }
                if (!vm.Param.NotUseContinuousAuctionLimitRatio && !double.IsNaN(vm.Param.ContinuousAuctionLimitRatio))
                {
                    paramDic.Add("continuousAuctionLimitRatio", vm.Param.ContinuousAuctionLimitRatio.ToString());
                }
            }
            // Exactly one of ratio or ticks is sent, chosen by IsTicks; for example, IsTicks true
            // with PriceTicks 2 sends ticks "2" and no ratio. The replace pair below follows the
            // same rule with IsReplaceTicks.
            if (!vm.Param.IsTicks)
            {
                paramDic.Add("ratio", vm.Param.PriceOffsetPercent.ToStringNaNEmpty());
            }
            else
            {
                paramDic.Add("ticks", vm.Param.PriceTicks.ToString());
            }
            if (!vm.Param.IsReplaceTicks)
            {
                paramDic.Add("replaceRatio", vm.Param.ReplacePriceOffsetPercent.ToStringNaNEmpty());
            }
            else
            {
                paramDic.Add("replaceTicks", vm.Param.ReplacePriceTicks.ToString());
            }
            if (!vm.StockAcct.IsNullOrEmptyOrWhiteSpace())
            {
                paramDic.Add("stockAcct", vm.StockAcct);
            }

            return paramDic;
        }

        private void InstanceUpdate(SingleOrderStrategyInstanceViewModel vm, AlgoInstanceInfoEx info)
        {
            // A null or empty parameter dictionary changes nothing. An exception thrown partway
            // leaves the earlier assignments in place and is logged with the instance id.
            if (vm == null || info == null) return;
            try
            {
                Dictionary<string, string> dicInstanceParam = info.m_Params;
                if (dicInstanceParam != null && dicInstanceParam.Count > 0)
                {
                    vm.Account = dicInstanceParam.ContainsKey("acct") ? dicInstanceParam["acct"] : vm.Account;
                    vm.SymbolFull = dicInstanceParam.ContainsKey("symbol") ? dicInstanceParam["symbol"] : vm.SymbolFull;
                    vm.TargetQty = dicInstanceParam.ContainsKey("orderQty") ? dicInstanceParam["orderQty"].ToLong() : vm.TargetQty;
                    vm.HedgeFlag = dicInstanceParam.ContainsKey("hedgeFlag") ? dicInstanceParam["hedgeFlag"] : vm.HedgeFlag;
                    // The presence of spcashStatus both sets UseSpCash (true only for "1") and
                    // makes the option visible; this method never hides it again.
                    vm.UseSpCash = dicInstanceParam.ContainsKey("spcashStatus") ? (dicInstanceParam["spcashStatus"] == "1") : vm.UseSpCash;
                    if (dicInstanceParam.ContainsKey("spcashStatus"))
                    {
                        vm.ShowUseSpCash = true;
                    }
                    // orderPrice is taken only when IsDouble accepts it, so a non-numeric value
                    // keeps the current price.
                    vm.Param.OrderPrice = dicInstanceParam.ContainsKey("orderPrice") && dicInstanceParam["orderPrice"].IsDouble() ? dicInstanceParam["orderPrice"].ToDouble() : vm.Param.OrderPrice;
                    vm.Param.PriceType = dicInstanceParam.ContainsKey("priceType") ? dicInstanceParam["priceType"] : vm.Param.PriceType;
                    vm.Param.PriceOffsetPercent = dicInstanceParam.ContainsKey("ratio") ? dicInstanceParam["ratio"].ToDouble() : vm.Param.PriceOffsetPercent;
                    vm.Param.ReplacePriceType = dicInstanceParam.ContainsKey("replacePriceType") ? dicInstanceParam["replacePriceType"] : vm.Param.ReplacePriceType;
                    vm.Param.ReplacePriceOffsetPercent = dicInstanceParam.ContainsKey("replaceRatio") ? dicInstanceParam["replaceRatio"].ToDouble() : vm.Param.ReplacePriceOffsetPercent;
                    vm.Param.AutoCancelSec = dicInstanceParam.ContainsKey("autoCancelTime") ? dicInstanceParam["autoCancelTime"].ToInt() : vm.Param.AutoCancelSec;
                    vm.Param.NumReplace = dicInstanceParam.ContainsKey("maxReplaceCount") ? dicInstanceParam["maxReplaceCount"].ToInt() : vm.Param.NumReplace;
                    // Only the exact string "true" enables AllowPendingLastOrder; any other value
                    // that is present disables it.
                    vm.Param.AllowPendingLastOrder = dicInstanceParam.ContainsKey("isPendingLastOrder") ? (dicInstanceParam["isPendingLastOrder"] == "true") ? true : false : vm.Param.AllowPendingLastOrder;
                    vm.Param.DegreeOfConfidence = dicInstanceParam.ContainsKey("confidence") ? dicInstanceParam["confidence"].ToDouble() : vm.Param.DegreeOfConfidence;
                    vm.Param.SPPK = dicInstanceParam.ContainsKey("scanDepth") ? dicInstanceParam["scanDepth"] : vm.Param.SPPK;
                    vm.Param.CallAuctionLimitRatio = dicInstanceParam.ContainsKey("callAuctionLimitRatio") ? dicInstanceParam["callAuctionLimitRatio"].ToDouble() : vm.Param.CallAuctionLimitRatio;
                    vm.Param.ContinuousAuctionLimitRatio = dicInstanceParam.ContainsKey("continuousAuctionLimitRatio") ? dicInstanceParam["continuousAuctionLimitRatio"].ToDouble() : vm.Param.ContinuousAuctionLimitRatio;

                    // The NotUse flags come from the full instance fetched again for this id, not
                    // from this update's dictionary. A ratio key missing from the full parameter
                    // set marks that ratio unused, and StartParams then omits it.
                    AlgoInstanceInfoEx fullInfo = CATSAdapterHelper.GetFullInstance(STRATEGY_SINGLEORDER, info.algoInstId);
                    vm.Param.NotUseCallAuctionLimitRatio = !fullInfo.m_Params.ContainsKey("callAuctionLimitRatio");
                    vm.Param.NotUseContinuousAuctionLimitRatio = !fullInfo.m_Params.ContainsKey("continuousAuctionLimitRatio");
                    vm.StockAcct = dicInstanceParam.ContainsKey("stockAcct") ? dicInstanceParam["stockAcct"] : vm.StockAcct;
                    vm.Param.PriceTicks = dicInstanceParam.ContainsKey("ticks") ? dicInstanceParam["ticks"].ToInt() : vm.Param.PriceTicks;
                    vm.Param.ReplacePriceTicks = dicInstanceParam.ContainsKey("replaceTicks") ? dicInstanceParam["replaceTicks"].ToInt() : vm.Param.ReplacePriceTicks;
                    // IsTicks and IsReplaceTicks are only switched on here: a ticks or
                    // replaceTicks key sets them, but a later update without the key leaves a true
                    // flag as it is.
                    if (!vm.Param.IsTicks)
                    {
                        vm.Param.IsTicks = dicInstanceParam.ContainsKey("ticks");
                    }
                    if (!vm.Param.IsReplaceTicks)
                    {
                        vm.Param.IsReplaceTicks = dicInstanceParam.ContainsKey("replaceTicks");
                    }

                }
            }
            catch (Exception e)
            {
                WHelper.AppendEventLog(LogLevel.Error, LogShowType.ConsoleEvent, "", "remind", "Background parameter incomplete or abnormal, instance not shown,ID{0},information:{1},\n{2}", info.algoInstId, e.Message, e.StackTrace);
            }
        }

        /// <summary>
        /// Both wrappers drop the base adapter's return value, so the caller learns the outcome
        /// only through the optional callback.
        /// </summary>
        public static void DoStart(SingleOrderStrategyInstanceViewModel vm, Action<bool, string> callback = null)
        {
            GetInstance()._Adapter.DoStartInstance(vm, callback);
        }

        public static void DoStop(SingleOrderStrategyInstanceViewModel vm, Action<bool, string> callback = null)
        {
            GetInstance()._Adapter.DoStopInstance(vm, callback);
        }
    }
}
