/*
 * Bridges the Pair3 algorithm and its view models. A lazily created singleton passes its
 * start-parameter, instance-refresh and execution-statistics methods to a CATSAdapterBase, and
 * static methods forward start, stop, pause, resume and update requests to that base. Strategy
 * settings travel as string dictionaries built from GXPair3Param and written back into it through
 * one accessor table, so starting and refreshing an instance use the same keys. Execution
 * statistics are split into a long row and a short row, then summed and netted onto the view
 * model.
 */
using CATSBizManager_CSharp;
using DynamicData;
using WCATSWPF.Helper;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Reflection;
using System.Windows;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.ViewModel;
using WCATSWPF.ViewModel.Strategy;
using WCATSWPF.ViewModel.Strategy.GXPair3;

namespace WCATSWPF.CATSAdapter
{
    public class CATSGXPair3Adapter
    {
        public const string AlgoID = "Pair3";
        public const string pnl = "pnl";
        /// <summary>
        /// Lock object for the lazy creation in GetInstance, so concurrent first calls still
        /// produce a single instance.
        /// </summary>
        static readonly object _mutext = new object();
        static CATSGXPair3Adapter _instance = null;
        CATSAdapterBase<GXPair3InstanceViewModel> _Adapter = null;

        public static CATSGXPair3Adapter GetInstance()
        {
            lock (_mutext)
            {
                if (_instance == null)
                {
                    _instance = new CATSGXPair3Adapter();
                }

                return _instance;
            }
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        private CATSGXPair3Adapter()
        {
            // The first and last arguments are null, so no instance creator or run-log predicate
            // is given to the base; the three methods named here are the ones it receives.
            _Adapter = new CATSAdapterBase<GXPair3InstanceViewModel>(
                null,
                 InstanceUpdate,
                 StartParams,
                 ExecStaticUpdate,
                 null
                 );
        }
        /// <summary>
        /// 订阅
        /// </summary>
        public static void SubInstance()
        {
            GetInstance()._Adapter.SubInstance(AlgoID);
        }

        bool ViewModelRunLogPredicate(string algoId, string instanceID, bool isStopped)
        {
            return true;
        }
        /// <summary>
        /// 启动实例
        /// </summary>
        public static bool DoStart(GXPair3InstanceViewModel vm, Action<bool, string> callback = null)
        {
            return GetInstance()._Adapter.DoStartInstance(vm, callback);
        }

        /// <summary>
        /// 停止实例
        /// </summary>
        public static bool DoStop(GXPair3InstanceViewModel vm, Action<bool, string> callback = null)
        {
            return GetInstance()._Adapter.DoStopInstance(vm, callback);
        }
        /// <summary>
        /// 恢复实例
        /// </summary>
        public static bool DoResume(GXPair3InstanceViewModel vm)
        {
            return GetInstance()._Adapter.DoResumeInstance(vm, null);
        }
        /// <summary>
        /// 暂停实例
        /// </summary>
        public static bool DoPause(GXPair3InstanceViewModel vm)
        {
            return GetInstance()._Adapter.DoPauseInstance(vm, null);
        }
        /// <summary>
        /// 更新实例
        /// </summary>
        public static void DoUpdate(GXPair3InstanceViewModel vm, Dictionary<string, string> param, Action<bool, string> callback = null)
        {
            GetInstance()._Adapter.DoUpdateInstance(vm, param, callback);
        }
        /// <summary>
        /// 启动参数设置
        /// </summary>
        Dictionary<string, string> StartParams(GXPair3InstanceViewModel vm)
        {
            // The start request carries exactly the keys registered in _accessor and nothing else.
            var dic = ParamToDic(vm.Param);

            return dic;
        }
        /// <summary>
        /// 实例信息刷新
        /// </summary>
        void InstanceUpdate(GXPair3InstanceViewModel vm, AlgoInstanceInfoEx info)
        {
            // If either argument is missing there is nothing to copy, so the view model is left as
            // it is.
            if (vm == null || info == null)
            {
                return;
            }

            try
            {
                var param = info.m_Params;

                // An empty or absent parameter map leaves every field unchanged, including
                // CurrentPnl.
                if (param != null && param.Count > 0)
                {
                    // A missing pnl key keeps the previous value; a present one is converted with
                    // -1 passed as the fallback.
                    vm.CurrentPnl = param.ContainsKey(pnl) ? param[pnl].ToDouble(-1) : vm.CurrentPnl;

                    FillParamFromDic(param, vm.Param);

                    // Runs after both the pnl and the parameters are refreshed, so the profit rate
                    // is computed from the new values.
                    vm.UpdateProfitRate();
                }

            }
            catch (Exception ex)
            {
                // Conversion errors are logged with the instance id rather than rethrown; fields
                // assigned before the failure keep their new values.
                WHelper.AppendEventLog(LogLevel.Error, LogShowType.ConsoleEvent, "", "remind", "Background parameter incomplete or abnormal, instance not shown,ID{0},information:{1},\n{2}", info.algoInstId, ex.Message, ex.StackTrace);
            }
        }

        void ExecStaticUpdate(GXPair3InstanceViewModel vm,CATSBizAlgoExecStaticUpdate staticUpdate)
        {
            if(vm == null)
            {
                return;
            }

            // Uses the view already bound to the view model, and asks the base for the instance's
            // view by InstanceID only when none is bound.
            SyncNeedListCollecitonView datas = vm.ExecStatisDataView == null ? _Adapter.GetExecStatisDatasView(vm.InstanceID) : vm.ExecStatisDataView;

            StrategyExecStatisDataViewModel longData = null, shortData = null;
            if(datas != null) 
            {
                IList<StrategyExecStatisDataViewModel> list = null;
                // The rows are copied to a list while the view's SyncObject is held, so the
                // searches below run on a snapshot outside the lock.
                lock (datas.SyncObject)
                {
                    list = datas.SourceCollection.Cast<StrategyExecStatisDataViewModel>().ToList(); ;
                }

                // Only the first buy-side row counts as long and the first row of any other side
                // counts as short; further rows on the same side are ignored.
                longData = list.FirstOrDefault(x => WHelper.IsBuyTradeSide(x.Tradeside));
                shortData = list.FirstOrDefault(x => !WHelper.IsBuyTradeSide(x.Tradeside));
            }

            // A side with no row contributes zero to every figure, including the average price.
            vm.FilledQtyLong = longData?.FilledQty ?? 0;
            vm.FilledAmtLong = longData?.FillAmount ?? 0;
            vm.FilledAvgPriceLong = longData?.AvgFilledPrice?.Value ?? 0;

            vm.FilledQtyShort = shortData?.FilledQty ?? 0;
            vm.FilledAmtShort = shortData?.FillAmount ?? 0;
            vm.FilledAvgPriceShort = shortData?.AvgFilledPrice?.Value ?? 0;

            // Net values are long minus short: 500 bought and 300 sold give a net of 200.
            vm.NetFilledQty = vm.FilledQtyLong - vm.FilledQtyShort;
            vm.NetFilledAmt = vm.FilledAmtLong - vm.FilledAmtShort;
            vm.OrderCount = (longData?.OrderCount ?? 0) + (shortData?.OrderCount ?? 0);
            vm.RejectCount = (longData?.RejectCount ?? 0) + (shortData?.RejectCount ?? 0);
            vm.CancelCount = (longData?.CancelCount ?? 0) + (shortData?.CancelCount ?? 0);
            // Cancels are measured against accepted orders: 10 orders, 2 rejects and 4 cancels
            // give 4 / (10 - 2) = 0.5; with no accepted orders the ratio is set to 0 instead of
            // dividing by zero.
            vm.CancelPercent = (vm.OrderCount - vm.RejectCount) > 0 ? vm.CancelCount / (double)(vm.OrderCount - vm.RejectCount) : 0;

            vm.UpdateProfitRate();
        }


        /// <summary>
        /// Links each GXPair3Param member to its dictionary key. Entries without converters copy
        /// the string unchanged; the others give a pair of converters, one that formats the value
        /// for sending and one that parses it back.
        /// </summary>
        static readonly WCATSWPF.Helper.AccessorHelper.Accessor<GXPair3Param, string> _accessor = AccessorHelper.Register<GXPair3Param, string>(accessors =>
        {
            // The per-leg account fields use keys tagged @Buy or @Sell, one pair for each leg.
            accessors.Add(p => p._AcctTypeLong, "acctType@Buy");
            accessors.Add(p => p._AcctLong, "account@Buy");
            accessors.Add(p => p._AcctTypeShort, "acctType@Sell");
            accessors.Add(p => p._AcctShort, "account@Sell");

            accessors.Add(p => p.TradeSideLong, "tradeSide@Buy");
            accessors.Add(p => p.TradeSideShort, "tradeSide@Sell");


            accessors.Add(p => p.SymbolFull, "symbol");

            accessors.Add(p => p.TargetQty, "targetVol", p => p.ToString(), p => p.ToInt(-1));

            accessors.Add(p => p.TradingMode, "tradingMode", p => p.ToString(), p => EnumHelper.ToEnum<TradingMode>(p));
            accessors.Add(p => p.TargetRate, "participateRate", p => p.ToString(), p => p.ToDouble(-1));

            // The style is sent as its integer value and read back by casting the parsed integer,
            // with -1 passed as the fallback.
            accessors.Add(p => p.TradingStyle, "tradingStyle", p => EnumHelper.EnumToIntStr(p), p => (TradingStyle)p.ToInt(-1));
            accessors.Add(p => p.MaxExposureQty, "maxExposureQty", p => p.ToString(), p => p.ToInt(-1));

            accessors.Add(p => p.MaxLoss, "maxLossAmt", p => p.ToString(), p => p.ToDouble(-1));

            // Times are sent as HHmmss, so 09:30:00 becomes "093000" and only the time of day is
            // written.
            accessors.Add(p => p.StartTime, "beginTime", p => p.ToString("HHmmss"), p => WHelper.ToDateTime(p, null));
            accessors.Add(p => p.EndTime, "endTime", p => p.ToString("HHmmss"), p => WHelper.ToDateTime(p, null));


            // AcctTypeLong and AcctLong are also sent under the plain acctType and acct keys, in
            // addition to the tagged keys above.
            accessors.Add(p => p.AcctTypeLong, "acctType");
            accessors.Add(p => p.AcctLong, "acct");

        });

        /// <summary>
        /// Produces one entry per registered member; a null param yields an empty dictionary, not
        /// null.
        /// </summary>
        public static Dictionary<string, string> ParamToDic(GXPair3Param param)
        {
            Dictionary<string, string> dic = new Dictionary<string, string>();

            if (param == null)
            {
                return dic;
            }

            var keys = _accessor.Get().Members;

            foreach (var item in keys)
            {
                dic[item.Data] = item.GetMethod(param);
            }

            return dic;
        }

        /// <summary>
        /// 注意:不同的算法需要的Param是不同的.需要在这个预设算法里实现.
        /// </summary>
        public static void FillParamFromDic(Dictionary<string, string> dic, GXPair3Param param)
        {
            if (dic == null || param == null)
            {
                return;
            }

            var keys = _accessor.Get().Members;

            foreach (var item in keys)
            {
                // Only keys present in the dictionary are written, so a partial dictionary leaves
                // the other members at their current values.
                if (dic.TryGetValue(item.Data, out var val))
                {
                    item.SetMethod(param, val);
                }
            }

            // Runs after every member is filled, so the account settings and descriptions of both
            // legs are rebuilt from their final type and account values.
            param.SetAccountLong(param.AcctTypeLong, param.AcctLong);

            param.SetAccountShort(param.AcctTypeShort, param.AcctShort);

            param.AcctShortDesc = param.GetAccountDesc(param.AcctTypeShort, param.AcctShort);

            param.AcctLongDesc = param.GetAccountDesc(param.AcctTypeLong, param.AcctLong);
        }
    }
}
