/*
 * Turns asynchronous query answers from the CATS API into typed results and hands them to the
 * caller's notify delegate, for credit compacts, credit asset, vote info, maximum order volume,
 * overnight orders, convertible bonds and margin targets. Each handler object holds the owning
 * CCatsTrdManager, a CRetVal to fill and the delegate. Its OnAnswer keeps one order: read the last
 * error from the bizManager handle, and only when it is zero select a result set with a Fetch call
 * and walk it with GetNext, copying named fields into new objects. Every OnAnswer then calls the
 * delegate, error or not, and logs any exception it throws.
 */
using System;
using System.Collections.Generic;
using CATSAPI_CSharp;

namespace CATSBizManager_CSharp
{
    /// <summary>
    /// 交易业务类
    /// </summary>

    public partial class CCatsTrdManager : CATSBizBase
    {
        private sealed partial class QueryCreditCompact2Handler
        {
            /// <summary>
            /// Owning manager; its bizManager handle is passed to every CATSAPI call below, so the
            /// error, the selected result set and the current record all come from that one handle.
            /// </summary>
            public CCatsTrdManager awg;
            /// <summary>
            /// Filled in place and handed to pAnsCB. Its retVal part and the m_Compacts collection
            /// inside it must already exist, because OnAnswer only assigns into them.
            /// </summary>
            public CRetVal<QueryCreditCompactRsp> retVal;
            /// <summary>
            /// Caller's delegate, called exactly once per OnAnswer with retVal, whether or not the
            /// answer carried an error.
            /// </summary>
            public T_CatsBizNotify<QueryCreditCompactRsp> pAnsCB;
            /// <summary>
            /// Day value compared with each compact's ret_end_date to derive m_strExpire_status. It
            /// must be in the same integer form as that field for the comparison to mean anything.
            /// </summary>
            public int curdate;

