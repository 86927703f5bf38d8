/*
 * Subscribes to account publish data through the manager's native CATSAPI handle and turns each
 * pushed result into AccountPublishData objects for the option manager. SubAccountPublishData
 * sends the server request only while m_bSubFlag is false and otherwise answers the caller at
 * once; on both paths it raises m_nSubCnt under m_Mutex. After that, the native layer calls
 * PubAccountPublishDataCallback for each push and a request callback with the server's answer to
 * the subscribe. ReSubAccountPublishData sends the same request again without touching the flag or
 * the count, and only logs the outcome.
 */
using System;
using System.Collections.Generic;
using CATSAPI_CSharp;

namespace CATSBizManager_CSharp
{
    internal class CCATSBizAccountPublishDataHolder : CCATSBizSubHolder
    {
        private CATSBizManager bizManager;
        public CCATSBizAccountPublishDataHolder(CATSBizManager bizManager)
        {
            this.bizManager = bizManager;
        }

        /// <summary>
        /// Copies only the subscription flag and the count from another holder.
        /// </summary>
        public CCATSBizAccountPublishDataHolder(CCATSBizAccountPublishDataHolder holder)
        {
            m_bSubFlag = holder.m_bSubFlag;
            m_nSubCnt = holder.m_nSubCnt;
        }

        /// <summary>
        /// Runs on each push. The result is fetched into the handle's cursor, and CATSAPI_GetNext
        /// steps through it, returning 0 while a record is available. Each field is then read by
        /// name from the current record.
        /// </summary>
        private void PubAccountPublishDataCallback(IntPtr pArg)
        {
            CATSAPI_Option.CATSAPI_Fetch_AccountPublishDateResult(bizManager.GetHandle());

            while (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0) { //get the record in series
                string sValue;
                AccountPublishData data = new AccountPublishData();
                CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "type", out sValue);
                data.m_sType = sValue;
                CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "msg", out sValue);
                data.m_sMsg = sValue;
                CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "catsAcct", out sValue);
                data.m_sCatsAcct = sValue;

                // The key/value sub-result is fetched and walked on the same handle while the
                // outer record is still being built, so these pairs belong to this data item.
                CATSAPI_Option.CATSAPI_Fetch_AccountPublishDateResult_KeyValue(bizManager.GetHandle());
                while (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0) { //get the record in series
                    string sKeyValue;
                    PublishDataKeyValue m_keyValue = new PublishDataKeyValue();
                    CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "name", out sKeyValue);
                    m_keyValue.m_sName = sKeyValue;
                    CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "value", out sKeyValue);
                    m_keyValue.m_sValue = sKeyValue;
                    // Each pair is stored under its name.
                    data.m_vKeyValues[m_keyValue.m_sName] = m_keyValue.m_sValue;
                }

                // Each record is delivered on its own as a one-element list, so a push carrying
                // three records gives three AccountPublishDataNotify calls.
                List<AccountPublishData> arrData = new List<AccountPublishData>();
                arrData.Add(data);

                bizManager.GetCatsOptionManager().AccountPublishDataNotify(arrData);
            }
        }

        /// <summary>
        /// pAnsCB gets the outcome. For a new subscription it comes later, from the native request
        /// callback; when one already exists it comes synchronously. The method returns 0 unless
        /// the subscribe call itself fails, in which case it throws CATSBizException.
        /// </summary>
        public int SubAccountPublishData(T_CatsBizNotify<int> pAnsCB, long pAnsArg)
        {
            lock (m_Mutex)
            {
                // retVal is captured by the request callback below and filled in there with the
                // server's code and message; arg hands pAnsArg back to the caller.
                CRetVal<int> retVal = new CRetVal<int>();
                retVal.nId = 0;
                retVal.retVal = 0;
                retVal.arg = pAnsArg;

                if (m_bSubFlag == false)
                {
                    // The pre-subscribe setup and the account must be on the handle before the
                    // subscribe call that sends them.
                    CATSAPI_Option.CATSAPI_PreSub_AccountPublishDate(bizManager.GetHandle());
                    bizManager.SetCatsAcct();
                    #region replace
                    TS_Notify_t pPushNotifycb = PubAccountPublishDataCallback;
                    // Handles the server's answer. On a nonzero error, DecSubCnt undoes the
                    // IncSubCnt done at the end of this method: a count of 0 becomes 1 on return,
                    // then drops back to 0 when the rejection arrives.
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
                        // Exceptions thrown by the caller's callback are logged and swallowed, so
                        // they never unwind into the native caller.
                        try
                        {
                            pAnsCB(retVal);
                        }
                        catch (Exception ex)
                        {
                            CATSBizManager.CATSBiz_logerror(ex.ToString());
                        }
                    };
                    // The caller's argument goes to the native layer as a pointer-sized value. In
                    // a 32-bit process, the explicit long-to-IntPtr conversion throws
                    // OverflowException for values outside the Int32 range.
                    IntPtr pAnsArgIntptr = (IntPtr)pAnsArg;
                    // A nonzero return means the request was not sent. The error is logged and
                    // thrown, which also skips IncSubCnt below.
                    if(CATSAPI_Option.CATSAPI_Subscribe_AccountPublishDate(bizManager.GetHandle(), pPushNotifycb, IntPtr.Zero, pReqNotifycb, pAnsArgIntptr) != 0)
                    {
                        string sError = "";
                        int nRetCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sError);
                        CATSAPI.logerror("SubAccountPublishData failed({0})", sError);
                        CATSBizException ex = new CATSBizException();
                        ex.ErrorCode = nRetCode;
                        ex.ErrorMsg = sError;
                        ex.Level = ExceptionLevel.Normal;
                        throw ex;
                    }
                    else
                    {
                        // Called as soon as the request has been sent, before the server's answer
                        // arrives through the request callback.
                        SubSuccess();
                    }
                    #endregion
                }
                else
                {
                    // Already subscribed: the handle's last error is reset and the caller is told
                    // of success right away, with no server call.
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
                // Counts every call that doesn't throw, including those served by the existing
                // subscription.
                IncSubCnt();
            }

            return 0;
        }

        /// <summary>
        /// Sends the server subscription again whatever m_bSubFlag and m_nSubCnt hold. It passes a
        /// zero argument and has no caller callback, and both outcomes only write to the error log,
        /// success included.
        /// </summary>
        public int ReSubAccountPublishData()
        {
            lock (m_Mutex)
            {
                CATSAPI_Option.CATSAPI_PreSub_AccountPublishDate(bizManager.GetHandle());
                bizManager.SetCatsAcct();
                #region replace
                TS_Notify_t pPushNotifycb = PubAccountPublishDataCallback;
                TS_Notify_t pReqNotifycb = x =>
                {
                    string sError = "";

                    int nRetCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sError);
                    if (nRetCode != 0)
                    {
                        CATSBizManager.CATSBiz_logerror("ReSubAccountPublishData failed[{0}]", sError);
                    }
                    else
                    {
                        CATSBizManager.CATSBiz_logerror("ReSubAccountPublishData success");
                    }
                };
                IntPtr pAnsArgIntptr = IntPtr.Zero;
                // A failed send is only logged; the method still returns 0.
                if (CATSAPI_Option.CATSAPI_Subscribe_AccountPublishDate(bizManager.GetHandle(), pPushNotifycb, IntPtr.Zero, pReqNotifycb, pAnsArgIntptr) != 0)
                {
                    string sError = "";
                    int nRetCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sError);
                    CATSAPI.logerror("ReSubAccountPublishData failed({0})", sError);
                }
                #endregion
            }

            return 0;
        }
    }
}
