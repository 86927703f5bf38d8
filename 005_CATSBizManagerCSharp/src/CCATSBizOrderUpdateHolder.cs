/*
 * Receives pushed order updates for one account through the CATSAPI trade subscription and routes
 * them into the account manager. SubOrderUpdate and SubOrderUpdateEx are guarded by the inherited
 * m_Mutex and m_bSubFlag: they send the subscribe request only while m_bSubFlag is false, and they
 * count every caller with IncSubCnt. ReSubOrderUpdate and ReSubOrderUpdateEx send the same request
 * again and only log the outcome. Every path registers PubOrderUpdateCallback, which reads account
 * rows and their order rows from the shared bizManager handle, filters and converts each order,
 * and hands the results to UpdateWhenOrderUpdate or AlertCancelRejectOrders. m_sAcctType,
 * m_sAcctId and m_bNotPubHist must be set before subscribing, because they become the request
 * parameters.
 */
using System;
using System.Collections.Generic;
using CATSAPI_CSharp;

namespace CATSBizManager_CSharp
{
    /// <summary>
    /// Holds one account's order-update subscription; the inherited flag decides whether a
    /// subscribe call talks to the API or only answers the caller.
    /// </summary>
    class CCATSBizOrderUpdateHolder : CCATSBizSubHolder
    {
        /// <summary>
        /// Supplies the API handle for every call, plus the account and market-data managers that
        /// the callback feeds.
        /// </summary>
        private CATSBizManager bizManager;

        public CCATSBizOrderUpdateHolder(CATSBizManager bizManager) : base()
        {
            this.bizManager = bizManager;
        }

        /// <summary>
        /// Copies the subscription flag, the subscriber count and the account pair from another
        /// holder.
        /// </summary>
        public CCATSBizOrderUpdateHolder(CCATSBizOrderUpdateHolder holder)
        {
            this.m_bSubFlag = holder.m_bSubFlag;
            this.m_nSubCnt = holder.m_nSubCnt;
            this.m_sAcctType = holder.m_sAcctType;
            this.m_sAcctId = holder.m_sAcctId;
        }

        /// <summary>
        /// Sent as the acctType and acct request parameters; the callback uses the account values
        /// found in each pushed row instead.
        /// </summary>
        public string m_sAcctType;
        public string m_sAcctId;
        
