/*
 * Wraps five margin-trading back-end queries as async calls. Each one builds a FlatBuffers
 * request, sends it through CATSUtilityAdapter.QueryFlatBuffer and maps the returned rows onto
 * view models. Every method takes the same path: SetAgreeMarginCommonParam fills the input row on
 * a fresh builder, and the query-specific columns go into a second row. Both rows and the service
 * name form a Request wrapped in RootData, and the finished buffer is Base64-encoded, logged in
 * decoded form and sent. Replies are checked first by transport code, then by the Response code,
 * and each output row is copied onto a model by reflection that matches column names to property
 * names.
 */
using Google.FlatBuffers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.SecuritiesLending;
using zentevia;

using CATSBizManager_CSharp;

namespace WCATSWPF.CATSAdapter
{
    /// <summary>
    /// 保证金交易c++函数调用异步
    /// </summary>
    internal static partial class CATSAwaitAdapter
    {
        /// <summary>
        /// 协议：4	融券可用额度查询 TSecuritiesLendingUsableBasket
        /// </summary>
        /// <param name="acct"></param>
        /// <param name="acctType"></param>
        /// <param name="querymode"></param>
        /// <param name="basketNo"></param>
        /// <param name="basketType"></param>
        /// <param name="basketCode"></param>
        /// <param name="basketName"></param>
        /// <returns></returns>
        public static async Task<CRetVal<List<QueryBasketViewModel>>> Service_TSecuritiesLendingUsableBasket(string acctType, string acct,
            string querymode,
            string basketNo,
            string basketType,
            string basketCode,
            string basketName)
        {
            // svcName is written into the Request itself, while svcReqName, derived from it, is
            // the name handed to QueryFlatBuffer and used in the log, so the two can differ.
            string svcName = SvcUsableBasket;
            var svcReqName = GetAgreeMarginServiceReqName(svcName);
            // retVal starts as an empty list, so on either failure branch below the caller still
            // gets a non-null list alongside the error code and message.
            CRetVal<List<QueryBasketViewModel>> allres = new();
            allres.retVal = new();

            // These copies of the caller's arguments are stamped on every result row after
            // reflection, so they overwrite any same-named column the server returned.
            string csFundAcctType = acctType;
            string csFundAccount = acct;

            // All strings, vectors and tables of the request live in this one builder, and every
            // Offset below is a position inside it, so the offsets from SetAgreeMarginCommonParam
            // are only valid with this builder; 1024 is just the starting capacity and the builder
            // grows as needed.
            FlatBufferBuilder fbb2 = new FlatBufferBuilder(1024);
            // cal holds the shared columns and becomes the first row of the Request (xiInputData).
            List<Offset<ColVal>> cal = SetAgreeMarginCommonParam(acctType, acct, fbb2);

            #region 协议
            // cal2 becomes the second row; blank or whitespace-only arguments are sent as ""
            // rather than left out, so all nine columns always reach the server, e.g. querymode "
            // " goes out as QueryMode "".
            List<Offset<ColVal>> cal2 = new List<Offset<ColVal>>();
            // FundAccount comes from the account lookup, not from acct; if GetFundAcctInfo returns
            // null the column is "", while OperatorID on the next line carries acct itself.
            cal2.Add(ColVal.CreateColVal(fbb2, fbb2.CreateString("FundAccount"), fbb2.CreateString(SecuritiesLendingHelper.GetFundAcctInfo(acctType, acct)?.FundAccount ?? "")));
            cal2.Add(ColVal.CreateColVal(fbb2, fbb2.CreateString("OperatorID"), fbb2.CreateString(acct ?? "")));
            cal2.Add(ColVal.CreateColVal(fbb2, fbb2.CreateString("QueryMode"), fbb2.CreateString(string.IsNullOrWhiteSpace(querymode) ? "" : querymode)));
            cal2.Add(ColVal.CreateColVal(fbb2, fbb2.CreateString("BasketNo"), fbb2.CreateString(string.IsNullOrWhiteSpace(basketNo) ? "" : basketNo)));
            cal2.Add(ColVal.CreateColVal(fbb2, fbb2.CreateString("BasketType"), fbb2.CreateString(string.IsNullOrWhiteSpace(basketType) ? "" : basketType)));
            cal2.Add(ColVal.CreateColVal(fbb2, fbb2.CreateString("BasketCode"), fbb2.CreateString(string.IsNullOrWhiteSpace(basketCode) ? "" : basketCode)));
            cal2.Add(ColVal.CreateColVal(fbb2, fbb2.CreateString("BasketName"), fbb2.CreateString(string.IsNullOrWhiteSpace(basketName) ? "" : basketName)));
            // Version and RouteID are fixed values, sent the same on every call.
            cal2.Add(ColVal.CreateColVal(fbb2, fbb2.CreateString("Version"), fbb2.CreateString("")));
            cal2.Add(ColVal.CreateColVal(fbb2, fbb2.CreateString("RouteID"), fbb2.CreateString("W")));

            // FlatBuffers needs children finished before the parent that refers to them, so both
            // rows are built first, then the Request, then RootData; reordering these calls would
            // break the builder.
            var xiInputData = Row.CreateRow(
                  fbb2,
                  0,
                  Row.CreateAstColValVector(fbb2, cal.ToArray())
                );

            var xiResultData = Row.CreateRow(
                  fbb2,
                  0,
                  Row.CreateAstColValVector(fbb2, cal2.ToArray()
                  ));
            // The Request pairs the service name with both rows, and RootData tags it with the
            // TransData.Request union type so the reader knows which table follows.
            var req = Request.CreateRequest(fbb2, fbb2.CreateString(svcName), xiInputData, xiResultData);
            var root = RootData.CreateRootData(fbb2, TransData.Request, req.Value);
            // Finish records the root offset; without it the bytes carry no root and
            // GetRootAsRootData on the other side cannot read them.
            fbb2.Finish(root.Value);

            // The builder writes back to front, so ToSizedArray copies only the used tail of its
            // buffer; Base64 turns that into the string that QueryFlatBuffer accepts.
            string input = Convert.ToBase64String(fbb2.DataBuffer.ToSizedArray());
            // The decoded text is only for the log line; the Base64 string is what gets sent.
            var decodeStr = SecuritiesLendingHelper.DecodeFlatbufferRequest(input);
            WHelper.AppendEventLog(LogLevel.Info, $" Info of send " + svcReqName + ": " + decodeStr);

            var res = await CATSAdapter.CATSUtilityAdapter.QueryFlatBuffer(svcReqName, input, CATSBizManager.GetInstance(), 0);
            #endregion

            #region

            // A nonzero transport code skips all parsing and is copied into the result at the else
            // branch below, leaving the list empty.
            if (res.nRetCode == 0)
            {
                // The reply bytes are read as RootData and its union payload as a Response table.
                var ntRootData = RootData.GetRootAsRootData(res.retVal);
                var res1 = ntRootData.StData<Response>().Value;
                // IRetCode is the server's own result; when it is nonzero its SzErrInfo text
                // becomes the error message and no rows are read.
                if (res1.IRetCode == 0)
                {
                    // Each output row yields one model; a successful reply with zero rows yields
                    // an empty list.
                    for (int i = 0; i < res1.AstOutputLength; i++)
                    {
                        var row = res1.AstOutput(i).Value;

                        QueryBasketViewModel singleRes = new QueryBasketViewModel();

                        // Each column sets the property of the same name: GetProperty is
                        // case-sensitive and returns null for unknown names, which ?. skips
                        // silently, so a column "BasketNo" fills BasketNo only if a public
                        // property spelled exactly so exists.
                        for (int j = 0; j < row.AstColValLength; j++)
                        {
                            try
                            {
                                var kvp = row.AstColVal(j).Value;
                                string key = kvp.SzColName;
                                string value = kvp.SzColValue;

                                object obj = singleRes;
                                // The value is always a string, so SetValue throws when the
                                // matched property is not string-assignable or has no setter; the
                                // catch below handles that per column.
                                obj.GetType().GetProperty(key)?.SetValue(obj, value);
                            }
                            catch (Exception err)
                            {
                                // A failing column sets nRetCode to -1 and keeps the latest
                                // message, but parsing goes on and the row is still added, so the
                                // caller can get a filled list together with -1.
                                allres.nRetCode = -1;
                                allres.sErrorMsg = err.Message;
                                WHelper.AppendEventLog(LogLevel.Error, "error : {0}", err.Message);
                            }
                        }
                        singleRes.FundAcctType = csFundAcctType;
                        // FundAccount here is acct, replacing any FundAccount column, whereas the
                        // request's FundAccount came from GetFundAcctInfo, so the two values can
                        // differ.
                        singleRes.FundAccount = csFundAccount;
                        allres.retVal.Add(singleRes);
                    }
                }
                else
                {
                    allres.nRetCode = res1.IRetCode;
                    allres.sErrorMsg = res1.SzErrInfo;
                }
            }
            else
            {
                allres.nRetCode = res.nRetCode;
                allres.sErrorMsg = res.sErrorMsg;
            }
            #endregion

            return allres;
        }


