/*
 * Handles requests that arrive as string-keyed parameter dictionaries: it queues orders for user
 * confirmation, submits single or batch orders, cancels orders, starts or stops universal strategy
 * instances, and makes cash repayments on credit accounts. Most request handlers first pass the
 * caller's instance ID through CheckInstID, build domain objects from the parameters, call a
 * trading adapter, and answer through the callback with status "0" for success or "1" for failure,
 * plus a message and the original ZFrame. The confirmation queue ConfirmingOrderEntityList is
 * shared with the confirmation window's view model and guarded by one lock from
 * ConfirmingOrderEntityListSync. IsShowingConfirmWindow and OrderConfirmWindow track the single
 * open window, and closing it re-enters ShowOrderConfirmWindow so entries queued meanwhile get a
 * new window.
 */
using CATSBizManager_CSharp;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Runtime.InteropServices.ComTypes;
using System.Text;
using System.Text.RegularExpressions;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using DordeRo;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel;
using WCATSWPF.ViewModel.FinancingMargin;
using WCATSWPF.ViewModel.Other;
using WCATSWPF.ViewModel.Strategy.UniversalStrategyAPI;
using WCATSWPF.ViewModel.Trade;
using ZeroMQ;

namespace WCATSWPF.DataService
{
    public partial class ZMQService
    {
        /// <summary>
        /// 取消指定订单
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="isTimeout"></param>
        private void CancelOrderEntity(OrderEntity entity, bool isTimeout)
        {
            // A timeout also posts a local risk-control alert before replying; both paths reply
            // with status "1" and differ only in the message text.
            if (isTimeout)
            {
                ClientAlertManager.Singleton.AppendLocalAlert(ResourcesHelper.GetResource("Res_OrderManualConfirmationTimeout"), ResourcesHelper.GetResource("Res_StrategyProcedureRiskControl"));
                // The reply reuses the entity's stored topic and frame, so it goes out with the
                // same routing data as the request that queued the order.
                entity.Callback?.Invoke(entity.TopicString, "1", "wait for user to confirm orders timeout", entity.Frame);
            }
            else
            {
                entity.Callback?.Invoke(entity.TopicString, "1", "user do not confirm orders", entity.Frame);
            }
        }

        /// <summary>
        /// 取消全部订单
        /// </summary>
        private void CancelAllOrderEntity()
        {
            // Entries are taken out of the shared list under the lock and cancelled from this
            // copy, so the callbacks never walk the shared collection.
            List<OrderEntity> removeEntities = null;
            lock (ConfirmingOrderEntityListSync.GetCollectionSyncLock())
            {
                // RemoveAll on this collection yields the removed entries, which are copied with
                // ToList; the always-true predicate empties the queue.
                removeEntities = ConfirmingOrderEntityList.RemoveAll(x => true).ToList();
            }
            // Cancelled this way, each entry reports "user do not confirm orders", never the
            // timeout message.
            removeEntities.ForEach(x => CancelOrderEntity(x, false));
        }

        /// <summary>
        /// 取消指定实例的订单
        /// </summary>
        /// <param name="instanceID"></param>
        private void CancelOrderEntityOfInstance(string instanceID)
        {
            // An empty or null ID returns at once, so entries whose InstID is empty are never
            // cancelled through this method.
            if (string.IsNullOrEmpty(instanceID))
            {
                return;
            }

            List<OrderEntity> removeEntities = null;
            lock (ConfirmingOrderEntityListSync.GetCollectionSyncLock())
            {
                // Only entries whose InstID equals the given ID are removed; other instances'
                // orders stay queued and visible in the window.
                removeEntities = ConfirmingOrderEntityList.RemoveAll(x => x.InstID == instanceID).ToList();
            }
            removeEntities.ForEach(x => CancelOrderEntity(x, false));
        }

        ////////////////////////////弹出订单确认框/////////////////////////////////
        /// <summary>
        /// 是否正显示订单确认窗体，事件操作中要注意考虑线程互锁
        /// </summary>
        private bool IsShowingConfirmWindow { get; set; } = false;

        /// <summary>
        /// 订单确认窗体
        /// </summary>
        private Window OrderConfirmWindow { get; set; }

