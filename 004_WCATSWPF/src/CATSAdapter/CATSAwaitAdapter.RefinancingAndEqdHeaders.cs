/*
 * Turns callback-based CATSBizManager account, option and trade calls into awaitable tasks, and
 * builds the FlatBuffers request headers for EQD services. Each wrapper creates a
 * TaskCompletionSource that the manager's callback completes. If the call throws CATSBizException
 * synchronously, the wrapper logs it and completes the task with nRetCode -1 instead. The two
 * paged lend-entrust queries first translate the account, then call the single-page wrappers in a
 * loop driven by a positionStr cursor. The header builders share the EQD token cache in
 * WHelper.EQDTokenMaps, which GetEQDToken fills on demand.
 */
using CATSBizManager_CSharp;
using Google.FlatBuffers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.FinancingMargin;
using WCATSWPF.ViewModel.OTC;

namespace WCATSWPF.CATSAdapter
{
    internal static partial class CATSAwaitAdapter
    {
        /// <summary>
        /// Two awaited stages: the account is translated and logged in first, then the manager
        /// query runs. Any exception escaping either stage, including one thrown while awaiting, is
        /// caught by the outer handler and returned as nRetCode -1 with an empty list.
        /// </summary>
        public async static Task<CRetVal<List<CreditQuotaApply>>> CreditQuotaApplyQuery(string acctType, string acct, string currency)
        {
            try
            {
                // On success, retVal.Item1 and Item2 hold the translated account type and account
                // used for the query below.
                var tranRet = await AgreeMarginAutoHSCreditAcctTradeLoginMng.AutoTranslateFastAcctToHSAndLogin(acctType, acct);
                if (tranRet.nRetCode != 0)
                {
                    //快速账户不是恒生账户，或快速登录资金账户失败，直接返回
                    return new CRetVal<List<CreditQuotaApply>>
                    {
                        nRetCode = tranRet.nRetCode,
                        sErrorMsg = tranRet.sErrorMsg,
                        retVal = new List<CreditQuotaApply>(),
                    };
                }

                // From here on, the parameters hold the translated account, so the manager query
                // runs against it rather than the caller's account.
                acctType = tranRet.retVal.Item1;
                acct = tranRet.retVal.Item2;


                // The task completes only when the manager invokes the callback or the call throws
                // CATSBizException. TrySetResult keeps the first result if both happen.
                TaskCompletionSource<CRetVal<List<CreditQuotaApply>>> tcs = new TaskCompletionSource<CRetVal<List<CreditQuotaApply>>>();
                try
                {
                    CATSBizManager.GetInstance().GetCatsAcctManager().CreditQuotaApplyQuery(acctType, acct, currency, (CRetVal<List<CreditQuotaApply>> ret) =>
                    {
                        tcs.TrySetResult(ret);
                    }, 0);
                }
                catch (CATSBizManager_CSharp.CATSBizException ex)
                {
                    // This catch only sees exceptions thrown while the request is being issued.
                    // Failures reported later arrive through the callback's nRetCode.
                    CRetVal<List<CreditQuotaApply>> ret = new CRetVal<List<CreditQuotaApply>>()
                    {
                        nRetCode = -1,
                        sErrorMsg = ex.ToString(),
                        retVal = new List<CreditQuotaApply>()
                    };
                    WHelper.AppendEventLog(LogLevel.Error, "Biz CreditQuotaApplyQuery " + ret.sErrorMsg);
                    tcs.TrySetResult(ret);
                }

                return await tcs.Task;
            }
            catch (Exception ex)
            {
                // Errors are logged with the same prefix as the inner catch, so both paths look
                // alike in the event log.
                CRetVal<List<CreditQuotaApply>> ret = new CRetVal<List<CreditQuotaApply>>()
                {
                    nRetCode = -1,
                    sErrorMsg = ex.ToString(),
                    retVal = new List<CreditQuotaApply>()
                };
                WHelper.AppendEventLog(LogLevel.Error, "Biz CreditQuotaApplyQuery " + ret.sErrorMsg);
                return ret;
            }
        }

