using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;

using CATSBizManager_CSharp;
using Google.FlatBuffers;
using FlatBuffers = Google.FlatBuffers;
using WCATSWPF.ViewModel.FinancingMargin;

namespace WCATSWPF.CATSAdapter;

using wellavex = zentevia;
static partial class CATSDLIAwaitAdapter
{
    public static readonly string SvcMarginProductProdLeverratio = "CSSvcMarginProductProdLeverratio";
    public static readonly string SvcMarginProductProdSetCustomizedProdLever = "CSSvcMarginProductProdSetCustomizedProdLever";
    public static readonly string SvcMarginProductProdCalculateProdDate = "CSSvcMarginProductProdCalculateProdDate";
    /// <summary>
    /// The builder that SetProdByCustomer and DelProdByCustomer share; each request is finished
    /// on it and read back before it is sent.
    /// </summary>
    private static readonly FlatBuffers.FlatBufferBuilder _FBB = new FlatBuffers.FlatBufferBuilder(1024);
    /// <summary>
    /// Builds one request row from the caller's lists, sends it, and turns the reply into
    /// trade-plan items. There is no try/catch here, so exceptions from building, sending or
    /// parsing reach the caller.
    /// </summary>
    public static async Task<CRetVal<List<ViewModel.Strategy.PortfolioService.TradePlanItem>>> QueryPlanGenLongCustomTrade(string acctType, string acct, string vacId, string scrCodeList, string scrNameList, string marketCodeList, string amountList, string txnDrcList)
    {
        List<FlatBuffers.Offset<wellavex.ColVal>> astColValList = new List<FlatBuffers.Offset<wellavex.ColVal>>();
        FlatBuffers.FlatBufferBuilder fbb = new FlatBuffers.FlatBufferBuilder(1024);
        // The list fields are passed through as given. This method does not split them or check
        // that they have the same number of entries.
        astColValList.AddRange(new FlatBuffers.Offset<wellavex.ColVal>[] {
                                    wellavex.ColVal.CreateColVal(fbb, fbb.CreateString("acctType"), fbb.CreateString(WCATSWPF.Helper.WHelper.GetFirstChar(acctType)??"")),
                                    wellavex.ColVal.CreateColVal(fbb, fbb.CreateString("acct"), fbb.CreateString(acct??"")),
                                    wellavex.ColVal.CreateColVal(fbb, fbb.CreateString("vacId"), fbb.CreateString(vacId??"")),
                                    wellavex.ColVal.CreateColVal(fbb, fbb.CreateString("scrCodeList"), fbb.CreateString(scrCodeList??"")),
                                    wellavex.ColVal.CreateColVal(fbb, fbb.CreateString("scrNameList"), fbb.CreateString(scrNameList??"")),
                                    wellavex.ColVal.CreateColVal(fbb, fbb.CreateString("marketCodeList"), fbb.CreateString(marketCodeList??"")),
                                    wellavex.ColVal.CreateColVal(fbb, fbb.CreateString("amountList"), fbb.CreateString(amountList??"")),
                                    wellavex.ColVal.CreateColVal(fbb, fbb.CreateString("txnDrcList"), fbb.CreateString(txnDrcList??"")),
                                });

        int rowNo = 0;
        // Every request in this file carries exactly one row, numbered 0.
        FlatBuffers.Offset<wellavex.Row> stRow = wellavex.Row.CreateRow(fbb, rowNo, wellavex.Row.CreateAstColValVector(fbb, astColValList.ToArray()));

        FlatBuffers.Offset<wellavex.Request> stReq = wellavex.Request.CreateRequest(fbb, fbb.CreateString(SvcMarginProductTxnPlanGenLongCustomTrade), stRow);

        // The root is tagged as a Request so the back office reads stReq as the union payload. The
        // tag and the offset have to match.
        FlatBuffers.Offset<wellavex.RootData> offset = wellavex.RootData.CreateRootData(fbb, wellavex.TransData.Request, stReq.Value);
        // Finish must run before the buffer is read; ToSizedArray then copies only the bytes that
        // were written, not the whole 1024-byte starting capacity.
        fbb.Finish(offset.Value);

        // The wire format is the finished FlatBuffer encoded as Base64 text.
        string req = Convert.ToBase64String(fbb.DataBuffer.ToSizedArray());

        // The request is decoded again only to write it to the event log; it is not used for
        // anything else.
        string debugStr = ViewModel.Strategy.PortfolioService.PortfolioServiceUtils.DecodeFlatbufferRequest(req);
        WCATSWPF.Helper.WHelper.AppendEventLog(Const.LogLevel.Info, $"Biz QueryPlanGenLongCustomTrade {debugStr}");

        CRetVal<FlatBuffers.ByteBuffer> rspResult = await CATSUtilityAdapter.QueryFlatBuffer(GetPortfolioServiceReqName(SvcMarginProductTxnPlanGenLongCustomTrade), req, CATSBizManager.GetInstance());

        //将返回结果集放入列表中
        CRetVal<List<ViewModel.Strategy.PortfolioService.TradePlanItem>> result = new ();
        // retVal is non-null from the start, so callers get an empty list, not null, on every
        // failure path.
        result.retVal = new List<ViewModel.Strategy.PortfolioService.TradePlanItem>();
        // A transport-level failure is reported first, using the adapter's own code and message.
        if (rspResult.nRetCode != 0)
        {
            result.nRetCode = rspResult.nRetCode;
            result.sErrorMsg = rspResult.sErrorMsg;
            return result;
        }

        // The reply is expected to be a RootData holding a Response; .Value throws if the union
        // carries something else.
        wellavex.RootData szObjResp = wellavex.RootData.GetRootAsRootData(rspResult.retVal);
        wellavex.Response stResp = szObjResp.StData<wellavex.Response>().Value;
        // A nonzero IRetCode is the back office's business error, and its SzErrInfo text is passed
        // back unchanged.
        if (stResp.IRetCode != 0)
        {
            result.nRetCode = stResp.IRetCode;
            result.sErrorMsg = stResp.SzErrInfo;
            return result;
        }

        // Parsing the reply rows into trade-plan items is left entirely to ParseTradePlanResponse.
        result.retVal.AddRange(ViewModel.Strategy.PortfolioService.PortfolioServiceUtils.ParseTradePlanResponse(stResp));

        return result;
    }

