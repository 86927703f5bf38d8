/*
 * Keeps one shared server subscription to notifications for the trading account in m_sAcctType and
 * m_sAcct, and passes each push to the trade manager as a TradeAcctNotify. SubTradeAcctNotify and
 * UnSubTradeAcctNotify run under m_Mutex and treat m_nSubCnt as a reference count. Only a
 * subscribe made while m_bSubFlag is false, or an unsubscribe that brings the count to zero or
 * below, reaches the server; other calls are answered at once. The request callbacks adjust the
 * flag and count when the server answers. ReSubTradeAcctNotify sends the subscription again
 * without touching that state.
 */
using CATSAPI_CSharp;
using System;

namespace CATSBizManager_CSharp
{
    internal class CCATSBizTradeAcctNotifyHolder : CCATSBizSubHolder
    {
        /// <summary>
        /// These two fields are sent as the "acctType" and "acct" parameters on every subscribe,
        /// unsubscribe and resubscribe. They must be set before the first SubTradeAcctNotify.
        /// </summary>
        public string m_sAcctType;
        public string m_sAcct;
        private CATSBizManager bizManager;

        public CCATSBizTradeAcctNotifyHolder(CATSBizManager bizManager)
        {
            this.bizManager = bizManager;
        }
        /// <summary>
        /// Copies the flag, the count and both account fields from another holder.
        /// </summary>
        public CCATSBizTradeAcctNotifyHolder(CCATSBizTradeAcctNotifyHolder holder)
        {
            m_bSubFlag = holder.m_bSubFlag;
            m_nSubCnt = holder.m_nSubCnt;
            m_sAcctType = holder.m_sAcctType;
            m_sAcct = holder.m_sAcct;
        }

