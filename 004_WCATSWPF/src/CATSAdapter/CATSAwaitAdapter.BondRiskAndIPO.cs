/*
 * Wraps calls into the CATS business layer as tasks that resolve to CRetVal results, so callers
 * await a code, a message and a payload instead of handling callbacks. SubCashDelta serializes a
 * FlatBuffer request, base64-encodes it and awaits CATSUtilityAdapter.QueryTradeFlatBuffer. The
 * other methods hand a lambda to the account or inner manager of the CATSBizManager singleton and
 * complete a TaskCompletionSource from it. Some of those waits are bounded by Helpers.WithTimeout
 * at five or ten seconds, and others wait for the callback with no bound. Caught failures become
 * E_CATSCOMMON_ERROR results logged through WHelper.AppendEventLog, and InterestRateQuery must
 * translate and log in the account before it queries.
 */
using CATSBizManager_CSharp;
using FlatBuffers = Google.FlatBuffers;
using protocol;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.FinancingMargin;

namespace WCATSWPF.CATSAdapter
{
    // Requests a value from the Biz async model
    internal static partial class CATSAwaitAdapter
    {
        /// <summary>
        /// 查询申报/预置的Delta之和是否基本满足基金替代节省现金冻结的要求
        /// </summary>
        /// <param name="etfSymbol"></param>
        /// <returns></returns>
        public static async Task<CRetVal<string>> SubCashDelta(string etfSymbol)
        {
            // path is both the route handed to QueryTradeFlatBuffer and the tag written in the
            // send log below.
            var path = SvcIndexCalcSubCashDelta;
            // Only the failure branches and the catch assign to this result, so a successful call
            // returns it as its constructor leaves it and no string payload is ever filled in.
            var retVal = new CRetVal<string>();
            try
            {
                // 1024 is only the starting size; FlatBufferBuilder grows its buffer when the
                // request needs more room.
                var builder = new FlatBuffers.FlatBufferBuilder(1024);
                // A null symbol is written as an empty string. The string is created while the
                // arguments are evaluated, so it is in the buffer before the table starts, as
                // FlatBuffers requires.
                var req = protocol.FB_SubIopvCashDeltaRequest.CreateFB_SubIopvCashDeltaRequest(builder,
                    builder.CreateString(etfSymbol == null ? "" : etfSymbol)
                    );
                // Finish writes the root offset; without it the bytes taken below would not read
                // back as a root FB_SubIopvCashDeltaRequest.
                builder.Finish(req.Value);
                // ToSizedArray copies only the used part of the builder's buffer, not the whole
                // backing array.
                var buf = builder.DataBuffer.ToSizedArray();
                // The binary request travels as base64 text, which is the form passed as the
                // request argument below.
                var reqStr = Convert.ToBase64String(buf);

                WHelper.AppendEventLog(LogLevel.Info, " Info of send " + path + ": " + etfSymbol);

                // Awaits the round trip through the CATSBizManager singleton. cret carries the
                // transport code and message, and on success the response bytes in cret.retVal.
                var cret = await CATSUtilityAdapter.QueryTradeFlatBuffer(path, reqStr,
                     CATSBizManager.GetInstance(), 10);
                // Failure is checked at two levels: first the transport code here, then the code
                // inside the decoded response.
                if (cret.nRetCode != (int)ECATSCommonErrorCode.E_CATSCOMMON_SUCCESS)
                {
                    retVal.nRetCode = cret.nRetCode;
                    retVal.sErrorMsg = cret.sErrorMsg;
                }
                else
                {
                    // The response bytes are read in place as an FB_SubIopvCashDeltaResponse root;
                    // only Retcode and Message are used.
                    var rsp = protocol.FB_SubIopvCashDeltaResponse.GetRootAsFB_SubIopvCashDeltaResponse(cret.retVal);
                    // On a success Retcode nothing is copied, so the caller sees the result as it
                    // was constructed above.
                    if (rsp.Retcode != (int)ECATSCommonErrorCode.E_CATSCOMMON_SUCCESS)
                    {
                        retVal.nRetCode = rsp.Retcode;
                        retVal.sErrorMsg = rsp.Message;

                    }

                }

            }
            catch (Exception e)
            {
                // Any exception thrown while building, sending or decoding becomes
                // E_CATSCOMMON_ERROR, with the full exception text as the message and in the log.
                retVal.nRetCode = (int)ECATSCommonErrorCode.E_CATSCOMMON_ERROR;
                retVal.sErrorMsg = e.ToString();
                WHelper.AppendEventLog(LogLevel.Error, "SubCashDelta, " + retVal.sErrorMsg);
            }
            return retVal;
        }

