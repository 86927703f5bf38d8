/*
 * Wraps callback-based calls on the CATSBizManager singleton's account, trade and inner managers
 * as Tasks. Each call completes a TaskCompletionSource from its notify callback, or with a -1
 * result when the call throws CATSBizException. The agree-margin queries build FlatBuffers
 * requests: SetAgreeMarginCommonParam supplies an OP_SITE/OP_CODE/ROUTE_ID/OP_TOKEN header from
 * cached fund-account info, and query-specific condition columns follow. The finished buffer is
 * Base64-encoded, logged in decoded form and sent through ZJZHQuerySecuritiesAsync inside a DoFunc
 * limiter. InitNewZqToken fills that fund-account cache and, once per process, hooks account
 * events so later verify or add events refresh it and removal or logout events drop it.
 */
using System;
using CATSBizManager_CSharp;
using System.Threading.Tasks;
using System.Collections.Generic;
using WCATSWPF.Helper;
using System.Linq;
using WCATSWPF.Const;
using WCATSWPF.ViewModel.SecuritiesLending;
using ZeroMQ;
using WCATSWPF.ViewModel.FinancingMargin;
using WCATSWPF.Common;
using zentevia;
using Google.FlatBuffers;
using System.Net.Http;

namespace WCATSWPF.CATSAdapter
{
    /// <summary>
    /// CATS Await方式调用
    /// </summary>
    internal static partial class CATSAwaitAdapter
    {
        /// <summary>
        /// The returned task completes only when the account manager invokes the notify callback,
        /// or right away with a -1 result if the call throws synchronously; there is no timeout
        /// here, so a callback that never fires leaves callers awaiting forever.
        /// </summary>
        public static Task<CRetVal<ClientContractInfo>> ClientContractInfoQuery(string acctType, string acct)
        {
            var tcs = new TaskCompletionSource<CRetVal<ClientContractInfo>>();
            try
            {
                CATSBizManager.GetInstance().GetCatsAcctManager().ClientContractInfoQuery(acctType, acct, new T_CatsBizNotify<ClientContractInfo>((CRetVal<ClientContractInfo> ret) =>
                {
                    // TrySetResult rather than SetResult, so a second completion attempt on the
                    // same source is ignored instead of throwing InvalidOperationException.
                    tcs.TrySetResult(ret);
                }), 0);
            }
            catch (CATSBizManager_CSharp.CATSBizException ex)
            {
                // Only CATSBizException is turned into a failed result; any other exception type
                // escapes to the caller. retVal is left at its type default here.
                var retFail = new CRetVal<ClientContractInfo>
                {
                    nRetCode = -1,
                    sErrorMsg = ex.ToString()
                };
                WHelper.AppendEventLog(WCATSWPF.Const.LogLevel.Error, "Biz ClientContractInfoQuery " + retFail.sErrorMsg);
                tcs.TrySetResult(retFail);
            }
            return tcs.Task;
        }

        /// <summary>
        /// Needs a successful automatic login first, and then cancels with the account that the
        /// login returns rather than the one passed in; a nonzero login code is handed back as is,
        /// without calling the trade manager.
        /// </summary>
        public static async Task<CRetVal<string>> CreditQuotaApplyCancel(string acctType, string acct, string currency)
        {
            try
            {
                // The login result carries a tuple whose Item1 and Item2 replace acctType and acct
                // for the cancel call below.
                var loginRet = await AgreeMarginAutoHSCreditAcctTradeLoginMng.AutoTranslateFastAcctToHSAndLogin(acctType, acct);
                if (loginRet.nRetCode == 0)
                {
                    acctType = loginRet.retVal.Item1;
                    acct = loginRet.retVal.Item2;
                    var tcs = new TaskCompletionSource<CRetVal<string>>();
                    try
                    {
                        // The inner catch covers only a synchronous CATSBizException from this
                        // call; the outer catch handles anything else, including failures thrown
                        // by the login step.
                        CATSBizManager.GetInstance().GetCatsTrdManager().CreditQuotaApplyCancel(acctType, acct, currency, new T_CatsBizNotify<string>((CRetVal<string> ret) =>
                        {
                            tcs.TrySetResult(ret);
                        }), 0);
                    }
                    catch (CATSBizManager_CSharp.CATSBizException ex)
                    {
                        var retFail = new CRetVal<string>
                        {
                            nRetCode = -1,
                            sErrorMsg = ex.ToString(),
                            retVal = ""
                        };
                        WHelper.AppendEventLog(WCATSWPF.Const.LogLevel.Error, "Biz CreditQuotaApplyCancel " + retFail.sErrorMsg);
                        tcs.TrySetResult(retFail);
                    }
                    return await tcs.Task;
                }
                // Reached when login reports a nonzero code; that code and message pass through
                // unchanged, with an empty string so callers never see a null retVal.
                return new CRetVal<string>
                {
                    nRetCode = loginRet.nRetCode,
                    sErrorMsg = loginRet.sErrorMsg,
                    retVal = ""
                };
            }
            catch (Exception ex)
            {
                // Any exception from the login or the await is logged and reported as -1 with the
                // exception text, so this method does not throw to its caller.
                var retFail = new CRetVal<string>
                {
                    nRetCode = -1,
                    sErrorMsg = ex.ToString(),
                    retVal = ""
                };
                WHelper.AppendEventLog(WCATSWPF.Const.LogLevel.Error, "Biz CreditQuotaApplyCancel " + retFail.sErrorMsg);
                return retFail;
            }
        }

