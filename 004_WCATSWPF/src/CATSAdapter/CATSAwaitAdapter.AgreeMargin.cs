using System;
using System.Threading.Tasks;
using CATSBizManager_CSharp;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.SecuritiesLending;
using zentevia;

namespace WCATSWPF.CATSAdapter
{
    /// <summary>
    /// Writes the outcome of a request (its code and message) to the event log at Debug level.
    /// </summary>
    public static class UtilityHelper
    {
        public static void ResultDebug<T>(string reqName, CRetVal<T> result)
        {
            WHelper.AppendEventLog(LogLevel.Debug, "Biz {0} result {1}:{2}", reqName, result?.nRetCode, result?.sErrorMsg);
        }
    }

    internal static partial class CATSAwaitAdapter
    {
        /// <summary>
        /// Sends a finished price-bid order (NewZZSvc_PriceBidAppBidOrder) and reads the first row
        /// of the answer through PriceBidAppBidOrderItem: its BidAppNo is the order's BID_ORDER_ID.
        /// </summary>
        private static async Task<CRetVal<AuctionPrameViewModel>> DoAgreeMarginOrderPrameInfo(string reqName, string requestStr)
        {
            var result = new CRetVal<AuctionPrameViewModel> { retVal = new AuctionPrameViewModel() };
            var retData = await CATSUtilityAdapter.QueryFlatBuffer(reqName, requestStr, CATSBizManager.GetInstance());
            if (retData.nRetCode != 0)
            {
                result.nRetCode = retData.nRetCode;
                result.sErrorMsg = retData.sErrorMsg;
                return result;
            }
            var resp = RootData.GetRootAsRootData(retData.retVal).StData<Response>().Value;
            result.nRetCode = resp.IRetCode;
            result.sErrorMsg = resp.SzErrInfo;
            if (resp.IRetCode != 0 || resp.AstOutputLength == 0)
            {
                return result;
            }
            var row = resp.AstOutput(0).Value;
            var item = new PriceBidAppBidOrderItem();
            for (int i = 0; i < row.AstColValLength; i++)
            {
                var col = row.AstColVal(i).Value;
                typeof(PriceBidAppBidOrderItem).GetProperty(col.SzColName ?? "")?.SetValue(item, col.SzColValue);
            }
            SecuritiesLendingHelper.CopyPriceBidAppBidOrderParamItem(result.retVal, item);
            return result;
        }
    }
}
