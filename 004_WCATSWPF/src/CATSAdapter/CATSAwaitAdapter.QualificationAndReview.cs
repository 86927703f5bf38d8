/*
 * Builds FlatBuffers query requests for margin and securities-lending data, sends them
 * Base64-encoded through CATSUtilityAdapter.QueryFlatBuffer, and turns the reply rows into view
 * models. Each request is a RootData holding a Request: a service name, a main row of ColVal
 * name/value pairs and, for the margin queries, a second added-field row. A decoded copy of each
 * request is logged before the awaited call. The reply is checked twice, first the transport
 * nRetCode and then the Response's IRetCode. Each reply column is assigned by reflection to the
 * view-model property with the same name. The qualification query splits request building and
 * reply reading into separate methods around its single await.
 */
using System;
using System.Collections.Generic;
using CATSBizManager_CSharp;
using Google.FlatBuffers;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.SecuritiesLending;
using zentevia;
using System.Linq;
using System.Threading.Tasks;

namespace WCATSWPF.CATSAdapter;

internal static partial class CATSAwaitAdapter
{
    // 融券权限审核查询（NC0024）
    public static async Task<CRetVal<List<PermissionReviewViewModel>>>
        QueryPermissionReviewAsync(string acctType, string acct)
    {
        // svcName is written inside the FlatBuffers Request, while req is the call name passed to
        // QueryFlatBuffer; the two are different strings.
        string svcName = "NC0024";
        string req = "NewZZSvc_NC0024";

        // retVal starts as an empty list, so every failure path still returns a non-null list;
        // nRetCode and sErrorMsg are only assigned on the failure paths below.
        var result = new CRetVal<List<PermissionReviewViewModel>>();
        result.retVal = new List<PermissionReviewViewModel>();

        // 1024 is only the builder's starting capacity; the FlatBuffers builder grows its buffer
        // as more data is added.
        var builder = new FlatBufferBuilder(1024);

        // Only the fund account is sent; a null, empty or whitespace acct is sent as an empty
        // string.
        Offset<ColVal>[] reqValArr =
        {
            ColVal.CreateColVal(builder, builder.CreateString("FundAccount"),
                builder.CreateString(string.IsNullOrWhiteSpace(acct) ? "" : acct))
        };

        // FlatBuffers objects are built children first: strings and ColVals, then the vector, row,
        // request and root, because each table stores offsets to data already written.
        var rowOffer = Row.CreateRow(builder, 0, Row.CreateAstColValVector(builder, reqValArr));
        var requestOffer = Request.CreateRequest(builder, builder.CreateString(svcName), rowOffer);
        // TransData.Request tags the RootData union's payload type; the reply is read back the
        // same way through StData<Response>().
        var packageOffer = RootData.CreateRootData(builder, TransData.Request, requestOffer.Value);
        // Finish must come after everything else is built; ToSizedArray then returns only the
        // written bytes, which are Base64-encoded for transport.
        builder.Finish(packageOffer.Value);

        string reqTxt = Convert.ToBase64String(builder.DataBuffer.ToSizedArray());
        // The encoded request is decoded back to readable text only for the info log; reqTxt is
        // what is sent.
        string reqInfo = SecuritiesLendingHelper.DecodeFlatbufferRequest(reqTxt);
        WHelper.AppendEventLog(LogLevel.Info, $" Info of send {req}: {reqInfo}");

        // The reply's retVal is the raw ByteBuffer, and its nRetCode reports whether the call
        // itself succeeded.
        var retVal = await CATSUtilityAdapter.QueryFlatBuffer(req, reqTxt, CATSBizManager.GetInstance());
        // A nonzero transport code is copied to the result unchanged; only on zero is the Response
        // parsed, and its IRetCode decides the service-level outcome.
        if (retVal.nRetCode == 0)
        {
            RootData rootOffer = RootData.GetRootAsRootData(retVal.retVal);
            // .Value throws if the reply carries no Response; this happens outside the try blocks,
            // so the exception reaches the caller.
            var respOffer = rootOffer.StData<Response>().Value;
            if (respOffer.IRetCode == 0)
            {
                // Each output row becomes one view model; a reply with zero rows yields an empty
                // list and no error code.
                for (int ii = 0; ii < respOffer.AstOutputLength; ii++)
                {
                    var rowRet = respOffer.AstOutput(ii).Value;
                    var item = new PermissionReviewViewModel();

                    // Columns are matched to properties by exact name; a name with no matching
                    // property is skipped by ?., and SetValue assigns the raw string, so a
                    // non-string target property throws into the catch. Example: column
                    // "FundAccount" with value "123" sets item.FundAccount to "123".
                    for (int jj = 0; jj < rowRet.AstColValLength; jj++)
                    {
                        try
                        {
                            var field = rowRet.AstColVal(jj).Value;
                            string name = field.SzColName;
                            string val = field.SzColValue;
                            item.GetType().GetProperty(name)?.SetValue(item, val);
                        }
                        catch (Exception ex)
                        {
                            // A failing column sets -1 and keeps the last message, but the loop
                            // continues and the item is still added, so callers can get rows
                            // together with a failure code.
                            result.nRetCode = -1;
                            result.sErrorMsg = ex.Message;
                            WHelper.AppendEventLog(LogLevel.Error, $"error : {ex.Message}");
                        }
                    }

                    // 附带账号信息
                    item.AcctType = acctType;
                    // Assigned after the column loop, so these values replace any same-named
                    // columns from the reply.
                    item.FundAccount = acct;

                    result.retVal.Add(item);
                }
            }
            else
            {
                // On a service error the list stays empty and the server's code and message are
                // returned.
                result.nRetCode = respOffer.IRetCode;
                result.sErrorMsg = respOffer.SzErrInfo;
            }
        }
        else
        {
            result.nRetCode = retVal.nRetCode;
            result.sErrorMsg = retVal.sErrorMsg;
        }

        return result;
    }