        /// <summary>
        /// Converts a list of PB symbols through the trade manager; on a synchronous
        /// CATSBizException the failed result carries an empty list, so callers can enumerate
        /// retVal without a null check.
        /// </summary>
        public static Task<CRetVal<List<string>>> TransferPB2CatsSymbol(string acctType, List<string> pbSymbolList)
        {
            var tcs = new TaskCompletionSource<CRetVal<List<string>>>();
            try
            {
                CATSBizManager.GetInstance().GetCatsTrdManager().TransferPB2CatsSymbol(acctType, pbSymbolList, new T_CatsBizNotify<List<string>>((CRetVal<List<string>> ret) =>
                {
                    tcs.TrySetResult(ret);
                }), 0);
            }
            catch (CATSBizManager_CSharp.CATSBizException ex)
            {
                var retFail = new CRetVal<List<string>>
                {
                    nRetCode = -1,
                    sErrorMsg = ex.ToString(),
                    retVal = new List<string>()
                };
                WHelper.AppendEventLog(WCATSWPF.Const.LogLevel.Error, "Biz TransferPB2CatsSymbol " + retFail.sErrorMsg);
                tcs.TrySetResult(retFail);
            }
            return tcs.Task;
        }

        /// <summary>
        /// Unlike the other wrappers, the wait is bounded: WithTimeout is given 5 seconds, and a
        /// TimeoutException from it is turned into a -1 "time out" result with an empty
        /// CounterInfo.
        /// </summary>
        public static async Task<CRetVal<CounterInfo>> QueryMainCounterInfo(string acctType, string acct)
        {
            var tcs = new TaskCompletionSource<CRetVal<CounterInfo>>();
            try
            {
                CATSBizManager.GetInstance().GetCatsAcctManager().QueryMainCounterInfo(acctType, acct, new T_CatsBizNotify<CounterInfo>((CRetVal<CounterInfo> ret) =>
                {
                    tcs.TrySetResult(ret);
                }), 0);
                // Normal path: the callback's result is returned here, and the catch blocks and
                // the final return are reached only after an exception.
                return await Helpers.WithTimeout(tcs.Task, TimeSpan.FromSeconds(5), "Time out");
            }
            catch (TimeoutException)
            {
                var retFail = new CRetVal<CounterInfo>
                {
                    nRetCode = -1,
                    sErrorMsg = "time out",
                    retVal = new CounterInfo()
                };
                WHelper.AppendEventLog(WCATSWPF.Const.LogLevel.Error, "Biz QueryMainCounterInfo " + retFail.sErrorMsg);
                // Completes the source so that the Result read at the end does not block; if the
                // callback had already set a result, TrySetResult keeps that one and this failure
                // object is only logged.
                tcs.TrySetResult(retFail);
            }
            catch (CATSBizManager_CSharp.CATSBizException ex)
            {
                var retFail = new CRetVal<CounterInfo>
                {
                    nRetCode = -1,
                    sErrorMsg = ex.ToString()
                };
                WHelper.AppendEventLog(WCATSWPF.Const.LogLevel.Error, "Biz QueryMainCounterInfo " + retFail.sErrorMsg);
                tcs.TrySetResult(retFail);
            }
            // Every path that gets here has already completed tcs in a catch block, so reading
            // Result returns immediately instead of waiting.
            return tcs.Task.Result;
        }