        /// <summary>
        /// 【限制权限模式】【FC】通过接口46651,查询转账可用余额(转账可用余额 是指所有客户可转账至普通账户的可用金额。资金账户持有担保品外的）
        /// </summary>
        /// <param name="acctType">新协议登录账户类型(新协议登录账户类型 0:上海A股普通 1:深圳A股普通 2:上海B股普通 3:深圳B股普通 100:上海A股信用帐户 101:深圳A股信用帐户)必填</param>
        /// <param name="acct">新协议登录账号(新协议登录账号 当且仅当此值为空时接口读取模块的缓存查询,查询的也是这个客户的缓存数据)必填</param>
        /// <returns></returns>
        public static async Task<CRetVal<List<SYTAVOAvailableFunds>>> QueryTransferAmount(string acctType, string acct)
        {
            // Bridges the manager's callback to an awaitable task. TrySetResult is used on every
            // path, so whichever of the callback or an error branch completes the task first wins,
            // and later attempts are ignored.
            TaskCompletionSource<CRetVal<List<SYTAVOAvailableFunds>>> tcs = new TaskCompletionSource<CRetVal<List<SYTAVOAvailableFunds>>>();

            try
            {
                // The callback may run after this method has already returned; its TrySetResult
                // then has no effect. Exceptions other than the two caught below escape and fault
                // the returned task.
                CATSBizManager.GetInstance().GetCatsAcctManager().QueryTransferAmount(acctType, acct, (ret) =>
                {
                    tcs.TrySetResult(ret);
                });

                // Bounds the wait at five seconds; a TimeoutException leaving this await is
                // handled by the first catch below.
                var result = await Helpers.WithTimeout(tcs.Task, TimeSpan.FromSeconds(5), "Time out");

                return result;
            }
            catch (TimeoutException)
            {
                // A timeout yields an empty list rather than null, so on this path callers can
                // iterate retVal without a null check.
                var retValError = new CRetVal<List<SYTAVOAvailableFunds>>()
                {
                    nRetCode = (int)ECATSCommonErrorCode.E_CATSCOMMON_ERROR,
                    sErrorMsg = "time out",
                    retVal = new List<SYTAVOAvailableFunds>()
                };
                WHelper.AppendEventLog(LogLevel.Error, "Biz QueryTransferAmount " + retValError.sErrorMsg);
                // Completes the task with the error. If the callback got there first, this call
                // does nothing and the callback's result is what gets returned.
                tcs.TrySetResult(retValError);
            }
            catch (CATSBizException ex)
            {
                // On CATSBizException retVal is left unassigned, unlike the timeout branch above,
                // which sets an empty list.
                var retValError = new CRetVal<List<SYTAVOAvailableFunds>>()
                {
                    nRetCode = (int)ECATSCommonErrorCode.E_CATSCOMMON_ERROR,
                    sErrorMsg = ex.ToString()
                };
                WHelper.AppendEventLog(LogLevel.Error, "Biz QueryTransferAmount " + retValError.sErrorMsg);
                tcs.TrySetResult(retValError);
            }

            // Either catch branch has completed the task by this point, so Result returns at once
            // without blocking.
            return tcs.Task.Result;
        }

