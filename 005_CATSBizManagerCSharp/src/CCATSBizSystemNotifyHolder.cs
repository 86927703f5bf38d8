/*
 * Subscribes to system notify events on the manager's native handle and hands each pushed event to
 * the trade manager as a SystemNotifyEvent with its type and message. SubSystemNotify works under
 * m_Mutex: it sends the server request only while m_bSubFlag is false, otherwise it answers the
 * caller at once, and on both paths it raises m_nSubCnt. The request callback it registers reports
 * the server's answer and takes the count back down on failure. ReSubSystemNotify repeats the
 * request without changing the flag or the count.
 */
using CATSAPI_CSharp;
using System;

namespace CATSBizManager_CSharp
{
    internal class CCATSBizSystemNotifyHolder : CCATSBizSubHolder
    {
        private CATSBizManager bizManager;
        public CCATSBizSystemNotifyHolder(CATSBizManager bizManager)
        {
            this.bizManager = bizManager;
        }

        /// <summary>
        /// Copies only the flag and the count from another holder.
        /// </summary>
        public CCATSBizSystemNotifyHolder(CCATSBizSystemNotifyHolder holder)
        {
            m_bSubFlag = holder.m_bSubFlag;
            m_nSubCnt = holder.m_nSubCnt;
        }

        /// <summary>
        /// Takes only the first record of the fetched result. An empty result forwards nothing to
        /// the trade manager.
        /// </summary>
        private void PubSystemNotifyCallback(IntPtr pArg)
        {
            CATSAPI_Trade.CATSAPI_Fetch_SystemNotifyEventResult(bizManager.GetHandle());

            if (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
            { //get the record in series
                SystemNotifyEvent pData = new SystemNotifyEvent();
                CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "type", out pData.sType);
                CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "msg", out pData.sMsg);

                bizManager.GetCatsTrdManager().UpdateWhenSystemNotifyEvent(pData);
            }
        }

        /// <summary>
        /// Returns 0, or throws CATSBizException when the subscribe call cannot be sent. pAnsCB is
        /// called later, from the server's answer, for a new subscription, or right away when one
        /// already exists.
        /// </summary>
        public int SubSystemNotify(T_CatsBizNotify<int> pAnsCB, long pAnsArg)
        {
            lock (m_Mutex)
            {
                CRetVal<int> retVal = new CRetVal<int>();
                retVal.nId = 0;
                retVal.retVal = 0;
                retVal.arg = pAnsArg;

                if (m_bSubFlag == false)
                {
                    // The setup and the account must be on the handle before the subscribe call
                    // that sends them.
                    CATSAPI_Trade.CATSAPI_PreSub_SystemNotifyEvent(bizManager.GetHandle());
                    bizManager.SetCatsAcct();
                    #region replace

                    TS_Notify_t pPushNotifycb = PubSystemNotifyCallback;
                    // On server rejection, DecSubCnt cancels the IncSubCnt at the end of the
                    // method, so the count goes from 0 to 1 and back to 0. The caller is then
                    // informed; its exceptions are logged, not rethrown.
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
                        try
                        {
                            pAnsCB(retVal);
                        }
                        catch (Exception ex)
                        {
                            CATSBizManager.CATSBiz_logerror(ex.ToString());
                        }
                    };
                    // On a 32-bit process, this explicit long-to-IntPtr conversion throws
                    // OverflowException for values outside the Int32 range.
                    IntPtr pAnsArgIntptr = (IntPtr)pAnsArg;
                    // A nonzero return means the request was not sent: the error is logged and
                    // thrown, and IncSubCnt is skipped.
                    if (CATSAPI_Trade.CATSAPI_Subscribe_SystemNotifyEvent(bizManager.GetHandle(), pPushNotifycb, IntPtr.Zero, pReqNotifycb, pAnsArgIntptr) != 0)
                    {
                        string sError = "";
                        int nRetCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sError);
                        CATSAPI.logerror("SubSystemNotify failed({0})", sError);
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
                    // Already subscribed: the last error is cleared and the caller gets success at
                    // once, with no server call.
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
                IncSubCnt();
            }

            return 0;
        }

        /// <summary>
        /// Sends the subscription again whatever the flag and count hold. The outcome only goes to
        /// the error log, and the method returns 0 even if sending fails.
        /// </summary>
        public int ReSubSystemNotify()
        {
            lock (m_Mutex)
            {
                CATSAPI_Trade.CATSAPI_PreSub_SystemNotifyEvent(bizManager.GetHandle());
                bizManager.SetCatsAcct();
                #region replace
                TS_Notify_t pPushNotifycb = PubSystemNotifyCallback;
                TS_Notify_t pReqNotifycb = x =>
                {
                    string sError = "";

                    int nRetCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sError);
                    if (nRetCode != 0)
                    {
                        CATSBizManager.CATSBiz_logerror("ReSubSystemNotify failed[{0}]", sError);
                    }
                    else
                    {
                        CATSBizManager.CATSBiz_logerror("ReSubSystemNotify success");
                    }
                };
                IntPtr pAnsArgIntptr = IntPtr.Zero;
                if (CATSAPI_Trade.CATSAPI_Subscribe_SystemNotifyEvent(bizManager.GetHandle(), pPushNotifycb, IntPtr.Zero, pReqNotifycb, pAnsArgIntptr) != 0)
                {
                    string sError = "";
                    int nRetCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sError);
                    CATSAPI.logerror("ReSubSystemNotify failed({0})", sError);
                }
                #endregion
            }

            return 0;
        }
    }
}
