/*
 * Sends account-scoped credit and repurchase queries and updates to back-office services and
 * returns each outcome as a CRetVal holding a code, a message and a payload. The key/value queries
 * fill a BizParam, call MDClientBizManager.Query, and map every returned row onto a view model by
 * matching column names to property names. The FlatBuffers requests build a packet in one
 * FlatBufferBuilder, encode it as Base64 and log a decoded copy. The bid queries then pass it to
 * the partial class's _AgreeMarginAuctionFunc or _AgreeMarginAuctionModFunc with a reader callback
 * that fills the result. The other FlatBuffers calls send it through CATSUtilityAdapter and parse
 * the reply here. Each method creates its own builder or BizParam, so calls share no request state
 * inside this file.
 */
namespace WCATSWPF.CATSAdapter;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CATSBizManager_CSharp;
using Google.FlatBuffers;
using protocol;
using zentevia;
using MT = WCATSWPF.ViewModel.SecuritiesLending;
using WCATSWPF.ViewModel.Strategy.PythonBackTest;
using WCATSWPF.Common;

/// <summary>
/// CATS异步接口适配器
/// </summary>
internal static partial class CATSAwaitAdapter
{
    #region 约定购回接口

    /// <summary>
    /// 查询约定购回客户价格出价成交合并请求
    /// 优先北交所的出价成交情况
    /// </summary>
    /// <param name="acctType"></param>
    /// <param name="acct"></param>
    /// <param name="bidCode"></param>
    /// <returns></returns>
    public static async Task<CRetVal<List<MT.AuctionPrameViewModel>>> QueryAgreeMarginBidOrder(string acctType, string acct, string bidCode)
    {
        // reqNo goes into the packet as the service identifier; reqName, resolved from the same
        // constant, is used only for the log line and is handed to the reader callback.
        string reqNo = SvcPriceBidBidOrder;
        string reqName = GetAgreeMarginServiceReqName(SvcPriceBidBidOrder);
        // retVal starts as an empty list, so a caller gets an empty list rather than null when
        // nothing is added; this method never adds rows itself and leaves that to the callback
        // passed to DoFunc.
        var result = new CRetVal<List<MT.AuctionPrameViewModel>>();
        result.retVal = new List<MT.AuctionPrameViewModel>();

        // These copies are stamped on each row the reader maps (PriceBidQueryBidOrderApiAsync).
        var orgAcctType = acctType;
        var orgAcct = acct;

        //获取主会话资金账号
        var fundAcctInfo = MT.SecuritiesLendingHelper.GetFundAcctInfo(acctType, acct);
        // fundAcctInfo may be null, and the FundAccount column is then sent as an empty string
        // through the ?? fallback below.
        var agreeMarginCustAcct = fundAcctInfo?.FundAccount;
        // 开始构建数据包字节数组
        var builder = new FlatBufferBuilder(1024);
        //构造通用请求列
        var astReqCol = SetAgreeMarginCommonParam(acctType, acct, builder);
        //构造请求列
        var astParamCol = new List<Offset<ColVal>>();
        //构造请求列-资券商专用:FundAccount(资金账户)
        astParamCol.Add(ColVal.CreateColVal(builder, builder.CreateString("FundAccount"), builder.CreateString(agreeMarginCustAcct ?? "")));
        // BidCode is added only when IsNullOrEmptyOrWhiteSpace returns false, so a blank bidCode
        // sends FundAccount alone; QueryAgreeMarginDetailBidRound differs and always sends
        // BidCode.
        if (!bidCode.IsNullOrEmptyOrWhiteSpace())
            astParamCol.Add(ColVal.CreateColVal(builder, builder.CreateString("BidCode"), builder.CreateString(bidCode)));
        //构造行数据
        var row_No = 0;// 需要发送的行数量;我们暂时没有批量功能，只填写0
        // Rows are created only after every string and ColVal they point to, because a FlatBuffers
        // table must be started after its children are finished; astReqCol was built by
        // SetAgreeMarginCommonParam on this same builder, so its offsets are valid here.
        var reqRowOffset = Row.CreateRow(builder, row_No, Row.CreateAstColValVector(builder, astReqCol.ToArray()));
        var parRowOffset = Row.CreateRow(builder, row_No, Row.CreateAstColValVector(builder, astParamCol.ToArray()));
        // 构造收/发包
        var requestOffset = Request.CreateRequest(
            builder,
            builder.CreateString(reqNo),
            reqRowOffset,
            parRowOffset
            );
        // The request is wrapped in the RootData union with the TransData.Request tag; Finish must
        // follow this call and come before DataBuffer is read, or the bytes would lack a root
        // offset.
        var rootData = RootData.CreateRootData(builder, TransData.Request, requestOffset.Value);

        // 结束数据包构造
        builder.Finish(rootData.Value);
        //设置发包数据
        var requestStr = System.Convert.ToBase64String(builder.DataBuffer.ToSizedArray());
        // The decoded text feeds only the info log line; the Base64 requestStr is what the
        // callback sends.
        var tmpReqStr = WCATSWPF.ViewModel.SecuritiesLending.SecuritiesLendingHelper.DecodeFlatbufferRequest(requestStr);
        WCATSWPF.Helper.WHelper.AppendEventLog(Const.LogLevel.Info, $" Info of send {reqName}: {tmpReqStr}");

        // 开始发送业务报文
        await _AgreeMarginAuctionFunc.DoFunc(null, () => PriceBidQueryBidOrderApiAsync(reqName, requestStr, result, orgAcctType, orgAcct));

        // Returned after DoFunc completes; codes, message and rows are whatever
        // PriceBidQueryBidOrderApiAsync wrote into result, and if it wrote nothing the caller gets
        // the initial empty list.
        return result;
    }



    #endregion 约定购回接口
    #region 信用公司-约定购回申请业务