        /// <summary>
        /// First step of the password reset: the returned SendSmsRsp carries the pwdFlowId that the
        /// verify-code and reset calls below take; on a synchronous failure both its fields are
        /// empty strings.
        /// </summary>
        public static Task<CRetVal<SendSmsRsp>> RestCATSPwdSendSMS(string catsAcct, string identityId)
        {
            var tcs = new TaskCompletionSource<CRetVal<SendSmsRsp>>();
            try
            {
                CATSBizManager.GetInstance().GetCatsInnerManager().ResetCATSPwdSendSMS(catsAcct, identityId, new T_CatsBizNotify<SendSmsRsp>((CRetVal<SendSmsRsp> ret) =>
                {
                    tcs.TrySetResult(ret);
                }), 0);
            }
            catch (CATSBizManager_CSharp.CATSBizException ex)
            {
                var retFail = new CRetVal<SendSmsRsp>
                {
                    nRetCode = -1,
                    sErrorMsg = ex.ToString(),
                    retVal = new SendSmsRsp { pwdFlowId = string.Empty, mobile = string.Empty }
                };
                WHelper.AppendEventLog(WCATSWPF.Const.LogLevel.Error, "Biz RestCATSPwdSendSMS " + retFail.sErrorMsg);
                tcs.TrySetResult(retFail);
            }
            return tcs.Task;
        }

        /// <summary>
        /// Second step: checks the SMS code against the pwdFlowId from RestCATSPwdSendSMS; the int
        /// result comes from the callback, and a synchronous failure gives -1 with retVal left at
        /// 0.
        /// </summary>
        public static Task<CRetVal<int>> RestCATSPwdVerifyCode(string catsAcct, string verifyCode, string pwdFlowId)
        {
            var tcs = new TaskCompletionSource<CRetVal<int>>();
            try
            {
                CATSBizManager.GetInstance().GetCatsInnerManager().ResetCATSPwdVerifyCode(catsAcct, verifyCode, pwdFlowId, new T_CatsBizNotify<int>((CRetVal<int> ret) =>
                {
                    tcs.TrySetResult(ret);
                }), 0);
            }
            catch (CATSBizManager_CSharp.CATSBizException ex)
            {
                var retFail = new CRetVal<int>
                {
                    nRetCode = -1,
                    sErrorMsg = ex.ToString()
                };
                WHelper.AppendEventLog(WCATSWPF.Const.LogLevel.Error, "Biz RestCATSPwdVerifyCode " + retFail.sErrorMsg);
                tcs.TrySetResult(retFail);
            }
            return tcs.Task;
        }

        /// <summary>
        /// Final step: sets the new password under the same pwdFlowId used by the SMS and
        /// verify-code steps; errors are reported the same way, as -1 with the exception text.
        /// </summary>
        public static Task<CRetVal<int>> ResetCATSPassword(string catsAcct, string newPassword, string pwdFlowId)
        {
            var tcs = new TaskCompletionSource<CRetVal<int>>();
            try
            {
                CATSBizManager.GetInstance().GetCatsInnerManager().ResetCATSPassword(catsAcct, newPassword, pwdFlowId, new T_CatsBizNotify<int>((CRetVal<int> ret) =>
                {
                    tcs.TrySetResult(ret);
                }), 0);
            }
            catch (CATSBizManager_CSharp.CATSBizException ex)
            {
                var retFail = new CRetVal<int>
                {
                    nRetCode = -1,
                    sErrorMsg = ex.ToString()
                };
                WHelper.AppendEventLog(WCATSWPF.Const.LogLevel.Error, "Biz ResetCATSPassword " + retFail.sErrorMsg);
                tcs.TrySetResult(retFail);
            }
            return tcs.Task;
        }

        #region 约券 Qhhs
        /// <summary>
        /// Builds the name used for logging and routing a request, for example svcName "Q" gives
        /// AgreeMarginSvcName followed by "_Q".
        /// </summary>
        public static string GetAgreeMarginServiceReqName(string svcName) 
        {
            return AgreeMarginSvcName + "_" + svcName;
        }

