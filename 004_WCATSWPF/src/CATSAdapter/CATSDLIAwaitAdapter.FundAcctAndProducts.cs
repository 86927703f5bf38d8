/*
 * Builds margin-account queries for a portfolio service, sends them and turns the replies into
 * view-model items. Each public method follows the same path. It keeps the caller's account type
 * and account, then translates them through TranslateFastToHSAcct. It encodes the parameters as
 * one FlatBuffers RootData request, sends it Base64-encoded through
 * CATSUtilityAdapter.QueryFlatBuffer, and copies each returned column onto a same-named property
 * of a new item by reflection. Errors come back in the returned CRetVal as a nonzero nRetCode with
 * sErrorMsg, not as thrown exceptions; the translation result, the transport result and the
 * service's IRetCode are checked in that order.
 */
using CATSBizManager_CSharp;
using zentevia;
using Google.FlatBuffers;
using FlatBuffers = Google.FlatBuffers;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel;
using WCATSWPF.ViewModel.FinancingMargin;
using WCATSWPF.ViewModel.Strategy.PortfolioService;
using static CATSBizManager_CSharp.CATSBizManager;

namespace WCATSWPF.CATSAdapter
{
    internal static partial class CATSDLIAwaitAdapter
    {
        /// <summary>
        /// 客户任务需要的相关参数
        /// </summary>
        public static async Task<CRetVal<List<TaskTradeItem>>> QueryMarginClientTaskTrade(string acctType, string acct, string jobId)
        {
            // Returns one TaskTradeItem per output row for the given job id. The list is created
            // up front, so every error path hands back an empty or partly filled list, never null.
            CRetVal<List<TaskTradeItem>> retVal = new CRetVal<List<TaskTradeItem>>();
            retVal.retVal = new List<TaskTradeItem>();
            try
            {
                // The caller's values are kept because acctType and acct are overwritten by the
                // translated pair below, while the returned items must carry what the caller
                // passed in.
                string acctTypeTemp = acctType;
                string acctTemp = acct;
                // A failed translation stops the query before any request is built, and its code
                // and message are passed through unchanged.
                CRetVal<Tuple<string, string>> acctRet = await AgreeMarginAutoHSCreditAcctTradeLoginMng.TranslateFastToHSAcct(acctType, acct);
                if (acctRet.nRetCode != 0)
                {
                    retVal.nRetCode = acctRet.nRetCode;
                    retVal.sErrorMsg = acctRet.sErrorMsg;
                    return retVal;
                }
                acctType = acctRet.retVal.Item1;
                acct = acctRet.retVal.Item2;

                // FlatBuffers builds back to front, so every string and nested object must exist
                // before the table that points to it; the argument expressions inside each
                // CreateColVal run before it, which keeps that order. 1024 is only the starting
                // capacity of the buffer.
                var builder = new FlatBuffers.FlatBufferBuilder(1024);
                List<Offset<ColVal>> astColVal = new List<Offset<ColVal>>();

                // A null jobId, or a null result from GetFundAcct, is sent as an empty string
                // rather than leaving the column out.
                astColVal.AddRange(new Offset<ColVal>[] {
                    ColVal.CreateColVal(builder, builder.CreateString("finAcNo"), builder.CreateString(GetFundAcct(acctType,acct)??"")),
                    ColVal.CreateColVal(builder, builder.CreateString("jobId"), builder.CreateString(jobId??"")),
                }); 

                // The common portfolio-service columns from SetPortfolioSvcCommonParam follow the
                // task columns in the same row; they are created with this same builder, since
                // offsets are only meaningful inside the buffer that made them.
                astColVal.AddRange(SetPortfolioSvcCommonParam(acctType, acct, builder));

                int index = 0;
                // The request carries a single Row with index 0 whose column vector is the list
                // gathered above.
                var resrow = Row.CreateRow(builder, index, Row.CreateAstColValVector(builder, astColVal.ToArray()));
                var req = Request.CreateRequest(builder, builder.CreateString(SvcClientTaskTrade), resrow);
                var root = RootData.CreateRootData(builder, TransData.Request, req.Value);

                // Finish must come before ToSizedArray, which copies out only the used part of the
                // buffer; the Base64 form of that copy is what the service call takes.
                builder.Finish(root.Value);
                byte[] bytes = builder.DataBuffer.ToSizedArray();
                string reqData = Convert.ToBase64String(bytes);
                // The decoded text is used only for the info log.
                var decodeStr = PortfolioServiceUtils.DecodeFlatbufferRequest(reqData);
                WHelper.AppendEventLog(LogLevel.Info, $"Biz QueryMarginClientTaskTrade " + decodeStr);

                // The service constant goes into the request body and, through
                // GetPortfolioServiceReqName, into the request name; a nonzero transport code is
                // returned as is.
                CRetVal<FlatBuffers.ByteBuffer> bizRetData = await CATSUtilityAdapter.QueryFlatBuffer(GetPortfolioServiceReqName(SvcClientTaskTrade), reqData, GetInstance());
                if (bizRetData.nRetCode != 0)
                {
                    retVal.nRetCode = bizRetData.nRetCode;
                    retVal.sErrorMsg = bizRetData.sErrorMsg;
                    return retVal;
                }
                // The reply is read in place from the returned ByteBuffer; StData<Response>() is
                // taken to be present, so a reply without it throws and ends in the outer catch.
                var objRootData = RootData.GetRootAsRootData(bizRetData.retVal);
                var res = objRootData.StData<Response>().Value;
                //根据返回数据进行页面填充操作
                if (res.IRetCode != 0)
                {
                    retVal.nRetCode = res.IRetCode;
                    retVal.sErrorMsg = res.SzErrInfo;
                    return retVal;
                }

                // Each output row becomes one item; a column whose name matches a public property
                // fills it, and a column with no match is skipped because GetProperty returns null
                // and the ?. stops the call.
                for (int i = 0; i < res.AstOutputLength; i++)
                {
                    var rows = res.AstOutput(i).Value;
                    TaskTradeItem item = new TaskTradeItem();
                    for (int j = 0; j < rows.AstColValLength; j++)
                    {
                        try
                        {
                            var data = rows.AstColVal(j).Value;
                            string colName = data.SzColName;
                            string colValue = data.SzColValue;
                            // GetProperty matches the name exactly, including case, and SetValue
                            // receives a string, so a matching property of another type throws;
                            // the catch below records it while the remaining columns are still
                            // copied.
                            item.GetType().GetProperty(colName)?.SetValue(item, colValue);
                        }
                        catch (Exception ex)
                        {
                            // The item is still added after this, so a result can hold both
                            // nRetCode -1 and items; a later failing column overwrites an earlier
                            // message.
                            retVal.nRetCode = -1;
                            retVal.sErrorMsg = ex.Message;
                            WHelper.AppendEventLog(LogLevel.Error, $"Biz QueryMarginClientTaskTrade " + retVal.sErrorMsg);
                        }
                    }
                    // Set after the column copy, so the caller's values win over any acctType or
                    // acct columns in the reply.
                    item.acctType = acctTypeTemp;
                    item.acct = acctTemp;
                    retVal.retVal.Add(item);
                }
            }
            catch (Exception ex)
            {
                // Any exception, from translation, encoding or decoding, ends here with -1; rows
                // already added stay in the list.
                WHelper.AppendEventLog(LogLevel.Error, $"Biz QueryMarginClientTaskTrade Exception: {{0}}", ex.ToString());
                retVal.nRetCode = -1;
                retVal.sErrorMsg = $"Exception: " + ex.Message;
            }
            return retVal;
        }

