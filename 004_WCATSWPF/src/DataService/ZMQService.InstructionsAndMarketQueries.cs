/*
 * Turns request dictionaries received over ZeroMQ into trading actions, market-data queries and
 * status updates, and also runs the queue where instructions wait for the user to confirm them.
 * Each Do* handler reads string parameters from the dictionary, falling back to empty strings for
 * missing keys, validates them, calls a CATS service, and answers once through the callback with
 * the topic, a code ("0" success, "1" failure), a message or payload, and the original frame.
 * Pending instructions live in ConfirmingInstructionEntityList, guarded by its sync lock; a
 * one-second DispatcherTimer counts them down, and a single confirmation window lets the user
 * confirm or cancel them all. Per-instance timestamps throttle the option combination handlers,
 * and S_ETFInfoDic caches ETF lookups across calls.
 */
using System;
using System.Net.Sockets;
using System.Text;
using ZeroMQ;
using Newtonsoft.Json;
using WCATSWPF.DataService;
using WCATSWPF.Helper;
using CATSBizManager_CSharp;
using System.Diagnostics;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Threading;
using System.Linq;
using WCATSWPF.CATSAdapter;
using WCATSWPF.ViewModel.Analysis;
using WCATSWPF.ViewModel.Other;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace WCATSWPF.DataService
{
    public partial class ZMQService
    {
        #region 融资融券（TestRequest）
        /// <summary>
        /// 信用直接还券（保障platform的sdk调用）
        /// </summary>
        private void DoRzrqDirectStockReturn(Dictionary<string, string> param, Action<string, string, string, ZFrame> callback, ZFrame frame)
        {
            // The instid check comes first, so unauthorised callers get no information about which
            // other parameters are missing or wrong.
            string userInstID = param.ContainsKey("instid") ? param["instid"] : string.Empty;
            if (!CheckInstID(userInstID))
            {
                callback?.Invoke(GetTopicString(param), "1", "unauthorise request", frame);
                return;
            }
            // compact and cashgroupprop are optional and go to the request as empty strings when
            // absent; only account, symbol and qty are required.
            string accttype = param.ContainsKey("accttype") ? param["accttype"] : string.Empty;
            string acct = param.ContainsKey("acct") ? param["acct"] : string.Empty;
            string symbol = param.ContainsKey("symbol") ? param["symbol"] : string.Empty;
            string strQty = param.ContainsKey("qty") ? param["qty"] : string.Empty;
            string compactid = param.ContainsKey("compact") ? param["compact"] : string.Empty;
            string cashgroupprop = param.ContainsKey("cashgroupprop") ? param["cashgroupprop"] : string.Empty;
            string needLock = param.ContainsKey("lockflag") ? param["lockflag"] : string.Empty;

            if (string.IsNullOrEmpty(accttype) || string.IsNullOrEmpty(acct))
            {
                callback?.Invoke(GetTopicString(param), "1", "need acct and accttype param", frame);
                return;
            }
            // Validation runs in a fixed order and the first failure wins: account fields, login
            // state, credit account type, symbol, qty, then the risk check.
            if (!CATSAccountInfoAdapter.IsAccountValide(acct, accttype))
            {
                callback?.Invoke(GetTopicString(param), "1", string.Format("acct {0}({1}) not logined", acct, accttype), frame);
                return;
            }
            if (!CATSBizBase.IsCreditAcct(accttype))
            {
                callback?.Invoke(GetTopicString(param), "1", "should be credit account", frame);
                return;
            }
            if (string.IsNullOrEmpty(symbol))
            {
                callback?.Invoke(GetTopicString(param), "1", "need symbol param", frame);
                return;
            }
            // IsInt alone would accept "0" or "-3", so ToInt(-1) <= 0 also rejects non-positive
            // quantities; the -1 default keeps any failed parse on the rejected side too.
            if (string.IsNullOrEmpty(strQty) || !strQty.IsInt() || strQty.ToInt(-1) <= 0)
            {
                callback?.Invoke(GetTopicString(param), "1", "need valide qty param", frame);
                return;
            }

            string message;
            // The risk check receives one (accttype, acct, "") tuple; on failure it fills message,
            // which becomes the reply text in the else branch.
            if (CheckOrderRisk(new List<Tuple<string, string, string>> { new Tuple<string, string, string>(accttype, acct, string.Empty) }, out message))
            {
                var req = new WCATSWPF.ViewModel.FinancingMargin.DirectStockRepayReq();
                req.SetAccount(acct, accttype);
                req.Symbol = symbol;
                req.Qty = strQty.ToInt(-1);
                req.CompactId = compactid;
                req.CashgroupProp = cashgroupprop;
                // lockflag is compared case-insensitively: "true"/"TRUE" gives true,
                // "false"/"False" gives false, and anything else, including a missing key, leaves
                // NeedLock null.
                if (needLock.ToUpper() == "TRUE")
                {
                    req.NeedLock = true;
                }
                else if (needLock.ToUpper() == "FALSE")
                {
                    req.NeedLock = false;
                }
                else
                {
                    req.NeedLock = default(bool?);
                }
                // The reply is sent from the completion callback, not here, so the caller waits
                // until DirectStockReturn reports; on success the message is empty, on failure it
                // is msg.
                WCATSWPF.ViewModel.FinancingMargin.FinancingSecuritiesRequestManage.DirectStockReturn(req, (ret, msg) =>
                {
                    callback?.Invoke(GetTopicString(param), ret ? "0" : "1",
                        ret ? string.Empty : msg, frame);
                });
            }
            else
            {
                callback?.Invoke(GetTopicString(param), "1", message, frame);
            }
        }
        #endregion

        #region 组合策略期权 拆分合并展期（主要为实盘）
        /// <summary>
        /// Packs or unpacks an option combination for an option account and replies with the
        /// adapter's result; the handler is async, so the reply is sent after the awaited call
        /// completes.
        /// </summary>
        private async void DoOptionCombinationOrder(Dictionary<string, string> param, Action<string, string, string, ZFrame> callback, ZFrame frame)
        {
            string userInstID = param.ContainsKey("instid") ? param["instid"] : string.Empty;
            if (!CheckInstID(userInstID))
            {
                callback?.Invoke(GetTopicString(param), "1", "unauthorise request", frame);
                return;
            }
            // Throttle per instid: if the last accepted call from the same instance was under 5 ms
            // ago, the request is rejected. A stored DateTime.MinValue counts as no previous call.
            if (_DicOptionCombinationInstId.ContainsKey(userInstID) && _DicOptionCombinationInstId[userInstID] != DateTime.MinValue)
            {
                if ((DateTime.Now - _DicOptionCombinationInstId[userInstID]).TotalMilliseconds < 5)
                {
                    callback?.Invoke(GetTopicString(param), "1", "frequently CombinationOrder is not allowed", frame);
                    return;
                }
            }
            // The combination and leg fields (occode, ocid, firstcode, firstholdtype, secondcode,
            // secondholdtype, ocbs) are forwarded as given, empty when absent; only account and
            // qty are validated here.
            string accttype = param.ContainsKey("accttype") ? param["accttype"] : string.Empty;
            string acct = param.ContainsKey("acct") ? param["acct"] : string.Empty;
            string occode = param.ContainsKey("occode") ? param["occode"] : string.Empty;
            string ocId = param.ContainsKey("ocid") ? param["ocid"] : string.Empty;
            string optioncode = param.ContainsKey("firstcode") ? param["firstcode"] : string.Empty;
            string optionholdtype = param.ContainsKey("firstholdtype") ? param["firstholdtype"] : string.Empty;
            string secondcode = param.ContainsKey("secondcode") ? param["secondcode"] : string.Empty;
            string secondholdtype = param.ContainsKey("secondholdtype") ? param["secondholdtype"] : string.Empty;
            string strqty = param.ContainsKey("qty") ? param["qty"] : string.Empty;
            string ocbs = param.ContainsKey("ocbs") ? param["ocbs"] : string.Empty;

            if (string.IsNullOrEmpty(accttype) || string.IsNullOrEmpty(acct))
            {
                callback?.Invoke(GetTopicString(param), "1", "need acct and accttype param", frame);
                return;
            }
            if (!CATSAccountInfoAdapter.IsAccountValide(acct, accttype))
            {
                callback?.Invoke(GetTopicString(param), "1", string.Format("acct {0}({1}) not logined", acct, accttype), frame);
                return;
            }
            if (!CATSBizBase.IsOptionAcct(accttype))
            {
                callback?.Invoke(GetTopicString(param), "1", "should be option account", frame);
                return;
            }
            // Non-integer and non-positive quantities are separate checks, so the caller gets a
            // specific message for each, e.g. "abc" gets "must be integer" and "0" gets "must be
            // big than 0".
            if (!strqty.IsInt())
            {
                callback?.Invoke(GetTopicString(param), "1", "param qty must be integer", frame);
                return;
            }
            if (strqty.ToInt(-1) <= 0)
            {
                callback?.Invoke(GetTopicString(param), "1", "param qty must be big than 0", frame);
                return;
            }

            // The timestamp is written only after validation passes and before the await, so
            // rejected requests never start the throttle window, and a second request arriving
            // during the await is measured against this call.
            _DicOptionCombinationInstId[userInstID] = DateTime.Now;
            var ret = await CATSAwaitAdapter.PackOrUnPackOptionCombination(new PackOrUnPackOptionCombinationReq()
            {
                acctType = accttype,
                acct = acct,
                optionCombinationCode = occode,
                optionCombinationID = ocId,
                firstOptionCode = optioncode,
                firstOptionHoldType = optionholdtype,
                secondOptionCode = secondcode,
                secondOptionHoldType = secondholdtype,
                orderQty = strqty.ToInt(0),
                optionCombinationBS = ocbs
            });
            // On success the adapter's retVal string is the reply message; on failure sErrorMsg is
            // sent with code "1".
            callback?.Invoke(GetTopicString(param), ret.nRetCode == 0 ? "0" : "1",
                ret.nRetCode == 0 ? ret.retVal : ret.sErrorMsg, frame);
        }

        /// <summary>
        /// 组合行权和放弃（不需要执行方向）
        /// </summary>
        private async void DoOptionCombinationExercise(Dictionary<string, string> param, Action<string, string, string, ZFrame> callback, ZFrame frame)
        {
            // Same structure as DoOptionCombinationOrder but with its own throttle dictionary, so
            // a combination order and a combination exercise from one instance do not throttle
            // each other.
            string userInstID = param.ContainsKey("instid") ? param["instid"] : string.Empty;
            if (!CheckInstID(userInstID))
            {
                callback?.Invoke(GetTopicString(param), "1", "unauthorise request", frame);
                return;
            }
            if (_DicOptionCombinationExerciseInstId.ContainsKey(userInstID) && _DicOptionCombinationExerciseInstId[userInstID] != DateTime.MinValue)
            {
                if ((DateTime.Now - _DicOptionCombinationExerciseInstId[userInstID]).TotalMilliseconds < 5)
                {
                    callback?.Invoke(GetTopicString(param), "1", "frequently CombinationExercise is not allowed", frame);
                    return;
                }
            }
            string accttype = param.ContainsKey("accttype") ? param["accttype"] : string.Empty;
            string acct = param.ContainsKey("acct") ? param["acct"] : string.Empty;
            string optioncode = param.ContainsKey("firstcode") ? param["firstcode"] : string.Empty;
            string secondcode = param.ContainsKey("secondcode") ? param["secondcode"] : string.Empty;
            string strqty = param.ContainsKey("qty") ? param["qty"] : string.Empty;

            if (string.IsNullOrEmpty(accttype) || string.IsNullOrEmpty(acct))
            {
                callback?.Invoke(GetTopicString(param), "1", "need acct and accttype param", frame);
                return;
            }
            if (!CATSAccountInfoAdapter.IsAccountValide(acct, accttype))
            {
                callback?.Invoke(GetTopicString(param), "1", string.Format("acct {0}({1}) not logined", acct, accttype), frame);
                return;
            }
            if (!CATSBizBase.IsOptionAcct(accttype))
            {
                callback?.Invoke(GetTopicString(param), "1", "should be option account", frame);
                return;
            }
            if (!strqty.IsInt())
            {
                callback?.Invoke(GetTopicString(param), "1", "param qty must be integer", frame);
                return;
            }
            if (strqty.ToInt(-1) <= 0)
            {
                callback?.Invoke(GetTopicString(param), "1", "param qty must be big than 0", frame);
                return;
            }

            // Marks this instance's accepted exercise time before the awaited call, so the 5 ms
            // window above starts from this point.
            _DicOptionCombinationExerciseInstId[userInstID] = DateTime.Now;
            var ret = await CATSAwaitAdapter.ExerciseOptionCombination(new ExerciseOptionCombinationReq()
            {
                acctType = accttype,
                acct = acct,
                firstOptionCode = optioncode,
                secondOptionCode = secondcode,
                orderQty = strqty.ToInt(0)
            });
            callback?.Invoke(GetTopicString(param), ret.nRetCode == 0 ? "0" : "1",
                ret.nRetCode == 0 ? ret.retVal : ret.sErrorMsg, frame);
        }
        #endregion

        #region 持仓一键控制的弹窗管理
        /// <summary>
        /// Created on first start and then only enabled or disabled, never replaced.
        /// DispatcherTimer ticks on the dispatcher thread that created it, which is why callers
        /// start it through Application.Current.Dispatcher.
        /// </summary>
        private DispatcherTimer InstructionCountingDownTimer { get; set; }
        /// <summary>
        /// A first call builds the timer with a one-second interval and hooks the tick handler;
        /// later calls just re-enable the existing timer.
        /// </summary>
        private void StartInstructionCountingDownTimer()
        {
            if (InstructionCountingDownTimer == null)
            {
                InstructionCountingDownTimer = new DispatcherTimer();
                InstructionCountingDownTimer.Interval = TimeSpan.FromSeconds(1.0);
                InstructionCountingDownTimer.Tick += InstructionCountingDownTimer_Tick;
                InstructionCountingDownTimer.IsEnabled = true;
                InstructionCountingDownTimer.Start();
            }
            else
            {
                InstructionCountingDownTimer.IsEnabled = true;
            }
        }
        /// <summary>
        /// Disables the timer but keeps it, so the next start resumes the same instance; with no
        /// timer yet it does nothing.
        /// </summary>
        private void StopInstructionCountingDownTimer()
        {
            if (InstructionCountingDownTimer != null)
            {
                InstructionCountingDownTimer.IsEnabled = false;
            }
        }
        /// <summary>
        /// Once per second, every pending entry counts down under the lock, and entries with
        /// RemainSeconds &lt;= 0 are taken out of the list. The timeout replies are sent after the
        /// lock is released, so slow callbacks do not block threads queuing new entries.
        /// </summary>
        private void InstructionCountingDownTimer_Tick(object sender, EventArgs e)
        {
            List<InstructionEntity> expiredEntity = null;
            lock (ConfirmingInstructionEntityListSync.GetCollectionSyncLock())
            {
                foreach (InstructionEntity entity in ConfirmingInstructionEntityList)
                {
                    entity.CountDown();
                }
                expiredEntity = ConfirmingInstructionEntityList.RemoveAll(x => x.RemainSeconds <= 0).ToList();
            }
            if (expiredEntity != null && expiredEntity.Count > 0)
            {
                expiredEntity.ForEach(x => { CancelInstructionEntity(x, true); });
            }
        }
        /// <summary>
        /// Runs the risk check on the entry's single instruction; if it passes, the instruction is
        /// executed and the reply is sent from the execution callback after OnInstructionCB,
        /// otherwise the risk message is sent at once with "1".
        /// </summary>
        private void ConfirmInstructionEntity(InstructionEntity entity)
        {
            string message = string.Empty;
            if (CheckInstructionRisk(new List<ViewModel.Strategy.UniversalStrategyAPI.UniversalInstruction> { entity.Instruction }, out message))
            {
                ViewModel.Strategy.UniversalStrategyAPI.UniversalAPI.ExecuteInstruction(entity.Instruction, (ret, msg) =>
                {
                    OnInstructionCB(ret, entity.Instruction);
                    entity.Callback?.Invoke(entity.TopicString, ret ? "0" : "1", msg, entity.Frame);
                }, true, false);
            }
            else
            {
                entity.Callback?.Invoke(entity.TopicString, "1", message, entity.Frame);
            }
        }
        /// <summary>
        /// Drains the whole pending list under the lock and confirms each drained entry outside it;
        /// entries added after the drain stay queued for the next window.
        /// </summary>
        private void ConfirmAllInstructionEntity()
        {
            List<InstructionEntity> waitEntity = null;
            lock (ConfirmingInstructionEntityListSync.GetCollectionSyncLock())
            {
                waitEntity = ConfirmingInstructionEntityList.RemoveAll(x => true).ToList();
            }
            waitEntity.ForEach(x => { ConfirmInstructionEntity(x); });
        }
        /// <summary>
        /// A timeout also raises a local client alert before replying; a user cancel replies only.
        /// Both replies use code "1", so the requester sees the instruction as not executed.
        /// </summary>
        private void CancelInstructionEntity(InstructionEntity entity, bool isTimeout)
        {
            if (isTimeout)
            {
                ClientAlertManager.Singleton.AppendLocalAlert(ResourcesHelper.GetResource("Res_OrderManualConfirmationTimeout", null), ResourcesHelper.GetResource("Res_StrategyProcedureRiskControl", null));
                entity.Callback?.Invoke(entity.TopicString, "1", "wait for user to confirm orders timeout", entity.Frame);
            }
            else
            {
                entity.Callback?.Invoke(entity.TopicString, "1", "user do not confirm orders", entity.Frame);
            }
        }
        /// <summary>
        /// Drains every pending entry and answers each as a user cancel, not a timeout.
        /// </summary>
        private void CancelAllInstructionEntity()
        {
            List<InstructionEntity> waitEntity = null;
            lock (ConfirmingInstructionEntityListSync.GetCollectionSyncLock())
            {
                waitEntity = ConfirmingInstructionEntityList.RemoveAll(x => true).ToList();
            }
            waitEntity.ForEach(x => { CancelInstructionEntity(x, false); });
        }
        /// <summary>
        /// Withdraws only the entries whose InstID matches; a null or empty id is ignored so it
        /// cannot match entries with an empty InstID.
        /// </summary>
        private void CancelInstructionEntityOfInstance(string instanceID)
        {
            if (string.IsNullOrEmpty(instanceID))
            {
                return;
            }
            List<InstructionEntity> waitEntity = null;
            lock (ConfirmingInstructionEntityListSync.GetCollectionSyncLock())
            {
                waitEntity = ConfirmingInstructionEntityList.RemoveAll(x => x.InstID == instanceID).ToList();
            }
            waitEntity.ForEach(x => { CancelInstructionEntity(x, false); });
        }
        /// <summary>
        /// Set under the list lock before the window is actually created on the dispatcher, so
        /// concurrent callers see it and do not open a second window.
        /// </summary>
        private bool IsShowingInstructionConfirmWindow { get; set; }
        private Window InstructionConfirmWindow { get; set; }
        /// <summary>
        /// Queues the entry (null just re-evaluates the list), makes sure the countdown runs, and
        /// opens the confirmation window if none is showing; if one is already open, it flashes
        /// that window instead. Called with null from the closing handler so entries that arrived
        /// meanwhile get a fresh window.
        /// </summary>
        private void ShowInstructionConfirmWindow(InstructionEntity entity)
        {
            lock (ConfirmingInstructionEntityListSync.GetCollectionSyncLock())
            {
                if (entity != null)
                {
                    ConfirmingInstructionEntityList.Add(entity);
                }
                // The timer is started on the UI dispatcher whenever anything is pending,
                // including when the window is already showing.
                if (ConfirmingInstructionEntityList.Count > 0)
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() => { StartInstructionCountingDownTimer(); }));
                }
                // Between setting the flag and the dispatcher assigning InstructionConfirmWindow,
                // neither branch runs, so a new entry is only queued and the window is not
                // flashed.
                if (!IsShowingInstructionConfirmWindow && ConfirmingInstructionEntityList.Count > 0)
                {
                    IsShowingInstructionConfirmWindow = true;
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        // The view model is given the shared list itself, not a copy, which is why
                        // its handlers below take the same lock before touching it.
                        var vm = new InstructionsConfirmViewModel(ConfirmingInstructionEntityList);
                        var confirmWindow = new DefaultWindow
                        {
                            Title = ResourcesHelper.GetResource("Res_AcknowledgementOfOrder", null),
                            ShowInTaskbar = true,
                            ResizeMode = ResizeMode.NoResize,
                            WindowStartupLocation = WindowStartupLocation.CenterOwner,
                            Padding = new Thickness(),
                            Owner = null,
                            Content = vm,
                            Width = 600,
                            Height = 500
                        };
                        InstructionConfirmWindow = confirmWindow;
                        // The close button is removed so the window can only be closed through
                        // confirm or cancel, which always answer every pending entry.
                        DordeRo.ExtensionWindowProperty.SetHasCloseBtn(confirmWindow, false);

                        // On closing, the window state is cleared and the timer stopped under the
                        // lock, then ShowInstructionConfirmWindow(null) reopens a window if
                        // entries are still pending.
                        vm.RequestClosing += (object sender, EventArgs arg) =>
                        {
                            lock (ConfirmingInstructionEntityListSync.GetCollectionSyncLock())
                            {
                                IsShowingInstructionConfirmWindow = false;
                                InstructionConfirmWindow = null;
                                Application.Current.Dispatcher.BeginInvoke(new Action(() => { StopInstructionCountingDownTimer(); }));
                            }
                            ShowInstructionConfirmWindow(null);
                        };
                        vm.RequestClose += (a, b) => { confirmWindow.Close(); };
                        // The C# lock is reentrant, so ConfirmAllInstructionEntity can take the
                        // same lock again on this thread; the pending list is already empty when
                        // CloseCommand triggers RequestClosing.
                        vm.ConfirmEvent += (object sender, EventArgs arg) =>
                        {
                            lock (ConfirmingInstructionEntityListSync.GetCollectionSyncLock())
                            {
                                ConfirmAllInstructionEntity();
                                vm.CloseCommand.Execute(null);
                            }
                        };
                        // Mirrors the confirm handler: every pending entry is answered as a user
                        // cancel before the window is closed.
                        vm.CancelEvent += (object sender, EventArgs arg) =>
                        {
                            lock (ConfirmingInstructionEntityListSync.GetCollectionSyncLock())
                            {
                                CancelAllInstructionEntity();
                                vm.CloseCommand.Execute(null);
                            }
                        };
                        confirmWindow.Show();
                    }));
                }
                else if (IsShowingInstructionConfirmWindow && InstructionConfirmWindow != null)
                {
                    //下单二次确认置顶弹窗
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        // The field is read into a local inside the dispatched action, because the
                        // closing handler may clear it before this runs.
                        var window = InstructionConfirmWindow;
                        if (window != null)
                        {
                            Helper.FlashWindowHelper.Flash(new WindowInteropHelper(window).Handle);
                        }
                    }));
                }
            }
        }
        #endregion

        #region FD数据相关的服务
        /// <summary>
        /// Runs an FD data query whose sql, column names and column values arrive hex-encoded as
        /// UTF-8; names and values are split on _ParamSepChar and passed as parallel lists.
        /// </summary>
        private void DoGetFDData(Dictionary<string, string> param, Action<string, string, string, ZFrame> callback, ZFrame frame)
        {
            string strSql = param.ContainsKey("sql") ? WHelper.FromHexString(param["sql"], Encoding.UTF8) : string.Empty;
            string[] arrstrColumnNames = param.ContainsKey("names") ? WHelper.FromHexString(param["names"], Encoding.UTF8).Split(_ParamSepChar) : new string[0];
            string[] arrstrColumnValues = param.ContainsKey("values") ? WHelper.FromHexString(param["values"], Encoding.UTF8).Split(_ParamSepChar) : new string[0];

            // Requires non-empty SQL and equal counts of names and values; for example two names
            // and two values pass, two names and one value are rejected. With both keys missing,
            // both arrays are empty and the query still runs.
            if (!string.IsNullOrEmpty(strSql) && arrstrColumnNames.Length == arrstrColumnValues.Length)
            {
                try
                {
                    // The reply is sent from the query callback as grid data built from the
                    // returned column names and table rows.
                    ViewModel.Strategy.PythonBackTest.MDClientBizManager.BizInstance.GetCatsMDManager().QueryFDData(strSql, arrstrColumnNames.ToList(), arrstrColumnValues.ToList(), (ret) =>
                    {
                        if (ret.nRetCode == 0)
                        {
                            callback?.Invoke(GetTopicString(param), "0",
                                       TransportData.GetGridDataTD(ret.retVal.ColumnNames, ret.retVal.TableData), frame);
                        }
                        else
                        {
                            callback?.Invoke(GetTopicString(param), "1",
                                $"query FD Data error code : {ret.nRetCode},errMsg : {ret.sErrorMsg}", frame);
                        }
                    });
                }
                catch (CATSBizException e)
                {
                    callback?.Invoke(GetTopicString(param), "1", "query FD Data Exception : " + e.Message, frame);
                }
            }
            else
            {
                callback?.Invoke(GetTopicString(param), "1", "request with invalide param", frame);
            }
        }
        #endregion

        #region 运行状态更新
        /// <summary>
        /// 更新实时状态
        /// </summary>
        private void DoBTLiveStatus(Dictionary<string, string> param, Action<string, string, string, ZFrame> callback, ZFrame frame)
        {
            // The status update is queued to the UI dispatcher and the "0" reply is sent straight
            // away, so the reply only acknowledges receipt and does not report whether the update
            // succeeded.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                ViewModel.ClientStrategy.CSExecuteInfoMng.UpdateBTLiveStatusInfo(param.ContainsKey("instid") ? param["instid"] : string.Empty,
                    param.ContainsKey("stat") ? param["stat"] : string.Empty,
                    param.ContainsKey("cause") ? param["cause"] : string.Empty);
            }));
            callback?.Invoke(GetTopicString(param), "0", string.Empty, frame);
        }
        #endregion

        #region 行情查询相关
        /// <summary>
        /// 请求MinuteBar数据
        /// </summary>
        private void DoGetMinuteBar(Dictionary<string, string> param, Action<string, string, string, ZFrame> callback, ZFrame frame)
        {
            // The key must exist, but its value is not checked for being empty before the
            // restriction check and the query.
            if (param.ContainsKey("symbol"))
            {
                string symbol = param["symbol"];
                if (MDRestriction.Singleton.IsRestricted(symbol))
                {
                    callback?.Invoke(GetTopicString(param), "1", symbol + " is restricted", frame);
                }
                else
                {
                    try
                    {
                        // Begin and end are both DateTime.Now, so the query covers the current
                        // moment only; the reply is sent from the callback, with the bar count
                        // logged on success.
                        CATSBizManager.GetInstance().GetCatsMDManager().QueryRangeMinuteBar(symbol, DateTime.Now, DateTime.Now, (CRetVal<List<CATSBizMemBar>> x) =>
                        {
                            if (x.nRetCode == 0)
                            {
                                WHelper.AppendEventLog(Const.LogLevel.Info, "{0}  {1}  {2}  {3}", symbol, "QueryMinuteBar", "RetValCount", x.retVal.Count);
                                callback?.Invoke(GetTopicString(param), "0",
                                    TransportData.GetMinuteBarTD(x.retVal), frame);
                            }
                            else
                            {
                                WHelper.AppendEventLog(Const.LogLevel.Error, Const.LogShowType.CSharpAndLocalAlert, "Time sharing chart", "Failed to query minute line",
                                    "{0} Failed to query minute line:{1}", symbol, x.sErrorMsg);
                                callback?.Invoke(GetTopicString(param), "1", "QueryFS symbol " + symbol + " error : " + x.sErrorMsg, frame);
                            }
                        }, 0);
                    }
                    catch (CATSBizException e)
                    {
                        WHelper.AppendEventLog(Const.LogLevel.Debug, "QueryFS symbol {0} exception : {1}", symbol, e.ErrorMsg);
                        callback?.Invoke(GetTopicString(param), "1", "QueryFS symbol " + symbol + " exception : " + e.ErrorMsg, frame);
                    }
                }
            }
            else
            {
                callback?.Invoke(GetTopicString(param), "1", "need symbol like symbol=xxxxxx.SH", frame);
            }
        }
        /// <summary>
        /// 查询Candle数据
        /// </summary>
        private void DoQueryCandles(Dictionary<string, string> param, Action<string, string, string, ZFrame> callback, ZFrame frame)
        {
            // Expects begintime and endtime as "yyyyMMdd HHmmss" in invariant culture, i.e. eight
            // date digits, a space, six time digits; period is optional.
            string symbol = param.ContainsKey("symbol") ? param["symbol"] : string.Empty;
            string period = param.ContainsKey("period") ? param["period"] : string.Empty;
            string beginTime = param.ContainsKey("begintime") ? param["begintime"] : string.Empty;
            string endTime = param.ContainsKey("endtime") ? param["endtime"] : string.Empty;

            try
            {
                if (string.IsNullOrEmpty(symbol))
                {
                    callback?.Invoke(GetTopicString(param), "1", "need symbol like symbol=xxxxxx.SH", frame);
                    return;
                }
                if (string.IsNullOrEmpty(beginTime) || string.IsNullOrEmpty(endTime))
                {
                    callback?.Invoke(GetTopicString(param), "1", "need begin time and end time param", frame);
                    return;
                }

                if (MDRestriction.Singleton.IsRestricted(symbol))
                {
                    callback?.Invoke(GetTopicString(param), "1", symbol + " is restricted", frame);
                    return;
                }

                // ParseExact throws FormatException on any other layout, which the outer catch
                // turns into "invalide time param"; the order of the two times is not checked.
                DateTime time1 = DateTime.ParseExact(beginTime, "yyyyMMdd HHmmss", System.Globalization.CultureInfo.InvariantCulture);
                DateTime time2 = DateTime.ParseExact(endTime, "yyyyMMdd HHmmss", System.Globalization.CultureInfo.InvariantCulture);

                // Period is matched case-insensitively against the PeriodType names, so "DAY"
                // selects day; an empty or unknown period also falls back to day.
                CCatsMDManager.PeriodType p = CCatsMDManager.PeriodType.day;
                foreach (CCatsMDManager.PeriodType type in Enum.GetValues(typeof(CCatsMDManager.PeriodType)))
                {
                    if (type.ToString().ToLower() == period.ToLower())
                    {
                        p = type;
                        break;
                    }
                }

                try
                {
                    CATSBizManager.GetInstance().GetCatsMDManager().QueryCandles(symbol, p, time1, time2, (CRetVal<List<CATSBizCandle>> ret) =>
                        {
                            if (ret.nRetCode == 0)
                            {
                                callback?.Invoke(GetTopicString(param), "0",
                                        TransportData.GetCandlesTD(ret.retVal), frame);
                            }
                            else
                            {
                                callback?.Invoke(GetTopicString(param), "1",
                                     $"query candles error code : {ret.nRetCode},errMsg : {ret.sErrorMsg}", frame);
                            }
                        });
                }
                catch (CATSBizException e)
                {
                    callback?.Invoke(GetTopicString(param), "1", "query candles Exception : " + e.Message, frame);
                }
            }
            catch (FormatException)
            {
                callback?.Invoke(GetTopicString(param), "1", "invalide time param", frame);
                return;
            }
        }

        /// <summary>
        /// Filters the full commodity list by symbol and by commodity type; a missing key means no
        /// filter on that field, and both filters must match when both are given.
        /// </summary>
        private void DoGetCommodity(Dictionary<string, string> param, Action<string, string, string, ZFrame> callback, ZFrame frame)
        {
            string[] symbols = param.ContainsKey("symbol") ? param["symbol"].Split(_ParamSepChar) : null;
            string[] commodityTypes = param.ContainsKey("commoditytype") ? param["commoditytype"].Split(_ParamSepChar) : null;
            string[] fields = param.ContainsKey("fields") ? param["fields"].Split(_ParamSepChar) : null;
            IList<Commodity> commodityList = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity().Where(x =>
            {
                // An empty parameter value still splits into one empty string, so "symbol="
                // filters down to commodities whose code is empty rather than disabling the
                // filter.
                if (symbols != null && symbols.Length != 0)
                {
                    if (!symbols.Contains(x.m_strCommodityCode)) return false;
                }
                if (commodityTypes != null && commodityTypes.Length != 0)
                {
                    if (!commodityTypes.Contains(x.m_strCommodityType)) return false;
                }
                return true;
            }).ToList();

            // fields may be null here when the key is missing; it is passed to the serializer as
            // is, and the reply is always "0" even when nothing matched.
            callback?.Invoke(GetTopicString(param), "0", TransportData.GetCommodityTD(commodityList, fields), frame);
        }

        /// <summary>
        /// 并不是每次都需要去查询最新的etf信息，为此组件一个字典作为需要内部缓存，避免频繁调用接口
        /// </summary>
        /// <param name="symbols">参数格式为 510050.SH|510300.SH</param>
        async private System.Threading.Tasks.Task<List<ETFInfo>> GetETFInfo(string[] symbols)
        {
            // Looks up each symbol in order, one awaited query at a time for uncached symbols; a
            // null or empty array yields an empty list.
            List<ETFInfo> etfInfos = new List<ETFInfo>();
            if (symbols != null && symbols.Length != 0)
            {
                foreach (var symbol in symbols)
                {
                    if (S_ETFInfoDic.ContainsKey(symbol))
                    {
                        etfInfos.Add(S_ETFInfoDic[symbol]);
                    }
                    else
                    {
                        // Failed queries are skipped without error, so the result can be shorter
                        // than the input and carries no hint of which symbols were missing.
                        var ret = await CATSAwaitAdapter.QueryETFInfo(symbol);
                        if (ret.nRetCode == 0)
                        {
                            var etf = ret.retVal;
                            // The cache key is the returned m_sFundId_jy, not the requested
                            // symbol, so a later call hits the cache only when the two strings are
                            // equal.
                            S_ETFInfoDic[etf.m_sFundId_jy] = etf;
                            etfInfos.Add(etf);
                        }
                    }
                }
            }
            return etfInfos;
        }
        /// <summary>
        /// Always replies "0" with whatever GetETFInfo found, including an empty result.
        /// </summary>
        private async void DoGetETFInfo(Dictionary<string, string> param, Action<string, string, string, ZFrame> callback, ZFrame frame)
        {
            string[] symbols = param.ContainsKey("symbol") ? param["symbol"].Split(_ParamSepChar) : null;
            callback?.Invoke(GetTopicString(param), "0", TransportData.GetETFInfoTD(await GetETFInfo(symbols)), frame);
        }
        /// <summary>
        /// Shares the cached lookup with DoGetETFInfo and serializes the components of the found
        /// ETFs instead of their summary.
        /// </summary>
        private async void DoGetETFComponents(Dictionary<string, string> param, Action<string, string, string, ZFrame> callback, ZFrame frame)
        {
            string[] symbols = param.ContainsKey("symbol") ? param["symbol"].Split(_ParamSepChar) : null;
            callback?.Invoke(GetTopicString(param), "0", TransportData.GetETFComponentsTD(await GetETFInfo(symbols)), frame);
        }
        #endregion
    }
}