        /// <summary>
        /// 保证金交易竞价参数查询功能
        /// </summary>
        /// <param name="acctType"></param>
        /// <param name="acct"></param>
        /// <returns></returns>
        public static async Task<CRetVal<AuctionPrameViewModel>> QueryAgreeMarginPriceBidLogin(string acctType, string acct)
        {
            // svcReqName is derived from the same constant that svcName holds, so the two stay
            // tied to one service.
            string svcName = SvcPriceBidLogin;
            var svcReqName = GetAgreeMarginServiceReqName(SvcPriceBidLogin);
            // Unlike the other queries this result carries a single model, not a list.
            CRetVal<AuctionPrameViewModel> allres = new();
            allres.retVal = new();
            string csFundAcctType = acctType;
            string csFundAccount = acct;

            FlatBufferBuilder fbb2 = new FlatBufferBuilder(1024);
            List<Offset<ColVal>> cal = SetAgreeMarginCommonParam(acctType, acct, fbb2);

            #region 协议
            List<Offset<ColVal>> cal2 = new List<Offset<ColVal>>();
            // Only FundAccount goes into the second row here.
            cal2.Add(ColVal.CreateColVal(fbb2, fbb2.CreateString("FundAccount"), fbb2.CreateString(SecuritiesLendingHelper.GetFundAcctInfo(acctType, acct)?.FundAccount ?? "")));
            var xiInputData = Row.CreateRow(
                  fbb2,
                  0,
                  Row.CreateAstColValVector(fbb2, cal.ToArray())
                );

            var xiResultData = Row.CreateRow(
                  fbb2,
                  0,
                  Row.CreateAstColValVector(fbb2, cal2.ToArray()
                  ));
            var req = Request.CreateRequest(fbb2, fbb2.CreateString(svcName), xiInputData, xiResultData);
            var root = RootData.CreateRootData(fbb2, TransData.Request, req.Value);
            fbb2.Finish(root.Value);

            string input = Convert.ToBase64String(fbb2.DataBuffer.ToSizedArray());
            var decodeStr = SecuritiesLendingHelper.DecodeFlatbufferRequest(input);
            WHelper.AppendEventLog(LogLevel.Info, "Info of send " + svcReqName + ": " + decodeStr);

            var res = await CATSAdapter.CATSUtilityAdapter.QueryFlatBuffer(svcReqName, input, CATSBizManager.GetInstance(), 0);
            #endregion

            #region
            if (res.nRetCode == 0)
            {
                var ntRootData = RootData.GetRootAsRootData(res.retVal);
                var res1 = ntRootData.StData<Response>().Value;
                if (res1.IRetCode == 0)
                {
                    for (int i = 0; i < res1.AstOutputLength; i++)
                    {
                        var row = res1.AstOutput(i).Value;
                        AuctionPrameViewModel singleRes = new AuctionPrameViewModel();
                        // Columns are written onto a PriceBidItem, whose property names must match
                        // the server's column names, and CopyAuctionPrameItem then moves them onto
                        // the view model.
                        var item = new PriceBidItem();
                        for (int j = 0; j < row.AstColValLength; j++)
                        {
                            try
                            {
                                var kvp = row.AstColVal(j).Value;
                                string key = kvp.SzColName;
                                string value = kvp.SzColValue;
                                object obj = item;
                                obj.GetType().GetProperty(key)?.SetValue(obj, value);
                            }
                            catch (Exception err)
                            {
                                // The error text is only logged here; sErrorMsg is not set, so the
                                // caller sees -1 with no message.
                                allres.nRetCode = -1;
                                WHelper.AppendEventLog(LogLevel.Error, "error : {0}", err.Message);
                            }
                        }
                        SecuritiesLendingHelper.CopyAuctionPrameItem(singleRes, item);
                        singleRes.Acc_Type = csFundAcctType;
                        singleRes.ACCOUNT = csFundAccount;
                        allres.retVal = singleRes;
                    }
                }
                else
                {
                    allres.nRetCode = res1.IRetCode;
                    allres.sErrorMsg = res1.SzErrInfo;
                }
            }
            else
            {
                allres.nRetCode = res.nRetCode;
                allres.sErrorMsg = res.sErrorMsg;
            }
            #endregion

            return allres;

        }



