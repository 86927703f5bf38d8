using CATSBizManager_CSharp;
using zentevia;
using Google.FlatBuffers;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Policy;
using System.Threading.Tasks;

namespace WCATSWPF.CATSAdapter
{
    using wellavex = zentevia;
    internal static partial class CATSDLIAwaitAdapter
    {
        
#if OTHER_VERSION // another version of QueryMarginClientHolding: CATSDLIAwaitAdapter.HoldingsAndTaskTrades.cs builds it
        /// <summary>
        /// Query client holding list. 
        /// </summary>
        /// <param name="acctType">Agrees margin account type.</param>
        /// <param name="acct">Agrees margin account no.</param>
        /// <param name="status">Query hold record status.</param>
        /// <returns></returns>
        public static async Task<CRetVal<List<WCATSWPF.ViewModel.Strategy.PortfolioService.ClientHoldingItem>>> QueryMarginClientHolding(string acctType, string acct, string status)
        {
            // The list is created up front, so callers get an empty list rather than null on every
            // failure path.
            CRetVal<List<WCATSWPF.ViewModel.Strategy.PortfolioService.ClientHoldingItem>> retVal = new CRetVal<List<WCATSWPF.ViewModel.Strategy.PortfolioService.ClientHoldingItem>>()
            {
                retVal = new List<WCATSWPF.ViewModel.Strategy.PortfolioService.ClientHoldingItem>()
            };

            try
            {
                // The caller's account pair is saved before translation overwrites the parameters.
                string __account_type__ = acctType;
                string __account__ = acct;

                CRetVal<Tuple<string, string>> retTup = 
                    await ViewModel.FinancingMargin.AgreeMarginAutoHSCreditAcctTradeLoginMng.TranslateFastToHSAcct(acctType, acct);
                if (retTup.nRetCode != 0)
                {
                    retVal.nRetCode = retTup.nRetCode;
                    retVal.sErrorMsg = retTup.sErrorMsg;
                    return retVal;
                }
                // From here on, acctType and acct hold the translated back-office pair. The
                // caller's originals were saved just above so they can be stamped onto each result
                // item.
                acctType = retTup.retVal.Item1;
                acct = retTup.retVal.Item2;

                // FlatBuffers builds child objects before their parent. Strings come first, then
                // ColVal, then the vector and Row, then Request and RootData. Finish is called
                // last. Offsets are only valid inside this builder.
                FlatBufferBuilder bufferBuilder = new FlatBufferBuilder(1024);
                List<Offset<ColVal>> aryColVal = new List<Offset<ColVal>>();

                aryColVal.AddRange(new Offset<ColVal>[]{
                    /* No　１　　ColName：finAcNo　　ColLabel：金融账户号　　Desc：金融账户号 */
                    ColVal.CreateColVal(bufferBuilder, bufferBuilder.CreateString("finAcNo"), 
                        bufferBuilder.CreateString(GetFundAcct(acctType, acct) ?? "")),
                    /* No　２　　ColName：status　　ColLabel：状态　　Desc：状态 */
                    ColVal.CreateColVal(bufferBuilder, bufferBuilder.CreateString("status"), 
                        bufferBuilder.CreateString(status ?? "")),
                });   

                // The shared service parameters are appended after the query-specific columns, in
                // the same row.
                aryColVal.AddRange(SetPortfolioSvcCommonParam(acctType, acct, bufferBuilder));

                int rIndex = 0;
                // The request always carries exactly one input row, at index 0.
                Offset<Row> rowOffset = Row.CreateRow(bufferBuilder, rIndex, Row.CreateAstColValVector(bufferBuilder, aryColVal.ToArray()));
                Offset<Request> reqOffset = Request.CreateRequest(bufferBuilder, bufferBuilder.CreateString(CATSDLIAwaitAdapter.SvcClientHolding), rowOffset);
                Offset<RootData> rootDataOffset = RootData.CreateRootData(bufferBuilder, TransData.Request, reqOffset.Value);
                bufferBuilder.Finish(rootDataOffset.Value);

                // ToSizedArray takes only the written bytes, not the whole 1024-byte initial
                // buffer. The Base64 text is what gets sent. The decoded form is used only for the
                // log line.
                string strInputXml = Convert.ToBase64String(bufferBuilder.DataBuffer.ToSizedArray());
                string strDecodeInputXml = ViewModel.Strategy.PortfolioService.PortfolioServiceUtils.DecodeFlatbufferRequest(strInputXml);

                Helper.WHelper.AppendEventLog(Const.LogLevel.Info, "Biz QueryMarginClientHolding " + strDecodeInputXml);
                CRetVal<ByteBuffer> resOfWELLAVEX = await CATSUtilityAdapter.QueryFlatBuffer(
                    CATSDLIAwaitAdapter.GetPortfolioServiceReqName(CATSDLIAwaitAdapter.SvcClientHolding),
                    strInputXml, 
                    CATSBizManager.GetInstance());

                if (resOfWELLAVEX.nRetCode != 0)
                {
                    retVal.nRetCode = resOfWELLAVEX.nRetCode;
                    retVal.sErrorMsg = resOfWELLAVEX.sErrorMsg;
                    return retVal;
                }                
                // The reply is read as a RootData whose payload is taken as a Response; the call
                // does not check the union type first. A transport failure (line 80) and a service
                // failure (line 87) both return at once, and both leave the list empty.
                wellavex.Response rsp = wellavex.RootData.GetRootAsRootData(resOfWELLAVEX.retVal).StData<wellavex.Response>().Value;
                if (rsp.IRetCode != 0)
                {
                    retVal.nRetCode = rsp.IRetCode;
                    retVal.sErrorMsg = rsp.SzErrInfo;
                    return retVal;
                }

                for (int i = 0; i < rsp.AstOutputLength; i++)
                {
                    wellavex.Row rowOutput = rsp.AstOutput(i).Value;
                    WCATSWPF.ViewModel.Strategy.PortfolioService.ClientHoldingItem itm = new ViewModel.Strategy.PortfolioService.ClientHoldingItem();
                    for (int j = 0; j < rowOutput.AstColValLength; j++)
                    {
                        // A failure on one column is caught for that column only. The rest of the
                        // row is still read and the item is still added. The whole result is then
                        // marked -1, carrying the message of the last failing column.
                        try
                        {
                            ColVal colVal = rowOutput.AstColVal(j).Value;
                            string colName = colVal.SzColName;
                            string szColValue = colVal.SzColValue;
                            // Each returned column is copied onto the item property with the same
                            // name. GetProperty is case-sensitive, so the column name must match
                            // the property name exactly. Columns with no matching property are
                            // skipped by the null-conditional. SetValue passes a string, so a
                            // property of any other type throws here.
                            itm.GetType().GetProperty(colName)?.SetValue(itm, szColValue);
                        }
                        catch (Exception ex)
                        {
                            retVal.nRetCode = -1;
                            retVal.sErrorMsg = ex.Message;
                            Helper.WHelper.AppendEventLog(Const.LogLevel.Error, "Biz QueryMarginClientHolding " + retVal.sErrorMsg);
                        }
                    }
                    // These are set after the reflection loop, so the caller's original account
                    // type and account override any same-named column in the reply. The request,
                    // by contrast, was built from the translated pair.
                    itm.acctType = __account_type__;
                    itm.finAcNo = __account__;
                    retVal.retVal.Add(itm);                    
                }
            }
            catch (Exception ex)
            {
                // Any exception after items were added leaves those items in the list, with the
                // code set to -1.
                Helper.WHelper.AppendEventLog(Const.LogLevel.Error, "Biz QueryMarginClientHolding Exception: {0}", ex.ToString());
                retVal.nRetCode = -1;
                retVal.sErrorMsg = $"Exception: {ex.Message}";
            }
            return retVal;
        }
#endif