        /// <summary>
        /// 客户查询签署协议接口 【财富账户适当性相关】
        /// 46400: Query
        /// </summary>
        /// <param name="onlyLatest">是否查询最新版本(是否查询最新版本非空值:是否查询最新版本 1:是 2:否)必填</param>
        /// <returns></returns>
        public static async Task<CRetVal<List<AgreementVersionInfo>>> QueryAgreementVersion(string onlyLatest)
        {
            // Same bridge as QueryTransferAmount: a five-second bound, and TrySetResult so that a
            // late callback is ignored.
            TaskCompletionSource<CRetVal<List<AgreementVersionInfo>>> tcs = new TaskCompletionSource<CRetVal<List<AgreementVersionInfo>>>();

            try
            {
                // onlyLatest is passed through unchanged; its value is not checked here.
                CATSBizManager.GetInstance().GetCatsAcctManager().QueryAgreementVersion(onlyLatest, (ret) =>
                {
                    tcs.TrySetResult(ret);
                });

                var result = await Helpers.WithTimeout(tcs.Task, TimeSpan.FromSeconds(5), "Time out");

                return result;
            }
            catch (TimeoutException)
            {
                // The timeout result holds an empty list, while the CATSBizException branch below
                // leaves retVal unassigned.
                var retValError = new CRetVal<List<AgreementVersionInfo>>()
                {
                    nRetCode = (int)ECATSCommonErrorCode.E_CATSCOMMON_ERROR,
                    sErrorMsg = "time out",
                    retVal = new List<AgreementVersionInfo>()
                };
                WHelper.AppendEventLog(LogLevel.Error, "Biz QueryAgreementVersion " + retValError.sErrorMsg);
                tcs.TrySetResult(retValError);
            }
            catch (CATSBizException ex)
            {
                var retValError = new CRetVal<List<AgreementVersionInfo>>()
                {
                    nRetCode = (int)ECATSCommonErrorCode.E_CATSCOMMON_ERROR,
                    sErrorMsg = ex.ToString()
                };
                WHelper.AppendEventLog(LogLevel.Error, "Biz QueryAgreementVersion " + retValError.sErrorMsg);
                tcs.TrySetResult(retValError);
            }

            // The task is already complete from either catch branch, so Result does not block
            // here.
            return tcs.Task.Result;
        }

        /// <summary>
        /// 【FC】保存客户签署协议记录接口 【财富账户适当性相关】
        /// 46401: Save
        /// </summary>
        /// <param name="agreementVersion">协议版本(协议版本|用于判定两边协议 目前接受签约的版本是否一致)必填</param>
        /// <param name="clientVersion">接受的协议版本(接受的协议版本|终端认为接受的协议版本)必填</param>
        /// <param name="serverVersion">协议缓存的版本(协议缓存的版本|CATS服务端此时认为的意义下的适当性协议版本)必填</param>
        /// <returns></returns>
        public static async Task<CRetVal<string>> SaveAgreementVersion(string agreementVersion, string clientVersion, string serverVersion)
        {
            // Unlike the queries above, this save has no timeout. The returned task stays pending
            // until the callback runs or the catch fills it.
            TaskCompletionSource<CRetVal<string>> tcs = new TaskCompletionSource<CRetVal<string>>();

            try
            {
                // The public IP and port and the local IP and MAC (joined with "|") are gathered
                // first. If either helper returns null, the matching arguments become null through
                // the ?. operator.
                var ipAndPort = WHelper.GetInternetIPAndPort();
                var localIpAndMac = WHelper.GetLocalIPAndMac("|");
                // After the three versions the arguments are the local IP, the public IP and then
                // the MAC, taken as Item1, Item1 and Item2 of the two tuples.
                CATSBizManager.GetInstance().GetCatsAcctManager().SaveAgreementVersion(agreementVersion, clientVersion, serverVersion,
                     localIpAndMac?.Item1, ipAndPort?.Item1, localIpAndMac?.Item2, (ret) =>
                     {
                         tcs.TrySetResult(ret);
                     });
            }
            catch (CATSBizException ex)
            {
                // A CATSBizException thrown by the manager completes the task at once, with an
                // empty-string payload.
                var retValError = new CRetVal<string>()
                {
                    nRetCode = (int)ECATSCommonErrorCode.E_CATSCOMMON_ERROR,
                    sErrorMsg = ex.ToString(),
                    retVal = ""
                };
                WHelper.AppendEventLog(LogLevel.Error, "Biz SaveAgreementVersion " + retValError.sErrorMsg);
                tcs.TrySetResult(retValError);
            }

            // Awaits either the callback's result or the error set above; nothing here limits how
            // long that takes.
            return await tcs.Task;
        }