        /// <summary>
        /// Data callback for all four subscribe paths. It walks the outer result rows, reads the
        /// order rows of each one, and makes one account-manager update per outer row.
        /// </summary>
        private void PubOrderUpdateCallback(IntPtr pArg)
        {
            CATSAPI_Trade.CATSAPI_Fetch_OrderUpdateResult2(this.bizManager.GetHandle());
            string sAcctType, sAcctId, sHistPubDone;
            List<CATSBizOrderUpdate> l_m_Data = null, l_m_RejData = null;
            // Each outer row supplies an account type, an account id and the isHistPubDone marker;
            // the inner loop advances the same handle's cursor with GetNext.
            while (CATSAPI.CATSAPI_GetNext(this.bizManager.GetHandle()) == 0)
            {
                CATSAPI.CATSAPI_GetCStrField(this.bizManager.GetHandle(), "acctType", out sAcctType);
                CATSAPI.CATSAPI_GetCStrField(this.bizManager.GetHandle(), "acct", out sAcctId);
                CATSAPI.CATSAPI_GetCStrField(this.bizManager.GetHandle(), "isHistPubDone", out sHistPubDone);
                // New lists are created for each outer row, so each UpdateWhenOrderUpdate or
                // AlertCancelRejectOrders call receives only that row's orders.
                l_m_Data = new List<CATSBizOrderUpdate>();
                l_m_RejData = new List<CATSBizOrderUpdate>();
                string sOrderNo, sOriOrderNo;
                int nStatus = 0;
                string strOrderParam = null;
                // Order rows are read only after this fetch on the same handle; the remaining
                // fields are read only for rows that pass the two filters below.
                CATSAPI_Trade.CATSAPI_Fetch_OrderUpdateResult_Orders2(this.bizManager.GetHandle());
                while (CATSAPI.CATSAPI_GetNext(this.bizManager.GetHandle()) == 0)
                {
                    CATSAPI.CATSAPI_GetCStrField(this.bizManager.GetHandle(), "orderNo", out sOrderNo);
                    CATSAPI.CATSAPI_GetCStrField(this.bizManager.GetHandle(), "originalOrderNo", out sOriOrderNo);
                    CATSAPI.CATSAPI_GetIntField(this.bizManager.GetHandle(), "status", ref nStatus);
                    CATSAPI.CATSAPI_GetCStrField(this.bizManager.GetHandle(), "orderParam", out strOrderParam);

                    // A row with status 100 is dropped unless IsEQDHighTouchOrder accepts its
                    // account type and orderParam.
                    if (nStatus == 100 && !CATSBizBase.IsEQDHighTouchOrder(sAcctType, strOrderParam))
                    {
                        continue;
                    }
                    // Rows that OrderIsForReject flags are kept only when their status is 202. For
                    // example, a flagged row with status 202 is kept and reaches the reject list,
                    // while a flagged row with any other status is dropped here.
                    if (CATSBizBase.OrderIsForReject(sOriOrderNo, sOrderNo) && nStatus != 202)
                    {
                        continue;
                    }
                    CATSBizOrderUpdate rMData = new CATSBizOrderUpdate();
                    rMData.strAcctType = sAcctType;
                    rMData.strAcct = sAcctId;
                    rMData.m_nStatus = nStatus;
                    rMData.m_strOrderNo = sOrderNo;
                    rMData.m_strOriginalOrderNo = sOriOrderNo;
                    rMData.m_strOrderParam = strOrderParam;
                    CATSAPI.CATSAPI_GetCStrField(this.bizManager.GetHandle(), "catsAcct", out rMData.m_strCatsAcct);
                    CATSAPI.CATSAPI_GetCStrField(this.bizManager.GetHandle(), "symbol", out rMData.m_strSymbol);
                    CATSAPI.CATSAPI_GetCStrField(this.bizManager.GetHandle(), "stockAcct", out rMData.m_strStockAcct);
                    CATSAPI.CATSAPI_GetIntField(this.bizManager.GetHandle(), "orderQty", ref rMData.m_nOrderQty);
                    CATSAPI.CATSAPI_GetFloatField(this.bizManager.GetHandle(), "orderPrice", ref rMData.m_dblOrderPrice);
                    CATSAPI.CATSAPI_GetCStrField(this.bizManager.GetHandle(), "tradeSide", out rMData.m_strTradeSide);
                    CATSAPI.CATSAPI_GetCStrField(this.bizManager.GetHandle(), "orderType", out rMData.m_strOrderType);
                    CATSAPI.CATSAPI_GetIntField(this.bizManager.GetHandle(), "filledQty", ref rMData.m_nFilledQty);
                    CATSAPI.CATSAPI_GetFloatField(this.bizManager.GetHandle(), "avgPrice", ref rMData.m_dblAvgPrice);
                    CATSAPI.CATSAPI_GetIntField(this.bizManager.GetHandle(), "cancelQty", ref rMData.m_nCancelQty);
                    CATSAPI.CATSAPI_GetCStrField(this.bizManager.GetHandle(), "orderTime", out rMData.m_strOrderTime);
                    CATSAPI.CATSAPI_GetCStrField(this.bizManager.GetHandle(), "orderDate", out rMData.m_strOrderDate);
                    CATSAPI.CATSAPI_GetCStrField(this.bizManager.GetHandle(), "tradeDate", out rMData.m_strTradeDate);
                    CATSAPI.CATSAPI_GetCStrField(this.bizManager.GetHandle(), "corrType", out rMData.m_strCorrType);
                    CATSAPI.CATSAPI_GetCStrField(this.bizManager.GetHandle(), "corrId", out rMData.m_strCorrId);
                    CATSAPI.CATSAPI_GetCStrField(this.bizManager.GetHandle(), "text", out rMData.m_strText);
                    CATSAPI.CATSAPI_GetCStrField(this.bizManager.GetHandle(), "lastTime", out rMData.m_strLastTime);
                    CATSAPI.CATSAPI_GetCStrField(this.bizManager.GetHandle(), "portfolioId", out rMData.m_strPortfolioId);
                    CATSAPI.CATSAPI_GetCStrField(this.bizManager.GetHandle(), "payload", out rMData.m_strPayLoad);
                    CATSAPI.CATSAPI_GetCStrField(this.bizManager.GetHandle(), "counterOrderNo", out rMData.m_strCounterOrderNo);
                    CATSAPI.CATSAPI_GetCStrField(this.bizManager.GetHandle(), "clOrderNo", out rMData.m_strClOrderNo);
                    CATSAPI.CATSAPI_GetCStrField(this.bizManager.GetHandle(), "extAcct", out rMData.m_extAcct);
                    // For EQD accounts, the trade side is mapped back using the commodity type
                    // from the market-data manager; an unknown symbol passes an empty string as
                    // the type.
                    if (CATSBizBase.IsEQDAcct(sAcctType))
                    {
                        Commodity commodity = bizManager.GetCatsMDManager().GetCommodity(rMData.m_strSymbol);
                        rMData.m_strTradeSide = CATSBizBase.EQDTradeSideConvertBack(rMData.m_strTradeSide,
                            commodity != null ? commodity.m_strCommodityType : string.Empty);
                    }

                    // SWAP accounts get their own trade-side mapping; these checks are
                    // independent, so an account type matching both would be converted twice.
                    if (CATSBizBase.IsSWAPAcct(sAcctType))
                    {
                        rMData.m_strTradeSide = CATSBizBase.SWAPTradeSideConvertBack(rMData.m_strTradeSide);
                    }

                    // Flagged status-202 rows go to the reject list with their raw status. All
                    // other kept rows have their status converted by
                    // ConvertNewOMSOrderStatusToStandard before they join the update list.
                    if (CATSBizBase.OrderIsForReject(sOriOrderNo, sOrderNo) && nStatus == 202)
                    {
                        l_m_RejData.Add(rMData);
                    }
                    else
                    {
                        rMData.m_nStatus = CATSBizBase.ConvertNewOMSOrderStatusToStandard(rMData.m_nStatus);
                        l_m_Data.Add(rMData);
                    }
                    
                }

                // An account row whose orders were all filtered out makes no UpdateWhenOrderUpdate
                // call.
                if (l_m_Data.Count > 0)
                {
                    this.bizManager.GetCatsAcctManager().UpdateWhenOrderUpdate(sAcctType, sAcctId, l_m_Data);
                }

                if (l_m_RejData.Count > 0)
                {
                    this.bizManager.GetCatsAcctManager().AlertCancelRejectOrders(l_m_RejData);
                }

                // Only the exact string "1" registers the account through AddPubHistDownTradeAcct;
                // any other value, including an empty one, is ignored.
                if (sHistPubDone == "1")
                {
                    this.bizManager.GetCatsAcctManager().AddPubHistDownTradeAcct(sAcctType, sAcctId);
                }
            }
        }

