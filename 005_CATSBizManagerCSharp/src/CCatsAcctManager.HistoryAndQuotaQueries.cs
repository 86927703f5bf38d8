/*
 * Wraps a set of CATS account requests (a teller check, a credit payoff instruction query,
 * block-trade history queries, credit quota apply and query, and IPO and new-share quantity
 * queries) as asynchronous calls that report through a caller-supplied callback. Every method runs
 * the same sequence on the handle from bizManager.GetHandle(): BizBeforeExecCheck, a
 * request-specific Prepare, SetCatsAcct, SetParam for each request field, then Execute with a
 * notify delegate. A CRetVal built before Execute carries a sequence number, the caller's arg and
 * a default result. The delegate copies the error code and text from GetLastError into it, reads
 * result rows with Fetch and GetNext, and hands that same CRetVal to the callback. Parameters,
 * results and errors all sit on the shared handle, so results are only read inside the delegate.
 */
using System;
using System.Collections.Generic;
using CATSAPI_CSharp;

namespace CATSBizManager_CSharp
{
    /// <summary>
    /// CATS Account Management类
    /// 包含三部分内容
    /// 1，登入撤单统计流量管理业务
    /// 2，账务管理业务
    /// 3，查询业务
    /// </summary>
    /// 
    public partial class CCatsAcctManager : CATSBizBase
    {
        #region 登入撤单统计流量管理业务
        /// <summary> 柜台信息保存接口
        /// 
        /// </summary>
        /// <param name="operatorNo">柜员号</param>
        /// <param name="opPassword">柜员密码</param>
        /// <param name="branchNo">机构代码</param>
        /// <param name="pAnsCB">结果回调</param>
        /// <param name="arg">用户参数</param>
		public void SvrUserInfoCheck(string operatorNo, string opPassword, string branchNo, T_CatsBizNotify<int> pAnsCB, long arg = 0)
        {

            // Called before Prepare, so the check runs before anything is written to the shared
            // handle for this request.
            BizBeforeExecCheck();
            // Prepare selects the teller-check request on the handle. The SetParam calls after it
            // fill in that request's fields, which is why they are issued only after it.
            CATSAPI_CSharp.CATSAPI_Acc.CATSAPI_Prepare_SvrUserInfoCheck(bizManager.GetHandle());

            bizManager.SetCatsAcct();
            // The branchNo argument is sent under the field name opBranchNo. The password is
            // passed through unchanged and is left out of the log line below, which records only
            // operatorNo and branchNo.
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "opBranchNo", branchNo);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "operatorNo", operatorNo);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "opPassword", opPassword);

            // The sequence number becomes rv.nId and tags both the request log line and the
            // callback log line, so a request and its answer can be matched in the log.
            long nSeqId = bizManager.GetNextSequence();

            CRetVal<int> rv = new CRetVal<int>();
            rv.nId = nSeqId;
            // retVal stays 0 whatever the outcome, because this request reads no result rows. The
            // callback learns success or failure only from nRetCode and sErrorMsg.
            rv.retVal = 0;
            rv.arg = arg;

            CATSBizManager.CATSBiz_loginfo(string.Format("Biz SvrUserInfoCheck({0}):operatorNo={1},branchNo={2}", rv.nId, operatorNo, branchNo));

            // The delegate captures rv and bizManager and runs when the result is delivered, not
            // when this method returns. It takes the error code and text from the handle's last
            // error before invoking the callback.
            TS_Notify_t notify = delegate(IntPtr ptr)
            {
                int retCode = 0;
                String errinfo = "";
                retCode = CATSAPI_CSharp.CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out errinfo);
                rv.nRetCode = retCode;
                rv.sErrorMsg = errinfo;
                CATSBizManager.CATSBiz_loginfo(string.Format("Biz SvrUserInfoCheck({0}) CB {1},{2}", rv.nId, retCode, errinfo));
                // Exceptions thrown by the caller's callback are caught and logged here, so they
                // do not escape into the code that invoked notify.
                try
                {
                    pAnsCB(rv);
                }
                catch (Exception ex)
                {
                    CATSBizManager.CATSBiz_logerror(ex.ToString());
                }
            };

            // The delegate is handed over only through this Execute call. A nonzero return is
            // passed to BizAfterExecCheck with ExceptionLevel.Normal, and a zero return leaves all
            // further work to the delegate.
            if (CATSAPI_CSharp.CATSAPI_Acc.CATSAPI_Execute_SvrUserInfoCheck(bizManager.GetHandle(), notify, new IntPtr(0)) != 0)
            {
                this.BizAfterExecCheck(ExceptionLevel.Normal);
            }
        }
        #endregion

        #region 账务管理业务
        /// <summary> 融资融券指令查询（小额信贷）
        /// 
        /// </summary>
        /// <param name="fundAccount">资金账号</param>
        /// <param name="pAnsCB">结果回调</param>
        /// <param name="arg">用户参数</param>
		public void SvrCrdtPayoffQuery(string fundAccount, T_CatsBizNotify<List<CrdtPayoffRsp>> pAnsCB, long arg)
        {

            BizBeforeExecCheck();
            CATSAPI_CSharp.CATSAPI_Acc.CATSAPI_Prepare_SvrCrdtPayoff(bizManager.GetHandle());

            bizManager.SetCatsAcct();
            // Only fundAccount comes from the caller. initDate, serialNo and clientId are always
            // sent as empty strings, and dictateStatus and dictateType as the fixed text "2", so
            // callers cannot narrow the query by those fields.
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "initDate", "");
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "serialNo", "");
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "dictateStatus", "2");
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "clientId", "");
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "fundAccount", fundAccount);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "dictateType", "2");

            long nSeqId = bizManager.GetNextSequence();

            // v_respField is the same list object that is stored in rv.retVal below. Rows added to
            // it inside the delegate are therefore exactly what the callback receives.
            List<CrdtPayoffRsp> v_respField = new List<CrdtPayoffRsp>();

            CRetVal<List<CrdtPayoffRsp>> rv = new CRetVal<List<CrdtPayoffRsp>>();
            rv.nId = nSeqId;
            rv.retVal = v_respField;
            rv.arg = arg;

            // Only the fund account is logged with the sequence number, because it is the only
            // caller-supplied field.
            CATSBizManager.CATSBiz_loginfo(string.Format("Biz SvrCrdtPayoffQuery({0}):account={1}", rv.nId, fundAccount));

            TS_Notify_t notify = delegate(IntPtr ptr)
            {
                int retCode = 0;
                String errinfo = "";
                retCode = CATSAPI_CSharp.CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out errinfo);
                rv.nRetCode = retCode;
                rv.sErrorMsg = errinfo;
                CATSBizManager.CATSBiz_loginfo(string.Format("Biz SvrCrdtPayoffQuery({0}) CB {1},{2}", rv.nId, retCode, errinfo));
                // Unlike the other queries in this file, the result is fetched and read whatever
                // retCode holds. nRetCode and sErrorMsg are still set on rv before this point.
                CATSAPI_CSharp.CATSAPI_Acc.CATSAPI_Fetch_SvrCrdtPayoffResult(bizManager.GetHandle());

                // This is an if, not a loop, so at most the first row is read. The list handed to
                // the callback holds zero or one item even when the result has several rows.
                if (CATSAPI_CSharp.CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                {
                    CrdtPayoffRsp resp = new CrdtPayoffRsp();
                    // The row's fundAccount field is stored in resp.account. All five fields are
                    // read as strings through out parameters, including limitDays.
                    CATSAPI_CSharp.CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "fundAccount", out resp.account);
                    CATSAPI_CSharp.CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "applyDate", out resp.applyDate);
                    CATSAPI_CSharp.CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "dictateType", out resp.dictateType);
                    CATSAPI_CSharp.CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "dictateStatus", out resp.dictateStatus);
                    CATSAPI_CSharp.CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "limitDays", out resp.limitDays);
                    v_respField.Add(resp);
                    // Each parsed row is written to the info log with all five of its fields.
                    CATSBizManager.CATSBiz_loginfo("Biz SvrCrdtPayoffQuery result fundAccount=" + resp.account + ",applyDate=" + resp.applyDate + ",dictateType=" + resp.dictateType + ",dictateStatus=" + resp.dictateStatus + ",limitDays=" + resp.limitDays);
                }
                try
                {
                    pAnsCB(rv);
                }
                catch (Exception ex)
                {
                    CATSBizManager.CATSBiz_logerror(ex.ToString());
                }
            };

            if (CATSAPI_CSharp.CATSAPI_Acc.CATSAPI_Execute_SvrCrdtPayoff(bizManager.GetHandle(), notify, new IntPtr(0)) != 0)
            {
                this.BizAfterExecCheck(ExceptionLevel.Normal);
            }
        }
        #endregion

        #region 查询业务
        /// <summary> 大宗在线历史成交数量查询
        /// 
        /// </summary>
        /// <param name="acctType">证券账户</param>
        /// <param name="acct">股东代码</param>
        /// <param name="symbol">证券代码</param>
        /// <param name="type">大宗交易类型</param>
        /// <param name="beginDate">交易日期开始</param>
        /// <param name="endDate">交易日期结束</param>
        /// <param name="pAnsCB">结果回调</param>
        /// <param name="arg">用户参数</param>
		public void GYBBQueryHisFilledQty(string acctType, string acct, string symbol, string type, int beginDate, int endDate, T_CatsBizNotify<Int64> pAnsCB, long arg)
        {

            BizBeforeExecCheck();
            CATSAPI_CSharp.CATSAPI_Acc.CATSAPI_Prepare_GYBBQueryHisFilledQty(bizManager.GetHandle());

            bizManager.SetCatsAcct();
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acctType", acctType);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acct", acct);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "symbol", symbol);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "type", type);
            // The int dates are sent as their decimal text, so a value of 12345 goes out as
            // "12345". No range or ordering check is made between beginDate and endDate before
            // sending.
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "beginDate", beginDate.ToString());
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "endDate", endDate.ToString());

            long nSeqId = bizManager.GetNextSequence();

            CRetVal<Int64> rv = new CRetVal<Int64>();
            rv.nId = nSeqId;
            // retVal starts at 0 and is replaced only when the call succeeds and a row exists. The
            // callback therefore sees 0 both for an error and for an empty result, and nRetCode
            // tells those cases apart.
            rv.retVal = 0;
            rv.arg = arg;

            CATSBizManager.CATSBiz_loginfo(string.Format("Biz GYBBQueryHisFilledQty({0}):acctType={1},acct={2},symbol={3},type={4},beginDate={5},endDate={6}",
                rv.nId, acctType, acct, symbol, type, beginDate, endDate));


            TS_Notify_t notify = delegate(IntPtr ptr)
            {
                int retCode = 0;
                String errinfo = "";
                retCode = CATSAPI_CSharp.CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out errinfo);
                rv.nRetCode = retCode;
                rv.sErrorMsg = errinfo;
                CATSBizManager.CATSBiz_loginfo(string.Format("Biz GYBBQueryHisFilledQty({0}) CB {1},{2}", rv.nId, retCode, errinfo));

                // Rows are fetched only when retCode is 0. On an error, the callback receives the
                // default retVal together with the code and message.
                if (retCode == 0)
                {
                    CATSAPI_CSharp.CATSAPI_Acc.CATSAPI_Fetch_GYBBQueryHisFilledQtyResult(bizManager.GetHandle());
                    // Only the first row is read, and its filledQty field becomes the single Int64
                    // result.
                    if (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                    {
                        rv.retVal = GetRSInt64(bizManager, "filledQty", 0);
                    }
                }
                // The same guard as the other methods applies: an exception from pAnsCB is logged,
                // not rethrown.
                try
                {
                    pAnsCB(rv);
                }
                catch (Exception ex)
                {
                    CATSBizManager.CATSBiz_logerror(ex.ToString());
                }
            };

            if (CATSAPI_CSharp.CATSAPI_Acc.CATSAPI_Execute_GYBBQueryHisFilledQty(bizManager.GetHandle(), notify, new IntPtr(0)) != 0)
            {
                this.BizAfterExecCheck(ExceptionLevel.Normal);
            }
        }
        /// <summary> 大宗在线历史委托单查询
        /// 
        /// </summary>
        /// <param name="acctType">证券账户</param>
        /// <param name="acct">股东代码</param>
        /// <param name="type">大宗交易类型</param>
        /// <param name="status">委托状态</param>
        /// <param name="pAnsCB">结果回调</param>
        /// <param name="arg">用户参数</param>
		public void GYBBQueryHisInstance(string acctType, string acct, string type, string status, T_CatsBizNotify<List<GYBBHisInstance>> pAnsCB, long arg)
        {

            BizBeforeExecCheck();
            CATSAPI_CSharp.CATSAPI_Acc.CATSAPI_Prepare_GYBBQueryHisInstance(bizManager.GetHandle());

            bizManager.SetCatsAcct();
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acctType", acctType);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acct", acct);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "type", type);
            // status is passed through unchanged. This query sends no symbol and no date range,
            // unlike the other two GYBB queries.
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "status", status);

            long nSeqId = bizManager.GetNextSequence();

            CRetVal<List<GYBBHisInstance>> rv = new CRetVal<List<GYBBHisInstance>>();
            rv.nId = nSeqId;
            // The list is created before Execute, so the callback always receives a non-null list.
            // It is empty on error and when no rows come back.
            rv.retVal = new List<GYBBHisInstance>();
            rv.arg = arg;

            CATSBizManager.CATSBiz_loginfo(string.Format("Biz GYBBQueryHisInstance({0}):acctType={1},acct={2},type={3},status={4}",
                rv.nId, acctType, acct, type, status));

            TS_Notify_t notify = delegate(IntPtr ptr)
            {
                int retCode = 0;
                String errinfo = "";
                retCode = CATSAPI_CSharp.CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out errinfo);
                rv.nRetCode = retCode;
                rv.sErrorMsg = errinfo;
                CATSBizManager.CATSBiz_loginfo(string.Format("Biz GYBBQueryHisInstance({0}) CB {1},{2}", rv.nId, retCode, errinfo));

                // The row loop is skipped entirely on a nonzero retCode, leaving the empty list in
                // place.
                if (retCode == 0)
                {
                    CATSAPI_CSharp.CATSAPI_Acc.CATSAPI_Fetch_GYBBQueryHisInstanceResult_Items(bizManager.GetHandle());
                    // GetNext returns 0 while a row is available. Each pass builds a new
                    // GYBBHisInstance and passes it to FillResponse while the handle is on that
                    // row, then appends it, so items keep the order in which rows are returned.
                    while (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                    {
                        GYBBHisInstance resp = new GYBBHisInstance();
                        FillResponse(resp);
                        rv.retVal.Add(resp);
                    }
                }
                try
                {
                    pAnsCB(rv);
                }
                catch (Exception ex)
                {
                    CATSBizManager.CATSBiz_logerror(ex.ToString());
                }
            };

            if (CATSAPI_CSharp.CATSAPI_Acc.CATSAPI_Execute_GYBBQueryHisInstance(bizManager.GetHandle(), notify, new IntPtr(0)) != 0)
            {
                this.BizAfterExecCheck(ExceptionLevel.Normal);
            }
        }
        /// <summary> 大宗在线历史成交明细查询
        /// 
        /// </summary>
        /// <param name="acctType">证券账户</param>
        /// <param name="acct">股东代码</param>
        /// <param name="symbol">证券代码</param>
        /// <param name="type">大宗交易类型</param>
        /// <param name="beginDate">交易日期开始</param>
        /// <param name="endDate">交易日期结束</param>
        /// <param name="status">委托状态</param>
        /// <param name="pAnsCB">结果回调</param>
        /// <param name="arg">用户参数</param>
		public void GYBBQueryHisFilledQtyDetail(string acctType, string acct, string symbol, string type, int beginDate, int endDate, string status, T_CatsBizNotify<List<GYBBHisFilledQtyDetail>> pAnsCB, long arg)
        {

            BizBeforeExecCheck();
            CATSAPI_CSharp.CATSAPI_Acc.CATSAPI_Prepare_GYBBQueryHisFilledQtyDetail(bizManager.GetHandle());

            bizManager.SetCatsAcct();
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acctType", acctType);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acct", acct);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "symbol", symbol);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "type", type);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "beginDate", beginDate.ToString());
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "endDate", endDate.ToString());
            // This sends the same fields as GYBBQueryHisFilledQty plus status, with the dates
            // again converted by int.ToString().
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "status", status);

            long nSeqId = bizManager.GetNextSequence();

            CRetVal<List<GYBBHisFilledQtyDetail>> rv = new CRetVal<List<GYBBHisFilledQtyDetail>>();
            rv.nId = nSeqId;
            // The empty list set here is what the callback receives on error or when no rows come
            // back.
            rv.retVal = new List<GYBBHisFilledQtyDetail>();
            rv.arg = arg;

            CATSBizManager.CATSBiz_loginfo(string.Format("Biz GYBBQueryHisFilledQtyDetail({0}):acctType={1},acct={2},symbol={3},type={4},beginDate={5},endDate={6},status={7}",
                rv.nId, acctType, acct, symbol, type, beginDate, endDate, status));

            TS_Notify_t notify = delegate(IntPtr ptr)
            {
                int retCode = 0;
                String errinfo = "";
                retCode = CATSAPI_CSharp.CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out errinfo);
                rv.nRetCode = retCode;
                rv.sErrorMsg = errinfo;
                CATSBizManager.CATSBiz_loginfo(string.Format("Biz GYBBQueryHisFilledQtyDetail({0}) CB {1},{2}", rv.nId, retCode, errinfo));

                if (retCode == 0)
                {
                    // This Fetch variant ends in Result_Items, and the loop reads every row,
                    // unlike the total-quantity query, which takes only the first.
                    CATSAPI_CSharp.CATSAPI_Acc.CATSAPI_Fetch_GYBBQueryHisFilledQtyDetailResult_Items(bizManager.GetHandle());
                    while (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                    {
                        // A fresh object is created per row, so each list entry is independent of
                        // the others.
                        GYBBHisFilledQtyDetail resp = new GYBBHisFilledQtyDetail();
                        FillResponse(resp);
                        rv.retVal.Add(resp);
                    }
                }
                try
                {
                    pAnsCB(rv);
                }
                catch (Exception ex)
                {
                    CATSBizManager.CATSBiz_logerror(ex.ToString());
                }
            };

            if (CATSAPI_CSharp.CATSAPI_Acc.CATSAPI_Execute_GYBBQueryHisFilledQtyDetail(bizManager.GetHandle(), notify, new IntPtr(0)) != 0)
            {
                this.BizAfterExecCheck(ExceptionLevel.Normal);
            }
        }
        /// <summary> 2D信用额度申请
        /// 
        /// </summary>
        /// <param name="acctType">证券账户</param>
        /// <param name="acct">股东代码</param>
        /// <param name="currency">币种</param>
        /// <param name="finApplyQuota">融资申请额度</param>
        /// <param name="sloApplyQuota">融券申请额度</param>
        /// <param name="totalApplyQuota">合计申请额度</param>
        /// <param name="applyType">申请类型</param>
        /// <param name="remark">申请说明</param>
        /// <param name="pAnsCB">结果回调</param>
        /// <param name="arg">用户参数</param>
		public void CreditQuotaApply(string acctType, string acct, string currency, double finApplyQuota, double sloApplyQuota, double totalApplyQuota, string applyType, string remark, T_CatsBizNotify<string> pAnsCB, long arg)
        {

            BizBeforeExecCheck();
            CATSAPI_CSharp.CATSAPI_Acc.CATSAPI_Prepare_CreditQuotaApply(bizManager.GetHandle());

            bizManager.SetCatsAcct();
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acctType", acctType);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acct", acct);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "currency", currency);
            // The three quota amounts are formatted with double.ToString(), which uses the current
            // culture. For example, 1500.5 becomes "1500.5" under a dot decimal separator but
            // "1500,5" under a comma one. totalApplyQuota is sent as given, not computed from the
            // other two amounts.
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "finApplyQuota", finApplyQuota.ToString());
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "sloApplyQuota", sloApplyQuota.ToString());
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "totalApplyQuota", totalApplyQuota.ToString());
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "applyType", applyType);
            // remark is sent and logged verbatim, together with every other field of the
            // application.
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "remark", remark);

            long nSeqId = bizManager.GetNextSequence();

            CRetVal<string> rv = new CRetVal<string>();
            rv.nId = nSeqId;
            // retVal starts as an empty string. It becomes the serialNo of the first result row
            // only when retCode is 0 and a row exists, so an empty string means no serial number
            // was returned.
            rv.retVal = "";
            rv.arg = arg;

            CATSBizManager.CATSBiz_loginfo(string.Format("Biz CreditQuotaApply({0}):acctType={1},acct={2},currency={3},finApplyQuota={4},sloApplyQuota={5},totalApplyQuota={6},applyType={7},remark={8}",
                rv.nId, acctType, acct, currency, finApplyQuota, sloApplyQuota, totalApplyQuota, applyType, remark));

            TS_Notify_t notify = delegate(IntPtr ptr)
            {
                int retCode = 0;
                String errinfo = "";
                retCode = CATSAPI_CSharp.CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out errinfo);
                rv.nRetCode = retCode;
                rv.sErrorMsg = errinfo;
                CATSBizManager.CATSBiz_loginfo(string.Format("Biz CreditQuotaApply({0}) CB {1},{2}", rv.nId, retCode, errinfo));

                if (retCode == 0)
                {
                    // Fetch is called only on success. On a nonzero retCode the callback still
                    // fires, with the empty serial number and the error text.
                    CATSAPI_CSharp.CATSAPI_Acc.CATSAPI_Fetch_CreditQuotaApplyResult(bizManager.GetHandle());
                    if (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                    {
                        // GetRSString reads the serialNo field from the row that GetNext has just
                        // positioned the handle on.
                        rv.retVal = GetRSString(bizManager, "serialNo");
                    }
                }
                try
                {
                    pAnsCB(rv);
                }
                catch (Exception ex)
                {
                    CATSBizManager.CATSBiz_logerror(ex.ToString());
                }
            };

            if (CATSAPI_CSharp.CATSAPI_Acc.CATSAPI_Execute_CreditQuotaApply(bizManager.GetHandle(), notify, new IntPtr(0)) != 0)
            {
                this.BizAfterExecCheck(ExceptionLevel.Normal);
            }
        }
        /// <summary> 2D信用额度申请查询
        /// 
        /// </summary>
        /// <param name="acctType">证券账户</param>
        /// <param name="acct">股东代码</param>
        /// <param name="currency">币种</param>
        /// <param name="pAnsCB">结果回调</param>
        /// <param name="arg">用户参数</param>
		public void CreditQuotaApplyQuery(string acctType, string acct, string currency, T_CatsBizNotify<List<CreditQuotaApply>> pAnsCB, long arg)
        {

            BizBeforeExecCheck();
            CATSAPI_CSharp.CATSAPI_Acc.CATSAPI_Prepare_CreditQuotaApplyQuery(bizManager.GetHandle());

            bizManager.SetCatsAcct();
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acctType", acctType);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acct", acct);
            // Only the account type, account and currency filters are sent. There is no date or
            // status filter on this query.
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "currency", currency);

            long nSeqId = bizManager.GetNextSequence();

            CRetVal<List<CreditQuotaApply>> rv = new CRetVal<List<CreditQuotaApply>>();
            rv.nId = nSeqId;
            // The list exists before Execute, so on an error or when no rows come back the
            // callback receives an empty list rather than null.
            rv.retVal = new List<CreditQuotaApply>();
            rv.arg = arg;

            CATSBizManager.CATSBiz_loginfo(string.Format("Biz CreditQuotaApplyQuery({0}):acctType={1},acct={2},currency={3}",
                rv.nId, acctType, acct, currency));

            TS_Notify_t notify = delegate(IntPtr ptr)
            {
                int retCode = 0;
                String errinfo = "";
                retCode = CATSAPI_CSharp.CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out errinfo);
                rv.nRetCode = retCode;
                rv.sErrorMsg = errinfo;
                CATSBizManager.CATSBiz_loginfo(string.Format("Biz CreditQuotaApplyQuery({0}) CB {1},{2}", rv.nId, retCode, errinfo));

                if (retCode == 0)
                {
                    CATSAPI_CSharp.CATSAPI_Acc.CATSAPI_Fetch_CreditQuotaApplyQueryResult_Items(bizManager.GetHandle());
                    // Every row becomes one CreditQuotaApply item passed to FillResponse while the
                    // handle is on that row. No rows gives an empty list with nRetCode 0.
                    while (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                    {
                        CreditQuotaApply resp = new CreditQuotaApply();
                        FillResponse(resp);
                        rv.retVal.Add(resp);
                    }
                }
                try
                {
                    pAnsCB(rv);
                }
                catch (Exception ex)
                {
                    CATSBizManager.CATSBiz_logerror(ex.ToString());
                }
            };

            if (CATSAPI_CSharp.CATSAPI_Acc.CATSAPI_Execute_CreditQuotaApplyQuery(bizManager.GetHandle(), notify, new IntPtr(0)) != 0)
            {
                this.BizAfterExecCheck(ExceptionLevel.Normal);
            }
        }
        /// <summary> IPO数量查询
        /// 
        /// </summary>
        /// <param name="acctType">证券账户</param>
        /// <param name="acct">股东代码</param>
        /// <param name="exchange">交易所</param>
        /// <param name="pAnsCB">结果回调</param>
        /// <param name="arg">用户参数</param>
		public void IPOQtyQuery(string acctType, string acct, string exchange, T_CatsBizNotify<List<IPOQtyItem>> pAnsCB, long arg = 0)
        {

            BizBeforeExecCheck();
            CATSAPI_CSharp.CATSAPI_Acc.CATSAPI_Prepare_IPOQtyQuery(bizManager.GetHandle());

            bizManager.SetCatsAcct();
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acctType", acctType);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acct", acct);
            // exchange is passed through unchanged. As with SvrUserInfoCheck and
            // QueryNewSharesEquityQty, arg defaults to 0, so callers may omit it.
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "exchange", exchange);

            long nSeqId = bizManager.GetNextSequence();

            CRetVal<List<IPOQtyItem>> rv = new CRetVal<List<IPOQtyItem>>();
            rv.nId = nSeqId;
            // The list is assigned straight to rv.retVal, and the delegate below appends to it
            // through rv.
            rv.retVal = new List<IPOQtyItem>();
            rv.arg = arg;

            CATSBizManager.CATSBiz_loginfo(string.Format("Biz IPOQtyQuery({0}):acctType={1},acct={2},exchange={3}",
                rv.nId, acctType, acct, exchange));

            TS_Notify_t notify = delegate(IntPtr ptr)
            {
                int retCode = 0;
                String errinfo = "";
                retCode = CATSAPI_CSharp.CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out errinfo);
                rv.nRetCode = retCode;
                rv.sErrorMsg = errinfo;
                CATSBizManager.CATSBiz_loginfo(string.Format("Biz IPOQtyQuery({0}) CB {1},{2}", rv.nId, retCode, errinfo));

                // Rows are read only on a zero retCode. Otherwise the empty list goes to the
                // callback along with the error.
                if (retCode == 0)
                {
                    CATSAPI_CSharp.CATSAPI_Acc.CATSAPI_Fetch_IPOQtyQueryResult_Items(bizManager.GetHandle());
                    // The loop continues until GetNext returns nonzero, adding one IPOQtyItem per
                    // row in the order the rows come back.
                    while (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                    {
                        IPOQtyItem resp = new IPOQtyItem();
                        FillResponse(resp);
                        rv.retVal.Add(resp);
                    }
                }
                try
                {
                    pAnsCB(rv);
                }
                catch (Exception ex)
                {
                    CATSBizManager.CATSBiz_logerror(ex.ToString());
                }
            };

            if (CATSAPI_CSharp.CATSAPI_Acc.CATSAPI_Execute_IPOQtyQuery(bizManager.GetHandle(), notify, new IntPtr(0)) != 0)
            {
                this.BizAfterExecCheck(ExceptionLevel.Normal);
            }
        }
        /// <summary> 新股配股数量查询
        /// 
        /// </summary>
        /// <param name="acctType">证券账户</param>
        /// <param name="acct">股东代码</param>
        /// <param name="pAnsCB">结果回调</param>
        /// <param name="arg">用户参数</param>
		public void QueryNewSharesEquityQty(string acctType, string acct, T_CatsBizNotify<List<NewSharesEquityQtyItem>> pAnsCB, long arg = 0)
        {

            BizBeforeExecCheck();
            CATSAPI_CSharp.CATSAPI_Acc.CATSAPI_Prepare_QueryNewSharesEquityQty(bizManager.GetHandle());

            bizManager.SetCatsAcct();
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acctType", acctType);
            // Only the account type and account are sent. No exchange filter is set, and the
            // exchange is read back from each row instead.
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acct", acct);

            long nSeqId = bizManager.GetNextSequence();

            CRetVal<List<NewSharesEquityQtyItem>> rv = new CRetVal<List<NewSharesEquityQtyItem>>();
            rv.nId = nSeqId;
            // With no rows, or on error, the callback receives this empty list.
            rv.retVal = new List<NewSharesEquityQtyItem>();
            rv.arg = arg;

            CATSBizManager.CATSBiz_loginfo(string.Format("Biz QueryNewSharesEquityQty({0}):acctType={1},acct={2}",
                rv.nId, acctType, acct));

            TS_Notify_t notify = delegate(IntPtr ptr)
            {
                int retCode = 0;
                String errinfo = "";
                retCode = CATSAPI_CSharp.CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out errinfo);
                rv.nRetCode = retCode;
                rv.sErrorMsg = errinfo;
                CATSBizManager.CATSBiz_loginfo(string.Format("Biz QueryNewSharesEquityQty({0}) CB {1},{2}", rv.nId, retCode, errinfo));

                if (retCode == 0)
                {
                    // The Fetch call here ends in Result_Results, rather than the Result_Items
                    // used by the other list queries.
                    CATSAPI_CSharp.CATSAPI_Acc.CATSAPI_Fetch_QueryNewSharesEquityQtyResult_Results(bizManager.GetHandle());
                    while (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                    {
                        NewSharesEquityQtyItem resp = new NewSharesEquityQtyItem();
                        // Fields are read explicitly rather than through FillResponse. exchange is
                        // read as a string with GetRSString, and qty as an Int32 with GetRSInt32.
                        resp.exchange = GetRSString(bizManager, "exchange");
                        resp.qty = GetRSInt32(bizManager, "qty", 0);
                        rv.retVal.Add(resp);
                    }
                }
                try
                {
                    pAnsCB(rv);
                }
                catch (Exception ex)
                {
                    CATSBizManager.CATSBiz_logerror(ex.ToString());
                }
            };

            // As in every method here, Execute registers the delegate. A nonzero return goes to
            // BizAfterExecCheck with ExceptionLevel.Normal.
            if (CATSAPI_CSharp.CATSAPI_Acc.CATSAPI_Execute_QueryNewSharesEquityQty(bizManager.GetHandle(), notify, new IntPtr(0)) != 0)
            {
                this.BizAfterExecCheck(ExceptionLevel.Normal);
            }
        }
        #endregion
    }
}