        /// <summary>
        /// 【FC】二级转托管 -D02
        /// 46038-FC: Call Shanghai with 10093, shareTransferFieldReq
        /// Response: OrderId of ShareTransfer
        /// </summary>
        public static async Task<CRetVal<string>> ShareTransfer(ShareTransferFieldReq shareTransferFieldReq)
        {
            // No timeout: the task completes only when the manager's callback or the catch below
            // sets it.
            TaskCompletionSource<CRetVal<string>> tcs = new TaskCompletionSource<CRetVal<string>>();

            try
            {
                // The request object is passed as is and is not checked here. Exceptions other
                // than CATSBizException fault the returned task.
                CATSBizManager.GetInstance().GetCatsAcctManager().ShareTransfer(shareTransferFieldReq, (ret) =>
                {
                    tcs.TrySetResult(ret);
                });
            }
            catch (CATSBizException ex)
            {
                // On CATSBizException the payload is an empty string, matching
                // SaveAgreementVersion.
                var retValError = new CRetVal<string>()
                {
                    nRetCode = (int)ECATSCommonErrorCode.E_CATSCOMMON_ERROR,
                    sErrorMsg = ex.ToString(),
                    retVal = ""
                };
                WHelper.AppendEventLog(LogLevel.Error, "Biz ShareTransfer " + retValError.sErrorMsg);
                tcs.TrySetResult(retValError);
            }

            return await tcs.Task;
        }

        /// <summary>
        /// 【FC】股票、基金指定交易以及撤销指定交易、互联互通指定查询席位信息查询 】
        /// e900p_optSeat
        /// </summary>
        /// <param name="acctType"></param>
        /// <param name="acct"></param>
        /// <param name="symbol"></param>
        /// <returns></returns>
        public static async Task<CRetVal<StockSeatInfo>> GetStockSeatInfo(string acctType, string acct, string symbol)
        {
            // No timeout on this wait. The error branch returns a null payload, so callers must
            // check nRetCode before they use retVal.
            TaskCompletionSource<CRetVal<StockSeatInfo>> tcs = new TaskCompletionSource<CRetVal<StockSeatInfo>>();

            try
            {
                // acctType, acct and symbol go to the account manager unchanged.
                CATSBizManager.GetInstance().GetCatsAcctManager().GetStockSeatInfo(acctType, acct, symbol, (ret) =>
                {
                    tcs.TrySetResult(ret);
                });
            }
            catch (CATSBizException ex)
            {
                var retValError = new CRetVal<StockSeatInfo>()
                {
                    nRetCode = (int)ECATSCommonErrorCode.E_CATSCOMMON_ERROR,
                    sErrorMsg = ex.ToString(),
                    retVal = null
                };
                WHelper.AppendEventLog(LogLevel.Error, "Biz GetStockSeatInfo " + retValError.sErrorMsg);
                tcs.TrySetResult(retValError);
            }

            return await tcs.Task;
        }


        /// <summary>
        /// 【FC】客户风评查询接口
        /// </summary>
        /// <param name="acctType"></param>
        /// <param name="acct"></param>
        /// <returns></returns>
        public static async Task<CRetVal<CustomerRiskInfo>> GetCustomerAppropriatenessEval(string acctType, string acct)
        {
            // The same unbounded bridge as GetStockSeatInfo, also with a null payload on
            // CATSBizException.
            TaskCompletionSource<CRetVal<CustomerRiskInfo>> tcs = new TaskCompletionSource<CRetVal<CustomerRiskInfo>>();

            try
            {
                CATSBizManager.GetInstance().GetCatsAcctManager().GetCustomerAppropriatenessEval(acctType, acct, (ret) =>
                {
                    tcs.TrySetResult(ret);
                });
            }
            catch (CATSBizException ex)
            {
                var retValError = new CRetVal<CustomerRiskInfo>()
                {
                    nRetCode = (int)ECATSCommonErrorCode.E_CATSCOMMON_ERROR,
                    sErrorMsg = ex.ToString(),
                    retVal = null
                };
                WHelper.AppendEventLog(LogLevel.Error, "Biz GetCustomerAppropriatenessEval " + retValError.sErrorMsg);
                tcs.TrySetResult(retValError);
            }

            return await tcs.Task;
        }

