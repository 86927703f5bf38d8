/*
 * Serves requests arriving over ZeroMQ: credit-margin returns, fund and position snapshots, order
 * and trade update queries, and subscriptions to order, trade and cancel-order notices. Each
 * handler reads string fields from the param dictionary and validates them. It answers through
 * callback with the topic from GetTopicString, a status string, a message or a payload serialized
 * by TransportData, and the original frame; where a handler sets the status itself, "0" means
 * success and "1" failure. Account data comes from the CATSBizManager singleton's account manager,
 * gated by CATSAccountInfoAdapter.IsAccountValide. Subscription bookkeeping is delegated to the
 * shared DataPublisher.
 */
using CATSBizManager_CSharp;
using WCATSWPF.CATSAdapter;
using System;
using System.Collections.Generic;
using System.Linq;
using WCATSWPF.Common;


namespace WCATSWPF.DataService
{
    public partial class ZMQService
    {
        /// <summary>
        /// Returns a cached IntervalLimitFunc that fetches the credit margin fee rate for one
        /// combination of account, exchange, symbol, apply type, term and compact number. A wrapper
        /// is created the first time a combination is seen and reused on every later call with the
        /// same arguments.
        /// </summary>
        private static IntervalLimitFunc<ViewModel.SecuritiesLending.ContractVoucherInputViewModel> GetLimitFeeRateFunc(string acctType, string acct, string exchange, string symbol, string applyType, string termInaldays, string compactNo)
        {
            // The cache key is the seven arguments concatenated in this order with no separator.
            string key = acctType + acct + applyType + termInaldays + exchange + symbol + compactNo;
            // On a miss the wrapper is built and stored; on a hit the stored instance is returned
            // unchanged, so IntervalFeeRateTime and the query lambda stay fixed for that key.
            if (!_GetLimitFeeRateDic.TryGetValue(key, out IntervalLimitFunc<ViewModel.SecuritiesLending.ContractVoucherInputViewModel> value))
            {
                // The lambda captures this call's arguments, so every invocation of the cached
                // wrapper queries the same account and contract.
                value = new IntervalLimitFunc<ViewModel.SecuritiesLending.ContractVoucherInputViewModel>(IntervalFeeRateTime, async () =>
                {
                    // The token is initialised for the account before the fee-rate query is made.
                    await CATSAwaitAdapter.InitNewZqToken(acctType, acct);
                    // termInaldays arrives as a string and is converted with ToInt only here, when
                    // the query runs.
                    CRetVal<ViewModel.SecuritiesLending.ContractVoucherInputViewModel> result = await CATSAwaitAdapter.QueryCreditAgreeMarginFeeRate(acctType, acct, exchange, symbol, applyType, termInaldays.ToInt(), compactNo);
                    // A null reply from the adapter yields null rather than throwing.
                    return result?.retVal;
                }, true);
                // Stored under the key so the next call with identical arguments skips
                // construction.
                _GetLimitFeeRateDic[key] = value;
            }
            // The caller receives the same instance each time for a given key.
            return value;
        }

