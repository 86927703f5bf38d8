using CATSBizManager_CSharp;
using Google.FlatBuffers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel;
using WCATSWPF.ViewModel.FinancingMargin;
using zentevia;

using WCATSWPF.ViewModel.Strategy.PortfolioService;

namespace WCATSWPF.CATSAdapter
{
    static partial class CATSDLIAwaitAdapter
    {
        /// <summary>
        /// Request names are prefixed with the service name, e.g. service "PS" and call "Foo" give
        /// "PS_Foo".
        /// </summary>
        public static string GetPortfolioServiceReqName(string svcName)
        {
            return PortfolioServiceSvcName + "_" + svcName;
        }
        /// <summary>
        /// Debug builds use a separate key so their requests encrypt differently from release
        /// builds.
        /// </summary>
        private static string GetPwdByServiceAESKey(string password)
        {
            if (CATSAccountInfoAdapter.GetCATSAccountInfo().IsDebugVersion())
                return WHelper.AESEncrypt(password, PortfolioServiceAESKey_Debug);
            else
                return WHelper.AESEncrypt(password, PortfolioServiceAESKey);
        }
        /// <summary>
        /// Lookups and writes share A5CreditFundLock because the dictionary is read from async
        /// request paths.
        /// </summary>
        private static string GetFundAcct(string acctType, string acct)
        {
            lock (A5CreditFundLock)
            {
                // Only credit accounts of the checked type are remapped to a stored fund account;
                // any other account, or one with no stored entry, is used as is.
                if (WHelper.IsA5CreditAcct(acctType) && A5CreditFundAcctDic.ContainsKey(acctType + acct))
                {
                    return A5CreditFundAcctDic[acctType + acct];
                }
                else
                {
                    return acct;
                }
            }
        }
        private static string GetClientId(string acctType, string acct)
        {
            lock (A5CreditFundLock)
            {
                // Mirror of GetFundAcct: the stored value is returned only for accounts that are
                // not of the credit type checked there, so the same dictionary serves both
                // directions keyed by acctType + acct.
                if (!WHelper.IsA5CreditAcct(acctType) && A5CreditFundAcctDic.ContainsKey(acctType + acct))
                {
                    return A5CreditFundAcctDic[acctType + acct];
                }
                else
                {
                    return acct;
                }
            }
        }
        /// <summary>
        /// First write wins: an existing entry for the key is never replaced, so a changed fund
        /// account needs the entry removed elsewhere first.
        /// </summary>
        private static void AddA5FundAcct(string key, string FundAcct)
        {
            lock (A5CreditFundLock)
            {
                if (!A5CreditFundAcctDic.ContainsKey(key))
                {
                    A5CreditFundAcctDic[key] = FundAcct;
                }
            }
        }
        /// <summary>
        /// Builds the shared column set every portfolio request carries: fund account identity, the
        /// sub-account password re-encrypted for the service, and fixed entrust and password types.
        /// If no fund account info is found, an empty list is returned and the request goes out
        /// without these columns.
        /// </summary>
        static List<Offset<ColVal>> SetPortfolioSvcCommonParam(string acctType, string acct, FlatBufferBuilder builder)
        {
            var retAstColVal = new List<Offset<ColVal>>();
            string pwd = string.Empty;
            // The stored sub-account password is fetched into pwd; if the lookup leaves it empty,
            // the empty string is still encrypted and sent.
            CATSBizManager.GetInstance().GetCatsAcctManager().GetSubAccPwd(CATSAccountInfoAdapter.GetCATSAccountInfo().CatsAccount, acctType, acct, ref pwd);
            // The password is re-encrypted with the service's own key, which differs between debug
            // and release builds.
            pwd = GetPwdByServiceAESKey(pwd);
            var fundAcctInfo = PortfolioServiceUtils.GetFundAcctInfo(acctType, acct);
            if (fundAcctInfo != null)
            {
                retAstColVal.AddRange(new[]{
                    ColVal.CreateColVal(builder, builder.CreateString("clientNo"), builder.CreateString(fundAcctInfo.clientNo ?? "")),
                    ColVal.CreateColVal(builder, builder.CreateString( "sysNodeId"), builder.CreateString( fundAcctInfo.sysNodeId ?? "")),
                    ColVal.CreateColVal(builder, builder.CreateString( "branchNo"), builder.CreateString(fundAcctInfo.branchNo ?? "")),
                    ColVal.CreateColVal(builder, builder.CreateString( "assetProp"), builder.CreateString(fundAcctInfo.assetProp ?? "")),
                    ColVal.CreateColVal(builder, builder.CreateString( "entrustWay"), builder.CreateString( PortfolioServiceDefaultEntrustWay)),
                    ColVal.CreateColVal(builder, builder.CreateString( "password"), builder.CreateString( pwd ?? "")),
                    ColVal.CreateColVal(builder, builder.CreateString( "passwordType"), builder.CreateString( PortfolioServiceDefaultPwdType)),
                    ColVal.CreateColVal(builder, builder.CreateString( "opStation"), builder.CreateString( WHelper.GetOpStation()))
                });
            }

            return retAstColVal;
        }

