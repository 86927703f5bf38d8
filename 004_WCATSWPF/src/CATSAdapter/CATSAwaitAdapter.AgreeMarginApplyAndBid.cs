using System;
using System.Linq;
using Google.FlatBuffers;
using System.Collections.Generic;
using System.Threading.Tasks;
using WCATSWPF.Helper;
using CATSBizManager_CSharp;
using WCATSWPF.ViewModel;
using WCATSWPF.ViewModel.SecuritiesLending;
using WCATSWPF.Const;
using zentevia;
using WCATSWPF.Common;

namespace WCATSWPF.CATSAdapter
{
    /// <summary>
    /// 改造为await 方式调用api
    /// </summary>
    internal static partial class CATSAwaitAdapter
    {
        #region 报价申请&&协议申报相关
        /// <summary>
        /// 查询授信担保品证券卖出申请委托
        /// </summary>
        /// <param name="acctType">账户类型</param>
        /// <param name="acct">账户信息</param>
        /// <param name="trdDate">交易日期</param>
        /// <param name="trdDate_Begin">开始日期</param>
        /// <param name="trdDate_End">截止日期</param>
        /// <param name="queryMode">0－全部（默认）
        /// 1－可成交
        /// 2－已成交
        /// 3－已撤单
        /// 7－未申报</param>
        /// <param name="branchNo">席位编码</param>
        /// <param name="clientID">交易账户</param>
        /// <param name="basketProp">只查询篮子： 只查询篮子 */#定义方向</param>
        /// <param name="appType">业务类型： 担保品卖出：1 /  协议申报：2  /  全部：0</param>
        /// <param name="appStatus">申请状态： （0-全部 1-已审核 2-未审批 3-已通过4-不通过 9-待撤销 10-已撤销  20-已基础审核 30-还券申请 40-部分还券30-全部还券50-已到期        60-已展期 65-部分批准 70-不批准 75-部分已成交 80已成交）</param>
        /// <param name="procFlag">默认查全部申请</param>
        /// <param name="directFlag">"2"协议成交
        /// "3"交易商交收
        /// "4"竞价成交
        ///          </param>
        /// <param name="exchangeType">交易所类型 SH上海、SZ深圳</param>
        /// <param name="stockCode">证券代码</param>
        /// <param name="basketNo">集中批次
        ///                 篮子买断：传篮子编号
        ///                 逐只批次：传合同编码</param>
        /// <param name="appNo">申请编号</param>
        /// <param name="tradeType">逐只划款方式 0、普通划款 1、特殊划款 2、两者皆可</param>
        /// <param name="basketAppNo">篮子申请编号</param>
        /// <param name="hisFlag"> 查询标志 0-当前（默认）1-历史</param>
        /// <param name="appDate">回次编号</param>
        /// <param name="appDateType">报价申请日期类型 1-申请日期（默认）2-待成交回次申请日期</param>
        /// <returns></returns>
        public static Task<CRetVal<List<AgreeMarginEntrustViewModel>>> QueryCreditAgreeMarginApplyOrderNew(
            string acctType,
            string acct,
            string trdDate,
            string trdDate_Begin,
            string trdDate_End,
            string queryMode,
            string branchNo,
            string clientID,
            string basketProp,
            string appType,
            string appStatus,
            string procFlag,
            string directFlag,
            string exchangeType,
            string stockCode,
            string basketNo,
            string appNo,
            string tradeType, string basketAppNo, string hisFlag, string appDate, string appDateType)
        {
            return QueryAgreeMarginEntrust(acctType, acct, stockCode, exchangeType, queryMode, branchNo, clientID, basketProp, appType, appStatus,
                procFlag, directFlag, basketNo, appNo, tradeType, basketAppNo, hisFlag, appDate, appDateType, trdDate, trdDate_Begin, trdDate_End);
        }
        /// <summary>
        /// 发起授信证券担保品卖出委托
        /// </summary>
        /// <param name="acctType">账户类型</param>
        /// <param name="acct">账户信息</param>
        /// <param name="market">交易所类型：SH，SZ</param>
        /// <param name="symbol">证券代码</param>
        /// <param name="order_qty">证券委托数量</param>
        /// <param name="sl_days">拆借期限</param>
        /// <param name="app_date_type">报价申请日期类型：1-申请日期，2-待成交回次申请日期</param>
        /// <param name="app_date">报价申请日期或回次编号（申请日期类型为1-申请日期，则报价申请日期，需传入yyyyMMdd格式的日期；申请日期类型为2-待成交回次申请日期，则回次编号，需传入'YYYY-MM-DD-N'格式）</param>
        /// <param name="busi_code">业务类型：担保品卖出：1 /  拟转融券申请：2 /  拟基础融券申请：3 拟约定购回申报：4 / 约定购回逐笔申报：5  / 拟常规互惠申请：6 / 拟融入资金逐笔申报：7 / 订单流交易:A</param>
        /// <param name="bid_flag">意向反馈线 0-不限 1-限定(仅对项1-项4有效）</param>
        /// <param name="sl_rate">拆借费率 拆入费率/单边拆出费率（互惠请传0）</param>
        /// <param name="fare_rate">交易征费比率 拟转融券申请委托不需传，拆入费率、单边拆出费率，则传填担保品质押率</param>
        /// <param name="sub_fare_ratio">过程征费比率  拟转融券申请委托不需传，拆入费率、单边拆出费率，则填充转融券保证金比例</param>
        /// <param name="fine_ratio">违约惩罚比率  </param>
        /// <param name="companyId">交易对手Id</param>
        /// <param name="companyname">交易对手名称</param>
        /// <param name="isOrienteering">是否定向</param>
        /// <param name="IsAutoPostpone">是否设置自动展期</param>
        /// <param name="AutoPostponeFlag">开关，1-开启，2-关闭</param>
        /// <param name="PostponeDays">展期天数（设置自动展期时，需要展期天数）</param>
        /// <param name="fundLendRate">资金出借费率，融资融券账户传入折合费率</param>
        /// <returns></returns>
        public static Task<CRetVal<ContractVoucherInputViewModel>> DoCreditAgreeMarginApply(string acctType, string acct, string market, string symbol, int order_qty, int sl_days, string app_date_type, string app_date, string busi_code, string bid_flag, double sl_rate, double fare_rate, double sub_fare_ratio, double fine_ratio, string companyId = "", string companyname = "", bool isOrienteering = false, bool IsAutoPostpone = false, string AutoPostponeFlag = "", int PostponeDays = 0, string fundLendRate ="")
        {
            // Null counterparty id and name are turned into empty strings; the other string
            // arguments are passed on as given.
            return AppBOrder(acctType, acct, symbol, market, busi_code, app_date, app_date_type, order_qty, sl_days, fare_rate, sub_fare_ratio, fine_ratio, fundLendRate, isOrienteering, companyId ?? "", companyname ?? "", bid_flag, sl_rate, IsAutoPostpone, AutoPostponeFlag, PostponeDays);
        }
        /// <summary>
        /// 授信融券展期委托
        /// </summary>
        /// <param name="acctType">账户类型</param>
        /// <param name="acct">账户信息</param>
        /// <param name="credit_days">需要展期天数</param>
        /// <param name="fare_rate">交易征费比率</param>
        /// <param name="sub_fare_ratio">过程征费比率</param>
        /// <param name="fine_ratio">违约惩罚比率</param>
        /// <param name="contract_no">合同编码，待展期合同的合同编码</param>
        /// <param name="ex_qty">展期数量</param>
        /// <param name="enddate">展期截止日 展期截止日期
        ///             非会员展期的情况，该字段为‘0’
        ///             1．如果不传入或者该输入项=‘0’，代表‘待展期合同’的展期截止日期=‘交易申请确认日期+‘合同签订日期’的展期天数+‘需要展期天数’
        ///             2．如果该字段>0,代表‘待展期合同’的展期截止日期=该字段的输入项</param>
        /// <returns></returns>
        public static Task<CRetVal<ContractVoucherInputViewModel>> DoCreditAgreeMarginForward(string acctType, string acct, int credit_days, double fare_rate, double sub_fare_ratio, double fine_ratio, string contract_no, int ex_qty, string enddate = "0")
        {
            // enddate defaults to "0", which per the parameter notes means the back office works
            // out the extended end date itself.
            return AppBOrderPostpone(acctType, acct, contract_no, ex_qty, credit_days, enddate, fare_rate, sub_fare_ratio, fine_ratio);
        }
        /// <summary>
        /// 融券归还委托 指定归还 
        /// </summary>
        /// <param name="acctType">账户类型</param>
        /// <param name="acct">账户信息</param>
        /// <param name="contract_no">合同编号</param>
        /// <param name="return_qty">本次归还数量</param>
        /// <returns></returns>
        public static Task<CRetVal<ContractVoucherInputViewModel>> DoCreditAgreeMarginReturn(string acctType, string acct, string contract_no, int return_qty)
        {
            return AppBOrderReturn(acctType, acct, contract_no, return_qty);
        }