        /// <summary>
        /// Set to true by SubOrderUpdateEx; nothing in this class sets it back to false.
        /// </summary>
        public bool IsSubOrderUpdateEx = false;
        /// <summary>
        /// Sent as the notPubHist parameter, written as lowercase "true" or "false".
        /// </summary>
        public bool m_bNotPubHist = false;
        /// <summary>
        /// Subscribes this account to order updates, or joins an existing subscription. Returns 0
        /// whenever it returns normally; if the API rejects the request at once, it throws
        /// CATSBizException instead. Later results reach the caller through pAnsCB.
        /// </summary>
        public int SubOrderUpdate(T_CatsBizNotify<Int32> pAnsCB, Int64 pAnsArg)
        {
            CRetVal<Int32> retVal;
            lock (m_Mutex)
            {
                retVal = new CRetVal<Int32>();
                retVal.nId = 0;
                retVal.retVal = 0;
                retVal.arg = pAnsArg;
                // Only the first subscriber sends the request; the calls before Subscribe set up
                // the parameters on the shared handle, so their order matters.
                if (m_bSubFlag == false)
                {
                    CATSAPI_Trade.CATSAPI_PreSub_OrderUpdate2(this.bizManager.GetHandle());
                    bizManager.SetCatsAcct();
                    CATSAPI.CATSAPI_SetParam(this.bizManager.GetHandle(), "acctType", this.m_sAcctType);
                    CATSAPI.CATSAPI_SetParam(this.bizManager.GetHandle(), "acct", this.m_sAcctId);
                    // bool.ToString gives "True" or "False", so ToLower is needed to send "true"
                    // or "false".
                    CATSAPI.CATSAPI_SetParam(this.bizManager.GetHandle(), "notPubHist", m_bNotPubHist.ToString().ToLower());
                    // Registers PubOrderUpdateCallback for data and an answer delegate that gets
                    // the asynchronous result. The delegate closes over retVal, so its return code
                    // is filled in only when the answer arrives.
                    if (CATSAPI_Trade.CATSAPI_Subscribe_OrderUpdate2(this.bizManager.GetHandle(), PubOrderUpdateCallback, IntPtr.Zero,
                        delegate(IntPtr x)
                        {
                            string sMsg = "";
                            Int32 nRet = CATSAPI.CATSAPI_GetLastError(this.bizManager.GetHandle(), out sMsg);
                            // A failed answer calls DecSubCnt, which balances the IncSubCnt this
                            // call has already done, and then SubCanceled.
                            if (nRet != 0)
                            {
                                this.DecSubCnt();
                                SubCanceled();
                            }
                            else
                            {
                                SubSuccess();
                            }
                            retVal.nRetCode = nRet;
                            retVal.sErrorMsg = sMsg;
                            // Exceptions thrown by the caller's callback are logged and swallowed,
                            // so they never propagate back into the API thread.
                            try
                            {
                                pAnsCB(retVal);
                            }
                            catch (Exception e3)
                            {
                                CATSBizManager.CATSBiz_logerror(e3.ToString());
                            }
                        },
                       new IntPtr(pAnsArg)) != 0)
                    {
                        // An immediate failure throws before IncSubCnt, so the count does not
                        // change; the lock statement still releases m_Mutex.
                        string strErMsg = "";
                        Int32 nErCode = CATSAPI.CATSAPI_GetLastError(this.bizManager.GetHandle(), out strErMsg);
                        CATSAPI.logerror("SubOrderUpdate {0} failed({1})", this.m_sAcctId, strErMsg);
                        CATSBizException vE = new CATSBizException();
                        vE.ErrorCode = nErCode;
                        vE.ErrorMsg = strErMsg;
                        vE.Level = ExceptionLevel.Normal;
                        throw vE;
                    }
                    // SubSuccess runs as soon as the request is accepted, and the answer delegate
                    // runs SubSuccess or SubCanceled again once the result arrives.
                    SubSuccess();
                }
                else
                {
                    // When already subscribed, the handle's last error is cleared and pAnsCB is
                    // called synchronously with code 0, still inside the lock.
                    CATSAPI.CATSAPI_SetLastError(this.bizManager.GetHandle(), 0, "");
                    retVal.nRetCode = 0;
                    retVal.sErrorMsg = "";
                    try
                    {
                        pAnsCB(retVal);
                    }
                    catch (Exception e3)
                    {
                        CATSBizManager.CATSBiz_logerror(e3.ToString());
                    }
                }
                // Reached on both branches, so every caller that returns normally adds one to the
                // subscriber count.
                IncSubCnt();
            }
            return 0;
        }

