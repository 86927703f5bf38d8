/*
 * Runs three queries through the shared CATS API handle: assure targets, common portfolios and
 * index information. Each method writes its request fields onto the handle from bizManager and
 * then passes a callback to bizManager.DoRequest. The callback reads the last error code from the
 * same handle. On success it fetches the result set and walks it row by row into typed objects. It
 * then always calls pAnsCB with a CRetVal holding the list, the error code and the message.
 */
using System.Collections.Generic;
using CATSAPI_CSharp;

namespace CATSBizManager_CSharp
{
    public partial class CCatsTrdManager : CATSBizBase
    {
        // 查询担保标的
        public void QueryAssureTarget(string catsAcct, string portfolioId, string symbol, T_CatsBizNotify<List<AssureTarget>> pAnsCB)
        {
            // The input fields go onto the shared handle before DoRequest is called, so these
            // writes must stay ahead of the DoRequest call at the end of the method.
            CATSAPI.CATSAPI_SetStrField(this.bizManager.GetHandle(), "catsAcct", catsAcct);
            CATSAPI.CATSAPI_SetStrField(this.bizManager.GetHandle(), "portfolioId", portfolioId);
            CATSAPI.CATSAPI_SetStrField(this.bizManager.GetHandle(), "symbol", symbol);

            // The lambda captures the list and the result holder, so each call of this method gets
            // its own pair for its callback to fill.
            List<AssureTarget> respField = new List<AssureTarget>();
            CRetVal<List<AssureTarget>> retVal = new CRetVal<List<AssureTarget>>();

            T_CatsAsyncAnsCB recvData = x =>
            {
                int nErrorCode = 0;
                string errMsg = "";
                // The error code decides everything below; when it is non-zero no rows are read
                // and the callback still receives an empty list.
                nErrorCode = CATSAPI.CATSAPI_GetLastError(this.bizManager.GetHandle(), out errMsg);
                if (nErrorCode == 0)
                {
                    // Fetch loads the result set onto the handle; GetNext returns 0 while there is
                    // a current row, so an empty result gives an empty list.
                    CATSAPI_Trade.CATSAPI_Fetch_QueryAssureTargetResult(this.bizManager.GetHandle());
                    while (CATSAPI.CATSAPI_GetNext(this.bizManager.GetHandle()) == 0)
                    {
                        AssureTarget assureTarget = new AssureTarget();
                        CATSAPI.CATSAPI_GetCStrField(this.bizManager.GetHandle(), "symbol", out assureTarget.m_sSymbol);
                        CATSAPI.CATSAPI_GetCStrField(this.bizManager.GetHandle(), "stockName", out assureTarget.m_sStockName);
                        CATSAPI.CATSAPI_GetCStrField(this.bizManager.GetHandle(), "assureStatus", out assureTarget.m_sAssureStatus);
                        // Float fields are read with ref into the new object's fields, unlike
                        // string fields, which are read with out.
                        CATSAPI.CATSAPI_GetFloatField(this.bizManager.GetHandle(), "assureRatio", ref assureTarget.m_dblAssureRatio);
                        CATSAPI.CATSAPI_GetFloatField(this.bizManager.GetHandle(), "floatRatio", ref assureTarget.m_dblFloatRatio);
                        //公允价和公允价标志
                        CATSAPI.CATSAPI_GetFloatField(this.bizManager.GetHandle(), "fairPrice", ref assureTarget.m_fair_price);
                        CATSAPI.CATSAPI_GetCStrField(this.bizManager.GetHandle(), "fairPriceFlag", out assureTarget.m_fair_price_flag);
                        CATSAPI.CATSAPI_GetCStrField(this.bizManager.GetHandle(), "stockgroup_name", out assureTarget.m_stockgroup_name);
                        CATSAPI.CATSAPI_GetCStrField(this.bizManager.GetHandle(), "stockgroup_no", out assureTarget.m_stockgroup_no);
                        // A failure reading slo_sellbuy_status is logged and the row is still
                        // added, so one missing field does not drop the whole row.
                        try
                        {
                            CATSAPI.CATSAPI_GetCStrField(this.bizManager.GetHandle(), "slo_sellbuy_status", out assureTarget.m_slo_sellbuy_status);
                        }
                        catch (System.Exception ex)
                        {
                            CATSBizManager.CATSBiz_logerror(ex.ToString());
                        }
                        
                        respField.Add(assureTarget);
                    }
                }
                else
                {
                    // Of the three queries, only this one logs a failed request; the caller still
                    // learns of it through nRetCode and sErrorMsg.
                    CATSBizManager.CATSBiz_logerror(string.Format("QueryAssureTarget nErrorCode={0},errMsg={1}", nErrorCode, errMsg));
                }
                // These assignments run on both paths, so pAnsCB is always called, with nRetCode 0
                // and a filled list, or with the error and an empty list.
                retVal.retVal = respField;
                retVal.nRetCode = nErrorCode;
                retVal.sErrorMsg = errMsg;

                try
                {
                    // Exceptions thrown by the caller's callback are caught and logged here, so
                    // they do not leave this lambda.
                    pAnsCB(retVal);
                }
                catch (System.Exception exe)
                {
                    CATSBizManager.CATSBiz_logerror(exe.ToString());
                }

            };
            // From here on, the handle's request fields and results belong to this request until
            // recvData has read them.
            this.bizManager.DoRequest(recvData);
        }

