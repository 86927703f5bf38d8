/*
 * Runs a local ZeroMQ ROUTER loop that receives requests from client strategy processes and sends
 * replies back to them. It also pushes unsolicited messages, such as stop and argument changes, to
 * a strategy using the identity frame saved when that strategy registered. Each request is split
 * into a function key and a uuid and passed to CallRequest, with DoResponse as the reply callback.
 * Handlers on any thread call DoResponse, which queues a reply and signals the loop; only the loop
 * thread writes to the socket. The legal, authorised and debug instance-id sets gate which
 * strategies are accepted, and each set is locked whenever it is read or written.
 */
using CATSBizManager_CSharp;
using MessageBoxUtils;
using PaaSLib;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Threading;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Const;
using DordeRo;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel;
using WCATSWPF.ViewModel.Strategy.PythonBackTest;
using WCATSWPF.ViewModel.ClientStrategy;
using WCATSWPF.ViewModel.Strategy;
using ZeroMQ;
using WCATSWPF.ViewModel.Trade.LendEntrust;

namespace WCATSWPF.DataService
{
    public partial class ZMQService
    {
        /// <summary>
        /// Handles a backtest live-result report. The UI update is queued on the dispatcher without
        /// waiting for it, and the "0" reply goes out at once. A missing instid, resultfile or
        /// frequency is passed on as an empty string.
        /// </summary>
        private void DoBTLiveResult(Dictionary<string, string> param, Action<string, string, string, ZFrame> callback, ZFrame frame)
        {
            App.Current.Dispatcher.BeginInvoke(new Action(() => {
                CSExecuteInfoMng.UpdateBTLiveResultInfo(
                    param.ContainsKey("instid") ? param["instid"] : string.Empty,
                    param.ContainsKey("resultfile") ? param["resultfile"] : string.Empty,
                    param.ContainsKey("frequency") ? param["frequency"] : string.Empty);
            }));

            // When no callback is given, the update still happens but no reply is queued.
            if (callback != null)
            {
                callback(GetTopicString(param), "0", string.Empty, frame);
            }
        }

        /// <summary>
        /// Replies with the backtest live instances whose status equals Status_Running, serialised
        /// by TransportData.
        /// </summary>
        private void DoGetBTLiveInstanceList(Dictionary<string, string> param, Action<string, string, string, ZFrame> callback, ZFrame frame)
        {
            // ReadInst is called with an empty string, and the running-status filter is applied to
            // whatever it returns.
            List<BTLiveInstance> list = BTLiveInstanceInfoMng.GetInstance().ReadInst("").Where(x => x.Status == BTLiveInstanceInfoMng.Status_Running).ToList();
            if (callback != null)
            {
                callback(GetTopicString(param), "0", TransportData.GetBTLiveInstanceTD(list), frame);
            }
        }

        /// <summary>
        /// Records a strategy's connection so that later pushes can reach it. No reply is sent for
        /// this request, even when a callback is supplied.
        /// </summary>
        private void DoClientStrategyRegister(Dictionary<string, string> param, Action<string, string, string, ZFrame> callback, ZFrame frame)
        {
            var instId = param.ContainsKey("instid") ? param["instid"] : string.Empty;
            if (!string.IsNullOrEmpty(instId))
            {
                // The saved frame is the ROUTER identity of the sender. A later register with the
                // same instid replaces it, so pushes go to the most recent connection. An empty
                // instid is not stored, so a strategy registered that way cannot be reached by the
                // Send methods.
                _InstIDToZFrameDic[instId] = frame;
            }

            // The start and end times are passed through as raw strings, and a missing key becomes
            // an empty string.
            App.Current.Dispatcher.BeginInvoke(new Action(() => {
                CSExecuteInfoMng.SetClientStrategyRegisterInfo(instId,
                    param.ContainsKey("start_time") ? param["start_time"] : string.Empty,
                    param.ContainsKey("end_time") ? param["end_time"] : string.Empty);
            }));
        }