        /// <summary>
        /// 【限制权限模式】【FC】新股申购上限查询接口
        /// </summary>
        /// <param name="acctType"></param>
        /// <param name="acct"></param>
        /// <param name="exchange"></param>
        /// <returns></returns>
        public static Task<CRetVal<List<IPOQtyItem>>> IPOQtyQuery(string acctType, string acct, string exchange)
        {
            // Not async: the task of the TaskCompletionSource is returned directly. A
            // CATSBizException becomes an already-completed error task, while any other exception
            // is thrown to the caller synchronously instead of faulting a task.
            TaskCompletionSource<CRetVal<List<IPOQtyItem>>> tcs = new TaskCompletionSource<CRetVal<List<IPOQtyItem>>>();

            try
            {
                // No timeout; the returned task completes when the manager invokes the callback.
                CATSBizManager.GetInstance().GetCatsAcctManager().IPOQtyQuery(acctType, acct, exchange, (ret) =>
                {
                    tcs.TrySetResult(ret);
                });
            }
            catch (CATSBizException ex)
            {
                // The error payload is an empty list, so callers can iterate it without a null
                // check.
                var retValError = new CRetVal<List<IPOQtyItem>>()
                {
                    nRetCode = (int)ECATSCommonErrorCode.E_CATSCOMMON_ERROR,
                    sErrorMsg = ex.ToString(),
                    retVal = new List<IPOQtyItem>()
                };
                WHelper.AppendEventLog(LogLevel.Error, "Biz IPOQtyQuery " + retValError.sErrorMsg);
                tcs.TrySetResult(retValError);
            }

            return tcs.Task;
        }

        /// <summary>
        /// 【限制权限模式】【FC】CRMQueryCustomerNewSharesEquityQtyReq - 新股配售权益查询接口
        /// </summary>
        /// <param name="acctType"></param>
        /// <param name="acct"></param>
        /// <returns></returns>
        public static Task<CRetVal<List<NewSharesEquityQtyItem>>> QueryNewSharesEquityQty(string acctType, string acct)
        {
            // Not async, like IPOQtyQuery: a CATSBizException becomes a completed error task, and
            // other exceptions reach the caller directly.
            TaskCompletionSource<CRetVal<List<NewSharesEquityQtyItem>>> tcs = new TaskCompletionSource<CRetVal<List<NewSharesEquityQtyItem>>>();

            try
            {
                CATSBizManager.GetInstance().GetCatsAcctManager().QueryNewSharesEquityQty(acctType, acct, (ret) =>
                {
                    tcs.TrySetResult(ret);
                });
            }
            catch (CATSBizException ex)
            {
                var retValError = new CRetVal<List<NewSharesEquityQtyItem>>()
                {
                    nRetCode = (int)ECATSCommonErrorCode.E_CATSCOMMON_ERROR,
                    sErrorMsg = ex.ToString(),
                    retVal = new List<NewSharesEquityQtyItem>()
                };
                // The log entry for this method uses the IPOQtyQuery prefix.
                WHelper.AppendEventLog(LogLevel.Error, "Biz IPOQtyQuery " + retValError.sErrorMsg);
                tcs.TrySetResult(retValError);
            }

            return tcs.Task;
        }

        /// <summary>
        /// 【FC】查询用户现金价差设置 - 客户现金价差查询接口 -  UserCashPriceDifferenceReq
        /// </summary>
        /// <returns></returns>
        public static Task<CRetVal<Dictionary<string, Dictionary<string, List<PriceDiff>>>>> QueryPriceDiff()
        {
            // The result maps two levels of string keys to lists of PriceDiff; the error branch
            // returns an empty outer dictionary.
            TaskCompletionSource<CRetVal<Dictionary<string, Dictionary<string, List<PriceDiff>>>>> tcs = new TaskCompletionSource<CRetVal<Dictionary<string, Dictionary<string, List<PriceDiff>>>>>();

            try
            {
                // Goes through the inner manager rather than the account manager and takes no
                // arguments. As in the other non-async methods, there is no timeout.
                CATSBizManager.GetInstance().GetCatsInnerManager().QueryPriceDiff((ret) =>
                {
                    tcs.TrySetResult(ret);
                });
            }
            catch (CATSBizException ex)
            {
                var retValError = new CRetVal<Dictionary<string, Dictionary<string, List<PriceDiff>>>>()
                {
                    nRetCode = (int)ECATSCommonErrorCode.E_CATSCOMMON_ERROR,
                    sErrorMsg = ex.ToString(),
                    retVal = new Dictionary<string, Dictionary<string, List<PriceDiff>>>()
                };
                WHelper.AppendEventLog(LogLevel.Error, "Biz QueryPriceDiff " + retValError.sErrorMsg);
                tcs.TrySetResult(retValError);
            }

            return tcs.Task;
        }