    /// <summary>
    /// 查询信用公司约定购回登记单信息
    /// </summary>
    /// <param name="acctType"></param>
    /// <param name="acct"></param>
    /// <param name="trd_date"></param>
    /// <param name="market"></param>
    /// <param name="symbol"></param>
    /// <param name="busi_code"></param>
    /// <param name="order_id"></param>
    /// <param name="app_date_type"></param>
    /// <param name="app_date"></param>
    /// <param name="orderStatus"></param>
    /// <returns></returns>
    public static async Task<CRetVal<List<MT.ContractVoucherInputViewModel>>> QueryCreditAgreeMarginApplyOrder(
        string acctType
        , string acct
        , string trd_date
        , string market
        , string symbol
        , string busi_code
        , string order_id
        , string app_date_type
        , string app_date
        , string orderStatus
        )
    {
        // Key/value query: the returned rows become ContractVoucherInputViewModel objects, with
        // the ACCOUNT column checked against the caller's account.
        var result = new CRetVal<List<MT.ContractVoucherInputViewModel>>();
        result.retVal = new List<MT.ContractVoucherInputViewModel>();
        // bizType and bizSvcType choose the server service; every filter argument is passed as a
        // parameter whether or not it is empty, and query_type is fixed at "0".
        var bizType = "ZENTEVIA";
        var bizSvcType = "QryDirectTradeComapctInfo";
        // The BizParam is disposed when the using block ends, after the awaited query and the row
        // mapping have both finished.
        using (var param = CATSBizManager.BizParam.CreateInstance())
        {
            param.SetParam("acct_type", acctType);
            param.SetParam("acct", acct);
            param.SetParam("query_type", "0");
            param.SetParam("order_id", order_id);
            param.SetParam("trd_date", trd_date);
            param.SetParam("market", market);
            param.SetParam("symbol", symbol);
            param.SetParam("busi_code", busi_code);
            param.SetParam("app_date_type", app_date_type);
            param.SetParam("app_date", app_date);
            param.SetParam("order_status", orderStatus);

            var retData = await MDClientBizManager.GetInstance().Query(bizType, bizSvcType, param);
            // The server code and message are copied first; the success branch then replaces the
            // code, and the failure branch replaces both.
            result.nRetCode = retData.nRetCode;
            result.sErrorMsg = retData.sErrorMsg;
            if (retData.nRetCode == 0)
            {
                // A count of zero or less yields e_return_epmty_data with an empty list, and
                // retDataset is not read at all.
                if (retData.nCount <= 0)
                {
                    result.nRetCode = CRetCodeType.e_return_epmty_data;
                }
                else
                {
                    result.nRetCode = CRetCodeType.e_return_success;
                    //获取主会话资金账号
                    var fundAcctInfo = MT.SecuritiesLendingHelper.GetFundAcctInfo(acctType, acct);
                    var agreeMarginCustAcct = fundAcctInfo?.FundAccount;
                    foreach (var row in retData.retDataset)
                    {
                        // Rows without columns are skipped, but a row whose columns match no
                        // property still adds a model with default values.
                        if (row.AstColSet.Count == 0)
                        {
                            continue;
                        }

                        var aviewData = new MT.ContractVoucherInputViewModel();
                        foreach (var col in row.AstColSet)
                        {
                            // The column key must equal a public property name exactly, since
                            // Type.GetProperty(string) matches case-sensitively; columns with no
                            // matching property are dropped without error.
                            var prop = typeof(MT.ContractVoucherInputViewModel).GetProperty(col.Key);
                            if (prop != null)
                            {
                                // Only the ACCOUNT column is checked, and a mismatch leaves only that
                                // property unset. Type "0" accepts the raw or eight-digit
                                // zero-padded account. Type "1" compares against the fund account
                                // from the main session, not against acct, so a null fund account
                                // rejects every value.
                                if (col.Key == nameof(MT.ContractVoucherInputViewModel.ACCOUNT) &&
                                                    ((acctType == "0" &&
                                                     (col.Value != acct &&
                                                      col.Value != acct.PadLeft(8, '0')
                                                      )) ||
                                                    (acctType == "1" &&
                                                    col.Value != agreeMarginCustAcct
                                                    ))
                                )
                                {
                                    continue;
                                }
                                // Every column that passes the filter is written through
                                // SetValueWithConvert with its raw string value.
                                prop.SetValueWithConvert(aviewData, col.Value);
                            }
                        }

                        result.retVal.Add(aviewData);
                    }
                }
            }
            else
            {
                // The server's code and message survive only in this warning log; the two
                // assignments below hand the caller the generic failure code and its text instead.
                WCATSWPF.Helper.WHelper.AppendEventLog(
                    WCATSWPF.Const.LogLevel.Warn, "查询信用公司约定购回登记单业务失败，"
                    + CATSHelper.CRetCodeTypeToString(result.nRetCode)
                    + "-"
                    + "接口返回信息:"
                    + result.sErrorMsg);
                result.nRetCode = CRetCodeType.e_return_fail;
                result.sErrorMsg = CATSHelper.CRetCodeTypeToString(CRetCodeType.e_return_fail);
            }
        }
        return result;
    }

    #endregion

    #region 约定购回请求服务

    /// <summary>
    /// 查询约定购回合并请求
    /// 优先北交所的出价成交情况
    /// </summary>
    /// <param name="acctType"></param>
    /// <param name="acct"></param>
    /// <returns></returns>
    public static async Task<CRetVal<List<MT.AuctionPrameViewModel>>> QueryAgreeMarginBidRound(string acctType, string acct)
    {
        // Builds the same packet shape as QueryAgreeMarginBidOrder, but for the bid-match service
        // and with FundAccount as the only parameter column.
        string reqNo = SvcPriceBidBidMatch;
        string reqName = GetAgreeMarginServiceReqName(SvcPriceBidBidMatch);
        var result = new CRetVal<List<MT.AuctionPrameViewModel>>();
        result.retVal = new List<MT.AuctionPrameViewModel>();

        // Copies handed to PriceBidQueryBidMatchApiAsync, the reader that maps the reply rows.
        var orgAcctType = acctType;
        var orgAcct = acct;

        //获取主会话资金账号
        var fundAcctInfo = MT.SecuritiesLendingHelper.GetFundAcctInfo(acctType, acct);
        // A null fund account sends an empty FundAccount value.
        var agreeMarginCustAcct = fundAcctInfo?.FundAccount;

        // 开始构建数据包字节数组
        var builder = new FlatBufferBuilder(1024);
        //构造通用请求列
        var astReqCol = SetAgreeMarginCommonParam(acctType, acct, builder);
        //构造请求列
        var astParamCol = new Offset<ColVal>[]
        {
            //构造请求列-资券商专用:FundAccount(资金账户)
            ColVal.CreateColVal(builder, builder.CreateString("FundAccount"), builder.CreateString(agreeMarginCustAcct ?? ""))
        }.ToList();
        //构造行数据
        var row_No = 0;// 需要发送的行数量;我们暂时没有批量功能，只填写0
        // Row number 0 marks a single, non-batch row; the common columns form the request row and
        // FundAccount forms the parameter row.
        var reqRowOffset = Row.CreateRow(builder, row_No, Row.CreateAstColValVector(builder, astReqCol.ToArray()));
        var parRowOffset = Row.CreateRow(builder, row_No, Row.CreateAstColValVector(builder, astParamCol.ToArray()));
        // 构造收/发包
        var requestOffset = Request.CreateRequest(
            builder,
            builder.CreateString(reqNo),
            reqRowOffset,
            parRowOffset
            );
        var rootData = RootData.CreateRootData(builder, TransData.Request, requestOffset.Value);

        // 结束数据包构造
        builder.Finish(rootData.Value);
        //设置发包数据
        var requestStr = System.Convert.ToBase64String(builder.DataBuffer.ToSizedArray());
        var tmpReqStr = WCATSWPF.ViewModel.SecuritiesLending.SecuritiesLendingHelper.DecodeFlatbufferRequest(requestStr);
        WCATSWPF.Helper.WHelper.AppendEventLog(Const.LogLevel.Info, $" Info of send {reqName}: {tmpReqStr}");


        // 开始发送业务报文
        await _AgreeMarginAuctionFunc.DoFunc(null, () => PriceBidQueryBidMatchApiAsync(reqName, requestStr, result, orgAcctType, orgAcct));
        // Returned after DoFunc finishes PriceBidQueryBidMatchApiAsync; the list holds only the
        // rows that callback added.
        return result;
    }