        /// <summary>
        /// Forwards a status change and its cause to the UI thread. No reply is sent.
        /// </summary>
        private void DoClientStrategyStatus(Dictionary<string, string> param, Action<string, string, string, ZFrame> callback, ZFrame frame)
        {
            App.Current.Dispatcher.BeginInvoke(new Action(() => {
                CSExecuteInfoMng.UpdateClientStrategyStatusInfo(
                    param.ContainsKey("instid") ? param["instid"] : string.Empty,
                    param.ContainsKey("stat") ? param["stat"] : string.Empty,
                    param.ContainsKey("cause") ? param["cause"] : string.Empty);
            }));
        }

        /// <summary>
        /// Acknowledges a stop message with "0" and does nothing else.
        /// </summary>
        private void DoClientStrategyStop(Dictionary<string, string> param, Action<string, string, string, ZFrame> callback, ZFrame frame)
        {
            if (callback != null)
            {
                callback(GetTopicString(param), "0", string.Empty, frame);
            }
        }

        /// <summary>
        /// Decodes the argument list sent by a strategy. Depending on whether the instance is in
        /// debug mode, the list is either sent straight back to it or stored for the UI.
        /// </summary>
        private void DoClientStrategyArguments(Dictionary<string, string> param, Action<string, string, string, ZFrame> callback, ZFrame frame)
        {
            // 解析argument参数
            var element = TransportData.ParseTD(param.ContainsKey("argument") ? param["argument"] : string.Empty);
            // args is an empty list when the "argument" key exists and null when it is absent. A
            // successful parse replaces it, and a null args means nothing at all is dispatched
            // below.
            List<CSArgument> args = param.ContainsKey("argument") ? new List<CSArgument>() : null;
            if (null != element)
            {
                List<List<string>> argList = element.Item2;
                // Each parsed row is read as key, type and value, at indexes 0, 1 and 2.
                args = argList.Select(x => {
                    string key = x[0];
                    string type = x[1];
                    string value = x[2];
                    // Values of string type arrive hex-encoded as UTF-8 and are decoded. Values of
                    // any other type except list are kept as they came.
                    if (type == CSArgument._ValueType_String)
                    {
                        value = WHelper.FromHexString(value, Encoding.UTF8);
                    }
                    else if (type == CSArgument._ValueType_List)
                    {
                        // A list value is a comma-separated set of hex-encoded items. Each item is
                        // decoded on its own and the results are joined with commas again. For
                        // example, the items "a" and "b" arrive as hex(a),hex(b) and become "a,b".
                        string[] itemList = value.Split(',');
                        if (itemList.Length > 0)
                        {
                            value = string.Join(",", itemList.Select(item => {
                                return WHelper.FromHexString(item, Encoding.UTF8);
                            }));
                        }
                        else
                        {
                            value = string.Empty;
                        }
                    }
                    return new CSArgument(key, type, value);
                }).ToList();
            }

            if (null != args)
            {
                App.Current.Dispatcher.BeginInvoke(new Action(()=> {
                    string instid = param.ContainsKey("instid") ? param["instid"] : string.Empty;
                    string uuid = param.ContainsKey(_UUIDKey) ? param[_UUIDKey] : string.Empty;
                    // The debug set is read under its own lock, because authorisation adds to it
                    // from the request thread while this lambda runs on the dispatcher.
                    ISet<string> debugInstIDs = _DebugInstIDs;
                    bool isDebug = false;
                    if (!string.IsNullOrEmpty(instid))
                    {
                        lock (debugInstIDs)
                        {
                            isDebug = debugInstIDs.Contains(instid);
                        }
                    }
                    if (isDebug)
                    {
                        // A uuid equal to _ClientStrategyQueryArgs_FuncID, which is the uuid
                        // SendQueryExecuteArgumentsClientStrategyRequest puts in its topic, leads
                        // to a change-args push. Any other uuid is echoed back in an arguments
                        // reply with ret "0".
                        if (uuid != _ClientStrategyQueryArgs_FuncID)
                        {
                            SendUpdateArgumentsClientStrategyRequest(instid, uuid, "0", args);
                        }
                        else
                        {
                            SendChangeArgumentsClientStrategyRequest(instid, uuid, args);
                        }
                    }
                    else
                    {
                        // For a non-debug instance, the arguments and uuid are handed to
                        // CSExecuteInfoMng instead of going back to the strategy.
                        CSExecuteInfoMng.SetClientStrategyArguments(instid, uuid, args);
                    }
                }));
            }
        }

