/*
 * Builds and sends account-level requests on the shared CATS API handle and turns each
 * asynchronous reply into a CRetVal that is handed to the caller's callback. The four query
 * methods share one pattern: a pre-execution check, Prepare, SetCatsAcct, request parameters, a
 * fresh sequence number, a CRetVal preloaded with that id, the caller's arg and an empty result,
 * then Execute with a lambda that reads the last error, steps through the result rows with GetNext
 * and calls the callback. CatsLogin follows the same flow without the pre-check or SetCatsAcct,
 * and on success stores the account, token and node on bizManager, filters sub-accounts,
 * initialises the account manager and marks the session logged in. A private container groups
 * positions and funds under one trade-account record per account type and account pair.
 */
using System.Collections.Generic;
using System.Linq;
using CATSAPI_CSharp;

namespace CATSBizManager_CSharp
{
    public partial class CCatsAcctManager:CATSBizBase
    {
        #region fields

        /// <summary>
        /// 期货公司类别,用于判断逐日盯市的客户号查询资金类型需要0--快速转换普通资金子账号（默认）
        /// </summary>
        static HashSet<string> comTypesFuture = new HashSet<string> { COM_TYPE_IF, COM_TYPE_CF, COM_TYPE_TF };

        #endregion

        /// <summary>
        /// Collects positions and funds into one CATSBizTradeAcctInfo per (acctType, acct) pair,
        /// creating the record the first time a pair is seen.
        /// </summary>
        private class CATSBizTradeAcctInfoContainer
        {
            /// <summary>
            /// Records are appended in first-seen order and the setter is private, so entries
            /// arrive only through GetTradeAcct; callers read the list after all appends are done.
            /// </summary>
            public List<CATSBizTradeAcctInfo> TradeAccts { get; private set; } = new List<CATSBizTradeAcctInfo>();

            /// <summary>
            /// Find-or-create lookup with a linear scan, so cost grows with the number of accounts;
            /// because creation happens only when no match exists, a pair never appears twice in
            /// TradeAccts.
            /// </summary>
            private CATSBizTradeAcctInfo GetTradeAcct(string acctType, string acct)
            {
                // Both keys use ordinal string equality, so "A1" and "a1" are different accounts,
                // and a null value matches only another null.
                var info = TradeAccts.FirstOrDefault(nt => nt.m_strAcctType == acctType && nt.m_strAcct == acct);
                if (info == null)
                {
                    // Only the two key fields are set here; every other field of the new record
                    // keeps its default until later appends fill its maps.
                    info = new CATSBizTradeAcctInfo();
                    info.m_strAcctType = acctType;
                    info.m_strAcct = acct;
                    TradeAccts.Add(info);
                }

                return info;
            }

            /// <summary>
            /// Stores through the indexer, so with a standard dictionary a repeated key replaces
            /// the earlier position for that account instead of adding a second entry.
            /// </summary>
            public void AppendPos(string acctType, string acct, string key, CATSBizTradeAcctPosition pos)
            {
                GetTradeAcct(acctType, acct).m_mPositionInfo[key] = pos;
            }

            /// <summary>
            /// Same find-or-create path as AppendPos, but writes into the fund map; position and
            /// fund keys live in separate maps and cannot collide.
            /// </summary>
            public void AppendFund(string acctType, string acct, string key, CATSBizTradeAcctFund fund)
            {
                GetTradeAcct(acctType, acct).m_mFundInfo[key] = fund;
            }
        }

        /// <summary>
        /// Queries the contract information.
        /// </summary>
        /// <param name="acctType">Type of the acct.</param>
        /// <param name="acct">The acct.</param>
        /// <param name="pAnsCB">The p ans cb.</param>
        /// <param name="arg">The arg.</param>
        public void QueryContractInfo(string acctType, string acct, T_CatsBizNotify<List<ContractInfo>> pAnsCB, long arg)
    {
        // Runs before anything is written to the handle, so a failed check stops the request
        // before Prepare starts it.
        BizBeforeExecCheck();
            // Prepare begins a new request on the shared handle; SetCatsAcct and the SetParam
            // calls after it attach to this request, so they must follow it.
            CATSAPI_Acc.CATSAPI_Prepare_QueryContractInfo(bizManager.GetHandle());
            bizManager.SetCatsAcct();
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acctType", acctType);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acct", acct);

