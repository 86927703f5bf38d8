/*
 * Four asynchronous queries for margin-client holdings and task trades share one request and reply
 * flow, and errors come back as a code and message in CRetVal rather than as exceptions. Each
 * query first translates the caller's account pair through TranslateFastToHSAcct. It then encodes
 * a single FlatBuffer row of named string columns, sends it base64-encoded through
 * CATSUtilityAdapter.QueryFlatBuffer, and copies each reply row onto a new item by matching column
 * names to property names. The two history-holding and all-task-trade queries page through the
 * results, while the other two send one request. Every item is stamped with the caller's original
 * account pair, not the translated one.
 */
using System;
using System.Threading.Tasks;
using System.Security;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;
using CATSBizManager_CSharp;
using WCATSWPF.ViewModel.FinancingMargin;
using System.Net.Http;
using Google.FlatBuffers;
using zentevia;
using WCATSWPF.ViewModel.Strategy.PortfolioService;
using WCATSWPF.Helper;


namespace WCATSWPF.CATSAdapter
{
    using wellavex = zentevia;
    internal static partial class CATSDLIAwaitAdapter
    {

        /// <summary>
        /// WELLAVEX
        /// 查询客户持仓信息
        /// </summary>
        public static async Task<CRetVal<List<ClientHoldingItem>>> QueryMarginClientHolding(string acctType, string acct, string status)
        {
            // The list is created before any call, so callers get an empty, non-null list even
            // when an early return reports an error code.
            CRetVal<List<ClientHoldingItem>> ret = new CRetVal<List<ClientHoldingItem>>();
            ret.retVal = new List<ClientHoldingItem>();

            try
            {
                // The caller's pair is kept because the translated pair is only used to build the
                // request, and each returned item is stamped with these originals.
                string srcAcctType = acctType;
                string srcAcct = acct;
                // The translation yields a tuple whose Item1 is the account type and Item2 the
                // account used in the request; a nonzero code ends the query at once and its
                // message is passed through unchanged.
                var tradeAcctInfoRet = await AgreeMarginAutoHSCreditAcctTradeLoginMng.TranslateFastToHSAcct(acctType, acct);
                if (tradeAcctInfoRet.nRetCode != 0) { ret.nRetCode = tradeAcctInfoRet.nRetCode; ret.sErrorMsg = tradeAcctInfoRet.sErrorMsg; return ret; }
                acctType = tradeAcctInfoRet.retVal.Item1;
                acct = tradeAcctInfoRet.retVal.Item2;

                // Only page 1 of 200 rows is requested here; there is no loop, so no further pages
                // are asked for.
                int pageSize = 200;
                int pageNo = 1;
                // 1024 is only the builder's starting capacity; FlatBufferBuilder grows its buffer
                // when more space is needed.
                FlatBufferBuilder fbb = new FlatBufferBuilder(1024);
                List<Offset<ColVal>> astColVal = new List<Offset<ColVal>>();
                // Each parameter is a name/value ColVal with both sides sent as strings, so
                // numbers go through ToString and null inputs become empty strings. The
                // CreateString calls run as arguments before CreateColVal starts its table, which
                // FlatBuffers requires because objects cannot be built while a table is open.
                astColVal.AddRange(new Offset<ColVal>[] {
                                    ColVal.CreateColVal(fbb, fbb.CreateString("finAcNo"), fbb.CreateString(GetFundAcct(acctType, acct)??"")),
                                    ColVal.CreateColVal(fbb, fbb.CreateString("positionStatus"), fbb.CreateString(status??"")),
                                    ColVal.CreateColVal(fbb, fbb.CreateString("pageSize"), fbb.CreateString(pageSize.ToString())),
                                    ColVal.CreateColVal(fbb, fbb.CreateString("pageNo"), fbb.CreateString(pageNo.ToString())) });

                // The shared columns are written into this same builder, since offsets are
                // meaningful only inside the builder that produced them.
                astColVal.AddRange(SetPortfolioSvcCommonParam(acctType, acct, fbb));

                int rowNo = 0;
                // All parameters go into a single row numbered 0, and the vector is created only
                // after every ColVal is finished.
                var row = Row.CreateRow(fbb, rowNo, Row.CreateAstColValVector(fbb, astColVal.ToArray()));
                var req = Request.CreateRequest(fbb, fbb.CreateString(SvcClientHolding), row);
                // TransData.Request tags the union so the reader knows the payload type; Finish
                // must be the last builder step, after which the buffer holds the completed
                // message.
                var data = RootData.CreateRootData(fbb, TransData.Request, req.Value);
                fbb.Finish(data.Value);

                // ToSizedArray copies only the used part of the builder's array, because the data
                // sits at its end. Base64 then turns the binary message into text for the
                // string-based transport.
                var serialX = Convert.ToBase64String(fbb.DataBuffer.ToSizedArray());

                {
                    // The just-encoded request is decoded back into readable form only for the
                    // info log; this block does not change what is sent.
                    string originalCmd = PortfolioServiceUtils.DecodeFlatbufferRequest(serialX);
                    WHelper.AppendEventLog(Const.LogLevel.Info, $"Biz QueryMarginClientHolding {originalCmd}");
                }

                // The service name is passed as is here, whereas the other queries in this file
                // pass it through GetPortfolioServiceReqName. A transport failure returns before
                // the payload is parsed, so retVal is read only after a successful call.
                var dllRetObj = await CATSUtilityAdapter.QueryFlatBuffer(SvcClientHolding, serialX, CATSBizManager.GetInstance(), 0);
                if (dllRetObj.nRetCode != 0)
                {
                    ret.nRetCode = dllRetObj.nRetCode;
                    ret.sErrorMsg = dllRetObj.sErrorMsg;
                    return ret;
                }

                // The reply is read as a FlatBuffer RootData whose payload is a wellavex.Response. Its
                // AstOutput rows each become one item.
                var response = RootData.GetRootAsRootData(dllRetObj.retVal).StData<wellavex.Response>().Value;
                // This is a second, service-level code inside the reply; a nonzero value returns
                // IRetCode and SzErrInfo and reads no rows.
                if (response.IRetCode != 0)
                {
                    ret.nRetCode = response.IRetCode;
                    ret.sErrorMsg = response.SzErrInfo;
                    return ret;
                }

                for (int i = 0; i < response.AstOutputLength; i++)
                {
                    wellavex.Row oRow = response.AstOutput(i).Value;

                    var oRetItem = new ClientHoldingItem();
                    for (int j = 0; j < oRow.AstColValLength; ++j)
                    {
                        try
                        {
                            wellavex.ColVal oColVal = oRow.AstColVal(j).Value;
                            var key = oColVal.SzColName;
                            var val = oColVal.SzColValue;

                            // GetProperty matches public instance properties by exact,
                            // case-sensitive name, and columns with no matching property are
                            // skipped by the null-conditional call. SetValue always passes a
                            // string, so a matching property of another type throws and lands in
                            // the catch below.
                            oRetItem.GetType().GetProperty(key)?.SetValue(oRetItem, val);
                        }
                        catch (Exception ex)
                        {
                            // A failing column sets the whole result to -1 with the latest
                            // message, but mapping continues. The item is still added with its
                            // other fields, so callers can get rows together with an error code.
                            ret.nRetCode = -1;
                            ret.sErrorMsg = ex.Message;
                            WHelper.AppendEventLog(Const.LogLevel.Error, $"Biz QueryMarginClientHolding {ret.sErrorMsg}");
                        }
                    }
                    // These are assigned after mapping, so the caller's originals replace any
                    // same-named column from the reply.
                    oRetItem.acctType = srcAcctType;
                    oRetItem.acct = srcAcct;
                    ret.retVal.Add(oRetItem);
                }
            }
            catch (Exception ex)
            {
                // Any exception outside the column loop is logged in full and reported as -1; rows
                // already added stay in retVal.
                WHelper.AppendEventLog(Const.LogLevel.Error, $"Biz QueryMarginClientHolding Exception: {ex.ToString()}");
                ret.nRetCode = -1;
                ret.sErrorMsg = "Exception: " + ex.Message;
            }

            return ret;
        }

