/*
 * Request handlers of the ZMQService partial class. Each takes a string-keyed parameter
 * dictionary, looks up account data through CATSAwaitAdapter or a related adapter, and reports
 * back through the callback with a topic string from GetTopicString, a status ("0" with a
 * TransportData payload on success, "1" with an error message otherwise) and the incoming ZFrame.
 * Every handler checks that the account is logged in with CATSAccountInfoAdapter.IsAccountValide
 * and then checks its account type before it queries anything. Cash info and the three OTC queries
 * go through IntervalLimitFunc objects held in static dictionaries, so the same key within an
 * interval reuses one call's result. Two handlers keep throttle timestamps in fields that persist
 * across calls.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Linq;
using System.Net.Sockets;
using System.Windows;
using System.Windows.Input;
using ZeroMQ;
using WCATSWPF.ViewModel;
using CATSBizManager_CSharp;
using WCATSWPF.CATSAdapter;
using WCATSWPF.DataModel;
using WCATSWPF.Common;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.OTC;
using WCATSWPF.ViewModel.SecuritiesLending;
using System.Text.Json;

namespace WCATSWPF.DataService
{
    public partial class ZMQService
    {
        /// <summary>
        /// 两融资金信息查询
        /// </summary>
        public async void QueryAgreeMarginExtendQuota(Dictionary<string, string> param, Action<string, string, string, ZFrame> callback, ZFrame frame)
        {
            // A missing key becomes an empty string, so an absent parameter and a blank one fail
            // the same validation below.
            var acctType = param.ContainsKey("accttype") ? param["accttype"] : string.Empty;
            var acct = param.ContainsKey("acct") ? param["acct"] : string.Empty;
            var compact = param.ContainsKey("compact") ? param["compact"] : string.Empty;
            var symbol = param.ContainsKey("symbol") ? param["symbol"] : string.Empty;
            var exchange = param.ContainsKey("exchange") ? param["exchange"] : string.Empty;

            // When the two timestamps differ, the end stamp moves to now and the request is
            // refused until 30 seconds have passed since the last successful query. For example, a
            // success at 10:00:00 followed by a request at 10:00:20 gives 20 < 30 and is rejected,
            // while a request at 10:00:31 goes through. This check runs before parameter
            // validation, so even malformed requests are refused inside the window. When the
            // stamps are equal, the throttle is skipped.
            if (dtQueryQuotaStart.CompareTo(dtQueryQuotaEnd) != 0)
            {
                dtQueryQuotaEnd = DateTime.Now;
                if (dtQueryQuotaEnd.Subtract(dtQueryQuotaStart).TotalSeconds < 30)
                {
                    callback?.Invoke(GetTopicString(param), "1", "Please check after 30 seconds", frame);
                    return;
                }
            }

            // An exchange value of "0" is rewritten to "2" before it is validated and sent. Any
            // other value passes through unchanged.
            exchange = exchange == "0" ? "2" : exchange;

            List<AgreeMarginExtendQuotaViewModel> agreeMarginExtendQuotaViewModels = [];
            if (acct.IsNullOrEmptyOrWhiteSpace())
            {
                callback?.Invoke(GetTopicString(param), "1", $"invalid parameter {nameof(acct)},acct is empty", frame);
                return;
            }
            if (acctType.IsNullOrEmptyOrWhiteSpace())
            {
                callback?.Invoke(GetTopicString(param), "1", "invalid parameter accttype ,accttype is empty", frame);
                return;
            }
            if (compact.IsNullOrEmptyOrWhiteSpace())
            {
                callback?.Invoke(GetTopicString(param), "1", $"invalid parameter {nameof(compact)} ,compact is empty", frame);
                return;
            }
            if (symbol.IsNullOrEmptyOrWhiteSpace())
            {
                callback?.Invoke(GetTopicString(param), "1", $"invalid parameter {nameof(symbol)} ,symbol is empty", frame);
                return;
            }
            if (exchange.IsNullOrEmptyOrWhiteSpace())
            {
                callback?.Invoke(GetTopicString(param), "1", $"invalid parameter {nameof(exchange)} ,exchange is empty", frame);
                return;
            }

            // The checks run in a fixed order: logged in first, then credit account type. Each
            // failure replies "1" with its own message and stops.
            if (CATSAccountInfoAdapter.IsAccountValide(acct, acctType))
            {
                if (CATSBizBase.IsCreditAcct(acctType))
                {
                    var retVal = await CATSAwaitAdapter.QueryAgreeMarginExtendQuota(acctType, acct, compact, symbol, exchange);
                    // A non-zero return code is reported with both the code and the adapter's
                    // message, for example "Query Error 5(msg)".
                    if (retVal.nRetCode != 0)
                    {
                        callback?.Invoke(GetTopicString(param), "1", $"Query Error {retVal.nRetCode}({retVal.sErrorMsg})", frame);
                        return;
                    }
                    // The throttle window starts only after a successful query, so failed queries
                    // and rejected parameters never block a retry.
                    dtQueryQuotaStart = DateTime.Now;

                    if (retVal.nRetCode == 0)
                    {
                        agreeMarginExtendQuotaViewModels.AddRange(retVal.retVal);
                    }
                    else
                    {
                        callback?.Invoke(GetTopicString(param), "1", retVal.sErrorMsg, frame);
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
            // The success reply carries the serialized list, which may be empty if the adapter
            // returned no rows.
            callback?.Invoke(GetTopicString(param), "0", TransportData.GetAgreeMarginExtendQuota(agreeMarginExtendQuotaViewModels), frame);
        }

        /// <summary>
        /// 真人认证融资保证金账户下单准备信息
        /// </summary>
        private async void QueryAgreeMarginCashinfo(Dictionary<string, string> param, Action<string, string, string, ZFrame> callback, ZFrame frame)
        {
            // Symbol is read but never validated, so an empty symbol is passed on to the cached
            // query and becomes part of its cache key.
            var acct = param.ContainsKey("acct") ? param["acct"] : string.Empty;
            var acctType = param.ContainsKey("accttype") ? param["accttype"] : string.Empty;
            var symbol = param.ContainsKey("symbol") ? param["symbol"] : string.Empty;

            if (acct.IsNullOrEmptyOrWhiteSpace())
            {
                callback?.Invoke(GetTopicString(param), "1", $"invalid parameter {nameof(acct)},acct is empty", frame);
                return;
            }
            if (acctType.IsNullOrEmptyOrWhiteSpace())
            {
                callback?.Invoke(GetTopicString(param), "1", "invalid acctType ,acctType is empty", frame);
                return;
            }

            List<CashinfoQueryViewModel> CashInfoViewModels = [];

            if (CATSAccountInfoAdapter.IsAccountValide(acct, acctType))
            {
                if (CATSBizBase.IsCreditAcct(acctType))
                {
                    // The result comes through the per-key IntervalLimitFunc, so repeated requests
                    // for the same account and symbol inside its interval share one network
                    // result.
                    var retVal = await GetCashInfoFunc(acctType, acct, symbol).DoFunc();
                    // A null or empty result leaves the list empty, and the reply is still "0", so
                    // an empty payload does not signal an error.
                    if (retVal != null && retVal.Count > 0)
                    {
                        foreach (var item in retVal)
                        {
                            var vm = new CashinfoQueryViewModel();
                            // ContractVoucherUtils copies each raw item into a fresh view model,
                            // which keeps the serialized output apart from the adapter's objects.
                            ContractVoucherUtils.CopyCashinfo(vm, item);
                            CashInfoViewModels.Add(vm);
                        }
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
            callback?.Invoke(GetTopicString(param), "0", TransportData.GetAgreeMarginCashInfo(CashInfoViewModels), frame);
        }

        /// <summary>
        /// Returns the cached throttled query for this account type, account and stock code, and
        /// creates and stores one on first use. The key is the three strings concatenated with no
        /// separator.
        /// </summary>
        static IntervalLimitFunc<List<CashinfoQueryItem>> GetCashInfoFunc(string acctType, string acct, string stockCode)
        {
            string key = acctType + acct + stockCode;
            if (!_LimitCashInfoFuncDic.TryGetValue(key, out var result))
            {
                // The interval passed here is 10000, the same ten seconds the trailing comment
                // describes.
                result = new IntervalLimitFunc<List<CashinfoQueryItem>>(10000,
                    async () =>
                    {
                        var r = await CATSAwaitAdapter.QueryMarginCashinfo(acctType, acct, stockCode);
                        // A null adapter response yields null rather than an empty list. The
                        // caller's null check handles that case.
                        return r?.retVal;
                    }, true);//10秒钟内不会重复调用网络API，如果期间收到调用，则遵循第一调用执行的结果，并在间隔时间内传递结果
                _LimitCashInfoFuncDic[key] = result;
            }
            return result;
        }

        /// <summary>
        /// 特殊账户划转
        /// </summary>
        private async void DoSpecialStockTransfer(Dictionary<string, string> param, Action<string, string, string, ZFrame> callback, ZFrame frame)
        {
            //当客户端使用 且无任何响应的足1秒内连续请求下单和撤单时，服务异常收不到处理，不再接收的现象，故限制使用频率
            if (_latestDoStockTransferTime != DateTime.MinValue)
            {
                // The throttle compares against the time of the last transfer that reached the
                // adapter. Only requests arriving less than 5 milliseconds after it are refused,
                // and the stamp stays at DateTime.MinValue until the first transfer.
                if ((DateTime.Now - _latestDoStockTransferTime).TotalMilliseconds < 5)
                {
                    callback?.Invoke(GetTopicString(param), "1", $"frequently do stock transfer is not allowed", frame);
                    return;
                }
            }

            var instid = param.ContainsKey("instid") ? param["instid"] : string.Empty;

            // The instid check runs before the time-of-day and parameter checks, so an
            // unrecognised caller is refused whatever else it sent.
            if (!CheckInstID(instid))
            {
                callback?.Invoke(GetTopicString(param), "1", $"unauthorise request", frame);
                return;
            }

            // The current time is formatted to hours and minutes and both values are parsed onto
            // the same day, so only the time of day is compared. At 14:59 the request is refused;
            // at 15:00 or later it proceeds.
            string strTime = DateTime.Now.ToString("HHmm");
            string strThreePM = "1500";
            DateTime dtIn = DateTime.ParseExact(strTime, "HHmm", System.Globalization.CultureInfo.CurrentCulture);
            DateTime dtThreePM = DateTime.ParseExact(strThreePM, "HHmm", System.Globalization.CultureInfo.CurrentCulture);
            if (dtIn < dtThreePM)
            {
                callback?.Invoke(GetTopicString(param), "1", $"please transfer after 3 o 'clock in non-trading hours", frame);
                return;
            }

            var acct = param.ContainsKey("acct") ? param["acct"] : string.Empty;
            var acctType = param.ContainsKey("accttype") ? param["accttype"] : string.Empty;
            var symbol2Qty = param.ContainsKey("symbol2Qty") ? param["symbol2Qty"] : string.Empty;

            if (acct.IsNullOrEmptyOrWhiteSpace())
            {
                callback?.Invoke(GetTopicString(param), "1", $"invalid parameter {nameof(acct)},acct is empty", frame);
                return;
            }
            if (acctType.IsNullOrEmptyOrWhiteSpace())
            {
                callback?.Invoke(GetTopicString(param), "1", "invalid acctType ,acctType is empty", frame);
                return;
            }

            Dictionary<string, int> symbol2QtyDic = [];
            if (string.IsNullOrWhiteSpace(symbol2Qty))
            {
                callback?.Invoke(GetTopicString(param), "1", $"invalid parameter {nameof(symbol2Qty)},symbol2Qty is empty", frame);
                return;
            }
            try
            {
                // WHelper.StringToDic splits the text on "|" and ",". Each value must parse as an
                // int.
                var dic = WHelper.StringToDic(symbol2Qty, "|", ",");
                foreach (var item in dic)
                {
                    // A non-numeric or out-of-range quantity throws from int.Parse, and a repeated
                    // symbol throws from Dictionary.Add. Either way the catch below replies "1"
                    // with the exception message.
                    symbol2QtyDic.Add(item.Key, int.Parse(item.Value));
                }
            }
            catch (Exception ex)
            {
                callback?.Invoke(GetTopicString(param), "1", $"invalid parameter {nameof(symbol2Qty)}," + ex.Message, frame);
                return;
            }

            List<CRetVal<string>>? retValList;
            if (CATSAccountInfoAdapter.IsAccountValide(acct, acctType))
            {
                if (CATSBizBase.IsCreditAcct(acctType))
                {
                    // The throttle stamp is set before the await, once the account checks pass, so
                    // it marks when the transfer was sent, not when it finished.
                    _latestDoStockTransferTime = DateTime.Now;
                    var retVal = await CATSAwaitAdapter.SpecialStockTransfer(acctType, acct, symbol2QtyDic, "0");  //auxinfo，子账户穿透传入“0”
                    // A null response skips the error branch, and retValList is then null when it
                    // is handed to GetSpecialStockTransferMsg.
                    if (retVal != null && retVal.nRetCode != 0)
                    {
                        callback?.Invoke(GetTopicString(param), "1", $"Transfer Error {retVal.nRetCode}({retVal.sErrorMsg})", frame);
                        return;
                    }
                    // On success the reply is built from the adapter's list of per-item results.
                    retValList = retVal?.retVal;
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
            callback?.Invoke(GetTopicString(param), "0", TransportData.GetSpecialStockTransferMsg(retValList), frame);
        }

        /// <summary>
        /// 负面清单查询
        /// </summary>
        private async void QueryCreditJysJzdGfxgp(Dictionary<string, string> param, Action<string, string, string, ZFrame> callback, ZFrame frame)
        {
            var acct = param.ContainsKey("acct") ? param["acct"] : string.Empty;
            var acctType = param.ContainsKey("accttype") ? param["accttype"] : string.Empty;

            if (acct.IsNullOrEmptyOrWhiteSpace())
            {
                callback?.Invoke(GetTopicString(param), "1", $"invalid parameter {nameof(acct)},acct is empty", frame);
                return;
            }
            if (acctType.IsNullOrEmptyOrWhiteSpace())
            {
                callback?.Invoke(GetTopicString(param), "1", "invalid acctType ,acctType is empty", frame);
                return;
            }

            List<string> transforSymbols = [];
            if (CATSAccountInfoAdapter.IsAccountValide(acct, acctType))
            {
                // This path accepts only accounts passing WHelper.IsSELREVEXCreditAcct, a different
                // test from the CATSBizBase.IsCreditAcct check used by the margin queries above.
                if (WHelper.IsSELREVEXCreditAcct(acctType))
                {
                    // The adapter's symbols are appended as returned. This handler has no
                    // return-code check, so the reply is "0" whenever the account checks pass.
                    transforSymbols.AddRange(await CATSCreditJysJzdGfxgpAdapter.Query(acctType, acct));
                }
                else
                {
                    callback?.Invoke(GetTopicString(param), "1", $"acct {acct}({acctType}) is not selrevex credit account", frame);
                    return;
                }
            }
            else
            {
                callback?.Invoke(GetTopicString(param), "1", $"acct " + acct + " not login", frame);
                return;
            }
            // The success reply carries the collected symbol list.
            callback?.Invoke(GetTopicString(param), "0", TransportData.GetCreditJysJzdGfxgp(transforSymbols), frame);
        }

        #region 场外期权备兑业务
        /// <summary>
        /// 场外可备兑资金池
        /// </summary>
        public async void QueryOTCSecurPoolInfo(Dictionary<string, string> param, Action<string, string, string, ZFrame> callback, ZFrame frame)
        {
            // Queryflag is not validated. It is passed to the adapter unchanged and is part of the
            // cache key.
            var acct = param.ContainsKey("acct") ? param["acct"] : string.Empty;
            var acctType = param.ContainsKey("accttype") ? param["accttype"] : string.Empty;
            var queryflag = param.ContainsKey("queryflag") ? param["queryflag"] : string.Empty;

            List<OTCGetQuotaSummaryListItemViewModel> resultList = [];
            // Only when both acct and accttype are empty does the handler query every account. If
            // just one of them is supplied, it takes the single-account path below and fails the
            // login check with the empty value.
            if (string.IsNullOrEmpty(acct) && string.IsNullOrEmpty(acctType))
            {
                // The filter runs over a copy of the account list and keeps only accounts that are
                // logged in and of EQD type.
                var accounts = CATSAccountInfoAdapter.GetAccountListCopy().Where(x => x.IsAccountValide && CATSBizBase.IsEQDAcct(x.AcctType)).ToList();
                foreach (var account in accounts)
                {
                    // Accounts are awaited one after another and their rows are concatenated into
                    // one list. With no matching accounts, the reply is "0" with an empty list.
                    var secutPool = await GetLimitOTCSecurPoolInfoFunc(account.AcctType, account.Acct, queryflag).DoFunc();
                    resultList.AddRange(secutPool);
                }
            }
            else
            {
                if (CATSAccountInfoAdapter.IsAccountValide(acct, acctType))
                {
                    if (CATSBizBase.IsEQDAcct(acctType))
                    {
                        var secutPool = await GetLimitOTCSecurPoolInfoFunc(acctType, acct, queryflag).DoFunc();
                        resultList.AddRange(secutPool);
                    }
                    else
                    {
                        callback?.Invoke(GetTopicString(param), "1", $"acct {acct}({acctType}) is not eqd account", frame);
                        return;
                    }
                }
                else
                {
                    callback?.Invoke(GetTopicString(param), "1", $"acct " + acct + " not login", frame);
                    return;
                }
            }

            callback?.Invoke(GetTopicString(param), "0", TransportData.GetOTCSecurPoolInfo(resultList), frame);
        }

        /// <summary>
        /// Returns the cached throttled pool query for this account type, account and query flag,
        /// and creates it on first use. The interval comes from IntervalOTCSecurPoolInfoTime.
        /// </summary>
        static IntervalLimitFunc<List<OTCGetQuotaSummaryListItemViewModel>> GetLimitOTCSecurPoolInfoFunc(string acctType, string acct, string queryflag)
        {
            string key = acctType + acct + queryflag;
            if (!_GetLimitOTCSecurPoolInfoDic.TryGetValue(key, out var result))
            {
                result = new IntervalLimitFunc<List<OTCGetQuotaSummaryListItemViewModel>>(IntervalOTCSecurPoolInfoTime,
                   async () =>
                   {//间隔时间内不会重复调用网络API，如果期间收到调用，则遵循第一调用执行的结果，并在间隔时间内传递结果
                       List<OTCGetQuotaSummaryListItemViewModel> SecurPool = [];
                       var retVal = await CATSAwaitAdapter.OTCGetQuotaSummaryList(acctType, acct, queryflag);
                       // A null response or a null list produces an empty list rather than null,
                       // so the callers' AddRange always receives a list from this lambda.
                       if (retVal?.retVal != null)
                       {
                           foreach (var item in retVal?.retVal)
                           {
                               // Null entries in the adapter's list are skipped instead of being
                               // copied.
                               if (item != null)
                               {
                                   var result = new OTCGetQuotaSummaryListItemViewModel();
                                   OTCServiceUtils.CopyOTCGetQuotaSummaryList(result, item);
                                   SecurPool.Add(result);
                               }
                           }
                       }
                       return SecurPool;
                   }, true);
                _GetLimitOTCSecurPoolInfoDic[key] = result;
            }
            return result;
        }

        /// <summary>
        /// 场外互换申请查询
        /// </summary>
        public async void QueryOTCWhiteListSwapOrdInfo(Dictionary<string, string> param, Action<string, string, string, ZFrame> callback, ZFrame frame)
        {
            var acct = param.ContainsKey("acct") ? param["acct"] : string.Empty;
            var acctType = param.ContainsKey("accttype") ? param["accttype"] : string.Empty;

            List<OTCGetWhiteListSwapOrdItemViewModel> resultList = [];
            // This handler uses the same all-accounts fallback as the pool query: both acct and
            // accttype must be empty to trigger it.
            if (string.IsNullOrEmpty(acct) && string.IsNullOrEmpty(acctType))
            {
                var accounts = CATSAccountInfoAdapter.GetAccountListCopy().Where(x => x.IsAccountValide && CATSBizBase.IsEQDAcct(x.AcctType)).ToList();
                foreach (var account in accounts)
                {
                    // Each EQD account's swap orders are fetched through its own cached throttled
                    // function, one account at a time.
                    var secutPool = await GetLimitOTCWhiteListSwapOrdInfoFunc(account.AcctType, account.Acct).DoFunc();
                    resultList.AddRange(secutPool);
                }
            }
            else
            {
                // A supplied account must be logged in and of EQD type; otherwise the reply is "1"
                // and nothing is queried.
                if (CATSAccountInfoAdapter.IsAccountValide(acct, acctType))
                {
                    if (CATSBizBase.IsEQDAcct(acctType))
                    {
                        var secutPool = await GetLimitOTCWhiteListSwapOrdInfoFunc(acctType, acct).DoFunc();
                        resultList.AddRange(secutPool);
                    }
                    else
                    {
                        callback?.Invoke(GetTopicString(param), "1", $"acct {acct}({acctType}) is not eqd account", frame);
                        return;
                    }
                }
                else
                {
                    callback?.Invoke(GetTopicString(param), "1", $"acct " + acct + " not login", frame);
                    return;
                }
            }

            callback?.Invoke(GetTopicString(param), "0", TransportData.GetOTCWhiteListSwapOrdInfo(resultList), frame);
        }

        /// <summary>
        /// The cache key here is only account type plus account, with no query flag. The interval
        /// comes from IntervalOTCWhiteListSwapOrdInfoTime.
        /// </summary>
        static IntervalLimitFunc<List<OTCGetWhiteListSwapOrdItemViewModel>> GetLimitOTCWhiteListSwapOrdInfoFunc(string acctType, string acct)
        {
            string key = acctType + acct;
            if (!_GetLimitOTCWhiteListSwapOrdInfoDic.TryGetValue(key, out var result))
            {
                result = new IntervalLimitFunc<List<OTCGetWhiteListSwapOrdItemViewModel>>(IntervalOTCWhiteListSwapOrdInfoTime,
                   async () =>
                   {//间隔时间内不会重复调用网络API，如果期间收到调用，则遵循第一调用执行的结果，并在间隔时间内传递结果
                       List<OTCGetWhiteListSwapOrdItemViewModel> SecurPool = [];
                       var retVal = await CATSAwaitAdapter.OTCGetWhiteListSwapOrd(acctType, acct);
                       // A null response becomes an empty list, and null items are skipped during
                       // copying.
                       if (retVal?.retVal != null)
                       {
                           foreach (var item in retVal?.retVal)
                           {
                               if (item != null)
                               {
                                   var result = new OTCGetWhiteListSwapOrdItemViewModel();
                                   OTCServiceUtils.CopyOTCGetWhiteListSwapOrd(result, item);
                                   SecurPool.Add(result);
                               }
                           }
                       }
                       return SecurPool;
                   }, true);
                _GetLimitOTCWhiteListSwapOrdInfoDic[key] = result;
            }
            return result;
        }

        /// <summary>
        /// 场外授信履约金到账通知查询
        /// </summary>
        public async void QueryOTCQuotaOrderListInfo(Dictionary<string, string> param, Action<string, string, string, ZFrame> callback, ZFrame frame)
        {
            var acct = param.ContainsKey("acct") ? param["acct"] : string.Empty;
            var acctType = param.ContainsKey("accttype") ? param["accttype"] : string.Empty;

            List<OTCGetQuotaOrderListItemViewModel> resultList = [];
            // The all-accounts fallback again requires both identifiers to be empty.
            if (string.IsNullOrEmpty(acct) && string.IsNullOrEmpty(acctType))
            {
                var accounts = CATSAccountInfoAdapter.GetAccountListCopy().Where(x => x.IsAccountValide && CATSBizBase.IsEQDAcct(x.AcctType)).ToList();
                foreach (var account in accounts)
                {
                    // Rows from each EQD account are appended in account-list order into a single
                    // reply.
                    var secutPool = await GetLimitOTCQuotaOrderListInfoFunc(account.AcctType, account.Acct).DoFunc();
                    resultList.AddRange(secutPool);
                }
            }
            else
            {
                if (CATSAccountInfoAdapter.IsAccountValide(acct, acctType))
                {
                    if (CATSBizBase.IsEQDAcct(acctType))
                    {
                        // The single-account path uses the same cache entry as the fallback for
                        // that account, so both paths share results within the interval.
                        var secutPool = await GetLimitOTCQuotaOrderListInfoFunc(acctType, acct).DoFunc();
                        resultList.AddRange(secutPool);
                    }
                    else
                    {
                        callback?.Invoke(GetTopicString(param), "1", $"acct {acct}({acctType}) is not eqd account", frame);
                        return;
                    }
                }
                else
                {
                    callback?.Invoke(GetTopicString(param), "1", $"acct " + acct + " not login", frame);
                    return;
                }
            }

            // An empty result list is still reported with status "0".
            callback?.Invoke(GetTopicString(param), "0", TransportData.GetOTCQuotaOrderListInfo(resultList), frame);
        }

        /// <summary>
        /// Returns the cached throttled notification-list query for this account type and account,
        /// and creates it on first use. The interval comes from IntervalOTCQuotaOrderListInfoTime.
        /// </summary>
        static IntervalLimitFunc<List<OTCGetQuotaOrderListItemViewModel>> GetLimitOTCQuotaOrderListInfoFunc(string acctType, string acct)
        {
            string key = acctType + acct;
            if (!_GetLimitOTCQuotaOrderListInfoDic.TryGetValue(key, out var result))
            {
                result = new IntervalLimitFunc<List<OTCGetQuotaOrderListItemViewModel>>(IntervalOTCQuotaOrderListInfoTime,
                   async () =>
                   {//间隔时间内不会重复调用网络API，如果期间收到调用，则遵循第一调用执行的结果，并在间隔时间内传递结果
                       List<OTCGetQuotaOrderListItemViewModel> SecurPool = [];
                       var retVal = await CATSAwaitAdapter.OTCGetQuotaOrderList(acctType, acct);
                       // As in the other OTC lambdas, a missing response or list produces an empty
                       // list and null items are dropped.
                       if (retVal?.retVal != null)
                       {
                           foreach (var item in retVal?.retVal)
                           {
                               if (item != null)
                               {
                                   var result = new OTCGetQuotaOrderListItemViewModel();
                                   // OTCServiceUtils copies each raw item into a new view model
                                   // before it is added to the result.
                                   OTCServiceUtils.CopyOTCGetQuotaOrderList(result, item);
                                   SecurPool.Add(result);
                               }
                           }
                       }
                       return SecurPool;
                   }, true);
                _GetLimitOTCQuotaOrderListInfoDic[key] = result;
            }
            return result;
        }
        #endregion 

    }
}