        /// <summary>
        /// 报价申请改价
        /// </summary>
        /// <param name="acctType">账户类型</param>
        /// <param name="acct">账户信息</param>
        /// <param name="order_id">合同编码</param>
        /// <returns></returns>
        public static Task<CRetVal<ContractVoucherInputViewModel>> DoAgreeMarginCancelApplyOrder(string acctType, string acct, string order_id)
        {
            // The method name says cancel while the summary says price change; the request sent is
            // the cancel of GetAppBOrderCancel.
            return GetAppBOrderCancel(acctType, acct, order_id);
        }
        /// <summary>
        /// 创建协议篮子
        /// </summary>
        /// <param name="acctType">账户类型</param>
        /// <param name="acct">账户信息</param>
        /// <param name="term">期限</param>
        /// <param name="basketName">篮子名称</param>
        /// <param name="indexCode">指数代码</param>
        /// <param name="indexName">指数名称</param>
        /// <param name="strStockJson">篮子数据包：JSON字符串，可创建空的篮子</param>
        /// <param name="remark">备注</param>
        /// <returns>篮子号</returns>
        public static async Task<CRetVal<string>> CreateAgreeMarginBasket(string acctType, string acct, int term, string basketName, string indexCode, string indexName, string strStockJson, string remark)
        {
            string serviceID = SvcBuildBasket;
            string reqName = GetAgreeMarginServiceReqName(serviceID);
            CRetVal<string> result = new CRetVal<string>();

            FlatBufferBuilder builder = new FlatBufferBuilder(1024);
            List<Offset<ColVal>> headers = SetAgreeMarginCommonParam(acctType, acct, builder);

            List<Offset<ColVal>> requestItems = new();
            var agreeMarginAcct = SecuritiesLendingHelper.GetFundAcctInfo(acctType, acct);
            // When no fund account is found for this account type and account, FundAccount is sent
            // as an empty string instead of failing locally.
            string? fundAccount = agreeMarginAcct?.FundAccount;
            string opStation = SecuritiesLendingHelper.GetOpSite();

            requestItems.AddRange(new[]
            {
                ColVal.CreateColVal(builder, builder.CreateString("RouteID"), builder.CreateString("W")),
                ColVal.CreateColVal(builder,builder.CreateString("OperatorID"), builder.CreateString(string.IsNullOrWhiteSpace(acct) ? "" : acct)),
                ColVal.CreateColVal(builder, builder.CreateString("OpStation"), builder.CreateString(opStation)),
                ColVal.CreateColVal(builder,   builder.CreateString("FundAccount"),builder.CreateString(fundAccount ?? "")),
                ColVal.CreateColVal(builder, builder.CreateString("Term"), builder.CreateString(term == 0 ? "" : term.ToString())),
                ColVal.CreateColVal(builder,builder.CreateString("BasketName"), builder.CreateString(string.IsNullOrWhiteSpace(basketName)  ? "" : basketName)),
                ColVal.CreateColVal(builder,builder.CreateString("IndexCode"),builder.CreateString(string.IsNullOrWhiteSpace(indexCode)  ? "" : indexCode)),
                ColVal.CreateColVal(builder, builder.CreateString("IndexName"), builder.CreateString(string.IsNullOrWhiteSpace(indexName)  ? "" : indexName)),
                ColVal.CreateColVal(builder, builder.CreateString("List"), builder.CreateString(string.IsNullOrWhiteSpace(strStockJson) ? "" : strStockJson)),
                ColVal.CreateColVal(builder, builder.CreateString("Remark"), builder.CreateString(string.IsNullOrWhiteSpace(remark) ? "" : remark))

            });

            // Both the header row and the item row are built with row number 0; each request
            // carries one header row and one data row.
            int maxRow = 0;
            Offset<Row> headersRow = Row.CreateRow(builder, maxRow, Row.CreateAstColValVector(builder, headers.ToArray()));
            Offset<Row> requestItemsRow = Row.CreateRow(builder, maxRow, Row.CreateAstColValVector(builder, requestItems.ToArray()));
            //3.构建业务数据
            Offset<Request> request = Request.CreateRequest(builder, builder.CreateString(serviceID), headersRow, requestItemsRow);
            //使用RootTable组件包装Request组件
            Offset<RootData> requestRoot = RootData.CreateRootData(builder, TransData.Request, request.Value);
            // Finish must run after every offset is created, since FlatBuffers builds back to
            // front and the root offset has to be the last thing written before the buffer is
            // read.
            builder.Finish(requestRoot.Value);
            // ToSizedArray copies only the used part of the buffer, so the 1024 byte starting size
            // grows as needed and does not limit the payload.
            var requestStr = Convert.ToBase64String(builder.DataBuffer.ToSizedArray());

            // The request is decoded back to text only for the log line; this runs on every call
            // and the logged text includes the account and fund account.
            string requestJsonDebug = SecuritiesLendingHelper.DecodeFlatbufferRequest(requestStr);
            WHelper.AppendEventLog(LogLevel.Info, " Info of send " + reqName + ": " + requestJsonDebug);

            // The transport code is checked first; the body is parsed only when it is 0, otherwise
            // the transport error is returned as is.
            var queryRet = await CATSUtilityAdapter.QueryFlatBuffer(reqName, requestStr, CATSBizManager.GetInstance());
            if (queryRet.nRetCode == 0)
            {
                //解码返回JSON的内容
                RootData rootData = RootData.GetRootAsRootData(queryRet.retVal);
                // Value is read without a check, so a response whose root is not a Response throws
                // here and escapes this method.
                Response items = rootData.StData<Response>().Value;
                // A transport success can still carry a business error; IRetCode and SzErrInfo
                // from the response body are passed back in that case.
                if (items.IRetCode == 0)
                {
                    // Every column of every output row overwrites retVal, so the basket number
                    // returned is the value of the last column read; an empty output leaves retVal
                    // null with a success code.
                    for (int i = 0; i < items.AstOutputLength; i++)
                    {
                        Row row = items.AstOutput(i).Value;

                        for (int j = 0; j < row.AstColValLength; j++)
                        {
                            try
                            {
                                zentevia.ColVal outData = row.AstColVal(j).Value;
                                result.retVal = (outData.SzColValue);
                            }
                            catch (Exception ex)
                            {
                                result.nRetCode = -1;
                                result.sErrorMsg = ex.Message;
                                WHelper.AppendEventLog(LogLevel.Error, "error : {0}", ex.Message);
                            }

                        }
                    }
                }
                else
                {
                    result.nRetCode = items.IRetCode;
                    result.sErrorMsg = items.SzErrInfo;
                }
            }
            else
            {
                result.nRetCode = queryRet.nRetCode;
                result.sErrorMsg = queryRet.sErrorMsg;
            }

            return result;
        }

