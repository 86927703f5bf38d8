/*
 * Keeps server subscriptions for tag updates by category and credit asset updates by account, and
 * turns their pushed data into calls on the account manager. Each holder builds a request on the
 * manager's single handle (a Pre call, SetCatsAcct, then SetParam values) and subscribes with two
 * delegates: a push callback that reads rows from the handle, and an answer delegate that settles
 * the subscribe flag and count and then calls the caller's notify. The subscribe count lets many
 * callers share one server subscription. Only the first subscribe sends a request, and for tags
 * only the last unsubscribe sends one. The ReSub and UnSubTagForReSub methods repeat the server
 * calls after a reconnect and leave the count unchanged.
 */
using System;
using System.Collections.Generic;
using CATSAPI_CSharp;
using System.Runtime.InteropServices;

namespace CATSBizManager_CSharp
{
    /// <summary>
    /// Shares one tag subscription for one category among any number of callers. The subscribe flag
    /// and count come from CCATSBizSubHolder, and every change to them here happens under m_Mutex
    /// or inside an answer delegate.
    /// </summary>
    class CCATSBizTagHolder : CCATSBizSubHolder
    {
        /// <summary>
        /// Supplies the handle that every request and fetch in this class uses, and the account
        /// manager that receives pushed tags.
        /// </summary>
        private CATSBizManager	bizManager;

        /// <summary>
        /// Sent as the "category" parameter of every subscribe and unsubscribe request, so it must
        /// be set before the first SubTag.
        /// </summary>
        public string m_sCategory;

        public CCATSBizTagHolder(CATSBizManager bizManager)
        {
            this.bizManager = bizManager;
        }

        /// <summary>
        /// Copies the flag, the count and the category, so the copy starts in the same subscription
        /// state as the source.
        /// </summary>
        public CCATSBizTagHolder(CCATSBizTagHolder holder)
        {
            m_bSubFlag = holder.m_bSubFlag;
            m_nSubCnt = holder.m_nSubCnt;
            m_sCategory = holder.m_sCategory;
        }

        /// <summary>
        /// Subscribes the caller and always returns 0; failures reach the caller through pAnsCB or,
        /// when the request cannot be sent, as a thrown CATSBizException. For example, the first
        /// caller with count 0 sends a server request and the count becomes 1, while a second
        /// caller gets an immediate success and the count becomes 2.
        /// </summary>
        public int SubTag(T_CatsBizNotify<int> pAnsCB, long pAnsArg)
        {
            CRetVal<int> retVal;

            // The lock keeps this holder's flag test, request build-up and count change together,
            // so two callers cannot both see the flag unset and both send a subscribe.
            lock (m_Mutex)
            {
                // The same retVal object is captured by the answer delegate below, so the answer
                // fills in its code and message later.
                retVal = new CRetVal<int>();
                retVal.nId = 0;
                retVal.retVal = 0;
                retVal.arg = pAnsArg;

                // Only an unsubscribed holder talks to the server; a set flag means a request
                // already succeeded or is in flight.
                if (m_bSubFlag == false)
                {

                    // The order matters: the Pre call starts the request on the handle, then the
                    // account and category are set on it, and Subscribe_Tag sends it.
                    CATSAPI_Inner.CATSAPI_PreSub_Tag(bizManager.GetHandle());
                    bizManager.SetCatsAcct();
                    CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "category", m_sCategory);


                    // A non-zero return means the request was not sent. Otherwise the flag is set
                    // at once and the result arrives later in this answer delegate, with pAnsArg
                    // passed through as its argument.
                    if (CATSAPI_Inner.CATSAPI_Subscribe_Tag(bizManager.GetHandle(), PubTagCallBack, IntPtr.Zero, delegate(IntPtr x)
                    {

                        string strMsg = "";
                        int nErrNo = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out strMsg);

                        // On an error answer the count added by SubTag after this call is taken
                        // back and the flag is cleared, so the next SubTag sends a new request.
                        if (nErrNo != (int)CATSAPI_ERR.CATSAPI_ERR_SUCCESS)
                        {
                            this.DecSubCnt();
                            this.SubCanceled();
                        }
                        else
                            this.SubSuccess();

                        retVal.nRetCode = nErrNo;
                        retVal.sErrorMsg = strMsg;

                        // An exception from the caller's callback is only logged, so it cannot
                        // escape into the code that runs the answer delegate.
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
                        // The error is read from the handle just after the failed send, then
                        // thrown; the throw skips IncSubCnt, so a failed send leaves the count
                        // unchanged.
                        string strMsg = "";
                        int nErrNo = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out strMsg);
                        CATSAPI.logerror("SubTag {0} failed({1})", this.m_sCategory, strMsg);

                        CATSBizException E = new CATSBizException();
                        E.ErrorCode = nErrNo;
                        E.ErrorMsg = strMsg;
                        E.Level = ExceptionLevel.Normal;
                        throw E;
                    }
                    else
                        this.SubSuccess();
                }
                else
                {
                    // The last error is set to success so a caller that reads it sees no stale
                    // error from an earlier request.
                    CATSAPI.CATSAPI_SetLastError(bizManager.GetHandle(), (int)CATSAPI_ERR.CATSAPI_ERR_SUCCESS, "");

                    retVal.nRetCode = (int)CATSAPI_ERR.CATSAPI_ERR_SUCCESS;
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

                // Runs for both a new and a shared subscription, but not when the send threw.
                this.IncSubCnt();
            }

            return 0;
        }