    /// <summary>
    /// Returns a single leverage-ratio item for one product. Any exception is turned into code -1
    /// with the message prefixed by "Exception: ".
    /// </summary>
    public static async Task<CRetVal<ViewModel.Strategy.PortfolioService.ProductProdLeverratioItem>> QueryMarginProductProdLeverratio(string acctType, string acct, string prodCode)
    {
        //将返回结果集放入列表中
        CRetVal<ViewModel.Strategy.PortfolioService.ProductProdLeverratioItem> result = new();
        result.retVal = new ViewModel.Strategy.PortfolioService.ProductProdLeverratioItem();

        try
        {
            //3047 添加代码 原账户转换为HS登陆账户
            string orgAcctType = acctType;
            // The original account type and account are kept here because the parameters are
            // overwritten with the translated login account below, and the result item must report
            // the caller's account.
            string orgAcct = acct;
            // The back office is addressed with the translated login account; every field built
            // below, including finAcNo and the common parameters, uses the translated values.
            var translateCtx = await AgreeMarginAutoHSCreditAcctTradeLoginMng.TranslateFastToHSAcct(acctType, acct);
            if (translateCtx.nRetCode != 0)
            {
                result.nRetCode = translateCtx.nRetCode;
                result.sErrorMsg = translateCtx.sErrorMsg;
                return result;
            }
            // Item1 is the account type and Item2 the account; both replace the incoming
            // parameters from here on.
            acctType = translateCtx.retVal.Item1;
            acct = translateCtx.retVal.Item2;

            List<FlatBuffers.Offset<wellavex.ColVal>> astColValList = new List<FlatBuffers.Offset<wellavex.ColVal>>();
            FlatBuffers.FlatBufferBuilder fbb = new FlatBuffers.FlatBufferBuilder(1024);
            astColValList.AddRange(new FlatBuffers.Offset<wellavex.ColVal>[] {
                                    wellavex.ColVal.CreateColVal(fbb, fbb.CreateString("finAcNo"), fbb.CreateString(GetFundAcct(acctType, acct)??"")),
                                    wellavex.ColVal.CreateColVal(fbb, fbb.CreateString("subAcct"), fbb.CreateString("")),//子账户 个性化保证金业务暂不适用
                                    wellavex.ColVal.CreateColVal(fbb, fbb.CreateString("prodCode"), fbb.CreateString(prodCode??"")),
                                });

            // The common portfolio-service parameters are appended after the method's own fields.
            astColValList.AddRange(SetPortfolioSvcCommonParam(acctType, acct, fbb));

            int rowNo = 0;
            FlatBuffers.Offset<wellavex.Row> stRow = wellavex.Row.CreateRow(fbb, rowNo, wellavex.Row.CreateAstColValVector(fbb, astColValList.ToArray()));

            FlatBuffers.Offset<wellavex.Request> stReq = wellavex.Request.CreateRequest(fbb, fbb.CreateString(SvcMarginProductProdLeverratio), stRow);

            FlatBuffers.Offset<wellavex.RootData> offset = wellavex.RootData.CreateRootData(fbb, wellavex.TransData.Request, stReq.Value);
            fbb.Finish(offset.Value);

            string req = Convert.ToBase64String(fbb.DataBuffer.ToSizedArray());
            string debugStr = ViewModel.Strategy.PortfolioService.PortfolioServiceUtils.DecodeFlatbufferRequest(req);
            WCATSWPF.Helper.WHelper.AppendEventLog(Const.LogLevel.Info, $"Biz QueryMarginProductProdLeverratio {debugStr}");

            CRetVal<FlatBuffers.ByteBuffer> rspResult = await CATSUtilityAdapter.QueryFlatBuffer(GetPortfolioServiceReqName(SvcMarginProductProdLeverratio), req, CATSBizManager.GetInstance());

            if (rspResult.nRetCode != 0)
            {
                result.nRetCode = rspResult.nRetCode;
                result.sErrorMsg = rspResult.sErrorMsg;
                return result;
            }

            wellavex.RootData szObjResp = wellavex.RootData.GetRootAsRootData(rspResult.retVal);
            wellavex.Response stResp = szObjResp.StData<wellavex.Response>().Value;
            if (stResp.IRetCode != 0)
            {
                result.nRetCode = stResp.IRetCode;
                result.sErrorMsg = stResp.SzErrInfo;
                return result;
            }

            // Only the last row survives: each row replaces result.retVal, so an empty reply
            // returns the empty item created at the start, and a reply with several rows returns
            // the final one.
            for (int i = 0; i < stResp.AstOutputLength; i++)
            {
                wellavex.Row stRsp = stResp.AstOutput(i).Value;
                ViewModel.Strategy.PortfolioService.ProductProdLeverratioItem unit = new ViewModel.Strategy.PortfolioService.ProductProdLeverratioItem();
                for (int j = 0; j < stRsp.AstColValLength; j++)
                {
                    wellavex.ColVal colVal = stRsp.AstColVal(j).Value;
                    string colName = colVal.SzColName;
                    string colValue = colVal.SzColValue;
                    // Each reply column is matched to a property by exact, case-sensitive name.
                    // Columns with no matching property are dropped silently, and properties with
                    // no column keep their defaults.
                    PropertyInfo? propertyInfo = unit.GetType().GetProperty(colName);
                    // SetValue passes the raw string, so a matching property of any type other
                    // than string throws; the outer catch then turns the whole call into code -1
                    // with no partial result.
                    propertyInfo?.SetValue(unit, colValue);
                }

                //补充调用来源账号
                unit.acctType = orgAcctType;
                unit.acct = orgAcct;

                //返回结果集
                result.retVal = unit;
            }
        }
        catch (Exception ex)
        {
            // The text is a logged string with the exception attached as an extra argument.
            WCATSWPF.Helper.WHelper.AppendEventLog(Const.LogLevel.Error, $"Biz QueryMarginProductProdLeverratio Exception: {0}", ex.ToString());
            // -1 marks a client-side exception, as opposed to codes coming from the transport or
            // the back office.
            result.nRetCode = -1;
            result.sErrorMsg = "Exception: " + ex.Message;
        }

        return result;
    }

#if OTHER_VERSION // another version of GetCalculationWeight (calls GetProdCalculationWeight, which exists nowhere): CATSDLIAwaitAdapter.ClientCreditAndCalculationWeight.cs builds it
    /// <summary>
    /// The three weight calls share GetProdCalculationWeight and differ only in the service name
    /// and in which optional arguments they pass.
    /// </summary>
    public static async Task<CRetVal<List<ViewModel.Strategy.PortfolioService.ProductProdCalculationWeightItem>>> GetCalculationWeight(string acctType, string acct, string prodCode, string weightType, string components)
    {
        return await GetProdCalculationWeight(SvcMarginProductGetCalculationWeight, acctType, acct, prodCode, weightType, components);
    }
#endif

#if OTHER_VERSION // another version of GetProdComponentWeight (calls GetProdCalculationWeight, which exists nowhere): CATSDLIAwaitAdapter.ComponentWeightAndClientAsset.cs builds it
    public static async Task<CRetVal<List<ViewModel.Strategy.PortfolioService.ProductProdCalculationWeightItem>>> GetProdComponentWeight(string acctType, string acct, string prodCode)
    {
        return await GetProdCalculationWeight(SvcMarginProductGetProdComponentWeight, acctType, acct, prodCode);
    }
#endif

#if OTHER_VERSION // another version of SetProdWeight (calls GetProdCalculationWeight, which exists nowhere): CATSDLIAwaitAdapter.ProductWeightSetting.cs builds it
    public static async Task<CRetVal<List<ViewModel.Strategy.PortfolioService.ProductProdCalculationWeightItem>>> SetProdWeight(string acctType, string acct, string prodCode, string weightType, string componentWeight)
    {
        // components is passed as null and componentWeight supplies the weights for the set
        // operation.
        return await GetProdCalculationWeight(SvcMarginProductSetProdWeight, acctType, acct, prodCode, weightType, null, componentWeight);
    }
#endif

    /// <summary>
    /// Sends a custom leverage floor and cap for one product under the translated login account.
    /// </summary>
    public static async Task<CRetVal<ViewModel.Strategy.PortfolioService.SetCustomizedProdLeverItem>> SetCustomizedProdLever(string acctType, string acct, string prodCode, string prodName,
        double leverFloor, double leverCap)
    {
        //将返回结果集放入列表中
        CRetVal<ViewModel.Strategy.PortfolioService.SetCustomizedProdLeverItem> result = new();
        result.retVal = new ViewModel.Strategy.PortfolioService.SetCustomizedProdLeverItem();
        try
        {
            //3047 添加代码 原账户转换为HS登陆账户
            var translateCtx = await AgreeMarginAutoHSCreditAcctTradeLoginMng.TranslateFastToHSAcct(acctType, acct);
            if (translateCtx.nRetCode != 0)
            {
                result.nRetCode = translateCtx.nRetCode;
                result.sErrorMsg = translateCtx.sErrorMsg;
                return result;
            }
            acctType = translateCtx.retVal.Item1;
            acct = translateCtx.retVal.Item2;

            List<FlatBuffers.Offset<wellavex.ColVal>> astColValList = new List<FlatBuffers.Offset<wellavex.ColVal>>();
            FlatBuffers.FlatBufferBuilder fbb = new FlatBuffers.FlatBufferBuilder(1024);
            astColValList.AddRange(new FlatBuffers.Offset<wellavex.ColVal>[] {
                                    wellavex.ColVal.CreateColVal(fbb, fbb.CreateString("finAcNo"), fbb.CreateString(GetFundAcct(acctType, acct)??"")),
                                    wellavex.ColVal.CreateColVal(fbb, fbb.CreateString("prodCode"), fbb.CreateString(prodCode??"")),
                                    wellavex.ColVal.CreateColVal(fbb, fbb.CreateString("prodName"), fbb.CreateString(prodName??"")),
                                    wellavex.ColVal.CreateColVal(fbb, fbb.CreateString("leverFloor"), fbb.CreateString(leverFloor.ToString())),
                                    wellavex.ColVal.CreateColVal(fbb, fbb.CreateString("leverCap"), fbb.CreateString(leverCap.ToString())),
                                });

            astColValList.AddRange(SetPortfolioSvcCommonParam(acctType, acct, fbb));

            int rowNo = 0;
            FlatBuffers.Offset<wellavex.Row> stRow = wellavex.Row.CreateRow(fbb, rowNo, wellavex.Row.CreateAstColValVector(fbb, astColValList.ToArray()));

            FlatBuffers.Offset<wellavex.Request> stReq = wellavex.Request.CreateRequest(fbb, fbb.CreateString(SvcMarginProductProdSetCustomizedProdLever), stRow);

            FlatBuffers.Offset<wellavex.RootData> offset = wellavex.RootData.CreateRootData(fbb, wellavex.TransData.Request, stReq.Value);
            fbb.Finish(offset.Value);

            string req = Convert.ToBase64String(fbb.DataBuffer.ToSizedArray());
            string debugStr = ViewModel.Strategy.PortfolioService.PortfolioServiceUtils.DecodeFlatbufferRequest(req);
            WCATSWPF.Helper.WHelper.AppendEventLog(Const.LogLevel.Info, $"Biz SetCustomizedProdLever {debugStr}");

            CRetVal<FlatBuffers.ByteBuffer> rspResult = await CATSUtilityAdapter.QueryFlatBuffer(GetPortfolioServiceReqName(SvcMarginProductProdSetCustomizedProdLever), req, CATSBizManager.GetInstance());

            if (rspResult.nRetCode != 0)
            {
                result.nRetCode = rspResult.nRetCode;
                result.sErrorMsg = rspResult.sErrorMsg;
                return result;
            }

            wellavex.RootData szObjResp = wellavex.RootData.GetRootAsRootData(rspResult.retVal);
            wellavex.Response stResp = szObjResp.StData<wellavex.Response>().Value;
            if (stResp.IRetCode != 0)
            {
                result.nRetCode = stResp.IRetCode;
                result.sErrorMsg = stResp.SzErrInfo;
                return result;
            }

            // As in the leverage-ratio query, the last row wins, and an empty reply leaves the
            // blank item created at the start.
            for (int i = 0; i < stResp.AstOutputLength; i++)
            {
                wellavex.Row stRsp = stResp.AstOutput(i).Value;
                ViewModel.Strategy.PortfolioService.SetCustomizedProdLeverItem unit = new ViewModel.Strategy.PortfolioService.SetCustomizedProdLeverItem();
                for (int j = 0; j < stRsp.AstColValLength; j++)
                {
                    wellavex.ColVal colVal = stRsp.AstColVal(j).Value;
                    string colName = colVal.SzColName;
                    string colValue = colVal.SzColValue;
                    PropertyInfo? propertyInfo = unit.GetType().GetProperty(colName);
                    propertyInfo?.SetValue(unit, colValue);
                }

                //返回结果集
                result.retVal = unit;
            }
        }
        catch (Exception ex)
        {
            WCATSWPF.Helper.WHelper.AppendEventLog(Const.LogLevel.Error, $"Biz SetCustomizedProdLever Exception: {0}", ex.ToString());
            result.nRetCode = -1;
            result.sErrorMsg = "Exception: " + ex.Message;
        }

        return result;
    }

