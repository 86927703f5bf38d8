/*
 * Keeps one position-update subscription for an ETF arbitrage algo instance on the shared CATS
 * handle, and turns each pushed update into an ETFArbitragePosition for the trading manager.
 * SubETFArbitragePositionUpdate counts callers and sends the native subscribe only for the first
 * one. UnSubETFArbitragePositionUpdate cancels it only when the count falls to zero, and
 * ReSubETFArbitragePositionUpdate repeats the subscribe for a holder that is still flagged. All
 * three run under the base-class lock m_Mutex and change its flag and counter through SubSuccess,
 * SubCanceled, IncSubCnt and DecSubCnt; the reply lambdas change the same state without taking
 * that lock.
 */
using System;
using CATSAPI_CSharp;

namespace CATSBizManager_CSharp
{
    class CCATSETFArbitragePositionHolder : CCATSBizSubHolder
    {
        /// <summary>
        /// Instance id read by unsubscribe and resubscribe. SubETFArbitragePositionUpdate takes its
        /// id as a parameter and doesn't write it here, so the caller sets this field for the later
        /// calls to address the same instance.
        /// </summary>
        public String sAlgoInstanceId;

        private CATSBizManager bizManager;


        public CCATSETFArbitragePositionHolder(CATSBizManager bizManager)
        {
            this.bizManager = bizManager;
        }
        /// <summary>
        /// Takes over the subscription flag, counter and instance id of another holder; bizManager
        /// is set only by the other constructor.
        /// </summary>
        public CCATSETFArbitragePositionHolder(CCATSETFArbitragePositionHolder holder)
        {
            this.m_bSubFlag = holder.m_bSubFlag;
            this.m_nSubCnt = holder.m_nSubCnt;
            this.sAlgoInstanceId = holder.sAlgoInstanceId;
        }

        /// <summary>
        /// Push callback handed to each subscribe. The Fetch call comes before the reads, which
        /// take named fields from the handle: first algoInstanceId from the update itself, then,
        /// after the Positions fetch, the rows of its position list.
        /// </summary>
        private void PubETFArbitragePositionCallback(IntPtr pArg)
        {
            // 获取上下文
            CATSAPI_Trade.CATSAPI_Fetch_ETFArbitragePositionUpdateResult(bizManager.GetHandle());

            ETFArbitragePosition item = new ETFArbitragePosition();

            CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "algoInstanceId", out item.sAlgoInstanceId);

            CATSAPI_Trade.CATSAPI_Fetch_ETFArbitragePositionUpdateResult_Positions(bizManager.GetHandle());

            // 逐个获取
            while (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
            {
                // GetNext returns 0 while another row is available. Each row yields one item with
                // symbol and adjust, buy, sell and enable quantities; an update with no rows
                // reaches the trading manager with nothing added to v_Positions.
                ETFArbitragePositionItem item2 = new ETFArbitragePositionItem();

                CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "symbol", out item2.sSymbol);
                CATSAPI.CATSAPI_GetIntField(bizManager.GetHandle(), "adjustQty", ref item2.nAdjustQty);
                CATSAPI.CATSAPI_GetIntField(bizManager.GetHandle(), "buyQty", ref item2.nBuyQty);
                CATSAPI.CATSAPI_GetIntField(bizManager.GetHandle(), "sellQty", ref item2.nSellQty);
                CATSAPI.CATSAPI_GetIntField(bizManager.GetHandle(), "enableQty", ref item2.nEnableQty);

                item.v_Positions.Add(item2);
            }

            // 直接传递给业务
            bizManager.GetCatsTrdManager().UpdateWhenETFArbitragePositionEvent(item);
        }

        /// <summary>
        /// Adds one caller. The native subscribe goes out only while the flag is clear; otherwise
        /// pAnsCB runs at once with code 0. IncSubCnt runs on both paths, so three calls leave a
        /// count of 3 over one native subscription.
        /// </summary>
        public int SubETFArbitragePositionUpdate(String sAlgoInstanceId,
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
                    CATSAPI_Trade.CATSAPI_PreSub_ETFArbitragePositionUpdate(bizManager.GetHandle());
                    bizManager.SetCatsAcct();
                    CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "algoInstanceId", sAlgoInstanceId);

