using zentevia;
using WCATSWPF.ViewModel.Strategy.PortfolioService;
using WCATSWPF.ViewModel.FinancingMargin;
using CATSBizManager_CSharp;
using Google.FlatBuffers;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using WCATSWPF.Model;
using WCATSWPF.ViewModel;
using static WCATSWPF.Helper.WHelper;

namespace WCATSWPF.CATSAdapter
{
    using wellavex = zentevia;
    internal static partial class CATSDLIAwaitAdapter
    {
        /// <summary>
        /// Builds a long-open trade plan. The account is translated, one request row of name/value
        /// columns is sent to the portfolio service, and each output row is mapped onto a
        /// TradePlanItem. Errors come back through nRetCode and sErrorMsg rather than as
        /// exceptions.
        /// </summary>
        public static async Task<CRetVal<List<TradePlanItem>>> QueryMarginTxnPlanGenLongOpen(
            string acctType, string acct, string prodCode, string openMode,
            string openDir, string initAmount, string initLever,
            string vacName,
            string extendFlag)
        {
            // retVal starts as an empty list, so callers never see null even on failure paths. An
            // empty list with nRetCode 0 means the service returned no plan rows.
            CRetVal<List<TradePlanItem>> soRetInfo = new CRetVal<List<TradePlanItem>>
            {
                retVal = new List<TradePlanItem>()
            };

            try
            {
                var firstConvertRet = await AgreeMarginAutoHSCreditAcctTradeLoginMng.TranslateFastToHSAcct(acctType, acct);
                if (firstConvertRet.nRetCode != 0)
                {
                    soRetInfo.nRetCode = firstConvertRet.nRetCode;
                    soRetInfo.sErrorMsg = firstConvertRet.sErrorMsg;
                    return soRetInfo;
                }
                string tmpAcctType = firstConvertRet.retVal.Item1;
                string tmpAcct = firstConvertRet.retVal.Item2;
                // 1024 is only the starting capacity; the builder grows as needed for longer
                // lists.
                var builder = new FlatBufferBuilder(1024);

                var offsets = new List<Offset<ColVal>>();
                // Every parameter is sent as a string column, and a null becomes an empty string,
                // so the row always carries the same set of column names.
                offsets.AddRange(new[] {
                    ColVal.CreateColVal(builder, builder.CreateString("finAcNo"), builder.CreateString(CATSDLIAwaitAdapter.GetFundAcct(tmpAcctType, tmpAcct) ?? "")),
                    ColVal.CreateColVal(builder, builder.CreateString("prodCode"), builder.CreateString(prodCode ?? "")),
                    ColVal.CreateColVal(builder, builder.CreateString("openMode"), builder.CreateString(openMode ?? "")),
                    ColVal.CreateColVal(builder, builder.CreateString("openDir"), builder.CreateString(openDir ?? "")),
                    ColVal.CreateColVal(builder, builder.CreateString("initAmount"), builder.CreateString(initAmount ?? "")),
                    ColVal.CreateColVal(builder, builder.CreateString("initLever"), builder.CreateString(initLever ?? "")),
                    ColVal.CreateColVal(builder, builder.CreateString("vacName"), builder.CreateString(vacName ?? "")),
                    ColVal.CreateColVal(builder, builder.CreateString("extendFlag"), builder.CreateString(extendFlag ?? ""))
                });

                // The shared portfolio-service columns go after the call's own columns and are
                // written into the same builder, because FlatBuffers offsets are only valid inside
                // the builder that made them.
                offsets.AddRange(CATSDLIAwaitAdapter.SetPortfolioSvcCommonParam(tmpAcctType, tmpAcct, builder));

                // FlatBuffers needs children to be built before their parents: strings and ColVals
                // first, then the vector, Row, Request and RootData. Finish comes last. Reordering
                // these calls produces an invalid buffer.
                var rowOffset = Row.CreateRow(builder, 0, Row.CreateAstColValVector(builder, offsets.ToArray()));
                var reqOffset = Request.CreateRequest(builder, builder.CreateString(CATSDLIAwaitAdapter.SvcTxnPlanGenLongOpen), rowOffset);
                Offset<RootData> rootDataOffset = RootData.CreateRootData(builder, TransData.Request, reqOffset.Value);

                builder.Finish(rootDataOffset.Value);

                // ToSizedArray copies only the written bytes. The same Base64 text is both decoded
                // for the log and sent, so the logged JSON matches what goes over the wire.
                string sReqFb = Convert.ToBase64String(builder.DataBuffer.ToSizedArray());
                string szJsonString = PortfolioServiceUtils.DecodeFlatbufferRequest(sReqFb);

                WCATSWPF.Helper.WHelper.AppendEventLog(WCATSWPF.Const.LogLevel.Info, $"Biz QueryMarginTxnPlanGenLongOpen {szJsonString}");

                var firstRet = await CATSUtilityAdapter.QueryFlatBuffer(CATSDLIAwaitAdapter.GetPortfolioServiceReqName(CATSDLIAwaitAdapter.SvcTxnPlanGenLongOpen), sReqFb, CATSBizManager.GetInstance(), 0);
                if (firstRet.nRetCode != 0)
                {
                    soRetInfo.nRetCode = firstRet.nRetCode;
                    soRetInfo.sErrorMsg = firstRet.sErrorMsg;

                    return soRetInfo;
                }

                // 1. 解析交易计划生成响应结果
                var firstRsp = wellavex.RootData.GetRootAsRootData(firstRet.retVal).StData<wellavex.Response>().Value;

                // Transport success (firstRet) and service success (IRetCode) are checked
                // separately. A non-zero value from either one ends the call before any rows are
                // read.
                if (firstRsp.IRetCode != 0)
                {
                    soRetInfo.nRetCode = firstRsp.IRetCode;
                    soRetInfo.sErrorMsg = firstRsp.SzErrInfo;

                    return soRetInfo;
                }

                for (int i = 0; i < firstRsp.AstOutputLength; ++i)
                {
                    var row = firstRsp.AstOutput(i).Value;
                    TradePlanItem loInfo = new TradePlanItem();

                    for (int j = 0; j < row.AstColValLength; ++j)
                    {
                        try
                        {
                            var kv = row.AstColVal(j).Value;
                            string szColName = kv.SzColName;
                            string szColValue = kv.SzColValue;

                            // Each column name is matched to a TradePlanItem property of the same
                            // name, and the raw string is assigned as is. A column with no such
                            // property is skipped by the null-conditional. A property that is not
                            // a string throws from SetValue, and that failure is caught just below
                            // for this one column only.
                            loInfo.GetType().GetProperty(szColName)?.SetValue(loInfo, szColValue);

                        }
                        catch (Exception ex)
                        {
                            // A bad column marks the whole call as failed (-1), but the loop goes
                            // on. The item is still added with the columns that did bind, so
                            // callers can get a non-zero nRetCode together with a partly filled
                            // list. A later bad column overwrites the message of an earlier one.
                            soRetInfo.nRetCode = -1;
                            soRetInfo.sErrorMsg = ex.Message;

                            WCATSWPF.Helper.WHelper.AppendEventLog(WCATSWPF.Const.LogLevel.Error, $"Biz QueryMarginTxnPlanGenLongOpen {soRetInfo.sErrorMsg}");
                        }
                    }
                    soRetInfo.retVal.Add(loInfo);
                }
            }
            catch (Exception ex)
            {
                // The full exception text goes to the log, while callers get only the message,
                // prefixed with "Exception: ", and -1.
                WCATSWPF.Helper.WHelper.AppendEventLog(WCATSWPF.Const.LogLevel.Error, "Biz QueryMarginTxnPlanGenLongOpen Exception: {0}", ex.ToString());

                soRetInfo.nRetCode = -1;
                soRetInfo.sErrorMsg = "Exception: " + ex.Message;
            }

            return soRetInfo;
        }

#if OTHER_VERSION // another version of QueryPlanGenLongCustomTrade: CATSDLIAwaitAdapter.ProductsAndPlans.cs builds it
        /// <summary>
        /// Builds a custom long trade plan. The five list parameters are comma-separated and
        /// positional: the n-th entry of each list describes the same trade, so all five need the
        /// same number of entries. They are passed through unsplit.
        /// </summary>
        public static async Task<CRetVal<List<TradePlanItem>>> QueryPlanGenLongCustomTrade(
            string acctType, string acct, string vacId,
            string scrCodeList, //交易计划中每一项交易的证券序列，用逗号分割
            string scrNameList, //交易计划中每一项交易的证券名称序列，用逗号分割
            string marketCodeList, //交易计划中每一项交易的交易市场序列，用逗号分割
            string amountList, //交易计划中每一项交易金额序列，用逗号分割
            string txnDrcList) //交易计划中每一项交易买卖方向序列，用逗号分割
        {
            CRetVal<List<TradePlanItem>> soRetInfo = new CRetVal<List<TradePlanItem>>
            {
                retVal = new List<TradePlanItem>()
            };

            try
            {
                var firstConvertRet = await AgreeMarginAutoHSCreditAcctTradeLoginMng.TranslateFastToHSAcct(acctType, acct);
                if (firstConvertRet.nRetCode != 0)
                {
                    soRetInfo.nRetCode = firstConvertRet.nRetCode;
                    soRetInfo.sErrorMsg = firstConvertRet.sErrorMsg;
                }
                string tmpAcctType = firstConvertRet.retVal.Item1;
                string tmpAcct = firstConvertRet.retVal.Item2;
                var builder = new FlatBufferBuilder(1024);

                var offsets = new List<Offset<ColVal>>();
                offsets.AddRange(new[] {
                    ColVal.CreateColVal(builder, builder.CreateString("finAcNo"), builder.CreateString(CATSDLIAwaitAdapter.GetFundAcct(tmpAcctType, tmpAcct) ?? "")),
                    ColVal.CreateColVal(builder, builder.CreateString("vacId"), builder.CreateString(vacId ?? "")),
                    ColVal.CreateColVal(builder, builder.CreateString("scrCodeList"), builder.CreateString(scrCodeList ?? "")),
                    ColVal.CreateColVal(builder, builder.CreateString("scrNameList"), builder.CreateString(scrNameList ?? "")),
                    ColVal.CreateColVal(builder, builder.CreateString("marketCodeList"), builder.CreateString(marketCodeList ?? "")),
                    ColVal.CreateColVal(builder, builder.CreateString("amountList"), builder.CreateString(amountList ?? "")),
                    ColVal.CreateColVal(builder, builder.CreateString("txnDrcList"), builder.CreateString(txnDrcList ?? ""))
                });

                // The shared columns are appended after the call's own columns, as in the
                // long-open request.
                offsets.AddRange(CATSDLIAwaitAdapter.SetPortfolioSvcCommonParam(tmpAcctType, tmpAcct, builder));

                var rowOffset = Row.CreateRow(builder, 0, Row.CreateAstColValVector(builder, offsets.ToArray()));
                var reqOffset = Request.CreateRequest(builder, builder.CreateString(CATSDLIAwaitAdapter.SvcTxnPlanGenLongCustomTrade), rowOffset);
                Offset<RootData> rootDataOffset = RootData.CreateRootData(builder, TransData.Request, reqOffset.Value);

                builder.Finish(rootDataOffset.Value);

                string sReqFb = Convert.ToBase64String(builder.DataBuffer.ToSizedArray());
                string szJsonString = PortfolioServiceUtils.DecodeFlatbufferRequest(sReqFb);

                WCATSWPF.Helper.WHelper.AppendEventLog(WCATSWPF.Const.LogLevel.Info, $"Biz QueryPlanGenLongCustomTrade {szJsonString}");

                var firstRet = await CATSUtilityAdapter.QueryFlatBuffer(CATSDLIAwaitAdapter.GetPortfolioServiceReqName(CATSDLIAwaitAdapter.SvcTxnPlanGenLongCustomTrade), sReqFb, CATSBizManager.GetInstance(), 0);
                if (firstRet.nRetCode != 0)
                {
                    soRetInfo.nRetCode = firstRet.nRetCode;
                    soRetInfo.sErrorMsg = firstRet.sErrorMsg;

                    return soRetInfo;
                }

                // 1. 解析交易计划生成响应结果
                var firstRsp = wellavex.RootData.GetRootAsRootData(firstRet.retVal).StData<wellavex.Response>().Value;

                if (firstRsp.IRetCode != 0)
                {
                    soRetInfo.nRetCode = firstRsp.IRetCode;
                    soRetInfo.sErrorMsg = firstRsp.SzErrInfo;

                    return soRetInfo;
                }

                for (int i = 0; i < firstRsp.AstOutputLength; ++i)
                {
                    var row = firstRsp.AstOutput(i).Value;
                    TradePlanItem loInfo = new TradePlanItem();

                    for (int j = 0; j < row.AstColValLength; ++j)
                    {
                        try
                        {
                            var kv = row.AstColVal(j).Value;
                            string szColName = kv.SzColName;
                            string szColValue = kv.SzColValue;

                            // Binding works as in the long-open query: columns are matched by
                            // name, unknown columns are ignored, and a failed assignment marks the
                            // result -1 but keeps the row.
                            loInfo.GetType().GetProperty(szColName)?.SetValue(loInfo, szColValue);

                        }
                        catch (Exception ex)
                        {
                            soRetInfo.nRetCode = -1;
                            soRetInfo.sErrorMsg = ex.Message;

                            WCATSWPF.Helper.WHelper.AppendEventLog(WCATSWPF.Const.LogLevel.Error, $"Biz QueryPlanGenLongCustomTrade {soRetInfo.sErrorMsg}");
                        }
                    }
                    soRetInfo.retVal.Add(loInfo);
                }
            }
            catch (Exception ex)
            {
                WCATSWPF.Helper.WHelper.AppendEventLog(WCATSWPF.Const.LogLevel.Error, "Biz QueryPlanGenLongCustomTrade Exception: {0}", ex.ToString());

                soRetInfo.nRetCode = -1;
                soRetInfo.sErrorMsg = "Exception: " + ex.Message;
            }

            return soRetInfo;
        }
#endif


