/*
 * Keeps one reference-counted subscription to execution statistics for one algo id, plus a cache
 * of the statistics received, keyed by algo instance id. Sub and UnSub count callers under
 * m_Mutex. Only the first Sub opens the server subscription, and only the UnSub that brings the
 * count to zero or below closes it; every other call is answered at once with code 0. Published
 * rows enter through PubAlgoExecStaticUpdateCallback, which builds one statistics object per
 * instance and passes it to the algo manager. UpdateAlgoExecStaticUpdate merges statistics objects
 * into the cache, GetAlgoExecStaticUpdate hands out deep copies, and the ForReSub/ReSub pair
 * closes and reopens the server subscription without touching the flag or the count.
 */
using System;
using System.Collections.Generic;
using CATSAPI_CSharp;

namespace CATSBizManager_CSharp
{
    /// <summary>
    /// The subscription flag, the caller count, m_Mutex and the
    /// SubSuccess/SubCanceled/IncSubCnt/DecSubCnt helpers come from CCATSBizSubHolder.
    /// </summary>
    class CCATSBizAlgoExecStaticUpdateHolder : CCATSBizSubHolder
    {
        /// <summary>
        /// Sent as the "algoId" parameter on every subscribe and unsubscribe request, so it should
        /// hold the target id before the first Sub; unsubscribing uses the same value.
        /// </summary>
        public string m_sAlgoId;
        /// <summary>
        /// Keyed by algoInstanceId; each value holds per-account rows keyed by their GetDataKey().
        /// Only read or written under m_Mutex.
        /// </summary>
        private Dictionary<string, CATSBizAlgoExecStaticUpdate> m_AlgoExecStaticUpdate = new Dictionary<string, CATSBizAlgoExecStaticUpdate>();
        private CATSBizManager bizManager = null;
        /// <summary>
        /// The manager supplies the handle that every API call here goes through.
        /// </summary>
        public CCATSBizAlgoExecStaticUpdateHolder(CATSBizManager bizManager)
        {
            this.bizManager = bizManager;
        }
        
        /// <summary>
        /// Copies only the subscription flag, the count and the algo id; the statistics cache
        /// starts empty and no manager reference is taken from the source.
        /// </summary>
        public CCATSBizAlgoExecStaticUpdateHolder(CCATSBizAlgoExecStaticUpdateHolder holder)
        {
            m_bSubFlag = holder.m_bSubFlag;
            m_nSubCnt = holder.m_nSubCnt;
            m_sAlgoId = holder.m_sAlgoId;
        }

