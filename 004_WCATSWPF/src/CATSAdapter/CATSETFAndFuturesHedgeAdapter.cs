/*
 * Connects the ETF and index-futures hedge strategy, identified by ETFAndFuturesHedge_AlgoID, to a
 * generic CATSAdapterBase. The public static methods all go through one lazily created instance
 * and forward subscribe, start, stop, update, pause and resume to that adapter. The adapter calls
 * back into this class in three places. StartParams turns the view model's parameters into the
 * string map sent at start. InstanceUpdate copies parameters and runtime figures reported for an
 * instance back onto its view model. ExecStaticUpdate recomputes profit and loss when execution
 * statistics change.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Generic;
using WCATSWPF.Const;
using WCATSWPF.ViewModel;
using WCATSWPF.ViewModel.Strategy.ESFutureStrategy;
using LogLevel = WCATSWPF.Const.LogLevel;

namespace WCATSWPF.CATSAdapter
{
    public class CATSETFAndFuturesHedgeAdapter
    {
        #region ETF与股指期货对冲策略 -- ETFIdxHedgegAdapterAlgoID

        /// <summary>
        ///ETF与股指期货对冲策略ID
        /// </summary>
        public static readonly string ETFAndFuturesHedge_AlgoID = "ETFAndFuturesHedgeStrategy";

        /// <summary>
        /// 单例
        /// </summary>
        private static CATSETFAndFuturesHedgeAdapter _instance;
        /// <summary>
        /// Guards the lazy creation in GetInstance.
        /// </summary>
        private static readonly object _mutext = new object();
        /// <summary>
        /// Created once in the constructor with this instance's callbacks. Every static operation
        /// goes through it.
        /// </summary>
        private CATSAdapterBase<ETFAndFuturesHedgeInstanceViewModel> _Adapter;

        /// <summary>
        /// 取得实例
        /// </summary>
        /// <returns></returns>
        public static CATSETFAndFuturesHedgeAdapter GetInstance()
        {
            // Locking makes concurrent first callers share one instance, and so one adapter and
            // one set of callbacks.
            lock (_mutext)
            {
                if (_instance == null)
                {
                    _instance = new CATSETFAndFuturesHedgeAdapter();
                }
                return _instance;
            }
        }

        /// <summary>
        /// 构造
        /// </summary>
        private CATSETFAndFuturesHedgeAdapter()
        {
            // Only update, start-parameter and execution-statistics callbacks are supplied.
            // No instance creator is passed, so whatever CATSAdapterBase does in that case applies.
            _Adapter = new CATSAdapterBase<ETFAndFuturesHedgeInstanceViewModel>(null,
                                                                                  InstanceUpdate,
                                                                                  StartParams,
                                                                                  ExecStaticUpdate);
        }
       
        /// <summary>
        /// 订阅策略实例
        /// </summary>
        public static void SubInstance()
        {
            // Subscribes only to instances of this strategy's algo ID.
            GetInstance()._Adapter.SubInstance(ETFAndFuturesHedge_AlgoID);
        }

        /// <summary>
        /// 启动策略
        /// </summary>
        /// <param name="vm"></param>
        /// <param name="callback"></param>
        /// <returns></returns>
        public static bool DoStart(ETFAndFuturesHedgeInstanceViewModel vm, Action<bool, string> callback = null)
        {
            // Returns whatever the base adapter reports for the start. The callback is optional
            // and may be null.
            return GetInstance()._Adapter.DoStartInstance(vm, callback);
        }

        /// <summary>
        /// 停止策略
        /// </summary>
        /// <param name="vm"></param>
        /// <param name="callback"></param>
        /// <returns></returns>
        public static bool DoStop(ETFAndFuturesHedgeInstanceViewModel vm, Action<bool, string> callback = null)
        {
            // Returns the base adapter's result for the stop request, with the optional callback
            // passed through.
            return GetInstance()._Adapter.DoStopInstance(vm, callback);
        }

        /// <summary>
        /// 更新策略
        /// </summary>
        /// <param name="vm"></param>
        /// <param name="param"></param>
        /// <param name="callback"></param>
        public static void DoUpdate(ETFAndFuturesHedgeInstanceViewModel vm, Dictionary<string, string> param, Action<bool, string> callback = null)
        {
            // The caller's parameter map is passed to the base adapter as is; nothing here checks
            // or converts it.
            GetInstance()._Adapter.DoUpdateInstance(vm, param, callback);
        }
        /// <summary>
        /// 启动参数
        /// </summary>
        /// <param name="vm"></param>
        /// <returns></returns>
        private Dictionary<string, string> StartParams(ETFAndFuturesHedgeInstanceViewModel vm)
        {
            // Most values are passed as the strings held in vm.Param. The keys match the ones
            // InstanceUpdate reads back, so a value that is sent and then reported again lands in
            // the same property. Only isPause is converted, to lower-case text, so True is sent as
            // "true".
            Dictionary<string, string> result = new Dictionary<string, string>
            {
                ["etfAcctType"] = vm.Param.EtfAcctType,
                ["etfAcct"] = vm.Param.EtfAcct,
                ["etfSymbol"] = vm.Param.EtfSymbol,
                ["idxFTAcctType"] = vm.Param.IdxFTAcctType,
                ["idxFTAcct"] = vm.Param.IdxFTAcct,
                ["idxFTSymbol"] = vm.Param.IdxFTSymbol,
                ["excgRateFTAcctType"] = vm.Param.ExcgRateFTAcctType,
                ["excgRateFTAcct"] = vm.Param.ExcgRateFTAcct,
                ["excgRateFTSymbol"] = vm.Param.ExcgRateFTSymbol,
                ["buyTradeSide"] = vm.Param.BuyTradeSide,
                ["buyHedgeFlag"] = vm.Param.BuyHedgeFlag,
                ["buyPriceType"] = vm.Param.BuyPriceType,
                ["buyTicks"] = vm.Param.BuyTicks,
                ["buyAutoCancelTime"] = vm.Param.BuyAutoCancelTime,
                ["buyReplacePriceType"] = vm.Param.BuyReplacePriceType,
                ["buyReplaceTicks"] = vm.Param.BuyReplaceTicks,
                ["buyMaxReplaceCount"] = vm.Param.BuyMaxReplaceCount,
                ["sellTradeSide"] = vm.Param.SellTradeSide,
                ["sellHedgeFlag"] = vm.Param.SellHedgeFlag,
                ["sellPriceType"] = vm.Param.SellPriceType,
                ["sellTicks"] = vm.Param.SellTicks,
                ["sellAutoCancelTime"] = vm.Param.SellAutoCancelTime,
                ["sellReplacePriceType"] = vm.Param.SellReplacePriceType,
                ["sellReplaceTicks"] = vm.Param.SellReplaceTicks,
                ["sellMaxReplaceCount"] = vm.Param.SellMaxReplaceCount,
                ["isAcrossDay"] = vm.Param.IsAcrossDay,
                ["isPause"] = vm.Param.IsPause.ToString().ToLower()
            };
            return result;
        }

        /// <summary>
        /// 监听并更新实例信息
        /// </summary>
        /// <param name="vm"></param>
        /// <param name="info"></param>
        private void InstanceUpdate(ETFAndFuturesHedgeInstanceViewModel vm, AlgoInstanceInfoEx info)
        {
            // Null input is ignored, leaving the view model as it was.
            if (vm == null || info == null)
            {
                return;
            }
            try
            {
                //参数更新
                var upParam = info.m_Params;
                // A null or empty parameter map leaves the view model unchanged.
                if (upParam != null && upParam.Count > 0)
                {
                    // Each key is optional. A missing key keeps the previous value, so a partial
                    // report only updates the properties it carries.
                    if (upParam.ContainsKey("etfAcct"))
                    {
                        vm.Param.EtfAcct = upParam["etfAcct"];
                    }
                    if (upParam.ContainsKey("etfAcctType"))
                    {
                        vm.Param.EtfAcctType = upParam["etfAcctType"];
                    }
                    if (upParam.ContainsKey("etfSymbol"))
                    {
                        vm.Param.EtfSymbol = upParam["etfSymbol"];
                    }

                    if (upParam.ContainsKey("idxFTAcct"))
                    {
                        vm.Param.IdxFTAcct = upParam["idxFTAcct"];
                    }
                    if (upParam.ContainsKey("idxFTAcctType"))
                    {
                        vm.Param.IdxFTAcctType = upParam["idxFTAcctType"];
                    }
                    if (upParam.ContainsKey("idxFTSymbol"))
                    {
                        vm.Param.IdxFTSymbol = upParam["idxFTSymbol"];
                    }
                    if (upParam.ContainsKey("excgRateFTAcctType"))
                    {
                        vm.Param.ExcgRateFTAcctType = upParam["excgRateFTAcctType"];
                    }

                    if (upParam.ContainsKey("excgRateFTAcct"))
                    {
                        vm.Param.ExcgRateFTAcct = upParam["excgRateFTAcct"];
                    }

                    if (upParam.ContainsKey("excgRateFTSymbol"))
                    {
                        vm.Param.ExcgRateFTSymbol = upParam["excgRateFTSymbol"];
                    }
                    if (upParam.ContainsKey("buyTradeSide"))
                    {
                        vm.Param.BuyTradeSide = upParam["buyTradeSide"];
                    }
                    if (upParam.ContainsKey("buyHedgeFlag"))
                    {
                        vm.Param.BuyHedgeFlag = upParam["buyHedgeFlag"];
                    }

                    if (upParam.ContainsKey("buyPriceType"))
                    {
                        vm.Param.BuyPriceType = upParam["buyPriceType"];
                    }

                    if (upParam.ContainsKey("buyTicks"))
                    {
                        vm.Param.BuyTicks = upParam["buyTicks"];
                    }

                    if (upParam.ContainsKey("buyAutoCancelTime"))
                    {
                        vm.Param.BuyAutoCancelTime = upParam["buyAutoCancelTime"];
                    }
                    if (upParam.ContainsKey("buyReplacePriceType"))
                    {
                        vm.Param.BuyReplacePriceType = upParam["buyReplacePriceType"];
                    }

                    if (upParam.ContainsKey("buyReplaceTicks"))
                    {
                        vm.Param.BuyReplaceTicks = upParam["buyReplaceTicks"];
                    }
                    if (upParam.ContainsKey("buyMaxReplaceCount"))
                    {
                        vm.Param.BuyMaxReplaceCount = upParam["buyMaxReplaceCount"];
                    }

                    if (upParam.ContainsKey("sellTradeSide"))
                    {
                        vm.Param.SellTradeSide = upParam["sellTradeSide"];
                    }
                    if (upParam.ContainsKey("sellHedgeFlag"))
                    {
                        vm.Param.SellHedgeFlag = upParam["sellHedgeFlag"];
                    }

                    if (upParam.ContainsKey("sellPriceType"))
                    {
                        vm.Param.SellPriceType = upParam["sellPriceType"];
                    }

                    if (upParam.ContainsKey("sellTicks"))
                    {
                        vm.Param.SellTicks = upParam["sellTicks"];
                    }

                    if (upParam.ContainsKey("sellAutoCancelTime"))
                    {
                        vm.Param.SellAutoCancelTime = upParam["sellAutoCancelTime"];
                    }
                    if (upParam.ContainsKey("sellReplacePriceType"))
                    {
                        vm.Param.SellReplacePriceType = upParam["sellReplacePriceType"];
                    }

                    if (upParam.ContainsKey("sellReplaceTicks"))
                    {
                        vm.Param.SellReplaceTicks = upParam["sellReplaceTicks"];
                    }
                    if (upParam.ContainsKey("sellMaxReplaceCount"))
                    {
                        vm.Param.SellMaxReplaceCount = upParam["sellMaxReplaceCount"];
                    }

                    if (upParam.ContainsKey("isAcrossDay"))
                    {
                        vm.Param.IsAcrossDay = upParam["isAcrossDay"];
                    }
                    // From here on the keys are never sent by StartParams. They carry runtime
                    // figures reported by the instance, are converted from text to numbers and are
                    // stored on the view model itself rather than on Param.
                    if (upParam.ContainsKey("idxFTTargetQty"))
                    {
                        // Target and filled quantities for the two futures legs use ToInt with -1
                        // as its argument.
                        vm.CurrentIdxFTTargetQty = upParam["idxFTTargetQty"].ToInt(-1);
                    }
                    if (upParam.ContainsKey("idxFTFilledQty"))
                    {
                        vm.CurrentIdxFTFilledQty = upParam["idxFTFilledQty"].ToInt(-1);
                    }
                    if (upParam.ContainsKey("excgRateFTTargetQty"))
                    {
                        vm.CurrentExcgRateFTTargetQty = upParam["excgRateFTTargetQty"].ToInt(-1);
                    }
                    if (upParam.ContainsKey("excgRateFTFilledQty"))
                    {
                        vm.CurrentExcgRateFTFilledQty = upParam["excgRateFTFilledQty"].ToInt(-1);
                    }
                    if (upParam.ContainsKey("runningStatus"))
                    {
                        // The running status is kept as the reported string, without conversion.
                        vm.RunningStatus = upParam["runningStatus"];
                    }
                    if (upParam.ContainsKey("etfExchangeUSDRate"))
                    {
                        vm.EtfExchangeUSDRate = upParam["etfExchangeUSDRate"].ToDouble(-1);
                    }
                    if (upParam.ContainsKey("idxFTExchangeUSDRate"))
                    {
                        vm.IdxFTExchangeUSDRate = upParam["idxFTExchangeUSDRate"].ToDouble(-1);
                    }
                    if (upParam.ContainsKey("excgRateFTExchangeUSDRate"))
                    {
                        vm.ExcgRateFTExchangeUSDRate = upParam["excgRateFTExchangeUSDRate"].ToDouble(-1);
                    }
                    if (upParam.ContainsKey("totalFee"))
                    {
                        vm.TotalFee = upParam["totalFee"].ToDouble(-1);
                    }
                    if (upParam.ContainsKey("etfUnitQtyForIdxFT"))
                    {
                        vm.EtfUnitQtyForIdxFT = upParam["etfUnitQtyForIdxFT"].ToDouble(-1);
                    }
                    if (upParam.ContainsKey("etfUnitQtyForExcgRateFT"))
                    {
                        vm.EtfUnitQtyForExcgRateFT = upParam["etfUnitQtyForExcgRateFT"].ToDouble(-1);
                    }
                }
            }
            catch (Exception ex)
            {
                // Assignments made before the failing key are not undone, so the view model can
                // keep a partly applied update. The log entry names the instance by its
                // algoInstId.
                Helper.WHelper.AppendEventLog(LogLevel.Error, LogShowType.ConsoleEvent, "", "remind", "Background parameter incomplete or abnormal, instance not shown,ID{0},information:{1},\n{2}", info.algoInstId, ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// 策略委执 -- 计算盈亏
        /// </summary>
        /// <param name="vm"></param>
        /// <param name="staticUpdate"></param>
        private void ExecStaticUpdate(ETFAndFuturesHedgeInstanceViewModel vm, CATSBizAlgoExecStaticUpdate staticUpdate)
        {
            // Only the view model is checked. The contents of staticUpdate are not read here.
            if (vm == null)
            {
                return;
            }
            // The profit and loss comes from the view model's own execution statistics via
            // CalcPnlByExecStatis, not from the update object.
            vm.Pnl = vm.CalcPnlByExecStatis();
        }

        /// <summary>
        /// 暂停
        /// </summary>
        /// <param name="vm"></param>
        /// <returns></returns>
        public static bool PauseInstance(ETFAndFuturesHedgeInstanceViewModel vm)
        {
            // Pauses without a callback, so the caller learns the outcome only from the returned
            // value.
            return GetInstance()._Adapter.DoPauseInstance(vm, null);
        }

        /// <summary>
        /// 恢复
        /// </summary>
        /// <param name="vm"></param>
        /// <returns></returns>
        public static bool ResumeInstance(ETFAndFuturesHedgeInstanceViewModel vm)
        {
            // Resumes without a callback and returns the base adapter's result.
            return GetInstance()._Adapter.DoResumeInstance(vm, null);
        }
        #endregion
    }
}
