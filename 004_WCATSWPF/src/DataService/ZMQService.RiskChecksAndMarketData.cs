/*
 * Guards trading actions with per-account risk checks and serves market-data requests that arrive
 * as function ids over ZeroMQ. The check methods look up an account's risk object through GetRC
 * and stop at the first account that lacks permission, fails a rule or exceeds a speed limit. On
 * such a stop they raise a local alert and log a rule message to the usage log only the first time
 * HasUploadUsageMessage sees it, under a lock. OnOrderCB and OnInstructionCB feed placement
 * results back into the same risk objects. CallRequest turns a key=value request into a parameter
 * dictionary and dispatches it through _FuncMap to the Do handlers, which reply through the
 * callback with a funcID@uuid topic, a code of "0" or "1", a message and the original frame.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Diagnostics;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using ZeroMQ;

namespace WCATSWPF.DataService
{
    public partial class ZMQService
    {
        #region 风控检查
        /// <summary>
        /// Checks a batch of cancel requests, each tuple being (account type, account, third item
        /// passed to CancelRC). Accounts for which GetRC returns null pass unchecked. For the
        /// others, trade permission is checked first; when order risk control is enabled, the
        /// cancel rule and then the speed limit follow. The first failing entry sets errMsg, raises
        /// an alert and returns false, so later entries are not checked. Null or empty input
        /// returns true with an empty errMsg.
        /// </summary>
        private bool CheckCancelRisk(List<Tuple<string,string,string>> cancels, out string errMsg)
        {
            errMsg = string.Empty;
            if (cancels == null || cancels.Count == 0) return true;

            foreach (var cancel in cancels)
            {
                var rc = GetRC(cancel.Item1, cancel.Item2);
                if (rc != null)
                {
                    // Missing trade permission rejects the batch before any rule or speed counter
                    // is consulted.
                    if (!rc.IsTradeEnable)
                    {
                        errMsg = $"{ResourcesHelper.GetResource("Res_AccountNo", WordsType.SpaceAfter)}{cancel.Item2}({cancel.Item1}){ResourcesHelper.GetResource("Res_NoStrategicFrameworkTradingAuthority")}";
                        ViewModel.Other.ClientAlertManager.Singleton.AppendLocalAlert(errMsg, ResourcesHelper.GetResource("Res_StrategyProcedureRiskControl")); //策略无交易权限
                        return false;
                    }

                    if (rc.IsOrderRCEnable)
                    {
                        // CancelRC writes its own reason into errMsg. That raw text is the key
                        // used to log each distinct reason once, before errMsg is rewritten with
                        // the account prefix below.
                        if (!rc.CancelRC(cancel.Item3, out errMsg)) 
                        {
                            // HasUploadUsageMessage is shared by every check in this class, so the
                            // contains-then-add pair is locked to keep two threads from logging
                            // the same message twice.
                            lock (HasUploadUsageMessage)
                            {
                                if (!HasUploadUsageMessage.Contains(errMsg))
                                {
                                    HasUploadUsageMessage.Add(errMsg);
                                    // The usage line carries the account type and account joined
                                    // by '_' in its third comma-separated field and the reason in
                                    // the fourth, with the other fields empty.
                                    ClientUsageLogDetail.GetInstance().AppendLog(ClientUsageLogKey.Detail_ClientStrategyRC, "", "", $",,{cancel.Item1}_{cancel.Item2},{errMsg},,");
                                }
                            }

                            // When CancelRC gave no reason, the generic client risk-control text
                            // is used, so the alert still carries a reason after the account
                            // prefix.
                            errMsg = $"{ResourcesHelper.GetResource("Res_AccountNo", WordsType.SpaceAfter)}{cancel.Item2}({cancel.Item1})" + (!string.IsNullOrEmpty(errMsg) ? errMsg : ResourcesHelper.GetResource("Res_TriggeredClientTransactionRiskControl")); // 触发客户端交易风控
                            ViewModel.Other.ClientAlertManager.Singleton.AppendLocalAlert(errMsg, ResourcesHelper.GetResource("Res_StrategyProcedureRiskControl"));
                            return false;
                        }
                        
                        // A cancel counts as one unit against the account's order speed limiter. A
                        // null Speed means no speed limit is applied.
                        if (rc.Speed != null && !rc.Speed.RC_TryProcessOrdersCount(1))
                        {
                            // The speed tip is a fixed resource text, so the usage log records it
                            // once for all accounts together while HasUploadUsageMessage holds it.
                            // The alert below still names the account and the configured limit.
                            var tips = ResourcesHelper.GetResource("Res_CommissionSpeeding");
                            lock (HasUploadUsageMessage)
                            {
                                if (!HasUploadUsageMessage.Contains(tips))
                                {
                                    HasUploadUsageMessage.Add(tips);
                                    ClientUsageLogDetail.GetInstance().AppendLog(ClientUsageLogKey.Detail_ClientStrategyRC, "", "", $",,{cancel.Item1}_{cancel.Item2},{tips},,");
                                }
                            }

                            // The alert spells the limit out as a count per time unit. For
                            // example, with RIndex_OrderCountPerTimeUnit 10 and
                            // RIndex_TimeUnitMilliseconds 1000 it shows the account, the exceed
                            // text, 10, the per text, 1000 and the millisecond text.
                            errMsg = $"{ResourcesHelper.GetResource("Res_AccountNo", WordsType.SpaceAfter)}{cancel.Item2}({cancel.Item1}){ResourcesHelper.GetResource("Res_TheFlowRateIsTooFastExceeding", WordsType.SpaceAfter)}{rc.Speed.RIndex_OrderCountPerTimeUnit}{ResourcesHelper.GetResource("Res_DanEvery", WordsType.SpaceBefore | WordsType.SpaceAfter)}{rc.Speed.RIndex_TimeUnitMilliseconds}{ResourcesHelper.GetResource("Res_Millisecond", WordsType.SpaceBefore)}";
                            ViewModel.Other.ClientAlertManager.Singleton.AppendLocalAlert(errMsg, ResourcesHelper.GetResource("Res_StrategyProcedureRiskControl"));
                            return false;
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Convenience overload that takes the account type and account from the order view model.
        /// A null order is ignored.
        /// </summary>
        private void OnOrderCB(bool ret,ViewModel.Trade.BaseOrderViewModel order,string orderNo)
        {
            if (order == null) return;
            OnOrderCB(ret, order.AcctType, order.Account, orderNo);
        }

        /// <summary>
        /// Records the outcome of a placed order in the account's risk counters, only when order
        /// risk control is enabled. Every call counts one order, and a failed placement also counts
        /// one failure. For a successful placement, the order number may already be recorded as
        /// succeeded or failed. In that case the record is removed and counted; otherwise the
        /// number is added as to be processed.
        /// </summary>
        private void OnOrderCB(bool ret, string acctType,string acct,string orderNo)
        {
            var rc = GetRC(acctType, acct);
            if (rc != null && rc.IsOrderRCEnable)
            {
                rc.OrderRR(1);
                // A failed placement returns here without touching the order-number bookkeeping.
                if (!ret)   //下单失败
                {
                    rc.FailOrderRR(1);
                    return;
                }

                // The number is removed as it is counted, so a result is not counted twice if the
                // same number comes up again.
                if (rc.ContainsSuccessedOrderNo(orderNo))
                {
                    rc.RemoveSuccessedOrderNo(orderNo);
                    rc.SuccessOrderRR(1);
                }
                else if (rc.ContainsFailedOrderNo(orderNo))
                {
                    rc.RemoveFailedOrderNo(orderNo);
                    rc.FailOrderRR(1);
                }
                else
                {
                    rc.AddTobeProcessedOrderNo(orderNo);
                }
            }
        }

        #endregion

        /// <summary>
        /// Projects each order to (AcctType, Account, Symbol) and delegates to the tuple overload,
        /// so both entry points share one rule set.
        /// </summary>
        private bool CheckOrderRisk(List<WCATSWPF.ViewModel.Trade.BaseOrderViewModel> orders,out string errMsg)
        {
            errMsg = string.Empty;
            if (orders == null || orders.Count == 0) return true;

            return this.CheckOrderRisk((from x in orders select new Tuple<string, string, string>(x.AcctType, x.Account, x.Symbol)).ToList(), out errMsg);
        }

        /// <summary>
        /// Checks a batch of orders given as (account type, account, symbol). For each account with
        /// a risk object, trade permission is checked first. With order risk control on, the order
        /// rule, the exchange permission for the symbol and the speed limit follow, in that order.
        /// The first failure sets errMsg, raises an alert and returns false. Accounts without a
        /// risk object pass.
        /// </summary>
        private bool CheckOrderRisk(List<Tuple<string,string,string>> orders, out string errMsg)
        {
            errMsg = string.Empty;
            if (orders == null || orders.Count == 0) return true;

            foreach (var order in orders)
            {
                var rc = GetRC(order.Item1, order.Item2);
                if (rc != null)
                {
                    if (!rc.IsTradeEnable)
                    {
                        errMsg = $"{ResourcesHelper.GetResource("Res_AccountNo", WordsType.SpaceAfter)}{order.Item2}({order.Item1}){ResourcesHelper.GetResource("Res_NoStrategicFrameworkTradingAuthority")}";
                        ViewModel.Other.ClientAlertManager.Singleton.AppendLocalAlert(errMsg, ResourcesHelper.GetResource("Res_StrategyProcedureRiskControl"));
                        return false;
                    }

                    if (rc.IsOrderRCEnable)
                    {
                        // No order details are passed to OrderRC. Its raw reason is logged once,
                        // and then errMsg gets the account prefix.
                        if (!rc.OrderRC(out errMsg)) 
                        {
                            lock (HasUploadUsageMessage)
                            {
                                if (!HasUploadUsageMessage.Contains(errMsg))
                                {
                                    HasUploadUsageMessage.Add(errMsg);
                                    ClientUsageLogDetail.GetInstance().AppendLog(ClientUsageLogKey.Detail_ClientStrategyRC, "", "", $",,{order.Item1}_{order.Item2},{errMsg},,");
                                }
                            }

                            errMsg = $"{ResourcesHelper.GetResource("Res_AccountNo", WordsType.SpaceAfter)}{order.Item2}({order.Item1})" +(!string.IsNullOrEmpty(errMsg) ? errMsg : ResourcesHelper.GetResource("Res_TriggeredClientTransactionRiskControl")); // 触发客户端交易风控
                            ViewModel.Other.ClientAlertManager.Singleton.AppendLocalAlert(errMsg, ResourcesHelper.GetResource("Res_StrategyProcedureRiskControl"));
                            return false;
                        }
                        // WHelper.ExtractExchange takes the exchange from the symbol. Unlike the
                        // other rule failures, an exchange rejection raises the alert without
                        // writing to the usage log.
                        if (!rc.ExchangeRC(WHelper.ExtractExchange(order.Item3), out errMsg)) //合约下单权限控制
                        {
                            errMsg = $"{ResourcesHelper.GetResource("Res_AccountNo", WordsType.SpaceAfter)}{order.Item2}({order.Item1})" + (!string.IsNullOrEmpty(errMsg) ? errMsg : ResourcesHelper.GetResource("Res_TriggeredClientTransactionRiskControl")); // 触发客户端交易风控
                            ViewModel.Other.ClientAlertManager.Singleton.AppendLocalAlert(errMsg, ResourcesHelper.GetResource("Res_StrategyProcedureRiskControl"));
                            return false;
                        }

                        if (rc.Speed != null)
                        {
                            // Because && binds tighter than ?:, the per-code check is chosen only
                            // when Speed is an RC_OrderSpeedWithCode and the symbol is non-empty;
                            // it receives a one-item list holding that symbol. Otherwise the order
                            // counts as one unit on the plain limiter, and that includes a
                            // code-aware limiter given an empty symbol.
                            if (!(rc.Speed is ViewModel.Trade.RC_OrderSpeedWithCode && !string.IsNullOrEmpty(order.Item3) ?
                                (rc.Speed as ViewModel.Trade.RC_OrderSpeedWithCode).RC_TryProcessOrdersCountWithCodes(new List<string>() { order.Item3 }) : rc.Speed.RC_TryProcessOrdersCount(1)))
                            {
                                var tips = ResourcesHelper.GetResource("Res_CommissionSpeeding");
                                lock (HasUploadUsageMessage)
                                {
                                    if (!HasUploadUsageMessage.Contains(tips))
                                    {
                                        HasUploadUsageMessage.Add(tips);
                                        ClientUsageLogDetail.GetInstance().AppendLog(ClientUsageLogKey.Detail_ClientStrategyRC, "", "", $",,{order.Item1}_{order.Item2},{tips},,");
                                    }
                                }

                                errMsg = $"{ResourcesHelper.GetResource("Res_AccountNo", WordsType.SpaceAfter)}{order.Item2}({order.Item1}){ResourcesHelper.GetResource("Res_TheFlowRateIsTooFastExceeding", WordsType.SpaceAfter)}{rc.Speed.RIndex_OrderCountPerTimeUnit}{ResourcesHelper.GetResource("Res_DanEvery", WordsType.SpaceBefore | WordsType.SpaceAfter)}{rc.Speed.RIndex_TimeUnitMilliseconds}{ResourcesHelper.GetResource("Res_Millisecond", WordsType.SpaceBefore)}";
                                // A code-aware limiter makes the alert also show its per-code
                                // limit, over the same time unit, since either limit may have been
                                // exceeded.
                                if (rc.Speed is ViewModel.Trade.RC_OrderSpeedWithCode)
                                {
                                    errMsg += $"{ResourcesHelper.GetResource("Res_OrTheNumberOfContractsExceeds", WordsType.SpaceAfter)}{(rc.Speed as ViewModel.Trade.RC_OrderSpeedWithCode).RIndex_OrderCodeCountPerTimeUnit}{ResourcesHelper.GetResource("Res_Per", WordsType.SpaceBefore | WordsType.SpaceAfter)}{rc.Speed.RIndex_TimeUnitMilliseconds}{ResourcesHelper.GetResource("Res_Millisecond", WordsType.SpaceBefore)}";
                                }
                                ViewModel.Other.ClientAlertManager.Singleton.AppendLocalAlert(errMsg, ResourcesHelper.GetResource("Res_StrategyProcedureRiskControl"));
                                return false;
                            }
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Feeds instruction results back to the strategy risk counters. Only failed instructions
        /// are counted, and only when strategy risk control is enabled for the account; successes
        /// change nothing here.
        /// </summary>
        private void OnInstructionCB(bool ret, ViewModel.Strategy.UniversalStrategyAPI.UniversalInstruction instruction)
        {
            if (instruction == null) return;
            DataServiceRC rc = GetRC(instruction.AcctType, instruction.Account);
            if (rc != null && rc.IsStrategyRCEnable && !ret)    //下策略指令失败
            {
                rc.FailStrategyRR(1);
            }
        }

        /// <summary>
        /// Mirrors the order check for strategy instructions. It uses the strategy permission flag,
        /// StrategyRC and the separate StrategySpeed limiter instead of the order ones. The first
        /// failing instruction stops the loop with errMsg set and an alert raised. Null or empty
        /// input passes.
        /// </summary>
        private bool CheckInstructionRisk(List<WCATSWPF.ViewModel.Strategy.UniversalStrategyAPI.UniversalInstruction> instructions, out string errMsg)
        {
            errMsg = string.Empty;
            if (instructions == null || instructions.Count == 0) return true;

            foreach (var instruction in instructions)
            {
                var rc = GetRC(instruction.AcctType,instruction.Account);
                if (rc != null)
                {
                    // Without strategy permission the instruction is rejected before any strategy
                    // rule or speed counter is consulted.
                    if (!rc.IsStrategyEnable)
                    {
                        errMsg = $"{ResourcesHelper.GetResource("Res_AccountNo", WordsType.SpaceAfter)}{instruction.Account}({instruction.AcctType}){ResourcesHelper.GetResource("Res_YouDoNotHavePermissionToStartAPolicyInThePolicyFramework")}";
                        ViewModel.Other.ClientAlertManager.Singleton.AppendLocalAlert(errMsg, ResourcesHelper.GetResource("Res_StrategyProcedureRiskControl"));
                        return false;
                    }

                    if (rc.IsStrategyRCEnable)
                    {
                        if (!rc.StrategyRC(out errMsg)) 
                        {
                            lock (HasUploadUsageMessage)
                            {
                                if (!HasUploadUsageMessage.Contains(errMsg))
                                {
                                    HasUploadUsageMessage.Add(errMsg);
                                    ClientUsageLogDetail.GetInstance().AppendLog(ClientUsageLogKey.Detail_ClientStrategyRC, "", "", $",,{instruction.AcctType}_{instruction.Account},{errMsg},,");
                                }
                            }

                            errMsg = $"{ResourcesHelper.GetResource("Res_AccountNo", WordsType.SpaceAfter)}{instruction.Account}({instruction.AcctType})" + (!string.IsNullOrEmpty(errMsg) ? errMsg : ResourcesHelper.GetResource("Res_TriggeredClientTransactionRiskControl")); // 触发客户端交易风控
                            ViewModel.Other.ClientAlertManager.Singleton.AppendLocalAlert(errMsg, ResourcesHelper.GetResource("Res_StrategyProcedureRiskControl"));
                            return false;
                        }

                        // Each instruction counts as one unit against StrategySpeed. A null
                        // limiter means no speed limit.
                        if (rc.StrategySpeed != null && !rc.StrategySpeed.RC_TryProcessOrdersCount(1)) 
                        {
                            var tips = ResourcesHelper.GetResource("Res_StartPolicyOverspeed");
                            lock (HasUploadUsageMessage)
                            {
                                if (!HasUploadUsageMessage.Contains(tips))
                                {
                                    HasUploadUsageMessage.Add(tips);
                                    ClientUsageLogDetail.GetInstance().AppendLog(ClientUsageLogKey.Detail_ClientStrategyRC, "", "", $",,{instruction.AcctType}_{instruction.Account},{tips},,");
                                }
                            }

                            errMsg = $"{ResourcesHelper.GetResource("Res_AccountNo", WordsType.SpaceAfter)}{instruction.Account}({instruction.AcctType}){ResourcesHelper.GetResource("Res_TheFlowRateOfStartupStrategyIsTooFastExceeding", WordsType.SpaceAfter)}{rc.StrategySpeed.RIndex_OrderCountPerTimeUnit}{ResourcesHelper.GetResource("Res_DanEvery", WordsType.SpaceBefore | WordsType.SpaceAfter)}{rc.StrategySpeed.RIndex_TimeUnitMilliseconds}{ResourcesHelper.GetResource("Res_Millisecond", WordsType.SpaceBefore)}";
                            ViewModel.Other.ClientAlertManager.Singleton.AppendLocalAlert(errMsg, ResourcesHelper.GetResource("Res_StrategyProcedureRiskControl"));
                            return false;
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Builds the reply topic from the function id and uuid in the parameters; for example,
        /// funcID "sub" and uuid "42" give "sub@42". A missing key contributes an empty part, so a
        /// dictionary with neither key yields "@". A null dictionary yields an empty string.
        /// </summary>
        private static string GetTopicString(Dictionary<string, string> paramDic)
        {
            if (paramDic == null) return string.Empty;
            var funcID = paramDic.ContainsKey(_FuncKey) ? paramDic[_FuncKey] : string.Empty;
            var uuid = paramDic.ContainsKey(_UUIDKey) ? paramDic[_UUIDKey] : string.Empty;

            return funcID + "@" + uuid;
        }

        /// <summary>
        /// Handles a received request. The request text is parsed with ';' between pairs and '='
        /// between key and value; for example, "symbol=A.SH;columns=B" gives symbol and columns
        /// entries. The request is then dispatched to the handler registered in _FuncMap for
        /// funcID. The callback and frame are handed through, so the handler's reply carries the
        /// same frame.
        /// </summary>
        private void CallRequest(string funcID,string uuid, string retCode,string request, Action<string,string,string, ZeroMQ.ZFrame> callback,ZeroMQ.ZFrame frame)
        {
            Dictionary<string, string> paramDic = WHelper.StringToDic(request, ";", "=");
            // The function id, uuid and return code are written after parsing, so they replace any
            // entries with the same keys that came in the request text.
            paramDic[_FuncKey] = funcID;
            paramDic[_UUIDKey] = uuid;
            paramDic[_RetCodeKey] = retCode;

            if (_FuncMap.ContainsKey(funcID))
            {
                _FuncMap[funcID](paramDic, callback,frame);
            }
            else 
            {
                // An unknown function id is answered at once with code "1", and no handler runs.
                if(callback != null) callback(GetTopicString(paramDic), "1", "need right function id", frame);
                return;
            } 
        }

        #region Func

        /// <summary>
        /// Subscribes to live market data for one symbol. The symbol value is passed as it is, not
        /// split as in the snapshot handlers. Columns default to an empty string when absent. The
        /// publisher's return code and message are relayed unchanged under this request's topic.
        /// </summary>
        private void DoSubMarketData(Dictionary<string, string> param, Action<string, string, string, ZeroMQ.ZFrame> callback, ZeroMQ.ZFrame frame)
        {
            if (param.ContainsKey("symbol"))
            {
                var symbol = param["symbol"];
                var columns = param.ContainsKey("columns") ? param["columns"] : string.Empty;

                DataServiceSingleton.GetInstance().DataPublisher.SubMarketData(symbol, columns, (ret, msg) =>
                {
                    if (callback != null) callback(GetTopicString(param),ret, msg, frame);
                });
            }
            else 
            {
                // A request without a symbol key is answered locally with code "1" and never
                // reaches the publisher.
                if (callback != null) callback(GetTopicString(param),"1", "need symbol like symbol=xxxxxx.SH", frame);
            }
        }

        /// <summary>
        /// Same shape as the subscribe handler: it requires the symbol key and relays the
        /// publisher's result.
        /// </summary>
        private void DoUnSubMarketData(Dictionary<string, string> param, Action<string, string, string, ZeroMQ.ZFrame> callback, ZeroMQ.ZFrame frame)
        {
            if (param.ContainsKey("symbol"))
            {
                var symbol = param["symbol"];
                DataServiceSingleton.GetInstance().DataPublisher.UnSubMarketData(symbol, (ret, msg) =>
                {
                    if (callback != null) callback(GetTopicString(param), ret, msg, frame);
                });
            }
            else
            {
                if (callback != null) callback(GetTopicString(param),"1", "need symbol like symbol=xxxxxx.SH",frame);
            }
        }

        /// <summary>
        /// Splits the symbol value on _ParamSepChar into a list for a snapshot subscription. A
        /// missing symbol key is not rejected here; an empty list goes to the publisher, whose
        /// callback decides the reply.
        /// </summary>
        private void DoSubMarketDataSnapshot(Dictionary<string, string> param, Action<string, string, string, ZeroMQ.ZFrame> callback, ZeroMQ.ZFrame frame)
        {
            var symbols = param.ContainsKey("symbol") ? param["symbol"].Split(_ParamSepChar) : new string[0];
            var columns = param.ContainsKey("columns") ? param["columns"] : string.Empty;

            DataServiceSingleton.GetInstance().DataPublisher.SubMarketDataSnapshot(symbols.ToList(), columns, (ret, msg) =>
            {
                if (callback != null) callback(GetTopicString(param),ret, msg, frame);
            });
        }

        /// <summary>
        /// Counterpart of the snapshot subscription, with the same splitting and the same empty
        /// list when symbol is absent.
        /// </summary>
        private void DoUnSubMarketDataSnapshot(Dictionary<string, string> param, Action<string, string, string, ZeroMQ.ZFrame> callback, ZeroMQ.ZFrame frame)
        {
            var symbols = param.ContainsKey("symbol") ? param["symbol"].Split(_ParamSepChar) : new string[0];

            DataServiceSingleton.GetInstance().DataPublisher.UnSubMarketDataSnapshot(symbols.ToList(), (ret, msg) =>
            {
                if (callback != null) callback(GetTopicString(param),ret, msg, frame);
            });
        }

        /// <summary>
        /// Fills historical candles for the requested symbols. The period starts as one minute and
        /// is parsed with Enum.TryParse when given. Restricted symbols are removed first. If none
        /// remain, the request is answered with code "1"; otherwise FillCandles runs and its
        /// completion is reported as code "0".
        /// </summary>
        private void DoDownloadCandles(Dictionary<string, string> param, Action<string, string, string, ZeroMQ.ZFrame> callback, ZeroMQ.ZFrame frame)
        {
            var symbols = param.ContainsKey("symbol") ? param["symbol"].Split(_ParamSepChar).ToList() : new List<string>();
            var period = param.ContainsKey("period") ? param["period"] : string.Empty;
            CATSBizManager_CSharp.CCatsMDManager.PeriodType periodType = CATSBizManager_CSharp.CCatsMDManager.PeriodType.PERIOD_1MIN;
            try
            {
                
                if (!string.IsNullOrEmpty(period))
                {
                    Enum.TryParse(period, out periodType);
                }
            }
            catch (ArgumentException)
            {

            }

            //过滤受限代码
            if (symbols != null)
            {
                // MDRestriction decides which symbols are restricted. Those symbols are dropped
                // from the list and logged at Debug level, not reported back to the caller.
                var restrictedSymbols = symbols.Where(x => WCATSWPF.ViewModel.Analysis.MDRestriction.Singleton.IsRestricted(x)).ToList();
                if (restrictedSymbols != null && restrictedSymbols.Count > 0)
                {
                    symbols.RemoveAll(x => restrictedSymbols.Contains(x));
                    WHelper.AppendEventLog(LogLevel.Debug, $"download candles exists restricted symbols: {string.Join(",", restrictedSymbols)}");
                }
            }

            if (symbols != null && symbols.Count > 0)
            {
                // FillCandles signals completion through a parameterless action, so the reply
                // carries no data, only code "0" and an empty message.
                ViewModel.Strategy.PythonBackTest.CandlesManageCollectionViewModel.GetInstance().FillCandles(symbols, periodType, () =>
                {
                    if (callback != null) callback(GetTopicString(param), "0", string.Empty, frame);
                });
            }
            else
            {
                if (callback != null) callback(GetTopicString(param), "1", "need symbol like symbol=xxxxxx.SH", frame);
            }
        }

        /// <summary>
        /// Returns the latest minute bar for the allowed symbols. Restricted symbols are filtered
        /// out as in the candle download, and an empty list is answered with "empty symbol". On
        /// return code 0, the bars are serialized by TransportData.GetMinuteBarExTD. Any other code
        /// replies "1" with the symbols and the manager's error text.
        /// </summary>
        private void DoGetLastMinuteBar(Dictionary<string, string> param, Action<string, string, string, ZeroMQ.ZFrame> callback, ZeroMQ.ZFrame frame)
        {
            var symbols = param.ContainsKey("symbol") ? param["symbol"].Split(_ParamSepChar).ToList() : new List<string>();
            //过滤受限代码
            if (symbols != null)
            {
                var restrictedSymbols = symbols.Where(x => WCATSWPF.ViewModel.Analysis.MDRestriction.Singleton.IsRestricted(x)).ToList();
                if (restrictedSymbols != null && restrictedSymbols.Count > 0)
                {
                    symbols.RemoveAll(x => restrictedSymbols.Contains(x));
                    WHelper.AppendEventLog(LogLevel.Debug, $"get last minute bar exists restricted symbols: {string.Join(",",restrictedSymbols)}");
                }
            }
            if (symbols == null || symbols.Count == 0)
            {
                if (callback != null) callback(GetTopicString(param), "1", "empty symbol", frame);
                return;
            }

            try
            {
                WHelper.AppendEventLog(LogLevel.Debug, "get last minute bar: " + string.Join(",", symbols));
                CATSBizManager_CSharp.CATSBizManager.GetInstance().GetCatsMDManager().GetLastMinBars(symbols, x =>
                {
                    WHelper.AppendEventLog(LogLevel.Debug, "get last minute bar: {0}:{1},{2}", string.Join(",", symbols), x.nRetCode, x.sErrorMsg);
                    if (x.nRetCode == 0)
                    {
                        if (callback != null) callback(GetTopicString(param), "0", TransportData.GetMinuteBarExTD(x.retVal), frame);
                        return;
                    }
                    if (callback != null) callback(GetTopicString(param),"1", "get last minute bar symbol " + string.Join(",",symbols) + " error : " + x.sErrorMsg,frame);
                });
            }
            catch (CATSBizManager_CSharp.CATSBizException ex)
            {
                // A CATSBizException thrown by the request is logged and turned into a code "1"
                // reply, so the caller still gets an answer.
                var tip = "query last minute bar Exception : " + string.Join(",", symbols) + ":" + ex.ErrorMsg;
                WHelper.AppendEventLog(LogLevel.Debug, tip);
                if (callback != null) callback(GetTopicString(param), "1", tip, frame);
            }
        }

        /// <summary>
        /// Queries a market-data ranking list. topnum is required and must pass IsInt; the other
        /// filters default to empty strings when absent and are passed through as given. A zero
        /// return code with no rows replies "0" with an empty message. With rows, the count is
        /// logged and the rows are serialized by TransportData.GetMarketDataTD. Any other code
        /// replies "1" with the code and the error text.
        /// </summary>
        private void DoGetMDRankingList(Dictionary<string, string> param, Action<string, string, string, ZeroMQ.ZFrame> callback, ZeroMQ.ZFrame frame)
        {
            var topNum = param.ContainsKey("topnum") ? param["topnum"] : string.Empty;
            var securityType = param.ContainsKey("security_type") ? param["security_type"] : string.Empty;
            var exchange = param.ContainsKey("exchange") ? param["exchange"] : string.Empty;
            var mainContract = param.ContainsKey("main_contract") ? param["main_contract"] : string.Empty;
            var product = param.ContainsKey("product") ? param["product"] : string.Empty;


            // Validation comes before the request is built, so a missing or non-integer topnum
            // never reaches the market-data manager.
            if (string.IsNullOrEmpty(topNum) || !topNum.IsInt())
            {
                if (callback != null) callback(GetTopicString(param), "1", "param topnum should be integer", frame);
                return;
            }

            CATSBizManager_CSharp.MDRankListReqField req = new CATSBizManager_CSharp.MDRankListReqField()
            {
                topnum = topNum.ToInt(-1),
                security_type = securityType,
                exchange = exchange,
                main_contract = mainContract,
                product = product
            };

            try
            {
                CATSBizManager_CSharp.CATSBizManager.GetInstance().GetCatsMDManager().GetMDRankingList(req, x =>
                {
                    if (x.nRetCode == 0)
                    {
                        if (x.retVal.Count == 0)
                        {
                            if (callback != null) callback(GetTopicString(param), "0", string.Empty, frame);
                            return;
                        }
                        else
                        {
                            WHelper.AppendEventLog(LogLevel.Info, $"MDRankingList Count: {x.retVal.Count}");
                            if (callback != null) callback(GetTopicString(param), "0", TransportData.GetMarketDataTD(x.retVal, string.Empty), frame);
                            return;
                        }
                    }
                    else
                    {
                        if (callback != null) callback(GetTopicString(param), "1", $"GetMDRankingList Error({x.nRetCode}):{x.sErrorMsg}", frame);
                        return;
                    }
                });
            }
            catch (CATSBizManager_CSharp.CATSBizException ex)
            {
                // A CATSBizException from the call is reported as code "1" with its message.
                if (callback != null) callback(GetTopicString(param), "1", "GetMDRankingList Exception : " + ex.ErrorMsg, frame);
            }

        }

        #endregion
    }
}
