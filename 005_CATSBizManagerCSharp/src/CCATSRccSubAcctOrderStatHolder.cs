/*
 * Keeps one subscription per account type and account to order statistics on the shared CATSAPI
 * handle of the biz manager. SubRccSubAcctOrderStat counts callers, sends the request only while
 * the subscription flag is clear, and also reads the statistics returned in the subscribe answer.
 * Both that answer and later publishes are parsed into RccSubAcctOrderStat lists, logged row by
 * row and passed to the account manager. ReSubRccSubAcctOrderStat renews the service subscription
 * without changing the count. The flag and count are changed under m_Mutex.
 */
using System;
using System.Collections.Generic;
using CATSAPI_CSharp;
namespace CATSBizManager_CSharp
{
    class CCATSRccSubAcctOrderStatHolder : CCATSBizSubHolder
    {
        private CATSBizManager bizManager;

        /// <summary>
        /// Sent as the "acctType" and "acct" parameters; both must be set before subscribing, since
        /// the manager constructor leaves them null.
        /// </summary>
        public string m_sAcctType;
        public string m_sAcctId;
        public bool IsSubRccSubAcctOrderStat = false;

        public CCATSRccSubAcctOrderStatHolder(CATSBizManager bizManager)
        {
            this.bizManager = bizManager;
        }

        /// <summary>
        /// Copies the flag, the count and both account fields.
        /// </summary>
        public CCATSRccSubAcctOrderStatHolder(CCATSRccSubAcctOrderStatHolder holder)
        {
            m_bSubFlag = holder.m_bSubFlag;
            m_nSubCnt = holder.m_nSubCnt;
            m_sAcctType = holder.m_sAcctType;
            m_sAcctId = holder.m_sAcctId;
        }

