/*
 * Keeps one server subscription for future-stock arbitrage data that many callers share, and turns
 * each pushed result into lists for the account manager. SubFutureStockArbitrage and
 * UnSubFutureStockArbitrage count callers under the inherited m_Mutex lock. Only the first
 * subscribe, and the unsubscribe that brings the count to zero or below, talk to the server; every
 * other call answers its callback at once with success. Each server request runs in the same
 * order: a PreSub or PreUnSub call, then bizManager.SetCatsAcct, then the Subscribe or UnSubscribe
 * call with an answer lambda. ReSubFutureStockArbitrage repeats the subscribe request and only
 * logs the answer, while PubFutureStockArbitrageCallback reads each data push.
 */
using System;
using System.Collections.Generic;

namespace CATSBizManager_CSharp
{
    class CCATSBizFutureStockArbitrageHolder : CCATSBizSubHolder
    {
        /// <summary>
        /// Supplies the API handle passed to every CATSAPI call here, SetCatsAcct (which runs
        /// between each pre-call and its request) and the account manager that receives the parsed
        /// arbitrage data.
        /// </summary>
        private CATSBizManager bizManager;
        public CCATSBizFutureStockArbitrageHolder(CATSBizManager bizManager )
        {
            this.bizManager = bizManager;
        }

        /// <summary>
        /// This copy constructor copies the manager, the flag and the count.
        /// </summary>
        public CCATSBizFutureStockArbitrageHolder(CCATSBizFutureStockArbitrageHolder holder)
        {
            bizManager = holder.bizManager;
            m_bSubFlag = holder.m_bSubFlag;
            m_nSubCnt = holder.m_nSubCnt;
        }

