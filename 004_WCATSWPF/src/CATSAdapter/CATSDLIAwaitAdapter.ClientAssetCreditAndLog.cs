/*
 * Runs four client queries against the portfolio service, and every method follows the same path.
 * It first translates the caller's account through TranslateFastToHSAcct. It then packs one
 * FlatBuffers Request row holding finAcNo, the method's own filters and the columns from
 * SetPortfolioSvcCommonParam, logs a readable decode, and sends the Base64 text through
 * CATSUtilityAdapter.QueryFlatBuffer under the service's Svc constant. The reply is checked at
 * transport level and then by its own IRetCode, and each output row becomes one item whose
 * properties are filled by matching column names through reflection. Exceptions raised inside the
 * try blocks come back as nRetCode -1 with a message instead of being thrown to the caller.
 */
using CATSBizManager_CSharp;
using zentevia;
using Google.FlatBuffers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Media3D;
using System.Windows.Threading;
using WCATSWPF.Helper;
using static System.Collections.Specialized.BitVector32;
using ColVal = zentevia.ColVal;
using Row = zentevia.Row;

namespace WCATSWPF.CATSAdapter
{
    static partial class CATSDLIAwaitAdapter
    {

        /// <summary>
        /// 客户持仓一览 QueryClientAsset
        /// </summary>
        public static async Task<CRetVal<List<WCATSWPF.ViewModel.Strategy.PortfolioService.ClientAssetItem>>> QueryClientAsset(
            string acctType, string acct, string vacId)
        {
            // The list is created before anything can fail, so every return path, the early error
            // returns included, hands callers a non-null list that stays empty unless rows were
            // parsed.
            var ret = new CRetVal<List<WCATSWPF.ViewModel.Strategy.PortfolioService.ClientAssetItem>>();
            ret.retVal = new List<WCATSWPF.ViewModel.Strategy.PortfolioService.ClientAssetItem>();

            try
            {
                // 账号转换：客户账号-保证金账户-理财账户
                var acctTrans = await WCATSWPF.ViewModel.FinancingMargin.AgreeMarginAutoHSCreditAcctTradeLoginMng.TranslateFastToHSAcct(acctType, acct);
                // The caller's account type and account are saved before the translated values
                // overwrite the parameters, so each item can later be stamped with the account the
                // caller asked about rather than the translated one.
                string origAcctType = acctType;
                string origAcct = acct;
                // A failed translation is passed back with its own code and message, and no
                // request is built or sent.
                if (acctTrans.nRetCode != 0)
                {
                    ret.nRetCode = acctTrans.nRetCode;
                    ret.sErrorMsg = acctTrans.sErrorMsg;
                    return ret;
                }
                // From here on acctType and acct hold the translated pair, which feeds both
                // GetFundAcct and SetPortfolioSvcCommonParam.
                acctType = acctTrans.retVal.Item1;
                acct = acctTrans.retVal.Item2;

                // 1024 is only the starting buffer size; the builder grows as needed while the
                // request is written.
                FlatBufferBuilder fbb = new FlatBufferBuilder(1024);
                // Every string, column names included, is created in the CreateColVal argument
                // list, so it is written before the ColVal table that points to it, as FlatBuffers
                // requires; a null fund account or vacId is sent as an empty string, not left out.
                var cellList = new List<Offset<ColVal>> {
                    ColVal.CreateColVal(fbb, fbb.CreateString("finAcNo"), fbb.CreateString(GetFundAcct(acctType, acct) ?? "")),
                    ColVal.CreateColVal(fbb, fbb.CreateString("vacId"), fbb.CreateString(vacId ?? ""))
                };
                // The shared parameter columns follow the method's own columns in the same row, so
                // the server sees one flat list of name/value pairs.
                var commonCol = SetPortfolioSvcCommonParam(acctType, acct, fbb);
                cellList.AddRange(commonCol);
                int idx = 0;
                // The request carries exactly one row, with index 0.
                var rowOffset = Row.CreateRow(fbb, idx, Row.CreateAstColValVector(fbb, cellList.ToArray()));
                // SvcClientAsset names the service inside the request and, through
                // GetPortfolioServiceReqName, in the transport call, so both uses must name the
                // same service.
                Offset<Request> request = Request.CreateRequest(fbb, fbb.CreateString(SvcClientAsset), rowOffset);
                var rootData = RootData.CreateRootData(fbb, TransData.Request, request.Value);
                // Finish must run before the buffer is read; ToSizedArray then copies only the
                // written bytes, which are Base64 encoded for the text-based call.
                fbb.Finish(rootData.Value);
                string boxReq = Convert.ToBase64String(fbb.DataBuffer.ToSizedArray());
                // reqPb is a readable rendering used only for the info log; the Base64 text is
                // what is actually sent.
                string reqPb = WCATSWPF.ViewModel.Strategy.PortfolioService.PortfolioServiceUtils.DecodeFlatbufferRequest(boxReq);
                WHelper.AppendEventLog(Const.LogLevel.Info, $"Biz QueryClientAsset {reqPb}");

                var res_ = await CATSUtilityAdapter.QueryFlatBuffer(GetPortfolioServiceReqName(SvcClientAsset), boxReq);

                // Transport-level failure: the call's code and message are handed back and the
                // reply is not parsed.
                if (res_.nRetCode != 0)
                {
                    ret.nRetCode = res_.nRetCode;
                    ret.sErrorMsg = res_.sErrorMsg;
                    return ret;
                }

                // StData returns a nullable table, so if the reply holds no Response, .Value
                // throws and the outer catch reports it as -1.
                var response = RootData.GetRootAsRootData(res_.retVal).StData<Response>().Value;
                // Business-level failure reported by the service itself through IRetCode and
                // SzErrInfo.
                if (response.IRetCode != 0)
                {
                    ret.nRetCode = response.IRetCode;
                    ret.sErrorMsg = response.SzErrInfo;
                    return ret;
                }

                // Each output row becomes one item, kept in server order; zero rows give an empty
                // list and no error.
                for (int i = 0; i < response.AstOutputLength; i++)
                {
                    var bizItm = response.AstOutput(i).Value;
                    WCATSWPF.ViewModel.Strategy.PortfolioService.ClientAssetItem itm = new WCATSWPF.ViewModel.Strategy.PortfolioService.ClientAssetItem();
                    for (int j = 0; j < bizItm.AstColValLength; j++)
                    {
                        try
                        {
                            var colVal = bizItm.AstColVal(j).Value;
                            string colName = colVal.SzColName;
                            string colValue = colVal.SzColValue;
                            // Columns map to properties by exact, case-sensitive name; a column
                            // with no matching property is skipped because GetProperty returns
                            // null and the null-conditional call does nothing.
                            var prop = itm.GetType().GetProperty(colName);
                            // The value is always passed as a string, so a matching property of
                            // another type makes SetValue throw into the catch below.
                            prop?.SetValue(itm, colValue);
                        }
                        catch (Exception ex)
                        {
                            // A column that fails to map sets the result code to -1 and keeps only
                            // the latest message, but the remaining columns are still processed
                            // and the item is still added, so a caller can receive rows together
                            // with a -1 code.
                            ret.nRetCode = -1;
                            ret.sErrorMsg = ex.Message;
                            WHelper.AppendEventLog(Const.LogLevel.Error, $"Biz QueryClientAsset {ret.sErrorMsg}");
                        }
                    }
                    // These fields are set after the column loop, so they always show the caller's
                    // original account even if the reply carried columns of the same name.
                    itm.acctType = origAcctType;
                    itm.fundAccount = origAcct;
                    ret.retVal.Add(itm);
                }
            }
            catch (Exception ex)
            {
                // Any exception inside the try ends here, whether from translation, building,
                // sending or decoding; items already added stay in retVal because it is the same
                // list.
                WHelper.AppendEventLog(Const.LogLevel.Error, "Biz QueryClientAsset Exception: {0}", ex.ToString());
                ret.nRetCode = -1;
                ret.sErrorMsg = "Exception: " + ex.Message;
            }
            return ret;
        }

