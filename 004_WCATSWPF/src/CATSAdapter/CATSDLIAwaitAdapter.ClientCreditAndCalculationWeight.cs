using CATSBizManager_CSharp;
using zentevia;
using Google.FlatBuffers;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using WCATSWPF.Model;
using WCATSWPF.ViewModel;
using WCATSWPF.ViewModel.FinancingMargin;
using WCATSWPF.ViewModel.Strategy.PortfolioService;

namespace WCATSWPF.CATSAdapter;

/// <summary>
/// CATSDLI 的异步方式调用
/// 传入异步的话 <see cref="CATSDLIAdapter.m_wellavexCallBackFunc"/> 会接到的是异步返回的结果
/// </summary>
internal static partial class CATSDLIAwaitAdapter
{
#if OTHER_VERSION // another version of GetClientSloSellbuy: CATSDLIAwaitAdapter.ProductsAndPlans.cs builds it
    /// <summary>
    /// 获取客户委托标的股票卖出买入数 (限SLO账户)
    /// </summary>
    /// <param name="acctType">账户类型</param>
    /// <param name="acct">账户</param>
    /// <returns></returns>
    public static async Task<CRetVal<List<ClientSloSellbuyItem>>> GetClientSloSellbuy(string acctType, string acct)
    {
        #region 初始化返回值
        var retVal = new CRetVal<List<ClientSloSellbuyItem>>();
        retVal.retVal = new List<ClientSloSellbuyItem>();
        #endregion

        try
        {
            #region 通过资金账户获取账户类型和账号回参翻译公共部分
            // The incoming account type and number are replaced by the translated pair before any
            // request field is built. Every later field, including finAcNo and the common
            // parameters, uses the translated values.
            var acctRet = await AgreeMarginAutoHSCreditAcctTradeLoginMng.TranslateFastToHSAcct(acctType, acct);
            if (acctRet.nRetCode != 0)
            {
                // A failed translation copies its code and message but does not return. The method
                // goes on with acctRet.retVal, and a later success does not clear the code set
                // here.
                retVal.nRetCode = acctRet.nRetCode;
                retVal.sErrorMsg = acctRet.sErrorMsg;
            }
            acctType = acctRet.retVal.Item1;
            acct = acctRet.retVal.Item2;
            #endregion

            #region 构建请求参数
            ///使用flatbuffer C#构建请求参数
            FlatBufferBuilder flatbufferBuilder = new FlatBufferBuilder(1024);

            ///组装请求参数字段
            var astColVal = new List<Offset<ColVal>>();
            // Each string is created before the ColVal table that refers to it. FlatBuffers needs
            // child objects written before a table is started. The null-coalescing keeps
            // CreateString from getting null.
            astColVal.AddRange([
                ColVal.CreateColVal(flatbufferBuilder, flatbufferBuilder.CreateString("finAcNo"), flatbufferBuilder.CreateString(GetFundAcct(acctType, acct) ?? "")),
            ]);

            ///服务端对传入指定参数的入参可能需要获取以上入参的获取方式
            astColVal.AddRange(SetPortfolioSvcCommonParam(acctType, acct, flatbufferBuilder));

            //  把Array<>类型转换成Vector类型并构建
            var requestRow = Row.CreateRow(flatbufferBuilder, 0, Row.CreateAstColValVector(flatbufferBuilder, astColVal.ToArray()));
            // The service name goes in the Request itself and also picks the request name passed
            // to QueryFlatBuffer at the call below, so both must use the same constant.
            var createRequest = Request.CreateRequest(flatbufferBuilder, flatbufferBuilder.CreateString(SvcClientSloSellbuy), requestRow);
            var rootData = RootData.CreateRootData(flatbufferBuilder, TransData.Request, createRequest.Value);

            // Finish must come before the buffer is read. ToSizedArray copies only the written
            // bytes, not the unused part of the 1024-byte start size, which grows as needed.
            flatbufferBuilder.Finish(rootData.Value);
            // The binary request travels as Base64 text because QueryFlatBuffer takes a string.
            string reqBinStr = Convert.ToBase64String(flatbufferBuilder.DataBuffer.ToSizedArray());

            // The request is decoded back only for the log line. The bytes sent are reqBinStr.
            var reqJson = PortfolioServiceUtils.DecodeFlatbufferRequest(reqBinStr);
            WHelper.AppendEventLog(LogLevel.Info, $"Biz GetClientSloSellbuy {reqJson}");
            #endregion

            #region 调用接口获取数据
            // Transport failure returns at once with an empty list.
            var ret = await CATSUtilityAdapter.QueryFlatBuffer(GetPortfolioServiceReqName(SvcClientSloSellbuy), reqBinStr, CATSBizManager.GetInstance());
            if (ret.nRetCode != 0)
            {
                retVal.nRetCode = ret.nRetCode;
                retVal.sErrorMsg = ret.sErrorMsg;
                return retVal;
            }
            var ByteBuffer = ret.retVal;
            #endregion

            #region 解析返回值
            // The reply is read as a RootData whose payload is a Response. The reply's own
            // IRetCode is checked apart from the transport code above, so a reply that arrives but
            // reports an error still returns an empty list.
            var rootDataRet = RootData.GetRootAsRootData(ByteBuffer).StData<Response>().Value;
            if (rootDataRet.IRetCode != 0)
            {
                retVal.nRetCode = rootDataRet.IRetCode;
                retVal.sErrorMsg = rootDataRet.SzErrInfo;
                return retVal;
            }
            for (int i = 0; i < rootDataRet.AstOutputLength; i++)
            {
                var row = rootDataRet.AstOutput(i).Value;
                var item = new ClientSloSellbuyItem();
                for (int j = 0; j < row.AstColValLength; j++)
                {
                    try
                    {
                        var lund = row.AstColVal(j).Value;
                        var propName = lund.SzColName;
                        var propValue = lund.SzColValue;
                        // Each column is matched to a property of the same name by reflection.
                        // Unknown column names are skipped through the null check. A property that
                        // cannot take a string value throws, and that is caught below.
                        item.GetType().GetProperty(propName)?.SetValue(item, propValue);
                    }
                    catch (Exception ex)
                    {
                        // A bad column only marks the whole result with -1 and logs it. The loop
                        // goes on, so the row is still added with whatever columns did set, and
                        // later rows are read too. Callers can therefore get a nonzero code
                        // together with a partly filled list.
                        retVal.nRetCode = -1;
                        retVal.sErrorMsg = ex.Message;
                        WHelper.AppendEventLog(LogLevel.Error, $"Biz GetClientSloSellbuy {retVal.sErrorMsg}");
                    }

                }
                // Every output row yields one item, even when none of its columns matched a
                // property, so the list length always equals AstOutputLength.
                retVal.retVal.Add(item);
            }
            #endregion
        }
        catch (Exception ex)
        {
            // Any exception outside the per-column catch ends parsing. Items already added stay in
            // the list, and the code becomes -1.
            WHelper.AppendEventLog(LogLevel.Error, $"Biz GetClientSloSellbuy Exception: {ex.ToString()}");
            retVal.nRetCode = -1;
            retVal.sErrorMsg = $"Exception: " + ex.Message;
        }
        return retVal;
    }
#endif

#if OTHER_VERSION // another version of GetClientCreditContract: CATSDLIAwaitAdapter.ProductsAndPlans.cs builds it
    /// <summary>
    /// 获取信用合约信息
    /// </summary>
    /// <param name="acctType">账户类型</param>
    /// <param name="acct">账户</param>
    /// <param name="vacId">帐户类型标识，查询信用用户ID传0</param>
    /// <param name="beginDate">期初日期，YYYYMMDD</param>
    /// <param name="endDate">期末日期，YYYYMMDD</param>
    /// <param name="queryType">合约类型：0- 全部，1-业务类，2-匹配类</param>
    /// <param name="queryBeginDate">成交开始时间，格式YYYYMMDD，0表示期初时间</param>
    /// <param name="queryEndDate">成交结束时间，格式YYYYMMDD，0表示当前时间</param>
    /// <returns></returns>
    public static async Task<CRetVal<List<CreditContractItem>>> GetClientCreditContract(string acctType, string acct, string vacId, string beginDate, string endDate, string queryType, string queryBeginDate, string queryEndDate)
    {
        #region 初始化返回值
        var retVal = new CRetVal<List<CreditContractItem>>();
        retVal.retVal = new List<CreditContractItem>();
        #endregion

        try
        {
            #region 通过资金账户获取账户类型和账号回参翻译公共部分
            var acctRet = await AgreeMarginAutoHSCreditAcctTradeLoginMng.TranslateFastToHSAcct(acctType, acct);
            if (acctRet.nRetCode != 0)
            {
                // Failure here does not stop the query. See the same step in GetClientSloSellbuy.
                retVal.nRetCode = acctRet.nRetCode;
                retVal.sErrorMsg = acctRet.sErrorMsg;
            }
            acctType = acctRet.retVal.Item1;
            acct = acctRet.retVal.Item2;
            #endregion

            #region 构建请求参数
            ///使用flatbuffer C#构建请求参数
            FlatBufferBuilder flatbufferBuilder = new FlatBufferBuilder(1024);

            ///组装请求参数字段
            var astColVal = new List<Offset<ColVal>>();
            // Field names are sent as written, and null arguments go out as empty strings. Dates
            // are YYYYMMDD text, and 0 means the period start or the current time, as the
            // parameter notes say.
            astColVal.AddRange([
                ColVal.CreateColVal(flatbufferBuilder, flatbufferBuilder.CreateString("finAcNo"), flatbufferBuilder.CreateString(GetFundAcct(acctType, acct) ?? "")),
                ColVal.CreateColVal(flatbufferBuilder, flatbufferBuilder.CreateString("vacId"), flatbufferBuilder.CreateString(vacId ?? "")),
                ColVal.CreateColVal(flatbufferBuilder, flatbufferBuilder.CreateString("beginDate"), flatbufferBuilder.CreateString(beginDate ?? "")),
                ColVal.CreateColVal(flatbufferBuilder, flatbufferBuilder.CreateString("endDate"), flatbufferBuilder.CreateString(endDate ?? "")),
                ColVal.CreateColVal(flatbufferBuilder, flatbufferBuilder.CreateString("queryType"), flatbufferBuilder.CreateString(queryType ?? "")),
                ColVal.CreateColVal(flatbufferBuilder, flatbufferBuilder.CreateString("queryBeginDate"), flatbufferBuilder.CreateString(queryBeginDate ?? "")),
                ColVal.CreateColVal(flatbufferBuilder, flatbufferBuilder.CreateString("queryEndDate"), flatbufferBuilder.CreateString(queryEndDate ?? "")),
            ]);

            ///服务端对传入指定参数的入参可能需要获取以上入参的获取方式
            astColVal.AddRange(SetPortfolioSvcCommonParam(acctType, acct, flatbufferBuilder));

            //  把Array<>类型转换成Vector类型并构建
            var requestRow = Row.CreateRow(flatbufferBuilder, 0, Row.CreateAstColValVector(flatbufferBuilder, astColVal.ToArray()));
            // The service constant here must match the one passed to GetPortfolioServiceReqName
            // below.
            var createRequest = Request.CreateRequest(flatbufferBuilder, flatbufferBuilder.CreateString(SvcClientCreditContract), requestRow);
            var rootData = RootData.CreateRootData(flatbufferBuilder, TransData.Request, createRequest.Value);

            flatbufferBuilder.Finish(rootData.Value);
            string reqBinStr = Convert.ToBase64String(flatbufferBuilder.DataBuffer.ToSizedArray());

            var reqJson = PortfolioServiceUtils.DecodeFlatbufferRequest(reqBinStr);
            WHelper.AppendEventLog(LogLevel.Info, $"Biz GetClientCreditContract {reqJson}");
            #endregion

            #region 调用接口获取数据
            var ret = await CATSUtilityAdapter.QueryFlatBuffer(GetPortfolioServiceReqName(SvcClientCreditContract), reqBinStr, CATSBizManager.GetInstance());
            if (ret.nRetCode != 0)
            {
                retVal.nRetCode = ret.nRetCode;
                retVal.sErrorMsg = ret.sErrorMsg;
                return retVal;
            }
            var ByteBuffer = ret.retVal;
            #endregion

            #region 解析返回值
            var rootDataRet = RootData.GetRootAsRootData(ByteBuffer).StData<Response>().Value;
            if (rootDataRet.IRetCode != 0)
            {
                retVal.nRetCode = rootDataRet.IRetCode;
                retVal.sErrorMsg = rootDataRet.SzErrInfo;
                return retVal;
            }
            // Rows are mapped into CreditContractItem the same way as in GetClientSloSellbuy.
            for (int i = 0; i < rootDataRet.AstOutputLength; i++)
            {
                var row = rootDataRet.AstOutput(i).Value;
                var item = new CreditContractItem();
                for (int j = 0; j < row.AstColValLength; j++)
                {
                    try
                    {
                        var lund = row.AstColVal(j).Value;
                        var propName = lund.SzColName;
                        var propValue = lund.SzColValue;
                        item.GetType().GetProperty(propName)?.SetValue(item, propValue);
                    }
                    catch (Exception ex)
                    {
                        // A failing column sets -1 but the row is still added and the loop goes
                        // on.
                        retVal.nRetCode = -1;
                        retVal.sErrorMsg = ex.Message;
                        WHelper.AppendEventLog(LogLevel.Error, $"Biz GetClientCreditContract {retVal.sErrorMsg}");
                    }

                }
                retVal.retVal.Add(item);
            }
            #endregion
        }
        catch (Exception ex)
        {
            // This call passes the exception as a format argument, unlike the interpolated log in
            // GetClientSloSellbuy.
            WHelper.AppendEventLog(LogLevel.Error, "Biz GetClientCreditContract Exception: {0}", ex.ToString());
            retVal.nRetCode = -1;
            retVal.sErrorMsg = $"Exception: " + ex.Message;
        }
        return retVal;
    }
#endif

#if OTHER_VERSION // another version of GetClientGuaranteeSecurityInfo: CATSDLIAwaitAdapter.ProductsAndPlans.cs builds it
    /// <summary>
    /// 查询证券担保证券资产
    /// </summary>
    /// <param name="acctType">账户类型</param>
    /// <param name="acct">账户</param>
    /// <param name="vacId">帐户类型标识，查询信用用户ID传0</param>
    /// <returns></returns>
    public static async Task<CRetVal<List<ClientGuaranteeSecurityInfoItem>>> GetClientGuaranteeSecurityInfo(string acctType, string acct, string vacId)
    {
        #region 初始化返回值
        var retVal = new CRetVal<List<ClientGuaranteeSecurityInfoItem>>();
        retVal.retVal = new List<ClientGuaranteeSecurityInfoItem>();
        #endregion

        try
        {
            #region 通过资金账户获取账户类型和账号回参翻译公共部分
            var acctRet = await AgreeMarginAutoHSCreditAcctTradeLoginMng.TranslateFastToHSAcct(acctType, acct);
            if (acctRet.nRetCode != 0)
            {
                // Failure here does not stop the query, and the translated values are still used.
                retVal.nRetCode = acctRet.nRetCode;
                retVal.sErrorMsg = acctRet.sErrorMsg;
            }
            acctType = acctRet.retVal.Item1;
            acct = acctRet.retVal.Item2;
            #endregion

            #region 构建请求参数
            ///使用flatbuffer C#构建请求参数
            FlatBufferBuilder flatbufferBuilder = new FlatBufferBuilder(1024);

            ///组装请求参数字段
            var astColVal = new List<Offset<ColVal>>();
            // Only finAcNo and vacId are specific to this query. Per the parameter notes, vacId is
            // 0 when querying the credit user ID.
            astColVal.AddRange([
                ColVal.CreateColVal(flatbufferBuilder, flatbufferBuilder.CreateString("finAcNo"), flatbufferBuilder.CreateString(GetFundAcct(acctType, acct) ?? "")),
                ColVal.CreateColVal(flatbufferBuilder, flatbufferBuilder.CreateString("vacId"), flatbufferBuilder.CreateString(vacId ?? "")),
            ]);

            ///服务端对传入指定参数的入参可能需要获取以上入参的获取方式
            astColVal.AddRange(SetPortfolioSvcCommonParam(acctType, acct, flatbufferBuilder));

            //  把Array<>类型转换成Vector类型并构建
            var requestRow = Row.CreateRow(flatbufferBuilder, 0, Row.CreateAstColValVector(flatbufferBuilder, astColVal.ToArray()));
            // The service constant must match the request name used in the QueryFlatBuffer call.
            var createRequest = Request.CreateRequest(flatbufferBuilder, flatbufferBuilder.CreateString(SvcClientGuaranteeSecurityInfo), requestRow);
            var rootData = RootData.CreateRootData(flatbufferBuilder, TransData.Request, createRequest.Value);

            flatbufferBuilder.Finish(rootData.Value);
            string reqBinStr = Convert.ToBase64String(flatbufferBuilder.DataBuffer.ToSizedArray());

            var reqJson = PortfolioServiceUtils.DecodeFlatbufferRequest(reqBinStr);
            WHelper.AppendEventLog(LogLevel.Info, $"Biz GetClientGuaranteeSecurityInfo {reqJson}");
            #endregion


            #region 调用接口获取数据
            var ret = await CATSUtilityAdapter.QueryFlatBuffer(GetPortfolioServiceReqName(SvcClientGuaranteeSecurityInfo), reqBinStr, CATSBizManager.GetInstance());
            if (ret.nRetCode != 0)
            {
                retVal.nRetCode = ret.nRetCode;
                retVal.sErrorMsg = ret.sErrorMsg;
                return retVal;
            }
            var ByteBuffer = ret.retVal;
            #endregion


            #region 解析返回值
            var rootDataRet = RootData.GetRootAsRootData(ByteBuffer).StData<Response>().Value;
            if (rootDataRet.IRetCode != 0)
            {
                retVal.nRetCode = rootDataRet.IRetCode;
                retVal.sErrorMsg = rootDataRet.SzErrInfo;
                return retVal;
            }
            for (int i = 0; i < rootDataRet.AstOutputLength; i++)
            {
                var row = rootDataRet.AstOutput(i).Value;
                var item = new ClientGuaranteeSecurityInfoItem();
                for (int j = 0; j < row.AstColValLength; j++)
                {
                    try
                    {
                        var lund = row.AstColVal(j).Value;
                        var propName = lund.SzColName;
                        var propValue = lund.SzColValue;
                        item.GetType().GetProperty(propName)?.SetValue(item, propValue);
                    }
                    catch (Exception ex)
                    {
                        // A bad column marks the result but keeps the row.
                        retVal.nRetCode = -1;
                        retVal.sErrorMsg = ex.Message;
                        WHelper.AppendEventLog(LogLevel.Error, $"Biz GetClientGuaranteeSecurityInfo {retVal.sErrorMsg}");
                    }
                }

                retVal.retVal.Add(item);
            }
            #endregion
        }
        catch (Exception ex)
        {
            WHelper.AppendEventLog(LogLevel.Error, "Biz GetClientGuaranteeSecurityInfo Exception: {0}", ex.ToString());
            retVal.nRetCode = -1;
            retVal.sErrorMsg = $"Exception: " + ex.Message;
        }
        return retVal;
    }
#endif