        /// <summary>
        /// WELLAVEX
        /// 查询客户持仓信息
        /// </summary>
        public static async Task<CRetVal<List<ClientHisHoldingItem>>> QueryMarginClientHisHolding(string acctType, string acct, string status)
        {
            // This follows the same flow as the current-holdings query, but it requests pages
            // until a short page arrives.
            CRetVal<List<ClientHisHoldingItem>> ret = new CRetVal<List<ClientHisHoldingItem>>();
            ret.retVal = new List<ClientHisHoldingItem>();

            try
            {
                string srcAcctType = acctType;
                string srcAcct = acct;
                var tradeAcctInfoRet = await AgreeMarginAutoHSCreditAcctTradeLoginMng.TranslateFastToHSAcct(acctType, acct);
                if (tradeAcctInfoRet.nRetCode != 0) { ret.nRetCode = tradeAcctInfoRet.nRetCode; ret.sErrorMsg = tradeAcctInfoRet.sErrorMsg; return ret; }
                acctType = tradeAcctInfoRet.retVal.Item1;
                acct = tradeAcctInfoRet.retVal.Item2;

                // BreakNum caps the loop at 1000 requests, which is 200,000 rows at 200 per page,
                // so a service that keeps returning full pages cannot keep the loop running
                // forever.
                int BreakNum = 1000;
                int pageSize = 200;
                int pageNo = 1;
                while (BreakNum-- > 0)
                {
                    // Each page gets a new builder, because a finished builder cannot take another
                    // root without being cleared.
                    FlatBufferBuilder fbb = new FlatBufferBuilder(1024);
                    List<Offset<ColVal>> astColVal = new List<Offset<ColVal>>();
                    // The filter column is named "status" here, not "positionStatus". The
                    // post-increment sends 1 on the first pass, 2 on the next, and so on.
                    astColVal.AddRange(new Offset<ColVal>[] {
                                    ColVal.CreateColVal(fbb, fbb.CreateString("finAcNo"), fbb.CreateString(GetFundAcct(acctType, acct)??"")),
                                    ColVal.CreateColVal(fbb, fbb.CreateString("status"), fbb.CreateString(status??"")),
                                    ColVal.CreateColVal(fbb, fbb.CreateString("pageSize"), fbb.CreateString(pageSize.ToString())),
                                    ColVal.CreateColVal(fbb, fbb.CreateString("pageNo"), fbb.CreateString((pageNo++).ToString())) });

                    astColVal.AddRange(SetPortfolioSvcCommonParam(acctType, acct, fbb));

                    int rowNo = 0;
                    var row = Row.CreateRow(fbb, rowNo, Row.CreateAstColValVector(fbb, astColVal.ToArray()));

                    var req = Request.CreateRequest(fbb, fbb.CreateString(SvcClientHisHolding), row);

                    var data = RootData.CreateRootData(fbb, TransData.Request, req.Value);
                    fbb.Finish(data.Value);

                    var serialX = Convert.ToBase64String(fbb.DataBuffer.ToSizedArray());

                    {
                        string originalCmd = PortfolioServiceUtils.DecodeFlatbufferRequest(serialX);
                        WHelper.AppendEventLog(Const.LogLevel.Info, $"Biz QueryMarginClientHisHolding {originalCmd}");
                    }
                    
                    // The transport call gets the name wrapped by GetPortfolioServiceReqName,
                    // while the request body still carries the bare SvcClientHisHolding.
                    var dllRetObj = await CATSUtilityAdapter.QueryFlatBuffer(GetPortfolioServiceReqName(SvcClientHisHolding), serialX, CATSBizManager.GetInstance(), 0);
                    if (dllRetObj.nRetCode != 0)
                    {
                        ret.nRetCode = dllRetObj.nRetCode;
                        ret.sErrorMsg = dllRetObj.sErrorMsg;
                        return ret;
                    }

                    var response = RootData.GetRootAsRootData(dllRetObj.retVal).StData<wellavex.Response>().Value;
                    if (response.IRetCode != 0)
                    {
                        ret.nRetCode = response.IRetCode;
                        ret.sErrorMsg = response.SzErrInfo;
                        return ret;
                    }

                    // records counts only the rows of this page and is checked after they are
                    // mapped.
                    int records = response.AstOutputLength;
                    for (int i = 0; i < response.AstOutputLength; i++)
                    {
                        wellavex.Row oRow = response.AstOutput(i).Value;

                        var oRetItem = new ClientHisHoldingItem();
                        for (int j = 0; j < oRow.AstColValLength; ++j)
                        {
                            try
                            {
                                wellavex.ColVal oColVal = oRow.AstColVal(j).Value;
                                var key = oColVal.SzColName;
                                var val = oColVal.SzColValue;

                                oRetItem.GetType().GetProperty(key)?.SetValue(oRetItem, val);
                            }
                            catch (Exception ex)
                            {
                                ret.nRetCode = -1;
                                ret.sErrorMsg = ex.Message;
                                WHelper.AppendEventLog(Const.LogLevel.Error, $"Biz QueryMarginClientHisHolding {ret.sErrorMsg}");
                            }
                        }
                        oRetItem.acctType = srcAcctType;
                        // History items keep the original account in finAcNo rather than acct.
                        oRetItem.finAcNo = srcAcct;
                        ret.retVal.Add(oRetItem);
                    }

                    // A page shorter than pageSize is taken as the last one. For example, 450 rows
                    // arrive as 200, 200 and 50, and the loop stops after the third request. With
                    // exactly 400 rows, a third request returns 0 rows, which also ends the loop.
                    if (records < pageSize) break;
                }
            }
            catch (Exception ex)
            {
                // Rows from pages read before the exception stay in the returned list.
                WHelper.AppendEventLog(Const.LogLevel.Error, "Biz QueryMarginClientHisHolding Exception: {0}", ex.ToString());
                ret.nRetCode = -1;
                ret.sErrorMsg = "Exception: " + ex.Message;
            }

            return ret;
        }