        /// <summary>
        /// 客户全部可交易及任务 QueryClientAllTaskTrade
        /// </summary>
        public static async Task<CRetVal<List<WCATSWPF.ViewModel.Strategy.PortfolioService.ClientAllTaskTradeItem>>> QueryClientAllTaskTrade(string acctType, string acct)
        {
            // Same pipeline as QueryClientAsset, but the request carries only finAcNo and the
            // shared columns, with no extra filter.
            var ret = new CRetVal<List<WCATSWPF.ViewModel.Strategy.PortfolioService.ClientAllTaskTradeItem>>();
            ret.retVal = new List<WCATSWPF.ViewModel.Strategy.PortfolioService.ClientAllTaskTradeItem>();

            try
            {
                // 账号转换：客户账号-保证金账户-理财账户
                var acctTrans = await WCATSWPF.ViewModel.FinancingMargin.AgreeMarginAutoHSCreditAcctTradeLoginMng.TranslateFastToHSAcct(acctType, acct);
                // Saved before translation so the items below can be stamped with the account the
                // caller passed in.
                string origAcctType = acctType;
                string origAcct = acct;
                // Translation failure returns at once with the translator's code and message.
                if (acctTrans.nRetCode != 0)
                {
                    ret.nRetCode = acctTrans.nRetCode;
                    ret.sErrorMsg = acctTrans.sErrorMsg;
                    return ret;
                }
                acctType = acctTrans.retVal.Item1;
                acct = acctTrans.retVal.Item2;

                FlatBufferBuilder fbb = new FlatBufferBuilder(1024);
                // Only finAcNo is sent here; a null fund account becomes an empty string.
                var cellList = new List<Offset<ColVal>> {
                    ColVal.CreateColVal(fbb, fbb.CreateString("finAcNo"), fbb.CreateString(GetFundAcct(acctType, acct) ?? "")),
                };
                var commonCol = SetPortfolioSvcCommonParam(acctType, acct, fbb);
                cellList.AddRange(commonCol);
                int idx = 0;
                var rowOffset = Row.CreateRow(fbb, idx, Row.CreateAstColValVector(fbb, cellList.ToArray()));
                // SvcClientAllTaskTrade names both the request and, via
                // GetPortfolioServiceReqName, the transport route.
                Offset<Request> request = Request.CreateRequest(fbb, fbb.CreateString(SvcClientAllTaskTrade), rowOffset);
                var rootData = RootData.CreateRootData(fbb, TransData.Request, request.Value);
                fbb.Finish(rootData.Value);
                string boxReq = Convert.ToBase64String(fbb.DataBuffer.ToSizedArray());
                string reqPb = WCATSWPF.ViewModel.Strategy.PortfolioService.PortfolioServiceUtils.DecodeFlatbufferRequest(boxReq);
                WHelper.AppendEventLog(Const.LogLevel.Info, $"Biz QueryClientAllTaskTrade {reqPb}");

                var res_ = await CATSUtilityAdapter.QueryFlatBuffer(GetPortfolioServiceReqName(SvcClientAllTaskTrade), boxReq);

                // Transport-level failure is passed on unchanged.
                if (res_.nRetCode != 0)
                {
                    ret.nRetCode = res_.nRetCode;
                    ret.sErrorMsg = res_.sErrorMsg;
                    return ret;
                }

                // An absent Response makes .Value throw, which the outer catch turns into -1.
                var response = RootData.GetRootAsRootData(res_.retVal).StData<Response>().Value;
                if (response.IRetCode != 0)
                {
                    ret.nRetCode = response.IRetCode;
                    ret.sErrorMsg = response.SzErrInfo;
                    return ret;
                }

                // One item per output row; no rows gives an empty list without error.
                for (int i = 0; i < response.AstOutputLength; i++)
                {
                    var bizItm = response.AstOutput(i).Value;
                    WCATSWPF.ViewModel.Strategy.PortfolioService.ClientAllTaskTradeItem itm = new WCATSWPF.ViewModel.Strategy.PortfolioService.ClientAllTaskTradeItem();
                    for (int j = 0; j < bizItm.AstColValLength; j++)
                    {
                        try
                        {
                            var colVal = bizItm.AstColVal(j).Value;
                            string colName = colVal.SzColName;
                            string colValue = colVal.SzColValue;
                            // Name matching is exact; unknown columns are ignored, non-string
                            // targets throw into the catch below.
                            var prop = itm.GetType().GetProperty(colName);
                            prop?.SetValue(itm, colValue);
                        }
                        catch (Exception ex)
                        {
                            // The item is still added after a failed column, and the result code
                            // stays -1 even if later columns succeed.
                            ret.nRetCode = -1;
                            ret.sErrorMsg = ex.Message;
                            WHelper.AppendEventLog(Const.LogLevel.Error, $"Biz QueryClientAllTaskTrade {ret.sErrorMsg}");
                        }
                    }
                    // Here the original account goes into acct, whereas the asset query writes it
                    // to fundAccount.
                    itm.acctType = origAcctType;
                    itm.acct = origAcct;
                    ret.retVal.Add(itm);
                }
            }
            catch (Exception ex)
            {
                WHelper.AppendEventLog(Const.LogLevel.Error, "Biz QueryClientAllTaskTrade Exception: {0}", ex.ToString());
                ret.nRetCode = -1;
                ret.sErrorMsg = "Exception: " + ex.Message;
            }
            return ret;
        }