        // The sequence number is reserved before Execute so the same id appears in the request
        // log, the callback log and retVal.nId, letting a caller match a reply to its call.
        long Seq = bizManager.GetNextSequence();

        CRetVal<List<ContractInfo>> retVal = new CRetVal<List<ContractInfo>>();
        retVal.nId = Seq;
        // Preloading an empty list means the callback always receives a non-null list, even when
        // the call fails or returns no rows.
        retVal.retVal = new List<ContractInfo>();
        retVal.arg = arg;
            CATSBizManager.CATSBiz_loginfo("Biz QueryContractInfo("+retVal.nId+"):acctType=" + acctType + ",acct=" + acct);
            // The lambda captures retVal and fills it when the reply arrives; the method itself
            // returns without waiting, and a nonzero Execute result triggers the after-exec check
            // with level Normal.
            if (CATSAPI_Acc.CATSAPI_Execute_QueryContractInfo(bizManager.GetHandle(), (nptr) =>
            {
                int nApiRetCode = 0;
                string sErrorMsg = "";
                // The reply status is read first; nRetCode and sErrorMsg are copied into retVal
                // before any parsing, so the caller sees them even if no rows follow.
                nApiRetCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);
                retVal.nRetCode = nApiRetCode;
                retVal.sErrorMsg = sErrorMsg;
                CATSBizManager.CATSBiz_loginfo("Biz QueryContractInfo("+ retVal.nId+") CB "+nApiRetCode+","+sErrorMsg);

                // On a nonzero code, parsing is skipped and the callback still runs, receiving the
                // error code, its message and the empty list.
                if (nApiRetCode == 0)
                {
                    CATSAPI_Acc.CATSAPI_Fetch_QueryContractInfoResult(bizManager.GetHandle());
                    // The second Fetch moves the cursor onto the nested ContractInfo rows, so the
                    // loop below reads contract records rather than the top-level result row.
                    CATSAPI_Acc.CATSAPI_Fetch_QueryContractInfoResult_ContractInfo(bizManager.GetHandle());

                    // GetNext returns 0 while a row is available; each row becomes one
                    // ContractInfo, and zero rows leave the list empty.
                    while (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                    {
                        ContractInfo result = new ContractInfo();

                        // Every field, including quotas such as finMaxQuota and dates such as
                        // beginDate, is kept as the string the server sent; any numeric or date
                        // conversion is left to the caller.
                        result.contractId = GetRSString(bizManager, "contractId");

                        result.branchNo = GetRSString(bizManager, "branchNo");

                        result.clientId = GetRSString(bizManager, "clientId");

                        result.fundAcct = GetRSString(bizManager, "fundAcct");

                        result.crdtintMode = GetRSString(bizManager, "crdtintMode");

                        result.settpayMode = GetRSString(bizManager, "settpayMode");

                        result.crdtFareStr = GetRSString(bizManager, "crdtFareStr");

                        result.contractRights = GetRSString(bizManager, "contractRights");

                        result.finMaxQuota = GetRSString(bizManager, "finMaxQuota");

                        result.sloMaxQuota = GetRSString(bizManager, "sloMaxQuota");

                        result.totalMaxQuota = GetRSString(bizManager, "totalMaxQuota");

                        result.papercontId = GetRSString(bizManager, "papercontId");

                        result.compactTerm = GetRSString(bizManager, "compactTerm");

                        result.beginDate = GetRSString(bizManager, "beginDate");

                        result.endDate = GetRSString(bizManager, "endDate");

                        result.cashgroupNo = GetRSString(bizManager, "cashgroupNo");

                        result.clientcrId = GetRSString(bizManager, "clientcrId");

                        result.contractStatus = GetRSString(bizManager, "contractStatus");

                        result.autoInterestMode = GetRSString(bizManager, "autoInterestMode");

                        result.autoInterestCycle = GetRSString(bizManager, "autoInterestCycle");

                        retVal.retVal.Add(result);
                }
            }
            // An exception thrown by the caller's callback is logged and does not escape into the
            // API's callback invocation.
            try
            {
                pAnsCB(retVal);
            }
            catch (System.Exception e)
            {
                CATSBizManager.CATSBiz_logerror(e.ToString());
            }
                    return;
            }, System.IntPtr.Zero) != 0)
                BizAfterExecCheck(ExceptionLevel.Normal);

