/*
 * Connects a near/far futures rollover view model to a generic CATSAdapterBase by giving it
 * callbacks. StartParams flattens the view model into string parameters for a start request.
 * InstanceUpdate copies pushed instance parameters back onto the same view model. Pause, resume
 * and update requests carry small dictionaries keyed by "type". One lazily created instance,
 * guarded by _mutext, owns the base adapter, and every public static method goes through
 * GetInstance. StartInstance subscribes to instance reports before it starts, and trade side codes
 * are converted both ways: FD/FB become "1", FC/FA become "2".
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Generic;
using System.Windows;
using WCATSWPF.ViewModel.Strategy.GaltalioStrategy.FutureRollover;
using WCATSWPF.ViewModel.Strategy.FutureStockArb;
using WCATSWPF.Common;

namespace WCATSWPF.CATSAdapter
{
    /// <summary>
    /// 算法期货跨期滚动策略交互层
    /// </summary>
    public class CATSGaltalioZQAdapter
    {
        /// <summary>
        /// 策略ID
        /// </summary>
        public const string RolloverFutureStrategyID = "FutureRollingForwardStrategy";

        /// <summary>
        /// 实例化对象（单例）
        /// </summary>
        private static CATSGaltalioZQAdapter _instance;

        /// <summary>
        /// 提交模块
        /// </summary>
        private CATSAdapterBase<FutureRolloverInstanceViewModel> _Adapter;

        /// <summary>
        /// 获取实例对象
        /// </summary>
        /// <returns></returns>
        public static CATSGaltalioZQAdapter GetInstance()
        {
            // Creation is done under the lock so that concurrent first callers share one instance.
            // _mutext is a static readonly field initialised by the type initializer, so it
            // already exists here even though it is declared at the bottom of the class.
            lock (_mutext)
            {
                if (_instance == null)
                {
                    _instance = new CATSGaltalioZQAdapter();  // 实例化
                }
                return _instance;
            }
        }

        /// <summary>
        /// 构造函数（私有）
        /// </summary>
        private CATSGaltalioZQAdapter()
        {
            // The three instance methods are handed to the base adapter as delegates, so the
            // adapter, not this class, decides when parameters are built and when reports are
            // applied to a view model.
            _Adapter = new CATSAdapterBase<FutureRolloverInstanceViewModel>(
                null,
                InstanceUpdate,
                StartParams,
                ExecStaticUpdate,
                null
                );

            // Pause and resume parameter builders are attached through setters rather than
            // constructor arguments. Without them, the base adapter has no builder for the pause
            // and resume requests.
            _Adapter.SetPauseParamFunc(PauseParams);
            _Adapter.SetResumeParamFunc(ResumeParams);
        }

        /// <summary>
        /// 订阅实例信息回报
        /// </summary>
        public static void SubInstance()
        {
            // This is the same lock that GetInstance takes inside the block. Monitor locks are
            // re-entrant on the same thread, so calling GetInstance here does not deadlock.
            lock (_mutext)
            {
                if (!_HasSubInstance)
                {
                    // The flag limits subscription to one per process for the fixed strategy ID.
                    // Repeated StartInstance calls therefore do not subscribe again.
                    _HasSubInstance = true;
                    GetInstance()._Adapter.SubInstance(RolloverFutureStrategyID);
                }
            }
        }

        /// <summary>
        /// 主推指标信息回调
        /// </summary>
        /// <param name="vm"></param>
        /// <param name="staticUpdate"></param>
        private void ExecStaticUpdate(FutureRolloverInstanceViewModel vm, CATSBizAlgoExecStaticUpdate staticUpdate)
        {

        }

        /// <summary>
        /// 转换开平标记类型 1 = 开仓, 2 = 平仓
        /// </summary>
        private Dictionary<string, string> _TradeSideConvertMap = new Dictionary<string, string>
        {
            {"FD", "1"},
            {"FC", "2"},
            {"FB", "1"},
            {"FA", "2"}
        };

        /// <summary>
        /// 构建提交参数
        /// </summary>
        /// <param name="vm"></param>
        /// <returns></returns>
        private Dictionary<string, string> StartParams(FutureRolloverInstanceViewModel vm)
        {
            // A new dictionary is built on every call, so nothing from an earlier start leaks into
            // a later one.
            Dictionary<string, string> dictParams = new Dictionary<string, string>();

            // 基本配置参数
            var nearParam = vm.NearFutureParam;
            // Both legs are dereferenced without checks, so the view model must have
            // NearFutureParam, FarFutureParam and OtherParam set before starting.
            var farParam = vm.FarFutureParam;

            // 主合约
            dictParams["futureAcctType"] = nearParam.AcctType;
            // The account and account type are taken from the near leg only. InstanceUpdate later
            // writes this single account onto both legs.
            dictParams["futureAcct"] = nearParam.Account;
            dictParams["nearContract"] = nearParam.Symbol;
            // The map indexer throws KeyNotFoundException for any TradeSide outside FD, FC, FB and
            // FA. For example, a near leg with "FD" is sent as "1".
            dictParams["nearContractOpenCloseType"] = _TradeSideConvertMap[nearParam.TradeSide];
            dictParams["nearContractPriceType"] = nearParam.PriceType;
            dictParams["nearContractTick"] = nearParam.PriceOffsetTicks.ToString();
            dictParams["nearContractReplacePriceType"] = nearParam.PriceTypeBD;
            dictParams["nearContractReplaceTicks"] = nearParam.ReplacePriceOffsetTicks.ToString();
            dictParams["nearContractAutoCancelTime"] = nearParam.AutoCancelSec.ToString();
            dictParams["nearContractMaxReplaceCount"] = nearParam.NumReplace.ToString();
            dictParams["nearContractHedgeFlag"] = nearParam.HedgeFlag;

            // 交割月（远期）合约
            dictParams["forwardContract"] = farParam.Symbol;
            // The far leg uses the same map, so "FB" is sent as "1" and "FA" as "2".
            dictParams["forwardContractOpenCloseType"] = _TradeSideConvertMap[farParam.TradeSide];
            dictParams["forwardContractPriceType"] = farParam.PriceType;
            dictParams["forwardContractTick"] = farParam.PriceOffsetTicks.ToString();
            dictParams["forwardContractReplacePriceType"] = farParam.PriceTypeBD;
            dictParams["forwardContractReplaceTicks"] = farParam.ReplacePriceOffsetTicks.ToString();
            dictParams["forwardContractAutoCancelTime"] = farParam.AutoCancelSec.ToString();
            dictParams["forwardContractMaxReplaceCount"] = farParam.NumReplace.ToString();
            dictParams["forwardContractHedgeFlag"] = farParam.HedgeFlag;

            // Doubles and ints are converted with the current culture. InstanceUpdate parses them
            // back with double.Parse and int.Parse, which also use the current culture.
            dictParams["triggerPriceDiff"] = vm.OtherParam.TriggerBasis.ToString();  // 触发价差
            dictParams["orderSequence"] = vm.OtherParam.OrderSequence;  // 下单序列
            dictParams["intervalTime"] = vm.OtherParam.OrderInterval.ToString();   // 定时间隔
            dictParams["singleQty"] = vm.OtherParam.SingleOrderCount.ToString();   // 单批量 
            dictParams["totalCount"] = vm.OtherParam.TLTimes.ToString();   // 总批次 
            // Lowercase literals are written on purpose, because bool.ToString would produce
            // "True" or "False".
            dictParams["isBeginAtOnce"] = vm.IsBeginAtOnce ? "true" : "false";  // 是否立即下单

            return dictParams;
        }

        /// <summary>
        /// 构建实例参数更新
        /// </summary>
        /// <param name="vm"></param>
        /// <param name="info"></param>
        private void InstanceUpdate(FutureRolloverInstanceViewModel vm, AlgoInstanceInfoEx info)
        {
            // A report without a view model or info is ignored. It does not throw.
            if (vm == null || info == null)
            {
                return;
            }

            var dictParams = info.m_Params;
            // A null or empty parameter set leaves the view model untouched. Each key below is
            // applied only when present, so a partial report updates only the fields it carries.
            if (dictParams != null && dictParams.Count > 0)
            {
                // The account is applied only when both keys arrive together, and the same values
                // go to both legs.
                if (dictParams.ContainsKey("futureAcct") && dictParams.ContainsKey("futureAcctType"))
                {
                    vm.NearFutureParam.SetAccount(dictParams["futureAcct"], dictParams["futureAcctType"]);
                    vm.FarFutureParam.SetAccount(dictParams["futureAcct"], dictParams["futureAcctType"]);
                }

                // 主合约
                if (dictParams.ContainsKey("nearContract")) 
                {
                    vm.NearFutureParam.Symbol = dictParams["nearContract"];
                }
                if (dictParams.ContainsKey("nearContractPriceType"))
                {
                    vm.NearFutureParam.PriceType = dictParams["nearContractPriceType"];
                }
                if (dictParams.ContainsKey("nearContractTick"))
                {
                    // int.Parse throws on a non-integer string. Fields already assigned above that
                    // point keep their new values, and the fields after it are not applied.
                    vm.NearFutureParam.PriceOffsetTicks = int.Parse(dictParams["nearContractTick"]);
                }
                if (dictParams.ContainsKey("nearContractReplacePriceType"))
                {
                    vm.NearFutureParam.PriceTypeBD = dictParams["nearContractReplacePriceType"];
                }
                if (dictParams.ContainsKey("nearContractReplaceTicks"))
                {
                    vm.NearFutureParam.ReplacePriceOffsetTicks = int.Parse(dictParams["nearContractReplaceTicks"]);
                }
                if (dictParams.ContainsKey("nearContractAutoCancelTime"))
                {
                    vm.NearFutureParam.AutoCancelSec = int.Parse(dictParams["nearContractAutoCancelTime"]);
                }
                if (dictParams.ContainsKey("nearContractMaxReplaceCount"))
                {
                    vm.NearFutureParam.NumReplace = int.Parse(dictParams["nearContractMaxReplaceCount"]);
                }
                if (dictParams.ContainsKey("nearContractHedgeFlag"))
                {
                    vm.NearFutureParam.HedgeFlag = dictParams["nearContractHedgeFlag"];
                }
                // This reverses the start mapping for the near leg: "1" gives FD and "2" gives FC.
                // Any other value leaves TradeSide unchanged. A near leg started as "FB" would
                // therefore come back as "FD".
                if (dictParams.ContainsKey("nearContractOpenCloseType") && !string.IsNullOrWhiteSpace(dictParams["nearContractOpenCloseType"]))
                {
                    switch (dictParams["nearContractOpenCloseType"])
                    {
                        case "1":
                            vm.NearFutureParam.TradeSide = "FD";
                            break;
                        case "2":
                            vm.NearFutureParam.TradeSide = "FC";
                            break;
                    }
                }

                // 交割月（远期）合约
                var farProf = vm.FarFutureParam;
                {
                    // The far leg block mirrors the near leg block key for key, using the
                    // forwardContract prefix.
                    if (dictParams.ContainsKey("forwardContract"))
                    {
                        farProf.Symbol = dictParams["forwardContract"];
                    }
                    if (dictParams.ContainsKey("forwardContractPriceType"))
                    {
                        farProf.PriceType = dictParams["forwardContractPriceType"];
                    }
                    if (dictParams.ContainsKey("forwardContractTick"))
                    {
                        farProf.PriceOffsetTicks = int.Parse(dictParams["forwardContractTick"]);
                    }
                    if (dictParams.ContainsKey("forwardContractReplacePriceType"))
                    {
                        farProf.PriceTypeBD = dictParams["forwardContractReplacePriceType"];
                    }
                    if (dictParams.ContainsKey("forwardContractReplaceTicks"))
                    {
                        farProf.ReplacePriceOffsetTicks = int.Parse(dictParams["forwardContractReplaceTicks"]);
                    }
                    if (dictParams.ContainsKey("forwardContractAutoCancelTime"))
                    {
                        farProf.AutoCancelSec = int.Parse(dictParams["forwardContractAutoCancelTime"]);
                    }
                    if (dictParams.ContainsKey("forwardContractMaxReplaceCount"))
                    {
                        farProf.NumReplace = int.Parse(dictParams["forwardContractMaxReplaceCount"]);
                    }
                    if (dictParams.ContainsKey("forwardContractHedgeFlag"))
                    {
                        farProf.HedgeFlag = dictParams["forwardContractHedgeFlag"];
                    }
                    // On the far leg, "1" gives FB and "2" gives FA, so far-leg codes survive the
                    // round trip.
                    if (dictParams.ContainsKey("forwardContractOpenCloseType") && !string.IsNullOrWhiteSpace(dictParams["forwardContractOpenCloseType"]))
                    {
                        switch (dictParams["forwardContractOpenCloseType"])
                        {
                            case "1":
                                farProf.TradeSide = "FB";
                                break;
                            case "2":
                                farProf.TradeSide = "FA";
                                break;
                        }
                    }
                }
                
                // 交易
                if (dictParams.ContainsKey("triggerPriceDiff"))
                {
                    // The raw double is kept on OtherParam for later start or update requests. A
                    // UIPrice with "f2" formatting is built for display, so 12.345 is shown as
                    // 12.35 under the usual rounding.
                    vm.OtherParam.TriggerBasis = double.Parse(dictParams["triggerPriceDiff"]);
                    vm.TriggerBasis = new UIPrice(vm.OtherParam.TriggerBasis, 0d, "f2");
                }
                if (dictParams.ContainsKey("currentPriceDiff_valid"))
                {
                    // The validity flag changes only when the key is sent. Without it, the
                    // previous CurrentPriceDiffValid value decides the branch below.
                    vm.CurrentPriceDiffValid = dictParams["currentPriceDiff_valid"] == "true";
                }
                // When the price difference is valid but absent from this report, the last shown
                // value stays. When it is invalid, the display is reset to NaN so that no stale
                // number remains.
                if (vm.CurrentPriceDiffValid)
                {
                    if (dictParams.ContainsKey("currentPriceDiff"))
                    {
                        vm.CurrentPriceDiff = new UIPrice(double.Parse(dictParams["currentPriceDiff"]), 0d, "f2");
                    }
                }
                else
                {
                    vm.CurrentPriceDiff = new UIPrice(double.NaN);
                }
                if (dictParams.ContainsKey("executedCnt"))
                {
                    // executedCnt is progress reported back from the instance. StartParams never
                    // sends it.
                    vm.ExecutedTLItems = int.Parse(dictParams["executedCnt"]);
                }
                var qPerV = vm.OtherParam;
                {
                    if (dictParams.ContainsKey("orderSequence"))
                    {
                        qPerV.OrderSequence = dictParams["orderSequence"];
                    }
                    if (dictParams.ContainsKey("hedgeFlag"))
                    {
                        // The top-level "hedgeFlag" key goes to OtherParam. It is separate from
                        // the per-leg hedge flags and is not part of the start request.
                        qPerV.HedgeFlag = dictParams["hedgeFlag"];
                    }
                    if (dictParams.ContainsKey("totalCount"))
                    {
                        qPerV.TLTimes = int.Parse(dictParams["totalCount"]);
                    }
                    if (dictParams.ContainsKey("singleQty"))
                    {
                        qPerV.SingleOrderCount = int.Parse(dictParams["singleQty"]);
                    }
                    if (dictParams.ContainsKey("intervalTime"))
                    {
                        qPerV.OrderInterval = int.Parse(dictParams["intervalTime"]);
                    }
                }
            }
        }

        /// <summary>
        /// 提交上层数据
        /// </summary>
        /// <param name="vm"></param>
        /// <returns></returns>
        public static bool StartInstance(FutureRolloverInstanceViewModel vm, Action<bool, string> callback = null)
        {
            // Subscribing first means the instance reports that drive InstanceUpdate are already
            // routed when the start request goes out.
            SubInstance();
            return GetInstance()._Adapter.DoStartInstance(vm, (bool ret, string msg) =>
            {
                // The result is posted to the WPF dispatcher with BeginInvoke, so the caller's
                // callback runs later on the UI thread and may touch bound properties. A null
                // callback is tolerated by the null-conditional call.
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    callback?.Invoke(ret, msg);
                }));
            });
        }

        /// <summary>
        /// 终止算法
        /// </summary>
        /// <param name="vm"></param>
        /// <param name="callback"></param>
        /// <returns></returns>
        public static bool StopInstance(FutureRolloverInstanceViewModel vm, Action<bool, string> callback)
        {
            // Unlike StartInstance, the stop callback is passed straight through and is not
            // marshalled to the dispatcher here.
            return GetInstance()._Adapter.DoStopInstance(vm, callback);
        }

        /// <summary>
        /// 挂起算法
        /// </summary>
        /// <param name="vm"></param>
        /// <returns></returns>
        public static bool PauseInstance(FutureRolloverInstanceViewModel vm)
        {
            // No callback is given. The request body comes from PauseParams, registered in the
            // constructor.
            return GetInstance()._Adapter.DoPauseInstance(vm, null);
        }

        /// <summary>
        /// 构建挂起参数
        /// </summary>
        /// <param name="vm"></param>
        /// <returns></returns>
        private static Dictionary<string, string> PauseParams(FutureRolloverInstanceViewModel vm)
        {
            // The view model is ignored, and every pause request carries only the type marker.
            return new Dictionary<string, string>
            {
                {"type", "pause" }
            };
        }

        /// <summary>
        /// 恢复算法
        /// </summary>
        /// <param name="vm"></param>
        /// <returns></returns>
        public static bool ResumeInstance(FutureRolloverInstanceViewModel vm)
        {
            // Resume mirrors pause: a null callback, with the body built by ResumeParams.
            return GetInstance()._Adapter.DoResumeInstance(vm, null);
        }

        /// <summary>
        /// 构建恢复参数
        /// </summary>
        /// <param name="vm"></param>
        /// <returns></returns>
        private static Dictionary<string, string> ResumeParams(FutureRolloverInstanceViewModel vm)
        {
            // The view model is ignored, and every resume request carries only the type marker.
            return new Dictionary<string, string>
            {
                {"type", "resume" }
            };
        }

        /// <summary>
        /// 修改建仓参数
        /// </summary>
        /// <param name="triggerBasis"></param>
        /// <param name="tlTimes"></param>
        /// <param name="singleOrderCount"></param>
        /// <param name="vm"></param>
        /// <returns></returns>
        public static bool UpdateInstanceOpenParam(double triggerBasis, int tlTimes, int singleOrderCount, FutureRolloverInstanceViewModel vm)
        {
            // A null view model returns false without reaching the base adapter.
            if (vm == null)
            {
                return false;
            }

            var dictParams = new Dictionary<string, string>();
            // Only these three values and the "update" marker are sent. The view model is not
            // changed here, and it picks up the new values only when a later report passes through
            // InstanceUpdate.
            dictParams["type"] = "update";
            // The keys match the ones StartParams and InstanceUpdate use, so a reported update
            // maps onto the same OtherParam fields. For example, a triggerBasis of 1.5 is sent as
            // "1.5" under an invariant-style culture.
            dictParams["triggerPriceDiff"] = triggerBasis.ToString();
            dictParams["totalCount"] = tlTimes.ToString();
            dictParams["singleQty"] = singleOrderCount.ToString();

            return GetInstance()._Adapter.DoUpdateInstance(vm, dictParams, null);
        }

        /// <summary>
        /// 同步锁
        /// </summary>
        private static readonly object _mutext = new object();

        /// <summary>
        /// 是否已订阅实例信息
        /// </summary>
        private static bool _HasSubInstance = false;
    }
}
