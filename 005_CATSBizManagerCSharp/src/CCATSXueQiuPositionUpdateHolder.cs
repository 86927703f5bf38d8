/*
 * Keeps one portfolio-update subscription per XueQiu portfolio id on the shared CATS handle, and
 * turns each push into a XueQiuPortfolioUpdate holding the portfolio's net value and its weight
 * changes. SubscribeXueQiuPortfolioUpdate counts callers and sends the native request only for the
 * first. UnSubscribeXueQiuPortfolioUpdate cancels it only when the count drops to zero, and
 * ReSubXueQiuPortfolioUpdate repeats the request while the holder is flagged. Each runs under
 * m_Mutex; the reply lambdas change the same base-class flag and count without the lock, then call
 * the caller's pAnsCB.
 */
using System;
using CATSAPI_CSharp;

namespace CATSBizManager_CSharp
{
    class CCATSXueQiuPositionUpdateHolder : CCATSBizSubHolder
    {
        /// <summary>
        /// Portfolio id read by unsubscribe and resubscribe. SubscribeXueQiuPortfolioUpdate takes
        /// its id as a parameter and doesn't store it here, so the caller sets this field for the
        /// later calls.
        /// </summary>
        public String sXueQiuPortfolioId;

        private CATSBizManager bizManager;

        public CCATSXueQiuPositionUpdateHolder(CATSBizManager bizManager)
        {
            this.bizManager = bizManager;
        }
        /// <summary>
        /// Takes over the subscription flag, counter and portfolio id of another holder; bizManager
        /// is set only by the other constructor.
        /// </summary>
        public CCATSXueQiuPositionUpdateHolder(CCATSXueQiuPositionUpdateHolder holder)
        {
            this.m_bSubFlag = holder.m_bSubFlag;
            this.m_nSubCnt = holder.m_nSubCnt;
            this.sXueQiuPortfolioId = holder.sXueQiuPortfolioId;
        }

        /// <summary>
        /// Push callback handed to each subscribe. After the Fetch call, the portfolio id and
        /// netValue are read from the update itself; the Portfolios fetch then moves the reads to
        /// the position rows.
        /// </summary>
        private void PubXueQiuPortfolioUpdateCallback(IntPtr pArg)
        {
            // 获取上下文
            CATSAPI_Trade.CATSAPI_Fetch_SubscribeXueQiuPortfolioUpdateResult(bizManager.GetHandle());

            XueQiuPortfolioUpdate result = new XueQiuPortfolioUpdate();

            CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "xueQiuPortfolioId", out result.sPortfolioId);
            CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "netValue", ref result.dblNetValue);