        /// <summary>
        /// Returns part of a credit-agreement margin allotment. Checks run in order: instid
        /// authorisation, a per-instid rate limit, then acct, accttype, allotno and qty. The
        /// account must be logged in and be a credit account, and the allotment must exist before
        /// the return is submitted. Success replies with the apply number from the returned view
        /// model. Being async void, failures after the first await are reported only through
        /// callback, not to the dispatcher.
        /// </summary>
        private async void DoCreditAgreeMarginReturn(Dictionary<string, string> param, Action<string, string, string, ZeroMQ.ZFrame> callback, ZeroMQ.ZFrame frame)
        {
            // A missing instid becomes the empty string and is left to CheckInstID to accept or
            // reject.
            var instid = param.ContainsKey("instid") ? param["instid"] : string.Empty;
            if (!CheckInstID(instid))
            {
                callback?.Invoke(GetTopicString(param), "1", "unauthorise request", frame);
                return;
            }
            // _DicReturnInstid holds the time of the last accepted return per instid; an entry
            // equal to DateTime.MinValue skips the rate check.
            if (_DicReturnInstid.ContainsKey(instid) && _DicReturnInstid[instid] != DateTime.MinValue)
            {
                // Requests under 5 ms apart are refused. A stamp at t and a new request at t+3 ms
                // gives 3 < 5 and is rejected; at t+6 ms it proceeds.
                if ((DateTime.Now - _DicReturnInstid[instid]).TotalMilliseconds < 5)
                {
                    callback?.Invoke(GetTopicString(param), "1", "frequently do return is not allowed", frame);
                    return;
                }
            }
            // Absent fields default to the empty string, so the emptiness checks below also cover
            // missing keys.
            var acct = param.ContainsKey("acct") ? param["acct"] : string.Empty;
            var acctType = param.ContainsKey("accttype") ? param["accttype"] : string.Empty;
            var Allotno = param.ContainsKey("allotno") ? param["allotno"] : string.Empty;
            var Qty = param.ContainsKey("qty") ? param["qty"] : string.Empty;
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
            if (Allotno.IsNullOrEmptyOrWhiteSpace())
            {
                callback?.Invoke(GetTopicString(param), "1", "invalid allotno,allotno is empty", frame);
                return;
            }
            // qty must parse as an integer; it is converted with ToInt when the return is
            // submitted.
            if (!Qty.IsInt())
            {
                callback?.Invoke(GetTopicString(param), "1", "invalid parameter qty " + Qty, frame);
                return;
            }
            // The timestamp is recorded only after all parameter checks pass but before any
            // account or remote check. A request that later fails on login, account type or the
            // remote calls still counts against the rate limit.
            _DicReturnInstid[instid] = DateTime.Now;
            var retVal = new ViewModel.SecuritiesLending.ContractVoucherInputViewModel();
            // IsAccountValide is the same gate the other handlers use for the "not login" reply.
            if (CATSAccountInfoAdapter.IsAccountValide(acct, acctType))
            {
                // Non-credit account types are refused with their acct and accttype echoed back in
                // the message.
                if (CATSBizBase.IsCreditAcct(acctType))
                {
                    // The token must be initialised before the adapter calls that follow.
                    await CATSAwaitAdapter.InitNewZqToken(acctType, acct);
                    // Looks up existing compacts filtered to this allotno, with "A" in the one
                    // fixed filter slot and every other filter left empty.
                    var result = await CATSAwaitAdapter.QueryCreditAgreeMarginCompactNew(acctType, acct, "", "", "", "", "", "", "A", "", "", "", "", Allotno, "", "", "", "", "", "", "", "", "");
                    // A null reply or a non-zero nRetCode is reported as a failed lookup,
                    // appending any sErrorMsg.
                    if (result == null || result.nRetCode != 0)
                    {
                        callback?.Invoke(GetTopicString(param), "1", "Query the allotno is fail:" + result?.sErrorMsg, frame);
                        return;
                    }
                    // An empty result list means the allotno does not exist for this account, so
                    // the return is not attempted.
                    if (result != null && result.retVal.Count == 0)
                    {
                        callback?.Invoke(GetTopicString(param), "1", "invalid allotno ,allotno is not exist", frame);
                        return;
                    }
                    // Only a zero nRetCode counts as success; otherwise the adapter's error
                    // message is passed straight back.
                    var result2 = await CATSAwaitAdapter.DoCreditAgreeMarginReturn(acctType, acct, Allotno, Qty.ToInt());
                    if (result2 != null && result2.nRetCode == 0)
                    {
                        retVal = result2?.retVal;
                    }
                    else
                    {
                        callback?.Invoke(GetTopicString(param), "1", result2?.sErrorMsg, frame);
                        return;
                    }
                }
                else
                {
                    callback?.Invoke(GetTopicString(param), "1", $"acct {acct}({acctType}) is not credit account", frame);
                    return;
                }
            }
            else
            {
                callback?.Invoke(GetTopicString(param), "1", $"acct {acct} not login", frame);
                return;
            }
            // Reached only on success; GetApplyNo extracts the reply payload from the returned
            // view model.
            callback?.Invoke(GetTopicString(param), "0", WCATSWPF.DataService.TransportData.GetApplyNo(retVal), frame);
        }

