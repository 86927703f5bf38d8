/*
 * Keeps a shared subscription to future-stock basis data and passes each pushed batch of basis
 * rows to the trade manager. SubBasises counts callers under the inherited m_Mutex lock, and only
 * the first one sends PreSub, SetCatsAcct and Subscribe, in that order; later callers get success
 * at once. ReBasises repeats that request while the subscription is flagged, and PubBasisCallback
 * turns each push into a list.
 */
using System;
using System.Collections.Generic;

namespace CATSBizManager_CSharp
{
    class CCATSFutureStockBasisesHolder : CCATSBizSubHolder
    {
        /// <summary>
        /// Provides the API handle for every call here, SetCatsAcct before each subscribe request,
        /// and the trade manager that receives the parsed basis rows.
        /// </summary>
        private CATSBizManager bizManager;

        public CCATSFutureStockBasisesHolder(CATSBizManager bizManager)
        {
            this.bizManager = bizManager;
        }

        /// <summary>
        /// Copies only the flag and the count from the given holder.
        /// </summary>
        public CCATSFutureStockBasisesHolder(CCATSFutureStockBasisesHolder holder)
        {
            m_bSubFlag = holder.m_bSubFlag;
            m_nSubCnt = holder.m_nSubCnt;
        }

        /// <summary>
        /// Data callback given to every Subscribe call; pArg is not read. The basis result has no
        /// header record and is walked directly: each GetNext that returns 0 yields one row. The
        /// list goes to UpdateWhenBasisesEvent even when no rows came.
        /// </summary>
        private void PubBasisCallback( IntPtr pArg)
        {
            CATSAPI_CSharp.CATSAPI_Trade.CATSAPI_Fetch_FutureStockBasisResult(bizManager.GetHandle());
            List<FutureStockBasises> futureStockBasisesList = new List<FutureStockBasises>();
            while (CATSAPI_CSharp.CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
            {
                FutureStockBasises futureStockBasises = new FutureStockBasises();
                string sValue;

                CATSAPI_CSharp.CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "futureSymbol", out sValue);
                futureStockBasises.sFutureSymbol = sValue;
                CATSAPI_CSharp.CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "trackingSymbol", out sValue);
                futureStockBasises.sTrackingSymbol = sValue;
                // dueDate, remainDays, date and time arrive as plain integers and are stored
                // exactly as read.
                CATSAPI_CSharp.CATSAPI.CATSAPI_GetIntField(bizManager.GetHandle(), "dueDate", ref futureStockBasises.nDueDate);
                CATSAPI_CSharp.CATSAPI.CATSAPI_GetIntField(bizManager.GetHandle(), "remainDays", ref futureStockBasises.nRemainDays);
                CATSAPI_CSharp.CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "futurePrice", ref futureStockBasises.dblFuturePrice);
                CATSAPI_CSharp.CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "trackingPrice", ref futureStockBasises.dblTrackingPrice);
                CATSAPI_CSharp.CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "isValid", out sValue);
                // Only the exact string "true" sets the flag; any other value, null included,
                // gives false. bIndexNotETF below follows the same rule.
                futureStockBasises.bIsValid = sValue == "true" ? true : false;
                CATSAPI_CSharp.CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "basis", ref futureStockBasises.dblBasis);
                CATSAPI_CSharp.CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "annualYield", ref futureStockBasises.dblAnnualYield);
                CATSAPI_CSharp.CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "spotRate", ref futureStockBasises.dblSpotRate);
                CATSAPI_CSharp.CATSAPI.CATSAPI_GetIntField(bizManager.GetHandle(), "date", ref futureStockBasises.nDate);
                CATSAPI_CSharp.CATSAPI.CATSAPI_GetIntField(bizManager.GetHandle(), "time", ref futureStockBasises.nTime);
                CATSAPI_CSharp.CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "indexNotETF", out sValue);
                futureStockBasises.bIndexNotETF = sValue == "true" ? true : false;
                CATSAPI_CSharp.CATSAPI.CATSAPI_GetIntField(bizManager.GetHandle(), "etfPriceMulti", ref futureStockBasises.nEtfPriceMulti);
                CATSAPI_CSharp.CATSAPI.CATSAPI_GetIntField(bizManager.GetHandle(), "contractMulti", ref futureStockBasises.nContractMulti);

                futureStockBasisesList.Add(futureStockBasises);

            }
            
            bizManager.GetCatsTrdManager().UpdateWhenBasisesEvent(futureStockBasisesList);
            
        }
        /// <summary>
        /// Counts callers the same way as the arbitrage holder: the first caller sends the request,
        /// and later ones get success at once. Each call that does not throw raises the count by
        /// one. A failed server answer lowers the count and clears the flag, while a rejected
        /// request throws a CATSBizException before the count is raised.
        /// </summary>
        public int SubBasises(T_CatsBizNotify<int> pAnsCB, Int64 pAnsArg)
        {
            lock (m_Mutex)
            {
                CRetVal<int> ret = new CRetVal<int>();
                ret.nId = 0;
                ret.retVal = 0;
                ret.arg = pAnsArg;

                if (GetSubFlag() == false)
                {
                    CATSAPI_CSharp.CATSAPI_Trade.CATSAPI_PreSub_FutureStockBasis(bizManager.GetHandle());
                    bizManager.SetCatsAcct();
                    
                    int nRetCode;
                    // ret is captured and filled in by the answer lambda, which calls pAnsCB with
                    // pAnsArg in ret.arg when the server replies. Exceptions thrown by pAnsCB are
                    // logged, not rethrown.
                    nRetCode = CATSAPI_CSharp.CATSAPI_Trade.CATSAPI_Subscribe_FutureStockBasis(bizManager.GetHandle(), PubBasisCallback, IntPtr.Zero, (IntPtr x) =>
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
                    if (nRetCode != 0)
                    {
                        String sErrorMsg;
                        int nErrCode = CATSAPI_CSharp.CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);
                        CATSAPI_CSharp.CATSAPI.logerror("SubBasises failed({0})", sErrorMsg);
                        CATSBizException ex = new CATSBizException();
                        ex.ErrorCode = nErrCode;
                        ex.ErrorMsg = sErrorMsg;
                        ex.Level = ExceptionLevel.Normal;
                        throw ex;
                    }
                    else
                    {
                        SubSuccess();
                    }
                }
                else
                {
                    // Already flagged: the last error is reset to 0 and pAnsCB is called at once,
                    // inside the lock.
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

                IncSubCnt();
            }

            return 0;
        }

        /// <summary>
        /// Resends the subscribe request only if the subscription is flagged, and returns 0 either
        /// way. Its answer adjusts the flag and count the way SubBasises does, lowering the count
        /// on failure, then logs the outcome; no caller callback is involved.
        /// </summary>
        public int ReBasises()
        {
            lock (m_Mutex)
            {
                if (GetSubFlag() == false)
                {
                    return 0;
                }

                CATSAPI_CSharp.CATSAPI_Trade.CATSAPI_PreSub_FutureStockBasis(bizManager.GetHandle());
                bizManager.SetCatsAcct();

                int nRetCode;

                nRetCode = CATSAPI_CSharp.CATSAPI_Trade.CATSAPI_Subscribe_FutureStockBasis(bizManager.GetHandle(), PubBasisCallback, IntPtr.Zero, (IntPtr x) =>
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


                    if (nRetCode2 != 0)
                    {
                        CATSBizManager.CATSBiz_logerror("ReBasises failed[{0}]", s);
                    }
                    else
                    {
                        CATSBizManager.CATSBiz_logerror("ReBasises success");
                    }

                    return;
                }, IntPtr.Zero);
                // A rejected request is only logged; the flag and count stay as they were.
                if (nRetCode != 0)
                {
                    String sErrorMsg;
                    CATSAPI_CSharp.CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);
                    CATSAPI_CSharp.CATSAPI.logerror("ReBasises failed({0})", sErrorMsg);
                }
            }

            return 0;
        }
    }
}
