/*
 * Connects the time-order strategy view model to a shared adapter base that talks to the algo
 * backend under the id TimingOrder. A single instance is created lazily and wires callbacks into
 * that base: one turns a view model into start parameters, one copies backend parameter maps back
 * onto a view model, one handles execution statistics, and two supply pause and resume parameters.
 * Public static methods fetch that instance and forward subscribe, start, stop, pause, resume and
 * update calls to the base. Because each call goes through GetInstance, the callbacks are
 * registered before any request reaches the base.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Generic;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Strategy.ToTimeOrder;

namespace WCATSWPF.CATSAdapter
{
    public class CATSToTimeOrderAdapter
    {
        /// <summary>
        /// Lock object that guards creation of the single instance.
        /// </summary>
        private static readonly object _mutext = new object();
        /// <summary>
        /// Algorithm id that SubToTimeOrderInstance passes to SubInstance.
        /// </summary>
        public static string AlgoID = "TimingOrder";

        /* 单故例模式 */
        private static CATSToTimeOrderAdapter _instance = null;
        /// <summary>
        /// The adapter base that every static wrapper forwards to; it is assigned only in the
        /// private constructor.
        /// </summary>
        private CATSAdapterBase<ToTimeOrderInstanceViewModel> _Adapter = null;

        public static CATSToTimeOrderAdapter GetInstance()
        {
            // The whole check-and-create runs under the lock, so concurrent first calls get the
            // same object and the constructor runs once.
            lock (_mutext)
            {
                if (_instance == null)
                {
                    _instance = new CATSToTimeOrderAdapter();
                }
                return _instance;
            }
        }

        private CATSToTimeOrderAdapter()
        {
            var fieldUpdate = new ViewModelInstanceUpdate<ToTimeOrderInstanceViewModel>(InstanceUpdate);
            // The base receives the start-parameter, instance-update and exec-statistics callbacks
            // here; the pause and resume builders are attached on the next lines, before
            // GetInstance hands the object out.
            _Adapter = new CATSAdapterBase<ToTimeOrderInstanceViewModel>(null, fieldUpdate, new ViewModelAlgoFieldParams<ToTimeOrderInstanceViewModel>(StartParams), new ViewModelExecStaticUpdate<ToTimeOrderInstanceViewModel>(ExecStaticUpdate), null);
            _Adapter.SetPauseParamFunc(new ViewModelAlgoFieldParams<ToTimeOrderInstanceViewModel>(PauseParams));
            _Adapter.SetResumeParamFunc(new ViewModelAlgoFieldParams<ToTimeOrderInstanceViewModel>(ResumeParams));
        }

        private void ExecStaticUpdate(ToTimeOrderInstanceViewModel vm, CATSBizAlgoExecStaticUpdate execStatisUpdate)
        {
            if (vm == null)
            {
                return;
            }

            // Uses the grid view the view model already holds, falling back to the one the adapter
            // base keeps for this InstanceID; if neither exists, the method returns.
            SyncNeedListCollecitonView execGridView = vm.ExecStatisDataView == null ? _Adapter.GetExecStatisDatasView(vm.InstanceID) : vm.ExecStatisDataView;
            if (execGridView == null)
            {
                return;
            }
            lock (execGridView.SyncObject)
            {
            }
        }

        /// <summary>
        /// Builds the string map sent when starting an instance. Its keys match those
        /// InstanceUpdate reads back, except status, duration and pause, which are only read there.
        /// Numbers are converted with plain ToString, so OrderPrice is formatted in the current
        /// culture.
        /// </summary>
        private Dictionary<string, string> StartParams(ToTimeOrderInstanceViewModel instance)
        {
            var paramsDic = new Dictionary<string, string>
            {
                {"acctType",instance.AccountType},
                {"acct",instance.Account},
                {"symbol",instance.SymbolFull},
                {"tradeSide",instance.InputParam.TradeSide},
                {"singleOrderQty",instance.InputParam.SingleOrderQty.ToString()},
                {"orderPrice",instance.InputParam.OrderPrice.ToString()},
                {"startTime",instance.InputParam.StartTime},
                {"totalOrderQty",instance.InputParam.TotalOrderQty.ToString()},
                {"milliSecondAhead",instance.InputParam.MilliSecondAhead.ToString()},
                {"timeInterval",instance.InputParam.TimeInterval.ToString()},
                {"hedgeFlag",instance.InputParam.HedgeFlag}
            };
            return paramsDic;
        }

        /// <summary>
        /// Copies a backend parameter map onto the view model one key at a time. Keys missing from
        /// the map leave the current values untouched, and a null or empty map changes nothing.
        /// </summary>
        private void InstanceUpdate(ToTimeOrderInstanceViewModel instance, AlgoInstanceInfoEx info)
        {
            if (instance == null || info == null)
            {
                return;
            }

            try
            {
                Dictionary<string, string> paramDicts = info.m_Params;
                if (paramDicts != null && paramDicts.Count > 0)
                {
                    // SymbolFull keeps its old value when symbol is missing; the same value is
                    // also copied into InputParam.Symbol further down.
                    instance.SymbolFull = paramDicts.ContainsKey("symbol") ? paramDicts["symbol"] : instance.SymbolFull;
                    // Creates InputParam on the first update so the assignments below always have
                    // a target.
                    if (instance.InputParam == null)
                    {
                        instance.InputParam = new DSWTBasicViewModel();
                    }
                    var inputParam = instance.InputParam;
                    if (paramDicts.ContainsKey("acct"))
                    {
                        instance.Account = paramDicts["acct"];
                        inputParam.Acct = paramDicts["acct"];
                    }
                    if (paramDicts.ContainsKey("acctType"))
                    {
                        instance.AccountType = paramDicts["acctType"];
                        inputParam.AcctType = paramDicts["acctType"];
                    }
                    if (paramDicts.ContainsKey("symbol"))
                    {
                        inputParam.Symbol = paramDicts["symbol"];
                    }
                    if (paramDicts.ContainsKey("status"))
                    {
                        // The chained assignment writes status both to InputParam and to the
                        // instance's RuStatus, and tradeSide is handled the same way below.
                        instance.RuStatus = inputParam.Status = paramDicts["status"];
                    }
                    if (paramDicts.ContainsKey("tradeSide"))
                    {
                        instance.TradeSide = inputParam.TradeSide = paramDicts["tradeSide"];
                    }
                    if (paramDicts.ContainsKey("singleOrderQty"))
                    {
                        // Numeric fields are converted with -1 passed as the default argument to
                        // the conversion helper.
                        inputParam.SingleOrderQty = paramDicts["singleOrderQty"].ToInt(-1);
                    }
                    if (paramDicts.ContainsKey("orderPrice"))
                    {
                        inputParam.OrderPrice = paramDicts["orderPrice"].ToDouble(-1);
                    }
                    if (paramDicts.ContainsKey("startTime"))
                    {
                        inputParam.StartTime = paramDicts["startTime"];
                    }
                    if (paramDicts.ContainsKey("totalOrderQty"))
                    {
                        inputParam.TotalOrderQty = paramDicts["totalOrderQty"].ToLong(-1);
                    }
                    if (paramDicts.ContainsKey("milliSecondAhead"))
                    {
                        inputParam.MilliSecondAhead = paramDicts["milliSecondAhead"].ToInt(-1);
                    }
                    if (paramDicts.ContainsKey("timeInterval"))
                    {
                        inputParam.TimeInterval = paramDicts["timeInterval"].ToInt(-1);
                    }
                    if (paramDicts.ContainsKey("duration"))
                    {
                        inputParam.Duration = paramDicts["duration"].ToInt(-1);
                    }
                    if (paramDicts.ContainsKey("hedgeFlag"))
                    {
                        inputParam.HedgeFlag = paramDicts["hedgeFlag"];
                    }
                    if (paramDicts.ContainsKey("pause"))
                    {
                        // Only the exact lower-case string true pauses the instance; True or any
                        // other value sets IsPaused to false.
                        instance.IsPaused = paramDicts["pause"].Equals("true") ? true : false;
                    }
                }
            }
            catch (Exception ee)
            {
                // Any exception during copying is logged with the instance id, message and stack
                // trace instead of being rethrown. Fields assigned before the failure keep their
                // new values.
                WHelper.AppendEventLog(LogLevel.Error, LogShowType.ConsoleEvent, "", "remind", "Background parameter incomplete or abnormal, instance not shown,ID{0},information:{1},\n{2}", new object[] { info.algoInstId, ee.Message, ee.StackTrace });
            }
        }

        public static void SubToTimeOrderInstance()
        {
            // Subscribes the adapter base to instances of the TimingOrder algorithm.
            GetInstance()._Adapter.SubInstance(AlgoID);
        }

        public static bool DoStart(ToTimeOrderInstanceViewModel vm, Action<bool, string> callback = null)
        {
            // The result and the optional callback are handled by DoStartInstance in the base,
            // which builds its parameters through StartParams.
            return GetInstance()._Adapter.DoStartInstance(vm, callback);
        }

        public static bool DoStop(ToTimeOrderInstanceViewModel vm, Action<bool, string> callback = null)
        {
            return GetInstance()._Adapter.DoStopInstance(vm, callback);
        }

        /// <summary>
        /// Ignores vm, so every pause request carries only type=pause, just as ResumeParams sends
        /// only type=resume.
        /// </summary>
        private static Dictionary<string, string> PauseParams(ToTimeOrderInstanceViewModel vm)
        {
            var dic = new Dictionary<string, string>
            {
                ["type"] = @"pause"   //Pause Resume
            };
            return dic;
        }

        public static bool PauseInstance(ToTimeOrderInstanceViewModel vm)
        {
            // No callback is passed, so the caller gets only the boolean the base returns.
            return GetInstance()._Adapter.DoPauseInstance(vm, null);
        }

        private static Dictionary<string, string> ResumeParams(ToTimeOrderInstanceViewModel vm)
        {
            var dic = new Dictionary<string, string>
            {
                ["type"] = @"resume"
            };
            return dic;
        }

        public static bool ResumeInstance(ToTimeOrderInstanceViewModel vm)
        {
            return GetInstance()._Adapter.DoResumeInstance(vm, null);
        }

        //更新
        public static void DoUpdate(ToTimeOrderInstanceViewModel vm, Dictionary<string, string> dic, Action<bool, string> callback)
        {
            // Forwards the caller's dictionary as given; unlike start, no parameters are built
            // from vm here.
            GetInstance()._Adapter.DoUpdateInstance(vm, dic, callback);
        }
    }
}
