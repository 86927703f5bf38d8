/*
 * Connects the multi-strategy portfolio algo to its WPF view models through one lazily created
 * shared instance that wraps a generic adapter. The constructor gives that adapter callbacks for
 * instance updates, for execution-statistics updates and for building pause and resume parameters.
 * Instance updates copy identifying fields and notifications onto the view model. Statistics
 * updates recompute buy and sell totals, split into stock and future, and then fan the update out
 * to weakly held listeners. Static entry points start a portfolio by turning a parameter view
 * model into an algo start request, and stop, pause or resume an instance through the same
 * adapter.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Strategy;

namespace WCATSWPF.CATSAdapter
{
    /// <summary>
    /// Obtained only through GetInstance, because the constructor is private, so every caller
    /// shares one adapter and one listener list.
    /// </summary>
    public class CATSHYExtendPortfolioAdapter
    {
        /// <summary>
        /// Carries the raw statistics update to listeners registered through RegisterStaticUpdate.
        /// Handlers receive plain EventArgs and must cast them to this type to read it.
        /// </summary>
        public class StaticUpdateEventArgs : EventArgs
        {
            public CATSBizAlgoExecStaticUpdate staticUpdate;
        }

        /// <summary>
        /// Listeners are held weakly, so registering does not keep a handler's target alive.
        /// Entries whose target has been collected are pruned lazily during the next dispatch.
        /// </summary>
        private List<WeakReference<EventHandler>> _HandlerList = new List<WeakReference<EventHandler>>();
        /// <summary>
        /// Ignores null and any handler that equals a live entry, so registering twice still
        /// delivers once. Delegate equality compares target and method, so a fresh delegate for the
        /// same object and method counts as a duplicate. An entry leaves the list only after its
        /// target is collected.
        /// </summary>
        public void RegisterStaticUpdate(EventHandler handler)
        {
            if (handler == null)
            {
                return;
            }
            foreach (var whandler in _HandlerList)
            {
                EventHandler h;
                if (whandler.TryGetTarget(out h) && h == handler)
                {
                    return;
                }
            }
            _HandlerList.Add(new WeakReference<EventHandler>(handler));
        }
        /// <summary>
        /// Invokes each live listener synchronously on the calling thread, giving each one its own
        /// args object, and collects entries whose target is gone. Removal waits until after the
        /// loop because changing the list while enumerating it would throw.
        /// </summary>
        private void DoStaticUpdateHandler(CATSBizAlgoExecStaticUpdate staticUpdate)
        {
            IList<Object> expired = new List<Object>();
            foreach (var whandler in _HandlerList)
            {
                EventHandler h;
                if (whandler.TryGetTarget(out h))
                {
                    h(this, new StaticUpdateEventArgs() { staticUpdate = staticUpdate });
                }
                else
                {
                    expired.Add(whandler);
                }
            }
            if (expired.Count > 0)
            {
                _HandlerList.RemoveAll(x => expired.Contains(x));
            }
        }

        /// <summary>
        /// Created by the first GetInstance call, under _mutext, so concurrent first calls still
        /// yield a single instance.
        /// </summary>
        private static CATSHYExtendPortfolioAdapter _instance;
        public static CATSHYExtendPortfolioAdapter GetInstance()
        {
            lock (_mutext)
            {
                if (null == _instance)
                {
                    _instance = new CATSHYExtendPortfolioAdapter();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Generic adapter that receives the subscription, statistics-view lookup and stop, pause
        /// and resume requests; this class only supplies the callbacks wired in the constructor.
        /// </summary>
        private CATSAdapterBase<PortfolioExtendInstanceViewModel> _Adapter;
        private CATSHYExtendPortfolioAdapter()
        {
            // Only InstanceUpdate and ExecStaticUpdate are passed as callbacks. The bodies of
            // pause and resume requests come from the two funcs registered next.
            _Adapter = new CATSAdapterBase<PortfolioExtendInstanceViewModel>(null, InstanceUpdate, null, ExecStaticUpdate);
            _Adapter.SetPauseParamFunc(PauseParams);
            _Adapter.SetResumeParamFunc(ResumeParams);
        }

        private static readonly Object _mutext = new object();
        /// <summary>
        /// A parameter key containing this marker anywhere, not only at its start, is treated as a
        /// notification.
        /// </summary>
        private static readonly string _Notification_Prefix = "_NOTI_";
        /// <summary>
        /// A null view model or info, or an empty parameter map, leaves the view model untouched.
        /// Keys that match neither the notification marker nor the four named cases are ignored.
        /// </summary>
        private void InstanceUpdate(PortfolioExtendInstanceViewModel vm, AlgoInstanceInfoEx info)
        {
            if (null == vm || null == info)
            {
                return;
            }
            var mapParam = info.m_Params;
            if (mapParam != null && mapParam.Count > 0)
            {
                foreach (var pair in mapParam)
                {
                    // 处理通知
                    if (pair.Key.Contains(_Notification_Prefix))
                    {
                        // The key doubles as the notification ID, so a later update with the same
                        // key replaces the earlier entry instead of adding a second one.
                        var notification = new StrategyNotification(pair.Key);
                        notification.ParseParam(pair.Value);
                        // Notifications is changed only on the dispatcher thread. Because
                        // BeginInvoke is asynchronous, the removal and the add run after this
                        // method returns, later than the field assignments below.
                        Application.Current.Dispatcher.BeginInvoke(
                            delegate ()
                            {
                                vm.Notifications.RemoveAll(x => ((StrategyNotification)x).ID == pair.Key);
                                vm.Notifications.Add(notification);
                            }
                            );
                    }

                    // These four fields are assigned directly on the calling thread, unlike
                    // notifications.
                    switch (pair.Key)
                    {
                        case "portfolioId":
                            vm.PortfolioID = pair.Value;
                            break;
                        case "subAlgoId":
                            vm.SubAlgoID = pair.Value;
                            break;
                        case "wrapperId":
                            vm.WrapperID = pair.Value;
                            break;
                        case "facadeStatus":
                            vm.FacadeStatus = pair.Value;
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Totals are recomputed before listeners are notified, so handlers that read the view
        /// model see the values recomputed at this update.
        /// </summary>
        private void ExecStaticUpdate(PortfolioExtendInstanceViewModel vm, CATSBizAlgoExecStaticUpdate staticUpdate)
        {
            if (vm == null || staticUpdate == null)
            {
                return;
            }
            // 计算实例的附加统计信息
            CalculateInstanceStatisInfo(vm);

            // Invoke Event
            DoStaticUpdateHandler(staticUpdate);
        }

        /// <summary>
        /// Sums every row of the instance's execution-statistics view into overall, buy and sell
        /// totals, and splits each side into stock and future. A row counts as a buy when
        /// IsBuyTradeSide says so and goes to the sell side otherwise. It counts as a future when
        /// CommodityIsFuture says so and as stock otherwise.
        /// </summary>
        private void CalculateInstanceStatisInfo(PortfolioExtendInstanceViewModel vm)
        {
            int filledQty = 0, targetQty = 0;
            double filledAmount = 0;
            int buyFilledQty = 0, buyTargetQty = 0;
            double buyFilledAmount = 0;
            int stockBuyFilledQty = 0, stockBuyTargetQty = 0;
            double stockBuyFilledAmout = 0;
            int futureBuyFilledQty = 0, futureBuyTargetQty = 0;
            double futureBuyFilledAmout = 0;
            int sellFilledQty = 0, sellTargetQty = 0;
            double sellFilledAmount = 0;
            int stockSellFilledQty = 0, stockSellTargetQty = 0;
            double stockSellFilledAmout = 0;
            int futureSellFilledQty = 0, futureSellTargetQty = 0;
            double futureSellFilledAmout = 0;
            int buyCompleteComponentNum = 0, sellCompleteComponentNum = 0, completeComponentNum = 0;
            double estimateTargetAmount = 0;
            // When the view model has no view attached, the view is looked up by instance ID. If
            // neither exists, every earlier total on the view model is left as it was.
            var vmExecStatisView = vm.ExecStatisDataView != null ? vm.ExecStatisDataView : _Adapter.GetExecStatisDatasView(vm.InstanceID);
            if (vmExecStatisView == null)
                return;
            // Rows are enumerated under the view's SyncObject so the set being summed stays fixed.
            // The view model is written only after the lock is released.
            lock (vmExecStatisView.SyncObject)
            {
                foreach (StrategyExecStatisDataViewModel item in vmExecStatisView.SourceCollection)
                {
                    var isBuy = WHelper.IsBuyTradeSide(item.Tradeside);
                    var isFuture = WHelper.CommodityIsFuture(item.SymbolFull);
                    filledQty += item.FilledQty;
                    targetQty += item.TargetQty;
                    // A row whose filled quantity meets or exceeds its target counts as complete,
                    // including a row with target 0 and an overfilled row.
                    if (item.FilledQty >= item.TargetQty)
                    {
                        completeComponentNum++;
                    }
                    // Filled amount is average price × filled quantity × contract multiplier, and
                    // a NaN average counts as 0. Example: average 10.5, 200 filled, multiplier 1
                    // gives 2100.
                    var curFilledAmount = double.IsNaN(item.AvgFilledPrice.Value) ? 0 : item.AvgFilledPrice.Value * item.FilledQty * CATSBizBase.GetCommodityMultiplier(item.SymbolFull, item.AcctType);
                    filledAmount += curFilledAmount;
                    // The target estimate uses the average filled price when it is a number and
                    // the previous close when it is NaN. Example: NaN average, previous close 20,
                    // target 300, multiplier 1 adds 6000.
                    var curFilledPrice = double.IsNaN(item.AvgFilledPrice.Value) ? WHelper.GetPrevClosePrice(item.SymbolFull) : item.AvgFilledPrice.Value;
                    estimateTargetAmount += (curFilledPrice * item.TargetQty * CATSBizBase.GetCommodityMultiplier(item.SymbolFull, item.AcctType));
                    if (isBuy)
                    {
                        buyFilledQty += item.FilledQty;
                        buyTargetQty += item.TargetQty;
                        if (item.FilledQty >= item.TargetQty)
                        {
                            buyCompleteComponentNum++;
                        }
                        buyFilledAmount += curFilledAmount;
                        if (isFuture)
                        {
                            futureBuyFilledQty += item.FilledQty;
                            futureBuyTargetQty += item.TargetQty;
                            futureBuyFilledAmout += curFilledAmount;
                        }
                        else
                        {
                            stockBuyFilledQty += item.FilledQty;
                            stockBuyTargetQty += item.TargetQty;
                            stockBuyFilledAmout += curFilledAmount;
                        }
                    }
                    else
                    {
                        sellFilledQty += item.FilledQty;
                        sellTargetQty += item.TargetQty;
                        if (item.FilledQty >= item.TargetQty)
                        {
                            sellCompleteComponentNum++;
                        }
                        sellFilledAmount += curFilledAmount;
                        if (isFuture)
                        {
                            futureSellFilledQty += item.FilledQty;
                            futureSellTargetQty += item.TargetQty;
                            futureSellFilledAmout += curFilledAmount;
                        }
                        else
                        {
                            stockSellFilledQty += item.FilledQty;
                            stockSellTargetQty += item.TargetQty;
                            stockSellFilledAmout += curFilledAmount;
                        }
                    }
                }
            }
            // Every total is overwritten, so a category with no matching rows becomes 0 rather
            // than keeping its previous value.
            vm.TargetQty = targetQty;
            vm.FilledQty = filledQty;
            vm.FilledAmount = filledAmount;
            vm.BuyCompleteComponentNum = buyCompleteComponentNum;
            vm.SellCompleteComponentNum = sellCompleteComponentNum;
            vm.CompleteComponentNum = completeComponentNum;
            vm.BuyTargetQty = buyTargetQty;
            vm.BuyFilledQty = buyFilledQty;
            vm.BuyFilledAmount = buyFilledAmount;
            vm.StockBuyTargetQty = stockBuyTargetQty;
            vm.StockBuyFilledQty = stockBuyFilledQty;
            vm.StockBuyFilledAmount = stockBuyFilledAmout;
            vm.FutureBuyTargetQty = futureBuyTargetQty;
            vm.FutureBuyFilledQty = futureBuyFilledQty;
            vm.FutureBuyFilledAmount = futureBuyFilledAmout;
            vm.SellTargetQty = sellTargetQty;
            vm.SellFilledQty = sellFilledQty;
            vm.SellFilledAmount = sellFilledAmount;
            vm.StockSellTargetQty = stockSellTargetQty;
            vm.StockSellFilledQty = stockSellFilledQty;
            vm.StockSellFilledAmount = stockSellFilledAmout;
            vm.FutureSellTargetQty = futureSellTargetQty;
            vm.FutureSellFilledQty = futureSellFilledQty;
            vm.FutureSellFilledAmount = futureSellFilledAmout;
            vm.EstimateTargetAmount = estimateTargetAmount;
        }

        /// <summary>
        /// Subscribes the shared adapter using the multi-strategy algo ID.
        /// </summary>
        public void SubInstance()
        {
            _Adapter.SubInstance(PortfolioCommon.MultiStrategyAlgoID);
        }

        #region 暂停
        /// <summary>
        /// A pause request carries only the type marker; the view model is not consulted.
        /// </summary>
        private static Dictionary<string, string> PauseParams(PortfolioExtendInstanceViewModel vm)
        {
            return new Dictionary<string, string>() { { "type", "pause" } };
        }
        #endregion
        #region 恢复
        /// <summary>
        /// Set only for the duration of DoResume's adapter call. ResumeParams reads it, so the
        /// resume func sees a value only if the adapter invokes it before DoResumeInstance returns.
        /// </summary>
        private static PortfolioExtendOrderParameterViewModel _ResumingParameterVM = null;
        /// <summary>
        /// Builds the resume request from the staged parameters: the strategy fields that a start
        /// also uses, plus the type marker and the special-cash flag as 1 or 0. The fill result is
        /// ignored here, so an unrecognised strategy type still yields a request holding just those
        /// two keys.
        /// </summary>
        private static Dictionary<string, string> ResumeParams(PortfolioExtendInstanceViewModel vm)
        {
            Dictionary<string, string> fieldParams = new Dictionary<string, string>() { { "type", "resume" } };
            fieldParams["spcashStatus"] = _ResumingParameterVM.Param.UseSpCash ? "1" : "0";

            FillFieldParamsWithParameterViewModel(fieldParams, _ResumingParameterVM.Param, _ResumingParameterVM.NumCopies);
            return fieldParams;
        }
        #endregion

        #region 外部调用的方法
        /// <summary>
        /// Returns without invoking the callback in four cases: an empty portfolio ID, null params,
        /// an offset that fails to parse, or a strategy type that yields no parameters.
        /// </summary>
        public static void DoStartPortfolio(string portfolioID, PortfolioExtendParamViewModel param, string numCopies, bool autoRun, Action<bool, string> callback)
        {
            if (string.IsNullOrEmpty(portfolioID) || param == null)
            {
                return;
            }
            // 构造任务
            AlgoStartField startField = new AlgoStartField();
            startField.algoId = PortfolioCommon.MultiStrategyAlgoID;
            startField.mParams["portfolioId"] = portfolioID;
            if (autoRun)
            {
                // Marks the start as automatic; manual starts leave this key out.
                startField.mParams["invokeType"] = "auto_wpf";
            }
            startField.mParams["spcashStatus"] = param.UseSpCash ? "1" : "0";

            // 策略参数
            bool filled;
            // double.Parse on an offset string throws FormatException for non-numeric input. That
            // exception is logged and the start is abandoned.
            try
            {
                filled = FillFieldParamsWithParameterViewModel(startField.mParams, param, numCopies);
            }
            catch (FormatException ex)
            {
                WHelper.AppendEventLog(LogLevel.Info, "CATSHYExtendPortfolioAdapter.DoStartPortfolio Exception:{0}", ex.Message);
                return;
            }
            if (!filled)
            {
                return;
            }
            try
            {
                // 发送任务
                CATSBizManager.GetInstance().GetCatsAlgoManager().AlgoStart(startField,
                    (CRetVal<string> x) =>
                    {
                        // Result code 0 passes retVal as success, and any other code passes the
                        // error message. Either way the callback is queued on the UI dispatcher
                        // and runs asynchronously.
                        if (x.nRetCode == 0)
                        {
                            App.Current.Dispatcher.BeginInvoke(delegate ()
                            {
                                if (callback != null)
                                {
                                    callback(true, x.retVal);
                                }
                            });
                        }
                        else
                        {
                            App.Current.Dispatcher.BeginInvoke(delegate ()
                            {
                                if (callback != null)
                                {
                                    callback(false, x.sErrorMsg);
                                }
                            });
                        }
                    });
            }
            catch (CATSBizManager_CSharp.CATSBizException ex)
            {
                // A CATSBizException thrown by AlgoStart is reported through the callback
                // immediately on the calling thread, not through the dispatcher, and the message
                // gets a BizException: prefix.
                WHelper.AppendEventLog(LogLevel.Info, "CATSHYExtendPortfolioAdapter.DoStartPortfolio Exception:{0}", ex.Message);
                if (callback != null)
                {
                    callback(false, "BizException:" + ex.Message);
                }
                return;
            }
        }

        /// <summary>
        /// Writes strategy parameters into mParams for the composite-trade or algo-trade type and
        /// returns true. Null inputs, any other type, or a disabled algo return false. Existing
        /// entries with the same key are overwritten.
        /// </summary>
        public static bool FillFieldParamsWithParameterViewModel(Dictionary<string, string> mParams, PortfolioExtendParamViewModel order, string numCopies)
        {
            if (mParams == null || order == null)
            {
                return false;
            }
            if (order.SelectedStrategyType == PortfolioExtendParamViewModel._CompositeTrade)
            {
                mParams["shares"] = numCopies;
                mParams["autoCancelTime"] = order.CompositeParam.AutoCancelSec;
                mParams["maxReplaceCount"] = order.CompositeParam.NumReplace;
                mParams["priceTypeBuy"] = PortfolioCommon.ToPriceType(order.CompositeParam.BuyPriceTypeIndex);
                // Offsets are entered as percentages and sent as ratios with six decimals, so
                // "1.5" becomes "0.015000". Both the parse and the format use the current culture.
                mParams["priceRatioBuy"] = string.Format("{0:F6}", double.Parse(order.CompositeParam.BuyPriceOffset) / 100);
                mParams["priceTypeSell"] = PortfolioCommon.ToPriceType(order.CompositeParam.SellPriceTypeIndex);
                mParams["priceRatioSell"] = string.Format("{0:F6}", double.Parse(order.CompositeParam.SellPriceOffset) / 100);
                mParams["replacePriceTypeBuy"] = PortfolioCommon.ToPriceType(order.CompositeParam.BuyReplacePriceTypeIndex);
                mParams["replacePriceRatioBuy"] = string.Format("{0:F6}", double.Parse(order.CompositeParam.BuyReplacePriceOffset) / 100);
                mParams["replacePriceTypeSell"] = PortfolioCommon.ToPriceType(order.CompositeParam.SellReplacePriceTypeIndex);
                mParams["replacePriceRatioSell"] = string.Format("{0:F6}", double.Parse(order.CompositeParam.SellReplacePriceOffset) / 100);
                mParams["notBuyOnLLAndSellOnHL"] = order.CompositeParam.NotBuyOnLLAndSellOnHL ? "true" : "false";
                mParams["truncateOrderPrice"] = order.CompositeParam.TruncateOrderPrice ? "true" : "false";
                mParams["subAlgoId"] = PortfolioCommon.BatchOrderFacadeSubID;
                mParams["wrapperId"] = PortfolioCommon.BatchOrderFacadeZHJYWrapperId;

                mParams["allowExceedTargetQty"] = order.CompositeParam.AllowExceedTargetQty ? "1" : "0";
                mParams["isManualCancelReplace"] = order.CompositeParam.IsManualCancelReplace ? "1" : "0";
                mParams["rounds"] = order.CompositeParam.ExecuteTimes;
                mParams["notSellOnLLAndBuyOnHL"] = order.CompositeParam.NotSellOnLLAndBuyOnHL ? "true" : "false";
                mParams["interval"] = order.CompositeParam.ExecuteGapSeconds;
                mParams["hedgeFlag"] = order.CheckedHedgeFlag;
                return true;
            }
            else if (order.SelectedStrategyType == PortfolioExtendParamViewModel._AlgoTrade)
            {
                // When AlgoHelper reports the algo as disabled, nothing is written and false is
                // returned, which makes DoStartPortfolio abandon the start.
                if (AlgoHelper.GetInstance().IsAlgoEnabled(order.AlgoParam.AlgoId))
                {
                    // User input parameters are copied first, so the fixed keys written after them
                    // win if a name collides.
                    order.AlgoParam.InputParam.ToList().ForEach(x =>
                    {
                        mParams[x.ParamName] = x.StringValue;
                    });
                    mParams["subAlgoId"] = order.AlgoParam.AlgoId;
                    mParams["wrapperId"] = PortfolioCommon.BatchOrderFacadeAlgoTradeWrapperId;
                    mParams["shares"] = numCopies;
                    // The hedge-flag key is mapped through AlgoHelper to the algo's own parameter
                    // name, unlike the literal key used for composite trades.
                    mParams[AlgoHelper.GetInstance().StdNameToParamName(order.AlgoParam.AlgoId, "hedgeFlag")] = order.CheckedHedgeFlag;
                    return true;
                }
                else
                {
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// Stop and pause go through the singleton's adapter, creating it if this is its first use.
        /// </summary>
        public static void DoStop(PortfolioExtendInstanceViewModel vm, Action<bool, string> callback = null)
        {
            CATSHYExtendPortfolioAdapter.GetInstance()._Adapter.DoStopInstance(vm, callback);
        }
        public static void DoPause(PortfolioExtendInstanceViewModel vm, Action<bool, string> callback = null)
        {
            CATSHYExtendPortfolioAdapter.GetInstance()._Adapter.DoPauseInstance(vm, callback);
        }
        /// <summary>
        /// Null arguments return without calling the adapter. Otherwise resumeParams is staged in
        /// the static field that ResumeParams reads, the adapter is called, and the field is
        /// cleared again.
        /// </summary>
        public static void DoResume(PortfolioExtendInstanceViewModel vm, PortfolioExtendOrderParameterViewModel resumeParams)
        {
            if (null == vm || null == resumeParams)
            {
                return;
            }
            _ResumingParameterVM = resumeParams;
            CATSHYExtendPortfolioAdapter.GetInstance()._Adapter.DoResumeInstance(vm, null);
            _ResumingParameterVM = null;
        }
        #endregion
    }
}
