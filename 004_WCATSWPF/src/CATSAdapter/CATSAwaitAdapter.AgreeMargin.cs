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
        /// Sends a finished agreed-margin request (NewZZSvc) and reads the first row of the
        /// answer into an AuctionPrameViewModel by column name: text columns as they come, other
        /// columns converted to the property's type (a value that does not convert is skipped).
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
            for (int i = 0; i < row.AstColValLength; i++)
            {
                var col = row.AstColVal(i).Value;
                var prop = typeof(AuctionPrameViewModel).GetProperty(col.SzColName ?? "");
                if (prop == null || !prop.CanWrite)
                {
                    continue;
                }
                try
                {
                    var type = Nullable.GetUnderlyingType(prop.PropertyType) ?? prop.PropertyType;
                    prop.SetValue(result.retVal, type == typeof(string) ? col.SzColValue : Convert.ChangeType(col.SzColValue, type));
                }
                catch (Exception ex) when (ex is FormatException || ex is InvalidCastException || ex is OverflowException)
                {
                    WHelper.AppendEventLog(LogLevel.Warn, $"Biz {reqName}: column {col.SzColName} '{col.SzColValue}' is no {prop.PropertyType.Name}");
                }
            }
            return result;
        }
    }
}
