/*
 * Four async calls that each send one request to a back-end service and turn its reply into a
 * CRetVal: a cash transfer between trade nodes, a customer contact query, a basket detail query
 * and a basket info query. Each method writes its fields as named string column/value pairs into a
 * FlatBuffers buffer, Base64-encodes the finished buffer, logs a decoded copy and sends it through
 * CATSUtilityAdapter.QueryFlatBuffer with the CATSBizManager instance. The transfer uses the EQD
 * schema with a header row from SetReqHeaderCommonParam4, and the three queries use the zentevia
 * schema. A transport failure is checked first, then the service's own return code, and only then
 * are reply rows copied into view-model objects by matching column names to property names through
 * reflection. Within a builder, strings and vectors must be created before the tables that point
 * to them, and Finish must come last before the bytes are read.
 */
using CATSBizManager_CSharp;
using Google.FlatBuffers;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO.Packaging;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.XPath;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel;
using WCATSWPF.ViewModel.OTC;
using WCATSWPF.ViewModel.SecuritiesLending;
namespace WCATSWPF.CATSAdapter
{
    internal static partial class CATSAwaitAdapter
    {
        /// <summary>
        /// 转账申请
        /// </summary>
        public static async Task<CRetVal<string>> OTCApportionedMarginForSwap(string acctType, string acct, string tradeNode, string pdsubclass
            , string sourceTradeNode, string targetTradeNode, double amount, string mode)
        {
            // Only nRetCode and sErrorMsg are set in this method, so the caller reads the outcome
            // from the codes.
            var rcvVal = new CRetVal<string>();

            // 1024 is only the starting capacity; the builder grows its buffer as objects are
            // added.
            FlatBufferBuilder builder = new FlatBufferBuilder(1024);
            // The header columns are awaited first and written into this same builder, because
            // offsets are only valid inside the buffer that created them; they become the first
            // row below.
            var headers = await SetReqHeaderCommonParam4(acctType, acct, builder);

            var columnValues = new List<Offset<EQDColVal>>();
            // Every value goes out as a string and each null argument becomes "", so CreateString
            // is never handed null.
            columnValues.AddRange(new Offset<EQDColVal>[]{
                EQDColVal.CreateEQDColVal(builder, builder.CreateString("CASH_ACCT_ID"), builder.CreateString(acct??"")),
                EQDColVal.CreateEQDColVal(builder, builder.CreateString("CONTRACT_ID"), builder.CreateString(acct??"")),
                EQDColVal.CreateEQDColVal(builder, builder.CreateString("CONTRACT_TRADE_NODE"), builder.CreateString(tradeNode??"")),
                EQDColVal.CreateEQDColVal(builder, builder.CreateString("PD_SUB_CLASS"), builder.CreateString(pdsubclass??"")),
                EQDColVal.CreateEQDColVal(builder, builder.CreateString("SOURCE_TRADE_NODE"), builder.CreateString(sourceTradeNode??"")),
                EQDColVal.CreateEQDColVal(builder, builder.CreateString("TARGET_TRADE_NODE"), builder.CreateString(targetTradeNode??"")),
                EQDColVal.CreateEQDColVal(builder, builder.CreateString("ALLOCATE_AMOUNT"), builder.CreateString(amount.ToString(CultureInfo.InvariantCulture))),
                EQDColVal.CreateEQDColVal(builder, builder.CreateString("TRANSFER_MODE"), builder.CreateString(mode??"")),
            });

            // Both rows carry row number 0.
            int rowNo = 0;
            // The request takes the header row and the business row as separate arguments, in that
            // order: arRows holds the headers, dgRows the transfer fields.
            var arRows = EQDRow.CreateEQDRow(builder, rowNo, EQDRow.CreateAstColValVector(builder, headers.ToArray()));
            var dgRows = EQDRow.CreateEQDRow(builder, rowNo, EQDRow.CreateAstColValVector(builder, columnValues.ToArray()));
            // The same service name constant also yields the request name passed to
            // QueryFlatBuffer below, so the two stay paired.
            var astReq = EQDRequest.CreateEQDRequest(builder, builder.CreateString(SvcPutTransferCashBalFast), arRows, dgRows);

            // The root holds a union, so both the type tag EQDRequest and the table offset are
            // stored.
            var eqRootData = EQDRootData.CreateEQDRootData(builder, EQDTransData.EQDRequest, astReq.Value);

            // Finish writes the root offset; nothing may be added to the builder after this call.
            builder.Finish(eqRootData.Value);

            // The builder fills its buffer from the back, so ToSizedArray copies just the used
            // bytes rather than the whole backing array.
            string sReq = Convert.ToBase64String(builder.DataBuffer.ToSizedArray());

            // The decoded text is used only for the log entry; the Base64 string is what gets
            // sent.
            var info = OTCServiceUtils.DecodeFlatbufferRequest(sReq);
            Helper.WHelper.AppendEventLog(LogLevel.Info, "Biz OTCPutTransferCashBalFast " + info);
            var ret = await CATSUtilityAdapter.QueryFlatBuffer(GetEqdServiceReqName(SvcPutTransferCashBalFast), sReq, CATSBizManager.GetInstance(), 0);
            // A non-zero code here means no reply buffer to parse, so the transport's code and
            // message are passed straight back.
            if (ret.nRetCode != 0)
            {
                rcvVal.nRetCode = ret.nRetCode;
                rcvVal.sErrorMsg = ret.sErrorMsg;
                return rcvVal;
            }

            // StData returns a nullable struct and .Value is taken directly, so a reply whose
            // union holds no table throws here and the exception leaves the method.
            var respData = EQDRootData.GetRootAsEQDRootData(ret.retVal).StData<EQDResponse>()!.Value;

            // A reply that parsed but carries a non-zero RetCode is reported with the service's
            // own message.
            if (respData.RetCode != 0)
            {
                rcvVal.nRetCode = respData.RetCode;
                rcvVal.sErrorMsg = respData.RetMessage;
                return rcvVal;
            }

            // Each result row is mapped onto a fresh OTCPutQuotaSetOrderItem; GetProperty matches
            // the column name case-sensitively and SetValue assigns a string, so a property of
            // another type throws and lands in the catch below.
            for (int rows = 0; rows < respData.ResultSetLength; rows++)
            {
                var resultSet = respData.ResultSet(rows)!.Value;
                var item = new OTCPutQuotaSetOrderItem();

                for (int i = 0; i < resultSet!.AstColValLength; i++)
                {
                    try
                    {
                        var columnValue = resultSet.AstColVal(i)!.Value;

                        string colName = columnValue.ColName;
                        string value = columnValue.ColValue;
                        item.GetType().GetProperty(colName)?.SetValue(item, value);
                    }
                    catch (Exception ex)
                    {
                        // One failing column marks the whole call as -1 but the loop goes on;
                        // later columns never reset the code, and the last error message is the
                        // one kept.
                        rcvVal.nRetCode = -1;
                        rcvVal.sErrorMsg = ex.Message;
                        Helper.WHelper.AppendEventLog(LogLevel.Error, $"Biz OTCPutTransferCashBalFast {rcvVal.sErrorMsg}");
                    }
                }
            }

            // With no error on any level, the default code in rcvVal is what the caller sees.
            return rcvVal;
        }


