/*
 * Keeps one expected-earnings subscription for a symbol on the shared CATS handle, and turns each
 * push into a list of ETFExpectEarnings rows for the trading manager. Subscribe and unsubscribe
 * share a reference count in the base class: only the first subscriber sends the native request,
 * and only the last unsubscriber cancels it. ReSubETFExpectEarnings repeats the request for a
 * holder that is still flagged. All three take m_Mutex; the reply lambdas adjust the same flag and
 * count without it and report to the caller's pAnsCB. A failed subscribe reply also goes to the
 * trading manager as an ETFSubFailInfo.
 */
using System;
using System.Collections.Generic;
using CATSAPI_CSharp;

namespace CATSBizManager_CSharp
{
    class CCATSETFExpectEarningsHolder : CCATSBizSubHolder
    {
        private CATSBizManager bizManager;

        /// <summary>
        /// Symbol read only by ReSubETFExpectEarnings. SubETFExpectEarnings and
        /// UnSubETFExpectEarnings take the symbol as a parameter and don't store it, so the caller
        /// sets this field for resubscription.
        /// </summary>
        public string symbol;

        public CCATSETFExpectEarningsHolder(CATSBizManager bizManager)
        {
            this.bizManager = bizManager;
        }

        /// <summary>
        /// Takes over the subscription flag, counter and symbol of another holder; bizManager is
        /// set only by the other constructor.
        /// </summary>
        public CCATSETFExpectEarningsHolder(CCATSETFExpectEarningsHolder holder)
        {
            this.m_bSubFlag = holder.m_bSubFlag;
            this.m_nSubCnt = holder.m_nSubCnt;
            this.symbol = holder.symbol;
        }

