/*
 * Wraps a set of CATSAPI trade requests (transfers between nodes, account-node and ETF basket
 * queries and settings, cancel-replace, credit quota cancel, and symbol conversion in both
 * directions) as asynchronous calls that report back through a T_CatsBizNotify callback. Every
 * method uses the one handle from bizManager.GetHandle() in the same order: BizBeforeExecCheck,
 * Prepare, SetCatsAcct, named or group parameters, a new sequence id, then Execute with an
 * anonymous delegate. Inside the delegate, GetLastError reads the outcome from that handle; on
 * code 0 a Fetch call selects the result set and GetNext walks its rows into a CRetVal. The
 * delegate then passes the CRetVal to pAnsCB inside a try/catch. When Execute returns nonzero,
 * BizAfterExecCheck(ExceptionLevel.Normal) runs, and most methods then return the sequence id so
 * the caller can match it to the nId of the answer.
 */
using CATSAPI_CSharp;
using System;
using System.Collections.Generic;

namespace CATSBizManager_CSharp
{
    public partial class CCatsTrdManager : CATSBizBase
    {

        #region 资金划拨
        /// <summary>
        /// 资金划拨
        /// </summary>
        public long MarginTransferBetweenNodes(MarginTransferBetweenNodesReqField field, T_CatsBizNotify<string> pAnsCB, long arg)
        {
            // The check runs before any request is prepared on the shared handle, and every method
            // in this file does it first.
            BizBeforeExecCheck();


            // Prepare comes before SetCatsAcct and the SetParam calls, so the parameters are
            // attached to this transfer request and not to whatever the handle held before.
            CATSAPI_Trade.CATSAPI_Prepare_MarginTransferBetweenNodes(bizManager.GetHandle());
            bizManager.SetCatsAcct();

            // The parameters are keyed by name strings, so a key misspelled here is not caught by
            // the compiler.
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acctType", field.acctType);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acct", field.acct);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acctTypeSecond", field.acctTypeSecond);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acctSecond", field.acctSecond);
            // fundPassword is sent to the API but left out of the log line below.
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "fundPassword", field.fundPassword);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "occurBalance", field.occurBalance);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "direction", field.direction);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "extraParam", field.extraParam);


            // The id is taken before Execute so that the value this method returns equals
            // retVal.nId, which the callback hands back with the answer.
            Int64 nReqId = bizManager.GetNextSequence();
            // retVal starts as an empty string, so on an error code or when no row comes back the
            // caller gets "" as the serial number, not null.
            CRetVal<string> retVal = new CRetVal<string>() { nId = nReqId, retVal = "", arg = arg };
            CATSBizManager.CATSBiz_loginfo($"Biz MarginTransferBetweenNodes({retVal.nId}):acctType={field.acctType},acct={field.acct},acctTypeSecond={field.acctTypeSecond},acctSecond={field.acctSecond},occurBalance={field.occurBalance},direction={field.direction},extraParam={field.extraParam}");

            // The delegate runs when the answer arrives, and the caller's arg rides along cast to
            // IntPtr; nReqId is returned whether or not Execute reports a nonzero result.
            if (CATSAPI_Trade.CATSAPI_Execute_MarginTransferBetweenNodes(bizManager.GetHandle(),
                delegate (IntPtr recvMsg)
                {
                    int nErrCode = 0;
                    string strErrMsg = "";
                    // The error is read from the shared handle at the time the callback runs, so
                    // it describes this answer.
                    nErrCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out strErrMsg);
                    CATSBizManager.CATSBiz_loginfo($"Biz MarginTransferBetweenNodes({retVal.nId}) CB {nErrCode},{strErrMsg}");
                    if (nErrCode == 0)
                    {
                        // Fetch selects the result set on the handle; after that, GetNext
                        // returning 0 means a row is current.
                        CATSAPI_Trade.CATSAPI_Fetch_MarginTransferBetweenNodesResult(bizManager.GetHandle());

                        // Each row overwrites retVal.retVal, so if more than one row arrives the
                        // last serialNo is the one the caller sees.
                        while (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                        {
                            string out_serialNo;
                            CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "serialNo", out out_serialNo);
                            retVal.retVal = out_serialNo;
                        }
                    }

                    // The code and message are copied on both paths, so a failed transfer still
                    // reaches pAnsCB with a nonzero nRetCode and an empty serial number.
                    retVal.nRetCode = nErrCode;
                    retVal.sErrorMsg = strErrMsg;
                    // An exception from the caller's handler is logged and not allowed to leave
                    // the callback.
                    try
                    {
                        pAnsCB(retVal);
                    }
                    catch (Exception ce)
                    {
                        CATSBizManager.CATSBiz_logerror(ce.ToString());
                    }
                },
                (IntPtr)arg) != 0)
            {
                // This runs only when Execute returns nonzero; with a zero return the method just
                // returns the id and waits for the callback.
                BizAfterExecCheck(ExceptionLevel.Normal);
            }
            return nReqId;
        }

        /// <summary>
        /// 授信额度划拨请求
        /// </summary>
        public long ContractlimitTransferBetweenNodes(ContractlimitTransferBetweenNodesReqField field, T_CatsBizNotify<string> pAnsCB, long arg)
        {
            // Same flow as MarginTransferBetweenNodes, with credit quotas in place of a balance.
            BizBeforeExecCheck();


            CATSAPI_Trade.CATSAPI_Prepare_ContractlimitTransferBetweenNodes(bizManager.GetHandle());
            bizManager.SetCatsAcct();
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acctType", field.acctType);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acct", field.acct);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acctTypeSecond", field.acctTypeSecond);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acctSecond", field.acctSecond);
            // As in the margin transfer, fundPassword is set as a parameter but kept out of the
            // log line.
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "fundPassword", field.fundPassword);
            // finQuota and shtsQuota replace occurBalance; the other keys match the margin
            // transfer.
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "finQuota", field.finQuota);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "shtsQuota", field.shtsQuota);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "direction", field.direction);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "extraParam", field.extraParam);


            // The returned id equals retVal.nId in the callback.
            Int64 nReqId = bizManager.GetNextSequence();
            CRetVal<string> retVal = new CRetVal<string>() { nId = nReqId, retVal = "", arg = arg };
            CATSBizManager.CATSBiz_loginfo($"Biz ContractlimitTransferBetweenNodes({retVal.nId}):acctType={field.acctType},acct={field.acct},acctTypeSecond={field.acctTypeSecond},acctSecond={field.acctSecond},finQuota={field.finQuota},shtsQuota={field.shtsQuota},direction={field.direction},extraParam={field.extraParam}");

            // The callback mirrors the margin transfer: check the error, read serialNo rows, then
            // notify.
            if (CATSAPI_Trade.CATSAPI_Execute_ContractlimitTransferBetweenNodes(bizManager.GetHandle(),
                delegate (IntPtr recvMsg)
                {
                    int nErrCode = 0;
                    string strErrMsg = "";
                    nErrCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out strErrMsg);
                    CATSBizManager.CATSBiz_loginfo($"Biz ContractlimitTransferBetweenNodes({retVal.nId}) CB {nErrCode},{strErrMsg}");
                    if (nErrCode == 0)
                    {
                        CATSAPI_Trade.CATSAPI_Fetch_ContractlimitTransferBetweenNodesResult(bizManager.GetHandle());

                        // As with the margin transfer, the last row read supplies the serial
                        // number.
                        while (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                        {
                            string out_serialNo;
                            CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "serialNo", out out_serialNo);
                            retVal.retVal = out_serialNo;
                        }
                    }

                    // Set on both paths, so an error reaches the caller with an empty serial
                    // number and a nonzero code.
                    retVal.nRetCode = nErrCode;
                    retVal.sErrorMsg = strErrMsg;
                    try
                    {
                        pAnsCB(retVal);
                    }
                    catch (Exception ce)
                    {
                        CATSBizManager.CATSBiz_logerror(ce.ToString());
                    }
                },
                (IntPtr)arg) != 0)
            {
                BizAfterExecCheck(ExceptionLevel.Normal);
            }

            return nReqId;
        }

        /// <summary>
        /// 查询账户节点信息
        /// </summary>
        public void QueryAcctNodeInfo(string acctType, string acct, string extraParam, T_CatsBizNotify<List<AcctNodeInfoRsp>> pAnsCB, long arg)
        {
            // The method returns void, so the caller can link the answer to the request only
            // through retVal.nId inside the callback.
            BizBeforeExecCheck();
            CATSAPI_Trade.CATSAPI_Prepare_QueryAcctNodeInfo(bizManager.GetHandle());
            bizManager.SetCatsAcct();

            // Param
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acctType", acctType);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acct", acct);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "extraParam", extraParam);


            Int64 nReqId = bizManager.GetNextSequence();
            // The list is created up front, so on an error the caller receives an empty list, not
            // null.
            CRetVal<List<AcctNodeInfoRsp>> retVal = new CRetVal<List<AcctNodeInfoRsp>>() { nId = nReqId, retVal = new List<AcctNodeInfoRsp>(), arg = arg };
            // The request is logged under the name QueryNodeInfo, while the callback line uses
            // QueryAcctNodeInfo.
            CATSBizManager.CATSBiz_loginfo($"Biz QueryNodeInfo({retVal.nId}):acctType={acctType},acct={acct},extraParam={extraParam}");

            // Unlike the other methods, this one passes IntPtr.Zero to Execute; the caller's arg
            // still comes back through retVal.arg.
            if (CATSAPI_Trade.CATSAPI_Execute_QueryAcctNodeInfo(bizManager.GetHandle(),
                delegate (IntPtr recvMsg)
                {
                    int nErrCode = 0;
                    string strErrMsg = "";
                    nErrCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out strErrMsg);
                    // Here the code and message are stored before any rows are read, not after;
                    // since pAnsCB runs last, the caller sees the same result either way.
                    retVal.nRetCode = nErrCode;
                    retVal.sErrorMsg = strErrMsg;
                    CATSBizManager.CATSBiz_loginfo($"Biz QueryAcctNodeInfo({retVal.nId}) CB {nErrCode},{strErrMsg}");

                    if (nErrCode == 0)
                    {
                        // Two fetches run in sequence: first the general result, then the
                        // AcctNodeInfo set, which the GetNext loop below walks.
                        CATSAPI_Trade.CATSAPI_Fetch_QueryAcctNodeInfoResult(bizManager.GetHandle());
                        CATSAPI_Trade.CATSAPI_Fetch_QueryAcctNodeInfoResult_AcctNodeInfo(bizManager.GetHandle());

                        while (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                        {
                            // A new object is made for each row, so the list entries stay
                            // separate.
                            AcctNodeInfoRsp field = new AcctNodeInfoRsp();
                            CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "acctType", out field.acctType);
                            CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "acct", out field.acct);
                            CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "systemType", out field.systemType);
                            CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "exchange", out field.exchange);
                            CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "nodeID", out field.nodeID);
                            CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "extraParam", out field.extraParam);
                            // Rows are added in the order GetNext returns them.
                            retVal.retVal.Add(field);
                        }
                    }

                    try
                    {
                        pAnsCB(retVal);
                    }
                    catch (Exception ce)
                    {
                        CATSBizManager.CATSBiz_logerror(ce.ToString());
                    }
                }, IntPtr.Zero) != 0)
            {
                BizAfterExecCheck(ExceptionLevel.Normal);
            }
        }
        #endregion 资金划拨
        
        #region ETF
        /// <summary>
        /// 查询ETF对应表
        /// </summary>
        public long QueryETFDiscountBasketInfo(string etfSymbol, T_CatsBizNotify<List<ETFDiscountBasketInfo>> pAnsCB, long arg)
        {
            // Looks up the basket for one ETF symbol; only the symbol is sent as a parameter.
            BizBeforeExecCheck();
            CATSAPI_Trade.CATSAPI_Prepare_QueryETFDiscountBasketInfo(bizManager.GetHandle());
            bizManager.SetCatsAcct();

            // Param
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "etfSymbol", etfSymbol);
            // The id returned to the caller equals retVal.nId in the callback.
            Int64 nReqId = bizManager.GetNextSequence();

            // respField is the same list object as retVal.retVal, so the callback fills the answer
            // by adding to respField.
            List<ETFDiscountBasketInfo> respField = new List<ETFDiscountBasketInfo>();
            CRetVal<List<ETFDiscountBasketInfo>> retVal = new CRetVal<List<ETFDiscountBasketInfo>>() { nId = nReqId, retVal = respField, arg = arg };

            CATSBizManager.CATSBiz_loginfo($"Biz QueryETFDiscountBasketInfo({retVal.nId}):etfSymbol={etfSymbol}");
            

            if (CATSAPI_Trade.CATSAPI_Execute_QueryETFDiscountBasketInfo(bizManager.GetHandle(),
                delegate (IntPtr recvMsg)
                {
                    int nErrCode = 0;
                    string strErrMsg = "";
                    nErrCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out strErrMsg);

                    CATSBizManager.CATSBiz_loginfo($"Biz QueryETFDiscountBasketInfo({retVal.nId}) CB {nErrCode},{strErrMsg}");
                    if (nErrCode == 0)
                    {
                        // One Fetch call, then each row becomes one ETFDiscountBasketInfo.
                        CATSAPI_Trade.CATSAPI_Fetch_QueryETFDiscountBasketInfoResult(bizManager.GetHandle());

                        while (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                        {
                            ETFDiscountBasketInfo info = new ETFDiscountBasketInfo();

                            CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "symbol", out info.sSymbol);
                            string isNoForSale;
                            // The flag comes back as text and is turned into a bool below.
                            CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "isNotForSale", out isNoForSale);
                            // Only the exact lowercase text "true" yields true; "True", "1", an
                            // empty string or null all give false.
                            info.bIsNotForSale = (isNoForSale == "true");

                            respField.Add(info);
                        }
                    }

                    // Set on both paths, so on an error the caller gets an empty list and the
                    // nonzero code.
                    retVal.nRetCode = nErrCode;
                    retVal.sErrorMsg = strErrMsg;
                    try
                    {
                        pAnsCB(retVal);
                    }
                    catch (Exception ce)
                    {
                        CATSBizManager.CATSBiz_logerror(ce.ToString());
                    }
                },
                (IntPtr)arg) != 0)
            {
                BizAfterExecCheck(ExceptionLevel.Normal);
            }

            return nReqId;
        }

        /// <summary>
        /// 设置ETF对应表
        /// </summary>
        public long SetETFDicountBasketInfo(string etfSymbol, List<ETFDiscountBasketInfo> components, T_CatsBizNotify<string> pAnsCB, long arg)
        {
            // Sends the ETF symbol together with its whole component list as group parameters in
            // one request.
            BizBeforeExecCheck();
            CATSAPI_Trade.CATSAPI_Prepare_SetETFDiscountBasketInfo(bizManager.GetHandle());
            bizManager.SetCatsAcct();

            // Param
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "etfSymbol", etfSymbol);

            // Each component becomes one group parameter, in list order; an empty list adds no
            // groups and sends only etfSymbol.
            foreach (ETFDiscountBasketInfo info in components)
            {
                // For example, symbol 600000 with bIsNotForSale set gives
                // "symbol=600000;isNotForSale=true", the same lowercase text that
                // QueryETFDiscountBasketInfo parses back.
                string sGroup = string.Format("symbol={0};isNotForSale={1}", info.sSymbol, info.bIsNotForSale? "true" : "false");
                CATSAPI.CATSAPI_SetGroupParam(bizManager.GetHandle(), sGroup);
            }
            Int64 nReqId = bizManager.GetNextSequence();
            // retVal.retVal is not assigned here or in the callback, so the answer carries only
            // the code, the message and arg.
            CRetVal<string> retVal = new CRetVal<string>() { nId = nReqId, arg = arg};
            CATSBizManager.CATSBiz_loginfo($"Biz SetETFDicountBasketInfo({retVal.nId}):{etfSymbol}");

            // The components are logged one per line, numbered from 1, after the request summary
            // line.
            int i = 1;
            foreach (ETFDiscountBasketInfo t in components)
            {
                CATSBizManager.CATSBiz_loginfo($"{i++}. {CATSBizBase.DumpObjectSimple(t)}");
            }

            if (CATSAPI_Trade.CATSAPI_Execute_SetETFDiscountBasketInfo(bizManager.GetHandle(),
                delegate (IntPtr recvMsg)
                {
                    int nErrCode = 0;
                    string strErrMsg = "";
                    nErrCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out strErrMsg);

                    // The callback logs the captured nReqId, which is the same value as
                    // retVal.nId.
                    CATSBizManager.CATSBiz_loginfo($"Biz SetETFDicountBasketInfo({nReqId}) CB {nErrCode},{strErrMsg}");

                    retVal.nRetCode = nErrCode;
                    retVal.sErrorMsg = strErrMsg;
                    try
                    {
                        pAnsCB(retVal);
                    }
                    catch (Exception ce)
                    {
                        CATSBizManager.CATSBiz_logerror(ce.ToString());
                    }
                },
                (IntPtr)arg) != 0)
            {
                BizAfterExecCheck(ExceptionLevel.Normal);
            }

            return nReqId;
        }
        #endregion ETF

        #region 改撤
        /// <summary>
        /// 改撤指令
        /// </summary>
        public long CancelReplace(CancelReplaceInfo cancelReplaceInfo, T_CatsBizNotify<int> pAnsCB, long arg)
        {
            // Sends one cancel-replace for an existing order and returns the request id.
            BizBeforeExecCheck();
            CATSAPI_Trade.CATSAPI_Prepare_CancelReplace(bizManager.GetHandle());
            bizManager.SetCatsAcct();

            // All ten fields of cancelReplaceInfo are passed by name, and the same fields are
            // logged below.
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acctType", cancelReplaceInfo.acctType);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acct", cancelReplaceInfo.acct);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "symbol", cancelReplaceInfo.symbol);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "tradeSide", cancelReplaceInfo.tradeSide);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "origOrderNo", cancelReplaceInfo.origOrderNo);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "orderQty", cancelReplaceInfo.orderQty);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "orderPrice", cancelReplaceInfo.orderPrice);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "orderType", cancelReplaceInfo.orderType);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "orderParam", cancelReplaceInfo.orderParam);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "remarks", cancelReplaceInfo.remarks);
            Int64 nReqId = bizManager.GetNextSequence();

            // retVal.retVal is never assigned, so the int result the caller receives carries no
            // data from the answer; only the code and message are filled in.
            CRetVal<int> retVal = new CRetVal<int>() { nId = nReqId, arg = arg };
            CATSBizManager.CATSBiz_loginfo($"Biz CancelReplace({retVal.nId}):acctType={cancelReplaceInfo.acctType},acct={cancelReplaceInfo.acct},symbol={cancelReplaceInfo.symbol},tradeSide={cancelReplaceInfo.tradeSide}," +
                $"origOrderNo={cancelReplaceInfo.origOrderNo},orderQty={cancelReplaceInfo.orderQty},orderPrice={cancelReplaceInfo.orderPrice},orderType={cancelReplaceInfo.orderType},orderParam={cancelReplaceInfo.orderParam},remarks={cancelReplaceInfo.remarks}");

            // No Fetch is made in the callback; the answer is judged only by GetLastError.
            if (CATSAPI_Trade.CATSAPI_Execute_CancelReplace(bizManager.GetHandle(),
                delegate (IntPtr recvMsg)
                {
                    int nErrCode = 0;
                    string strErrMsg = "";
                    nErrCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out strErrMsg);
                    CATSBizManager.CATSBiz_loginfo($"Biz CancelReplace({nReqId}) CB {nErrCode},{strErrMsg}");

                    // A nonzero nRetCode means the cancel-replace request was rejected or failed.
                    retVal.nRetCode = nErrCode;
                    retVal.sErrorMsg = strErrMsg;
                    try
                    {
                        pAnsCB(retVal);
                    }
                    catch (Exception ce)
                    {
                        CATSBizManager.CATSBiz_logerror(ce.ToString());
                    }
                },
                (IntPtr)arg) != 0)
            {
                BizAfterExecCheck(ExceptionLevel.Normal);
            }

            return nReqId;
        }
        #endregion 改撤

        #region 普通投资者将股票代码转成pb富投系统代码
        /// <summary>
        /// 将Cats系统的股票代码转成PB富投系统的股票代码
        /// </summary>
        public long TransferSymbol2PB(List<string> catsSymbolList, T_CatsBizNotify<List<string>> pAnsCB, long arg)
        {
            // Turns a list of CATS symbols into PB symbols in one request, one group parameter per
            // symbol.
            BizBeforeExecCheck();

            CATSAPI_Trade.CATSAPI_Prepare_TransferSymbol2PB(bizManager.GetHandle());
            bizManager.SetCatsAcct();

            // Each symbol is sent as "value=X"; for example, a list of two symbols adds two groups
            // in list order, and an empty list adds none.
            foreach (string catsSymbol in catsSymbolList)
            {
                string sGroup = string.Format("value={0}", catsSymbol);
                CATSAPI.CATSAPI_SetGroupParam(bizManager.GetHandle(), sGroup);
            }
            // The returned id equals retVal.nId in the callback.
            Int64 nReqId = bizManager.GetNextSequence();

            // The result list is created before Execute, so an error answer still delivers an
            // empty list.
            CRetVal<List<string>> retVal = new CRetVal<List<string>>() { nId = nReqId, arg = arg };
            retVal.retVal = new List<string>();
            // Only the count is logged, not the symbols.
            CATSBizManager.CATSBiz_loginfo($"Biz TransferSymbol2PB({retVal.nId}): count {catsSymbolList.Count}");

            if (CATSAPI_Trade.CATSAPI_Execute_TransferSymbol2PB(bizManager.GetHandle(),
                delegate (IntPtr ans)
                {
                    int nErrCode = 0;
                    string strErrMsg = "";
                    nErrCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out strErrMsg);
                    retVal.nRetCode = nErrCode;
                    retVal.sErrorMsg = strErrMsg;
                    CATSBizManager.CATSBiz_loginfo($"Biz TransferSymbol2PB({retVal.nId}) CB {nErrCode},{strErrMsg}");

                    if (nErrCode == 0)
                    {
                        // Only the EqdSymbol result set is fetched, and each row's value field
                        // becomes one entry in the answer list.
                        CATSAPI_Trade.CATSAPI_Fetch_TransferSymbol2PBResult_EqdSymbol(bizManager.GetHandle());
                        while (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                        {
                            // GetRSString reads the field named value from the current row.
                            string sSymbol = GetRSString(bizManager, "value");
                            retVal.retVal.Add(sSymbol);
                        }
                    }
                    try
                    {
                        pAnsCB(retVal);
                    }
                    catch (Exception ce)
                    {
                        CATSBizManager.CATSBiz_logerror(ce.ToString());
                    }
                },
                (IntPtr)arg) != 0)
            {
                BizAfterExecCheck(ExceptionLevel.Normal);
            }

            return nReqId;
        }

        /// <summary>
        /// 授信额度申请撤销
        /// </summary>
        public long CreditQuotaApplyCancel(string AcctType, string Acct, string Currency, T_CatsBizNotify<string> pAnsCB, long arg)
        {
            // Cancels a credit quota application for one account and returns the request id.
            BizBeforeExecCheck();
			CATSAPI_Trade.CATSAPI_Prepare_CreditQuotaApplyCancel(bizManager.GetHandle());
            bizManager.SetCatsAcct();

            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acctType", AcctType);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acct", Acct);
            // A null Currency is sent as an empty string; the log line below still prints the
            // original value.
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "currency", Currency ?? string.Empty);

            // The id returned matches retVal.nId in the callback.
            Int64 nReqId = bizManager.GetNextSequence();
            CRetVal<string> retVal = new CRetVal<string>() { nId = nReqId, retVal = "", arg = arg };
            CATSBizManager.CATSBiz_loginfo($"Biz CreditQuotaApplyCancel({retVal.nId}):acctType={AcctType},acct={Acct},currency={Currency}");


			// The callback reads serialNo rows on success, as the transfer methods do.
			if (CATSAPI_Trade.CATSAPI_Execute_CreditQuotaApplyCancel(bizManager.GetHandle(),
                delegate (IntPtr recvMsg)
                {
                    int nErrCode = 0;
                    string strErrMsg = "";
                    nErrCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out strErrMsg);
                    CATSBizManager.CATSBiz_loginfo($"Biz CreditQuotaApplyCancel({retVal.nId}) CB {nErrCode},{strErrMsg}");
                    if (nErrCode == 0)
                    {
                        CATSAPI_Trade.CATSAPI_Fetch_CreditQuotaApplyCancelResult(bizManager.GetHandle());

                        // If more than one row arrives, the last serialNo read is the one kept.
                        while (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                        {
                            string out_serialNo;
                            CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "serialNo", out out_serialNo);
                            retVal.retVal = out_serialNo;
                        }
                    }

                    // Set on both paths, so a failure reaches the caller with "" and the nonzero
                    // code.
                    retVal.nRetCode = nErrCode;
                    retVal.sErrorMsg = strErrMsg;
                    try
                    {
                        pAnsCB(retVal);
                    }
                    catch (Exception ce)
                    {
                        CATSBizManager.CATSBiz_logerror(ce.ToString());
                    }
                },
                (IntPtr)arg) != 0)
            {
                BizAfterExecCheck(ExceptionLevel.Normal);
            }

            return nReqId;
        }

        /// <summary>
        /// 将PB富投系统的股票代码转成Cats系统的股票代码
        /// </summary>
        public long TransferPB2CatsSymbol(string acctType, List<string> pbSymbolList, T_CatsBizNotify<List<string>> pAnsCB, long arg)
        {
            // The reverse of TransferSymbol2PB, built on the TransferSymbol2CATS Prepare, Execute
            // and Fetch calls.
            BizBeforeExecCheck();

            CATSAPI_Trade.CATSAPI_Prepare_TransferSymbol2CATS(bizManager.GetHandle());
            bizManager.SetCatsAcct();

            // Each PB symbol is added as a "value=X" group in list order; an empty list sends no
            // groups.
            foreach (string sPBSymbol in pbSymbolList)
            {
                string sGroup = string.Format("value={0}", sPBSymbol);
                CATSAPI.CATSAPI_SetGroupParam(bizManager.GetHandle(), sGroup);
            }
            // acctType is set after the groups; the reverse method TransferSymbol2PB sends no
            // acctType.
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acctType", acctType);
            Int64 nReqId = bizManager.GetNextSequence();

            // The list is created before Execute, so an error still delivers an empty, non-null
            // list.
            CRetVal<List<string>> retVal = new CRetVal<List<string>>() { nId = nReqId, arg = arg };
            retVal.retVal = new List<string>();
            // Only the count of symbols is logged, not the symbols.
            CATSBizManager.CATSBiz_loginfo($"Biz TransferPB2CatsSymbol({retVal.nId}): count {pbSymbolList.Count}");

            if (CATSAPI_Trade.CATSAPI_Execute_TransferSymbol2CATS(bizManager.GetHandle(),
                delegate (IntPtr ans)
                {
                    int nErrCode = 0;
                    string strErrMsg = "";
                    nErrCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out strErrMsg);
                    retVal.nRetCode = nErrCode;
                    retVal.sErrorMsg = strErrMsg;
                    CATSBizManager.CATSBiz_loginfo($"Biz TransferPB2CatsSymbol({retVal.nId}) CB {nErrCode},{strErrMsg}");

                    if (nErrCode == 0)
                    {
                        // Only the CatsSymbol result set is read, and each row adds one converted
                        // symbol in the order GetNext returns them.
                        CATSAPI_Trade.CATSAPI_Fetch_TransferSymbol2CATSResult_CatsSymbol(bizManager.GetHandle());
                        while (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                        {
                            string sSymbol = GetRSString(bizManager, "value");
                            retVal.retVal.Add(sSymbol);
                        }
                    }
                    try
                    {
                        // Exceptions thrown by the handler are logged and kept inside the
                        // callback.
                        pAnsCB(retVal);
                    }
                    catch (Exception ce)
                    {
                        CATSBizManager.CATSBiz_logerror(ce.ToString());
                    }
                },
                (IntPtr)arg) != 0)
            {
                // This runs only for a nonzero return from Execute; the request id is returned in
                // both cases.
                BizAfterExecCheck(ExceptionLevel.Normal);
            }

            return nReqId;
        }
        #endregion
    }
}