        /// <summary>
        /// Handles the strategy's answer to a change-args push. Only a return code other than "0"
        /// (including a missing one) has any effect. In that case the hex-decoded cause is appended
        /// to a localised failure message and shown in a message box. No reply is sent.
        /// </summary>
        private void DoClientStrategyChangeArguments(Dictionary<string, string> param, Action<string, string, string, ZFrame> callback, ZFrame frame)
        {
            string retCode = param.ContainsKey(_RetCodeKey) ? param[_RetCodeKey] : string.Empty;
            if (retCode != "0")
            {
                string cause = param.ContainsKey("cause") ? WHelper.FromHexString(param["cause"], Encoding.UTF8) : string.Empty;
                App.Current.Dispatcher.BeginInvoke(new Action(()=> {
                    WPFMessageBox.Show(ResourcesHelper.GetResource("Res_ParameterModificationFailed") + cause, ResourcesHelper.GetResource("Res_Remind"));
                }));
            }
        }
        
        /// <summary>
        /// Marks an instance id as allowed to authorise once. The id is consumed by
        /// DoClientStrategyAuthorise, and adding an id that is already present has no effect.
        /// </summary>
        public void RegisterLegalInstID(string instID)
        {
            lock (_LegalInstIDs)
            {
                if (!_LegalInstIDs.Contains(instID))
                {
                    _LegalInstIDs.Add(instID);
                }
            }
        }

        /// <summary>
        /// Withdraws an instance's permission and then cancels its order and instruction entities.
        /// Each set is locked separately, so the two removals are not atomic with each other.
        /// </summary>
        public void UnRegisterLegalInstID(string instID)
        {
            lock(_LegalInstIDs)
            {
                if (_LegalInstIDs.Contains(instID))
                {
                    _LegalInstIDs.Remove(instID);
                }
            }

            lock (_AuthorisedInstIDs)
            {
                if (_AuthorisedInstIDs.Contains(instID))
                {
                    _AuthorisedInstIDs.Remove(instID);
                }
            }

            // 撤销实例所有订单
            CancelOrderEntityOfInstance(instID);
            // The cancellations run after both removals, so they happen even when the id was in
            // neither set.
            CancelInstructionEntityOfInstance(instID);
        }

        /// <summary>
        /// Returns true when a non-empty id is either authorised or registered for debug. The
        /// authorised set is checked first, and the debug set only when that check fails.
        /// </summary>
        private bool CheckInstID(string instID)
        {
            if (string.IsNullOrEmpty(instID))
            {
                return false;
            }
            bool isAuthorised = false;
            lock (_AuthorisedInstIDs)
            {
                isAuthorised = _AuthorisedInstIDs.Contains(instID);
            }
            if (!isAuthorised)
            {
                lock (_DebugInstIDs)
                {
                    isAuthorised = _DebugInstIDs.Contains(instID);
                }
            }
            return isAuthorised;
        }