        /// <summary>
        /// 查询公共组合
        /// </summary>
        /// <param name="catsAcct"></param>
        /// <param name="portfolioId"></param>
        /// <param name="pAnsCB"></param>
        public void QueryCommonPortfolio(string catsAcct, string portfolioId, T_CatsBizNotify<List<CommonPortfolio>> pAnsCB)
        {
            CATSAPI.CATSAPI_SetStrField(this.bizManager.GetHandle(), "catsAcct", catsAcct);
            CATSAPI.CATSAPI_SetStrField(this.bizManager.GetHandle(), "portfolioId", portfolioId);    

            List<CommonPortfolio> respField = new List<CommonPortfolio>();
            CRetVal<List<CommonPortfolio>> retVal = new CRetVal<List<CommonPortfolio>>();

            T_CatsAsyncAnsCB recvData = x =>
            {
                int nErrorCode = 0;
                string errMsg = "";
                nErrorCode = CATSAPI.CATSAPI_GetLastError(this.bizManager.GetHandle(), out errMsg);

                // A non-zero code is not logged here; it reaches the caller only through retVal.
                if (nErrorCode == 0)
                {
                    CATSAPI_Trade.CATSAPI_Fetch_QueryCommonPortfolioResult(this.bizManager.GetHandle());
                    while (CATSAPI.CATSAPI_GetNext(this.bizManager.GetHandle()) == 0)
                    {
                        CommonPortfolio commonPortfolio = new CommonPortfolio();
                        CATSAPI.CATSAPI_GetCStrField(this.bizManager.GetHandle(), "catsAcct", out commonPortfolio.sCatsAcct);
                        CATSAPI.CATSAPI_GetCStrField(this.bizManager.GetHandle(), "portfolioId", out commonPortfolio.sPortfolioId);
                        CATSAPI.CATSAPI_GetCStrField(this.bizManager.GetHandle(), "portfolioType", out commonPortfolio.sPortfolioType);
                        CATSAPI.CATSAPI_GetCStrField(this.bizManager.GetHandle(), "portfolioName", out commonPortfolio.sPortfolioName);
                        CATSAPI.CATSAPI_GetCStrField(this.bizManager.GetHandle(), "extraParam", out commonPortfolio.sExtraParam);
                        CATSAPI.CATSAPI_GetCStrField(this.bizManager.GetHandle(), "remark", out commonPortfolio.sRemark);
                        // componnentNum is read as an integer with ref, and the field name is used
                        // as spelled.
                        CATSAPI.CATSAPI_GetIntField(this.bizManager.GetHandle(), "componnentNum", ref commonPortfolio.nComponnentNum);
                        CATSAPI.CATSAPI_GetCStrField(this.bizManager.GetHandle(), "createTime", out commonPortfolio.sCreateTime);
                        
                        respField.Add(commonPortfolio);
                    }
                }
                retVal.retVal = respField;
                retVal.nRetCode = nErrorCode;
                retVal.sErrorMsg = errMsg;

                try
                {
                    pAnsCB(retVal);
                }
                catch (System.Exception exe)
                {
                    CATSBizManager.CATSBiz_logerror(exe.ToString());
                }
            };
            this.bizManager.DoRequest(recvData);
        }