                    // The reply lambda shares retVal with this call and fills in its code and
                    // message from GetLastError. On a nonzero code it offsets the IncSubCnt below
                    // with DecSubCnt and calls SubCanceled. An exception from pAnsCB is logged,
                    // not passed on.
                    if (CATSAPI_Trade.CATSAPI_Subscribe_ETFArbitragePositionUpdate(bizManager.GetHandle(),
                        new TS_Notify_t(PubETFArbitragePositionCallback), IntPtr.Zero,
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
                        // A nonzero return means the request was refused. The code and text go
                        // into a CATSBizException, and because the throw leaves before SubSuccess
                        // and IncSubCnt, the flag and count stay as they were.
                        String sErrorMsg = "";
                        int nLastError = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);
                        CATSAPI.logerror("SubETFArbitragePositionUpdate failed({0})", sErrorMsg);

                        // 抛出异常
                        CATSBizException sException = new CATSBizException();
                        sException.ErrorCode = nLastError;
                        sException.ErrorMsg = sErrorMsg;
                        sException.Level = ExceptionLevel.Normal;
                        throw sException;
                    }

                    // Runs as soon as the request is accepted, before the reply lambda has
                    // reported its outcome.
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
        /// Drops one caller first, and cancels natively only if the holder is flagged and the count
        /// is 0 or below. Example: after two Sub calls the count is 2. The first Unsub leaves 1 and
        /// just answers pAnsCB with code 0; the second leaves 0 and sends the unsubscribe for the
        /// stored sAlgoInstanceId.
        /// </summary>
        public int UnSubETFArbitragePositionUpdate(T_CatsBizNotify<int> pAnsCB, Int64 pAnsArg)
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
                    CATSAPI_Trade.CATSAPI_PreUnSub_ETFArbitragePositionUpdate(bizManager.GetHandle());
                    bizManager.SetCatsAcct();
                    CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "algoInstanceId", sAlgoInstanceId);
                    // The state is cleared before sending; the refusal path and a failed reply
                    // each call SubSuccess to put it back.
                    SubCanceled();
                    if (CATSAPI_Trade.CATSAPI_UnSubscribe_ETFArbitragePositionUpdate(bizManager.GetHandle(),
                        new TS_Notify_t((nargs) =>
                        {
                            String sErrorMsg = "";
                            int nLastError = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);

                            if (0 != nLastError)
                            {
                                // On a failed reply, the caller removed at the top is counted
                                // again and the holder is marked subscribed once more.
                                IncSubCnt();
                                SubSuccess();
                            }
                            else if (m_nSubCnt <= 0)
                            {
                                // The count is checked again because a Sub call between request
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
                        CATSAPI.logerror("UnSubETFArbitragePositionUpdate failed({0})", sErrorMsg);

                        // 抛出异常
                        CATSBizException sException = new CATSBizException();
                        sException.ErrorCode = nLastError;
                        sException.ErrorMsg = sErrorMsg;
                        sException.Level = ExceptionLevel.Normal;
                        // Restores the state cleared before the request; the count lowered at the
                        // top stays lowered when the exception leaves.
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
        /// Repeats the native subscribe with the stored sAlgoInstanceId and the same push callback,
        /// for a holder that is still flagged. Flag and count are left alone and no caller callback
        /// is involved. A refused request or a failed reply is only logged, so the method returns 0
        /// either way.
        /// </summary>
        public int ReSubETFArbitragePositionUpdate()
        {
            lock (m_Mutex)
            {
                if (!GetSubFlag())      return 0;

                CATSAPI_Trade.CATSAPI_PreSub_ETFArbitragePositionUpdate(bizManager.GetHandle());
                bizManager.SetCatsAcct();
                CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "algoInstanceId", sAlgoInstanceId);

                if (CATSAPI_Trade.CATSAPI_Subscribe_ETFArbitragePositionUpdate(bizManager.GetHandle(),
                    new TS_Notify_t(PubETFArbitragePositionCallback), IntPtr.Zero,
                    new TS_Notify_t((nargs) =>
                    {
                        String sErrorMsg = "";
                        int nLastError = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);
                        if (0 != nLastError)
                        {
                            CATSBizManager.CATSBiz_logerror("ReSubETFArbitragePositionUpdate failed[{0}]", sErrorMsg);
                            return;
                        }
                        CATSBizManager.CATSBiz_logerror("ReSubETFArbitragePositionUpdate success");
                    }), IntPtr.Zero) != 0)
                {
                    String sErrorMsg = "";
                    int nLastError = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);
                    CATSAPI.logerror("ReSubETFArbitragePositionUpdate failed({0})", sErrorMsg);
                }
            }
            return 0;
        }
    }

}