        /// <summary>
        /// 【FC】CRMMessageConfirmReq-债券适当性风险提示信息确认接口
        /// </summary>
        /// <param name="acctType"></param>
        /// <param name="acct"></param>
        /// <param name="market"></param>
        /// <param name="stockAccount"></param>
        /// <param name="type">风险提示信息类型 -非空值:风险提示信息类型0后台自动产生的风险提示信息 1前端自动产生的风险提示信息</param>
        /// <param name="confirmResult"></param>
        /// <param name="content"></param>
        /// <returns>BondRiskConfirmRsp (CATSQueryInnerRspField)</returns>
        public static async Task<CRetVal<BondRiskConfirmRsp>> BondRiskConfirm(
            string acctType,
            string acct,
            string market,
            string stockAccount,
            int type,
            int confirmResult,
            string content)
        {
            // All seven arguments are copied into one request field; type and confirmResult are
            // passed as given, with no range check here.
            var requestField = new BondRiskConfirmReqField { acctType = acctType, acct = acct, market = market, stockAccount = stockAccount,
                type = type, confirmResult = confirmResult, content = content };

            // Same completion pattern as the account queries, but routed through the inner
            // manager.
            TaskCompletionSource<CRetVal<BondRiskConfirmRsp>> tcs = new TaskCompletionSource<CRetVal<BondRiskConfirmRsp>>();

            try
            {
                CATSBizManager.GetInstance().GetCatsInnerManager().BondRiskConfirm(requestField, (ret) =>
                {
                    tcs.TrySetResult(ret);
                });

                // The bound here is ten seconds, twice that of the account queries above.
                var result = await Helpers.WithTimeout(tcs.Task, TimeSpan.FromSeconds(10), "Time out");

                return result;
            }
            catch (TimeoutException)
            {
                var retValError = new CRetVal<BondRiskConfirmRsp>()
                {
                    nRetCode = (int)ECATSCommonErrorCode.E_CATSCOMMON_ERROR,
                    sErrorMsg = "time out",
                    retVal = new BondRiskConfirmRsp()
                };
                WHelper.AppendEventLog(LogLevel.Error, "Biz BondRiskConfirm " + retValError.sErrorMsg);
                // If the callback has already set the task, this call is ignored and the
                // callback's result is returned below.
                tcs.TrySetResult(retValError);
            }
            catch (CATSBizException ex)
            {
                // Both error branches return a new empty BondRiskConfirmRsp instead of null.
                var retValError = new CRetVal<BondRiskConfirmRsp>()
                {
                    nRetCode = (int)ECATSCommonErrorCode.E_CATSCOMMON_ERROR,
                    sErrorMsg = ex.ToString(),
                    retVal = new BondRiskConfirmRsp()
                };
                WHelper.AppendEventLog(LogLevel.Error, "Biz BondRiskConfirm " + retValError.sErrorMsg);
                tcs.TrySetResult(retValError);
            }

            // The task is complete after either catch, so Result returns without blocking.
            return tcs.Task.Result;
        }

        /// <summary>
        /// 【FC】CRMBondRiskCheckReq-债券适当性检查|市场行情按时效性做处理
        /// </summary>
        /// <param name="acctType"></param>
        /// <param name="acct"></param>
        /// <param name="market"></param>
        /// <param name="stockCode"></param>
        /// <param name="entrustPrice"></param>
        /// <returns></returns>
        public static async Task<CRetVal<BondRiskCheckRsp>> BondRiskCheck(
            string acctType,
            string acct,
            string market,
            string stockCode,
            float entrustPrice)
        {
            // entrustPrice is carried as a float in the request field, just as the caller passed
            // it.
            var requestField = new BondRiskCheckReqField { acctType = acctType, acct = acct, market = market, stockCode = stockCode, entrustPrice = entrustPrice };

            TaskCompletionSource<CRetVal<BondRiskCheckRsp>> tcs = new TaskCompletionSource<CRetVal<BondRiskCheckRsp>>();

            try
            {
                // Sent through the inner manager; the callback completes the task.
                CATSBizManager.GetInstance().GetCatsInnerManager().BondRiskCheck(requestField, (ret) =>
                {
                    tcs.TrySetResult(ret);
                });

                // The same ten-second bound as BondRiskConfirm.
                var result = await Helpers.WithTimeout(tcs.Task, TimeSpan.FromSeconds(10), "Time out");

                return result;
            }
            catch (TimeoutException)
            {
                var retValError = new CRetVal<BondRiskCheckRsp>()
                {
                    nRetCode = (int)ECATSCommonErrorCode.E_CATSCOMMON_ERROR,
                    sErrorMsg = "time out",
                    retVal = new BondRiskCheckRsp()
                };
                // Both error branches of this method log with the text BondRiskConfirm.
                WHelper.AppendEventLog(LogLevel.Error, "Biz BondRiskConfirm " + retValError.sErrorMsg);
                tcs.TrySetResult(retValError);
            }
            catch (CATSBizException ex)
            {
                var retValError = new CRetVal<BondRiskCheckRsp>()
                {
                    nRetCode = (int)ECATSCommonErrorCode.E_CATSCOMMON_ERROR,
                    sErrorMsg = ex.ToString(),
                    retVal = new BondRiskCheckRsp()
                };
                WHelper.AppendEventLog(LogLevel.Error, "Biz BondRiskConfirm " + retValError.sErrorMsg);
                tcs.TrySetResult(retValError);
            }

            // The task is complete after either catch, so Result does not block.
            return tcs.Task.Result;
        }