    /// <summary>
    /// Generates a long rebalance plan. There is no try/catch, so exceptions reach the caller.
    /// </summary>
    public static async Task<CRetVal<List<ViewModel.Strategy.PortfolioService.TradePlanItem>>> TxnPlanGenLongRebalance(string acctType, string acct, string prodCode, string vacId)
    {
        List<FlatBuffers.Offset<wellavex.ColVal>> astColValList = new List<FlatBuffers.Offset<wellavex.ColVal>>();
        FlatBuffers.FlatBufferBuilder fbb = new FlatBuffers.FlatBufferBuilder(1024);
        astColValList.AddRange(new FlatBuffers.Offset<wellavex.ColVal>[] {
                                    wellavex.ColVal.CreateColVal(fbb, fbb.CreateString("acctType"), fbb.CreateString(WCATSWPF.Helper.WHelper.GetFirstChar(acctType)??"")),
                                    wellavex.ColVal.CreateColVal(fbb, fbb.CreateString("acct"), fbb.CreateString(acct??"")),
                                    wellavex.ColVal.CreateColVal(fbb, fbb.CreateString("prodCode"), fbb.CreateString(prodCode??"")),
                                    wellavex.ColVal.CreateColVal(fbb, fbb.CreateString("vacId"), fbb.CreateString(vacId??""))
                                });

        int rowNo = 0;
        FlatBuffers.Offset<wellavex.Row> stRow = wellavex.Row.CreateRow(fbb, rowNo, wellavex.Row.CreateAstColValVector(fbb, astColValList.ToArray()));

        FlatBuffers.Offset<wellavex.Request> stReq = wellavex.Request.CreateRequest(fbb, fbb.CreateString(SvcMarginProductTxnPlanGenLongRebalance), stRow);

        FlatBuffers.Offset<wellavex.RootData> offset = wellavex.RootData.CreateRootData(fbb, wellavex.TransData.Request, stReq.Value);
        fbb.Finish(offset.Value);

        string req = Convert.ToBase64String(fbb.DataBuffer.ToSizedArray());

        string debugStr = ViewModel.Strategy.PortfolioService.PortfolioServiceUtils.DecodeFlatbufferRequest(req);
        WCATSWPF.Helper.WHelper.AppendEventLog(Const.LogLevel.Info, $"Biz TxnPlanGenLongRebalance {debugStr}");

        // The request name passed to QueryFlatBuffer comes from SvcMarginProductProdWeightRadio,
        // while the service name written inside the request is
        // SvcMarginProductTxnPlanGenLongRebalance.
        CRetVal<FlatBuffers.ByteBuffer> rspResult = await CATSUtilityAdapter.QueryFlatBuffer(GetPortfolioServiceReqName(SvcMarginProductProdWeightRadio), req, CATSBizManager.GetInstance());

        //将返回结果集放入列表中
        CRetVal<List<ViewModel.Strategy.PortfolioService.TradePlanItem>> result = new ();
        result.retVal = new List<ViewModel.Strategy.PortfolioService.TradePlanItem>();
        if (rspResult.nRetCode != 0)
        {
            result.nRetCode = rspResult.nRetCode;
            result.sErrorMsg = rspResult.sErrorMsg;
            return result;
        }

        wellavex.RootData szObjResp = wellavex.RootData.GetRootAsRootData(rspResult.retVal);
        wellavex.Response stResp = szObjResp.StData<wellavex.Response>().Value;
        if (stResp.IRetCode != 0)
        {
            result.nRetCode = stResp.IRetCode;
            result.sErrorMsg = stResp.SzErrInfo;
            return result;
        }

        result.retVal.AddRange(ViewModel.Strategy.PortfolioService.PortfolioServiceUtils.ParseTradePlanResponse(stResp));

        return result;
    }

    public static async Task<CRetVal<string>> SetProdByCustomer(string acctType, string acct, ViewModel.Strategy.PortfolioService.SetProdByCustomerReq req)
    {
        #region 请求构建
        // These methods build into the shared _FBB builder instead of a local one, and the fields
        // are written in this order into a single row numbered 0.
        Offset<wellavex.ColVal> offset1 = wellavex.ColVal.CreateColVal(_FBB, _FBB.CreateString("acctType"), _FBB.CreateString(WCATSWPF.Helper.WHelper.GetFirstChar(acctType) ?? ""));
        Offset<wellavex.ColVal> offset2 = wellavex.ColVal.CreateColVal(_FBB, _FBB.CreateString("acct"), _FBB.CreateString(acct ?? ""));
        Offset<wellavex.ColVal> offset3 = wellavex.ColVal.CreateColVal(_FBB, _FBB.CreateString("prodUnit"), _FBB.CreateString(req.prodUnit ?? ""));
        Offset<wellavex.ColVal> offset4 = wellavex.ColVal.CreateColVal(_FBB, _FBB.CreateString("prodDist"), _FBB.CreateString(req.prodDist ?? ""));
        Offset<wellavex.ColVal> offset5 = wellavex.ColVal.CreateColVal(_FBB, _FBB.CreateString("prodCode"), _FBB.CreateString(req.prodCode ?? ""));
        Offset<wellavex.ColVal> offset6 = wellavex.ColVal.CreateColVal(_FBB, _FBB.CreateString("prodName"), _FBB.CreateString(req.prodName ?? ""));
        Offset<wellavex.ColVal> offset7 = wellavex.ColVal.CreateColVal(_FBB, _FBB.CreateString("prodType"), _FBB.CreateString(req.prodType ?? ""));
        Offset<wellavex.ColVal> offset8 = wellavex.ColVal.CreateColVal(_FBB, _FBB.CreateString("invComponentType"), _FBB.CreateString(req.invComponentType ?? ""));
        Offset<wellavex.ColVal> offset9 = wellavex.ColVal.CreateColVal(_FBB, _FBB.CreateString("invComponents"), _FBB.CreateString(req.invComponents ?? ""));
        // The column vector takes the offsets in the order listed, so the back office receives the
        // fields in the same order they are created above.
        Offset<wellavex.Row> row = wellavex.Row.CreateRow(_FBB, 0, wellavex.Row.CreateAstColValVector(_FBB, new Offset<wellavex.ColVal>[] { offset1, offset2, offset3, offset4, offset5, offset6, offset7, offset8, offset9 }));
        Offset<wellavex.Request> stReq = wellavex.Request.CreateRequest(_FBB, _FBB.CreateString("CSSvcMarginProductProdSetProdByCustomer"), row);
        Offset<wellavex.RootData> offset = wellavex.RootData.CreateRootData(_FBB, wellavex.TransData.Request, stReq.Value);
        _FBB.Finish(offset.Value);
        string szDataBuff = Convert.ToBase64String(_FBB.DataBuffer.ToSizedArray());
        #endregion

        // The request goes through the utility server call by name and its string result is
        // returned as-is. No response rows are parsed here.
        return await CATSUtilityAdapter.GetUtilityServerResultByWellavexName(CATSBizManager.GetInstance(),
            szReqName: "CSSvcMarginProductProdSetProdByCustomer", szDataBuff: szDataBuff);
    }

#if OTHER_VERSION // another version of UpdProdByCustomer: CATSDLIAwaitAdapter.ProductUpdateAndEQDAvaAmount.cs builds it
    public static async Task<CRetVal<string>> UpdProdByCustomer(string acctType, string acct, ViewModel.Strategy.PortfolioService.UpdProdByCustomerReq req)
    {
        #region 请求构建
        Offset<wellavex.ColVal> offset1 = wellavex.ColVal.CreateColVal(_FBB, _FBB.CreateString("acctType"), _FBB.CreateString(WCATSWPF.Helper.WHelper.GetFirstChar(acctType) ?? ""));
        Offset<wellavex.ColVal> offset2 = wellavex.ColVal.CreateColVal(_FBB, _FBB.CreateString("acct"), _FBB.CreateString(acct ?? ""));
        Offset<wellavex.ColVal> offset3 = wellavex.ColVal.CreateColVal(_FBB, _FBB.CreateString("prodUnit"), _FBB.CreateString(req.prodUnit ?? ""));
        Offset<wellavex.ColVal> offset4 = wellavex.ColVal.CreateColVal(_FBB, _FBB.CreateString("prodDist"), _FBB.CreateString(req.prodDist ?? ""));
        Offset<wellavex.ColVal> offset5 = wellavex.ColVal.CreateColVal(_FBB, _FBB.CreateString("prodCode"), _FBB.CreateString(req.prodCode ?? ""));
        Offset<wellavex.ColVal> offset6 = wellavex.ColVal.CreateColVal(_FBB, _FBB.CreateString("prodName"), _FBB.CreateString(req.prodName ?? ""));
        Offset<wellavex.ColVal> offset7 = wellavex.ColVal.CreateColVal(_FBB, _FBB.CreateString("invObjective"), _FBB.CreateString(req.invObjective ?? ""));
        Offset<wellavex.ColVal> offset8 = wellavex.ColVal.CreateColVal(_FBB, _FBB.CreateString("mgtFee"), _FBB.CreateString(req.mgtFee ?? ""));
        Offset<wellavex.ColVal> offset9 = wellavex.ColVal.CreateColVal(_FBB, _FBB.CreateString("invComponentType"), _FBB.CreateString(req.invComponentType ?? ""));
        Offset<wellavex.ColVal> offset10 = wellavex.ColVal.CreateColVal(_FBB, _FBB.CreateString("invComponents"), _FBB.CreateString(req.invComponents ?? ""));
        Offset<wellavex.Row> row = wellavex.Row.CreateRow(_FBB, 0, wellavex.Row.CreateAstColValVector(_FBB, new Offset<wellavex.ColVal>[] { offset1, offset2, offset3, offset4, offset5, offset6, offset7, offset8, offset9, offset10 }));
        Offset<wellavex.Request> stReq = wellavex.Request.CreateRequest(_FBB, _FBB.CreateString("CSSvcMarginProductProdUpdateProdByCustomer"), row);
        Offset<wellavex.RootData> offset = wellavex.RootData.CreateRootData(_FBB, wellavex.TransData.Request, stReq.Value);
        _FBB.Finish(offset.Value);

        string szDataBuff = Convert.ToBase64String(_FBB.DataBuffer.ToSizedArray());
        #endregion

        // As in SetProdByCustomer, the reply is returned as the utility server's string result
        // without being parsed.
        return await CATSUtilityAdapter.GetUtilityServerResultByWellavexName(CATSBizManager.GetInstance(),
            szReqName: "CSSvcMarginProductProdUpdateProdByCustomer", szDataBuff: szDataBuff);
    }
#endif

