/*
 * Sends trade-side requests through the shared handle from bizManager.GetHandle() and hands each
 * answer to a caller-supplied T_CatsBizNotify callback. The requests are specific-security
 * transfers, pledge-financing amount queries, vote information and vote casting, margin contract
 * queries, credit-prohibited stock queries, and fund or security transfers between nodes. Every
 * method follows one sequence: BizBeforeExecCheck, the matching Prepare call, SetCatsAcct, named
 * parameters, a new sequence number stored with arg in a CRetVal, a log line, then Execute with a
 * callback. The callback reads the last error from the same handle and, only when it is 0, walks
 * result sets with GetNext before invoking pAnsCB. Because parameters and results all pass through
 * that one handle, these steps run in a fixed order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CATSAPI_CSharp;

namespace CATSBizManager_CSharp
{
    public partial class CCatsTrdManager : CATSBizBase
    {
        /// <summary>
        /// 特定证券划拨
        /// </summary>
        /// <param name="acctType">账户类型</param>
        /// <param name="acct">账号</param>
        /// <param name="symbol2Qty">划转股票：划转数量</param>
        /// <param name="flag">划转标志</param>
        public void SpecialStockTransfer(string acctType, string acct, Dictionary<string, int> symbol2Qty,
            string flag, T_CatsBizNotify<List<CRetVal<string>>> pAnsCB, long arg)
        {
            // BizBeforeExecCheck runs before the handle is prepared, so whatever it checks is
            // settled before any parameter of this request is written.
            BizBeforeExecCheck();

            // Prepare is called before the account and parameters are set; every method in this
            // file keeps this Prepare, SetCatsAcct, SetParam order on the shared handle.
            CATSAPI_Trade.CATSAPI_Prepare_SpecialStockTransfer(bizManager.GetHandle());

            bizManager.SetCatsAcct();

            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acctType", acctType);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acct", acct);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "flag", flag);

            // The sequence number becomes nId. nId tags the request log line, the callback log
            // line and the response object, so a caller can match each callback to the request
            // that produced it.
            long nRef = bizManager.GetNextSequence();
            // The response is built before Execute and captured by the callback closure. The
            // callback later fills nRetCode, sErrorMsg and one list entry per returned symbol on
            // this same object.
            CRetVal<List<CRetVal<string>>> cmbRspl = new CRetVal<List<CRetVal<string>>>();
            cmbRspl.nId = nRef;
            cmbRspl.retVal = new List<CRetVal<string>>();
            cmbRspl.arg = arg;

            foreach (KeyValuePair<string, int> item in symbol2Qty)
            {
                // Each dictionary entry becomes one group parameter in the form
                // key=SYMBOL;value=QTY. For example, an entry 600000 with quantity 100 is sent as
                // key=600000;value=100. An empty dictionary sends no group parameter at all.
                CATSAPI.CATSAPI_SetGroupParam(bizManager.GetHandle(), string.Format("key={0};value={1}", item.Key, item.Value));
            }

            // A second pass over the dictionary builds a summary used only in the log line.
            // Entries 600000→100 and 000001→200 give 600000:100,000001:200, in dictionary
            // enumeration order.
            StringBuilder sbSymbol2Qty = new StringBuilder();
            foreach (KeyValuePair<string,int> item in symbol2Qty)
            {
                if (sbSymbol2Qty.Length > 0)
                    sbSymbol2Qty.Append(",");
                sbSymbol2Qty.AppendFormat("{0}:{1}", item.Key, item.Value);
            }

            CATSBizManager.CATSBiz_loginfo(string.Format("Biz SpecialStockTransfer({0}):acctType={1},acct={2},flag={3},symbol2Qty={4}", cmbRspl.nId, acctType, acct, flag, sbSymbol2Qty.ToString()));

            // Execute takes the callback and a user pointer of zero. BizAfterExecCheck runs only
            // when Execute returns a nonzero value.
            if (CATSAPI_Trade.CATSAPI_Execute_SpecialStockTransfer(bizManager.GetHandle(), (IntPtr Hwndcb) =>
            {
                int nRet = 0;
                string sErrMsg = "";
                // The overall outcome comes from the handle's last error. Result rows are read
                // only when nRet is 0; otherwise the caller receives an empty list with the error
                // code and message.
                nRet = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrMsg);

                cmbRspl.nRetCode = nRet;
                cmbRspl.sErrorMsg = sErrMsg;

                CATSBizManager.CATSBiz_loginfo(string.Format("Biz SpecialStockTransfer({0}) CB {1},{2}", cmbRspl.nId, nRet, sErrMsg));

                if (nRet == 0)
                {
                    CATSAPI_Trade.CATSAPI_Fetch_SpecialStockTransferResult_Items(bizManager.GetHandle());
                    // GetNext returns 0 while a row is available, so the loop visits each result
                    // row once and ends on the first nonzero return.
                    while (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                    {
                        string sSymbol;
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "symbol", out sSymbol);

                        string sErrorCode_str;
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "errorCode", out sErrorCode_str);

                        string sErrorMsg;
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "errorMsg", out sErrorMsg);

                        int nErrorCode;
                        // A missing or non-numeric errorCode, such as an empty string or "E1",
                        // becomes -1, so that row still reports a nonzero status.
                        if(!int.TryParse(sErrorCode_str, out nErrorCode))
                        {
                            nErrorCode = -1;
                        }

                        // Only rows with a nonzero code are logged individually; rows with code 0
                        // are still added to the result below.
                        if (nErrorCode != 0)
                        {
                            CATSBizManager.CATSBiz_loginfo(string.Format("Biz SpecialStockTransfer({0}) CB {1} {2},{3}", cmbRspl.nId, sSymbol, sErrorCode_str, sErrorMsg));
                        }

                        // Every row yields one entry whether it succeeded or not. retVal holds the
                        // symbol, and nRetCode and sErrorMsg hold that symbol's own status,
                        // separate from the overall code set above.
                        CRetVal<string> item = new CRetVal<string>();
                        item.retVal = sSymbol;
                        item.nRetCode = nErrorCode;
                        item.sErrorMsg = sErrorMsg;

                        cmbRspl.retVal.Add(item);

                    }
                }

                try
                {
                    // pAnsCB is called on both the success and the error path. An exception it
                    // throws is logged and does not propagate out of the callback.
                    pAnsCB(cmbRspl);
                }
                catch (Exception ex)
                {
                    CATSBizManager.CATSBiz_logerror(ex.ToString());
                }

                return;
            }, IntPtr.Zero) != 0)
            {
                // This check is reached only for a nonzero Execute return; a zero return skips it.
                BizAfterExecCheck();
            }
        }

        /// <summary>
        /// 信用交易 股票质押可融资金额查询
        /// </summary>
        /// <param name="acctType">账户类型</param>
        /// <param name="acct">账号</param>
        /// <param name="symbol">证券代码</param>
        /// <param name="positionStr">定位串，0/为空 是首次查询，返回的定位串查询后续数据</param>
        /// <param name="requestNum">请求行数</param>
        /// <param name="pAnsCB"></param>
        /// <param name="arg"></param>
        public void SecuImpawnAmtQuery(string acctType, string acct, string symbol, string positionStr, int requestNum,
            T_CatsBizNotify<SecuImpawnAmtQryRsp> pAnsCB, long arg)
        {
            BizBeforeExecCheck();

            CATSAPI_Trade.CATSAPI_Prepare_SecuImpawnAmtQry(bizManager.GetHandle());

            bizManager.SetCatsAcct();

            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acctType", acctType);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acct", acct);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "symbol", symbol);

            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "positionStr", positionStr);
            // requestNum is converted to text because the handle takes only string parameters. An
            // empty or "0" positionStr asks for the first page, per the parameter doc.
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "requestNum", requestNum.ToString());

            long nRef = bizManager.GetNextSequence();
            // The response holds a SecuImpawnAmtQryRsp whose positionStr and Items list are filled
            // by the callback. Items is used below without being created here.
            CRetVal<SecuImpawnAmtQryRsp> secuImpawnQryRsp = new CRetVal<SecuImpawnAmtQryRsp>();
            secuImpawnQryRsp.nId = nRef;
            secuImpawnQryRsp.retVal = new SecuImpawnAmtQryRsp();
            secuImpawnQryRsp.arg = arg;

            CATSBizManager.CATSBiz_loginfo(string.Format("Biz SecuImpawnAmtQuery({0}):acctType={1},acct={2},symbol={3},positionStr={4},requestNum={5}", secuImpawnQryRsp.nId, acctType, acct, symbol, positionStr, requestNum));

            if (CATSAPI_Trade.CATSAPI_Execute_SecuImpawnAmtQry(bizManager.GetHandle(), (IntPtr Hwndcb) =>
            {
                int nRet = 0;
                string sErrMsg = "";
                nRet = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrMsg);

                secuImpawnQryRsp.nRetCode = nRet;
                secuImpawnQryRsp.sErrorMsg = sErrMsg;

                CATSBizManager.CATSBiz_loginfo(string.Format("Biz SecuImpawnAmtQuery({0}) CB {1},{2}", secuImpawnQryRsp.nId, nRet, sErrMsg));

                if (nRet == 0)
                {
                    // Two result sets are read in order. The first row of the summary set supplies
                    // positionStr for requesting the next page; then the item set supplies the
                    // data rows.
                    CATSAPI_Trade.CATSAPI_Fetch_SecuImpawnAmtQryResult(bizManager.GetHandle());
                    // If the summary set has no row, positionStr keeps the value it has after
                    // SecuImpawnAmtQryRsp's construction.
                    if (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                    {
                        secuImpawnQryRsp.retVal.positionStr = CATSBizBase.GetRSString(bizManager, "positionStr");
                    }

                    CATSAPI_Trade.CATSAPI_Fetch_SecuImpawnAmtQryResult_Items(bizManager.GetHandle());
                    while (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                    {
                        // Each item row produces a new SecuImpawnAmtQryItem. FillResponse is given
                        // the item while the handle is positioned on that row, and the item is
                        // appended in row order.
                        SecuImpawnAmtQryItem item = new SecuImpawnAmtQryItem();
                        FillResponse(item);
                        secuImpawnQryRsp.retVal.Items.Add(item);
                    }
                }

                try
                {
                    // The caller gets the response even when nRet is nonzero; in that case Items
                    // stays as constructed and positionStr is not set.
                    pAnsCB(secuImpawnQryRsp);
                }
                catch (Exception ex)
                {
                    CATSBizManager.CATSBiz_logerror(ex.ToString());
                }

                return;
            }, IntPtr.Zero) != 0)
            {
                BizAfterExecCheck();
            }
        }

        /// <summary>
        /// 投票信息查询
        /// </summary>
        /// <param name="acctType">账户类型</param>
        /// <param name="acct">账号</param>
        /// <param name="rowCount">行数,代表查询返回多少条数据</param>
        /// <param name="browIndex">
        /// 行索引
        /// 举例:如果行索引输入为30，表示从定制区（返回串）中的 第30条开始（不包括第30条）查询后面10条（返回10条）
        /// </param>
        /// <param name="pAnsCB"></param>
        /// <param name="arg"></param>
        public void QueryVoteInfo(string acctType, string acct, string rowCount, string browIndex,
            T_CatsBizNotify<List<VoteInfoRsp>> pAnsCB, long arg = 0)
        {
            BizBeforeExecCheck();

            CATSAPI_Trade.CATSAPI_Prepare_QueryVoteinfo(bizManager.GetHandle());

            bizManager.SetCatsAcct();

            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acctType", acctType);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acct", acct);
            // khh is sent with the same value as acct, so the account goes out under two parameter
            // names.
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "khh", acct);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "rowcount", rowCount);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "browindex", browIndex);
            // jys and zqdm are always sent as empty strings here; no argument of this method
            // reaches them.
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "jys", "");
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "zqdm", "");
            long nRef = bizManager.GetNextSequence();

            CRetVal<List<VoteInfoRsp>> cmbRspl = new CRetVal<List<VoteInfoRsp>>();
            cmbRspl.nId = nRef;
            cmbRspl.retVal = new List<VoteInfoRsp>();
            cmbRspl.arg = arg;

            CATSBizManager.CATSBiz_loginfo(string.Format("Biz QueryVoteInfo({0}):acctType={1},acct={2},rowcount={3},browindex={4}", cmbRspl.nId, acctType, acct, rowCount, browIndex));

            // Answer handling is delegated to a QueryVoteinfoHandler that holds this manager, the
            // response object and pAnsCB, and its OnAnswer method is passed as the callback. The
            // result of Execute is not inspected in this method.
            CATSAPI_Trade.CATSAPI_Execute_QueryVoteinfo(bizManager.GetHandle(), new QueryVoteinfoHandler { kind = this, rspRetVal = cmbRspl, rspCB = pAnsCB }.OnAnswer, IntPtr.Zero);
        }

        /// <summary>
        /// 投票接口
        /// </summary>
        /// <param name="acctType">账户类型</param>
        /// <param name="acct">账号</param>
        /// <param name="symbol">证券代码</param>
        /// <param name="meetingCode">会议编号</param>
        /// <param name="motionCode">投票事项代码 0-'表决数'股东可投赞成票数，1-赞成，0-反对，3-弃权</param>
        /// <param name="qty">表决数</param>
        /// <param name="pAnsCB"></param>
        /// <param name="arg"></param>
        /// <returns></returns>
        public long CastVote(string acctType, string acct, string symbol, string meetingCode,
            string motionCode, string qty, T_CatsBizNotify<int> pAnsCB, long arg = 0)
        {
            BizBeforeExecCheck();

            CATSAPI_Trade.CATSAPI_Prepare_CastVote(bizManager.GetHandle());

            bizManager.SetCatsAcct();

            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acctType", acctType);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acct", acct);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "khh", acct);
            // zqdm, ggbh, tpya and tpsl carry symbol, meetingCode, motionCode and qty. All are
            // passed as strings without conversion or range checks, so their format is left to the
            // caller.
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "zqdm", symbol);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "ggbh", meetingCode);

            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "tpya", motionCode);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "tpsl", qty);
            long nRef = bizManager.GetNextSequence();

            CRetVal<int> cmbRspl = new CRetVal<int>();
            cmbRspl.nId = nRef;
            // retVal is set to 0 and the callback never changes it. The outcome of the vote
            // reaches the caller only through nRetCode and sErrorMsg.
            cmbRspl.retVal = 0;
            cmbRspl.arg = arg;
            // The log line prints acct twice, once as acct and once as khh, matching the two
            // parameters set from it.
            CATSBizManager.CATSBiz_loginfo(string.Format("Biz CastVote({0}):acctType={1},acct={2},khh={3},zqdm={4},ggbh={5},tpya={6},tpsl={7}", cmbRspl.nId, acctType, acct, acct, symbol, meetingCode, motionCode, qty));

            // arg is passed to Execute as the user pointer, cast to IntPtr, instead of
            // IntPtr.Zero. The callback itself ignores that pointer and reads arg from the
            // captured response.
            if (CATSAPI_Trade.CATSAPI_Execute_CastVote(bizManager.GetHandle(), (IntPtr Hwndcb) =>
            {
                int nRet = 0;
                string sErrMsg = "";
                nRet = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrMsg);

                cmbRspl.nRetCode = nRet;
                cmbRspl.sErrorMsg = sErrMsg;

                CATSBizManager.CATSBiz_loginfo(string.Format("Biz CastVote({0}) CB {1},{2}", cmbRspl.nId, nRet, sErrMsg));

                // No result set is fetched for a vote; the callback reports only the handle's last
                // error.
                try
                {
                    pAnsCB(cmbRspl);
                }
                catch (Exception ex)
                {
                    CATSBizManager.CATSBiz_logerror(ex.ToString());
                }

                return;
            }, (IntPtr)arg) != 0)
            {
                BizAfterExecCheck();
            }

            // nRef is returned whatever Execute returned, so the caller can match the later
            // callback by nId.
            return nRef;
        }

        /////////////////////////////////////////////////////////////融资融券-融资融券合约管理//////////////////////////
        /// <summary>
        /// 融资合约管理查询接口
        /// </summary>
        /// <param name="req"></param>
        /// <param name="pAnsCB"></param>
        /// <param name="arg"></param>
        public void RefBusiLendEntrustQuery(RefBusiLendEntrustQueryReq req,
            T_CatsBizNotify<RefBusiLendEntrustQueryRsp> pAnsCB, long arg)
        {
            BizBeforeExecCheck();

            CATSAPI_Trade.CATSAPI_Prepare_RefBusiLendEntrustQuery(bizManager.GetHandle());

            bizManager.SetCatsAcct();

            // SetParam(req) fills the request parameters from the req object instead of individual
            // calls, and DumpObjectSimple(req) renders the same object for the log line.
            SetParam(req);

            long nRef = bizManager.GetNextSequence();

            CRetVal<RefBusiLendEntrustQueryRsp> refBusiLendEntrustQueryRsp = new CRetVal<RefBusiLendEntrustQueryRsp>();

            // retVal is created before nId and arg are assigned. The callback fills its
            // positionStr and Entrusts.
            refBusiLendEntrustQueryRsp.retVal = new RefBusiLendEntrustQueryRsp();
            refBusiLendEntrustQueryRsp.nId = nRef;
            refBusiLendEntrustQueryRsp.arg = arg;

            CATSBizManager.CATSBiz_loginfo(string.Format("Biz RefBusiLendEntrustQuery({0}):{1}", refBusiLendEntrustQueryRsp.nId, DumpObjectSimple(req)));

            if (CATSAPI_Trade.CATSAPI_Execute_RefBusiLendEntrustQuery(bizManager.GetHandle(), (IntPtr Hwndcb) =>
            {
                int nRet = 0;
                string sErrMsg = "";
                nRet = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrMsg);

                refBusiLendEntrustQueryRsp.nRetCode = nRet;
                refBusiLendEntrustQueryRsp.sErrorMsg = sErrMsg;

                CATSBizManager.CATSBiz_loginfo(string.Format("Biz RefBusiLendEntrustQuery({0}) CB {1},{2}", refBusiLendEntrustQueryRsp.nId, nRet, sErrMsg));

                if (nRet == 0)
                {
                    // As in the other paged queries, the summary set's first row gives
                    // positionStr, then the item set gives one RefBusiLendEntrust per row.
                    CATSAPI_Trade.CATSAPI_Fetch_RefBusiLendEntrustQueryResult(bizManager.GetHandle());
                    if (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                    {
                        refBusiLendEntrustQueryRsp.retVal.positionStr = CATSBizBase.GetRSString(bizManager, "positionStr");
                    }

                    CATSAPI_Trade.CATSAPI_Fetch_RefBusiLendEntrustQueryResult_Items(bizManager.GetHandle());

                    while (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                    {
                        // FillResponse is called with the handle positioned on the current row,
                        // and the entrust is appended in row order.
                        RefBusiLendEntrust item = new RefBusiLendEntrust();
                        FillResponse(item);
                        refBusiLendEntrustQueryRsp.retVal.Entrusts.Add(item);
                    }
                }

                try
                {
                    // Reached on both success and error. On error, Entrusts stays as constructed.
                    pAnsCB(refBusiLendEntrustQueryRsp);
                }
                catch (Exception ex)
                {
                    CATSBizManager.CATSBiz_logerror(ex.ToString());
                }

                return;
            }, IntPtr.Zero) != 0)
            {
                BizAfterExecCheck();
            }
        }

        /// <summary>
        /// 融资融券-融资融券合约查询
        /// </summary>
        /// <param name="req"></param>
        /// <param name="pAnsCB"></param>
        /// <param name="arg"></param>
        public void RefBusiHisLendEntrustQuery(RefBusiHisLendEntrustQueryReq req,
            T_CatsBizNotify<RefBusiHisLendEntrustQueryRsp> pAnsCB, long arg)
        {
            BizBeforeExecCheck();

            // Same flow as RefBusiLendEntrustQuery, but with the Prepare, Execute and Fetch calls
            // of the historical query and its own request and response types.
            CATSAPI_Trade.CATSAPI_Prepare_RefBusiHisLendEntrustQuery(bizManager.GetHandle());

            bizManager.SetCatsAcct();

            SetParam(req);

            long nRef = bizManager.GetNextSequence();

            CRetVal<RefBusiHisLendEntrustQueryRsp> refBusiHisLendEntrustQueryRsp = new CRetVal<RefBusiHisLendEntrustQueryRsp>();

            refBusiHisLendEntrustQueryRsp.retVal = new RefBusiHisLendEntrustQueryRsp();
            refBusiHisLendEntrustQueryRsp.nId = nRef;
            refBusiHisLendEntrustQueryRsp.arg = arg;
            CATSBizManager.CATSBiz_loginfo(string.Format("Biz RefBusiHisLendEntrustQuery({0}):{1}", refBusiHisLendEntrustQueryRsp.nId, DumpObjectSimple(req)));

            if (CATSAPI_Trade.CATSAPI_Execute_RefBusiHisLendEntrustQuery(bizManager.GetHandle(), (IntPtr Hwndcb) =>
            {
                int nRet = 0;
                string sErrMsg = "";
                nRet = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrMsg);

                refBusiHisLendEntrustQueryRsp.nRetCode = nRet;
                refBusiHisLendEntrustQueryRsp.sErrorMsg = sErrMsg;

                CATSBizManager.CATSBiz_loginfo(string.Format("Biz RefBusiHisLendEntrustQuery({0}) CB {1},{2}", refBusiHisLendEntrustQueryRsp.nId, nRet, sErrMsg));

                if (nRet == 0)
                {
                    CATSAPI_Trade.CATSAPI_Fetch_RefBusiHisLendEntrustQueryResult(bizManager.GetHandle());
                    if (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                    {
                        refBusiHisLendEntrustQueryRsp.retVal.positionStr = CATSBizBase.GetRSString(bizManager, "positionStr");
                    }

                    CATSAPI_Trade.CATSAPI_Fetch_RefBusiHisLendEntrustQueryResult_Items(bizManager.GetHandle());

                    while (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                    {
                        // Rows of the historical query reuse the RefBusiLendEntrust type used by
                        // the current-contract query.
                        RefBusiLendEntrust item = new RefBusiLendEntrust();
                        FillResponse(item);
                        refBusiHisLendEntrustQueryRsp.retVal.Entrusts.Add(item);
                    }
                }

                try
                {
                    pAnsCB(refBusiHisLendEntrustQueryRsp);
                }
                catch (Exception ex)
                {
                    CATSBizManager.CATSBiz_logerror(ex.ToString());
                }

                return;
            }, IntPtr.Zero) != 0)
            {
                BizAfterExecCheck();
            }
        }

        /// <summary>
        /// 查询个股是否信用禁止买卖
        /// </summary>
        /// <param name="acctType">账户类型</param>
        /// <param name="acct">账号</param>
        /// <param name="positionStr">定位串</param>
        /// <param name="requestNum">请求行数</param>
        /// <param name="pAnsCB"></param>
        /// <param name="arg"></param>
        public void QueryCreditJysJzdGfxgp(string acctType, string acct, string positionStr, string requestNum,
            T_CatsBizNotify<QueryCreditJysJzdGfxgpRsp> pAnsCB, long arg = 0)
        {
            BizBeforeExecCheck();

            CATSAPI_Trade.CATSAPI_Prepare_CreditJysJzdGfxgpQuery(bizManager.GetHandle());

            bizManager.SetCatsAcct();

            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acctType", acctType);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acct", acct);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "positionStr", positionStr);

            // requestNum arrives as a string and is passed unchanged, unlike SecuImpawnAmtQuery,
            // which converts an int.
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "requestNum", requestNum);

            long nRef = bizManager.GetNextSequence();

            CRetVal<QueryCreditJysJzdGfxgpRsp> qryRsp = new CRetVal<QueryCreditJysJzdGfxgpRsp>();
            qryRsp.nId = nRef;
            // retVal holds positionStr and an infos list; the callback adds one symbol string per
            // row to infos.
            qryRsp.retVal = new QueryCreditJysJzdGfxgpRsp();
            qryRsp.arg = arg;
            CATSBizManager.CATSBiz_loginfo(string.Format("Biz QueryCreditJysJzdGfxgp({0}):acctType={1},acct={2},positionStr={3},requestNum={4}", qryRsp.nId, acctType, acct, positionStr, requestNum));

            if (CATSAPI_Trade.CATSAPI_Execute_CreditJysJzdGfxgpQuery(bizManager.GetHandle(), (IntPtr Hwndcb) =>
            {
                int nRet = 0;
                string sErrMsg = "";
                nRet = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrMsg);

                qryRsp.nRetCode = nRet;
                qryRsp.sErrorMsg = sErrMsg;

                CATSBizManager.CATSBiz_loginfo(string.Format("Biz QueryCreditJysJzdGfxgp({0}) CB {1},{2}", qryRsp.nId, nRet, sErrMsg));

                if (nRet == 0)
                {
                    CATSAPI_Trade.CATSAPI_Fetch_CreditJysJzdGfxgpQueryResult(bizManager.GetHandle());
                    if (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                    {
                        qryRsp.retVal.positionStr = CATSBizBase.GetRSString(bizManager, "positionStr");
                    }

                    // After positionStr is read from the summary set, the info set is read. Each
                    // row contributes only its symbol field, so infos is a flat list of codes.
                    CATSAPI_Trade.CATSAPI_Fetch_CreditJysJzdGfxgpQuery_Infos(bizManager.GetHandle());

                    while (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                    {
                        qryRsp.retVal.infos.Add(CATSBizBase.GetRSString(bizManager, "symbol"));
                    }
                }

                try
                {
                    // Invoked on both paths. With a nonzero nRet, infos stays as constructed and
                    // positionStr is unset.
                    pAnsCB(qryRsp);
                }
                catch (Exception ex)
                {
                    CATSBizManager.CATSBiz_logerror(ex.ToString());
                }

                return;
            }, IntPtr.Zero) != 0)
            {
                BizAfterExecCheck();
            }
        }

        /// <summary>
        /// 节点间资金划拨
        /// </summary>
        /// <param name="field"></param>
        /// <param name="pAnsCB"></param>
        /// <param name="arg"></param>
        public long FundTransferBetweenNodes(FundTransferBetweenNodesReqField field,
            T_CatsBizNotify<string> pAnsCB, long arg)
        {
            BizBeforeExecCheck();

            CATSAPI_Trade.CATSAPI_Prepare_FundTransferBetweenNodes(bizManager.GetHandle());

            bizManager.SetCatsAcct();

            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acctType", field.acctType);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acct", field.acct);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acctTypeSecond", field.acctTypeSecond);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acctSecond", field.acctSecond);
            // fundPassword is sent as a parameter but left out of the request log line below.
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "fundPassword", field.fundPassword);

            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "moneyType", field.moneyType);
            // occurBalance and direction are passed as the strings held in field, with no parsing
            // or validation here.
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "occurBalance", field.occurBalance);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "direction", field.direction);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "extraParam", field.extraParam);
            long nRef = bizManager.GetNextSequence();

            CRetVal<string> cmd1Rsp = new CRetVal<string>();
            cmd1Rsp.nId = nRef;
            // retVal starts as an empty string. If the call succeeds but no result row arrives,
            // the caller receives "" as the serial number.
            cmd1Rsp.retVal = "";
            cmd1Rsp.arg = arg;
            CATSBizManager.CATSBiz_loginfo(string.Format("Biz FundTransferBetweenNodes({0}):acctType={1},acct={2},acctTypeSecond={3},acctSecond={4},occurBalance={5},moneyType={6},direction={7},extraParam={8}",
                cmd1Rsp.nId, field.acctType, field.acct, field.acctTypeSecond, field.acctSecond, field.occurBalance, field.moneyType, field.direction, field.extraParam));

            if (CATSAPI_Trade.CATSAPI_Execute_FundTransferBetweenNodes(bizManager.GetHandle(), (IntPtr Hwndcb) =>
            {
                int nRet = 0;
                string sErrMsg = "";
                nRet = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrMsg);

                CATSBizManager.CATSBiz_loginfo(string.Format("Biz FundTransferBetweenNodes({0}) CB {1},{2}", cmd1Rsp.nId, nRet, sErrMsg));

                if (nRet == 0)
                {
                    CATSAPI_Trade.CATSAPI_Fetch_FundTransferBetweenNodesResult(bizManager.GetHandle());
                    // Every row overwrites retVal, so with several rows the last serialNo is the
                    // one reported.
                    while (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                    {
                        string sSerialNo;
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "serialNo", out sSerialNo);

                        cmd1Rsp.retVal = sSerialNo;
                    }
                }
                // nRetCode and sErrorMsg are assigned after the rows are read rather than before.
                // They are still set before pAnsCB runs, so the caller sees the same values.
                cmd1Rsp.nRetCode = nRet;
                cmd1Rsp.sErrorMsg = sErrMsg;

                try
                {
                    pAnsCB(cmd1Rsp);
                }
                catch (Exception ex)
                {
                    CATSBizManager.CATSBiz_logerror(ex.ToString());
                }
                return;
            }, (IntPtr)arg) != 0)
            {
                BizAfterExecCheck();
            }
            // nRef is returned regardless of Execute's result, so the caller can match the later
            // callback by nId.
            return nRef;
        }

        /// <summary>
        /// 节点间券划拨
        /// </summary>
        /// <param name="field"></param>
        /// <param name="pAnsCB"></param>
        /// <param name="arg"></param>
        public long StockTransferBetweenNodes(StockTransferBetweenNodesReqField field,
            T_CatsBizNotify<string> pAnsCB, long arg)
        {
            BizBeforeExecCheck();

            CATSAPI_Trade.CATSAPI_Prepare_StockTransferBetweenNodes(bizManager.GetHandle());

            bizManager.SetCatsAcct();

            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acctType", field.acctType);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acct", field.acct);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acctTypeSecond", field.acctTypeSecond);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acctSecond", field.acctSecond);
            // Same parameter pattern as FundTransferBetweenNodes, with symbol and transQty in
            // place of moneyType and occurBalance. fundPassword is again sent but not logged.
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "fundPassword", field.fundPassword);

            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "symbol", field.symbol);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "transQty", field.transQty);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "direction", field.direction);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "extraParam", field.extraParam);
            long nRef = bizManager.GetNextSequence();

            CRetVal<string> cmd1Rsp = new CRetVal<string>();
            cmd1Rsp.nId = nRef;
            // retVal starts empty and stays "" unless a result row supplies serialNo.
            cmd1Rsp.retVal = "";
            cmd1Rsp.arg = arg;
            CATSBizManager.CATSBiz_loginfo(string.Format("Biz StockTransferBetweenNodes({0}):acctType={1},acct={2},acctTypeSecond={3},acctSecond={4},symbol={5},transQty={6},direction={7},extraParam={8}",
                cmd1Rsp.nId, field.acctType, field.acct, field.acctTypeSecond, field.acctSecond, field.symbol, field.transQty, field.direction, field.extraParam));

            if (CATSAPI_Trade.CATSAPI_Execute_StockTransferBetweenNodes(bizManager.GetHandle(), (IntPtr Hwndcb) =>
            {
                int nRet = 0;
                string sErrMsg = "";
                nRet = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrMsg);

                CATSBizManager.CATSBiz_loginfo(string.Format("Biz StockTransferBetweenNodes({0}) CB {1},{2}", cmd1Rsp.nId, nRet, sErrMsg));

                if (nRet == 0)
                {
                    CATSAPI_Trade.CATSAPI_Fetch_StockTransferBetweenNodesResult(bizManager.GetHandle());
                    // Each result row overwrites retVal, so the last serialNo read is reported;
                    // with no row it stays "".
                    while (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                    {
                        string sSerialNo;
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "serialNo", out sSerialNo);

                        cmd1Rsp.retVal = sSerialNo;
                    }
                }
                // The status fields are set after the result rows are read but before the
                // callback, as in the fund transfer.
                cmd1Rsp.nRetCode = nRet;
                cmd1Rsp.sErrorMsg = sErrMsg;

                try
                {
                    pAnsCB(cmd1Rsp);
                }
                catch (Exception ex)
                {
                    CATSBizManager.CATSBiz_logerror(ex.ToString());
                }
                return;
            }, (IntPtr)arg) != 0)
            {
                BizAfterExecCheck();
            }
            // The sequence number is returned whether or not Execute succeeded, matching the nId
            // carried by the eventual callback.
            return nRef;
        }
    }
}
