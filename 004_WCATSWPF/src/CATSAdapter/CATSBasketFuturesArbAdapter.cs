/*
 * Connects a basket-versus-futures index arbitrage view model to the generic CATSAdapterBase. On
 * the way out it flattens the futures leg (EmptyFutureParam), the stock basket leg
 * (LongFutureParam) and OtherParam into string dictionaries. On the way in it writes server
 * parameter maps back into the view model and recomputes fill totals from execution statistics.
 * One lazily created instance owns the base adapter, whose callbacks are registered in the private
 * constructor, and the public static methods route start, stop, update, pause and resume through
 * it. The static fields _instance and _HasSubInstance are shared and guarded by _mutext, and
 * StartInstance subscribes to FutureBasketStrategyID before each start.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using CATSBizManager_CSharp;
using WCATSWPF.Common;
using WCATSWPF.ViewModel.Strategy;
using WCATSWPF.ViewModel.Strategy.GaltalioStrategy.BasketFutturesIndexArb;
using WCATSWPF.ViewModel.Strategy.FutureStockArb;

namespace WCATSWPF.CATSAdapter
{
    /// <summary>
    /// Singleton wrapper: the constructor is private, so callers reach the base adapter only
    /// through GetInstance or the static helpers.
    /// </summary>
    public class CATSBasketFuturesArbAdapter
    {
        /// <summary>
        /// Strategy identifier passed to the base adapter's SubInstance when subscribing for this
        /// strategy's instances.
        /// </summary>
        public const string FutureBasketStrategyID = "FutureBasketStrategy";
        private static CATSBasketFuturesArbAdapter _instance;
        private static readonly object _mutext = new object();
        /// <summary>
        /// Set once the subscription has been requested, so later StartInstance calls do not
        /// subscribe again.
        /// </summary>
        private static bool _HasSubInstance = false;
        private CATSAdapterBase<BasketFuturesIndexArbInstanceViewModel> _Adapter;

        /// <summary>
        /// Creates the instance under _mutext, so concurrent first calls still share one adapter
        /// and one set of registered callbacks.
        /// </summary>
        public static CATSBasketFuturesArbAdapter GetInstance()
        {
            lock (_mutext)
            {
                if (_instance == null)
                {
                    _instance = new CATSBasketFuturesArbAdapter();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Maps the futures TradeSide codes to the shortOpenOrLongClose value sent at start;
        /// InstanceUpdate applies the reverse mapping. Only "FC" and "FB" are present, so
        /// StartParams throws KeyNotFoundException for any other TradeSide.
        /// </summary>
        Dictionary<string, string> _TradeSideConvertMap = new Dictionary<string, string>()
        {
            { "FC","1"},
            { "FB","0"},
        };

        /// <summary>
        /// Registers InstanceUpdate, StartParams and ExecStaticUpdate as typed delegates, passing
        /// null for the first and last callback slots, then sets the pause and resume parameter
        /// builders.
        /// </summary>
        private CATSBasketFuturesArbAdapter()
        {
            _Adapter = new CATSAdapterBase<BasketFuturesIndexArbInstanceViewModel>(null,
                new ViewModelInstanceUpdate<BasketFuturesIndexArbInstanceViewModel>(InstanceUpdate),
                new ViewModelAlgoFieldParams<BasketFuturesIndexArbInstanceViewModel>(StartParams),
                new ViewModelExecStaticUpdate<BasketFuturesIndexArbInstanceViewModel>(ExecStaticUpdate),
                null);

            _Adapter.SetPauseParamFunc(PauseParams);
            _Adapter.SetResumeParamFunc(ResumeParams);
        }

        /// <summary>
        /// Builds the start request. Futures settings come from EmptyFutureParam, basket settings
        /// from LongFutureParam, and shared order pacing from OtherParam. Numbers are converted
        /// with ToString, and the key spellings must stay exactly as they are because
        /// InstanceUpdate reads the same keys back.
        /// </summary>
        private Dictionary<string, string> StartParams(BasketFuturesIndexArbInstanceViewModel vm)
        {
            var ret = new Dictionary<string, string>();
            FutureStockArbFutureParam futParam = vm.EmptyFutureParam;
            FutureStockArbBasketParam basketParam = vm.LongFutureParam;

            ret["acctType_Future"] = futParam.AcctType;
            ret["acct_Future"] = futParam.Account;

            ret["hedgeFlag"] = futParam.HedgeFlag;
            ret["futureCode"] = futParam.Symbol;
            ret["basketCode"] = basketParam.BasketName;

            ret["priceType_Future"] = futParam.PriceType;
            ret["ticks_Future"] = futParam.PriceOffsetTicks.ToString();
            ret["autoCancelTime_Future"] = futParam.AutoCancelSec.ToString();

            ret["replacePriceType_Future"] = futParam.PriceTypeBD;
            ret["replaceTicks_Future"] = futParam.ReplacePriceOffsetTicks.ToString();
            ret["maxReplaceCount_Future"] = futParam.NumReplace.ToString();
            //股票
            ret["acctType_Stock"] = basketParam.AcctType;
            ret["acct_Stock"] = basketParam.Account;

            ret["indexCode"] = basketParam.Symbol;
            ret["priceType_Stock"] = basketParam.PriceType;
            ret["ticks_Stock"] = basketParam.PriceOffsetTicks.ToString();
            ret["autoCancelTime_Stock"] = basketParam.AutoCancelSec.ToString();

            ret["replacePriceType_Stock"] = basketParam.PriceTypeBD;
            ret["completeRatio"] = basketParam.CompleteRatio.ToString();
            ret["replaceTicks_Stock"] = basketParam.ReplacePriceOffsetTicks.ToString();
            ret["maxReplaceCount_Stock"] = basketParam.NumReplace.ToString();

            ret["orderSequence"] = vm.OtherParam.OrderSequence;
            ret["intervalTime"] = vm.OtherParam.OrderInterval.ToString();
            ret["componentsRatioOrQty"] = basketParam.ComponentStockQtyType;
            ret["singleQty"] = vm.OtherParam.SingleOrderCount.ToString();
            ret["arbitrageCnt"] = vm.OtherParam.TLTimes.ToString();
            ret["trigerPriceDiff"] = vm.OtherParam.TriggerBasis.ToString();
            // Written in lower case; InstanceUpdate lowercases this value before comparing, so
            // either form round-trips.
            ret["isBeginAtOnce"] = vm.IsBeginAtOnce ? "true" : "false";
            // Always "0" here; no view-model field selects this value.
            ret["basketOrETF"] = "0";
            ret["tradeSide_Stock"] = basketParam.TradeSide;
            // Example: a futures TradeSide of "FC" sends "1", and "FB" sends "0".
            ret["shortOpenOrLongClose"] = _TradeSideConvertMap[futParam.TradeSide];

            return ret;
        }

        /// <summary>
        /// Applies a server parameter map to the view model. Each field is written only when its
        /// key is present, so a partial map leaves every other field unchanged, and an empty or
        /// null map changes nothing. Numeric values that fail to parse become 0 through the Safe*
        /// helpers.
        /// </summary>
        private void InstanceUpdate(BasketFuturesIndexArbInstanceViewModel vm, AlgoInstanceInfoEx info)
        {
            if (vm == null || info == null)
            {
                return;
            }

            var paramInfo = info.m_Params;
            if (paramInfo != null && paramInfo.Count > 0)
            {
                if (paramInfo.ContainsKey("acctType_Future") && paramInfo.ContainsKey("acct_Future"))
                {
                    // The account is set only when both the account and its type are present;
                    // SetAccount takes the account first and the type second.
                    vm.EmptyFutureParam.SetAccount(paramInfo["acct_Future"], paramInfo["acctType_Future"]);
                }
                if (paramInfo.ContainsKey("acctType_Stock") && paramInfo.ContainsKey("acct_Stock"))
                {
                    vm.LongFutureParam.SetAccount(paramInfo["acct_Stock"], paramInfo["acctType_Stock"]);
                }

                if (paramInfo.ContainsKey("futureCode"))
                {
                    vm.EmptyFutureParam.Symbol = paramInfo["futureCode"];
                }

                if (paramInfo.ContainsKey("priceType_Future"))
                {
                    vm.EmptyFutureParam.PriceType = paramInfo["priceType_Future"];
                }
                if (paramInfo.ContainsKey("ticks_Future"))
                {
                    vm.EmptyFutureParam.PriceOffsetTicks = SafeConvertStringToInt(paramInfo["ticks_Future"]);
                }

                if (paramInfo.ContainsKey("replacePriceType_Future"))
                {
                    vm.EmptyFutureParam.PriceTypeBD = paramInfo["replacePriceType_Future"];
                }
                if (paramInfo.ContainsKey("replaceTicks_Future"))
                {
                    vm.EmptyFutureParam.ReplacePriceOffsetTicks = SafeConvertStringToInt(paramInfo["replaceTicks_Future"]);
                }

                if (paramInfo.ContainsKey("autoCancelTime_Future"))
                {
                    vm.EmptyFutureParam.AutoCancelSec = SafeConvertStringToInt(paramInfo["autoCancelTime_Future"]);
                }

                // Any value other than "1" or "0" leaves the existing futures TradeSide unchanged.
                if (paramInfo.ContainsKey("shortOpenOrLongClose"))
                {
                    switch (paramInfo["shortOpenOrLongClose"])
                    {
                        case "1":
                            {
                                vm.EmptyFutureParam.TradeSide = "FC";
                                break;
                            }
                        case "0":
                            {
                                vm.EmptyFutureParam.TradeSide = "FB";
                                break;
                            }
                    }
                }

                if (paramInfo.ContainsKey("indexCode"))
                {
                    vm.LongFutureParam.Symbol = paramInfo["indexCode"];
                }

                if (paramInfo.ContainsKey("priceType_Stock"))
                {
                    vm.LongFutureParam.PriceType = paramInfo["priceType_Stock"];
                }
                if (paramInfo.ContainsKey("ticks_Stock"))
                {
                    vm.LongFutureParam.PriceOffsetTicks = SafeConvertStringToInt(paramInfo["ticks_Stock"]);
                }

                if (paramInfo.ContainsKey("replacePriceType_Stock"))
                {
                    vm.LongFutureParam.PriceTypeBD = paramInfo["replacePriceType_Stock"];
                }
                if (paramInfo.ContainsKey("replaceTicks_Stock"))
                {
                    vm.LongFutureParam.ReplacePriceOffsetTicks = SafeConvertStringToInt(paramInfo["replaceTicks_Stock"]);
                }

                if (paramInfo.ContainsKey("autoCancelTime_Stock"))
                {
                    vm.LongFutureParam.AutoCancelSec = SafeConvertStringToInt(paramInfo["autoCancelTime_Stock"]);
                }
                if (paramInfo.ContainsKey("maxReplaceCount_Stock"))
                {
                    vm.LongFutureParam.NumReplace = SafeConvertStringToInt(paramInfo["maxReplaceCount_Stock"]);
                }

                if (paramInfo.ContainsKey("tradeSide_Stock"))
                {
                    vm.LongFutureParam.TradeSide = paramInfo["tradeSide_Stock"];
                }
                if (paramInfo.ContainsKey("basketCode"))
                {
                    vm.LongFutureParam.BasketName = paramInfo["basketCode"];
                }
                if (paramInfo.ContainsKey("completeRatio"))
                {
                    vm.LongFutureParam.CompleteRatio = SafeConvetStringToDouble(paramInfo["completeRatio"]);
                }
                if (paramInfo.ContainsKey("componentsRatioOrQty"))
                {
                    vm.LongFutureParam.ComponentStockQtyType = paramInfo["componentsRatioOrQty"];
                }

                // The trigger is stored twice: as a raw double in OtherParam and as a two-decimal
                // UIPrice for display.
                if (paramInfo.ContainsKey("trigerPriceDiff"))
                {
                    vm.OtherParam.TriggerBasis = SafeConvetStringToDouble(paramInfo["trigerPriceDiff"]);
                    // Update the trigger price too
                    vm.TriggerBasis = new Common.UIPrice(vm.OtherParam.TriggerBasis, 0, "f2");
                }

                // Validity is updated only when its key is present, so the check below may use the
                // value left from an earlier update.
                if (paramInfo.ContainsKey("currentPriceDiff_valid"))
                {
                    // Exact, case-sensitive match: "True" counts as false here, unlike
                    // isBeginAtOnce below.
                    vm.CurrentPriceDiffValid = paramInfo["currentPriceDiff_valid"] == "true" ? true : false;

                }
                // When the diff is valid but the currentPriceDiff key is missing, the previous
                // diff stays. When it is invalid, the display becomes NaN even if a diff value was
                // sent.
                if (vm.CurrentPriceDiffValid)
                {
                    if (paramInfo.ContainsKey("currentPriceDiff"))
                    {
                        vm.CurrentPriceDiff = new Common.UIPrice(SafeConvetStringToDouble(paramInfo["currentPriceDiff"]), 0, "f2");
                    }
                }
                else
                {
                    vm.CurrentPriceDiff = new Common.UIPrice(Double.NaN);
                }

                if (paramInfo.ContainsKey("executedCnt"))
                {
                    vm.ExecutedTLItems = SafeConvertStringToInt(paramInfo["executedCnt"]);
                }

                FutureStockArbZQOtherParam otherParam = vm.OtherParam;
                if (paramInfo.ContainsKey("orderSequence"))
                {
                    otherParam.OrderSequence = paramInfo["orderSequence"];
                }
                if (paramInfo.ContainsKey("hedgeFlag"))
                {
                    otherParam.HedgeFlag = paramInfo["hedgeFlag"];
                }
                if (paramInfo.ContainsKey("arbitrageCnt"))
                {
                    otherParam.TLTimes = SafeConvertStringToInt(paramInfo["arbitrageCnt"]);
                }
                if (paramInfo.ContainsKey("singleQty"))
                {
                    otherParam.SingleOrderCount = SafeConvertStringToInt(paramInfo["singleQty"]);
                }
                if (paramInfo.ContainsKey("intervalTime"))
                {
                    otherParam.OrderInterval = SafeConvertStringToInt(paramInfo["intervalTime"]);
                }
                if (paramInfo.ContainsKey("isBeginAtOnce"))
                {
                    // Lowercased before comparing, so "TRUE" and "True" both set IsBeginAtOnce.
                    vm.IsBeginAtOnce = paramInfo["isBeginAtOnce"].ToLower().Equals("true") ? true : false;
                }
                if (paramInfo.ContainsKey("pause"))
                {
                    // Case-sensitive: only the exact string "true" marks the instance as paused.
                    vm.IsPaused = paramInfo["pause"].Equals("true") ? true : false;
                }
            }
        }

        /// <summary>
        /// Returns the parsed value, or 0 for null, empty, non-numeric or out-of-range input. For
        /// example, "15" gives 15 while "15a" gives 0, so a genuine 0 cannot be told apart from a
        /// parse failure.
        /// </summary>
        private int SafeConvertStringToInt(string str)
        {
            int ret = 0;
            if (!int.TryParse(str, out ret))
            {
                return 0;
            }
            return ret;
        }

        /// <summary>
        /// Same rule for doubles: any input that double.TryParse rejects becomes 0. Parsing uses
        /// the current culture, matching the ToString calls that produce these values.
        /// </summary>
        private double SafeConvetStringToDouble(string str)
        {
            double ret = 0;
            if (!double.TryParse(str, out ret))
            {
                return 0;
            }
            return ret;
        }

        /// <summary>
        /// Recomputes the fill amounts from the statistics rows; the staticUpdate argument itself
        /// is not read. The statistics view comes from the view model or, when that is null, from
        /// the base adapter by InstanceID.
        /// </summary>
        private void ExecStaticUpdate(BasketFuturesIndexArbInstanceViewModel vm, CATSBizAlgoExecStaticUpdate staticUpdate)
        {
            if (vm == null)
            {
                return;
            }

            SyncNeedListCollecitonView statisData = vm.ExecStatisDataView != null ? vm.ExecStatisDataView : _Adapter.GetExecStatisDatasView(vm.InstanceID);
            if (statisData != null)
            {
                IList<StrategyExecStatisDataViewModel> statisDatas = null;
                // The rows are copied to a list while holding the collection's SyncObject, so the
                // summary is computed on a stable snapshot outside the lock.
                lock (statisData.SyncObject)
                {
                    statisDatas = statisData.SourceCollection.Cast<StrategyExecStatisDataViewModel>().ToList();
                }

                StrategyExecStatisSumaryInfo summaryInfo = StrategyExecStatisDataViewModel.GetSummaryInfo(statisDatas);

                // Each leg is buys minus sells. Example: futures bought 500000 and sold 200000
                // gives 300000; stocks bought 100000 and sold 400000 gives -300000; the net is 0.
                vm.FutureFillAmount = summaryInfo.FutureBuyFilledAmount - summaryInfo.FutureSellFilledAmount;
                vm.StockFillAmount = summaryInfo.StockBuyFilledAmount - summaryInfo.StockSellFilledAmount;
                vm.NetFillAmount = vm.FutureFillAmount + vm.StockFillAmount;
            }
            else
            {
                // With no statistics view available, all three amounts reset to zero.
                vm.FutureFillAmount = 0;
                vm.StockFillAmount = 0;
                vm.NetFillAmount = 0;
            }
        }

        /// <summary>
        /// Subscribes first, then starts. The result callback is posted to the WPF dispatcher
        /// because it shows a message box and may touch bound view-model state. On failure, a
        /// localized error with the server message appended is shown. The caller's callback then
        /// receives the same result for both success and failure, and the method returns whatever
        /// DoStartInstance returns.
        /// </summary>
        public static bool StartInstance(BasketFuturesIndexArbInstanceViewModel vm, Action<bool, string> callback = null)
        {
            SubInstance();

            return GetInstance()._Adapter.DoStartInstance(vm, (ret, msg) =>
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (!ret)
                    {
                        MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_EnableFuturesArbitrageStrategyFailed", WordsType.Sentence, null) + msg, ResourcesHelper.GetResource("Res_Remind", null), MessageBoxButton.OK, MessageBoxImage.Error, true, false);
                    }
                    callback?.Invoke(ret, msg);
                }));
            });
        }

        /// <summary>
        /// Unlike StartInstance, the caller's callback is passed straight to the base adapter
        /// without dispatcher marshalling, and no subscription is made.
        /// </summary>
        public static bool StopInstance(BasketFuturesIndexArbInstanceViewModel vm, Action<bool, string> callback = null)
        {
            return GetInstance()._Adapter.DoStopInstance(vm, callback);
        }

        /// <summary>
        /// The flag is set before calling the base SubInstance, so if that call throws, no later
        /// call retries the subscription. GetInstance takes _mutext again on the same thread, which
        /// C# lock allows.
        /// </summary>
        public static void SubInstance()
        {
            lock (_mutext)
            {
                if (!_HasSubInstance)
                {
                    _HasSubInstance = true;
                    GetInstance()._Adapter.SubInstance(FutureBasketStrategyID);
                }
            }
        }

        /// <summary>
        /// Sends only the trigger basis, arbitrage count and single-order quantity under the same
        /// keys StartParams uses, tagged with type "update". Returns false without contacting the
        /// adapter when vm is null.
        /// </summary>
        public static bool UpdateInstanceOpenParam(double triggerBasis, int tlTimes, int singleOrderCount, BasketFuturesIndexArbInstanceViewModel vm)
        {
            if (vm == null)
            {
                return false;
            }
            Dictionary<string, string> openParam = new Dictionary<string, string>();
            openParam["type"] = "update";
            openParam["trigerPriceDiff"] = triggerBasis.ToString();
            openParam["arbitrageCnt"] = tlTimes.ToString();
            openParam["singleQty"] = singleOrderCount.ToString();
            return GetInstance()._Adapter.DoUpdateInstance(vm, openParam);
        }

        /// <summary>
        /// Ignores vm: the pause request carries only its type, and this builder is the one
        /// registered with SetPauseParamFunc in the constructor.
        /// </summary>
        private static Dictionary<string, string> PauseParams(BasketFuturesIndexArbInstanceViewModel vm)
        {
            Dictionary<string, string> pauseParam = new Dictionary<string, string>();
            pauseParam["type"] = "pause";
            return pauseParam;

        }

        /// <summary>
        /// Delegates to the base adapter, which has PauseParams registered as its pause parameter
        /// builder.
        /// </summary>
        public static bool PauseInstance(BasketFuturesIndexArbInstanceViewModel vm)
        {
            return GetInstance()._Adapter.DoPauseInstance(vm);
        }

        /// <summary>
        /// Ignores vm and carries only its type; this builder is the one registered with
        /// SetResumeParamFunc.
        /// </summary>
        private static Dictionary<string, string> ResumeParams(BasketFuturesIndexArbInstanceViewModel vm)
        {
            Dictionary<string, string> resumeParam = new Dictionary<string, string>();
            resumeParam["type"] = "resume";
            return resumeParam;
        }

        /// <summary>
        /// Delegates to the base adapter, which has ResumeParams registered as its resume parameter
        /// builder.
        /// </summary>
        public static bool ResumeInstance(BasketFuturesIndexArbInstanceViewModel vm)
        {
            return GetInstance()._Adapter.DoResumeInstance(vm);
        }
    }
}