        /// <summary>
        /// 显示订单确认窗体
        /// </summary>
        /// <param name="entity"></param>
        private void ShowOrderConfirmWindow(OrderEntity entity)
        {
            // The add, the count check and the flag test all happen under one lock, so two
            // concurrent callers cannot both see no window open and create two windows.
            lock (ConfirmingOrderEntityListSync.GetCollectionSyncLock())
            {
                if (entity != null)
                {
                    // A null entity adds nothing; the window-closing handler passes null just to
                    // re-check whether entries are still queued.
                    ConfirmingOrderEntityList.Add(entity);
                }
                // The countdown starts on the UI thread whenever the queue is non-empty, including
                // when a window is already showing.
                if (ConfirmingOrderEntityList.Count > 0)
                {
                    //开始操作计数除计时
                    Application.Current.Dispatcher.BeginInvoke(() =>
                    {
                        StartCountingDownTimer();
                    });
                }
                // The flag is set before the asynchronous BeginInvoke runs, so a second call
                // arriving before the window exists does not schedule another one.
                if (!IsShowingConfirmWindow && ConfirmingOrderEntityList.Count > 0)// 防止出现重复的窗口
                {
                    this.IsShowingConfirmWindow = true;
                    Application.Current.Dispatcher.BeginInvoke(() =>
                    {
                        // The view model gets the live shared list and the same lock object, so it
                        // sees entries added after the window opens and must lock the same way.
                        var vm = new OrdersConfirmViewModelEx(ConfirmingOrderEntityList, ConfirmingOrderEntityListSync.GetCollectionSyncLock());
                        var confirmWindow = new DefaultWindow
                        {
                            Title = ResourcesHelper.GetResource("Res_AcknowledgementOfOrder"),
                            ShowInTaskbar = true,
                            ResizeMode = ResizeMode.NoResize,
                            WindowStartupLocation = WindowStartupLocation.CenterScreen,
                            Padding = new Thickness(),
                            Owner = null,
                            Content = vm,
                            Width = 600,
                            Height = 500
                        };
                        this.OrderConfirmWindow = confirmWindow;
                        // The title-bar close button is removed, so the window closes only through
                        // the view model's confirm or cancel path.
                        ExtensionWindowProperty.SetHasCloseBtn(confirmWindow, false);

                        // Closing clears the flag and the window reference under the lock, stops
                        // the countdown on the UI thread, then calls ShowOrderConfirmWindow(null)
                        // outside the lock; if orders remain or arrived meanwhile, a fresh window
                        // opens, otherwise nothing happens.
                        vm.RequestClosing += (object sender, EventArgs arg) =>
                        {
                            lock (ConfirmingOrderEntityListSync.GetCollectionSyncLock())
                            {
                                IsShowingConfirmWindow = false;
                                OrderConfirmWindow = null;
                                Application.Current.Dispatcher.BeginInvoke(() =>
                                {
                                    StopCountingDownTimer();
                                });
                            }
                            ShowOrderConfirmWindow(null);
                        };
                        // RequestClose is what actually closes the window; the confirm and cancel
                        // handlers reach it through CloseCommand.
                        vm.RequestClose += (a, b) =>
                        {
                            confirmWindow.Close();
                        };

                        // Confirming processes every queued entry and closes the window while
                        // holding the lock, so no new entry can slip in between the two steps.
                        vm.ConfirmEvent += (object sender, EventArgs arg) =>
                        {
                            lock (ConfirmingOrderEntityListSync.GetCollectionSyncLock())
                            {
                                ConfirmAllOrderEntity();
                                vm.CloseCommand.Execute(null);
                            }
                        };

                        // Cancelling empties the queue and answers every waiting requester with
                        // status "1" before the window closes.
                        vm.CancelEvent += (object sender, EventArgs arg) =>
                        {
                            lock (ConfirmingOrderEntityListSync.GetCollectionSyncLock())
                            {
                                CancelAllOrderEntity();
                                vm.CloseCommand.Execute(null);
                            }
                        };

                        confirmWindow.Show();
                    });
                }
            }
        }