        #region 约券-clm_zqxygWeb.exe 
        /// <summary>
        /// The returned offsets belong to the given builder and are valid only in that builder's
        /// buffer, so callers must build the rest of the request with the same builder.
        /// </summary>
        private static List<Offset<ColVal>> SetAgreeMarginCommonParam(string acctType, string acct, FlatBufferBuilder builder)
        {
            // Login info comes from the fund-account cache filled by InitNewZqToken; when it is
            // missing, OP_CODE and OP_TOKEN are sent as empty strings instead of failing.
            var loginInfo = SecuritiesLendingHelper.GetFundAcctInfo(acctType, acct);
            // Each CreateString runs as an argument before CreateColVal, which keeps the
            // FlatBuffers rule that strings are built before the table that points to them.
            List<Offset<ColVal>> astRowColVal = new List<Offset<ColVal>>
            {
                ColVal.CreateColVal(builder,builder.CreateString("OP_SITE"), builder.CreateString(SecuritiesLendingHelper.GetOpSite())),
                ColVal.CreateColVal(builder,builder.CreateString("OP_CODE"), builder.CreateString(loginInfo?.FundAccount??"")),
                ColVal.CreateColVal(builder, builder.CreateString("ROUTE_ID"), builder.CreateString("W")),
                ColVal.CreateColVal(builder, builder.CreateString("OP_TOKEN"), builder.CreateString(loginInfo?.Token??""))
            };
            return astRowColVal;
        }

        /// <summary>
        /// 通过CatsServer登录c3gt账户
        /// </summary>
        /// <param name="acctType"></param>
        /// <param name="clientId"></param>
        /// <returns></returns>
        /// <exception cref="CATSBizException"></exception>
        public static async Task<CRetVal<ClientIdLogin>> CatsClientIdLogin(string acctType, string clientId)
        {
            try
            {
                // The callee takes the arguments in the reverse order (clientId first); only
                // CATSBizException is caught and turned into a -1 result.
                return await AgreeMarginClientIdLoginLogisonApiAsync(clientId, acctType);
            }
            catch (CATSBizManager_CSharp.CATSBizException ex)
            {
                var retFail = new CRetVal<ClientIdLogin>
                {
                    nRetCode = -1,
                    sErrorMsg = ex.ToString()
                };
                WHelper.AppendEventLog(WCATSWPF.Const.LogLevel.Error, "Biz CatsClientIdLogin " + retFail.sErrorMsg);
                return retFail;
            }
        }

        /// <summary>
        /// 通过zhxx登录c3gt账户
        /// </summary>
        /// <param name="acctType"></param>
        /// <param name="fundAccount"></param>
        /// <returns></returns>
        /// <exception cref="CATSBizException"></exception>
        public static async Task<CRetVal<ClientIdLogin>> FundAccountLogin(string acctType, string fundAccount)
        {
            try
            {
                // Same shape as CatsClientIdLogin, but logs in by fund account, again passing the
                // account before acctType.
                return await FundAccountLoginLogon(fundAccount, acctType);
            }
            catch (CATSBizManager_CSharp.CATSBizException ex)
            {
                var retFail = new CRetVal<ClientIdLogin>
                {
                    nRetCode = -1,
                    sErrorMsg = ex.ToString()
                };
                WHelper.AppendEventLog(WCATSWPF.Const.LogLevel.Error, "Biz FundAccountLogin " + retFail.sErrorMsg);
                return retFail;
            }
        }

        /// <summary>
        /// Handler for account removal, unauthorized and unlogin events; it drops the cached
        /// fund-account info so a later query refetches it. The cast throws InvalidCastException if
        /// e is not an AccountEventArgs.
        /// </summary>
        private static void LogoutRemoveFundAcctCache(object sender, EventArgs e)
        {
            var acct = ((GlobalHelper.AccountEventArgs)e).Account;
            if (acct == null)
                return;

            SecuritiesLendingHelper.RemoveFundAcctInfo(acct);
        }

        /// <summary>
        /// async void because it is an event handler: the event raiser does not wait for the
        /// refresh to finish, and an exception from UpdateFundAcctInfo is not returned to the
        /// raiser.
        /// </summary>
        private static async void GetSingleAcctToken(object sender, EventArgs e)
        {
            var acct = ((GlobalHelper.AccountEventArgs)e).Account;
            await SecuritiesLendingHelper.UpdateFundAcctInfo(acct);
        }