        /// <summary>
        /// 查询协议交易方式的拟协议担保品篮子详细信息
        /// </summary>
        /// <param name="acctType">账户类型</param>
        /// <param name="acct">账户</param>
        /// <param name="querymode">查询模式</param>
        /// <param name="basketNo">代表协议融资的篮子编号，输入值为0时，代表查询所有篮子的详细信息；输入具体代操作篮子的篮子编号，代表查询当前输入篮子的详细信息</param>
        /// <param name="basketCode">篮子代码，并且提供整型数据(148000开始分配)作为篮子代号</param>
        /// <param name="basketName">篮子的名称</param>
        /// <returns></returns>
        public static Task<CRetVal<List<QueryBasketDetailViewModel>>> QueryAgreeMarginBasketDetailInfo(string acctType, string acct, string querymode, string basketNo, string basketCode, string basketName)
        {
            return GetBasketDetailAsync(acctType, acct, querymode, basketNo, basketCode, basketName);
        }

        /// <summary>
        /// 查询授信协议合约信息
        /// </summary>
        /// <param name="acctType">账户类型</param>
        /// <param name="acct">账户信息</param>
        /// <param name="trdDate">交易日期</param>
        /// <param name="trdDate_Begin">开始日期</param>
        /// <param name="trdDate_End">截止日期</param>
        /// <param name="endDate">到期日</param>
        /// <param name="endDate_Begin">到期日-开始日</param>
        /// <param name="endDate_End">到期日-终止日</param>
        /// <param name="queryMode">查询方式： 0   全部（默认）
        ///1      已发送
        ///2      未发送
        ///3      已结清</param>
        /// <param name="corpCode">营业部代码</param>
        /// <param name="branchNo">席位代码</param>
        /// <param name="clientID">交易账户</param>
        /// <param name="basketProp">非篮子: 逐只 篮子：篮子</param>
        /// <param name="compactNo">集中合约</param>
        /// <param name="compactType">合约类型今日成交 | 今日约定 | 待履约 | 已终止 |  非篮子: 逐只 </param>
        /// <param name="compactStatus">合约状态: 1成交 2约定   3申购  4拆分  5 买断  6 已结清  7平仓  8终止  9已到期 10行权  11 指定购回  12 已注销 13 履约</param>
        /// <param name="exchangeType">交易所类型 SH上海、SZ深圳</param>
        /// <param name="stockCode">证券代码</param>
        /// <param name="basketNo">篮子号</param>
        /// <param name="sendStatus">是否已发送    N：未发送  Y：已发送</param>
        /// <param name="crdtType">业务类型： 担保品卖出：1 /  协议申报：2 拟主体融入资金申请：3</param>
        /// <param name="directFlag">请求参数2  查询直接对手交易申请	         
        ///          </param>
        /// <param name="basketCompactNo">篮子合约号</param>
        /// <returns></returns>
        public static Task<CRetVal<List<AgreeMarginCompactViewModel>>> QueryCreditAgreeMarginCompactNew(
            string acctType,
            string acct,
            string trdDate,
            string trdDate_Begin,
            string trdDate_End,
            string endDate,
            string endDate_Begin,
            string endDate_End,
            string queryMode,
            string corpCode,
            string branchNo,
            string clientID,
            string basketProp,
            string compactNo,
            string compactType,
            string compactStatus,
            string exchangeType,
            string stockCode,
            string basketNo, string sendStatus, string crdtType, string directFlag, string basketCompactNo)
        {
            return QueryAgreeMarginCompact(acctType, acct, stockCode, exchangeType, endDate, endDate_Begin, endDate_End, queryMode, corpCode, branchNo, clientID,
                basketProp, compactNo, compactType, compactStatus, basketNo, sendStatus, crdtType, directFlag, basketCompactNo, trdDate, trdDate_Begin, trdDate_End);
        }

