/*
 * Calls a portfolio service three ways: two trade plan queries and one customer listing update,
 * each over the same FlatBuffers request and response channel. Each call first converts the
 * account type and account through TranslateFastToHSAcct, then builds one row of named string
 * column values plus the shared parameters from SetPortfolioSvcCommonParam. It wraps the row in a
 * Request inside RootData, Base64-encodes it, logs a decoded form, and sends it with
 * QueryFlatBuffer. The transport return code is checked first, then the service's own code. Output
 * rows are copied onto TradePlanItem by reflection, and the listing call keeps only the applyId of
 * the first row.
 */
using CATSBizManager_CSharp;
using zentevia;
using Google.FlatBuffers;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.FinancingMargin;
using WCATSWPF.ViewModel.Strategy.PortfolioService;

namespace WCATSWPF.CATSAdapter
{
    internal static partial class CATSDLIAwaitAdapter
    {
        #region 离线期权
        #region 交易计划订单查询
        /// <summary>
        /// Sends finAcNo, derived from the converted account by GetFundAcct, and vacId. It returns
        /// every output row as a TradePlanItem, with nRetCode and sErrorMsg carrying the first
        /// error met on the way out.
        /// </summary>
        public static async Task<CRetVal<List<TradePlanItem>>> TxnPlanGenShortClose(string acctType = null, string acct = null, string vacId = null)
        {
            // The list is created up front so that every early return hands back an empty list
            // rather than null.
            var retVal = new CRetVal<List<TradePlanItem>> { retVal = new List<TradePlanItem>() };
            try
            {
                // 转换为串行请求的账户和账户类型
                var (nRetCode, sErrorMsg, results) = await AgreeMarginAutoHSCreditAcctTradeLoginMng.TranslateFastToHSAcct(acctType, acct);
                // A nonzero code means the account could not be converted; its code and message
                // are passed through unchanged and no request is built or sent.
                if (nRetCode != 0)
                {
                    retVal.nRetCode = nRetCode;
                    retVal.sErrorMsg = sErrorMsg;
                    return retVal;
                }
                // The converted values replace the parameters, so both finAcNo and the common
                // parameters below are built from them.
                acctType = results.Item1;
                acct = results.Item2;

                // 1024 bytes is only the starting capacity; the builder enlarges its buffer when
                // the strings and tables need more.
                var builder = new FlatBufferBuilder(1024);

                var colVals = new List<Offset<ColVal>>();
                // Every value goes out as text, and null arguments become empty strings, so the
                // service always receives both column names even when the caller passed nothing.
                colVals.AddRange(new Offset<ColVal>[] {
                            ColVal.CreateColVal(builder,builder.CreateString("finAcNo"),builder.CreateString(CATSDLIAwaitAdapter.GetFundAcct(acctType,acct) ?? "")),
                            ColVal.CreateColVal(builder,builder.CreateString("vacId"),builder.CreateString(vacId ?? ""))

                        });
                // The shared parameters go into the same column vector after the method's own
                // columns, so they form a single row.
                colVals.AddRange(CATSDLIAwaitAdapter.SetPortfolioSvcCommonParam(acctType, acct, builder));
                var rowIndex = 0;
                var row = Row.CreateRow(builder, rowIndex, Row.CreateAstColValVector(builder, colVals.ToArray()));
                var req = Request.CreateRequest(builder,
                    builder.CreateString(CATSDLIAwaitAdapter.SvcTxnPlanGenShortClose), row);
                var reqs = RootData.CreateRootData(builder, TransData.Request, req.Value);
                // Finish must come after every offset has been created. ToSizedArray then copies
                // only the written part of the buffer, not its unused front.
                builder.Finish(reqs.Value);
                var reqStr = Convert.ToBase64String(builder.DataBuffer.ToSizedArray());
                // The decoded form is used only for the log line; the Base64 string is what is
                // sent.
                var reqInfo = reqStr.DecodeFlatbufferRequest();
                WHelper.AppendEventLog(LogLevel.Info, $"Biz {nameof(TxnPlanGenShortClose)} " + reqInfo);

                // The service id is turned into the request name by GetPortfolioServiceReqName,
                // and the same id is also written inside the request itself.
                var res = await CATSUtilityAdapter.QueryFlatBuffer(GetPortfolioServiceReqName(CATSDLIAwaitAdapter.SvcTxnPlanGenShortClose),
                   reqStr, CATSBizManager.GetInstance(), 0);

                // A nonzero code here is a transport failure, so there is no response buffer to
                // read.
                if (res.nRetCode != 0)
                {
                    retVal.nRetCode = res.nRetCode;
                    retVal.sErrorMsg = res.sErrorMsg;
                    return retVal;
                }
                // If the root union does not hold a Response, reading Value throws and the outer
                // catch reports the call as -1.
                var rsp = RootData.GetRootAsRootData(res.retVal).StData<Response>().Value;
                // The service can fail even after a good transport; its IRetCode and SzErrInfo are
                // returned as they are.
                if (rsp.IRetCode != 0)
                {
                    retVal.nRetCode = rsp.IRetCode;
                    retVal.sErrorMsg = rsp.SzErrInfo;
                    return retVal;
                }

                // Each output row becomes one TradePlanItem, in the order the service sent them.
                for (int index = 0; index < rsp.AstOutputLength; index++)
                {
                    var output = rsp.AstOutput(index).Value;

                    var item = new TradePlanItem();
                    for (int col = 0; col < output.AstColValLength; col++)
                    {
                        try
                        {
                            var kv = output.AstColVal(col).Value;
                            var colName = kv.SzColName;
                            var colValue = kv.SzColValue;
                            // The column name must match a public property name exactly. For
                            // example, a column named applyId with value A1 sets item.applyId to
                            // A1. Columns with no matching property are skipped by the
                            // null-conditional call, and a property that cannot take a string
                            // throws into the catch below.
                            item.GetType().GetProperty(colName)?.SetValue(item, colValue);
                        }
                        catch (Exception ex)
                        {
                            // A failing column does not stop the loops: the item is still added
                            // and later rows are still read. The caller can therefore get a filled
                            // list together with -1 and the message of the last failing column.
                            retVal.nRetCode = -1;
                            retVal.sErrorMsg = ex.Message;
                            WHelper.AppendEventLog(LogLevel.Error, $"Biz {nameof(TxnPlanGenShortClose)} " + retVal.sErrorMsg);
                        }
                    }
                    retVal.retVal.Add(item);
                }
            }
            catch (Exception ex)
            {
                // Any other exception ends the call with -1 and a message prefixed with
                // "Exception: "; rows added before the failure stay in the list.
                WHelper.AppendEventLog(LogLevel.Error, $"Biz {nameof(TxnPlanGenShortClose)} Exception: {0}", ex.ToString());
                retVal.nRetCode = -1;
                retVal.sErrorMsg = "Exception: " + ex.Message;
            }
            return retVal;
        }
        #endregion