        /// <summary>
        /// WELLAVEX 查询客户委托订单
        /// </summary>
        public static async Task<CRetVal<List<ClientAllTaskTradeItem>>> QueryMarginClientAllTaskTrade(string acctType, string acct)
        {
            // This uses the same paged flow as the history-holdings query, but sends no status
            // filter: only the account and paging columns plus the shared parameters.
            CRetVal<List<ClientAllTaskTradeItem>> ret = new CRetVal<List<ClientAllTaskTradeItem>>();
            ret.retVal = new List<ClientAllTaskTradeItem>();

            try
            {
                string srcAcctType = acctType;
                string srcAcct = acct;
                var tradeAcctInfoRet = await AgreeMarginAutoHSCreditAcctTradeLoginMng.TranslateFastToHSAcct(acctType, acct);
                if (tradeAcctInfoRet.nRetCode != 0) { ret.nRetCode = tradeAcctInfoRet.nRetCode; ret.sErrorMsg = tradeAcctInfoRet.sErrorMsg; return ret; }
                acctType = tradeAcctInfoRet.retVal.Item1;
                acct = tradeAcctInfoRet.retVal.Item2;

                // The same 1000-request cap applies, with pages numbered from 1 by the
                // post-increment below.
                int BreakNum = 1000;
                int pageSize = 200;
                int pageNo = 1;
                while (BreakNum-- > 0)
                {
                    FlatBufferBuilder fbb = new FlatBufferBuilder(1024);
                    List<Offset<ColVal>> astColVal = new List<Offset<ColVal>>();
                    astColVal.AddRange(new Offset<ColVal>[] {
                                    ColVal.CreateColVal(fbb, fbb.CreateString("finAcNo"), fbb.CreateString(GetFundAcct(acctType, acct)??"")),
                                    ColVal.CreateColVal(fbb, fbb.CreateString("pageSize"), fbb.CreateString(pageSize.ToString())),
                                    ColVal.CreateColVal(fbb, fbb.CreateString("pageNo"), fbb.CreateString((pageNo++).ToString())) });

                    astColVal.AddRange(SetPortfolioSvcCommonParam(acctType, acct, fbb));

                    int rowNo = 0;
                    var row = Row.CreateRow(fbb, rowNo, Row.CreateAstColValVector(fbb, astColVal.ToArray()));
                    var req = Request.CreateRequest(fbb, fbb.CreateString(SvcClientAllTaskTrade), row);
                    var data = RootData.CreateRootData(fbb, TransData.Request, req.Value);
                    fbb.Finish(data.Value);


                    var serialX = Convert.ToBase64String(fbb.DataBuffer.ToSizedArray());

                    {
                        string originalCmd = PortfolioServiceUtils.DecodeFlatbufferRequest(serialX);
                        WHelper.AppendEventLog(Const.LogLevel.Info, $"Biz QueryMarginClientAllTaskTrade {originalCmd}");
                    }

                    // The name is wrapped the same way as in the history-holdings query, while the
                    // body names SvcClientAllTaskTrade.
                    var dllRetObj = await CATSUtilityAdapter.QueryFlatBuffer(GetPortfolioServiceReqName(SvcClientAllTaskTrade), serialX, CATSBizManager.GetInstance(), 0);
                    if (dllRetObj.nRetCode != 0)
                    {
                        ret.nRetCode = dllRetObj.nRetCode;
                        ret.sErrorMsg = dllRetObj.sErrorMsg;
                        return ret;
                    }

                    var response = RootData.GetRootAsRootData(dllRetObj.retVal).StData<wellavex.Response>().Value;
                    if (response.IRetCode != 0)
                    {
                        ret.nRetCode = response.IRetCode;
                        ret.sErrorMsg = response.SzErrInfo;
                        return ret;
                    }

                    int records = response.AstOutputLength;
                    for (int i = 0; i < response.AstOutputLength; i++)
                    {
                        wellavex.Row oRow = response.AstOutput(i).Value;

                        var oRetItem = new ClientAllTaskTradeItem();
                        for (int j = 0; j < oRow.AstColValLength; ++j)
                        {
                            try
                            {
                                wellavex.ColVal oColVal = oRow.AstColVal(j).Value;
                                var key = oColVal.SzColName;
                                var val = oColVal.SzColValue;

                                // Columns that match no ClientAllTaskTradeItem property are
                                // ignored, and a type mismatch on a matched property goes to the
                                // catch.
                                oRetItem.GetType().GetProperty(key)?.SetValue(oRetItem, val);
                            }
                            catch (Exception ex)
                            {
                                ret.nRetCode = -1;
                                ret.sErrorMsg = ex.Message;
                                WHelper.AppendEventLog(Const.LogLevel.Error, $"Biz QueryMarginClientAllTaskTrade {ret.sErrorMsg}");
                            }
                        }

                        // The caller's original pair overwrites anything the reply set in these
                        // two properties.
                        oRetItem.acctType = srcAcctType;
                        oRetItem.acct = srcAcct;
                        ret.retVal.Add(oRetItem);
                    }

                    // A short or empty page ends the loop; a full page of 200 leads to another
                    // request.
                    if (records < pageSize) break;
                }
            }
            catch (Exception ex)
            {
                WHelper.AppendEventLog(Const.LogLevel.Error, "Biz QueryMarginClientAllTaskTrade Exception: {0}", ex.ToString());
                ret.nRetCode = -1;
                ret.sErrorMsg = "Exception: " + ex.Message;
            }

            return ret;
        }

