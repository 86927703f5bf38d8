/*
 * Connects the ETF/index-futures arbitrage view model to the generic CATSAdapterBase, which does
 * the instance work through callbacks that this class supplies. The private constructor registers
 * those callbacks: StartParams flattens the view model into a string dictionary when an instance
 * starts, and InstanceUpdate writes a returned dictionary back into the view model using the same
 * key names. ExecStaticUpdate recomputes net filled amounts from the execution statistics view,
 * and PauseParams and ResumeParams supply the pause and resume dictionaries. The public static
 * methods all go through GetInstance, and StartInstance subscribes to FutureETFStrategyID once
 * before the first start.
 */
using CATSBizManager_CSharp;
using MessageBoxUtils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using WCATSWPF.Common;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Strategy;
using WCATSWPF.ViewModel.Strategy.GaltalioStrategy.ETFIndexFuturesArbitrage;
using WCATSWPF.ViewModel.Strategy.FutureStockArb;

namespace WCATSWPF.CATSAdapter
{
    public class CATSETFIndexFuturesArbitirageAdapter
    {
        /// <summary>
        /// Strategy ID that SubInstance passes to the base adapter. The subscription happens once
        /// per process, however many instances are started.
        /// </summary>
        public const string FutureETFStrategyID = "FutureETFStrategy";
        /// <summary>
        /// The singleton and the subscription flag are both guarded by _mutext. SubInstance calls
        /// GetInstance while holding that lock, which works because Monitor locks are reentrant on
        /// the same thread.
        /// </summary>
        static CATSETFIndexFuturesArbitirageAdapter instance = null;
        static readonly object _mutext = new object();
        static bool _HasSubInstance = false;

        /// <summary>
        /// Does the actual start, stop, pause, resume and update work; this class only provides the
        /// parameter and update callbacks wired in the constructor.
        /// </summary>
        CATSAdapterBase<ETFIndexFuturesArbitrageInstanceViewModel> _Adapter;

        /// <summary>
        /// Maps the UI trade side codes to the values sent as shortOpenOrLongClose, and the switch
        /// in InstanceUpdate applies the reverse mapping. A TradeSide other than these two keys
        /// makes the indexer in StartParams throw KeyNotFoundException.
        /// </summary>
        Dictionary<string, string> _TradeSideConvertMap = new Dictionary<string, string>
        {   
             {"FC", "1"},
             {"FB", "0"}
        };
           


        /// <summary>
        /// Creates the instance lazily inside the lock, so concurrent first calls still produce a
        /// single adapter.
        /// </summary>
        public static CATSETFIndexFuturesArbitirageAdapter GetInstance()
        {
            lock (_mutext)
            {
                if (instance == null)
                {
                    instance = new CATSETFIndexFuturesArbitirageAdapter();
                }
                return instance;
            }
        }

        private CATSETFIndexFuturesArbitirageAdapter()
        {
            // The base adapter calls back into InstanceUpdate when instance parameters arrive,
            // StartParams when starting, and ExecStaticUpdate when execution statistics change.
            _Adapter = new CATSAdapterBase<ETFIndexFuturesArbitrageInstanceViewModel>(null, InstanceUpdate, StartParams, ExecStaticUpdate);
            _Adapter.SetPauseParamFunc(PauseParams);
            _Adapter.SetResumeParamFunc(ResumeParams);
        }