    public static async Task<CRetVal<string>> DelProdByCustomer(string acctType, string acct, string prodCode)
    {
        #region 请求构建
        Offset<wellavex.ColVal> offset1 = wellavex.ColVal.CreateColVal(_FBB, _FBB.CreateString("acctType"), _FBB.CreateString(WCATSWPF.Helper.WHelper.GetFirstChar(acctType) ?? ""));
        Offset<wellavex.ColVal> offset2 = wellavex.ColVal.CreateColVal(_FBB, _FBB.CreateString("acct"), _FBB.CreateString(acct ?? ""));
        Offset<wellavex.ColVal> offset3 = wellavex.ColVal.CreateColVal(_FBB, _FBB.CreateString("prodCode"), _FBB.CreateString(prodCode ?? ""));

        Offset<wellavex.Row> row = wellavex.Row.CreateRow(_FBB, 0, wellavex.Row.CreateAstColValVector(_FBB, new Offset<wellavex.ColVal>[] { offset1, offset2, offset3 }));
        Offset<wellavex.Request> stReq = wellavex.Request.CreateRequest(_FBB, _FBB.CreateString("CSSvcMarginProductProdDeleteProdByCustomer"), row);
        Offset<wellavex.RootData> offset = wellavex.RootData.CreateRootData(_FBB, wellavex.TransData.Request, stReq.Value);
        _FBB.Finish(offset.Value);

        string szDataBuff = Convert.ToBase64String(_FBB.DataBuffer.ToSizedArray());
        #endregion

        // As in SetProdByCustomer, the reply is returned as the utility server's string result
        // without being parsed.
        return await CATSUtilityAdapter.GetUtilityServerResultByWellavexName(CATSBizManager.GetInstance(),
            szReqName: "CSSvcMarginProductProdDeleteProdByCustomer", szDataBuff: szDataBuff);
    }

    /// <summary>
    /// Returns one collateral item per reply row; the list may be empty.
    /// </summary>
    public static async Task<CRetVal<List<ViewModel.Strategy.PortfolioService.ClientGuaranteeSecurityInfoItem>>> GetClientGuaranteeSecurityInfo(string acctType, string acct, string vacId)
    {
        //将返回结果集放入列表中
        CRetVal<List<ViewModel.Strategy.PortfolioService.ClientGuaranteeSecurityInfoItem>> result = new ();
        result.retVal = new List<ViewModel.Strategy.PortfolioService.ClientGuaranteeSecurityInfoItem>();

        try
        {
            List<FlatBuffers.Offset<wellavex.ColVal>> astColValList = new List<FlatBuffers.Offset<wellavex.ColVal>>();
            FlatBuffers.FlatBufferBuilder fbb = new FlatBuffers.FlatBufferBuilder(1024);
            astColValList.AddRange(new FlatBuffers.Offset<wellavex.ColVal>[] {
                                    wellavex.ColVal.CreateColVal(fbb, fbb.CreateString("acctType"), fbb.CreateString(WCATSWPF.Helper.WHelper.GetFirstChar(acctType)??"")),
                                    wellavex.ColVal.CreateColVal(fbb, fbb.CreateString("acct"), fbb.CreateString(acct??"")),
                                    wellavex.ColVal.CreateColVal(fbb, fbb.CreateString("vacId"), fbb.CreateString(vacId??"")),
                                });

            int rowNo = 0;
            FlatBuffers.Offset<wellavex.Row> stRow = wellavex.Row.CreateRow(fbb, rowNo, wellavex.Row.CreateAstColValVector(fbb, astColValList.ToArray()));

            FlatBuffers.Offset<wellavex.Request> stReq = wellavex.Request.CreateRequest(fbb, fbb.CreateString(SvcMarginProductProdClientInfo), stRow);

            FlatBuffers.Offset<wellavex.RootData> offset = wellavex.RootData.CreateRootData(fbb, wellavex.TransData.Request, stReq.Value);
            fbb.Finish(offset.Value);

            string req = Convert.ToBase64String(fbb.DataBuffer.ToSizedArray());
            string debugStr = ViewModel.Strategy.PortfolioService.PortfolioServiceUtils.DecodeFlatbufferRequest(req);
            WCATSWPF.Helper.WHelper.AppendEventLog(Const.LogLevel.Info, $"Biz GetClientGuaranteeSecurityInfo {debugStr}");

            CRetVal<FlatBuffers.ByteBuffer> rspResult = await CATSUtilityAdapter.QueryFlatBuffer(GetPortfolioServiceReqName(SvcMarginProductProdClientInfo), req, CATSBizManager.GetInstance());

            if (rspResult.nRetCode != 0)
            {
                result.nRetCode = rspResult.nRetCode;
                result.sErrorMsg = rspResult.sErrorMsg;
                return result;
            }

            wellavex.RootData szObjResp = wellavex.RootData.GetRootAsRootData(rspResult.retVal);
            wellavex.Response stResp = szObjResp.StData<wellavex.Response>().Value;
            if (stResp.IRetCode != 0)
            {
                result.nRetCode = stResp.IRetCode;
                result.sErrorMsg = stResp.SzErrInfo;
                return result;
            }

            for (int i = 0; i < stResp.AstOutputLength; i++)
            {
                wellavex.Row stRsp = stResp.AstOutput(i).Value;
                ViewModel.Strategy.PortfolioService.ClientGuaranteeSecurityInfoItem unit = new ViewModel.Strategy.PortfolioService.ClientGuaranteeSecurityInfoItem();
                for (int j = 0; j < stRsp.AstColValLength; j++)
                {
                    wellavex.ColVal colVal = stRsp.AstColVal(j).Value;
                    string colName = colVal.SzColName;
                    string colValue = colVal.SzColValue;
                    PropertyInfo? propertyInfo = unit.GetType().GetProperty(colName);
                    propertyInfo?.SetValue(unit, colValue);
                }

                //返回结果集
                result.retVal.Add(unit);
            }
        }
        catch (Exception ex)
        {
            WCATSWPF.Helper.WHelper.AppendEventLog(Const.LogLevel.Error, $"Biz GetClientGuaranteeSecurityInfo Exception: {0}", ex.ToString());
            result.nRetCode = -1;
            result.sErrorMsg = "Exception: " + ex.Message;
        }

        return result;
    }

