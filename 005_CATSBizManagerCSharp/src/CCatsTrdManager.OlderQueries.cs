/*
 * Runs asynchronous trade queries against a native API through the shared `bizManager` handle.
 * Each public method creates a `CRetVal`, registers a callback with `AddTaskSql` or `AddTaskSql2`,
 * and returns that same object, which the callback fills in place. `CommonManageFunc` and
 * `CommonManageFunc_` also build a key/type/data request array and submit it with `AddTaskSql_`.
 * The two credit queries check `reqMap`, write a request into the trade input data store and call
 * `ApiCore`. Every callback reads the last error, selects a result set with a Fetch call and steps
 * through rows with `GetNext`, so the order Fetch, then `GetNext`, then field reads matters on the
 * shared handle.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Runtime.InteropServices;
using CATSAPI_CSharp;
using Google.FlatBuffers;

namespace CATSBizManager_CSharp
{
    /// <summary>
    /// The handle from `bizManager.GetHandle()` acts as one cursor. A Fetch call picks the result
    /// set, `GetNext` returns 0 while a row is current, and the Get*Field calls read from that row.
    /// </summary>
    public class CCatsTrdManager : CATSBizBase
    {

        /// <summary>
        /// 查询打新额度
        /// </summary>
        /// <returns></returns>
        public CRetVal<List<GradeFundInfo>> QueryGradeFundInfo(
            T_CatsBizNotify<List<GradeFundInfo>> pAnsCB )
        {
            // The same `retVal` instance is returned to the caller and captured by the callback.
            // Whatever the callback writes later shows up in the object the caller already holds.
            CRetVal<List<GradeFundInfo>> retVal = new CRetVal<List<GradeFundInfo>>();
            List<GradeFundInfo> respField = new List<GradeFundInfo>();
            // The list is attached before registration, so the caller's reference sees rows that
            // the callback adds afterwards.
            retVal.retVal = respField;

            // `nRetCode` holds the registration result from `AddTaskSql` until the callback
            // overwrites it with the API error code.
            retVal.nRetCode = AddTaskSql(pAnsCB, retVal, (x) =>
            {
                int ret = 0;
                string errInfo = "";
                // A nonzero code skips all fetching. The list stays empty, and the code and
                // message still reach `pAnsCB`.
                ret = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out errInfo);
                if (ret == 0)
                {
                    // Selects the grade-fund result set. The loop below stops at the first nonzero
                    // `GetNext`, so an empty set adds nothing.
                    CATSAPI_Trade.CATSAPI_Fetch_QueryGradeFundInfoResult(bizManager.GetHandle());
                    while (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                    {
                        // A new object per row keeps every list entry distinct, instead of one
                        // object being overwritten row after row.
                        GradeFundInfo info = new GradeFundInfo();
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), 
                            "pSymbol", out info.sPSymbol);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), 
                            "caSymbol", out info.sCaSymbol);
                        CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), 
                            "caRatio", ref info.dblCaRatio);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(),
                            "cbSymbol", out info.sCbSymbol);
                        CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(),
                            "cbRatio", ref info.dblCbRatio);
                        CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(),
                            "pNetWorthYes", ref info.dblPNetWorthYes);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(),
                            "indexCode", out info.sIndexCode);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(),
                            "netWorthDate", out info.sNetWorthDate);
                        respField.Add(info);
                    }
                }
                // These are set after the loop, so the callback receives the final error code
                // together with the filled list.
                retVal.nRetCode = ret;
                retVal.sErrorMsg = errInfo;
                // Exceptions from the consumer's callback are logged here and are not rethrown
                // into the native callback path.
                try
                {
                    pAnsCB(retVal);
                }
                catch (Exception e)
                {
                    CATSBizManager.CATSBiz_logerror(e.ToString());
                }
            }
                );

            // The caller gets `AddTaskSql`'s code in `nRetCode`. The list and error text come only
            // when the callback runs.
            return retVal;
        }

        /// <summary>
        /// 查询产品信息
        /// </summary>
        /// <returns></returns>
        public CRetVal<List<Product>> QueryProduct(
            T_CatsBizNotify<List<Product>> pAnsCB )
        {
            CRetVal<List<Product>> retVal = new CRetVal<List<Product>>();
            List<Product> respField = new List<Product>();
            retVal.retVal = respField;

            retVal.nRetCode = AddTaskSql(pAnsCB, retVal, (x) =>
            {
                int ret = 0;
                string errInfo = "";
                ret = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out errInfo);
                if (ret == 0)
                {
                    // Selects the product result set. Each row becomes one `Product` in the same
                    // order that `GetNext` returns the rows.
                    CATSAPI_Trade.CATSAPI_Fetch_QueryProductResult(bizManager.GetHandle());
                    while (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                    {
                        Product info = new Product();
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(),
                            "productId", out info.sProductId);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(),
                            "productName", out info.sProductName);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(),
                            "productShortName", out info.sProductShortName);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(),
                            "productType", out info.sProductType);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(),
                            "productManager", out info.sProductManager);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(),
                            "trustee", out info.sTrustee);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(),
                            "TACode", out info.sTACode);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(),
                            "startDay", out info.sStartDay);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(),
                            "endDay", out info.sEndDay);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(),
                            "managerId", out info.sManagerId);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(),
                            "iopvCalcType", out info.sIopvCalcType);
                        // `totalShares` is read through the float accessor into `iTotalShares`.
                        CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(),
                            "totalShares", ref info.iTotalShares);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(),
                            "currency", out info.sCurrency);
                        // Fields prefixed with "iv." are read by their full dotted name from the
                        // same current row as the plain fields above.
                        CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(),
                            "iv.securityMarketValue", ref info.dblSecurityMarketValue);
                        CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(),
                            "iv.stockMarketValue", ref info.dblStockMarketValue);
                        CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(),
                            "iv.futureMarketValue", ref info.dblFutureMarketValue);
                        CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(),
                            "iv.bondMarketValue", ref info.dblBondMarketValue);
                        CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(),
                            "iv.fundMarketValue", ref info.dblFundMarketValue);
                        CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(),
                            "iv.chinextMarketValue", ref info.dblChinextMarketValue);
                        CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(),
                            "iv.smeMarketValue", ref info.dblSmeMarketValue);
                        CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(),
                            "iv.bFundMarketValue", ref info.dblBFundMarketValue);
                        CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(),
                            "iv.indexFutureMarketValue", ref info.dblIndexFutureMarketValue);
                        CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(),
                            "iv.commodityFutureMarketValue", ref info.dblCommodityFutureMarketValue);
                        CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(),
                            "iv.bondFutureMarketValue", ref info.dblBondFutureMarketValue);
                        CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(),
                            "iv.indexFutureLongMarketValue", ref info.dblIndexFutureLongMarketValue);
                        CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(),
                            "iv.indexFutureShortMarketValue", ref info.dblIndexFutureShortMarketValue);
                        CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(),
                            "iv.commodityFutureLongMarketValue", ref info.dblCommodityFutureLongMarketValue);
                        CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(),
                            "iv.commodityFutureShortMarketValue", ref info.dblCommodityFutureShortMarketValue);
                        CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(),
                            "iv.bondFutureLongMarketValue", ref info.dblBondFutureLongMarketValue);
                        CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(),
                            "iv.bondFutureShortMarketValue", ref info.dblBondFutureShortMarketValue);
                        CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(),
                            "iv.securityEnableBalance", ref info.dblSecurityEnableBalance);
                        CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(),
                            "iv.futureEnableBalance", ref info.dblFutureEnableBalance);
                        CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(),
                            "iv.futureMargin", ref info.dblFutureMargin);
                        CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(),
                            "iv.futureUseMargin", ref info.dblFutureUseMargin);
                        CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(),
                            "iv.indexFutureUseMargin", ref info.dblIndexFutureUseMargin);
                        CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(),
                            "iv.commodityFutureUseMargin", ref info.dblCommodityFutureUseMargin);
                        CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(),
                            "iv.bondFutureUseMargin", ref info.dblBondFutureUseMargin);
                        CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(),
                            "iv.netValue", ref info.dblNetValue);
                        CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(),
                            "iv.preNetValeu", ref info.dblPreNetValeu);
                        CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(),
                            "iv.unitNetValue", ref info.dblUnitNetValue);
                        CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(),
                            "iv.preUnitNetValue", ref info.dblPreUnitNetValue);
                        CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(),
                            "iv.bFundUnitNetValue", ref info.dblBFundUnitNetValue);
                        CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(),
                            "iv.bFundPreUnitNetValue", ref info.dblBFundPreUnitNetValue);
                        CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(),
                            "iv.firstTenStockRatio", ref info.dblFirstTenStockRatio);
                        CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(),
                            "iv.securityAcctEquity", ref info.dblSecurityAcctEquity);
                        CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(),
                            "iv.futureAcctEquity", ref info.dblFutureAcctEquity);
                        // `iv.productShare` is the only field in this row read through the integer
                        // accessor.
                        CATSAPI.CATSAPI_GetIntField(bizManager.GetHandle(),
                            "iv.productShare", ref info.iProductShare);
                        respField.Add(info);
                    }
                }
                retVal.nRetCode = ret;
                retVal.sErrorMsg = errInfo;
                try
                {
                    pAnsCB(retVal);
                }
                catch (Exception e)
                {
                    // A thrown `pAnsCB` is only logged, so `retVal` keeps the code and message
                    // that were set just before.
                    CATSBizManager.CATSBiz_logerror(e.ToString());
                }
            }
                );

            return retVal;
        }

        /// <summary>
        /// 通用管理函数
        /// </summary>
        /// <returns></returns>
        public CRetVal<CommonManageFuncResp> CommonManageFunc(
            string inData,
            T_CatsBizNotify<CommonManageFuncResp> pAnsCB)
        {
            CRetVal<CommonManageFuncResp> retVal = new CRetVal<CommonManageFuncResp>();

            // Looks up the procedure's metadata: the column names of both result sets, the input
            // and result counts, and the callback index and data range used at submission.
            var procProtoRelInfo = CkdbUtils.GetProcProtoRelInfo("p_cats_jy_ManageFunc");
            List<string> retColNames = procProtoRelInfo.retColNames;
            // The response is sized from the procedure's input and result counts. `resultList` and
            // `rs1List` receive the rows.
            CommonManageFuncResp respField = new CommonManageFuncResp(procProtoRelInfo.inputCount, procProtoRelInfo.resultCount);
            List<string> retRs1ColNames = procProtoRelInfo.retRs1ColNames;
            retVal.retVal = respField;

            retVal.nRetCode = AddTaskSql(pAnsCB, retVal, (x) =>
            {
                int ret = 0;
                string errInfo = "";
                // The GBK variant is used here, so the error text and the string fields below go
                // through the GBK accessors instead of the plain ones.
                ret = CATSAPI.CATSAPI_GetLastErrorGBK(bizManager.GetHandle(), ref errInfo);
                // Logs the task id with the outcome, so a reply can be matched to its request in
                // the log.
                CATSBizManager.CATSBiz_loginfo(string.Format("Biz CommonManageFunc({0}) CB {1},{2}", retVal.nId, ret, errInfo));
                if (ret == 0)
                {
                    // Selects the first result set of the stored-procedure reply.
                    CATSAPI_Inner.CATSAPI_Fetch_DBSPExecuteResult(bizManager.GetHandle());
                    // A null `retColNames` stops the loop before `GetNext` is called, leaving
                    // `resultList` empty.
                    while (retColNames != null && CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                    {
                        var sList = new List<string>();
                        string tmp = "";
                        // Columns are read in `retColNames` order. Index k of each row list
                        // matches `retColNames[k]`, e.g. names ["a","b"] give rows like [aValue,
                        // bValue].
                        foreach (var s in retColNames)
                        {
                            CATSAPI.CATSAPI_GetCStrFieldGBK(bizManager.GetHandle(), s, ref tmp);
                            sList.Add(tmp);
                        }
                        respField.resultList.Add(sList);
                    }
                    // The second result set is selected only after the first has been read to its
                    // end, because both use the same handle cursor.
                    CATSAPI_Inner.CATSAPI_Fetch_DBSPExecuteResult_RS1(bizManager.GetHandle());
                    // Same as the first set, but driven by `retRs1ColNames`. A null list leaves
                    // `rs1List` empty.
                    while (retRs1ColNames != null && CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                    {
                        var sList = new List<string>();
                        string tmp = "";
                        foreach (var s in retRs1ColNames)
                        {
                            CATSAPI.CATSAPI_GetCStrFieldGBK(bizManager.GetHandle(), s, ref tmp);
                            sList.Add(tmp);
                        }
                        respField.rs1List.Add(sList);
                    }
                }
                retVal.nRetCode = ret;
                retVal.sErrorMsg = errInfo;
                try
                {
                    pAnsCB(retVal);
                }
                catch (Exception e)
                {
                    CATSBizManager.CATSBiz_logerror(e.ToString());
                }
            }
                );

            // What follows builds a JSON-style array of {"k","t","d"} objects describing the task.
            // The callback above is registered before this request is submitted.
            int nInTotalCount = procProtoRelInfo.inputCount;
            int nOutTotalCount = procProtoRelInfo.resultCount;
            var sb = new StringBuilder();
            sb.Append("[");
            // The type flag "t" is 0 for TaskType, ProcName, ParaPackType, Input and Result
            // entries, and 1 for InputCount and OutputCount.
            sb.AppendFormat("{{\"k\":\"{0}\",\"t\":\"{1}\",\"d\":\"{2}\"}},", "TaskType", 0, "dbsp_exec");
            sb.AppendFormat("{{\"k\":\"{0}\",\"t\":\"{1}\",\"d\":\"{2}\"}},", "ProcName", 0, "p_cats_jy_ManageFunc");
            sb.AppendFormat("{{\"k\":\"{0}\",\"t\":\"{1}\",\"d\":\"{2}\"}},", "InputCount", 1, nInTotalCount.ToString());
            sb.AppendFormat("{{\"k\":\"{0}\",\"t\":\"{1}\",\"d\":\"{2}\"}},", "OutputCount", 1, nOutTotalCount.ToString());
            // ParaPackType carries the integer value of `EnumParaPack.eFieldSeperateData`, written
            // as text in "d".
            sb.AppendFormat("{{\"k\":\"{0}\",\"t\":\"{1}\",\"d\":\"{2}\"}},", "ParaPackType", 0, (int)EnumParaPack.eFieldSeperateData);

            // One entry, Input_00, holds all of `inData`, whatever `inputCount` says. It is
            // escaped so quotes and backslashes cannot close the "d" string early. A null `inData`
            // formats as an empty string.
            sb.AppendFormat("{{\"k\":\"{0}_{1}\",\"t\":\"{2}\",\"d\":\"{3}\"}},", "Input", 0.ToString("D2"), 0, EscapeEntryText(inData));

            // One empty placeholder per output: a resultCount of 3 adds Result_00, Result_01 and
            // Result_02. From 100 upward, "D2" gives three digits, e.g. Result_100.
            for (var i = 0; i < nOutTotalCount; i++)
            {
                sb.AppendFormat("{{\"k\":\"{0}_{1}\",\"t\":\"{2}\",\"d\":\"{3}\"}},", "Result", i.ToString("D2"), 0, "");
            }

            // Drops the comma after the last entry. The fixed entries mean at least six objects
            // precede it, so a character is always there to remove. With resultCount 2 the array
            // holds eight objects.
            sb.Remove(sb.Length - 1, 1);
            sb.Append("]");
            try
            {
                string retStr = sb.ToString();
                // Submits the request with the callback index and data range from the procedure
                // metadata. A successful call overwrites the code that `AddTaskSql` stored.
                retVal.nRetCode = AddTaskSql_(procProtoRelInfo.cbIdx, procProtoRelInfo.cbDataIdx_begin, procProtoRelInfo.cbDataIdx_count, retStr, retVal);
            }
            catch (Exception e)
            {
                CATSBizManager.CATSBiz_logerror(e.ToString());
            }

            return retVal;
        }

        /// <summary>
        /// 通用管理函数
        /// </summary>
        /// <returns></returns>
        public CRetVal<CommonManageFuncResp> CommonManageFunc_(
            string inData,
            T_CatsBizNotify<CommonManageFuncResp> pAnsCB)
        {
            // Performs the same steps as `CommonManageFunc`, with the same procedure name, the
            // same request layout and the same "Biz CommonManageFunc" log text. Log lines from
            // either method therefore look identical.
            CRetVal<CommonManageFuncResp> retVal = new CRetVal<CommonManageFuncResp>();

            var procProtoRelInfo = CkdbUtils.GetProcProtoRelInfo("p_cats_jy_ManageFunc");
            List<string> retColNames = procProtoRelInfo.retColNames;
            CommonManageFuncResp respField = new CommonManageFuncResp(procProtoRelInfo.inputCount, procProtoRelInfo.resultCount);
            List<string> retRs1ColNames = procProtoRelInfo.retRs1ColNames;
            retVal.retVal = respField;

            // As in `CommonManageFunc`, the callback fills `resultList` from the first result set
            // and `rs1List` from RS1, each row ordered by the metadata's column names.
            retVal.nRetCode = AddTaskSql(pAnsCB, retVal, (x) =>
            {
                int ret = 0;
                string errInfo = "";
                ret = CATSAPI.CATSAPI_GetLastErrorGBK(bizManager.GetHandle(), ref errInfo);
                CATSBizManager.CATSBiz_loginfo(string.Format("Biz CommonManageFunc({0}) CB {1},{2}", retVal.nId, ret, errInfo));
                if (ret == 0)
                {
                    CATSAPI_Inner.CATSAPI_Fetch_DBSPExecuteResult(bizManager.GetHandle());
                    // The null check on the column list comes first, so `GetNext` is not called
                    // for a result set without known columns.
                    while (retColNames != null && CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                    {
                        var sList = new List<string>();
                        string tmp = "";
                        foreach (var s in retColNames)
                        {
                            CATSAPI.CATSAPI_GetCStrFieldGBK(bizManager.GetHandle(), s, ref tmp);
                            sList.Add(tmp);
                        }
                        respField.resultList.Add(sList);
                    }
                    CATSAPI_Inner.CATSAPI_Fetch_DBSPExecuteResult_RS1(bizManager.GetHandle());
                    while (retRs1ColNames != null && CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                    {
                        var sList = new List<string>();
                        string tmp = "";
                        foreach (var s in retRs1ColNames)
                        {
                            CATSAPI.CATSAPI_GetCStrFieldGBK(bizManager.GetHandle(), s, ref tmp);
                            sList.Add(tmp);
                        }
                        respField.rs1List.Add(sList);
                    }
                }
                retVal.nRetCode = ret;
                retVal.sErrorMsg = errInfo;
                try
                {
                    pAnsCB(retVal);
                }
                catch (Exception e)
                {
                    CATSBizManager.CATSBiz_logerror(e.ToString());
                }
            }
                );

            // The request array is built exactly as in `CommonManageFunc`: five fixed entries, one
            // Input_00 and one Result_NN per output.
            int nInTotalCount = procProtoRelInfo.inputCount;
            int nOutTotalCount = procProtoRelInfo.resultCount;
            var sb = new StringBuilder();
            sb.Append("[");
            sb.AppendFormat("{{\"k\":\"{0}\",\"t\":\"{1}\",\"d\":\"{2}\"}},", "TaskType", 0, "dbsp_exec");
            sb.AppendFormat("{{\"k\":\"{0}\",\"t\":\"{1}\",\"d\":\"{2}\"}},", "ProcName", 0, "p_cats_jy_ManageFunc");
            sb.AppendFormat("{{\"k\":\"{0}\",\"t\":\"{1}\",\"d\":\"{2}\"}},", "InputCount", 1, nInTotalCount.ToString());
            sb.AppendFormat("{{\"k\":\"{0}\",\"t\":\"{1}\",\"d\":\"{2}\"}},", "OutputCount", 1, nOutTotalCount.ToString());
            sb.AppendFormat("{{\"k\":\"{0}\",\"t\":\"{1}\",\"d\":\"{2}\"}},", "ParaPackType", 0, (int)EnumParaPack.eFieldSeperateData);

            sb.AppendFormat("{{\"k\":\"{0}_{1}\",\"t\":\"{2}\",\"d\":\"{3}\"}},", "Input", 0.ToString("D2"), 0, EscapeEntryText(inData));

            for (var i = 0; i < nOutTotalCount; i++)
            {
                sb.AppendFormat("{{\"k\":\"{0}_{1}\",\"t\":\"{2}\",\"d\":\"{3}\"}},", "Result", i.ToString("D2"), 0, "");
            }

            // Removes the final comma before the closing bracket so the array ends with an object.
            sb.Remove(sb.Length - 1, 1);
            sb.Append("]");
            try
            {
                string retStr = sb.ToString();
                // Submission errors are caught and logged, and `retVal` is returned either way.
                retVal.nRetCode = AddTaskSql_(procProtoRelInfo.cbIdx, procProtoRelInfo.cbDataIdx_begin, procProtoRelInfo.cbDataIdx_count, retStr, retVal);
            }
            catch (Exception e)
            {
                CATSBizManager.CATSBiz_logerror(e.ToString());
            }

            return retVal;
        }

        /// <summary>
        /// Backslashes are doubled before quotes are escaped. Doing it the other way round would
        /// double the backslash just added before each quote. For example, say "hi"\ becomes say
        /// \"hi\"\\. A null input is returned unchanged. No other characters are altered.
        /// </summary>
        private static string EscapeEntryText(string s)
        {
            return s == null ? s : s.Replace("\\", "\\\\").Replace("\"", "\\\"");
        }

        /// <summary>
        /// 查询信用合约
        /// </summary>
        /// <returns></returns>
        public CRetVal<QueryCreditCompactRsp> QueryCreditCompact(
            Dictionary<string, string> reqMap,
            T_CatsBizNotify<QueryCreditCompactRsp> pAnsCB)
        {
            CRetVal<QueryCreditCompactRsp> retVal = new CRetVal<QueryCreditCompactRsp>();
            retVal.retVal = new QueryCreditCompactRsp();

            // `positionStr` defaults to 0. If the key is present but unparsable, `int.TryParse`
            // also leaves 0, so the query starts from the beginning.
            int positionStr = 0;
            int curdate = 0;
            bool bval;
            // The key itself is required. Without it the method returns `RE_PARAM_ERROR` before
            // any callback is registered or request is sent.
            if (reqMap.TryGetValue("positionStr", out var value))
            {
                int.TryParse(value, out positionStr);
            }
            else
            {
                CATSBizManager.CATSBiz_logerror("[QueryCreditCompact]reqMap not contains positionStr");
                retVal.nRetCode = (int)ReturnSpecialErrorCode.RE_PARAM_ERROR;
                retVal.sErrorMsg = ReturnCodeEx.ErrMsg_ParamError + "[positionStr]";
                return retVal;
            }
            // `curdate` is optional. If it is missing it stays 0. If it is present but not an
            // integer, today's date is used instead.
            if (reqMap.TryGetValue("curdate", out var curDateStr))
            {
                bval = int.TryParse(curDateStr, out curdate);
                if (!bval)
                {
                    // Packs the date as year*10000 + month*100 + day. Month 3, day 7 add 307 to
                    // the year times 10000.
                    curdate = DateTime.Now.Year * 10000 + DateTime.Now.Month * 100 + DateTime.Now.Day;
                }
            }

            QueryCreditCompactReq req = new QueryCreditCompactReq();
            req.m_nPositionStr = positionStr;
            req.m_nCurdate = curdate;

            // Registers the callback under this request type's id. The request data is written and
            // the query issued only after this line.
            retVal.nRetCode = AddTaskSql2(QueryCreditCompactReq.GetReqID(), pAnsCB, retVal, (x) =>
            {
                int ret = 0;
                string errInfo = "";
                ret = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out errInfo);
                // Code and message are stored before any fetch, so a nonzero code reaches `pAnsCB`
                // with an empty `m_Compacts`.
                retVal.nRetCode = ret;
                retVal.sErrorMsg = errInfo;
                CATSBizManager.CATSBiz_loginfo(string.Format("Biz QueryCreditCompact({0}) CB {1},{2}", retVal.nId, ret, errInfo));

                if (ret == 0)
                {
                    // The first result set carries the paging position. Only its first row is
                    // read, and `positionStr` is left unset if there is none.
                    CATSAPI_Trade.CATSAPI_Fetch_QueryCreditCurrentCompactResult(bizManager.GetHandle());
                    if (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                    {
                        retVal.retVal.positionStr = GetRSString(bizManager, "positionStr");
                    }

                    // The compact rows come from a separate result set, selected after the
                    // position row has been read.
                    CATSAPI_Trade.CATSAPI_Fetch_QueryCreditCurrentCompactResult_CreditCurrentCompact(bizManager.GetHandle());
                    while (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                    {
                        var c = new CreditCompact();
                        // Dates and entrust numbers use the integer accessor, amounts and ratios
                        // the float one, and codes and statuses the string one.
                        CATSAPI.CATSAPI_GetIntField(bizManager.GetHandle(), "open_date", ref c.m_nOpen_date);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "compact_id", out c.m_strCompact_id);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "client_id", out c.m_strClient_id);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "fund_account", out c.m_strFund_account);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "money_type", out c.m_strMoney_type);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "exchange_type", out c.m_strExchange_type);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "stock_account", out c.m_strStock_account);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "stock_code", out c.m_strStock_code);
                        CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "crdt_ratio", ref c.m_dblCrdt_ratio);
                        CATSAPI.CATSAPI_GetIntField(bizManager.GetHandle(), "entrust_no", ref c.m_nEntrust_no);
                        CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "entrust_price", ref c.m_dblEntrust_price);
                        CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "entrust_amount", ref c.m_dblEntrust_amount);
                        CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "business_amount", ref c.m_dblBusiness_amount);
                        CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "business_balance", ref c.m_dblBusiness_balance);
                        CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "business_fare", ref c.m_dblBusiness_fare);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "compact_type", out c.m_strCompact_type);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "compact_status", out c.m_strCompact_status);
                        CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "real_compact_balance", ref c.m_dblReal_compact_balance);
                        CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "real_compact_amount", ref c.m_dblReal_compact_amount);
                        CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "real_compact_fare", ref c.m_dblReal_compact_fare);
                        CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "real_compact_interest", ref c.m_dblReal_compact_interest);
                        CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "repaid_interest", ref c.m_dblRepaid_interest);
                        CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "repaid_amount", ref c.m_dblRepaid_amount);
                        CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "repaid_balance", ref c.m_dblRepaid_balance);
                        CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "compact_interest", ref c.m_dblCompact_interest);
                        CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "used_bail_balance", ref c.m_dblUsed_bail_balance);
                        CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "year_rate", ref c.m_dblYear_rate);
                        CATSAPI.CATSAPI_GetIntField(bizManager.GetHandle(), "ret_end_date", ref c.m_nRet_end_date);
                        CATSAPI.CATSAPI_GetIntField(bizManager.GetHandle(), "date_clear", ref c.m_nDate_clear);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "compact_postpone_status", out c.m_compact_postpone_status);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "compact_source", out c.m_strCompact_source);

                        // Compacts are stored by compact id, so a later row with the same
                        // `m_strCompact_id` replaces an earlier one.
                        retVal.retVal.m_Compacts[c.m_strCompact_id] = c;
                    }
                }

                try
                {
                    pAnsCB(retVal);
                }
                catch (Exception e)
                {
                    CATSBizManager.CATSBiz_logerror(e.ToString());
                }
            }
                );

            // The request fields are written into the "CATSAPI_DataStore_Trade_In" store on the
            // handle before the `ApiCore` call that uses this account's handle.
            req.AddDataToDataStore("CATSAPI_DataStore_Trade_In", bizManager.GetHandle());
            ApiCore.QueryCreditCompact(AcctInfo.AcctHandle, bizManager.GetHandle());

            return retVal;
        }

        /// <summary>
        /// 查询融券负债合约标的可还数量
        /// </summary>
        /// <returns></returns>
        public CRetVal<QueryCreditEnsloSecuQtyRsp> QueryCreditEnsloSecuQty(
            Dictionary<string, string> reqMap,
            T_CatsBizNotify<QueryCreditEnsloSecuQtyRsp> pAnsCB)
        {
            CRetVal<QueryCreditEnsloSecuQtyRsp> retVal = new CRetVal<QueryCreditEnsloSecuQtyRsp>();
            retVal.retVal = new QueryCreditEnsloSecuQtyRsp();

            // `qty` and `ensloAmt` default to 0 when their keys are absent.
            int positionStr = 0;
            int qty = 0;
            double ensloAmt = 0;
            bool bval;
            // `positionStr` is required, but an unparsable value silently becomes 0, as in
            // `QueryCreditCompact`.
            if (reqMap.TryGetValue("positionStr", out var value))
            {
                int.TryParse(value, out positionStr);
            }
            else
            {
                CATSBizManager.CATSBiz_logerror("[QueryCreditEnsloSecuQty]reqMap not contains positionStr");
                retVal.nRetCode = (int)ReturnSpecialErrorCode.RE_PARAM_ERROR;
                retVal.sErrorMsg = ReturnCodeEx.ErrMsg_ParamError + "[positionStr]";
                return retVal;
            }
            // Unlike `positionStr`, a present but non-integer `qty` is rejected with
            // `RE_PARAM_ERROR`, e.g. "12.5" fails.
            if (reqMap.TryGetValue("qty", out var qtyStr))
            {
                bval = int.TryParse(qtyStr, out qty);
                if (!bval)
                {
                    CATSBizManager.CATSBiz_logerror("[QueryCreditEnsloSecuQty]reqMap qty invalid");
                    retVal.nRetCode = (int)ReturnSpecialErrorCode.RE_PARAM_ERROR;
                    retVal.sErrorMsg = ReturnCodeEx.ErrMsg_ParamError + "[qty]";
                    return retVal;
                }
            }

            if (reqMap.TryGetValue("ensloAmt", out var ensloAmtStr))
            {
                // `double.TryParse` uses the current culture, so the accepted decimal separator
                // depends on the machine's settings.
                bval = double.TryParse(ensloAmtStr, out ensloAmt);
                if (!bval)
                {
                    CATSBizManager.CATSBiz_logerror("[QueryCreditEnsloSecuQty]reqMap ensloAmt invalid");
                    retVal.nRetCode = (int)ReturnSpecialErrorCode.RE_PARAM_ERROR;
                    retVal.sErrorMsg = ReturnCodeEx.ErrMsg_ParamError + "[ensloAmt]";
                    return retVal;
                }
            }

            QueryCreditEnsloSecuQtyReq req = new QueryCreditEnsloSecuQtyReq
            {
                m_nPositionStr = positionStr,//默认从头开始查询
                m_nQty = qty,
                m_dblEnsloAmt = ensloAmt,
            };
            // The callback is tied to this request type's id, and the request reaches the data
            // store only after registration.
            retVal.nRetCode = AddTaskSql2(QueryCreditEnsloSecuQtyReq.GetReqID(), pAnsCB, retVal, (x) =>
            {
                int ret = 0;
                string errInfo = "";
                ret = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out errInfo);
                retVal.nRetCode = ret;
                retVal.sErrorMsg = errInfo;
                CATSBizManager.CATSBiz_loginfo(string.Format("Biz QueryCreditEnsloSecuQty({0}) CB {1},{2}", retVal.nId, ret, errInfo));

                if (ret == 0)
                {
                    CATSAPI_Trade.CATSAPI_Fetch_QueryCreditEnsloSecuQtyResult(bizManager.GetHandle());
                    // The first result set supplies the next paging position from its first row,
                    // if it has one.
                    if (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                    {
                        retVal.retVal.positionStr = GetRSString(bizManager, "positionStr");
                    }

                    // Item rows come from their own result set and are appended in the order that
                    // `GetNext` returns them.
                    CATSAPI_Trade.CATSAPI_Fetch_QueryCreditEnsloSecuQtyResult_Items(bizManager.GetHandle());
                    while (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                    {
                        var c = new CreditEnsloSecuQty();
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "symbol", out c.symbol);
                        CATSAPI.CATSAPI_GetIntField(bizManager.GetHandle(), "qty", ref c.qty);
                        // The `transferAmt` column is stored in `transferableQuantity`.
                        CATSAPI.CATSAPI_GetIntField(bizManager.GetHandle(), "transferAmt", ref c.transferableQuantity);
                        // Items go into a list, so repeated symbols are kept as separate entries,
                        // unlike the keyed compacts above.
                        retVal.retVal.m_Qtys.Add(c);
                    }
                }

                try
                {
                    pAnsCB(retVal);
                }
                catch (Exception e)
                {
                    CATSBizManager.CATSBiz_logerror(e.ToString());
                }
            }
                );

            // Writes positionStr, qty and ensloAmt into the trade input store, then issues the
            // query for the account handle.
            req.AddDataToDataStore("CATSAPI_DataStore_Trade_In", bizManager.GetHandle());
            ApiCore.QueryCreditEnsloSecuQty(AcctInfo.AcctHandle, bizManager.GetHandle());

            return retVal;
        }

    }
}