        #region 交易计划订单查询
        /// <summary>
        /// Same pipeline as the close query, but it sends the opening parameters as columns and
        /// returns every output row as a TradePlanItem.
        /// </summary>
        public static async Task<CRetVal<List<TradePlanItem>>> TxnPlanGenShortOpen(string acctType = null, string acct = null, string prodCode = null, string openMode = null,
    string openDir = null, double targetAmt = 0, string ownAmt = null, string vacName = null, string vacExprDt = null, string buyingMoneyFundCode = null, string isBuyingMoneyFundCode = null)
        {
            // The list starts empty so that failures before the response is read return no rows.
            var retVal = new CRetVal<List<TradePlanItem>> { retVal = new List<TradePlanItem>() };
            try
            {
                // 转换为串行请求的账户和账户类型
                var (nRetCode, sErrorMsg, results) = await AgreeMarginAutoHSCreditAcctTradeLoginMng.TranslateFastToHSAcct(acctType, acct);
                // No request is sent unless the account conversion succeeds.
                if (nRetCode != 0)
                {
                    retVal.nRetCode = nRetCode;
                    retVal.sErrorMsg = sErrorMsg;
                    return retVal;
                }
                acctType = results.Item1;
                acct = results.Item2;

                var builder = new FlatBufferBuilder(1024);

                var colVals = new List<Offset<ColVal>>();
                colVals.AddRange(new Offset<ColVal>[] {
                            ColVal.CreateColVal(builder,builder.CreateString("finAcNo"),builder.CreateString(CATSDLIAwaitAdapter.GetFundAcct(acctType,acct) ?? "")),
                            ColVal.CreateColVal(builder,builder.CreateString("prodCode"),builder.CreateString(prodCode ?? "")),
                            ColVal.CreateColVal(builder,builder.CreateString("openMode"),builder.CreateString(openMode ?? "")),
                            ColVal.CreateColVal(builder,builder.CreateString("openDir"),builder.CreateString(openDir ?? "")),
                            ColVal.CreateColVal(builder,builder.CreateString("targetAmt"),builder.CreateString(targetAmt.ToString())),
                            ColVal.CreateColVal(builder,builder.CreateString("ownAmt"),builder.CreateString(ownAmt ?? "")),
                            ColVal.CreateColVal(builder,builder.CreateString("vacName"),builder.CreateString(vacName ?? "")),
                            ColVal.CreateColVal(builder,builder.CreateString("vacExprDt"),builder.CreateString(vacExprDt ?? "")),
                            ColVal.CreateColVal(builder,builder.CreateString("buyingMoneyFundCode"),builder.CreateString(buyingMoneyFundCode ?? "")),
                            ColVal.CreateColVal(builder,builder.CreateString("isBuyingMoneyFundCode"),builder.CreateString(isBuyingMoneyFundCode ?? ""))
                        });
                // Common parameters are appended after the ten method columns, all in one row.
                colVals.AddRange(CATSDLIAwaitAdapter.SetPortfolioSvcCommonParam(acctType, acct, builder));
                
                var rowIndex = 0;
                var row = Row.CreateRow(builder, rowIndex, Row.CreateAstColValVector(builder, colVals.ToArray()));
                var req = Request.CreateRequest(builder,
                    builder.CreateString(CATSDLIAwaitAdapter.SvcTxnPlanGenShortOpen), row);
                var reqs = RootData.CreateRootData(builder, TransData.Request, req.Value);
                builder.Finish(reqs.Value);
                // The finished buffer is what the service reads, so no offsets may be added after
                // Finish.
                var reqStr = Convert.ToBase64String(builder.DataBuffer.ToSizedArray());
                var reqInfo = reqStr.DecodeFlatbufferRequest();
                WHelper.AppendEventLog(LogLevel.Info, $"Biz {nameof(TxnPlanGenShortOpen)} " + reqInfo);

                var res = await CATSUtilityAdapter.QueryFlatBuffer(GetPortfolioServiceReqName(CATSDLIAwaitAdapter.SvcTxnPlanGenShortOpen),
                  reqStr, CATSBizManager.GetInstance(), 0);

                // The transport code is checked before the buffer is parsed, since a failed query
                // has no response to read.
                if (res.nRetCode != 0)
                {
                    retVal.nRetCode = res.nRetCode;
                    retVal.sErrorMsg = res.sErrorMsg;
                    return retVal;
                }
                var rsp = RootData.GetRootAsRootData(res.retVal).StData<Response>().Value;
                // The service's own error code and text are passed to the caller unchanged.
                if (rsp.IRetCode != 0)
                {
                    retVal.nRetCode = rsp.IRetCode;
                    retVal.sErrorMsg = rsp.SzErrInfo;
                    return retVal;
                }

                for (int index = 0; index < rsp.AstOutputLength; index++)
                {
                    var output = rsp.AstOutput(index).Value;

                    var item = new TradePlanItem();
                    for (int col = 0; col < output.AstColValLength; col++)
                    {
                        try
                        {
                            var kv = output.AstColVal(col).Value;
                            var colName = kv.SzColName;
                            var colValue = kv.SzColValue;
                            // Values are assigned by property name with no type conversion, so
                            // only string-typed TradePlanItem properties can be filled.
                            item.GetType().GetProperty(colName)?.SetValue(item, colValue);
                        }
                        catch (Exception ex)
                        {
                            // The error is recorded and logged, but the row is still kept, so a
                            // partial item can appear in the result.
                            retVal.nRetCode = -1;
                            retVal.sErrorMsg = ex.Message;
                            WHelper.AppendEventLog(LogLevel.Error, $"Biz {nameof(TxnPlanGenShortOpen)} " + retVal.sErrorMsg);
                        }
                    }
                    retVal.retVal.Add(item);
                }
            }
            catch (Exception ex)
            {
                // Exceptions outside the column loop end the call with -1; rows already added
                // remain in the list.
                WHelper.AppendEventLog(LogLevel.Error, $"Biz {nameof(TxnPlanGenShortOpen)} Exception: {0}", ex.ToString());
                retVal.nRetCode = -1;
                retVal.sErrorMsg = "Exception: " + ex.Message;
            }
            return retVal;
        }
        #endregion