        /// <summary>
        /// 查询拟协议担保品篮子详细信息
        /// </summary>
        /// <param name="acctType">账户类型</param>
        /// <param name="acct">账户</param>
        /// <param name="querymode">查询模式</param>
        /// <param name="basketNo">代表協議融資的篮子编号，输入值为0时，代表查询所有篮子的详细信息；输入具体代操作篮子的篮子编号，代表查询当前输入篮子的详细信息</param>
        /// <param name="basketCode">篮子代码，并且提供整型数据(148000开始分配)作为篮子代号</param>
        /// <param name="basketName">篮子的名称</param>
        /// <param name="basketType">篮子类型</param>
        /// <returns></returns>
        public static Task<CRetVal<List<QueryBasketViewModel>>> QueryAgreeMarginBasketInfo(string acctType, string acct, string querymode, string basketNo, string basketCode, string basketName, string basketType)
        {
            return GetBasketInfo(acctType, acct, querymode, basketNo, basketType, basketCode, basketName);
        }

        /// <summary>
        /// 定制化交易报价申请改价报价委托
        /// </summary>
        /// <param name="acctType">账户类型</param>
        /// <param name="acct">账户</param>
        /// <param name="order_id">报价申请编号</param>
        /// <param name="action_in">   业务操作</param>
        /// <returns></returns>
        public static async Task<CRetVal<string>> DoAgreeMarginCustomSolutionConfirm(string acctType, string acct, string order_id, string action_in)
        {
            string serviceID = SvcProgrammeMakeConfirm;
            string reqName = GetAgreeMarginServiceReqName(serviceID);
            CRetVal<string> result = new CRetVal<string>();

            FlatBufferBuilder builder = new FlatBufferBuilder(1024);
            // Unlike the basket request, OpStation goes at the end of the item list here; the
            // fields are matched by name, not by position.
            var opSite = SecuritiesLendingHelper.GetOpSite();
            List<Offset<ColVal>> headers = SetAgreeMarginCommonParam(acctType, acct, builder);

            var agreeMarginAcct = SecuritiesLendingHelper.GetFundAcctInfo(acctType, acct);
            string? fundAccount = agreeMarginAcct?.FundAccount;

            List<Offset<ColVal>> requestItems = new();
            requestItems.AddRange(new[]
            {
                ColVal.CreateColVal(builder,   builder.CreateString("FundAccount"),builder.CreateString(fundAccount ?? "")),
                ColVal.CreateColVal(builder, builder.CreateString("AppNo"), builder.CreateString(string.IsNullOrWhiteSpace(order_id)  ? "" : order_id)),
                ColVal.CreateColVal(builder, builder.CreateString("QueryMode"), builder.CreateString(string.IsNullOrWhiteSpace(action_in)  ? "" : action_in)),
                ColVal.CreateColVal(builder,builder.CreateString("OpStation"),builder.CreateString(opSite))
            });

            int maxRow = 0;
            Offset<Row> headersRow = Row.CreateRow(builder, maxRow, Row.CreateAstColValVector(builder, headers.ToArray()));
            Offset<Row> requestItemsRow = Row.CreateRow(builder, maxRow, Row.CreateAstColValVector(builder, requestItems.ToArray()));
            //3.构建业务数据
            Offset<Request> request = Request.CreateRequest(builder, builder.CreateString(serviceID), headersRow, requestItemsRow);
            //使用RootTable组件包装Request组件
            Offset<RootData> requestRoot = RootData.CreateRootData(builder, TransData.Request, request.Value);
            builder.Finish(requestRoot.Value);
            var requestStr = Convert.ToBase64String(builder.DataBuffer.ToSizedArray());

            string requestJsonDebug = SecuritiesLendingHelper.DecodeFlatbufferRequest(requestStr);
            WHelper.AppendEventLog(LogLevel.Info, "Info of send " + reqName + ": " + requestJsonDebug);

            var queryRet = await CATSUtilityAdapter.QueryFlatBuffer(reqName, requestStr, CATSBizManager.GetInstance());
            if (queryRet.nRetCode == 0)
            {
                //解码返回JSON的内容
                RootData rootData = RootData.GetRootAsRootData(queryRet.retVal);
                Response items = rootData.StData<Response>().Value;
                // For the custom quote confirmation only the return code and error text are kept;
                // nothing from the output rows is read, so retVal stays null even on success.
                result.nRetCode = items.IRetCode;
                result.sErrorMsg = items.SzErrInfo;
            }
            else
            {
                result.nRetCode = queryRet.nRetCode;
                result.sErrorMsg = queryRet.sErrorMsg;
            }
            return result;
        }
        #endregion