    /// <summary>
    /// All eight filters are sent as text, and a null filter is sent as an empty string.
    /// </summary>
    public static async Task<CRetVal<List<ViewModel.Strategy.PortfolioService.CreditContractItem>>> GetClientCreditContract(string acctType, string acct, string vacId, 
        string beginDate, string endDate, string queryType, string queryBeginDate, string queryEndDate)
    {
        //将返回结果集放入列表中
        CRetVal<List<ViewModel.Strategy.PortfolioService.CreditContractItem>> result = new();
        result.retVal = new List<ViewModel.Strategy.PortfolioService.CreditContractItem>();

        try
        {
            List<FlatBuffers.Offset<wellavex.ColVal>> astColValList = new List<FlatBuffers.Offset<wellavex.ColVal>>();
            FlatBuffers.FlatBufferBuilder fbb = new FlatBuffers.FlatBufferBuilder(1024);
            astColValList.AddRange(new FlatBuffers.Offset<wellavex.ColVal>[] {
                                    wellavex.ColVal.CreateColVal(fbb, fbb.CreateString("acctType"), fbb.CreateString(WCATSWPF.Helper.WHelper.GetFirstChar(acctType)??"")),
                                    wellavex.ColVal.CreateColVal(fbb, fbb.CreateString("acct"), fbb.CreateString(acct??"")),
                                    wellavex.ColVal.CreateColVal(fbb, fbb.CreateString("vacId"), fbb.CreateString(vacId??"")),
                                    wellavex.ColVal.CreateColVal(fbb, fbb.CreateString("beginDate"), fbb.CreateString(beginDate??"")),
                                    wellavex.ColVal.CreateColVal(fbb, fbb.CreateString("endDate"), fbb.CreateString(endDate??"")),
                                    wellavex.ColVal.CreateColVal(fbb, fbb.CreateString("queryType"), fbb.CreateString(queryType??"")),
                                    wellavex.ColVal.CreateColVal(fbb, fbb.CreateString("queryBeginDate"), fbb.CreateString(queryBeginDate??"")),
                                    wellavex.ColVal.CreateColVal(fbb, fbb.CreateString("queryEndDate"), fbb.CreateString(queryEndDate??"")),
                                });

            int rowNo = 0;
            FlatBuffers.Offset<wellavex.Row> stRow = wellavex.Row.CreateRow(fbb, rowNo, wellavex.Row.CreateAstColValVector(fbb, astColValList.ToArray()));

            FlatBuffers.Offset<wellavex.Request> stReq = wellavex.Request.CreateRequest(fbb, fbb.CreateString(SvcMarginProductClientCreditContract), stRow);

            FlatBuffers.Offset<wellavex.RootData> offset = wellavex.RootData.CreateRootData(fbb, wellavex.TransData.Request, stReq.Value);
            fbb.Finish(offset.Value);

            string req = Convert.ToBase64String(fbb.DataBuffer.ToSizedArray());
            string debugStr = ViewModel.Strategy.PortfolioService.PortfolioServiceUtils.DecodeFlatbufferRequest(req);
            WCATSWPF.Helper.WHelper.AppendEventLog(Const.LogLevel.Info, $"Biz GetClientCreditContract {debugStr}");

            CRetVal<FlatBuffers.ByteBuffer> rspResult = await CATSUtilityAdapter.QueryFlatBuffer(GetPortfolioServiceReqName(SvcMarginProductClientCreditContract), req, CATSBizManager.GetInstance());

            if (rspResult.nRetCode != 0)
            {
                result.nRetCode = rspResult.nRetCode;
                result.sErrorMsg = rspResult.sErrorMsg;
                return result;
            }

            wellavex.RootData szObjResp = wellavex.RootData.GetRootAsRootData(rspResult.retVal);
            wellavex.Response stResp = szObjResp.StData<wellavex.Response>().Value;
            if (stResp.IRetCode != 0)
            {
                result.nRetCode = stResp.IRetCode;
                result.sErrorMsg = stResp.SzErrInfo;
                return result;
            }

            for (int i = 0; i < stResp.AstOutputLength; i++)
            {
                wellavex.Row stRsp = stResp.AstOutput(i).Value;
                ViewModel.Strategy.PortfolioService.CreditContractItem unit = new ViewModel.Strategy.PortfolioService.CreditContractItem();
                for (int j = 0; j < stRsp.AstColValLength; j++)
                {
                    wellavex.ColVal colVal = stRsp.AstColVal(j).Value;
                    string colName = colVal.SzColName;
                    string colValue = colVal.SzColValue;
                    PropertyInfo? propertyInfo = unit.GetType().GetProperty(colName);
                    propertyInfo?.SetValue(unit, colValue);
                }

                //返回结果集
                result.retVal.Add(unit);
            }
        }
        catch (Exception ex)
        {
            WCATSWPF.Helper.WHelper.AppendEventLog(Const.LogLevel.Error, $"Biz GetClientCreditContract Exception: {0}", ex.ToString());
            result.nRetCode = -1;
            result.sErrorMsg = "Exception: " + ex.Message;
        }

        return result;
    }

    /// <summary>
    /// Generates a short-open plan. Amounts other than targetAmt are passed through as text.
    /// </summary>
    public static async Task<CRetVal<List<ViewModel.Strategy.PortfolioService.TradePlanItem>>> TxnPlanGenShortOpen(string acctType, string acct, string prodCode,
        string openMode, string openDir, double targetAmt,
        string ownAmt,
        string vacName, string vacExprDt,
        string buyingMoneyFundCode, string isBuyingMoneyFundCode)
    {
        List<FlatBuffers.Offset<wellavex.ColVal>> astColValList = new List<FlatBuffers.Offset<wellavex.ColVal>>();
        FlatBuffers.FlatBufferBuilder fbb = new FlatBuffers.FlatBufferBuilder(1024);
        astColValList.AddRange(new FlatBuffers.Offset<wellavex.ColVal>[] {
                                    wellavex.ColVal.CreateColVal(fbb, fbb.CreateString("acctType"), fbb.CreateString(WCATSWPF.Helper.WHelper.GetFirstChar(acctType)??"")),
                                    wellavex.ColVal.CreateColVal(fbb, fbb.CreateString("acct"), fbb.CreateString(acct??"")),
                                    wellavex.ColVal.CreateColVal(fbb, fbb.CreateString("prodCode"), fbb.CreateString(prodCode??"")),
                                    wellavex.ColVal.CreateColVal(fbb, fbb.CreateString("openMode"), fbb.CreateString(openMode??"")),
                                    wellavex.ColVal.CreateColVal(fbb, fbb.CreateString("openDir"), fbb.CreateString(openDir??"")),
                                    wellavex.ColVal.CreateColVal(fbb, fbb.CreateString("targetAmt"), fbb.CreateString(targetAmt.ToString())),
                                    wellavex.ColVal.CreateColVal(fbb, fbb.CreateString("ownAmt"), fbb.CreateString(ownAmt??"")),
                                    wellavex.ColVal.CreateColVal(fbb, fbb.CreateString("vacName"), fbb.CreateString(vacName??"")),
                                    wellavex.ColVal.CreateColVal(fbb, fbb.CreateString("vacExprDt"), fbb.CreateString(vacExprDt??"")),
                                    wellavex.ColVal.CreateColVal(fbb, fbb.CreateString("buyingMoneyFundCode"), fbb.CreateString(buyingMoneyFundCode??"")),
                                    wellavex.ColVal.CreateColVal(fbb, fbb.CreateString("isBuyingMoneyFundCode"), fbb.CreateString(isBuyingMoneyFundCode??"")),
                                });

        int rowNo = 0;
        FlatBuffers.Offset<wellavex.Row> stRow = wellavex.Row.CreateRow(fbb, rowNo, wellavex.Row.CreateAstColValVector(fbb, astColValList.ToArray()));

        FlatBuffers.Offset<wellavex.Request> stReq = wellavex.Request.CreateRequest(fbb, fbb.CreateString(SvcMarginProductTxnPlanGenShortOpen), stRow);

        FlatBuffers.Offset<wellavex.RootData> offset = wellavex.RootData.CreateRootData(fbb, wellavex.TransData.Request, stReq.Value);
        fbb.Finish(offset.Value);

        string req = Convert.ToBase64String(fbb.DataBuffer.ToSizedArray());

        string debugStr = ViewModel.Strategy.PortfolioService.PortfolioServiceUtils.DecodeFlatbufferRequest(req);
        WCATSWPF.Helper.WHelper.AppendEventLog(Const.LogLevel.Info, $"Biz TxnPlanGenShortOpen {debugStr}");

        // As with the long rebalance, the request name used for the call is the WeightRadio one,
        // and it differs from the service name written inside the request.
        CRetVal<FlatBuffers.ByteBuffer> rspResult = await CATSUtilityAdapter.QueryFlatBuffer(GetPortfolioServiceReqName(SvcMarginProductProdWeightRadio), req, CATSBizManager.GetInstance());

        //将返回结果集放入列表中
        CRetVal<List<ViewModel.Strategy.PortfolioService.TradePlanItem>> result = new ();
        result.retVal = new List<ViewModel.Strategy.PortfolioService.TradePlanItem>();
        if (rspResult.nRetCode != 0)
        {
            result.nRetCode = rspResult.nRetCode;
            result.sErrorMsg = rspResult.sErrorMsg;
            return result;
        }

        wellavex.RootData szObjResp = wellavex.RootData.GetRootAsRootData(rspResult.retVal);
        wellavex.Response stResp = szObjResp.StData<wellavex.Response>().Value;
        if (stResp.IRetCode != 0)
        {
            result.nRetCode = stResp.IRetCode;
            result.sErrorMsg = stResp.SzErrInfo;
            return result;
        }

        result.retVal.AddRange(ViewModel.Strategy.PortfolioService.PortfolioServiceUtils.ParseTradePlanResponse(stResp));

        return result;
    }

