/*
 * Manages one shared subscription to position profit-and-loss updates for the portfolio in
 * sPMSPortfolioId, and turns each pushed update into a PMSPortfolioPnl. Subscribe and unsubscribe
 * run under m_Mutex. They use the inherited subscribed flag and subscriber count to decide whether
 * a native call goes out; callers who find nothing to send get an immediate success answer. Each
 * native call is prepared on the shared bizManager handle: a Pre step, then SetCatsAcct, then the
 * parameters. It is then issued with an answer lambda that corrects the flag and count and reports
 * to the caller's pAnsCB. Pushed data arrives in PubPMSPortfolioPnlUpdateCallback, which reads the
 * portfolio totals and per-symbol rows from the handle and forwards them to the trade manager.
 */
using System;

namespace CATSBizManager_CSharp
{
    /// <summary>
    /// Relies on the base class for m_Mutex, m_bSubFlag, m_nSubCnt and the SubSuccess, SubCanceled,
    /// IncSubCnt and DecSubCnt helpers used below.
    /// </summary>
    class CCATSPMSPositionPnlUpdateHolder : CCATSBizSubHolder
    {
        /// <summary>
        /// Every native call in this class goes through bizManager.GetHandle(), and only this
        /// constructor sets bizManager.
        /// </summary>
        public CCATSPMSPositionPnlUpdateHolder(CATSBizManager bizManager)
        {
            this.bizManager = bizManager;
        }

        /// <summary>
        /// Copies the subscription flag, subscriber count and portfolio id; bizManager and bPubHist
        /// are not taken over from holder.
        /// </summary>
        public CCATSPMSPositionPnlUpdateHolder(CCATSPMSPositionPnlUpdateHolder holder)
        {
            m_bSubFlag = holder.m_bSubFlag;
            m_nSubCnt = holder.m_nSubCnt;
            sPMSPortfolioId = holder.sPMSPortfolioId;
        }

        /// <summary>
        /// Data callback handed to the native subscribe calls below; pArg is not used. It fetches
        /// the pushed result into the handle and reads the portfolio-level fields first. It then
        /// opens the PositionPnls rows and walks them with GetNext until that returns non-zero. An
        /// update with no rows therefore still reaches the trade manager, with an empty pnlMap.
        /// </summary>
        private void PubPMSPortfolioPnlUpdateCallback(IntPtr pArg)
        {
            CATSAPI_CSharp.CATSAPI_Trade.CATSAPI_Fetch_PMSPositionPnlUpdateResult(bizManager.GetHandle());

            PMSPortfolioPnl portfolioPnl = new PMSPortfolioPnl();
            CATSAPI_CSharp.CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "portfolioId", out portfolioPnl.sPortfolioId);
            string sValid;
            CATSAPI_CSharp.CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "valid", out sValid);
            // Only the exact string "true" marks the portfolio valid; "True", "1" or an empty
            // string all give false.
            if ("true" == sValid)
            {
                portfolioPnl.bValid = true;
            }
            else
            {
                portfolioPnl.bValid = false;
            }