        /// <summary>
        /// Sets a product's status through the service and returns only the code and message.
        /// retVal is never assigned here. Unlike the plan queries, this request carries no shared
        /// portfolio-service columns and is not logged.
        /// </summary>
        public static async Task<CRetVal<string>> SetProdByCustomerReq(string acctType, string acct, WCATSWPF.ViewModel.Strategy.PortfolioService.SetProdByCustomerReq req)
        {
            CRetVal<string> soRetInfo = new CRetVal<string>();
            try
            {
                var firstConvertRet = await AgreeMarginAutoHSCreditAcctTradeLoginMng.TranslateFastToHSAcct(acctType, acct);
                if (firstConvertRet.nRetCode != 0)
                {
                    soRetInfo.nRetCode = firstConvertRet.nRetCode;
                    soRetInfo.sErrorMsg = firstConvertRet.sErrorMsg;
                    return soRetInfo;
                }
                string tmpAcctType = firstConvertRet.retVal.Item1;
                string tmpAcct = firstConvertRet.retVal.Item2;

                var builder = new FlatBufferBuilder(1024);

                var offsets = new List<Offset<ColVal>>();
                // req is dereferenced directly. A null req throws, and the catch below turns that
                // into -1.
                offsets.AddRange(new[] {
                    ColVal.CreateColVal(builder, builder.CreateString("finAcNo"), builder.CreateString(CATSDLIAwaitAdapter.GetFundAcct(tmpAcctType, tmpAcct) ?? "")),
                    ColVal.CreateColVal(builder, builder.CreateString("vacId"), builder.CreateString(req.vacId ?? "")),
                    ColVal.CreateColVal(builder, builder.CreateString("status"), builder.CreateString(req.prodStatus ?? ""))
                });

                var rowOffset = Row.CreateRow(builder, 0, Row.CreateAstColValVector(builder, offsets.ToArray()));
                var reqOffset = Request.CreateRequest(builder, builder.CreateString(CATSDLIAwaitAdapter.SvcSetProdByCustomerReq), rowOffset);
                Offset<RootData> rootDataOffset = RootData.CreateRootData(builder, TransData.Request, reqOffset.Value);
                builder.Finish(rootDataOffset.Value);
                // The Base64 request is built inline here, so no decoded copy of it is logged.
                var firstRet = await CATSUtilityAdapter.QueryFlatBuffer(CATSDLIAwaitAdapter.GetPortfolioServiceReqName(CATSDLIAwaitAdapter.SvcSetProdByCustomerReq), Convert.ToBase64String(builder.DataBuffer.ToSizedArray()), CATSBizManager.GetInstance(), 0);
                if (firstRet.nRetCode != 0)
                {
                    soRetInfo.nRetCode = firstRet.nRetCode;
                    soRetInfo.sErrorMsg = firstRet.sErrorMsg;
                    return soRetInfo;
                }
                // 1. 解析响应结果
                var firstRsp = wellavex.RootData.GetRootAsRootData(firstRet.retVal).StData<wellavex.Response>().Value;
                // The service's own code and message are copied through unchanged. 0 is success,
                // matching the checks in the other calls.
                soRetInfo.nRetCode = firstRsp.IRetCode;
                soRetInfo.sErrorMsg = firstRsp.SzErrInfo;
            }
            catch (Exception ex)
            {
                soRetInfo.nRetCode = -1;
                soRetInfo.sErrorMsg = "Exception: " + ex.Message;
            }
            return soRetInfo;
        }