            /// <summary>
            /// The handle is the source of all data here: the error, then two result sets read one
            /// after the other, the first giving positionStr and the second the compact rows.
            /// </summary>
            internal void OnAnswer(IntPtr pParam)
            {
                int nErrNo = 0;
                string sErrMsg = "";
                // Read before any parsing. The code and message are copied into retVal straight
                // away, so the delegate sees them even when nothing is parsed.
                nErrNo = CATSAPI.CATSAPI_GetLastError(awg.bizManager.GetHandle(), out sErrMsg);
                retVal.nRetCode = nErrNo;
                retVal.sErrorMsg = sErrMsg;
                // The log line carries the request id nId next to the error, so callbacks can be
                // matched to their requests in the log.
                CATSBizManager.CATSBiz_loginfo(string.Format("Biz QueryCreditCompact2({0}) CB {1},{2}", retVal.nId, nErrNo, sErrMsg));
                // On a nonzero error nothing below runs, and retVal.retVal keeps whatever content
                // it had when the handler was built.
                if (nErrNo == 0) //如果处理结果正常，对结果集进行解析
                {
                    // First result set: only its first record is read, for the single positionStr
                    // field. If it has no record, positionStr keeps its previous value.
                    CATSAPI_Trade.CATSAPI_Fetch_QueryCreditCurrentCompactResult2(awg.bizManager.GetHandle());
                    if (CATSAPI.CATSAPI_GetNext(awg.bizManager.GetHandle()) == 0) //一条记录读取成功
                    {
                        retVal.retVal.positionStr = GetRSString(awg.bizManager, "positionStr");
                    }
                    // Switching to the second result set is what makes the following GetNext calls
                    // walk compact rows instead of the header set above.
                    CATSAPI_Trade.CATSAPI_Fetch_QueryCreditCurrentCompactResult_CreditCurrentCompact2(awg.bizManager.GetHandle());
                    // GetNext returns 0 for each record read and nonzero when the set is
                    // exhausted, so an empty set adds no entries and still reaches the callback.
                    while (CATSAPI.CATSAPI_GetNext(awg.bizManager.GetHandle()) == 0) //一条记录读取成功
                    {
                        // A fresh object per row, so each stored entry is independent of the next
                        // record's values.
                        CreditCompact respField = new CreditCompact();
                        // Field names are text keys that must match the result set's column names.
                        // Integer and float fields are written through ref, and string fields
                        // through out.
                        CATSAPI.CATSAPI_GetIntField(awg.bizManager.GetHandle(), "open_date", ref respField.m_nOpen_date);
                        CATSAPI.CATSAPI_GetCStrField(awg.bizManager.GetHandle(), "compact_id", out respField.m_strCompact_id);
                        CATSAPI.CATSAPI_GetCStrField(awg.bizManager.GetHandle(), "client_id", out respField.m_strClient_id);
                        CATSAPI.CATSAPI_GetCStrField(awg.bizManager.GetHandle(), "fund_account", out respField.m_strFund_account);
                        CATSAPI.CATSAPI_GetCStrField(awg.bizManager.GetHandle(), "money_type", out respField.m_strMoney_type);
                        CATSAPI.CATSAPI_GetCStrField(awg.bizManager.GetHandle(), "exchange_type", out respField.m_strExchange_type);
                        CATSAPI.CATSAPI_GetCStrField(awg.bizManager.GetHandle(), "stock_account", out respField.m_strStock_account);
                        CATSAPI.CATSAPI_GetCStrField(awg.bizManager.GetHandle(), "stock_code", out respField.m_strStock_code);
                        CATSAPI.CATSAPI_GetFloatField(awg.bizManager.GetHandle(), "crdt_ratio", ref respField.m_dblCrdt_ratio);
                        CATSAPI.CATSAPI_GetIntField(awg.bizManager.GetHandle(), "entrust_no", ref respField.m_nEntrust_no);
                        CATSAPI.CATSAPI_GetFloatField(awg.bizManager.GetHandle(), "entrust_price", ref respField.m_dblEntrust_price);
                        CATSAPI.CATSAPI_GetFloatField(awg.bizManager.GetHandle(), "entrust_amount", ref respField.m_dblEntrust_amount);
                        CATSAPI.CATSAPI_GetFloatField(awg.bizManager.GetHandle(), "business_amount", ref respField.m_dblBusiness_amount);
                        CATSAPI.CATSAPI_GetFloatField(awg.bizManager.GetHandle(), "business_balance", ref respField.m_dblBusiness_balance);
                        CATSAPI.CATSAPI_GetFloatField(awg.bizManager.GetHandle(), "business_fare", ref respField.m_dblBusiness_fare);
                        CATSAPI.CATSAPI_GetCStrField(awg.bizManager.GetHandle(), "compact_type", out respField.m_strCompact_type);
                        CATSAPI.CATSAPI_GetCStrField(awg.bizManager.GetHandle(), "compact_status", out respField.m_strCompact_status);
                        CATSAPI.CATSAPI_GetFloatField(awg.bizManager.GetHandle(), "real_compact_balance", ref respField.m_dblReal_compact_balance);
                        CATSAPI.CATSAPI_GetFloatField(awg.bizManager.GetHandle(), "real_compact_amount", ref respField.m_dblReal_compact_amount);
                        CATSAPI.CATSAPI_GetFloatField(awg.bizManager.GetHandle(), "real_compact_fare", ref respField.m_dblReal_compact_fare);
                        CATSAPI.CATSAPI_GetFloatField(awg.bizManager.GetHandle(), "real_compact_interest", ref respField.m_dblReal_compact_interest);
                        CATSAPI.CATSAPI_GetFloatField(awg.bizManager.GetHandle(), "repaid_interest", ref respField.m_dblRepaid_interest);
                        CATSAPI.CATSAPI_GetFloatField(awg.bizManager.GetHandle(), "repaid_amount", ref respField.m_dblRepaid_amount);
                        CATSAPI.CATSAPI_GetFloatField(awg.bizManager.GetHandle(), "repaid_balance", ref respField.m_dblRepaid_balance);
                        CATSAPI.CATSAPI_GetFloatField(awg.bizManager.GetHandle(), "compact_interest", ref respField.m_dblCompact_interest);
                        CATSAPI.CATSAPI_GetFloatField(awg.bizManager.GetHandle(), "used_bail_balance", ref respField.m_dblUsed_bail_balance);
                        CATSAPI.CATSAPI_GetFloatField(awg.bizManager.GetHandle(), "year_rate", ref respField.m_dblYear_rate);
                        CATSAPI.CATSAPI_GetIntField(awg.bizManager.GetHandle(), "ret_end_date", ref respField.m_nRet_end_date);
                        CATSAPI.CATSAPI_GetIntField(awg.bizManager.GetHandle(), "date_clear", ref respField.m_nDate_clear);
                        CATSAPI.CATSAPI_GetCStrField(awg.bizManager.GetHandle(), "compact_postpone_status", out respField.m_compact_postpone_status);
                        CATSAPI.CATSAPI_GetCStrField(awg.bizManager.GetHandle(), "compact_source", out respField.m_strCompact_source);

                        // Derived rather than read. For example, curdate 105 with ret_end_date 100
                        // gives "1", while equal values or curdate 99 give "0", because only a
                        // strictly greater curdate counts.
                        respField.m_strExpire_status = (curdate > respField.m_nRet_end_date ? "1" : "0");

                        // Rows are stored under their compact_id, so a later row with the same id
                        // takes the place of an earlier one under that key.
                        retVal.retVal.m_Compacts[respField.m_strCompact_id] = respField;
                    }
                }
                try
                {
                    // The delegate is called whether or not parsing ran. A throw from it is caught
                    // and logged, so it never propagates back to whatever invoked OnAnswer.
                    pAnsCB(retVal);
                }
                catch (Exception pX)
                {
                    CATSBizManager.CATSBiz_logerror(pX.ToString());
                }
            }
        }