    /// <summary>
    /// 获取计算指定产品的产品标的权重
    /// </summary>
    /// <param name="acctType"></param>
    /// <param name="acct"></param>
    /// <param name="prodCode"></param>
    /// <param name="weightType"></param>
    /// <param name="components"></param>
    /// <returns></returns>
    public static async Task<CRetVal<List<ProductProdCalculationWeightItem>>> GetCalculationWeight(string acctType, string acct, string prodCode, string weightType, string components)
    {
        #region 初始化返回值
        var retVal = new CRetVal<List<ProductProdCalculationWeightItem>>();
        retVal.retVal = new List<ProductProdCalculationWeightItem>();
        #endregion

        try
        {
            #region 通过资金账户获取账户类型和账号回参翻译公共部分
            var acctRet = await AgreeMarginAutoHSCreditAcctTradeLoginMng.TranslateFastToHSAcct(acctType, acct);
            if (acctRet.nRetCode != 0)
            {
                // Failure here returns at once, so no query goes out for an unresolved account.
                retVal.nRetCode = acctRet.nRetCode;
                retVal.sErrorMsg = acctRet.sErrorMsg;
                return retVal;
            }
            acctType = acctRet.retVal.Item1;
            acct = acctRet.retVal.Item2;
            #endregion

            #region 构建请求参数
            ///使用flatbuffer C#构建请求参数
            FlatBufferBuilder flatbufferBuilder = new FlatBufferBuilder(1024);

            ///组装请求参数字段
            var astColVal = new List<Offset<ColVal>>();
            // prodCode, weightType and components are sent unchanged as strings. Null becomes an
            // empty string.
            astColVal.AddRange([
                ColVal.CreateColVal(flatbufferBuilder, flatbufferBuilder.CreateString("finAcNo"), flatbufferBuilder.CreateString(GetFundAcct(acctType, acct) ?? "")),
                ColVal.CreateColVal(flatbufferBuilder, flatbufferBuilder.CreateString("prodCode"), flatbufferBuilder.CreateString(prodCode ?? "")),
                ColVal.CreateColVal(flatbufferBuilder, flatbufferBuilder.CreateString("weightType"), flatbufferBuilder.CreateString(weightType ?? "")),
                ColVal.CreateColVal(flatbufferBuilder, flatbufferBuilder.CreateString("components"), flatbufferBuilder.CreateString(components ?? "")),
            ]);

            ///服务端对传入指定参数的入参可能需要获取以上入参的获取方式
            astColVal.AddRange(SetPortfolioSvcCommonParam(acctType, acct, flatbufferBuilder));

            //  把Array<>类型转换成Vector类型并构建
            var requestRow = Row.CreateRow(flatbufferBuilder, 0, Row.CreateAstColValVector(flatbufferBuilder, astColVal.ToArray()));
            // SvcMarginProductProdCalculationWeight names both the Request and the request name
            // passed to QueryFlatBuffer.
            var createRequest = Request.CreateRequest(flatbufferBuilder, flatbufferBuilder.CreateString(SvcMarginProductProdCalculationWeight), requestRow);
            var rootData = RootData.CreateRootData(flatbufferBuilder, TransData.Request, createRequest.Value);

            flatbufferBuilder.Finish(rootData.Value);
            string reqBinStr = Convert.ToBase64String(flatbufferBuilder.DataBuffer.ToSizedArray());

            var reqJson = PortfolioServiceUtils.DecodeFlatbufferRequest(reqBinStr);
            WHelper.AppendEventLog(LogLevel.Info, $"Biz GetCalculationWeight {reqJson}");
            #endregion

            #region 调用接口获取数据
            var ret = await CATSUtilityAdapter.QueryFlatBuffer(GetPortfolioServiceReqName(SvcMarginProductProdCalculationWeight), reqBinStr, CATSBizManager.GetInstance());
            if (ret.nRetCode != 0)
            {
                retVal.nRetCode = ret.nRetCode;
                retVal.sErrorMsg = ret.sErrorMsg;
                return retVal;
            }
            var ByteBuffer = ret.retVal;
            #endregion

            #region 解析返回值
            var rootDataRet = RootData.GetRootAsRootData(ByteBuffer).StData<Response>().Value;
            if (rootDataRet.IRetCode != 0)
            {
                retVal.nRetCode = rootDataRet.IRetCode;
                retVal.sErrorMsg = rootDataRet.SzErrInfo;
                return retVal;
            }
            for (int i = 0; i < rootDataRet.AstOutputLength; i++)
            {
                var row = rootDataRet.AstOutput(i).Value;
                var item = new ProductProdCalculationWeightItem();
                for (int j = 0; j < row.AstColValLength; j++)
                {
                    try
                    {
                        var lund = row.AstColVal(j).Value;
                        var propName = lund.SzColName;
                        var propValue = lund.SzColValue;
                        item.GetType().GetProperty(propName)?.SetValue(item, propValue);
                    }
                    catch (Exception ex)
                    {
                        // A bad column marks the result with -1 but keeps the row. The list still
                        // holds one item per output row.
                        retVal.nRetCode = -1;
                        retVal.sErrorMsg = ex.Message;
                        WHelper.AppendEventLog(LogLevel.Error, $"Biz GetCalculationWeight {retVal.sErrorMsg}");
                    }
                }
                retVal.retVal.Add(item);
            }
            #endregion
        }
        catch (Exception ex)
        {
            WHelper.AppendEventLog(LogLevel.Error, "Biz GetCalculationWeight Exception: {0}", ex.ToString());
            retVal.nRetCode = -1;
            retVal.sErrorMsg = $"Exception: " + ex.Message;
        }
        return retVal;
    }
}
