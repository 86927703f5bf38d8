/*
 * Wraps six portfolio-service, margin and credit calls, each an async method that builds one
 * FlatBuffers request, sends it through CATSUtilityAdapter.QueryFlatBuffer and folds the outcome
 * into a CRetVal. Five of them first translate the caller's account pair with
 * TranslateFastToHSAcct and use the translated type and account in every request field, while
 * QueryMargincCientPnl sends the pair unchanged. Each request is one row of name/value string
 * columns, the method's own columns first and then those from SetPortfolioSvcCommonParam, wrapped
 * in a Request carrying the service name and then in a RootData, finished, Base64-encoded and
 * sent. Errors surface in order: account translation, transport code, then the response's IRetCode
 * and SzErrInfo, and any thrown exception is logged and reported as -1. The methods share no state
 * with one another here; each owns its builder and its result.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CATSBizManager_CSharp;
using zentevia;
using Google.FlatBuffers;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.FinancingMargin;
using WCATSWPF.ViewModel.Strategy.PortfolioService;

namespace WCATSWPF.CATSAdapter;

/// <summary>
/// 故事策略组合服务，两融，增信接口封装
/// </summary>
internal static partial class CATSDLIAwaitAdapter
{
    #region 故事策略组合服务[多头]
    /// <summary>
    /// 投组行情买券交易计划确认-->多空皆可
    /// </summary>
    /// <param name="acctType"></param>
    /// <param name="acct"></param>
    /// <param name="vacId"></param>
    /// <param name="planId"></param>
    /// <param name="algoParamVo"></param>
    /// <param name="limitPrice"></param>
    /// <param name="taskIds"></param>
    /// <param name="aggressiveLevel"></param>
    /// <returns></returns>
    public static async Task<CRetVal<string>> ExecuteTxnPlanConfirm(string acctType, string acct, string vacId, string planId, string algoParamVo, string limitPrice = "", string taskIds = "", string aggressiveLevel = "")
    {
        // The result starts as an empty string, so a successful response with no output rows or
        // columns returns "" rather than null.
        CRetVal<string> retVal = new();
        retVal.retVal = String.Empty;
        try
        {
            var fastAcctInfo = await AgreeMarginAutoHSCreditAcctTradeLoginMng.TranslateFastToHSAcct(acctType, acct); // 快速账户转换到恒生信用账户
            // On failure the error is recorded and the call returns before any request is built.
            if (fastAcctInfo.nRetCode != 0)
            {
                retVal.nRetCode = fastAcctInfo.nRetCode;
                retVal.sErrorMsg = fastAcctInfo.sErrorMsg;
                return retVal;
            }
            // From here on the translated type and account replace the caller's values, so
            // GetFundAcct and SetPortfolioSvcCommonParam both work from the credit account rather
            // than the one passed in.
            acctType = fastAcctInfo.retVal.Item1;
            acct = fastAcctInfo.retVal.Item2;
            #region 构建请求包体
            // The request carries exactly one row, numbered 0, holding every parameter as a named
            // string column.
            int seqNo = 0;
            string svcName = SvcTxnPlanConfirm;
            // 1024 bytes is only the starting capacity; the FlatBuffers builder grows its buffer
            // as strings and tables are added.
            var builder = new FlatBufferBuilder(1024);
            List<Offset<ColVal>> offsetList = new();
            // Each column pairs a literal field name with a string value; null arguments are sent
            // as empty strings, and a null from GetFundAcct also becomes an empty finAcNo.
            offsetList.AddRange(new Offset<ColVal>[]{
                    ColVal.CreateColVal(builder, builder.CreateString("finAcNo"), builder.CreateString(GetFundAcct(acctType, acct) ?? "")),
                    ColVal.CreateColVal(builder, builder.CreateString("vacId"), builder.CreateString(vacId ?? "")),
                    ColVal.CreateColVal(builder, builder.CreateString("planId"), builder.CreateString(planId ?? "")),
                    ColVal.CreateColVal(builder, builder.CreateString("aggressiveLevel"), builder.CreateString(aggressiveLevel ?? "")),
                    ColVal.CreateColVal(builder, builder.CreateString("algoParamVo"), builder.CreateString(algoParamVo ?? ""))
                });
            // limitPrices and taskIds are added only when a non-blank limit price is given, so
            // with the default limitPrice of "" the request omits both columns even if taskIds was
            // passed.
            if (!string.IsNullOrWhiteSpace(limitPrice))
            {
                offsetList.AddRange(new Offset<ColVal>[]{
                    ColVal.CreateColVal(builder, builder.CreateString("limitPrices"), builder.CreateString(limitPrice)),
                    ColVal.CreateColVal(builder, builder.CreateString("taskIds"), builder.CreateString(taskIds)),
                });
            }
            // Shared portfolio-service columns go after the method-specific ones, built on the
            // same builder from the translated account.
            offsetList.AddRange(SetPortfolioSvcCommonParam(acctType, acct, builder));
            // Each child is created before the table that points to it (column tables, then their
            // vector, then the row, request and root), because FlatBuffers cannot build a table
            // while another one is still open.
            var dataRow = Row.CreateRow(builder, seqNo, Row.CreateAstColValVector(builder, offsetList.ToArray()));
            var reqMsg = Request.CreateRequest(builder, builder.CreateString(svcName), dataRow);
            // The root stores the request as a union: TransData.Request tags the member type and
            // reqMsg.Value supplies its offset.
            var root = RootData.CreateRootData(builder, TransData.Request, reqMsg.Value);
            // Finish must come after the root is built and before DataBuffer is read; it writes
            // the root offset that readers start from.
            builder.Finish(root.Value);
            // ToSizedArray copies only the bytes in use rather than the whole backing buffer, and
            // the Base64 text of those bytes is the payload that is sent.
            var str = Convert.ToBase64String(builder.DataBuffer.ToSizedArray());
            // The payload is decoded back into readable text only for the info log; the encoded
            // str is what goes to the service.
            string sPackage = PortfolioServiceUtils.DecodeFlatbufferRequest(str);
            WHelper.AppendEventLog(LogLevel.Info, "Biz ExecuteTxnPlanConfirm " + sPackage);
            #endregion
            // The request name passed next to the payload comes from GetPortfolioServiceReqName
            // for the same service constant that was written into the Request.
            var bizRetVal = await CATSUtilityAdapter.QueryFlatBuffer(GetPortfolioServiceReqName(SvcTxnPlanConfirm), str, CATSBizManager.GetInstance());
            // A nonzero transport code means no response buffer is parsed; that code and message
            // are passed up unchanged.
            if (bizRetVal.nRetCode != 0)
            {

                retVal.nRetCode = bizRetVal.nRetCode;
                retVal.sErrorMsg = bizRetVal.sErrorMsg;
                return retVal;
            }
            #region 解析返回包体
            // The reply is read as a RootData whose union holds a Response; if the union is
            // absent, .Value throws and the outer handler reports -1.
            Response response = RootData.GetRootAsRootData(bizRetVal.retVal).StData<Response>().Value;
            // A nonzero service code is returned with its SzErrInfo before any output rows are
            // read.
            if (response.IRetCode != 0)
            {
                retVal.nRetCode = response.IRetCode;
                retVal.sErrorMsg = response.SzErrInfo;
                return retVal;
            }
            // Every column value overwrites the result, so only the last column of the last row
            // survives: rows [(a,"x"),(b,"y")] then [(c,"z")] return "z". The column name is read
            // but plays no part in which value is kept.
            for (int i = 0; i < response.AstOutputLength; i++)
            {
                Row row = response.AstOutput(i).Value;
                for (int j = 0; j < row.AstColValLength; ++j)
                {
                    // A failure reading one column marks the whole call -1 and is logged, but the
                    // loops go on, so later columns can still replace retVal.retVal while the code
                    // stays -1.
                    try
                    {
                        var colfield = row.AstColVal(j).Value;
                        var colName = colfield.SzColName;
                        var colValue = colfield.SzColValue;
                        retVal.retVal = colValue;
                    }
                    catch (System.Exception exp)
                    {
                        retVal.nRetCode = -1;
                        retVal.sErrorMsg = exp.Message;
                        WHelper.AppendEventLog(LogLevel.Error, "Biz ExecuteTxnPlanConfirm " + retVal.sErrorMsg);
                    }

                }
            }
            #endregion
        }
        catch (System.Exception exp)
        {
            // Exceptions from translation, building, sending or parsing all land here; the full
            // text is logged and the caller gets -1 with the message prefixed by "Exception: ".
            WHelper.AppendEventLog(LogLevel.Error, "Biz ExecuteTxnPlanConfirm Exception: {0}", exp.ToString());
            retVal.nRetCode = -1;
            retVal.sErrorMsg = $"Exception: {exp.Message}";
        }
        return retVal;
    }

    /// <summary>
    /// 投组行情
    /// 买券/卖券人工停止任务
    /// 理财视图显示需要
    /// </summary>
    /// <param name="acctType"></param>
    /// <param name="acct"></param>
    /// <param name="vacId"></param>
    /// <param name="planId"></param>
    /// <returns></returns>
    public static async Task<CRetVal<string>> QueryMarginManualStop(string acctType, string acct, string vacId, string planId)
    {
        // As in ExecuteTxnPlanConfirm, an empty string is returned when the response carries no
        // columns.
        CRetVal<string> retVal = new();
        retVal.retVal = string.Empty;
        try
        {
            var fastAcctInfo = await AgreeMarginAutoHSCreditAcctTradeLoginMng.TranslateFastToHSAcct(acctType, acct); // 快速账户转换到恒生信用账户
            // As with the contract, repayment and transfer calls, a failed translation returns
            // here before any request is built.
            if (fastAcctInfo.nRetCode != 0)
            {
                retVal.nRetCode = fastAcctInfo.nRetCode;
                retVal.sErrorMsg = fastAcctInfo.sErrorMsg;
                return retVal;
            }
            // The translated credit account replaces both arguments before any field is built.
            acctType = fastAcctInfo.retVal.Item1;
            acct = fastAcctInfo.retVal.Item2; 
            #region 构建请求包体
            int seqNo = 0;
            // The request has the same shape as the plan confirmation, but only the account, vacId
            // and planId columns go in, under the manual-stop service name.
            string svcName = SvcTxnPlanManualStop;
            var builder = new FlatBufferBuilder(1024);
            List<Offset<ColVal>> offsetList = new();
            offsetList.AddRange(new Offset<ColVal>[]{
                ColVal.CreateColVal(builder, builder.CreateString("finAcNo"), builder.CreateString(GetFundAcct(acctType, acct) ?? "")),
                ColVal.CreateColVal(builder, builder.CreateString("vacId"), builder.CreateString(vacId ?? "")),
                ColVal.CreateColVal(builder, builder.CreateString("planId"), builder.CreateString(planId ?? "")),
            });
            offsetList.AddRange(SetPortfolioSvcCommonParam(acctType, acct, builder));
            var dataRow = Row.CreateRow(builder, seqNo, Row.CreateAstColValVector(builder, offsetList.ToArray()));
            var reqMsg = Request.CreateRequest(builder, builder.CreateString(svcName), dataRow);
            var root = RootData.CreateRootData(builder, TransData.Request, reqMsg.Value);
            builder.Finish(root.Value);
            var str = Convert.ToBase64String(builder.DataBuffer.ToSizedArray());
            string sPackage = PortfolioServiceUtils.DecodeFlatbufferRequest(str);
            WHelper.AppendEventLog(LogLevel.Info, "Biz QueryMarginManualStop " + sPackage);
            #endregion
            var bizRetVal = await CATSUtilityAdapter.QueryFlatBuffer(GetPortfolioServiceReqName(SvcTxnPlanManualStop), str, CATSBizManager.GetInstance());
            if (bizRetVal.nRetCode != 0)
            {

                retVal.nRetCode = bizRetVal.nRetCode;
                retVal.sErrorMsg = bizRetVal.sErrorMsg;
                return retVal;
            }
            #region 解析返回包体
            // Parsing follows the plan confirmation: a missing union throws to the outer handler,
            // and a nonzero IRetCode returns before rows are read.
            Response response = RootData.GetRootAsRootData(bizRetVal.retVal).StData<Response>().Value;
            if (response.IRetCode != 0)
            {
                retVal.nRetCode = response.IRetCode;
                retVal.sErrorMsg = response.SzErrInfo;
                return retVal;
            }
            // The result is again the last column value read, and a failure on one column sets -1
            // without stopping the loops.
            for (int i = 0; i < response.AstOutputLength; i++)
            {
                Row row = response.AstOutput(i).Value;
                for (int j = 0; j < row.AstColValLength; ++j)
                {
                    try
                    {
                        var colfield = row.AstColVal(j).Value;
                        var colName = colfield.SzColName;
                        var colValue = colfield.SzColValue;
                        retVal.retVal = colValue;
                    }
                    catch (System.Exception exp)
                    {
                        retVal.nRetCode = -1;
                        retVal.sErrorMsg = exp.Message;
                        WHelper.AppendEventLog(LogLevel.Error, "Biz QueryMarginManualStop " + retVal.sErrorMsg);
                    }

                }
            }
            #endregion
        }
        catch (System.Exception exp)
        {
            WHelper.AppendEventLog(LogLevel.Error, "Biz QueryMarginManualStop Exception: {0}", exp.ToString());
            retVal.nRetCode = -1;
            retVal.sErrorMsg = $"Exception: {exp.Message}";
        }
        return retVal;
    }
    /// <summary>
    /// 理财视图客户统仓盈亏
    /// </summary>
    /// <param name="acctType"></param>
    /// <param name="acct"></param>
    /// <param name="vacId"></param>
    /// <param name="period"></param>
    /// <returns></returns>
    public static async Task<CRetVal<List<ClientPnlItem>>> QueryMargincCientPnl(string acctType, string acct, string vacId, string period)
    {
        CRetVal<List<ClientPnlItem>> retVal = new();
        // The list is created before the try, so callers always get a non-null list: empty after a
        // transport or service failure, or holding whatever items were added before an exception.
        retVal.retVal = new();
        try
        {
            #region 构建请求包体
            // Unlike the other calls here, the account pair is not translated first; the caller's
            // acctType and acct go straight into GetFundAcct and SetPortfolioSvcCommonParam.
            int seqNo = 0;
            string svcName = SvcClientPnl;
            var builder = new FlatBufferBuilder(1024);
            List<Offset<ColVal>> offsetList = new();
            offsetList.AddRange(new Offset<ColVal>[]{
                ColVal.CreateColVal(builder, builder.CreateString("finAcNo"), builder.CreateString(GetFundAcct(acctType, acct) ?? "")),
                ColVal.CreateColVal(builder, builder.CreateString("vacId"), builder.CreateString(vacId ?? "")),
                ColVal.CreateColVal(builder, builder.CreateString("period"), builder.CreateString(period ?? "")),
            });
            offsetList.AddRange(SetPortfolioSvcCommonParam(acctType, acct, builder));
            var dataRow = Row.CreateRow(builder, seqNo, Row.CreateAstColValVector(builder, offsetList.ToArray()));
            var reqMsg = Request.CreateRequest(builder, builder.CreateString(svcName), dataRow);
            var root = RootData.CreateRootData(builder, TransData.Request, reqMsg.Value);
            builder.Finish(root.Value);
            var str = Convert.ToBase64String(builder.DataBuffer.ToSizedArray());
            string sPackage = PortfolioServiceUtils.DecodeFlatbufferRequest(str);
            WHelper.AppendEventLog(LogLevel.Info, "Biz QueryMargincCientPnl " + sPackage);
            #endregion
            var bizRetVal = await CATSUtilityAdapter.QueryFlatBuffer(GetPortfolioServiceReqName(SvcClientPnl), str, CATSBizManager.GetInstance());
            // Success is nested rather than returned early: transport and service failures fall to
            // the else branches, which copy code and message and leave the list empty.
            if (bizRetVal.nRetCode == 0)
            {
                RootData rootData = RootData.GetRootAsRootData(bizRetVal.retVal);
                Response response = rootData.StData<Response>().Value;
                if (response.IRetCode == 0)
                {
                    for (int i = 0; i < response.AstOutputLength; i++)
                    {
                        Row row = response.AstOutput(i).Value;
                        // Each output row becomes one ClientPnlItem, even when none of its columns
                        // matches a property.
                        ClientPnlItem msgFld = new ClientPnlItem();
                        for (int j = 0; j < row.AstColValLength; ++j)
                        {
                            var colfield = row.AstColVal(j).Value;
                            var colName = colfield.SzColName;
                            var colValue = colfield.SzColValue;
                            // Columns map by reflection to a public instance property whose name
                            // equals the column name exactly, case included; a name with no such
                            // property gives null and is skipped.
                            var property = msgFld.GetType().GetProperty(colName);
                            // SetValue receives the raw string, so a matching property that is not
                            // string-typed or has no setter throws, which reaches the outer
                            // handler and ends the whole call with -1.
                            property?.SetValue(msgFld, colValue);
                        }
                        // Items are appended in the order the service returns its rows.
                        retVal.retVal.Add(msgFld);
                    }
                }
                else
                {
                    // A nonzero service code is copied out with its message and no rows are read.
                    retVal.nRetCode = response.IRetCode;
                    retVal.sErrorMsg = response.SzErrInfo;
                }
            }
            else
            {
                retVal.nRetCode = bizRetVal.nRetCode;
                retVal.sErrorMsg = bizRetVal.sErrorMsg;
            }
        }
        catch (System.Exception exp)
        {
            WHelper.AppendEventLog(LogLevel.Error, "Biz QueryMargincCientPnl Exception: {0}", exp.ToString());
            retVal.nRetCode = -1;
            retVal.sErrorMsg = $"Exception: {exp.Message}";
        }
        return retVal;
    }

    /// <summary>
    /// 理财视图TA协议申请修改服务，主要包括合同续期等
    /// </summary>
    /// <param name="acctType"></param>
    /// <param name="acct"></param>
    /// <param name="vacId"></param>
    /// <param name="extendFlag"></param>
    /// <returns></returns>
    public static async Task<CRetVal<string>> DoClientContractExtendMod(string acctType, string acct, string vacId, string extendFlag)
    {
        CRetVal<string> retVal = new();
        // The originals are kept in tmpAcctType and tmpAcct for the translation call, because
        // acctType and acct are overwritten with the translated pair right after it.
        string tmpAcctType = acctType, tmpAcct = acct;
        try
        {
            var fastAcctInfo = await AgreeMarginAutoHSCreditAcctTradeLoginMng.TranslateFastToHSAcct(tmpAcctType, tmpAcct); // 快速账户转换到恒生信用账户
            // A failed translation returns its own code and message, and no request is sent.
            if (fastAcctInfo.nRetCode != 0)
            {
                retVal.nRetCode = fastAcctInfo.nRetCode;
                retVal.sErrorMsg = fastAcctInfo.sErrorMsg;
                return retVal;
            }
            acctType = fastAcctInfo.retVal.Item1;
            acct = fastAcctInfo.retVal.Item2;
            #region 构建请求包体
            int seqNo = 0;
            string svcName = SvcClientContractExtendMod;
            var builder = new FlatBufferBuilder(1024);
            List<Offset<ColVal>> offsetList = new();
            // extendFlag is forwarded as given, with null sent as an empty string; this method
            // attaches no meaning to its values.
            offsetList.AddRange(new Offset<ColVal>[]{
                ColVal.CreateColVal(builder, builder.CreateString("finAcNo"), builder.CreateString(GetFundAcct(acctType, acct) ?? "")),
                ColVal.CreateColVal(builder, builder.CreateString("vacId"), builder.CreateString(vacId ?? "")),
                ColVal.CreateColVal(builder, builder.CreateString("extendFlag"), builder.CreateString(extendFlag ?? "")),
            });
            // Common columns are built from the translated account, not from the tmp copies.
            offsetList.AddRange(SetPortfolioSvcCommonParam(acctType, acct, builder));
            var dataRow = Row.CreateRow(builder, seqNo, Row.CreateAstColValVector(builder, offsetList.ToArray()));
            var reqMsg = Request.CreateRequest(builder, builder.CreateString(svcName), dataRow);
            var root = RootData.CreateRootData(builder, TransData.Request, reqMsg.Value);
            builder.Finish(root.Value);
            var str = Convert.ToBase64String(builder.DataBuffer.ToSizedArray());
            string sPackage = PortfolioServiceUtils.DecodeFlatbufferRequest(str);
            WHelper.AppendEventLog(LogLevel.Info, "Biz DoClientContractExtendMod " + sPackage);
            #endregion
            var bizRetVal = await CATSUtilityAdapter.QueryFlatBuffer(GetPortfolioServiceReqName(SvcClientContractExtendMod), str, CATSBizManager.GetInstance());
            // No output rows are read: on transport success the service's IRetCode and SzErrInfo
            // become the result, so zero there means success and retVal.retVal is never assigned.
            if (bizRetVal.nRetCode == 0)
            {
                Response response = RootData.GetRootAsRootData(bizRetVal.retVal).StData<Response>().Value;
                retVal.nRetCode = response.IRetCode;
                retVal.sErrorMsg = response.SzErrInfo;
            }
            else
            {
                retVal.nRetCode = bizRetVal.nRetCode;
                retVal.sErrorMsg = bizRetVal.sErrorMsg;
            }
        }
        catch (System.Exception exp)
        {
            WHelper.AppendEventLog(LogLevel.Error, "Biz DoClientContractExtendMod Exception: {0}", exp.ToString());
            retVal.nRetCode = -1;
            retVal.sErrorMsg = $"Exception: {exp.Message}";
        }
        return retVal;
    }
    /// <summary>
    /// 代理信用交易信用资金归还
    /// </summary>
    /// <param name="acctType"></param>
    /// <param name="acct"></param>
    /// <param name="vacId"></param>
    /// <param name="occurBalance"></param>
    /// <returns></returns>
    public static async Task<CRetVal<string>> DoCreditTradeDelegateCashRepayment(string acctType, string acct, string vacId, string occurBalance)
    {
        CRetVal<string> retVal = new();
        // Copies are taken before translation for the same reason as in DoClientContractExtendMod.
        string tmpAcctType = acctType, tmpAcct = acct;
        try
        {
            var fastAcctInfo = await AgreeMarginAutoHSCreditAcctTradeLoginMng.TranslateFastToHSAcct(tmpAcctType, tmpAcct); // 快速账户转换到恒生信用账户
            if (fastAcctInfo.nRetCode != 0)
            {
                retVal.nRetCode = fastAcctInfo.nRetCode;
                retVal.sErrorMsg = fastAcctInfo.sErrorMsg;
                return retVal;
            }
            acctType = fastAcctInfo.retVal.Item1;
            acct = fastAcctInfo.retVal.Item2;
            #region 构建请求包体
            int seqNo = 0;
            string svcName = SvcCreditTradeDelegateCashRepayment;
            var builder = new FlatBufferBuilder(1024);
            List<Offset<ColVal>> offsetList = new();
            // A null occurBalance is sent as "0" instead of an empty string, unlike the other
            // nullable fields.
            offsetList.AddRange(new Offset<ColVal>[]{
                ColVal.CreateColVal(builder, builder.CreateString("finAcNo"), builder.CreateString(GetFundAcct(acctType, acct) ?? "")),
                ColVal.CreateColVal(builder, builder.CreateString("vacId"), builder.CreateString(vacId ?? "")),
                ColVal.CreateColVal(builder, builder.CreateString("occurBalance"), builder.CreateString(occurBalance ?? "0")),
                ColVal.CreateColVal(builder, builder.CreateString("assetProp"), builder.CreateString("7")),
                ColVal.CreateColVal(builder, builder.CreateString("moneyType"), builder.CreateString("0")),
                ColVal.CreateColVal(builder, builder.CreateString("payType"), builder.CreateString("0")),
                ColVal.CreateColVal(builder, builder.CreateString("compactId"), builder.CreateString("")),
                ColVal.CreateColVal(builder, builder.CreateString("cashgroupProp"), builder.CreateString("1")),
                ColVal.CreateColVal(builder, builder.CreateString("compactIdStr"), builder.CreateString("")),
                ColVal.CreateColVal(builder, builder.CreateString("repayType"), builder.CreateString("")),
            });
            // The shared columns follow the fixed ones, built from the translated account.
            offsetList.AddRange(SetPortfolioSvcCommonParam(acctType, acct, builder));
            var dataRow = Row.CreateRow(builder, seqNo, Row.CreateAstColValVector(builder, offsetList.ToArray()));
            var reqMsg = Request.CreateRequest(builder, builder.CreateString(svcName), dataRow);
            var root = RootData.CreateRootData(builder, TransData.Request, reqMsg.Value);
            builder.Finish(root.Value);
            var str = Convert.ToBase64String(builder.DataBuffer.ToSizedArray());
            string sPackage = PortfolioServiceUtils.DecodeFlatbufferRequest(str);
            WHelper.AppendEventLog(LogLevel.Info, "Biz DoCreditTradeDelegateCashRepayment " + sPackage);
            #endregion
            var bizRetVal = await CATSUtilityAdapter.QueryFlatBuffer(GetPortfolioServiceReqName(SvcCreditTradeDelegateCashRepayment), str, CATSBizManager.GetInstance());
            // Only the response code and message are returned; any output rows are ignored.
            if (bizRetVal.nRetCode == 0)
            {
                Response response = RootData.GetRootAsRootData(bizRetVal.retVal).StData<Response>().Value;
                retVal.nRetCode = response.IRetCode;
                retVal.sErrorMsg = response.SzErrInfo;
            }
            else
            {
                retVal.nRetCode = bizRetVal.nRetCode;
                retVal.sErrorMsg = bizRetVal.sErrorMsg;
            }
        }
        catch (System.Exception exp)
        {
            WHelper.AppendEventLog(LogLevel.Error, "Biz DoCreditTradeDelegateCashRepayment Exception: {0}", exp.ToString());
            retVal.nRetCode = -1;
            retVal.sErrorMsg = $"Exception: {exp.Message}";
        }
        return retVal;
    }

    /// <summary>
    /// 提交代理资金系统资金划转
    /// </summary>
    /// <param name="acctType"></param>
    /// <param name="acct"></param>
    /// <param name="vacId"></param>
    /// <param name="acctTransDirection"></param>
    /// <param name="occurBalance"></param>
    /// <param name="remark"></param>
    /// <returns></returns>
    public static async Task<CRetVal<string>> DoCreditTradeDelegateFundTransfer(string acctType, string acct, string vacId, string acctTransDirection, string occurBalance, string remark)
    {
        CRetVal<string> retVal = new();
        string tmpAcctType = acctType, tmpAcct = acct;
        try
        {
            var fastAcctInfo = await AgreeMarginAutoHSCreditAcctTradeLoginMng.TranslateFastToHSAcct(tmpAcctType, tmpAcct); // 快速账户转换到恒生信用账户
            if (fastAcctInfo.nRetCode != 0)
            {
                retVal.nRetCode = fastAcctInfo.nRetCode;
                retVal.sErrorMsg = fastAcctInfo.sErrorMsg;
                return retVal;
            }
            acctType = fastAcctInfo.retVal.Item1;
            acct = fastAcctInfo.retVal.Item2;
            #region 构建请求包体
            int seqNo = 0;
            string svcName = SvcCreditTradeDelegateFundTransfer;
            var builder = new FlatBufferBuilder(1024);
            List<Offset<ColVal>> offsetList = new();
            // Direction, amount and remark come from the caller; a null amount again becomes "0"
            // while the other nulls become empty strings.
            offsetList.AddRange(new Offset<ColVal>[]{
                ColVal.CreateColVal(builder, builder.CreateString("finAcNo"), builder.CreateString(GetFundAcct(acctType, acct) ?? "")),
                ColVal.CreateColVal(builder, builder.CreateString("vacId"), builder.CreateString(vacId ?? "")),
                ColVal.CreateColVal(builder, builder.CreateString("acctTransDirection"), builder.CreateString(acctTransDirection ?? "")),
                ColVal.CreateColVal(builder, builder.CreateString("occurBalance"), builder.CreateString(occurBalance ?? "0")),
                ColVal.CreateColVal(builder, builder.CreateString("remark"), builder.CreateString(remark ?? "")),
            });
            // Shared columns go last here as well, built from the translated account.
            offsetList.AddRange(SetPortfolioSvcCommonParam(acctType, acct, builder));
            var dataRow = Row.CreateRow(builder, seqNo, Row.CreateAstColValVector(builder, offsetList.ToArray()));
            var reqMsg = Request.CreateRequest(builder, builder.CreateString(svcName), dataRow);
            var root = RootData.CreateRootData(builder, TransData.Request, reqMsg.Value);
            builder.Finish(root.Value);
            var str = Convert.ToBase64String(builder.DataBuffer.ToSizedArray());
            string sPackage = PortfolioServiceUtils.DecodeFlatbufferRequest(str);
            WHelper.AppendEventLog(LogLevel.Info, "Biz DoCreditTradeDelegateFundTransfer " + sPackage);
            #endregion
            var bizRetVal = await CATSUtilityAdapter.QueryFlatBuffer(GetPortfolioServiceReqName(SvcCreditTradeDelegateFundTransfer), str, CATSBizManager.GetInstance());
            // Outcome handling matches the repayment call: a transport error first, otherwise the
            // service's IRetCode and SzErrInfo, with rows ignored.
            if (bizRetVal.nRetCode == 0)
            {
                Response response = RootData.GetRootAsRootData(bizRetVal.retVal).StData<Response>().Value;
                retVal.nRetCode = response.IRetCode;
                retVal.sErrorMsg = response.SzErrInfo;
            }
            else
            {
                retVal.nRetCode = bizRetVal.nRetCode;
                retVal.sErrorMsg = bizRetVal.sErrorMsg;
            }
        }
        catch (System.Exception exp)
        {
            WHelper.AppendEventLog(LogLevel.Error, "Biz DoCreditTradeDelegateFundTransfer Exception: {0}", exp.ToString());
            retVal.nRetCode = -1;
            retVal.sErrorMsg = $"Exception: {exp.Message}";
        }
        return retVal;
    }
    #endregion

}
