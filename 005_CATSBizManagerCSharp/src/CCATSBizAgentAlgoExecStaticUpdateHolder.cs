/*
 * Keeps a reference-counted server subscription to agent algorithm execution statistics for one
 * algorithm id, and caches those statistics per algorithm instance. Sub and UnSub calls change
 * m_nSubCnt under m_Mutex and only send a server request when the holder is not yet flagged
 * subscribed, or when the count falls to zero. Their answer lambdas then call SubSuccess or
 * SubCanceled and report to the caller's callback. Pushed data arrives in
 * PubAgentAlgoExecStaticUpdateCallback, which hands each instance record to the algorithm manager.
 * UpdateAgentAlgoExecStaticUpdate merges records into the cache, and GetAgentAlgoExecStaticUpdate
 * hands out deep copies. The ForReSub and ReSub pair drops and re-sends the server subscription
 * without touching the count.
 */
using System;
using System.Collections.Generic;

namespace CATSBizManager_CSharp
{
    internal class CCATSBizAgentAlgoExecStaticUpdateHolder : CCATSBizSubHolder
    {
        /// <summary>
        /// Algorithm id sent as the "algoId" parameter by every subscribe, unsubscribe and
        /// resubscribe. It is read at call time, so changing it between Sub and UnSub sends a
        /// different id.
        /// </summary>
        public string m_sAlgoId = null;

        /// <summary>
        /// Cache keyed by algorithm instance id. Each value holds statistics entries keyed by
        /// CATSBizExecStatisDatas.GetDataKey(). It is read and written only under m_Mutex.
        /// </summary>
        private System.Collections.Generic.Dictionary<string, CATSBizAlgoExecStaticUpdate> m_AlgoExecStaticUpdate = new System.Collections.Generic.Dictionary<string, CATSBizAlgoExecStaticUpdate>();

        private CATSBizManager bizManager = null;
        public CCATSBizAgentAlgoExecStaticUpdateHolder(CATSBizManager bizManager)
        {
            this.bizManager = bizManager;
        }

		/// <summary>
		/// Copies only the subscription flag, the count and the algorithm id. bizManager stays null
		/// and the statistics cache starts empty, so no cached data is carried over.
		/// </summary>
		public CCATSBizAgentAlgoExecStaticUpdateHolder(CCATSBizAgentAlgoExecStaticUpdateHolder holder)
		{
			m_bSubFlag = holder.m_bSubFlag;
			m_nSubCnt = holder.m_nSubCnt;
            m_sAlgoId = holder.m_sAlgoId;
		}