        /// <summary>
        /// Not async, so the TaskCompletionSource task is returned directly. On CATSBizException,
        /// the task is already completed when returned, with an empty retVal string.
        /// </summary>
        public static Task<CRetVal<string>> OptionCoveredTransfer(OptionCoveredTransferReq req)
        {
            TaskCompletionSource<CRetVal<string>> tcs = new TaskCompletionSource<CRetVal<string>>();
            try
            {
                CATSBizManager.GetInstance().GetCatsOptionManager().OptionCoveredTransfer(req, (CRetVal<string> ret) =>
                {
                    tcs.TrySetResult(ret);
                }, 0);
            }
            catch (CATSBizManager_CSharp.CATSBizException ex)
            {
                CRetVal<string> ret = new CRetVal<string>()
                {
                    nRetCode = -1,
                    sErrorMsg = ex.ToString(),
                    retVal = "",
                };
                WHelper.AppendEventLog(LogLevel.Error, "Biz OptionCoveredTransfer " + ret.sErrorMsg);
                tcs.TrySetResult(ret);
            }
            return tcs.Task;
        }

        /// <summary>
        /// On CATSBizException the result carries retVal 0, so callers must check nRetCode to tell
        /// a failure from a real zero quantity.
        /// </summary>
        public static Task<CRetVal<long>> QueryOptionCoveredQty(QueryOptionCoveredQtyReq req)
        {
            TaskCompletionSource<CRetVal<long>> tcs = new TaskCompletionSource<CRetVal<long>>();

            try
            {
                CATSBizManager.GetInstance().GetCatsOptionManager().QueryOptionCoveredQty(req, (CRetVal<long> ret) =>
                {
                    tcs.TrySetResult(ret);
                }, 0);
            }
            catch (CATSBizManager_CSharp.CATSBizException ex)
            {
                CRetVal<long> ret = new CRetVal<long>()
                {
                    nRetCode = -1,
                    sErrorMsg = ex.ToString(),
                    retVal = 0,
                };
                WHelper.AppendEventLog(LogLevel.Error, "Biz QueryOptionCoveredQty " + ret.sErrorMsg);
                tcs.TrySetResult(ret);
            }

            return tcs.Task;
        }

        /// <summary>
        /// Fetches one page. On CATSBizException, retVal is null, so callers must check nRetCode
        /// before reading positionStr or Entrusts, as the paged overload below does.
        /// </summary>
        public static Task<CRetVal<RefBusiLendEntrustQueryRsp>> RefBusiLendEntrustQuery(RefBusiLendEntrustQueryReq req)
        {
            TaskCompletionSource<CRetVal<RefBusiLendEntrustQueryRsp>> tcs = new TaskCompletionSource<CRetVal<RefBusiLendEntrustQueryRsp>>();

            try
            {
                CATSBizManager.GetInstance().GetCatsTrdManager().RefBusiLendEntrustQuery(req, (CRetVal<RefBusiLendEntrustQueryRsp> ret) =>
                {
                    tcs.TrySetResult(ret);
                }, 0);
            }
            catch (CATSBizManager_CSharp.CATSBizException ex)
            {
                CRetVal<RefBusiLendEntrustQueryRsp> ret = new CRetVal<RefBusiLendEntrustQueryRsp>()
                {
                    nRetCode = -1,
                    sErrorMsg = ex.ToString(),
                    retVal = null,
                };
                WHelper.AppendEventLog(LogLevel.Error, "Biz RefBusiLendEntrustQuery " + ret.sErrorMsg);
                tcs.TrySetResult(ret);
            }

            return tcs.Task;
        }