        /// <summary>
        /// Fetches fund account details for one account and returns a single item. It sends a
        /// password and operator station in place of the common service columns, and records an
        /// account mapping from the reply.
        /// </summary>
        public static async Task<CRetVal<FundAcctInfoItem>> QueryMarginFundAcctInfo(string acctType, string acct)
        {
            CRetVal<FundAcctInfoItem> retVal = new CRetVal<FundAcctInfoItem>();
            retVal.retVal = new FundAcctInfoItem();
            try
            {
                // Kept because the parameters are replaced by the translated pair, while the
                // mapping key and the returned item use the caller's values.
                string acctTemp = acct;
                string acctTypeTemp = acctType;
                CRetVal<Tuple<string, string>> acctRet = await AgreeMarginAutoHSCreditAcctTradeLoginMng.TranslateFastToHSAcct(acctType, acct);
                if (acctRet.nRetCode != 0)
                {
                    retVal.nRetCode = acctRet.nRetCode;
                    retVal.sErrorMsg = acctRet.sErrorMsg;
                    return retVal;
                }
                acctType = acctRet.retVal.Item1;
                acct = acctRet.retVal.Item2;

                string password = string.Empty;
                // The sub-account password for the current CATS account and the translated account
                // comes back through ref and is passed through GetPwdByServiceAESKey before it
                // goes into the request.
                GetInstance().GetCatsAcctManager().GetSubAccPwd(CATSAccountInfoAdapter.GetCATSAccountInfo().CatsAccount, acctType, acct, ref password);
                password = GetPwdByServiceAESKey(password);

                var builder = new FlatBuffers.FlatBufferBuilder(1024);

                string finAcNo = acct;
                string clientNo = string.Empty;

                // For an A5 credit account type the translated account is sent as clientNo with
                // finAcNo empty; for any other type it is sent as finAcNo with clientNo empty, so
                // exactly one of the two carries the account.
                if (WHelper.IsA5CreditAcct(acctType))
                {
                    finAcNo = string.Empty;
                    clientNo = acct;
                }

                // A fixed array is enough here because no common columns are appended.
                var astColVal = new Offset<ColVal>[] {
                    ColVal.CreateColVal(builder, builder.CreateString("finAcNo"), builder.CreateString(finAcNo??"")),
                    ColVal.CreateColVal(builder, builder.CreateString("clientNo"), builder.CreateString(clientNo??"")),
                    ColVal.CreateColVal(builder, builder.CreateString("password"), builder.CreateString(password??"")),
                    ColVal.CreateColVal(builder, builder.CreateString("opStation"),builder.CreateString(WHelper.GetOpStation()))
                };

                int index = 0;
                var resrow = Row.CreateRow(builder, index, Row.CreateAstColValVector(builder, astColVal));
                var req = Request.CreateRequest(builder, builder.CreateString(SvcFundAcctInfo), resrow);
                var root = RootData.CreateRootData(builder, TransData.Request, req.Value);

                builder.Finish(root.Value);
                byte[] bytes = builder.DataBuffer.ToSizedArray();
                string reqData = Convert.ToBase64String(bytes);
                var decodeStr = PortfolioServiceUtils.DecodeFlatbufferRequest(reqData);
                WHelper.AppendEventLog(LogLevel.Info, $"Biz QueryMarginFundAcctInfo " + decodeStr);

                CRetVal<FlatBuffers.ByteBuffer> bizRetData = await CATSUtilityAdapter.QueryFlatBuffer(GetPortfolioServiceReqName(SvcFundAcctInfo), reqData, GetInstance());
                // Nested checks replace the early returns used elsewhere; the order is the same,
                // transport code first, then the service's IRetCode.
                if (bizRetData.nRetCode == 0)
                {
                    var objRootData = RootData.GetRootAsRootData(bizRetData.retVal);
                    var res = objRootData.StData<Response>().Value;
                    //根据返回数据进行页面填充操作
                    if (res.IRetCode == 0)
                    {
                        // Every row replaces retVal.retVal, so when several rows come back the
                        // last one is returned; with no rows the empty item created at the start
                        // comes back with acct and acctType unset.
                        for (int i = 0; i < res.AstOutputLength; i++)
                        {
                            var rows = res.AstOutput(i).Value;
                            FundAcctInfoItem item = new FundAcctInfoItem();
                            // There is no per-column try here, so a property type mismatch ends
                            // the whole query in the outer catch with -1.
                            for (int j = 0; j < rows.AstColValLength; j++)
                            {

                                var data = rows.AstColVal(j).Value;
                                string colName = data.SzColName;
                                string colValue = data.SzColValue;
                                item.GetType().GetProperty(colName)?.SetValue(item, colValue);
                            }
                            // The mapping key joins the original account type and account, e.g.
                            // type "X" and account "123" give "X123"; the A5 check here uses the
                            // original type, and for an A5 credit account the reply's finAcNo is
                            // stored, otherwise its clientNo.
                            if (WHelper.IsA5CreditAcct(acctTypeTemp))
                            {
                                AddA5FundAcct(acctTypeTemp + acctTemp, item.finAcNo);
                            }
                            else
                            {
                                AddA5FundAcct(acctTypeTemp + acctTemp, item.clientNo);
                            }
                            item.acct = acctTemp;
                            item.acctType = acctTypeTemp;
                            retVal.retVal = item;
                        }
                    }
                    else
                    {
                        // The service answered but reported an error; its code and text are
                        // returned with the empty item.
                        retVal.nRetCode = res.IRetCode;
                        retVal.sErrorMsg = res.SzErrInfo;
                    }
                }
                else
                {
                    retVal.nRetCode = bizRetData.nRetCode;
                    retVal.sErrorMsg = bizRetData.sErrorMsg;
                }

            }
            catch (Exception ex)
            {
                // Any exception ends here with -1 and whatever item was set before it.
                WHelper.AppendEventLog(LogLevel.Error, $"Biz QueryMarginFundAcctInfo Exception: {{0}}", ex.ToString());
                retVal.nRetCode = -1;
                retVal.sErrorMsg = $"Exception: " + ex.Message;
            }
            return retVal;
        }