        /// <summary>
        /// Drops one caller's share and always returns 0. With count 2 the count becomes 1 and the
        /// caller gets an immediate success. With count 1 it becomes 0 and an unsubscribe request
        /// is sent.
        /// </summary>
        public int UnSubTag(T_CatsBizNotify<int> pAnsCB, long pAnsArg)
        {
            CRetVal<int> retVal;

            lock (m_Mutex)
            {

                // The count is lowered before the test, so the request goes out only when this
                // caller was the last one.
                this.DecSubCnt();

                retVal = new CRetVal<int>();
                retVal.nId = 0;
                retVal.retVal = 0;
                retVal.arg = pAnsArg;

                // When the holder is not subscribed or other callers remain, no request is sent
                // and the else branch reports success.
                if ((m_bSubFlag == true) && (m_nSubCnt <= 0))
                {
                    CATSAPI_Inner.CATSAPI_PreUnSub_Tag(bizManager.GetHandle());
                    bizManager.SetCatsAcct();
                    CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "category", m_sCategory);


                    // The flag is cleared before the request is sent, so a SubTag that runs while
                    // the unsubscribe is pending sends a new subscribe instead of sharing the one
                    // being cancelled.
                    this.SubCanceled();
                    if (CATSAPI_Inner.CATSAPI_UnSubscribe_Tag(bizManager.GetHandle(), delegate(IntPtr x)
                    {

                        string strMsg = "";
                        int nErrNo = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out strMsg);

                        // On an error answer the count and flag are restored, because the server
                        // subscription is still active. On success the flag is cleared again only
                        // if no new SubTag has raised the count in the meantime.
                        if (nErrNo != (int)CATSAPI_ERR.CATSAPI_ERR_SUCCESS)
                        {
                            this.IncSubCnt();
                            this.SubSuccess();
                        }
                        else if (m_nSubCnt <= 0)
                            this.SubCanceled();

                        retVal.nRetCode = nErrNo;
                        retVal.sErrorMsg = strMsg;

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

                        // On a failed send the flag is restored before throwing, because no
                        // unsubscribe reached the server; the count stays lowered.
                        string strMsg = "";
                        int nErrNo = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out strMsg);

                        CATSAPI.logerror("UnSubTag failed({0})", strMsg);

                        CATSBizException E = new CATSBizException();
                        E.ErrorCode = nErrNo;
                        E.ErrorMsg = strMsg;
                        E.Level = ExceptionLevel.Normal;
                        this.SubSuccess();
                        throw E;
                    }
                }
                else
                {

                    // Not the last caller, or not subscribed: the server subscription is left as
                    // it is and success is reported.
                    CATSAPI.CATSAPI_SetLastError(bizManager.GetHandle(), (int)CATSAPI_ERR.CATSAPI_ERR_SUCCESS, "");

                    retVal.nRetCode = (int)CATSAPI_ERR.CATSAPI_ERR_SUCCESS;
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
            }

            return 0;
        }

