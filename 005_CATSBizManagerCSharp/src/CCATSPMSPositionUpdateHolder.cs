/*
 * Keeps one shared subscription to position updates for the portfolio in sPMSPortfolioId, and
 * turns each pushed update into a list of PMSPosition rows for the trade manager. Subscribe,
 * unsubscribe and resubscribe follow the same pattern as the position PnL holder. They run under
 * m_Mutex, and the inherited subscribed flag and subscriber count decide whether a native call
 * goes out. Answer lambdas then correct that state and report to pAnsCB.
 * PubPMSPortfolioUpdateCallback reads rows with GetNext until it returns non-zero, keeping them in
 * arrival order.
 */
using System;
using System.Collections.Generic;

namespace CATSBizManager_CSharp
{
    class CCATSPMSPositionUpdateHolder : CCATSBizSubHolder
    {
        /// <summary>
        /// Only this constructor sets bizManager, which every native call below uses.
        /// </summary>
        public CCATSPMSPositionUpdateHolder(CATSBizManager bizManager)
        {
            this.bizManager = bizManager;
        }

        /// <summary>
        /// Copies the subscription flag, subscriber count and portfolio id; bizManager and bPubHist
        /// are not taken over from holder.
        /// </summary>
        public CCATSPMSPositionUpdateHolder(CCATSPMSPositionUpdateHolder holder)
        {
            m_bSubFlag = holder.m_bSubFlag;
            m_nSubCnt = holder.m_nSubCnt;
            sPMSPortfolioId = holder.sPMSPortfolioId;
        }

        /// <summary>
        /// Data callback handed to the native subscribe calls; pArg is not used. It fetches the
        /// pushed result and opens a row list on the same handle. It then collects every row, with
        /// unprefixed field names, before a single call to the trade manager.
        /// </summary>
        private void PubPMSPortfolioUpdateCallback(IntPtr pArg)
        {
            CATSAPI_CSharp.CATSAPI_Trade.CATSAPI_Fetch_PMSPositionUpdateResult(bizManager.GetHandle());

            List<PMSPosition> pmsPositions = new List<PMSPosition>();

            /*PMSTrdAcct*/
            CATSAPI_CSharp.CATSAPI_Trade.CATSAPI_Fetch_PMSTrdAcctAssetUpdateResult_Positions(bizManager.GetHandle());

            // Overwritten by each row, so the id passed to the trade manager is the last row's
            // portfolioId. With no rows it stays "" and an empty list is still delivered.
            string sPortfolioId = "";

            while (0 == CATSAPI_CSharp.CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()))
            {
                PMSPosition position = new PMSPosition();

                /*PMSTrdAcct*/
                CATSAPI_CSharp.CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "catsAcct", out position.sCatsAcct);
                // portfolioId is read twice: once into the row, and once into the local that is
                // forwarded at the end.
                CATSAPI_CSharp.CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "portfolioId", out position.sPortfolioId);