        /// <summary>
        /// Queries products for an account, narrowed by prodCode when one is given, and returns one
        /// ProductItem per output row.
        /// </summary>
        public static async Task<CRetVal<List<ProductItem>>> QueryProduct(string acctType, string acct, string prodCode)
        {
            CRetVal<List<ProductItem>> retVal = new CRetVal<List<ProductItem>>();
            retVal.retVal = new List<ProductItem>();
            try
            {
                string acctTemp = acct;
                string acctTypeTemp = acctType;
                CRetVal<Tuple<string, string>> acctRet = await AgreeMarginAutoHSCreditAcctTradeLoginMng.TranslateFastToHSAcct(acctType, acct);
                if (acctRet.nRetCode != 0)
                {
                    retVal.nRetCode = acctRet.nRetCode;
                    retVal.sErrorMsg = acctRet.sErrorMsg;
                    return retVal;
                }
                acctType = acctRet.retVal.Item1;
                acct = acctRet.retVal.Item2;

                var builder = new FlatBuffers.FlatBufferBuilder(1024);
                List<Offset<ColVal>> astColVal = new List<Offset<ColVal>>();
                // A null fund account or prodCode is sent as an empty string.
                astColVal.AddRange(new Offset<ColVal>[] {
                    ColVal.CreateColVal(builder, builder.CreateString("finAcNo"), builder.CreateString(GetFundAcct(acctType, acct)??"")),
                    ColVal.CreateColVal(builder,builder.CreateString("prodCode"),builder.CreateString(prodCode??""))
                });

                astColVal.AddRange(SetPortfolioSvcCommonParam(acctType, acct, builder));

                // A second row carries only a reqType column with a fixed text value.
                var astColVal2 = new Offset<ColVal>[] {
                    ColVal.CreateColVal(builder, builder.CreateString("reqType"), builder.CreateString("产品总数"))
                };
                int index = 0;

                // Both rows use index 0 and are handed to CreateRequest in this order, the account
                // row first.
                var resrow = Row.CreateRow(builder, index, Row.CreateAstColValVector(builder, astColVal.ToArray()));
                Offset<Row>[] ast = new Offset<Row>[]
                {
                    resrow,
                    Row.CreateRow(builder,index, Row.CreateAstColValVector(builder, astColVal2) )
                };

                var req = Request.CreateRequest(builder, builder.CreateString(SvcProduct), ast[0], ast[1]);
                var root = RootData.CreateRootData(builder, TransData.Request, req.Value);

                builder.Finish(root.Value);
                byte[] bytes = builder.DataBuffer.ToSizedArray();
                string reqData = Convert.ToBase64String(bytes);

                var decodeStr = PortfolioServiceUtils.DecodeFlatbufferRequest(reqData);
                WHelper.AppendEventLog(LogLevel.Info, $"Biz QueryMargin Product " + decodeStr);
                CRetVal<FlatBuffers.ByteBuffer> bizRetData = await CATSUtilityAdapter.QueryFlatBuffer(GetPortfolioServiceReqName(SvcProduct), reqData, GetInstance());
                if (bizRetData.nRetCode != 0)
                {
                    retVal.nRetCode = bizRetData.nRetCode;
                    retVal.sErrorMsg = bizRetData.sErrorMsg;
                    return retVal;
                }
                var objRootData = RootData.GetRootAsRootData(bizRetData.retVal);
                var res = objRootData.StData<Response>().Value;
                //根据返回数据进行页面填充操作
                if (res.IRetCode != 0)
                {
                    retVal.nRetCode = res.IRetCode;
                    retVal.sErrorMsg = res.SzErrInfo;
                    return retVal;
                }
                for (int i = 0; i < res.AstOutputLength; i++)
                {
                    var rows = res.AstOutput(i).Value;
                    ProductItem item = new ProductItem();
                    // Column copy and error handling match the task query: a failed column sets -1
                    // and the item is still added.
                    for (int j = 0; j < rows.AstColValLength; j++)
                    {
                        try
                        {

                            var data = rows.AstColVal(j).Value;
                            string colName = data.SzColName;
                            string colValue = data.SzColValue;
                            item.GetType().GetProperty(colName)?.SetValue(item, colValue);
                        }
                        catch (Exception ex)
                        {
                            retVal.nRetCode = -1;
                            retVal.sErrorMsg = ex.Message;
                            WHelper.AppendEventLog(LogLevel.Error, $"Biz QueryMargin Product " + retVal.sErrorMsg);
                        }
                    }
                    // Unlike the other list queries, items here are tagged with the translated
                    // account type and account from acctRet, not the caller's values.
                    item.acctType = acctRet.retVal.Item1;
                    item.acct = acctRet.retVal.Item2;
                    retVal.retVal.Add(item);
                }
                acctType = acctTypeTemp;
                acct = acctTemp;
            }
            catch (Exception ex)
            {
                // Any exception ends here with -1; items added before it remain in the list.
                WHelper.AppendEventLog(LogLevel.Error, $"Biz QueryMargin Product Exception: {{0}}", ex.ToString());
                retVal.nRetCode = -1;
                retVal.sErrorMsg = $"Exception: " + ex.Message;
            }
            return retVal;
        }