        //用在重连上后的取消订阅动作，不需要处理订阅计数
        public int UnSubTagForReSub()
        {
            // Sends an unsubscribe only while the flag is set; the flag and count are not changed,
            // so a later ReSubTag restores the same state.
            lock (m_Mutex)
            {
                if (m_bSubFlag == true)
                {

                    CATSAPI_Inner.CATSAPI_PreUnSub_Tag(bizManager.GetHandle());
                    bizManager.SetCatsAcct();
                    CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "category", m_sCategory);


                    // The answer argument is 0 and no caller callback exists; the result is only
                    // passed on to the manager.
                    if (CATSAPI_Inner.CATSAPI_UnSubscribe_Tag(bizManager.GetHandle(), delegate(IntPtr x)
                    {

                        string strMsg = "";
                        int nErrNo = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out strMsg);

                        // Called for every answer, error or not. It is not called when the send
                        // itself fails below, which is only logged.
                        bizManager.OneTopicCancelSubComplete();

                    }, 0) != 0)
                    {

                        string strMsg = "";
                        int nErrNo = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out strMsg);

                        CATSAPI.logerror("UnSubTagForReSub {0} failed ({1})", this.m_sCategory, strMsg);
                    }

                }

            }

            return 0;

        }

        //用在重连上后的订阅动作，不需要处理订阅计数
        public int ReSubTag()
        {
            // Sends a subscribe whatever the flag says, using the same push callback as SubTag;
            // the outcome is only logged, and nothing is thrown or reported back.
            lock (m_Mutex)
            {

                CATSAPI_Inner.CATSAPI_PreSub_Tag(bizManager.GetHandle());
                bizManager.SetCatsAcct();
                CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "category", m_sCategory);

                if (CATSAPI_Inner.CATSAPI_Subscribe_Tag(bizManager.GetHandle(), PubTagCallBack, IntPtr.Zero, delegate(IntPtr x)
                {

                    string strMsg = "";
                    int nErrNo = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out strMsg);

                    // Both outcomes go through logerror, success included.
                    if (nErrNo != (int)CATSAPI_ERR.CATSAPI_ERR_SUCCESS)
                    {
                        CATSAPI.logerror("ReSubTag {0} failed({1})", this.m_sCategory, strMsg);
                    }
                    else
                    {
                        CATSAPI.logerror("ReSubTag {0} success", this.m_sCategory);
                    }


                }, IntPtr.Zero) != 0)
                {
                    string strMsg = "";
                    int nErrNo = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out strMsg);
                    CATSAPI.logerror("ReSubTag {0} failed({1})", this.m_sCategory, strMsg);
                }
            }

            return 0;
        }

        /// <summary>
        /// Runs on each push. For each outer row it collects that row's tags and hands them to the
        /// account manager in one call per row.
        /// </summary>
        private void PubTagCallBack(IntPtr pArg)
        {


            // Selects the top-level rows of the pushed result on the handle; the outer GetNext
            // loop then walks them until it no longer returns success.
            CATSAPI_Inner.CATSAPI_Fetch_PubTagResult(bizManager.GetHandle());

            while (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == (int)CATSAPI_ERR.CATSAPI_ERR_SUCCESS)
            {

                // A new list per outer row, so each UpdateWhenTagUpdate call receives only that
                // row's tags; a row with no tags gives an empty list.
                List<TagRspItem> tags = new List<TagRspItem>();

                // Called inside each outer row, so the inner GetNext loop reads the tag rows of
                // the current row.
                CATSAPI_Inner.CATSAPI_Fetch_PubTagResult_Tags(bizManager.GetHandle());

                while (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == (int)CATSAPI_ERR.CATSAPI_ERR_SUCCESS)
                {
                    TagRspItem t = new TagRspItem();
                    CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "category", out t.m_sCategory);
                    CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "catsAcct", out t.m_sCatsAcct);
                    CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "key", out t.m_sKey);
                    CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "tag", out t.m_sTag);
                    // The primary key joins the category and the key with an underscore; for
                    // example, category "A" and key "k1" give "A_k1".
                    t.m_sPrimaryKey = t.m_sCategory + "_" + t.m_sKey;

                    tags.Add(t);

                }



                bizManager.GetCatsAcctManager().UpdateWhenTagUpdate(tags);
            }


        }

    }

    /// <summary>
    /// Shares one credit asset update subscription for one account type and account id. It uses the
    /// same flag, count and answer pattern as the tag holder, and has only subscribe and
    /// resubscribe paths.
    /// </summary>
    class CCATSBizCreditAssetUpdateHolder : CCATSBizSubHolder
    {
        private CATSBizManager	bizManager;

        /// <summary>
        /// This value and m_sAcctId are sent as the "acctType" and "acct" parameters, so both must
        /// be set before the first subscribe.
        /// </summary>
        public string m_sAcctType;
        public string m_sAcctId;

        public CCATSBizCreditAssetUpdateHolder(CATSBizManager bizManager)
        {
            this.bizManager = bizManager;
        }

        /// <summary>
        /// Copies the flag, the count and the account fields, so the copy starts in the same
        /// subscription state.
        /// </summary>
        public CCATSBizCreditAssetUpdateHolder(CCATSBizCreditAssetUpdateHolder holder)
        {
            m_bSubFlag = holder.m_bSubFlag;
            m_nSubCnt = holder.m_nSubCnt;
            m_sAcctType = holder.m_sAcctType;
            m_sAcctId = holder.m_sAcctId;
        }

        /// <summary>
        /// Works like SubTag: only the first caller sends a request, and later callers get an
        /// immediate success. The count goes up unless the send throws, and an error answer lowers
        /// it again and clears the flag.
        /// </summary>
        public int SubCreditAssetUpdate(T_CatsBizNotify<int> pAnsCB, long pAnsArg)
        {
            CRetVal<int> retVal;

            lock (m_Mutex)
            {
                retVal = new CRetVal<int>();
                retVal.nId = 0;
                retVal.retVal = 0;
                retVal.arg = pAnsArg;

                if (m_bSubFlag == false)
                {

                    // The Pre call must come first, then the account and the two parameters are
                    // set on the handle before the subscribe sends them.
                    CATSAPI_Trade.CATSAPI_PreSub_CreditAssetUpdate(bizManager.GetHandle()); 
                    bizManager.SetCatsAcct();
                    CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acctType", m_sAcctType);
                    CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acct", m_sAcctId);


                    // A non-zero return means nothing was sent, and the error is thrown below.
                    // Otherwise the flag is set at once, and the answer delegate later confirms it
                    // or undoes it.
                    if (CATSAPI_Trade.CATSAPI_Subscribe_CreditAssetUpdate(bizManager.GetHandle(), PubCreditAssetUpdateCallback, IntPtr.Zero, delegate(IntPtr x)
                    {

                        string strMsg = "";
                        int nErrNo = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out strMsg);

                        if (nErrNo != (int)CATSAPI_ERR.CATSAPI_ERR_SUCCESS)
                        {
                            this.DecSubCnt();
                            this.SubCanceled();
                        }
                        else
                            this.SubSuccess();

                        retVal.nRetCode = nErrNo;
                        retVal.sErrorMsg = strMsg;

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
                        string strMsg = "";
                        int nErrNo = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out strMsg);
                        CATSAPI.logerror("SubCreditAssetUpdate {0} failed({1})", this.m_sAcctId, strMsg);

                        CATSBizException E = new CATSBizException();
                        E.ErrorCode = nErrNo;
                        E.ErrorMsg = strMsg;
                        E.Level = ExceptionLevel.Normal;

                        throw E;
                    }
                    else
                        this.SubSuccess();
                }
                else
                {
                    // A shared subscription reports success at once, with the handle's last error
                    // set to success to match.
                    CATSAPI.CATSAPI_SetLastError(bizManager.GetHandle(), (int)CATSAPI_ERR.CATSAPI_ERR_SUCCESS, "");

                    retVal.nRetCode = (int)CATSAPI_ERR.CATSAPI_ERR_SUCCESS;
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

                // Counts this caller for both a new and a shared subscription, but not when the
                // send threw.
                this.IncSubCnt();
            }

            return 0;
        }

        //用在重连上后的订阅动作，不需要处理订阅计数
        public int ReSubCreditAssetUpdate()
        {
            // Sends the subscribe again with the stored account fields, whatever the flag or count
            // say; the result is only logged.
            lock (m_Mutex)
            {

                CATSAPI_Trade.CATSAPI_PreSub_CreditAssetUpdate(bizManager.GetHandle());
                bizManager.SetCatsAcct();
                CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acctType", m_sAcctType);
                CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acct", m_sAcctId);

                if (CATSAPI_Trade.CATSAPI_Subscribe_CreditAssetUpdate(bizManager.GetHandle(), PubCreditAssetUpdateCallback, IntPtr.Zero, delegate(IntPtr x)
                {

                    string strMsg = "";
                    int nErrNo = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out strMsg);

                    if (nErrNo != (int)CATSAPI_ERR.CATSAPI_ERR_SUCCESS)
                    {
                        CATSBizManager.CATSBiz_logerror("ReSubCreditAssetUpdate {0} {1} failed[{2}]", m_sAcctType, m_sAcctId, strMsg);
                    }
                    else
                    {
                        CATSBizManager.CATSBiz_logerror("ReSubCreditAssetUpdate {0} {1} success", m_sAcctType, m_sAcctId);
                    }

                }, IntPtr.Zero) != 0)
                {
                    string strMsg = "";
                    int nErrNo = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out strMsg);
                    CATSAPI.logerror("ReSubCreditAssetUpdate {0} {1} failed({2})", m_sAcctType, m_sAcctId, strMsg);
                }
            }

            return 0;
        }

        /// <summary>
        /// Handles one push. Only the first row is read, then its compact rows and client ratio
        /// rows. The built object goes to the account cache first and then to the registered
        /// callbacks.
        /// </summary>
        private void PubCreditAssetUpdateCallback(IntPtr pArg)
        {

            CATSAPI_Trade.CATSAPI_Fetch_CreditAssetUpdateResult(bizManager.GetHandle());

            // An if, not a loop: a push with no row does nothing, and rows after the first are not
            // read.
            if (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == (int)CATSAPI_ERR.CATSAPI_ERR_SUCCESS)
            {
                CATSBizCreditAcctFund pCreditAssetUpdate = new CATSBizCreditAcctFund();
                CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "acct", out pCreditAssetUpdate.m_strFundAcct);
                CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "acctType", out pCreditAssetUpdate.m_strAcctType);

                CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "fund_asset", ref pCreditAssetUpdate.m_dblFund_asset);
                CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "market_value", ref pCreditAssetUpdate.m_dblMarket_value);
                CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "assure_asset", ref pCreditAssetUpdate.m_dblAssure_asset);
                CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "total_debit", ref pCreditAssetUpdate.m_dblTotal_debit);
                CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "fetch_balance", ref pCreditAssetUpdate.m_dblFetch_balance);
                CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "per_assurescale_value", ref pCreditAssetUpdate.m_dblPer_assurescale_value);
                CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "enable_bail_balance", ref pCreditAssetUpdate.m_dblEnable_bail_balance);
                CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "used_bail_balance", ref pCreditAssetUpdate.m_dblUsed_bail_balance);
                CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "assure_enbuy_balance", ref pCreditAssetUpdate.m_dblAssure_enbuy_balance);
                CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "fin_enbuy_balance", ref pCreditAssetUpdate.m_dblFin_enbuy_balance);

                CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "slo_enrepaid_balance", ref pCreditAssetUpdate.m_dblSlo_enrepaid_balance);
                CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "fin_enrepaid_balance", ref pCreditAssetUpdate.m_dblFin_enrepaid_balance);
                CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "fin_max_quota", ref pCreditAssetUpdate.m_dblFin_max_quota);
                CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "fin_enable_quota", ref pCreditAssetUpdate.m_dblFin_enable_quota);
                CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "fin_used_quota", ref pCreditAssetUpdate.m_dblFin_used_quota);
                CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "fin_used_bail", ref pCreditAssetUpdate.m_dblFin_used_bail);
                CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "fin_compact_balance", ref pCreditAssetUpdate.m_dblFin_compact_balance);
                CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "fin_compact_fare", ref pCreditAssetUpdate.m_dblFin_compact_fare);
                CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "fin_compact_interest", ref pCreditAssetUpdate.m_dblFin_compact_interest);
                CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "fin_market_value", ref pCreditAssetUpdate.m_dblFin_market_value);
                CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "fin_income", ref pCreditAssetUpdate.m_dblFin_income);

                CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "slo_max_quota", ref pCreditAssetUpdate.m_dblSlo_max_quota);
                CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "slo_enable_quota", ref pCreditAssetUpdate.m_dblSlo_enable_quota);
                CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "slo_used_quota", ref pCreditAssetUpdate.m_dblSlo_used_quota);
                CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "slo_used_bail", ref pCreditAssetUpdate.m_dblSlo_used_bail);
                CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "slo_compact_balance", ref pCreditAssetUpdate.m_dblSlo_compact_balance);
                CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "slo_compact_fare", ref pCreditAssetUpdate.m_dblSlo_compact_fare);
                CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "slo_compact_interest", ref pCreditAssetUpdate.m_dblSlo_compact_interest);
                CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "slo_market_value", ref pCreditAssetUpdate.m_dblSlo_market_value);
                CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "slo_income", ref pCreditAssetUpdate.m_dblSlo_income);
                CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "other_fare", ref pCreditAssetUpdate.m_dblOther_fare);
                CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "underly_market_value", ref pCreditAssetUpdate.m_dblUnderly_market_value);
                CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "total_asset", ref pCreditAssetUpdate.m_dblTotal_asset);
                CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "net_asset", ref pCreditAssetUpdate.m_dblNet_asset);

                CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "slo_surplus_balance", ref pCreditAssetUpdate.m_dblSlo_Surplus_balance);
                CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "slo_sell_balance", ref pCreditAssetUpdate.m_dblSlo_sell_balance);

                CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "refcost_fare", ref pCreditAssetUpdate.m_dblRefcost_fare);

                CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "other_compact_balance", ref pCreditAssetUpdate.m_dblOther_compact_balance);
                CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "other_compact_interest", ref pCreditAssetUpdate.m_dblOther_compact_interest);

                // The fund fields must be read before this call, because the GetNext loop that
                // follows moves the handle on to the compact rows.
                CATSAPI_Trade.CATSAPI_Fetch_CreditAssetUpdate_CompactResult(bizManager.GetHandle());

                while (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == (int)CATSAPI_ERR.CATSAPI_ERR_SUCCESS)
                {

                    CreditCompact pCompact = new CreditCompact();

                    CATSAPI.CATSAPI_GetIntField(bizManager.GetHandle(), "open_date", ref pCompact.m_nOpen_date);
                    CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "compact_id", out pCompact.m_strCompact_id);
                    CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "client_id", out pCompact.m_strClient_id);
                    CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "fund_account", out pCompact.m_strFund_account);
                    CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "money_type", out pCompact.m_strMoney_type);
                    CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "exchange_type", out pCompact.m_strExchange_type);
                    CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "stock_account", out pCompact.m_strStock_account);
                    CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "stock_code", out pCompact.m_strStock_code);

                    CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "crdt_ratio", ref pCompact.m_dblCrdt_ratio);
                    CATSAPI.CATSAPI_GetIntField(bizManager.GetHandle(), "entrust_no", ref pCompact.m_nEntrust_no);
                    CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "entrust_price", ref pCompact.m_dblEntrust_price);
                    CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "entrust_amount", ref pCompact.m_dblEntrust_amount);
                    CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "business_amount", ref pCompact.m_dblBusiness_amount);
                    CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "business_balance", ref pCompact.m_dblBusiness_balance);
                    CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "business_fare", ref pCompact.m_dblBusiness_fare);
                    CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "compact_type", out pCompact.m_strCompact_type);
                    CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "compact_status", out pCompact.m_strCompact_status);
                    CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "real_compact_balance", ref pCompact.m_dblReal_compact_balance);
                    CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "real_compact_amount", ref pCompact.m_dblReal_compact_amount);
                    CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "real_compact_fare", ref pCompact.m_dblReal_compact_fare);
                    CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "real_compact_interest", ref pCompact.m_dblReal_compact_interest);
                    CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "repaid_interest", ref pCompact.m_dblRepaid_interest);
                    CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "repaid_amount", ref pCompact.m_dblRepaid_amount);
                    CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "repaid_balance", ref pCompact.m_dblRepaid_balance);
                    CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "compact_interest", ref pCompact.m_dblCompact_interest);
                    CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "used_bail_balance", ref pCompact.m_dblUsed_bail_balance);
                    CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "year_rate", ref pCompact.m_dblYear_rate);
                    CATSAPI.CATSAPI_GetIntField(bizManager.GetHandle(), "ret_end_date", ref pCompact.m_nRet_end_date);
                    CATSAPI.CATSAPI_GetIntField(bizManager.GetHandle(), "date_clear", ref pCompact.m_nDate_clear);

                    // Compacts are keyed by compact_id, so a repeated id keeps only the last row.
                    pCreditAssetUpdate.m_Compacts[pCompact.m_strCompact_id] = pCompact;
                    
                }

                CATSAPI.loginfo("{0} {1} Fetch_CreditAssetUpdate_ClientRatioResult", pCreditAssetUpdate.m_strAcctType, pCreditAssetUpdate.m_strFundAcct);

                // This fetch comes after the compact loop ends, and switches the handle to the
                // client ratio rows.
                CATSAPI_Trade.CATSAPI_Fetch_CreditAssetUpdate_ClientRatioResult(bizManager.GetHandle());

                while (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == (int)CATSAPI_ERR.CATSAPI_ERR_SUCCESS)
                {

                    CreditClientRatio pClientRatio = new CreditClientRatio();
                    // Preset to empty strings before FillResponse fills the ratio from the current
                    // row. Whatever moneyType holds afterwards becomes the key.
                    pClientRatio.moneyType = string.Empty;
                    pClientRatio.fundAcct = string.Empty;
                    CATSBizBase.FillResponse(bizManager, pClientRatio);
                    // Keyed by money type, so two ratio rows with the same money type keep only
                    // the last.
                    pCreditAssetUpdate.m_ClientRatios[pClientRatio.moneyType] = pClientRatio;

                    CATSAPI.loginfo("{0} {1} ClientRatio {2},{3},{4}", pCreditAssetUpdate.m_strAcctType, pCreditAssetUpdate.m_strFundAcct, pClientRatio.stib_client_net_conc_ratio, pClientRatio.stib_gem_net_conc_ratio, pClientRatio.special_net_conc_ratio);
                }

                // The cache is updated before the callbacks run, so a callback that reads the
                // cache for this account sees this update.
                bizManager.GetCatsAcctManager().UpdateCreditAssetCache(pCreditAssetUpdate.m_strAcctType, pCreditAssetUpdate.m_strFundAcct, pCreditAssetUpdate);
                bizManager.GetCatsAcctManager().ExecCreditAssetUpdateCB(pCreditAssetUpdate.m_strAcctType, pCreditAssetUpdate.m_strFundAcct, pCreditAssetUpdate);
            }

        }

    }

}