        /// <summary>
        /// 【FC】CRM融资融券利率查询
        /// 47366 (InterestRateQueryRequest) 
        /// </summary>
        /// <param name="acctType"></param>
        /// <param name="acct"></param>
        /// <returns></returns>
        public static async Task<CRetVal<InterestRateQueryResponseRsp>> InterestRateQuery(string acctType, string acct)
        {
            // The account is first translated and logged in. Its tuple supplies the account type
            // and account that replace the values the caller passed.
            var ret = await AgreeMarginAutoHSCreditAcctTradeLoginMng.AutoTranslateFastAcctToHSAndLogin(acctType, acct);
            if (ret.nRetCode == (int)ECATSCommonErrorCode.E_CATSCOMMON_SUCCESS)
            {
                // Item1 becomes the account type and Item2 the account for the rest of the method.
                acctType = ret.retVal.Item1;
                acct = ret.retVal.Item2;
            }
            else
            {
                // If that step fails, its code and message are returned with a null payload and no
                // rate query is sent.
                return new CRetVal<InterestRateQueryResponseRsp>()
                {
                    nRetCode = ret.nRetCode,
                    sErrorMsg = ret.sErrorMsg,
                    retVal = null
                };
            }

            // Apart from the translated account, every request field is fixed: an empty
            // wealth_account, compact_src and compact_type of 1, symbol "600030.SH" and
            // entrust_way "A".
            var requestField = new InterestRateQueryRequestReqField { acctType = acctType, acct = acct, wealth_account = "",
                compact_src = 1, compact_type = 1, symbol = "600030.SH", entrust_way = "A" };

            TaskCompletionSource<CRetVal<InterestRateQueryResponseRsp>> tcs = new TaskCompletionSource<CRetVal<InterestRateQueryResponseRsp>>();

            try
            {
                // The callback's ret is its own parameter, the rate query result, not the login
                // result above.
                CATSBizManager.GetInstance().GetCatsAcctManager().ExecuteInterestRateQuery(requestField, (ret) =>
                {
                    tcs.TrySetResult(ret);
                });

                // Ten-second bound. A timeout or a CATSBizException produces an empty
                // InterestRateQueryResponseRsp, whereas the login failure above produced null.
                var result = await Helpers.WithTimeout(tcs.Task, TimeSpan.FromSeconds(10), "InterestRateQuery time out");

                return result;
            }
            catch (TimeoutException)
            {
                var retValError = new CRetVal<InterestRateQueryResponseRsp>()
                {
                    nRetCode = (int)ECATSCommonErrorCode.E_CATSCOMMON_ERROR,
                    sErrorMsg = "time out",
                    retVal = new InterestRateQueryResponseRsp()
                };
                WHelper.AppendEventLog(LogLevel.Error, "Biz InterestRateQuery " + retValError.sErrorMsg);
                tcs.TrySetResult(retValError);
            }
            catch (CATSBizException ex)
            {
                var retValError = new CRetVal<InterestRateQueryResponseRsp>()
                {
                    nRetCode = (int)ECATSCommonErrorCode.E_CATSCOMMON_ERROR,
                    sErrorMsg = ex.ToString(),
                    retVal = new InterestRateQueryResponseRsp()
                };
                WHelper.AppendEventLog(LogLevel.Error, "Biz InterestRateQuery " + retValError.sErrorMsg);
                tcs.TrySetResult(retValError);
            }

            // Both catch branches have completed the task, so Result does not block.
            return tcs.Task.Result;
        }
    }
}