        /// <summary>
        /// 查询客户联系方式
        /// </summary>
        public static async Task<CRetVal<List<CustomerContactInfo>>> QueryCustomerContactInfo(string acctType, string acct)
        {
            // The request name is the service code with the "NewZZSvc_" prefix, giving
            // "NewZZSvc_NC0021".
            string sSvcName = "NC0021";
            string sReqName = "NewZZSvc_" + sSvcName;

            // The list is created up front, so callers get an empty list rather than null on every
            // failure path.
            var retData = new CRetVal<List<CustomerContactInfo>> { retVal = new List<CustomerContactInfo>() };

            FlatBufferBuilder builder = new FlatBufferBuilder(1024);
            // A blank or whitespace-only acct is sent as "" in both columns.
            var df = new Offset<zentevia.ColVal>[]//字段赋值
            {
                  zentevia.ColVal.CreateColVal(builder, builder.CreateString("FundAccount"), builder.CreateString(string.IsNullOrWhiteSpace(acct) ? "" : acct )),
                  zentevia.ColVal.CreateColVal(builder, builder.CreateString("InfoType"), builder.CreateString(string.IsNullOrWhiteSpace(acct) ? "" : acct )),
            };

            int rowNo = 0;


            var dgRows = zentevia.Row.CreateRow(builder, rowNo, zentevia.Row.CreateAstColValVector(builder, df));
            // Only one row is sent; the second row argument is left at default, so that field is
            // not set, and no header row is built for this service.
            var astReq = zentevia.Request.CreateRequest(builder, builder.CreateString(sSvcName), dgRows, default);

            var eqRootData = zentevia.RootData.CreateRootData(builder, zentevia.TransData.Request, astReq.Value);

            builder.Finish(eqRootData.Value);

            string sReq = Convert.ToBase64String(builder.DataBuffer.ToSizedArray());
            var info = SecuritiesLendingHelper.DecodeFlatbufferRequest(sReq);
            Helper.WHelper.AppendEventLog(LogLevel.Info, " Info of send NewZZSvc_NC0021: {0}", info);
            var ret = await CATSUtilityAdapter.QueryFlatBuffer(sReqName, sReq, CATSBizManager.GetInstance(), 0);

            // Errors are nested: transport code first, then IRetCode inside the reply, and only a
            // zero on both leads to parsing.
            if (ret.nRetCode == 0)
            {
                var rootData = zentevia.RootData.GetRootAsRootData(ret.retVal);
                var result = rootData.StData<zentevia.Response>()!.Value;
                if (result.IRetCode == 0)
                {
                    for (int i = 0; i < result.AstOutputLength; i++)
                    {
                        // Each output row becomes one CustomerContactInfo, added to the list even
                        // if some of its columns failed.
                        var resultSet = result.AstOutput(i)!.Value;
                        var item = new CustomerContactInfo();
                        for (int j = 0; j < resultSet!.AstColValLength; j++)
                        {
                            try
                            {
                                var columnValue = resultSet.AstColVal(j)!.Value;

                                string colName = columnValue.SzColName;
                                string value = columnValue.SzColValue;
                                item.GetType().GetProperty(colName)?.SetValue(item, value);
                            }
                            catch (Exception ex)
                            {
                                retData.nRetCode = -1;
                                retData.sErrorMsg = ex.Message;
                                Helper.WHelper.AppendEventLog(LogLevel.Error, "error : {0}", ex.Message);
                            }
                        }
                        // These assignments run after the reflection copy, so AcctType and
                        // FundAccount always hold the caller's arguments, whatever the reply
                        // returned under those names.
                        item.AcctType = acctType;
                        item.FundAccount = acct;
                        retData.retVal.Add(item);
                    }
                }
                else
                {
                    // On a service error the list stays empty and the service's error text is
                    // returned.
                    retData.nRetCode = result.IRetCode;
                    retData.sErrorMsg = result.SzErrInfo;
                }

            }
            else
            {
                retData.nRetCode = ret.nRetCode;
                retData.sErrorMsg = ret.sErrorMsg;
            }

            return retData;
        }

