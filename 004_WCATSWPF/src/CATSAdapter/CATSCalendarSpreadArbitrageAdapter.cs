/*
 * Builds and reads back the parameter set for a two-leg futures spread strategy instance, and
 * exposes static start, stop, pause, resume, update and subscribe calls that all go through one
 * lazily created instance of this class. The constructor hands StartParams, InstanceUpdate,
 * ExecStaticUpdate, PauseParams and ResumeParams to a CATSAdapterBase, and every public static
 * operation forwards to that adapter. StartParams flattens the view model's short leg
 * (EmptyFutureParam), long leg (LongFutureParam) and OtherParam into string keys, and
 * InstanceUpdate maps the same keys back onto the view model, so the two must be changed together.
 * StartInstance always calls SubInstance first, which subscribes FutureSpreadStrategyID at most
 * once per process.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using CATSBizManager_CSharp;
using WCATSWPF.Common;
using WCATSWPF.ViewModel.Strategy;
using WCATSWPF.ViewModel.Strategy.GaltalioStrategy.CalendarSpreadArbitrage;

namespace WCATSWPF.CATSAdapter
{
    public class CATSCalendarSpreadArbitrageAdapter
    {
        /// <summary>
        /// Strategy ID passed to the adapter's SubInstance the first time SubInstance is called.
        /// </summary>
        public const string FutureSpreadStrategyID = "FutureSpreadStrategy";

        /// <summary>
        /// Guards both singleton creation and the _HasSubInstance check. SubInstance calls
        /// GetInstance while it already holds this lock, which works because a C# lock is reentrant
        /// on the same thread.
        /// </summary>
        private static readonly object _mutext = new object();
        private static CATSCalendarSpreadArbitrageAdapter _instance;
        /// <summary>
        /// Set once by SubInstance and never cleared here, so later StartInstance calls skip the
        /// subscription.
        /// </summary>
        private static bool _HasSubInstance = false;
        /// <summary>
        /// The null check and the assignment both happen inside the lock, so concurrent first
        /// callers all receive the same instance.
        /// </summary>
        public static CATSCalendarSpreadArbitrageAdapter GetInstance()
        {
            lock (_mutext)
            {
                if (_instance == null)
                {
                    _instance = new CATSCalendarSpreadArbitrageAdapter();
                }

                return _instance;
            }
        }

        /// <summary>
        /// Generic adapter that carries out the start, stop, pause, resume, update and subscribe
        /// requests; this class only supplies the parameter builders and view-model updaters.
        /// </summary>
        private CATSAdapterBase<CalendarSpreadArbitrageInstanceViewModel> _Adapter;

        /// <summary>
        /// Translates a leg's TradeSide into the OpenCloseType value sent out: FD and FC become
        /// "2", and FB and FA become "1". InstanceUpdate reverses this per leg, so "2" gives FD on
        /// the short leg and FC on the long leg. A new TradeSide code must be added both here and
        /// in those switches, otherwise StartParams throws KeyNotFoundException.
        /// </summary>
        private Dictionary<string, string> _TradeSideConvertMap = new Dictionary<string, string>() { { "FD", "2" }, { "FC", "2" }, { "FB", "1" }, { "FA", "1" } };

        private CATSCalendarSpreadArbitrageAdapter()
        {
            // The first argument is null, and the remaining delegates are the callbacks for
            // instance updates, start parameters and execution statistics. The pause and resume
            // builders are set separately below.
            _Adapter = new CATSAdapterBase<CalendarSpreadArbitrageInstanceViewModel>(null, InstanceUpdate, 
                StartParams, ExecStaticUpdate);

            _Adapter.SetPauseParamFunc(PauseParams);
            _Adapter.SetResumeParamFunc(ResumeParams);
        }

        /// <summary>
        /// Flattens the view model into the string map sent when an instance starts. Both legs
        /// share the account taken from the short leg. Numbers go out through ToString, and
        /// booleans go out in lowercase.
        /// </summary>
        private Dictionary<string, string> StartParams(CalendarSpreadArbitrageInstanceViewModel vm)
        {
            var param = new Dictionary<string, string>();
            var emptyFutureParams = vm.EmptyFutureParam;
            var longFutureParams = vm.LongFutureParam;

            param["futureAcctType"] = emptyFutureParams.AcctType;
            param["futureAcct"] = emptyFutureParams.Account;

            param["shortContract"] = emptyFutureParams.Symbol;
            // The dictionary indexer throws if TradeSide is null or is not one of the four map
            // keys, so the view model must hold a valid side before starting.
            param["shortContractOpenCloseType"] = _TradeSideConvertMap[emptyFutureParams.TradeSide];
            param["shortContractPriceType"] = emptyFutureParams.PriceType;
            param["shortContractTick"] = emptyFutureParams.PriceOffsetTicks.ToString();
            param["shortContractReplacePriceType"] = emptyFutureParams.PriceTypeBD;
            param["shortContractReplaceTicks"] = emptyFutureParams.ReplacePriceOffsetTicks.ToString();
            param["shortContractAutoCancelTime"] = emptyFutureParams.AutoCancelSec.ToString();
            param["shortContractMaxReplaceCount"] = emptyFutureParams.NumReplace.ToString();
            param["shortContractVol"] = emptyFutureParams.ShortContractVol.ToString();
            param["shortContractOrderNum"] = emptyFutureParams.ShortContractOrderNum.ToString();

            // The short leg's close-today flag is sent only when its side is FD; with any other
            // side the key is left out entirely. bool.ToString gives "True", which is lowered to
            // "true".
            if (emptyFutureParams.TradeSide.Equals("FD"))
            {
                param["shortContractCloseTodayFlag"] = emptyFutureParams.CloseToday.ToString().ToLower();
            }

            param["longContract"] = longFutureParams.Symbol;
            param["longContractOpenCloseType"] = _TradeSideConvertMap[longFutureParams.TradeSide];
            param["longContractPriceType"] = longFutureParams.PriceType;
            param["longContractTick"] = longFutureParams.PriceOffsetTicks.ToString();
            param["longContractReplacePriceType"] = longFutureParams.PriceTypeBD;
            param["longContractReplaceTicks"] = longFutureParams.ReplacePriceOffsetTicks.ToString();
            param["longContractAutoCancelTime"] = longFutureParams.AutoCancelSec.ToString();
            param["longContractMaxReplaceCount"] = longFutureParams.NumReplace.ToString();
            param["longContractVol"] = longFutureParams.LongContractVol.ToString();
            param["longContractOrderNum"] = longFutureParams.LongContractOrderNum.ToString();
            // The same rule applies to the long leg, keyed on FC instead of FD.
            if (longFutureParams.TradeSide.Equals("FC"))
            {
                param["longContractCloseTodayFlag"] = longFutureParams.CloseToday.ToString().ToLower();
            }

            param["hedgeFlag"] = vm.OtherParam.HedgeFlag;
            param["triggerPriceDiff"] =  vm.OtherParam.TriggerBasis.ToString() ;
            param["orderSequence"] = vm.OtherParam.OrderSequence;
            param["intervalTime"] = vm.OtherParam.OrderInterval.ToString();
            param["singleQty"] = vm.OtherParam.SingleOrderCount.ToString();
            param["totalCount"] = vm.OtherParam.TLTimes.ToString();
            // The flag is sent negated: a view model value of true sends "false". InstanceUpdate
            // negates it again on read, so a round trip restores the view model value.
            param["continueIfFirstLegOrderFailed"] = (!vm.OtherParam.ContinueIfFirstLegOrderFailed).ToString().ToLower() ;

            param["isBeginAtOnce"] = vm.IsBeginAtOnce ? "true" : "false";

            return param;
        }

        /// <summary>
        /// Copies server-side parameters back onto the view model. Every key is optional: a missing
        /// key leaves its property unchanged, and numbers that fail to parse become 0 through the
        /// Safe* helpers.
        /// </summary>
        private void InstanceUpdate(CalendarSpreadArbitrageInstanceViewModel vm, AlgoInstanceInfoEx info)
        {
            if (vm == null || info == null)
            {
                return;
            }

            var param = info.m_Params;
            if (param == null || param.Count <= 0)
            {
                return;
            }

            // Both legs get the same account, and only when both the account and its type are
            // present.
            if (param.ContainsKey("futureAcct") && param.ContainsKey("futureAcctType"))
            {
                vm.EmptyFutureParam.SetAccount(param["futureAcct"], param["futureAcctType"]);
                vm.LongFutureParam.SetAccount(param["futureAcct"], param["futureAcctType"]);
            }

            if (param.ContainsKey("shortContract"))
            {
                vm.EmptyFutureParam.Symbol = param["shortContract"];
            }

            if (param.ContainsKey("shortContractPriceType"))
            {
                vm.EmptyFutureParam.PriceType = param["shortContractPriceType"];
            }

            if (param.ContainsKey("shortContractTick"))
            {
                vm.EmptyFutureParam.PriceOffsetTicks = SafeConvertStringToInt(param["shortContractTick"]);
            }

            if (param.ContainsKey("shortContractReplacePriceType"))
            {
                vm.EmptyFutureParam.PriceTypeBD = param["shortContractReplacePriceType"];
            }

            if (param.ContainsKey("shortContractReplaceTicks"))
            {
                vm.EmptyFutureParam.ReplacePriceOffsetTicks = SafeConvertStringToInt(param["shortContractReplaceTicks"]);
            }

            if (param.ContainsKey("shortContractAutoCancelTime"))
            {
                vm.EmptyFutureParam.AutoCancelSec = SafeConvertStringToInt(param["shortContractAutoCancelTime"]);
            }

            if (param.ContainsKey("shortContractMaxReplaceCount"))
            {
                vm.EmptyFutureParam.NumReplace = SafeConvertStringToInt(param["shortContractMaxReplaceCount"]);
            }

            if (param.ContainsKey("shortContractVol"))
            {
                vm.EmptyFutureParam.ShortContractVol = SafeConvertStringToInt(param["shortContractVol"]);
            }

            if (param.ContainsKey("shortContractOrderNum"))
            {
                vm.EmptyFutureParam.ShortContractOrderNum = SafeConvertStringToInt(param["shortContractOrderNum"]);
            }

            // Reverses _TradeSideConvertMap for the short leg: "1" gives FB and "2" gives FD. A
            // blank value or any other value leaves TradeSide as it was.
            if (param.ContainsKey("shortContractOpenCloseType") && !string.IsNullOrWhiteSpace(param["shortContractOpenCloseType"]))
            {
                switch (param["shortContractOpenCloseType"])
                {
                    case "1":
                        vm.EmptyFutureParam.TradeSide = "FB";
                        break;
                    case "2":
                        vm.EmptyFutureParam.TradeSide = "FD";
                        break;
                    default:
                        break;
                }
            }

            if (param.ContainsKey("shortContractCloseTodayFlag"))
            {
                // This is an exact, case-sensitive match: only "true" sets CloseToday, and "True"
                // or any other text clears it.
                vm.EmptyFutureParam.CloseToday = param["shortContractCloseTodayFlag"].Equals("true") ? true : false;
            }

            if (param.ContainsKey("longContract"))
            {
                vm.LongFutureParam.Symbol = param["longContract"];
            }

            if (param.ContainsKey("longContractPriceType"))
            {
                vm.LongFutureParam.PriceType = param["longContractPriceType"];
            }

            if (param.ContainsKey("longContractTick"))
            {
                vm.LongFutureParam.PriceOffsetTicks = SafeConvertStringToInt(param["longContractTick"]);
            }

            if (param.ContainsKey("longContractReplacePriceType"))
            {
                vm.LongFutureParam.PriceTypeBD = param["longContractReplacePriceType"];
            }

            if (param.ContainsKey("longContractReplaceTicks"))
            {
                vm.LongFutureParam.ReplacePriceOffsetTicks = SafeConvertStringToInt(param["longContractReplaceTicks"]);
            }

            if (param.ContainsKey("longContractAutoCancelTime"))
            {
                vm.LongFutureParam.AutoCancelSec = SafeConvertStringToInt(param["longContractAutoCancelTime"]);
            }

            if (param.ContainsKey("longContractMaxReplaceCount"))
            {
                vm.LongFutureParam.NumReplace = SafeConvertStringToInt(param["longContractMaxReplaceCount"]);
            }

            if (param.ContainsKey("longContractVol"))
            {
                vm.LongFutureParam.LongContractVol = SafeConvertStringToInt(param["longContractVol"]);
            }

            if (param.ContainsKey("longContractOrderNum"))
            {
                vm.LongFutureParam.LongContractOrderNum = SafeConvertStringToInt(param["longContractOrderNum"]);
            }

            // Long-leg mapping: "1" gives FA and "2" gives FC; any other value leaves TradeSide
            // unchanged.
            if (param.ContainsKey("longContractOpenCloseType") && !string.IsNullOrWhiteSpace(param["longContractOpenCloseType"]))
            {
                switch (param["longContractOpenCloseType"])
                {
                    case "1":
                        vm.LongFutureParam.TradeSide = "FA";
                        break;
                    case "2":
                        vm.LongFutureParam.TradeSide = "FC";
                        break;
                    default:
                        break;
                }
            }

            if (param.ContainsKey("longContractCloseTodayFlag"))
            {
                vm.LongFutureParam.CloseToday = param["longContractCloseTodayFlag"].Equals("true") ? true : false;
            }
            
            if (param.ContainsKey("triggerPriceDiff"))
            {
                // The parsed value is stored in OtherParam and also wrapped in a UIPrice for
                // display. For example, "1.5" becomes 1.5 in both places.
                vm.OtherParam.TriggerBasis = SafeConvetStringToDouble(param["triggerPriceDiff"]);
                vm.TriggerBasis = new UIPrice(vm.OtherParam.TriggerBasis, 0, "f2");
            }

            // Only the exact string "true" counts as valid. When the key is absent, the previous
            // CurrentPriceDiffValid is kept and decides the branch below.
            if (param.ContainsKey("currentPriceDiff_valid"))
            {
                vm.CurrentPriceDiffValid = param["currentPriceDiff_valid"] == "true" ? true : false;
            }

            // Both branches take currentPriceDiff when it is present. They differ only when it is
            // absent: a valid diff keeps its previous value, while an invalid one is reset to a
            // NaN UIPrice.
            if (vm.CurrentPriceDiffValid)
            {
                if (param.ContainsKey("currentPriceDiff"))
                {
                    vm.CurrentPriceDiff = new UIPrice(SafeConvetStringToDouble(param["currentPriceDiff"]), 0,"f2");
                }
            }
            else
            {
                if (param.ContainsKey("currentPriceDiff"))
                {
                    vm.CurrentPriceDiff = new UIPrice(SafeConvetStringToDouble(param["currentPriceDiff"]), 0, "f2");
                }
                else
                {
                    vm.CurrentPriceDiff = new UIPrice(double.NaN);
                }
            }

            if (param.ContainsKey("continueIfFirstLegOrderFailed"))
            {
                // Undoes the negation applied in StartParams, comparing case-insensitively; for
                // example, "False" sets the view model flag to true.
                vm.OtherParam.ContinueIfFirstLegOrderFailed = !param["continueIfFirstLegOrderFailed"].ToLower().Equals("true");
            }

            // StartParams never sends executedCnt; it is only read back here into ExecutedTLItems.
            if (param.ContainsKey("executedCnt"))
            {
                vm.ExecutedTLItems = SafeConvertStringToInt(param["executedCnt"]);
            }

            var otherParam = vm.OtherParam;
            if (param.ContainsKey("orderSequence"))
            {
                otherParam.OrderSequence = param["orderSequence"];
            }

            if (param.ContainsKey("hedgeFlag"))
            {
                otherParam.HedgeFlag = param["hedgeFlag"];
            }

            if (param.ContainsKey("totalCount"))
            {
                otherParam.TLTimes = SafeConvertStringToInt(param["totalCount"]);
            }

            if (param.ContainsKey("singleQty"))
            {
                otherParam.SingleOrderCount = SafeConvertStringToInt(param["singleQty"]);
            }

            if (param.ContainsKey("intervalTime"))
            {
                otherParam.OrderInterval = SafeConvertStringToInt(param["intervalTime"]);
            }
        }

        /// <summary>
        /// Returns 0 for null, empty, non-numeric or out-of-range text. For example, "12a" and
        /// "2147483648" both yield 0, so a 0 result can also mean the input could not be parsed.
        /// </summary>
        private int SafeConvertStringToInt(string str)
        {
            int ret = 0;
            if (!int.TryParse(str, out ret))
            {
                return 0;
            }

            return ret;
        }

        /// <summary>
        /// Uses the same fallback for doubles: anything double.TryParse rejects becomes 0, and that
        /// 0 then flows into TriggerBasis or CurrentPriceDiff.
        /// </summary>
        private double SafeConvetStringToDouble(string str)
        {
            double ret = 0;
            if (!double.TryParse(str, out ret))
            {
                return 0;
            }

            return ret;
        }


        /// <summary>
        /// Refreshes the view model's execution statistics from the first row of its statistics
        /// view. When the view model has no view yet, it falls back to the adapter's view for this
        /// InstanceID.
        /// </summary>
        private void ExecStaticUpdate(CalendarSpreadArbitrageInstanceViewModel vm, CATSBizAlgoExecStaticUpdate staticUpdate)
        {
            if (vm == null)
            {
                return;
            }

            var statisView = vm.ExecStatisDataView == null ?
                _Adapter.GetExecStatisDatasView(vm.InstanceID) : vm.ExecStatisDataView;
            if (statisView != null)
            {
                // Reads under the view's SyncObject so the collection is not enumerated while
                // another holder of that lock changes it.
                lock (statisView.SyncObject)
                {
                    var data = statisView.SourceCollection.Cast<StrategyExecStatisDataViewModel>().FirstOrDefault();
                    if (data != null)
                    {
                        vm.ExecStatisData = data;
                        // Remaining quantity is derived here rather than received: an OrderQty of
                        // 10 with a FilledQty of 4 gives a RemainQty of 6.
                        vm.ExecStatisData.RemainQty = data.OrderQty - data.FilledQty;
                    }
                }
            }
        }

        /// <summary>
        /// Ensures the strategy subscription exists before starting, then wraps the caller's
        /// callback so it runs on the UI dispatcher. On failure, an error box first shows the
        /// localized text plus the adapter's message; the callback is invoked on both success and
        /// failure. The returned bool comes straight from DoStartInstance.
        /// </summary>
        public static bool StartInstance(CalendarSpreadArbitrageInstanceViewModel vm, Action<bool, string> callback = null)
        {
            SubInstance();

            return GetInstance()._Adapter.DoStartInstance(vm, (ret, msg) =>
            {
                Application.Current.Dispatcher.BeginInvoke(() =>
                {
                    if (!ret)
                    {
                        MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_EnableCalanderSpreadFuturesArbitrageStrategyFailed",
                            WordsType.StaticWords)
                            + msg,
                            ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                    callback?.Invoke(ret, msg);
                });
            });
        }

        public static bool StopInstance(CalendarSpreadArbitrageInstanceViewModel vm, Action<bool, string> callback = null)
        {
            // Unlike StartInstance, this passes the callback through unchanged, so it is not
            // marshalled to the UI thread here and no error box is shown.
            return GetInstance()._Adapter.DoStopInstance(vm, callback );
        }

        /// <summary>
        /// Checks the flag under the shared lock, so concurrent callers send at most one
        /// subscription.
        /// </summary>
        public static void SubInstance()
        {
            lock (_mutext)
            {
                if (!_HasSubInstance)
                {
                    _HasSubInstance = true;
                    GetInstance()._Adapter.SubInstance(FutureSpreadStrategyID);
                }
            }
        }

        /// <summary>
        /// Sends only the three adjustable values together with type "update"; other parameters are
        /// not resent. A null view model returns false without contacting the adapter.
        /// </summary>
        public static bool UpdateInstanceOpenParam(double triggerBasis, int tlTimes, int singleOrderCount, CalendarSpreadArbitrageInstanceViewModel vm)
        {
            if (vm == null)
            {
                return false;
            }

            var param = new Dictionary<string, string>();
            param["type"] = "update";
            param["triggerPriceDiff"] = triggerBasis.ToString();
            param["totalCount"] = tlTimes.ToString();
            param["singleQty"] = singleOrderCount.ToString();
            return GetInstance()._Adapter.DoUpdateInstance(vm, param);
        }

        /// <summary>
        /// Pause and resume send just a type marker, and the view model argument is not read.
        /// </summary>
        private static Dictionary<string, string> PauseParams(CalendarSpreadArbitrageInstanceViewModel vm)
        {
            return new Dictionary<string, string>() { { "type", "pause" } };
        }

        public static bool PauseInstance(CalendarSpreadArbitrageInstanceViewModel vm)
        {
            return GetInstance()._Adapter.DoPauseInstance(vm);
        }

        private static Dictionary<string, string> ResumeParams(CalendarSpreadArbitrageInstanceViewModel vm)
        {
            return new Dictionary<string, string>() { { "type", "resume" } };
        }

        public static bool ResumeInstance(CalendarSpreadArbitrageInstanceViewModel vm)
        {
            return GetInstance()._Adapter.DoResumeInstance(vm);
        }
    }
}
