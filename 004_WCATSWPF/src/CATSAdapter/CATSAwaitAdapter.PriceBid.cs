/*
 * Sends securities-lending price-bid and client-login queries to the CATS business manager as
 * FlatBuffers requests and turns the replies into view models. Every reply is read the same way. A
 * non-zero transport code or a non-zero IRetCode in the response is copied into the caller's
 * CRetVal. Otherwise each output row is a list of column name/value strings, and these are written
 * by reflection onto same-named properties of an item object, which SecuritiesLendingHelper then
 * copies into the view model. The three private query methods fill a CRetVal supplied by the
 * caller, while the two public methods build their own request buffers and results.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CATSBizManager_CSharp;
using Google.FlatBuffers;
using FlatBuffers = Google.FlatBuffers;
using System.Linq;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.SecuritiesLending;
using zentevia;
using WCATSWPF.Const;

namespace WCATSWPF.CATSAdapter
{
    internal static partial class CATSAwaitAdapter
    {
        /// <summary>
        /// Fetches bid orders and returns one view model per output row, each stamped with the
        /// original account type and account. It returns an empty list whenever result.nRetCode
        /// ends non-zero, even if rows were already added to result.retVal.
        /// </summary>
        private static async Task<List<AuctionPrameViewModel>> PriceBidQueryBidOrderApiAsync(string reqName, string requestStr, CRetVal<List<AuctionPrameViewModel>> result, string orgAcctType, string orgAcct)
        {
            // QueryFlatBuffer returns a CRetVal<ByteBuffer>, and nRetCode 0 there only means the
            // buffer arrived. The service's own status is checked separately in response.IRetCode.
            var retResult = await CATSUtilityAdapter.QueryFlatBuffer(reqName, requestStr, CATSBizManager.GetInstance());
            if (retResult.nRetCode == 0)
            {
                var rootData = RootData.GetRootAsRootData(retResult.retVal);
                // StData yields a nullable Response, so .Value throws, uncaught here, if the root
                // carries no Response.
                var respData = rootData.StData<Response>();
                Response response = respData.Value;
                if (response.IRetCode == 0)
                {
                    for (var i = 0; i < response.AstOutputLength; i++)
                    {
                        Row singRow = response.AstOutput(i).Value;
                        AuctionPrameViewModel viewModel = new AuctionPrameViewModel();
                        PriceBidBidOrderItem priceBidInfo = new PriceBidBidOrderItem();
                        for (int item = 0; item < singRow.AstColValLength; item++)
                        {
                            try
                            {
                                ColVal colVal = singRow.AstColVal(item).Value;
                                string colName = colVal.SzColName;
                                string colValue = colVal.SzColValue;
                                // A column with no matching property is skipped because
                                // GetProperty returns null. A property that is not a string makes
                                // SetValue throw, and the catch below handles it.
                                priceBidInfo.GetType().GetProperty(colName)?.SetValue(priceBidInfo, colValue);
                            }
                            catch (Exception e)
                            {
                                // A failing column does not stop the row. The remaining columns
                                // are still read and the row is still added, but the -1 makes the
                                // method return an empty list in the end.
                                result.nRetCode = -1;
                                WHelper.AppendEventLog(LogLevel.Error, "error : {0}", e.Message);
                            }
                        }
                        SecuritiesLendingHelper.CopyPriceBidBidOrderParamItem(viewModel, priceBidInfo);
                        viewModel.Acc_Type = orgAcctType;
                        viewModel.ACCOUNT = orgAcct;
                        // result.retVal must already hold a list, because Add on null would throw
                        // outside the try.
                        result.retVal.Add(viewModel);
                    }
                }
                else
                {
                    result.nRetCode = response.IRetCode;
                    result.sErrorMsg = response.SzErrInfo;
                }
            }
            else
            {
                result.nRetCode = retResult.nRetCode;
                result.sErrorMsg = retResult.sErrorMsg;
            }
            // For example, if 3 rows are read and one column fails, result.retVal holds 3 models
            // but the caller of this method gets an empty list.
            return result.nRetCode == 0 ? result.retVal : new List<AuctionPrameViewModel>();
        }
 
        private static async Task<List<AuctionPrameViewModel>> PriceBidQueryBidMatchApiAsync(string reqName, string requestStr, CRetVal<List<AuctionPrameViewModel>> result, string orgAcctType, string orgAcct)
        {
            var retResult = await CATSUtilityAdapter.QueryFlatBuffer(reqName, requestStr, CATSBizManager.GetInstance());
            // The fetch and the parse are split, so ReadPriceBidBidMatch can also be called
            // directly with a transport result already in hand.
            return ReadPriceBidBidMatch(retResult, result, orgAcctType, orgAcct);
        }

        /// <summary>Reads the bid rounds' answer (the transport result of QueryFlatBuffer) into result.</summary>
        internal static List<AuctionPrameViewModel> ReadPriceBidBidMatch(CRetVal<ByteBuffer> retResult, CRetVal<List<AuctionPrameViewModel>> result, string orgAcctType, string orgAcct)
        {
            // A non-zero transport code skips parsing and copies that code and message into
            // result.
            if (retResult.nRetCode == 0)
            {
                var rootData = RootData.GetRootAsRootData(retResult.retVal);
                var respData = rootData.StData<Response>();
                Response response = respData.Value;
                if (response.IRetCode == 0)
                {
                    for (int i = 0; i < response.AstOutputLength; i++)
                    {
                        Row singRow = response.AstOutput(i).Value;
                        AuctionPrameViewModel viewModel = new AuctionPrameViewModel();
                        PriceBidBidMatchItem priceBidInfo = new PriceBidBidMatchItem();
                        for (int item = 0; item < singRow.AstColValLength; item++)
                        {
                            try
                            {
                                ColVal colVal = singRow.AstColVal(item).Value;
                                string colName = colVal.SzColName;
                                string colValue = colVal.SzColValue;
                                // Only the exact pair ExchangeType "2" is rewritten to "0" before
                                // it is assigned, and other ExchangeType values pass through
                                // unchanged.
                                if(colName == "ExchangeType" && colValue == "2")
                                    colValue = "0";
                                priceBidInfo.GetType().GetProperty(colName)?.SetValue(priceBidInfo, colValue);
                            }
                            catch (Exception e)
                            {
                                result.nRetCode = -1;
                                WHelper.AppendEventLog(LogLevel.Error, "error : {0}", e.Message);
                            }
                        }
                        // Acc_Type and ACCOUNT are set after the copy, so the caller's account
                        // values replace anything the copy wrote there.
                        SecuritiesLendingHelper.CopyPriceBidBidMatchParamItem(viewModel, priceBidInfo);
                        viewModel.Acc_Type = orgAcctType;
                        viewModel.ACCOUNT = orgAcct;
                        result.retVal.Add(viewModel);
                    }
                }
                else
                {
                    result.nRetCode = response.IRetCode;
                    result.sErrorMsg = response.SzErrInfo;
                }
            }
            else
            {
                result.nRetCode = retResult.nRetCode;
                result.sErrorMsg = retResult.sErrorMsg;
            }
            // The collection expression creates a new empty list, so on failure the partly filled
            // result.retVal is not what is returned.
            return result.nRetCode == 0 ? result.retVal : [];
        }
 
        /// <summary>
        /// Expects a single match-detail row, but each row overwrites result.retVal, so the last
        /// row wins. With no rows, result.retVal stays whatever the caller passed in.
        /// </summary>
        private static async Task<AuctionPrameViewModel> PriceBidQueryMatchDetailApiAsync(string reqName, string requestStr, CRetVal<AuctionPrameViewModel> result, string orgAcctType, string orgAcct)
        {
            var retResult = await CATSUtilityAdapter.QueryFlatBuffer(reqName, requestStr, CATSBizManager.GetInstance());
            if (retResult.nRetCode == 0)
            {
                var rootData = RootData.GetRootAsRootData(retResult.retVal);
                var respData = rootData.StData<Response>();
                Response response = respData.Value;
                if (response.IRetCode == 0)
                {
                    for (var i = 0; i < response.AstOutputLength; i++)
                    {
                        Row singRow = response.AstOutput(i).Value;
                        AuctionPrameViewModel viewModel = new AuctionPrameViewModel();
                        PriceBidBidMatchDetailItem bidMatchDetailItem = new PriceBidBidMatchDetailItem();
                        for (int item = 0; item < singRow.AstColValLength; item++)
                        {
                            try
                            {
                                ColVal colVal = singRow.AstColVal(item).Value;
                                string colName = colVal.SzColName;
                                string colValue = colVal.SzColValue;
                                // The same ExchangeType "2" to "0" rewrite as in
                                // ReadPriceBidBidMatch.
                                if(colName == "ExchangeType" && colValue == "2")
                                    colValue = "0"; 
                                bidMatchDetailItem.GetType().GetProperty(colName)?.SetValue(bidMatchDetailItem, colValue);
                            }
                            catch (Exception e)
                            {
                                result.nRetCode = -1;
                                WHelper.AppendEventLog(LogLevel.Error, "error : {0}", e.Message);
                            }
                        }
                        SecuritiesLendingHelper.CopyPriceBidBidMatchDetailParamItem(viewModel, bidMatchDetailItem);
                        viewModel.Acc_Type = orgAcctType;
                        viewModel.ACCOUNT = orgAcct;
                        result.retVal = viewModel;
                    }
                }
                else
                {
                    result.nRetCode = response.IRetCode;
                    result.sErrorMsg = response.SzErrInfo;
                }
            }
            else
            {
                result.nRetCode = retResult.nRetCode;
                result.sErrorMsg = retResult.sErrorMsg;
            }
            // On any error the caller gets a fresh empty model, not the partly filled
            // result.retVal.
            return result.nRetCode == 0 ? result.retVal :new AuctionPrameViewModel();
        }
        /// <summary>
        /// Builds and sends a client-id login request, then returns the whole CRetVal in every
        /// case. On success retVal is the last output row; with zero rows it is the empty
        /// ClientIdLogin made below.
        /// </summary>
        public static async Task<CRetVal<ClientIdLogin>> AgreeMarginClientIdLoginLogisonApiAsync(string clientId, string acctType)
        {
            var result = new CRetVal<ClientIdLogin>();
            result.retVal = new ClientIdLogin();
            // 1024 is only the builder's starting capacity, and the buffer grows as strings and
            // tables are added.
            FlatBuffers.FlatBufferBuilder builder = new FlatBuffers.FlatBufferBuilder(1024);
            var cmmReqAstColVal = new List<Offset<ColVal>>();
            // FlatBuffers needs every string to exist before the table that points at it, so each
            // CreateString is evaluated as an argument before its CreateColVal. A null clientId is
            // sent as an empty string.
            cmmReqAstColVal.AddRange(new[]
            {
                ColVal.CreateColVal(builder, builder.CreateString("OP_SITE"), builder.CreateString(SecuritiesLendingHelper.GetOpSite())),
                ColVal.CreateColVal(builder, builder.CreateString("OP_CODE"),builder.CreateString(clientId ?? "")),
                ColVal.CreateColVal(builder, builder.CreateString("ROUTE_ID"), builder.CreateString("W")),
                ColVal.CreateColVal(builder, builder.CreateString("OP_TOKEN"), builder.CreateString(""))}
            );
            var reqAstColVal = new List<Offset<ColVal>>();
            reqAstColVal.AddRange(new[]
            {
                ColVal.CreateColVal(builder, builder.CreateString("ClientId"), builder.CreateString(clientId ?? ""))
            }
            );
            var CMMReqValsCRow = 0;
            var ReqValsCRow = 0;
            // The header row and the request row must both be finished before
            // Request.CreateRequest can reference their offsets. Both pass 0 as Row's first field.
            var CMMReqValsRow = Row.CreateRow(builder, CMMReqValsCRow, Row.CreateAstColValVector(builder, cmmReqAstColVal.ToArray()));
            var ReqValsRow = Row.CreateRow(builder, ReqValsCRow, Row.CreateAstColValVector(builder, reqAstColVal.ToArray()));
            var request = Request.CreateRequest(builder, builder.CreateString(SvcCatsClientIdLoginLogon), CMMReqValsRow, ReqValsRow);
            var sendRootData = RootData.CreateRootData(builder, TransData.Request, request.Value);
            // Finish must come last, because ToSizedArray returns only the finished bytes, which
            // are then Base64-encoded for transport.
            builder.Finish(sendRootData.Value);
            var reqStr = Convert.ToBase64String(builder.DataBuffer.ToSizedArray());
            // The helper's output is used only for the info log. The Base64 string itself is what
            // gets sent.
            var reqDecryptStr = SecuritiesLendingHelper.DecodeFlatbufferRequest(reqStr);
            WHelper.AppendEventLog(LogLevel.Info, "Info of send " + GetAgreeMarginServiceReqName(SvcCatsClientIdLoginLogon) + ": " + reqDecryptStr);
            // The request table carries SvcCatsClientIdLoginLogon itself, while the transport call
            // uses the name that GetAgreeMarginServiceReqName derives from it.
            var retResult = await CATSUtilityAdapter.QueryFlatBuffer(GetAgreeMarginServiceReqName(SvcCatsClientIdLoginLogon), reqStr, CATSBizManager.GetInstance());
            if (retResult.nRetCode == 0)
            {
                var rootData = RootData.GetRootAsRootData(retResult.retVal);
                var respData = rootData.StData<Response>();
                Response response = respData.Value;
                if (response.IRetCode == 0)
                {
                    for (int i = 0; i < response.AstOutputLength; i++)
                    {
                        var singRow = response.AstOutput(i).Value;
                        var item = new ClientIdLogin();
                        for (int z = 0; z < singRow.AstColValLength; z++)
                        {
                            try
                            {
                                ColVal colVal = singRow.AstColVal(z).Value;
                                string colName = colVal.SzColName;
                                string colValue = colVal.SzColValue;
                                item.GetType().GetProperty(colName)?.SetValue(item, colValue);
                            }
                            catch (Exception e)
                            {
                                // Unlike the price-bid readers, this one also stores the exception
                                // message, so the last failing column's message is what sErrorMsg
                                // holds.
                                result.nRetCode = -1;
                                result.sErrorMsg = e.Message;
                                WHelper.AppendEventLog(LogLevel.Error, "Biz CatsClientIdLogin " + result.sErrorMsg);
                            }
                        }
                        // Set after reflection, so the arguments win over any AcctType or ClientId
                        // column in the reply.
                        item.AcctType = acctType;
                        item.ClientId = clientId;
                        result.retVal = item;
                    }
                }
                else
                {
                    result.nRetCode = response.IRetCode;
                    result.sErrorMsg = response.SzErrInfo;
                    WHelper.AppendEventLog(LogLevel.Error, $"Biz CatsClientIdLogin {result.nRetCode}_{result.sErrorMsg}");
                }
            }
            else
            {
                result.nRetCode = retResult.nRetCode;
                result.sErrorMsg   = retResult.sErrorMsg;
                WHelper.AppendEventLog(LogLevel.Error, $"Biz CatsClientIdLogin {result.nRetCode}_{result.sErrorMsg}");
            }
            // Callers must check nRetCode, because after a column error retVal can still hold a
            // populated item.
            return result;
        }
        /// <summary>
        /// 竞价出借区间竞价
        /// </summary>
        public static async Task<CRetVal<AgreeMarginBidRoundApplyTicketsViewModel>> PriceBidAppBlBOrderForBidAsync(string acctType, string acct, string bidAppNo,int orderQty)
        {
            // reqName goes inside the request table, while request is the derived name passed to
            // QueryFlatBuffer and written to the log.
            var reqName = SvcPriceBidAppBlBOrderForBid;
            var request = GetAgreeMarginServiceReqName(reqName);
            var result = new CRetVal<AgreeMarginBidRoundApplyTicketsViewModel>();
            result.retVal = new AgreeMarginBidRoundApplyTicketsViewModel();
            var orgAcctType = acctType;
            var orgAcct = acct;
            FlatBuffers.FlatBufferBuilder builder = new FlatBuffers.FlatBufferBuilder(1024);
            // The common header row comes from SetAgreeMarginCommonParam rather than being built
            // inline as in the login call.
            var cmmReqAstColVal = SetAgreeMarginCommonParam(acctType, acct, builder);
            // If no fund account info is found for the account, FundAccount is sent as an empty
            // string.
            var req = SecuritiesLendingHelper.GetFundAcctInfo(acctType, acct);
            var reqAstColVal = new[]
            {
                ColVal.CreateColVal(builder, builder.CreateString("FundAccount"), builder.CreateString(req?.FundAccount ?? "")),
                ColVal.CreateColVal(builder, builder.CreateString("BidAppNo"), builder.CreateString(bidAppNo ?? "")),
                ColVal.CreateColVal(builder, builder.CreateString("OrderQty"), builder.CreateString(orderQty.ToString()))
            };
            var CMMReqValsCRow = 0;
            var ReqValsCRow = 0;
            // As in the login request, the header and request rows are finished before the Request
            // table, and Finish comes before the bytes are read.
            var CMMReqValsRow = Row.CreateRow(builder, CMMReqValsCRow, Row.CreateAstColValVector(builder, cmmReqAstColVal.ToArray()));
            var ReqValsRow = Row.CreateRow(builder, ReqValsCRow, Row.CreateAstColValVector(builder, reqAstColVal.ToArray()));
            var reqData = Request.CreateRequest(builder, builder.CreateString(reqName), CMMReqValsRow, ReqValsRow);
            var rootData = RootData.CreateRootData(builder, TransData.Request, reqData.Value);
            builder.Finish(rootData.Value);
            var reqStr = Convert.ToBase64String(builder.DataBuffer.ToSizedArray());
            var reqDecryptStr = SecuritiesLendingHelper.DecodeFlatbufferRequest(reqStr);
            WHelper.AppendEventLog(LogLevel.Info, "Info of send " + request + ": " + reqDecryptStr);
            var retResult = await CATSUtilityAdapter.QueryFlatBuffer(request, reqStr, CATSBizManager.GetInstance());
            if (retResult.nRetCode == 0)
            {
                var rootData2 = RootData.GetRootAsRootData(retResult.retVal);
                var respData = rootData2.StData<Response>();
                Response response = respData.Value;
                if (response.IRetCode == 0)
                {
                    // Each row replaces result.retVal, so only the last row is returned. With no
                    // rows the empty view model created above remains.
                    for (var i = 0; i < response.AstOutputLength; i++)
                    {
                        Row singRow = response.AstOutput(i).Value;
                        AgreeMarginBidRoundApplyTicketsViewModel viewModel = new AgreeMarginBidRoundApplyTicketsViewModel();
                        PriceBidAppBlBOrderForBidItem priceBidInfo = new PriceBidAppBlBOrderForBidItem();
                        for (int item = 0; item < singRow.AstColValLength; item++)
                        {
                            try
                            {
                                ColVal colVal = singRow.AstColVal(item).Value;
                                string colName = colVal.SzColName;
                                string colValue = colVal.SzColValue;
                                priceBidInfo.GetType().GetProperty(colName)?.SetValue(priceBidInfo, colValue);
                            }
                            catch (Exception e)
                            {
                                result.nRetCode = -1;
                                WHelper.AppendEventLog(LogLevel.Error, "error : {0}", e.Message);
                            }
                        }
                        SecuritiesLendingHelper.CopyPriceBidAppBlBOrderForBidParamItem(viewModel, priceBidInfo);
                        // ActType and FundAccount are taken from the caller's arguments after the
                        // copy, overriding the reply's values for those two fields.
                        viewModel.ActType = orgAcctType;
                        viewModel.FundAccount = orgAcct;
                        result.retVal = viewModel;
                    }
                }
                else
                {
                    result.nRetCode = response.IRetCode;
                    result.sErrorMsg = response.SzErrInfo;
                }
            }
            else
            {
                result.nRetCode = retResult.nRetCode;
                result.sErrorMsg = retResult.sErrorMsg;
            }
            // The CRetVal is returned even on failure. A column error leaves nRetCode at -1 while
            // retVal may still hold the parsed model.
            return result;
        }
    }
}
