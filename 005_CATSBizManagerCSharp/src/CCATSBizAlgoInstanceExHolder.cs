/*
 * Keeps one reference-counted subscription to algo instance updates for one algo id, plus a cache
 * of instance records keyed by instance id. Sub and UnSub count callers under m_Mutex, so only the
 * first Sub and the UnSub that brings the count to zero or below reach the server. The
 * ForReSub/ReSub pair closes and reopens that subscription without touching the flag or the count.
 * PubAlgoInstanceExCallback turns each published row and its parameter rows into an
 * AlgoInstanceInfoEx for the algo manager. UpdateAlgoInstance merges records into the cache, and
 * GetAlgoInstanceInfo returns deep copies.
 */
using System;
using CATSAPI_CSharp;
using System.Collections.Generic;

namespace CATSBizManager_CSharp
{
    class CCATSBizAlgoInstanceExHolder : CCATSBizSubHolder
    {
        /// <summary>
        /// Sent as the "algoId" parameter on every request; unlike the statistics holder, no
        /// instance id parameter is set.
        /// </summary>
        public string m_sAlgoId;
        /// <summary>
        /// Public, keyed by algoInstId; the methods of this holder only touch it under m_Mutex.
        /// </summary>
        public Dictionary<string, AlgoInstanceInfoEx> m_AlgoInstance = new Dictionary<string, AlgoInstanceInfoEx>();
        private CATSBizManager bizManager;
        public CCATSBizAlgoInstanceExHolder(CATSBizManager bizManager)
        {
            this.bizManager = bizManager;
        }

        /// <summary>
        /// Copies only the flag, the count and the algo id; the instance cache starts empty and no
        /// manager reference is taken from the source.
        /// </summary>
        public CCATSBizAlgoInstanceExHolder(CCATSBizAlgoInstanceExHolder holder)
        {
            m_bSubFlag = holder.m_bSubFlag;
            m_nSubCnt = holder.m_nSubCnt;
            m_sAlgoId = holder.m_sAlgoId;
        }
        
