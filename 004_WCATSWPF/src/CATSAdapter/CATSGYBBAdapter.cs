/*
 * Adapts the GYBB buy-back strategy to its view models. A lazily created singleton passes creator,
 * refresh, start-parameter, statistics and run-log methods to a CATSAdapterBase, and static
 * methods forward lifecycle requests to it. Settings are exchanged as string dictionaries with the
 * fixed keys declared below: ParamToDic writes them from GYBBParam and FillParamFromDic reads them
 * back. Account type, account and symbol live on the view model rather than on GYBBParam, so
 * StartParams adds them to the outgoing dictionary and InstanceUpdate copies them back separately.
 */
using CATSBizManager_CSharp;
using WCATSWPF.Helper;
using System;
using System.Collections.Generic;
using System.Linq;
using WCATSWPF.ViewModel.Strategy.GYBB;
using WCATSWPF.ViewModel;
using WCATSWPF.ViewModel.Strategy;
using WCATSWPF.Common;
using WCATSWPF.Const;

namespace WCATSWPF.CATSAdapter
{
    public class CATSGYBBAdapter
    {
        public static readonly string GYBB_AlgoID = "GYBBStrategy";
        static readonly object _mutext = new object();
        static CATSGYBBAdapter _instance = null;
        CATSAdapterBase<GYBBInstanceViewModel> _Adapter = null;

        /// <summary>
        /// 存储一些字段.
        /// </summary>
        public static readonly string _AcctTypeKey = "acctType";
        /// <summary>
        /// The outgoing and incoming dictionaries share these keys, so renaming one changes both
        /// what is sent and what is looked up.
        /// </summary>
        public static readonly string _AcctKey = "acct";
        public static readonly string _SymbolKey = "symbol";
        public static readonly string _TargetQtyKey = "targetQty";
        public static readonly string _TypeKey = "buybackType";
        public static readonly string _BeginDateKey = "beginDate";
        public static readonly string _EndDateKey = "endDate";

        /// <summary>
        /// Price and grid keys; these are the only ones ParamToDic produces when asked for
        /// updatable parameters only.
        /// </summary>
        public static readonly string _UpLimitPriceKey = "upLimitPrice";
        public static readonly string _GridHighKey = "gridHigh";
        public static readonly string _GridLowKey = "gridLow";
        public static readonly string _GridNumKey = "gridNum";
        public static readonly string _GridStyleKey = "gridStyle";
        public static readonly string _GridPriceSequenceKey = "gridPriceSequence";
        public static readonly string _GridQtySequenceKey = "gridQtySequence";

        /// <summary>
        /// Sent only for equal grids, in place of the two sequence keys above.
        /// </summary>
        public static readonly string _GridTodayTargetQtyKey = "gridTodayTargetQty";