        /// <summary>
        /// 客户保证金信息及授信额度 QueryClientMarginCreditInfo
        /// </summary>
        public static async Task<CRetVal<List<WCATSWPF.ViewModel.Strategy.PortfolioService.ClientMarginCreditInfoItem>>> QueryClientMarginCreditInfo(
            string acctType, string acct, string prodCode)
        {
            // Same pipeline again, filtered by prodCode.
            var ret = new CRetVal<List<WCATSWPF.ViewModel.Strategy.PortfolioService.ClientMarginCreditInfoItem>>();
            ret.retVal = new List<WCATSWPF.ViewModel.Strategy.PortfolioService.ClientMarginCreditInfoItem>();

            try
            {
                // 账号转换：客户账号-保证金账户-理财账户
                var acctTrans = await WCATSWPF.ViewModel.FinancingMargin.AgreeMarginAutoHSCreditAcctTradeLoginMng.TranslateFastToHSAcct(acctType, acct);
                // Unlike the first two queries, the original account is not saved, so items carry
                // only what the service returned.
                if (acctTrans.nRetCode != 0)
                {
                    ret.nRetCode = acctTrans.nRetCode;
                    ret.sErrorMsg = acctTrans.sErrorMsg;
                    return ret;
                }
                acctType = acctTrans.retVal.Item1;
                acct = acctTrans.retVal.Item2;

                FlatBufferBuilder fbb = new FlatBufferBuilder(1024);
                // prodCode is the only extra filter; null is sent as an empty string.
                var cellList = new List<Offset<ColVal>> {
                    ColVal.CreateColVal(fbb, fbb.CreateString("finAcNo"), fbb.CreateString(GetFundAcct(acctType, acct) ?? "")),
                    ColVal.CreateColVal(fbb, fbb.CreateString("prodCode"), fbb.CreateString(prodCode ?? ""))
                };
                var commonCol = SetPortfolioSvcCommonParam(acctType, acct, fbb);
                cellList.AddRange(commonCol);
                int idx = 0;
                var rowOffset = Row.CreateRow(fbb, idx, Row.CreateAstColValVector(fbb, cellList.ToArray()));
                // SvcClientMarginCredit must match the name used for routing below.
                Offset<Request> request = Request.CreateRequest(fbb, fbb.CreateString(SvcClientMarginCredit), rowOffset);
                var rootData = RootData.CreateRootData(fbb, TransData.Request, request.Value);
                fbb.Finish(rootData.Value);
                string boxReq = Convert.ToBase64String(fbb.DataBuffer.ToSizedArray());
                string reqPb = WCATSWPF.ViewModel.Strategy.PortfolioService.PortfolioServiceUtils.DecodeFlatbufferRequest(boxReq);
                WHelper.AppendEventLog(Const.LogLevel.Info, $"Biz QueryClientMarginCreditInfo {reqPb}");

                var res_ = await CATSUtilityAdapter.QueryFlatBuffer(GetPortfolioServiceReqName(SvcClientMarginCredit), boxReq);

                // Transport-level failure is passed on unchanged.
                if (res_.nRetCode != 0)
                {
                    ret.nRetCode = res_.nRetCode;
                    ret.sErrorMsg = res_.sErrorMsg;
                    return ret;
                }

                // An absent Response makes .Value throw and ends in the outer catch.
                var response = RootData.GetRootAsRootData(res_.retVal).StData<Response>().Value;
                if (response.IRetCode != 0)
                {
                    ret.nRetCode = response.IRetCode;
                    ret.sErrorMsg = response.SzErrInfo;
                    return ret;
                }

                // One item per output row; an empty reply gives an empty list.
                for (int i = 0; i < response.AstOutputLength; i++)
                {
                    var bizItm = response.AstOutput(i).Value;
                    WCATSWPF.ViewModel.Strategy.PortfolioService.ClientMarginCreditInfoItem itm = new WCATSWPF.ViewModel.Strategy.PortfolioService.ClientMarginCreditInfoItem();
                    for (int j = 0; j < bizItm.AstColValLength; j++)
                    {
                        try
                        {
                            var colVal = bizItm.AstColVal(j).Value;
                            string colName = colVal.SzColName;
                            string colValue = colVal.SzColValue;
                            // Columns fill properties of the same exact name; others are skipped.
                            var prop = itm.GetType().GetProperty(colName);
                            prop?.SetValue(itm, colValue);
                        }
                        catch (Exception ex)
                        {
                            // A failed column marks the whole result -1 while the loop continues.
                            ret.nRetCode = -1;
                            ret.sErrorMsg = ex.Message;
                            WHelper.AppendEventLog(Const.LogLevel.Error, $"Biz QueryClientMarginCreditInfo {ret.sErrorMsg}");
                        }
                    }
                    // Added without any account stamping.
                    ret.retVal.Add(itm);
                }
            }
            catch (Exception ex)
            {
                // Items parsed before an exception remain in the returned list.
                WHelper.AppendEventLog(Const.LogLevel.Error, "Biz QueryClientMarginCreditInfo Exception: {0}", ex.ToString());
                ret.nRetCode = -1;
                ret.sErrorMsg = "Exception: " + ex.Message;
            }
            return ret;
        }