    /// <summary>
    /// 出价成交详情合并请求
    /// </summary>
    /// <param name="acctType"></param>
    /// <param name="acct"></param>
    /// <param name="busi_code">出价编号</param>
    /// <returns></returns>
    public static async Task<CRetVal<MT.AuctionPrameViewModel>> QueryAgreeMarginDetailBidRound(string acctType, string acct, string busi_code)
    {
        // Detail query for one bid: the parameter row carries BidCode instead of FundAccount, and
        // no fund account lookup is made.
        string reqNo = SvcPriceBidBidMatchDetail;
        string reqName = GetAgreeMarginServiceReqName(SvcPriceBidBidMatchDetail);
        var result = new CRetVal<MT.AuctionPrameViewModel>();
        // retVal is a single pre-created model, not a list, so the caller receives an empty model
        // unless the callback changes it.
        result.retVal = new MT.AuctionPrameViewModel();

        var orgAcctType = acctType;
        var orgAcct = acct;

        // 开始构建数据包字节数组
        var builder = new FlatBufferBuilder(1024);
        //构造通用请求列
        var astReqCol = SetAgreeMarginCommonParam(acctType, acct, builder);
        //构造请求列
        var astParamCol = new Offset<ColVal>[]
        {
            //构造请求列-资券商专用:申报编号
            ColVal.CreateColVal(
                builder,
                builder.CreateString("BidCode"),
                builder.CreateString(string.IsNullOrWhiteSpace(busi_code) ? "" : busi_code)),

        }.ToList();
        //构造行数据
        var row_No = 0;// 需要发送的行数量;我们暂时没有批量功能，只填写0
        // As in the other bid queries, the common columns form the request row and the BidCode
        // column forms the parameter row.
        var reqRowOffset = Row.CreateRow(builder, row_No, Row.CreateAstColValVector(builder, astReqCol.ToArray()));
        var parRowOffset = Row.CreateRow(builder, row_No, Row.CreateAstColValVector(builder, astParamCol.ToArray()));
        // 构造收/发包
        var requestOffset = Request.CreateRequest(
            builder,
            builder.CreateString(reqNo),
            reqRowOffset,
            parRowOffset
            );
        var rootData = RootData.CreateRootData(builder, TransData.Request, requestOffset.Value);

        // 结束数据包构造
        builder.Finish(rootData.Value);
        //设置发包数据
        var requestStr = System.Convert.ToBase64String(builder.DataBuffer.ToSizedArray());
        var tmpReqStr = WCATSWPF.ViewModel.SecuritiesLending.SecuritiesLendingHelper.DecodeFlatbufferRequest(requestStr);
        WCATSWPF.Helper.WHelper.AppendEventLog(Const.LogLevel.Info, $" Info of send {reqName}: {tmpReqStr}");

        // 开始发送业务报文
        await _AgreeMarginAuctionModFunc.DoFunc(null, () => PriceBidQueryMatchDetailApiAsync(reqName, requestStr, result, orgAcctType, orgAcct));
        // Reached after DoFunc on _AgreeMarginAuctionModFunc, which is a different function object
        // from the one the two list queries use, has run PriceBidQueryMatchDetailApiAsync.
        return result;
    }
    #endregion
    #region 信用公司-约定购回合同申请

    /// <summary>
    /// 信用公司-约定购回合同申请
    /// </summary>
    /// <param name="acctType"></param>
    /// <param name="acct"></param>
    /// <param name="appNo"></param>
    /// <returns></returns>
    public static async Task<CRetVal<List<MT.TargetUpstreamOrderInfo>>> QueryDirectTradingUpstreamOrdersQry(
        string acctType
        , string acct
        , string appNo
        )
    {
        // Key/value query that maps each returned row onto a TargetUpstreamOrderInfo with no
        // account filtering.
        var result = new CRetVal<List<MT.TargetUpstreamOrderInfo>>();
        result.retVal = new List<MT.TargetUpstreamOrderInfo>();
        var bizType = "ZENTEVIA";
        // Same service name as QueryDirectTradingUpStreamCompactQry; the query_type value set
        // below selects which variant the server runs.
        var bizSvcType = "QryDirectTradeComapctInfoRelQuery";
        using var param = CATSBizManager.BizParam.CreateInstance();
        param.SetParam("acct_type", acctType);
        param.SetParam("acct", acct);
        //0-查询直接交易合同关联接口；1-查询直接交易合同关联交易接口
        param.SetParam("query_type", "0");
        // appNo is sent under the app_date key.
        param.SetParam("app_date", appNo);

        var retData = await MDClientBizManager.GetInstance().Query(bizType, bizSvcType, param);
        result.nRetCode = retData.nRetCode;
        result.sErrorMsg = retData.sErrorMsg;
        // Result code handling matches the other key/value queries: a count of zero or less gives
        // empty data, and a server failure is logged and then replaced by the generic failure
        // code.
        if (retData.nRetCode == 0)
        {
            if (retData.nCount <= 0)
            {
                result.nRetCode = CRetCodeType.e_return_epmty_data;
            }
            else
            {
                result.nRetCode = CRetCodeType.e_return_success;
                foreach (var row in retData.retDataset)
                {
                    if (row.AstColSet.Count == 0)
                    {
                        continue;
                    }

                    var aviewData = new MT.TargetUpstreamOrderInfo();
                    foreach (var col in row.AstColSet)
                    {
                        // Every column whose key names a property is copied, since this query
                        // applies no account check.
                        var prop = typeof(MT.TargetUpstreamOrderInfo).GetProperty(col.Key);
                        if (prop != null)
                        {
                            prop.SetValueWithConvert(aviewData, col.Value);
                        }
                    }

                    result.retVal.Add(aviewData);
                }
            }
        }
        else
        {
            WCATSWPF.Helper.WHelper.AppendEventLog(
                WCATSWPF.Const.LogLevel.Warn, "查询信用公司-约定购回合同申请业务失败，"
                + CATSHelper.CRetCodeTypeToString(result.nRetCode)
                + "-"
                + "接口返回信息:"
                + result.sErrorMsg);
            result.nRetCode = CRetCodeType.e_return_fail;
            result.sErrorMsg = CATSHelper.CRetCodeTypeToString(CRetCodeType.e_return_fail);
        }
        return result;
    }

