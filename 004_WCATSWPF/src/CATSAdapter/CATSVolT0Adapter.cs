/*
 * Bridges the VolT0 algorithm's back end and its WPF view models through one shared
 * CATSAdapterBase. Static entry points fetch the lazily built singleton and forward start, stop,
 * pause, resume, update and subscribe calls to that base. The base calls back into StartParams,
 * InstanceUpdate and ExecStaticUpdate. ParamToDic flattens VolT0Param into string keys, and
 * FillParamFromDic writes incoming maps back using the same key constants, so both directions must
 * change together. Execution statistics are read from the instance's statistics view and folded
 * into long, short and net figures.
 */
#region

using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using CATSBizManager_CSharp;
using Microsoft.Win32;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel;
using WCATSWPF.ViewModel.Strategy;
using WCATSWPF.ViewModel.Strategy.VolT0;

#endregion

namespace WCATSWPF.CATSAdapter
{
    public class CATSVolT0Adapter
    {
        #region SingleInstance

        /// <summary>
        /// Algorithm id handed to the base when SubInstance subscribes.
        /// </summary>
        public static readonly string VolT0_AlgoID = "VolT0";

        private static CATSVolT0Adapter _instance;
        private static readonly object _mutext = new object();

        /// <summary>
        /// The instance is created on the first call. The lock makes concurrent first calls share
        /// one object, and it is also taken on every later call.
        /// </summary>
        public static CATSVolT0Adapter GetInstance()
        {
            lock(_mutext)
            {
                if(_instance == null)
                {
                    _instance = new CATSVolT0Adapter();
                }

                return _instance;
            }
        }

        private CATSVolT0Adapter()
        {
            // The first argument, where the ZDGPMR adapter passes an instance creator, is null
            // here. The three delegates are the callbacks for building start parameters, applying
            // instance updates and applying execution statistics.
            _Adapter = new CATSAdapterBase<VolT0InstanceViewModel>(null,
                new ViewModelInstanceUpdate<VolT0InstanceViewModel>(InstanceUpdate),
                new ViewModelAlgoFieldParams<VolT0InstanceViewModel>(StartParams),
                new ViewModelExecStaticUpdate<VolT0InstanceViewModel>(ExecStaticUpdate));
        }
        #endregion

        #region Algo CallBack
        /// <summary>
        /// Every static Do method and SubInstance goes through this single field of the singleton.
        /// </summary>
        private CATSAdapterBase<VolT0InstanceViewModel> _Adapter;
        /// <summary>
        /// Subscribe algorithm
        /// </summary>
        public static void SubInstance()
        {
            GetInstance()._Adapter.SubInstance(VolT0_AlgoID);
        }

        private bool ViewModelRunLogPredicate(string algoId, string instanceID, bool isStopped)
        {
            return true;
        }

        public static bool DoStart(VolT0InstanceViewModel vm, Action<bool, string> callback = null)
        {
            return GetInstance()._Adapter.DoStartInstance(vm, callback);
        }

        public static bool DoStop(VolT0InstanceViewModel vm, Action<bool, string> callback = null)
        {
            return GetInstance()._Adapter.DoStopInstance(vm, callback);
        }

        public static bool DoResume(VolT0InstanceViewModel vm)
        {
            return GetInstance()._Adapter.DoResumeInstance(vm);
        }

        public static bool DoPause(VolT0InstanceViewModel vm)
        {
            return GetInstance()._Adapter.DoPauseInstance(vm);
        }