        /// <summary>
        /// Push callback. After the Fetch call, GetNext returns 0 for each available row, and every
        /// row is read by field name into one ETFExpectEarnings in a new list. The list goes to the
        /// trading manager in a single call, and is empty when no row is available.
        /// </summary>
        private void PubETFExpectEarningsCallback(IntPtr pArg)
        {
            // 获取上下文
            CATSAPI_Trade.CATSAPI_Fetch_ETFExpectEarningsResult(bizManager.GetHandle());

            // 逐个获取
            List<ETFExpectEarnings> v_EtfExpectEarnings = new List<ETFExpectEarnings>();
            while (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
            {
                ETFExpectEarnings item = new ETFExpectEarnings();

                CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "etfSymbol", out item.sEtfSymbol);
                CATSAPI.CATSAPI_GetIntField(bizManager.GetHandle(), "creationRedemptionUnit", ref item.nCreationRedemptionUnit);
                CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "iopv", ref item.dblIOPV);
                CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "buyPrice", ref item.dblBuyPrice);
                CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "sellPrice", ref item.dblSellPrice);
                String str1;
                CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "isDiscountEEValid", out str1);
                // Flag fields arrive as text, and only the exact string "true" gives true; "True",
                // "1" or null give false.
                item.bIsDiscountEEValid = str1 == "true" ? true : false;
                CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "discountEE", ref item.dblDiscountEE);
                CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "premiumEE", ref item.dblPremiumEE);
                String str2;
                CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "isPremiumEEValid", out str2);
                // The premium flag, read from isPremiumEEValid, lands in bisPreminuEEValid under
                // the same exact-match rule, as do the two flags below.
                item.bisPreminuEEValid = str2 == "true" ? true : false;
                CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "DIOPV", ref item.dblDIOPV);
                CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "buyDIOPV", ref item.dblBuyDIOPV);
                CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "sellDIOPV", ref item.dblSellDIOPV);
                String str3;
                CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "isDiscountEEValid2", out str3);
                item.bIsDiscountEEValid2 = str3 == "true" ? true : false;
                CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "discountEE2", ref item.dblDiscountEE2);
                String str4;
                CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "isPremiumEEValid2", out str4);
                item.bIsPremiumEEValid2 = str4 == "true" ? true : false;
                CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "premiumEE2", ref item.dblPremiumEE2);
                // date and time are taken as plain integers, with no conversion here.
                CATSAPI.CATSAPI_GetIntField(bizManager.GetHandle(), "date", ref item.nDate);
                CATSAPI.CATSAPI_GetIntField(bizManager.GetHandle(), "time", ref item.nTime);

                v_EtfExpectEarnings.Add(item);
            }

            // 直接传递给业务
            bizManager.GetCatsTrdManager().UpdateWhenETFExpectEarningsEvent(v_EtfExpectEarnings);
        }


        /// <summary>
        /// Adds one subscriber for symbol. The native subscribe is sent only while the flag is
        /// clear; otherwise pAnsCB is answered at once with code 0. IncSubCnt runs on both paths,
        /// so two calls on the same holder give a count of 2 over one native subscription.
        /// </summary>
        public int SubETFExpectEarnings(String symbol, 
            T_CatsBizNotify<int> pAnsCB, Int64 pAnsArg)
        {
            lock (m_Mutex)
            {
                CRetVal<int> retVal = new CRetVal<int>();
                retVal.nId = 0;
                retVal.retVal = 0;
                retVal.arg = pAnsArg;

                if (!m_bSubFlag)
                {
                    CATSAPI_Trade.CATSAPI_PreSub_ETFExpectEarnings(bizManager.GetHandle());
                    bizManager.SetCatsAcct();
                    CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "symbol", symbol);
                    // retVal.nId is set to 0 above, so the request and reply log entries carry 0
                    // as their id.
                    CATSAPI.loginfo(
                            String.Format("Biz SubETFExpectEarnings({0}):symbol={1}",
                                    retVal.nId, symbol));

                    // The reply lambda logs the outcome, shares retVal with this call and fills in
                    // its code and message from GetLastError before calling pAnsCB. Exceptions
                    // from pAnsCB are logged, not rethrown.
                    if (CATSAPI_Trade.CATSAPI_Subscribe_ETFExpectEarnings(bizManager.GetHandle(),
                        new TS_Notify_t(PubETFExpectEarningsCallback), IntPtr.Zero,
                        new TS_Notify_t((nargs) =>
                        {
                            String sErrorMsg = "";
                            int nLastError = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);

                            CATSAPI.loginfo(
                                    String.Format("Biz SubETFExpectEarnings({0}) CB {1},{2}", retVal.nId,
                                            nLastError, sErrorMsg));

                            if (0 != nLastError)
                            {
                                // A nonzero code offsets the IncSubCnt below and clears the
                                // subscription. The trading manager is also told through
                                // AlertSubETFFailedInfo, with the symbol captured from this call.
                                DecSubCnt();
                                SubCanceled();

                                ETFSubFailInfo p = new ETFSubFailInfo();
                                p.symbol = symbol;
                                p.errCode = nLastError;
                                p.errMsg = sErrorMsg;
                                bizManager.GetCatsTrdManager().AlertSubETFFailedInfo(p);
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
                        CATSAPI.logerror("SubETFExpectEarnings failed({0})", sErrorMsg);

                        // 抛出异常
                        CATSBizException sException = new CATSBizException();
                        sException.ErrorCode = nLastError;
                        sException.ErrorMsg = sErrorMsg;
                        sException.Level = ExceptionLevel.Normal;
                        throw sException;
                    }

                    // Runs as soon as the request is accepted, before the reply reports the
                    // outcome.
                    SubSuccess();
                }
                else
                {
                    // Already subscribed: the handle's last error is reset to 0 and the caller
                    // gets a success result synchronously.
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
        /// Removes one subscriber first, and cancels natively only when the holder is flagged and
        /// the count is 0 or below. Example: a count of 1 becomes 0 and the unsubscribe for symbol
        /// is sent; a count of 3 becomes 2 and pAnsCB just receives code 0.
        /// </summary>
        public int UnSubETFExpectEarnings(String symbol,
            T_CatsBizNotify<int> pAnsCB, Int64 pAnsArg)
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
                    CATSAPI_Trade.CATSAPI_PreUnSub_ETFExpectEarnings(bizManager.GetHandle());
                    bizManager.SetCatsAcct();
                    CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "symbol", symbol);
                    CATSAPI.loginfo(
                            String.Format("Biz UnSubETFExpectEarnings({0}):symbol={1}",
                                    retVal.nId, symbol));

                    // The state is cleared before sending; a refused request or a failed reply
                    // calls SubSuccess to put it back.
                    SubCanceled();
                    if (CATSAPI_Trade.CATSAPI_UnSubscribe_ETFExpectEarnings(bizManager.GetHandle(),
                        new TS_Notify_t((nargs) =>
                        {
                            String sErrorMsg = "";
                            int nLastError = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);

                            CATSAPI.loginfo(
                                    String.Format("Biz UnSubETFExpectEarnings({0}) CB {1},{2}", retVal.nId,
                                            nLastError, sErrorMsg));

                            if (0 != nLastError)
                            {
                                // On a failed reply, the subscriber dropped at the top is counted
                                // again and the holder is marked subscribed.
                                IncSubCnt();
                                SubSuccess();
                            }
                            else if (m_nSubCnt <= 0)
                            {
                                // The count is checked again since a Sub call between request and
                                // reply may have raised it; SubCanceled repeats only if no
                                // subscriber is left.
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
                        CATSAPI.logerror("UnSubETFExpectEarnings failed({0})", sErrorMsg);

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
        /// Reissues the subscribe for a flagged holder, using the stored symbol field and the same
        /// push callback. Flag and count stay as they are and no caller is notified. Both a refused
        /// request and a failed reply are only logged, and the method returns 0 on every path.
        /// </summary>
        public int ReSubETFExpectEarnings()
        {
            lock (m_Mutex)
            {
                if (!GetSubFlag())      return 0;

                CATSAPI_Trade.CATSAPI_PreSub_ETFExpectEarnings(bizManager.GetHandle());
                bizManager.SetCatsAcct();
                CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "symbol", symbol);

                CATSAPI.loginfo("Biz ReSubETFExpectEarnings:symbol=" + symbol);

                if (CATSAPI_Trade.CATSAPI_Subscribe_ETFExpectEarnings(bizManager.GetHandle(),
                    new TS_Notify_t(PubETFExpectEarningsCallback), IntPtr.Zero,
                    new TS_Notify_t((nargs) =>
                    {
                        String sErrorMsg = "";
                        int nLastError = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);
                        if (0 != nLastError)
                        {
                            CATSBizManager.CATSBiz_logerror("ReSubETFExpectEarnings failed[{0}]", sErrorMsg);
                            return;
                        }
                        CATSBizManager.CATSBiz_loginfo("ReSubETFExpectEarnings success");
                    }), IntPtr.Zero) != 0)
                {
                    String sErrorMsg = "";
                    int nLastError = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);
                    CATSAPI.logerror("ReSubETFExpectEarnings failed({0})", sErrorMsg);
                }
            }
            return 0;
        }



    }

}