        /// <summary>
        /// Same flow as the long-open query, but a single targetAmt is sent in place of initAmount
        /// and initLever.
        /// </summary>
        public static async Task<CRetVal<List<TradePlanItem>>> QueryPlanGenLongUnfundedOpen(
            string acctType, string acct, string prodCode, string openMode,
            string openDir, string targetAmt,
            string vacName,
            string extendFlag)
        {
            CRetVal<List<TradePlanItem>> soRetInfo = new CRetVal<List<TradePlanItem>>
            {
                retVal = new List<TradePlanItem>()
            };

            try
            {
                var firstConvertRet = await AgreeMarginAutoHSCreditAcctTradeLoginMng.TranslateFastToHSAcct(acctType, acct);
                if (firstConvertRet.nRetCode != 0)
                {
                    soRetInfo.nRetCode = firstConvertRet.nRetCode;
                    soRetInfo.sErrorMsg = firstConvertRet.sErrorMsg;
                    return soRetInfo;
                }
                string tmpAcctType = firstConvertRet.retVal.Item1;
                string tmpAcct = firstConvertRet.retVal.Item2;
                var builder = new FlatBufferBuilder(1024);

                var offsets = new List<Offset<ColVal>>();
                offsets.AddRange(new[] {
                    ColVal.CreateColVal(builder, builder.CreateString("finAcNo"), builder.CreateString(CATSDLIAwaitAdapter.GetFundAcct(tmpAcctType, tmpAcct) ?? "")),
                    ColVal.CreateColVal(builder, builder.CreateString("prodCode"), builder.CreateString(prodCode ?? "")),
                    ColVal.CreateColVal(builder, builder.CreateString("openMode"), builder.CreateString(openMode ?? "")),
                    ColVal.CreateColVal(builder, builder.CreateString("openDir"), builder.CreateString(openDir ?? "")),
                    ColVal.CreateColVal(builder, builder.CreateString("targetAmt"), builder.CreateString(targetAmt ?? "")),
                    ColVal.CreateColVal(builder, builder.CreateString("vacName"), builder.CreateString(vacName ?? "")),
                    ColVal.CreateColVal(builder, builder.CreateString("extendFlag"), builder.CreateString(extendFlag ?? ""))
                });

                // The shared columns are appended after the call's own columns, as in the other
                // plan requests.
                offsets.AddRange(CATSDLIAwaitAdapter.SetPortfolioSvcCommonParam(tmpAcctType, tmpAcct, builder));

                var rowOffset = Row.CreateRow(builder, 0, Row.CreateAstColValVector(builder, offsets.ToArray()));
                var reqOffset = Request.CreateRequest(builder, builder.CreateString(CATSDLIAwaitAdapter.SvcTxnPlanGenLongUnfundedOpen), rowOffset);
                Offset<RootData> rootDataOffset = RootData.CreateRootData(builder, TransData.Request, reqOffset.Value);

                builder.Finish(rootDataOffset.Value);

                string sReqFb = Convert.ToBase64String(builder.DataBuffer.ToSizedArray());
                string szJsonString = PortfolioServiceUtils.DecodeFlatbufferRequest(sReqFb);

                WCATSWPF.Helper.WHelper.AppendEventLog(WCATSWPF.Const.LogLevel.Info, $"Biz QueryPlanGenLongUnfundedOpen {szJsonString}");

                var firstRet = await CATSUtilityAdapter.QueryFlatBuffer(CATSDLIAwaitAdapter.GetPortfolioServiceReqName(CATSDLIAwaitAdapter.SvcTxnPlanGenLongUnfundedOpen), sReqFb, CATSBizManager.GetInstance(), 0);
                if (firstRet.nRetCode != 0)
                {
                    soRetInfo.nRetCode = firstRet.nRetCode;
                    soRetInfo.sErrorMsg = firstRet.sErrorMsg;

                    return soRetInfo;
                }

                // 1. 解析交易计划生成响应结果
                var firstRsp = wellavex.RootData.GetRootAsRootData(firstRet.retVal).StData<wellavex.Response>().Value;

                if (firstRsp.IRetCode != 0)
                {
                    soRetInfo.nRetCode = firstRsp.IRetCode;
                    soRetInfo.sErrorMsg = firstRsp.SzErrInfo;

                    return soRetInfo;
                }

                for (int i = 0; i < firstRsp.AstOutputLength; ++i)
                {
                    var row = firstRsp.AstOutput(i).Value;
                    TradePlanItem loInfo = new TradePlanItem();

                    for (int j = 0; j < row.AstColValLength; ++j)
                    {
                        try
                        {
                            var kv = row.AstColVal(j).Value;
                            string szColName = kv.SzColName;
                            string szColValue = kv.SzColValue;

                            // Binding works as in the long-open query: columns are matched by
                            // name, unknown columns are ignored, and a failed assignment marks the
                            // result -1 but keeps the row.
                            loInfo.GetType().GetProperty(szColName)?.SetValue(loInfo, szColValue);

                        }
                        catch (Exception ex)
                        {
                            soRetInfo.nRetCode = -1;
                            soRetInfo.sErrorMsg = ex.Message;

                            WCATSWPF.Helper.WHelper.AppendEventLog(WCATSWPF.Const.LogLevel.Error, $"Biz QueryPlanGenLongUnfundedOpen {soRetInfo.sErrorMsg}");
                        }
                    }
                    soRetInfo.retVal.Add(loInfo);
                }
            }
            catch (Exception ex)
            {
                WCATSWPF.Helper.WHelper.AppendEventLog(WCATSWPF.Const.LogLevel.Error, "Biz QueryPlanGenLongUnfundedOpen Exception: {0}", ex.ToString());

                soRetInfo.nRetCode = -1;
                soRetInfo.sErrorMsg = "Exception: " + ex.Message;
            }

            return soRetInfo;
        }
    }
}