    /// <summary>
    /// Queries sell and buy positions for the account, one item per reply row.
    /// </summary>
    public static async Task<CRetVal<List<ViewModel.Strategy.PortfolioService.ClientSloSellbuyItem>>> GetClientSloSellbuy(string acctType, string acct)
    {
        //将返回结果集放入列表中
        CRetVal<List<ViewModel.Strategy.PortfolioService.ClientSloSellbuyItem>> result = new();
        result.retVal = new List<ViewModel.Strategy.PortfolioService.ClientSloSellbuyItem>();

        try
        {
            List<FlatBuffers.Offset<wellavex.ColVal>> astColValList = new List<FlatBuffers.Offset<wellavex.ColVal>>();
            FlatBuffers.FlatBufferBuilder fbb = new FlatBuffers.FlatBufferBuilder(1024);
            astColValList.AddRange(new FlatBuffers.Offset<wellavex.ColVal>[] {
                                    wellavex.ColVal.CreateColVal(fbb, fbb.CreateString("acctType"), fbb.CreateString(WCATSWPF.Helper.WHelper.GetFirstChar(acctType)??"")),
                                    wellavex.ColVal.CreateColVal(fbb, fbb.CreateString("acct"), fbb.CreateString(acct??"")),
                                });

            int rowNo = 0;
            FlatBuffers.Offset<wellavex.Row> stRow = wellavex.Row.CreateRow(fbb, rowNo, wellavex.Row.CreateAstColValVector(fbb, astColValList.ToArray()));

            FlatBuffers.Offset<wellavex.Request> stReq = wellavex.Request.CreateRequest(fbb, fbb.CreateString(SvcMarginProductProdPositionSellbuy), stRow);

            FlatBuffers.Offset<wellavex.RootData> offset = wellavex.RootData.CreateRootData(fbb, wellavex.TransData.Request, stReq.Value);
            fbb.Finish(offset.Value);

            string req = Convert.ToBase64String(fbb.DataBuffer.ToSizedArray());
            string debugStr = ViewModel.Strategy.PortfolioService.PortfolioServiceUtils.DecodeFlatbufferRequest(req);
            WCATSWPF.Helper.WHelper.AppendEventLog(Const.LogLevel.Info, $"Biz GetClientSloSellbuy {debugStr}");

            CRetVal<FlatBuffers.ByteBuffer> rspResult = await CATSUtilityAdapter.QueryFlatBuffer(GetPortfolioServiceReqName(SvcMarginProductProdPositionSellbuy), req, CATSBizManager.GetInstance());

            if (rspResult.nRetCode != 0)
            {
                result.nRetCode = rspResult.nRetCode;
                result.sErrorMsg = rspResult.sErrorMsg;
                return result;
            }

            wellavex.RootData szObjResp = wellavex.RootData.GetRootAsRootData(rspResult.retVal);
            wellavex.Response stResp = szObjResp.StData<wellavex.Response>().Value;
            if (stResp.IRetCode != 0)
            {
                result.nRetCode = stResp.IRetCode;
                result.sErrorMsg = stResp.SzErrInfo;
                return result;
            }

            for (int i = 0; i < stResp.AstOutputLength; i++)
            {
                wellavex.Row stRsp = stResp.AstOutput(i).Value;
                ViewModel.Strategy.PortfolioService.ClientSloSellbuyItem unit = new ViewModel.Strategy.PortfolioService.ClientSloSellbuyItem();
                for (int j = 0; j < stRsp.AstColValLength; j++)
                {
                    wellavex.ColVal colVal = stRsp.AstColVal(j).Value;
                    string colName = colVal.SzColName;
                    string colValue = colVal.SzColValue;
                    PropertyInfo? propertyInfo = unit.GetType().GetProperty(colName);
                    propertyInfo?.SetValue(unit, colValue);
                }

                //返回结果集
                result.retVal.Add(unit);
            }
        }
        catch (Exception ex)
        {
            WCATSWPF.Helper.WHelper.AppendEventLog(Const.LogLevel.Error, $"Biz GetClientSloSellbuy Exception: {0}", ex.ToString());
            result.nRetCode = -1;
            result.sErrorMsg = "Exception: " + ex.Message;
        }

        return result;
    }

    /// <summary>
    /// Returns one date string per reply row, using the translated login account.
    /// </summary>
    public static async Task<CRetVal<List<string>>> GetCalculateProdDate(string acctType, string acct, string prodCode)
    {
        //将返回结果集放入列表中
        CRetVal<List<string>> result = new();
        result.retVal = new List<string>();

        try
        {
            //3047 添加代码 原账户转换为HS登陆账户
            var translateCtx = await AgreeMarginAutoHSCreditAcctTradeLoginMng.TranslateFastToHSAcct(acctType, acct);
            if (translateCtx.nRetCode != 0)
            {
                result.nRetCode = translateCtx.nRetCode;
                result.sErrorMsg = translateCtx.sErrorMsg;
                return result;
            }
            acctType = translateCtx.retVal.Item1;
            acct = translateCtx.retVal.Item2;

            List<FlatBuffers.Offset<wellavex.ColVal>> astColValList = new List<FlatBuffers.Offset<wellavex.ColVal>>();
            FlatBuffers.FlatBufferBuilder fbb = new FlatBuffers.FlatBufferBuilder(1024);
            astColValList.AddRange(new FlatBuffers.Offset<wellavex.ColVal>[] {
                                    wellavex.ColVal.CreateColVal(fbb, fbb.CreateString("finAcNo"), fbb.CreateString(GetFundAcct(acctType, acct)??"")),
                                    wellavex.ColVal.CreateColVal(fbb, fbb.CreateString("prodCode"), fbb.CreateString(prodCode??"")),
                                });

            astColValList.AddRange(SetPortfolioSvcCommonParam(acctType, acct, fbb));

            int rowNo = 0;
            FlatBuffers.Offset<wellavex.Row> stRow = wellavex.Row.CreateRow(fbb, rowNo, wellavex.Row.CreateAstColValVector(fbb, astColValList.ToArray()));

            FlatBuffers.Offset<wellavex.Request> stReq = wellavex.Request.CreateRequest(fbb, fbb.CreateString(SvcMarginProductProdCalculateProdDate), stRow);

            FlatBuffers.Offset<wellavex.RootData> offset = wellavex.RootData.CreateRootData(fbb, wellavex.TransData.Request, stReq.Value);
            fbb.Finish(offset.Value);

            string req = Convert.ToBase64String(fbb.DataBuffer.ToSizedArray());
            string debugStr = ViewModel.Strategy.PortfolioService.PortfolioServiceUtils.DecodeFlatbufferRequest(req);
            WCATSWPF.Helper.WHelper.AppendEventLog(Const.LogLevel.Info, $"Biz GetCalculateProdDate {debugStr}");

            CRetVal<FlatBuffers.ByteBuffer> rspResult = await CATSUtilityAdapter.QueryFlatBuffer(GetPortfolioServiceReqName(SvcMarginProductProdCalculateProdDate), req, CATSBizManager.GetInstance());

            if (rspResult.nRetCode != 0)
            {
                result.nRetCode = rspResult.nRetCode;
                result.sErrorMsg = rspResult.sErrorMsg;
                return result;
            }

            wellavex.RootData szObjResp = wellavex.RootData.GetRootAsRootData(rspResult.retVal);
            wellavex.Response stResp = szObjResp.StData<wellavex.Response>().Value;
            if (stResp.IRetCode != 0)
            {
                result.nRetCode = stResp.IRetCode;
                result.sErrorMsg = stResp.SzErrInfo;
                return result;
            }

            for (int i = 0; i < stResp.AstOutputLength; i++)
            {
                wellavex.Row stRsp = stResp.AstOutput(i).Value;
                // Every column in the row is read and each one overwrites strDate, so each row
                // yields the value of its last column. A row with no columns adds an empty string.
                string strDate=string.Empty;
                for (int j = 0; j < stRsp.AstColValLength; j++)
                {
                    // A failure while reading one column sets code -1 but does not stop the loop.
                    // Later rows are still added, so the caller can get both dates and an error
                    // code.
                    try
                    {
                        wellavex.ColVal colVal = stRsp.AstColVal(j).Value;
                        strDate = colVal.SzColValue;
                    }
                    catch (Exception ex)
                    {
                        result.nRetCode = -1;
                        result.sErrorMsg = ex.Message;
                        WCATSWPF.Helper.WHelper.AppendEventLog(Const.LogLevel.Error, $"Biz GetCalculateProdDate {result.sErrorMsg}");
                    }
                }

                //返回结果集
                result.retVal.Add(strDate);
            }
        }
        catch (Exception ex)
        {
            WCATSWPF.Helper.WHelper.AppendEventLog(Const.LogLevel.Error, $"Biz GetCalculateProdDate Exception: {0}", ex.ToString());
            result.nRetCode = -1;
            result.sErrorMsg = "Exception: " + ex.Message;
        }

        return result;
    }

