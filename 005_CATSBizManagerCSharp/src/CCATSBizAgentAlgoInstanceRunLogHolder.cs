/*
 * Keeps a reference-counted server subscription to run logs for one algorithm instance, and
 * collects the received log entries in a single cache. Sub and UnSub change m_nSubCnt under
 * m_Mutex and only send a server request when the holder is not yet flagged subscribed, or when
 * the count reaches zero. Answer lambdas then call SubSuccess or SubCanceled and report to the
 * caller's callback. Pushed logs arrive in PubAgentAlgoRunLogCallback, which forwards each record
 * to the algorithm manager. UpdateAgentAlgoInstanceRunLog appends to the cache, and
 * GetAgentAlgoInstanceRunLog returns a deep copy. The ForReSub and ReSub pair drops and re-sends
 * the subscription without changing the count.
 */
using System;

namespace CATSBizManager_CSharp
{
    internal class CCATSBizAgentAlgoInstanceRunLogHolder : CCATSBizSubHolder
    {
        /// <summary>
        /// The algorithm id and instance id are sent as "algoId" and "algoInstanceId" by every
        /// subscribe, unsubscribe and resubscribe, and both are read at call time.
        /// </summary>
        public string m_sAlgoId = null;
        public string m_sAlgoInstId = null;

        private CATSBizManager bizManager = null;

        /// <summary>
        /// One cache for all received entries. Its algoId is replaced on each update, while its
        /// logs list only grows. It is accessed under m_Mutex.
        /// </summary>
        private AlgoInstanceRunLog logCache = new AlgoInstanceRunLog();

        public CCATSBizAgentAlgoInstanceRunLogHolder(CATSBizManager bizManager)
        {
            this.bizManager = bizManager;
        }
        /// <summary>
        /// Copies the subscription flag, the count and both ids only. bizManager stays null, and
        /// logCache starts as a new empty object, so cached entries are not carried over.
        /// </summary>
        public CCATSBizAgentAlgoInstanceRunLogHolder(CCATSBizAgentAlgoInstanceRunLogHolder holder)
        {
            m_bSubFlag = holder.m_bSubFlag;
            m_nSubCnt = holder.m_nSubCnt;

            m_sAlgoId = holder.m_sAlgoId;
            m_sAlgoInstId = holder.m_sAlgoInstId;
        }

        /// <summary>
        /// Appends the entries to the cache, so entries already there are kept and nothing is
        /// removed or deduplicated. It also overwrites m_sAlgoInstId, which later unsubscribe and
        /// resubscribe calls send to the server. This method takes m_Mutex, like
        /// GetAgentAlgoInstanceRunLog.
        /// </summary>
        public int UpdateAgentAlgoInstanceRunLog(AlgoInstanceRunLog algoRunLog)
        {
            lock(m_Mutex)
            {
                logCache.algoId = algoRunLog.algoId;
                m_sAlgoInstId = algoRunLog.algoInstanceId;
                foreach (RunLog log in algoRunLog.logs)
                {
                    logCache.logs.Add(log);
                }
            }
            return 0;
        }

        /// <summary>
        /// Runs when the server pushes run logs. The outer GetNext loop reads one record per
        /// instance. The nested fetch then opens that record's log list, and the inner loop reads
        /// msg, level, date and time into RunLog entries on the same handle. Each record goes to
        /// the algorithm manager after its inner loop ends, even when it holds no entries.
        /// </summary>
        private void PubAgentAlgoRunLogCallback(IntPtr pArg)
        {
            CATSAPI_CSharp.CATSAPI_Algo.CATSAPI_Fetch_AgentAlgoRunLogResult(bizManager.GetHandle());

            while (CATSAPI_CSharp.CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
            {
                AlgoInstanceRunLog runLog = new AlgoInstanceRunLog();
                CATSAPI_CSharp.CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "algoId", out runLog.algoId);
                CATSAPI_CSharp.CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "algoInstanceId", out runLog.algoInstanceId);

                CATSAPI_CSharp.CATSAPI_Algo.CATSAPI_Fetch_AgentAlgoRunLogResult_Logs(bizManager.GetHandle());
                while (CATSAPI_CSharp.CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                {
                    RunLog log = new RunLog();
                    CATSAPI_CSharp.CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "msg", out log.message);
                    CATSAPI_CSharp.CATSAPI.CATSAPI_GetIntField(bizManager.GetHandle(), "level", ref log.level);
                    CATSAPI_CSharp.CATSAPI.CATSAPI_GetIntField(bizManager.GetHandle(), "date", ref log.date);
                    CATSAPI_CSharp.CATSAPI.CATSAPI_GetIntField(bizManager.GetHandle(), "time", ref log.time);
                    runLog.logs.Add(log);
                }

                bizManager.GetCatsAlgoManager().UpdateWhenAgentAlgoRunLog(runLog);
            }
        }