        /// <summary>
        /// Decides whether a strategy instance may run and replies "0" to accept or "1" to refuse.
        /// A one-shot legal id takes priority over debug mode.
        /// </summary>
        private void DoClientStrategyAuthorise(Dictionary<string, string> param, Action<string, string, string, ZFrame> callback, ZFrame frame)
        {
            var instId = param.ContainsKey("instid") ? param["instid"] : string.Empty;
            // Debug mode is requested only when "isdebug" is exactly "1".
            bool isDebug = param.ContainsKey("isdebug") ? param["isdebug"] == "1" : false;
            var type = param.ContainsKey("type") ? param["type"] : string.Empty;
            bool register = false;
            // Debug runs are accepted only in a debug build of the account, or for the two
            // backtest types _BackTest_Type and _BackTest_Type_V2. The live backtest types do not
            // qualify on their own.
            bool isDebugVer = CATSAccountInfoAdapter.GetCATSAccountInfo().IsDebugVersion() || type == _BackTest_Type || type == _BackTest_Type_V2;
            // Checking and removing the legal id under one lock means two authorise requests with
            // the same id cannot both succeed.
            lock (_LegalInstIDs)
            {
                if (!string.IsNullOrEmpty(instId) && _LegalInstIDs.Contains(instId))
                {
                    _LegalInstIDs.Remove(instId);
                    register = true;
                }
            }
            // A consumed legal id moves into the authorised set, which CheckInstID consults.
            if (register)
            {
                lock (_AuthorisedInstIDs)
                {
                    _AuthorisedInstIDs.Add(instId);
                }
            }
            else if (isDebug)
            {
                // When isDebugVer is false, the instance is not added to the debug set and the
                // reply below is "1". The usage statistic is still logged.
                if (isDebugVer)  // 调试版
                {
                    lock (_DebugInstIDs)
                    {
                        _DebugInstIDs.Add(instId);
                    }
                }

                // The statistic key depends on the strategy type. A type matching none of the
                // branches is logged with an empty key.
                string statKey = string.Empty;
                if (type == _PYStrategy_Framework_Type || type == _JStrategy_Framework_Type)
                {
                    statKey = ClientUsageLogKey.Statis_ClientStrategyDebugExec;
                }
                else if (type == _BackTest_Type)
                {
                    statKey = ClientUsageLogKey.Statis_BackTestDebugExec;
                }
                else if (type == _BackTest_Live_Type)
                {
                    statKey = ClientUsageLogKey.Statis_BackTestDebugExecLive;
                }
                else if (type == _BackTest_Type_V2)
                {
                    statKey = ClientUsageLogKey.Statis_BackTestV2DebugExec;
                }
                else if (type == _BackTest_Live_Type_V2)
                {
                    statKey = ClientUsageLogKey.Statis_BackTestV2DebugExecLive;
                }

                // Java framework strategies get an extra ",,Java,,," detail field, and every other
                // type gets an empty one.
                ClientUsageLog.GetInstance().AppendLog(statKey, "", "", type == _JStrategy_Framework_Type ? ",,Java,,," : "");
            }

            // Acceptance mirrors the two paths above. For example, isdebug "1" on a release build
            // with a non-backtest type gives res false and a reply of "1".
            bool res = register || (isDebug && isDebugVer);
            if (res && !string.IsNullOrEmpty(instId))
            {
                // The type is recorded only for accepted instances with a non-empty id, and it
                // overwrites any earlier entry.
                _InstIDToType[instId] = type;
            }

            if (callback != null)
            {
                callback(GetTopicString(param), res ? "0" : "1", "", frame);
            }
        }

        /// <summary>
        /// Logs a strategy's file read and write counts for usage detail. No reply is sent.
        /// </summary>
        private void DoClientStrategyOpenFileCheck(Dictionary<string, string> param, Action<string, string, string, ZFrame> callback, ZFrame frame)
        {
            var instId = param.ContainsKey("instid") ? param["instid"] : string.Empty;
            var info = param.ContainsKey("info") ? param["info"] : string.Empty;
            var rtimes = param.ContainsKey("rtimes") ? param["rtimes"] : string.Empty;
            var wtimes = param.ContainsKey("wtimes") ? param["wtimes"] : string.Empty;
            // The detail is logged only when both counts are present and parse as integers. For
            // example, rtimes "3" and wtimes "1" produce "3,1,<decoded info>,,,".
            if (!string.IsNullOrEmpty(rtimes) && rtimes.IsInt() && !string.IsNullOrEmpty(wtimes) && wtimes.IsInt())
            {
                ClientUsageLogDetail.GetInstance().AppendLog(ClientUsageLogKey.Detail_ClientStrategyOpenFile, "", "", rtimes + "," + wtimes + "," + WHelper.FromHexString(info, Encoding.UTF8) + ",,,");
            }
        }

        /// <summary>
        /// Replies with the cloud data-source settings packed into one string.
        /// </summary>
        private void DoGetCloudTokenAndUrlId(Dictionary<string, string> param, Action<string, string, string, ZFrame> callback, ZFrame frame)
        {
            string token = AICloudManager.loadDatasourceToken() ?? string.Empty;
            string url = AICloudManager.loadDatasourceUrl() ?? string.Empty;
            string username = AICloudManager.loadDatasourceUserName() ?? string.Empty;
            string password = AICloudManager.loadDatasourcePassword() ?? string.Empty;
            string period = AICloudManager.loadLocalRunDataLimit() ?? string.Empty;
            // Each value that is null becomes empty, and the fields are joined as key=value pairs
            // separated by ';', in the fixed order token, url, username, password, period.
            var msg = "token=" + token + ";url=" + url + ";username=" + username + ";password=" + password + ";period=" + period;
            
            if (callback != null)
            {
                callback(GetTopicString(param), "0", msg, frame);
            }
        }