        /// <summary>
        /// Maps an instance to the order type string sent with its orders; the type comes from
        /// _InstIDToType. An empty ID, an unknown ID or an unlisted type all fall back to
        /// "CLIENT_SERVICE_ORDER". For example, an ID registered with _JStrategy_Framework_Type
        /// yields "CLIENT_JAVASTRATEGY_ORDER".
        /// </summary>
        private string GetCorrType(string instID)
        {
            if (string.IsNullOrEmpty(instID))
            {
                return "CLIENT_SERVICE_ORDER";
            }

            // ContainsKey guards the indexer, so an unregistered ID gives an empty type instead of
            // an exception.
            var instType = _InstIDToType.ContainsKey(instID) ? _InstIDToType[instID] : string.Empty;
            if (instType == _PYStrategy_Framework_Type)
            {
                return "CLIENT_PYTHONSTRATEGY_ORDER";
            }
            if (instType == _JStrategy_Framework_Type)
            {
                return "CLIENT_JAVASTRATEGY_ORDER";
            }
            if (instType == _BackTest_Live_Type)
            {
                return "CLIENT_BACKTESTLIVE_ORDER";
            }
            if (instType == _BackTest_Live_Type_V2)
            {
                return "CLIENT_BACKTESTV2LIVE_ORDER";
            }
            return "CLIENT_SERVICE_ORDER";
        }

        /// <summary>
        /// Chooses the single-order adapter for exactly one order and the batch adapter otherwise;
        /// an empty list also takes the batch path. Every order from one call carries the same type
        /// from GetCorrType.
        /// </summary>
        private void DoOrder(List<BaseOrderViewModel> orders, IList<string> sourceIDs, Action<string, string, string, ZFrame> callback, ZFrame frame, string topicString, string instId, bool isFromOrderBatch)
        {
            // One type string covers the whole request, so every order from this call is tagged
            // the same way.
            var corrType = GetCorrType(instId);
            // The single-order path sends instId with "@@" and the source ID appended only when
            // exactly one non-empty source ID is given, e.g. instId "A1" with sourceIDs ["S9"]
            // gives "A1@@S9"; any other case sends just "A1".
            if (orders.Count == 1)
            {
                CATSOrderSingleAdapter.SubSingleOrder(orders[0]
                    , (ret, msg) =>
                    {
                        // Local order bookkeeping through OnOrderCB runs before the requester is
                        // answered.
                        OnOrderCB(ret, orders[0], msg);
                        // A one-order request that came through the batch entry point is answered
                        // in the batch reply format, hex(message)&hex(empty), so the caller can
                        // parse it like a batch result; a failure still returns the raw message.
                        if (isFromOrderBatch)
                        {
                            if (ret)
                            {
                                callback?.Invoke(topicString, "0", WHelper.ToHexString(msg, Encoding.UTF8) + "&" + WHelper.ToHexString(string.Empty, Encoding.UTF8), frame);
                            }
                            else
                            {
                                callback?.Invoke(topicString, "1", msg, frame);
                            }
                        }
                        else
                        {
                            callback?.Invoke(topicString, ret ? "0" : "1", msg, frame);
                        }
                    }
                    , corrType
                    , instId + (sourceIDs != null && sourceIDs.Count == 1 && !string.IsNullOrEmpty(sourceIDs[0]) ? "@@" + sourceIDs[0] : string.Empty)
                    , "");
            }
            else
            {
                // Each order gets its own copy of the type string, and each source ID becomes
                // instId@@sourceID (or bare instId when that ID is empty); with no source IDs the
                // list is passed as null.
                CATSOrderBatchAdapter.SubBatchOrder(orders
                    , (ret, no, results) =>
                    {
                        // Results are treated as index-aligned with the orders, so success also
                        // requires the same count; any mismatch falls into the failure branch.
                        if (ret && results != null && orders.Count == results.Count)
                        {
                            for (int i = 0; i < results.Count; i++)
                            {
                                var order = orders[i];
                                var noCreated = results[i].Item1;
                                // An order whose returned order number is empty is recorded as
                                // failed even when the batch call as a whole succeeded.
                                OnOrderCB(!string.IsNullOrEmpty(noCreated), order, noCreated);
                            }
                            // The reply joins one entry per order with "|", each entry being
                            // hex(Item1)&hex(Item2); the overall status is "0" even if single
                            // orders failed.
                            var combRespJson = string.Join("|", results.Select(re => WHelper.ToHexString(re.Item1, Encoding.UTF8) + "&" + WHelper.ToHexString(re.Item2, Encoding.UTF8)).ToArray());
                            //批量合并端交易请求，只要执行成功就回复“0”，具体的执行结果需要通过回调获取
                            callback?.Invoke(topicString, "0", combRespJson, frame);
                        }
                        else
                        {
                            // Only a single-result failure carries a message; it is then applied
                            // to every order. With other result shapes no order is marked and the
                            // reply message is empty.
                            var errMsg = string.Empty;
                            if (results != null && results.Count == 1)
                            {
                                errMsg = results[0].Item2;
                                foreach (var order in orders)
                                {
                                    OnOrderCB(false, order, errMsg);
                                }
                            }
                            callback?.Invoke(topicString, "1", errMsg, frame);
                        }
                    }
                    , orders.Select(x => corrType).ToList()
                    , sourceIDs != null && sourceIDs.Count > 0 ? sourceIDs.Select(x => instId + (!string.IsNullOrEmpty(x) ? "@@" + x : string.Empty)).ToList() : null
                    , null);
            }
        }