    // 融资融券资格参数查询
    public static async Task<CRetVal<AgreeMarginQualificationParamViewModel>>
        QueryAgreeMarginQualificationParamAsync(string acctType, string acct)
    {
        // The request text and the reply parsing come from the two methods below, and this method
        // only performs the logging and the awaited call between them.
        string req = GetAgreeMarginServiceReqName(SvcQualificationQuery);
        string reqTxt = AgreeMarginQualificationRequest(acctType, acct);
        string reqInfo = SecuritiesLendingHelper.DecodeFlatbufferRequest(reqTxt);
        WHelper.AppendEventLog(LogLevel.Info, $" Info of send {req}: {reqInfo}");

        var retVal = await CATSUtilityAdapter.QueryFlatBuffer(req, reqTxt, CATSBizManager.GetInstance());
        return ReadAgreeMarginQualification(retVal, acctType, acct);
    }

    /// <summary>The qualification query's request (Base64 of its RootData), as it is sent.</summary>
    internal static string AgreeMarginQualificationRequest(string acctType, string acct)
    {
        // The main row carries the common fields from SetAgreeMarginCommonParam; the added-field
        // row carries only FundAccount.
        string svcName = SvcQualificationQuery;
        var builder = new FlatBufferBuilder(1024);
        var reqFields = SetAgreeMarginCommonParam(acctType, acct, builder);

        // FundAccount is taken from the account lookup by acctType and acct, not from acct itself;
        // when the lookup yields null, an empty string is sent.
        var ret = SecuritiesLendingHelper.GetFundAcctInfo(acctType, acct);
        var fundAcct = ret?.FundAccount;

        Offset<ColVal>[] reqValArr =
        {
            ColVal.CreateColVal(builder, builder.CreateString("FundAccount"),
                builder.CreateString(fundAcct ?? ""))
        };

        var rowOffer = Row.CreateRow(builder, 0, Row.CreateAstColValVector(builder, reqFields.ToArray()));
        var addFieldRowOffer = Row.CreateRow(builder, 0, Row.CreateAstColValVector(builder, reqValArr.ToArray()));
        // CreateRequest takes the service name, the main row and the added-field row in that
        // order.
        var requestOffer = Request.CreateRequest(builder, builder.CreateString(svcName), rowOffer, addFieldRowOffer);
        var packageOffer = RootData.CreateRootData(builder, TransData.Request, requestOffer.Value);
        builder.Finish(packageOffer.Value);
        return Convert.ToBase64String(builder.DataBuffer.ToSizedArray());
    }

