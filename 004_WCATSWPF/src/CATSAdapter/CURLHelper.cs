using System.Threading.Tasks;
using CATSBizManager_CSharp;

namespace WCATSWPF.CATSAdapter
{
    /// <summary>
    /// Stand-in for the HTTP client of the lending fee-rate host (qryInterestFeeRate.do): that
    /// host and its client are no part of this source, so the request is refused with code -1.
    /// </summary>
    public static class CURLHelper
    {
        private const string NoClient = "no client of the lending hosts in this build";

        public static Task<CRetVal<T>> PostJsonQueryAsyncSecond<T>(string path, object body)
        {
            return Task.FromResult(new CRetVal<T> { nRetCode = -1, sErrorMsg = path + ": " + NoClient });
        }
    }
}