        /// <summary>
        /// Builds cancel items from parallel lists split on _ParamSepChar, driven by the
        /// account-type list. Building stops at the first index lacking an account or an order
        /// number, so three account types, two accounts and three order numbers give two items.
        /// </summary>
        private List<ITradeCancelItem> ConvertToCancelItem(Dictionary<string, string> param)
        {
            var result = new List<ITradeCancelItem>();

            // A missing key gives an empty array; without "accttype" no items are built at all.
            var accttypes = param.ContainsKey("accttype") ? param["accttype"].Split(_ParamSepChar) : new string[0];
            var accts = param.ContainsKey("acct") ? param["acct"].Split(_ParamSepChar) : new string[0];
            var orderNos = param.ContainsKey("orderno") ? param["orderno"].Split(_ParamSepChar) : new string[0];

            for (int i = 0; i < accttypes.Length; i++)
            {
                var cancel = new TradeCancelItem();
                cancel.AcctType = accttypes[i];
                if (i < accts.Length)
                {
                    cancel.Acct = accts[i];
                }
                else
                {
                    break;
                }
                if (i < orderNos.Length)
                {
                    cancel.OrderNoToCancel = orderNos[i];
                }
                else
                {
                    break;
                }
                result.Add(cancel);
            }
            return result;
        }

        private void DoCancelOrder(Dictionary<string, string> param, Action<string, string, string, ZFrame> callback, ZFrame frame)
        {
            // A missing "instid" key becomes an empty string, which CheckInstID then judges.
            var instId = param.ContainsKey("instid") ? param["instid"] : string.Empty;

            if (!CheckInstID(instId))
            {
                callback?.Invoke(GetTopicString(param), "1", "unauthorise request", frame);
                return;
            }

            var cancels = ConvertToCancelItem(param);
            if (cancels.Count > 0)
            {
                // One account that fails IsAccountValide rejects the whole batch before any risk
                // check or cancel is sent.
                if (cancels.FirstOrDefault(x => !CATSAccountInfoAdapter.IsAccountValide(x.Acct, x.AcctType)) == null)// 批量遇到未登录账号则拒绝常试执行
                {
                    var errMsg = string.Empty;
                    // The risk check runs on the whole list and can refuse the request with its
                    // own message before anything reaches the adapter.
                    if (!CheckCancelRisk(cancels, out errMsg))
                    {
                        callback?.Invoke(GetTopicString(param), "1", errMsg, frame);
                        return;
                    }

                    CATSOrderUpdateExAdapter.CancelOrdersEx(cancels
                        , (ret, msg, results) =>
                        {
                            var combRespJson = string.Empty;
                            if (ret)
                            {
                                // Per-item bookkeeping happens only when the result count matches
                                // the request count; a non-empty Item2 marks that cancel as
                                // accepted.
                                if (results != null && results.Count == cancels.Count())
                                {
                                    for (int i = 0; i < results.Count; i++)
                                    {
                                        var cancel = cancels[i];
                                        var ackCode = results[i].Item2;
                                        OnCancelCB(!string.IsNullOrEmpty(ackCode), cancel);
                                    }
                                }
                                // Each reply entry is hex(Item1)&hex(Item2)&hex(Item3), and
                                // entries are joined with "|".
                                combRespJson = string.Join("|", results.Select(re => $"{WHelper.ToHexString(re.Item1, Encoding.UTF8)}&{WHelper.ToHexString(re.Item2, Encoding.UTF8)}&{WHelper.ToHexString(re.Item3, Encoding.UTF8)}").ToArray());
                            }
                            else
                            {
                                // When the adapter call fails, every item is recorded as failed
                                // and its message is passed back without hex encoding.
                                foreach (var cancel in cancels)
                                {
                                    OnCancelCB(false, cancel);
                                }
                                combRespJson = msg;
                            }
                            callback?.Invoke(GetTopicString(param), ret ? "0" : "1", combRespJson, frame);
                        });
                }
                else
                {
                    callback?.Invoke(GetTopicString(param), "1", "exist cancel with unlogined acct", frame);
                }
            }
            else
            {
                callback?.Invoke(GetTopicString(param), "1", "no cancel is got from params", frame);
            }
        }