        /// <summary>
        /// Returns PMS trade fund records for one logged-in account, or for all logged-in
        /// sub-accounts when both acct and accttype are empty.
        /// </summary>
        private void DoGetPMSTradeFundInfo(Dictionary<string, string> param, Action<string, string, string, ZeroMQ.ZFrame> callback, ZeroMQ.ZFrame frame)
        {
            var acct = param.ContainsKey("acct") ? param["acct"] : string.Empty;
            var acctType = param.ContainsKey("accttype") ? param["accttype"] : string.Empty;
            List<CATSBizPMSTradeAcctFund> funds = new List<CATSBizPMSTradeAcctFund>();
            // Both fields must be empty to aggregate. If only one is supplied, the pair goes to
            // IsAccountValide as given.
            if (string.IsNullOrEmpty(acct) && string.IsNullOrEmpty(acctType))
            {
                // Sub-accounts that are not logged in are skipped silently instead of failing the
                // request.
                CATSBizManager.GetInstance().GetCatsAcctManager().GetSubAcctList().Where(
                    x => CATSAccountInfoAdapter.IsAccountValide(x.acct, x.acctType)).ToList().ForEach(x =>
                    {
                        // The manager method used here returns a copy of each account's fund list,
                        // and the copies are appended into one list.
                        funds.AddRange(CATSBizManager.GetInstance().GetCatsAcctManager().GetPMSTrdAcctFundCopy(x.acctType, x.acct));
                    });
            }
            else if (CATSAccountInfoAdapter.IsAccountValide(acct, acctType))
            {
                funds.AddRange(CATSBizManager.GetInstance().GetCatsAcctManager().GetPMSTrdAcctFundCopy(acctType, acct));
            }
            else
            {
                // Reached when a specific account was named and it is not valid; with no account
                // named this branch never runs.
                callback?.Invoke(GetTopicString(param), "1", $"acct {acct} not login", frame);
                return;
            }
            // An empty list, for example when no sub-account is logged in, still replies "0" with
            // an empty payload.
            callback?.Invoke(GetTopicString(param), "0", WCATSWPF.DataService.TransportData.GetPMSTradeAcctFundTD(funds), frame);
        }
        /// <summary>
        /// Returns trade account positions for one account or all logged-in sub-accounts, then
        /// optionally narrows them by symbol list, direction and hedge flag.
        /// </summary>
        private void DoGetTradeAcctPositions(Dictionary<string, string> param, Action<string, string, string, ZeroMQ.ZFrame> callback, ZeroMQ.ZFrame frame)
        {
            var acct = param.ContainsKey("acct") ? param["acct"] : string.Empty;
            var acctType = param.ContainsKey("accttype") ? param["accttype"] : string.Empty;
            // symbol may carry several codes joined by _ParamSepChar; each piece becomes one
            // allowed symbol.
            var symbol = param.ContainsKey("symbol") ? param["symbol"].Split(_ParamSepChar) : new string[] { };
            var direction = param.ContainsKey("direction") ? param["direction"] : string.Empty;
            var hedgeFlag = param.ContainsKey("hedgeflag") ? param["hedgeflag"] : string.Empty;
            List<CATSBizTradeAcctPosition> poss = new List<CATSBizTradeAcctPosition>();
            // Both acct and accttype empty means gather positions from every logged-in
            // sub-account.
            if (string.IsNullOrEmpty(acct) && string.IsNullOrEmpty(acctType))
            {
                CATSBizManager.GetInstance().GetCatsAcctManager().GetSubAcctList().Where(
                    x => CATSAccountInfoAdapter.IsAccountValide(x.acct, x.acctType)).ToList().ForEach(x =>
                    {
                        poss.AddRange(CATSBizManager.GetInstance().GetCatsAcctManager().GetAcctPositonCopy(x.acctType, x.acct));
                    });
            }
            else if (CATSAccountInfoAdapter.IsAccountValide(acct, acctType))
            {
                poss.AddRange(CATSBizManager.GetInstance().GetCatsAcctManager().GetAcctPositonCopy(acctType, acct));
            }
            else
            {
                callback?.Invoke(GetTopicString(param), "1", $"acct {acct} not login", frame);
                return;
            }
            // The filter runs only when at least one criterion was given; otherwise all collected
            // positions are returned.
            if ((symbol != null && symbol.Length > 0) || !string.IsNullOrEmpty(direction) || !string.IsNullOrEmpty(hedgeFlag))
            {
                // Each given criterion must match (AND), and any criterion left empty matches
                // everything. With symbols {A, B} and direction D, a position is kept only if its
                // symbol is A or B and its direction equals D.
                poss = poss.Where(x => (symbol == null || symbol.Length == 0 || symbol.Contains(x.m_strSymbol)) && (string.IsNullOrEmpty(direction) || direction == x.m_strDirection) && (string.IsNullOrEmpty(hedgeFlag) || hedgeFlag == x.m_strHedgeFlag)).ToList();
            }
            // Serialized with GetTradeAcctPositionTD after filtering, so the payload holds only
            // matching rows.
            callback?.Invoke(GetTopicString(param), "0", WCATSWPF.DataService.TransportData.GetTradeAcctPositionTD(poss), frame);
        }
        /// <summary>
        /// Same flow as DoGetTradeAcctPositions but for PMS positions, reading
        /// GetPMSAcctPositonCopy and serializing with GetPMSTradeAcctPositionTD.
        /// </summary>
        private void DoGetPMSTradeAcctPositions(Dictionary<string, string> param, Action<string, string, string, ZeroMQ.ZFrame> callback, ZeroMQ.ZFrame frame)
        {
            var acct = param.ContainsKey("acct") ? param["acct"] : string.Empty;
            var acctType = param.ContainsKey("accttype") ? param["accttype"] : string.Empty;
            // Split on the same _ParamSepChar separator as the trade position handler, giving the
            // same multi-symbol behaviour.
            var symbol = param.ContainsKey("symbol") ? param["symbol"].Split(_ParamSepChar) : new string[] { };
            var direction = param.ContainsKey("direction") ? param["direction"] : string.Empty;
            var hedgeFlag = param.ContainsKey("hedgeflag") ? param["hedgeflag"] : string.Empty;
            List<CATSBizPMSTradeAcctPosition> poss = new List<CATSBizPMSTradeAcctPosition>();
            if (string.IsNullOrEmpty(acct) && string.IsNullOrEmpty(acctType))
            {
                CATSBizManager.GetInstance().GetCatsAcctManager().GetSubAcctList().Where(
                    x => CATSAccountInfoAdapter.IsAccountValide(x.acct, x.acctType)).ToList().ForEach(x =>
                    {
                        poss.AddRange(CATSBizManager.GetInstance().GetCatsAcctManager().GetPMSAcctPositonCopy(x.acctType, x.acct));
                    });
            }
            else if (CATSAccountInfoAdapter.IsAccountValide(acct, acctType))
            {
                poss.AddRange(CATSBizManager.GetInstance().GetCatsAcctManager().GetPMSAcctPositonCopy(acctType, acct));

            }
            else
            {
                callback?.Invoke(GetTopicString(param), "1", $"acct {acct} not login", frame);
                return;
            }
            // Identical filter rules: given criteria are ANDed, and empty ones accept every row.
            if ((symbol != null && symbol.Length > 0) || !string.IsNullOrEmpty(direction) || !string.IsNullOrEmpty(hedgeFlag))
            {
                poss = poss.Where(x => (symbol == null || symbol.Length == 0 || symbol.Contains(x.m_strSymbol)) && (string.IsNullOrEmpty(direction) || direction == x.m_strDirection) && (string.IsNullOrEmpty(hedgeFlag) || hedgeFlag == x.m_strHedgeFlag)).ToList();
            }
            callback?.Invoke(GetTopicString(param), "0", WCATSWPF.DataService.TransportData.GetPMSTradeAcctPositionTD(poss), frame);
        }
        /// <summary>
        /// Returns order updates for one account or all logged-in sub-accounts, optionally
        /// restricted to a single orderno.
        /// </summary>
        private void DoGetOrderUpdate(Dictionary<string, string> param, Action<string, string, string, ZeroMQ.ZFrame> callback, ZeroMQ.ZFrame frame)
        {
            var acct = param.ContainsKey("acct") ? param["acct"] : string.Empty;
            var acctType = param.ContainsKey("accttype") ? param["accttype"] : string.Empty;
            var orderNo = param.ContainsKey("orderno") ? param["orderno"] : string.Empty;
            List<CATSBizOrderUpdate> allOrders = new List<CATSBizOrderUpdate>();
            // In the aggregate branch, a given orderno makes the search stop at the first account
            // that yields a match.
            if (string.IsNullOrEmpty(acct) && string.IsNullOrEmpty(acctType))
            {
                CATSBizManager.GetInstance().GetCatsAcctManager().GetSubAcctList().Where(
                    x => CATSAccountInfoAdapter.IsAccountValide(x.acct, x.acctType)).ToList().ForEach(x =>
                    {
                        // Returning from the ForEach lambda skips only this account. Once any
                        // account has contributed a matching order, the remaining accounts are not
                        // searched, so an orderno appearing in two accounts returns only the first
                        // account's match.
                        if (allOrders.Count > 0 && !string.IsNullOrEmpty(orderNo))
                        {
                            return;
                        }
                        // A false return from GetTradeAcctOrderUpdate means no data for that
                        // account, and nothing is added.
                        if (CATSBizManager.GetInstance().GetCatsAcctManager().GetTradeAcctOrderUpdate(x.acctType, x.acct, out List<CATSBizOrderUpdate> allAcctOrders))
                        {
                            // Without orderno, every update for the account is appended; with it,
                            // only updates whose m_strOrderNo equals it exactly.
                            allOrders.AddRange(!string.IsNullOrEmpty(orderNo) ? allAcctOrders.Where(ord => ord.m_strOrderNo == orderNo).ToList() : allAcctOrders);
                        }
                    });
            }
            else if (CATSAccountInfoAdapter.IsAccountValide(acct, acctType))
            {
                // For a named account all matching updates are kept, with no early stop.
                if (CATSBizManager.GetInstance().GetCatsAcctManager().GetTradeAcctOrderUpdate(acctType, acct, out List<CATSBizOrderUpdate> allAcctOrders))
                {
                    allOrders.AddRange(!string.IsNullOrEmpty(orderNo) ? allAcctOrders.Where(x => x.m_strOrderNo == orderNo).ToList() : allAcctOrders);
                }
            }
            else
            {
                callback?.Invoke(GetTopicString(param), "1", $"acct {acct} not login", frame);
                return;
            }
            // No match is not an error: the reply is "0" with an empty list.
            callback?.Invoke(GetTopicString(param), "0", WCATSWPF.DataService.TransportData.GetOrderUpdateTD(allOrders), frame);
        }
        /// <summary>
        /// Returns one page of trade updates for a single logged-in account, selected by start and
        /// count. The function privilege is checked first.
        /// </summary>
        private void DoGetTradeUpdate(Dictionary<string, string> param, Action<string, string, string, ZeroMQ.ZFrame> callback, ZeroMQ.ZFrame frame)
        {

            // Either of the two trade-update output privileges is enough; only when both are
            // disabled is the request refused.
            if (!Const.FuncPrivilegeConst.IsEnabled(Const.FuncPrivilegeConst.FUNC_TRADEUPDATEOUTPUT) && !Const.FuncPrivilegeConst.IsEnabled(Const.FuncPrivilegeConst.FUNC_DBFUNIQUEID_TRADEUPDATEOUTPUT))
            {
                callback?.Invoke(GetTopicString(param), "1", "has no right to get trade update info", frame);
                return;
            }
            var acct = param.ContainsKey("acct") ? param["acct"] : string.Empty;
            var acctType = param.ContainsKey("accttype") ? param["accttype"] : string.Empty;
            var strStart = param.ContainsKey("start") ? param["start"] : string.Empty;
            var strCount = param.ContainsKey("count") ? param["count"] : string.Empty;
            // start and count are both required integers; a missing field is the empty string and
            // fails these checks.
            if (!strStart.IsInt())
            {
                callback?.Invoke(GetTopicString(param), "1", $"invalid param start {strStart} : must be integer", frame);
                return;
            }
            if (!strCount.IsInt())
            {
                callback?.Invoke(GetTopicString(param), "1", $"invalid param count {strCount}: must be integer", frame);
                return;
            }
            // A count of exactly 1000 is accepted; only values above 1000 are refused.
            if (strCount.ToInt(-1) > 1000)
            {
                callback?.Invoke(GetTopicString(param), "1", $"invalid param count {strCount}: must be less than 1000", frame);
                return;
            }
            List<TradeUpdate> trades = new List<TradeUpdate>();
            // Unlike the other query handlers, there is no all-accounts branch here, so an empty
            // acct or accttype is rejected as not logged in.
            if (CATSAccountInfoAdapter.IsAccountValide(acct, acctType))
            {
                List<TradeUpdate> allAcctOrders = null;
                // allAcctOrders is filled through ref. If the call returns false, nothing is added
                // and an empty page is sent with status "0".
                if (CATSBizManager.GetInstance().GetCatsAcctManager().GetTradeAcctTradeUpdate(acctType, acct, ref allAcctOrders, strStart.ToInt(-1), strCount.ToInt(-1)))
                {
                    trades.AddRange(allAcctOrders);
                }
            }
            else
            {
                callback?.Invoke(GetTopicString(param), "1", $"acct {acct} not login", frame);
                return;
            }
            // The reply is the page as returned by the account manager, serialized with
            // GetTradeUpdateTD.
            callback?.Invoke(GetTopicString(param), "0", WCATSWPF.DataService.TransportData.GetTradeUpdateTD(trades), frame);
        }
        /// <summary>
        /// Subscribes the requester to trade updates through DataPublisher and replies with the
        /// publisher's own status and message.
        /// </summary>
        private void DoSubTradeUpdate(Dictionary<string, string> param, Action<string, string, string, ZeroMQ.ZFrame> callback, ZeroMQ.ZFrame frame)
        {
            var instId = param.ContainsKey("instid") ? param["instid"] : string.Empty;
            // Any instid that CheckInstID rejects, including an absent one, takes the old-style
            // subscription path.
            if (!CheckInstID(instId))
            {
                // The subscriber is recorded inside the completion callback, after the publisher
                // reports back, and the recording does not look at ret.
                DataServiceSingleton.GetInstance().DataPublisher.SubTradeUpdate(new Action<string, string>((ret, msg) =>
                {
                    //insId为空 订阅所有回报
                    DataServiceSingleton.GetInstance().DataPublisher.AddSubOldTradeUpdate();
                    callback?.Invoke(GetTopicString(param), ret, msg, frame);
                }));
                // Without this return the request would also register a per-instid subscription
                // below.
                return;
            }
            // Valid instids are registered individually with AddSubTradeUpdate once the publisher
            // answers.
            DataServiceSingleton.GetInstance().DataPublisher.SubTradeUpdate(new Action<string, string>((ret, msg) =>
            {
                DataServiceSingleton.GetInstance().DataPublisher.AddSubTradeUpdate(instId);
                callback?.Invoke(GetTopicString(param), ret, msg, frame);
            }));
        }
        /// <summary>
        /// Reverses DoSubTradeUpdate. Unlike subscribing, the bookkeeping entry is removed before
        /// the publisher is asked to unsubscribe.
        /// </summary>
        private void DoUnSubTradeUpdate(Dictionary<string, string> param, Action<string, string, string, ZeroMQ.ZFrame> callback, ZeroMQ.ZFrame frame)
        {
            var instId = param.ContainsKey("instid") ? param["instid"] : string.Empty;
            // Mirrors the subscribe side: an instid rejected by CheckInstID refers to the
            // old-style subscription.
            if (!CheckInstID(instId))
            {
                // The publisher is called only if an old-style subscription is recorded.
                if (DataServiceSingleton.GetInstance().DataPublisher.HasSubOldTradeUpdate())
                {
                    //insId为空 取消所有回报
                    DataServiceSingleton.GetInstance().DataPublisher.RemoveSubOldTradeUpdate();
                    // The publisher's own status and message are forwarded to the requester.
                    DataServiceSingleton.GetInstance().DataPublisher.UnSubTradeUpdate(new Action<string, string>((ret, msg) =>
                    {
                        callback?.Invoke(GetTopicString(param), ret, msg, frame);
                    }));
                }
                else
                {
                    // With nothing recorded, success is reported directly without contacting the
                    // publisher.
                    callback?.Invoke(GetTopicString(param), "0", "unsub trade update success", frame);
                }
                return;
            }
            // The instid is removed from the registry first, then the publisher unsubscribe runs.
            DataServiceSingleton.GetInstance().DataPublisher.RemoveSubTradeUpdate(instId);
            DataServiceSingleton.GetInstance().DataPublisher.UnSubTradeUpdate(new Action<string, string>((ret, msg) =>
            {
                callback?.Invoke(GetTopicString(param), ret, msg, frame);
            }));
        }