        /// <summary>
        /// Pages through historical client jobs between startDate and endDate, filtered by
        /// prodCode, vacId and jobStatus, and returns the rows of all pages in one list. The
        /// parameters start with acct and then acctType, the reverse of the other methods here.
        /// </summary>
        public static async Task<CRetVal<List<ClientJobItrem>>> QueryMarginHisClientJob(string acct, string acctType, string startDate, string endDate,
            string prodCode, string vacId, string jobStatus)
        {
            CRetVal<List<ClientJobItrem>> retVal = new CRetVal<List<ClientJobItrem>>();
            retVal.retVal = new List<ClientJobItrem>();
            try
            {
                string acctTemp = acct;
                string acctTypeTemp = acctType;
                CRetVal<Tuple<string, string>> acctRet = await AgreeMarginAutoHSCreditAcctTradeLoginMng.TranslateFastToHSAcct(acctType, acct);
                if (acctRet.nRetCode != 0)
                {
                    retVal.nRetCode = acctRet.nRetCode;
                    retVal.sErrorMsg = acctRet.sErrorMsg;
                    return retVal;
                }
                acctType = acctRet.retVal.Item1;
                acct = acctRet.retVal.Item2;

                int pageSize = 1000;
                // pageCount, 200, is both the value sent in the request's pageSize column and the
                // row count that marks a full page; pageNo starts at 1 and is post-incremented as
                // each request is built.
                int pageCount = 200;
                int pageNo = 1;
                // The loop ends only when a page comes back with fewer than 200 rows or an error
                // returns. For example, 450 matching jobs give pages 1 and 2 with 200 rows each
                // and page 3 with 50, which stops after 450 items; exactly 400 jobs need a third
                // request that returns 0 rows.
                while (true)
                {
                    pageSize -= 1;

                    // Each page gets a fresh builder because each request is a separate finished
                    // buffer.
                    var builder = new FlatBuffers.FlatBufferBuilder(1024);
                    List<Offset<ColVal>> astColVal = new List<Offset<ColVal>>();

                    astColVal.AddRange(new Offset<ColVal>[] {
                        ColVal.CreateColVal(builder, builder.CreateString("finAcNo"), builder.CreateString(GetFundAcct(acctType,acct)??"")),
                        ColVal.CreateColVal(builder, builder.CreateString("beginDate"), builder.CreateString(startDate??"")),
                        ColVal.CreateColVal(builder, builder.CreateString("endDate"), builder.CreateString(endDate??"")),
                        ColVal.CreateColVal(builder, builder.CreateString("prodCode"), builder.CreateString(prodCode??"")),
                        ColVal.CreateColVal(builder, builder.CreateString("vacId"), builder.CreateString(vacId??"")),
                        ColVal.CreateColVal(builder, builder.CreateString("jobStatus"), builder.CreateString(jobStatus??"")),
                        ColVal.CreateColVal(builder, builder.CreateString("pageSize"), builder.CreateString(pageCount+"")),
                        ColVal.CreateColVal(builder, builder.CreateString("pageNo"), builder.CreateString((pageNo++)+"")),
                    });

                    astColVal.AddRange(SetPortfolioSvcCommonParam(acctType, acct, builder));

                    int index = 0;
                    var resrow = Row.CreateRow(builder, index, Row.CreateAstColValVector(builder, astColVal.ToArray()));
                    var req = Request.CreateRequest(builder, builder.CreateString(SvcClientHisJob), resrow);
                    var root = RootData.CreateRootData(builder, TransData.Request, req.Value);

                    builder.Finish(root.Value);
                    byte[] bytes = builder.DataBuffer.ToSizedArray();
                    string reqData = Convert.ToBase64String(bytes);
                    var decodeStr = PortfolioServiceUtils.DecodeFlatbufferRequest(reqData);
                    WHelper.AppendEventLog(LogLevel.Info, $"Biz QueryMarginHisClientJob " + decodeStr);

                    // A failure on any page returns at once; items from earlier pages stay in
                    // retVal.retVal alongside the error code.
                    CRetVal<FlatBuffers.ByteBuffer> bizRetData = await CATSUtilityAdapter.QueryFlatBuffer(GetPortfolioServiceReqName(SvcClientHisJob), reqData, GetInstance());
                    if (bizRetData.nRetCode != 0)
                    {
                        retVal.nRetCode = bizRetData.nRetCode;
                        retVal.sErrorMsg = bizRetData.sErrorMsg;
                        return retVal;
                    }
                    var objRootData = RootData.GetRootAsRootData(bizRetData.retVal);
                    var res = objRootData.StData<Response>().Value;
                    //根据返回数据进行页面填充操作
                    if (res.IRetCode != 0)
                    {
                        retVal.nRetCode = res.IRetCode;
                        retVal.sErrorMsg = res.SzErrInfo;
                        return retVal;
                    }

                    // The row count of this page is taken before conversion and compared with
                    // pageCount after it.
                    int rowCount = res.AstOutputLength;
                    for (int i = 0; i < res.AstOutputLength; i++)
                    {
                        var rows = res.AstOutput(i).Value;
                        ClientJobItrem item = new ClientJobItrem();
                        for (int j = 0; j < rows.AstColValLength; j++)
                        {
                            try
                            {
                                var data = rows.AstColVal(j).Value;
                                string colName = data.SzColName;
                                string colValue = data.SzColValue;
                                item.GetType().GetProperty(colName)?.SetValue(item, colValue);
                            }
                            catch (Exception ex)
                            {
                                retVal.nRetCode = -1;
                                retVal.sErrorMsg = ex.Message;
                                WHelper.AppendEventLog(LogLevel.Error, $"Biz QueryMarginHisClientJob " + retVal.sErrorMsg);
                            }
                        }
                        // Items carry the caller's original account type and account, not the
                        // translated ones.
                        item.acctType = acctTypeTemp;
                        item.acct = acctTemp;
                        retVal.retVal.Add(item);
                    }
                    if (rowCount < pageCount)
                    {
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception on any page ends the paging here with -1 and keeps the items
                // collected so far.
                WHelper.AppendEventLog(LogLevel.Error, $"Biz QueryMarginHisClientJob Exception: {{0}}", ex.ToString());
                retVal.nRetCode = -1;
                retVal.sErrorMsg = $"Exception: " + ex.Message;
            }
            return retVal;
        }
    }

}
