using System;
using Google.FlatBuffers;

namespace WCATSWPF.CATSAdapter
{
    /// <summary>
    /// Return codes of the margin-trading and business queries (CATSAwaitAdapter.11):
    /// success, failure, and a query that succeeded with no rows.
    /// </summary>
    public static class CRetCodeType
    {
        public const int e_return_success = 0;
        public const int e_return_fail = -1;
        public const int e_return_epmty_data = 1;
    }

    /// <summary>
    /// Text of a CRetCodeType code for the logs and the messages callers receive.
    /// </summary>
    public static class CATSHelper
    {
        public static string CRetCodeTypeToString(int retCode)
        {
            switch (retCode)
            {
                case CRetCodeType.e_return_success:
                    return "成功";
                case CRetCodeType.e_return_fail:
                    return "失败";
                case CRetCodeType.e_return_epmty_data:
                    return "无数据";
                default:
                    return retCode.ToString();
            }
        }
    }

    /// <summary>
    /// The margin-trading servers a request goes to (MTT_BDCZB: the bid and deal service of the
    /// agreed repurchase).
    /// </summary>
    public enum MarginTradingSvrType
    {
        MTT_BDCZB,
    }

    /// <summary>
    /// The answer of a margin-trading request: its code and message and the FlatBuffers reply.
    /// </summary>
    public class MarginTradingResponseArgs : EventArgs
    {
        public int RetCode { get; set; }
        public string RetMessage { get; set; }
        public ByteBuffer ByteBuffer { get; set; }
    }

    /// <summary>
    /// Client of the margin-trading services: a request goes to the agreed-margin service under
    /// GetAgreeMarginServiceReqName(svcName) through catsapi.dll (CATSUtilityAdapter.QueryFlatBuffer),
    /// and its answer is raised as ResponseReceived before the call returns the transport code, else
    /// the service's own.
    /// </summary>
    public class MarginTradingRequestClient
    {
        public MarginTradingRequestClient(int clientNo)
        {
            ClientNo = clientNo;
        }

        public int ClientNo { get; }

        public event EventHandler<MarginTradingResponseArgs> ResponseReceived;

        public int QueryMarginTrading(string svcName, MarginTradingSvrType svrType, string request, int timeoutSeconds)
        {
            var ret = CATSUtilityAdapter.QueryFlatBuffer(CATSAwaitAdapter.GetAgreeMarginServiceReqName(svcName), request, null, timeoutSeconds).GetAwaiter().GetResult();
            ResponseReceived?.Invoke(this, new MarginTradingResponseArgs { RetCode = ret.nRetCode, RetMessage = ret.sErrorMsg, ByteBuffer = ret.retVal });
            return ret.nRetCode != 0 ? ret.nRetCode : zentevia.RootData.GetRootAsRootData(ret.retVal).StData<zentevia.Response>()?.IRetCode ?? CRetCodeType.e_return_fail;
        }
    }
}