    /// <summary>
    /// 信用公司-约定购回合同申请
    /// </summary>
    /// <param name="acctType"></param>
    /// <param name="acct"></param>
    /// <param name="compactNo"></param>
    public static async Task<CRetVal<List<MT.TargetUpstreamCompactInfo>>> QueryDirectTradingUpStreamCompactQry(
        string acctType
        , string acct
        , string compactNo
        )
    {
        var result = new CRetVal<List<MT.TargetUpstreamCompactInfo>>();
        result.retVal = new List<MT.TargetUpstreamCompactInfo>();
        var bizType = "ZENTEVIA";
        // Shares its service with the order query; query_type "1" and compact_no replace
        // query_type "0" and app_date.
        var bizSvcType = "QryDirectTradeComapctInfoRelQuery";
        using var param = CATSBizManager.BizParam.CreateInstance();
        param.SetParam("acct_type", acctType);
        param.SetParam("acct", acct);
        param.SetParam("query_type", "1");//0-查询直接交易合同关联接口；1-查询直接交易合同关联交易接口
        param.SetParam("compact_no", compactNo);

        var retData = await MDClientBizManager.GetInstance().Query(bizType, bizSvcType, param);
        result.nRetCode = retData.nRetCode;
        result.sErrorMsg = retData.sErrorMsg;
        if (retData.nRetCode == 0)
        {
            if (retData.nCount <= 0)
            {
                result.nRetCode = CRetCodeType.e_return_epmty_data;
            }
            else
            {
                result.nRetCode = CRetCodeType.e_return_success;
                foreach (var row in retData.retDataset)
                {
                    if (row.AstColSet.Count == 0)
                    {
                        continue;
                    }

                    var aviewData = new MT.TargetUpstreamCompactInfo();
                    foreach (var col in row.AstColSet)
                    {
                        // As with the order query, every column naming a property is copied
                        // unfiltered.
                        var prop = typeof(MT.TargetUpstreamCompactInfo).GetProperty(col.Key);
                        if (prop != null)
                        {
                            prop.SetValueWithConvert(aviewData, col.Value);
                        }
                    }

                    result.retVal.Add(aviewData);
                }
            }
        }
        else
        {
            WCATSWPF.Helper.WHelper.AppendEventLog(
                WCATSWPF.Const.LogLevel.Warn, "查询信用公司-约定购回合同申请业务失败，"
                + CATSHelper.CRetCodeTypeToString(result.nRetCode)
                + "-"
                + "接口返回信息:"
                + result.sErrorMsg);
            result.nRetCode = CRetCodeType.e_return_fail;
            result.sErrorMsg = CATSHelper.CRetCodeTypeToString(CRetCodeType.e_return_fail);
        }
        return result;
    }


    #endregion
    #region 督导信息查询接口

    /// <summary>
    /// 查询热门问题
    /// </summary>
    /// <param name="acct"></param>
    /// <returns></returns>
    public static async Task<CRetVal<Dictionary<string, string>>> QueryZJHotQuestions(string acct)
    {
        // The token string is created on the builder like the account, since both strings must
        // exist before the request table is started.
        string userToken = "";
        var result = new CRetVal<Dictionary<string, string>>();
        var builder = new FlatBufferBuilder(1024);
        // 创建QueryHotQuestionsRequest
        // 序列化对象
        var tmpreqCol2 = builder.CreateString(acct);
        var tmpsecurityStr2 = builder.CreateString(userToken);
        // Argument order is builder, account, token, matching the request type's generated
        // factory.
        var requestOffset = ZJQuestion.FB_ZJQueryHotQuestionsRequest.CreateFB_ZJQueryHotQuestionsRequest(builder, tmpreqCol2, tmpsecurityStr2);

        // Finish is called on the request table itself; unlike the NC requests, this packet has no
        // RootData wrapper.
        builder.Finish(requestOffset.Value);
        var reqBase64 = System.Convert.ToBase64String(builder.DataBuffer.ToSizedArray());

        // Sent through CATSUtilityAdapter.QueryFlatBuffer with MDClientBizManager.BizInstance; on
        // success retVal holds the reply bytes that are parsed below.
        var retData2 = await CATSUtilityAdapter.QueryFlatBuffer("ZJAsk_HotQuestions", reqBase64, MDClientBizManager.BizInstance);
        if (retData2.nRetCode == 0)
        {
            var respData = ZJQuestion.FB_ZJQueryHotQuestionsResponse.GetRootAsFB_ZJQueryHotQuestionsResponse(retData2.retVal);

            // There are two failure levels: the transport code in retData2 and the business
            // RetCode in the reply; whichever fails is copied into result.
            if (respData.RetCode == 0)
            {
                //对象数据字典转换
                var dicData = new Dictionary<string, string>();
                // With no questions in the reply, this method leaves retVal unassigned instead of
                // setting an empty dictionary.
                if (respData.QuestionsLength > 0)
                {
                    for (int i = 0; i < respData.QuestionsLength; i++)
                    {
                        var tmpdata = respData.Questions(i).Value;
                        //有重复时说明环境里面有错误数据
                        if (!dicData.ContainsKey(tmpdata.Question))
                        {
                            dicData.Add(tmpdata.Question, tmpdata.Answer);
                        }

                    }
                    // On success nRetCode is not set here, so it keeps the value CRetVal starts
                    // with.
                    result.retVal = dicData;
                }
            }
            else
            {
                result.nRetCode = respData.RetCode;
                result.sErrorMsg = respData.RetMsg;
            }
        }
        else
        {
            result.nRetCode = retData2.nRetCode;
            result.sErrorMsg = retData2.sErrorMsg;
        }
        return result;
    }