    /// <summary>Reads the qualification query's answer (the transport result of QueryFlatBuffer).</summary>
    internal static CRetVal<AgreeMarginQualificationParamViewModel> ReadAgreeMarginQualification(CRetVal<ByteBuffer> retVal, string acctType, string acct)
    {
        var result = new CRetVal<AgreeMarginQualificationParamViewModel>();
        // Pre-set so that every failure path still returns a non-null model.
        result.retVal = new AgreeMarginQualificationParamViewModel();
        if (retVal.nRetCode == 0)
        {
            RootData rootOffer = RootData.GetRootAsRootData(retVal.retVal);
            var respOffer = rootOffer.StData<Response>().Value;
            if (respOffer.IRetCode == 0)
            {
                // Only one model is kept: each row replaces the previous one, so with several rows
                // the last row wins, and with no rows the empty model created above is returned.
                for (int ii = 0; ii < respOffer.AstOutputLength; ii++)
                {
                    var rowRet = respOffer.AstOutput(ii).Value;
                    var item = new AgreeMarginQualificationParamViewModel();

                    for (int jj = 0; jj < rowRet.AstColValLength; jj++)
                    {
                        try
                        {
                            var field = rowRet.AstColVal(jj).Value;
                            string name = field.SzColName;
                            string val = field.SzColValue;
                            item.GetType().GetProperty(name)?.SetValue(item, val);
                        }
                        catch (Exception ex)
                        {
                            // Here only nRetCode becomes -1; sErrorMsg is left unset and the
                            // message goes only to the event log.
                            result.nRetCode = -1;
                            WHelper.AppendEventLog(LogLevel.Error, $"error : {ex.Message}");
                        }
                    }

                    // Set after mapping, so these override any same-named reply columns.
                    item.AcctType = acctType;
                    item.Acct = acct;
                    result.retVal = item;
                }
            }
            else
            {
                result.nRetCode = respOffer.IRetCode;
                result.sErrorMsg = respOffer.SzErrInfo;
            }
        }
        else
        {
            result.nRetCode = retVal.nRetCode;
            result.sErrorMsg = retVal.sErrorMsg;
        }

        return result;
    }