        /// <summary>
        /// Missing keys become empty strings; "param" arrives hex-encoded and is decoded as UTF-8.
        /// The caller's timeout becomes the instruction's remaining seconds.
        /// </summary>
        private ToBeConfirmInstructionViewModel ConvertToUniversalInstruction(Dictionary<string, string> param, string instId, int timeoutSecs)
        {
            var instruction = new ToBeConfirmInstructionViewModel();
            instruction.SourceChannel = UniversalUtils._ClientServiceChannel;
            instruction.SourceID = param.ContainsKey("sourceid") ? param["sourceid"] : string.Empty;
            instruction.AcctType = param.ContainsKey("accttype") ? param["accttype"] : string.Empty;
            instruction.Account = param.ContainsKey("acct") ? param["acct"] : string.Empty;
            // The symbol is padded and given an exchange suffix; if either step throws, the raw
            // symbol is kept instead.
            try
            {
                var symbol = WHelper.PadSymbol(param.ContainsKey("symbol") ? param["symbol"] : string.Empty);
                instruction.SymbolFull = WHelper.AppendExchange(symbol, true, true);
            }
            catch (Exception)
            {
                instruction.SymbolFull = param.ContainsKey("symbol") ? param["symbol"] : string.Empty;
            }
            instruction.TargetQty = param.ContainsKey("targetqty") ? param["targetqty"] : string.Empty;
            instruction.TradeSide = param.ContainsKey("tradeside") ? param["tradeside"] : string.Empty;
            instruction.Param = param.ContainsKey("param") ? WHelper.FromHexString(param["param"], Encoding.UTF8) : string.Empty;
            instruction.InstanceID = instId;
            instruction.RemainSeconds = timeoutSecs;
            return instruction;
        }