    /// <summary>
    /// 咨询问题
    /// </summary>
    /// <param name="acct"></param>
    /// <param name="question"></param>
    /// <returns></returns>
    public static async Task<CRetVal<string>> AskZJQuestions(string acct, string question)
    {
        string userToken = "";
        var result = new CRetVal<string>();
        var builder = new FlatBufferBuilder(1024);
        // 序列化对象
        var tmpreqCol = builder.CreateString(string.IsNullOrWhiteSpace(acct) ? "" : acct);
        var tmpUserTok = builder.CreateString(userToken);
        var sessionID = builder.CreateString("");
        var tmpDao = builder.CreateString(string.IsNullOrWhiteSpace(question) ? "" : question);
        // Field order is account, token, session id, question.
        var requestOffset = ZJQuestion.FB_ZJAskQuestionRequest.CreateFB_ZJAskQuestionRequest(builder, tmpreqCol, tmpUserTok, sessionID, tmpDao);

        builder.Finish(requestOffset.Value);
        var reqBase64 = System.Convert.ToBase64String(builder.DataBuffer.ToSizedArray());

        var retData2 = await CATSUtilityAdapter.QueryFlatBuffer("ZJAsk_Questions", reqBase64, MDClientBizManager.BizInstance);
        if (retData2.nRetCode == 0)
        {
            var respData = ZJQuestion.FB_ZJAskQuestionResponse.GetRootAsFB_ZJAskQuestionResponse(retData2.retVal);
            if (respData.RetCode == 0)
            {
                // Only ReplyMessage is kept; nRetCode is left as CRetVal initialised it.
                result.retVal = respData.ReplyMessage;
            }
            else
            {
                result.nRetCode = respData.RetCode;
                result.sErrorMsg = respData.RetMsg;
            }
        }
        else
        {
            result.nRetCode = retData2.nRetCode;
            result.sErrorMsg = retData2.sErrorMsg;
        }
        return result;
    }

    #endregion

    #region 客户联系方式信息交换
    /// <summary>
    /// 客户联系方式信息交换请求
    /// </summary>
    /// <param name="acctType">资金账户类型</param>
    /// <param name="acct">资金账户</param>
    /// <param name="infoType">信息变更类型：'0'—修改；'1'—增加；'2'—删除；'3'-查询。</param>
    /// <param name="fundAccount">交易客户资金账号；信息变更类别为1、2、3时不能为空，不做格式校验。</param>
    /// <param name="tel">交易客户电话号码</param>
    /// <param name="email">交易客户电子邮箱</param>
    /// <returns></returns>
    public static async Task<CRetVal<string>> UpdateAgreeMaginCustomerInfo(string acctType, string acct, string infoType, string fundAccount, string tel, string email)
    {
        // reqNo is written into the packet and, with the NewZZSvc_ prefix, forms the route passed
        // to QueryFlatBuffer, here NewZZSvc_NC0022.
        string reqNo = "NC0022";
        string newZZSvcType = $"NewZZSvc_{reqNo}";
        var result = new CRetVal<string>();
        var builder = new FlatBufferBuilder(1024);

        //构造请求列
        var astParamCol = new List<Offset<ColVal>>();
        // The four columns are always sent in this order, and any blank input goes out as an empty
        // string.
        astParamCol.AddRange(new Offset<ColVal>[] {
            ColVal.CreateColVal(builder, builder.CreateString("InfoType"), builder.CreateString(string.IsNullOrWhiteSpace(infoType) ? "" : infoType)),
            ColVal.CreateColVal(builder, builder.CreateString("FundAccount"), builder.CreateString(string.IsNullOrWhiteSpace(fundAccount) ? "" : fundAccount)),
            ColVal.CreateColVal(builder, builder.CreateString("Tel"), builder.CreateString(string.IsNullOrWhiteSpace(tel) ? "" : tel)),
            ColVal.CreateColVal(builder, builder.CreateString("Email"), builder.CreateString(string.IsNullOrWhiteSpace(email) ? "" : email))
        });


        //构造请求列
        var row_No = 0; // 需要发送的行数量
        // The same ColVal offsets are used in both the request row and the parameter row;
        // FlatBuffers lets several vectors reference one table, so each column is stored once.
        var reqRowOffset = Row.CreateRow(builder, row_No, Row.CreateAstColValVector(builder, astParamCol.ToArray()));
        var parRowOffset = Row.CreateRow(builder, row_No, Row.CreateAstColValVector(builder, astParamCol.ToArray()));
        // 构造收/发包
        var requestOffset = Request.CreateRequest(
            builder,
            builder.CreateString(reqNo),
            reqRowOffset,
            parRowOffset
            );
        var rootData = RootData.CreateRootData(builder, TransData.Request, requestOffset.Value);

        // 结束数据包构造
        builder.Finish(rootData.Value);
        //设置发包数据
        var requestStr = System.Convert.ToBase64String(builder.DataBuffer.ToSizedArray());
        var tmpReqStr = WCATSWPF.ViewModel.SecuritiesLending.SecuritiesLendingHelper.DecodeFlatbufferRequest(requestStr);
        WCATSWPF.Helper.WHelper.AppendEventLog(Const.LogLevel.Info, $" Info of send NewZZSvc_NC0022: {tmpReqStr}");
        // Unlike the bid queries, this request goes straight to CATSUtilityAdapter.QueryFlatBuffer
        // on CATSBizManager.GetInstance() without a reader callback.
        var retData = await CATSUtilityAdapter.QueryFlatBuffer(newZZSvcType, requestStr, CATSBizManager.GetInstance());

        if (retData.nRetCode == 0)
        {
            // The reply is parsed as a RootData, and StData<Response>() reads its union payload as
            // a Response.
            var respData = RootData.GetRootAsRootData(retData.retVal);


            var resp = respData.StData<zentevia.Response>().Value;
            if (resp.IRetCode == 0)
            {
                // Each column of each output row overwrites retVal, so the last column of the last
                // row wins; for example, output rows (X, Y) then (Z) leave retVal as Z.
                for (int i = 0; i < resp.AstOutputLength; i++)
                {
                    var row = resp.AstOutput(i).Value;

                    for (int j = 0; j < row.AstColValLength; j++)
                    {
                        // An exception on one column records failure and logs it, but the loop
                        // goes on, so a later column can still set retVal while nRetCode stays at
                        // failure.
                        try
                        {
                            var col = row.AstColVal(j).Value;
                            result.retVal = col.SzColValue;
                        }
                        catch (Exception ex)
                        {
                            result.nRetCode = CRetCodeType.e_return_fail;
                            result.sErrorMsg = ex.Message;
                            Helper.WHelper.AppendEventLog(Const.LogLevel.Error, $"error : {ex.Message}");
                        }
                    }
                }


            }
            else
            {
                // A business failure carries the Response's own code and error text to the caller.
                result.nRetCode = resp.IRetCode;
                result.sErrorMsg = resp.SzErrInfo;
            }
        }
        else
        {
            result.nRetCode = retData.nRetCode;
            result.sErrorMsg = retData.sErrorMsg;
        }
        return result;
    }