        /// <summary>
        /// Publish handler. For each row it reads the identity, status and time fields, then does a
        /// nested fetch of name/value parameter rows, and passes the record to the algo manager
        /// together with its algo id.
        /// </summary>
        void PubAlgoInstanceExCallback(IntPtr pArg)
        {
            CATSAPI_Algo.CATSAPI_Fetch_AlgoInstanceResultEx(bizManager.GetHandle());

            while (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
            {
                AlgoInstanceInfoEx AlgoInstObj = new AlgoInstanceInfoEx();

                CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "algoId", out AlgoInstObj.algoId);
                CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "algoInstanceId", out AlgoInstObj.algoInstId);
                CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "catsAcct", out AlgoInstObj.catsAcct);
                CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "stopped", out AlgoInstObj.stoped);
                // The level arrives as text. Convert.ToInt32 turns "3" into 3, while text that is
                // not an integer, such as "" or "abc", throws and is stored as -1.
                string sLevel = "";
                CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "level", out sLevel);
                try
                {
                    AlgoInstObj.msgLevel = Convert.ToInt32(sLevel);
                }
                catch (Exception)
                { 
                    AlgoInstObj.msgLevel = -1;
                }
                CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "message", out AlgoInstObj.message);
                CATSAPI.CATSAPI_GetIntField(bizManager.GetHandle(), "date", ref AlgoInstObj.date);
                CATSAPI.CATSAPI_GetIntField(bizManager.GetHandle(), "time", ref AlgoInstObj.time);
                CATSAPI.CATSAPI_GetIntField(bizManager.GetHandle(), "startTime", ref AlgoInstObj.startTime);
                CATSAPI.CATSAPI_GetIntField(bizManager.GetHandle(), "stopTime", ref AlgoInstObj.stopTime);

                // Switches the handle to the parameter rows of the current instance; a name that
                // appears twice keeps its last value.
                CATSAPI_Algo.CATSAPI_Fetch_AlgoInstanceParamResultEx(bizManager.GetHandle());
                while (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                {
                    string sParamName;
                    string sParamValue;
                    CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "name", out sParamName);
                    CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "value", out sParamValue);
                    AlgoInstObj.m_Params[sParamName] = sParamValue;
                }
               
                // Called once per instance row, after all its parameters are read.
                bizManager.GetCatsAlgoManager().UpdateWhenAlgoInstanceEx(AlgoInstObj.algoId, AlgoInstObj);
            }
        }

        /// <summary>
        /// Same counting scheme as the statistics holder. The first caller subscribes, and later
        /// callers are answered at once with 0. The count rises on every normal return, and a
        /// synchronous Subscribe failure throws before it is raised. Returns 0.
        /// </summary>
        public int SubAlgoInstanceEx(T_CatsBizNotify<int> pAnsCB, long pAnsArg)
        {
            CRetVal<int> objRetVal;
            lock (m_Mutex)
            {
                objRetVal = new CRetVal<int>
                {
                    nId = 0,
                    retVal = 0,
                    arg = pAnsArg
                };

                if (!m_bSubFlag)
                {
                    // PreSub, account, algo id and Subscribe act on the shared handle in that
                    // order, under m_Mutex.
                    CATSAPI_Algo.CATSAPI_PreSub_AlgoInstanceEx(bizManager.GetHandle());

                    bizManager.SetCatsAcct();
                    CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "algoId", m_sAlgoId);

                    if (CATSAPI_Algo.CATSAPI_Subscribe_AlgoInstanceEx(bizManager.GetHandle(), PubAlgoInstanceExCallback, IntPtr.Zero,
                          (IntPtr x) =>
                          {
                              // Asynchronous answer. On error it undoes this call's count
                              // increment and clears the flag; on success it sets the flag again.
                              // Exceptions from the caller's callback are logged and not rethrown.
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
                          }, (IntPtr)pAnsArg) != 0)
                    {
                        // Request not sent: the error is logged and thrown with the flag and the
                        // count unchanged.
                        string errMsg;
                        int iRetCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out errMsg);
                        CATSAPI.logerror("SubAlgoInstanceEx failed({0})", errMsg);

                        throw new CATSBizException
                        {
                            ErrorCode = iRetCode,
                            ErrorMsg = errMsg,
                            Level = ExceptionLevel.Normal
                        };
                    }

                    // The flag is set before the answer arrives, so a concurrent Sub takes the
                    // immediate path.
                    SubSuccess();
                }
                else
                {
                    // Already subscribed: the last error is reset to 0 and pAnsCB runs
                    // synchronously inside the lock.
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

                // Example: three Subs give a count of 3 and still one server subscription.
                IncSubCnt();

            }
            return 0;
        }

        /// <summary>
        /// Lowers the count first, and sends UnSubscribe only when the flag is set and the count is
        /// now zero or below; otherwise it answers at once with code 0. Example: with a count of 3,
        /// two UnSubs answer immediately and the third unsubscribes.
        /// </summary>
        public int UnSubAlgoInstanceEx(T_CatsBizNotify<int> pAnsCB, long pAnsArg)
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
                    CATSAPI_Algo.CATSAPI_PreUnSub_AlgoInstanceEx(bizManager.GetHandle());

                    bizManager.SetCatsAcct();
                    
                    CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "algoId", m_sAlgoId);

                    // Clearing the flag before sending makes a Sub arriving meanwhile open a fresh
                    // subscription.
                    SubCanceled();
                    if (CATSAPI_Algo.CATSAPI_UnSubscribe_AlgoInstanceEx(bizManager.GetHandle(),
                            (IntPtr x) =>
                            {
                                // On failure, the count and the flag are restored. On success, the
                                // flag is cleared again only if the count is still zero or below.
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
                            }, (IntPtr)pAnsArg) != 0)
                    {
                        string errMsg;
                        // Request not sent: the flag is restored before the throw, while the count
                        // stays lowered.
                        int iRetCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out errMsg);
                        CATSAPI.logerror("UnSubAlgoInstanceEx failed({0})", errMsg);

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
        /// When the flag is set, closes the server subscription but keeps the flag and the count
        /// for ReSubAlgoInstanceEx. The answer reports to OneTopicCancelSubComplete; a send failure
        /// is only logged.
        /// </summary>
        public int UnSubAlgoInstanceExForReSub()
        {
            lock (m_Mutex)
            {
                if (m_bSubFlag)
                {
                    CATSAPI_Algo.CATSAPI_PreUnSub_AlgoInstanceEx(bizManager.GetHandle());

                    bizManager.SetCatsAcct();
                    CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "algoId", m_sAlgoId);

                    if (CATSAPI_Algo.CATSAPI_UnSubscribe_AlgoInstanceEx(bizManager.GetHandle(),
                            (IntPtr x) =>
                            {
                                string errMsg;
                                CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out errMsg);

                                bizManager.OneTopicCancelSubComplete();
                            }, IntPtr.Zero) != 0)
                    {
                        string errMsg;
                        CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out errMsg);
                        CATSAPI.logerror("UnSubAlgoInstanceExForReSub {0} failed({1})", m_sAlgoId, errMsg);
                    }
                }
            }
            return 0;
        }

        /// <summary>
        /// Reopens the subscription for m_sAlgoId unconditionally, with no flag or count change and
        /// no caller callback; the result is only written to the error log.
        /// </summary>
        public int ReSubAlgoInstanceEx()
        {
            lock (m_Mutex)
            {
                CATSAPI_Algo.CATSAPI_PreSub_AlgoInstanceEx(bizManager.GetHandle());

                bizManager.SetCatsAcct();
                CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "algoId", m_sAlgoId);

                if (CATSAPI_Algo.CATSAPI_Subscribe_AlgoInstanceEx(bizManager.GetHandle(), PubAlgoInstanceExCallback, IntPtr.Zero,
                    (IntPtr x) =>
                    {
                        string errMsg;
                        int iRetCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out errMsg);
                        if (iRetCode != 0)
                        {
                            CATSBizManager.CATSBiz_logerror("ReSubAlgoInstanceEx failed[{0}]", errMsg);
                        }
                        else
                        {
                            CATSBizManager.CATSBiz_logerror("ReSubAlgoInstanceEx success");
                        }
                    }, IntPtr.Zero) != 0)
                {
                    string errMsg;
                    CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out errMsg);
                    CATSAPI.logerror("ReSubAlgoInstanceEx failed({0})", errMsg);
                }
            }
            return 0;
        }

        /// <summary>
        /// For a known instance id, updates the stored record in place and returns 1. The stopped
        /// flag, message, date, time, start time and stop time are replaced, parameters are merged
        /// by name, and algoId, catsAcct and msgLevel keep their old values. Example: params {a=1,
        /// b=2} plus an update with {b=5, c=3} give {a=1, b=5, c=3}. For an unknown id, the passed
        /// object itself is stored and 0 is returned.
        /// </summary>
        public int UpdateAlgoInstance(AlgoInstanceInfoEx algoInfoEx)
        {
            lock (m_Mutex)
            {
                AlgoInstanceInfoEx oldInfo = null;
                if (m_AlgoInstance.TryGetValue(algoInfoEx.algoInstId, out oldInfo))
                {
                    oldInfo.stoped = algoInfoEx.stoped;
                    oldInfo.message = algoInfoEx.message;
                    oldInfo.date = algoInfoEx.date;
                    oldInfo.time = algoInfoEx.time;
                    oldInfo.startTime = algoInfoEx.startTime;
                    oldInfo.stopTime = algoInfoEx.stopTime;
                    
                    foreach (KeyValuePair<string, string> kv in algoInfoEx.m_Params)
                    {
                        oldInfo.m_Params[kv.Key] = kv.Value;
                    }
                    
                    return 1;
                }
                else
                {
                    m_AlgoInstance[algoInfoEx.algoInstId] = algoInfoEx;
                }
            }
            return 0;
        }
        /// <summary>
        /// Returns a deep copy so the caller cannot change the cached record; when the id is not
        /// found, it returns a new empty record and false.
        /// </summary>
        public bool GetAlgoInstanceInfo(string algoInstanceId, out AlgoInstanceInfoEx execStaticUpdate)
        {
            lock (m_Mutex)
            {
                if (m_AlgoInstance.ContainsKey(algoInstanceId))
                {
                    execStaticUpdate = m_AlgoInstance[algoInstanceId].DeepClone();
                    return true;
                }
                else
                {
                    execStaticUpdate = new AlgoInstanceInfoEx();
                    return false;
                }
            }
        }
    }
}