        // 查询指数信息
        public void QueryIndexInfo(string indexCode, T_CatsBizNotify<List<IndexInfo>> pAnsCB)
        {
            // Only the index code is sent; the rows that come back carry their own indexCode, and
            // the callback groups the rows by that value.
            CATSAPI.CATSAPI_SetStrField(this.bizManager.GetHandle(), "indexCode", indexCode);

            List<IndexInfo> respField = new List<IndexInfo>();
            CRetVal<List<IndexInfo>> retVal = new CRetVal<List<IndexInfo>>();

            T_CatsAsyncAnsCB recvData = x =>
            {
                int nErrorCode = 0;
                string errMsg = "";
                nErrorCode = CATSAPI.CATSAPI_GetLastError(this.bizManager.GetHandle(), out errMsg);

                if (nErrorCode == 0)
                {
                    // Each result row is one component of one index, so the rows are grouped by
                    // index code before they are returned.
                    Dictionary<string, IndexInfo> tempDic = new Dictionary<string, IndexInfo>();

                    CATSAPI_Trade.CATSAPI_Fetch_IndexInfoQueryResult(this.bizManager.GetHandle());

                    while (CATSAPI.CATSAPI_GetNext(this.bizManager.GetHandle()) == 0)
                    {
                        string tempIndexCode;
                        CATSAPI.CATSAPI_GetCStrField(this.bizManager.GetHandle(), "indexCode", out tempIndexCode);

                        IndexInfo indexInfo;

                        // The component is read before the lookup because every row adds exactly
                        // one component, whether its index is new or already seen.
                        IndexComponentInfo indexComponentInfo = new IndexComponentInfo();
                        CATSAPI.CATSAPI_GetCStrField(this.bizManager.GetHandle(), "symbol", out indexComponentInfo.sSymbol);
                        CATSAPI.CATSAPI_GetFloatField(this.bizManager.GetHandle(), "weight", ref indexComponentInfo.dblWeight);

                        // For example, rows (A, s1), (A, s2), (B, s3) give two IndexInfo objects:
                        // A with components s1 and s2, and B with s3.
                        if (tempDic.TryGetValue(tempIndexCode, out indexInfo))
                        {
                            indexInfo.v_Components.Add(indexComponentInfo);
                        }
                        else
                        {
                            indexInfo = new IndexInfo();
                            indexInfo.sIndexCode = tempIndexCode;
                            indexInfo.v_Components.Add(indexComponentInfo);
                            tempDic[tempIndexCode] = indexInfo;
                        }
                    }
                    // The output list holds one IndexInfo per distinct index code.
                    foreach (KeyValuePair<string, IndexInfo> item in tempDic)
                    {
                        respField.Add(item.Value);
                    }
                }
                retVal.retVal = respField;
                retVal.nRetCode = nErrorCode;
                retVal.sErrorMsg = errMsg;

                try
                {
                    pAnsCB(retVal);
                }
                catch (System.Exception exe)
                {
                    CATSBizManager.CATSBiz_logerror(exe.ToString());
                }

            };
            this.bizManager.DoRequest(recvData);
        }
    }
}