        #region Portfolio Interface

#if OTHER_VERSION // another version of QueryMarginFundAcctInfo (calls CATSUtilityAdapter.RequestData, which exists nowhere): CATSDLIAwaitAdapter.FundAcctAndProducts.cs builds it
        /// <summary>
        /// Single-record query answered directly by the shared RequestData helper rather than the
        /// hand-built FlatBuffer path.
        /// </summary>
        public static async Task<CRetVal<FundAcctInfoItem>> QueryMarginFundAcctInfo(string acctType, string acct)
        {
            return await CATSUtilityAdapter.RequestData<FundAcctInfoItem>(CATSBizManager.GetInstance(), acctType, acct, PortfolioServiceSvcName, "QueryMarginFundAcctInfo", zentevia.AestMsgType.AtQuery);
        }
#endif

#if OTHER_VERSION // another version of QueryMarginProductList (calls CATSUtilityAdapter.RequestDataList, which exists nowhere): CATSDLIAwaitAdapter.ProductListAndPositionPlans.cs builds it
        /// <summary>
        /// Parameter names are sent as keys via nameof, so renaming a parameter changes the key the
        /// service receives.
        /// </summary>
        public static async Task<CRetVal<List<ProductItem>>> QueryMarginProductList(string acctType, string acct, string prodCode)
        {
            return await CATSUtilityAdapter.RequestDataList<ProductItem>(CATSBizManager.GetInstance(), PortfolioServiceSvcName,"QueryMarginProductList",acctType,acct, new Dictionary<string, string>() { { nameof(prodCode), prodCode ?? "" } });
        }
#endif