        /// <summary>
        /// Single-record answer: the credit account's fund and margin figures arrive in one row of
        /// one result set.
        /// </summary>
        private sealed class QueryCreditAssetHandler
        {
            /// <summary>
            /// Manager whose bizManager handle supplies the error and the result set.
            /// </summary>
            public CCatsTrdManager kind;
            /// <summary>
            /// Its retVal is replaced by a new object only when a record is read. Otherwise it
            /// stays as the creator left it.
            /// </summary>
            public CRetVal<CATSBizCreditAcctFund> rspRetVal;
            public T_CatsBizNotify<CATSBizCreditAcctFund> rspCB;

            /// <summary>
            /// Same sequence as the compact handler, except only one result set and one record are
            /// read, so no loop is needed.
            /// </summary>
            internal void OnAnswer(IntPtr pParam)
            {
                int nErrNo = 0;
                string sErrMsg = "";
                // A nonzero number skips all parsing, but rspCB is still called with this code and
                // message.
                nErrNo = CATSAPI.CATSAPI_GetLastError(kind.bizManager.GetHandle(), out sErrMsg);
                rspRetVal.nRetCode = nErrNo;
                rspRetVal.sErrorMsg = sErrMsg;
                CATSBizManager.CATSBiz_loginfo(string.Format("Biz QueryCreditAsset({0}) CB {1},{2}", rspRetVal.nId, nErrNo, sErrMsg));
                if (nErrNo == 0) //如果处理结果正常，对结果集进行解析
                {
                    CATSAPI_Trade.CATSAPI_Fetch_QueryCreditAssetResult(kind.bizManager.GetHandle());
                    // Only the first record is used. Any further records in the set are not read.
                    if (CATSAPI.CATSAPI_GetNext(kind.bizManager.GetHandle()) == 0) //一条记录读取成功
                    {
                        // Built in full before being assigned, so the callback sees either the old
                        // retVal or a completely filled new one.
                        CATSBizCreditAcctFund respField = new CATSBizCreditAcctFund();
                        // acct and acctType are strings, while every other field in this row is
                        // read as a float, monetary totals and quotas alike.
                        CATSAPI.CATSAPI_GetCStrField(kind.bizManager.GetHandle(), "acct", out respField.m_strFundAcct);
                        CATSAPI.CATSAPI_GetCStrField(kind.bizManager.GetHandle(), "acctType", out respField.m_strAcctType);
                        CATSAPI.CATSAPI_GetFloatField(kind.bizManager.GetHandle(), "fund_asset", ref respField.m_dblFund_asset);
                        CATSAPI.CATSAPI_GetFloatField(kind.bizManager.GetHandle(), "market_value", ref respField.m_dblMarket_value);
                        CATSAPI.CATSAPI_GetFloatField(kind.bizManager.GetHandle(), "assure_asset", ref respField.m_dblAssure_asset);
                        CATSAPI.CATSAPI_GetFloatField(kind.bizManager.GetHandle(), "total_debit", ref respField.m_dblTotal_debit);
                        CATSAPI.CATSAPI_GetFloatField(kind.bizManager.GetHandle(), "fetch_balance", ref respField.m_dblFetch_balance);
                        CATSAPI.CATSAPI_GetFloatField(kind.bizManager.GetHandle(), "per_assurescale_value", ref respField.m_dblPer_assurescale_value);
                        CATSAPI.CATSAPI_GetFloatField(kind.bizManager.GetHandle(), "enable_bail_balance", ref respField.m_dblEnable_bail_balance);
                        CATSAPI.CATSAPI_GetFloatField(kind.bizManager.GetHandle(), "used_bail_balance", ref respField.m_dblUsed_bail_balance);
                        CATSAPI.CATSAPI_GetFloatField(kind.bizManager.GetHandle(), "assure_enbuy_balance", ref respField.m_dblAssure_enbuy_balance);
                        CATSAPI.CATSAPI_GetFloatField(kind.bizManager.GetHandle(), "fin_enbuy_balance", ref respField.m_dblFin_enbuy_balance);
                        CATSAPI.CATSAPI_GetFloatField(kind.bizManager.GetHandle(), "slo_enrepaid_balance", ref respField.m_dblSlo_enrepaid_balance);
                        CATSAPI.CATSAPI_GetFloatField(kind.bizManager.GetHandle(), "fin_enrepaid_balance", ref respField.m_dblFin_enrepaid_balance);
                        CATSAPI.CATSAPI_GetFloatField(kind.bizManager.GetHandle(), "fin_max_quota", ref respField.m_dblFin_max_quota);
                        CATSAPI.CATSAPI_GetFloatField(kind.bizManager.GetHandle(), "fin_enable_quota", ref respField.m_dblFin_enable_quota);
                        CATSAPI.CATSAPI_GetFloatField(kind.bizManager.GetHandle(), "fin_used_quota", ref respField.m_dblFin_used_quota);
                        CATSAPI.CATSAPI_GetFloatField(kind.bizManager.GetHandle(), "fin_used_bail", ref respField.m_dblFin_used_bail);
                        CATSAPI.CATSAPI_GetFloatField(kind.bizManager.GetHandle(), "fin_compact_balance", ref respField.m_dblFin_compact_balance);
                        CATSAPI.CATSAPI_GetFloatField(kind.bizManager.GetHandle(), "fin_compact_fare", ref respField.m_dblFin_compact_fare);
                        CATSAPI.CATSAPI_GetFloatField(kind.bizManager.GetHandle(), "fin_compact_interest", ref respField.m_dblFin_compact_interest);
                        CATSAPI.CATSAPI_GetFloatField(kind.bizManager.GetHandle(), "fin_market_value", ref respField.m_dblFin_market_value);
                        CATSAPI.CATSAPI_GetFloatField(kind.bizManager.GetHandle(), "fin_income", ref respField.m_dblFin_income);
                        CATSAPI.CATSAPI_GetFloatField(kind.bizManager.GetHandle(), "slo_max_quota", ref respField.m_dblSlo_max_quota);
                        CATSAPI.CATSAPI_GetFloatField(kind.bizManager.GetHandle(), "slo_enable_quota", ref respField.m_dblSlo_enable_quota);
                        CATSAPI.CATSAPI_GetFloatField(kind.bizManager.GetHandle(), "slo_used_quota", ref respField.m_dblSlo_used_quota);
                        CATSAPI.CATSAPI_GetFloatField(kind.bizManager.GetHandle(), "slo_used_bail", ref respField.m_dblSlo_used_bail);
                        CATSAPI.CATSAPI_GetFloatField(kind.bizManager.GetHandle(), "slo_compact_balance", ref respField.m_dblSlo_compact_balance);
                        CATSAPI.CATSAPI_GetFloatField(kind.bizManager.GetHandle(), "slo_compact_fare", ref respField.m_dblSlo_compact_fare);
                        CATSAPI.CATSAPI_GetFloatField(kind.bizManager.GetHandle(), "slo_compact_interest", ref respField.m_dblSlo_compact_interest);
                        CATSAPI.CATSAPI_GetFloatField(kind.bizManager.GetHandle(), "slo_market_value", ref respField.m_dblSlo_market_value);
                        CATSAPI.CATSAPI_GetFloatField(kind.bizManager.GetHandle(), "slo_income", ref respField.m_dblSlo_income);
                        CATSAPI.CATSAPI_GetFloatField(kind.bizManager.GetHandle(), "other_fare", ref respField.m_dblOther_fare);
                        CATSAPI.CATSAPI_GetFloatField(kind.bizManager.GetHandle(), "underly_market_value", ref respField.m_dblUnderly_market_value);
                        CATSAPI.CATSAPI_GetFloatField(kind.bizManager.GetHandle(), "total_asset", ref respField.m_dblTotal_asset);
                        CATSAPI.CATSAPI_GetFloatField(kind.bizManager.GetHandle(), "net_asset", ref respField.m_dblNet_asset);
                        CATSAPI.CATSAPI_GetFloatField(kind.bizManager.GetHandle(), "slo_surplus_balance", ref respField.m_dblSlo_Surplus_balance);
                        CATSAPI.CATSAPI_GetFloatField(kind.bizManager.GetHandle(), "slo_sell_balance", ref respField.m_dblSlo_sell_balance);
                        CATSAPI.CATSAPI_GetFloatField(kind.bizManager.GetHandle(), "refcost_fare", ref respField.m_dblRefcost_fare);
                        CATSAPI.CATSAPI_GetFloatField(kind.bizManager.GetHandle(), "other_compact_balance", ref respField.m_dblOther_compact_balance);
                        CATSAPI.CATSAPI_GetFloatField(kind.bizManager.GetHandle(), "other_compact_interest", ref respField.m_dblOther_compact_interest);
                        // Assignment happens only inside the record branch, so an answer with an
                        // empty result set leaves rspRetVal.retVal unchanged.
                        rspRetVal.retVal = respField;
                    }
                }
                try
                {
                    rspCB(rspRetVal);
                }
                catch (Exception pX)
                {
                    CATSBizManager.CATSBiz_logerror(pX.ToString());
                }
            }
        }