        /// <summary>
        /// Fetches fund-account info for one account only when it is not already cached, then wires
        /// the global account events the first time any account gets here.
        /// </summary>
        public static async Task InitNewZqToken(string sAcctType, string sAcct)
        {
            // Blank type or account makes this a no-op, and the event handlers are not registered
            // either.
            if (sAcctType.IsNullOrEmptyOrWhiteSpace() || sAcct.IsNullOrEmptyOrWhiteSpace())
            {
                return;
            }

            // A cached entry means the token was already fetched or refreshed by the event
            // handlers, so nothing more is needed.
            var token = SecuritiesLendingHelper.GetFundAcctInfo(sAcctType, sAcct);
            if (null != token)
            {
                return;
            }

            await SecuritiesLendingHelper.UpdateFundAcctInfo(new CATSSubAcct { acctType = sAcctType, acct = sAcct });

            // The static flag keeps the handlers from being added again on later calls; since they
            // are static methods, adding them twice would run each refresh or removal twice per
            // event.
            if (!SecuritiesLendingHelper.IsSubAcctLoginedEventFlag)
            {
                SecuritiesLendingHelper.IsSubAcctLoginedEventFlag = true;

                // Verified and added accounts get their token fetched in the background.
                GlobalHelper.GetInstance().AccountVerified += GetSingleAcctToken;
                GlobalHelper.GetInstance().AccountAdded += GetSingleAcctToken;

                // Three different logout-like events all clear the cache entry for the account.
                GlobalHelper.GetInstance().AccountRemoved += LogoutRemoveFundAcctCache;
                GlobalHelper.GetInstance().AccountUnAuthorized += LogoutRemoveFundAcctCache;
                GlobalHelper.GetInstance().AccountUnlogined += LogoutRemoveFundAcctCache;
            }
        }

        /// <summary>
        /// 查投资者专用账户监控信息
        /// </summary>
        /// <param name="acctType"></param>
        /// <returns></returns>
        public static async Task<CRetVal<List<ExpireManageInputViewModel>>> QueryAgreeMarginMonitorInfo(string acctType, string acct, string exchange, string symbol)
        {
            // Queries dedicated-pool frozen info for today; blank exchange or symbol conditions
            // are sent as "*" so the service matches all values.
            var reqName = GetAgreeMarginServiceReqName(SvcDedicatedPoolFrozenQuery);
            if(!string.IsNullOrEmpty(symbol))
            {
                // When ExtractExchange reports "SZ", exchange becomes "0", which the check further
                // down turns into "2"; anything else gives "1". An exchange code still found after
                // stripping the symbol overrides both.
                exchange = WHelper.ExtractExchange(symbol) == "SZ" ? "0" : "1";
                symbol = WHelper.RipExchange(symbol);
                var exchangeCode = WHelper.ExtractExchange(symbol);
                if(!string.IsNullOrEmpty(exchangeCode))
                {
                    exchange = exchangeCode;
                }
            }
            CRetVal<List<ExpireManageInputViewModel>> result = new CRetVal<List<ExpireManageInputViewModel>>();
            result.retVal = new List<ExpireManageInputViewModel>();
            // The original account pair is kept for the send step inside the limiter lambda, which
            // runs after the FlatBuffers request is built.
            string orgAcctType = acctType;
            string orgAcct = acct;

            // TrdDate uses the local clock in yyyyMMdd form, so the query always covers the
            // current local day.
            string today = System.DateTime.Now.ToString("yyyyMMdd");
            // "0" is rewritten to "2" before building the request; for example an "SZ" symbol ends
            // up as ExchangeType "2".
            if (string.Equals("0", exchange))
            {
                exchange = "2";
            }
            // 1024 is only the starting capacity; the builder grows its buffer as offsets are
            // added.
            FlatBufferBuilder builder = new FlatBufferBuilder(1024);

            // The header offsets must come from this builder, because it is the one that is
            // finished and serialized below.
            var astRowColVal = SetAgreeMarginCommonParam(acctType, acct, builder);
            var fundAccount = SecuritiesLendingHelper.GetFundAcctInfo(acctType, acct)?.FundAccount;
            // FundAccount is read from the same cache as the header; if the cache has no entry it
            // is sent as an empty string, not "*".
            Offset<ColVal>[] astConditionColVector =
            {
                ColVal.CreateColVal(builder, builder.CreateString("TrdDate"), builder.CreateString(today)),
                ColVal.CreateColVal(builder, builder.CreateString("ExchangeType"), builder.CreateString(exchange.IsNullOrEmptyOrWhiteSpace()?"*":exchange)),
                ColVal.CreateColVal(builder, builder.CreateString("StockCode"), builder.CreateString(symbol.IsNullOrEmptyOrWhiteSpace()?"*":symbol)),
                ColVal.CreateColVal(builder, builder.CreateString("FundAccount"), builder.CreateString(fundAccount??"")),
                ColVal.CreateColVal(builder, builder.CreateString("SysType"), builder.CreateString("*")),
            };

            // Both rows use index 0, since each request carries exactly one header row and one
            // condition row.
            int num = 0;
            var requestRow = Row.CreateRow(builder, num, Row.CreateAstColValVector(builder, astRowColVal.ToArray()));
            var conditionRow = Row.CreateRow(builder, num, Row.CreateAstColValVector(builder, astConditionColVector.ToArray()));

            // The request names the bare service constant, while logging and sending use the
            // prefixed reqName.
            var request = Request.CreateRequest(builder, builder.CreateString(SvcDedicatedPoolFrozenQuery), requestRow, conditionRow);

            var rootData = RootData.CreateRootData(builder, TransData.Request, request.Value);
            builder.Finish(rootData.Value);
            //转Base64，方便在C#使用
            string requestStr = Convert.ToBase64String(builder.DataBuffer.ToSizedArray());
            // The decoded form is built only for the info log; the Base64 string itself is what
            // gets sent.
            string decodeRequestStr = SecuritiesLendingHelper.DecodeFlatbufferRequest(requestStr);
            WHelper.AppendEventLog(LogLevel.Info, "Info of send " + reqName + ": " + decodeRequestStr);

            // The query runs inside the expire-limit DoFunc; the lambda writes into the captured
            // result, and that captured variable is what the method returns after DoFunc
            // completes.
            await _AgreeMarginExpireLimtFunc.DoFunc(null, async () =>
            {
                try
                {
                    result.retVal = await ZJZHQuerySecuritiesAsync(reqName, requestStr, orgAcctType, orgAcct);
                }
                catch (CATSBizManager_CSharp.CATSBizException ex)
                {
                    // On failure result is replaced entirely, so the -1 code and message replace
                    // the empty list set before the call.
                    result = new CRetVal<List<ExpireManageInputViewModel>>
                    {
                        nRetCode = -1,
                        sErrorMsg = ex.ToString()
                    };
                    WHelper.AppendEventLog(WCATSWPF.Const.LogLevel.Error, "Biz  QueryAgreeMarginMonitorInfo " + result.sErrorMsg);
                }
                return result.retVal;
            });

            // On success nRetCode and sErrorMsg keep their initial values and retVal holds the
            // rows from ZJZHQuerySecuritiesAsync.
            return result;
        }