        /// <summary>
        /// Query client job list. 
        /// </summary>
        /// <param name="acctType">Agrees margin account type.</param>
        /// <param name="acct">Agrees margin account no.</param>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <param name="prodCode"></param>
        /// <param name="vacId"></param>
        /// <param name="jobStatus"></param>
        /// <returns></returns>
        public static async Task<CRetVal<List<WCATSWPF.ViewModel.Strategy.PortfolioService.ClientJobItrem>>> QueryMarginClientJob(
            string acct, 
            string acctType, 
            string startDate, 
            string endDate, 
            string prodCode, 
            string vacId, 
            string jobStatus)
        {
            // The list is created up front, so it is never null on return, including when an error
            // is returned mid-paging.
            CRetVal<List<WCATSWPF.ViewModel.Strategy.PortfolioService.ClientJobItrem>> retVal = new CRetVal<List<WCATSWPF.ViewModel.Strategy.PortfolioService.ClientJobItrem>>()
            {
                retVal = new List<WCATSWPF.ViewModel.Strategy.PortfolioService.ClientJobItrem>()
            };

            try
            {
                string __account__ = acct;
                string __account_type__ = acctType;

                CRetVal<Tuple<string, string>> retTup =
                    await ViewModel.FinancingMargin.AgreeMarginAutoHSCreditAcctTradeLoginMng.TranslateFastToHSAcct(acctType, acct);
                if (retTup.nRetCode != 0)
                {
                    retVal.nRetCode = retTup.nRetCode;
                    retVal.sErrorMsg = retTup.sErrorMsg;
                    return retVal;
                }
                acctType = retTup.retVal.Item1;
                acct = retTup.retVal.Item2;

                // Paging: 200 rows are asked for per page, starting at page 1. nTryCnt is counted
                // down but never tested in this loop. The loop ends only on a short page, an error
                // return, or an exception.
                int nTryCnt = 1000;
                int nPageSize = 200;
                int nPageNo = 1;
                do
                {
                    --nTryCnt;
                    // A new builder is made for each page, because offsets from an earlier page's
                    // builder cannot be reused.
                    FlatBufferBuilder bufferBuilder = new FlatBufferBuilder(1024);
                    List<Offset<ColVal>> aryColVal = new List<Offset<ColVal>>();

                    aryColVal.AddRange(new Offset<ColVal>[]{
                    /* No　１　　ColName：finAcNo　　ColLabel：金融账户号　　Desc：金融账户号 */
                    ColVal.CreateColVal(bufferBuilder, bufferBuilder.CreateString("finAcNo"), 
                        bufferBuilder.CreateString(GetFundAcct(acctType, acct) ?? "")),
                    /* No　２　　ColName：beginDate　　ColLabel：开始日期　　Desc：开始日期 */
                    ColVal.CreateColVal(bufferBuilder, bufferBuilder.CreateString("beginDate"), 
                        bufferBuilder.CreateString(startDate ?? "")),
                    /* No　３　　ColName：endDate　　ColLabel：结束日期　　Desc：结束日期 */
                    ColVal.CreateColVal(bufferBuilder, bufferBuilder.CreateString("endDate"), 
                        bufferBuilder.CreateString(endDate ?? "")),
                    /* No　４　　ColName：prodCode　　ColLabel：合约编号　　Desc：合约编号 */
                    ColVal.CreateColVal(bufferBuilder, bufferBuilder.CreateString("prodCode"), 
                        bufferBuilder.CreateString(prodCode ?? "")),
                    /* No　５　　ColName：vacId　　ColLabel：算法jobId　　Desc：算法jobId */
                    ColVal.CreateColVal(bufferBuilder, bufferBuilder.CreateString("vacId"), 
                        bufferBuilder.CreateString(vacId ?? "")),
                    /* No　６　　ColName：jobStatus　　ColLabel：算法状态　　Desc：算法状态 */
                    ColVal.CreateColVal(bufferBuilder, bufferBuilder.CreateString("jobStatus"),     
                        bufferBuilder.CreateString(jobStatus ?? "")),
                    /* No　７　　ColName：pageSize　　ColLabel：页面规模　　Desc：页面规模 */
                    ColVal.CreateColVal(bufferBuilder, bufferBuilder.CreateString("pageSize"), 
                        bufferBuilder.CreateString(nPageSize.ToString())),
                    /* No　８　　ColName：pageNo　　ColLabel：页码　　Desc：页码 */
                    ColVal.CreateColVal(bufferBuilder, bufferBuilder.CreateString("pageNo"), 
                        bufferBuilder.CreateString((nPageNo++).ToString())),
                    });

                    // These are appended after the query columns, so they are rebuilt from scratch
                    // on every page.
                    aryColVal.AddRange(SetPortfolioSvcCommonParam(acctType, acct, bufferBuilder));

                    int rIndex = 0;
                    Offset<Row> rowOffset = Row.CreateRow(bufferBuilder, rIndex, Row.CreateAstColValVector(bufferBuilder, aryColVal.ToArray()));
                    Offset<Request> reqOffset = Request.CreateRequest(bufferBuilder, bufferBuilder.CreateString(CATSDLIAwaitAdapter.SvcClientJob), rowOffset);
                    Offset<RootData> rootDataOffset = RootData.CreateRootData(bufferBuilder, TransData.Request, reqOffset.Value);
                    bufferBuilder.Finish(rootDataOffset.Value);

                    string strInputXml = Convert.ToBase64String(bufferBuilder.DataBuffer.ToSizedArray());
                    string strDecodeInputXml = ViewModel.Strategy.PortfolioService.PortfolioServiceUtils.DecodeFlatbufferRequest(strInputXml);

                    Helper.WHelper.AppendEventLog(Const.LogLevel.Info, "Biz QueryMarginClientJob " + strDecodeInputXml);
                    CRetVal<ByteBuffer> resOfWELLAVEX = await CATSUtilityAdapter.QueryFlatBuffer(CATSDLIAwaitAdapter.GetPortfolioServiceReqName(CATSDLIAwaitAdapter.SvcClientJob), strInputXml, CATSBizManager.GetInstance());

                    // On an error return during a later page, the items from earlier pages stay in
                    // the returned list alongside the error code.
                    if (resOfWELLAVEX.nRetCode != 0)
                    {
                        retVal.nRetCode = resOfWELLAVEX.nRetCode;
                        retVal.sErrorMsg = resOfWELLAVEX.sErrorMsg;
                        return retVal;
                    }

                    wellavex.Response rsp = wellavex.RootData.GetRootAsRootData(resOfWELLAVEX.retVal).StData<wellavex.Response>().Value;
                    if (rsp.IRetCode != 0)
                    {
                        retVal.nRetCode = rsp.IRetCode;
                        retVal.sErrorMsg = rsp.SzErrInfo;
                        return retVal;
                    }
                    int nRowCount = rsp.AstOutputLength;
                    for (int i = 0; i < rsp.AstOutputLength; i++)
                    {
                        wellavex.Row rowOutput = rsp.AstOutput(i).Value;
                        WCATSWPF.ViewModel.Strategy.PortfolioService.ClientJobItrem itm = new ViewModel.Strategy.PortfolioService.ClientJobItrem();
                        for (int j = 0; j < rowOutput.AstColValLength; j++)
                        {
                            try
                            {
                                ColVal colVal = rowOutput.AstColVal(j).Value;
                                string colName = colVal.SzColName;
                                string szColValue = colVal.SzColValue;
                                itm.GetType().GetProperty(colName)?.SetValue(itm, szColValue);
                            }
                            catch (Exception ex)
                            {
                                retVal.nRetCode = -1;
                                retVal.sErrorMsg = ex.Message;
                                Helper.WHelper.AppendEventLog(Const.LogLevel.Error, "Biz QueryMarginClientJob " + retVal.sErrorMsg);
                            }
                        }
                        // The caller's original values win over any same-named reply columns, as
                        // in the holding query.
                        itm.acctType = __account_type__;
                        itm.acct = __account__;
                        retVal.retVal.Add(itm);
                        
                    }
                    // A page shorter than nPageSize is taken as the last one. For 450 matching
                    // rows, pages 1, 2 and 3 return 200, 200 and 50, and the loop stops. For
                    // exactly 400 rows, a fourth request returns 0 rows and then stops.
                    if (nRowCount < nPageSize)
                        break;
                } while (true);
            }
            catch (Exception ex)
            {
                Helper.WHelper.AppendEventLog(Const.LogLevel.Error, "Biz QueryMarginClientJob Exception: {0}", ex.ToString());
                retVal.nRetCode = -1;
                retVal.sErrorMsg = $"Exception: {ex.Message}";
            }
            return retVal;
        }