        /// <summary>
        /// Collects every page of lend entrusts into one list. The account is translated with
        /// TranslateFastToA5Acct, and each returned entrust is tagged back with the caller's
        /// original account.
        /// </summary>
        public async static Task<CRetVal<List<RefBusiLendEntrust>>> RefBusiLendEntrustQuery(string acctType, string acct, string actionIn,
            string queryType, string refBusiCode, string exchange, string stockAccount, int refTerm, string symbol, string entrustNo)
        {
            CRetVal<List<RefBusiLendEntrust>> result = new CRetVal<List<RefBusiLendEntrust>>();
            result.retVal = new List<RefBusiLendEntrust>();

            // Saved so the results can be relabelled after the parameters are overwritten with the
            // translated account.
            string orgAcctType = acctType;
            string orgAcct = acct;
            // If translation fails, the query is never sent and the result holds the translation's
            // error and an empty list.
            var ret1 = await AgreeMarginAutoHSCreditAcctTradeLoginMng.TranslateFastToA5Acct(acctType, acct);
            if (ret1.nRetCode == 0)
            {
                acctType = ret1.retVal.Item1;
                acct = ret1.retVal.Item2;
            }
            else
            {
                result.nRetCode = ret1.nRetCode;
                result.sErrorMsg = ret1.sErrorMsg;
                return result;
            }

            // Paging cursor. An empty string asks for the first page, and each response's
            // positionStr becomes the cursor for the next request.
            string positionStr = string.Empty;
            // Caps the loop at 1000 requests of 100 rows. maxTimes is decremented before each
            // request, so it reaches 0 after the 1000th page and the check below ends the loop.
            int maxTimes = 1000;
            int requestNum = 100;
            while (true)
            {
                maxTimes--;
                RefBusiLendEntrustQueryReq req = new RefBusiLendEntrustQueryReq()
                {
                    acctType = acctType,
                    acct = acct,
                    actionIn = actionIn,
                    queryType = queryType,
                    refBusiCode = refBusiCode,
                    exchange = exchange,
                    stockAccount = stockAccount,
                    refTerm = refTerm,
                    symbol = symbol,
                    entrustNo = entrustNo,
                    positionStr = positionStr,
                    requestNum = requestNum,
                };
                var ret = await RefBusiLendEntrustQuery(req);
                if (ret.nRetCode == 0)
                {
                    // A page shorter than requestNum is treated as the last page even if the
                    // server sent a cursor. For example, 37 rows with a cursor clears positionStr
                    // and stops the loop. A full page of 100 keeps the cursor, and an empty cursor
                    // also stops the loop.
                    positionStr = (!string.IsNullOrEmpty(ret.retVal.positionStr) && requestNum > ret.retVal.Entrusts.Count) ? string.Empty : ret.retVal.positionStr;
                    if (ret.retVal.Entrusts != null && ret.retVal.Entrusts.Count > 0)
                    {
                        foreach (var item in ret.retVal.Entrusts)
                        {
                            // Overwrites the server's account fields with the caller's original
                            // account type and account, so results match the account the caller
                            // passed in.
                            item.acctType = orgAcctType;
                            item.acct = orgAcct;
                            result.retVal.Add(item);
                        }
                    }
                }
                else
                {
                    // On a failed page the error code is reported, but rows from earlier pages
                    // stay in result.retVal.
                    result.nRetCode = ret.nRetCode;
                    result.sErrorMsg = ret.sErrorMsg;
                    break;
                }

                // Stops when there is no cursor to continue from or the page budget is used up. A
                // result that hits the budget still has nRetCode at its default.
                if (string.IsNullOrEmpty(positionStr) || maxTimes <= 0)
                {
                    break;
                }
            }

            return result;
        }

        public static Task<CRetVal<RefBusiHisLendEntrustQueryRsp>> RefBusiHisLendEntrustQuery(RefBusiHisLendEntrustQueryReq req)
        {
            TaskCompletionSource<CRetVal<RefBusiHisLendEntrustQueryRsp>> tcs = new TaskCompletionSource<CRetVal<RefBusiHisLendEntrustQueryRsp>>();

            try
            {
                CATSBizManager.GetInstance().GetCatsTrdManager().RefBusiHisLendEntrustQuery(req, (CRetVal<RefBusiHisLendEntrustQueryRsp> ret) =>
                {
                    tcs.TrySetResult(ret);
                }, 0);
            }
            catch (CATSBizManager_CSharp.CATSBizException ex)
            {
                CRetVal<RefBusiHisLendEntrustQueryRsp> ret = new CRetVal<RefBusiHisLendEntrustQueryRsp>()
                {
                    nRetCode = -1,
                    sErrorMsg = ex.ToString(),
                    retVal = null,
                };
                WHelper.AppendEventLog(LogLevel.Error, "Biz RefBusiHisLendEntrustQuery " + ret.sErrorMsg);
                tcs.TrySetResult(ret);
            }

            return tcs.Task;
        }