        /// <summary>
        /// 查询篮子产品明细
        /// </summary>
        public static async Task<CRetVal<List<QueryBasketDetailViewModel>>> GetBasketDetailAsync(string acctType, string acct, string querymode,
        string basketNo, string basketCode, string basketName)
        {
            // The request name comes from GetAgreeMarginServiceReqName applied to the
            // SvcBasketInfo service code.
            string sSvcName = SvcBasketInfo;
            string sReqName = GetAgreeMarginServiceReqName(sSvcName);

            var retData = new CRetVal<List<QueryBasketDetailViewModel>> { retVal = new List<QueryBasketDetailViewModel>() };
            FlatBufferBuilder builder = new FlatBufferBuilder(1024);
            // Unlike SetReqHeaderCommonParam4 in the transfer call, this header helper is called
            // synchronously; its columns form the first row of the request.
            var headers = SetAgreeMarginCommonParam(acctType, acct, builder);//设置通用的请求头

            // FundAccount is looked up from the account type and number rather than taken from
            // acct; if the lookup returns null or has no FundAccount, "" is sent.
            var fundaccount = SecuritiesLendingHelper.GetFundAcctInfo(acctType, acct)?.FundAccount;
            var df = new Offset<zentevia.ColVal>[]//字段赋值
            {
                  zentevia.ColVal.CreateColVal(builder, builder.CreateString("FundAccount"), builder.CreateString(fundaccount ?? "")),
                  zentevia.ColVal.CreateColVal(builder, builder.CreateString("QueryMode"), builder.CreateString(string.IsNullOrWhiteSpace(querymode) ? "" : querymode )),
                  zentevia.ColVal.CreateColVal(builder, builder.CreateString("BasketNo"), builder.CreateString(string.IsNullOrWhiteSpace(basketNo) ? "" : basketNo )),
                  zentevia.ColVal.CreateColVal(builder, builder.CreateString("BasketCode"), builder.CreateString(string.IsNullOrWhiteSpace(basketCode) ? "" : basketCode )),
                  zentevia.ColVal.CreateColVal(builder, builder.CreateString("BasketName"), builder.CreateString(string.IsNullOrWhiteSpace(basketName) ? "" : basketName )),
                  zentevia.ColVal.CreateColVal(builder, builder.CreateString("Version"), builder.CreateString("" )),
                  zentevia.ColVal.CreateColVal(builder, builder.CreateString("RouteID"), builder.CreateString("W" )),
            };

            int rowNo = 0;


            // Header columns go in the first row and the query fields in the second (df3),
            // matching the two row arguments of CreateRequest.
            var dgRows = zentevia.Row.CreateRow(builder, rowNo, zentevia.Row.CreateAstColValVector(builder, headers.ToArray()));
            var df2 = zentevia.Row.CreateAstColValVector(builder, df.ToArray());
            var df3 = zentevia.Row.CreateRow(builder, rowNo,df2);
            var astReq = zentevia.Request.CreateRequest(builder, builder.CreateString(sSvcName), dgRows, df3);

            var eqRootData = zentevia.RootData.CreateRootData(builder, zentevia.TransData.Request, astReq.Value);

            builder.Finish(eqRootData.Value);

            string sReq = Convert.ToBase64String(builder.DataBuffer.ToSizedArray());
            var info = SecuritiesLendingHelper.DecodeFlatbufferRequest(sReq);
            Helper.WHelper.AppendEventLog(LogLevel.Info, "Info of send " + sReqName + ": " + info);
            var ret = await CATSUtilityAdapter.QueryFlatBuffer(sReqName, sReq, CATSBizManager.GetInstance(), 0);
            if (ret.nRetCode == 0)
            {
                // Same parsing path as the other queries: the reply root's union is read as a
                // Response and .Value is taken directly.
                var rootData = zentevia.RootData.GetRootAsRootData(ret.retVal);
                var result = rootData.StData<zentevia.Response>()!.Value;
                if (result.IRetCode == 0)
                {
                    for (int i = 0; i < result.AstOutputLength; i++)
                    {
                        // One QueryBasketDetailViewModel per output row; reply columns without a
                        // matching property are skipped.
                        var resultSet = result.AstOutput(i)!.Value;
                        var item = new QueryBasketDetailViewModel();
                        for (int j = 0; j < resultSet!.AstColValLength; j++)
                        {
                            try
                            {
                                var columnValue = resultSet.AstColVal(j)!.Value;

                                string colName = columnValue.SzColName;
                                string value = columnValue.SzColValue;
                                item.GetType().GetProperty(colName)?.SetValue(item, value);
                            }
                            catch (Exception ex)
                            {
                                // A failing column sets -1 for the whole call, but the partly
                                // filled item is still added after the inner loop.
                                retData.nRetCode = -1;
                                retData.sErrorMsg = ex.Message;
                                Helper.WHelper.AppendEventLog(LogLevel.Error, "error : {0}", ex.Message);
                            }
                        }
                        // The item's FundAccount gets the caller's acct, not the value looked up
                        // for the request.
                        item.FundAcctType = acctType;
                        item.FundAccount = acct;
                        retData.retVal.Add(item);
                    }
                }
                else
                {
                    // Service error: the list stays empty.
                    retData.nRetCode = result.IRetCode;
                    retData.sErrorMsg = result.SzErrInfo;
                }

            }
            else
            {
                // Transport error: nothing was parsed and the list stays empty.
                retData.nRetCode = ret.nRetCode;
                retData.sErrorMsg = ret.sErrorMsg;
            }

            return retData;
        }

