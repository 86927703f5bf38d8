/*
 * Manages one futures account's position-detail subscription and passes each published snapshot to
 * the account manager. SubPositionDetail sends the request only while m_bSubFlag is unset and
 * otherwise answers the caller at once, counting every caller under m_Mutex.
 * PubFuturePositionDetailCallback walks account records and their nested position rows and
 * collects the rows by trade number. It then updates the cache and runs the registered callbacks.
 * ReSubPositionDetail repeats the request and only logs the outcome.
 */
using System;
using CATSAPI_CSharp;

namespace CATSBizManager_CSharp
{
    class CCATSBizFuturePositionDetailHolder : CCATSBizSubHolder
    {
        private CATSBizManager bizManager;
        public string m_sAcctType;
        public string m_sAcctId;

        public CCATSBizFuturePositionDetailHolder(CATSBizManager bizManager)
        {
            this.bizManager = bizManager;
        }

        /// <summary>
        /// Copies the subscription flag, subscriber count and account identifiers from another
        /// holder.
        /// </summary>
        public CCATSBizFuturePositionDetailHolder(CCATSBizFuturePositionDetailHolder holder)
        {
            m_bSubFlag = holder.m_bSubFlag;
            m_nSubCnt = holder.m_nSubCnt;
            m_sAcctType = holder.m_sAcctType;
            m_sAcctId = holder.m_sAcctId;
        }

