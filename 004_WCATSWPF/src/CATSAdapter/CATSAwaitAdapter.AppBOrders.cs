/*
 * Builds and sends the margin-agreement contract requests for applying, postponing and returning a
 * securities-lending contract, plus a customer-id lookup by fund account, and maps each reply onto
 * a view model. Each order method fills one FlatBufferBuilder with two rows: a common row from
 * SetAgreeMarginCommonParam and a business row of name/value ColVal pairs. It wraps them in a
 * Request inside a zentevia RootData and sends the Base64 of the finished buffer through
 * CATSUtilityAdapter.QueryFlatBuffer. The reply is read back as a RootData whose Response carries
 * a return code, an error text and output rows, and each column is copied by name into a
 * same-named property through reflection. For the return order, AppBOrderReturn calls
 * AppBOrderReturnRequest and then ReadAppBOrderReturn.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Google.FlatBuffers;
using CATSBizManager_CSharp; using CATSUpdateDll; using PaaSLib;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.SecuritiesLending;
using zentevia;

namespace WCATSWPF.CATSAdapter
{
    internal static partial class CATSAwaitAdapter
    {
        /// <summary>
        /// 融资融券合约申请申报
        /// </summary>
        /// <param name="acctType"></param>
        /// <param name="acct"></param>
        /// <param name="symbol"></param>
        /// <param name="market"></param>
        /// <param name="busi_code"></param>
        /// <param name="app_date"></param>
        /// <param name="app_date_type"></param>
        /// <param name="order_qty"></param>
        /// <param name="sl_days"></param>
        /// <param name="fare_rate"></param>
        /// <param name="sub_fare_ratio"></param>
        /// <param name="fine_ratio"></param>
        /// <param name="fundLendRate"></param>
        /// <param name="isOrienteering"></param>
        /// <param name="companyId"></param>
        /// <param name="companyname"></param>
        /// <param name="bid_flag"></param>
        /// <param name="sl_rate"></param>
        /// <param name="IsAutoPostpone"></param>
        /// <param name="AutoPostponeFlag"></param>
        /// <param name="PostponeDays"></param>
        /// <returns></returns>
        public static async Task<CRetVal<ContractVoucherInputViewModel>> AppBOrder(
            string acctType, string acct,
            string symbol, string market, string busi_code, string app_date, string app_date_type,
            int order_qty, int sl_days, double fare_rate, double sub_fare_ratio, double fine_ratio,
            string fundLendRate, bool isOrienteering, string companyId, string companyname,
            string bid_flag, double sl_rate, bool IsAutoPostpone, string AutoPostponeFlag, int PostponeDays)
        {
            // reqName is written into the request body, while serviceName, derived from the same
            // constant by GetAgreeMarginServiceReqName, is the name the transport call and the log
            // use.
            string reqName = SvcAppBOrder;
            string serviceName = GetAgreeMarginServiceReqName(SvcAppBOrder);
            var ret = new CRetVal<ContractVoucherInputViewModel>();
            // Pre-filled so that callers get a non-null model even when the call fails or the
            // reply has no rows.
            ret.retVal = new ContractVoucherInputViewModel();
            // The caller's account type and account are stamped onto each reply model after its
            // columns are mapped, so they override any reply column with the same property name.
            string vAcctType = acctType, vAcct = acct;

            // One builder holds the whole request, and every offset created below is only
            // meaningful inside it; 1024 is just the starting capacity, and the builder grows as
            // needed.
            FlatBufferBuilder builder = new FlatBufferBuilder(1024);

            if (!string.IsNullOrEmpty(symbol))
            {
                // The symbol is stripped before it is sent as StockCode; when the helper yields a
                // non-empty exchange, that exchange replaces the market passed by the caller.
                symbol = WHelper.RipExchange(symbol);
                string exchange = WHelper.ExtractExchange(symbol);
                if (!string.IsNullOrEmpty(exchange))
                {
                    market = exchange;
                }
            }

            var opSite = SecuritiesLendingHelper.GetOpSite();

            // The common columns are created in the same builder before the business columns and
            // later become the first row of the request.
            List<Offset<ColVal>> offsetValArr = SetAgreeMarginCommonParam(acctType, acct, builder);

            // fundAcct is null when no account info is found; it is then sent as an empty
            // FundAccount below.
            var fundAcct = SecuritiesLendingHelper.GetFundAcctInfo(acctType, acct)?.FundAccount;

            // 业务类型转换
            if (busi_code == "110B")
            {
                // Example: a caller passing "111B" sends TradeType "1". Codes other than the three
                // listed pass through unchanged.
                busi_code = "0";
            }
            else if (busi_code == "111B")
            {
                busi_code = "1";
            }
            else if (busi_code == "112B")
            {
                busi_code = "2";
            }

            // This runs after the exchange override, so a market of "0" from either the caller or
            // the symbol is sent as "2".
            if (market == "0")
            {
                market = "2";
            }

            // 篮子属性
            string basketProp = "0";
            // The check uses the final market. Only "B" marks a basket, and then the symbol is
            // sent a second time as BasketNo.
            if (string.Equals("B", market))
            {
                basketProp = "1";
            }

            // 准备业务数据
            var offsetVals = new List<Offset<ColVal>>();
            // The order of these Add calls is the column order in the row's vector. The
            // CreateString arguments are evaluated before CreateColVal opens its table, which
            // FlatBuffers needs because no object may be built while a table is open.
            offsetVals.Add(ColVal.CreateColVal(builder, builder.CreateString("FundAccount"), builder.CreateString(fundAcct ?? "")));   // 资金账号
            offsetVals.Add(ColVal.CreateColVal(builder, builder.CreateString("ExchangeType"), builder.CreateString(market)));          // 市场
            offsetVals.Add(ColVal.CreateColVal(builder, builder.CreateString("TradeType"), builder.CreateString(busi_code)));          // 业务类型
            offsetVals.Add(ColVal.CreateColVal(builder, builder.CreateString("AppDate"), builder.CreateString(app_date)));             // 申请日期
            offsetVals.Add(ColVal.CreateColVal(builder, builder.CreateString("AppDateType"), builder.CreateString(app_date_type)));    // 申请日期类型
            offsetVals.Add(ColVal.CreateColVal(builder, builder.CreateString("BasketProp"), builder.CreateString(basketProp)));        // 篮子属性
            offsetVals.Add(ColVal.CreateColVal(builder, builder.CreateString("StockCode"), builder.CreateString(symbol)));             // 证券代码
            if (basketProp == "1")
            {
                offsetVals.Add(ColVal.CreateColVal(builder, builder.CreateString("BasketNo"), builder.CreateString(symbol)));          // 篮子编号
            }
            // A zero quantity is sent as an empty string, not "0". For example, order_qty 0 gives
            // Qty "" and 500 gives "500". Term is handled the same way on the next line.
            offsetVals.Add(ColVal.CreateColVal(builder, builder.CreateString("Qty"), builder.CreateString(
                                                order_qty == 0 ? "" : order_qty.ToString())));                                       // 申请数量
            offsetVals.Add(ColVal.CreateColVal(builder, builder.CreateString("Term"), builder.CreateString(
                                                sl_days == 0 ? "" : sl_days.ToString())));                                           // 期限
            // The rates use double.ToString() with the current culture. For example, 0.085 becomes
            // "0.085" under a culture with a point separator, but "0,085" where the separator is a
            // comma.
            offsetVals.Add(ColVal.CreateColVal(builder, builder.CreateString("AppRate"), builder.CreateString(fare_rate.ToString())));          // 期限申请费率
            offsetVals.Add(ColVal.CreateColVal(builder, builder.CreateString("PreRate"), builder.CreateString(sub_fare_ratio.ToString())));     // 提前还券罚息比例
            offsetVals.Add(ColVal.CreateColVal(builder, builder.CreateString("PostRate"), builder.CreateString(fine_ratio.ToString())));        // 逾期还券罚息比例
            offsetVals.Add(ColVal.CreateColVal(builder, builder.CreateString("OpStation"), builder.CreateString(opSite)));                     // 站点信息
            offsetVals.Add(ColVal.CreateColVal(builder, builder.CreateString("FundLendRate"), builder.CreateString(fundLendRate)));            // 资金出借费率
            // Exactly one of the two column pairs is sent: CompanyID/CompanyName for an
            // orienteering request, or BidFlag/CustRate otherwise.
            if (isOrienteering)
            {
                offsetVals.Add(ColVal.CreateColVal(builder, builder.CreateString("CompanyID"), builder.CreateString(companyId)));
                offsetVals.Add(ColVal.CreateColVal(builder, builder.CreateString("CompanyName"), builder.CreateString(companyname)));
            }
            else
            {
                offsetVals.Add(ColVal.CreateColVal(builder, builder.CreateString("BidFlag"), builder.CreateString(bid_flag)));
                // When bid_flag is "0", CustRate is sent empty. Otherwise sl_rate is sent as text;
                // for example, 8.5 gives "8.5".
                offsetVals.Add(ColVal.CreateColVal(builder, builder.CreateString("CustRate"), builder.CreateString(
                                                    bid_flag == "0" ? "" : sl_rate.ToString())));
            }
            // The postpone columns are added only when IsAutoPostpone is true. PostponeDays is
            // then sent as a number even when it is 0.
            if (IsAutoPostpone)
            {
                offsetVals.Add(ColVal.CreateColVal(builder, builder.CreateString("AutoPostponeFlag"), builder.CreateString(AutoPostponeFlag)));
                offsetVals.Add(ColVal.CreateColVal(builder, builder.CreateString("PostponeDays"), builder.CreateString(PostponeDays.ToString())));
            }
            // Every apply request carries the fixed RouteID "W".
            offsetVals.Add(ColVal.CreateColVal(builder, builder.CreateString("RouteID"), builder.CreateString("W")));

            // Both rows are created with 0 as their first field.
            int offset = 0;
            //请求数据集与响应数据集01所请求的列字段相同
            var rowData01 = Row.CreateRow(builder, offset, Row.CreateAstColValVector(builder, offsetValArr.ToArray()));

            //请求业务数据局列所加载的列字段与01一致
            var rowData0c = Row.CreateRow(builder, offset, Row.CreateAstColValVector(builder, offsetVals.ToArray()));

            // The request carries reqName, then the common row, then the business row, in the
            // parameter order of CreateRequest.
            var reqOffset = Request.CreateRequest(builder, builder.CreateString(reqName), rowData01, rowData0c);

            //模型最终数据
            Offset<RootData> rootData = zentevia.RootData.CreateRootData(builder, TransData.Request, reqOffset.Value);

            // 查询
            builder.Finish(rootData.Value);
            // ToSizedArray copies only the bytes from the builder's current position to the end.
            // It leaves out the unused space at the front of the grown buffer.
            string reqInBase64 = Convert.ToBase64String(builder.DataBuffer.ToSizedArray());
            // The decoded text is used only for the log line; the Base64 string itself is what
            // gets sent.
            var reqString = SecuritiesLendingHelper.DecodeFlatbufferRequest(reqInBase64);
            WHelper.AppendEventLog(LogLevel.Info, $"Info of send {serviceName}: {reqString}");
            // The call is awaited with the CATSBizManager instance from GetInstance. The result's
            // nRetCode reports transport failure, and its retVal holds the reply buffer.
            var retval = await CATSUtilityAdapter.QueryFlatBuffer(serviceName, reqInBase64, CATSBizManager.GetInstance());
            // Failure is checked at two levels, transport first and then Response.IRetCode. Each
            // level copies its own code and message into ret.
            if (retval.nRetCode == 0)
            {
                var resRootData = zentevia.RootData.GetRootAsRootData(retval.retVal);
                var response = resRootData.StData<Response>().Value;
                if (response.IRetCode == 0)
                {
                    // Each output row builds a fresh model and replaces ret.retVal, so with
                    // several rows only the last one is returned. With no rows, the empty model
                    // created at the start stays.
                    for (int batchRegionIndex = 0; batchRegionIndex < response.AstOutputLength; batchRegionIndex++)
                    {
                        // 行数据
                        var dbRow = response.AstOutput(batchRegionIndex).Value;

                        var model = new ContractVoucherInputViewModel();
                        for (int colIdx = 0; colIdx < dbRow.AstColValLength; colIdx++)
                        {
                            try
                            {
                                // 列数据
                                var colData = dbRow.AstColVal(colIdx).Value;
                                // 列名
                                string colName = colData.SzColName;
                                // 列值
                                string colVal = colData.SzColValue;
                                // GetProperty looks up the exact, case-sensitive column name. An
                                // unknown column yields null and is skipped by ?., while SetValue
                                // with a string throws for a property that is not string-typed or
                                // has no setter.
                                var retModel = model.GetType().GetProperty(colName);
                                retModel?.SetValue(model, colVal);
                            }
                            catch (Exception ex)
                            {
                                // One failed column sets the whole result to -1 but does not stop
                                // the loop. The remaining columns and rows are still mapped, and
                                // sErrorMsg is left unset, so the message only reaches the log.
                                ret.nRetCode = -1;
                                WHelper.AppendEventLog(LogLevel.Error, "error : {0}", ex.Message);
                            }
                        }
                        // This is set after the column loop, so the caller's values win over any
                        // ACCOUNT_TYPE or ACCOUNT column from the reply.
                        model.ACCOUNT_TYPE = vAcctType;
                        model.ACCOUNT = vAcct;
                        ret.retVal = model;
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
                ret.nRetCode = retval.nRetCode;
                ret.sErrorMsg = retval.sErrorMsg;
            }
            return ret;
        }

        /// <summary>
        /// 融资融券合约展期申报
        /// </summary>
        /// <param name="acctType"></param>
        /// <param name="acct"></param>
        /// <param name="contract_no"></param>
        /// <param name="ex_qty"></param>
        /// <param name="credit_days"></param>
        /// <param name="enddate"></param>
        /// <param name="fare_rate"></param>
        /// <param name="sub_fare_ratio"></param>
        /// <param name="fine_ratio"></param>
        /// <returns></returns>
        public static async Task<CRetVal<ContractVoucherInputViewModel>> AppBOrderPostpone(
            string acctType, string acct,
            string contract_no, int ex_qty, int credit_days, string enddate,
            double fare_rate, double sub_fare_ratio, double fine_ratio)
        {
            // Same flow as AppBOrder, except that there is no symbol or market handling and no
            // OpStation or RouteID column. The business row is a fixed array of eight columns.
            string reqName = SvcAppBOrderPostpone;
            string serviceName = GetAgreeMarginServiceReqName(SvcAppBOrderPostpone);
            var ret = new CRetVal<ContractVoucherInputViewModel>();
            ret.retVal = new ContractVoucherInputViewModel();
            string vAcctType = acctType, vAcct = acct;

            FlatBufferBuilder builder = new FlatBufferBuilder(1024);

            var opSite = SecuritiesLendingHelper.GetOpSite();

            List<Offset<ColVal>> offsetValArr = SetAgreeMarginCommonParam(acctType, acct, builder);

            // A null fund account is sent as "". In the array below, a blank or whitespace-only
            // contract_no sends an empty CompactNo, and Qty is always sent as a number, even "0".
            // Term sends "" for 0 credit_days, and EndDate is passed as given.
            var fundAcct = SecuritiesLendingHelper.GetFundAcctInfo(acctType, acct)?.FundAccount;

            // 准备业务数据
            var offsetVals = new Offset<ColVal>[]
            {
               ColVal.CreateColVal(builder, builder.CreateString("FundAccount"), builder.CreateString(fundAcct ??"")),   // 资金账号
               ColVal.CreateColVal(builder, builder.CreateString("CompactNo"), builder.CreateString(
                                            string.IsNullOrWhiteSpace(contract_no)? "" : contract_no)),                 // 合约编号
               ColVal.CreateColVal(builder, builder.CreateString("Qty"), builder.CreateString(ex_qty.ToString())),      // 展期数量
               ColVal.CreateColVal(builder, builder.CreateString("Term"), builder.CreateString(
                                     credit_days == 0 ? "" : credit_days.ToString())),                                 // 展期期限
               ColVal.CreateColVal(builder, builder.CreateString("EndDate"), builder.CreateString(enddate)),           // 新合同到期日
               ColVal.CreateColVal(builder, builder.CreateString("AppRate"), builder.CreateString(fare_rate.ToString())),                  // 期限申请费率
               ColVal.CreateColVal(builder, builder.CreateString("PreRate"), builder.CreateString(sub_fare_ratio.ToString())),              // 提前还券罚息比例
               ColVal.CreateColVal(builder, builder.CreateString("PostRate"), builder.CreateString(fine_ratio.ToString()))                  // 逾期还券罚息比例
            };

            int offset = 0;
            //请求数据集与响应数据集01所请求的列字段相同
            var rowData01 = Row.CreateRow(builder, offset, Row.CreateAstColValVector(builder, offsetValArr.ToArray()));

            //请求业务数据局列所加载的列字段与01一致
            var rowData0c = Row.CreateRow(builder, offset, Row.CreateAstColValVector(builder, offsetVals.ToArray()));

            var reqOffset = Request.CreateRequest(builder, builder.CreateString(reqName), rowData01, rowData0c);

            //模型最终数据
            Offset<RootData> rootData = zentevia.RootData.CreateRootData(builder, TransData.Request, reqOffset.Value);

            // 查询
            builder.Finish(rootData.Value);
            string reqInBase64 = Convert.ToBase64String(builder.DataBuffer.ToSizedArray());
            var reqString = SecuritiesLendingHelper.DecodeFlatbufferRequest(reqInBase64);
            WHelper.AppendEventLog(LogLevel.Info, $"Info of send {serviceName}: {reqString}");
            var retval = await CATSUtilityAdapter.QueryFlatBuffer(serviceName, reqInBase64, CATSBizManager.GetInstance());
            // The reply is read exactly as in AppBOrder: transport code first, then IRetCode, and
            // the last output row becomes the returned model.
            if (retval.nRetCode == 0)
            {
                var resRootData = zentevia.RootData.GetRootAsRootData(retval.retVal);
                var response = resRootData.StData<Response>().Value;
                if (response.IRetCode == 0)
                {
                    for (int batchRegionIndex = 0; batchRegionIndex < response.AstOutputLength; batchRegionIndex++)
                    {
                        // 行数据
                        var dbRow = response.AstOutput(batchRegionIndex).Value;

                        var model = new ContractVoucherInputViewModel();
                        for (int colIdx = 0; colIdx < dbRow.AstColValLength; colIdx++)
                        {
                            try
                            {
                                // 列数据
                                var colData = dbRow.AstColVal(colIdx).Value;
                                // 列名
                                string colName = colData.SzColName;
                                // 列值
                                string colVal = colData.SzColValue;
                                var retModel = model.GetType().GetProperty(colName);
                                retModel?.SetValue(model, colVal);
                            }
                            catch (Exception ex)
                            {
                                ret.nRetCode = -1;
                                WHelper.AppendEventLog(LogLevel.Error, "error : {0}", ex.Message);
                            }
                        }
                        model.ACCOUNT_TYPE = vAcctType;
                        model.ACCOUNT = vAcct;
                        ret.retVal = model;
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
                ret.nRetCode = retval.nRetCode;
                ret.sErrorMsg = retval.sErrorMsg;
            }
            return ret;
        }


        /// <summary>
        /// 融资融券合约还券申报
        /// </summary>
        /// <param name="acctType"></param>
        /// <param name="acct"></param>
        /// <param name="contract_no"></param>
        /// <param name="return_qty"></param>
        /// <returns></returns>
        public static async Task<CRetVal<ContractVoucherInputViewModel>> AppBOrderReturn(
            string acctType, string acct,
            string contract_no, int return_qty)
        {
            // Both the service name and the request name come from SvcAppBOrderReturn. The request
            // is built first, decoded only for logging, sent, and the reply is read with the
            // caller's account values.
            string serviceName = GetAgreeMarginServiceReqName(SvcAppBOrderReturn);
            string reqInBase64 = AppBOrderReturnRequest(acctType, acct, contract_no, return_qty);
            var reqString = SecuritiesLendingHelper.DecodeFlatbufferRequest(reqInBase64);
            WHelper.AppendEventLog(LogLevel.Info, $"Info of send {serviceName}: {reqString}");
            var retval = await CATSUtilityAdapter.QueryFlatBuffer(serviceName, reqInBase64, CATSBizManager.GetInstance());
            // acctType and acct go to the reader as the values to stamp onto the model, because
            // the reader does not see the request.
            return ReadAppBOrderReturn(retval, acctType, acct);
        }

        /// <summary>The securities-return order's request (Base64 of its RootData), as it is sent.</summary>
        internal static string AppBOrderReturnRequest(string acctType, string acct, string contract_no, int return_qty)
        {
            // This request has no market, OpStation or RouteID. The business row holds only
            // FundAccount, CompactNo and Qty, and Qty is sent as text even when it is 0.
            string reqName = SvcAppBOrderReturn;
            FlatBufferBuilder builder = new FlatBufferBuilder(1024);

            List<Offset<ColVal>> offsetValArr = SetAgreeMarginCommonParam(acctType, acct, builder);

            // A null fund account is sent as an empty FundAccount, and a blank or whitespace-only
            // contract_no as an empty CompactNo.
            var fundAcct = SecuritiesLendingHelper.GetFundAcctInfo(acctType, acct)?.FundAccount;

            // 准备业务数据
            var offsetVals = new Offset<ColVal>[]
            {
               ColVal.CreateColVal(builder, builder.CreateString("FundAccount"), builder.CreateString(fundAcct ??"")),   // 资金账号
               ColVal.CreateColVal(builder, builder.CreateString("CompactNo"), builder.CreateString(
                                            string.IsNullOrWhiteSpace(contract_no)? "" : contract_no)),                 // 合约编号
               ColVal.CreateColVal(builder, builder.CreateString("Qty"), builder.CreateString(return_qty.ToString()))  // 还券数量
            };

            int offset = 0;
            //请求数据集与响应数据集01所请求的列字段相同
            var rowData01 = Row.CreateRow(builder, offset, Row.CreateAstColValVector(builder, offsetValArr.ToArray()));

            //请求业务数据局列所加载的列字段与01一致
            var rowData0c = Row.CreateRow(builder, offset, Row.CreateAstColValVector(builder, offsetVals.ToArray()));

            var reqOffset = Request.CreateRequest(builder, builder.CreateString(reqName), rowData01, rowData0c);

            //模型最终数据
            Offset<RootData> rootData = zentevia.RootData.CreateRootData(builder, TransData.Request, reqOffset.Value);

            // 查询
            builder.Finish(rootData.Value);
            // The returned string is exactly what AppBOrderReturn logs and sends. Nothing else is
            // kept from the builder.
            return Convert.ToBase64String(builder.DataBuffer.ToSizedArray());
        }

        /// <summary>Reads the securities-return order's answer (the transport result of QueryFlatBuffer).</summary>
        internal static CRetVal<ContractVoucherInputViewModel> ReadAppBOrderReturn(CRetVal<ByteBuffer> retval, string vAcctType, string vAcct)
        {
            // The reader sends nothing. It only decodes the transport result, so it can be given
            // any CRetVal<ByteBuffer> from QueryFlatBuffer.
            var ret = new CRetVal<ContractVoucherInputViewModel>();
            ret.retVal = new ContractVoucherInputViewModel();
            if (retval.nRetCode == 0)
            {
                var resRootData = zentevia.RootData.GetRootAsRootData(retval.retVal);
                var response = resRootData.StData<Response>().Value;
                if (response.IRetCode == 0)
                {
                    // With several output rows, each replaces ret.retVal, so the last row is
                    // returned. With none, the empty model stays.
                    for (int batchRegionIndex = 0; batchRegionIndex < response.AstOutputLength; batchRegionIndex++)
                    {
                        // 行数据
                        var dbRow = response.AstOutput(batchRegionIndex).Value;

                        var model = new ContractVoucherInputViewModel();
                        for (int colIdx = 0; colIdx < dbRow.AstColValLength; colIdx++)
                        {
                            try
                            {
                                // 列数据
                                var colData = dbRow.AstColVal(colIdx).Value;
                                // 列名
                                string colName = colData.SzColName;
                                // 列值
                                string colVal = colData.SzColValue;
                                // Columns without a matching property are skipped. A column whose
                                // property cannot take a string throws, is logged, and sets -1
                                // while the loop goes on.
                                var retModel = model.GetType().GetProperty(colName);
                                retModel?.SetValue(model, colVal);
                            }
                            catch (Exception ex)
                            {
                                ret.nRetCode = -1;
                                WHelper.AppendEventLog(LogLevel.Error, "error : {0}", ex.Message);
                            }
                        }
                        // The given account values override any same-named columns mapped from the
                        // reply.
                        model.ACCOUNT_TYPE = vAcctType;
                        model.ACCOUNT = vAcct;
                        ret.retVal = model;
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
                ret.nRetCode = retval.nRetCode;
                ret.sErrorMsg = retval.sErrorMsg;
            }
            return ret;
        }

        /// <summary>
        /// 融资融券合约账户客户号查询
        /// </summary>
        /// <param name="fundAccount"></param>
        /// <param name="acctType"></param>
        /// <param name="acct"></param>
        /// <remarks>交易所营业部</remarks>
        /// <returns></returns>
        public static async Task<CRetVal<ClientIdLogin>> AsyncSvcBLQueryCustIdLogin(string fundAccount, string acctType, string acct)
        {
            var ret = new CRetVal<ClientIdLogin>();
            ret.retVal = new ClientIdLogin();

            // Unlike the order methods, this request is built through CommonBuilderHelper instead
            // of a hand-made FlatBufferBuilder. The acctType and acct values travel in the
            // TerminalNum and TerminalUpdateDate entries, and FundAccount is added with AddCol.
            CommonBuilderHelper api = new CommonBuilderHelper(false);
            {
                api.ZenteviaFlag = true;
                api.FirstAdd("TerminalNum", acctType);
                api.FirstAdd("TerminalUpdateDate", acct);
                // EntrustGroup is always "1".
                api.FirstAdd("EntrustGroup", "1"); 
                // Both entries use local time from DateTime.Now. For example, 14:05:09 gives an
                // EntrustTime of "140509", and the date is eight digits, year first.
                api.FirstAdd("EntrustDate", DateTime.Now.ToString("yyyyMMdd"));
                api.FirstAdd("EntrustTime", DateTime.Now.ToString("HHmmss"));

                api.AddCol("FundAccount", fundAccount);
            }
            // _prtBufferBase64 is read only after Commit, which is given the request name
            // SvcBLQueryCustIdLogin; the same constant also gives the service name.
            api.Commit(SvcBLQueryCustIdLogin);
            var service = GetAgreeMarginServiceReqName(SvcBLQueryCustIdLogin);
            // This logs the raw Base64 rather than a decoded request as the order methods do.
            WHelper.AppendEventLog(LogLevel.Info, $"Info of send {service}: {api._prtBufferBase64}");
            var retval = await CATSUtilityAdapter.QueryFlatBuffer(service, api._prtBufferBase64, CATSBizManager.GetInstance());
            if (retval.nRetCode == 0)
            {
                var resRootData = zentevia.RootData.GetRootAsRootData(retval.retVal);
                var response = resRootData.StData<Response>().Value;
                if (response.IRetCode == 0)
                {
                    // Only the first output row is read. With no output rows the empty model
                    // created at the start is returned with code 0.
                    if (response.AstOutputLength == 0)
                    {
                        return ret;
                    }
                    var dbRow = response.AstOutput(0).Value;
                    for (int colIdx = 0; colIdx < dbRow.AstColValLength; colIdx++)
                    {
                        try
                        {
                            // 列数据
                            var colData = dbRow.AstColVal(colIdx).Value;
                            // 列名
                            string colName = colData.SzColName;
                            // 列值
                            string colVal = colData.SzColValue;
                            // Columns are mapped straight into ret.retVal. No account values are
                            // stamped onto ClientIdLogin afterwards.
                            var retModel = ret.retVal.GetType().GetProperty(colName);
                            retModel?.SetValue(ret.retVal, colVal);
                        }
                        catch (Exception ex)
                        {
                            // As in the order readers, a failed column sets -1 and logs the
                            // exception message without setting sErrorMsg, and the remaining
                            // columns are still mapped.
                            ret.nRetCode = -1;
                            WHelper.AppendEventLog(LogLevel.Error, "error : {0}", ex.Message);
                        }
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
                ret.nRetCode = retval.nRetCode;
                ret.sErrorMsg = retval.sErrorMsg;
            }
            return ret;
        }
    }
}