        /// <summary>
        /// Adds one subscriber. If the holder is not flagged subscribed, it sends a subscribe
        /// carrying both ids, calls SubSuccess once the request is accepted, and lets the answer
        /// lambda report to pAnsCB. Otherwise pAnsCB gets success at once. IncSubCnt runs at the
        /// end unless a synchronous failure has already thrown.
        /// </summary>
        public int SubAgentAlgoInstanceRunLog(T_CatsBizNotify<int> pAnsCB, Int64 pAnsArg)
        {
            lock(m_Mutex)
            {
                // The answer lambda captures and fills this same retVal, so pAnsCB sees the
                // server's code and message.
                CRetVal<int> retVal = new CRetVal<int>();
                retVal.nId = 0;
                retVal.retVal = 0;
                retVal.arg = pAnsArg;

                if (!m_bSubFlag)
                {
                    CATSAPI_CSharp.CATSAPI_Algo.CATSAPI_PreSub_AgentAlgoRunLog(bizManager.GetHandle());
                    bizManager.SetCepCatsAcct();
                    CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "algoId", m_sAlgoId);
                    CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "algoInstanceId", m_sAlgoInstId);
                    if (CATSAPI_CSharp.CATSAPI_Algo.CATSAPI_Subscribe_AgentAlgoRunLog(
                        bizManager.GetHandle(),
                        (IntPtr x) =>
                        {
                            PubAgentAlgoRunLogCallback(x);
                        },
                        IntPtr.Zero,
                        (IntPtr x) =>
                        {
                            // On an error code, the count is taken back with DecSubCnt and
                            // SubCanceled undoes the early SubSuccess. Exceptions thrown by pAnsCB
                            // are logged, not rethrown.
                            String sErrorMsg;
                            int nErrorCode = CATSAPI_CSharp.CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);
                            if (nErrorCode != 0)
                            {
                                DecSubCnt();
                                SubCanceled();
                            }
                            else
                            {
                                SubSuccess();
                            }

                            retVal.nRetCode = nErrorCode;
                            retVal.sErrorMsg = sErrorMsg;

                            try
                            {
                                pAnsCB(retVal);
                            }
                            catch (Exception e)
                            {
                                CATSBizManager.CATSBiz_logerror("{0}", e.ToString());
                            }
                        },
                        (IntPtr)pAnsArg
                        ) != 0)
                    {
                        // Subscribe refused the request. The error is logged and thrown, which
                        // skips IncSubCnt.
                        String sErrorMsg;
                        int nErrorCode = CATSAPI_CSharp.CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);

