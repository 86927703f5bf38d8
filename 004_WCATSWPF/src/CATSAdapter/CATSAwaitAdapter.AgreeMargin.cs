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
    /// The agreed-margin service that CATSAwaitAdapter.10's queries and orders go to by name. It
    /// is no part of this source and no client of it exists here: its request names stand as
    /// constants, and the calls that would hand their arguments to it are refused (see
    /// CATSAwaitAdapter.AgreeMarginServiceAbsent).
    /// </summary>
    public static class AgreeMarginService
    {
        public static readonly string SvcQueryAgreeMarginTradeBasket = "QueryAgreeMarginTradeBasket";
        public static readonly string SvcQueryAgreeMarginTradeBasketDetail = "QueryAgreeMarginTradeBasketDetail";
    }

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
        private const int AgreeMarginServiceAbsentCode = -1;

        /// <summary>
        /// The answer of a call that would go to the agreed-margin service: the request's own
        /// method names the answer type (a Task of CRetVal of it); the answer has code -1, the
        /// method's name in its message and an empty value.
        /// </summary>
        private static object AgreeMarginServiceAbsent(Delegate request)
        {
            var taskType = request.Method.ReturnType;
            var retValType = taskType.GetGenericArguments()[0];
            var retVal = Activator.CreateInstance(retValType);
            retValType.GetField(nameof(CRetVal<int>.nRetCode)).SetValue(retVal, AgreeMarginServiceAbsentCode);
            retValType.GetField(nameof(CRetVal<int>.sErrorMsg)).SetValue(retVal, $"{request.Method.Name}: no agreed-margin service client in this build");
            WHelper.AppendEventLog(LogLevel.Warn, "Biz " + request.Method.Name + ": no agreed-margin service client in this build");
            return typeof(Task).GetMethod(nameof(Task.FromResult)).MakeGenericMethod(retValType).Invoke(null, new[] { retVal });
        }

        private static Task<CRetVal<ContractVoucherInputViewModel>> DoAgreeMarginApplyOrder(Delegate request, params object[] args)
        {
            return (Task<CRetVal<ContractVoucherInputViewModel>>)AgreeMarginServiceAbsent(request);
        }

        private static dynamic QueryAgreeMarginEntrustInfo(Delegate request, params object[] args)
        {
            return AgreeMarginServiceAbsent(request);
        }

        private static dynamic DoAgreeMarginLineOrder(Delegate request, params object[] args)
        {
            return AgreeMarginServiceAbsent(request);
        }

        private static Task<CRetVal<System.Collections.Generic.List<T>>> QueryAgreeMarginMatchCompactTransList<T>(string svcName, string acctType, string acct,
            string querymode, string basketNo, string basketCode, string basketName, string basketType)
        {
            WHelper.AppendEventLog(LogLevel.Warn, "Biz " + svcName + ": no agreed-margin service client in this build");
            return Task.FromResult(new CRetVal<System.Collections.Generic.List<T>>
            {
                nRetCode = AgreeMarginServiceAbsentCode,
                sErrorMsg = svcName + ": no agreed-margin service client in this build",
                retVal = new System.Collections.Generic.List<T>(),
            });
        }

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