    // 融资融券委托查询
    public static async Task<CRetVal<List<AgreeMarginEntrustViewModel>>>
        QueryAgreeMarginEntrustAsync(string acctType,
            string acct,
            string stockCode,
            string exchangeType,
            string queryMode,
            string branchNo,
            string clientID,
            string basketProp,
            string appType,
            string appStatus,
            string procFlag,
            string directFlag,
            string basketNo,
            string appNo,
            string tradeType,
            string basketAppNo,
            string hisFlag,
            string appDate,
            string appDateType,
            string trdDate,
            string trdDate_Begin,
            string trdDate_End)
    {
        // The same constant is the service name inside the Request and the input for building the
        // call name.
        string svcName = SvcProgrammeMakeQueryZZ;
        string req = GetAgreeMarginServiceReqName(svcName);

        var result = new CRetVal<List<AgreeMarginEntrustViewModel>>();
        result.retVal = new List<AgreeMarginEntrustViewModel>();

        var builder = new FlatBufferBuilder(1024);

        // The common fields come first, then every filter in a fixed order; each filter column is
        // always sent, with a null or whitespace value sent as an empty string.
        var reqFields = SetAgreeMarginCommonParam(acctType, acct, builder);
        reqFields.Add(ColVal.CreateColVal(builder, builder.CreateString("QueryMode"),
            builder.CreateString(string.IsNullOrWhiteSpace(queryMode) ? "" : queryMode)));
        reqFields.Add(ColVal.CreateColVal(builder, builder.CreateString("StockCode"),
            builder.CreateString(string.IsNullOrWhiteSpace(stockCode) ? "" : stockCode)));
        reqFields.Add(ColVal.CreateColVal(builder, builder.CreateString("ExchangeType"),
            builder.CreateString(string.IsNullOrWhiteSpace(exchangeType) ? "" : exchangeType)));
        reqFields.Add(ColVal.CreateColVal(builder, builder.CreateString("BranchNo"),
            builder.CreateString(string.IsNullOrWhiteSpace(branchNo) ? "" : branchNo)));
        reqFields.Add(ColVal.CreateColVal(builder, builder.CreateString("ClientID"),
            builder.CreateString(string.IsNullOrWhiteSpace(clientID) ? "" : clientID)));
        reqFields.Add(ColVal.CreateColVal(builder, builder.CreateString("BasketProp"),
            builder.CreateString(string.IsNullOrWhiteSpace(basketProp) ? "" : basketProp)));
        reqFields.Add(ColVal.CreateColVal(builder, builder.CreateString("AppType"),
            builder.CreateString(string.IsNullOrWhiteSpace(appType) ? "" : appType)));
        reqFields.Add(ColVal.CreateColVal(builder, builder.CreateString("AppStatus"),
            builder.CreateString(string.IsNullOrWhiteSpace(appStatus) ? "" : appStatus)));
        reqFields.Add(ColVal.CreateColVal(builder, builder.CreateString("ProcFlag"),
            builder.CreateString(string.IsNullOrWhiteSpace(procFlag) ? "" : procFlag)));
        reqFields.Add(ColVal.CreateColVal(builder, builder.CreateString("DirectFlag"),
            builder.CreateString(string.IsNullOrWhiteSpace(directFlag) ? "" : directFlag)));
        reqFields.Add(ColVal.CreateColVal(builder, builder.CreateString("BasketNo"),
            builder.CreateString(string.IsNullOrWhiteSpace(basketNo) ? "" : basketNo)));
        reqFields.Add(ColVal.CreateColVal(builder, builder.CreateString("AppNo"),
            builder.CreateString(string.IsNullOrWhiteSpace(appNo) ? "" : appNo)));
        reqFields.Add(ColVal.CreateColVal(builder, builder.CreateString("TradeType"),
            builder.CreateString(string.IsNullOrWhiteSpace(tradeType) ? "" : tradeType)));
        reqFields.Add(ColVal.CreateColVal(builder, builder.CreateString("BasketAppNo"),
            builder.CreateString(string.IsNullOrWhiteSpace(basketAppNo) ? "" : basketAppNo)));
        reqFields.Add(ColVal.CreateColVal(builder, builder.CreateString("HisFlag"),
            builder.CreateString(string.IsNullOrWhiteSpace(hisFlag) ? "" : hisFlag)));
        reqFields.Add(ColVal.CreateColVal(builder, builder.CreateString("AppDate"),
            builder.CreateString(string.IsNullOrWhiteSpace(appDate) ? "" : appDate)));
        reqFields.Add(ColVal.CreateColVal(builder, builder.CreateString("AppDateType"),
            builder.CreateString(string.IsNullOrWhiteSpace(appDateType) ? "" : appDateType)));
        reqFields.Add(ColVal.CreateColVal(builder, builder.CreateString("TrdDate"),
            builder.CreateString(string.IsNullOrWhiteSpace(trdDate) ? "" : trdDate)));
        reqFields.Add(ColVal.CreateColVal(builder, builder.CreateString("TrdDate_Begin"),
            builder.CreateString(string.IsNullOrWhiteSpace(trdDate_Begin) ? "" : trdDate_Begin)));
        reqFields.Add(ColVal.CreateColVal(builder, builder.CreateString("TrdDate_End"),
            builder.CreateString(string.IsNullOrWhiteSpace(trdDate_End) ? "" : trdDate_End)));

        // Unlike the qualification query, the raw acct is sent as FundAccount without an account
        // lookup.
        Offset<ColVal>[] outFieldsArr =
        {
            ColVal.CreateColVal(builder, builder.CreateString("FundAccount"),
                builder.CreateString(string.IsNullOrWhiteSpace(acct) ? "" : acct)),
        };

        var rowOffer = Row.CreateRow(builder, 0, Row.CreateAstColValVector(builder, reqFields.ToArray()));
        var addFieldRowOffer = Row.CreateRow(builder, 0, Row.CreateAstColValVector(builder, outFieldsArr.ToArray()));
        var requestOffer = Request.CreateRequest(builder, builder.CreateString(svcName), rowOffer, addFieldRowOffer);
        var packageOffer = RootData.CreateRootData(builder, TransData.Request, requestOffer.Value);
        builder.Finish(packageOffer.Value);

        string reqTxt = Convert.ToBase64String(builder.DataBuffer.ToSizedArray());
        string reqInfo = SecuritiesLendingHelper.DecodeFlatbufferRequest(reqTxt);
        WHelper.AppendEventLog(LogLevel.Info, $" Info of send {req}: {reqInfo}");

        var retVal = await CATSUtilityAdapter.QueryFlatBuffer(req, reqTxt, CATSBizManager.GetInstance());
        if (retVal.nRetCode == 0)
        {
            RootData rootOffer = RootData.GetRootAsRootData(retVal.retVal);
            var respOffer = rootOffer.StData<Response>().Value;
            if (respOffer.IRetCode == 0)
            {
                for (int ii = 0; ii < respOffer.AstOutputLength; ii++)
                {
                    var rowRet = respOffer.AstOutput(ii).Value;
                    var item = new AgreeMarginEntrustViewModel();

                    for (int jj = 0; jj < rowRet.AstColValLength; jj++)
                    {
                        try
                        {
                            var field = rowRet.AstColVal(jj).Value;
                            string name = field.SzColName;
                            string val = field.SzColValue;
                            item.GetType().GetProperty(name)?.SetValue(item, val);
                        }
                        catch (Exception ex)
                        {
                            result.nRetCode = -1;
                            WHelper.AppendEventLog(LogLevel.Error, $"error : {ex.Message}");
                        }
                    }

                    // Only AcctType is stamped here; account fields come only from the reply
                    // columns.
                    item.AcctType = acctType;
                    result.retVal.Add(item);
                }
            }
            else
            {
                result.nRetCode = respOffer.IRetCode;
                result.sErrorMsg = respOffer.SzErrInfo;
            }
        }
        else
        {
            result.nRetCode = retVal.nRetCode;
            result.sErrorMsg = retVal.sErrorMsg;
        }

        return result;
    }