        #region 可直接对手交易方

#if OTHER_VERSION // another version of QueryAgreeMarginDirectTradingParters: CATSAwaitAdapter.AgreeMarginQuotasAndParties.cs builds it
        /// <summary>
        /// 查询授信可直接对手交易方
        /// </summary>
        /// <param name="acctType">账户类型CSA080 账户类型</param>
        /// <param name="acct">账户</param>
        /// <param name="symbol">证券代码</param>
        /// <returns></returns>
        public static Task<CRetVal<List<AgreeMarginDirectTradingPartersViewModel>>> QueryAgreeMarginDirectTradingParters(string acctType, string acct, string symbol = "")
        {
            // symbol defaults to an empty string, which asks for counterparties without limiting
            // to one security.
            return QueryAgreeMarginMatchLineOrderPageList<AgreeMarginDirectTradingPartersViewModel>(QueryAgreeMarginDirectTradingParters, acctType, acct, symbol);
        }
#endif


        #endregion


        #region 开户人自定义操作 

        /// <summary>
        /// 获取用户授信担保品合格状态
        /// </summary>
        /// <param name="acctType">CSA080 账户类型</param>
        /// <param name="acct">账户</param>
        /// <returns></returns>
        public static Task<CRetVal<AgreeMarginQualificationParamViewModel>> QueryAgreeMarginQualification(string acctType, string acct)
        {
            return QueryAgreeMarginQualificationParamAsync(acctType, acct);
        }