        /// <summary>
        /// 查询信用可借
        /// </summary>
        /// <param name="acctType"></param>
        /// <param name="agreeMode">约券方式:空字符串-全部, 4-线下线上,空-线下, 1-线下,5-休市期间换券( 和1一样) ,3-线上,2-库内, 6-线下省心约券委托</param>
        /// <param name="miniPeriod">最小期限，单位天</param>
        /// <param name="maxPeriod">最大期限，单位天</param>
        /// <returns></returns>
        public static async Task<CRetVal<List<ContractVoucherInputViewModel>>> QueryCreditAgreeMarginSecu(string acctType, string acct,
            bool isRecommand, bool isDetail, string agreeMode, string exchange, string symbol, int minPeriod, int maxPeriod, string fareWay = "")
        {
            // The service and condition columns depend on the mode chosen below, and the exchange
            // and symbol are normalized the same way as in the fee-rate query.
            string szSvcName = string.Empty;
            string reqName = string.Empty;

            // When the symbol still yields an exchange code after being stripped, that code
            // overrides the exchange passed in.
            if (!string.IsNullOrEmpty(symbol))
            {
                symbol = WHelper.RipExchange(symbol);
                var exchangeCode = WHelper.ExtractExchange(symbol);
                if (!string.IsNullOrEmpty(exchangeCode))
                {
                    exchange = exchangeCode;
                }
            }
                        //0 无限制
            //1：按融入期限由长至短排序
            //2：按年化费率由低到高排序（融入费率排序）
            //3：按评分排序（推荐标的查询)
            //4：按费率排序推荐标的查询(委托项)
            string queryMode = string.Empty;
            if (isDetail)
            {
                queryMode = isRecommand ? "4" : "1"; 
            }
            else
            {
                if (isRecommand)
                {
                    queryMode = "3";
                }
                else
                {
                    queryMode = minPeriod > 0 || maxPeriod > 0 ? "2" : "0";
                }
            }
            // Modes "3" and "4" each have their own recommend service; modes "0", "1" and "2" all
            // go to the available-pool query, which receives the mode as QueryMode.
            if (queryMode == "3")
            {
                szSvcName = SvcRecommendSecuListQuerysum;
                reqName = GetAgreeMarginServiceReqName(SvcRecommendSecuListQuerysum);
            }
            else if (queryMode == "4")
            {
                szSvcName = SvcRecommendSecuListQueryorderby;
                reqName = GetAgreeMarginServiceReqName(SvcRecommendSecuListQueryorderby);
            }
            else
            {
                szSvcName = SvcAvailablepoolCatsQuery;
                reqName = GetAgreeMarginServiceReqName(SvcAvailablepoolCatsQuery);
            }
            CRetVal<List<ContractVoucherInputViewModel>> result = new CRetVal<List<ContractVoucherInputViewModel>>();
            result.retVal = new List<ContractVoucherInputViewModel>();
            string orgAcctType = acctType;
            string orgAcct = acct;
            FlatBufferBuilder builder = new FlatBufferBuilder(1024);
            // Blank exchange becomes "" here (not "*" as in the monitor query), "0" becomes "2",
            // and any other value is kept.
            var ex = exchange.IsNullOrEmptyOrWhiteSpace() ? "" : string.Equals("0", exchange) ? "2" : exchange;
            var astRowColVal = SetAgreeMarginCommonParam(acctType, acct, builder);
            List<Offset<ColVal>> astConditionColVector = new List<Offset<ColVal>>();
            // Only the available-pool query sends FundAccount and QueryMode; the sum query sends
            // just the terms, and the orderby query sends neither. A zero period is sent as "", so
            // minPeriod 7 and maxPeriod 0 give MinTerm "7", MaxTerm "" and mode "2".
            if (szSvcName == SvcAvailablepoolCatsQuery)
            {
                var fundAccount = SecuritiesLendingHelper.GetFundAcctInfo(acctType, acct)?.FundAccount;
                astConditionColVector.Add(ColVal.CreateColVal(builder, builder.CreateString("FundAccount"), builder.CreateString(fundAccount??"")));
                astConditionColVector.Add(ColVal.CreateColVal(builder, builder.CreateString("QueryMode"), builder.CreateString(queryMode)));
                astConditionColVector.Add(ColVal.CreateColVal(builder, builder.CreateString("MaxTerm"), builder.CreateString(maxPeriod == 0 ? "" : maxPeriod.ToString())));
                astConditionColVector.Add(ColVal.CreateColVal(builder, builder.CreateString("MinTerm"), builder.CreateString(minPeriod == 0 ? "" : minPeriod.ToString())));
            }
            else if (szSvcName == SvcRecommendSecuListQuerysum)
            {
                astConditionColVector.Add(ColVal.CreateColVal(builder, builder.CreateString("MaxTerm"), builder.CreateString(maxPeriod == 0 ? "" : maxPeriod.ToString())));
                astConditionColVector.Add(ColVal.CreateColVal(builder, builder.CreateString("MinTerm"), builder.CreateString(minPeriod == 0 ? "" : minPeriod.ToString())));
            }
            // Every service gets BusiCode, ExchangeType and StockCode, with blank agreeMode or
            // symbol sent as empty strings.
            astConditionColVector.AddRange(new Offset<ColVal>[]
            {
                ColVal.CreateColVal(builder, builder.CreateString("BusiCode"), builder.CreateString(string.IsNullOrWhiteSpace(agreeMode) ? string.Empty : agreeMode)),
                ColVal.CreateColVal(builder, builder.CreateString("ExchangeType"), builder.CreateString(ex)),
                ColVal.CreateColVal(builder, builder.CreateString("StockCode"), builder.CreateString(string.IsNullOrWhiteSpace(symbol) ? string.Empty : symbol))
            });
            // FareWay is added only when it is non-blank, so the inner blank check never picks its
            // "" branch.
            if (!string.IsNullOrWhiteSpace(fareWay))
            {
                astConditionColVector.Add(ColVal.CreateColVal(builder, builder.CreateString("FareWay"), builder.CreateString(string.IsNullOrWhiteSpace(fareWay) ? "" : fareWay))); 
            }

            int num = 0;
            // As in the monitor query, both rows use index 0 and share the builder that produced
            // every offset in them.
            var requestRow = Row.CreateRow(builder, num, Row.CreateAstColValVector(builder, astRowColVal.ToArray()));
            var conditionRow = Row.CreateRow(builder, num, Row.CreateAstColValVector(builder, astConditionColVector.ToArray()));

            // Unlike the monitor query, the request is named by the service chosen from the mode,
            // and that same name is passed on to the send step.
            var request = Request.CreateRequest(builder, builder.CreateString(szSvcName), requestRow, conditionRow);
            var rootData = RootData.CreateRootData(builder, TransData.Request, request.Value);
            builder.Finish(rootData.Value);
            //转Base64，方便在C#使用
            string requestStr = Convert.ToBase64String(builder.DataBuffer.ToSizedArray());
            string decodeRequestStr = SecuritiesLendingHelper.DecodeFlatbufferRequest(requestStr);
            WHelper.AppendEventLog(LogLevel.Info, "Info of send " + szSvcName + ": " + decodeRequestStr);

            // Detail queries go through their own limiter; others share _AgreeMarginSecuLimtFunc,
            // so the two kinds do not hold each other back.
            await (isDetail ? _AgreeMarginSecuLimtFuncOfDetail : _AgreeMarginSecuLimtFunc).DoFunc(null, async () =>
            {
                try
                {
                    // The rows come as ContractVoucherInputViewModel, mapped by the service name.
                    result = new CRetVal<List<ContractVoucherInputViewModel>> { retVal = await ZJZHQuerySecuritiesAsync(reqName, requestStr, orgAcctType, orgAcct, szSvcName) };
                }
                catch (CATSBizManager_CSharp.CATSBizException cex)
                {
                    // A CATSBizException replaces result with a -1 code and message; other
                    // exception types are not caught here.
                    result = new CRetVal<List<ContractVoucherInputViewModel>>
                    {
                        nRetCode = -1,
                        sErrorMsg = cex.ToString()
                    };
                    WHelper.AppendEventLog(WCATSWPF.Const.LogLevel.Error, "Biz  QueryCreditAgreeMarginSecu " + result.sErrorMsg);
                }
                return result.retVal;
            });

            // Returns whatever the lambda last stored; on success only retVal is set on a new
            // object, so nRetCode and sErrorMsg are left at their defaults.
            return result;
        }