        /// <summary>
        /// Same mapping as ConvertToUniversalInstruction, except that target quantity and amount
        /// are pulled out of the decoded "param" text rather than read from their own keys.
        /// </summary>
        private ToBeConfirmInstructionViewModel ConvertToUniversalInstructionSupportAmt(Dictionary<string, string> param, string instId, int timeoutSecs)
        {
            var instruction = new ToBeConfirmInstructionViewModel();
            instruction.SourceChannel = UniversalUtils._ClientServiceChannel;
            instruction.SourceID = param.ContainsKey("sourceid") ? param["sourceid"] : string.Empty;
            instruction.AcctType = param.ContainsKey("accttype") ? param["accttype"] : string.Empty;
            instruction.Account = param.ContainsKey("acct") ? param["acct"] : string.Empty;
            try
            {
                var symbol = WHelper.PadSymbol(param.ContainsKey("symbol") ? param["symbol"] : string.Empty);
                instruction.SymbolFull = WHelper.AppendExchange(symbol, true, true);
            }
            catch (Exception)
            {
                instruction.SymbolFull = param.ContainsKey("symbol") ? param["symbol"] : string.Empty;
            }
            instruction.TradeSide = param.ContainsKey("tradeside") ? param["tradeside"] : string.Empty;
            instruction.InstanceID = instId;
            instruction.RemainSeconds = timeoutSecs;

            // Spaces are removed first, so "targetQty = 100" still matches the patterns below.
            var t1 = param.ContainsKey("param") ? WHelper.FromHexString(param["param"], Encoding.UTF8).Replace(" ", "") : string.Empty;
            // The capture runs up to the next ';' or the end of the text.
            var regTargetByQty = new Regex("targetQty=([^;]+);?");
            var matchTargetByQty = regTargetByQty.Match(t1);

            // Without a match, TargetQty is left at whatever the new view model holds.
            if (matchTargetByQty.Success)
                instruction.TargetQty = matchTargetByQty.Groups[1].Value;

            var regTargetByAmt = new Regex("targetAmt=([^;]+);?");
            var matchTargetByAmt = regTargetByAmt.Match(t1);
            if (matchTargetByAmt.Success)
            {
                if (matchTargetByAmt.Groups[1].Value.ToDouble(-1d) <= 0)
                {
                    instruction.TargetAmt = string.Empty;
                }
                else
                {
                    instruction.TargetAmt = matchTargetByAmt.Groups[1].Value;
                }
            }
            // The target fields are cut out of the remaining text, e.g.
            // "a=1;targetQty=5;targetAmt=0;b=2" becomes "a=1;b=2" with TargetQty "5" and TargetAmt
            // empty.
            t1 = Regex.Replace(t1, "target(Qty|Amt)=([^;]+);?", "");
            // Trailing ';' are trimmed and runs of ';' collapsed, so removing a field leaves no
            // empty segments.
            t1 = t1.TrimEnd(';');
            t1 = Regex.Replace(t1, ";;+", ";");

            instruction.Param = t1;
            return instruction;
        }

        /// <summary>
        /// The start wrappers differ only in the strategy type key and in whether the amount-aware
        /// conversion is used.
        /// </summary>
        private void DoStartAlgoInstance(Dictionary<string, string> param, Action<string, string, string, ZFrame> callback, ZFrame frame)
        {
            DoUniversalStartInstance(param, callback, frame, UniversalUtils._Algo_TypeKey);
        }

        private void DoStartAlgoInstanceSupportAmt(Dictionary<string, string> param, Action<string, string, string, ZFrame> callback, ZFrame frame)
        {
            DoUniversalStartInstanceSupportAmt(param, callback, frame, UniversalUtils._Algo_TypeKey);
        }

        private void DoStartSingleOrderInstance(Dictionary<string, string> param, Action<string, string, string, ZFrame> callback, ZFrame frame)
        {
            DoUniversalStartInstance(param, callback, frame, UniversalUtils._SingleOrder_TypeKey);
        }

        private void DoStartSPInstance(Dictionary<string, string> param, Action<string, string, string, ZFrame> callback, ZFrame frame)
        {
            DoUniversalStartInstance(param, callback, frame, UniversalUtils._SP_TypeKey);
        }