        return;
    }

        /// <summary>
        /// Single-record counterpart of QueryContractInfo: it reads at most one row and takes each
        /// field directly with GetCStrField under snake_case names.
        /// </summary>
        public void ClientContractInfoQuery(string acctType, string acct, T_CatsBizNotify<ClientContractInfo> pAnsCB, long arg)
        {
            BizBeforeExecCheck();
            CATSAPI_Acc.CATSAPI_Prepare_ClientContractInfoQuery(bizManager.GetHandle());
            bizManager.SetCatsAcct();
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acctType", acctType);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acct", acct);

            long Seq = bizManager.GetNextSequence();

            CRetVal<ClientContractInfo> retVal = new CRetVal<ClientContractInfo>();
            retVal.nId = Seq;
            // A default ClientContractInfo is preset so the callback gets a non-null object when
            // the call fails or returns no row; a parsed row replaces it below.
            retVal.retVal = new ClientContractInfo();
            retVal.arg = arg;
            CATSBizManager.CATSBiz_loginfo("Biz ClientContractInfoQuery(" + retVal.nId + "):acctType=" + acctType + ",acct=" + acct);
            if (CATSAPI_Acc.CATSAPI_Execute_ClientContractInfoQuery(bizManager.GetHandle(), (nptr) =>
            {
                int nApiRetCode = 0;
                string sErrorMsg = "";
                nApiRetCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);
                retVal.nRetCode = nApiRetCode;
                retVal.sErrorMsg = sErrorMsg;
                CATSBizManager.CATSBiz_loginfo("Biz ClientContractInfoQuery(" + retVal.nId + ") CB " + nApiRetCode + "," + sErrorMsg);

                if (nApiRetCode == 0)
                {
                    // Only the top-level result is fetched here; no nested set is opened before
                    // reading the fields.
                    CATSAPI_Acc.CATSAPI_Fetch_ClientContractInfoQueryResult(bizManager.GetHandle());

                    // An if rather than a loop, so only the first row is read and any further rows
                    // are ignored.
                    if (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                    {
                        ClientContractInfo result = new ClientContractInfo();

                        // These key strings must match the server's snake_case field names
                        // exactly; a key that does not match fills nothing useful into its field.
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "contract_id", out result.contractId);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "contract_quota", out result.contractQuota);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "fin_quota", out result.finQuota);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "shts_quota", out result.shtsQuota);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "intr_finish_model", out result.intrFinishModel);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "contract_end_date", out result.contractEndDate);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "branch_no", out result.branchNo);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "crdt_level", out result.crdtLevel);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "begin_date", out result.beginDate);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "fin_rate", out result.finRate);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "shts_rate", out result.shtsRate);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "crdt_flag", out result.crdtFlag);

                        retVal.retVal = result;

                        // Logs every parsed field at info level for tracing each contract reply.
                        CATSBizManager.CATSBiz_loginfo("Biz ClientContractInfoQuery result contract_id=" + result.contractId +
                            ",contract_quota=" + result.contractQuota +
                            ",fin_quota=" + result.finQuota +
                            ",shts_quota=" + result.shtsQuota +
                            ",intr_finish_model=" + result.intrFinishModel +
                            ",contract_end_date=" + result.contractEndDate +
                            "branch_no=" + result.branchNo +
                            ",crdt_level=" + result.crdtLevel +
                            ",begin_date=" + result.beginDate +
                            ",fin_rate=" + result.finRate +
                            ",shts_rate=" + result.shtsRate +
                            ",crdt_flag=" + result.crdtFlag);
                    }
                }
                // As in the other queries, a callback exception is caught and logged rather than
                // passed back to the API.
                try
                {
                    pAnsCB(retVal);
                }
                catch (System.Exception e)
                {
                    CATSBizManager.CATSBiz_logerror(e.ToString());
                }
                return;
            }, System.IntPtr.Zero) != 0)
                BizAfterExecCheck(ExceptionLevel.Normal);

            return;
        }
        /// <summary>
        /// Passes msgFlag by reference straight to the API and returns its result unchanged; no
        /// pre-check, sequence or callback is involved.
        /// </summary>
        public int GetEncodingType(ref int msgFlag)
        {
            return CATSAPI.CATSAPI_GetEncodingType(bizManager.GetHandle(), ref msgFlag);
        }

        /// <summary>
        /// 查询主柜信息
        /// </summary>
        /// <param name="acctType">账户类型</param>
        /// <param name="acct">账号</param>
        /// <param name="pAnsCB">回调函数</param>
        /// <param name="arg">透传数据</param>
        public void QueryMainCounterInfo(string acctType, string acct, T_CatsBizNotify<CounterInfo> pAnsCB, long arg)
        {
            BizBeforeExecCheck();

            CATSAPI_Acc.CATSAPI_Prepare_MainCounterInfoQuery(bizManager.GetHandle());
            bizManager.SetCatsAcct();
            // Null arguments are sent and logged as empty strings, which keeps a null from
            // reaching SetParam here.
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acctType", acctType ?? string.Empty);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acct", acct ?? string.Empty);

            long Seq = bizManager.GetNextSequence();

            var retVal = new CRetVal<CounterInfo>();
            retVal.nId = Seq;
            retVal.arg = arg;
            // The loop below calls Add on counterInfo, so this relies on CounterInfo creating that
            // list itself.
            retVal.retVal = new CounterInfo();

            CATSBizManager.CATSBiz_loginfo("Biz QueryMainCounterInfo(" + retVal.nId + "):acctType=" + (acctType ?? string.Empty) + ",acct=" + (acct ?? string.Empty) );
            if (CATSAPI_Acc.CATSAPI_Execute_MainCounterInfoQuery(bizManager.GetHandle(), (nptr) =>
            {
                int nApiRetCode = 0;
                string sErrorMsg = "";
                nApiRetCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);
                retVal.nRetCode = nApiRetCode;
                retVal.sErrorMsg = sErrorMsg;
                CATSBizManager.CATSBiz_loginfo("Biz QueryMainCounterInfo("+retVal.nId+") CB "+nApiRetCode+","+sErrorMsg);

                if (nApiRetCode == 0)
                {
                    CATSAPI_Acc.CATSAPI_Fetch_MainCounterInfoQueryResult(bizManager.GetHandle());
                    // The first top-level row carries counterName; the nested counter values are
                    // fetched only if that row exists.
                    if (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                    {
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "counterName", out retVal.retVal.counterName);
                        // counterName must be read before this Fetch, because after it the cursor
                        // points at the nested value rows instead of the top-level row.
                        CATSAPI_Acc.CATSAPI_Fetch_MainCounterInfoQueryResult_CounterInfo(bizManager.GetHandle());
                        // Each nested row contributes its "value" string, appended in the order
                        // the server returns them.
                        while (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                        {
                            string sVal;
                            CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "value", out sVal);
                            retVal.retVal.counterInfo.Add(sVal);
                        }
                    }
                }
                try
                {
                    pAnsCB(retVal);
                }
                catch (System.Exception e)
                {
                    CATSBizManager.CATSBiz_logerror(e.ToString());
                }
                return;
            }, System.IntPtr.Zero) != 0)
                BizAfterExecCheck(ExceptionLevel.Normal);
    }

    /// <summary>
    /// 查询可用资金(可取资金)
    /// </summary>
    /// <param name="acctType">账户类型</param>
    /// <param name="acct">账号</param>
    /// <param name="pAnsCB">回调函数</param>
    /// <param name="arg">透传数据</param>
    public void QueryTransferAmount(string acctType, string acct, T_CatsBizNotify<List<SYTAVOAvailableFunds>> pAnsCB, long arg = 0)
    {
        // Same flow as QueryMainCounterInfo; arg defaults to 0 when the caller omits it.
        BizBeforeExecCheck();

        CATSAPI_Acc.CATSAPI_Prepare_QueryTransferAmountRequest(bizManager.GetHandle());
        bizManager.SetCatsAcct();
        // Null account type or account is sent as an empty string rather than null.
        CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acctType", acctType ?? string.Empty);
        CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acct", acct ?? string.Empty);

        long Seq = bizManager.GetNextSequence();

        var retVal = new CRetVal<List<SYTAVOAvailableFunds>>();
        retVal.nId = Seq;
        retVal.arg = arg;
        retVal.retVal = new List<SYTAVOAvailableFunds>();

        CATSBizManager.CATSBiz_loginfo("Biz QueryTransferAmount(" + retVal.nId + "):acctType=" + (acctType ?? string.Empty) + ",acct=" + (acct ?? string.Empty));
        if (CATSAPI_Acc.CATSAPI_Execute_QueryTransferAmountRequest(bizManager.GetHandle(), (nptr) =>
        {
            int nApiRetCode = 0;
            string sErrorMsg = "";
            nApiRetCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);
            retVal.nRetCode = nApiRetCode;
            retVal.sErrorMsg = sErrorMsg;
            CATSBizManager.CATSBiz_loginfo("Biz QueryTransferAmount(" + retVal.nId + ") CB " + nApiRetCode + "," + sErrorMsg);

            if (nApiRetCode == 0)
            {
                CATSAPI_Acc.CATSAPI_Fetch_QueryTransferAmountRequestResult(bizManager.GetHandle());
                // The nested Funds rows are opened only when a top-level row exists; without one,
                // the callback gets an empty list.
                if (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                {
                    CATSAPI_Acc.CATSAPI_Fetch_QueryTransferAmountRequestResult_Funds(bizManager.GetHandle());
                    while (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                    {
                        // The local variable names do not follow the fields they hold; the key
                        // strings decide the mapping: enabledBalance to EnabledBalance, moneyType
                        // to MoneyType, extAcct to ExtAcct, fundAcct to FundAcct.
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "enabledBalance", out string sVal);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "moneyType", out string sProp);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "extAcct", out string sBizBranchNo);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "fundAcct", out string sBizCode);
                        // One entry per fund row, with all values kept as strings; a balance such
                        // as "1000.00" is not parsed here.
                        var value = new SYTAVOAvailableFunds() { EnabledBalance = sVal, MoneyType = sProp, ExtAcct = sBizBranchNo, FundAcct = sBizCode };
                        retVal.retVal.Add(value);
                    }
                }
            }
            // A failing callback is logged, and the lambda still returns normally to the API.
            try
            {
                pAnsCB(retVal);
            }
            catch (System.Exception e)
            {
                CATSBizManager.CATSBiz_logerror(e.ToString());
            }
            return;
        }, System.IntPtr.Zero) != 0)
            BizAfterExecCheck(ExceptionLevel.Normal);
    }
                    /// <summary>
                    /// Sends the login request and returns its sequence number as an int, which a
                    /// caller can match against retVal.nId in the reply; unlike the query methods
                    /// it runs no pre-check and calls no SetCatsAcct before sending.
                    /// </summary>
                    public int CatsLogin(string sClientAccs, string sClientAccType,string sPassword, string sPasswordType,
        string sCheckImg,string sCheckImgId,string versionCode,ushort channelType, T_CatsBizNotify<CATSBizCatsAcctInfo> rspCallBack, int groupId = 0,ushort exClientNum = 0)
        {
            CATSAPI_Acc.CATSAPI_Prepare_CatsLogin(bizManager.GetHandle());
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "syncFlag", "1"); // 为保证登录后其它请求可以正确操作，采用同步查询子账号
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "clientAccs", sClientAccs);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "clientAccType", sClientAccType);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "clientAccTypeName", "普通登录名");//accountId表示随便输入一个物理账户可登录，其他账户值表示指定的物理账户可登录
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "password", sPassword);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "passwordType", sPasswordType);//password_type:0明文;1md5_32定长
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "checkImg", sCheckImg);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "checkImgId", sCheckImgId);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "versionCode", versionCode);
            // The last-login, device and flag parameters below are the same constants on every
            // call; of the remaining parameters only channelType, on the last line, comes from the
            // arguments.
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "lastLoginHdSerialNo", "6081801074G720168444");
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "secondPassword", "");
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "secondPasswordType", "0");
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "lastLoginIpAddr", "127.0.0.1");
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "lastLoginPhyAddr", "");
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "lastLoginInternetIpAddr", "127.0.0.1");
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "loginType", "1");
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "confirmFlag", "0");
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "muatualFlag", "1");
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "macAddr", "");
            // The ushort channel type is sent as its decimal string, for example 3 becomes "3".
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "channelType", channelType.ToString());

            long Seq = bizManager.GetNextSequence();

            CRetVal<CATSBizCatsAcctInfo> retVal = new CRetVal<CATSBizCatsAcctInfo>();
            retVal.nId = Seq;

            CATSBizManager.CATSBiz_loginfo("Biz CatsLogin(" + retVal.nId + "):accs=" + sClientAccs + ",type=" + sClientAccType + ",passwordtype=" + sPasswordType);

            CATSBizCatsAcctInfo catsAcctInfo = new CATSBizCatsAcctInfo();
            // The callback writes into this same catsAcctInfo object, so retVal.retVal already
            // references the object it fills in.
            retVal.retVal = catsAcctInfo;
            // BizAfterExecCheck runs only when Execute returns nonzero.
            if (CATSAPI_Acc.CATSAPI_Execute_CatsLogin(bizManager.GetHandle(), ( x ) =>
            {
                int nApiRetCode = 0;
                string sErrorMsg = "";
                // Unlike the query methods, the code and message are copied into retVal only at
                // the end of the callback, just before rspCallBack.
                nApiRetCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);
                CATSBizManager.CATSBiz_loginfo("Biz CatsLogin(" + retVal.nId + ") CB " + nApiRetCode + "," + sErrorMsg);

                if (nApiRetCode == 0)
                {
                    CATSAPI_Acc.CATSAPI_Fetch_CatsLoginResult(bizManager.GetHandle());
                    // Only the first login row is read; if none exists, catsAcctInfo stays empty,
                    // the session fields are left unchanged and the session is not marked logged
                    // in.
                    if (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                    {
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "catsAcct", out catsAcctInfo.m_sCatsAcct);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "clientName", out catsAcctInfo.m_sClientName);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "clientType", out catsAcctInfo.m_sClientType);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "certType", out catsAcctInfo.m_sCertType);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "certNo", out catsAcctInfo.m_sCertNo);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "catsToken", out catsAcctInfo.m_sCatsToken);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "loginType", out catsAcctInfo.m_sLoginType);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "question", out catsAcctInfo.m_sQuestion);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "mobile", out catsAcctInfo.m_sMobile);

                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "version", out catsAcctInfo.m_sVersion);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "managerId", out catsAcctInfo.m_sManagerId);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "branch", out catsAcctInfo.m_sBranch);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "serviceLine", out catsAcctInfo.m_sServiceLine);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "branchManager", out catsAcctInfo.m_sBranchManager);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "orgOrPerson", out catsAcctInfo.m_sOrgOrPerson);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "serviceStation", out catsAcctInfo.m_sServiceStation);

                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "lastLoginTime", out catsAcctInfo.m_sLastLoginTime);
                        // loginTimes is the only integer read here, written in place through the
                        // ref argument.
                        CATSAPI.CATSAPI_GetIntField(bizManager.GetHandle(), "loginTimes", ref catsAcctInfo.m_dLoginTimes);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "remind", out catsAcctInfo.m_sRemind);

                        string v2 = "false";
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "mustModifyPassword", out v2);
                        // Case-insensitive match against "true": "TRUE" or "True" set the flag,
                        // while "1", an empty string or a null value leave it false.
                        catsAcctInfo.m_bMustModifyPassword = (string.Compare(v2, "true", true) == 0);

                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "lastLoginIpAddr", out catsAcctInfo.m_sLastLoginIPAddr);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "lastLoginInternetIpAddr", out catsAcctInfo.m_sLastLoginInternetIPAddr);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "lastLoginPHyAddr", out catsAcctInfo.m_sLastLoginPhyAddr);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "lastLoginHdSerialNo", out catsAcctInfo.m_sLastLoginHdSerialNo);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "serverTime", out catsAcctInfo.m_sServerTime);
                        // The local clock is stamped as 17 digits (year, month, day, hour, minute,
                        // second, millisecond) next to serverTime, so both times can be compared.
                        catsAcctInfo.m_sLocalTime = System.DateTime.Now.ToString("yyyyMMddHHmmssfff");

                        CATSAPI.logdebug("cats account:{0} clientName:{1} clientType:{2} certType:{3} certNo:{4} logintype:{5} question:{6} mobile:{7}",
                           catsAcctInfo.m_sCatsAcct,
                           catsAcctInfo.m_sClientName,
                           catsAcctInfo.m_sClientType,
                           catsAcctInfo.m_sCertType,
                           catsAcctInfo.m_sCertNo,
                           catsAcctInfo.m_sLoginType,
                           catsAcctInfo.m_sQuestion,
                           catsAcctInfo.m_sMobile
                           );

                        // The account, token and node are stored on the shared bizManager, so they
                        // outlive this callback; this happens before the sub-accounts are parsed
                        // and before the session is marked logged in.
                        bizManager.g_CatsAcct = catsAcctInfo.m_sCatsAcct;
                        bizManager.g_CatsToken = catsAcctInfo.m_sCatsToken;
                        bizManager.g_NodeId = catsAcctInfo.m_sServiceStation;


                        // The sub-account set is fetched only after all top-level fields are read,
                        // because this Fetch moves the cursor to the sub-account rows.
                        CATSAPI_Acc.CATSAPI_Fetch_CatsSubAccResult(bizManager.GetHandle());
                        while (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                        {
                            CATSBizTradeAcctInfo subAcct = new CATSBizTradeAcctInfo();
                            CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "acctType", out subAcct.m_strAcctType);
                            CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "acct", out subAcct.m_strAcct);
                            CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "productId", out subAcct.m_strProdctId);
                            CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "branchName", out subAcct.m_strBranchName);
                            CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "name", out subAcct.m_strName);
                            CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "mainFlag", out subAcct.m_strMainFlag);
                            CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "remark", out subAcct.m_strRemark);

                            CATSAPI.logdebug("subAcct:acctType:{0}, acct:{1}",
                                subAcct.m_strAcctType, subAcct.m_strAcct);
                            // A sub-account is dropped only when the client type is "4" and
                            // IsGWG50Acct accepts its type; for example, with client type "1"
                            // every sub-account is kept.
                            if (catsAcctInfo.m_sClientType != "4" || !IsGWG50Acct(subAcct.m_strAcctType))
                            {
                                catsAcctInfo.vSubAccts.Add(subAcct);

                                // Credit sub-accounts also get a credit fund entry holding only
                                // the account and its type; the other fund fields keep their
                                // defaults.
                                if (IsCreditAcct(subAcct.m_strAcctType))
                                {
                                    CATSBizCreditAcctFund creditFund = new CATSBizCreditAcctFund();
                                    creditFund.m_strFundAcct = subAcct.m_strAcct;
                                    creditFund.m_strAcctType = subAcct.m_strAcctType;
                                    catsAcctInfo.vCreditAccts.Add(creditFund);
                                }
                            }
                        }


                        // The account manager is initialised only after the full sub-account list
                        // is built, and only then is the login flagged, so work started by the
                        // login flag sees the complete account.
                        bizManager.GetCatsAcctManager().InitCatsAcctInfo(catsAcctInfo);
                        bizManager.CATSLogined(true);
                    }
                }
                // On failure these carry the server's code and message; on success they carry a
                // zero code alongside the filled account info.
                retVal.nRetCode = nApiRetCode;
                retVal.sErrorMsg = sErrorMsg;
                // rspCallBack is invoked directly, without the try/catch used by the query
                // methods.
                rspCallBack(retVal);
                return;
            }, System.IntPtr.Zero) != 0)
                BizAfterExecCheck(ExceptionLevel.Normal);
            // The reserved sequence number is returned right after the request is sent; the reply
            // may arrive later through rspCallBack.
            return (int)Seq;
        }
        
    }
}