                CATSAPI_CSharp.CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "portfolioId", out sPortfolioId);
                CATSAPI_CSharp.CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "acctType", out position.sAcctType);
                CATSAPI_CSharp.CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "acct", out position.sAcct);

                CATSAPI_CSharp.CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "symbol", out position.sSymbol);

                // Quantities go through GetIntField into int members; prices, cash and amounts go
                // through GetFloatField.
                CATSAPI_CSharp.CATSAPI.CATSAPI_GetIntField(bizManager.GetHandle(), "netQty", ref position.nNetQty);
                CATSAPI_CSharp.CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "avgPx", ref position.dblAvgPx);
                CATSAPI_CSharp.CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "realizedPnl", ref position.dblRealizedPnl);

                CATSAPI_CSharp.CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "cash", ref position.dblCash);
                CATSAPI_CSharp.CATSAPI.CATSAPI_GetIntField(bizManager.GetHandle(), "overnightNetQty", ref position.nOvernightNetQty);
                CATSAPI_CSharp.CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "overnightCash", ref position.dblOvernightCash);
                CATSAPI_CSharp.CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "commission", ref position.dblCommission);

                CATSAPI_CSharp.CATSAPI.CATSAPI_GetIntField(bizManager.GetHandle(), "longQty", ref position.nLongQty);
                CATSAPI_CSharp.CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "longAvgPx", ref position.dblLongAvgPx);
                CATSAPI_CSharp.CATSAPI.CATSAPI_GetIntField(bizManager.GetHandle(), "cumBuyQty", ref position.nCumBuyQty);
                CATSAPI_CSharp.CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "cumBuyAvgPx", ref position.dblCumBuyAvgPx);
                CATSAPI_CSharp.CATSAPI.CATSAPI_GetIntField(bizManager.GetHandle(), "longOvernightQty", ref position.nLongOvernightQty);
                CATSAPI_CSharp.CATSAPI.CATSAPI_GetIntField(bizManager.GetHandle(), "longOpenTodayQty", ref position.nLongOpenTodayQty);
                CATSAPI_CSharp.CATSAPI.CATSAPI_GetIntField(bizManager.GetHandle(), "longCloseOvernightQty", ref position.nLongCloseOvernightQty);
                CATSAPI_CSharp.CATSAPI.CATSAPI_GetIntField(bizManager.GetHandle(), "longCloseTodayQty", ref position.nLongCloseTodayQty);

                CATSAPI_CSharp.CATSAPI.CATSAPI_GetIntField(bizManager.GetHandle(), "shortQty", ref position.nShortQty);
                CATSAPI_CSharp.CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "shortAvgPx", ref position.dblShortAvgPx);
                CATSAPI_CSharp.CATSAPI.CATSAPI_GetIntField(bizManager.GetHandle(), "cumSellQty", ref position.nCumSellQty);
                CATSAPI_CSharp.CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "cumSellAvgPx", ref position.dblCumSellAvgPx);
                CATSAPI_CSharp.CATSAPI.CATSAPI_GetIntField(bizManager.GetHandle(), "shortOvernightQty", ref position.nShortOvernightQty);
                CATSAPI_CSharp.CATSAPI.CATSAPI_GetIntField(bizManager.GetHandle(), "shortOpenTodayQty", ref position.nShortOpenTodayQty);
                CATSAPI_CSharp.CATSAPI.CATSAPI_GetIntField(bizManager.GetHandle(), "shortCloseOvernightQty", ref position.nShortCloseOvernightQty);
                CATSAPI_CSharp.CATSAPI.CATSAPI_GetIntField(bizManager.GetHandle(), "shortCloseTodayQty", ref position.nShortCloseTodayQty);

                CATSAPI_CSharp.CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "extraParam", out position.sExtraParam);

                // Unlike the PnL holder's map keyed by symbol, this list keeps every row, so
                // repeated symbols stay as separate entries.
                pmsPositions.Add(position);
            }

            // Called once per pushed update, after all rows have been read.
            bizManager.GetCatsTrdManager().UpdateWhenPMSPositionUpdateEvent(sPortfolioId, pmsPositions);
        }

        /// <summary>
        /// Returns 0 unless it throws. With no active subscription it sends a native subscribe,
        /// marks it active at once and counts the caller. With one active, it clears the last
        /// error, reports success through pAnsCB inside the lock and still counts the caller.
        /// </summary>
        public int SubscribePMSPositionUpdate(T_CatsBizNotify<int> pAnsCB, Int64 pAnsArg)
        {
            CRetVal<int> retVal;

            lock (m_Mutex)
            {
                retVal = new CRetVal<int>();
                retVal.nId = 0;
                retVal.retVal = 0;
                retVal.arg = pAnsArg;

                if (false == m_bSubFlag)
                {
                    CATSAPI_CSharp.CATSAPI_Trade.CATSAPI_PreSub_PMSPositionUpdate(bizManager.GetHandle());

                    bizManager.SetCatsAcct();
                    CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "portfolioId", sPMSPortfolioId);
                    // bPubHist is sent inverted: true sets notPubHist to "false", false sets it to
                    // "true".
                    if (true == bPubHist)
                    {
                        CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "notPubHist", "false");
                    }
                    else
                    {
                        CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "notPubHist", "true");
                    }

                    Int32 ret;
                    if (0 != (ret = CATSAPI_CSharp.CATSAPI_Trade.CATSAPI_Subscribe_PMSPositionUpdate(bizManager.GetHandle(),
                        PubPMSPortfolioUpdateCallback, IntPtr.Zero,
                        x =>
                        {
                            string sErrorMsg = "";
                            Int32 nErrorCode = CATSAPI_CSharp.CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);

                            // An error answer undoes this call's IncSubCnt and the early
                            // SubSuccess; a success answer repeats SubSuccess.
                            if (0 != nErrorCode)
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

                            //notify sub ret
                            try
                            {
                                // A throwing caller callback is logged and not propagated out of
                                // the answer lambda.
                                pAnsCB(retVal);
                            }
                            catch (Exception exc)
                            {
                                CATSBizManager.CATSBiz_logerror(exc.ToString());
                            }
                        }, (IntPtr)pAnsArg)))
                    {
                        // Synchronous failure: the error is logged and thrown, leaving the lock
                        // before SubSuccess and IncSubCnt run.
                        string sErrorMsg = "";
                        Int32 nErrorCode = CATSAPI_CSharp.CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);
                        CATSAPI_CSharp.CATSAPI.logerror("SubscribePMSPositionUpdate failed({0})", sErrorMsg);
                        CATSBizException exc = new CATSBizException();
                        exc.ErrorCode = nErrorCode;
                        exc.ErrorMsg = sErrorMsg;
                        exc.Level = ExceptionLevel.Normal;
                        throw exc;
                    }

                    // Marked active before the native answer arrives.
                    SubSuccess();
                }
                else
                {
                    CATSAPI_CSharp.CATSAPI.CATSAPI_SetLastError(bizManager.GetHandle(), 0, "");

                    retVal.nRetCode = 0;
                    retVal.sErrorMsg = "";

                    //notify sub ret
                    try
                    {
                        pAnsCB(retVal);
                    }
                    catch (Exception exc)
                    {
                        CATSBizManager.CATSBiz_logerror(exc.ToString());
                    }
                }

                IncSubCnt();
            }

            return 0;
        }
        /// <summary>
        /// Decrements first. Only when a subscription is active and the count reaches 0 or below
        /// does it unsubscribe, marking it canceled before the native call. Example: the count
        /// drops from 1 to 0 and the unsubscribe goes out. An error answer then runs IncSubCnt and
        /// SubSuccess, putting the count back to 1 and the mark back on.
        /// </summary>
        public int UnSubPMSPositionUpdate(T_CatsBizNotify<int> pAnsCB, Int64 pAnsArg)
        {
            CRetVal<int> retVal;

            lock (m_Mutex)
            {
                DecSubCnt();

                retVal = new CRetVal<int>();
                retVal.nId = 0;
                retVal.retVal = 0;
                retVal.arg = pAnsArg;
                if (m_bSubFlag && m_nSubCnt <= 0)
                {
                    CATSAPI_CSharp.CATSAPI_Trade.CATSAPI_PreUnSub_PMSPositionUpdate(bizManager.GetHandle());

                    bizManager.SetCatsAcct();
                    // Only portfolioId is sent for unsubscribe; notPubHist is not set.
                    CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "portfolioId", sPMSPortfolioId);

                    Int32 ret;
                    SubCanceled();
                    if (0 != (ret = CATSAPI_CSharp.CATSAPI_Trade.CATSAPI_UnSubscribe_PMSPositionUpdate(bizManager.GetHandle(),
                        x =>
                        {
                            string sErrorMsg = "";
                            Int32 nErrorCode = CATSAPI_CSharp.CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);

                            if (0 != nErrorCode)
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

                            //notify sub ret
                            try
                            {
                                pAnsCB(retVal);
                            }
                            catch (Exception exc)
                            {
                                CATSBizManager.CATSBiz_logerror(exc.ToString());
                            }
                        }, (IntPtr)pAnsArg)))
                    {
                        string sErrorMsg = "";
                        Int32 nErrorCode = CATSAPI_CSharp.CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);
                        CATSAPI_CSharp.CATSAPI.logerror("UnSubPMSPositionUpdate failed({0})", sErrorMsg);
                        CATSBizException exc = new CATSBizException();
                        exc.ErrorCode = nErrorCode;
                        exc.ErrorMsg = sErrorMsg;
                        exc.Level = ExceptionLevel.Normal;
                        // The active mark is restored before the exception leaves the lock.
                        SubSuccess();
                        throw exc;
                    }
                }
                else
                {
                    // Subscribers remain or nothing is active: the last error is cleared and
                    // success is reported at once, with no native call.
                    CATSAPI_CSharp.CATSAPI.CATSAPI_SetLastError(bizManager.GetHandle(), 0, "");

                    retVal.nRetCode = 0;
                    retVal.sErrorMsg = "";

                    //notify sub ret
                    try
                    {
                        pAnsCB(retVal);
                    }
                    catch (Exception exc)
                    {
                        CATSBizManager.CATSBiz_logerror(exc.ToString());
                    }
                }
            }

            return 0;
        }

        /// <summary>
        /// Sends the native subscribe again with the current settings, ignoring the flag and count.
        /// Both its answer and a synchronous failure are only logged, and it returns 0 either way.
        /// </summary>
        public int ReSubPMSPositionUpdate()
        {
            lock (m_Mutex)
            {
                CATSAPI_CSharp.CATSAPI_Trade.CATSAPI_PreSub_PMSPositionUpdate(bizManager.GetHandle());

                bizManager.SetCatsAcct();
                CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "portfolioId", sPMSPortfolioId);
                if (true == bPubHist)
                {
                    CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "notPubHist", "false");
                }
                else
                {
                    CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "notPubHist", "true");
                }

                Int32 ret;
                if (0 != (ret = CATSAPI_CSharp.CATSAPI_Trade.CATSAPI_Subscribe_PMSPositionUpdate(bizManager.GetHandle(),
                    PubPMSPortfolioUpdateCallback, IntPtr.Zero,
                    x =>
                    {
                        string sErrorMsg = "";
                        Int32 nRetCode = CATSAPI_CSharp.CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);

                        if (0 != nRetCode)
                        {
                            CATSBizManager.CATSBiz_logerror("ReSubPMSPositionUpdate failed[{0}]", sErrorMsg);
                        }
                        else
                        {
                            CATSBizManager.CATSBiz_logerror("ReSubPMSPositionUpdate success");
                        }
                    }, IntPtr.Zero)))
                {
                    string sErrorMsg = "";
                    CATSAPI_CSharp.CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);
                    CATSAPI_CSharp.CATSAPI.logerror("ReSubPMSPositionUpdate failed({0})", sErrorMsg);
                }
            }

            return 0;
        }

        /// <summary>
        /// Sent as the portfolioId parameter on every subscribe, unsubscribe and resubscribe.
        /// </summary>
        public string sPMSPortfolioId;
        /// <summary>
        /// Read on subscribe and resubscribe and sent inverted as notPubHist.
        /// </summary>
        public bool bPubHist;

        CATSBizManager bizManager;
    }
}