        /// <summary>
        /// Each outer cursor row becomes one FuturePositonDetails for its acctType and acct, filled
        /// from the nested position rows.
        /// </summary>
        private void PubFuturePositionDetailCallback(IntPtr arg)
        {
            CATSAPI_Trade.CATSAPI_Fetch_FuturePositionDetailResult(bizManager.GetHandle());
            while (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
            {
                FuturePositonDetails fpds = new FuturePositonDetails();
                CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "acctType", out fpds.m_sAcctType);
                CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "acct", out fpds.m_sAcctId);

                CATSAPI_Trade.CATSAPI_Fetch_FuturePositionDetailResult_Position(bizManager.GetHandle());
                while (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                {
                    FuturePositonDetail fpd = new FuturePositonDetail();
                    CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "tradeNo", out fpd.m_sTradeNo);
                    CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "symbol", out fpd.m_sSymbol);
                    CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "hedgeFlag", out fpd.m_sHedgeFlag);
                    CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "direction", out fpd.m_sDirection);
                    CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "openDate", out fpd.m_sOpenDate);
                    CATSAPI.CATSAPI_GetIntField(bizManager.GetHandle(), "volume", ref fpd.m_nVolume);
                    CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "tradingDay", out fpd.m_sTradingDay);
                    CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "tradeType", out fpd.m_sTradeType);
                    CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "combInstrumentID", out fpd.m_sCombInstrumentID);
                    CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "openPrice", ref fpd.m_dblOpenPrice);
                    CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "closeProfitByDate", ref fpd.m_dblCloseProfitByDate);
                    CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "closeProfitByTrade", ref fpd.m_dblCloseProfitByTrade);
                    CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "positionProfitByDate", ref fpd.m_dblPositionProfitByDate);
                    CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "PositionProfitByTrade", ref fpd.m_dblPositionProfitByTrade);
                    CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "margin", ref fpd.m_dblMargin);
                    CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "lastSettlementPrice", ref fpd.m_dblLastSettlementPrice);
                    CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "closeAmount", ref fpd.m_dblCloseAmount);
                    CATSAPI.CATSAPI_GetIntField(bizManager.GetHandle(), "closeVolume", ref fpd.m_nCloseVolume);

                    // Keyed by trade number, so a repeated tradeNo in the same batch replaces the
                    // earlier row.
                    fpds.m_PositionDetails[fpd.m_sTradeNo] = fpd;

                }
                // The cache is updated before the callbacks run. Both receive the whole account
                // batch, including a batch with no positions when the nested cursor is empty.
                bizManager.GetCatsAcctManager().UpdateFuturePositionDetailCache(fpds.m_sAcctType, fpds.m_sAcctId, fpds);
                bizManager.GetCatsAcctManager().ExecFuturePositionDetailCB(fpds.m_sAcctType, fpds.m_sAcctId, fpds);

            }
        }

        /// <summary>
        /// pAnsCB receives the code and message, with pAnsArg echoed in arg. The first caller
        /// triggers the server request and is answered from the lambda, while later callers are
        /// answered immediately with 0. Each call that does not throw raises the subscription
        /// count.
        /// </summary>
        public int SubPositionDetail(T_CatsBizNotify<int> pAnsCB, long pAnsArg)
        {
            CRetVal<int> nRetVal;
            lock (m_Mutex)
            {
                nRetVal = new CRetVal<int>();
                nRetVal.nId = 0;
                nRetVal.retVal = 0;
                nRetVal.arg = pAnsArg;

                if (!m_bSubFlag)
                {
                    CATSAPI_Trade.CATSAPI_PreSub_FuturePositionDetail(bizManager.GetHandle());
                    bizManager.SetCatsAcct();

                    CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acctType", m_sAcctType);
                    CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acct", m_sAcctId);

                    if (CATSAPI_Trade.CATSAPI_Subscribe_FuturePositionDetail(
                        bizManager.GetHandle(),
                        new TS_Notify_t(PubFuturePositionDetailCallback),
                        IntPtr.Zero,
                        (nArg) =>
                        {
                            // On a failed answer, this lowers the count raised below and marks the
                            // subscription canceled. Exceptions from pAnsCB are logged and
                            // swallowed.
                            string sErrMsg;
                            int nRetCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrMsg);
                            if (nRetCode != 0)
                            {
                                DecSubCnt();
                                SubCanceled();
                            }
                            else
                            {
                                SubSuccess();
                            }
                            nRetVal.nRetCode = nRetCode;
                            nRetVal.sErrorMsg = sErrMsg;
                            try
                            {
                                pAnsCB(nRetVal);
                            }
                            catch (Exception e)
                            {
                                CATSBizManager.CATSBiz_logerror(e.ToString());
                            }
                        },
                        (IntPtr)pAnsArg
                    ) != 0)
                    {
                        // A failed send throws before IncSubCnt, leaving the count as it was.
                        string sErrMsg;
                        int nRetCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrMsg);
                        CATSAPI.logerror("SubPositionDetail {0} failed({1})", m_sAcctId, sErrMsg);
                        throw new CATSBizException { ErrorCode = nRetCode, ErrorMsg = sErrMsg, Level = ExceptionLevel.Normal };
                    }

                    SubSuccess();
                }
                else
                {
                    // Already subscribed: clears the handle's last error and answers success
                    // without a server request.
                    CATSAPI.CATSAPI_SetLastError(bizManager.GetHandle(), 0, "");

                    nRetVal.nRetCode = 0;
                    nRetVal.sErrorMsg = "";

                    try
                    {
                        pAnsCB(nRetVal);
                    }
                    catch (Exception e)
                    {
                        CATSBizManager.CATSBiz_logerror(e.ToString());
                    }
                }
                IncSubCnt();
            }
            return 0;
        }

        /// <summary>
        /// Sends the request again for the stored account without changing the count or flag. Send
        /// and answer failures are only logged, and the method returns 0 in every case.
        /// </summary>
        public int ReSubPositionDetail()
        {
            lock (m_Mutex)
            {
                CATSAPI_Trade.CATSAPI_PreSub_FuturePositionDetail(bizManager.GetHandle());
                bizManager.SetCatsAcct();

                CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acctType", m_sAcctType);
                CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acct", m_sAcctId);

                if (CATSAPI_Trade.CATSAPI_Subscribe_FuturePositionDetail(
                    bizManager.GetHandle(),
                    new TS_Notify_t(PubFuturePositionDetailCallback),
                    IntPtr.Zero,
                    (nArg) =>
                    {
                        string sErrMsg;
                        int nRetCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrMsg);
                        if (nRetCode != 0)
                        {
                            CATSAPI.logerror("ReSubPositionDetail {0} failed({1})", m_sAcctId, sErrMsg);
                        }
                        else
                        {
                            CATSAPI.logdebug("ReSubPositionDetail {0} success", m_sAcctId);
                        }
                    },
                    IntPtr.Zero
                 ) != 0)
                {
                    string sErrMsg;
                    int nRetCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrMsg);
                    CATSAPI.logerror("ReSubPositionDetail {0} failed({1})", m_sAcctId, sErrMsg);
                }
            }
            return 0;
        }
    }
}