        public async static Task<CRetVal<List<ProductDistItem>>> QueryMarginProductDist(string acctType, string acct, string prodCode)
        {
            CRetVal<List<ProductDistItem>> ret = new CRetVal<List<ProductDistItem>>();
            ret.retVal = new List<ProductDistItem>();


            try
            {

                //在此处转成HS交易账户 
                var orgAcctType = acctType;
                var orgAcct = acct;
                var retAcct = await AgreeMarginAutoHSCreditAcctTradeLoginMng.TranslateFastToHSAcct(acctType, acct);
                if (retAcct.nRetCode != 0)
                {

                    ret.nRetCode = retAcct.nRetCode;
                    ret.sErrorMsg = retAcct.sErrorMsg;
                    return ret;
                }
                // A failed translation returns above with its code and message, so only a
                // translated account replaces acctType and acct and reaches the request.
                acctType = retAcct.retVal.Item1;
                acct = retAcct.retVal.Item2;



                // 1024 is only the starting buffer size; FlatBufferBuilder grows as needed.
                var builder = new FlatBufferBuilder(1024);

                var aRowValues = new List<Offset<ColVal>>();
                aRowValues.AddRange(new[]{
                    ColVal.CreateColVal(builder, builder.CreateString( "finAcNo"), builder.CreateString(GetFundAcct(acctType, acct) ?? "") ),
                    ColVal.CreateColVal(builder, builder.CreateString( "prodCode"), builder.CreateString( prodCode ?? "") )
                    });

                aRowValues.AddRange(SetPortfolioSvcCommonParam(acctType, acct, builder));


                // All requests here send a single row with request id 0.
                var RowRequestId = 0;

                var row = Row.CreateRow(builder, RowRequestId, Row.CreateAstColValVector(builder, aRowValues.ToArray()));

                var req = Request.CreateRequest(builder, builder.CreateString(SvcMarginProductDist), row);  //这里设定路由的字符串内容
                var requestData = RootData.CreateRootData(builder, TransData.Request, req.Value);
                // Finish must come after the root is created and before reading DataBuffer, or the
                // bytes are incomplete.
                builder.Finish(requestData.Value);

                // ToSizedArray copies only the written bytes, which are then sent as Base64 text.
                string strRequest = Convert.ToBase64String(builder.DataBuffer.ToSizedArray());
                // The decoded request is logged, and it includes the encrypted password column.
                string strRequestContent = PortfolioServiceUtils.DecodeFlatbufferRequest(strRequest);
                WHelper.AppendEventLog(LogLevel.Info, $"Biz QueryMarginProductDist " + strRequestContent);
                var queryRet = await CATSUtilityAdapter.QueryFlatBuffer(GetPortfolioServiceReqName(SvcMarginProductDist), strRequest, CATSBizManager.GetInstance());

                if (queryRet.nRetCode == 0)
                {
                    var row_attach = RootData.GetRootAsRootData(queryRet.retVal);
                    var resRsp_attach = row_attach.StData<Response>();
                    var test = resRsp_attach.Value;

                    // A transport success can still carry a service-level error in IRetCode, which
                    // is passed through with its message.
                    if (test.IRetCode == 0)
                    {
                        for (var n = 0; n < test.AstOutputLength; n++)
                        {
                            var row1 = test.AstOutput(n).Value;
                            ProductDistItem item = new ProductDistItem();
                            for (var i = 0; i < row1.AstColValLength; i++)
                            {
                                var r = row1.AstColVal(i).Value;
                                var name = r.SzColName;
                                var value = r.SzColValue;      //得到字符串属性SzColValue

                                // Each response column is mapped onto the item by property name;
                                // columns with no matching property are ignored, and values are
                                // assigned as strings, so matched properties must be string-typed
                                // or SetValue throws and the catch below turns the whole call into
                                // -1.
                                var pt = item.GetType().GetProperty(name);
                                pt?.SetValue(item, value);
                            }

                            // Items are stamped with the caller's original account, not the
                            // translated one, so callers can match results back to the account
                            // they passed in.
                            item.acctType = orgAcctType;
                            item.acct = orgAcct;
                            ret.retVal.Add(item);
                        }
                    }
                    else
                    {
                        ret.nRetCode = test.IRetCode;
                        ret.sErrorMsg = test.SzErrInfo;
                    }
                }
                else
                {
                    ret.nRetCode = queryRet.nRetCode;
                    ret.sErrorMsg = queryRet.sErrorMsg;
                }
            }
            catch (Exception e)
            {
                WHelper.AppendEventLog(LogLevel.Error, "Biz QueryMarginProductDist Exception: {0}", e.ToString());
                ret.nRetCode = -1;
                ret.sErrorMsg = "Exception: " + e.Message;
            }
            return ret;
        }
        public async static Task<CRetVal<List<PeriodItem>>> QueryMarginPeriod(string acctType, string acct, string prodCode)
        {
            CRetVal<List<PeriodItem>> ret = new CRetVal<List<PeriodItem>>();
            ret.retVal = new List<PeriodItem>();


            try
            {

                //在此处转成HS交易账户 
                var orgAcctType = acctType;
                var orgAcct = acct;
                var retAcct = await AgreeMarginAutoHSCreditAcctTradeLoginMng.TranslateFastToHSAcct(acctType, acct);
                if (retAcct.nRetCode != 0)
                {

                    ret.nRetCode = retAcct.nRetCode;
                    ret.sErrorMsg = retAcct.sErrorMsg;
                    return ret;
                }
                // A failed translation returns above with its code and message, so only a
                // translated account replaces acctType and acct and reaches the request.
                acctType = retAcct.retVal.Item1;
                acct = retAcct.retVal.Item2;



                var builder = new FlatBufferBuilder(1024);

                var aRowValues = new List<Offset<ColVal>>();
                aRowValues.AddRange(new[]{
                    ColVal.CreateColVal(builder, builder.CreateString( "finAcNo"), builder.CreateString(GetFundAcct(acctType, acct) ?? "") ),
                    ColVal.CreateColVal(builder, builder.CreateString( "prodCode"), builder.CreateString( prodCode ?? "") )
                    });

                aRowValues.AddRange(SetPortfolioSvcCommonParam(acctType, acct, builder));


                var RowRequestId = 0;

                var row = Row.CreateRow(builder, RowRequestId, Row.CreateAstColValVector(builder, aRowValues.ToArray()));

                var req = Request.CreateRequest(builder, builder.CreateString(SvcMarginProductPerfPeriod), row);  //这里设定路由的字符串内容
                var requestData = RootData.CreateRootData(builder, TransData.Request, req.Value);
                builder.Finish(requestData.Value);

                string strRequest = Convert.ToBase64String(builder.DataBuffer.ToSizedArray());
                string strRequestContent = PortfolioServiceUtils.DecodeFlatbufferRequest(strRequest);
                WHelper.AppendEventLog(LogLevel.Info, $"Biz QueryMarginPeriod " + strRequestContent);
                var queryRet = await CATSUtilityAdapter.QueryFlatBuffer(GetPortfolioServiceReqName(SvcMarginProductPerfPeriod), strRequest, CATSBizManager.GetInstance());

                if (queryRet.nRetCode == 0)
                {
                    var row_attach = RootData.GetRootAsRootData(queryRet.retVal);
                    var resRsp_attach = row_attach.StData<Response>();
                    var test = resRsp_attach.Value;

                    if (test.IRetCode == 0)
                    {
                        for (var n = 0; n < test.AstOutputLength; n++)
                        {
                            var row1 = test.AstOutput(n).Value;
                            PeriodItem item = new PeriodItem();
                            for (var i = 0; i < row1.AstColValLength; i++)
                            {

                                var r = row1.AstColVal(i).Value;
                                var name = r.SzColName;
                                var value = r.SzColValue;      //得到字符串属性SzColValue

                                var pt = item.GetType().GetProperty(name);
                                pt?.SetValue(item, value);
                            }

                            // Items carry the caller's original account rather than the translated
                            // one used for the request.
                            item.acct = orgAcct;
                            item.acctType = orgAcctType;
                            ret.retVal.Add(item);
                        }
                    }
                    else
                    {
                        ret.nRetCode = test.IRetCode;
                        ret.sErrorMsg = test.SzErrInfo;
                    }
                }
                else
                {
                    ret.nRetCode = queryRet.nRetCode;
                    ret.sErrorMsg = queryRet.sErrorMsg;
                }
            }
            catch (Exception e)
            {
                WHelper.AppendEventLog(LogLevel.Error, "Biz QueryMarginPeriod Exception: {0}", e.ToString());
                ret.nRetCode = -1;
                ret.sErrorMsg = "Exception: " + e.Message;
            }
            return ret;
        }
        /// <summary>
        /// Unlike the product distribution and period queries, this one sends the account as given,
        /// without translating it first, and returns items with no account stamped on them.
        /// </summary>
        public async static Task<CRetVal<List<HistoryItem>>> QueryMarginHistory(string acctType, string acct, string prodCode, string index, string period)
        {
            CRetVal<List<HistoryItem>> ret = new CRetVal<List<HistoryItem>>();
            ret.retVal = new List<HistoryItem>();


            try
            {
                
                var builder = new FlatBufferBuilder(1024);

                var aRowValues = new List<Offset<ColVal>>();
                aRowValues.AddRange(new[]{
                    ColVal.CreateColVal(builder, builder.CreateString( "finAcNo"), builder.CreateString(GetFundAcct(acctType, acct) ?? "") ),
                    ColVal.CreateColVal(builder, builder.CreateString( "prodCode"), builder.CreateString( prodCode ?? "") ),
                    ColVal.CreateColVal(builder, builder.CreateString( "index"), builder.CreateString( index ?? "") ),
                    ColVal.CreateColVal(builder, builder.CreateString( "period"), builder.CreateString( period ?? "") )
                    });

                aRowValues.AddRange(SetPortfolioSvcCommonParam(acctType, acct, builder));


                var RowRequestId = 0;

                var row = Row.CreateRow(builder, RowRequestId, Row.CreateAstColValVector(builder, aRowValues.ToArray()));

                var req = Request.CreateRequest(builder, builder.CreateString(SvcMarginProductPerfHistory), row);  //这里设定路由的字符串内容
                var requestData = RootData.CreateRootData(builder, TransData.Request, req.Value);
                builder.Finish(requestData.Value);

                string strRequest = Convert.ToBase64String(builder.DataBuffer.ToSizedArray());
                string strRequestContent = PortfolioServiceUtils.DecodeFlatbufferRequest(strRequest);
                WHelper.AppendEventLog(LogLevel.Info, $"Biz QueryMarginHistory " + strRequestContent);
                var queryRet = await CATSUtilityAdapter.QueryFlatBuffer(GetPortfolioServiceReqName(SvcMarginProductPerfHistory), strRequest, CATSBizManager.GetInstance());

                if (queryRet.nRetCode == 0)
                {
                    var row_attach = RootData.GetRootAsRootData(queryRet.retVal);
                    var resRsp_attach = row_attach.StData<Response>();
                    var test = resRsp_attach.Value;

                    if (test.IRetCode == 0)
                    {
                        for (var n = 0; n < test.AstOutputLength; n++)
                        {
                            var row1 = test.AstOutput(n).Value;
                            HistoryItem item = new HistoryItem();
                            for (var i = 0; i < row1.AstColValLength; i++)
                            {
                                var r = row1.AstColVal(i).Value;
                                var name = r.SzColName;
                                var value = r.SzColValue;      //得到字符串属性SzColValue

                                var pt = item.GetType().GetProperty(name);
                                pt?.SetValue(item, value);
                            }

                            ret.retVal.Add(item);
                        }
                    }
                    else
                    {
                        ret.nRetCode = test.IRetCode;
                        ret.sErrorMsg = test.SzErrInfo;
                    }
                }
                else
                {
                    ret.nRetCode = queryRet.nRetCode;
                    ret.sErrorMsg = queryRet.sErrorMsg;
                }
            }
            catch (Exception e)
            {
                WHelper.AppendEventLog(LogLevel.Error, "Biz QueryMarginHistory Exception: {0}", e.ToString());
                ret.nRetCode = -1;
                ret.sErrorMsg = "Exception: " + e.Message;
            }
            return ret;
        }