        /// <summary>
        /// Multi-row answer: one VoteInfoRsp per result record is appended to a list the creator
        /// supplies.
        /// </summary>
        private sealed class QueryVoteinfoHandler
        {
            public CCatsTrdManager kind;
            /// <summary>
            /// rspRetVal.retVal must be a constructed list before the answer arrives, because rows
            /// are added to it directly.
            /// </summary>
            public CRetVal<List<VoteInfoRsp>> rspRetVal;
            public T_CatsBizNotify<List<VoteInfoRsp>> rspCB;

            /// <summary>
            /// Error first, then the vote info result set is walked until GetNext reports no more
            /// records.
            /// </summary>
            internal void OnAnswer(IntPtr pParam)
            {
                int nErrNo = 0;
                string sErrMsg = "";
                nErrNo = CATSAPI.CATSAPI_GetLastError(kind.bizManager.GetHandle(), out sErrMsg);
                rspRetVal.nRetCode = nErrNo;
                rspRetVal.sErrorMsg = sErrMsg;
                CATSBizManager.CATSBiz_loginfo(string.Format("Biz QueryVoteinfo({0}) CB {1},{2}", rspRetVal.nId, nErrNo, sErrMsg));
                if (nErrNo == 0) //如果处理结果正常，对结果集进行解析
                {
                    CATSAPI_Trade.CATSAPI_Fetch_QueryVoteinfoResult(kind.bizManager.GetHandle());
                    // An empty set leaves the list as it was and still reaches the callback with
                    // error code 0.
                    while (CATSAPI.CATSAPI_GetNext(kind.bizManager.GetHandle()) == 0) //一条记录读取成功
                    {
                        VoteInfoRsp respField = new VoteInfoRsp();
                        CATSAPI.CATSAPI_GetCStrField(kind.bizManager.GetHandle(), "voteCode", out respField.voteCode);
                        CATSAPI.CATSAPI_GetCStrField(kind.bizManager.GetHandle(), "symbol", out respField.symbol);
                        CATSAPI.CATSAPI_GetCStrField(kind.bizManager.GetHandle(), "meetingCode", out respField.meetingCode);
                        CATSAPI.CATSAPI_GetCStrField(kind.bizManager.GetHandle(), "meetingName", out respField.meetingName);
                        CATSAPI.CATSAPI_GetCStrField(kind.bizManager.GetHandle(), "motionCode", out respField.motionCode);
                        CATSAPI.CATSAPI_GetCStrField(kind.bizManager.GetHandle(), "motionName", out respField.motionName);
                        CATSAPI.CATSAPI_GetCStrField(kind.bizManager.GetHandle(), "motionType", out respField.motionType);
                        // alloweAbstention, beginDate and endDate are read as integers. Every
                        // other vote field is a string.
                        CATSAPI.CATSAPI_GetIntField(kind.bizManager.GetHandle(), "alloweAbstention", ref respField.alloweAbstention);
                        CATSAPI.CATSAPI_GetIntField(kind.bizManager.GetHandle(), "beginDate", ref respField.beginDate);
                        CATSAPI.CATSAPI_GetIntField(kind.bizManager.GetHandle(), "endDate", ref respField.endDate);
                        // Appended in result order, so a repeated voteCode produces duplicate list
                        // entries.
                        rspRetVal.retVal.Add(respField);
                    }
                }
                try
                {
                    rspCB(rspRetVal);
                }
                catch (Exception pX)
                {
                    CATSBizManager.CATSBiz_logerror(pX.ToString());
                }
            }
        }