    // 融资融券罗列合约查询
    public static async Task<CRetVal<List<ContractVoucherInputViewModel>>>
        QueryMarginContractAsync(
            string acctType, string acct,
            string symbol,
            string market,
            string order_id,
            string trd_date,
            string busi_code,
            string app_date,
            string app_date_type,
            string orderStatus)
    {
        // Unlike the entrust query, the filters below go in the added-field row, while the main
        // row holds only the common fields.
        string svcName = SvcProgrammeMakeQueryCats;
        string req = GetAgreeMarginServiceReqName(svcName);

        var result = new CRetVal<List<ContractVoucherInputViewModel>>();
        result.retVal = new List<ContractVoucherInputViewModel>();

        var builder = new FlatBufferBuilder(1024);

        // When a symbol is given it is rewritten by RipExchange, and if ExtractExchange on the
        // rewritten symbol returns a non-empty value, that value replaces market.
        if (!string.IsNullOrEmpty(symbol))
        {
            symbol = WHelper.RipExchange(symbol);
            string exchange = WHelper.ExtractExchange(symbol);
            if (!string.IsNullOrEmpty(exchange))
            {
                market = exchange;
            }
        }

        // market must be non-null here, because Equals is called on it; a market of "0" is sent as
        // "2".
        if (market.Equals("0"))
            market = "2";

        var reqFields = SetAgreeMarginCommonParam(acctType, acct, builder);

        var outFields = new List<Offset<ColVal>>();
        // FundAccount is taken from the account lookup rather than from acct; a null lookup result
        // sends an empty string.
        var ret = SecuritiesLendingHelper.GetFundAcctInfo(acctType, acct);
        var fundAcct = ret?.FundAccount;

        // All filters except orderStatus turn whitespace into an empty string; orderStatus only
        // has null replaced, so whitespace is sent as given.
        outFields.AddRange(new[]
        {
            ColVal.CreateColVal(builder, builder.CreateString("AppNo"),
                builder.CreateString(string.IsNullOrWhiteSpace(order_id) ? "" : order_id)),
            ColVal.CreateColVal(builder, builder.CreateString("TrdDate"),
                builder.CreateString(string.IsNullOrWhiteSpace(trd_date) ? "" : trd_date)),
            ColVal.CreateColVal(builder, builder.CreateString("BusiCode"),
                builder.CreateString(string.IsNullOrWhiteSpace(busi_code) ? "" : busi_code)),
            ColVal.CreateColVal(builder, builder.CreateString("FundAccount"),
                builder.CreateString(fundAcct ?? "")),
            ColVal.CreateColVal(builder, builder.CreateString("ExchangeType"),
                builder.CreateString(string.IsNullOrWhiteSpace(market) ? "" : market)),
            ColVal.CreateColVal(builder, builder.CreateString("StockCode"),
                builder.CreateString(string.IsNullOrWhiteSpace(symbol) ? "" : symbol)),
            ColVal.CreateColVal(builder, builder.CreateString("AppDate"),
                builder.CreateString(string.IsNullOrWhiteSpace(app_date) ? "" : app_date)),
            ColVal.CreateColVal(builder, builder.CreateString("AppDateType"),
                builder.CreateString(string.IsNullOrWhiteSpace(app_date_type) ? "" : app_date_type)),
            ColVal.CreateColVal(builder, builder.CreateString("OrderStatus"),
                builder.CreateString(orderStatus ?? ""))
        });

        var rowOffer = Row.CreateRow(builder, 0, Row.CreateAstColValVector(builder, reqFields.ToArray()));
        var addFieldRowOffer = Row.CreateRow(builder, 0, Row.CreateAstColValVector(builder, outFields.ToArray()));
        var requestOffer = Request.CreateRequest(builder, builder.CreateString(svcName), rowOffer, addFieldRowOffer);
        var packageOffer = RootData.CreateRootData(builder, TransData.Request, requestOffer.Value);
        builder.Finish(packageOffer.Value);

        string reqTxt = Convert.ToBase64String(builder.DataBuffer.ToSizedArray());
        string reqInfo = SecuritiesLendingHelper.DecodeFlatbufferRequest(reqTxt);
        WHelper.AppendEventLog(LogLevel.Info, $" Info of send {req}: {reqInfo}");

        var retVal = await CATSUtilityAdapter.QueryFlatBuffer(req, reqTxt, CATSBizManager.GetInstance());
        if (retVal.nRetCode == 0)
        {
            RootData rootOffer = RootData.GetRootAsRootData(retVal.retVal);
            var respOffer = rootOffer.StData<Response>().Value;
            if (respOffer.IRetCode == 0)
            {
                for (int ii = 0; ii < respOffer.AstOutputLength; ii++)
                {
                    var rowRet = respOffer.AstOutput(ii).Value;
                    var item = new ContractVoucherInputViewModel();
                    // Reply columns are matched against ProgrammeMakeQueryCatsItem's properties,
                    // not the view model's; the copy step then fills the view model from the temp
                    // item.
                    var tempItem = new ProgrammeMakeQueryCatsItem();

                    for (int jj = 0; jj < rowRet.AstColValLength; jj++)
                    {
                        try
                        {
                            var field = rowRet.AstColVal(jj).Value;
                            string name = field.SzColName;
                            string val = field.SzColValue;
                            tempItem.GetType().GetProperty(name)?.SetValue(tempItem, val);
                        }
                        catch (Exception ex)
                        {
                            result.nRetCode = -1;
                            WHelper.AppendEventLog(LogLevel.Error, $"error : {ex.Message}");
                        }
                    }

                    // The copy happens after all columns are mapped, so the view model sees the
                    // complete temp item, and the account fields set next replace anything the
                    // copy wrote to them.
                    SecuritiesLendingHelper.CopyProgrammeMakeQueryCatsItem(item, tempItem);
                    item.ACCOUNT_TYPE = acctType;
                    item.ACCOUNT = acct;
                    result.retVal.Add(item);
                }
            }
            else
            {
                // On a service error the list stays empty and the server's code and message are
                // returned.
                result.nRetCode = respOffer.IRetCode;
                result.sErrorMsg = respOffer.SzErrInfo;
            }
        }
        else
        {
            result.nRetCode = retVal.nRetCode;
            result.sErrorMsg = retVal.sErrorMsg;
        }

        return result;
    }
}
