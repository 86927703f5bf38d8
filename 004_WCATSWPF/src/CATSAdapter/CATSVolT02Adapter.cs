/*
 * Connects VolT02 instance view models to the CATS back end through one lazily created instance
 * that wraps a generic CATSAdapterBase. It registers three callbacks on that base: one turns
 * view-model parameters into a string dictionary for starting, one refills parameters from
 * dictionaries received back, and one recomputes long and short fill totals and progress arcs from
 * execution statistics. The static Do* methods pass lifecycle commands for an instance straight to
 * the wrapped adapter. ParamToDic and FillParamFromDic are the two halves of one encoding: each
 * white list is sent as comma-joined symbols plus a parallel comma-joined list of amounts or of
 * quantities, and sub-algorithm inputs are sent under their own parameter names. Previous close
 * prices are cached per symbol for as long as the single instance lives.
 */
using CATSBizManager_CSharp;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using WCATSWPF.Const;
using WCATSWPF.DataModel;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel;
using WCATSWPF.ViewModel.Strategy;
using WCATSWPF.ViewModel.Strategy.VolT02;
using BaseAlgoParam = WCATSWPF.DataModel.Strategy.BaseAlgoParam;

namespace WCATSWPF.CATSAdapter
{
    public class CATSVolT02Adapter
    {
        /// <summary>
        /// Algorithm ID given to the wrapped adapter when SubInstance subscribes.
        /// </summary>
        public static readonly string VolT02_AlgoID = "VolT0V2";

        #region param
        /// <summary>
        /// Dictionary keys written by ParamToDic and read by FillParamFromDic; renaming one changes
        /// both what StartParams sends and what FillParamFromDic looks for.
        /// </summary>
        public static readonly string _AcctTypeLongKey = "acctTypeLong";
        public static readonly string _AcctLongKey = "acctLong";
        public static readonly string _AcctTypeShortKey = "acctTypeShort";
        public static readonly string _AcctShortKey = "acctShort";
        public static readonly string _TradeSideLongKey = "tradeSideLong";
        public static readonly string _TradeSideShortKey = "tradeSideShort";
        public static readonly string _SymbolLongKey = "symbolLong";
        public static readonly string _SymbolShortKey = "symbolShort";
        public static readonly string _TargetAmtLongKey = "targetAmtLong";
        public static readonly string _TargetAmtShortKey = "targetAmtShort";
        public static readonly string _TargetQtyLongKey = "targetQtyLong";
        public static readonly string _TargetQtyShortKey = "targetQtyShort";
        public static readonly string _MaxNetAmtKey = "maxNetAmt";
        public static readonly string _SubAlgoIdKey = "subAlgoId";
        public static readonly string _SubAlgoTargetParamLongKey = "subAlgoTargetParamLong";
        public static readonly string _SubAlgoTargetParamShortKey = "subAlgoTargetParamShort";
        #endregion

        /// <summary>
        /// Single shared instance, created on the first GetInstance call and guarded by _mutext.
        /// </summary>
        private static CATSVolT02Adapter _instance;
        private static readonly object _mutext = new object();
        private CATSAdapterBase<VolT02InstanceViewModel> _Adapter;