        #region ////// T2 ////////



        /// <summary>
        /// Single-record answer with two integer figures, enableAmount and stockUnit.
        /// </summary>
        private sealed class QueryMaxOrderVolumeHandler
        {
            public CCatsTrdManager kind;
            public CRetVal<QueryMaxOrderVolumeRespField> rspRetVal;
            public T_CatsBizNotify<QueryMaxOrderVolumeRespField> rspCB;

            /// <summary>
            /// Here the code and message are stored after parsing rather than before, and no info
            /// log line is written for this answer.
            /// </summary>
            internal void OnAnswer(IntPtr pParam)
            {
                int nErrNo = 0;
                string sErrMsg = "";
                nErrNo = CATSAPI.CATSAPI_GetLastError(kind.bizManager.GetHandle(), out sErrMsg);
                if (nErrNo == 0) //如果处理结果正常，对结果集进行解析
                {
                    CATSAPI_Trade.CATSAPI_Fetch_QueryMaxOrderVolumeResult(kind.bizManager.GetHandle());
                    // Without a record, rspRetVal.retVal keeps its prior content and only the code
                    // and message change.
                    if (CATSAPI.CATSAPI_GetNext(kind.bizManager.GetHandle()) == 0) //一条记录读取成功
                    {
                        QueryMaxOrderVolumeRespField respField = new QueryMaxOrderVolumeRespField();
                        CATSAPI.CATSAPI_GetIntField(kind.bizManager.GetHandle(), "enableAmount", ref respField.enableAmount);
                        CATSAPI.CATSAPI_GetIntField(kind.bizManager.GetHandle(), "stockUnit", ref respField.stockUnit);
                        rspRetVal.retVal = respField;
                    }
                }
                // Stored before the callback, so rspCB always sees this answer's error number even
                // though it is assigned late.
                rspRetVal.nRetCode = nErrNo;
                rspRetVal.sErrorMsg = sErrMsg;
                try
                {
                    rspCB(rspRetVal);
                }
                catch (Exception pX)
                {
                    CATSBizManager.CATSBiz_logerror(pX.ToString());
                }
            }
        }