        /// <summary>
        /// 保证金交易查询直接交易对手
        /// </summary>
        /// <param name="acctType"></param>
        /// <param name="acct"></param>
        /// <param name="symbol"></param>
        /// <returns></returns>
        public static async Task<CRetVal<List<AgreeMarginDirectTradingPartersViewModel>>> QueryAgreeMarginDirectTradingParters(string acctType, string acct, string? symbol)
        {
            // The steps and result checks match the other queries; only the second row's columns
            // and the target model differ.
            string svcName = SvcTDirectTradingParters;
            var svcReqName = GetAgreeMarginServiceReqName(SvcTDirectTradingParters);
            CRetVal<List<AgreeMarginDirectTradingPartersViewModel>> allres = new();
            allres.retVal = new();

            string csFundAcctType = acctType;
            string csFundAccount = acct;

            FlatBufferBuilder fbb2 = new FlatBufferBuilder(1024);
            List<Offset<ColVal>> cal = SetAgreeMarginCommonParam(acctType, acct, fbb2);

            #region 协议
            List<Offset<ColVal>> cal2 = new List<Offset<ColVal>>();
            cal2.Add(ColVal.CreateColVal(fbb2, fbb2.CreateString("FundAccount"), fbb2.CreateString(SecuritiesLendingHelper.GetFundAcctInfo(acctType, acct)?.FundAccount ?? "")));
            // StockCode is sent only for a non-blank symbol, after WHelper.RipExchange; a null or
            // blank symbol leaves the column out instead of sending "".
            if (!string.IsNullOrWhiteSpace(symbol))
            {
                cal2.Add(ColVal.CreateColVal(fbb2, fbb2.CreateString("StockCode"), fbb2.CreateString(WHelper.RipExchange(symbol))));
            }
            var xiInputData = Row.CreateRow(
                  fbb2,
                  0,
                  Row.CreateAstColValVector(fbb2, cal.ToArray())
                );

            var xiResultData = Row.CreateRow(
                  fbb2,
                  0,
                  Row.CreateAstColValVector(fbb2, cal2.ToArray()
                  ));
            var req = Request.CreateRequest(fbb2, fbb2.CreateString(svcName), xiInputData, xiResultData);
            var root = RootData.CreateRootData(fbb2, TransData.Request, req.Value);
            fbb2.Finish(root.Value);

            string input = Convert.ToBase64String(fbb2.DataBuffer.ToSizedArray());
            var decodeStr = SecuritiesLendingHelper.DecodeFlatbufferRequest(input);
            WHelper.AppendEventLog(LogLevel.Info, $" Info of send " + svcReqName + ": " + decodeStr);

            var res = await CATSAdapter.CATSUtilityAdapter.QueryFlatBuffer(svcReqName, input, CATSBizManager.GetInstance(), 0);
            #endregion

            if (res.nRetCode == 0)
            {
                var ntRootData = RootData.GetRootAsRootData(res.retVal);
                var res1 = ntRootData.StData<Response>().Value;
                if (res1.IRetCode == 0)
                {
                    for (int i = 0; i < res1.AstOutputLength; i++)
                    {
                        var row = res1.AstOutput(i).Value;

                        AgreeMarginDirectTradingPartersViewModel singleRes = new AgreeMarginDirectTradingPartersViewModel();

                        for (int j = 0; j < row.AstColValLength; j++)
                        {
                            try
                            {
                                var kvp = row.AstColVal(j).Value;
                                string key = kvp.SzColName;
                                string value = kvp.SzColValue;

                                object obj = singleRes;
                                obj.GetType().GetProperty(key)?.SetValue(obj, value);
                            }
                            catch (Exception err)
                            {
                                // As in the price query, the message is only logged; nRetCode
                                // becomes -1 while the row is still added.
                                allres.nRetCode = -1;
                                WHelper.AppendEventLog(LogLevel.Error, "error : {0}", err.Message);
                            }
                        }
                        // The caller's account type and account overwrite any AcctType or Acct
                        // column read from the reply.
                        singleRes.AcctType = csFundAcctType;
                        singleRes.Acct = csFundAccount;
                        allres.retVal.Add(singleRes);
                    }
                }
                else
                {
                    allres.nRetCode = res1.IRetCode;
                    allres.sErrorMsg = res1.SzErrInfo;
                }
            }
            else
            {
                allres.nRetCode = res.nRetCode;
                allres.sErrorMsg = res.sErrorMsg;
            }

            return allres;

        }