        /// <summary>
        /// Returns a copy of the stored identity frame, or null when the instance never registered,
        /// so the stored frame itself is never handed to the send path.
        /// </summary>
        private ZFrame GetZFrame(string instID)
        {
            if (_InstIDToZFrameDic.ContainsKey(instID))
            {
                return ZFrame.CopyFrom(_InstIDToZFrameDic[instID]);
            }
            return null;
        }

        /// <summary>
        /// Pushes a stop message to a registered strategy. The call silently does nothing for an
        /// empty or unregistered id.
        /// </summary>
        public void SendStopClientStrategyRequest(string instID)
        {
            if (string.IsNullOrEmpty(instID) || !_InstIDToZFrameDic.ContainsKey(instID))
            {
                return;
            }

            // Pushed topics use the function id as both key and uuid, so the strategy receives
            // "stopFuncID@stopFuncID" split the same way as a normal reply.
            DoResponse(
                _ClientStrategyStop_FuncID + "@" + _ClientStrategyStop_FuncID,
                "0",
                string.Empty,
                GetZFrame(instID));
        }

        /// <summary>
        /// Sends an arguments reply that carries the caller's uuid and return code, so the strategy
        /// can match it to its earlier request.
        /// </summary>
        public void SendUpdateArgumentsClientStrategyRequest(string instID, string uuid, string retCode, List<CSArgument> args)
        {
            if (string.IsNullOrEmpty(instID) || !_InstIDToZFrameDic.ContainsKey(instID))
            {
                return;
            }

            DoResponse(
                _ClientStrategyArguments_FuncID + "@" + uuid,
                retCode,
                TransportData.GetClientStrategyArgsTD(args),
                GetZFrame(instID));
        }

        /// <summary>
        /// Pushes a new argument set to a registered strategy. The strategy's answer comes back
        /// through DoClientStrategyChangeArguments.
        /// </summary>
        public void SendChangeArgumentsClientStrategyRequest(string instID, string uuid, List<CSArgument> args)
        {
            if (string.IsNullOrEmpty(instID) || !_InstIDToZFrameDic.ContainsKey(instID))
            {
                return;
            }

            DoResponse(
                _ClientStrategyChangeArgs_FuncID + "@" + _ClientStrategyChangeArgs_FuncID,
                "0",
                TransportData.GetClientStrategyArgsTD(args),
                GetZFrame(instID));
        }

        /// <summary>
        /// Asks a registered strategy for its current arguments, with no payload.
        /// </summary>
        public void SendQueryExecuteArgumentsClientStrategyRequest(string instID)
        {
            if (string.IsNullOrEmpty(instID) || !_InstIDToZFrameDic.ContainsKey(instID))
            {
                return;
            }

            DoResponse(
                _ClientStrategyQueryArgs_FuncID + "@" + _ClientStrategyQueryArgs_FuncID,
                "0",
                string.Empty,
                GetZFrame(instID));
        }

        /// <summary>
        /// Queues a reply and wakes the service loop. This is the only path from handler threads to
        /// the socket, and it is the callback passed into CallRequest.
        /// </summary>
        private void DoResponse(string topic, string ret, string msg, ZFrame identify)
        {
            Results.Enqueue(new Tuple<string, string, string, ZFrame>(topic, ret, msg, identify));
            _ResponseEvent.Set();
        }

        /// <summary>
        /// Turns a topic into key=value form. For example, "f@u" gives _FuncKey + "=f;" + _UUIDKey
        /// + "=u", and "f" gives only _FuncKey + "=f". Anything after a second '@' is dropped.
        /// </summary>
        private string ConvertTopic(string topic)
        {
            if (string.IsNullOrEmpty(topic))
            {
                return string.Empty;
            }
            if (topic.IndexOf("@") > -1)
            {
                string[] tt = topic.Split('@');
                return _FuncKey + "=" + tt[0] + ";" + _UUIDKey + "=" + tt[1];
            }
            else
            {
                return _FuncKey + "=" + topic;
            }
        }

