/*
 * Sends margin-trading queries to a portfolio service as FlatBuffers and maps the replies into
 * view-model items. Each public method first translates the caller's account into another account
 * pair. It then builds one request row of name/value columns, appends the shared columns from
 * SetPortfolioSvcCommonParam, wraps the row in a Request under a service name, Base64-encodes it,
 * logs a decoded copy and awaits QueryFlatBuffer. Replies are checked twice, first the transport
 * code and then the response's own IRetCode, before each output row's columns are copied by
 * reflection onto same-named properties. Results and errors go back in a CRetVal rather than as
 * exceptions.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Google.FlatBuffers;
using WCATSWPF.ViewModel.Strategy.PortfolioService;
using Newtonsoft.Json.Linq;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel;
using Xceed.Wpf.AvalonDock;
using ZeroMQ;
using WCATSWPF.ViewModel.FinancingMargin;

namespace WCATSWPF.CATSAdapter
{
    using wellavex = zentevia;
    internal static partial class CATSDLIAwaitAdapter
    {
        #region 两融产品列表

        /// <summary>
        /// 融资融券产品列表查询 由 QueryMarginProductList 服务提供
        /// </summary>
        /// <param name="acctType">账户类型</param>
        /// <param name="acct">资金账号</param>
        /// <param name="prodCode">产品代码</param>
        /// <returns></returns>
        public static async Task<CRetVal<List<ProductItem>>> QueryMarginProductList(string acctType, string acct, string prodCode)
        {
            // retVal starts as an empty list, so callers get a non-null list on every error path,
            // including the early return and the catch.
            CRetVal<List<ProductItem>> ret = new CRetVal<List<ProductItem>>();
            ret.retVal = new List<ProductItem>();
            try
            {
                // The original type and account are kept because the lines below overwrite the
                // parameters with the translated pair. The originals are used for the password
                // lookup and are written back onto each returned item.
                string origAcctType = acctType;
                string origAcct = acct;

                // Translation runs before anything is built. A non-zero code here is passed
                // through unchanged and no request is sent.
                var transAcct = await AgreeMarginAutoHSCreditAcctTradeLoginMng.TranslateFastToHSAcct(acctType, acct);

                if (transAcct.nRetCode != 0)
                {
                    ret.nRetCode = transAcct.nRetCode;
                    ret.sErrorMsg = transAcct.sErrorMsg;
                    return ret;
                }

                // From here on, acctType and acct hold the translated pair (Item1 is the type,
                // Item2 the account). Every column below, including the fund account and the
                // common parameters, is derived from them.
                acctType = transAcct.retVal.Item1;
                acct = transAcct.retVal.Item2;

                //获取指定账号的密码
                string sPwd = string.Empty;
                CATSBizManager.GetInstance().GetCatsAcctManager().GetSubAccPwd(CATSAccountInfoAdapter.GetCATSAccountInfo().CatsAccount, origAcctType, origAcct, ref sPwd);
                // 1024 is only the builder's starting capacity; it grows as strings and tables are
                // added.
                FlatBufferBuilder fbb = new FlatBufferBuilder(1024);
                // A null fund account or product code is sent as an empty string rather than left
                // out, so these two names always come ahead of the common parameters.
                List<Offset<wellavex.ColVal>> listColVals = new List<Offset<wellavex.ColVal>>()
                {
                    wellavex.ColVal.CreateColVal(fbb,fbb.CreateString("finAcNo"),fbb.CreateString(CATSDLIAwaitAdapter.GetFundAcct(acctType, acct)!??""))
                    , wellavex.ColVal.CreateColVal(fbb,fbb.CreateString("prodCode"),fbb.CreateString(prodCode??""))
                    
                };
                // The common parameters are appended after the query-specific columns and are
                // built from the translated account, not the original one.
                listColVals.AddRange(SetPortfolioSvcCommonParam(acctType, acct, fbb));

                // All columns go into a single Row, so the service receives one set of inputs per
                // call.
                var row = wellavex.Row.CreateRow(fbb, 0, wellavex.Row.CreateAstColValVector(fbb, listColVals.ToArray()));

                // The service name is used twice in this method: inside the Request here, and
                // mapped through GetPortfolioServiceReqName as the outer request name for
                // QueryFlatBuffer. Both uses take SvcMarginProductList.
                var request = wellavex.Request.CreateRequest(fbb, fbb.CreateString(SvcMarginProductList), row);
                var root = wellavex.RootData.CreateRootData(fbb, wellavex.TransData.Request, request.Value);
                // Finish must run before the buffer is read. ToSizedArray then copies only the
                // written bytes, which are Base64-encoded into the text that is sent.
                fbb.Finish(root.Value);
                string reqMsg = Convert.ToBase64String(fbb.DataBuffer.ToSizedArray());
                // The request is decoded back to readable form only for the info log; the encoded
                // reqMsg is what goes to the service.
                string decodeReq = PortfolioServiceUtils.DecodeFlatbufferRequest(reqMsg);
                WHelper.AppendEventLog(LogLevel.Info, "Biz QueryMarginProductList " + decodeReq);


                var qRetVal = await CATSUtilityAdapter.QueryFlatBuffer(GetPortfolioServiceReqName(SvcMarginProductList), reqMsg, CATSBizManager.GetInstance());

                if (qRetVal.nRetCode == 0)
                {
                    // The raw reply is parsed as a RootData whose payload is read as a Response.
                    // An IRetCode of zero means success; otherwise its code and SzErrInfo are
                    // returned with the empty list.
                    var rootRsp = wellavex.RootData.GetRootAsRootData(qRetVal.retVal);
                    var response = rootRsp.StData<wellavex.Response>().Value;

                    if (response.IRetCode == 0)
                    {
                        // Each output row becomes one ProductItem, so zero rows gives a successful
                        // empty list.
                        for (int i = 0; i < response.AstOutputLength; i++)
                        {
                            var row0 = response.AstOutput(i).Value;

                            ProductItem item = new ProductItem();

                            for (int j = 0; j < row0.AstColValLength; j++)
                            {
                                var data = row0.AstColVal(j).Value;

                                var colName = data.SzColName;
                                var colValue = data.SzColValue;

                                // Columns are matched to properties by exact, case-sensitive name,
                                // and a name with no matching property is skipped because
                                // GetProperty returns null. Values are strings, so a matching
                                // property of another type makes SetValue throw. That exception
                                // reaches the outer catch, which sets code -1 while the list keeps
                                // the items already added.
                                item.GetType().GetProperty(colName)?.SetValue(item, colValue);
                            }

                            // Any acctType or finAcNo values set from the reply are overwritten
                            // with what the caller passed, so items always show the untranslated
                            // account.
                            item.acctType = origAcctType;
                            item.finAcNo = origAcct;

                            ret.retVal.Add(item);
                        }
                    }
                    else
                    {
                        ret.nRetCode = response.IRetCode;
                        ret.sErrorMsg = response.SzErrInfo;
                    }
                }
                else
                {
                    ret.nRetCode = qRetVal.nRetCode;
                    ret.sErrorMsg = qRetVal.sErrorMsg;
                }
            }
            catch (Exception e)
            {
                // Any exception, whether from translation, building or parsing, ends as code -1
                // with the message prefixed by "Exception: ". The full exception text goes only to
                // the log.
                WHelper.AppendEventLog(LogLevel.Error, "Biz QueryMarginProductList Exception: {0}", e.ToString());
                ret.nRetCode = -1;
                ret.sErrorMsg = $"Exception: {e.Message}";
            }

            return ret;
        }

        #endregion

        #region 持仓头寸规划（平仓）

        /// <summary>
        /// 多头持仓头寸规划（平仓）由 QueryMarginTxnPlanGenLongClose 服务提供
        /// </summary>
        /// <param name="acctType"></param>
        /// <param name="acct"></param>
        /// <param name="vacId"></param>
        /// <returns></returns>
        public static async Task<CRetVal<TradePlanItem>> QueryMarginTxnPlanGenLongClose(string acctType, string acct, string vacId)
        {
            // retVal starts as an empty TradePlanItem, so a successful reply with no rows still
            // returns a non-null item with default property values.
            CRetVal<TradePlanItem> ret = new CRetVal<TradePlanItem>();
            ret.retVal = new TradePlanItem();

            try
            {
                // This follows the same translate-then-build sequence as the product list, but the
                // originals are not kept, so nothing is written back onto the result.
                var transAcct = await AgreeMarginAutoHSCreditAcctTradeLoginMng.TranslateFastToHSAcct(acctType, acct);

                if (transAcct.nRetCode != 0)
                {
                    ret.nRetCode = transAcct.nRetCode;
                    ret.sErrorMsg = transAcct.sErrorMsg;
                    return ret;
                }

                acctType = transAcct.retVal.Item1;
                acct = transAcct.retVal.Item2;

                FlatBufferBuilder fbb = new FlatBufferBuilder(1024);
                // vacId takes the place of prodCode as the query-specific column; null becomes an
                // empty string.
                List<Offset<wellavex.ColVal>> listColVals = new List<Offset<wellavex.ColVal>>()
                {
                    wellavex.ColVal.CreateColVal(fbb,fbb.CreateString("finAcNo"),fbb.CreateString(CATSDLIAwaitAdapter.GetFundAcct(acctType, acct)!??""))
                    , wellavex.ColVal.CreateColVal(fbb,fbb.CreateString("vacId"),fbb.CreateString(vacId??""))
                };
                listColVals.AddRange(SetPortfolioSvcCommonParam(acctType, acct, fbb));

                var row = wellavex.Row.CreateRow(fbb, 0, wellavex.Row.CreateAstColValVector(fbb, listColVals.ToArray()));

                var request = wellavex.Request.CreateRequest(fbb, fbb.CreateString(SvcTxnPlanGenLongClose), row);
                var root = wellavex.RootData.CreateRootData(fbb, wellavex.TransData.Request, request.Value);
                fbb.Finish(root.Value);
                string reqMsg = Convert.ToBase64String(fbb.DataBuffer.ToSizedArray());
                string decodeReq = PortfolioServiceUtils.DecodeFlatbufferRequest(reqMsg);
                WHelper.AppendEventLog(LogLevel.Info, "Biz QueryMarginTxnPlanGenLongClose " + decodeReq);

                var qRetVal = await CATSUtilityAdapter.QueryFlatBuffer(GetPortfolioServiceReqName(SvcTxnPlanGenLongClose), reqMsg, CATSBizManager.GetInstance());

                // This early return, and the one after the IRetCode check, leave retVal as the
                // empty item.
                if (qRetVal.nRetCode != 0)
                {
                    ret.nRetCode = qRetVal.nRetCode;
                    ret.sErrorMsg = qRetVal.sErrorMsg;
                    return ret;
                }

                var rootRsp = wellavex.RootData.GetRootAsRootData(qRetVal.retVal);
                var response = rootRsp.StData<wellavex.Response>().Value;

                if (response.IRetCode != 0)
                {
                    ret.nRetCode = response.IRetCode;
                    ret.sErrorMsg = response.SzErrInfo;
                    return ret;
                }

                // Each row builds a new item and assigns it to retVal. With several rows, the
                // returned item is the last row's.
                for (int i = 0; i < response.AstOutputLength; i++)
                {
                    var row0 = response.AstOutput(i).Value;

                    TradePlanItem item = new TradePlanItem();

                    // Each column has its own try, so one failed assignment sets code -1 and is
                    // logged but does not stop the remaining columns or rows. For example, a
                    // string value for a non-string property does this. The caller then gets a
                    // filled item together with code -1 and the last such message.
                    for (int j = 0; j < row0.AstColValLength; j++)
                    {
                        try
                        {
                            var data = row0.AstColVal(j).Value;

                            var colName = data.SzColName;
                            var colValue = data.SzColValue;

                            item.GetType().GetProperty(colName)?.SetValue(item, colValue);
                        }
                        catch (Exception e)
                        {
                            ret.nRetCode = -1;
                            ret.sErrorMsg = $"{e.Message}";
                            WHelper.AppendEventLog(LogLevel.Error, "Biz QueryMarginTxnPlanGenLongClose " + ret.sErrorMsg);
                        }
                    }


                    ret.retVal = item;
                }
            }
            catch (Exception e)
            {
                WHelper.AppendEventLog(LogLevel.Error, "Biz QueryMarginTxnPlanGenLongClose Exception: {0}", e.ToString());
                ret.nRetCode = -1;
                ret.sErrorMsg = $"Exception: {e.Message}";
            }

            return ret;
        }



        #endregion

        #region 持仓头寸规划（增仓）

        /// <summary>
        /// 多头持仓头寸规划（增仓） QueryMarginTxnPlanGenLongIncrCollateral 接口
        /// </summary>
        /// <param name="acctType"></param>
        /// <param name="acct"></param>
        /// <param name="vacId"></param>
        /// <returns></returns>
        public static async Task<CRetVal<List<TradePlanItem>>> QueryMarginTxnPlanGenLongIncrCollateral(string acctType, string acct, string vacId, string amount)
        {
            // Unlike the close plan, this method returns every output row as a list entry.
            CRetVal<List<TradePlanItem>> ret = new CRetVal<List<TradePlanItem>>();
            ret.retVal = new List<TradePlanItem>();

            try
            {
                var transAcct = await AgreeMarginAutoHSCreditAcctTradeLoginMng.TranslateFastToHSAcct(acctType, acct);

                if (transAcct.nRetCode != 0)
                {
                    ret.nRetCode = transAcct.nRetCode;
                    ret.sErrorMsg = transAcct.sErrorMsg;
                    return ret;
                }

                acctType = transAcct.retVal.Item1;
                acct = transAcct.retVal.Item2;


                FlatBufferBuilder fbb = new FlatBufferBuilder(1024);
                // A null amount is sent as the string "0", while a null finAcNo or vacId is sent
                // as an empty string.
                List<Offset<wellavex.ColVal>> listColVals = new List<Offset<wellavex.ColVal>>()
                {
                    wellavex.ColVal.CreateColVal(fbb,fbb.CreateString("finAcNo"),fbb.CreateString(CATSDLIAwaitAdapter.GetFundAcct(acctType, acct)!??""))
                    , wellavex.ColVal.CreateColVal(fbb,fbb.CreateString("vacId"),fbb.CreateString(vacId??""))
                    , wellavex.ColVal.CreateColVal(fbb,fbb.CreateString("amount"),fbb.CreateString(amount??"0"))
                };
                listColVals.AddRange(SetPortfolioSvcCommonParam(acctType, acct, fbb));

                var row = wellavex.Row.CreateRow(fbb, 0, wellavex.Row.CreateAstColValVector(fbb, listColVals.ToArray()));

                // SvcTxnPlanGenLongIncrCollateral names both the inner service and, through
                // GetPortfolioServiceReqName, the outer request below.
                var request = wellavex.Request.CreateRequest(fbb, fbb.CreateString(SvcTxnPlanGenLongIncrCollateral), row);
                var root = wellavex.RootData.CreateRootData(fbb, wellavex.TransData.Request, request.Value);
                fbb.Finish(root.Value);
                string reqMsg = Convert.ToBase64String(fbb.DataBuffer.ToSizedArray());
                string decodeReq = PortfolioServiceUtils.DecodeFlatbufferRequest(reqMsg);
                WHelper.AppendEventLog(LogLevel.Info, "Biz QueryMarginTxnPlanGenLongIncrCollateral " + decodeReq);

                var qRetVal = await CATSUtilityAdapter.QueryFlatBuffer(GetPortfolioServiceReqName(SvcTxnPlanGenLongIncrCollateral), reqMsg, CATSBizManager.GetInstance());

                if (qRetVal.nRetCode != 0)
                {
                    ret.nRetCode = qRetVal.nRetCode;
                    ret.sErrorMsg = qRetVal.sErrorMsg;
                    return ret;
                }

                var rootRsp = wellavex.RootData.GetRootAsRootData(qRetVal.retVal);
                var response = rootRsp.StData<wellavex.Response>().Value;

                if (response.IRetCode != 0)
                {
                    ret.nRetCode = response.IRetCode;
                    ret.sErrorMsg = response.SzErrInfo;
                    return ret;
                }

                for (int i = 0; i < response.AstOutputLength; i++)
                {
                    var row0 = response.AstOutput(i).Value;

                    TradePlanItem item = new TradePlanItem();

                    // Per-column errors behave as in the close plan. Code -1 is recorded, but the
                    // item is still added after the loop, so the list can hold partly filled items
                    // while nRetCode is -1.
                    for (int j = 0; j < row0.AstColValLength; j++)
                    {
                        try
                        {
                            var data = row0.AstColVal(j).Value;

                            var colName = data.SzColName;
                            var colValue = data.SzColValue;

                            item.GetType().GetProperty(colName)?.SetValue(item, colValue);
                        }
                        catch (Exception ex)
                        {
                            ret.nRetCode = -1;
                            ret.sErrorMsg = ex.Message;
                            WHelper.AppendEventLog(LogLevel.Error, "Biz QueryMarginTxnPlanGenLongIncrCollateral " + ret.sErrorMsg);
                        }
                    }

                    ret.retVal.Add(item);
                }
            }
            catch (Exception e)
            {
                // ret already carries -1 and any items added before the exception, so this return
                // gives the same result as falling through.
                WHelper.AppendEventLog(LogLevel.Error, "Biz QueryMarginTxnPlanGenLongIncrCollateral Exception: {0}", e.ToString());
                ret.nRetCode = -1;
                ret.sErrorMsg = $"Exception: " + e.Message;
                return ret;
            }

            return ret;
        }

        #endregion

        /// <summary>
        /// 多头持仓头寸规划（新增） QueryMarginTxnPlanGenLongIncrCollateral 接口
        /// </summary>
        /// <param name="acctType"></param>
        /// <param name="acct"></param>
        /// <param name="vacId"></param>
        /// <returns></returns>
        public static async Task<CRetVal<List<TradePlanItem>>> QueryMarginTxnPlanGenLongIncrNewCollateral(string acctType, string acct, string vacId, string amount, string lever, string openMode)
        {
            // The flow matches the increase-collateral query, with two more inputs and its own
            // service constant. The result is again one list entry per output row.
            CRetVal<List<TradePlanItem>> ret = new CRetVal<List<TradePlanItem>>();
            ret.retVal = new List<TradePlanItem>();

            try
            {
                var transAcct = await AgreeMarginAutoHSCreditAcctTradeLoginMng.TranslateFastToHSAcct(acctType, acct);

                if (transAcct.nRetCode != 0)
                {
                    ret.nRetCode = transAcct.nRetCode;
                    ret.sErrorMsg = transAcct.sErrorMsg;
                    return ret;
                }

                acctType = transAcct.retVal.Item1;
                acct = transAcct.retVal.Item2;


                FlatBufferBuilder fbb = new FlatBufferBuilder(1024);
                // Null amount, lever and openMode are each sent as "0". For example, a call
                // passing only amount "10000" sends lever "0" and openMode "0".
                List<Offset<wellavex.ColVal>> listColVals = new List<Offset<wellavex.ColVal>>()
                {
                    wellavex.ColVal.CreateColVal(fbb,fbb.CreateString("finAcNo"),fbb.CreateString(CATSDLIAwaitAdapter.GetFundAcct(acctType, acct)!??""))
                    , wellavex.ColVal.CreateColVal(fbb,fbb.CreateString("vacId"),fbb.CreateString(vacId??""))
                    , wellavex.ColVal.CreateColVal(fbb,fbb.CreateString("amount"),fbb.CreateString(amount??"0"))
                    , wellavex.ColVal.CreateColVal(fbb,fbb.CreateString("lever"),fbb.CreateString(lever??"0"))
                    , wellavex.ColVal.CreateColVal(fbb,fbb.CreateString("openMode"),fbb.CreateString(openMode??"0"))
                };
                listColVals.AddRange(SetPortfolioSvcCommonParam(acctType, acct, fbb));

                var row = wellavex.Row.CreateRow(fbb, 0, wellavex.Row.CreateAstColValVector(fbb, listColVals.ToArray()));

                // SvcTxnPlanGenLongIncrNewCollateral names both the inner service here and the
                // outer request passed to QueryFlatBuffer.
                var request = wellavex.Request.CreateRequest(fbb, fbb.CreateString(SvcTxnPlanGenLongIncrNewCollateral), row);
                var root = wellavex.RootData.CreateRootData(fbb, wellavex.TransData.Request, request.Value);
                fbb.Finish(root.Value);
                string reqMsg = Convert.ToBase64String(fbb.DataBuffer.ToSizedArray());
                string decodeReq = PortfolioServiceUtils.DecodeFlatbufferRequest(reqMsg);
                WHelper.AppendEventLog(LogLevel.Info, "Biz QueryMarginTxnPlanGenLongIncrCollateral " + decodeReq);

                var qRetVal = await CATSUtilityAdapter.QueryFlatBuffer(GetPortfolioServiceReqName(SvcTxnPlanGenLongIncrNewCollateral), reqMsg, CATSBizManager.GetInstance());

                if (qRetVal.nRetCode != 0)
                {
                    ret.nRetCode = qRetVal.nRetCode;
                    ret.sErrorMsg = qRetVal.sErrorMsg;
                    return ret;
                }

                var rootRsp = wellavex.RootData.GetRootAsRootData(qRetVal.retVal);
                var response = rootRsp.StData<wellavex.Response>().Value;

                if (response.IRetCode != 0)
                {
                    ret.nRetCode = response.IRetCode;
                    ret.sErrorMsg = response.SzErrInfo;
                    return ret;
                }

                // Zero output rows gives success with an empty list.
                for (int i = 0; i < response.AstOutputLength; i++)
                {
                    var row0 = response.AstOutput(i).Value;

                    TradePlanItem item = new TradePlanItem();

                    for (int j = 0; j < row0.AstColValLength; j++)
                    {
                        try
                        {
                            var data = row0.AstColVal(j).Value;

                            var colName = data.SzColName;
                            var colValue = data.SzColValue;

                            // As in the other plan queries, a failing assignment is caught per
                            // column, so this item is still added and later rows are still read.
                            item.GetType().GetProperty(colName)?.SetValue(item, colValue);
                        }
                        catch (Exception ex)
                        {
                            ret.nRetCode = -1;
                            ret.sErrorMsg = ex.Message;
                            WHelper.AppendEventLog(LogLevel.Error, "Biz QueryMarginTxnPlanGenLongIncrNewCollateral " + ret.sErrorMsg);
                        }
                    }

                    ret.retVal.Add(item);
                }
            }
            catch (Exception e)
            {
                // Exceptions from any stage end here with code -1, and items already added stay in
                // the list.
                WHelper.AppendEventLog(LogLevel.Error, "Biz QueryMarginTxnPlanGenLongIncrNewCollateral Exception: {0}", e.ToString());
                ret.nRetCode = -1;
                ret.sErrorMsg = $"Exception: " + e.Message;
                return ret;
            }

            return ret;
        }
    }
}