    /// <summary>
    /// 查询客户联系方式信息交换请求
    /// </summary>
    /// <param name="acctType"></param>
    /// <param name="acct"></param>
    /// <param name="infoType"></param>
    /// <returns></returns>
    public static async Task<CRetVal<List<MT.CustomerContactInfo>>> QueryAgreeAgreeMaginCustomerInfo(string acctType, string acct, string infoType)
    {

        // Key/value query mapping each returned row onto a CustomerContactInfo, with the
        // FundAccount column checked against acct.
        string bizType1 = "ZENTEVIA";
        string bizSvcType1 = "QryContactInfo";
        var result = new CRetVal<List<MT.CustomerContactInfo>>();
        result.retVal = new List<MT.CustomerContactInfo>();
        using (var param = CATSBizManager.BizParam.CreateInstance())
        {
            param.SetParam("acct_type", acctType);
            param.SetParam("acct", acct);
            // Only acct_type and acct are sent as parameters.
            var retData = await MDClientBizManager.GetInstance().Query(bizType1, bizSvcType1, param);
            if (retData.nRetCode == 0)
            {
                if (retData.nCount <= 0)
                {
                    result.nRetCode = CRetCodeType.e_return_epmty_data;
                }
                else
                {
                    result.nRetCode = CRetCodeType.e_return_success;
                    foreach (var row in retData.retDataset)
                    {
                        if (row.AstColSet.Count == 0)
                        {
                            continue;
                        }

                        var aviewData = new MT.CustomerContactInfo();
                        foreach (var col in row.AstColSet)
                        {
                            var prop = typeof(MT.CustomerContactInfo).GetProperty(col.Key);
                            if (prop != null)
                            {
                                // FundAccount filter: acctType "0" accepts acct or acct
                                // left-padded with zeros to eight characters, so "12345" accepts
                                // "12345" or "00012345"; acctType "1" needs an exact match with
                                // acct itself; any other type sets the column without a check. A
                                // rejected value leaves only FundAccount unset, and the model is
                                // still added.
                                if (col.Key == nameof(MT.CustomerContactInfo.FundAccount) &&
                                                    ((acctType == "0" &&
                                                     (col.Value != acct &&
                                                      col.Value != acct.PadLeft(8, '0')
                                                      )) ||
                                                    (acctType == "1" &&
                                                    col.Value != acct
                                                    ))
                                )
                                {
                                    continue;
                                }
                                prop.SetValueWithConvert(aviewData, col.Value);

                            }
                        }

                        result.retVal.Add(aviewData);
                    }
                }
            }
            else
            {
                // After this warning the caller sees only the generic failure code and text.
                WCATSWPF.Helper.WHelper.AppendEventLog(
                    WCATSWPF.Const.LogLevel.Warn, $"查询客户联系方式业务失败，{CATSHelper.CRetCodeTypeToString(result.nRetCode)}-接口返回信息:{result.sErrorMsg}");
                result.nRetCode = CRetCodeType.e_return_fail;
                result.sErrorMsg = CATSHelper.CRetCodeTypeToString(CRetCodeType.e_return_fail);
            }
        }
        return result;
    }
    #endregion