    /// <summary>
    /// Generates a short-close plan for one vacId. There is no try/catch, so exceptions reach the
    /// caller.
    /// </summary>
    public static async Task<CRetVal<List<ViewModel.Strategy.PortfolioService.TradePlanItem>>> TxnPlanGenShortClose(string acctType, string acct, string vacId)
    {
        List<FlatBuffers.Offset<wellavex.ColVal>> astColValList = new List<FlatBuffers.Offset<wellavex.ColVal>>();
        FlatBuffers.FlatBufferBuilder fbb = new FlatBuffers.FlatBufferBuilder(1024);
        astColValList.AddRange(new FlatBuffers.Offset<wellavex.ColVal>[] {
                                    wellavex.ColVal.CreateColVal(fbb, fbb.CreateString("acctType"), fbb.CreateString(WCATSWPF.Helper.WHelper.GetFirstChar(acctType)??"")),
                                    wellavex.ColVal.CreateColVal(fbb, fbb.CreateString("acct"), fbb.CreateString(acct??"")),
                                    wellavex.ColVal.CreateColVal(fbb, fbb.CreateString("vacId"), fbb.CreateString(vacId))
                                });

        int rowNo = 0;
        FlatBuffers.Offset<wellavex.Row> stRow = wellavex.Row.CreateRow(fbb, rowNo, wellavex.Row.CreateAstColValVector(fbb, astColValList.ToArray()));

        FlatBuffers.Offset<wellavex.Request> stReq = wellavex.Request.CreateRequest(fbb, fbb.CreateString(SvcMarginProductTxnPlanGenShortClose), stRow);

        FlatBuffers.Offset<wellavex.RootData> offset = wellavex.RootData.CreateRootData(fbb, wellavex.TransData.Request, stReq.Value);
        fbb.Finish(offset.Value);

        string req = Convert.ToBase64String(fbb.DataBuffer.ToSizedArray());

        string debugStr = ViewModel.Strategy.PortfolioService.PortfolioServiceUtils.DecodeFlatbufferRequest(req);
        WCATSWPF.Helper.WHelper.AppendEventLog(Const.LogLevel.Info, $"Biz TxnPlanGenShortClose {debugStr}");

        // The call uses the WeightRadio request name, as in the other plan-generation methods that
        // read it.
        CRetVal<FlatBuffers.ByteBuffer> rspResult = await CATSUtilityAdapter.QueryFlatBuffer(GetPortfolioServiceReqName(SvcMarginProductProdWeightRadio), req, CATSBizManager.GetInstance());

        //将返回结果集放入列表中
        CRetVal<List<ViewModel.Strategy.PortfolioService.TradePlanItem>> result = new ();
        result.retVal = new List<ViewModel.Strategy.PortfolioService.TradePlanItem>();
        if (rspResult.nRetCode != 0)
        {
            result.nRetCode = rspResult.nRetCode;
            result.sErrorMsg = rspResult.sErrorMsg;
            return result;
        }

        wellavex.RootData szObjResp = wellavex.RootData.GetRootAsRootData(rspResult.retVal);
        wellavex.Response stResp = szObjResp.StData<wellavex.Response>().Value;
        if (stResp.IRetCode != 0)
        {
            result.nRetCode = stResp.IRetCode;
            result.sErrorMsg = stResp.SzErrInfo;
            return result;
        }

        result.retVal.AddRange(ViewModel.Strategy.PortfolioService.PortfolioServiceUtils.ParseTradePlanResponse(stResp));

        return result;
    }

