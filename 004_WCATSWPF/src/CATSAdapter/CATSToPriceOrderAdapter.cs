/*
 * Translates between the to-price-order view model and the string parameter map of the
 * "SimpleConditionStrategy" algorithm run through CATSBizManager. A lazily created singleton owns
 * one CATSAdapterBase and hands it three callbacks. StartParams turns a view model into the
 * start-parameter dictionary. InstanceUpdate copies a pushed instance's parameters back into the
 * view model and raises a local alert when the instance is stopped, and ExecStaticUpdate copies
 * filled quantity out of the execution statistics view. Several values are scaled on the way out
 * and scaled back on the way in, so the two directions must be changed together.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Generic;
using System.Linq;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel;
using WCATSWPF.ViewModel.Base;
using WCATSWPF.ViewModel.Other;
using WCATSWPF.ViewModel.Strategy;
using WCATSWPF.ViewModel.Strategy.ToPriceOrder;

namespace WCATSWPF.CATSAdapter
{
    /// <summary>
    /// The constructor is private, so the only instance comes from GetInstance, and every static
    /// entry point at the bottom of the class goes through that instance.
    /// </summary>
    public class CATSToPriceOrderAdapter
    {
        /// <summary>
        /// Algorithm identifier passed to SubInstance. It is a mutable public static, so
        /// SubToPriceOrderInstance uses whatever value it holds at the moment of the call.
        /// </summary>
        public static string AlgoID = "SimpleConditionStrategy";

        private static CATSToPriceOrderAdapter _instance = null;
        /// <summary>
        /// Lock object guarding the creation of _instance, so concurrent first calls still produce
        /// a single adapter and a single CATSAdapterBase.
        /// </summary>
        private static readonly Object _mutext = new Object();
        /// <summary>
        /// Every call takes the lock, even after the instance exists. Only the first call runs the
        /// constructor.
        /// </summary>
        public static CATSToPriceOrderAdapter GetInstance()
        {
            lock (_mutext)
            {
                if (_instance == null)
                {
                    _instance = new CATSToPriceOrderAdapter();
                }
                return _instance;
            }
        }
        /// <summary>
        /// Shared adapter that owns subscription, start/stop and the execution statistics views for
        /// this strategy type. It is assigned once, in the constructor.
        /// </summary>
        private CATSAdapterBase<ToPriceOrderInstanceViewModel> _Adapter = null;
        private CATSToPriceOrderAdapter()
        {
            // The three delegates passed in are this class's callbacks: InstanceUpdate,
            // StartParams, and a lambda that forwards to ExecStaticUpdate. The first and last
            // constructor arguments are passed as null.
            _Adapter = new CATSAdapterBase<ToPriceOrderInstanceViewModel>(
                null,
                InstanceUpdate,
                StartParams,
                (vm, staticInfo) =>
                {
                    ExecStaticUpdate(vm, staticInfo);
                },
                null);
        }

        /// <summary>
        /// 策略执行统计数据
        /// </summary>
        /// <param name="vm"></param>
        /// <param name="execStatisUpdate"></param>
        private void ExecStaticUpdate(ToPriceOrderInstanceViewModel vm, CATSBizAlgoExecStaticUpdate execStatisUpdate)
        {
            if (vm == null)
                return;
            var view = vm.ExecStatisDataView;
            // When the view model has no statistics view of its own, the adapter's view for the
            // same InstanceID is used instead. With neither view available, FinalAmount is left
            // unchanged.
            if (view == null)
            {
                view = _Adapter.GetExecStatisDatasView(vm.InstanceID);
            }
            if (view == null)
                return;
            // SourceCollection is read while holding the view's SyncObject. Cast throws
            // InvalidCastException if any item is not a StrategyExecStatisDataViewModel.
            lock (view.SyncObject)
            {
                var buyItem = view.SourceCollection.Cast<StrategyExecStatisDataViewModel>().FirstOrDefault(x => x.Tradeside.IsBuyTradeSide());
                var sellItem = view.SourceCollection.Cast<StrategyExecStatisDataViewModel>().FirstOrDefault(x => !x.Tradeside.IsBuyTradeSide());
                // The buy row is written first and the sell row second, so when both rows exist
                // FinalAmount ends up with the sell row's FilledQty. When neither row exists,
                // FinalAmount keeps its previous value.
                if (buyItem != null)
                {
                    vm.InputParam.FinalAmount = buyItem.FilledQty;
                }
                if (sellItem != null)
                {
                    vm.InputParam.FinalAmount = sellItem.FilledQty;
                }
            }
        }
        /// <summary>
        /// Builds the start map in four steps: SmartStrategySubType, then keys chosen by subtype,
        /// then keys common to every subtype, and finally a monitorPrice override. Every key goes
        /// through Dictionary.Add, so a key added twice on one path throws ArgumentException. A
        /// subtype with no case below gets only the common keys.
        /// </summary>
        private Dictionary<String, String> StartParams(ToPriceOrderInstanceViewModel vm)
        {
            Dictionary<String, String> Params = new Dictionary<string, string>();
            Params.Add("SmartStrategySubType", vm.InstanceType.ToString());
            switch (vm.InstanceType)
            {
                // Direction "u" is fixed. monitorPrice2DiffType is always "2" here, whatever the
                // user picked.
                case DJXDStrategeSubType.SZTP:
                    {
                        Params.Add("monitorType", "onTrend");
                        Params.Add("monitorDirection", "u");

                        // Only a MonitorPrice whose text is exactly "0" is sent as an empty
                        // string. Text such as "0.00" does not match and is sent unchanged.
                        Params.Add("monitorPrice", vm.InputParam.MonitorPrice.ToString().Equals("0") ? "" : vm.InputParam.MonitorPrice.ToString());
                        Params.Add("monitorPriceType", vm.InputParam.MonitorPriceType.ToString());

                        Params.Add("monitorPrice2DiffType", "2");
                        // The percent input is divided by 100, so "1.5" becomes "0.015", and a
                        // blank value becomes "0". Non-numeric text makes Double.Parse throw out
                        // of StartParams.
                        Params.Add("monitorPrice2DiffValue", vm.InputParam.MonitorPrice2DiffValue.IsNullOrEmptyOrWhiteSpace() ? "0" : (Double.Parse(vm.InputParam.MonitorPrice2DiffValue) / 100).ToString());
                        Params.Add("tradePrice", vm.InputParam.TradePrice);

                        Params.Add("hedgeFlag", vm.InputParam.HedgeFlag);
                        break;
                    }
                // Same shape as the SZTP case, except that direction is "d".
                case DJXDStrategeSubType.XDTP:
                    {
                        Params.Add("monitorType", "onTrend");
                        Params.Add("monitorDirection", "d");
                        Params.Add("monitorPrice", vm.InputParam.MonitorPrice.ToString().Equals("0") ? "" : vm.InputParam.MonitorPrice.ToString());
                        Params.Add("monitorPriceType", vm.InputParam.MonitorPriceType.ToString());

                        Params.Add("monitorPrice2DiffType", "2");
                        Params.Add("monitorPrice2DiffValue", vm.InputParam.MonitorPrice2DiffValue.IsNullOrEmptyOrWhiteSpace() ? "0" : (Double.Parse(vm.InputParam.MonitorPrice2DiffValue) / 100).ToString());
                        Params.Add("tradePrice", vm.InputParam.TradePrice);
                        Params.Add("hedgeFlag", vm.InputParam.HedgeFlag);
                        break;
                    }
                // Unlike SZTP and XDTP, this case passes the user's MonitorPrice2DiffType through,
                // and only type "2" is divided by 100. For that type a blank value becomes ""
                // rather than "0".
                case DJXDStrategeSubType.CDFT:
                    {
                        Params.Add("monitorType", "onReverse");
                        Params.Add("monitorDirection", "d");
                        Params.Add("monitorPrice", vm.InputParam.MonitorPrice.ToString().Equals("0") ? "" : vm.InputParam.MonitorPrice.ToString());
                        Params.Add("monitorPriceType", vm.InputParam.MonitorPriceType);
                        Params.Add("monitorPrice2DiffType", vm.InputParam.MonitorPrice2DiffType);
                        // Example: type "2" with "3" gives "0.03". Any other type sends
                        // MonitorPrice2DiffValue as typed. InstanceUpdate multiplies by 100 again
                        // for every type except "1".
                        Params.Add("monitorPrice2DiffValue", vm.InputParam.MonitorPrice2DiffType == "2" ? (vm.InputParam.MonitorPrice2DiffValue.IsNullOrEmptyOrWhiteSpace() ? "" : (Double.Parse(vm.InputParam.MonitorPrice2DiffValue) / 100).ToString()) : vm.InputParam.MonitorPrice2DiffValue);
                        Params.Add("tradePrice", vm.InputParam.TradePrice);
                        Params.Add("hedgeFlag", vm.InputParam.HedgeFlag);
                        break;
                    }
                // Same keys as CDFT, with direction "u" instead of "d".
                case DJXDStrategeSubType.CGHL:
                    {
                        Params.Add("monitorType", "onReverse");
                        Params.Add("monitorDirection", "u");
                        Params.Add("monitorPrice", vm.InputParam.MonitorPrice.ToString().Equals("0") ? "" : vm.InputParam.MonitorPrice.ToString());
                        Params.Add("monitorPriceType", vm.InputParam.MonitorPriceType);
                        Params.Add("monitorPrice2DiffType", vm.InputParam.MonitorPrice2DiffType);
                        Params.Add("monitorPrice2DiffValue", vm.InputParam.MonitorPrice2DiffType == "2" ? (vm.InputParam.MonitorPrice2DiffValue.IsNullOrEmptyOrWhiteSpace() ? "" : (Double.Parse(vm.InputParam.MonitorPrice2DiffValue) / 100).ToString()) : vm.InputParam.MonitorPrice2DiffValue);
                        Params.Add("tradePrice", vm.InputParam.TradePrice);
                        Params.Add("hedgeFlag", vm.InputParam.HedgeFlag);
                        break;
                    }
                // Same scaling rules as CDFT, but with monitorType "onTrend" and direction "u".
                case DJXDStrategeSubType.SZQS:
                    {
                        Params.Add("monitorType", "onTrend");
                        Params.Add("monitorDirection", "u");
                        Params.Add("monitorPrice", vm.InputParam.MonitorPrice.ToString().Equals("0") ? "" : vm.InputParam.MonitorPrice.ToString());
                        Params.Add("monitorPriceType", vm.InputParam.MonitorPriceType.ToString());
                        Params.Add("tradePrice", vm.InputParam.TradePrice);

                        Params.Add("monitorPrice2DiffType", vm.InputParam.MonitorPrice2DiffType);
                        Params.Add("monitorPrice2DiffValue", vm.InputParam.MonitorPrice2DiffType == "2" ? (vm.InputParam.MonitorPrice2DiffValue.IsNullOrEmptyOrWhiteSpace() ? "" : (Double.Parse(vm.InputParam.MonitorPrice2DiffValue) / 100).ToString()) : vm.InputParam.MonitorPrice2DiffValue);

                        Params.Add("hedgeFlag", vm.InputParam.HedgeFlag);
                        break;
                    }
                // Same as SZQS, with direction "d".
                case DJXDStrategeSubType.XDQS:
                    {
                        Params.Add("monitorType", "onTrend");
                        Params.Add("monitorDirection", "d");
                        Params.Add("monitorPrice", vm.InputParam.MonitorPrice.ToString().Equals("0") ? "" : vm.InputParam.MonitorPrice.ToString());
                        Params.Add("monitorPriceType", vm.InputParam.MonitorPriceType.ToString());

                        Params.Add("monitorPrice2DiffType", vm.InputParam.MonitorPrice2DiffType);
                        Params.Add("monitorPrice2DiffValue", vm.InputParam.MonitorPrice2DiffType == "2" ? (vm.InputParam.MonitorPrice2DiffValue.IsNullOrEmptyOrWhiteSpace() ? "" : (Double.Parse(vm.InputParam.MonitorPrice2DiffValue) / 100).ToString()) : vm.InputParam.MonitorPrice2DiffValue);

                        Params.Add("tradePrice", vm.InputParam.TradePrice);
                        Params.Add("hedgeFlag", vm.InputParam.HedgeFlag);
                        break;
                    }
                // This case adds no monitorDirection, monitorPrice or hedgeFlag. monitorPriceType
                // selects a volume threshold or an amount threshold.
                case DJXDStrategeSubType.DLXD:
                    {
                        Params.Add("monitorType", "onVolumn");
                        // Type "10" sends MonitorVol (a blank becomes "0") with onVolType "1".
                        // Types "10" and "11" cannot both match, so onVolType is added at most
                        // once.
                        if (vm.InputParam.MonitorPriceType == 10.ToString())
                        {
                            Params.Add("monitorVol", vm.InputParam.MonitorVol.IsNullOrEmptyOrWhiteSpace() ? "0" : vm.InputParam.MonitorVol.ToString());
                            Params.Add("onVolType", "1");
                        }

                        Params.Add("monitorPriceType", vm.InputParam.MonitorPriceType);
                        if (vm.InputParam.MonitorPriceType == 11.ToString())
                        {
                            // The amount is multiplied by 10,000, so "3" is sent as "30000".
                            // InstanceUpdate divides by 10,000 to show "3" again.
                            Params.Add("monitorAmt", vm.InputParam.MonitorAmt.IsNullOrEmptyOrWhiteSpace() ? "0" : (Double.Parse(vm.InputParam.MonitorAmt) * 10_000).ToString());
                            Params.Add("onVolType", "2");
                        }

                        Params.Add("tradePrice", vm.InputParam.TradePrice);
                        break;
                    }
                // ZZZY, XQZY, ZZZS and DZZS also send CostPrice as monitorSymbolCostPrice. They
                // are the only subtypes that later receive the user's replace and auto-cancel
                // settings.
                case DJXDStrategeSubType.ZZZY:
                    {
                        Params.Add("monitorType", "onTrend");
                        Params.Add("monitorDirection", "u");
                        Params.Add("monitorPrice", vm.InputParam.MonitorPrice.ToString().Equals("0") ? "" : vm.InputParam.MonitorPrice.ToString());
                        Params.Add("monitorPriceType", vm.InputParam.MonitorPriceType.ToString());
                        Params.Add("tradePrice", vm.InputParam.TradePrice);

                        Params.Add("monitorPrice2DiffType", vm.InputParam.MonitorPrice2DiffType);
                        Params.Add("monitorPrice2DiffValue", vm.InputParam.MonitorPrice2DiffType == "2" ? (vm.InputParam.MonitorPrice2DiffValue.IsNullOrEmptyOrWhiteSpace() ? "" : (Double.Parse(vm.InputParam.MonitorPrice2DiffValue) / 100).ToString()) : vm.InputParam.MonitorPrice2DiffValue);

                        Params.Add("monitorSymbolCostPrice", vm.InputParam.CostPrice);
                        break;
                    }
                case DJXDStrategeSubType.XQZY:
                    {
                        // XQZY is the only case that also sends monitorPriceDiffValue, and it goes
                        // out unscaled.
                        Params.Add("monitorType", "onReverse");
                        Params.Add("monitorDirection", "u");
                        Params.Add("monitorPrice", vm.InputParam.MonitorPrice.ToString().Equals("0") ? "" : vm.InputParam.MonitorPrice.ToString());
                        Params.Add("monitorPriceType", vm.InputParam.MonitorPriceType.ToString());
                        Params.Add("monitorPriceDiffValue", vm.InputParam.MonitorPriceDiffValue);
                        Params.Add("monitorPrice2DiffType", vm.InputParam.MonitorPrice2DiffType);
                        Params.Add("tradePrice", vm.InputParam.TradePrice);
                        Params.Add("monitorPrice2DiffValue", vm.InputParam.MonitorPrice2DiffType == "2" ? (vm.InputParam.MonitorPrice2DiffValue.IsNullOrEmptyOrWhiteSpace() ? "" : (Double.Parse(vm.InputParam.MonitorPrice2DiffValue) / 100).ToString()) : vm.InputParam.MonitorPrice2DiffValue);
                        Params.Add("monitorSymbolCostPrice", vm.InputParam.CostPrice);
                        break;
                    }
                case DJXDStrategeSubType.ZZZS:
                    {
                        Params.Add("monitorType", "onTrend");
                        Params.Add("monitorDirection", "d");
                        Params.Add("monitorPrice", vm.InputParam.MonitorPrice.ToString().Equals("0") ? "" : vm.InputParam.MonitorPrice.ToString());
                        Params.Add("monitorPriceType", vm.InputParam.MonitorPriceType.ToString());
                        Params.Add("tradePrice", vm.InputParam.TradePrice);
                        Params.Add("monitorPrice2DiffType", vm.InputParam.MonitorPrice2DiffType);
                        Params.Add("monitorPrice2DiffValue", vm.InputParam.MonitorPrice2DiffType == "2" ? (vm.InputParam.MonitorPrice2DiffValue.IsNullOrEmptyOrWhiteSpace() ? "" : (Double.Parse(vm.InputParam.MonitorPrice2DiffValue) / 100).ToString()) : vm.InputParam.MonitorPrice2DiffValue);
                        Params.Add("monitorSymbolCostPrice", vm.InputParam.CostPrice);
                        break;
                    }
                case DJXDStrategeSubType.DZZS:
                    {
                        Params.Add("monitorType", "onTrend");
                        Params.Add("monitorDirection", "d");
                        Params.Add("monitorPrice", vm.InputParam.MonitorPrice.ToString().Equals("0") ? "" : vm.InputParam.MonitorPrice.ToString());
                        Params.Add("monitorPriceType", vm.InputParam.MonitorPriceType.ToString());
                        Params.Add("tradePrice", vm.InputParam.TradePrice);

                        Params.Add("monitorPrice2DiffType", vm.InputParam.MonitorPrice2DiffType);
                        Params.Add("monitorPrice2DiffValue", vm.InputParam.MonitorPrice2DiffType == "2" ? (vm.InputParam.MonitorPrice2DiffValue.IsNullOrEmptyOrWhiteSpace() ? "" : (Double.Parse(vm.InputParam.MonitorPrice2DiffValue) / 100).ToString()) : vm.InputParam.MonitorPrice2DiffValue);

                        Params.Add("monitorSymbolCostPrice", vm.InputParam.CostPrice);
                        break;
                    }

            }
            // Keys added for every subtype, after the subtype-specific ones.
            Params.Add("watchPriceDiffValueType", (vm.InputParam.WatchPriceDiffValueType));
            Params.Add("costPriceFlag", vm.InputParam.CostPriceFlag);
            Params.Add("monitorSymbol", vm.InputParam.MonitorSymbol);
            Params.Add("acctType", vm.AccountType);
            Params.Add("account", vm.Account);
            Params.Add("tradeSymbol", vm.InputParam.TradeSymbol);
            Params.Add("tradeSide", vm.InputParam.TradeSide);
            Params.Add("tradePriceType", vm.InputParam.TradePriceType.ToString());
            // Diff type "1" sends the value as typed. Any other type divides it by 100 with four
            // decimals, so 25 becomes "0.2500", and NaN becomes "". InstanceUpdate multiplies by
            // 100 for any type other than "1".
            Params.Add("tradePriceDiffValue", vm.InputParam.TradePriceDiffType == "1" ? (vm.InputParam.TradePriceDiffValue.ToString()) : (Double.IsNaN(vm.InputParam.TradePriceDiffValue) ? "" : (vm.InputParam.TradePriceDiffValue / 100).ToString("F4")));
            Params.Add("tradePriceDiffType", vm.InputParam.TradePriceDiffType);
            Params.Add("tradeAmount", vm.InputParam.TradeAmount.ToString());

            // Only these four subtypes send the user's auto-cancel and replace settings. Blank
            // counts and a blank diff value become "0", while replacePrice, replacePriceType and
            // replacePriceDiffType go out as typed.
            if (vm.InstanceType == DJXDStrategeSubType.ZZZY
                || vm.InstanceType == DJXDStrategeSubType.XQZY
                || vm.InstanceType == DJXDStrategeSubType.DZZS
                || vm.InstanceType == DJXDStrategeSubType.ZZZS)
            {
                Params.Add("autoCancelSec", vm.InputParam.AutoCancelSec.IsNullOrEmptyOrWhiteSpace() ? "0" : vm.InputParam.AutoCancelSec);
                Params.Add("replaceMaxCount", vm.InputParam.ReplaceMaxCount.IsNullOrEmptyOrWhiteSpace() ? "0" : vm.InputParam.ReplaceMaxCount);
                Params.Add("replacePrice", vm.InputParam.ReplacePrice);
                Params.Add("replacePriceType", vm.InputParam.ReplacePriceType);
                Params.Add("replacePriceDiffType", vm.InputParam.ReplacePriceDiffType);
                Params.Add("replacePriceDiffValue", vm.InputParam.ReplacePriceDiffValue.IsNullOrEmptyOrWhiteSpace() ? "0" : vm.InputParam.ReplacePriceDiffValue);
            }
            else
            {
                // Every other subtype still sends all six replace keys with fixed neutral values,
                // so the map always carries the same set of keys.
                Params.Add("autoCancelSec", "0");
                Params.Add("replaceMaxCount", "0");
                Params.Add("replacePrice", "0");
                Params.Add("replacePriceType", "");
                Params.Add("replacePriceDiffType", "");
                Params.Add("replacePriceDiffValue", "0");
            }
            Params.Add("instanceKey", vm.InputParam.InstanceKey);
            // Runs after every key is in place. Any non-blank monitorPriceType other than "1"
            // forces monitorPrice to "0". The indexer adds the key when it is missing, so a DLXD
            // map with type "10" gains monitorPrice "0". A blank or missing type leaves
            // monitorPrice as it was built.
            if (Params.ContainsKey("monitorPriceType") && !Params["monitorPriceType"].IsNullOrEmptyOrWhiteSpace())
            {
                if (Params["monitorPriceType"] != 1.ToString())
                {
                    Params["monitorPrice"] = "0";
                }
            }
            return Params;
        }

        #region 参数解析
        /// <summary>
        /// Returns the parsed int, or 0 when TryParse fails. That covers null, blank, non-numeric
        /// and out-of-range text.
        /// </summary>
        private int StringSafeConvetToIntSafe(String t)
        {
            int v1 = 0;
            bool tag = false;
            tag = Int32.TryParse(t, out v1);
            return v1;
        }
        /// <summary>
        /// The regex accepts an optional leading minus, digits, and at most one dot. Exponents,
        /// plus signs, spaces and group separators return 0 without parsing. Matching but
        /// unparsable text such as "", "-" or "." also yields 0, because TryParse leaves v1 at 0.
        /// Null input throws from IsMatch.
        /// </summary>
        private double StringSafeConvetToDoubleSafe(String t)
        {
            System.Text.RegularExpressions.Regex reg = new System.Text.RegularExpressions.Regex(@"^[-]{0,1}[0-9]*[\.]{0,1}[0-9]*$");
            if (reg.IsMatch(t))
            {
                double v1 = 0;
                bool tag = false;
                tag = Double.TryParse(t, out v1);
                return v1;
            }
            else
            {
                return 0;
            }
        }
        /// <summary>
        /// Returns 0 on any parse failure, including negative numbers, which UInt64.TryParse
        /// rejects.
        /// </summary>
        private ulong StringSafeConvetToULongSafe(String t)
        {
            ulong v1 = 0;
            bool tag = false;
            tag = UInt64.TryParse(t, out v1);
            return v1;
        }
        /// <summary>
        /// Same rule for 32-bit unsigned values: negative or oversized text yields 0.
        /// </summary>
        private uint StringSafeConvetToUIntSafe(String t)
        {
            uint v1 = 0;
            bool tag = false;
            tag = UInt32.TryParse(t, out v1);
            return v1;
        }

        #endregion

        #region 实例处理

        /// <summary>
        /// Merges a pushed instance's parameter map into the view model, then raises an alert if
        /// the instance is stopped. A key missing from the map leaves that property unchanged, so
        /// partial maps only overwrite what they carry. Exceptions are caught and logged, so
        /// properties assigned before a failure keep their new values.
        /// </summary>
        private void InstanceUpdate(ToPriceOrderInstanceViewModel vm, CATSBizManager_CSharp.AlgoInstanceInfoEx info)
        {
            if (vm == null || info == null)
            {
                return;
            }

            try
            {
                UInt64 tickSize = (UInt64)WHelper.GetCommodityTickSize(vm.SymbolFull);

                // A null or empty map skips the whole copy, but the stopped-status alert below
                // still runs.
                if (info.m_Params != null && info.m_Params.Count > 0)
                {
                    var dic = info.m_Params;
                    // Creates InputParam when it is absent, so the assignments below have a
                    // target.
                    if (vm.InputParam == null)
                    {
                        vm.InputParam = new ToPriceOrderBasicViewModel();
                    }
                    // Both monitor-symbol properties are set before pricePrecision is chosen,
                    // because the precision is looked up from MonitorSymbolFull.
                    vm.InputParam.MonitorSymbol = vm.MonitorSymbolFull = dic.ContainsKey("monitorSymbol") ? dic["monitorSymbol"] : vm.InputParam.MonitorSymbol;
                    // Enum.Parse is case-insensitive. An unknown subtype name throws, which jumps
                    // to the catch and stops the rest of the copy.
                    vm.InstanceType = dic.ContainsKey("SmartStrategySubType") ? (DJXDStrategeSubType)Enum.Parse(typeof(DJXDStrategeSubType), dic["SmartStrategySubType"], true) : vm.InstanceType;
                    vm.InputParam.SmartStrategySubType = vm.InstanceType.ToString();
                    // Defaults to two decimals. When a monitor symbol is known, that commodity's
                    // precision is used instead: precision 3 gives "f3", so "12.5" is shown as
                    // "12.500".
                    var pricePrecision = "f2";
                    if (!string.IsNullOrWhiteSpace(vm.MonitorSymbolFull))
                    {
                        var commodity = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(vm.MonitorSymbolFull);
                        pricePrecision = "f" + WHelper.GetPricePrecision(commodity).ToString();
                    }
                    vm.Account = dic.ContainsKey("account") ? dic["account"] : vm.Account;
                    vm.AccountType = dic.ContainsKey("acctType") ? dic["acctType"] : vm.AccountType;
                    vm.InputParam.AutoCancelSec = dic.ContainsKey("autoCancelSec") ? dic["autoCancelSec"] : vm.InputParam.AutoCancelSec;
                    vm.InputParam.CostPriceFlag = dic.ContainsKey("costPriceFlag") ? dic["costPriceFlag"] : vm.InputParam.CostPriceFlag;
                    vm.InputParam.InstanceKey = dic.ContainsKey("instanceKey") ? dic["instanceKey"] : vm.InputParam.InstanceKey;
                    vm.InputParam.MonitorDirection = dic.ContainsKey("monitorDirection") ? dic["monitorDirection"] : vm.InputParam.MonitorDirection;
                    // Parses through StringSafeConvetToDoubleSafe, so unparsable text is shown as
                    // zero in the chosen precision.
                    vm.InputParam.MonitorPrice = dic.ContainsKey("monitorPrice") ? StringSafeConvetToDoubleSafe(dic["monitorPrice"]).ToString(pricePrecision) : vm.InputParam.MonitorPrice;
                    vm.InputParam.MonitorVol = dic.ContainsKey("monitorVol") ? dic["monitorVol"] : vm.InputParam.MonitorVol;
                    // Reverses StartParams' multiplication by 10,000, so "30000" is shown as "3".
                    vm.InputParam.MonitorAmt = dic.ContainsKey("monitorAmt") ? (StringSafeConvetToDoubleSafe(dic["monitorAmt"]) / 10_000).ToString() : vm.InputParam.MonitorAmt;
                    // MonitorPrice2DiffType must be assigned before the next line, because the
                    // next line reads it to choose the scale.
                    vm.InputParam.MonitorPrice2DiffType = dic.ContainsKey("monitorPrice2DiffType") ? dic["monitorPrice2DiffType"] : vm.InputParam.MonitorPrice2DiffType;
                    // For any type other than "1", the sent fraction is multiplied by 100 with two
                    // decimals, so "0.015" becomes "1.50". Type "1" is formatted with the monitor
                    // symbol's price precision.
                    vm.InputParam.MonitorPrice2DiffValue = dic.ContainsKey("monitorPrice2DiffValue") ? (!vm.InputParam.MonitorPrice2DiffType.Equals("1") ? (StringSafeConvetToDoubleSafe(dic["monitorPrice2DiffValue"]) * 100d).ToString("f2") : StringSafeConvetToDoubleSafe(dic["monitorPrice2DiffValue"]).ToString(pricePrecision)) : vm.InputParam.MonitorPrice2DiffValue;
                    vm.InputParam.MonitorPriceType = dic.ContainsKey("monitorPriceType") ? dic["monitorPriceType"] : vm.InputParam.MonitorPriceType;
                    vm.InputParam.MonitorType = dic.ContainsKey("monitorType") ? dic["monitorType"] : vm.InputParam.MonitorType;
                    vm.InputParam.ReplaceMaxCount = dic.ContainsKey("replaceMaxCount") ? dic["replaceMaxCount"] : vm.InputParam.ReplaceMaxCount;
                    vm.InputParam.ReplacePrice = dic.ContainsKey("replacePrice") ? dic["replacePrice"] : vm.InputParam.ReplacePrice;
                    vm.InputParam.ReplacePriceType = dic.ContainsKey("replacePriceType") ? dic["replacePriceType"] : vm.InputParam.ReplacePriceType;
                    vm.InputParam.ReplacePriceDiffType = dic.ContainsKey("replacePriceDiffType") ? dic["replacePriceDiffType"] : vm.InputParam.ReplacePriceDiffType;
                    vm.InputParam.ReplacePriceDiffValue = dic.ContainsKey("replacePriceDiffValue") ? dic["replacePriceDiffValue"] : vm.InputParam.ReplacePriceDiffValue;
                    // An unparsable tradeAmount or tradePriceType becomes 0 rather than keeping
                    // the old value.
                    vm.InputParam.TradeAmount = dic.ContainsKey("tradeAmount") ? StringSafeConvetToIntSafe(dic["tradeAmount"]) : vm.InputParam.TradeAmount;
                    vm.InputParam.TradePrice = dic.ContainsKey("tradePrice") ? dic["tradePrice"] : vm.InputParam.TradePrice;
                    vm.InputParam.TradePriceDiffType = dic.ContainsKey("tradePriceDiffType") ? dic["tradePriceDiffType"] : vm.InputParam.TradePriceDiffType;
                    // Reads the TradePriceDiffType set on the line above. Type "1" is kept as
                    // sent; otherwise the value is multiplied by 100, so "0.2500" becomes 25.
                    vm.InputParam.TradePriceDiffValue = dic.ContainsKey("tradePriceDiffValue") ? (vm.InputParam.TradePriceDiffType.Equals("1") ? StringSafeConvetToDoubleSafe(dic["tradePriceDiffValue"]) : StringSafeConvetToDoubleSafe(dic["tradePriceDiffValue"]) * 100d) : vm.InputParam.TradePriceDiffValue;
                    vm.InputParam.TradePriceType = dic.ContainsKey("tradePriceType") ? StringSafeConvetToIntSafe(dic["tradePriceType"]) : vm.InputParam.TradePriceType;
                    vm.InputParam.TradeSide = dic.ContainsKey("tradeSide") ? dic["tradeSide"] : vm.InputParam.TradeSide;
                    // The trade symbol is written to both InputParam.TradeSymbol and
                    // vm.SymbolFull.
                    vm.InputParam.TradeSymbol = vm.SymbolFull = dic.ContainsKey("tradeSymbol") ? dic["tradeSymbol"] : vm.InputParam.TradeSymbol;
                    vm.InputParam.WatchPriceDiffValueType = dic.ContainsKey("watchPriceDiffValueType") ? dic["watchPriceDiffValueType"] : vm.InputParam.WatchPriceDiffValueType;
                    vm.InputParam.CostPrice = dic.ContainsKey("monitorSymbolCostPrice") ? StringSafeConvetToDoubleSafe(dic["monitorSymbolCostPrice"]).ToString(pricePrecision) : vm.InputParam.CostPrice;
                    vm.InputParam.MonitorPriceDiffValue = dic.ContainsKey("monitorPriceDiffValue") ? dic["monitorPriceDiffValue"] : vm.InputParam.MonitorPriceDiffValue;
                    vm.InputParam.HedgeFlag = dic.ContainsKey("hedgeFlag") ? dic["hedgeFlag"] : vm.InputParam.HedgeFlag;
                }

                // The alert is raised only for Stopped status, and is checked even when the
                // parameter map was empty.
                if (vm.Status == ViewModel.StrategyStatus.Stopped)
                {
                    string StrategyDescript = string.Empty;
                    // Maps the subtype to a localized description resource. A subtype with no case
                    // here leaves the description empty.
                    switch (vm.InstanceType)
                    {
                        case DJXDStrategeSubType.SZTP: StrategyDescript = "Res_OrderAtPriceUpMoreThan".GetResource(); break;
                        case DJXDStrategeSubType.XDTP: StrategyDescript = "Res_PlaceAnOrderAtThePrice_DaoJiaXiaDanDieFuChaoGuo".GetResource(); break;
                        case DJXDStrategeSubType.SZQS: StrategyDescript = "Res_OrderAtPriceUpTrend".GetResource(); break;
                        case DJXDStrategeSubType.XDQS: StrategyDescript = "Res_OrderAtPriceDownTrend".GetResource(); break;
                        case DJXDStrategeSubType.CGHL: StrategyDescript = "Res_PlaceAnOrderAtThePrice".GetResource(); break;
                        case DJXDStrategeSubType.CDFT: StrategyDescript = "Res_OrderAtPriceBottomingRebound".GetResource(); break;
                        case DJXDStrategeSubType.DLXD: StrategyDescript = "Res_OrderOnArrivalEstimatedTotalOver".GetResource(); break;
                        case DJXDStrategeSubType.ZZZY: StrategyDescript = "Res_StopProfitRiseToStopProfitPrice".GetResource(); break;
                        case DJXDStrategeSubType.XQZY: StrategyDescript = "Res_StopProfitSeekingHighProfit".GetResource(); break;
                        case DJXDStrategeSubType.DZZS: StrategyDescript = "Res_StopLossDropToStopLossPrice".GetResource(); break;
                        case DJXDStrategeSubType.ZZZS: StrategyDescript = "Res_StopLossTrackingHighStopLoss".GetResource(); break;
                    }
                    // The alert text joins the description, the localized monitoring-target label,
                    // the monitor symbol with its commodity name, and vm.Message.
                    WCATSWPF.ViewModel.Other.ClientAlertManager.Singleton.AppendLocalAlert($"{StrategyDescript}--{"Res_MonitoringTarget".GetResource(System.WordsType.WHoleSentence)}{vm.MonitorSymbolFull}  {vm.MonitorSymbolFull.GetCommodityName()}--{vm.Message}！", "");
                }
            }
            catch (Exception e)
            {
                // Logs at error level with info.algoInstId and the exception's message and stack
                // trace. The exception is not rethrown, so the caller sees a normal return.
                WCATSWPF.Helper.WHelper.AppendEventLog(LogLevel.Error, LogShowType.ConsoleEvent, "", "remind", "Background parameter incomplete or abnormal, instance not shown,ID{0},information:{1},\n{2}", info.algoInstId, e.Message, e.StackTrace);
            }
        }

        #endregion

        /// <summary>
        /// Subscribes to instances of the AlgoID algorithm through the shared adapter, creating the
        /// singleton first if needed.
        /// </summary>
        public static void SubToPriceOrderInstance()
        {
            GetInstance()._Adapter.SubInstance(AlgoID);
        }

        #region 启停处理
        /// <summary>
        /// Forwards to the adapter's DoStartInstance. The return value and the optional callback
        /// both come from CATSAdapterBase.
        /// </summary>
        public static bool DoStart(ToPriceOrderInstanceViewModel vm, Action<Boolean, String> callback = null)
        {
            return GetInstance()._Adapter.DoStartInstance(vm, callback);
        }
        /// <summary>
        /// Forwards to the adapter's DoStopInstance, with the same optional callback and return
        /// value as DoStart.
        /// </summary>
        public static bool DoStop(ToPriceOrderInstanceViewModel vm, Action<Boolean, String> callback = null)
        {
            return GetInstance()._Adapter.DoStopInstance(vm, callback);
        }
        #endregion
    }
}