        /// <summary>
        /// Produces the full start dictionary in three groups: the futures leg from
        /// EmptyFutureParam, the ETF leg from LongFutureParam, and the run parameters from
        /// OtherParam and the view model. Each key name here must match the key InstanceUpdate
        /// reads back, or the value will not round-trip to the UI.
        /// </summary>
        private Dictionary<string, string> StartParams(ETFIndexFuturesArbitrageInstanceViewModel vm)
        {
            Dictionary<string, string> paramDict = new Dictionary<string, string>();
            //期货部分参数
            FutureStockArbFutureParam futureOpenParam = vm.EmptyFutureParam;

            paramDict["acctType_Future"] = futureOpenParam.AcctType;
            paramDict["acct_Future"] = futureOpenParam.Account;
            paramDict["hedgeFlag"] = futureOpenParam.HedgeFlag;
            paramDict["futureCode"] = futureOpenParam.Symbol;
            paramDict["priceType_Future"] = futureOpenParam.PriceType;
            paramDict["ticks_Future"] = futureOpenParam.PriceOffsetTicks.ToString();
            paramDict["autoCancelTime_Future"] = futureOpenParam.AutoCancelSec.ToString();
            paramDict["replacePriceType_Future"] = futureOpenParam.PriceTypeBD;
            paramDict["replaceTicks_Future"] = futureOpenParam.ReplacePriceOffsetTicks.ToString();
            paramDict["maxReplaceCount_Future"] = futureOpenParam.NumReplace.ToString();
            // For example, TradeSide "FC" is sent as "1" and "FB" as "0".
            paramDict["shortOpenOrLongClose"] = _TradeSideConvertMap[futureOpenParam.TradeSide];
            
            // ETF部分参数
            FutureStockArbETFParam etfOpenParam = vm.LongFutureParam;
            paramDict["acctType_Stock"] = etfOpenParam.AcctType;
            paramDict["acct_Stock"] = etfOpenParam.Account;
            paramDict["completeRatio"] = etfOpenParam.CompleteRatio.ToString();
            paramDict["indexCode"] = etfOpenParam.Symbol;
            paramDict["autoCancelTime_Stock"] = etfOpenParam.AutoCancelSec.ToString();
            paramDict["replacePriceType_Stock"] = etfOpenParam.PriceTypeBD;
            paramDict["replaceTicks_Stock"] = etfOpenParam.ReplacePriceOffsetTicks.ToString();
            paramDict["maxReplaceCount_Stock"] = etfOpenParam.NumReplace.ToString();
            paramDict["tradeSide_Stock"] = etfOpenParam.TradeSide;
            paramDict["priceType_Stock"] = etfOpenParam.PriceType;
            paramDict["ticks_Stock"] = etfOpenParam.PriceOffsetTicks.ToString();

            //启停参数
            paramDict["singleQty"] = vm.OtherParam.SingleOrderCount.ToString();
            // TLTimes goes out as arbitrageCnt and TriggerBasis as trigerPriceDiff.
            // UpdateInstanceOpenParam reuses these same key spellings.
            paramDict["arbitrageCnt"] = vm.OtherParam.TLTimes.ToString();
            paramDict["trigerPriceDiff"] = vm.OtherParam.TriggerBasis.ToString();
            paramDict["orderSequence"] = vm.OtherParam.OrderSequence;
            paramDict["intervalTime"] = vm.OtherParam.OrderInterval.ToString();
            // Sends lowercase "true" or "false", which are the exact strings InstanceUpdate
            // compares against.
            paramDict["isBeginAtOnce"] = vm.IsBeginAtOnce ? "true" : "false";
            paramDict["basketOrETF"] = "1";// 0:表示采用股票现成交易模式 ; 1：表示采用ETF模式
            return paramDict;
        }