        /// <summary>
        /// Same flow as SubOrderUpdate, but it uses the Ex2 pre-subscribe and subscribe calls.
        /// </summary>
        public int SubOrderUpdateEx(T_CatsBizNotify<Int32> pAnsCB, Int64 pAnsArg)
        {
            // Set outside the lock and before the request, so it stays true even when the
            // subscription later throws.
            this.IsSubOrderUpdateEx = true;
            CRetVal<Int32> retVal;
            lock (m_Mutex)
            {
                retVal = new CRetVal<Int32>();
                retVal.nId = 0;
                retVal.retVal = 0;
                retVal.arg = pAnsArg;
                if (m_bSubFlag == false)
                {
                    CATSAPI_Trade.CATSAPI_PreSub_OrderUpdateEx2(this.bizManager.GetHandle());
                    bizManager.SetCatsAcct();
                    CATSAPI.CATSAPI_SetParam(this.bizManager.GetHandle(), "acctType", this.m_sAcctType);
                    CATSAPI.CATSAPI_SetParam(this.bizManager.GetHandle(), "acct", this.m_sAcctId);
                    CATSAPI.CATSAPI_SetParam(this.bizManager.GetHandle(), "notPubHist", m_bNotPubHist.ToString().ToLower());
                    if (CATSAPI_Trade.CATSAPI_Subscribe_OrderUpdateEx2(this.bizManager.GetHandle(), PubOrderUpdateCallback, IntPtr.Zero, 
                        delegate(IntPtr x)
                        {
                            string sMsg = "";
                            Int32 nRet = CATSAPI.CATSAPI_GetLastError(this.bizManager.GetHandle(), out sMsg);
                            if (nRet != 0)
                            {
                                this.DecSubCnt();
                                SubCanceled();
                            }
                            else
                            {
                                SubSuccess();
                            }
                            retVal.nRetCode = nRet;
                            retVal.sErrorMsg = sMsg;
                            try
                            {
                                pAnsCB(retVal);
                            }
                            catch (Exception e3)
                            {
                                CATSBizManager.CATSBiz_logerror(e3.ToString());
                            }
                        },
                       new IntPtr(pAnsArg)) != 0)
                    {
                        string strErMsg = "";
                        Int32 nErCode = CATSAPI.CATSAPI_GetLastError(this.bizManager.GetHandle(), out strErMsg);
                        CATSAPI.logerror("SubOrderUpdateEx {0} failed({1})", this.m_sAcctId, strErMsg);
                        CATSBizException vE = new CATSBizException();
                        vE.ErrorCode = nErCode;
                        vE.ErrorMsg = strErMsg;
                        vE.Level = ExceptionLevel.Normal;
                        throw vE;
                    }
                    SubSuccess();
                }
                else
                {
                    CATSAPI.CATSAPI_SetLastError(this.bizManager.GetHandle(), 0, "");
                    retVal.nRetCode = 0;
                    retVal.sErrorMsg = "";
                    try
                    {
                        pAnsCB(retVal);
                    }
                    catch (Exception e3)
                    {
                        CATSBizManager.CATSBiz_logerror(e3.ToString());
                    }
                }
                IncSubCnt();
            }
            return 0;
        }

