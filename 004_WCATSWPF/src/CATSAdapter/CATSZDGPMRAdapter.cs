/*
 * Connects the algorithm subscribed under AlgoIDZDGPMR to ZDGPInstanceViewModel objects through a
 * singleton CATSAdapterBase. The base receives an instance creator that picks the buy or sell view
 * model from the instance's tradeSide. It also receives a start-parameter builder that mixes
 * view-model inputs with fixed values, and handlers for parameter and execution updates. Static
 * methods forward lifecycle calls to that single base. DoUpdateLimitPrice sends a price-limit
 * change using the same encoding as the start parameters.
 */
using System;
using System.Collections;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Threading;
using CATSBizManager_CSharp;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel;
using System.Collections.Generic;
using WCATSWPF.Const;
using WCATSWPF.ViewModel.Strategy.ZDGP;

namespace WCATSWPF.CATSAdapter
{
    public class CATSZDGPMRAdapter
    {
        public const string AlgoIDZDGPMR = "AJESPJYCL";

        #region SingleInstance

        private static CATSZDGPMRAdapter _instance;

        private static readonly object _mutext = new object();

        /// <summary>
        /// The lock makes concurrent first calls build only one adapter; it is also taken on each
        /// later call.
        /// </summary>
        public static CATSZDGPMRAdapter GetInstance()
        {
            lock(_mutext)
            {
                if(_instance == null)
                {
                    _instance = new CATSZDGPMRAdapter();
                }
                return _instance;
            }
        }
        private object _ParamCollectionSynchronizationLock = new object();
        /// <summary>
        /// Type codes sent as priceLimitType. The first goes with an explicit limit price; the
        /// second goes with an empty value when no limit is set.
        /// </summary>
        private static readonly string PRICE_LIMIT_JGJDZ = "1";
        private static readonly string PRICE_LIMIT_TYPE_LAST_OR_PRECLOSE = "6";
        private CATSZDGPMRAdapter()
        {
            _Adapter = new CATSAdapterBase<ZDGPInstanceViewModel>(
                InstanceCreator,
                new ViewModelInstanceUpdate<ZDGPInstanceViewModel>(InstanceUpdate),
                new ViewModelAlgoFieldParams<ZDGPInstanceViewModel>(StartParams),
                new ViewModelExecStaticUpdate<ZDGPInstanceViewModel>(ExecStaticUpdate));
        }
        /// <summary>
        /// Reads tradeSide from the full instance fetched by algorithm id and instance id. Without
        /// that key it returns null. Otherwise a buy side gives a ZDGPMRInstanceViewModel and any
        /// other side a ZDGPMCInstanceViewModel, each with TradeSide preset.
        /// </summary>
        private ZDGPInstanceViewModel InstanceCreator(AlgoInstanceInfoEx info)
        {
            AlgoInstanceInfoEx updateInfo = CATSAdapterHelper.GetFullInstance(AlgoIDZDGPMR, info.algoInstId);
            if(!updateInfo.m_Params.ContainsKey("tradeSide"))
                return null;
            string tradeSide = updateInfo.m_Params["tradeSide"];
            return tradeSide.IsBuyTradeSide() ? new ZDGPMRInstanceViewModel() { TradeSide = tradeSide }
                                              : new ZDGPMCInstanceViewModel() { TradeSide = tradeSide };
        }
        private Dictionary<string, string> StartParams(ZDGPInstanceViewModel vm)
        {
            // Add is used on a fresh map, so each key appears once. lowestVol, beginTime, endTime
            // and priceRangeLowestVols are fixed strings, not view-model inputs.
            Dictionary<string, string> pms = new Dictionary<string, string>();
            pms.Add("symbol", vm.SymbolFull);
            pms.Add("acctType", vm.AccountType);
            pms.Add("account", vm.Account);
            pms.Add("tradeSide", vm.TradeSide);
            pms.Add("targetAmt", vm.TargetAmount.ToString());
            pms.Add("lowestVol", "100");
            pms.Add("autoCancelSec", vm.InputParam.AutoCancelSec.ToString());
            pms.Add("beginTime", "91000");
            pms.Add("endTime", "230000");
            pms.Add("scanDepth", vm.InputParam.SPPKValue.ToString());
            pms.Add("sdRatio", vm.InputParam.SPBL.ToString());  //Buffer volume ratio
            pms.Add("lowestTradeInterval", vm.InputParam.SPPL.ToString()); //Intended number of ticks per tranche
            pms.Add("priceRangeLowestVols", "0-10000-100");
            // NaN in SPLimitPrice means no limit price, so the last-or-preclose type goes out with
            // an empty value. Otherwise the given price is sent under the other type.
            if(double.IsNaN(vm.InputParam.SPLimitPrice))
            {
                pms.Add("priceLimitType", PRICE_LIMIT_TYPE_LAST_OR_PRECLOSE);
                pms.Add("priceLimitValue", "");
            }
            else
            {
                pms.Add("priceLimitType", PRICE_LIMIT_JGJDZ);
                pms.Add("priceLimitValue", vm.InputParam.SPLimitPrice.ToString());//Limit price
            }

            return pms;
        }

        #endregion

        #region ZDGPMR Algo CallBack
        private CATSAdapterBase<ZDGPInstanceViewModel> _Adapter;

