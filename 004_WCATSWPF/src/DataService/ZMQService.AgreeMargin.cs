/*
 * Handles agreement-margin requests for the ZMQ service: one handler submits a forward opening
 * order, and the others query compacts, apply orders, expiry monitoring, assure targets and
 * fee-rate tiers. Each handler reads string parameters from the request dictionary, validates
 * them, resolves the account or accounts, awaits adapter calls and replies exactly once through
 * the callback. A reply carries the topic, then either "0" and a serialized payload, or "1" and an
 * error message. Query handlers cover every logged-in credit account when both acct and accttype
 * are empty, and otherwise check the single named account. Compact, apply-order and monitor
 * queries go through keyed IntervalLimitFunc instances kept in static dictionaries, and each one
 * initialises the token before querying.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using System.Reflection.Emit;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.DataModel;
using WCATSWPF.DataService;
using WCATSWPF.ViewModel.SecuritiesLending;
using WCATSWPF.ViewModel.Trade;
using ZeroMQ;

namespace WCATSWPF.DataService
{
    public partial class ZMQService
    {
        /// <summary>
        /// Runs checks in a fixed order: instid authorisation, per-instid throttle, field
        /// validation, pricing-number lookup, rate lookup, account checks and then submission. Each
        /// failing step sends one "1" callback and returns, so a request gets a single reply.
        /// Because the method is async void, the caller cannot await it and only learns the outcome
        /// through the callback.
        /// </summary>
        private async void DoCreditAgreeMarginForward(Dictionary<string, string> param, Action<string, string, string, ZFrame> callback, ZFrame frame)//正向开仓申报
        {
            // A missing instid becomes an empty string and is still passed to CheckInstID, which
            // decides whether the request may go on.
            string instid = param.ContainsKey("instid") ? param["instid"] : string.Empty;
            if (!CheckInstID(instid))
            {
                callback?.Invoke(GetTopicString(param), "1", "unauthorise request", frame);
                return;
            }

            // Throttles by instid. A stored time of DateTime.MinValue counts as no earlier
            // submission. For example, a request 3 ms after the last accepted one gives 3 < 5 and
            // is rejected, while one 5 ms or more later passes.
            if (DicForwardInstid.ContainsKey(instid) && DicForwardInstid[instid] != DateTime.MinValue)
            {
                if ((DateTime.Now - DicForwardInstid[instid]).TotalMilliseconds < 5)
                {
                    callback?.Invoke(GetTopicString(param), "1", "frequently do forward is not allowed", frame);
                    return;
                }

            }

            // Missing keys become empty strings, so the empty and integer checks below reject
            // them.
            string acct = param.ContainsKey("acct") ? param["acct"] : string.Empty;//股东账户
            string acctType = param.ContainsKey("accttype") ? param["accttype"] : string.Empty;//账户类型
            string termInaldays = param.ContainsKey("terminaldays") ? param["terminaldays"] : string.Empty;//开仓期限（个）	
            string Allotno = param.ContainsKey("allotno") ? param["allotno"] : string.Empty;//定价编号
            string Qty = param.ContainsKey("qty") ? param["qty"] : string.Empty;//委托数量 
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

            // terminaldays and qty are later converted with ToInt, so these IsInt checks ensure
            // the conversions only see integer text.
            if (!termInaldays.IsInt())
            {
                callback?.Invoke(GetTopicString(param), "1", "invalid parameter terminaldays " + termInaldays, frame);
                return;
            }
            if (!Qty.IsInt())
            {
                callback?.Invoke(GetTopicString(param), "1", "invalid parameter qty " + Qty, frame);
                return;
            }

            if (Allotno.IsNullOrEmptyOrWhiteSpace())
            {
                callback?.Invoke(GetTopicString(param), "1", "invalid allotno,allotno is empty", frame);
                return;
            }

            // The time is recorded only after every parameter check passes, so a rejected request
            // does not start a throttle window. It is set before the first await, so a second
            // request arriving while this one waits on the adapter is measured against it.
            DicForwardInstid[instid] = DateTime.Now;
            //初始化appbtoken
            await CATSAwaitAdapter.InitNewZqToken(acctType, acct);
            // The pricing number goes into the compactNo position with query mode "A", and every
            // other filter is left empty, so the lookup finds compacts by pricing number alone.
            var AgreeMarginCompact = await CATSAwaitAdapter.QueryCreditAgreeMarginCompactNew(acctType, acct, "", "", "", "", "", "", "A", "", "", "", "", Allotno, "", "", "", "", "", "", "", "", "");
            if (AgreeMarginCompact?.nRetCode != 0)
            {
                callback?.Invoke(GetTopicString(param), "1", "Query the allotno is fail:" + AgreeMarginCompact?.sErrorMsg, frame);
                return;
            }
            // A successful query with no rows means the pricing number matched nothing, and the
            // request stops here.
            if (AgreeMarginCompact?.retVal.Count == 0)
            {
                callback?.Invoke(GetTopicString(param), "1", "invalid allotno ,allotno is not exist", frame);
                return;
            }
            // Only the first returned row supplies the exchange type and stock code, even if the
            // lookup returns several rows. The term in days is converted to int here, which the
            // earlier IsInt check allows.
            var Rate = await CATSAwaitAdapter.QueryCreditAgreeMarginFeeRate(acctType, acct, AgreeMarginCompact?.retVal[0].ExchangeType, AgreeMarginCompact?.retVal[0].StockCode, "11ZB", termInaldays.ToInt(), Allotno);//查询定价费率
            if (Rate?.nRetCode != 0)
            {
                callback?.Invoke(GetTopicString(param), "1", "Query the Rate is fail:" + Rate?.sErrorMsg, frame);
                return;
            }
            // The three rates come back as text and are parsed to double, then passed unchanged to
            // the submission below.
            double Zqrate = Rate.retVal.ZqRate.ToDouble();
            double ZqPreRate = Rate.retVal.ZqPreRate.ToDouble();
            double ZqPostRate = Rate.retVal.ZqPostRate.ToDouble();
            // This default instance is replaced by the adapter's result only when the submission
            // returns code 0.
            ContractVoucherInputViewModel callResult = new ContractVoucherInputViewModel();
            // The login and credit-account checks run after the two rate lookups, so those lookups
            // are made before the account is checked.
            if (CATSAccountInfoAdapter.IsAccountValide(acct, acctType))
            {
                if (CATSBizManager_CSharp.CATSBizBase.IsCreditAcct(acctType))
                {
                    // Submits the term, the three parsed rates, the pricing number and the integer
                    // quantity. The last argument is always the literal "0".
                    var result = await CATSAwaitAdapter.DoCreditAgreeMarginForward(acctType, acct, termInaldays.ToInt(), Zqrate, ZqPreRate, ZqPostRate, Allotno, Qty.ToInt(), "0");
                    if (result?.nRetCode == 0)
                    {
                        callResult = result?.retVal;
                    }
                    else
                    {
                        // On a non-zero return code, the adapter's own error message is sent back
                        // as the reply text.
                        callback?.Invoke(GetTopicString(param), "1", result?.sErrorMsg, frame);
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
                callback?.Invoke(GetTopicString(param), "1", $"acct " + acct + " not login", frame);
                return;
            }

            // On success the reply payload is the apply number, extracted from the submission
            // result by TransportData.GetApplyNo.
            callback?.Invoke(GetTopicString(param), "0", TransportData.GetApplyNo(callResult), frame);
        }

        /// <summary>
        /// Returns one IntervalLimitFunc for each distinct argument set, created on first use and
        /// kept in the static _LimitCompactFuncDic. Later requests with identical arguments get the
        /// same instance and share whatever state it holds. The lambda captures these arguments,
        /// initialises the token, runs the compact query and returns its list, or null when the
        /// adapter result is null.
        /// </summary>
        private static IntervalLimitFunc<List<AgreeMarginCompactViewModel>> GetLimitCompactFunc(string acctType, string acct, string trdDate, string trdDate_Begin, string trdDate_End, string endDate, string endDate_Begin, string endDate_End, string queryMode, string corpCode, string branchNo, string clientID, string basketProp, string compactNo, string compactType, string compactStatus, string exchangeType, string stockCode, string basketNo, string sendStatus, string crdtType, string directFlag, string basketCompactNo)
        {
            // The key is every argument joined with a separator, so each argument keeps its own
            // position in the key.
            string key = string.Join("\u0001", acctType, acct, trdDate, trdDate_Begin, trdDate_End, endDate, endDate_Begin, endDate_End, queryMode, corpCode, branchNo, clientID, basketProp, compactNo, compactType, compactStatus, exchangeType, stockCode, basketNo, sendStatus, crdtType, directFlag, basketCompactNo);

            if (!_LimitCompactFuncDic.TryGetValue(key, out var func))
            {
                // Inside the lambda the token is initialised before the query, the same order the
                // forward path uses.
                func = new IntervalLimitFunc<List<AgreeMarginCompactViewModel>>(10000, async () => {
                    await CATSAwaitAdapter.InitNewZqToken(acctType, acct);
                    var AgreeMarginCompact = await CATSAwaitAdapter.QueryCreditAgreeMarginCompactNew(acctType, acct, trdDate, trdDate_Begin, trdDate_End, endDate, endDate_Begin, endDate_End, queryMode, corpCode, branchNo, clientID, basketProp, compactNo, compactType, compactStatus, exchangeType, stockCode, basketNo, sendStatus, crdtType, directFlag, basketCompactNo);
                    return AgreeMarginCompact?.retVal;
                }, true);
                // The new function is stored under its key, so the next request with the same
                // arguments skips creation.
                _LimitCompactFuncDic[key] = func;
            }
            return func;
        }
        /// <summary>
        /// 查询成交合约
        /// </summary>
        /// <param name="param"></param>
        /// <param name="callback"></param>
        /// <param name="frame"></param>
        public async void QueryCreditAgreeMarginCompact(Dictionary<string, string> param, Action<string, string, string, ZFrame> callback, ZFrame frame)
        {
            // Reads the compact-query filters, and missing keys become empty strings. Only some of
            // them are forwarded below.
            string acct = param.ContainsKey("acct") ? param["acct"] : string.Empty;
            string acctType = param.ContainsKey("accttype") ? param["accttype"] : string.Empty;
            string TrdDate_Begin = param.ContainsKey("trdatebegin") ? param["trdatebegin"] : string.Empty;
            string TrdDate_End = param.ContainsKey("trdateend") ? param["trdateend"] : string.Empty;
            string EndDate_Begin = param.ContainsKey("enddatebegin") ? param["enddatebegin"] : string.Empty;
            string EndDate_End = param.ContainsKey("enddateend") ? param["enddateend"] : string.Empty;
            string CorpCode = param.ContainsKey("corpcode") ? param["corpcode"] : string.Empty;
            string CompactNo = param.ContainsKey("compactno") ? param["compactno"] : string.Empty;
            string bCompactNo = param.ContainsKey("bcompactno") ? param["bcompactno"] : string.Empty;
            string Market = param.ContainsKey("market") ? param["market"] : string.Empty;
            string Symbol = param.ContainsKey("symbol") ? param["symbol"] : string.Empty;
            string QueryMode = param.ContainsKey("querymode") ? param["querymode"] : string.Empty;
            string PosStr = param.ContainsKey("posstr") ? param["posstr"] : string.Empty;
            // Each date filter may be left empty; a non-empty value must parse as eight-digit
            // yyyyMMdd text. The first invalid date sends a "1" reply that names it.
            if (!string.IsNullOrWhiteSpace(TrdDate_Begin) && !TrdDate_Begin.IsDateTime("yyyyMMdd"))
            {
                callback?.Invoke(GetTopicString(param), "1", "invalid parameter TrdDate_Begin " + TrdDate_Begin, frame);
                return;
            }
            if (!string.IsNullOrWhiteSpace(TrdDate_End) && !TrdDate_End.IsDateTime("yyyyMMdd"))
            {
                callback?.Invoke(GetTopicString(param), "1", "invalid parameter TrdDate_End " + TrdDate_End, frame);
                return;
            }
            if (!string.IsNullOrWhiteSpace(EndDate_Begin) && !EndDate_Begin.IsDateTime("yyyyMMdd"))
            {
                callback?.Invoke(GetTopicString(param), "1", "invalid parameter EndDate_Begin " + EndDate_Begin, frame);
                return;
            }
            if (!string.IsNullOrWhiteSpace(EndDate_End) && !EndDate_End.IsDateTime("yyyyMMdd"))
            {
                callback?.Invoke(GetTopicString(param), "1", "invalid parameter EndDate_End " + EndDate_End, frame);
                return;
            }

            List<AgreeMarginCompactViewModel> result = new();
            // With both acct and accttype empty, every logged-in credit account is queried. If
            // only one of them is given, the else branch checks that pair as it stands.
            if (string.IsNullOrEmpty(acct) && string.IsNullOrEmpty(acctType))
            {
                // Filters a copy of the account list to accounts that are logged in and of a
                // credit type.
                var listAccounts = CATSAccountInfoAdapter.GetAccountListCopy().Where(x => x.IsAccountValide && CATSBizManager_CSharp.CATSBizBase.IsCreditAcct(x.AcctType)).ToList();
                // Accounts are awaited one after another. A blank query mode is sent as "A",
                // market and symbol fill the exchange-type and stock-code positions, and compact
                // status "0" and send status "1" are fixed.
                foreach (var tmp in listAccounts)
                {
                    //初始化appbtoken
                    var resultQuery = await GetLimitCompactFunc(tmp.AcctType, tmp.Account, "", TrdDate_Begin, TrdDate_End, "", EndDate_Begin, EndDate_End, string.IsNullOrWhiteSpace(QueryMode) ? "A" : QueryMode, CorpCode, "", "", "", CompactNo, "", "0", Market, Symbol, "", "1", "", "", "").DoFunc();
                    // Each account's cached result is appended in account-list order. If one
                    // account's query returns no list, that account adds no rows.
                    if (resultQuery != null) result.AddRange(resultQuery);
                }
            }
            else
            {
                if (CATSAccountInfoAdapter.IsAccountValide(acct, acctType))
                {
                    if (CATSBizManager_CSharp.CATSBizBase.IsCreditAcct(acctType))
                    {
                        //初始化appbtoken
                        var resultQuery = await GetLimitCompactFunc(acctType, acct, "", TrdDate_Begin, TrdDate_End, "", EndDate_Begin, EndDate_End, string.IsNullOrWhiteSpace(QueryMode) ? "A" : QueryMode, CorpCode, "", "", "", CompactNo, "", "0", Market, Symbol, "", "1", "", "", "").DoFunc();
                        // The single account's rows become the whole result.
                        result.AddRange(resultQuery);
                    }
                    else
                    {
                        callback?.Invoke(GetTopicString(param), "1", $"acct {acct}({acctType}) is not credit account", frame);
                        return;
                    }
                }
                else
                {
                    callback?.Invoke(GetTopicString(param), "1", $"acct " + acct + " not login", frame);
                    return;
                }
            }

            // Replies "0" with the combined rows serialized by TransportData.GetAppBCompact. With
            // no matching accounts this is an empty list.
            callback?.Invoke(GetTopicString(param), "0", TransportData.GetAppBCompact(result), frame);
        }

        /// <summary>
        /// Uses the same keyed pattern as GetLimitCompactFunc, but for apply orders. Functions live
        /// in _LimitEntrustFuncDic under a key made from all twenty-two arguments, and the lambda
        /// initialises the token before querying.
        /// </summary>
        private static IntervalLimitFunc<List<AgreeMarginEntrustViewModel>> GetLimitEntrustFunc(string acctType, string acct, string trdDate, string trdDate_Begin, string trdDate_End, string queryMode, string branchNo, string clientID, string basketProp, string appType, string appStatus, string procFlag, string directFlag, string exchangeType, string stockCode, string basketNo, string appNo, string tradeType, string basketAppNo, string hisFlag, string appDate, string appDateType)
        {
            // This key includes every argument, joined with a separator, so requests that differ
            // in any argument use separate cached functions.
            string key = string.Join("\u0001", acctType, acct, trdDate, trdDate_Begin, trdDate_End, queryMode, branchNo, clientID, basketProp, appType, appStatus, procFlag, directFlag, exchangeType, stockCode, basketNo, appNo, tradeType, basketAppNo, hisFlag, appDate, appDateType);

            if (!_LimitEntrustFuncDic.TryGetValue(key, out var func))
            {
                // The lambda returns the adapter's list, or null when the adapter result itself is
                // null.
                func = new IntervalLimitFunc<List<AgreeMarginEntrustViewModel>>(10000, async () => {
                    await CATSAwaitAdapter.InitNewZqToken(acctType, acct);
                    var AgreeMarginCompact = await CATSAwaitAdapter.QueryCreditAgreeMarginApplyOrderNew(acctType, acct, trdDate, trdDate_Begin, trdDate_End, queryMode, branchNo, clientID, basketProp, appType, appStatus, procFlag, directFlag, exchangeType, stockCode, basketNo, appNo, tradeType, basketAppNo, hisFlag, appDate, appDateType);
                    return AgreeMarginCompact?.retVal;
                }, true);
                _LimitEntrustFuncDic[key] = func;
            }
            return func;
        }
        /// <summary>
        /// 查询申报合约
        /// </summary>
        /// <param name="param"></param>
        /// <param name="callback"></param>
        /// <param name="frame"></param>
        private async void QueryCreditAgreeMarginApplyOrder(Dictionary<string, string> param, Action<string, string, string, ZFrame> callback, ZFrame frame)
        {
            // Reads the apply-order filters, and missing keys become empty strings. The parameter
            // keys are used exactly as spelled here.
            string acct = param.ContainsKey("acct") ? param["acct"] : string.Empty;
            string acctType = param.ContainsKey("accttype") ? param["accttype"] : string.Empty;
            string Tradedate = param.ContainsKey("tradedate") ? param["tradedate"] : string.Empty;//交易日期
            string TrdDate_Begin = param.ContainsKey("trddatebegin") ? param["trddatebegin"] : string.Empty;//申报日期起始
            string TrdDate_End = param.ContainsKey("tradateend") ? param["tradateend"] : string.Empty;//申报日期结束
            string Exchange = param.ContainsKey("exchange") ? param["exchange"] : string.Empty;//交易所
            string Symbol = param.ContainsKey("symbol") ? param["symbol"] : string.Empty;//证券代码
            string AgreeMode = param.ContainsKey("agreemode") ? param["agreemode"] : string.Empty;//协议方式
            string AppNo = param.ContainsKey("appno") ? param["appno"] : string.Empty;//申报合约编号
            string ApplyDateType = param.ContainsKey("applydatetype") ? param["applydatetype"] : string.Empty;//下单/到期日期类型
            string ApplyDate = param.ContainsKey("applydate") ? param["applydate"] : string.Empty;//下单/到期日期区间
            string queryMode = param.ContainsKey("querymode") ? param["querymode"] : string.Empty;//查询方式
            // When isorientation or ishisentrust is missing, it defaults to "FALSE", which maps to
            // an empty flag below.
            string isOrientation = param.ContainsKey("isorientation") ? param["isorientation"] : "FALSE";//是否定位查询
            string applyType = param.ContainsKey("applytype") ? param["applytype"] : string.Empty;//申报类别
            string isHisEntrust = param.ContainsKey("ishisentrust") ? param["ishisentrust"] : "FALSE";//历史查询

            // AgreeMode sets either tradeType or applyType, never both. For example, "112B" gives
            // tradeType "2" and keeps the caller's applytype, while "11AZ" replaces applytype with
            // "6" and leaves tradeType empty. Any other value changes neither.
            string tradeType = string.Empty;
            switch (AgreeMode)
            {
                case "110B":
                    tradeType = "0";
                    break;
                case "112B":
                    tradeType = "2";
                    break;
                case "111B":
                    tradeType = "1";
                    break;
                // These three cases replace any applytype the caller sent.
                case "11ZB":       //正向开仓
                    applyType = "3";
                    break;
                case "110S":      //担保品证券划转申报（市场内转换）
                    applyType = "4";
                    break;
                case "11AZ":      //负债归还
                    applyType = "6";
                    break;
            }

            // Of the date filters, only tradedate is format-checked here; the others are passed
            // through as received.
            if (!string.IsNullOrWhiteSpace(Tradedate) && !Tradedate.IsDateTime("yyyyMMdd"))
            {
                callback?.Invoke(GetTopicString(param), "1", "invalid parameter tradedate " + Tradedate, frame);
                return;
            }
            List<AgreeMarginEntrustViewModel> result = new();
            // Uses the same account resolution as the compact query: both empty means all
            // logged-in credit accounts, otherwise one checked pair.
            if (string.IsNullOrEmpty(acct) && string.IsNullOrEmpty(acctType))
            {
                var listAccounts = CATSAccountInfoAdapter.GetAccountListCopy().Where(x => x.IsAccountValide && CATSBizManager_CSharp.CATSBizBase.IsCreditAcct(x.AcctType)).ToList();
                // A query mode of "0" is sent as "A", and any other value is passed as is.
                // isorientation and ishisentrust compare case-insensitively with "TRUE", so "true"
                // becomes flag "1" and anything else becomes empty. The appStatus position is
                // empty in this branch.
                foreach (var tmp in listAccounts)
                {
                    //初始化appbtoken
                    var resultQuery = await GetLimitEntrustFunc(tmp.AcctType, tmp.Account, Tradedate, TrdDate_Begin, TrdDate_End, string.Equals("0", queryMode) ? "A" : queryMode, "", "", "", applyType, "", "", string.Equals("TRUE", isOrientation?.ToUpper()) ? "1" : "", Exchange, Symbol, "", AppNo, tradeType, "", string.Equals("TRUE", isHisEntrust?.ToUpper()) ? "1" : "", ApplyDate, ApplyDateType).DoFunc();
                    result.AddRange(resultQuery);
                }
            }
            else
            {
                if (CATSAccountInfoAdapter.IsAccountValide(acct, acctType))
                {
                    // In the single-account branch, the same mapping is used with "A" in the
                    // appStatus position.
                    if (CATSBizManager_CSharp.CATSBizBase.IsCreditAcct(acctType))
                    {
                        //初始化appbtoken
                        var resultQuery = await GetLimitEntrustFunc(acctType, acct, Tradedate, TrdDate_Begin, TrdDate_End, string.Equals("0", queryMode) ? "A" : queryMode, "", "", "", applyType, "A", "", string.Equals("TRUE", isOrientation?.ToUpper()) ? "1" : "", Exchange, Symbol, "", AppNo, tradeType, "", string.Equals("TRUE", isHisEntrust?.ToUpper()) ? "1" : "", ApplyDate, ApplyDateType).DoFunc();
                        result.AddRange(resultQuery);
                    }
                    else
                    {
                        callback?.Invoke(GetTopicString(param), "1", $"acct {acct}({acctType}) is not credit account", frame);
                        return;
                    }
                }
                else
                {
                    callback?.Invoke(GetTopicString(param), "1", $"acct " + acct + " not login", frame);
                    return;
                }
            }

            // Replies "0" with the gathered apply orders serialized by
            // TransportData.GetAppBBasketOrderStatus.
            callback?.Invoke(GetTopicString(param), "0", TransportData.GetAppBBasketOrderStatus(result), frame);
        }

        //WeIntrade预警阈值接口
        public async void QueryAgreeMarginMonitorInfo(Dictionary<string, string> param, Action<string, string, string, ZFrame> callback, ZFrame frame)
        {
            // Only account, exchange and symbol are read, and no format check is applied to
            // exchange or symbol.
            string acct = param.ContainsKey("acct") ? param["acct"] : string.Empty;
            string acctType = param.ContainsKey("accttype") ? param["accttype"] : string.Empty;
            string exchange = param.ContainsKey("exchange") ? param["exchange"] : string.Empty;
            string symbol = param.ContainsKey("symbol") ? param["symbol"] : string.Empty;

            List<ExpireManageInputViewModel> result = new();
            // Each account is queried in turn through its own keyed monitor function, and the rows
            // are appended in account-list order.
            if (string.IsNullOrEmpty(acct) && string.IsNullOrEmpty(acctType))
            {
                var listAccounts = CATSAccountInfoAdapter.GetAccountListCopy().Where(x => x.IsAccountValide && CATSBizManager_CSharp.CATSBizBase.IsCreditAcct(x.AcctType)).ToList();
                foreach (var tmp in listAccounts)
                {
                    //初始化appbtoken
                    var resultQuery = await GetLimitMonitorInfoFunc(tmp.AcctType, tmp.Account, exchange, symbol).DoFunc();
                    result.AddRange(resultQuery);
                }
            }
            else
            {
                if (CATSAccountInfoAdapter.IsAccountValide(acct, acctType))
                {
                    if (CATSBizManager_CSharp.CATSBizBase.IsCreditAcct(acctType))
                    {
                        //初始化appbtoken
                        var resultQuery = await GetLimitMonitorInfoFunc(acctType, acct, exchange, symbol).DoFunc();
                        // The single account's monitor rows become the whole result.
                        result.AddRange(resultQuery);
                    }
                    else
                    {
                        callback?.Invoke(GetTopicString(param), "1", $"acct {acct}({acctType}) is not credit account", frame);
                        return;
                    }
                }
                else
                {
                    callback?.Invoke(GetTopicString(param), "1", $"acct " + acct + " not login", frame);
                    return;
                }
            }

            // Replies "0" with the rows serialized by TransportData.GetAgreeMarginMonitorInfo.
            callback?.Invoke(GetTopicString(param), "0", TransportData.GetAgreeMarginMonitorInfo(result), frame);
        }

        /// <summary>
        /// Uses the keyed pattern again, stored in _GetLimitMonitorInfoDic. The interval comes from
        /// IntervalMonitorTime instead of the literal 10000 used by the compact and apply-order
        /// functions.
        /// </summary>
        private static IntervalLimitFunc<List<ExpireManageInputViewModel>> GetLimitMonitorInfoFunc(string acctType, string acct, string exchange, string symbol)
        {
            // The key is built by joining the values with a separator, as above, so exchange "A"
            // with symbol "BC" and exchange "AB" with symbol "C" get separate keys.
            string key = string.Join("\u0001", acctType, acct, exchange, symbol);

            if (!_GetLimitMonitorInfoDic.TryGetValue(key, out var func))
            {
                func = new IntervalLimitFunc<List<ExpireManageInputViewModel>>(IntervalMonitorTime, async () => {
                    //初始化appbtoken
                    await CATSAwaitAdapter.InitNewZqToken(acctType, acct);
                    // The query runs only after the token initialisation above completes.
                    var resultQuery = await CATSAwaitAdapter.QueryAgreeMarginMonitorInfo(acctType, acct, exchange, symbol);             //查询协议回购到期情况
                    return resultQuery?.retVal;
                }, true);//6.6.4.16. 查询协议回购到期情况
                _GetLimitMonitorInfoDic[key] = func;
            }
            return func;
        }

        //担保品信息列表查询 b客户端中查询默认证券 接口
        public async void QueryAssureTargetInfo(Dictionary<string, string> param, Action<string, string, string, ZFrame> callback, ZFrame frame)
        {
            // Unlike the other queries, this one calls CATSCreditAssureTargetAdapter.Query
            // directly on each request, with no keyed function and no token initialisation here. A
            // missing symbol is passed as an empty string.
            string acct = param.ContainsKey("acct") ? param["acct"] : string.Empty;
            string acctType = param.ContainsKey("accttype") ? param["accttype"] : string.Empty;
            string symbol = param.ContainsKey("symbol") ? param["symbol"] : string.Empty;
            List<AssureTargetViewModel> result = new();
            if (string.IsNullOrEmpty(acct) && string.IsNullOrEmpty(acctType))
            {
                // Fans out over logged-in credit accounts, awaiting each account's query in
                // sequence.
                var listAccounts = CATSAccountInfoAdapter.GetAccountListCopy().Where(x => x.IsAccountValide && CATSBizManager_CSharp.CATSBizBase.IsCreditAcct(x.AcctType)).ToList();
                foreach (var tmp in listAccounts)
                {
                    var resultQuery = await CATSCreditAssureTargetAdapter.Query(tmp.AcctType, tmp.Account, symbol);
                    result.AddRange(resultQuery);

                }
            }
            else
            {
                if (CATSAccountInfoAdapter.IsAccountValide(acct, acctType))
                {
                    if (CATSBizManager_CSharp.CATSBizBase.IsCreditAcct(acctType))
                    {
                        var resultQuery = await CATSCreditAssureTargetAdapter.Query(acctType, acct, symbol);
                        result.AddRange(resultQuery);
                    }
                    else
                    {
                        callback?.Invoke(GetTopicString(param), "1", $"acct {acct}({acctType}) is not credit account", frame);
                        return;
                    }
                }
                else
                {
                    callback?.Invoke(GetTopicString(param), "1", $"acct " + acct + " not login", frame);
                    return;
                }
            }

            // Replies "0" with the assure-target rows serialized by
            // TransportData.GetAssureTargetInfo.
            callback?.Invoke(GetTopicString(param), "0", TransportData.GetAssureTargetInfo(result), frame);
        }

        //为VX新增询价费率分层参数查询接口
        private async void QueryCreditAgreeMarginFeeRate(Dictionary<string, string> param, Action<string, string, string, ZFrame> callback, ZFrame frame)
        {
            // Reads the fee-rate query fields, and missing keys become empty strings.
            string acct = param.ContainsKey("acct") ? param["acct"] : string.Empty;//股东账户
            string acctType = param.ContainsKey("accttype") ? param["accttype"] : string.Empty;//账户类型
            string applyType = param.ContainsKey("applytype") ? param["applytype"] : string.Empty;//申报类型
            string termInaldays = param.ContainsKey("terminaldays") ? param["terminaldays"] : string.Empty;//开仓期限（个）
            string Exchange = param.ContainsKey("exchange") ? param["exchange"] : string.Empty;//交易所
            string Symbol = param.ContainsKey("symbol") ? param["symbol"] : string.Empty;//证券代码
            string Allotno = param.ContainsKey("allotno") ? param["allotno"] : string.Empty;//定价编号
            // acct, accttype, applytype, terminaldays, exchange and symbol are required, and
            // terminaldays must also pass IsInt. allotno is not checked, so an empty pricing
            // number is forwarded as is.
            if (acct.IsNullOrEmptyOrWhiteSpace())
            {
                callback?.Invoke(GetTopicString(param), "1", "invalid parameter acct,acct is empty", frame);
                return;
            }
            if (acctType.IsNullOrEmptyOrWhiteSpace())
            {
                callback?.Invoke(GetTopicString(param), "1", "invalid parameter acctType ,acctType is empty", frame);
                return;
            }
            if (applyType.IsNullOrEmptyOrWhiteSpace())
            {
                callback?.Invoke(GetTopicString(param), "1", "invalid parameter applytype ,applytype is empty", frame);
                return;
            }
            if (termInaldays.IsNullOrEmptyOrWhiteSpace())
            {
                callback?.Invoke(GetTopicString(param), "1", "invalid parameter termInaldays ,termInaldays is empty", frame);
                return;
            }
            if (!termInaldays.IsInt())
            {
                callback?.Invoke(GetTopicString(param), "1", "invalid parameter termInaldays ,termInaldays" + termInaldays, frame);
                return;
            }
            if (Exchange.IsNullOrEmptyOrWhiteSpace())
            {
                callback?.Invoke(GetTopicString(param), "1", "invalid parameter Exchange ,Exchange is empty", frame);
                return;
            }
            if (Symbol.IsNullOrEmptyOrWhiteSpace())
            {
                callback?.Invoke(GetTopicString(param), "1", "invalid parameter symbol ,symbol is empty", frame);
                return;
            }
            // This default instance is sent if GetLimitFeeRateFunc is never reached, which only
            // happens on the error paths that return early.
            ContractVoucherInputViewModel callResult = new ContractVoucherInputViewModel();
            if (CATSAccountInfoAdapter.IsAccountValide(acct, acctType))
            {
                if (CATSBizManager_CSharp.CATSBizBase.IsCreditAcct(acctType))
                {
                    // The term is passed as its original text rather than converted with ToInt,
                    // and the awaited DoFunc result becomes the reply content.
                    callResult = await GetLimitFeeRateFunc(acctType, acct, Exchange, Symbol, applyType, termInaldays, Allotno).DoFunc();
                }
                else
                {
                    callback?.Invoke(GetTopicString(param), "1", $"acct {acct}({acctType}) is not credit account", frame);
                    return;
                }
            }
            else
            {
                callback?.Invoke(GetTopicString(param), "1", $"acct " + acct + " not login", frame);
                return;
            }

            // Replies "0" with the result serialized by TransportData.GetTPricingStrategy.
            callback?.Invoke(GetTopicString(param), "0", TransportData.GetTPricingStrategy(callResult), frame);
        }
    }
}