        /// <summary>
        /// 查询篮子产品信息,可以按照篮子编号、篮子产品代码、篮子产品名称查询
        /// </summary>
        public static async Task<CRetVal<List<QueryBasketViewModel>>> GetBasketInfo(string acctType, string acct, string querymode,
            string basketNo, string basketType, string basketCode, string basketName)
        {
            // This service code is written inline and turned into a request name the same way as
            // in GetBasketDetailAsync.
            string sSvcName = "NC0027";
            string sReqName = GetAgreeMarginServiceReqName(sSvcName);

            var retData = new CRetVal<List<QueryBasketViewModel>> { retVal = new List<QueryBasketViewModel>() };
            FlatBufferBuilder builder = new FlatBufferBuilder(1024);

            // Same fund account lookup as GetBasketDetailAsync, falling back to "" when it yields
            // nothing.
            var fundaccount = SecuritiesLendingHelper.GetFundAcctInfo(acctType, acct)?.FundAccount;
            var df = new Offset<zentevia.ColVal>[]//字段赋值
            {
                  zentevia.ColVal.CreateColVal(builder, builder.CreateString("FundAccount"), builder.CreateString(fundaccount ?? "")),
                  zentevia.ColVal.CreateColVal(builder, builder.CreateString("QueryMode"), builder.CreateString(string.IsNullOrWhiteSpace(querymode) ? "" : querymode )),
                  zentevia.ColVal.CreateColVal(builder, builder.CreateString("BasketNo"), builder.CreateString(string.IsNullOrWhiteSpace(basketNo) ? "" : basketNo )),
                  zentevia.ColVal.CreateColVal(builder, builder.CreateString("BasketType"), builder.CreateString(string.IsNullOrWhiteSpace(basketType) ? "" : basketType )),
                  zentevia.ColVal.CreateColVal(builder, builder.CreateString("BasketCode"), builder.CreateString(string.IsNullOrWhiteSpace(basketCode) ? "" : basketCode )),
                  zentevia.ColVal.CreateColVal(builder, builder.CreateString("BasketName"), builder.CreateString(string.IsNullOrWhiteSpace(basketName) ? "" : basketName )),
                  zentevia.ColVal.CreateColVal(builder, builder.CreateString("Version"), builder.CreateString("" )),
                  zentevia.ColVal.CreateColVal(builder, builder.CreateString("RouteID"), builder.CreateString("W" )),
            };

            int rowNo = 0;  
            // Unlike GetBasketDetailAsync, no header row is built: the query fields, which here
            // also include BasketType, go in the first row and the second is left unset.
            var dgRows = zentevia.Row.CreateRow(builder, rowNo, zentevia.Row.CreateAstColValVector(builder, df.ToArray()));
            
            var astReq = zentevia.Request.CreateRequest(builder, builder.CreateString(sSvcName), dgRows, default);

            var eqRootData = zentevia.RootData.CreateRootData(builder, zentevia.TransData.Request, astReq.Value);

            builder.Finish(eqRootData.Value);

            string sReq = Convert.ToBase64String(builder.DataBuffer.ToSizedArray());
            var info = SecuritiesLendingHelper.DecodeFlatbufferRequest(sReq);
            Helper.WHelper.AppendEventLog(LogLevel.Info, "Info of send " + sReqName + ": " + info);
            var ret = await CATSUtilityAdapter.QueryFlatBuffer(sReqName, sReq, CATSBizManager.GetInstance(), 0);
            if (ret.nRetCode == 0)
            {
                // The reply is read only after the transport code is zero.
                var rootData = zentevia.RootData.GetRootAsRootData(ret.retVal);
                var result = rootData.StData<zentevia.Response>()!.Value;
                if (result.IRetCode == 0)
                {
                    for (int i = 0; i < result.AstOutputLength; i++)
                    {
                        var resultSet = result.AstOutput(i)!.Value;
                        var item = new QueryBasketViewModel();
                        for (int j = 0; j < resultSet!.AstColValLength; j++)
                        {
                            try
                            {
                                var columnValue = resultSet.AstColVal(j)!.Value;

                                string colName = columnValue.SzColName;
                                string value = columnValue.SzColValue;
                                // As in the other queries, a reply column with no matching
                                // property on QueryBasketViewModel is skipped.
                                item.GetType().GetProperty(colName)?.SetValue(item, value);
                            }
                            catch (Exception ex)
                            {
                                // As in the other queries, one failing column marks the whole call
                                // as -1 while parsing continues.
                                retData.nRetCode = -1;
                                retData.sErrorMsg = ex.Message;
                                Helper.WHelper.AppendEventLog(LogLevel.Error, "error : {0}", ex.Message);
                            }
                        }
                        // Caller's account type and number override any reply columns of the same
                        // name.
                        item.FundAcctType = acctType;
                        item.FundAccount = acct;
                        retData.retVal.Add(item);
                    }
                }
                else
                {
                    // Service error: the list stays empty and the service's message is returned.
                    retData.nRetCode = result.IRetCode;
                    retData.sErrorMsg = result.SzErrInfo;
                }

            }
            else
            {
                // Transport error: the code and message from QueryFlatBuffer are passed back
                // unchanged.
                retData.nRetCode = ret.nRetCode;
                retData.sErrorMsg = ret.sErrorMsg;
            }

            return retData;
        }
    }
}