        /// <summary>
        /// 查询计息费率
        /// </summary>
        /// <param name="acctType"></param>
        /// <param name="acct"></param>
        /// <param name="exchangeType"></param>
        /// <param name="stockCode"></param>
        /// <param name="busiCode"></param>
        /// <param name="termInDays"></param>
        /// <returns></returns>
        public static async Task<CRetVal<ContractVoucherInputViewModel>> QueryCreditAgreeMarginFeeRate(string acctType, string acct, string exchange, string symbol, string busi_code, int sl_days, string compactno = "")
        {
            // Strips the exchange from the symbol and lets any code still found override exchange,
            // the same normalization as in QueryCreditAgreeMarginSecu.
            if (!string.IsNullOrEmpty(symbol))
            {
                symbol = WHelper.RipExchange(symbol);
                var exchangeCode = WHelper.ExtractExchange(symbol);
                if (!string.IsNullOrEmpty(exchangeCode))
                {
                    exchange = exchangeCode;
                }
            }
            // The rates come from the pricing query, which takes busi_code as it is.
            return await GetComboQuoteByComboNameAsync(acctType, acct, symbol, exchange, sl_days, busi_code, compactno);
        }

        /// <summary>
        /// 查询投资者特约定价策略二级报价预约费率
        /// </summary>
        /// <param name="acctType"></param>
        /// <param name="acct"></param>
        /// <param name="fundAccount"></param>
        /// <param name="stockCode"></param>
        /// <param name="exchangeType"></param>
        /// <param name="termInDays"></param>
        /// <param name="busiCode"></param>
        /// <param name="pricingType"></param>
        /// <param name="bidFeeRate"></param>
        /// <returns></returns>
        public static Task<CRetVal<TPricingStrategyBidPreRateQueryViewModel>> QueryTPricingStrategyBidPreRate(string acctType, string acct,
            string fundAccount, string stockCode, string exchangeType, string termInDays, string busiCode, string pricingType, string bidFeeRate)
        {
            // Pure forwarding, but in a different argument order: stockCode and exchangeType come
            // before fundAccount, so swapping parameters here would send wrong values without a
            // compile error.
            return GetTradingBidPreRateAsync(acctType, acct, stockCode, exchangeType, fundAccount, termInDays, busiCode, pricingType, bidFeeRate);
        }
        #endregion
        #endregion
    }
}