        /// <summary>
        /// Registers an instid for all trade updates. Unlike DoSubTradeUpdate, an instid that
        /// CheckInstID rejects is refused instead of falling back.
        /// </summary>
        private void DoSubTradeUpdateAll(Dictionary<string, string> param, Action<string, string, string, ZeroMQ.ZFrame> callback, ZeroMQ.ZFrame frame)
        {
            var instId = param.ContainsKey("instid") ? param["instid"] : string.Empty;
            // Refused with the same "unauthorise request" reply used by the margin-return handler.
            if (!CheckInstID(instId))
            {
                callback?.Invoke(GetTopicString(param), "1", "unauthorise request", frame);
                return;
            }
            // The same SubTradeUpdate call as the plain subscription; AddSubAllTradeUpdate in the
            // callback records this instid in the all-updates set.
            DataServiceSingleton.GetInstance().DataPublisher.SubTradeUpdate(new Action<string, string>((ret, msg) =>
            {
                DataServiceSingleton.GetInstance().DataPublisher.AddSubAllTradeUpdate(instId);
                callback?.Invoke(GetTopicString(param), ret, msg, frame);
            }));
        }

        /// <summary>
        /// Reverses DoSubTradeUpdateAll; a rejected instid is refused before any bookkeeping
        /// changes.
        /// </summary>
        private void DoUnSubTradeUpdateAll(Dictionary<string, string> param, Action<string, string, string, ZeroMQ.ZFrame> callback, ZeroMQ.ZFrame frame)
        {
            var instId = param.ContainsKey("instid") ? param["instid"] : string.Empty;
            if (!CheckInstID(instId))
            {
                callback?.Invoke(GetTopicString(param), "1", "unauthorise request", frame);
                return;
            }
            // Removed from the all-updates set before asking the publisher to unsubscribe.
            DataServiceSingleton.GetInstance().DataPublisher.RemoveSubAllTradeUpdate(instId);
            DataServiceSingleton.GetInstance().DataPublisher.UnSubTradeUpdate(new Action<string, string>((ret, msg) =>
            {
                callback?.Invoke(GetTopicString(param), ret, msg, frame);
            }));
        }

