/*
 * Keeps one subscription per algo id to agent algo instance results on the shared CATSAPI handle
 * held by the biz manager, counting how many callers use it and merging the published instances
 * into a local map. SubAgentAlgoInstanceEx and UnSubAgentAlgoInstanceEx adjust the count and
 * contact the service only when the subscription flag and count call for it. The flag and count
 * are read and changed under m_Mutex. UnSubAgentAlgoInstanceExForReSub and
 * ReSubAgentAlgoInstanceEx drop and renew the service subscription without touching the count.
 * Each publish is parsed by PubAgentAlgoInstanceExCallback and handed to the algo manager.
 */
using System;
using System.Collections.Generic;
using CATSAPI_CSharp;

namespace CATSBizManager_CSharp
{
    class CCATSBizAgentAlgoInstanceExHolder : CCATSBizSubHolder
    {
        /// <summary>
        /// Sent as the "algoId" parameter on every subscribe and unsubscribe request, so it must be
        /// set before any of those calls; the constructor taking the manager leaves it null.
        /// </summary>
        public string m_sAlgoId;
        private CATSBizManager bizManager;
        /// <summary>
        /// Keyed by algoInstId; entries are added or merged only through UpdateAgentAlgoInstance.
        /// </summary>
        public Dictionary<string, AlgoInstanceInfoEx> m_AlgoInstance = new Dictionary<string, AlgoInstanceInfoEx>();

        public CCATSBizAgentAlgoInstanceExHolder(CATSBizManager bizManager)
        {
            this.bizManager = bizManager;
        }

