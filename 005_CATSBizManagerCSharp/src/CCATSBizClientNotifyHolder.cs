/*
 * Keeps one shared server subscription to client notifications of the type in m_sType and passes
 * each push to the trade manager as a ClientNotify. SubClientNotify and UnSubClientNotify run
 * under m_Mutex and use m_nSubCnt as a reference count. Only a subscribe made while m_bSubFlag is
 * false, or an unsubscribe that brings the count to zero or below, reaches the server; other calls
 * are answered at once. The server's answers come back through request callbacks that adjust the
 * flag and count, and PubClientNotifyCallback handles pushes. ReSubClientNotify sends the
 * subscription again without touching that state.
 */
using CATSAPI_CSharp;
using System;

namespace CATSBizManager_CSharp
{
    internal class CCATSBizClientNotifyHolder : CCATSBizSubHolder
    {
        /// <summary>
        /// Sent as the "type" parameter on subscribe, unsubscribe and resubscribe. It must be set
        /// before the first SubClientNotify, and the unsubscribe sends whatever value it holds
        /// then.
        /// </summary>
        public string m_sType;
        private CATSBizManager bizManager;

        public CCATSBizClientNotifyHolder(CATSBizManager bizManager)
        {
            this.bizManager = bizManager;
        }
        /// <summary>
        /// Copies the flag, the count and the type from another holder.
        /// </summary>
        public CCATSBizClientNotifyHolder(CCATSBizClientNotifyHolder holder)
        {
            m_bSubFlag = holder.m_bSubFlag;
            m_nSubCnt = holder.m_nSubCnt;
            m_sType = holder.m_sType;
        }

