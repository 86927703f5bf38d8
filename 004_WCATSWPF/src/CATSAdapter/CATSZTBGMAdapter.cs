using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;
using CATSBizManager_CSharp;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Strategy;
using WCATSWPF.ViewModel.Strategy.ZTBGM;

namespace WCATSWPF.CATSAdapter
{
    /// <summary>
    /// The single process-wide adapter of the limit-up buy strategy (StrategyType.Buy_RiseLimit):
    /// its instances are started, stopped and updated through CATSAdapterBase with the parameters
    /// that ZTBGMUtils writes and reads.
    /// </summary>
    public class CATSZTBGMAdapter
    {
        /// <summary>
        /// The strategy's algo ID on the algo server (the strategy's own code, as its folder and
        /// its short name in StrategyInstanceViewModel give it).
        /// </summary>
        public static readonly string ZTBGM_AlgoID = "ZTBGM";
        private static readonly object _mutext = new object();
        private static CATSZTBGMAdapter _instance;

        private readonly CATSAdapterBase<ZTBGMInstanceViewModel> _Adapter;

        public static CATSZTBGMAdapter GetInstance()
        {
            lock (_mutext)
            {
                if (_instance == null)
                {
                    _instance = new CATSZTBGMAdapter();
                }
                return _instance;
            }
        }

        private CATSZTBGMAdapter()
        {
            _Adapter = new CATSAdapterBase<ZTBGMInstanceViewModel>(null, InstanceUpdate, StartParams, ExecStaticUpdate);
        }

        public static void SubInstance()
        {
            GetInstance()._Adapter.SubInstance(ZTBGM_AlgoID);
        }

        public static bool DoStart(ZTBGMInstanceViewModel vm, Action<bool, string> callback = null)
        {
            return GetInstance()._Adapter.DoStartInstance(vm, callback);
        }

        public static bool DoStop(ZTBGMInstanceViewModel vm, Action<bool, string> callback = null)
        {
            return GetInstance()._Adapter.DoStopInstance(vm, callback);
        }

        private Dictionary<string, string> StartParams(ZTBGMInstanceViewModel vm)
        {
            return ZTBGMUtils.InstanceToDic(vm);
        }

        /// <summary>
        /// A server update fills the symbol and parameters; a dictionary that does not parse is
        /// logged and the instance keeps what it had.
        /// </summary>
        private void InstanceUpdate(ZTBGMInstanceViewModel vm, AlgoInstanceInfoEx info)
        {
            if (vm == null || info == null)
            {
                return;
            }
            try
            {
                ZTBGMUtils.FillInstanceFromDic(vm, info.m_Params);
            }
            catch (Exception ex)
            {
                WHelper.AppendEventLog(LogLevel.Error, "ZTBGM instance {0} parameters: {1}", info.algoInstId, ex.Message);
            }
        }

        /// <summary>
        /// The order totals of the instance are those of its execution rows merged: ordered,
        /// filled, filled amount and average price, pending and canceled; with no rows they are 0.
        /// </summary>
        private void ExecStaticUpdate(ZTBGMInstanceViewModel vm, CATSBizAlgoExecStaticUpdate staticUpdate)
        {
            if (vm == null)
            {
                return;
            }
            var view = vm.ExecStatisDataView ?? _Adapter.GetExecStatisDatasView(vm.InstanceID);
            if (view == null)
            {
                return;
            }
            IList<StrategyExecStatisDataViewModel> rows;
            lock (view.SyncObject)
            {
                rows = view.SourceCollection.Cast<StrategyExecStatisDataViewModel>().ToList();
            }
            var sum = StrategyExecStatisDataViewModel.MergeExecStatisData(rows);
            vm.OrderQty = new UICjl(sum?.OrderQty ?? 0, 100);
            vm.FilledQty = sum?.FilledQty ?? 0;
            vm.FilledAmount = sum?.FillAmount ?? 0.0;
            vm.AvgFilledPrice = sum?.AvgFilledPrice ?? new UIPrice(double.NaN);
            vm.PendingQty = sum?.PendingQty ?? 0;
            vm.CanceledQty = sum?.CancelQty ?? 0;
        }
    }
}