        /// <summary>
        /// Reads only the first record of a push into the seven header fields. An empty result
        /// forwards nothing.
        /// </summary>
        private void PubTradeAcctNotifyCallback(IntPtr pArg)
        {
            CATSAPI_Trade.CATSAPI_Fetch_SubscribeTradeAcctNotifyResult(bizManager.GetHandle());

            if (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
            { //get the record in series
                TradeAcctNotify pData = new TradeAcctNotify();
                CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "acctType", out pData.sAcctType);
                CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "acct", out pData.sAcct);
                CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "type", out pData.sType);
                CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "subType", out pData.sSubType);
                CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "title", out pData.sTitle);
                CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "date", out pData.sDate);
                CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "time", out pData.sTime);

                // The item sub-result is fetched and walked on the same handle after the header is
                // read, so each item is attached to this notification.
                CATSAPI_Trade.CATSAPI_Fetch_SubscribeTradeAcctNotifyResult_Items(bizManager.GetHandle());
                while (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                {
                    TradeAcctNotifyItem item = new TradeAcctNotifyItem();
                    CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "key", out item.sKey);
                    CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "value", out item.sValue);
                    CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "extraParam", out item.sExtraParam);
                    pData.items.Add(item);
                }

                // Each push produces at most one UpdateWhenTradeAcctNotifyEvent call.
                bizManager.GetCatsTrdManager().UpdateWhenTradeAcctNotifyEvent(pData);
            }
        }

        /// <summary>
        /// Starts a subscription or joins the existing one. pAnsCB is answered later from the
        /// server for a new subscription, or immediately otherwise. Returns 0 unless the subscribe
        /// call cannot be sent, in which case it throws CATSBizException.
        /// </summary>
        public int SubTradeAcctNotify(T_CatsBizNotify<Int32> pAnsCB, Int64 pAnsArg)
        {
            lock (m_Mutex)
            {
                CRetVal<Int32> retVal = new CRetVal<Int32>();
                retVal.nId = 0;
                retVal.retVal = 0;
                retVal.arg = pAnsArg;

                if (m_bSubFlag == false)
                {
                    // The setup, the account and both parameters are staged on the handle in this
                    // order before the subscribe call sends them.
                    CATSAPI_Trade.CATSAPI_PreSub_TradeAcctNotify(bizManager.GetHandle());
                    bizManager.SetCatsAcct();
                    CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acctType", m_sAcctType);
                    CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acct", m_sAcct);
                    #region replace

                    TS_Notify_t pPushNotifycb = PubTradeAcctNotifyCallback;
                    // Handles the server's answer. On failure, DecSubCnt offsets the IncSubCnt
                    // below, so a rejected first subscribe leaves the count at 0 (0 to 1 to 0).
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
                        // Exceptions from the caller's callback are logged and swallowed, so they
                        // don't unwind into the native layer.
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
                    if (CATSAPI_Trade.CATSAPI_Subscribe_TradeAcctNotify(bizManager.GetHandle(), pPushNotifycb, IntPtr.Zero, pReqNotifycb, pAnsArgIntptr) != 0)
                    {
                        string sError = "";
                        int nRetCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sError);
                        CATSAPI.logerror("SubTradeAcctNotify failed({0})", sError);
                        CATSBizException ex = new CATSBizException();
                        ex.ErrorCode = nRetCode;
                        ex.ErrorMsg = sError;
                        ex.Level = ExceptionLevel.Normal;
                        throw ex;
                    }
                    else
                    {
                        // Runs right after sending, before the server's answer arrives.
                        SubSuccess();
                    }
                    #endregion
                }
                else
                {
                    // Joins the existing subscription: the last error is reset and success is
                    // reported at once.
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
        /// Decrements first, and contacts the server only when the subscription is flagged and the
        /// count is at or below zero. Example: three subscribes give a count of 3. Unsubscribes
        /// drop it to 2 and then 1, each answered locally; the third reaches 0 and sends the server
        /// request.
        /// </summary>
        public int UnSubTradeAcctNotify(T_CatsBizNotify<Int32> pAnsCB, Int64 pAnsArg)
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
                    CATSAPI_Trade.CATSAPI_PreUnSub_TradeAcctNotify(bizManager.GetHandle());
                    bizManager.SetCatsAcct();
                    // Sends the account values held at this moment, so changing them between
                    // subscribe and unsubscribe changes which account is named.
                    CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acctType", m_sAcctType);
                    CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acct", m_sAcct);
                    #region replace
                    // Handles the server's answer. On failure it restores the count and calls
                    // SubSuccess. On success it calls SubCanceled only if no new subscriber has
                    // raised the count in the meantime.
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
                    // SubSuccess below reverses it before throwing.
                    SubCanceled();
                    // A nonzero return means the unsubscribe was not sent, and the caller gets the
                    // error as a CATSBizException.
                    if (CATSAPI_Trade.CATSAPI_UnSubscribe_TradeAcctNotify(bizManager.GetHandle(), pReqNotifycb, pAnsArgIntptr) != 0)
                    {
                        string sError = "";
                        int nRetCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sError);
                        CATSAPI.logerror("UnSubTradeAcctNotify failed({0})", sError);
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
                    // The flag is not set, or other subscribers remain: the call is answered
                    // locally with success and no server request.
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
        /// Sends the subscription again with the current account fields, ignoring the flag and the
        /// count. Both outcomes are only logged, and the method returns 0 even when sending fails.
        /// </summary>
        public int ReSubTradeAcctNotify()
        {
            lock (m_Mutex)
            {
                CATSAPI_Trade.CATSAPI_PreSub_TradeAcctNotify(bizManager.GetHandle());
                bizManager.SetCatsAcct();
                CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acctType", m_sAcctType);
                CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acct", m_sAcct);
                #region replace
                TS_Notify_t pPushNotifycb = PubTradeAcctNotifyCallback;
                TS_Notify_t pReqNotifycb = x =>
                {
                    string sError = "";

                    int nRetCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sError);
                    if (nRetCode != 0)
                    {
                        CATSBizManager.CATSBiz_logerror("ReSubTradeAcctNotify failed[{0}]", sError);
                    }
                    else
                    {
                        CATSBizManager.CATSBiz_logerror("ReSubTradeAcctNotify success");
                    }
                };
                IntPtr pAnsArgIntptr = IntPtr.Zero;
                if (CATSAPI_Trade.CATSAPI_Subscribe_TradeAcctNotify(bizManager.GetHandle(), pPushNotifycb, IntPtr.Zero, pReqNotifycb, pAnsArgIntptr) != 0)
                {
                    string sError = "";
                    int nRetCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sError);
                    CATSAPI.logerror("ReSubTradeAcctNotify failed({0})", sError);
                }
                #endregion
            }

            return 0;
        }
    }
}