        /// <summary>
        /// Validates the caller's ID, builds the instruction, checks it, wraps it with its callback
        /// and frame, then either queues it for user confirmation or confirms it at once.
        /// </summary>
        private void DoUniversalStartInstance(Dictionary<string, string> param, Action<string, string, string, ZFrame> callback, ZFrame frame, string strategyType)
        {
            var instId = param.ContainsKey("instid") ? param["instid"] : string.Empty;

            if (!CheckInstID(instId))
            {
                callback?.Invoke(GetTopicString(param), "1", "unauthorise request", frame);
                return;
            }

            var instruction = ConvertToUniversalInstruction(param, instId, InstructionConfirmTimeoutSecs);
            // The instance ID also serves as the instruction's source group.
            instruction.SourceGroup = instId;
            instruction.StrategyType = strategyType;
            // Strategy type conversion runs after StrategyType is set, since it works on the
            // instruction just filled in.
            UniversalUtils.ConvertStrategyType(instruction);
            WHelper.AppendEventLog(LogLevel.Debug, instruction.ToString());
            if (!UniversalUtils.CheckInstructionValide(instruction))
            {
                var logStr = "invalid universal instruction ： " + instruction.ToString();
                WHelper.AppendEventLog(LogLevel.Error, logStr);
                var errMsg =  string.Empty;
                // Fields are checked in enum order and the first non-empty error text is returned;
                // if none gives text, the message is empty but the status is still "1".
                foreach (UniversalInstructionFields field in Enum.GetValues(typeof(UniversalInstructionFields)))
                {
                    errMsg = ResourcesHelper.GetResource(UniversalUtils.GetErrorDescription(field, instruction));
                    if (!string.IsNullOrEmpty(errMsg)) break;
                }
                callback?.Invoke(GetTopicString(param), "1", errMsg, frame);
                return;
            }

            // The entity gets the same timeout as the instruction's remaining seconds.
            var entity = new InstructionEntity(InstructionConfirmTimeoutSecs);
            entity.Instruction = instruction;
            entity.Callback = callback;
            entity.Frame = frame;
            entity.TopicString = GetTopicString(param);
            entity.InstID = instId;

            // The user-confirmation setting decides between the confirmation window and immediate
            // confirmation.
            if (DataServiceRIndexs.GetInstance().IsUserConfirmOrder)
            {
                ShowInstructionConfirmWindow(entity);
            }
            else
            {
                ConfirmInstructionEntity(entity);
            }
        }

        /// <summary>
        /// Same flow as DoUniversalStartInstance, except that
        /// ConvertToUniversalInstructionSupportAmt builds the instruction so a target amount can be
        /// given.
        /// </summary>
        private void DoUniversalStartInstanceSupportAmt(Dictionary<string, string> param, Action<string, string, string, ZFrame> callback, ZFrame frame, string strategyType)
        {
            var instId = param.ContainsKey("instid") ? param["instid"] : string.Empty;

            if (!CheckInstID(instId))
            {
                callback?.Invoke(GetTopicString(param), "1", "unauthorise request", frame);
                return;
            }
            var instruction = ConvertToUniversalInstructionSupportAmt(param, instId, InstructionConfirmTimeoutSecs);
            instruction.SourceGroup = instId;
            instruction.StrategyType = strategyType;
            UniversalUtils.ConvertStrategyType(instruction);
            WHelper.AppendEventLog(LogLevel.Debug, instruction.ToString());
            if (!UniversalUtils.CheckInstructionValide(instruction))
            {
                var logStr = "invalid universal instruction ： " + instruction.ToString();
                WHelper.AppendEventLog(LogLevel.Error, logStr);
                var errMsg = string.Empty;
                foreach (UniversalInstructionFields field in Enum.GetValues(typeof(UniversalInstructionFields)))
                {
                    errMsg = ResourcesHelper.GetResource(UniversalUtils.GetErrorDescription(field, instruction));
                    if (!string.IsNullOrEmpty(errMsg)) break;
                }
                callback?.Invoke(GetTopicString(param), "1", errMsg, frame);
                return;
            }

            var entity = new InstructionEntity(InstructionConfirmTimeoutSecs);
            entity.Instruction = instruction;
            entity.Callback = callback;
            entity.Frame = frame;
            entity.TopicString = GetTopicString(param);
            entity.InstID = instId;

            if (DataServiceRIndexs.GetInstance().IsUserConfirmOrder)
            {
                ShowInstructionConfirmWindow(entity);
            }
            else
            {
                ConfirmInstructionEntity(entity);
            }
        }