        /// <summary>
        /// WELLAVEX 查询客户委托订单
        /// </summary>
        public static async Task<CRetVal<List<TaskTradeItem>>> QueryMarginClientHisTaskTrade(string acctType, string acct, string jobId)
        {
            // This is a single request with no paging, filtered by jobId, and its rows are mapped
            // onto TaskTradeItem.
            CRetVal<List<TaskTradeItem>> ret = new CRetVal<List<TaskTradeItem>>();
            ret.retVal = new List<TaskTradeItem>();

            try
            {
                string srcAcctType = acctType;
                string srcAcct = acct;
                var tradeAcctInfoRet = await AgreeMarginAutoHSCreditAcctTradeLoginMng.TranslateFastToHSAcct(acctType, acct);
                if (tradeAcctInfoRet.nRetCode != 0) { ret.nRetCode = tradeAcctInfoRet.nRetCode; ret.sErrorMsg = tradeAcctInfoRet.sErrorMsg; return ret; }
                acctType = tradeAcctInfoRet.retVal.Item1;
                acct = tradeAcctInfoRet.retVal.Item2;

                FlatBufferBuilder fbb = new FlatBufferBuilder(1024);
                List<Offset<ColVal>> astColVal = new List<Offset<ColVal>>();
                // Only the account and jobId are sent, with no paging columns, so every row read
                // comes from this one reply; a null jobId is sent as an empty string.
                astColVal.AddRange(new Offset<ColVal>[] {
                                    ColVal.CreateColVal(fbb, fbb.CreateString("finAcNo"), fbb.CreateString(GetFundAcct(acctType, acct)??"")),
                                    ColVal.CreateColVal(fbb, fbb.CreateString("jobId"), fbb.CreateString(jobId??"")),
                                });

                astColVal.AddRange(SetPortfolioSvcCommonParam(acctType, acct, fbb));

                int rowNo = 0;
                var row = Row.CreateRow(fbb, rowNo, Row.CreateAstColValVector(fbb, astColVal.ToArray()));
                var req = Request.CreateRequest(fbb, fbb.CreateString(SvcClientHisTaskTrade), row);
                var data = RootData.CreateRootData(fbb, TransData.Request, req.Value);
                fbb.Finish(data.Value);


                var serialX = Convert.ToBase64String(fbb.DataBuffer.ToSizedArray());

                {
                    string originalCmd = PortfolioServiceUtils.DecodeFlatbufferRequest(serialX);
                    WHelper.AppendEventLog(Const.LogLevel.Info, $"Biz QueryMarginClientHisTaskTrade {originalCmd}");
                }

                // A transport error returns before the reply bytes are parsed, so retVal is read
                // only when the call succeeded.
                var dllRetObj = await CATSUtilityAdapter.QueryFlatBuffer(GetPortfolioServiceReqName(SvcClientHisTaskTrade), serialX, CATSBizManager.GetInstance(), 0);
                if (dllRetObj.nRetCode != 0)
                {
                    ret.nRetCode = dllRetObj.nRetCode;
                    ret.sErrorMsg = dllRetObj.sErrorMsg;
                    return ret;
                }

                var response = RootData.GetRootAsRootData(dllRetObj.retVal).StData<wellavex.Response>().Value;
                // A service-level error code returns SzErrInfo and no rows, even when the
                // transport call succeeded.
                if (response.IRetCode != 0)
                {
                    ret.nRetCode = response.IRetCode;
                    ret.sErrorMsg = response.SzErrInfo;
                    return ret;
                }

                for (int i = 0; i < response.AstOutputLength; i++)
                {
                    wellavex.Row oRow = response.AstOutput(i).Value;

                    var oRetItem = new TaskTradeItem();
                    for (int j = 0; j < oRow.AstColValLength; ++j)
                    {
                        try
                        {
                            wellavex.ColVal oColVal = oRow.AstColVal(j).Value;
                            var key = oColVal.SzColName;
                            var val = oColVal.SzColValue;

                            oRetItem.GetType().GetProperty(key)?.SetValue(oRetItem, val);
                        }
                        catch (Exception ex)
                        {
                            ret.nRetCode = -1;
                            ret.sErrorMsg = ex.Message;
                            WHelper.AppendEventLog(Const.LogLevel.Error, $"Biz QueryMarginClientHisTaskTrade {ret.sErrorMsg}");
                        }
                    }

                    // These are set after mapping, so the caller's account pair wins over any
                    // same-named column in the reply.
                    oRetItem.acctType = srcAcctType;
                    oRetItem.acct = srcAcct;
                    ret.retVal.Add(oRetItem);
                }
            }
            catch (Exception ex)
            {
                // An exception is logged with its full text, and the partly filled list is
                // returned with code -1.
                WHelper.AppendEventLog(Const.LogLevel.Error, "Biz QueryMarginClientHisTaskTrade Exception: {0}", ex.ToString());
                ret.nRetCode = -1;
                ret.sErrorMsg = "Exception: " + ex.Message;
            }

            return ret;
        }
    }
}