        private void PubClientNotifyCallback(IntPtr pArg)
        {
            CATSAPI_Trade.CATSAPI_Fetch_SubscribeClientNotifyResult(bizManager.GetHandle());

            // Only the first record of a push is read, since this is an if rather than a loop. An
            // empty result sends nothing to the trade manager.
            if (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
            { //get the record in series
                ClientNotify pData = new ClientNotify();
                CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "type", out pData.sType);
                CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "subType", out pData.sSubType);
                CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "title", out pData.sTitle);
                CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "date", out pData.sDate);
                CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "time", out pData.sTime);

                // The item sub-result is fetched and walked on the same handle after the header
                // fields are read, so every item goes into this notification's items list.
                CATSAPI_Trade.CATSAPI_Fetch_SubscribeClientNotifyResult_Items(bizManager.GetHandle());
                while (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                {
                    ClientNotifyItem item = new ClientNotifyItem();
                    CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "key", out item.sKey);
                    CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "value", out item.sValue);
                    CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "extraParam", out item.sExtraParam);
                    pData.items.Add(item);
                }

                bizManager.GetCatsTrdManager().UpdateWhenClientNotifyEvent(pData);
            }
        }

        /// <summary>
        /// Starts a subscription or joins the existing one. pAnsCB gets the result later from the
        /// server's answer for a new subscription, or right away when one already exists. Returns 0
        /// unless the subscribe call cannot be sent, in which case it throws CATSBizException.
        /// </summary>
        public int SubClientNotify(T_CatsBizNotify<Int32> pAnsCB, Int64 pAnsArg)
        {
            lock (m_Mutex)
            {
                CRetVal<Int32> retVal = new CRetVal<Int32>();
                retVal.nId = 0;
                retVal.retVal = 0;
                retVal.arg = pAnsArg;

                if (m_bSubFlag == false)
                {
                    // The pre-subscribe setup, the account and the "type" parameter are placed on
                    // the handle, in this order, before the subscribe call that sends them.
                    CATSAPI_Trade.CATSAPI_PreSub_ClientNotify(bizManager.GetHandle());
                    bizManager.SetCatsAcct();
                    CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "type", m_sType);
                    #region replace

                    TS_Notify_t pPushNotifycb = PubClientNotifyCallback;
                    // Handles the server's answer. On failure, DecSubCnt undoes the IncSubCnt
                    // below, so a rejected first subscribe takes the count from 0 to 1 and back to
                    // 0 before the caller is told.
                    TS_Notify_t pReqNotifycb = x =>
                    {
                        string sError = "";

                        int nRetCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sError);
                        if (nRetCode != 0)
                        {
                            DecSubCnt();
                            SubCanceled();
                        }
                        else
                        {
                            SubSuccess();
                        }

                        retVal.nRetCode = nRetCode;
                        retVal.sErrorMsg = sError;
                        // The caller's exception is logged and dropped here, so it never unwinds
                        // into the native layer.
                        try
                        {
                            pAnsCB(retVal);
                        }
                        catch (Exception ex)
                        {
                            CATSBizManager.CATSBiz_logerror(ex.ToString());
                        }
                    };
                    // On a 32-bit process, this explicit conversion throws OverflowException for
                    // values outside the Int32 range.
                    IntPtr pAnsArgIntptr = (IntPtr)pAnsArg;
                    // A nonzero return means the request was not sent. The error is thrown, and
                    // IncSubCnt is skipped.
                    if (CATSAPI_Trade.CATSAPI_Subscribe_ClientNotify(bizManager.GetHandle(), pPushNotifycb, IntPtr.Zero, pReqNotifycb, pAnsArgIntptr) != 0)
                    {
                        string sError = "";
                        int nRetCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sError);
                        CATSAPI.logerror("SubClientNotify failed({0})", sError);
                        CATSBizException ex = new CATSBizException();
                        ex.ErrorCode = nRetCode;
                        ex.ErrorMsg = sError;
                        ex.Level = ExceptionLevel.Normal;
                        throw ex;
                    }
                    else
                    {
                        // Runs once the request has been sent, before the server's answer arrives.
                        SubSuccess();
                    }
                    #endregion
                }
                else
                {
                    // Joins the existing subscription: the last error is reset and the caller is
                    // told of success at once.
                    CATSAPI.CATSAPI_SetLastError(bizManager.GetHandle(), 0, "");
                    retVal.nRetCode = 0;
                    retVal.sErrorMsg = "";

                    try
                    {
                        pAnsCB(retVal);
                    }
                    catch (Exception ex)
                    {
                        CATSBizManager.CATSBiz_logerror(ex.ToString());
                    }
                }
                // Reached on both paths that don't throw.
                IncSubCnt();
            }

            return 0;
        }

        /// <summary>
        /// Decrements first, and asks the server only when the subscription is flagged and the
        /// count is at or below zero. Example: after two SubClientNotify calls the count is 2. The
        /// first unsubscribe drops it to 1 and is answered locally; the second drops it to 0 and
        /// sends the server request.
        /// </summary>
        public int UnSubClientNotify(T_CatsBizNotify<Int32> pAnsCB, Int64 pAnsArg)
        {
            lock (m_Mutex)
            {
                DecSubCnt();
                CRetVal<Int32> retVal = new CRetVal<Int32>();
                retVal.nId = 0;
                retVal.retVal = 0;
                retVal.arg = pAnsArg;

                if (m_bSubFlag == true && m_nSubCnt <= 0)
                {
                    CATSAPI_Trade.CATSAPI_PreUnSub_ClientNotify(bizManager.GetHandle());
                    bizManager.SetCatsAcct();
                    CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "type", m_sType);
                    #region replace
                    // Handles the server's answer. On failure it restores the count and calls
                    // SubSuccess. On success it calls SubCanceled only if the count is still at or
                    // below zero, because a SubClientNotify made while the request was pending
                    // raises it.
                    TS_Notify_t pReqNotifycb = x =>
                    {
                        string sError = "";

                        int nRetCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sError);
                        if (nRetCode != 0)
                        {
                            IncSubCnt();
                            SubSuccess();
                        }
                        else if (m_nSubCnt <= 0)
                        {
                            SubCanceled();
                        }

                        retVal.nRetCode = nRetCode;
                        retVal.sErrorMsg = sError;
                        try
                        {
                            pAnsCB(retVal);
                        }
                        catch (Exception ex)
                        {
                            CATSBizManager.CATSBiz_logerror(ex.ToString());
                        }
                    };
                    IntPtr pAnsArgIntptr = (IntPtr)pAnsArg;
                    // SubCanceled is called before the request is sent. If sending fails, the
                    // SubSuccess below reverses it before the exception is thrown.
                    SubCanceled();
                    // A nonzero return means the unsubscribe was not sent, so the caller gets the
                    // error as a CATSBizException.
                    if (CATSAPI_Trade.CATSAPI_UnSubscribe_ClientNotify(bizManager.GetHandle(), pReqNotifycb, pAnsArgIntptr) != 0)
                    {
                        string sError = "";
                        int nRetCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sError);
                        CATSAPI.logerror("UnSubClientNotify failed({0})", sError);
                        CATSBizException ex = new CATSBizException();
                        ex.ErrorCode = nRetCode;
                        ex.ErrorMsg = sError;
                        ex.Level = ExceptionLevel.Normal;
                        SubSuccess();
                        throw ex;
                    }
                    #endregion
                }
                else
                {
                    // The flag is not set, or the count is still above zero: the call is answered
                    // locally with success and nothing is sent to the server.
                    CATSAPI.CATSAPI_SetLastError(bizManager.GetHandle(), 0, "");
                    retVal.nRetCode = 0;
                    retVal.sErrorMsg = "";

                    try
                    {
                        pAnsCB(retVal);
                    }
                    catch (Exception ex)
                    {
                        CATSBizManager.CATSBiz_logerror(ex.ToString());
                    }
                }
            }

            return 0;
        }

        /// <summary>
        /// Sends the subscription again with the current m_sType, ignoring the flag and the count.
        /// Both outcomes are only logged, and the method returns 0 even when sending fails.
        /// </summary>
        public int ReSubClientNotify()
        {
            lock (m_Mutex)
            {
                CATSAPI_Trade.CATSAPI_PreSub_ClientNotify(bizManager.GetHandle());
                bizManager.SetCatsAcct();
                CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "type", m_sType);
                #region replace
                TS_Notify_t pPushNotifycb = PubClientNotifyCallback;
                TS_Notify_t pReqNotifycb = x =>
                {
                    string sError = "";

                    int nRetCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sError);
                    if (nRetCode != 0)
                    {
                        CATSBizManager.CATSBiz_logerror("ReSubClientNotify failed[{0}]", sError);
                    }
                    else
                    {
                        CATSBizManager.CATSBiz_logerror("ReSubClientNotify success");
                    }
                };
                IntPtr pAnsArgIntptr = IntPtr.Zero;
                if (CATSAPI_Trade.CATSAPI_Subscribe_ClientNotify(bizManager.GetHandle(), pPushNotifycb, IntPtr.Zero, pReqNotifycb, pAnsArgIntptr) != 0)
                {
                    string sError = "";
                    int nRetCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sError);
                    CATSAPI.logerror("ReSubClientNotify failed({0})", sError);
                }
                #endregion
            }

            return 0;
        }
    }
}
