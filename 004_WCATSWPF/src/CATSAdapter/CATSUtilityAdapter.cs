/*
 * Wraps callback-based CATS business-manager calls as Tasks that complete with a CRetVal. Each
 * async method creates a TaskCompletionSource and passes a T_CatsBizNotify callback that completes
 * it through TranslateRetVal. If the call throws CATSBizException, the method instead completes
 * the source at once with code -1. The two flat-buffer queries can also race an optional timeout
 * against the reply. GetUtilityServerResultByWellavexName builds on QueryFlatBuffer and decodes
 * the returned buffer into a single string, while Dummy returns nothing and reports its reply to
 * the response-time log.
 */
using CATSBizManager_CSharp;
using Google.FlatBuffers;
using System;
using System.Threading.Tasks;
using WCATSWPF.Const;
using WCATSWPF.Helper;

using static WCATSWPF.Common.Helpers;

namespace WCATSWPF.CATSAdapter
{
    public class CATSUtilityAdapter
    {
        /// <summary>
        /// 轉型進來前的 retVal 轉換成 轉型後的 retVal
        /// </summary>
        public static CRetVal<TTarget> TranslateRetVal<TOrigin, TTarget>(CRetVal<TOrigin> retValOrigin, Func<TOrigin, TTarget> func)
        {
            // Status fields are copied whatever the code, so an error result keeps its code,
            // message, arg and nId.
            var retValTarget = new CRetVal<TTarget>();
            retValTarget.nRetCode = retValOrigin.nRetCode;
            retValTarget.sErrorMsg = retValOrigin.sErrorMsg;
            retValTarget.arg = retValOrigin.arg;
            retValTarget.nId = retValOrigin.nId;

            // The payload is converted only on success, and for a nonzero code or a null func,
            // retVal stays at TTarget's default. Example: an origin with nRetCode 5 yields a
            // target with nRetCode 5 and a default retVal.
            if (retValOrigin.nRetCode == 0 && func != null)
            {
                retValTarget.retVal = func(retValOrigin.retVal);
            }

            return retValTarget;
        }
        /// <summary>
        /// 往CATS送假封包
        /// </summary>
        public static void Dummy()
        {
            try
            {
                // The reply's retVal is passed to the response-time log with an empty note on
                // success. On failure the note is the code in brackets followed by the message,
                // such as "[3]" plus the error text.
                CATSBizManager.GetInstance().GetCatsInnerManager().Dummy(
                    new T_CatsBizNotify<double>(
                        (CRetVal<double> ret) =>
                        {
                            ResponseTimeStatisLogHelper.GetInstance().DummyElapse(ret.retVal,
                                ret.nRetCode == 0 ? string.Empty : $"[{ret.nRetCode}]{ret.sErrorMsg}");
                        }));
            }
            catch (CATSBizException e)
            {
                // Only CATSBizException is caught and logged here, and nothing is returned, so the
                // caller gets no sign of the failure.
                WHelper.AppendEventLog(LogLevel.Error, "Dummy Exception: " + e.ErrorMsg);
            }
        }

        /// <summary>
        /// 重新載入持倉資料
        /// </summary>
        /// <returns>回傳結果型別：介接CATSBizManager</returns>
        public static Task<CRetVal<bool>> RefreshPosition(string acctType, string acct)
        {
            // Bridges the callback to a Task, using TrySetResult so that only the first completion
            // counts and any later one is ignored instead of throwing.
            TaskCompletionSource<CRetVal<bool>> tcs = new TaskCompletionSource<CRetVal<bool>>();
            try
            {
                CATSBizManager
                    .GetInstance()
                    .GetCatsTrdManager()
                    .RefreshPosition(acctType, acct,
                    new T_CatsBizNotify<bool>(
                        ret =>
                        {
                            // The source is created with default options, so an awaiting
                            // continuation may run inline on the thread that invokes this
                            // callback.
                            tcs.TrySetResult(TranslateRetVal(ret, x => x));
                        }));
            }
            catch (CATSBizException e)
            {
                // A synchronous failure completes the task at once with -1 and retVal false, so
                // awaiting callers see an error result rather than an exception.
                var ret = new CRetVal<bool>
                {
                    nRetCode = -1,
                    sErrorMsg = e.ToString(),
                    retVal = false
                };

                WHelper.AppendEventLog(LogLevel.Error, ("Biz RefreshPosition " + ret.sErrorMsg));

                tcs.TrySetResult(ret);
            }
            return tcs.Task;
        }