        /// <summary>
        /// Service loop that owns the ROUTER socket. It runs without exiting, alternating between
        /// one non-blocking receive and draining every queued reply.
        /// </summary>
        private void RunService()
        {
            ZError error;
            using (var sought = new ZContext())
            {
                using (var responder = new ZSocket(sought, ZSocketType.ROUTER))
                {
                    // 设置socket接收超时，接收不阻塞
                    responder.SetOption(ZSocketOption.RCVTIMEO, 0);
                    // The socket listens only on the local loopback interface, at the configured
                    // Port.
                    responder.Bind("tcp://127.0.0.1:" + Port);
                    // The loop has no exit condition, so the socket and context are disposed only
                    // if an exception leaves the using blocks.
                    while (true)
                    {
                        // Receive
                        var request = responder.ReceiveFrames(5, 0, out error);
                        // Only five-frame messages are handled. A receive with no message, or one
                        // with any other frame count, is dropped, and the loop moves straight on
                        // to sending replies.
                        if (error == ZError.None && request != null && request.Count() == 5)
                        {
                            List<ZFrame> reqList = request.ToList();
                            var xrepFrame = reqList[0];     // 扩展请求头，可做识别发送方用途
                            reqList[1].ReadString();        // 空帧（分隔帧）为了兼容REQ类型的zmq
                            string topic = reqList[2].ReadString();
                            string reqParam = reqList[3].ReadString();
                            string timeStamp = reqList[4].ReadString();
                            string funcKey = string.Empty;
                            string uuidValue = string.Empty;
                            // The function key and uuid are split the same way ConvertTopic does.
                            // A topic without '@' gets an empty uuid.
                            if (topic.IndexOf("@") > -1)
                            {
                                string[] tt = topic.Split('@');
                                funcKey = tt[0];
                                uuidValue = tt[1];
                            }
                            else
                            {
                                funcKey = topic;
                            }
                            WHelper.AppendEventLog(LogLevel.Info, "zmq request： " + topic + ", " + timeStamp);
                            // The request is handed off here. Handlers that reply synchronously
                            // queue their result before the drain below, so it is sent in this
                            // same pass.
                            CallRequest(funcKey, uuidValue, reqParam, timeStamp, DoResponse, xrepFrame);
                        }
                        Tuple<string, string, string, ZFrame> res = null;
                        // The queue is drained fully on each pass, so replies from the dispatcher
                        // or async handlers go out on the next iteration after they are queued.
                        while (Results.TryDequeue(out res))
                        {
                            if(res.Item2 == "0")
                            {
                                WHelper.AppendEventLog(LogLevel.Info, "zmq response success： " + res.Item1);
                            }
                            else
                            {
                                WHelper.AppendEventLog(LogLevel.Info, "zmq response error： " + res.Item1 + ", " + res.Item3);
                            }
                            // Reply frames mirror the request layout: identity, empty delimiter,
                            // topic, return code, then data.
                            responder.Send(new List<ZFrame> {
                                res.Item4,              // 扩展回复头
                                new ZFrame(""),         // 空帧分隔
                                new ZFrame(res.Item1),  // 响应topic
                                new ZFrame(res.Item2),  // 响应是否成功
                                new ZFrame(res.Item3),  // 响应的数据内容
                            });  // 响应
                        }
                        // Waits at most 1 ms, or less if DoResponse signals, which bounds both
                        // receive polling and reply latency.
                        _ResponseEvent.WaitOne(1);
                    }
                }
            }
        }