        /// <summary>
        /// Subscribe the ZDGPMR
        /// </summary>
        public static void SubSPInstance()
        {
            GetInstance()._Adapter.SubInstance(AlgoIDZDGPMR);
        }
        /// <summary>
        /// Each lifecycle method forwards to the one shared base and returns its result unchanged.
        /// </summary>
        public static bool DoStartZDGPMR(ZDGPInstanceViewModel vm, Action<bool, string> callback = null)
        {
            return GetInstance()._Adapter.DoStartInstance(vm, callback);
        }

        public static bool DoStopZDGPMR(ZDGPInstanceViewModel vm, Action<bool, string> callback = null)
        {
            return GetInstance()._Adapter.DoStopInstance(vm, callback);
        }

        public static bool DoPauseZDGPMR(ZDGPInstanceViewModel vm)
        {
            return GetInstance()._Adapter.DoPauseInstance(vm);
        }

        public static bool DoResumeZDGPMR(ZDGPInstanceViewModel vm)
        {
            return GetInstance()._Adapter.DoResumeInstance(vm);
        }

        public static bool DoUpdateLimitPrice(ZDGPInstanceViewModel vm, double limitPrice)
        {
            // Only the update type and the two price-limit keys are sent, using the same NaN rule
            // as StartParams, so no other running parameter is part of this update.
            Dictionary<string, string> pms = new Dictionary<string, string>();
            pms["type"] = "updateLimitPrice";
            if (double.IsNaN(limitPrice))
            {
                pms["priceLimitType"] = PRICE_LIMIT_TYPE_LAST_OR_PRECLOSE;
                pms["priceLimitValue"] = "";
            }
            else
            {
                pms["priceLimitType"] = PRICE_LIMIT_JGJDZ;
                pms["priceLimitValue"] = limitPrice.ToString();//Limit price
            }
            return GetInstance()._Adapter.DoUpdateInstance(vm, pms);
        }
        private void EnableParamCollectionSynchronization(IEnumerable collection)
        {
            if(collection == null)
                return;
            if(Dispatcher.CurrentDispatcher != Application.Current.Dispatcher)
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    BindingOperations.EnableCollectionSynchronization(collection, _ParamCollectionSynchronizationLock);
                });
            }
            else
            {
                BindingOperations.EnableCollectionSynchronization(collection, _ParamCollectionSynchronizationLock);
            }
        }

        /// <summary>
        /// Process Strategy,Update status in real time
        /// </summary>
        /// <param name="info">Algo instance's Basic and Key information</param>
        private void InstanceUpdate(ZDGPInstanceViewModel vm, AlgoInstanceInfoEx info)
        {
            if(vm == null || info == null)
                return;

            try
            {
                var pms = info.m_Params;
                if(pms != null && pms.Count > 0)
                {
                    // Each key is optional and keeps the current value when absent, but
                    // double.Parse and int.Parse throw on malformed text. The catch below then
                    // ends the sequence, so assignments made before the failing key stay applied.
                    vm.InputParam.SPBL = pms.ContainsKey("sdRatio") ? double.Parse(pms["sdRatio"]) : vm.InputParam.SPBL;
                    vm.InputParam.SPPL = pms.ContainsKey("lowestTradeInterval") ? int.Parse(pms["lowestTradeInterval"]) : vm.InputParam.SPPL;
                    vm.TargetAmount = pms.ContainsKey("targetAmt") ? double.Parse(pms["targetAmt"]) : vm.TargetAmount;
                    vm.InputParam.SPPKValue = pms.ContainsKey("scanDepth") ? int.Parse(pms["scanDepth"]) : vm.InputParam.SPPKValue;
                    vm.SymbolFull = pms.ContainsKey("symbol") ? pms["symbol"] : vm.SymbolFull;
                    // The limit price is read under the key it is sent with (empty: no limit) and
                    // rounded to two decimals by formatting and parsing again, e.g. "12.345"
                    // becomes 12.35 (culture grouping may affect larger values).
                    vm.InputParam.SPLimitPrice = pms.ContainsKey("priceLimitValue") ? (string.IsNullOrEmpty(pms["priceLimitValue"]) ? double.NaN : double.Parse(double.Parse(pms["priceLimitValue"]).ToString("n2"))) : vm.InputParam.SPLimitPrice;
                    vm.InputParam.AutoCancelSec = pms.ContainsKey("autoCancelSec") ? int.Parse(pms["autoCancelSec"]) : vm.InputParam.AutoCancelSec;
                }
            }
            catch(Exception ex)
            {
                // The exception is logged with the instance id and not rethrown.
                WHelper.AppendEventLog(LogLevel.Error, LogShowType.ConsoleEvent, "", "remind",
                    "Background parameter incomplete or abnormal, instance not shown,ID{0},information:{1},\n{2}",
                    info.algoInstId, ex.Message, ex.StackTrace);
            }
        }
        /// <summary>
        /// Process StrategyExecution and update Strategy's real-time status
        /// </summary>
        /// <param name="vm"></param>
        /// <param name="staticUpdate"></param>
        private void ExecStaticUpdate(ZDGPInstanceViewModel vm, CATSBizAlgoExecStaticUpdate staticUpdate)
        {
            // Only the first entry of m_ExecStaticDatas is used, and only its filled quantity is
            // copied. With no entries, FilledQty keeps its previous value.
            if(vm == null || staticUpdate == null)
                return;
            CATSBizExecStatisDatas staticsDatas = staticUpdate.m_ExecStaticDatas.Values.FirstOrDefault();
            if (staticsDatas != null)
            {
                vm.FilledQty = staticsDatas.m_nFilledQty;
            }
        }
        #endregion
    }
}