        /// <summary>
        /// Applies a parameter dictionary to the view model one key at a time. A missing key leaves
        /// the current view-model value unchanged, and a numeric value that fails to parse becomes
        /// 0. A null view model, null info, or an empty dictionary changes nothing.
        /// </summary>
        private void InstanceUpdate(ETFIndexFuturesArbitrageInstanceViewModel vm, AlgoInstanceInfoEx info)
        {
            if (vm == null || info == null)
                return;
            var paramDict = info.m_Params;

            //更新参数
            if (paramDict != null && paramDict.Count > 0)
            {
                // SetAccount takes the account and its type together, so the account is updated
                // only when both keys are present.
                if (paramDict.ContainsKey("acctType_Future") && paramDict.ContainsKey("acct_Future"))
                {
                    vm.EmptyFutureParam.SetAccount(paramDict["acct_Future"], paramDict["acctType_Future"]);
                }
                if (paramDict.ContainsKey("acctType_Stock") && paramDict.ContainsKey("acct_Stock"))
                {
                    vm.LongFutureParam.SetAccount(paramDict["acct_Stock"], paramDict["acctType_Stock"]);
                }

                //期货参数更新
                if (paramDict.ContainsKey("futureCode")) vm.EmptyFutureParam.Symbol = paramDict["futureCode"];
            
                if (paramDict.ContainsKey("priceType_Future")) vm.EmptyFutureParam.PriceType = paramDict["priceType_Future"];
                if (paramDict.ContainsKey("ticks_Future")) vm.EmptyFutureParam.PriceOffsetTicks = SafeConvertStringToInt(paramDict["ticks_Future"]);
                if (paramDict.ContainsKey("replacePriceType_Future")) vm.EmptyFutureParam.PriceTypeBD = paramDict["replacePriceType_Future"];
                if (paramDict.ContainsKey("replaceTicks_Future")) vm.EmptyFutureParam.ReplacePriceOffsetTicks = SafeConvertStringToInt(paramDict["replaceTicks_Future"]);
                if(paramDict.ContainsKey("autoCancelTime_Future")) vm.EmptyFutureParam.AutoCancelSec = SafeConvertStringToInt(paramDict["autoCancelTime_Future"]);
                if (paramDict.ContainsKey("maxReplaceCount_Future")) vm.EmptyFutureParam.NumReplace = SafeConvertStringToInt(paramDict["maxReplaceCount_Future"]);
                // Reverses _TradeSideConvertMap. Any value other than "1" or "0" leaves TradeSide
                // as it was.
                if (paramDict.ContainsKey("shortOpenOrLongClose"))
                {
                    switch (paramDict["shortOpenOrLongClose"])
                    {
                        case "1":
                            vm.EmptyFutureParam.TradeSide = "FC";
                            break;
                        case "0":
                            vm.EmptyFutureParam.TradeSide = "FB";
                            break;
                    }
                }


                // ETF部分参数更新
                if (paramDict.ContainsKey("indexCode")) vm.LongFutureParam.Symbol = paramDict["indexCode"];
                if (paramDict.ContainsKey("priceType_Stock")) vm.LongFutureParam.PriceType = paramDict["priceType_Stock"];
                if (paramDict.ContainsKey("ticks_Stock")) vm.LongFutureParam.PriceOffsetTicks = SafeConvertStringToInt(paramDict["ticks_Stock"]);
                if (paramDict.ContainsKey("replacePriceType_Stock")) vm.LongFutureParam.PriceTypeBD = paramDict["replacePriceType_Stock"];
                if (paramDict.ContainsKey("replaceTicks_Stock")) vm.LongFutureParam.ReplacePriceOffsetTicks = SafeConvertStringToInt(paramDict["replaceTicks_Stock"]);
                if (paramDict.ContainsKey("autoCancelTime_Stock")) vm.LongFutureParam.AutoCancelSec = SafeConvertStringToInt(paramDict["autoCancelTime_Stock"]);
                if (paramDict.ContainsKey("maxReplaceCount_Stock")) vm.LongFutureParam.NumReplace = SafeConvertStringToInt(paramDict["maxReplaceCount_Stock"]);
                if (paramDict.ContainsKey("tradeSide_Stock")) vm.LongFutureParam.TradeSide = paramDict["tradeSide_Stock"];
                if (paramDict.ContainsKey("completeRatio")) vm.LongFutureParam.CompleteRatio = SafeConvetStringToDouble(paramDict["completeRatio"]);

                // The trigger is kept twice: as the raw double in OtherParam, and as a UIPrice
                // formatted with "f2" for display.
                if (paramDict.ContainsKey("trigerPriceDiff")) {
                    vm.OtherParam.TriggerBasis = SafeConvetStringToDouble(paramDict["trigerPriceDiff"]);
                    vm.TriggerBasis = new UIPrice(vm.OtherParam.TriggerBasis,0,"f2");
                }
                // currentPriceDiff_valid = true/false # 当前的ETF实际溢价是否有效，如果有效，当前溢价才设置为当前price_diff 的算法计算结果，便于监控
                if (paramDict.ContainsKey("currentPriceDiff_valid")) vm.CurrentPriceDiffValid = paramDict["currentPriceDiff_valid"] == "true" ? true : false;
                // CurrentPriceDiffValid keeps its previous value when the key is absent. If it is
                // valid but currentPriceDiff is missing, the last displayed difference stays; if
                // it is invalid, the display is set to NaN.
                if (vm.CurrentPriceDiffValid)
                {
                    if (paramDict.ContainsKey("currentPriceDiff"))
                        vm.CurrentPriceDiff = new UIPrice(SafeConvetStringToDouble(paramDict["currentPriceDiff"]), 0, "f2");
                }
                else
                {
                    vm.CurrentPriceDiff = new UIPrice(double.NaN);
                }
               
                // executedCnt is shown as the number of arbitrage rounds completed so far.
                if (paramDict.ContainsKey("executedCnt")) vm.ExecutedTLItems = SafeConvertStringToInt(paramDict["executedCnt"]);

                //启停参数更新
                var param = vm.OtherParam;
                if (paramDict.ContainsKey("orderSequence")) param.OrderSequence = paramDict["orderSequence"];
                // hedgeFlag is read back into OtherParam.HedgeFlag.
                if (paramDict.ContainsKey("hedgeFlag")) param.HedgeFlag = paramDict["hedgeFlag"];
                if (paramDict.ContainsKey("arbitrageCnt")) param.TLTimes = SafeConvertStringToInt(paramDict["arbitrageCnt"]);
                if (paramDict.ContainsKey("singleQty")) param.SingleOrderCount = SafeConvertStringToInt(paramDict["singleQty"]);
                if (paramDict.ContainsKey("intervalTime")) param.OrderInterval = SafeConvertStringToInt(paramDict["intervalTime"]);
                // The comparison is case-sensitive, so "True" or "TRUE" sets IsBeginAtOnce to
                // false.
                if ( paramDict.ContainsKey("isBeginAtOnce")) vm.IsBeginAtOnce = paramDict["isBeginAtOnce"].Equals("true")?true:false;
            }         
        }