        /// <summary>
        /// 查询协议：展期额度查询（TExtensionofLimitQuery）
        /// </summary>
        /// <param name="exchangeType">交易场所</param>
        /// <param name="compactNo">合约编号</param>
        /// <param name="stockCode">证券代码</param>
        /// <param name="acctType"></param>
        /// <param name="acct"></param>
        /// <returns></returns>
        public static async Task<CRetVal<List<AgreeMarginExtendQuotaViewModel>>> QueryAgreeMarginExtendQuotaQuery(string acctType, string acct,
            string exchangeType,
            string compactNo,
            string stockCode)
        {
            string svcName = SvcExtendQuotaQuery;
            var svcReqName = GetAgreeMarginServiceReqName(SvcExtendQuotaQuery);
            CRetVal<List<AgreeMarginExtendQuotaViewModel>> allres = new();
            allres.retVal = new();

            string csFundAcctType = acctType;
            string csFundAccount = acct;

            FlatBufferBuilder fbb2 = new FlatBufferBuilder(1024);
            List<Offset<ColVal>> cal = SetAgreeMarginCommonParam(acctType, acct, fbb2);

            #region 协议
            // fundAccount may be null when the lookup finds nothing; the blank check on the
            // FundAccount column turns that into "".
            string fundAccount = SecuritiesLendingHelper.GetFundAcctInfo(acctType, acct)?.FundAccount;
            // Only "0" is remapped: exchangeType "0" is sent as "2", "1" is sent as "1", and a
            // null or blank value passes through and is then sent as "".
            if (exchangeType == "0")
                exchangeType = "2";
            // The four columns always go out in this order, each blank value as "".
            List<Offset<ColVal>> cal2 = new List<Offset<ColVal>>();
            cal2.Add(ColVal.CreateColVal(fbb2, fbb2.CreateString("FundAccount"), fbb2.CreateString(string.IsNullOrWhiteSpace(fundAccount) ? "" : fundAccount)));
            cal2.Add(ColVal.CreateColVal(fbb2, fbb2.CreateString("CompactNo"), fbb2.CreateString(string.IsNullOrWhiteSpace(compactNo) ? "" : compactNo)));
            cal2.Add(ColVal.CreateColVal(fbb2, fbb2.CreateString("StockCode"), fbb2.CreateString(string.IsNullOrWhiteSpace(stockCode) ? "" : stockCode)));
            cal2.Add(ColVal.CreateColVal(fbb2, fbb2.CreateString("ExchangeType"), fbb2.CreateString(string.IsNullOrWhiteSpace(exchangeType) ? "" : exchangeType)));

            var xiInputData = Row.CreateRow(
                  fbb2,
                  0,
                  Row.CreateAstColValVector(fbb2, cal.ToArray())
                );

            var xiResultData = Row.CreateRow(
                  fbb2,
                  0,
                  Row.CreateAstColValVector(fbb2, cal2.ToArray()
                  ));
            var req = Request.CreateRequest(fbb2, fbb2.CreateString(svcName), xiInputData, xiResultData);
            var root = RootData.CreateRootData(fbb2, TransData.Request, req.Value);
            fbb2.Finish(root.Value);

            string input = Convert.ToBase64String(fbb2.DataBuffer.ToSizedArray());
            var decodeStr = SecuritiesLendingHelper.DecodeFlatbufferRequest(input);
            WHelper.AppendEventLog(LogLevel.Info, $" Info of send " + svcReqName + ": " + decodeStr);
            var res = await CATSAdapter.CATSUtilityAdapter.QueryFlatBuffer(svcReqName, input, CATSBizManager.GetInstance(), 0);
            #endregion

            if (res.nRetCode == 0)
            {
                var ntRootData = RootData.GetRootAsRootData(res.retVal);
                var res1 = ntRootData.StData<Response>().Value;
                if (res1.IRetCode == 0)
                {
                    for (int i = 0; i < res1.AstOutputLength; i++)
                    {
                        var row = res1.AstOutput(i).Value;

                        AgreeMarginExtendQuotaViewModel singleRes = new AgreeMarginExtendQuotaViewModel();
                        // Reflection fills an ExtendQuotaQueryParamItem, and
                        // CopyExtendQuotaQueryParamItem then copies it onto the view model before
                        // the account fields are stamped.
                        ExtendQuotaQueryParamItem item = new ExtendQuotaQueryParamItem();
                        for (int j = 0; j < row.AstColValLength; j++)
                        {
                            try
                            {
                                var kvp = row.AstColVal(j).Value;
                                string key = kvp.SzColName;
                                string value = kvp.SzColValue;
                                object obj = item;
                                obj.GetType().GetProperty(key)?.SetValue(obj, value);
                            }
                            catch (Exception err)
                            {
                                // A failing column sets -1 without an error message and the row is
                                // still added.
                                allres.nRetCode = -1;
                                WHelper.AppendEventLog(LogLevel.Error, "error : {0}", err.Message);
                            }
                        }
                        SecuritiesLendingHelper.CopyExtendQuotaQueryParamItem(singleRes, item);
                        // The caller's arguments are set after the copy, so they win over any
                        // same-named value the copy produced.
                        singleRes.AccType = csFundAcctType;
                        singleRes.Account = csFundAccount;
                        allres.retVal.Add(singleRes);
                    }
                }
                else
                {
                    allres.nRetCode = res1.IRetCode;
                    allres.sErrorMsg = res1.SzErrInfo;
                }
            }
            else
            {
                allres.nRetCode = res.nRetCode;
                allres.sErrorMsg = res.sErrorMsg;
            }

            return allres;

        }


