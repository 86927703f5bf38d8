/*
 * Exposes GPDX strategy instances to the rest of the app through static methods that all forward
 * to one shared generic adapter. A lazily created singleton builds that adapter and registers
 * three private callbacks. StartParams turns a view model into the string map used at start.
 * InstanceUpdate parses strings sent back into the view model. ExecStaticUpdate rebuilds buy, sell
 * and net fill totals from the instance's execution statistics view. DoUpdateGPDX builds a smaller
 * map holding only the parameters that may change while the instance runs.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Generic;
using System.Linq;
using WCATSWPF.Helper;
using System.Windows;
using ZeroMQ;
using WCATSWPF.ViewModel;
using WCATSWPF.ViewModel.Strategy.GPDX;
using WCATSWPF.ViewModel.Strategy;

namespace WCATSWPF.CATSAdapter
{
    /// <summary> 
    /// Adapter for GPDX strategy instances
    /// </summary> 
    public class CATSGPDXAdapter
    {
        /// <summary> 
        /// GPDX
        /// </summary> 
        public static readonly string GPDX_AlgoID = "GPDX";

        /// <summary>
        /// Created on the first GetInstance call and then returned for the rest of the process;
        /// every static action reaches the adapter through it.
        /// </summary>
        private static CATSGPDXAdapter _instance;

        /// <summary>
        /// Guards creation of _instance so that concurrent first callers cannot build two adapters.
        /// </summary>
        private static readonly object _mutext = new object();

        /// <summary>
        /// Holds the subscription and instance operations for the GPDX algorithm ID, and calls back
        /// into StartParams, InstanceUpdate and ExecStaticUpdate.
        /// </summary>
        private CATSAdapterBase<GPDXInstanceViewModel> _Adapter;

        #region Constructors and destructor

        /// <summary>
        /// Takes the lock on every call, not only the first, so each call pays for it even after
        /// _instance exists.
        /// </summary>
        public static CATSGPDXAdapter GetInstance()
        {
            lock (_mutext)
            {
                if (_instance == null)
                {
                    _instance = new CATSGPDXAdapter();
                }
                return _instance;
            }
        }
        #endregion

        /// <summary>
        /// Private so that GetInstance is the only way to create the adapter and register its
        /// callbacks.
        /// </summary>
        private CATSGPDXAdapter()
        {
            // The first argument is passed as null; the other three wrap this class's private
            // methods, and CATSAdapterBase decides when they run.
            _Adapter = new CATSAdapterBase<GPDXInstanceViewModel>(null,
                new ViewModelInstanceUpdate<GPDXInstanceViewModel>(InstanceUpdate),
                new ViewModelAlgoFieldParams<GPDXInstanceViewModel>(StartParams),
                new ViewModelExecStaticUpdate<GPDXInstanceViewModel>(ExecStaticUpdate)
                );
        }

        #region Actions
        /// <summary> 
        /// Subscribe to the instances that belong to this strategy 
        /// </summary> 
        public static void SubGPDXInstance()
        {
            // Calling this first creates the singleton if needed, so the callbacks are registered
            // before the subscription is made.
            CATSGPDXAdapter.GetInstance()._Adapter.SubInstance(GPDX_AlgoID);
        }

        /// <summary> 
        /// Start GPDX
        /// </summary> 
        /// <returns></returns> 
        public static bool DoStartGPDX(GPDXInstanceViewModel vm, Action<bool, string> callback = null)
        {
            // The return value and whether the callback fires both come from DoStartInstance;
            // callback may be left null.
            return CATSGPDXAdapter.GetInstance()._Adapter.DoStartInstance(vm, callback);
        }

        /// <summary> 
        /// Stop GPDX
        /// </summary> 
        /// <returns></returns> 
        public static bool DoStopGPDX(GPDXInstanceViewModel vm, Action<bool, string> callback = null)
        {
            // Same forwarding as start: the result and callback handling belong to DoStopInstance.
            return CATSGPDXAdapter.GetInstance()._Adapter.DoStopInstance(vm, callback);
        }

        /// <summary> 
        /// Pause GPDX
        /// </summary> 
        /// <returns></returns> 
        public static bool DoPauseGPDX(GPDXInstanceViewModel vm)
        {
            // Unlike start and stop, pause and resume take no callback, so the caller only gets
            // the adapter's bool result.
            return CATSGPDXAdapter.GetInstance()._Adapter.DoPauseInstance(vm);
        }

        /// <summary> 
        /// Resume GPDX
        /// </summary> 
        /// <returns></returns> 
        public static bool DoResumeGPDX(GPDXInstanceViewModel vm)
        {
            return CATSGPDXAdapter.GetInstance()._Adapter.DoResumeInstance(vm);
        }

        /// <summary> 
        /// Update GPDX
        /// </summary> 
        /// <returns></returns> 
        public static bool DoUpdateGPDX(GPDXInstanceViewModel vm, GPDXParamToUpdate param)
        {
            // A null view model or parameter set returns false without contacting the adapter.
            if (vm == null || param == null)
            {
                return false;
            }
            var mapValue = new Dictionary<string, string>();
            // The "type" entry marks the map as a parameter update, and only seven parameters
            // follow. Symbol, account and the other start-only fields are not resent.
            mapValue.Add("type", "updateParam");
            // Numbers are formatted with the invariant culture, so 0.5 is always sent as "0.5"
            // whatever the local decimal separator is.
            mapValue.Add("eachOrderQty", param.EachOrderQty.ToString());
            mapValue.Add("spreadThreshold", param.SpreadThreshold.ToString(System.Globalization.CultureInfo.InvariantCulture));
            mapValue.Add("minSpreadDiff", param.MinSpreadDiff.ToString(System.Globalization.CultureInfo.InvariantCulture));
            mapValue.Add("closeSpreadThreshold", param.CloseSpreadThreshold.ToString(System.Globalization.CultureInfo.InvariantCulture));
            mapValue.Add("stopClosePnl", param.StopClosePnl.ToString(System.Globalization.CultureInfo.InvariantCulture));
            // Times are sent as 24-hour HHmmss with the date dropped, e.g. 14:30:05 becomes
            // "143005".
            mapValue.Add("endTime", param.EndTime.ToString("HHmmss"));
            mapValue.Add("stopOpenPosTime", param.StopOpenPosTime.ToString("HHmmss"));
            return CATSGPDXAdapter.GetInstance()._Adapter.DoUpdateInstance(vm, mapValue);
        }

        #endregion Actions

        #region Static

        /// <summary>
        /// Builds the full set of nineteen keys used at start. Some keys differ from the property
        /// names: MaxPositionUseQty goes out as maxUseEnableQty and MaxNetBuyQty as maxPos, and
        /// InstanceUpdate reads the same keys back. vm and vm.InputParam are dereferenced with no
        /// null check.
        /// </summary>
        private Dictionary<string, string> StartParams(GPDXInstanceViewModel vm)
        {
            return new Dictionary<string, string>()
            {
                {"symbol",vm.SymbolFull},
                {"acctType",vm.AccountType},
                {"account",vm.Account},
                {"spreadThreshold",vm.InputParam.SpreadThreshold.ToString(System.Globalization.CultureInfo.InvariantCulture)},
                {"trendReverseThreshold",vm.InputParam.TrendReverseThreshold.ToString(System.Globalization.CultureInfo.InvariantCulture)},
                {"eachOrderQty",vm.InputParam.EachOrderQty.ToString()},
                {"maxUseEnableQty",vm.InputParam.MaxPositionUseQty.ToString()},
                {"maxPos",vm.InputParam.MaxNetBuyQty.ToString()},
                {"autoCancelSec",vm.InputParam.AutoCancelSec.ToString()},
                {"replaceMaxCount",vm.InputParam.ReplaceMaxCount.ToString()},
                {"beginTime",vm.InputParam.BeginTime.ToString("HHmmss")},
                {"endTime",vm.InputParam.EndTime.ToString("HHmmss")},
                {"enableBalancePosition",vm.InputParam.EnableBalancePosition ? "true" : "false"},
                {"minSpreadDiff",vm.InputParam.MinSpreadDiff.ToString(System.Globalization.CultureInfo.InvariantCulture)},
                {"closeSpreadThreshold",vm.InputParam.CloseSpreadThreshold.ToString(System.Globalization.CultureInfo.InvariantCulture)},
                {"stopClosePnl",vm.InputParam.StopClosePnl.ToString(System.Globalization.CultureInfo.InvariantCulture)},
                {"stopOpenPosTime",vm.InputParam.StopOpenPosTime.ToString("HHmmss") },
                {"buyCostRate",vm.InputParam.BuyCostRate.ToString(System.Globalization.CultureInfo.InvariantCulture)},
                {"sellCostRate",vm.InputParam.SellCostRate.ToString(System.Globalization.CultureInfo.InvariantCulture)}
            };
        }

        /// <summary>
        /// Merges the parameter map into the view model key by key. A present key overwrites the
        /// field, and a missing key leaves the current value. A null or empty map changes nothing.
        /// </summary>
        private void InstanceUpdate(GPDXInstanceViewModel vm, AlgoInstanceInfoEx info)
        {
            if (vm == null || info == null)
            {
                return;
            }
            // A bad value stops the remaining assignments at the first failing key. Fields already
            // written keep their new values, and the exception is logged rather than rethrown, so
            // the caller carries on.
            try
            {
                var instanceFieldParams = info.m_Params;
                if (instanceFieldParams != null && instanceFieldParams.Count > 0)
                {
                    // The symbol is copied as the raw string, with no parsing.
                    vm.SymbolFull = instanceFieldParams.ContainsKey("symbol") ? instanceFieldParams["symbol"] : vm.SymbolFull;

                    // Doubles are parsed with the invariant culture, matching the format
                    // StartParams uses to send them.
                    vm.InputParam.SpreadThreshold = instanceFieldParams.ContainsKey("spreadThreshold") ? double.Parse(instanceFieldParams["spreadThreshold"], System.Globalization.CultureInfo.InvariantCulture) : vm.InputParam.SpreadThreshold;
                    vm.InputParam.TrendReverseThreshold = instanceFieldParams.ContainsKey("trendReverseThreshold") ? double.Parse(instanceFieldParams["trendReverseThreshold"], System.Globalization.CultureInfo.InvariantCulture) : vm.InputParam.TrendReverseThreshold;
                    // Integer fields use int.Parse, so decimal text such as "5.0" throws and ends
                    // the merge.
                    vm.InputParam.EachOrderQty = instanceFieldParams.ContainsKey("eachOrderQty") ? int.Parse(instanceFieldParams["eachOrderQty"]) : vm.InputParam.EachOrderQty;
                    vm.InputParam.MaxPositionUseQty = instanceFieldParams.ContainsKey("maxUseEnableQty") ? int.Parse(instanceFieldParams["maxUseEnableQty"]) : vm.InputParam.MaxPositionUseQty;
                    vm.InputParam.MaxNetBuyQty = instanceFieldParams.ContainsKey("maxPos") ? int.Parse(instanceFieldParams["maxPos"]) : vm.InputParam.MaxNetBuyQty;
                    // autoCancelSec alone is parsed as a double and truncated toward zero, so
                    // "2.9" becomes 2 instead of throwing like the other integer fields.
                    vm.InputParam.AutoCancelSec = instanceFieldParams.ContainsKey("autoCancelSec") ? (int)double.Parse(instanceFieldParams["autoCancelSec"], System.Globalization.CultureInfo.InvariantCulture) : vm.InputParam.AutoCancelSec;
                    vm.InputParam.ReplaceMaxCount = instanceFieldParams.ContainsKey("replaceMaxCount") ? int.Parse(instanceFieldParams["replaceMaxCount"]) : vm.InputParam.ReplaceMaxCount;
                    // PadLeft restores a dropped leading zero before the exact HHmmss parse:
                    // "93000" becomes "093000", which is 09:30:00. The date part of the result is
                    // the current date.
                    vm.InputParam.BeginTime = instanceFieldParams.ContainsKey("beginTime") ?
                        DateTime.ParseExact(instanceFieldParams["beginTime"].PadLeft(6, '0'), "HHmmss", System.Globalization.CultureInfo.InvariantCulture) : vm.InputParam.BeginTime;
                    vm.InputParam.EndTime = instanceFieldParams.ContainsKey("endTime") ?
                        DateTime.ParseExact(instanceFieldParams["endTime"].PadLeft(6, '0'), "HHmmss", System.Globalization.CultureInfo.InvariantCulture) : vm.InputParam.EndTime;
                    // bool.Parse ignores case, so the lowercase "true"/"false" written by
                    // StartParams parse back correctly.
                    vm.InputParam.EnableBalancePosition = instanceFieldParams.ContainsKey("enableBalancePosition") ? bool.Parse(instanceFieldParams["enableBalancePosition"]) : vm.InputParam.EnableBalancePosition;
                    vm.InputParam.MinSpreadDiff = instanceFieldParams.ContainsKey("minSpreadDiff") ? double.Parse(instanceFieldParams["minSpreadDiff"], System.Globalization.CultureInfo.InvariantCulture) : vm.InputParam.MinSpreadDiff;
                    vm.InputParam.CloseSpreadThreshold = instanceFieldParams.ContainsKey("closeSpreadThreshold") ? double.Parse(instanceFieldParams["closeSpreadThreshold"], System.Globalization.CultureInfo.InvariantCulture) : vm.InputParam.CloseSpreadThreshold;
                    vm.InputParam.StopClosePnl = instanceFieldParams.ContainsKey("stopClosePnl") ? double.Parse(instanceFieldParams["stopClosePnl"], System.Globalization.CultureInfo.InvariantCulture) : vm.InputParam.StopClosePnl;
                    vm.InputParam.StopOpenPosTime = instanceFieldParams.ContainsKey("stopOpenPosTime") ?
                        DateTime.ParseExact(instanceFieldParams["stopOpenPosTime"].PadLeft(6, '0'), "HHmmss", System.Globalization.CultureInfo.InvariantCulture) : vm.InputParam.StopOpenPosTime;
                    vm.InputParam.BuyCostRate = instanceFieldParams.ContainsKey("buyCostRate") ? double.Parse(instanceFieldParams["buyCostRate"], System.Globalization.CultureInfo.InvariantCulture) : vm.InputParam.BuyCostRate;
                    vm.InputParam.SellCostRate = instanceFieldParams.ContainsKey("sellCostRate") ? double.Parse(instanceFieldParams["sellCostRate"], System.Globalization.CultureInfo.InvariantCulture) : vm.InputParam.SellCostRate;

                    // Update the current buy and sell spread thresholds
                    vm.CurrentBuySpreadThreshold = instanceFieldParams.ContainsKey("buySpreadThreshold") ? double.Parse(instanceFieldParams["buySpreadThreshold"], System.Globalization.CultureInfo.InvariantCulture) : vm.CurrentBuySpreadThreshold;
                    // buySpreadThreshold and sellSpreadThreshold are only read here; neither
                    // StartParams nor DoUpdateGPDX sends them.
                    vm.CurrentSellSpreadThreshold = instanceFieldParams.ContainsKey("sellSpreadThreshold") ? double.Parse(instanceFieldParams["sellSpreadThreshold"], System.Globalization.CultureInfo.InvariantCulture) : vm.CurrentSellSpreadThreshold;
                }
            }
            catch (Exception ex)
            {
                // The instance ID is taken from info, which the guard above has already checked is
                // not null.
                WHelper.AppendEventLog(Const.LogLevel.Error, Const.LogShowType.ConsoleEvent, "", "remind", "Background parameter incomplete or abnormal, instance not shown,ID{0},information:{1},\n{2}",
                    info.algoInstId, ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// Totals come from the statistics rows held in the data view. The view is taken from the
        /// view model, or looked up by InstanceID when the view model has none.
        /// </summary>
        private void ExecStaticUpdate(GPDXInstanceViewModel vm, CATSBizAlgoExecStaticUpdate staticUpdate)
        {
            if (vm == null)
            {
                return;
            }

            // Update statistics from the data view 
            SyncNeedListCollecitonView dataView = vm.ExecStatisDataView == null ? _Adapter.GetExecStatisDatasView(vm.InstanceID) : vm.ExecStatisDataView;
            // When no view is found, the stored buy and sell figures keep their old values, but
            // PnL is still recalculated afterwards.
            if (dataView != null)
            {
                // Locking the view's SyncObject keeps the source collection from changing while
                // both rows are searched and copied.
                lock (dataView.SyncObject)
                {
                    // Only the first row per side is used: the first one WHelper treats as a buy,
                    // and the first one it does not treat as a buy.
                    StrategyExecStatisDataViewModel buyExecStatisData = dataView.SourceCollection.Cast<StrategyExecStatisDataViewModel>().FirstOrDefault(x => WHelper.IsBuyTradeSide(x.Tradeside));
                    StrategyExecStatisDataViewModel sellExecStatisData = dataView.SourceCollection.Cast<StrategyExecStatisDataViewModel>().FirstOrDefault(x => !WHelper.IsBuyTradeSide(x.Tradeside));
                    // A side with no row keeps its previous quantity, amount and average price,
                    // and the net figures below are computed from those old values.
                    if (buyExecStatisData != null)
                    {
                        vm.InstanceStatisData.BuyQty = buyExecStatisData.FilledQty;
                        vm.InstanceStatisData.BuyAmount = buyExecStatisData.FillAmount;
                        vm.InstanceStatisData.BuyAvgPrice = buyExecStatisData.AvgFilledPrice;
                    }
                    if (sellExecStatisData != null)
                    {
                        vm.InstanceStatisData.SellQty = sellExecStatisData.FilledQty;
                        vm.InstanceStatisData.SellAmount = sellExecStatisData.FillAmount;
                        vm.InstanceStatisData.SellAvgPrice = sellExecStatisData.AvgFilledPrice;
                    }

                    // Net is buy minus sell from the stored values, e.g. BuyQty 1000 and SellQty
                    // 400 give NetQty 600. NetAmount is derived the same way.
                    vm.InstanceStatisData.NetQty = vm.InstanceStatisData.BuyQty - vm.InstanceStatisData.SellQty;
                    vm.InstanceStatisData.NetAmount = vm.InstanceStatisData.BuyAmount - vm.InstanceStatisData.SellAmount;
                }
            }

            // Calculate the instance pnl 
            vm.CalculatePnl();
        }

        #endregion
    }
}