    #region 修改客户权限
    /// <summary>
    /// 修改客户权限(NC0023)
    /// </summary>
    /// <param name="acctType">资金账户类型</param>
    /// <param name="acct">资金账户</param>
    /// <param name="AllowNonAsQualification">允许非标准券作为保证券</param>
    /// <param name="CheckSlQuotaQualification">是否检查融券可融券剩余额度</param>
    /// <param name="MinCfmAmtQualification">是否检查最小成交金额</param>
    /// <param name="ExtendQualification">归还方式（有效值：ending，expire）</param>
    /// <param name="UpdateCompactQualification">是否允许修改合约</param>
    /// <param name="AutoRejectQualification">开启自动拒绝功能</param>
    /// <param name="MultiConfirmQualification">当合同是多策略的合同时，是否允许确认多天</param>
    /// <param name="AutoExtendQualification">到期自动续做相关权限</param>
    /// <param name="AutoAllocT0Qualification">融资融券归还自动分单权限</param>
    /// <param name="OrderSopeQualification">允许下活期的权限</param>
    /// <param name="ProgrammedQualification">允许使用策略功能相关权限</param>
    /// <returns></returns>
    public static async Task<CRetVal<string>> UpdateAgreeMarginPermissionReview(string acctType, string acct, string AllowNonAsQualification, string CheckSlQuotaQualification, string MinCfmAmtQualification, string ExtendQualification, string UpdateCompactQualification, string AutoRejectQualification, string MultiConfirmQualification, string AutoExtendQualification, string AutoAllocT0Qualification, string OrderSopeQualification, string ProgrammedQualification)
    {
        // Permission update sent as NewZZSvc_NC0023; the parameters are forwarded as strings
        // without checking their values.
        string reqNo = "NC0023";
        string newZZSvcType = $"NewZZSvc_{reqNo}";
        var result = new CRetVal<string>();
        var builder = new FlatBufferBuilder(1024);

        //构造请求列
        var astParamCol = new List<Offset<ColVal>>();
        // FundAccount carries acct, and the eleven permission flags follow in a fixed order, each
        // blank input sent as an empty string.
        astParamCol.AddRange(new Offset<ColVal>[] {
            ColVal.CreateColVal(builder, builder.CreateString("FundAccount"), builder.CreateString(string.IsNullOrWhiteSpace(acct) ? "" : acct)),
            ColVal.CreateColVal(builder, builder.CreateString("AllowNonAsQualification"), builder.CreateString(string.IsNullOrWhiteSpace(AllowNonAsQualification) ? "" : AllowNonAsQualification)),
            ColVal.CreateColVal(builder, builder.CreateString("CheckSlQuotaQualification"), builder.CreateString(string.IsNullOrWhiteSpace(CheckSlQuotaQualification) ? "" : CheckSlQuotaQualification)),
            ColVal.CreateColVal(builder, builder.CreateString("MinCfmAmtQualification"), builder.CreateString(string.IsNullOrWhiteSpace(MinCfmAmtQualification) ? "" : MinCfmAmtQualification)),
            ColVal.CreateColVal(builder, builder.CreateString("ExtendQualification"), builder.CreateString(string.IsNullOrWhiteSpace(ExtendQualification) ? "" : ExtendQualification)),
            ColVal.CreateColVal(builder, builder.CreateString("UpdateCompactQualification"), builder.CreateString(string.IsNullOrWhiteSpace(UpdateCompactQualification) ? "" : UpdateCompactQualification)),
            ColVal.CreateColVal(builder, builder.CreateString("AutoRejectQualification"), builder.CreateString(string.IsNullOrWhiteSpace(AutoRejectQualification) ? "" : AutoRejectQualification)),
            ColVal.CreateColVal(builder, builder.CreateString("MultiConfirmQualification"), builder.CreateString(string.IsNullOrWhiteSpace(MultiConfirmQualification) ? "" : MultiConfirmQualification)),
            ColVal.CreateColVal(builder, builder.CreateString("AutoExtendQualification"), builder.CreateString(string.IsNullOrWhiteSpace(AutoExtendQualification) ? "" : AutoExtendQualification)),
            ColVal.CreateColVal(builder, builder.CreateString("AutoAllocT0Qualification"), builder.CreateString(string.IsNullOrWhiteSpace(AutoAllocT0Qualification) ? "" : AutoAllocT0Qualification)),
            ColVal.CreateColVal(builder, builder.CreateString("OrderSopeQualification"), builder.CreateString(string.IsNullOrWhiteSpace(OrderSopeQualification) ? "" : OrderSopeQualification)),
            ColVal.CreateColVal(builder, builder.CreateString("ProgrammedQualification"), builder.CreateString(string.IsNullOrWhiteSpace(ProgrammedQualification) ? "" : ProgrammedQualification))
        });


        //构造请求列
        var row_No = 0; // 需要发送的行数量
        var reqRowOffset = Row.CreateRow(builder, row_No, Row.CreateAstColValVector(builder, astParamCol.ToArray()));
        // Only the request row is built; the parameter slot gets default(Offset<Row>), a zero
        // offset, so the packet carries no parameter row.
        var requestOffset = Request.CreateRequest(builder, builder.CreateString(reqNo), reqRowOffset, default(Offset<Row>));
        var rootData = RootData.CreateRootData(builder, TransData.Request, requestOffset.Value);

        // 结束数据包构造
        builder.Finish(rootData.Value);
        //设置发包数据
        var requestStr = System.Convert.ToBase64String(builder.DataBuffer.ToSizedArray());
        var tmpReqStr = WCATSWPF.ViewModel.SecuritiesLending.SecuritiesLendingHelper.DecodeFlatbufferRequest(requestStr);
        WCATSWPF.Helper.WHelper.AppendEventLog(Const.LogLevel.Info, $" Info of send NewZZSvc_NC0023: {tmpReqStr}");
        // Sent through QueryFlatBuffer on CATSBizManager.GetInstance(), the same route as NC0022.
        var retData = await CATSUtilityAdapter.QueryFlatBuffer(newZZSvcType, requestStr, CATSBizManager.GetInstance());

        if (retData.nRetCode == 0)
        {
            var respData = RootData.GetRootAsRootData(retData.retVal);


            // The caller gets the Response's code and message directly; no output rows are read,
            // so retVal is never set by this method.
            var resp = respData.StData<zentevia.Response>().Value;
            result.nRetCode = resp.IRetCode;
            result.sErrorMsg = resp.SzErrInfo;
        }
        else
        {
            // A transport failure passes the adapter's code and message through unchanged.
            result.nRetCode = retData.nRetCode;
            result.sErrorMsg = retData.sErrorMsg;
        }
        return result;
    }

    /// <summary>
    /// 查询可用权限业务查询
    /// </summary>
    /// <param name="acctType"></param>
    /// <param name="acct"></param>
    /// <returns></returns>
    public static async Task<CRetVal<List<MT.PermissionReviewViewModel>>> QueryAgreeMarginPermissionReview(string acctType, string acct)
    {
        // Key/value query mapping each returned row onto a PermissionReviewViewModel.
        var result = new CRetVal<List<MT.PermissionReviewViewModel>>();
        result.retVal = new List<MT.PermissionReviewViewModel>();

        var bizType = "ZENTEVIA";
        var bizSvcType = "QryCreditCustomerPermission";
        using var param = CATSBizManager.BizParam.CreateInstance();
        param.SetParam("acct_type", acctType);
        param.SetParam("acct", acct);
        var retData = await MDClientBizManager.GetInstance().Query(bizType, bizSvcType, param);
        result.nRetCode = retData.nRetCode;
        result.sErrorMsg = retData.sErrorMsg;
        if (retData.nRetCode == 0)
        {
            if (retData.nCount <= 0)
            {
                result.nRetCode = CRetCodeType.e_return_epmty_data;
            }
            else
            {
                result.nRetCode = CRetCodeType.e_return_success;
                // No account filter is applied; every column that names a property is copied.
                foreach (var row in retData.retDataset)
                {
                    if (row.AstColSet.Count == 0)
                    {
                        continue;
                    }

                    var aviewData = new MT.PermissionReviewViewModel();
                    foreach (var col in row.AstColSet)
                    {
                        var colN = col.Key;
                        var prop = typeof(MT.PermissionReviewViewModel).GetProperty(colN);
                        if (prop != null)
                        {
                            prop.SetValueWithConvert(aviewData, col.Value);
                        }
                    }

                    result.retVal.Add(aviewData);
                }
            }

        }
        else
        {
            // The server detail survives only in this log; the caller receives the generic failure
            // code and text.
            WCATSWPF.Helper.WHelper.AppendEventLog(
                WCATSWPF.Const.LogLevel.Warn, "查询可用权限业务查询请求失败，"
                + CATSHelper.CRetCodeTypeToString(result.nRetCode)
                + "-"
                + "接口返回信息:"
                + result.sErrorMsg);
            result.nRetCode = CRetCodeType.e_return_fail;
            result.sErrorMsg = CATSHelper.CRetCodeTypeToString(CRetCodeType.e_return_fail);
        }

        return result;
    }
    #endregion 修改客户权限