        /// <summary>
        /// Multi-row answer: each overnight order record becomes an OvernightOrder added to
        /// respField.
        /// </summary>
        private sealed class QueryOvernightOrderHandler
        {
            public CCatsTrdManager kind;
            /// <summary>
            /// List that receives the rows. The creator must supply it, since Add is called on it
            /// without a check.
            /// </summary>
            public List<OvernightOrder> respField;
            public CRetVal<List<OvernightOrder>> rspRetVal;
            public T_CatsBizNotify<List<OvernightOrder>> rspCB;

            /// <summary>
            /// Follows the same error, Fetch, GetNext order as the other handlers, writing no log
            /// line before calling the delegate.
            /// </summary>
            internal void OnAnswer(IntPtr pParam)
            {
                int nErrNo = 0;
                string sErrMsg = "";
                nErrNo = CATSAPI.CATSAPI_GetLastError(kind.bizManager.GetHandle(), out sErrMsg);
                if (nErrNo == 0) //如果处理结果正常，对结果集进行解析
                {
                    CATSAPI_Trade.CATSAPI_Fetch_QueryOvernightOrderResult(kind.bizManager.GetHandle());
                    // Each successful GetNext moves to the next order record, and the loop stops
                    // at the first nonzero return.
                    while (CATSAPI.CATSAPI_GetNext(kind.bizManager.GetHandle()) == 0) //一条记录读取成功
                    {
                        // Serial number, quantity, valid days and executed days are integers,
                        // price is a float, and the date-time and status fields stay strings.
                        OvernightOrder m = new OvernightOrder();
                        CATSAPI.CATSAPI_GetIntField(kind.bizManager.GetHandle(), "serialNo", ref m.m_nSerialNo);
                        CATSAPI.CATSAPI_GetCStrField(kind.bizManager.GetHandle(), "acctType", out m.m_sAcctType);
                        CATSAPI.CATSAPI_GetCStrField(kind.bizManager.GetHandle(), "acct", out m.m_sAcctId);
                        CATSAPI.CATSAPI_GetCStrField(kind.bizManager.GetHandle(), "symbol", out m.m_sSymbol);
                        CATSAPI.CATSAPI_GetCStrField(kind.bizManager.GetHandle(), "tradeSide", out m.m_sTradeSide);
                        CATSAPI.CATSAPI_GetIntField(kind.bizManager.GetHandle(), "qty", ref m.m_nQty);
                        CATSAPI.CATSAPI_GetIntField(kind.bizManager.GetHandle(), "validDays", ref m.m_nValidDays);
                        CATSAPI.CATSAPI_GetFloatField(kind.bizManager.GetHandle(), "price", ref m.m_dblPrice);
                        CATSAPI.CATSAPI_GetIntField(kind.bizManager.GetHandle(), "excutedDays", ref m.m_nExcuteDays);
                        CATSAPI.CATSAPI_GetCStrField(kind.bizManager.GetHandle(), "isEnd", out m.m_sIsEnd);
                        CATSAPI.CATSAPI_GetCStrField(kind.bizManager.GetHandle(), "status", out m.m_sStatus);
                        CATSAPI.CATSAPI_GetCStrField(kind.bizManager.GetHandle(), "remark", out m.m_sRemark);
                        CATSAPI.CATSAPI_GetCStrField(kind.bizManager.GetHandle(), "createDateTime", out m.m_sCreateDateTime);
                        CATSAPI.CATSAPI_GetCStrField(kind.bizManager.GetHandle(), "updateDateTime", out m.m_sUpdateDateTime);
                        // Rows go into the handler's respField list in result order.
                        respField.Add(m);
                    }
                }
                // Set after the loop, just before the delegate runs, so the callback sees the
                // current code and message.
                rspRetVal.nRetCode = nErrNo;
                rspRetVal.sErrorMsg = sErrMsg;
                try
                {
                    rspCB(rspRetVal);
                }
                catch (Exception pX)
                {
                    CATSBizManager.CATSBiz_logerror(pX.ToString());
                }
            }
        }