        /// <summary>
        /// Unlike DoStart, this map is not built by ParamToDic, so the caller supplies the keys and
        /// values directly.
        /// </summary>
        public static void DoUpdate(VolT0InstanceViewModel vm, Dictionary<string, string> param, Action<bool, string> callback = null)
        {
            GetInstance()._Adapter.DoUpdateInstance(vm, param, callback);
        }
        #region Param convert
        /// <summary>
        /// Key names shared by ParamToDic, FillParamFromDic and InstanceUpdate. Renaming one
        /// changes both the outgoing map and how incoming maps are read.
        /// </summary>
        public static readonly string _AcctTypeLongKey = "acctTypeLong";
        public static readonly string _AcctLongKey = "acctLong";
        public static readonly string _AcctTypeShortKey = "acctTypeShort";
        public static readonly string _AcctShortKey = "acctShort";
        public static readonly string _TradeSideLongKey = "tradeSideLong";
        public static readonly string _TradeSideShortKey = "tradeSideShort";
        public static readonly string _SymbolKey = "symbol";
        public static readonly string _TargetAmtKey = "targetAmt";
        public static readonly string _TargetQtyKey = "targetQty";
        public static readonly string _TargetRateKey = "targetRate";
        public static readonly string _MaxNetQtyKey = "maxNetQty";
        public static readonly string _MaxLossKey = "maxLoss";
        public static readonly string _TradingStyleKey = "tradingStyle";
        public static readonly string _NotSellOnLLAndBuyOnHLKey = "notSellOnLLAndBuyOnHL";
        public static readonly string _StartTimeKey = "startTime";
        public static readonly string _EndTimeKey = "endTime";
        public static readonly string _PnlKey = "pnl";

        public static readonly string _stockAcctShortKey = "stockAcctShort";
        public static readonly string _stockAcctLongKey = "stockAcctLong";
        public static readonly string _AcctTypeKeyForInstruction = "acctType";
        public static readonly string _AcctKeyForInstruction = "acct";

        /// <summary>
        /// Called through the base at start. A null vm.Param yields an empty map because ParamToDic
        /// returns early.
        /// </summary>
        private Dictionary<string, string> StartParams(VolT0InstanceViewModel vm)
        {
            Dictionary<string, string> pms = ParamToDic(vm.Param);
            return pms;
        }