        #endregion

        #region 展期续作
        /// <summary>
        /// 授信自动展期设置/校验接口
        /// </summary>
        /// <param name="acctType"></param>
        /// <param name="acct"></param>
        /// <param name="compactNo"></param>
        /// <param name="AutoPostponeFlag"></param>
        /// <param name="PostponeDays"></param>
        /// <returns></returns>
        public static Task<CRetVal<AgreeMarginAutoForWardParamViewModel>> SetCreditAgreeMarginAutoForwardFlag(string acctType, string acct, string compactNo, string AutoPostponeFlag, int PostponeDays)
        {
            return AutopostponeFlagUpdateAsync(acctType, acct, compactNo, AutoPostponeFlag, PostponeDays);
        }
        #endregion


        #region 约定购回提交竞拍报价

        /// <summary>
        /// 约定购回提交竞拍报价申请权限查询
        /// </summary>
        /// <param name="acctType">账户类型</param>
        /// <param name="acct">账户</param>
        /// <returns></returns>
        public static Task<CRetVal<AuctionPrameViewModel>> QueryAgreeMarginBidPermission(string acctType, string acct)
        {
            return QueryAgreeMarginPriceBidLogin(acctType, acct);
        }

        /// <summary>
        /// 约定购回提交竞拍报价信息告知确认接口
        /// </summary>
        /// <param name="acctType"></param>
        /// <param name="acct"></param>
        /// <param name="version"></param>
        /// <param name="confirm_time"></param>
        /// <returns></returns>
        public static Task<CRetVal<AuctionPrameViewModel>> DoAgreeMarginBidInformedConsent(string acctType, string acct, string version, string confirm_time)
        {
            // confirm_time is accepted but not forwarded; only version reaches the request.
            return GetUpdataMessageInfo(acctType, acct, version);
        }