        /// <summary>
        /// Sends the plain order-update subscription again, whatever m_bSubFlag is. It never
        /// changes the subscriber count, never calls SubSuccess or SubCanceled, and never notifies
        /// a caller.
        /// </summary>
        public int ReSubOrderUpdate()
        {
            lock (m_Mutex)
            {
                CATSAPI_Trade.CATSAPI_PreSub_OrderUpdate2(this.bizManager.GetHandle());
                bizManager.SetCatsAcct();
                CATSAPI.CATSAPI_SetParam(this.bizManager.GetHandle(), "acctType", this.m_sAcctType);
                CATSAPI.CATSAPI_SetParam(this.bizManager.GetHandle(), "acct", this.m_sAcctId);
                CATSAPI.CATSAPI_SetParam(this.bizManager.GetHandle(), "notPubHist", m_bNotPubHist.ToString().ToLower());
                // The answer delegate only logs; success is also written through logerror.
                if (CATSAPI_Trade.CATSAPI_Subscribe_OrderUpdate2(this.bizManager.GetHandle(), PubOrderUpdateCallback, IntPtr.Zero, delegate(IntPtr x) 
                {
                    string strErMsg = "";
                    Int32 nRet = CATSAPI.CATSAPI_GetLastError(this.bizManager.GetHandle(), out strErMsg);
                    if (nRet != 0)
                    {
                        CATSAPI.logerror("ReSubOrderUpdate {0} {1} failed({2})", this.m_sAcctType, this.m_sAcctId, strErMsg);
                    }
                    else
                    {
                        CATSAPI.logerror("ReSubOrderUpdate {0} {1} success", this.m_sAcctType, this.m_sAcctId);
                    } 
                }, 
                    IntPtr.Zero) != 0)
                {
                    // An immediate failure is logged and the method still returns 0, so callers
                    // cannot see it from the return value.
                    string strErMsg = "";
                    Int32 nErCode = CATSAPI.CATSAPI_GetLastError(this.bizManager.GetHandle(), out strErMsg);
                    CATSAPI.logerror("ReSubOrderUpdate {0} {1} failed({2})", this.m_sAcctType, this.m_sAcctId, strErMsg);
                }
            }
            return 0;
        }

