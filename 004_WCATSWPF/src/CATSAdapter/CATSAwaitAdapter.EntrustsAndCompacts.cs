/*
 * Three async queries build a FlatBuffers request, send it base64-encoded through
 * CATSUtilityAdapter.QueryFlatBuffer, and turn the returned rows into view models. Each method
 * follows the same path. It picks a service name and gets its transaction type from
 * GetAgreeMarginServiceReqName. It builds a common row with SetAgreeMarginCommonParam and a second
 * row of named column values, finishes a RootData, logs a decoded copy, awaits the call, and then
 * checks the transport code before the response code. The first two copy each returned column into
 * a same-named property by reflection and return a list; the third maps only the first row into
 * one model and also accepts a RetMsg payload.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using CATSBizManager_CSharp;
using Google.FlatBuffers;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel;
using WCATSWPF.ViewModel.SecuritiesLending;
using zentevia;

namespace WCATSWPF.CATSAdapter
{
    internal static partial class CATSAwaitAdapter
    {
        /// <summary>
        /// Queries entrust records. Each filter argument is sent as a column, and null or
        /// whitespace values are sent as "". The three trade-date arguments are the exception: they
        /// are sent only when they are not blank. The result is a CRetVal whose list holds one view
        /// model per returned row. nRetCode is 0 on success, the service or transport code on
        /// failure, or -1 if any column failed to map.
        /// </summary>
        public static async Task<CRetVal<List<AgreeMarginEntrustViewModel>>> QueryAgreeMarginEntrust(
                    string acctType,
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

            // The same service string is used twice: to look up the transaction type and as the
            // service field inside the request, so both stay consistent.
            string svcAppBOrderStatus = SvcAppBOrderStatus;
            // transType is the routing name passed to QueryFlatBuffer and the label used in the
            // send log below.
            string transType = GetAgreeMarginServiceReqName(svcAppBOrderStatus);
            // The list is created before any call, so callers get an empty list rather than null
            // on failure or when zero rows come back.
            var retVal = new CRetVal<List<AgreeMarginEntrustViewModel>>();
            retVal.retVal = new List<AgreeMarginEntrustViewModel>();

            string acctTypeVal = acctType;

            // 构建 FlatBuffers 请求
            FlatBufferBuilder builder = new FlatBufferBuilder(1024);

            // 写股票代码后缀
            if (!string.IsNullOrEmpty(stockCode))
            {
                // The exchange suffix is taken from the value RipExchange returns, not from the
                // caller's original code.
                stockCode = WHelper.RipExchange(stockCode);
                string exchangeSuffix = WHelper.ExtractExchange(stockCode);
                if (!string.IsNullOrEmpty(exchangeSuffix))
                {
                    // A non-empty suffix found in the stock code replaces whatever exchangeType
                    // the caller passed. Otherwise the argument is kept.
                    exchangeType = exchangeSuffix;
                }
            }

            // 公共参数
            var colValsCommon = SetAgreeMarginCommonParam(acctType, acct, builder);

            // 可选参数
            var colValsOptional = new List<Offset<ColVal>>();

            // 获取 FundAccount
            string fundAccountName = SecuritiesLendingHelper.GetFundAcctInfo(acctType, acct)?.FundAccount;
            // This stays null when GetFundAcctInfo finds nothing. It is sent as "" in the
            // FundAccount column, but it is stored as null on each returned view model.
            string fundAccountVal = fundAccountName;

            // 必传字段
            colValsOptional.AddRange(new[]
            {
                ColVal.CreateColVal(builder, builder.CreateString("FundAccount"), builder.CreateString(fundAccountVal ?? "")),
                ColVal.CreateColVal(builder, builder.CreateString("QueryMode"), builder.CreateString(string.IsNullOrWhiteSpace(queryMode) ? "" : queryMode)),
                ColVal.CreateColVal(builder, builder.CreateString("BranchNo"), builder.CreateString(string.IsNullOrWhiteSpace(branchNo) ? "" : branchNo)),
                ColVal.CreateColVal(builder, builder.CreateString("ClientID"), builder.CreateString(string.IsNullOrWhiteSpace(clientID) ? "" : clientID)),
                ColVal.CreateColVal(builder, builder.CreateString("BasketProp"), builder.CreateString(string.IsNullOrWhiteSpace(basketProp) ? "" : basketProp)),
                ColVal.CreateColVal(builder, builder.CreateString("AppType"), builder.CreateString(string.IsNullOrWhiteSpace(appType) ? "" : appType)),
                ColVal.CreateColVal(builder, builder.CreateString("AppStatus"), builder.CreateString(string.IsNullOrWhiteSpace(appStatus) ? "" : appStatus)),
                ColVal.CreateColVal(builder, builder.CreateString("ProcFlag"), builder.CreateString(string.IsNullOrWhiteSpace(procFlag) ? "" : procFlag)),
                ColVal.CreateColVal(builder, builder.CreateString("DirectFlag"), builder.CreateString(string.IsNullOrWhiteSpace(directFlag) ? "" : directFlag)),
                ColVal.CreateColVal(builder, builder.CreateString("ExchangeType"), builder.CreateString(string.IsNullOrWhiteSpace(exchangeType) ? "" : exchangeType)),
                ColVal.CreateColVal(builder, builder.CreateString("StockCode"), builder.CreateString(string.IsNullOrWhiteSpace(stockCode) ? "" : stockCode)),
                ColVal.CreateColVal(builder, builder.CreateString("BasketNo"), builder.CreateString(string.IsNullOrWhiteSpace(basketNo) ? "" : basketNo)),
                ColVal.CreateColVal(builder, builder.CreateString("AppNo"), builder.CreateString(string.IsNullOrWhiteSpace(appNo) ? "" : appNo)),
                ColVal.CreateColVal(builder, builder.CreateString("TradeType"), builder.CreateString(string.IsNullOrWhiteSpace(tradeType) ? "" : tradeType)),
                ColVal.CreateColVal(builder, builder.CreateString("BasketAppNo"), builder.CreateString(string.IsNullOrWhiteSpace(basketAppNo) ? "" : basketAppNo)),
                ColVal.CreateColVal(builder, builder.CreateString("HisFlag"), builder.CreateString(string.IsNullOrWhiteSpace(hisFlag) ? "" : hisFlag)),
                ColVal.CreateColVal(builder, builder.CreateString("AppDate"), builder.CreateString(string.IsNullOrWhiteSpace(appDate) ? "" : appDate)),
                ColVal.CreateColVal(builder, builder.CreateString("AppDateType"), builder.CreateString(string.IsNullOrWhiteSpace(appDateType) ? "" : appDateType)),
                ColVal.CreateColVal(builder, builder.CreateString("RouteID"), builder.CreateString("W")),
                ColVal.CreateColVal(builder, builder.CreateString("OpStation"), builder.CreateString(SecuritiesLendingHelper.GetOpSite())),
                ColVal.CreateColVal(builder, builder.CreateString("OperatorID"), builder.CreateString(string.IsNullOrWhiteSpace(acct) ? "" : acct)),
            });

            // 可选字段
            if (!trdDate.IsNullOrEmptyOrWhiteSpace())
            {
                // Trade-date columns are only appended when non-blank, so an unset date is left
                // out of the request rather than sent as "". Inside this guard the inner ternary
                // always picks the argument itself.
                colValsOptional.Add(ColVal.CreateColVal(builder, builder.CreateString("TrdDate"), builder.CreateString(string.IsNullOrWhiteSpace(trdDate) ? "" : trdDate)));
            }
            if (!trdDate_Begin.IsNullOrEmptyOrWhiteSpace())
            {
                colValsOptional.Add(ColVal.CreateColVal(builder, builder.CreateString("TrdDate_Begin"), builder.CreateString(string.IsNullOrWhiteSpace(trdDate_Begin) ? "" : trdDate_Begin)));
            }
            if (!trdDate_End.IsNullOrEmptyOrWhiteSpace())
            {
                colValsOptional.Add(ColVal.CreateColVal(builder, builder.CreateString("TrdDate_End"), builder.CreateString(string.IsNullOrWhiteSpace(trdDate_End) ? "" : trdDate_End)));
            }

            // 构建请求对象
            var iRow = 0;
            // Both rows carry row index 0. All strings and ColVal tables were created earlier
            // while the column lists were filled, which FlatBuffers needs before the vector and
            // row tables that refer to them are built.
            var rowCommon = Row.CreateRow(builder, iRow, Row.CreateAstColValVector(builder, colValsCommon.ToArray()));
            var rowOptional = Row.CreateRow(builder, iRow, Row.CreateAstColValVector(builder, colValsOptional.ToArray()));

            // The request bundles the service name, the common row and the optional row in that
            // order, and RootData wraps it tagged as a Request.
            var request = Request.CreateRequest(builder, builder.CreateString(svcAppBOrderStatus), rowCommon, rowOptional);
            var rootData = RootData.CreateRootData(builder, TransData.Request, request.Value);
            // Finish must run before DataBuffer is read. ToSizedArray then returns just the
            // finished bytes rather than the whole 1024-byte starting buffer.
            builder.Finish(rootData.Value);

            // QueryFlatBuffer takes the payload as a string, so the binary buffer is
            // base64-encoded.
            string sFlatReq = Convert.ToBase64String(builder.DataBuffer.ToSizedArray());
            // The decoded form is built only for the log line. The payload actually sent is
            // sFlatReq.
            string decodedReq = SecuritiesLendingHelper.DecodeFlatbufferRequest(sFlatReq);
            WHelper.AppendEventLog(Const.LogLevel.Info, "Info of send " + transType + ": " + decodedReq);

            // 异步发送请求
            var callRes = await CATSUtilityAdapter.QueryFlatBuffer(transType, sFlatReq, CATSBizManager.GetInstance());
            // A nonzero nRetCode here means the call itself failed. In that case no payload is
            // parsed, and the code and message are copied to the result in the else branch.
            if (callRes.nRetCode == 0)
            {
                // The returned bytes are read directly as a Response. QueryContractVoucherInput,
                // by contrast, checks StDataType first.
                var flatResult = RootData.GetRootAsRootData(callRes.retVal);
                var response = flatResult.StData<Response>().Value;

                // IRetCode is the service's own status, separate from the transport status checked
                // above.
                if (response.IRetCode == 0)
                {
                    // Each output row becomes one view model, in the order the service returned
                    // them.
                    int rowCount = response.AstOutputLength;
                    for (int z = 0; z < rowCount; z++)
                    {
                        var rsp = response.AstOutput(z).Value;
                        var agree = new AgreeMarginEntrustViewModel();
                        // Columns are matched to properties by exact name, so column order within
                        // a row does not matter.
                        for (int c = 0; c < rsp.AstColValLength; c++)
                        {
                            try
                            {
                                var colVal = rsp.AstColVal(c).Value;
                                string colName = colVal.SzColName;
                                string colValue = colVal.SzColValue;
                                // The column name is used as the property name on the view model.
                                // For example, a column "AppNo" with value "123" sets agree.AppNo
                                // to "123". Columns with no matching property are skipped by the
                                // null-conditional. SetValue is given a string, so a property of
                                // another type throws and ends up in the catch.
                                agree.GetType().GetProperty(colName)?.SetValue(agree, colValue);
                            }
                            catch (Exception ex)
                            {
                                // A failed column marks the whole result -1 without setting
                                // sErrorMsg. The remaining columns and rows are still processed,
                                // and this row is still added.
                                retVal.nRetCode = -1;
                                WHelper.AppendEventLog(Const.LogLevel.Error, "error : {0}", ex.Message);
                            }
                        }
                        // These are set after the column loop, so they overwrite any same-named
                        // column the service returned.
                        agree.AcctType = acctType;
                        agree.FundAccount = fundAccountVal;
                        retVal.retVal.Add(agree);
                    }
                }
                else
                {
                    // Rows are not read when the service reports an error, so the list stays empty
                    // and carries the service's code and text.
                    retVal.nRetCode = response.IRetCode;
                    retVal.sErrorMsg = response.SzErrInfo;
                }
            }
            else
            {
                // Transport failure: the code and message from QueryFlatBuffer are passed straight
                // through.
                retVal.nRetCode = callRes.nRetCode;
                retVal.sErrorMsg = callRes.sErrorMsg;

            }
            // The method always returns normally here. Errors from the service or from column
            // mapping are reported only through nRetCode and sErrorMsg.
            return retVal;
        }


        /// <summary>
        /// 协议融资券汇总
        /// </summary>
        /// <param name="acctType"></param>
        /// <param name="acct"></param>
        /// <param name="stockCode"></param>
        /// <param name="exchangeType"></param>
        /// <param name="endDate"></param>
        /// <param name="endDate_Begin"></param>
        /// <param name="endDate_End"></param>
        /// <param name="queryMode"></param>
        /// <param name="corpCode"></param>
        /// <param name="branchNo"></param>
        /// <param name="clientID"></param>
        /// <param name="basketProp"></param>
        /// <param name="compactNo"></param>
        /// <param name="compactType"></param>
        /// <param name="compactStatus"></param>
        /// <param name="basketNo"></param>
        /// <param name="sendStatus"></param>
        /// <param name="crdtType"></param>
        /// <param name="directFlag"></param>
        /// <param name="basketCompactNo"></param>
        /// <param name="trdDate"></param>
        /// <param name="trdDate_Begin"></param>
        /// <param name="trdDate_End"></param>
        /// <returns></returns>
        public static async Task<CRetVal<List<AgreeMarginCompactViewModel>>> QueryAgreeMarginCompact(
                    string acctType,
                    string acct,
                    string stockCode,
                    string exchangeType,
                    string endDate,
                    string endDate_Begin,
                    string endDate_End,
                    string queryMode,
                    string corpCode,
                    string branchNo,
                    string clientID,
                    string basketProp,
                    string compactNo,
                    string compactType,
                    string compactStatus,
                    string basketNo,
                    string sendStatus,
                    string crdtType,
                    string directFlag,
                    string basketCompactNo,
                    string trdDate,
                    string trdDate_Begin,
                    string trdDate_End)
        {
            // This service name drives both the transaction type and the service field in the
            // request, as in the entrust query.
            string svcAppBOrderStatus = SvcAppBCompact;
            string transType = GetAgreeMarginServiceReqName(svcAppBOrderStatus);
            var retVal = new CRetVal<List<AgreeMarginCompactViewModel>>();
            // The list is pre-created so that empty or failed results still return a non-null
            // list.
            retVal.retVal = new List<AgreeMarginCompactViewModel>();

            // Saved copies of the account type and account are what get stamped onto each returned
            // compact model after mapping.
            string acctTypeVal = acctType;
            string acctVal = acct;

            // 构建 FlatBuffers 请求
            FlatBufferBuilder builder = new FlatBufferBuilder(1024);

            // 写股票代码后缀
            if (!string.IsNullOrEmpty(stockCode))
            {
                // The same stock code handling as the entrust query applies: a suffix found in the
                // processed code overrides the exchangeType argument.
                stockCode = WHelper.RipExchange(stockCode);
                string exchangeSuffix = WHelper.ExtractExchange(stockCode);
                if (!string.IsNullOrEmpty(exchangeSuffix))
                {
                    exchangeType = exchangeSuffix;
                }
            }

            // 公共参数
            var colValsCommon = SetAgreeMarginCommonParam(acctType, acct, builder);

            // 可选参数
            var colValsOptional = new List<Offset<ColVal>>();

            // 获取 FundAccount
            string fundAccountName = SecuritiesLendingHelper.GetFundAcctInfo(acctType, acct)?.FundAccount;
            // This may be null when no fund account info is found. Here it only feeds the
            // FundAccount request column, sent as "" when null.
            string fundAccountVal = fundAccountName;

            // 必传字段
            colValsOptional.AddRange(new[]
            {
                ColVal.CreateColVal(builder, builder.CreateString("FundAccount"), builder.CreateString(fundAccountVal ?? "")),
                ColVal.CreateColVal(builder, builder.CreateString("EndDate"), builder.CreateString(string.IsNullOrWhiteSpace(endDate) ? "" : endDate)),
                ColVal.CreateColVal(builder, builder.CreateString("EndDate_Begin"), builder.CreateString(string.IsNullOrWhiteSpace(endDate_Begin) ? "" : endDate_Begin)),
                ColVal.CreateColVal(builder, builder.CreateString("EndDate_End"), builder.CreateString(string.IsNullOrWhiteSpace(endDate_End) ? "" : endDate_End)),
                ColVal.CreateColVal(builder, builder.CreateString("QueryMode"), builder.CreateString(string.IsNullOrWhiteSpace(queryMode) ? "" : queryMode)),
                ColVal.CreateColVal(builder, builder.CreateString("CorpCode"), builder.CreateString(string.IsNullOrWhiteSpace(corpCode) ? "" : corpCode)),
                ColVal.CreateColVal(builder, builder.CreateString("BranchNo"), builder.CreateString(string.IsNullOrWhiteSpace(branchNo) ? "" : branchNo)),
                ColVal.CreateColVal(builder, builder.CreateString("ClientID"), builder.CreateString(string.IsNullOrWhiteSpace(clientID) ? "" : clientID)),
                ColVal.CreateColVal(builder, builder.CreateString("BasketProp"), builder.CreateString(string.IsNullOrWhiteSpace(basketProp) ? "" : basketProp)),
                ColVal.CreateColVal(builder, builder.CreateString("CompactNo"), builder.CreateString(string.IsNullOrWhiteSpace(compactNo) ? "" : compactNo)),
                ColVal.CreateColVal(builder, builder.CreateString("CompactType"), builder.CreateString(string.IsNullOrWhiteSpace(compactType) ? "" : compactType)),
                ColVal.CreateColVal(builder, builder.CreateString("CompactStatus"), builder.CreateString(string.IsNullOrWhiteSpace(compactStatus) ? "" : compactStatus)),
                ColVal.CreateColVal(builder, builder.CreateString("ExchangeType"), builder.CreateString(string.IsNullOrWhiteSpace(exchangeType) ? "" : exchangeType)),
                ColVal.CreateColVal(builder, builder.CreateString("StockCode"), builder.CreateString(string.IsNullOrWhiteSpace(stockCode) ? "" : stockCode)),
                ColVal.CreateColVal(builder, builder.CreateString("BasketNo"), builder.CreateString(string.IsNullOrWhiteSpace(basketNo) ? "" : basketNo)),
                ColVal.CreateColVal(builder, builder.CreateString("SendStatus"), builder.CreateString(string.IsNullOrWhiteSpace(sendStatus) ? "" : sendStatus)),
                ColVal.CreateColVal(builder, builder.CreateString("CrdtType"), builder.CreateString(string.IsNullOrWhiteSpace(crdtType) ? "" : crdtType)),
                ColVal.CreateColVal(builder, builder.CreateString("DirectFlag"), builder.CreateString(string.IsNullOrWhiteSpace(directFlag) ? "" : directFlag)),
                ColVal.CreateColVal(builder, builder.CreateString("BasketCompactNo"), builder.CreateString(basketCompactNo ?? "")),
                ColVal.CreateColVal(builder, builder.CreateString("RouteID"), builder.CreateString("W")),
                ColVal.CreateColVal(builder, builder.CreateString("OpStation"), builder.CreateString(SecuritiesLendingHelper.GetOpSite())),
                ColVal.CreateColVal(builder, builder.CreateString("OperatorID"), builder.CreateString(string.IsNullOrWhiteSpace(acctVal) ? "" : acct)),
            });

            // 可选字段
            if (!trdDate.IsNullOrEmptyOrWhiteSpace())
            {
                // Optional trade-date filters are appended only when non-blank, so the service
                // never sees an empty TrdDate column from this method.
                colValsOptional.Add(ColVal.CreateColVal(builder, builder.CreateString("TrdDate"), builder.CreateString(string.IsNullOrWhiteSpace(trdDate) ? "" : trdDate)));
            }
            if (!trdDate_Begin.IsNullOrEmptyOrWhiteSpace())
            {
                colValsOptional.Add(ColVal.CreateColVal(builder, builder.CreateString("TrdDate_Begin"), builder.CreateString(string.IsNullOrWhiteSpace(trdDate_Begin) ? "" : trdDate_Begin)));
            }
            if (!trdDate_End.IsNullOrEmptyOrWhiteSpace())
            {
                colValsOptional.Add(ColVal.CreateColVal(builder, builder.CreateString("TrdDate_End"), builder.CreateString(string.IsNullOrWhiteSpace(trdDate_End) ? "" : trdDate_End)));
            }

            // 构建请求对象
            var iRow = 0;
            // Both rows use index 0 and are built only after every string and ColVal they point to
            // already exists in the builder.
            var rowCommon = Row.CreateRow(builder, iRow, Row.CreateAstColValVector(builder, colValsCommon.ToArray()));
            var rowOptional = Row.CreateRow(builder, iRow, Row.CreateAstColValVector(builder, colValsOptional.ToArray()));

            var request = Request.CreateRequest(builder, builder.CreateString(svcAppBOrderStatus), rowCommon, rowOptional);
            var rootData = RootData.CreateRootData(builder, TransData.Request, request.Value);
            // The buffer must be finished before it is read out for encoding and logging.
            builder.Finish(rootData.Value);

            string sFlatReq = Convert.ToBase64String(builder.DataBuffer.ToSizedArray());
            // The decoded request is only used in the log entry. The base64 string is what gets
            // sent.
            string decodedReq = SecuritiesLendingHelper.DecodeFlatbufferRequest(sFlatReq);
            WHelper.AppendEventLog(Const.LogLevel.Info, "Info of send " + transType + ": " + decodedReq);

            // 异步发送请求
            var callRes = await CATSUtilityAdapter.QueryFlatBuffer(transType, sFlatReq, CATSBizManager.GetInstance());
            // Nonzero means the call itself failed; the else branch copies that code and message.
            if (callRes.nRetCode == 0)
            {
                var flatResult = RootData.GetRootAsRootData(callRes.retVal);
                // The payload is read as a Response without checking StDataType.
                var response = flatResult.StData<Response>().Value;

                if (response.IRetCode == 0)
                {
                    // Each output row yields one AgreeMarginCompactViewModel.
                    int rowCount = response.AstOutputLength;
                    for (int z = 0; z < rowCount; z++)
                    {
                        var rsp = response.AstOutput(z).Value;
                        var compact = new AgreeMarginCompactViewModel();
                        for (int c = 0; c < rsp.AstColValLength; c++)
                        {
                            try
                            {
                                var colVal = rsp.AstColVal(c).Value;
                                string colName = colVal.SzColName;
                                string colValue = colVal.SzColValue;
                                // A property named like the column receives the column's string
                                // value. Unknown columns are ignored, and a non-string property
                                // throws into the catch below.
                                compact.GetType().GetProperty(colName)?.SetValue(compact, colValue);
                            }
                            catch (Exception ex)
                            {
                                // One bad column flags the result as -1 but does not stop mapping.
                                // The row is still added and no error text is set.
                                retVal.nRetCode = -1;
                                WHelper.AppendEventLog(Const.LogLevel.Error, "error : {0}", ex.Message);
                            }
                        }
                        // Unlike the entrust query, FundAccount on each compact is set to the acct
                        // argument rather than the value looked up from GetFundAcctInfo.
                        compact.AcctType = acctTypeVal;
                        compact.FundAccount = acctVal;
                        retVal.retVal.Add(compact);
                    }
                }
                else
                {
                    // On a service error no rows are mapped, and the service's code and message
                    // are returned with an empty list.
                    retVal.nRetCode = response.IRetCode;
                    retVal.sErrorMsg = response.SzErrInfo;
                }
            }
            else
            {
                // Transport failure codes and messages are copied unchanged.
                retVal.nRetCode = callRes.nRetCode;
                retVal.sErrorMsg = callRes.sErrorMsg;
            }
            return retVal;
        }


        /// <summary>
        /// 融资券合约归还应急凭条录入
        /// </summary>
        /// <param name="acctType"></param>
        /// <param name="acct"></param>
        /// <param name="symbol"></param>
        /// <param name="exchange"></param>
        /// <param name="sl_days"></param>
        /// <param name="busi_code"></param>
        /// <param name="compactno"></param>
        /// <returns></returns>
        public static async Task<CRetVal<ContractVoucherInputViewModel>> QueryContractVoucherInput(
                    string acctType,
                    string acct,
                    string symbol,
                    string exchange,
                    int sl_days,
                    string busi_code,
                    string compactno)
        {
            // retVal.retVal is not pre-set, so it stays null unless the service returns at least
            // one row.
            var retVal = new CRetVal<ContractVoucherInputViewModel>();

            // This service name selects the voucher input request and is also written into the
            // request body.
            string svcAppBOrderStatus = SvcAppBCompactVoucherInput;
            string transType = GetAgreeMarginServiceReqName(svcAppBOrderStatus);
            string acctTypeVal = acctType;
            string acctVal = acct;

            // 构建 FlatBuffers 请求
            FlatBufferBuilder builder = new FlatBufferBuilder(1024);
            // 公共参数
            var colValsCommon = SetAgreeMarginCommonParam(acctType, acct, builder);

            // 可选参数
            var colValsOptional = new List<Offset<ColVal>>();
            // 获取 FundAccount
            string fundAccountName = SecuritiesLendingHelper.GetFundAcctInfo(acctType, acct)?.FundAccount;
            // This may be null. It is sent as "" in the request, but it is copied as-is into
            // ACCOUNT on the returned model.
            string fundAccountVal = fundAccountName;

            // 必传字段
            colValsOptional.AddRange(new[]
            {
                ColVal.CreateColVal(builder, builder.CreateString("FundAccount"), builder.CreateString(fundAccountVal ?? "")),
                ColVal.CreateColVal(builder, builder.CreateString("Symbol"), builder.CreateString(string.IsNullOrWhiteSpace(symbol) ? "" : symbol)),
                ColVal.CreateColVal(builder, builder.CreateString("Exchange"), builder.CreateString(string.IsNullOrWhiteSpace(exchange) ? "" : exchange)),
                ColVal.CreateColVal(builder, builder.CreateString("CompactNo"), builder.CreateString(string.IsNullOrWhiteSpace(compactno) ? "" : compactno)),
                ColVal.CreateColVal(builder, builder.CreateString("OperatorID"), builder.CreateString(string.IsNullOrWhiteSpace(acctVal) ? "" : acct)),
                ColVal.CreateColVal(builder, builder.CreateString("RouteID"), builder.CreateString("W")),
                ColVal.CreateColVal(builder, builder.CreateString("OperStation"), builder.CreateString(SecuritiesLendingHelper.GetOpSite()))
            });

            // 构建请求对象
            var iRow = 0;
            // Both rows use index 0, built after all their column strings and tables exist.
            var rowCommon = Row.CreateRow(builder, iRow, Row.CreateAstColValVector(builder, colValsCommon.ToArray()));
            var rowOptional = Row.CreateRow(builder, iRow, Row.CreateAstColValVector(builder, colValsOptional.ToArray()));

            var request = Request.CreateRequest(builder, builder.CreateString(svcAppBOrderStatus), rowCommon, rowOptional);
            var rootData = RootData.CreateRootData(builder, TransData.Request, request.Value);
            // Finish must precede reading the buffer for base64 encoding and the decoded log copy.
            builder.Finish(rootData.Value);

            string sFlatReq = Convert.ToBase64String(builder.DataBuffer.ToSizedArray());
            string decodedReq = SecuritiesLendingHelper.DecodeFlatbufferRequest(sFlatReq);
            WHelper.AppendEventLog(Const.LogLevel.Info, "Info of send " + transType + ": " + decodedReq);

            // 异步发送请求
            var callRes = await CATSUtilityAdapter.QueryFlatBuffer(transType, sFlatReq, CATSBizManager.GetInstance());
            // Only a successful call has a payload to parse. Otherwise the transport code and
            // message are returned.
            if (callRes.nRetCode == 0)
            {
                var flatResult = RootData.GetRootAsRootData(callRes.retVal);

                // The payload type is checked. A Response carries rows, and any other type is read
                // as a RetMsg below.
                if (flatResult.StDataType == TransData.Response)
                {
                    var response = flatResult.StData<Response>().Value;

                    if (response.IRetCode == 0)
                    {
                        int rowCount = response.AstOutputLength;
                        // With zero rows the method returns with nRetCode still at its default and
                        // a null model.
                        if (rowCount == 0)
                            return retVal;
                        // Only the first output row is read. Any further rows are ignored, and the
                        // row's columns are filled into a fresh model by
                        // CHelper.FlatBufferModelBuilder.
                        var rsp = response.AstOutput(0).Value;
                        var contractVoucher = new ContractVoucherInputViewModel();
                        CHelper.FlatBufferModelBuilder(rsp, contractVoucher);

                        // These are set after the model is filled, so they replace any same-named
                        // values taken from the row.
                        contractVoucher.ACCOUNT_TYPE = acctType;
                        contractVoucher.ACCOUNT = fundAccountVal;

                        retVal.retVal = contractVoucher;
                    }
                    else
                    {
                        // A service-level error leaves retVal.retVal null and returns the
                        // service's code and text.
                        retVal.nRetCode = response.IRetCode;
                        retVal.sErrorMsg = response.SzErrInfo;
                    }
                }
                else
                {
                    // A RetMsg payload carries only a return code and message, which become the
                    // result's error fields.
                    var response = flatResult.StData<RetMsg>().Value;
                    retVal.nRetCode = response.Ret_Code;
                    retVal.sErrorMsg = response.Ret_Msg;
                }
            }
            else
            {
                // Transport failure: the code and message from QueryFlatBuffer are returned
                // unchanged.
                retVal.nRetCode = callRes.nRetCode;
                retVal.sErrorMsg = callRes.sErrorMsg;

            }
            return retVal;
        }
    }
}