        /// <summary>
        /// Same translation, paging, page-size and relabelling logic as the current-day overload,
        /// but filtered by beginDate and endDate. Each request is sent with sortDirection "0".
        /// </summary>
        public async static Task<CRetVal<List<RefBusiLendEntrust>>> RefBusiHisLendEntrustQuery(string acctType, string acct, int beginDate,
            int endDate, string refBusiCode, string exchange, string stockAccount, int refTerm, string symbol, string entrustNo)
        {
            CRetVal<List<RefBusiLendEntrust>> result = new CRetVal<List<RefBusiLendEntrust>>();
            result.retVal = new List<RefBusiLendEntrust>();

            string orgAcctType = acctType;
            string orgAcct = acct;
            var ret1 = await AgreeMarginAutoHSCreditAcctTradeLoginMng.TranslateFastToA5Acct(acctType, acct);
            if (ret1.nRetCode == 0)
            {
                acctType = ret1.retVal.Item1;
                acct = ret1.retVal.Item2;
            }
            else
            {
                result.nRetCode = ret1.nRetCode;
                result.sErrorMsg = ret1.sErrorMsg;
                return result;
            }

            string positionStr = string.Empty;
            int maxTimes = 1000;
            int requestNum = 100;
            while (true)
            {
                maxTimes--;
                RefBusiHisLendEntrustQueryReq req = new RefBusiHisLendEntrustQueryReq()
                {
                    acctType = acctType,
                    acct = acct,
                    beginDate = beginDate,
                    endDate = endDate,
                    refBusiCode = refBusiCode,
                    exchange = exchange,
                    stockAccount = stockAccount,
                    refTerm = refTerm,
                    symbol = symbol,
                    entrustNo = entrustNo,
                    sortDirection = "0",
                    positionStr = positionStr,
                    requestNum = requestNum,
                };
                // Because this passes a RefBusiHisLendEntrustQueryReq, it resolves to the
                // single-page history wrapper, not to this overload.
                var ret = await RefBusiHisLendEntrustQuery(req);
                if (ret.nRetCode == 0)
                {
                    positionStr = (!string.IsNullOrEmpty(ret.retVal.positionStr) && requestNum > ret.retVal.Entrusts.Count) ? string.Empty : ret.retVal.positionStr;
                    if (ret.retVal.Entrusts != null && ret.retVal.Entrusts.Count > 0)
                    {
                        foreach (var item in ret.retVal.Entrusts)
                        {
                            item.acctType = orgAcctType;
                            item.acct = orgAcct;
                            result.retVal.Add(item);
                        }
                    }
                }
                else
                {
                    // As in the current-day query, rows gathered before a failed page are kept
                    // alongside the error.
                    result.nRetCode = ret.nRetCode;
                    result.sErrorMsg = ret.sErrorMsg;
                    break;
                }

                if (string.IsNullOrEmpty(positionStr) || maxTimes <= 0)
                {
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Unlike the other wrappers, the manager call here takes no trailing numeric argument. On
        /// CATSBizException, retVal is an empty string.
        /// </summary>
        public static Task<CRetVal<string>> CompactApplyReg(string acctType, string acct, string compactIdStr, string registeSureFlag)
        {
            TaskCompletionSource<CRetVal<string>> tcs = new TaskCompletionSource<CRetVal<string>>();

            try
            {
                CATSBizManager.GetInstance().GetCatsTrdManager().CompactApplyReg(acctType, acct, compactIdStr, registeSureFlag, (CRetVal<string> ret) =>
                {
                    tcs.TrySetResult(ret);
                });
            }
            catch (CATSBizManager_CSharp.CATSBizException ex)
            {
                CRetVal<string> ret = new CRetVal<string>()
                {
                    nRetCode = -1,
                    sErrorMsg = ex.ToString(),
                    retVal = string.Empty,
                };
                WHelper.AppendEventLog(LogLevel.Error, "Biz CompactApplyReg " + ret.sErrorMsg);
                tcs.TrySetResult(ret);
            }

            return tcs.Task;
        }

        /// <summary>
        /// On CATSBizException, retVal is an empty list rather than null, so callers can enumerate
        /// it without a null check.
        /// </summary>
        public static Task<CRetVal<List<ContractInfo>>> QueryContractInfo(string acctType, string acct)
        {
            TaskCompletionSource<CRetVal<List<ContractInfo>>> tcs = new TaskCompletionSource<CRetVal<List<ContractInfo>>>();

            try
            {
                CATSBizManager.GetInstance().GetCatsAcctManager().QueryContractInfo(acctType, acct, (CRetVal<List<ContractInfo>> ret) =>
                {
                    tcs.TrySetResult(ret);
                }, 0);
            }
            catch (CATSBizManager_CSharp.CATSBizException ex)
            {
                CRetVal<List<ContractInfo>> ret = new CRetVal<List<ContractInfo>>()
                {
                    nRetCode = -1,
                    sErrorMsg = ex.ToString(),
                    retVal = new List<ContractInfo>(),
                };
                WHelper.AppendEventLog(LogLevel.Error, "Biz QueryContractInfo " + ret.sErrorMsg);
                tcs.TrySetResult(ret);
            }

            return tcs.Task;
        }
        /// <summary>
        /// Prefixes the given service name with EqdServiceSvcName and an underscore, so "X" becomes
        /// EqdServiceSvcName + "_X".
        /// </summary>
        public static string GetEqdServiceReqName(string svcName)
        {
            return EqdServiceSvcName + "_" + svcName;
        }

        /// <summary>
        /// Lazily caches the first part of WHelper.GetInternetIPAndPort() in IpAddr. The lookup
        /// runs again whenever the cached value is null, empty or whitespace.
        /// </summary>
        public static string GetIpAddr()
        {
            if (string.IsNullOrWhiteSpace(IpAddr))
            {
                IpAddr = WHelper.GetInternetIPAndPort().Item1;
            }
            return IpAddr;
        }

        /// <summary>
        /// Builds the fullest header set: USER_ID, Authorization, SYS_ID "C" and STATION. If the
        /// account has no entry in WHelper.EQDAcctToUserIdMaps, the list is empty and no token is
        /// fetched.
        /// </summary>
        private async static Task<List<Offset<EQDColVal>>> SetReqHeaderCommonParam1(string acctType, string acct,
            FlatBufferBuilder builder)
        {
            List<Offset<EQDColVal>> reqHeaderOffset = new List<Offset<EQDColVal>>();
            // Key format used by EQDAcctToUserIdMaps, for example type "A" and account "123" give
            // "A_123". GetEQDToken builds the same key.
            string key = acctType + "_" + acct;
            if (WHelper.EQDAcctToUserIdMaps.TryGetValue(key, out string? userId))
            {
                // The token is awaited before anything is written to the builder. If no token can
                // be obtained, the header value is just "Bearer " with nothing after it.
                string eqdToken = "Bearer " + await GetEQDToken(acctType, acct);
                reqHeaderOffset.AddRange(
                    [
                    EQDColVal.CreateEQDColVal(builder, builder.CreateString("USER_ID"), builder.CreateString(userId??"")),
                    EQDColVal.CreateEQDColVal(builder, builder.CreateString("Authorization"), builder.CreateString(eqdToken??"")),
                    EQDColVal.CreateEQDColVal(builder, builder.CreateString("SYS_ID"), builder.CreateString("C")),
                    EQDColVal.CreateEQDColVal(builder, builder.CreateString("STATION"), builder.CreateString(WHelper.GetOpStation())),
                    ]
                    );
            }

            return reqHeaderOffset;
        }

        /// <summary>
        /// Same as SetReqHeaderCommonParam1, but only USER_ID and Authorization are added, and only
        /// for accounts found in EQDAcctToUserIdMaps.
        /// </summary>
        private async static Task<List<Offset<EQDColVal>>> SetReqHeaderCommonParam2(string acctType, string acct,
            FlatBufferBuilder builder)
        {
            List<Offset<EQDColVal>> reqHeaderOffset = new List<Offset<EQDColVal>>();
            string key = acctType + "_" + acct;
            if (WHelper.EQDAcctToUserIdMaps.TryGetValue(key, out string? userId))
            {
                string eqdToken = "Bearer " + await GetEQDToken(acctType, acct);
                reqHeaderOffset.AddRange(
                    [
                    EQDColVal.CreateEQDColVal(builder, builder.CreateString("USER_ID"), builder.CreateString(userId??"")),
                    EQDColVal.CreateEQDColVal(builder, builder.CreateString("Authorization"), builder.CreateString(eqdToken??"")),
                    ]
                    );
            }

            return reqHeaderOffset;
        }

        /// <summary>
        /// Unlike the other header builders, this one does not check EQDAcctToUserIdMaps, so an
        /// Authorization header is always added. Its value is "Bearer " followed by whatever
        /// GetEQDToken returns, possibly empty.
        /// </summary>
        private async static Task<List<Offset<EQDColVal>>> SetReqHeaderCommonParam3(string acctType, string acct,
            FlatBufferBuilder builder)
        {
            List<Offset<EQDColVal>> reqHeaderOffset = new List<Offset<EQDColVal>>();
            {
                string eqdToken = "Bearer " + await GetEQDToken(acctType, acct);
                reqHeaderOffset.AddRange(
                    [
                    EQDColVal.CreateEQDColVal(builder, builder.CreateString("Authorization"), builder.CreateString(eqdToken??"")),
                    ]
                    );
            }

            return reqHeaderOffset;
        }

        /// <summary>
        /// Adds USER_ID, Authorization and SYS_ID "C", which is SetReqHeaderCommonParam1 without
        /// STATION. Nothing is added when the account is unmapped.
        /// </summary>
        private async static Task<List<Offset<EQDColVal>>> SetReqHeaderCommonParam4(string acctType, string acct,
            FlatBufferBuilder builder)
        {
            List<Offset<EQDColVal>> reqHeaderOffset = new List<Offset<EQDColVal>>();
            string key = acctType + "_" + acct;
            if (WHelper.EQDAcctToUserIdMaps.TryGetValue(key, out string? userId))
            {
                string eqdToken = "Bearer " + await GetEQDToken(acctType, acct);
                reqHeaderOffset.AddRange(
                    [
                    EQDColVal.CreateEQDColVal(builder, builder.CreateString("USER_ID"), builder.CreateString(userId??"")),
                    EQDColVal.CreateEQDColVal(builder, builder.CreateString("Authorization"), builder.CreateString(eqdToken??"")),
                    EQDColVal.CreateEQDColVal(builder, builder.CreateString("SYS_ID"), builder.CreateString("C")),
                    ]
                    );
            }

            return reqHeaderOffset;
        }

        /// <summary>
        /// Returns the cached EQD token for the account, fetching and caching it only for accounts
        /// mapped in EQDAcctToUserIdMaps. Blank input, an unmapped account or a failed fetch all
        /// return an empty string.
        /// </summary>
        private async static Task<string> GetEQDToken(string acctType, string acct)
        {
            if (acctType.IsNullOrEmptyOrWhiteSpace() || acct.IsNullOrEmptyOrWhiteSpace())
            {
                return string.Empty;
            }

            // The cache is keyed by acct alone, so two account types sharing an account number
            // share one cached token.
            if (WHelper.EQDTokenMaps.TryGetValue(acct, out string? eqdToken))
            {
                return eqdToken;
            }

            string key = acctType + "_" + acct;
            if (WHelper.EQDAcctToUserIdMaps.ContainsKey(key))
            {
                // The counter token is requested with CATSBizBase.ACCT_TYPE_EQD rather than the
                // caller's acctType. The caller's acctType only serves to look up the mapping key.
                var ret = await CATSAwaitAdapter.QueryCounterToken(CATSBizBase.ACCT_TYPE_EQD, acct);
                if (ret.nRetCode == 0)
                {
                    // Only successful fetches are cached. After a failure, the next call queries
                    // the counter again instead of reusing an empty token.
                    WHelper.EQDTokenMaps.AddOrUpdate(acct, ret.retVal, (key, oldValue) => ret.retVal);
                    return ret.retVal;
                }
            }

            return string.Empty;
        }
    }
}