        /// <summary>
        /// Multi-row answer: one ConvertibleBondInfo per record is added to respField.
        /// </summary>
        private sealed class QueryConvertibleBondHandler
        {
            public CCatsTrdManager kind;
            /// <summary>
            /// Must be constructed by the creator before the answer arrives, since Add is called on
            /// it directly.
            /// </summary>
            public List<ConvertibleBondInfo> respField;
            public CRetVal<List<ConvertibleBondInfo>> rspRetVal;
            public T_CatsBizNotify<List<ConvertibleBondInfo>> rspCB;

            /// <summary>
            /// Error first, then the convertible bond result set is read row by row until GetNext
            /// returns nonzero.
            /// </summary>
            internal void OnAnswer(IntPtr pParam)
            {
                int nErrNo = 0;
                string sErrMsg = "";
                nErrNo = CATSAPI.CATSAPI_GetLastError(kind.bizManager.GetHandle(), out sErrMsg);
                if (nErrNo == 0) //如果处理结果正常，对结果集进行解析
                {
                    CATSAPI_Trade.CATSAPI_Fetch_QueryConvertibleBondResult(kind.bizManager.GetHandle());
                    while (CATSAPI.CATSAPI_GetNext(kind.bizManager.GetHandle()) == 0) //一条记录读取成功
                    {
                        ConvertibleBondInfo m = new ConvertibleBondInfo();
                        CATSAPI.CATSAPI_GetCStrField(kind.bizManager.GetHandle(), "cbSymbol", out m.m_sCbSymbol);
                        CATSAPI.CATSAPI_GetCStrField(kind.bizManager.GetHandle(), "usSymbol", out m.m_sUsSymbol);
                        CATSAPI.CATSAPI_GetCStrField(kind.bizManager.GetHandle(), "csSymbol", out m.m_sCsSymbol);
                        // conversionPrice is the only float. The four dates and the flag are read
                        // as strings, not integers.
                        CATSAPI.CATSAPI_GetFloatField(kind.bizManager.GetHandle(), "conversionPrice", ref m.m_dblConversionPrice);
                        CATSAPI.CATSAPI_GetCStrField(kind.bizManager.GetHandle(), "issuingDate", out m.m_sIssuingDate);
                        CATSAPI.CATSAPI_GetCStrField(kind.bizManager.GetHandle(), "launchDate", out m.m_sLaunchDate);
                        CATSAPI.CATSAPI_GetCStrField(kind.bizManager.GetHandle(), "conversionDate", out m.m_sConversionDate);
                        CATSAPI.CATSAPI_GetCStrField(kind.bizManager.GetHandle(), "dueDate", out m.m_sDueDate);
                        CATSAPI.CATSAPI_GetCStrField(kind.bizManager.GetHandle(), "conversionFlag", out m.m_sConversionFlag);
                        // Appended in result order, with no deduplication by cbSymbol.
                        respField.Add(m);
                    }
                }
                rspRetVal.nRetCode = nErrNo;
                rspRetVal.sErrorMsg = sErrMsg;
                try
                {
                    rspCB(rspRetVal);
                }
                catch (Exception pX)
                {
                    CATSBizManager.CATSBiz_logerror(pX.ToString());
                }
            }
        }




