
namespace WCATSWPF.ViewModel.TCA
{
    /// <summary>
    /// Return code of a TCA request as its callback's nRetCode gives it (CatsTcaManager passes
    /// the native CATSAPI_GetLastError code on, 0 when the request succeeded).
    /// </summary>
    public enum CATSBizErrCode
    {
        CATSBIZ_OK = 0,
    }
}