        /// <summary>
        /// Ex2 counterpart of ReSubOrderUpdate, with the same unconditional send, log-only answer
        /// and constant 0 return.
        /// </summary>
        public int ReSubOrderUpdateEx()
        {
            lock (m_Mutex)
            {
                CATSAPI_Trade.CATSAPI_PreSub_OrderUpdateEx2(this.bizManager.GetHandle());
                bizManager.SetCatsAcct();
                CATSAPI.CATSAPI_SetParam(this.bizManager.GetHandle(), "acctType", this.m_sAcctType);
                CATSAPI.CATSAPI_SetParam(this.bizManager.GetHandle(), "acct", this.m_sAcctId);
                CATSAPI.CATSAPI_SetParam(this.bizManager.GetHandle(), "notPubHist", m_bNotPubHist.ToString().ToLower());
                if (CATSAPI_Trade.CATSAPI_Subscribe_OrderUpdateEx2(this.bizManager.GetHandle(), PubOrderUpdateCallback, IntPtr.Zero, delegate(IntPtr x)
                {
                    string strErMsg = "";
                    Int32 nRet = CATSAPI.CATSAPI_GetLastError(this.bizManager.GetHandle(), out strErMsg);
                    if (nRet != 0)
                    {
                        CATSAPI.logerror("ReSubOrderUpdateEx {0} {1} failed({2})", this.m_sAcctType, this.m_sAcctId, strErMsg);
                    }
                    else
                    {
                        CATSAPI.logerror("ReSubOrderUpdateEx {0} {1} success", this.m_sAcctType, this.m_sAcctId);
                    }
                },
                    IntPtr.Zero) != 0)
                {
                    string strErMsg = "";
                    Int32 nErCode = CATSAPI.CATSAPI_GetLastError(this.bizManager.GetHandle(), out strErMsg);
                    CATSAPI.logerror("ReSubOrderUpdateEx {0} {1} failed({2})", this.m_sAcctType, this.m_sAcctId, strErMsg);
                }
            }
            return 0;
        }
    }
}
