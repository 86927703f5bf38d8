/*
 * Holds the request names used to reach the back-end services, a few shared static helpers, and
 * three async query methods that all follow one path. Each method sends a request through
 * CATSUtilityAdapter.QueryFlatBuffer, reads the FlatBuffers reply as rows of column name and value
 * pairs, and fills a staging item by matching each column name to a property of the same name. It
 * then copies the staging item into a view model through a SecuritiesLendingHelper method and
 * stamps the caller's account fields on it. Any transport, response or column error turns the
 * whole result into an empty list or a fresh, empty object.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Threading.Tasks;
using CATSBizManager_CSharp;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using WCATSWPF.Common;
using WCATSWPF.ViewModel.SecuritiesLending;

namespace WCATSWPF.CATSAdapter
{
    static partial class CATSAwaitAdapter
    {


        /// <summary>
        /// A ConcurrentDictionary, so concurrent callers can read and add entries without a
        /// separate lock. Because it is static, its entries are shared by every caller for the life
        /// of the process.
        /// </summary>
        private static ConcurrentDictionary<string, double> _symbolToMulitiplier = new ConcurrentDictionary<string, double>();
        /// <summary>
        /// These names are compared by string value, as the check against SvcAvailablepoolCatsQuery
        /// in the second query method does. Being static readonly rather than const, they cannot be
        /// used as case labels in a switch statement.
        /// </summary>
        public static readonly string EqdServiceSvcName = "EQDRestSvc";
        public static readonly string SvcGetSplitInstrList = "GetSplitInstrList";
        public static readonly string SvcGetSwapOrder = "GetSwapOrder";
        public static readonly string SvcGetQuotaSummaryList = "GetQuotaSummaryList";
        public static readonly string SvcGetQuotaOrderList = "GetQuotaOrderList";
        public static readonly string SvcPutQuotaSetOrder = "PutQuotaSetOrder";
        public static readonly string SvcPutIntentQuotaApply = "PutIntentQuotaApply";
        public static readonly string SvcGetSwapPosition = "GetSwapPosition";
        public static readonly string SvcGetWhiteListOption = "GetWhiteListOption";
        public static readonly string SvcGetWhiteListSwap = "GetWhiteListSwap";
        public static readonly string SvcGetPartyInfo = "GetPartyInfo";
        public static readonly string SvcGetQuotaLocateList = "GetQuotaLocateList";
        public static readonly string SvcGetMaxQuotaUs = "GetMaxQuotaUs";
        public static readonly string SvcGetCashBalFast = "GetCashBalFast";
        public static readonly string SvcPutTransferCashBalFast = "PutTransferCashBalFast";
        public static readonly string SvcGetWhiteListSwapOrd = "GetWhiteListSwapOrd";
        public static readonly string SvcGetWhiteListSwapOrdLog = "GetWhiteListSwapOrdLog";
        public static readonly string SvcPutTradeQuotaInstruct = "PutTradeQuotaInstruct";
        public static readonly string SvcGetRiskQuotaStatus = "GetRiskQuotaStatus";
        public static readonly string SvcGetMaxCount = "GetMaxCount";
        public static readonly string SvcGetSwapOrderSum = "GetSwapOrderSum";
        public static readonly string SvcGetContractOrderList = "GetContractOrderList";
        public static readonly string SvcGetSplitContractList = "GetSplitContractList";
        public static readonly string SvcPutSplitAllocatePre = "PutSplitAllocatePre";
        public static readonly string SvcPutSplitAllocateDeal = "PutSplitAllocateDeal";
        public static readonly string SvcPutSplitStatus = "PutSplitStatus";
        public static readonly string SvcGetSplitDealList = "GetSplitDealList";
        public static readonly string SvcPutSplitInstr = "PutSplitInstr";
        public static readonly string SvcGetSwapallSubContractList = "GetSwapallSubContractList";
        public static readonly string SvcGetEqdPbSignTrade = "GetEqdPbSignTrade";
        public static readonly string SvcPutEqdPbSignTrade = "PutEqdPbSignTrade";
        public static readonly string SvcGetEqdBlackListFast = "GetEqdBlacklistFast";
        public static readonly string SvcGetQuotaAdjustList = "GetQuotaAdjustList";
        public static readonly string SvcGetEqdQuotaAdjust = "GetEqdQuotaAdjust";
        public static readonly string SvcPutMarginTransfer = "PutMarginTransfer";
        /// <summary>
        /// 无延迟召回指令
        /// </summary>
        public static readonly string SvcGetNodelayRecallOrder = "GetNodelayRecallOrder";
        public static readonly string SvcGetWebFixrates = "GetWebFixrates";
        public static readonly string SvcGetVavNationalNet = "GetVavNationalNet";

        public static readonly string SvcGetUserSubContractList = "GetUserSubContractList";
        public static readonly string SvcGetSplitUnallocated = "GetSplitUnallocated";
        public static readonly string SvcGetSplitFinished = "GetSplitFinished";
        public static readonly string SvcPutOrderSplitInstr = "PutOrderSplitInstr";
        /// <summary>
        /// Public, static and writable, so any code can replace it, and every thread sees the same
        /// value; nothing in this part of the class synchronizes access to it.
        /// </summary>
        public static string IpAddr = string.Empty;
        #region 证金利差召回
        /// <summary>
        /// Private and readonly, so only this class can lock on it and its identity stays the same,
        /// which a lock target needs so that every caller contends on the same monitor.
        /// </summary>
        private static readonly Object AcctTokenLock = new object();
        #endregion
        //证金
        public static readonly string AgreeMarginSvcName = "NewZZSvc";
        public static readonly string SvcCatsClientIdLoginLogon = "CatsClientIdLoginLogon";
        public static readonly string SvcTWebUsersFundAccountLoginLogon = "TWebUsersFundAccountLoginLogonNew";
        public static readonly string SvcDedicatedPoolFrozenQuery = "DedicatedPoolFrozenQuery";
        public static readonly string SvcAvailablepoolCatsQuery = "AvailablepoolCatsQuery";
        //推荐证券
        public static readonly string SvcRecommendSecuListQuerysum = "RecommendSecuListQuerysum";
        public static readonly string SvcRecommendSecuListQueryorderby = "RecommendSecuListQueryorderby";
        public static readonly string SvcTPricingStrategyPricingQueryCats = "TPricingStrategyPricingQueryCats";
        public static readonly string SvcTPricingStrategyBidPreRateQuery = "TPricingStrategyBidPreRateQuery";
        //竞价出借
        public static readonly string SvcAppBOrder = "AppBOrder";
        public static readonly string SvcAppBOrderPostpone = "AppBOrderPostpone";
        public static readonly string SvcAppBOrderReturn = "AppBOrderReturn";
        public static readonly string SvcAppBOrderCancel = "AppBOrderCancel";
        public static readonly string SvcAppBOrderStatus = "AppBOrderStatus";//逆回购竞价查询
        public static readonly string SvcAppBCompact = "AppBCompact";//融出申报
        public static readonly string SvcAppBCompactVoucherInput = "AppBCompactVoucherInput";
        public static readonly string SvcAppPreConfirm = "AppPreConfirm";
        public static readonly string SvcBLQueryCustIdLogin = "BLQueryCustIdLogin";
        public static readonly string SvcTListForReviewQuery = "TListForReviewQuery";
        public static readonly string dm_interface_zqxygInvestorBidDurationAdvanceRateQuery = "dm_interface_zqxygInvestorBidDurationAdvanceRateQuery";
        public static readonly string SvcProgrammeMakeQueryZZ = "ProgrammeMakeQueryZZ";
        public static readonly string SvcProgrammeMakeConfirm = "ProgrammeMakeConfirm";
        //一步报价
        public static readonly string SvcTDirectTradingParters = "TDirectTradingParters";
        public static readonly string SvcQualificationQuery = "QualificationQuery";
        public static readonly string SvcAutopostponeFlagUpdate = "AutopostponeFlagUpdate";
        public static readonly string SvcTDirectTradingUpstreamOrdersQry = "TDirectTradingUpstreamOrdersQry";
        public static readonly string SvcTDirectTradingRefBCompactOpenQry = "TDirectTradingRefBCompactOpenQry";

        //额度查询
        public static readonly string SvcExtendQuotaQuery = "ExtendQuotaQuery";
        public static readonly string SvcPBTradeCashinfoQuery = "PBTradeCashinfoQuery";
        
        //竞价交易
        public static readonly string SvcPriceBidLogin = "PriceBidLogin";
        public static readonly string SvcPriceBidICFConfirm = "PriceBidICFConfirm";
        public static readonly string SvcPriceBidBidMatch = "PriceBidBidMatch";
        public static readonly string SvcPriceBidBidMatchDetail = "PriceBidBidMatchDetail";
        public static readonly string SvcPriceBidAppBidOrder = "PriceBidAppBidOrder";
        public static readonly string SvcPriceBidBidOrder = "PriceBidBidOrder";
        public static readonly string SvcPriceBidCancelBidOrder = "PriceBidCancelBidOrder";
        public static readonly string SvcPriceBidAppBlBOrderForBid = "PriceBidAppBlBOrderForBid";
        public static readonly string SvcUsableBasket = "UsableBasket";
        public static readonly string SvcBasketInfo = "BasketInfo";
        public static readonly string SvcBuildBasket = "BuildBasket";//成分股信息
        public static readonly string SvcProgrammeMakeQueryCats = "ProgrammeMakeQueryCats";//违规方案

        //要到证金的公共请求
        private static IntervalLimitFunc<string, List<ContractVoucherInputViewModel>> _AgreeMarginSecuLimtFunc = new IntervalLimitFunc<string, List<ContractVoucherInputViewModel>>(5000, false);
        private static IntervalLimitFunc<string, List<ContractVoucherInputViewModel>> _AgreeMarginSecuLimtFuncOfDetail = new IntervalLimitFunc<string, List<ContractVoucherInputViewModel>>(100, false);
        private static IntervalLimitFunc<string, List<ExpireManageInputViewModel>> _AgreeMarginExpireLimtFunc = new IntervalLimitFunc<string, List<ExpireManageInputViewModel>>(5000, false);
        private static IntervalLimitFunc<string, AuctionPrameViewModel> _AgreeMarginAuctionModFunc = new IntervalLimitFunc<string, AuctionPrameViewModel>(100, false);
        private static IntervalLimitFunc<string, List<AuctionPrameViewModel>> _AgreeMarginAuctionFunc = new IntervalLimitFunc<string, List<AuctionPrameViewModel>>(100, false);
        //指数计算
        public static readonly string SvcIndexCalcSubDIOPV = "IndexCalc_SubDIOPV";
        public static readonly string SvcIndexCalcSubCashDelta = "IndexCalc_SubCashDelta";
        /// <summary>
        /// Sends requestStr under reqName and maps every returned row to one
        /// ExpireManageInputViewModel through a DedicatedPoolFrozenQueryItem staging object.
        /// orgAcctType and orgAcct are not sent; they are only written onto each output row.
        /// Returns an empty list, never null, whenever any step fails.
        /// </summary>
        public async static Task<List<ExpireManageInputViewModel>> ZJZHQuerySecuritiesAsync(string reqName, string requestStr, string orgAcctType, string orgAcct)
        {
            // CRetVal is used only as a local accumulator for the code, message and list; retVal
            // is preset so rows can be added without a null check.
            var result = new CRetVal<List<ExpireManageInputViewModel>>();
            result.retVal = new List<ExpireManageInputViewModel>();
            // Awaits the query on the shared CATSBizManager instance; its nRetCode is the
            // transport-level result and is checked before the buffer is parsed.
            var queryResult = await CATSUtilityAdapter.QueryFlatBuffer(reqName, requestStr, CATSBizManager.GetInstance(), 0);
            if (queryResult.nRetCode == 0)
            {
                // The parsing here sits outside any try block, so an exception thrown while
                // reading the buffer reaches the awaiting caller instead of becoming an error
                // code.
                var rd = zentevia.RootData.GetRootAsRootData(queryResult.retVal);
                zentevia.Response rp = rd.StData<zentevia.Response>().Value;
                if (rp.IRetCode == 0)
                {
                    // One output row produces exactly one view model, so a response with zero rows
                    // gives an empty list with a success code.
                    for (int i = 0; i < rp.AstOutputLength; i++)
                    {
                        zentevia.Row row = rp.AstOutput(i).Value;
                        var ds = new ExpireManageInputViewModel();

                        // A fresh staging item per row keeps values from one row from leaking into
                        // the next.
                        WCATSWPF.ViewModel.SecuritiesLending.DedicatedPoolFrozenQueryItem item = new WCATSWPF.ViewModel.SecuritiesLending.DedicatedPoolFrozenQueryItem();
                        for (int j = 0; j < row.AstColValLength; j++)
                        {
                            try
                            {
                                zentevia.ColVal colVal = row.AstColVal(j).Value;
                                string colName = colVal.SzColName;
                                string colValue = colVal.SzColValue;
                                // GetProperty matches the column name case-sensitively against
                                // public properties, and ?. skips columns with no such property
                                // without any error. SetValue passes the value as a string, so a
                                // matching property of another type throws. For example, an
                                // unknown column is ignored, while a column that matches an int
                                // property is caught below.
                                item.GetType().GetProperty(colName)?.SetValue(item, colValue);
                            }
                            catch (Exception e)
                            {
                                // The loop keeps going after an error and later rows are still
                                // added, but the nonzero code makes the final return discard them.
                                // A single bad column therefore empties the whole result.
                                result.nRetCode = -1;
                                WHelper.AppendEventLog(LogLevel.Error, "error : {0}", e.Message);
                            }
                        }
                        // The copy runs only after every column of the row has been applied to the
                        // staging item.
                        SecuritiesLendingHelper.CopyDedicatedPoolFrozenQueryItem(ds, item);
                        // Assigned after the copy, so the caller's account values replace anything
                        // the copy may have written to these properties.
                        ds.AccountType = orgAcctType;
                        ds.ACCOUNT = orgAcct;
                        result.retVal.Add(ds);
                    }
                }
                else
                {
                    // The transport succeeded but the service reported an error; its code and text
                    // are kept, and no rows are read.
                    result.nRetCode = rp.IRetCode;
                    result.sErrorMsg = rp.SzErrInfo;
                }
            }
            else
            {
                // The request itself failed, so the reply buffer is never parsed.
                result.nRetCode = queryResult.nRetCode;
                result.sErrorMsg = queryResult.sErrorMsg;
            }
            // Any nonzero code, from transport, response or a column, yields a new empty list. The
            // error message is not returned, so callers cannot tell a failure from a query that
            // found nothing.
            return result.nRetCode == 0 ? result.retVal : new List<ExpireManageInputViewModel>();

        }
        /// <summary>
        /// Same flow as the overload above, but it builds ContractVoucherInputViewModel rows, and
        /// szSvcName picks the staging type and the copy helper used for each row.
        /// </summary>
        public async static Task<List<ContractVoucherInputViewModel>> ZJZHQuerySecuritiesAsync(string reqName, string requestStr, string orgAcctType, string orgAcct, string szSvcName)
        {
            var result = new CRetVal<List<ContractVoucherInputViewModel>>();
            result.retVal = new List<ContractVoucherInputViewModel>();
            var queryResult = await CATSUtilityAdapter.QueryFlatBuffer(reqName, requestStr, CATSBizManager.GetInstance(), 0);
            if (queryResult.nRetCode == 0)
            {
                var rd = zentevia.RootData.GetRootAsRootData(queryResult.retVal);
                zentevia.Response rp = rd.StData<zentevia.Response>().Value;
                if (rp.IRetCode == 0)
                {
                    for (int i = 0; i < rp.AstOutputLength; i++)
                    {
                        var ds = new ContractVoucherInputViewModel();
                        // The string equality compares by value. Only an exact match with
                        // SvcAvailablepoolCatsQuery uses AvailablepoolCatsQueryItem; any other
                        // value, including null or SvcRecommendSecuListQuerysum, takes the
                        // RecommendSecuListQuerysumItem branch.
                        if (szSvcName == CATSAwaitAdapter.SvcAvailablepoolCatsQuery)
                        {
                            zentevia.Row row = rp.AstOutput(i).Value;
                            WCATSWPF.ViewModel.SecuritiesLending.AvailablepoolCatsQueryItem item = new WCATSWPF.ViewModel.SecuritiesLending.AvailablepoolCatsQueryItem();
                            for (int j = 0; j < row.AstColValLength; j++)
                            {
                                try
                                {
                                    zentevia.ColVal colVal = row.AstColVal(j).Value;
                                    string colName = colVal.SzColName;
                                    string colValue = colVal.SzColValue;
                                    item.GetType().GetProperty(colName)?.SetValue(item, colValue);
                                }
                                catch (Exception e)
                                {
                                    // As in the first overload, one failed column marks the whole
                                    // call as failed, and the list is thrown away at the return.
                                    result.nRetCode = -1;
                                    WHelper.AppendEventLog(LogLevel.Error, "error : {0}", e.Message);
                                }
                            }
                            SecuritiesLendingHelper.CopyContractVoucherInputItem(ds, item);
                        }
                        else
                        {
                            zentevia.Row row = rp.AstOutput(i).Value;
                            WCATSWPF.ViewModel.SecuritiesLending.RecommendSecuListQuerysumItem item = new WCATSWPF.ViewModel.SecuritiesLending.RecommendSecuListQuerysumItem();
                            for (int j = 0; j < row.AstColValLength; j++)
                            {
                                try
                                {
                                    zentevia.ColVal colVal = row.AstColVal(j).Value;
                                    string colName = colVal.SzColName;
                                    string colValue = colVal.SzColValue;
                                    item.GetType().GetProperty(colName)?.SetValue(item, colValue);
                                }
                                catch (Exception e)
                                {
                                    result.nRetCode = -1;
                                    WHelper.AppendEventLog(LogLevel.Error, "error : {0}", e.Message);
                                }
                            }
                            SecuritiesLendingHelper.CopyRecommendSecuListQuerysumItem(ds, item);
                        }
                        // This view model names the type property ACCOUNT_TYPE, unlike AccountType
                        // in the first overload. Both branches reach this point, so the caller's
                        // values apply to every row.
                        ds.ACCOUNT_TYPE = orgAcctType;
                        ds.ACCOUNT = orgAcct;
                        result.retVal.Add(ds);
                    }
                }
                else
                {
                    result.nRetCode = rp.IRetCode;
                    result.sErrorMsg = rp.SzErrInfo;
                }
            }
            else
            {
                result.nRetCode = queryResult.nRetCode;
                result.sErrorMsg = queryResult.sErrorMsg;
            }
            // A failure returns a new empty list rather than the partly filled one.
            return result.nRetCode == 0 ? result.retVal : new List<ContractVoucherInputViewModel>();

        }

        /// <summary>
        /// Returns one AuctionPrameViewModel built from the reply through a PriceBidAppBidOrderItem
        /// staging object. When there are zero rows, the default object is returned with a success
        /// code, and its Acc_Type and ACCOUNT are never set.
        /// </summary>
        public async static Task<AuctionPrameViewModel> QatAgreeZJAProgrammeNoAsync(string reqName, string requestStr, string orgAcctType, string orgAcct)
        {
            var result = new CRetVal<AuctionPrameViewModel>();
            result.retVal = new AuctionPrameViewModel();
            var queryResult = await CATSUtilityAdapter.QueryFlatBuffer(reqName, requestStr, CATSBizManager.GetInstance(), 0);
            if (queryResult.nRetCode == 0)
            {
                var rd = zentevia.RootData.GetRootAsRootData(queryResult.retVal);
                zentevia.Response rp = rd.StData<zentevia.Response>().Value;
                if (rp.IRetCode == 0)
                {
                    for (int i = 0; i < rp.AstOutputLength; i++)
                    {
                        zentevia.Row row = rp.AstOutput(i).Value;
                        var ds = new AuctionPrameViewModel();
                        // The staging type is fixed here, unlike the second overload, which
                        // chooses its staging type by service name.
                        WCATSWPF.ViewModel.SecuritiesLending.PriceBidAppBidOrderItem item = new WCATSWPF.ViewModel.SecuritiesLending.PriceBidAppBidOrderItem();
                        for (int j = 0; j < row.AstColValLength; j++)
                        {
                            try
                            {
                                zentevia.ColVal colVal = row.AstColVal(j).Value;
                                string colName = colVal.SzColName;
                                string colValue = colVal.SzColValue;
                                item.GetType().GetProperty(colName)?.SetValue(item, colValue);
                            }
                            catch (Exception e)
                            {
                                result.nRetCode = -1;
                                WHelper.AppendEventLog(LogLevel.Error, "error : {0}", e.Message);
                            }
                        }
                        // The copy helper moves the staged column values into the view model
                        // before the caller's account fields are applied.
                        SecuritiesLendingHelper.CopyPriceBidAppBidOrderParamItem(ds, item);
                        ds.Acc_Type = orgAcctType;
                        ds.ACCOUNT = orgAcct;
                        // Each row replaces the previous result instead of being added, so the
                        // last row wins; with three rows, only the third is returned.
                        result.retVal = ds;
                    }
                }
                else
                {
                    result.nRetCode = rp.IRetCode;
                    result.sErrorMsg = rp.SzErrInfo;
                }
            }
            else
            {
                result.nRetCode = queryResult.nRetCode;
                result.sErrorMsg = queryResult.sErrorMsg;
            }
            // A failure gives a fresh object that looks the same as the zero-row case, so callers
            // cannot detect the error from the return value.
            return result.nRetCode == 0 ? result.retVal : new AuctionPrameViewModel();
        }

    }
}