            // These portfolio totals are read before the PositionPnls rows are fetched below;
            // every read after that fetch uses a pmsPosition. or pnl. prefix for the current row.
            CATSAPI_CSharp.CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "price", ref portfolioPnl.dblPrice);
            CATSAPI_CSharp.CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "realizedPnl", ref portfolioPnl.dblRealizedPnl);
            CATSAPI_CSharp.CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "unrealizedPnl", ref portfolioPnl.dblUnrealizedPnl);
            CATSAPI_CSharp.CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "pnl", ref portfolioPnl.dblPnl);
            CATSAPI_CSharp.CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "intradayPnl", ref portfolioPnl.dblIntradayPnl);
            CATSAPI_CSharp.CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "marketValue", ref portfolioPnl.dblMarketValue);
            CATSAPI_CSharp.CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "longMarketValue", ref portfolioPnl.dblLongMarketValue);
            CATSAPI_CSharp.CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "shortMarketValue", ref portfolioPnl.dblShortMarketValue);

            // Switches the handle to the list of position rows; each GetNext that returns 0 moves
            // to the next row, and any other value ends the loop.
            CATSAPI_CSharp.CATSAPI_Trade.CATSAPI_Fetch_PMSPositionPnlUpdateResult_PositionPnls(bizManager.GetHandle());
            while (0 == CATSAPI_CSharp.CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()))
            {
                // A new object per row, so the rows stored in pnlMap do not share fields.
                PMSPositionPnl positionPnl = new PMSPositionPnl();

                /*PMSTrdAcct*/
                CATSAPI_CSharp.CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "pmsPosition.catsAcct", out positionPnl.sCatsAcct);
                // Each row carries its own portfolioId and account fields, separate from the
                // portfolio-level id read above.
                CATSAPI_CSharp.CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "pmsPosition.portfolioId", out positionPnl.sPortfolioId);
                CATSAPI_CSharp.CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "pmsPosition.acctType", out positionPnl.sAcctType);
                CATSAPI_CSharp.CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "pmsPosition.acct", out positionPnl.sAcct);

                CATSAPI_CSharp.CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "pmsPosition.symbol", out positionPnl.sSymbol);

                CATSAPI_CSharp.CATSAPI.CATSAPI_GetIntField(bizManager.GetHandle(), "pmsPosition.netQty", ref positionPnl.nNetQty);
                CATSAPI_CSharp.CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "pmsPosition.avgPx", ref positionPnl.dblAvgPx);
                // Realized PnL from the pmsPosition. block; the pnl. block's realized PnL is kept
                // apart in dblPnlRealizedPnl further down.
                CATSAPI_CSharp.CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "pmsPosition.realizedPnl", ref positionPnl.dblRealizedPnl);

                CATSAPI_CSharp.CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "pmsPosition.cash", ref positionPnl.dblCash);
                CATSAPI_CSharp.CATSAPI.CATSAPI_GetIntField(bizManager.GetHandle(), "pmsPosition.overnightNetQty", ref positionPnl.nOvernightNetQty);
                CATSAPI_CSharp.CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "pmsPosition.overnightCash", ref positionPnl.dblOvernightCash);
                CATSAPI_CSharp.CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "pmsPosition.commission", ref positionPnl.dblCommission);

                // Long-side quantities and prices; the next block reads the same set for the short
                // side.
                CATSAPI_CSharp.CATSAPI.CATSAPI_GetIntField(bizManager.GetHandle(), "pmsPosition.longQty", ref positionPnl.nLongQty);
                CATSAPI_CSharp.CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "pmsPosition.longAvgPx", ref positionPnl.dblLongAvgPx);
                CATSAPI_CSharp.CATSAPI.CATSAPI_GetIntField(bizManager.GetHandle(), "pmsPosition.cumBuyQty", ref positionPnl.nCumBuyQty);
                CATSAPI_CSharp.CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "pmsPosition.cumBuyAvgPx", ref positionPnl.dblCumBuyAvgPx);
                CATSAPI_CSharp.CATSAPI.CATSAPI_GetIntField(bizManager.GetHandle(), "pmsPosition.longOvernightQty", ref positionPnl.nLongOvernightQty);
                CATSAPI_CSharp.CATSAPI.CATSAPI_GetIntField(bizManager.GetHandle(), "pmsPosition.longOpenTodayQty", ref positionPnl.nLongOpenTodayQty);
                CATSAPI_CSharp.CATSAPI.CATSAPI_GetIntField(bizManager.GetHandle(), "pmsPosition.longCloseOvernightQty", ref positionPnl.nLongCloseOvernightQty);
                CATSAPI_CSharp.CATSAPI.CATSAPI_GetIntField(bizManager.GetHandle(), "pmsPosition.longCloseTodayQty", ref positionPnl.nLongCloseTodayQty);

                CATSAPI_CSharp.CATSAPI.CATSAPI_GetIntField(bizManager.GetHandle(), "pmsPosition.shortQty", ref positionPnl.nShortQty);
                CATSAPI_CSharp.CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "pmsPosition.shortAvgPx", ref positionPnl.dblShortAvgPx);
                CATSAPI_CSharp.CATSAPI.CATSAPI_GetIntField(bizManager.GetHandle(), "pmsPosition.cumSellQty", ref positionPnl.nCumSellQty);
                CATSAPI_CSharp.CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "pmsPosition.cumSellAvgPx", ref positionPnl.dblCumSellAvgPx);
                CATSAPI_CSharp.CATSAPI.CATSAPI_GetIntField(bizManager.GetHandle(), "pmsPosition.shortOvernightQty", ref positionPnl.nShortOvernightQty);
                CATSAPI_CSharp.CATSAPI.CATSAPI_GetIntField(bizManager.GetHandle(), "pmsPosition.shortOpenTodayQty", ref positionPnl.nShortOpenTodayQty);
                CATSAPI_CSharp.CATSAPI.CATSAPI_GetIntField(bizManager.GetHandle(), "pmsPosition.shortCloseOvernightQty", ref positionPnl.nShortCloseOvernightQty);
                CATSAPI_CSharp.CATSAPI.CATSAPI_GetIntField(bizManager.GetHandle(), "pmsPosition.shortCloseTodayQty", ref positionPnl.nShortCloseTodayQty);

                CATSAPI_CSharp.CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "pmsPosition.extraParam", out positionPnl.sExtraParam);

                // The row's valid flag is read under "pnl.", and sValid is
                // reused from the portfolio-level read. The same rule applies: only "true" gives
                // true.
                CATSAPI_CSharp.CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "pnl.valid", out sValid);
                if ("true" == sValid)
                {
                    positionPnl.bValid = true;
                }
                else
                {
                    positionPnl.bValid = false;
                }

                CATSAPI_CSharp.CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "pnl.price", ref positionPnl.dblPrice);
                // Stored in dblPnlRealizedPnl rather than dblRealizedPnl, so the value read from
                // pmsPosition.realizedPnl above is not overwritten.
                CATSAPI_CSharp.CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "pnl.realizedPnl", ref positionPnl.dblPnlRealizedPnl);
                CATSAPI_CSharp.CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "pnl.unrealizedPnl", ref positionPnl.dblUnrealizedPnl);
                CATSAPI_CSharp.CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "pnl.pnl", ref positionPnl.dblPnl);
                CATSAPI_CSharp.CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "pnl.intradayPnl", ref positionPnl.dblIntradayPnl);
                CATSAPI_CSharp.CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "pnl.marketValue", ref positionPnl.dblMarketValue);
                CATSAPI_CSharp.CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "pnl.longMarketValue", ref positionPnl.dblLongMarketValue);
                CATSAPI_CSharp.CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "pnl.shortMarketValue", ref positionPnl.dblShortMarketValue);

                // Rows are keyed by symbol: a later row with the same symbol replaces the earlier
                // one, so pnlMap holds at most one row per symbol.
                portfolioPnl.pnlMap[positionPnl.sSymbol] = positionPnl;
            }

            // The key passed is the portfolio-level id read at the top, not any row's own
            // portfolioId.
            bizManager.GetCatsTrdManager().UpdateWhenPMSPositionPnlUpdateEvent(portfolioPnl.sPortfolioId, portfolioPnl);
        }

        /// <summary>
        /// Returns 0 on every path that does not throw; the outcome reaches the caller through
        /// pAnsCB. That happens at once when a subscription is already active, or later from the
        /// native answer lambda. If the native subscribe fails synchronously, it throws
        /// CATSBizException instead.
        /// </summary>
        public int SubscribePMSPositionPnlUpdate(T_CatsBizNotify<int> pAnsCB, Int64 pAnsArg)
        {
            CRetVal<int> retVal;

            lock (m_Mutex)
            {
                retVal = new CRetVal<int>();
                retVal.nId = 0;
                retVal.retVal = 0;
                retVal.arg = pAnsArg;

                // A native subscribe goes out only when no subscription is marked active;
                // otherwise this caller joins the existing one.
                if (false == m_bSubFlag)
                {
                    CATSAPI_CSharp.CATSAPI_Trade.CATSAPI_PreSub_PMSPositionPnlUpdate(bizManager.GetHandle());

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
                    // Passes the data callback with IntPtr.Zero as its argument, then the answer
                    // lambda with pAnsArg; a non-zero return means the request failed at once.
                    if (0 != (ret = CATSAPI_CSharp.CATSAPI_Trade.CATSAPI_Subscribe_PMSPositionPnlUpdate(bizManager.GetHandle(),
                        PubPMSPortfolioPnlUpdateCallback, IntPtr.Zero,
                        x =>
                        {
                            // Runs when the native answer arrives; it reads the outcome from the
                            // handle's last error and fills the retVal captured from this call.
                            string sErrorMsg = "";
                            Int32 nErrorCode = CATSAPI_CSharp.CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);

                            // Example for a first subscriber: the subscribe is sent, SubSuccess
                            // runs and IncSubCnt follows before returning. An error answer later
                            // runs DecSubCnt and SubCanceled to undo both; a success answer
                            // repeats SubSuccess.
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
                                // Exceptions from the caller's callback are caught and logged so
                                // they do not propagate out of the answer lambda.
                                pAnsCB(retVal);
                            }
                            catch (Exception exc)
                            {
                                CATSBizManager.CATSBiz_logerror(exc.ToString());
                            }
                        }, (IntPtr)pAnsArg)))
                    {
                        // The error is read from the handle, logged and thrown; the throw leaves
                        // the lock and skips both SubSuccess and IncSubCnt.
                        string sErrorMsg = "";
                        Int32 nErrorCode = CATSAPI_CSharp.CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);
                        CATSAPI_CSharp.CATSAPI.logerror("SubscribePMSPositionPnlUpdate failed({0})", sErrorMsg);
                        CATSBizException exc = new CATSBizException();
                        exc.ErrorCode = nErrorCode;
                        exc.ErrorMsg = sErrorMsg;
                        exc.Level = ExceptionLevel.Normal;
                        throw exc;
                    }

                    // The subscription is marked active right away, before the answer arrives; the
                    // answer lambda reverts it on error.
                    SubSuccess();
                }
                else
                {
                    // Already active: the handle's last error is cleared and success is reported
                    // at once, inside the lock, with no native call.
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

                // Counts every caller that did not throw, whether it started the subscription or
                // joined an existing one.
                IncSubCnt();
            }

            return 0;
        }
        /// <summary>
        /// Decrements first, then sends a native unsubscribe only when a subscription is active and
        /// the count has fallen to 0 or below; otherwise it reports success at once. Example: with
        /// two subscribers the count drops from 2 to 1 and nothing is sent; the next call drops it
        /// to 0 and unsubscribes.
        /// </summary>
        public int UnSubPMSPositionPnlUpdate(T_CatsBizNotify<int> pAnsCB, Int64 pAnsArg)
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
                    CATSAPI_CSharp.CATSAPI_Trade.CATSAPI_PreUnSub_PMSPositionPnlUpdate(bizManager.GetHandle());

                    bizManager.SetCatsAcct();
                    // Unsubscribe sends only portfolioId; notPubHist is not set here.
                    CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "portfolioId", sPMSPortfolioId);

                    Int32 ret;
                    // Marked canceled before the native call goes out; both the answer lambda and
                    // the synchronous failure path restore the mark on error.
                    SubCanceled();
                    if (0 != (ret = CATSAPI_CSharp.CATSAPI_Trade.CATSAPI_UnSubscribe_PMSPositionPnlUpdate(bizManager.GetHandle(),
                        x =>
                        {
                            string sErrorMsg = "";
                            Int32 nErrorCode = CATSAPI_CSharp.CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);

                            // An error answer re-adds the count and marks the subscription active
                            // again. A success answer cancels only if the count is still 0 or
                            // below when it arrives.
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
                                // As in subscribe, a throwing pAnsCB is logged rather than
                                // propagated.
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
                        CATSAPI_CSharp.CATSAPI.logerror("UnSubPMSPositionPnlUpdate failed({0})", sErrorMsg);
                        CATSBizException exc = new CATSBizException();
                        exc.ErrorCode = nErrorCode;
                        exc.ErrorMsg = sErrorMsg;
                        exc.Level = ExceptionLevel.Normal;
                        // SubSuccess restores the active mark before the exception leaves the
                        // lock.
                        SubSuccess();
                        throw exc;
                    }
                }
                else
                {
                    // Other subscribers remain, or nothing is active: the last error is cleared
                    // and success is reported without a native call.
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
        /// Sends the native subscribe again with the current portfolio id and bPubHist, without
        /// checking the flag or changing the count. Its answer and any synchronous failure are only
        /// logged, and it returns 0 either way.
        /// </summary>
        public int ReSubPMSPositionPnlUpdate()
        {
            lock (m_Mutex)
            {
                CATSAPI_CSharp.CATSAPI_Trade.CATSAPI_PreSub_PMSPositionPnlUpdate(bizManager.GetHandle());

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
                if (0 != (ret = CATSAPI_CSharp.CATSAPI_Trade.CATSAPI_Subscribe_PMSPositionPnlUpdate(bizManager.GetHandle(),
                    PubPMSPortfolioPnlUpdateCallback, IntPtr.Zero,
                    x =>
                    {
                        string sErrorMsg = "";
                        Int32 nRetCode = CATSAPI_CSharp.CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);

                        if (0 != nRetCode)
                        {
                            CATSBizManager.CATSBiz_logerror("ReSubPMSPositionPnlUpdate failed[{0}]", sErrorMsg);
                        }
                        else
                        {
                            // The success answer is also written through CATSBiz_logerror.
                            CATSBizManager.CATSBiz_logerror("ReSubPMSPositionPnlUpdate success");
                        }
                    }, IntPtr.Zero)))
                {
                    string sErrorMsg = "";
                    CATSAPI_CSharp.CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);
                    CATSAPI_CSharp.CATSAPI.logerror("ReSubPMSPositionPnlUpdate failed({0})", sErrorMsg);
                }
            }

            return 0;
        }

        /// <summary>
        /// Sent as the portfolioId parameter by subscribe, unsubscribe and resubscribe.
        /// </summary>
        public string sPMSPortfolioId;
        /// <summary>
        /// Read on each subscribe and resubscribe and sent inverted as notPubHist.
        /// </summary>
        public bool bPubHist;

        CATSBizManager bizManager;
    }
}