        /// <summary>
        /// Query equity order list.
        /// </summary>
        /// <param name="acctType">Agrees margin account type.</param>
        /// <param name="acct">Agrees margin account no.</param>
        /// <param name="algoId"></param>
        /// <returns></returns>
        public static async Task<CRetVal<List<WCATSWPF.ViewModel.Strategy.PortfolioService.ClientOrderItem>>> QueryMarginClientOrder(string acctType, string acct, string algoId)
        {
            // The result list is never null on return.
            CRetVal<List<WCATSWPF.ViewModel.Strategy.PortfolioService.ClientOrderItem>> retVal = new CRetVal<List<WCATSWPF.ViewModel.Strategy.PortfolioService.ClientOrderItem>>()
            {
                retVal = new List<WCATSWPF.ViewModel.Strategy.PortfolioService.ClientOrderItem>()
            };

            try
            {
                string __account_type = acctType;
                string __account = acct;

                CRetVal<Tuple<string, string>> retTup =
                    await ViewModel.FinancingMargin.AgreeMarginAutoHSCreditAcctTradeLoginMng.TranslateFastToHSAcct(acctType, acct);
                if (retTup.nRetCode != 0)
                {
                    retVal.nRetCode = retTup.nRetCode;
                    retVal.sErrorMsg = retTup.sErrorMsg;
                    return retVal;
                }
                acctType = retTup.retVal.Item1;
                acct = retTup.retVal.Item2;

                // Same paging as the job query: pages of 200 starting at 1. The loop ends only on
                // a short page, an error return, or an exception.
                int nTryCnt = 1000;
                int nPageSize = 200;
                int nPageNo = 1;
                do
                {
                    --nTryCnt;
                    FlatBufferBuilder bufferBuilder = new FlatBufferBuilder(1024);
                    List<Offset<ColVal>> aryColVal = new List<Offset<ColVal>>();

                    aryColVal.AddRange(new Offset<ColVal>[]{
                    /* No　１　　ColName：finAcNo　　ColLabel：金融账户号　　Desc：金融账户号 */
                    ColVal.CreateColVal(bufferBuilder, bufferBuilder.CreateString("finAcNo"), 
                        bufferBuilder.CreateString(GetFundAcct(acctType, acct) ?? "")),
                    /* No　２　　ColName：algoId　　ColLabel：算法jobId　　Desc：算法jobId */
                    ColVal.CreateColVal(bufferBuilder, bufferBuilder.CreateString("algoId"), 
                        bufferBuilder.CreateString(algoId ?? "")),
                    /* No　３　　ColName：pageSize　　ColLabel：页面规模　　Desc：页面规模 */
                    ColVal.CreateColVal(bufferBuilder, bufferBuilder.CreateString("pageSize"), bufferBuilder.CreateString(nPageSize.ToString())),
                    /* No　４　　ColName：pageNo　　ColLabel：页码　　Desc：页码 */
                    ColVal.CreateColVal(bufferBuilder, bufferBuilder.CreateString("pageNo"), bufferBuilder.CreateString((nPageNo++).ToString())),
                    });

                    aryColVal.AddRange(SetPortfolioSvcCommonParam(acctType, acct, bufferBuilder));

                    int rIndex = 0;
                    Offset<Row> rowOffset = Row.CreateRow(bufferBuilder, rIndex, Row.CreateAstColValVector(bufferBuilder, aryColVal.ToArray()));
                    Offset<Request> reqOffset = Request.CreateRequest(bufferBuilder, bufferBuilder.CreateString(CATSDLIAwaitAdapter.SvcClientOrder), rowOffset);
                    Offset<RootData> rootDataOffset = RootData.CreateRootData(bufferBuilder, TransData.Request, reqOffset.Value);
                    bufferBuilder.Finish(rootDataOffset.Value);

                    string strInputXml = Convert.ToBase64String(bufferBuilder.DataBuffer.ToSizedArray());
                    string strDecodeInputXml = ViewModel.Strategy.PortfolioService.PortfolioServiceUtils.DecodeFlatbufferRequest(strInputXml);

                    Helper.WHelper.AppendEventLog(Const.LogLevel.Info, "Biz QueryMarginClientOrder " + strDecodeInputXml);
                    CRetVal<ByteBuffer> resOfWELLAVEX = await CATSUtilityAdapter.QueryFlatBuffer(CATSDLIAwaitAdapter.GetPortfolioServiceReqName(CATSDLIAwaitAdapter.SvcClientOrder), strInputXml, CATSBizManager.GetInstance());

                    if (resOfWELLAVEX.nRetCode != 0)
                    {
                        retVal.nRetCode = resOfWELLAVEX.nRetCode;
                        retVal.sErrorMsg = resOfWELLAVEX.sErrorMsg;
                        return retVal;
                    }

                    wellavex.Response rsp = wellavex.RootData.GetRootAsRootData(resOfWELLAVEX.retVal).StData<wellavex.Response>().Value;
                    if (rsp.IRetCode != 0)
                    {
                        retVal.nRetCode = rsp.IRetCode;
                        retVal.sErrorMsg = rsp.SzErrInfo;
                        return retVal;
                    }
                    int nRowCount = rsp.AstOutputLength;
                    for (int i = 0; i < rsp.AstOutputLength; i++)
                    {
                        wellavex.Row rowOutput = rsp.AstOutput(i).Value;
                        WCATSWPF.ViewModel.Strategy.PortfolioService.ClientOrderItem itm = new ViewModel.Strategy.PortfolioService.ClientOrderItem();
                        for (int j = 0; j < rowOutput.AstColValLength; j++)
                        {
                            try
                            {
                                ColVal colVal = rowOutput.AstColVal(j).Value;
                                string colName = colVal.SzColName;
                                string szColValue = colVal.SzColValue;
                                itm.GetType().GetProperty(colName)?.SetValue(itm, szColValue);
                            }
                            catch (Exception ex)
                            {
                                retVal.nRetCode = -1;
                                retVal.sErrorMsg = ex.Message;
                                Helper.WHelper.AppendEventLog(Const.LogLevel.Error, "Biz QueryMarginClientOrder " + retVal.sErrorMsg);
                            }
                        }
                        // The caller's original account values are stamped after the reflection
                        // loop, so they override any returned columns of the same name.
                        itm.acctType = __account_type;
                        itm.acct = __account;
                        retVal.retVal.Add(itm);
                    }
                    // A page shorter than 200 ends paging. A full last page costs one extra empty
                    // request.
                    if (nRowCount < nPageSize)
                        break;
                } while (true);
            }
            catch (Exception ex)
            {
                Helper.WHelper.AppendEventLog(Const.LogLevel.Error, "Biz QueryMarginClientOrder Exception: {0}", ex.ToString());
                retVal.nRetCode = -1;
                retVal.sErrorMsg = $"Exception: {ex.Message}";
            }
            return retVal;
        }