        #region 挂牌
        /// <summary>
        /// Sends the listing fields taken from req and returns, as a string, the applyId of the
        /// first output row. A null req throws when its fields are read, and the outer catch
        /// reports that as -1.
        /// </summary>
        public static async Task<CRetVal<string>> UpdProdByCustomer(string acctType, string acct, UpdProdByCustomerReq req)
        {
            // Unlike the two queries, the payload is left at its default, so error returns and an
            // empty response carry no applyId.
            var retVal = new CRetVal<string>();
            try
            {
                // 转换为串行请求的账户和账户类型
                var (nRetCode, sErrorMsg, results) = await AgreeMarginAutoHSCreditAcctTradeLoginMng.TranslateFastToHSAcct(acctType, acct);
                if (nRetCode != 0)
                {
                    retVal.nRetCode = nRetCode;
                    retVal.sErrorMsg = sErrorMsg;
                    return retVal;
                }
                acctType = results.Item1;
                acct = results.Item2;

                var builder = new FlatBufferBuilder(1024);

                var colVals = new List<Offset<ColVal>>();
                // Each req field that is null is sent as an empty string. finAcNo is still derived
                // from the converted account rather than taken from req.
                colVals.AddRange(new Offset<ColVal>[] {
                            ColVal.CreateColVal(builder,builder.CreateString("ownRateHintAuto"),builder.CreateString(req.ownRateHintAuto??"")),
                            ColVal.CreateColVal(builder,builder.CreateString("ownAmt"),builder.CreateString(req.ownAmt ?? "")),
                            ColVal.CreateColVal(builder,builder.CreateString("ownRate"),builder.CreateString(req.ownRate ?? "")),
                            ColVal.CreateColVal(builder,builder.CreateString("outlayRate"),builder.CreateString(req.outlayRate ?? "")),
                            ColVal.CreateColVal(builder,builder.CreateString("exprDate"),builder.CreateString(req.exprDate ?? "")),
                            ColVal.CreateColVal(builder,builder.CreateString("vacId"),builder.CreateString(req.vacId ?? "")),
                            ColVal.CreateColVal(builder,builder.CreateString("ownRateHint"),builder.CreateString(req.ownRateHint ?? "")),
                            ColVal.CreateColVal(builder,builder.CreateString("outlayRateHintAuto"),builder.CreateString(req.outlayRateHintAuto ?? "")),
                            ColVal.CreateColVal(builder,builder.CreateString("finAcNo"),builder.CreateString(CATSDLIAwaitAdapter.GetFundAcct(acctType,acct) ??""))});

                // The shared parameters are added after the listing fields in the same row.
                colVals.AddRange(CATSDLIAwaitAdapter.SetPortfolioSvcCommonParam(acctType, acct, builder));

                var rowIndex = 0;
                var row = Row.CreateRow(builder, rowIndex, Row.CreateAstColValVector(builder, colVals.ToArray()));
                var innerReq = Request.CreateRequest(builder,
                    builder.CreateString(CATSDLIAwaitAdapter.SvcUpdateProdByCustomer), row);
                
                
                var reqs = RootData.CreateRootData(builder, TransData.Request, innerReq.Value);
                builder.Finish(reqs.Value);
                var reqStr = Convert.ToBase64String(builder.DataBuffer.ToSizedArray());
                var reqInfo = reqStr.DecodeFlatbufferRequest();
                // The log line is tagged with the service id rather than the method name.
                WHelper.AppendEventLog(LogLevel.Info, $"Biz {CATSDLIAwaitAdapter.SvcUpdateProdByCustomer} " + reqInfo);

                var res = await CATSUtilityAdapter.QueryFlatBuffer(GetPortfolioServiceReqName(CATSDLIAwaitAdapter.SvcUpdateProdByCustomer),
                   reqStr, CATSBizManager.GetInstance(), 0);

                if (res.nRetCode != 0)
                {
                    retVal.nRetCode = res.nRetCode;
                    retVal.sErrorMsg = res.sErrorMsg;
                    return retVal;
                }
                // If this parse throws, the outer catch turns it into -1 with the exception
                // message.
                var rsp = RootData.GetRootAsRootData(res.retVal).StData<Response>().Value;
                if (rsp.IRetCode != 0)
                {
                    retVal.nRetCode = rsp.IRetCode;
                    retVal.sErrorMsg = rsp.SzErrInfo;
                    return retVal;
                }

                // The loop runs at most once because of the break at its end; any further output
                // rows are ignored.
                for (int index = 0; index < rsp.AstOutputLength; index++)
                {
                    var output = rsp.AstOutput(index).Value;

                    var item = new TradePlanItem();
                    for (int col = 0; col < output.AstColValLength; col++)
                    {
                        try
                        {
                            var kv = output.AstColVal(col).Value;
                            var colName = kv.SzColName;
                            var colValue = kv.SzColValue;
                            // The response row is mapped onto a TradePlanItem only so that its
                            // applyId can be read.
                            item.GetType().GetProperty(colName)?.SetValue(item, colValue);
                        }
                        catch (Exception ex)
                        {
                            retVal.nRetCode = -1;
                            retVal.sErrorMsg = ex.Message;
                            WHelper.AppendEventLog(LogLevel.Error, $"Biz {CATSDLIAwaitAdapter.SvcUpdateProdByCustomer} " + retVal.sErrorMsg);
                        }
                    }
                    // The applyId is joined onto the default payload; since the loop runs once,
                    // the result is just the first row's applyId.
                    retVal.retVal += item.applyId;
                    // Stopping here makes the result depend only on the first row, even if the
                    // service returns several.
                    break;
                }
            }
            catch (Exception ex)
            {
                // Exceptions from request building, sending or parsing all end here as -1, with
                // the message prefixed with "Exception: ".
                WHelper.AppendEventLog(LogLevel.Error, $"Biz {CATSDLIAwaitAdapter.SvcUpdateProdByCustomer} Exception: {0}", ex.ToString());
                retVal.nRetCode = -1;
                retVal.sErrorMsg = "Exception: " + ex.Message;
            }
            return retVal;
        }
        #endregion
        #endregion
    }
}