        /// <summary>
        /// Queries the current securities-lending entrusts for a logged-in stock account. Requests
        /// are throttled, and every exit path ends with exactly one callback.
        /// </summary>
        private async void QueryBusiLendEntrust(Dictionary<string, string> param, Action<string, string, string, ZFrame> callback, ZFrame frame)
        {
            var acct = param.ContainsKey("acct") ? param["acct"] : string.Empty;
            var acctType = param.ContainsKey("accttype") ? param["accttype"] : string.Empty;
            var symbol = param.ContainsKey("symbol") ? param["symbol"] : string.Empty;
            var actionin = param.ContainsKey("actionin") ? param["actionin"] : "0";
            var querytype = param.ContainsKey("querytype") ? param["querytype"] : "0";
            var refbusicode = param.ContainsKey("refbusicode") ? param["refbusicode"] : string.Empty;
            var exchange = param.ContainsKey("exchange") ? param["exchange"] : string.Empty;
            var stockaccount = param.ContainsKey("stockaccount") ? param["stockaccount"] : string.Empty;
            var refterm = param.ContainsKey("refterm") ? param["refterm"] : "0";
            var entrustno = param.ContainsKey("entrustno") ? param["entrustno"] : "";

            // The throttle applies only while dtStart and dtEnd differ. dtEnd is set to the
            // current time on each check, and a call within 30 seconds of dtStart is refused with
            // "1".
            if (!dtStart.Equals(dtEnd))
            {
                dtEnd=DateTime.Now;
                if (dtEnd.Subtract(dtStart).TotalSeconds < 30)
                {
                    callback?.Invoke(GetTopicString(param), "1", "Please check after 30 seconds", frame);
                    return;
                }
            }
            if (acct.IsNullOrEmptyOrWhiteSpace())
            {
                callback?.Invoke(GetTopicString(param), "1", "invalid parameter acct,acct is empty", frame);
                return;
            }
            if (acctType.IsNullOrEmptyOrWhiteSpace())
            {
                callback?.Invoke(GetTopicString(param), "1", "invalid acctType ,acctType is empty", frame);
                return;
            }

            // refterm defaults to "0" and must parse as an integer, because it is passed through
            // int.Parse below.
            if (!refterm.IsInt())
            {
                callback?.Invoke(GetTopicString(param), "1", "invalid parameter terminaldays " + refterm, frame);
                return;
            }

            List<LendingEntrustDefViewModel> dataList = new List<LendingEntrustDefViewModel>();

            // The account must be logged in and of a stock account type. Otherwise the reply is
            // "1" with a reason.
            if (CATSAccountInfoAdapter.IsAccountValide(acct, acctType))
            {
                if (CATSBizBase.IsStockAcct(acctType))
                {
                    // Awaiting here means the callback runs after the query completes, on whatever
                    // thread resumes the method.
                    var retVal = await CATSAwaitAdapter.RefBusiLendEntrustQuery(acctType, acct, actionin, querytype, refbusicode,
                          exchange, stockaccount, int.Parse(refterm), symbol, entrustno); 

                    if (retVal.nRetCode != 0)
                    {
                        callback?.Invoke(GetTopicString(param), "1", $"Query Error {retVal.nRetCode}({retVal.sErrorMsg})", frame);
                        return;
                    }

                    // dtStart moves only after a successful query, so failed or refused calls do
                    // not restart the 30-second window.
                    dtStart = DateTime.Now;
                    foreach (var item in retVal.retVal)
                    {
                        LendingEntrustDefViewModel dataModel = new LendingEntrustDefViewModel();
                        LendingEntrustUtils.CopyLendingEntrustData(dataModel, item);
                        dataList.Add(dataModel);
                    }
                }
                else
                {
                    callback?.Invoke(GetTopicString(param), "1", $"acct {acct}({acctType}) is not stock account", frame);
                    return;
                }
            }
            else
            {
                callback?.Invoke(GetTopicString(param), "1", "acct " + acct + " not login", frame);
                return;
            }

            // On success, the rows converted to view models are serialised into the "0" reply. An
            // empty result gives an empty list.
            callback?.Invoke(GetTopicString(param), "0", TransportData.GetBusiLendEntrustData(dataList), frame);
        }



