/*
 * Wraps account-parameter-category operations and symbol white/black-list operations of the
 * CATSAPI native interface as asynchronous calls on the account manager. Every public method runs
 * the same sequence on the shared bizManager handle: BizBeforeExecCheck, the operation's Prepare_
 * call, SetCatsAcct, then request parameters through SetParam or SetGroupParam. It then takes a
 * sequence id, builds a CRetVal holder and a TS_Notify_t callback, and finally calls Execute_. The
 * callback reads the last error from the same handle; only when that code is zero does it call the
 * Fetch_ function and, where rows are expected, walk them with GetNext. It then hands retVal to
 * the caller's pAnsCB. Because request building and result reading share one handle, parameters
 * must be set after Prepare_ and before Execute_.
 */
using System;
using System.Collections.Generic;
using CATSAPI_CSharp;

namespace CATSBizManager_CSharp
{
    public partial class CCatsAcctManager : CATSBizBase
    {
        /// <summary>
        /// Sends one category filter and returns the request id at once; the
        /// DictAcctParamCategoryItem list arrives later through pAnsCB, whose retVal.nId equals
        /// this returned id, so callers can pair each answer with its call.
        /// </summary>
        public long QueryDictAcctParamCategory(String category, T_CatsBizNotify<List<DictAcctParamCategoryItem>> pAnsCB, long arg = 0)
        {
            BizBeforeExecCheck();
            CATSAPI_Acc.CATSAPI_Prepare_QueryDictAcctParamCategory(bizManager.GetHandle());
            // In every method here SetCatsAcct comes after Prepare_ and before any request
            // parameter is set.
            bizManager.SetCatsAcct();
            // A null category is sent as an empty string, so the native layer never receives null
            // for this parameter.
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "category", category == null ? String.Empty : category);
            // The sequence id is used only for logging and for retVal.nId; it is not passed to
            // Execute_.
            long nReqId = bizManager.GetNextSequence();
            // itemList is the same object stored in retVal.retVal and captured by the callback, so
            // rows added there are exactly what the caller receives.
            List<DictAcctParamCategoryItem> itemList = new List<DictAcctParamCategoryItem>();
            CRetVal<List<DictAcctParamCategoryItem>> retVal = new CRetVal<List<DictAcctParamCategoryItem>>();
            retVal.nId = nReqId; retVal.retVal = itemList; retVal.arg = arg;
            CATSBizManager.CATSBiz_loginfo(string.Format("Biz QueryDictAcctParamCategory({0}):category={1}", nReqId, category));
            // The callback ignores threadContext and reads everything from bizManager's handle,
            // which still carries this operation's state when the native layer reports completion.
            TS_Notify_t p_rsph_cb = new TS_Notify_t((IntPtr threadContext) =>
            {
                int nRetCode = 0;
                String sErrorMsg = "";
                // GetLastError fills both the code and the message; zero is treated as success,
                // since only that branch reads rows.
                nRetCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);
                retVal.nRetCode = nRetCode;
                retVal.sErrorMsg = sErrorMsg;
                CATSBizManager.CATSBiz_loginfo(string.Format("Biz QueryDictAcctParamCategory({0}) CB {1},{2}", nReqId, nRetCode, sErrorMsg));
                if (nRetCode == 0)
                {
                    CATSAPI_Acc.CATSAPI_Fetch_QueryDictAcctParamCategoryResult(bizManager.GetHandle());
                    // GetNext returns 0 while a row is positioned; each pass creates a fresh item
                    // and FillResponse copies the current row into it. With three rows, the list
                    // ends with three items in the order GetNext yields them.
                    while (0 == CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()))
                    {
                        DictAcctParamCategoryItem item = new DictAcctParamCategoryItem();
                        FillResponse(item);
                        itemList.Add(item);
                    }
                }
                // The handler runs on success and on error; on error it gets an empty list plus
                // the nonzero code and message. Exceptions thrown by the handler are logged and do
                // not leave the callback.
                try { pAnsCB(retVal); } catch (Exception ex) { CATSBizManager.CATSBiz_logerror(ex.ToString());}
            });
            // arg travels to Execute_ as the context pointer. A nonzero return is passed to
            // BizAfterExecCheck at ExceptionLevel.Normal, and the id is still returned if that
            // call comes back normally.
            if (0 != CATSAPI_Acc.CATSAPI_Execute_QueryDictAcctParamCategory(bizManager.GetHandle(), p_rsph_cb, (IntPtr)arg))
            {
                BizAfterExecCheck(ExceptionLevel.Normal);
            }
            return nReqId;
        }
        /// <summary>
        /// Sends every item as one group entry and receives one AcctParamResult per sub-result, so
        /// a single call can add several categories and report on each.
        /// </summary>
        public long AddDictAcctParamCategory(List<DictAcctParamCategoryItem> items, T_CatsBizNotify<List<AcctParamResult>> pAnsCB, long arg = 0)
        {
            BizBeforeExecCheck();
            CATSAPI_Acc.CATSAPI_Prepare_AddDictAcctParamCategory(bizManager.GetHandle());
            bizManager.SetCatsAcct();
            long nReqId = bizManager.GetNextSequence();
            CATSBizManager.CATSBiz_loginfo(string.Format("Biz AddDictAcctParamCategory({0})", nReqId));
            // index only numbers the log lines from 1; the lambda captures it and increments it
            // per item.
            var index = 1;
            items.ForEach(x =>
            {
                // Null fields become empty strings, so every group string carries both keys.
                var t_category = x.category == null ? "" : x.category;
                var t_categoryName = x.categoryName == null ? "" : x.categoryName;
                // For category "A1" and a null categoryName the string is
                // "category=A1;categoryName=". Values are inserted as they are.
                string str = "category=" + t_category + ";categoryName=" + t_categoryName;
                // SetGroupParam is called once per item, in list order. An empty list sets no
                // groups, and Execute_ is still called.
                CATSAPI.CATSAPI_SetGroupParam(bizManager.GetHandle(), str);
                CATSBizManager.CATSBiz_loginfo(string.Format("{0}、{1}", index++, str));
            });
            List<AcctParamResult> itemList = new List<AcctParamResult>();
            CRetVal<List<AcctParamResult>> retVal = new CRetVal<List<AcctParamResult>>();
            retVal.nId = nReqId; retVal.retVal = itemList; retVal.arg = arg;
            TS_Notify_t p_rsph_cb = new TS_Notify_t((IntPtr threadContext) =>
            {
                int nRetCode = 0;
                String sErrorMsg = "";
                nRetCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);
                retVal.nRetCode = nRetCode;
                retVal.sErrorMsg = sErrorMsg;
                CATSBizManager.CATSBiz_loginfo(string.Format("Biz AddDictAcctParamCategory({0}) CB {1},{2}", nReqId, nRetCode, sErrorMsg));
                if (nRetCode == 0)
                {
                    // Reads the SubResults set rather than a top-level result; each row becomes
                    // one AcctParamResult filled by FillResponse.
                    CATSAPI_Acc.CATSAPI_Fetch_AddDictAcctParamCategoryResult_SubResults(bizManager.GetHandle());
                    while (0 == CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()))
                    {
                        AcctParamResult item = new AcctParamResult();
                        FillResponse(item);
                        itemList.Add(item);
                    }
                }
                try { pAnsCB(retVal); } catch (Exception ex) { CATSBizManager.CATSBiz_logerror(ex.ToString());}
            });
            // Execute_ receives arg as context here as well; the returned id lets the caller match
            // the later SubResults callback.
            if (0 != CATSAPI_Acc.CATSAPI_Execute_AddDictAcctParamCategory(bizManager.GetHandle(), p_rsph_cb, (IntPtr)arg))
            {
                BizAfterExecCheck(ExceptionLevel.Normal);
            }
            return nReqId;
        }
        /// <summary>
        /// Same group-string encoding and SubResults reading as the add call, but through the
        /// Update Prepare_, Fetch_ and Execute_ functions; arg has no default value here.
        /// </summary>
        public long UpdateDictAcctParamCategory(List<DictAcctParamCategoryItem> items, T_CatsBizNotify<List<AcctParamResult>> pAnsCB, long arg)
        {
            BizBeforeExecCheck();
            CATSAPI_Acc.CATSAPI_Prepare_UpdateDictAcctParamCategory(bizManager.GetHandle());
            bizManager.SetCatsAcct();
            long nReqId = bizManager.GetNextSequence();
            CATSBizManager.CATSBiz_loginfo(string.Format("Biz UpdateDictAcctParamCategory({0})", nReqId));
            var index = 1;
            // Each item yields "category=...;categoryName=..." with nulls turned into empty
            // strings, as in the add call.
            items.ForEach(x =>
            {
                var t_category = x.category == null ? "" : x.category;
                var t_categoryName = x.categoryName == null ? "" : x.categoryName;
                string str = "category=" + t_category + ";categoryName=" + t_categoryName;
                CATSAPI.CATSAPI_SetGroupParam(bizManager.GetHandle(), str);
                CATSBizManager.CATSBiz_loginfo(string.Format("{0}、{1}", index++, str));
            });
            List<AcctParamResult> itemList = new List<AcctParamResult>();
            CRetVal<List<AcctParamResult>> retVal = new CRetVal<List<AcctParamResult>>();
            retVal.nId = nReqId; retVal.retVal = itemList; retVal.arg = arg;
            TS_Notify_t p_rsph_cb = new TS_Notify_t((IntPtr threadContext) =>
            {
                int nRetCode = 0;
                String sErrorMsg = "";
                nRetCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);
                retVal.nRetCode = nRetCode;
                retVal.sErrorMsg = sErrorMsg;
                CATSBizManager.CATSBiz_loginfo(string.Format("Biz UpdateDictAcctParamCategory({0}) CB {1},{2}", nReqId, nRetCode, sErrorMsg));
                if (nRetCode == 0)
                {
                    CATSAPI_Acc.CATSAPI_Fetch_UpdateDictAcctParamCategoryResult_SubResults(bizManager.GetHandle());
                    while (0 == CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()))
                    {
                        AcctParamResult item = new AcctParamResult();
                        FillResponse(item);
                        itemList.Add(item);
                    }
                }
                try { pAnsCB(retVal); } catch (Exception ex) { CATSBizManager.CATSBiz_logerror(ex.ToString());}
            });
            if (0 != CATSAPI_Acc.CATSAPI_Execute_UpdateDictAcctParamCategory(bizManager.GetHandle(), p_rsph_cb, (IntPtr)arg))
            {
                BizAfterExecCheck(ExceptionLevel.Normal);
            }
            return nReqId;
        }
        /// <summary>
        /// Same flow as the update call through the Delete functions; each item is still sent with
        /// both its category and its categoryName.
        /// </summary>
        public long DeleteDictAcctParamCategory(List<DictAcctParamCategoryItem> items, T_CatsBizNotify<List<AcctParamResult>> pAnsCB, long arg)
        {
            BizBeforeExecCheck();
            CATSAPI_Acc.CATSAPI_Prepare_DeleteDictAcctParamCategory(bizManager.GetHandle());
            bizManager.SetCatsAcct();
            long nReqId = bizManager.GetNextSequence();
            CATSBizManager.CATSBiz_loginfo(string.Format("Biz DeleteDictAcctParamCategory({0})", nReqId));
            var index = 1;
            // Both fields go into every group string, even though only the category may be needed
            // to pick a row; nulls become empty strings.
            items.ForEach(x =>
            {
                var t_category = x.category == null ? "" : x.category;
                var t_categoryName = x.categoryName == null ? "" : x.categoryName;
                string str = "category=" + t_category + ";categoryName=" + t_categoryName;
                CATSAPI.CATSAPI_SetGroupParam(bizManager.GetHandle(), str);
                CATSBizManager.CATSBiz_loginfo(string.Format("{0}、{1}", index++, str));
            });
            List<AcctParamResult> itemList = new List<AcctParamResult>();
            CRetVal<List<AcctParamResult>> retVal = new CRetVal<List<AcctParamResult>>();
            retVal.nId = nReqId; retVal.retVal = itemList; retVal.arg = arg;
            TS_Notify_t p_rsph_cb = new TS_Notify_t((IntPtr threadContext) =>
            {
                int nRetCode = 0;
                String sErrorMsg = "";
                nRetCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);
                retVal.nRetCode = nRetCode;
                retVal.sErrorMsg = sErrorMsg;
                CATSBizManager.CATSBiz_loginfo(string.Format("Biz DeleteDictAcctParamCategory({0}) CB {1},{2}", nReqId, nRetCode, sErrorMsg));
                if (nRetCode == 0)
                {
                    CATSAPI_Acc.CATSAPI_Fetch_DeleteDictAcctParamCategoryResult_SubResults(bizManager.GetHandle());
                    while (0 == CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()))
                    {
                        AcctParamResult item = new AcctParamResult();
                        FillResponse(item);
                        itemList.Add(item);
                    }
                }
                try { pAnsCB(retVal); } catch (Exception ex) { CATSBizManager.CATSBiz_logerror(ex.ToString());}
            });
            if (0 != CATSAPI_Acc.CATSAPI_Execute_DeleteDictAcctParamCategory(bizManager.GetHandle(), p_rsph_cb, (IntPtr)arg))
            {
                BizAfterExecCheck(ExceptionLevel.Normal);
            }
            return nReqId;
        }
        /// <summary>
        /// All request fields come from info through SetParam(info). The method returns nothing, so
        /// the id is visible to the caller only as retVal.nId in the callback.
        /// </summary>
        public void ESAcctLoginContact(ESLoginAcctContactReq info, T_CatsBizNotify<int> pAnsCB)
        {
            BizBeforeExecCheck();
            CATSAPI_Acc.CATSAPI_Prepare_ESAcctLoginContact(bizManager.GetHandle());
            bizManager.SetCatsAcct();
            // SetParam(info) follows Prepare_ and SetCatsAcct, matching the order the other
            // methods use for their individual SetParam calls.
            SetParam(info);
            long nReqId = bizManager.GetNextSequence();
            CRetVal<int> retVal = new CRetVal<int>();
            // There is no arg parameter, so retVal.arg is 0 and Execute_ also receives 0 as
            // context.
            retVal.nId = nReqId;retVal.retVal = 0; retVal.arg = 0;
            CATSBizManager.CATSBiz_loginfo(string.Format("Biz ESAcctLoginContact({0}):acctType={1},acct={2},contract={3},loginParam={4}", retVal.nId, info.acctType, info.acct, info.contact, info.loginParam));
            TS_Notify_t p_rsph_cb = new TS_Notify_t((IntPtr threadContext) =>
            {
                int nRetCode = 0;
                String sErrorMsg = "";
                nRetCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);
                retVal.nRetCode = nRetCode;
                retVal.sErrorMsg = sErrorMsg;
                CATSBizManager.CATSBiz_loginfo(string.Format("Biz ESAcctLoginContact({0}) CB {1},{2}", retVal.nId, nRetCode, sErrorMsg));
                // No Fetch_ call is made and no rows are read; the handler gets only the code and
                // message, with retVal.retVal left at 0.
                try { pAnsCB(retVal); } catch (Exception ex) { CATSBizManager.CATSBiz_logerror(ex.ToString());}
            });
            // A nonzero Execute_ return goes to BizAfterExecCheck, as in the other methods.
            if (0 != CATSAPI_Acc.CATSAPI_Execute_ESAcctLoginContact(bizManager.GetHandle(), p_rsph_cb, 0))
            {
                BizAfterExecCheck(ExceptionLevel.Normal);
            }
        }
        /// <summary>
        /// Asks for the contracts of one account type and account. Rows are mapped to EQDContract
        /// by explicit column names rather than by FillResponse, and the list starts empty so an
        /// error yields an empty list.
        /// </summary>
        public void EQDFetchContractList(String eqdAcctType, String eqdContractID, T_CatsBizNotify<List<EQDContract>> pAnsCB, long arg = 0)
        {
            BizBeforeExecCheck();
            CATSAPI_Acc.CATSAPI_Prepare_EQDFetchContractList(bizManager.GetHandle());
            bizManager.SetCatsAcct();
            // Both strings are passed to SetParam unchanged, with no null substitution.
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acctType", eqdAcctType);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acct", eqdContractID);
            long nReqId = bizManager.GetNextSequence();
            CRetVal<List<EQDContract>> retVal = new CRetVal<List<EQDContract>>();
            retVal.nId = nReqId; retVal.retVal = new List<EQDContract>(); retVal.arg = arg;
            CATSBizManager.CATSBiz_loginfo(string.Format("Biz EQDFetchContractList({0}):acctType={1},acct={2}", retVal.nId, eqdAcctType, eqdContractID));
            TS_Notify_t p_rsph_cb = new TS_Notify_t((IntPtr threadContext) =>
            {
                int nRetCode = 0;
                String sErrorMsg = "";
                nRetCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);
                retVal.nRetCode = nRetCode;
                retVal.sErrorMsg = sErrorMsg;
                CATSBizManager.CATSBiz_loginfo(string.Format("Biz EQDFetchContractList({0}) CB {1},{2}", retVal.nId, nRetCode, sErrorMsg));
                if (nRetCode == 0)
                {
                    CATSAPI_Acc.CATSAPI_Fetch_EQDFetchContractListResult(bizManager.GetHandle());
                    // Fetches the result and then its Contracts set; GetNext then iterates the
                    // Contracts rows.
                    CATSAPI_Acc.CATSAPI_Fetch_EQDFetchContractListResult_Contracts(bizManager.GetHandle());
                    while (0 == CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()))
                    {
                        EQDContract item = new EQDContract();
                        // Column names differ from property names: "pdSubClass" feeds
                        // productSubClass, "partyId" feeds partyID and "partyName" feeds
                        // partyShortName.
                        item.contractID = GetRSString(bizManager, "contractId");
                        item.productSubClass = GetRSString(bizManager, "pdSubClass");
                        item.partyID = GetRSString(bizManager, "partyId");
                        item.partyShortName = GetRSString(bizManager, "partyName");
                        item.crossFlag = GetRSString(bizManager, "crossFlag");
                        retVal.retVal.Add(item);
                    }
                }
                try { pAnsCB(retVal); } catch (Exception ex) { CATSBizManager.CATSBiz_logerror(ex.ToString());}
            });
            // Execute_ gets 0 as context; arg reaches the caller only through retVal.arg.
            if (0 != CATSAPI_Acc.CATSAPI_Execute_EQDFetchContractList(bizManager.GetHandle(), p_rsph_cb, 0))
            {
                BizAfterExecCheck(ExceptionLevel.Normal);
            }
        }
        /// <summary>
        /// Filters white or black list entries by account type, account, symbol, list kind and
        /// listFor. Each null string is sent as empty, and the matching WhiteBlackItem rows come
        /// back through pAnsCB.
        /// </summary>
        public void QuerySymbolWhiteOrBlackList(String listFor, bool isWhiteList, String acctType, String acct, String symbol, T_CatsBizNotify<List<WhiteBlackItem>> pAnsCB, long arg)
        {
            BizBeforeExecCheck();
            CATSAPI_Acc.CATSAPI_Prepare_QuerySymbolWhiteOrBlackList(bizManager.GetHandle());
            bizManager.SetCatsAcct();
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acctType", acctType == null ? String.Empty : acctType);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acct", acct == null ? String.Empty : acct);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "symbol", symbol == null ? String.Empty : symbol);
            // The flag is sent as lowercase text, "true" or "false".
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "isWhiteList", isWhiteList ? "true" : "false");
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "listFor", listFor == null ? String.Empty : listFor);
            long nReqId = bizManager.GetNextSequence();
            CRetVal<List<WhiteBlackItem>> retVal = new CRetVal<List<WhiteBlackItem>>();
            retVal.nId = nReqId; retVal.retVal = new List<WhiteBlackItem>(); retVal.arg = arg;
            // Only listFor and isWhiteList are logged. bool.ToString() writes "True" or "False",
            // which differs in case from the value that was sent.
            CATSBizManager.CATSBiz_loginfo(string.Format("Biz QuerySymbolWhiteOrBlackList({0}):listFor={1},isWhiteList={2}", retVal.nId, (listFor == null ? String.Empty : listFor), isWhiteList.ToString()));
            TS_Notify_t p_rsph_cb = new TS_Notify_t((IntPtr threadContext) =>
            {
                int nRetCode = 0;
                String sErrorMsg = "";
                nRetCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);
                retVal.nRetCode = nRetCode;
                retVal.sErrorMsg = sErrorMsg;
                CATSBizManager.CATSBiz_loginfo(string.Format("Biz QuerySymbolWhiteOrBlackList({0}) CB {1},{2}", retVal.nId, nRetCode, sErrorMsg));
                if (nRetCode == 0)
                {
                    // Fetches the result and then its Items set; GetNext iterates the Items rows.
                    CATSAPI_Acc.CATSAPI_Fetch_QuerySymbolWhiteOrBlackListResult(bizManager.GetHandle());
                    CATSAPI_Acc.CATSAPI_Fetch_QuerySymbolWhiteOrBlackListResult_Items(bizManager.GetHandle());
                    while (0 == CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()))
                    {
                        WhiteBlackItem item = new WhiteBlackItem();
                        // GetRSBool reads the flag back as a bool. The quantities use GetRSInt32
                        // with 0 passed as the fallback value.
                        item.isWhiteList = GetRSBool(bizManager, "isWhiteList");
                        item.catsAcct = GetRSString(bizManager, "catsAcct");
                        item.acctType = GetRSString(bizManager, "acctType");
                        item.acct = GetRSString(bizManager, "acct");
                        item.listFor = GetRSString(bizManager, "listFor");
                        item.symbol = GetRSString(bizManager, "symbol");
                        item.tradesideException = GetRSString(bizManager, "tradesideException");
                        item.longQty = GetRSInt32(bizManager, "longQty", 0);
                        item.shortQty = GetRSInt32(bizManager, "shortQty", 0);
                        item.createTime = GetRSString(bizManager, "createTime");
                        item.lastUpdateTime = GetRSString(bizManager, "lastUpdateTime");
                        retVal.retVal.Add(item);
                    }
                }
                try { pAnsCB(retVal); } catch (Exception ex) { CATSBizManager.CATSBiz_logerror(ex.ToString());}
            });
            if (0 != CATSAPI_Acc.CATSAPI_Execute_QuerySymbolWhiteOrBlackList(bizManager.GetHandle(), p_rsph_cb, 0))
            {
                BizAfterExecCheck(ExceptionLevel.Normal);
            }
        }
        /// <summary>
        /// Uses the same five filters, with the same null-to-empty handling, as the query. The
        /// outcome is reported only as an int code.
        /// </summary>
        public void DeleteSymbolWhiteOrBlackList(String listFor, bool isWhiteList, String acctType, String acct, String symbol, T_CatsBizNotify<int> pAnsCB, long arg)
        {
            BizBeforeExecCheck();
            CATSAPI_Acc.CATSAPI_Prepare_DeleteSymbolWhiteOrBlackList(bizManager.GetHandle());
            bizManager.SetCatsAcct();
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acctType", acctType == null ? String.Empty : acctType);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acct", acct == null ? String.Empty : acct);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "symbol", symbol == null ? String.Empty : symbol);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "isWhiteList", isWhiteList ? "true" : "false");
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "listFor", listFor == null ? String.Empty : listFor);
            long nReqId = bizManager.GetNextSequence();
            CRetVal<int> retVal = new CRetVal<int>();
            // retVal.retVal is not set here; the callback fills it.
            retVal.nId = nReqId; retVal.arg = arg;
            CATSBizManager.CATSBiz_loginfo(string.Format("Biz DeleteSymbolWhiteOrBlackList({0}):listFor={1},isWhiteList={2}", retVal.nId, (listFor == null ? String.Empty : listFor), isWhiteList.ToString()));
            TS_Notify_t p_rsph_cb = new TS_Notify_t((IntPtr threadContext) =>
            {
                int nRetCode = 0;
                String sErrorMsg = "";
                nRetCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);
                retVal.nRetCode = nRetCode;
                retVal.sErrorMsg = sErrorMsg;
                // retVal.retVal copies the return code, so the handler sees 0 in both fields on
                // success and the same error code in both on failure.
                retVal.retVal = nRetCode;
                CATSBizManager.CATSBiz_loginfo(string.Format("Biz DeleteSymbolWhiteOrBlackList({0}) CB {1},{2}", retVal.nId, nRetCode, sErrorMsg));
                if (nRetCode == 0)
                {
                    // Fetch_ is called on success, but nothing is read from it.
                    CATSAPI_Acc.CATSAPI_Fetch_DeleteSymbolWhiteOrBlackListResult(bizManager.GetHandle());
                }
                try { pAnsCB(retVal); } catch (Exception ex) { CATSBizManager.CATSBiz_logerror(ex.ToString());}
            });
            if (0 != CATSAPI_Acc.CATSAPI_Execute_DeleteSymbolWhiteOrBlackList(bizManager.GetHandle(), p_rsph_cb, 0))
            {
                BizAfterExecCheck(ExceptionLevel.Normal);
            }
        }
        /// <summary>
        /// Sends each WhiteBlackItem as one group string. catsAcct comes from bizManager.g_CatsAcct
        /// for every entry, so any catsAcct value on the item is not sent.
        /// </summary>
        public void UpdateSymbolWhiteOrBlackList(List<WhiteBlackItem> items, T_CatsBizNotify<int> pAnsCB, long arg)
        {
            BizBeforeExecCheck();
            CATSAPI_Acc.CATSAPI_Prepare_UpdateSymbolWhiteOrBlackList(bizManager.GetHandle());
            bizManager.SetCatsAcct();
            items.ForEach(x =>
            {
                // The flag is written as lowercase "true" or "false", as in the query and delete
                // calls.
                String strisWhiteList = x.isWhiteList ? "true" : "false";
                // For isWhiteList true, acctType "S", acct "123", listFor "X", symbol "ABC", a
                // null tradesideException, longQty 100 and shortQty 0, the string is
                // "isWhiteList=true;catsAcct=<g_CatsAcct>;acctType=S;acct=123;listFor=X;symbol=ABC;tradesideException=;longQty=100;shortQty=0;createTime=;lastUpdateTime=".
                // String.Format renders null as empty, and both time keys are always empty.
                string str = String.Format("isWhiteList={0};catsAcct={1};acctType={2};acct={3};listFor={4};symbol={5};tradesideException={6};longQty={7};shortQty={8}" +
                    ";createTime=;lastUpdateTime=", 
                    strisWhiteList, bizManager.g_CatsAcct, x.acctType, x.acct, x.listFor, x.symbol, x.tradesideException, x.longQty, x.shortQty);
                CATSAPI.CATSAPI_SetGroupParam(bizManager.GetHandle(), str);
            });
            // The id is taken only after all groups are set, and it is not part of the request.
            long nReqId = bizManager.GetNextSequence();
            CRetVal<int> retVal = new CRetVal<int>();
            retVal.nId = nReqId; retVal.arg = arg;
            CATSBizManager.CATSBiz_loginfo(string.Format("Biz UpdateSymbolWhiteOrBlackList({0}):count {1}", retVal.nId, items.Count));
            int index = 1;
            // Logs each item with DumpObjectSimple, numbered from 1, after the group parameters
            // are already set, so the log shows the item objects rather than the strings that were
            // sent.
            items.ForEach(x => CATSBizManager.CATSBiz_loginfo(string.Format("{0}. {1}", index++, DumpObjectSimple(x))));
            TS_Notify_t p_rsph_cb = new TS_Notify_t((IntPtr threadContext) =>
            {
                int nRetCode = 0;
                String sErrorMsg = "";
                nRetCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);
                retVal.nRetCode = nRetCode;
                retVal.sErrorMsg = sErrorMsg;
                // As in the delete call, retVal.retVal mirrors the return code.
                retVal.retVal = nRetCode;
                CATSBizManager.CATSBiz_loginfo(string.Format("Biz UpdateSymbolWhiteOrBlackList({0}) CB {1},{2}", retVal.nId, nRetCode, sErrorMsg));
                if (nRetCode == 0)
                {
                    // Fetch_ is called on success, but no fields are read from it.
                    CATSAPI_Acc.CATSAPI_Fetch_UpdateSymbolWhiteOrBlackListResult(bizManager.GetHandle());
                }
                try { pAnsCB(retVal); } catch (Exception ex) { CATSBizManager.CATSBiz_logerror(ex.ToString());}
            });
            if (0 != CATSAPI_Acc.CATSAPI_Execute_UpdateSymbolWhiteOrBlackList(bizManager.GetHandle(), p_rsph_cb, 0))
            {
                BizAfterExecCheck(ExceptionLevel.Normal);
            }
        }

        /// <summary>
        /// Sends no request parameters. The handler gets only the code and message, with
        /// retVal.retVal fixed at 0 whatever the outcome.
        /// </summary>
        public void ReloadGYT0WhiteList(T_CatsBizNotify<int> pAnsCB, long arg = 0)
        {
            BizBeforeExecCheck();
            CATSAPI_Acc.CATSAPI_Prepare_ReloadGYT0WhiteList(bizManager.GetHandle());
            bizManager.SetCatsAcct();
            long nReqId = bizManager.GetNextSequence();
            CRetVal<int> retVal = new CRetVal<int>();
            retVal.nId = nReqId; retVal.retVal = 0; retVal.arg = arg;
            CATSBizManager.CATSBiz_loginfo(string.Format("Biz ReloadGYT0WhiteList({0})", retVal.nId));
            TS_Notify_t p_rsph_cb = new TS_Notify_t((IntPtr threadContext) =>
            {
                int nRetCode = 0;
                String sErrorMsg = "";
                nRetCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);
                retVal.nRetCode = nRetCode;
                retVal.sErrorMsg = sErrorMsg;
                CATSBizManager.CATSBiz_loginfo(string.Format("Biz ReloadGYT0WhiteList({0}) CB {1},{2}", retVal.nId, nRetCode, sErrorMsg));
                if (nRetCode == 0)
                {
                    // The result is fetched on success, but nothing is read from it.
                    CATSAPI_Acc.CATSAPI_Fetch_ReloadGYT0WhiteListResult(bizManager.GetHandle());
                }
                try { pAnsCB(retVal); } catch (Exception ex) { CATSBizManager.CATSBiz_logerror(ex.ToString());}
            });
            // Execute_ gets 0 as context, while arg is still returned to the caller through
            // retVal.arg.
            if (0 != CATSAPI_Acc.CATSAPI_Execute_ReloadGYT0WhiteList(bizManager.GetHandle(), p_rsph_cb, 0))
            {
                BizAfterExecCheck(ExceptionLevel.Normal);
            }
        }
        /// <summary>
        /// Same flow as ReloadGYT0WhiteList, with one listFor parameter added to the request.
        /// </summary>
        public void ReloadGYT0PlusWhiteList(String listFor, T_CatsBizNotify<int> pAnsCB, long arg = 0)
        {
            BizBeforeExecCheck();
            CATSAPI_Acc.CATSAPI_Prepare_ReloadGYT0PlusWhiteList(bizManager.GetHandle());
            bizManager.SetCatsAcct();
            // listFor is passed unchanged, with no null substitution, unlike the white/black-list
            // query and delete calls.
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "listFor", listFor);
            long nReqId = bizManager.GetNextSequence();
            CRetVal<int> retVal = new CRetVal<int>();
            retVal.nId = nReqId; retVal.retVal = 0; retVal.arg = arg;
            // Only the request id is logged; the listFor value is not.
            CATSBizManager.CATSBiz_loginfo(string.Format("Biz ReloadGYT0PlusWhiteList({0})", retVal.nId));
            TS_Notify_t p_rsph_cb = new TS_Notify_t((IntPtr threadContext) =>
            {
                int nRetCode = 0;
                String sErrorMsg = "";
                nRetCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);
                retVal.nRetCode = nRetCode;
                retVal.sErrorMsg = sErrorMsg;
                CATSBizManager.CATSBiz_loginfo(string.Format("Biz ReloadGYT0PlusWhiteList({0}) CB {1},{2}", retVal.nId, nRetCode, sErrorMsg));
                if (nRetCode == 0)
                {
                    CATSAPI_Acc.CATSAPI_Fetch_ReloadGYT0PlusWhiteListResult(bizManager.GetHandle());
                }
                try { pAnsCB(retVal); } catch (Exception ex) { CATSBizManager.CATSBiz_logerror(ex.ToString());}
            });
            if (0 != CATSAPI_Acc.CATSAPI_Execute_ReloadGYT0PlusWhiteList(bizManager.GetHandle(), p_rsph_cb, 0))
            {
                BizAfterExecCheck(ExceptionLevel.Normal);
            }
        }
    }
}