        /// <summary>
        /// 使用CATS FlatBuffers 相關 API 查詢資料
        /// </summary>
        /// <returns>ByteBuffer 型態的回傳結果</returns>
        public static Task<CRetVal<ByteBuffer>> QueryFlatBuffer(string reqName, string reqParam, CATSBizManager bizMng = null, int TimeoutSecond = 0)
        {
            // Callers that name no manager query through the program's own one.
            bizMng ??= CATSBizManager.GetInstance();
            TaskCompletionSource<CRetVal<ByteBuffer>> tcs = new TaskCompletionSource<CRetVal<ByteBuffer>>();
            try
            {
                bizMng
                    .GetFlatBuffersManager()
                    .QueryFlatBuffersData(reqName, reqParam,
                    new T_CatsBizNotify<ByteBuffer>(
                        x =>
                        {
                            tcs.TrySetResult(TranslateRetVal(x, resp => resp));
                        }));

            }
            catch (CATSBizException e)
            {
                var ret = new CRetVal<ByteBuffer>
                {
                    nRetCode = -1,
                    sErrorMsg = e.ToString()
                };

                WHelper.AppendEventLog(LogLevel.Error, ("Utility QueryFlatBuffer " + ret.sErrorMsg));

                tcs.TrySetResult(ret);
            }

            // With TimeoutSecond at 0 or below, the task waits only for the reply. Otherwise the
            // timeout action completes the same source with -1 and a message such as "Timeout
            // 5sec" for 5. Whichever of the reply or the timeout comes first decides the result,
            // because the later TrySetResult does nothing.
            if (TimeoutSecond > 0)
            {
                Action timeoutAction = () =>
                {
                    var rett = new CRetVal<ByteBuffer>
                    {
                        nRetCode = -1,
                        sErrorMsg = $"Timeout {TimeoutSecond}sec"
                    };
                    WHelper.AppendEventLog(LogLevel.Error, ("Utility QueryFlatBuffer " + rett.sErrorMsg));
                    tcs.TrySetResult(rett);

                };
                return Common.Helpers.WithTimeout(tcs.Task, TimeSpan.FromSeconds(TimeoutSecond), timeoutAction);
            }
            else
            {
                return tcs.Task;
            }
        }
        /// <summary>
        /// Follows the same flow as QueryFlatBuffer but goes through QueryTradeFlatBuffersData.
        /// bizMng has no default here, so callers must pass a manager.
        /// </summary>
        public static Task<CRetVal<ByteBuffer>> QueryTradeFlatBuffer(string reqName, string reqParam, CATSBizManager bizMng, int TimeoutSecond = 0)
        {
            TaskCompletionSource<CRetVal<ByteBuffer>> tcs = new TaskCompletionSource<CRetVal<ByteBuffer>>();
            try
            {
                bizMng
                    .GetFlatBuffersManager()
                    .QueryTradeFlatBuffersData(reqName, reqParam,
                    new T_CatsBizNotify<ByteBuffer>(
                        x =>
                        {
                            tcs.TrySetResult(TranslateRetVal(x, resp => resp));
                        }));

            }
            catch (CATSBizException e)
            {
                var ret = new CRetVal<ByteBuffer>
                {
                    nRetCode = -1,
                    sErrorMsg = e.ToString()
                };

                WHelper.AppendEventLog(LogLevel.Error, ("Utility QueryTradeFlatBuffer " + ret.sErrorMsg));

                tcs.TrySetResult(ret);
            }

            // Timeout handling matches QueryFlatBuffer: a value of 0 or below waits only for the
            // reply, and a positive value races the reply against the timeout.
            if (TimeoutSecond > 0)
            {
                Action timeoutAction = () =>
                {
                    var rett = new CRetVal<ByteBuffer>
                    {
                        nRetCode = -1,
                        sErrorMsg = $"Timeout {TimeoutSecond}sec"
                    };
                    WHelper.AppendEventLog(LogLevel.Error, ("Utility QueryFlatBuffer " + rett.sErrorMsg));
                    tcs.TrySetResult(rett);

                };
                return Common.Helpers.WithTimeout(tcs.Task, TimeSpan.FromSeconds(TimeoutSecond), timeoutAction);
            }
            else
            {
                return tcs.Task;
            }
        }
        /// <summary>
        /// 銀行轉帳
        /// </summary>
        public static Task<CRetVal<string>> BankTransfer(BankTransferReqField field, CATSBizManager bizMng)
        {
            // On success the reply string passes through unchanged, and a thrown CATSBizException
            // becomes -1 with the exception text. There is no timeout, so the task completes only
            // when the reply arrives or the call throws.
            TaskCompletionSource<CRetVal<string>> tcs = new TaskCompletionSource<CRetVal<string>>();
            try
            {
                bizMng
                    .GetCatsTrdManager()
                    .BankTransfer(field,
                    new T_CatsBizNotify<string>(
                        x =>
                        {
                            tcs.TrySetResult(TranslateRetVal(x, resp => resp));
                        }));
            }
            catch (CATSBizException e)
            {
                var ret = new CRetVal<string>
                {
                    nRetCode = -1,
                    sErrorMsg = e.ToString()
                };

                WHelper.AppendEventLog(LogLevel.Error, ("Biz BankTransfer " + ret.sErrorMsg));

                tcs.TrySetResult(ret);
            }

            return tcs.Task;
        }
        /// <summary>
        /// CTI轉帳
        /// </summary>
        public static Task<CRetVal<QuickTrdFundTransferRespField>> QuickTrdFundTransfer(QuickTrdFundTransferReqField field, CATSBizManager bizMng)
        {
            // Works like BankTransfer except for the manager method and the response type, and the
            // response object is passed through as is.
            TaskCompletionSource<CRetVal<QuickTrdFundTransferRespField>> tcs = new TaskCompletionSource<CRetVal<QuickTrdFundTransferRespField>>();
            try
            {
                bizMng
                    .GetCatsTrdManager()
                    .QuickTrdFundTransfer(field,
                    new T_CatsBizNotify<QuickTrdFundTransferRespField>(
                        x =>
                        {
                            tcs.TrySetResult(TranslateRetVal(x, resp => resp));
                        }));
            }
            catch (CATSBizException e)
            {
                var ret = new CRetVal<QuickTrdFundTransferRespField>
                {
                    nRetCode = -1,
                    sErrorMsg = e.ToString()
                };

                WHelper.AppendEventLog(LogLevel.Error, ("Biz QuickTrdFundTransfer " + ret.sErrorMsg));

                tcs.TrySetResult(ret);
            }

            return tcs.Task;
        }
        /// <summary>
        /// 一键銀期轉帳
        /// </summary>
        public static Task<CRetVal<QuickTrdFundTransferRespField>> QuickTrdFundTransferAllInOne(QuickTrdFundTransferReqField field, CATSBizManager bizMng)
        {
            // Differs from QuickTrdFundTransfer only in calling QuickTrdFundTransferAllInOne and
            // in its log prefix.
            TaskCompletionSource<CRetVal<QuickTrdFundTransferRespField>> tcs = new TaskCompletionSource<CRetVal<QuickTrdFundTransferRespField>>();
            try
            {
                bizMng
                    .GetCatsTrdManager()
                    .QuickTrdFundTransferAllInOne(field,
                    new T_CatsBizNotify<QuickTrdFundTransferRespField>(
                        x =>
                        {
                            tcs.TrySetResult(TranslateRetVal(x, resp => resp));
                        }));
            }
            catch (CATSBizException e)
            {
                var ret = new CRetVal<QuickTrdFundTransferRespField>
                {
                    nRetCode = -1,
                    sErrorMsg = e.ToString()
                };

                WHelper.AppendEventLog(LogLevel.Error, ("Biz QuickTrdFundTransferAllInOne " + ret.sErrorMsg));

                tcs.TrySetResult(ret);
            }

            return tcs.Task;
        }
        /// <summary>
        /// Sends a request already built as a wellavex RootData (Base64 in szDataBuff) under the
        /// request name szReqName and returns the reply's value: the last column of the last output
        /// row, or null when the reply has no output. A failed call or a nonzero IRetCode comes back
        /// as the code and message.
        /// </summary>
        public static async Task<CRetVal<string>> GetUtilityServerResultByWellavexName(CATSBizManager bizMng, string szReqName, string szDataBuff)
        {
            var ret = new CRetVal<string>();
            try
            {
                // No timeout is passed, so this waits for the reply for as long as it takes. A
                // transport failure is copied out before any decoding.
                var res = await QueryFlatBuffer(szReqName, szDataBuff, bizMng);
                if (res.nRetCode != 0)
                {
                    ret.nRetCode = res.nRetCode;
                    ret.sErrorMsg = res.sErrorMsg;
                    return ret;
                }
                // Reads the root from the buffer and takes its StData as a Response. If the root
                // carries no Response, .Value throws and the catch below turns that into -1.
                var response = zentevia.RootData.GetRootAsRootData(res.retVal).StData<zentevia.Response>().Value;
                if (response.IRetCode != 0)
                {
                    ret.nRetCode = response.IRetCode;
                    ret.sErrorMsg = response.SzErrInfo;
                    return ret;
                }
                // Each column overwrites retVal, so the last one assigned wins. Example: rows of 3
                // and 2 columns give the second row's second column. If the last row has no
                // columns, the value from an earlier row remains.
                for (int i = 0; i < response.AstOutputLength; i++)
                {
                    var outRow = response.AstOutput(i).Value;
                    for (int j = 0; j < outRow.AstColValLength; j++)
                    {
                        ret.retVal = outRow.AstColVal(j).Value.SzColValue;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception, including one from decoding, is logged with the request name and
                // returned as -1 with its message rather than rethrown.
                WHelper.AppendEventLog(LogLevel.Error, "Utility GetUtilityServerResultByWellavexName " + szReqName + " Exception: " + ex.ToString());
                ret.nRetCode = -1;
                ret.sErrorMsg = "Exception: " + ex.Message;
            }
            return ret;
        }
    }
}
