/*
 * Wraps the trading manager's callback-based vote query and vote casting. The query is exposed as
 * a Task whose result is set from the callback. Casting reports success or an error message
 * through an optional callback. A CATSBizException thrown while issuing either request is logged
 * and reported the same way as a failed result.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using WCATSWPF.Const;
using WCATSWPF.Helper;

namespace WCATSWPF.CATSAdapter
{
    public class CATSVoteAdapter
    {
        #region vote
        public static Task<CRetVal<List<VoteInfoRsp>>> QueryVoteInfo(string acctType, string acct, string rowCount, string browIndex)
        {
            TaskCompletionSource<CRetVal<List<VoteInfoRsp>>> waitTaskSource =
            new TaskCompletionSource<CRetVal<List<VoteInfoRsp>>>();
            // TrySetResult lets only the first result set the task. A CATSBizException thrown
            // while issuing the call becomes a result with nRetCode -1 instead of a faulted task.
            try
            {
                CATSBizManager.GetInstance().GetCatsTrdManager()
                    .QueryVoteInfo(acctType, acct, rowCount, browIndex, ((ret) =>
                    {
                        waitTaskSource.TrySetResult(CATSUtilityAdapter.TranslateRetVal(ret, x => x));
                    }));
            }
            catch (CATSBizException bizEx)
            {
                CRetVal<List<VoteInfoRsp>> ret = new CRetVal<List<VoteInfoRsp>>()
                { nRetCode = -1, sErrorMsg = bizEx.ToString() };
                WHelper.AppendEventLog(LogLevel.Error, $"Biz QueryVoteInfo {ret.sErrorMsg}");
                waitTaskSource.TrySetResult(ret);
            }
            return waitTaskSource.Task;
        }

        public static void CastVote(string acctType, string acct, string symbol, string meetingCode, string motionCode,
            string qty, Action<bool, string> callback = null)
        {
            try
            {
                CATSBizManager.GetInstance().GetCatsTrdManager()
                    .CastVote(acctType, acct, symbol, meetingCode, motionCode, qty, ((ret) =>
                    {
                        // Return code 0 means success with an empty message; any other code passes
                        // on the manager's error text.
                        if (ret.nRetCode == 0)
                        {
                            callback?.Invoke(true, "");
                        }
                        else
                        {
                            callback?.Invoke(false, ret.sErrorMsg);
                        }
                    }));
            }
            catch (CATSBizException bizEx)
            {
                WHelper.AppendEventLog(LogLevel.Error, $"Biz CastVote {bizEx.ToString()}");
                callback?.Invoke(false, bizEx.ToString());
            }
        }
        #endregion
    }
}