    #region 信用资金实时查询
    /// <summary>
    /// Key/value query that sends acct_type, acct and stockcode, then maps each returned row onto a
    /// CashinfoQueryItem, checking the FundAccount column against acct.
    /// </summary>
    public static async Task<CRetVal<List<MT.CashinfoQueryItem>>> QueryMarginCashinfo(string acctType, string acct, string stockcode)
    {

        string bizType1 = "ZENTEVIA";
        string bizSvcType1 = "QryCrdCustAvailMaxChgInfo";
        var result = new CRetVal<List<MT.CashinfoQueryItem>>();
        result.retVal = new List<MT.CashinfoQueryItem>();
        using (var param = CATSBizManager.BizParam.CreateInstance())
        {
            param.SetParam("acct_type", acctType);
            param.SetParam("acct", acct);
            param.SetParam("stockcode", stockcode);
            // Unlike most queries here, the server code and message are not copied into result
            // before branching.
            var retData = await MDClientBizManager.GetInstance().Query(bizType1, bizSvcType1, param);
            if (retData.nRetCode == 0)
            {
                if (retData.nCount <= 0)
                {
                    result.nRetCode = CRetCodeType.e_return_epmty_data;
                }
                else
                {
                    result.nRetCode = CRetCodeType.e_return_success;
                    foreach (var row in retData.retDataset)
                    {
                        if (row.AstColSet.Count == 0)
                        {
                            continue;
                        }

                        var aviewData = new MT.CashinfoQueryItem();
                        foreach (var col in row.AstColSet)
                        {
                            var prop = typeof(MT.CashinfoQueryItem).GetProperty(col.Key);
                            if (prop != null)
                            {
                                // Same FundAccount filter as the contact query: for acctType "0"
                                // and acct "1234567", the values "1234567" and "01234567" pass,
                                // while acctType "1" needs exactly "1234567"; an acct of eight or
                                // more characters is left unchanged by PadLeft.
                                if (col.Key == nameof(MT.CashinfoQueryItem.FundAccount) &&
                                                    ((acctType == "0" &&
                                                     (col.Value != acct &&
                                                      col.Value != acct.PadLeft(8, '0')
                                                      )) ||
                                                    (acctType == "1" &&
                                                    col.Value != acct
                                                    ))
                                )
                                {
                                    continue;
                                }
                                prop.SetValueWithConvert(aviewData, col.Value);

                            }
                        }

                        result.retVal.Add(aviewData);
                    }
                }
            }
            else
            {
                // The caller receives the generic failure code and text after this warning is
                // logged.
                WCATSWPF.Helper.WHelper.AppendEventLog(
                    WCATSWPF.Const.LogLevel.Warn, $"查询信用资金实时查询失败，{CATSHelper.CRetCodeTypeToString(result.nRetCode)}-接口返回信息:{result.sErrorMsg}");
                result.nRetCode = CRetCodeType.e_return_fail;
                result.sErrorMsg = CATSHelper.CRetCodeTypeToString(CRetCodeType.e_return_fail);
            }
        }
        return result;
    }
    #endregion

    #region ETF IOPV计算参入指令流请求

    /// <summary>
    /// 订阅SubDIOPV,返回:0-成功,非0-失败
    /// </summary>
    /// <param name="etfSymbol">ETF证券代码</param>
    /// <returns></returns>
    public static async Task<CRetVal<string>> SubDIOPV(string etfSymbol)
    {
        // SvcIndexCalcSubDIOPV is both the name shown in the log and the route given to
        // QueryTradeFlatBuffer.
        string reqNo = SvcIndexCalcSubDIOPV;
        var result = new CRetVal<string>();
        // Building, sending and parsing all run inside this try, so any exception turns into
        // e_return_fail with the full ex.ToString() text as the message.
        try
        {

            // A null etfSymbol is sent as an empty string; the request table is the packet root,
            // with no RootData wrapper.
            var builder = new FlatBufferBuilder(1024);

            //Request
            var reqOffset = FB_SubIopvCashDeltaRequest.CreateFB_SubIopvCashDeltaRequest(
                    builder, builder.CreateString(etfSymbol ?? ""));
            // 结束数据包构造
            builder.Finish(reqOffset.Value);

            var requestStr = System.Convert.ToBase64String(builder.DataBuffer.ToSizedArray());

            // Only the symbol is logged, not the encoded request.
            WCATSWPF.Helper.WHelper.AppendEventLog(
                Const.LogLevel.Info,
                $" Info of send {reqNo}: {etfSymbol}");

            // 开始发送业务报文
            var retData = await CATSUtilityAdapter.QueryTradeFlatBuffer(reqNo, requestStr, CATSBizManager.GetInstance(), 10);

            // 获取响应报文
            if (retData.nRetCode == 0)
            {
                // The packet went through QueryTradeFlatBuffer with an extra argument of 10, not
                // through QueryFlatBuffer, and the reply bytes are read as a subscription
                // response.
                var resp = FB_SubIopvCashDeltaResponse.GetRootAsFB_SubIopvCashDeltaResponse(retData.retVal);

                // On success result is returned untouched, so nRetCode keeps CRetVal's initial
                // value and retVal stays unset.
                if (resp.Retcode == 0)
                {
                    // 成功
                    return result;
                }
                else
                {
                    result.nRetCode = resp.Retcode;
                    result.sErrorMsg = resp.Message;
                    return result;
                }
            }
            else
            {
                // A transport failure copies the adapter's code and message and falls through to
                // the final return.
                result.nRetCode = retData.nRetCode;
                result.sErrorMsg = retData.sErrorMsg;
            }
        }
        catch (Exception ex)
        {
            result.nRetCode = CRetCodeType.e_return_fail;
            result.sErrorMsg = ex.ToString();

            // The logged text includes the stack trace, because sErrorMsg holds ex.ToString().
            WCATSWPF.Helper.WHelper.AppendEventLog(Const.LogLevel.Error, "SubDIOPV, " + result.sErrorMsg);
        }

        return result;
    }
    #endregion
}