        /// <summary>
        /// Data callback given to each Subscribe call; the pArg it receives is not read. It reads
        /// the pushed result through the handle's cursor in three steps: the top-level result, then
        /// the arbitrage table, then the detail table, each walked with CATSAPI_GetNext until it
        /// stops returning 0.
        /// </summary>
        private void PubFutureStockArbitrageCallback( IntPtr pArg)
        {
            CATSAPI_CSharp.CATSAPI_Trade.CATSAPI_Fetch_FutureStockArbitrageResult(bizManager.GetHandle());
            // The top-level result must yield a record, meaning GetNext returns 0. Otherwise
            // neither table is read, nothing is updated and no notify is sent.
            int nRetCode = CATSAPI_CSharp.CATSAPI.CATSAPI_GetNext(bizManager.GetHandle());
            if( nRetCode == 0)
            {
                
                // Switches the cursor to the arbitrage table. Each GetNext that returns 0 means
                // one more row is ready, so an empty table leaves the list empty, but the list is
                // still passed on.
                CATSAPI_CSharp.CATSAPI_Trade.CATSAPI_Fetch_FutureStockArbitrageResult_Arbitrages(bizManager.GetHandle());             
                List<Arbitrages> arbitrages = new List<Arbitrages>();
               
                while (CATSAPI_CSharp.CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                {
                    Arbitrages arbitrage = new Arbitrages();
                    // Each field is read by name from the current row. String fields come back
                    // through sValue, while numeric ones are written straight into the object's
                    // fields by ref.
                    string sValue;

                    CATSAPI_CSharp.CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "arbitrageId", out sValue);
                    arbitrage.sArbitrageId = sValue;
                    CATSAPI_CSharp.CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "catsAcct", out sValue);
                    arbitrage.sCatsAcct = sValue;
                    CATSAPI_CSharp.CATSAPI.CATSAPI_GetIntField(bizManager.GetHandle(), "status", ref arbitrage.nStatus);
                    CATSAPI_CSharp.CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "message", out sValue);
                    arbitrage.sMessage = sValue;
                    CATSAPI_CSharp.CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "lastAIID", out sValue);
                    arbitrage.sLastAIID = sValue;
                    CATSAPI_CSharp.CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "openAIID", out sValue);
                    arbitrage.sOpenAIID = sValue;
                    CATSAPI_CSharp.CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "acctType_Future", out sValue);
                    arbitrage.sAcctType_Future = sValue;
                    CATSAPI_CSharp.CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "acct_Future", out sValue);
                    arbitrage.sAcct_Future = sValue;
                    CATSAPI_CSharp.CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "acctType_Stock", out sValue);
                    arbitrage.sAcctType_Stock = sValue;
                    CATSAPI_CSharp.CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "acct_Stock", out sValue);
                    arbitrage.sAcct_Stock = sValue;
                    CATSAPI_CSharp.CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "futureCode", out sValue);
                    arbitrage.sFutureCode = sValue;
                    CATSAPI_CSharp.CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "basketCode", out sValue);
                    arbitrage.sBasketCode = sValue;
                    CATSAPI_CSharp.CATSAPI.CATSAPI_GetIntField(bizManager.GetHandle(), "futureTargetQty", ref arbitrage.nFutureTargetQty);
                    CATSAPI_CSharp.CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "indexCode", out sValue);
                    arbitrage.sIndexCode = sValue;
                    CATSAPI_CSharp.CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "basketOrETF", out sValue);
                    arbitrage.sBasketOrEtf = sValue;
                    CATSAPI_CSharp.CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "openDate", out sValue);
                    arbitrage.sOpenDate = sValue;
                    CATSAPI_CSharp.CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "openTime", out sValue);
                    arbitrage.sOpenTime = sValue;
                    CATSAPI_CSharp.CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "isPnlValid", out sValue);
                    // Only the exact string "true" gives true; "True", "1", an empty string or
                    // null all give false. The details' isPnlValid below follows the same rule.
                    arbitrage.isPnlValid = sValue == "true" ? true : false;
                    CATSAPI_CSharp.CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "realizedPnl", ref arbitrage.dblRealizedPnl);
                    CATSAPI_CSharp.CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "unrealizedPnl", ref arbitrage.dblUnrealizedPnl);
                    CATSAPI_CSharp.CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "pnl", ref arbitrage.dblPnl);
                    CATSAPI_CSharp.CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "intradayPnl", ref arbitrage.dblIntradayPnl);
                    CATSAPI_CSharp.CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "futureMarketValue", ref arbitrage.dblFutureMarketValue);
                    CATSAPI_CSharp.CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "stockMarketValue", ref arbitrage.dblStockMarketValue);
                    CATSAPI_CSharp.CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "openBasis", out sValue);
                    arbitrage.sOpenBasis = sValue;
                    CATSAPI_CSharp.CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "closeBasis", out sValue);
                    arbitrage.sCloseBasis = sValue;
                    CATSAPI_CSharp.CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "openTrigerBasis", out sValue);
                    arbitrage.sOpenTrigerBasis = sValue;
                    CATSAPI_CSharp.CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "closeTrigerBasis", out sValue);
                    arbitrage.sCloseTrigerBasis = sValue;

                    arbitrages.Add(arbitrage);

                }
                // The arbitrages are handed over before the detail table is fetched, so the
                // account manager receives the summary rows first.
                bizManager.GetCatsAcctManager().UpdateFutureStockArbitrage(arbitrages);
                

                // The per-symbol detail rows are read the same way, on the same handle, once the
                // arbitrage table has been used up.
                CATSAPI_CSharp.CATSAPI_Trade.CATSAPI_Fetch_FutureStockArbitrageResult_ArbitrageDetails(bizManager.GetHandle());
                List<ArbitrageDetails> arbitrageDetailses = new List<ArbitrageDetails>();              
                while (CATSAPI_CSharp.CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                {                   
                    ArbitrageDetails arbitrageDetails = new ArbitrageDetails();
                    string sValue;

                    CATSAPI_CSharp.CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "arbitrageId", out sValue);
                    arbitrageDetails.sArbitrageId = sValue;
                    CATSAPI_CSharp.CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "catsAcct", out sValue);
                    arbitrageDetails.sCatsAcct = sValue;
                    CATSAPI_CSharp.CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "acctType", out sValue);
                    arbitrageDetails.sAcctType = sValue;
                    CATSAPI_CSharp.CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "acct", out sValue);
                    arbitrageDetails.sAcct = sValue;
                    CATSAPI_CSharp.CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "symbol", out sValue);
                    arbitrageDetails.sSymbol = sValue;
                    CATSAPI_CSharp.CATSAPI.CATSAPI_GetIntField(bizManager.GetHandle(), "targetQty", ref arbitrageDetails.nTargetQty);
                    CATSAPI_CSharp.CATSAPI.CATSAPI_GetIntField(bizManager.GetHandle(), "cumBuyQty", ref arbitrageDetails.nCumBuyQty);
                    CATSAPI_CSharp.CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "cumBuyAvgPx", ref arbitrageDetails.dblCumBuyAvgPx);
                    CATSAPI_CSharp.CATSAPI.CATSAPI_GetIntField(bizManager.GetHandle(), "cumSellQty", ref arbitrageDetails.nCumSellQty);
                    CATSAPI_CSharp.CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "cumSellAvgPx", ref arbitrageDetails.dblCumSellAvgPx);
                    CATSAPI_CSharp.CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "isPnlValid", out sValue);
                    arbitrageDetails.isPnlValid = sValue == "true" ? true : false;
                    CATSAPI_CSharp.CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "price", ref arbitrageDetails.dblPrice);
                    CATSAPI_CSharp.CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "realizedPnl", ref arbitrageDetails.dblRealizedPnl);
                    CATSAPI_CSharp.CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "unrealizedPnl", ref arbitrageDetails.dblUnrealizedPnl);
                    CATSAPI_CSharp.CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "pnl", ref arbitrageDetails.dblPnl);
                    CATSAPI_CSharp.CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "intradayPnl", ref arbitrageDetails.dbleIntradayPnl);
                    CATSAPI_CSharp.CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "marketValue", ref arbitrageDetails.dblMarketValue);

                    arbitrageDetailses.Add(arbitrageDetails);                  
                }
                bizManager.GetCatsAcctManager().UpdateFutureStockArbitrageDetail(arbitrageDetailses);

                // Sent once per push, and only after both lists are stored, so a listener reacting
                // to it finds summary and detail data from the same push.
                bizManager.GetCatsAcctManager().ArbitrageUpdateNotify(1);
            }
            
        }

        /// <summary>
        /// Adds one caller to the shared subscription and reports back through pAnsCB, with pAnsArg
        /// in ret.arg, either when the server answers or at once if the holder is already flagged.
        /// Returns 0 unless it throws. Example: a first call with count 0 sends the request and
        /// ends with count 1; a second call finds the flag set, answers success at once and raises
        /// the count to 2.
        /// </summary>
        public int SubFutureStockArbitrage(T_CatsBizNotify<int> pAnsCB, Int64 pAnsArg)
        {
            lock (m_Mutex)
            {
                CRetVal<int> ret = new CRetVal<int>();
                ret.nId = 0;
                ret.retVal = 0;
                ret.arg = pAnsArg;

                if (GetSubFlag() == false)
                {
                    // The pre-call, SetCatsAcct and Subscribe run in this order on the same handle
                    // inside the lock, so no other call on this holder can slip its own request in
                    // between.
                    CATSAPI_CSharp.CATSAPI_Trade.CATSAPI_PreSub_FutureStockArbitrage(bizManager.GetHandle());
                    bizManager.SetCatsAcct();
                   
                    int nRetCode;
                    // The answer lambda runs when the server replies and captures ret, so nRetCode
                    // and sErrorMsg are filled in there, not here. A nonzero last error undoes
                    // this call's count increment and clears the flag; zero marks the subscription
                    // made.
                    nRetCode = CATSAPI_CSharp.CATSAPI_Trade.CATSAPI_Subscribe_FutureStockArbitrage(bizManager.GetHandle(), PubFutureStockArbitrageCallback, IntPtr.Zero, (IntPtr x) =>
                    {
                        string s;

                        int nRetCode2 = CATSAPI_CSharp.CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out s);
                        if (nRetCode2 != 0)
                        {
                            DecSubCnt();
                            SubCanceled();
                        }
                        else
                        {
                            SubSuccess();
                        }

                        ret.nRetCode = nRetCode2;
                        ret.sErrorMsg = s;

                        // An exception thrown by the caller's callback is logged and swallowed, so
                        // it does not propagate out of the answer lambda.
                        try
                        {
                            pAnsCB(ret);
                        }
                        catch(Exception ex)
                        {
                            CATSBizManager.CATSBiz_logerror(ex.ToString());
                        }

                        return;
                    }, (IntPtr)pAnsArg);
                    // A nonzero return means the request was not accepted. The API's last error
                    // becomes a CATSBizException, and throwing skips IncSubCnt, so the count stays
                    // unchanged.
                    if (nRetCode != 0)
                    {
                        String sErrorMsg;
                        int nErrCode = CATSAPI_CSharp.CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);
                        CATSAPI_CSharp.CATSAPI.logerror("SubFutureStockArbitrage failed[{0}]", sErrorMsg);
                        CATSBizException ex = new CATSBizException();
                        ex.ErrorCode = nErrCode;
                        ex.ErrorMsg = sErrorMsg;
                        ex.Level = ExceptionLevel.Normal;
                        throw ex;
                    }
                    else
                    {
                        // The flag is set once the request is accepted, before the server answers;
                        // a failing answer clears it again through SubCanceled.
                        SubSuccess();
                    }
                }
                else
                {
                    // Already flagged: the last error is reset to 0 so that a later GetLastError
                    // agrees with the success reported here. The callback then runs at once, on
                    // this thread and inside the lock.
                    CATSAPI_CSharp.CATSAPI.CATSAPI_SetLastError(bizManager.GetHandle(), 0, "");
                    ret.nRetCode = 0;
                    ret.sErrorMsg = "";
                    try
                    {
                        pAnsCB(ret);
                    }
                    catch (Exception ex)
                    {
                        CATSBizManager.CATSBiz_logerror(ex.ToString());
                    }
                }

                // Reached on both non-throwing paths, so every accepted call adds exactly one to
                // the count.
                IncSubCnt();
            }

            return 0;
        }

        /// <summary>
        /// Removes one caller first, then talks to the server only if the subscription is flagged
        /// and no callers remain. Example: a count of 2 drops to 1 and the callback gets success at
        /// once; a count of 1 drops to 0 and a real unsubscribe is sent.
        /// </summary>
        public int UnSubFutureStockArbitrage(T_CatsBizNotify<int> pAnsCB, Int64 pAnsArg)
        {
            lock (m_Mutex)
            {
                DecSubCnt();

                CRetVal<int> ret = new CRetVal<int>();
                ret.nId = 0;
                ret.retVal = 0;
                ret.arg = pAnsArg;

                if (GetSubFlag() == true && m_nSubCnt <= 0)
                {
                    // Uses the same order as subscribing: pre-call, SetCatsAcct, then the request.
                    // SubCanceled runs before the request, so the flag is already clear while the
                    // unsubscribe is pending.
                    CATSAPI_CSharp.CATSAPI_Trade.CATSAPI_PreUnSub_FutureStockArbitrage(bizManager.GetHandle());
                    bizManager.SetCatsAcct();
                    int nRetCode;
                    SubCanceled();
                    nRetCode = CATSAPI_CSharp.CATSAPI_Trade.CATSAPI_UnSubscribe_FutureStockArbitrage(bizManager.GetHandle(), (IntPtr x) =>
                    {
                        string s;

                        int nRetCode2 = CATSAPI_CSharp.CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out s);
                        if (nRetCode2 != 0)
                        {
                            // The server kept the subscription, so the count taken at the start is
                            // given back. The flag is set again.
                            IncSubCnt();
                            SubSuccess();
                        }
                        else if (m_nSubCnt <= 0)
                        {
                            // On success the flag is cleared again only if the count is still 0 or
                            // below, meaning no caller subscribed again while the request was
                            // pending.
                            SubCanceled();
                        }

                        ret.nRetCode = nRetCode2;
                        ret.sErrorMsg = s;

                        try
                        {
                            pAnsCB(ret);
                        }
                        catch(Exception ex)
                        {
                            CATSBizManager.CATSBiz_logerror(ex.ToString());
                        }

                        return;
                    }, (IntPtr)pAnsArg);
                    // A rejected request restores the flag with SubSuccess before throwing,
                    // because the server still holds the subscription.
                    if (nRetCode != 0)
                    {
                        String sErrorMsg;
                        int nErrCode = CATSAPI_CSharp.CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);
                        CATSAPI_CSharp.CATSAPI.logerror("UnSubFutureStockArbitrage failed({0})", sErrorMsg);
                        CATSBizException ex = new CATSBizException();
                        ex.ErrorCode = nErrCode;
                        ex.ErrorMsg = sErrorMsg;
                        ex.Level = ExceptionLevel.Normal;
                        SubSuccess();
                        throw ex;
                    }
                }
                else
                {
                    // Other callers remain, or nothing is flagged: success is reported at once,
                    // with no server call.
                    CATSAPI_CSharp.CATSAPI.CATSAPI_SetLastError(bizManager.GetHandle(), 0, "");
                    ret.nRetCode = 0;
                    ret.sErrorMsg = "";
                    try
                    {
                        pAnsCB(ret);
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
        /// Sends the subscribe request again with the same data callback, without checking or
        /// changing the flag or the count. Its answer is only logged, and IntPtr.Zero is passed as
        /// the answer argument.
        /// </summary>
        public int ReSubFutureStockArbitrage()
        {
            lock (m_Mutex)
            {

                CATSAPI_CSharp.CATSAPI_Trade.CATSAPI_PreSub_FutureStockArbitrage(bizManager.GetHandle());
                bizManager.SetCatsAcct();
                
                int nRetCode;

                nRetCode = CATSAPI_CSharp.CATSAPI_Trade.CATSAPI_Subscribe_FutureStockArbitrage(bizManager.GetHandle(), PubFutureStockArbitrageCallback, IntPtr.Zero, (IntPtr x) =>
                {
                    string s;

                    if (CATSAPI_CSharp.CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out s) != 0)
                    {
                        CATSBizManager.CATSBiz_logerror("ReSubFutureStockArbitrage failed[{0}]", s);
                    }
                    else
                    {
                        CATSBizManager.CATSBiz_logerror("ReSubFutureStockArbitrage success");
                    }

                    return;
                }, IntPtr.Zero);
                // A rejected request is only logged; nothing is thrown and the method still
                // returns 0.
                if (nRetCode != 0)
                {
                    String sErrorMsg;
                    CATSAPI_CSharp.CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);
                    CATSAPI_CSharp.CATSAPI.logerror("ReSubFutureStockArbitrage failed[{0}]", sErrorMsg);
                }
            }

            return 0;
        }
    }

}