        /// <summary>
        /// Historical version of the lending-entrust query. It has its own throttle timestamps,
        /// dtHisStart and dtHisEnd, and adds begin and end date filters.
        /// </summary>
        public async void QueryBusiHisLendEntrust(Dictionary<string, string> param, Action<string, string, string, ZFrame> callback, ZFrame frame)
        {
            var acct = param.ContainsKey("acct") ? param["acct"] : string.Empty;
            var acctType = param.ContainsKey("accttype") ? param["accttype"] : string.Empty;
            var symbol = param.ContainsKey("symbol") ? param["symbol"] : string.Empty;
            var begindate = param.ContainsKey("begindate") ? param["begindate"] : "0";
            var enddate = param.ContainsKey("enddate") ? param["enddate"] : "0";
            var refbusicode = param.ContainsKey("refbusicode") ? param["refbusicode"] : string.Empty;
            var exchange = param.ContainsKey("exchange") ? param["exchange"] : string.Empty;
            var stockaccount = param.ContainsKey("stockaccount") ? param["stockaccount"] : string.Empty;
            var refterm = param.ContainsKey("refterm") ? param["refterm"] : "0";
            var entrustno = param.ContainsKey("entrustno") ? param["entrustno"] : string.Empty;

            if (!dtHisStart.Equals(dtHisEnd))
            {
                dtHisEnd = DateTime.Now;
                if (dtHisEnd.Subtract(dtHisStart).TotalSeconds < 30)
                {
                    callback?.Invoke(GetTopicString(param), "1", "Please check after 30 seconds", frame);
                    return;
                }
            }
            if (acct.IsNullOrEmptyOrWhiteSpace())
            {
                callback?.Invoke(GetTopicString(param), "1", "invalid parameter acct,acct is empty", frame);
                return;
            }
            if (acctType.IsNullOrEmptyOrWhiteSpace())
            {
                callback?.Invoke(GetTopicString(param), "1", "invalid acctType ,acctType is empty", frame);
                return;
            }
            // A date is either "0" (the default, meaning unset) or a yyyyMMdd string. Either form
            // parses with int.Parse below, so an eight-digit date becomes that same eight-digit
            // integer.
            if (!string.Equals("0", begindate) && !begindate.IsDateTime("yyyyMMdd"))
            {
                callback?.Invoke(GetTopicString(param), "1", "invalid parameter begindate " + begindate, frame);
                return;
            }
            if (!string.Equals("0", enddate) && !enddate.IsDateTime("yyyyMMdd"))
            {
                callback?.Invoke(GetTopicString(param), "1", "invalid parameter enddate " + enddate, frame);
                return;
            }
            if (!refterm.IsInt())
            {
                callback?.Invoke(GetTopicString(param), "1", "invalid parameter terminaldays " + refterm, frame);
                return;
            }

            List<LendingEntrustDefViewModel> dataList = new List<LendingEntrustDefViewModel>();

            if (CATSAccountInfoAdapter.IsAccountValide(acct, acctType))
            {
                if (CATSBizBase.IsStockAcct(acctType))
                {
                    // All three numeric arguments were validated above, so these int.Parse calls
                    // receive only integer-formatted strings.
                    var retVal = await CATSAwaitAdapter.RefBusiHisLendEntrustQuery(acctType, acct,
                        int.Parse(begindate), int.Parse(enddate), refbusicode, exchange, stockaccount, int.Parse(refterm), symbol, entrustno);

                    var nRetCode = retVal.nRetCode;
                    var sErrorMsg = retVal.sErrorMsg;
                    var resList = retVal.retVal;
                    if (nRetCode != 0)
                    {
                        callback?.Invoke(GetTopicString(param), "1", $"Query Error {nRetCode}({sErrorMsg})", frame);
                        return;
                    }

                    // As with the current query, only a successful historical query resets its
                    // 30-second window.
                    dtHisStart=DateTime.Now;
                    foreach (var item in resList)
                    {
                        LendingEntrustDefViewModel dataModel = new LendingEntrustDefViewModel();
                        LendingEntrustUtils.CopyLendingEntrustData(dataModel, item);
                        dataList.Add(dataModel);
                    }
                }
                else
                {
                    callback?.Invoke(GetTopicString(param), "1", $"acct {acct}({acctType}) is not stock account", frame);
                    return;
                }
            }
            else
            {
                callback?.Invoke(GetTopicString(param), "1", "acct " + acct + " not login", frame);
                return;
            }

            // Replies "0" with the historical rows serialised by their own TransportData
            // formatter.
            callback?.Invoke(GetTopicString(param), "0", TransportData.GetBusiHisLendEntrustData(dataList), frame);
        }

    }
}