        /// <summary>
        /// Order-update counterpart of DoSubTradeUpdate with the same structure: a rejected instid
        /// falls back to the old-style subscription, and registration happens in the publisher's
        /// callback.
        /// </summary>
        private void DoSubOrderUpdate(Dictionary<string, string> param, Action<string, string, string, ZeroMQ.ZFrame> callback, ZeroMQ.ZFrame frame)
        {
            var instId = param.ContainsKey("instid") ? param["instid"] : string.Empty;
            // An instid that CheckInstID rejects, including an empty one, leads to
            // AddSubOldOrderUpdate rather than a refusal.
            if (!CheckInstID(instId))
            {
                DataServiceSingleton.GetInstance().DataPublisher.SubOrderUpdate(new Action<string, string>((ret, msg) =>
                {
                    // instId为空 订阅所有回报
                    DataServiceSingleton.GetInstance().DataPublisher.AddSubOldOrderUpdate();
                    callback?.Invoke(GetTopicString(param), ret, msg, frame);
                }));
                return;
            }
            // Valid instids are recorded with AddSubOrderUpdate only after SubOrderUpdate reports
            // back.
            DataServiceSingleton.GetInstance().DataPublisher.SubOrderUpdate(new Action<string, string>((ret, msg) =>
            {
                DataServiceSingleton.GetInstance().DataPublisher.AddSubOrderUpdate(instId);
                callback?.Invoke(GetTopicString(param), ret, msg, frame);
            }));
        }
        /// <summary>
        /// Reverses DoSubOrderUpdate, removing bookkeeping before calling UnSubOrderUpdate.
        /// </summary>
        private void DoUnSubOrderUpdate(Dictionary<string, string> param, Action<string, string, string, ZeroMQ.ZFrame> callback, ZeroMQ.ZFrame frame)
        {
            var instId = param.ContainsKey("instid") ? param["instid"] : string.Empty;
            if (!CheckInstID(instId))
            {
                // Without a recorded old-style order subscription, success is returned without
                // contacting the publisher.
                if (DataServiceSingleton.GetInstance().DataPublisher.HasSubOldOrderUpdate())
                {
                    DataServiceSingleton.GetInstance().DataPublisher.RemoveSubOldOrderUpdate();
                    DataServiceSingleton.GetInstance().DataPublisher.UnSubOrderUpdate(new Action<string, string>((ret, msg) =>
                    {
                        callback?.Invoke(GetTopicString(param), ret, msg, frame);
                    }));
                }
                else
                {
                    callback?.Invoke(GetTopicString(param), "0", "unsub order update success", frame);
                }
                return;
            }
            // Removes the instid's order subscription, then forwards the publisher's unsubscribe
            // result.
            DataServiceSingleton.GetInstance().DataPublisher.RemoveSubOrderUpdate(instId);
            DataServiceSingleton.GetInstance().DataPublisher.UnSubOrderUpdate(new Action<string, string>((ret, msg) =>
            {
                callback?.Invoke(GetTopicString(param), ret, msg, frame);
            }));
        }