        /// <summary>
        /// Two-stage answer like the compact query: a header result set with positionStr, then a
        /// set of margin target rows.
        /// </summary>
        private sealed class QueryMarginTargetHandler
        {
            public CCatsTrdManager kind;
            /// <summary>
            /// Both rspRetVal.retVal and its targets list must already exist, because the handler
            /// assigns positionStr and adds rows into them.
            /// </summary>
            public CRetVal<QueryMarginTargetRsp> rspRetVal;
            public T_CatsBizNotify<QueryMarginTargetRsp> rspCB;

            internal void OnAnswer(IntPtr pParam)
            {
                int nErrNo = 0;
                string sErrMsg = "";
                nErrNo = CATSAPI.CATSAPI_GetLastError(kind.bizManager.GetHandle(), out sErrMsg);
                // Logged before nRetCode is assigned, using the error just read and the request
                // id.
                CATSBizManager.CATSBiz_loginfo(string.Format("Biz QueryMarginTarget({0}) CB {1},{2}", rspRetVal.nId, nErrNo, sErrMsg));
                if (nErrNo == 0) //如果处理结果正常，对结果集进行解析
                {
                    // Header set: only its first record is read, and only for positionStr.
                    CATSAPI_Trade.CATSAPI_Fetch_QueryMarginTargetResult(kind.bizManager.GetHandle());
                    if (CATSAPI.CATSAPI_GetNext(kind.bizManager.GetHandle()) == 0) //一条记录读取成功
                    {
                        rspRetVal.retVal.positionStr = GetRSString(kind.bizManager, "positionStr");
                    }
                    // Selecting the second set redirects GetNext to the margin target rows.
                    CATSAPI_Trade.CATSAPI_Fetch_QueryMarginTargetResult_MarginTarget(kind.bizManager.GetHandle());
                    while (CATSAPI.CATSAPI_GetNext(kind.bizManager.GetHandle()) == 0) //一条记录读取成功
                    {
                        MarginTarget respField = new MarginTarget();
                        // Symbol, name and the two status fields are strings, and the four ratio
                        // fields are floats.
                        CATSAPI.CATSAPI_GetCStrField(kind.bizManager.GetHandle(), "symbol", out respField.m_sSymbol);
                        CATSAPI.CATSAPI_GetCStrField(kind.bizManager.GetHandle(), "stockName", out respField.m_sStockName);
                        CATSAPI.CATSAPI_GetCStrField(kind.bizManager.GetHandle(), "finStatus", out respField.m_sFinStatus);
                        CATSAPI.CATSAPI_GetCStrField(kind.bizManager.GetHandle(), "sloStatus", out respField.m_sSloStatus);
                        CATSAPI.CATSAPI_GetFloatField(kind.bizManager.GetHandle(), "finRatio", ref respField.m_dblFinRatio);
                        CATSAPI.CATSAPI_GetFloatField(kind.bizManager.GetHandle(), "finFloatRatio", ref respField.m_dblFinFloatRatio);
                        CATSAPI.CATSAPI_GetFloatField(kind.bizManager.GetHandle(), "sloRatio", ref respField.m_dblSloRatio);
                        CATSAPI.CATSAPI_GetFloatField(kind.bizManager.GetHandle(), "sloFloatRatio", ref respField.m_dlbSloFloatRatio);
                        // Added in result order. An empty set leaves targets untouched.
                        rspRetVal.retVal.targets.Add(respField);
                    }
                }
                // Stored after parsing and before the callback, so the delegate always gets this
                // answer's code and message.
                rspRetVal.nRetCode = nErrNo;
                rspRetVal.sErrorMsg = sErrMsg;
                try
                {
                    rspCB(rspRetVal);
                }
                catch (Exception pX)
                {
                    CATSBizManager.CATSBiz_logerror(pX.ToString());
                }
            }
        }



        private sealed partial class QueryAssureTargetHandler
        {
            /// <summary>
            /// Same state as the other list handlers: kind supplies the bizManager handle,
            /// respField collects AssureTarget rows, rspRetVal carries the code and message, and
            /// rspCB is the delegate that receives them.
            /// </summary>
            public CCatsTrdManager kind;
            public List<AssureTarget> respField;
            public CRetVal<List<AssureTarget>> rspRetVal;
            public T_CatsBizNotify<List<AssureTarget>> rspCB;
        }
        #endregion
        
    }


}