        /// <summary>
        /// 证券借贷审核订单申报列表查询[TListForReviewQuery]
        /// </summary>
        /// <param name="acctType">账户类型</param>
        /// <param name="acct">账户</param>
        /// <returns></returns>
        public static async Task<CRetVal<List<PermissionReviewViewModel>>> GetPermissionReview(string acctType, string acct)
        {
            string svcName = SvcTListForReviewQuery;
            var svcReqName = GetAgreeMarginServiceReqName(SvcTListForReviewQuery);
            CRetVal<List<PermissionReviewViewModel>> allres = new();
            allres.retVal = new();

            string csFundAcctType = acctType;
            string csFundAccount = acct;

            // The stray second semicolon is an empty statement and has no effect.
            FlatBufferBuilder fbb2 = new FlatBufferBuilder(1024); ;
            List<Offset<ColVal>> cal = SetAgreeMarginCommonParam(acctType, acct, fbb2);

            #region 协议

            // FundAcctType and FundAccount are appended to the input row after the common columns,
            // not to a second row, and they carry the raw acctType and acct with no lookup or
            // blank check.
            cal.Add(ColVal.CreateColVal(fbb2, fbb2.CreateString("FundAcctType"), fbb2.CreateString(acctType)));
            cal.Add(ColVal.CreateColVal(fbb2, fbb2.CreateString("FundAccount"), fbb2.CreateString(acct)));

            var xiInputData = Row.CreateRow(
                  fbb2,
                  0,
                  Row.CreateAstColValVector(fbb2, cal.ToArray())
                );

            // The second row is built with an empty column vector, so the Request still gets both
            // rows even though this query sends nothing there.
            var xiResultData = Row.CreateRow(
                  fbb2,
                  0,
                  Row.CreateAstColValVector(fbb2, Array.Empty<Offset<ColVal>>()
                  ));
            var req = Request.CreateRequest(fbb2, fbb2.CreateString(svcName), xiInputData, xiResultData);
            var root = RootData.CreateRootData(fbb2, TransData.Request, req.Value);
            fbb2.Finish(root.Value);

            string input = Convert.ToBase64String(fbb2.DataBuffer.ToSizedArray());
            var decodeStr = SecuritiesLendingHelper.DecodeFlatbufferRequest(input);
            WHelper.AppendEventLog(LogLevel.Info, $"Info of send " + svcReqName + ": " + decodeStr);

            var res = await CATSAdapter.CATSUtilityAdapter.QueryFlatBuffer(svcReqName, input, CATSBizManager.GetInstance(), 0);
            #endregion

            if (res.nRetCode == 0)
            {
                var ntRootData = RootData.GetRootAsRootData(res.retVal);
                var res1 = ntRootData.StData<Response>().Value;
                if (res1.IRetCode == 0)
                {
                    for (int i = 0; i < res1.AstOutputLength; i++)
                    {
                        var row = res1.AstOutput(i).Value;

                        PermissionReviewViewModel singleRes = new PermissionReviewViewModel();

                        for (int j = 0; j < row.AstColValLength; j++)
                        {
                            try
                            {
                                var kvp = row.AstColVal(j).Value;
                                string key = kvp.SzColName;
                                string value = kvp.SzColValue;

                                object obj = singleRes;
                                obj.GetType().GetProperty(key)?.SetValue(obj, value);
                            }
                            catch (Exception err)
                            {
                                // Column failures are only logged here; nRetCode is left
                                // unchanged, so they never show in the returned result.
                                WHelper.AppendEventLog(LogLevel.Error, $"error : {err.Message}");
                            }
                        }
                        // The caller's acct fills FundAccount on every row, overwriting any
                        // FundAccount column the server returned.
                        singleRes.AcctType = csFundAcctType;
                        singleRes.FundAccount = csFundAccount;
                        allres.retVal.Add(singleRes);
                    }
                }
                else
                {
                    allres.nRetCode = res1.IRetCode;
                    allres.sErrorMsg = res1.SzErrInfo;
                }
            }
            else
            {
                allres.nRetCode = res.nRetCode;
                allres.sErrorMsg = res.sErrorMsg;
            }
            // nRetCode and sErrorMsg carry the transport or Response error when one occurred;
            // otherwise the list holds one model per returned row.
            return allres;

        }



    }
}