                        CATSAPI_CSharp.CATSAPI.logerror("SubAgentAlgoInstanceRunLog failed({0})", sErrorMsg);
                        throw new CATSBizException
                        {
                            ErrorCode = nErrorCode,
                            ErrorMsg = sErrorMsg,
                            Level = ExceptionLevel.Normal
                        };
                    }
                    else
                    {
                        SubSuccess();
                    }
                }
                else
                {
                    // Already subscribed. The handle's last error is cleared and pAnsCB is called
                    // synchronously while m_Mutex is held.
                    CATSAPI_CSharp.CATSAPI.CATSAPI_SetLastError(bizManager.GetHandle(), 0, "");
                    retVal.nRetCode = 0;
                    retVal.sErrorMsg = "";

                    try
                    {
                        pAnsCB(retVal);
                    }
                    catch (Exception e)
                    {
                        CATSBizManager.CATSBiz_logerror("{0}", e.ToString());
                    }
                }

                IncSubCnt();
            }
            return 0;
        }

        /// <summary>
        /// Removes one subscriber. The count drops first, and the server unsubscribe is sent only
        /// when the holder is flagged subscribed and the count is zero or less. Example: with a
        /// count of 1, the call lowers it to 0 and unsubscribes; with a count of 2, it lowers it to
        /// 1 and only reports success.
        /// </summary>
        public int UnSubAgentAlgoInstanceRunLog(T_CatsBizNotify<int> pAnsCB, Int64 pAnsArg)
        {
            lock(m_Mutex)
            {
                DecSubCnt();

                CRetVal<int> retVal = new CRetVal<int>();
                retVal.nId = 0;
                retVal.retVal = 0;
                retVal.arg = pAnsArg;

                if (m_bSubFlag && m_nSubCnt <= 0)
                {
                    CATSAPI_CSharp.CATSAPI_Algo.CATSAPI_PreUnSub_AgentAlgoRunLog(bizManager.GetHandle());
                    bizManager.SetCepCatsAcct();
                    CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "algoId", m_sAlgoId);
                    CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "algoInstanceId", m_sAlgoInstId);
                    // SubCanceled comes before the request is sent. On an error code, the answer
                    // lambda restores the subscriber with IncSubCnt and SubSuccess. On success it
                    // calls SubCanceled again only while the count is still zero or less.
                    SubCanceled();
                    if (CATSAPI_CSharp.CATSAPI_Algo.CATSAPI_UnSubscribe_AgentAlgoRunLog(
                        bizManager.GetHandle(),
                        (IntPtr x) =>
                        {
                            String sErrorMsg;
                            int nErrorCode = CATSAPI_CSharp.CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);
                            if (nErrorCode != 0)
                            {
                                IncSubCnt();
                                SubSuccess();
                            }
                            else if (m_nSubCnt <= 0)
                            {
                                SubCanceled();
                            }

                            retVal.nRetCode = nErrorCode;
                            retVal.sErrorMsg = sErrorMsg;

                            try
                            {
                                pAnsCB(retVal);
                            }
                            catch (Exception e)
                            {
                                CATSBizManager.CATSBiz_logerror("{0}", e.ToString());
                            }
                        },
                        (IntPtr)pAnsArg
                        ) != 0)
                    {
                        String sErrorMsg;
                        int nErrorCode = CATSAPI_CSharp.CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);

                        CATSAPI_CSharp.CATSAPI.logerror("UnSubAgentAlgoInstanceRunLog failed({0})", sErrorMsg);
                        // A synchronous failure puts back the subscribed state before throwing.
                        SubSuccess();
                        throw new CATSBizException
                        {
                            ErrorCode = nErrorCode,
                            ErrorMsg = sErrorMsg,
                            Level = ExceptionLevel.Normal
                        };
                    }
                }
                else
                {
                    CATSAPI_CSharp.CATSAPI.CATSAPI_SetLastError(bizManager.GetHandle(), 0, "");
                    retVal.nRetCode = 0;
                    retVal.sErrorMsg = "";

                    try
                    {
                        pAnsCB(retVal);
                    }
                    catch (Exception e)
                    {
                        CATSBizManager.CATSBiz_logerror("{0}", e.ToString());
                    }
                }
            }
            return 0;
        }

        /// <summary>
        /// Drops the subscription before a resubscribe, keeping the count and flag as they are. It
        /// does nothing when not flagged subscribed. The answer lambda always calls
        /// OneTopicCancelSubComplete, while a synchronous failure is only logged.
        /// </summary>
        public int UnSubAgentAlgoInstanceRunLogForReSub()
        {
            lock(m_Mutex)
            {
                if (m_bSubFlag)
                {
                    CATSAPI_CSharp.CATSAPI_Algo.CATSAPI_PreUnSub_AgentAlgoRunLog(bizManager.GetHandle());
                    bizManager.SetCepCatsAcct();
                    CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "algoId", m_sAlgoId);
                    CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "algoInstanceId", m_sAlgoInstId);
                    if (CATSAPI_CSharp.CATSAPI_Algo.CATSAPI_UnSubscribe_AgentAlgoRunLog(
                        bizManager.GetHandle(),
                        (IntPtr x) =>
                        {
                            String sErrorMsg;
                            CATSAPI_CSharp.CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);

                            bizManager.OneTopicCancelSubComplete();
                        },
                        IntPtr.Zero
                        ) != 0)
                    {
                        String sErrorMsg;
                        CATSAPI_CSharp.CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);

                        CATSAPI_CSharp.CATSAPI.logerror("UnSubAgentAlgoInstanceRunLogForReSub {0} failed({1})", m_sAlgoInstId, sErrorMsg);
                    }
                }
            }
            return 0;
        }

        /// <summary>
        /// Subscribes again with the stored ids whatever m_bSubFlag holds, without changing the
        /// count or flag. Both outcomes are only logged, so the method returns 0 even when the
        /// request fails.
        /// </summary>
        public int ReSubAgentAlgoInstanceRunLog()
        {
            lock(m_Mutex)
            {
                CATSAPI_CSharp.CATSAPI_Algo.CATSAPI_PreSub_AgentAlgoRunLog(bizManager.GetHandle());
                bizManager.SetCepCatsAcct();
                CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "algoId", m_sAlgoId);
                CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "algoInstanceId", m_sAlgoInstId);
                if (CATSAPI_CSharp.CATSAPI_Algo.CATSAPI_Subscribe_AgentAlgoRunLog(
                    bizManager.GetHandle(),
                    (IntPtr x) =>
                    {
                        PubAgentAlgoRunLogCallback(x);
                    },
                    IntPtr.Zero,
                    (IntPtr x) =>
                    {
                        String sErrorMsg;
                        int nErrorCode = CATSAPI_CSharp.CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);
                        if (nErrorCode != 0)
                        {
                            CATSBizManager.CATSBiz_logerror("ReSubAgentAlgoInstanceRunLog failed[{0}]", sErrorMsg);
                        }
                        else
                        {
                            CATSBizManager.CATSBiz_logerror("ReSubAgentAlgoInstanceRunLog success");
                        }
                    },
                    IntPtr.Zero
                    ) != 0)
                {
                    String sErrorMsg;
                    CATSAPI_CSharp.CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);

                    CATSAPI_CSharp.CATSAPI.logerror("ReSubAgentAlgoInstanceRunLog failed({0})", sErrorMsg);
                }
            }
            return 0;
        }

        /// <summary>
        /// Returns a deep clone of the whole cache, meaning every entry appended so far, so the
        /// caller's copy does not change as new entries arrive.
        /// </summary>
        public AlgoInstanceRunLog GetAgentAlgoInstanceRunLog()
        {
            lock(m_Mutex)
            {
                return logCache.DeepClone();
            }
        }
    }
}