        /// <summary>
        /// Runs when the server pushes statistics. The outer GetNext loop walks algorithm instance
        /// records. For each one, the nested fetch opens that record's statistics list, and the
        /// inner GetNext loop reads one CATSBizExecStatisDatas per row on the same handle. A record
        /// is passed on only after its inner loop ends, so the manager always receives a whole
        /// instance record, not single rows.
        /// </summary>
        private void PubAgentAlgoExecStaticUpdateCallback(IntPtr pArg)
        {
            CATSAPI_CSharp.CATSAPI_Algo.CATSAPI_Fetch_AgentAlgoExecStatisDataResult(bizManager.GetHandle());

            while (CATSAPI_CSharp.CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
            {
                CATSBizAlgoExecStaticUpdate bizExecStaticUpdate = new CATSBizAlgoExecStaticUpdate();

				CATSAPI_CSharp.CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "algoId", out bizExecStaticUpdate.m_strAlgoId);
				CATSAPI_CSharp.CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "algoInstanceId", out bizExecStaticUpdate.m_strAlgoInstanceId);
				CATSAPI_CSharp.CATSAPI.loginfo("AgentAlgoExecUpdate:{0} {1}", bizExecStaticUpdate.m_strAlgoId, bizExecStaticUpdate.m_strAlgoInstanceId);

				CATSAPI_CSharp.CATSAPI_Algo.CATSAPI_Fetch_AgentAlgoExecStatisDataResult_ExecStatisData(bizManager.GetHandle());

				while (CATSAPI_CSharp.CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
				{
					CATSBizExecStatisDatas statis = new CATSBizExecStatisDatas();
					CATSAPI_CSharp.CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "acctType", out statis.m_strAcctType);
					CATSAPI_CSharp.CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "acct", out statis.m_strAcct);
					CATSAPI_CSharp.CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "stockAcct", out statis.m_strStockAcct);
					CATSAPI_CSharp.CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "symbol", out statis.m_strSymbol);
					CATSAPI_CSharp.CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "tradeSide", out statis.m_strTradeSide);

					CATSAPI_CSharp.CATSAPI.CATSAPI_GetIntField(bizManager.GetHandle(), "targetQty", ref statis.m_nTargetQty);
					CATSAPI_CSharp.CATSAPI.CATSAPI_GetIntField(bizManager.GetHandle(), "orderQty", ref statis.m_nOrderQty);
					CATSAPI_CSharp.CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "orderPrice", ref statis.m_dblOrderPrice);

					CATSAPI_CSharp.CATSAPI.CATSAPI_GetIntField(bizManager.GetHandle(), "filledQty", ref statis.m_nFilledQty);
					CATSAPI_CSharp.CATSAPI.CATSAPI_GetIntField(bizManager.GetHandle(), "pendingQty", ref statis.m_nPendingQty);
					CATSAPI_CSharp.CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "avgPrice", ref statis.m_dblAvgPrice);
					CATSAPI_CSharp.CATSAPI.CATSAPI_GetIntField(bizManager.GetHandle(), "cancelQty", ref statis.m_nCancelQty);
					CATSAPI_CSharp.CATSAPI.CATSAPI_GetIntField(bizManager.GetHandle(), "rejectQty", ref statis.m_nRejectQty);

					CATSAPI_CSharp.CATSAPI.CATSAPI_GetIntField(bizManager.GetHandle(), "orderCnt", ref statis.m_nOrderCnt);
					CATSAPI_CSharp.CATSAPI.CATSAPI_GetIntField(bizManager.GetHandle(), "cancelCnt", ref statis.m_nCancelCnt);
					CATSAPI_CSharp.CATSAPI.CATSAPI_GetIntField(bizManager.GetHandle(), "filledCnt", ref statis.m_nFilledCnt);
					CATSAPI_CSharp.CATSAPI.CATSAPI_GetIntField(bizManager.GetHandle(), "pendingCnt", ref statis.m_nPendingCnt);
					CATSAPI_CSharp.CATSAPI.CATSAPI_GetIntField(bizManager.GetHandle(), "rejectCnt", ref statis.m_nRejectCnt);

                    CATSAPI_CSharp.CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "remark", out statis.m_strRemark);
                    CATSAPI_CSharp.CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "lastOrderNo", out statis.m_strLastOrderNo);
                    CATSAPI_CSharp.CATSAPI.CATSAPI_GetIntField(bizManager.GetHandle(), "lastOrderStatus", ref statis.m_nLastOrderStatus);
                    CATSAPI_CSharp.CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "lastError", out statis.m_strLastError);
                    CATSAPI_CSharp.CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "lastOrderType", out statis.m_strLastOrderType);
                    CATSAPI_CSharp.CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "lastOrderPrice", ref statis.m_dblLastOrderPrice);

                    // For EQD account types the trade side is mapped back through
                    // EQDTradeSideConvertBack, using the symbol's commodity type. When the market
                    // data manager has no commodity for the symbol, an empty type string is passed
                    // instead.
                    if(CATSBizBase.IsEQDAcct(statis.m_strAcctType))
                    {
                        var cInfo = bizManager.GetCatsMDManager().GetCommodity(statis.m_strSymbol);
                        statis.m_strTradeSide = CATSBizBase.EQDTradeSideConvertBack(statis.m_strTradeSide, cInfo != null ? cInfo.m_strCommodityType : string.Empty);
                    }

                    // Rows with the same data key overwrite earlier ones, so the last row read for
                    // a key wins.
                    lock(m_Mutex)
                    {
                        bizExecStaticUpdate.m_ExecStaticDatas[statis.GetDataKey()] = statis;
                    }
				}

                // This is reached even when the inner loop read no rows, so an instance record
                // with an empty statistics map still reaches the manager.
                bizManager.GetCatsAlgoManager().UpdateWhenAgentAlgoExecStaticUpdate(bizExecStaticUpdate);
            }
        }

        /// <summary>
        /// Adds one subscriber. If the holder is not flagged subscribed, it sends a subscribe for
        /// m_sAlgoId, and pAnsCB is called later from the answer lambda. Otherwise pAnsCB is called
        /// at once with success. IncSubCnt runs at the end in both paths, but it is skipped when a
        /// synchronous failure throws CATSBizException first.
        /// </summary>
        public int SubAgentAlgoExecStaticUpdate(T_CatsBizNotify<int> pAnsCB, Int64 pAnsArg)
        {
            lock(m_Mutex)
            {
                // The answer lambda captures this same retVal object and fills in its code and
                // message, so pAnsCB receives the server's result.
                CRetVal<int> retVal = new CRetVal<int>();
                retVal.nId = 0;
                retVal.retVal = 0;
                retVal.arg = pAnsArg;

                if (!m_bSubFlag)
                {
                    // PreSub, SetCepCatsAcct, the algoId parameter and Subscribe all act on the
                    // shared handle, and they run in this order inside the lock.
                    CATSAPI_CSharp.CATSAPI_Algo.CATSAPI_PreSub_AgentAlgoExecStatisDataByAlgoId(bizManager.GetHandle());
                    bizManager.SetCepCatsAcct();
                    CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "algoId", m_sAlgoId);
                    if (CATSAPI_CSharp.CATSAPI_Algo.CATSAPI_Subscribe_AgentAlgoExecStatisDataByAlgoId(
                        bizManager.GetHandle(),
                        (IntPtr x) =>
                        {
                            PubAgentAlgoExecStaticUpdateCallback(x);
                        },
                        IntPtr.Zero,
                        (IntPtr x) =>
                        {
                            // Answer lambda. On a non-zero error code it takes back the count with
                            // DecSubCnt and calls SubCanceled; on success it calls SubSuccess.
                            // Exceptions from pAnsCB are logged and not passed back into the API
                            // callback.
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
                        // A non-zero return means Subscribe refused the request. The last error is
                        // logged and thrown to the caller, so IncSubCnt below is never reached.
                        String sErrorMsg;
                        int nErrorCode = CATSAPI_CSharp.CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);

                        CATSAPI_CSharp.CATSAPI.logerror("SubAgentAlgoExecStaticUpdate ({0})", sErrorMsg);
                        throw new CATSBizException
                        {
                            ErrorCode = nErrorCode,
                            ErrorMsg = sErrorMsg,
                            Level = ExceptionLevel.Normal
                        };
                    }
                    else
                    {
                        // SubSuccess is called as soon as the request is accepted, before the
                        // answer arrives. The answer lambda calls SubCanceled if the server later
                        // reports an error.
                        SubSuccess();
                    }
                }
                else
                {
                    // Already subscribed. The handle's last error is reset to 0 with an empty
                    // message, and pAnsCB is called synchronously while m_Mutex is still held.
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
		/// Removes one subscriber. The count is lowered first. A server unsubscribe is sent only
		/// when the holder is flagged subscribed and the count is now zero or less; every other
		/// call just reports success through pAnsCB. Example: after two Sub calls the count is 2.
		/// The first UnSub lowers it to 1 and sends nothing; the second lowers it to 0 and sends
		/// the unsubscribe.
		/// </summary>
		public int UnSubAgentAlgoExecStaticUpdate(T_CatsBizNotify<int> pAnsCB, Int64 pAnsArg)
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
                    CATSAPI_CSharp.CATSAPI_Algo.CATSAPI_PreUnSub_AgentAlgoExecStatisDataByAlgoId(bizManager.GetHandle());
                    bizManager.SetCepCatsAcct();
                    CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "algoId", m_sAlgoId);
                    // An empty instance id is sent with the algorithm id here, the same as ReSub
                    // and ForReSub do; Sub sets only algoId.
                    CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "algoInstanceId", "");

                    // SubCanceled is called before the request goes out. On an error code, the
                    // answer lambda undoes it with IncSubCnt and SubSuccess. On success it calls
                    // SubCanceled again only if the count is still zero or less, that is, if no
                    // Sub has raised it in the meantime.
                    SubCanceled();
                    if (CATSAPI_CSharp.CATSAPI_Algo.CATSAPI_UnSubscribe_AgentAlgoExecStatisDataByAlgoId(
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

                        CATSAPI_CSharp.CATSAPI.logerror("UnSubAgentAlgoExecStaticUpdate failed({0})", sErrorMsg);
                        // On a synchronous failure, SubSuccess puts back the subscribed state
                        // before the exception is thrown.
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
        /// Drops the server subscription ahead of a resubscribe. It leaves m_nSubCnt alone and does
        /// not call SubCanceled, so the holder's state survives until
        /// ReSubAgentAlgoExecStaticUpdate. It does nothing when the holder is not flagged
        /// subscribed. The answer lambda calls bizManager.OneTopicCancelSubComplete whatever the
        /// error code. A synchronous failure is only logged, and in that case
        /// OneTopicCancelSubComplete is not called from here.
        /// </summary>
        public int UnSubAgentAlgoExecStaticUpdateForReSub()
        {
            lock(m_Mutex)
            {
                if (m_bSubFlag)
                {
                    CATSAPI_CSharp.CATSAPI_Algo.CATSAPI_PreUnSub_AgentAlgoExecStatisDataByAlgoId(bizManager.GetHandle());
                    bizManager.SetCepCatsAcct();
                    CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "algoId", m_sAlgoId);
                    CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "algoInstanceId", "");
                    if (CATSAPI_CSharp.CATSAPI_Algo.CATSAPI_UnSubscribe_AgentAlgoExecStatisDataByAlgoId(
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

                        CATSAPI_CSharp.CATSAPI.logerror("UnSubAgentAlgoExecStaticUpdateForReSub {0} failed({1})", m_sAlgoId, sErrorMsg);
                    }
                }
            }
            return 0;
        }

        /// <summary>
        /// Sends a subscribe for m_sAlgoId whatever m_bSubFlag holds, without touching the count or
        /// the flag. The answer and a synchronous failure are both only logged and nothing is
        /// thrown, so the caller gets 0 in every case.
        /// </summary>
        public int ReSubAgentAlgoExecStaticUpdate()
        {
            lock(m_Mutex)
            {
                CATSAPI_CSharp.CATSAPI_Algo.CATSAPI_PreSub_AgentAlgoExecStatisDataByAlgoId(bizManager.GetHandle());
                bizManager.SetCepCatsAcct();
                CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "algoId", m_sAlgoId);
                CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "algoInstanceId", "");
                if (CATSAPI_CSharp.CATSAPI_Algo.CATSAPI_Subscribe_AgentAlgoExecStatisDataByAlgoId(
                    bizManager.GetHandle(),
                    (IntPtr x) =>
                    {
                        PubAgentAlgoExecStaticUpdateCallback(x);
                    },
                    IntPtr.Zero,
                    (IntPtr x) =>
                    {
                        String sErrorMsg;
                        int nErrorCode = CATSAPI_CSharp.CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);
                        if (nErrorCode != 0)
                        {
                            CATSBizManager.CATSBiz_logerror("ReSubAgentAlgoExecStaticUpdate failed[{0}]", sErrorMsg);
                        }
                        else
                        {
                            CATSBizManager.CATSBiz_logerror("ReSubAgentAlgoExecStaticUpdate success");
                        }
                    },
                    IntPtr.Zero
                    ) != 0)
                {
                    String sErrorMsg;
                    CATSAPI_CSharp.CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);

                    CATSAPI_CSharp.CATSAPI.logerror("ReSubAgentAlgoExecStaticUpdate failed({0})", sErrorMsg);
                }
            }
            return 0;
        }

        /// <summary>
        /// Merges an incoming record into the cache by algorithm instance id. For a known instance,
        /// each incoming entry replaces or adds the entry with the same data key, and other keys
        /// are kept. For example, cached keys {A,B} merged with {B,C} give {A, new B, C}. For a new
        /// instance the passed object itself is stored, not a copy, so later merges change that
        /// same object.
        /// </summary>
        public int UpdateAgentAlgoExecStaticUpdate(CATSBizAlgoExecStaticUpdate execStaticUpdate)
        {
            lock(m_Mutex)
            {
                if (m_AlgoExecStaticUpdate.ContainsKey(execStaticUpdate.m_strAlgoInstanceId))
                {
                    foreach(var d in execStaticUpdate.m_ExecStaticDatas)
                    {
                        m_AlgoExecStaticUpdate[execStaticUpdate.m_strAlgoInstanceId].m_ExecStaticDatas[d.Key] = d.Value;
                    }
                }
                else
                {
                    m_AlgoExecStaticUpdate[execStaticUpdate.m_strAlgoInstanceId] = execStaticUpdate;
                }
            }
            return 0;
        }

        /// <summary>
        /// Returns a deep clone, so callers cannot change the cache through the result. For an
        /// instance id that is not cached, the out value is a fresh empty record and the result is
        /// false.
        /// </summary>
        public bool GetAgentAlgoExecStaticUpdate(string algoInstanceId, out CATSBizAlgoExecStaticUpdate execStaticUpdate)
        {
            lock(m_Mutex)
            {
                if (m_AlgoExecStaticUpdate.ContainsKey(algoInstanceId))
                {
                    execStaticUpdate = m_AlgoExecStaticUpdate[algoInstanceId].DeepClone();
                    return true;
                }

                execStaticUpdate = new CATSBizAlgoExecStaticUpdate();
            }
            return false;
        }
    }
}