        /// <summary>
        /// 可重复报价的情况下，撤单服务
        /// </summary>
        /// <param name="acctType">账户类型</param>
        /// <param name="acct">账户</param>
        /// <param name="bid_order_id">报价合同号</param>
        /// <returns></returns>
        public static Task<CRetVal<AuctionPrameViewModel>> DoAgreeMarginCancelBidOrder(string acctType, string acct, string bid_order_id)
        {
            return GetPriceBidBidOrderCancel(acctType, acct, bid_order_id);
        }

        /// <summary>
        /// 约定购回报价回次申报
        /// </summary>
        /// <param name="acctType">账户类型</param>
        /// <param name="acct">账户</param>
        /// <param name="bidAppNo">报价合同号</param>
        /// <param name="orderQty">回次申报数量</param>
        public static Task<CRetVal<AgreeMarginBidRoundApplyTicketsViewModel>> DoAgreeMarginApplyBidRoundOrder(string acctType, string acct, string bidAppNo, int orderQty)
        {
            // The round order quantity goes through as an int with no local range check.
            return PriceBidAppBlBOrderForBidAsync(acctType, acct, bidAppNo, orderQty);
        }




        /// <summary>
        /// 获取当日回次划出数据
        /// </summary>
        /// <param name="acctType">账户类型</param>
        /// <param name="acct">账户</param>
        /// <param name="compactNo">约定购回合同编号</param>
        /// <param name="stockCode">证券代码</param>
        /// <param name="exchangeType">交易所类型SH,SZ</param>
        /// <returns></returns>
        public static Task<CRetVal<List<AgreeMarginExtendQuotaViewModel>>> QueryAgreeMarginExtendQuota(string acctType, string acct, string compactNo, string stockCode, string exchangeType)
        {
            return QueryAgreeMarginExtendQuotaQuery(acctType, acct, exchangeType, compactNo, stockCode);
        }


        #endregion