        /// <summary>
        /// Gathers all rows of one publish into a single list, so the account manager gets one
        /// update per publish rather than one per row.
        /// </summary>
        private void PubRccSubAcctOrderStatCallback(IntPtr pArg)
        {
            List<RccSubAcctOrderStat> lst = new List<RccSubAcctOrderStat>();
            CATSAPI_Trade.CATSAPI_Fetch_RccSubAcctOrderStat(bizManager.GetHandle());
            while (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
            {
                RccSubAcctOrderStat stat = new RccSubAcctOrderStat();
                CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "acctType", out stat.acctType);
                CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "acct", out stat.acct);
                CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "stockAcct", out stat.stockAcct);
                CATSAPI.CATSAPI_GetIntField(bizManager.GetHandle(), "szSubmitedOrderCnt", ref stat.szSubmitedOrderCnt);
                CATSAPI.CATSAPI_GetIntField(bizManager.GetHandle(), "szCanceledOrderCnt", ref stat.szCanceledOrderCnt);
                CATSAPI.CATSAPI_GetIntField(bizManager.GetHandle(), "szTotalSubmitAndCancelCnt", ref  stat.szTotalSubmitAndCancelCnt);
                CATSAPI.CATSAPI_GetIntField(bizManager.GetHandle(), "shSubmitedOrderCnt", ref stat.shSubmitedOrderCnt);
                CATSAPI.CATSAPI_GetIntField(bizManager.GetHandle(), "shCanceledOrderCnt", ref stat.shCanceledOrderCnt);
                CATSAPI.CATSAPI_GetIntField(bizManager.GetHandle(), "shTotalSubmitAndCancelCnt", ref  stat.shTotalSubmitAndCancelCnt);
                // Marks rows that came from a publish; rows read from the subscribe answer keep
                // the field's default.
                stat.fromPub = true;
                lst.Add(stat);
                CATSBizManager.CATSBiz_loginfo("RccSubAcctOrderStatPublish acctType:" + stat.acctType
                    + ",acct:" + stat.acct + ",stockAcct:" + stat.stockAcct + ","
                    + String.Format("szSubmitedOrderCnt:{0},szCanceledOrderCnt:{1},szTotalSubmitAndCancelCnt:{2},",
                    stat.szSubmitedOrderCnt, stat.szCanceledOrderCnt, stat.szTotalSubmitAndCancelCnt)
                    + String.Format("shSubmitedOrderCnt:{0},shCanceledOrderCnt:{1},shTotalSubmitAndCancelCnt:{2}",
                    stat.shSubmitedOrderCnt, stat.shCanceledOrderCnt, stat.shTotalSubmitAndCancelCnt));
            }
            // An empty publish is dropped and the account manager is not called.
            if (lst.Count > 0)
            {
                bizManager.GetCatsAcctManager().UpdateWhenRccSubAcctOrderStat(lst);
            }
        }
        /// <summary>
        /// 订阅"交易账户报单统计"
        /// </summary>
        /// <param name="pAnsCB">回调函数</param>
        /// <param name="pAnsArg">回调函数上下文</param>
        public int SubRccSubAcctOrderStat(T_CatsBizNotify<int> pAnsCB, long pAnsArg)
        {
            lock (m_Mutex)
            {
                // Id and return value are always 0; arg carries the caller's context back to the
                // callback.
                CRetVal<int> retVal = new CRetVal<int>();
                retVal.nId = 0;
                retVal.retVal = 0;
                retVal.arg = pAnsArg;
                // Only the first caller sends a request; while the flag is set, later callers get
                // an immediate NO_ERROR, and each call raises the count at the end.
                if (!m_bSubFlag)
                {
                    CATSAPI_Trade.CATSAPI_PreSub_RccSubAcctOrderStat(bizManager.GetHandle());
                    bizManager.SetCatsAcct();
                    CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acctType", m_sAcctType);
                    CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acct", m_sAcctId);
                    // The request is built in order: PreSub first, then the account, then the
                    // three parameters, and only then Subscribe.
                    CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "isSubscribe", "true");
                    CATSBizManager.CATSBiz_loginfo("Biz SubRccSubAcctOrderStat({0}) {1}_{2}", retVal.nId, m_sAcctType, m_sAcctId);
                    // The subscribe answer carries a first set of statistics, which is read here
                    // before the result is checked.
                    if (CATSAPI_Trade.CATSAPI_Subscribe_RccSubAcctOrderStat(bizManager.GetHandle(), PubRccSubAcctOrderStatCallback, IntPtr.Zero, (x) =>
                    {
                        string sErrorMsg;
                        int retCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);
                        CATSBizManager.CATSBiz_loginfo("Biz SubRccSubAcctOrderStat({0}) CB {1},{2}", retVal.nId, retVal.nRetCode, retVal.sErrorMsg);
                        List<RccSubAcctOrderStat> lst = new List<RccSubAcctOrderStat>();
                        CATSAPI_Trade.CATSAPI_Fetch_RccSubAcctOrderStat(bizManager.GetHandle());
                        while (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                        {
                            RccSubAcctOrderStat stat = new RccSubAcctOrderStat();
                            CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "acctType", out stat.acctType);
                            CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "acct", out stat.acct);
                            CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "stockAcct", out stat.stockAcct);
                            CATSAPI.CATSAPI_GetIntField(bizManager.GetHandle(), "szSubmitedOrderCnt", ref stat.szSubmitedOrderCnt);
                            CATSAPI.CATSAPI_GetIntField(bizManager.GetHandle(), "szCanceledOrderCnt", ref stat.szCanceledOrderCnt);
                            CATSAPI.CATSAPI_GetIntField(bizManager.GetHandle(), "szTotalSubmitAndCancelCnt", ref  stat.szTotalSubmitAndCancelCnt);
                            CATSAPI.CATSAPI_GetIntField(bizManager.GetHandle(), "shSubmitedOrderCnt", ref stat.shSubmitedOrderCnt);
                            CATSAPI.CATSAPI_GetIntField(bizManager.GetHandle(), "shCanceledOrderCnt", ref stat.shCanceledOrderCnt);
                            CATSAPI.CATSAPI_GetIntField(bizManager.GetHandle(), "shTotalSubmitAndCancelCnt", ref  stat.shTotalSubmitAndCancelCnt);
                            lst.Add(stat);
                            CATSBizManager.CATSBiz_loginfo("RccSubAcctOrderStatResponse acctType:" + stat.acctType
                                + ",acct:" + stat.acct + ",stockAcct:" + stat.stockAcct + ","
                                + String.Format("szSubmitedOrderCnt:{0},szCanceledOrderCnt:{1},szTotalSubmitAndCancelCnt:{2},",
                                stat.szSubmitedOrderCnt, stat.szCanceledOrderCnt, stat.szTotalSubmitAndCancelCnt)
                                + String.Format("shSubmitedOrderCnt:{0},shCanceledOrderCnt:{1},shTotalSubmitAndCancelCnt:{2}",
                                stat.shSubmitedOrderCnt, stat.shCanceledOrderCnt, stat.shTotalSubmitAndCancelCnt));
                        }
                        // The answer's list goes to the account manager even when it is empty or
                        // the subscribe failed, unlike the publish path.
                        bizManager.GetCatsAcctManager().UpdateWhenRccSubAcctOrderStat(lst);

                        // A failed answer takes back the count that was raised when the request
                        // was sent.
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
                        // Exceptions from the caller's callback are only logged, so they cannot
                        // undo the state set above.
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
                        // A refused request throws before IncSubCnt runs, so the count is
                        // unchanged and the caller's callback is never called.
                        string sErrorMsg;
                        int iRetCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);
                        CATSAPI.logerror("SubRccSubAcctOrderStat {0} failed({1})", m_sAcctId, sErrorMsg);
                        throw new CATSBizException() { ErrorCode = iRetCode, ErrorMsg = sErrorMsg, Level = ExceptionLevel.Normal };
                    }

                    SubSuccess();
                }
                else
                {
                    // The handle's last error is cleared so the caller sees NO_ERROR for this
                    // answer.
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
        /// Sends a fresh subscribe with the stored account fields, without checking the flag or
        /// changing the count.
        /// </summary>
        public int ReSubRccSubAcctOrderStat()
        {
            lock (m_Mutex)
            {
                CATSAPI_Trade.CATSAPI_PreSub_RccSubAcctOrderStat(bizManager.GetHandle());
                bizManager.SetCatsAcct();
                CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acctType", m_sAcctType);
                CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acct", m_sAcctId);
                CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "isSubscribe", "true");
                CATSBizManager.CATSBiz_loginfo("Biz SubRccSubAcctOrderStat {0}_{1}", m_sAcctType, m_sAcctId);
                // Later publishes go to the same callback as the first subscription, and the
                // answer is only logged; its rows are not read here.
                if (CATSAPI_Trade.CATSAPI_Subscribe_RccSubAcctOrderStat(bizManager.GetHandle(), PubRccSubAcctOrderStatCallback, IntPtr.Zero, (x) =>
                {
                    string sErrorMsg;
                    int retCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);
                    if (retCode != 0)
                    {
                        CATSAPI.logerror("ReSubRccSubAcctOrderStat {0} {1} failed({2})", m_sAcctType, m_sAcctId, sErrorMsg);
                    }
                    else
                    {
                        CATSAPI.logerror("ReSubRccSubAcctOrderStat {0} {1} success", m_sAcctType, m_sAcctId);
                    }
                }, IntPtr.Zero) != 0)
                {
                    string sErrorMsg;
                    CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);
                    // A refused request is only logged, and the method still returns 0.
                    CATSAPI.logerror("ReSubRccSubAcctOrderStat {0} {1} failed({2})", m_sAcctType, m_sAcctId, sErrorMsg);
                }
            }
            return 0;
        }
    }
}