        /// <summary>
        /// For a non-null param, every key is written unconditionally except the target pair, so
        /// the account, side, symbol, rate, limit, style and time keys are always present.
        /// </summary>
        public static Dictionary<string, string> ParamToDic(VolT0Param param)
        {
            Dictionary<string, string> pms = new Dictionary<string, string>();
            if(param == null)
                return pms;

            pms[_AcctTypeLongKey] = param.AcctTypeLong;
            pms[_AcctLongKey] = param.AcctLong;
            pms[_AcctTypeShortKey] = param.AcctTypeShort;
            pms[_AcctShortKey] = param.AcctShort;
            pms[_TradeSideLongKey] = param.TradeSideLong;
            pms[_TradeSideShortKey] = param.TradeSideShort;
            pms[_SymbolKey] = param.SymbolFull;
            pms[_TargetRateKey] = param.TargetRate.ToString();
            // Amount wins over quantity and at most one is sent. TargetAmt 0 with TargetQty 500
            // gives only targetQty "500". TargetAmt 20000 with TargetQty 500 gives only targetAmt.
            // If neither is positive, both keys are absent.
            if(param.TargetAmt > 0)
            {
                pms[_TargetAmtKey] = param.TargetAmt.ToString();
            }
            else if(param.TargetQty > 0)
            {
                pms[_TargetQtyKey] = param.TargetQty.ToString();
            }

            pms[_MaxNetQtyKey] = param.MaxNetQty.ToString();
            pms[_MaxLossKey] = param.MaxLoss.ToString();
            pms[_TradingStyleKey] = param.TradingStyle;
            // bool.ToString gives "True" or "False", lowered here to "true" or "false".
            pms[_NotSellOnLLAndBuyOnHLKey] = param.IsNotSellOnLLAndBuyOnHL.ToString().ToLower();
            // Only the time of day is kept, e.g. 09:30:05 becomes "093005"; the date part is
            // dropped.
            pms[_StartTimeKey] = param.StartTime.ToString("HHmmss");
            pms[_EndTimeKey] = param.EndTime.ToString("HHmmss");

            pms[_stockAcctShortKey] = param.StockAcctShort;
            pms[_stockAcctLongKey] = param.StockAcctLong;
            pms[_AcctTypeKeyForInstruction] = param.AcctTypeLong; //for write record only
            pms[_AcctKeyForInstruction] = param.AcctLong;       //for write record only

            return pms;
        }
        /// <summary>
        /// restore viewmodel parameters from algo background enging
        /// </summary>
        /// <param name="dic"></param>
        /// <param name="param"></param>
        public static void FillParamFromDic(Dictionary<string, string> dic, VolT0Param param)
        {
            if(dic == null || param == null)
                return;

            // Every field keeps its current value when its key is absent, so a partial map updates
            // only what it carries. Account type and account are read separately and then set
            // together, so a missing type pairs the current type with the new account.
            string acctTypeLong = dic.ContainsKey(_AcctTypeLongKey) ? dic[_AcctTypeLongKey] : param.AcctTypeLong;
            string acctLong = dic.ContainsKey(_AcctLongKey) ? dic[_AcctLongKey] : param.AcctLong;
            param.SetAccountLong(acctTypeLong, acctLong);
            string acctTypeShort = dic.ContainsKey(_AcctTypeShortKey) ? dic[_AcctTypeShortKey] : param.AcctTypeShort;
            string acctShort = dic.ContainsKey(_AcctShortKey) ? dic[_AcctShortKey] : param.AcctShort;
            param.SetAccountShort(acctTypeShort, acctShort);

            param.TradeSideLong = dic.ContainsKey(_TradeSideLongKey) ? dic[_TradeSideLongKey] : param.TradeSideLong;
            param.TradeSideShort = dic.ContainsKey(_TradeSideShortKey) ? dic[_TradeSideShortKey] : param.TradeSideShort;
            param.SymbolFull = dic.ContainsKey(_SymbolKey) ? dic[_SymbolKey] : param.SymbolFull;
            param.TargetRate = dic.ContainsKey(_TargetRateKey) ? dic[_TargetRateKey].ToDouble(-1) : param.TargetRate;
            // TargetAmt and TargetQty are each read on their own, even though ParamToDic sends
            // only one of them, so the unsent one keeps its current value.
            param.TargetAmt = dic.ContainsKey(_TargetAmtKey) ? dic[_TargetAmtKey].ToDouble(-1) : param.TargetAmt;
            param.TargetQty = dic.ContainsKey(_TargetQtyKey) ? dic[_TargetQtyKey].ToInt(-1) : param.TargetQty;
            param.MaxNetQty = dic.ContainsKey(_MaxNetQtyKey) ? dic[_MaxNetQtyKey].ToInt(-1) : param.MaxNetQty;
            param.MaxLoss = dic.ContainsKey(_MaxLossKey) ? dic[_MaxLossKey].ToDouble(-1) : param.MaxLoss;
            param.TradingStyle = dic.ContainsKey(_TradingStyleKey) ? dic[_TradingStyleKey] : param.TradingStyle;
            param.IsNotSellOnLLAndBuyOnHL = dic.ContainsKey(_NotSellOnLLAndBuyOnHLKey)
                ? dic[_NotSellOnLLAndBuyOnHLKey].ToBoolean()
                : param.IsNotSellOnLLAndBuyOnHL;
            param.StartTime = dic.ContainsKey(_StartTimeKey) ? dic[_StartTimeKey].ToDateTime() : param.StartTime;
            param.EndTime = dic.ContainsKey(_EndTimeKey) ? dic[_EndTimeKey].ToDateTime() : param.EndTime;

            // This must follow the symbol assignment above: the exchange is taken from the
            // possibly new SymbolFull, and both stock accounts are set against it.
            string exchange = param.SymbolFull.ExtractExchange();
            string stockAcctShort = dic.ContainsKey(_stockAcctShortKey) ? dic[_stockAcctShortKey] : param.StockAcctShort;
            param.SetStockAccountShort(exchange, stockAcctShort);
            string stockAcctLong = dic.ContainsKey(_stockAcctLongKey) ? dic[_stockAcctLongKey] : param.StockAcctLong;
            param.SetStockAccountLong(exchange, stockAcctLong);
        }

        #endregion