        #region 价格集中申报
        /// <summary>
        /// 价格集中申报（约定购回竞价交易方式）
        /// 适用竞价
        /// </summary>
        /// <param name="acctType">账户类型</param>
        /// <param name="acct">账户</param>
        /// <param name="bid_code">标的代码</param>
        /// <param name="sl_days">实际期限</param>
        /// <param name="amount">标的数量（张）</param>
        /// <param name="bid_rate">成交年利率 精度为小数点后六位</param>
        /// <param name="bid_order_time">竞价波次时间</param>
        /// <param name="bid_order_id">价格集中申报合同号</param>
        /// <returns></returns>
        public static async Task<CRetVal<AuctionPrameViewModel>> DoAgreeMarginBidOrder(string acctType, string acct, string bid_code, int sl_days, int amount, double bid_rate, string bid_order_time, string bid_order_id = "")
        {
            string serviceID = SvcPriceBidAppBidOrder;
            string reqName = GetAgreeMarginServiceReqName(serviceID);
            CRetVal<AuctionPrameViewModel> result = new CRetVal<AuctionPrameViewModel>();
            // retVal is preset to an empty view model so a caller never reads a null retVal unless
            // DoAgreeMarginOrderPrameInfo later replaces it.
            result.retVal = new AuctionPrameViewModel();

            // The incoming account type and account are kept in their own locals so the login
            // retry inside the lambda always uses the values this call started with.
            string orgAcctType = acctType;
            string orgAcct = acct;

            // The op site is fetched but not used in this request; no OpStation field is added
            // below.
            SecuritiesLendingHelper.GetOpSite();

            FlatBufferBuilder builder = new FlatBufferBuilder(1024);
            List<Offset<ColVal>> headers = SetAgreeMarginCommonParam(acctType, acct, builder);

            var agreeMarginAcct = SecuritiesLendingHelper.GetFundAcctInfo(acctType, acct);
            string? fundAccount = agreeMarginAcct?.FundAccount;

            var requestItems = new Offset<ColVal>[]
            {
                ColVal.CreateColVal(builder,   builder.CreateString("FundAccount"),builder.CreateString(fundAccount ?? "")),
                ColVal.CreateColVal(builder, builder.CreateString("BidAppNo"), builder.CreateString(bid_order_id)),
                ColVal.CreateColVal(builder, builder.CreateString("BidCode"), builder.CreateString(string.IsNullOrWhiteSpace(bid_code)  ? "" : bid_code)),
                ColVal.CreateColVal(builder, builder.CreateString("Term"), builder.CreateString(sl_days == 0 ? "" : sl_days.ToString())),
                ColVal.CreateColVal(builder, builder.CreateString("OrderQty"), builder.CreateString(amount == 0 ? "" : amount.ToString())),
                ColVal.CreateColVal(builder, builder.CreateString("BidRate"), builder.CreateString(bid_rate.ToString())),
                ColVal.CreateColVal(builder, builder.CreateString("BidOrderTime"), builder.CreateString(string.IsNullOrWhiteSpace(bid_order_time)  ? "" : bid_order_time))
            };


            int maxRow = 0;
            Offset<Row> headersRow = Row.CreateRow(builder, maxRow, Row.CreateAstColValVector(builder, headers.ToArray()));
            Offset<Row> requestItemsRow = Row.CreateRow(builder, maxRow, Row.CreateAstColValVector(builder, requestItems.ToArray()));
            //3.构建业务数据
            Offset<Request> request = Request.CreateRequest(builder, builder.CreateString(serviceID), headersRow, requestItemsRow);
            //使用RootTable组件包装Request组件
            Offset<RootData> requestRoot = RootData.CreateRootData(builder, TransData.Request, request.Value);
            builder.Finish(requestRoot.Value);
            string requestStr = Convert.ToBase64String(builder.DataBuffer.ToSizedArray());

            string requestJsonDebug = SecuritiesLendingHelper.DecodeFlatbufferRequest(requestStr);
            WHelper.AppendEventLog(LogLevel.Info, " Info of send " + reqName + ": " + requestJsonDebug);

            // Runs the send through _AgreeMarginAuctionModFunc rather than calling the back office
            // directly, so every bid passes that gate; the lambda's return value is discarded and
            // the caller reads the captured result instead.
            await _AgreeMarginAuctionModFunc.DoFunc(null, async () =>
            {
                result = await DoAgreeMarginOrderPrameInfo(reqName, requestStr);
                UtilityHelper.ResultDebug(reqName, result);

                // A return code of -2 is treated as an expired session: the split switch is
                // flipped, a fresh login runs for the original account, and the same encoded
                // request is resent once after a 200 ms pause.
                if (result.nRetCode == -2)
                {
                    // The switch is toggled on every -2 rather than set to a fixed value, so two
                    // expiries in a row leave it back where it started.
                    CommonViewModel.Instance.AgreeMarginSplitSwicth = !CommonViewModel.Instance.AgreeMarginSplitSwicth;
                    await WHelper.AgreeMarginServerLoginToModifyMutil(orgAcctType, orgAcct, () => { }, async () =>
                    {
                        await Task.Delay(200);
                        // The retry reuses requestStr unchanged, so the login step must not need
                        // any header field to change; whatever this call returns replaces the
                        // first result entirely, including its retVal.
                        result = await DoAgreeMarginOrderPrameInfo(reqName, requestStr);

                    });
                }

                // A -1 after the retry path is only logged here; the failed result is still
                // returned to the caller unchanged.
                if (result.nRetCode == -1)
                {
                    WHelper.AppendEventLog(LogLevel.Info, "Token expired for agreeMargin again2 : " + result.sErrorMsg);
                }

                return result.retVal;
            });


            return result;
        }
        #endregion
    }
}