        /// <summary>
        /// Publish handler. Each outer row gives an algo id and instance id, then a nested fetch
        /// yields that instance's per-account rows. Each of these is read field by field and stored
        /// under its GetDataKey(), so a later row with the same key replaces an earlier one. The
        /// finished object goes to the algo manager once per outer row, after its nested rows are
        /// read.
        /// </summary>
        void PubAlgoExecStaticUpdateCallback(IntPtr pArg)
        {
            CATSAPI_Algo.CATSAPI_Fetch_AlgoExecStatisDataResult(bizManager.GetHandle());

            // GetNext returning 0 means a row is available; any other value ends the loop.
            while (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
            {
                CATSBizAlgoExecStaticUpdate execStaticData = new CATSBizAlgoExecStaticUpdate();

                CATSAPI.CATSAPI_GetCStrField(this.bizManager.GetHandle(), "algoId", out execStaticData.m_strAlgoId);
                CATSAPI.CATSAPI_GetCStrField(this.bizManager.GetHandle(), "algoInstanceId", out execStaticData.m_strAlgoInstanceId);
                CATSAPI.loginfo("AlgoExecUpdate:{0} {1}",execStaticData.m_strAlgoId, execStaticData.m_strAlgoInstanceId);
                
                // Switches the handle to the nested per-account rows of the current outer row.
                CATSAPI_Algo.CATSAPI_Fetch_AlgoExecStatisDataResult_ExecStatisData(bizManager.GetHandle());

                while (CATSAPI.CATSAPI_GetNext(this.bizManager.GetHandle()) == 0)
                {
                    CATSBizExecStatisDatas execPerAcctData = new CATSBizExecStatisDatas();

                    // 获取回调过来的交易账户数据
                    CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "acctType", out execPerAcctData.m_strAcctType);
                    CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "acct", out execPerAcctData.m_strAcct);
                    CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "stockAcct", out execPerAcctData.m_strStockAcct);
                    CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "symbol", out execPerAcctData.m_strSymbol);
                    CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "tradeSide", out execPerAcctData.m_strTradeSide);
                    CATSAPI.CATSAPI_GetIntField(bizManager.GetHandle(), "targetQty", ref execPerAcctData.m_nTargetQty);
                    CATSAPI.CATSAPI_GetIntField(bizManager.GetHandle(), "orderQty", ref execPerAcctData.m_nOrderQty);
                    CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "orderPrice", ref execPerAcctData.m_dblOrderPrice);
                    CATSAPI.CATSAPI_GetIntField(bizManager.GetHandle(), "filledQty", ref execPerAcctData.m_nFilledQty);
                    CATSAPI.CATSAPI_GetIntField(bizManager.GetHandle(), "pendingQty", ref execPerAcctData.m_nPendingQty);
                    CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "avgPrice", ref execPerAcctData.m_dblAvgPrice);
                    CATSAPI.CATSAPI_GetIntField(bizManager.GetHandle(), "cancelQty", ref execPerAcctData.m_nCancelQty);
                    CATSAPI.CATSAPI_GetIntField(bizManager.GetHandle(), "rejectQty", ref execPerAcctData.m_nRejectQty);
                    CATSAPI.CATSAPI_GetIntField(bizManager.GetHandle(), "orderCnt", ref execPerAcctData.m_nOrderCnt);
                    CATSAPI.CATSAPI_GetIntField(bizManager.GetHandle(), "cancelCnt", ref execPerAcctData.m_nCancelCnt);
                    CATSAPI.CATSAPI_GetIntField(bizManager.GetHandle(), "filledCnt", ref execPerAcctData.m_nFilledCnt);
                    CATSAPI.CATSAPI_GetIntField(bizManager.GetHandle(), "pendingCnt", ref execPerAcctData.m_nPendingCnt);
                    CATSAPI.CATSAPI_GetIntField(bizManager.GetHandle(), "rejectCnt", ref execPerAcctData.m_nRejectCnt);
                    CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "remark", out execPerAcctData.m_strRemark);
                    CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "lastOrderNo", out execPerAcctData.m_strLastOrderNo);
                    CATSAPI.CATSAPI_GetIntField(bizManager.GetHandle(), "lastOrderStatus", ref execPerAcctData.m_nLastOrderStatus);
                    CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "lastError", out execPerAcctData.m_strLastError);
                    CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "lastOrderType", out execPerAcctData.m_strLastOrderType);
                    CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "lastOrderPrice", ref execPerAcctData.m_dblLastOrderPrice);


                    // AlgoExecStatisData中获取的方向需要不需要转换下，因为从算法单中传方向转成API方向时会有转换，这里返回也需要转回
                    if (CATSBizBase.IsEQDAcct(execPerAcctData.m_strAcctType))
                    {
                        // The commodity type from market data feeds the EQD side conversion; when
                        // the symbol is not found, an empty string is passed in its place.
                        Commodity commInfo = bizManager.GetCatsMDManager().GetCommodity(execPerAcctData.m_strSymbol);
                        execPerAcctData.m_strTradeSide = CATSBizBase.EQDTradeSideConvertBack(execPerAcctData.m_strTradeSide, commInfo != null ? commInfo.m_strCommodityType : string.Empty);
                    }
                    if (CATSBizBase.IsSWAPAcct(execPerAcctData.m_strAcctType))
                    {
                        // The SWAP conversion needs only the side value itself, not the commodity.
                        execPerAcctData.m_strTradeSide = CATSBizBase.SWAPTradeSideConvertBack(execPerAcctData.m_strTradeSide);
                    }

                    // Inserts or overwrites the entry for this account key in the instance's map.
                    lock (m_Mutex)
                    {
                        execStaticData.m_ExecStaticDatas[execPerAcctData.GetDataKey()] = execPerAcctData;
                    }
                }
                // Hands the whole instance object to the algo manager, even when no nested rows
                // were read and its map is empty.
                bizManager.GetCatsAlgoManager().UpdateWhenAlgoExecStaticUpdate(execStaticData);
            }
        }

        /// <summary>
        /// Adds one caller. When the flag is not set, it sends PreSub, the account, the parameters
        /// and then Subscribe; when the flag is set, pAnsCB runs at once with code 0. The count
        /// rises by one on every normal return. A synchronous Subscribe failure throws
        /// CATSBizException before the count is raised. pAnsArg is passed to the API and copied
        /// into the answer's arg. Returns 0.
        /// </summary>
        public int SubAlgoExecStaticUpdate(T_CatsBizNotify<int> pAnsCB, long pAnsArg)
        {
            CRetVal<int> objRetVal;
            lock (m_Mutex)
            {
                // The asynchronous answer lambda captures this object and fills nRetCode and
                // sErrorMsg later.
                objRetVal = new CRetVal<int>
                {
                    nId = 0,
                    retVal = 0,
                    arg = pAnsArg
                };

                if (!m_bSubFlag)
                {
                    // PreSub, account, parameters and Subscribe all act on the same shared handle,
                    // in that order, and the whole sequence runs under m_Mutex so that other calls
                    // on this holder cannot interleave their own parameters.
                    CATSAPI_Algo.CATSAPI_PreSub_AlgoExecStatisDataByAlgoId(bizManager.GetHandle());
                    
                    bizManager.SetCatsAcct();
                    CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "algoId", m_sAlgoId);
                    CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "algoInstanceId", "");

                    if (CATSAPI_Algo.CATSAPI_Subscribe_AlgoExecStatisDataByAlgoId(bizManager.GetHandle(), PubAlgoExecStaticUpdateCallback, IntPtr.Zero,
                          (IntPtr x) =>
                          {
                              // Asynchronous answer. On error it undoes this call's count
                              // increment and clears the flag that was set right after sending; on
                              // success it sets the flag again. In both cases the caller's
                              // callback receives the code and message, and any exception it
                              // throws is logged and not rethrown.
                              string errMsg;
                              int iRetCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out errMsg);
                              if (iRetCode != 0)
                              {
                                  DecSubCnt();
                                  SubCanceled();
                              }
                              else
                              {
                                  SubSuccess();
                              }

                              objRetVal.nRetCode = iRetCode;
                              objRetVal.sErrorMsg = errMsg;

                              try
                              {
                                  pAnsCB(objRetVal);
                              }
                              catch (Exception e)
                              {
                                  CATSBizManager.CATSBiz_logerror(e.ToString());
                              }
                          }, (IntPtr) pAnsArg) != 0)
                    {
                        // A nonzero return means the request was not sent; the error is logged and
                        // thrown, leaving the flag and the count unchanged.
                        string errMsg;
                        int iRetCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out errMsg);
                        CATSAPI.logerror("SubAlgoExecStaticUpdate ({0})", errMsg);

                        throw new CATSBizException
                        {
                            ErrorCode = iRetCode,
                            ErrorMsg = errMsg,
                            Level = ExceptionLevel.Normal
                        };
                    }

                    // Marks the topic subscribed as soon as the request is accepted, so a second
                    // Sub arriving before the answer takes the immediate path instead of
                    // subscribing again.
                    SubSuccess();
                }
                else
                {
                    // Already subscribed: the handle's last error is reset to 0 and the answer is
                    // delivered synchronously, still inside the lock.
                    CATSAPI.CATSAPI_SetLastError(bizManager.GetHandle(), 0, "");

                    objRetVal.nRetCode = 0;
                    objRetVal.sErrorMsg = "";

                    try
                    {
                        pAnsCB(objRetVal);
                    }
                    catch (Exception e)
                    {
                        CATSBizManager.CATSBiz_logerror(e.ToString());
                    }
                }

                // Example: two Sub calls leave the count at 2 with a single server subscription.
                IncSubCnt();

            }
            return 0;
        }

        /// <summary>
        /// Removes one caller. The count is lowered first, and an UnSubscribe is sent only when the
        /// flag is set and the count is now zero or below; otherwise the answer comes at once with
        /// code 0. Example: after two Subs, the first UnSub goes from 2 to 1 and answers
        /// immediately, and the second goes to 0 and unsubscribes.
        /// </summary>
        public int UnSubAlgoExecStaticUpdate(T_CatsBizNotify<int> pAnsCB, long pAnsArg)
        {
            CRetVal<int> objRetVal;
            lock (m_Mutex)
            {
                DecSubCnt();
                objRetVal = new CRetVal<int>
                {
                    nId = 0,
                    retVal = 0,
                    arg = pAnsArg
                };

                if (m_bSubFlag && (m_nSubCnt <= 0))
                {
                    CATSAPI_Algo.CATSAPI_PreUnSub_AlgoExecStatisDataByAlgoId(bizManager.GetHandle());

                    bizManager.SetCatsAcct();
                    CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "algoId", m_sAlgoId);
                    CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "algoInstanceId", "");

                    // The flag is cleared before the request is sent, so a Sub arriving in the
                    // meantime opens a new subscription instead of counting on the one being
                    // closed.
                    SubCanceled();
                    if (CATSAPI_Algo.CATSAPI_UnSubscribe_AlgoExecStatisDataByAlgoId(bizManager.GetHandle(),
                            (IntPtr x) =>
                            {
                                // On failure, the count and the flag are restored so the
                                // subscription stays in use. On success, the flag is cleared again
                                // only if no Sub has raised the count since.
                                string errMsg;
                                int iRetCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out errMsg);
                                if (iRetCode != 0)
                                {
                                    IncSubCnt();
                                    SubSuccess();
                                }
                                else if (m_nSubCnt <= 0)
                                {
                                    SubCanceled();
                                }

                                objRetVal.nRetCode = iRetCode;
                                objRetVal.sErrorMsg = errMsg;

                                try
                                {
                                    pAnsCB(objRetVal);
                                }
                                catch (Exception e)
                                {
                                    CATSBizManager.CATSBiz_logerror(e.ToString());
                                }
                            }, (IntPtr) pAnsArg) != 0)
                    {
                        string errMsg;
                        // Request not sent: SubSuccess restores the flag before the error is
                        // thrown, while the count stays lowered.
                        int iRetCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out errMsg);
                        CATSAPI.logerror("UnSubAlgoExecStaticUpdate failed({0})", errMsg);

                        SubSuccess();
                        throw new CATSBizException
                        {
                            ErrorCode = iRetCode,
                            ErrorMsg = errMsg,
                            Level = ExceptionLevel.Normal
                        };
                    }
                }
                else
                {
                    CATSAPI.CATSAPI_SetLastError(bizManager.GetHandle(), 0, "");

                    objRetVal.nRetCode = 0;
                    objRetVal.sErrorMsg = "";

                    try
                    {
                        pAnsCB(objRetVal);
                    }
                    catch (Exception e)
                    {
                        CATSBizManager.CATSBiz_logerror(e.ToString());
                    }
                }
            }
            return 0;
        }

        /// <summary>
        /// If the flag is set, closes the server subscription but leaves the flag and the count as
        /// they are, so ReSubAlgoExecStaticUpdate can reopen it. The answer calls
        /// OneTopicCancelSubComplete on the manager; a failed send is only logged, and that call is
        /// not made.
        /// </summary>
        public int UnSubAlgoExecStaticUpdateForReSub()
        {
            lock (m_Mutex)
            {
                if (m_bSubFlag)
                {
                    CATSAPI_Algo.CATSAPI_PreUnSub_AlgoExecStatisDataByAlgoId(bizManager.GetHandle());

                    bizManager.SetCatsAcct();
                    CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "algoId", m_sAlgoId);
                    CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "algoInstanceId", "");

                    if (CATSAPI_Algo.CATSAPI_UnSubscribe_AlgoExecStatisDataByAlgoId(bizManager.GetHandle(),
                            (IntPtr x) =>
                            {
                                string errMsg;
                                CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out errMsg);

                                bizManager.OneTopicCancelSubComplete();
                            }, IntPtr.Zero) != 0)
                    {
                        string errMsg;
                        CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out errMsg);
                        CATSAPI.logerror("UnSubAlgoExecStaticUpdateForReSub {0} failed({1})", m_sAlgoId, errMsg);
                    }
                }
            }
            return 0;
        }

        /// <summary>
        /// Reopens the subscription for m_sAlgoId without checking or changing the flag or the
        /// count, and without a caller callback. The outcome is only logged, through the error log
        /// in both cases.
        /// </summary>
        public int ReSubAlgoExecStaticUpdate()
        {
            lock (m_Mutex)
            {
                CATSAPI_Algo.CATSAPI_PreSub_AlgoExecStatisDataByAlgoId(bizManager.GetHandle());

                bizManager.SetCatsAcct();
                CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "algoId", m_sAlgoId);
                CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "algoInstanceId", "");

                if (CATSAPI_Algo.CATSAPI_Subscribe_AlgoExecStatisDataByAlgoId(bizManager.GetHandle(), PubAlgoExecStaticUpdateCallback, IntPtr.Zero,
                    (IntPtr x) =>
                    {
                        string errMsg;
                        int iRetCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out errMsg);
                        if (iRetCode != 0)
                        {
                            CATSBizManager.CATSBiz_logerror("ReSubAlgoExecStaticUpdate failed[{0}]", errMsg);
                        }
                        else
                        {
                            CATSBizManager.CATSBiz_logerror("ReSubAlgoExecStaticUpdate success");
                        }
                    }, IntPtr.Zero) != 0)
                {
                    string errMsg;
                    CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out errMsg);
                    CATSAPI.logerror("ReSubAlgoExecStaticUpdate failed({0})", errMsg);
                }
            }
            return 0;
        }

        /// <summary>
        /// Merges a statistics object into the cache by instance id. For a known instance, each
        /// per-account entry of the update replaces or adds the entry with the same key, and
        /// entries missing from the update stay; for example, a cache with keys A, B and an update
        /// with B', C gives A, B', C. For a new instance, the passed object itself is stored rather
        /// than a copy, so later changes to it show in the cache. Returns 0.
        /// </summary>
        public int UpdateAlgoExecStaticUpdate(CATSBizAlgoExecStaticUpdate execStaticUpdate)
        {
            lock (m_Mutex)
            {
                if (m_AlgoExecStaticUpdate.ContainsKey(execStaticUpdate.m_strAlgoInstanceId))
                {
                    foreach (KeyValuePair<string, CATSBizExecStatisDatas> keyValuePair in execStaticUpdate.m_ExecStaticDatas)
                    {
                        m_AlgoExecStaticUpdate[execStaticUpdate.m_strAlgoInstanceId].m_ExecStaticDatas[keyValuePair.Key]
                            = keyValuePair.Value;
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
        /// Returns a deep copy, so changes made by the caller do not reach the cache; when the id
        /// is not found, it returns a new empty object and false.
        /// </summary>
        public bool GetAlgoExecStaticUpdate(string algoInstanceId, out CATSBizAlgoExecStaticUpdate execStaticUpdate)
        {
            lock (m_Mutex)
            {
                if (m_AlgoExecStaticUpdate.ContainsKey(algoInstanceId))
                {
                    execStaticUpdate = m_AlgoExecStaticUpdate[algoInstanceId].DeepClone();
                    return true;
                }
                else
                {
                    execStaticUpdate = new CATSBizAlgoExecStaticUpdate();
                    return false;
                }
            }
        }
    }
}
