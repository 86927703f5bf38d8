using CATSBizManager_CSharp;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Threading.Tasks;
using Google.FlatBuffers;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.OTC;
using System.Text.Json;
using WCATSWPF.Common;
namespace WCATSWPF.CATSAdapter
{
    internal static partial class CATSAwaitAdapter
    {
#if OTHER_VERSION // another version of OTCGetSwapallSubContractList (forwards to a CATSUtilityAdapter member that exists nowhere): CATSAwaitAdapter.OTCSubContracts.cs builds it
        /// <summary>
        /// Pass-through; contractType and compoFlag default to null and are forwarded as given.
        /// </summary>
        public static async Task<CRetVal<List<OTCGetSwapallSubContractListItem>>> OTCGetSwapallSubContractList(string acctType, string acct, string marketType, string assetType, string symbol, string tradeType,string contractType=null,string compoFlag=null)
        {
            return await CATSUtilityAdapter.OTCGetSwapallSubContractList(acctType, acct, marketType, assetType, symbol, tradeType, contractType, compoFlag);
        }
#endif

        public static async Task<CRetVal<List<OTCGetEqdPbSignTradeItem>>> OTCGetEqdPbSignTrade(string acctType, string acct)
        {
            return await GetEqdPbSignTrade(acctType, acct);
        }
        /// <summary>
        /// 每日亏损协议签署
        /// </summary>
        /// <param name="acctType"></param>
        /// <param name="acct"></param>
        /// <param name="tradelist"></param>
        /// <returns></returns>
        public static async Task<CRetVal<string>> OTCPutEqdPbSignTrade(string acctType, string acct,string tradelist)
        {
            var result = new CRetVal<string>();
            var builder = new FlatBufferBuilder(1024);


            // The common header columns go into the head row and the call-specific TRADE_LIST
            // column into the detail row; both rows are built from the same builder, so all
            // offsets must come from it before Finish.
            var originCol = await SetReqHeaderCommonParam1(acctType, acct, builder); 
            List<Offset<EQDColVal>> newCol = new List<Offset<EQDColVal>>();
            newCol.AddRange(
            [
                EQDColVal.CreateEQDColVal(builder, builder.CreateString("TRADE_LIST"),builder.CreateString(tradelist ??"")),
            ]);

            // Both rows are created with 0 as their first field.
            int loginLodCol = 0;
            Offset<EQDRow> head = EQDRow.CreateEQDRow(builder, loginLodCol, EQDRow.CreateAstColValVector(builder, originCol.ToArray()));
            Offset<EQDRow> otherHead = EQDRow.CreateEQDRow(builder, loginLodCol, EQDRow.CreateAstColValVector(builder, newCol.ToArray()));
            Offset<EQDRequest> request = EQDRequest.CreateEQDRequest(builder, builder.CreateString(SvcPutEqdPbSignTrade), head, otherHead);
            Offset<EQDRootData> body = EQDRootData.CreateEQDRootData(builder, EQDTransData.EQDRequest, request.Value);

            // Finish must come after every offset is created; the sized array is then Base64
            // encoded because the query call takes the request as a string.
            builder.Finish(body.Value);
            string queryFlatbufReq = Convert.ToBase64String(builder.DataBuffer.ToSizedArray());
            // The request is decoded only for the log line; the encoded string is what gets sent.
            string decodedquery = OTCServiceUtils.DecodeFlatbufferRequest(queryFlatbufReq);
            WHelper.AppendEventLog(LogLevel.Info, $"Biz OTCPutEqdPbSignTrade {decodedquery}");
           
            var rccResult = await CATSUtilityAdapter.QueryFlatBuffer(GetEqdServiceReqName(SvcPutEqdPbSignTrade), queryFlatbufReq, CATSBizManager.GetInstance());


            // A nonzero transport code returns at once, before the response buffer is parsed,
            // since retVal is not read on this path.
            if (rccResult.nRetCode != 0)
            {
                result.nRetCode = rccResult.nRetCode;
                result.sErrorMsg = rccResult.sErrorMsg;
                return result;
            }

            // The reply is read as an EQDRootData holding an EQDResponse; a nonzero RetCode from
            // the service is copied into the result as a failure.
            var bbHandler = EQDRootData.GetRootAsEQDRootData(rccResult.retVal);
            var response = bbHandler.StData<EQDResponse>().Value;
            if (response.RetCode != 0)
            {
                result.nRetCode = response.RetCode;
                result.sErrorMsg = response.RetMessage;
                return result;
            }

            // On success only the return code is reported; retVal is left at its default and
            // nothing from the response body is copied.
            return result;
        }
        public static async Task<CRetVal<List<EqdBlackListFastItem>>> GetEqdBlackListFast(string acctType, string acct)
        {
            return await EqdBlackListFast(acctType, acct);
        }


#if OTHER_VERSION // another version of GetQuotaAdjustList (forwards to a CATSUtilityAdapter member that exists nowhere): CATSAwaitAdapter.OTCRatesAndCash.cs builds it
        /// <summary>
        /// /场外期权交易查询额度调整接口
        /// </summary>
        /// <param name="acctType"></param>
        /// <param name="acct"></param>
        /// <param name="exchange"></param>
        /// <param name="symbol"></param>
        /// <param name="occrdate"></param>
        /// <param name="assettype"></param>
        /// <returns></returns>
        public static async Task<CRetVal<List<EqdQuotaAdjustItem>>> GetQuotaAdjustList(string acctType, string acct, string exchange, string symbol, string occrdate, string assettype)
        {
            // Pass-through; the utility adapter's result is returned unchanged.
            var result=await CATSUtilityAdapter.GetQuotaAdjustList(acctType,acct, exchange, symbol, occrdate, assettype);

            return result;
        }
#endif
        public static async Task<CRetVal<List<EqdNodelayRecallOrderItem>>> GetNodelayRecallOrder(string acctType, string acct, string exchange, string securitycode, string tradetype, string assettype, string orderid, string orderstatus, string finishflag, string connectflag)
        {
            var result = await EqdNodelayRecallOrder(acctType, acct, exchange, assettype, securitycode, tradetype, orderid, orderstatus, finishflag, connectflag);

            return result;
        }

#if OTHER_VERSION // another version of GetWebFixrates (forwards to a CATSUtilityAdapter member that exists nowhere): CATSAwaitAdapter.OTCRatesAndCash.cs builds it
        public static async Task<CRetVal<List<OtcWebFixratesItem>>> GetWebFixrates(string acctType, string acct,string fromCCY)
        {
            var result = await CATSUtilityAdapter.GetWebFixrates(acctType, acct, fromCCY);

            return result;
        }
#endif
#if OTHER_VERSION // another version of GetVavNationalNet (forwards to a CATSUtilityAdapter member that exists nowhere): CATSAwaitAdapter.OTCRatesAndCash.cs builds it
        public static async Task<CRetVal<EQDVavNationalNetItem>> GetVavNationalNet(string acctType, string acct, string currency)
        {
            var result = await CATSUtilityAdapter.GetVavNationalNet(acctType, acct, currency);

            return result;
        }      
#endif
#if OTHER_VERSION // another version of OTCGetUserSubContractList (forwards to a CATSUtilityAdapter member that exists nowhere): CATSAwaitAdapter.OTCSubContracts.cs builds it
        public static async Task<CRetVal<List<OTCGetUserSubContractListItem>>> OTCGetUserSubContractList(string acctType, string acct)
        {
            return await CATSUtilityAdapter.OTCGetUserSubContractList(acctType, acct);
        }
#endif
        // 场外期权交易接口(T+N行权入口查询交易分手订单)
#if OTHER_VERSION // another version of OTCGetSplitUnallocated (forwards to a CATSUtilityAdapter member that exists nowhere): CATSAwaitAdapter.OTCUnallocatedAndSwapOrders.cs builds it
        public static async Task<CRetVal<List<OTCGetSplitUnallocatedItem>>> OTCGetSplitUnallocated(string acctType, string acct,string pbSubClass, string orderDate)
        {
            return await CATSUtilityAdapter.OTCGetSplitUnallocated(acctType, acct, pbSubClass, orderDate);
        }
#endif
        // 场外期权交易接口(T+N行权入口查询主子合约的成交内部号)
#if OTHER_VERSION // another version of OTCGetSplitFinished (forwards to a CATSUtilityAdapter member that exists nowhere): CATSAwaitAdapter.OTCSplitLists.cs builds it
        public static async Task<CRetVal<List<OTCGetSplitFinishedItem>>> OTCGetSplitFinished(string acctType, string acct, string pbSubClass, string orderDate)
        {
            return await CATSUtilityAdapter.OTCGetSplitFinished(acctType, acct, pbSubClass, orderDate);
        }
#endif
        // 场外期权交易接口(T+N行权订单委托拆分)
        public static async Task<CRetVal<List<OTCPutOrderSplitInstrItem>>> OTCPutOrderSplitInstr(string acctType, string acct, string orderId,string splitContractList,string splitCountList)
        {
            return await PutOrderSplitInstrAsync(acctType, acct, orderId, splitContractList,splitCountList);
        }
        /// <summary>
        /// Wraps the callback call in a task. The task completes when the callback fires, or at
        /// once with code -1 when the call throws CATSBizException; any other exception propagates
        /// to the caller. There is no timeout, so a callback that never fires leaves the task
        /// pending.
        /// </summary>
        public static Task<CRetVal<string>> FundTransferBetweenNodes(FundTransferBetweenNodesReqField req)
        {
            TaskCompletionSource<CRetVal<string>> tcs = new TaskCompletionSource<CRetVal<string>>();
            try
            {
                CATSBizManager.GetInstance().GetCatsTrdManager().FundTransferBetweenNodes(req, (ret) =>
                {
                    // TrySetResult keeps a second callback, or one after the catch already set a
                    // result, from throwing.
                    tcs.TrySetResult(ret);
                }, 0);
            }
            catch (CATSBizException e)
            {
                // Error results carry an empty string, never null, so callers can read retVal
                // without a null check.
                CRetVal<string> retVal = new CRetVal<string>() { nRetCode = -1, sErrorMsg = e.ToString(), retVal = "" };


                WHelper.AppendEventLog(LogLevel.Error, $"Biz FundTransferBetweenNodes {retVal.sErrorMsg}");
                tcs.TrySetResult(retVal);
            }

            return tcs.Task;
        }
        /// <summary>
        /// Same callback-to-task pattern as FundTransferBetweenNodes: code -1 with an empty string
        /// on CATSBizException, and no timeout.
        /// </summary>
        public static Task<CRetVal<string>> StockTransferBetweenNodes(StockTransferBetweenNodesReqField req)
        {
            TaskCompletionSource<CRetVal<string>> tcs = new TaskCompletionSource<CRetVal<string>>();
            try
            {
                CATSBizManager.GetInstance().GetCatsTrdManager().StockTransferBetweenNodes(req, (ret) =>
                {
                    tcs.TrySetResult(ret);
                }, 0);
            }
            catch (CATSBizException e)
            {
                CRetVal<string> retVal = new CRetVal<string>() { nRetCode = -1, sErrorMsg = e.ToString(), retVal = "" };


                WHelper.AppendEventLog(LogLevel.Error, $"Biz StockTransferBetweenNodes {retVal.sErrorMsg}");
                tcs.TrySetResult(retVal);
            }

            return tcs.Task;
        }
        /// <summary>
        /// Same callback-to-task pattern as FundTransferBetweenNodes: code -1 with an empty string
        /// on CATSBizException, and no timeout.
        /// </summary>
        public static Task<CRetVal<string>> MarginTransferBetweenNodes(MarginTransferBetweenNodesReqField req)
        {
            TaskCompletionSource<CRetVal<string>> tcs = new TaskCompletionSource<CRetVal<string>>();
            try
            {
                CATSBizManager.GetInstance().GetCatsTrdManager().MarginTransferBetweenNodes(req, (ret) =>
                {
                    tcs.TrySetResult(ret);
                }, 0);
            }
            catch (CATSBizException e)
            {
                CRetVal<string> retVal = new CRetVal<string>() { nRetCode = -1, sErrorMsg = e.ToString(), retVal = "" };


                WHelper.AppendEventLog(LogLevel.Error, $"Biz MarginTransferBetweenNodes {retVal.sErrorMsg}");
                tcs.TrySetResult(retVal);
            }

            return tcs.Task;
        }
        /// <summary>
        /// Same callback-to-task pattern as FundTransferBetweenNodes: code -1 with an empty string
        /// on CATSBizException, and no timeout.
        /// </summary>
        public static Task<CRetVal<string>> ContractlimitTransferBetweenNodes(ContractlimitTransferBetweenNodesReqField req)
        {
            TaskCompletionSource<CRetVal<string>> tcs = new TaskCompletionSource<CRetVal<string>>();
            try
            {
                CATSBizManager.GetInstance().GetCatsTrdManager().ContractlimitTransferBetweenNodes(req, (ret) =>
                {
                    tcs.TrySetResult(ret);
                }, 0);
            }
            catch (CATSBizException e)
            {
                CRetVal<string> retVal = new CRetVal<string>() { nRetCode = -1, sErrorMsg = e.ToString(), retVal = "" };


                WHelper.AppendEventLog(LogLevel.Error, $"Biz ContractlimitTransferBetweenNodes {retVal.sErrorMsg}");
                tcs.TrySetResult(retVal);
            }

            return tcs.Task;
        }
        /// <summary>
        /// 查询资金账户信息
        /// </summary>
        /// <param name="acctType"></param>
        /// <param name="acct"></param>
        /// <param name="extraPatam"></param>
        /// <returns></returns>
        public static Task<CRetVal<List<AcctNodeInfoRsp>>> QueryAcctNodeInfo(string acctType, string acct, string extraPatam = "")
        {
            TaskCompletionSource<CRetVal<List<AcctNodeInfoRsp>>> tcs = new TaskCompletionSource<CRetVal<List<AcctNodeInfoRsp>>>();
            try
            {
                CATSBizManager.GetInstance().GetCatsTrdManager().QueryAcctNodeInfo(acctType, acct, extraPatam,(ret) =>
                {
                    tcs.TrySetResult(ret);
                }, 0);
            }
            catch (CATSBizException e)
            {
                // On failure the list is empty rather than null, so callers can enumerate it
                // directly.
                CRetVal<List<AcctNodeInfoRsp>> retVal = new CRetVal<List<AcctNodeInfoRsp>>() { nRetCode = -1, sErrorMsg = e.ToString(), retVal = new List<AcctNodeInfoRsp>() };


                WHelper.AppendEventLog(LogLevel.Error, $"Biz QueryAcctNodeInfo {retVal.sErrorMsg}");
                tcs.TrySetResult(retVal);
            }

            return tcs.Task;
        }
        /// <summary>
        /// 设置ETF申赎篮子
        /// </summary>
        /// <param name="etfSymbol"></param>
        /// <param name="components"></param>
        /// <returns></returns>
        public static Task<CRetVal<string>> SetETFDicountBasketInfo(string etfSymbol,List<ETFDiscountBasketInfo> components)
        {
            TaskCompletionSource<CRetVal<string>> tcs = new TaskCompletionSource<CRetVal<string>>();
            try
            {
                CATSBizManager.GetInstance().GetCatsTrdManager().SetETFDicountBasketInfo(etfSymbol, components, (ret) =>
                {
                    tcs.TrySetResult(ret);
                }, 0);
            }
            catch (CATSBizException e)
            {
                CRetVal<string> retVal = new CRetVal<string>() { nRetCode = -1, sErrorMsg = e.ToString(), retVal = "" };


                WHelper.AppendEventLog(LogLevel.Error, $"Biz SetETFDicountBasketInfo {retVal.sErrorMsg}");
                tcs.TrySetResult(retVal);
            }

            return tcs.Task;
        }
        /// <summary>
        /// 查询ETF申赎篮子
        /// </summary>
        /// <param name="etfSymbol"></param>
        /// <returns></returns>
        public static Task<CRetVal<List<ETFDiscountBasketInfo>>> QueryETFDiscountBasketInfo(string etfSymbol)
        {
            TaskCompletionSource<CRetVal<List<ETFDiscountBasketInfo>>> tcs = new TaskCompletionSource<CRetVal<List<ETFDiscountBasketInfo>>>();
            try
            {
                CATSBizManager.GetInstance().GetCatsTrdManager().QueryETFDiscountBasketInfo(etfSymbol,(ret) =>
                {
                    tcs.TrySetResult(ret);
                }, 0);
            }
            catch (CATSBizException e)
            {
                // On failure the basket list is empty rather than null.
                CRetVal<List<ETFDiscountBasketInfo>> retVal = new CRetVal<List<ETFDiscountBasketInfo>>() { nRetCode = -1, sErrorMsg = e.ToString(), retVal = new List<ETFDiscountBasketInfo>() };


                WHelper.AppendEventLog(LogLevel.Error, $"Biz QueryETFDiscountBasketInfo {retVal.sErrorMsg}");
                tcs.TrySetResult(retVal);
            }

            return tcs.Task;
        }
        /// <summary>
        /// 撤改单合并检验
        /// </summary>
        /// <param name="cancelReplaceInfo"></param>
        /// <returns></returns>
        public static Task<CRetVal<int>> CancelReplace(CancelReplaceInfo cancelReplaceInfo)
        {
            TaskCompletionSource<CRetVal<int>> tcs = new TaskCompletionSource<CRetVal<int>>();
            try
            {
                CATSBizManager.GetInstance().GetCatsTrdManager().CancelReplace(cancelReplaceInfo, (ret) =>
                {
                    tcs.TrySetResult(ret);
                }, 0);
            }
            catch (CATSBizException e)
            {
                // On exception both nRetCode and retVal are -1.
                CRetVal<int> retVal = new CRetVal<int>() { nRetCode = -1, sErrorMsg = e.ToString(), retVal = -1 };


                WHelper.AppendEventLog(LogLevel.Error, $"Biz CancelReplace {retVal.sErrorMsg}");
                tcs.TrySetResult(retVal);
            }

            return tcs.Task;
        }
        /// <summary>
        /// 查询风控参数移动平均值
        /// </summary>
        /// <returns></returns>
        public static async Task<CRetVal<List<RccRiskCheck13Params>>> RccQueryRiskCheck13Params()
        {
            // The inner-manager call takes no trailing 0 argument, unlike the trade-manager calls
            // in this file.
            TaskCompletionSource<CRetVal<List<RccRiskCheck13Params>>> tcs = new TaskCompletionSource<CRetVal<List<RccRiskCheck13Params>>>();
            try
            {
                CATSBizManager.GetInstance().GetCatsInnerManager().RccQueryRiskCheck13Params((ret) =>
				{
					tcs.TrySetResult(ret);
				});
				// Waits at most 10 seconds for the callback; on timeout the TimeoutException
				// branch below turns it into a -1 result rather than letting the caller hang.
				return await Common.Helpers.WithTimeout(tcs.Task, TimeSpan.FromSeconds(10), ResourcesHelper.GetResource("Res_GetMovingAverageTimeout"));
			}
			catch (TimeoutException)
			{
				CRetVal<List<RccRiskCheck13Params>> retVal = new CRetVal<List<RccRiskCheck13Params>>()
				{ nRetCode = -1, sErrorMsg = "time out", retVal = new List<RccRiskCheck13Params>() };
				WHelper.AppendEventLog(LogLevel.Error, $"Biz RccQueryRiskCheck13Params {retVal.sErrorMsg}");
				// If the callback fires after the timeout, its TrySetResult loses because the
				// error result is set first; the late reply is dropped.
				tcs.TrySetResult(retVal);
            }
            catch (CATSBizException e)
            {
                CRetVal<List<RccRiskCheck13Params>> retVal = new CRetVal<List<RccRiskCheck13Params>>() { nRetCode = -1, sErrorMsg = e.ToString(), retVal = new List<RccRiskCheck13Params>() };


                WHelper.AppendEventLog(LogLevel.Error, $"Biz RccQueryRiskCheck13Params {retVal.sErrorMsg}");
                tcs.TrySetResult(retVal);
            }

            // Reached only from a catch branch, where the task was just completed with the error
            // result, so reading Result here does not block.
            return tcs.Task.Result;
        }
        /// <summary>
        /// CATS算法交易服务symbol -> PB算法交易SubClassName
        /// </summary>
        /// <param name="catsSymbolList"></param>
        /// <returns></returns>
        public static Task<CRetVal<List<string>>> TransferSymbol2PB(List<string> catsSymbolList)
        {
            TaskCompletionSource<CRetVal<List<string>>> tcs = new TaskCompletionSource<CRetVal<List<string>>>();
            try
            {
                CATSBizManager.GetInstance().GetCatsTrdManager().TransferSymbol2PB(catsSymbolList, (ret) =>
                {
                    tcs.TrySetResult(ret);
                }, 0);
            }
            catch (CATSBizException e)
            {
                // On failure the list is empty rather than null.
                CRetVal<List<string>> retVal = new CRetVal<List<string>>() { nRetCode = -1, sErrorMsg = e.ToString(), retVal = new List<string>() };


                WHelper.AppendEventLog(LogLevel.Error, $"Biz TransferSymbol2PB {retVal.sErrorMsg}");
                tcs.TrySetResult(retVal);
            }
            return tcs.Task;
        }
    }
}