        /// <summary>
        /// Parses with int.TryParse and returns 0 for null, non-numeric or out-of-range input. For
        /// example, "12" gives 12, while "1.5" gives 0 because the default integer style rejects a
        /// decimal point.
        /// </summary>
        private int SafeConvertStringToInt(string str)
        {
            int val = 0;
            if (!int.TryParse(str, out val))
            {
                return 0;
            }
            return val;
        }

        /// <summary>
        /// Returns 0 when double.TryParse fails, so unparseable text such as "abc" displays as 0
        /// rather than throwing.
        /// </summary>
        private double SafeConvetStringToDouble(string str)
        {
            double result = 0;
            if(!double.TryParse(str, out result))
            {
                return  0;
            }
            return result;
        }

        /// <summary>
        /// Does not read the contents of staticUpdate; it treats the call only as a trigger to
        /// recompute the totals from the statistics view. When neither the view model nor the
        /// adapter has a view for this InstanceID, all three amounts are reset to 0.
        /// </summary>
        private void ExecStaticUpdate(ETFIndexFuturesArbitrageInstanceViewModel vm, CATSBizAlgoExecStaticUpdate staticUpdate)
        {
            if (vm == null) return;
            // Falls back to the base adapter's lookup by InstanceID when the view model has no
            // view attached yet.
            var execStatisView = vm.ExecStatisDataView == null ? _Adapter.GetExecStatisDatasView(vm.InstanceID) : vm.ExecStatisDataView;//下单统计页面数据
            if (execStatisView != null)
            {
                IList<StrategyExecStatisDataViewModel> execStaticsList = null;
                // Copies the rows under the view's SyncObject so the summary is computed on a
                // snapshot, outside the lock.
                lock (execStatisView.SyncObject)//拷贝出数据的快照
                {
                    execStaticsList = execStatisView.SourceCollection.Cast<StrategyExecStatisDataViewModel>().ToList();
                }
                StrategyExecStatisSumaryInfo execStatisSumary = StrategyExecStatisDataViewModel.GetSummaryInfo(execStaticsList);
                // Each amount is net buy minus sell. For example, futures bought 300 and sold 100
                // gives 200, stock bought 50 and sold 80 gives -30, and the net fill amount is
                // 170.
                vm.FutureFillAmount = execStatisSumary.FutureBuyFilledAmount - execStatisSumary.FutureSellFilledAmount;
                vm.StockFillAmount =  execStatisSumary.StockBuyFilledAmount - execStatisSumary.StockSellFilledAmount;

                vm.NetFillAmount = vm.FutureFillAmount + vm.StockFillAmount;
            }
            else
            {
                vm.FutureFillAmount = 0;
                vm.StockFillAmount = 0;
                vm.NetFillAmount = 0;
            }  
        }