    /// <summary>
    /// Lists the products in one distribution, one item per reply row.
    /// </summary>
    public static async Task<CRetVal<List<ViewModel.Strategy.PortfolioService.ProductItem>>> GetProdByDist(string acctType, string acct, string prodDist)
    {
        //将返回结果集放入列表中
        CRetVal<List<ViewModel.Strategy.PortfolioService.ProductItem>> result = new();
        result.retVal = new List<ViewModel.Strategy.PortfolioService.ProductItem>();

        try
        {
            List<FlatBuffers.Offset<wellavex.ColVal>> astColValList = new List<FlatBuffers.Offset<wellavex.ColVal>>();
            FlatBuffers.FlatBufferBuilder fbb = new FlatBuffers.FlatBufferBuilder(1024);
            astColValList.AddRange(new FlatBuffers.Offset<wellavex.ColVal>[] {
                                    wellavex.ColVal.CreateColVal(fbb, fbb.CreateString("acctType"), fbb.CreateString(WCATSWPF.Helper.WHelper.GetFirstChar(acctType)??"")),
                                    wellavex.ColVal.CreateColVal(fbb, fbb.CreateString("acct"), fbb.CreateString(acct??"")),
                                    wellavex.ColVal.CreateColVal(fbb, fbb.CreateString("prodDist"), fbb.CreateString(prodDist??""))
                                });

            int rowNo = 0;
            FlatBuffers.Offset<wellavex.Row> stRow = wellavex.Row.CreateRow(fbb, rowNo, wellavex.Row.CreateAstColValVector(fbb, astColValList.ToArray()));

            FlatBuffers.Offset<wellavex.Request> stReq = wellavex.Request.CreateRequest(fbb, fbb.CreateString(SvcMarginProductProdQueryProdList), stRow);

            FlatBuffers.Offset<wellavex.RootData> offset = wellavex.RootData.CreateRootData(fbb, wellavex.TransData.Request, stReq.Value);
            fbb.Finish(offset.Value);

            string req = Convert.ToBase64String(fbb.DataBuffer.ToSizedArray());
            string debugStr = ViewModel.Strategy.PortfolioService.PortfolioServiceUtils.DecodeFlatbufferRequest(req);
            WCATSWPF.Helper.WHelper.AppendEventLog(Const.LogLevel.Info, $"Biz GetProdByDist {debugStr}");

            CRetVal<FlatBuffers.ByteBuffer> rspResult = await CATSUtilityAdapter.QueryFlatBuffer(GetPortfolioServiceReqName(SvcMarginProductProdQueryProdList), req, CATSBizManager.GetInstance());

            if (rspResult.nRetCode != 0)
            {
                result.nRetCode = rspResult.nRetCode;
                result.sErrorMsg = rspResult.sErrorMsg;
                return result;
            }

            wellavex.RootData szObjResp = wellavex.RootData.GetRootAsRootData(rspResult.retVal);
            wellavex.Response stResp = szObjResp.StData<wellavex.Response>().Value;
            if (stResp.IRetCode != 0)
            {
                result.nRetCode = stResp.IRetCode;
                result.sErrorMsg = stResp.SzErrInfo;
                return result;
            }

            for (int i = 0; i < stResp.AstOutputLength; i++)
            {
                wellavex.Row stRsp = stResp.AstOutput(i).Value;
                ViewModel.Strategy.PortfolioService.ProductItem unit = new ViewModel.Strategy.PortfolioService.ProductItem();
                for (int j = 0; j < stRsp.AstColValLength; j++)
                {
                    wellavex.ColVal colVal = stRsp.AstColVal(j).Value;
                    string colName = colVal.SzColName;
                    string colValue = colVal.SzColValue;
                    PropertyInfo? propertyInfo = unit.GetType().GetProperty(colName);
                    propertyInfo?.SetValue(unit, colValue);
                }

                //返回结果集
                result.retVal.Add(unit);
            }
        }
        catch (Exception ex)
        {
            WCATSWPF.Helper.WHelper.AppendEventLog(Const.LogLevel.Error, $"Biz GetProdByDist Exception: {0}", ex.ToString());
            result.nRetCode = -1;
            result.sErrorMsg = "Exception: " + ex.Message;
        }

        return result;
    }

#if OTHER_VERSION // another version of QueryClientOperateLog (keyed by a websocket session's operator, which exists nowhere): CATSDLIAwaitAdapter.ClientAssetCreditAndLog.cs builds it
    /// <summary>
    /// The acctType and acct parameters are not used to build this request.
    /// </summary>
    public static async Task<CRetVal<List<ViewModel.Strategy.PortfolioService.ClientOperateLogItem>>> QueryClientOperateLog(string acctType, string acct, string prodCode, 
        string vacId,
        string startDate, string endDate)
    {
        //将返回结果集放入列表中
        CRetVal<List<ViewModel.Strategy.PortfolioService.ClientOperateLogItem>> result = new ();
        result.retVal = new List<ViewModel.Strategy.PortfolioService.ClientOperateLogItem>();
        try
        {
            // The logged-in user's account type and ID are only checked for presence here. The
            // request itself is keyed by the operator ID, and the acctType and acct parameters are
            // not sent.
            WCATSWPF.Session.LoggedInUserInfo? it = WCATSWPF.Session.UserSession.Instance.Get(WCATSWPF.Session.SessionKey.LoggedInUserInfo);
            if (it == null || it.AcctType == null || it.AcctID == null)
            {
                result.nRetCode = -1;
                result.sErrorMsg = "登录信息accttype，acctid缺失，不能进行下一步";
                return result;
            }
            List<FlatBuffers.Offset<wellavex.ColVal>> astColValList = new List<FlatBuffers.Offset<wellavex.ColVal>>();
            FlatBuffers.FlatBufferBuilder fbb = new FlatBuffers.FlatBufferBuilder(1024);
            astColValList.AddRange(new FlatBuffers.Offset<wellavex.ColVal>[] {
                                    wellavex.ColVal.CreateColVal(fbb, fbb.CreateString("opId"), fbb.CreateString(_websocket_OperatorId??"")),
                                    wellavex.ColVal.CreateColVal(fbb, fbb.CreateString("prodCode"), fbb.CreateString(prodCode??"")),
                                    zentevia.ColVal.CreateColVal(fbb, fbb.CreateString("vacId"), fbb.CreateString(vacId??"")),//单客户预约跟踪才有
                                    wellavex.ColVal.CreateColVal(fbb, fbb.CreateString("startDate"), fbb.CreateString(startDate??"")),
                                    wellavex.ColVal.CreateColVal(fbb, fbb.CreateString("endDate"), fbb.CreateString(endDate??"")),
                                });

            int rowNo = 0;
            FlatBuffers.Offset<wellavex.Row> stRow = wellavex.Row.CreateRow(fbb, rowNo, wellavex.Row.CreateAstColValVector(fbb, astColValList.ToArray()));

            FlatBuffers.Offset<wellavex.Request> stReq = wellavex.Request.CreateRequest(fbb, fbb.CreateString(SvcMarginProductProdClientOperateLog), stRow);

            FlatBuffers.Offset<wellavex.RootData> offset = wellavex.RootData.CreateRootData(fbb, wellavex.TransData.Request, stReq.Value);
            fbb.Finish(offset.Value);

            string req = Convert.ToBase64String(fbb.DataBuffer.ToSizedArray());

            string debugStr = ViewModel.Strategy.PortfolioService.PortfolioServiceUtils.DecodeFlatbufferRequest(req);
            WCATSWPF.Helper.WHelper.AppendEventLog(Const.LogLevel.Info, $"Biz QueryClientOperateLog {debugStr}");

            CRetVal<FlatBuffers.ByteBuffer> rspResult = await CATSUtilityAdapter.QueryFlatBuffer(GetPortfolioServiceReqName(SvcMarginProductProdClientOperateLog), req, CATSBizManager.GetInstance());

            if (rspResult.nRetCode != 0)
            {
                result.nRetCode = rspResult.nRetCode;
                result.sErrorMsg = rspResult.sErrorMsg;
                return result;
            }

            wellavex.RootData szObjResp = wellavex.RootData.GetRootAsRootData(rspResult.retVal);
            wellavex.Response stResp = szObjResp.StData<wellavex.Response>().Value;
            if (stResp.IRetCode != 0)
            {
                result.nRetCode = stResp.IRetCode;
                result.sErrorMsg = stResp.SzErrInfo;
                return result;
            }

            for (int i = 0; i < stResp.AstOutputLength; i++)
            {
                wellavex.Row stRsp = stResp.AstOutput(i).Value;
                ViewModel.Strategy.PortfolioService.ClientOperateLogItem unit = new ViewModel.Strategy.PortfolioService.ClientOperateLogItem();
                for (int j = 0; j < stRsp.AstColValLength; j++)
                {
                    wellavex.ColVal colVal = stRsp.AstColVal(j).Value;
                    string colName = colVal.SzColName;
                    string colValue = colVal.SzColValue;
                    PropertyInfo? propertyInfo = unit.GetType().GetProperty(colName);
                    propertyInfo?.SetValue(unit, colValue);
                }

                //返回结果集
                result.retVal.Add(unit);
            }
        }
        catch (Exception ex)
        {
            WCATSWPF.Helper.WHelper.AppendEventLog(Const.LogLevel.Error, $"Biz QueryClientOperateLog Exception: {0}", ex.ToString());
            result.nRetCode = -1;
            result.sErrorMsg = "Exception: " + ex.Message;
        }

        return result;
    }

#endif

    /// <summary>
    /// Generates a long plan from custom component weights; componentWeight is sent under the
    /// column name "obj".
    /// </summary>
    public static async Task<CRetVal<List<ViewModel.Strategy.PortfolioService.TradePlanItem>>> GenCustomizedWeightLong(string acctType, string acct, string vacId,
        string amount, string marginAmount,
        string openMode,
        string componentWeight)
    {
        List<FlatBuffers.Offset<wellavex.ColVal>> astColValList = new List<FlatBuffers.Offset<wellavex.ColVal>>();
        FlatBuffers.FlatBufferBuilder fbb = new FlatBuffers.FlatBufferBuilder(1024);
        astColValList.AddRange(new FlatBuffers.Offset<wellavex.ColVal>[] {
                                    wellavex.ColVal.CreateColVal(fbb, fbb.CreateString("acctType"), fbb.CreateString(WCATSWPF.Helper.WHelper.GetFirstChar(acctType)??"")),
                                    wellavex.ColVal.CreateColVal(fbb, fbb.CreateString("acct"), fbb.CreateString(acct??"")),
                                    wellavex.ColVal.CreateColVal(fbb, fbb.CreateString("vacId"), fbb.CreateString(vacId??"")),
                                    wellavex.ColVal.CreateColVal(fbb, fbb.CreateString("amount"), fbb.CreateString(amount??"")),
                                    wellavex.ColVal.CreateColVal(fbb, fbb.CreateString("marginAmount"), fbb.CreateString(marginAmount??"")),
                                    wellavex.ColVal.CreateColVal(fbb, fbb.CreateString("openMode"), fbb.CreateString(openMode??"")),
                                    wellavex.ColVal.CreateColVal(fbb, fbb.CreateString("obj"), fbb.CreateString(componentWeight??"")),
                                });

        int rowNo = 0;
        FlatBuffers.Offset<wellavex.Row> stRow = wellavex.Row.CreateRow(fbb, rowNo, wellavex.Row.CreateAstColValVector(fbb, astColValList.ToArray()));

        FlatBuffers.Offset<wellavex.Request> stReq = wellavex.Request.CreateRequest(fbb, fbb.CreateString(SvcMarginProductProdGenCustomizedWeightLong), stRow);

        FlatBuffers.Offset<wellavex.RootData> offset = wellavex.RootData.CreateRootData(fbb, wellavex.TransData.Request, stReq.Value);
        fbb.Finish(offset.Value);

        string req = Convert.ToBase64String(fbb.DataBuffer.ToSizedArray());

        string debugStr = ViewModel.Strategy.PortfolioService.PortfolioServiceUtils.DecodeFlatbufferRequest(req);
        WCATSWPF.Helper.WHelper.AppendEventLog(Const.LogLevel.Info, $"Biz GenCustomizedWeightLong {debugStr}");

        CRetVal<FlatBuffers.ByteBuffer> rspResult = await CATSUtilityAdapter.QueryFlatBuffer(GetPortfolioServiceReqName(SvcMarginProductProdGenCustomizedWeightLong), req, CATSBizManager.GetInstance());

        //将返回结果集放入列表中
        CRetVal<List<ViewModel.Strategy.PortfolioService.TradePlanItem>> result = new ();
        result.retVal = new List<ViewModel.Strategy.PortfolioService.TradePlanItem>();
        if (rspResult.nRetCode != 0)
        {
            result.nRetCode = rspResult.nRetCode;
            result.sErrorMsg = rspResult.sErrorMsg;
            return result;
        }

        wellavex.RootData szObjResp = wellavex.RootData.GetRootAsRootData(rspResult.retVal);
        wellavex.Response stResp = szObjResp.StData<wellavex.Response>().Value;
        if (stResp.IRetCode != 0)
        {
            result.nRetCode = stResp.IRetCode;
            result.sErrorMsg = stResp.SzErrInfo;
            return result;
        }

        result.retVal.AddRange(ViewModel.Strategy.PortfolioService.PortfolioServiceUtils.ParseTradePlanResponse(stResp));

        return result;
    }
}