            CATSAPI_Trade.CATSAPI_Fetch_SubscribeXueQiuPortfolioUpdateResult_Portfolios(bizManager.GetHandle());
            // 逐个
            while (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
            {
                // GetNext returns 0 while a row is available. Each row gives one entry with
                // symbol, the weights before and after, and dateTime kept as text; with no rows,
                // the update reaches the trading manager with nothing added to v_PositionUpdates.
                XueQuiuPortfolioPosiontUpdate positions = new XueQuiuPortfolioPosiontUpdate();

                CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "symbol", out positions.sSymbol);
                CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "weightBefore", ref positions.dblWeightBefore);
                CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "weightAfter", ref positions.dblWeightAfter);
                CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "dateTime", out positions.sDatetime);


                result.v_PositionUpdates.Add(positions);
            }

            // 直接传递给业务
            bizManager.GetCatsTrdManager().UpdateWhenXueQiuPortfolioUpdateEvent(result);
        }

        /// <summary>
        /// Adds one caller. The native subscribe goes out only while the flag is clear; otherwise
        /// pAnsCB is answered at once with code 0. IncSubCnt runs on both paths, so three calls
        /// leave a count of 3 over one native subscription.
        /// </summary>
        public int SubscribeXueQiuPortfolioUpdate(String sXueQiuPortfolioId, T_CatsBizNotify<int> pAnsCB, Int64 pAnsArg)
        {
            lock (m_Mutex)
            {
                CRetVal<int> retVal = new CRetVal<int>();
                retVal.nId = 0;
                retVal.retVal = 0;
                retVal.arg = pAnsArg;

                if (!m_bSubFlag)
                {
                    CATSAPI_Trade.CATSAPI_PreSub_SubscribeXueQiuPortfolioUpdate(bizManager.GetHandle());
                    bizManager.SetCatsAcct();
                    CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "xueQiuPortfolioId", sXueQiuPortfolioId);

                    // The reply lambda shares retVal with this call and fills in its code and
                    // message from GetLastError. A nonzero code offsets the IncSubCnt below with
                    // DecSubCnt and calls SubCanceled. Exceptions from pAnsCB are logged, not
                    // passed on.
                    if (CATSAPI_Trade.CATSAPI_Subscribe_SubscribeXueQiuPortfolioUpdate(bizManager.GetHandle(),
                        new TS_Notify_t(PubXueQiuPortfolioUpdateCallback), IntPtr.Zero,
                        new TS_Notify_t((nargs) =>
                        {
                            String sErrorMsg = "";
                            int nLastError = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);

                            if (0 != nLastError)
                            {
                                DecSubCnt();
                                SubCanceled();
                            }
                            else
                            {
                                SubSuccess();
                            }

                            retVal.nRetCode = nLastError;
                            retVal.sErrorMsg = sErrorMsg;

                            try
                            {
                                pAnsCB(retVal);
                            }
                            catch (Exception ex)
                            {
                                CATSBizManager.CATSBiz_logerror(ex.ToString());
                            }
                        }), (IntPtr)pAnsArg) != 0)
                    {
                        // A nonzero return means the request was refused. The code and text are
                        // thrown as a CATSBizException, which leaves before SubSuccess and
                        // IncSubCnt, so the flag and count are unchanged.
                        String sErrorMsg = "";
                        int nLastError = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);
                        CATSAPI.logerror("SubscribeXueQiuPortfolioUpdate failed({0})", sErrorMsg);

                        // 抛出异常
                        CATSBizException sException = new CATSBizException();
                        sException.ErrorCode = nLastError;
                        sException.ErrorMsg = sErrorMsg;
                        sException.Level = ExceptionLevel.Normal;
                        throw sException;
                    }

                    // Runs as soon as the request is accepted, before the reply lambda reports the
                    // outcome.
                    SubSuccess();
                }
                else
                {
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
        /// Drops one caller first, and cancels natively only when the holder is flagged and the
        /// count is 0 or below. Example: after two subscribes the count is 2. The first call leaves
        /// 1 and just answers pAnsCB with code 0; the second leaves 0 and sends the unsubscribe for
        /// the stored sXueQiuPortfolioId.
        /// </summary>
        public int UnSubscribeXueQiuPortfolioUpdate(T_CatsBizNotify<int> pAnsCB, Int64 pAnsArg)
        {
            lock (m_Mutex)
            {
                DecSubCnt();

                CRetVal<int> retVal = new CRetVal<int>();
                retVal.nId = 0;
                retVal.retVal = 0;
                retVal.arg = pAnsArg;

                if (m_bSubFlag && m_nSubCnt <= 0)
                {
                    CATSAPI_Trade.CATSAPI_PreUnSub_UnSubscribeXueQiuPortfolioUpdate(bizManager.GetHandle());
                    bizManager.SetCatsAcct();
                    CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "xueQiuPortfolioId", sXueQiuPortfolioId);
                    // The state is cleared before sending; a refused request or a failed reply
                    // calls SubSuccess to put it back.
                    SubCanceled();
                    if (CATSAPI_Trade.CATSAPI_UnSubscribe_UnSubscribeXueQiuPortfolioUpdate(bizManager.GetHandle(),
                        new TS_Notify_t((nargs) =>
                        {
                            String sErrorMsg = "";
                            int nLastError = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);

                            if (0 != nLastError)
                            {
                                // On a failed reply, the caller removed at the top is counted
                                // again and the holder is marked subscribed.
                                IncSubCnt();
                                SubSuccess();
                            }
                            else if (m_nSubCnt <= 0)
                            {
                                // The count is checked again because a subscribe between request
                                // and reply may have raised it; SubCanceled repeats only when no
                                // caller is left.
                                SubCanceled();
                            }


                            retVal.nRetCode = nLastError;
                            retVal.sErrorMsg = sErrorMsg;

                            try
                            {
                                pAnsCB(retVal);
                            }
                            catch (Exception ex)
                            {
                                CATSBizManager.CATSBiz_logerror(ex.ToString());
                            }
                        }), (IntPtr)pAnsArg) != 0)
                    {
                        String sErrorMsg = "";
                        int nLastError = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);
                        CATSAPI.logerror("UnSubscribeXueQiuPortfolioUpdate failed({0})", sErrorMsg);

                        // 抛出异常
                        CATSBizException sException = new CATSBizException();
                        sException.ErrorCode = nLastError;
                        sException.ErrorMsg = sErrorMsg;
                        sException.Level = ExceptionLevel.Normal;
                        // Restores the cleared state before throwing; the count lowered at the top
                        // is not raised again here.
                        SubSuccess();
                        throw sException;
                    }
                }
                else
                {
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
        /// Repeats the native subscribe with the stored sXueQiuPortfolioId and the same push
        /// callback, for a holder that is still flagged. Flag and count are left alone and no
        /// caller is notified. A refused request or a failed reply is only logged, so the method
        /// returns 0 either way.
        /// </summary>
        public int ReSubXueQiuPortfolioUpdate()
        {
            lock (m_Mutex)
            {
                if (!GetSubFlag())      return 0;

                CATSAPI_Trade.CATSAPI_PreSub_SubscribeXueQiuPortfolioUpdate(bizManager.GetHandle());
                bizManager.SetCatsAcct();
                CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "xueQiuPortfolioId", sXueQiuPortfolioId);

                if (CATSAPI_Trade.CATSAPI_Subscribe_SubscribeXueQiuPortfolioUpdate(bizManager.GetHandle(),
                    new TS_Notify_t(PubXueQiuPortfolioUpdateCallback), IntPtr.Zero,
                    new TS_Notify_t((nargs) =>
                    {
                        String sErrorMsg = "";
                        int nLastError = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);
                        if (0 != nLastError)
                        {
                            CATSBizManager.CATSBiz_logerror("ReSubXueQiuPortfolioUpdate failed[{0}]", sErrorMsg);
                            return;
                        }
                        CATSBizManager.CATSBiz_logerror("ReSubXueQiuPortfolioUpdate success");
                    }), IntPtr.Zero) != 0)
                {
                    String sErrorMsg = "";
                    int nLastError = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);
                    CATSAPI.logerror("ReSubXueQiuPortfolioUpdate failed({0})", sErrorMsg);
                }
            }
            return 0;
        }
    }

}