        /// <summary>
        /// Subscribes before starting so updates for the new instance are routed to this adapter.
        /// The result is marshalled to the UI thread with Dispatcher.BeginInvoke; a failure shows a
        /// localized error box with the returned message appended. The caller's callback then runs
        /// on the UI thread in both the success and failure cases.
        /// </summary>
        public static bool StartInstance(ETFIndexFuturesArbitrageInstanceViewModel vm, Action<bool, string> callback = null)
        {
            SubInstance();
            return GetInstance()._Adapter.DoStartInstance(vm, (ret, msg) =>
            {
                Application.Current.Dispatcher.BeginInvoke(() =>
                {
                    if (!ret)
                    {
                        WPFMessageBox.Show(ResourcesHelper.GetResource("Res_EnableETFFuturesArbitrageStrategyFailed") + msg, ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.OK, MessageBoxImage.Error, true, false);
                    }
                    callback?.Invoke(ret, msg);
                });
            });
        }

        /// <summary>
        /// Passes the caller's callback straight to the base adapter, without dispatching it to the
        /// UI thread here.
        /// </summary>
        public static bool StopInstance(ETFIndexFuturesArbitrageInstanceViewModel vm, Action<bool, string> callback = null)
        {
            return GetInstance()._Adapter.DoStopInstance(vm, callback);
        }

        /// <summary>
        /// The flag is set before the base call, so even if that call throws, later starts will not
        /// subscribe again.
        /// </summary>
        public static void SubInstance()
        {
            lock (_mutext)
            {
                if (_HasSubInstance == false)
                {
                    _HasSubInstance = true;
                    GetInstance()._Adapter.SubInstance( FutureETFStrategyID);

                }
            }
        }

        /// <summary>
        /// Sends only the trigger basis, the arbitrage count and the single order quantity, tagged
        /// with type "update". The key names match those used by StartParams. A null view model
        /// returns false without contacting the adapter.
        /// </summary>
        public static bool UpdateInstanceOpenParam(double triggerBasis, int tlTimes, int singleOrderCount,  ETFIndexFuturesArbitrageInstanceViewModel vm )
        {
            if (vm == null)
            {
                return false;
            }
            Dictionary<string, string> instanceParams = new Dictionary<string, string>();
            instanceParams["type"] = "update";
            instanceParams["trigerPriceDiff"] = triggerBasis.ToString();
            instanceParams["arbitrageCnt"] = tlTimes.ToString();
            instanceParams["singleQty"] = singleOrderCount.ToString();

            return GetInstance()._Adapter.DoUpdateInstance(vm, instanceParams);
        }

        /// <summary>
        /// Registered in the constructor; the pause request carries nothing but its type.
        /// </summary>
        private static Dictionary<string, string> PauseParams(ETFIndexFuturesArbitrageInstanceViewModel vm)
        {
            Dictionary<string, string> paramDict = new Dictionary<string, string>();
            paramDict["type"] = "pause";
            return paramDict;
        }

        /// <summary>
        /// The base adapter builds the request through the PauseParams callback registered in the
        /// constructor.
        /// </summary>
        public static bool PauseInstance(ETFIndexFuturesArbitrageInstanceViewModel vm)
        {
            return GetInstance()._Adapter.DoPauseInstance(vm);
        }

        /// <summary>
        /// Registered in the constructor; like pause, the resume request carries only its type.
        /// </summary>
        private static Dictionary<string, string> ResumeParams(ETFIndexFuturesArbitrageInstanceViewModel vm)
        {
            Dictionary<string, string> paramDict = new Dictionary<string, string>();
            paramDict["type"] = "resume";
            return paramDict;
        }

        /// <summary>
        /// The base adapter obtains the request through the ResumeParams callback.
        /// </summary>
        public static bool ResumeInstance(ETFIndexFuturesArbitrageInstanceViewModel vm)
        {
            return GetInstance()._Adapter.DoResumeInstance(vm);
        }
    }
}