        /// <summary>
        /// Pnl is taken first and UpdateProfitRate runs last, so the rate is computed from the new
        /// pnl and the refreshed parameters.
        /// </summary>
        private void InstanceUpdate(VolT0InstanceViewModel vm, AlgoInstanceInfoEx info)
        {
            if(vm == null || info == null)
                return;

            try
            {
                var pms = info.m_Params;
                // A null or empty map leaves the view model unchanged.
                if(pms != null && pms.Count > 0)
                {
                    vm.CurrentPnl = pms.ContainsKey(_PnlKey) ? pms[_PnlKey].ToDouble(-1) : vm.CurrentPnl;
                    FillParamFromDic(pms, vm.Param);
                    vm.UpdateProfitRate();
                }
            }
            catch(Exception ex)
            {
                // Any exception from conversion or setters is logged with the instance id and
                // swallowed, so fields assigned before the failure stay updated.
                WHelper.AppendEventLog(LogLevel.Error, LogShowType.ConsoleEvent, "", "remind",
                    "Background parameter incomplete or abnormal, instance not shown,ID{0},information:{1},\n{2}",
                    info.algoInstId, ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// The figures come from the instance's execution-statistics view, not from staticUpdate.
        /// The vm's own view is used when set; otherwise the base looks one up by InstanceID.
        /// </summary>
        private void ExecStaticUpdate(VolT0InstanceViewModel vm, CATSBizAlgoExecStaticUpdate staticUpdate)
        {
            if(vm == null)
                return;

            SyncNeedListCollecitonView view = vm.ExecStatisDataView == null
                                                  ? _Adapter.GetExecStatisDatasView(vm.InstanceID)
                                                  : vm.ExecStatisDataView;
            StrategyExecStatisDataViewModel buyData = null;    //use buyData for long
            StrategyExecStatisDataViewModel sellData = null;   //use selldata for short

            if(view != null)
            {
                IList<StrategyExecStatisDataViewModel> execDatas = null;
                // The rows are copied under the view's sync lock, so the searches below run on a
                // snapshot rather than on the live source collection.
                lock(view.SyncObject)
                {
                    execDatas =
                        view.SourceCollection.Cast<StrategyExecStatisDataViewModel>().ToList();
                }
                // The first buy-side row feeds the long figures and the first row of any other
                // side feeds the short ones; further rows of the same side are not counted.
                buyData = execDatas.FirstOrDefault(x => x.Tradeside.IsBuyTradeSide());
                sellData = execDatas.FirstOrDefault(x => !x.Tradeside.IsBuyTradeSide());
            }
            // A missing row or missing average price yields zeros, so with no view every filled
            // figure becomes 0.
            vm.FilledQtyLong = buyData?.FilledQty ?? 0;
            vm.FilledAmtLong = buyData?.FillAmount ?? 0;
            vm.FilledAvgPriceLong = buyData?.AvgFilledPrice?.Value ?? 0;

            vm.FilledQtyShort = sellData?.FilledQty ?? 0;
            vm.FilledAmtShort = sellData?.FillAmount ?? 0;
            vm.FilledAvgPriceShort = sellData?.AvgFilledPrice?.Value ?? 0;

            // Net is long minus short, e.g. 1000 bought and 400 sold gives NetFilledQty 600.
            vm.NetFilledQty = vm.FilledQtyLong - vm.FilledQtyShort;
            vm.NetFilledAmt = vm.FilledAmtLong - vm.FilledAmtShort;

            vm.OrderCount = (buyData?.OrderCount ?? 0) + (sellData?.OrderCount ?? 0);
            vm.RejectCount = (buyData?.RejectCount ?? 0) + (sellData?.RejectCount ?? 0);
            vm.CancelCount = (buyData?.CancelCount ?? 0) + (sellData?.CancelCount ?? 0);
            // Cancels are measured against orders that were not rejected: 10 orders, 2 rejects and
            // 4 cancels give 4 / 8 = 0.5. When orders minus rejects is 0 or less, the percent is 0
            // instead of dividing by zero.
            vm.CancelPercent = (vm.OrderCount - vm.RejectCount) > 0 ? (double)vm.CancelCount / (vm.OrderCount - vm.RejectCount) : 0;
            vm.UpdateProfitRate();
        }
        #endregion
    }
}
