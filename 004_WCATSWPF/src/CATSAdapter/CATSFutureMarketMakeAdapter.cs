/*
 * Connects the futures market-making algorithm to a shared generic `CATSAdapterBase`, reached
 * through a lazily created singleton. The base adapter calls back into this class for three
 * things: building start parameters from a view model, applying parameter pushes to a view model,
 * and handling static execution updates. `DoStart` adds one rule before it hands off to the base:
 * only one executing instance may exist per contract.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Generic;
using System.Linq;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel;
using WCATSWPF.ViewModel.Strategy.FutureMarketMake;
using WCATSWPF.ViewModel.Strategy.UniversalStrategyAPI;

namespace WCATSWPF.CATSAdapter
{
    public class CATSFutureMarketMakeAdapter
    {
        public static readonly string FutureMarketMake_AlgoID = "CommodityMarketMakingStrategy";
        private static readonly object _mutext = new object();
        private static CATSFutureMarketMakeAdapter _instance = null;
        /// <summary>
        /// The instance is created lazily inside the lock, so concurrent first callers all receive
        /// the same adapter.
        /// </summary>
        public static CATSFutureMarketMakeAdapter GetInstance()
        {
            lock (_mutext)
            {
                if (null == _instance)
                {
                    _instance = new CATSFutureMarketMakeAdapter();
                }
                return _instance;
            }
        }

        private CATSAdapterBase<FutureMarketMakeInstanceViewModel> _Adapter;

        public CATSFutureMarketMakeAdapter()
        {
            // The base adapter receives `InstanceUpdate`, `StartParams` and `ExecStaticUpdate` as
            // its second to fourth arguments; the first and fifth slots are left null.
            _Adapter = new CATSAdapterBase<FutureMarketMakeInstanceViewModel>(null, InstanceUpdate, StartParams, ExecStaticUpdate, null);
        }

        public static void SubInstance()
        {
            GetInstance()._Adapter.SubInstance(FutureMarketMake_AlgoID);
        }

        public static bool DoStart(FutureMarketMakeInstanceViewModel vm, Action<bool, string> callback = null)
        {
            // A start is refused if any known instance has the same `SymbolFull` and is
            // `Executing`. In that case the message is written to the view model and sent to the
            // callback, and `DoStartInstance` is never called. A null view model skips this check.
            if (null != vm && null != GetInstance()._Adapter.GetInstanceList().FirstOrDefault(x => x.SymbolFull == vm.SymbolFull && x.Status == StrategyStatus.Executing))
            {
                string msg = ResourcesHelper.GetResource("Res_CanTDealWithAFuturesContract", WordsType.TrailingSpace, null) + vm.SymbolFull + ResourcesHelper.GetResource("Res_LaunchMultipleMarketMakingStrategiesAtTheSameTime", WordsType.LeadingSpace, null);
                vm.Message = msg;
                callback?.Invoke(false, msg);
                return false;
            }

            return GetInstance()._Adapter.DoStartInstance(vm, callback);
        }

        public static bool DoStop(FutureMarketMakeInstanceViewModel vm, Action<bool, string> callback = null)
        {
            return GetInstance()._Adapter.DoStopInstance(vm, callback);
        }

        /// <summary>
        /// 生成创建FutureMarketMake实例需要的参数
        /// </summary>
        /// <param name="vm"></param>
        /// <returns></returns>
        private Dictionary<string, string> StartParams(FutureMarketMakeInstanceViewModel vm)
        {
            var dic1 = new Dictionary<string, string>
            {
                ["symbol"] = vm.SymbolFull,
                ["acctType"] = vm.AccountType,
                ["account"] = vm.Account
            };

            var dic2 = UniversalUtils.ConvertFutureMarketMakeParamToDic(vm.InputParam);
            // If the converted `InputParam` dictionary also contains "symbol", "acctType" or
            // "account", `ToDictionary` throws `ArgumentException` on the duplicate key instead of
            // choosing one value.
            return dic1.Concat(dic2).ToDictionary(k => k.Key, v => v.Value);
        }

        private void InstanceUpdate(FutureMarketMakeInstanceViewModel vm, AlgoInstanceInfoEx info)
        {
            if (null == vm || null == info)
            {
                return;
            }

            try
            {
                Dictionary<string, string> dic = info.m_Params;
                // Only keys present in the push overwrite view-model values; missing keys keep the
                // current ones. `int.Parse` throws on non-integer text, and the catch below then
                // leaves earlier assignments in place. For example, a valid "symbol" followed by
                // "netPosition" = "x" updates `SymbolFull`, but the positions and `InputParam`
                // stay unchanged.
                if (null != dic && dic.Count > 0)
                {
                    vm.SymbolFull = dic.ContainsKey("symbol") ? dic["symbol"] : vm.SymbolFull;
                    vm.NetPosition = dic.ContainsKey("netPosition") ? int.Parse(dic["netPosition"]) : vm.NetPosition;
                    vm.LongPosition = dic.ContainsKey("longPosition") ? int.Parse(dic["longPosition"]) : vm.LongPosition;
                    vm.ShortPosition = dic.ContainsKey("shortPosition") ? int.Parse(dic["shortPosition"]) : vm.ShortPosition;

                    UniversalUtils.FillToFutureMarketMakeParam(dic, vm.InputParam);
                }
            }
            catch (Exception ex)
            {
                WHelper.AppendEventLog(LogLevel.Error, LogShowType.ConsoleEvent, "", "remind", "Background parameter incomplete or abnormal, instance not shown,ID{0},information:{1},\n{2}", info.algoInstId, ex.Message, ex.StackTrace);
            }
        }

        private void ExecStaticUpdate(FutureMarketMakeInstanceViewModel vm, CATSBizAlgoExecStaticUpdate staticUpdate)
        {
        }
    }
}