        #endregion



        #region Portfolio Interface 2.0

#if OTHER_VERSION // another version of QueryMarginClientHolding (calls CATSUtilityAdapter.RequestDataList, which exists nowhere): CATSDLIAwaitAdapter.HoldingsAndTaskTrades.cs builds it
        public static async Task<CRetVal<List<ClientHoldingItem>>> QueryMarginClientHolding(string acctType, string acct, string status)
        {
            return await CATSUtilityAdapter.RequestDataList<ClientHoldingItem>(CATSBizManager.GetInstance(), PortfolioServiceSvcName, "QueryMarginClientHolding", acctType, acct, new Dictionary<string, string>() { { nameof(status), status ?? "" } });
        }
#endif
#if OTHER_VERSION // another version of QueryMarginClientHisHolding (calls CATSUtilityAdapter.RequestDataList, which exists nowhere): CATSDLIAwaitAdapter.HoldingsAndTaskTrades.cs builds it
        public static async Task<CRetVal<List<ClientHisHoldingItem>>> QueryMarginClientHisHolding(string acctType, string acct, string status)
        {
            return await CATSUtilityAdapter.RequestDataList<ClientHisHoldingItem>(CATSBizManager.GetInstance(), PortfolioServiceSvcName, "QueryMarginClientHisHolding", acctType, acct, new Dictionary<string, string>() { { nameof(status), status ?? "" } });
        }
#endif

#if OTHER_VERSION // another version of QueryClientAsset (calls CATSUtilityAdapter.RequestDataList, which exists nowhere): CATSDLIAwaitAdapter.ClientAssetCreditAndLog.cs builds it
        public static async Task<CRetVal<List<ClientAssetItem>>> QueryClientAsset(string acctType, string acct, string vacId)
        {
            return await CATSUtilityAdapter.RequestDataList<ClientAssetItem>(CATSBizManager.GetInstance(), PortfolioServiceSvcName, "QueryClientAsset", acctType, acct, new Dictionary<string, string>() { { nameof(vacId), vacId ?? "" } });
        }
#endif

#if OTHER_VERSION // another version of QueryMarginClientJob (calls CATSUtilityAdapter.RequestDataList, which exists nowhere): CATSDLIAwaitAdapter.JobsAndOrders.cs builds it
        /// <summary>
        /// Results are always requested sorted by begin time, newest first, regardless of the
        /// filters passed.
        /// </summary>
        public static async Task<CRetVal<List<ClientJobItrem>>> QueryMarginClientJob(string acctType, string acct, string beginDate, string endDate, string prodCode, string vacId, string jobStatus)
        {
            return await CATSUtilityAdapter.RequestDataList<ClientJobItrem>(CATSBizManager.GetInstance(), PortfolioServiceSvcName, "QueryMarginClientJob", acctType, acct, new Dictionary<string, string>() { { nameof(beginDate), beginDate ?? "" }, { nameof(endDate), endDate ?? "" }, { nameof(prodCode), prodCode ?? "" }, { nameof(vacId), vacId ?? "" }, { nameof(jobStatus), jobStatus ?? "" }, { nameof(PortfolioServiceUtils.orderBy), PortfolioServiceUtils.ORDER_BY_BEGIN_TIME_DESC } });
        }
#endif
#if OTHER_VERSION // another version of QueryMarginHisClientJob (calls CATSUtilityAdapter.RequestDataList, which exists nowhere): CATSDLIAwaitAdapter.FundAcctAndProducts.cs builds it
        /// <summary>
        /// Same filters and ordering as QueryMarginClientJob, against the history endpoint.
        /// </summary>
        public static async Task<CRetVal<List<ClientJobItrem>>> QueryMarginHisClientJob(string acctType, string acct, string beginDate, string endDate, string prodCode, string vacId, string jobStatus)
        {
            return await CATSUtilityAdapter.RequestDataList<ClientJobItrem>(CATSBizManager.GetInstance(), PortfolioServiceSvcName, "QueryMarginHisClientJob", acctType, acct, new Dictionary<string, string>() { { nameof(beginDate), beginDate ?? "" }, { nameof(endDate), endDate ?? "" }, { nameof(prodCode), prodCode ?? "" }, { nameof(vacId), vacId ?? "" }, { nameof(jobStatus), jobStatus ?? "" }, { nameof(PortfolioServiceUtils.orderBy), PortfolioServiceUtils.ORDER_BY_BEGIN_TIME_DESC } });
        }
#endif
#if OTHER_VERSION // another version of QueryMarginClientTaskTrade (calls CATSUtilityAdapter.RequestDataList, which exists nowhere): CATSDLIAwaitAdapter.FundAcctAndProducts.cs builds it
        public static async Task<CRetVal<List<TaskTradeItem>>> QueryMarginClientTaskTrade(string acctType, string acct, string jobId)
        {
            return await CATSUtilityAdapter.RequestDataList<TaskTradeItem>(CATSBizManager.GetInstance(), PortfolioServiceSvcName, "QueryMarginClientTaskTrade", acctType, acct, new Dictionary<string, string>() { { nameof(jobId), jobId ?? "" } });
        }
#endif
#if OTHER_VERSION // another version of QueryMarginClientAllTaskTrade (calls CATSUtilityAdapter.RequestDataList, which exists nowhere): CATSDLIAwaitAdapter.HoldingsAndTaskTrades.cs builds it
        /// <summary>
        /// No filter parameters; the service returns all task trades for the account.
        /// </summary>
        public static async Task<CRetVal<List<ClientAllTaskTradeItem>>> QueryMarginClientAllTaskTrade(string acctType, string acct)
        {
            return await CATSUtilityAdapter.RequestDataList<ClientAllTaskTradeItem>(CATSBizManager.GetInstance(), PortfolioServiceSvcName, "QueryMarginClientAllTaskTrade", acctType, acct);
        }
#endif

#if OTHER_VERSION // another version of QueryMarginClientHisTaskTrade (calls CATSUtilityAdapter.RequestDataList, which exists nowhere): CATSDLIAwaitAdapter.HoldingsAndTaskTrades.cs builds it
        public static async Task<CRetVal<List<TaskTradeItem>>> QueryMarginClientHisTaskTrade(string acctType, string acct, string jobId)
        {
            return await CATSUtilityAdapter.RequestDataList<TaskTradeItem>(CATSBizManager.GetInstance(), PortfolioServiceSvcName, "QueryMarginClientHisTaskTrade", acctType, acct, new Dictionary<string, string>() { { nameof(jobId), jobId ?? "" } });
        }          
#endif

#if OTHER_VERSION // another version of QueryMarginClientOrder (calls CATSUtilityAdapter.RequestDataList, which exists nowhere): CATSDLIAwaitAdapter.JobsAndOrders.cs builds it
        public static async Task<CRetVal<List<ClientOrderItem>>> QueryMarginClientOrder(string acctType, string acct, string algoId)
        {
            return await CATSUtilityAdapter.RequestDataList<ClientOrderItem>(CATSBizManager.GetInstance(), PortfolioServiceSvcName, "QueryMarginClientOrder", acctType, acct, new Dictionary<string, string>() { { nameof(algoId), algoId ?? "" } });
        }
#endif

#if OTHER_VERSION // another version of QueryClientMarginCreditInfo (calls CATSUtilityAdapter.RequestDataList, which exists nowhere): CATSDLIAwaitAdapter.ClientAssetCreditAndLog.cs builds it
        public static async Task<CRetVal<List<ClientMarginCreditInfoItem>>> QueryClientMarginCreditInfo(string acctType, string acct, string prodCode)
        {
            return await CATSUtilityAdapter.RequestDataList<ClientMarginCreditInfoItem>(CATSBizManager.GetInstance(), PortfolioServiceSvcName, "QueryClientMarginCreditInfo", acctType, acct, new Dictionary<string, string>() { { nameof(prodCode), prodCode ?? "" } });
        }
#endif

#if OTHER_VERSION // another version of QueryMarginTxnPlanGenLongOpen (calls CATSUtilityAdapter.RequestDataList, which exists nowhere): CATSDLIAwaitAdapter.LongOpenPlans.cs builds it
        /// <summary>
        /// All numeric inputs such as initAmount and initLever travel as strings; null becomes an
        /// empty string rather than being omitted.
        /// </summary>
        public static async Task<CRetVal<List<TradePlanItem>>> QueryMarginTxnPlanGenLongOpen(string acctType, string acct, string prodCode, string openMode, string openDir, string initAmount, string initLever, string vacName, string extendFlag)
        {
            return await CATSUtilityAdapter.RequestDataList<TradePlanItem>(CATSBizManager.GetInstance(), PortfolioServiceSvcName, "QueryMarginTxnPlanGenLongOpen", acctType, acct, new Dictionary<string, string>() { { nameof(prodCode), prodCode ?? "" }, { nameof(openMode), openMode ?? "" }, { nameof(openDir), openDir ?? "" }, { nameof(initAmount), initAmount ?? "" }, { nameof(initLever), initLever ?? "" }, { nameof(vacName), vacName ?? "" }, { nameof(extendFlag), extendFlag ?? "" } });
        }
#endif

#if OTHER_VERSION // another version of QueryMarginTxnPlanGenLongLeverUp (calls CATSUtilityAdapter.RequestDataList, which exists nowhere): CATSDLIAwaitAdapter.LeverAndCreditPlans.cs builds it
        public static async Task<CRetVal<List<TradePlanItem>>> QueryMarginTxnPlanGenLongLeverUp(string acctType, string acct, string vacId, string leverRatio)
        {
            return await CATSUtilityAdapter.RequestDataList<TradePlanItem>(CATSBizManager.GetInstance(), PortfolioServiceSvcName, "QueryMarginTxnPlanGenLongLeverUp", acctType, acct, new Dictionary<string, string>() { { nameof(vacId), vacId ?? "" }, { nameof(leverRatio), leverRatio ?? "" } });
        }
#endif

        #endregion
    }
}