        /// <summary>
        /// 客户操作日志查询 QueryClientOperateLog
        /// </summary>
        public static async Task<CRetVal<List<WCATSWPF.ViewModel.Strategy.PortfolioService.ClientOperateLogItem>>> QueryClientOperateLog(
            string acctType, string acct, string startDate, string endDate, string prodCode, string vacId)
        {
            // Same pipeline with the widest filter set of the four queries.
            var ret = new CRetVal<List<WCATSWPF.ViewModel.Strategy.PortfolioService.ClientOperateLogItem>>();
            ret.retVal = new List<WCATSWPF.ViewModel.Strategy.PortfolioService.ClientOperateLogItem>();

            try
            {
                // 账号转换：客户账号-保证金账户-理财账户
                var acctTrans = await WCATSWPF.ViewModel.FinancingMargin.AgreeMarginAutoHSCreditAcctTradeLoginMng.TranslateFastToHSAcct(acctType, acct);
                // No original account is saved here either; items are not stamped.
                if (acctTrans.nRetCode != 0)
                {
                    ret.nRetCode = acctTrans.nRetCode;
                    ret.sErrorMsg = acctTrans.sErrorMsg;
                    return ret;
                }
                acctType = acctTrans.retVal.Item1;
                acct = acctTrans.retVal.Item2;

                FlatBufferBuilder fbb = new FlatBufferBuilder(1024);
                // Dates, product and vacId are passed exactly as given, with no format or range
                // check here, and each null becomes an empty string.
                var cellList = new List<Offset<ColVal>> {
                    ColVal.CreateColVal(fbb, fbb.CreateString("finAcNo"), fbb.CreateString(GetFundAcct(acctType, acct) ?? "")),
                    ColVal.CreateColVal(fbb, fbb.CreateString("startDate"), fbb.CreateString(startDate ?? "")),
                    ColVal.CreateColVal(fbb, fbb.CreateString("endDate"), fbb.CreateString(endDate ?? "")),
                    ColVal.CreateColVal(fbb, fbb.CreateString("prodCode"), fbb.CreateString(prodCode ?? "")),
                    ColVal.CreateColVal(fbb, fbb.CreateString("vacId"), fbb.CreateString(vacId ?? ""))
                };
                var commonCol = SetPortfolioSvcCommonParam(acctType, acct, fbb);
                cellList.AddRange(commonCol);
                int idx = 0;
                var rowOffset = Row.CreateRow(fbb, idx, Row.CreateAstColValVector(fbb, cellList.ToArray()));
                // SvcClientLogOperate names the service for both request and routing.
                Offset<Request> request = Request.CreateRequest(fbb, fbb.CreateString(SvcClientLogOperate), rowOffset);
                var rootData = RootData.CreateRootData(fbb, TransData.Request, request.Value);
                fbb.Finish(rootData.Value);
                string boxReq = Convert.ToBase64String(fbb.DataBuffer.ToSizedArray());
                string reqPb = WCATSWPF.ViewModel.Strategy.PortfolioService.PortfolioServiceUtils.DecodeFlatbufferRequest(boxReq);
                WHelper.AppendEventLog(Const.LogLevel.Info, $"Biz QueryClientOperateLog {reqPb}");

                var res_ = await CATSUtilityAdapter.QueryFlatBuffer(GetPortfolioServiceReqName(SvcClientLogOperate), boxReq);

                // Transport-level failure is passed on unchanged.
                if (res_.nRetCode != 0)
                {
                    ret.nRetCode = res_.nRetCode;
                    ret.sErrorMsg = res_.sErrorMsg;
                    return ret;
                }

                // An absent Response makes .Value throw and ends in the outer catch.
                var response = RootData.GetRootAsRootData(res_.retVal).StData<Response>().Value;
                if (response.IRetCode != 0)
                {
                    ret.nRetCode = response.IRetCode;
                    ret.sErrorMsg = response.SzErrInfo;
                    return ret;
                }

                // One item per output row, in server order.
                for (int i = 0; i < response.AstOutputLength; i++)
                {
                    var bizItm = response.AstOutput(i).Value;
                    WCATSWPF.ViewModel.Strategy.PortfolioService.ClientOperateLogItem itm = new WCATSWPF.ViewModel.Strategy.PortfolioService.ClientOperateLogItem();
                    for (int j = 0; j < bizItm.AstColValLength; j++)
                    {
                        try
                        {
                            var colVal = bizItm.AstColVal(j).Value;
                            string colName = colVal.SzColName;
                            string colValue = colVal.SzColValue;
                            // Exact-name property lookup; columns without a property are dropped.
                            var prop = itm.GetType().GetProperty(colName);
                            prop?.SetValue(itm, colValue);
                        }
                        catch (Exception ex)
                        {
                            // The item is still added after a failed column, and the -1 code
                            // persists.
                            ret.nRetCode = -1;
                            ret.sErrorMsg = ex.Message;
                            WHelper.AppendEventLog(Const.LogLevel.Error, $"Biz QueryClientOperateLog {ret.sErrorMsg}");
                        }
                    }
                    ret.retVal.Add(itm);
                }
            }
            catch (Exception ex)
            {
                // Exceptions become code -1 with the message prefixed by "Exception: ".
                WHelper.AppendEventLog(Const.LogLevel.Error, "Biz QueryClientOperateLog Exception: {0}", ex.ToString());
                ret.nRetCode = -1;
                ret.sErrorMsg = "Exception: " + ex.Message;
            }
            return ret;
        }

    }
}