        /// <summary>
        /// Query task trade list.
        /// </summary>
        /// <param name="acctType">Agrees margin account type.</param>
        /// <param name="acct">Agrees margin account no.</param>
        /// <param name="jobId"></param>
        /// <returns></returns>
        public static async Task<CRetVal<List<WCATSWPF.ViewModel.Strategy.PortfolioService.TaskTradeItem>>> QueryMarginTaskTrade(string acctType, string acct, string jobId)
        {
            // The result list is never null on return.
            CRetVal<List<WCATSWPF.ViewModel.Strategy.PortfolioService.TaskTradeItem>> retVal = new CRetVal<List<WCATSWPF.ViewModel.Strategy.PortfolioService.TaskTradeItem>>()
            {
                retVal = new List<WCATSWPF.ViewModel.Strategy.PortfolioService.TaskTradeItem>()
            };

            try
            {
                string __acctType = acctType;
                string __acct = acct;

                CRetVal<Tuple<string, string>> retTup =
                    await ViewModel.FinancingMargin.AgreeMarginAutoHSCreditAcctTradeLoginMng.TranslateFastToHSAcct(acctType, acct);
                if (retTup.nRetCode != 0)
                {
                    retVal.nRetCode = retTup.nRetCode;
                    retVal.sErrorMsg = retTup.sErrorMsg;
                    return retVal;
                }
                acctType = retTup.retVal.Item1;
                acct = retTup.retVal.Item2;

                // Here the loop condition also tests nTryCnt, so at most 1000 pages are fetched,
                // which is 200,000 rows at 200 per page.
                int nTryCnt = 1000;
                int nPageSize = 200;
                int nPageNo = 1;
                do
                {
                    --nTryCnt;
                    FlatBufferBuilder bufferBuilder = new FlatBufferBuilder(1024);
                    List<Offset<ColVal>> aryColVal = new List<Offset<ColVal>>();

                    aryColVal.AddRange(new Offset<ColVal>[]{
                    /* No　１　　ColName：finAcNo　　ColLabel：金融账户号　　Desc：金融账户号 */
                    ColVal.CreateColVal(bufferBuilder, bufferBuilder.CreateString("finAcNo"), 
                        bufferBuilder.CreateString(GetFundAcct(acctType, acct) ?? "")),
                    /* No　２　　ColName：jobId　　ColLabel：算法jobId　　Desc：算法jobId */
                    ColVal.CreateColVal(bufferBuilder, bufferBuilder.CreateString("jobId"), 
                        bufferBuilder.CreateString(jobId ?? "")),
                    /* No　３　　ColName：pageSize　　ColLabel：页面规模　　Desc：页面规模 */
                    ColVal.CreateColVal(bufferBuilder, bufferBuilder.CreateString("pageSize"), 
                        bufferBuilder.CreateString(nPageSize.ToString())),
                    /* No　４　　ColName：pageNo　　ColLabel：页码　　Desc：页码 */
                    ColVal.CreateColVal(bufferBuilder, bufferBuilder.CreateString("pageNo"), 
                        bufferBuilder.CreateString((nPageNo++).ToString())),
                    });

                    aryColVal.AddRange(SetPortfolioSvcCommonParam(acctType, acct, bufferBuilder));

                    int rIndex = 0;
                    Offset<Row> rowOffset = Row.CreateRow(bufferBuilder, rIndex, Row.CreateAstColValVector(bufferBuilder, aryColVal.ToArray()));
                    Offset<Request> reqOffset = Request.CreateRequest(bufferBuilder, bufferBuilder.CreateString(CATSDLIAwaitAdapter.SvcTaskTrade), rowOffset);
                    Offset<RootData> rootDataOffset = RootData.CreateRootData(bufferBuilder, TransData.Request, reqOffset.Value);
                    bufferBuilder.Finish(rootDataOffset.Value);

                    string strInputXml = Convert.ToBase64String(bufferBuilder.DataBuffer.ToSizedArray());
                    string strDecodeInputXml = ViewModel.Strategy.PortfolioService.PortfolioServiceUtils.DecodeFlatbufferRequest(strInputXml);

                    Helper.WHelper.AppendEventLog(Const.LogLevel.Info, "Biz QueryMarginTaskTrade " + strDecodeInputXml, null);
                    CRetVal<ByteBuffer> resOfWELLAVEX = await CATSUtilityAdapter.QueryFlatBuffer(CATSDLIAwaitAdapter.GetPortfolioServiceReqName(CATSDLIAwaitAdapter.SvcTaskTrade), strInputXml, CATSBizManager.GetInstance());

                    if (resOfWELLAVEX.nRetCode != 0)
                    {
                        retVal.nRetCode = resOfWELLAVEX.nRetCode;
                        retVal.sErrorMsg = resOfWELLAVEX.sErrorMsg;
                        return retVal;
                    }

                    wellavex.Response rsp = wellavex.RootData.GetRootAsRootData(resOfWELLAVEX.retVal).StData<wellavex.Response>().Value;
                    if (rsp.IRetCode != 0)
                    {
                        retVal.nRetCode = rsp.IRetCode;
                        retVal.sErrorMsg = rsp.SzErrInfo;
                        return retVal;
                    }
                    int nRowCount = rsp.AstOutputLength;
                    for (int i = 0; i < rsp.AstOutputLength; i++)
                    {
                        wellavex.Row rowOutput = rsp.AstOutput(i).Value;
                        WCATSWPF.ViewModel.Strategy.PortfolioService.TaskTradeItem itm = new ViewModel.Strategy.PortfolioService.TaskTradeItem();
                        for (int j = 0; j < rowOutput.AstColValLength; j++)
                        {
                            try
                            {
                                ColVal colVal = rowOutput.AstColVal(j).Value;
                                string colName = colVal.SzColName;
                                string szColValue = colVal.SzColValue;
                                itm.GetType().GetProperty(colName)?.SetValue(itm, szColValue);
                            }
                            catch (Exception ex)
                            {
                                retVal.nRetCode = -1;
                                retVal.sErrorMsg = ex.Message;
                                Helper.WHelper.AppendEventLog(Const.LogLevel.Error, "Biz QueryMarginTaskTrade " + retVal.sErrorMsg, null);
                            }
                        }
                        // The pre-translation account values override any same-named reply
                        // columns.
                        itm.acctType = __acctType;
                        itm.acct = __acct;
                        retVal.retVal.Add(itm);
                    }
                    // A short page ends paging before the try count runs out.
                    if (nRowCount < nPageSize)
                        break;
                } while (nTryCnt > 0);
            }
            catch (Exception ex)
            {
                Helper.WHelper.AppendEventLog(Const.LogLevel.Error, $"Biz QueryMarginJobTrade Exception: {ex.ToString()}", null);
                retVal.nRetCode = -1;
                retVal.sErrorMsg = $"Exception: {ex.Message}";
            }
            return retVal;
        }
    }
}
