/*
 * Wraps the business manager's callback-based credit requests so callers can await a task or get a
 * bool-and-message callback. Each query creates a TaskCompletionSource and completes it from the
 * manager's callback through CATSUtilityAdapter.TranslateRetVal with an identity selector. If the
 * request throws CATSBizException, the task is completed with a -1 result instead. CheckDrdtPayoff
 * builds on SvrCrdtPayoffQuery to report whether any repayment record matches a fixed type and
 * status.
 */
using CATSBizManager_CSharp;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace WCATSWPF.CATSAdapter
{
    public class CATSCreditClosePositionAdapter
    {
        //信用账户资产查询
        public static Task<CRetVal<CATSBizCreditAcctFund>> QueryCreditAsset(string acctType, string acct, string moneyType)
        {
            // The task completes only when the callback runs or CATSBizException is caught; other
            // exception types reach the caller directly.
            var tcs = new System.Threading.Tasks.TaskCompletionSource<CRetVal<CATSBizCreditAcctFund>>();
            try
            {
                CATSBizManager.GetInstance().GetCatsTrdManager().QueryCreditAsset( 
                    acctType, acct, moneyType, 
                    ret => tcs.TrySetResult(CATSUtilityAdapter.TranslateRetVal(ret, x => x)), 0);
            }
            catch (CATSBizException ex)
            {
                // retVal is not set on this path, so it holds its default; callers need to check
                // nRetCode first.
                var ret = new CRetVal<CATSBizCreditAcctFund>() { nRetCode = -1, sErrorMsg = ex.ToString() };
                Helper.WHelper.AppendEventLog(Const.LogLevel.Error, "Biz QueryCreditAsset " + ret.sErrorMsg);
                tcs.TrySetResult(ret);
            }
            return tcs.Task;
        }
        //持仓查询
        public static Task<CRetVal<List<PositionQueryRspItem>>> QueryPosition(string acctType, string acct, string symbol)
        {
            var tcs = new System.Threading.Tasks.TaskCompletionSource<CRetVal<List<PositionQueryRspItem>>>();
            try
            {
                // Position and fund queries go through the inner manager and pass no trailing 0
                // argument, unlike the trading, algo and account manager calls.
                CATSBizManager.GetInstance().GetCatsInnerManager().PositionQuery(acctType, acct, symbol, 
                    ret => tcs.TrySetResult(CATSUtilityAdapter.TranslateRetVal(ret, x => x)));
            }
            catch (CATSBizException ex)
            {
                var ret = new CRetVal<List<PositionQueryRspItem>>() { nRetCode = -1, sErrorMsg = ex.ToString() };
                Helper.WHelper.AppendEventLog(Const.LogLevel.Error, "Biz QueryPosition " + ret.sErrorMsg);
                tcs.TrySetResult(ret);
            }
            return tcs.Task;
        }
        //资金信息查询
        public static Task<CRetVal<List<StockFundQueryRsq>>> StockQueryFund(string acctType, string acct, string currency)
        {
            var tcs = new System.Threading.Tasks.TaskCompletionSource<CRetVal<List<StockFundQueryRsq>>>();
            try
            {
                CATSBizManager.GetInstance().GetCatsInnerManager().StockFundQuery(acctType, acct, currency, 
                    ret => tcs.TrySetResult(CATSUtilityAdapter.TranslateRetVal(ret, x => x)));
            }
            catch (CATSBizException ex)
            {
                var ret = new CRetVal<List<StockFundQueryRsq>>() { nRetCode = -1, sErrorMsg = ex.ToString() };
                Helper.WHelper.AppendEventLog(Const.LogLevel.Error, "Biz StockFundQuery " + ret.sErrorMsg);
                tcs.TrySetResult(ret);
            }
            return tcs.Task;
        }
        /// <summary>
        /// Reports true with an empty message for code 0, otherwise false with the server message
        /// or exception text; with no callback, only the exception path leaves a trace, in the
        /// event log.
        /// </summary>
        public static void CommitAlgoInstanceParam(CommitAlgoInstanceParamReq paramReq, Action<bool, string> callback = null)
        {
            try
            {
                CATSBizManager.GetInstance().GetCatsAlgoManager().CommitAlgoInstanceParam(paramReq,
                    ret => 
                    {
                        if (ret.nRetCode == 0)
                        {
                            callback?.Invoke(true, "");
                        }
                        else
                        {
                            callback?.Invoke(false,ret.sErrorMsg);
                        }
                    }, 0);
            }
            catch (CATSBizException ex)
            {
                Helper.WHelper.AppendEventLog(Const.LogLevel.Error, "Biz CommitAlgoInstanceParam " + ex.ToString());
                callback?.Invoke(false,ex.ToString());
            }
        }
        //服务器侧  直接还款查询
        public static Task<CRetVal<List<CrdtPayoffRsp>>> SvrCrdtPayoffQuery(string fundAccount)
        {
            var tcs = new System.Threading.Tasks.TaskCompletionSource<CRetVal<List<CrdtPayoffRsp>>>();
            try
            {
                CATSBizManager.GetInstance().GetCatsAcctManager().SvrCrdtPayoffQuery(fundAccount,
                    ret => tcs.TrySetResult(CATSUtilityAdapter.TranslateRetVal(ret, x => x)), 0);
            }
            catch (CATSBizException ex)
            {
                var ret = new CRetVal<List<CrdtPayoffRsp>>() { nRetCode = -1, sErrorMsg = ex.ToString() };
                Helper.WHelper.AppendEventLog(Const.LogLevel.Error, "Biz SvrCrdtPayoffQuery " + ret.sErrorMsg);
                tcs.TrySetResult(ret);
            }
            return tcs.Task;
        }
        //服务器侧  是否存在直接还款
        public static async Task<CRetVal<bool>> CheckDrdtPayoff(string fundAccount)
        {
            // nRetCode keeps its default when the query succeeds; a failed query passes its code
            // and message through.
            CRetVal<bool> ret = new CRetVal<bool>();
            ret.retVal = false;
            // On success, an empty list or a list of only nulls leaves retVal false with the
            // default code.
            var rtt = await SvrCrdtPayoffQuery(fundAccount);
            if (rtt.nRetCode == (int)CATSErrorCode.nRetCode_OK)
            {
                foreach (var item in rtt.retVal)
                {
                    if (item != null)
                    {
                        // A record counts only when dictateType and dictateStatus both equal "2";
                        // the first match ends the scan.
                        if (item.dictateType == "2" && item.dictateStatus == "2")
                        {
                            ret.retVal = true;
                            break;
                        }
                    }
                }
            }
            else
            {
                ret.nRetCode = rtt.nRetCode;
                ret.sErrorMsg = rtt.sErrorMsg;
            }
            return ret;
        }
    }
}
