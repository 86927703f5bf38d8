/*
 * Builds FlatBuffers requests for the agree-margin pricing, compact, upstream-order and cash-info
 * services, sends each through CATSUtilityAdapter.QueryFlatBuffer, and maps the response rows onto
 * item and view-model objects. Every request has two rows: the common parameters from
 * SetAgreeMarginCommonParam, then a column list for the service. These rows are wrapped in a
 * Request and a RootData, finished and Base64-encoded. Each response is checked twice, first the
 * transport nRetCode and then the service IRetCode, and either failure is copied into the returned
 * CRetVal. Column values reach the items by matching each column name to a property name through
 * reflection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CATSBizManager_CSharp;
using Google.FlatBuffers;
using zentevia;
using WCATSWPF.Helper;
using WCATSWPF.Const;
using WCATSWPF.ViewModel.SecuritiesLending;

namespace WCATSWPF.CATSAdapter
{
    internal static partial class CATSAwaitAdapter
    {
        /// <summary>
        /// Building and parsing live in ComboQuoteRequest and ReadComboQuote, so this method only
        /// adds the service name, logging and the transport call between them.
        /// </summary>
        public static async Task<CRetVal<ContractVoucherInputViewModel>> GetComboQuoteByComboNameAsync( 
            string acctType, 
            string acct, 
            string symbol,
            string exchange,
            int sl_days,
            string busi_code,
            string compactno
            )
        {
            string req_name = GetAgreeMarginServiceReqName(SvcTPricingStrategyPricingQueryCats);
            string request_data = ComboQuoteRequest(acctType, acct, symbol, exchange, sl_days, busi_code, compactno);
            // The Base64 request is decoded back into readable form for the log only; the encoded
            // request_data is what gets sent.
            string request_json_info = SecuritiesLendingHelper.DecodeFlatbufferRequest(request_data);
            WHelper.AppendEventLog(LogLevel.Info, $"Info of send {req_name}: " + request_json_info);

            CRetVal<ByteBuffer> retVal = await CATSUtilityAdapter.QueryFlatBuffer(req_name, request_data, CATSBizManager.GetInstance());
            // The account type and account passed here are stamped onto the returned view model,
            // whatever the server sent.
            return ReadComboQuote(retVal, acctType, acct);
        }

        /// <summary>The pricing query's request (Base64 of its RootData), as it is sent.</summary>
        internal static string ComboQuoteRequest(string acctType, string acct, string symbol, string exchange, int sl_days, string busi_code, string compactno)
        {
            string svc_name = SvcTPricingStrategyPricingQueryCats;
            var builder = new FlatBufferBuilder(CommConst.G_INIT_BUFFER_SIZE);

            // RipExchange is applied first, and ExtractExchange then runs on the stripped symbol;
            // the exchange argument is replaced only when that extraction returns a non-empty
            // string.
            if(!string.IsNullOrEmpty(symbol))
            {
                symbol = symbol.RipExchange();
                string extracted_exchange = symbol.ExtractExchange();
                if(!string.IsNullOrEmpty(extracted_exchange))
                {
                    exchange = extracted_exchange;
                }
            }
            // An exchange of "0" is sent as "2". This runs after any exchange taken from the
            // symbol, so it applies to either source.
            if(exchange == "0") { exchange = "2"; }
            var anon = SetAgreeMarginCommonParam(acctType, acct, builder);

            var anon1 = new List<Offset<ColVal>>();
            // GetFundAcctInfo may return null; FundAccount is then sent as an empty string rather
            // than left out.
            var fundAcctInfo = SecuritiesLendingHelper.GetFundAcctInfo(acctType, acct);
            string fundAcc = fundAcctInfo?.FundAccount;
            // PricingType is "Basket" when the exchange starts with "B" (for example "B1") and
            // "Stock" otherwise, including when the exchange is null.
            anon1.Add(ColVal.CreateColVal(builder, builder.CreateString("PricingType"), builder.CreateString((exchange?.StartsWith("B") ?? false) ? "Basket" : "Stock")));
            anon1.Add(ColVal.CreateColVal(builder, builder.CreateString("FundAccount"), builder.CreateString(fundAcc ?? "")));
            // Blank or whitespace inputs are sent as empty strings, so all seven columns are
            // always present. A term of 0 days is also sent as "".
            anon1.Add(ColVal.CreateColVal(builder, builder.CreateString("ExchangeType"), builder.CreateString(string.IsNullOrWhiteSpace(exchange)?"":exchange)));
            anon1.Add(ColVal.CreateColVal(builder, builder.CreateString("StockCode"), builder.CreateString(string.IsNullOrWhiteSpace(symbol)?"":symbol)));
            anon1.Add(ColVal.CreateColVal(builder, builder.CreateString("TermInDays"), builder.CreateString(sl_days == 0 ? "" : sl_days.ToString())));
            anon1.Add(ColVal.CreateColVal(builder, builder.CreateString("BusiCode"), builder.CreateString(string.IsNullOrWhiteSpace(busi_code)?"":busi_code)));
            anon1.Add(ColVal.CreateColVal(builder, builder.CreateString("CompactNo"), builder.CreateString(string.IsNullOrWhiteSpace(compactno)?"":compactno)));

            // Both rows use row index 0. The first row holds the common parameters and the second
            // holds the pricing columns, in the order Request.CreateRequest takes them.
            int row = 0;
            Offset<Row> row1 = Row.CreateRow(builder, row, Row.CreateAstColValVector(builder, anon.ToArray()));
            Offset<Row> row2 = Row.CreateRow(builder, row, Row.CreateAstColValVector(builder, anon1.ToArray()));
            Offset<Request> request = Request.CreateRequest(builder, builder.CreateString(svc_name), row1, row2);
            Offset<RootData> root = RootData.CreateRootData(builder, TransData.Request, request.Value);
            // Finish must come before DataBuffer is read. ToSizedArray returns only the bytes
            // written, not the whole preallocated buffer.
            builder.Finish(root.Value);

            // 获取字节数组
            return Convert.ToBase64String(builder.DataBuffer.ToSizedArray());
        }

        /// <summary>Reads the pricing query's answer (the transport result of QueryFlatBuffer).</summary>
        internal static CRetVal<ContractVoucherInputViewModel> ReadComboQuote(CRetVal<ByteBuffer> retVal, string m_acct_type, string m_acct)
        {
            // retVal starts as an empty view model, so callers get a non-null object even on a
            // transport or service error.
            CRetVal<ContractVoucherInputViewModel> ret = new CRetVal<ContractVoucherInputViewModel>();
            ret.retVal = new ContractVoucherInputViewModel();
            if (retVal.nRetCode == 0)
            {
                RootData rootData = RootData.GetRootAsRootData(retVal.retVal);
                var response = rootData.StData<Response>().Value;
                if (response.IRetCode == 0)
                {
                    // Each row replaces ret.retVal, so only the last row is returned. With three
                    // rows, the third row's quote is the result; with zero rows, the empty view
                    // model from above is returned.
                    for (int i = 0; i < response.AstOutputLength; ++i)
                    {
                        var row_info = response.AstOutput(i).Value;
                        var ret_info = new ContractVoucherInputViewModel();
                        var res_item = new TPricingStrategyPricingQueryCatsItem();
                        for (int j = 0; j < row_info.AstColValLength; ++j)
                        {
                            // A failing column sets nRetCode to -1 but does not stop the loop. The
                            // remaining columns and rows are still read, and the partly filled
                            // result is still returned alongside the error code.
                            try
                            {
                                var col_val = row_info.AstColVal(j).Value;
                                var column = col_val.SzColName;
                                var value = col_val.SzColValue;
                                // The lookup needs an exact, case-sensitive property name. Columns
                                // with no matching property are skipped silently through the
                                // null-conditional call. A property that is not a string makes
                                // SetValue throw, which the catch below handles.
                                var propertyInfo = res_item.GetType().GetProperty(column);
                                propertyInfo?.SetValue(res_item, value);
                            }
                            catch (Exception e)
                            {
                                ret.nRetCode = -1;
                                WHelper.AppendEventLog(LogLevel.Error, "error : {0}", e.Message);
                            }
                        }
                        // Values are copied from the raw item into a fresh view model. The account
                        // fields are set afterwards, so they win over anything the copy wrote.
                        SecuritiesLendingHelper.CopyTPricingStrategyPricingQueryCatsItem(ret_info, res_item);
                        ret_info.ACCOUNT_TYPE = m_acct_type;
                        ret_info.ACCOUNT = m_acct;
                        ret.retVal = ret_info;
                    }
                }
                else
                {
                    // Service-level failure: the server's code and message are returned, and
                    // retVal keeps the empty view model.
                    ret.nRetCode = response.IRetCode;
                    ret.sErrorMsg = response.SzErrInfo;
                }
            }
            else
            {
                // Transport failure: the buffer is never parsed, and the transport's code and
                // message are passed through.
                ret.nRetCode = retVal.nRetCode;
                ret.sErrorMsg = retVal.sErrorMsg;
            }

            return ret;
        }

        /// <summary>
        /// Sends CompactNo as the only service column and returns one TargetUpstreamCompactInfo per
        /// response row. The list is empty on any error or when no rows come back.
        /// </summary>
        public static async Task<CRetVal<List<TargetUpstreamCompactInfo>>> QueryTargetCompact(string acctType, string acct, string compactNo)
        {
            string strSvcName = SvcTDirectTradingRefBCompactOpenQry;
            string strReqName = GetAgreeMarginServiceReqName(SvcTDirectTradingRefBCompactOpenQry);
            CRetVal<List<TargetUpstreamCompactInfo>> ret = new CRetVal<List<TargetUpstreamCompactInfo>>();
            ret.retVal = new List<TargetUpstreamCompactInfo>();

            var builder = new FlatBufferBuilder(CommConst.G_INIT_BUFFER_SIZE);

            var anon = SetAgreeMarginCommonParam(acctType, acct, builder);

            var anon1 = new List<Offset<ColVal>>();
            anon1.AddRange(new Offset<ColVal>[]
                {
                        ColVal.CreateColVal(builder, builder.CreateString("CompactNo"), builder.CreateString(string.IsNullOrWhiteSpace(compactNo)?"":compactNo)),
                });

            int row = 0;
            Offset<Row> row1 = Row.CreateRow(builder, row, Row.CreateAstColValVector(builder, anon.ToArray()));
            Offset<Row> row2 = Row.CreateRow(builder, row, Row.CreateAstColValVector(builder, anon1.ToArray()));
            Offset<Request> request = Request.CreateRequest(builder, builder.CreateString(strSvcName), row1, row2);
            Offset<RootData> root = RootData.CreateRootData(builder, TransData.Request, request.Value);
            builder.Finish(root.Value);

            // 获取字节数组
            string request_data = Convert.ToBase64String(builder.DataBuffer.ToSizedArray());
            string request_json_info = SecuritiesLendingHelper.DecodeFlatbufferRequest(request_data);
            WHelper.AppendEventLog(LogLevel.Info, $" Info of send {strReqName}: " + request_json_info);

            CRetVal<ByteBuffer> retVal = await CATSUtilityAdapter.QueryFlatBuffer(strReqName, request_data, CATSBizManager.GetInstance());
            if (retVal.nRetCode == 0)
            {
                // The response is parsed only after a zero transport code, because retVal.retVal
                // is not read on failure.
                RootData rootData = RootData.GetRootAsRootData(retVal.retVal);
                var response = rootData.StData<Response>().Value;
                if (response.IRetCode == 0)
                {
                    for (int i = 0; i < response.AstOutputLength; ++i)
                    {
                        var row_info = response.AstOutput(i).Value;
                        var ret_info = new TargetUpstreamCompactInfo();
                        var res_item = new TDirectTradingRefBCompactOpenQryItem();
                        // A column that fails to set marks the whole result -1 but still adds the
                        // row, so callers can get rows together with an error code.
                        for (int j = 0; j < row_info.AstColValLength; ++j)
                        {
                            try
                            {
                                var col_val = row_info.AstColVal(j).Value;
                                var column = col_val.SzColName;
                                var value = col_val.SzColValue;
                                var propertyInfo = res_item.GetType().GetProperty(column);
                                propertyInfo?.SetValue(res_item, value);
                            }
                            catch (Exception e)
                            {
                                ret.nRetCode = -1;
                                WHelper.AppendEventLog(LogLevel.Error, "error : {0}", e.Message);
                            }
                        }
                        // Each row gets its own item and info object, so unlike the pricing query,
                        // every row is kept.
                        SecuritiesLendingHelper.CopyTDirectTradingRefBCompactOpenQryParamItem(ret_info, res_item);
                        ret.retVal.Add(ret_info);
                    }
                }
                else
                {
                    ret.nRetCode = response.IRetCode;
                    ret.sErrorMsg = response.SzErrInfo;
                    // The list is replaced with an empty one on a service error, so callers see
                    // the error with no rows.
                    ret.retVal = new List<TargetUpstreamCompactInfo>();
                }
            }
            else
            {
                ret.nRetCode = retVal.nRetCode;
                ret.sErrorMsg = retVal.sErrorMsg;
                ret.retVal = new List<TargetUpstreamCompactInfo>();
            }

            return ret;
        }

        /// <summary>
        /// Same request and parse flow as QueryTargetCompact, keyed by AppNo and returning one
        /// TargetUpstreamOrderInfo per row.
        /// </summary>
        public static async Task<CRetVal<List<TargetUpstreamOrderInfo>>> QueryTargetUpStreamOrders(string acctType, string acct, string appNo)
        {
            string strSvcName = SvcTDirectTradingUpstreamOrdersQry;
            string strReqName = GetAgreeMarginServiceReqName(SvcTDirectTradingUpstreamOrdersQry);
            CRetVal<List<TargetUpstreamOrderInfo>> ret = new CRetVal<List<TargetUpstreamOrderInfo>>();
            ret.retVal = new List<TargetUpstreamOrderInfo>();

            var builder = new FlatBufferBuilder(CommConst.G_INIT_BUFFER_SIZE);

            var anon = SetAgreeMarginCommonParam(acctType, acct, builder);

            var anon1 = new List<Offset<ColVal>>();
            anon1.AddRange(new Offset<ColVal>[]
                {
                        ColVal.CreateColVal(builder, builder.CreateString("AppNo"), builder.CreateString(string.IsNullOrWhiteSpace(appNo)?"":appNo)),
                });

            int row = 0;
            Offset<Row> row1 = Row.CreateRow(builder, row, Row.CreateAstColValVector(builder, anon.ToArray()));
            Offset<Row> row2 = Row.CreateRow(builder, row, Row.CreateAstColValVector(builder, anon1.ToArray()));
            Offset<Request> request = Request.CreateRequest(builder, builder.CreateString(strSvcName), row1, row2);
            Offset<RootData> root = RootData.CreateRootData(builder, TransData.Request, request.Value);
            builder.Finish(root.Value);

            // 获取字节数组
            string request_data = Convert.ToBase64String(builder.DataBuffer.ToSizedArray());
            string request_json_info = SecuritiesLendingHelper.DecodeFlatbufferRequest(request_data);
            WHelper.AppendEventLog(LogLevel.Info, $" Info of send {strReqName}: " + request_json_info);

            CRetVal<ByteBuffer> retVal = await CATSUtilityAdapter.QueryFlatBuffer(strReqName, request_data, CATSBizManager.GetInstance());
            if (retVal.nRetCode == 0)
            {
                RootData rootData = RootData.GetRootAsRootData(retVal.retVal);
                var response = rootData.StData<Response>().Value;
                if (response.IRetCode == 0)
                {
                    for (int i = 0; i < response.AstOutputLength; ++i)
                    {
                        var row_info = response.AstOutput(i).Value;
                        var ret_info = new TargetUpstreamOrderInfo();
                        var res_item = new TDirectTradingUpstreamOrdersQryItem();
                        // Failing columns are logged and mark the result -1. Parsing carries on,
                        // so the row is still added.
                        for (int j = 0; j < row_info.AstColValLength; ++j)
                        {
                            try
                            {
                                var col_val = row_info.AstColVal(j).Value;
                                var column = col_val.SzColName;
                                var value = col_val.SzColValue;
                                var propertyInfo = res_item.GetType().GetProperty(column);
                                propertyInfo?.SetValue(res_item, value);
                            }
                            catch (Exception e)
                            {
                                ret.nRetCode = -1;
                                WHelper.AppendEventLog(LogLevel.Error, "error : {0}", e.Message);
                            }
                        }
                        // The raw item is copied into the info object before it is added. Columns
                        // with no matching property on the item never reach the result.
                        SecuritiesLendingHelper.CopyTDirectTradingUpstreamOrdersQryParamItem(ret_info, res_item);
                        ret.retVal.Add(ret_info);
                    }
                }
                else
                {
                    ret.nRetCode = response.IRetCode;
                    ret.sErrorMsg = response.SzErrInfo;
                    ret.retVal = new List<TargetUpstreamOrderInfo>();
                }
            }
            else
            {
                ret.nRetCode = retVal.nRetCode;
                ret.sErrorMsg = retVal.sErrorMsg;
                ret.retVal = new List<TargetUpstreamOrderInfo>();
            }

            return ret;
        }

        /// <summary>
        /// Fetches cash info page by page and appends every page's rows to one list. A new request
        /// is built for each page, and paging stops once a page returns fewer rows than pageSize.
        /// </summary>
        public static async Task<CRetVal<List<CashinfoQueryItem>>> QueryMarginCashinfoAsync(string acctType, string acct, string stockcode)
        {
            var ret = new CRetVal<List<CashinfoQueryItem>>();
            ret.retVal = new List<CashinfoQueryItem>();
            string m_acct_type = acctType;
            string m_acct = acct;

            string strReqName = GetAgreeMarginServiceReqName(SvcPBTradeCashinfoQuery);
            int maxPage = 1000;
            // Pages hold 200 rows, and numbering starts at 1. For 450 rows, pages 1 and 2 return
            // 200 each and page 3 returns 50, which ends the loop. For exactly 400 rows, a fourth,
            // empty request is made.
            int pageSize = 200;
            int pageNum = 1;
            int count = 0;
            do
            {
                --maxPage;
                // A fresh builder is needed for each page, because a finished FlatBufferBuilder
                // cannot be reused for a new root.
                var builder = new FlatBufferBuilder(CommConst.G_INIT_BUFFER_SIZE);

                var anon = SetAgreeMarginCommonParam(acctType, acct, builder);
                // The fund account is looked up again on every page, and a null lookup result is
                // sent as an empty string.
                var fundAcctInfo = SecuritiesLendingHelper.GetFundAcctInfo(acctType, acct);
                string fundAcc = fundAcctInfo?.FundAccount;
                var anon1 = new List<Offset<ColVal>>();
                anon1.AddRange(new Offset<ColVal>[]
                {
                        ColVal.CreateColVal(builder, builder.CreateString("FundAccount"), builder.CreateString(fundAcc ?? "")),
                        ColVal.CreateColVal(builder, builder.CreateString("PageSize"), builder.CreateString(pageSize.ToString())),
                        ColVal.CreateColVal(builder, builder.CreateString("PageNum"), builder.CreateString((pageNum++).ToString()))
                });
                // StockCode is sent only when non-blank, unlike the pricing query, which always
                // sends its columns.
                if (!string.IsNullOrWhiteSpace(stockcode))
                {
                    anon1.Add(ColVal.CreateColVal(builder, builder.CreateString("StockCode"), builder.CreateString(stockcode)));
                }

                int row = 0;
                Offset<Row> row1 = Row.CreateRow(builder, row, Row.CreateAstColValVector(builder, anon.ToArray()));
                Offset<Row> row2 = Row.CreateRow(builder, row, Row.CreateAstColValVector(builder, anon1.ToArray()));
                Offset<Request> request = Request.CreateRequest(builder, builder.CreateString(SvcPBTradeCashinfoQuery), row1, row2);
                Offset<RootData> root = RootData.CreateRootData(builder, TransData.Request, request.Value);
                builder.Finish(root.Value);

                // 获取字节数组
                string request_data = Convert.ToBase64String(builder.DataBuffer.ToSizedArray());
                string request_json_info = SecuritiesLendingHelper.DecodeFlatbufferRequest(request_data);
                WHelper.AppendEventLog(LogLevel.Info, $"Biz {strReqName}: " + request_json_info);

                CRetVal<ByteBuffer> retVal = await CATSUtilityAdapter.QueryFlatBuffer(strReqName, request_data, CATSBizManager.GetInstance());
                if (retVal.nRetCode == 0)
                {
                    RootData rootData = RootData.GetRootAsRootData(retVal.retVal);
                    var response = rootData.StData<Response>().Value;
                    if (response.IRetCode == 0)
                    {
                        // count holds only this page's row count and drives the loop condition. It
                        // stays 0 if the loop exits through an error return.
                        count = response.AstOutputLength;
                        for (int i = 0; i < response.AstOutputLength; ++i)
                        {
                            var row_info = response.AstOutput(i).Value;
                            var ret_info = new CashinfoQueryItem();
                            // Values are set straight onto CashinfoQueryItem with no intermediate
                            // copy step, so its property names must match the column names
                            // exactly.
                            for (int j = 0; j < row_info.AstColValLength; ++j)
                            {
                                try
                                {
                                    var col_val = row_info.AstColVal(j).Value;
                                    var column = col_val.SzColName;
                                    var value = col_val.SzColValue;
                                    var propertyInfo = ret_info.GetType().GetProperty(column);
                                    propertyInfo?.SetValue(ret_info, value);
                                }
                                catch (Exception e)
                                {
                                    // A failing column records its message and -1, but parsing and
                                    // paging continue. A later page does not clear this error.
                                    ret.nRetCode = -1;
                                    ret.sErrorMsg = e.Message;
                                    WHelper.AppendEventLog(LogLevel.Error, $"Biz QueryMarginCashinfo {ret.sErrorMsg}");
                                }
                            }
                            // FundAccount is overwritten with the acct argument after reflection,
                            // replacing any FundAccount column value the server returned.
                            ret_info.AcctType = m_acct_type;
                            ret_info.FundAccount = m_acct;
                            ret.retVal.Add(ret_info);
                        }
                    }
                    else
                    {
                        // A service error on any page returns at once. Rows from earlier pages
                        // stay in the list, so page 2 failing returns 200 rows with the error
                        // code.
                        ret.nRetCode = response.IRetCode;
                        ret.sErrorMsg = response.SzErrInfo;
                        return ret;
                    }
                }
                else
                {
                    // A transport failure also returns at once with the rows gathered so far, and
                    // the code and message are copied from the transport result.
                    ret.nRetCode = retVal.nRetCode;
                    ret.sErrorMsg = retVal.sErrorMsg;
                    return ret;
                }
            } while (count >= pageSize);

            return ret;
        }
    }
}