        /// <summary>
        /// Takes the lock on every call, not only the first, so creation and return are both
        /// serialized; the first caller constructs the instance.
        /// </summary>
        public static CATSVolT02Adapter GetInstance()
        {
            lock (_mutext)
            {
                if (_instance == null)
                {
                    _instance = new CATSVolT02Adapter();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Cache of previous close prices keyed by SymbolFull, filled the first time
        /// ExecStaticUpdate sees a symbol; nothing here removes entries, so a fetched price is
        /// reused for the rest of the instance's life.
        /// </summary>
        private Dictionary<string,double> PrevpriceDic = new Dictionary<string, double>();
        private CATSVolT02Adapter()
        {
            // Only the second, third and fourth callback slots are filled: parameter refresh,
            // start parameters and execution statistics; the first and last are passed as null.
            this._Adapter = new CATSAdapterBase<VolT02InstanceViewModel>(
                null,
                InstanceUpdate,
                StartParams,
                ExecStaticUpdate,
                null);
        }

        /// <summary>
        /// Subscribes the wrapped adapter to VolT02 instances; goes through GetInstance, so it also
        /// creates the adapter if needed.
        /// </summary>
        public static void SubInstance()
        {
            GetInstance()._Adapter.SubInstance(VolT02_AlgoID);
        }

        bool ViewModelRunLogPredicate(string algoId, string instanceID, bool isStopped)
        {
            return true;
        }

        #region Execute Strategy
        /// <summary>
        /// StartVolT02_AlgoInstance
        /// </summary>
        public static bool DoStart(VolT02InstanceViewModel vm, Action<bool,string> callback = null)
        {
            // Forwards to the wrapped adapter and returns its result; the optional callback is
            // passed along unchanged, and DoStop does the same.
            return GetInstance()._Adapter.DoStartInstance(vm,callback);
        }

        public static bool DoStop(VolT02InstanceViewModel vm, Action<bool, string> callback = null)
        {
            return GetInstance()._Adapter.DoStopInstance(vm, callback);
        }

        public static bool DoResume(VolT02InstanceViewModel vm)
        {
            return GetInstance()._Adapter.DoResumeInstance(vm);
        }

        public static bool DoPause(VolT02InstanceViewModel vm)
        {
            return GetInstance()._Adapter.DoPauseInstance(vm);
        }

        public static void DoUpdate(VolT02InstanceViewModel vm, Dictionary<string, string> param, Action<bool, string> callback = null)
        {
            // DoUpdate and DoBatchUpdate take the same arguments and differ only in which method
            // of the wrapped adapter they call.
            GetInstance()._Adapter.DoUpdateInstance(vm, param, callback);
        }

        public static void DoBatchUpdate(VolT02InstanceViewModel vm, Dictionary<string, string> param, Action<bool, string> callback = null)
        {
            GetInstance()._Adapter.DoBatchUpdateInstance(vm, param, callback);
        }

        /// <summary>
        /// send to calc
        /// </summary>
        private Dictionary<string, string> StartParams(VolT02InstanceViewModel vm)
        {
            // Start callback: the dictionary sent is exactly what ParamToDic builds from the view
            // model's parameters.
            return CATSVolT02Adapter.ParamToDic(vm.Param);
        }

        /// <summary>
        /// recv from calc
        /// </summary>
        private void InstanceUpdate(VolT02InstanceViewModel vm, AlgoInstanceInfoEx info)
        {
            // Refresh callback: ignores the call if either side is null, and only touches
            // parameters when the incoming dictionary has entries, so an empty update leaves the
            // view model unchanged.
            if (vm == null || info == null)
            {
                return;
            }
            try
            {
                if (info.m_Params != null && info.m_Params.Count > 0)
                {
                    // FillParamFromDic may switch a list between amount and quantity mode, so the
                    // flags are copied to the view model afterwards to keep ExecStaticUpdate's
                    // progress formula in step.
                    CATSVolT02Adapter.FillParamFromDic(info.m_Params, vm.Param);
                    vm.IsLongAmtImport = vm.Param.IsLongAmtImport;
                    vm.IsShortAmtImport = vm.Param.IsShortAmtImport;
                }
            }
            catch (Exception e)
            {
                // Any failure while filling is logged with the instance ID and stack trace instead
                // of being thrown back to the adapter.
                WHelper.AppendEventLog(LogLevel.Error, LogShowType.ConsoleEvent, "", "remind"
                    , "Background parameter incomplete or abnormal, instance not shown,ID{0},information:{1},\n{2}"
                    , info.algoInstId, e.Message, e.StackTrace);
            }
        }

        #region RunInfo
        /// <summary>
        /// ExecStatisticUpdate
        /// </summary>
        private void ExecStaticUpdate(VolT02InstanceViewModel vm, CATSBizAlgoExecStaticUpdate staticUpdate)
        {
            if (vm == null)
            {
                return;
            }
            // update view
            var coll = vm.ExecStatisDataView == null ? _Adapter.GetExecStatisDatasView(vm.InstanceID) : vm.ExecStatisDataView;
            // Uses the view model's own statistics view if it has one, otherwise asks the adapter
            // by instance ID; with neither there is nothing to total.
            if (coll == null)
            {
                return;
            }
            IEnumerable<StrategyExecStatisDataViewModel> buyDatas = null;
            IEnumerable<StrategyExecStatisDataViewModel> sellDatas = null;
            if (coll != null)
            {
                IList<StrategyExecStatisDataViewModel> items = null;
                // Copies the rows while holding the collection's SyncObject so later enumeration
                // works on a stable list; buyDatas and sellDatas are lazy queries over that copy
                // and are each enumerated twice below.
                lock (coll.SyncObject)
                {
                    items = coll.SourceCollection.Cast<StrategyExecStatisDataViewModel>().ToList();
                }
                buyDatas = items.Where(x => WHelper.IsBuyTradeSide(x.Tradeside));
                sellDatas = items.Where(x => !WHelper.IsBuyTradeSide(x.Tradeside));
            }

            double filledAmtLong = 0, filledAmtShort = 0;
            // Sums fill amounts of buy-side rows, skipping null rows and NaN amounts.
            foreach (var item in buyDatas)
            {
                if (item != null && !Double.IsNaN(item.FillAmount))
                {
                    filledAmtLong += item.FillAmount;
                }
            }
            // A zero sum does not overwrite the stored value, so FilledAmtLong keeps its previous
            // figure when no buy fills are counted; the short side works the same way.
            if (filledAmtLong != 0)
            {
                vm.FilledAmtLong = filledAmtLong;
            }

            foreach (var item in sellDatas)
            {
                if (item != null && !Double.IsNaN(item.FillAmount))
                {
                    filledAmtShort += item.FillAmount;
                }
            }
            if (filledAmtShort != 0)
            {
                vm.FilledAmtShort = filledAmtShort;
            }
            // Uses the stored view-model values, not the local sums. Example: long 1,200,000 and
            // short 900,000 give 300,000; reversed, the absolute value still gives 300,000.
            vm.NetFilledAmt = Math.Abs(vm.FilledAmtLong - vm.FilledAmtShort);

            double LongProgress = 0.0, ShortProgress=0.0;
            // longGrossProgress, arc1Progress
            if (vm.Param != null)
            {
                double totalAmt;
                // Amount mode: progress is filled amount over the sum of white-list target
                // amounts. Example: 250,000 filled against targets 400,000 and 600,000 gives 0.25.
                if (vm.IsLongAmtImport)
                {
                    totalAmt = vm.Param.LongWhiteList.Sum(x => x.TargetAmt);
                    // The percent is written only when the denominator is positive; otherwise the
                    // arc keeps its previous value.
                    if (totalAmt > 0.0)
                    {
                        LongProgress = filledAmtLong / totalAmt;
                        vm.ArcProgressViewModelLong.Percent = LongProgress;
                    }
                }
                else
                {
                    // Quantity mode: the denominator is filled amount plus the value of unfilled
                    // quantity at previous close. Example: target 1000, filled 400, close 10.5
                    // gives 6300 remaining; with 4200 filled, total 10500 and progress 0.4.
                    double remainingMarketValue = 0;
                    foreach (var item in buyDatas)
                    {
                        if (item != null && !item.SymbolFull.IsNullOrEmptyOrWhiteSpace())
                        {
                            // Rows with a blank symbol are skipped; a price is fetched only on the
                            // symbol's first appearance.
                            if (!PrevpriceDic.ContainsKey(item.SymbolFull))
                            {
                                PrevpriceDic[item.SymbolFull]= WHelper.GetPrevClosePrice(item.SymbolFull);
                            }
                            remainingMarketValue += (item.TargetQty - item.FilledQty) * PrevpriceDic[item.SymbolFull];
                        }
                    }
                    totalAmt = filledAmtLong + remainingMarketValue;
                    if (totalAmt > 0.0)
                    {
                        LongProgress = filledAmtLong / totalAmt;
                        vm.ArcProgressViewModelLong.Percent = LongProgress;
                    }
                }
                // arc2Progress
                {
                    // Short arc, computed exactly like the long arc but from sell-side rows and
                    // the short white list.
                    if (vm.IsShortAmtImport)
                    {
                        totalAmt = vm.Param.ShortWhiteList.Sum(x => x.TargetAmt);
                        if (totalAmt > 0.0)
                        {
                            ShortProgress = filledAmtShort / totalAmt;
                            vm.ArcProgressViewModelShort.Percent = ShortProgress;
                        }
                    }
                    else
                    {
                        double remainingMarketValue = 0;
                        foreach (var item in sellDatas)
                        {
                            if (item != null && !item.SymbolFull.IsNullOrEmptyOrWhiteSpace())
                            {
                                if (!PrevpriceDic.ContainsKey(item.SymbolFull))
                                {
                                    PrevpriceDic[item.SymbolFull] = WHelper.GetPrevClosePrice(item.SymbolFull);
                                }
                                remainingMarketValue += (item.TargetQty - item.FilledQty) * PrevpriceDic[item.SymbolFull];
                            }
                        }
                        totalAmt = filledAmtShort + remainingMarketValue;
                        if (totalAmt > 0.0)
                        {
                            ShortProgress = filledAmtShort / totalAmt;
                            vm.ArcProgressViewModelShort.Percent = ShortProgress;
                        }
                    }
                }
            }
        }
        #endregion
        #endregion

        #region ParamHelper
        public static Dictionary<string, string> ParamToDic(VolT02ParamEx param)
        {
            Dictionary<string, string> dic = new Dictionary<string, string>();
            // A null parameter object yields an empty dictionary, not null.
            if (param == null)
            {
                return dic;
            }
            // account type, account
            {
                dic[_AcctTypeLongKey] = param.AcctTypeLong;
                dic[_AcctLongKey] = param.AcctLong;
                dic[_AcctTypeShortKey] = param.AcctTypeShort;
                dic[_AcctShortKey] = param.AcctShort;
            }
            // trade side
            {
                dic[_TradeSideLongKey] = param.TradeSideLong;
                dic[_TradeSideShortKey] = param.TradeSideShort;
            }
            // symbols
            {
                // Symbols are joined in white-list order, and the amount or quantity lists below
                // use the same order, so position i in each list refers to the same item.
                dic[_SymbolLongKey] = String.Join(',', param.LongWhiteList.Select(x=>x.SymbolFull));
                dic[_SymbolShortKey] = String.Join(',', param.ShortWhiteList.Select(x => x.SymbolFull));
            }
            // amt or qty
            var subAlgoId = string.Empty;
            // When no sub-algorithm is selected the ID stays empty, and StdNameToParamName is
            // still called with that empty ID below.
            if (param.AlgoParam != null && param.AlgoParam.SelectedAlgoItem != null)
            {
                subAlgoId = param.AlgoParam.AlgoId;
            }

            // Exactly one of the amount and quantity keys gets a list and the other gets an empty
            // string; FillParamFromDic chooses the mode by which one is non-empty.
            if (param.IsLongAmtImport)
            {
                dic[_TargetAmtLongKey] = String.Join(',', param.LongWhiteList.Select(x=>x.TargetAmt));
                dic[_TargetQtyLongKey] = string.Empty;
                // The target-param key carries the sub-algorithm's own name for "targetAmt" or
                // "targetQty", according to the mode chosen for that side.
                dic[_SubAlgoTargetParamLongKey] = AlgoHelper.GetInstance().StdNameToParamName(subAlgoId, "targetAmt");
            }
            else
            {
                dic[_TargetQtyLongKey] = String.Join(',', param.LongWhiteList.Select(x => x.TargetQty));
                dic[_TargetAmtLongKey] = string.Empty;
                dic[_SubAlgoTargetParamLongKey] = AlgoHelper.GetInstance().StdNameToParamName(subAlgoId, "targetQty");
            }
            if (param.IsShortAmtImport)
            {
                dic[_TargetAmtShortKey] = String.Join(',', param.ShortWhiteList.Select(x => x.TargetAmt));
                dic[_TargetQtyShortKey] = string.Empty;
                dic[_SubAlgoTargetParamShortKey] = AlgoHelper.GetInstance().StdNameToParamName(subAlgoId, "targetAmt");
            }
            else
            {
                dic[_TargetQtyShortKey] = String.Join(',', param.ShortWhiteList.Select(x => x.TargetQty));
                dic[_TargetAmtShortKey] = String.Empty;
                dic[_SubAlgoTargetParamShortKey] = AlgoHelper.GetInstance().StdNameToParamName(subAlgoId, "targetQty");
            }
            // max net amt
            dic[_MaxNetAmtKey] = param.MaxNetAmt.ToString();
            // sub algo
            if (param.AlgoParam != null && param.AlgoParam.SelectedAlgoItem != null)
            {
                // The sub-algorithm ID is sent only when an item is selected; FillParamFromDic
                // reselects by this key.
                dic[_SubAlgoIdKey] = param.AlgoParam.AlgoId;
                // Inputs are written inside a loop over m_vParams whose element is not used, so
                // they are written only when that collection has entries, and each pass writes the
                // same keys with the same values.
                foreach (var paramInfo in param.AlgoParam.SelectedAlgoItem.AlgoInfo.m_vParams)
                {
                    param.AlgoParam.InputParam.ToList().ForEach((inputParam) =>
                    {
                        // Invalid inputs are left out of the dictionary and logged as warnings;
                        // valid ones share the dictionary with the fixed keys above, keyed by
                        // ParamName.
                        if (inputParam.IsParamValide())
                        {
                            dic[inputParam.ParamName] = inputParam.StringValue;
                        }
                        else
                        {
                            WHelper.AppendEventLog(LogLevel.Warning, $"ignor VolT02 {param.AlgoParam.AlgoId ?? string.Empty} param {inputParam.ParamName ?? string.Empty}={inputParam.StringValue ?? string.Empty}");
                        }
                    });
                }
            }

            return dic;
        }

        public static void FillParamFromDic(Dictionary<string, string> dic, VolT02ParamEx param)
        {
            // Leaves everything unchanged when either argument is null; for each key below, a
            // missing key keeps the current value.
            if (dic == null || param == null)
            {
                return;
            }
            //account type, account
            {
                // Account type and account are read as pairs because SetAccountLong and
                // SetAccountShort each take both values together.
                var acctTypeLong = dic.ContainsKey(_AcctTypeLongKey) ? dic[_AcctTypeLongKey] : param.AcctTypeLong;
                var acctLong = dic.ContainsKey(_AcctLongKey) ? dic[_AcctLongKey] : param.AcctLong;
                var acctTypeShort = dic.ContainsKey(_AcctTypeShortKey) ? dic[_AcctTypeShortKey] : param.AcctTypeShort;
                var acctShort = dic.ContainsKey(_AcctShortKey) ? dic[_AcctShortKey] : param.AcctShort;
                param.SetAccountLong(acctTypeLong, acctLong);
                param.TradeSideLong = dic.ContainsKey(_TradeSideLongKey) ? dic[_TradeSideLongKey] : param.TradeSideLong;
                param.TradeSideShort = dic.ContainsKey(_TradeSideShortKey) ? dic[_TradeSideShortKey] : param.TradeSideShort;
                param.SetAccountShort(acctTypeShort, acctShort);
            }
            //max net amt
            param.MaxNetAmt = dic.ContainsKey(_MaxNetAmtKey) ? dic[_MaxNetAmtKey].ToDouble(-1) : param.MaxNetAmt;
            // The long list is rebuilt only when a non-blank symbol string is present; otherwise
            // the white list, mode and totals stay as they were.
            if (dic.ContainsKey(_SymbolLongKey) && !dic[_SymbolLongKey].IsNullOrEmptyOrWhiteSpace())
            {
                bool bAmt = false;
                var list = new List<VolT0WhiteItem>();
                var symbols = dic[_SymbolLongKey].Split(',');
                string[] amts = null;
                string[] qtys = null;
                // Amount mode is chosen as soon as the amount string is non-blank, even if a
                // quantity string is also present.
                if (dic.ContainsKey(_TargetAmtLongKey)
                    && !dic[_TargetAmtLongKey].IsNullOrEmptyOrWhiteSpace())
                {
                    bAmt=true;
                    amts = dic[_TargetAmtLongKey].Split(',');
                }
                if (dic.ContainsKey(_TargetQtyLongKey)
                    && !dic[_TargetQtyLongKey].IsNullOrEmptyOrWhiteSpace())
                {
                    qtys = dic[_TargetQtyLongKey].Split(',');
                }
                // Lists are matched by position. Example: symbols "A,B,C" with amounts "100,200"
                // gives C no amount from the dictionary; any entry that fails to parse becomes -1.
                for (int i = 0; i < symbols.Length; i++)
                {
                    var item = new VolT0WhiteItem();
                    item.SymbolFull = symbols[i];
                    if (amts!=null && i<amts.Length)
                    {
                        item.TargetAmt = amts[i].ToDouble(-1);
                    }
                    if (qtys != null && i < qtys.Length)
                    {
                        item.TargetQty = qtys[i].ToInt(-1);
                    }
                    list.Add(item);
                }
                // Split on a non-blank string returns at least one element, so this branch is
                // taken whenever the symbol check above passed.
                if (list.Count>0)
                {
                    // Clears and refills the existing list instead of assigning a new one, so
                    // anything holding a reference to LongWhiteList sees the new items.
                    param.LongWhiteList.Clear();
                    param.LongWhiteList.AddRange(list);
                    param.IsLongAmtImport = bAmt;
                    if (param.IsLongAmtImport)
                    {
                        // Only the total matching the chosen mode is recomputed; the other total
                        // keeps its earlier value.
                        param.TargetAmtLong = param.LongWhiteList.Sum(x=>x.TargetAmt);
                    }
                    else
                    {
                        param.TargetQtyLong = param.LongWhiteList.Sum(x => x.TargetQty);
                    }
                }
            }
            // short
            if (dic.ContainsKey(_SymbolShortKey) && !dic[_SymbolShortKey].IsNullOrEmptyOrWhiteSpace())
            {
                var list = new List<VolT0WhiteItem>();
                var symbols = dic[_SymbolShortKey].Split(',');
                // Short amount mode is set inside the loop, but since amts has at least one entry
                // and the loop runs at least once, the result matches the long side's rule.
                bool bAmt = false;
                string[] amts = null;
                string[] qtys = null;
                if (dic.ContainsKey(_TargetAmtShortKey)
                    && !dic[_TargetAmtShortKey].IsNullOrEmptyOrWhiteSpace())
                {
                    amts = dic[_TargetAmtShortKey].Split(',');
                }
                if (dic.ContainsKey(_TargetQtyShortKey)
                    && !dic[_TargetQtyShortKey].IsNullOrEmptyOrWhiteSpace())
                {
                    qtys = dic[_TargetQtyShortKey].Split(',');
                }
                for (int i = 0; i < symbols.Length; i++)
                {
                    var item = new VolT0WhiteItem();
                    item.SymbolFull = symbols[i];
                    if (amts != null && i < amts.Length)
                    {
                        bAmt = true;
                        item.TargetAmt = amts[i].ToDouble(-1);
                    }
                    if (qtys != null && i < qtys.Length)
                    {
                        item.TargetQty = qtys[i].ToInt(-1);
                    }
                    list.Add(item);
                }
                if (list.Count > 0)
                {
                    param.ShortWhiteList.Clear();
                    param.ShortWhiteList.AddRange(list);
                    param.IsShortAmtImport = bAmt;
                    if (param.IsShortAmtImport)
                    {
                        param.TargetAmtShort = param.ShortWhiteList.Sum(x => x.TargetAmt);
                    }
                    else
                    {
                        param.TargetQtyShort = param.ShortWhiteList.Sum(x => x.TargetQty);
                    }
                }
            }
            // sub algo
            {
                // The sub-algorithm is selected first and its inputs are filled afterwards; each
                // input whose ParamName is a key takes that string, and the others keep their
                // current values.
                if (dic.ContainsKey(_SubAlgoIdKey))
                {
                    param.AlgoParam.SelectAlgoByID(dic[_SubAlgoIdKey]);
                    if (param.AlgoParam.InputParam != null)
                    {
                        foreach (BaseAlgoParam inputParam in param.AlgoParam.InputParam)
                        {
                            if (dic.ContainsKey(inputParam.ParamName))
                            {
                                inputParam.StringValue = dic[inputParam.ParamName];
                            }
                        }
                    }
                }
            }
        }
        #endregion
    }
}
