/*
 * Connects a futures points-ratio strategy view model to the CATS back end through one lazily
 * created shared adapter object. Each public static method fetches that object through GetInstance
 * and forwards to a CATSAdapterBase, which is built with this class's private methods as
 * delegates. StartParams turns the view model's Param into a string dictionary for starting.
 * InstanceUpdate copies the same keys, plus run-time figures, from AlgoInstanceInfoEx back into
 * the view model, and ExecStaticUpdate recomputes Pnl. The key names written in StartParams and
 * read in InstanceUpdate must stay spelled the same, or a round trip will not restore the
 * settings.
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
    /// 期货点数比例策略适配器
    /// </summary>
    public class CATSRatioOfFuturePointsAdapter
    {
        /// <summary>
        /// 地址是在底层内核存在的实例地址
        /// </summary>
        public static readonly string RatioOfFuturesPoints_AlgoID = "RatioOfFuturesPointsStrategy";

        /// <summary>
        /// Set on the first GetInstance call and never reset here; the private constructor leaves
        /// GetInstance as the only way to create it.
        /// </summary>
        private static CATSRatioOfFuturePointsAdapter _instance;
        private static readonly Object _mutext = new object();
        public static CATSRatioOfFuturePointsAdapter GetInstance()
        {
            // The lock is taken on every call, not only the first, so two threads racing on the
            // first call cannot both see null and build two adapters.
            lock (_mutext)
            {
                if (_instance == null)
                {
                    _instance = new CATSRatioOfFuturePointsAdapter();
                }
                return _instance;
            }
        }

        private CATSAdapterBase<RatioOfFuturesPointsInstanceViewModel> _Adapter;
        private CATSRatioOfFuturePointsAdapter()
        {
            // The delegates are passed by position, so InstanceUpdate, StartParams and
            // ExecStaticUpdate must stay in the second, third and fourth slots; the first and
            // fifth slots get null.
            _Adapter = new CATSAdapterBase<RatioOfFuturesPointsInstanceViewModel>(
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
            // RatioOfFuturesPoints_AlgoID is the only instance identifier this class hands to the
            // base adapter.
            instance._Adapter.SubInstance(RatioOfFuturesPoints_AlgoID);
        }

        public static bool DoStart(RatioOfFuturesPointsInstanceViewModel vm, Action<bool, string> callback = null)
        {
            var instance = GetInstance();
            return instance._Adapter.DoStartInstance(vm, callback);
        }

        public static bool DoStop(RatioOfFuturesPointsInstanceViewModel vm, Action<bool, string> callback = null)
        {
            var instance = GetInstance();
            return instance._Adapter.DoStopInstance(vm, callback);
        }

        /// <summary>
        /// Unlike DoStart and DoStop this returns nothing, so the forwarded callback is the only
        /// outcome this method offers its caller.
        /// </summary>
        public static void DoUpdate(RatioOfFuturesPointsInstanceViewModel vm, Dictionary<string, string> param, Action<bool, string> callback = null)
        {
            var instance = GetInstance();
            instance._Adapter.DoUpdateInstance(vm, param, callback);
        }

        private Dictionary<string, string> StartParams(RatioOfFuturesPointsInstanceViewModel vm)
        {
            // A collection initializer calls Add for each entry, so a repeated key would throw
            // ArgumentException here. Symbols are sent from the Full properties, and a null
            // vm.Param throws here without being caught.
            return new Dictionary<string, string>
            {
                { "callAcctType", vm.Param.CallAcctType },
                { "callAcct",  vm.Param.CallAcct },
                { "callSymbol",  vm.Param.CallSymbolFull },
                { "putAcctType",  vm.Param.PutAcctType },
                { "putAcct",  vm.Param.PutAcct },
                { "putSymbol",  vm.Param.PutSymbolFull },
                { "beginTime1",  vm.Param.BeginTime1 },
                { "endTime1",  vm.Param.EndTime1 },
                { "beginTime2",  vm.Param.BeginTime2 },
                { "endTime2",  vm.Param.EndTime2 },
                { "beginTime3",  vm.Param.BeginTime3 },
                { "endTime3",  vm.Param.EndTime3 },
                { "beginTime4",  vm.Param.BeginTime4 },
                { "endTime4",  vm.Param.EndTime4 },
            };
        }

        private void InstanceUpdate(RatioOfFuturesPointsInstanceViewModel vm, AlgoInstanceInfoEx info)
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
                    if (dict.ContainsKey("callAcct")) vm.Param.CallAcct = dict["callAcct"];
                    if (dict.ContainsKey("callAcctType")) vm.Param.CallAcctType = dict["callAcctType"];
                    if (dict.ContainsKey("callSymbol")) vm.Param.CallSymbolFull = dict["callSymbol"];
                    if (dict.ContainsKey("putAcct")) vm.Param.PutAcct = dict["putAcct"];
                    if (dict.ContainsKey("putAcctType")) vm.Param.PutAcctType = dict["putAcctType"];
                    if (dict.ContainsKey("putSymbol")) vm.Param.PutSymbolFull = dict["putSymbol"];
                    if (dict.ContainsKey("beginTime1")) vm.Param.BeginTime1 = dict["beginTime1"];
                    if (dict.ContainsKey("beginTime2")) vm.Param.BeginTime2 = dict["beginTime2"];
                    if (dict.ContainsKey("beginTime3")) vm.Param.BeginTime3 = dict["beginTime3"];
                    if (dict.ContainsKey("beginTime4")) vm.Param.BeginTime4 = dict["beginTime4"];
                    if (dict.ContainsKey("endTime1")) vm.Param.EndTime1 = dict["endTime1"];
                    if (dict.ContainsKey("endTime2")) vm.Param.EndTime2 = dict["endTime2"];
                    if (dict.ContainsKey("endTime3")) vm.Param.EndTime3 = dict["endTime3"];
                    if (dict.ContainsKey("endTime4")) vm.Param.EndTime4 = dict["endTime4"];

                    // These keys are not among those StartParams sends; they only flow inward into
                    // run-time properties of the view model.
                    if (dict.ContainsKey("orderRecCallTargetQty")) vm.CurrentCallTargetQty = dict["orderRecCallTargetQty"].ToInt(-1);
                    if (dict.ContainsKey("orderRecCallFilledQty")) vm.CurrentCallFilledQty = dict["orderRecCallFilledQty"].ToInt(-1);
                    if (dict.ContainsKey("orderRecPutTargetQty")) vm.CurrentPutTargetQty = dict["orderRecPutTargetQty"].ToInt(-1);
                    if (dict.ContainsKey("orderRecPutFilledQty")) vm.CurrentPutFilledQty = dict["orderRecPutFilledQty"].ToInt(-1);
                    if (dict.ContainsKey("runningStatus")) vm.RunningStatus = dict["runningStatus"];
                    if (dict.ContainsKey("callExchangeUSDRate")) vm.CallExchangeUSDRate = dict["callExchangeUSDRate"].ToDouble(-1);
                    if (dict.ContainsKey("putExchangeUSDRate")) vm.PutExchangeUSDRate = dict["putExchangeUSDRate"].ToDouble(-1);
                    if (dict.ContainsKey("ratioOfCallPut")) vm.RatioOfCallPut = dict["ratioOfCallPut"].ToDouble(-1);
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

        private void ExecStaticUpdate(RatioOfFuturesPointsInstanceViewModel vm, CATSBizAlgoExecStaticUpdate staticUpdate)
        {
            if (vm == null) return;

            // Pnl is recomputed by the view model's CalcPnlByExecStatis each time this delegate
            // runs.
            vm.Pnl = vm.CalcPnlByExecStatis();
        }
    }
}
