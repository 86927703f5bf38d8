/*
 * Bridges TTrade strategy instances in the UI to the shared CATSAdapterBase through one lazily
 * created instance. The static entry points (subscribe, start, stop, pause, resume, update) fetch
 * that instance and forward the view model to the base adapter. In the other direction, the base
 * adapter calls three private callbacks handed over in the constructor. One builds the start
 * parameter dictionary, one copies server parameters back onto a view model, and one folds
 * execution statistics into per-symbol long and short summaries. ParamToDic and FillParamFromDic
 * use the same keys to carry the start and end times in both directions.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using WCATSWPF.Common;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel;
using WCATSWPF.ViewModel.Strategy;
using WCATSWPF.ViewModel.Strategy.TTrade;
using static WCATSWPF.Common.Helpers;

namespace WCATSWPF.CATSAdapter
{
    public class CATSTTradeAdapter
    {
        /// <summary>
        /// Created once by GetInstance, and every static entry point goes through it, so the
        /// callbacks registered in the constructor belong to this single object.
        /// </summary>
        private static CATSTTradeAdapter _instance;
        /// <summary>
        /// Guards the check-and-create in GetInstance so that two threads calling it at once cannot
        /// each build their own base adapter.
        /// </summary>
        private static readonly object _mutext = new object();
        private CATSAdapterBase<TTradeInstanceViewModel> _Adapter;
        /// <summary>
        ///     TTrade
        /// </summary>
        public static readonly string TTrade_AlgoID = "TTrade";

        public static CATSTTradeAdapter GetInstance()
        {
            lock (_mutext)
            {
                if (_instance == null)
                {
                    _instance = new CATSTTradeAdapter();
                }
                return _instance;
            }
        }
        private CATSTTradeAdapter()
        {
            // No instance creator is passed; the three callbacks are handed to the base, which
            // decides when each is invoked.
            _Adapter = new CATSAdapterBase<TTradeInstanceViewModel>(null,
              InstanceUpdate, StartParams, ExecStaticUpdate);
        }

        /// <summary>
        /// Passes the fixed TTrade_AlgoID to the base adapter's subscription.
        /// </summary>
        public static void SubInstance()
        {
            GetInstance()._Adapter.SubInstance(TTrade_AlgoID);
        }

        private bool ViewModelRunLogPredicate(string algoId, string instanceID, bool isStopped)
        {
            return true;
        }

        /// <summary>
        /// Start and stop return the base adapter's bool and take an optional (success, message)
        /// callback, while pause and resume take no callback.
        /// </summary>
        public static bool DoStart(TTradeInstanceViewModel vm, Action<bool, string> callback = null)
        {
            return GetInstance()._Adapter.DoStartInstance(vm, callback);
        }

        public static bool DoStop(TTradeInstanceViewModel vm, Action<bool, string> callback = null)
        {
            return GetInstance()._Adapter.DoStopInstance(vm, callback);
        }

        public static bool DoResume(TTradeInstanceViewModel vm)
        {
            return GetInstance()._Adapter.DoResumeInstance(vm);
        }

        public static bool DoPause(TTradeInstanceViewModel vm)
        {
            return GetInstance()._Adapter.DoPauseInstance(vm);
        }

        public static void DoUpdate(TTradeInstanceViewModel vm, Dictionary<string, string> param, Action<bool, string> callback = null)
        {
            GetInstance()._Adapter.DoUpdateInstance(vm, param, callback);
        }

        #region Strategy Msg Update
        /// <summary>
        /// Starts from the time parameters and then adds the account type and account. These two
        /// keys are therefore present even when vm.Param is null and ParamToDic returns an empty
        /// dictionary.
        /// </summary>
        private Dictionary<string, string> StartParams(TTradeInstanceViewModel vm)
        {
            var dic = ParamToDic(vm.Param);
            dic[_AcctTypeKey] = vm.AccountType;
            dic[_AcctKey] = vm.Account;
            return dic;
        }

        /// <summary>
        /// 参数匹配
        /// </summary>
        private void InstanceUpdate(TTradeInstanceViewModel vm, AlgoInstanceInfoEx info)
        {
            if (vm == null || info == null)
            {
                return;
            }

            try
            {
                // Each field keeps its current value when its key is absent, so a partial server
                // dictionary updates only what it carries, and an empty or null dictionary changes
                // nothing.
                var dic = info.m_Params;
                if (dic != null && dic.Count > 0)
                {
                    vm.AccountType = dic.ContainsKey(_AcctTypeKey) ? dic[_AcctTypeKey] : vm.AccountType;
                    vm.Account = dic.ContainsKey(_AcctKey) ? dic[_AcctKey] : vm.Account;

                    // withdrawnRate flows only from the server to the view model, because
                    // ParamToDic and StartParams never write this key.
                    vm.CurrentWithdrawnRate = dic.ContainsKey(_WithdrawnRateKey) ? dic[_WithdrawnRateKey].ToDouble() : vm.CurrentWithdrawnRate;

                    FillParamFromDic(dic, vm.Param);
                }
            }
            catch (Exception ex)
            {
                // Any exception raised while copying, such as one from a value conversion, is
                // logged with the instance ID. Fields assigned before the exception keep their new
                // values.
                WHelper.AppendEventLog(Const.LogLevel.Error, Const.LogShowType.ConsoleEvent, "", "remind",
                    "Background parameter incomplete or abnormal, instance not shown,ID{0},information:{1},\n{2}", info.algoInstId, ex.Message, ex.StackTrace);
                return;
            }
        }
        public static readonly string _AcctTypeKey = "acctType";
        public static readonly string _AcctKey = "acct";
        public static readonly string _StartTimeKey = "startTime";
        public static readonly string _EndTimeKey = "endTime";
        public static readonly string _WithdrawnRateKey = "withdrawnRate";

        /// <summary>
        /// 回调至vm函数
        /// </summary>
        private void ExecStaticUpdate(TTradeInstanceViewModel vm, CATSBizAlgoExecStaticUpdate staticUpdate)
        {
            if (vm == null)
            {
                return;
            }

            // Prefers the view model's own view and falls back to the base adapter's lookup by
            // instance ID. If neither yields a view, the summaries are cleared by
            // UpdatePafis(null) at the end.
            SyncNeedListCollecitonView syncView = vm.ExecStatisDataView != null
                ? vm.ExecStatisDataView
                : _Adapter.GetExecStatisDatasView(vm.InstanceID);

            if (syncView != null)
            {
                IList<StrategyExecStatisDataViewModel> viewModels = null;
                lock (syncView.SyncObject)
                {
                    // Copies the items under the view's lock, so the grouping below works on a
                    // snapshot and does not hold the lock while it runs.
                    viewModels = syncView.SourceCollection.Cast<StrategyExecStatisDataViewModel>().ToList();
                }

                Dictionary<string, Tuple<List<StrategyExecStatisDataViewModel>, List<StrategyExecStatisDataViewModel>>> symbolClassifyResult
                    = new Dictionary<string, Tuple<List<StrategyExecStatisDataViewModel>, List<StrategyExecStatisDataViewModel>>>();

                // 按合约分类 并区分：A买  A卖
                foreach (StrategyExecStatisDataViewModel vx in viewModels)
                {
                    Tuple<List<StrategyExecStatisDataViewModel>, List<StrategyExecStatisDataViewModel>> symbol_tuple;
                    // Groups rows by full symbol, with Item1 collecting buy-side rows and Item2
                    // every other side. The summary below treats these as long and short.
                    if (!symbolClassifyResult.TryGetValue(vx.SymbolFull, out symbol_tuple))
                    {
                        symbol_tuple = new Tuple<List<StrategyExecStatisDataViewModel>, List<StrategyExecStatisDataViewModel>>(new List<StrategyExecStatisDataViewModel>(), new List<StrategyExecStatisDataViewModel>());
                        symbolClassifyResult[vx.SymbolFull] = symbol_tuple;
                    }

                    if (WHelper.IsBuyTradeSide(vx.Tradeside))
                    {
                        symbol_tuple.Item1.Add(vx);
                    }
                    else
                    {
                        symbol_tuple.Item2.Add(vx);
                    }
                }

                var pafis = new List<TTradePendingAndFilledInfo>();
                // 合并 A买 一起合并 A卖 一起合并
                foreach (var symbol_kv in symbolClassifyResult)
                {
                    // When a merge returns null, that side's fields keep their defaults, so a
                    // symbol with only buys has zero short quantities and a zero short price.
                    var valueMerge = StrategyExecStatisDataViewModel.MergeExecStatisData(symbol_kv.Value.Item1);
                    var shotMerge = StrategyExecStatisDataViewModel.MergeExecStatisData(symbol_kv.Value.Item2);
                    var info = new TTradePendingAndFilledInfo { SymbolFull = symbol_kv.Key };
                    if (valueMerge != null)
                    {
                        // A missing or NaN average price is recorded as 0.0 so that the arithmetic
                        // below stays finite.
                        info.LongAvgFilledPrice = valueMerge.AvgFilledPrice != null && !valueMerge.AvgFilledPrice.IsNaN ? valueMerge.AvgFilledPrice.Value : 0.0;
                        info.LongPendingQty = valueMerge.PendingQty;
                        info.LongFilledQty = valueMerge.FilledQty;
                        info.LongFilledAmount = valueMerge.FillAmount;
                    }
                    if (shotMerge != null)
                    {
                        info.ShortAvgFilledPrice = shotMerge.AvgFilledPrice != null && !shotMerge.AvgFilledPrice.IsNaN ? shotMerge.AvgFilledPrice.Value : 0.0;
                        info.ShortPendingQty = shotMerge.PendingQty;
                        info.ShortFilledQty = shotMerge.FilledQty;
                        info.ShortFilledAmount = shotMerge.FillAmount;
                    }
                    info.NetFilledQty = info.LongFilledQty - info.ShortFilledQty;
                    info.NetPendingQty = info.LongPendingQty - info.ShortPendingQty;
                    // Closed profit covers only the matched quantity. Example: 100 bought at 10.0
                    // and 60 sold at 10.5 give net filled 40, close profit 60 × (10.5 − 10.0) = 30
                    // and QtyUsed 100. With a previous close of 9.8, the participating value is
                    // 980. With no sells, the minimum is 0 and so is the profit.
                    info.CloseProfit = Math.Min(info.LongFilledQty, info.ShortFilledQty) * (info.ShortAvgFilledPrice - info.LongAvgFilledPrice);
                    info.QtyUsed = Math.Max(info.LongFilledQty, info.ShortFilledQty);

                    double prevClose = WHelper.GetPrevClosePrice(info.SymbolFull);
                    //昨收price == 0 代表未取得昨收
                    if (prevClose != 0)
                    {
                        info.RealParticipateMarketValue = info.QtyUsed * prevClose;
                    }
                    else
                    {
                        // NaN rather than 0 marks the missing previous close, so the value stays
                        // distinguishable from a real zero.
                        info.RealParticipateMarketValue = Double.NaN;
                    }
                    // Fees are filled in per symbol before the whole list goes to the view model
                    // in a single UpdatePafis call.
                    vm.UpdatePafiFeeInfo(info);
                    pafis.Add(info);
                }

                vm.UpdatePafis(pafis);
                return;
            }

            vm.UpdatePafis(null);
        }

        public static Dictionary<string, string> ParamToDic(TTradeParam param)
        {
            var dic = new Dictionary<string, string>();
            if (param == null)
            {
                return dic;
            }

            // Times travel as four-digit hour-minute strings, so 09:30 becomes "0930", and
            // FillParamFromDic reads the same keys back.
            dic[_StartTimeKey] = param.StartTime.ToString("HHmm");
            dic[_EndTimeKey] = param.EndTime.ToString("HHmm");
            return dic;
        }

        public static void FillParamFromDic(Dictionary<string, string> dic, TTradeParam param)
        {
            if (dic == null || param == null)
            {
                return;
            }

            // Missing keys keep the current times, and a null dictionary or parameter object
            // leaves everything unchanged.
            param.StartTime = dic.ContainsKey(_StartTimeKey) ? dic[_StartTimeKey].ToDateTime() : param.StartTime;
            param.EndTime = dic.ContainsKey(_EndTimeKey) ? dic[_EndTimeKey].ToDateTime() : param.EndTime;
        }
        #endregion
    }
}
