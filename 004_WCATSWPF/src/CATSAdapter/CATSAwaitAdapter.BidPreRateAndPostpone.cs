/*
 * Sends two service requests, a pricing-strategy bid pre-rate query and an auto-postpone flag
 * update, and wraps each reply in a CRetVal. Both methods follow the same path. A per-call
 * FlatBufferBuilder gets a common row from SetAgreeMarginCommonParam and a business row of
 * name/value string columns. The finished buffer is base64-encoded, logged in decoded JSON form
 * and sent through CATSUtilityAdapter.QueryFlatBuffer. Response columns are then copied onto
 * view-model properties of the same name by reflection. Transport and service failures are
 * reported through nRetCode and sErrorMsg instead of exceptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using zentevia;
using Google.FlatBuffers;
using Newtonsoft.Json;
using CATSBizManager_CSharp;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.SecuritiesLending;
using System.Threading.Tasks;

namespace WCATSWPF.CATSAdapter
{
    /// <summary>
    /// 提供统一的异步接口，供代码在外部调用CATS交易预处理接口。
    /// </summary>
    internal static partial class CATSAwaitAdapter
    {


        /// <summary>
        /// 查询定价策略预报价费率
        /// </summary>
        /// <param name="acctType">账号类型</param>
        /// <param name="acct">账号</param>
        /// <param name="stockCode">股票代码</param>
        /// <param name="exchangeType">市场</param>
        /// <param name="fundAccount">资金账号</param>
        /// <param name="termInDays">期限</param>
        /// <param name="busiCode">业务代码</param>
        /// <param name="pricingType">定价方式</param>
        /// <param name="bidFeeRate">初始费率</param>
        /// <returns>返回定价策略预报价费率</returns>
        public static async Task<CRetVal<TPricingStrategyBidPreRateQueryViewModel>>
            GetTradingBidPreRateAsync(string acctType, string acct, string stockCode, string exchangeType,
                string fundAccount, string termInDays, string busiCode, string pricingType, string bidFeeRate)
        {
            // The service name is used twice: GetAgreeMarginServiceReqName derives the request
            // name passed to QueryFlatBuffer, and the raw name is written into the request itself.
            var svc = SvcTPricingStrategyBidPreRateQuery;
            var svcReqName = GetAgreeMarginServiceReqName(svc);
            var result = new CRetVal<TPricingStrategyBidPreRateQueryViewModel>();
            // retVal is created up front, so callers get a non-null model even on failure or when
            // the reply has no output rows.
            result.retVal = new TPricingStrategyBidPreRateQueryViewModel();
            // build buffer
            var builder = new FlatBufferBuilder(1024);
            if (!string.IsNullOrEmpty(stockCode))
            {
                // stockCode is replaced by the RipExchange result before ExtractExchange reads it.
                // A non-empty extracted exchange then overrides the exchangeType argument.
                stockCode = WHelper.RipExchange(stockCode);
                var marketType = WHelper.ExtractExchange(stockCode);
                if (!string.IsNullOrEmpty(marketType))
                {
                    exchangeType = marketType;
                }
            }

            // A caller-supplied "0" never reaches the service; it is rewritten before the column
            // is built.
            if (exchangeType == "0")
            {
                exchangeType = "2"; //2-深圳
            }
            var alColVal = SetAgreeMarginCommonParam(acctType, acct, builder);
            var alColVal2 = new List<Offset<ColVal>>();

            // A blank fundAccount falls back to the account's stored fund account. If that lookup
            // yields null, an empty string is sent.
            var fundAcct = string.IsNullOrWhiteSpace(fundAccount)
                ? SecuritiesLendingHelper.GetFundAcctInfo(acctType, acct)?.FundAccount
                : fundAccount;
            // Every business column is sent as a string. Null or whitespace inputs become "", so
            // no column is ever omitted from the row.
            alColVal2.Add(ColVal.CreateColVal(builder, builder.CreateString("FundAccount"),
                builder.CreateString(fundAcct ?? "")));
            alColVal2.Add(ColVal.CreateColVal(builder, builder.CreateString("StockCode"),
                builder.CreateString(string.IsNullOrWhiteSpace(stockCode) ? "" : stockCode)));
            alColVal2.Add(ColVal.CreateColVal(builder, builder.CreateString("ExchangeType"),
                builder.CreateString(string.IsNullOrWhiteSpace(exchangeType) ? "" : exchangeType)));
            alColVal2.Add(ColVal.CreateColVal(builder, builder.CreateString("TermInDays"),
                builder.CreateString(string.IsNullOrWhiteSpace(termInDays) ? "" : termInDays)));
            alColVal2.Add(ColVal.CreateColVal(builder, builder.CreateString("BusiCode"),
                builder.CreateString(string.IsNullOrWhiteSpace(busiCode) ? "" : busiCode)));
            alColVal2.Add(ColVal.CreateColVal(builder, builder.CreateString("PricingType"),
                builder.CreateString(string.IsNullOrWhiteSpace(pricingType) ? "" : pricingType)));
            alColVal2.Add(ColVal.CreateColVal(builder, builder.CreateString("BidFeeRate"),
                builder.CreateString(string.IsNullOrWhiteSpace(bidFeeRate) ? "" : bidFeeRate)));
            // Both rows carry id 0. The request keeps them apart by position: the common row
            // first, the business row second.
            var rowId = 0;
            var row = Row.CreateRow(builder, rowId, Row.CreateAstColValVector(builder, alColVal.ToArray()));
            var row2 = Row.CreateRow(builder, rowId, Row.CreateAstColValVector(builder, alColVal2.ToArray()));
            var request = Request.CreateRequest(builder, builder.CreateString(svc), row, row2);
            // The request is wrapped in RootData tagged as TransData.Request. Finish must run
            // before DataBuffer is read, or the sized array would not hold a complete buffer.
            var rootData = RootData.CreateRootData(builder, TransData.Request, request.Value);
            builder.Finish(rootData.Value);
            // The base64 text is the payload actually sent. The JSON decoding of it serves only
            // the info log line.
            string base64 = Convert.ToBase64String(builder.DataBuffer.ToSizedArray());
            string jsonStr = SecuritiesLendingHelper.DecodeFlatbufferRequest(base64);
            WHelper.AppendEventLog(LogLevel.Info, "Info of send " + svcReqName + ": " + jsonStr);

            //Call Wave
            var retSave = await CATSUtilityAdapter.QueryFlatBuffer(svcReqName, base64, CATSBizManager.GetInstance(), 0)
                .ConfigureAwait(false);
            // nRetCode reports transport-level success. Only when it is 0 is the reply buffer
            // parsed, and IRetCode then gives the service's own result.
            if (retSave.nRetCode == 0)
            {
                var pResponseBuff = RootData.GetRootAsRootData(retSave.retVal);
                var response = pResponseBuff.StData<Response>().Value;
                if (response.IRetCode == 0)
                {
                    // Each output row is parsed into a fresh item and then copied into the single
                    // result.retVal, so every row lands in the same model.
                    for (var i = 0; i < response.AstOutputLength; i++)
                    {
                        var row3 = response.AstOutput(i).Value;
                        var mar = new TPricingStrategyBidPreRateQueryItem();

                        for (var j = 0; j < row3.AstColValLength; j++)
                        {
                            try
                            {
                                var colVal = row3.AstColVal(j).Value;
                                string sColName = colVal.SzColName;
                                string sValue = colVal.SzColValue;
                                // Columns are matched to public properties by exact name, and
                                // columns with no matching property are skipped. SetValue passes a
                                // string, so a matching property of another type throws.
                                var targetProp = mar.GetType().GetProperty(sColName);
                                if (targetProp != null)
                                {
                                    targetProp.SetValue(mar, sValue, null);
                                }
                            }
                            catch (Exception ex)
                            {
                                // A failed column sets nRetCode to -1 but does not stop the loop,
                                // so the remaining columns and rows are still mapped. Here the
                                // message is only logged and sErrorMsg is left as it was.
                                result.nRetCode = -1;
                                WHelper.AppendEventLog(LogLevel.Error, "error : {0}", ex.Message);
                            }
                        }

                        SecuritiesLendingHelper.CopyTPricingStrategyBidPreRateQueryItem(result.retVal, mar);
                    }
                }
                else
                {
                    // The service returned an error. Its code and text are passed through, and
                    // retVal stays the empty model.
                    result.nRetCode = response.IRetCode;
                    result.sErrorMsg = response.SzErrInfo;
                }
            }
            else
            {
                // The transport call failed, so its code and message are returned as they are.
                result.nRetCode = retSave.nRetCode;
                result.sErrorMsg = retSave.sErrorMsg;
            }

            return result;
        }

        /// <summary>
        /// 自动延期状态更新
        /// </summary>
        /// <param name="acctType">账号类型</param>
        /// <param name="acct">账号</param>
        /// <param name="compactNo">合约编号</param>
        /// <param name="AutoPostponeFlag">自动延期状态</param>
        /// <param name="PostponeDays">延期天数</param>
        /// <returns>返回自动延期参数</returns>
        public static async Task<CRetVal<AgreeMarginAutoForWardParamViewModel>> AutopostponeFlagUpdateAsync(
            string acctType, string acct, string compactNo, string AutoPostponeFlag, int PostponeDays)
        {
            var svc = SvcAutopostponeFlagUpdate;
            var svcReqName = GetAgreeMarginServiceReqName(svc);
            var result = new CRetVal<AgreeMarginAutoForWardParamViewModel>();
            result.retVal = new AgreeMarginAutoForWardParamViewModel();
            // The caller's account type and account are kept aside so they can be stamped onto the
            // parsed model after the response columns are applied.
            var retAcctType = acctType;
            var retAcct = acct;
            // build buffer
            var builder = new FlatBufferBuilder(1024);
            var alColVal = SetAgreeMarginCommonParam(acctType, acct, builder);
            // Unlike the pre-rate query, the fund account always comes from the stored account
            // info here. There is no caller override for it.
            var alColVal2 = new Offset<ColVal>[]
            {
                ColVal.CreateColVal(builder, builder.CreateString("FundAccount"),
                    builder.CreateString(SecuritiesLendingHelper.GetFundAcctInfo(acctType, acct)?.FundAccount ?? "")),
                ColVal.CreateColVal(builder, builder.CreateString("CompactNo"),
                    builder.CreateString(string.IsNullOrWhiteSpace(compactNo) ? "" : compactNo)),
                ColVal.CreateColVal(builder, builder.CreateString("AutoPostponeFlag"),
                    builder.CreateString(string.IsNullOrWhiteSpace(AutoPostponeFlag) ? "" : AutoPostponeFlag)),
                ColVal.CreateColVal(builder, builder.CreateString("PostponeDays"),
                    builder.CreateString(PostponeDays == 0 ? "" : PostponeDays.ToString()))
            };
            // The PostponeDays entry above sends 0 as an empty string; for example, 30 is sent as
            // "30" and 0 as "".
            var rowId = 0;
            var row = Row.CreateRow(builder, rowId, Row.CreateAstColValVector(builder, alColVal.ToArray()));
            var row2 = Row.CreateRow(builder, rowId, Row.CreateAstColValVector(builder, alColVal2.ToArray()));
            var request = Request.CreateRequest(builder, builder.CreateString(svc), row, row2);
            var rootData = RootData.CreateRootData(builder, TransData.Request, request.Value);
            builder.Finish(rootData.Value);
            string base64 = Convert.ToBase64String(builder.DataBuffer.ToSizedArray());
            string jsonStr = SecuritiesLendingHelper.DecodeFlatbufferRequest(base64);
            WHelper.AppendEventLog(LogLevel.Info, "Info of send " + svcReqName + ": " + jsonStr);
            //Call Wave
            var retSave = await CATSUtilityAdapter.QueryFlatBuffer(svcReqName, base64, CATSBizManager.GetInstance(), 0)
                .ConfigureAwait(false);
            if (retSave.nRetCode == 0)
            {
                var pResponseBuff = RootData.GetRootAsRootData(retSave.retVal);
                var response = pResponseBuff.StData<Response>().Value;
                if (response.IRetCode == 0)
                {
                    // result.retVal is replaced with each row's model, so with several output rows
                    // the last one is returned. With none, the initial empty model remains.
                    for (var i = 0; i < response.AstOutputLength; i++)
                    {
                        var row3 = response.AstOutput(i).Value;
                        var mar = new AgreeMarginAutoForWardParamViewModel();

                        for (var j = 0; j < row3.AstColValLength; j++)
                        {
                            try
                            {
                                var colVal = row3.AstColVal(j).Value;
                                string sColName = colVal.SzColName;
                                string sValue = colVal.SzColValue;
                                var targetProp = mar.GetType().GetProperty(sColName);
                                if (targetProp != null)
                                {
                                    targetProp.SetValue(mar, sValue, null);
                                }
                            }
                            catch (Exception ex)
                            {
                                // Here both the code and the exception message are recorded. Later
                                // columns are still applied, and the partially filled model is
                                // still returned.
                                result.nRetCode = -1;
                                result.sErrorMsg = ex.Message;
                                WHelper.AppendEventLog(LogLevel.Error, "error : {0}", ex.Message);
                            }
                        }

                        // These assignments run after reflection, so they override any AcctType or
                        // Acct column the service returned with the caller's original values.
                        mar.AcctType = retAcctType;
                        mar.Acct = retAcct;
                        result.retVal = mar;
                    }
                }
                else
                {
                    result.nRetCode = response.IRetCode;
                    result.sErrorMsg = response.SzErrInfo;
                }
            }
            else
            {
                // The transport failure is reported as is, and retVal keeps the empty model built
                // at the start.
                result.nRetCode = retSave.nRetCode;
                result.sErrorMsg = retSave.sErrorMsg;
            }

            return result;
        }
    }
}