        /// <summary>
        /// Order-update counterpart of DoSubTradeUpdateAll: requires an instid accepted by
        /// CheckInstID.
        /// </summary>
        private void DoSubOrderUpdateAll(Dictionary<string, string> param, Action<string, string, string, ZeroMQ.ZFrame> callback, ZeroMQ.ZFrame frame)
        {
            var instId = param.ContainsKey("instid") ? param["instid"] : string.Empty;
            if (!CheckInstID(instId))
            {
                callback?.Invoke(GetTopicString(param), "1", "unauthorise request", frame);
                return;
            }
            // AddSubAllOrderUpdate runs inside the callback, after SubOrderUpdate has replied.
            DataServiceSingleton.GetInstance().DataPublisher.SubOrderUpdate(new Action<string, string>((ret, msg) =>
            {
                DataServiceSingleton.GetInstance().DataPublisher.AddSubAllOrderUpdate(instId);
                callback?.Invoke(GetTopicString(param), ret, msg, frame);
            }));
        }

        /// <summary>
        /// Reverses DoSubOrderUpdateAll; rejected instids are refused before anything is removed.
        /// </summary>
        private void DoUnSubOrderUpdateAll(Dictionary<string, string> param, Action<string, string, string, ZeroMQ.ZFrame> callback, ZeroMQ.ZFrame frame)
        {
            var instId = param.ContainsKey("instid") ? param["instid"] : string.Empty;
            if (!CheckInstID(instId))
            {
                callback?.Invoke(GetTopicString(param), "1", "unauthorise request", frame);
                return;
            }
            // The all-orders registration is removed before the publisher unsubscribe is
            // requested.
            DataServiceSingleton.GetInstance().DataPublisher.RemoveSubAllOrderUpdate(instId);
            DataServiceSingleton.GetInstance().DataPublisher.UnSubOrderUpdate(new Action<string, string>((ret, msg) =>
            {
                callback?.Invoke(GetTopicString(param), ret, msg, frame);
            }));
        }

