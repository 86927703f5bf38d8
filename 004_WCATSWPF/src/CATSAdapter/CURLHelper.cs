using System.Threading.Tasks;
using CATSBizManager_CSharp;

namespace WCATSWPF.CATSAdapter
{
    /// <summary>
    /// Stand-in for the HTTP client of the lending hosts (the client-id login, the fee-rate and
    /// account services, the zqxyg gateway): those hosts and their client are no part of this
    /// source. Every request is refused: the typed calls answer code -1, and Zqxyg, whose answer
    /// type only its caller knows, throws the CATSBizException its callers turn into a -1 answer.
    /// </summary>
    public static class CURLHelper
    {
        private const string NoClient = "no client of the lending hosts in this build";

        public static Task<CRetVal<T>> PostJsonQueryAsync<T>(string path, object body)
        {
            return Task.FromResult(new CRetVal<T> { nRetCode = -1, sErrorMsg = path + ": " + NoClient });
        }

        public static Task<CRetVal<T>> PostJsonQueryAsyncSecond<T>(string path, object body)
        {
            return Task.FromResult(new CRetVal<T> { nRetCode = -1, sErrorMsg = path + ": " + NoClient });
        }

        public static Task<CRetVal<T>> ZhzqServiceRequestAsync<T>(string serviceName, object body)
        {
            return Task.FromResult(new CRetVal<T> { nRetCode = -1, sErrorMsg = serviceName + ": " + NoClient });
        }

        public static Task<dynamic> Zqxyg(string request, string reqName, string orgAcctType = "", string orgAcct = "")
        {
            throw new CATSBizException { ErrorCode = -1, ErrorMsg = reqName + ": " + NoClient };
        }
    }
}