        public static CATSGYBBAdapter GetInstance()
        {
            lock (_mutext)
            {
                if (_instance == null)
                {
                    _instance = new CATSGYBBAdapter();
                }

                return _instance;
            }
          
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        private CATSGYBBAdapter()
        {
            _Adapter = new CATSAdapterBase<GYBBInstanceViewModel>(
                InstanceCreator,
                 InstanceUpdate,
                 StartParams,
                 ExecStaticUpdate,
                 ViewModelRunLogPredicate
                 );
        }
        /// <summary>
        /// 创建vm对应实例
        /// </summary>
        GYBBInstanceViewModel InstanceCreator(AlgoInstanceInfoEx info)
        {
            // The info argument is not consulted; every new view model starts as an empty GYBB
            // instance.
            return new GYBBInstanceViewModel(StrategyType.GYBB);
        }
        /// <summary>
        /// 订阅
        /// </summary>
        public static void SubInstance()
        {
            GetInstance()._Adapter.SubInstance(GYBB_AlgoID);
        }

        bool ViewModelRunLogPredicate(string algoId, string instanceID, bool isStopped)
        {
            return true;
        }
        /// <summary>
        /// 启动实例
        /// </summary>
        public static bool DoStart(GYBBInstanceViewModel vm, Action<bool, string> callback = null)
        {
            return GetInstance()._Adapter.DoStartInstance(vm, callback);
        }

        /// <summary>
        /// 停止实例
        /// </summary>
        public static bool DoStop(GYBBInstanceViewModel vm, Action<bool, string> callback = null)
        {
            return GetInstance()._Adapter.DoStopInstance(vm, callback);
        }
        /// <summary>
        /// 恢复实例
        /// </summary>
        public static bool DoResume(GYBBInstanceViewModel vm)
        {
            return GetInstance()._Adapter.DoResumeInstance(vm, null);
        }
        /// <summary>
        /// 暂停实例
        /// </summary>
        public static bool DoPause(GYBBInstanceViewModel vm)
        {
            return GetInstance()._Adapter.DoPauseInstance(vm, null);
        }
        /// <summary>
        /// 更新实例
        /// </summary>
        public static void DoUpdate(GYBBInstanceViewModel vm, Dictionary<string, string> param, Action<bool, string> callback = null)
        {
            GetInstance()._Adapter.DoUpdateInstance(vm, param, callback);
        }
        /// <summary>
        /// 启动参数设置
        /// </summary>
        Dictionary<string, string> StartParams(GYBBInstanceViewModel vm)
        {
            // Account and symbol are added after ParamToDic, so the start request takes them from
            // the view model; the full parameter set is sent, not just the updatable part.
            var dic = ParamToDic(vm.Param);
            dic[_AcctTypeKey] = vm.AccountType;
            dic[_AcctKey] = vm.Account;
            dic[_SymbolKey] = vm.SymbolFull;

            return dic;
        }
        /// <summary>
        /// 实例信息刷新
        /// </summary>
        void InstanceUpdate(GYBBInstanceViewModel vm, AlgoInstanceInfoEx info)
        {
            if (vm == null || info == null)
            {
                return;
            }

            try
            {
                var param = info.m_Params;
                // An empty or absent map leaves the view model unchanged.
                if (param != null && param.Count > 0)
                {
                    // Each of these three keys is optional; a missing one keeps the value already
                    // on the view model.
                    vm.AccountType = param.ContainsKey(_AcctTypeKey) ? param[_AcctTypeKey] : vm.AccountType;
                    vm.Account = param.ContainsKey(_AcctKey) ? param[_AcctKey] : vm.Account;
                    vm.SymbolFull = param.ContainsKey(_SymbolKey) ? param[_SymbolKey] : vm.SymbolFull;

                    FillParamFromDic(param, vm.Param);
                }
            }
            catch (Exception ex)
            {
                // Failures are logged with the instance id instead of being rethrown, and anything
                // assigned before the exception stays applied.
                WHelper.AppendEventLog(LogLevel.Error, LogShowType.ConsoleEvent, "", "remind", "Background parameter incomplete or abnormal, instance not shown,ID{0},information:{1},\n{2}", info.algoInstId, ex.Message, ex.StackTrace);
            }
        }

        void ExecStaticUpdate(GYBBInstanceViewModel vm,CATSBizAlgoExecStaticUpdate staticUpdate)
        {
            if(vm == null)
            {
                return;
            }

            // Uses the view already bound to the view model, and asks the base by InstanceID only
            // when none is bound.
            SyncNeedListCollecitonView datas = vm.ExecStatisDataView == null ?  _Adapter.GetExecStatisDatasView(vm.InstanceID) : vm.ExecStatisDataView;

            if(datas != null)
            {
                IList<StrategyExecStatisDataViewModel> list = null;
                // The rows are copied while the view's SyncObject is held, so no other holder of
                // that lock can change the collection during the copy.
                lock (datas.SyncObject)
                {
                    list = datas.SourceCollection.Cast<StrategyExecStatisDataViewModel>().ToList(); ;
                }
            }
        }

        /// <summary>
        /// When justUpdateableParams is true, the dates, buy-back type and target quantity are left
        /// out and only price and grid keys are produced; a null param gives an empty dictionary.
        /// </summary>
        public static Dictionary<string, string> ParamToDic(GYBBParam param,bool justUpdateableParams = false)
        {
            Dictionary<string, string> dic = new Dictionary<string, string>();
            if (param != null)
            {
                if (!justUpdateableParams)
                {
                    // Dates are sent as yyyyMMdd, so only the calendar day goes out and the time
                    // of day is dropped.
                    dic[_BeginDateKey] = param.BeginDate.ToString("yyyyMMdd");
                    dic[_EndDateKey] = param.EndDate.ToString("yyyyMMdd");
                    dic[_TypeKey] = param.Type;
                    dic[_TargetQtyKey] = param.TargetQty.ToString();
                }

                dic[_UpLimitPriceKey] = param.UpLimitPrice.ToString();
                dic[_GridHighKey] = param.GridHigh.ToString();
                dic[_GridLowKey] = param.GridLow.ToString();
                dic[_GridNumKey] = param.GridNum.ToString();
                dic[_GridStyleKey] = param.Style;
                // An equal grid sends a single quantity under the today-target key; any other grid
                // sends its price and quantity sequences as stored strings, so one dictionary
                // never holds both forms.
                if (param.IsEqualGrid)
                {
                    dic[_GridTodayTargetQtyKey] = param.BuyBackQty.ToString();
                }
                else
                {
                    dic[_GridPriceSequenceKey] = param.OtherPriceNode;
                    dic[_GridQtySequenceKey] = param.AlgoQty;
                }
            }
            return dic;
        }

        /// <summary>
        /// 注意:不同的算法需要的Param是不同的.需要在这个预设算法里实现.
        /// </summary>
        public static void FillParamFromDic(Dictionary<string, string> dic, GYBBParam param)
        {
            if (dic != null && param != null)
            {
                // Dates are parsed with WHelper.ToDateTime, which receives the fixed "930" as its
                // first argument and the stored date string as its second.
                param.BeginDate = dic.ContainsKey(_BeginDateKey) ? WHelper.ToDateTime("930", dic[_BeginDateKey]) : param.BeginDate;
                param.EndDate = dic.ContainsKey(_EndDateKey) ? WHelper.ToDateTime("930", dic[_EndDateKey]) : param.EndDate;
                // Every key is optional: an absent key keeps the current value, so a partial
                // dictionary changes only what it contains.
                param.Type = dic.ContainsKey(_TypeKey) ? dic[_TypeKey] : param.Type;
                // The conversions use different fallbacks: 0 for target quantity, up-limit price
                // and today's target quantity, and -1 for grid high, grid low and grid count.
                param.TargetQty = dic.ContainsKey(_TargetQtyKey) ? dic[_TargetQtyKey].ToInt(0) : param.TargetQty;

                param.UpLimitPrice = dic.ContainsKey(_UpLimitPriceKey) ? dic[_UpLimitPriceKey].ToDouble(0) : param.UpLimitPrice;
                param.GridHigh = dic.ContainsKey(_GridHighKey) ? dic[_GridHighKey].ToDouble(-1) : param.GridHigh;
                param.GridLow = dic.ContainsKey(_GridLowKey) ? dic[_GridLowKey].ToDouble(-1) : param.GridLow;
                param.GridNum = dic.ContainsKey(_GridNumKey) ? dic[_GridNumKey].ToInt(-1) : param.GridNum;
                // Both grid forms are read whenever their keys are present; IsEqualGrid is not
                // assigned directly in this method.
                param.OtherPriceNode = dic.ContainsKey(_GridPriceSequenceKey) ? dic[_GridPriceSequenceKey] : param.OtherPriceNode;
                param.AlgoQty = dic.ContainsKey(_GridQtySequenceKey) ? dic[_GridQtySequenceKey] : param.AlgoQty;
                param.Style = dic.ContainsKey(_GridStyleKey) ? dic[_GridStyleKey] : param.Style;
                param.BuyBackQty = dic.ContainsKey(_GridTodayTargetQtyKey) ? dic[_GridTodayTargetQtyKey].ToInt(0) : param.BuyBackQty;
            }
        }
    }
}