        /// <summary>
        /// Subscribes to cancel-order notices with no instid check or per-requester bookkeeping;
        /// the publisher's status and message go straight back.
        /// </summary>
        private void DoSubCancelOrderNotice(Dictionary<string, string> param, Action<string, string, string, ZeroMQ.ZFrame> callback, ZeroMQ.ZFrame frame)
        {
            // The param dictionary is used only to build the reply topic.
            DataServiceSingleton.GetInstance().DataPublisher.SubCancelOrderNotice(new Action<string, string>((ret, msg) =>
            {
                callback?.Invoke(GetTopicString(param), ret, msg, frame);
            }));
        }

        /// <summary>
        /// Unsubscribes from cancel-order notices, again without instid checks, forwarding the
        /// publisher's result.
        /// </summary>
        private void DoUnSubCancelOrderNotice(Dictionary<string, string> param, Action<string, string, string, ZeroMQ.ZFrame> callback, ZeroMQ.ZFrame frame)
        {
            // No local registry is touched; the outcome depends only on the publisher's response.
            DataServiceSingleton.GetInstance().DataPublisher.UnSubCancelOrderNotice(new Action<string, string>((ret, msg) =>
            {
                callback?.Invoke(GetTopicString(param), ret, msg, frame);
            }));
        }
    }
}