        /// <summary>
        /// Stops the strategy instance found by "sourceid"; note the lookup uses the source ID, not
        /// the caller's instance ID.
        /// </summary>
        private void DoUniversalStopInstance(Dictionary<string, string> param, Action<string, string, string, ZFrame> callback, ZFrame frame)
        {
            var instId = param.ContainsKey("instid") ? param["instid"] : string.Empty;

            if (!CheckInstID(instId))
            {
                callback?.Invoke(GetTopicString(param), "1", "unauthorise request", frame);
                return;
            }

            var sourceID = param.ContainsKey("sourceid") ? param["sourceid"] : string.Empty;
            var instance = StrategyViewModelFactory.GetInstance().GetInstanceBySourceID(sourceID);
            if (instance != null)
            {
                // The reply is sent from the stop callback, so it waits for the operation's
                // result; success carries an empty message.
                instance.DoOperation(StrategyOperationType.Stop, (ret, msg) =>
                {
                    callback?.Invoke(GetTopicString(param), ret ? "0" : "1", ret ? string.Empty : msg, frame);
                });
                return;
            }

            // The error text tells an empty source ID apart from one that matched no instance.
            callback?.Invoke(GetTopicString(param), "1", string.IsNullOrEmpty(sourceID) ? "can't be empty sourceid" : "can't find the strategy with sourceid : " + sourceID, frame);
        }

        /// <summary>
        /// Checks run in order: caller ID, account fields present, account logged in, credit
        /// account type, positive numeric amount; the first failure replies "1" with its own
        /// message.
        /// </summary>
        private void DoRzrqCashRepayment(Dictionary<string, string> param, Action<string, string, string, ZFrame> callback, ZFrame frame)
        {
            var instId = param.ContainsKey("instid") ? param["instid"] : string.Empty;

            if (!CheckInstID(instId))
            {
                callback?.Invoke(GetTopicString(param), "1", "unauthorise request", frame);
                return;
            }

            var accttype = param.ContainsKey("accttype") ? param["accttype"] : string.Empty;
            var acct = param.ContainsKey("acct") ? param["acct"] : string.Empty;
            var moneyType = param.ContainsKey("currency") ? param["currency"] : string.Empty;
            var payType = param.ContainsKey("paytype") ? param["paytype"] : string.Empty;
            var amt = param.ContainsKey("amount") ? param["amount"] : string.Empty;
            var compact = param.ContainsKey("compact") ? param["compact"] : string.Empty;
            var cashgroupProp = param.ContainsKey("cashgroupprop") ? param["cashgroupprop"] : string.Empty;

            if (string.IsNullOrEmpty(accttype) || string.IsNullOrEmpty(acct))
            {
                callback?.Invoke(GetTopicString(param), "1", "need acct and accttype param", frame);
                return;
            }

            if (!CATSAccountInfoAdapter.IsAccountValide(acct, accttype))
            {
                callback?.Invoke(GetTopicString(param), "1", $"acct {acct}({accttype}) not logined", frame);
                return;
            }

            if (!CATSBizBase.IsCreditAcct(accttype))
            {
                callback?.Invoke(GetTopicString(param), "1", "should be credit account", frame);
                return;
            }

            // The amount must parse and be greater than zero; "0", "-5" or "abc" are all refused.
            if (string.IsNullOrEmpty(amt) || !amt.IsDouble() || amt.ToDouble(-1d) <= 0)
            {
                callback?.Invoke(GetTopicString(param), "1", "need valide amount param", frame);
                return;
            }

            // Currency, pay type, contract and cash-group property pass through unchecked and may
            // be empty.
            var req = new CashRepaymentReq();
            req.SetAccount(acct, accttype);
            req.MoneyType = moneyType;
            req.PayType = payType;
            req.OccurBalance = amt.ToDouble(-1d);
            req.CompactId = compact;
            req.CashgroupProp = cashgroupProp;

            var errMsg = string.Empty;
            // Risk is checked for this one account with an empty third tuple value before the
            // repayment is sent.
            if (CheckOrderRisk(new List<Tuple<string, string, string>> { new Tuple<string, string, string>(accttype, acct, string.Empty) }, out errMsg))
            {
                FinancingSecuritiesRequestManage.CashRepayment(req, (ret, msg) =>
                {
                    // Success replies "0" with an empty message; failure passes back the adapter's
                    // message.
                    callback?.Invoke(GetTopicString(param), ret ? "0" : "1", ret ? string.Empty : msg, frame);
                });
            }
            else
            {
                callback?.Invoke(GetTopicString(param), "1", errMsg, frame);
            }
        }
    }
}