        /// <summary>
        /// Copies the subscription flag, the count and the algo id, while the instance map starts
        /// out empty.
        /// </summary>
        public CCATSBizAgentAlgoInstanceExHolder(CCATSBizAgentAlgoInstanceExHolder holder)
        {
            m_bSubFlag = holder.m_bSubFlag;
            m_nSubCnt = holder.m_nSubCnt;
            m_sAlgoId = holder.m_sAlgoId;
        }
        /// <summary>
        /// Reads every row of a publish in turn, builds one AlgoInstanceInfoEx per row and forwards
        /// each one to the algo manager as soon as its parameters are read.
        /// </summary>
        private void PubAgentAlgoInstanceExCallback(IntPtr pArg)
        {
            CATSAPI_Algo.CATSAPI_Fetch_AgentAlgoInstanceResultEx(bizManager.GetHandle());
            while (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
            {
                AlgoInstanceInfoEx algoInfoEx = new AlgoInstanceInfoEx();
                CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "algoId", out algoInfoEx.algoId);
                CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "algoInstanceId", out algoInfoEx.algoInstId);
                CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "catsAcct", out algoInfoEx.catsAcct);
                CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "stopped", out algoInfoEx.stoped);
                // The level arrives as text, so it is parsed here: "3" gives 3, while text such as
                // "abc" or "" makes Convert.ToInt32 throw, and the catch records -1 instead.
                string levelStr = "";
                CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "level", out levelStr);
                try
                {
                    algoInfoEx.msgLevel = Convert.ToInt32(levelStr);
                }
                catch (Exception)
                {
                    algoInfoEx.msgLevel = -1;
                }
                CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "message", out algoInfoEx.message);
                CATSAPI.CATSAPI_GetIntField(bizManager.GetHandle(), "date", ref algoInfoEx.date);
                CATSAPI.CATSAPI_GetIntField(bizManager.GetHandle(), "time", ref algoInfoEx.time);
                CATSAPI.CATSAPI_GetIntField(bizManager.GetHandle(), "startTime", ref algoInfoEx.startTime);
                CATSAPI.CATSAPI_GetIntField(bizManager.GetHandle(), "stopTime", ref algoInfoEx.stopTime);

                // Parameter rows are fetched for the current instance row, before the outer loop
                // asks for its next row.
                CATSAPI_Algo.CATSAPI_Fetch_AgentAlgoInstanceParamResultEx(bizManager.GetHandle());
                while (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                {
                    string key;
                    CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "key", out key);
                    string value;
                    CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "value", out value);
                    // The indexer is used rather than Add, so a repeated key keeps the last value
                    // read and never throws.
                    algoInfoEx.m_Params[key] = value;
                }

                // Keyed by algoId, while the local map uses algoInstId, so the two stores group
                // the same record differently.
                bizManager.GetCatsAlgoManager().UpdateWhenAgentAlgoInstanceEx(algoInfoEx.algoId, algoInfoEx);
            }
        }
        /// <summary>
        /// 订阅"算法实例过滤结果"
        /// </summary>
        /// <param name="pAnsCB">回调函数</param>
        /// <param name="pAnsArg">回调函数上下文</param>
        public int SubAgentAlgoInstanceEx(T_CatsBizNotify<int> pAnsCB, long pAnsArg)
        {
            lock (m_Mutex)
            {
                // Id and return value are always 0, and the caller's context travels back in arg
                // so the callback can match the answer to the request.
                CRetVal<int> retVal = new CRetVal<int>();
                retVal.nId = 0;
                retVal.retVal = 0;
                retVal.arg = pAnsArg;
                // Only the first caller sends a request to the service; while the flag is set,
                // later callers get an immediate NO_ERROR answer, but every call still raises the
                // count at the end.
                if (!m_bSubFlag)
                {
                    // The request is built in order: PreSub first, then the account, then the algo
                    // id, and only then Subscribe.
                    CATSAPI_Algo.CATSAPI_PreSub_AgentAlgoInstanceEx(bizManager.GetHandle());
                    bizManager.SetCepCatsAcct();
                    CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "algoId", m_sAlgoId);

                    if (CATSAPI_Algo.CATSAPI_Subscribe_AgentAlgoInstanceEx(bizManager.GetHandle(), PubAgentAlgoInstanceExCallback, IntPtr.Zero, (x) =>
                    {
                        string sErrorMsg;
                        int retCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);

                        // A failed answer takes back the count that was raised when the request
                        // was sent, so a rejected subscription is not counted.
                        if (retCode != 0)
                        {
                            DecSubCnt();
                            SubCanceled();
                        }
                        else
                        {
                            SubSuccess();
                        }
                        retVal.nRetCode = retCode;
                        retVal.sErrorMsg = sErrorMsg;
                        // Exceptions from the caller's callback are logged and not thrown on, so
                        // the subscription state set above stays as it is.
                        try
                        {
                            pAnsCB(retVal);
                        }
                        catch (Exception e)
                        {
                            CATSBizManager.CATSBiz_logerror(e.ToString());
                        }
                    }, (IntPtr)pAnsArg) != 0)
                    {
                        // A request the API refuses at once throws before IncSubCnt runs, so the
                        // count is unchanged and the callback is never called.
                        string sErrorMsg;
                        int iRetCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);
                        CATSAPI.logerror("SubAgentAlgoInstanceEx failed({0})", sErrorMsg);
                        throw new CATSBizException() { ErrorCode = iRetCode, ErrorMsg = sErrorMsg, Level = ExceptionLevel.Normal };
                    }

                    SubSuccess();
                }
                else
                {
                    // The handle's last error is cleared so a caller reading it after this answer
                    // sees NO_ERROR.
                    CATSAPI.CATSAPI_SetLastError(bizManager.GetHandle(), (int)ErrorCode.NO_ERROR, "");
                    retVal.nRetCode = (int)ErrorCode.NO_ERROR;
                    retVal.sErrorMsg = "";
                    try
                    {
                        pAnsCB(retVal);
                    }
                    catch (Exception e)
                    {
                        CATSBizManager.CATSBiz_logerror(e.ToString());
                    }
                }
                IncSubCnt();
                return 0;
            }
        }
        /// <summary>
        /// 取消订阅"算法实例过滤结果"
        /// </summary>
        /// <param name="pAnsCB">回调函数</param>
        /// <param name="pAnsArg">回调函数上下文</param>
        public int UnSubAgentAlgoInstanceEx(T_CatsBizNotify<int> pAnsCB, long pAnsArg)
        {
            lock (m_Mutex)
            {
                // The count drops before the check, so with two subscribers the first call leaves
                // 1 and only gets an immediate answer, while the second reaches 0 and sends the
                // unsubscribe.
                DecSubCnt();
                CRetVal<int> retVal = new CRetVal<int>();
                retVal.nId = 0;
                retVal.retVal = 0;
                retVal.arg = pAnsArg;
                if (m_bSubFlag && m_nSubCnt <= 0)
                {
                    CATSAPI_Algo.CATSAPI_PreUnSub_AgentAlgoInstanceEx(bizManager.GetHandle());
                    bizManager.SetCepCatsAcct();
                    CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "algoId", m_sAlgoId);
                    // The subscription is marked canceled before the request goes out, and the
                    // failure paths below mark it successful again.
                    SubCanceled();
                    if (CATSAPI_Algo.CATSAPI_UnSubscribe_AgentAlgoInstanceEx(bizManager.GetHandle(), (x) =>
                    {
                        string sErrorMsg;
                        int retCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);

                        // Example: count 0 and the service reports an error, so the count goes
                        // back to 1 and later subscribers are still counted against a live
                        // subscription.
                        if (retCode != 0)
                        {
                            // The service kept the subscription, so the reference is taken back.
                            // The flag is set again.
                            IncSubCnt();
                            SubSuccess();
                        }
                        else if (m_nSubCnt <= 0)
                        {
                            SubCanceled();
                        }
                        retVal.nRetCode = retCode;
                        retVal.sErrorMsg = sErrorMsg;
                        try
                        {
                            pAnsCB(retVal);
                        }
                        catch (Exception e)
                        {
                            CATSBizManager.CATSBiz_logerror(e.ToString());
                        }
                    }, (IntPtr)pAnsArg) != 0)
                    {
                        string sErrorMsg;
                        int iRetCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);
                        CATSAPI.logerror("UnSubAgentAlgoInstanceEx failed({0})", sErrorMsg);
                        // A refused request restores the subscribed state before throwing, but the
                        // count stays decremented.
                        SubSuccess();
                        throw new CATSBizException() { ErrorCode = iRetCode, ErrorMsg = sErrorMsg, Level = ExceptionLevel.Normal };
                    }
                }
                else
                {
                    // Reached when the subscription is still in use or was never made; nothing is
                    // sent and the caller gets NO_ERROR at once.
                    CATSAPI.CATSAPI_SetLastError(bizManager.GetHandle(), (int)ErrorCode.NO_ERROR, "");
                    retVal.nRetCode = (int)ErrorCode.NO_ERROR;
                    retVal.sErrorMsg = "";
                    try
                    {
                        pAnsCB(retVal);
                    }
                    catch (Exception e)
                    {
                        CATSBizManager.CATSBiz_logerror(e.ToString());
                    }
                }
                return 0;
            }
        }
        /// <summary>
        /// Drops the service subscription without changing the count, so that
        /// ReSubAgentAlgoInstanceEx can later renew it for the same users.
        /// </summary>
        public int UnSubAgentAlgoInstanceExForReSub()
        {
            lock (m_Mutex)
            {
                if (m_bSubFlag)
                {
                    CATSAPI_Algo.CATSAPI_PreUnSub_AgentAlgoInstanceEx(bizManager.GetHandle());
                    bizManager.SetCepCatsAcct();
                    CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "algoId", m_sAlgoId);
                    if (CATSAPI_Algo.CATSAPI_UnSubscribe_AgentAlgoInstanceEx(bizManager.GetHandle(), (x) =>
                    {
                        string sErrorMsg;
                        CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);
                        // Reported for success and failure alike, since the error text is read but
                        // not checked.
                        bizManager.OneTopicCancelSubComplete();
                    }, IntPtr.Zero) != 0)
                    {
                        string sErrorMsg;
                        // A refused request is only logged; no exception is thrown and no
                        // completion is reported here.
                        CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);
                        CATSAPI.logerror("UnSubAgentAlgoInstanceExForReSub {0} failed({1})", m_sAlgoId, sErrorMsg);
                    }
                }
            }
            return 0;
        }
        /// <summary>
        /// Sends a fresh subscribe without checking the flag or changing the count; the result only
        /// reaches the log, because no caller callback is involved.
        /// </summary>
        public int ReSubAgentAlgoInstanceEx()
        {
            lock (m_Mutex)
            {
                CATSAPI_Algo.CATSAPI_PreSub_AgentAlgoInstanceEx(bizManager.GetHandle());
                bizManager.SetCepCatsAcct();
                CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "algoId", m_sAlgoId);

                if (CATSAPI_Algo.CATSAPI_Subscribe_AgentAlgoInstanceEx(bizManager.GetHandle(), PubAgentAlgoInstanceExCallback, IntPtr.Zero, (x) =>
                {
                    string sErrorMsg;
                    int retCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);

                    if (retCode != 0)
                    {
                        CATSBizManager.CATSBiz_logerror("ReSubAgentAlgoInstanceEx failed[{0}]", sErrorMsg);
                    }
                    else
                    {
                        CATSBizManager.CATSBiz_logerror("ReSubAgentAlgoInstanceEx success");
                    }
                }, IntPtr.Zero) != 0)
                {
                    string sErrorMsg;
                    CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);
                    CATSAPI.logerror("ReSubAgentAlgoInstanceEx failed({0})", sErrorMsg);
                }
            }
            return 0;
        }
        /// <summary>
        /// Returns 1 when an instance with the same algoInstId was already stored and has been
        /// merged, and 0 when the given object was stored as a new entry.
        /// </summary>
        public int UpdateAgentAlgoInstance(AlgoInstanceInfoEx algoInfoEx)
        {
            lock (m_Mutex)
            {
                AlgoInstanceInfoEx exAlgoInfoEx = null;
                if (m_AlgoInstance.TryGetValue(algoInfoEx.algoInstId, out exAlgoInfoEx) == true)
                {
                    // Only the status, message, time fields and parameters are refreshed; algoId,
                    // catsAcct and msgLevel keep the values stored with the first entry.
                    exAlgoInfoEx.stoped = algoInfoEx.stoped;
                    exAlgoInfoEx.message = algoInfoEx.message;
                    exAlgoInfoEx.date = algoInfoEx.date;
                    exAlgoInfoEx.time = algoInfoEx.time;
                    exAlgoInfoEx.startTime = algoInfoEx.startTime;
                    exAlgoInfoEx.stopTime = algoInfoEx.stopTime;

                    // Parameters are merged key by key, so keys missing from the update stay in
                    // the stored entry.
                    foreach (KeyValuePair<string, string> kvp in algoInfoEx.m_Params)
                    {
                        exAlgoInfoEx.m_Params[kvp.Key] = kvp.Value;
                    }
                    return 1;
                }
                else
                {
                    // The passed object itself is stored, so later merges change that same
                    // instance.
                    m_AlgoInstance[algoInfoEx.algoInstId] = algoInfoEx;
                }
            }
            return 0;
        }
    }
}
