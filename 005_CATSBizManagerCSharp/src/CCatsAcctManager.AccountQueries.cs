/*
 * Wraps a set of account-level CATSAPI operations (tradeable symbol list, position clearing,
 * password change, pending interest-and-fee lookup, fund overview, whitelist reloads, account,
 * token and consultant lookups) as methods that each deliver a CRetVal to a caller-supplied notify
 * delegate. Every method follows one sequence on the shared handle from bizManager:
 * BizBeforeExecCheck, Prepare, SetCatsAcct, SetParam calls, a new sequence id, a pre-filled
 * CRetVal, a log line, then Execute with a callback lambda. The callback reads the handle's last
 * error, fills retVal from the result set only when that code is zero, and hands oRet to the
 * delegate inside a try/catch that logs delegate exceptions. When Execute returns nonzero,
 * BizAfterExecCheck(ExceptionLevel.Normal) runs.
 */
using System;
using System.Collections.Generic;
using CATSAPI_CSharp;

namespace CATSBizManager_CSharp
{
    public partial class CCatsAcctManager : CATSBizBase
    {
        /// <summary>
        /// LGT可交易现货列表查询
        /// 参见：
        /// 委托业务/JAVA/altaliaTradeableSymbolList.do
        /// 委托业务/JAVA/altaliaTradeableSymbolList.json
        /// </summary>
        /// <param name="pAnsCB"></param>
        /// <param name="arg"></param>
        public void QueryALTALIATradeableSymbolList(T_CatsBizNotify<List<string>> pAnsCB,
            long arg = 0)
        {
            // Runs before anything touches the handle, as it does in every method here. The
            // Prepare call below must come first because each later SetParam, Execute, Fetch and
            // GetNext call works on that same handle.
            BizBeforeExecCheck();
            /*Begin:CATSAPI*/
            CATSAPI_Acc.CATSAPI_Prepare_QueryALTALIATradeableSymbolList(bizManager.GetHandle());
            // SetCatsAcct runs right after Prepare in every method, and before any SetParam call.
            // This method sets no request parameters.
            bizManager.SetCatsAcct();
            /*End:CATSAPI*/
            long nSeq = bizManager.GetNextSequence();
            /*补充你的额外的回调数据 Begin*/
            CRetVal<List<string>> oRet = new CRetVal<List<string>>();
            // The sequence id is stored in nId, and both log lines print it, so a request's log
            // entry can be matched with its callback's entry. The value comes from bizManager and
            // is not sent to CATSAPI.
            oRet.nId = nSeq;
            // retVal starts as an empty list, not null. A failed call, or a success with no symbol
            // rows, therefore reaches the delegate with Count == 0.
            oRet.retVal = new List<string>();
            // arg is never read here. It is carried unchanged in oRet so the caller gets back
            // whatever value it passed, 0 by default.
            oRet.arg = arg;
            /*补充你的额外的回调数据 End*/
            CATSBizManager.CATSBiz_loginfo(string.Format("Biz QueryALTALIATradeableSymbolList({0})",
                oRet.nId));
            // The lambda captures oRet, so the object built above is the one the delegate
            // receives. Its parameter x is not used. The trailing 0 is passed through to CATSAPI
            // as given.
            if (0 != CATSAPI_Acc.CATSAPI_Execute_QueryALTALIATradeableSymbolList(bizManager.GetHandle(), (x)=>
            {
                int nRetCode = 0;
                string sErrorMsg = "";
                // The callback gets its outcome from the handle's last error, not from its own
                // argument. Zero means success, and any other code skips result parsing while
                // still reaching the delegate with the code and message set.
                nRetCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);
                oRet.nRetCode = nRetCode;
                oRet.sErrorMsg = sErrorMsg;
                /*补充你的额外的错误信息输出处理 Begin*/
                CATSBizManager.CATSBiz_loginfo(string.Format("Biz QueryALTALIATradeableSymbolList({0}) CB {1},{2}",
                    oRet.nId, nRetCode, sErrorMsg));
                /*补充你的额外的错误信息输出处理 End*/
                if (nRetCode == 0)
                {
                    /*参见CATSAPI里面资料填写Begin*/
                    /*Begin:CATSAPI*/
                    CATSAPI_Acc.CATSAPI_Fetch_QueryALTALIATradeableSymbolListResult(bizManager.GetHandle());
                    // The first Fetch selects the overall result, and this second call selects its
                    // Symbols rows. The GetNext loop below then walks those rows.
                    CATSAPI_Acc.CATSAPI_Fetch_QueryALTALIATradeableSymbolListResult_Symbols(bizManager.GetHandle());
                    // GetNext returns 0 while a row is available. Example: three symbol rows give
                    // three passes and three entries, in the order CATSAPI returns them.
                    while (0 == CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()))
                    {
                        // Each row is read through its "value" field. The string is added as-is,
                        // with no trimming and no duplicate check.
                        string sStockCode = GetRSString(bizManager, "value");
                        oRet.retVal.Add(sStockCode);
                    }
                    /*End:CATSAPI*/
                    /*参见CATSAPI里面资料填写End*/
                }
                // The delegate call is wrapped so that an exception thrown by caller code is
                // logged through CATSBiz_logerror instead of escaping the CATSAPI callback.
                try
                {
                    pAnsCB(oRet);
                }
                catch (Exception eCB)
                {
                    CATSBizManager.CATSBiz_logerror(eCB.ToString());
                }
            }, 0))
            {
                // BizAfterExecCheck runs only when Execute returns nonzero, and it gets
                // ExceptionLevel.Normal. On a zero return nothing more happens here, and the
                // result arrives only through the lambda.
                BizAfterExecCheck(ExceptionLevel.Normal);
            }
        }

        /// <summary>
        /// 清除交易账户委托余额
        /// </summary>
        /// <param name="acctType">登录账户类型</param>
        /// <param name="acct">具体账户</param>
        /// <param name="pAnsCB"></param>
        /// <param name="arg"></param>
        public void ClearTradeAcctPosition(string acctType,
            string acct,
            T_CatsBizNotify<int> pAnsCB,
            long arg)
        {
            // Clears a trade account's position. The account is picked by the acctType and acct
            // strings, which are passed to CATSAPI unchanged.
            BizBeforeExecCheck();
            /*Begin:CATSAPI*/
            CATSAPI_Acc.CATSAPI_Prepare_ClearTradeAcctPosition(bizManager.GetHandle());
            bizManager.SetCatsAcct();
            // The key names "acctType" and "acct" must match what the Prepare call expects. The
            // password method below, for example, sends the account under "fundAcct" instead.
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acctType", acctType);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acct", acct);
            /*End:CATSAPI*/
            long nSeq = bizManager.GetNextSequence();
            /*补充你的额外的回调数据 Begin*/
            CRetVal<int> oRet = new CRetVal<int>();
            oRet.nId = nSeq;
            // retVal is a fixed 0 that the callback never changes. Callers should read nRetCode
            // and sErrorMsg for the outcome.
            oRet.retVal = 0;
            oRet.arg = arg;
            /*补充你的额外的回调数据 End*/
            CATSBizManager.CATSBiz_loginfo(string.Format("Biz ClearTradeAcctPosition({0}):acctType={1},acct={2}",
                oRet.nId,acctType,acct));
            // Same callback shape as the symbol query. On success the callback only calls Fetch on
            // the result and reads no fields, so oRet carries just the error code and message.
            if (0 != CATSAPI_Acc.CATSAPI_Execute_ClearTradeAcctPosition(bizManager.GetHandle(), (x)=>
            {
                int nRetCode = 0;
                string sErrorMsg = "";
                nRetCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);
                oRet.nRetCode = nRetCode;
                oRet.sErrorMsg = sErrorMsg;
                /*补充你的额外的错误信息输出处理 Begin*/
                CATSBizManager.CATSBiz_loginfo(string.Format("Biz ClearTradeAcctPosition({0}) CB {1},{2}",
                    oRet.nId, nRetCode, sErrorMsg));
                /*补充你的额外的错误信息输出处理 End*/
                if (nRetCode == 0)
                {
                    /*参见CATSAPI里面资料填写Begin*/
                    /*Begin:CATSAPI*/
                    CATSAPI_Acc.CATSAPI_Fetch_ClearTradeAcctPositionResult(bizManager.GetHandle());
                    /*End:CATSAPI*/
                    /*参见CATSAPI里面资料填写End*/
                }
                try
                {
                    // The delegate is called on both success and failure, so callers must check
                    // nRetCode before treating the clear as done.
                    pAnsCB(oRet);
                }
                catch (Exception eCB)
                {
                    CATSBizManager.CATSBiz_logerror(eCB.ToString());
                }
            }, 0))
            {
                BizAfterExecCheck(ExceptionLevel.Normal);
            }
        }

        /// <summary>
        /// 交易账户修改密码
        /// 参见：
        /// NodeJS:客户端委托/NodeJS/presetPass.js
        /// 委托业务/JAVA/tradeAcctPwdChange.do
        /// 委托业务/JAVA/tradeAcctPwdChange.json
        /// </summary>
        /// <param name="acctType">资金账号类型</param>
        /// <param name="acct">具体资金账号</param>
        /// <param name="oldPwd">原密码</param>
        /// <param name="newPwd">新密码</param>
        /// <param name="pAnsCB"></param>
        /// <param name="arg"></param>
        public void ChangeTradeAcctPwd(string acctType,
            string acct,
            string oldPwd,
            string newPwd,
            T_CatsBizNotify<int> pAnsCB,
            long arg = 0)
        {
            // Changes a trade account's password. The log line below records acctType and acct but
            // leaves out both password arguments.
            BizBeforeExecCheck();
            /*Begin:CATSAPI*/
            CATSAPI_Acc.CATSAPI_Prepare_ChangeTradeAcctPwd(bizManager.GetHandle());
            bizManager.SetCatsAcct();
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acctType", acctType);
            // Here the account is sent under "fundAcct", not "acct", unlike the other
            // account-scoped methods in this class.
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "fundAcct", acct);
            // newPwd and oldPwd go straight into the "newPwdbs64" and "oldPwdbs64" keys with no
            // conversion. Callers must supply them already in whatever form those keys expect.
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "newPwdbs64", newPwd);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "oldPwdbs64", oldPwd);
            /*End:CATSAPI*/
            long nSeq = bizManager.GetNextSequence();
            /*补充你的额外的回调数据 Begin*/
            CRetVal<int> oRet = new CRetVal<int>();
            oRet.nId = nSeq;
            oRet.retVal = 0;
            oRet.arg = arg;
            /*补充你的额外的回调数据 End*/
            CATSBizManager.CATSBiz_loginfo(string.Format("Biz ChangeTradeAcctPwd({0}):acctType={1},acct={2}",
                oRet.nId,acctType,acct));
            if (0 != CATSAPI_Acc.CATSAPI_Execute_ChangeTradeAcctPwd(bizManager.GetHandle(), (x)=>
            {
                int nRetCode = 0;
                string sErrorMsg = "";
                // A nonzero code here is how the delegate learns the change was rejected. retVal
                // stays 0 in every case.
                nRetCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);
                oRet.nRetCode = nRetCode;
                oRet.sErrorMsg = sErrorMsg;
                /*补充你的额外的错误信息输出处理 Begin*/
                CATSBizManager.CATSBiz_loginfo(string.Format("Biz ChangeTradeAcctPwd({0}) CB {1},{2}",
                    oRet.nId, nRetCode, sErrorMsg));
                /*补充你的额外的错误信息输出处理 End*/
                if (nRetCode == 0)
                {
                    /*参见CATSAPI里面资料填写Begin*/
                    /*Begin:CATSAPI*/
                    CATSAPI_Acc.CATSAPI_Fetch_ChangeTradeAcctPwdResult(bizManager.GetHandle());
                    /*End:CATSAPI*/
                    /*参见CATSAPI里面资料填写End*/
                }
                try
                {
                    pAnsCB(oRet);
                }
                catch (Exception eCB)
                {
                    CATSBizManager.CATSBiz_logerror(eCB.ToString());
                }
            }, 0))
            {
                // Same post-execute handling as the other methods: only a nonzero Execute return
                // triggers BizAfterExecCheck.
                BizAfterExecCheck(ExceptionLevel.Normal);
            }
        }

        /// <summary>
        /// 查询待偿还息费
        /// 参见：
        /// 委托业务/JAVA/creditPendfareQuery.do
        /// 委托业务/JAVA/creditPendfareQuery.json
        /// </summary>
        /// <param name="acctType">资金账号类型</param>
        /// <param name="acct">具体资金账号</param>
        /// <param name="repayType">1-接口按偿还顺序自动匹配偿还仓位；0-只更新传入的仓位的已计息息费</param>
        /// <param name="positionStr">订单对应的合约编号，最多200个，为空则查询该资金账号在此交易单元的所有</param>
        /// <param name="requestNum">当positionStr有效时表示positionStr数量，否则0表示不限制数量，一次性获取所有合约息费信息</param>
        /// <param name="pAnsCB"></param>
        /// <param name="arg"></param>
        public void QueryCreditPendfare(string acctType,
            string acct,
            string repayType,
            string positionStr,
            string requestNum,
            T_CatsBizNotify<QueryCreditPendfareRsp> pAnsCB,
            long arg = 0)
        {
            // Queries pending interest and fees. The result has a header part (positionStr) and a
            // list of per-contract items.
            BizBeforeExecCheck();
            /*Begin:CATSAPI*/
            CATSAPI_Acc.CATSAPI_Prepare_QueryCreditPendfare(bizManager.GetHandle());
            bizManager.SetCatsAcct();
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acctType", acctType);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acct", acct);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "repayType", repayType);
            // positionStr and requestNum are sent as strings exactly as given. Per the parameter
            // docs, an empty positionStr asks for every contract, and requestNum then being 0
            // means no count limit.
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "positionStr", positionStr);
            // requestNum is not checked against the number of contracts in positionStr. Any
            // mismatch is left for CATSAPI to report through the last-error code.
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "requestNum", requestNum);
            /*End:CATSAPI*/
            long nSeq = bizManager.GetNextSequence();
            /*补充你的额外的回调数据 Begin*/
            CRetVal<QueryCreditPendfareRsp> oRet = new CRetVal<QueryCreditPendfareRsp>();
            oRet.nId = nSeq;
            // A fresh QueryCreditPendfareRsp is created for each call. Items are appended to
            // retVal.items below, so its list must exist before the callback parses rows.
            oRet.retVal = new QueryCreditPendfareRsp();
            oRet.arg = arg;
            /*补充你的额外的回调数据 End*/
            CATSBizManager.CATSBiz_loginfo(string.Format("Biz QueryCreditPendfare({0}):acctType={1},acct={2},repayType={3},positionStr={4},requestNum={5}",
                oRet.nId, acctType, acct, repayType, positionStr, requestNum));
            if (0 != CATSAPI_Acc.CATSAPI_Execute_QueryCreditPendfare(bizManager.GetHandle(), (x)=>
            {
                int nRetCode = 0;
                string sErrorMsg = "";
                nRetCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);
                oRet.nRetCode = nRetCode;
                oRet.sErrorMsg = sErrorMsg;
                /*补充你的额外的错误信息输出处理 Begin*/
                CATSBizManager.CATSBiz_loginfo(string.Format("Biz QueryCreditPendfare({0}) CB {1},{2}",
                    oRet.nId, nRetCode, sErrorMsg));
                /*补充你的额外的错误信息输出处理 End*/
                if (nRetCode == 0)
                {
                    /*参见CATSAPI里面资料填写Begin*/
                    /*Begin:CATSAPI*/
                    CATSAPI_Acc.CATSAPI_Fetch_QueryCreditPendfareResult(bizManager.GetHandle());
                    // A single GetNext reads only the first row of the top-level result. If there
                    // is no row, positionStr keeps whatever value the new response object started
                    // with.
                    if (0 == CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()))
                    {
                        // The returned positionStr is copied into the response header before the
                        // handle switches to the Pendfares subset.
                        oRet.retVal.positionStr = GetRSString(bizManager, "positionStr");
                    }
                    // Switching to the Pendfares rows must happen after the header read, because
                    // GetNext then advances through the newly selected set.
                    CATSAPI_Acc.CATSAPI_Fetch_QueryCreditPendfareResult_Pendfares(bizManager.GetHandle());
                    // Each row becomes one item. Example: two pending-fee rows give items.Count ==
                    // 2, and an empty Pendfares set leaves items empty even though nRetCode is 0.
                    while (0 == CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()))
                    {
                        // A new item is created for every row, so later rows never overwrite
                        // earlier entries in the list.
                        QueryCreditPendfareRspItem item = new QueryCreditPendfareRspItem();
                        item.init_date = GetRSString(bizManager, "init_date");
                        item.pendfare_id = GetRSString(bizManager, "pendfare_id");
                        item.branch_no = GetRSString(bizManager, "branch_no");
                        item.exchange_type = GetRSString(bizManager, "exchange_type");
                        item.stock_code = GetRSString(bizManager, "stock_code");
                        item.client_id = GetRSString(bizManager, "client_id");
                        item.stock_account = GetRSString(bizManager, "stock_account");
                        item.stock_type = GetRSString(bizManager, "stock_type"); 
                        item.fund_account = GetRSString(bizManager, "fund_account");
                        item.compact_id = GetRSString(bizManager, "compact_id");
                        item.pendfare_type = GetRSString(bizManager, "pendfare_type");
                        item.money_type = GetRSString(bizManager, "money_type");
                        item.cashgroup_no = GetRSString(bizManager, "cashgroup_no"); 
                        // Amounts such as total_pend_fare and pend_fare are kept as strings via
                        // GetRSString. Nothing here parses them into numbers, so their format is
                        // whatever CATSAPI returns.
                        item.total_pend_fare = GetRSString(bizManager, "total_pend_fare"); 
                        item.pend_fare = GetRSString(bizManager, "pend_fare");
                        oRet.retVal.items.Add(item);
                    }
                    /*End:CATSAPI*/
                    /*参见CATSAPI里面资料填写End*/
                }
                try
                {
                    // The delegate gets the header and items on success, or just the code and
                    // message on failure.
                    pAnsCB(oRet);
                }
                catch (Exception eCB)
                {
                    CATSBizManager.CATSBiz_logerror(eCB.ToString());
                }
            }, 0))
            {
                BizAfterExecCheck(ExceptionLevel.Normal);
            }
        }

        /// <summary>
        /// 实时账号综合查询
        /// 参见：
        /// 委托业务/JAVA/exactFundAllQry.do
        /// 委托业务/JAVA/exactFundAllQry.json
        /// </summary>
        /// <param name="acctType">资金账号类型</param>
        /// <param name="acct">具体资金账号</param>
        /// <param name="moneyType">币种 RMB人民币 USD美元 0 人民币 1美元，HKD港币 2港币</param>
        /// <param name="realAcctType">真实资金账号类型</param>
        /// <param name="pAnsCB"></param>
        /// <param name="arg"></param>
        public void ExactFundAllQry(string acctType,
            string acct,
            string moneyType,
            string realAcctType,
            T_CatsBizNotify<ExactFundAllQryRsp> pAnsCB,
            long arg = 0)
        {
            // Real-time combined fund query for one account and currency. It returns a single
            // ExactFundAllQryRsp holding balances, market value and total assets.
            BizBeforeExecCheck();
            /*Begin:CATSAPI*/
            CATSAPI_Acc.CATSAPI_Prepare_ExactFundAllQry(bizManager.GetHandle());
            bizManager.SetCatsAcct();
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acctType", acctType);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acct", acct);
            // moneyType is passed through unchanged. The parameter docs list both letter codes and
            // digit codes for currency, and no mapping is done here.
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "moneyType", moneyType);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "realAcctType", realAcctType);
            /*End:CATSAPI*/
            long nSeq = bizManager.GetNextSequence();
            /*补充你的额外的回调数据 Begin*/
            CRetVal<ExactFundAllQryRsp> oRet = new CRetVal<ExactFundAllQryRsp>();
            oRet.nId = nSeq;
            // The response object is created up front, so the delegate always gets a non-null
            // retVal, even when the query fails or returns no row.
            oRet.retVal = new ExactFundAllQryRsp();
            oRet.arg = arg;
            /*补充你的额外的回调数据 End*/
            CATSBizManager.CATSBiz_loginfo(string.Format("Biz ExactFundAllQryRsp({0}):acctType={1},acct={2},moneyType={3},realAcctType={4}",
                oRet.nId, acctType, acct, moneyType, realAcctType));
            if (0 != CATSAPI_Acc.CATSAPI_Execute_ExactFundAllQry(bizManager.GetHandle(), (x)=>
            {
                int nRetCode = 0;
                string sErrorMsg = "";
                nRetCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);
                oRet.nRetCode = nRetCode;
                oRet.sErrorMsg = sErrorMsg;
                /*补充你的额外的错误信息输出处理 Begin*/
                CATSBizManager.CATSBiz_loginfo(string.Format("Biz ExactFundAllQryRsp({0}) CB {1},{2}",
                    oRet.nId, nRetCode, sErrorMsg));
                /*补充你的额外的错误信息输出处理 End*/
                if (nRetCode == 0)
                {
                    /*参见CATSAPI里面资料填写Begin*/
                    /*Begin:CATSAPI*/
                    CATSAPI_Acc.CATSAPI_Fetch_ExactFundAllQryResult(bizManager.GetHandle());
                    // Only the first row is read. If GetNext finds none, every field keeps its
                    // initial value from the new ExactFundAllQryRsp.
                    if (0 == CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()))
                    {
                        oRet.retVal.moneyType = GetRSString(bizManager, "moneyType");
                        // Each balance is read with GetRSDouble, with 0.0 as the third argument,
                        // while moneyType alone is read as a string.
                        oRet.retVal.currentBalance = GetRSDouble(bizManager, "currentBalance", 0.0);
                        oRet.retVal.beginBalance = GetRSDouble(bizManager, "beginBalance", 0.0);
                        oRet.retVal.enableBalance = GetRSDouble(bizManager, "enableBalance", 0.0);
                        oRet.retVal.foregiftBalance = GetRSDouble(bizManager, "foregiftBalance", 0.0);
                        oRet.retVal.mortgageBalance = GetRSDouble(bizManager, "mortgageBalance", 0.0);
                        oRet.retVal.frozenBalance = GetRSDouble(bizManager, "frozenBalance", 0.0);
                        oRet.retVal.unfrozenBalance = GetRSDouble(bizManager, "unfrozenBalance", 0.0);
                        oRet.retVal.fetchBalance = GetRSDouble(bizManager, "fetchBalance", 0.0);
                        oRet.retVal.fetchCash = GetRSDouble(bizManager, "fetchCash", 0.0);
                        oRet.retVal.entrustBuyBalance = GetRSDouble(bizManager, "entrustBuyBalance", 0.0);
                        oRet.retVal.marketValue = GetRSDouble(bizManager, "marketValue", 0.0);
                        // assetBalance is read straight from the row like the other fields. It is
                        // not computed here from marketValue and the cash balances.
                        oRet.retVal.assetBalance = GetRSDouble(bizManager, "assetBalance", 0.0);
                    }
                    /*End:CATSAPI*/
                    /*参见CATSAPI里面资料填写End*/
                }
                try
                {
                    pAnsCB(oRet);
                }
                catch (Exception eCB)
                {
                    CATSBizManager.CATSBiz_logerror(eCB.ToString());
                }
            }, 0))
            {
                BizAfterExecCheck(ExceptionLevel.Normal);
            }
        }

        /// <summary>
        /// 即时生效T＋0白名单
        /// </summary>
        /// <param name="pAnsCB"></param>
        /// <param name="arg"></param>
        public void ReloadTTradeWhiteList(T_CatsBizNotify<int> pAnsCB,
            long arg)
        {
            // Asks CATSAPI to reload the T+0 whitelist. No request parameters are set, and the
            // reply carries only a return code.
            BizBeforeExecCheck();
            /*Begin:CATSAPI*/
            CATSAPI_Acc.CATSAPI_Prepare_ReloadTTradeWhiteList(bizManager.GetHandle());
            // As in every method, SetCatsAcct runs between Prepare and Execute, and here no
            // SetParam call follows it.
            bizManager.SetCatsAcct();
            /*End:CATSAPI*/
            long nSeq = bizManager.GetNextSequence();
            /*补充你的额外的回调数据 Begin*/
            CRetVal<int> oRet = new CRetVal<int>();
            oRet.nId = nSeq;
            oRet.retVal = 0;
            oRet.arg = arg;
            /*补充你的额外的回调数据 End*/
            CATSBizManager.CATSBiz_loginfo(string.Format("Biz ReloadTTradeWhiteList({0})",
                oRet.nId));
            // On success the callback only calls Fetch on the result. Callers learn the outcome
            // from nRetCode alone, since retVal is always 0.
            if (0 != CATSAPI_Acc.CATSAPI_Execute_ReloadTTradeWhiteList(bizManager.GetHandle(), (x)=>
            {
                int nRetCode = 0;
                string sErrorMsg = "";
                nRetCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);
                oRet.nRetCode = nRetCode;
                oRet.sErrorMsg = sErrorMsg;
                /*补充你的额外的错误信息输出处理 Begin*/
                CATSBizManager.CATSBiz_loginfo(string.Format("Biz ReloadTTradeWhiteList({0}) CB {1},{2}",
                    oRet.nId, nRetCode, sErrorMsg));
                /*补充你的额外的错误信息输出处理 End*/
                if (nRetCode == 0)
                {
                    /*参见CATSAPI里面资料填写Begin*/
                    /*Begin:CATSAPI*/
                    CATSAPI_Acc.CATSAPI_Fetch_ReloadTTradeWhiteListResult(bizManager.GetHandle());
                    /*End:CATSAPI*/
                    /*参见CATSAPI里面资料填写End*/
                }
                try
                {
                    pAnsCB(oRet);
                }
                catch (Exception eCB)
                {
                    CATSBizManager.CATSBiz_logerror(eCB.ToString());
                }
            }, 0))
            {
                BizAfterExecCheck(ExceptionLevel.Normal);
            }
        }

        /// <summary>
        /// 外部T加0白名单
        /// 参见：
        /// NodeJS:快捷测试/NodeJS/App_reloadExternalT0WhiteList.js
        /// 委托业务/JAVA/externalT0WhiteListReload.do
        /// 委托业务/JAVA/externalT0WhiteListReload.json
        /// </summary>
        /// <param name="listFor">白名单对应的操作类型0-涉及白名单对应的“外部”的“禁止做T＋0”的相关操作；1-涉及外部白名单对应的2-“外部”的“禁止做T＋0”的相关操作</param>
        /// <param name="pAnsCB"></param>
        /// <param name="arg"></param>
        public void ReloadExternalT0WhiteList(string listFor,
            T_CatsBizNotify<int> pAnsCB,
            long arg)
        {
            // Reloads the external T+0 whitelist for the operation kind given in listFor. The
            // value is sent unchanged.
            BizBeforeExecCheck();
            /*Begin:CATSAPI*/
            CATSAPI_Acc.CATSAPI_Prepare_ReloadExternalT0WhiteList(bizManager.GetHandle());
            bizManager.SetCatsAcct();
            // listFor is the only request parameter. It is not checked against the values in the
            // parameter docs before it is sent.
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "listFor", listFor);
            /*End:CATSAPI*/
            long nSeq = bizManager.GetNextSequence();
            /*补充你的额外的回调数据 Begin*/
            CRetVal<int> oRet = new CRetVal<int>();
            oRet.nId = nSeq;
            oRet.retVal = 0;
            oRet.arg = arg;
            /*补充你的额外的回调数据 End*/
            CATSBizManager.CATSBiz_loginfo(string.Format("Biz ReloadExternalT0WhiteList({0})",
                oRet.nId));
            // Both log lines for this call record only the sequence id, so listFor must be traced
            // from the caller if needed.
            if (0 != CATSAPI_Acc.CATSAPI_Execute_ReloadExternalT0WhiteList(bizManager.GetHandle(), (x)=>
            {
                int nRetCode = 0;
                string sErrorMsg = "";
                nRetCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);
                oRet.nRetCode = nRetCode;
                oRet.sErrorMsg = sErrorMsg;
                /*补充你的额外的错误信息输出处理 Begin*/
                CATSBizManager.CATSBiz_loginfo(string.Format("Biz ReloadExternalT0WhiteList({0}) CB {1},{2}",
                    oRet.nId, nRetCode, sErrorMsg));
                /*补充你的额外的错误信息输出处理 End*/
                if (nRetCode == 0)
                {
                    /*参见CATSAPI里面资料填写Begin*/
                    /*Begin:CATSAPI*/
                    CATSAPI_Acc.CATSAPI_Fetch_ReloadExternalT0WhiteListResult(bizManager.GetHandle());
                    /*End:CATSAPI*/
                    /*参见CATSAPI里面资料填写End*/
                }
                try
                {
                    pAnsCB(oRet);
                }
                catch (Exception eCB)
                {
                    CATSBizManager.CATSBiz_logerror(eCB.ToString());
                }
            }, 0))
            {
                BizAfterExecCheck(ExceptionLevel.Normal);
            }
        }

        /// <summary>
        /// 资金账号下一级为身份证的资金账号查询（包括基金、资产、保险、其它资产。）
        /// 参见：
        /// 综合业务/JAVA/queryFundAcctByClientId.do
        /// 综合业务/JAVA/queryFundAcctByClientId.json
        /// </summary>
        /// <param name="acctType">资金账号类型</param>
        /// <param name="acct">具体资金账号</param>
        /// <param name="pAnsCB"></param>
        /// <param name="arg"></param>
        public void QueryFundAcctByClientId(string acctType,
            string acct,
            T_CatsBizNotify<string> pAnsCB,
            long arg)
        {
            // Looks up the fund account tied to the given account at the client level. The single
            // "fundAcct" string becomes the whole result.
            BizBeforeExecCheck();
            /*Begin:CATSAPI*/
            CATSAPI_Acc.CATSAPI_Prepare_QueryFundAcctByClientId(bizManager.GetHandle());
            bizManager.SetCatsAcct();
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acctType", acctType);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acct", acct);
            /*End:CATSAPI*/
            long nSeq = bizManager.GetNextSequence();
            /*补充你的额外的回调数据 Begin*/
            CRetVal<string> oRet = new CRetVal<string>();
            // Unlike the list and response methods, retVal is not pre-set here. On failure or an
            // empty result it keeps CRetVal's default for string.
            oRet.nId = nSeq;
            oRet.arg = arg;
            /*补充你的额外的回调数据 End*/
            CATSBizManager.CATSBiz_loginfo(string.Format("Biz QueryFundAcctByClientIdRsp({0}):acctType={1},acct={2}",
                oRet.nId, acctType, acct));
            if (0 != CATSAPI_Acc.CATSAPI_Execute_QueryFundAcctByClientId(bizManager.GetHandle(), (x)=>
            {
                int nRetCode = 0;
                string sErrorMsg = "";
                nRetCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);
                oRet.nRetCode = nRetCode;
                oRet.sErrorMsg = sErrorMsg;
                /*补充你的额外的错误信息输出处理 Begin*/
                CATSBizManager.CATSBiz_loginfo(string.Format("Biz QueryFundAcctByClientIdRsp({0}) CB {1},{2}",
                    oRet.nId, nRetCode, sErrorMsg));
                /*补充你的额外的错误信息输出处理 End*/
                if (nRetCode == 0)
                {
                    /*参见CATSAPI里面资料填写Begin*/
                    /*Begin:CATSAPI*/
                    CATSAPI_Acc.CATSAPI_Fetch_QueryFundAcctByClientIdResult(bizManager.GetHandle());
                    // One GetNext reads at most one row. Any further rows are ignored.
                    if (0 == CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()))
                    {
                        // The whole result is this one field read as a string.
                        oRet.retVal = GetRSString(bizManager, "fundAcct");
                    }
                    /*End:CATSAPI*/
                    /*参见CATSAPI里面资料填写End*/
                }
                try
                {
                    pAnsCB(oRet);
                }
                catch (Exception eCB)
                {
                    CATSBizManager.CATSBiz_logerror(eCB.ToString());
                }
            }, 0))
            {
                BizAfterExecCheck(ExceptionLevel.Normal);
            }
        }

        /// <summary>
        /// 契约查询令牌
        /// 参见：
        /// 委托业务/JAVA/counterTokenQuery.do
        /// </summary>
        /// <param name="acctType">资金账号类型</param>
        /// <param name="acct">具体资金账号</param>
        /// <param name="pAnsCB"></param>
        /// <param name="arg"></param>
        public void QueryCounterToken(string acctType,
            string acct,
            T_CatsBizNotify<string> pAnsCB,
            long arg)
        {
            // Queries a counter token for the account and returns it as a single string.
            BizBeforeExecCheck();
            /*Begin:CATSAPI*/
            CATSAPI_Acc.CATSAPI_Prepare_QueryCounterToken(bizManager.GetHandle());
            bizManager.SetCatsAcct();
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acctType", acctType);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acct", acct);
            /*End:CATSAPI*/
            long nSeq = bizManager.GetNextSequence();
            /*补充你的额外的回调数据 Begin*/
            CRetVal<string> oRet = new CRetVal<string>();
            // retVal is left unset until a row is read, so the delegate should check nRetCode
            // before using it.
            oRet.nId = nSeq;
            oRet.arg = arg;
            /*补充你的额外的回调数据 End*/
            CATSBizManager.CATSBiz_loginfo(string.Format("Biz QueryCounterToken({0}):acctType={1},acct={2}",
                oRet.nId, acctType, acct));
            if (0 != CATSAPI_Acc.CATSAPI_Execute_QueryCounterToken(bizManager.GetHandle(), (x)=>
            {
                int nRetCode = 0;
                string sErrorMsg = "";
                nRetCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);
                oRet.nRetCode = nRetCode;
                oRet.sErrorMsg = sErrorMsg;
                /*补充你的额外的错误信息输出处理 Begin*/
                CATSBizManager.CATSBiz_loginfo(string.Format("Biz QueryCounterTokenRsp({0}) CB {1},{2}",
                    oRet.nId, nRetCode, sErrorMsg));
                /*补充你的额外的错误信息输出处理 End*/
                if (nRetCode == 0)
                {
                    /*参见CATSAPI里面资料填写Begin*/
                    /*Begin:CATSAPI*/
                    CATSAPI_Acc.CATSAPI_Fetch_QueryCounterTokenResult(bizManager.GetHandle());
                    // At most one row is read. If none is returned, retVal stays at its default
                    // even when nRetCode is 0.
                    if (0 == CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()))
                    {
                        // The token is read from the "counterToken" field and stored without
                        // changes.
                        oRet.retVal = GetRSString(bizManager, "counterToken");
                    }
                    /*End:CATSAPI*/
                    /*参见CATSAPI里面资料填写End*/
                }
                try
                {
                    pAnsCB(oRet);
                }
                catch (Exception eCB)
                {
                    CATSBizManager.CATSBiz_logerror(eCB.ToString());
                }
            }, 0))
            {
                BizAfterExecCheck(ExceptionLevel.Normal);
            }
        }

        /// <summary>
        /// 交易员名下帐号查询
        /// 参见：
        /// 综合业务/JAVA/consultantLoginAccountsQuery.do
        /// 综合业务/JAVA/consultantLoginAccountsQuery.json
        /// </summary>
        /// <param name="pAnsCB"></param>
        /// <param name="arg"></param>
        public void QueryConsultantLoginAccounts(T_CatsBizNotify<List<ConsultantLoginAccount>> pAnsCB,
            long arg)
        {
            // Lists the login accounts under the current trader. It takes no parameters beyond the
            // account set by SetCatsAcct.
            BizBeforeExecCheck();
            /*Begin:CATSAPI*/
            CATSAPI_Acc.CATSAPI_Prepare_QueryConsultantLoginAccounts(bizManager.GetHandle());
            bizManager.SetCatsAcct();
            /*End:CATSAPI*/
            long nSeq = bizManager.GetNextSequence();
            /*补充你的额外的回调数据 Begin*/
            CRetVal<List<ConsultantLoginAccount>> oRet = new CRetVal<List<ConsultantLoginAccount>>();
            oRet.nId = nSeq;
            // Starting with an empty list means a failure, or a success with no accounts, reaches
            // the delegate as an empty list rather than null.
            oRet.retVal = new List<ConsultantLoginAccount>();
            oRet.arg = arg;
            /*补充你的额外的回调数据 End*/
            CATSBizManager.CATSBiz_loginfo(string.Format("Biz QueryConsultantLoginAccounts({0})",
                oRet.nId));
            if (0 != CATSAPI_Acc.CATSAPI_Execute_QueryConsultantLoginAccounts(bizManager.GetHandle(), (x)=>
            {
                int nRetCode = 0;
                string sErrorMsg = "";
                nRetCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);
                oRet.nRetCode = nRetCode;
                oRet.sErrorMsg = sErrorMsg;
                /*补充你的额外的错误信息输出处理 Begin*/
                CATSBizManager.CATSBiz_loginfo(string.Format("Biz QueryConsultantLoginAccounts({0}) CB {1},{2}",
                    oRet.nId, nRetCode, sErrorMsg));
                /*补充你的额外的错误信息输出处理 End*/
                if (nRetCode == 0)
                {
                    /*参见CATSAPI里面资料填写Begin*/
                    /*Begin:CATSAPI*/
                    CATSAPI_Acc.CATSAPI_Fetch_QueryConsultantLoginAccountsResult(bizManager.GetHandle());
                    // As with the symbol list, the top-level result is fetched first and then its
                    // Accts rows are selected for the loop.
                    CATSAPI_Acc.CATSAPI_Fetch_QueryConsultantLoginAccountsResult_Accts(bizManager.GetHandle());
                    // One ConsultantLoginAccount is added per row. Three account rows give Count
                    // == 3, in the order returned.
                    while (0 == CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()))
                    {
                        ConsultantLoginAccount item = new ConsultantLoginAccount();
                        // FillResponse fills the new item from the current row. This is why it is
                        // called after GetNext and before Add.
                        FillResponse(item);
                        oRet.retVal.Add(item);
                    }
                    /*End:CATSAPI*/
                    /*参见CATSAPI里面资料填写End*/
                }
                try
                {
                    pAnsCB(oRet);
                }
                catch (Exception eCB)
                {
                    CATSBizManager.CATSBiz_logerror(eCB.ToString());
                }
            }, 0))
            {
                BizAfterExecCheck(ExceptionLevel.Normal);
            }
        }

        /// <summary>
        /// 查询基本信息
        /// 参见：
        /// 综合业务/JAVA/accountInfoQuery.do
        /// 综合业务/JAVA/accountInfoQuery.json
        /// </summary>
        /// <param name="acctType">资金账号类型</param>
        /// <param name="acct">具体资金账号</param>
        /// <param name="pAnsCB"></param>
        /// <param name="arg"></param>
        public void QueryAccountInfo(string acctType,
            string acct,
            T_CatsBizNotify<AccountInfoRsp> pAnsCB,
            long arg)
        {
            // Fetches basic client information plus the client's stock accounts. Note that the
            // CATSAPI call names are AccountInfoQuery, not QueryAccountInfo.
            BizBeforeExecCheck();
            /*Begin:CATSAPI*/
            CATSAPI_Acc.CATSAPI_Prepare_AccountInfoQuery(bizManager.GetHandle());
            // acctType and acct are set after SetCatsAcct, the same order used by the other
            // account-scoped methods.
            bizManager.SetCatsAcct();
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acctType", acctType);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acct", acct);
            /*End:CATSAPI*/
            long nSeq = bizManager.GetNextSequence();
            /*补充你的额外的回调数据 Begin*/
            CRetVal<AccountInfoRsp> oRet = new CRetVal<AccountInfoRsp>();
            oRet.nId = nSeq;
            // The response object exists before the callback runs, so stockAccounts entries can be
            // appended below, and the delegate never gets a null retVal.
            oRet.retVal = new AccountInfoRsp();
            oRet.arg = arg;
            /*补充你的额外的回调数据 End*/
            CATSBizManager.CATSBiz_loginfo(string.Format("Biz AccountInfoQuery({0}):acctType={1},acct={2}",
                oRet.nId, acctType, acct));
            if (0 != CATSAPI_Acc.CATSAPI_Execute_AccountInfoQuery(bizManager.GetHandle(), (x)=>
            {
                int nRetCode = 0;
                string sErrorMsg = "";
                nRetCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);
                oRet.nRetCode = nRetCode;
                oRet.sErrorMsg = sErrorMsg;
                /*补充你的额外的错误信息输出处理 Begin*/
                CATSBizManager.CATSBiz_loginfo(string.Format("Biz AccountInfoQuery({0}) CB {1},{2}",
                    oRet.nId, nRetCode, sErrorMsg));
                /*补充你的额外的错误信息输出处理 End*/
                if (nRetCode == 0)
                {
                    /*参见CATSAPI里面资料填写Begin*/
                    /*Begin:CATSAPI*/
                    CATSAPI_Acc.CATSAPI_Fetch_AccountInfoQueryResult(bizManager.GetHandle());
                    // The client's basic fields come from the first row of the main result. If
                    // there is no row, they keep their initial values.
                    if (0 == CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()))
                    {
                        oRet.retVal.branchNo = GetRSString(bizManager, "branchNo");
                        oRet.retVal.branchName = GetRSString(bizManager, "branchName");
                        oRet.retVal.clientName = GetRSString(bizManager, "clientName");
                        oRet.retVal.clientStatus = GetRSString(bizManager, "clientStatus");
                        oRet.retVal.fullName = GetRSString(bizManager, "fullName");
                        oRet.retVal.clientId = GetRSString(bizManager, "clientId");
                        oRet.retVal.fundAccount = GetRSString(bizManager, "fundAccount");
                    }
                    // Switching to the StockAccounts subset must happen after the basic fields are
                    // read, because GetNext then moves through the new set.
                    CATSAPI_Acc.CATSAPI_Fetch_AccountInfoQueryResult_StockAccounts(bizManager.GetHandle());
                    // Each stock-account row adds one entry. A client with accounts on two
                    // exchanges would give two StockAccount items.
                    while (0 == CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()))
                    {
                        // A new object per row keeps the entries independent. All six fields are
                        // read as strings.
                        StockAccount item = new StockAccount();
                        item.exchange = GetRSString(bizManager, "exchange");
                        item.exchangeType = GetRSString(bizManager, "exchangeType");
                        item.stockAcct = GetRSString(bizManager, "stockAcct"); 
                        item.mainFlag = GetRSString(bizManager, "mainFlag"); 
                        item.holderKind = GetRSString(bizManager, "holderKind");
                        item.seatNo = GetRSString(bizManager, "seatNo");
                        oRet.retVal.stockAccounts.Add(item);
                    }
                    /*End:CATSAPI*/
                    /*参见CATSAPI里面资料填写End*/
                }
                try
                {
                    // The delegate receives the basic fields and stock accounts on success, or
                    // only nRetCode and sErrorMsg on failure.
                    pAnsCB(oRet);
                }
                catch (Exception eCB)
                {
                    CATSBizManager.CATSBiz_logerror(eCB.ToString());
                }
            }, 0))
            {
                // As elsewhere, BizAfterExecCheck runs only when Execute itself returns nonzero.
                BizAfterExecCheck(ExceptionLevel.Normal);
            }
        }
    }
}
